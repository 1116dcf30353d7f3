/*
 * Lays out a horizontal grid: items fill columns of SpanCount rows from top to bottom, and
 * scrolling moves along X. RearrangeItems sets each column's position and each item's rect from
 * the group offset, column index and page index. The other methods build scroll limits, focus
 * push-back destinations, and title and divider placement from those rects. In RTL, columns are
 * measured leftward from group.Offset, and valid scroll positions run from containerPixelWidth
 * upward. The editable subclass adds a page gap through the same code.
 */
using System;
using System.Linq;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component.Extension
{
	internal class GridScrollableLayoutH : GridScrollableLayout
	{
		private readonly bool isReadyForLayout = false;
		internal int itemDividerSize = 8;

		public GridScrollableLayoutH() : base(LayoutOrientation.Horizontal)
		{
			this.RowUnitGap = 5;
			this.ColUnitGap = 1;

			this.ItemDividerEnabled = false;

			this.GroupUnitGap = 1;
			this.GroupDividerUnitSize = 11;
			this.GroupDividerEnabled = true;
		}

		internal override bool ShouldReverseLayout { get => this.UIDirection == UIDirection.Rtl; }
		internal override int ContainerSize { get => this.containerPixelWidth; }

		/// <summary>
		/// Pages by one container width; Scroll then clamps the result to the content ends.
		/// </summary>
		public override void MovePage(bool nextPage)
		{
			int offset;
			if (UIDirection == UIDirection.Ltr && nextPage || UIDirection == UIDirection.Rtl && nextPage == false)
			{
				offset = -this.containerPixelWidth;
			}
			else
			{
				offset = this.containerPixelWidth;
			}
			this.Scroll(offset, true);
		}

		/// <summary>
		/// Adds the offset to the current scroll position and clamps it to the range set by the
		/// last group's end. For example, in LTR with a 1000 px container and content ending at
		/// 2500, the range is -1500 to 0. From -1200, an offset of -1000 clamps to -1500.
		/// </summary>
		public override void Scroll(int offset, bool flagAni, uint? duration = null)
		{
			if (this.groupList.Count == 0) return;

			var group = this.groupList[this.groupList.Count - 1];
			var totalEndPos = group.Offset + group.Size;

			var newScrollPosition = this.renderCore.scrollPosition.curr + offset;
			if (this.UIDirection == UIDirection.Ltr)
			{
				// Content narrower than the container, or a position past the start, pins to 0.
				if (newScrollPosition > 0 || this.containerPixelWidth > totalEndPos)
				{
					newScrollPosition = 0;
				}
				else if (newScrollPosition < -(totalEndPos - this.containerPixelWidth))
				{
					newScrollPosition = -(totalEndPos - this.containerPixelWidth);
				}
			}
			else
			{
				// RTL mirrors this. Positions stay between containerPixelWidth and -Offset + Size
				// of the last group, and content narrower than the container pins to
				// containerPixelWidth.
				if (newScrollPosition < this.containerPixelWidth || (this.containerPixelWidth > -group.Offset + group.Size))
				{
					newScrollPosition = this.containerPixelWidth;
				}
				else if (newScrollPosition > -group.Offset + group.Size)
				{
					newScrollPosition = -group.Offset + group.Size;
				}
			}
			this.ScrollTo(newScrollPosition, flagAni, duration);
		}

		protected override void RearrangeItems(int groupIndex, int itemStart, bool flagMotion)
		{
			var group = this.groupList.ElementAtOrDefault(groupIndex);
			if (group != null)
			{
				var totalItemCnt = group.Items.Count;
				var columnStart = itemStart / this.SpanCount;
				// Ceiling division: for example, 10 items with SpanCount 3 need 4 columns.
				var totalColumnCnt = totalItemCnt % this.SpanCount == 0 ? totalItemCnt / this.SpanCount : totalItemCnt / this.SpanCount + 1;
				// Editable layouts insert an extra PageGap - ColGap at each page boundary. For
				// example, PageGap 30 and ColGap 10 shift every column on page 1 by 20 px more.
				var gap = this is EditableGridScrollableLayoutH ? PageGap - ColGap : 0;

				while (columnStart < totalColumnCnt)
				{
					var pageIndex = columnStart / ColCount;
					// In RTL the column offset is subtracted and then ColWidth as well, so
					// Position is still the column's left edge.
					var x = this.UIDirection == UIDirection.Ltr
							? group.Offset + (columnStart * (this.ColWidth + this.ColGap)) + (pageIndex * gap)
							: group.Offset - (columnStart * (this.ColWidth + this.ColGap)) - (pageIndex * gap) - this.ColWidth;

					var column = this.GetColumn(group, columnStart);
					column.Position = x;
					column.Size = this.ColWidth;
					column.StartItemIndex = this.SpanCount * columnStart;

					// The last column may be short, so its end index is clamped to the final item.
					if (column.StartItemIndex + this.SpanCount - 1 < totalItemCnt)
					{
						column.EndItemIndex = column.StartItemIndex + this.SpanCount - 1;
					}
					else
					{
						column.EndItemIndex = totalItemCnt - 1;
					}

					for (int i = column.StartItemIndex; i <= column.EndItemIndex; i++)
					{
						// Rows stack RowHeight + RowGap downward, moved down by TitleHeight +
						// TitleGap when the group has a title.
						var pushed_y = (i - column.StartItemIndex) * (this.RowHeight + this.RowGap);
						pushed_y += group.TitleHeight > 0 ? group.TitleHeight + this.TitleGap : 0;

						var item = group.Items[i];
						item.GroupIndex = groupIndex;
						item.ItemIndex = i;
						item.ColumnIndex = columnStart;
						item.PageIndex = pageIndex;
						// With motion, the source is taken from the current rect so the curve runs
						// from there to the new destination. Without motion, the new position goes
						// through SetChanges.
						if (flagMotion)
						{
							item.ItemRect.Y = pushed_y;
							item.ItemRect.dest.Y = pushed_y;
							item.ItemRect.sour.Y = item.ItemRect.curr.Y;

							item.ItemRect.X = x;
							item.ItemRect.dest.X = x;
							item.ItemRect.sour.X = item.ItemRect.curr.X;
						}
						else
						{
							item.ItemRect.SetChanges(x, pushed_y, null, null);
						}
					}
					columnStart++;
				}

				// Drops columns left over from an earlier, larger item count, so Columns.Count
				// ends equal to the computed column count.
				while (group.Columns.Count > totalColumnCnt)
				{
					group.Columns.RemoveAt(group.Columns.Count - 1);
				}

				this.CalculateGroupSize(group);
			}
		}

		protected override void OffsetItem(Item item, int offset, bool flagMotion)
		{
			// Layout and destination X always shift. With motion, the source restarts at the
			// current rect so the item animates; otherwise current and source jump by the same
			// amount.
			item.ItemRect.X += offset;
			if (flagMotion)
			{
				item.ItemRect.sour = item.ItemRect.curr;
			}
			else
			{
				item.ItemRect.curr.X += offset;
				item.ItemRect.sour.X += offset;
			}

			item.ItemRect.dest.X += offset;
		}

		protected override void GetVisibleBoundary(float currentPos, out int start, out int end)
		{
			// The visible range in content coordinates: for example, scroll position -300 with
			// width 1000 gives 300 to 1300.
			start = (int)-currentPos;
			end = (int)(-currentPos + this.containerPixelWidth);
		}
		protected override void UpdateItemsPushDestination(int prevFocusGroupIndex, int prevFocusItemIndex, int currFocusGroupIndex, int currFocusItemIndex)
		{
			// With no focus scaling there is nothing to push.
			if (FocusScaleFactor.Equals(1f)) {
				return;
			}

			var isValidItemIndexOfPrevFocusedItem = this.IsValidItemIndex(prevFocusGroupIndex, prevFocusItemIndex);
			var isValidItemIndexOfCurrFocusedItem = this.IsValidItemIndex(currFocusGroupIndex, currFocusItemIndex);

			if (isValidItemIndexOfPrevFocusedItem)
			{
				// When focus moves forward along the same row, the difference is a multiple of
				// SpanCount. Then only items from the previous to the current focus are reset.
				// Otherwise the whole row from the previous focus to the group's end returns to
				// layout X.
				if (isValidItemIndexOfCurrFocusedItem && prevFocusGroupIndex == currFocusGroupIndex && prevFocusItemIndex < currFocusItemIndex && (currFocusItemIndex - prevFocusItemIndex) % this.SpanCount == 0)
				{
					this.UpdateItemsPosXDestination(prevFocusGroupIndex, prevFocusItemIndex, currFocusItemIndex, 0);
				}
				else
				{
					this.UpdateItemsPosXDestination(prevFocusGroupIndex, prevFocusItemIndex, this.groupList[prevFocusGroupIndex].Items.Count - 1, 0);
				}
			}

			if (isValidItemIndexOfCurrFocusedItem)
			{
				var currFocusGroup = this.groupList[currFocusGroupIndex];
				var currFocusColumn = currFocusGroup.Items[currFocusItemIndex];

				// Width growth from focus scaling: for example, width 200 at scale 1.1 gives 20
				// px. The focused item moves half of that, and the later items in its row move all
				// of it.
				var pixelDiff = this.PushBackEnabled ? (int)(currFocusColumn.ItemRect.dest.Width * (this.FocusScaleFactor - 1)) : 0;
				currFocusColumn.ItemRect.dest.X = this.UIDirection == UIDirection.Ltr ? currFocusColumn.ItemRect.X + (pixelDiff / 2f) : currFocusColumn.ItemRect.X - (pixelDiff / 2f);

				this.UpdateItemsPosXDestination(currFocusGroupIndex, currFocusItemIndex + this.SpanCount, this.groupList[currFocusGroupIndex].Items.Count - 1, pixelDiff);
			}
		}

		/// <summary>
		/// Leaves the position alone if the item is fully visible. Otherwise it aligns the item's
		/// start or end with the nearer container edge, then clamps to the content.
		/// </summary>
		protected override float GetItemOnScreenScrollDestination(int groupIndex, int itemIndex, float currentPos)
		{
			if (this.IsValidItemIndex(groupIndex, itemIndex))
			{
				float offset = currentPos;
				var item = this.groupList[groupIndex].Items[itemIndex];

				var itemDestStart = this.GetItemDestinationStart(item);
				var itemDestEnd = this.GetItemDestinationEnd(item);

				FluxExLogger.InfoP("Item: [%d1, %d2],itemDestStart=[%d3] itemDestEnd=[%d4], currentPos=[%f1] containerPixelWidth=[%d5]", groupIndex, itemIndex, itemDestStart, itemDestEnd, this.containerPixelWidth, null, null, null, null, null, currentPos);

				// For example, at currentPos -500 an item spanning 300 to 500 gives -200, which is
				// below 0, so the offset becomes -300.
				if (currentPos + itemDestStart < 0)
				{
					offset = -itemDestStart;
				}
				else if (currentPos + itemDestEnd > this.containerPixelWidth)
				{
					offset = this.containerPixelWidth - itemDestEnd;
				}
				var totalSize = this.GetTotalSize();

				if (this.UIDirection == UIDirection.Ltr)
				{
					// LTR never scrolls the content end inside the right edge, nor past position
					// 0.
					if (offset + totalSize < this.containerPixelWidth)
					{
						offset = this.containerPixelWidth - totalSize;
					}

					if (offset > 0)
					{
						offset = 0;
					}
				}
				else
				{
					// RTL clamps to the mirrored range, between containerPixelWidth and the total
					// size.
					if (offset - totalSize > 0)
					{
						offset = totalSize;
					}
					if (offset < this.containerPixelWidth)
					{
						offset = this.containerPixelWidth;
					}
				}
				return offset;
			}
			return currentPos;
		}

		protected override void GetGroupTitleCurrentPos(int groupIndex, ref Vector3 pos)
		{
			var group = this.groupList[groupIndex];
			var column = group.Items[0];

			// The title sits above the first item's destination Y. It is raised by half that
			// item's height growth when the item is scaled.
			pos.X = this.UIDirection == UIDirection.Ltr ? group.Offset : group.Offset - group.TitleWidth;
			pos.Y = column.ItemRect.dest.Y - this.TitleGap - group.TitleHeight;

			if (!column.ItemRect.curr.Scale.Equals(1f))
			{
				pos.Y -= (column.ItemRect.curr.Height * (column.ItemRect.curr.Scale - 1f) / 2);
			}
		}

		protected override void GetGroupDividerCurrentPos(int groupIndex, ref Vector3 pos)
		{
			var group = this.groupList[groupIndex];

			// The divider is placed one GroupGap past the group's far edge. In RTL the divider
			// width is also subtracted, so the divider lies to the left of that gap.
			pos.X = this.UIDirection == UIDirection.Ltr ? group.Offset + group.Size + GroupGap : group.Offset - group.Size - GroupGap - this.UnitToPixel(GroupDividerUnitSize);
			pos.Y = 0;
		}

		protected override int GetGroupTitleWidth(int groupIndex)
		{
			var group = this.groupList.ElementAtOrDefault(groupIndex);
			// The title never gets wider than the container; an unknown group gives 0.
			return group != null ? Math.Min(group.Size, this.containerPixelWidth) : 0;
		}

		protected override void GetGroupDividerSize(int groupIndex, ref Vector3 size)
		{
			size.Width = (float)this.GroupDividerSize;
			size.Height = this.containerPixelHeight;
		}

		protected override int GetItemDestinationStart(ScrollableLayout.Item item)
		{
			// Widened by half the extra width when push-back scaling applies. For example, X 100,
			// width 200 and scale 1.2 give a start of 80 and an end of 320.
			float start = item.ItemRect.dest.X;

			if (this.PushBackEnabled && !item.ItemRect.dest.Scale.Equals(1f))
			{
				start -= item.ItemRect.dest.Width * (item.ItemRect.dest.Scale - 1f) / 2;
			}

			return (int)start;
		}

		protected override int GetItemDestinationEnd(ScrollableLayout.Item item)
		{
			float end = item.ItemRect.dest.X + item.ItemRect.dest.Width;

			if (this.PushBackEnabled && !item.ItemRect.dest.Scale.Equals(1f))
			{
				end += item.ItemRect.dest.Width * (item.ItemRect.dest.Scale - 1f) / 2;
			}

			return (int)end;
		}

		/// <summary>
		/// Walks one row, every SpanCount-th item from startItemIndex to endItemIndex. Each item's
		/// destination X is its layout X moved by offset in the layout direction.
		/// </summary>
		private void UpdateItemsPosXDestination(int groupIndex, int startItemIndex, int endItemIndex, int offset)
		{
			for (var i = startItemIndex; i < this.groupList[groupIndex].Items.Count && i <= endItemIndex; i += this.SpanCount)
			{
				var item = this.groupList[groupIndex].Items[i];
				item.ItemRect.dest.X = this.UIDirection == UIDirection.Ltr ? item.ItemRect.X + offset : item.ItemRect.X - offset;
			}
		}
	}
}
