using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.TizenTV.Utils;
using Key = Tizen.NUI.Key;
using View = Tizen.NUI.BaseComponents.View;

namespace VirtualRemoteControl.TizenTV.Views
{
    /// <summary>
    /// Playback pad drawn by PlaybackPadContentPage: a round pad with one pressed indicator per
    /// direction and one for the centre (info), and an optional guide line under it. Keys that
    /// reach the focused pad are turned into ControlUIKeyIds and handed to the page, pressed and
    /// released apart; a touch outside the pad is handed on as the Back key.
    /// </summary>
    internal class PlaybackPadView : Layout
    {
        // Indicator order of the page: up, right, left, down, info.
        private const int IndicatorCount = 5;

        private readonly UnitSize _padSize = new UnitSize(33, 33);
        private readonly UnitSize _indicatorSize = new UnitSize(7, 7);
        private readonly ImageBox[] _indicators = new ImageBox[IndicatorCount];

        private ILogger _logger;
        private Layout _padLayout;
        private ImageBox _padBackground;
        private TextBox _guide;

        public Action<ControlUIKeyId> ControlUIKeyPressedHandler;
        public Action<ControlUIKeyId> ControlUIKeyReleasedHandler;

        public PlaybackPadView(IServiceManager svcMgr) : base(LayoutTypes.FlexV)
        {
            _logger = svcMgr.Logger;
            Name = "PlaybackPad";
            LayoutParam.Align = Aligns.Center;
            LayoutParam.ItemGap = 2;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            TouchEvent += OnOutSideTouchEvent;

            _padLayout = new Layout { UnitSize = _padSize };
            Add(_padLayout);

            _padBackground = new ImageBox
            {
                Name = "PlaybackPadBackground",
                ResourceUrl = ImagePathUtility.GetFilePath("remote/control_remote_playback_bg.svg"),
                Focusable = true,
            };
            _padBackground.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            _padBackground.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            _padBackground.KeyEvent += OnPadKeyEvent;
            _padLayout.Add(_padBackground);

            string[] names = { "SkipForward", "FastForward", "Rewind", "SkipBack", "PlayPause" };
            int[,] positions = { { 13, 6 }, { 20, 13 }, { 6, 13 }, { 13, 20 }, { 13, 13 } };
            for (int i = 0; i < IndicatorCount; i++)
            {
                _indicators[i] = new ImageBox
                {
                    Name = names[i],
                    ResourceUrl = ImagePathUtility.GetFilePath("remote/press_feedback/control_remote_select_color_info.svg"),
                    UnitSize = _indicatorSize,
                    UnitPositionX = positions[i, 0],
                    UnitPositionY = positions[i, 1],
                    Opacity = 0,
                };
                _padBackground.Add(_indicators[i]);
            }

            _guide = new TextBox { Name = "Guide" };
            Add(_guide);
            _guide.Hide();
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                TouchEvent -= OnOutSideTouchEvent;
                _padBackground.KeyEvent -= OnPadKeyEvent;
                for (int i = 0; i < IndicatorCount; i++)
                {
                    FluxDestroyUtility.DestroyView(ref _indicators[i]);
                }
                FluxDestroyUtility.DestroyView(ref _padBackground);
                FluxDestroyUtility.DestroyView(ref _padLayout);
                FluxDestroyUtility.DestroyView(ref _guide);
            }
            base.Dispose(type);
        }

        public bool GuideVisible
        {
            get => _guide.Visibility;
            set
            {
                if (value)
                {
                    _guide.Show();
                }
                else
                {
                    _guide.Hide();
                }
            }
        }

        public string GuideText
        {
            get => _guide.Text;
            set => _guide.Text = value;
        }

        public void UpdatePressedIndicatorVisible(int index, bool visible)
        {
            _indicators[index].Opacity = visible ? 1 : 0;
        }

        public bool IsPressedIndicatorVisible(int index)
        {
            return _indicators[index].Opacity > 0;
        }

        public void SetFakeFocus()
        {
            FocusManager.Instance.SetCurrentFocusView(_padBackground);
        }

        /// <summary>
        /// The arrows and OK are grabbed by the page manager; the pad adds the keys that close it
        /// or that it reports to the page.
        /// </summary>
        public void GrabKeys()
        {
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86Back", TVKeyGrabModes.EXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86PlayBack", TVKeyGrabModes.EXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86Info", TVKeyGrabModes.EXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86Exit", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86BTVoice", TVKeyGrabModes.NONEXCLUSIVE);
        }

        public void UnGrabKeys()
        {
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86Back", TVKeyGrabModes.EXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86PlayBack", TVKeyGrabModes.EXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86Info", TVKeyGrabModes.EXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86Exit", TVKeyGrabModes.NONEXCLUSIVE);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86BTVoice", TVKeyGrabModes.NONEXCLUSIVE);
        }

        private bool OnPadKeyEvent(object source, View.KeyEventArgs e)
        {
            _logger.Info($"{e.Key.KeyPressedName}, {e.Key.State}");
            if (!TryGetKeyId(e.Key, out var keyId))
            {
                return true;
            }
            if (e.Key.State == Key.StateType.Down)
            {
                ControlUIKeyPressedHandler?.Invoke(keyId);
            }
            else if (e.Key.State == Key.StateType.Up)
            {
                ControlUIKeyReleasedHandler?.Invoke(keyId);
            }
            return true;
        }

        /// <summary>
        /// The key code decides where the platform gives one (the remote's keys); otherwise the key
        /// name, which also covers the keys the code table leaves out.
        /// </summary>
        private static bool TryGetKeyId(Key key, out ControlUIKeyId keyId)
        {
            if (ControlUIKeyIdConverter.TryConvert((uint)key.KeyCode, out keyId))
            {
                return true;
            }
            switch (key.KeyPressedName)
            {
                case "Up": keyId = ControlUIKeyId.UpKey; return true;
                case "Down": keyId = ControlUIKeyId.DownKey; return true;
                case "Left": keyId = ControlUIKeyId.LeftKey; return true;
                case "Right": keyId = ControlUIKeyId.RightKey; return true;
                case "Return": keyId = ControlUIKeyId.OkKey; return true;
                case "XF86Back": keyId = ControlUIKeyId.ReturnKey; return true;
                case "XF86Exit": keyId = ControlUIKeyId.ExitKey; return true;
                case "XF86PlayBack": keyId = ControlUIKeyId.PlaybackKey; return true;
                case "XF86Info": keyId = ControlUIKeyId.InfoKey; return true;
                case "XF86BTVoice": keyId = ControlUIKeyId.VoiceKey; return true;
            }
            return false;
        }

        private bool OnOutSideTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                ControlUIKeyPressedHandler?.Invoke(ControlUIKeyId.BackKey);
            }
            else if (e.Touch.GetState(0) == PointStateType.Up)
            {
                ControlUIKeyReleasedHandler?.Invoke(ControlUIKeyId.BackKey);
            }
            return true;
        }
    }
}
