// Stand-in for the TV platform's Tizen.TV.Application.AppManagerExtension: pausing another application, asking
// whether one is installed and which one has the focus, restacking windows, and the application-state event.
// The applications are those of the application-framework stand-in (Tizen.Applications): installed = in its
// package list; running = this program and every application a launch request was sent to; focused = the one
// in the foreground (the last launched). Pausing a running application is printed as one line
// ("pause: <app id>") and appStateChanged is raised with its process id and state Paused, on the host loop's
// next turn (at once when no loop runs).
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
        Suspended = 2,
    }

    public static class AppManagerExtension
    {
        public enum AppState
        {
            Resumed = 0,
            Paused = 1,
        }

        private static readonly object gate = new object();
        private static readonly List<KeyValuePair<string, string>> stacking = new List<KeyValuePair<string, string>>();

        public static event EventHandler<AppStateChangeEventArgs> appStateChanged;

        /// <summary>Pauses a running application (it keeps running in the background); an application that does not run is left alone.</summary>
        public static void PauseApp(string appId)
        {
            if (string.IsNullOrEmpty(appId) || !ApplicationManager.IsRunning(appId))
            {
                return;
            }
            int pid;
            using (var context = new ApplicationRunningContext(appId))
            {
                pid = context.ProcessId;
            }
            Console.WriteLine("pause: " + appId);
            PlatformEvents.Deliver(() => appStateChanged?.Invoke(null, new AppStateChangeEventArgs(pid, AppState.Paused)));
        }

        public static bool IsApplicationInstalled(string appId)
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

        /// <summary>The running UI application in the foreground; empty when none.</summary>
        public static string GetFocusedAppId()
        {
            IEnumerable<ApplicationRunningContext> running = ApplicationManager.GetRunningApplicationsAsync().Result;
            return running.FirstOrDefault(context => context.State == ApplicationRunningContext.AppState.Foreground)?.ApplicationId ?? string.Empty;
        }

        /// <summary>Places the window of appId below that of belowAppId; kept as the stacking order (no drawing here).</summary>
        public static void RelocateBelow(string appId, string belowAppId)
        {
            lock (gate)
            {
                stacking.RemoveAll(pair => pair.Key == appId);
                stacking.Add(new KeyValuePair<string, string>(appId, belowAppId));
            }
        }
    }
}
