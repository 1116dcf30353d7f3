// Stand-in for the TV platform's Tizen.TV.Application.AppContextExtension: the window-manager kind (UI type) and
// priority of this application, and which application fills the screen. The UI type and priority are kept as set
// (a change is printed as one line "ui-type: <type>" / "priority: <priority>"); the full-screen application is
// the foreground application of the Tizen.Applications stand-in's running-application table, and
// FullscreenApplicationChanged is raised when a state change of that table changes it.
using System;
using System.Threading.Tasks;
using Tizen.Applications;

namespace Tizen.TV.Application
{
    public enum UIType
    {
        Normal,
        Fullscreen,
        Minimized,
        Application,
        BANNER,
        NOTIFICATION_CENTER,
    }

    public enum Priority
    {
        Preemptable,
        Monopoly,
    }

    public class FullscreenApplicationChangedEventArgs : EventArgs
    {
        public FullscreenApplicationChangedEventArgs(string applicationId)
        {
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; }
    }

    public static class AppContextExtension
    {
        private static readonly object gate = new object();
        private static string lastFullscreen;

        private static UIType uiType = UIType.Normal;
        private static Priority priority = Priority.Preemptable;

        public static void SetUIType(UIType type)
        {
            uiType = type;
            Console.WriteLine("ui-type: " + type);
        }

        public static Task SetUITypeAsync(UIType type)
        {
            SetUIType(type);
            return Task.CompletedTask;
        }

        public static void SetPriority(Priority value)
        {
            priority = value;
            Console.WriteLine("priority: " + value);
        }

        public static string GetFullscreenApplicationId()
        {
            return RunningApplications.Foreground ?? string.Empty;
        }

        public static event EventHandler<FullscreenApplicationChangedEventArgs> FullscreenApplicationChanged;

        static AppContextExtension()
        {
            lastFullscreen = GetFullscreenApplicationId();
            RunningApplications.StateChanged += entry =>
            {
                string current = GetFullscreenApplicationId();
                lock (gate)
                {
                    if (current == lastFullscreen)
                    {
                        return;
                    }
                    lastFullscreen = current;
                }
                FullscreenApplicationChanged?.Invoke(null, new FullscreenApplicationChangedEventArgs(current));
            };
        }
    }
}
