/*
 * Applies data-change notifications from the list bridge to this scrollable component. OnItemEvent
 * decodes each bridge event and sends it to an insert, remove, reset or update handler. Each
 * handler updates the local model (the linear itemList of ListItem, the groupTable of group
 * decorations and loadedItems) and binds or unbinds item components through ownBridge. It then
 * posts a RenderEvent to scrollableView, corrects the focused position where needed and calls
 * UpdateRendering. Group/item pairs are mapped to positions in itemList with ConvertLinearIndex,
 * or with ConvertOldLinearIndex once the bridge already reports the new counts. The file also
 * holds touch and tap handlers and a lazily built edit-mode arrow controller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Scrollable Component Base Extended for Extension Pattern
    /// </summary>
    public partial class ScrollableBase : Component, IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// Entry point for bridge item events. The meaning of e.param depends on EventType. Insert
        /// uses group, item, count and a preload flag. Remove uses group, item and count. Reset
        /// uses a recycle flag. Change uses group and item. The group events use group and count.
        /// Event types not listed in the switch are ignored.
        /// </summary>
        private void OnItemEvent(object sender, NListBridge.ItemEventArgs e)
        {
            FluxExLogger.InfoP("NPattern [%d1], EventType:%s1 - {%d2}, {%d3}, {%d4}, {%d5}", (long)ID,
                e.param[0], e.param[1], e.param[2], e.param[3], e.EventType.ToString());

            switch (e.EventType)
            {
                case NListBridge.ItemEventTypes.Insert:
                {
                    var groupIndex = e.param[0];
                    var itemIndex = e.param[1];
                    var count = e.param[2];
                    // Only the value 1 counts as true. The flag is passed along, but the item's
                    // own PreloadItemView bit decides prebinding inside InsertDatas.
                    bool preLoadingComp = e.param[3] == 1;
                    NotifiedInsertData(groupIndex, itemIndex, count, preLoadingComp, e.MotionEnabled);
                    break;
                }
                case NListBridge.ItemEventTypes.Remove:
                {
                    var groupIndex = e.param[0];
                    var itemIndex = e.param[1];
                    var count = e.param[2];
                    NotifiedRemoveData(groupIndex, itemIndex, count, e.MotionEnabled);
                    break;
                }
                case NListBridge.ItemEventTypes.Reset:
                {
                    // A recycle flag of 1 keeps the bound components and updates them in place.
                    // Any other value clears and rebuilds every item.
                    var recycleEnabled = e.param[0] == 1;
                    if (recycleEnabled)
                        NotifiedResetDataWithoutUnbind();
                    else
                    {
                        NotifiedResetData();
                    }

                    break;
                }
                case NListBridge.ItemEventTypes.Change:
                {
                    var groupIndex = e.param[0];
                    var itemIndex = e.param[1];
                    NotifiedUpdateData(groupIndex, itemIndex);
                    break;
                }
                case NListBridge.ItemEventTypes.InsertGroup:
                {
                    var groupIndex = e.param[0];
                    var count = e.param[1];
                    NotifiedInsertGroup(groupIndex, count, enableMotion: e.MotionEnabled);
                    break;
                }
                case NListBridge.ItemEventTypes.RemoveGroup:
                {
                    var groupIndex = e.param[0];
                    var count = e.param[1];
                    NotifiedRemoveGroup(groupIndex, count, e.MotionEnabled);
                    break;
                }
            }
        }

        /// <summary>
        /// Builds count new ListItems at the linear position of (groupIndex, itemIndex). It gathers
        /// each item's UID, size, bind flags and optional visibility options into parallel arrays
        /// and sends them to the renderer as one INSERT event. A count of zero or an index that
        /// cannot be converted is logged, and nothing is done.
        /// </summary>
        private void InsertDatas(int groupIndex, int itemIndex, int count, bool preLoadingComp = false,
            bool enableMotion = false)
        {
            if (count == 0)
            {
                FluxExLogger.ErrorP("NPattern [%d1] ItemCount is zero. ", ID);
                return;
            }

            bool insertGroup = false;
            // An itemIndex of -1 marks a whole group being inserted. The items start at index 0
            // and the event is tagged insertGroup so the renderer can lay out the group title.
            if (itemIndex == -1)
            {
                FluxExLogger.InfoP("Insert a Group!");
                itemIndex = 0;
                insertGroup = true;
            }

            if (!ConvertLinearIndex(groupIndex, itemIndex, out var index))
            {
                FluxExLogger.ErrorP("Exception !! Index invalid groupIndex:[%d1] , itemIndex:[%d2]", groupIndex,
                    itemIndex);
                return;
            }

            // Slot i in every array describes the item inserted at linear index + i. For example,
            // index 7 with count 3 fills itemList[7], [8] and [9].
            var uidList = new int[count];
            var widthList = new int[count];
            var heightList = new int[count];
            var unbindableList = new bool[count];
            var isCollapsedList = new bool[count];

            var renderEvent = new RenderEvent
            {
                requestType = RenderEvent.EType.INSERT,
                indexGroup = groupIndex,
                indexItem = itemIndex,
                enableMotion = enableMotion
            };

            if (UseVisibilityChange)
            {
                renderEvent.visibilityChangeOptions = new RenderEvent.VisibilityChangeOption[count];
            }

            // Items go into itemList one by one at consecutive positions. Later entries shift
            // right, so the new block stays in order.
            for (int i = 0; i < count; i++)
            {
                var item = new ListItem();
                itemList.Insert(index + i, item);
                uidList[i] = item.UID;

                item.itemFlags = ownBridge.GetItemFlagsAt(groupIndex, itemIndex + i);

                if ((item.itemFlags & NListBridge.ItemFlags.PreloadItemView) != 0)
                {
                    PreBindComponent(item, groupIndex, itemIndex + i);
                }

                // A prebound item already has a view, so its size comes from that view. Other
                // items use the size the bridge expects. A missing size is sent as 0 by 0.
                UnitSize expectedUnitSize = !item.PreBinded
                    ? ownBridge.ExpectedItemUnitSize(groupIndex, itemIndex + i)
                    : item.ItemView?.UnitSize;

                if (expectedUnitSize != null)
                {
                    widthList[i] = expectedUnitSize.Width;
                    heightList[i] = expectedUnitSize.Height;
                }
                else
                {
                    widthList[i] = 0;
                    heightList[i] = 0;
                }

                // The Unbindable bit is set when the bridge reports the item as not unbindable.
                // The value sent to the renderer is true only when that bit is clear.
                if (!ownBridge.IsItemUnbindable(groupIndex, itemIndex + i))
                    item.itemFlags |= NListBridge.ItemFlags.Unbindable;

                unbindableList[i] = (item.itemFlags & NListBridge.ItemFlags.Unbindable) == 0;
                isCollapsedList[i] = (item.itemFlags & NListBridge.ItemFlags.Collapsed) != 0;

                if (UseVisibilityChange)
                {
                    renderEvent.visibilityChangeOptions[i].ConsiderVisibleWhenFullyVisible =
                        (item.itemFlags & NListBridge.ItemFlags.ConsiderVisibleWhenFullyVisible) != 0;
                    renderEvent.visibilityChangeOptions[i].ConsiderVisibilityBasedOnAnimationCompletion =
                        (item.itemFlags & NListBridge.ItemFlags.ConsiderVisibilityBasedOnAnimationCompletion) != 0;
                    // Visible-rect offsets come from the bridge in units and are converted to
                    // pixels for the renderer.
                    ownBridge.GetItemVisibleRectUnitOffset(groupIndex, itemIndex + i, out var offsetStart,
                        out var offsetEnd);
                    renderEvent.visibilityChangeOptions[i].offsetStart = UnitToPixel(offsetStart);
                    renderEvent.visibilityChangeOptions[i].offsetEnd = UnitToPixel(offsetEnd);
                }

                FluxExLogger.InfoP("[%d1] InsertDatas is called. width=[%d2] height=[%d3], unbindables=[%d4], isCollapsed=[%d5]",
                    ID, widthList[i], heightList[i], unbindableList[i] ? 1 : 0, isCollapsedList[i] ? 1 : 0);
            }

            renderEvent.insert.count = count;
            renderEvent.insert.uid = uidList;
            renderEvent.insert.width = widthList;
            renderEvent.insert.height = heightList;
            renderEvent.insert.unbindable = unbindableList;
            renderEvent.insert.isCollapsed = isCollapsedList;
            renderEvent.insert.tabIndex = ownBridge.GetTabGroupIndex(groupIndex);
            renderEvent.insert.insertGroup = insertGroup;
            renderEvent.insert.titleHeight = ownBridge.ExpectedTitleUnitHeight(groupIndex);

            scrollableView.PostRenderEvent(renderEvent);
            UpdateRendering();
        }

        /// <summary>
        /// Inserts count empty groups at groupIndex. It shifts the existing group decorations up by
        /// count, adds the group items and adjusts the focused group so focus stays on the same
        /// content or moves into the new block.
        /// </summary>
        internal virtual void NotifiedInsertGroup(int groupIndex, int count, bool preLoadingComp = false,
            bool enableMotion = false)
        {
            if (!ConvertLinearIndex(groupIndex, 0, out var index))
            {
                FluxExLogger.ErrorP("[%d1] Exception !! Index invalid groupIndex:[%d2]", ID, groupIndex);
                return;
            }

            FluxExLogger.InfoP("[%d1] NotifiedInsertGroup is called. groupIndex[%d2] count:[%d3]", ID, groupIndex,
                count);

            // An empty groupTable leaves maxKey at 0. Then only an insertion at group 0 goes
            // through the shifting step.
            var maxKey = 0;
            if (groupTable.Count > 0)
                maxKey = groupTable.Keys.Max();

            if (maxKey >= groupIndex)
            {
                // The loop walks from the highest key down so that no entry is overwritten before
                // it has been moved. For example, with keys 0..2 and an insert of 2 at group 1,
                // key 2 moves to 4 and key 1 moves to 3. Keys 1 and 2 are then reset to fresh
                // GroupItems.
                for (int i = maxKey; i >= groupIndex; i--)
                {
                    if (groupTable.ContainsKey(i))
                    {
                        if (groupTable.ContainsKey(i + count))
                        {
                            groupTable[i + count] = groupTable[i];
                        }
                        else
                        {
                            groupTable.Add(i + count, groupTable[i]);
                        }
                    }
                }

                for (int i = groupIndex; i < groupIndex + count; i++)
                {
                    if (groupTable.ContainsKey(i))
                        groupTable[i] = new GroupItem();
                }
            }

            InsertGroupItems(groupIndex, count, preLoadingComp, enableMotion);
            UpdateGroupItemsCount();
            // A focused group at or beyond the end of the inserted range moves by count. For
            // example, with groupIndex 1, count 2 and focus on group 3, focus moves to group 5. A
            // focused group inside the range has focus placed on the first item at the insertion
            // position instead.
            if (groupIndex + count <= scrollableView.FocusedGroupIndex)
            {
                scrollableView.FocusedGroupIndex += count;
            }
            else if (groupIndex <= scrollableView.FocusedGroupIndex &&
                     groupIndex + count > scrollableView.FocusedGroupIndex)
            {
                if (ConvertMultigroupIndex(index, out var renewalGroupIndex, out var renewalItemIndex))
                {
                    UpdateFocus(renewalGroupIndex, renewalItemIndex, IsFocused);
                }
            }

            UpdateRendering();
        }

        /// <summary>
        /// Removes count groups starting at groupIndex. The bridge already reports the reduced
        /// data, so the old linear index is used to find the first removed item.
        /// </summary>
        private void NotifiedRemoveGroup(int groupIndex, int count, bool enableMotion = false)
        {
            if (!ConvertOldLinearIndex(groupIndex, 0, out var index))
            {
                FluxExLogger.ErrorP("[%d1] Exception !! Index invalid groupIndex:[%d2]", ID, groupIndex);
                return;
            }

            FluxExLogger.InfoP("[%d1] NotifiedRemoveGroup is called. groupIndex[%d2] count:[%d3]", ID, groupIndex,
                count);
            // The number of removed items is the gap between the local list and the bridge's new
            // total. For example, 20 local items against a new total of 14 unbinds and removes 6
            // items starting at index.
            var itemCount = itemList.Count - ownBridge.GetTotalCount();
            for (int j = 0; j < itemCount; j++)
            {
                var uid = UIDFromIndex(index + j);
                UnbindComponent(uid);
            }

            itemList.RemoveRange(index, itemCount);

            var groupCount = ownBridge.GetGroupCount();

            for (int j = groupIndex; j < groupIndex + count; j++)
            {
                RemoveGroupItems(j);
            }

            // This compacts groupTable by moving each entry down by count and then deleting the
            // leftover top keys. It relies on the keys being 0..Count-1. For example, with 5 keys,
            // groupIndex 1 and count 2, keys 3 and 4 move to 1 and 2, and keys 3 and 4 are
            // removed.
            int i = groupIndex;
            for (; i < groupTable.Count; i++)
            {
                if (i + count < groupTable.Count)
                {
                    groupTable[i] = groupTable[i + count];
                }
                else
                {
                    break;
                }
            }

            var tableCount = groupTable.Count;
            for (; i < tableCount; i++)
            {
                groupTable.Remove(i);
            }

            UpdateGroupItemsCount();

            var renderEvent = new RenderEvent
            {
                requestType = RenderEvent.EType.REMOVE, enableMotion = enableMotion
            };

            renderEvent.remove.groupIndex = groupIndex;
            renderEvent.remove.count = count;
            renderEvent.remove.removeGroup = true;
            scrollableView.PostRenderEvent(renderEvent);

            // Listeners receive GroupRemoved with (groupIndex, count). The two unused parameter
            // slots are set to -1.
            var e = new NList.ListEventArgs {EventType = NList.ListEventType.GroupRemoved};
            e.SetParam(groupIndex, count, -1, -1);
            listEventHandlers?.Invoke(this, e);

            // Focus is corrected only after the model and the renderer have both been updated.
            UpdateFocusAfterRemoveGroup(groupIndex, count, index);
            UpdateRendering();
        }

        /// <summary>
        /// Returns true only when all of these hold: the target item is not collapsed, a single
        /// item is affected, the view reports both a first and a last completely visible item, and
        /// the target lies between them inclusive. A -1 from either visible-item query means there
        /// is nothing fully visible, so motion is refused.
        /// </summary>
        private bool CheckSupportMotion(int groupIndex, int itemIndex, int count)
        {
            if ((ownBridge.GetItemFlagsAt(groupIndex, itemIndex) & NListBridge.ItemFlags.Collapsed) != 0)
            {
                FluxExLogger.ErrorP("The item groupIndex:[%d1] , itemIndex:[%d2] is collapsed!", groupIndex, itemIndex);
                return false;
            }

            if (count > 1)
                return false;

            scrollableView.GetFirstCompletelyVisibleItem(out var s_g_index, out var s_i_index);
            if (s_g_index == -1 || s_i_index == -1)
                return false;

            scrollableView.GetLastCompletelyVisibleItem(out var e_g_index, out var e_i_index);
            if (e_g_index == -1 || e_i_index == -1)
                return false;

            if (scrollableView.Compare(groupIndex, itemIndex, s_g_index, s_i_index) >= 0 &&
                scrollableView.Compare(groupIndex, itemIndex, e_g_index, e_i_index) <= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Releases everything bound to this list. First the title, divider and background of each
        /// group key are released, then each loaded item view. Afterwards all local collections are
        /// emptied.
        /// </summary>
        internal virtual void ClearItems(bool recycleEnabled = false)
        {
            foreach (var kvp in groupTable)
            {
                UnbindGroupTitle(kvp.Key);
                UnbindGroupDivider(kvp.Key);
                UnBindGroupBackground(kvp.Key);
            }

            groupTable.Clear();

            foreach (var item in loadedItems)
            {
                if (item == null)
                    continue;

                // A focused item view drops its focus before it is unbound.
                if (item.ItemView is Component focusable)
                {
                    if (focusable.Focused)
                        focusable.KillFocus();
                }

                // The second argument is the inverse of recycleEnabled, so recycling changes how
                // each component is released.
                UnbindComponent(item, !recycleEnabled);
            }

            loadedItems.Clear();
            itemList.Clear();
            tabItemLayers.Clear();
        }

        /// <summary>
        /// Reset path that keeps existing components. It compares per-group item counts from before
        /// the reset with the bridge's new counts. It removes or adds whole groups and surplus or
        /// missing items, then rebinds every remaining item through NotifiedUpdateData.
        /// </summary>
        private void NotifiedResetDataWithoutUnbind()
        {
            FluxExLogger.InfoP("[%d1] is called", ID);

            // The old counts are copied because the later calls to UpdateGroupItemsCount and group
            // insertion can change groupItemCount while the comparison is still running.
            var oldGroupItemCount = new Dictionary<int, int>();
            foreach (var kvp in groupItemCount)
            {
                FluxExLogger.InfoP("[%d1] : [%d2]", kvp.Key, kvp.Value);
                oldGroupItemCount.Add(kvp.Key, kvp.Value);
            }

            var newGroupCount = ownBridge.GetGroupCount();
            // When the bridge reports no groups, this falls back to the full reset, which clears
            // everything.
            if (newGroupCount == 0)
            {
                FluxExLogger.ErrorP(
                    "[%d1] Failed to NotifiedResetData(reycle:true). newGroupCount was 0. calls NotifiedResetData instead",
                    ID);
                NotifiedResetData();
                return;
            }

            EventManager.ClearIdleEvents(ID);
            scrollableView.PushBackEnabled = ownBridge.ListInfo.PushBackEnabled;
            scrollableView.UseLocalRecycler = ownBridge.ListInfo.UseLocalRecycler;

            // If the Group count is changed, remove the item and title.
            if (newGroupCount < oldGroupItemCount.Count)
            {
                // Groups are removed from the last one down, so the old linear indexes of the
                // groups still waiting to be removed stay valid while itemList shrinks.
                for (int group = oldGroupItemCount.Count - 1; group >= newGroupCount; group--)
                {
                    if (ConvertOldLinearIndex(group, 0, out var index))
                    {
                        var removeCount = oldGroupItemCount[group];
                        for (int j = 0; j < oldGroupItemCount[group]; j++)
                        {
                            var uid = UIDFromIndex(index + j);
                            UnbindComponent(uid, true);
                        }

                        if (itemList.Count >= index + removeCount)
                        {
                            itemList.RemoveRange(index, removeCount);
                        }
                    }

                    UnbindGroupTitle(group);
                    UnBindGroupBackground(group);
                    // Group 0 has no preceding group, so only later groups release the divider
                    // stored under the previous group's key.
                    if (group != 0)
                        UnbindGroupDivider(group - 1);

                    if (groupTable.ContainsKey(group))
                        groupTable.Remove(group);
                }

                var renderEvent = new RenderEvent
                {
                    requestType = RenderEvent.EType.REMOVE, enableMotion = false
                };

                // One REMOVE event covers every dropped trailing group. For example, going from 5
                // groups to 3 removes groups 3 and 4 with count 2.
                renderEvent.remove.groupIndex = newGroupCount;
                renderEvent.remove.count = oldGroupItemCount.Count - newGroupCount;
                renderEvent.remove.removeGroup = true;
                scrollableView.PostRenderEvent(renderEvent);
            }
            // If the Group count is changed, create the inserting items
            else if (newGroupCount > oldGroupItemCount.Count)
            {
                for (int group = oldGroupItemCount.Count; group < newGroupCount; group++)
                {
                    var itemCount = ownBridge.GetItemCount(group);
                    FluxExLogger.InfoP("[%s1][%d1] [RESET] New GROUP(%d2) ItemCount:%d3", ID, group, itemCount,
                        9999999L, 9999999L, Name);

                    // Each new trailing group is inserted one at a time at its own index. Its
                    // items are added by the per-group pass below, because its old count is
                    // treated as 0.
                    InsertGroupWithOldIndex(group, 1, false);
                }
            }

            var removedItemCount = 0;
            for (int group = 0; group < newGroupCount; group++)
            {
                var itemCount = ownBridge.GetItemCount(group);
                if (!oldGroupItemCount.TryGetValue(group, out var oldItemCount))
                {
                    oldGroupItemCount[group] = 0;
                    oldItemCount = 0;
                }

                FluxExLogger.InfoP("[%s1][%d1] [RESET] Item Diff of Group(%d2) old:(%d3) new:(%d4)", ID,
                    group, oldItemCount, itemCount, 9999999L, Name);

                // If Item Count was decreased, deletes insufficient items
                if (oldItemCount > itemCount)
                {
                    FluxExLogger.InfoP("[%s1][%d1] [RESET] Delete decreased items Index Range:(%d2~%d3)", ID,
                        itemCount,
                        oldItemCount - 1, 9999999L, 9999999L, Name);

                    // Surplus items are removed from the end of the group backward. Each old
                    // linear index is shifted by the net removals of earlier groups only, because
                    // removedItemCount is updated after this group.
                    for (int itemIndex = oldItemCount - 1; itemIndex >= itemCount; itemIndex--)
                    {
                        if (ConvertOldLinearIndex(group, itemIndex, out var index))
                        {
                            var uid = UIDFromIndex(index - removedItemCount);
                            UnbindComponent(uid, true);
                            itemList.RemoveAt(index - removedItemCount);
                        }
                    }

                    var renderEvent = new RenderEvent
                    {
                        requestType = RenderEvent.EType.REMOVE, indexGroup = group, indexItem = itemCount,
                        enableMotion = false
                    };

                    renderEvent.remove.count = oldItemCount - itemCount;
                    scrollableView.PostRenderEvent(renderEvent);
                }
                // If Item Count was increased, inserts the items at the end
                else if (oldItemCount < itemCount)
                {
                    var addCount = itemCount - oldItemCount;
                    FluxExLogger.InfoP("[%s1][%d1] [RESET] Insert increased items. NumOfIncreased:%d2", ID,
                        addCount, 9999999L, 9999999L, 9999999L, Name);
                    InsertDatas(group, oldItemCount, addCount);
                }
                // Old linear indexes of later groups shift by this group's net change.
                removedItemCount += oldItemCount - itemCount;

                // Every item that still exists is refreshed. NotifiedUpdateData rebinds an item
                // only when its view type changed, and returns early for items with no view.
                for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
                {
                    NotifiedUpdateData(group, itemIndex);
                }

                if (itemCount > 0)
                {
                    ResetGroupTitle(group);
                }
            }

            UpdateGroupItemsCount();
            // With focus held, focus moves to (0,0), or to the next focusable item when (0,0)
            // cannot take focus. Without focus, only the stored focus position is reset and the
            // view scrolls back to the start.
            if (HasFocus())
            {
                if (!IsItemFocusable(0, 0))
                {
                    FindNextFocusableItemIndex(0, 0, GetNextKeyName(), out var groupIndex, out var itemIndex);
                    UpdateFocus(groupIndex, itemIndex, false);
                }
                else
                {
                    UpdateFocus(0, 0, false);
                }
            }
            else
            {
                scrollableView.FocusedGroupIndex = 0;
                scrollableView.FocusedItemIndex = 0;
                scrollableView.ScrollTo(0);
            }

            var updateParam = new RenderEvent() {requestType = RenderEvent.EType.REFRESH_ITEMS};
            scrollableView.needUpdateComponentSize = true;
            scrollableView.PostRenderEvent(updateParam);

            UpdateRendering();
        }

        /// <summary>
        /// Full reset. It drops all idle events, bound items and recycler entries tied to this
        /// bridge, then starts a fresh render generation and rebuilds the items from the bridge.
        /// </summary>
        private void NotifiedResetData()
        {
            FluxExLogger.InfoP("[%d1] NotifiedResetData is called", ID);
            EventManager.ClearIdleEvents(ID);
            ClearItems();
            localRecycler.LocalBridgeClear(ownBridge);
            titleTextRecycler.LocalBridgeClear(ownBridge);
            // renderUID is incremented before it is placed in the RESET_ITEMS event, so each reset
            // sends the renderer a new value.
            renderUID++;

            var resetEvent = new RenderEvent
            {
                requestType = RenderEvent.EType.RESET_ITEMS,
                needCheckLastVisibleItemBindRequest = lastItemBindRequestedCallback != null,
            };

            resetEvent.bridge.renderUID = renderUID;
            scrollableView.PostRenderEvent(resetEvent);

            InitializeItems();

            UpdateFocusAfterReset();

            UpdateRendering(100);
        }

        /// <summary>
        /// Refreshes the bound view of one item. Items that are out of range or not bound are
        /// skipped.
        /// </summary>
        private void NotifiedUpdateData(int groupIndex, int itemIndex)
        {
            if (!ConvertLinearIndex(groupIndex, itemIndex, out var index))
            {
                FluxExLogger.ErrorP("Exception !! Index invalid groupIndex:[%d1] , itemIndex:[%d2]", groupIndex,
                    itemIndex);
                return;
            }

            FluxExLogger.InfoP("[DATA TEST] NotifiedUpdateData is called. groupIndex[%d1] , itemIndex[%d2] , LinearIndex:%d3",
                groupIndex, itemIndex, index);

            var item = itemList.ElementAtOrDefault(index);
            if (item == null || item.ItemView == null)
                return;

            var nextItemViewType = ownBridge.GetItemViewType(groupIndex, itemIndex);
            var prevItemViewType = item.ViewType;

            FluxExLogger.InfoP(
                "[%d1] NotifiedUpdateData is called. groupIndex[%d2] , itemIndex[%d3] , currentType[%s1] , nextupdateType[%s2] , item.ItemView=[%d4]+[%s3]",
                (long)ID, groupIndex, itemIndex, item.ItemView.ID, 9999999L, prevItemViewType, nextItemViewType,
                item.ItemView.Name);
            
            // When the view type is unchanged, the existing view is updated in place. If that
            // update fails, the same view is unbound and bound again for this position.
            if (nextItemViewType == prevItemViewType)
            {
                // same type, just update
                if (!ownBridge.OnUpdateItemComponent(item.ItemView, groupIndex, itemIndex))
                {
                    // 예외(update 실패)
                    ownBridge.OnUnBindComponent(nextItemViewType, item.ItemView);
                    ownBridge.OnBindItemComponent(item.ItemView, groupIndex, itemIndex);
                }
            }
            else
            {
                // different type, unbind-bind
                var savedWidth = (int)item.ItemView.SizeWidth;
                var savedHeight = (int)item.ItemView.SizeHeight;
                var divider = item.ItemDivider;
                item.ItemDivider = null;
                UnbindComponent(item);
                item.ItemDivider = divider;
                BindComponent(item.UID, savedWidth, savedHeight);
            }

            UpdateRendering(1000);
        }

        private int GetItemCount(int groupIndex)
        {
            // Without a bridge every group reports 0 items.
            return ownBridge == null ? 0 : ownBridge.GetItemCount(groupIndex);
        }

        /// <summary>
        /// Created on first access from the current EditArrowOrientation and UIDirection. Mirroring
        /// is enabled for any orientation other than HorizontalAndVertical.
        /// </summary>
        internal EditModeArrowController EditModeArrowController
        {
            get
            {
                if (editModeArrowController == null)
                {
                    var mirror = EditArrowOrientation != EditModeArrowController.Orientation.HorizontalAndVertical
                        .ToString();
                    editModeArrowController = new EditModeArrowController(EditArrowOrientation, mirror);
                    editModeArrowController.UIDirection = UIDirection;
                }

                return editModeArrowController;
            }
        }

        internal virtual bool IsFocused => scrollableView.isFocused;

        /// <summary>
        /// Get Pangesture Direction
        /// </summary>
        internal virtual Radian PangestureDirection => PanGestureDetector.DirectionHorizontal;

        /// <summary>
        /// Defaults to horizontal arrows. Subclasses can override this, which changes the
        /// controller only if it has not yet been created.
        /// </summary>
        internal virtual string EditArrowOrientation =>
            EditModeArrowController.Orientation.Horizontal.ToString();

        internal override void UIDirectionChanged(object sender, FluxView.DirectionChangedEventArgs e)
        {
            ApplyUIDirection();
        }

        /// <summary>
        /// Touch event on an item
        /// </summary>
        internal virtual bool OnTouched(Component component, View.TouchEventArgs e)
        {
            // Touches that do not use the primary mouse button are ignored. Every path returns
            // true.
            if (component == null || e.Touch.GetMouseButton(0) != MouseButton.Primary)
                return true;

            var state = e.Touch.GetState(0);
            // Touched is set on Down and cleared on Up. Other point states leave it unchanged.
            if (state == PointStateType.Down)
            {
                component.Touched = true;
            }
            else if (state == PointStateType.Up)
            {
                component.Touched = false;
            }

            return true;
        }

        /// <summary>
        /// TapGesture detected
        /// </summary>
        internal virtual void OnTapped(Component component, TapGestureDetector.DetectedEventArgs e)
        {
            // A tap on an item is handled as the "Execute" gesture for that component.
            OnGestureDetector(component, "Execute");
        }
    }
}
