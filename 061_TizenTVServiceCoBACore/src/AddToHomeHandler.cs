/*
 * Decides which external inputs (valid HDMI ports, USB-C, DisplayPort, AV1-3 and COMP1-3) get a
 * home-screen tile, and sends each decision to the IAddToHome handler as one event. The
 * constructor subscribes to setup-mode changes, snapshots the configurable sources and records the
 * detection state of every controllable HDMI port. NotifySourceListChangedEvent is the single
 * entry point and picks one of three paths. During a setup pass it places every detected source
 * through AddSetupList. Otherwise, when the wizard is not running, it first tries added or
 * modified sources as manual-setup requests, and only then diffs against the previous snapshot to
 * find hotplugged devices. The snapshot in previousSourceList is replaced at the end of every
 * call, so each call diffs against the one before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.System.Mbr;


namespace Tizen.TV.Service.CoBA.Core
{
    internal partial class AddToHomeHandler : IConfigStrListener
    {
        /// <summary>
        /// Sent per source to OnAddToHome. PC devices and manually configured sources get Manual,
        /// other manual-setup sources get Instant, and hotplugged or detection-failed sources get
        /// Movable.
        /// </summary>
        public enum AddToHomeMode
        {
            Instant = 0,
            Manual = 1,
            Movable = 2
        }

        /// <summary>
        /// None marks an ordinary source-list change. Initial and Other both route to AddSetupList,
        /// but only Initial also puts undetected sources into the media category.
        /// </summary>
        internal enum SetupMode
        {
            None = -1,
            Initial = 0,
            Other = 1
        }

        private IAddToHome eventHandler;
        private AppListManager alm = null;
        /// <summary>
        /// Candidate list from the previous NotifySourceListChangedEvent call, used as the baseline
        /// for hotplug diffs. It is null when no configurable source existed, because
        /// GetCandidateSourceList never returns an empty dictionary.
        /// </summary>
        private Dictionary<string, SourceInfo> previousSourceList;
        /// <summary>
        /// True while the wizard is in PNP_SETUP or INITIAL_SETUP. While it is set, ordinary
        /// notifications only refresh previousSourceList and request nothing.
        /// </summary>
        private bool inSetupProcess = false;
        /// <summary>
        /// Cached feature flag. It stays null until the property first reads it successfully.
        /// </summary>
        private static bool? isForceAddSourceIconToHome = null;
        /// <summary>
        /// Set only when the wizard goes from PNP_SETUP to OFF. It is cleared on every later wizard
        /// event and when MBR setup reports "done".
        /// </summary>
        private bool afterOOBE = false;
        private static readonly string WIZARD_MODE_VCONF_KEY = "memory/wizard/wizard_mode";
        /// <summary>
        /// Last wizard mode seen. PROVIDER_RECOMMEND_SETUP makes manual-setup requests direct adds,
        /// and any device setup mode here triggers NotifyDeviceSetupDone once the wizard turns OFF.
        /// </summary>
        private string lastMbrSetupMode = "OFF";
        /// <summary>
        /// For each controllable HDMI type, the (detection state, setter) pair read last time. Its
        /// keys are fixed in InitDetectionState, and GetDetectionFailedSourceList compares new
        /// reads against these values.
        /// </summary>
        private Dictionary<SourceType, Tuple<string, string>> previousDetectionStateList;
        /// <summary>
        /// HDMI types whose detection ended without a detected device. NotifyDeviceSetupDone sends
        /// them as Movable requests, and a type is removed as soon as that source is offered for
        /// home.
        /// </summary>
        private List<SourceType> detectionFailedSourceList;

        public AddToHomeHandler(IAddToHome eventHandler)
        {
            FSLogger.DebugC("Create AddToHomeHandler");

            this.eventHandler = eventHandler;
            // Registers for wizard and MBR setup changes before the first snapshot is taken.
            InitializeSetup();

            //Get Initial Source List
            alm = new AppListManager();
            Dictionary<string, SourceInfo> srcList;
            // Passing null makes GetCandidateSourceList read the current sources from
            // SourceManager. Devices already present therefore count as known, and the first
            // hotplug diff reports only later changes.
            GetCandidateSourceList(null, out srcList);

            previousSourceList = srcList;
            // Must run before any notification uses previousDetectionStateList or
            // detectionFailedSourceList, which start out null.
            InitDetectionState();
        }

        ~AddToHomeHandler()
        {
            alm = null;
            // Undoes the two registrations made in InitializeSetup.
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.MBR_SETUP_MODE, (IConfigStrListener)this);
            Vconf.IgnoreKeyChanged(WIZARD_MODE_VCONF_KEY, OnWizardModeVconfCallBack);
        }

        /// <summary>
        /// Checks the branches in order: no candidates, explicit setup pass, then ordinary change
        /// when the wizard is idle. A null or empty fullSourceList means the current list is
        /// fetched from SourceManager.
        /// </summary>
        public void NotifySourceListChangedEvent(Dictionary<string, SourceInfo> fullSourceList,
                                                 SetupMode setup = SetupMode.None)
        {
            // 1. Get Candidate (USER CONFIGURABLE)
            Dictionary<string, SourceInfo> currentSourceList;
            GetCandidateSourceList(fullSourceList, out currentSourceList);

            if (currentSourceList == null || currentSourceList.Count() == 0)
            {
                FSLogger.InfoC("No SOURCE to Handle AddToHome!!!");
            }
            else if (setup != SetupMode.None)
            {
                AddSetupList(currentSourceList, setup);
                // After a setup pass, re-reads the stored HDMI detection states so that later
                // comparisons start from the post-setup values.
                UpdateDetectionStateList();
            }
            else if (!IsInSetupProcess())  // MBR Notify
            {
                // Collected before the manual and hotplug checks, because both can remove entries
                // again for sources that get offered for home.
                UpdateDetectionFailedList(currentSourceList);

                // Manual setup takes priority. The hotplug diff runs only when no added or
                // modified source produced a request.
                if (!AddManualSetupList(currentSourceList))
                {
                    // 2. AddHome (ADD ONLY)
                    List<string> addHomeCandidates;
                    GetDetectedList(previousSourceList, currentSourceList, out addHomeCandidates);
                    if (addHomeCandidates.Count > 0)
                    {
                        // Keeps auto-detected, non home-theater sources. For example, a newly
                        // detected PC on HDMI1 becomes Manual and a device of any other category
                        // becomes Movable. A source set manually is dropped here but is still
                        // removed from the failed list below.
                        Dictionary<string, AddToHomeMode> candidates =
                            addHomeCandidates.Where(item => currentSourceList[item].SettingMethod == SourceSettingMethod.AutoDetection && !(currentSourceList[item].SourceCategory == SourceCategory.HOME_THEATER))
                                             .ToDictionary(item => item,
                                            item => currentSourceList[item].SourceCategory == SourceCategory.PC
                                                ? AddToHomeMode.Manual
                                                : AddToHomeMode.Movable);
                        RequestAddToHome(candidates, AddToHomeManager.AddToHomeFrom.Hotplug);
                    }

                    // remove from detectionFailedSourceList that has been added on home
                    foreach (string id in addHomeCandidates)
                        RemoveFromDetectionFailedList(id);
                }
            }

            // Replaced even when nothing was requested or setup is running, so changes made during
            // setup are not reported later as hotplug.
            previousSourceList = currentSourceList;
        }

        /// <summary>
        /// Detected sources go to the category chosen by AddToHomeManager.CheckCategory. Entries
        /// aimed at the media category are gathered into one "|"-joined string and added with a
        /// single call at the end.
        /// </summary>
        private void AddSetupList(Dictionary<string, SourceInfo> currentSourceList, SetupMode setupMode)
        {
            FSLogger.DebugC("[%s1] Check Setup list", FSLogger.GetEnumName(setupMode));

            List<string> addHomeCur, notDetectedList;
            // A false result means there are neither detected nor undetected sources, so nothing
            // is added.
            if (!GetSourceListForSetup(currentSourceList, out addHomeCur, out notDetectedList))
            {
                FSLogger.DebugC("empty setup list");
                return;
            }

            FSLogger.DebugC("detected source count: %d1, not detected source count: %d2", addHomeCur.Count, notDetectedList.Count);

            // 3. Add to Device
            string addedIDsToMediaCategory = "";
            foreach (string item in addHomeCur)
            {
                SourceInfo sourceInfo;
                // Reads SourceInfo again from SourceManager by ID, not from currentSourceList.
                SourceManager.GetInstance().GetSourceInfo(item, out sourceInfo);
                if (sourceInfo == null)
                {
                    FSLogger.ErrorC("   No source info [%s1]", item);
                    continue;
                }

                string id = GenerateComponentID(sourceInfo.SourceType, item);
                if (String.IsNullOrEmpty(id))
                {
                    FSLogger.ErrorC("id is null [%s1]", item);
                    continue;
                }

                Component parent = null;
                int idx = -1;
                // CheckCategory returns the target parent through ref. When parent stays null, the
                // source is logged but not added anywhere.
                Singleton<AddToHomeManager>.GetInstance().CheckCategory(id, AddToHomeManager.AddType.Source,
                    ref parent, ref idx);
                FSLogger.ErrorC(parent?.ID);

                // Media-category IDs are deferred, so that detected and undetected sources reach
                // that category in one batch.
                if (parent?.ID == "d/media.category")
                    addedIDsToMediaCategory += id + "|";
                else
                    parent?.AddSourceBG(id, AddToHomeManager.AddToHomeFrom.Setup);

                FSLogger.InfoC("  addtohome source - [%s1][%s2]", id, parent?.ID);
            }

            // 2. Fill 'Not Detected' To Media Category  <- UX Requested
            if (setupMode == SetupMode.Initial && notDetectedList.Count > 0) //OOBE Source Setup
            {
                foreach (string item in notDetectedList)
                {
                    SourceInfo sourceInfo;
                    SourceManager.GetInstance().GetSourceInfo(item, out sourceInfo);
                    if (sourceInfo == null)
                    {
                        FSLogger.ErrorC("   No source info [%s1]", item);
                        continue;
                    }

                    string id = GenerateComponentID(sourceInfo.SourceType, item);
                    if (String.IsNullOrEmpty(id))
                    {
                        FSLogger.ErrorC("id is null [%s1]", item);
                        continue;
                    }

                    // Undetected sources are added during the initial pass only, and always to the
                    // media category, without checking the category.
                    addedIDsToMediaCategory += id + "|";
                    FSLogger.InfoC("  addtohome source - [%s1][%s2]", id, "d/media.category");
                }
            }

            // The string ends with "|". For example, two IDs a and b give "a|b|".
            if (!String.IsNullOrEmpty(addedIDsToMediaCategory))
            {
                Component mediaCategory = null;

                // Find sources(Media) category in section0
                List<Component> item = new List<Component>();
                // Takes the first component returned under "s/firstscreen" and scans its child
                // list for the media category. When the category is missing, the whole batch is
                // dropped.
                AppListManager.GetInstance().GetComponents("s/firstscreen", ref item, 1); //section0

                foreach (Component component in item[0].m_control.listComponent)
                {
                    if (component.ID == "d/media.category")
                    {
                        mediaCategory = component;
                        break;
                    }
                }

                if (mediaCategory == null)
                {
                    FSLogger.ErrorC("Can not find media category. notDetectedList count: %d1", notDetectedList.Count);
                    return;
                }

                FSLogger.ErrorC(mediaCategory?.ID);

                mediaCategory?.AddSourceBG(addedIDsToMediaCategory, AddToHomeManager.AddToHomeFrom.Setup);
                FSLogger.InfoC("  AddSourceBG to Meida - [%s1]", addedIDsToMediaCategory);
            }
        }

        /// <summary>
        /// Returns true only when a manual-setup request was actually sent, which tells the caller
        /// to skip the hotplug diff.
        /// </summary>
        private bool AddManualSetupList(Dictionary<string, SourceInfo> currentSourceList)
        {
            Dictionary<string, AddToHomeMode> addHomeCur;
            if (MakeManualSetupList(currentSourceList, out addHomeCur) == false || addHomeCur == null ||
                addHomeCur.Count == 0)
                return false;

            // Under provider-recommended setup the request is flagged as a direct add.
            bool directAdd = lastMbrSetupMode == "PROVIDER_RECOMMEND_SETUP";
            RequestAddToHome(addHomeCur, AddToHomeManager.AddToHomeFrom.ManualSetup, directAdd);

            return true;
        }

        /// <summary>
        /// Keeps only the entries that IsConfigurableSource accepts. It yields null instead of an
        /// empty dictionary, which callers test for.
        /// </summary>
        private void GetCandidateSourceList(
            Dictionary<string, SourceInfo> fullSourceList,
            out Dictionary<string, SourceInfo> candidateList)
        // Candidate source list => target source - except DTV, except NO-MBR, except dLnA
        {
            candidateList = new Dictionary<string, SourceInfo>();

            if (fullSourceList == null || fullSourceList.Count == 0)
                SourceManager.GetInstance().GetCurrentSourceInfoList(out fullSourceList);

            List<string> keys = fullSourceList.Keys.ToList();
            foreach (string item in keys)
            {
                if (IsConfigurableSource(fullSourceList[item].SourceType))
                {
                    candidateList.Add(item, fullSourceList[item]);
                    SourceManager.PrintSourceInfo(fullSourceList[item]);
                }
            }

            if (candidateList.Count() == 0)
                candidateList = null;
        }

        /// <summary>
        /// Returns the detected, non home-theater source IDs and the undetectable or undetected
        /// ones. The result is true when either list has entries.
        /// </summary>
        private bool GetSourceListForSetup(Dictionary<string, SourceInfo> fullSourceList,
                                           out List<string> addToHomeSourceListForSetup,
                                           out List<string> notDetectedList)
        {
            FSLogger.DebugC("GetAddToHomeSetupSourceList");

            addToHomeSourceListForSetup = new List<string>();
            // The predicate ignores the entry itself, so either all sources are kept (MBR
            // supported or the force flag set) or none are.
            Dictionary<string, SourceInfo> detectableSourceList =
                fullSourceList?.Where(kvp =>
                    {
                        return Mbr.IsSupported() || IsForceAddSourceIconToHome;
                    })
                    .ToDictionary(kvp => kvp.Key, kvp => kvp.Value) ?? new Dictionary<string, SourceInfo>();
            if (detectableSourceList.Count > 0)
                GetDetectedList(null, detectableSourceList, out addToHomeSourceListForSetup);
            else
                FSLogger.Error("detectableSourceList empty");

            // Taken before the home-theater filter below, so a home-theater source that
            // GetDetectedList returned appears in neither list. AV and COMP sources always end up
            // here, because GetDetectedList skips them.
            notDetectedList = detectableSourceList.Keys.Except(addToHomeSourceListForSetup).ToList();
            addToHomeSourceListForSetup = addToHomeSourceListForSetup.Where(item =>
                    detectableSourceList[item].SourceCategory != SourceCategory.HOME_THEATER)
                .ToList();

            foreach (KeyValuePair<string, SourceInfo> item in detectableSourceList)
                FSLogger.Error("detectable:: " + item.Key + ", " + item.Value.EditName);

            foreach (string item in notDetectedList)
                FSLogger.Error("notDetectedList:: " + item);

            foreach (string item in addToHomeSourceListForSetup)
                FSLogger.Error("addtohome:: " + item);

            return notDetectedList.Count > 0 || addToHomeSourceListForSetup.Count > 0;
        }

        /// <summary>
        /// Builds requests from added or modified HDMI, AV and COMP IDs that have a detected name.
        /// A source is accepted only if it is a live-TV cable box, IsFullyChanged is true and it
        /// was not set by auto detection. Manual gives Manual mode, any other method gives Instant.
        /// </summary>
        private bool MakeManualSetupList(Dictionary<string, SourceInfo> sourceList,
                                         out Dictionary<string, AddToHomeMode> addToHomeSourceList)
        {
            FSLogger.InfoC("MakeManualSetupList");
            List<string> sourceIDList;
            GetAddedAndModifiedSourceIDList(sourceList, out sourceIDList);

            if (sourceIDList.Count() == 0)
            {
                addToHomeSourceList = null;
                return false;
            }

            addToHomeSourceList = new Dictionary<string, AddToHomeMode>();

            foreach (string item in sourceIDList)
            {
                // Sources with no detected name are skipped entirely, including the failed-list
                // cleanup at the end of the loop.
                if (!string.IsNullOrEmpty(sourceList[item].DetectedName))
                {
                    if (SourceManager.GetInstance().IsLiveTVCableBox(sourceList[item]) && IsFullyChanged(item, sourceList[item]) &&
                        !addToHomeSourceList.ContainsKey(item))
                    {
                        if (sourceList[item].SettingMethod == SourceSettingMethod.AutoDetection)
                        {
                            FSLogger.InfoC("%s1 is detected by auto detection. Skip to manual add", item);
                            continue;
                        }

                        addToHomeSourceList.Add(item,
                            sourceList[item].SettingMethod == SourceSettingMethod.Manual
                                ? AddToHomeMode.Manual
                                : AddToHomeMode.Instant);
                    }
                    else
                        FSLogger.ErrorC("Cannot AddToHome - CUR:[%s1]", FSLogger.GetEnumName(sourceList[item].SourceType));

                    // Runs for every source that has a detected name, whether or not a request was
                    // made for it.
                    RemoveFromDetectionFailedList(sourceList[item].SourceType);
                }
            }

            if (addToHomeSourceList.Count() == 0)
            {
                addToHomeSourceList = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// A source missing from the previous snapshot counts as fully changed. Otherwise all five
        /// field conditions must hold. Failing that, the source still counts if any value in the
        /// MBR changed list equals its ID. For example, a change of detected name alone fails the
        /// first test and then depends on that list.
        /// </summary>
        private bool IsFullyChanged(string sourceID, SourceInfo current)
        {
            bool fullyChanged = true;
            SourceInfo pre;
            if (previousSourceList != null && previousSourceList.TryGetValue(sourceID, out pre))
            {
                fullyChanged = pre.DetectedName != current.DetectedName &&
                               pre.EditName != current.EditName &&
                               pre.SettingMethod != current.SettingMethod &&
                               current.SettingMethod == SourceSettingMethod.Manual && pre.SourceCategory != current.SourceCategory;

                //Changing Detected Name is the case of CategoryA <=> CategoryB
                if (fullyChanged == false)
                {
                    FSLogger.DebugC("Is not fully changed, but exists in MbrChangedList!");

                    Dictionary<string, string> mbrChangedList;
                    SourceManager.GetInstance().GetMbrChangedList(out mbrChangedList);
                    fullyChanged = mbrChangedList.Any(kvp => kvp.Value == sourceID);
                }
            }

            FSLogger.ErrorC("[%s1] is fully changed ---> %s2", sourceID, fullyChanged ? "T" : "F");
            return fullyChanged;
        }


        /// <summary>
        /// Returns null when the conversion throws, and callers skip such sources.
        /// </summary>
        public static string GenerateComponentID(SourceType sourceType, string sourceID)
        {
            try
            {
                return Component.ComponentID(SourceIDConverter.SourceClassID(sourceType), sourceID);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Only IDs that start with HDMI, AV or COMP and exist in sourceList are kept. Added
        /// entries come first, then modified ones, and an ID may appear twice.
        /// </summary>
        private void GetAddedAndModifiedSourceIDList(Dictionary<string, SourceInfo> sourceList, out List<string> sourceIDList)
        {
            sourceIDList = new List<string>();

            List<string> addedList;
            SourceManager.GetInstance().GetAddedList(out addedList);
            foreach (string item in addedList.Where(id => id.StartsWith("HDMI") || id.StartsWith("AV") || id.StartsWith("COMP")))
            {
                if (sourceList.ContainsKey(item))
                {
                    sourceIDList.Add(item);
                    FSLogger.ErrorC("Added - Candidates : [%s1]", item);
                    SourceManager.PrintSourceInfo(sourceList[item]);
                }
                else
                    FSLogger.ErrorC("Non-exist [%s1]", item);
            }

            List<string> modifiedList;
            SourceManager.GetInstance().GetModifiedList(out modifiedList);
            foreach (string item in modifiedList.Where(id => id.StartsWith("HDMI") || id.StartsWith("AV") || id.StartsWith("COMP")))
            {
                if (sourceList.ContainsKey(item))
                {
                    sourceIDList.Add(item);
                    FSLogger.ErrorC("Modified - Candidates : [%s1]", item);
                    SourceManager.PrintSourceInfo(sourceList[item]);
                }
                else
                    FSLogger.ErrorC("Non-exist [%s1]", item);
            }
        }

        /// <summary>
        /// Reports a source when any one of three things is true. Its detected name is new because
        /// it is absent from the baseline or there is no baseline. Its detected name changed to a
        /// non-empty value. Or it is a PC whose setting method changed. Home-theater and invalid
        /// categories are excluded.
        /// </summary>
        private void GetDetectedList(
            Dictionary<string, SourceInfo> preSourceList,
            Dictionary<string, SourceInfo> postSourceList, out List<string> detectedList)
        {
            detectedList = new List<string>();

            if (postSourceList == null)
            {
                FSLogger.ErrorC("postSourceList is null!!!");
                return;
            }

            FSLogger.ErrorC("GetAddToHomeSourceList");
            foreach (KeyValuePair<string, SourceInfo> item in postSourceList)
            {
                // Only valid HDMI, USB-C and DisplayPort sources are examined.
                if (!IsAutoDetectionSupportSource(item.Value.SourceType) && item.Value.SourceType != SourceType.USB_C &&
                    item.Value.SourceType != SourceType.DISPLAYPORT)
                    continue;

                bool hasNewDetectedName = (preSourceList == null || !preSourceList.ContainsKey(item.Key)) &&
                                          item.Value.DetectedName != null &&
                                          item.Value.DetectedName.Length > 0;
                if (hasNewDetectedName)
                    FSLogger.ErrorC("hasNewDetectedName : [%s1]", item.Value.DetectedName);

                bool hasModifiedDetectedName = (preSourceList != null && preSourceList.ContainsKey(item.Key)) &&
                                               item.Value.DetectedName != null &&
                                               item.Value.DetectedName.Length > 0 &&
                                               item.Value.DetectedName != preSourceList[item.Key].DetectedName;
                if (hasModifiedDetectedName)
                    FSLogger.ErrorC("hasModifiedDetectedName : [%s1] -> [%s2]", preSourceList[item.Key].DetectedName,
                        item.Value.DetectedName);

                bool hasSettingMethodChangedDevice = (preSourceList != null && preSourceList.ContainsKey(item.Key)) &&
                                                    item.Value.DetectedName == "PC" &&
                                                    item.Value.SettingMethod != preSourceList[item.Key].SettingMethod;
                if (hasSettingMethodChangedDevice)
                    FSLogger.ErrorC("hasSettingMethodChangedDevice : [%s1] - [%s2] -> [%s3]",
                        item.Value.DetectedName,
                        FSLogger.GetEnumName(preSourceList[item.Key].SettingMethod),
                        FSLogger.GetEnumName(item.Value.SettingMethod));

                //Filter - Setting MBR, except mode
                if (hasNewDetectedName || hasModifiedDetectedName || hasSettingMethodChangedDevice)
                {
                    // The category comes from SourceManager for the current info, not from the
                    // SourceCategory property.
                    SourceCategory sourceCategory = SourceManager.GetInstance().SourceCategory(item.Value);

                    if (sourceCategory == SourceCategory.HOME_THEATER ||
                        sourceCategory == SourceCategory.Invalid)
                        continue;

                    detectedList.Add(item.Key);
                    FSLogger.ErrorC("Detected : %s1 (%s2, %s3)",
                        item.Key, item.Value.DetectedName, FSLogger.GetEnumName(sourceCategory));
                }
            }
        }

        /// <summary>
        /// A null or empty list is only logged. Otherwise the list, origin and directAdd flag are
        /// wrapped in one event object for the handler.
        /// </summary>
        private void RequestAddToHome(Dictionary<string, AddToHomeMode> sourceList,
                                      AddToHomeManager.AddToHomeFrom from,
                                      bool directAdd = false)
        {
            FSLogger.InfoC("RequestAddToHome");

            if (sourceList == null || sourceList.Count() == 0)
                FSLogger.ErrorC("Empty SourceList for AddToHome");
            else
                eventHandler.OnAddToHome(new FSEventManager.Object(this, sourceList, from, directAdd));
        }

        private static bool IsAutoDetectionSupportSource(SourceType sourceType)
        {
            // Auto detection is treated as available exactly for the HDMI types SourceManager
            // reports as valid.
            if (SourceManager.GetInstance().IsValidHdmiSource(sourceType))
                return true;

            return false;
        }

        private static bool IsConfigurableSource(SourceType sourceType)
        {
            if (IsAutoDetectionSupportSource(sourceType) ||
                sourceType == SourceType.USB_C ||
                sourceType == SourceType.DISPLAYPORT ||
                sourceType == SourceType.AV1 ||
                sourceType == SourceType.AV2 ||
                sourceType == SourceType.AV3 ||
                sourceType == SourceType.COMP1 ||
                sourceType == SourceType.COMP2 ||
                sourceType == SourceType.COMP3)
                return true;

            return false;
        }

        /// <summary>
        /// Reads the custom system-info boolean once and caches it. On an exception it returns true
        /// without caching, so the next access tries the read again.
        /// </summary>
        public static bool IsForceAddSourceIconToHome
        {
            get
            {
                if (isForceAddSourceIconToHome == null)
                {
                    try
                    {
                        bool isForceAddSourceIconToHomeBoolean = system_info.GetCustomBoolean(
                            "com.quavilor/featureconf/eden.force_add_source_icon_to_home");
                        FSLogger.DebugC("[eden.force_add_source_icon_to_home|%s1]",
                            (isForceAddSourceIconToHomeBoolean ? "T" : "F"));
                        isForceAddSourceIconToHome = isForceAddSourceIconToHomeBoolean;
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[IsForceAddSourceIconToHome] - %s1", e.Message);
                        return true;
                    }
                }

                return isForceAddSourceIconToHome.Value;
            }
        }

        private void InitializeSetup()
        {
            // Reads the wizard mode first, so inSetupProcess and lastMbrSetupMode are correct
            // before any callback arrives.
            CheckInSetupProcessMode();
            Vconf.NotifyKeyChanged(WIZARD_MODE_VCONF_KEY, OnWizardModeVconfCallBack);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.MBR_SETUP_MODE,
                (IConfigStrListener)this);
        }

        /// <summary>
        /// Allocates both detection collections, then records states for HDMI ports 1 to
        /// AUTO_DETECT_CONTROLLABLE_HDMI_CNT. For example, a count of 3 checks HDMI1 to HDMI3 and
        /// keeps those that are valid and readable. A count of zero or less leaves both collections
        /// empty.
        /// </summary>
        private void InitDetectionState()
        {
            previousDetectionStateList = new Dictionary<SourceType, Tuple<string, string>>();
            detectionFailedSourceList = new List<SourceType>();

            int detectableCount;
            FSConfigAdapter.GetInstance()
                .GetConfigInt(FSConfigAdapter.IntKey.AUTO_DETECT_CONTROLLABLE_HDMI_CNT, out detectableCount);
            if (detectableCount <= 0)
                return;

            for (int i = 1; i <= detectableCount; i++)
            {
                SourceType type = SourceTypeConverter.GetHdmiSourceType(i);
                if (!SourceManager.GetInstance().IsValidHdmiSource(type))
                    continue;

                Tuple<string, string> detection_state_and_setter;
                if (SourceManager.GetInstance()
                    .GetHdmiDetectionStateAndSetter(type, out detection_state_and_setter))
                {
                    FSLogger.ErrorC("Add %s1 (%s2,%s3)", FSLogger.GetEnumName(type), detection_state_and_setter.Item1,
                        detection_state_and_setter.Item2);

                    previousDetectionStateList.Add(type, detection_state_and_setter);
                }
            }
        }
    }
}
