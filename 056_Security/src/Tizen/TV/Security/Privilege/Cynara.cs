using System.Runtime.InteropServices;
using Tizen.TV.Security.Interop;

namespace Tizen.TV.Security.Privilege
{
    /// <summary>
    /// The privilege check of the platform's policy service (cynara client library): open a session,
    /// check one privilege of a client (its security label), user and session, close the session.
    /// A check answers CYNARA_API_ACCESS_ALLOWED (2) when the privilege is granted. Callers compare
    /// that answer with the constants under several names; each holds the same values.
    /// </summary>
    public static class Cynara
    {
        private static readonly object sessionLock = new object();
        private static global::System.IntPtr session = global::System.IntPtr.Zero;
        /// <summary>Callers that opened the one shared session and have not finished it yet.</summary>
        private static int users;

        public static class CynaraReturn
        {
            public const int CYNARA_API_SUCCESS = 0;
            public const int CYNARA_API_ACCESS_ALLOWED = 2;
        }

        public static class CynaraPredefinedResult
        {
            public const int Allow = 2;
        }

        public static class PermissionResult
        {
            public const int Allow = 2;
        }

        public static class CynaraCheckResult
        {
            public const int CynaraCheckPermitted = 2;
        }

        public enum CynaraResult
        {
            Deny = 0,
            DENY = 0,
            Allow = 2,
            ALLOW = 2,
        }

        public enum Result
        {
            DENIED = 0,
            ALLOWED = 2,
        }

        public enum CynaraStatus
        {
            SUCCESS = 0,
        }

        public enum CynaraError
        {
            None = 0,
        }

        /// <summary>Opens the session with the policy service; 0 on success.</summary>
        public static int CynaraInitialize(bool useCache = false)
        {
            lock (sessionLock)
            {
                if (session != global::System.IntPtr.Zero)
                {
                    users++;
                    return CynaraReturn.CYNARA_API_SUCCESS;
                }
                int ret = Native.Initialize(out session, global::System.IntPtr.Zero);
                users = ret == CynaraReturn.CYNARA_API_SUCCESS ? 1 : 0;
                return ret;
            }
        }

        /// <summary>The user id of this process, as the policy service names users.</summary>
        public static string GetUid()
        {
            return Native.GetUid().ToString();
        }

        /// <summary>Checks one privilege; returns 2 (allowed), 0 (denied) or a negative error.</summary>
        public static int CynaraCheck(string client, string clientSessionId, string user, string privilege)
        {
            lock (sessionLock)
            {
                return Native.Check(session, client, clientSessionId, user, privilege);
            }
        }

        /// <summary>Closes the session once every caller that opened it has finished it.</summary>
        public static int CynaraFinish()
        {
            lock (sessionLock)
            {
                if (users > 1)
                {
                    users--;
                    return CynaraReturn.CYNARA_API_SUCCESS;
                }
                users = 0;
                int ret = Native.Finish(session);
                session = global::System.IntPtr.Zero;
                return ret;
            }
        }

        private static class Native
        {
            [DllImport(Library.CynaraClient, EntryPoint = "cynara_initialize")]
            internal static extern int Initialize(out global::System.IntPtr cynara, global::System.IntPtr configuration);

            [DllImport(Library.CynaraClient, EntryPoint = "cynara_check")]
            internal static extern int Check(global::System.IntPtr cynara, string client, string clientSession, string user, string privilege);

            [DllImport(Library.CynaraClient, EntryPoint = "cynara_finish")]
            internal static extern int Finish(global::System.IntPtr cynara);

            [DllImport("libc", EntryPoint = "getuid")]
            internal static extern uint GetUid();
        }
    }
}
