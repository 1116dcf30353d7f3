// Stand-in for the platform's main loop: the one thread on which a program's lifecycle, input lines,
// posted work and timers run here. Standard input is read on a reader thread and handed to this loop. RunFor runs
// it for a bounded time, as the loop runs between input lines, for work whose timers and posts keep it busy
// (RunPending would not return).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Tizen.Applications
{
    public static class HostLoop
    {
        private class Entry
        {
            public long Due;
            public long Order;
            public Func<bool> Tick;
            public int Interval;
        }

        private static readonly object gate = new object();
        private static readonly Queue<Action> posted = new Queue<Action>();
        private static readonly List<Entry> timers = new List<Entry>();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static long order;
        private static bool quit;

        public static int ThreadId { get; private set; } = -1;

        /// <summary>True while Run is driving the loop.</summary>
        internal static bool IsRunning { get; private set; }

        /// <summary>
        /// Hands a platform event to the program the way the platform does: on the loop's thread at its next
        /// turn while the loop runs; at once when no loop runs (a library used from a test).
        /// </summary>
        internal static void Deliver(Action action)
        {
            if (IsRunning)
            {
                Post(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>The synchronization context that runs continuations on the loop's thread.</summary>
        internal static SynchronizationContext CreateSynchronizationContext() => new LoopSynchronizationContext();

        /// <summary>Runs an action on the loop's thread at its next turn.</summary>
        public static void Post(Action action)
        {
            lock (gate)
            {
                posted.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Calls tick every interval milliseconds on the loop's thread until it returns false or is removed.</summary>
        public static object AddTimer(int interval, Func<bool> tick)
        {
            var entry = new Entry { Due = clock.ElapsedMilliseconds + interval, Interval = interval, Tick = tick };
            lock (gate)
            {
                entry.Order = order++;
                timers.Add(entry);
                Monitor.PulseAll(gate);
            }
            return entry;
        }

        public static void RemoveTimer(object timer)
        {
            lock (gate)
            {
                timers.Remove(timer as Entry);
            }
        }

        public static void Quit()
        {
            lock (gate)
            {
                quit = true;
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs posted work and due timers until none is left that is due now.</summary>
        public static void RunPending()
        {
            while (RunOne(0)) { }
        }

        /// <summary>Runs posted work and timers as they fall due for the given milliseconds, then returns.</summary>
        public static void RunFor(int milliseconds)
        {
            long until = clock.ElapsedMilliseconds + milliseconds;
            long left;
            while ((left = until - clock.ElapsedMilliseconds) > 0)
            {
                RunOne((int)left);
            }
        }

        private static bool RunOne(int wait)
        {
            Action action = null;
            Entry timer = null;
            lock (gate)
            {
                if (posted.Count == 0 && !quit)
                {
                    long now = clock.ElapsedMilliseconds;
                    long next = long.MaxValue;
                    foreach (var t in timers)
                    {
                        next = Math.Min(next, t.Due);
                    }
                    if (next > now && wait > 0)
                    {
                        Monitor.Wait(gate, (int)Math.Min(wait, next - now));
                    }
                }
                if (posted.Count > 0)
                {
                    action = posted.Dequeue();
                }
                else
                {
                    long now = clock.ElapsedMilliseconds;
                    foreach (var t in timers)
                    {
                        if (t.Due <= now && (timer == null || t.Due < timer.Due || (t.Due == timer.Due && t.Order < timer.Order)))
                        {
                            timer = t;
                        }
                    }
                }
            }
            if (action != null)
            {
                action();
                return true;
            }
            if (timer != null)
            {
                bool again = timer.Tick();
                lock (gate)
                {
                    if (again && timers.Contains(timer))
                    {
                        timer.Due = clock.ElapsedMilliseconds + Math.Max(1, timer.Interval);
                    }
                    else
                    {
                        timers.Remove(timer);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>Makes the calling thread the loop's thread, with its synchronization context.</summary>
        internal static void Attach()
        {
            ThreadId = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(new LoopSynchronizationContext());
        }

        /// <summary>
        /// The loop: each line read from standard input is handed to onLine on this thread; between lines
        /// posted work and timers run. Ends at the end of input or on Quit.
        /// </summary>
        internal static void Run(Action<string> onLine)
        {
            Attach();
            IsRunning = true;
            var lines = new Queue<string>();
            bool eof = false;
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    lock (gate)
                    {
                        lines.Enqueue(line);
                        Monitor.PulseAll(gate);
                    }
                }
                lock (gate)
                {
                    eof = true;
                    Monitor.PulseAll(gate);
                }
            }) { IsBackground = true, Name = "stdin" };
            reader.Start();
            while (true)
            {
                RunPending();
                string next = null;
                lock (gate)
                {
                    if (quit || (lines.Count == 0 && eof))
                    {
                        IsRunning = false;
                        return;
                    }
                    if (lines.Count > 0)
                    {
                        next = lines.Dequeue();
                    }
                }
                if (next != null)
                {
                    onLine(next);
                    continue;
                }
                RunOne(50);
            }
        }

        private class LoopSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => HostLoop.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                // On the loop's thread, or with no loop running to wait for (a library used from a test), it runs at once.
                if (Environment.CurrentManagedThreadId == ThreadId || !IsRunning)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    HostLoop.Post(() => { d(state); done.Set(); });
                    done.Wait();
                }
            }
        }
    }
}
