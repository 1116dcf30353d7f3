// Stand-in for the TV platform's Tizen.TV.Application.AppContextExtension: the window-manager kind (UI type) and
// priority of this application, and which application fills the screen. The UI type and priority are kept as set
// (a change is printed as one line "ui-type: <type>" / "priority: <priority>"); the full-screen application is
// the application-framework stand-in's foreground UI application. While FullscreenApplicationChanged has
// subscribers, the host loop checks it every 100 ms and raises the event when it changed.
using System;
using System.Linq;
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
        private static EventHandler<FullscreenApplicationChangedEventArgs> fullscreenChanged;
        private static object watch;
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
            return ApplicationManager.GetRunningApplicationsAsync().Result
                .FirstOrDefault(context => context.State == ApplicationRunningContext.AppState.Foreground)?.ApplicationId ?? string.Empty;
        }

        public static event EventHandler<FullscreenApplicationChangedEventArgs> FullscreenApplicationChanged
        {
            add
            {
                lock (gate)
                {
                    fullscreenChanged += value;
                    if (watch == null)
                    {
                        lastFullscreen = GetFullscreenApplicationId();
                        watch = HostLoop.AddTimer(100, CheckFullscreen);
                    }
                }
            }
            remove
            {
                lock (gate)
                {
                    fullscreenChanged -= value;
                    if (fullscreenChanged == null && watch != null)
                    {
                        HostLoop.RemoveTimer(watch);
                        watch = null;
                    }
                }
            }
        }

        private static bool CheckFullscreen()
        {
            string current = GetFullscreenApplicationId();
            EventHandler<FullscreenApplicationChangedEventArgs> handlers;
            lock (gate)
            {
                if (current == lastFullscreen)
                {
                    return watch != null;
                }
                lastFullscreen = current;
                handlers = fullscreenChanged;
            }
            handlers?.Invoke(null, new FullscreenApplicationChangedEventArgs(current));
            return watch != null;
        }
    }
}
