using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSettingHelper;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Sound-output resources of the quick settings.
    /// </summary>
    public sealed class ResourceSoundOutput
    {
        /// <summary>
        /// Node Text Type.
        /// </summary>
        public enum TextType
        {
            AUTO_SETTING,
            CLOSE,
            Cancel,
            DisconnectContents,
            DisconnectFail,
            DisconnectMenuTitle,
            DisconnectSuccess,
            LGD_SID_OTHER_SPEAKERS,
            MR_MYROOM_SPEAKER_WARNNING_2_16,
            MsgBoxOk,
            QSymphonySetup,
            BtSpeakersName,
            HdmiMixWithOpticalSoundBar,
            HdmiSoundBar,
            Headphone,
            LineOut,
            OpticalSoundbar,
            SoundbarTitle,
            SpeakersName,
            TVSpeakersName,
        }

        /// <summary>
        /// Node UI Type.
        /// </summary>
        public enum UIType
        {
            BluetoothAutoConnecting,
            BluetoothRecentNGSpeaker,
            BluetoothRecentSpeaker,
            BluetoothReconnect,
            AnSoundbar,
            BtBudsDual,
            BtBudsSingle,
            BtDual,
            BtHeadphone,
            BtSingle,
            FrontSpeaker,
            HDMIBass,
            Headphone,
            LineOut,
            MultiRoom,
            OpticalBass,
            Receiver,
            Soundbar,
            SoundbarA360,
            SoundbarRearSpeaker,
            SoundbarWithAlarm,
            SoundbarWithoutAlarm,
            SpeakerBt,
            SpeakerReceiver,
            SpeakerTv,
            TVDualSoundFrame,
            TvDualMultiroom,
            TvDualReceiver,
            TvDualSoundbarWithAlarm,
            TvDualSoundbarWithoutAlarm,
            TwoChannelSpeaker,
            UsbDual,
            UsbSingle,
            VerticalSpeaker,
            WallCenterModeReceiver,
            WallCenterModeSoundbar,
        }

        private static readonly Dictionary<TextType, string> TEXT_SIDS = new Dictionary<TextType, string>
        {
            { TextType.AUTO_SETTING, "QS_SOUNDOUTPUT_AUTO_SETTING" },
            { TextType.CLOSE, "QS_SOUNDOUTPUT_CLOSE" },
            { TextType.Cancel, "QS_SOUNDOUTPUT_CANCEL" },
            { TextType.DisconnectContents, "QS_SOUNDOUTPUT_DISCONNECTCONTENTS" },
            { TextType.DisconnectFail, "QS_SOUNDOUTPUT_DISCONNECTFAIL" },
            { TextType.DisconnectMenuTitle, "QS_SOUNDOUTPUT_DISCONNECTMENUTITLE" },
            { TextType.DisconnectSuccess, "QS_SOUNDOUTPUT_DISCONNECTSUCCESS" },
            { TextType.LGD_SID_OTHER_SPEAKERS, "QS_SOUNDOUTPUT_LGD_SID_OTHER_SPEAKERS" },
            { TextType.MR_MYROOM_SPEAKER_WARNNING_2_16, "QS_SOUNDOUTPUT_MR_MYROOM_SPEAKER_WARNNING_2_16" },
            { TextType.MsgBoxOk, "QS_SOUNDOUTPUT_MSGBOXOK" },
            { TextType.QSymphonySetup, "QS_SOUNDOUTPUT_QSYMPHONYSETUP" },
            { TextType.BtSpeakersName, "QS_SOUNDOUTPUT_BTSPEAKERSNAME" },
            { TextType.HdmiMixWithOpticalSoundBar, "QS_SOUNDOUTPUT_HDMIMIXWITHOPTICALSOUNDBAR" },
            { TextType.HdmiSoundBar, "QS_SOUNDOUTPUT_HDMISOUNDBAR" },
            { TextType.Headphone, "QS_SOUNDOUTPUT_HEADPHONE" },
            { TextType.LineOut, "QS_SOUNDOUTPUT_LINEOUT" },
            { TextType.OpticalSoundbar, "QS_SOUNDOUTPUT_OPTICALSOUNDBAR" },
            { TextType.SoundbarTitle, "QS_SOUNDOUTPUT_SOUNDBARTITLE" },
            { TextType.SpeakersName, "QS_SOUNDOUTPUT_SPEAKERSNAME" },
            { TextType.TVSpeakersName, "QS_SOUNDOUTPUT_TVSPEAKERSNAME" },
        };

        /// <summary>
        /// Get Text of Setting.
        /// </summary>
        public static string Text(TextType type)
        {
            if (TEXT_SIDS.TryGetValue(type, out string id))
            {
                return ResourceSettingHelper.Text(id);
            }
            FSLogger.DebugC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(type));
            return "";
        }

        private static readonly Dictionary<UIType, string> UI_SIDS = new Dictionary<UIType, string>
        {
            { UIType.BluetoothAutoConnecting, "QS_SOUNDOUTPUTUI_BLUETOOTHAUTOCONNECTING" },
            { UIType.BluetoothRecentNGSpeaker, "QS_SOUNDOUTPUTUI_BLUETOOTHRECENTNGSPEAKER" },
            { UIType.BluetoothRecentSpeaker, "QS_SOUNDOUTPUTUI_BLUETOOTHRECENTSPEAKER" },
            { UIType.BluetoothReconnect, "QS_SOUNDOUTPUTUI_BLUETOOTHRECONNECT" },
            { UIType.AnSoundbar, "QS_SOUNDOUTPUTUI_ANSOUNDBAR" },
            { UIType.BtBudsDual, "QS_SOUNDOUTPUTUI_BTBUDSDUAL" },
            { UIType.BtBudsSingle, "QS_SOUNDOUTPUTUI_BTBUDSSINGLE" },
            { UIType.BtDual, "QS_SOUNDOUTPUTUI_BTDUAL" },
            { UIType.BtHeadphone, "QS_SOUNDOUTPUTUI_BTHEADPHONE" },
            { UIType.BtSingle, "QS_SOUNDOUTPUTUI_BTSINGLE" },
            { UIType.FrontSpeaker, "QS_SOUNDOUTPUTUI_FRONTSPEAKER" },
            { UIType.HDMIBass, "QS_SOUNDOUTPUTUI_HDMIBASS" },
            { UIType.Headphone, "QS_SOUNDOUTPUTUI_HEADPHONE" },
            { UIType.LineOut, "QS_SOUNDOUTPUTUI_LINEOUT" },
            { UIType.MultiRoom, "QS_SOUNDOUTPUTUI_MULTIROOM" },
            { UIType.OpticalBass, "QS_SOUNDOUTPUTUI_OPTICALBASS" },
            { UIType.Receiver, "QS_SOUNDOUTPUTUI_RECEIVER" },
            { UIType.Soundbar, "QS_SOUNDOUTPUTUI_SOUNDBAR" },
            { UIType.SoundbarA360, "QS_SOUNDOUTPUTUI_SOUNDBARA360" },
            { UIType.SoundbarRearSpeaker, "QS_SOUNDOUTPUTUI_SOUNDBARREARSPEAKER" },
            { UIType.SoundbarWithAlarm, "QS_SOUNDOUTPUTUI_SOUNDBARWITHALARM" },
            { UIType.SoundbarWithoutAlarm, "QS_SOUNDOUTPUTUI_SOUNDBARWITHOUTALARM" },
            { UIType.SpeakerBt, "QS_SOUNDOUTPUTUI_SPEAKERBT" },
            { UIType.SpeakerReceiver, "QS_SOUNDOUTPUTUI_SPEAKERRECEIVER" },
            { UIType.SpeakerTv, "QS_SOUNDOUTPUTUI_SPEAKERTV" },
            { UIType.TVDualSoundFrame, "QS_SOUNDOUTPUTUI_TVDUALSOUNDFRAME" },
            { UIType.TvDualMultiroom, "QS_SOUNDOUTPUTUI_TVDUALMULTIROOM" },
            { UIType.TvDualReceiver, "QS_SOUNDOUTPUTUI_TVDUALRECEIVER" },
            { UIType.TvDualSoundbarWithAlarm, "QS_SOUNDOUTPUTUI_TVDUALSOUNDBARWITHALARM" },
            { UIType.TvDualSoundbarWithoutAlarm, "QS_SOUNDOUTPUTUI_TVDUALSOUNDBARWITHOUTALARM" },
            { UIType.TwoChannelSpeaker, "QS_SOUNDOUTPUTUI_TWOCHANNELSPEAKER" },
            { UIType.UsbDual, "QS_SOUNDOUTPUTUI_USBDUAL" },
            { UIType.UsbSingle, "QS_SOUNDOUTPUTUI_USBSINGLE" },
            { UIType.VerticalSpeaker, "QS_SOUNDOUTPUTUI_VERTICALSPEAKER" },
            { UIType.WallCenterModeReceiver, "QS_SOUNDOUTPUTUI_WALLCENTERMODERECEIVER" },
            { UIType.WallCenterModeSoundbar, "QS_SOUNDOUTPUTUI_WALLCENTERMODESOUNDBAR" },
        };

        /// <summary>
        /// The state name of a UI type, or an empty string for an undefined one.
        /// </summary>
        private static string StateText(UIType type)
        {
            if (UI_SIDS.TryGetValue(type, out string id))
            {
                return ResourceSettingHelper.Text(id);
            }
            FSLogger.DebugC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(type));
            return "";
        }

        /// <summary>
        /// The preview node of a state: title, state subtitle, the state's animation and the dim flag.
        /// </summary>
        private static ResourcePreview Node(UIType type, bool flagDim)
        {
            var node = new ResourcePreview();
            node.title = ResourceSettingHelper.Text("QS_SOUNDOUTPUT_TITLE");
            node.subtitle = StateText(type);
            node.actionType = "toggle";
            node.focused_icon = GetResourcePath("Eden QuickSetting/soundoutput_" + type.ToString() + ".json");
            node.unfocused_icon = node.focused_icon;
            node.extension.dim = flagDim;
            return node;
        }

        /// <summary>
        /// The output a tile shows.
        /// </summary>
        public class InputData
        {
            public UIType uiType;
            public string subtitle;
            public bool flagLoading;
        }

        /// <summary>
        /// Create data of Setting: the sound-output tile; the subtitle is the device name (else the
        /// output's name); a loading tile waits for the output to switch.
        /// </summary>
        public static string Data(InputData data, bool flagDim, int stopCount)
        {
            if (data == null || UI_SIDS.ContainsKey(data.uiType) == false)
            {
                FSLogger.DebugC("Wrong type !!!");
                return "";
            }
            var node = Node(data.uiType, flagDim);
            node.actionType = "deeplink";
            if (string.IsNullOrEmpty(data.subtitle) == false)
            {
                node.subtitle = data.subtitle;
            }
            if (data.flagLoading)
            {
                node.select_loading_time = stopCount;
                node.select_loading_mode = "loading";
            }
            return JsonSerializer.Serialize(node);
        }

        /// <summary>
        /// The name of two speakers used together.
        /// </summary>
        public static string Combine2Speaker(string first, string second)
        {
            return string.Format(ResourceSettingHelper.Text("QS_SOUNDOUTPUT_COMBINE2"), first, second);
        }
    }
}
