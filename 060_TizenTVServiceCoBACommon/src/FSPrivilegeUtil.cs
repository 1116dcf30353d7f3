/*
 * Wraps a Cynara client and reads process identity. Initialize calls CynaraInitialize once and
 * records success in a static flag, and Finish releases it. PrivilegeChecker, which CheckTime,
 * CheckDeadlock and FSTimeoutCall call first, ensures initialization and then reads the process
 * SMACK label and uid into static fields, logging any exception instead of throwing it.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class FSPrivilegeUtil
    {
        private static bool initialized = false;
        private static string clientSession = "";
        private static string smackLabel ;
        private static string uid ;
        public static void Initialize()
        {
            if (!initialized)
            {
                // Initialize cynara client.
                int ret = Tizen.TV.Security.Privilege.Cynara.CynaraInitialize();
                // Only a zero return sets initialized, so a failed init is retried on the next
                // PrivilegeChecker call.
                if (ret == 0)
                {
                    initialized = true;
                }
            }
        }
        public static void Finish()
        {
            if (initialized)
            {
                Tizen.TV.Security.Privilege.Cynara.CynaraFinish();
            }
            // The flag is cleared even if init never succeeded, so a later PrivilegeChecker
            // initializes again.
            initialized = false;
        }
        public static void PrivilegeChecker()
        {
            if (!initialized)
            {
                FSPrivilegeUtil.Initialize();
            }
            try
            {
                // Both values are overwritten on each call. If a call throws, the previous values
                // remain.
                smackLabel = Process.GetSmackLabelFromPid(Process.GetProcessId());
                uid = Process.GetUid().ToString();
            }
            catch (ObjectDisposedException e)
            {
                FSLogger.Error(e, "PrivilegeChecker");
            }
            catch (Exception e)
            {
                FSLogger.Error(e, "PrivilegeChecker");
            }
        }
    }
}
