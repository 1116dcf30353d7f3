/*
 * Asks Cynara whether this process may use a privilege, naming the process by its own SMACK label,
 * read from /proc/self/attr/current, and its uid. One shared instance serves the static checks,
 * and CheckPrivilege turns a refusal into MethodAccessException.
 */
using System;
using Tizen.TV.Security.Privilege;
using System.IO;

namespace Tizen.TV.Application.Android
{
    internal class PrivilegeUtil
    {
        internal const string PLATFORM_PRIVILEGE = "http://tizen.org/privilege/internal/default/platform";
        private readonly string smackLabel;
        private readonly string uid;
        private readonly string clientSession;

        internal PrivilegeUtil()
        {
            if (Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }

            smackLabel = File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
            clientSession = "";
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~PrivilegeUtil()
        {
            Cynara.CynaraFinish();
        }

        public bool IsAllowed(string privilegeName)
        {
            // Any result other than allowed, including a Cynara error code, counts as denied.
            if (Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName) != Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Built once, during type initialization. If the constructor throws, that call and every
        /// later static call on this type fail with TypeInitializationException.
        /// </summary>
        private static PrivilegeUtil privUtil = new PrivilegeUtil();

        public static bool IsAllowedStatic(string privilegeName)
        {
            return privUtil.IsAllowed(privilegeName);
        }

        public static void CheckPrivilege(string privilegeName)
        {
            if (!IsAllowedStatic(privilegeName))
            {
                throw new MethodAccessException("Privilege is needed : " + privilegeName);
            }
        }
    }
}
