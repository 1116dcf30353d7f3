using Tizen.TV;
using System.Security;
using Tizen.TV.System.Config;
using System;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.System.UsbSwitch
{
    ///<summary>
    /// Provides the functions to access the USB Switch
    /// <see cref="http://tizen.org/privilege/internal/default/platform"/>
    /// <since_tizen> 5.0 </since_tizen>
    /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
    /// <privlevel>platform</privlevel>
    ///</summary>
    public class UsbSwitchAPI
    {
        /// <summary>
        /// Runs once, before the first use of any member; a failed check throws here, so the type
        /// stays unusable for the rest of the process.
        /// </summary>
        static UsbSwitchAPI()
        {
            string client = "";
            string user = "";
            string priv = "http://tizen.org/privilege/internal/default/platform";
            int ret_cynara = Cynara.CynaraInitialize(false);
            if (ret_cynara != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }
            try
            {
                string smackLabel = global::System.IO.File.ReadAllText("/proc/self/attr/current");
                user = Cynara.GetUid();
                // The label is read from the process's own security attribute, so the check
                // applies to this process rather than to a caller it names.
                ret_cynara = Cynara.CynaraCheck(smackLabel, client, user, priv);
                // Only a result of 2 counts as access granted; any other value, error codes
                // included, is treated as denied.
                if (ret_cynara != Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
                {
                    throw new MethodAccessException(priv);
                }
            }
            finally
            {
                // Runs whether the check passes or throws, so the Cynara session opened above is
                // always closed.
                Cynara.CynaraFinish();
            }
        }

        ~UsbSwitchAPI()
        {
        }

        ///<summary>
        /// Manages the USB Switch as USB or DisplayPort
        /// <param name="nMode">
        /// USB Switch mode :( 0 - DisplayPort port, 1 - USB port 3.0 interface).
        /// </param>
        /// <returns>
        ///  ret : Return value of the native code executed
        /// </returns>
        /// <since_tizen> 5.0 </since_tizen>
        /// <privlevel>platform</privlevel>
        /// <privilege>http://tizen.org/privilege/platform/internal/default/platform</privilege>
        /// <feature>http://tizen.org/feature/software</feature>
        ///</summary>
        public static int SetUsbSwitch(int nMode)
        {
            bool smartMonitorSupported = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            bool signage5KSupported = system_info.GetCustomBoolean("com.quavilor/featureconf/product.signage_5k_feature_support");
            // Switching is allowed only when at least one of the two product features is enabled;
            // otherwise -1 comes back without the native call being made.
            if (!smartMonitorSupported && !signage5KSupported)
            {
                return -1;
            }
            // nMode is passed on unchecked, so values other than 0 or 1 reach the native layer as
            // they are.
            return Interop.UsbSwitchAPIs.ep_set_usb_path(nMode);
        }
        ///<summary>
        /// Get the Display Port function on the device
        /// <param name="nType">
        /// [in] USB type C preference 0, 2, 3.
        /// </param>
        /// <returns>
        ///  ret : Return value of the native code executed
        /// </returns>
        /// <since_tizen> 5.0 </since_tizen>
        /// <privlevel>platform</privlevel>
        /// <privilege>http://tizen.org/privilege/platform/internal/default/platform</privilege>
        /// <feature>http://tizen.org/feature/software</feature>
        ///</summary>
        public static int GetUsbCPreferenceType(ref int nType)
        {
            // nType is set by the native call; its value should be read only after checking the result.
            return Interop.UsbSwitchAPIs.ep_get_usb_preference(ref nType);
        }
        ///<summary>
        /// Set the Display Port function on the device
        /// <param name="nType">
        /// [in] USB type C preference 0,2,3.
        /// </param>
        /// <returns>
        ///  ret : Return value of the native code executed
        /// </returns>
        /// <since_tizen> 5.0 </since_tizen>
        /// <privlevel>platform</privlevel>
        /// <privilege>http://tizen.org/privilege/platform/internal/default/platform</privilege>
        /// <feature>http://tizen.org/feature/software</feature>
        ///</summary>
        public static int SetUsbCPreferenceType(int nType)
        {
            return Interop.UsbSwitchAPIs.ep_set_usb_preference(nType);
        }
    }
}
