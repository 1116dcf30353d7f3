/*
 * Shows an overlay color pad: a 33-unit background image with four 7-unit hotspots for up, left,
 * right and down, and a press-feedback image at the same spot as each hotspot. Remote keys reach
 * the focused background's key handler, and touches reach the hotspot handler. Both paths show the
 * matching indicator on press, hide it on release and then report the mapped MenuItemId through
 * MenuItemClickedHandler. A press stops the shared duration timer and a release restarts it, so
 * RequestHideHandler receives TimeOut only after that long without input. OnDurationTimeOut is
 * handed to the timer only in CreateDurationTimer, and key input depends on SetFakeFocus and
 * GrabKeys.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.TizenTV.Infrastructures;
using VirtualRemoteControl.TizenTV.Utils;
using Key = Tizen.NUI.Key;
using View = Tizen.NUI.BaseComponents.View;

namespace VirtualRemoteControl.TizenTV.Views
{
    /// <summary>
    /// Flex layout that fills its parent and holds the single fixed-size pad layout, aligned by
    /// LayoutParam.
    /// </summary>
    internal class ColorPadSoloView : Layout
    {
        /// <summary>
        /// Idle time when TTS is off; StartDurationTimer and CreateDurationTimer turn it into 10 *
        /// 1000 = 10000 ms.
        /// </summary>
        private const int DurationInSeconds = 10;
        /// <summary>
        /// These indices are shared by _menuItems, _osdPressedIndicators, _indicatorTouchAreas and
        /// GetPressedIndicatorPosition, so the order of _menuItems must follow them: index 1 maps
        /// to ColorPadLeft.
        /// </summary>
        private const int UpIndex = 0;
        private const int LeftIndex = 1;
        private const int RightIndex = 2;
        private const int DownIndex = 3;
        /// <summary>
        /// Length of both per-direction arrays; the create and destroy loops for touch areas also
        /// count over _osdPressedIndicators.Length.
        /// </summary>
        private const int PressedIndicatorCount = 4;

        /// <summary>
        /// The pad is 33 by 33 units and each hotspot is 7 by 7, so a hotspot at x = 13 is
        /// centered: (33 - 7) / 2 = 13.
        /// </summary>
        private readonly UnitSize _componentSize = new UnitSize(33, 33);
        private readonly UnitSize _buttonSize = new UnitSize(7, 7);
        private readonly MenuItemId[] _menuItems =
        {
            MenuItemId.ColorPadUp,
            MenuItemId.ColorPadLeft,
            MenuItemId.ColorPadRight,
            MenuItemId.ColorPadDown
        };
        private readonly ImageBox[] _osdPressedIndicators = new ImageBox[PressedIndicatorCount];
        private readonly ComponentBase[] _indicatorTouchAreas = new ComponentBase[PressedIndicatorCount];

        /// <summary>
        /// -1 means no hotspot is held; OnButtonTouchEvent sets it on a press and reads and resets
        /// it on the release.
        /// </summary>
        private int _lastPressedIndicatorIndex = -1;

        private IServiceManager _svcMgr;
        private ILogger _logger;
        private ISystemInfoManager _sysMgr;
        private IAudioFeedbackManager _audioMgr;
        private Layout _osdLayout;
        private ImageBox _osdBackground;
        private ITimer _durationTimer;
        public Action<MenuItemId> MenuItemClickedHandler;
        public Action<HideReason> RequestHideHandler;


        public ColorPadSoloView(IServiceManager svcMgr)
            : base(LayoutTypes.FlexV)
        {
            _svcMgr = svcMgr;
            _logger = _svcMgr.Logger;
            _sysMgr = _svcMgr.SystemInfoManager;
            _audioMgr = _svcMgr.AudioFeedbackManager;
            Name = "_1L_FlexV";
            LayoutParam.Align = Aligns.Center;
            LayoutParam.Padding.Bottom = 4;
            LayoutParam.Padding.Left = 7;
            LayoutParam.ExpandWidthToUIArea = true;
            LayoutParam.ItemGap = 0;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            // Creation order matters: the background is added to _osdLayout, and the indicators
            // and touch areas are added to the background, so each parent must exist before its
            // children.
            TouchEvent += OnOutSideTouchEvent;
            CreateOsdLayout();
            CreateOsdBackground();
            CreateOsdPressedIndicators();
            CreateOsdIndicatorTouchAreas();
            // The timer exists from here on, but it receives its timeout callback only in
            // CreateDurationTimer.
            _durationTimer = new TizenTVTimer(_logger);
        }

        /// <summary>
        /// An explicit dispose tears down in reverse creation order, so each child goes before its
        /// parent: touch areas, indicators, background, then layout.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                DestroyOsdIndicatorTouchAreas();
                DestroyOsdPressedIndicators();
                DestroyOsdBackground();
                DestroyOsdLayout();
                TouchEvent -= OnOutSideTouchEvent;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// This handler only gets touches that the children do not consume. The background and
        /// hotspot handlers always return true, so in practice it covers touches outside the pad. A
        /// release there asks to hide the overlay with the PressedBackKey reason, and every event
        /// is consumed.
        /// </summary>
        private bool OnOutSideTouchEvent(object source, View.TouchEventArgs e)
        {
            _logger.Info("touched");
            var mouseBtn = e.Touch.GetMouseButton(0);
            if (e.Touch.GetState(0) != PointStateType.Down
                && e.Touch.GetState(0) == PointStateType.Up
             )
            {
                RequestHideHandler?.Invoke(HideReason.PressedBackKey);
            }

            return true;
        }

        /// <summary>
        /// The first four keys are grabbed exclusively and the rest non-exclusively. UnGrabKeys
        /// releases the same names with the same modes, so the two lists must be changed together.
        /// </summary>
        public void GrabKeys()
        {
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86PlayBack", TVKeyGrabModes.EXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86AndroidMenu", TVKeyGrabModes.EXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86Back", TVKeyGrabModes.EXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86Color", TVKeyGrabModes.EXCLUSIVE);

            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86Exit", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86Home", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86Netflix", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86Amazon", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86WWW", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86KeyTVPlus", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86LowerChannel", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86RaiseChannel", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86BTVoice", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86ChannelGuide", TVKeyGrabModes.NONEXCLUSIVE);
        }

        public void UnGrabKeys()
        {
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86PlayBack", TVKeyGrabModes.EXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86AndroidMenu", TVKeyGrabModes.EXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86Back", TVKeyGrabModes.EXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86Color", TVKeyGrabModes.EXCLUSIVE);

            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86Exit", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86Home", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86Netflix", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86Amazon", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86WWW", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86KeyTVPlus", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86LowerChannel", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86RaiseChannel", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86BTVoice", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86ChannelGuide", TVKeyGrabModes.NONEXCLUSIVE);
        }

        /// <summary>
        /// Moves focus to the background, which CreateOsdBackground makes focusable, so key presses
        /// arrive at OnOsdBackgroundKeyEvent.
        /// </summary>
        public void SetFakeFocus()
        {
            FocusManager.Instance.SetCurrentFocusView(_osdBackground);
        }

        private void CreateOsdLayout()
        {
            _osdLayout = new Layout
            {
                UnitSize = _componentSize
            };

            Add(_osdLayout);
        }

        private void DestroyOsdLayout()
        {
            FluxDestroyUtility.DestroyView(ref _osdLayout);
        }

        private void CreateOsdBackground()
        {
            _osdBackground = new ImageBox();
            _osdBackground.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            _osdBackground.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            // Must run before indicators are added, since it only sets ResourceUrl on the already
            // created _osdBackground.
            SetBackgroundImagePath();

            _osdLayout.Add(_osdBackground);
            _osdBackground.Focusable = true;
            _osdBackground.KeyEvent += OnOsdBackgroundKeyEvent;
            _osdBackground.TouchEvent += OnOsdBackgroundTouchEvent;
        }

        private void DestroyOsdBackground()
        {
            _osdBackground.TouchEvent -= OnOsdBackgroundTouchEvent;
            _osdBackground.KeyEvent -= OnOsdBackgroundKeyEvent;
            FluxDestroyUtility.DestroyView(ref _osdBackground);
        }

        /// <summary>
        /// Handles touches on the pad outside the hotspots. A press pauses the timer and a release
        /// restarts it, with no item reported. Non-primary buttons are ignored, and the event is
        /// always consumed.
        /// </summary>
        private bool OnOsdBackgroundTouchEvent(object source, View.TouchEventArgs e)
        {
            _logger.Info("touched");
            if (e.Touch.GetMouseButton(0) != MouseButton.Primary)
            {
                return true;
            }

            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                StopDurationTimer();
            }
            else if (e.Touch.GetState(0) == PointStateType.Up)
            {
                StartDurationTimer();
            }

            return true;
        }

        /// <summary>
        /// A press stops the timer and, for arrows, shows the indicator, while a release restarts
        /// the timer and performs the action. An arrow item is therefore reported on key-up:
        /// pressing and releasing "Left" shows and hides index 1, then sends ColorPadLeft. Keys not
        /// listed only pause and restart the timer, and every key event is consumed.
        /// </summary>
        private bool OnOsdBackgroundKeyEvent(object source, View.KeyEventArgs e)
        {
            _logger.Info($"{e.Key.KeyPressedName}, {e.Key.State}");
            string keyName = e.Key.KeyPressedName;
            if (e.Key.State == Key.StateType.Down)
            {
                StopDurationTimer();
                switch (keyName)
                {
                    case "Up":
                        UpdatePressedIndicatorVisible(UpIndex, true);
                        _audioMgr.PlaySoundForSelect();
                        break;

                    case "Down":
                        UpdatePressedIndicatorVisible(DownIndex, true);
                        _audioMgr.PlaySoundForSelect();
                        break;

                    case "Left":
                        UpdatePressedIndicatorVisible(LeftIndex, true);
                        _audioMgr.PlaySoundForSelect();
                        break;

                    case "Right":
                        UpdatePressedIndicatorVisible(RightIndex, true);
                        _audioMgr.PlaySoundForSelect();
                        break;

                    // Back and the channel or color keys only give sound feedback on press; their
                    // hide requests come on release below.
                    case "XF86Back":
                        _audioMgr.PlaySoundForSelect();
                        break;

                    case "XF86RaiseChannel":
                    case "XF86LowerChannel":
                    case "XF86BTVoice":
                    case "XF86ChannelGuide":
                    case "XF86Color":
                        _audioMgr.PlaySoundForSelect();
                        break;

                    // Exit is the only key that requests hiding on the press rather than the
                    // release.
                    case "XF86Exit":
                        _audioMgr.PlaySoundForSelect();
                        RequestHideHandler?.Invoke(HideReason.PressedKey);
                        break;
                }
            }
            else if (e.Key.State == Key.StateType.Up)
            {
                // The timer restarts before a hide is requested in the cases below, so hiding may
                // leave it running.
                StartDurationTimer();
                switch (keyName)
                {
                    case "Up":
                        UpdatePressedIndicatorVisible(UpIndex, false);
                        ExecuteItem(UpIndex);
                        break;

                    case "Left":
                        UpdatePressedIndicatorVisible(LeftIndex, false);
                        ExecuteItem(LeftIndex);
                        break;

                    case "Right":
                        UpdatePressedIndicatorVisible(RightIndex, false);
                        ExecuteItem(RightIndex);
                        break;

                    case "Down":
                        UpdatePressedIndicatorVisible(DownIndex, false);
                        ExecuteItem(DownIndex);
                        break;

                    case "XF86Back":
                        RequestHideHandler?.Invoke(HideReason.PressedBackKey);
                        break;

                    case "XF86Color":
                    case "XF86BTVoice":
                    case "XF86ChannelGuide":
                        RequestHideHandler?.Invoke(HideReason.Forcelly);
                        break;

                    case "XF86RaiseChannel":
                    case "XF86LowerChannel":
                        // The channel keys close the overlay only when this app id is the
                        // full-screen app; otherwise the overlay stays open.
                        if (_sysMgr.GetFullScreenAppId() == "org.tizen.tv-viewer")
                        {
                            RequestHideHandler?.Invoke(HideReason.Forcelly);
                        }
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Chooses one of three background SVGs by smart control type. The first group and any type
        /// not listed both get the "b_" image.
        /// </summary>
        private void SetBackgroundImagePath()
        {
            var smartControlType = _sysMgr.GetSmartControlType();
            string imageFilename;
            switch (smartControlType)
            {
                case SmartControlType.Note10:
                case SmartControlType.T20PlusXPlus:
                case SmartControlType.NeoFramePlusXPlus:
                case SmartControlType.FHlmLtv151DA:
                case SmartControlType.FHlmLtv151DB:
                case SmartControlType.FHlmLtv151DE:
                case SmartControlType.FHlmLed151DA:
                case SmartControlType.FHlmLed151DB:
                    imageFilename = "b_middle_color_osd_b.svg";
                    break;

                case SmartControlType.NMuRiver418K:
                case SmartControlType.T21Plus:
                case SmartControlType.FHlmLed418K:
                case SmartControlType.FHlmLed418KM:
                case SmartControlType.FHlmLed418KS:
                case SmartControlType.FHlmLed540M:
                case SmartControlType.FHlmLtv550M:
                case SmartControlType.FGdYol35NMu:
                case SmartControlType.FGdYol35Nnmu:
                    imageFilename = "w_middle_color_osd_b.svg";
                    break;

                case SmartControlType.FHlmLed490M:
                case SmartControlType.FHlmLtv490M:
                    imageFilename = "m_middle_color_osd_b.svg";
                    break;

                default:
                    imageFilename = "b_middle_color_osd_b.svg";
                    break;

            }

            _osdBackground.ResourceUrl = ImagePathUtility.GetFilePath(imageFilename);
        }

        /// <summary>
        /// Each indicator starts hidden (opacity 0) and becomes visible only while its direction is
        /// held.
        /// </summary>
        private void CreateOsdPressedIndicators()
        {
            for (var i = 0; i < _osdPressedIndicators.Length; ++i)
            {
                AddOsdPressedIndicator(i);
                UpdatePressedIndicatorVisible(i, false);
            }
        }

        private void DestroyOsdPressedIndicators()
        {
            for (var i = 0; i < _osdPressedIndicators.Length; ++i)
            {
                RemoveOsdPressedIndicator(i);
            }
        }

        private void AddOsdPressedIndicator(int index)
        {
            _osdPressedIndicators[index] = new ImageBox();
            // All four indicators use the same image; only their positions differ.
            _osdPressedIndicators[index].ResourceUrl = ImagePathUtility.GetFilePath("remote/press_feedback/control_remote_select_color_info.svg");

            _osdPressedIndicators[index].UnitSize = _buttonSize;
            GetPressedIndicatorPosition(index, out var unitX, out var unitY);
            _osdPressedIndicators[index].UnitPositionX = unitX;
            _osdPressedIndicators[index].UnitPositionY = unitY;
            _osdBackground.Add(_osdPressedIndicators[index]);
        }

        private void RemoveOsdPressedIndicator(int index)
        {
            FluxDestroyUtility.DestroyView(ref _osdPressedIndicators[index]);
        }

        private void CreateOsdIndicatorTouchAreas()
        {
            for (var i = 0; i < _osdPressedIndicators.Length; ++i)
            {
                AddOsdIndicatorTouchArea(i);
            }
        }

        private void DestroyOsdIndicatorTouchAreas()
        {
            for (var i = 0; i < _osdPressedIndicators.Length; ++i)
            {
                RemoveOsdIndicatorTouchArea(i);
            }
        }

        /// <summary>
        /// Each touch area is an invisible component with the same size and position as its
        /// indicator. All four share OnButtonTouchEvent, which tells them apart by reference.
        /// </summary>
        private void AddOsdIndicatorTouchArea(int index)
        {
            _indicatorTouchAreas[index] = new ComponentBase();
            _indicatorTouchAreas[index].UnitSize = _buttonSize;
            GetPressedIndicatorPosition(index, out var unitX, out var unitY);
            _indicatorTouchAreas[index].UnitPositionX = unitX;
            _indicatorTouchAreas[index].UnitPositionY = unitY;
            _indicatorTouchAreas[index].TouchEvent += OnButtonTouchEvent;
            _osdBackground.Add(_indicatorTouchAreas[index]);
        }

        private void RemoveOsdIndicatorTouchArea(int index)
        {
            _indicatorTouchAreas[index].TouchEvent -= OnButtonTouchEvent;
            FluxDestroyUtility.DestroyView(ref _indicatorTouchAreas[index]);
        }

        /// <summary>
        /// A press records which hotspot was hit and shows its indicator. The release uses that
        /// recorded index, not the release's source. Example: a press on the left hotspot stores 1;
        /// the release hides indicator 1, reports ColorPadLeft and resets to -1. A release with
        /// nothing recorded only restarts the timer.
        /// </summary>
        private bool OnButtonTouchEvent(object source, View.TouchEventArgs e)
        {
            _logger.Info("touched");
            if (e.Touch.GetMouseButton(0) != MouseButton.Primary)
            {
                return true;
            }

            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                StopDurationTimer();
                if (source is ComponentBase btn && TryGetIndexOfButton(btn, out var index))
                {
                    _lastPressedIndicatorIndex = index;
                    UpdatePressedIndicatorVisible(_lastPressedIndicatorIndex, true);
                }
            }
            else if (e.Touch.GetState(0) == PointStateType.Up)
            {
                StartDurationTimer();
                if (_lastPressedIndicatorIndex != -1)
                {
                    UpdatePressedIndicatorVisible(_lastPressedIndicatorIndex, false);
                    ExecuteItem(_lastPressedIndicatorIndex);
                    _lastPressedIndicatorIndex = -1;
                }
            }

            return true;
        }

        /// <summary>
        /// A linear reference search over the four touch areas; anything else gives false and index
        /// -1.
        /// </summary>
        private bool TryGetIndexOfButton(ComponentBase btn, out int index)
        {
            index = -1;
            for (var i = 0; i < _indicatorTouchAreas.Length; ++i)
            {
                if (btn == _indicatorTouchAreas[i])
                {
                    index = i;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Positions in units on the 33-unit pad form a cross: up (13,6), left (6,13), right
        /// (20,13), down (13,20). Each offset of 7 equals the button size, so the hotspots touch
        /// without overlapping; up covers y 6 to 12 and left starts at y 13. An unknown index logs
        /// an error and falls back to the up position.
        /// </summary>
        private void GetPressedIndicatorPosition(int index, out int x, out int y)
        {
            switch (index)
            {
                case UpIndex:
                    x = 13;
                    y = 6;
                    break;
                case LeftIndex:
                    x = 6;
                    y = 13;
                    break;
                case RightIndex:
                    x = 20;
                    y = 13;
                    break;
                case DownIndex:
                    x = 13;
                    y = 20;
                    break;
                default:
                    x = 13;
                    y = 6;
                    _logger.Error($"{index}");
                    break;
            }
        }

        /// <summary>
        /// Shows or hides the indicator by setting opacity to 1 or 0, so the view stays in the tree
        /// and keeps its position; index must be 0 to 3.
        /// </summary>
        private void UpdatePressedIndicatorVisible(int index, bool visible)
        {
            if (visible)
            {
                _osdPressedIndicators[index].Opacity = 1;
            }
            else
            {
                _osdPressedIndicators[index].Opacity = 0;
            }
        }

        /// <summary>
        /// Maps a direction index to its item through _menuItems; an index outside 0 to 3 would
        /// throw.
        /// </summary>
        private void ExecuteItem(int index)
        {
            _logger.Info($"{index} clicked");
            var itemId = _menuItems[index];
            MenuItemClickedHandler?.Invoke(itemId);
        }

        public void CreateDurationTimer()
        {
            // Registers OnDurationTimeOut with a 10000 ms period; the later ReStart calls pass
            // their own durations.
            _durationTimer.Create(DurationInSeconds * 1000, OnDurationTimeOut);
        }

        public void DestroyDurationTimer()
        {
            _durationTimer.Destroy();
        }

        private void OnDurationTimeOut()
        {
            // Reached only after the timer runs out without another press or release.
            RequestHideHandler?.Invoke(HideReason.TimeOut);
        }

        /// <summary>
        /// Called on every release so the timeout counts from the latest input: 30000 ms when TTS
        /// is on, otherwise 10 * 1000 = 10000 ms.
        /// </summary>
        public void StartDurationTimer()
        {
            if (_svcMgr.TtsService.IsTtsOn())
            {
                _durationTimer.ReStart(30000);
            }
            else
            {
                _durationTimer.ReStart(DurationInSeconds * 1000);
            }
        }

        /// <summary>
        /// Called on every press so the overlay cannot time out while a key or touch is held.
        /// </summary>
        public void StopDurationTimer()
        {
            _durationTimer.Stop();
        }
    }
}
