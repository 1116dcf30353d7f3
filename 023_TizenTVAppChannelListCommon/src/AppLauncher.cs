using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>Launches another app by id with extra data (and an operation, the default one when empty).</summary>
    public static class AppLauncher
    {
        public static void LaunchApp(string appId, Dictionary<string, string> extraData = null, string operation = "")
        {
            var appControl = new AppControl
            {
                ApplicationId = appId,
                Operation = string.IsNullOrEmpty(operation) ? AppControlOperations.Default : operation,
            };
            if (extraData != null)
            {
                foreach (var pair in extraData)
                {
                    appControl.ExtraData.Add(pair.Key, pair.Value);
                }
            }
            Logger.Debug($"launch {appId}");
            AppControl.SendLaunchRequest(appControl);
        }
    }
}
