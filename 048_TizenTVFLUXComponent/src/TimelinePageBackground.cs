/*
 * Lays out TimelinePageItem children in a row where the item at CurrentIndex is wide and the rest
 * are narrow, and animates that row when the page changes. UpdateLayout sets positions and its own
 * width in pixels. PlayMoveToNextPageMotion moves items to the same positions, computed in units
 * and converted once. Progress durations are looked up per index with a default fallback. Item
 * progress-finished events are forwarded only for the current index. ItemCount is refreshed only
 * in UpdateLayout, so the motion and lookup methods depend on it having run after children
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    internal class TimelinePageBackground : Component
    {
        /// <summary>
        /// Durations per item index; a missing or 0 entry falls back to
        /// DefaultTimelineProgressDuration.
        /// </summary>
        public List<uint> TimelineProgressMotionDurations { get; set; } = new List<uint>();

        public TimelinePageBackground() : base()
        {
            Initialize();
        }

        public int LeftPadding { get; set; }

        public int RightPadding { get; set; }

        public int ItemGap { get; set; }

        public uint CurrentIndex { get; set; }

        public int ActivatedItemUnitWidth { get; set; }

        public int DeactivatedItemUnitWidth { get; set; }

        public uint DefaultTimelineProgressDuration { get; set; }

        /// <summary>
        /// Cached ChildCount, counting non-item children as well.
        /// </summary>
        private uint ItemCount { get; set; }

        internal event EventHandler<uint> TimelineProgressMotionFinished;

        /// <summary>
        /// ItemCount is refreshed even when the method returns early because CurrentIndex has no
        /// child, which includes the case of no children.
        /// </summary>
        public override void UpdateLayout()
        {
            ItemCount = ChildCount;

            if (CurrentIndex >= ItemCount)
            {
                return;
            }

            int leftPadding = UnitToPixel(LeftPadding);
            int rightPadding = UnitToPixel(RightPadding);
            int posX = leftPadding;
            int itemGap = UnitToPixel(ItemGap);

            int totalLength = 0;

            // Example in units with padding 10/10, gap 8, widths 100/40, 3 items, current 1: x =
            // 10, 58, 166 and total width 216, with each value converted to pixels separately.
            for (uint i = 0; i < ItemCount; i++)
            {
                TimelinePageItem item = this.GetChildAt(i) as TimelinePageItem;
                if (item != null)
                {
                    item.SizeWidth = i == CurrentIndex ? UnitToPixel(ActivatedItemUnitWidth) : UnitToPixel(DeactivatedItemUnitWidth);
                    totalLength += (int)item.SizeWidth;

                    item.PositionX = posX;
                    posX += (int)item.SizeWidth + itemGap;

                    // Centers each item vertically in this component.
                    item.PositionY = (SizeHeight - (int)item.SizeHeight) / 2.0f;
                    item.ResetProgressView();
                }
            }

            // For check the size, disabled component has no padding.
            totalLength += leftPadding + rightPadding + (itemGap * ((int)ItemCount - 1));
            // Gaps are counted for every child, item or not.
            SizeWidth = totalLength;
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Items are destroyed only on explicit disposal.
            if (type == DisposeTypes.Explicit)
            {
                //dispose resoure
                DestroyItems();
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Does not change CurrentIndex; it animates toward the layout for whatever CurrentIndex
        /// already holds.
        /// </summary>
        internal void PlayMoveToNextPageMotion()
        {
            uint exposureTime = GetTimelineProgressMotionDuration(CurrentIndex);
            PlayDeactivatedMotion(CurrentIndex);
            PlayActivateMotion(CurrentIndex, exposureTime);
        }

        private void PlayDeactivatedMotion(uint activatedItemIndex)
        {
            for (uint i = 0; i < ItemCount; i++)
            {
                if (i != activatedItemIndex)
                {
                    TimelinePageItem item = GetTimelinePageItem(i);
                    if (item != null)
                    {
                        int destPosition = GetDestination(i, activatedItemIndex);
                        item.PlayDeactivateMotion(destPosition);
                    }
                }
            }
        }

        /// <summary>
        /// Items before the active one sit at LeftPadding + i*(narrow + gap), and items after it
        /// are shifted by one wide item instead of a narrow one. Example from above: index 2,
        /// active 1 gives 10 + 108 + 48 = 166. Values are summed in units and converted once.
        /// </summary>
        private int GetDestination(uint itemIndex, uint activatedItemIndex)
        {
            int destination = 0;
            if (itemIndex < activatedItemIndex)
            {
                destination = LeftPadding + ((int)itemIndex * (DeactivatedItemUnitWidth + ItemGap));
            }
            else if (itemIndex > activatedItemIndex)
            {
                destination = LeftPadding + (ActivatedItemUnitWidth + ItemGap) + ((int)itemIndex - 1) * (DeactivatedItemUnitWidth + ItemGap);
            }

            // Pixel
            return UnitToPixel(destination);
        }

        private void PlayActivateMotion(uint index, uint exposureDuration)
        {
            TimelinePageItem item = GetTimelinePageItem(index);
            if (item != null)
            {
                int destinationPositionX = GetActivateMotionDestinationPositionX(index);
                item.PlayActivateMotion(destinationPositionX, exposureDuration);
            }
        }

        public void PlayCurrentPageTimelineProgressMotion()
        {
            PlayCurrentPageTimelineProgressMotion(CurrentIndex, GetTimelineProgressMotionDuration(CurrentIndex));
        }

        private uint GetTimelineProgressMotionDuration(uint itemIndex)
        {
            // ElementAtOrDefault yields 0 for an index past the list, which then selects the
            // default.
            uint duration = TimelineProgressMotionDurations.ElementAtOrDefault((int)itemIndex);
            return duration == 0 ? DefaultTimelineProgressDuration : duration;
        }

        /// <summary>
        /// Subscriptions are by child index, so register and unregister calls must use the same
        /// index and child order.
        /// </summary>
        internal void RegisterTimelineProgressMotionEvent(uint itemIndex)
        {
            TimelinePageItem item = this.GetChildAt(itemIndex) as TimelinePageItem;
            if (item != null)
            {
                item.TimelineProgressMotionFinished += OnItemTimelineProgressMotionFinished;
            }
        }

        internal void UnregisterTimelineProgressMotionEvent(uint itemIndex)
        {
            TimelinePageItem item = this.GetChildAt(itemIndex) as TimelinePageItem;
            if (item != null)
            {
                item.TimelineProgressMotionFinished -= OnItemTimelineProgressMotionFinished;
            }
        }

        private void Initialize()
        {
        }

        /// <summary>
        /// Both branches give LeftPadding + index*(narrow + gap), the active item's x in
        /// UpdateLayout; for example, index 1 gives 58 units.
        /// </summary>
        private int GetActivateMotionDestinationPositionX(uint index)
        {
            int pos = 0;
            if (index == ItemCount - 1)
            {
                pos = ((int)ItemCount - 1) * DeactivatedItemUnitWidth + LeftPadding + (((int)ItemCount - 1) * ItemGap);
            }
            else
            {
                pos = LeftPadding + ((int)index * DeactivatedItemUnitWidth) + ((int)index * ItemGap);
            }

            // Pixel
            return UnitToPixel(pos);
        }

        private void PlayCurrentPageTimelineProgressMotion(uint index, uint exposureDuration)
        {
            TimelinePageItem item = GetTimelinePageItem(index);
            if (item != null)
            {
                item.PlayCurrentPageTimelineProgressMotion(exposureDuration);
            }
        }

        private void OnItemTimelineProgressMotionFinished(object sender, uint index)
        {
            TimelinePageItem item = sender as TimelinePageItem;
            if (item != null)
            {
                // Guarantee that only when activated item's ProgressView motion event occured, internal event can be occured again.
                if (CurrentIndex == index)
                {
                    TimelineProgressMotionFinished?.Invoke(this, index);
                }
            }
        }

        private TimelinePageItem GetTimelinePageItem(uint index)
        {
            // Returns null for indices past the cached count or for children that are not
            // TimelinePageItem.
            if (index > ItemCount - 1)
            {
                return null;
            }

            TimelinePageItem item = this.GetChildAt(index) as TimelinePageItem;
            if (item != null)
            {
                return item;
            }

            return null;
        }

        private void DestroyItems()
        {
            // Unsubscribes and destroys items from the last cached index down to 0.
            for (int i = (int)ItemCount - 1; i >= 0; i--)
            {
                TimelinePageItem item = this.GetChildAt((uint)i) as TimelinePageItem;
                if (item != null)
                {
                    item.TimelineProgressMotionFinished -= OnItemTimelineProgressMotionFinished;
                    DestroyUtility.DestroyView(ref item);
                }
            }
        }
    }
}
