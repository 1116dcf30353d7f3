/*
 * Moves focus a whole page left or right in a horizontal list of grouped items, switches the
 * layout between left-to-right and right-to-left, swaps high-contrast images, and handles
 * animation-finished callbacks. Focus and position come as a group index plus an item index
 * throughout. PageMove and MoveToNextPage/MoveToPreviousPage each first pass the IsNeedPageMove
 * gate, then use the on-screen or loaded range to choose the item that receives focus.
 * MoveToNextPage and MoveToPreviousPage hand that item (through
 * NextFocusGroupIndex/NextFocusItemIndex) and a scroll offset to PlayPageMoveAnimation, which
 * moves the current focus to it and records the offset and jumpToItem. isPageMoved is cleared on
 * every early exit of those paths and in OnJumpFocusAniFinished, so it stays set only while a page
 * jump is in flight.
 */
namespace Tizen.TV.NUI
{
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using global::System;
    using global::System.Collections.Generic;

    /// <summary>
    /// LinearView provides a efficient list view.
    /// LinearView can handle a lot of large items;
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public partial class LinearView : Control
    {
        /// <summary>
        /// Works on the loaded range, not the on-screen one: it finds the item just inside the page
        /// edge in the move direction, scrolls the window so that item's centre lands on the
        /// opposite edge, then keeps the focus at the same ordinal position within the new range.
        /// It reports PageMoveSuccess when it moves and PageToEnd when the window cannot move.
        /// </summary>
        private void PageMove(bool bRight)
        {
            // The gate rejects moves during appear, delete or to-home animations, when not
            // focused, or while focus sits in group 0 and hasFixArea is set.
            if (!IsNeedPageMove())
                return;

            // current first visible view rect
            Rect visibleArea = new Rect(- itemGroupRect.X, itemGroupRect.Y, scrollArea.SizeWidth, scrollArea.SizeHeight);

            Range range = GetNextLoadedRange(visibleArea, true);
            Item nextPageItem = GetNextPageItem(bRight, range);
            if (nextPageItem == null)
            {
                TNLog.E($"[Name : {Name}] Get next page item failed.");
                return;
            }

            // caculate the direction of move, dest poistion to current first visible view offset, X value
            float dismissLen = itemGroupRect.X + nextPageItem.rect.X + (nextPageItem.rect.W / 2.0f);

            if (bRight)
            {
                // Shifting right by dismissLen puts that item's centre at the window's left edge;
                // with the numbers above, 300 + 700 = 1000.
                visibleArea.X += (dismissLen - 0.0f);

                // Clamps when the content left after the new start (W - visibleArea.X) is narrower
                // than the view minus right padding. Example: W = 2000, SizeWidth = 1920, padding
                // = 60, X = 1000 gives 1000 < 1860, so X becomes 2000 - 1860 = 140.
                if (-visibleArea.X + itemGroupRect.W < base.SizeWidth - listRightPadding)
                {
                    visibleArea.X = itemGroupRect.W -(base.SizeWidth - listRightPadding);
                }

            }
            else
            {
                // Shifting left by SizeWidth - dismissLen puts the item's centre at the window's
                // right edge; with SizeWidth 1920 and dismissLen 700 the window moves 1220 left.
                visibleArea.X -= (base.SizeWidth - dismissLen);

                // Any start at or below EPSINON, negatives included, snaps to 0 so the window
                // never starts before the content.
                if (EPSINON > visibleArea.X)
                {
                    visibleArea.X = 0;
                }
            }

            // A move happens only when the content is wider than the scroll area and the new start
            // differs from the current one by more than EPSINON; otherwise the list is already at
            // its end in that direction.
            if (itemGroupRect.W > scrollArea.SizeWidth && Math.Abs(visibleArea.X + itemGroupRect.X) > EPSINON)
            {
                // GetVisibleIndex reports the focused item's ordinal in the old range, with the
                // first slot mapped to 1 instead of 0.
                int curIndex = GetVisibleIndex(range, curFocusGroupIndex, curFocusItemIndex);
                Range nextRange = GetNextLoadedRange(visibleArea, true);

                // get dest item index to move
                int destGroupIndex = 0, destItemIndex = 0;
                // When the ordinal is past the end of the new range, or is -1, the destination
                // stays at the range's last item.
                GetDestItemByVisibleIndex(nextRange, curIndex, out destGroupIndex, out destItemIndex);

                TNLog.I($"[Name : {Name}] destGroupIndex = {destGroupIndex} destItemIndex = {destItemIndex} rangeG = {nextRange.endGroupIndex} rangeI = {nextRange.endItemIndex}");

                // resolve the missing issue in the bottom right direction of arriving the last item of the page
                if (destGroupIndex == nextRange.endGroupIndex &&
                    destItemIndex == nextRange.endItemIndex &&
                    (destGroupIndex == GetGroupCount() - 1 && destItemIndex == GetGroup(destGroupIndex).LastItemIndex) == false)
                {
                    if (destItemIndex > 0)
                    {
                        destItemIndex--;
                    }
                    else
                    {
                        if (destGroupIndex > 0)
                        {
                            destGroupIndex--;
                            destItemIndex = GetGroup(destGroupIndex).LastItemIndex;
                        }
                    }
                }

                // point to the first element of the last line of the page
                if (destGroupIndex == curFocusGroupIndex && destItemIndex == curFocusItemIndex)
                {
                    if (bRight == true)
                    {
                        destGroupIndex = GetGroupCount() - 1;
                        destItemIndex = GetGroup(destGroupIndex).LastItemIndex;

                    }
                    else
                    {
                        destGroupIndex = 0;
                        destItemIndex = 0;
                    }
                }

                MoveFocusTo(destGroupIndex, destItemIndex, isAnimationEnable, -visibleArea.X);
                // The event carries +1 for right and -1 for left, with the focus indices as they
                // stand after MoveFocusTo.
                SendListEvent(ListEventType.PageMoveSuccess, curFocusGroupIndex, curFocusItemIndex, bRight ? 1 : -1);
            }
            else
            {
                TNLog.I($"[Name : {Name}] Don't need move : visibleArea.X = {visibleArea.X} itemGroupRect.X = {itemGroupRect.X} itemGroupRect.W : {itemGroupRect.W}");
                SendListEvent(ListEventType.PageToEnd, curFocusGroupIndex, curFocusItemIndex, bRight ? 1 : -1);
            }
        }

        // get the first complete item
        private void GetFirstCompleteItemIndex(out int groupIndex, out int itemIndex)
        {
            // The two end indices are filled in but not used here; only the start of the on-screen
            // range matters.
            int startGroupIndex, startItemIndex, endGroupIndex, endItemIndex;

            GetOnScreenRange(out startGroupIndex, out startItemIndex, out endGroupIndex, out endItemIndex);

            // -1/-1 is the "no item" result returned when the start item or its view is not
            // loaded.
            groupIndex = itemIndex = -1;

            if (GetItem(startGroupIndex, startItemIndex) == null || GetItem(startGroupIndex, startItemIndex).itemView == null)
            {
                return;
            }

            var view = GetItem(startGroupIndex, startItemIndex).itemView;

            // In RTL the first item sits at the right side, so it counts as complete when its
            // right edge is inside the control's right edge. The focused item is measured at its
            // enlarged width, or 0 when no enlarged size exists.
            if (IsRTL)
            {
                float neededWidth = GetItem(startGroupIndex, startItemIndex).itemView.SizeWidth;
                if (startGroupIndex == curFocusGroupIndex && startItemIndex == curFocusItemIndex)
                {
                    neededWidth = GetEnlargeSize(startGroupIndex, startItemIndex) == null ? 0 : GetEnlargeSize(startGroupIndex, startItemIndex).Width;
                }

                if (view.ScreenPosition.X + neededWidth <= base.ScreenPosition.X + base.Size.Width)
                {
                    groupIndex = startGroupIndex;
                    itemIndex = startItemIndex;
                    return;
                }
            }
            else if (view.ScreenPosition.X >= base.ScreenPosition.X)
            {
                groupIndex = startGroupIndex;
                itemIndex = startItemIndex;
                return;
            }

            // A partly visible start item is skipped: the next item is taken, wrapping to item 0
            // of the next group when it is the group's last.
            if (startItemIndex == GetItemCount(startGroupIndex) - 1)
            {
                groupIndex = startGroupIndex + 1;
                itemIndex = 0;
            }
            else
            {
                groupIndex = startGroupIndex;
                itemIndex = startItemIndex + 1;
            }
        }

        // get the last complete item
        private void GetLastCompleteItemIndex(out int groupIndex, out int itemIndex)
        {
            // Mirror of GetFirstCompleteItemIndex that checks the end of the on-screen range.
            int startGroupIndex, startItemIndex, endGroupIndex, endItemIndex;

            GetOnScreenRange(out startGroupIndex, out startItemIndex, out endGroupIndex, out endItemIndex);

            groupIndex = itemIndex = -1;

            if (GetItem(endGroupIndex, endItemIndex) == null ||
                GetItem(endGroupIndex, endItemIndex).itemView == null)
            {
                return;
            }

            var view = GetItem(endGroupIndex, endItemIndex).itemView;

            if (view != null)
            {
                // In RTL the last item sits at the left, so only its left edge must be inside the
                // control.
                if (IsRTL)
                {
                    if (view.ScreenPosition.X >= base.ScreenPosition.X)
                    {
                        groupIndex = endGroupIndex;
                        itemIndex = endItemIndex;
                        return;
                    }
                }
                else
                {
                    // In LTR the right edge must fit; the focused item is measured at its enlarged
                    // width because it is drawn scaled up.
                    float neededWidth = GetItem(endGroupIndex, endItemIndex).itemView.SizeWidth;
                    if (endGroupIndex == curFocusGroupIndex && endItemIndex == curFocusItemIndex)
                    {
                        neededWidth = GetEnlargeSize(endGroupIndex, endItemIndex) == null ? 0 : GetEnlargeSize(endGroupIndex, endItemIndex).Width;
                    }

                    if (view.ScreenPosition.X + neededWidth <= base.ScreenPosition.X + base.Size.Width)
                    {
                        groupIndex = endGroupIndex;
                        itemIndex = endItemIndex;
                        return;
                    }
                }


                // A partly visible end item is skipped by stepping back one, crossing into the
                // previous group's last item when at index 0.
                if (endItemIndex == 0)
                {
                    groupIndex = endGroupIndex - 1;
                    itemIndex = GetItemCount(groupIndex) - 1;
                }
                else
                {
                    groupIndex = endGroupIndex;
                    itemIndex = endItemIndex - 1;
                }
            }
        }

        // move focus to next page's first complete item
        private void MoveToNextPage()
        {
            // Unlike PageMove, this scrolls by screen positions: the item right after the last
            // complete one becomes focused and is aligned to the left edge (or right edge in RTL).
            if (!IsNeedPageMove())
            {
                isPageMoved = false;
                return;
            }

            int groupIndex = 0, itemIndex = 0;
            GetLastCompleteItemIndex(out groupIndex, out itemIndex);

            // When the last complete item is already the list's last item, there is no next page.
            if (IsLast(groupIndex, itemIndex))
            {
                isPageMoved = false;
                return;
            }

            // The next focus is the item after the last complete one, wrapping to item 0 of the
            // next group.
            if (itemIndex < GetItemCount(groupIndex) - 1)
            {
                NextFocusGroupIndex = groupIndex;
                NextFocusItemIndex = itemIndex + 1;
            }
            else
            {
                NextFocusGroupIndex = groupIndex + 1;
                NextFocusItemIndex = 0;
            }

            // The item needs a loaded view because its ScreenPosition drives the offset.
            View view = GetItem(NextFocusGroupIndex, NextFocusItemIndex) == null ? null : GetItem(NextFocusGroupIndex, NextFocusItemIndex).itemView;

            if (view == null)
            {
                isPageMoved = false;
                return;
            }

            float offset;
            float minOffset;

            if (IsRTL)
            {
                Size itemSize = itemBridge.GetFocusedSize(NextFocusGroupIndex, NextFocusItemIndex);
                float posOffset = itemSize == null ? 0 : itemSize.Width;

                // RTL offset brings the item's right edge, at focused width, to the control's
                // right edge minus right padding.
                offset = base.ScreenPosition.X + base.SizeWidth - listRightPadding - (view.ScreenPosition.X + posOffset);
                minOffset = - itemGroup.PositionX + GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex);
                // Takes the smaller of the two values, so the scroll never runs past minOffset,
                // which is the group's current -PositionX plus the focused item's position move
                // offset.
                offset = offset > minOffset ? minOffset : offset;
            }
            else
            {
                // LTR offset brings the item's left edge to the control's left edge plus left
                // padding, corrected by the position move offset of the item losing focus.
                offset = base.ScreenPosition.X + listLeftPadding - view.ScreenPosition.X + GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex);

                minOffset = base.SizeWidth - (itemGroupRect.W + itemGroup.PositionX) - GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex);
                // Takes the larger value so the group's right end does not pull inside the
                // control. Example: SizeWidth 1920, W 3000, PositionX -500, move offset 0 gives
                // minOffset -580, so an offset of -800 becomes -580.
                offset = offset > minOffset ? offset : minOffset;
            }

            PlayPageMoveAnimation(offset);
        }

        // move focus to last page's last complete item
        private void MoveToPreviousPage()
        {
            // Mirror of MoveToNextPage: the item before the first complete one becomes focused and
            // is aligned to the right edge (or left edge in RTL).
            if (!IsNeedPageMove())
            {
                isPageMoved = false;
                return;
            }

            int groupIndex = 0, itemIndex = 0;
            GetFirstCompleteItemIndex(out groupIndex, out itemIndex);

            // When the first complete item is the list's first, there is no previous page.
            if (IsFirst(groupIndex, itemIndex))
            {
                isPageMoved = false;
                return;
            }

            // At item 0 the previous item is the last item of the previous group.
            if (itemIndex == 0)
            {
                NextFocusGroupIndex = groupIndex - 1;
                NextFocusItemIndex = GetItemCount(NextFocusGroupIndex) - 1;
            }
            else
            {
                NextFocusItemIndex = itemIndex - 1;
                NextFocusGroupIndex = groupIndex;
            }

            View view = GetItem(NextFocusGroupIndex, NextFocusItemIndex) == null ? null : GetItem(NextFocusGroupIndex, NextFocusItemIndex).itemView;

            if (view == null)
            {
                isPageMoved = false;
                return;
            }

            float offset;
            float maxOffset;

            if (IsRTL)
            {
                // RTL aligns the item's left edge with the left padding; maxOffset keeps the
                // group's far end from pulling inside the control's width.
                offset = base.ScreenPosition.X + listLeftPadding - view.ScreenPosition.X + GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex);
                maxOffset = base.SizeWidth - (itemGroupRect.W + itemGroup.PositionX);
                offset = offset > maxOffset ? offset : maxOffset;
            }
            else
            {
                Size itemSize = itemBridge.GetFocusedSize(NextFocusGroupIndex, NextFocusItemIndex);
                float posOffset = itemSize == null ? 0 : itemSize.Width;

                // LTR aligns the item's right edge, at its focused width, with the control's right
                // edge minus right padding.
                offset = base.ScreenPosition.X + base.SizeWidth - listRightPadding - posOffset - view.ScreenPosition.X;
                maxOffset = - itemGroup.PositionX;
                // -PositionX is the offset that brings the group back to position 0; the minimum
                // keeps the start of the list from leaving the left edge. Example: PositionX -300
                // and offset 500 give 300.
                offset = offset > maxOffset ? maxOffset : offset;
            }

            PlayPageMoveAnimation(offset);
        }

        // play move animation
        private void PlayPageMoveAnimation(float offset)
        {
            // A zero offset means nothing to scroll, so the jump is abandoned and isPageMoved
            // cleared.
            if (offset == 0)
            {
                isPageMoved = false;
                return;
            }

            jumpToItem = null;
            isNeedScrollAni = true;

            // Stops the remind animation and timer so a reminder does not play on the item losing
            // focus.
            StopRemindAni();
            StopRemindTimer();

            // Stores the offset and sets isNeedScrollAni; this method plays no animation itself.
            itemGroupScrollOffset = offset;

            // Every loaded item from the focused one onward gets the basic duration and curve on
            // its X animation.
            ResetRightItemDuration(curFocusGroupIndex, curFocusItemIndex);

            // reset current focus item's animationPlayer
            if (curFocusItem != null && curFocusItem.itemPosXAni != null)
            {
                curFocusItem.itemPosXAni.Duration = focusOutDuration;
                curFocusItem.itemPosXAni.DefaultAlphaFunction = focusOutAlphaFunction;
            }

            // remove focus from current focused item and move items
            ScaleItem(curFocusGroupIndex, curFocusItemIndex, false, true, true);
            // Shifts the following items with a 0 offset, dropping the extra space that was made
            // for the enlarged focused item.
            MoveRightItems(curFocusGroupIndex, curFocusItemIndex, 0.0f, true, false);

            // set next focus index
            SetCurFocusIndex(NextFocusGroupIndex, NextFocusItemIndex);

            // GetItem is read after SetCurFocusIndex, so jumpToItem is the newly focused item.
            jumpToItem = GetItem(NextFocusGroupIndex, NextFocusItemIndex);

            // The tag indices follow the new focus, copied after SetCurFocusIndex so they hold the
            // new values.
            tagFocusGroupIndex = curFocusGroupIndex;
            tagFocusItemIndex = curFocusItemIndex;
        }

        /// <summary>
        /// Checks run in order and the first failing one logs its reason and returns false.
        /// </summary>
        private bool IsNeedPageMove()
        {
            if (isAppearAnimationPlayed)
            {
                TNLog.I($"[Name : {Name}] Ignore move focus when appearAnimation.");
                return false;
            }

            if (deleteAnimation.State == AnimationPlayer.States.Playing)
            {
                TNLog.I($"[Name : {Name}] Ignore move focus when deleteAnimation.");
                return false;
            }

            if (toHomeAnimation.State == AnimationPlayer.States.Playing)
            {
                TNLog.I($"[Name : {Name}] Ignore move focus when toHomeAnimation.");
                return false;
            }

            if (CurrentState != States.Focused)
            {
                TNLog.I($"[Name : {Name}] Currentstate : {CurrentState} Don't support Page move");
                return false;
            }

            // With hasFixArea, group 0 is the fixed area and page moves are refused while focus is
            // in it.
            if (hasFixArea && curFocusGroupIndex == 0)
            {
                TNLog.I($"[Name : {Name}] Don't allow page move at fix area");
                return false;
            }

            return true;
        }

        // get next page's first or last complete item along move direction
        private LinearView.Item GetNextPageItem(bool bRight, Range range)
        {
            int nextPageGroupIndex = 0, nextPageItemIndex = 0;
            if (bRight)
            {
                nextPageGroupIndex = range.endGroupIndex;
                nextPageItemIndex = range.endItemIndex;

                // At item 0 of group 0 nothing changes, so the range's end item is used as it is.
                if (nextPageItemIndex > 0)
                {
                    nextPageItemIndex--;
                }
                else
                {
                    if (nextPageGroupIndex > 0)
                    {
                        nextPageGroupIndex--;
                        nextPageItemIndex = GetItemCount(nextPageGroupIndex) - 1;
                    }
                }
            }
            else
            {
                nextPageGroupIndex = range.startGroupIndex;
                nextPageItemIndex = range.startItemIndex;

                // At the last item of the last group no step is possible, and the start item is
                // returned.
                if (nextPageItemIndex != GetItemCount(nextPageGroupIndex) - 1)
                {
                    nextPageItemIndex++;
                }
                else
                {
                    if (nextPageGroupIndex != GetGroupCount() - 1)
                    {
                        nextPageGroupIndex++;
                        nextPageItemIndex = 0;
                    }
                }
            }

            return GetItem(nextPageGroupIndex, nextPageItemIndex);
        }

        // get the view index which already loaded in list
        private int GetVisibleIndex(Range range, int groupIndex, int itemIndex)
        {
            int curIndex = 0;
            for (int groupI = range.startGroupIndex; groupI <= range.endGroupIndex; groupI++)
            {
                int itemBeginIndex = groupI == range.startGroupIndex ? range.startItemIndex : 0;
                int itemEndIndex = groupI == range.endGroupIndex ? (range.endItemIndex) : (GetGroup(groupI).ItemCount - 1);

                for (int itemI = itemBeginIndex; itemI <= itemEndIndex; itemI++)
                {
                    if (groupI == groupIndex && itemI == itemIndex)
                    {
                        // Ordinal 0 is returned as 1, so the first and second slots give the same
                        // index.
                        return curIndex == 0 ? 1 : curIndex;
                    }

                    curIndex++;
                }
            }
            return -1;
        }

        // get the group index and item index by the view index which already loaded in list
        private void GetDestItemByVisibleIndex(Range range, int index, out int groupIndex, out int itemIndex)
        {
            groupIndex = range.endGroupIndex;
            itemIndex = range.endItemIndex;

            int curIndex = 0;
            bool isFound = false;
            for (int groupI = range.startGroupIndex; groupI <= range.endGroupIndex; groupI++)
            {
                int itemBeginIndex = groupI == range.startGroupIndex ? range.startItemIndex : 0;
                int itemEndIndex = groupI == range.endGroupIndex ? (range.endItemIndex) : (GetGroup(groupI).ItemCount - 1);
                for (int itemI = itemBeginIndex; itemI <= itemEndIndex; itemI++)
                {
                    if (curIndex == index)
                    {
                        groupIndex = groupI;
                        itemIndex = itemI;
                        isFound = true;
                        break;
                    }
                    curIndex++;
                }
                if (isFound)
                {
                    break;
                }
            }
        }

        // Dispose animation
        private void DisposeAnimation(Animation ani)
        {
            // Stop, Clear, Dispose in that order; a null animation is ignored.
            if (ani != null)
            {
                ani.Stop();
                ani.Clear();
                ani.Dispose();
            }
        }

        // Dispose animation
        private void DisposeAnimation(AnimationPlayer ani)
        {
            if (ani != null)
            {
                // AnimationPlayer and PhysicsAnimation are stopped with the Cancel end action
                // before clearing.
                ani.Stop(AnimationPlayer.EndActions.Cancel);
                ani.Clear();
                ani.Dispose();
            }
        }

        private void DisposeAnimation(PhysicsAnimation ani)
        {
            if (ani != null)
            {
                ani.Stop(PhysicsAnimation.EndActions.Cancel);
                ani.Clear();
                ani.Dispose();
            }
        }

        // reset status
        private void ResetLinearView()
        {
            // Stops the reminder before items are unloaded so it does not fire on a freed focused
            // item.
            StopRemindTimer();

            UnloadAllItem();

            // Focus, tag indices and group geometry go back to zero and curFocusItem is dropped.
            isMoveEnabled = false;
            tagFocusGroupIndex = 0;
            tagFocusItemIndex = 0;
            curFocusGroupIndex = 0;
            curFocusItemIndex = 0;
            itemGroupRect = new Rect(0, 0, 0, 0);
            itemGroup.Size = new Size(0, 0, 0);
            curFocusItem = null;
        }

        /// <summary>
        /// Walks from (groupIndex, itemIndex) to the end of the last group, starting at item 0 in
        /// later groups; items with no view or no X animation are skipped.
        /// </summary>
        private void ResetRightItemDuration(int groupIndex, int itemIndex)
        {
            for (int i = groupIndex; i < groupList.Count; i++)
            {
                var group = GetGroup(i);
                int beginIndex = i == groupIndex ? itemIndex : 0;

                for (int j = beginIndex; j < group.ItemCount; j++)
                {
                    var item = group.GetItem(j);
                    if (item.itemView != null && item.itemPosXAni != null)
                    {
                        item.itemPosXAni.Duration = BASIC_DURATION;
                        item.itemPosXAni.DefaultAlphaFunction =
                            new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2);
                    }
                }
            }
        }

        // RTL
        private bool IsRTL{ get; set; } = false;

        // is high contrast
        private bool IsHighContrast{ get; set; } = false;

        /// <summary>
        /// Handles a direction change and also checks whether the high-contrast setting has changed
        /// since the last update.
        /// </summary>
        private void OnUIDirectionChangedEvent(object sender, ControlBase.DirectionChangedEventArgs e)
        {
            TNLog.I($"[Name : {Name}]");
            // LayoutContents returns at once when the direction is the same as before.
            LayoutContents(e.ParentUIDirection == UIDirection.RTL);

            TNLog.I($"[Name : {Name} IsHighContrast : {IsHighContrast}  IsHighConstrastEnable : {SystemProperty.Instance.HighContrast}]");

            if (IsHighContrast != SystemProperty.Instance.HighContrast)
            {
                HighContrastChanged();
            }
        }

        // high constrast state changed in runtime
        private void HighContrastChanged()
        {
            // Syncs IsHighContrast with the system value, then swaps images on the arrows, group
            // dividers and loaded item dividers.
            TNLog.I($"[Name : {Name} IsHighConstrastEnable : {SystemProperty.Instance.HighContrast}]");

            // update high contrast flag with system state
            IsHighContrast = SystemProperty.Instance.HighContrast;

            //update left arrow url
            if (leftArrow != null)
            {
                // Arrows fall back to the normal image when the high-contrast URL is empty.
                leftArrow.ResourceUrl = (IsHighContrast && highContrastLeftArrowURL != "")? highContrastLeftArrowURL : leftArrowURL;
            }

            //update right arrow url
            if (rightArrow != null)
            {
                rightArrow.ResourceUrl = (IsHighContrast && highContrastRightArrowURL != "")? highContrastRightArrowURL : rightArrowURL;
            }

            //update group divier url
            foreach (Group group in groupList)
            {
                if (group != null && group.dividerContent != null)
                {
                    // Dividers fall back only when the high-contrast URL is null, unlike the
                    // arrows.
                    group.dividerContent.ResourceUrl = (IsHighContrast && highContrastGroupDividerURL != null) ? highContrastGroupDividerURL : groupDividerURL;
                }
            }

            //update item divier url
            foreach (Item item in loadedItemSet)
            {
                if (item != null && item.dividerContent != null)
                {
                    // Only items in loadedItemSet are updated here.
                    item.dividerContent.ResourceUrl = (IsHighContrast && highContrastItemDividerURL != null) ? highContrastItemDividerURL : itemDividerURL;
                }
            }
        }

        /// <summary>
        /// Mirrors the scroll area, the item group, every group's divider, title and items, and the
        /// moving indicator, and does nothing when the direction is unchanged.
        /// </summary>
        private void LayoutContents(bool isRTL)
        {
            TNLog.I($"[Name : {Name}] isRTL : {isRTL} orginal :{IsRTL}");

            if (isRTL == IsRTL)
            {
                return;
            }

            // When group 0 is the fixed area with its divider on the right, only half the group
            // space is reserved after it.
            float startGroupDividerSpace = (hasFixArea && IsGroupDividerRight(0)) ? groupSpace / 2.0f : groupSpace;

            // The scroll area starts after group 0's end plus the divider space when hasFixArea is
            // set; in RTL the same distance is measured from the right edge.
            scrollArea.PositionX = hasFixArea ?
                (isRTL ? base.SizeWidth - scrollArea.SizeWidth - (GetGroup(0).EndPos + startGroupDividerSpace) : (GetGroup(0).EndPos + startGroupDividerSpace)) :
                (isRTL ? base.SizeWidth - scrollArea.SizeWidth - 0 : 0);

            // The group's X is mirrored within the scroll area. Example: scroll width 1800, W
            // 3000, X -500 gives 1800 - 3000 + 500 = -700.
            itemGroup.PositionX = isRTL ? scrollArea.SizeWidth - itemGroupRect.W - itemGroupRect.X : itemGroupRect.X;

            // the position layout = start pos - item view's size
            foreach (Group group in groupList)
            {
                // reset divider view
                group.ResetDividerPosition(0, false, isRTL, false);

                // reset title view
                group.ResetTitlePosition(0, false, isRTL);

                group.ResetItemsPosition(0, false, -1, isRTL, false);
            }

            var firstGroup = GetGroup(0);

            //edit the divier orientation if has fix area in first item
            if (hasFixArea && (firstGroup?.dividerContent != null) && IsGroupDividerRight(0))
            {
                // In RTL the fixed area's divider is turned 180 degrees around the Y axis so it
                // faces the other way; LTR restores 0 degrees.
                firstGroup.divider.Orientation = isRTL ? new Rotation(new Radian(new Degree(180.0f)), new Vector3(0.0f, 1.0f, 0.0f)) :
                                                    new Rotation(new Radian(new Degree(0.0f)), new Vector3(0.0f, 1.0f, 0.0f));
            }

            // IsRTL is updated here, before MoveRightItems and GetViewPositionX, so the
            // positioning from this point on uses the new direction.
            IsRTL = isRTL;
            MoveRightItems(curFocusGroupIndex, curFocusItemIndex, GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex), false, false);

            // set moving indicator view position
            if (CurrentState == States.Moving && movingIndicator != null)
            {
                // get focused item
                Item item = GetItem(curFocusGroupIndex, curFocusItemIndex);

                if (item != null)
                {
                    // The moving indicator is placed at the focused item's X, mirrored in RTL by
                    // GetViewPositionX.
                    movingIndicator.PositionX = GetViewPositionX(movingIndicator, item.rect.X);
                }
            }

            UpdateMovingIndicator();
        }

        // get view position with different direction
        private float GetViewPositionX(View view, float posX)
        {
            float pos = 0;
            if (!IsRTL)
            {
                pos = posX;
            }
            else
            {
                View parent;
                if (view != null && (parent = view.GetParent() as View) != null)
                {
                    pos = parent.SizeWidth - view.SizeWidth - posX;
                }
                else
                {
                    TNLog.E($"[Name : {Name}] parent or view is null");
                }
            }
            return pos;
        }

        // set view position with different forward direction
        private float GetElementPositionX(View view, float posX)
        {
            float pos = 0;
            if (!IsRTL)
            {
                if (view != null)
                {
                    view.ParentOrigin = ParentOrigin.TopLeft;
                }
                pos = posX;
            }
            else
            {
                if (view != null)
                {
                    view.ParentOrigin = ParentOrigin.TopRight;
                    pos = -view.SizeWidth - posX;
                }
                else
                {
                    TNLog.E($"[Name : {Name}] parent or view is null");
                }
            }
            return pos;
        }

        // remind timer, plays once
        private bool OnReminderTimer(object obj, Timer.TickEventArgs e)
        {
            // Returning false stops the timer after this tick, so the reminder plays once.
            PlayRemindAni(curFocusItem);
            return false;
        }

        // scrolling animation finished
        private void OnScrollAniFinished(object source, EventArgs e)
        {
            TNLog.I($"[Name : {Name}] X = {itemGroupRect.X} , Y = {itemGroupRect.Y}, W = {itemGroupRect.W}, H = {itemGroupRect.H}");
        }

        // item animation finished
        private void OnItemAniFinished(object source, EventArgs e)
        {
            TNLog.I($"[Name : {Name}] item ani finished.");
            // Clearing drops the finished item animation's contents before it is reused.
            itemAni.Clear();
        }

        // bounce animation finished
        private void OnBounceAniFinished(object source, EventArgs e)
        {
            // reset remind timer
            if (HasFocused())
            {
                // The remind timer restarts after a bounce only while the list is focused.
                ResetRemindTimer();
            }

            bounceAni.Clear();
        }

        // remind timer
        private bool OnLoopReminderTimer(object obj, Timer.TickEventArgs e)
        {
            PlayRemindAni(curFocusItem);
            // Returning true keeps the loop timer running, replaying the reminder on each tick.
            return true;
        }

        // remind animation finished
        private void OnRemindAniFinished(object source, EventArgs e)
        {
            remindAni.Clear();
            if (CurrentState == States.Focused)
            {
                // The loop timer restarts only in the Focused state, so the reminder stops
                // repeating once focus leaves.
                loopRemindTimer.Start();
            }
        }

        // lead floating animationfinished
        private void OnLeadFloatingAniFinished(object source, EventArgs e)
        {
            TNLog.I($"[Name : {Name}] Lead floating animation finished");
            // The floating animation follows the lead floating animation only while the list still
            // has focus.
            if (HasFocus() && floatingAni != null)
            {
                floatingAni.Play();
                TNLog.I($"[Name : {Name}] ===============");
            }
            leadFloatingAni.Clear();
        }

        // floating animation finished
        private void OnFloatingAniFinished(object source, EventArgs e)
        {
            floatingAni.Clear();
        }

        // scroll bar opacity animation finished
        private void OnScrollBarOpacityAniFinished(object source, EventArgs e)
        {
            scrollBarOpacityAni.Clear();
        }

        // jump focus to animation finished
        private void OnJumpFocusAniFinished(object source, EventArgs e)
        {
            TNLog.I($"[Name : {Name}] Move focus to opacity animation finished.");
            jumpFocusAni.Clear();
            // The page jump is over, which lets the gates that read isPageMoved accept the next
            // move.
            isPageMoved = false;

            if (HasFocused())
            {
                // Enlarges the new focused item and spaces the following items to fit it; if the
                // list lost focus meanwhile, only jumpToItem is dropped.
                ScaleItem(curFocusGroupIndex, curFocusItemIndex, true, isAnimationEnable, false);
                MoveRightItems(curFocusGroupIndex, curFocusItemIndex, GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex), isAnimationEnable, false);
            }
            else
            {
                jumpToItem = null;
            }
        }

        // appear animation finished
        private void OnAppearAnimationFinished(object source, EventArgs e)
        {
            TNLog.I($"[Name : {Name}] appear animation finished {isAppearAnimationPlayed}.");

            // AppearFinished is sent once, and clearing the flag reopens the IsNeedPageMove gate.
            if (isAppearAnimationPlayed)
            {
                SendListEvent(ListEventType.AppearFinished, 0, 0);
                isAppearAnimationPlayed = false;
            }

            appearAnimation?.Clear();

            if (ambientAppearAnimation != null)
            {
                ambientAppearAnimation.Clear();
            }
        }

        // cancel moving animation finished
        private void OnCancelMovingAniFinished(object source, EventArgs e)
        {
            cancelMovingAni.Clear();
            SendListEvent(ListEventType.MoveModeCanceled, curFocusGroupIndex, curFocusItemIndex);
        }

        // delete item animation finished
        private void OnDeleteAnimationFinished(object source, EventArgs e)
        {
            // Reloads the focused group through OnDataChange with a Load change before the view
            // used for the delete animation is removed.
            LinearBridge.DataChangeEventArgs args = new LinearBridge.DataChangeEventArgs();
            //reset item
            args.param[0] = curFocusGroupIndex;
            args.param[3] = 0;
            args.ChangeType = LinearBridge.DataChangeEventType.Load;
            OnDataChange(this, args);

            deleteAnimation.Clear();

            // remove view
            if (deleteAniView != null)
            {
                // The animated view is taken off its parent, then returned to the bridge for its
                // view type, and the reference is cleared.
                var parent = deleteAniView.GetParent();

                if (parent != null)
                {
                    parent.Remove(deleteAniView);
                }

                itemBridge?.UnloadItemByViewType(deleteViewType, deleteAniView);
            }
            deleteAniView = null;
        }

        // to home animation finished
        private void OnToHomeAnimationFinished(object source, EventArgs e)
        {

        }
    }
}
