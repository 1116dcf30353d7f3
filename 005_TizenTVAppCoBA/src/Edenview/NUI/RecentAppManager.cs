using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The app the home screen offers to resume (the last full-screen app): its ID is kept in
    /// vconf memory/eden/recent_app_id; the resume policy of the model decides whether it is offered.
    /// </summary>
    internal class RecentAppManager
    {
        internal enum Policy
        {
            Na,
            WAKEUP_AND_SHOW,
            OtherModels,
        }

        private const string RecentAppIdKey = "memory/eden/recent_app_id";
        private const string PolicyKey = "db/eden/recent_app_policy";
        private const string AutoStartKey = "db/menu/smart_hub/autorun";
        private const string TvViewerId = "org.tizen.tv-viewer";

        // Apps that are never offered for resume: the home itself and the system overlays.
        private static readonly string[] blockedApps = { "com.quavilor.tv.csfs", "org.tizen.menu", "com.quavilor.tv.homeupdateview" };
        private static readonly string[] usbApps = { "org.tizen.mediaplayer", "org.tizen.usb-player", "com.quavilor.tv.mycontents" };

        private static readonly RecentAppManager instance = new RecentAppManager();

        private RecentAppManager() { }

        internal static RecentAppManager GetInstance() => instance;

        internal string GetRecentAppId() => Vconf.GetString(RecentAppIdKey) ?? "";

        internal void SetRecentAppID(string recentAppId)
        {
            Vconf.SetString(RecentAppIdKey, recentAppId ?? "");
        }

        /// <summary>The model's policy (vconf db/eden/recent_app_policy: 0 none, 1 wake up and show, else the entry-point rules).</summary>
        internal Policy GetPolicy()
        {
            Vconf.GetInt(PolicyKey, out int value);
            return value == 0 ? Policy.OtherModels : (value == 1 ? Policy.WAKEUP_AND_SHOW : Policy.Na);
        }

        /// <summary>True when the home screen starts by itself at power on (vconf db/menu/smart_hub/autorun).</summary>
        internal bool IsSmartHubAutoStart()
        {
            Vconf.GetBool(AutoStartKey, out bool value);
            return value;
        }

        internal bool IsBlockedApp(string appId) => global::System.Array.IndexOf(blockedApps, appId) >= 0;

        internal bool IsUSBRelatedApp(string appId) => global::System.Array.IndexOf(usbApps, appId) >= 0;

        /// <summary>
        /// Whether appId can be resumed, and records it as the recent app when it can. The TV viewer
        /// resumes as an overlay; a blocked app is cleared; resume=false only checks.
        /// </summary>
        internal RecentAppSupportType GetRecentAppInfo(ref string appId, bool resume = true)
        {
            if (string.IsNullOrEmpty(appId) || IsBlockedApp(appId))
            {
                SetRecentAppID("");
                return RecentAppSupportType.Blocked;
            }
            if (resume)
            {
                SetRecentAppID(appId);
            }
            FSLogger.InfoC("recent app %s1", appId);
            return appId == TvViewerId ? RecentAppSupportType.OVERLAY : RecentAppSupportType.Allowed;
        }
    }
}
