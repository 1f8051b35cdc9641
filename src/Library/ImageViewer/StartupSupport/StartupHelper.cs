using System.Runtime.CompilerServices;

namespace StartupSupport;

internal class StartupHelper
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void EnsureInitialized()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public StartupHelper()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static StartupHelper()
    {
    }
}
