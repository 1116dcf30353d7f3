// Stand-in for the platform's Tizen.TV.Application.Utility.PrivilegeUtil: asks the policy service
// (Cynara) whether this process, by its security label and user, holds a privilege.
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Application.Utility
{
    public class PrivilegeUtil
    {
        /// <summary>True only when the policy service answers "allowed"; any other answer or error denies.</summary>
        public bool IsAllowed(string privilegeName)
        {
            if (Cynara.CynaraInitialize(false) != Cynara.CynaraReturn.CYNARA_API_SUCCESS)
            {
                return false;
            }
            try
            {
                string label = File.ReadAllText("/proc/self/attr/current");
                return Cynara.CynaraCheck(label, "", Cynara.GetUid(), privilegeName) == Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED;
            }
            finally
            {
                Cynara.CynaraFinish();
            }
        }

        public static bool IsAllowedStatic(string privilegeName)
        {
            return new PrivilegeUtil().IsAllowed(privilegeName);
        }
    }
}
