using System.Timers;

namespace Tizen.TV.App.ChannelList.Common.EPG
{
    /// <summary>
    /// A timer that carries a piece of data from Start to its Elapsed handlers (ElapsedEventArgs, data).
    /// </summary>
    public class CMTimer
    {
        public delegate void TimerElapsedHandler(ElapsedEventArgs args, object data);

        public event TimerElapsedHandler TimerElapsed;

        private readonly Timer timer;

        public CMTimer(double interval)
        {
            timer = new Timer(interval) { AutoReset = false };
            timer.Elapsed += (s, e) => TimerElapsed?.Invoke(e, AdditionalData);
        }

        public object AdditionalData { get; private set; }

        public bool Enabled => timer.Enabled;

        public bool AutoReset
        {
            get => timer.AutoReset;
            set => timer.AutoReset = value;
        }

        /// <summary>(Re)starts the interval with this data.</summary>
        public void Start(object data = null)
        {
            AdditionalData = data;
            timer.Stop();
            timer.Start();
        }

        public void Stop() => timer.Stop();

        /// <summary>Runs the handlers now, as if the interval had passed.</summary>
        public void ForceElapsed() => TimerElapsed?.Invoke(null, AdditionalData);

        public override string ToString() => $"CMTimer({timer.Interval} ms, {(Enabled ? "running" : "stopped")})";
    }
}

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>The delay between moving over a category tab and showing its channels.</summary>
    public class CategoryChangeTimer : EPG.CMTimer
    {
        public CategoryChangeTimer(double interval) : base(interval) { }
    }
}
