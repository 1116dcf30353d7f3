/*
 * Drives the sleep-timer settings tile, with one element per preset: off, 30, 60, 120 and 180
 * minutes. The chosen preset's index is saved in an int config key and the remaining minutes in a
 * string config key. A selection passes through OnSelected and ToggleSleepTimerType to
 * RestartTimer, and OnTimer later writes both keys through SetSleepTimer. Change callbacks on
 * those keys switch the current element between its preset text and a custom remaining time.
 * Enable-checker callbacks for SLEEP_TIMER and OFF_TIMER set the tile's and sub-menus' enable
 * state, and useCache defers building elements until UpdateByOnShow.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using ResourceSleepTimer = Tizen.Tv.App.CoBA.Components.Setting.ResourceSleepTimer;

namespace Tizen.Tv.App.CoBA.Components.Setting {
    public sealed class CompSettingSleepTimer : CompSettingAcceleratorBase,
        IConfigIntListener, IConfigStrListener, IEnableListener, ITimer {
        public static readonly string CLASS_ID = "s/setting.layer.sleeptimer";

        /// <summary>
        /// The first five values match both the order of Elements and the int stored in
        /// KEY_SLEEPTIMER_SAVETIME, so a value converted with Convert.ToInt32 is used directly as
        /// an Elements index; TimerMax (5) has no element and no entry in sleepTimeData.
        /// </summary>
        private enum SleepTimerType {
            TimerOff,
            Timer30Min,
            Timer60Min,
            Timer120Min,
            Timer180Min,
            TimerMax,
            // The names of the tile elements' IDs (ResourceSleepTimer.UIType), which OnSelected parses.
            OFF = TimerOff, THIRTY_MIN = Timer30Min, SIXTY_MIN = Timer60Min, HUNDRED_TWENTY_MIN = Timer120Min, HUNDRED_EIGHTY_MIN = Timer180Min,
        }

        /// <summary>
        /// Current preset; OnTimer writes its int value to KEY_SLEEPTIMER_SAVETIME, so callers must
        /// assign it before the timer fires.
        /// </summary>
        private SleepTimerType sleepTimerType;
        /// <summary>
        /// Created lazily by RestartTimer and reused for each selection.
        /// </summary>
        private CSTimer valueSetTimer = null;
        /// <summary>
        /// Set when off (index 0) is chosen so the resulting "0" on KEY_SLEEPTIMER_SET is not
        /// handled; cleared only when a non-zero value arrives.
        /// </summary>
        private bool ignoreOffCallback = false;
        /// <summary>
        /// Minutes left, taken either from a preset or from KEY_SLEEPTIMER_SET.
        /// </summary>
        private int remainSleepTime = 0;
        /// <summary>
        /// Full minutes of the current preset; OnSleepRemainTimeChanged compares the remaining time
        /// with it to choose default or custom display.
        /// </summary>
        private int sleepTime = 0;
        /// <summary>
        /// Preset-to-minutes map; lacking TimerMax, most lookups are guarded with ContainsKey.
        /// </summary>
        private Dictionary<SleepTimerType, int> sleepTimeData = new Dictionary<SleepTimerType, int>();
        /// <summary>
        /// Records whether the int-key listener is registered, so focus changes never register or
        /// unregister it twice.
        /// </summary>
        private bool flagRegisterSaveTime = false;

        public CompSettingSleepTimer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId) {
            // Must run before CurrentSleepTimerType, which indexes sleepTimeData without a
            // ContainsKey check.
            InitializeSleepTimeData();

            // When cached, elements and the current preset are built later in UpdateByOnShow.
            if (!useCache) {
                Elements = new Element[] {
                    new SleepTimerElement(this, ResourceSleepTimer.UIType.OFF),
                    new SleepTimerElement(this, ResourceSleepTimer.UIType.THIRTY_MIN),
                    new SleepTimerElement(this, ResourceSleepTimer.UIType.SIXTY_MIN),
                    new SleepTimerElement(this, ResourceSleepTimer.UIType.HUNDRED_TWENTY_MIN),
                    new SleepTimerElement(this, ResourceSleepTimer.UIType.HUNDRED_EIGHTY_MIN)
                };

                sleepTimerType = CurrentSleepTimerType();

                // Example: a saved value of 2 gives Timer60Min and so Elements[2], the SIXTY_MIN
                // element.
                CurrentElement = Elements[Convert.ToInt32(sleepTimerType)];
            }
        }

        ~CompSettingSleepTimer() {
        }

        /// <summary>
        /// The string and enable listeners are removed only if Run registered them (not cached);
        /// the int listener is removed in either case, its flag making this harmless when absent.
        /// </summary>
        public override void OnExit() {
            base.OnExit();

            if (!useCache) {
                UnregisterUpdateHandler();
            }

            UnregisterUpdateHandler(true);
        }

        public static Component Alloc(Component parent, string instanceId) {
            return new CompSettingSleepTimer(parent, instanceId);
        }

        /// <summary>
        /// RegisterUpdateHandler(false) also calls UpdateEnable, right after
        /// UpdateCurrentItemInformation has done the same.
        /// </summary>
        public override void Run(int syncCount = 0) {
            base.Run(syncCount);

            if (!useCache) {
                UpdateCurrentItemInformation();

                RegisterUpdateHandler(false);
            }
        }

        /// <summary>
        /// Performs the element setup the constructor skipped when cached; force is false because
        /// UpdateCurrentItemInformation below calls UpdateEnable anyway.
        /// </summary>
        public override void UpdateByOnShow() {
            FSLogger.DebugC("UpdateByOnShow");
            if (useCache) {
                Elements = new Element[] {
                    new SleepTimerElement(this, ResourceSleepTimer.UIType.OFF),
                    new SleepTimerElement(this, ResourceSleepTimer.UIType.THIRTY_MIN),
                    new SleepTimerElement(this, ResourceSleepTimer.UIType.SIXTY_MIN),
                    new SleepTimerElement(this, ResourceSleepTimer.UIType.HUNDRED_TWENTY_MIN),
                    new SleepTimerElement(this, ResourceSleepTimer.UIType.HUNDRED_EIGHTY_MIN)
                };

                sleepTimerType = CurrentSleepTimerType();

                CurrentElement = Elements[Convert.ToInt32(sleepTimerType)];

                RegisterUpdateHandler(false, false);
            }

            // From here on OnSelected, OnUnfocused and OnExit treat the component as live.
            useCache = false;

            UpdateCurrentItemInformation();

            base.UpdateByOnShow();
        }

        /// <summary>
        /// Only menu items that are CompSettingMenuBase are changed; elements without menus and
        /// menu items of other types are skipped.
        /// </summary>
        private void UpdateSubMenu(bool enable) {
            foreach (Element element in Elements) {
                if (element.Menu == null) {
                    continue;
                }

                foreach (MenuItem menu in element.Menu) {
                    CompSettingMenuBase cMenu = menu as CompSettingMenuBase;
                    if (cMenu == null) {
                        continue;
                    }

                    cMenu.SetMenuEnable(enable);
                }
            }
        }

        public override bool WantToMaintainLastFocus() {
            return CheckMenuReturnType("offtimer");
        }

        public override string VoiceSelectCommandSid() {
            return "SID_SLEEP_TIMER";
        }

        /// <summary>
        /// In standby nothing is read or refreshed, so the display keeps its previous state.
        /// </summary>
        private void UpdateCurrentItemInformation() {
            if (IsStandByMode()) {
                Tizen.TV.Service.CoBA.Common.FSLogger.DebugC("Skip update stand by powerstate");
                return;
            }

            InitializeSleepRemainTime(CurrentSleepTimerType());

            UpdateEnable();
        }

        public override void OnFocused(Element element) {
            base.OnFocused(element);

            // While the tile is focused, changes to KEY_SLEEPTIMER_SAVETIME do not reach
            // OnSleepSaveTimeChanged.
            UnregisterUpdateHandler(true);
        }

        public override void OnUnfocused(Element element) {
            base.OnUnfocused(element);

            // Listening for preset changes resumes only for a live component.
            if (!useCache) {
                RegisterUpdateHandler(true);
            }
        }

        public override void OnSelected(Element element) {
            base.OnSelected(element);

            if (!settingEnable) {
                CompSettingCommon.ShowDisableMessage();
                return;
            }

            if (useCache) {
                return;
            }

            string targetType = CompSettingCommon.ParseElementID(element.ElementID);

            SleepTimerType enumType;

            // Case-insensitive parse against the alias names such as SIXTY_MIN, which share values
            // with the Timer members.
            if (Enum.TryParse<SleepTimerType>(targetType, true, out enumType)) {
                int sleepTimerValue = Convert.ToInt32(enumType);
                Tizen.TV.Service.CoBA.Common.FSLogger.DebugC("remainSleepTime: %d1 /sleepTimerType: %s1 -> %s2", remainSleepTime,
                                                             FSLogger.GetEnumName(sleepTimerType), FSLogger.GetEnumName((SleepTimerType)sleepTimerValue));
                // If a custom remaining time is running (not a mobile selection), any choice turns
                // the timer off; example: preset 60 with 42 left, selecting 30 gives off.
                if (!isMobileSelection && sleepTimeData.ContainsKey(sleepTimerType) && sleepTimeData[sleepTimerType] != remainSleepTime) {
                    sleepTimerType = ToggleSleepTimerType(0);
                } else {
                    sleepTimerType = ToggleSleepTimerType(sleepTimerValue);
                }

                // The element chosen by the returned preset is shown with its default text, not a
                // remaining time.
                CurrentElement = Elements[Convert.ToInt32(sleepTimerType)];
                ((SleepTimerElement)CurrentElement).SetDefaultData();

                UpdateItem();

                Tizen.TV.Service.CoBA.Core.KPIManager.SendSelect((Tizen.TV.Service.CoBA.Core.Component)this);
            } else {
                Tizen.TV.Service.CoBA.Common.FSLogger.ErrorC("Failed to parse element id: %s1, targetType: %s2",
                                                             element?.ElementID, targetType);
            }
        }

        /// <summary>
        /// Short code for each preset; TimerMax or any value outside the five presets is logged and
        /// gives "n".
        /// </summary>
        public override string AcceleratorInfo() {
            switch (sleepTimerType) {
            case SleepTimerType.TimerOff:
                return "ST_Off";
            case SleepTimerType.Timer30Min:
                return "ST_30";
            case SleepTimerType.Timer60Min:
                return "ST_60";
            case SleepTimerType.Timer120Min:
                return "ST_120";
            case SleepTimerType.Timer180Min:
                return "ST_180";
            default:
                FSLogger.ErrorC("Wrong Type: %s1", FSLogger.GetEnumName(sleepTimerType));
                return "n";
            }
        }

        private void InitializeSleepTimeData() {
            sleepTimeData.Add(SleepTimerType.TimerOff, 0);
            sleepTimeData.Add(SleepTimerType.Timer30Min, 30);
            sleepTimeData.Add(SleepTimerType.Timer60Min, 60);
            sleepTimeData.Add(SleepTimerType.Timer120Min, 120);
            sleepTimeData.Add(SleepTimerType.Timer180Min, 180);
        }

        /// <summary>
        /// The parameter hides the field of the same name; in the else branch only CurrentElement
        /// changes, the field keeps its value.
        /// </summary>
        private void InitializeSleepRemainTime(SleepTimerType sleepTimerType) {
            string remainTime;

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.KEY_SLEEPTIMER_SET, out remainTime);
            Tizen.TV.Service.CoBA.Common.FSLogger.DebugC("remainTime: %s1, sleepTimerType: %s2", remainTime, FSLogger.GetEnumName(sleepTimerType));

            // Example: preset Timer120Min with stored "75" shows a custom 75 on the current
            // element; stored "120", or preset off, selects the preset's own element with default
            // text.
            if (sleepTimerType != SleepTimerType.TimerOff && sleepTimeData.ContainsKey(sleepTimerType) && sleepTimeData[sleepTimerType] != int.Parse(remainTime, NumberStyles.Any, CultureInfo.InvariantCulture)) {
                remainSleepTime = int.Parse(remainTime, NumberStyles.Any, CultureInfo.InvariantCulture);
                Tizen.TV.Service.CoBA.Common.FSLogger.DebugC("SetCustomData: %d1", remainSleepTime);
                ((SleepTimerElement)CurrentElement).SetCustomData(remainSleepTime);
            } else {
                CurrentElement = Elements[Convert.ToInt32(sleepTimerType)];
                ((SleepTimerElement)CurrentElement).SetDefaultData();
            }
        }

        /// <summary>
        /// Also sets the field sleepTimerType and sleepTime as side effects; a saved value outside
        /// 0 to 4 makes the dictionary lookup throw KeyNotFoundException.
        /// </summary>
        private SleepTimerType CurrentSleepTimerType() {
            int sleepSaveTime;

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_SLEEPTIMER_SAVETIME, out sleepSaveTime);
            sleepTimerType = (SleepTimerType)sleepSaveTime;

            FSLogger.DebugC("KEY_SLEEPTIMER_SAVETIME: %d1 /sleepTimerType: %s1", sleepSaveTime, FSLogger.GetEnumName(sleepTimerType));

            sleepTime = sleepTimeData[sleepTimerType];

            FSLogger.DebugC("sleepTime: %d1", sleepTime);

            return sleepTimerType;
        }

        /// <summary>
        /// Example: index 3 sets remainSleepTime and sleepTime to 120 and restarts the delay timer;
        /// config is written only later by OnTimer, using the field that the caller assigns from
        /// the return value.
        /// </summary>
        private SleepTimerType ToggleSleepTimerType(int targetIndex) {
            remainSleepTime = 0;

            if (targetIndex == 0) {
                ignoreOffCallback = true;
            }

            // An index with no entry, such as 5, leaves both minute fields at 0.
            if (sleepTimeData.ContainsKey((SleepTimerType)targetIndex)) {
                remainSleepTime = sleepTimeData[(SleepTimerType)targetIndex];
                FSLogger.DebugC("remainSleepTime: %d1", remainSleepTime);
            }

            sleepTime = remainSleepTime;

            RestartTimer();

            FSLogger.DebugC("Request Set sleep timer index: %d1", targetIndex);

            return (SleepTimerType)targetIndex;
        }

        /// <summary>
        /// Stopping before starting restarts any pending countdown, so quick successive selections
        /// lead to one write for the last choice.
        /// </summary>
        private void RestartTimer() {
            if (valueSetTimer == null) {
                try {
                    valueSetTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(500);

                    // If creation throws, the error is logged, the null-conditional calls below do
                    // nothing, and the selection is never written to config.
                    valueSetTimer?.SetHandler(this);
                } catch (Exception exception) {
                    FSLogger.ErrorC("Can't create timer %s1", exception.Message);
                }
            }

            valueSetTimer?.Stop(true);

            valueSetTimer?.Start();
        }

        /// <summary>
        /// Stops the timer after writing, so each restart leads to one write; returns true to the
        /// ITimer caller.
        /// </summary>
        public bool OnTimer() {
            FSLogger.DebugC("OnTimer");

            SetSleepTimer();

            valueSetTimer?.Stop(true);

            return true;
        }

        /// <summary>
        /// Example: with Timer60Min it saves 2 to KEY_SLEEPTIMER_SAVETIME and then "60" to
        /// KEY_SLEEPTIMER_SET, which can trigger both OnChange handlers.
        /// </summary>
        private void SetSleepTimer() {
            if (sleepTimeData.ContainsKey(sleepTimerType)) {
                remainSleepTime = sleepTimeData[sleepTimerType];
                FSLogger.DebugC("remainSleepTime: %d1", remainSleepTime);
            }

            sleepTime = remainSleepTime;

            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.KEY_SLEEPTIMER_SAVETIME, (int)sleepTimerType);
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.KEY_SLEEPTIMER_SET, remainSleepTime.ToString());

            FSLogger.DebugC("SetTimer Set sleep timer: %d1", (int)sleepTimerType);
        }

        /// <summary>
        /// unfocusRegister true handles only the int key and is guarded by flagRegisterSaveTime;
        /// false handles the string key and both enable keys, unguarded, and calls UpdateEnable
        /// when force is true.
        /// </summary>
        private void RegisterUpdateHandler(bool unfocusRegister = false, bool force = true) {
            if (unfocusRegister) {
                if (!flagRegisterSaveTime) {
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.KEY_SLEEPTIMER_SAVETIME, this);
                    flagRegisterSaveTime = true;
                }
            } else {
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.KEY_SLEEPTIMER_SET, this);
                Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.SLEEP_TIMER, this);
                Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.OFF_TIMER, this);

                if (force) {
                    UpdateEnable();
                }
            }
        }

        /// <summary>
        /// Mirrors RegisterUpdateHandler: the int key is removed only if the flag shows it was
        /// registered.
        /// </summary>
        private void UnregisterUpdateHandler(bool unfocusRegister = false) {
            if (unfocusRegister) {
                if (flagRegisterSaveTime) {
                    FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.KEY_SLEEPTIMER_SAVETIME, this);
                    flagRegisterSaveTime = false;
                }
            } else {
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.KEY_SLEEPTIMER_SET, this);
                Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.SLEEP_TIMER, this);
                Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.OFF_TIMER, this);
            }
        }

        /// <summary>
        /// Only KEY_SLEEPTIMER_SAVETIME is registered; any other key throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue) {
            switch (key) {
            case FSConfigAdapter.IntKey.KEY_SLEEPTIMER_SAVETIME:
                OnSleepSaveTimeChanged(key, changedValue);
                return;
            default:
                throw new Exception($"Unknown key:{key}");
            }
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue) {
            switch (key) {
            case FSConfigAdapter.StrKey.KEY_SLEEPTIMER_SET:
                // While the flag is set, every "0" is skipped, not just the first, until a
                // non-zero value clears it.
                if (ignoreOffCallback && changedValue.Equals("0")) {
                    Tizen.TV.Service.CoBA.Common.FSLogger.DebugC("Ignore off callback");
                    return;
                }

                if (!changedValue.Equals("0")) {
                    ignoreOffCallback = false;
                }

                OnSleepRemainTimeChanged(key, changedValue);
                return;
            default:
                throw new Exception($"Unknown key:{key}");
            }
        }

        /// <summary>
        /// Re-reads the saved preset, points CurrentElement at it, refreshes its text from the
        /// remaining-time key, then updates the whole component.
        /// </summary>
        private void OnSleepSaveTimeChanged(FSConfigAdapter.IntKey key, int changedValue) {
            FSLogger.DebugC("OnSleepSaveTimeChanged key : %s1 /changedValue: %d1", FSLogger.GetEnumName(key), changedValue);

            sleepTimerType = CurrentSleepTimerType();

            CurrentElement = Elements[Convert.ToInt32(sleepTimerType)];

            InitializeSleepRemainTime(sleepTimerType);

            UpdateAll();
        }

        /// <summary>
        /// Three cases: 0 shows the off element with default text; a value equal to sleepTime shows
        /// the current preset's default text; anything else is a custom time, e.g. sleepTime 60 and
        /// "59" shows 59.
        /// </summary>
        private void OnSleepRemainTimeChanged(FSConfigAdapter.StrKey key, string changedValue) {
            remainSleepTime = int.Parse(changedValue, NumberStyles.Any, CultureInfo.InvariantCulture);
            FSLogger.DebugC("remainSleepTime: %d1 /sleepTime: %d2", remainSleepTime, sleepTime);

            if (remainSleepTime == 0) {
                InitializeSleepRemainTime(SleepTimerType.TimerOff);

                UpdateItem();
            } else if (remainSleepTime == sleepTime) {
                ((SleepTimerElement)CurrentElement).SetDefaultData();

                UpdateItem();
            } else {
                FSLogger.DebugC("SetCustomData: %d1", remainSleepTime);
                ((SleepTimerElement)CurrentElement).SetCustomData(remainSleepTime);

                UpdateItem();
            }
        }

        /// <summary>
        /// Each checker entry is refreshed before its cached flag is read: OFF_TIMER controls the
        /// sub-menus and SLEEP_TIMER controls the tile.
        /// </summary>
        public override void UpdateEnable() {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.OFF_TIMER);
            bool isOffTimerCachedEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.OFF_TIMER, out isOffTimerCachedEnable);
            UpdateSubMenu(isOffTimerCachedEnable);

            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.SLEEP_TIMER);
            bool isSleepTimerCachedEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.SLEEP_TIMER, out isSleepTimerCachedEnable);
            SetEnableStatus(isSleepTimerCachedEnable);
        }

        /// <summary>
        /// The key that changed uses the value passed in and the other key uses its cached flag;
        /// any key other than SLEEP_TIMER is handled as OFF_TIMER.
        /// </summary>
        public void OnChange(string key, bool changedValue) {
            Tizen.TV.Service.CoBA.Common.FSLogger.DebugC("key: %s1, changedValue: %s2", key, changedValue ? "T" : "F");

            if (key == CompSettingEnableChecker.SLEEP_TIMER) {
                bool isOffTimerCachedEnable;
                Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.OFF_TIMER, out isOffTimerCachedEnable);
                UpdateSubMenu(isOffTimerCachedEnable);
                SetEnableStatus(changedValue);
            } else {
                bool isSleepTimerCachedEnable;
                Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.SLEEP_TIMER, out isSleepTimerCachedEnable);
                UpdateSubMenu(changedValue);
                SetEnableStatus(isSleepTimerCachedEnable);
            }
        }
    }
}
