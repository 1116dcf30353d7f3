/*
 * Defines horizontal and vertical linear scrollable layouts set up for a plain scroll view, with
 * no focus scaling, push-back or dividers, and a buffer of 600. Both override two hooks. One moves
 * each item's current position along the scroll axis during an animation frame. The other computes
 * the scroll position to land on when an item takes focus, chosen by the item's FocusPolicy. The
 * vertical layout also picks a short-press or long-press curve from the repeat-key state when it
 * starts a scroll.
 */
using System.ComponentModel;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal class ScrollViewLayoutH : LinearScrollableLayoutH
    {
        public ScrollViewLayoutH()
            : base()
        {
            FocusScaleFactor = 1.0f;
            PushBackEnabled = false;
            ItemDividerEnabled = false;
            GroupDividerEnabled = false;
            BufferSize = 600;
        }

        /// <summary>
        /// Sets the X position for this frame only; an item being dragged keeps its current X.
        /// </summary>
        protected override void CalculateItemCurrentPos(Item item, float progress)
        {
            if (item.IsDragging == true)
            {
            }
            else if (!item.TempFixedScreenPosition)
            {
                // Moves from sour.X to dest.X by the animation progress, using the push-back
                // motion's curve type.
                item.ItemRect.curr.X = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.X, item.ItemRect.dest.X, progress, pushBackMotionRatio.curveType);
            }
            else
            {
                // A temporarily fixed item is offset by the scroll distance still to travel. With
                // dest.X 100, scroll dest -300 and scroll curr -200, curr.X is 100 - 300 + 200 =
                // 0, so it stays put on screen while the content scrolls.
                item.ItemRect.curr.X = item.ItemRect.dest.X + renderCore.scrollPosition.dest - renderCore.scrollPosition.curr;
            }
        }

        /// <summary>
        /// Returns a scroll position, not an item position; an invalid index leaves the scroll
        /// where it is.
        /// </summary>
        protected override float GetItemOnScreenScrollDestination(int groupIndex, int itemIndex, float currentPos)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return currentPos;
            }

            var item = groupList[groupIndex].Items[itemIndex];

            FluxExLogger.InfoP("FocusPolicy.Offset for [%d1,%d2],FocusPolicy=[%d3] FocusUnitOffset=[%d4], currentPos=[%f1]",
                    groupIndex, itemIndex, (int)item.FocusPolicy, item.FocusUnitOffset, 9999999, null, null, null, null, null, currentPos);

            if (item.FocusPolicy == FocusPolicy.Offset)
            {
                // With Offset, the item's start is placed FocusUnitOffset (converted to pixels)
                // from the leading edge. In LTR, an offset of 120 px and an item start of 500
                // gives -380. In RTL, the item's end is measured from the container's right edge.
                return UIDirection == Tizen.TV.FLUX.UIDirection.RTL ?
                    containerPixelWidth - UnitToPixel(item.FocusUnitOffset) - GetItemDestinationEnd(item)
                    : UnitToPixel(item.FocusUnitOffset) - GetItemDestinationStart(item);
            }
            else if (item.FocusPolicy == FocusPolicy.FitToLeft)
            {
                return UIDirection == Tizen.TV.FLUX.UIDirection.RTL ? containerPixelWidth : 0;
            }
            else if (item.FocusPolicy == FocusPolicy.FitToRight)
            {
                // FitToRight lines the end of all content up with the container's end; in RTL the
                // value is mirrored to the total size.
                return UIDirection == Tizen.TV.FLUX.UIDirection.RTL ? GetTotalSize() : containerPixelWidth - GetTotalSize();
            }

            // Any other policy uses the base layout's rule.
            return base.GetItemOnScreenScrollDestination(groupIndex, itemIndex, currentPos);
        }
    }

    internal class ScrollViewLayoutV : LinearScrollableLayoutV
    {
        public ScrollViewLayoutV()
            : base()
        {
            RowUnitGap = 0;
            FocusScaleFactor = 1f;
            PushBackEnabled = false;
            ItemDividerEnabled = false;
            GroupDividerEnabled = false;
            BufferSize = 600;
        }

        /// <summary>
        /// The same per-frame interpolation on the Y axis; collapsed items keep their current Y.
        /// </summary>
        protected override void CalculateItemCurrentPos(Item item, float progress)
        {
            if (item.IsCollapsed == true)
            {
            }
            else if (!item.TempFixedScreenPosition)
            {
                item.ItemRect.curr.Y = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.Y, item.ItemRect.dest.Y, progress, pushBackMotionRatio.curveType);
            }
            else
            {
                item.ItemRect.curr.Y = item.ItemRect.dest.Y + renderCore.scrollPosition.dest - renderCore.scrollPosition.curr;
            }
        }

        /// <summary>
        /// Picks the destination from the item's policy, or else scrolls just far enough to bring
        /// the item fully into view.
        /// </summary>
        protected override float GetItemOnScreenScrollDestination(int groupIndex, int itemIndex, float currentPos)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return currentPos;
            }

            var item = groupList[groupIndex].Items[itemIndex];
            var focusItemDestStart = GetItemDestinationStart(item);

            FluxExLogger.InfoP("FocusPolicy.Offset for [%d1,%d2],FocusPolicy=[%d3] FocusUnitOffset=[%d4], focusItemDestStart=[%d5], currentPos=[%f1]",
                    groupIndex, itemIndex, (int)item.FocusPolicy, item.FocusUnitOffset, focusItemDestStart, null, null, null, null, null, currentPos);

            if (item.FocusPolicy == FocusPolicy.Offset)
            {
                // With Offset, the item's top lands FocusUnitOffset pixels below the container's
                // top.
                return UnitToPixel(item.FocusUnitOffset) - focusItemDestStart;
            }
            else if (item.FocusPolicy == FocusPolicy.FitToTop)
            {
                return 0;
            }
            else if (item.FocusPolicy == FocusPolicy.FitToBottom)
            {
                // FitToBottom aligns the end of all content with the bottom of the container.
                return containerPixelHeight - GetTotalSize();
            }

            // The item starts above the visible area. With currentPos -200 and item start 150,
            // -200 + 150 = -50 < 0, so the result is -150, which puts the item at the top.
            if (currentPos + focusItemDestStart < 0)
            {
                if (itemIndex == 0)
                {
                    // The first item of a group scrolls to the group's Offset rather than to the
                    // item, so the start of the group comes into view.
                    return -groupList[groupIndex].Offset;
                }
                else
                {
                    return -focusItemDestStart;
                }
            }
            else
            {
                var focusItemDestEnd = GetItemDestinationEnd(item);
                // The item ends below the visible area. With container height 1000 and item end
                // 1100 at currentPos 0, the result is -100, which aligns the item's end with the
                // bottom.
                if (currentPos + focusItemDestEnd > containerPixelHeight)
                {
                    return containerPixelHeight - focusItemDestEnd;
                }
            }

            /* No scrolling */
            return currentPos;
        }

        /// <summary>
        /// Both branches animate over 1000 ms; only the curve differs, depending on whether the key
        /// is being held.
        /// </summary>
        protected override void UpdateRenderCoreDestination(float currentPos, float destPos)
        {
            if (!RepeatKeyManager.Instance.LongPressed)
            {
                renderCore.UpdateDestination(currentPos, destPos, 1000, CurveType.ShortPress);
            }
            else
            {
                renderCore.UpdateDestination(currentPos, destPos, 1000, CurveType.LongPress);
            }
        }
    }
}
