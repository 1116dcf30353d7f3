using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.Core.ViewModels;
using VirtualRemoteControl.TizenTV.Views;

namespace VirtualRemoteControl.TizenTV.ContentPages;

/// <summary>
/// Content page for the colour pad on its own. It logs show and hide statistics, speaks an
/// announcement when shown, and requests a hide when its duration timer fires.
/// </summary>
class ColorPadSoloContentPage : IContentPage
{
    /// <summary>
    /// Display time reported to KPI when the page hides because of DurationTimeout, and 0 for every
    /// other hide reason.
    /// </summary>
    const int DurationInSeconds = 10;
    private IServiceManager _svcMgr;
    private ISystemInfoManager _sysMgr;
    private IKPILogger _kpi;
    private ITtsService _tts;

    private ColorPadViewModel _viewModel;
    private ColorPadSoloView _view;

    private ShowReason _showReason;
    private CategoryKind _category;
    private LayoutKind _layout;

    public ColorPadSoloContentPage(IServiceManager svcMgr)
    {
        _svcMgr = svcMgr;
        _sysMgr = _svcMgr.SystemInfoManager;
        _kpi = _svcMgr.KPILogger;
        _tts = _svcMgr.TtsService;
    }
    public void Create()
    {
        _viewModel = new ColorPadViewModel(_svcMgr);
        _view = new ColorPadSoloView(_svcMgr);

        _view.MenuItemClickedHandler = _viewModel.OnMenuItemClicked;
        _view.RequestHideHandler = OnRequestHide;
        _view.CreateDurationTimer();
    }

    public void Destroy()
    {
        _view.DestroyDurationTimer();
        _view.Dispose();
    }

    /// <summary>
    /// Only records state here. The show side effects run in OnWindowDidShow, which relies on
    /// _category and _layout already being set.
    /// </summary>
    public void ProcessShowRequest(ShowReason showReason, CallerKind caller, CategoryKind category, LayoutKind layout)
    {
        _category = category;
        _layout = layout;
        _kpi.SetLayoutShowType(category, layout, showReason);
        _showReason = showReason;
    }

    public object GetFluxLayout()
    {
        return _view;
    }

    public void Show()
    {
    }
    public void Hide()
    {
        _view.StopDurationTimer();
        _view.UnGrabKeys();
        _sysMgr.NotifyControlUIVisiableStatus(ControlUIVisibleStatus.ColorButton);
        _kpi.SendEV002Hide();
        _svcMgr.VConfSaver.SetVirtualRemoteState(_category, _layout, false);
        _tts.Stop();
    }

    /// <summary>
    /// Grabs keys and starts the timer only after the window is actually shown. Hide undoes these
    /// steps.
    /// </summary>
    public void OnWindowDidShow()
    {
        _view.SetFakeFocus();
        _tts.Read(_viewModel.AppearText);
        _view.GrabKeys();
        _sysMgr.NotifyControlUIVisiableStatus(ControlUIVisibleStatus.ColorButtonInputPanelUp);
        _kpi.SendEV001Show();
        _svcMgr.VConfSaver.SetVirtualRemoteState(_category, _layout, true);
        _view.StartDurationTimer();
    }

    public void OnOrientationChanged(ContentPageOrientation orientation)
    {
    }
    public void OnUIDirectionChanged()
    {
    }

    private void OnRequestHide(HideReason hideReason)
    {
        if (hideReason == HideReason.DurationTimeout)
        {
            _kpi.SetHideReason(hideReason, false, DurationInSeconds);
        } else
        {
            _kpi.SetHideReason(hideReason, false, 0);
        }

        // A SmartHub hide opens quick launch only when the page was opened from the input panel
        // key.
        if (hideReason == HideReason.SmartHub && _showReason == ShowReason.InputPanelKey)
        {
            _sysMgr.LaunchQuicklaunchAPP();
        }

        _sysMgr.RequestHide();
    }
}
