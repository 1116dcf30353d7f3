/*
 * Full-area container that shows the numeric pad or, on request, a secure input pad. The
 * constructor builds a grid layout and places a NumericView in it. The SecurePadView is created
 * lazily by CreateSecurePadView and added straight to this container; it must exist before
 * ShowSecurePadView or SetSecurePadSwitchToMainHandler is called. Showing the numeric pad hides
 * the secure pad first, and the secure pad's show and hide steps pair up key grabs, focus,
 * visibility status and read-out text. A Back release inside this container asks the owner to hide
 * it through RequestHideHandler.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.TizenTV.Utils;

namespace VirtualRemoteControl.TizenTV.Views
{
    internal class NumericPadSoloView : Layout
    {
        private IServiceManager _svcMgr;
        private ILogger _logger;
        private ISystemInfoManager _sysMgr;
        private ITimer _inputTimer;

        private Layout? _numericPadLayout;
        private NumericView? _numericView;
        private SecurePadView? _securePadView;

        /// <summary>
        /// Invoked on a Back key release; may be left null.
        /// </summary>
        public Action RequestHideHandler;

        public NumericView? NumericView
        {
            get { return _numericView; }
        }

        public NumericPadSoloView(IServiceManager svcMgr, ISystemInfoManager sysMgr, ITimer inputTimer) : base(LayoutTypes.Relative)
        {
            _svcMgr = svcMgr;
            _logger = _svcMgr.Logger;
            _sysMgr = sysMgr;
            _inputTimer = inputTimer;
            Name = "_1L_Frame";

            LayoutParam.Align = Aligns.Center;
            LayoutParam.ItemGap = 0;

            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.ExpandWidthToUIArea = true;
            KeyEvent += OnNumericPadSoloViewKeyEvent;
            
            // The order matters: CreateNumericView adds into the grid layout that
            // CreateNumericPadLayout creates.
            CreateNumericPadLayout();
            CreateNumericView();
        }

        /// <summary>
        /// Explicit disposal destroys the secure pad and the numeric view before the grid that
        /// holds the numeric view, then unhooks the key handler. Repeated calls return early.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
                return;
            if (type == DisposeTypes.Explicit)
            {
                DestroySecurePadView();
                DestroyNumericView();
                DestroyNumericPadLayout();
                KeyEvent -= OnNumericPadSoloViewKeyEvent;
            }
            base.Dispose(type);
        }

        // This container is a simple view to show NumericView or SecurePadView,
        // But because this has focus, so this hides other UIView when grab "XF86Back key' in SecurePadView
        private bool OnNumericPadSoloViewKeyEvent(object source, View.KeyEventArgs e)
        {
            _logger.Info($"{e.Key.KeyPressedName}, {e.Key.State}, {e.Key.KeyCode}");

            var keyName = e.Key.KeyPressedName;

            if (e.Key.State == Key.StateType.Down)
            {
            }
            else if (e.Key.State == Key.StateType.Up)
            {
                if (keyName == "XF86Back")
                {
                    // The KPI hide reason is reset to None before the owner is asked to hide.
                    _svcMgr.KPILogger.SetHideReason(HideReason.None);
                    RequestHideHandler?.Invoke();
                }
            }

            // Every key event is reported as handled, whatever the key or state, so none
            // propagates further.
            return true;
        }

        private void CreateNumericPadLayout()
        {
            _numericPadLayout = new Layout(LayoutTypes.Grid);
            _numericPadLayout.LayoutParam.Align = Aligns.VCenter | Aligns.HCenter;
            _numericPadLayout.LayoutParam.ItemGap = 0;
            _numericPadLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            _numericPadLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            _numericPadLayout.LayoutParam.ExpandWidthToUIArea = true;
            Add(_numericPadLayout);
        }

        private void DestroyNumericPadLayout()
        {
            FluxDestroyUtility.DestroyView(ref _numericPadLayout);
        }

        private void CreateNumericView()
        {
            _numericView = new NumericView(_sysMgr, _svcMgr, _inputTimer);
            _numericPadLayout!.Add(_numericView);
        }

        private void DestroyNumericView()
        {
            FluxDestroyUtility.DestroyView(ref _numericView);
        }

        public void ShowNumericPadSoloView()
        {
            HideSecurePadView();
            _numericPadLayout!.Show();
        }

        public void HideNumericPadSoloView()
        {
            _numericPadLayout!.Hide();
        }

        public void SetFocusNumericPadSoloView()
        {
            _numericView!.SetFakeFocus();
        }

        /// <summary>
        /// Creates the secure pad only once; later calls keep the existing instance.
        /// </summary>
        public void CreateSecurePadView()
        {
            if (_securePadView == null)
            {
                _securePadView = new SecurePadView(_svcMgr, _inputTimer, true); // make it full screen view
                Add(_securePadView);
            }
        }

        private void DestroySecurePadView()
        {
            if (_securePadView != null)
            {
                // The switch handler is detached before destruction so the pad no longer refers to
                // the owner's action.
                _securePadView.RequestSwithFromSecureToMainHandler = null;
                FluxDestroyUtility.DestroyView(ref _securePadView);
            }
        }

        /// <summary>
        /// Requires CreateSecurePadView first. The layout is updated before keys are grabbed and
        /// fake focus is set, and the system is told the control UI is fully visible.
        /// HideSecurePadView undoes each of these steps.
        /// </summary>
        public void ShowSecurePadView()
        {
            if (!_securePadView!.Visibility)
            {
                _securePadView.Show();
            }
            this.UpdateLayout();
            _securePadView.GrabKeys();
            _securePadView.SetFakeFocus();
            _sysMgr.NotifyControlUIVisiableStatus(ControlUIVisibleStatus.Full);
            _securePadView.ReadAppearText();
        }

        public void HideSecurePadView()
        {
            // Does nothing if the pad was never created or is already hidden, so
            // ShowNumericPadSoloView can call it unconditionally.
            if (_securePadView != null && _securePadView.Visibility)
            {
                _securePadView.UnGrabKeys();
                _securePadView.Hide();
                _sysMgr.NotifyControlUIVisiableStatus(ControlUIVisibleStatus.Hide);
                _securePadView.StopReadText();
            }
        }

        public void SetSecurePadSwitchToMainHandler(Action action)
        {
            _securePadView!.RequestSwithFromSecureToMainHandler = action;
        }

        /// <summary>
        /// Back is grabbed exclusively and Exit shared, and UnGrabKeys releases them with the same
        /// modes.
        /// </summary>
        public void GrabKeys()
        {
            TVWindow.GrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.Shared);
            TVWindow.GrabKey(Window.Instance, "XF86Back", TVKeyGrabModes.Exclusive);
        }

        public void UnGrabKeys()
        {
            TVWindow.UnGrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.Shared);
            TVWindow.UnGrabKey(Window.Instance, "XF86Back", TVKeyGrabModes.Exclusive);
        }
    }
}
