/*
 * Lays out a horizontally scrolling, grouped item list and keeps its titles, dividers and page
 * bounds in step with that layout. RearrangeItemList walks RENDER.Items from a start index,
 * chaining each item's X off its predecessor, renumbering indices and recording each group's first
 * and last item, then refreshes the page rectangle and the looping decision.
 * RearrangeVerticalLayout stacks items, group titles and the list title vertically from the top
 * padding. CalculateListTitlePosition moves the list title up or down each frame so it does not
 * collide with the focused group's title. Every outgoing MainEvent goes through SendEvent, which
 * stamps a running counter and schedules processing through EventManager.
 */
using System;
using System.Linq;

using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using EventManager = Tizen.TV.FLUX.Component.Extension.EventManager;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal partial class ScrollableView : ComponentBase
    {
        /// <summary>
        /// Sends UNBIND_GROUPNAME for either the clone title or the main group title, and only when
        /// that title is currently bound; otherwise the call does nothing.
        /// </summary>
        private void RequestUnbindGroupTitle(ScrollableGroupItem groupItem, bool isRequestOfClone = false)
        {
            if (isRequestOfClone)
            {
                if (groupItem.HasCloneTitle)
                {
                    FluxLogger.InfoP("CHECK UnbindGroupTitle comp:%d1 groupIndex:%d2 clone:true", groupItem.CloneGroupTitleItem.GroupNameComponentID, groupItem.GroupIndex);
                    MainEvent e = new MainEvent(RENDER.renderUID, MainEvent.EType.UNBIND_GROUPNAME, (int)groupItem.CloneGroupTitleItem.GroupNameComponentID);
                    e.groupIndex = groupItem.GroupIndex;
                    // flagBool set to true marks this unbind as being about the clone title rather
                    // than the main title.
                    e.flagBool = true;
                    SendEvent(e);

                    // The clone is cleared only after its component ID has been copied into the
                    // event, so the event still names the component being released.
                    groupItem.ClearCloneGroupTitle();
                }
            }
            else
            {
                // A component ID of 0 means no title is bound, so there is nothing to unbind.
                if (groupItem.GroupNameComponentID != 0)
                {
                    FluxLogger.InfoP("CHECK UnbindGroupTitle comp:%d1 groupIndex:%d2 clone:false", groupItem.GroupNameComponentID, groupItem.GroupIndex);
                    groupItem.GroupNameComponentID = 0;
                    // The pending-bind flag is cleared together with the ID.
                    groupItem.requestBindComponent = false;

                    MainEvent e = new MainEvent(RENDER.renderUID, MainEvent.EType.UNBIND_GROUPNAME, (int)groupItem.GroupNameComponentID);
                    e.groupIndex = groupItem.GroupIndex;
                    SendEvent(e);
                }
            }
        }

        /// <summary>
        /// Advances the list title's Y by one step of its motion and pushes the result to
        /// renderCore. It returns early when there is no bound list title, no focused item or no
        /// group for that item. The destination is refreshed first, so a change in overlap restarts
        /// the motion before its progress is sampled.
        /// </summary>
        private void CalculateListTitlePosition(int focusIndex)
        {
            if (RENDER.ListTitle == null ||
                RENDER.ListTitle.ComponentID == 0)
            {
                return;
            }

            if (CurrentFocusedItem == null)
            {
                return;
            }

            ScrollableGroupItem groupItem = GetGroupItem(CurrentFocusedItem.GroupIndex);
            if (groupItem == null)
            {
                return;
            }

            UpdateListTitleDestination(focusIndex, CurrentFocusedItem, groupItem);

            // Stop main-list title motion!
            bool reachToDest = global::System.Math.Abs(RENDER.ListTitle.ItemRect.curr.Y - RENDER.ListTitle.ItemRect.dest.Y) < 0.01f;
            if (reachToDest)
            {
                RENDER.ListTitle.Motion.SetDone();
            }

            if (!RENDER.ListTitle.needUpdate && reachToDest)
            {
                return;
            }

            // Calculate main-list title position
            float y;

            // progress runs from 0 to 1. At 0 or below the title holds its source Y; at 1 or above
            // it snaps to the destination and stops requesting updates.
            float progress = CurveFunction.CurrentProgress(ref RENDER.ListTitle.Motion);
            if (progress <= 0)
            {
                y = RENDER.ListTitle.ItemRect.sour.Y;
                RENDER.ListTitle.needUpdate = true;
            }
            else if (progress >= 1)
            {
                y = RENDER.ListTitle.ItemRect.dest.Y;
                RENDER.ListTitle.ItemRect.sour.X = y;
                RENDER.ListTitle.Motion.SetDone();
                RENDER.ListTitle.needUpdate = false;
            }
            else
            {
                // Between the ends, Y is interpolated from sour.Y to dest.Y along the Normal
                // curve, and needUpdate stays true so the next frame continues the motion.
                y = CurveFunction.CalculateCurrentFloatFixed(RENDER.ListTitle.ItemRect.sour.Y, RENDER.ListTitle.ItemRect.dest.Y, progress, CurveType.Normal);
                RENDER.ListTitle.needUpdate = true;
            }

            RENDER.ListTitle.ItemRect.curr.Y = y;
            // Only Y moves. X stays at the title's base X and Z is 0, and nothing is pushed when
            // renderCore is null.
            vCalculatePos.X = RENDER.ListTitle.ItemRect.X;
            vCalculatePos.Y = RENDER.ListTitle.ItemRect.curr.Y;
            vCalculatePos.Z = 0;
            renderCore?.UpdatePosition(RENDER.ListTitle.ComponentID, vCalculatePos);
        }

        /// <summary>
        /// Chooses between the "up" motion (avoid the focused group title) and the "down" motion
        /// (return to the base Y). The motion name check means a 500 ms motion restarts only when
        /// the overlap state flips, not on every frame.
        /// </summary>
        private void UpdateListTitleDestination(int focusIndex, ScrollableItem curFocusedItem, ScrollableGroupItem focusedGroupItem)
        {
            bool overlap = CheckListTitleOverlapWithFocusedGroupTitle(focusedGroupItem, focusIndex);
            if (overlap && RENDER.ListTitle.Motion.motionName != "up")
            {
                // marginY is how far the focused item's scaled top differs from its unscaled top.
                // For example, Y 200 and ScaledY 180 give -20, so the title's destination becomes
                // its base Y minus 20.
                float marginY = curFocusedItem == null ? 0 : curFocusedItem.ItemRect.ScaledY - curFocusedItem.ItemRect.Y;
                // Starting from the current Y rather than the old source lets a motion reversed
                // halfway continue from where the title is, without a jump.
                RENDER.ListTitle.ItemRect.sour.Y = RENDER.ListTitle.ItemRect.curr.Y;
                RENDER.ListTitle.ItemRect.dest.Y = RENDER.ListTitle.ItemRect.Y + marginY;
                RENDER.ListTitle.Motion.motionName = "up";
                RENDER.ListTitle.Motion.SetDuration(500, CurveType.Basic);
            }
            else if (!overlap && RENDER.ListTitle.Motion.motionName != "down")
            {
                RENDER.ListTitle.ItemRect.sour.Y = RENDER.ListTitle.ItemRect.curr.Y;
                RENDER.ListTitle.ItemRect.dest.Y = RENDER.ListTitle.ItemRect.Y;
                RENDER.ListTitle.Motion.motionName = "down";
                RENDER.ListTitle.Motion.SetDuration(500, CurveType.Basic);
            }

            // Correct current position to align based on Scaled group title height on Top
            if (GroupTitleNormalScaleValue != 1.0f && !overlap && RENDER.ListTitle.Motion.motionName == "down")
            {
                // This override runs on every call while moving down, not only on the transition.
                // For example, a title height of 40 with scale 0.8 puts the destination 32 below
                // the base Y.
                if (focusedGroupItem != null)
                {
                    RENDER.ListTitle.ItemRect.dest.Y = RENDER.ListTitle.ItemRect.Y + (focusedGroupItem.TitleRect.Height * GroupTitleNormalScaleValue);
                }
            }
        }

        /// <summary>
        /// Returns true when the list title must move up. That requires focus, a bound group title
        /// and a bound list title, and a group title motion that is not "down". In fixed-focus
        /// mode, focus alone, outside gesture scrolling, counts as overlap.
        /// </summary>
        private bool CheckListTitleOverlapWithFocusedGroupTitle(ScrollableGroupItem groupItem, int focusIndex)
        {
            // Avoid overlap between group title and list title
            if (!(FlagFocus == true && groupItem.GroupNameComponentID != 0 && RENDER.ListTitle.ComponentID != 0) || groupItem.GroupNameMotion.motionName == "down")
            {
                return false;
            }

            // Fixed sweep does not align titles.
            if (fixedFocus)
            {
                return FlagFocus == true && !GestureScrollMode;
            }

            // The geometric test applies only when the item at the landing index belongs to this
            // group. The group title's X uses the scroll destination, so it tests where the title
            // will be once scrolling ends.
            ScrollableItem fItemAfterLanding = RENDER.Items.ElementAtOrDefault(focusIndex);
            if (fItemAfterLanding != null && fItemAfterLanding.GroupIndex == groupItem.GroupIndex)
            {
                float groupTitleLeft = groupItem.TitleRect.curr.X + renderCore.scrollPosition.dest;
                float groupTitleRight = groupTitleLeft + groupItem.TitleRect.Width;

                float listTitleLeft;
                float listTitleRight;
                if (UIDirection == Tizen.TV.FLUX.UIDirection.LTR)
                {
                    listTitleLeft = RENDER.ListTitle.ItemRect.X;
                    listTitleRight = RENDER.ListTitle.ItemRect.Right;
                }
                else
                {
                    // In RTL the list title is taken as right-aligned to containerRight minus the
                    // left padding, instead of using its stored X.
                    listTitleRight = containerRight - ListPadding.Left;
                    listTitleLeft = listTitleRight - RENDER.ListTitle.ItemRect.Width;
                }

                // This is an inclusive interval test. For example, a group title spanning 100–300
                // and a list title spanning 250–400 overlap.
                if (groupTitleRight >= listTitleLeft && groupTitleLeft <= listTitleRight)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The item's horizontal span, shifted by the current scroll and multiplied by the list's
        /// target scale, must intersect the container widened by BufferSize on both sides. For
        /// example, with the container at 0–1920, a buffer of 200, scale 1, scroll -500, X 2400 and
        /// width 300, the span is 1900–2200, which lies inside -200–2120.
        /// </summary>
        private bool IsItemInBindableRange(ScrollableItem item)
        {
            return containerLeft - BufferSize < (item.ItemRect.curr.X + item.ItemRect.Width + renderCore.scrollPosition.curr) * nList.dest.Scale
                && (item.ItemRect.curr.X + renderCore.scrollPosition.curr) * nList.dest.Scale < containerRight + BufferSize;
        }

        /// <summary>
        /// Reports LANDING_FINISH with the focused item's group and item index plus the current
        /// dragging mode. Nothing is sent when no item has focus.
        /// </summary>
        private void LandingFinished()
        {
            ScrollableItem currentItem = CurrentFocusedItem;

            if (currentItem != null)
            {
                MainEvent r = new MainEvent(RENDER.renderUID, MainEvent.EType.LANDING_FINISH, currentItem.GroupIndex, currentItem.ItemIndex);
                r.scroll.isDraggingMode = isDraggingMode;
                SendEvent(r);
            }
        }

        /// <summary>
        /// Each event gets the next value of the inc counter, so receivers can order events. The
        /// event is handed to PutEventAction, and each call schedules one low-priority EventManager
        /// callback that runs ProcessEventAction.
        /// </summary>
        private void SendEvent(MainEvent e)
        {
            inc++;
            e.inc = inc;
            PutEventAction?.Invoke(e);
            FluxExLogger.DebugP("Send Event >> ");
            EventManager.Send(new EventManager.FunctionCallback<EventManager.Object>(obj =>
            {
                ProcessEventAction?.Invoke();
            }), null, EventManager.Priority.Low);
        }

        /// <summary>
        /// Returns the FirstItemLinearIndex that RearrangeItemList recorded for the group.
        /// </summary>
        private int GetGroupFirstItemLinearIndex(int groupIndex)
        {
            return GetGroupItem(groupIndex).FirstItemLinearIndex;
        }

        private ScrollableItem GetGroupFirstItem(int groupIndex)
        {
            // ElementAtOrDefault yields null when the recorded index is outside the item list.
            return RENDER.Items.ElementAtOrDefault(GetGroupFirstItemLinearIndex(groupIndex));
        }

        private void RearrangeItems(int groupIndex, int startIndex, bool enableMotion)
        {
            int prevItemLinearIndex = startIndex;
            int currItemLinearIndex = GetPrevItemLinearIndexOf(startIndex);

            ScrollableItem currItem = RENDER.Items.ElementAtOrDefault(startIndex);
        }

        /// <summary>
        /// 항목 리스트를 레이아웃에 맞게 재정렬
        /// </summary>
        /// <param name="checkLinearIndex">정럴 시작 인덱스</param>
        /// <param name="requestGroupIndex">요청 그룹 인덱스</param>
        /// <param name="requestItemIndex">그룹 내 항목 인덱스</param>
        /// <param name="diffWidth">정열시 증감 폭</param>
        private void RearrangeItemList(int checkLinearIndex,
            int requestGroupIndex,
            int requestItemIndex,
            float diffWidth = 0f,
            bool enableMotion = true)
        {
            // Re-lays out every item from checkLinearIndex to the end of the list. Each item's X
            // is its predecessor's right edge plus columnGapPixel, plus groupGapPixel at a group
            // boundary, and this is mirrored in RTL. The same pass renumbers LinearIndex and
            // ItemIndex, places group titles and dividers, and records group bounds, then updates
            // the page rectangle, looping and the first and last indices.
            FluxExLogger.DebugP("[%d4][%s1] Rearrange START linear[%d1] GROUP[%d2] ITEM[%d3] enableMotion[%d5]", checkLinearIndex, requestGroupIndex, requestItemIndex, (long)ID, enableMotion ? 1 : 0, Name);
            var prevPageItem = RENDER.Items.ElementAtOrDefault(checkLinearIndex);
            if (prevPageItem?.ItemRect == null)
            {
                FluxExLogger.WarnP("[%d1] Item is null", checkLinearIndex);
                return;
            }

            // initialize params
            int start_pos = checkLinearIndex;
            int index_item = requestItemIndex;
            int index_group = requestGroupIndex;
            // This padding start only survives for item 0. Every later item recomputes start from
            // its predecessor.
            float start = ListPadding.Left;

            float maxHeight = prevPageItem == null ? 0 : prevPageItem.ItemRect.Height;

            if (uiDirection == UIDirection.RTL)
            {
                if (checkLinearIndex == 0)
                {
                    // In RTL the first item's right edge sits at -ListPadding.Right, so the list
                    // grows toward negative X.
                    start = -ListPadding.Right - prevPageItem.ItemRect.Width;
                }
            }

            while (start_pos < RENDER.Items.Count)
            {
                bool isOtherGroup = false;

                var curr_item = RENDER.Items.ElementAtOrDefault(start_pos);
                // Null entries are skipped without updating prevPageItem.
                if (curr_item == null)
                {
                    FluxExLogger.DebugP("[%d1] curr is null", (long)ID);
                    start_pos++;
                    continue;
                }

                var thisGroup = GetGroupItem(curr_item.GroupIndex);

                // Only Y is initialized
                if (curr_item.ItemRect.Y != ListPadding.Top)
                {
                    // All four Y values are forced to the top padding, so the row stays flat and
                    // no vertical motion remains.
                    curr_item.ItemRect.dest.Y = curr_item.ItemRect.sour.Y = curr_item.ItemRect.curr.Y = curr_item.ItemRect.Y = ListPadding.Top;
                }

                ScrollableItem prevPageItem_2 = prevPageItem;
                if (start_pos != 0)
                {
                    prevPageItem_2 = RENDER.Items.ElementAtOrDefault(start_pos - 1);
                    if (prevPageItem_2 == null)
                    {
                        throw new Exception("prevPageItem must not return null");
                    }

                    int gap = 0;
                    var prevGroup = prevPageItem_2.GroupIndex;
                    var currGroup = curr_item.GroupIndex;
                    // Crossing into a new group adds the group gap and restarts item numbering at
                    // 0 for that group.
                    if (prevGroup != currGroup)
                    {
                        gap = groupGapPixel;
                        isOtherGroup = true;
                        if (index_group != currGroup)
                        {
                            index_group = currGroup;
                            index_item = 0;
                        }
                    }

                    if (uiDirection == UIDirection.RTL)
                    {
                        // In RTL the item ends before the predecessor's left edge. For example,
                        // Left 1000, column gap 20, no group gap and width 300 give start 680.
                        start = prevPageItem_2.ItemRect.Left - (columnGapPixel + gap + curr_item.ItemRect.Width);
                    }
                    else
                    {
                        start = prevPageItem_2.ItemRect.Right + columnGapPixel + gap;
                    }

                    if (isOtherGroup)
                    {
                        ScrollableGroupItem groupItem = GetGroupItem(prevPageItem_2.GroupIndex);
                        // The previous group has just ended, so its divider is placed at the last
                        // item of that group.
                        groupItem.DividerRect.ApplyChanges(GetDividerPositionX(prevPageItem_2, false), ListPadding.Top, null, null, false);

                        // Last item of group
                        FluxExLogger.InfoP("LastIndexUpdate Group:%d1 LastIndex:%d2 DividerPos:(%d3,%d4)", groupItem.GroupIndex, groupItem.LastItemLinearIndex, (int)groupItem.DividerRect.X, (int)groupItem.DividerRect.Y);
                    }
                }

                // Correct the interval between item prevItemRectWith, item prev item
                if (diffWidth != 0)
                {
                    if (uiDirection == UIDirection.RTL)
                    {
                        FluxExLogger.DebugP("UPDATE DIFF RTL >>>>>>>> item-[%d1] diffWidth [%f1]", curr_item.LinearIndex, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, diffWidth);
                        curr_item.ItemRect.ApplyDiff(-diffWidth, 0);
                    }
                    else
                    {
                        if (start_pos != checkLinearIndex)
                        {
                            FluxExLogger.DebugP("UPDATE DIFF LTR >>>>>>>> item-[%d1] diffWidth [%f1]", curr_item.LinearIndex, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, diffWidth);
                            curr_item.ItemRect.ApplyDiff(diffWidth, 0);
                        }
                    }
                }
                else
                {
                    if (enableMotion)
                    {
                        // With motion on, X and dest jump to the new slot while sour keeps the
                        // current X, so the item animates from where it is. Without motion,
                        // ApplyChanges moves it immediately.
                        curr_item.ItemRect.X = start;
                        curr_item.ItemRect.dest.X = start;
                        curr_item.ItemRect.sour.X = curr_item.ItemRect.curr.X;
                    }
                    else
                    {
                        curr_item.ItemRect.ApplyChanges(start, null, null, null, false);
                    }
                }

                if (curr_item.FocusMotion.motionName == "up")
                {
                    // MotionUpIndex ends as the last linear index whose item has an "up" focus
                    // motion.
                    MotionUpIndex = start_pos;
                }
                curr_item.LinearIndex = start_pos;

                // ItemIndex is renumbered only for items in the group being tracked, which becomes
                // each item's group once a boundary is crossed.
                if (curr_item.GroupIndex == index_group)
                {
                    curr_item.ItemIndex = index_item++;
                }

                if (curr_item.ItemIndex == 0)
                {
                    // A group's first item anchors its title: the title shares the item's left
                    // edge in LTR and its right edge in RTL.
                    thisGroup.TitleRect.ApplyChanges((UIDirection == UIDirection.LTR) ?
                        curr_item.ItemRect.X : curr_item.ItemRect.Right - thisGroup.TitleRect.Width, null, null, null, enableMotion);

                    // First item of group
                    thisGroup.FirstItemLinearIndex = curr_item.LinearIndex;
                }

                // An item that starts a new group does not update its group's last index. That
                // happens on the next item or in the final check after the loop.
                if (!isOtherGroup)
                {
                    thisGroup.LastItemLinearIndex = curr_item.LinearIndex;
                }

                // maxHeight starts from the start item's height and becomes the page height below.
                if (curr_item.ItemRect.Height > maxHeight)
                {
                    maxHeight = curr_item.ItemRect.Height;
                }

                prevPageItem = curr_item;

                // Next
                start_pos++;
            }

            // When the pass reached the final item, that item's group gets its divider and last
            // index here, because no later boundary exists to trigger them.
            if (prevPageItem != null && prevPageItem.LinearIndex == RENDER.Items.Count - 1)
            {
                ScrollableGroupItem groupItem = GetGroupItem(prevPageItem.GroupIndex);
                groupItem.DividerRect.ApplyChanges(GetDividerPositionX(prevPageItem, false), ListPadding.Top, null, null, false);

                // Last item of group
                FluxExLogger.InfoP("Group:%d1 GroupLastIndex:%d2 DividerPos:(%d3,%d4)", groupItem.GroupIndex, groupItem.LastItemLinearIndex, (int)groupItem.DividerRect.X, (int)groupItem.DividerRect.Y);
                // last item of group but not of datum
                groupItem.LastItemLinearIndex = prevPageItem.LinearIndex;
            }

            // UpdatePageRect sets only X, Y and width. The height is filled in on the next line
            // from the tallest item.
            UpdatePageRect(RENDER.Items.FirstOrDefault(), RENDER.Items.LastOrDefault());

            float currFocusidx = pageRect.Width;

            pageRect.SetChanges(default, default, default, maxHeight);

            shiftMotionRatio.SetDuration(500, CurveType.Basic);

            CheckLoopingCondition();

            // The index window is reset to cover the whole list.
            firstIndex = 0;
            lastIndex = RENDER.Items.Count - 1;
        }

        /// <summary>
        /// Decides whether the list wraps around. Looping needs AutoLoop, FixedFocus, pushback off,
        /// at least 3 items, and a page that, minus one item and the gap that would join the last
        /// item back to the first, still reaches containerRight.
        /// </summary>
        private void CheckLoopingCondition()
        {
            if (AutoLoop == false)
            {
                if (flagLooping == true)
                {
                    SetLoopingOff();
                }
                return;
            }

            ScrollableItem first = RENDER.Items.FirstOrDefault();
            ScrollableItem last = RENDER.Items.LastOrDefault();

            int gap = columnGapPixel;

            // Is it different group ??
            if (last != null &&
                first != null &&
                (last.GroupIndex != first.GroupIndex))
            {
                // The wrap joint counts as a group boundary when the first and last items belong
                // to different groups.
                gap += groupGapPixel;
            }
            var width = (first != null) ? first.ItemRect.Width : (pageRect.Width / RENDER.Items.Count);
            // For example, a page width of 3000, a gap of 20 and a first item width of 300 give
            // 2680, which exceeds a containerRight of 1920, so looping turns on.
            var checkVal = pageRect.Width - (gap + width);

            if (expandListItemsMotionEnabled)
            {
                // While the expand motion is enabled, the test uses the page width at the
                // contracted scale.
                checkVal = checkVal * ListContractScale;
            }

            if (FixedFocus && !PushbackEnabled && RENDER.Items.Count >= 3 && checkVal >= containerRight)
            {
                if (!flagLooping)
                {
                    FluxExLogger.ErrorP("[%d1]flagLooping true", (long)ID);
                    flagLooping = true;
                }
            }
            else
            {
                SetLoopingOff();
            }

            FluxExLogger.InfoP("[%d1]flagLooping:%d2 gap:%d3(listgap:%d4) page:%d5 count:%f1 right:%f2 checkVal:%f3", (long)ID, flagLooping ? 1 : 0, gap, columnGapPixel, RENDER.Items.Count, null, null, null, null, null, pageRect.Width, RENDER.Items.Count, containerRight, checkVal);
        }

        /// <summary>
        /// Stacks the layout vertically from the top padding. Items sit at the padding, each group
        /// title sits above them by titleGapPixel plus the tallest title seen so far in enumeration
        /// order, and the list title sits above the last computed title Y.
        /// </summary>
        private void RearrangeVerticalLayout()
        {
            float locatedNlistY = ListPadding.Top;
            nList.Y = locatedNlistY;

            // Check
            if (RENDER.Items.FirstOrDefault() == null || RENDER.Items.FirstOrDefault().ItemRect.Y != locatedNlistY)
            {
                foreach (var item in RENDER.Items)
                {
                    item.ItemRect.ApplyChanges(null, locatedNlistY, null, null, false);
                }

                // Requested
                needUpdate = true;
            }

            float currReqPosY = locatedNlistY;
            float maxTitleHeight = 0;

            foreach (var groupKVP in RENDER.GroupItems)
            {
                var curr_group = groupKVP.Value;
                if (maxTitleHeight < curr_group.TitleRect.Height)
                {
                    maxTitleHeight = curr_group.TitleRect.Height;
                }
                curr_group.DividerRect.Y = locatedNlistY;
                // For example, a top of 300, a title gap of 10 and a running maximum title height
                // of 40 give a title Y of 250.
                currReqPosY = locatedNlistY - titleGapPixel - maxTitleHeight;
                if (curr_group.TitleRect.Y != currReqPosY)
                {
                    curr_group.TitleRect.sour.Y = curr_group.TitleRect.dest.Y = curr_group.TitleRect.curr.Y = curr_group.TitleRect.Y = currReqPosY;
                    // Clearing the motion name means the next motion decision for this title
                    // starts fresh instead of continuing a stale up or down motion.
                    curr_group.GroupNameMotion.motionName = null;
                }

                // Requested
                needUpdate = true;
            }

            if (RENDER.ListTitle != null)
            {
                // For example, with a title Y of 250, listTitleGapPixel of 20 and a list title
                // height of 50, the list title goes to 180.
                float listTitleReqY = currReqPosY - listTitleGapPixel - (RENDER.ListTitle == null ? 0 : RENDER.ListTitle.ItemRect.Height);
                if (RENDER.ListTitle.ItemRect.Y != listTitleReqY)
                {
                    RENDER.ListTitle.ItemRect.sour.Y = RENDER.ListTitle.ItemRect.dest.Y = RENDER.ListTitle.ItemRect.curr.Y = RENDER.ListTitle.ItemRect.Y = listTitleReqY;
                    // Clearing the name means the next UpdateListTitleDestination call matches
                    // neither "up" nor "down" and starts a new motion from the new Y.
                    RENDER.ListTitle.Motion.motionName = null;
                    RENDER.ListTitle.needUpdate = true;
                }
            }
        }

        private void NotifyPageWidthChange()
        {
            MainEvent e = new MainEvent(RENDER.renderUID, MainEvent.EType.PAGE_SIZE_CHANGED);
            SendEvent(e);
        }

        /// <summary>
        /// Sets the page's X, Y and width from the first and last items, with the height left at 0.
        /// In LTR the page spans first.X to last.Right, so 100 and 2500 give a width of 2400; in
        /// RTL it spans from first.Right back to last.X. Only an actual change in width notifies
        /// listeners and rechecks looping.
        /// </summary>
        private void UpdatePageRect(ScrollableItem first, ScrollableItem last)
        {
            float oldPageWidth = pageRect.Width;
            if (first == null || last == null)
            {
                return;
            }

            if (uiDirection == UIDirection.RTL)
            {
                pageRect.SetChanges(first.ItemRect.Right, first.ItemRect.Y, first.ItemRect.Right - last.ItemRect.X, 0f);
            }
            else
            {
                pageRect.SetChanges(first.ItemRect.X, first.ItemRect.Y, last.ItemRect.Right - first.ItemRect.X, 0f);
            }

            if (pageRect.Width != oldPageWidth)
            {
                //Request to Change App UI Info
                NotifyPageWidthChange();
                CheckLoopingCondition();
            }
        }

        /// <summary>
        /// Creates req.insert.count items from the request's UID, width and height arrays. Each
        /// item starts at the padding origin until a rearrange pass gives it its real X.
        /// </summary>
        private void DoInsert(RenderEvent req)
        {
            int incomingItemCount = req.insert.count;

            FluxExLogger.DebugP("INSERT ITEM %s1 - %d1 insertCount[%d2]", req.linearIndex, req.insert.count, 9999999, 9999999, 9999999, Name);

            // An index equal to Count appends; anything larger is rejected.
            if (req.linearIndex > RENDER.Items.Count)
            {
                FluxExLogger.ErrorP("Exception !! - req.linearIndex [%d1] is greater than Items.Count [%d2]", req.linearIndex, RENDER.Items.Count);
                return;
            }

            if (incomingItemCount <= 0)
            {
                // A count of zero or less is treated as a single item, read from the first array
                // entries.
                incomingItemCount = 1;
                FluxExLogger.ErrorP("Exception !! - Insert Count is zero");
            }

            for (int sub = 0; sub < incomingItemCount; ++sub)
            {
                ScrollableItem item = new ScrollableItem()
                {
                    UID = req.insert.uid[sub],
                    IsScalable = IsScalable,
                    GroupIndex = req.indexGroup,
                    ItemIndex = req.indexItem + sub,
                    LinearIndex = req.linearIndex + sub
                };
                item.ItemRect.ItemFocusScale = FocusedScale;
                if (uiDirection == UIDirection.RTL)
                {
                    // In RTL the item's right edge is placed at -ListPadding.Right, with the unit
                    // width converted to pixels.
                    item.ItemRect.InitRectWithUnitWH(-ListPadding.Right - UnitToPixel(req.insert.width[sub]), ListPadding.Top, req.insert.width[sub], req.insert.height[sub]);
                }
                else
                {
                    item.ItemRect.InitRectWithUnitWH(ListPadding.Left, ListPadding.Top, req.insert.width[sub], req.insert.height[sub]);
                }

                int itemsCount = RENDER.Items.Count;

                // The linear indices are consecutive, so the items stay contiguous. For example,
                // with 5 items, inserting 2 at index 5 adds at 5 and then at 6, while inserting 2
                // at index 2 inserts at 2 and then at 3.
                if (item.LinearIndex == itemsCount)
                {
                    RENDER.Items.Add(item);
                }
                else if (item.LinearIndex < itemsCount)
                {
                    RENDER.Items.Insert(item.LinearIndex, item);
                }
            }

            // Marks the focus as changed after any insert, even a rejected one that returned early
            // does not reach here.
            focusChanged = true;
        }
    }
}
