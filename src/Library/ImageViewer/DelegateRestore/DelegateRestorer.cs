using System.Runtime.CompilerServices;

namespace DelegateRestore;

internal class DelegateRestorer
{
    internal delegate void SetterCallback(object o);

    internal static global::System.Reflection.Module CurrentModule;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void RestoreDelegateFields(int typemdt)
    {
        global::System.Type type = CurrentModule.ResolveType(33554432 + typemdt);
        global::System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (global::System.Reflection.FieldInfo fieldInfo in fields)
        {
            global::System.Reflection.MethodInfo method = (global::System.Reflection.MethodInfo)CurrentModule.ResolveMethod(fieldInfo.MetadataToken + 100663296);
            fieldInfo.SetValue(null, (global::System.MulticastDelegate)global::System.Delegate.CreateDelegate(type, method));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DelegateRestorer()
    {
        global::StartupSupport.StartupHelper.EnsureInitialized();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static DelegateRestorer()
    {
        global::StartupSupport.StartupHelper.EnsureInitialized();
        CurrentModule = typeof(DelegateRestorer).Assembly.ManifestModule;
    }
}
