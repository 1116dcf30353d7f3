/*
 * Queues component requests that arrive through the BPI request handler and dispatches them from
 * one dedicated thread. RequestHandler runs sync adds at once on the caller's thread. Other
 * requests go into requestList or requestListUrgent under autolock, and each one queued this way
 * releases sem once. A Cancel either takes a still-queued request out, together with its semaphore
 * count, or hands it to CancelManager. WorkingThread waits on sem and serves the urgent list
 * first. It passes adds to FSParallelThread, with Worker capping how many run at once, and posts
 * destroys to FSEventManager. Finish sets escape and wakes the thread so it can return.
 */
using System;
using System.Collections.Generic;
using global::System.Threading;
using System.Linq;

using bpi = Tizen.TV.Service.CoBA2.BPI;
using common = Tizen.TV.Service.CoBA.Common;
using cocore = Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA2.Core
{
    internal partial class CommandManager : common.Singleton<CommandManager>
    {
        /// <summary>
        /// A counting gate shared by the dispatch loop and the parallel add tasks. count starts at
        /// FSParallelThread.NumOfTasks, Take uses one slot and Release gives it back. With
        /// NumOfTasks 4, four Takes leave count at 0, Check returns false, and WorkingThread polls
        /// until a task releases its slot.
        /// </summary>
        private class Worker
        {
            private int count = common.FSParallelThread.NumOfTasks;
            private readonly object autolock = new object();

            public void Take()
            {
                lock (autolock)
                {
                    count--;
                    common.FSLogger.DebugC("count: %d1", count);
                }
            }

            public void Release()
            {
                lock (autolock)
                {
                    count++;
                    common.FSLogger.DebugC("count: %d1", count);
                }
            }

            public bool Check()
            {
                lock (autolock)
                {
                    common.FSLogger.DebugC("count: %d1", count);
                    return count > 0;
                }
            }
        }

        private class AddRequest : Request
        {
            public AddRequest(bpi::RequestType type, string id, object parent)
            {
                this.type = type;
                this.id = id;
                this.parent = parent as cocore.Component;
            }
        }

        private class DestroyRequest : Request
        {
            public DestroyRequest(bpi::RequestType type, string id, object parent)
            {
                this.type = type;
                this.id = id;
                this.parent = parent as cocore.Component;
            }
        }

        private class CancelRequest : Request
        {
            public CancelRequest(bpi::RequestType type, string id, object parent)
            {
                this.type = type;
                this.id = id;
                this.parent = parent as cocore.Component;
            }
        }

        /// <summary>
        /// Id and start time of one parallel add that is still running, kept only so PrintJobInfo
        /// can list what is in flight.
        /// </summary>
        private class JobInfo
        {
            public string id;
            public Int64 time;

            public JobInfo(string id, Int64 time)
            {
                this.id = id;
                this.time = time;
            }
        }

        private int threadID;
        private readonly List<Request> requestList = new List<Request>();
        private readonly List<Request> requestListUrgent = new List<Request>();

        private readonly List<JobInfo> jobInfos = new List<JobInfo>();

        private readonly object autolock = new object();
        /// <summary>
        /// The count tracks queued requests, up to 5000; a Release past that limit throws
        /// SemaphoreFullException. It is static, so it is shared beyond this instance.
        /// </summary>
        private static readonly Semaphore sem = new Semaphore(0, 5000);
        private static bool escape = false;
        private Worker worker = new Worker();
        private CancelManager cancelManager = new CancelManager();
        /// <summary>
        /// Set after a SemaphoreFullException, so the job dump and full exception log happen only
        /// once until a Release succeeds again.
        /// </summary>
        private bool semaFull = false;

        private CommandManager()
        {
            bpi::BPIFactory2.GetInstance().SetRequestHandler(RequestHandler);
            bpi::BPIFactory2.GetInstance().SetPriorityHandler(PriorityHandler);
            // The worker thread starts as soon as the handlers are registered.
            new Thread(unused => WorkingThread()).Start();
        }

        public void Finish()
        {
            // Only one count is released, and escape is read only right after the outer WaitOne. A
            // drain that is already running finishes its queue before the thread returns.
            escape = true;
            sem.Release();
        }

        public int GetThreadID()
        {
            // Holds 0 until WorkingThread has started and stored its managed id.
            return threadID;
        }

        private int PriorityHandler(object obj)
        {
            int priority = 0;
            var comp = obj as cocore.Component;
            if (comp != null)
            {
                // The priority is kept only when WantToFocus returns true. Objects that are not a
                // Component also get 0.
                if (!comp.WantToFocus(ref priority))
                {
                    priority = 0;
                }
            }
            return priority;
        }

        private void RequestHandler(bpi::RequestType type, string id, object parent, bool sync = false)
        {
            common.FSLogger.DebugC("%s1, %s2, %s3", s1: common.FSLogger.GetEnumName(type), s2: id, s3: sync ? "T" : "F");

            switch (type)
            {
                case bpi::RequestType.Add:
                    var addRequest = new AddRequest(type, id, parent);
                    // A sync add skips the queue and the semaphore, and is created and attached on
                    // the caller's thread.
                    if (sync == true)
                    {
                        CreateItem(addRequest, sync);
                        return;
                    }

                    lock (autolock)
                    {
                        requestList.Add(addRequest);
                    }
                    break;

                case bpi::RequestType.PriorityAdd:
                    var priorityAddRequest = new AddRequest(type, id, parent);
                    if (sync == true)
                    {
                        CreateItem(priorityAddRequest, sync);
                        return;
                    }

                    lock (autolock)
                    {
                        requestListUrgent.Add(priorityAddRequest);
                    }
                    break;

                case bpi::RequestType.Destroy:
                    // Destroy ignores sync and is always queued.
                    var destroyRequest = new DestroyRequest(type, id, parent);
                    lock (autolock)
                    {
                        requestList.Add(destroyRequest);
                    }
                    break;

                case bpi::RequestType.Cancel:
                    lock (autolock)
                    {
                        // Matches on id and on the parent's object identity. The cast to object
                        // makes the comparison by reference.
                        Request cancel = requestListUrgent.Find(item => item.id == id && (object)item.parent == parent);
                        if (cancel != null)
                        {
                            common.FSLogger.DebugC("%s1 canceled from urgent request list", s1: cancel.id);
                            requestListUrgent.Remove(cancel);
                            // Takes back, without blocking, the count released when this request
                            // was queued, so sem keeps matching the queue length.
                            sem.WaitOne(0);
                        }
                        else
                        {
                            cancel = requestList.Find(item => item.id == id && (object)item.parent == parent);
                            if (cancel != null)
                            {
                                common.FSLogger.DebugC("%s1 canceled from request list", s1: cancel.id);
                                requestList.Remove(cancel);
                                sem.WaitOne(0);
                            }
                            else
                            {
                                // The request is no longer queued, for example because it is in
                                // flight or already posted. It is recorded so that CreateItem and
                                // AddItem find it through CheckCancel.
                                cancelManager.AddCancel(new CancelRequest(type, id, parent));
                            }
                        }
                    }
                    // Cancel returns here, so it never releases the semaphore.
                    return;
            }

            try
            {
                // One Release per request added to either list.
                sem.Release();
                semaFull = false;
            }
            catch (SemaphoreFullException ex)
            {
                if (semaFull == false)
                {
                    PrintJobInfo();
                    common.FSLogger.Exception(ex);
                    semaFull = true;
                }
                else
                    common.FSLogger.Error(ex);
            }
            catch (Exception ex)
            {
                common.FSLogger.Error(ex);
            }
        }

        private void WorkingThread()
        {
            common.FSThread.SetName("CommandManagerThread");
            threadID = Thread.CurrentThread.ManagedThreadId;
            while (true)
            {
                sem.WaitOne();
                if (escape)
                {
                    return;
                }

                while (true)
                {
                    int cnt = 0;
                    // Waits while every parallel slot is in use, polling every 10 ms and logging
                    // every 500 polls, which is about every five seconds.
                    while (!worker.Check())
                    {
                        if(cnt == 500)
                        {
                            common.FSLogger.ErrorC("Sleep......................");
                            cnt = 0;
                        }
                        Thread.Sleep(10);
                        cnt++;
                    }
                    Request req = null;
                    lock (autolock)
                    {
                        if (requestList.Count + requestListUrgent.Count <= 0)
                            break;

                        if (requestListUrgent.Count > 0)
                        {
                            req = requestListUrgent[0];
                            requestListUrgent.RemoveAt(0);
                        }
                        else
                        {
                            req = requestList[0];
                            requestList.RemoveAt(0);
                        }

                        // Keeps sem equal to the number of requests still queued. With 3 queued,
                        // sem is 3, and the outer WaitOne leaves 2. Taking the first request with
                        // 2 left brings it to 1, the second brings it to 0, and the third takes no
                        // count. The outer wait then blocks.
                        if ((requestList.Count + requestListUrgent.Count) > 0)
                        {
                            sem.WaitOne(0);
                        }
                    }

                    using (var ct = new common.CheckTime($"Working...{req.type}, {req.id}"))
                    {
                        try
                        {
                            switch (req.type)
                            {
                                case bpi::RequestType.Add:
                                case bpi::RequestType.PriorityAdd:
                                    // The slot is taken here on the dispatch thread, before the
                                    // task is handed off, so the next Check already sees it.
                                    worker.Take();
                                    JobInfo info = new JobInfo(req.id, common.FSLogger.CurrentTime());
                                    lock (jobInfos)
                                    {
                                        info = new JobInfo(req.id, common.FSLogger.CurrentTime());
                                        jobInfos.Add(info);
                                    }

                                    // CreateItem only resolves the component and posts AddItem, so
                                    // the slot is released once that returns, not after the
                                    // component is attached.
                                    common.FSParallelThread.Task((o) =>
                                    {
                                        CreateItem(req, false);
                                        worker.Release();
                                        lock (jobInfos)
                                        {
                                            jobInfos.Remove(info);
                                        }
                                        return null;
                                    }, null, false);
                                    break;

                                case bpi::RequestType.Destroy:
                                    // Destroys are not limited by Worker and go straight to the
                                    // event queue at Normal priority.
                                    common.FSEventManager.Send(delegate (common.FSEventManager.Object oo) { DestroyItem(req); }, null, common.FSEventManager.Priority.Normal);
                                    break;
                            }
                        }
                        catch (Exception ke)
                        {
                            common.FSLogger.Exception(ke);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Diagnostic dump made when the semaphore is full. It lists FSParallelThread's job list,
        /// the current time, the number of running adds and the two queue sizes (-1 for a null
        /// list), then each running add's start time and id.
        /// </summary>
        private void PrintJobInfo()
        {
            common.FSParallelThread.PrintJoblist();

            lock (jobInfos)
            {
                common.FSLogger.ErrorC("<< Current job info in thread :: %d1 %d2 %d3 %d4 >>", common.FSLogger.CurrentTime(), jobInfos.Count, requestListUrgent?.Count ?? -1, requestList?.Count ?? -1);

                lock (jobInfos)
                {
                    foreach (var item in jobInfos)
                    {
                        common.FSLogger.ErrorC("%s1, %d1", item.time, s1: item.id);
                    }
                }
            }
        }
    }
}
