/*
 * Temporarily switches a window to continuous rendering and restores on-demand rendering after a
 * given number of milliseconds. RenderingBehaviorManager is an eagerly created singleton that
 * keeps one WindowTimer per window ID. A repeat request for the same ID restarts that window's
 * timer with the new duration. When a timer fires, the window returns to IfRequired, the timer
 * notifies the manager through RenderFinishedEvent, and the manager unsubscribes and removes the
 * entry, so the next request creates a fresh WindowTimer. A separate overload drives a shared
 * Animation on a view for a duration instead.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.NUI.Timer;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// One-shot helper that keeps a single window rendering continuously until its timer expires.
    /// </summary>
    internal class WindowTimer
    {
        private EventHandler<int> renderFinishedEventHandler;
        private Window window;
        private Timer timer;
        private readonly int windowID;

        public WindowTimer(Window window, int windowID)
        {
            this.window = window;
            this.windowID = windowID;
        }

        /// <summary>
        /// Detaches and stops a running timer before reattaching, so the handler is never attached
        /// twice. For example, calls with 300 and then 500 before the first expiry give one tick
        /// 500 ms after the second call. Rendering is only changed when it is currently IfRequired.
        /// </summary>
        internal void UpdateRendering(uint duration)
        {
            FluxExLogger.DebugP("Rendering Start : %d1", duration);

            if (timer == null)
            {
                // The 100 ms interval is replaced by the duration before the timer is started.
                timer = new Timer(100);
            }
            if (timer.IsRunning() == true)
            {
                timer.Tick -= RenderTimer_Tick;
                timer.Stop();
            }

            timer.Interval = duration;
            timer.Tick += RenderTimer_Tick;
            timer.Start();

            if (window.RenderingBehavior == RenderingBehaviorType.IfRequired)
            {
                window.RenderingBehavior = RenderingBehaviorType.Continuously;
            }
        }

        internal event EventHandler<int> RenderFinishedEvent
        {
            add
            {
                renderFinishedEventHandler += value;
            }
            remove
            {
                renderFinishedEventHandler -= value;
            }
        }

        /// <summary>
        /// Restores on-demand rendering and reports this window ID so the manager drops its entry.
        /// It then disposes the timer and releases the window, leaving this instance spent.
        /// </summary>
        private bool RenderTimer_Tick(object source, TickEventArgs e)
        {
            window.RenderingBehavior = RenderingBehaviorType.IfRequired;
            renderFinishedEventHandler.Invoke(this, windowID);
            FluxExLogger.DebugP("RenderingBehaviorType.IfRequired");
            timer.Tick -= RenderTimer_Tick;
            timer.Dispose();
            timer = null;
            window = null;
            return false;
        }
    }

    internal class RenderingBehaviorManager
    {
        public static RenderingBehaviorManager Instance { get; } = new RenderingBehaviorManager();

        /// <summary>
        /// An entry lives from the first request for a window ID until that window's timer fires.
        /// </summary>
        private readonly Dictionary<int, WindowTimer> WindowTimerDictionary = new Dictionary<int, WindowTimer>();
        private readonly Animation animator = new Animation();

        private RenderingBehaviorManager()
        {
            animator.Finished += Animator_Finished;
        }

        private void Animator_Finished(object sender, EventArgs e)
        {
            FluxExLogger.DebugP("Animator_Finished");
        }

        /// <summary>
        /// Stops and clears any previous animation so only the latest request runs for the given
        /// duration.
        /// </summary>
        internal void UpdateRendering(global::Tizen.NUI.BaseComponents.View view, int duration)
        {
            animator.Stop();
            animator.Clear();
            animator.AnimateTo(view, "SizeWidth", 0f, 0, duration);
            animator.Play();
            FluxExLogger.DebugP("Rendering Start : %d1", duration);
        }

        internal void UpdateRendering(Window window, int windowID, uint duration)
        {
            if (window == null)
            {
                FluxExLogger.DebugP("Window is null, rendering skip");
                return;
            }

            WindowTimer temp;
            // For an existing entry, the running timer is restarted with the new duration instead
            // of a second timer being created.
            if (WindowTimerDictionary.TryGetValue(windowID, out temp) == true)
            {
                if (temp != null)
                {
                    temp.UpdateRendering(duration);
                    return;
                }
            }

            temp = new WindowTimer(window, windowID);
            WindowTimerDictionary[windowID] = temp;
            // Subscribes before starting, so the finish notification can always find this entry.
            temp.RenderFinishedEvent += WindowTimer_RenderFinishedEvent;
            temp.UpdateRendering(duration);
        }

        /// <summary>
        /// Unsubscribes and removes the finished window, so a later request for the same ID starts
        /// fresh.
        /// </summary>
        private void WindowTimer_RenderFinishedEvent(object sender, int windowID)
        {
            WindowTimer temp;
            if (WindowTimerDictionary.TryGetValue(windowID, out temp) == true)
            {
                temp.RenderFinishedEvent -= WindowTimer_RenderFinishedEvent;
                WindowTimerDictionary.Remove(windowID);
            }
        }
    }
}
