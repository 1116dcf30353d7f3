/*
 * Collects device, product and UI state for the notification app and answers whether a
 * notification may be shown now. Init must run first: it caches the build and feature flags and
 * the product type, and on B2B products it registers a vconf watcher that keeps the emergency flag
 * current until DeInit removes it. Most other properties read vconf, system settings or system
 * info on every access, so they reflect the state at call time. IsApplicationDisplayable combines
 * several of these reads into one yes/no gate.
 */
using System;
using System.IO;
using LitJson;
using Tizen.TV.System;
using Tizen.TV.System.Boost;
using Tizen.TV.System.Information;
using Tizen.NUI;
using Tizen.Applications;

namespace Com.Quavilor.TV.NotificationApp
{
    public static class SystemConfig
    {
        /// <summary>
        /// Must equal the length of wizardSteps, because WizardMode indexes that array up to this
        /// count.
        /// </summary>
        const int COUNT_WIZARD_STEP = 5;
        const string LastContentType = "db/lifestyle/lastcontenttype";

        const string keyEmergencyMode = "memory/protocol/protocol_htv_osd_text";
        const string keyEdgeBlendingMode = "memory/edgeblending/mode";
        /// <summary>
        /// Held in a static field so DeInit can pass the same delegate instance to
        /// IgnoreKeyChanged.
        /// </summary>
        static Vconf.VconfCallBack emergencyModeChangedCallback;
        const string UiTransparencyKey = "db/uifw/ui_transparency";

        public static void Init()
        {
            IsReleaseImage = File.Exists("/etc/release");
            // IsTizenLite is set before the product switch below because the TV case reads it.
            IsTizenLite = Config.system_info.GetInt(Config.SystemInfoKeye.CONFIG_VALUE_TYPE_TIZEN_LITE) == 1;
            IsAnimationSupported = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/uifw.support_animation");
            IsB2BProduct = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");

            if (IsB2BProduct)
            {
                // Registering the watcher before the first GetInt means a change after the read
                // still reaches OnEmergencyStateChanged. The emergency flag is only tracked on B2B
                // products; elsewhere it stays false.
                emergencyModeChangedCallback = new Vconf.VconfCallBack(OnEmergencyStateChanged);
                Vconf.NotifyKeyChanged(keyEmergencyMode, emergencyModeChangedCallback, IntPtr.Zero);
                Vconf.GetInt(keyEmergencyMode, out int vconfValue);
                IsEmergencyMessageBeingDisplaying = vconfValue == 1;
                NotiLogger.Info("B2B true. IsEmergencyMessageBeingDisplaying ? " + IsEmergencyMessageBeingDisplaying);
            }

            // A product_type value that matches no case leaves CurrentProductType at its default,
            // TV, and leaves IsFlip and TheWallSupport false.
            switch (Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type"))
            {
                case (int)ProductType.TV:
                    CurrentProductType = ProductType.TV;
                    if (!IsTizenLite)
                    {
                        TheWallSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/the_wall_support");
                    }
                    break;
                case 4:
                    CurrentProductType = ProductType.LFD;
                    IsFlip = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                    break;
                case (int)ProductType.BD:
                    CurrentProductType = ProductType.BD;
                    break;
            }
            try
            {
                // Any exception from RotateManager.Init is swallowed so that the flags set above
                // stay usable.
                RotateManager.Init();
            }
            catch (Exception)
            {
            }
        }

        public static void DeInit()
        {
            // The null check makes DeInit harmless when Init never registered the watcher, as on
            // non-B2B products, and clearing the field blocks a second unregister.
            if (emergencyModeChangedCallback != null)
            {
                Vconf.IgnoreKeyChanged(keyEmergencyMode, emergencyModeChangedCallback);
                emergencyModeChangedCallback = null;
            }
            RotateManager.DeInit();
        }

        public static bool IsAnimationSupported { get; private set; }
        public static bool IsTizenLite { get; private set; }
        public static bool IsReleaseImage { get; private set; }
        public static bool IsB2BProduct { get; private set; }

        /// <summary>
        /// These feature properties query system info on each access instead of being cached in
        /// Init.
        /// </summary>
        public static bool IsTheFrame
        {
            get => Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv");
        }

        public static bool IsEdgeBlendingSupport
        {
            get => Config.system_info.GetCustomBoolean("com.quavilor/featureconf/edge_blending.picture_support");
        }

        public static bool IsProjector
        {
            get => Config.system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
        }

        public static bool IsEmergencyMessageBeingDisplaying { get; private set; } = false;
        public static bool IsFlip { get; private set; } = false;
        public static bool TheWallSupport { get; private set; } = false;
        public static bool IsMultiViewMode
        {
			/*
				Do not use SystemSettingsKey.MultiviewMode.
				- Reason: Do not check whether it is supported or not from MultiProvider on TV 
            */
            get
            {
                // The value is a JSON string. Multi-view counts as on only when its "mode" member
                // renders as "on". A null or empty string, a missing key or any other mode gives
                // false.
                string result = Vconf.GetString("memory/multiscreen/info");
                NotiLogger.Error("IsMultiViewMode:" + result);
                
                if (string.IsNullOrEmpty(result))
                {
                    return false;
                }

                JsonData jsonObject = JsonMapper.ToObject(result);
                if (jsonObject?.ContainsKey("mode") == true)
                {
                    JsonData mode = jsonObject.GetValue("mode");
                    if (mode?.ToString()?.Equals("on") == true)
                    {
                        NotiLogger.Error("jsonObject:" + jsonObject.ToString() + ", mode:" + mode.ToString());
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Bit flags, so a raw ambient type can hold several of them at once. For example, 0x5
        /// means SCREEN and FRAME_TV together.
        /// </summary>
        [Flags] enum AmbientType
        {
            AMBIENT_TYPE_UNDEFINED = 0x00000000,
            AMBIENT_TYPE_SCREEN = 0x00000001,
            AMBIENT_TYPE_LPM_DEFAULT = 0x00000002,
            AMBIENT_TYPE_FRAME_TV = 0x00000004,
            AMBIENT_TYPE_ALL = 0x7fffffff
        }

        public enum ProductType
        {
            TV = 0,
            LFD = 1,
            BD = 2
        }

        static readonly string[] wizardSteps = new[]
        {
            "PNP_SETUP",
            "INITIAL_SETUP",
            "SMARTHUB_SETUP",
            "HOTPLUG_SETUP",
            "TERMS_SETUP"
        };

        public static bool WizardMode
        {
            get
            {
                SystemSettings.GetValueString(SystemSettingsKey.MenuEasySetupWizardRunningStep, out var wizardStep);
                // "OFF" returns early. Any other value counts as wizard mode only if it exactly
                // matches one of the five step names.
                if (wizardStep == "OFF")
                {
                    return false;
                }

                for (int i = 0; i < COUNT_WIZARD_STEP; i++)
                {
                    if (wizardStep == wizardSteps[i])
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public static bool IsChannelScanning
        {
            // True while the channel search application is running.
            get => ApplicationManager.IsRunning("org.tizen.channel-search");
        }

        public static bool MonotolyMode
        {
            get
            {
                Vconf.GetBool("memory/menu/support/softwareupdate/is_swu_in_monopoly_mode", out var value);
                return value;
            }
        }

        public static bool NotiVisualizeOffMode
        {
            get
            {
                Vconf.GetInt("memory/global-notification/visualize", out var value);
                // A stored 0 means visualization is off, so this returns true and blocks display.
                return value == 0;
            }
        }

        public static bool IsAoVMode
        {
            get
            {
                Vconf.GetBool("db/multi-assistant/aov_normal_off", out var value);
                NotiLogger.Error($"vconf (db/multi-assistant/aov_normal_off) is {value}");
                return value;
            }
        }

        public static bool IsTTSON
        {
            get
            {
                SystemSettings.GetValueBool(SystemSettingsKey.TtsIsOn, out var value);
                return value;
            }
        }

        public static bool IsArtAppRunning(string caller)
        {
            int artAppStatus;

            Vconf.GetInt("db/art-app/art_app_status", out artAppStatus);

            // Status 1 means the art app is on. The two callers listed next are still allowed to
            // display and get false.
            if (artAppStatus == 1) // ART_APP_ON
            {
                if (caller == "org.tizen.register-device-ux" || caller == "org.tizen.btappui")
                    return false;
                return true;
            }

            return false;
        }

        public static bool IsApplicationDisplayable()
        {
            // The checks run in a fixed order, and the first blocking condition logs its reason
            // and returns false. Later checks are not evaluated, so their vconf reads and log
            // lines are skipped.
            if (IsChannelScanning)
            {
                NotiLogger.Error("Application can't be displayed. IsChannelScanning is true");
                return false;
            }

            if (MonotolyMode)
            {
                NotiLogger.Error("Application can't be displayed. MonotolyMode is true");
                return false;
            }

            if (NotiVisualizeOffMode)
            {
                NotiLogger.Error("Application can't be displayed. NotiVisualizeOffMode is true");
                return false;
            }

            // Uses the cached flag kept by OnEmergencyStateChanged. It stays false unless Init ran
            // on a B2B product.
            if (IsB2BProduct && IsEmergencyMessageBeingDisplaying)
            {
                NotiLogger.Error("EmergencyMessage");
                return false;
            }

            if (IsAoVMode)
            {
                NotiLogger.Error("Application can't be displayed. AoVMode is true");
                return false;
            }

            if (IsEdgeBlendingModeOn)
            {
                NotiLogger.Error("Application can't be displayed. EdgeBlending Mode is On");
                return false;
            }

            NotiLogger.Info("OK");

            return true;
        }

        public static bool IsCESSet
        {
            get => Config.system_info.GetBoolean(Config.SystemInfoKeye.CONFIG_VALUE_CES);
        }

        public static bool IsExibitionMode
        {
            get => Config.system_info.GetBoolean(Config.SystemInfoKeye.CONFIG_VALUE_EXHIBITION_MODE_ONOFF);
        }

        public static bool IsArtModeInFrameTV
        {
            get
            {
                // Art mode requires ambient mode to be on and the FRAME_TV bit to be set. For
                // example, type 0x5 passes and type 0x1 fails.
                if(Manager.Deviced.GetAmbientMode() == Manager.AmbientMode.AMBIENT_MODE_ON)
                {
                    AmbientType type = (AmbientType)Manager.Deviced.GetAmbientType();
                    if(type.HasFlag(AmbientType.AMBIENT_TYPE_FRAME_TV))
                    {
                        NotiLogger.Error("true");
                        return true;
                    }
                }

                NotiLogger.Error("false");
                return false;
            }
        }

        /// <summary>
        /// Set only by Init.
        /// </summary>
        public static ProductType CurrentProductType { get; private set; }

        public static bool AppsDownloadable
        {
            get => Config.system_info.GetBoolean(Config.SystemInfoKeye.CONFIG_VALUE_APPS_DOWNLOADABLE);
        }

        public static bool IsVideoPlayable
        {
            // Each read parses the multi-view JSON again.
            get => !SystemConfig.IsMultiViewMode;
        }

        private static void OnEmergencyStateChanged(IntPtr node, IntPtr userData)
        {
            // The flag changes only on a successful read. A failed read keeps the previous value.
            if (Vconf.GetInt(keyEmergencyMode, out var value) == (int)Vconf.VconfRet.SUCCESS)
            {
                IsEmergencyMessageBeingDisplaying = value == 1;
                NotiLogger.Info("IsEmergencyMessageBeingDisplaying ? " + IsEmergencyMessageBeingDisplaying);
            }
        }

        public static bool IsTlogMode
        {
            get
            {
                var ambientMode = Manager.Deviced.GetAmbientMode();
                var ambientType = Manager.Deviced.GetAmbientType();
                var lastContentType = Vconf.GetString(LastContentType);
                NotiLogger.Info($"AmbientMode : {ambientMode}, ambientType : {ambientType}, lastContentType : {lastContentType}");
                // All three conditions must hold: ambient mode on, the SCREEN bit (0x1) set in the
                // raw type, and the last content type exactly "uneditable_tlog". A null content
                // string fails the last test.
                if (ambientMode == Manager.AmbientMode.AMBIENT_MODE_ON &&
                    (ambientType & (int)AmbientType.AMBIENT_TYPE_SCREEN) != 0 &&
                    lastContentType?.Equals("uneditable_tlog") == true)
                {
                    NotiLogger.Info("Is Tlog Mode!");
                    return true;
                }
                return false;
            }
        }
        
        public static bool IsEdgeBlendingModeOn
        {
            get
            {
                // Short-circuiting means the vconf key is read only when edge blending is
                // supported. Any nonzero stored value counts as on.
                if (IsEdgeBlendingSupport && Vconf.GetInt(keyEdgeBlendingMode, out var value) == (int)Vconf.VconfRet.SUCCESS)
                {
                    NotiLogger.Info($"Get Edge Blending Mode : {value}");
                    return value != 0;
                }
                return false;
            }
        }
        
        public static float GetAutoTransparency
        {
            get
            {
                if (Vconf.GetInt(UiTransparencyKey, out var value) == (int)Vconf.VconfRet.SUCCESS)
                {
                    NotiLogger.Info($"UI Transparency {value}");
                    // The stored value is treated as a percentage, so 80 becomes 0.8. A failed
                    // read returns 1, which is full opacity.
                    return value / 100f;
                }
                return 1;
            }
        }

        public static bool Is4KWindow
        {
            get
            {
                // Both dimensions must exceed Full HD. A 1920x1080 window returns false, and
                // 3840x2160 returns true.
                if (Window.Instance.Size.Width > 1920 && Window.Instance.Size.Height > 1080)
                {
                    NotiLogger.Info($"4K Window");
                    return true;
                }
                
                return false;
            }
        }
    }
}
