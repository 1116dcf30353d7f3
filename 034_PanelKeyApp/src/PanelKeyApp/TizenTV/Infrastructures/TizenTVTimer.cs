using System;
using PanelKeyApp.Core.Infrastructures;

namespace PanelKeyApp.TizenTV.Infrastructures
{
    /// <summary>A one-shot timer on the UI loop: each Start runs the callback once after the interval.</summary>
    public class TizenTVTimer : ITimer
    {
        private Tizen.NUI.Timer _timer;
        private Action _onTimeOut;

        public void Create(uint intervalInMs, Action onTimeOut)
        {
            Destroy();
            _onTimeOut = onTimeOut;
            _timer = new Tizen.NUI.Timer(intervalInMs);
            _timer.Tick += OnTick;
        }

        public void Start()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Start();
            }
        }

        public void Stop() => _timer?.Stop();

        public void Destroy()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Tick -= OnTick;
                _timer.Dispose();
                _timer = null;
            }
        }

        private bool OnTick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            _onTimeOut?.Invoke();
            return false;
        }
    }
}
