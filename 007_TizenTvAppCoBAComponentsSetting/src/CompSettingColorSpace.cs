/*
 * Drives the color space picture setting. It lists Auto, Native and, when the device config
 * reports support, Custom as selectable elements, marks the one matching the current color space,
 * and writes the user's choice through Avocd. colorSpaceUiTypeData maps modes to UI types, and
 * colorSpaceData maps consecutive element indexes to modes, so after GenerateElements, Elements[i]
 * shows colorSpaceData[i]. When no cache is used, the elements are built in the constructor and
 * listeners are registered in Run; with a cache, registration waits until UpdateByOnShow. Picture
 * mode changes, source connection and home setting changes feed UpdateCurrentElement, which
 * rebuilds the list at once and merges bursts of events with a timer.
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

using ResourceColorSpace = Tizen.Tv.App.CoBA.Resources.Setting.ColorSpace;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed partial class CompSettingColorSpace : CompSettingAcceleratorBase, IEnableListener, ITvsSignalListener, ITimer, IAdditionalConfigIntListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.colorspace";
        /// <summary>
        /// The index lookups return this when no element matches, and SetCurrentElement turns it
        /// into a logged exception.
        /// </summary>
        private const int INVALID_INDEX = -1;
        private static readonly uint TIMER_UPDATE_DELAY = 800;

        /// <summary>
        /// The underlying values are not contiguous: Auto is 0, Native 1 and Custom 4. INVALID only
        /// marks a failed lookup and is never stored in either map.
        /// </summary>
        private enum ColorSpaceMode
        {
            INVALID = -1,
            Auto,
            Native,
            Custom = 4
        };

        /// <summary>
        /// This is the position in Elements and the key of colorSpaceData for the selected mode. It
        /// can be left at INVALID_INDEX when the current mode has no element.
        /// </summary>
        private int currentIndex = 0;
        /// <summary>
        /// This is filled once in the constructor and holds two or three entries, because Custom is
        /// added only when SUPPORT_COLOR_SPACE is true.
        /// </summary>
        private Dictionary<ColorSpaceMode, ResourceColorSpace.UIType> colorSpaceUiTypeData = new Dictionary<ColorSpaceMode, ResourceColorSpace.UIType>();
        /// <summary>
        /// Every GenerateElements call rebuilds this with keys 0..n-1, in the enumeration order of
        /// colorSpaceUiTypeData.
        /// </summary>
        private Dictionary<int, ColorSpaceMode> colorSpaceData = new Dictionary<int, ColorSpaceMode>();

        private CSTimer updateTimer = null;
        /// <summary>
        /// This is true from the first Start until OnTimer runs; while it is set, further update
        /// requests only restart the timer.
        /// </summary>
        private bool timerInProgress = false;
        /// <summary>
        /// This is set when a request arrives during the timer window, so OnTimer knows that one
        /// more rebuild is still owed.
        /// </summary>
        private bool updateRequested = false;

        public CompSettingColorSpace(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            InitializeColorSpaceUiData();
            // With a cache, the elements and the current selection come later, from UpdateByOnShow
            // through UpdateCurrentElement.
            if (!useCache)
            {
                GenerateElements();
                SetCurrentElement();
            }
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            try
            {
                // If timer creation throws, updateTimer stays null, and UpdateCurrentElement then
                // rebuilds on every event without merging them.
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
                updateTimer.SetHandler(this);
            }
            catch(Exception ex)
            {
                FSLogger.ErrorC("Can't create timer %s1", ex.Message);
            }
            
            if (!useCache)
            {
                RegisterUpdateHandler();
            }
        }

        private void InitializeColorSpaceUiData()
        {
            colorSpaceUiTypeData.Add(ColorSpaceMode.Auto, ResourceColorSpace.UIType.MenuColorSpaceAuto);
            colorSpaceUiTypeData.Add(ColorSpaceMode.Native, ResourceColorSpace.UIType.MenuColorSpaceOriginal);
            bool colorSpaceSupport = false;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SUPPORT_COLOR_SPACE, out colorSpaceSupport);
            FSLogger.DebugC("colorSpaceSupport: %s1", colorSpaceSupport ? "T" : "F");
            // Without support the list has only Auto and Native, so when CurrentColorSpace()
            // returns Custom there is no matching element and GetCurrentColorSpaceIndex returns
            // INVALID_INDEX.
            if (colorSpaceSupport)
            {
                colorSpaceUiTypeData.Add(ColorSpaceMode.Custom, ResourceColorSpace.UIType.MenuColorSpaceCustom);
            }
        }

        private void SetCurrentElement()
        {
            try
            {
                // currentIndex is overwritten even on failure. CurrentElement then keeps its
                // previous value, because the throw skips the assignment.
                currentIndex = GetCurrentColorSpaceIndex();
                FSLogger.DebugC("currentIndex: %d1, Elements.Length: %d2", currentIndex, Elements.Length);
                if (currentIndex == INVALID_INDEX)
                {
                    throw new Exception("currentIndex is invalid");
                }
                CurrentElement = Elements[currentIndex];
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private int GetCurrentColorSpaceIndex()
        {
            ColorSpaceMode currentColorSpaceMode = CurrentColorSpace();
            // DefaultIfEmpty supplies an (INVALID_INDEX, INVALID) pair, so First never throws when
            // nothing matches. For example, current mode Native with the list Auto, Native yields
            // key 1.
            var colorSpacePair = colorSpaceData.Where(p => p.Value == currentColorSpaceMode).DefaultIfEmpty(new KeyValuePair<int, ColorSpaceMode>(INVALID_INDEX, ColorSpaceMode.INVALID)).First();
            if (colorSpacePair.Value == ColorSpaceMode.INVALID)
            {
                FSLogger.DebugC("Fail to find data");
                return INVALID_INDEX;
            }
            FSLogger.DebugC("index: %d1", colorSpacePair.Key);
            return colorSpacePair.Key;
        }

        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");
            if (useCache)
            {
                // Passing false skips UpdateEnable here, because UpdateCurrentElement below
                // refreshes the enable state through UpdateAsync when the quick setting is shown.
                RegisterUpdateHandler(false);
            }
            UpdateCurrentElement();
            // From here on the component behaves as uncached, so OnSelected acts on selections and
            // OnExit removes the handlers registered above.
            useCache = false;
            base.UpdateByOnShow();
        }

        private void GenerateElements()
        {
            // Clearing first discards the mappings from an earlier build, and the Elements array
            // is replaced as a whole rather than patched.
            currentIndex = 0;
            colorSpaceData.Clear();
            int index = 0;
            foreach (var element in colorSpaceUiTypeData)
            {
                colorSpaceData.Add(index++, element.Key);
            }

            Elements = new Element[colorSpaceData.Count];

            for (int item = 0; item < colorSpaceData.Count; item++)
            {
                FSLogger.DebugC("Index: %d1, Mode: %s1, UIType: %s2", item,
                    FSLogger.GetEnumName(colorSpaceData[item]),
                    FSLogger.GetEnumName(colorSpaceUiTypeData[colorSpaceData[item]]));
                // Each element gets its UI type through the chain index to mode to UI type,
                // together with the current settingEnable value.
                Elements[item] = new ColorSpaceElement(this, colorSpaceUiTypeData[colorSpaceData[item]], settingEnable);
            }
        }

        public override void OnExit()
        {
            FSLogger.DebugC("CompSettingColorSpace OnExit");
            base.OnExit();
            if (!useCache)
            {
                // A cached instance registers nothing until UpdateByOnShow clears useCache, so
                // this check keeps registration and removal paired.
                UnregisterUpdateHandler();
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingColorSpace(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "SID_COLOR_SPACE";
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When the menu is disabled, the message has already been shown and the mode is left
            // unchanged.
            if (ColorSpaceCommon.ShowDisableInfomation())
            {
                return;
            }

            // A cached instance ignores selections until UpdateByOnShow has rebuilt the list.
            if (useCache)
            {
                return;
            }
            
            string targetType = CompSettingCommon.ParseElementID(element.ElementID);
            // The ID suffix is parsed case-insensitively as a UI type name, for example
            // MenuColorSpaceCustom.
            if (!Enum.TryParse(targetType, true, out ResourceColorSpace.UIType uiType))
            {
                FSLogger.ErrorC("Failed to parse element id: %s1, targetType: %s2", element?.ElementID, targetType);
                return;
            }
            int targetIndex = GetColorSpaceIndex(uiType);
            if (targetIndex == INVALID_INDEX)
            {
                FSLogger.ErrorC("targetIndex is invalid");
                return;
            }

            // After the write, SetCurrentElement recomputes currentIndex from CurrentColorSpace()
            // instead of keeping the requested index.
            ToggleColorSpaceMode(targetIndex);
            SetCurrentElement();
            UpdateItem();
            KPIManager.SendSelect(this);
        }

        private int GetColorSpaceIndex(ResourceColorSpace.UIType uiType)
        {
            // Casting to a nullable lets FirstOrDefault return null when nothing matches, instead
            // of the default mode Auto, whose value is 0.
            ColorSpaceMode? targetMode = colorSpaceUiTypeData.Where(p => p.Value == uiType).Select(p => (ColorSpaceMode?)p.Key).FirstOrDefault();

            if (!targetMode.HasValue)
            {
                FSLogger.DebugC("Fail to find data");
                return INVALID_INDEX;
            }
            // The same nullable cast is used here, because a plain int default of 0 could not be
            // told apart from the first element. For example, MenuColorSpaceOriginal maps to
            // Native, which is found at key 1 when Auto was enumerated first.
            int? targetIndex = colorSpaceData.Where(p => p.Value == targetMode).Select(p => (int?)p.Key).FirstOrDefault();
            if (!targetIndex.HasValue)
            {
                FSLogger.DebugC("Fail to find data");
                return INVALID_INDEX;
            }
            FSLogger.DebugC("index: %d1", targetIndex.Value);
            return targetIndex.Value;
        }

        public override string AcceleratorInfo()
        {
            // This yields the mode's enum name, for example "CS_Native".
            return "CS_" + CurrentColorSpace().ToString();
        }

        /// <summary>
        ///  CompSettingColorSpace is using Tizen-Avoc System event and BPI Source events.
        /// </summary>
        private void RegisterUpdateHandler(bool force = true)
        {
            // Every call adds the Avocd handler again, so each call must be matched by one
            // UnregisterUpdateHandler call, or notifications arrive more than once.
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SOURCE_CONNECTED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.COLOR_SPACE, this);
            // quick settings
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);
            if (force)
            {
                UpdateEnable();
            }
        }

        public void OnTvsSignalReceived(SignalType signal)
        {
            FSLogger.DebugC("OnTvsSignalReceived signal: %s1", FSLogger.GetEnumName(signal));
            if (signal != SignalType.SOURCE_CONNECTED)
            {
                return;
            }
            UpdateCurrentElement();
        }

        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.DebugC("CompSettingColorSpace OnAvocPictureModeChanged");
            UpdateCurrentElement();
        }

        private void UpdateCurrentElement()
        {
            FSLogger.DebugC("CompSettingColorSpace UpdateCurrentElement");
            // Nothing is rebuilt while QuickSettingShowState() is false, and the event is dropped
            // rather than queued.
            if (!CompSettingCommon.QuickSettingShowState())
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
            // Example with three events inside one timer window: the first rebuilds at once and
            // starts the timer, the next two restart it and set updateRequested, and OnTimer
            // performs one more rebuild after the last.
            if (timerInProgress)
            {
                /* Restart timer. */
                updateRequested = true;
                updateTimer.Stop(true);
                updateTimer.Start();
                return;
            }

            // timerInProgress is set before UpdateAsync runs, so an event raised during the
            // rebuild already falls into the timer window.
            updateTimer.Start();
            timerInProgress = true;
            UpdateAsync();
        }

        private void UpdateAsync()
        {
            // The order matters: the list must exist before SetCurrentElement indexes into it, and
            // the enable state is refreshed after that.
            GenerateElements();
            SetCurrentElement();
            UpdateEnable();
        }

        private void UnregisterUpdateHandler()
        {
            // This mirrors RegisterUpdateHandler and removes all four registrations it made.
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.COLOR_SPACE, this);
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.SOURCE_CONNECTED, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);
        }

        private void ToggleColorSpaceMode(int targetIndex)
        {
            FSLogger.DebugC("Previous Index: %d1, colorSpaceData.Count(): %d2", currentIndex, colorSpaceData.Count());
            // currentIndex is set before the write and is not rolled back if AvocSetColorSpace
            // fails or throws.
            currentIndex = targetIndex;
            FSLogger.DebugC("Set Index: %d1, Set Mode: %s1", currentIndex, FSLogger.GetEnumName(colorSpaceData[currentIndex]));
            using (new CheckDeadlock("ToggleColorSpaceMode AvocSetColorSpaceMode"))
            {
                try
                {
                    // Any non-zero result counts as failure and is only logged. Exceptions are
                    // logged too, so OnSelected always goes on to refresh.
                    int ret = (int)Avocd.AvocSetColorSpace(colorSpaceData[currentIndex], LibavocEnum.AvocSaveTypee.PICTURE_AV);
                    if (ret != 0)
                    {
                        FSLogger.ErrorC("AvocSetColorSpace is failed");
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
            // The flag is recomputed first, so that the cached read below sees the fresh value.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.COLOR_SPACE);
            bool currentEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.COLOR_SPACE, out currentEnable);
            SetEnableStatus(currentEnable);
        }

        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC("key: %s1, changedValue: %s2", key, changedValue ? "T" : "F");
            // The enable checker passes the new state directly, so nothing needs to be recomputed
            // here.
            SetEnableStatus(changedValue);
        }

        public void OnChange(string key, int changedValue)
        {
            FSLogger.DebugC("key: %s1 /changedValue: %d1", key, changedValue);
            // A home setting config change only triggers a fresh enable check; the int value
            // itself is not used.
            UpdateEnable();
        }

        public bool OnTimer()
        {
            FSLogger.DebugC("OnTimer");
            if (updateRequested)
            {
                // The deferred rebuild takes autoLock, which the immediate path in
                // UpdateCurrentElement does not.
                lock (autoLock)
                {
                    UpdateAsync();
                }
                updateRequested = false;
            }
            // This is cleared whether or not a rebuild ran, so the next event opens a new window
            // with an immediate rebuild.
            timerInProgress = false;
            return false;
        }
    }
}
