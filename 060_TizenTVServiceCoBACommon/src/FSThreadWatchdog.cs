/*
 * A singleton watchdog that runs on its own thread. Register adds a CallObject to a shared list,
 * and each loop pass, about once a second, counts down every registered call. When a countdown
 * runs out, the watchdog either grants one extension if the thread logged recently or reports a
 * TimeoutException through FSLogger.Exception, repeating every ten passes. Every watchPeriod
 * passes it also raises a shared counter and posts CbMainThread to FSEventManager, which lowers it
 * again. A counter that stays high shows the event queue is not being served, and that drives
 * logging, CPU sampling and the optional IWatchdogHandler.OnDeadlock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class FSThreadWatchdog
    {
        /// <summary>
        /// Built at type initialization. The constructor starts the watchdog thread, so the first
        /// GetInstance call starts monitoring.
        /// </summary>
        private static readonly FSThreadWatchdog watchdog = new FSThreadWatchdog();
        private static readonly object autolock = new object();
        /// <summary>
        /// Register, Unregister and the main loop all lock on this list before touching it.
        /// </summary>
        public static List<CallObject> listCallObject = new List<CallObject>();
        /// <summary>
        /// The limit for the gap between FSLogger.CurrentTime() and the thread's FSLogger.LastTime
        /// that counts as recent activity.
        /// </summary>
        private static int GAP_SLOW_TIME = 3 * 1000 * 1000;

        /// <summary>
        /// Any nonzero value ends the main loop. It is set only by Finish.
        /// </summary>
        private int escape = 0;

        private const int inittime = 50;
        private IWatchdogHandler handler = null;
        /// <summary>
        /// With -1, or any value that is not positive, OnDeadlock is never raised until
        /// SetWatchdogEvent supplies a positive count.
        /// </summary>
        private int watchdogCount = -1;
        private Process _process = null;
        private uint perfCount = 0;

        /// <summary>
        /// Caches the Process object. It is disposed when m_Main exits.
        /// </summary>
        private Process GetCurrentProcess()
        {
            if (_process == null)
            {
                _process = Process.GetCurrentProcess();
            }
            return _process;
        }

        // End thread
        private Semaphore sem = new Semaphore(0, 50);
        /// <summary>
        /// A heartbeat is posted every 5 loop passes, which is about 5 seconds.
        /// </summary>
        private ulong watchPeriod = 5;
        /// <summary>
        /// Maps each thread id to the cumulative CPU milliseconds seen at the previous MonitorCPU
        /// sample.
        /// </summary>
        private Dictionary<int, double> dicThreadId = new Dictionary<int, double>();
        /// <summary>
        /// The process's total CPU milliseconds at the last MonitorCPU call, used to measure the
        /// gap.
        /// </summary>
        static double prev = 0;
        /// <summary>
        /// Heartbeats posted but not yet handled. It is incremented in m_Main and decremented in
        /// CbMainThread, both under autolock.
        /// </summary>
        static int count = 0;  // NOT Atomic

        public class CallObject
        {
            public CallObject(string name, Thread th, string memberName, string sourceFilePath, int sourceLineNumber)
            {
                this.name = name;
                this.th = th;
                this.memberName = memberName;
                this.sourceFilePath = sourceFilePath;
                this.sourceLineNumber = sourceLineNumber;
                tick = FSLogger.CurrentTime();
            }
            public long tick;
            public string memberName;
            public string sourceFilePath;
            public int sourceLineNumber;
            public string name;
            public Thread th;
            /// <summary>
            /// The countdown in loop passes: 70 on Tizen Lite or the OSCARS chipset, otherwise 50.
            /// </summary>
            public int time = FSSystemProperty.IsTizenLite || FSSystemProperty.Chipset == "OSCARS" ? 50 + 20 : 50;
            /// <summary>
            /// Set to 1 once an extension has been granted, which allows only one extension per
            /// call.
            /// </summary>
            public int slow = 0;
        }

        /// <summary>
        /// Another call whose countdown is at or below 2 counts as nearly expired when choosing
        /// which call to report.
        /// </summary>
        private static int IN_EXCEPTION_TIME = 2;

        private FSThreadWatchdog()
        {
            try
            {
                Thread thread = new Thread(unused => m_Main());
                thread.Start();
                prev = GetCurrentProcess().TotalProcessorTime.TotalMilliseconds;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("MESSAGE : %s1", s1: e.Message);
            }
        }

        ~FSThreadWatchdog()
        {
            Finish();
        }

        public void Finish()
        {
            FSLogger.DebugC("%s1", s1: "STEP");
            escape = 1;
            // Release wakes the one-second wait at once, so the loop sees escape without waiting
            // for the timeout.
            sem.Release();
        }

        public static FSThreadWatchdog GetInstance()
        {
            return watchdog;
        }

        public void SetWatchdogEvent(IWatchdogHandler handler, int count)
        {
            this.handler = handler;
            this.watchdogCount = count;
        }

        /// <summary>
        /// Returns the last segment after splitting on '/' or '\'. For example, "a/b\c.cs" gives
        /// "c.cs". Null or empty input is returned unchanged.
        /// </summary>
        internal static string GetFileName(string source)
        {
            try
            {
                if (string.IsNullOrEmpty(source))
                {
                    return source;
                }
                string[] store = source.Split('/', '\\');
                return store[store.Length - 1];
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex, "GetFileName");
            }
            return source;
        }
        /// <summary>
        /// Runs on the FSEventManager thread as the reply to a heartbeat. If count is above 1 when
        /// it arrives, heartbeats have piled up, and that is logged before the decrement.
        /// </summary>
        private void CbMainThread(FSEventManager.Object obj)
        {
            lock (autolock)
            {
                if (count > 1)
                {
                    FSLogger.InfoC("PP[Out(%d1)] %d2", (int)watchPeriod, count);
                }
                try
                {
                    count = checked(count - 1);
                }
                catch (OverflowException e)
                {
                    FSLogger.ErrorC("MESSAGE:%s1", s1: e.Message);
                }
            }
        }
        /// <summary>
        /// Runs only in debug mode. It skips output unless the process used at least half of ms in
        /// CPU since the last call; with ms 5000 that means 2500 ms. It then lists threads that
        /// gained more than 200 ms of CPU. For example, a thread that went from 1000 to 1350
        /// appears as "[id:1000-&gt;1350]". A thread seen for the first time is listed if its total
        /// exceeds 200.
        /// </summary>
        private void MonitorCPU(int ms)
        {
            if (FSSystemProperty.IsDebugMode)
            {
                string log;
                try
                {
                    double total = GetCurrentProcess().TotalProcessorTime.TotalMilliseconds;
                    double gap = total - prev;
                    prev = total;
                    if (gap < ms / 2)    //If less than half of the time, exception.
                        return;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("MESSAGE : %s1", s1: e.Message);
                    return;
                }

                log = "";
                try
                {
                    var threads = GetCurrentProcess().Threads;
                    log = $"PERF[{++this.perfCount}]: [TOTAL {GetCurrentProcess().Id}:{GetCurrentProcess().TotalProcessorTime.TotalMilliseconds}] ";
                    foreach (ProcessThread thread in threads)
                    {
                        try // because may end threads
                        {
                            double nowUSec = thread.TotalProcessorTime.TotalMilliseconds;
                            if (dicThreadId.ContainsKey(thread.Id) == false)
                            {
                                if (nowUSec > 200)
                                {
                                    log += $"[{thread.Id}:{nowUSec}] ";
                                }
                                dicThreadId.Add(thread.Id, nowUSec);
                            }
                            else
                            {
                                double prev = dicThreadId[thread.Id];
                                if (nowUSec - prev > 200)
                                {
                                    log += $"[{thread.Id}:{prev}->{nowUSec}] ";
                                }
                                dicThreadId[thread.Id] = nowUSec;
                            }
                        }
                        catch (Exception)
                        {
                            // ignore
                        }
                    }
                    FSLogger.ErrorC("%s1", s1: log);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("MESSAGE : %s1", s1: e.Message);
                }
            }
        }
        /// <summary>
        /// Called under autolock before count is incremented. OnDeadlock fires only in develop
        /// mode, with a handler set and watchdogCount positive, when count is a nonzero multiple of
        /// watchdogCount. For example, count 6 with watchdogCount 3 fires, and count 7 does not.
        /// </summary>
        private void CheckWatchdogHandler()
        {
            if (count > 0)
            {
                FSLogger.DebugC("CheckWatchdogHandler %d1 / %d2 / %s1", count, watchdogCount,
                    s1: this.handler != null ? "TRUE" : "FALSE");
            }
            if (FSSystemProperty.IsDevelopMode)
            {
                if (watchdogCount > 0 && this.handler != null)
                {
                    if (count > 0 && (count % watchdogCount == 0))
                    {
                        this.handler.OnDeadlock();
                    }
                }
            }
        }

        /// <summary>
        /// Concatenates num PerformanceInfo.CountingSpeed samples into one info line.
        /// </summary>
        private void CheckCountingSpeed(int num)
        {
            string res = "";
            for (int i = 0; i < num; i++)
            {
                res += $"{PerformanceInfo.CountingSpeed()} ";
            }
            FSLogger.InfoC("PERF: count[%d1]: %s1", num, s1: res);
        }
        private void m_Main()
        {
            // Set ThreadName
            FSThread.SetName("WatchDog");

            List<CallObject> bb = new List<CallObject>();
            int startwait = 0;
            ulong nowcount = 0;
            // The extension granted to a call that was recently active. The base is 15, plus 20 on
            // slow hardware, plus 15 in develop mode, for at most 50 passes.
            int escapetick = 15;
            if (FSSystemProperty.IsTizenLite || FSSystemProperty.Chipset == "OSCARS")
            {
                escapetick += 20;     // for slow performance hardware
            }
            if (FSSystemProperty.IsDevelopMode)
            {
                escapetick += 15;     // for trancecode
            }
            // A process id below 2000 delays heartbeats by 120 passes. The per-call countdown
            // below still runs during this delay.
            if (GetCurrentProcess().Id < 2000)
            {
                startwait = 2 * 60;
            }
            FSLogger.DebugC("FSWatchdog starts after %d1 sec", startwait);
            
            while (escape == 0)
            {
                // Copies the registrations into bb so the countdown work runs outside the lock. bb
                // is cleared at the end of each pass.
                lock (listCallObject)
                {
                    foreach (CallObject call in listCallObject)
                    {
                        bb.Add(call);
                    }
                }

                if (startwait > 0)
                {
                    startwait--;
                }
                else
                {
                    // nowcount counts every pass, including the startwait passes, so heartbeats
                    // fall on its multiples of watchPeriod.
                    if ((nowcount % watchPeriod) == 0)
                    {
                        lock (autolock)
                        {
                            // More than two outstanding heartbeats also triggers a CountingSpeed
                            // sample.
                            if (count > 2)
                            {
                                CheckCountingSpeed(1);
                            }
                            if (count != 0)
                            {
                                FSLogger.InfoC("PP[IN(%d1)] %d2", (int)watchPeriod, count);
                            }
                            CheckWatchdogHandler();
                            try
                            {
                                count = checked(count + 1);
                            }
                            catch (OverflowException e)
                            {
                                FSLogger.ErrorC("MESSAGE:%s1", s1: e.Message);
                            }
                            MonitorCPU((int)watchPeriod * 1000);
                        }
                        // Posted outside autolock because CbMainThread takes that lock when it
                        // runs.
                        FSEventManager.Send(CbMainThread, new FSEventManager.Object(this, null), FSEventManager.Priority.HighShortWork);
                    }
                }

                List<int> abnormalthreads = new List<int>();
                // A second copy used to search other registrations while bb is being walked.
                List<CallObject> callbackup = new List<CallObject>(bb);
                foreach (CallObject call in bb)
                {
                    call.time--;
                    if (call.time <= 0)
                    {
                        // Fires when time reaches 0, -10, -20 and so on. A call with time 50 that
                        // never unregisters is handled on its 50th pass, then on the 60th, and so
                        // on.
                        if (call.time % 10 == 0)
                        {
                            int id = call.th.ManagedThreadId;
                            // If the thread logged within GAP_SLOW_TIME and has no extension yet,
                            // time goes from 0 to escapetick, for example 15, and nothing is
                            // reported.
                            if (FSLogger.CurrentTime() - FSLogger.LastTime(id) < GAP_SLOW_TIME && call.slow == 0)
                            {
                                call.slow = 1;
                                call.time += escapetick;
                            }
                            else
                            {
                                // If another nearly expired call was registered later (it has a
                                // larger tick), the first such call is reported instead, because
                                // it is the inner call.
                                CallObject output = call;
                                foreach (CallObject com in callbackup)
                                {
                                    if (call == com)
                                    {
                                        continue;
                                    }
                                    if (com.time <= IN_EXCEPTION_TIME)
                                    {
                                        if (output.tick < com.tick)
                                        {
                                            output = com;   // more inner but not exception
                                            break;
                                        }
                                    }
                                }
                                string info = $"{output.memberName}/{output.sourceFilePath}/({output.sourceLineNumber})";
                                Exception timeout = new TimeoutException($"??? {info} : {output.name} /SS T:{output.th.ManagedThreadId} /SE\n");
                                // The chosen CallObject is passed with the timeout so the logger
                                // can report its thread and location.
                                FSLogger.Exception(timeout, output.memberName, output.sourceFilePath, output.sourceLineNumber, output);
                            }
                        }
                    }
                }
                bb.Clear();
                // Waits up to one second. Finish's Release ends the wait early.
                sem.WaitOne(1000);
                nowcount++;
            }

            _process.Dispose();
            FSLogger.DebugC("%s1", s1: "Finish Watchdog thread");
        }
        /// <summary>
        /// The returned object is the handle for Unregister. Until it is removed, its countdown
        /// runs from its tick time.
        /// </summary>
        internal CallObject Register(string name, Thread th, string memberName, string sourceFilePath, int sourceLineNumber)
        {
            CallObject callObject = new CallObject(name, th, memberName, sourceFilePath, sourceLineNumber);
            lock (listCallObject)
            {
                listCallObject.Add(callObject);
            }
            return callObject;
        }
        /// <summary>
        /// Removes by reference. A handle that is not in the list leaves the list unchanged.
        /// </summary>
        internal void Unregister(CallObject handle)
        {
            lock (listCallObject)
            {
                listCallObject.Remove(handle);
            }
        }
    }
}
