/*
 * Handles item-level change notifications for the list. OnItemEvent unpacks each bridge event's
 * integer parameters and routes them to the insert, remove, move, change, reset or title handlers.
 * Those handlers flatten (group, item) positions into one linear index and turn each change into
 * RenderEvents queued on the scrollable view. Per-group counts in GroupItemCount and
 * totalItemCount feed both index conversions, so counts must be current before any conversion.
 * Group titles and dividers live in MAIN.GroupItems, and tile execute events are mapped from the
 * focused linear index back to group and item before click subscribers are notified.
 */
using Tizen.TV.FLUX;
using Tizen.NUI.Components;
using System;
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// NList - View class for list
    /// </summary>
    /// <since_tizen> 10 </since_tizen>
    public partial class NList : Component, IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// Rebinds one changed item: the group-relative position is flattened to a linear index,
        /// then mapped to a UID, and only that component is refreshed. An index that fails
        /// conversion is logged and ignored.
        /// </summary>
        private void NotifiedUpdateData(int groupIndex, int itemIndex)
        {
            int linearIndex;
            if (!ConvertLinearIndex(out linearIndex, groupIndex, itemIndex))
            {
                FluxExLogger.Error("Exception !! Index invalid groupIndex:[{0}] , itemIndex:[{1}]", groupIndex, itemIndex);
                return;
            }

            FluxExLogger.Info("[{3}] is called. groupIndex[{0}] , itemIndex[{1}] , LinearIndex:{2}", groupIndex, itemIndex, linearIndex, ID);

            int UID = UIDFromIndex(linearIndex);
            UpdateComponentUID(UID);
        }

        /// <summary>
        /// Reorders the cached items after the data source moved one item within a group, then asks
        /// the scrollable view to show the move. Both ends are converted first, so a bad index
        /// aborts before anything is touched.
        /// </summary>
        private void NotifiedMoveData(int groupIndex, int from, int to)
        {
            int linearIndexFrom;
            int linearIndexTo;

            if (!ConvertLinearIndex(out linearIndexFrom, groupIndex, from))
            {
                FluxExLogger.Error("Exception !! Index invalid groupIndex:[{0}] , from:[{1}]", groupIndex, from);
                return;
            }
            if (!ConvertLinearIndex(out linearIndexTo, groupIndex, to))
            {
                FluxExLogger.Error("Exception !! Index invalid groupIndex:[{0}] , to:[{1}]", groupIndex, to);
                return;
            }

            FluxExLogger.Info("is called. group index {0}, prevIndex:{1}, next:{2} // ({3})->({4})", groupIndex, from, to, linearIndexFrom, linearIndexTo);

            var fromUID = UIDFromIndex(from);
            var toUID = UIDFromIndex(to);

            // Update data
            if (linearIndexFrom < linearIndexTo)
            {
                // Moving forward rotates the range left: from 2 to 5 saves item 2, copies items 3,
                // 4 and 5 into slots 2, 3 and 4, then puts the saved item at 5.
                var temp = MAIN.NItems[linearIndexFrom];
                for (var i = linearIndexFrom; i < linearIndexTo; i++)
                {
                    MAIN.NItems[i] = MAIN.NItems[i + 1];// shift 
                }
                MAIN.NItems[linearIndexTo] = temp;
            }
            else
            {
                // Moving backward rotates the range right: from 5 to 2 saves item 5, copies items
                // 4, 3 and 2 into slots 5, 4 and 3, then puts the saved item at 2. Equal indices
                // leave the array unchanged.
                var temp = MAIN.NItems[linearIndexFrom];
                for (var i = linearIndexFrom; i > linearIndexTo; i--)
                {
                    MAIN.NItems[i] = MAIN.NItems[i - 1];// shift
                }

                MAIN.NItems[linearIndexTo] = temp;
            }

            // In edit mode the arrow indicators are recomputed for the moved item's new position.
            if (editModeEnabled && editModeArrowController != null)
            {
                this.EditModeArrowController.UpdateVisiblity(linearIndexTo);
            }

            // The render event carries linear indices, not group-relative ones.
            var renderEvent = new RenderEvent()
            {
                requestType = RenderEvent.EType.MOVE,
            };
            renderEvent.move.from = linearIndexFrom;
            renderEvent.move.to = linearIndexTo;
            scrollableView.PutRenderEvent(renderEvent);

            // While editing, focus follows the moved item to its new slot, and its zoom geometry
            // is recalculated for that slot.
            if (editModeEnabled)
            {
                UpdateFocus(linearIndexTo, false, false, false, false);
                UpdateGraphicZoomGeometryInfo(linearIndexTo, false, true);
            }
        }

        /// <summary>
        /// Only groups that already have an entry in MAIN.GroupItems are refreshed; other groups
        /// are skipped without logging.
        /// </summary>
        private void NotifiedGroupTitleChange(int groupIndex)
        {
            FluxExLogger.Info("[{1}] is called. groupIndex[{0}]", groupIndex, ID);
            if (MAIN.GroupItems.TryGetValue(groupIndex, out var groupItem))
            {
                UpdateGroupTitle(groupItem);
            }
        }

        /// <summary>
        /// Rebinds the group title, and its clone if one exists, through the bridge. An
        /// UPDATE_GROUPNAME render event is posted only when the rebind changed the title's unit
        /// size, so a change to content alone triggers no relayout.
        /// </summary>
        private void UpdateGroupTitle(NListGroupItem groupItem)
        {
            if (groupItem.groupTitle != null)
            {
                // Size is captured before binding so it can be compared afterwards, because
                // OnBindGroupTitle may resize the component.
                var oldWidth = groupItem.groupTitle.UnitSize.Width;
                var oldHeight = groupItem.groupTitle.UnitSize.Height;
                ownBridge.OnBindGroupTitle(groupItem.groupTitle, groupItem.groupIndex);
                if (groupItem.clone != null && groupItem.clone.groupTitle != null)
                {
                    ownBridge.OnBindGroupTitle(groupItem.clone.groupTitle, groupItem.groupIndex);
                }
                var currentWidth = groupItem.groupTitle.UnitSizeWidth;
                var currentHeight = groupItem.groupTitle.UnitSizeHeight;
                if (oldWidth != currentWidth || oldHeight != currentHeight)
                {
                    var renderEvent = new RenderEvent()
                    {
                        requestType = RenderEvent.EType.UPDATE_GROUPNAME,
                        indexGroup = groupItem.groupIndex
                    };
                    renderEvent.update.compId = groupItem.groupTitle.ID;
                    renderEvent.update.width = groupItem.groupTitle.UnitSizeWidth;
                    renderEvent.update.height = groupItem.groupTitle.UnitSizeHeight;
                    scrollableView.PutRenderEvent(renderEvent);
                }
            }
        }

        /// <summary>
        /// Dispatcher for bridge item events. e.param holds up to four integers whose meaning
        /// depends on EventType, as each case below unpacks them.
        /// </summary>
        private void OnItemEvent(object sender, NListBridge.ItemEventArgs e)
        {
            FluxExLogger.Info("[{4}], EventType[{5}] MotionEnabled[{6}] - {{{0}}}, {{{1}}}, {{{2}}}, {{{3}}}", e.param[0], e.param[1], e.param[2], e.param[3], ID, FluxExLogger.EnumToString(e.EventType), e.MotionEnabled ? 1 : 0);


            switch (e.EventType)
            {
                case NListBridge.ItemEventTypes.Insert:
                    {
                        var group = e.param[0];
                        var index = e.param[1];
                        var count = e.param[2];
                        // A fourth parameter of 1 marks the insert as initialized; any other value
                        // means not initialized.
                        var isInitialized = e.param[3] == 1 ? true : false;

                        NotifiedInsertData(group, index, count, isInitialized, e.MotionEnabled, true);
                        break;
                    }
                case NListBridge.ItemEventTypes.Remove:
                    {
                        var group = e.param[0];
                        var index = e.param[1];
                        NotifiedRemoveData(group, index, e.MotionEnabled);
                        break;
                    }
                case NListBridge.ItemEventTypes.Move:
                    {
                        var group = e.param[0];
                        var from = e.param[1];
                        var to = e.param[2];

                        NotifiedMoveData(group, from, to);

                        break;
                    }
                case NListBridge.ItemEventTypes.Change:
                    {
                        var group = e.param[0];
                        var index = e.param[1];

                        NotifiedUpdateData(group, index);
                        break;
                    }
                case NListBridge.ItemEventTypes.Reset:
                    FluxExLogger.Info("[{0}][{1}] Reset RecycleItem:{2}", Name, ID, e.param[0]);
                    // A nonzero first parameter selects the reset that keeps current bindings;
                    // zero selects the full reset.
                    var resetLast = Convert.ToBoolean(e.param[0]);
                    if (resetLast)
                    {
                        NotifiedResetDataWithoutUnbind();
                    }
                    else
                    {
                        NotifiedResetData();
                    }
                    break;
                case NListBridge.ItemEventTypes.ResetTo:
                    {
                        // ResetTo carries a target index and a pivot, which are passed unchanged
                        // to the reset overload.
                        var index = e.param[0];
                        var pivot = e.param[1];

                        NotifiedResetData(index, pivot);
                        break;
                    }

                case NListBridge.ItemEventTypes.TitleChange:
                    {
                        var groupIndex = e.param[0];
                        NotifiedGroupTitleChange(groupIndex);
                        break;
                    }

                // Group insert and group remove notifications are accepted but cause no action
                // here.
                case NListBridge.ItemEventTypes.InsertGroup:
                    {
                        break;
                    }
                case NListBridge.ItemEventTypes.RemoveGroup:
                    {
                        break;
                    }
                case NListBridge.ItemEventTypes.ListTitleChange:
                    {
                        // With no list title component, an ID of 0 and a size of 0 by 0 are sent.
                        uint componentId = listTitleComponent == null ? 0 : listTitleComponent.ID;
                        var unitWidth = listTitleComponent == null ? 0 : listTitleComponent.UnitSizeWidth;
                        var unitHeight = listTitleComponent == null ? 0 : listTitleComponent.UnitSizeHeight;

                        FluxExLogger.Info("[{0}][{1}] ListTitle Updated. ID:{2} Size({3}x{4})",
                            ID, Name, componentId, unitWidth, unitHeight);

                        var renderEvent = new RenderEvent()
                        {
                            requestType = RenderEvent.EType.CONFIG_LISTTITLE
                        };
                        renderEvent.connectComponent.componentId = componentId;
                        // Sizes are held in units on the component but are sent to the renderer in
                        // pixels.
                        renderEvent.connectComponent.width = DisplayMetrics.Instance.UnitToPixel(unitWidth);
                        renderEvent.connectComponent.height = DisplayMetrics.Instance.UnitToPixel(unitHeight);
                        scrollableView.PutRenderEvent(renderEvent);
                        break;
                    }
            }
        }

        /// <summary>
        /// Applies a count delta to one group and to totalItemCount, and returns whether it was
        /// applied. An unknown group is created only for a positive delta. A known group accepts
        /// the delta only if its count stays non-negative, so a count of 3 with diff -4 is
        /// rejected. Both counters change together, keeping the total equal to the sum of the
        /// groups.
        /// </summary>
        private bool UpdateItemsCount(int groupIndex, int diff)
        {
            var updated = false;

            if (!GroupItemCount.TryGetValue(groupIndex, out var count))
            {
                if (diff > 0)
                {
                    totalItemCount += diff;

                    GroupItemCount[groupIndex] = diff;
                    updated = true;
                }
            }
            else
            {
                if (count + diff >= 0)
                {
                    totalItemCount += diff;

                    GroupItemCount[groupIndex] += diff;
                    updated = true;
                }
            }

            // Mouse arrows are refreshed whether or not the delta was applied.
            UpdateMouseArrow();

            FluxExLogger.Info("[{0}] groupIndex:{1}, diff:{2}, count:{{{3}}}, totalItemCount:{4}", ID, groupIndex, diff, count, totalItemCount);
            return updated;
        }

        /// <summary>
        /// Rebuilds every group count from the bridge and returns the new total, which is also
        /// stored in totalItemCount and pushed to the scrollable view. With no bridge it returns 0
        /// and leaves all state unchanged.
        /// </summary>
        private int UpdateItemsCount()
        {
            if (ownBridge == null)
            {
                return 0;
            }

            var updatedTotalItemCnt = 0;

            groupCount = ownBridge.GetGroupCount();

            if (GroupItemCount == null)
            {
                GroupItemCount = new Dictionary<int, int>();
            }

            // When the number of groups differs, stale entries beyond the new count are dropped.
            // Otherwise each key is simply overwritten in the loop.
            if (GroupItemCount.Count != groupCount)
            {
                GroupItemCount.Clear();
            }

            for (var i = 0; i < groupCount; i++)
            {
                var count = ownBridge.GetItemCount(i);
                GroupItemCount[i] = count;
                FluxExLogger.Info("UpdateItemCount group[{0}] = {1}", i, GroupItemCount[i]);

                updatedTotalItemCnt += count;
            }

            scrollableView.TotalItemCount = updatedTotalItemCnt;

            return totalItemCount = updatedTotalItemCnt;
        }

        // Assuming effective Group and Index
        private bool ConvertLinearIndex(out int index, int groupIndex, int itemIndex)
        {
            // Returns an item's flat position across all groups by adding the counts of every
            // earlier group. An item index past the end of its group is clamped to that group's
            // last item. For example, with counts {3, 4}, group 1 item 9 becomes 3 + 3 = 6.
            if (ownBridge == null || groupIndex < 0 || itemIndex < 0 || groupIndex >= GroupItemCount.Count)
            {
                index = -1;
                return false;
            }

            index = itemIndex >= GroupItemCount[groupIndex] ? (GroupItemCount[groupIndex] - 1) : itemIndex;

            for (var i = 0; i < groupIndex; i++)
            {
                index += GroupItemCount[i];
            }

            return true;
        }

        // linear Index to multi-group Index
        private bool ConvertMultigroupIndex(int linearIndex, out int groupIndex, out int itemIndex)
        {
            groupIndex = -1;
            itemIndex = -1;

            // Inverse of ConvertLinearIndex. Input out of range returns false and leaves both
            // outputs at -1.
            if (groupCount <= 0 || ownBridge == null || linearIndex < 0 || totalItemCount <= linearIndex)
            {
                return false;
            }

            var iGroup = 0;
            var idxMultiGroup = linearIndex + 1;    // Group idx만큼 minus하면 되므로 '+1' 처리.
            while (iGroup < groupCount)
            {
                // Groups absent from GroupItemCount are skipped as if they were empty.
                if (GroupItemCount.TryGetValue(iGroup, out var itemCount))
                {
                    // Each group's count is subtracted until the remaining 1-based position fits.
                    // With counts {3, 4} and linear index 4, the position starts at 5. Subtracting
                    // 3 leaves 2, which fits in group 1, giving item 1.
                    if (idxMultiGroup - itemCount <= 0)
                    {
                        groupIndex = iGroup;
                        itemIndex = idxMultiGroup - 1;
                        break;
                    }

                    idxMultiGroup -= itemCount;
                }
                iGroup++;
            }

            return true;
        }

        /// <summary>
        /// Returns the group's entry in MAIN.GroupItems, first creating and storing an empty one
        /// tagged with the index if none exists.
        /// </summary>
        private NListGroupItem GetGroupItem(int groupIndex)
        {
            if (!MAIN.GroupItems.ContainsKey(groupIndex))
            {
                MAIN.GroupItems[groupIndex] = new NListGroupItem() { groupIndex = groupIndex };
            }
            return MAIN.GroupItems[groupIndex];
        }
        private void BindGroupTitle(int groupIndex)
        {
            FluxExLogger.Debug("Bind GroupTitle GroupIndex:({0})", groupIndex);
            CreateGroupTitle(groupIndex, false);
        }

        /// <summary>
        /// Releases the group's title component: focus is dropped, the bridge unbinds it, and it is
        /// detached and pushed to the recycler before both fields on the item are cleared. With
        /// remove set, the clone title and the divider are released as well, and the group entry is
        /// deleted.
        /// </summary>
        private void UnbindGroupTitle(NListGroupItem groupItem, bool remove = false)
        {
            if (groupItem == null)
            {
                return;
            }

            var titleComponent = groupItem.groupTitle;

            if (titleComponent == null)
            {
                return;
            }

            FluxExLogger.Debug("Unbind GroupTitle ID:{0} GroupIndex:({1})", titleComponent.ID, groupItem.groupIndex);

            if (titleComponent.Focused)
            {
                titleComponent.KillFocus();
            }

            ownBridge.OnUnbindGroupTitle(titleComponent, groupItem.groupTitleType);
            titleComponent.Unparent();
            // The recycler is keyed by title type, so the type must be read here before it is
            // cleared below.
            titleTextRecycler.Push(groupItem.groupTitleType, titleComponent);

            groupItem.groupTitle = null;
            groupItem.groupTitleType = null;

            if (remove)
            {
                // Deleting the entry comes last because UnbindGroupDivider looks the group up in
                // MAIN.GroupItems by index.
                UnbindCloneGroupTitle(groupItem, groupItem.groupIndex, false);
                UnbindGroupDivider(groupItem.groupIndex);
                MAIN.GroupItems.Remove(groupItem.groupIndex);
            }
        }

        /// <summary>
        /// Divider components are disposed rather than recycled, and a group with no entry or no
        /// divider is left as it is.
        /// </summary>
        private void UnbindGroupDivider(int groupIndex)
        {
            if (!MAIN.GroupItems.TryGetValue(groupIndex, out var groupItem))
            {
                return;
            }
            if (groupItem.divider == null)
            {
                return;
            }

            FluxExLogger.Debug("Unbind GroupDivider ID:{0} GroupIndex:({1})", groupItem.divider.ID, groupIndex);

            groupItem.divider.Unparent();
            groupItem.divider.Dispose();
            groupItem.divider = null;
        }

        /// <summary>
        /// Execute and long-press both report the currently focused linear index, and do so only
        /// when the sender is an NList.
        /// </summary>
        private void OnTileExecute(object sender, ExecuteEventArgs e)
        {
            var view = sender as NList;
            if (view != null)
            {
                DispatchItemClicked("Execute", scrollableView.CurrentFocusIndex);
            }
        }

        private void OnTileLongPressExecute(object sender, LongPressExecuteEventArgs e)
        {
            var view = sender as NList;
            if (view != null)
            {
                DispatchItemClicked("LongPressExecute", scrollableView.CurrentFocusIndex);
            }
        }

        /// <summary>
        /// Converts the linear index back to group and item positions before raising the click
        /// event. If conversion fails, both values stay -1. ItemView is passed as null.
        /// </summary>
        private void DispatchItemClicked(string clickEventType, int linearIndex)
        {
            ConvertMultigroupIndex(linearIndex, out var groupIndex, out var itemIndex);

            FluxExLogger.Debug("[ClickEvent] is called. clickType {2} group [{0}] itemIndex [{1}]", groupIndex, itemIndex, clickEventType);

            var args = new ItemClickEventArgs()
            {
                Type = clickEventType,
                GroupIndex = groupIndex,
                ItemIndex = itemIndex,
                ItemView = null
            };

            // No event is raised when nothing is subscribed.
            clickEventHandlers?.Invoke(this, args);
        }
    }
}
