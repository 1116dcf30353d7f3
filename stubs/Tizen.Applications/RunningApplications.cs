// Stand-in only: the door through which a test plays the platform's app manager (an app launched,
// resumed, paused or ended) on the running-application table of ApplicationManager. Each state change
// is announced on StateChanged (the TV app-manager extension's app-state events listen to it).
using System;

namespace Tizen.Applications
{
    public static class RunningApplications
    {
        public class Entry
        {
            public string ApplicationId { get; internal set; }
            public int ProcessId { get; internal set; }
            public ApplicationRunningContext.AppState State { get; internal set; }
        }

        public static event Action<Entry> StateChanged;

        static RunningApplications()
        {
            ApplicationManager.StateChanged += (id, pid, state) => StateChanged?.Invoke(new Entry { ApplicationId = id, ProcessId = pid, State = state });
        }

        public static int SetState(string applicationId, ApplicationRunningContext.AppState state) => ApplicationManager.SetState(applicationId, state);

        public static string Foreground => ApplicationManager.ForegroundApplication;
    }
}
