/*
 * Builds an in-memory list of subtitle choices and saves the user's choice to config. GenerateData
 * empties the shared static dictionary and adds a fixed "Off" entry. It then fills the list from
 * the TV service hybrid subtitle list or from the core-app element data, depending on the
 * CORE_APP_STATUS config value. The entry whose slot matches the stored current index becomes
 * CurrentSubtitleData, and "Off" replaces it when the subtitle status config is 0.
 * UpdateSubtitleMode works the other way: it writes the status, the chosen index and, on the TV
 * service path, the mode, then sends the index to the TV service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using SBTType = Tizen.TV.Broadcast.TVService.Types.SBTType;


namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public static class SubtitleUpdater
    {
        /// <summary>
        /// The selected entry, set by the generators or by GenerateData. ClearData does not reset
        /// it, so it can still point to an entry from an earlier generation.
        /// </summary>
        private static SubtitleData CurrentSubtitleData {
            get;
            set;
        }
        /// <summary>
        /// Keyed by instanceId and shared by every caller, since the class and all its state are
        /// static.
        /// </summary>
        private static Dictionary<string, SubtitleData> SubtitleDataDict {
            get;
        } = new Dictionary<string, SubtitleData>();
        /// <summary>
        /// The instance id is the dictionary key, so two entries with the same id make Add throw
        /// ArgumentException. When no id is set it becomes name plus mode, for example a name
        /// "English" with a mode named X gives "English_X", with "_" and the index appended when
        /// that id is already taken.
        /// </summary>
        public static void AddData (SubtitleData data)
        {
            // Enum.GetName returns null when subtitleMode matches no SBTType member; concatenating
            // null adds nothing, so the generated id then ends with a bare "_".
            string subtitleModeString = Enum.GetName (typeof (SBTType), data.subtitleMode);
            FSLogger.DebugC ("subtitleData %s1", s1: data.ToString ());

            if (data.instanceId == null) {
                data.instanceId = data.subtitleName + "_" + subtitleModeString;
                if (SubtitleDataDict.ContainsKey (data.instanceId)) {
                    data.instanceId += "_" + data.index;
                }
            }

            SubtitleDataDict.Add (data.instanceId, data);
        }

        /// <summary>
        /// The argument must be an instanceId such as "Off", not a display name; the indexer throws
        /// KeyNotFoundException for an id that was never added.
        /// </summary>
        public static SubtitleData GetSubtitleData (string subtitleName)
        {
            return SubtitleDataDict[subtitleName];
        }

        /// <summary>
        /// Returns a new list, so clearing or regenerating the dictionary later does not change a
        /// list already handed out.
        /// </summary>
        public static List<SubtitleData> GetSubtitleDataList ()
        {
            return SubtitleDataDict.Values.ToList ();
        }

        public static SubtitleData GetCurrentSubtitleData ()
        {
            return CurrentSubtitleData;
        }

        /// <summary>
        /// Empties only the dictionary; CurrentSubtitleData keeps its value.
        /// </summary>
        public static void ClearData ()
        {
            SubtitleDataDict.Clear ();
        }

        public static void GenerateData ()
        {
            FSLogger.DebugC ("Generate subtitle data");
            ClearData ();

            int index = 0;
            SubtitleData offData = new SubtitleData ();
            // The post-increment gives "Off" index 0 and passes 1 on as startIndex; the generators
            // still number their own entries from slot 0.
            offData.index = index++;
            // This fixed id is the same literal that UpdateSubtitleMode compares against to mean
            // subtitles off.
            offData.instanceId = "Off";
            offData.subtitleName = "Off";
            AddData (offData);

            GenerateSubtitleData (index);

            int subtitleStatus;
            FSConfigAdapter.GetInstance ().GetConfigInt (FSConfigAdapter.IntKey.HELP_MENU_SUBTITLE_STATUS_INT, out subtitleStatus);
            // Status 0 forces "Off". Any other value keeps the generator's pick, or the previous
            // selection if no slot matched the stored index.
            if (subtitleStatus == 0) {
                CurrentSubtitleData = SubtitleDataDict[offData.instanceId];
            }
            FSLogger.InfoC ("Current subtitle " + CurrentSubtitleData.instanceId + " is selected");
        }

        /// <summary>
        /// CORE_APP_STATUS 0 picks the TV service source and any other value picks core-app data.
        /// UpdateSubtitleMode instead tests for 1, so only 0 and 1 route the same way in both
        /// methods.
        /// </summary>
        public static void GenerateSubtitleData (int startIndex)
        {
            int coreAppStatus;
            FSConfigAdapter.GetInstance ().GetConfigInt (FSConfigAdapter.IntKey.CORE_APP_STATUS, out coreAppStatus);
            FSLogger.DebugC ("coreAppStatus: %d1", (long) coreAppStatus);
            if (coreAppStatus == 0) {
                GenerateTvServiceSubtitleData (startIndex);
            }
            else {
                GenerateCoreAppSubtitleData (startIndex);
            }
        }

        /// <summary>
        /// Asks TVServiceManager for the HOME profile's current service and returns its id. The
        /// service data is disposed by the using block, and any exception is logged and gives 0.
        /// </summary>
        private static ulong CurrentServiceId ()
        {
            ulong currentServiceId = 0;
            try {
                using (var serviceData = Singleton<Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager>.GetInstance ().GetCurrentServiceData (Tizen.TV.Broadcast.TVService.Types.Profile.HOME)) {
                    currentServiceId = serviceData.GetServiceId ();
                }
            }
            catch (Exception e) {
                FSLogger.ErrorC ("Can't get service ID from TVService %s1", s1: e.Message);
            }

            FSLogger.DebugC ("currentServiceId: %d1", (long) currentServiceId);
            return currentServiceId;
        }

        /// <summary>
        /// Adds one entry per hybrid subtitle slot of the current service. An exception from any TV
        /// service call ends the loop and is only logged, so entries added before it stay in the
        /// dictionary.
        /// </summary>
        private static void GenerateTvServiceSubtitleData (int startIndex)
        {
            int currentSubtitleIndex;
            FSConfigAdapter.GetInstance ().GetConfigInt (FSConfigAdapter.IntKey.CURRENT_SUBTITLE_INDEX, out currentSubtitleIndex);
            FSLogger.DebugC ("currentSubtitleIndex: %d1, startIndex: %d2", (long) currentSubtitleIndex, startIndex);

            int currentMode;
            FSConfigAdapter.GetInstance ().GetConfigInt (FSConfigAdapter.IntKey.SELECTED_SUBTITLE, out currentMode);
            FSLogger.DebugC ("currentMode: %d1", (long) currentMode);

            try {
                using (var serviceDataAux = Tizen.TV.Broadcast.TVService.TVServiceAPI.Instance ().CreateServiceDataAux (Tizen.TV.Broadcast.TVService.Types.Profile.HOME, 0)) {
                    var changableId = CurrentServiceId ();
                    uint subtitleSize = 0;
                    // subtitleSize starts at 0, so if the call writes nothing the loop does not
                    // run.
                    serviceDataAux.SizeOfHybridSBT (changableId, ref subtitleSize);
                    FSLogger.DebugC ("subtitleSize: %d1", (long) subtitleSize);
                    for (uint i = 0; i < subtitleSize; i++) {
                        Tizen.TV.Broadcast.TVService.Types.LanguageCode languageCode = Tizen.TV.Broadcast.TVService.Types.LanguageCode.LAN_NONE;
                        Tizen.TV.Broadcast.TVService.Types.HybridSBT hybridSBT = new Tizen.TV.Broadcast.TVService.Types.HybridSBT ();
                        serviceDataAux.GetHybridSBT (changableId, i, ref languageCode, hybridSBT);
                        FSLogger.DebugC ("hybridSBT.index: %d1", (long) i);
                        FSLogger.DebugC ("hybridSBT.language: %s1", s1: FSLogger.GetEnumName (hybridSBT.language));
                        FSLogger.DebugC ("hybridSBT.sbtMode: %s1", s1: FSLogger.GetEnumName (hybridSBT.sbtMode));
                        FSLogger.DebugC ("languageCode: %s1", s1: FSLogger.GetEnumName (languageCode));

                        SubtitleData data = new SubtitleData ();
                        // The raw slot number is kept because UpdateSubtitleMode sends it back to
                        // config and to SetCurrentHybridSBT. Skipped teletext slots leave gaps:
                        // slots 0, 1 and 2 with slot 1 as TTX_SBT give entries with index 0 and 2.
                        data.index = (int) i;
                        data.languageCode = (int) languageCode;
                        data.subtitleName = CompSettingCommon.LanguageCodeText (languageCode);
                        data.subtitleMode = (int) hybridSBT.sbtMode;

                        if (data.subtitleMode == (int) SBTType.TTX_SBT) {
                            FSLogger.Error ("Invalid subtitle mode retrieved. Skip");
                            continue;
                        }
                        AddData (data);

                        // uint i and the int config value are both widened to long, so a negative
                        // stored index matches no slot.
                        if (i == currentSubtitleIndex) {
                            CurrentSubtitleData = data;
                        }
                    }
                }
            }
            catch (Exception ex) {
                FSLogger.Exception (ex);
            }
        }

        /// <summary>
        /// Builds the same kind of entries from ServiceElementData instead of the TV service. There
        /// is no try/catch here, so an exception reaches the caller of GenerateData and leaves a
        /// partly filled dictionary.
        /// </summary>
        private static void GenerateCoreAppSubtitleData (int startIndex)
        {
            int sizeOfSubtitle = Tizen.TV.Service.ServiceElementData.ServiceElementData.GetSizeOfSubtitleLanguageList ();
            FSLogger.DebugC ("sizeOfSubtitle: %d1", sizeOfSubtitle);

            int currentSubtitleIndex;
            FSConfigAdapter.GetInstance ().GetConfigInt (FSConfigAdapter.IntKey.CURRENT_SUBTITLE_INDEX_CORE_APP, out currentSubtitleIndex);
            FSLogger.DebugC ("currentSubtitleIndex: %d1", currentSubtitleIndex);

            for (int index = 0; index < sizeOfSubtitle; index++) {
                int subtitleLanguageCode = Tizen.TV.Service.ServiceElementData.ServiceElementData.GetSubtitleLanguageCode (index);
                // Converts the raw numeric code from the element data into the LanguageCode enum
                // used for the display text.
                Tizen.TV.Broadcast.TVService.Types.LanguageCode languageCodBe = Tizen.TV.Broadcast.TVService.Utils.MultipleString.MultipleSound ((uint) subtitleLanguageCode);
                FSLogger.DebugC ("subtitleLanguageCode: %d1 /languageCodBe: %s1", subtitleLanguageCode, s1: FSLogger.GetEnumName (languageCodBe));
                SubtitleData data = new SubtitleData ();
                data.index = index;
                data.languageCode = (int) languageCodBe;
                data.subtitleName = CompSettingCommon.LanguageCodeText (languageCodBe);
                data.subtitleMode = (int) Tizen.TV.Service.ServiceElementData.ServiceElementData.GetSubtitleModeType (index);

                // Teletext entries are dropped as on the TV service path, keeping their slot
                // number unused.
                if (data.subtitleMode == (int) SBTType.TTX_SBT) {
                    FSLogger.Error ("Invalid subtitle mode retrieved. Skip");
                    continue;
                }

                AddData (data);
                if (index == currentSubtitleIndex) {
                    CurrentSubtitleData = data;
                }
            }
        }

        /// <summary>
        /// Choosing "Off" only writes status 0. The stored index and mode stay in config, so they
        /// are still there for the next generation.
        /// </summary>
        public static void UpdateSubtitleMode (SubtitleData subtitleData)
        {
            if (subtitleData.instanceId == "Off") {
                FSLogger.DebugC ("Set SubtitleStatus = 0");
                FSConfigAdapter.GetInstance ().SetConfigInt (FSConfigAdapter.IntKey.HELP_MENU_SUBTITLE_STATUS_INT, 0);
            }
            else {
                FSLogger.DebugC ("Set SubtitleStatus = 1");
                FSConfigAdapter.GetInstance ().SetConfigInt (FSConfigAdapter.IntKey.HELP_MENU_SUBTITLE_STATUS_INT, 1);

                int coreAppStatus;

                FSConfigAdapter.GetInstance ().GetConfigInt (FSConfigAdapter.IntKey.CORE_APP_STATUS, out coreAppStatus);
                FSLogger.DebugC ("coreAppStatus: %d1", coreAppStatus);
                // The core-app path stores only the index. The TV service path also stores the
                // mode and applies the index to the running service.
                if (coreAppStatus == 1) {
                    FSLogger.DebugC ("CurrentSbtLanguage: %d1", subtitleData.index);
                    FSConfigAdapter.GetInstance ().SetConfigInt (FSConfigAdapter.IntKey.CURRENT_SUBTITLE_INDEX_CORE_APP, subtitleData.index);
                }
                else {
                    FSLogger.DebugC ("SubtitleLanguage: %d1", subtitleData.index);
                    FSConfigAdapter.GetInstance ().SetConfigInt (FSConfigAdapter.IntKey.CURRENT_SUBTITLE_INDEX, subtitleData.index);
                    // Config is written before this call, so the stored index changes even when
                    // the pipeline is terminated or SetCurrentHybridSBT fails.
                    TvsSetLanguageIndex (subtitleData.index);
                    string SubtitleModeString = Enum.GetName (typeof (SBTType), subtitleData.subtitleMode);
                    FSLogger.DebugC ("SubtitleMode: %d1 - %s1", subtitleData.subtitleMode, s1: SubtitleModeString);
                    FSConfigAdapter.GetInstance ().SetConfigInt (FSConfigAdapter.IntKey.SELECTED_SUBTITLE, subtitleData.subtitleMode);
                }
            }
        }

        /// <summary>
        /// Does nothing when the TV service pipeline is terminated. A result above 0 counts as
        /// success, and failures and exceptions are only logged, so the caller never sees them.
        /// </summary>
        private static void TvsSetLanguageIndex (int index)
        {
            if (IsTvsPipelineTerminated ()) {
                return;
            }
            try {
                using (var dataControl = Tizen.TV.Broadcast.TVService.TVServiceAPI.Instance ().CreateDataControl (Tizen.TV.Broadcast.TVService.Types.Profile.HOME, 0)) {
                    if (dataControl.SetCurrentHybridSBT ((uint) index) > 0) {
                        FSLogger.DebugC ("SetCurrentHybridSBT success");
                    }
                    else {
                        FSLogger.ErrorC ("SetCurrentHybridSBT failed");
                    }
                }
            }
            catch (Exception ex) {
                FSLogger.Exception (ex);
            }
        }

        private static bool IsTvsPipelineTerminated ()
        {
            var serviceUtility = Tizen.TV.Broadcast.TVService.TVServiceAPI.Instance ().CreateServiceUtility ();
            bool isTerminated = false;
            // isTerminated starts false, so if the call leaves it unset the pipeline is treated as
            // running.
            serviceUtility.IsTvsTerminated (ref isTerminated);
            FSLogger.DebugC ("IsTvsTerminated: %s1", s1: isTerminated ? "T" : "F");
            return isTerminated;
        }
    }
}
