// Own pieces of 049 (missing from the first commit), written from their subclasses (BannerScrollableLayout,
// ScrollViewLayoutH/V, ImageScrollableLayoutV, TableScrollableLayout, SpinControlScrollableLayoutV) and the
// grid layouts they mirror: one item per slot along the scroll axis, items of a group one after another.
using global::System;
using global::System.Linq;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>Vertical list layout: items stack downward by their height + RowGap (+ the item divider).</summary>
    internal class LinearScrollableLayoutV : LinearScrollableLayout
    {
        public LinearScrollableLayoutV() : base(LayoutOrientation.Vertical) { }

        private int ItemStep(Item item) => (int)item.ItemRect.Height + RowGap + (ItemDividerEnabled ? ItemDividerSize : 0);

        public override void MovePage(bool nextPage) => Scroll(nextPage ? -containerPixelHeight : containerPixelHeight, true);

        /// <summary>Scroll positions are zero or negative, clamped so no space shows past either end.</summary>
        public override void Scroll(int offset, bool flagAni, uint? duration = null)
        {
            if (groupList.Count == 0)
            {
                return;
            }
            int total = GetTotalSize();
            float target = renderCore.scrollPosition.curr + offset;
            if (target > 0f || containerPixelHeight > total)
            {
                target = 0f;
            }
            else if (target < containerPixelHeight - total)
            {
                target = containerPixelHeight - total;
            }
            ScrollTo(target, flagAni, duration);
        }

        protected override void RearrangeItems(int groupIndex, int itemStart, bool flagMotion)
        {
            var group = groupList.ElementAtOrDefault(groupIndex);
            if (group == null)
            {
                return;
            }
            int y = group.Offset + (group.TitleHeight > 0 ? group.TitleHeight + TitleGap : 0);
            for (int i = 0; i < itemStart && i < group.Items.Count; i++)
            {
                y += ItemStep(group.Items[i]);
            }
            for (int itemIndex = itemStart; itemIndex < group.Items.Count; ++itemIndex)
            {
                var item = group.Items[itemIndex];
                item.GroupIndex = groupIndex;
                item.ItemIndex = itemIndex;
                int x = UIDirection == UIDirection.LeftToRight ? 0 : containerPixelWidth - (int)item.ItemRect.Width;
                item.ItemRect.SetChanges(x, y);
                SetColumn(group, item, y, (int)item.ItemRect.Height);
                y += ItemStep(item);
            }
            CalculateGroupSize(group);
        }

        /// <summary>
        /// In a list each item is a column of its own (the base finds the items on screen by their columns):
        /// the column lies where the item lies along the scroll axis.
        /// </summary>
        internal static void SetColumn(Group group, Item item, int position, int size)
        {
            while (group.Columns.Count <= item.ItemIndex)
            {
                group.Columns.Add(new Column());
            }
            if (group.Columns.Count > group.Items.Count)
            {
                group.Columns.RemoveRange(group.Items.Count, group.Columns.Count - group.Items.Count);
            }
            Column column = group.Columns[item.ItemIndex];
            column.Position = position;
            column.Size = size;
            column.StartItemIndex = column.EndItemIndex = item.ItemIndex;
            item.ColumnIndex = item.ItemIndex;
        }

        protected override void OffsetItem(Item item, int offset, bool flagMotion) => item.ItemRect.Y += offset;

        protected override void GetVisibleBoundary(float currentPos, out int start, out int end)
        {
            start = -(int)currentPos;
            end = (int)(-currentPos + containerPixelHeight);
        }

        /// <summary>The focused item grows by FocusScaleFactor; the items after it in its group move down by the growth.</summary>
        protected override void UpdateItemsPushDestination(int prevFocusGroupIndex, int prevFocusItemIndex, int currFocusGroupIndex, int currFocusItemIndex)
        {
            if (FocusScaleFactor.Equals(1f))
            {
                return;
            }
            if (IsValidItemIndex(prevFocusGroupIndex, prevFocusItemIndex))
            {
                foreach (var item in groupList[prevFocusGroupIndex].Items)
                {
                    item.ItemRect.dest.Y = item.ItemRect.Y;
                }
            }
            if (IsValidItemIndex(currFocusGroupIndex, currFocusItemIndex))
            {
                var group = groupList[currFocusGroupIndex];
                var focused = group.Items[currFocusItemIndex];
                int offset = (int)(focused.ItemRect.dest.Height * (FocusScaleFactor - 1f));
                focused.ItemRect.dest.Y = focused.ItemRect.Y + offset / 2f;
                for (int i = currFocusItemIndex + 1; i < group.Items.Count; i++)
                {
                    group.Items[i].ItemRect.dest.Y = group.Items[i].ItemRect.Y + offset;
                }
            }
        }

        protected override float GetItemOnScreenScrollDestination(int groupIndex, int itemIndex, float currentPos)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return currentPos;
            }
            var item = groupList[groupIndex].Items[itemIndex];
            int start = (int)item.ItemRect.dest.Y;
            int end = (int)(item.ItemRect.dest.Y + item.ItemRect.dest.Height);
            float dest = currentPos;
            if (currentPos + start < 0f)
            {
                dest = itemIndex == 0 ? -groupList[groupIndex].Offset : -start;
            }
            else if (currentPos + end > containerPixelHeight)
            {
                dest = containerPixelHeight - end;
            }
            int total = GetTotalSize();
            if (dest + total < containerPixelHeight)
            {
                dest = containerPixelHeight - total;
            }
            return dest > 0f ? 0f : dest;
        }

        protected override void CalculateItemCurrentPos(Item item, float progress)
        {
            item.ItemRect.curr.X = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.X, item.ItemRect.dest.X, progress, pushBackMotionRatio.curveType);
            item.ItemRect.curr.Y = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.Y, item.ItemRect.dest.Y, progress, pushBackMotionRatio.curveType);
        }

        protected override void GetItemDividerCurrentPos(Item item, ref Vector3 pos)
        {
            pos.X = item.ItemRect.curr.X;
            pos.Y = item.ItemRect.curr.Y + item.ItemRect.curr.Height + RowGap;
        }

        protected override void GetItemDividerSize(Item item, ref Vector3 size)
        {
            size.Width = item.ItemRect.curr.Width;
            size.Height = ItemDividerSize;
        }

        protected override void GetGroupTitleCurrentPos(int groupIndex, ref Vector3 pos)
        {
            var group = groupList[groupIndex];
            var first = group.Items.FirstOrDefault();
            pos.X = UIDirection == UIDirection.LeftToRight ? 0 : containerPixelWidth - group.TitleWidth;
            pos.Y = (first == null ? group.Offset + group.TitleHeight + TitleGap : first.ItemRect.curr.Y) - TitleGap - group.TitleHeight;
        }

        protected override void GetGroupDividerCurrentPos(int groupIndex, ref Vector3 pos)
        {
            var group = groupList[groupIndex];
            pos.X = 0;
            pos.Y = group.Offset + group.Size + GroupGap;
        }

        protected override int GetGroupTitleWidth(int groupIndex) => containerPixelWidth;

        protected override void GetGroupDividerSize(int groupIndex, ref Vector3 size)
        {
            size.Width = containerPixelWidth;
            size.Height = GroupDividerSize;
        }
    }

    /// <summary>Horizontal list layout: items follow one another to the right (to the left in RTL) by width + ColGap.</summary>
    internal class LinearScrollableLayoutH : LinearScrollableLayout
    {
        public LinearScrollableLayoutH() : base(LayoutOrientation.Horizontal) { }

        public LinearScrollableLayoutH(LayoutOrientation orientation) : base(orientation) { }

        private int ItemStep(Item item) => (int)item.ItemRect.Width + ColGap + (ItemDividerEnabled ? ItemDividerSize : 0);

        public override void MovePage(bool nextPage) => Scroll(nextPage ? -containerPixelWidth : containerPixelWidth, true);

        public override void Scroll(int offset, bool flagAni, uint? duration = null)
        {
            if (groupList.Count == 0)
            {
                return;
            }
            int total = GetTotalSize();
            float target = renderCore.scrollPosition.curr + offset;
            if (target > 0f || containerPixelWidth > total)
            {
                target = 0f;
            }
            else if (target < containerPixelWidth - total)
            {
                target = containerPixelWidth - total;
            }
            ScrollTo(target, flagAni, duration);
        }

        protected override void RearrangeItems(int groupIndex, int itemStart, bool flagMotion)
        {
            var group = groupList.ElementAtOrDefault(groupIndex);
            if (group == null)
            {
                return;
            }
            int x = group.Offset;
            for (int i = 0; i < itemStart && i < group.Items.Count; i++)
            {
                x += ItemStep(group.Items[i]);
            }
            int y = group.TitleHeight > 0 ? group.TitleHeight + TitleGap : 0;
            for (int itemIndex = itemStart; itemIndex < group.Items.Count; ++itemIndex)
            {
                var item = group.Items[itemIndex];
                item.GroupIndex = groupIndex;
                item.ItemIndex = itemIndex;
                int xPos = UIDirection == UIDirection.LeftToRight ? x : containerPixelWidth - x - (int)item.ItemRect.Width;
                item.ItemRect.SetChanges(xPos, y);
                LinearScrollableLayoutV.SetColumn(group, item, x, (int)item.ItemRect.Width);
                x += ItemStep(item);
            }
            CalculateGroupSize(group);
        }

        protected override void OffsetItem(Item item, int offset, bool flagMotion) => item.ItemRect.X += UIDirection == UIDirection.LeftToRight ? offset : -offset;

        protected override void GetVisibleBoundary(float currentPos, out int start, out int end)
        {
            start = -(int)currentPos;
            end = (int)(-currentPos + containerPixelWidth);
        }

        /// <summary>The focused item grows by FocusScaleFactor; the items after it in its group move on by the growth.</summary>
        protected override void UpdateItemsPushDestination(int prevFocusGroupIndex, int prevFocusItemIndex, int currFocusGroupIndex, int currFocusItemIndex)
        {
            if (FocusScaleFactor.Equals(1f))
            {
                return;
            }
            if (IsValidItemIndex(prevFocusGroupIndex, prevFocusItemIndex))
            {
                foreach (var item in groupList[prevFocusGroupIndex].Items)
                {
                    item.ItemRect.dest.X = item.ItemRect.X;
                }
            }
            if (IsValidItemIndex(currFocusGroupIndex, currFocusItemIndex))
            {
                var group = groupList[currFocusGroupIndex];
                var focused = group.Items[currFocusItemIndex];
                int offset = (int)(focused.ItemRect.dest.Width * (FocusScaleFactor - 1f));
                if (UIDirection == UIDirection.RightToLeft)
                {
                    offset = -offset;
                }
                focused.ItemRect.dest.X = focused.ItemRect.X + offset / 2f;
                for (int i = currFocusItemIndex + 1; i < group.Items.Count; i++)
                {
                    group.Items[i].ItemRect.dest.X = group.Items[i].ItemRect.X + offset;
                }
            }
        }

        /// <summary>Distance along the scroll axis from the list start (mirrored in RTL).</summary>
        private float AxisStart(Item item) => UIDirection == UIDirection.LeftToRight ? item.ItemRect.dest.X : containerPixelWidth - item.ItemRect.dest.X - item.ItemRect.dest.Width;

        protected override float GetItemOnScreenScrollDestination(int groupIndex, int itemIndex, float currentPos)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return currentPos;
            }
            var item = groupList[groupIndex].Items[itemIndex];
            int start = (int)AxisStart(item);
            int end = start + (int)item.ItemRect.dest.Width;
            float dest = currentPos;
            if (currentPos + start < 0f)
            {
                dest = itemIndex == 0 ? -groupList[groupIndex].Offset : -start;
            }
            else if (currentPos + end > containerPixelWidth)
            {
                dest = containerPixelWidth - end;
            }
            int total = GetTotalSize();
            if (dest + total < containerPixelWidth)
            {
                dest = containerPixelWidth - total;
            }
            return dest > 0f ? 0f : dest;
        }

        protected override void CalculateItemCurrentPos(Item item, float progress)
        {
            item.ItemRect.curr.X = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.X, item.ItemRect.dest.X, progress, pushBackMotionRatio.curveType);
            item.ItemRect.curr.Y = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.Y, item.ItemRect.dest.Y, progress, pushBackMotionRatio.curveType);
        }

        protected override void GetItemDividerCurrentPos(Item item, ref Vector3 pos)
        {
            pos.X = UIDirection == UIDirection.LeftToRight ? item.ItemRect.curr.X + item.ItemRect.curr.Width + ColGap : item.ItemRect.curr.X - ColGap - ItemDividerSize;
            pos.Y = item.ItemRect.curr.Y;
        }

        protected override void GetItemDividerSize(Item item, ref Vector3 size)
        {
            size.Width = ItemDividerSize;
            size.Height = item.ItemRect.curr.Height;
        }

        protected override void GetGroupTitleCurrentPos(int groupIndex, ref Vector3 pos)
        {
            var group = groupList[groupIndex];
            var first = group.Items.FirstOrDefault();
            float x = first == null ? group.Offset : first.ItemRect.curr.X;
            pos.X = UIDirection == UIDirection.LeftToRight ? x : x + (first?.ItemRect.curr.Width ?? 0) - group.TitleWidth;
            pos.Y = 0;
        }

        protected override void GetGroupDividerCurrentPos(int groupIndex, ref Vector3 pos)
        {
            var group = groupList[groupIndex];
            int x = group.Offset + group.Size + GroupGap;
            pos.X = UIDirection == UIDirection.LeftToRight ? x : containerPixelWidth - x - GroupDividerSize;
            pos.Y = 0;
        }

        protected override int GetGroupTitleWidth(int groupIndex)
        {
            var group = groupList[groupIndex];
            return group.Size;
        }

        protected override void GetGroupDividerSize(int groupIndex, ref Vector3 size)
        {
            size.Width = GroupDividerSize;
            size.Height = containerPixelHeight;
        }
    }
}
