// Stand-in for the platform's app controls: a launch request to another application is printed as one
// line on standard output ("launch: <app id> <operation> key=value ...") and answered as launched (the
// stand-in ApplicationManager then counts that application as running, in the foreground); an application
// whose stand-in runs in this process (StandInApplications) also receives the request.
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Tizen.Applications
{
    public static class AppControlOperations
    {
        public const string Default = "http://tizen.org/appcontrol/operation/default";
        public const string LaunchOnEvent = "http://tizen.org/appcontrol/operation/launch_on_event";
    }

    public enum AppControlReplyResult
    {
        AppStarted = 1,
        Succeeded = 0,
        Failed = -1,
        Canceled = -2,
    }

    public enum AppControlLaunchMode
    {
        Single = 0,
        Group = 1,
    }

    public delegate void AppControlReplyCallback(AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result);

    public class AppControl
    {
        public AppControl() { }

        public string Operation { get; set; }
        public string ApplicationId { get; set; }
        public string Mime { get; set; }
        public string Uri { get; set; }
        public string Category { get; set; }
        public AppControlLaunchMode LaunchMode { get; set; }
        public ExtraDataCollection ExtraData { get; internal set; } = new ExtraDataCollection();

        /// <summary>The handle of this app control (here: the control itself).</summary>
        public SafeAppControlHandle SafeAppControlHandle => new SafeAppControlHandle(this);

        /// <summary>Every launch request sent, in order (what the stand-in printed).</summary>
        public static List<AppControl> SentRequests { get; } = new List<AppControl>();

        public static void SendLaunchRequest(AppControl launchRequest)
        {
            SendLaunchRequest(launchRequest, (AppControlReplyCallback)null);
        }

        public static void SendLaunchRequest(AppControl launchRequest, AppControlReplyCallback replyAfterLaunching)
        {
            if (launchRequest == null)
            {
                throw new ArgumentNullException(nameof(launchRequest));
            }
            SentRequests.Add(launchRequest);
            ApplicationManager.MarkLaunched(launchRequest.ApplicationId);
            Console.WriteLine("launch: " + launchRequest.ApplicationId + " " + launchRequest.Operation + launchRequest.ExtraData.Describe());
            StandInApplications.Launch(launchRequest);
            if (replyAfterLaunching != null)
            {
                var reply = new AppControl { ApplicationId = launchRequest.ApplicationId, Operation = launchRequest.Operation };
                HostLoop.Post(() => replyAfterLaunching(launchRequest, reply, AppControlReplyResult.Succeeded));
            }
        }

        public static Task<AppControlResult> SendLaunchRequestAsync(AppControl launchRequest)
        {
            return SendLaunchRequestAsync(launchRequest, null);
        }

        public static Task<AppControlResult> SendLaunchRequestAsync(AppControl launchRequest, AppControlReplyCallback replyAfterLaunching)
        {
            SendLaunchRequest(launchRequest, replyAfterLaunching);
            return Task.FromResult(AppControlResult.None);
        }

        public static void SetAutoRestart(AppControl appControl)
        {
            Console.WriteLine("auto-restart: " + appControl?.ApplicationId);
        }

        public class ExtraDataCollection
        {
            private readonly Dictionary<string, object> data = new Dictionary<string, object>();

            public int Count() => data.Count;

            public void Add(string key, string value) => data[key] = value;

            public object Get(string key)
            {
                if (!data.TryGetValue(key, out object value))
                {
                    throw new KeyNotFoundException(key);
                }
                return value;
            }

            public T Get<T>(string key) => (T)Get(key);

            public bool TryGet(string key, out string value)
            {
                bool found = data.TryGetValue(key, out object v) && v is string;
                value = found ? (string)v : null;
                return found;
            }

            public bool TryGet<T>(string key, out T value)
            {
                bool found = data.TryGetValue(key, out object v) && v is T;
                value = found ? (T)v : default(T);
                return found;
            }

            public IEnumerable<string> GetKeys() => data.Keys.ToList();

            public bool Remove(string key) => data.Remove(key);

            public bool IsCollection(string key) => data.TryGetValue(key, out object v) && v is List<string>;

            internal string Describe()
            {
                return string.Concat(data.Select(kv => " " + kv.Key + "=" + (kv.Value is List<string> list ? string.Join(",", list) : kv.Value)));
            }
        }
    }

    public enum AppControlResult
    {
        None = 0,
    }

    /// <summary>
    /// The native handle of an app control: here a block of "key=value" text lines (app_id, operation,
    /// then the extra data), and the control it was taken from.
    /// </summary>
    public sealed class SafeAppControlHandle : SafeHandle
    {
        public SafeAppControlHandle() : base(IntPtr.Zero, true)
        {
        }

        internal SafeAppControlHandle(AppControl source) : base(IntPtr.Zero, true)
        {
            Source = source;
            string text = "app_id=" + source.ApplicationId + "\noperation=" + source.Operation + "\n";
            foreach (string key in source.ExtraData.GetKeys())
            {
                object value = source.ExtraData.Get(key);
                text += key + "=" + (value is IEnumerable<string> list && !(value is string) ? string.Join(",", list) : value) + "\n";
            }
            SetHandle(Marshal.StringToCoTaskMemUTF8(text));
        }

        internal AppControl Source { get; }

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle()
        {
            Marshal.FreeCoTaskMem(handle);
            return true;
        }
    }

    /// <summary>An app control that this application received.</summary>
    public class ReceivedAppControl : AppControl
    {
        public ReceivedAppControl()
        {
        }

        /// <summary>The received control of a handle: the same operation, ids and extra data.</summary>
        public ReceivedAppControl(SafeAppControlHandle handle)
        {
            AppControl source = handle?.Source ?? throw new ArgumentNullException(nameof(handle));
            Operation = source.Operation;
            ApplicationId = source.ApplicationId;
            Mime = source.Mime;
            Uri = source.Uri;
            Category = source.Category;
            ExtraData = source.ExtraData;
            CallerApplicationId = (source as ReceivedAppControl)?.CallerApplicationId;
        }

        public string CallerApplicationId { get; set; }

        /// <summary>The app control of a start or an "appcontrol" input line: key=value words as extra data.</summary>
        public static ReceivedAppControl FromArguments(IEnumerable<string> args)
        {
            var received = new ReceivedAppControl { Operation = AppControlOperations.Default };
            foreach (string arg in args ?? Array.Empty<string>())
            {
                int eq = arg.IndexOf('=');
                if (eq <= 0)
                {
                    continue;
                }
                string key = arg.Substring(0, eq);
                string value = arg.Substring(eq + 1);
                switch (key)
                {
                    case "operation": received.Operation = value; break;
                    case "caller": received.CallerApplicationId = value; break;
                    case "uri": received.Uri = value; break;
                    default: received.ExtraData.Add(key, value); break;
                }
            }
            return received;
        }

        public void ReplyToLaunchRequest(AppControl reply, AppControlReplyResult result)
        {
            Console.WriteLine("reply: " + CallerApplicationId + " " + result + reply?.ExtraData.Describe());
        }
    }

    public class AppControlReceivedEventArgs : EventArgs
    {
        public AppControlReceivedEventArgs(ReceivedAppControl appControl)
        {
            ReceivedAppControl = appControl;
        }

        public ReceivedAppControl ReceivedAppControl { get; }
    }
}
