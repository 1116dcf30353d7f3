using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public sealed partial class AppLauncher
    {
        /// <summary>Launches the app (not preloaded, no reply wanted); true when the launch request was accepted.</summary>
        public static bool LaunchAppWithResult(string appName, Dictionary<string, string> payLoad)
        {
            return LaunchAppWithResult(appName, payLoad, false, null);
        }
    }
}
