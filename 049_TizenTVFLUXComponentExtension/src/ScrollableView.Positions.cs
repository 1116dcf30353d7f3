/*
 * Computes, frame by frame, the animated X, width, scale and opacity of list items, group titles
 * and dividers in a horizontally scrolling list, and sends changed values to renderCore. Each rect
 * holds sour (value at progress 0), dest (value at progress 1), curr (this frame) and baked (last
 * value renderCore accepted). UpdateItemDestination sets new dest values when focus, edit mode or
 * morphing changes and restarts shiftMotionRatio; the Calculate methods then interpolate curr from
 * that progress and raise needUpdate or needGroupItemUpdate while a motion is still running.
 * REGULAR and RTOL layouts flip the sign of offsets and the edge used for clamping, and
 * MoveFirstToLast rotates firstIndex and lastIndex for looping lists.
 */
using System;
using Tizen.NUI;
using System.Linq;
using Tizen.TV.FLUX;
namespace Tizen.TV.FLUX.Component.Extension
{
    internal partial class ScrollableView : ComponentBase
    {
        /// <summary>
        /// This method calculates nlist's destination with offset.
        /// If the page is narrower than the container, the baseline position is used.
        /// Otherwise the destination is clamped so that the page does not leave the container.
        /// </summary>
        /// <param name="candidateDest">Desired destination</param>
        /// <param name="focusScaleDiff">Additional width caused by the focus scale</param>
        /// <returns></returns>
        private int GetFinalDestination(int candidateDest, int focusScaleDiff = 0)
        {
            // GetDest keeps the requested value unless one of the clamps below replaces it.
            int GetDest = candidateDest;
            int containerWidth = containerRight - containerLeft;
            // The page width includes the paddings, the current pushback and any focus growth.
            // UpdateItemDestination stores PushbackDelta negated in RTOL, so subtracting it there
            // adds the same magnitude. Example: width 1800, pushback 40, paddings 60 and 60,
            // focusScaleDiff 10 gives 1970.
            int pageWidth = (int)(pageRect.Width + (uiDirection == UIDirection.REGULAR ? PushbackDelta : -PushbackDelta) + ListPadding.Left + ListPadding.Right) + focusScaleDiff;
            // A page narrower than the container cannot scroll, so the candidate is ignored and
            // the renderer's baseline is used.
            if (pageWidth < containerWidth)
            {
                GetDest = renderCore.GetPositionBaseline();
            }
            else
            {
                if (uiDirection == UIDirection.RTOL)
                {
                    // In RTOL the destination is kept within [containerRight, containerLeft +
                    // pageWidth]. Example with a container from 0 to 1920 and pageWidth 3000: 1000
                    // becomes 1920, 3500 becomes 3000, and 2500 is kept.
                    if (candidateDest < containerRight)
                    {
                        GetDest = containerRight;
                    }
                    else if (candidateDest > containerLeft + pageWidth)
                    {
                        GetDest = containerLeft + pageWidth;
                    }
                }
                else
                {
                    // In REGULAR the destination is kept within [containerRight - pageWidth,
                    // containerLeft], so neither page edge pulls inside the container. Example
                    // with a container from 0 to 1920 and pageWidth 3000: 100 becomes 0, -1500
                    // becomes -1080, and -500 is kept.
                    if (candidateDest > containerLeft)
                    {
                        GetDest = containerLeft;
                    }
                    else if (candidateDest < containerRight - pageWidth)
                    {
                        GetDest = containerRight - pageWidth;
                    }
                }
            }
            int pageListPaddingWidth = ListPadding.Left + ListPadding.Right;
            // Logging only; it does not affect the returned value.
            FluxExLogger.DebugP("[%s1] FINAL[%d5] dest[%d1] page.w[%f1] list.w[%d3] paddings[%d4] pushback[%f2]",
                candidateDest, 9999999L, containerRight - containerLeft, pageListPaddingWidth, GetDest,
                Name, null, null, null, null,
                pageRect.Width, PushbackDelta);
            return GetDest;
        }

        /// <summary>
        /// Moves the item's curr.X from sour.X toward dest.X by the shared shift progress. It is
        /// skipped while the item is being dragged, so the drag position is not overwritten.
        /// </summary>
        private void CalculateX(ScrollableItem item, float progress)
        {
            if (item.IsDragging)
                return;


            // An item already at its target leaves needUpdate untouched, so a settled list stops
            // requesting frames.
            if (item.ItemRect.curr.X == item.ItemRect.dest.X)
                return;

            float destination = item.ItemRect.sour.X;

            if (progress <= 0)
            {
                destination = item.ItemRect.sour.X;
                // Progress 0 means the motion has not started yet; the start value is held and
                // another frame is requested.
                this.needUpdate = true;
            }
            else
                if (progress >= 1)
            {
                destination = item.ItemRect.dest.X;
                // On completion sour.X is moved to the target, so a later motion starts from the
                // settled position.
                item.ItemRect.sour.X = destination;
            }
            else
            {
                // Example: with sour 100, dest 300 and a curve that maps 0.5 to 0.5, progress 0.5
                // gives 200.
                destination = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.X, item.ItemRect.dest.X,
                    progress, shiftMotionRatio.curveType);
                this.needUpdate = true;
            }

            item.ItemRect.curr.X = destination;
        }

        /// <summary>
        /// Same interpolation as CalculateX, but for width and without the dragging check; the
        /// width motion also runs on shiftMotionRatio.
        /// </summary>
        private void CalculateWidth(ScrollableItem item, float progress)
        {
            if (item.ItemRect.curr.Width == item.ItemRect.dest.Width)
                return;

            float destination = item.ItemRect.sour.Width;

            if (progress <= 0)
            {
                destination = item.ItemRect.sour.Width;
                this.needUpdate = true;
            }
            else
            if (progress >= 1)
            {
                // The chained assignment moves sour.Width to the target as well, so the next
                // motion starts from the finished width.
                destination = item.ItemRect.sour.Width = item.ItemRect.dest.Width;
            }
            else
            {
                destination = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.Width, item.ItemRect.dest.Width, progress, shiftMotionRatio.curveType);
                this.needUpdate = true;
            }

            item.ItemRect.curr.Width = destination;
        }

        /// <summary>
        /// Interpolates scale with the item's own FocusMotion rather than the shared shift motion,
        /// so focus zoom and position shifts can run with different timing.
        /// </summary>
        private void CalculateScale(ScrollableItem item)
        {
            // Only a curr exactly 0.000001 below dest is snapped here, and FocusMotion is cleared
            // with duration 0. Any other difference goes through the interpolation below.
            if (item.ItemRect.curr.Scale == item.ItemRect.dest.Scale - 0.000001f)
            {
                item.ItemRect.curr.Scale = item.ItemRect.dest.Scale;
                item.FocusMotion.SetDuration(0);
                return;
            }

            // CurrentProgress takes the motion by ref and returns its progress; values at or below
            // 0 and at or above 1 are handled as the motion's ends.
            float progress = CurveFunction.CurrentProgress(ref item.FocusMotion);
            float destination = item.ItemRect.sour.Scale;

            if (progress <= 0)
            {
                destination = item.ItemRect.sour.Scale;
                this.needUpdate = true;
            }
            else
            if (progress >= 1)
            {
                // Unlike CalculateX, sour.Scale is not advanced on completion; BindFocusMotion or
                // a later motion is left to set it.
                destination = item.ItemRect.dest.Scale;
            }
            else
            {
                destination = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.Scale, item.ItemRect.dest.Scale, progress, item.FocusMotion.curveType);
                this.needUpdate = true;
            }

            item.ItemRect.curr.Scale = destination;
        }

        /// <summary>
        /// Places a group title. X is either pinned to the container's leading edge while the group
        /// scrolls past it, or follows shiftProgress. Y follows the group's GroupNameMotion. A
        /// changed position goes to renderCore, and so does the clone title's position when one
        /// exists.
        /// </summary>
        private void CalculateGroupTitlePosition(ScrollableGroupItem group, float shiftProgress)
        {
            // Whether or not the position of group title needs to be fixed
            bool flagFreezeTitlePositionX = ShouldFreezeGroupTitlePositionX(group);
            // Work here runs only when the pinned state flips, not on every frame.
            if (group.isTitlePositionXFreezed != flagFreezeTitlePositionX)
            {
                FluxExLogger.InfoP("[%d1] Group(%d2).Fixed changed(%d3) FirstVisGI:%d4",
                    this.ID, group.GroupIndex, Convert.ToInt32(flagFreezeTitlePositionX), FirstVisibleGroupIndex);
                group.isTitlePositionXFreezed = flagFreezeTitlePositionX;
                if (group.isTitlePositionXFreezed)
                {
                    // animation motion
                    if (FlagFocus == true && group.GroupNameMotion.motionName != "up")
                    {
                        // A newly pinned title gets the focus-appear motion only while the list
                        // has focus and the title is not already in its "up" motion.
                        BindGroupTitleFocusMotion(group); // appear focus
                    }
                }
                else if (!group.isTitlePositionXFreezed)
                {
                    // On unpinning, an existing clone title is faded out; otherwise the title
                    // itself gets its appear motion.
                    if (group.HasCloneTitle) group.CloneGroupTitleItem.SetOpacitiy(0);
                    else
                    {
                        FluxExLogger.InfoP("[%d1] GroupTitle(%d2) SetGroupTitleAppearMotion",
                            this.ID, group.GroupIndex);
                        SetGroupTitleAppearMotion(group, false);
                    }
                }
                // Y is snapped to its target whenever the pinned state changes, so a half-finished
                // vertical motion does not carry across the switch.
                group.TitleRect.curr.Y = group.TitleRect.dest.Y;
            }

            // Case where there is no group title component
            if (group.GroupNameComponentID == 0) group.TitleRect.curr.X = (float)group.TitleRect.dest.X;
            else
            {
                // Progress of the group title motion
                float progressGroupNameMotion = CurveFunction.CurrentProgress(ref group.GroupNameMotion);
                // These flags record whether each axis has settled; GroupNameMotion is marked done
                // only when both have.
                bool isGroupTitleXUnchanged = false, isGroupTitleYUnchanged = false;

                if (group.isTitlePositionXFreezed)
                {
                    float groupTitleLeft;
                    if (this.UIDirection == UIDirection.RTOL)
                    {
                        // For RTOL, the title's right edge is held at containerRight -
                        // ListPadding.Left on screen, and scrollPosition is subtracted to turn
                        // that into list coordinates. Example: containerRight 1920, title width
                        // 200, scroll -500, padding 60 gives 2160, which appears on screen at 1660
                        // to 1860.
                        groupTitleLeft = containerRight - group.TitleRect.Width
                            - renderCore.scrollPosition.curr - ListPadding.Left;
                    }
                    else
                    {
                        // For REGULAR, the title's screen left is held at ListPadding.Left.
                        // Example: padding 60 with scroll -500 gives 560.
                        groupTitleLeft = ListPadding.Left - renderCore.scrollPosition.curr;
                    }
                    group.TitleRect.curr.X = groupTitleLeft;
                }
                else
                {
                    // A difference within 0.01 counts as arrived; the value is snapped so later
                    // exact comparisons with baked values settle.
                    if (Math.Abs(group.TitleRect.curr.X - group.TitleRect.dest.X) <= 0.01f)
                    {
                        group.TitleRect.curr.X = group.TitleRect.dest.X;
                        isGroupTitleXUnchanged = true;
                    }
                    else
                    {
                        // This uses the same shift progress as the items, so the title moves in
                        // step with its group. sour.X is not advanced here when the motion ends.
                        if (shiftProgress <= 0)
                        {
                            group.TitleRect.curr.X = group.TitleRect.sour.X;
                            needGroupItemUpdate = true;
                        }
                        else
                        if (shiftProgress >= 1)
                        {
                            group.TitleRect.curr.X = group.TitleRect.dest.X;
                        }
                        else
                        {
                            group.TitleRect.curr.X = CurveFunction.CalculateCurrentFloatFixed(group.TitleRect.sour.X,
                                    group.TitleRect.dest.X, shiftProgress, shiftMotionRatio.curveType);
                            needGroupItemUpdate = true;
                        }
                    }
                }

                float group_title_x = group.TitleRect.curr.X;
                // While the expand motion is enabled the title X is scaled with nList. For
                // non-REGULAR layouts it is also moved left by the width lost to scaling. Example:
                // X 1000, scale 0.9 and width 200 give 900 in REGULAR and 880 otherwise.
                if (this.expandListItemsMotionEnabled)
                {
                    //title expander offset
                    group_title_x = group.TitleRect.curr.X * nList.curr.Scale;
                    if (this.UIDirection != UIDirection.REGULAR)
                    {
                        float expanderOffset = group.TitleRect.Width * (1.0f - nList.curr.Scale);
                        group_title_x -= expanderOffset;
                    }
                }

                // Y uses the same snap-then-interpolate steps as X, but with GroupNameMotion's
                // progress and curve.
                if (Math.Abs(group.TitleRect.curr.Y - group.TitleRect.dest.Y) <= 0.01f)
                {
                    group.TitleRect.curr.Y = group.TitleRect.dest.Y;
                    isGroupTitleYUnchanged = true;
                }
                else
                {
                    if (progressGroupNameMotion <= 0)
                    {
                        group.TitleRect.curr.Y = group.TitleRect.sour.Y;
                        needGroupItemUpdate = true;
                    }
                    else
                    if (progressGroupNameMotion >= 1)
                    {
                        group.TitleRect.curr.Y = group.TitleRect.dest.Y;
                    }
                    else
                    {
                        group.TitleRect.curr.Y = CurveFunction.CalculateCurrentFloatFixed(group.TitleRect.sour.Y, group.TitleRect.dest.Y, progressGroupNameMotion, group.GroupNameMotion.curveType);
                        needGroupItemUpdate = true;
                    }
                }

                // Once neither axis has anything left to do, the title motion is closed so its
                // progress stops being evaluated as in flight.
                if (isGroupTitleXUnchanged && isGroupTitleYUnchanged)
                    group.GroupNameMotion.SetDone();

                // A position is sent only when it differs from the baked one. baked is updated
                // only when UpdatePosition returns true, so a failed update or a null renderCore
                // is tried again on the next frame.
                if (group.TitleRect.baked.X != group_title_x || !(group.TitleRect.baked.Y == group.TitleRect.curr.Y))
                {
                    // vCalculatePos is a shared scratch vector that is reused across calls rather
                    // than allocated each frame.
                    vCalculatePos.X = group_title_x;
                    vCalculatePos.Y = group.TitleRect.curr.Y;
                    vCalculatePos.Z = 0.0f;
                    if (renderCore?.UpdatePosition(group.GroupNameComponentID, vCalculatePos) ?? false)
                    {
                        group.TitleRect.baked.X = vCalculatePos.X;
                        group.TitleRect.baked.Y = group.TitleRect.curr.Y;
                    }
                }

                if (group.HasCloneTitle)
                {
                    // The clone title sits at the group's laid-out TitleRect position rather than
                    // at curr. It is scaled with nList like the title, but without the RTOL
                    // expander offset.
                    float final_clone_group_title_x = this.expandListItemsMotionEnabled ? group.TitleRect.X * nList.curr.Scale : group.TitleRect.X;
                    if (group.CloneGroupTitleItem.TitleRect.baked.X != final_clone_group_title_x || !(group.CloneGroupTitleItem.TitleRect.baked.Y == group.TitleRect.Y))
                    {
                        vCalculatePos.X = final_clone_group_title_x;
                        vCalculatePos.Y = (float)group.TitleRect.Y;
                        // Z is not reset here; it keeps the 0 written at 272 or at an earlier
                        // frame's 272.
                        if (renderCore?.UpdatePosition(group.CloneGroupTitleItem.GroupNameComponentID, vCalculatePos) ?? false)
                        {
                            group.CloneGroupTitleItem.TitleRect.baked.X = vCalculatePos.X;
                            group.CloneGroupTitleItem.TitleRect.baked.Y = vCalculatePos.Y;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scales the focused group's title to 1 ("up") and other titles back to
        /// GroupTitleNormalScaleValue ("down"). motionName serves as the state, so a motion
        /// restarts only on a transition. The interpolated scale then goes to renderCore.
        /// </summary>
        private void UpdateAndCalculateGroupTitleScale(ScrollableGroupItem groupItem, bool delay)
        {
            float progress; // focus has high priority

            // When FlagFocus is true, CurrentFocusedItem is read directly to compare groups.
            if (FlagFocus == true && CurrentFocusedItem.GroupIndex == groupItem.GroupIndex)
            {
                // rollback as default setting.
                if (groupItem.GroupNameScaleMotion.motionName != "up")
                {
                    // Starting from the current scale lets an interrupted "down" motion reverse
                    // smoothly rather than jump.
                    groupItem.TitleRect.sour.Scale = groupItem.TitleRect.curr.Scale;
                    groupItem.TitleRect.dest.Scale = 1; // original setting
                    if (delay)
                    {
                        // With delay set, the scale-up waits GroupTitleMotionDelay before it
                        // begins.
                        groupItem.GroupNameScaleMotion.SetDelayedDuration(GroupTitleScaleMotionDuration, GroupTitleMotionDelay, CurveType.Basic); // delay
                    }
                    else
                    {
                        groupItem.GroupNameScaleMotion.SetDuration(GroupTitleScaleMotionDuration, CurveType.Basic); // duration
                    }
                    groupItem.GroupNameScaleMotion.motionName = "up";
                }

            }
            else
            {
                // A title already in "down" matches no case, so its running motion continues
                // untouched.
                switch (groupItem.GroupNameScaleMotion.motionName)
                {
                    case "up":
                        groupItem.TitleRect.sour.Scale = groupItem.TitleRect.curr.Scale;
                        groupItem.TitleRect.dest.Scale = GroupTitleNormalScaleValue;
                        groupItem.GroupNameScaleMotion.SetDuration(GroupTitleScaleMotionDuration, CurveType.Basic); // duration
                        groupItem.GroupNameScaleMotion.motionName = "down";
                        break;
                    // No motion yet
                    case null:
                        // On the first call no motion has been named yet. Every scale value is set
                        // to the normal value and the motion is marked done, so the title appears
                        // without animating.
                        groupItem.TitleRect.sour.Scale = groupItem.TitleRect.dest.Scale = groupItem.TitleRect.curr.Scale = GroupTitleNormalScaleValue;
                        groupItem.GroupNameScaleMotion.motionName = "down";
                        groupItem.GroupNameScaleMotion.SetDone();
                        break;
                }
            }


            // Progress of the group title scale motion
            progress = CurveFunction.CurrentProgress(ref groupItem.GroupNameScaleMotion);

            // Same three-way interpolation as the item calculators, driven by
            // GroupNameScaleMotion.
            if (progress <= 0)
            {
                groupItem.TitleRect.curr.Scale = groupItem.TitleRect.sour.Scale;
                needGroupItemUpdate = true;
            }
            else
            if (progress >= 1)
            {
                groupItem.TitleRect.curr.Scale = groupItem.TitleRect.dest.Scale;
            }
            else
            {
                groupItem.TitleRect.curr.Scale = CurveFunction.CalculateCurrentFloatFixed(groupItem.TitleRect.sour.Scale, groupItem.TitleRect.dest.Scale, progress, groupItem.GroupNameScaleMotion.curveType);
                needGroupItemUpdate = true;
            }

            // If renderCore rejects the scale, needGroupItemUpdate asks for another pass and baked
            // stays stale, so the same value is sent again.
            if (groupItem.TitleRect.baked.Scale != groupItem.TitleRect.curr.Scale)
            {
                if (renderCore.UpdateScale(groupItem.GroupNameComponentID, new Vector3(groupItem.TitleRect.curr.Scale, groupItem.TitleRect.curr.Scale, groupItem.TitleRect.curr.Scale)) == true)
                {
                    groupItem.TitleRect.baked.Scale = groupItem.TitleRect.curr.Scale;
                }
                else
                {
                    needGroupItemUpdate = true;
                }
            }
        }

        /// <summary>
        /// Animates a group title's opacity with GroupTitleOpacityMotion and sends it to
        /// renderCore. For a pinned title it also decides whether the clone title should be shown,
        /// then animates the clone through the same method.
        /// </summary>
        private void CalcuateGroupTitleOpacity(ScrollableGroupItem group)
        {
            // A group without a title component has nothing to fade.
            if (group.GroupNameComponentID == 0)
                return;

            float progress = CurveFunction.CurrentProgress(ref group.GroupTitleOpacityMotion);

            if (progress <= 0)
            {
                group.TitleRect.curr.Opacity = group.TitleRect.sour.Opacity;
                needGroupItemUpdate = true;
            }
            else
            if (progress >= 1)
            {
                group.TitleRect.curr.Opacity = group.TitleRect.dest.Opacity;
            }
            else
            {
                group.TitleRect.curr.Opacity = CurveFunction.CalculateCurrentFloatFixed(group.TitleRect.sour.Opacity, group.TitleRect.dest.Opacity, progress, group.GroupTitleOpacityMotion.curveType);
                needGroupItemUpdate = true;
            }

            // baked is updated only when UpdateOpacity returns true; otherwise another pass is
            // requested.
            if (group.TitleRect.baked.Opacity != group.TitleRect.curr.Opacity)
            {
                if (renderCore.UpdateOpacity(group.GroupNameComponentID, group.TitleRect.curr.Opacity))
                {
                    group.TitleRect.baked.Opacity = group.TitleRect.curr.Opacity;
                }
                else
                {
                    needGroupItemUpdate = true;
                }
            }

            if (group.HasCloneTitle)
            {
                if (group.isTitlePositionXFreezed)
                {
                    // The clone counts as visible when the laid-out title position has separated
                    // from the pinned one. In REGULAR it must lie past the pinned title's right
                    // edge; in RTOL it must lie to the left of the pinned X. Example in REGULAR:
                    // laid-out 800, pinned 560, width 200, and 800 > 760, so it is visible.
                    float orgTitlePosX = group.TitleRect.X;
                    float currPosX = group.TitleRect.curr.X;
                    bool isCloneTitleVisible =
                        this.UIDirection == UIDirection.REGULAR ?
                        orgTitlePosX > currPosX + group.TitleRect.Width :
                        orgTitlePosX < currPosX;

                    // On the screen
                    if (isCloneTitleVisible &&
                        group.CloneGroupTitleItem.TitleRect.dest.Opacity != 1.0f &&
                        IsInVisibleRange(group.FirstItemLinearIndex, false) &&
                        IsInVisibleRange(group.LastItemLinearIndex, true))
                    {
                        // The clone fades in only if it is not already targeting 1 and the group's
                        // first and last items are both in the visible range.
                        group.CloneGroupTitleItem.SetOpacitiy(1.0f);
                    }
                    else
                    // Not on screen
                    if (!isCloneTitleVisible &&
                       group.CloneGroupTitleItem.TitleRect.dest.Opacity != 0.0f)
                    {
                        // Checking dest first avoids restarting a fade that is already heading to
                        // 0.
                        group.CloneGroupTitleItem.SetOpacitiy(0);
                    }
                }
                // The clone is itself a ScrollableGroupItem, so the same opacity interpolation and
                // renderCore update run on it.
                CalcuateGroupTitleOpacity(group.CloneGroupTitleItem);
            }
        }

        /// <summary>
        /// Reports whether a looping group's title overlaps the title of the group just before its
        /// first item. Pinned titles, single-group lists and non-looping lists always return false.
        /// </summary>
        private bool IsGroupTitleOverlappedWithPrevGroupTitle(ScrollableGroupItem group)
        {
            // Single group or not looping
            if (RENDER.GroupItems.Count <= 1 ||
                flagLooping == false ||
                group.isTitlePositionXFreezed)
                return false;

            // Group item came from next cycle
            var prevItem = RENDER.Items.ElementAtOrDefault(GetPrevItemLinearIndexOf(group.FirstItemLinearIndex));

            // With no previous item, a previous item in the same group, or a group that is no
            // longer registered, there is nothing to overlap.
            if (prevItem == null ||
                prevItem.GroupIndex == group.GroupIndex ||
                RENDER.GroupItems.ContainsKey(prevItem.GroupIndex) == false)
                return false;

            // The prevItem.GroupIndex check above ensures this lookup has a registered group.
            var prevGroup = GetGroupItem(prevItem.GroupIndex);

            // Adding scrollPosition.dest compares the titles where they will sit when the scroll
            // finishes, not where they are now. mineLeftX and otherLeftX hold X plus width, the
            // far edge of each title.
            float mineX = group.TitleRect.curr.X + renderCore.scrollPosition.dest;
            float mineLeftX = mineX + group.TitleRect.Width;
            float otherX = prevGroup.TitleRect.curr.X + renderCore.scrollPosition.dest;
            float otherLeftX = otherX + prevGroup.TitleRect.Width;

            // This is an inclusive interval test. Example: spans 100 to 300 and 250 to 450
            // overlap, so it returns true; touching edges also count.
            return mineLeftX >= otherX && mineX <= otherLeftX;
        }

        /// <summary>
        /// Detects a looping group whose items wrap around the seam, so its last item is laid out
        /// before its first.
        /// </summary>
        private bool NeedLoopGroupTitles(ScrollableGroupItem scrollableGroupItem)
        {
            if (flagLooping == false ||
                RENDER.GroupItems.Count == 1 ||
                scrollableGroupItem == null)
                return false;

            // A group with a single item cannot wrap.
            if (scrollableGroupItem.FirstItemLinearIndex == scrollableGroupItem.LastItemLinearIndex)
                return false;

            // Group item not on screen
            var firstItem = RENDER.Items.ElementAtOrDefault(scrollableGroupItem.FirstItemLinearIndex);
            var lastItem = RENDER.Items.ElementAtOrDefault(scrollableGroupItem.LastItemLinearIndex);

            if (firstItem == null || lastItem == null)
                return false;

            // Both end items must have a bind requested or completed before their layout X is
            // used.
            if (IsBindItemRequestedOrCompleted(scrollableGroupItem.FirstItemLinearIndex) == false ||
                IsBindItemRequestedOrCompleted(scrollableGroupItem.LastItemLinearIndex) == false)
                return false;

            var firstX = firstItem.ItemRect.X;
            var lastX = lastItem.ItemRect.X;

            // In REGULAR the last item sitting at or left of the first means the group crosses the
            // loop seam. Example: first at 3000 and last at 200 returns true. RTOL uses the
            // mirrored test.
            var legacy_rule =
                this.UIDirection == UIDirection.REGULAR ?
                lastX <= firstX :
                firstX <= lastX;


            return legacy_rule;
        }

        /// <summary>
        /// Decides whether a group title should be pinned to the leading edge: it is pinned always
        /// when only one group exists, otherwise once the title scrolls to or past the padding
        /// edge.
        /// </summary>
        private bool ShouldFreezeGroupTitlePositionX(ScrollableGroupItem groupName)
        {
            // Single Group
            if (RENDER.GroupItems.Count == 1)
            {
                // With a single group the title stays pinned regardless of scroll.
                return true;
            }

            // Check group title X
            bool groupNameFixed = false;
            if (this.UIDirection == UIDirection.REGULAR)
            {
                // REGULAR pins once the title's screen left reaches ListPadding.Left. Example:
                // TitleRect.X 400, scroll -350 and padding 60 give 50 <= 60, so it is pinned.
                if (groupName.TitleRect.X + renderCore.scrollPosition.curr <= ListPadding.Left)
                {
                    groupNameFixed = true;
                }
            }
            else
            {
                // RTOL pins once the title's screen right edge passes containerRight -
                // ListPadding.Left. This matches the pinned position computed in
                // CalculateGroupTitlePosition.
                var x = groupName.TitleRect.X + renderCore.scrollPosition.curr;
                var titleRight = x + groupName.TitleRect.Width;
                var rightLimit = containerRight - (float)ListPadding.Left;

                if (rightLimit < titleRight)
                {
                    groupNameFixed = true;
                }
            }

            return groupNameFixed;
        }

        /// <summary>
        /// Positions a group's divider. It follows the group's last item when that item exists
        /// outside edit mode; otherwise it is moved from curr by the pushback that the next group's
        /// title currently shows.
        /// </summary>
        private void CalculateDividerPosition(ScrollableGroupItem groupItem)
        {
            // A group without a divider component is skipped.
            if (groupItem.groupDividerID == 0)
                return;


            float deltaX = 0;

            // A pushback offset applies only in edit mode, or while focused with pushback and
            // focus effects enabled.
            if (inEditMode ||
                (PushbackEnabled &&
           InputDeviceManager.Instance.FocusEffectEnabled && FlagFocus == true))
            {
                ScrollableItem focusedItem = CurrentFocusedItem;
                ScrollableGroupItem nextGroup;
                var hasNextGroup = RENDER.GroupItems.TryGetValue(groupItem.GroupIndex + 1, out nextGroup) &&
                    nextGroup != null;
                // Only dividers at or after the focused group get the offset. It is the distance
                // the next group's title currently sits from its laid-out X.
                if (hasNextGroup && focusedItem != null && groupItem.GroupIndex >= focusedItem.GroupIndex)
                {
                    deltaX = nextGroup.TitleRect.curr.X - nextGroup.TitleRect.X;
                }
            }

            // last item of group
            var lastItem = RENDER.Items.ElementAtOrDefault(groupItem.LastItemLinearIndex);

            float destX;
            // Outside edit mode the last item's position decides the divider, and deltaX is not
            // used.
            if (lastItem != null && inEditMode == false)
            {
                destX = GetDividerPositionX(lastItem, true);
            }
            else
            {
                destX = groupItem.DividerRect.curr.X + deltaX;
            }


            // Same baked-value rule as the titles: baked changes only after renderCore accepts the
            // position.
            if (groupItem.DividerRect.baked.X != destX)
            {
                vCalculatePos.X = destX;
                vCalculatePos.Y = (float)groupItem.DividerRect.Y;
                vCalculatePos.Z = 0.0f;
                if (renderCore?.UpdatePosition(groupItem.groupDividerID, vCalculatePos) ?? false)
                {
                    groupItem.DividerRect.baked.X = destX;
                }
            }
        }

        /// <summary>
        /// Calcuate each items destination when focus is changed
        /// </summary>
        /// <param name="focusIndex">Current focus index(abosulute index)</param>
        /// <param name="flagFocus">Focus is updated or not</param>
        private void UpdateItemDestination(int focusIndex, bool? flagFocus)
        {
            // The early return covers an unchanged focus index without focusChanged set, or an
            // index beyond the item count. && binds tighter than ||, so the two conditions are
            // separate.
            if (MotionUpIndex == focusIndex && focusChanged == false ||
                focusIndex >= RENDER.Items.Count)
            {
                FluxExLogger.DebugP("RETURN MotionUpIndex[%d3] focusIndex[%d1] focusChanged[%s1] ItemCount[%d2]",
                    focusIndex, RENDER.Items.Count, MotionUpIndex, 9999999L, 9999999L, focusChanged ? "TRUE" : "FALSE");
                return;
            }
            // Calculate each items destination changed
            if (!(PushbackEnabled == false &&
                inEditMode == false &&
                outEditMode == false &&
                onGoingMorphing == false) || isDraggingMode)
            {
                // This branch runs when pushback is enabled, edit mode is entering or leaving,
                // morphing is under way, or dragging is active. pushbackDistance starts at 0 and
                // takes a value only at the focused item.
                float deltaCloneWidth = 0, pushbackDistance = 0;

                // Try to change the destination by cycle
                for (int i = 0; i < RENDER.Items.Count; i++)
                {
                    // Items are visited from firstIndex around the loop. Those before the focused
                    // item keep a pushback of 0, and those after it get the full distance.
                    // Example: 5 items with firstIndex 3 are visited as 3, 4, 0, 1, 2.
                    var item = RENDER.Items.ElementAtOrDefault((this.firstIndex + i) % RENDER.Items.Count);
                    if (item == null)
                        continue;

                    var rect = item.ItemRect;

                    // Copying curr into sour makes the new motion start from wherever each item is
                    // now, even mid-animation.
                    item.ItemRect.sour.X = item.ItemRect.curr.X;
                    item.ItemRect.sour.Width = item.ItemRect.curr.Width;

                    // The focused item is matched by its wrapped index. preEditMode also selects
                    // it when flagFocus is not true.
                    if ((flagFocus == true || preEditMode == true) && (this.firstIndex + i) % RENDER.Items.Count == focusIndex)
                    {
                       FluxExLogger.DebugP("RETURN FocusIndex [%d1] UID [%d2] inEditMode[%s1] editModeExit[%s2]",
                           focusIndex, item.UID, 9999999L, 9999999L, 9999999L, inEditMode?"TRUE": "FALSE", outEditMode ? "TRUE" : "FALSE");
                        // Recalculate the destination of focused object by edit mode
                        float deltaCloneHalf = 0.0f;
                        if (inEditMode || outEditMode)
                        {
                            // Entering or leaving edit mode adds editModeGap to the space opened
                            // around the focused item.
                            deltaCloneWidth += editModeGap;
                        }
                        // Width change of a morphing item
                        float morphingOffset = 0.0f;
                        if (item.ongoingMorphing)
                        {
                            // morphingOffset is how much a morphing item's width grows from its
                            // laid-out width to its target width.
                            morphingOffset = rect.dest.Width - rect.Width;
                        }
                        if (PushbackEnabled &&
                          InputDeviceManager.Instance.FocusEffectEnabled)
                        {
                            float focusOffset = 0.0f;
                            if (item.ongoingMorphing)
                            {
                                // A morphing item's focus growth is measured on its target width,
                                // so the scaled growth matches the size it is morphing to.
                                focusOffset = rect.ScaledDestWidth - rect.dest.Width;
                            }
                            else
                            {
                                focusOffset = rect.ScaledWidth - rect.Width;
                            }
                            deltaCloneWidth += focusOffset;

                            if (uiDirection == UIDirection.RTOL)
                            {
                                // RTOL mirrors the REGULAR offsets with negative values. Here the
                                // half shift also includes the full morphing offset.
                                pushbackDistance = -(deltaCloneWidth + morphingOffset);
                                deltaCloneHalf = -(deltaCloneWidth / 2.0f + morphingOffset);
                            }
                            else
                            {
                                // In REGULAR the focused item moves by half its growth, which
                                // keeps it centred, and the items after it move by the full growth
                                // plus morphing. Example: width 300 scaled to 330 gives a half
                                // shift of 15 and a pushback of 30.
                                deltaCloneHalf = deltaCloneWidth / 2.0f;
                                pushbackDistance = deltaCloneWidth + morphingOffset;
                            }
                        }
                        else
                        {
                            if (item.ongoingMorphing)// this is morphing pushback
                            {
                                deltaCloneWidth += morphingOffset;
                                if (uiDirection == UIDirection.RTOL)
                                {
                                    pushbackDistance = -deltaCloneWidth;
                                    deltaCloneHalf = pushbackDistance;
                                }
                                else
                                {
                                    // For REGULAR morphing without focus effects, the focused item
                                    // keeps its X (a half shift of 0) and only the items after it
                                    // move.
                                    pushbackDistance = deltaCloneWidth;
                                }
                            }
                            else
                            {
                                // Without focus effects or morphing, only the edit-mode gap
                                // applies: the focused item moves by half of it and the items
                                // after it by all of it.
                                pushbackDistance = deltaCloneWidth;
                                deltaCloneHalf = deltaCloneWidth / 2.0f;
                                if (uiDirection == UIDirection.RTOL)
                                {
                                    pushbackDistance = -pushbackDistance;
                                    deltaCloneHalf = -deltaCloneHalf;
                                }
                            }
                        }

                        // The destination is measured from the laid-out X, not from curr, so
                        // repeated focus changes do not accumulate offsets.
                        item.ItemRect.dest.X = item.ItemRect.X + deltaCloneHalf;
                        BindFocusMotion(item, focusIndex);
                    }
                    else
                    {
                        // Calculate each items destination without considering focused items
                        item.ItemRect.dest.X = item.ItemRect.X + pushbackDistance;
                        // A morphing item that is not focused returns to its laid-out width, and
                        // both the item and the list morphing flags are cleared.
                        if (item.ongoingMorphing)
                        {
                            item.ItemRect.dest.Width = item.ItemRect.Width;
                            item.ongoingMorphing = false;
                            onGoingMorphing = false;
                        }
                    }
                }
                // GetFinalDestination reads PushbackDelta to widen the page by the current
                // pushback.
                PushbackDelta = pushbackDistance;

                // On focus loss the item that held focus, tracked by MotionUpIndex, has its focus
                // motion unbound. GestureScrollMode passes false instead of preEditMode.
                if (flagFocus.HasValue && flagFocus == false && MotionUpIndex >= 0)
                {
                    var unfocusItem = RENDER.Items.ElementAtOrDefault(MotionUpIndex);
                    if (unfocusItem != null)
                    {
                        UnbindFocusMotion(unfocusItem,
                            GestureScrollMode ? false : preEditMode);
                    }
                    else
                    {
                        FluxExLogger.ErrorP("[%s1] MotionUpIndex[%d1] is not in RENER.Items count[%d2]",
                            MotionUpIndex, RENDER.Items.Count, 9999999L, 9999999L, 9999999L, Name);
                    }
                }
                outEditMode = false;

                // Restarting shiftMotionRatio with 500 and the Basic curve drives CalculateX,
                // CalculateWidth and the title X toward the new destinations.
                shiftMotionRatio.SetDuration(500, CurveType.Basic);
            }
            else
            {
                // Without pushback, edit mode or morphing, destinations are left as they are and
                // only the focus motion is bound or unbound. A null flagFocus does neither.
                if (flagFocus == true)
                {
                    if (CurrentFocusedItem != null)
                    {
                        BindFocusMotion(CurrentFocusedItem, focusIndex);
                    }
                    else
                    {
                        FluxExLogger.ErrorP("[%s1] focusIndex[%d1] is not in RENER.Items count[%d2]",
                            focusIndex, RENDER.Items.Count, 9999999L, 9999999L, 9999999L, Name);
                    }
                }
                else if (flagFocus != null)
                {
                    // from 0 ~ N
                    if (MotionUpIndex >= 0)
                    {
                        var unfocusItem = RENDER.Items.ElementAtOrDefault(MotionUpIndex);
                        if (unfocusItem != null)
                        {
                            // Focused item becomes unfocused
                            UnbindFocusMotion(unfocusItem,
                                GestureScrollMode ? false : preEditMode);
                        }
                        else
                        {
                            FluxExLogger.ErrorP("[%s1] MotionUpIndex[%d1] is not in RENER.Items count[%d2]",
                                MotionUpIndex, RENDER.Items.Count, 9999999L, 9999999L, 9999999L, Name);
                        }
                    }
                }
            }

            // MotionUpIndex records the focus index, which drives the next call's early return and
            // the choice of item to unbind.
            MotionUpIndex = focusIndex;
            needUpdate = true;
        }

        /// <summary>
        /// For a looping list, moves the first item to just after the last item in the current
        /// direction and rotates the first and last indices. When that item starts or ends a group,
        /// the group title and divider move with it.
        /// </summary>
        private void MoveFirstToLast()
        {
            var lastItem = RENDER.Items.ElementAtOrDefault(lastIndex);
            var firstItem = RENDER.Items.ElementAtOrDefault(firstIndex);
            // Either index falling outside the item list leaves the state unchanged.
            if (lastItem == null || firstItem == null)
                return;

            // Update pivot between first and last
            lastIndex = firstIndex;
            // The old first becomes the last, and the next item becomes first. Example: 5 items
            // with firstIndex 4 give firstIndex 0 and lastIndex 4.
            firstIndex = (firstIndex + 1) % RENDER.Items.Count;

            // Group of the first item
            ScrollableGroupItem groupItem = GetGroupItem(firstItem.GroupIndex);
            // Adjacent items are separated by columnGapPixel. When the moved item starts a
            // different group from the last one, groupGapPixel is added.
            int deltaDiff = columnGapPixel;
            float morphingOffset = 0;
            // With pushback enabled, the item's focus-scaled growth is added to its destination so
            // it keeps clear of a scaled neighbour.
            if (PushbackEnabled)
                morphingOffset = firstItem.ItemRect.ScaledWidth - firstItem.ItemRect.Width;

            if (this.UIDirection == UIDirection.RTOL)
            {
                // Add more interval difference between the first and the last group
                if (lastItem.GroupIndex != firstItem.GroupIndex)
                    deltaDiff += groupGapPixel;

                // Move to the end of last item
                firstItem.ItemRect.ApplyChanges(
                    lastItem.ItemRect.X - deltaDiff - firstItem.ItemRect.Width) ;
                // In RTOL the item ends just left of the last item. Example: last X 500, gap 20
                // and width 300 give 180, and dest.X is then reduced by the scaled growth.
                firstItem.ItemRect.dest.X -= morphingOffset;

                // Move Group Title
                if (firstItem.ItemIndex == 0)
                {
                    // Move new Title Object
                    groupItem.TitleRect.ApplyChanges(
                        firstItem.ItemRect.X + firstItem.ItemRect.Width - groupItem.TitleRect.Width);
                }

                // Move Group Divider
                if (firstItem.LinearIndex == groupItem.LastItemLinearIndex)
                {
                    float newDividerPosX = GetDividerPositionX(firstItem, false);
                    groupItem.DividerRect.ApplyChanges(newDividerPosX);
                }
            }
            else
            {
                // Add more interval difference between the first and the last group
                if (lastItem.GroupIndex != firstItem.GroupIndex)
                    deltaDiff += groupGapPixel;

                // Move to the end of last item
                firstItem.ItemRect.ApplyChanges(lastItem.ItemRect.Right + deltaDiff);
                // In REGULAR the item starts one gap after the last item's right edge, and dest.X
                // moves further right by the scaled growth.
                firstItem.ItemRect.dest.X += morphingOffset;
                // Move Group Title
                if (firstItem.ItemIndex == 0)
                {
                    // Move new Title Object
                    groupItem.TitleRect.ApplyChanges(firstItem.ItemRect.X);
                }
            }


            // Move Group Divider
            if (firstItem.LinearIndex == groupItem.LastItemLinearIndex)
            {
                // This runs in both directions when the moved item is its group's last item, so
                // the divider follows it.
                float newDividerPosX = GetDividerPositionX(firstItem, false);
                groupItem.DividerRect.ApplyChanges(newDividerPosX);
            }

            FluxExLogger.InfoP("[%d1] MoveFirstToLast F:(%d2) L:(%d3) ",
                this.ID, firstIndex, lastIndex);
        }
    }
}
