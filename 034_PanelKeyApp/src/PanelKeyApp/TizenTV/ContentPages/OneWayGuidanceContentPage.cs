/*
 * Shows a short guidance screen. OnCreate builds the view model and a GuidanceToControlMenuEx,
 * OnShow puts the hint on the view and reads the TTS text, and OnHide stops speech. Pressing OK
 * hands control to the model's OnCommand, and when the lifecycle duration runs out the app quits.
 */
using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;
using PanelKeyApp.Core.ViewModels;
using PanelKeyApp.TizenTV.Views;


namespace PanelKeyApp.TizenTV.ContentPages
{
    public class OneWayGuidanceContentPage : ContentPage
    {
        /// <summary>
        /// This value is passed to the base constructor as the page's lifetime, 3000 ms here.
        /// </summary>
        private const uint LIFECYCLE_DURATION_IN_MS = 3000;


        private OneWayGuidanceViewModel _model;
        private GuidanceToControlMenuEx _view;

        /// <summary>
        /// Constructor
        /// </summary>
        public OneWayGuidanceContentPage(ILogger logger, ISystemInfoManager sysMgr, ITtsService tts, INavigation navi)
            : base(logger, sysMgr, tts, navi, LIFECYCLE_DURATION_IN_MS)
        {
        }

        protected override void OnCreate()
        {
            _model = new OneWayGuidanceViewModel(_logger, _navi);
            _view = new GuidanceToControlMenuEx();
        }

        protected override void OnDestroy()
        {
            _view.Dispose();
        }

        protected override void OnShow()
        {
            _view.HintText = _model.HintText;
            _tts.Read(_model.TTSText);
        }

        protected override void OnHide()
        {
            _tts.Stop();
        }

        protected override void OnKeyReleased(PanelKeyId keyId)
        {
            // Every other panel key is ignored on this page.
            if (keyId == PanelKeyId.KEY_VK_OK)
            {
                _model.OnCommand();
            }
        }

        public override object GetLayout()
        {
            return _view;
        }

        protected override void OnDurationTimeOut()
        {
            _sysMgr.QuitApp();
        }
    }
}
