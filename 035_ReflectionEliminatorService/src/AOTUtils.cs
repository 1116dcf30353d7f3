/*
 * Wraps a native entry point that compiles an assembly ahead of time, and deletes the runtime's
 * cached assembly list files.
 */
using System.Runtime.InteropServices;


namespace ReflectionEliminatorService
{
    public class AOTUtils
    {

        [DllImport("/usr/lib/libdotnet_tv_aot.so", EntryPoint = "aot_dll_by_path")]
        private static extern int aot_dll_by_path(string dllPath);

        /// <summary>
        /// Passes the path unchanged to the native call and drops its integer result.
        /// </summary>
        public static void AOTDllByPath(string path)
        {
            aot_dll_by_path(path);
        }

        internal static void RemoveDotnetCacheFile()
        {
            Tizen.Log.Info(ComData.LogTag, "Remove Dotnet CacheFiles");
            FileUtils.DeleteFile("/opt/usr/home/owner/share/dotnet/CoBA.txt");
            FileUtils.DeleteFile("/opt/usr/home/owner/share/dotnet/TPA.txt");
        }
    }
}
