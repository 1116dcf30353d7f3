// Stand-in for the platform push messaging API (Tizen.Messaging.Push). No push service is rebuilt
// here: connecting reports the Unregistered state, registering answers Ok and reports Registered with
// a registration id made from the app id, unregistering reports Unregistered again, and no
// notification ever arrives (there is no push server).
using System;
using System.Threading.Tasks;

namespace Tizen.Messaging.Push
{
    public class PushConnectionStateEventArgs : EventArgs
    {
        public enum PushState
        {
            Unregistered = 0,
            Registered = 1,
            StateError = 3,
        }

        internal PushConnectionStateEventArgs(PushState state)
        {
            State = state;
        }

        public PushState State { get; }
    }

    public class PushMessageEventArgs : EventArgs
    {
        public string AppData { get; internal set; }
        public string Message { get; internal set; }
        public string Sender { get; internal set; }
        public string SessionInfo { get; internal set; }
        public string RequestId { get; internal set; }
        public DateTime ReceivedAt { get; internal set; }
        public int Type { get; internal set; }
    }

    public class ServerResponse
    {
        public enum Result
        {
            Ok = 0,
            Timeout = 1,
            ServerError = 2,
            SystemError = 3,
        }

        public Result ServerResult { get; internal set; }
        public string ServerMessage { get; internal set; }
    }

    public static class PushClient
    {
        private static string s_appId;
        private static string s_registrationId;

        public static event EventHandler<PushConnectionStateEventArgs> StateChanged;
        public static event EventHandler<PushMessageEventArgs> NotificationReceived;

        public static void PushServiceConnect(string pushAppId)
        {
            s_appId = pushAppId;
            StateChanged?.Invoke(null, new PushConnectionStateEventArgs(
                s_registrationId == null ? PushConnectionStateEventArgs.PushState.Unregistered : PushConnectionStateEventArgs.PushState.Registered));
        }

        public static void PushServiceDisconnect()
        {
            s_appId = null;
        }

        public static Task<ServerResponse> PushServerRegister()
        {
            if (s_appId == null)
            {
                return Task.FromResult(new ServerResponse { ServerResult = ServerResponse.Result.SystemError, ServerMessage = "not connected" });
            }
            s_registrationId = "regid-" + s_appId;
            StateChanged?.Invoke(null, new PushConnectionStateEventArgs(PushConnectionStateEventArgs.PushState.Registered));
            return Task.FromResult(new ServerResponse { ServerResult = ServerResponse.Result.Ok, ServerMessage = "" });
        }

        public static Task<ServerResponse> PushServerUnregister()
        {
            s_registrationId = null;
            StateChanged?.Invoke(null, new PushConnectionStateEventArgs(PushConnectionStateEventArgs.PushState.Unregistered));
            return Task.FromResult(new ServerResponse { ServerResult = ServerResponse.Result.Ok, ServerMessage = "" });
        }

        public static string GetRegistrationId()
        {
            return s_registrationId;
        }

        /// <summary>Delivers the notifications that arrived while the app was not running: none here.</summary>
        public static void GetUnreadNotifications()
        {
            GC.KeepAlive(NotificationReceived);
        }
    }
}
