/*
 * Asks the Cynara access-control service whether the current process, identified by its Smack
 * label and user id, holds a named privilege. Initialization failure throws instead of returning
 * false.
 */
using System;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Connectivity.Datamgr
{
    class DatamgrPrivilege
    {
        internal static bool IsAllowed(string privilegeName)
        {
            const string logTag = "DatamgrApi";
            if (Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }
            // The label is read from the process's own attribute file.
            string smackLabel = File.ReadAllText("/proc/self/attr/current");
            string uid = Cynara.GetUid();
            string suid = "";
            int ret = Cynara.CynaraCheck(smackLabel, suid, uid, privilegeName);
            // Cynara is finished before the result is checked, so it is released on both the
            // allowed and the denied path.
            Cynara.CynaraFinish();

            if (ret != Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
            {
                Log.Error(logTag, "CynaraCheck denied (return value:" + ret + " /smakeLabel:" + smackLabel + " /privilege name:" + privilegeName + ")");
                return false;
            }
            else
                return true;
        }
    }
}
