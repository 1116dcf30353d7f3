/*
 * Checks whether the current process holds a named privilege by asking Cynara with the process's
 * Smack label and user id, returning true only for the allowed result code.
 */
using System;
using Tizen.TV.Security.Privilege;
using Tizen.Network.Bluetooth;
using System.IO;

namespace Tizen.TV.Network.Bluetooth
{
    internal class BluetoothPrivilege
    {
        private const string LogTag = "Tizen.TV.Network.Bluetooth";

        private const int CynaraAccessAllowed = 2;

        /// <summary>
        /// Throws if Cynara fails to initialize; Cynara is finished before the result is examined.
        /// </summary>
        internal static bool IsAllowed(string privilegeName)
        {
            if (Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }

            // The calling process's own security label, read from procfs.
            string smackLabel = File.ReadAllText("/proc/self/attr/current");
            string uid = Cynara.GetUid();
            string session = "";
            int result = Cynara.CynaraCheck(smackLabel, session, uid, privilegeName);
            Cynara.CynaraFinish();

            // Any other value, including error codes, is treated as denied and logged.
            if (result != CynaraAccessAllowed)
            {
                Log.Error(LogTag, "CynaraCheck denied (return value:" + result + " /smakeLabel:" + smackLabel +
                          " /privilege name:" + privilegeName + ")");
                return false;
            }

            return true;
        }
    }
}
