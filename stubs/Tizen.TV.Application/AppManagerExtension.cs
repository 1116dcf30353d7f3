// Stand-in for the platform's TV application-manager extension (Tizen.TV.Application.AppManagerExtension):
// app-state change events and pausing an app, over the running-application table of the
// Tizen.Applications stand-in (an app coming to the foreground is Resumed, one leaving it is Paused).
using System;
using Tizen.Applications;

namespace Tizen.TV.Application
{
    public class AppStateChangeEventArgs : EventArgs
    {
        public AppStateChangeEventArgs(int pid, AppManagerExtension.AppState state)
        {
            Pid = pid;
            State = state;
        }

        public int Pid { get; }
        public AppManagerExtension.AppState State { get; }
    }

    public static class AppManagerExtension
    {
        public enum AppState
        {
            Resumed = 0,
            Paused = 1,
            Terminated = 2,
        }

        public static event EventHandler<AppStateChangeEventArgs> appStateChanged;

        static AppManagerExtension()
        {
            RunningApplications.StateChanged += entry =>
            {
                AppState state = entry.State == ApplicationRunningContext.AppState.Foreground ? AppState.Resumed
                    : entry.State == ApplicationRunningContext.AppState.Terminated ? AppState.Terminated : AppState.Paused;
                appStateChanged?.Invoke(null, new AppStateChangeEventArgs(entry.ProcessId, state));
            };
        }

        /// <summary>Sends a running app to the background; an app that is not running is left alone.</summary>
        public static void PauseApp(string appId)
        {
            try
            {
                new ApplicationRunningContext(appId).Dispose();
            }
            catch (Tizen.Applications.Exceptions.AppNotFoundException)
            {
                return;
            }
            RunningApplications.SetState(appId, ApplicationRunningContext.AppState.Background);
        }

        /// <summary>The app whose window has the focus: the one in the foreground ("" when none).</summary>
        public static string GetFocusedAppId()
        {
            return RunningApplications.Foreground ?? "";
        }
    }
}
