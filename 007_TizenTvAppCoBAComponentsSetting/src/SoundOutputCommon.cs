/*
 * Static helpers behind the sound output setting: they read the current speaker route, switch
 * routes, and fill SoundOutputElementData entries for receiver, Bluetooth, USB, multi-room and
 * external speakers from system config and device APIs. Feature flags are read from system_info on
 * first access and cached in nullable statics, each with its own fallback value when the lookup
 * throws. ShowPushDirectPopup stores a multi-room id in directPopupId, and
 * OnAutoSettingButtonSelected later writes a value derived from it to config, so the popup must be
 * shown before that handler runs. A background poll for the ACM service raises
 * ACMServiceReadyEvent once the service reports launched, and isWaitingACMService keeps a second
 * call from starting another poll while one is pending.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Tizen.TV.Accessory.Usbsound;
using Tizen.TV.Multimedia;
using Tizen.TV.System.Config;
using Tizen.TV.Network.Speaker;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.Boost;
using Tizen.TV.System;
using Tizen.TV.Network;
using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.System.Hdmicec;
using System.Threading.Tasks;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// All members are static; the class holds process-wide state in static fields such as cached
    /// flags, the popup id and the ACM wait flag.
    /// </summary>
    public sealed class SoundOutputCommon
    {
        /// <summary>
        /// Null means the flag has not been read yet; after the first successful read the cached
        /// value is returned without querying system_info again.
        /// </summary>
        private static bool? flagSupportBt = null;
        public static bool FlagSupportBt
        {
            get
            {
                try
                {
                    // If GetCustomBoolean throws, the field stays null, so the next access tries
                    // the lookup again instead of caching the fallback.
                    if (flagSupportBt == null)
                    {
                        flagSupportBt = system_info.GetCustomBoolean("com.quavilor/featureconf/bluetooth.support");
                        FSLogger.DebugC("flagSupportBt? : %s1", flagSupportBt == true ? "T" : "F");
                    }
                    return (bool)flagSupportBt;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                // Reached only when the lookup threw; Bluetooth is then reported as supported, and
                // this value is not cached.
                return true;
            }
        }

        public delegate void ACMServiceReadyDone();
        /// <summary>
        /// Raised from WaitACMServiceReadyAsync once AcmApi.bisAcmServiceLaunched returns true.
        /// </summary>
        public static event ACMServiceReadyDone ACMServiceReadyEvent;

        /// <summary>
        /// Written by ShowPushDirectPopup and read by OnAutoSettingButtonSelected, so it links a
        /// popup to its button handler.
        /// </summary>
        private static int directPopupId = 0;
        /// <summary>
        /// Both offsets are added to directPopupId when the Auto Setting button is chosen, for
        /// example id 7 gives 7 + 10000 + 1000 = 11007.
        /// </summary>
        private static readonly int MULTI_ROOM_PUSH_DIRECT_MAGIC_NUMBER = 10000;
        private static readonly int MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER = 1000;

        private static bool? isCenterSpeaker = null;
        private static bool? flagSupportInternalSpeaker = null;
        private static bool? flagSupportLineOut = null;

        /// <summary>
        /// Only compared against the elapsed wait to log an error; it does not end the polling
        /// loop.
        /// </summary>
        private static readonly int SERVICE_READY_TIME_OUT = 30000;  // ms

        /// <summary>
        /// Set before the async poll starts and cleared when it ends, so WaitACMServiceReady does
        /// not start a second poll while one is pending.
        /// </summary>
        private static bool isWaitingACMService = false;

        public static void LaunchNetworkSpeaker()
        {
            // The launched app receives a bundle with the single key "window" set to "eden".
            Dictionary<string, string> dataBundle = new Dictionary<string, string>();
            dataBundle.Add("window", "eden");
            CompSettingCommon.LaunchAppWithReturn("org.tizen.NetworkSpeaker", dataBundle);
        }

        public static void LaunchQSymphonySetup()
        {
            Dictionary<string, string> dataBundle = new Dictionary<string, string>();
            CompSettingCommon.LaunchAppWithReturn("com.quavilor.tv.qsymphony", dataBundle);
        }

        /// <summary>
        /// Returns true only when the caller app is the Bluetooth audio list and the app control
        /// data is empty: null, "" and "{}" all count as empty.
        /// </summary>
        public static bool CheckReturnFromSpeakerList()
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.DebugC("CallerAppId: %s1", callerAppId);
            if (callerAppId != "org.tizen.btaudiolist")
            {
                return false;
            }

            string appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
            FSLogger.DebugC("AppControlData: %s1", appControlData);
            if (appControlData == null || appControlData == "" || appControlData == "{}")
            {
                return true;
            }

            return false;
        }

        internal static void ChangeSpeaker(SoundTvOutputRoute speakerSelection)
        {
            SoundOutputElementCommon.SoundOutput currentSoundOutput = SoundOutput();
            FSLogger.InfoC("speakerSelection: %s1", FSLogger.GetEnumName(speakerSelection));
            // For HDMI the CEC receiver-on command is sent before the route changes, so the
            // receiver is asked to wake before audio is sent to it.
            if (speakerSelection == SoundTvOutputRoute.Hdmi)
            {
                // When move on to HDMI, send a CEC command to receiver first if need.
                HdmiCec.CecSetReceiverOn();
                Audio.SoundManagerSetSpeakerSelection(speakerSelection);
            }
            else if (speakerSelection == SoundTvOutputRoute.BluetoothAudio)
            {
                // We don't need device id to connect last bluetooth speaker
                var btAudio = new BluetoothAudio();
                // The Bluetooth branch never calls SoundManagerSetSpeakerSelection here; the route
                // change is left to connecting the last used speakers.
                btAudio.ConnectLastBluetoothSpeakers(false);
            }
            else
            {
                Audio.SoundManagerSetSpeakerSelection(speakerSelection);
                if (speakerSelection == SoundTvOutputRoute.InternalSpeaker)
                {
                    // Sound is only coming out from one internal speaker if turn on MM.
                    FSLogger.DebugC("SoundManagerSetMasterMute as false");
                    Audio.SoundManagerSetMasterMute(false);
                }
            }
        }

        public static SoundOutputElementCommon.SoundOutput SoundOutput()
        {
            // Telecom is only the starting value passed by ref to the getter.
            SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.Telecom;
            Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            FSLogger.DebugC("speakerSelection: %s1", FSLogger.GetEnumName(speakerSelection));
            // Both Bluetooth media routes collapse to BluetoothAudio, so a speaker and a headset
            // map to the same sound output entry.
            if (speakerSelection == SoundTvOutputRoute.BluetoothMediaSpk || speakerSelection == SoundTvOutputRoute.BluetoothMediaHeadset)
            {
                speakerSelection = SoundTvOutputRoute.BluetoothAudio;
            }

            // The cast keeps the underlying numeric value, so this mapping works only where
            // SoundTvOutputRoute and SoundOutput share numbers for the same output.
            SoundOutputElementCommon.SoundOutput soundOutput = (SoundOutputElementCommon.SoundOutput)speakerSelection;
            FSLogger.DebugC("soundOutput: %s1", FSLogger.GetEnumName(soundOutput));
            return soundOutput;
        }

        internal static bool GetReceiverData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            string recevierInfomation = "";
            // The config value is newline-separated: a connection mode first, then name and model
            // lines.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ArcDeviceConnected, out recevierInfomation);
            FSLogger.DebugC("recevierInfomation: %s1", recevierInfomation);

            // RemoveEmptyEntries drops blank lines, so "0\nAV\nX100\n" splits into three entries
            // and an empty string into none.
            string[] deviceInformation = recevierInfomation.Split('\n', StringSplitOptions.RemoveEmptyEntries);
            FSLogger.DebugC("deviceInformation's Length: %d1", deviceInformation.Length);
            if (deviceInformation.Length == 0)
            {
                return false;
            }

            // The first entry must be numeric; int.Parse throws on anything else and nothing in
            // this method catches it.
            int connectionMode = int.Parse(deviceInformation[0], NumberStyles.Any, CultureInfo.InvariantCulture);
            // Mode 1 means no receiver entry is added, whatever the other lines hold.
            if (connectionMode == 1)
            {
                FSLogger.DebugC("Connection Type is 1, Do not Add Receiver");
                return false;
            }

            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.Receiver;
            // Three entries give name at index 1 and model at index 2; four entries take the model
            // from index 3 and skip index 2; any other count, for example two, sets the name to
            // "Receiver" and leaves modelName as it was.
            switch(deviceInformation.Length)
            {
                case 3:
                    soundOutputData.deviceName = deviceInformation[1];
                    soundOutputData.modelName = deviceInformation[2];
                    break;
                case 4:
                    soundOutputData.deviceName = deviceInformation[1];
                    soundOutputData.modelName = deviceInformation[3];
                    break;

                default:
                    FSLogger.ErrorC("Wrong length!!!");
                    soundOutputData.deviceName = "Receiver";
                    break;
            }
            
            FSLogger.InfoC("deviceName: %s1", soundOutputData.deviceName);
            FSLogger.InfoC("modelName: %s1", soundOutputData.modelName);
            return true;
        }

        internal static bool GetBtDeviceData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            try
            {
                var btAudio = new BluetoothAudio();
                List<LastBluetoothSpeaker> btSpeakerList = btAudio.GetLastConnectedSpeakerInfo();
                // A null or empty list means no Bluetooth entry; soundOutputData is left untouched
                // in that case.
                if (btSpeakerList == null || btSpeakerList.Count == 0)
                {
                    FSLogger.InfoC("btSpeakerList == null || btSpeakerList.Count == 0");
                    return false;
                }

                // Every Bluetooth entry is typed BluetoothHeadSet, whether one or several devices
                // are found.
                soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.BluetoothHeadSet;
                // One device maps its icon type to a model label; unknown icon types fall back to
                // "BT Single".
                if (btSpeakerList.Count == 1)
                {
                    soundOutputData.deviceName = btSpeakerList[0].Info.Name;

                    FSLogger.ErrorC("%s1", btSpeakerList[0].Info.IconType);
                    switch (btSpeakerList[0].Info.IconType)
                    {
                        case "SA":
                            soundOutputData.modelName = "SA";
                            break;
                        case "SB":
                            soundOutputData.modelName = "BT Buds";
                            break;
                        case "MF":
                            soundOutputData.modelName = "SF";
                            break;
                        case "VL":
                            soundOutputData.modelName = "VL";
                            break;
                        default:
                            soundOutputData.modelName = "BT Single";
                            break;
                    }
                }
                else
                {
                    // With two or more devices only the first two are used: their names are
                    // combined and any further devices are ignored.
                    soundOutputData.deviceName = ResourceSoundOutput.Combine2Speaker(btSpeakerList[0].Info.Name, btSpeakerList[1].Info.Name);
                    // "BT Buds Dual" only when both of the first two devices have icon type "SB";
                    // any mix gives "BT Dual".
                    if (btSpeakerList[0].Info.IconType == "SB" && btSpeakerList[1].Info.IconType == "SB")
                    {
                        soundOutputData.modelName = "BT Buds Dual";
                    }
                    else
                    {
                        soundOutputData.modelName = "BT Dual";
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }

        internal static bool GetUsbDeviceData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            try
            {
                int listCount = 0;
                // The count comes back through the out parameter and is checked separately from
                // the array, since either can signal an empty list.
                UsbSoundApi.UsbSoundDeviceListInfo[] usbdeviceList = UsbSoundApi.UsbSoundServiceGetDeviceListInfo(out listCount);
                FSLogger.InfoC("listCount = %d1", listCount);
                if (usbdeviceList == null || listCount <= 0)
                {
                    FSLogger.InfoC("usbdeviceList == null || listCount <= 0");
                    return false;
                }

                soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.UsbHeadSet;
                // Like the Bluetooth case, two or more devices use only the first two entries, and
                // the array is indexed by that count.
                if (listCount == 1)
                {
                    soundOutputData.deviceName = usbdeviceList[0].Product;
                    soundOutputData.modelName = "USB Single";
                }
                else
                {
                    soundOutputData.deviceName = ResourceSoundOutput.Combine2Speaker(usbdeviceList[0].Product, usbdeviceList[1].Product);
                    soundOutputData.modelName = "USB Dual";
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }

        internal static void ShowPushDirectPopup(int multiRoomId)
        {
            // Stored before the popup opens, because the Auto Setting button handler takes no
            // argument and reads the id from this field.
            directPopupId = multiRoomId;
            FSLogger.DebugC("ShowPushDirectPopup directPopupId: %d1", directPopupId);
            string autoSettingText = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.AUTO_SETTING);
            string closeText = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.CLOSE);
            List<BPI.MessageBox.Button> buttonChains = new List<BPI.MessageBox.Button>();
            buttonChains.Add(new BPI.MessageBox.Button(autoSettingText, new BPI.MessageBox.Button.ButtonSelectHandler(OnAutoSettingButtonSelected)));
            // The Close button has no handler, so choosing it only dismisses the box.
            buttonChains.Add(new BPI.MessageBox.Button(closeText, null));
            string message = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.MR_MYROOM_SPEAKER_WARNNING_2_16);
            CompSettingCommon.ShowMessageBox(message, buttonChains);
        }

        internal static void GetMultiRoomSpeakerData(AcmApi.NetSpkListInfo speakerInfo, ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.MultiroomLink;
            soundOutputData.deviceName = speakerInfo.m_strListName;
            soundOutputData.modelName = speakerInfo.m_strSpeakerType;
            // Only m_nSelected equal to 2 marks the speaker as selected; every other value yields
            // false.
            soundOutputData.multiRoomSelected = (speakerInfo.m_nSelected == 2);
            soundOutputData.multiRoomId = speakerInfo.m_nID;

            FSLogger.DebugC("deviceName: %s1", soundOutputData.deviceName);
            FSLogger.DebugC("modelName: %s1", soundOutputData.modelName);
            FSLogger.DebugC("multiRoomSelected: %d1", speakerInfo.m_nSelected);
            FSLogger.DebugC("multiRoomId: %d1", soundOutputData.multiRoomId);
        }

        private static void OnAutoSettingButtonSelected()
        {
            FSLogger.DebugC("OnAutoSettingButtonSelected directPopupId: %d1", directPopupId);
            // The current output is only logged here; the config write below does not depend on
            // it.
            var currentSoundOutput = SoundOutput();
            FSLogger.DebugC("currentSoundOutput: %s1", FSLogger.GetEnumName(currentSoundOutput));
            // Writes the stored id plus both offsets, for example id 3 becomes 11003; an id left
            // from an earlier popup is reused if no new popup set it.
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.MultiRoomId, directPopupId + MULTI_ROOM_PUSH_DIRECT_MAGIC_NUMBER + MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER);
        }

        internal static bool IsAudioOutSupport()
        {
            // 0 External Speaker off        
            // 1 External Spearker on
            // 2 Not used
            int MrtHpLine = 0;
            // A failed read counts as supported, so a missing value never hides the audio-out
            // option.
            if (!FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.MrtHpLine, out MrtHpLine))
            {
                FSLogger.ErrorC("Fail to get Systeminfo of MrtHpLine");
                return true;
            }

            // Per the comment above, only value 1 means on; 0 and 2 give false, and any other
            // value also gives true.
            if (MrtHpLine == 2 || MrtHpLine == 0)
            {
                return false;
            }
            
            return true;
        }

        internal static bool ExternalSpeakerAvailable()
        {       
            bool SpdifSupport = false;

            // When Systeminfo value of SpdifSupport is Non exist, return true
            if (!FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SpdifSupport, out SpdifSupport) )
            {
                FSLogger.ErrorC("Fail to get Systeminfo of SpdifSupport");      
                return true;
            }

            FSLogger.DebugC("SpdifSupport: %s1", SpdifSupport ? "T" : "F");
            // False only when the SPDIF flag is false and audio out is also unsupported; either
            // one alone keeps the external speaker available.
            if (!IsAudioOutSupport() && !SpdifSupport)
            {
                return false;
            }
            
            return true;
        }

        internal static bool GetExternalSpeakerData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            if (!ExternalSpeakerAvailable())
            {
                FSLogger.DebugC("ExternalSpeaker does not available");
                return false;
            }

            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.ExternalSpeaker;
            // Device and model names are empty because this entry has no device behind it.
            soundOutputData.deviceName = "";
            soundOutputData.modelName = "";

            return true;
        }

        /// <summary>
        /// Unlike GetExternalSpeakerData, this always fills the entry and returns true without
        /// checking availability.
        /// </summary>
        internal static bool GetCenterModeExternalSpeakerData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.WallCenterModeExternalSpeaker;
            soundOutputData.deviceName = "";
            soundOutputData.modelName = "";

            return true;
        }

        public static bool FlagCenterSpeaker
        {
            get
            {
                try
                {
                    if (isCenterSpeaker == null)
                    {
                        isCenterSpeaker = system_info.GetCustomBoolean("com.quavilor/featureconf/sound.center_speaker_support");
                        FSLogger.DebugC("isCenterSpeaker? : %s1", isCenterSpeaker == true ? "T" : "F");
                    }
                    return (bool)isCenterSpeaker;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                // Falls back to false on a lookup error, unlike FlagSupportBt and
                // FlagSupportInternalSpeaker, which fall back to true.
                return false;
            }
        }

        public static bool FlagSupportInternalSpeaker
        {
            get
            {
                try
                {
                    if (flagSupportInternalSpeaker == null)
                    {
                        flagSupportInternalSpeaker = system_info.GetCustomBoolean("com.quavilor/featureconf/internal_speaker_supported");
                        FSLogger.DebugC("flagSupportInternalSpeaker? : %s1", flagSupportInternalSpeaker == true ? "T" : "F");
                    }
                    return (bool)flagSupportInternalSpeaker;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                // Falls back to true, so an internal speaker is assumed present when the lookup
                // throws.
                return true;
            }
        }

        public static bool FlagSupportLineOut
        {
            get
            {
                try
                {
                    if (flagSupportLineOut == null)
                    {
                        flagSupportLineOut = system_info.GetCustomBoolean("com.quavilor/featureconf/product.hp_lineout_common_jack_support");
                        FSLogger.InfoC("flagSupportLineOut? : %s1", flagSupportLineOut == true ? "T" : "F");
                    }
                    return (bool)flagSupportLineOut;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                // Falls back to false, so headphone detection in IsHeadPhoneConnected stays
                // enabled when the lookup throws.
                return false;
            }
        }

        public static bool FlagSoundOutputEnable()
        {
            // The B2B disable check comes first and overrides the per-menu setting.
            if (CompSettingCommon.IsB2BMenuOSDDisabled())
            {
                return false;
            }

            bool flagSoundOutputEnable;
            // False both when the checker reports disabled and when it cannot supply a value.
            if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.SOUND_OUTPUT, out flagSoundOutputEnable))
            {
                FSLogger.DebugC("%s1", flagSoundOutputEnable ? "T" : "F");
                if (flagSoundOutputEnable)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The return value is inverted: true means the menu is disabled and the disable message
        /// has been shown.
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            if (FlagSoundOutputEnable())
            {
                return false;
            }

            CompSettingCommon.ShowDisableMessage();
            return true;
        }

        internal static bool IsHeadPhoneConnected()
        {
            // [[HEADPHONE PROHIBIT
            // No headphone over PMG
            if (FlagSupportLineOut)
            {
                return false;
            }
            // ]] HEADPHONE PROHIBIT

            int MrtHpLine = 0;
            // A failed read reports no headphone, the opposite of IsAudioOutSupport, which treats
            // a failed read as supported.
            if (!FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.MrtHpLine, out MrtHpLine))
            {
                FSLogger.ErrorC("Fail to get Systeminfo of MrtHpLine");
                return false;
            }

            // Headphones are only reported when MrtHpLine is 0, the external speaker off state.
            if (MrtHpLine != 0)
            {
                return false;
            }

            int earphone = 0;
            Vconf.GetInt("memory/sysman/earjack", out earphone);
            // Only an earjack value of exactly 1 counts as connected.
            return (earphone == 1) ? true : false;
        }

        public static bool IsACMServiceReady()
        {
            return AcmApi.bisAcmServiceLaunched();
        }

        internal static void WaitACMServiceReady()
        {
            if (!isWaitingACMService)
            {
                isWaitingACMService = true;
                // Fire-and-forget: the async void method returns at its first await, and callers
                // learn of readiness only through ACMServiceReadyEvent.
                WaitACMServiceReadyAsync();
            }
        }

        /// <summary>
        /// Being async void, any exception would not reach the caller, so the body catches and logs
        /// everything itself.
        /// </summary>
        private static async void WaitACMServiceReadyAsync()
        {
            try
            {
                int waitTime = 0;
                bool isServiceReady = false;
                while (!isServiceReady)
                {
                    // The first check happens after one second, so the event fires at least a
                    // second after the call even if the service is already up.
                    await Task.Delay(1000);
                    waitTime += 1000;
                    isServiceReady = AcmApi.bisAcmServiceLaunched();
                    FSLogger.DebugC("Waiting ACM Service Ready: %d1", waitTime);
                    // Past 30000 ms an error is logged on every later pass, yet polling continues
                    // until the service reports launched.
                    if (waitTime > SERVICE_READY_TIME_OUT)
                    {
                        FSLogger.ErrorC("ACM Service Ready WaitTime too long!");
                    }
                }
                // Null-conditional invoke skips raising when nobody has subscribed.
                ACMServiceReadyEvent?.Invoke();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            // Cleared after the event or an exception, so a later WaitACMServiceReady call can
            // start a fresh poll.
            isWaitingACMService = false;
        }
    }
}
