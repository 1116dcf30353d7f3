// Stand-in for the TV platform's Tizen.TV.Application.AppManagerExtension: asks the application manager to
// pause (send to background) another running app. Here the request is logged and remembered.
using System.Collections.Generic;

namespace Tizen.TV.Application
{
    public static class AppManagerExtension
    {
        private static readonly List<string> paused = new List<string>();

        public static IReadOnlyList<string> PausedApps => paused;

        public static void PauseApp(string appId)
        {
            Tizen.Log.Info("AppManagerExtension", "pause " + appId);
            paused.Add(appId);
        }
    }
}
