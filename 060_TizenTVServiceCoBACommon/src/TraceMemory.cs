/*
 * Samples this process's memory on a background thread and writes each reading to the error log,
 * which is the only output. Creating the singleton starts the thread. The thread reads
 * /var/tmp/memory for the sampling interval and an optional forced-GC switch, finds this process's
 * vd_memstat file under /proc, and then loops until escape is set. Each pass reads two columns of
 * that file, logs their sum, and sleeps on the semaphore. Finish sets escape and releases the
 * semaphore so a sleeping thread wakes at once instead of waiting out the interval. On the Eden
 * profile, the first reading above the threshold is also raised as a logged exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Monitoring memory of C# Process periodically.
    /// </summary>
    internal class TraceMemory : Singleton<TraceMemory>
    {
        /// <summary>
        /// Loop exit flag, read by the monitor thread at the top of each pass; setting it alone
        /// takes effect only after the current wait ends.
        /// </summary>
        private bool escape = false;
        /// <summary>
        /// Wait between samples in milliseconds, handed to WaitOne; read from the flag file
        /// (minimum 10) or 5000 when that file is absent.
        /// </summary>
        private int gap = 10;
        /// <summary>
        /// Nonzero means GC.Collect runs before every sample; taken from the second line of the
        /// flag file.
        /// </summary>
        private int gcFlag = 0;
        private bool startFlag = false;
        private string statFile = "";
        /// <summary>
        /// Cleared on non-Eden profiles and after the first over-threshold report, so the exception
        /// is raised at most once.
        /// </summary>
        private bool exceptionFlag = true;

        /// <summary>
        /// Starts with no permits, so WaitOne(gap) blocks for the full interval unless Finish
        /// releases a permit.
        /// </summary>
        private readonly Semaphore sem = new Semaphore(0, 50);

        public void SetExit()
        {
            escape = true;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        protected TraceMemory()
        {
            InitializeAsync();
        }

        ~TraceMemory()
        {
            Finish();
        }

        /// <summary>
        /// Sets escape before releasing so the woken thread sees it and leaves the loop instead of
        /// sampling again.
        /// </summary>
        public void Finish()
        {
            FSLogger.DebugC("STEP");
            escape = true;
            sem.Release();
            FSLogger.DebugC("STEP");
        }

        private async void InitializeAsync()
        {
            FSLazyThread.Initialize();
            // The monitor runs on its own thread so the blocking file reads and waits never hold
            // up the constructor.
            Thread th = new Thread(unused => MonitorMemory());
            th.Start();
        }

        private void InitializeStartFlag()
        {
            try
            {
                //only in eden profile, an exception is raised when memory is over 300MB.
                if (!FSSystemProperty.IsEdenProfile)
                {
                    exceptionFlag = false;
                }
                // When this file exists, line one is the interval and line two the GC switch;
                // either may be missing or unparsable.
                FileInfo memoryFlagFile = new FileInfo("/var/tmp/memory");
                if (memoryFlagFile.Exists)
                {
                    using (FileStream fs = memoryFlagFile.Open(FileMode.Open))
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        string line = sr.ReadLine();
                        // A failed parse leaves gap at 0, which the clamp below raises to 10, e.g.
                        // text "abc" gives a 10 ms interval.
                        int.TryParse(line, NumberStyles.Any, CultureInfo.InvariantCulture, out gap);
                        if (gap < 10)
                        {
                            gap = 10;
                        }
                        startFlag = true;
                        line = sr.ReadLine();
                        int.TryParse(line, NumberStyles.Any, CultureInfo.InvariantCulture, out gcFlag);
                    }
                }
                else
                {
                    // With no flag file, monitoring still runs, sampling every 5000 ms and never
                    // forcing GC.
                    gap = 5000;
                    startFlag = true;
                }
            }
            catch (Exception ex)
            {
                FSLogger.DebugC("Can't read memory file : %s1", ex.Message);
            }
        }

        private void MonitorMemory()
        {
            FSThread.SetName("MonitorMem");
            InitializeStartFlag();
            FSLogger.DebugC("MEMORY FLAG:%s1", startFlag ? "T" : "F");
            if (!startFlag)
            {
                FSLogger.DebugC("Finish TraceMemory thread");
                return;
            }
            using (Process p = Process.GetCurrentProcess())
            {
                // Later reads use this path; if it does not exist, every sample reports 0.
                statFile = "/proc/" + p.Id + "/vd_memstat";
            }
            FSLogger.InfoC("vd_memstat file : %s1", statFile);
            uint loop = 0;
            while (!escape)
            {
                try
                {
                    FSLogger.ErrorC("[MEMORY][%s1][%d1] %d2", FSLogger.TAG, ++loop, GetTotalMemory(gcFlag != 0));
                    // Acts as an interruptible sleep: returns after gap ms or as soon as Finish
                    // releases a permit.
                    sem.WaitOne(gap);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
            FSLogger.DebugC("Finish TraceMemory thread");
        }

        /// <summary>
        /// Returns the summed memstat value, or 0 when reading fails. Above 300 * 1000 with
        /// exceptionFlag set, it forces a collection. On HD non-Android-TV devices, outside
        /// first-screen state 1, it re-reads up to five times 100 ms apart and returns early if the
        /// value drops below the threshold. Otherwise it disables exceptionFlag and logs an
        /// exception. On other devices it only logs an error and leaves exceptionFlag set, so that
        /// error repeats on every over-threshold sample.
        /// </summary>
        private long GetTotalMemory(bool gc)
        {
            long mem = 0L;
            try
            {
                if (gc)
                {
                    GC.Collect();
                }
                mem = ReadTotalMemoryFromMemStat();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            //just for debugging CSFS memory > 300MB
            if (mem > 300 * 1000 && exceptionFlag)
            {
                // State 1 is the one the inline comment ties to first-screen activation; in that
                // state no recheck or exception happens.
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FirstScreenState, out int state);
                FSLogger.InfoC("Total Memory = %d1, CSFS state = %d2", mem, state);

                GC.Collect();
                if (FSSystemProperty.Resolution == FSSystemProperty.Resolutions.HD && !FSSystemProperty.IsAndroidTV)
                {
                    if (state != 1) // don't check while activating 1st screen for seamless reason.
                    {
                        // wait to see if the memory size goes down.
                        for (int i = 0; i < 5; i++)
                        {
                            Thread.Sleep(100);
                            mem = ReadTotalMemoryFromMemStat();
                            FSLogger.InfoC("%d1. Total Memory = %d2", i, mem);
                            if (mem < 300 * 1000)
                            {
                                return mem;
                            }
                        }
                        // Cleared before logging so later samples skip this whole branch.
                        exceptionFlag = false; // Only first memory pull is over 300MB then exception occurred.
                        FSLogger.Exception(new Exception("CSFS Memory is over 300MB !!!!!!!!!!!! : " + mem));
                    }
                }
                else
                {
                    FSLogger.ErrorC("CSFS Memory is over 300MB !!!!!!!!!!!! : %d1", mem);
                }
            }
            return mem;
        }

        /// <summary>
        /// Skips two lines of the stat file and splits the third on spaces, dropping empty tokens
        /// left by repeated spaces. Only a row with exactly 11 tokens is used, and tokens 7 and 8
        /// are summed. Any other count, a missing file or a missing third line yields 0, as do read
        /// or parse errors.
        /// </summary>
        private long ReadTotalMemoryFromMemStat()
        {
            long totalMemory = 0L;
            try
            {
                FileInfo fi = new FileInfo(statFile);
                if (fi.Exists)
                {
                    using (FileStream fs = fi.Open(FileMode.Open, FileAccess.Read))
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        sr.ReadLine();
                        sr.ReadLine();
                        string cnt = sr.ReadLine();
                        string[] array = cnt?.Split(' ') ?? new string[0];
                        List<string> memArr = new List<string>();
                        foreach (string mem in array)
                        {
                            if (!string.IsNullOrEmpty(mem))
                            {
                                memArr.Add(mem);
                            }
                        }
                        if (memArr.Count == 11) //for 64 bit
                        {
                            long tizenManagedSize = Convert.ToInt64(memArr[7]);
                            long tizenUnmanagedSize = Convert.ToInt64(memArr[8]);
                            totalMemory = tizenManagedSize + tizenUnmanagedSize;
                        }
                    }
                }
            }
            catch (IOException e)
            {
                FSLogger.ErrorC("IOException : %s1", e.Message);
                return 0L;
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return 0L;
            }
            return totalMemory;
        }
    }
}
