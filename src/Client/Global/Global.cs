using System;
using System.IO;

namespace PELDEBEX.Client.Global
{
    public static class Global
    {
        /// <summary>
        /// The folder the program's assemblies run from.
        /// </summary>
        public static string DllPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
        }
    }
}
