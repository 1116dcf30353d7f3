/*
 * Runs a standalone numeric keypad page that can swap to a secure pad and back. The view model
 * builds the items, the view shows them, and every show, hide or swap is reported as KPI events
 * and vconf state. One input timer is shared by the view model, the view and this class, and when
 * it fires it calls OnRequestHide. Create must run before the other methods, because they all use
 * the view it builds. _visibleViewKind decides which pad Hide tears down, and the category and
 * layout saved in ProcessShowRequest are the values reported throughout.
 */
using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.Core.ViewModels;
using VirtualRemoteControl.TizenTV.Infrastructures;
using VirtualRemoteControl.TizenTV.Views;

namespace VirtualRemoteControl.TizenTV.ContentPages
{
    internal class NumericPadSoloContentPage : IContentPage
    {
        /// <summary>
        /// Tracks which of the two pads is on screen; Hide branches on it and the two switch
        /// handlers flip it.
        /// </summary>
        private enum VisibleViewKind
        {
            NumericSolo, 
            Secure
        }
        private IServiceManager _svcMgr;
        private ISystemInfoManager _sysMgr;
        private NumericPadSoloView _view;
        private NumericPadSoloViewModel _viewModel;
        /// <summary>
        /// Reset to NumericSolo on every ProcessShowRequest, so a new show never starts in the
        /// secure pad.
        /// </summary>
        private VisibleViewKind _visibleViewKind = VisibleViewKind.NumericSolo;
        /// <summary>
        /// Saved in ProcessShowRequest and shifted by one in OnUIDirectionChanged; it is reported
        /// to KPI and vconf on every show, hide and switch back.
        /// </summary>
        private LayoutKind _currentLayoutKind;
        private CategoryKind _currentCategoryKind;
        private ILogger _logger;
        /// <summary>
        /// The same value goes to the timer's Create and to every ReStart, so each restart uses the
        /// same period.
        /// </summary>
        private const int DurationInSeconds = 60000;
        private TizenTVTimer? _inputTimer;
        /// <summary>
        /// Set by OnRequestHide on Join or Zipcode layouts and cleared by each Show; Hide reads it
        /// to pick the visibility status it reports.
        /// </summary>
        private bool _isZIPReturnHide = false;

        public NumericPadSoloContentPage(IServiceManager svcMgr)
        {
            _svcMgr = svcMgr;
            _logger = svcMgr.Logger;
            _logger.TraceBegin();
            _sysMgr = _svcMgr.SystemInfoManager;
            _inputTimer = new TizenTVTimer(_logger);
            _inputTimer?.Create(DurationInSeconds, OnRequestHide);
            // The timer must exist before this line because the view model receives the same
            // instance; the switch callback lets the view model start the numeric-to-secure swap.
            _viewModel = new NumericPadSoloViewModel(_svcMgr, _inputTimer);
            _viewModel.MainToSecureSwitchHandler = OnRequestSwitchFromNumericToSecure;
            _logger.TraceEnd();
        }

        public void Create()
        {
            _logger.TraceBegin();
            _view = new NumericPadSoloView(_svcMgr, _sysMgr, _inputTimer);
            // Clicks go straight to the view model, while NumViewShowHandler is how the numeric
            // view gets shown after a first launch.
            _view.NumericView.ButtonClickedHandler = _viewModel.OnItemClicked;
            _view.NumericView.NumViewShowHandler = OnNumViewShowHandler;
            _view.RequestHideHandler = OnRequestHide;
            _logger.TraceEnd();
        }
        public void Destroy()
        {
            _logger.TraceBegin();
            _view.Dispose();
            _logger.TraceEnd();
        }

        public void ProcessShowRequest(ShowReason showReason, CallerKind caller, CategoryKind category, LayoutKind layout)
        {
            _logger.TraceBegin();
            // Must run before GetItems and GetFocusedItem below, which read the layout it builds.
            _viewModel.BuildLayout(layout);
            _visibleViewKind = VisibleViewKind.NumericSolo;
            _currentLayoutKind = layout;
            _currentCategoryKind = category;
            _view.NumericView.UpdateItems(_viewModel.GetItems(), _viewModel.GetFocusedItem());
            // Only the show type is recorded here; the show event itself is sent later by Show.
            _svcMgr.KPILogger.SetLayoutShowType(_currentCategoryKind, _currentLayoutKind, showReason);
            _logger.TraceEnd();
        }
        public void Show()
        {
            _logger.TraceBegin();
            _view.ShowNumericPadSoloView();
            _isZIPReturnHide = false;
            // Normally the pad is shown, the timer restarted and keys grabbed at once. On first
            // launch the parent layout is only made transparent, and OnNumViewShowHandler later
            // shows the view and sets the opacity back to 1.
            if (!_sysMgr.IsFirstLaunch())
            {
                _inputTimer?.ReStart(DurationInSeconds);
                _view.NumericView.UpdateLayoutStroke();
                _view.NumericView.Show();
                _view.NumericView.ShowDoneButton();
                _view.GrabKeys();
            }
            else
            {
                if (_view.GetParent() is Tizen.TV.FLUX.Component.Layout parentLayout)
                    parentLayout.Opacity = 0;
            }

            _svcMgr.KPILogger.SendEV001Show();
            _svcMgr.VConfSaver.SetVirtualRemoteState(_currentCategoryKind, _currentLayoutKind, true);
            _logger.TraceEnd();
        }
        public void Hide()
        {
            _logger.TraceBegin();
            // The timer is stopped first so it cannot call OnRequestHide while the page is being
            // torn down.
            _inputTimer?.Stop();
            if (_visibleViewKind == VisibleViewKind.Secure)
            {
                _view.HideSecurePadView();
                // Clears the Tool/NumericPad state that the numeric-to-secure switch set to true.
                _svcMgr.VConfSaver.SetVirtualRemoteState(CategoryKind.Tool, LayoutKind.NumericPad, false);
            }
            else
            {
                // Releases the keys grabbed by Show or OnNumViewShowHandler.
                _view.UnGrabKeys();
                _view.HideNumericPadSoloView();
                _logger.Error("[SDH_TEST]: DeActiveBlurView");
                _logger.Error($"ZIP return hide: {_isZIPReturnHide}");
                // VISIBLE_FOR_LEGACY_MENUITEM is reported only after a timeout on a Join or
                // Zipcode layout; every other hide reports INVISIBLE.
                if(_isZIPReturnHide)
                    _sysMgr.NotifyControlUIVisiableStatus(ControlUIVisibleStatus.VISIBLE_FOR_LEGACY_MENUITEM);
                else
                    _sysMgr.NotifyControlUIVisiableStatus(ControlUIVisibleStatus.INVISIBLE);
                _view.NumericView.SetFakeFocus();
                _view.NumericView.ResetNlistData();
                _view.NumericView.Hide();
            }
            _svcMgr.TtsService.Stop();
            _svcMgr.KPILogger.SendEV002Hide();
            // Runs in both branches, so a hide from the secure pad marks both the Tool/NumericPad
            // state and the saved layout as not visible.
            _svcMgr.VConfSaver.SetVirtualRemoteState(_currentCategoryKind, _currentLayoutKind, false);
            _logger.TraceEnd();
        }
        public void OnWindowDidShow()
        {
            _logger.Info($"OnWindowDidShow {_view.NumericView.Visibility}");
            if (!_view.NumericView.Visibility)
            {
                _logger.Info("Hide is invoked after show, need to show again");
                this.Show();
            }
            // Runs whether or not Show was repeated, so focus, the VISIBLE status and the appear
            // speech always follow the window appearing.
            _view.SetFocusNumericPadSoloView();
            _sysMgr.NotifyControlUIVisiableStatus(ControlUIVisibleStatus.VISIBLE);
            _svcMgr.TtsService.Read(_viewModel.AppearTTSText);
            _logger.TraceEnd();
        }

        private void OnNumViewShowHandler()
        {
            _logger.Error("[SDH_TEST]: OnNumViewShowHandler");
            // On first launch this handler is what restarts the timer, grabs the keys and restores
            // the opacity that Show set to 0.
            _inputTimer?.ReStart(DurationInSeconds);
            _view.NumericView.Show();
            _logger.Error("[SDH_TEST]: _view.NumericView.ShowDoneButton");
            _view.NumericView.ShowDoneButton();
            _view.GrabKeys();
            if (_view.GetParent() is Tizen.TV.FLUX.Component.Layout parentLayout)
            {
                parentLayout.UpdateLayout();
                parentLayout.Opacity = 1;
            }
        }

        public object GetFluxLayout()
        {
            return _view;
        }

        public void OnOrientationChanged(ContentPageOrientation orientation)
        {
            _view.NumericView.SetOrientation(orientation);
        }
        public void OnUIDirectionChanged()
        {
            /*
             * Arabic 언어 셋팅에서 UIDirection(0->1, 1-> 0). 2개 값 간의 차이는 1이므로 Secure(5), Orientation(아직 없음)와 동일함.
             * 이를 고려하여 Layout 값에 대해 1만큼 증가시켜줌
             */
            _logger.Info($"Current Layout : {_currentLayoutKind}");
            // Worked example: a saved layout with value n becomes n+1 when the direction is RTL
            // and goes back to n when it returns to LTR. The shifted value is also what later KPI
            // and vconf calls report.
            if (Tizen.TV.FLUX.SystemProperty.Instance.UIDirection == Tizen.TV.FLUX.UIDirection.RTL)
            {
                _currentLayoutKind += 1;
                _logger.Info($"RTL Layout : {_currentLayoutKind}");
            }
            else
            {
                _currentLayoutKind -= 1;
                _logger.Info($"LTR Layout : {_currentLayoutKind}");
            }

            // The items are rebuilt from the shifted layout, and the list data is reset so the
            // view does not keep the old entries.
            _viewModel.BuildLayout(_currentLayoutKind);
            _view.NumericView.UpdateItems(_viewModel.GetItems(), _viewModel.GetFocusedItem());
            _view.NumericView.ResetNlistData();
        }

        /// <summary>
        /// Reverses the switch below. It ends the secure pad's KPI session with
        /// HIDE_LAYOUT_CHANGED, then starts a new one for the saved category and layout with
        /// LAYOUT_CHANGED, and moves the vconf state from Tool/NumericPad back to them.
        /// </summary>
        private void OnRequestSwitchFromSecureToNumeric()
        {
            _view.HideSecurePadView();
            _visibleViewKind = VisibleViewKind.NumericSolo;
            _view.ShowNumericPadSoloView();
            _view.SetFocusNumericPadSoloView();
            _svcMgr.TtsService.Read(_viewModel.SecureToMainTTSText);
            _sysMgr.NotifyControlUIVisiableStatus(ControlUIVisibleStatus.VISIBLE);
            _inputTimer?.ReStart(DurationInSeconds);
            // Order matters: the reason is set, the hide is sent and the logger is cleared before
            // the show type is set, so each event carries its own reason.
            _svcMgr.KPILogger.SetHideReason(HideReason.HIDE_LAYOUT_CHANGED,false,0);	
            _svcMgr.KPILogger.SendEV002Hide();
            _svcMgr.KPILogger.ClearKpiLogger();
            _svcMgr.VConfSaver.SetVirtualRemoteState(CategoryKind.Tool, LayoutKind.NumericPad, false);
            _svcMgr.KPILogger.SetLayoutShowType(_currentCategoryKind, _currentLayoutKind, ShowReason.LAYOUT_CHANGED);
            _svcMgr.KPILogger.SendEV001Show();
            _svcMgr.VConfSaver.SetVirtualRemoteState(_currentCategoryKind, _currentLayoutKind, true);
        }

        /// <summary>
        /// Reached through the view model's MainToSecureSwitchHandler. A new secure pad is created
        /// on every swap and given its switch-back handler before it is shown.
        /// </summary>
        private void OnRequestSwitchFromNumericToSecure()
        {
            _view.HideNumericPadSoloView();
            _visibleViewKind = VisibleViewKind.Secure;
            _view.CreateSecurePadView();
            _view.SetSecurePadSwitchToMainHandler(OnRequestSwitchFromSecureToNumeric);
            _view.ShowSecurePadView();
            _sysMgr.NotifyControlUIVisiableStatus(ControlUIVisibleStatus.INVISIBLE);
			_inputTimer?.ReStart(DurationInSeconds);
            _svcMgr.KPILogger.SetHideReason(HideReason.HIDE_BUTTON, false, 0);
            _svcMgr.KPILogger.SendEV002Hide();
            _svcMgr.KPILogger.ClearKpiLogger();
            _svcMgr.VConfSaver.SetVirtualRemoteState(_currentCategoryKind, _currentLayoutKind, false);
            // The secure pad is always reported as Tool/NumericPad, whatever the saved category
            // and layout are.
            _svcMgr.KPILogger.SetLayoutShowType(CategoryKind.Tool, LayoutKind.NumericPad, ShowReason.SECURE_LAYOUT_ENABLED);
            _svcMgr.KPILogger.SendEV001Show();
            _svcMgr.VConfSaver.SetVirtualRemoteState(CategoryKind.Tool, LayoutKind.NumericPad, true);
        }

        private void OnRequestShowDoneButton()
        {
            _view.NumericView.ShowDoneButton();
            _view.NumericView.UpdateLayout();
        }

		/// <summary>
		/// Called by the timer and by the view's RequestHideHandler. It sets the ZIP flag before
		/// RequestHide so Hide can read it if Hide follows.
		/// </summary>
		private void OnRequestHide()
		{
			_logger.TraceBegin();
            _svcMgr.KPILogger.SetHideReason(HideReason.HIDE_TIMEOUT,false, 60);			
            if(_currentLayoutKind == LayoutKind.Join || _currentLayoutKind == LayoutKind.Zipcode)
                _isZIPReturnHide = true;
            _sysMgr.RequestHide();
			_logger.TraceEnd();
		}
    }
}
