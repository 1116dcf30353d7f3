/*
 * Handles edit mode for the horizontal N-Grid. Items are laid out column by column, so index /
 * spanCount is the column and index % spanCount is the row. Direction keys passed from OnKey go to
 * ProcessEditEvent, and drag-hold timer ticks go to OnDragHoldTimerTick. Each of these picks a
 * target index, then calls Swap or Move for the focused or dragged item and updates pagination.
 * PrepareEditMode records the starting order in savedItems, which ReturnEditItem uses in swap mode
 * to put every item back. The edit flags live in scrollableView, and the properties here read and
 * write them there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class NGridH
    {
        /// <summary>
        /// Property of EditMode N-Grid.
        /// With this property, the caller can know if EditMode is on or off at N-Grid.
        /// If EditMode is on, key events are used for editing.
        /// </summary>
        public bool IsEditMode
        {
            get
            {
                return scrollableView.IsEditMode;
            }
        }

        /// <summary>
        /// Property of EditMode N-Grid.
        /// With this property, the caller can know if EditMode mode is Move or Swap.
        /// If IsSwapMode is true, the active item will be swapped during key event.
        /// </summary>
        public bool IsSwapMode
        {
            get
            {
                return scrollableView.IsSwapMode;
            }
            set
            {
                scrollableView.IsSwapMode = value;
            }
        }

        /// <summary>
        /// Gets/Sets the distance between unit of each page of EditableGrid.
        /// </summary>
        public int PageUnitGap
        {
            get
            {
                return scrollableView.PageUnitGap;
            }
            set
            {
                scrollableView.PageUnitGap = value;
            }
        }

        /// <summary>
        /// Enter EditMode. This method make the N-Grid enter the EditMode at the target position.
        /// It has effect only for an editable preset.
        /// If EditMode is on, the N-Grid handles the direction keys (Up,Down,Left,Right) for editing.
        /// </summary>
        /// <param name="groupIndex">The group index where edit mode start.</param>
        /// <param name="startItemIndex">The start index where edit mode start.</param>
        /// <param name="endItemIndex">The end index where edit mode end.</param>
        public void EnterEditMode(int groupIndex, int startItemIndex = 0, int endItemIndex = -1)
        {
            // Returns without effect when edit mode is already on or when the preset name does not
            // contain "Edit". CreateScrollableLayout uses the same test to choose the editable
            // layout. endItemIndex defaults to -1 and is passed to StartEdit as given.
            if (IsEditMode || !presetName.Contains("Edit"))
                return;
            StartEdit(groupIndex, startItemIndex, endItemIndex);
        }

        /// <summary>
        /// Exit EditMode. This method make the N-Grid leave the EditMode.
        /// </summary>
        /// <param name="submit">If true, the expected result will be determined via actual moved item. If false, all edit action will be cancled.</param>
        public void ExitEditMode(bool submit = true)
        {
            // Outside edit mode this returns without calling ExitEdit, so a second call has no
            // effect.
            if (!IsEditMode)
                return;
            ExitEdit(submit);
        }

        internal override string EditArrowOrientation
        {
            get
            {
                // Both orientations are reported because edit moves can go across columns
                // (Left/Right) and within a column (Up/Down).
                return (EditModeArrowController.Orientation.HorizontalAndVertical).ToString();
            }
        }

        internal override void PrepareEditMode()
        {
            // The saved order is rebuilt on every preparation, so a later ReturnEditItem in swap
            // mode restores against this session's starting order. The arrows are then set for the
            // currently focused item.
            InitializeSavedItemList();
            UpdateEditArrowVisibility(scrollableView.FocusedItemIndex);
            base.PrepareEditMode();
        }

        internal override void ReturnEditItem()
        {
            // Compares page numbers, with SpanCount * ColCount items per page. For example,
            // SpanCount 3 and ColCount 4 give 12 items per page, so focused index 14 (page 1) and
            // editFromItemIndex 5 (page 0) are not on the same page.
            bool isSamePage = scrollableView.FocusedItemIndex / (scrollableView.SpanCount * scrollableView.ColCount) == editFromItemIndex / (scrollableView.SpanCount * scrollableView.ColCount);

            FluxExLogger.InfoP("Return edit FocusedIndex:[%d1], editFromIndex:[%d2], isSamePage:[%d3]", scrollableView.FocusedItemIndex, editFromItemIndex, Convert.ToInt32(isSamePage));
            // Swap mode has to undo every swap through the saved order, while move mode needs only
            // one Move of the focused item back to editFromItemIndex. In both cases the motion
            // flag is true only when both indexes are on the same page.
            if (IsSwapMode)
            {
                RestoreSavedList(isSamePage);
            }
            else
            {
                Move(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, editFromItemIndex, isSamePage);
            }
            // Focus and pagination follow the item back to where editing started. Both skip flags
            // are set only when that position is on a different page from the one that was
            // focused.
            scrollableView.FocusedItemIndex = editFromItemIndex;
            UpdatePaginationStep(editFromItemIndex);
            scrollableView.skipScrollMotion = !isSamePage;
            scrollableView.skipEditMotion = !isSamePage;
        }

        internal override void ItemDragStart(int groupIndex, int itemIndex, PanGestureDetector.DetectedEventArgs e)
        {
            // Posts DRAG_PREPARE with the dragged item's indexes and its current layout position.
            // It also stores the pointer's screen position, which ItemDragging subtracts to get
            // its offsets, so this has to run before ItemDragging.
            RenderEvent renderCommand = new RenderEvent() { requestType = RenderEvent.EType.DRAG_PREPARE };
            renderCommand.indexGroup = groupIndex;
            renderCommand.indexItem = itemIndex;

            startScreenPositionX = e.PanGesture.ScreenPosition.X;
            startScreenPositionY = e.PanGesture.ScreenPosition.Y;

            renderCommand.drag.startItemPosX = scrollableView.GetItemPositionX(groupIndex, itemIndex);
            renderCommand.drag.startItemPosY = scrollableView.GetItemPositionY(groupIndex, itemIndex);

            scrollableView.PostRenderEvent(renderCommand);
        }

        internal override void ItemDragging(PanGestureDetector.DetectedEventArgs e)
        {
            RenderEvent renderCommand = new RenderEvent() { requestType = RenderEvent.EType.DRAG_MOVED };
            // x and y carry this event's displacement, truncated to int. offsetX and offsetY are
            // the total distance from the screen position saved in ItemDragStart.
            renderCommand.drag.x = (int)e.PanGesture.ScreenDisplacement.X;
            renderCommand.drag.y = (int)e.PanGesture.ScreenDisplacement.Y;

            renderCommand.drag.offsetX = e.PanGesture.ScreenPosition.X - startScreenPositionX;
            renderCommand.drag.offsetY = e.PanGesture.ScreenPosition.Y - startScreenPositionY;

            scrollableView.PostRenderEvent(renderCommand);
        }

        internal override bool OnDragHoldTimerTick(object source, Timer.TickEventArgs e)
        {
            // Stopping the timer and returning false ends the hold once dragging has stopped or
            // the item is no longer held at a side. Every other path returns true, so the timer
            // keeps ticking.
            if (scrollableView.IsDraggingMode == false || scrollableView.DragToSideType == ScrollableLayout.SideType.NONE)
            {
                dragHoldTimer?.Stop();
                return false;
            }

            // Any side other than START counts as the end side.
            bool isDragToEndSide = scrollableView.DragToSideType != ScrollableLayout.SideType.START;

            // Page moves happen only with the editable layout, which Edit presets create. With any
            // other layout the tick does nothing except keep the timer running.
            if (scrollableView is EditableGridScrollableLayoutH editableLayoutH)
            {
                if (editableLayoutH.CanBeMovePage(isDragToEndSide))
                {
                    editableLayoutH.GetItemIndexInNextPage(isDragToEndSide, out int nextItemIndex);

                    FluxExLogger.InfoP("DragItemIndex:[%d1], DragToSideType: [%d2], nextItemIndex:[%d3]", scrollableView.DragItemInfo.Item.ItemIndex, (int)scrollableView.DragToSideType, nextItemIndex);

                    int itemCount = ownBridge.GetItemCount(scrollableView.FocusedGroupIndex);
                    // If the next page yields the dragged item's own index and that item is not
                    // the last one, the target is pushed to the last item. For example, with 20
                    // items the target becomes 19, so the tick still moves something.
                    if (nextItemIndex == scrollableView.DragItemInfo.Item.ItemIndex && nextItemIndex < itemCount - 1)
                    {
                        nextItemIndex = itemCount - 1;
                    }

                    if (IsSwapMode)
                    {
                        Swap(scrollableView.FocusedGroupIndex, scrollableView.DragItemInfo.Item.ItemIndex, nextItemIndex);
                    }
                    else
                    {
                        Move(scrollableView.FocusedGroupIndex, scrollableView.DragItemInfo.Item.ItemIndex, nextItemIndex, true);
                    }
                    UpdatePaginationStep(nextItemIndex);
                    UpdateRendering(1000);
                }

            }
            return true;
        }

        internal override void UpdateEditArrowVisibility(int itemIndex)
        {
            int startEditLine = editModeRangeStart / spanCount;
            int endEditLine = editModeRangeEnd / spanCount;
            int focusedEditLine = itemIndex / spanCount;

            // In RTL the left and right arrow components swap roles, so the arrow on the start
            // side is the one hidden at the first column.
            Component edit_component_left = UIDirection == UIDirection.LTR ? EditModeArrowController.EditModeArrowLeft : EditModeArrowController.EditModeArrowRight;
            Component edit_component_right = UIDirection == UIDirection.LTR ? EditModeArrowController.EditModeArrowRight : EditModeArrowController.EditModeArrowLeft;
            
            if (focusedEditLine == startEditLine)
            {
                edit_component_left?.Hide();
            }
            else
            {
                edit_component_left?.Show();
            }

            if (focusedEditLine == endEditLine)
            {
                edit_component_right?.Hide();
            }
            else
            {
                edit_component_right?.Show();
            }

            // Up is hidden at the top row of a column or at the range start. Down is hidden at the
            // bottom row or the range end, matching where ProcessEditEvent stays put or rejects
            // the move.
            if (itemIndex % spanCount == 0 || itemIndex == editModeRangeStart)
            {
                EditModeArrowController.EditModeArrowUp?.Hide();
            }
            else
            {
                EditModeArrowController.EditModeArrowUp?.Show();
            }

            if (itemIndex % spanCount == spanCount - 1 || itemIndex == editModeRangeEnd)
            {
                EditModeArrowController.EditModeArrowDown?.Hide();
            }
            else
            {
                EditModeArrowController.EditModeArrowDown?.Show();
            }
        }

        /// <summary>
        /// Turns one key name into a target index from the focused index, then swaps or moves the
        /// focused item there. Keys other than the four directions leave the target equal to the
        /// focus, so nothing happens.
        /// </summary>
        private void ProcessEditEvent(string keyPressedName)
        {
            //For RTL do inverse
            if (UIDirection == UIDirection.RTL)
            {
                // Left and Right are exchanged first, so the arithmetic below always treats Left
                // as moving toward index 0.
                if (keyPressedName == "Right")
                {
                    keyPressedName = "Left";
                }
                else if (keyPressedName == "Left")
                {
                    keyPressedName = "Right";
                }
            }

            int nextItemIndex = scrollableView.FocusedItemIndex;
            switch (keyPressedName)
            {
                case "Left":
                    // Left and Right step one whole column (spanCount items). At the first column
                    // Left leaves the index unchanged.
                    if (nextItemIndex - spanCount >= 0)
                    {
                        nextItemIndex -= spanCount;
                    }
                    break;
                case "Right":
                    // Right past the end clamps to the last item. With 8 items and spanCount 3,
                    // index 6 would become 9, so it becomes 7 instead; if 7 is already focused,
                    // nothing changes.
                    if (nextItemIndex + spanCount < ownBridge.GetItemCount(scrollableView.FocusedGroupIndex))
                    {
                        nextItemIndex += spanCount;
                    }
                    else
                    {
                        nextItemIndex = ownBridge.GetItemCount(scrollableView.FocusedGroupIndex) - 1;
                    }
                    break;
                case "Up":
                    // Up and Down step one row within the column. They return at once at the top
                    // or bottom row, and Down also returns at the last item, so neither wraps into
                    // a neighbouring column.
                    if (scrollableView.FocusedItemIndex % spanCount == 0)
                    {
                        return;
                    }
                    else
                    {
                        nextItemIndex--;
                    }
                    break;
                case "Down":
                    if (scrollableView.FocusedItemIndex % spanCount == spanCount - 1 || (scrollableView.FocusedItemIndex == ownBridge.GetItemCount(scrollableView.FocusedGroupIndex) - 1))
                    {
                        return;
                    }
                    else
                    {
                        nextItemIndex++;
                    }
                    break;
                default:
                    break;
            }
            // The edit runs only if the target differs from the focus and lies within
            // editModeRangeStart to editModeRangeEnd, so keys never reorder items outside that
            // range.
            if (nextItemIndex != scrollableView.FocusedItemIndex && nextItemIndex >= editModeRangeStart && nextItemIndex <= editModeRangeEnd)
            {
                FluxExLogger.InfoP("FocusedGroupIndex:[ %d1], FocusedItemIndex[%d2], nextItemIndex:[%d3]", scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, nextItemIndex);
                if (IsSwapMode)
                {
                    Swap(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, nextItemIndex);
                }
                else
                {
                    Move(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, nextItemIndex, true);
                }
                UpdatePaginationStep(nextItemIndex);
            }
        }

        private void InitializeSavedItemList()
        {
            // Replaces any previous list with the identity order 0 to itemCount-1 for the focused
            // group. Entry j is later read as the original index of the item now at position j.
            int itemCount = ownBridge.GetItemCount(scrollableView.FocusedGroupIndex);
            savedItems?.Clear();
            savedItems = new List<int>();
            for (int i = 0; i < itemCount; i ++)
            {
                savedItems.Add(i);
            }
        }

        private void RestoreSavedList(bool motion = true)
        {
            // Walks the positions in ascending order. For each i it finds the position j that
            // holds original item i, moves it back with Move, and mirrors that move in savedItems
            // with RemoveAt and Insert, so every position below i is already final. For example,
            // [2,0,1] becomes [0,2,1] at i=0 and [0,1,2] at i=1, and i=2 is already in place.
            for (int i = 0; i < savedItems.Count; i++)
            {
                for (int j = 0; j < savedItems.Count; j++)
                {
                    if (i == savedItems[j])
                    {
                        if (i == j)
                            continue;
                        Move(scrollableView.FocusedGroupIndex, j, i, motion);
                        int temp = savedItems[j];
                        savedItems.RemoveAt(j);
                        savedItems.Insert(i, temp);
                        break;
                    }
                }
            }
        }
    }
}
