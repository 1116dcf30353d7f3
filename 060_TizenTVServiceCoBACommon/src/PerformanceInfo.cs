/*
 * Builds a performance report and registers itself with FSLogger.RegisterException, unregistering
 * in the finalizer. DebugInfo returns text only in develop mode and an empty string otherwise. The
 * text holds five busy-loop counts and the CPU times of the process and of each of its threads.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class PerformanceInfo : FSLogger.IExceptionLog
    {
        public PerformanceInfo()
        {
            FSLogger.RegisterException(this);
        }
        ~PerformanceInfo()
        {
            FSLogger.UnregisterException(this);
        }

        /// <summary>
        /// Counts loop passes until FSLogger.CurrentTime has grown by 10000; a higher count means a
        /// faster or less busy CPU.
        /// </summary>
        internal static long CountingSpeed()
        {
            long startTickTime = FSLogger.CurrentTime();
            long count = 0;
            do
            {
                count++;
            } while (FSLogger.CurrentTime() - startTickTime < 10000);

            return count;
        }

        public string DebugInfo(ref StreamWriter writer)
        {
            if (!FSSystemProperty.IsDevelopMode)
            {
                return "";
            }

            const int countingSpeedTryCount = 5;

            string debugInfo = "";

            // Five separate runs, one line each, so the spread between runs shows.
            for (int tryCount = 1; tryCount <= countingSpeedTryCount; tryCount++)
            {
                debugInfo += $"PERF: count: {CountingSpeed()} / 10 ms\n";
            }

            try
            {
                using (Process currentProcess = Process.GetCurrentProcess())
                {
                    ProcessThreadCollection threads = currentProcess.Threads;

                    // This line has no trailing newline, so the first thread entry follows on the
                    // same line.
                    debugInfo += $"PID:{currentProcess.Id}, TotalProcessorTime:{currentProcess.TotalProcessorTime.TotalMilliseconds}, UserProcessorTime:{currentProcess.UserProcessorTime.TotalMilliseconds}";


                    foreach (ProcessThread thread in threads)
                    {
                        try
                        {
                            debugInfo += $"TID:{thread.Id}, State:{thread.ThreadState}, TotalProcessorTime:{thread.TotalProcessorTime.TotalMilliseconds}, UserProcessorTime:{thread.UserProcessorTime.TotalMilliseconds}\n";
                        }
                        catch (Exception e)
                        {
                            // A thread whose times cannot be read is logged and left out; the
                            // other threads are still reported.
                            FSLogger.Error(e);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // If reading the process fails, the loop counts gathered above are still returned.
                FSLogger.Error(e);
            }

            return debugInfo;
        }
    }
}
