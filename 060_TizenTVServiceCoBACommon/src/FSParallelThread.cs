/*
 * Runs queued jobs on a fixed pool of worker threads that share one static job queue and one
 * counting semaphore. Initialize builds the single instance and starts the threads, and Task
 * expects it to have run first. Task appends a ParallelObject to listWorker and releases one
 * semaphore count; a waking worker takes the front job, runs its delegate, and stores the return
 * value or exception in that object. When the caller asked to wait, the worker then releases the
 * job's own semaphore so Task can return the result or rethrow the exception. Finish sets escape
 * and releases one count per thread so every blocked worker wakes and exits, and jobList tracks
 * running jobs for PrintJoblist.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;


namespace Tizen.TV.Service.CoBA.Common
{
    public partial class FSParallelThread
    {
        /// <summary>
        /// The constructor overwrites this with the requested thread count, and InternalFinish uses
        /// it to decide how many wake-up signals to release.
        /// </summary>
        public static int NumOfTasks = 2;

        static FSParallelThread instance = null;

        /// <summary>
        /// Per-job record shared by the caller of Task and the worker that runs it: the worker
        /// writes ret or ex, then releases sync so a waiting caller can read them.
        /// </summary>
        class ParallelObject
        {
            /// <summary>
            /// Holds the caller string (a stack-trace line in debug mode, otherwise empty), used in
            /// the timing label and in the jobList entry.
            /// </summary>
            public string extra;
            public WorkerTask job = null;
            public Object obj = null;
            public Semaphore sync = null;
            public Object ret = null;
            public Exception ex = null;

            public ParallelObject(WorkerTask job, Object obj, Semaphore sync, string _extra)
            {
                this.job = job;
                this.obj = obj;
                this.sync = sync;
                this.extra = _extra;
            }
        }

        /// <summary>
        /// FIFO queue of pending jobs, guarded by locking the list itself; Task appends to the end
        /// and workers take index 0.
        /// </summary>
        static List<ParallelObject> listWorker = new List<ParallelObject>();
        static Object instanceLock = new Object();
        /// <summary>
        /// Once an instance has been seen, Task skips taking instanceLock for the null check on
        /// later calls.
        /// </summary>
        static bool needCheckInstance = true;


        Thread[] th = null;
        bool escape = false;

        /// <summary>
        /// Starts at 0 so workers block until a job is queued; more than 500 unconsumed releases
        /// make Release throw SemaphoreFullException, which Task handles.
        /// </summary>
        Semaphore sem = new Semaphore(0, 500);

        private FSParallelThread(int numberOfTasks)
        {
            NumOfTasks = numberOfTasks;
            th = new Thread[numberOfTasks];
            for (int i = 0; i < numberOfTasks; ++i)
            {
                FSLogger.DebugC("[%d1] Task is created", i);
                // Every thread runs the same loop over the shared instance state; the start
                // parameter is ignored.
                th[i] = new Thread(new ParameterizedThreadStart(unused => mThread()));
                th[i].Start();
            }
        }

        public static void Initialize(int numberOfTasks)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("Initialize numberOfTask:%d1", numberOfTasks);

            // Only one pool may exist; a second Initialize throws instead of replacing the running
            // threads.
            if (instance != null)
                throw new Exception("FSParallelThread module is created already!");

            lock (instanceLock)
            {
                instance = new FSParallelThread(numberOfTasks);
            }
        }


        static List<string> jobList = new List<string>();
        void mThread()
        {
            FSThread.SetName("Parallel");
            FSLogger.DebugC("Start : %s1", escape ? "T" : "F");


            // escape is tested again right after waking, because the releases from Finish carry no
            // job.
            while (!escape)
            {
                FSLogger.DebugC("Waiting...");

                sem.WaitOne();

                if (escape)
                    break;

                FSLogger.DebugC("Wake Up");

                ParallelObject obj = null;
                lock (listWorker)
                {
                    if (listWorker.Count > 0)
                    {
                        // Get Job
                        obj = listWorker[0];
                        listWorker.RemoveAt(0);
                    }
                }
                // A wake-up can find the queue empty, for example when Task removed a timed-out
                // job before any worker took it; the worker then goes back to waiting.
                if (obj == null)
                    continue;

                using (var ct = new CheckTime(obj.job.Method.Name + " / " + obj.extra))
                {
                    // do job
                    try
                    {
                        var doit = obj.job.Method.Name + "/" + obj.extra + "/" + FSLogger.CurrentTime();

                        lock (jobList)
                        {
                            jobList.Add(doit);
                        }
                        obj.ret = obj.job(obj.obj);
                        lock (jobList)
                        {
                            jobList.Remove(doit);
                        }
                    }
                    catch (Exception e)
                    {
                        // Kept so Task can rethrow it to a caller that waits; for callers that
                        // don't wait it is only logged.
                        obj.ex = e;
                        FSLogger.Error(e);
                    }
                    // sync flag check
                    if (obj.sync != null)
                        obj.sync.Release();
                }
            }

            FSLogger.DebugC("End : %s1", escape ? "T" : "F");

        }

        public static void Finish()
        {
            FSLogger.DebugC("Finish...");

            lock (instanceLock)
            {
                if (instance != null)
                    instance.InternalFinish();
            }
        }

        /// <summary>
        /// escape is set before releasing so each thread woken by one of the NumOfTasks releases
        /// sees it and leaves its loop.
        /// </summary>
        void InternalFinish()
        {
            escape = true;

            for (var i = 0; i < NumOfTasks; ++i)
            {
                sem.Release();
            }
        }

        /// <summary>
        /// With syncflag true, blocks up to waitMs for a worker and returns the job's result or
        /// rethrows its exception; otherwise returns parallelObj.ret right after queueing, which
        /// the worker may not have set yet.
        /// </summary>
        public static object Task(WorkerTask job, Object obj = null, bool syncflag = false, int waitMs = 5000)
        {
            if (needCheckInstance == true)
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        FSLogger.Exception(new Exception("FSParallelThread Instance is not created yet!!!"));
                    }
                    else
                    {
                        needCheckInstance = false;
                    }
                }
            }
            string caller = "";
            if (FSSystemProperty.IsDebugMode)
            {
                var stack = FSLogger.StackTrace;
                try
                {
                    // Takes the fourth stack-trace line as the caller; with fewer lines the index
                    // throws and the last line is used.
                    caller = stack.Split('\n')[3];
                }
                catch (Exception)
                {
                    caller = stack.Split('\n').Last();
                }
            }
            FSLogger.DebugC("sync:%s1 COUNT:%d1 Caller:%s2", jobList.Count, syncflag ? "T" : "F", caller);
            Semaphore semWait = null;
            if (syncflag)
                semWait = new Semaphore(0, 5);

            var parallelObj = new ParallelObject(job, obj, semWait, caller);

            lock (listWorker)
            {
                listWorker.Add(parallelObj);
            }
            try
            {
                lock (instanceLock)
                {
                    // One release per queued job wakes exactly one worker.
                    instance.sem.Release();
                }
            }
            catch (SemaphoreFullException e)
            {
                // A full semaphore means over 500 pending wake-ups; the job stays queued and the
                // running jobs are dumped for diagnosis.
                PrintJoblist();
                if (FSSystemProperty.IsDevelopMode)
                    FSLogger.Exception(e);
                else
                    FSLogger.Error(e);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            // On timeout the job is removed if still queued; if a worker already took it, it keeps
            // running but its result is dropped and the caller gets TimeoutException.
            if (semWait != null && !semWait.WaitOne(waitMs))
            {
                lock (listWorker)
                {
                    listWorker.Remove(parallelObj);
                }
                throw new TimeoutException("Parallel job did not complete within " + waitMs + " ms");
            }

            // If an exception occurred in the worker,
            // we need to throw it again so that the async flow
            // can forward the error back to the caller.
            if (parallelObj.ex != null) throw parallelObj.ex;
            FSLogger.DebugC("Task request done");
            return parallelObj.ret;
        }

        /// <summary>
        /// Logs the number of queued jobs and each running job entry; Task calls it when the
        /// semaphore is full.
        /// </summary>
        internal static void PrintJoblist()
        {
            int count = 0;
            lock (listWorker)
            {
                count = listWorker.Count;
            }
            FSLogger.ErrorC("<< Current job list :: %d1, waiting : %d2 >>", FSLogger.CurrentTime(), count);

            lock (jobList)
            {
                foreach (var job in jobList)
                {
                    FSLogger.ErrorC(job);
                }
            }
        }
    }

}
