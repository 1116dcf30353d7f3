/*
 * A vertical spin picker that works on groupList[0] only. The focused item is centred, and its
 * neighbours fade by distance using OpacityList. When looping, item indices wrap modulo the item
 * count, so the items above index 0 are the last ones. ChangeFocus sets opacity targets. When
 * focus wraps between the last and first item, it also lays the items out again and raises
 * needUpdateStartAndLast. The next UpdateRenderCoreDestination then moves the focused item to the
 * other end and scrolls by a single step instead of the full length. On each frame UpdateItemsPos
 * updates opacities and puts the neighbours around the focused item's animated position. With
 * looping on, the visible range is computed around the focused item and may wrap; GetItemsInRange
 * then splits it into two ranges.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using System.Linq;
using System.ComponentModel;
using Tizen.NUI.BaseComponents;

using Tizen;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// @brief Layout class that supports vertical scroll.
    /// </summary>
    internal class SpinControlScrollableLayoutV : LinearScrollableLayoutV
    {
        /// <summary>
        /// Arrow size, item height and item gap are used directly as pixel values in the arithmetic
        /// below.
        /// </summary>
        internal int arrowSize = 48;
        internal int itemHeight = 80;

        /// <summary>
        /// Only Top is read, in CalculateCenterOffset, where it is converted from units to pixels.
        /// </summary>
        internal Extents spinPadding = new Extents(1, 1, 1, 1);

        internal bool arrowEnabled = true;
        internal bool opacityEnabled = true;

        internal int itemGap = 8;
        /// <summary>
        /// This gives (7 - 1) / 2 = 3 neighbours on each side. It must stay at 9 or below, because
        /// OpacityList has five entries, indexed by distance from 0 to 4.
        /// </summary>
        internal int visibleItemCount = 7;

        /// <summary>
        /// @brief Initial Value For Looping Spin Control
        /// </summary>
        public struct IndexOpacity
        {
            /// <summary>
            /// The opacity for each distance from the focused item: the focused item itself, then
            /// one, two, three and four steps away.
            /// </summary>
            public float focused;
            public float second;
            public float third;
            public float fourth;
            public float fifth;

            public IndexOpacity()
            {
                focused = 1.0f;
                second = 0.4f;
                third = 0.2f;
                fourth = 0.1f;
                fifth = 0.05f;
            }
        }
        /// <summary>
        /// Created through the parameterless constructor, so it holds the listed default values.
        /// </summary>
        internal IndexOpacity indexOpacity = new IndexOpacity();
        /// <summary>
        /// Indexed by distance from the focus. Its values are copied from indexOpacity in
        /// Initialize, so later changes to indexOpacity are not seen here.
        /// </summary>
        internal List<float> OpacityList;

        /// <summary>
        /// Used only on the first focus change, to set the starting item without a scroll
        /// animation.
        /// </summary>
        internal int currentItemIndex = 0;

        public bool IsLooping { get; set; }

        public SpinControlScrollableLayoutV()
            : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            PushBackEnabled = false;
            ItemDividerEnabled = false;
            GroupDividerEnabled = false;
            IsLooping = true;

            visibleItemCount = 7;
            FocusScaleFactor = 1.0f;

            OpacityList = new List<float>() { indexOpacity.focused, indexOpacity.second, indexOpacity.third, indexOpacity.fourth, indexOpacity.fifth };
        }

        protected override void RearrangeItems(int groupIndex, int itemStart, bool flagMotion)
        {
            base.RearrangeItems(groupIndex, itemStart, flagMotion);
        }

        protected override void ChangeFocus(int prevFocusGroupIndex, int prevFocusItemIndex, int currFocusGroupIndex, int currFocusItemIndex)
        {
            // The first focus change ignores the requested index. It focuses currentItemIndex and
            // jumps the scroll to centre it, and every later change animates.
            if (!needScrollAnimation)
            {
                currFocusItemIndex = currentItemIndex;
                FocusedItemIndex = currFocusItemIndex;
                float destPos = GetItemOnScreenScrollDestination(0, currFocusItemIndex, renderCore.scrollPosition.dest);
                renderCore.SetCurrent(destPos);
                needScrollAnimation = true;
            }

            base.ChangeFocus(prevFocusGroupIndex, prevFocusItemIndex, currFocusGroupIndex, currFocusItemIndex);

            if (opacityEnabled)
            {
                SetOpacityDestination(prevFocusItemIndex, currFocusItemIndex);
            }

            if (IsLooping)
            {
                // Only a jump between the last and first item counts as a wrap.
                int maxItemIndex = groupList[0].Items.Count - 1;
                
                if (prevFocusItemIndex == maxItemIndex && currFocusItemIndex == 0)
                {
                    // Going from last to first marks direction -1, which makes
                    // UpdateRenderCoreDestination call MoveLastToStart.
                    needUpdateStartAndLast = true;
                    updateStartAndLastDirection = -1;
                    // Starting at minus one step makes the first item land at 0. With height 80
                    // and gap 8, the items get Y values 0, 88, 176 and so on, and each column gets
                    // the same position.
                    float movePosition = 0 - itemHeight - itemGap;
                    foreach (var item in groupList[0].Items)
                    {
                        movePosition += (itemHeight + itemGap);

                        item.ItemRect.Y = movePosition;
                        var column = GetColumn(groupList[0], item.ItemIndex);
                        column.Position = (int)item.ItemRect.Y;
                    }
                }
                else if (prevFocusItemIndex == 0 && currFocusItemIndex == maxItemIndex)
                {
                    // Going from first to last marks direction 1, which leads to MoveStartToLast.
                    // Column sizes are also updated from the item heights.
                    needUpdateStartAndLast = true;
                    updateStartAndLastDirection = 1;
                    groupList[0].Items[0].ItemRect.Y = 0;
                    float movePosition = 0 - itemHeight - itemGap;
                    foreach (var item in groupList[0].Items)
                    {
                        movePosition += (itemHeight + itemGap);

                        item.ItemRect.Y = movePosition;
                        var column = GetColumn(groupList[0], item.ItemIndex);
                        column.Position = (int)item.ItemRect.Y;
                        column.Size = (int)item.ItemRect.Height;
                    }
                }
            }
        }

        /// <summary>
        /// Each target item's fade starts from its current opacity, so a fade that is interrupted
        /// continues without a jump.
        /// </summary>
        private void SetOpacityDestination(int prevFocusItemIndex, int currFocusItemIndex)
        {
            var focusedItems = groupList[0].Items[currFocusItemIndex];
            var itemsCount = groupList[0].Items.Count;
            focusedItems.ItemRect.sour.Opacity = focusedItems.ItemRect.curr.Opacity;
            focusedItems.ItemRect.dest.Opacity = OpacityList[0];
            focusedItems.OpacityMotion.SetDuration(1000, CurveType.Normal);

            // Distances run from 1 to (visibleItemCount - 1) / 2. The item below wraps up from the
            // end and the item above wraps with modulo. With 10 items, focus 1 and distance 3, the
            // items are 4 and 8.
            for (int i = 1; i <= (visibleItemCount - 1) / 2; i++)
            {
                int targetItemIndex = currFocusItemIndex + i;
                targetItemIndex %= itemsCount;

                var upperItems = groupList[0].Items[targetItemIndex];
                upperItems.ItemRect.sour.Opacity = upperItems.ItemRect.curr.Opacity;
                upperItems.ItemRect.dest.Opacity = OpacityList[i];
                upperItems.OpacityMotion.SetDuration(1000, CurveType.Normal);

                int targetItemwIndex = currFocusItemIndex - i >= 0 ? currFocusItemIndex - i : itemsCount + (currFocusItemIndex - i);

                var belowItems = groupList[0].Items[targetItemwIndex];
                belowItems.ItemRect.sour.Opacity = belowItems.ItemRect.curr.Opacity;
                belowItems.ItemRect.dest.Opacity = OpacityList[i];
                belowItems.OpacityMotion.SetDuration(1000, CurveType.Normal);
            }
        }

        protected override void UpdateRenderCoreDestination(float currentPos, float destPos)
        {
            // A wrap flagged by ChangeFocus replaces the normal scroll with a one-step move, and
            // the flag is cleared after one use.
            if (needUpdateStartAndLast == true)
            {
                int maxItemIndex = groupList[0].Items.Count - 1;
                int minItemIndex = 0;
                // Focus on the last index, or direction 1, moves the focused item to the end;
                // otherwise focus on index 0, or direction -1, moves it to the start.
                if (FocusedItemIndex == maxItemIndex || updateStartAndLastDirection == 1)
                {
                    MoveStartToLast(currentPos, destPos);
                }
                else if (FocusedItemIndex == minItemIndex || updateStartAndLastDirection == -1)
                {
                    MoveLastToStart(currentPos, destPos);
                }
                needUpdateStartAndLast = false;
            }
            else
            {
                base.UpdateRenderCoreDestination(currentPos, destPos);
            }
        }

        protected override int GetTotalSize()
        {
            int itemsCount = groupList[0].Items.Count;
            // Uses the fixed itemHeight rather than the items' own sizes. Ten items give 10 * 80 +
            // 8 * 9 = 872; with no items the result is -itemGap.
            return itemsCount * itemHeight + itemGap * (itemsCount - 1);
        }

        protected override void UpdateItemsPos()
        {
            // The base places the items first, since the neighbours are then positioned from the
            // focused item's current position.
            base.UpdateItemsPos();

            if (opacityEnabled)
            {
                SetOpacity();
            }
            if (IsLooping)
            {
                SetPosition(FocusedItemIndex);
            }
        }

        /// <summary>
        /// Puts the neighbours around the focused item's animated position rather than their own.
        /// An index out of range or an empty list does nothing.
        /// </summary>
        private void SetPosition(int currCenterItemIndex)
        {
            if (currCenterItemIndex < 0 || groupList == null || groupList.Count == 0 || currCenterItemIndex >= groupList[0].Items.Count)
            {
                return;
            }

            var focusedItem = groupList[0].Items[currCenterItemIndex];
            var itemsCount = groupList[0].Items.Count;
            float cumulativeHeight = 0f;

            for (int i = 1; i <= visibleItemCount / 2; i++)
            {
                // The neighbour i steps away sits i times the focused item's current height plus
                // the gap. With height 80 and gap 8, distance 2 is 176 px above or below.
                cumulativeHeight = (focusedItem.ItemRect.curr.Height + itemGap) * i;

                if (IsLooping)
                {
                    var itemUp = groupList[FocusedGroupIndex].Items[currCenterItemIndex - i >= 0 ?
                        currCenterItemIndex - i : itemsCount + (currCenterItemIndex - i)];
                    var itemDown = groupList[FocusedGroupIndex].Items[(currCenterItemIndex + i) % itemsCount];

                    tempVector.X = focusedItem.ItemRect.curr.X;
                    tempVector.Y = focusedItem.ItemRect.curr.Y - cumulativeHeight;
                    tempVector.Z = 0;
                    UpdateItemPostion(itemUp, tempVector);

                    tempVector.X = focusedItem.ItemRect.curr.X;
                    tempVector.Y = focusedItem.ItemRect.curr.Y + cumulativeHeight;
                    tempVector.Z = 0;
                    UpdateItemPostion(itemDown, tempVector);
                }
                else if (!IsLooping)
                {
                    if (currCenterItemIndex - i > 0)
                    {
                        var itemUp = groupList[FocusedGroupIndex].Items[currCenterItemIndex - i >= 0 ?
                       currCenterItemIndex - i : itemsCount + (currCenterItemIndex - i)];

                        tempVector.X = focusedItem.ItemRect.curr.X;
                        tempVector.Y = focusedItem.ItemRect.curr.Y - cumulativeHeight;
                        tempVector.Z = 0;
                        UpdateItemPostion(itemUp, tempVector);
                    }
                    if (currCenterItemIndex + i < itemsCount)
                    {
                        var itemDown = groupList[FocusedGroupIndex].Items[(currCenterItemIndex + i) % itemsCount];

                        tempVector.X = focusedItem.ItemRect.curr.X;
                        tempVector.Y = focusedItem.ItemRect.curr.Y + cumulativeHeight;
                        tempVector.Z = 0;
                        UpdateItemPostion(itemDown, tempVector);
                    }
                }
            }
        }

        protected void SetOpacity()
        {
            // Only items loaded at the moment are faded and sent to the render core.
            foreach (var item in curLoadedItems)
            {
                CalculateCurrentOpacity(item);

                /* update item's opacity */
                renderCore.UpdateOpacity(item.ComponentID, item.ItemRect.curr.Opacity);
            }
        }

        protected override void GetOnScreenRange(int boundaryStart, int boundaryEnd, out int startGroupIndex,
            out int startColumnIndex, out int endGroupIndex, out int endColumnIndex)
        {
            // Without looping the base range is used unchanged.
            if (!IsLooping)
            {
                base.GetOnScreenRange(boundaryStart, boundaryEnd, out startGroupIndex, out startColumnIndex, out endGroupIndex, out endColumnIndex);
                return;
            }

            startGroupIndex = endGroupIndex = startColumnIndex = endColumnIndex = 0;

            if (groupList.Count > 0)
            {
                int itemsCount = groupList[0].Items.Count;
                // The range reaches one item beyond half the window on each side. With 7 visible
                // items, 10 items and focus 1, start is 10 + (1 - 4) = 7 and end is 5; an end
                // below the start marks a wrapped range.
                int extraItemCount = (visibleItemCount / 2) + 1;
                startColumnIndex = FocusedItemIndex - extraItemCount >= 0 ? FocusedItemIndex - extraItemCount : itemsCount + (FocusedItemIndex - extraItemCount);
                endColumnIndex = (FocusedItemIndex + extraItemCount) % itemsCount;
            }
        }

        /// <summary>
        /// Holds the items from the wrapped part of the range so they can be merged into the
        /// caller's set.
        /// </summary>
        HashSet<Item> loopItems = new HashSet<Item>();
        int updateStartAndLastDirection = 0;
        /// <summary>
        /// False until the first focus change, which jumps straight to its target; after that,
        /// focus changes animate.
        /// </summary>
        bool needScrollAnimation = false;
        /// <summary>
        /// Reused for the two halves of a wrapped range.
        /// </summary>
        ScrollableLayout.Range newRange1 = new ScrollableLayout.Range();
        ScrollableLayout.Range newRange2 = new ScrollableLayout.Range();
        protected override void GetItemsInRange(ScrollableLayout.Range range, ref HashSet<Item> itemSet)
        {
            // A wrapped range is split into two: from the start to the last column of the last
            // group, and from column 0 to the end. Start 7 and end 5 over 10 columns become 7 to 9
            // and 0 to 5.
            if (range.EndColumnIndex < range.StartColumnIndex)
            {
                newRange1.StartGroupIndex = range.StartGroupIndex;
                newRange1.StartColumnIndex = range.StartColumnIndex;
                newRange1.EndGroupIndex = groupList.Count - 1;
                newRange1.EndColumnIndex = groupList.Last().Columns.Count - 1;
                base.GetItemsInRange(newRange1, ref itemSet);

                newRange2.StartGroupIndex = 0;
                newRange2.StartColumnIndex = 0;
                newRange2.EndGroupIndex = range.EndGroupIndex;
                newRange2.EndColumnIndex = range.EndColumnIndex;
                base.GetItemsInRange(newRange2, ref loopItems);

                itemSet.OptimizedUnionWith(loopItems);
                return;
            }

            base.GetItemsInRange(range, ref itemSet);
        }

        /// <summary>
        /// The focused item is always centred: half the container minus the item's centre. With
        /// container 600, start 880 and height 80, the result is 300 - 920 = -620.
        /// </summary>
        protected override float GetItemOnScreenScrollDestination(int groupIndex, int itemIndex, float currentPos)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                // For an invalid index the current position is kept, cut to a whole number.
                return (int)currentPos;
            }

            var item = groupList[groupIndex].Items[itemIndex];
            var focusItemDestStart = GetItemDestinationStart(item);

            float scrollPos = containerPixelHeight / 2 - (focusItemDestStart + (item.ItemRect.Height / 2f));

            return scrollPos;
        }

        protected override void GetItemCurrPos(Item item, out float x, out float y)
        {
            base.GetItemCurrPos(item, out x, out y);
        }

        protected override void LandingFinished()
        {
            // Reports that landing has finished on the focused item, with the focused group and
            // item indices, through a low-priority main event.
            var focusedItem = groupList[0].Items[FocusedItemIndex];
            if (focusedItem != null)
            {
                var evt = new MainEvent(0, MainEvent.EType.LANDING_FINISH, FocusedGroupIndex, FocusedItemIndex);
                SendMainEvent(evt, EventManager.Priority.Low);
            }
        }

        /// <summary>
        /// Never resizes anything; it always reports no change with diff 0. Instead it sets each
        /// neighbour's opacity straight to its final value. Only items with a non-zero ComponentID
        /// are updated.
        /// </summary>
        protected override bool UpdateItemSize(Item item, int newSizeWidth, int newSizeHeight, out int diff)
        {
            diff = 0;
            var itemCount = groupList[0].Items.Count;

            for(int i = 1; i <= (visibleItemCount - 1) / 2; i++)
            {
                var upperItemIndex = (FocusedItemIndex + i) % itemCount;
                var shallowerItemIndex = FocusedItemIndex - i >= 0 ? FocusedItemIndex - i : itemCount + (FocusedItemIndex - i);
                // With opacity effects off, the neighbours are shown at full opacity.
                float opacityValue = opacityEnabled ? OpacityList[i] : Constant.OPACITY_ORIGINAL;

                var upperItem = groupList[0].Items[upperItemIndex];
                if(upperItem != null && upperItem.ComponentID != 0)
                {
                    upperItem.ItemRect.sour.Opacity = upperItem.ItemRect.dest.Opacity = upperItem.ItemRect.curr.Opacity = opacityValue;
                    renderCore.UpdateOpacity(upperItem.ComponentID, opacityValue);
                }

                var shallowerItem = GetItem(0, shallowerItemIndex);
                if (shallowerItem != null && shallowerItem.ComponentID != 0)
                {
                    shallowerItem.ItemRect.sour.Opacity = shallowerItem.ItemRect.dest.Opacity = shallowerItem.ItemRect.curr.Opacity = opacityValue;
                    renderCore.UpdateOpacity(shallowerItem.ComponentID, opacityValue);
                }
            }

            return false;
        }

        bool needUpdateStartAndLast = false;
        /// <summary>
        /// Puts the focused item in the last slot. With 10 items this is 872 - 80 = 792.
        /// </summary>
        private void MoveStartToLast(float currentPos, float destPos)
        {
            var focusedItem = groupList[0].Items[FocusedItemIndex];

            focusedItem.ItemRect.Y = GetTotalSize() - itemHeight;
            focusedItem.ItemRect.sour.Y = focusedItem.ItemRect.curr.Y = GetTotalSize() - itemHeight;
            focusedItem.ItemRect.dest.Y = GetTotalSize() - itemHeight;

            var newDest = destPos - itemHeight - itemGap;
            var newSour = destPos;
            // The scroll jumps to one step before destPos and then animates the single step back
            // to destPos over 1000 ms.
            renderCore.scrollPosition.sour = renderCore.scrollPosition.curr = renderCore.scrollPosition.dest = newDest;

            renderCore.UpdateDestination(newDest, newSour, 1000, CurveType.Normal);
            needUpdateStartAndLast = false;
        }

        private void MoveLastToStart(float currentPos, float destPos)
        {
            var focusedItem = groupList[0].Items[FocusedItemIndex];
            focusedItem.ItemRect.Y = 0;
            focusedItem.ItemRect.sour.Y = focusedItem.ItemRect.curr.Y = 0;
            focusedItem.ItemRect.dest.Y = 0;

            // The mirror of MoveStartToLast: the focused item goes to Y 0, and the scroll starts
            // one step past destPos and animates back to it.
            var newDest = destPos + itemHeight + itemGap;
            var newSour = destPos;
            renderCore.scrollPosition.sour = renderCore.scrollPosition.curr = renderCore.scrollPosition.dest = newDest;

            renderCore.UpdateDestination(newDest, newSour, 1000, CurveType.Normal);
            needUpdateStartAndLast = false;
        }

        Vector3 tempVector = new Vector3();
        /// <summary>
        /// Compares only X and Y with the last position that was applied. A failed render update
        /// sets needUpdate and leaves the baked values alone, so the same move is tried again
        /// later.
        /// </summary>
        private void UpdateItemPostion(Item item, Vector3 newPosition)
        {
            if (item.ItemRect.baked.X != newPosition.X || item.ItemRect.baked.Y != newPosition.Y)
            {
                if (!renderCore.UpdatePosition(item.ComponentID, newPosition))
                {
                    needUpdate = true;
                }
                else
                {
                    item.ItemRect.baked.X = newPosition.X;
                    item.ItemRect.baked.Y = newPosition.Y;
                }
            }
        }

        /// <summary>
        /// When the target is reached, the source is set to the target. Otherwise the progress is
        /// taken from the scroll's ratio, not from the item's OpacityMotion timing, with only the
        /// curve type taken from OpacityMotion.
        /// </summary>
        internal void CalculateCurrentOpacity(Item item)
        {
            if(item.ItemRect.curr.Opacity.Equals(item.ItemRect.dest.Opacity))
            {
                item.ItemRect.sour.Opacity = item.ItemRect.dest.Opacity;
            }
            else
            {
                float progress = CurveFunction.CurrentProgress(ref renderCore.scrollPosition.ratio);
                item.ItemRect.curr.Opacity = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.Opacity, item.ItemRect.dest.Opacity, progress, item.OpacityMotion.curveType);
            }
        }

        internal int CalculateCenterOffset(int itemHeight, int itemGap, bool arrowEnabled)
        {
            // The parameters hide the fields of the same name. With the default sizes, a centre
            // index of 3 and top padding P pixels, the result is -48 - 16 - P + 264 = 200 - P.
            int currCenterItemIndex = (visibleItemCount - 1) / 2;
            int offset = -arrowSize - itemGap * 2 - UnitToPixel((int)spinPadding.Top);
            offset += (itemHeight + itemGap) * currCenterItemIndex;

            if (!arrowEnabled)
            {
                // Without arrows, the arrow size and the two gaps are added back, which gives 264
                // - P with the defaults.
                offset += arrowSize + itemGap * 2;
            }

            return offset;
        }

        internal void GetCenterItemIndex(out int centerIndex)
        {
            // Falls back to the focused index when no loaded item is within one itemHeight of the
            // visible centre.
            centerIndex = FocusedItemIndex;

            int startPoint, endPoint;
            GetVisibleBoundary(renderCore.scrollPosition.curr, out startPoint, out endPoint);

            int CenterPoint = (startPoint + endPoint) / 2;

            int nearestRange = itemHeight; //max range between Center Point and item

            //among visible items, find nearest item from center
            foreach (var item in curLoadedItems)
            {
                // Item centres come from the layout Y plus half of itemHeight. With a boundary of
                // 0 to 600 the centre is 300, and an item at Y 240 is 20 px away. A strict
                // comparison keeps the earlier item on a tie.
                int itemCenterPoint = (int)item.ItemRect.Y + itemHeight / 2;
                int range = Math.Abs(itemCenterPoint - CenterPoint);
                centerIndex = (nearestRange > range) ? item.ItemIndex : centerIndex;
                nearestRange = (nearestRange > range) ? range : nearestRange;
            }
        }
    }

}
