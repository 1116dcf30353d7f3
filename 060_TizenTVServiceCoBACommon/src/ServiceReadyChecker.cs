using System.IO;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// A platform service tells it is ready by creating its marker file (e.g.
    /// /run/user/5001/source_service_ready). WaitServiceReady answers whether the file exists,
    /// waiting up to timeoutMs for it (0: just look).
    /// </summary>
    public static class ServiceReadyChecker
    {
        private const int POLL_MS = 50;

        public static bool WaitServiceReady(string readyFile, long timeoutMs = 0L)
        {
            long waited = 0;
            while (File.Exists(readyFile) == false)
            {
                if (waited >= timeoutMs)
                {
                    FSLogger.InfoC("Service is not ready: %s1", s1: readyFile);
                    return false;
                }
                Thread.Sleep(POLL_MS);
                waited += POLL_MS;
            }
            return true;
        }
    }
}
