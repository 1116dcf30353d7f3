/*
 * Declares the native PHM call that fills a records string through an out parameter.
 */
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class PHMAPIs
    {

        [DllImport(Libraries.PHMAPI_SO,EntryPoint = "CS_PHM_GET_RECORDS")]
        internal static extern int CS_PHM_GET_RECORDS(string mode, string extraInfo, out string value);

    }
}
