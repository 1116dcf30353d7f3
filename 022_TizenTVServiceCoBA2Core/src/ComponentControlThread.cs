/*
 * Runs delegates one at a time, in the order they were queued, on a thread of its own. Task
 * appends the job and its argument under autolock and releases sem. WorkingThread wakes on sem,
 * drains the list from the front and runs each job inside a CheckTime scope. It logs exceptions so
 * one failing job does not end the loop.
 */
using System.Collections.Generic;
using global::System.Threading;

using common = Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA2.Core
{
    internal class ComponentControlThread
    {
        internal delegate void task(object obj);

        class taskObject
        {
            public task job = null;
            public object obj = null;
            public taskObject(task job, object obj)
            {
                this.job = job;
                this.obj = obj;
            }
        }

        private readonly object autolock = new object();
        private readonly List<taskObject> taskList = new List<taskObject>();

        /// <summary>
        /// Static, so all instances share one count with a limit of 100. A Release past it throws;
        /// that is logged, and the job stays in the list for a later drain.
        /// </summary>
        private static readonly Semaphore sem = new Semaphore(0, 100);
        private static bool escape = false;

        internal ComponentControlThread()
        {
            new Thread(unused => WorkingThread()).Start();
        }

        public void Task (task job, object obj)
        {
            lock(autolock)
            {
                taskList.Add(new taskObject(job, obj));
            }

            try
            {
                sem.Release();
            }
            catch (global::System.Exception ex)
            {
                common.FSLogger.Error(ex);
            }
        }

        private void WorkingThread()
        {
            common.FSThread.SetName("ComponentControlThread");
            while (true)
            {
                sem.WaitOne();
                if (escape)
                {
                    return;
                }

                taskObject task = null;
                while (true)
                {
                    lock (autolock)
                    {
                        if (taskList.Count <= 0)
                            break;

                        task = taskList[0];
                        taskList.RemoveAt(0);

                        // Uses up the extra count for each job still queued, so that after a drain
                        // sem is back at zero and the outer wait blocks.
                        if (taskList.Count > 0)
                        {
                            sem.WaitOne(0);
                        }
                    }
                    // The timing label is the name of the delegate's target method.
                    using (var ct = new common.CheckTime("Working..." + task.job.Method.Name))
                    {
                        try
                        {
                            task.job(task.obj);
                        }
                        catch (global::System.Exception ke)
                        {
                            common.FSLogger.Exception(ke);
                        }
                    }
                }
            }
        }
    }
}
