using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.TizenTV.Views;
using PanelKeyAppTextResource;

namespace PanelKeyApp.TizenTV.ContentPages
{
    /// <summary>Notice of a one-way panel whose keys are locked; it stays 3000 ms, then the app quits.</summary>
    public class OneWayLockContentPage : ContentPage
    {
        private ControlMenuLockEx _view;

        public OneWayLockContentPage(ILogger logger, ISystemInfoManager sysMgr, ITtsService tts, INavigation navi)
            : base(logger, sysMgr, tts, navi, 3000)
        {
        }

        protected override void OnCreate() => _view = new ControlMenuLockEx();

        protected override void OnDestroy() => _view.Dispose();

        protected override void OnShow()
        {
            _view.Hint1Text = Resources.TV_SID_PANEL_KEY_LOCKED;
            _view.Hint2Text = Resources.TV_SID_NOT_AVAILABLE;
            _tts.Read(Resources.TV_SID_PANEL_KEY_LOCKED);
        }

        protected override void OnHide() => _tts.Stop();

        public override object GetLayout() => _view;
    }

    /// <summary>Notice of a five-way panel whose keys are locked; it stays 3000 ms, then the app quits.</summary>
    public class FiveWayLockContentPage : ContentPage
    {
        private ButtonLockOnEx _view;

        public FiveWayLockContentPage(ILogger logger, ISystemInfoManager sysMgr, ITtsService tts, INavigation navi)
            : base(logger, sysMgr, tts, navi, 3000)
        {
        }

        protected override void OnCreate() => _view = new ButtonLockOnEx();

        protected override void OnDestroy() => _view.Dispose();

        protected override void OnShow()
        {
            _view.Hint1Text = Resources.TV_SID_PANEL_KEY_LOCKED;
            _view.Hint2Text = Resources.TV_SID_NOT_AVAILABLE;
            _tts.Read(Resources.TV_SID_PANEL_KEY_LOCKED);
        }

        protected override void OnHide() => _tts.Stop();

        public override object GetLayout() => _view;
    }
}
