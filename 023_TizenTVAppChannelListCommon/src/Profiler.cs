/*
 * @file Profiler.cs
 * @brief Time profiling methods
 */

using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Tizen.TV.App.ChannelList.Common
{

    /// <summary>
    /// Times nested code regions: each instance pushes a started stopwatch and its sign flag onto
    /// static stacks shared by every instance, and disposing it pops them, so instances must be
    /// disposed in reverse order of creation, as nested using blocks do. Popped times are summed
    /// into a static total that Reset clears.
    /// </summary>
    public class Profiler : IDisposable
    {
        private static TimeSpan elapsed = new TimeSpan();
        private static Stack<Stopwatch> swstack = new Stack<Stopwatch>();
        private static Stack<bool> flagstack = new Stack<bool>();
        private string pname;


        public static void Reset()
        {
            Logger.Debug("[PERF] Reset");
            elapsed = new TimeSpan();
        }

        public static TimeSpan Elapsed()
        {
            return elapsed;
        }

        public Profiler(string name, bool negative = false)
        {
            pname = name;
            var indentStr = new string(' ', 2 * swstack.Count);
            Logger.Debug(indentStr + "[PERF][BEG] " + pname);
            flagstack.Push(negative);
            swstack.Push(new Stopwatch());
            swstack.Peek().Start();
        }

        void IDisposable.Dispose()
        {
            var sw = swstack.Pop();
            bool neg = flagstack.Pop();
            var negStr = "";
            sw.Stop();

            // Only the outermost scope, or one whose sign differs from its parent's, changes the
            // total, so nested same-sign times are not counted twice. Example: a positive 100 ms
            // scope holding a negative 30 ms scope gives 70 ms.
            if (swstack.Count == 0 || flagstack.Peek() != neg)
            {
                if (neg)
                {
                    negStr = "-";
                    elapsed -= sw.Elapsed;
                }
                else
                {
                    elapsed += sw.Elapsed;
                }
            }

            var indentStr = new string(' ', 2 * swstack.Count);
            Logger.Debug($"{indentStr}[PERF][END] {pname} [{negStr}{sw.Elapsed.TotalMilliseconds}]");
        }
    }
}
