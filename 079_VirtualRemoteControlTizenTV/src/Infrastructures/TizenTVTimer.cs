/*
 * Wraps a NUI Timer as a one-shot timeout that runs a stored handler. Create builds the timer once
 * and stores the handler. Start, Stop and ReStart drive the timer and read _timer directly, so
 * they must follow Create. Destroy unhooks and disposes the timer, and a later Create can then
 * build a new one.
 */
using System;
using Tizen.NUI;
using VirtualRemoteControl.Core.Infrastructures;

namespace VirtualRemoteControl.TizenTV.Infrastructures
{
    public class TizenTVTimer : ITimer
    {
        private ILogger _logger;
        private Timer _timer;
        private Action _timerOutHandler;

        public TizenTVTimer(ILogger logger)
        {
            _logger = logger;
        }

        public void Create(uint ms, Action timeoutHandler)
        {
            _logger.Info($"{ms}ms");
            // A second Create while a timer exists is ignored, so the first call's interval and
            // handler stay in effect.
            if (_timer == null)
            {
                _timerOutHandler = timeoutHandler;
                _timer = new Timer(ms);
                _timer.Tick += _timer_Tick;
            }
        }

        public void Destroy()
        {
            _logger.Info("");
            // Destroy on an instance with no timer does nothing, so calling it twice is harmless.
            if (_timer)
            {
                _timer.Tick -= _timer_Tick;
                _timerOutHandler = null;
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
        }

        private bool _timer_Tick(object source, Timer.TickEventArgs e)
        {
            _logger.Error($"[TIMER]: time out");
            _timerOutHandler?.Invoke();
            // Returning false tells NUI not to repeat the tick, so each Start or ReStart fires the
            // handler at most once.
            return false;
        }

        public void ReStart(uint ms)
        {
            _timer.Stop();
            // Stopping first makes the new interval count from zero instead of from the earlier
            // start.
            _timer.Interval = ms;
            _logger.Error($"[TIMER]: Restart timer {ms}");
            _timer.Start();
        }

        public void Start()
        {
            _logger.TraceBegin();
            _logger.Error($"[TIMER]: {_timer.Interval}ms");
            _timer.Start();
            _logger.TraceEnd();
        }

        public void Stop()
        {
            _logger.TraceBegin();
            _logger.Error($"[TIMER]:{_timer.Interval}ms");
            _timer.Stop();
            _logger.TraceEnd();
        }
    }
}
