/*
 * Absolute paths of the native shared libraries that the DllImport declarations bind to.
 */
namespace AppInfoViewer
{
    static internal partial class Interop
    {
        static internal class Libraries
        {
            public const string WASDB = "/usr/lib/libwas_db_api.so";
            public const string WASManager = "/usr/lib/libwas_manager_api.so";
        }
    }
}
