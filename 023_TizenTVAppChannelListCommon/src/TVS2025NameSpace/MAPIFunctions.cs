/*
 * Declares one native call into libfactory-interface.so that takes an integer region and reports
 * its outcome as a fac_error_e code, where success is 1.
 */
using System.Runtime.InteropServices;


namespace Tizen.TV.App.ChannelList.Common.TVS2025NameSpace
{
    public class MAPIFunctions
    {
        public enum fac_error_e
        {
            FAC_ERROR_PARAM_INVALID = -1,
            FAC_ERROR_FAILURE = 0,               /**< Error, Failure. */
            FAC_ERROR_NONE = 1,
        }
        [DllImport("libfactory-interface.so", EntryPoint = "factory_update_region")]
        public static extern fac_error_e factory_update_region(int region);
    }
}
