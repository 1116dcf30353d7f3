/*
 * Plays feedback sounds on a dedicated worker thread so that callers of Play never wait for a
 * sound. Play adds a pattern to a shared queue under a lock and releases the semaphore once per
 * pattern; the worker waits on the semaphore, takes one pattern under the same lock and hands it
 * to Feedback.FeedbackPlay. Stop empties the pending queue and then stops the current sound.
 * Dispose sets the end flag and releases the semaphore to wake the worker so it can return. The
 * single instance is built when the class is first used, which initializes the feedback system and
 * starts the thread.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.System.Manager;

namespace Tizen.TV.FLUX.Component
{
    internal class AudioFeedback : IDisposable
    {
        public enum Pattern
        {
            MoveNavigation = 65,
            Select = 69,
            // Names the FLUX lists use for the same two sounds.
            Scrollable = MoveNavigation,
            SelectSoft = Select,
            // Name the settings menu (033) uses.
            ArrowNavigation = MoveNavigation,
        }

        static readonly AudioFeedback instance = new AudioFeedback();

        public static AudioFeedback Instance
        {
            get
            {
                return instance;
            }
        }

        private bool isInitialized = false;
        private object lockObj = new object();
        private Queue<Pattern> queue = new Queue<Pattern>();
        /// <summary>
        /// The count tracks queued patterns and is capped at 100, so releasing past the cap throws,
        /// and Play's catch logs that.
        /// </summary>
        private global::System.Threading.Semaphore semaphore = new global::System.Threading.Semaphore(0, maximumCount: 100);

        private bool end = false;

        private AudioFeedback()
        {
            if (Feedback.FeedbackInitialize() == 0)
            {
                isInitialized = true;
            }

            // The worker starts even when initialization failed.
            Thread t = new Thread(AudioFeedbackPlayThreadMain);
            t.Start();
        }

        public void Play(Pattern pattern)
        {
            try
            {
                lock (lockObj)
                {
                    queue.Enqueue(pattern);
                    semaphore.Release();
                }
            }
            catch
            {
                FluxLogger.Error("Failed to play AudioFeedBack");
            }
        }

        public int Stop()
        {
            lock (lockObj)
            {
                queue.Clear();
            }
            return Feedback.FeedbackStop();
        }

        public void Dispose()
        {
            end = true;
            // Wakes the worker if it is blocked in WaitOne, so it can see end and exit.
            semaphore.Release();
            if (isInitialized)
            {
                Feedback.FeedbackDeinitialize();
            }
        }

        private void AudioFeedbackPlayThreadMain()
        {
            while (!end)
            {
                if (semaphore.WaitOne())
                {
                    Pattern? next = null;
                    lock (lockObj)
                    {
                        // The queue can be empty after a wake, because Stop clears patterns
                        // without lowering the semaphore count and Dispose releases one extra
                        // time.
                        if (queue.Count > 0)
                        {
                            next = queue.Dequeue();
                        }
                    }
                    if (next.HasValue)
                    {
                        Feedback.FeedbackPlay(next.Value);
                    }
                }

                // Checked after every wake, so the extra release from Dispose ends the loop
                // without waiting again.
                if (end)
                {
                    return;
                }
            }
        }
    }
}
