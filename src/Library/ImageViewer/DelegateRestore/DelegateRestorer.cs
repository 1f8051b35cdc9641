using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DelegateRestore;

internal class DelegateRestorer
{
    internal delegate void SetterCallback(object o);

    internal static Module CurrentModule;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void RestoreDelegateFields(int typemdt)
    {
        Type type = CurrentModule.ResolveType(33554432 + typemdt);
        FieldInfo[] fields = type.GetFields();
        foreach (FieldInfo fieldInfo in fields)
        {
            MethodInfo method = (MethodInfo)CurrentModule.ResolveMethod(fieldInfo.MetadataToken + 100663296);
            fieldInfo.SetValue(null, Delegate.CreateDelegate(type, method));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DelegateRestorer()
    {
        StartupSupport.StartupHelper.EnsureInitialized();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static DelegateRestorer()
    {
        StartupSupport.StartupHelper.EnsureInitialized();
        CurrentModule = typeof(DelegateRestorer).Assembly.ManifestModule;
    }
}
