using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// CCDB uses the system's SQLite library ("sqlite3"). Where only the run-time library
    /// (libsqlite3.so.0) is installed and not the unversioned name, that one is loaded.
    /// </summary>
    internal static class SqliteNativeLibrary
    {
        [ModuleInitializer]
        internal static void Register()
        {
            try
            {
                NativeLibrary.SetDllImportResolver(typeof(SQLitePCL.SQLite3Provider_sqlite3).Assembly, Resolve);
            }
            catch (InvalidOperationException)
            {
                // A resolver is already set for that assembly.
            }
        }

        private static IntPtr Resolve(string name, Assembly assembly, DllImportSearchPath? path)
        {
            if (name != "sqlite3")
            {
                return IntPtr.Zero;
            }
            if (NativeLibrary.TryLoad("libsqlite3.so", assembly, path, out IntPtr h))
            {
                return h;
            }
            return NativeLibrary.TryLoad("libsqlite3.so.0", out h) ? h : IntPtr.Zero;
        }
    }
}
