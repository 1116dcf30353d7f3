/*
 * Checks through Cynara whether the running process holds one fixed platform privilege. The shared
 * static instance initializes Cynara, captures the process's Smack label and uid, and
 * IsAllowedStatic delegates to it; Cynara is finished when that instance is finalized.
 */
using System;
using System.IO;
using Tizen.TV.Security.Privilege;
namespace Tizen.TV.System.Hdmicec
{
    internal class HdmicecPrivilegeCheckUtil
    {
        private string smackLabel;
        private string uid;
        private string clientSession;
        private string privilege;
        /// <summary>
        /// Built on first use of the class, so a Cynara initialization failure surfaces as a
        /// TypeInitializationException there.
        /// </summary>
        private static HdmicecPrivilegeCheckUtil privUtil = new HdmicecPrivilegeCheckUtil();

        internal HdmicecPrivilegeCheckUtil()
        {
            int eCode = Cynara.CynaraInitialize(false);
            if (eCode != 0)
            {
                Log.Info("cs_cec", "Cynara Initialiaze Fail");
                throw new Exception("Cynara Initialization Fail");
            }
            Log.Info("cs_cec", "Initialiaze Success");

            // The process's own security label, used as the client identity in every check.
            smackLabel = File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
            clientSession = "";
            privilege = "http://tizen.org/privilege/internal/default/platform";
        }
        ~HdmicecPrivilegeCheckUtil()
        {
            Cynara.CynaraFinish();
        }
        public bool IsAllowed()
        {
            // Only an explicit allowed result grants access; any other return code, including
            // errors, is treated as denied.
            if (Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED == Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege))
            {
                Log.Info("cs_cec", "Cynara Check Success");
                return true;
            }
            else
            {
                Log.Info("cs_cec", "Cynara Check Fail");
                return false;
            }
        }

        public static bool IsAllowedStatic()
        {
            return privUtil.IsAllowed();
        }
       
    }
}
