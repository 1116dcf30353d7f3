/*
 * Presents the contrast enhancer picture setting as a list of selectable elements, one per mode,
 * and keeps the selection in step with the device value. GenerateElements gives each mode an index
 * into Elements. GetCurrentContrastEnhancerIndex maps the current mode back to an index, and
 * OnSelected writes the chosen mode through Avocd and then reselects from the device. Picture-mode
 * events, picture-setting signals and enable or config changes arrive through handlers added in
 * Run or UpdateByOnShow and removed in OnExit when the cache is not in use. Bursts of refresh
 * events are merged by a timer that UpdateCurrentElement and OnTimer share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Multimedia.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Avoc;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed partial class CompSettingContrastEnhancer : CompSettingAcceleratorBase, IEnableListener, ITvsSignalListener, ITimer, IAdditionalConfigIntListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.contrastenhancer";

        private const int INVALID_INDEX = -1;
        /// <summary>
        /// Length of the window that UpdateCurrentElement and OnTimer use to merge refreshes; it is
        /// passed as is to GetTimer.
        /// </summary>
        private static readonly uint TIMER_UPDATE_DELAY = 800;

        /// <summary>
        /// Modes as passed to AvocSetDynamicContrast; INVALID is only a not-found marker in lookups
        /// and is never given a UI type.
        /// </summary>
        private enum ContrastEnhancerMode
        {
            INVALID = -1,
            Off = 0,
            Low = 1,
            High = 3,
        }

        private int currentIndex = 0;
        /// <summary>
        /// Maps each mode to its UI resource type. It is filled once by the constructor and never
        /// changed afterwards, so it fixes which modes are offered.
        /// </summary>
        private Dictionary<ContrastEnhancerMode, ResourceContrastEnhancer.UIType> contrastEnhancerUiTypeData =
            new Dictionary<ContrastEnhancerMode, ResourceContrastEnhancer.UIType>();
        /// <summary>
        /// Maps each element index to its mode. GenerateElements rebuilds it so that key i always
        /// matches Elements[i].
        /// </summary>
        private Dictionary<int, ContrastEnhancerMode> contrastEnhancerData = new Dictionary<int, ContrastEnhancerMode>();

        private CSTimer updateTimer = null;
        /// <summary>
        /// timerInProgress is true while a window is open; updateRequested records that another
        /// refresh arrived during the window and must run when the timer fires.
        /// </summary>
        private bool timerInProgress = false;
        private bool updateRequested = false;

        public CompSettingContrastEnhancer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The UI map must exist before GenerateElements enumerates it. With the cache in use,
            // the elements are built later, when UpdateByOnShow reaches UpdateCurrentElement.
            InitializeContrastEnhancerUiData();
            if (this.useCache == false)
            {
                this.GenerateElements();
                this.SetCurrentElement();
            }
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            try
            {
                // If the timer cannot be created, updateTimer stays null and UpdateCurrentElement
                // refreshes at once, without the window.
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
                updateTimer.SetHandler(this);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't create timer %s1", e.Message);
            }
            // With the cache in use, registration waits until UpdateByOnShow, which keeps it
            // paired with the unregister in OnExit.
            if (useCache == false)
            {
                RegisterUpdateHandler();
            }
        }

        private void InitializeContrastEnhancerUiData()
        {
            contrastEnhancerUiTypeData.Add(ContrastEnhancerMode.Off, ResourceContrastEnhancer.UIType.Off);
            contrastEnhancerUiTypeData.Add(ContrastEnhancerMode.Low, ResourceContrastEnhancer.UIType.Low);
            contrastEnhancerUiTypeData.Add(ContrastEnhancerMode.High, ResourceContrastEnhancer.UIType.High);
        }

        private void SetCurrentElement()
        {
            try
            {
                // An index of INVALID_INDEX becomes an exception, so the catch logs it and
                // CurrentElement keeps its previous value.
                this.currentIndex = GetCurrentContrastEnhancerIndex();
                FSLogger.DebugC("currentIndex: %d1, Elements.Length: %d2", this.currentIndex, this.Elements.Length);
                if (this.currentIndex == INVALID_INDEX)
                {
                    throw new Exception("currentIndex is invalid");
                }
                this.CurrentElement = this.Elements[this.currentIndex];
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private int GetCurrentContrastEnhancerIndex()
        {
            var mode = CurrentContrastEnhancer();
            // DefaultIfEmpty supplies the (INVALID_INDEX, INVALID) pair when no index holds the
            // device mode, so First never throws on an empty match. Example: with Off, Low and
            // High stored at 0, 1 and 2 and the device in High, the result is 2.
            var enhancerData = contrastEnhancerData.Where(p => p.Value == mode).DefaultIfEmpty(new KeyValuePair<int, ContrastEnhancerMode>(INVALID_INDEX, ContrastEnhancerMode.INVALID)).First();
            if (enhancerData.Value == ContrastEnhancerMode.INVALID)
            {
                FSLogger.DebugC("Fail to find data");
                return INVALID_INDEX;
            }
            FSLogger.DebugC("index: %d1", enhancerData.Key);
            return enhancerData.Key;
        }

        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");
            if (this.useCache)
            {
                // The handlers were deferred by the constructor path. force is false because
                // UpdateCurrentElement below may refresh the enable state itself.
                RegisterUpdateHandler(false);
            }
            this.UpdateCurrentElement();
            // Clearing useCache makes OnExit unregister what was just registered and lets
            // OnSelected apply choices.
            this.useCache = false;
            base.UpdateByOnShow();
        }

        private void GenerateElements()
        {
            // Elements are rebuilt from scratch; index positions follow the enumeration order of
            // contrastEnhancerUiTypeData.
            currentIndex = 0;
            contrastEnhancerData.Clear();
            int index = 0;
            foreach (var data in contrastEnhancerUiTypeData)
            {
                contrastEnhancerData.Add(index++, data.Key);
            }

            this.Elements = new Element[contrastEnhancerData.Count];
            for (int i = 0; i < contrastEnhancerData.Count; i++)
            {
                FSLogger.DebugC("Index: %d1, Mode: %s1, UIType: %s2", i, FSLogger.GetEnumName(contrastEnhancerData[i]),
                                FSLogger.GetEnumName(contrastEnhancerUiTypeData[contrastEnhancerData[i]]));
                // Each element takes the settingEnable value current at build time.
                this.Elements[i] = new ContrastEnhancerElement(this, contrastEnhancerUiTypeData[contrastEnhancerData[i]], this.settingEnable);
            }
        }

        public override void OnExit()
        {
            FSLogger.DebugC("CompSettingContrastEnhancer OnExit");
            base.OnExit();
            if (this.useCache == false)
            {
                UnregisterUpdateHandler();
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingContrastEnhancer(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_CONTRAST_ENHANCER";
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When the menu is disabled, the user sees the disable message and nothing is written.
            if (ContrastEnhancerCommon.ShowDisableInfomation() == true)
            {
                return;
            }

            if (useCache == true)
            {
                return;
            }

            string elementID = CompSettingCommon.ParseElementID(element.ElementID);
            ResourceContrastEnhancer.UIType type;
            // Parses the element ID suffix into a UI type, ignoring case; an unmatched ID is only
            // logged.
            if (Enum.TryParse<ResourceContrastEnhancer.UIType>(elementID, true, out type))
            {
                var index = GetColorSpaceIndex(type);
                if (this.currentIndex == INVALID_INDEX)
                {
                    throw new Exception("currentIndex is invalid");
                }
                // After the write, SetCurrentElement reads the mode back from the device, so the
                // highlighted element shows what the device holds rather than what was requested.
                ToggleContrastEnhancer(index);
                SetCurrentElement();
                this.UpdateItem();
                KPIManager.SendSelect(this);
            }
            else
            {
                FSLogger.ErrorC("Failed to parse element id: %s1, targetType: %s2", element?.ElementID, elementID);
            }
        }

        /// <summary>
        /// Maps a UI type to its mode through contrastEnhancerUiTypeData, then to the element index
        /// through contrastEnhancerData; for example, Low gives the key whose value is Low.
        /// </summary>
        private int GetColorSpaceIndex(ResourceContrastEnhancer.UIType uiType)
        {
            var uiData = contrastEnhancerUiTypeData.Where(p => p.Value == uiType).FirstOrDefault();
            if (uiData.Key == ContrastEnhancerMode.INVALID)
            {
                FSLogger.DebugC("Fail to find data");
                return INVALID_INDEX;
            }

            var enhancerData = contrastEnhancerData.Where(p => p.Value == uiData.Key).FirstOrDefault();
            if (enhancerData.Value == ContrastEnhancerMode.INVALID)
            {
                FSLogger.DebugC("Fail to find data");
                return INVALID_INDEX;
            }

            FSLogger.DebugC("index: %d1", enhancerData.Key);
            return enhancerData.Key;
        }

        public override string AcceleratorInfo()
        {
            // Appends the mode name to the prefix, for example CE_Low.
            return "CE_" + CurrentContrastEnhancer().ToString();
        }

        /// <summary>
        /// Each call adds the event handler and the listeners again, so it must be matched by one
        /// UnregisterUpdateHandler call. force refreshes the enable state at once.
        /// </summary>
        private void RegisterUpdateHandler(bool force = true)
        {
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.CONTRAST_ENHANCER, this);
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);
            if (force == true)
            {
                UpdateEnable();
            }

            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(Tizen.TV.Broadcast.TVService.Types.SignalType.PictureSettingChanged, this);
        }

        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.DebugC("CompSettingContrastEnhancer OnAvocPictureModeChanged");
            UpdateCurrentElement();
        }

        public void OnTvsSignalReceived(Tizen.TV.Broadcast.TVService.Types.SignalType signal)
        {
            if (signal == Tizen.TV.Broadcast.TVService.Types.SignalType.PictureSettingChanged)
            {
                UpdateCurrentElement();
            }
        }

        private void UpdateCurrentElement()
        {
            FSLogger.DebugC("CompSettingContrastEnhancer UpdateCurrentElement");
            // Refreshes are skipped while QuickSettingShowState reports false.
            if (CompSettingCommon.QuickSettingShowState() == false)
            {
                return;
            }
            FSLogger.DebugC("timerInProgress:%s1", timerInProgress == true ? "T" : "F");
            // Without a timer there is no debounce window, so refresh at once.
            if (updateTimer == null)
            {
                UpdateAsync();
                return;
            }
            // Inside an open window the refresh is deferred and the window restarts, so the last
            // event of a burst is applied when the timer fires. Example: events at 0, 100 and 200
            // cause one refresh at 0 and one more a full delay after 200.
            if (timerInProgress == true)
            {
                updateRequested = true;
                updateTimer.Stop(true);
                updateTimer.Start();
            }
            else
            {
                // The first event opens the window and refreshes at once.
                updateTimer.Start();
                timerInProgress = true;
                UpdateAsync();
            }
        }

        private void UpdateAsync()
        {
            // SetCurrentElement must follow GenerateElements because it indexes into the newly
            // built Elements array.
            GenerateElements();
            SetCurrentElement();
            UpdateEnable();
        }

        private void UnregisterUpdateHandler()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.CONTRAST_ENHANCER, this);
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(Tizen.TV.Broadcast.TVService.Types.SignalType.PictureSettingChanged, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);
        }

        private void ToggleContrastEnhancer(int targetIndex)
        {
            FSLogger.DebugC("Previous Index: %d1, contrastEnhancerData.Count(): %d2", currentIndex, contrastEnhancerData.Count());

            // currentIndex is set before the device call and stays set even if the call fails; the
            // SetCurrentElement call that follows in OnSelected resets it from the device.
            currentIndex = targetIndex;
            FSLogger.DebugC("Set Index: %d1, Set Mode: %s1", currentIndex, FSLogger.GetEnumName(contrastEnhancerData[currentIndex]));

            using (CheckDeadlock checker = new CheckDeadlock("ToggleContrastEnhancer AvocSetDynamicContrast"))
            {
                try
                {
                    // The result is compared as uint with the no-error value; any other result is
                    // only logged.
                    if ((uint)Avocd.AvocSetDynamicContrast(contrastEnhancerData[currentIndex], AvocSaveType.Normal) != (uint)AvocErrorType.AvocDeviceErrorTypeNone)
                    {
                        FSLogger.ErrorC("AvocSetDynamicContrast is failed");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        public override void UpdateEnable()
        {
            // The checker recomputes the flag first, then the cached flag is read back and
            // applied.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.CONTRAST_ENHANCER);
            bool enabled = false;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.CONTRAST_ENHANCER, out enabled);
            SetEnableStatus(enabled);
        }

        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC("key: %s1, changedValue: %s2", key, (changedValue == true ? "T" : "F"));
            // Enable-change notifications carry the new state, so it is applied directly without
            // asking the checker.
            SetEnableStatus(changedValue);
        }

        public void OnChange(string key, int changedValue)
        {
            FSLogger.DebugC("key: %s1 /changedValue: %d1", changedValue, key);
            // Config changes carry no enable state, so the checker is asked to recompute it.
            UpdateEnable();
        }

        public bool OnTimer()
        {
            FSLogger.DebugC("OnTimer");
            // Runs the deferred refresh under autoLock, then closes the window so that the next
            // event refreshes at once again.
            if (updateRequested == true)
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
    }
}
