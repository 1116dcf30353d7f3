/*
 * Asks Cynara whether the running process holds the internal platform privilege. The constructor
 * initializes Cynara and captures the process's security label and user id, Check tests them
 * against the privilege and throws unless access is allowed, and CynaraFinish ends the Cynara use.
 */
using System;
using System.IO;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Broadcast.TVService
{

    namespace Tizen.TV.Broadcast.TVService.Core
    {
        internal class Privilege
        {
            private string smackLabel;
            private string uid;
            private string clientSession;
            internal Privilege()
            {
                // A nonzero result aborts construction, so no instance exists without a successful
                // Cynara initialization.
                if (Cynara.CynaraInitialize(false) != 0)
                {
                    Logger.Error("Cynara initialization fail");
                    throw new Exception("Cynara initialization fail");
                }
                // This file holds the calling process's own security context, so every check is
                // made for this process itself.
                smackLabel = File.ReadAllText("/proc/self/attr/current");
                uid = Cynara.GetUid();
                // An empty session string is used unchanged by every check.
                clientSession = "";
            }

            ~Privilege()
            {
            }
            internal void CynaraFinish()
            {
                Cynara.CynaraFinish();
            }

            internal void Check()
            {
                try
                {
                    // Any result other than ALLOWED, including error codes, is treated as a
                    // denial.
                    if ((int)Cynara.CynaraCheck(smackLabel, clientSession, uid, "http://tizen.org/privilege/internal/default/platform")
                        != (int)Cynara.Result.ALLOWED)
                    {
                        Logger.Error("CynaraCheck fail");
                        throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                    }
                }
                catch (ObjectDisposedException e)
                {
                    // The disposed-object case is reported as an initialization failure, with the
                    // original exception kept as the inner exception.
                    throw new Exception("Cynara Initialization Fail", e);
                }
            }
        }
    }
}
