/*
 * Shows the picture-in-picture quick setting as one of two elements, chosen by the PipOnOff config
 * value: a bar-style element when PIP is off and a plain one when it is on. Selecting the
 * component flips that value and swaps the element at once. Picture-mode events, PipMode config
 * changes, the PIP status signal and config changes all lead to UpdateCurrentElement. It refreshes
 * immediately and then batches further events behind an 800 ms timer. With useCache set, the
 * constructor builds nothing and UpdateByOnShow creates the elements and registers the listeners;
 * otherwise Run registers them and OnExit removes them.
 */
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.System.Avoc;
using System;

using ResPip = Tizen.Tv.App.CoBA.Components.Setting.ResourcePip;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingPip : CompSettingAcceleratorBase, IConfigIntListener, IEnableListener, ITvsSignalListener, ITimer
    {
        public static readonly string CLASS_ID = "s/setting.layer.pip";
        /// <summary>
        /// The values are used as indexes into Elements: Off is 0 and picks the V1_Bar element, On
        /// is 1 and picks the V1 element.
        /// </summary>
        private enum PipOnOff { Off, On }

        private static readonly uint TIMER_UPDATE_DELAY = 800;// msecs
        private CSTimer updateTimer = null;
        /// <summary>
        /// Set while the update window is open; the first event in a window refreshes at once, and
        /// later ones only mark updateRequested.
        /// </summary>
        private bool timerInProgress = false;
        /// <summary>
        /// Records that events arrived during the window, so OnTimer performs one trailing refresh
        /// when it fires.
        /// </summary>
        private bool updateRequested = false;

        public CompSettingPip(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // With a cache in use the elements are built later in UpdateByOnShow, so Elements
            // stays unset here.
            if (useCache == false)
            {
                Elements = new Element[]{
                new PipElement(this, ResPip.UIType.V1_Bar, settingEnable),
                new PipElement(this, ResPip.UIType.V1, settingEnable)
                };

                PipOnOff pipOnOff = CurrentPipStatus();
                CurrentElement = Elements[Convert.ToInt32(pipOnOff)];
            }
        }

        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");
            if (useCache == true)
            {
                // Registering here covers the cached path, since Run skips registration while
                // useCache is true.
                RegisterUpdateHandler();
                Elements = new Element[]{
                new PipElement(this, ResPip.UIType.V1_Bar, settingEnable),
                new PipElement(this, ResPip.UIType.V1, settingEnable)
                };
            }

            UpdateCurrentElement();
            // Clearing useCache lets OnSelected toggle and makes OnExit unregister the handlers
            // registered above.
            useCache = false;
            base.UpdateByOnShow();
        }

        ~CompSettingPip()
        {
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            try
            {
                // If creation fails updateTimer stays null and UpdateCurrentElement refreshes at
                // once; the failure is only logged.
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
                updateTimer.SetHandler(this);
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("Can't create timer %s1", ex.Message);
            }

            if (useCache == false)
            {
                RegisterUpdateHandler();
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            if (useCache == false)
            {
                UnregisterUpdateHandler();
            }
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);

            // While focused, PipOnOff changes are not listened for, so the value OnSelected writes
            // is not fed back through OnChange; OnSelected picks the new element itself.
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.PipOnOff, this);
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);

            // Listening resumes once focus leaves, so PipOnOff changes made elsewhere refresh the
            // element.
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.PipOnOff, this);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingPip(parent, instanceId);
        }

        public override bool WantToMaintainLastFocus()
        {
            // Compares against the same menu name that PipMenuItem opens when selected.
            return CheckMenuReturnType("pip-shortcuts");
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_PIP";
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            if (PipCommon.ShowDisableInfomation())
            {
                return;
            }

            // Until UpdateByOnShow has built the elements, selection does nothing beyond the base
            // handling.
            if (useCache == true)
            {
                return;
            }

            TogglePipOnOff();
            // Rereads the stored value just written instead of assuming the toggle took effect,
            // then redraws.
            CurrentElement = Elements[Convert.ToInt32(CurrentPipStatus())];
            UpdateItem();

            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            // Yields PP_Off or PP_On from the enum name.
            return "PP_" + CurrentPipStatus().ToString();
        }

        private void RegisterUpdateHandler()
        {
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.PipMode, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SIGNAL_PIP_STATUS_CHANGED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PIP_MENU_ID, this);
        }

        private void UnregisterUpdateHandler()
        {
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.PipMode, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.SIGNAL_PIP_STATUS_CHANGED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PIP_MENU_ID, this);
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("CompSettingPip OnCommonConfigChanged key : %s1 /changedValue: %d1", FSLogger.GetEnumName(key), changedValue);
            UpdateCurrentElement();
        }

        public void OnTvsSignalReceived(SignalType signal)
        {
            FSLogger.DebugC("OnTvsSignalReceived signal: %s1", FSLogger.GetEnumName(signal));
            // Only the PIP status signal is acted on; it is the one subscribed to in
            // RegisterUpdateHandler.
            if (signal != SignalType.SIGNAL_PIP_STATUS_CHANGED)
            {
                return;
            }

            UpdateCurrentElement();
        }

        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.DebugC("CompSettingPip OnAvocPictureModeChanged");
            UpdateCurrentElement();
        }

        /// <summary>
        /// All change events arrive here. Example: events at 0, 300 and 600 ms refresh at 0, then
        /// each later one restarts the 800 ms timer, so OnTimer fires near 1400 ms and does one
        /// trailing refresh.
        /// </summary>
        private void UpdateCurrentElement()
        {
            // Events in standby or while quick settings are hidden are dropped, not queued for
            // later.
            if (IsStandByMode() == true)
            {
                FSLogger.DebugC("CompSettingPip Skip update stand by powerstate");
                return;
            }

            if (CompSettingCommon.QuickSettingShowState() == false)
            {
                return;
            }

            FSLogger.DebugC("timerInProgress:%s1", timerInProgress ? "T" : "F");
            // Without a timer there is no debounce window, so refresh at once.
            if (updateTimer == null)
            {
                UpdateAsync();
                return;
            }
            if (timerInProgress != true)
            {
                updateTimer.Start();
                timerInProgress = true;
                UpdateAsync();
            }
            else
            {
                updateRequested = true;
                // Stopping before starting restarts the window, so the trailing refresh waits
                // until 800 ms pass with no new event.
                updateTimer.Stop(true);
                updateTimer.Start();
            }
        }

        private void UpdateAsync()
        {
            // Picks the element matching the current value, redraws it, then refreshes the enabled
            // state.
            CurrentElement = Elements[Convert.ToInt32(CurrentPipStatus())];
            UpdateItem();
            UpdateEnable();
        }

        private PipOnOff CurrentPipStatus()
        {
            int pipOnOff = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PipOnOff, out pipOnOff);
            FSLogger.DebugC("pipOnOff: %d1", pipOnOff);

            // Only 0 means off; any other stored value, such as 2, counts as on.
            if (pipOnOff == 0)
            {
                return PipOnOff.Off;
            }
            return PipOnOff.On;
        }

        private void TogglePipOnOff()
        {
            PipOnOff pipOnOff = CurrentPipStatus();

            if (pipOnOff == PipOnOff.Off)
            {
                pipOnOff = PipOnOff.On;
            }
            else
            {
                pipOnOff = PipOnOff.Off;
            }

            FSLogger.DebugC("Set pipOnOff: %s1", FSLogger.GetEnumName(pipOnOff));
            // Writes 1 for on and 0 for off, the values CurrentPipStatus reads back.
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.PipOnOff, Convert.ToInt32(pipOnOff));
        }

        public override void UpdateEnable()
        {
            // Asks the checker to recompute the PIP menu state, then reads back the cached flag it
            // stored.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.PIP_MENU_ID);

            bool flag;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.PIP_MENU_ID, out flag);
            SetEnableStatus(flag);
        }

        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC("key: %s1, changedValue: %s2", key, changedValue ? "T" : "F");
            // Enable-change notifications carry the new state, so it is applied without asking the
            // checker again.
            SetEnableStatus(changedValue);
        }

        public bool OnTimer()
        {
            FSLogger.DebugC("OnTimer");
            if (updateRequested == true)
            {
                // The deferred refresh runs under autoLock; both flags are then cleared so the
                // next event opens a fresh window.
                lock (autoLock)
                {
                    UpdateAsync();
                }
                updateRequested = false;
            }
            timerInProgress = false;
            return false;
        }
    }
}
