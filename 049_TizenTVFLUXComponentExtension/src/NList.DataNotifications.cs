/*
 * Applies data-change notifications to the list model and forwards them to the renderer. The
 * notifications covered are item inserts (single and batched), single removals, full resets, and a
 * diffing reset that keeps bound components. Each path updates the per-group counts and the flat
 * MAIN.NItems list, maps a (group, item) pair to a linear index, queues a RenderEvent on
 * scrollableView and calls UpdateRendering. Focus is then kept consistent by shifting or clamping
 * scrollableView.CurrentFocusIndex. The diffing reset reuses NotifiedRemoveData and
 * NotifiedInsertData per group, then rebuilds or updates group titles through ResetGroupTitle and
 * CreateGroupTitle, which prefer a title component from titleTextRecycler.
 */
#define Verbose
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class NList : Component, IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// Adds one item at (groupIndex, itemIndex). The group count is bumped first, then
        /// ConvertLinearIndex maps the pair to a position in MAIN.NItems. A fresh NListItem with
        /// its own UID goes in at that position, and an INSERT event with the same linear index is
        /// queued for the renderer.
        /// </summary>
        void NotifiedAddData(int groupIndex, int itemIndex)
        {
            NListItem newItem = new NListItem()
            {
                uid = GetUID(),
            };

            // update list info
            UpdateItemsCount(groupIndex, 1);

            // On a failed conversion the method logs and returns, so nothing is inserted and no
            // render event is sent.
            if (!ConvertLinearIndex(out int linearIndex, groupIndex, itemIndex))
            {
                FluxExLogger.ErrorP($"Exception !! Index invalid groupIndex:[%d1] , itemIndex:[%d2]",
                        groupIndex, itemIndex);
                return;
            }

            // The item list and the renderer must agree on positions, so the insert uses the same
            // linear index that the event below carries.
            MAIN.NItems.Insert(linearIndex, newItem);

            FluxExLogger.InfoP($"[%d1] is called. group index %d2-%d3, linearIndex:%d4",
                ID, groupIndex, itemIndex, linearIndex);

            RenderEvent eventManager = new RenderEvent
            {
                requestType = RenderEvent.EType.INSERT,
                indexGroup = groupIndex,
                indexItem = itemIndex,
                linearIndex = linearIndex,
                uid = g_uid,
            };

            // The event is only queued here; UpdateRendering then requests the pass that processes
            // it.
            scrollableView.PutRenderEvent(eventManager);

            UpdateRendering(3000);
        }

        /// <summary>
        /// Full reset: optionally reloads list info from the bridge, rebinds every item, then
        /// clamps focus to the last valid index. For example, focus at 12 with totalItemCount now
        /// 10 moves focus to 9. With no items, focus is left untouched.
        /// </summary>
        private void NotifiedResetData()
        {
            FluxExLogger.InfoP($"[%d1] is called. total:[%d2], CurrentFocusIndex:[%d3]",
                        ID, totalItemCount, scrollableView.CurrentFocusIndex);

            // List info is restored only when the bridge flags it as stale, and the flag is
            // cleared so later resets do not reload unchanged info.
            if (ownBridge != null && ownBridge.ListInfo != null && ownBridge.ListInfo.NeedUpdate)
            {
                RestoreListInfo(ownBridge);
                ownBridge.ListInfo.NeedUpdate = false;
            }

            // Rebinding comes before the focus step, which reads totalItemCount.
            this.RebindItems(false);

            if (totalItemCount > 0)
            {
                int foucsIndex = scrollableView.CurrentFocusIndex;

                if (foucsIndex >= totalItemCount)
                    foucsIndex = totalItemCount - 1;

                UpdateFocus(foucsIndex, false, true);
            }
        }

        /// <summary>
        /// Reset that refocuses a given item. It looks up the item's linear index and falls back to
        /// the parameterless reset when the item is not found (-1). Otherwise it drops idle events,
        /// clears and recounts the items, reinitializes, and queues a BIND_BRIDGE event with
        /// moveFocus set, so the renderer binds around that index.
        /// </summary>
        private void NotifiedResetData(int groupIndex, int itemIndex)
        {
            FluxExLogger.InfoP($"[%d1] NotifiedResetData, total:[%d2], CurrentFocusIndex:[%d3] FocusToIndex:[%d4][%d5]",
                        ID, totalItemCount, scrollableView.CurrentFocusIndex, groupIndex, itemIndex);

            FindLinearIndex(out int linearIndex, groupIndex, itemIndex);

            if (linearIndex == -1)
            {
                FluxExLogger.ErrorP($"[%d1] NotifiedResetData - Index is out of range, NotifiedResetData without parameters will be called", ID);

                NotifiedResetData();
                return;
            }

            // Idle events queued for this list refer to the old items, so they are dropped before
            // the items are cleared.
            EventManager.ClearIdleEvents(base.ID);

            ClearItems();
            UpdateItemsCount();

            this.InitializeItem();

            FluxExLogger.InfoP($"[%d1] NotifiedResetData - LinearIndex:[%d2]", ID, linearIndex);

            // needCheckLastVisibleItemBindRequest is set only when a LastItemBindRequestedCallback
            // is registered.
            RenderEvent eventManager = new RenderEvent
            {
                requestType = RenderEvent.EType.BIND_BRIDGE,
                linearIndex = linearIndex,
                moveFocus = true,
                needCheckLastVisibleItemBindRequest = (LastItemBindRequestedCallback != null)?true:false,
            };
            // The event carries MAIN.renderUID, as the other bridge-bound render events in this
            // file do.
            eventManager.bridge.renderUID = MAIN.renderUID;

            scrollableView.PutRenderEvent(eventManager);
        }

        /// <summary>
        /// Search differences between previous information and updated information.
        /// then reset all items in the NList
        /// </summary>
        private void NotifiedResetDataWithoutUnbind()
        {
            FluxExLogger.InfoP($"[%d1] is called", ID);

            // A group count of zero leaves nothing to diff against, so the full reset runs
            // instead.
            int newGroupCount = ownBridge.GetGroupCount();

            if (newGroupCount == 0)
            {
                FluxExLogger.ErrorP($"[%d1] Failed to NotifiedResetData(reycle:true). newGroupCount was 0. calls NotifiedResetData instead");

                NotifiedResetData();
                return;
            }

            // - clear idlejobs
            EventManager.ClearIdleEvents(base.ID);

            // - update info field.
            RestoreListInfo(ownBridge);

            // INITIALIZE
            if (GroupItemCount == null)
                GroupItemCount = new Dictionary<int, int>();

            // remove internal data
            List<int> deletedItemIndexs = this.GroupItemCount.Keys.Except(Enumerable.Range(0, newGroupCount)).ToList();
            // Groups counted before but no longer below newGroupCount are torn down. Their items
            // are removed from last to first, so each removal keeps itemIndex below the shrinking
            // count. For example, 3 items are removed as 2, 1, 0. Then the title is unbound, the
            // divider is unbound through groupIndex - 1 (group 0 has none), and the group entry is
            // dropped.
            foreach (int groupIndex in deletedItemIndexs)
            {
                int itemCount = this.GroupItemCount[groupIndex];
                FluxExLogger.InfoP($"[%s1][%d1] [RESET] Delete GROUP(%d2) ItemCount:%d3"
                    , ID, groupIndex, itemCount, 9999999L, 9999999L, this.Name);

                for (int ii = itemCount - 1; ii >= 0; ii--)
                {
                    this.NotifiedRemoveData(groupIndex, ii, false);
                }

                //group title
                NListGroupItem removedGroup = GetGroupItem(groupIndex);
                UnbindGroupTitle(removedGroup, true);

                // group divider
                if (groupIndex != 0)
                    UnbindGroupDivider(groupIndex - 1);

                // remove
                if (MAIN.GroupItems.ContainsKey(groupIndex))
                    MAIN.GroupItems.Remove(groupIndex);

            }

            // Indexes 0..newGroupCount-1 are filtered against GroupItemCount with OptimizedExcept.
            // Each group found gets all of its bridge items inserted starting at item 0.
            var newGroupIndexes = Enumerable.Range(0, newGroupCount).OptimizedExcept(this.GroupItemCount).ToList();
            foreach (int groupIndex in newGroupIndexes)
            {
                int itemCount = ownBridge.GetItemCount(groupIndex);
                FluxExLogger.InfoP($"[%s1][%d1] [RESET] New GROUP(%d2) ItemCount:%d3"
                    , ID, groupIndex, itemCount, 9999999L, 9999999L, this.Name);

                this.NotifiedInsertData(groupIndex, 0, itemCount);
            }

            // linearIndex accumulates the new item counts of earlier groups, giving the flat
            // position of the current group's first item. For example, groups of 3 and 5 items put
            // group 2's first item at linear index 8.
            int linearIndex = 0;
            for (int groupIndex = 0; groupIndex < newGroupCount; groupIndex++)
            {
                //Check item.
                int newItemCount = ownBridge.GetItemCount(groupIndex);
                // A group missing from GroupItemCount is recorded with zero items, so the diff
                // below treats all of its items as new.
                if (!this.GroupItemCount.TryGetValue(groupIndex, out int oldItemCount))
                {
                    this.GroupItemCount[groupIndex] = 0;
                    oldItemCount = 0;
                }
                FluxExLogger.InfoP($"[%s1][%d1] [RESET] Itee Diff of Group(%d2) old:(%d3) new:(%d4)",
                    ID, groupIndex, oldItemCount, newItemCount, 9999999L, this.Name);

                // Remove Some Items From Group
                if (oldItemCount > newItemCount)
                {
                    FluxExLogger.InfoP($"[%s1][%d1] [RESET] Delete decreased items Index Range:(%d2~%d3)",
                        ID, newItemCount, oldItemCount - 1, 9999999L, 9999999L, this.Name);

                    // Shrinking removes the tail from the highest index down, which keeps lower
                    // positions stable. For example, old 7 and new 4 removes items 6, 5, 4.
                    for (int ii = oldItemCount - 1; ii >= newItemCount; ii--)
                    {
                        this.NotifiedRemoveData(groupIndex, ii, false);
                    }
                }
                else if (oldItemCount < newItemCount)
                {
                    //Insert Some Items To Group
                    int numOfIncreased = newItemCount - oldItemCount;

                    FluxExLogger.InfoP($"[%s1][%d1] [RESET] Insert increased items. NumOfIncreased:%d2",
                        ID, numOfIncreased, 9999999L, 9999999L, 9999999L, this.Name);

                    // Growth appends the extra items after the existing ones, with appear motion
                    // off. For example, old 2 and new 5 inserts 3 items starting at item 2.
                    this.NotifiedInsertData(groupIndex, oldItemCount, numOfIncreased, enableAppearMotion: false);
                }

                // Every item in the group refreshes its bound component in place through
                // UpdateComponentUID instead of being unbound. ElementAtOrDefault yields null past
                // the end of MAIN.NItems, and those positions are skipped.
                for (int ii = 0; ii < newItemCount; ii++)
                {
                    var currentItem = this.MAIN.NItems.ElementAtOrDefault(linearIndex + ii);
                    if (currentItem == null) continue;

                    FluxExLogger.InfoP($"[%s1][%d1] [RESET] Update current item UID:%d2 LI:%d3(%d4_%d5) ",
                        ID, currentItem.uid, (linearIndex + ii), groupIndex, ii, this.Name);

                    this.UpdateComponentUID(currentItem.uid);
                }

                // Titles are reset only for groups that have items and already own a title
                // component.
                if (newItemCount > 0)
                {
                    NListGroupItem selectedGroup = GetGroupItem(groupIndex);
                    if (selectedGroup.groupTitle != null)
                        ResetGroupTitle(selectedGroup);
                }

                linearIndex += newItemCount;
            }

            // Once every group is reconciled, counts are recomputed and one REFRESH_ITEMS event is
            // queued. scrollableView is flagged NeedUpdate and isDirty before rendering is
            // requested.
            UpdateItemsCount();

            var render = new RenderEvent() { requestType = RenderEvent.EType.REFRESH_ITEMS };
            render.bridge.renderUID = MAIN.renderUID;
            scrollableView.PutRenderEvent(render);

            scrollableView.NeedUpdate = true;
            scrollableView.isDirty = true;
            UpdateRendering(1000);
        }


        /// <summary>
        /// Brings a group's title in line with the bridge's title type. If the type changed, the
        /// clone title and the main title are unbound and a new title is created. If the type is
        /// the same, the existing title is updated in place. If there is no title yet, one is
        /// created.
        /// </summary>
        private void ResetGroupTitle(NListGroupItem groupItem)
        {
            int groupIndex = groupItem.groupIndex;

            string oldType = groupItem.groupTitleType;
            string newType = ownBridge.GetGroupTitleType(groupIndex);
            FluxExLogger.ErrorP($"[%d1] ResetGroupTitle groupIndex:%d2 oldType:%s1 newType:%s2",
                ID, groupIndex, 9999999L, 9999999L, 9999999L, groupItem.groupTitleType, newType);

            if (groupItem.groupTitle != null)
            {
                if (oldType != newType)
                {
                    // The old component ID is saved before unbinding, because the removal event
                    // below must name it.
                    uint compID = groupItem.groupTitle.ID;

                    FluxExLogger.ErrorP($"[%d1]  -- Destroy (%d2) and Create  groupIndex:%d3",
                        ID, compID, groupIndex);

                    UnbindCloneGroupTitle(groupItem, groupIndex, true);
                    UnbindGroupTitle(groupItem, false);

                    CreateGroupTitle(groupIndex);

                    // A null title after creation means no replacement was bound, so the renderer
                    // is told to remove the old group-name component.
                    if (groupItem.groupTitle == null)
                    {
                        FluxExLogger.ErrorP($"[%d1]  --- New GroupTitle is null. groupIndex:%d3",
                            ID, compID, groupIndex);

                        var render = new RenderEvent() { requestType = RenderEvent.EType.UPDATE_GROUPNAME };
                        render.bridge.renderUID = MAIN.renderUID;
                        render.connectComponent.componentId = compID;
                        render.indexGroup = groupIndex;
                        render.remove.removeGroup = true;
                        scrollableView.PutRenderEvent(render);
                    }

                }
                else
                {
                    FluxExLogger.ErrorP($"[%d1]  -- UPDATE groupIndex:%d2 compID:%d3",
                        ID, groupIndex, groupItem.groupTitle.ID);
                    UpdateGroupTitle(groupItem);
                }
            }
            else
            {
                FluxExLogger.ErrorP($"[%d1] New GroupTitle groupIndex:%d2"
                    , ID, groupIndex, 9999999L, 9999999L, 9999999L, groupItem.groupTitleType, newType);

                CreateGroupTitle(groupIndex);
            }
        }

        /// <summary>
        /// Removes a group's clone title, if there is one. It unbinds the clone, can tell the
        /// renderer to remove and hide it by component ID, and detaches the clone, so a later
        /// CreateGroupTitle with isClone builds a fresh copy.
        /// </summary>
        void UnbindCloneGroupTitle(NListGroupItem groupItem, int groupIndex, bool notifyRender = false)
        {
            // Returns without effect when the group, its clone, or the clone's title is missing.
            if (groupItem == null || groupItem.clone == null || groupItem.clone.groupTitle == null)
                return;

            //remove clone gorup title
            uint compID = groupItem.clone.groupTitle.ID;
            UnbindGroupTitle(groupItem.clone, false);

            if (notifyRender)
            {
                var render = new RenderEvent() { requestType = RenderEvent.EType.UPDATE_GROUPNAME };
                render.bridge.renderUID = MAIN.renderUID;
                render.connectComponent.componentId = compID;
                render.indexGroup = groupIndex;
                render.remove.removeGroup = true;
                render.flagBool = true; ; // hide\
                scrollableView.PutRenderEvent(render);
            }
            groupItem.clone = null;
        }

        // 1. Creat GroupTitle on the scrollableView
        // 2. Notify to Render to add this component on the groupTitleContainer that is placed in the renderer
        void CreateGroupTitle(int groupIndex, bool isClone = false)
        {
            string type = ownBridge.GetGroupTitleType(groupIndex);

            ComponentBase titleBase = null;
            // A recycled component of the same type is preferred; the bridge creates a new one
            // only when the recycler has none.
            bool recycled = titleTextRecycler.LocalPop(type, ref titleBase);
            if (!recycled) {
                titleBase = ownBridge.OnCreateGroupTitleComponent(type);
            }

            // A group with no items gets no title. This check runs after the component is
            // obtained, so that component is neither added nor bound.
            if (ownBridge.GetItemCount(groupIndex) == 0)
            {
                FluxExLogger.ErrorP($"[%d1] CreateGroupTitle Failed. itemCount is 0 groupIndex:%d2",
                    ID, groupIndex);
                return;
            }

            FluxExLogger.InfoP($"[%d1] CreateGroupTitle groupIndex:%d2 Recycled:%d3 compID:%d4 isClone:%d5 type:%s1",
                ID, groupIndex, Convert.ToInt32(recycled), titleBase==null?0u:titleBase.ID, Convert.ToInt32(isClone), type);

            // Only a Component result is used; any other result leaves the group's title fields
            // unchanged.
            if (titleBase as Component is Component title)
            {
                // The pivot sits on the bottom edge at the reading-start side: bottom-left for
                // LTR, bottom-right otherwise.
                title.PivotPoint = (UIDirection == UIDirection.LTR) ? PivotPoint.BottomLeft : PivotPoint.BottomRight;
                this.scrollableView.Add(title); //NOTE add to scrollableView not for RenderComponent

                ownBridge.OnBindGroupTitle(title, groupIndex);

                // LowerToBottom places the title beneath the other children of scrollableView.
                title.LowerToBottom();

                // COMPLETE_BIND_GROUP_NAME passes the renderer the component ID and unit size so
                // it can place the title; flagBool marks a clone.
                var render = new RenderEvent()
                {
                    requestType = RenderEvent.EType.COMPLETE_BIND_GROUP_NAME,
                };
                render.bridge.renderUID = MAIN.renderUID;
                render.indexGroup = groupIndex;
                render.connectComponent.componentId = (uint)title.ID;
                render.connectComponent.width = title.UnitSizeWidth;
                render.connectComponent.height = title.UnitSizeHeight;
                render.flagBool = isClone;
                scrollableView.PutRenderEvent(render);

                NListGroupItem selectedGroup = GetGroupItem(groupIndex);

                // A clone title lives on a separate NListGroupItem copied from the group on first
                // use, so the main title is never overwritten.
                if (isClone)
                {
                    if (selectedGroup.clone == null)
                    {
                        selectedGroup.clone = new NListGroupItem(selectedGroup);
                    }
                    selectedGroup.clone.groupTitle = title;
                    selectedGroup.clone.groupTitleType = type;
                }
                else
                {
                    selectedGroup.groupTitle = title;
                    selectedGroup.groupTitleType = type;
                }

                //focused
                if (!isClone && ConvertMultigroupIndex(scrollableView.CurrentFocusIndex, out int changedGroup, out _)
                    && groupIndex == changedGroup && ((needToMoveInFocus == true) || base.HasFocus()))
                {
                    // Focus styling goes only to the main title of the group holding the current
                    // focus, and only while the list has focus or needToMoveInFocus is set.
                    UpdateGroupTitleFocus(groupIndex, true);
                }
            }
        }

        /// <summary>
        /// Inserts count items starting at (groupIndex, itemIndex) in one batch. Each item gets a
        /// UID and an expected size: from ExpectedItemUnitSize, or, when that is null, the expected
        /// pixel width converted to units with height 0. UIDs and sizes travel to the renderer as
        /// arrays in a single INSERT event. Listeners then receive ItemInserted. For example, with
        /// focus at 5, inserting three items at linear 2 moves focus to 8.
        /// </summary>
        private void NotifiedInsertData(int groupIndex, int itemIndex, int count, bool preLoadingComp = false, bool enableMotion = false, bool enableAppearMotion = true)
        {
            // A zero count is only logged; the rest runs with empty arrays.
            if (count == 0)
            {
                FluxExLogger.ErrorP($"[%d1] ItemCount is zero. ", this.ID);
            }

            // update list info
            UpdateItemsCount(groupIndex, count);

            if (!ConvertLinearIndex(out int linearIndex, groupIndex, itemIndex))
            {
                FluxExLogger.ErrorP($"Exception !! Index invalid groupIndex:[%d1] , itemIndex:[%d2]",
                        groupIndex, itemIndex);
                return;
            }

            int[] uids = new int[count];
            int[] widths = new int[count];
            int[] heights = new int[count];

            for (int i = 0; i < count; i++)
            {
                NListItem newItem = new NListItem
                {
                    uid = GetUID(),
                };
                uids[i] = newItem.uid;

                // support of UnitSize
                UnitSize crntItemUnitSize = ownBridge.ExpectedItemUnitSize(groupIndex, itemIndex+i);
                if(crntItemUnitSize != null)
                {
                    widths[i] = crntItemUnitSize.Width;
                    heights[i] = crntItemUnitSize.Height;
                }
                else
                {
                    widths[i] = PixelToUnit(ownBridge.GetExpectedWidth(groupIndex, itemIndex + i));
                    heights[i] = 0;
                }

                MAIN.NItems.Insert(linearIndex + i, newItem);


                // for avoid dispear view.
                if (preLoadingComp)
                {
                    // With preLoadingComp, the view type and a component are attached now, before
                    // the renderer binds the item.
                    var viewType = ownBridge.GetItemViewType(groupIndex, itemIndex + i);
                    newItem.type = viewType;
                    newItem.comp = GetComponent(viewType);
                }
            }

            FluxExLogger.InfoP($"[%d4] is called. groupIndex[%d1] , itemIndex[%d2] , count[%d3] preLoadingComp:[%f1] enableMotion:[%f2]",
                groupIndex, itemIndex, count, this.ID, 9999999L, null, null, null, null, null, preLoadingComp ? 1 : 0, enableMotion ? 1 : 0);

            RenderEvent eventManager = new RenderEvent
            {
                requestType = RenderEvent.EType.INSERT,
                indexGroup = groupIndex,
                indexItem = itemIndex,
                linearIndex = linearIndex,
                enableMotion = enableMotion
            };
            eventManager.insert.uid = uids;
            eventManager.insert.count = count;
            eventManager.insert.width = widths;
            eventManager.insert.height = heights;
            eventManager.flagBool = enableAppearMotion;

            this.scrollableView.PutRenderEvent(eventManager);

            // Check Notify ListEvent
            ListEventArgs listEventArgs = ListEventArgs.GetReusableInstance();
            listEventArgs.EventType = ListEventType.ItemInserted;
            listEventArgs.SetParam(groupIndex, itemIndex, count);
            this.ListEvent?.Invoke(this, listEventArgs);

            // An insert at the focused position also shifts focus, so the same item stays focused.
            if (linearIndex <= scrollableView.CurrentFocusIndex)
            {
                UpdateFocus(scrollableView.CurrentFocusIndex + count);
            }

            UpdateRendering(4000);
        }

        /// <summary>
        /// True only when the group is counted and holds more items than itemIndex. For example, a
        /// count of 3 accepts 0, 1 and 2 but rejects 3.
        /// </summary>
        bool CheckToRemove(int groupIndex, int itemIndex)
        {
            // Check : group count >= input index
            if (GroupItemCount.TryGetValue(groupIndex, out int count)
               && count > itemIndex)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes one item. It validates the position against GroupItemCount, decides the next
        /// focus, unlinks the bound component's UID, and drops the item from MAIN.NItems and the
        /// counts. It then queues a REMOVE event, notifies ItemDeleted, and reapplies focus when
        /// needed.
        /// </summary>
        void NotifiedRemoveData(int groupIndex, int itemIndex, bool enableMotion = false)
        {
            if (CheckToRemove(groupIndex, itemIndex) == false)
            {
                FluxExLogger.ErrorP($"Exception !! Group Item number is not enough!! groupIndex:[%d1] , itemIndex:[%d2]",
                        groupIndex, itemIndex);
                return;
            }

            if (!ConvertLinearIndex(out int linearIndex, groupIndex, itemIndex))
            {
                FluxExLogger.ErrorP($"Exception !! Index invalid groupIndex:[%d1] , itemIndex:[%d2]",
                        groupIndex, itemIndex);
                return;
            }

            // A removal at or before the focus needs a focus reset. Focus moves back one when the
            // removed item is before it or is the last item; otherwise the focus index stays and
            // now names the following item. For example, with focus 4, removing 2 gives 3;
            // removing 4 of 10 keeps 4; removing 9 of 10 with focus 9 gives 8.
            bool resetFocus = false;
            int nextFocusIndex = scrollableView.CurrentFocusIndex;
            int currentFocusIndex = scrollableView.CurrentFocusIndex;

            FluxExLogger.InfoP($"[%d5] is called. groupIndex[%d1] , itemIndex[%d2] , LinearIndex:%d3, curFocusIndex:%d4",
                        groupIndex, itemIndex, linearIndex, nextFocusIndex, this.ID);


            // reset
            if (linearIndex <= currentFocusIndex)
            {
                // if last item, find the prior focus to move focus.
                if ((linearIndex == totalItemCount - 1) || (linearIndex < currentFocusIndex))
                    nextFocusIndex = currentFocusIndex - 1;

                resetFocus = true;

                // KillFocus
                if (currentFocusIndex == linearIndex)
                {
                    // When the focused item itself is removed, its component loses focus first and
                    // the item's needFocus is cleared.
                    var item = this.MAIN.NItems.ElementAtOrDefault(currentFocusIndex);
                    if (item?.comp?.Focused == true && item?.comp != null)
                    {
                        FluxExLogger.DebugP("[KILLFOCUS] KillFocus is called Comp ID [%d1]", item.comp.ID);
                        item.comp?.KillFocus();
                        item.needFocus = false;
                    }
                }
            }

            // groupRemoved is set when the group held one item or fewer before this removal, which
            // tells the renderer that the group disappears.
            bool groupRemoved = false;
            if (GroupItemCount.ContainsKey(groupIndex))
                groupRemoved = (GroupItemCount[groupIndex] <= 1) ? true : false;

            // The UID is read, and the component's link to it cleared, before RemoveAt, because
            // afterwards this index names a different item.
            int uid = UIDFromIndex(linearIndex);

            // remove UID info in component which need to unbind.
            UnbindComponentUID(uid, true);

            MAIN.NItems.RemoveAt(linearIndex);
            UpdateItemsCount(groupIndex, -1);

            var eventManager = new RenderEvent
            {
                requestType = RenderEvent.EType.REMOVE,
                indexGroup = groupIndex,
                indexItem = itemIndex,
                linearIndex = linearIndex,
                uid = uid,
                enableMotion = enableMotion,
            };
            eventManager.remove.removeGroup = groupRemoved;

            this.scrollableView.PutRenderEvent(eventManager);

            // Check Notify ListEvent
            ListEventArgs listEventArgs = ListEventArgs.GetReusableInstance();
            listEventArgs.EventType = ListEventType.ItemDeleted;
            listEventArgs.SetParam(groupIndex, itemIndex, 1);
            this.ListEvent?.Invoke(this, listEventArgs);

            // final step
            if (resetFocus)
            {
                // Focus is reapplied only after the list, counts and render queue reflect the
                // removal.
                UpdateFocus(nextFocusIndex, false, false, false, true);
            }

            UpdateRendering(4000);
        }
    }
}
