/*
 * Maps sound-output records to a UI layout type and a subtitle string, and defines a store-demo
 * settings component and a component cache. GenerateUiType resolves in up to three stages: first
 * the output type, then the device name, then the model code, falling back to Receiver with an
 * error log. For external speakers, both helpers read runtime vconf keys and the optical/audio-out
 * configuration, so the result can change between calls. CompSettingStoreDemo shows itself only
 * while the launch-URL config value is nonzero, and listens for config changes from Run or from
 * its first UpdateByOnShow until OnExit.
 */
using Tizen.TV.Service.CoBA.Common;
using SystemVConf = Tizen.TV.System.Vconf;
using System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    using static ResourceSoundOutput;

    /// <summary>
    /// Static helpers with no per-instance state; the only shared state is the static stopCount
    /// counter.
    /// </summary>
    public sealed class SoundOutputElementCommon
    {
        /// <summary>
        /// Each member has an explicit value and the listing is not in numeric order (11 follows
        /// 12, 6 and 7 are unassigned), so check existing values before adding one.
        /// </summary>
        public enum SoundOutput
        {
            TvSpeaker           = 0,
            ExternalSpeaker     = 1,
            Receiver            = 2,
            SoundShare          = 3,
            MultiroomLink       = 4,
            BluetoothHeadSet    = 5,
            TvDualReceiver      = 8,
            TvDualExternal      = 9,
            TvDualMultiRoom     = 10,

            WallCenterModeReceiver  = 12,
            WallCenterModeExternalSpeaker = 11,

            LineOut             = 14,
            HeadPhone           = 13,
            UsbHeadSet          = 15,
            TVDualSoundFrame    = 16,
            // The sound-frame outputs (one Sound Frame and its Eco and cable/wall variants).
            TVSoundFrame = 19,
            TVSoundFrameECO = 20,
            TVSoundFrame_Cable_Wall = 21,
            OpticalBass         = 18,
            HDMIBass            = 17
        }

        public enum DualType
        {
            None = 0,
            HDMI = 1,
            Wifi = 2,
            Optical = 3,
            SoundFrame = 4,
            OpticalBass = 5,
            HDMIBass = 6
        }

        /// <summary>
        /// Plain mutable record with public fields; an unset soundOutputType reads as TvSpeaker
        /// because that member is 0.
        /// </summary>
        public class SoundOutputElementData
        {
            public SoundOutput soundOutputType;
            public string deviceName;
            public string modelName;
            public Tizen.TV.Network.BluetoothDevice.SpeakerInfo btInfo;
            public bool multiRoomSelected = false;
            public int multiRoomId = 0;
            public bool flagSelect = false;
        }

        /// <summary>
        /// Checks the output type first, then deviceName, then modelName, so a type case always
        /// wins over names. Example: type Receiver with modelName "SD" returns Receiver, while type
        /// BluetoothHeadSet with modelName "SD" returns Soundbar. A null argument throws on the
        /// first field access.
        /// </summary>
        public static UIType GenerateUiType(SoundOutputElementData soundOutputElementData)
        {
            switch (soundOutputElementData.soundOutputType)
            {
                case SoundOutput.TvSpeaker:
                    return UIType.SpeakerTv;
                case SoundOutput.TvDualReceiver:
                    return UIType.TvDualReceiver;
                case SoundOutput.TvDualMultiRoom:
                    return UIType.TvDualMultiroom;
                case SoundOutput.ExternalSpeaker:
                // Both types share the alarm/no-alarm choice below, but only ExternalSpeaker first
                // consults the two vconf keys; TvDualExternal goes straight to the config check.
                case SoundOutput.TvDualExternal:
                    if (soundOutputElementData.soundOutputType == SoundOutput.ExternalSpeaker)
                    {
                        var modelInfo = SystemVConf.GetString("memory/ssc/connected_external_model_info");
                        FSLogger.InfoC($"modelInfo: {modelInfo}");
                        // A connected-model value of exactly "1" picks AnSoundbar ahead of any
                        // external BT speaker name.
                        if (modelInfo.Equals("1"))
                        {
                            return UIType.AnSoundbar;
                        }

                        var opticalName = SystemVConf.GetString("memory/org.tizen.bt-settings-external-controller/ext_bt_spk_name");
                        FSLogger.InfoC($"opticalName: {opticalName}");
                        // A non-empty external speaker name takes precedence over the config-based
                        // choice that follows.
                        if (!string.IsNullOrEmpty(opticalName))
                        {
                            return UIType.Soundbar;
                        }
                    }

                    bool supportOptical = false;
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.DUAL_SUPPORT_OPTICAL, out supportOptical);
                    // WithoutAlarm is used when audio out is supported or optical is not
                    // configured; WithAlarm only when optical is supported and audio out is not.
                    // Example: optical true, audio out false gives SoundbarWithAlarm for
                    // ExternalSpeaker.
                    if (SoundOutputCommon.IsAudioOutSupport() || !supportOptical)
                    {
                        if (soundOutputElementData.soundOutputType == SoundOutput.ExternalSpeaker)
                        {
                            return UIType.SoundbarWithoutAlarm;
                        }
                        else
                        {
                            return UIType.TvDualSoundbarWithoutAlarm;
                        }
                    }
                    else
                    {
                        if (soundOutputElementData.soundOutputType == SoundOutput.ExternalSpeaker)
                        {
                            return UIType.SoundbarWithAlarm;
                        }
                        else
                        {
                            return UIType.TvDualSoundbarWithAlarm;
                        }
                    }
                case SoundOutput.WallCenterModeExternalSpeaker:
                    return UIType.WallCenterModeSoundbar;
                case SoundOutput.WallCenterModeReceiver:
                    return UIType.WallCenterModeReceiver;
                case SoundOutput.LineOut:
                    return UIType.LineOut;
                case SoundOutput.HeadPhone:
                    return UIType.Headphone;
                case SoundOutput.TVDualSoundFrame:
                    return UIType.TVDualSoundFrame;
                case SoundOutput.OpticalBass:
                    return UIType.OpticalBass;
                case SoundOutput.HDMIBass:
                    return UIType.HDMIBass;
                // Types without a case above, such as Receiver, BluetoothHeadSet, UsbHeadSet and
                // the sound-frame outputs other than TVDualSoundFrame, are resolved by name.
                // Matching is exact and case-sensitive, and a null deviceName falls to default.
                default:
                    FSLogger.InfoC("soundOutputElementData.deviceName: " + soundOutputElementData.deviceName);
                    switch (soundOutputElementData.deviceName)
                    {
                        case "BT Audio Devices":
                            return UIType.SpeakerBt;
                        case "BT Headphone":
                            return UIType.BtHeadphone;
                        case "Receiver":
                            return UIType.SpeakerReceiver;
                        case "Ambient360":
                            return UIType.SoundbarA360;
                        case "Multiroom":
                            return UIType.MultiRoom;
                        case "Soundbar":
                            return UIType.Soundbar;
                        default:
                            FSLogger.InfoC("soundOutputElementData.modelName: " + soundOutputElementData.modelName);
                            // Short model codes map to layouts; an unmatched or null modelName
                            // reaches the error log below.
                            switch (soundOutputElementData.modelName)
                            {
                                case "BT Single":
                                    return UIType.BtSingle;
                                case "BT Dual":
                                    return UIType.BtDual;
                                case "BT Buds":
                                    return UIType.BtBudsSingle;
                                case "BT Buds Dual":
                                    return UIType.BtBudsDual;
                                case "USB Single":
                                    return UIType.UsbSingle;
                                case "USB Dual":
                                    return UIType.UsbDual;
                                case "SD":
                                    // "SD" is the only code whose result also depends on the
                                    // output type.
                                    if (soundOutputElementData.soundOutputType == SoundOutput.Receiver)
                                    {
                                        return UIType.Receiver;
                                    }
                                    return UIType.Soundbar;
                                case "SA":
                                    return UIType.Soundbar;
                                case "MA":
                                    return UIType.SoundbarA360;
                                case "MR":
                                    return UIType.SoundbarRearSpeaker;
                                case "MD":
                                case "MM":
                                    return UIType.Receiver;
                                case "M2":
                                case "M3":
                                case "M4":
                                case "M5":
                                    return UIType.MultiRoom;
                                case "S2":
                                    return UIType.TwoChannelSpeaker;
                                case "BA":
                                    return UIType.BtSingle;
                                case "VL":
                                    return UIType.VerticalSpeaker;
                                case "SF":
                                    return UIType.AnSoundbar;
                                case "F2":
                                    return UIType.FrontSpeaker;
                                default:
                                    break;
                            }
                            // Any combination not matched above ends here, so unknown devices are
                            // drawn with the Receiver layout rather than failing.
                            FSLogger.ErrorC("Cannot Set UI Type");
                            return UIType.Receiver;
                    }
            }
        }

        /// <summary>
        /// Five output types get localized text; every other type returns deviceName as is, except
        /// "BT Audio Devices", which is swapped for localized Bluetooth speaker text. A null
        /// deviceName is returned as null.
        /// </summary>
        public static string GenerateSubtile(SoundOutputElementData soundOutputElementData)
        {
            switch (soundOutputElementData.soundOutputType)
            {
                case SoundOutput.TvSpeaker:
                    return Text(TextType.TVSpeakersName);
                case SoundOutput.ExternalSpeaker:
                    return ExternalSpeakerTitle();
                case SoundOutput.WallCenterModeExternalSpeaker:
                    return Text(TextType.SpeakersName);
                case SoundOutput.LineOut:
                    return Text(TextType.LineOut);
                case SoundOutput.HeadPhone:
                    return Text(TextType.Headphone);
                default:
                    break;
            }

            if (soundOutputElementData.deviceName == "BT Audio Devices")
            {
                return Text(TextType.BtSpeakersName);
            }
            else
            {
                return soundOutputElementData.deviceName;
            }
        }

        /// <summary>
        /// An external BT speaker name overrides the config-based title. That name is inserted as
        /// argument 0 of the localized template, or returned raw if the template text is empty.
        /// </summary>
        private static string ExternalSpeakerTitle()
        {
            // Check Optical name Exist
            var opticalName = SystemVConf.GetString("memory/org.tizen.bt-settings-external-controller/ext_bt_spk_name");
            FSLogger.InfoC($"opticalName: {opticalName}");
            if (!string.IsNullOrEmpty(opticalName))
            {
                var opticalExternalName = Text(TextType.HdmiMixWithOpticalSoundBar);
                if (string.IsNullOrEmpty(opticalExternalName))
                {
                    FSLogger.ErrorC("OpticalMixWithDeviceName is null");
                    return opticalName;
                }
                // string.Format throws if the template contains a placeholder index above 0.
                return string.Format(opticalExternalName, opticalName);
            }

            // HdmiSoundBar is the default; only optical-without-audio-out gives OpticalSoundbar,
            // and only audio-out-without-optical gives SoundbarTitle. Example: both true keeps
            // HdmiSoundBar.
            var textType = TextType.HdmiSoundBar;
            bool supportOptical = false;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.DUAL_SUPPORT_OPTICAL, out supportOptical);
            var supportArc = SoundOutputCommon.IsAudioOutSupport();
            if (supportOptical)
            {
                if (!supportArc)
                {
                    textType = TextType.OpticalSoundbar;
                }
            }
            else
            {
                if (supportArc)
                {
                    textType = TextType.SoundbarTitle;
                }
            }
            FSLogger.DebugC($"supportOptical: {(supportOptical ? "T" : "F")}, textType: {FSLogger.GetEnumName(textType)}");
            return Text(textType);
        }

        /// <summary>
        /// Static, so one count is shared by all callers for the life of the process; this class
        /// only increments and reads it.
        /// </summary>
        private static int stopCount;

        internal static void SetStopCount()
        {
            stopCount++;
        }
        internal static int GetStopCount()
        {
            return stopCount;
        }
    }

    /// <summary>
    /// Store-demo entry that holds a single element, opens the "tools" settings page when selected,
    /// and tracks two int config keys to refresh its visibility.
    /// </summary>
    public sealed class CompSettingStoreDemo : CompSettingAcceleratorBase, IConfigIntListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.storedemo";

        /// <summary>
        /// With no cache, the element is built here; a cached instance defers building the element
        /// and registering listeners to its first UpdateByOnShow. Visibility is set from store mode
        /// in both cases.
        /// </summary>
        public CompSettingStoreDemo(Tizen.TV.Service.CoBA.Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            if (!useCache)
            {
                Elements = new Tizen.TV.Service.CoBA.BPI.Element[] { new StoreDemoElement(this) };
                CurrentElement = Elements[0];
            }
            Visible = IsStoreMode();
        }
        ~CompSettingStoreDemo()
        {
        }

        /// <summary>
        /// Listeners are registered here only for uncached instances, which avoids registering
        /// twice with the path in UpdateByOnShow.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            if (!useCache)
            {
                RegisterUpdateHandler();
            }
        }

        /// <summary>
        /// UpdateByOnShow clears useCache after registering, so a cached instance that has been
        /// shown also unregisters here; one never shown skips this, since it never registered.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            if (!useCache)
            {
                UnregisterUpdateHandler();
            }
        }

        public static Tizen.TV.Service.CoBA.Core.Component Alloc(Tizen.TV.Service.CoBA.Core.Component parent, string instanceId)
        {
            return new CompSettingStoreDemo(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_OOBE_RETAIL_MODE";
        }

        public override bool WantToMaintainLastFocus()
        {
            // Keeps the last focus only when the menu return type is "tools", the same page
            // OnSelected launches.
            return CheckMenuReturnType("tools");
        }

        public override void OnSelected(Tizen.TV.Service.CoBA.BPI.Element element)
        {
            base.OnSelected(element);
            Tizen.TV.Service.CoBA.Core.KPIManager.SendSelect(this);

            // The base handling and the KPI select report run before the settings app is launched
            // below the current layer.
            CompSettingCommon.LaunchSettingApp("tools", CompSettingCommon.RelocateType.Below, false, false);
        }

        public override string AcceleratorInfo()
        {
            // Accelerator info string reported for this entry.
            return "SD";
        }

        /// <summary>
        /// Both keys use this object as listener, so a change to either one reaches OnChange.
        /// </summary>
        void RegisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(
                FSConfigAdapter.IntKey.GLOBAL_PRODUCT_LAUNCH_SIMPLE_URL_VALUE, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(
                FSConfigAdapter.IntKey.GLOBAL_PRODUCT_CAMPAIGN_USER_OPERATION, this);
        }

        void UnregisterUpdateHandler()
        {
            // Removes the same two registrations made in RegisterUpdateHandler, in reverse order.
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(
                FSConfigAdapter.IntKey.GLOBAL_PRODUCT_CAMPAIGN_USER_OPERATION, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(
                FSConfigAdapter.IntKey.GLOBAL_PRODUCT_LAUNCH_SIMPLE_URL_VALUE, this);
        }

        /// <summary>
        /// The key and value are only logged; visibility is always recomputed from the launch-URL
        /// key, so a campaign-key change just triggers a refresh.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("key: " + FSLogger.GetEnumName(key) + " /changedValue: " + changedValue);

            Visible = IsStoreMode();
            UpdateItem();
        }

        /// <summary>
        /// The first call on a cached instance registers listeners and builds the element, then
        /// clears useCache so later calls skip this and OnExit unregisters. Elements must exist
        /// before UpdateElements and UpdateItem run, and the base call comes last.
        /// </summary>
        public override void UpdateByOnShow()
        {
            if (useCache)
            {
                RegisterUpdateHandler();
                Elements = new Tizen.TV.Service.CoBA.BPI.Element[] { new StoreDemoElement(this) };
                CurrentElement = Elements[0];
            }
            useCache = false;
            UpdateElements();
            UpdateItem();
            base.UpdateByOnShow();
        }

        /// <summary>
        /// Any nonzero launch-URL value counts as store mode. Example: 0 gives false, 2 gives true.
        /// </summary>
        internal static bool IsStoreMode()
        {
            int storeMode = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.GLOBAL_PRODUCT_LAUNCH_SIMPLE_URL_VALUE, out storeMode);
            FSLogger.DebugC("storeMode: " + storeMode);
            return storeMode != 0;
        }
    }

    /**
     * CompSettingStoreDemo Element
     */
    internal sealed class StoreDemoElement : SettingAcceleratorElementBase
    {
        public StoreDemoElement(Tizen.TV.Service.CoBA.BPI.Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            // This is stricter than the component's own check because multi-view must also be off,
            // so each Update can hide a component that OnChange made visible.
            Parent.Visible = CompSettingStoreDemo.IsStoreMode() && CompSettingCommon.IsMultiViewOff();
            UIJson = ResourceStoreDemo.Data();
            base.Update();
        }
    }

    /// <summary>
    /// Returns a fixed list of two layer class IDs and always reports success.
    /// </summary>
    public class CompSettingSubtitleCache : Tizen.TV.Service.CoBA.Core.ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[] { CompSettingAccessibilityMenuLayer.CLASS_ID, CompSettingSubtitleLayer.CLASS_ID };
            return true;
        }
    }
}
