using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.TextResources;
using Key = Tizen.NUI.Key;
using View = Tizen.NUI.BaseComponents.View;

namespace VirtualRemoteControl.TizenTV.Views
{
    /// <summary>
    /// Secure number pad that NumericPadSoloView shows instead of the number row: digits in a
    /// 3 x 4 grid (1-9, Delete, 0, Secure input). The digits are sent as virtual keys like the
    /// number row's, but focus moves are not spoken, so the number is not read aloud. "Secure input"
    /// switches back to the number row; Back is left to the parent, which hides the remote.
    /// </summary>
    internal class SecurePadView : Layout
    {
        private const int Columns = 3;
        private const uint InputTimeInMS = 60 * 1000;

        private static readonly MenuItemId[] Items =
        {
            MenuItemId.Numeric_1, MenuItemId.Numeric_2, MenuItemId.Numeric_3,
            MenuItemId.Numeric_4, MenuItemId.Numeric_5, MenuItemId.Numeric_6,
            MenuItemId.Numeric_7, MenuItemId.Numeric_8, MenuItemId.Numeric_9,
            MenuItemId.Numeric_Delete, MenuItemId.Numeric_0, MenuItemId.Numeric_SecureInput,
        };

        private IServiceManager _svcMgr;
        private ILogger _logger;
        private ITimer _inputTimer;
        private Layout _grid;
        private readonly ButtonBasicText[] _buttons = new ButtonBasicText[Items.Length];
        private int _focusedIndex = 4;

        public Action RequestSwithFromSecureToMainHandler;

        public SecurePadView(IServiceManager svcMgr, ITimer inputTimer, bool isFullScreen) : base(LayoutTypes.FlexV)
        {
            _svcMgr = svcMgr;
            _logger = svcMgr.Logger;
            _inputTimer = inputTimer;
            Name = "SecurePad";
            LayoutParam.Align = Aligns.Center;
            if (isFullScreen)
            {
                LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            }

            _grid = new Layout(LayoutTypes.Grid) { Name = "SecurePadGrid" };
            Add(_grid);
            for (int i = 0; i < Items.Length; i++)
            {
                _buttons[i] = new ButtonBasicText("C_ButtonBasicText_02")
                {
                    Name = Items[i].ToString(),
                    Text = GetLabel(Items[i]),
                    UnitSizeWidth = 6,
                    UnitSizeHeight = 6,
                };
                _buttons[i].KeyEvent += OnButtonKeyEvent;
                _grid.Add(_buttons[i]);
            }
            Hide();
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                for (int i = 0; i < _buttons.Length; i++)
                {
                    _buttons[i].KeyEvent -= OnButtonKeyEvent;
                    FluxDestroyUtility.DestroyView(ref _buttons[i]);
                }
                FluxDestroyUtility.DestroyView(ref _grid);
            }
            base.Dispose(type);
        }

        public void SetFakeFocus()
        {
            FocusManager.Instance.SetCurrentFocusView(_buttons[_focusedIndex]);
        }

        public void GrabKeys()
        {
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86Back", TVKeyGrabModes.Exclusive);
        }

        public void UnGrabKeys()
        {
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86Back", TVKeyGrabModes.Exclusive);
        }

        public void ReadAppearText()
        {
            _svcMgr.TtsService.Read(string.Format(Resources.COM_SID_CONTROLUI_MIX_CCOCT_BUTTON, Resources.TV_SID_SECURE_INPUT));
        }

        public void StopReadText()
        {
            _svcMgr.TtsService.Stop();
        }

        /// <summary>
        /// Arrows move focus in the grid on key down (with the navigation sound), Return runs the
        /// focused item on key up. Other keys (Back) go on to the parent.
        /// </summary>
        private bool OnButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            string key = e.Key.KeyPressedName;
            if (e.Key.State == Key.StateType.Down)
            {
                int next = _focusedIndex;
                switch (key)
                {
                    case "Up": next -= Columns; break;
                    case "Down": next += Columns; break;
                    case "Left": next -= _focusedIndex % Columns == 0 ? 0 : 1; break;
                    case "Right": next += _focusedIndex % Columns == Columns - 1 ? 0 : 1; break;
                    case "Return": return true;
                    default: return false;
                }
                if (next >= 0 && next < _buttons.Length && next != _focusedIndex)
                {
                    _focusedIndex = next;
                    _svcMgr.AudioFeedbackManager.PlaySoundForNavigation();
                    SetFakeFocus();
                }
                _inputTimer?.ReStart(InputTimeInMS);
                return true;
            }
            if (e.Key.State == Key.StateType.Up)
            {
                switch (key)
                {
                    case "Return":
                        ExecuteItem(Items[_focusedIndex]);
                        return true;
                    case "Up":
                    case "Down":
                    case "Left":
                    case "Right":
                        return true;
                }
            }
            return false;
        }

        private void ExecuteItem(MenuItemId item)
        {
            _logger.Info($"{item} clicked");
            _svcMgr.AudioFeedbackManager.PlaySoundForSelect();
            if (item == MenuItemId.Numeric_SecureInput)
            {
                RequestSwithFromSecureToMainHandler?.Invoke();
                return;
            }
            _svcMgr.VirtualKeyManager.SendVKForMenuItemId(item);
            _inputTimer?.ReStart(InputTimeInMS);
        }

        private static string GetLabel(MenuItemId item)
        {
            switch (item)
            {
                case MenuItemId.Numeric_Delete:
                    return Resources.COM_SID_DELETE;
                case MenuItemId.Numeric_SecureInput:
                    return Resources.TV_SID_SECURE_INPUT;
                default:
                    return ((int)item - (int)MenuItemId.Numeric_0).ToString();
            }
        }
    }
}
