using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using System;
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.System.Hdmicec;
using Tizen.TV.System.Boost;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    /// <summary>
    /// The application launcher that can be used for launching applications with payload and extra ata.
    /// </summary>
    /// @since_tizen 4.0
    public sealed partial class AppLauncher
    {
        /// <summary>
        /// Launches an application using its app id.
        /// </summary>
        /// @since_tizen 4.0
        /// <param name="appName">The ID for the application to be launched.
        /// This should be a String in the ApplicationId format.\n
        /// Example: "VideosGuide","vMmSq3Ktcx.TestApplication","com.quavilor.EPG" etc</param>
        /// <param name="payLoad">Gives a Payload for the application to understand what should be displayed.
        /// Typically the Action Uri is sent here and Extra Data Bundle Key as “PayLoad”.</param>
        /// <param name="preloading">Permits the application to preload.</param>
        /// @since_tizen 4.0
        public static void LaunchApp(string appName, Dictionary<string, string> payLoad = null, bool preloading = false) 
        {
            var launchData = new LaunchData();
            launchData.AppName = appName;
            if (payLoad != null)
            {
                // The payload is copied so later changes by the caller do not alter the data used
                // for this launch.
                launchData.Payload = new Dictionary<string, string>(payLoad);
            }
            launchData.Preloading = preloading;
            LaunchAppHandler(launchData);
        }

        /// <summary>
        /// Launches an application using its app id and AppControl Reply callback.
        /// </summary>
        /// @since_tizen 4.0
        /// <param name="appName">The ID for the application to be launched.
        /// This should be a String in the ApplicationId format.\n
        /// Example: "VideosGuide","vMmSq3Ktcx.TestApplication","com.quavilor.EPG" etc</param>
        /// <param name="payLoad">Gives a Payload for the application to understand what should be displayed.
        /// Typically the Action Uri is sent here and Extra Data Bundle Key as “PayLoad”.</param>
        /// <param name="preloading">Permits the application to preload.</param>
        /// <param name="appControlReplyCallback">App control reply callbak</param>
        /// @since_tizen 5.0
        public static void LaunchApp(string appName, Dictionary<string, string> payLoad, bool preloading, AppControlReplyCallback appControlReplyCallback) 
        {
            var launchData = new LaunchData();
            launchData.AppName = appName;
            if (payLoad != null)
            {
                launchData.Payload = new Dictionary<string, string>(payLoad);
            }
            launchData.Preloading = preloading;
            launchData.ReplyCallbak = appControlReplyCallback;
            LaunchAppHandler(launchData);
        }

        /// <summary>
        /// Launches an application using its app id and AppControl Reply callback.
        /// </summary>
        /// @since_tizen 5.0
        /// <param name="appName">The ID for the application to be launched.
        /// This should be a String in the ApplicationId format.\n
        /// Example: "VideosGuide","vMmSq3Ktcx.TestApplication","com.quavilor.EPG" etc</param>
        /// <param name="payLoad">Gives a Payload for the application to understand what should be displayed.
        /// Typically the Action Uri is sent here and Extra Data Bundle Key as “PayLoad”.</param>
        /// <param name="preloading">Permits the application to preload.</param>
        /// <param name="appControlReplyCallback">App control reply callbak</param>
        /// @since_tizen 8.5
        public static bool LaunchAppWithResult(string appName, Dictionary<string, string> payLoad, bool preloading, AppControlReplyCallback appControlReplyCallback)
        {
            var launchData = new LaunchData();
            launchData.AppName = appName;
            if (payLoad != null)
            {
                launchData.Payload = new Dictionary<string, string>(payLoad);
            }
            launchData.Preloading = preloading;
            launchData.ReplyCallbak = appControlReplyCallback;
            return LaunchAppHandler(launchData);
        }

        /// <summary>
        /// Launches an application using launch data.
        /// </summary>
        /// @since_tizen 4.0
        public static bool LaunchApp(LaunchData launchData)
        {
            return LaunchAppHandler(launchData);
        }

        /// <summary>
        /// Runs the pre-launch checks in a fixed order: disclaimer, network, sign-in, then the DRM
        /// warning for the store only. The first one that shows a message stops the launch. A stop
        /// still returns true, so true does not prove the app started.
        /// </summary>
        private static bool LaunchAppHandler(LaunchData launchData)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC($"LaunchApp: {launchData.AppName}");

            AppControl appControl = null;

            // Message.Show returning true means a message was shown in place of the launch.
            if (Message.Show(Message.Type.DisclaimerWarning, launchData.AppName))
            {
                FSLogger.DebugC($"{nameof(Message.Type.DisclaimerWarning)} return");
                return true;
            }

            if (Message.Show(Message.Type.NetworkDisable, launchData.AppName))
            {
                FSLogger.DebugC($"{nameof(Message.Type.NetworkDisable)} return");
                return true;
            }

            // CheckSSO is passed through, so callers using the convenience overloads always get it
            // as false.
            if (Message.Show(Message.Type.SSOWarning, launchData.AppName, launchData.CheckSSO))
            {
                FSLogger.DebugC($"{nameof(Message.Type.SSOWarning)} return");
                return true;
            }

            // The DRM warning is only considered when the target is the store app; Message.Show is
            // not called for other apps.
            if (String.Equals(launchData.AppName, "com.quavilor.tv.store") && Message.Show(Message.Type.DrmWarning))
            {
                FSLogger.DebugC($"{nameof(Message.Type.DrmWarning)} return");
                return true;
            }

            appControl = new AppControl();
            try
            {
                // AppName may carry an operation string instead of an application id; only one of
                // the two is set on the AppControl.
                if (AppOperation.IsValidOperation(launchData.AppName))
                {
                    appControl.Operation = launchData.AppName;
                }
                else
                {
                    appControl.ApplicationId = launchData.AppName;
                }
                if (launchData.Payload != null)
                {
                    foreach (KeyValuePair<string, string> data in launchData.Payload)
                    {
                        FSLogger.DebugC($"Extra Data key: {data.Key} data: {data.Value}");
                        // ExtraData.Add is called once per key. AddExtraData then adds "Entry", so
                        // a payload that already holds "Entry" meets the same key twice, and that
                        // failure is logged inside AddExtraData.
                        appControl.ExtraData.Add(data.Key, data.Value);
                    }
                }
                // A null or empty Entry makes AddExtraData take the entry from the last focused
                // component instead.
                AddExtraData(ref appControl, launchData.Entry);
                // The result is false only when LaunchByAppControl reports a rejected or timed-out
                // launch.
                bool ret = LaunchByAppControl(appControl, launchData.ReplyCallbak);
                FSLogger.DebugC($"{launchData.AppName} launched!");
                return ret;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                // Any other failure is logged and reported as true, the same as a launch that was
                // stopped by a check.
                return true;
            }
        }

        private const string LAUNCH_SOCIAL = "http://quavilor.com/tv/metadata/launch_social_v.link";
        /// <summary>
        /// The static delegate field keeps DelegateAppControlReplyCallback reachable for replies
        /// that arrive after the launch call returns.
        /// </summary>
        private static AppControlReplyCallback replyCallback = new AppControlReplyCallback(DelegateAppControlReplyCallback);
        private static readonly string ENFORCE_RUN_RETAIL = "http://quavilor.com/tv/metadata/sso/enforce.run.on.retailmode";
        /// <summary>
        /// Boost and pid are created on first use and then shared by every later launch in this
        /// process.
        /// </summary>
        private static Boost boost = null;
        private static int? pid = null;

        /// <summary>
        /// The Data structure of the Launch Data for launching an application using launcher info.
        /// </summary>
        /// @since_tizen 4.0
        public class LaunchData
        {
            /// <summary>
            /// The application name for launching.
            /// </summary>
            /// @since_tizen 4.0
            public string AppName { get; set; } = null;

            /// <summary>
            /// The application payload information.
            /// </summary>
            /// @since_tizen 4.0
            public Dictionary<string, string> Payload { get; set; } = null;

            /// <summary>
            /// The flag for application preloading.
            /// </summary>
            /// @since_tizen 4.0
            public bool Preloading { get; set; } = false;

            /// <summary>
            /// The flag for application sso check.
            /// </summary>
            /// @since_tizen 9.0
            public bool CheckSSO { get; set; } = false;

            /// <summary>
            /// The application Entry.
            /// </summary>
            /// @since_tizen 9.0
            public string Entry { get; set; } = null;

            /// <summary>
            /// The application reply callback.
            /// </summary>
            /// @since_tizen 9.0
            public AppControlReplyCallback ReplyCallbak { get; set; } = null;
        }
    }
}
