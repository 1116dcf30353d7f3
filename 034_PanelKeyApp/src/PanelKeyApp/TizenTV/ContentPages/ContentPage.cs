using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;
using PanelKeyApp.TizenTV.Infrastructures;

namespace PanelKeyApp.TizenTV.ContentPages
{
    /// <summary>
    /// A page of the app: created once, shown, fed panel keys, hidden and destroyed by the navigation.
    /// While shown, its duration timer runs and every panel key restarts it; when it runs out the
    /// page's OnDurationTimeOut runs (by default the app quits, the OSD being gone).
    /// </summary>
    public abstract class ContentPage
    {
        protected readonly ILogger _logger;
        protected readonly ISystemInfoManager _sysMgr;
        protected readonly ITtsService _tts;
        protected readonly INavigation _navi;
        protected readonly ITimer _durationTimer = new TizenTVTimer();
        private readonly uint _durationInMs;
        private bool _isPressed;

        protected ContentPage(ILogger logger, ISystemInfoManager sysMgr, ITtsService tts, INavigation navi, uint durationInMs)
        {
            _logger = logger;
            _sysMgr = sysMgr;
            _tts = tts;
            _navi = navi;
            _durationInMs = durationInMs;
        }

        public void Create()
        {
            _durationTimer.Create(_durationInMs, OnDurationTimeOut);
            OnCreate();
        }

        public void Destroy()
        {
            _durationTimer.Destroy();
            OnDestroy();
        }

        public void Show()
        {
            OnShow();
            StartDurationTimer();
        }

        public void Hide()
        {
            StopDurationTimer();
            OnHide();
        }

        public void StartDurationTimer() => _durationTimer.Start();

        public void StopDurationTimer() => _durationTimer.Stop();

        public void ProcessKeyPressed(PanelKeyId keyId)
        {
            _logger.Info($"{keyId}");
            _isPressed = true;
            StartDurationTimer();
            OnKeyPressed(keyId);
        }

        public void ProcessKeyReleased(PanelKeyId keyId)
        {
            _logger.Info($"{keyId}");
            // The release of a key pressed before this page was shown (held to open it) is not this page's.
            if (_isPressed)
            {
                OnKeyReleased(keyId);
            }
        }

        public virtual void OnWindowRotated()
        {
        }

        public abstract object GetLayout();

        protected abstract void OnCreate();

        protected abstract void OnDestroy();

        protected abstract void OnShow();

        protected abstract void OnHide();

        protected virtual void OnKeyPressed(PanelKeyId keyId)
        {
        }

        protected virtual void OnKeyReleased(PanelKeyId keyId)
        {
        }

        protected virtual void OnDurationTimeOut()
        {
            _logger.Info("duration time out, quit");
            _sysMgr.QuitApp();
        }
    }
}
