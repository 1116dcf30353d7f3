/*
 * Implements a lazily created, shared one-shot delay of 50 ms. The constructor builds the NUI
 * timer and hooks its tick. Starting the exposed timer results in a single forwarded Tick to
 * subscribers, after which the timer stops until it is started again.
 */
using System;
using static Tizen.NUI.Timer;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal class RenderDelayTimer
    {
        /// <summary>
        /// Interval in milliseconds given to the NUI timer.
        /// </summary>
        private const int renderDelayDuration = 50;
        private static RenderDelayTimer instance;
        internal global::Tizen.NUI.Timer timer;
        public event EventHandler Tick;

        private RenderDelayTimer()
        {
            timer = new global::Tizen.NUI.Timer(renderDelayDuration);
            timer.Tick += OnTick;
        }

        public static RenderDelayTimer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RenderDelayTimer();
                }
                return instance;
            }
        }

        /// <summary>
        /// Forwards the tick to subscribers, then stops the timer. Returning false also tells NUI
        /// not to repeat, so each start gives at most one Tick.
        /// </summary>
        private bool OnTick(object source, TickEventArgs e)
        {
            Tick?.Invoke(source, e);

            timer.Stop();
            return false;
        }
    }
}
