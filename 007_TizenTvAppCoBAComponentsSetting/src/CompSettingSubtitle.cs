/*
 * Drives the subtitle shortcut tile in the quick settings accelerator row. It shows a single
 * element for the current subtitle state: an Off element or a language element built from
 * SubtitleUpdater data. Four subtitle config keys, the TV service Lifetime signal and the subtitle
 * menu's enable checker each trigger a rebuild of that element. In normal mode, handlers are
 * registered in Run and removed in OnExit. In cache mode, they are registered on the first
 * UpdateByOnShow, which then clears useCache so later calls behave as normal mode.
 */
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;


namespace Tizen.Tv.App.CoBA.Components.Setting {
    public sealed class CompSettingSubtitle : CompSettingAcceleratorBase, IConfigIntListener, IEnableListener, ITvsSignalListener {
        /// <summary>
        /// In cache mode the constructor skips regenerating data and reads whatever SubtitleUpdater
        /// already holds. Otherwise it regenerates under autoLock. Either way, Elements always has
        /// exactly one entry, chosen by ElementBySubtitleData.
        /// </summary>
        public CompSettingSubtitle(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId) {
            FSLogger.DebugC("[Subtitle] .ctor");

            if (!useCache) {
                lock (autoLock) {
                    SubtitleUpdater.GenerateData();
                }
            }

            Elements = new Element[1] { ElementBySubtitleData(SubtitleUpdater.GetCurrentSubtitleData()) };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompSettingSubtitleCache());
        }

        public override void OnExit() {
            base.OnExit();

            if (!useCache) {
                UnregisterUpdateHandler();
            }
        }

        public static Component Alloc(Component parent, string instanceId) {
            return new CompSettingSubtitle(parent, instanceId);
        }

        /// <summary>
        /// There are three outcomes. If the tile is visible, its content is fully rebuilt. If it
        /// has just become hidden, one UpdateItem pushes the change. If it was already hidden,
        /// nothing is done.
        /// </summary>
        private void UpdateVisible() {
            var previousVisible = Visible;
            SetVisible();
            FSLogger.DebugC("CompSettingSubtitle previousVisible: %s1, Visible: %s2", previousVisible ? "T" : "F", Visible ? "T" : "F");

            if (Visible) {
                UpdateAllElements();
            } else if (previousVisible != Visible) {
                UpdateItem();
            }
        }

        /// <summary>
        /// Handlers are registered here only outside cache mode; cached instances defer this to
        /// UpdateByOnShow.
        /// </summary>
        public override void Run(int syncCount = 0) {
            base.Run(syncCount);

            if (!useCache) {
                RegisterUpdateHandler();
            }

            UpdateAll();
            ReloadChild();
        }

        public override bool WantToMaintainLastFocus() {
            return CheckMenuReturnType("accessibility-shortcuts");
        }

        public override string VoiceSelectCommandSid() {
            return "COM_SID_SUBTITLE";
        }

        /// <summary>
        /// KPI is sent only when the subtitle menu is enabled and the component is not in cache
        /// mode. When the menu is disabled, ShowDisableInformation has already shown the disable
        /// message and returns true, which stops the method.
        /// </summary>
        public override void OnSelected(Element element) {
            base.OnSelected(element);

            if (SubtitleCommon.ShowDisableInformation()) {
                return;
            }

            if (useCache) {
                return;
            }

            KPIManager.SendSelect(this);
        }

        /// <summary>
        /// Only a SubtitleOn value of 0 reports "SB_Off"; any other value reports "SB_On".
        /// </summary>
        public override string AcceleratorInfo() {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SubtitleOn, out var subtitleStatus);

            if (subtitleStatus == 0) {
                return "SB_Off";
            }

            return "SB_On";
        }

        public override bool DefaultVisible() {
            SetVisible();
            return Visible;
        }

        /// <summary>
        /// Multi-view takes priority: unless multi-view is off, the tile is hidden whatever the
        /// caption setting is. Otherwise it is visible only when the checker reports Subtitle or
        /// All.
        /// </summary>
        public override void SetVisible() {
            if (!CompSettingCommon.IsMultiViewOff()) {
                Visible = false;
                FSLogger.DebugC("Subtitle Visible false because of IsQuickSetting is false");
                return;
            }

            var subtitleCaption = CompSettingVisibleChecker.GetInstance().VisibilitySubtitleCaption();
            FSLogger.DebugC("ESubtitleCaption: %s1", FSLogger.GetEnumName(subtitleCaption));
            if (subtitleCaption == CompSettingVisibleChecker.SubtitleCaption.Subtitle || subtitleCaption == CompSettingVisibleChecker.SubtitleCaption.All) {
                Visible = true;
            } else {
                Visible = false;
            }
        }

        /// <summary>
        /// UpdateEnable runs right after registering, so the enable state is correct before the
        /// first change event arrives.
        /// </summary>
        private void RegisterUpdateHandler() {
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SubtitleCC, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SubtitleAudio, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SubtitleOn, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SubtitleCountryCode, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.Lifetime, this);

            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.SUBTITLE_MENU_ID, this);
            UpdateEnable();
        }

        /// <summary>
        /// Mirrors RegisterUpdateHandler key for key, so every listener added there is removed.
        /// </summary>
        private void UnregisterUpdateHandler() {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SubtitleCC, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SubtitleAudio, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SubtitleOn, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SubtitleCountryCode, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.Lifetime, this);

            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.SUBTITLE_MENU_ID, this);
        }
        
        /// <summary>
        /// Only Lifetime leads to a rebuild; other signals are logged and ignored.
        /// </summary>
        public void OnTvsSignalReceived(SignalType signal) {
            FSLogger.DebugC("OnTvsSignalReceived signal: %s1", FSLogger.GetEnumName(signal));
            if (signal != SignalType.Lifetime) {
                return;
            }

            UpdateAllElements();
        }

        /// <summary>
        /// Any of the four registered keys triggers the same full rebuild; the changed value itself
        /// is not used, because fresh data is regenerated.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue) {
            FSLogger.DebugC("CompSettingSubtitle key: %s1 /changedValue: %d1", changedValue, FSLogger.GetEnumName(key));
            UpdateAllElements();
        }

        /// <summary>
        /// Skipped in standby and while the quick settings are not shown. If GenerateData throws,
        /// the error is logged and the element is still rebuilt from whatever current data
        /// SubtitleUpdater returns. The new element is assigned before ReloadChild and UpdateAll so
        /// that the redraw uses it.
        /// </summary>
        private void UpdateAllElements() {
            FSLogger.DebugC("CompSettingSubtitle UpdateAllElements");

            if (IsStandByMode()) {
                FSLogger.DebugC("CompSettingSubtitle Skip update stand by power state");
                return;
            }

            if (!CompSettingCommon.QuickSettingShowState()) {
                return;
            }

            try {
                SubtitleUpdater.GenerateData();
            } catch (global::System.Exception e) {
                FSLogger.ErrorC("Exception happened when generate data: %s1", e.Message);
            }

            Elements = new Element[1] { ElementBySubtitleData(SubtitleUpdater.GetCurrentSubtitleData()) };
            CurrentElement = Elements[0];
            UpdateEnable();
            ReloadChild();
            UpdateAll();
        }

        /// <summary>
        /// Recomputes the enable flag first, then reads the refreshed cached value, so the status
        /// set here is never stale.
        /// </summary>
        public override void UpdateEnable() {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.SUBTITLE_MENU_ID);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.SUBTITLE_MENU_ID, out var enable);
            SetEnableStatus(enable);
        }

        /// <summary>
        /// The enable checker pushes the new value, so it is applied directly without recomputing.
        /// </summary>
        public void OnChange(string key, bool changedValue) {
            FSLogger.Debug($"key: {key}, changedValue: {changedValue}");
            SetEnableStatus(changedValue);
        }

        /// <summary>
        /// Handlers are registered before UpdateVisible, and useCache is cleared after it, so
        /// OnExit will later unregister them.
        /// </summary>
        public override void UpdateByOnShow() {
            if (useCache) {
                RegisterUpdateHandler();
            }
            UpdateVisible();
            useCache = false;
            base.UpdateByOnShow();
        }
        /// <summary>
        /// The "Off" instance id matches SubtitleCommon.OFF_INSTANCE_NAME and yields the Off
        /// element. Every other entry becomes a language element, and both get settingEnable as
        /// their initial enable state.
        /// </summary>
        public Element ElementBySubtitleData(SubtitleData subtitleData) {
            if (subtitleData.instanceId == "Off") {
                return new SubtitleOffElement(this, settingEnable);
            }

            return new SubtitleMultiLanguageElement(this, subtitleData, settingEnable);
        }

        public static readonly string CLASS_ID = "s/setting.layer.subtitle";
    }
}
