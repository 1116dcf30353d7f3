/*
 * Declares one C-calling-convention binding into the native manager library that takes source and
 * destination strings and returns an int32 result.
 */
using System.Runtime.InteropServices;

using int32_t = System.Int32;

namespace AppInfoViewer
{
    static internal partial class Interop
    {
        static internal class WASMAnagerAPI
        {
            [DllImport(Libraries.WASManager, EntryPoint = "was_copy_for_osu", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int32_t WASInnerCopyForOSU(string strSrc, string strDst);
        }
    }
}
