/*
 * Keeps the flat, linear item list of a grouped scrollable list in step with its bridge and its
 * renderer. Per-item records (ListItem) live in itemList, which is addressed by linear indices
 * converted from group/item pairs. Per-group visuals (GroupItem) live in groupTable, keyed by
 * group index. Renderer move events reorder itemList and notify ownBridge, and insertions create
 * records and post one INSERT render event per batch. Focus helpers skip collapsed or
 * non-focusable items, and groupItemCount caches item counts per group. For graphic zoom, the
 * focused item's geometry is written either at once or from a one-shot timer.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application;
using Tizen.TV.UIFW.UIConfig;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class ScrollableBase : Component, IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// Per-item record held in itemList; each instance takes the next value of a static counter
        /// as its UID, so the first ListItem created gets 100001.
        /// </summary>
        internal class ListItem
        {
            public ListItem()
            {
                UID = GetUID();
            }

            private static int g_uid = 100000;
            private static int GetUID()
            {
                g_uid += 1;
                return g_uid;
            }

            /// <summary>
            /// InsertDatasWithOldIndex sends this value in the INSERT event's uid array, which ties
            /// the renderer's entry to this record.
            /// </summary>
            public int UID { private set; get; }
            public ComponentBase ItemView;
            public Divider ItemDivider;
            public string ViewType;
            /// <summary>
            /// When true, InsertDatasWithOldIndex takes the item's size from ItemView.UnitSize
            /// instead of asking the bridge for the expected size.
            /// </summary>
            public bool PreBinded = false;
            public int TabIndex = -1;
            /// <summary>
            /// Copied from the bridge when the item is inserted; the Unbindable bit may then be
            /// added locally (see InsertDatasWithOldIndex).
            /// </summary>
            public NListBridge.ItemFlags itemFlags = NListBridge.ItemFlags.None;
        }

        /// <summary>
        /// Visual parts of one group, stored in groupTable under the group index;
        /// InsertGroupWithOldIndex shifts these entries when groups are inserted.
        /// </summary>
        internal class GroupItem
        {
            public Component GroupTitle;
            public Divider GroupDivider;
            public Component GroupBackground;
        }

        /// <summary>
        /// The arguments of the <see cref="ScrollableBase.FocusedItemPositionChanged"> event.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public struct FocusedItemPositionChangedEventArgs
        {
            /// <summary>
            ///   Focused group index
            /// </summary>
            public int GroupIndex;

            /// <summary>
            ///   Focused item index
            /// </summary>
            public int ItemIndex;

            /// <summary>
            ///   unit item size height
            /// </summary>
            public int UnitSizeHeight;

            /// <summary>
            ///   pixel item size height
            /// </summary>
            public int PixelSizeHeight;

            /// <summary>
            ///   unit item capture point-y
            /// </summary>
            public int UnitScreenPositionY;

            /// <summary>
            ///   pixel item capture point-y
            /// </summary>
            public int PixelScreenPositionY;
        }

        /// <summary>
        /// Item Displaying Event ArgumentsType.
        /// </summary>
        /// <param name="incomingItemIndex">Newly displayed item index.</param>
        /// <param name="outgoingItemIndex">Item indexs that disappear from the display.</param>
        /// <since_tizen> 6 </since_tizen>
        public delegate void ItemVisiblityChangedEventHandler(object sender, IList<(int groupIdex, int itemIndex)> incomingItemIndex, IList<(int groupIdex, int itemIndex)> outgoingItemIndex);

        /// <summary>
        /// Applies a move reported by the renderer to itemList: the event's group-relative from/to
        /// indices are converted to linear positions, the records are swapped or moved, and
        /// ownBridge is then told using the original group-relative indices.
        /// </summary>
        private void ProcessMoveFromRenderEvent(MainEvent ev)
        {
            // -1 on either side marks no valid position, and from == to is a no-op, so nothing is
            // touched in those cases.
            if (ev.move.from == -1 || ev.move.to == -1
                 || ev.move.from == ev.move.to)
                return;

            // Runs with the group-relative target index before any validation, so it runs even
            // when the conversions below fail.
            EditModeArrowController.UpdateVisiblity(ev.move.to);

            int index_from;
            //source (need to move)
            if (!ConvertLinearIndex(ev.groupIndex, ev.move.from, out index_from))
            {
                FluxExLogger.ErrorP("Exception !! Index invalid groupIndex:[%d1] , fromItemIndex:[%d2]"
                    , ev.groupIndex, ev.move.from);
                return;
            }

            //dest (dest location)
            int index_to;
            if (!ConvertLinearIndex(ev.groupIndex, ev.move.to, out index_to))
            {
                FluxExLogger.ErrorP("Exception !! Index invalid groupIndex:[%d1] , toItemIndex:[%d2]"
                    , ev.groupIndex, ev.move.to);
                return;
            }

            // Swap mode exchanges entries in both itemList and savedItems, so both lists stay
            // aligned position by position.
            if (ev.move.isSwapMode)
            {
                ListItem list_item = itemList[index_from];
                itemList[index_from] = itemList[index_to];
                itemList[index_to] = list_item;

                int item_index = savedItems[index_from];
                savedItems[index_from] = savedItems[index_to];
                savedItems[index_to] = item_index;

                ownBridge.OnItemSwapped(ev.groupIndex, ev.move.from, ev.move.to);
            }
            else
            {
                // Removing first shifts later entries down by one, so inserting at index_to leaves
                // the item exactly at index_to: [A,B,C,D] with from 1 and to 3 gives [A,C,D] and
                // then [A,C,D,B]. savedItems is not reordered on this path.
                ListItem list_item = itemList[index_from];
                itemList.Remove(list_item);
                itemList.Insert(index_to, list_item);
                // The bridge is given the group-relative indices from the event, as in the swap
                // branch.
                ownBridge.OnItemMoved(ev.groupIndex, ev.move.from, ev.move.to);
            }

            // Takes the linear index, unlike the group-relative call at the start of the method.
            UpdateEditArrowVisibility(index_to);
        }

        /// <summary>
        /// Get the item index of focused ItemView
        /// </summary>
        /// <param name="componentID">ID of a component</param>
        /// <returns>item index</returns>
        internal int IndexFromComponentID(uint componentID)
        {
            // Returns -1 when no record matches; records whose ItemView has not been created yet
            // are skipped.
            return itemList.FindIndex(0, item =>
            {
                var cur_item = item.ItemView;
                return cur_item != null && cur_item.ID == componentID;
            });
        }

        /// <summary>
        /// Chooses the starting focus: (0,0) if it is focusable; otherwise the first focusable item
        /// found by stepping from (0,0) in the direction named by GetNextKeyName.
        /// </summary>
        private void InitializeFocusableItemIndex()
        {
            /* check the fist item focusable. */
            if (!IsItemFocusable(0, 0))
            {
                bool found_focusable;
                int new_group_focus_index;
                int new_item_focus_index;

                found_focusable = FindNextFocusableItemIndex(0, 0, GetNextKeyName(),
                    out new_group_focus_index, out new_item_focus_index);

                // With no focusable item anywhere, focus still falls back to (0,0).
                if (!found_focusable)
                {
                    scrollableView.FocusedGroupIndex = 0;
                    scrollableView.FocusedItemIndex = 0;
                }
                else
                {
                    scrollableView.FocusedGroupIndex = new_group_focus_index;
                    scrollableView.FocusedItemIndex = new_item_focus_index;
                }
            }
            else
            {
                scrollableView.FocusedGroupIndex = 0;
                scrollableView.FocusedItemIndex = 0;
            }
        }

        /// <summary>
        /// Steps one neighbour at a time in the key direction and recurses past each non-focusable
        /// item, so recursion depth grows with the run of consecutive non-focusable items. Returns
        /// false as soon as FindItemIndexByDirection reports no neighbour; the out values are then
        /// whatever that call produced.
        /// </summary>
        private bool FindNextFocusableItemIndex(int currentGroupIndex, int currentItemIndex, string keyPressName,
            out int nextGroupIndex, out int nextItemIndex)
        {
            bool found = FindItemIndexByDirection(currentGroupIndex, currentItemIndex, keyPressName, out nextGroupIndex, out nextItemIndex);
            if (!found)
                return false;

            if (!IsItemFocusable(nextGroupIndex, nextItemIndex))
                return FindNextFocusableItemIndex(nextGroupIndex, nextItemIndex, keyPressName,
                    out nextGroupIndex, out nextItemIndex);

            return true;
        }

        /// <summary>
        /// Hides or shows the item's view to match its collapsed state, pausing or resuming frame
        /// updates when the view is an NList. This only happens when NeedCheckCollapseState allows
        /// it and the record exists.
        /// </summary>
        private void OnItemViewCollapsedStateChanged(int groupIndex, int itemIndex, bool isCollapsed)
        {
            ListItem data = GetItem(groupIndex, itemIndex);

            // Verify target axis component type
            if (data == null || !NeedCheckCollapseState())
            {
                return;
            }

            if (data.ItemView != null)
            {
                if (isCollapsed)
                {
                    data.ItemView.Hide();
                    (data.ItemView as NList)?.PauseFrameUpdate();
                }
                else
                {
                    data.ItemView.Show();
                    (data.ItemView as NList)?.ResumeFrameUpdate();
                }
            }
        }

        /// <summary>
        /// A collapsed item is never focusable, whatever the bridge says; with no bridge, nothing
        /// is focusable.
        /// </summary>
        internal bool IsItemFocusable(int groupIndex, int itemIndex)
        {
            if (ownBridge == null)
            {
                return false;
            }

            bool isCollapsed = (ownBridge.GetItemFlagsAt(groupIndex, itemIndex) & NListBridge.ItemFlags.Collapsed) != 0;
            if (isCollapsed)
            {
                return false;
            }

            return ownBridge.IsItemFocusable(groupIndex, itemIndex);
        }

        /// <summary>
        /// Adjusts one group's cached count by diff and returns whether it changed. An unknown
        /// group is added only for a positive diff (an unknown group with diff 2 becomes 2). A
        /// known count is changed only if it would not go negative (3 with diff -4 is rejected and
        /// stays 3).
        /// </summary>
        private bool UpdateGroupItemsCount(int groupIndex, int diff)
        {
            bool ret = false;

            if (groupItemCount == null)
                groupItemCount = new Dictionary<int, int>();

            if (!groupItemCount.TryGetValue(groupIndex, out int current))
            {
                if (diff > 0)
                {
                    groupItemCount[groupIndex] = diff;
                    ret = true;
                }
            }
            else
            {
                if (current + diff >= 0)
                {
                    groupItemCount[groupIndex] += diff;
                    ret = true;
                }
            }

            // current holds the count before the change, or 0 for a group that was unknown.
            FluxExLogger.InfoP("[%d1] groupIndex:%d2, diff:%d3, count:{%d4}", ID, groupIndex, diff, current);
            return ret;
        }

        /// <summary>
        /// To calcuate the number of the all items in the all groups.
        /// </summary>
        /// <returns>the total count of item.</returns>
        internal int UpdateGroupItemsCount()
        {
            if (ownBridge == null)
            {
                return 0;
            }

            int total = 0;
            int count = ownBridge.GetGroupCount();
            if (groupItemCount == null)
                groupItemCount = new Dictionary<int, int>();

            // When the number of groups changed, the cache is cleared so entries for groups past
            // the new count don't survive; otherwise the loop overwrites keys 0..count-1.
            if (groupItemCount.Count != count)
                groupItemCount.Clear();

            for (int i = 0; i < count; i++)
            {
                int itemCount = ownBridge.GetItemCount(i);
                groupItemCount[i] = itemCount;
                FluxExLogger.InfoP("UpdateItemCount group[%d1] = %d2", i, groupItemCount[i]);
                total += itemCount;
            }

            return total;
        }

        /// <summary>
        /// Rebinds an existing group title, using a width taken from the view and a height taken
        /// from the bridge in units and converted to pixels.
        /// </summary>
        private void ResetGroupTitle(int groupIndex)
        {
            if (!groupTable.ContainsKey(groupIndex))
            {
                FluxExLogger.ErrorP("[%d1] ResetGroupTitle groupIndex:%d2", ID, groupIndex);
                return;
            }

            var groupItem = groupTable[groupIndex];
            if (groupItem == null || groupItem.GroupTitle == null)
            {
                FluxExLogger.ErrorP("groupTitleComp is null!");
                return;
            }

            int groupTitleWidth = scrollableView.GetGroupTitleWidthInternal(groupIndex);
            int groupTitleHeight = ownBridge.ExpectedTitleUnitHeight(0);

            BindGroupTitle(groupIndex, groupTitleWidth, UnitToPixel(groupTitleHeight));
        }


        /*
         * Insert group with old index (mayn't critical region at add-on execution)
         * Note : It is supposed to be called in UI-FW main thread.
         */
        private void InsertGroupWithOldIndex(int groupIndex, int count, bool preLoadingComp = false, bool enableMotion = false)
        {
            // Only validates that groupIndex maps to a linear position; index_group itself is not
            // used afterwards.
            if (!ConvertOldLinearIndex(groupIndex, 0, out int index_group))
            {
                FluxExLogger.ErrorP("[%d1] Exception !! Index invalid groupIndex:[%d2]", ID, groupIndex);
                return;
            }

            FluxExLogger.InfoP("[%d1] NotifiedInsertGroup is called. groupIndex[%d2] count:[%d3]", ID, groupIndex, count);

            int lastGroupCount = 0;
            if (groupTable.Count > 0)
            {
                // Despite its name, this holds the highest group key, not a count.
                lastGroupCount = groupTable.Keys.Max();
            }

            if (lastGroupCount >= groupIndex)
            {
                // Copies entries from the highest key downward so each entry is moved before its
                // slot is overwritten. For keys {0,1,2} with groupIndex 1 and count 2: 2→4, 1→3,
                // then slots 1 and 2 get new GroupItems, leaving old0, new, new, old1, old2.
                for (int i = lastGroupCount; i >= groupIndex; i--)
                {
                    if (groupTable.ContainsKey(i))
                    {
                        if (groupTable.ContainsKey(i + count))
                            groupTable[i + count] = groupTable[i];
                        else
                            groupTable.Add(i + count, groupTable[i]);
                    }
                }

                // Only slots that already exist are reset; keys absent from the table stay absent.
                for (int i = groupIndex; i < groupIndex + count; i++)
                {
                    if (groupTable.ContainsKey(i))
                        groupTable[i] = new GroupItem();
                }
            }

            // Inserts each new group's items as a whole-group insert (itemIndex -1). A group whose
            // bridge count is 0 is rejected by the zero-count check in InsertDatasWithOldIndex.
            for (int i = 0; i < count; i++)
            {
                int initItemcount = ownBridge.GetItemCount(groupIndex + i);
                InsertDatasWithOldIndex(groupIndex + i, -1, initItemcount, preLoadingComp, enableMotion);
            }
            UpdateRendering(1000);
        }

        /*
         * Insert data with old index (mayn't critical region at add-on execution)
         * Note : It is supposed to be called in UI-FW main thread.
         */
        private void InsertDatasWithOldIndex(int groupIndex, int itemIndex, int count, bool preLoadingComp = false, bool enableMotion = false)
        {
            if (count == 0)
            {
                FluxExLogger.ErrorP("NPattern [%d1] ItemCount is zero. ", ID);
                return;
            }
            bool isInsertGroup = false;

            // -1 means a whole group is being inserted: items start at 0 and the event is marked
            // insertGroup.
            if (itemIndex == -1)            //*****IndexControl***** Note: Bridge & uifw delegate says "-1".
            {
                FluxExLogger.InfoP("Insert a Group!");
                itemIndex = 0;
                isInsertGroup = true;
            }

            if (!ConvertOldLinearIndex(groupIndex, itemIndex, out int index))
            {
                FluxExLogger.ErrorP("Exception !! Index invalid groupIndex:[%d1] , itemIndex:[%d2]", groupIndex, itemIndex);
                return;
            }

            int[] UIDs = new int[count];
            int[] width = new int[count];
            int[] height = new int[count];
            bool[] unbindables = new bool[count];
            bool[] isCollapsed = new bool[count];

            RenderEvent ev = new RenderEvent();
            ev.requestType = RenderEvent.EType.INSERT;
            ev.indexGroup = groupIndex;
            ev.indexItem = itemIndex;
            ev.enableMotion = enableMotion;
            for (int i = 0; i < count; i++)
            {
                ListItem item = new ListItem();
                itemList.Insert(index + i, item);
                UIDs[i] = item.UID;
                item.itemFlags = ownBridge.GetItemFlagsAt(groupIndex, itemIndex + i);

                bool isPreLoadItemView = (item.itemFlags & NListBridge.ItemFlags.PreloadItemView) != 0;
                if (isPreLoadItemView)
                {
                    PreBindComponent(item, groupIndex, itemIndex + i);
                }

                // Uses the bridge's expected unit size unless the item was pre-bound, in which
                // case the view's UnitSize is used; a pre-bound item with no ItemView yields a
                // null size and is sent as 0×0.
                var size = item.PreBinded == false ? ownBridge.ExpectedItemUnitSize(groupIndex, itemIndex + i) : item.ItemView?.UnitSize;
                if (size != null)
                {
                    width[i] = size.Width;
                    height[i] = size.Height;
                }
                else
                {
                    width[i] = 0;
                    height[i] = 0;
                }

                // The Unbindable flag is set when the bridge says the item is not unbindable, and
                // unbindables[i] is true only when that flag is clear. The bridge answer true
                // therefore gives true, and false gives false. A flag already set by
                // GetItemFlagsAt also gives false.
                if (!ownBridge.IsItemUnbindable(groupIndex, itemIndex + i))
                {
                    item.itemFlags |= NListBridge.ItemFlags.Unbindable;
                }
                unbindables[i] = (item.itemFlags & NListBridge.ItemFlags.Unbindable) == 0;
                isCollapsed[i] = (item.itemFlags & NListBridge.ItemFlags.Collapsed) != 0;

                FluxExLogger.InfoP("[%d1] InsertDatas is called. width=[%d2] height=[%d3], unbindables=[%d4], isCollapsed=[%d5]",
                                    ID, width[i], height[i], unbindables[i] ? 1 : 0, isCollapsed[i] ? 1 : 0);
            }

            ev.insert.count = count;
            ev.insert.uid = UIDs;
            ev.insert.width = width;
            ev.insert.height = height;
            ev.insert.unbindable = unbindables;
            ev.insert.isCollapsed = isCollapsed;
            // One tab group index per group is shared by all items in this event.
            ev.insert.tabIndex = ownBridge.GetTabGroupIndex(groupIndex);
            ev.insert.insertGroup = isInsertGroup;

            scrollableView.PostRenderEvent(ev);
            UpdateRendering(1000);
        }


        /// <summary>
        /// Implements of IGraphicZoomGeometryUpdater
        /// </summary>
        bool IGraphicZoomGeometryUpdater.WriteGeometryInfo()
        {
            // Returns false only when graphic zoom is disabled; every other path returns true,
            // even if nothing is written yet.
            if (!GraphicZoomManager.IsGraphicZoomEnabled)
            {
                return false;
            }

            // The first call after focus-in goes through the delayed path of
            // UpdateGraphicZoomGeometryInfo, which does nothing without focus or a valid focused
            // index. Later calls start the timer directly, creating it if needed.
            if (isFirstFocusIn)
            {
                isFirstFocusIn = false;
                UpdateGraphicZoomGeometryInfo(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, true);
                return true;
            }

            if (graphicZoomUpdateTimer == null)
            {
                CreateGraphicZoomUpdateTimer();
            }
            graphicZoomUpdateTimer.Start();
            return true;
        }

        /// <summary>
        /// Update graphic zoom geometry information
        /// </summary>
        /// <param name="focusedGroupIndex"> Group index of focused item</param>
        /// <param name="focusedItemIndex"> Item index of focused item</param>
        /// <param name="delayedInvoke"> Delay the updating of geometry data</param>
        internal void UpdateGraphicZoomGeometryInfo(int focusedGroupIndex, int focusedItemIndex, bool delayedInvoke = false)
        {
            if (!GraphicZoomManager.IsGraphicZoomEnabled)
                return;

            if (!HasFocus() || !IsValidItemIndex(focusedGroupIndex, focusedItemIndex))
                return;

            if (delayedInvoke)
            {
                CreateGraphicZoomUpdateTimer();
                graphicZoomUpdateTimer.Start();
            }
            else
                WriteGeometryInfoInternal(focusedGroupIndex, focusedItemIndex);
        }

        /// <summary>
        /// Create timer for update graphic zoom geometry updating.
        /// </summary>
        private void CreateGraphicZoomUpdateTimer()
        {
            // The null check makes repeated calls create only one timer and subscribe
            // OnGraphicZoomTimerTick only once.
            if (graphicZoomUpdateTimer == null)
            {
                graphicZoomUpdateTimer = new Timer(geometryUpdateTimterIntervalMS);
                graphicZoomUpdateTimer.Tick += OnGraphicZoomTimerTick;
            }
        }

        /// <summary>
        /// Destroy timer for update graphic zoom geometry updating.
        /// </summary>
        private void DestroyGraphicZoomUpdateTimer()
        {
            if (graphicZoomUpdateTimer != null)
            {
                // Unsubscribes before the timer is handed to DestroyUtility, so no tick reaches
                // this handler afterwards.
                graphicZoomUpdateTimer.Tick -= OnGraphicZoomTimerTick;
                DestroyUtility.DestroyTimer(ref graphicZoomUpdateTimer);
            }
        }

        /// <summary>
        /// Callback function for graphic zoom update timer.
        /// </summary>
        private bool OnGraphicZoomTimerTick(object source, Timer.TickEventArgs e)
        {
            // Returning false from a NUI Timer tick stops the timer, so each Start yields at most
            // one write, and none if focus was lost in the meantime.
            if (!HasFocus())
                return false;

            UpdateGraphicZoomGeometryInfo(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, false);

            return false;
        }

        /// <summary>
        /// Write focused item geometry to geometry data queue.
        /// </summary>
        /// <param name="groupIndex"> Group index of focused item</param>
        /// <param name="itemIndex"> Item index of focused item</param>
        private void WriteGeometryInfoInternal(int groupIndex, int itemIndex)
        {
            int width;
            int height;
            // Size priority: pixel size of the loaded view, then the bridge's expected unit size
            // converted to pixels, then GetExpectedWidth used as-is for both sides.
            ComponentBase item = GetLoadedItemView(groupIndex, itemIndex);

            // Use pre set of item width and height
            if (item == null)
            {
                var itemSize = ownBridge.ExpectedItemUnitSize(groupIndex, itemIndex);
                if (itemSize == null)
                {
                    width = height = ownBridge.GetExpectedWidth(groupIndex, itemIndex);
                }
                else
                {
                    width = DisplayMetrics.Instance.UnitToPixel(itemSize.Width);
                    height = DisplayMetrics.Instance.UnitToPixel(itemSize.Height);
                }
            }
            else
            {
                width = (int)item.SizeWidth;
                height = (int)item.SizeHeight;
            }

            // The zoom factor is the item focus scale multiplied by the view's world scale on each
            // axis.
            float zoomWidth = ItemFocusScaleValue * WorldScale.X;
            float zoomHeight = ItemFocusScaleValue * WorldScale.Y;

            // Subtracts half the size from focusFollowingView's screen position, which gives the
            // top-left corner when that position is the item's centre: a centre of (960,540) with
            // size 400×200 gives (760,440).
            GraphicZoomManager.WriteGeometryInfo(focusFollowingView.ScreenPosition.X - width / 2f, focusFollowingView.ScreenPosition.Y - height / 2f,
                width, height, zoomWidth, zoomHeight, true);
        }

        private delegate void IdleCallbackFunctionDelegate();
    }
}
