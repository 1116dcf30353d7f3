/*
 * Checks whether the running process holds a privilege by asking Cynara, with the process's SMACK
 * label and user id as the client identity. The public device classes call this from their
 * constructors and throw when it returns false.
 */
using System;
using System.IO;
using Tizen.TV.Security.Privilege;
using Log = Tizen.Log;

namespace Tizen.TV.Network.BluetoothDevice
{
    internal class BluetoothDevicePrivilege
    {
        /// <summary>
        /// Checks if permission of "privilegeName" is granted
        /// </summary>
        /// <param name="privilegeName">The permission that you want to check.</param>
        internal static bool IsAllowed(string privilegeName)
        {
           if (Cynara.CynaraInitialize(false) != 0)
           {
               throw new Exception("Cynara Initialization Fail");
           }
           string SMACK_PATH = "/proc/self/attr/current";
           string smackLabel = File.ReadAllText(SMACK_PATH);
           string uid = Cynara.GetUid();
           string client_session = "";
           int ret = Cynara.CynaraCheck(smackLabel, client_session, uid, privilegeName);
            // The Cynara session is closed before the result is examined, so it is closed on both
            // the allowed and the denied path.
            Cynara.CynaraFinish();
            // Any result other than access-allowed, error codes included, counts as a denial.
            if (ret != Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
            {
                Log.Error("BluetoothDeviceApi", "CynaraCheck denied (return value:" + ret + " /smakeLabel:" + smackLabel + " /privilege name:" + privilegeName + ")");
                return false;
            }
            return true;
        }
    }
}
