/*
 * Builds and drives a picture-mode selection menu. At construction it fills two lookup tables:
 * which modes are listed normally or shown alone, and which UI type each mode uses. GenerateData
 * asks AVOC which normal modes are supported and stores them in pictureModeData under keys 0..n-1.
 * GenerateElements turns that into the Elements array and sets the focused index. Selecting an
 * element resolves it back to a mode, can stop on an energy-regulation Yes/No box, and applies the
 * mode through AVOC. System events (game detection, AVOC picture/HDR/FMM changes, signal info, TV
 * service HDR signal) rebuild the list, at most once per 800 ms window per burst when a timer
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.System;
using Tizen.TV.Broadcast.TVService.Types;

using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.System.Config;

using VCONF = Tizen.TV.System.Vconf;
using AVOC = Tizen.TV.System.Avoc;
using TVS = Tizen.TV.Broadcast.TVService;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    using COMPONENT = Tizen.TV.Service.CoBA.Core.Component;

    /// <summary>
    /// Implements the config, timer, enable and TV-signal listener interfaces so this component can
    /// be registered directly with each source in RegisterUpdateHandler.
    /// </summary>
    public class CompSettingPictureMode : CompSettingAcceleratorBase, IConfigIntListener, Tizen.TV.Service.CoBA.BPI.Library.ITimer, IEnableListener, ITvsSignalListener
    {
        /// <summary>
        /// Mode list shown in the menu, keyed by display position 0..Count-1. GenerateElements,
        /// PictureModeSet and EnergyRegulationCheck index it by int, so the keys must stay
        /// contiguous from 0. All reads and writes take autoLock because GenerateData fills it on a
        /// thread-pool task.
        /// </summary>
        private Dictionary<int, PictureModeData> pictureModeData = new Dictionary<int, PictureModeData>();
        private Dictionary<int, PictureModeData> tempModeData = new Dictionary<int, PictureModeData>();
        /// <summary>
        /// Position in pictureModeData and Elements of the mode that is active, or is about to be
        /// applied by UpdatePictureMode.
        /// </summary>
        private int currentIndex = 0;
        /// <summary>
        /// Position of the mode the user asked for while an energy-regulation message box is
        /// pending; the Yes/No handlers read it back.
        /// </summary>
        private int targetIndex = 0;
        /// <summary>
        /// Debounce timer for UpdateAllElements. It stays null if creation fails in Run, and
        /// UpdateAllElements checks for that.
        /// </summary>
        private Tizen.TV.Service.CoBA.BPI.Library.CSTimer updateTimer = null;
        /// <summary>
        /// True from the first refresh in a burst until OnTimer fires; later refresh requests in
        /// that window are deferred.
        /// </summary>
        private bool timerInProgress = false;
        /// <summary>
        /// Set when a refresh arrives while the timer runs, so that OnTimer does exactly one more
        /// rebuild at the end of the window.
        /// </summary>
        private bool updateRequested = false;

        /// <summary>
        /// Debounce window handed to the timer factory. Events closer together than this collapse
        /// into one immediate and one trailing rebuild.
        /// </summary>
        private static readonly uint TIMER_UPDATE_DELAY = 800; // MSEC

        // picture mode data
        Dictionary<PictureModeCommon.PictureMode, PictureType> pictureTypeData = new Dictionary<PictureModeCommon.PictureMode, PictureType>();
        /// <summary>
        /// UI type used to build each mode's element. Modes missing from this table get a fallback
        /// element in ElementByPictureMode, and OnSelected ignores input while such a mode is
        /// active.
        /// </summary>
        Dictionary<PictureModeCommon.PictureMode, ResourcePictureMode.UIType> pictureUiData = new Dictionary<PictureModeCommon.PictureMode, ResourcePictureMode.UIType>();

        /// <summary>
        /// Class identifier passed to the base constructor to register this component type.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.picturemode";

        /// <summary>
        /// Both lookup tables are filled before GenerateData, because UpdateDimData,
        /// UpdateNormalData and ElementByPictureMode read them. With a cache in use the list is not
        /// built here; UpdateByOnShow builds it later.
        /// </summary>
        public CompSettingPictureMode(COMPONENT parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            InitializePictureTypeData();
            InitializePictureUiData();

            // When the cached state is used, building the list is deferred to
            // UpdateAllElementsAsync, which clears useCache once it has rebuilt.
            if (!useCache)
            {
                GenerateData();
                GenerateElements();
            }
        }

        ~CompSettingPictureMode()
        {
        }

        /// <summary>
        /// If the timer cannot be created, updateTimer stays null. UpdateAllElements then
        /// refreshes at once, without the window.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            // The base runs first so its state is in place before the timer is created and the
            // handlers are registered.
            base.Run(syncCount);

            try
            {
                // The timer calls back into OnTimer through the ITimer handler set on the next
                // line.
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
                updateTimer.SetHandler(this);
            }
            catch (Exception e)
			{
                FSLogger.ErrorC("Can't create timer %s1", e.Message);
			}

            // Handlers are registered here only without a cache. In the cached case UpdateByOnShow
            // registers them, so each path registers once.
            if (!useCache)
            {
                RegisterUpdateHandler();
            }

            // Refreshes the elements the component already holds; with a cache these come from the
            // cache, since GenerateElements was skipped.
            UpdateElements();
        }

        /// <summary>
        /// Unregisters only when useCache is false. UpdateAllElementsAsync clears that flag, so
        /// handlers registered in UpdateByOnShow are removed here once a rebuild has run.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            if (!useCache)
            {
                UnregisterUpdateHandler();
            }
        }

        /// <summary>
        /// On show, a cached instance subscribes without force because UpdateAllElements rebuilds
        /// and then calls UpdateEnable itself. The base handler runs last, after the refresh has
        /// been started.
        /// </summary>
        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");
            if (useCache)
            {
                RegisterUpdateHandler(false);
            }
            UpdateAllElements();
            base.UpdateByOnShow();
        }

        /// <summary>
        /// Voice-select command id for this menu.
        /// </summary>
        public override string VoiceSelectCommandSid() { return "UID_P_MODE"; }

        /// <summary>
        /// The answer comes from the base's check of the menu return type for the named picture
        /// setup entry.
        /// </summary>
        public override bool WantToMaintainLastFocus()
        {
            return CheckMenuReturnType("eden-picture-setup");
        }

        /// <summary>
        /// Factory used to create this component from its parent and instance id.
        /// </summary>
        public static COMPONENT Alloc(COMPONENT parent, string instanceId)
        {
            return new CompSettingPictureMode(parent, instanceId);
        }

        /// <summary>
        /// Each early return leaves the current mode unchanged. This happens when the active mode
        /// has no UI entry, when PictureModeCommon shows a disabled-information notice for it, or
        /// while cached data is still shown.
        /// </summary>
        public override void OnSelected(Element element)
        {
            try
			{
                base.OnSelected(element);
                PictureModeCommon.PictureMode workingMode = PictureModeCommon.CurrentPictureMode();
                // NewHome has no UI entry of its own, so it is checked as Standard, matching the
                // single Standard element GenerateElements shows for it.
                if (workingMode == PictureModeCommon.PictureMode.NewHome) workingMode = PictureModeCommon.PictureMode.Standard;
                if (!pictureUiData.ContainsKey(workingMode)) return;
                if (PictureModeCommon.ShowDisableInfomation(pictureUiData[workingMode])) return;
                if (useCache) return; // for user input block, return at here

                // The mode name is taken from the element id and parsed case-insensitively into
                // the enum. For example, an id that parses to "movie" selects PictureMode.Movie.
                string targetType = CompSettingCommon.ParseElementID(element.ElementID);
                PictureModeCommon.PictureMode target;
                if (Enum.TryParse(targetType, true, out target))
                {
                    TogglePictureMode(target);
                }
                else
                {
                    FSLogger.ErrorC("Failed to parse element id: %s1, targetType: %s2", element?.ElementID, targetType);
                }
			}
            catch (Exception e)
			{
                FSLogger.Exception(e);
			}
        }

        /// <summary>
        /// Applies the mode at currentIndex, moves focus to its element, redraws, and reports the
        /// selection to KPIManager. Callers must set currentIndex first.
        /// </summary>
        private void UpdatePictureMode()
        {
            PictureModeSet();

            // Elements may have been rebuilt by PictureModeSet just above; indexing with
            // currentIndex assumes it is within the new length.
            CurrentElement = Elements[currentIndex];

            UpdateItem();
            KPIManager.SendSelect(this);
        }

        /// <summary>
        /// Accelerator key for the active mode, for example "PM_Standard", built from the enum's
        /// name.
        /// </summary>
        public override string AcceleratorInfo()
        {
            return "PM_" + PictureModeCommon.CurrentPictureMode();
        }

        /// <summary>
        /// Subscribes to every source that can change which modes are available or enabled. Each
        /// call adds delegates with +=, so it must be paired with one UnregisterUpdateHandler call.
        /// With force false the enable state is not refreshed here, because the caller refreshes it
        /// later.
        /// </summary>
        private void RegisterUpdateHandler(bool force = true)
        {
            FSLogger.DebugC("Step 1");
            // Game Mode
            VCONF.NotifyKeyChanged("memory/detection/game", OnVconfCallBack, IntPtr.Zero);
            FSLogger.DebugC("Step 2");
            // PCMode, AIPicture, UIMode, HDR, FMM
            AVOC.Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            AVOC.Avocd.PictureSettingPeriod += OnAvocPictureSettingPeriod;
            AVOC.Avocd.AiTechIlluminationStatus += OnAvocIlluminationChanged;
            AVOC.Avocd.HdrModeChanged += OnAvocHdrModeChanged;
            AVOC.Avocd.FmmSignalStatus += OnAvocFmmChanged;
            FSLogger.DebugC("Step 3");
            // SignalInfo
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.DB_CURR_SIGNAL_INFO, this);
            // Tvs
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.PqHdr, this);

            // Enable-state changes for this menu arrive through OnChange(string, bool).
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, this);

            if (force)
            {
                UpdateEnable();
            }
        }

        /// <summary>
        /// Mirror of RegisterUpdateHandler. It removes the same vconf key, AVOC events, config key,
        /// TV service signal and enable listener.
        /// </summary>
        private void UnregisterUpdateHandler()
        {
            // Game Mode
            VCONF.IgnoreKeyChanged("memory/detection/game", OnVconfCallBack);
            // PCMode, AIPicture, UIMode, HDR, FMM
            AVOC.Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            AVOC.Avocd.PictureSettingPeriod -= OnAvocPictureSettingPeriod;
            AVOC.Avocd.AiTechIlluminationStatus -= OnAvocIlluminationChanged;
            AVOC.Avocd.HdrModeChanged -= OnAvocHdrModeChanged;
            AVOC.Avocd.FmmSignalStatus -= OnAvocFmmChanged;
            // SignalInfo
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.DB_CURR_SIGNAL_INFO, this);
            // Tvs
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.PqHdr, this);

            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, this);
        }

        /// <summary>
        /// Native vconf callback for the game-detection key. It reads the key name from the
        /// marshalled node only for logging. It refreshes only when the active mode's UI type is
        /// Game, GameHDRType or GameFreeSyncPro, and it bypasses the debounce in UpdateAllElements.
        /// Exceptions are logged, not rethrown, so none escapes into the native caller.
        /// </summary>
        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            try
            {
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                string keyName = Marshal.PtrToStringAnsi(keyNode.keyname);
                FSLogger.InfoC("keyNode name: %s1", keyName);

                PictureModeCommon.PictureMode currentPictureMode = PictureModeCommon.CurrentPictureMode();
                FSLogger.InfoC("Current Picture Mode: %s1", FSLogger.GetEnumName(currentPictureMode));
                // A mode without a UI entry cannot be classified as a game type, so nothing is
                // refreshed.
                if (!pictureUiData.ContainsKey(currentPictureMode))
                {
                    FSLogger.DebugC("pictureUiData do not contain: %s1", FSLogger.GetEnumName(currentPictureMode));
                    return;
                }
                FSLogger.InfoC("Current Picture UI type: %s1", FSLogger.GetEnumName(pictureUiData[currentPictureMode]));
                if (pictureUiData[currentPictureMode] == ResourcePictureMode.UIType.Game
                    || pictureUiData[currentPictureMode] == ResourcePictureMode.UIType.GameHDRType
                    || pictureUiData[currentPictureMode] == ResourcePictureMode.UIType.GameFreeSyncPro)
                {
                    UpdateElements();
                    UpdateItem();
                }
			}
            catch (Exception e)
			{
                FSLogger.Exception(e);
			}
        }

        /// <summary>
        /// Config listener; only the current signal info key triggers a rebuild, and other keys are
        /// logged and ignored.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("OnCommonConfigChanged key : %s1 /changedValue: %d1", FSLogger.GetEnumName(key), changedValue);
            switch(key)
            {
                case FSConfigAdapter.IntKey.DB_CURR_SIGNAL_INFO:
                    UpdateAllElements();
                    break;
            }
        }

        /// <summary>
        /// TV service signal listener; only the PqHdr signal it subscribed to triggers a rebuild.
        /// </summary>
        public void OnTvsSignalReceived(SignalType signal)
        {
            FSLogger.DebugC("OnTvsSignalReceived signal: %s1", FSLogger.GetEnumName(signal));
            switch (signal)
            {
                case SignalType.PqHdr:
                    UpdateAllElements();
                    break;
            }
        }

        /// <summary>
        /// Any AVOC picture mode change rebuilds the list so that focus follows the new active
        /// mode.
        /// </summary>
        private void OnAvocPictureModeChanged(object sender, AVOC.AvocPictureModeChangedEventArgs e)
        {
            FSLogger.DebugC("OnAvocPictureModeChanged ");
            UpdateAllElements();
        }

        private void OnAvocPictureSettingPeriod(object sender, AVOC.AvocPictureSettingPeriodEventArgs e)
        {
            FSLogger.DebugC("OnAvocPictureSettingPeriod");
            // periodCheck 0: complete, check pictureMode
            if (e.period == 0)
            {
                UpdateAllElements();
            }
        }

        private void OnAvocIlluminationChanged(object sender, AVOC.AvocAiTechIlluminationStatusEventArgs e)
        {
            // The option is logged, or -1 when the event args are null; it does not affect the
            // rebuild.
            FSLogger.DebugC("OnAvoicIlluminationChanged: %d1", e?.Option??-1);
            UpdateAllElements();
        }

        private void OnAvocHdrModeChanged(object sender, AVOC.AvocHdrModeChangedEventArgs e)
        {
            FSLogger.DebugC("OnAvocHdrModeChanged: %d1", e?.Option??-1);
            UpdateAllElements();
        }

        private void OnAvocFmmChanged(object sender, AVOC.AvocFmmSignalStatusEventArgs e)
        {
            FSLogger.DebugC("OnAvocFmmChanged: %d1", e?.Option??-1);
            UpdateAllElements();
        }

        /// <summary>
        /// Debounced rebuild entry point. It is skipped in standby and while the quick setting is
        /// not showing. The first call in a burst rebuilds at once and starts the timer. Calls
        /// during the window set updateRequested and restart the timer. Example: events at 0, 300
        /// and 600 ms give one rebuild at 0, and OnTimer runs a second one 800 ms after the event
        /// at 600.
        /// </summary>
        private void UpdateAllElements()
        {
            FSLogger.DebugC("UpdateAllElements");
            if (IsStandByMode())
            {
                FSLogger.DebugC("Skip update stand by powerstate");
                return;
            }
            if (!CompSettingCommon.QuickSettingShowState())
            {
                return;
            }
            FSLogger.DebugC("timerInProgress:%s1", timerInProgress?"T":"F");
            // Without a timer there is no debounce window, so refresh at once.
            if (updateTimer == null)
            {
                // The lock is held only until UpdateAllElementsAsync reaches its first await,
                // because an async void method returns to its caller there.
                lock (autoLock)
                {
                    UpdateAllElementsAsync();
                }
                return;
            }
            if(timerInProgress)
            {
                updateRequested = true;
                // Stopping and restarting pushes the trailing rebuild to a full window after the
                // latest event.
                updateTimer.Stop(true);
                updateTimer.Start();
            }
            else
            {
                updateTimer.Start();
                timerInProgress = true;
                lock (autoLock)
                {
                    UpdateAllElementsAsync();
                }
            }
        }

        /// <summary>
        /// GenerateData runs on the thread pool and takes autoLock itself. Elements and the enable
        /// state are built after the await, on the continuation. Clearing useCache afterwards marks
        /// live data, which switches Run and OnExit to their non-cached paths.
        /// </summary>
        private async void UpdateAllElementsAsync()
        {
            FSLogger.DebugC("UpdateAllElementsAsync");
            await Task.Run(() => { GenerateData();});
            GenerateElements();
            UpdateEnable();
            useCache = false;
        }

        #region IN PICTURE UPDATE
        /// <summary>
        /// Rebuilds pictureModeData from scratch and resets currentIndex to 0; GenerateElements
        /// then moves currentIndex to the active mode. A Dim (game-like) active mode is listed
        /// alone; otherwise the normal modes AVOC reports are listed.
        /// </summary>
        private void GenerateData()
        {
            FSLogger.DebugC("");

            // PictureModeData
            PictureModeCommon.UpdateHdrType();
            lock (autoLock)
            {
                currentIndex = 0;
                pictureModeData.Clear();
                if(!UpdateDimData(pictureModeData))
                {
                    UpdateNormalData(pictureModeData);
                }
            }
        }

        /// <summary>
        /// Copies pictureModeData under the lock and builds Elements from the copy outside it. It
        /// assumes keys 0..Count-1. On an empty list it returns early and keeps the old Elements.
        /// </summary>
        private void GenerateElements()
        {
            FSLogger.DebugC("");

            Dictionary<int, PictureModeData> showData = new Dictionary<int, PictureModeData>();

            lock (autoLock)
            {
                if (pictureModeData.Count == 0)
                {
                    FSLogger.ErrorC("PictureModeData is empty");
                    return;
                }

                FSLogger.DebugC("GenerateElements pictureModeData count: %d1", pictureModeData.Count);

                showData = new Dictionary<int, PictureModeData>(pictureModeData);
            }

            PictureModeCommon.PictureMode currentPictureMode = PictureModeCommon.CurrentPictureMode();
            // While NewHome is active, only a Standard element is shown and it becomes the focused
            // one, whatever pictureModeData holds.
            if (PictureModeCommon.PictureMode.NewHome == currentPictureMode)
            {
                //reset to standard
                currentPictureMode = PictureModeCommon.PictureMode.Standard;
                showData.Clear();
                PictureModeData data = new PictureModeData { pictureMode = PictureModeCommon.PictureMode.Standard,
                    element = ElementByPictureMode(PictureModeCommon.PictureMode.Standard) };
                showData.Add(0, data);
            }

            Elements = new Element[showData.Count];

            // Keeps the position of the entry matching the active mode. If none matches,
            // currentIndex keeps its previous value, which GenerateData resets to 0.
            for (int i = 0; i < showData.Count; i++)
            {
                Elements[i] = showData[i].element;

                if (currentPictureMode == showData[i].pictureMode)
                {
                    currentIndex = i;
                }
            }
            FSLogger.DebugC("currentIndex: %d1", currentIndex);

            CurrentElement = Elements[currentIndex];
        }

        /// <summary>
        /// Returns true and adds a single entry at key 0 when the active mode is one marked Dim in
        /// pictureTypeData. This is the case for every game variant, SeeColors and the TVAccess
        /// modes. Otherwise it adds nothing and returns false.
        /// </summary>
        private bool UpdateDimData(Dictionary<int, PictureModeData> modeData)
        {
            PictureModeCommon.PictureMode currentMode = PictureModeCommon.CurrentPictureMode();
            var pictureType = pictureTypeData.Where(p => p.Value == PictureType.Dim).Select(p => p.Key);

            foreach (PictureModeCommon.PictureMode type in pictureType)
            {
                if (type == currentMode)
                {
                    PictureModeData data = new PictureModeData { pictureMode = type, element = ElementByPictureMode(type) };

                    modeData.Add(0, data);
                    FSLogger.DebugC("Dim Picture mode: %s1", FSLogger.GetEnumName(type));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a map from each NormalType mode, as an int, to -1 and passes it by ref to AVOC.
        /// AVOC fills in a value per mode, and only entries set to 1 are listed, in the map's
        /// enumeration order under keys 0, 1, 2 and so on. Example: if AVOC marks Standard, Movie
        /// and FilmMaker as 1, they become keys 0, 1 and 2.
        /// </summary>
        private void UpdateNormalData(Dictionary<int, PictureModeData> modeData)
        {
            int index = 0;
            Dictionary<int, int> pictureModeList = new Dictionary<int, int>();
            foreach (KeyValuePair<PictureModeCommon.PictureMode, PictureType> picture in pictureTypeData)
            {
                if (picture.Value == PictureType.NormalType)
                {
                    // The int cast treats PictureModeCommon.PictureMode values as AVOC picture
                    // mode numbers; later casts to AvocPictureModee rely on the same numbering.
                    pictureModeList.Add((int)picture.Key, -1);
                }
            }

            AVOC.LibavocEnum.AvocErrore result = AVOC.LibavocEnum.AvocErrore.AVOC_ERROR;
            // The AVOC query runs inside a CheckDeadlock scope, as TogglePictureMode does for mode
            // changes.
            using (new CheckDeadlock())
            {
                result = AVOC.Avocd.AvocCheckPictureModeByGroup(ref pictureModeList);
            }
            Dictionary<int, int> updatedSupportedPicture = new Dictionary<int, int>();
            if (result == AVOC.LibavocEnum.AvocErrore.AVOC_ERROR_NONE || result == AVOC.LibavocEnum.AvocErrore.AVOC_ERROR_NONE)
            {
                foreach (KeyValuePair<int, int> picturedata in pictureModeList)
                {
                    if (picturedata.Value != 1) continue;

                    FSLogger.InfoC("AvocPictureModee: %s1", FSLogger.GetEnumName((AVOC.LibavocEnum.AvocPictureModee)picturedata.Key));

                    PictureModeData data = new PictureModeData { pictureMode = (PictureModeCommon.PictureMode)picturedata.Key,
                        element = ElementByPictureMode((PictureModeCommon.PictureMode)picturedata.Key) };

                    modeData.Add(index++, data);
                    updatedSupportedPicture.Add(picturedata.Key, 1);
                }
            }
            // An empty result, whether from an AVOC error or no supported mode, still yields one
            // Standard entry, so GenerateElements always has an element to focus.
            if (modeData.Count == 0)
            {
                FSLogger.ErrorC("AVOC not ready case, add default data: %s1", FSLogger.GetEnumName(result));
                PictureModeData defaultData = new PictureModeData { pictureMode = PictureModeCommon.PictureMode.Standard,
                    element = ElementByPictureMode(PictureModeCommon.PictureMode.Standard) };
                modeData.Add(index++, defaultData);                
                updatedSupportedPicture.Add((int)AVOC.LibavocEnum.AvocPictureModee.AVOC_PICTURE_MODEE_STANDARD, 1);
            }
            // The supported-mode map (mode number to 1) is passed on to PictureModeCommon,
            // including the default Standard entry when it was used.
            PictureModeCommon.UpdateCallibrate(updatedSupportedPicture);
        }

        /// <summary>
        /// Creates a new element per call with the current settingEnable state. An unknown mode
        /// gets UI type 0 and is labelled Dynamic, so later code still has a non-null element.
        /// </summary>
        private Element ElementByPictureMode(PictureModeCommon.PictureMode pictureMode)
        {
            if (pictureUiData.ContainsKey(pictureMode))
            {
                return new PictureModeElement(this, pictureUiData[pictureMode], settingEnable, pictureMode);
            }
            else
            {
                FSLogger.DebugC("Wrong Picture Mode: %s1", FSLogger.GetEnumName(pictureMode));
                return new PictureModeElement(this, 0, settingEnable, PictureModeCommon.PictureMode.Dynamic);
            }
        }

        /// <summary>
        /// Finds the indexes of the current and requested modes and then applies the target, unless
        /// energy regulation steps in with a message box. In that case the Yes/No handlers finish
        /// the change. Exceptions are logged and the mode stays as it was.
        /// </summary>
        private void TogglePictureMode(PictureModeCommon.PictureMode targetMode)
        {
            using (new CheckDeadlock())
            {
                try
                {
                    PictureModeCommon.PictureMode currentMode = PictureModeCommon.CurrentPictureMode();
                    FSLogger.DebugC("Previous currentIndex: %d1", currentIndex);
                    int count = 0;
                    lock (autoLock)
                    {
                        // FirstOrDefault on a dictionary yields a default pair when nothing
                        // matches, so a mode not in the list maps to index 0.
                        currentIndex = pictureModeData.FirstOrDefault(obj => obj.Value.pictureMode == currentMode).Key;
                        targetIndex = pictureModeData.FirstOrDefault(obj => obj.Value.pictureMode == targetMode).Key;
                        count = pictureModeData.Count;
                    }
                    FSLogger.DebugC("Adjust currentIndex: %d1, targetIndex: %d2", currentIndex, targetIndex);
                    if(EnergyRegulationCheck(targetIndex))
                    {
                        return;
                    }
                    currentIndex = targetIndex;
                    UpdatePictureMode();
                }
                catch(Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Returns true when a confirmation box was shown instead of applying the mode at
        /// nextIndex. This happens only when the energy-regulation flag is set and that mode is in
        /// one of the groups below. Each group passes its own display label into the message.
        /// Example: with the flag set, choosing MovieHdr shows the box with the Movie label and
        /// returns true.
        /// </summary>
        private bool EnergyRegulationCheck(int nextIndex)
        {
            if (!CompSettingCommon.FlagEnergyRegulation)
            {
                return false;
            }

            var pictureMode = PictureModeCommon.PictureMode.Dynamic;
            lock (autoLock)
            {
                pictureMode = pictureModeData[nextIndex].pictureMode;
            }

            FSLogger.InfoC("EnergyRegulationCheck: %d1, picture Mode: %s1", nextIndex, FSLogger.GetEnumName(pictureMode));
            switch (pictureMode)
            {
                case PictureModeCommon.PictureMode.Dynamic:
                case PictureModeCommon.PictureMode.MultiviewDynamic:
                case PictureModeCommon.PictureMode.DynamicHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_DYNAMIC"));
                    return true;
                case PictureModeCommon.PictureMode.Standard:
                case PictureModeCommon.PictureMode.MultiviewStandard:
                case PictureModeCommon.PictureMode.StandardHdr:
                    // The Standard group asks for confirmation only when this product feature flag
                    // is set; otherwise it is applied directly.
                    if (!system_info.GetCustomBoolean("com.quavilor/featureconf/product.eco_picture_mode_support"))
                        return false;
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_STANDARD_KR_PICTURE_MALEID"));
                    return true;
                case PictureModeCommon.PictureMode.Entertain:
                case PictureModeCommon.PictureMode.DynamicPcHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("SID_ENTERTAIN"));
                    return true;
                case PictureModeCommon.PictureMode.FilmMaker:
                case PictureModeCommon.PictureMode.FilmMakerHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_PICTURE_FLIMMAKER_MODE"));
                    return true;
                case PictureModeCommon.PictureMode.Movie:
                case PictureModeCommon.PictureMode.MultiviewMovie:
                case PictureModeCommon.PictureMode.MovieHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_MOVIE"));
                    return true;
                case PictureModeCommon.PictureMode.RetailBright:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_SETTINGS_RETAILE_BRIGHT"));
                    return true;
                case PictureModeCommon.PictureMode.RetailDark:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_SETTINGS_RETAILE_DARK"));
                    return true;
                case PictureModeCommon.PictureMode.CalDay:
                case PictureModeCommon.PictureMode.CalDayHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("SID_CAL_DAY"));
                    return true;
                case PictureModeCommon.PictureMode.CalNight:
                case PictureModeCommon.PictureMode.CalNightHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("SID_CAL_NIGHT"));
                    return true;
                case PictureModeCommon.PictureMode.AdativePicture:
                case PictureModeCommon.PictureMode.AdativePictureHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_SETTINGS_PRIVACY_CBJUL_OPTIMIZED"));
                    return true;
                case PictureModeCommon.PictureMode.AICustomization:
                case PictureModeCommon.PictureMode.AICustomizationHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_AICUSTOM_CEJAN_AI_CUSTOMIZATION"));
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Applies the mode at currentIndex to the system. The AI customization modes are restored
        /// through SetCustomPicture. Every other mode goes through AvocSetPictureMode with the save
        /// type, and the AI picture variants also write the last ai_brightness value. Elements is
        /// rebuilt from the list if its length no longer matches.
        /// </summary>
        private void PictureModeSet()
        {
            Dictionary<int, PictureModeData> modeData = new Dictionary<int, PictureModeData>();

            lock (autoLock)
            {
                if (pictureModeData.Count == 0)
                {
                    FSLogger.ErrorC("PictureModeData is empty");
                    return;
                }

                modeData = new Dictionary<int, PictureModeData>(pictureModeData);
            }

            FSLogger.DebugC("Set currentIndex: %d1, pictureMode: %s1", currentIndex, FSLogger.GetEnumName(modeData[currentIndex].pictureMode));

            // p131214: when Custom Ai picture select, chage picture to ai mode which last aved.
            if (PictureModeCommon.PictureMode.AICustomization == modeData[currentIndex].pictureMode
               || PictureModeCommon.PictureMode.AICustomizationHdr == modeData[currentIndex].pictureMode)
            {
                PictureModeCommon.SetCustomPicture();
            }
            else
            {
                int result = AVOC.Avocd.AvocSetPictureMode((AVOC.LibavocEnum.AvocPictureModee)modeData[currentIndex].pictureMode, AVOC.LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPEE_SAVE);

                FSLogger.DebugC("AvocSetPictureMode return: %d1", result);

                // -1 means no write: modes other than the AI ones listed leave the ai_brightness
                // key unchanged, SDR AI modes write 1 and HDR AI modes write 7.
                int aiBrightnessFlag = -1;
                switch (modeData[currentIndex].pictureMode)
                {
                    case PictureModeCommon.PictureMode.AIPicture:
                    case PictureModeCommon.PictureMode.AICustomization:
                        aiBrightnessFlag = 1;
                        break;
                    case PictureModeCommon.PictureMode.AIPictureHdr:
                    case PictureModeCommon.PictureMode.AICustomizationHdr:
                        aiBrightnessFlag = 7;
                        break;
                    default:
                        break;
                }

                if (-1 != aiBrightnessFlag)
                {
                    FSConfigAdapter.GetInstance().SetConfigInt("db/last/enable/ai_brightness", aiBrightnessFlag);
                }
            }

            // Keeps Elements the same length as the mode list, so Elements[currentIndex] in
            // UpdatePictureMode stays within range.
            if (Elements == null || Elements.Length != modeData.Count)
            {
                FSLogger.DebugC("Elements.Length:  %d1, make Elements", Elements?.Length??-1);
                Elements = new Element[modeData.Count];
                for (int i = 0; i < modeData.Count; i++)
                {
                    Elements[i] = modeData[i].element;
                }
                UpdateElements();
            }
        }

        /// <summary>
        /// Builds a Yes/No box whose text is the energy-regulation message with the mode label
        /// placed into its format placeholder. Yes calls OnOkButtonSelected and No calls
        /// OnCancelButtonSelected. The box is shown from a high-priority FSEventManager event
        /// rather than directly from this call.
        /// </summary>
        private void ShowEnergyRegulationMessageBox(string option)
        {
            List<Button> listButtons = new List<Button>
                                                        {
                                                            new Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.ButtonNameYes),
                                                                new Button.ButtonSelectHandler(OnOkButtonSelected)),
                                                            new Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.ButtonNameNo),
                                                                new Button.ButtonSelectHandler(OnCancelButtonSelected))
                                                        };

            var contents = string.Format(ResourcePictureMode.Text(ResourcePictureMode.TextType.EnergyRegulationMsg), option);

            FSEventManager.Send(
                delegate (FSEventManager.Object o)
                {
                    CompSettingCommon.ShowMessageBox(contents, listButtons, null);
            }, null, FSEventManager.Priority.kHigh);
        }

        /// <summary>
        /// On No, moves from the refused target to the next mode in the list, wrapping at the end,
        /// and checks it the same way. Example: with 5 modes and targetIndex 4, the next candidate
        /// is (4 + 1) % 5 = 0. If that mode also needs confirmation, another box is shown;
        /// otherwise it is applied.
        /// </summary>
        private void OnCancelButtonSelected()
        {
            int itemCount = 0;
            lock (autoLock)
            {
                // Returning on an empty list avoids a modulo by zero in the step below.
                if (pictureModeData.Count == 0)
                {
                    return;
                }

                itemCount = pictureModeData.Count;
            }

            currentIndex = targetIndex;
            targetIndex = (currentIndex + 1) % itemCount;
            if (EnergyRegulationCheck(targetIndex))
            {
                return;
            }
            currentIndex = targetIndex;
            UpdatePictureMode();
        }

        /// <summary>
        /// On Yes, applies the refused target as it is; returning on an empty list avoids indexing
        /// into it in PictureModeSet.
        /// </summary>
        private void OnOkButtonSelected()
        {
            int itemCount = 0;
            lock (autoLock)
            {
                if (pictureModeData.Count == 0)
                {
                    return;
                }

                itemCount = pictureModeData.Count;
            }

            currentIndex = targetIndex;
            UpdatePictureMode();
        }

        #endregion IN PICTURE UPDATE
        /// <summary>
        /// Has the shared checker recompute this menu's enable state, then reads the cached result
        /// and applies it.
        /// </summary>
        public override void UpdateEnable()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.PICTURE_MODE_MENU_ID);
            bool enable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, out enable);
            SetEnableStatus(enable);
        }
        /// <summary>
        /// Enable-listener callback from CompSettingEnableChecker; the new state is applied
        /// directly, without recomputing.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC("key: %s1, changedValue: %s2", key, changedValue?"T":"F");
            SetEnableStatus(changedValue);
        }

        // th: timer hander
        // return false : no re-run
        // return true : re-run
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
        /// NormalType modes are offered through the AVOC support query; a Dim mode is listed alone
        /// whenever it is the active mode.
        /// </summary>
        private enum PictureType
        {
            NormalType,
            Dim
        }

        /// <summary>
        /// Pairs a mode with its prebuilt menu element. Being a struct, it is copied when read from
        /// the dictionaries.
        /// </summary>
        private struct PictureModeData
        {
            public PictureModeCommon.PictureMode pictureMode;
            public Element element;
        }

        /// <summary>
        /// Classifies every mode this menu knows. Dictionary.Add throws on a repeated key, so each
        /// mode may appear once. Modes absent here are never listed by UpdateNormalData.
        /// </summary>
        private void InitializePictureTypeData()
        {
            pictureTypeData.Add(PictureModeCommon.PictureMode.Dynamic, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.DynamicHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.MultiviewDynamic, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.Entertain, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.DynamicPcHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.Standard, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.MultiviewStandard, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.StandardHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcStandard, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcStandardHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.Eco, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.MultiviewEco, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.EcoHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.Movie, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.MultiviewMovie, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.MovieHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.CalNight, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.CalDay, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.CalNightHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.CalDayHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.AdativePicture, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.AdativePictureHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.ComfortPicture, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.ComfortPictureHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.AICustomization, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.AICustomizationHdr, PictureType.NormalType);
            // The retail modes are neither listed nor confirmed on projectors.
            if (!FSSystemProperty.IsProjector)
            {
                pictureTypeData.Add(PictureModeCommon.PictureMode.RetailBright, PictureType.NormalType);
                pictureTypeData.Add(PictureModeCommon.PictureMode.RetailDark, PictureType.NormalType);
            }
            pictureTypeData.Add(PictureModeCommon.PictureMode.FilmMaker, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.FilmMakerHdr, PictureType.NormalType);
            // From here on every entry is Dim: game, PC game, SeeColors and TVAccess modes, each
            // shown as the only entry while active.
            pictureTypeData.Add(PictureModeCommon.PictureMode.Game, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameHdr, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameHdrBasic, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameHdrAdv, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameHdr10p, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameHdr10pAdv, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGame, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameHdr, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameHdrAdv, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameHdr10p, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameHdr10pAdv, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameHdrBasic, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameOrg, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameCustom1, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameCustom2, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameOrg, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameCustom1, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameCustom2, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameBoost, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameBoostHdr, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameFreeSyncPro, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePCFreeSyncPro, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameHdrAmd, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcHdrAmd, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameRpg, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameRts, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameFps, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameSports, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcRpg, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcRts, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcFps, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcSports, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.SeeColors, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.TVAccess, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.TVAccessGame, PictureType.Dim);
        }

        /// <summary>
        /// Maps each mode to the UI type used to build its element, and in OnVconfCallBack to
        /// recognise game modes. Several modes share a UI type; for example all three Movie
        /// variants map to Filmmaker.
        /// </summary>
        private void InitializePictureUiData()
        {
            // Key: enum AvocPictureModee, Value: eUIType
            pictureUiData.Add(PictureModeCommon.PictureMode.Dynamic, ResourcePictureMode.UIType.Default);
            pictureUiData.Add(PictureModeCommon.PictureMode.DynamicHdr, ResourcePictureMode.UIType.Default);
            pictureUiData.Add(PictureModeCommon.PictureMode.MultiviewDynamic, ResourcePictureMode.UIType.Default);
            pictureUiData.Add(PictureModeCommon.PictureMode.Entertain, ResourcePictureMode.UIType.Entertain);
            pictureUiData.Add(PictureModeCommon.PictureMode.DynamicPcHdr, ResourcePictureMode.UIType.Entertain);
            pictureUiData.Add(PictureModeCommon.PictureMode.Standard, ResourcePictureMode.UIType.Standard);
            pictureUiData.Add(PictureModeCommon.PictureMode.MultiviewStandard, ResourcePictureMode.UIType.Standard);
            pictureUiData.Add(PictureModeCommon.PictureMode.StandardHdr, ResourcePictureMode.UIType.Standard);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcStandard, ResourcePictureMode.UIType.PcStandard);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcStandardHdr, ResourcePictureMode.UIType.PcStandard);
            pictureUiData.Add(PictureModeCommon.PictureMode.Movie, ResourcePictureMode.UIType.Filmmaker);
            pictureUiData.Add(PictureModeCommon.PictureMode.MultiviewMovie, ResourcePictureMode.UIType.Filmmaker);
            pictureUiData.Add(PictureModeCommon.PictureMode.MovieHdr, ResourcePictureMode.UIType.Filmmaker);
            pictureUiData.Add(PictureModeCommon.PictureMode.CalNight, ResourcePictureMode.UIType.CalNight);
            pictureUiData.Add(PictureModeCommon.PictureMode.CalDay, ResourcePictureMode.UIType.CalDay);
            pictureUiData.Add(PictureModeCommon.PictureMode.CalNightHdr, ResourcePictureMode.UIType.CalHDRNight);
            pictureUiData.Add(PictureModeCommon.PictureMode.CalDayHdr, ResourcePictureMode.UIType.CalHDRDay);
            // As in InitializePictureTypeData, the retail modes exist only when the device is not
            // a projector.
            if (!FSSystemProperty.IsProjector)
            {
                pictureUiData.Add(PictureModeCommon.PictureMode.RetailBright, ResourcePictureMode.UIType.RetailGradeBright);
                pictureUiData.Add(PictureModeCommon.PictureMode.RetailDark, ResourcePictureMode.UIType.RetailGradeDark);
            }
            pictureUiData.Add(PictureModeCommon.PictureMode.Game, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGame, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameBoost, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameRpg, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameRts, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameFps, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameSports, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcRpg, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcRts, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcFps, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcSports, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdr, ResourcePictureMode.UIType.GameHDRType);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdrBasic, ResourcePictureMode.UIType.GameHDRType);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdrAdv, ResourcePictureMode.UIType.GameHDRType);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdr10p, ResourcePictureMode.UIType.GameHDR10PlusType);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdr10pAdv, ResourcePictureMode.UIType.GameHDR10PlusType);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdr, ResourcePictureMode.UIType.GameHDRType);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdrBasic, ResourcePictureMode.UIType.GameHDRType);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdrAdv, ResourcePictureMode.UIType.GameHDRType);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdr10p, ResourcePictureMode.UIType.GameHDR10PlusType);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdr10pAdv, ResourcePictureMode.UIType.GameHDR10PlusType);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameOrg, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameCustom1, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameCustom2, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameOrg, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameCustom1, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameCustom2, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameBoostHdr, ResourcePictureMode.UIType.GameHDRType);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameFreeSyncPro, ResourcePictureMode.UIType.GameFreeSyncPro);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePCFreeSyncPro, ResourcePictureMode.UIType.GameFreeSyncPro);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdrAmd, ResourcePictureMode.UIType.GameHDRType);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcHdrAmd, ResourcePictureMode.UIType.GameHDRType);
            pictureUiData.Add(PictureModeCommon.PictureMode.SeeColors, ResourcePictureMode.UIType.SeeColors);
            // On this projector variant both adaptive picture modes share one UI type instead of
            // separate SDR and HDR types.
            if (ProjectorCommon.Flag24YProjector)
            {
                pictureUiData.Add(PictureModeCommon.PictureMode.AdativePicture, ResourcePictureMode.UIType.Optimized24YType);
                pictureUiData.Add(PictureModeCommon.PictureMode.AdativePictureHdr, ResourcePictureMode.UIType.Optimized24YType);
            }
            else
            {
                pictureUiData.Add(PictureModeCommon.PictureMode.AdativePicture, ResourcePictureMode.UIType.Optimized);
                pictureUiData.Add(PictureModeCommon.PictureMode.AdativePictureHdr, ResourcePictureMode.UIType.OptimizedHDR);
            }
            pictureUiData.Add(PictureModeCommon.PictureMode.ComfortPicture, ResourcePictureMode.UIType.Comfort);
            pictureUiData.Add(PictureModeCommon.PictureMode.ComfortPictureHdr, ResourcePictureMode.UIType.ComfortHDR);
            pictureUiData.Add(PictureModeCommon.PictureMode.AICustomization, ResourcePictureMode.UIType.AI);
            pictureUiData.Add(PictureModeCommon.PictureMode.AICustomizationHdr, ResourcePictureMode.UIType.AIHDR);
            pictureUiData.Add(PictureModeCommon.PictureMode.Eco, ResourcePictureMode.UIType.Eco);
            pictureUiData.Add(PictureModeCommon.PictureMode.MultiviewEco, ResourcePictureMode.UIType.Eco);
            pictureUiData.Add(PictureModeCommon.PictureMode.EcoHdr, ResourcePictureMode.UIType.Eco);
            pictureUiData.Add(PictureModeCommon.PictureMode.TVAccess, ResourcePictureMode.UIType.TVAccess);
            pictureUiData.Add(PictureModeCommon.PictureMode.TVAccessGame, ResourcePictureMode.UIType.TVAccess);
            pictureUiData.Add(PictureModeCommon.PictureMode.FilmMaker, ResourcePictureMode.UIType.FilmMakerHDR);
            pictureUiData.Add(PictureModeCommon.PictureMode.FilmMakerHdr, ResourcePictureMode.UIType.FilmMakerHDR);
        }
    }
}
