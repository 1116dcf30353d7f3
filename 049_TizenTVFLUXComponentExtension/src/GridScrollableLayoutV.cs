/*
 * Lays out grouped items as a vertically scrolling grid. Each group's items are placed row by row,
 * SpanCount to a row, below an optional title, and each row is stored as a column record with its
 * first and last item index. Scroll positions run from 0 down to a negative limit, and both paging
 * and scrolling an item into view are clamped to that range. When focus moves and FocusScaleFactor
 * is not 1, items after the focused one in its row get a sideways destination that makes room for
 * the enlarged item, and the row left behind is reset. RearrangeItems must run first, because the
 * push and title code index the rows and items it fills.
 */
using System;
using System.Linq;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component.Extension {
  internal class GridScrollableLayoutV : GridScrollableLayout {
    private bool isReadyForLayout = false;
    public GridScrollableLayoutV() : base(LayoutOrientation.Vertical) {
      RowUnitGap = 5;
      ColUnitGap = 1;
      ItemDividerEnabled = false; ;
      GroupUnitGap = 1;
      GroupDividerUnitSize = 9;
      GroupDividerEnabled = true;
    }

    /// <summary>
    /// Moving to the next page uses a negative offset of one container height, because scroll
    /// positions grow more negative as content moves up.
    /// </summary>
    public override void MovePage(bool nextPage) {
      if (nextPage == true) {
        Scroll(-containerPixelHeight, true);
      } else {
        Scroll(containerPixelHeight, true);
      }
    }

    public override void Scroll(int offset, bool flagAni, uint? duration = null) {
      if (groupList.Count == 0) {
        return;
      }
      var last = groupList[groupList.Count - 1];
      int totalGroupSize = last.Offset + last.Size;

      // The allowed range is 0 at the top down to containerPixelHeight - totalGroupSize at the
      // end, and content shorter than the container stays at 0. Example: container 500, total
      // 1200, current -600, offset -300 gives -900, which is clamped to -700.
      float targetPos = renderCore.scrollPosition.curr + offset;
      if (targetPos > 0f || containerPixelHeight > totalGroupSize) {
        targetPos = 0f;
      } else if (targetPos < containerPixelHeight - totalGroupSize) {
        targetPos = containerPixelHeight - totalGroupSize;
      }

      ScrollTo(targetPos, flagAni, duration);
    }

    protected override void RearrangeItems(int groupIndex, int itemStart, bool flagMotion) {
      var group = groupList.ElementAtOrDefault(groupIndex);
      if (group != null) {
        for (int itemIndex = itemStart; itemIndex < group.Items.Count; ++itemIndex) {
          var item = group.Items[itemIndex];
          // The column index is the row number here. Example: SpanCount 4, item 9 gives row 2,
          // span 1, and yPos is two row pitches below the group offset, plus the title height and
          // gap when a title exists.
          int columnIndex = itemIndex / SpanCount;
          int spanIndex = itemIndex % SpanCount;
          int yPos = (columnIndex * (RowHeight + RowGap)) + group.Offset + (group.TitleHeight > 0 ? group.TitleHeight + TitleGap : 0);

          // Only the first item of a row fills that row's record. The last row's end index is
          // capped at the last item, so 10 items with SpanCount 4 give a last row of 8..9.
          if (spanIndex == 0) {
            var currentColumn = GetColumn(group, columnIndex);
            currentColumn.Position = yPos;
            currentColumn.Size = RowHeight;
            currentColumn.StartItemIndex = itemIndex;
            if (itemIndex + SpanCount - 1 < group.Items.Count) {
              currentColumn.EndItemIndex = itemIndex + SpanCount - 1;
            } else {
              currentColumn.EndItemIndex = group.Items.Count - 1;
            }
          }

          item.GroupIndex = groupIndex;
          item.ItemIndex = itemIndex;
          item.ColumnIndex = columnIndex;

          // Right-to-left mirrors the spans, so span 0 starts at containerPixelWidth - ColWidth.
          int xPos = UIDirection == UIDirection.LeftToRight ? spanIndex * (ColWidth + ColGap) : containerPixelWidth - (spanIndex + 1) * ColWidth - spanIndex * ColGap;
          item.ItemRect.SetChanges(xPos, yPos);
        }

        // Row records left over from a larger item count are removed. Example: 10 items with
        // SpanCount 4 keep 3 rows.
        int totalColumnCount = (group.Items.Count + SpanCount - 1) / SpanCount;
        if (group.Columns.Count > totalColumnCount) {
          group.Columns.RemoveRange(totalColumnCount, group.Columns.Count - totalColumnCount);
        }


        CalculateGroupSize(group);
      }
    }

    protected override void OffsetItem(Item item, int offset, bool flagMotion) {
      item.ItemRect.Y += offset;
    }

    /// <summary>
    /// Converts the scroll position to the visible range in content coordinates. Example: position
    /// -300 with height 500 gives 300..800.
    /// </summary>
    protected override void GetVisibleBoundary(float currentPos, out int start, out int end) {
      start = -(int)currentPos;
      end = (int)(-currentPos + containerPixelHeight);
    }

    protected override void UpdateItemsPushDestination(int prevFocusGroupIndex, int prevFocusItemIndex, int currFocusGroupIndex, int currFocusItemIndex) {
      if (FocusScaleFactor.Equals(1f)) return;
      bool isPrevValid = IsValidItemIndex(prevFocusGroupIndex, prevFocusItemIndex);
      bool isCurrValid = IsValidItemIndex(currFocusGroupIndex, currFocusItemIndex);

      // The previous row goes back to its resting X (offset 0) unless focus stays in the same row.
      // In that case, moving right resets only the items from the previous one up to the one
      // before the current, because later items are pushed again below.
      if (isPrevValid == true && !(isCurrValid == true && prevFocusGroupIndex == currFocusGroupIndex && ((prevFocusItemIndex / SpanCount) == (currFocusItemIndex / SpanCount)))) {
        var prevColumn = groupList[prevFocusGroupIndex].Columns[prevFocusItemIndex / SpanCount];
        UpdateItemsPosXDestination(prevFocusGroupIndex, prevFocusItemIndex, prevColumn.EndItemIndex, 0);
      } else if (isPrevValid == true && isCurrValid == true && prevFocusGroupIndex == currFocusGroupIndex && ((prevFocusItemIndex / SpanCount) == (currFocusItemIndex / SpanCount)) && prevFocusItemIndex < currFocusItemIndex) {
        UpdateItemsPosXDestination(prevFocusGroupIndex, prevFocusItemIndex, currFocusItemIndex - 1, 0);
      }

      if (isCurrValid == true) {
        var group = groupList[currFocusGroupIndex];
        var item = group.Items[currFocusItemIndex];
        // Offset is the width gained by scaling. The focused item moves by half of it and the rest
        // of its row by all of it, leftward in right-to-left. Example: width 200 at scale 1.1
        // gives 20, so the focused item moves +10 and later items +20.
        var offset = (int)(item.ItemRect.dest.Width * (FocusScaleFactor - 1f));

        if (UIDirection == UIDirection.RightToLeft) {
          offset = -offset;
        }

        item.ItemRect.dest.X = item.ItemRect.X + (offset / 2f);
        var currentColumn = group.Columns[currFocusItemIndex / SpanCount];
        UpdateItemsPosXDestination(currFocusGroupIndex, currFocusItemIndex + 1, currentColumn.EndItemIndex, offset);
      }
    }

    protected override float GetItemOnScreenScrollDestination(int groupIndex, int itemIndex, float currentPos) {
      if (IsValidItemIndex(groupIndex, itemIndex)) {
        float destPos = currentPos;
        var item = groupList[groupIndex].Items[itemIndex];
        int itemDestStart = GetItemDestinationStart(item);
        int itemDestEnd = GetItemDestinationEnd(item);

        FluxExLogger.InfoP(
          "Item: [%d1, %d2],itemDestStart=[%d3] itemDestEnd=[%d4], currentPos=[%f1] containerPixelHeight=[%d5]",
          groupIndex, itemIndex, itemDestStart, itemDestEnd, containerPixelHeight, formatarg5: currentPos);

        // An item above the top is aligned to the top, or, if it is the first item of its group,
        // the group offset is used so the title shows too. An item below the bottom has its end
        // aligned to the bottom. The result is then clamped like Scroll.
        if (currentPos + itemDestStart < 0f) {
          if (itemIndex == 0) {
            destPos = -groupList[groupIndex].Offset;
          } else {
            destPos = -itemDestStart;
          }
        } else if (currentPos + itemDestEnd > containerPixelHeight) {
          destPos = containerPixelHeight - itemDestEnd;
        }

        int totalSize = GetTotalSize();
        if (destPos + totalSize < containerPixelHeight) {
          destPos = containerPixelHeight - totalSize;
        }

        if (destPos > 0f) {
          destPos = 0f;
        }

        return destPos;
      }
      return currentPos;
    }

    protected override void GetGroupTitleCurrentPos(int groupIndex, ref Vector3 pos) {
      var group = groupList[groupIndex];
      var item = group.Items[0];

      pos.X = UIDirection == UIDirection.LeftToRight ? 0 : containerPixelWidth - group.TitleWidth;
      // The title sits TitleGap plus its height above the first item's current Y, and is raised
      // further by half the height that item gains when scaled.
      pos.Y = item.ItemRect.curr.Y - TitleGap - group.TitleHeight;

      if (!item.ItemRect.curr.Scale.Equals(1f)) {
        pos.Y -= item.ItemRect.curr.Height * (item.ItemRect.curr.Scale - 1f) / 2f;
      }
    }

    protected override void GetGroupDividerCurrentPos(int groupIndex, ref Vector3 pos) {
      var group = groupList[groupIndex];
      pos.X = 0;
      // The divider goes GroupGap past the end of the group.
      pos.Y = group.Offset + group.Size + GroupGap;
    }

    protected override void GetGroupDividerSize(int groupIndex, ref Vector3 size) {
      size.Width = containerPixelWidth;
      size.Height = GroupDividerSize;
    }

    protected override int GetItemDestinationStart(Item item) {
      return (int)item.ItemRect.dest.Y;
    }

    protected override int GetItemDestinationEnd(Item item) {
      return (int)(item.ItemRect.dest.Y + item.ItemRect.dest.Height);
    }

    protected override int GetGroupTitleWidth(int groupIndex) {
      return containerPixelWidth;
    }

    protected override void ApplyDirection(bool bDirectionChanged = false) {
      renderCore.SetPositionBaseline(0);
    }

    /// <summary>
    /// Sets the destination X of the inclusive item range to the resting X plus offset, and an
    /// offset of 0 restores the items.
    /// </summary>
    private void UpdateItemsPosXDestination(int groupIndex, int startItemIndex, int endItemIndex, int offset) {
      var group = groupList[groupIndex];

      for (int itemIndex = startItemIndex; itemIndex <= endItemIndex; ++itemIndex) {
        var item = group.Items[itemIndex];
        item.ItemRect.dest.X = item.ItemRect.X + offset;
      }
    }
  }
}
