/*
 * Runs a horizontal grid that moves one page at a time and lets the user drag an item to reorder
 * it. Paging moves the scroll destination by one page width, built from column count, width, gaps
 * and page gap. It does so only while the end it moves toward is not already completely visible. A
 * drag runs DoDragStart, then any number of DoDragging and DoDragIdle calls, then DoDragEnd, all
 * sharing the state in DragItemInfo. While dragging, the column and row under the item are looked
 * up and items are swapped or moved, with an RQ_MOVE main event sent for each change. Reaching a
 * side of the container sets DragToSideType and reports hold changes through DragHoldAction.
 */
using System;

namespace Tizen.TV.FLUX.Component.Extension
{
	/// <summary>
	/// Editable grid with pagination turned on and focus push-back turned off, so a focused item
	/// never pushes its neighbours aside.
	/// </summary>
	internal class EditableGridScrollableLayoutH : GridScrollableLayoutH
	{
		public EditableGridScrollableLayoutH()
		{
			// With push-back off, UpdateItemsPushDestination computes a pixel difference of 0, so
			// neighbours keep their layout X when focus changes.
			this.PushBackEnabled = false;
			this.PaginationEnabled = true;
			this.FadeInOffset = this.UnitToPixel(10);
		}

		/// <summary>
		/// Pages in whole pages, which include the page gap, rather than in whole container widths
		/// as the base class does.
		/// </summary>
		public override void MovePage(bool nextPage)
		{
			// Forward paging stops once the column of the last item is completely visible, and
			// backward paging stops once column 0 is.
			if (this.CanBeMovePage(nextPage) == false) return;

			int offset;
			// One page is ColCount columns with their gaps plus PageGap, minus the trailing gap.
			// For example, ColCount 4, ColWidth 100, ColGap 10 and PageGap 30 give 4*110+30-10 =
			// 460 px. This matches the extra PageGap - ColGap that RearrangeItems adds at each
			// page boundary.
			int pageSize = ((ColCount * (ColWidth + ColGap) + PageGap) - ColGap);

			// Moving forward in LTR or backward in RTL shifts the content toward negative
			// positions. The other two cases shift it toward positive positions.
			if (UIDirection == UIDirection.Ltr && nextPage || UIDirection == UIDirection.Rtl && nextPage == false)
			{
				offset = -pageSize;
			}
			else
			{
				offset = pageSize;
			}

			// Adds to the pending destination rather than the current position, so a second call
			// made during the animation lands one further page on.
			var newPosition = renderCore.scrollPosition.dest + offset;

			FluxExLogger.InfoP("MoveToNextPage:[%d1], pageSize:[%d2],scrollPositionDest:[%f1], newPosition:[%f2]", Convert.ToInt32(nextPage), pageSize, 9999999, 9999999, 9999999, null, null, null, null, null, renderCore.scrollPosition.dest, newPosition);

			// Calls ScrollTo directly, which skips the end clamping that
			// GridScrollableLayoutH.Scroll applies.
			this.ScrollTo(newPosition, true);
		}

		/// <summary>
		/// Scrolls to align the item's whole page with the container edge, not just enough to bring
		/// the item into view.
		/// </summary>
		protected override float GetItemOnScreenScrollDestination(int groupIndex, int itemIndex, float currentPos)
		{
			var item = this.GetItem(groupIndex, itemIndex);
			if (item != null)
			{
				// Index of the page's first item, since a page holds ColCount columns of SpanCount
				// items. For example, PageIndex 2, ColCount 4 and SpanCount 3 give item 24.
				var pageStartItemIndex = item.PageIndex * ((this.ColCount) * (this.SpanCount));
				var pageStartItem = this.GetItem(groupIndex, pageStartItemIndex);

				if (pageStartItem != null)
				{
					var itemDestStart = this.GetItemDestinationStart(pageStartItem);
					var itemDestEnd = this.GetItemDestinationEnd(pageStartItem);

					float offset;
					// In LTR the page's first column starts at the left edge. In RTL that column's
					// end sits at the container's right edge.
					if (this.UIDirection == UIDirection.Ltr)
					{
						offset = -itemDestStart;
					}
					else
					{
						offset = this.containerPixelWidth - itemDestEnd;
					}
					return offset;
				}
			}

			// An unknown item or page-start item keeps the current scroll position.
			return currentPos;
		}

		/// <summary>
		/// A dragged item is drawn at the drag position held in DragItemInfo instead of its
		/// laid-out rect.
		/// </summary>
		protected override void GetItemCurrPos(ScrollableLayout.Item item, out float x, out float y)
		{
			if (item.IsDragging)
			{
				x = this.DragItemInfo.CurrentItemStartX;
				y = this.DragItemInfo.CurrentItemStartY;
			}
			else
			{
				base.GetItemCurrPos(item, out x, out y);
			}
		}

		/// <summary>
		/// Counts the columns that fit completely in the container, subtracting ColGap only between
		/// columns. For example, width 450, ColWidth 100 and ColGap 10 step 450, 340, 230, 120 and
		/// then 10, giving 4. A zero width gives 0.
		/// </summary>
		protected override int GetPageColumnCount()
		{
			int visibleWidth = this.containerPixelWidth;
			int totalColumnCount = 0;

			while ((visibleWidth >= this.ColWidth) == true)
			{
				totalColumnCount++;

				visibleWidth -= this.ColWidth + this.ColGap;
			}

			return totalColumnCount;
		}

		protected override void CalculateItemCurrentPos(ScrollableLayout.Item item, float progress)
		{
			// Dragged items are placed from DragItemInfo and collapsed items keep their rect, so
			// the curve animates neither of them.
			if (item.IsDragging || item.IsCollapsed)
				return;

			item.ItemRect.curr.X = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.X, item.ItemRect.dest.X, progress, this.pushBackMotionRatio.curveType);
			item.ItemRect.curr.Y = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.Y, item.ItemRect.dest.Y, progress, this.pushBackMotionRatio.curveType);
		}

		protected override void DoDragStart(RenderEvent req)
		{
			// Marks the layout as dragging before the item, so later drag events are handled in
			// drag mode.
			this.IsDraggingMode = true;

			var group = this.groupList[req.indexGroup];
			var item = group.Items[req.indexItem];
			item.IsDragging = true;

			// The drag context is created once and then reused; DoDragEnd clears it instead of
			// dropping it.
			if (this.DragItemInfo == null)
			{
				this.DragItemInfo = new ScrollableLayout.DragContext(this);
			}

			// The start position is the base that CheckDragToSide adds offsets to when it clamps
			// the drag against the container edges.
			this.DragItemInfo.DragStartPositionX = req.drag.startItemPosX;
			this.DragItemInfo.DragStartPositionY = req.drag.startItemPosY;

			this.DragItemInfo.Set(item);
		}

		protected override void DoDragging(RenderEvent req)
		{
			// Clamps the raw offsets into DraggedDistanceX and DraggedDistanceY and updates
			// DragToSideType before anything else reads them.
			this.CheckDragToSide(req.drag.offsetX, req.drag.offsetY);

			// Leaving a hold sends false to DragHoldAction through the event queue and clears the
			// flag. On this call there is no reorder and no redraw request.
			if (this.DragItemInfo.IsDragHold)
			{
				EventManager.Send(new EventManager.FunctionCallback<EventManager.Priority>((param) =>
				{
					this.DragHoldAction?.Invoke(false);
				}), EventManager.Priority.Immediate, EventManager.Priority.Low);

				this.DragItemInfo.IsDragHold = false;
			}
			else
			{
				// Reordering is throttled to 100000000 ns, which is 100 ms, so MoveDraggingItem
				// runs at most ten times a second during continuous movement.
				var currentTime = SteadyClock.GetNanoseconds();
				if ((currentTime - this.DragItemInfo.LastPositionCheckTime) > 100000000UL)
				{
					this.MoveDraggingItem();

					this.DragItemInfo.LastPositionCheckTime = currentTime;
				}

				// A redraw is requested on every moving drag event, even when no reorder happened.
				this.needUpdate = true;
			}
		}

		protected override void DoDragIdle()
		{
			// Nothing is done when no item is being dragged.
			if (this.DragItemInfo.Item == null) return;

			// When the pointer rests, reordering happens at once without the 100 ms throttle. The
			// side check then reruns on the already clamped distances.
			this.MoveDraggingItem();
			var isToSide = this.CheckDragToSide(this.DragItemInfo.DraggedDistanceX, this.DragItemInfo.DraggedDistanceY);
			// Notifies only on a change of state. It sends false when a hold ends away from any
			// side, and true when the item first rests at a side. It sends nothing when hold and
			// side already agree.
			if ((this.DragItemInfo.IsDragHold == true && isToSide == false) ||
					(this.DragItemInfo.IsDragHold == false && isToSide == true))
			{
				EventManager.Send(new EventManager.FunctionCallback<EventManager.Priority>((param) =>
				{
					this.DragHoldAction?.Invoke(isToSide);
				}), EventManager.Priority.Immediate, EventManager.Priority.Low);
			}
			// Idle always leaves the drag marked as held, so the next DoDragging call takes the
			// release branch.
			this.DragItemInfo.IsDragHold = true;
		}

		protected override void DoDragEnd(RenderEvent req)
		{
			if (this.DragItemInfo.Item != null)
			{
				// Writes the drop position into the current rect, so the next layout pass starts
				// the item from where it was released.
				this.DragItemInfo.Item.ItemRect.curr.X = this.DragItemInfo.CurrentItemStartX;
				this.DragItemInfo.Item.ItemRect.curr.Y = this.DragItemInfo.CurrentItemStartY;

				this.DragItemInfo.Item.IsDragging = false;
				this.DragItemInfo.Clear();
			}
			this.IsDraggingMode = false;
			// Asks for the scroll destination to be recomputed, since reordering may have changed
			// where the focused item lies.
			this.needUpdateScrollDestination = true;
			this.needUpdate = true;
		}

		internal override float GetItemPositionX(int groupIndex, int itemIndex)
		{
			var item = this.GetItem(groupIndex, itemIndex);
			if (item != null)
			{
				// Adds the current scroll offset to give the item's X on screen rather than in
				// content; an unknown item gives 0.
				return item.ItemRect.curr.X + this.renderCore.scrollPosition.curr;
			}

			return 0;
		}
		internal override float GetItemPositionY(int groupIndex, int itemIndex)
		{
			var item = this.GetItem(groupIndex, itemIndex);
			if (item != null)
			{
				// In a horizontal layout Y needs no scroll correction.
				return item.ItemRect.curr.Y;
			}
			return 0;
		}

		internal bool CanBeMovePage(bool isNext)
		{
			if (isNext == true)
			{
				// Only the first group is checked. The last item's column is (Count - 1) /
				// SpanCount; for example, 10 items with SpanCount 3 give column 3.
				var column = this.GetColumn(this.groupList[0], (this.groupList[0].Items.Count - 1) / this.SpanCount);
				return !this.IsColumnVisible(column, true);
			}
			else
			{
				var column = this.GetColumn(this.groupList[0], 0);
				return !this.IsColumnVisible(column, true);
			}
		}

		// 페이지 이동시 커서가 이동되는 item 계산
		internal void GetItemIndexInNextPage(bool isNext, out int itemIndex)
		{
			// Jumps one page of columns from the edge column that is completely visible. For
			// example, a last visible column of 7 with ColCount 4 targets column 11.
			int columnIndex;
			if (isNext == true)
			{
				this.GetLastCompletelyVisibleColumn(true, out _, out columnIndex);
				columnIndex += this.ColCount;
			}
			else
			{
				this.GetFirstCompletelyVisibleColumn(true, out _, out columnIndex);
				columnIndex -= this.ColCount;
			}

			// GetIndexInColumn picks the row from DragItemInfo's current Y. An invalid column
			// returns the dragged item's own index.
			itemIndex = this.GetIndexInColumn(columnIndex);
		}

		private void MoveDraggingItem()
		{
			if (this.DragItemInfo.Item == null) return;

			var groupIndex = this.DragItemInfo.Item.GroupIndex;
			var currIndex = this.DragItemInfo.Item.ItemIndex;

			// Only an index that is valid and different from the item's own triggers a reorder and
			// an event.
			var nextIndex = this.GetNextItemIndexInCurrentPage();
			if (nextIndex != -1 && nextIndex != currIndex)
			{
				if (this.IsSwapMode)
				{
					this.DoSwap(groupIndex, currIndex, nextIndex);
				}
				else
				{
					this.DoMove(groupIndex, currIndex, nextIndex);
				}

				// Tells the main side about the reorder with from, to, group and mode, at
				// immediate priority.
				var msg = new MainEvent(this.renderUID, MainEvent.EType.RQ_MOVE, 0, false);
				msg.move.from = currIndex;
				msg.move.to = nextIndex;
				msg.groupIndex = groupIndex;
				msg.move.isSwapMode = this.IsSwapMode;
				this.SendMainEvent(msg, EventManager.Priority.Immediate);
			}
		}

		/// <summary>
		/// Clamps the drag so the item's center stays inside the container vertically and within
		/// the layout margins horizontally, storing the results in DraggedDistanceX and
		/// DraggedDistanceY. It returns true only when a horizontal limit is hit. For example, with
		/// width 1000, end margin 50, start X 800, item width 200 and offsetX 300, the sum
		/// 800+100+300 = 1200 reaches 1050, so DraggedDistanceX = 1050-800-100 = 150.
		/// </summary>
		private bool CheckDragToSide(float offsetX, float offsetY)
		{
			var itemWidth = this.DragItemInfo.Item.ItemRect.Width;
			var itemHeight = this.DragItemInfo.Item.ItemRect.Height;

			// Check Vertical
			if ((this.DragItemInfo.DragStartPositionY + offsetY) <= (-itemHeight / 2))
			{
				// At the top limit the item's center rests at y = 0.
				this.DragItemInfo.DraggedDistanceY = -itemHeight / 2 - this.DragItemInfo.DragStartPositionY;
			}
			else if (((this.DragItemInfo.DragStartPositionY + itemHeight / 2 + offsetY) >= this.containerPixelHeight))
			{
				// At the bottom limit the item's center rests at containerPixelHeight.
				this.DragItemInfo.DraggedDistanceY = this.containerPixelHeight - itemHeight / 2 - this.DragItemInfo.DragStartPositionY;
			}
			else
			{
				this.DragItemInfo.DraggedDistanceY = offsetY;
			}

			// Check Horizontal
			if ((this.DragItemInfo.DragStartPositionX + offsetX + itemWidth / 2) <= -this.LayoutMarginStart)
			{
				// The left edge counts as Before in LTR and as After in RTL; the right edge is the
				// reverse.
				this.DragToSideType = this.UIDirection == UIDirection.Ltr ? SideType.Before : SideType.After;

				this.DragItemInfo.DraggedDistanceX = -this.LayoutMarginStart - this.DragItemInfo.DragStartPositionX - itemWidth / 2;
				return true;
			}
			else if ((this.DragItemInfo.DragStartPositionX + itemWidth / 2 + offsetX) >= this.containerPixelWidth + this.LayoutMarginEnd)
			{
				this.DragToSideType = this.UIDirection == UIDirection.Ltr ? SideType.After : SideType.Before;

				this.DragItemInfo.DraggedDistanceX = this.containerPixelWidth + this.LayoutMarginEnd - this.DragItemInfo.DragStartPositionX - itemWidth / 2;
				return true;
			}

			// Inside the limits, the raw offset is used as is and no side is reported.
			this.DragToSideType = SideType.NONE;
			this.DragItemInfo.DraggedDistanceX = offsetX;
			return false;
		}

		private int GetNextItemIndexInCurrentPage()
		{
			// Calculate firstVisibleColumn & lastVisibleColumn
			this.GetFirstCompletelyVisibleColumn(true, out int groupIndex, out int firstVisibleColumn);
			// groupIndex is overwritten by the second call, so the group of the last completely
			// visible column is the one searched.
			this.GetLastCompletelyVisibleColumn(true, out groupIndex, out int lastVisibleColumn);

			var fColumn = this.GetColumn(this.groupList[groupIndex], firstVisibleColumn);
			var lColumn = this.GetColumn(this.groupList[groupIndex], lastVisibleColumn);

			// Finds the column from the dragged item's horizontal center, then the row from its
			// vertical position.
			int column;
			// Calculate column number using dragItem's centerPos
			var dragItemCenterPos = this.DragItemInfo.CurrentItemStartX + this.ColWidth / 2;

			// Compare from firstVisibleColumn to lastVisibleColumn
			var columnIndex = firstVisibleColumn;
			// Stops at the first column whose boundary lies past the center: in LTR its position
			// plus width plus half a gap, in RTL its position minus half a gap. If none matches,
			// the search ends on lastVisibleColumn. For example, in LTR a column at 0 with
			// ColWidth 100 and ColGap 10 takes centers below 105.
			while (columnIndex < lastVisibleColumn && columnIndex < this.groupList[groupIndex].Columns.Count)
			{
				var c = this.GetColumn(this.groupList[groupIndex], columnIndex);
				if (c != null)
				{
					if ((this.UIDirection == UIDirection.Ltr && dragItemCenterPos < c.Position + this.ColWidth + this.ColGap / 2) ||
							(this.UIDirection == UIDirection.Rtl && dragItemCenterPos > c.Position - this.ColGap / 2))
						break;
				}
				columnIndex++;
			}

			column = columnIndex;
			var col = this.GetColumn(this.groupList[groupIndex], column);
			if (col != null)
			{
				// Because lastVisibleColumn is also the fallback, the item must actually reach it.
				// An item lying wholly beyond it keeps its own index.
				if (column == lastVisibleColumn)
				{
					// Invalid Column Index
					if ((this.DragItemInfo.CurrentItemStartX > col.Position + this.ColWidth && this.UIDirection == UIDirection.Ltr) ||
							(this.DragItemInfo.CurrentItemEndX < col.Position && this.UIDirection == UIDirection.Rtl))
					{
						FluxLogger.InfoP("ColumnIndex [%d1] is invalid ", column);
						return this.DragItemInfo.Item.ItemIndex;
					}
				}
			}

			return this.GetIndexInColumn(column);
		}

		private int GetIndexInColumn(int columnIndex)
		{
			// The column is looked up in the focused group.
			var column = this.GetColumn(this.groupList[this.FocusedGroupIndex], columnIndex);
			// Unknown or empty columns return the dragged item's own index, which MoveDraggingItem
			// treats as no move.
			if (column == null || column.StartItemIndex == -1 || column.EndItemIndex == -1)
			{
				FluxLogger.InfoP("ColumnIndex [%d1] is invalid ", columnIndex);
				return this.DragItemInfo.Item.ItemIndex;
			}

			// Calculate itemIndex of current column
			int row = 0;
			// Advances the row while the item's vertical center is below the middle of the gap
			// after that row, capped at the column's last item. For example, with height 100 and
			// RowGap 20, a center of 130 passes 110 but not 230, giving row 1.
			while (((this.DragItemInfo.CurrentItemStartY + this.DragItemInfo.Item.ItemRect.Height / 2) > ((this.DragItemInfo.Item.ItemRect.Height + this.RowGap) * (row + 1) - this.RowGap / 2)) &&
				(row < column.EndItemIndex - column.StartItemIndex))
			{
				row++;
			}

			// If the item's top is below the bottom of the chosen row, as past the end of a short
			// last column, the item stays in place.
			if (this.DragItemInfo.CurrentItemStartY > ((this.DragItemInfo.Item.ItemRect.Height + this.RowGap) * (row + 1) - this.RowGap))
			{
				return this.DragItemInfo.Item.ItemIndex;
			}

			FluxLogger.InfoP("Find Item [%d1] in Column [%d2] startItemIndex: [%d3] ", row, columnIndex, column.StartItemIndex);

			return column.StartItemIndex + row;
		}
	}
}
