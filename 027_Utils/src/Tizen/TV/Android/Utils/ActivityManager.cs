using System;
using System.Diagnostics.CodeAnalysis;


namespace Tizen.TV.Android.Utils
{
    /// <summary>
    /// APIs to launch and control the android package.
    /// App can start android service, send broadcast and set Android Home.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1053:StaticHolderTypesShouldNotHaveDefaultConstructors",
        Justification = "It is not allowed to instantiate the class.")]
    internal class ActivityManager
    {
        static readonly string LogTag = "ActivityManagerCSAPI";

        /// <summary>
        /// Starts a service.
        /// </summary>
        /// <param name="jsonData">The service creation parameters
        /// (see <see href="https://developer.android.com/reference/android/content/Intent#ACTION_CREATE_DOCUMENT">
        /// Android Service Intent</see>).</param>
        /// <remarks>Android AAPIs can be used only when the app was launched as 'android' package.</remarks>
        /// <since_tizen> 6.0 </since_tizen>
        [SuppressMessage("Design", "CA1031:Do not catch general exception types",
            Justification = "No exception should be thrown")]
        public static int StartService(string jsonData)
        {
            // Null and empty strings are both rejected here, so the native layer never receives an
            // empty JSON payload; callers get an ArgumentException rather than an error code.
            if (string.IsNullOrEmpty(jsonData))
            {
                throw new System.ArgumentException("Invalid parameter");
            }
            // The native return code is passed through unchanged and, unlike AppMgtChannel, is not
            // logged here, so callers must check it themselves.
            return global::Interop.ChannelManager.StartService(jsonData);
        }

        /// <summary>
        /// Sends a Broadcast (intent).
        /// </summary>
        /// <param name="jsonData">The intent data (see <see href="https://developer.android.com/reference/android/content/Intent">
        /// Android Intent</see>).</param>
        /// <remarks>Android AAPIs can be used only when the app was launched as 'android' package.</remarks>
        /// <since_tizen> 6.0 </since_tizen>
        [SuppressMessage("Design", "CA1031:Do not catch general exception types",
            Justification = "No exception should be thrown")]
        public static int SendBroadcast(string jsonData)
        {
            // Same rule as StartService: an empty or null intent string throws before any native
            // call is made.
            if (string.IsNullOrEmpty(jsonData))
            {
                throw new System.ArgumentException("Invalid parameter");
            }
            return global::Interop.ChannelManager.SendBroadcast(jsonData);
        }

        /// <summary>
        /// Sets a specific android package as a default home package.
        /// It works as 'Clear by default' in Android Settings > Apps.
        /// </summary>
        /// <param name="packageName">The package name to set Android Home.</param>
        /// <since_tizen> 6.0 </since_tizen>
        [SuppressMessage("Design", "CA1031:Do not catch general exception types",
            Justification = "No exception should be thrown")]
        public static int SetAndroidHome(string packageName)
        {
            // An empty package name throws instead of clearing the home setting; there is no path
            // here that resets it to nothing.
            if (string.IsNullOrEmpty(packageName))
            {
                throw new System.ArgumentException("Invalid parameter");
            }
            return global::Interop.ChannelManager.SetAndroidHome(packageName);
        }
    }
}
