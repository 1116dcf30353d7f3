/*
 * Walks each requested root entity breadth-first, one parent at a time, asking the shared request
 * manager for children and comparing them with entityMap. RequestPreloadingModel checks memory and
 * config settings, queues the roots not yet finished, and calls StartPrealoading. StartPrealoading
 * seeds the work queue with one root and runs PreloadingModel. PreloadingModel reposts itself
 * through the event manager for each parent until the queue drains, then records the root as
 * complete and starts the next one. UpdateCompletedRoot un-marks a root and can stop the walk,
 * with a 10-second timer re-issuing the last request.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.System;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class PreloadingManager
    {
        private enum FSDMMemory
        {
            LOW = 0,
            FULL = 1,
        }

        private enum MemoryState
        {
            NORMAL = 1,
            SOFT_WARNING = 0x02,
            HARD_WARNING = 0x04
        }

        private Common.RequestManager rm = Common.RequestManager.GetInstance();
        /// <summary>
        /// Work queue for the root being walked; null means no walk is active, and PreloadingModel
        /// then returns at once.
        /// </summary>
        private Queue<Entity> requestedItemsQ = null;
        /// <summary>
        /// Roots still waiting, in request order; StartPrealoading pops one each time the previous
        /// root finishes.
        /// </summary>
        private Queue<Entity> rootParentQ = new Queue<Entity>();
        /// <summary>
        /// Same list object the caller passed to RequestPreloadingModel, so the Remove and Add in
        /// UpdateCompletedRoot change the caller's list too.
        /// </summary>
        private List<Entity> requestedRootParents = null;
        private bool preloading = false;
        /// <summary>
        /// Parent whose children are being awaited; each PreloadingModel call re-examines it first.
        /// </summary>
        private Entity currentLoadingParent = null;
        private Entity currentRoot = null;
        private Tizen.NUI.Timer updateTimer = null;
        /// <summary>
        /// Roots fully walked; RequestPreloadingModel does not queue them again.
        /// </summary>
        private List<Entity> completedRootList = new List<Entity>();
        IReadOnlyDictionary<Entity, List<Entity>> entityMap = null;

        internal PreloadingManager(IReadOnlyDictionary<Entity, List<Entity>> entityMap)
        {
            this.entityMap = entityMap;
            updateTimer = new Tizen.NUI.Timer(10000);
            updateTimer.Tick += UpdateTimerTick;
        }


        /// <summary>
        /// Returning false stops the timer after this tick, so each Start gives at most one retry
        /// using the stored roots.
        /// </summary>
        private bool UpdateTimerTick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            if (preloading == true)
            {
                FSLogger.Info("RequestPreloadingModel");
                RequestPreloadingModel(requestedRootParents, true);
            }
            return false;
        }


        internal void PreloadingModel(bool firstRequest = false)
        {
            if (requestedItemsQ == null || preloading == false)
            {
                return;
            }

            if (currentLoadingParent != null)
            {
                // Compares the nodes now held for the parent with its children in entityMap. For
                // example, 4 nodes and 4 mapped children queues those 4 as later parents. With 5
                // nodes and 3 mapped, a first pass requests a download and an update, then returns
                // to wait for another call.
                int loadedItemsCount = rm.GetNodes(currentLoadingParent)?.Count ?? 0;
                if (currentLoadingParent != null && loadedItemsCount > 0)
                {
                    List<Entity> parentMapData;
                    entityMap.TryGetValue(currentLoadingParent, out parentMapData);
                    int totalItemsCount = parentMapData?.Count ?? 0;
                    if (loadedItemsCount > totalItemsCount)
                    {
                        if (firstRequest)
                        {
                            FSLogger.Debug("Request Child = %s1", currentLoadingParent.ID);
                            rm.RequestChild(currentLoadingParent, RequestType.DOWNLOAD, 0, 0, false);
                            rm.RequestChild(currentLoadingParent, RequestType.UPDATE, 0, 0, false);
                        }
                        return;
                    }
                    else if (loadedItemsCount == totalItemsCount)
                    {
                        foreach (Entity e in parentMapData)
                        {
                            requestedItemsQ.Enqueue(e);
                        }
                    }
                }
                currentLoadingParent = null;
            }

            if (currentLoadingParent == null)
            {
                if (requestedItemsQ.Count > 0)
                {
                    // Parents with no loaded nodes are dropped without sending any request.
                    while (requestedItemsQ.Count > 0)
                    {
                        Entity parent = requestedItemsQ.Dequeue();
                        int childCount = rm.GetNodes(parent)?.Count ?? 0;
                        if (childCount > 0)
                        {
                            currentLoadingParent = parent;
                            break;
                        }
                    }

                    if (currentLoadingParent != null)
                    {
                        // The next step runs from the event queue rather than by direct recursion,
                        // and firstRequest is true so a missing download can be requested.
                        FSEventManager.Send((FSEventManager.Object o) =>
                        {
                            PreloadingModel(true);
                        }, null, FSEventManager.Priority.Normal);
                        return;
                    }
                }
            }

            // The queue is empty, so the current root is recorded as complete and the next pending
            // root, if any, starts.
            StopPreloading();
            UpdateCompletedRoot(currentRoot, null, true);
            StartPrealoading();
        }


        /// <summary>
        /// True only while preloading and when the given parent is the one whose children are being
        /// awaited.
        /// </summary>
        internal bool CheckPreloadingStatus(Entity parent)
        {
            return preloading == true && parent != null && parent == currentLoadingParent;
        }

        /// <summary>
        /// With completed true, adds the root once to the finished list. Otherwise removes it, and
        /// if it belongs to the active request, stops the walk and drops the pending roots.
        /// </summary>
        internal void UpdateCompletedRoot(Entity root, Entity replaceRoot, bool completed = false)
        {
            if (root == null)
            {
                return;
            }

            FSLogger.Debug("root = %s1, replaceRoot = %s2, complted = %s3", root?.ID, replaceRoot?.ID, completed ? "TRUE" : "FALSE");
            if (completed == true)
            {
                if (completedRootList.Contains(root) == false)
                {
                    FSLogger.Info("Add. root = %s1, completed = %s2", root.ID, completed ? "TRUE" : "FALSE");
                    completedRootList.Add(root);
                }
            }
            else
            {
                if (completedRootList.Contains(root) == true)
                {
                    FSLogger.Info("Remove. root = %s1, completed = %s2", root.ID, completed ? "TRUE" : "FALSE");
                    completedRootList.Remove(root);
                }

                if (preloading == true && requestedRootParents?.Contains(root) == true)
                {
                    StopPreloading();
                    rootParentQ.Clear();
                    if (replaceRoot != null)
                    {
                        /* prefetch start callback을 받지 받고 prefetch request 전에 archive로 인한 여러 ui refresh 발생시
                         * 이전 root tile에 대해 request prefetch 요청하는 상황이 발생하므로
                         * RecentWatch의 경우 ArchivedEntities callback을 받고
                         * requestedRootParents의 tile을 잘못된(이전) item으로 넘어오는 상황이 발생하여 이를 수정하도록 하였으며,
                         * update timer를 stop하여, RequestPreloading 동작 X -> PreloadingModel이 동작하지 않게 함
                         * StopPreloading()을 이 시점에서 진행하게 되면 추후에 RequestPreloading 호출 시에 PreloadingModel이 바로 재동작되므로
                         * RecentWatch에서 ArchivedEntities callback을 여러번 던질 때마다 이 함수로 들어와 prefetch가 아닌 데이터 요청만 처리하고
                         * requestedItemsQ에 재요청한 item들이 쌓이는 상황이 발생되어 prefetch 도중 StopPreloading이 호출됨에도 불구하고 탭 진입시에
                         * 이슈가 발생함
                        */
                        requestedRootParents.Remove(root);
                        // Swapping in the replacement keeps the stored list current; with the
                        // timer stopped, nothing restarts until RequestPreloadingModel is called
                        // again.
                        requestedRootParents.Add(replaceRoot);
                        updateTimer.Stop();
                    }
                    else
                    {
                        // Restarts the 10-second delay; when it fires, the stored roots are
                        // requested again, and this root, no longer marked complete, is walked
                        // again.
                        updateTimer.Stop();
                        updateTimer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Leaves the preloading flag and rootParentQ unchanged; it only ends the walk of the
        /// current root.
        /// </summary>
        internal void StopPreloading()
        {
            FSLogger.CheckTime("PreloadingModel - END");
            requestedItemsQ?.Clear();
            requestedItemsQ = null;
            currentLoadingParent = null;
        }

        private void StartPrealoading()
        {
            if (rootParentQ.Count > 0)
            {
                if (requestedItemsQ == null)
                {
                    requestedItemsQ = new Queue<Entity>();
                }
                requestedItemsQ.Clear();

                currentLoadingParent = null;

                Entity root = rootParentQ.Dequeue();
                if (root != null)
                {
                    currentRoot = root;
                    requestedItemsQ.Enqueue(root);
                    FSLogger.CheckTime("PreloadingModel - %s1 START", root.ID);
                    // The root is the first parent dequeued. If it has no nodes, the queue
                    // empties, the root is marked complete and the next root starts within the
                    // same call chain.
                    PreloadingModel(true);
                }
            }
        }


        internal void RequestPreloadingModel(List<Entity> parents, bool start = false)
        {
            // Cancels any pending retry so an older request cannot fire after this one.
            updateTimer.Stop();

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.LowMemoryOption, out int memory);
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PreloadingOption, out int preload);

            // A memory status of 2 or 4 counts as low memory, and a preloading option of 1
            // disables preloading; either one takes the stop branch.
            bool skip = memory == (int)MemoryState.HARD_WARNING || memory == (int)MemoryState.SOFT_WARNING;
            bool skip2 = (preload == 1) ? true : false;

            preloading = start;
            if (preloading == true && skip2 == false && skip == false)
            {
                // A null or empty list with start true changes nothing beyond the preloading flag.
                if (parents?.Count > 0)
                {
                    requestedRootParents = parents;
                    rootParentQ.Clear();
                    FSLogger.Debug("CompletedRootList Count : %d1", (long)completedRootList.Count);
                    // More finished roots than requested, for example 5 against 3, means the list
                    // is stale, so it is cleared and all 3 roots are queued again.
                    if (completedRootList.Count > parents.Count)
                    {
                        completedRootList.Clear();
                    }
                    foreach (Entity root in parents)
                    {
                        if (completedRootList.Contains(root) == false)
                        {
                            rootParentQ.Enqueue(root);
                        }
                    }
                    StartPrealoading();
                }
            }
            else
            {
                StopPreloading();
                requestedRootParents = null;
                rootParentQ.Clear();
                if (skip == true)
                {
                    // Under low memory the finished list is forgotten, so a later request walks
                    // every root again.
                    completedRootList.Clear();
                }
            }
        }
    }
}
