/*
 * Quick-setting component that lists the allowed picture sizes, marks the active one and applies
 * the user's choice. It reads the current size and which sizes are allowed from config values when
 * the media player is in the foreground, and from the TV service video control otherwise, then
 * rebuilds its element list. Config changes, enable-checker callbacks and picture-format signals
 * all lead to UpdateCurrentElement, which uses an 800 ms timer to turn a burst of changes into one
 * immediate and at most one trailing rebuild. Handlers are registered in Run, or on first show
 * when the cache is in use, and removed in OnExit.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Types = Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;
using Tizen.TV.System.Hdmicec;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingPictureSize :
        CompSettingAcceleratorBase,
        IConfigIntListener,
        IConfigStrListener,
        ITvsSignalListener,
        IEnableListener,
        ITimer,
        IAdditionalConfigIntListener
    {
        /// <summary>
        /// Returned by GetPictureSizeIndex when no element matches; real indexes start at 0.
        /// </summary>
        private const int INVALID_INDEX = -1;
        public static readonly string CLASS_ID = "s/setting.layer.picturesize";
        private static readonly uint TIMER_UPDATE_DELAY = 800; // millisecond
        /// <summary>
        /// These numbers are cast to and from Types.PictureSizeType and the MM_PICTURE_SIZE_TYPE
        /// int, so changing one changes which size is read or set. Elements are listed in ascending
        /// value order: 16:9, Custom, 4:3, 21:9, 32:9.
        /// </summary>
        private enum PictureSize
        {
            Ratio16x9 = 0,
            Custom = 2,
            Ratio4x3 = 3,
            Ratio21x9 = 4,
            Ratio32x9 = 15,
        };
        /// <summary>
        /// Pairs a size with the element shown for it, so a list index can be turned back into a
        /// size to apply.
        /// </summary>
        private struct PictureSizeData
        {
            public PictureSize pictureSize;
            public Element element;
        };
        /// <summary>
        /// Stays null if timer creation fails in Run, which makes UpdateCurrentElement rebuild at
        /// once on every change.
        /// </summary>
        private CSTimer updateTimer = null;
        /// <summary>
        /// True from the first rebuild until OnTimer runs, i.e. while the debounce window is open.
        /// </summary>
        private bool timerInProgress = false;
        /// <summary>
        /// Set when a change arrives inside the debounce window, so OnTimer knows a trailing
        /// rebuild is needed.
        /// </summary>
        private bool updateRequested = false;
        /// <summary>
        /// Position of the active size in Elements and the key into pictureSizeData.
        /// </summary>
        private int currentIndex = 0;
        /// <summary>
        /// Keyed 0..n-1 in the same order as Elements; cleared and refilled by each
        /// GenerateElements call.
        /// </summary>
        private Dictionary<int, PictureSizeData> pictureSizeData = new Dictionary<int, PictureSizeData>();
        /// <summary>
        /// Custom is shown with the Zoom UI type, so a Zoom element maps back to Custom.
        /// </summary>
        private Dictionary<PictureSize, ResourcePictureSize.UIType> pictureSizeUiData = new Dictionary<PictureSize, ResourcePictureSize.UIType>();
        /// <summary>
        /// Per-size enable flags, reset to these defaults at the start of each rebuild and then
        /// adjusted from the media player or TV service.
        /// </summary>
        private Dictionary<PictureSize, bool> pictureSizeEnableData = new Dictionary<PictureSize, bool>();
        /// <summary>
        /// Strings written to QUICK_SETTING_PICTURE_OPTION_CHANGE to ask the media player for a
        /// size.
        /// </summary>
        private Dictionary<PictureSize, string> pictureSizePayloadData = new Dictionary<PictureSize, string>();
        /// <summary>
        /// Tracks the PICTURE_FORMAT_CHANGED subscription so repeated register or unregister calls
        /// do nothing.
        /// </summary>
        private bool flagRegisterPictureSizeChanged = false;

        /// <summary>
        /// The three maps are filled before GenerateElements because it reads them; with useCache
        /// set, no elements are built here.
        /// </summary>
        public CompSettingPictureSize(Component parent, string instanceId) :
            base(parent,
                 CLASS_ID,
                 instanceId)
        {
            InitializePictureSizeUiData();
            InitializePictureSizePayloadData();
            InitializePictureSizeEnableData();
            if (!useCache)
            {
                GenerateElements();
            }
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            try
            {
                // On failure the error is only logged and updateTimer stays null.
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
                updateTimer.SetHandler(this);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't create timer %s1", e.Message);
            }
            if (!useCache)
            {
                RegisterUpdateHandler();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (!useCache)
            {
                UnregisterUpdateHandler();
            }
        }

        /// <summary>
        /// force controls whether the enable state is refreshed at once; UpdateByOnShow passes
        /// false.
        /// </summary>
        private void RegisterUpdateHandler(bool force = true)
        {
            FSLogger.DebugC("RegisterUpdateHandler");
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.MM_PLAYER_FOREGROUND, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.QUICK_SETTING_PICTURE_OPTION_CHANGE, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PICTURE_ENABLE_VIDEO, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PICTURE_ENABLE_MM_VIDEO, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PICTURE_ENABLE_MM_PHOTO, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MENU_ID, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_VIDEO, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_VIDEO, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_PHOTO, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_PHOTO, this);
            RegisterPicutreSizeChanged();

            if (force)
            {
                UpdateEnable();
            }
        }

        private void UnregisterUpdateHandler()
        {
            FSLogger.DebugC("UnregisterUpdateHandler");
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.MM_PLAYER_FOREGROUND, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.QUICK_SETTING_PICTURE_OPTION_CHANGE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PICTURE_ENABLE_VIDEO, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PICTURE_ENABLE_MM_VIDEO, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PICTURE_ENABLE_MM_PHOTO, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MENU_ID, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_VIDEO, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_VIDEO, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_PHOTO, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_PHOTO, this);
            UnRegisterPictureSizeChanged();
        }

        /// <summary>
        /// The flag guard keeps the subscription single even when called from Run, UpdateByOnShow
        /// and OnUnfocused.
        /// </summary>
        private void RegisterPicutreSizeChanged()
        {
            if (!flagRegisterPictureSizeChanged)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.PICTURE_FORMAT_CHANGED, this);
                flagRegisterPictureSizeChanged = true;
            }
        }

        private void UnRegisterPictureSizeChanged()
        {
            if (flagRegisterPictureSizeChanged)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.PICTURE_FORMAT_CHANGED, this);
                flagRegisterPictureSizeChanged = false;
            }
        }

        /// <summary>
        /// While an element has focus, picture-format signals are not received; OnUnfocused
        /// subscribes again.
        /// </summary>
        public override void OnFocused(Element element)
        {
            FSLogger.DebugC("OnFocused flagRegisterPictureSizeChanged: %s1", flagRegisterPictureSizeChanged ? "T" : "F");
            base.OnFocused(element);
            UnRegisterPictureSizeChanged();
        }

        public override void OnUnfocused(Element element)
        {
            FSLogger.DebugC("OnUnfocused flagRegisterPictureSizeChanged: %s1", flagRegisterPictureSizeChanged ? "T" : "F");
            base.OnUnfocused(element);
            RegisterPicutreSizeChanged();
        }

        /// <summary>
        /// With the cache in use, handlers are first registered here; clearing useCache afterwards
        /// lets OnSelected act and lets OnExit unregister them.
        /// </summary>
        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");
            if (useCache)
            {
                RegisterUpdateHandler(false);
            }
            UpdateCurrentElement();
            useCache = false;
            base.UpdateByOnShow();
        }

        /// <summary>
        /// Only PICTURE_FORMAT_CHANGED triggers a refresh; other signals are ignored.
        /// </summary>
        public void OnTvsSignalReceived(SignalType signal)
        {
            if (signal == SignalType.PICTURE_FORMAT_CHANGED)
            {
                UpdateCurrentElement();
            }
        }

        /// <summary>
        /// Any watched int key refreshes the list; the key and value are only logged.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("key: %s1 /changedValue: %d1", key.GetEnumName(), changedValue);
            UpdateCurrentElement();
        }

        /// <summary>
        /// Any watched string key, such as the enable lists, refreshes the list; the value itself
        /// is read again in GenerateElements.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC("key: %s1 /changedValue: %s2", key.GetEnumName(), changedValue);
            UpdateCurrentElement();
        }

        /// <summary>
        /// Applies the size at targetIndex and moves CurrentElement to it without rebuilding the
        /// list.
        /// </summary>
        private void ToggleCurrentElement(int targetIndex)
        {
            TogglePictureSize(targetIndex);
            CurrentElement = Elements[currentIndex];
            UpdateItem();
        }
        /// <summary>
        /// Does nothing unless the quick setting is shown. Example: a change at t=0 rebuilds at
        /// once and starts the timer; a second change at t=300 ms restarts it and sets
        /// updateRequested; OnTimer then runs near t=1100 ms and rebuilds once more. If no second
        /// change comes, OnTimer only closes the window.
        /// </summary>
        private void UpdateCurrentElement()
        {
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
            // Stopping and starting again moves the end of the window later, so steady changes
            // keep postponing the trailing rebuild.
            if (timerInProgress)
            {
                updateRequested = true;
                updateTimer.Stop(true);
                updateTimer.Start();
            }
            else
            {
                updateTimer.Start();
                timerInProgress = true;
                UpdateAsync();
            }
        }
        /// <summary>
        /// Rebuilds elements first so the enable state is applied to the new list.
        /// </summary>
        private void UpdateAsync()
        {
            GenerateElements();
            UpdateEnable();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingPictureSize(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_PICTURE_SIZE";
        }

        /// <summary>
        /// Ignored while the disable info is shown or the cache is still in use. The element ID is
        /// parsed to a UIType name (case-insensitive) and mapped to its index in the current list.
        /// </summary>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            if (PictureSizeCommon.ShowDisableInfomation())
            {
                return;
            }
            if (useCache == true)
            {
                return;
            }
            string targetType = CompSettingCommon.ParseElementID(element.ElementID);
            // An ID that is not a UIType name is logged and nothing is set.
            if (Enum.TryParse(targetType, true, out ResourcePictureSize.UIType result))
            {
                int targetIndex = GetPictureSizeIndex(result);
                if (targetIndex == INVALID_INDEX)
                {
                    FSLogger.ErrorC("targetIndex is invalid");
                }
                else
                {
                    ToggleCurrentElement(targetIndex);
                    KPIManager.SendSelect(this);
                }
            }
            else
            {
                FSLogger.ErrorC("Failed to parse element id: %s1, targetType: %s2", element?.ElementID, targetType);
            }
        }

        /// <summary>
        /// Linear scan under autoLock, the same lock OnTimer holds while rebuilding, comparing each
        /// element's parsed ID with the UIType name; the first match wins.
        /// </summary>
        private int GetPictureSizeIndex(ResourcePictureSize.UIType uiType)
        {
            lock (autoLock)
            {
                foreach (var data in pictureSizeData)
                {
                    string element = CompSettingCommon.ParseElementID(data.Value.element.ElementID);
                    if (element == uiType.ToString())
                    {
                        FSLogger.DebugC("index: %d1", data.Key);
                        return data.Key;
                    }
                }
            }
            FSLogger.DebugC("Fail to find data");
            return INVALID_INDEX;
        }

        /// <summary>
        /// Reads the live size on every call, which can reach the TV service; a value outside the
        /// enum gives "n".
        /// </summary>
        public override string AcceleratorInfo()
        {
            PictureSize enumSize = CurrentPictureSize();
            switch (enumSize)
            {
                case PictureSize.Custom:
                    return "PS_Custom";
                case PictureSize.Ratio16x9:
                    return "PS_16:9";
                case PictureSize.Ratio4x3:
                    return "PS_4:3";
                case PictureSize.Ratio21x9:
                    return "PS_21:9";
                case PictureSize.Ratio32x9:
                    return "PS_32:9";
                default:
                    FSLogger.ErrorC("Wrong Type: %s1", enumSize.GetEnumName());
                    break;
            }
            return "n";
        }

        private void InitializePictureSizeUiData()
        {
            pictureSizeUiData.Add(PictureSize.Ratio16x9, ResourcePictureSize.UIType.Ratio16x9);
            pictureSizeUiData.Add(PictureSize.Custom, ResourcePictureSize.UIType.Zoom);
            pictureSizeUiData.Add(PictureSize.Ratio4x3, ResourcePictureSize.UIType.Ratio4x3);
            pictureSizeUiData.Add(PictureSize.Ratio21x9, ResourcePictureSize.UIType.Ratio21x9);
            pictureSizeUiData.Add(PictureSize.Ratio32x9, ResourcePictureSize.UIType.Ratio32x9);
        }

        private void InitializePictureSizePayloadData()
        {
            pictureSizePayloadData.Add(PictureSize.Ratio16x9, "set_16_9");
            pictureSizePayloadData.Add(PictureSize.Custom, "set_custom");
            pictureSizePayloadData.Add(PictureSize.Ratio4x3, "set_4_3");
            pictureSizePayloadData.Add(PictureSize.Ratio32x9, "set_32_9");
        }

        private void InitializePictureSizeEnableData()
        {
            pictureSizeEnableData[PictureSize.Ratio16x9] = true;
            pictureSizeEnableData[PictureSize.Custom] = true;
            pictureSizeEnableData[PictureSize.Ratio4x3] = true;
            pictureSizeEnableData[PictureSize.Ratio21x9] = false;
            pictureSizeEnableData[PictureSize.Ratio32x9] = false;
        }
        /// <summary>
        /// Rebuild steps: reset the list and defaults, read the current size, adjust enable flags
        /// from the media player or TV service, list the enabled sizes in enum order, then select
        /// the current one.
        /// </summary>
        private void GenerateElements()
        {
            currentIndex = 0;
            pictureSizeData.Clear();
            int index = 0;
            InitializePictureSizeEnableData();
            // Read before enabling so the TV service branch can force the current size to stay in
            // the list.
            PictureSize currentPictureSize = CurrentPictureSize();

            try
            {
                string videoPictureSizeList = null;
                if (PictureSizeCommon.IsMMPlayerForeground())
                {
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.PICTURE_ENABLE_VIDEO, out videoPictureSizeList);
                    FSLogger.DebugC("videoPictureSizeList: %s1", videoPictureSizeList);
                    // The value is a JSON object; 16:9, 4:3 and custom can only be turned off by
                    // "disable", 32:9 only turned on by "enable", and 21:9 keeps its default off.
                    // Example: {"16:9":"disable","32:9":"enable"} lists Custom, 4:3 and 32:9.
                    if (!string.IsNullOrEmpty(videoPictureSizeList))
                    {
                        // Malformed JSON throws here and lands in the catch below, leaving the
                        // default flags.
                        global::System.Text.Json.Nodes.JsonNode jsonNode = global::System.Text.Json.Nodes.JsonNode.Parse(videoPictureSizeList);
                        if (jsonNode["16:9"]?.ToString() == "disable")
                        {
                            pictureSizeEnableData[PictureSize.Ratio16x9] = false;
                        }
                        if (jsonNode["4:3"]?.ToString() == "disable")
                        {
                            pictureSizeEnableData[PictureSize.Ratio4x3] = false;
                        }
                        if (jsonNode["custom"]?.ToString() == "disable")
                        {
                            pictureSizeEnableData[PictureSize.Custom] = false;
                        }
                        if (jsonNode["32:9"]?.ToString() == "enable")
                        {
                            pictureSizeEnableData[PictureSize.Ratio32x9] = true;
                        }
                    }
                }
                else
                {
                    // A false result is only logged; the list is still built from whatever flags
                    // the dictionary holds.
                    bool timeoutCall = FSTimeoutCall.Run((object x) =>
                        {
                            using (Tizen.TV.Broadcast.TVService.API.Interface.IVideoControl videoControl = TVServiceAPI.Instance().CreateVideoControl(Types.Profile.CURRENT, 0))
                            {
                                foreach (PictureSize item in Enum.GetValues(typeof(PictureSize)))
                                {
                                    // The current size is always enabled so the active setting
                                    // appears even if the check would reject it.
                                    bool flagCheckPictureSize = item == currentPictureSize;
                                    if (flagCheckPictureSize)
                                    {
                                        pictureSizeEnableData[item] = true;
                                        FSLogger.DebugC("TVS picturesize: %s1 is current picture size just add item", item.GetEnumName());
                                    }
                                    else
                                    {
                                        // enable starts true, so a size keeps its place unless
                                        // CheckPictureSize sets it false.
                                        bool enable = true;
                                        videoControl.CheckPictureSize((Types.PictureSizeType)item, ref enable);
                                        FSLogger.DebugC("TVS picturesize: %s1, enable: %s2 ", item.GetEnumName(), enable ? "T" : "F");
                                        pictureSizeEnableData[item] = enable;
                                    }
                                }
                            }
                        }, null);
                    if (!timeoutCall)
                    {
                        FSLogger.ErrorC("Cannot check picture size!!");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // Enum.GetValues returns values in ascending order, which sets the on-screen order.
            foreach (PictureSize item in Enum.GetValues(typeof(PictureSize)))
            {
                if (!pictureSizeEnableData[item])
                {
                    FSLogger.DebugC("%s1 is disabled", item.GetEnumName());
                    continue;
                }
                PictureSizeData data = new PictureSizeData
                {
                    pictureSize = item,
                    element = ElementByPictureSize(item)
                };
                pictureSizeData.Add(index++, data);
            }
            // Guarantees at least one element so Elements[currentIndex] below is valid.
            if (pictureSizeData.Count == 0)
            {
                FSLogger.ErrorC("pictureSizeData can not be empty! check TVS or MMPlayer");
                PictureSizeData data = new PictureSizeData
                {
                    pictureSize = PictureSize.Ratio16x9,
                    element = ElementByPictureSize(PictureSize.Ratio16x9)
                };
                pictureSizeData.Add(index++, data);
            }

            // If the current size is not in the list, for example when the media player reports a
            // disabled size, currentIndex stays 0 and the first entry is selected.
            Elements = new Element[pictureSizeData.Count];
            for (int i = 0; i < pictureSizeData.Count; i++)
            {
                Elements[i] = pictureSizeData[i].element;
                if (currentPictureSize == pictureSizeData[i].pictureSize)
                {
                    currentIndex = i;
                }
            }
            CurrentElement = Elements[currentIndex];
        }

        /// <summary>
        /// Sizes without a UI mapping fall back to a 16:9 element; settingEnable decides the
        /// element's enabled look.
        /// </summary>
        private Element ElementByPictureSize(PictureSize pictureSize)
        {
            if (pictureSizeUiData.ContainsKey(pictureSize))
            {
                return new PictureSizeElement(this, pictureSizeUiData[pictureSize], settingEnable);
            }
            else
            {
                FSLogger.DebugC("Wrong Picture Size: %s1", pictureSize.GetEnumName());
                return new PictureSizeElement(this, ResourcePictureSize.UIType.Ratio16x9, settingEnable);
            }
        }

        /// <summary>
        /// Returns 16:9 when the read fails, throws or times out. In media player mode the config
        /// int is cast with no range check, so an unknown number passes through as is.
        /// </summary>
        private PictureSize CurrentPictureSize()
        {
            PictureSize pictureSize = PictureSize.Ratio16x9;
            using (new CheckDeadlock("TVServiceAPI: GetPictureSize"))
            {
                try
                {
                    if (PictureSizeCommon.IsMMPlayerForeground())
                    {
                        // The read result is ignored; pictureSizeType is used as it comes back.
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.MM_PICTURE_SIZE_TYPE, out int pictureSizeType);
                        pictureSize = (PictureSize)pictureSizeType;
                        FSLogger.DebugC("MM pictureSizeType: %d1 /pictureSize: %s1", pictureSizeType, pictureSize.GetEnumName());
                    }
                    else
                    {
                        FSLogger.DebugC("Get Information Start");
                        bool timeoutCall = FSTimeoutCall.Run((object x) =>
                        {
                            using (Tizen.TV.Broadcast.TVService.API.Interface.IVideoControl videoControl = TVServiceAPI.Instance().CreateVideoControl(Types.Profile.CURRENT, 0))
                            {
                                Types.PictureSizeType pictureSizeType = Types.PictureSizeType.ORIGINAL;
                                videoControl.GetPictureSize(ref pictureSizeType);
                                pictureSize = (PictureSize)pictureSizeType;
                                FSLogger.DebugC("TVS pictureSizeType: %s1 /pictureSize: %s2", pictureSizeType.GetEnumName(), pictureSize.GetEnumName());
                            }
                        }, null);
                        if (!timeoutCall)
                        {
                            FSLogger.ErrorC("Cannot get picture size from GetPictureSize!!");
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
            FSLogger.DebugC("TVS pictureSizeType: pictureSize: %s1", pictureSize.GetEnumName());
            return pictureSize;
        }

        /// <summary>
        /// targetIndex must be a key of pictureSizeData; GetPictureSizeIndex returns only such
        /// keys.
        /// </summary>
        private void TogglePictureSize(int targetIndex)
        {
            currentIndex = targetIndex;
            SetPictureSize(pictureSizeData[currentIndex].pictureSize);
        }

        /// <summary>
        /// In media player mode the request goes through a config string; otherwise the size is
        /// cast to the TV service type and set directly. TV service errors are logged only.
        /// </summary>
        private void SetPictureSize(PictureSize pictureSize)
        {
            FSLogger.DebugC("Set pictureSize: %s1", pictureSize.GetEnumName());
            bool isMM = PictureSizeCommon.IsMMPlayerForeground();
            if (isMM)
            {
                string sizeControlValue = pictureSizePayloadData[pictureSize];
                FSLogger.DebugC("Set sizeControlValue: %s1", sizeControlValue);
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.QUICK_SETTING_PICTURE_OPTION_CHANGE, sizeControlValue);
            }
            else
            {
                try
                {
                    Types.PictureSizeType pictureSizeType = (Types.PictureSizeType)pictureSize;
                    FSLogger.DebugC("TVS pictureSizeType: %s1", pictureSizeType.GetEnumName());
                    using (var videoControl = TVServiceAPI.Instance().CreateVideoControl(Types.Profile.CURRENT, 0))
                    {
                        videoControl.SetPictureSize(pictureSizeType, true);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// The enable key depends on the current context; the checker recomputes it, and the cached
        /// flag is then applied.
        /// </summary>
        public override void UpdateEnable()
        {
            string enableKey = PictureSizeCommon.GetEnableKey();
            FSLogger.DebugC("%s1", enableKey);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(enableKey);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(enableKey, out bool enable);
            SetEnableStatus(enable);
        }

        /// <summary>
        /// Enable-checker callback; the new flag is applied directly without rebuilding elements.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC("key: %s1, changedValue: %s2", key, changedValue ? "T" : "F");
            SetEnableStatus(changedValue);
        }

        /// <summary>
        /// Closes the debounce window every time, so the next change rebuilds at once. The trailing
        /// rebuild runs only if a change arrived during the window.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.DebugC("OnTimer");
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

        /// <summary>
        /// Unlike the other config callbacks, this one refreshes only the enable state, not the
        /// element list.
        /// </summary>
        public void OnChange(string key, int changedValue)
        {
            FSLogger.DebugC("key: %s1 /changedValue: %d1", key, changedValue);
            UpdateEnable();
        }
    }
}
