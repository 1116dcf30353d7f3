/*
 * Holds the sound output list state and applies a user's choice from the snapshot built by
 * GenerateData. UpdateCurrentData finds the entry matching the output the system reports and
 * caches it together with its key. SetCurrentKey records a selection and keeps the previous key.
 * UpdateSoundOutput switches to the selected entry and rolls back to the previous key when a
 * multi-room change is refused. autoLock guards the snapshot reads and the multi-room flag
 * changes.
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

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public static partial class SoundOutputUpdater
    {
        /// <summary>
        /// Working dictionary filled by the Generate helpers; readers use the snapshot below
        /// instead.
        /// </summary>
        private static Dictionary<string, SoundOutputElementData> soundOutputDataDict = new Dictionary<string, SoundOutputElementData>();
        /// <summary>
        /// Snapshot copied from the working dictionary under autoLock; its keys are the positional
        /// strings "0", "1", and so on.
        /// </summary>
        private static Dictionary<string, SoundOutputElementData> currSoundOutputDataDict = new Dictionary<string, SoundOutputElementData>();
        /// <summary>
        /// Key of the selected entry. previousKey keeps the key from before the last SetCurrentKey,
        /// so a refused multi-room switch can revert.
        /// </summary>
        public static string currentKey = "0";
        public static string previousKey = "0";
        public static readonly object autoLock = new();
        /// <summary>
        /// Added to the multi-room id written to config when no push-direct popup is shown: id 3 is
        /// written as 1003.
        /// </summary>
        private static readonly int MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER = 1000;
        private static readonly int CONNECTION_SUPPORT_PUSH_DIRECT = 1;
        /// <summary>
        /// Values stored in selectDelay by UpdateSoundOutput according to the target route:
        /// multi-room 1000, BT low latency 2000, external receiver 800, all others 300.
        /// </summary>
        private static readonly double IGNORE_SELECT_NORMAL_DELAY = 300;
        private static readonly double IGNORE_SELECT_RECEIVER_DELAY = 800;
        private static readonly double IGNORE_SELECT_BT_DELAY = 2000;
        private static readonly double IGNORE_SELECT_MULTIROOM_DELAY = 1000;
        public static readonly string EARJACK_VCONF = "memory/sysman/earjack";
        public static readonly string SYMPHONY_STATUS = "db/ssc/display_3dcollaboration_supported";
        /// <summary>
        /// Set together with selectDelay on every actual speaker change in UpdateSoundOutput.
        /// </summary>
        public static DateTime lastSelectTime = DateTime.UtcNow;
        public static double selectDelay = 0;
        /// <summary>
        /// Cached current entry. UpdateCurrentData sets it but never clears it, so a later pass
        /// with no match keeps the earlier value.
        /// </summary>
        public static SoundOutputElementData currSoundOutputData;
        /// <summary>
        /// Gate for GenerateCenterSpeakerData; once true, the current-output check there is
        /// skipped.
        /// </summary>
        private static bool needCheckCM = false;

        /// <summary>
        /// Returns the snapshot object itself, without copying or locking. A later GenerateData
        /// assigns a new dictionary, so a held reference keeps the older entries.
        /// </summary>
        public static Dictionary<string, SoundOutputElementData> GetSoundOutputDataDict()
        {
            return currSoundOutputDataDict;
        }

        /// <summary>
        /// Must come before UpdateSoundOutput, which reads currentKey as the target and previousKey
        /// as the rollback point.
        /// </summary>
        public static void SetCurrentKey(string selectedKey)
        {
            previousKey = currentKey;
            currentKey = selectedKey;
        }

        /// <summary>
        /// Returns the cache unless it is null or forceUpdate is set; in either of those cases
        /// UpdateCurrentData rescans.
        /// </summary>
        public static SoundOutputElementData GetCurrentData(bool forceUpdate = false)
        {
            FSLogger.ErrorC("GetCurrentData %s1, forceUpdate %s2", currentKey, forceUpdate ? "T" : "F");
            SoundOutputElementData result = currSoundOutputData;
            if (currSoundOutputData == null || forceUpdate == true)
            {
                result = UpdateCurrentData();
            }
            return result;
        }

        /// <summary>
        /// Headphones take precedence over the reported output. Every matching snapshot entry is
        /// visited, and when several match, the last one visited wins. For MultiroomLink, only
        /// entries flagged multiRoomSelected count. Any exception returns a TV speaker default and
        /// leaves currentKey untouched.
        /// </summary>
        public static SoundOutputElementData UpdateCurrentData()
        {
            try
            {
                SoundOutput currentSoundOutput = SoundOutput.TvSpeaker;
                if (SoundOutputCommon.IsHeadPhoneConnected())
                {
                    currentSoundOutput = SoundOutput.HeadPhone;
                }
                else
                {
                    currentSoundOutput = SoundOutputCommon.SoundOutput();
                }
                lock (autoLock)
                {
                    FSLogger.DebugC("currentSoundOutput: %s1, count: %d1", FSLogger.GetEnumName(currentSoundOutput), soundOutputDataDict.Count);
                    foreach (string index in currSoundOutputDataDict.Keys)
                    {
                        if (currentSoundOutput != currSoundOutputDataDict[index].soundOutputType)
                        {
                            FSLogger.DebugC("index:%s1,  soundOutputType: %s2",
                                                                            index, FSLogger.GetEnumName(currSoundOutputDataDict[index].soundOutputType));
                            continue;
                        }
                        else if (currentSoundOutput == SoundOutput.MultiroomLink)
                        {
                            FSLogger.DebugC("index:%s1,  multiRoomSelected: %s2", index, currSoundOutputDataDict[index].multiRoomSelected ? "T" : "F");
                            if (currSoundOutputDataDict[index].multiRoomSelected)
                            {
                                currSoundOutputData = currSoundOutputDataDict[index];
                                currentKey = index;
                            }
                        }
                        else
                        {
                            currSoundOutputData = currSoundOutputDataDict[index];
                            currentKey = index;
                        }
                    }
                }
                FSLogger.DebugC("currentIndex: %s1", currentKey);
                // If no match has ever been found, a new TV speaker element is returned without
                // being stored.
                if (currSoundOutputData == null) return DefaultSoundOutputData();
                return currSoundOutputData;
            }
            catch (global::System.Exception e)
            {
                FSLogger.ErrorC("GetCurrentData failed: %s1", e.Message);
                return DefaultSoundOutputData();
            }
        }

        /// <summary>
        /// Returns true only when a change was requested. It returns false when the target equals
        /// the current output, when a multi-room switch is refused, or on any exception, such as
        /// currentKey missing from the snapshot.
        /// </summary>
        public static bool UpdateSoundOutput()
        {
            try
            {
                SoundOutput currentSpeaker = SoundOutputCommon.SoundOutput();
                FSLogger.DebugC("currentSoundOutput: %s1", FSLogger.GetEnumName(currentSpeaker));
                FSLogger.ErrorC("currentKey: %s1, previousKey: %s2", currentKey, previousKey);
                sound_tv_out_route_t soundOutput = (sound_tv_out_route_t)0;
                lock (autoLock)
                {
                    // The entry's SoundOutput is converted to the route type by numeric value and
                    // compared back the same way below.
                    soundOutput = (sound_tv_out_route_t)currSoundOutputDataDict[currentKey].soundOutputType;
                    FSLogger.ErrorC("soundOutput: %s1, speakerSelection: %s2", FSLogger.GetEnumName(currSoundOutputDataDict[currentKey].soundOutputType),
                                                            FSLogger.GetEnumName(soundOutput));
                }
                if (currentSpeaker == (SoundOutput)soundOutput)
                {
                    FSLogger.DebugC("same speaker do not toggle");
                    return false;
                }

                // Time and delay are recorded only when the output really changes.
                lastSelectTime = DateTime.UtcNow;
                switch (soundOutput)
                {
                    case sound_tv_out_route_t.SoundTvOutputMultiRoom:
                        selectDelay = IGNORE_SELECT_MULTIROOM_DELAY;
                        break;
                    case sound_tv_out_route_t.SoundTvOutputBTLowLatency:
                        selectDelay = IGNORE_SELECT_BT_DELAY;
                        break;
                    case sound_tv_out_route_t.SoundTvOutputExtReceiver:
                        selectDelay = IGNORE_SELECT_RECEIVER_DELAY;
                        break;
                    default:
                        selectDelay = IGNORE_SELECT_NORMAL_DELAY;
                        break;
                }
                FSLogger.DebugC("lastSelectTime: %s1, selectDelay: %f1", lastSelectTime.ToString(), selectDelay);

                if (soundOutput == sound_tv_out_route_t.SoundTvOutputMultiRoom)
                {
                    // On refusal, currentKey reverts to previousKey, undoing SetCurrentKey;
                    // previousKey itself is left unchanged.
                    if (!SelectMultiRoomSpeaker(previousKey))
                    {
                        currentKey = previousKey;
                        return false;
                    }
                }
                else
                {
                    SoundOutputCommon.ChangeSpeaker(soundOutput);
                }
            } catch(global::System.Exception e)
            {
                FSLogger.Error(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs entirely under autoLock. It refuses only when the previous entry holds the
        /// multi-room link and that link cannot be cancelled. Otherwise the selected flag moves
        /// from the previous entry to the current one; if both keys are equal, the entry ends up
        /// selected because the true write comes last.
        /// </summary>
        private static bool SelectMultiRoomSpeaker(string previousKey)
        {
            lock (autoLock)
            {
                if (currSoundOutputDataDict[previousKey].multiRoomSelected)
                {
                    if (AcmApi.CanCancelMultiroomLink() == false)
                    {
                        FSLogger.DebugC("Can not cancle multiroom link ignore select key");
                        return false;
                    }
                }

                currSoundOutputDataDict[previousKey].multiRoomSelected = false;
                currSoundOutputDataDict[currentKey].multiRoomSelected = true;
                int ret = AcmApi.GetSpksConnectionTypeByID(currSoundOutputDataDict[currentKey].multiRoomId);
                FSLogger.DebugC("GetSpksConnectionTypeByID: %d1", ret);
                // Connection type 1 shows the push-direct popup for that speaker; any other type
                // writes the offset id to config. The method returns true either way.
                if (ret == CONNECTION_SUPPORT_PUSH_DIRECT)
                {
                    SoundOutputCommon.ShowPushDirectPopup((int)currSoundOutputDataDict[currentKey].multiRoomId);
                }
                else
                {
                    FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.MULTIROOM_SPEAKER_SELECTION, currSoundOutputDataDict[currentKey].multiRoomId + MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER);
                }
            }
            return true;
        }

        /// <summary>
        /// Fresh TV speaker element used as the fallback; it is neither cached nor added to the
        /// snapshot.
        /// </summary>
        private static SoundOutputElementData DefaultSoundOutputData()
        {
            SoundOutputElementData defaultData = new SoundOutputElementData();
            defaultData.soundOutputType = SoundOutput.TvSpeaker;
            return defaultData;
        }

    }
}
