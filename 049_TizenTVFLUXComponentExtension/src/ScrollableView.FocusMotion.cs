/*
 * Animates focus-related changes in a horizontally scrolling list: it recycles the last rendered
 * slot to the front, scales focused and unfocused items, raises or lowers group titles, fades
 * titles, scales the whole list and places an attached follow view at the focused item. Each
 * motion setter copies the current value into sour, sets dest, starts a timed motion with a curve
 * and stores motionName, so repeating a call for the same target does nothing until another motion
 * is requested. Title raising depends on CheckGroupTitleOverlapWithFocusedItem, which compares
 * title and focused item extents after adding the scroll destination.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;
using System.Linq;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component.Extension
{ 
    internal partial class ScrollableView : ComponentBase
    {
        /// <summary>
        /// Rotates the ring of render slots: the slot at lastIndex becomes the new first and
        /// lastIndex steps back by one, then the recycled item is placed just before the old first
        /// item (to its left in LTR, to its right in RTL). Example with 5 items, firstIndex 0 and
        /// lastIndex 4: firstIndex becomes 4 and lastIndex becomes 3.
        /// </summary>
        private void MoveLastToFirst(bool enableMotion = false)
        {
            // Captured before the indices change, so this is the item the recycled one must sit
            // next to.
            var first = RENDER.Items.ElementAtOrDefault(firstIndex);
            firstIndex = lastIndex;
            // Adding Count before the modulo keeps the result non-negative when lastIndex is 0: (0
            // - 1 + 5) % 5 = 4.
            lastIndex = (lastIndex - 1 + RENDER.Items.Count) % RENDER.Items.Count;

            // firstIndex now holds the former lastIndex, so this is the recycled item.
            var last = RENDER.Items.ElementAtOrDefault(firstIndex);
            if (first == null || last == null)
            {
                return;
            }

            // Neighbours in different groups are separated by the column gap plus the group gap.
            var gap = columnGapPixel;
            if (UIDirection == UIDirection.RTL)
            {
                if (last.GroupIndex != first.GroupIndex)
                {
                    gap += groupGapPixel;
                }

                // In RTL the recycled item starts one gap past the old first item's right edge.
                last.ItemRect.ApplyChanges(first.ItemRect.Right + gap, null, null, null, enableMotion);

                var firstInGroup = GetGroupItem(last.GroupIndex);
                if (last.ItemIndex == 0)
                {
                    // Right-aligns the group title with the item: the title's X is the item's
                    // right edge minus the title width.
                    firstInGroup.TitleRect.ApplyChanges(last.ItemRect.X + last.ItemRect.Width - firstInGroup.TitleRect.Width, null, null, null, enableMotion);
                }

                // When the recycled item closes its group, the divider follows it at once, without
                // motion.
                if (last.LinearIndex == firstInGroup.LastItemLinearIndex)
                {
                    float dividerPositionX = GetDividerPositionX(last, false);
                    firstInGroup.DividerRect.ApplyChanges(dividerPositionX, null, null, null, false);
                }
            }
            else
            {
                if (last.GroupIndex != first.GroupIndex)
                {
                    gap += groupGapPixel;
                }

                // Puts the recycled item's right edge one gap left of the old first item, e.g.
                // first X 100, gap 20, width 200 gives X -120.
                last.ItemRect.ApplyChanges(first.ItemRect.X - gap - last.ItemRect.Width, null, null, null, enableMotion);

                var firstInGroup = GetGroupItem(last.GroupIndex);
                if (last.ItemIndex == 0)
                {
                    firstInGroup.TitleRect.ApplyChanges(last.ItemRect.X, null, null, null, enableMotion);
                    firstInGroup.TitleRect.baked.X = -999999;
                }

                if (last.LinearIndex == firstInGroup.LastItemLinearIndex)
                {
                    float dividerPositionX = GetDividerPositionX(last, false);
                    firstInGroup.DividerRect.ApplyChanges(dividerPositionX, null, null, null, false);
                }
            }
            FluxExLogger.InfoP("[%d1] MoveLastToFirst L:(%d2) F:(%d3)", (long)this.ID, lastIndex, firstIndex);
        }

        /// <summary>
        /// Places the group divider in the gap after the group's last item; with current set it
        /// uses the item's current animated X instead of its laid-out rect. LTR example: right edge
        /// 500, column gap 20, divider width 2, group gap 40 gives 500 + 10 - 1 + 20 = 529, so a
        /// 2-pixel divider spans 529 to 531, centred 30 pixels into the 60-pixel gap.
        /// </summary>
        private float GetDividerPositionX(ScrollableItem lastItemInGroup, bool current = false)
        {
            if (UIDirection == UIDirection.RTL)
            {
                float basePosition = current ? lastItemInGroup.ItemRect.curr.X : lastItemInGroup.ItemRect.Left;
                // The RTL formula mirrors that: left edge minus 31 in the same example, so the
                // divider is centred 30 pixels left of the item.
                return basePosition - (columnGapPixel / 2 + dividerWidthPixel / 2 + groupGapPixel / 2);
            }
            else
            {
                float basePosition = current? lastItemInGroup.ItemRect.curr.X + lastItemInGroup.ItemRect.Width : lastItemInGroup.ItemRect.Right;
                return basePosition + (columnGapPixel / 2 - dividerWidthPixel / 2 + groupGapPixel / 2);
            }
        }
        /// <summary>
        /// True only for indices from 0 to Count - 1.
        /// </summary>
        private bool IsValidIndex(int index)
        {
            if (index < 0) return false;
            if (!(index < RENDER.Items.Count)) return false;
            return true;
        }

        /// <summary>
        /// Computes where the attached follow view should sit: the centre of the focused item,
        /// shifted so a popup of the attached width stays inside the container padding, and sends
        /// it to renderCore when it changed.
        /// </summary>
        private void SetFocusFollowViewPosition()
        {
            ScrollableItem focusedItem = CurrentFocusedItem;
            if (focusedItem == null)
                return;

            // With movement motion enabled the view tracks the item's current, still animating,
            // centre; otherwise it jumps straight to the destination centre.
            if (enableMovementMotionForAttachedView)
            {
                if (focusedItem.IsDragging)
                {
                    // While dragging, X comes from the drag context rather than the item rect,
                    // since the dragged item's rect does not follow the pointer.
                    float newX = CurrentDragContext.DraggingItemX + focusedItem.ItemRect.curr.Width / 2.0f;
                    float newY = focusedItem.ItemRect.curr.Y + focusedItem.ItemRect.Height / 2.0f;
                    // The flag is only raised here; it is cleared only after a successful update
                    // below.
                    if (focusFollowViewPosition.X != newX || focusFollowViewPosition.Y != newY)
                    {
                        focusPosChanged = true;
                    }
                    focusFollowViewPosition.X = newX;
                    focusFollowViewPosition.Y = newY;
                    focusFollowViewPosition.Z = 0f;
                }
                else
                {
                    focusedItem.ItemRect.CurrCenter(ref focusFollowViewPosition, ref focusPosChanged);
                }
            }
            else
            {
                focusedItem.ItemRect.DestCenter(ref focusFollowViewPosition, ref focusPosChanged);
            }

            // PopupWindow is off the scrollable container.
            // Hence the simple  move of focus(top, bottom, left, right) calculation need to apply the scroll position.
            // The horizontal list needs extra motion right/left within the container.
            // Thereby, the popup window does not overlap on attached views. 
            if (attachedViewUnitSizeWidth != 0)
            {
                // Adds the scroll destination to move the follow position into container
                // coordinates before comparing with the container edges; the popup extends half
                // its pixel width to each side.
                float keepoutXPos = focusFollowViewPosition.X + renderCore.scrollPosition.dest;
                int popupViewWidth = DisplayMetrics.Instance.UnitToPixel(attachedViewUnitSizeWidth)/2;
                float popupLeftX = keepoutXPos - popupViewWidth;
                float popupRightX = keepoutXPos + popupViewWidth;
                // padding is positive calculation
                float startPadding = DisplayMetrics.Instance.UnitToPixel((int)attachedViewPadding.Start);
                float endPadding = DisplayMetrics.Instance.UnitToPixel((int)attachedViewPadding.End);
                float leftX = containerLeft + startPadding; 
                float rightX = containerRight - endPadding;

                float newFollowPosX;
                // The shift pushes the popup back inside: e.g. leftX 100 and popupLeftX 60 give
                // +40, and overflow on the right gives a negative shift; the shift is added to the
                // unscrolled position.
                if (popupLeftX < leftX)
                {
                    newFollowPosX = leftX - popupLeftX;
                }
                else if (popupRightX > rightX)
                {
                    newFollowPosX = rightX - popupRightX;
                }
                else
                {
                    newFollowPosX = 0;
                }
                focusFollowViewPosition.X += newFollowPosX;
                focusFollowViewPosition.Y += 0;
            }

            if (focusPosChanged)
            {
                // The position is pushed only off the main thread, and the flag is cleared only if
                // UpdatePosition returns true, so a failed or skipped update is retried on the
                // next call.
                if (!isRunningOnMainThread)
                {
                    if (renderCore.UpdatePosition(FollowComponentID, focusFollowViewPosition))
                    {
                        focusPosChanged = false;
                        FluxExLogger.DebugP("[%s1] UPDATE focusFollowViewPosition PosX [%d1] ", (int)focusFollowViewPosition.X, 9999999L, 9999999L, 9999999L, 9999999L, this.Name);
                    }
                    FluxExLogger.InfoP("[%s1]-item[%d1] CHANGE focusFollowViewPosition PosX [%d2] (tag:%d3) ", focusedItem.LinearIndex, (int)focusFollowViewPosition.X, 9999999L, 9999999L, 9999999L, this.Name, null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "T2");
                }
            }
        }

        /// <summary>
        /// Animates the whole list back to scale 1 with a duration of 500 and the Basic curve; the
        /// "up" name prevents restarting a running expansion.
        /// </summary>
        private void ExpandListScale()
        {
            if (listFocusMotion.motionName != "up")
            {
                nList.sour.Scale = nList.curr.Scale;
                nList.dest.Scale = 1f;
                listFocusMotion.SetDuration(500u, CurveType.Basic);
                listFocusMotion.motionName = "up";
            }
        }

        /// <summary>
        /// Shrinks the list to ListContractScale only when expandListItemsMotionEnabled; otherwise
        /// the "down" motion still starts but targets scale 1.
        /// </summary>
        private void ContractListScale()
        {
            if (listFocusMotion.motionName != "down")
            {
                nList.sour.Scale = nList.curr.Scale;
                nList.dest.Scale = expandListItemsMotionEnabled? ListContractScale : 1f;
                listFocusMotion.motionName = "down";
                listFocusMotion.SetDuration(500u, CurveType.Basic);
            }
        }

        /// <summary>
        /// Scales the newly focused item up to its focus scale and, when a different item at
        /// MotionUpIndex is raised, scales that item back to 1.
        /// </summary>
        private void BindFocusMotion(ScrollableItem item, int focusIndex)
        {
            if (item.ItemRect.curr.Scale != item.ItemRect.ItemFocusScale ||
                item.ItemRect.dest.Scale != item.ItemRect.ItemFocusScale)
            {
                if (item.FocusMotion.motionName != "up")
                {
                    item.ItemRect.sour.Scale = item.ItemRect.curr.Scale;
                    // With the focus effect disabled only sour is updated; motionName stays
                    // unchanged, so a later call with the effect enabled can still start the "up"
                    // motion.
                    if (InputDeviceManager.Instance.FocusEffectEnabled)
                    {
                        item.ItemRect.dest.Scale = item.ItemRect.ItemFocusScale;
                        item.FocusMotion.SetDuration(FocusDuration, CurveType.FocusIn);
                        item.FocusMotion.motionName = "up";
                    }
                    FluxExLogger.DebugP("MOTION UP sour[%f1] , dest[%f2]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, item.ItemRect.sour.Scale, item.ItemRect.dest.Scale);
                }
            }

            if (MotionUpIndex >= 0 && MotionUpIndex != focusIndex)
            {
                // A missing item at MotionUpIndex ends the method; only the scale-down is skipped,
                // since the focused item was handled above.
                var upItem = RENDER.Items.ElementAtOrDefault(MotionUpIndex);
                if (upItem == null)
                {
                    return;
                }

                if (upItem.ItemRect.dest.Scale != 1f)
                {
                    if (upItem.FocusMotion.motionName != "down")
                    {
                        upItem.ItemRect.sour.Scale = upItem.ItemRect.curr.Scale;
                        upItem.ItemRect.dest.Scale = 1f;
                        upItem.FocusMotion.SetDuration(FocusDuration, CurveType.FocusOut);
                        upItem.FocusMotion.motionName = "down";
                        FluxExLogger.DebugP("MOTION DOWN sour[%f1] , dest[%f2]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, item.ItemRect.sour.Scale, item.ItemRect.dest.Scale);
                    }
                }
            }
        }

        /// <summary>
        /// Scales an item down to 1, or to EditModeSelectedScale when bSelect is set, which is also
        /// named "selected_down". Nothing happens when dest is already 1, and because the guard
        /// only checks "down", an item in "selected_down" can be sent down again.
        /// </summary>
        private void UnbindFocusMotion(ScrollableItem item, bool bSelect = false)
        {
            if (item.ItemRect.dest.Scale != 1f)
            {
                if (item.FocusMotion.motionName != "down")
                {
                    item.ItemRect.sour.Scale = item.ItemRect.curr.Scale;
                    item.ItemRect.dest.Scale = bSelect ? EditModeSelectedScale : 1f;
                    item.FocusMotion.SetDuration(FocusDuration, CurveType.FocusOut);
                    item.FocusMotion.motionName = bSelect ? "selected_down" : "down";
                    FluxExLogger.DebugP("MOTION DOWN sour[%f1] , dest[%f2]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, item.ItemRect.sour.Scale, item.ItemRect.dest.Scale);
                }
            }
        }

        /// <summary>
        /// Raises the group title while it overlaps the focused item and lowers it back to its
        /// laid-out TitleRect.Y when it does not.
        /// </summary>
        private void BindGroupTitleFocusMotion(ScrollableGroupItem groupItem)
        {
            bool needToMoveUp = CheckGroupTitleOverlapWithFocusedItem(groupItem);
            FluxExLogger.DebugP("[%d1] %d2 needGroupTitleMoveUp: %d3", (long)this.ID, (long)groupItem.GroupIndex, needToMoveUp ? 1 : 0);

            var fItem = CurrentFocusedItem;
            if (needToMoveUp && groupItem.GroupNameMotion.motionName != "up")
            {
                // The raise equals how far scaling moved the focused item's top, e.g. Y 100 and
                // ScaledY 90 give -10; with no focused item the offset is 0.
                float focusOffsetY = fItem == null ?  0 : fItem.ItemRect.ScaledY - fItem.ItemRect.Y;
                float newY = groupItem.TitleRect.Y + focusOffsetY;

                groupItem.TitleRect.sour.Y = groupItem.TitleRect.curr.Y;
                groupItem.TitleRect.dest.Y = newY;
                groupItem.GroupNameMotion.SetDuration(500u, CurveType.Basic);
                groupItem.GroupNameMotion.motionName = "up";
            }
            else if (!needToMoveUp)
            {
                if (groupItem.GroupNameMotion.motionName != "down")
                {
                    groupItem.TitleRect.sour.Y = groupItem.TitleRect.curr.Y;
                    groupItem.TitleRect.dest.Y = groupItem.TitleRect.Y;
                    groupItem.GroupNameMotion.SetDuration(500u, CurveType.Basic);
                    groupItem.GroupNameMotion.motionName = "down";
                    FluxExLogger.InfoP("[%d1] %d2 Motion Down", (long)this.ID, groupItem.GroupIndex);
                }
            }
        }

        /// <summary>
        /// Lowers a raised title when it no longer overlaps the focused item; a title with a
        /// non-zero GroupNameComponentID that still overlaps stays up, and titles not in the "up"
        /// state are left alone.
        /// </summary>
        private void UnbindGroupTitleFocusMotion(ScrollableGroupItem groupItem)
        {
            if (groupItem.GroupNameMotion.motionName != "down")
            {
                bool needToMoveDown = groupItem.GroupNameComponentID != 0 && CheckGroupTitleOverlapWithFocusedItem(groupItem);
                if (!needToMoveDown)
                {
                    FluxExLogger.InfoP("[%d1] %d2 needGroupTitleMoveDown: %d3", (long)this.ID, groupItem.GroupIndex, needToMoveDown ? 0 : 1);
                    if (groupItem.GroupNameMotion.motionName == "up")
                    {
                        groupItem.TitleRect.sour.Y = groupItem.TitleRect.curr.Y;
                        groupItem.TitleRect.dest.Y = groupItem.TitleRect.Y;
                        groupItem.GroupNameMotion.SetDuration(500u, CurveType.Basic);
                        groupItem.GroupNameMotion.motionName = "down";
                    }
                }
            }
        }

        /// <summary>
        /// Restarts the title fade-in from fully transparent to opaque on a linear curve,
        /// optionally after GroupTitleMotionDelay.
        /// </summary>
        private void SetGroupTitleAppearMotion(ScrollableGroupItem groupItem, bool delay = false)
        {
            if (groupItem.GroupTitleOpacityMotion.motionName != "fadein")
            {
                // Resetting curr as well as sour makes the fade start from 0 even when a fade-out
                // was still running.
                groupItem.TitleRect.curr.Opacity = 0.0f;
                groupItem.TitleRect.sour.Opacity = 0.0f;
                groupItem.TitleRect.dest.Opacity = 1.0f;
                if (delay)
                {
                    groupItem.GroupTitleOpacityMotion.SetDelayedDuration(GroupTitleOpacityMotionDuration, GroupTitleMotionDelay, CurveType.Line);
                }
                else
                {
                    groupItem.GroupTitleOpacityMotion.SetDuration(GroupTitleOpacityMotionDuration, CurveType.Line);
                }
                groupItem.GroupTitleOpacityMotion.motionName = "fadein";
            }
        }

        /// <summary>
        /// Fades the title out from whatever opacity it currently has, so an interrupted fade-in
        /// does not jump.
        /// </summary>
        private void SetGroupTitleDisappearMotion(ScrollableGroupItem groupItem)
        {
            if (groupItem.GroupTitleOpacityMotion.motionName != "fadeout")
            {
                groupItem.TitleRect.sour.Opacity = groupItem.TitleRect.curr.Opacity;
                groupItem.TitleRect.dest.Opacity = 0.0f;
                groupItem.GroupTitleOpacityMotion.SetDuration(GroupTitleOpacityMotionDuration, CurveType.Basic);
                groupItem.GroupTitleOpacityMotion.motionName = "fadeout";
            }
        }

        /// <summary>
        /// Returns false when the view has no focus, there is no focused item or the item belongs
        /// to another group. Otherwise it compares horizontal extents in scrolled coordinates,
        /// using the focused item's scaled destination rect.
        /// </summary>
        private bool CheckGroupTitleOverlapWithFocusedItem(ScrollableGroupItem groupItem)
        {
            if (FlagFocus == false)
            {
                return false;
            }

            var focusedItem = CurrentFocusedItem;
            if (focusedItem == null)
            {
                return false;
            }

            if (groupItem.GroupIndex != focusedItem.GroupIndex)
            {
                return false;
            }

            // A frozen title under fixed focus always counts as overlapping, without measuring.
            if (this.FixedFocus && groupItem.isTitlePositionXFreezed)
            {
                return true;
            }

            float groupNameX = groupItem.TitleRect.curr.X + this.renderCore.scrollPosition.dest;
            float groupNameEnd = groupNameX + groupItem.TitleRect.Width;

            float itemBeginX = focusedItem.ItemRect.ScaledDestX + renderCore.scrollPosition.dest;
            float itemEndX = itemBeginX + focusedItem.ItemRect.ScaledDestWidth;

            // Under fixedFocus without looping the result is true whatever the measured positions
            // are.
            if (fixedFocus && !flagLooping)
            {
                return true;
            }

            // LTR example: title X 0 and width 300 end at 300, and an item starting at 250
            // overlaps. In RTL it overlaps when the item's right end passes the title's start.
            return (UIDirection == UIDirection.LTR) ? (groupNameEnd > itemBeginX) : (itemEndX > groupNameX);
        }
    }
}
