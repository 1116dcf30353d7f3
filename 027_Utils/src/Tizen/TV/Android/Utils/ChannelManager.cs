using System.Diagnostics.CodeAnalysis;


namespace Tizen.TV.Android.Utils
{
    /// <summary>
    /// APIs to launch and control the android package.
    /// App can start android service, send broadcast and set Android Home.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1053:StaticHolderTypesShouldNotHaveDefaultConstructors",
        Justification = "It is not allowed to instantiate the class.")]
    public static class ChannelManager
    {
        /// <since_tizen> 6.0 </since_tizen>
        public static int StartService(string jsonData)
        {
            // These members only forward; argument checks and exceptions come from ActivityManager
            // and MediaSessionManager.
            return ActivityManager.StartService(jsonData);
        }

        /// <since_tizen> 6.0 </since_tizen>
        public static int SendBroadcast(string jsonData)
        {
            return ActivityManager.SendBroadcast(jsonData);
        }

        /// <since_tizen> 6.0 </since_tizen>
        public static int SendCustomAction(string action, string extras)
        {
            // This is the one member routed to MediaSessionManager rather than ActivityManager.
            return MediaSessionManager.SendCustomAction(action, extras);
        }

        /// <since_tizen> 6.0 </since_tizen>
        public static int SetAndroidHome(string packageName)
        {
            return ActivityManager.SetAndroidHome(packageName);
        }
    }
}
