/*
 * Runs queued jobs one at a time on a single background thread. RegisterJob appends a job to a
 * shared list under a lock and releases a semaphore. The thread started by Initialize wakes on
 * that semaphore and drains the list front to back, timing each job and logging anything it
 * throws. Finish sets an exit flag and releases the semaphore, so the thread returns at its next
 * wake-up and leaves any still-queued jobs unrun. Jobs registered before Initialize wait in the
 * list until the thread starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;



namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The FSLazyThread class.
    /// </summary>
    /// <since_tv_5.5>4.0</since_tv_5.5>
    public class FSLazyThread
    {
        /// <summary>
        /// Initialize FSLazyThread
        /// </summary>
        /// <since_tv_5.5>4.0</since_tv_5.5>
        public static bool Initialize()
        {
            FSPrivilegeUtil.PrivilegeChecker();
            // A second call returns false without starting another thread, so only one worker ever
            // drains the list.
            if (flag)
            {
                return false;
            }

            flag = true;
            var thread = new Thread(unused => sm_Main());
            thread.Start();
            return true;
        }

        /// <summary>
        /// Finalize FSLazyThread.
        /// </summary>
        /// <since_tv_5.5>4.0</since_tv_5.5>
        public static void Finish()
        {
            // The flag must be set before the release, because the worker checks it right after
            // each wake-up.
            escape = true;
            sem.Release();
        }

        /// <summary>
        /// One queued entry: the delegate, the argument passed to it, and a label (the caller line
        /// in debug mode) used in the timing record.
        /// </summary>
        private class JobObject
        {
            public string extra;
            public DelegateJob job = null;
            public object obj = null;

            public JobObject(DelegateJob _job, object _obj, string _extra = "")
            {
                job = _job;
                obj = _obj;
                extra = _extra;
            }
        }

        private static void sm_Main()
        {
            FSThread.SetName("LazyThread");
            while (true)
            {
                // Blocks until at least one release; each registration releases once.
                sem.WaitOne();
                if (escape)
                {
                    return;
                }

                bool done = false;
                while (done == false)
                {
                    JobObject jobObj = null;
                    lock (listJob)
                    {
                        if (listJob.Count <= 0)
                        {
                            done = true;
                            break;
                        }

                        jobObj = listJob[0];
                        listJob.RemoveAt(0);
                        if (listJob.Count > 0)
                        {
                            // Takes one pending count without blocking for a job that this same
                            // pass will handle. For example, with three jobs queued and a count of
                            // three, the first wake-up consumes one and two more are consumed
                            // here, so no extra wake-ups are left to find an empty list.
                            sem.WaitOne(0);
                        }
                    }
#pragma warning disable 0168
                    // The job runs outside the lock, so registrations can continue while it
                    // executes.
                    using (new CheckTime(jobObj.job.Method.Name + " / " + jobObj.extra))
                    {
                        try
                        {
                            jobObj.job(jobObj.obj);
                        }
                        catch (Exception exception)
                        {
                            bool defaultPrint = true;
                            // Walks the inner-exception chain so that a wrapped
                            // ThreadInterruptedException is logged by its own branch instead of
                            // the default exception log.
                            for (Exception inner = exception; inner != null; inner = inner.InnerException)
                            {
                                if (inner is ThreadInterruptedException)
                                {
                                    defaultPrint = false;
                                    FSLogger.ErrorC("ThreadInterruptedException");
                                    FSLogger.Error(exception);
                                    break;
                                }
                            }

                            if (defaultPrint)
                            {
                                FSLogger.Exception(exception);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Register a new job.
        /// </summary>
        /// <since_tv_5.5>4.0</since_tv_5.5>
        public static void RegisterJob(DelegateJob job, object obj = null)
        {
            string caller = "";
            if (FSSystemProperty.IsDebugMode)
            {
                string stackTrace = FSLogger.StackTrace;
                try
                {
                    // Index 3 picks the fourth line of the trace as the caller label; a shorter
                    // trace throws an index exception and falls back to the last line.
                    caller = stackTrace.Split('\n')[3];
                }
                catch (Exception)
                {
                    caller = stackTrace.Split('\n').Last();
                }
            }
            RegisterJob(job, caller, obj);
        }

        /// <summary>
        /// Register a job by caller name.
        /// </summary>
        /// <since_tv_5.5>4.0</since_tv_5.5>
        public static void RegisterJob(DelegateJob job, string caller, object obj)
        {
            lock (listJob)
            {
                listJob.Add(new JobObject(job, obj, caller));
            }
            try
            {
                // The semaphore allows at most 50 pending counts. A release past that throws and
                // is logged here, but the job is already in the list and still runs when the
                // worker drains it.
                sem.Release();
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
        }

        private static bool flag = false;
        private static bool escape = false;
        private static List<JobObject> listJob = new List<JobObject>();
        private static readonly Semaphore sem = new Semaphore(0, 50);
    }
}
