/*
 * Drives the game-mode setting in the quick settings layer: it offers Off and On choices, plus
 * Auto when the platform reports support, and keeps the highlighted choice in step with the game
 * mode stored by the Avoc service. Reads go through CurrentGameMode and writes through
 * SetAvocMode, while user picks in OnSelected pass through ToggleGameMode, which may first ask for
 * confirmation in an energy-regulation message box. Picture-mode, picture-setting, game-item, TV
 * signal and vconf notifications all funnel into UpdateCurrentElement, which refreshes at once and
 * then uses a timer to fold further notifications inside the delay window into one trailing
 * refresh. Handlers are registered in Run or, for a cached instance, on first show, and removed in
 * OnExit.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Avoc;
using static Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Besides the accelerator base, it listens for BPI events, enable-state changes and TV
    /// signals, and acts as the handler of its own update timer.
    /// </summary>
    public sealed class CompSettingGameMode
        : CompSettingAcceleratorBase, OnBPIListener, IEnableListener, ITvsSignalListener, ITimer
    {
        public static readonly string CLASS_ID = "s/setting.layer.gamemode";
        /// <summary>
        /// Length of the debounce window, handed to the library timer factory in Run.
        /// </summary>
        private static readonly uint TIMER_UPDATE_DELAY = 800;

        /// <summary>
        /// Cached result of the auto-mode support flag, refreshed on every GenerateElements call;
        /// it decides whether the Auto element exists and whether Auto can be chosen.
        /// </summary>
        private bool autoModeEnable = false;

        /// <summary>
        /// Index into Elements of the shown choice; it equals the GameMode value because
        /// GenerateElements builds elements in Off, On, Auto order.
        /// </summary>
        private int currentIndex = (int)GameMode.Off;

        /// <summary>
        /// Mode waiting for the user's answer in the energy-regulation message box; the OK handler
        /// applies it and the Cancel handler may move it from On to Auto.
        /// </summary>
        private GameMode energyRegulationIndex = GameMode.Off;

        /// <summary>
        /// Stays null if timer creation fails in Run, in which case every update request is handled
        /// immediately.
        /// </summary>
        private CSTimer updateTimer = null;

        /// <summary>
        /// True from the first update request until OnTimer fires; while set, new requests only
        /// restart the timer.
        /// </summary>
        private bool timerInProgress = false;

        /// <summary>
        /// Marks that at least one request arrived during the debounce window, so OnTimer must run
        /// one trailing refresh.
        /// </summary>
        private bool updateRequested = false;

        public CompSettingGameMode(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {

            // A cached instance skips building here; its elements are rebuilt later through
            // UpdateByOnShow.
            if (!useCache)
            {
                GenerateElements();
                SetCurrentElement();
            }
        }

        /// <summary>
        /// An index of -1 means read the live mode from the service; any other value is used as the
        /// element index directly.
        /// </summary>
        private void SetCurrentElement(int index = -1)
        {
            try
            {
                if (index == -1)
                {
                    GameMode curGameMode = CurrentGameMode();
                    currentIndex = Convert.ToInt32(curGameMode);
                }
                else
                {
                    currentIndex = index;
                }

                FSLogger.DebugC($"autoModeEnable: {(autoModeEnable ? "T" : "F")}, index: {currentIndex}");

                // Guards the case where the service reports Auto but only two elements exist: with
                // Elements.Length 2 and index 2, the check 2 <= 2 holds and the Off element is
                // shown instead.
                if (Elements.Length <= currentIndex)
                {
                    FSLogger.DebugC("Avoc return game mode as AUTO, but element do not include Auto, just set Off");
                    currentIndex = (int)GameMode.Off;
                }

                CurrentElement = Elements[currentIndex];
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public void OnBPIEvent(BPIEvent e)
        {
            // When the GUI finishes showing, the stored mode is re-read and the elements are
            // rebuilt only if it differs from the shown index, so an unchanged mode costs no
            // rebuild.
            if (e == BPIEvent.ShowFinished)
            {
                FSLogger.DebugC("GUI ShowFinished");

                GameMode curGameMode = CurrentGameMode();
                int index = Convert.ToInt32(curGameMode);
                FSLogger.DebugC($"index: {index}, currentIndex: {currentIndex}");

                if (index != currentIndex)
                {
                    GenerateElements();
                    SetCurrentElement();
                    UpdateEnable();
                }
            }
        }

        private void GenerateElements()
        {
            // Support can change between calls, so the flag is re-read each time the element list
            // is rebuilt.
            autoModeEnable = GameModeCommon.FlagSupportAutoMode();
            FSLogger.ErrorC($"autoModeEnable: {(autoModeEnable ? "T" : "F")}");

            if (autoModeEnable)
            {
                Elements = new Element[]
                {
                    new GameModeElement(this, ResourceGameMode.UIType.Off, this.settingEnable),
                    new GameModeElement(this, ResourceGameMode.UIType.On, this.settingEnable),
                    new GameModeElement(this, ResourceGameMode.UIType.Auto, this.settingEnable),
                };
            }
            else
            {
                Elements = new Element[]
                {
                    new GameModeElement(this, ResourceGameMode.UIType.Off, this.settingEnable),
                    new GameModeElement(this, ResourceGameMode.UIType.On, this.settingEnable),
                };
            }
        }
        ~CompSettingGameMode()
        {
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            try
            {
                // Creating the timer can throw; the failure is only logged and the component then
                // works without debouncing.
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
                updateTimer.SetHandler(this);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"Can't create timer {e.Message}");
            }

            // Cached instances register their handlers on first show instead, see UpdateByOnShow.
            if (!useCache)
            {
                RegisterUpdateHandler(true);
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            // Mirrors the registration rule; after UpdateByOnShow clears useCache, exit does
            // unregister handlers that were registered on show.
            if (!useCache)
            {
                UnregisterUpdateHandler();
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingGameMode(parent, instanceId);
        }

        public override bool WantToMaintainLastFocus()
        {
            // Keeps the last focus only when the menu was entered from either of the two named
            // return types.
            return CheckMenuReturnType("accessibility-shortcuts") || CheckMenuReturnType("device-manager");
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_GAME_MODE_KR_MONITOR_ABBR_10";
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When the helper reports that it showed disable information, the selection is not
            // applied.
            if (GameModeCommon.ShowDisableInfomation())
            {
                return;
            }
            if (useCache)
            {
                return;
            }

            // The element ID is reduced to its type part and parsed case-insensitively against the
            // GameMode names, so an ID ending in "auto" maps to GameMode.Auto.
            string targetType = CompSettingCommon.ParseElementID(element.ElementID);

            if (Enum.TryParse(targetType, true, out GameMode gameMode))
            {
                GameMode newMode = ToggleGameMode(gameMode);
                SetCurrentElement(Convert.ToInt32(newMode));
                UpdateItem();

                KPIManager.SendSelect(this);
            }
            else
            {
                FSLogger.ErrorC($"Failed to parse element id: {element?.ElementID}, targetType: {targetType}");
            }
        }

        public override string AcceleratorInfo()
        {
            // Produces the enum name with a prefix, for example "GA_On" when the service reports
            // game mode on.
            return $"GA_{CurrentGameMode().ToString()}";
        }

        // Binding
        private void RegisterUpdateHandler(bool force)
        {
            // Each subscription made here has a matching removal in UnregisterUpdateHandler; both
            // lists must be kept in step.
            BPIFactory.GetInstance().RegisterEvent(this);

            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            Avocd.PictureSettingPeriod += OnAvocPictureSettingChanged;
            Avocd.GameItemChanged += OnAvocGameModeChanged;
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(Tizen.TV.Broadcast.TVService.Types.SignalType.TVS_SIGNAL_DPA_VDF_CHANGE, this);

            Tizen.TV.System.Vconf.NotifyKeyChanged("memory/detection/game", OnVRRChanged, IntPtr.Zero);

            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.GAME_MODE, this);

            // With force false, as on first show of a cached instance, the enable state is not
            // refreshed here because UpdateCurrentElement follows.
            if (force)
            {
                UpdateEnable();
            }
        }

        private void OnVRRChanged(IntPtr node, IntPtr userData)
        {
            FSLogger.DebugC("OnVRRChanged");
            UpdateCurrentElement();
        }

        private void OnAvocGameModeChanged(object? sender, AvocGameItemChangedEventArgs e)
        {
            FSLogger.DebugC("OnAvocGameModeChanged");
            UpdateCurrentElement();
        }

        private void OnAvocPictureSettingChanged(object? sender, AvocPictureSettingPeriodEventArgs e)
        {
            FSLogger.DebugC("OnAvocPictureSettingChanged");
            UpdateCurrentElement();
        }

        /// <summary>
        /// Reverses every subscription from RegisterUpdateHandler.
        /// </summary>
        private void UnregisterUpdateHandler()
        {
            BPIFactory.GetInstance().UnregisterEvent(this);

            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            Avocd.PictureSettingPeriod -= OnAvocPictureSettingChanged;
            Avocd.GameItemChanged -= OnAvocGameModeChanged;
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(Tizen.TV.Broadcast.TVService.Types.SignalType.TVS_SIGNAL_DPA_VDF_CHANGE, this);

            Tizen.TV.System.Vconf.IgnoreKeyChanged("memory/detection/game", OnVRRChanged);

            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.GAME_MODE, this);
        }

        public void OnTvsSignalReceived(Tizen.TV.Broadcast.TVService.Types.SignalType signal)
        {
            FSLogger.DebugC($"OnTvsSignalReceived signal: {FSLogger.GetEnumName(signal)}");
            // Only the VDF change signal triggers a refresh; other signals are logged and ignored.
            switch (signal)
            {
                case Tizen.TV.Broadcast.TVService.Types.SignalType.TVS_SIGNAL_DPA_VDF_CHANGE:
                    UpdateCurrentElement();
                    break;
                default:
                    break;
            }
        }

        private void OnAvocPictureModeChanged(object? sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.DebugC($"CompSettingGameMode OnAvocPictureModeChanged");
            UpdateCurrentElement();
        }

        /// <summary>
        /// Common entry for all change notifications, implementing a leading-edge update followed
        /// by at most one trailing update per timer window.
        /// </summary>
        private void UpdateCurrentElement()
        {
            // No refresh while the device is in standby or the quick settings are not shown; the
            // next show runs it through UpdateByOnShow.
            if (IsStandByMode())
            {
                FSLogger.Debug("CompSettingGameMode Skip update stand by powerstate");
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
                UpdateAsync();
                return;
            }
            // A request arriving inside the window restarts the timer, so a burst of notifications
            // yields one immediate and one trailing refresh after the last of them.
            if (timerInProgress)
            {
                updateRequested = true;
                updateTimer.Stop(true);
                updateTimer.Start();  // once update request is received, timer is reset.
            }
            else
            {
                updateTimer.Start();  // once update request is received, timer is set.
                timerInProgress = true;

                UpdateAsync();
            }
        }

        /// <summary>
        /// Rebuilds elements, reselects the live mode and refreshes the enable state, in that
        /// order, because selection indexes the new element array.
        /// </summary>
        private void UpdateAsync()
        {
            GenerateElements();
            SetCurrentElement();
            UpdateEnable();
        }

        /// <summary>
        /// Maps service values to the local enum: both ON and ON_GENERAL become On, AUTO becomes
        /// Auto, and any other value, a failed call or an exception becomes Off.
        /// </summary>
        private GameMode CurrentGameMode()
        {
            using var deadlockCheck = new CheckDeadlock("CurrentGameMode");
            try
            {
                AvocGameModee gameMode = AvocGameModee.AVOC_GAME_MODE_OFF;
                if (Avocd.AvocGetGameMode(AvocSaveTypee.AVOC_SAVE_TO_LOCAL, out gameMode) == AvocReturn.AVOC_RET_OK)
                {
                    FSLogger.DebugC($"AvocGetGameMode: {FSLogger.GetEnumName(gameMode)}");
                    if (gameMode == AvocGameModee.AVOC_GAME_MODE_ON
                        || gameMode == AvocGameModee.AVOC_GAME_MODE_ON_GENERAL)
                    {
                        return GameMode.On;
                    }
                    else if (gameMode == AvocGameModee.AVOC_GAME_MODE_AUTO)
                    {
                        return GameMode.Auto;
                    }
                }
                else
                {
                    FSLogger.ErrorC("AvocGetGameMode is failed");
                }
                return GameMode.Off;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return GameMode.Off;
            }
        }

        /// <summary>
        /// Returns the mode read from the service on entry, before any change is requested.
        /// </summary>
        private GameMode ToggleGameMode(GameMode targetMode)
        {
            GameMode currentMode = CurrentGameMode();

            // Auto is refused outright when unsupported, leaving the stored mode untouched.
            if (targetMode == GameMode.Auto && !autoModeEnable)
            {
                FSLogger.ErrorC("AutoMode not supported.");
                return currentMode;
            }

            // Under energy regulation, switching to On or Auto is deferred to the confirmation
            // box; switching to Off is always applied directly.
            if (CompSettingCommon.FlagEnergyRegulation && targetMode != GameMode.Off)
            {
                energyRegulationIndex = targetMode;
                // The option text fills the box's message template, naming On or Auto.
                string option = targetMode == GameMode.On ? ResourceGameMode.Text(ResourceGameMode.TextType.TextOn) : ResourceGameMode.Text(ResourceGameMode.TextType.TextAuto);
                ShowEnergyRegulationMessageBox(option);
            }
            else
            {
                SetAvocMode(targetMode);
            }

            return currentMode;
        }

        public override void UpdateEnable()
        {
            FSLogger.DebugC("UpdateEnable");
            // The checker is refreshed first so that UpdateEnableStatus reads an up-to-date cached
            // enable value.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.GAME_MODE);
            UpdateEnableStatus();
        }

        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC($"key: {key}, changedValue: {(changedValue ? "T" : "F")}");
            UpdateEnableStatus();
        }

        public override void UpdateByOnShow()
        {
            if (useCache == true)
            {
                // A cached instance registers its handlers only now, on its first show.
                RegisterUpdateHandler(false);
            }

            UpdateCurrentElement();
            // Cleared after the refresh so OnExit later unregisters the handlers registered here.
            useCache = false;
            base.UpdateByOnShow();
        }

        /// <summary>
        /// Called when the debounce window ends; it runs the trailing refresh only if requests
        /// arrived during the window, under the inherited autoLock, and then reopens the window for
        /// a new leading update.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.DebugC("OnTimer");

            if (updateRequested)
            {
                lock (autoLock)
                {
                    UpdateAsync();
                }
                updateRequested = false;
            }
            timerInProgress = false;
            return false;
        }

        private void UpdateEnableStatus()
        {
            bool flagEnable = false;
            // When this feature flag is set the menu stays disabled, as flagEnable keeps its false
            // default; otherwise the checker's cached value is used.
            bool flagSwitchableSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.switchable_lens_support", false);
            if (!flagSwitchableSupport)
            {
                Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.GAME_MODE, out flagEnable);
                FSLogger.DebugC($"flagEnable: {(flagEnable ? "T" : "F")}");
            }
            SetEnableStatus(flagEnable);
        }

        private void ShowEnergyRegulationMessageBox(string option)
        {
            var listButtons = new List<MessageBox.Button>()
            {
                new MessageBox.Button(
                    ResourceGameMode.Text(ResourceGameMode.TextType.EnergyRegulationYes),
                    new MessageBox.Button.ButtonSelectHandler(OnOkButtonSelected)),
                new MessageBox.Button(
                    ResourceGameMode.Text(ResourceGameMode.TextType.EnergyRegulationCancel),
                    new MessageBox.Button.ButtonSelectHandler(OnCancelButtonSelected)),
            };

            string contents = string.Format(ResourceGameMode.Text(ResourceGameMode.TextType.EnergyRegulationContent), option);

            // The box is shown through the event manager at normal priority rather than directly
            // on the calling path.
            FSEventManager.Send(o => {
                CompSettingCommon.ShowMessageBox(contents, listButtons);
            }, null, FSEventManager.Priority.NORMAL);
        }

        private void OnOkButtonSelected()
        {
            // The service write is queued through the event manager, while the shown element is
            // updated at once to the confirmed mode.
            FSEventManager.Send(o => {
                SetAvocMode(energyRegulationIndex);
            }, null);

            SetCurrentElement((int)energyRegulationIndex);
            UpdateItem();
        }

        private void OnCancelButtonSelected()
        {
            // Declining On with Auto support available offers Auto in a second box; declining
            // Auto, or On without Auto support, sets Off.
            if (energyRegulationIndex == GameMode.On && autoModeEnable)
            {
                energyRegulationIndex = GameMode.Auto;
                ShowEnergyRegulationMessageBox(ResourceGameMode.Text(ResourceGameMode.TextType.TextAuto));
            }
            else
            {
                FSEventManager.Send(o => {
                    SetAvocMode(GameMode.Off);
                }, null);

                SetCurrentElement((int)GameMode.Off);
                UpdateItem();
            }
        }

        /// <summary>
        /// Failures are only logged, so callers get no signal that the stored mode did not change.
        /// </summary>
        private static void SetAvocMode(GameMode gameMode)
        {
            FSLogger.DebugC($"Set gamemode: {FSLogger.GetEnumName(gameMode)}");

            using var deadlockCheck = new CheckDeadlock("ToggleGameMode AvocSetGameMode");
            try
            {
                if (Avocd.AvocSetGameMode(AvocSaveTypee.AVOC_SAVE_TO_LOCAL, gameMode) != AvocReturn.AVOC_RET_OK)
                {
                    FSLogger.ErrorC("AvocSetGameMode is failed");
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Values double as element indices and as the parsed form of element IDs, so their order
        /// must match GenerateElements.
        /// </summary>
        private enum GameMode
        {
            Off = 0,
            On = 1,
            Auto = 2,
        }
    }
}
