/*
 * Central source of file paths and key names for the notification UI. Each background image
 * property picks a file name from the high-contrast setting, projector mode and 4K window state,
 * then resolves it through ResourceUtility for this app's ID. These properties are recomputed on
 * every get, so callers always see the current display mode. SharedResPath builds and creates a
 * shared directory on first read and reuses the cached path afterwards. RegisterThemeChangeEvent
 * hooks a handler that only logs theme changes.
 */
namespace Com.Quavilor.TV.NotificationApp
{
    using Tizen.System;
    using Tizen.TV.FLUX;
    using Tizen.TV.UIFW.UIConfig;
    using System.IO;

    public sealed class Resource
    {
        /// <summary>
        /// Cached by SharedResPath on its first read; null means the path has not been built yet.
        /// </summary>
        private static string sharedResPath;

        /// <summary>
        /// App ID passed to ResourceUtility, so every file name resolves inside this package's
        /// resources.
        /// </summary>
        private const string AppID = "com.quavilor.tv.notification-app";
        private const string slimBannerBgRes = "noti_bg.9.png";
        private const string slimBannerBgRes_4K = "noti_bg.9.png";
        private const string slimBannerHCBgRes = "noti_bg_highcontrast.9.png";
        private const string slimBannerHCBgRes_4K = "noti_bg_highcontrast.9.png";
        private const string slimProjectorBannerBgRes = "noti_bg_projector.9.png";
        private const string slimNewMsgBgRes = "noti_bg_newmessage.png";
        private const string slimNewMsgBgRes_4K = "noti_bg_newmessage.png";
        private const string slimNewMsgHCBgRes = "noti_bg_newmessage_highcontrast.png";
        private const string toast05BgRes = "account_bg.9.png";
        private const string toast05BgRes_4K = "account_bg.webp";
        private const string toast05HCBgRes = "account_bg_highcontrast.9.png";
        private const string toast05HCBgRes_4K = "account_bg_highcontrast.webp";
        private const string toast05PrjectorBgRes = "account_bg_projector.9.png";
        private const string toast05PrjectorBgRes_4K = "account_bg_projector.webp";

        public static readonly string ExitKey = "XF86Exit";
        public static readonly string BackKey = "XF86Back";
        public static readonly string UpKey = "Up";
        public static readonly string DownKey = "Down";
        public static readonly string LeftKey = "Left";
        public static readonly string RightKey = "Right";
        public static readonly string OKKey = "Return";
        public static readonly string ZeroKey = "0";
        public static readonly string OneKey = "1";
        public static readonly string KeyPadEnterKey = "KP_Enter";

        /// <summary>
        /// Priority is high contrast, then projector, then 4K. Example: with high contrast off and
        /// projector on, the projector image is chosen regardless of window size.
        /// </summary>
        public static string SlimBannerBG
        {
            get => ResourceUtility.GetResourcePath(AppID,
                SystemProperty.Instance.HighContrast ? (SystemConfig.Is4KWindow ? slimBannerHCBgRes_4K : slimBannerHCBgRes)
                                                    : (SystemConfig.IsProjector ? slimProjectorBannerBgRes : (SystemConfig.Is4KWindow ? slimBannerBgRes_4K : slimBannerBgRes)));
        }

        /// <summary>
        /// Projector is checked before high contrast here, the reverse of SlimBannerBG. With both
        /// on, the projector image wins, and a 4K window then selects the .webp variant.
        /// </summary>
        public static string AccountBannerBG
        {
            get => ResourceUtility.GetResourcePath(AppID,
                SystemConfig.IsProjector ? (SystemConfig.Is4KWindow ? toast05PrjectorBgRes_4K : toast05PrjectorBgRes)
                                        : (SystemProperty.Instance.HighContrast ? (SystemConfig.Is4KWindow ? toast05HCBgRes_4K : toast05HCBgRes)
                                                                                : (SystemConfig.Is4KWindow ? toast05BgRes_4K : toast05BgRes)));
        }

        /// <summary>
        /// Has no projector variant; only high contrast and 4K affect the choice.
        /// </summary>
        public static string NotiCenterTitleBG
        {
            get => ResourceUtility.GetResourcePath(AppID,
                SystemProperty.Instance.HighContrast ? slimNewMsgHCBgRes : (SystemConfig.Is4KWindow ? slimNewMsgBgRes_4K : slimNewMsgBgRes));
        }

        public static string IconDefaultNotification => ResourceUtility.GetResourcePath(AppID, "noti_icon_default.svg");
        public static string IconSetting => ResourceUtility.GetResourcePath(AppID, "noti_icon_settings.svg");
        public static string IconDeleteAll => ResourceUtility.GetResourcePath(AppID, "noti_icon_delete.svg");

        /// <summary>
        /// The first read appends "/.notification" to the TZ_USER_SHARE environment value and
        /// creates that directory if it is missing. Later reads return the cached string without
        /// touching the file system.
        /// </summary>
        public static string SharedResPath
        {
            get
            {
                if (sharedResPath == null)
                {
                    sharedResPath = PlatformConfig.GetEnv("TZ_USER_SHARE") + "/.notification";
                    NotiLogger.Info("shared dir:" + sharedResPath);
                    if (!Directory.Exists(sharedResPath))
                    {
                        Directory.CreateDirectory(sharedResPath);
                        NotiLogger.Info("created shared dir");
                    }
                }
                return sharedResPath;
            }
        }

        /// <summary>
        /// Each call adds another subscription to ThemeChanged. The handler only logs the new theme
        /// name.
        /// </summary>
        public static void RegisterThemeChangeEvent()
        {
            ThemeHelper.Instance.ThemeChanged += OnThemeChanged;
        }

        private static void OnThemeChanged(object sender, string e)
        {
            NotiLogger.Info("Current Theme : " + e);
        }
    }
}
