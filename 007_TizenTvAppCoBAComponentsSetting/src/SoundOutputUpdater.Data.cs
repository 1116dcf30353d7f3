/*
 * Builds the list of selectable sound outputs from the TV's current device state. GenerateData
 * resets the shared working dictionary and calls the Generate helpers in a fixed order, each
 * adding entries only when its device or setting is present. It then copies the result into the
 * snapshot dictionary under autoLock, and the rest of SoundOutputUpdater reads that copy. Every
 * key is the entry count at the moment of insertion, so keys run "0", "1", "2" and so on, and the
 * call order fixes which key each output receives. A connected headphone cuts the build short to a
 * single entry.
 */
using System;
using System.Collections.Generic;
using static Tizen.Tv.App.CoBA.Components.Setting.SoundOutputElementCommon;
using Tizen.TV.Multimedia;
using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.Network.Speaker;
using Tizen.TV.Accessory.Usbsound;
using Tizen.TV.System;
using Tizen.TV.System.Hdmicec;
using Tizen.TV.Service;
using sound_tv_out_route_t = Tizen.TV.Multimedia.SoundTvOutputRoute;
using Tizen.TV.Connectivity.ExternalSpeaker;
using Tizen.TV.Service.ServiceElementData;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Application.SystemInfo;
using static Tizen.TV.Application.SystemInfo.SystemInfoServiceDefine;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public static partial class SoundOutputUpdater
    {
        /// <summary>
        /// Rebuilds the list from scratch on every call. It throws when no helper added anything,
        /// and because that check comes before the copy, the previous snapshot then stays in place.
        /// </summary>
        public static void GenerateData() 
        {
            // A fresh dictionary restarts key numbering at "0". The working dictionary is filled
            // outside autoLock; only the snapshot copy is guarded.
            soundOutputDataDict = new Dictionary<string, SoundOutputElementData>();
            // With headphones connected the list holds only the headphone entry, keyed "0", and no
            // other device is probed.
            if (GenerateHeadPhoneData())
            {
                lock (autoLock)
                {
                    currSoundOutputDataDict = new Dictionary<string, SoundOutputElementData>(soundOutputDataDict);
                }
                return;
            }
            // The TV speaker, when supported, is added first and so takes key "0".
            GenerateTvSpeakerData();
            int currentDualType = 0;
            // The value read here decides which DualType call below can add an entry. On a failed
            // read the error is only logged, and the value left by the call is still used.
            int ret = Vconf.GetInt(SYMPHONY_STATUS, out currentDualType);
            if (ret != 0)
            {
                FSLogger.ErrorC("Get Vconf db/ssc/display_3dcollaboration_supported failed");
            }
            // Each of these dual calls adds an entry only when its DualType's value equals
            // currentDualType.
            GenerateDualSpeakerData(currentDualType, DualType.HDMI);
            // In this mode no per-speaker entries are added. The call only places the Wifi dual
            // entry, when Wifi is the current type, between the HDMI and SoundFrame dual
            // positions.
            GenerateMultiRoomData(true, currentDualType);   // multiRoomSymphonyCase should be true to check isWifi run first! dont swap the sequence
            GenerateDualSpeakerData(currentDualType, DualType.SoundFrame);
            GenerateDualSpeakerData(currentDualType, DualType.OpticalBass);
            GenerateDualSpeakerData(currentDualType, DualType.HDMIBass);
            GenerateDualSpeakerData(currentDualType, DualType.Optical);
            GenerateReceiverData();
            if (SoundOutputCommon.FlagCenterSpeaker)
            {
                // Runs only with the center speaker flag on, after the receiver entry.
                GenerateCenterSpeakerData(currentDualType);
            }
            // The plain call adds one entry per network speaker reported by the ACM service.
            GenerateMultiRoomData();
            GenerateLineOutSpeakerData();
            GenerateBtDeviceData();
            GenerateUsbDeviceData();
            GenerateExternalSpeakerData();
            if (SoundOutputCommon.FlagCenterSpeaker)
            {
                GenerateCenterModeExternalSpeakerData();
            }
            lock (autoLock)
            {
                // Checked under the lock so an empty result never replaces the snapshot.
                if (soundOutputDataDict.Count == 0)
                {
                    throw new global::System.Exception("SoundOutput Data is empty!");
                }
                currSoundOutputDataDict = new Dictionary<string, SoundOutputElementData>(soundOutputDataDict);
            }
                
        }

        /// <summary>
        /// Returns true only after adding the headphone entry; false means nothing was added and
        /// the full build continues.
        /// </summary>
        private static bool GenerateHeadPhoneData()
        {
            if (!SoundOutputCommon.IsHeadPhoneConnected())
            {
                return false;
            }
            SoundOutputElementData data = new SoundOutputElementData();
            data.soundOutputType = SoundOutput.HeadPhone;
            soundOutputDataDict.Add(GenerateID(data), data);
            return true;
        }

        /// <summary>
        /// Adds two entries, LineOut then HeadPhone, only when line-out is supported and the
        /// earjack vconf value equals the line-out type; any other value adds nothing.
        /// </summary>
        private static void GenerateLineOutSpeakerData()
        {
            if (!SoundOutputCommon.FlagSupportLineOut)
            {
                FSLogger.InfoC("FlagSupportLineOut false");
                return;
            }
            int linOut = 0;
            Vconf.GetInt(EARJACK_VCONF, out linOut);
            if (linOut != (int)SystemInfoEarjackType.SYSTEM_INFOMATION_EARJACK_LINEOUT) return;

            SoundOutputElementData lineOutdata = new SoundOutputElementData();
            lineOutdata.soundOutputType = SoundOutput.LineOut;
            soundOutputDataDict.Add(GenerateID(lineOutdata), lineOutdata);

            SoundOutputElementData headPhonedata = new SoundOutputElementData();
            headPhonedata.soundOutputType = SoundOutput.HeadPhone;
            soundOutputDataDict.Add(GenerateID(headPhonedata), headPhonedata);
        }

        private static void GenerateTvSpeakerData()
        {
            if(!SoundOutputCommon.FlagSupportInternalSpeaker)
            {
                return;
            }
            SoundOutputElementData data = new SoundOutputElementData();
            data.soundOutputType = SoundOutput.TvSpeaker;
            soundOutputDataDict.Add(GenerateID(data), data);
        }

        /// <summary>
        /// Adds one dual-output entry only when generalDualType's value equals currentDualType and
        /// the show_symphony vconf flag is true.
        /// </summary>
        private static void GenerateDualSpeakerData(int currentDualType, DualType generalDualType)
        {
            FSLogger.DebugC("is_3dcollobation_supported: %d1, generalDualType: %s1", currentDualType, FSLogger.GetEnumName(generalDualType));
            if ((int)generalDualType != currentDualType)
            {
                return;
            }

            bool symphonyAllowed;
            Vconf.GetBool("db/ssc/show_symphony", out symphonyAllowed);

            if (!symphonyAllowed)
            {
                return;
            }
            SoundOutputElementData data = new SoundOutputElementData();
            // Maps each DualType to its SoundOutput; an unmapped type leaves without adding
            // anything.
            switch (generalDualType)
            {
                case DualType.HDMI:
                    data.soundOutputType = SoundOutput.TvDualReceiver;
                    break;
                case DualType.Wifi:
                    data.soundOutputType = SoundOutput.TvDualMultiRoom;
                    break;
                case DualType.Optical:
                    data.soundOutputType = SoundOutput.TvDualExternal;
                    break;
                case DualType.SoundFrame:
                    data.soundOutputType = SoundOutput.TVDualSoundFrame;
                    break;
                case DualType.OpticalBass:
                    data.soundOutputType = SoundOutput.OpticalBass;
                    break;
                case DualType.HDMIBass:
                    data.soundOutputType = SoundOutput.HDMIBass;
                    break;
                default:
                    return;
            }
            soundOutputDataDict.Add(GenerateID(data), data);
        }

        private static void GenerateReceiverData()
        {
            SoundOutputElementData data = new SoundOutputElementData();
            // GetReceiverData fills data and reports success, and the entry is added only when it
            // returns true. The BT, USB, external and center-mode external helpers follow the same
            // pattern.
            if (!SoundOutputCommon.GetReceiverData(ref data))
            {
                return;
            }
            soundOutputDataDict.Add(GenerateID(data), data);
        }

        private static void GenerateBtDeviceData()
        {
            SoundOutputElementData data = new SoundOutputElementData();
            if (!SoundOutputCommon.GetBtDeviceData(ref data))
            {
                return;
            }
            soundOutputDataDict.Add(GenerateID(data), data);
        }

        private static void GenerateUsbDeviceData()
        {
            SoundOutputElementData data = new SoundOutputElementData();
            if (!SoundOutputCommon.GetUsbDeviceData(ref data))
            {
                return;
            }
            soundOutputDataDict.Add(GenerateID(data), data);
        }

        // multiRoomSymphonyCase = true to make sure wifi is checked first! dont swap the sequence
        private static void GenerateMultiRoomData(bool multiRoomSymphonyCase = false, int currentDualType = -1)
        {
            // Nothing is added while network speakers are disabled.
            if (!AcmApi.FlagEnableNetworkSpeaker())
            {
                FSLogger.DebugC("NetworkSpeaker Disable");
                return;
            }
            if (!SoundOutputCommon.IsACMServiceReady())
            {
                FSLogger.InfoC("ACM service not ready");
                // When ACM is not ready this pass adds no multi-room entries, not even the Wifi
                // dual one; the wait call is made before returning.
                SoundOutputCommon.WaitACMServiceReady();
                return;
            }
            AcmApi.NetSpkListInfo[] netspkInfoList = AcmApi.GetNetSpkListInfo(out int cnt);
            FSLogger.DebugC("CompSettingSoundOutput Network Count: %d1", cnt);
            // With no network speakers reported, the symphony pass also skips the Wifi dual entry.
            if (cnt < 1)
            {
                return;
            }
            // The symphony pass compares each speaker's m_nID with this last-connected index.
            int lastIndex = AcmApi.GetLastConnectSatIdx();
            FSLogger.ErrorC("lastIndex: %d1", lastIndex);
            bool addWifiSymphony = false;
            foreach (var speakerInfo in netspkInfoList)
            {
                if (!multiRoomSymphonyCase)
                {
                    // Default pass: one entry per speaker, each keyed by the running count.
                    SoundOutputElementData data = new SoundOutputElementData();
                    SoundOutputCommon.GetMultiRoomSpeakerData(speakerInfo, ref data);
                    soundOutputDataDict.Add(GenerateID(data), data);
                    continue;
                }
                FSLogger.ErrorC("is_3dcollobation_supported: %d1, speakerInfo.m_nID: %d2",
                                                                        currentDualType, speakerInfo.m_nID);
                // Adds the Wifi dual entry when Wifi is the current type and this speaker is the
                // last-connected one.
                if (currentDualType == (int)DualType.Wifi && speakerInfo.m_nID == lastIndex)
                {
                    GenerateDualSpeakerData((int)DualType.Wifi, DualType.Wifi);
                    addWifiSymphony = true;
                }
            }
            // Falls back to adding the Wifi dual entry when no listed speaker matched the
            // last-connected index. In Wifi mode, once speakers exist, the entry does not depend
            // on finding that speaker.
            if (!addWifiSymphony && currentDualType == (int)DualType.Wifi)
            {
                FSLogger.ErrorC("addWifiSymphony is false but should be added");
                GenerateDualSpeakerData((int)DualType.Wifi, DualType.Wifi);
            }
        }

        private static void GenerateExternalSpeakerData()
        {
            SoundOutputElementData data = new SoundOutputElementData();
            if (!SoundOutputCommon.GetExternalSpeakerData(ref data))
            {
                return;
            }
            soundOutputDataDict.Add(GenerateID(data), data);
        }

        /// <summary>
        /// needCheckCM starts false. On the first call, unless the current output is already
        /// WallCenterModeReceiver or Receiver, the flag is set to true and nothing is added. Later
        /// calls skip this gate, since nothing here resets the flag.
        /// </summary>
        private static void GenerateCenterSpeakerData(int dualType)
        {
            if (!needCheckCM)
            {

                SoundOutput currentSpk = SoundOutputCommon.SoundOutput();
                if (currentSpk !=SoundOutput.WallCenterModeReceiver && currentSpk != SoundOutput.Receiver)
                {
                    FSLogger.InfoC("needCheckCM: %s1, currentSpk:%s2 ", needCheckCM ? "T" : "F", FSLogger.GetEnumName(currentSpk));               
                    needCheckCM = true;
                    return;
                }
            }

            // An HDMI dual setup with an available CEC receiver gets no center-mode entry.
            if (dualType==(int)DualType.HDMI && HdmiCec.CecIsReceiverAvailable() == 1)
            {
                FSLogger.InfoC("dualType: %d1 Support sympony, not add center mode", dualType);
                return;
            }
            SoundOutputElementData data = new SoundOutputElementData();
            if (!SoundOutputCommon.GetReceiverData(ref data))
            {
                FSLogger.ErrorC("GetReceiverData failed");
                return;
            }
            // Receiver data is reused, with its type overridden so the entry appears as
            // WallCenterModeReceiver.
            data.soundOutputType = SoundOutput.WallCenterModeReceiver;
            soundOutputDataDict.Add(GenerateID(data), data);
        }

        private static void GenerateCenterModeExternalSpeakerData()
        {
            SoundOutputElementData data = new SoundOutputElementData();
            if (!SoundOutputCommon.GetCenterModeExternalSpeakerData(ref data))
            {
                return;
            }
            soundOutputDataDict.Add(GenerateID(data), data);
        }

        /// <summary>
        /// The key is the count before insertion: with two entries present, the next one gets "2".
        /// The data argument does not affect the key.
        /// </summary>
        private static string GenerateID(SoundOutputElementData data)
        {
            return $"{soundOutputDataDict.Count}";
        }
    }
}
