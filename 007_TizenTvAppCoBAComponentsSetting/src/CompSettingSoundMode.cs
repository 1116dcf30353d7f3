/*
 * Builds and drives the sound mode list of a TV settings screen, keeping it in step with the
 * active audio output route and the current sound mode. GenerateData fills soundModeItem from
 * either the external-speaker mode list or the built-in modes that pass an Avocd check, and
 * GenerateElements snapshots that into copySoundModeItem and Elements. Selection handlers use only
 * the snapshot. Speaker, config, Avocd, vconf and external-speaker events all funnel into
 * UpdateAllElements, which debounces them through a timer and rebuilds off the calling thread
 * under autoLock. Enable state comes from a shared enable checker and gates selection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.Config;
using Tizen.TV.Connectivity.ExternalSpeaker;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    using Element = Tizen.TV.Service.CoBA.BPI.Element;

    /// <summary>
    /// Handlers are registered in Run when there is no cache, or in UpdateByOnShow when there is,
    /// and removed in OnExit.
    /// </summary>
    public class    CompSettingSoundMode : CompSettingAcceleratorBase, IConfigStrListener, IConfigIntListener, ITimer, IEnableListener, ITvsSignalListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.soundmode";

        /// <summary>
        /// Returned by GetSoundModeIndex when no snapshot element matches, so OnSelected can bail
        /// out before indexing copySoundModeItem.
        /// </summary>
        private const int INVALID_INDEX = -1;

        /// <summary>
        /// The numeric values are cast straight to and from the Avocd and SSCBridgeAPI mode types,
        /// so each member's number must match the value those APIs use. The declaration order does
        /// not matter.
        /// </summary>
        private enum SoundMode
        {
            Standard = 1,
            Music = 2,
            Movie = 3,
            ClearVoice = 4,
            Optimize = 16,
            Adative = 18,
            Amplify = 5,
            Game = 13,
            SoundbarStandard = 100,
            SoundbarDtsVirtualX = 110,
            SoundbarMusic = 101,
            SoundbarSpeech = 102,
            SoundbarSport = 103,
            SoundbarMovie = 104,
            SoundbarNight = 105,
            SoundbarSurround = 106,
            SoundbarSmart = 107,
            SoundbarGame = 108,
            SoundbarAdaptive = 109,
            SoundbarBassBoost = 111,
            SoundbarAdaptivePlus = 112,
        }

        /// <summary>
        /// One row of the mode list: the mode value, the UI element built for it, and whether it
        /// was built for the external-speaker route.
        /// </summary>
        private struct SoundModeItem
        {
            public SoundMode soundMode;
            public Element element;
            /// <summary>
            /// ToggleSoundMode compares this against the live speaker route to detect a list built
            /// for the other route.
            /// </summary>
            public bool flagSoundBarMode;
        }

        /// <summary>
        /// Working list filled by GenerateData, keyed 0..n-1 in insertion order. Those contiguous
        /// keys let GenerateElements index it like an array.
        /// </summary>
        private Dictionary<int, SoundModeItem> soundModeItem = new Dictionary<int, SoundModeItem>();
        /// <summary>
        /// Snapshot of soundModeItem taken by GenerateElements. Selection, lookup and message box
        /// callbacks read this one, so a rebuild of soundModeItem in progress does not disturb
        /// them.
        /// </summary>
        private Dictionary<int, SoundModeItem> copySoundModeItem = new Dictionary<int, SoundModeItem>();
        /// <summary>
        /// Position in copySoundModeItem and Elements of the active mode. It is reset to 0 on every
        /// rebuild, so 0 is used when the current mode is not in the list.
        /// </summary>
        private int currentIndex = 0;

        private CSTimer updateTimer = null;
        /// <summary>
        /// True while the debounce window opened by UpdateAllElements is running. OnTimer clears
        /// it.
        /// </summary>
        private bool timerInProgress = false;
        /// <summary>
        /// Set when another refresh arrives inside the debounce window, so OnTimer runs one more
        /// rebuild at the end of it.
        /// </summary>
        private bool updateRequested = false;
        /// <summary>
        /// Delay passed to GetTimer. Every event arriving inside it restarts the timer.
        /// </summary>
        private static readonly uint TIMER_UPDATE_DELAY = 800;
        /// <summary>
        /// Audio output route. It stays None until Run or UpdateByOnShow reads it, and
        /// OnSpeakerChanged updates it. SoundModeCommon.FlagExternalSpeaker on this value picks
        /// between the soundbar and built-in paths everywhere.
        /// </summary>
        private SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.None;
        /// <summary>
        /// Result of UpdateEnableStatus. OnSelected passes it to ShowDisableInfomation to refuse
        /// changes while the menu is disabled.
        /// </summary>
        private bool flagEnable = true;

        /// <summary>
        /// Which modes belong to the built-in list and which to the external-speaker list. The
        /// built-in set depends on a device config value read in InitializeSoundTypeData.
        /// </summary>
        private Dictionary<SoundMode, SoundType> soundTypeData = new Dictionary<SoundMode, SoundType>();
        /// <summary>
        /// Maps every SoundMode member to its UI type, for building elements and for matching
        /// element IDs back to modes.
        /// </summary>
        private Dictionary<SoundMode, ResourceSoundMode.UIType> soundUiData = new Dictionary<SoundMode, ResourceSoundMode.UIType>();

        private enum SoundType
        {
            Normal,
            Soundbar,
        }

        /// <summary>
        /// Both lookup tables are filled before any generation, because GenerateData and
        /// ElementBySoundMode read them. With a cache, the list is left to the first
        /// UpdateAllElements rebuild.
        /// </summary>
        public CompSettingSoundMode(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            using (new CheckTime("CompSettingSoundMode Constructor"))
            {
                FSLogger.InfoC("speakerSelection: %s1", s1: FSLogger.GetEnumName(speakerSelection));
                InitializeSoundTypeData();
                InitializeSoundUiData();
                // Here speakerSelection is still None, so the first list is built for the route
                // FlagExternalSpeaker reports for None.
                if (!useCache)
                {
                    GenerateData();
                    GenerateElements();
                }
            }
        }

        /// <summary>
        /// On a cached show, handlers are registered without forcing an enable refresh and the
        /// route is read before the refresh. The refresh then uses the real route.
        /// </summary>
        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");
            if (useCache)
            {
                RegisterUpdateHandler(false);
                Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            }
            // Goes through the same standby, visibility and debounce checks as event-driven
            // refreshes.
            UpdateAllElements();
            base.UpdateByOnShow();
        }

        ~CompSettingSoundMode()
        {
            FSLogger.DebugC("Destructor");
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingSoundMode(parent, instanceId);
        }

        /// <summary>
        /// Creates the debounce timer, registers handlers when not cached, and then marks the
        /// current element from whatever list already exists.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            try
            {
                // If this throws, updateTimer stays null and UpdateAllElements rebuilds
                // immediately on every event, with no debouncing.
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
                updateTimer.SetHandler(this);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't create timer %s1", s1: e.Message);
            }
            // The route is read after registering, so a speaker change that arrives in between
            // still reaches OnSpeakerChanged.
            if (!useCache)
            {
                RegisterUpdateHandler(true);
                Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            }
            lock (autoLock)
            {
                UpdateElements();
            }
        }

        /// <summary>
        /// Handlers are removed only when useCache is false at this moment. UpdateAllElementsAsync
        /// clears useCache after its first rebuild.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            FSLogger.DebugC("OnExit");
            if (!useCache)
            {
                UnregisterUpdateHandler();
            }
        }

        /// <summary>
        /// Keeps the last focus when the caller app ID equals the one literal checked below.
        /// Otherwise the decision is left to CheckMenuReturnType with "equalizer".
        /// </summary>
        public override bool WantToMaintainLastFocus()
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.DebugC("CallerAppId: %s1", s1: callerAppId);
            if (callerAppId == "org.tizen.ug-load")
            {
                return true;
            }
            return CheckMenuReturnType("equalizer");
        }

        public override string VoiceSelectCommandSid()
        {
            return "SID_SOUND_MODE";
        }

        /// <summary>
        /// The enable state of menu items can depend on the focused mode, so it is rechecked on
        /// every focus change.
        /// </summary>
        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
            UpdateMenuEnable();
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
        }

        /// <summary>
        /// Applies the mode whose element was chosen, matching by UI type name rather than by list
        /// position.
        /// </summary>
        public override void OnSelected(Element element)
        {
            lock (autoLock)
            {
                base.OnSelected(element);
                SoundMode curSoundMode = CurrentSoundMode();
                bool isGame = curSoundMode == SoundMode.Game;
                // The Game flag is passed along so ShowDisableInfomation can treat Game specially.
                // When it returns true, nothing is changed.
                if (SoundModeCommon.ShowDisableInfomation(flagEnable, isGame))
                {
                    return;
                }

                // While the list is still cached and not yet rebuilt, the snapshot may not match
                // the device, so selection does nothing.
                if (useCache)
                {
                    return;
                }

                // The UI type name is taken from the element ID and parsed case-insensitively into
                // ResourceSoundMode.UIType. For example, an ID whose parsed part is "game" becomes
                // UIType.GAME.
                string selText = CompSettingCommon.ParseElementID(element.ElementID);
                ResourceSoundMode.UIType targetType;
                if (Enum.TryParse(selText, true, out targetType))
                {
                    int targetIndex = GetSoundModeIndex(targetType);
                    // A parsed type with no matching snapshot entry means the element belongs to
                    // an older list, so nothing is set.
                    if (targetIndex == INVALID_INDEX)
                    {
                        FSLogger.ErrorC("targetIndex is invalid");
                        return;
                    }
                    ToggleSoundMode(targetIndex);
                }
                else
                {
                    FSLogger.ErrorC($"Failed to parse element id: {element?.ElementID}, targetType: {selText}");
                }
            }
        }

        /// <summary>
        /// Linear search of the snapshot for the first entry whose element ID parses to the same
        /// name as uiType.
        /// </summary>
        private int GetSoundModeIndex(ResourceSoundMode.UIType uiType)
        {
            int? index;
            lock (autoLock)
            {
                // Casting keys to int? makes FirstOrDefault return null on no match instead of 0,
                // which is a real index.
                index = copySoundModeItem
                    .Where(p => CompSettingCommon.ParseElementID(p.Value.element.ElementID) == uiType.ToString())
                    .Select(p => (int?)p.Key)
                    .FirstOrDefault();

                if (index == null)
                {
                    FSLogger.DebugC("Fail to find data");
                    return INVALID_INDEX;
                }
                FSLogger.DebugC($"index: {index}");
            }
            return index.Value;
        }

        private void UpdateMenuEnable()
        {
            // Runs on a parallel task and checks every SoundModeMenuItem of the current element.
            // The UI refresh is posted through FSEventManager only if at least one item changed.
            FSParallelThread.Task((object o) =>
            {
                bool changed = false;
                if (CurrentElement?.Menu != null)
                {
                    foreach (MenuItem item in CurrentElement.Menu)
                    {
                        if (item is SoundModeMenuItem soundModeMenuItem)
                        {
                            changed |= soundModeMenuItem.UpdateEnable();
                        }
                    }
                }
                if (changed)
                {
                    FSLogger.DebugC("Changd UpdateItem");
                    FSEventManager.Send((FSEventManager.Object oo) =>
                    {
                        UpdateItem();
                    });
                }
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// Builds the accelerator tag from the enum name, for example "SM_Game". A device value
        /// outside the enum gives its digits instead.
        /// </summary>
        public override string AcceleratorInfo()
        {
            return "SM_" + CurrentSoundMode().ToString();
        }

        /// <summary>
        /// Every registration here has a matching removal in UnregisterUpdateHandler, and the two
        /// must stay paired. With force set, the enable state is also recomputed right away.
        /// </summary>
        private void RegisterUpdateHandler(bool force = true)
        {
            FSLogger.DebugC("RegisterUpdateHandler");

            // USB microphone on and off signals only affect enable state; see OnTvsSignalReceived.
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.AND_TVSIN_PRIVATE_SUPER_EVENT_USB_MIC_ON, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.AND_TVSIN_PRIVATE_SUPER_EVENT_USB_MIC_OFF, this);

            Audio.speakerChanged += OnSpeakerChanged;
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            Avocd.AiAudioSceneBased += OnAvocAudioSceneChanged;

            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.AvocSoundModeOption, (IConfigIntListener)this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.AvocSoundModeEnable, (IConfigIntListener)this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.AvocPictureMode, (IConfigStrListener)this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.AvocSoundMode, (IConfigStrListener)this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.AvocEnergyRegulationOn, (IConfigIntListener)this);

            // Both menu IDs are watched because UpdateEnableStatus reads one or the other
            // depending on the route.
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.SOUND_MODE_MENU_ID, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID, this);

            Vconf.NotifyKeyChanged("db/aisound-app/ava_onoff_flag", VconfCallBack, nint.Zero);
            Avocd.SoundModeChanged += OnAvocSoundModeChanged;

            SSCBridgeAPI.SoundmodeChanged += OnExternalSoundModeChanged;

            if (force)
            {
                UpdateEnable();
            }
        }

        /// <summary>
        /// Mirror of RegisterUpdateHandler. Any handler added there must be removed here, or events
        /// keep reaching this instance after exit.
        /// </summary>
        private void UnregisterUpdateHandler()
        {
            FSLogger.DebugC("UnregisterUpdateHandler");

            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.AND_TVSIN_PRIVATE_SUPER_EVENT_USB_MIC_ON, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.AND_TVSIN_PRIVATE_SUPER_EVENT_USB_MIC_OFF, this);

            Audio.speakerChanged -= OnSpeakerChanged;
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            Avocd.AiAudioSceneBased -= OnAvocAudioSceneChanged;

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.AvocSoundModeOption, (IConfigIntListener)this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.AvocSoundModeEnable, (IConfigIntListener)this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.AvocEnergyRegulationOn, (IConfigIntListener)this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.AvocPictureMode, (IConfigStrListener)this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.AvocSoundMode, (IConfigStrListener)this);

            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.SOUND_MODE_MENU_ID, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID, this);

            Vconf.IgnoreKeyChanged("db/aisound-app/ava_onoff_flag", VconfCallBack);
            Avocd.SoundModeChanged -= OnAvocSoundModeChanged;

            SSCBridgeAPI.SoundmodeChanged -= OnExternalSoundModeChanged;
        }

        /// <summary>
        /// Native vconf callback. The key name is read from the node only for logging, and any
        /// change triggers a full refresh. Exceptions are caught so they do not leave the callback.
        /// </summary>
        private void VconfCallBack(nint node, nint userData)
        {
            try
            {
                VconfKeyNode keyNode = global::System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
                string name = global::System.Runtime.InteropServices.Marshal.PtrToStringAnsi(keyNode.keyname);
                FSLogger.InfoC($"keyNode name: {name}");
                UpdateAllElements();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// The route must be stored before refreshing, because GenerateData and CurrentSoundMode
        /// choose their path from it.
        /// </summary>
        private void OnSpeakerChanged(object sender, SpeakerSelectionChangeEvent e)
        {
            FSLogger.DebugC("CompSettingSoundMode OnSpeakerChanged");
            speakerSelection = e.Route;
            UpdateAllElements();
        }

        private void OnAvocAudioSceneChanged(object sender, AvocAiAudioSceneBasedEventArgs e)
        {
            FSLogger.DebugC($"CompSettingSoundMode OnAvocAudioSceneChanged: {e?.Option ?? -1}");
            UpdateAllElements();
        }

        /// <summary>
        /// Every registered int key leads to a full rebuild. The changed value is only logged.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC($"CompSettingSoundMode OnCommonConfigChanged key : {FSLogger.GetEnumName(key)} /changedValue: {changedValue}");
            UpdateAllElements();
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC($"CompSettingSoundMode OnCommonConfigChanged key : {FSLogger.GetEnumName(key)} /changedValue: {changedValue}");
            UpdateAllElements();
        }

        private void OnAvocSoundModeChanged(object sender, AvocSoundModeChangedEventArgs e)
        {
            FSLogger.DebugC("CompSettingSoundMode OnAvocSoundModeChanged");
            UpdateAllElements();
        }

        private void OnExternalSoundModeChanged(object sender, SoundmodeEventArgs e)
        {
            FSLogger.DebugC("CompSettingSoundMode OnExternalSoundModeChanged");
            UpdateAllElements();
        }

        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.DebugC("CompSettingSoundMode OnAvocPictureModeChanged");
            UpdateAllElements();
        }

        /// <summary>
        /// Single entry point for event-driven rebuilds. For example, with the timer available and
        /// three events in quick succession: the first rebuilds at once and opens the window, the
        /// next two only restart the timer and set updateRequested, and OnTimer rebuilds once more
        /// when the window closes.
        /// </summary>
        private void UpdateAllElements()
        {
            FSLogger.DebugC("UpdateAllElements");
            // Rebuilds are skipped in standby, and when the quick setting panel is not shown. The
            // next show triggers a refresh through UpdateByOnShow.
            if (IsStandByMode())
            {
                FSLogger.DebugC("Skip update stand by powerstate");
                return;
            }
            if (!CompSettingCommon.QuickSettingShowState())
            {
                return;
            }
            FSLogger.DebugC($"timerInProgress:{(timerInProgress ? "T" : "F")}");
            // Without a timer there is no debounce window, so refresh at once.
            if (updateTimer == null)
            {
                lock (autoLock)
                {
                    UpdateAllElementsAsync();
                }
                return;
            }
            if (timerInProgress)
            {
                // 최신 update만 처리하므로 timer만 갱신
                updateRequested = true;
                updateTimer.Stop(true);
                updateTimer.Start();
                return;
            }

            // The timer is started before the rebuild, so events raised by the rebuild itself fall
            // into the debounce window.
            updateTimer.Start();
            timerInProgress = true;

            lock (autoLock)
            {
                UpdateAllElementsAsync();
            }
        }

        /// <summary>
        /// async void, so callers cannot await it. Holding the lock around the call only covers
        /// starting the task. The rebuild runs on a pool thread and takes autoLock itself.
        /// </summary>
        private async void UpdateAllElementsAsync()
        {
            await Task.Run(() =>
            {
                lock (autoLock)
                {
                    GenerateData();
                    GenerateElements();
                    UpdateEnable();
                }
            });
            // Cleared only after the first finished rebuild. From then on, OnSelected works and
            // OnExit unregisters handlers.
            useCache = false;
        }

        /// <summary>
        /// Refreshes the AI sound status first, then rebuilds soundModeItem from scratch for the
        /// current route.
        /// </summary>
        private void GenerateData()
        {
            FSLogger.DebugC("GenerateData entered");
            SoundModeCommon.UpdateAiSoundStatus();

            lock (autoLock)
            {
                currentIndex = 0;
                soundModeItem.Clear();
                int cnt = 0;

                // The external-speaker route lists the modes the speaker reports. Otherwise, the
                // built-in modes that pass the Avocd check are listed.
                if (SoundModeCommon.FlagExternalSpeaker(speakerSelection))
                {
                    cnt = GenerateSoundBarElements();
                }
                else
                {
                    cnt = GenerateSoundNormalElements();
                }

                // Guarantees at least one item, so GenerateElements can always read
                // Elements[currentIndex]. When the list is empty, cnt is 0 here, so Standard gets
                // key 0.
                if (soundModeItem.Count == 0)
                {
                    // add Standard item as default
                    SoundModeItem item = new SoundModeItem();
                    item.soundMode = SoundMode.Standard;
                    item.element = ElementBySoundMode(SoundMode.Standard);
                    item.flagSoundBarMode = false;
                    soundModeItem.Add(cnt++, item);
                }
            }
        }

        /// <summary>
        /// Publishes soundModeItem as the snapshot and the Elements array, and points currentIndex
        /// at the element of the current device mode.
        /// </summary>
        private void GenerateElements()
        {
            lock (autoLock)
            {
                FSLogger.DebugC("GenerateElements soundModeData count: %d1", soundModeItem?.Count ?? -1);
                copySoundModeItem.Clear();
                // A new dictionary is assigned rather than the old one refilled. Code still
                // holding the previous snapshot instance keeps a consistent view.
                copySoundModeItem = new Dictionary<int, SoundModeItem>(soundModeItem);

                SoundMode curSoundMode = CurrentSoundMode();
                // The loop reads keys 0..Count-1, which works only because the generators add
                // items with consecutive keys from 0.
                Elements = new Element[copySoundModeItem.Count];
                for (int i = 0; i < copySoundModeItem.Count; ++i)
                {
                    Elements[i] = copySoundModeItem[i].element;
                    // Modes are unique in the list, so at most one index matches. With no match,
                    // currentIndex keeps the 0 set by GenerateData.
                    if (curSoundMode == copySoundModeItem[i].soundMode)
                    {
                        currentIndex = i;
                    }
                }

                FSLogger.DebugC($"currentIndex: {currentIndex}");
                CurrentElement = Elements[currentIndex];
            }
        }

        /// <summary>
        /// Keeps the speaker's reported modes, in the speaker's order, that are registered as
        /// Soundbar types. For example, a reported list of 100, 104 and an unlisted number yields
        /// keys 0 for SoundbarStandard and 1 for SoundbarMovie.
        /// </summary>
        private int GenerateSoundBarElements()
        {
            int[] soundModeList = SSCBridgeAPI.GetModeList();

            List<int> soundModes = soundModeList.ToList();
            
            // The query is lazy and is re-evaluated by each Contains call below. It is cheap
            // because soundTypeData holds only a couple of dozen entries.
            var definedSoundModeList = soundTypeData
                .Where(p => p.Value == SoundType.Soundbar)
                .Select(p => p.Key);

            int cnt = 0;
            foreach (int mode in soundModes)
            {
                SoundMode soundMode = (SoundMode)mode;
                FSLogger.DebugC($"mode: {mode}, ESoundMode: {FSLogger.GetEnumName(soundMode)}");

                if (!definedSoundModeList.Contains(soundMode))
                {
                    FSLogger.DebugC($"soundModeList do not contain {FSLogger.GetEnumName(soundMode)}");
                    continue;
                }

                SoundModeItem item = new SoundModeItem();
                item.soundMode = soundMode;
                item.element = ElementBySoundMode(soundMode);
                item.flagSoundBarMode = true;

                soundModeItem.Add(cnt++, item);
            }

            return cnt;
        }

        /// <summary>
        /// Lists the built-in modes registered as Normal, in the order soundTypeData yields them.
        /// An exception stops the loop but keeps the items already added, and returns their count.
        /// </summary>
        private int GenerateSoundNormalElements()
        {
            int cnt = 0;
            try
            {
                SoundMode current = CurrentSoundMode();

                // ToList materializes the query once before the loop, which performs device calls.
                var definedSoundModeList = soundTypeData
                    .Where(p => p.Value == SoundType.Normal)
                    .Select(p => p.Key)
                    .ToList();

                using (new CheckDeadlock("AvocCheckSoundModeByMode"))
                {
                    foreach (var e in definedSoundModeList)
                    {
                        // When Game is the current mode, the Game entry is added without the Avocd
                        // check. Other modes are skipped when AvocCheckSoundModeByMode returns
                        // anything other than AVOC_ERROR.
                        bool chkGame = current == SoundMode.Game && e == SoundMode.Game;
                        if (chkGame)
                        {
                            FSLogger.DebugC($"curret sound mode is Gaem do not check AvocCheckSoundModeByMode");
                        }
                        else if (Avocd.AvocCheckSoundModeByMode((LibavocEnum.AvocAudioSoundModee)e) != LibavocEnum.AvocErrore.AVOC_ERROR)
                        {
                            FSLogger.DebugC($"soundMode disalbe: {FSLogger.GetEnumName(e)}");
                            continue;
                        }
                        
                        SoundModeItem item = new SoundModeItem();
                        item.soundMode = e;
                        item.element = ElementBySoundMode(e);
                        item.flagSoundBarMode = false;

                        soundModeItem.Add(cnt++, item);
                    }
                }
            }
            catch(Exception e)
            {
                FSLogger.Exception(e);
            }

            return cnt;
        }

        /// <summary>
        /// Every SoundMode member has an entry in soundUiData. Only a device number outside the
        /// enum reaches the SOUNDBAR_STANDARD fallback, whatever the route.
        /// </summary>
        private Element ElementBySoundMode(SoundMode soundMode)
        {
            if (soundUiData.ContainsKey(soundMode))
            {
                return new SoundModeElement(this, soundUiData[soundMode], settingEnable);
            }
            FSLogger.DebugC($"Wrong Sound Mode: {FSLogger.GetEnumName(soundMode)}");
            return new SoundModeElement(this, ResourceSoundMode.UIType.SOUNDBAR_STANDARD, settingEnable);
        }

        /// <summary>
        /// Reads the active mode from the external speaker or from the Avocd DB value, depending on
        /// the route. It returns Standard when the read fails or throws.
        /// </summary>
        private SoundMode CurrentSoundMode()
        {
            SoundMode soundMode = SoundMode.Standard;
            try
            {
                if (SoundModeCommon.FlagExternalSpeaker(speakerSelection))
                {
                    SoundmodeType currentMode = SSCBridgeAPI.GetMode();
                    soundMode = (SoundMode)currentMode;
                    FSLogger.DebugC($"currentMode: {FSLogger.GetEnumName(currentMode)} /soundMode: {FSLogger.GetEnumName(soundMode)}");
                }
                else
                {
                    using (new CheckDeadlock("AvocGetSoundMode"))
                    {
                        // Placeholder value, overwritten by the out parameter. It is used only
                        // when AvocGetSoundMode reports AVOC_OK.
                        LibavocEnum.AvocAudioSoundModee AudioSoundMode = (LibavocEnum.AvocAudioSoundModee)1;

                        if (Avocd.AvocGetSoundMode(out AudioSoundMode, LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPE_DB_VALUE) != LibavocEnum.AvocErrore.AVOC_OK)
                        {
                            FSLogger.ErrorC("AvocGetSoundMode is failed");
                        }
                        else
                        {
                            soundMode = (SoundMode)AudioSoundMode;
                            FSLogger.DebugC($"currentMode: {FSLogger.GetEnumName(AudioSoundMode)} /soundMode: {FSLogger.GetEnumName(soundMode)}");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return soundMode;
        }

        /// <summary>
        /// Applies the snapshot entry at targetIndex to the device and then updates the focused
        /// element. Energy regulation can defer this to a message box.
        /// </summary>
        private void ToggleSoundMode(int targetIndex)
        {
            lock (autoLock)
            {
                // Set before the checks. The message box callbacks and AvocSoundModeSet read the
                // target through currentIndex.
                currentIndex = targetIndex;

                bool flagExternalSpeaker = SoundModeCommon.FlagExternalSpeaker(speakerSelection);

                FSLogger.DebugC($"Set soundMode: {FSLogger.GetEnumName(copySoundModeItem[currentIndex].soundMode)}, soundbar: {(copySoundModeItem[currentIndex].flagSoundBarMode ? "T" : "F")}, currentSoundBarMode: {(flagExternalSpeaker ? "T" : "F")}");

                // A mismatch means the route changed after the list was built. The list is rebuilt
                // instead of sending a mode from the wrong family.
                if (flagExternalSpeaker != copySoundModeItem[currentIndex].flagSoundBarMode)
                {
                    FSLogger.ErrorC($"Current SoundBar: {(flagExternalSpeaker ? "T" : "F")} is different from Current UI: {(copySoundModeItem[currentIndex].flagSoundBarMode ? "T" : "F")}");
                    UpdateAllElements();
                    return;
                }
                try
                {
                    if (SoundModeCommon.FlagExternalSpeaker(speakerSelection))
                    {
                        if (SSCBridgeAPI.SetMode((SoundmodeType)copySoundModeItem[currentIndex].soundMode) != 0)
                        {
                            FSLogger.DebugC($"SSCBridgeAPI.SetMode is failed");
                        }
                    }
                    else
                    {
                        // When regulation applies, nothing is applied here. OnOkButtonSelected or
                        // OnCancelButtonSelected finishes the change.
                        if (EnergyRegulationCheck())
                        {
                            // wait for user input
                            return;
                        }
                        AvocSoundModeSet();
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                // Runs even when the set call failed or threw, so the focus moves to the chosen
                // element regardless.
                UpdateCurrentElement();

                return;
            }
        }

        /// <summary>
        /// Writes the snapshot mode at currentIndex to Avocd as a DB value. A failure is only
        /// logged.
        /// </summary>
        private void AvocSoundModeSet()
        {
            using (new CheckDeadlock("AvocSetSoundMode"))
            {
                if (Avocd.AvocSetSoundMode((LibavocEnum.AvocAudioSoundModee)copySoundModeItem[currentIndex].soundMode, LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPE_DB_VALUE) != LibavocEnum.AvocErrore.AVOC_OK)
                {
                    FSLogger.ErrorC($"AvocSetSoundMode is failed");
                }
            }
        }

        /// <summary>
        /// Moves focus to Elements[currentIndex], refreshes the item, reports the selection to
        /// KPIManager and rechecks menu enable state.
        /// </summary>
        private void UpdateCurrentElement()
        {
            CurrentElement = Elements[currentIndex];
            UpdateItem();
            KPIManager.SendSelect(this);
            UpdateMenuEnable();
        }

        /// <summary>
        /// Returns true, and shows the confirmation box, only when energy regulation is on and the
        /// target at currentIndex is Amplify.
        /// </summary>
        private bool EnergyRegulationCheck()
        {
            if (!CompSettingCommon.FlagEnergyRegulation)
            {
                return false;
            }
            SoundMode mode = copySoundModeItem[currentIndex].soundMode;
            if (mode == SoundMode.Amplify)
            {
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_AMPLIFY"));
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// Fills the option name into the regulation message text. The box is shown through
        /// FSEventManager, with OK and Cancel wired to the handlers below.
        /// </summary>
        private void ShowEnergyRegulationMessageBox(string option)
        {
            List<MessageBox.Button> listButtons = new List<MessageBox.Button>()
            {
                new MessageBox.Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.OK), OnOkButtonSelected),
                new MessageBox.Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.CANCEL), OnCancelButtonSelected)
            };

            string contents = string.Format(ResourcePictureMode.Text(ResourcePictureMode.TextType.ER_MESSAGE), option);
            FSEventManager.Send((FSEventManager.Object o) =>
            {
                CompSettingCommon.ShowMessageBox(contents, listButtons, null);
            });
        }

        private void OnCancelButtonSelected()
        {
            // Moves to the next list entry, wrapping around. For example, with 4 items and Amplify
            // at index 3, the next entry is index 0. With one item, it lands on the same index and
            // the box is shown again.
            currentIndex = (currentIndex + 1) % copySoundModeItem.Count;
            if (EnergyRegulationCheck())
            {
                return;
            }
            AvocSoundModeSet();
            UpdateCurrentElement();
        }

        /// <summary>
        /// Applies the regulated mode after confirmation, with the same steps as AvocSoundModeSet
        /// followed by UpdateCurrentElement.
        /// </summary>
        private void OnOkButtonSelected()
        {
            using (new CheckDeadlock("AvocSetSoundMode"))
            {
                if (Avocd.AvocSetSoundMode((LibavocEnum.AvocAudioSoundModee)copySoundModeItem[currentIndex].soundMode, LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPE_DB_VALUE) != LibavocEnum.AvocErrore.AVOC_OK)
                {
                    FSLogger.Error($"AvocSetSoundMode is failed");
                }
                CurrentElement = Elements[currentIndex];
                UpdateItem();
                KPIManager.SendSelect(this);
                UpdateMenuEnable();
            }
        }

        /// <summary>
        /// Treats the changed int key like any other config change and rebuilds the whole list.
        /// </summary>
        private void OnExtSpeakerHandshakingChanged(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC($"key: {FSLogger.GetEnumName(key)} /changedValue: {changedValue}");
            UpdateAllElements();
        }

        /// <summary>
        /// Asks the shared checker to recompute both menu IDs, then derives the local enable flag
        /// from its cache.
        /// </summary>
        public override void UpdateEnable()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.SOUND_MODE_MENU_ID);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID);
            UpdateEnableStatus();
        }

        /// <summary>
        /// Enable-checker notification. Only the enable state is recomputed, not the mode list.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC($"key: {key}, changedValue: {(changedValue ? "T" : "F")}");
            UpdateEnableStatus();
        }

        /// <summary>
        /// Reads the cached enable flag of the menu ID that fits the current route, applies it to
        /// this component and rechecks the menu items.
        /// </summary>
        private void UpdateEnableStatus()
        {
            FSLogger.InfoC("speakerSelection: %s1", s1: FSLogger.GetEnumName(speakerSelection));
            if (SoundModeCommon.FlagExternalSpeaker(speakerSelection))
            {
                Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID, out bool isSoundModeMenuEnable);
                flagEnable = isSoundModeMenuEnable;
            }
            else
            {
                Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.SOUND_MODE_MENU_ID, out bool isSoundModeMenuEnable);
                flagEnable = isSoundModeMenuEnable;
            }
            // An enabled menu is still forced off when the B2B menu OSD is disabled. A disabled
            // one stays off either way.
            if (flagEnable && CompSettingCommon.IsB2BMenuOSDDisabled())
            {
                flagEnable = false;
            }
            SetEnableStatus(flagEnable);
            UpdateMenuEnable();
        }

        /// <summary>
        /// USB microphone on and off signals affect only enable state, and only while the quick
        /// setting panel is shown.
        /// </summary>
        public void OnTvsSignalReceived(SignalType signal)
        {
            if (signal == SignalType.AND_TVSIN_PRIVATE_SUPER_EVENT_USB_MIC_ON ||
                signal == SignalType.AND_TVSIN_PRIVATE_SUPER_EVENT_USB_MIC_OFF)
            {
                if (!CompSettingCommon.QuickSettingShowState())
                {
                    return;
                }

                UpdateEnableStatus();
            }
        }

        /// <summary>
        /// Closes the debounce window. A rebuild runs only if UpdateAllElements was called again
        /// during the window.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.DebugC("OnTimer");
            if (updateRequested)
            {
                lock (autoLock)
                {
                    UpdateAllElementsAsync();
                }
                updateRequested = false;
            }
            timerInProgress = false;
            return false;
        }

        /// <summary>
        /// Fills soundTypeData once, at construction. The built-in mode set is chosen by a device
        /// config integer, and the soundbar set is always the same.
        /// </summary>
        private void InitializeSoundTypeData()
        {
            int speakerConfig = system_info.GetCustomInt("com.quavilor/featureconf/sound.sound_mode_support_type_tv_spk_out");
            FSLogger.InfoC($"speakerConfig: {speakerConfig}");

            // Value 1 adds Adative, 2 adds Optimize, and 3 adds Music, Movie and ClearVoice on top
            // of the Standard, Amplify and Game entries common to all cases. Any other value gives
            // only those three.
            switch (speakerConfig)
            {
                case 1:
                    soundTypeData.Add(SoundMode.Standard, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Adative, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Amplify, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Game, SoundType.Normal);
                    break;
                case 2:
                    soundTypeData.Add(SoundMode.Standard, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Optimize, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Amplify, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Game, SoundType.Normal);
                    break;
                case 3:
                    soundTypeData.Add(SoundMode.Standard, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Music, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Movie, SoundType.Normal);
                    soundTypeData.Add(SoundMode.ClearVoice, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Amplify, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Game, SoundType.Normal);
                    break;
                default:
                    soundTypeData.Add(SoundMode.Standard, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Amplify, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Game, SoundType.Normal);
                    break;
            }
            // All 13 soundbar modes are always registered. GenerateSoundBarElements still keeps
            // only those the speaker reports.
            soundTypeData.Add(SoundMode.SoundbarStandard, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarDtsVirtualX, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarMusic, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarSpeech, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarSport, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarMovie, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarNight, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarSurround, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarSmart, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarGame, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarAdaptive, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarBassBoost, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarAdaptivePlus, SoundType.Soundbar);
        }

        /// <summary>
        /// Covers all 21 SoundMode members, 8 built-in and 13 soundbar. Each gets its own UI type,
        /// and GetSoundModeIndex matches element IDs against these names.
        /// </summary>
        private void InitializeSoundUiData()
        {
            soundUiData.Add(SoundMode.Standard, ResourceSoundMode.UIType.STANDARD);
            soundUiData.Add(SoundMode.Music, ResourceSoundMode.UIType.MUSIC);
            soundUiData.Add(SoundMode.Movie, ResourceSoundMode.UIType.MOVIE);
            soundUiData.Add(SoundMode.ClearVoice, ResourceSoundMode.UIType.CLEAR_VOICE);
            soundUiData.Add(SoundMode.Optimize, ResourceSoundMode.UIType.OPTIMIZE);
            soundUiData.Add(SoundMode.Adative, ResourceSoundMode.UIType.ADAPTIVE);
            soundUiData.Add(SoundMode.Amplify, ResourceSoundMode.UIType.AMPLIFY);
            soundUiData.Add(SoundMode.Game, ResourceSoundMode.UIType.GAME);

            soundUiData.Add(SoundMode.SoundbarStandard, ResourceSoundMode.UIType.SOUNDBAR_STANDARD);
            soundUiData.Add(SoundMode.SoundbarDtsVirtualX, ResourceSoundMode.UIType.SOUNDBAR_DTS_VIRTUALX);
            soundUiData.Add(SoundMode.SoundbarMusic, ResourceSoundMode.UIType.SOUNDBAR_MUSIC);
            soundUiData.Add(SoundMode.SoundbarSpeech, ResourceSoundMode.UIType.SOUNDBAR_SPEECH);
            soundUiData.Add(SoundMode.SoundbarSport, ResourceSoundMode.UIType.SOUNDBAR_SPORT);
            soundUiData.Add(SoundMode.SoundbarMovie, ResourceSoundMode.UIType.SOUNDBAR_MOVIE);
            soundUiData.Add(SoundMode.SoundbarNight, ResourceSoundMode.UIType.SOUNDBAR_NIGHT);
            soundUiData.Add(SoundMode.SoundbarSurround, ResourceSoundMode.UIType.SOUNDBAR_SURROUND);
            soundUiData.Add(SoundMode.SoundbarSmart, ResourceSoundMode.UIType.SOUNDBAR_SMART);
            soundUiData.Add(SoundMode.SoundbarGame, ResourceSoundMode.UIType.SOUNDBAR_GAME);
            soundUiData.Add(SoundMode.SoundbarAdaptive, ResourceSoundMode.UIType.SOUNDBAR_ADAPTIVE);
            soundUiData.Add(SoundMode.SoundbarBassBoost, ResourceSoundMode.UIType.SOUNDBAR_BASSBOOST);
            soundUiData.Add(SoundMode.SoundbarAdaptivePlus, ResourceSoundMode.UIType.SOUNDBAR_ADAPTIVE_PLUS);
        }
    }
}
