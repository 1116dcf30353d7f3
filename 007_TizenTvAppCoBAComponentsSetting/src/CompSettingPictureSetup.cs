/*
 * Builds a one-element "picture setup" settings entry and keeps it in step with device picture
 * state. While the component runs, it listens to a config int key, ten enable-checker keys, Avoc
 * picture-mode changes and a Vdb "BrightnessEnableChanged" notice. Every notice goes through
 * UpdateAllElements, which drops it in standby or when quick settings is hidden, then rebuilds the
 * element through UpdateAllElementsAsync. A timer throttles the rebuilds: the first change
 * rebuilds at once and opens a window, and later changes in that window are folded into one
 * trailing rebuild in OnTimer. PictureSetupCommon picks the title layout from the region and from
 * device feature values it caches.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.Config;
using Tizen.TV.System.Avoc;
using BPI = Tizen.TV.Service.CoBA.BPI;
using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingPictureSetup : CompSettingAcceleratorBase, IEnableListener, IAdditionalConfigIntListener, IChangeValue, BPI.Library.ITimer
    {
        public static readonly string CLASS_ID = "s/setting.layer.picture_setup";
        /// <summary>
        /// Passed to GetTimer as the length of the throttle window that starts after an immediate
        /// refresh.
        /// </summary>
        private static readonly uint TIMER_UPDATE_DELAY = 800;
        private BPI.Library.CSTimer updateTimer = null;
        /// <summary>
        /// Set true when a refresh opens the throttle window, and cleared only in OnTimer; while it
        /// is true, new changes are deferred instead of refreshed.
        /// </summary>
        private bool timerInProgress = false;
        /// <summary>
        /// Set when a change arrives inside an open window, so that OnTimer does exactly one
        /// trailing refresh for all such changes.
        /// </summary>
        private bool updateRequested = false;

        public CompSettingPictureSetup(Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("CompSettingPictureSetup");

            // If the timer cannot be created, updateTimer stays null and UpdateAllElements
            // refreshes at once, without the window.
            try
            {
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
                updateTimer.SetHandler(this);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't create timer %s1", e.Message);
            }

            // Enable status is refreshed before the element is built, because GenerateElements
            // reads the PictureSetupUpdater flags and settingEnable.
            UpdateEnableStatus();
            GenerateElements();
        }

        ~CompSettingPictureSetup()
        {
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            // Listeners exist only between Run and OnExit; each source added here needs a matching
            // removal in UnregisterUpdateHandler, or notices would keep reaching an exited
            // component.
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            base.OnExit();

            UnregisterUpdateHandler();
        }

        private void RegisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_EXPERT_SETTING, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.BRIGHTNESS, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.BRIGHTNESS_AUTO, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.CONTRAST, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.CONTRAST_AUTO, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.SHARPNESS, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.COLOR, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.COLOR_AUTO, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.TINT, this);
            Avocd.PictureModeChanged += new EventHandler<AvocPictureModeChangedEventArgs>(OnAvocPictureModeChanged);
            Singleton<Vdb>.GetInstance().RegisterListener("BrightnessEnableChanged", this);
        }

        private void UnregisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_EXPERT_SETTING, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.BRIGHTNESS, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.BRIGHTNESS_AUTO, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.CONTRAST, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.CONTRAST_AUTO, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.SHARPNESS, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.COLOR, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.COLOR_AUTO, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.TINT, this);
            Avocd.PictureModeChanged -= new EventHandler<AvocPictureModeChangedEventArgs>(OnAvocPictureModeChanged);
            Singleton<Vdb>.GetInstance().UnregisterListener("BrightnessEnableChanged", this);
        }

        public void OnChangeValue(Vdb.StringKey key, string value)
        {
        }

        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
        }

        /// <summary>
        /// Only this string-keyed overload reacts, and only to the key registered with Vdb in
        /// RegisterUpdateHandler; the typed-key overloads ignore everything.
        /// </summary>
        public void OnChangeValue(string key, object value)
        {
            if(key != "BrightnessEnableChanged")
                return;
            FSLogger.DebugC("CompSettingPictureSetup BrightnessEnableChanged");
            UpdateAllElements();
        }

        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.DebugC("CompSettingPictureSetup OnAvocPictureModeChanged");
            UpdateAllElements();
        }

        private void UpdateAllElements()
        {
            FSLogger.DebugC("UpdateAllElements");
            // A change during standby is dropped, not queued; nothing is refreshed until a later
            // notice or UpdateByOnShow arrives.
            if (IsStandByMode() == true)
            {
                FSLogger.DebugC("Skip update stand by powerstate");
                return;
            }
            if (CompSettingCommon.QuickSettingShowState() == false)
            {
                return;
            }

            FSLogger.DebugC("timerInProgress:%s1", timerInProgress ? "T" : "F");

            // Without a timer there is no debounce window, so refresh at once.
            if (updateTimer == null)
            {
                UpdateAllElementsAsync();
                return;
            }
            // Example: a change at time 0 refreshes at once and starts the timer. Changes 300 and
            // 600 units later each set updateRequested and restart the timer, so OnTimer fires one
            // delay after the last change and refreshes once. Three changes give two refreshes.
            if (timerInProgress == true)
            {
                updateRequested = true;
                updateTimer.Stop(true);
                updateTimer.Start();
            }
            else
            {
                updateTimer.Start();
                timerInProgress = true;
                // The timer starts before the refresh, so a notice raised during the refresh sees
                // timerInProgress as true and is deferred.
                UpdateAllElementsAsync();
            }
        }

        /// <summary>
        /// Each refresh replaces the element instead of patching it: the enable status is
        /// recomputed first, a new PictureSetupElement is built from it, and then the children are
        /// reloaded and updated in that order.
        /// </summary>
        private void UpdateAllElementsAsync()
        {
            FSLogger.DebugC("UpdateAllElementsAsync  " + this.Parent?.Parent?.Parent?.ID + " ");
			UpdateEnableStatus();
            GenerateElements();
            ReloadChild();
            UpdateAll();
        }

        /// <summary>
        /// Runs when the throttle window ends. It refreshes only if changes were deferred, and it
        /// always closes the window, so the next change refreshes at once again.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.DebugC("OnTimer");
            if (updateRequested == true)
            {
                UpdateAllElementsAsync();
                updateRequested = false;
            }

            timerInProgress = false;
            return false;
        }

        private void GenerateElements()
        {
            // The title layout comes from the expert-setting and brightness flags. See
            // GetTitleType for how a layout is chosen.
            ResourcePictureSetup.UIType uiType = PictureSetupCommon.GetTitleType(PictureSetupUpdater.expertSettingEnable, PictureSetupUpdater.brightnessEnable);
            // The auto flag is set only in AI custom picture mode on devices that report no
            // standard backlight support.
            bool flagAuto = PictureModeCommon.IsAICustomPictureMode() && !PictureSetupCommon.IsSupportBacklight;
            Elements = new Element[]
                        {
                            new PictureSetupElement(this, settingEnable, uiType, flagAuto)
                        };

            // The single element is also the focused one. Elements is reassigned as a whole on
            // every refresh.
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// Enable-checker notices for any of the registered keys go through the same throttled
        /// path. The key and value are only logged.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC("key: %s1, changedValue: %s2", key, changedValue ? "T" : "F");

            UpdateAllElements();
        }

        //Alloc
        public static Core.Component Alloc(Core.Component parent, string instanceId)
        {
            FSLogger.DebugC("CompSettingPictureSetup Alloc");
            return new CompSettingPictureSetup(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_PICTURE_SETUP";
        }

        //기본 overriding function
        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");
            // The refresh runs before the base show handling, so the base works on the rebuilt
            // element.
            UpdateAllElements();
            base.UpdateByOnShow();
        }

        //selected event
        public override void OnSelected(Element element)
        {
            FSLogger.DebugC("CompSettingPictureSetup OnSelected : %s1", settingEnable ? "T" : "F");
            base.OnSelected(element);
            KPIManager.SendSelect(this);

            // The disable message is shown only when both the component's settingEnable and
            // PictureSetupUpdater.flagEnable are false.
            if (settingEnable == false && PictureSetupUpdater.flagEnable == false)
            {
                ShowDisableInformation();
            }
        }

        private void UpdateEnableStatus()
        {
            PictureSetupUpdater.UpdateVisibleStatus();
            PictureSetupUpdater.UpdateEnableStatus();
			SetEnableStatus(PictureSetupUpdater.flagEnable);
        }

        private void ShowDisableInformation()
        {
            CompSettingCommon.ShowDisableMessage();
        }

        public override string AcceleratorInfo()
        {
            return "PS";
        }

        //다른 앱에서 launch 되어 뒤로가기 할 경우에도 home 에서 현재 위치를 유지해야 하는 경우
        public override bool WantToMaintainLastFocus()
        {
            //other apps which want to maintain this last focus
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CALLER_APP_ID);
            FSLogger.DebugC("CallerAppId: %s1", callerAppId);
            // Only an exact, case-sensitive match returns true. A null or different caller id
            // keeps the default of false.
            if (callerAppId == "org.tizen.menu")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Config int changes for the home-setting key are treated like enable changes, and the
        /// value is only logged.
        /// </summary>
        public void OnChange(string key, int changedValue)
        {
            FSLogger.DebugC("key: %s1 /changedValue: %d1", key, changedValue);

            UpdateAllElements();
        }
    }

    /// <summary>
    /// One accelerator element whose UI JSON is built from the picture setup resource. uiType and
    /// flagAuto are fixed when the element is built, and flagDim can change later.
    /// </summary>
    sealed class PictureSetupElement : SettingAcceleratorElementBase
    {
        private ResourcePictureSetup.UIType uiType;
        private bool flagDim = false;
        private bool flagAuto = false;

        public PictureSetupElement(BPI.Entity parent, bool enable, ResourcePictureSetup.UIType uiType, bool isAuto) : base(parent)
        {
            // The element is dimmed exactly when the owning component reports it as disabled.
            flagDim = !enable;
            flagAuto = isAuto;
            this.uiType = uiType;
        }

        public override void Update()
        {
            // The per-control flags are read from PictureSetupUpdater on every Update, not stored,
            // so they reflect the latest values even between rebuilds.
            Dictionary<string, string> dicOptions = new Dictionary<string, string>()
            {
                ["brightness_enable"] = PictureSetupUpdater.brightnessEnable ? "True" : "False",
                ["contrast_enable"] = PictureSetupUpdater.contrastEnable ? "True" : "False",
                ["sharpness_enable"] = PictureSetupUpdater.sharpnessEnable ? "True" : "False",
                ["color_enable"] = PictureSetupUpdater.colorEnable ? "True" : "False",
                ["tint_enable"] = PictureSetupUpdater.tintEnable ? "True" : "False",
            };
            // UIJson must be set before base.Update, which comes next.
            UIJson = ResourcePictureSetup.Data(flagDim, uiType, flagAuto, dicOptions);
            base.Update();
        }

        /// <summary>
        /// Only the dim flag is stored here. The change shows up at the next Update, when UIJson is
        /// rebuilt.
        /// </summary>
        public override void UpdateEnable(bool enable)
        {
            flagDim = !enable;
        }
    }

    /// <summary>
    /// Each feature value is read from system_info at most once and kept in a static field. A read
    /// that throws leaves the field unset, so the next access tries again. For manufacturer, a null
    /// or empty value is also read again.
    /// </summary>
    class PictureSetupCommon
    {
        private static int? theWallVersion = null;
        private static string manufacturer = null;
        private static bool? isQD = null;
        private static int? productType = null;
        private static bool? isSupportBacklight = null;

        /// <summary>
        /// The first rule wins: with brightness disabled and setup enabled, picture_settings is
        /// returned on any device. Otherwise, in the China region or on a license TV, the result is
        /// dlv2 for MicroLED or QD panels and dlv1 for others; an LFD gives dlv1; everything else
        /// gives expert_settings. Example: region not China, manufacturer "Quavilor", product type
        /// 4, brightness enabled: this gives dlv1.
        /// </summary>
        public static ResourcePictureSetup.UIType GetTitleType(bool setupEnable, bool brightnessEnable)
        {
            if(!brightnessEnable && setupEnable)
            {
                return ResourcePictureSetup.UIType.picture_settings;
            }

            if(IsChina() || IsLicenseTV)
            {
                if(IsMicroLED || IsQD)
                {
                    return ResourcePictureSetup.UIType.picture_settings_dlv2;
                }
                else
                {
                    return ResourcePictureSetup.UIType.picture_settings_dlv1;
                }
            }
            else if(IsLFD)
            {
                return ResourcePictureSetup.UIType.picture_settings_dlv1;
            }
            else
            {
                return ResourcePictureSetup.UIType.expert_settings;
            }
        }

        public static bool IsMicroLED
        {
            get
            {
                bool isMicroLed;
                try
                {
                    if(theWallVersion == null)
                    {
                        theWallVersion = system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version");
                    }
                    FSLogger.ErrorC("theWallVersion: %d1", (long)theWallVersion);

                    // The pattern match is true only when the cached value equals 2.
                    isMicroLed = theWallVersion is 2;

                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    isMicroLed = false;
                }

                return isMicroLed;
            }
        }

        internal static bool IsChina()
        {
            return CompSettingCommon.GetSystemRegion() == SystemInfoRegionE.Region_China;
        }

        public static bool IsLicenseTV
        {
            get
            {
                bool isLicenseTV;
                try
                {
                    if (String.IsNullOrEmpty(manufacturer))
                    {
                        manufacturer = system_info.GetCustomString("com.quavilor/featureconf/product.manufacturer");
                    }
                    FSLogger.ErrorC("manufacturer: %s1", manufacturer);

                    // Any manufacturer string other than an exact "Quavilor" counts as a license
                    // TV. If the read gives null, Equals throws, and the catch returns false.
                    isLicenseTV = !manufacturer.Equals("Quavilor", StringComparison.InvariantCulture);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    isLicenseTV = false;
                }

                return isLicenseTV;
            }
        }

        public static bool IsQD
        {
            get
            {
                bool returnIsQD;
                try
                {
                    if (isQD == null)
                    {
                        // Either feature flag makes the device count as QD. When the first flag is
                        // true, the second is not read.
                        isQD = system_info.GetCustomBoolean("com.quavilor/featureconf/setting.menuitem.pixel_refresh_support")
                            || system_info.GetCustomBoolean("com.quavilor/featureconf/setting.menuitem.pixel_shift_support");
                    }
                    FSLogger.ErrorC("isQD: %s1", (bool)isQD ? "T" : "F");

                    returnIsQD = (bool)isQD;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    returnIsQD = false;
                }

                return returnIsQD;
            }
        }

        public static bool IsLFD
        {
            get
            {
                bool isLFD;
                try
                {
                    if (productType == null)
                    {
                        productType = system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                    }
                    FSLogger.ErrorC("productType: %d1", (long)productType);

                    // Only product type 4 counts. Any other value gives false.
                    isLFD = productType is 4;

                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    isLFD = false;
                }

                return isLFD;
            }
        }

        public static bool IsSupportBacklight
        {
            get
            {
                bool returnIsSupportBacklight;
                try
                {
                    if (isSupportBacklight == null)
                    {
                        // The backlight flag is cached like the others. It is read in
                        // GenerateElements on every refresh to decide flagAuto.
                        isSupportBacklight = system_info.GetCustomBoolean("com.quavilor/featureconf/product.standard_backlight2_support");
                    }
                    FSLogger.ErrorC("isSupportBacklight: %s1", (bool)isSupportBacklight ? "T" : "F");

                    returnIsSupportBacklight = (bool)isSupportBacklight;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    returnIsSupportBacklight = false;
                }

                return returnIsSupportBacklight;
            }
        }
    }
}
