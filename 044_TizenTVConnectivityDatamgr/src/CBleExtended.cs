using System;

namespace Tizen.TV.Connectivity.Datamgr
{
    /// <summary>
    /// Class for CBleExtended
    /// </summary>
    public class CBleExtended
    {
        /// <summary>
        /// Shared log tag so messages from this class and CDatamgr can be filtered together.
        /// </summary>
        private const string LogTag = "CS_DATAMGR_LOG";
        /// <summary>
        /// CBleExtended constructor
        /// </summary>
        public CBleExtended()
        {
            // Privilege is checked once at construction, so an unauthorised caller can never
            // obtain an instance and reach the native calls.
            if (!DatamgrPrivilege.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                throw new Exception("http://tizen.org/privilege/internal/default/platform");
            }
        }
        /// <summary>
        /// Function for get Qr code url
        /// </summary>
        /// <param name="in_url"></param>
        public void GetRemotelessQrUrl(out string in_url)
        {
            int ret = Interop_LIB.CBleExtended.getRemotelessQrUrl(out in_url);
            // Here zero means failure; the native call is taken to return nonzero on success, the
            // opposite of the CDatamgr setters.
            if (ret == 0)
            {
                Log.Info(LogTag, "Failed to get remoteless qr url");
                throw new Exception("Get QR Url fail");
            }
        }

        /// <summary>
        /// Function to get shared key
        /// </summary>
        /// <param name="in_key"></param>
        public void GetSharedKey(out string in_key)
        {
            // Same convention as the QR call: a return of zero is treated as failure and thrown.
            int ret = Interop_LIB.CBleExtended.getSharedKey(out in_key);
            if (ret == 0)
            {
                Log.Info(LogTag, "Failed to get shared key");
                throw new Exception("Get shared key fail");
            }
        }
    }
}
