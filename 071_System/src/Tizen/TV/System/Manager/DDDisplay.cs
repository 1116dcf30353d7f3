using System;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.System.Manager
{
    /// <export_api>
    /// <summary>
    /// DDDisplay provides functions for monitorintg device driver state like display.
    /// The dddisplay is lower level for controlling and monitoring.
    /// And also, it is the abstraction layer model using harness library.
    /// </summary>
    /// <exclude_vars>
    /// <var>Tizen.TV.System.Manager.DDDisplay.PrivilegeUtil</var>
    /// <var>Tizen.TV.System.Manager.DDDisplay.PlatformPrivilege</var>
    /// </exclude_vars>
    public class DDDisplay
    {
        /// <summary>
        /// Same Cynara-based check as in RscManager, with its own static instance, so each class
        /// opens a Cynara session of its own.
        /// </summary>
        internal class PrivilegeUtil
        {
            private string smackLabel;
            private string uid;
            private string clientSession;
            private static PrivilegeUtil privUtil = new PrivilegeUtil();

            internal PrivilegeUtil()
            {
                if (Cynara.CynaraInitialize(false) != (int)Cynara.CynaraError.None)
                    throw new IOException("Cynara initialization failed");

                // Get the context from SMACK label
                smackLabel = File.ReadAllText("/proc/self/attr/current");

                // Get UID of current process
                uid = Cynara.GetUid();

                // This session means client session ID must be unique from process
                // This can be identified with any identical IDs in a process
                // Ex. mainloop().loop()
                // This session is transferred to Cynata server
                clientSession = "";
            }

            ~PrivilegeUtil()
            {
                Cynara.CynaraFinish();
            }

            public bool IsAllowed(string privilegeName)
            {
                var retval = Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName);
                // Any non-Allow result, including an error, is treated as denied.
                if (retval != (int)Cynara.CynaraResult.Allow)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            public static bool IsAllowedStatic(string privilegeName) => privUtil.IsAllowed(privilegeName);
        }

        private static string PlatformPrivilege = "http://tizen.org/privilege/internal/default/platform";

        /// <summary>
        /// Gets count of display devices.
        /// </summary>
        /// <returns>The display-count</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        public static int DisplayGetCount()
        {
            // The count is fixed at 1. It is not read from a device, and the privilege check still
            // applies.
            int ddDisplayCount = 1;

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            else
            {
                return ddDisplayCount;
            }
        }

        /// <summary>
        /// Get the Burn-in protection status of OLED display.
        /// </summary>
        /// <returns>bool</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        public static bool IsOLEDBurnInProtectionInProgress()
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            else
            {
                // Result comes straight from the native driver. Only the privilege check stands in
                // front of it.
                return Interop.Deviced.oled_is_burn_in_protection_in_progress();
            }
        }

        /// <summary>
        /// Request el sensing.
        /// </summary>
        /// <param name="mode">EL Sensing Type</param>
        /// <returns>QDDisplayError</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        public static QDDisplayError QDDisplayRequestELSensing(QDDisplayELSensingMode mode)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            else
            {
                // The mode is passed as given, and the native status comes back unchanged as
                // QDDisplayError.
                return Interop.Deviced.qd_display_request_el_sensing(mode);
            }
        }
    }
}
