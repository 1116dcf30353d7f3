// Stand-in for the platform's running-application view (ApplicationManager.GetAppId,
// ApplicationRunningContext), its Tizen.Applications.Exceptions.AppNotFoundException, and the native
// app-control handle (AppControl.SafeAppControlHandle). The running applications are a table kept here:
// RunningApplications is this stand-in's own door to it (what the platform's app manager would do
// when it launches, resumes, pauses or ends an app); each state change is announced on StateChanged.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Tizen.Applications
{
    public static partial class ApplicationManager
    {
        /// <summary>The id of the application running as processId; ArgumentException when none is.</summary>
        public static string GetAppId(int processId)
        {
            return RunningApplications.ById(processId)?.ApplicationId ?? throw new ArgumentException("no application runs as process " + processId);
        }
    }

    public class ApplicationRunningContext : IDisposable
    {
        public enum AppState
        {
            Undefined = 0,
            Foreground,
            Background,
            Service,
            Terminated,
        }

        /// <summary>The running application applicationId; AppNotFoundException when it is not running.</summary>
        public ApplicationRunningContext(string applicationId)
        {
            var entry = RunningApplications.ByAppId(applicationId) ?? throw new Exceptions.AppNotFoundException(applicationId + " is not running");
            ApplicationId = entry.ApplicationId;
            ProcessId = entry.ProcessId;
        }

        public string ApplicationId { get; }
        public int ProcessId { get; }

        /// <summary>The state now (Terminated once the application has ended).</summary>
        public AppState State => RunningApplications.ById(ProcessId)?.State ?? AppState.Terminated;

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The stand-in's table of running applications: each has a process id and a state.
    /// </summary>
    public static class RunningApplications
    {
        public class Entry
        {
            public string ApplicationId { get; internal set; }
            public int ProcessId { get; internal set; }
            public ApplicationRunningContext.AppState State { get; internal set; }
        }

        private static readonly List<Entry> entries = new List<Entry>();
        private static int nextPid = 1000;

        /// <summary>Raised after an application's state changed (Terminated when it ended).</summary>
        public static event Action<Entry> StateChanged;

        /// <summary>
        /// Sets applicationId's state, starting it (a new process id) when it is not running; an app coming
        /// to the foreground sends the one there before to the background. Returns its process id.
        /// </summary>
        public static int SetState(string applicationId, ApplicationRunningContext.AppState state)
        {
            var changed = new List<Entry>();
            Entry entry;
            lock (entries)
            {
                entry = entries.FirstOrDefault(e => e.ApplicationId == applicationId);
                if (entry == null)
                {
                    entry = new Entry { ApplicationId = applicationId, ProcessId = nextPid++ };
                    entries.Add(entry);
                }
                if (state == ApplicationRunningContext.AppState.Foreground)
                {
                    foreach (var other in entries.Where(e => e != entry && e.State == ApplicationRunningContext.AppState.Foreground))
                    {
                        other.State = ApplicationRunningContext.AppState.Background;
                        changed.Add(other);
                    }
                }
                if (entry.State != state)
                {
                    entry.State = state;
                    changed.Add(entry);
                }
                if (state == ApplicationRunningContext.AppState.Terminated)
                {
                    entries.Remove(entry);
                }
            }
            foreach (var e in changed)
            {
                StateChanged?.Invoke(e);
            }
            return entry.ProcessId;
        }

        /// <summary>The application in the foreground, or null.</summary>
        public static string Foreground
        {
            get { lock (entries) return entries.FirstOrDefault(e => e.State == ApplicationRunningContext.AppState.Foreground)?.ApplicationId; }
        }

        internal static Entry ById(int processId)
        {
            lock (entries) return entries.FirstOrDefault(e => e.ProcessId == processId);
        }

        internal static Entry ByAppId(string applicationId)
        {
            lock (entries) return entries.FirstOrDefault(e => e.ApplicationId == applicationId);
        }
    }

    public partial class AppControl
    {
        private SafeAppControlHandle handle;

        /// <summary>
        /// The native app control: here a block of "key=value" text lines (app_id, operation, then the extra
        /// data, lists joined with ','), built when first asked for, as the native services read it.
        /// </summary>
        public SafeAppControlHandle SafeAppControlHandle
        {
            get
            {
                if (handle == null)
                {
                    string text = "app_id=" + ApplicationId + "\noperation=" + Operation + "\n";
                    foreach (string key in ExtraData.GetKeys())
                    {
                        object value = ExtraData.Get(key);
                        text += key + "=" + (value is IEnumerable<string> list && !(value is string) ? string.Join(",", list) : value) + "\n";
                    }
                    handle = new SafeAppControlHandle(Marshal.StringToCoTaskMemUTF8(text), true);
                }
                return handle;
            }
        }
    }

    public sealed class SafeAppControlHandle : SafeHandle
    {
        public SafeAppControlHandle() : base(IntPtr.Zero, true)
        {
        }

        public SafeAppControlHandle(IntPtr existingHandle, bool ownsHandle) : base(IntPtr.Zero, ownsHandle)
        {
            SetHandle(existingHandle);
        }

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle()
        {
            Marshal.FreeCoTaskMem(handle);
            return true;
        }
    }
}

namespace Tizen.Applications.Exceptions
{
    public class AppNotFoundException : InvalidOperationException
    {
        public AppNotFoundException(string message) : base(message)
        {
        }
    }
}
