/*
 * Applies render events to RENDER.Items, a list addressed by linear index, and RENDER.GroupItems,
 * a dictionary keyed by group index. It removes, moves, morphs and resizes items, and records the
 * component IDs bound to items and group titles. The handlers change state and then raise flags
 * such as isDirty, needUpdate, focusChanged and needGroupItemUpdate rather than drawing anything.
 * GetGroupItem creates group entries on first use, so every caller that goes through it gets a
 * group back. Bridge bind, bridge unbind and reset wipe component IDs or whole collections, so
 * items have to be bound again afterwards.
 */
namespace Tizen.TV.FLUX.Component.Extension
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Tizen.TV.FLUX.Component;

    internal partial class ScrollableView : ComponentBase
    {
        /// <summary>
        /// Removes the item at req.linearIndex, then fixes the owning group's last index,
        /// re-resolves focus and passes the removed ItemIndex to the item that slides into its
        /// slot. If the index is out of range, it logs and returns with nothing changed. Of the
        /// later items, only the immediate successor is touched: only its ItemIndex changes, and
        /// later items keep their LinearIndex values.
        /// </summary>
        private void DoRemove(RenderEvent req)
        {
            int iLinearIndex = req.linearIndex;
            FluxExLogger.DebugP("ProcessUpdateEvent : %s1, index:%d1, dicItemCount:%d2, removeGroup:%d3",
                iLinearIndex, RENDER.Items.Count, Convert.ToInt32(req.remove.removeGroup), s1: FluxExLogger.EnumToString(req.requestType));
            ScrollableItem item = RENDER.Items.ElementAtOrDefault<ScrollableItem>(iLinearIndex);
            ScrollableItem FirstItem = RENDER.Items.FirstOrDefault<ScrollableItem>();
            if (item == null)
            {
                FluxExLogger.DebugP("RENDER.Items[%d1] is null", iLinearIndex);
                return;
            }
            // GetGroupItem creates the entry if it is missing, so group is not null here.
            ScrollableGroupItem group = GetGroupItem(item.GroupIndex);
            // For example, if the group's last item sits at linear 7 and 7 is removed,
            // LastItemLinearIndex becomes 6. The iLinearIndex > 0 guard keeps it from dropping to
            // -1 when index 0 is removed.
            if (iLinearIndex == group.LastItemLinearIndex && iLinearIndex > 0)
            {
                group.LastItemLinearIndex -= 1;
            }
            //remove target item
            RENDER.Items.RemoveAt(iLinearIndex);
            // Focus is re-resolved after RemoveAt, so when the removed item held focus it moves
            // to the item that now occupies CurrentFocusIndex.
            if (CurrentFocusedItem == null || CurrentFocusedItem.LinearIndex == iLinearIndex)
            {
                // CurrentFocusIndex itself is not changed. If it now points past the end of the
                // shortened list, ElementAtOrDefault leaves CurrentFocusedItem null.
                CurrentFocusedItem = this.RENDER.Items.ElementAtOrDefault<ScrollableItem>(CurrentFocusIndex);
            }
            isDirty = true;

            // After RemoveAt, the former successor occupies iLinearIndex. If it is in the same
            // group, it inherits the removed ItemIndex. For example, removing item 3 of group 1 at
            // linear 10 makes the item now at linear 10 item 3.
            ScrollableItem reNextritem = RENDER.Items.ElementAtOrDefault<ScrollableItem>(iLinearIndex);
            if (reNextritem != null)
            {
                if (reNextritem.GroupIndex == item.GroupIndex)
                {
                    reNextritem.ItemIndex = item.ItemIndex;
                }
            }

            // The group to drop is looked up by req.indexGroup, not by item.GroupIndex. It is
            // cleared through ClearGroupItem before its dictionary entry is deleted.
            if (req.remove.removeGroup)
            {
                ScrollableGroupItem groupItem;
                if (RENDER.GroupItems.TryGetValue(req.indexGroup, out groupItem))
                {
                    ClearGroupItem(groupItem);
                    RENDER.GroupItems.Remove(req.indexGroup);
                }
            }

            // A focus change is flagged only when both pushback and the device's focus effect are
            // enabled.
            if (this.PushbackEnabled)
            {
                if (InputDeviceManager.Instance.FocusEffectEnabled)
                {
                    focusChanged = true;
                }
            }
        }

        /// <summary>
        /// Shifts every item between from and to by one slot toward from, then places fromItem at
        /// to. Each item takes the GroupIndex, ItemIndex and LinearIndex of the slot it lands in,
        /// so indices stay tied to positions. The out values give the lowest affected position. If
        /// either index is out of range, all three are -1 and the method returns false.
        /// </summary>
        private bool DoMove(RenderEvent req, out int sLinearIndex, out int sGroupIndex, out int sItemIndex)
        {
            int from = req.move.from;
            int to = req.move.to;
            ScrollableItem toItem = this.RENDER.Items.ElementAtOrDefault<ScrollableItem>(to);
            ScrollableItem fromItem = this.RENDER.Items.ElementAtOrDefault<ScrollableItem>(from);
            if (toItem == null || fromItem == null)
            {
                FluxExLogger.ErrorP("DoMove failed. , MOVE:[%d1]->[%d2] Items.COUNT[%d3]", req.move.from, req.move.to, RENDER.Items.Count, s1: Name);
                sItemIndex = sGroupIndex = sLinearIndex = -1;
                return false;
            }
            else
            {
                // These edit-mode markers hold ItemIndex values within a group, not linear
                // positions.
                editModeFromIndex = fromItem.ItemIndex;
                editModeToIndex = toItem.ItemIndex;
                // to's indices are captured now because the shifting loop overwrites the item
                // objects' fields.
                int GroupIndex = toItem.GroupIndex;
                int ItemIndex = toItem.ItemIndex;
                int LinearIndex = toItem.LinearIndex;

                // dirty-item check
                if (from < to)
                {
                    sLinearIndex = fromItem.LinearIndex;
                    sGroupIndex = fromItem.GroupIndex;
                    sItemIndex = fromItem.ItemIndex;
                    // Forward move, for example from=2 and to=5: the items at 3, 4 and 5 move down
                    // to 2, 3 and 4, and each copies the indices of its new slot before the list
                    // entry is replaced. Slot 5 is filled by fromItem afterwards.
                    for (int iDirtyIndex = from; iDirtyIndex < to; ++iDirtyIndex)
                    {
                        ScrollableItem newItem = this.RENDER.Items.ElementAtOrDefault<ScrollableItem>(iDirtyIndex + 1);
                        if (newItem != null)
                        {
                            newItem.GroupIndex = RENDER.Items[iDirtyIndex].GroupIndex;
                            newItem.ItemIndex = RENDER.Items[iDirtyIndex].ItemIndex;
                            newItem.LinearIndex = RENDER.Items[iDirtyIndex].LinearIndex;
                            this.RENDER.Items[iDirtyIndex] = newItem;
                        }
                    }
                }
                else
                {
                    sLinearIndex = toItem.LinearIndex;
                    sGroupIndex = toItem.GroupIndex;
                    sItemIndex = toItem.ItemIndex;
                    // Backward move, for example from=5 and to=2: the items at 4, 3 and 2 move up
                    // to 5, 4 and 3, walking down from `from` so that each slot's indices are read
                    // before that slot is overwritten.
                    for (int iDirtyIndex = from; iDirtyIndex > to; --iDirtyIndex)
                    {
                        ScrollableItem newItem = this.RENDER.Items.ElementAtOrDefault<ScrollableItem>(iDirtyIndex - 1);
                        if (newItem != null)
                        {
                            newItem.GroupIndex = RENDER.Items[iDirtyIndex].GroupIndex;
                            newItem.ItemIndex = RENDER.Items[iDirtyIndex].ItemIndex;
                            newItem.LinearIndex = RENDER.Items[iDirtyIndex].LinearIndex;
                        }
                        this.RENDER.Items[iDirtyIndex] = newItem;
                    }
                }
                // fromItem takes the index triple that toItem held before the shift, which matches
                // its new position at `to`.
                fromItem.GroupIndex = GroupIndex;
                fromItem.ItemIndex = ItemIndex;
                fromItem.LinearIndex = LinearIndex;
                this.RENDER.Items[to] = fromItem;

                this.focusChanged = true;
                return true;
            }
        }

        /// <summary>
        /// Starts a width morph only for the item at CurrentFocusIndex. For any other index it
        /// returns false without logging. The item's current width becomes the morph start and
        /// req.update.width becomes the end.
        /// </summary>
        private bool DoMorphing(RenderEvent req)
        {
            int groupIndex = req.indexGroup;
            int itemIndex = req.indexItem;
            int linearIndex = req.linearIndex;
            if (linearIndex != CurrentFocusIndex)
            {
                return false;
            }
            int newW = req.update.width;
            int newH = req.update.height;

            FluxExLogger.DebugP("Enter MORPHING index[%d1] WH[%d2,%d3]", linearIndex, req.update.width, req.update.height);
            ScrollableItem item = RENDER.Items.ElementAtOrDefault<ScrollableItem>(linearIndex);
            if (item == null)
            {
                FluxExLogger.ErrorP("Failed to get item, linearIndex:%d1", linearIndex);
                return false;
            }
            else
            {
                // sour and dest hold the start and end widths of the morph. Only the width is
                // staged here.
                item.ItemRect.sour.Width = item.ItemRect.Width;
                item.ItemRect.dest.Width = newW;

                // prepare palying morphing.
                onGoingMorphing = true;
                item.ongoingMorphing = true;
                focusChanged = true;
                return true;
            }
        }

        /// <summary>
        /// Finds the first item whose ComponentID equals req.update.compId and whose unit size
        /// differs from the request, stores the new unit size and returns true with its indices.
        /// outDiffW is the width change in pixels. For example, a unit width going from 4 to 6
        /// gives UnitToPixel(2). If no item matches, or the matching item already has that size,
        /// the method returns false with -1 indices and a diff of 0.
        /// </summary>
        private bool DoUpdate(RenderEvent req, out int updateLinearIndex, out int groupIndex, out int itemIndex, out float outDiffW)
        {
            FluxExLogger.DebugP("Enter UPDATE ComponentID[%d1] WH[%d2,%d3]", req.update.compId, req.update.width, req.update.height);
            float diffW = 0.0f;
            float diffH = 0.0f;
            foreach (ScrollableItem item in RENDER.Items)
            {
                if (item == null) continue;
                if (item.ComponentID == req.update.compId)
                {
                    if (item.ItemRect.UnitWidth != req.update.width ||
                        item.ItemRect.UnitHeight != req.update.height)
                    {
                        diffW = UnitToPixel(req.update.width - item.ItemRect.UnitWidth);
                        diffH = UnitToPixel(req.update.height - item.ItemRect.UnitHeight);
                        item.ItemRect.SetUnitWH(req.update.width, req.update.height);
                        outDiffW = diffW;
                        updateLinearIndex = item.LinearIndex;
                        groupIndex = item.GroupIndex;
                        itemIndex = item.ItemIndex;
                        FluxExLogger.DebugP("UPDATE index[%d1] diffW[%f1]", item.LinearIndex, f1: diffW);
                        needUpdate = true;
                        if (this.PushbackEnabled)
                        {
                            if (InputDeviceManager.Instance.FocusEffectEnabled)
                            {
                                focusChanged = true;
                            }
                        }
                        // In looping mode the clone shares its source's UID. Resizing it too keeps
                        // both copies the same size.
                        if (flagLooping && item.UID == RENDER.CloneItem?.UID)
                        {
                            RENDER.CloneItem.ItemRect.SetUnitWH(req.update.width, req.update.height);
                        }
                        return true;
                    }
                }
            }
            outDiffW = 0.0f;
            updateLinearIndex = -1;
            groupIndex = -1;
            itemIndex = -1;
            return false;
        }

        /// <summary>
        /// Returns the stored group for groupIndex, creating one that takes the view's IsScalable
        /// setting if needed. Callers change the stored instance itself, so their edits persist in
        /// RENDER.GroupItems.
        /// </summary>
        private ScrollableGroupItem GetGroupItem(int groupIndex)
        {
            ScrollableGroupItem item;
            if (!RENDER.GroupItems.TryGetValue(groupIndex, out item))
            {
                RENDER.GroupItems[groupIndex] = new ScrollableGroupItem { GroupIndex = groupIndex, IsScalable = (IsScalable) };
            }
            return RENDER.GroupItems[groupIndex];
        }

        /// <summary>
        /// Records the bound component ID on the target item, clears its pending bind request,
        /// resets its baked rect values and sets opacity to null. The log level depends on
        /// useLocalRecycler. needUpdate is set even when the item is not found.
        /// </summary>
        private void ProcessEventCompleteBindComponent(RenderEvent req)
        {
            if (useLocalRecycler == false)
            {
                FluxExLogger.InfoP("[%s1] ProcessEventCompleteBindComponent uid[%d1], compID[%d2]", req.uid, req.connectComponent.componentId, s1: Name);
            }
            else
            {
                FluxExLogger.DebugP("[%s1] ProcessEventCompleteBindComponent uid[%d1], compID[%d2]", req.uid, req.connectComponent.componentId, s1: Name);
            }
            ScrollableItem item;
            // The clone shares its source's UID, so the UID alone does not tell them apart. The
            // isCloneItem flag together with a UID match selects the clone, and otherwise the
            // lookup goes through GetItem.
            if (req.isCloneItem && RENDER.CloneItem != null && RENDER.CloneItem.UID == req.uid)
            {
                item = RENDER.CloneItem;
            }
            else
            {
                item = GetItem(req.uid);
            }
            if (item == null)
            {
                FluxExLogger.ErrorP("[%s1] UID[%d1]'s item in REDNER.Items not found", req.uid, s1: Name);
            }
            else
            {
                item.ComponentID = req.connectComponent.componentId;
                item.requestBindComponent = false;
                item.ItemRect.InitBakedValues();
                item.ItemRect.Opacity = null;
            }
            needUpdate = true;
        }
        /// <summary>
        /// req.flagBool chooses between the clone title and the main title. The clone title only
        /// gets its ID, its cleared bind request and full opacity. The main title also takes its
        /// unit size from the bound component, converted to pixels, and a warning is logged when a
        /// nonzero ID is being replaced. Afterwards the vertical layout is rearranged and both
        /// update flags are set.
        /// </summary>
        private void ProcessEventCompleteBindGroupName(RenderEvent req)
        {
            FluxExLogger.InfoP("[%s1] ProcessEventCompleteBindGroupTitle uid[%d1], GroupIndex:%d2 compID[%d3] isClone:%d4",
                req.uid, req.indexGroup, req.connectComponent.componentId, req.flagBool ? 1 : 0, s1: Name);
            bool isCloneGroupTitle = req.flagBool;
            ScrollableGroupItem groupItem = GetGroupItem(req.indexGroup);
            if (isCloneGroupTitle == true)
            {
                groupItem.CloneGroupTitleItem.GroupNameComponentID = req.connectComponent.componentId;
                groupItem.CloneGroupTitleItem.requestBindComponent = false;
                groupItem.CloneGroupTitleItem.SetOpacitiy(1.0f);
            }
            else
            {
                if (groupItem.GroupNameComponentID != 0)
                {
                    FluxExLogger.WarnP("[%s1][%d1] CHECK GroupItem.ComponentID has been changed! GroupIndex:[%d2] comp(%d3)->(%d4)", this.ID, req.indexGroup,
                        groupItem.GroupNameComponentID, req.connectComponent.componentId, s1: Name);
                }
                groupItem.GroupNameComponentID = req.connectComponent.componentId;
                groupItem.TitleRect.SetUnitWH(req.connectComponent.width, req.connectComponent.height);
                groupItem.TitleRect.Width = UnitToPixel(groupItem.TitleRect.UnitWidth);
                groupItem.TitleRect.Height = UnitToPixel(groupItem.TitleRect.UnitHeight);
                groupItem.SetOpacitiy(1.0f);
                groupItem.TitleRect.InitBakedValues();
                groupItem.requestBindComponent = false;
            }
            // Especially for RTL, layout depends on the size of the first item, which can be changed after the component is bound.
            if (UIDirection == UIDirection.RightToLeft)
            {
                var firstItem = this.RENDER.Items.ElementAtOrDefault<ScrollableItem>(groupItem.FirstItemLinearIndex);
                if (firstItem != null)
                {
                    // The title's right edge is aligned with the first item's right edge. For
                    // example, a first item with Right 500 and a title of width 120 puts the title
                    // at x 380.
                    groupItem.TitleRect.ApplyChanges(x: firstItem.ItemRect.Right - groupItem.TitleRect.Width);
                }
            }
            RearrangeVerticalLayout();
            needUpdate = true;
            needGroupItemUpdate = true;
        }

        /// <summary>
        /// Releases a group title only when the request's component ID matches the one currently
        /// bound. With flagBool set and a matching clone title, only the clone is cleared before
        /// returning. GetGroupItem will create an empty group if none existed.
        /// </summary>
        private void ProcessEventRemoveGroupName(RenderEvent req)
        {
            var groupItem = GetGroupItem(req.indexGroup);
            FluxExLogger.InfoP("[%s1] ProcessEventRemoveGroupName uid[%d1], GroupIndex:%d2 curCompID:%d3 rqCompID:%d4",
                req.uid, req.indexGroup, groupItem.GroupNameComponentID, req.connectComponent.componentId, s1: Name);

            if (req.flagBool == true)
            {
                // free clone titlet item.
                if (groupItem.HasCloneTitle == true &&
                    groupItem.CloneGroupTitleItem.GroupNameComponentID == req.connectComponent.componentId)
                {
                    groupItem.ClearCloneGroupTitle();
                    return;
                }
            }
            if (groupItem.GroupNameComponentID != req.connectComponent.componentId)
            {
                //Compare ComponentId between Group displaying now and Group being removed now.
                //If they are diffrent, do not anything
                return;
            }
            // An ID of 0 means no title is bound, which is the value the bind handler checks
            // before warning about a replacement.
            groupItem.GroupNameComponentID = 0;
            groupItem.TitleRect.UnitWidth = 0;
            groupItem.TitleRect.UnitHeight = 0;
            groupItem.TitleRect.Height = 0;
            groupItem.TitleRect.Width = 0;
            groupItem.requestBindComponent = false;
            groupItem.ClearCloneGroupTitle();
        }

        /// <summary>
        /// Adopts the bridge's renderUID and forgets every item and group component ID, so each one
        /// needs a new bind. A focus move is optionally requested at low priority. SkipScrollMotion
        /// is set, and needUpdate is always raised.
        /// </summary>
        private void ProcessEventBindBridge(RenderEvent req)
        {
            FluxExLogger.DebugP("[%s1] ProcessEventBindBridge requestUID[%d1], renderUID[%d2]", req.bridge.renderUID, RENDER.renderUID, s1: Name);
            RENDER.renderUID = req.bridge.renderUID;
            bindBridgeCompleted = true;
            foreach (var item in RENDER.Items)
            {
                if (item == null) continue;
                // only clear component ID
                item.ComponentID = 0;
                item.requestBindComponent = false;
            }
            foreach (var item in RENDER.GroupItems.Values)
            {
                ClearGroupItem(item);
            }
            if (req.moveFocus == true)
            {
                // The move is requested only when the target differs, so PreviousFocusIndex is not
                // overwritten with the current index.
                if (CurrentFocusIndex != req.linearIndex)
                {
                    PreviousFocusIndex = CurrentFocusIndex;
                    CurrentFocusIndex = req.linearIndex;
                    RequestMoveFocus(req.linearIndex, EventManager.Priority.Low);
                }
            }
            this.SkipScrollMotion = true;
            if (req.needCheckLastVisibleItemBindRequest == true)
            {
                needCheckLastBindRequest = true;
            }
            needUpdate = true;
        }
        /// <summary>
        /// Clears component IDs the same way the bridge bind does, but resets renderUID to 0, marks
        /// the bridge as not bound and does not raise needUpdate.
        /// </summary>
        private void ProcessEventUnbindBridge(RenderEvent req)
        {
            FluxExLogger.DebugP("[%s1] ProcessEventUnbindBridge ", s1: Name);
            foreach (var item in RENDER.Items)
            {
                if (item == null) continue;
                // only clear component ID
                item.ComponentID = 0;
                item.requestBindComponent = false;
            }
            foreach (var item in RENDER.GroupItems.Values)
            {
                ClearGroupItem(item);
            }
            RENDER.renderUID = 0;
            bindBridgeCompleted = false;
        }
        /// <summary>
        /// Drops all items, groups and the list title and resets the index markers to -1. An active
        /// drag is ended as well, since the items it referred to are gone.
        /// </summary>
        private void ProcessResetItems()
        {
            FluxExLogger.DebugP("[%s1] ProcessResetItems ", s1: Name);
            RENDER.Items.Clear();
            RENDER.GroupItems.Clear();
            RENDER.renderUID = 0;
            RENDER.ListTitle = null;
            groupTitleHeight = 0;
            MotionUpIndex = -1;
            lastIndex = firstIndex = -1;
            if (isDraggingMode && currentDragContext != null)
            {
                DoDragEnd();
            }
        }
    }
}
