// Stand-in for the platform's TV application-manager extension (Tizen.TV.Application.AppManagerExtension):
// app-state change events and pausing an app, over the running-application table of the
// Tizen.Applications stand-in (an app coming to the foreground is Resumed, one leaving it is Paused); whether an
// app is installed (the stand-in's package list) and the window stacking order (kept as set; no drawing here);
// the focused app, which is not this program while its window declines the focus.
using System;
using System.Collections.Generic;
using System.Linq;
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

    /// <summary>The application states with the platform's extra ones; shares the numbering of AppManagerExtension.AppState.</summary>
    public enum AppStateExtension
    {
        Resumed = 0,
        Paused = 1,
        Terminated = 2,
        Suspended = 3,
    }

    public static class AppManagerExtension
    {
        public enum AppState
        {
            Resumed = 0,
            Paused = 1,
            Terminated = 2,
        }

        private static readonly Dictionary<string, string> placedBelow = new Dictionary<string, string>();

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

        /// <summary>
        /// The app whose window has the focus: the one in the foreground ("" when none); when that is this program
        /// and its window declines the focus (an overlay), the app beneath it: the latest one launched from here that
        /// still runs in the background, else none (null).
        /// </summary>
        public static string GetFocusedAppId()
        {
            string foreground = RunningApplications.Foreground;
            if (foreground != ApplicationManager.GetAppId(Environment.ProcessId) || global::Tizen.NUI.Window.Instance.IsFocusAcceptable())
            {
                return foreground ?? "";
            }
            return ApplicationManager.GetRecentApplications().Select(a => a.ApplicationId).FirstOrDefault(id =>
                ApplicationManager.IsRunning(id) && new ApplicationRunningContext(id).State == ApplicationRunningContext.AppState.Background);
        }
    
        public static bool IsApplicationInstalled(this string appId)
        {
            if (string.IsNullOrEmpty(appId))
            {
                return false;
            }
            try
            {
                return ApplicationManager.GetInstalledApplication(appId) != null;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>Places the window of appId below that of belowAppId.</summary>
        public static void RelocateBelow(string appId, string belowAppId)
        {
            lock (placedBelow)
            {
                placedBelow[appId] = belowAppId;
            }
        }
    }
}
