/*
 * Checks privileges of the current process through Cynara. The constructor initializes Cynara,
 * then reads the process's SMACK label from /proc/self/attr/current and its uid. PrivilegeChecker
 * passes these, with an empty client session, to CynaraCheck. Dispose calls CynaraFinish.
 */
using System;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Service.ContentService.Privileage
{

    public class PrivileageUtil : IDisposable
    {
        private string smackLabel;
        private string uid;
        private string clientSession;

        public PrivileageUtil()
        {
            if (Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }

            smackLabel = File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
            clientSession = "";
        }

        public void PrivilegeChecker(string privilege)
        {
            try {

                // Only CYNARA_API_ACCESS_ALLOWED passes. Any other return throws
                // MethodAccessException carrying the privilege name, which ContentDBAPI rewraps as
                // an access-denied Exception.
                if (Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege) == Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
                {
                    Log.Info(Constants.LOGTAG, "CynaraCheck success");
                }
                else {
                    throw new MethodAccessException(privilege);
                }
            }
            catch (ObjectDisposedException err)
            {
                throw new Exception("Cynara Initialization Fail", err);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Cynara is finished only on an explicit Dispose call, not on the finalizer path.
            if (disposing)
                Cynara.CynaraFinish();
        }
    }
}
