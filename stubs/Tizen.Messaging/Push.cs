// Stand-in for the platform's push client (Tizen.Messaging.Push): the push service of this device answers
// at once (connect: Unregistered; register: Ok and Registered, with a registration id made from the app id;
// unregister: Ok and Unregistered). No push server is reached from here, so no message ever arrives.
using System;
using System.Threading.Tasks;

namespace Tizen.Messaging.Push
{
    public class PushConnectionStateEventArgs : EventArgs
    {
        public enum PushState
        {
            Registered,
            Unregistered,
            StateError,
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
        public DateTime ReceivedAt { get; internal set; }
        public string RequestId { get; internal set; }
        public string Sender { get; internal set; }
        public string SessionInfo { get; internal set; }
        public int Type { get; internal set; }
    }

    public class ServerResponse
    {
        public enum Result
        {
            Ok,
            Timeout,
            ServerError,
            SystemError,
        }

        public Result ServerResult { get; internal set; }
    }

    public static class PushClient
    {
        private static string appId;
        private static bool registered;

        public static event EventHandler<PushConnectionStateEventArgs> StateChanged;
        public static event EventHandler<PushMessageEventArgs> NotificationReceived;

        public static void PushServiceConnect(string pushAppId)
        {
            appId = pushAppId ?? throw new ArgumentNullException(nameof(pushAppId));
            Raise(registered ? PushConnectionStateEventArgs.PushState.Registered : PushConnectionStateEventArgs.PushState.Unregistered);
        }

        public static void PushServiceDisconnect()
        {
            appId = null;
        }

        public static Task<ServerResponse> PushServerRegister()
        {
            Connected();
            registered = true;
            Raise(PushConnectionStateEventArgs.PushState.Registered);
            return Task.FromResult(new ServerResponse { ServerResult = ServerResponse.Result.Ok });
        }

        public static Task<ServerResponse> PushServerUnregister()
        {
            Connected();
            registered = false;
            Raise(PushConnectionStateEventArgs.PushState.Unregistered);
            return Task.FromResult(new ServerResponse { ServerResult = ServerResponse.Result.Ok });
        }

        public static string GetRegistrationId()
        {
            Connected();
            return registered ? "standin-" + appId : null;
        }

        /// <summary>No message is waiting on this device.</summary>
        public static void GetUnreadNotifications()
        {
            Connected();
        }

        private static void Connected()
        {
            if (appId == null)
            {
                throw new InvalidOperationException("Not connected to the push service");
            }
        }

        private static void Raise(PushConnectionStateEventArgs.PushState state)
        {
            StateChanged?.Invoke(null, new PushConnectionStateEventArgs(state));
        }
    }
}
