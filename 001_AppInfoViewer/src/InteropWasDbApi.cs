/*
 * P/Invoke bindings into the native database library using the C calling convention: one looks up
 * a configuration value by a string key, the other hands back all app information as XML.
 */
using System.Runtime.InteropServices;

using int32_t = System.Int32;

namespace AppInfoViewer
{
    static internal partial class Interop
    {
        static internal class WASDBAPI
        {
            [DllImport(Libraries.WASDB, EntryPoint = "was_inner_config_db_api", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int32_t WASInnerGetConfigInfo(string strKey, out string strValue);

            /// <summary>
            /// The XML arrives through the out string parameter; the int32 result comes back
            /// separately.
            /// </summary>
            [DllImport(Libraries.WASDB, EntryPoint = "was_write_all_app_info_to_xml", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int32_t WASWriteAppInfoToXML(out string strXML);
        }
    }
}
