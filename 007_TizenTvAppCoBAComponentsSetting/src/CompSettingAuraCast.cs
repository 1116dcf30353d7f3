/*
 * Quick-setting accelerator that shows and toggles AuraCast broadcasting as a two-element Off/On
 * choice. The current element is derived from BROADCAST_STATUS, selecting toggles that value
 * through AuraCastCommon, and the enabled state follows AURACAST_DENIED. Change notifications for
 * both keys are registered in Run or, when the component starts from cache, in UpdateByOnShow,
 * which also builds the elements at that point. OnExit unregisters them only when not cached.
 * Elements must exist before SetCurrentElement runs, since it indexes them by mode.
 */
using System;
using Tizen.TV.Connectivity.Datamgr;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using static Tizen.TV.System.Config.system_info;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// \brief AuraCast Setting General Accelerator
    ///
    public sealed class CompSettingAuraCast : CompSettingAcceleratorBase
    {
        /// <summary>
        /// The underlying values double as indexes into Elements, where GenerateElements puts the
        /// Off element at 0 and the On element at 1.
        /// </summary>
        private enum AuraCastMode
        {
            Off = 0,
            On
        }

        public static readonly string CLASS_ID = "s/setting.layer.auracast";
        private int currentIndex = 0;

        /// 
        /// @fn public CompSettingAuraCast(Component parent, string instanceId)
        /// 
        /// @brief Constructor
        ///
        /// @param[in]      parent                      Parent component
        /// @param[in]      instanceId                  Instance identifier
        ///
        /// @return          void
        ///
        public CompSettingAuraCast(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // In cache mode the elements are not built here; UpdateByOnShow builds them before
            // first use.
            if (!useCache)
            {
                GenerateElements();
                SetCurrentElement(-1);
            }

            // Visibility here depends on the feature flag alone; AuraCastElement.Update later also
            // requires multi-view to be off.
            Visible = GetCustomBoolean("com.quavilor/featureconf/bluetooth.le_audio_support");
        }

        //-- BPI : Component Interface
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            if (!useCache)
            {
                // The forced registration also refreshes the enabled state at once; the cached
                // path in UpdateByOnShow registers without that refresh and calls
                // UpdateCurrentElement instead.
                RegisterUpdateHandler(true);
            }
        }

        private void SetCurrentElement(int index = -1)
        {
            // -1 means read the live broadcasting state: broadcasting gives On, index 1, and the
            // TypeOn element; any other index is used as given.
            if (index == -1)
            {
                AuraCastMode currentMode = CurrentAuraCastMode();
                currentIndex = Convert.ToInt32(currentMode);
            }
            else
            {
                currentIndex = index;
            }

            FSLogger.DebugC("Index: %d1", currentIndex);

            CurrentElement = Elements[currentIndex];
        }

        public override void UpdateByOnShow()
        {
            // A cached component gets its elements and handlers here; clearing useCache afterwards
            // sends later Run, OnSelected and OnExit calls down the non-cached path.
            if (useCache)
            {
                GenerateElements();
                RegisterUpdateHandler(false);
            }

            UpdateCurrentElement();
            useCache = false;
            base.UpdateByOnShow();
        }

        private void GenerateElements()
        {
            Elements = new Element[] {
                new AuraCastElement(this, ResourceAuraCast.UIType.TypeOff, settingEnable),
                new AuraCastElement(this, ResourceAuraCast.UIType.TypeOn, settingEnable)
            };
        }

        ~CompSettingAuraCast()
        {
        }

        public override void OnExit()
        {
            base.OnExit();

            if (!useCache)
            {
                UnregisterUpdateHandler();
            }
        }

        /// @fn public static Component Alloc(Component parent, string instanceId)
        ///
        /// @brief Static method for instantiation.
        ///
        /// @param[in]      parent                      Parent component
        /// @param[in]      instanceId                  Instance Identifier
        ///
        /// @return         CompSettingAuraCast
        ///
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingAuraCast(parent, instanceId);
        }

        public override bool WantToMaintainLastFocus()
        {
            return false;
        }

        //-- BPI : Message Handling
        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_AURACAST_CDMAR_FORMAT_NAME";
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // A nonzero denied value shows a toast and leaves the broadcasting state untouched.
            if (AuraCastCommon.ShowDisableInformation())
                return; // display error toast popup

            // In cache mode the selection is not acted on after the base handling.
            if (useCache)
            {
                return;
            }

            AuraCastMode mode = ToggleAuraCastMode();

            // The index comes from the mode the toggle returned, not from a fresh read of the
            // stored status.
            SetCurrentElement(Convert.ToInt32(mode));
            UpdateItem();
            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            // Yields "AC_On" while broadcasting and "AC_Off" otherwise, since enum ToString gives
            // the member name.
            return "AC_" + CurrentAuraCastMode().ToString();
        }

        //
        // Data Changed Handler
        //
        private void RegisterUpdateHandler(bool force)
        {
            // The denied key is watched through Vconf and the broadcast status through the data
            // manager; UnregisterUpdateHandler removes the same two callbacks from both.
            Tizen.TV.System.Vconf.NotifyKeyChanged(AuraCastCommon.AURACAST_DENIED, OnAuraCastDeniedChanged, global::System.IntPtr.Zero);
            AuraCastCommon.RegisterBoolDataChangedNofication(AuraCastCommon.BROADCAST_STATUS, OnBroadcastStatusChanged);

            if (force)
            {
                UpdateEnable();
            }
        }

        private void UnregisterUpdateHandler()
        {
            Tizen.TV.System.Vconf.IgnoreKeyChanged(AuraCastCommon.AURACAST_DENIED, OnAuraCastDeniedChanged);
            AuraCastCommon.DeregisterBoolDataChangedNofication(AuraCastCommon.BROADCAST_STATUS, OnBroadcastStatusChanged);
        }

        private void OnAuraCastDeniedChanged(global::System.IntPtr node, global::System.IntPtr userData)
        {
            FSLogger.InfoC();
            UpdateEnable();
        }

        private void OnBroadcastStatusChanged(bool value)
        {
            FSLogger.InfoC();
            // The passed value is ignored; UpdateCurrentElement reads the status again itself.
            UpdateCurrentElement();
        }

        public void UpdateCurrentElement()
        {
            // In standby, or when the quick setting is not shown, the current element and enabled
            // state stay as they were until a later call.
            if (IsStandByMode())
            {
                FSLogger.Debug("CompAuraCast Skip update stand by powerstate");
                return;
            }

            if (!CompSettingCommon.QuickSettingShowState())
                return;

            SetCurrentElement();

            UpdateEnable();
        }

        private AuraCastMode CurrentAuraCastMode()
        {
            if (IsBroadcasting())
            {
                return AuraCastMode.On;
            }

            return AuraCastMode.Off;
        }

        private AuraCastMode ToggleAuraCastMode()
        {
            AuraCastMode mode = CurrentAuraCastMode();

            switch (mode)
            {
                case AuraCastMode.Off:
                    // Turning on while the first-run key is false also launches the "auracast"
                    // setting app; the mode becomes On either way.
                    if (!AuraCastCommon.GetDataBool(AuraCastCommon.AURACAST_FIRSTENABLE))
                        CompSettingCommon.LaunchSettingApp("auracast", CompSettingCommon.RelocateType.None, false, true);
                    mode = AuraCastMode.On;
                    break;
                default:
                    mode = AuraCastMode.Off;
                    break;
            }

            FSLogger.DebugC("Set AuraCast Broadcasting status: %s1", FSLogger.GetEnumName(mode));

            // The stored status is written here, so the toggle takes effect even though the caller
            // uses the returned mode only for the display.
            SetBroadcastingStatus(mode == AuraCastMode.On);

            return mode;
        }

        public override void UpdateEnable()
        {
            FSLogger.DebugC();
            // Any nonzero denied value, not only 1, disables the component.
            bool denied = (AuraCastCommon.GetDataInt(AuraCastCommon.AURACAST_DENIED) != 0);
            SetEnableStatus(!denied);
        }

        internal static bool IsBroadcasting()
        {
            return AuraCastCommon.GetDataBool(AuraCastCommon.BROADCAST_STATUS);
        }

        internal static void SetBroadcastingStatus(bool on)
        {
            AuraCastCommon.SetData(AuraCastCommon.BROADCAST_STATUS, on);
        }
    }

    ///	@internal
    ///	\brief Class for AuraCast Element.
    ///
    ///
    internal sealed class AuraCastElement : SettingAcceleratorElementBase
    {
        private ResourceAuraCast.UIType uiType;
        private bool flagDim = false;

        public AuraCastElement(Component parent, ResourceAuraCast.UIType type, bool enable) : base(parent)
        {
            uiType = type;
            flagDim = !enable;
        }

        public override void Update()
        {
            // Each Update recomputes the parent's visibility, adding the multi-view check to the
            // feature flag used in the constructor.
            Parent.Visible = GetCustomBoolean("com.quavilor/featureconf/bluetooth.le_audio_support") && CompSettingCommon.IsMultiViewOff();
            UIJson = ResourceAuraCast.Data(uiType, flagDim);
            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            // Only the flag changes here; the dimmed look appears when Update next builds the UI
            // JSON.
            flagDim = !enable;
        }
    }
}
