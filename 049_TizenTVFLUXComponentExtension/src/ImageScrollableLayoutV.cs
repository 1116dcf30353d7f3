/*
 * Lays out full-height image slides in a single vertical column, using group 0 only. With looping
 * on, the items form a ring: FirstIndex and LastIndex mark the top and bottom items, and
 * UpdateFirstAndLastIndex moves items from one end to the other until the area around the focused
 * item's scroll destination is covered. Ring ranges can wrap, with the end index below the start,
 * and GetOnScreenRange, GetItemsInRange and UpdateItemsDestination all handle that case. On a
 * focus change, the scale animates through SlideMidScale while the scroll moves the focused slide
 * to the center.
 */
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal class ImageScrollableLayoutV : LinearScrollableLayoutV
    {
        private const int SlideScaleInDuration = 500;
        private const int SlidePositionDuration = 500;
        /// <summary>
        /// The scale that CalculateCurrentScale passes through between the source and destination
        /// scales, so an item dips toward 0.8 during a scale motion.
        /// </summary>
        private const float SlideMidScale = 0.8f;

        /// <summary>
        /// Indices into group 0 of the topmost and bottommost items in the ring. They stay -1 until
        /// RearrangeItems sets them while looping.
        /// </summary>
        internal int FirstIndex;
        internal int LastIndex;
        internal bool IsLooping = true;

        /// <summary>
        /// Scratch set and ranges kept across calls to GetItemsInRange for the wrapped half of a
        /// range; Dispose sets the two ranges to null.
        /// </summary>
        private HashSet<Item> loopItems = new HashSet<Item>();
        private Range itemSetRange = new Range();
        private Range loopItemsRange = new Range();

        public ImageScrollableLayoutV()
        {
            GroupDividerEnabled = false;
            // With a factor of 1 the push shrink in MoveFirstToLast and MoveLastToFirst works out
            // to 0.
            FocusScaleFactor = 1;
            RowUnitGap = 0;
            FirstIndex = LastIndex = -1;
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if (!disposed)
            {
                itemSetRange = null;
                loopItemsRange = null;

                base.Dispose(type);
            }
        }

        internal override void OnContainerWidthChanged()
        {
            for (int i = 0; i < groupList.Count; i++)
            {
                var group = groupList[i];

                for (int j = 0; j < group.Items.Count; j++)
                {
                    var item = group.Items[j];
                    // Every slide takes the full container width.
                    item.ItemRect.SetChanges(width: containerPixelWidth);
                }
            }

            needUpdateComponentSize = true;
        }

        internal override void OnContainerHeightChanged()
        {
            for (int i = 0; i < groupList.Count; i++)
            {
                var group = groupList[i];
                // posX is advanced before it is assigned, so with a container height of 500 the
                // items get Y values of 500, 1000, 1500, and so on. Every item also gets the
                // container height.
                int posX = 0;
                for (int j = 0; j < group.Items.Count; j++)
                {
                    var item = group.Items[j];
                    int h = containerPixelHeight;
                    posX += h;
                    item.ItemRect.SetChanges(y: posX, height: h);
                }
            }

            needUpdateComponentSize = true;
        }

        protected override void RearrangeItems(int groupIndex, int itemStart, bool flagMotion)
        {
            base.RearrangeItems(groupIndex, itemStart, flagMotion);

            // Resets the ring to the whole group, with FirstIndex 0 and LastIndex count - 1, then
            // wraps items until the view around the focus destination is filled.
            if (IsLooping)
            {
                FirstIndex = 0;
                LastIndex = groupList[0].Items.Count - 1;
                UpdateFirstAndLastIndex();
            }
        }

        protected override void GetVisibleBoundary(float currentPos, out int start, out int end)
        {
            if (IsLooping == false)
            {
                base.GetVisibleBoundary(currentPos, out start, out end);
            }
            else
            {
                // When looping, the boundary is left at 0..0; GetOnScreenRange finds the visible
                // items from the ring instead.
                start = end = 0;

                var total = GetTotalSize();

                // Rebases once the scroll has passed a full content length beyond the buffer. With
                // total 3000, BufferSize 100 and currentPos -3200: -200 < -100, so the scroll
                // values gain 3000 and every item Y loses 3000. Y + scroll on screen stays the
                // same while the coordinates stay bounded.
                if (currentPos + total < -BufferSize)
                {
                    renderCore.scrollPosition.curr += total;
                    renderCore.scrollPosition.sour += total;
                    renderCore.scrollPosition.dest += total;

                    foreach (var item in groupList[0].Items)
                    {
                        if (item == null)
                            continue;
                        item.ItemRect.Y -= total;
                        item.ItemRect.sour.Y -= total;
                        item.ItemRect.curr.Y -= total;
                        item.ItemRect.dest.Y -= total;
                    }
                }
            }
        }

        protected override void GetItemsInRange(Range range, ref HashSet<Item> itemSet)
        {
            // A range whose end column is not below its start is not wrapped, so the base lookup
            // handles it.
            if (range.EndColumnIndex >= range.StartColumnIndex)
            {
                base.GetItemsInRange(range, ref itemSet);
                return;
            }

            // In a wrapped range, the first part runs from the start column to the last column of
            // the last group. The second part runs from column 0 of group 0 to the end column, and
            // the two parts are merged. With 5 items and a range of 3..1, this collects columns 3
            // and 4, then 0 and 1.
            itemSetRange.StartGroupIndex = range.StartGroupIndex;
            itemSetRange.StartColumnIndex = range.StartColumnIndex;
            itemSetRange.EndGroupIndex = groupList.Count - 1;
            itemSetRange.EndColumnIndex = groupList.OptimizedLast().Columns.Count - 1;
            base.GetItemsInRange(itemSetRange, ref itemSet);

            loopItemsRange.StartGroupIndex = 0;
            loopItemsRange.StartColumnIndex = 0;
            loopItemsRange.EndGroupIndex = range.EndGroupIndex;
            loopItemsRange.EndColumnIndex = range.EndColumnIndex;
            base.GetItemsInRange(loopItemsRange, ref loopItems);

            itemSet.OptimizedUnionWith(loopItems);
        }

        protected override float GetItemOnScreenScrollDestination(int groupIndex, int itemIndex, float currentPos)
        {
            if (IsValidItemIndex(groupIndex, itemIndex))
            {
                Item item = groupList[groupIndex].Items[itemIndex];

                // The scroll position that centers the item vertically. With a container of 1080,
                // an item height of 1080 and dest.Y 2160, it gives 540 - 540 - 2160 = -2160. An
                // invalid index leaves currentPos as it is.
                return (containerPixelHeight / 2f) - (item.ItemRect.Height / 2f) - item.ItemRect.dest.Y;
            }
            else
                return currentPos;
        }

        protected override void CalculateCurrentScale(Item item)
        {
            // A finished motion snaps to the destination scale. Otherwise progress is mapped along
            // source, then SlideMidScale, then destination.
            if (item.ScaleMotion.FlagDone())
            {
                item.ItemRect.curr.Scale = item.ItemRect.dest.Scale;
            }
            else
            {
                float progress = CurveFunction.CurrentProgress(ref item.ScaleMotion);

                item.ItemRect.curr.Scale = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.Scale,
                    SlideMidScale, item.ItemRect.dest.Scale, progress, item.ScaleMotion.curveType);
            }
        }

        protected override void GetOnScreenRange(int boundaryStart, int boundaryEnd, out int startGroupIndex, out int startColumnIndex, out int endGroupIndex, out int endColumnIndex)
        {
            if (IsLooping == false)
            {
                base.GetOnScreenRange(boundaryStart, boundaryEnd, out startGroupIndex, out startColumnIndex,
                    out endGroupIndex, out endColumnIndex);
                return;
            }

            startGroupIndex = endGroupIndex = 0;

            // If no item passes a test below, the ends stay at the current FirstIndex and
            // LastIndex.
            startColumnIndex = FirstIndex;
            endColumnIndex = LastIndex;

            for (int i = 0; i < groupList[0].Items.Count; ++i)
            {
                // Walks the ring forward from the top item. With FirstIndex 3 and 5 items it
                // visits 3, 4, 0, 1, 2 and stops at the first item whose bottom is not above
                // -BufferSize.
                int temp = (FirstIndex + i) % groupList[0].Items.Count;
                Item item = groupList[0].Items[temp];

                if (item.ItemRect.Bottom() + renderCore.scrollPosition.curr > -BufferSize)
                {
                    startColumnIndex = temp;
                    break;
                }
            }

            for (int i = 0; i < groupList[0].Items.Count; ++i)
            {
                // Walks the ring backward from LastIndex; adding the count first keeps the index
                // non-negative. With LastIndex 1, i of 3 and 5 items, (1 - 3 + 5) % 5 gives 3. It
                // stops at the first item whose top starts above containerPixelHeight +
                // BufferSize.
                int temp = (LastIndex - i + groupList[0].Items.Count) % groupList[0].Items.Count;
                Item item = groupList[0].Items[temp];
                if (item.ItemRect.Y + renderCore.scrollPosition.curr < containerPixelHeight + BufferSize)
                {
                    endColumnIndex = temp;
                    break;
                }
            }
        }

        protected override void UpdateItemsPushDestination(int prevFocusGroupIndex, int prevFocusItemIndex, int currFocusGroupIndex, int currFocusItemIndex)
        {
            // The previous item is looked up by index in group 0 only; an index out of range gives
            // null, which the code skips later.
            var prevItem = groupList[0].Items.ElementAtOrDefault(prevFocusItemIndex);

            // Focus moved out
            if (focusMovedOut)
            {
                // Offset 0 sets every ring item's dest.Y back to its layout Y, which removes any
                // push.
                UpdateItemsDestination(FirstIndex, LastIndex, 0);
                return;
            }

            var currItem = groupList[0].Items.ElementAtOrDefault(currFocusItemIndex);

            if (currItem == null)
                return;

            int itemCount = groupList[0].Items.Count;

            float shrink = 0;
            if (isFocused)
            {
                // The push amount is how much wider the focused item's scaled destination is than
                // its source width.
                shrink = ((currItem.ItemRect.dest.Width * FocusScaleFactor) - currItem.ItemRect.sour.Width);
            }

            int startF1Index, endF1Index, startF2Index, endF2Index;
            startF1Index = FirstIndex;
            // Items above the focus get dest.Y = Y + shrink / 2, because UpdateItemsDestination
            // subtracts the offset. When the focus is item 0 and looping is on, the segment ends
            // at count - 1 instead of -1.
            endF1Index = currFocusItemIndex - 1 >= 0 ? currFocusItemIndex - 1 : IsLooping ? itemCount - 1 : 0;
            UpdateItemsDestination(startF1Index, endF1Index, -shrink / 2);

            // Items below the focus, through LastIndex, get dest.Y = Y - shrink / 2. When the
            // focus is the last item and looping is on, the segment starts at 0.
            startF2Index = currFocusItemIndex + 1 < itemCount ? currFocusItemIndex + 1 : IsLooping ? 0 : itemCount - 1;
            endF2Index = LastIndex;
            UpdateItemsDestination(startF2Index, endF2Index, shrink / 2);

            currItem.ItemRect.dest.Y = currItem.ItemRect.Y;

            if (prevItem != null)
            {
                // The previous item is sent to 0.5 before the current one is set to 1.0, so when
                // both are the same item it ends at 1.0.
                prevItem.ItemRect.dest.Scale = 0.5f;
            }
            currItem.ItemRect.dest.Scale = 1.0f;
        }

        protected override void UpdateItemsPos()
        {
            base.UpdateItemsPos();
        }

        protected override void ChangeFocus(int prevFocusGroupIndex, int prevFocusItemIndex, int currFocusGroupIndex, int currFocusItemIndex)
        {
            // Scale motions start only on a real focus change while the layout is focused. The
            // ring is rewrapped in either case, so it follows the new scroll destination.
            if ((currFocusItemIndex != prevFocusItemIndex || currFocusGroupIndex != prevFocusGroupIndex) && isFocused == true)
            {
                ItemFocusLost(prevFocusGroupIndex, prevFocusItemIndex);
                ItemFocusGained(currFocusGroupIndex, currFocusItemIndex);
            }

            if (IsLooping == true)
            {
                UpdateFirstAndLastIndex();
            }
        }

        protected override void UpdateRenderCoreDestination(float currentPos, float destPos)
        {
            // Every scroll in this layout uses SlidePositionDuration and the Basic curve, whatever
            // duration the caller had in mind.
            renderCore.UpdateDestination(currentPos, destPos, SlidePositionDuration, CurveType.Basic);
        }

        /// <summary>
        /// Both focus handlers start from the current scale and target SCALE_ORIGINAL, so the
        /// visible effect is the dip through SlideMidScale. Gaining focus applies only while the
        /// layout is focused, while losing focus always applies.
        /// </summary>
        private void ItemFocusGained(int groupIndex, int itemIndex)
        {
            var item = GetItem(groupIndex, itemIndex);
            if (item != null && isFocused == true)
            {
                item.ScaleMotion.SetDuration(SlideScaleInDuration, CurveType.Slide);
                item.ItemRect.sour.Scale = item.ItemRect.curr.Scale;
                item.ItemRect.dest.Scale = Constant.SCALE_ORIGINAL;
            }
        }

        private void ItemFocusLost(int groupIndex, int itemIndex)
        {
            var item = GetItem(groupIndex, itemIndex);
            if (item != null)
            {
                item.ScaleMotion.SetDuration(SlideScaleInDuration, CurveType.Slide);
                item.ItemRect.sour.Scale = item.ItemRect.curr.Scale;
                item.ItemRect.dest.Scale = Constant.SCALE_ORIGINAL;
            }
        }

        private void UpdateItemsDestination(int startItemIndex, int endItemIndex, float offset)
        {
            Group g = groupList[0];

            // Inclusive ring segment. When start is greater than end it wraps: with 5 items, start
            // 3 and end 1 update items 3, 4, 0 and 1.
            if (startItemIndex <= endItemIndex)
            {
                for (int l = startItemIndex; l <= endItemIndex; ++l)
                {
                    Item item = g.Items[l];

                    item.ItemRect.dest.Y = item.ItemRect.Y - offset;
                }
            }
            else
            {
                for (int l = startItemIndex; l <= g.Items.Count - 1; ++l)
                {
                    Item item = g.Items[l];

                    item.ItemRect.dest.Y = item.ItemRect.Y - offset;
                }

                for (int l = 0; l <= endItemIndex; ++l)
                {
                    Item item = g.Items[l];

                    item.ItemRect.dest.Y = item.ItemRect.Y - offset;
                }
            }
        }

        /// <summary>
        /// Moves the top item to just below the bottom one. The old FirstIndex becomes LastIndex
        /// and FirstIndex steps forward around the ring; for example, with 5 items, FirstIndex 4
        /// becomes 0.
        /// </summary>
        private void MoveFirstToLast()
        {
            Item lastItem = groupList[0].Items.ElementAtOrDefault(LastIndex);
            Item firstItem = groupList[0].Items.ElementAtOrDefault(FirstIndex);
            if (firstItem == null || lastItem == null)
                return;

            LastIndex = FirstIndex;
            FirstIndex = (FirstIndex + 1) % groupList[0].Items.Count;

            float shrink = 0;
            // When the bottom item is focused and push-back is on, the moved item is pushed
            // further down by half the focused item's extra height.
            if (PushBackEnabled == true && lastItem.ItemIndex == FocusedItemIndex && isFocused == true)
            {
                shrink = firstItem.ItemRect.Height * (FocusScaleFactor - 1) / 2;
            }

            // Placed one height plus RowGap below the old bottom item. With Y 2000, height 1000
            // and RowGap 0, the moved item lands at 3000.
            firstItem.ItemRect.Y = lastItem.ItemRect.Y + lastItem.ItemRect.Height + RowGap;

            // Current, source and destination Y all get the same value, so the moved item jumps
            // into place without animating. It is placed from the bottom item's destination, so
            // any push is kept.
            float y =
            firstItem.ItemRect.curr.Y =
            firstItem.ItemRect.sour.Y =
            firstItem.ItemRect.dest.Y = lastItem.ItemRect.dest.Y + lastItem.ItemRect.Height + RowGap + shrink;

            // The column position is kept in step with the new layout Y, truncated to an int.
            GetColumn(groupList[0], firstItem.ItemIndex).Position = (int)firstItem.ItemRect.Y;
        }

        /// <summary>
        /// Mirror of MoveFirstToLast: the bottom item becomes the new top, and LastIndex steps back
        /// around the ring.
        /// </summary>
        private void MoveLastToFirst()
        {
            Item firstItem = groupList[0].Items.ElementAtOrDefault(FirstIndex);
            Item lastItem = groupList[0].Items.ElementAtOrDefault(LastIndex);
            if (lastItem == null || firstItem == null)
                return;

            FirstIndex = LastIndex;
            LastIndex = (LastIndex - 1 + groupList[0].Items.Count) % groupList[0].Items.Count;

            float shrink = 0;
            // When the top item is focused and push-back is on, the moved item is pushed further
            // up by half the focused item's extra height.
            if (PushBackEnabled == true && firstItem.ItemIndex == FocusedItemIndex && isFocused == true)
            {
                shrink = lastItem.ItemRect.Height * (FocusScaleFactor - 1) / 2;
            }

            // The item sits one height plus RowGap above the current first item.
            lastItem.ItemRect.Y = firstItem.ItemRect.Y - lastItem.ItemRect.Height - RowGap;

            // The destination is placed relative to the top item's destination, and current and
            // source then copy that value so no motion starts.
            float y =
            lastItem.ItemRect.dest.Y = firstItem.ItemRect.dest.Y - lastItem.ItemRect.Height - RowGap - shrink;
            lastItem.ItemRect.curr.Y =
            lastItem.ItemRect.sour.Y = y;

            // The column position follows the new layout Y, truncated to an int.
            GetColumn(groupList[0], lastItem.ItemIndex).Position = (int)lastItem.ItemRect.Y;
        }

        private void UpdateFirstAndLastIndex()
        {
            // Uses where the focused item will be scrolled to, not the current scroll, so the ring
            // is already filled at the end of the scroll animation.
            float destPos = GetItemOnScreenScrollDestination(FocusedGroupIndex, FocusedItemIndex, renderCore.scrollPosition.curr);

            // While the top item still starts below -BufferSize there is a gap above it, so the
            // bottom item is moved to the top. The bottom end is then filled the same way, with
            // top items moved below until the last item reaches past containerPixelHeight +
            // BufferSize.
            while (groupList[0].Items[FirstIndex].ItemRect.Y + destPos > -BufferSize)
            {
                MoveLastToFirst();
            }

            while (groupList[0].Items[LastIndex].ItemRect.Bottom() + destPos < containerPixelHeight + BufferSize)
            {
                MoveFirstToLast();
            }
        }
    }
}
