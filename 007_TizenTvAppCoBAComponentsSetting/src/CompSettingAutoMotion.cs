/*
 * Presents the Auto Motion Plus picture setting as a choice among Off, Auto and Custom, and writes
 * the chosen mode through Avocd.AvocSetAutoMotionPlus. Elements are built from a fixed
 * mode-to-UI-type table, plus an index-to-mode table that links list positions back to modes; the
 * mode returned by CurrentAutoMotion picks CurrentElement. A selection is parsed back to a UI
 * type, mapped to an index and written, then CurrentElement is reread. Input, picture-mode and
 * power notifications feed a refresh that a one-shot timer debounces, and enable state is
 * recomputed from the enable checker and the power on/off config. Handlers are registered in Run,
 * or on first show for a cached instance, and removed in OnExit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Avoc;

namespace Tizen.Tv.App.CoBA.Components.Setting {

    // This component has no children.
    public sealed partial class CompSettingAutoMotion : CompSettingAcceleratorBase, IConfigIntListener, IEnableListener, ITvsSignalListener, ITimer, IAdditionalConfigIntListener {
        /// <summary>
        /// Identifier passed to the base constructor; Alloc is the factory that builds instances
        /// under it.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.automotion";

        /// <summary>
        /// Debounce window for refreshes: the one-shot timer created in Run uses this delay, and
        /// events arriving before it fires are folded into a single trailing refresh.
        /// </summary>
        private static readonly uint TIMER_UPDATE_DELAY = 800;
        /// <summary>
        /// Sentinel returned by the index lookups when a mode or UI type has no list position;
        /// callers check for it before indexing Elements or autoMotionData.
        /// </summary>
        private const  int INVALID_INDEX = -1;

        /// <summary>
        /// Position in Elements, and key in autoMotionData, of the mode last read or written;
        /// GenerateElements resets it to 0 until a lookup sets it again.
        /// </summary>
        private int currentIndex = 0;

        /// <summary>
        /// Numbers 1 and 3 have no member here, so a current mode with either value finds no
        /// element and the lookups return INVALID_INDEX; INVALID itself only marks a failed lookup
        /// and is never stored in either table.
        /// </summary>
        private enum AutoMotionMode : int {
            INVALID = -1,
            Off = 0,
            // 50 = 1  (see ePQ_ImageAutoMotionPlusMode)
            Auto = 2,
            // 100 = 3 (see ePQ_ImageAutoMotionPlusMode)
            Custom = 4,
        }

        /// <summary>
        /// Fixed table of offered modes and their UI types, filled once by
        /// InitializeAutoMotionUiData; its enumeration order sets the order of the elements.
        /// </summary>
        private Dictionary<AutoMotionMode, ResourceAutoMotion.UIType> autoMotionUiTypeData = new Dictionary<AutoMotionMode, ResourceAutoMotion.UIType>();
        /// <summary>
        /// Maps list position to mode and is rebuilt by GenerateElements on each refresh, so its
        /// keys run 0 to Count-1 and match positions in Elements.
        /// </summary>
        private Dictionary<int, AutoMotionMode> autoMotionData = new Dictionary<int, AutoMotionMode>();

        /// <summary>
        /// Stays null if Run fails to obtain a timer, in which case every refresh runs at once
        /// without debouncing.
        /// </summary>
        private CSTimer updateTimer = null;
        /// <summary>
        /// True from the first refresh of a burst until OnTimer runs; while it is set, further
        /// events only restart the timer.
        /// </summary>
        private bool timerInProgress = false;
        /// <summary>
        /// Set when an event arrives inside the window so OnTimer knows a trailing refresh is owed;
        /// cleared after that refresh.
        /// </summary>
        private bool updateRequested = false;

        /// <summary>
        /// The UI table is filled first because GenerateElements reads it; when useCache is set,
        /// building the elements and current selection waits for UpdateByOnShow.
        /// </summary>
        public CompSettingAutoMotion(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId) {
            InitializeAutoMotionUiData();
            if (!useCache) {
                GenerateElements();
                SetCurrentElement();
            }
        }

        /// <summary>
        /// The timer is created here after base.Run; a failure is only logged and leaves
        /// updateTimer null. Handlers are registered only by non-cached instances, while cached
        /// ones register on first show.
        /// </summary>
        public override void Run(int syncCount = 0) {
            base.Run(syncCount);
            try {
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
                updateTimer.SetHandler(this);
            } catch (Exception e) {
                FSLogger.ErrorC("Can't create timer %s1", (long)9999999, (long)9999999, (long)9999999, (long)9999999, (long)9999999, e.Message, (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "Run", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 58);
            }

            if (!useCache) {
                RegisterUpdateHandler();
            }
        }

        /// <summary>
        /// Called once from the constructor; a second call would throw, since Dictionary.Add
        /// rejects a key that is already present.
        /// </summary>
        private void InitializeAutoMotionUiData() {
            autoMotionUiTypeData.Add(AutoMotionMode.Off, ResourceAutoMotion.UIType.OFF);
            autoMotionUiTypeData.Add(AutoMotionMode.Auto, ResourceAutoMotion.UIType.AUTO);
            autoMotionUiTypeData.Add(AutoMotionMode.Custom, ResourceAutoMotion.UIType.CUSTOM);
        }

        /// <summary>
        /// Looks up the element of the mode from CurrentAutoMotion and makes it CurrentElement. If
        /// no element matches, the thrown exception is caught and logged here, so CurrentElement
        /// keeps its previous value while currentIndex is left at -1.
        /// </summary>
        private void SetCurrentElement() {
            try {
                currentIndex = GetCurrentAutoMotionIndex();
                FSLogger.DebugC("currentIndex: %d1, Elements.Length: %d2", (long)currentIndex, (long)Elements.Length, (long)9999999, (long)9999999, (long)9999999, (string)null, (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "SetCurrentElement", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 79);

                if (currentIndex == INVALID_INDEX) {
                    // Thrown only to reach the catch below, which logs it; no exception leaves
                    // this method.
                    throw new global::System.Exception("currentIndex is invalid");
                }

                // The index is an autoMotionData key, which lines up with Elements because
                // GenerateElements builds both together.
                CurrentElement = Elements[currentIndex];
            } catch (Exception ex) {
                FSLogger.Exception(ex, "SetCurrentElement", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 88);
            }
        }

        /// <summary>
        /// Searches autoMotionData by value; DefaultIfEmpty supplies the (-1, INVALID) pair so
        /// First never throws on no match. Example: if the mode is Custom and Custom sits at key 2,
        /// the result is 2; if the mode has the value 1, no pair matches and the result is -1.
        /// </summary>
        private int GetCurrentAutoMotionIndex() {
            AutoMotionMode currentAutoMotionMode = CurrentAutoMotion();
            var pairFound = autoMotionData.Where(p => p.Value == currentAutoMotionMode).DefaultIfEmpty(new KeyValuePair<int, AutoMotionMode>(INVALID_INDEX, AutoMotionMode.INVALID)).First();

            if (pairFound.Value == AutoMotionMode.INVALID) {
                FSLogger.DebugC("Fail to find", (long)9999999, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (string)null, (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "GetCurrentAutoMotionIndex", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 98);
                return INVALID_INDEX;
            } else {
                FSLogger.DebugC("index: %d1", (long)pairFound.Key, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (string)null, (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "GetCurrentAutoMotionIndex", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 102);
                return pairFound.Key;
            }
        }

        /// <summary>
        /// A cached instance registers here with force false, so the registration itself skips
        /// UpdateEnable and enable state is refreshed by way of UpdateCurrentElement. Clearing
        /// useCache afterwards means OnExit will unregister and later shows will not register
        /// again.
        /// </summary>
        public override void UpdateByOnShow() {
            FSLogger.DebugC("UpdateByOnShow", (long)9999999, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (string)null, (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "UpdateByOnShow", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 108);
            if (useCache) {
                RegisterUpdateHandler(false);
            }

            UpdateCurrentElement();
            useCache = false;

            base.UpdateByOnShow();
        }

        /// <summary>
        /// Rebuilds the index table and a new Element array on every call, so element objects are
        /// replaced on each refresh; each element gets its UI type and the current settingEnable
        /// value. Example: three modes give keys 0, 1 and 2 and three elements.
        /// </summary>
        private void GenerateElements() {
            currentIndex = 0;
            autoMotionData.Clear();
            int idx = 0;

            // Keys follow the enumeration order of autoMotionUiTypeData, starting at 0 with no
            // gaps.
            foreach (KeyValuePair<AutoMotionMode, ResourceAutoMotion.UIType> pair in this.autoMotionUiTypeData) {
                autoMotionData.Add(idx++, pair.Key);
            }

            Elements = new Element[autoMotionData.Count];

            for (int i = 0; i < autoMotionData.Count; i++) {
                FSLogger.DebugC("Index: %d1, Mode: %s1, UIType: %s2", (long)i, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (autoMotionData[i]).GetEnumName(), (autoMotionUiTypeData[autoMotionData[i]]).GetEnumName(), (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "GenerateElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 133);
                // The UI type is found through the mode at position i, so element i and
                // autoMotionData[i] always describe the same mode.
                Elements[i] = new AutoMotionElement(this, autoMotionUiTypeData[autoMotionData[i]], settingEnable);
            }
        }

        ~CompSettingAutoMotion() {
        }

        /// <summary>
        /// Unregistration is skipped while useCache is still set, which is the case where neither
        /// Run nor UpdateByOnShow has registered.
        /// </summary>
        public override void OnExit() {
            FSLogger.DebugC("CompSettingAutoMotion OnExit", (long)9999999, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (string)null, (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "OnExit", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 144);
            base.OnExit();
            if (!useCache) {
                UnregisterUpdateHandler();
            }
        }

        /// <summary>
        /// Factory with the constructor's signature, returning a new instance on each call.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId) {
            return new CompSettingAutoMotion(parent, instanceId);
        }

        /// <summary>
        /// String id of the voice select command for this setting.
        /// </summary>
        public override string VoiceSelectCommandSid() {
            return "SID_AUTO_MOTION_PLUS_KR_17";
        }

        /// <summary>
        /// After the base handling, selection stops when AutoMotionCommon.ShowDisableInfomation
        /// returns true or while the instance is still cached. Otherwise the element id is parsed
        /// into a UI type, mapped to a list index and written; the selection is then reread from
        /// CurrentAutoMotion, not assumed, before the item is redrawn and a KPI select is sent.
        /// </summary>
        public override void OnSelected(Element element) {
            base.OnSelected(element);

            if (AutoMotionCommon.ShowDisableInfomation()) {
                return;
            }

            if (useCache) {
                return;
            }
            string elementId = CompSettingCommon.ParseElementID(element.ElementID);
            // The case-insensitive parse lets an element id differ in letter case from the UIType
            // member names.
            if (Enum.TryParse(elementId, true, out ResourceAutoMotion.UIType targetType)) {
                int targetIndex = GetAutoMotionIndex(targetType);
                if (targetIndex == INVALID_INDEX) {
                    FSLogger.ErrorC("targetIndex is invalid", (long)9999999, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (string)null, (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "OnSelected", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 183);
                } else {
                    ToggleAutoMotionMode(targetIndex);
                    SetCurrentElement();
                    UpdateItem();
                    KPIManager.SendSelect(this);
                }
            } else {
                // A parse failure is only logged, and the mode and current element stay unchanged.
                FSLogger.ErrorC("Failed to parse element id: %s1, targetType: %s2", (long)9999999, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (element?.ElementID)!, elementId!, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "OnSelected", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 194);
            }
        }

        /// <summary>
        /// Two lookups: UI type to mode in the fixed table, then mode to position in
        /// autoMotionData. Casting to nullable makes FirstOrDefault yield null rather than a
        /// default of Off or index 0, so a missing entry is told apart from a real first entry.
        /// Example: CUSTOM maps to Custom, which at key 2 returns 2.
        /// </summary>
        private int GetAutoMotionIndex(ResourceAutoMotion.UIType uiType) {
            AutoMotionMode? targetMode = autoMotionUiTypeData.Where(p => p.Value == uiType).Select(p => (AutoMotionMode?)p.Key).FirstOrDefault();

            if (targetMode == null) {
                FSLogger.DebugC("Fail to find data", (long)9999999, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (string)null, (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "GetAutoMotionIndex", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 203);
                return INVALID_INDEX;
            }

            int? index = autoMotionData.Where(p => p.Value == targetMode).Select(p => (int?)p.Key).FirstOrDefault();
            if (index == null) {
                FSLogger.DebugC("Fail to find data", (long)9999999, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (string)null, (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "GetAutoMotionIndex", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 209);
                return INVALID_INDEX;
            } else {
                FSLogger.DebugC("index: %d1", (long)index, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (string)null, (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "GetAutoMotionIndex", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 212);
                return (int)index;
            }
        }

        /// <summary>
        /// The accelerator string is "AM_" plus the enum name, for example "AM_Auto"; a value
        /// without a member is printed as its number.
        /// </summary>
        public override string AcceleratorInfo() {
            return "AM_" + CurrentAutoMotion();
        }

        // --------------------------------------------------------
        // Related to Auto Update
        // --------------------------------------------------------
        private void RegisterUpdateHandler(bool force = true) {
            //현재 선택된 설정항목 갱신
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SIG_TV_INPUT_UPDATED, this);

            // Together with the input-signal subscription above, this registers for picture-mode
            // changes, the power on/off config, the auto motion enable checker and the
            // home-setting config. UnregisterUpdateHandler removes exactly this set, and force
            // only decides whether UpdateEnable runs at the end.
            Avocd.PictureModeChanged += this.OnAvocPictureModeChanged;

            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.VCONFKEY_POWER_ON_OFF_INT, this);

            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.AUTO_MOTION, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);

            if (force) {
                UpdateEnable();
            }
        }


        /// <summary>
        /// Mirrors RegisterUpdateHandler item for item; the event removal uses the same method, so
        /// the handler added there is taken off.
        /// </summary>
        private void UnregisterUpdateHandler() {
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.SIG_TV_INPUT_UPDATED, this);

            Avocd.PictureModeChanged -= this.OnAvocPictureModeChanged;

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.VCONFKEY_POWER_ON_OFF_INT, this);

            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.AUTO_MOTION, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);
        }

        /// <summary>
        /// Callback for the IntKey registration of the power on/off config; any change starts the
        /// debounced refresh of elements, selection and enable state.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue) {
            FSLogger.DebugC("OnCommonConfigChanged key : %s1 /changedValue: %d1",
                        (long)changedValue, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (key.GetEnumName()), (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "OnChange", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 245);
            UpdateCurrentElement();
        }

        /// <summary>
        /// e may be null, and the null-conditional guards only the log; the option value is not
        /// used, because the refresh reads the mode again.
        /// </summary>
        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e) {
            FSLogger.DebugC("OnAvocPictureModeChanged changedValue: %d1",
                    (long)(e?.Option ?? -1), (long)9999999, (long)9999999, (long)9999999, (long)9999999, (string)null, (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "OnAvocPictureModeChanged", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 251);
            UpdateCurrentElement();
        }
        /// <summary>
        /// Only input updates start a refresh; other signals are logged and ignored.
        /// </summary>
        public void OnTvsSignalReceived(SignalType signal) {
            FSLogger.DebugC("OnTvsSignalReceived signal: %s1",
                    (long)9999999, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (signal.GetEnumName()), (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "OnTvsSignalReceived", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 257);
            if (signal == SignalType.SIG_TV_INPUT_UPDATED) {
                UpdateCurrentElement();
            }
        }

        /// <summary>
        /// Refreshes only while the quick setting show state is true. Within one timer window the
        /// first event refreshes at once and later ones set updateRequested and restart the timer,
        /// so a burst gives one immediate and one trailing refresh.
        /// </summary>
        private void UpdateCurrentElement() {
            if (!CompSettingCommon.QuickSettingShowState()) {
                // home이나 settings이 아닌 경우 동작하지 않음.
                return;
            }

            FSLogger.DebugC("timerInProgress:%s1",
                    (long)9999999, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (timerInProgress ? "T" : "F"), (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "UpdateCurrentElement", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 273);

            // Without a timer there is no debounce window, so refresh at once.
            if (updateTimer == null) {
                UpdateAsync();
                return;
            }

            // Stopping before starting restarts the countdown, so the trailing refresh waits until
            // a full delay passes with no new event.
            if (timerInProgress) {
                updateRequested = true;
                updateTimer.Stop(true);
                updateTimer.Start("UpdateCurrentElement", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 278);
                return;
            }

            // The first event in a quiet period refreshes at once and opens the window.
            updateTimer.Start("UpdateCurrentElement", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 282);
            // Cleared only by OnTimer, so every event until then takes the branch above.
            timerInProgress = true;

            UpdateAsync();
        }

        /// <summary>
        /// Runs synchronously on the caller: it rebuilds tables and elements, repoints
        /// CurrentElement, then recomputes enable state. SetCurrentElement must follow
        /// GenerateElements because it indexes the newly built Elements.
        /// </summary>
        private void UpdateAsync() {
            GenerateElements();
            SetCurrentElement();
            UpdateEnable();
        }

        /// <summary>
        /// currentIndex is set before the write and kept even when AvocSetAutoMotionPlus fails or
        /// throws; both cases are only logged, and the caller's SetCurrentElement then sets
        /// currentIndex again from CurrentAutoMotion.
        /// </summary>
        private void ToggleAutoMotionMode(int targetIndex) {
            FSLogger.DebugC("Previous Index: %d1, autoMotionData.Count(): %d2", (long)currentIndex, (long)autoMotionData.Count(), (long)9999999, (long)9999999, (long)9999999, (string)null, (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "ToggleAutoMotionMode", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 322);
            currentIndex = targetIndex;
            FSLogger.DebugC("Set Index: %d1, Set Mode: %s1", (long)currentIndex, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (autoMotionData[currentIndex]).GetEnumName(), (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "ToggleAutoMotionMode", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 324);

            using (new CheckDeadlock("ToggleAutoMotionMode AvocSetAutoMotionPlus", "ToggleAutoMotionMode", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 326)) {
                try {
                    // The write runs inside the CheckDeadlock scope opened above and uses
                    // AVOC_SAVE_TYPE_ALL; targetIndex was checked against INVALID_INDEX by the
                    // caller.
                    SCC_ERR_T ret = Avocd.AvocSetAutoMotionPlus(autoMotionData[currentIndex], AvocSaveType.AVOC_SAVE_TYPE_ALL);

                    if (ret != SCC_ERR_T.SCC_ERR_OK) {
                        FSLogger.ErrorC("AvocSetAutoMotionPlus is failed", (long)9999999, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (string)null, (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "ToggleAutoMotionMode", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 332);
                    }
                } catch (Exception e) {
                    FSLogger.Exception(e, "ToggleAutoMotionMode", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 337);
                }
            }
        }

        /// <summary>
        /// Asks the enable checker to recompute the auto motion flag, reads it back from the
        /// checker's cache, then disables the menu when the power on/off config equals 1 or the
        /// flag is false. Example: flag true and config 0 enables; config 1 disables whatever the
        /// flag.
        /// </summary>
        public override void UpdateEnable() {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.AUTO_MOTION);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.AUTO_MOTION, out bool isEnabled);
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VCONFKEY_POWER_ON_OFF_INT, out int curValue);

            if (curValue == 1 || !isEnabled) {
                SetEnableStatus(false);
            } else {
                SetEnableStatus(true);
            }
        }

        /// <summary>
        /// Enable-checker callback applying the same rule as UpdateEnable, but taking the flag from
        /// changedValue instead of the checker's cache; key is only logged.
        /// </summary>
        public void OnChange(string key, bool changedValue) {
            FSLogger.DebugC("key: %s1, changedValue: %s2",
                    (long)9999999, (long)9999999, (long)9999999, (long)9999999, (long)9999999, key, (changedValue ? "T" : "F"), (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "OnChange", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 359);
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VCONFKEY_POWER_ON_OFF_INT, out int curValue);

            if (curValue == 1 || !changedValue) {
                SetEnableStatus(false);
            } else {
                SetEnableStatus(true);
            }
        }

        /// <summary>
        /// Int-change callback with a string key; any value only recomputes enable state and does
        /// not rebuild the elements.
        /// </summary>
        public void OnChange(string key, int changedValue) {
            FSLogger.DebugC("key: %s1 /changedValue: %d1",
                        (long)changedValue, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (key), (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "OnChange", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 373);
            UpdateEnable();
        }
        /// <summary>
        /// TimerCallback
        /// </summary>
        /// <returns>
        /// Returns false if periodic is false or stop
        /// </returns>
        public bool OnTimer() {
            // Ends a debounce window: runs the owed trailing refresh, if any, under autoLock, then
            // clears timerInProgress so the next event refreshes at once.
            FSLogger.DebugC("OnTimer", (long)9999999, (long)9999999, (long)9999999, (long)9999999, (long)9999999, (string)null, (string)null, (string)null, (string)null, (string)null, (double)9999999, (double)9999999, (double)9999999, (double)9999999, (double)9999999, "OnTimer", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-1.0.3/CompSetting/CompSetting/AutoMotion/CompSettingAutoMotion.cs", 379);
            if (updateRequested) {
                lock (autoLock) {
                    UpdateAsync();
                }
                updateRequested = false;
            }

            // Returning false keeps the timer from repeating; UpdateCurrentElement starts it again
            // for the next burst.
            timerInProgress = false;
            return false;
        }
    }
}
