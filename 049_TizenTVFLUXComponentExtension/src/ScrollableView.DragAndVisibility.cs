/*
 * Supports a horizontally scrolling list with drag tracking, visibility queries and scrolling by
 * one item. DragContext records the dragged item and the scroll position when the drag starts,
 * then derives the item's current edges to decide whether a page move is due, flipping the
 * direction for right-to-left UI. The visibility helpers shift item rectangles by the scroll
 * destination, scale them by the view's scale and compare them with containerLeft and
 * containerRight. MoveScrollTo takes the item just beyond either end of the completely visible
 * range, found through the cached first and last visible items, and scrolls so that the item lands
 * inside the container.
 */
using System;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal partial class ScrollableView : ComponentBase
    {
        class DragContext
        {
            /// <summary>
            /// Owning view; every drag calculation reads its renderCore scroll position and its
            /// container bounds.
            /// </summary>
            private readonly ScrollableView nList = null;

            public DragContext(ScrollableView nList)
            {
                this.nList = nList;
            }

            // prposerties
            public float DraggingItemX
                => DraggingItem.ItemRect.curr.X + DraggedDistanceX + (ScrollStartPositionX - nList.renderCore.scrollPosition.dest);

            /// <summary>
            /// The left edge is the item's current X plus the drag distance plus how far the scroll
            /// destination has moved since Set; for example, X 200, dragged 30, start 0 and
            /// destination -100 give 330. The right edge adds the item width.
            /// </summary>
            public float DraggingItemRight
                => DraggingItemX + DraggingItem.ItemRect.Width;

            public ScrollableItem DraggingItem { get; private set; }

            public float ScrollStartPositionX { get; private set; }

            public float DraggedDistanceX { get; set; }

            // functions
            public void Set(ScrollableItem item)
            {
                // Clearing first resets the drag distance to zero; a null item then throws and
                // leaves the context empty.
                Clear();
                DraggingItem = item ?? throw new Exception("item cannot be null");

                // Captures curr, not dest, as the reference that DraggingItemX measures scroll
                // movement against.
                ScrollStartPositionX = nList.renderCore.scrollPosition.curr;
            }

            public void Clear()
            {
                DraggingItem = null;
                ScrollStartPositionX = 0;
                DraggedDistanceX = 0;
            }

            public void CheckNeedMovePage(out bool needPageMove, out bool nextPage)
            {

                // Container edges are moved into the item's coordinate space by subtracting the
                // scroll destination; crossing the right edge means the next page, crossing the
                // left edge the previous page.
                if (nList.containerRight - nList.renderCore.scrollPosition.dest < DraggingItemRight)
                {
                    needPageMove = true;
                    nextPage = true;
                }
                else if (DraggingItemX < nList.containerLeft - nList.renderCore.scrollPosition.dest)
                {
                    needPageMove = true;
                    nextPage = false;
                }
                else
                {
                    needPageMove = false;
                    nextPage = false;
                }

                // For RTL language
                if (((FluxView)nList).UIDirection == UIDirection.RTL)
                    nextPage = !nextPage;

                // If current is last or first page, it doesn't need to page move
                if (needPageMove)
                {
                    if (nextPage)
                    {
                        // With an empty list, ElementAtOrDefault yields null, so
                        // IsCompletelyVisible is false and the move stays requested.
                        needPageMove = !nList.IsCompletelyVisible(nList.RENDER.Items.Count - 1);
                    }
                    else
                    {
                        needPageMove = !nList.IsCompletelyVisible(0);
                    }
                }
            }
        }

        /* ------------------------------debug ------------------------------ */
        private void PrintItemInfo()
        {
            // Dumps each item's group, X and width, each group title rectangle, and pageRect
            // between Begin and End markers.
            FluxExLogger.DebugP("[%d1][%s1] >>>>>>>>>>>>> Begin ", ID, 9999999L, 9999999L, 9999999L, 9999999L, Name);

            // Items
            int index = 0;
            FluxExLogger.DebugP("    RENDER.Items count=%d1", RENDER.Items.Count);
            if (RENDER.Items.Count > 0)
            {
                foreach (ScrollableItem item in RENDER.Items)
                {
                    if (item != null && item.ItemRect != null)
                    {
                        FluxExLogger.DebugP("         ITEM-[%d1]  GROUP[%d2] Item.X[%f1]/Width[%f2]", index, item.GroupIndex, 9999999L, 9999999L, 9999999L,
                            null, null, null, null, null, item.ItemRect.X, item.ItemRect.Width);
                    }
                    else
                    {
                        FluxExLogger.DebugP("         ITEM-[%d1] is NULL", index);
                    }
                    index++;
                }
            }

            // GroupItems lists
            FluxExLogger.DebugP("    RENDER.GroupItems count=%d1", RENDER.GroupItems.Count);
            if (RENDER.GroupItems.Count > 0)
            {
                for (int i = 0; i < RENDER.GroupItems.Count; i++)
                {
                    // Looks up keys 0 through Count-1; a key that is absent is logged as not found
                    // instead of being skipped.
                    if (RENDER.GroupItems.TryGetValue(i, out var g))
                    {
                        FluxExLogger.DebugP("         GroupItem[%d1] Rect[%f1,%f2,%f3,%f4]", i, 9999999L, 9999999L, 9999999L, 9999999L,
                            null, null, null, null, null, g.TitleRect.X, g.TitleRect.Y, g.TitleRect.Width, g.TitleRect.Height);
                    }
                    else
                    {
                        FluxExLogger.DebugP("         GroupItem[%d1] is not found", i);
                    }
                }
            }

            FluxExLogger.DebugP("    pageRect[%f1,%f2,%f3,%f4]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L,
                null, null, null, null, null, pageRect.X, pageRect.Y, pageRect.Width, pageRect.Height);
            FluxExLogger.DebugP("[%d1][%s1] >>>>>>>>>>>>> End ", ID, 9999999L, 9999999L, 9999999L, 9999999L, Name);
        }

        #region 스크롤
        internal void MoveScrollTo(bool flagNextItem)
        {
            ScrollableItem item = null;

            if (flagNextItem)
            {
                // When nothing is completely visible the index is -1, so +1 selects item 0; one
                // past the end yields null and nothing scrolls.
                item = RENDER.Items.ElementAtOrDefault(GetLastCompletelyVisibleItemIndex() + 1);
            }
            else
            {
                // From -1 this asks for index -2, which yields null, so no scroll happens.
                item = RENDER.Items.ElementAtOrDefault(GetFirstCompletelyVisibleItemIndex() - 1);
            }

            if (item == null)
                return;

            // Uses the destination rectangle and the scroll destination, so calls made during an
            // animation build on the target position rather than the current frame.
            float itemX = item.ItemRect.dest.X + renderCore.scrollPosition.dest;
            float itemRight = itemX + item.ItemRect.Width;
            float moveTo = containerRight;

            if (flagNextItem)
            {
                // Places the item's right edge two column gaps inside containerRight; for example,
                // containerRight 1000, itemRight 1100 and gap 10 give -120.
                moveTo = moveTo - itemRight - columnGapPixel * 2;

                // in case of last item on a group, group-gap must be reduced to prevent groupname overlapping with item
                ScrollableItem prevItem = RENDER.Items.ElementAtOrDefault(item.LinearIndex - 1);
                // The gap applies when the previous item is in another group, and also when there
                // is no previous item, because a null GroupIndex never equals an int.
                if (prevItem?.GroupIndex != item.GroupIndex)
                {
                    moveTo -= groupGapPixel;
                }

            }
            else
            {
                // Mirror case for the left edge; for example, containerLeft 0, itemX -150 and gap
                // 10 give 170.
                moveTo = containerLeft + columnGapPixel * 2 - itemX;

                // in case of first item on a group, group-gap must be added to show groupname
                ScrollableItem nextItem = RENDER.Items.ElementAtOrDefault(item.LinearIndex + 1);
                // When the item is the last one, nextItem is null, so the group gap is added as
                // well.
                if (nextItem?.GroupIndex != item.GroupIndex)
                {
                    moveTo += groupGapPixel;
                }

            }

            // The fractional part of moveTo is dropped, and the vertical component is always zero.
            Scroll((int)moveTo, 0);
        }

        internal int GetFirstCompletelyVisibleItemIndex()
        {
            // Returns -1 when there are no items or no cached first visible item.
            if (RENDER.Items.Count == 0 || currentFirstVisibleItem == null)
                return -1;

            // A single item counts as index 0 whatever its visibility state.
            if (RENDER.Items.Count == 1)
                return 0;

            if (currentFirstVisibleItem.visibilityState == VisibilityState.FullyVisible)
                return currentFirstVisibleItem.LinearIndex;

            // A partially visible first item is passed over in favour of the following item; that
            // item's own visibility is not checked.
            return GetNextItemLinearIndexOf(currentFirstVisibleItem.LinearIndex);
        }

        internal int GetLastCompletelyVisibleItemIndex()
        {
            if (RENDER.Items.Count == 0 || currentLastVisibleItem == null)
                return -1;

            if (RENDER.Items.Count == 1)
                return 0;

            if (currentLastVisibleItem.visibilityState == VisibilityState.FullyVisible)
                return currentLastVisibleItem.LinearIndex;

            // Mirror of the first-index case: a partially visible last item yields the item before
            // it.
            return GetPrevItemLinearIndexOf(currentLastVisibleItem.LinearIndex);
        }

        private bool IsCompletelyVisible(int linearIndex)
        {
            // Any out-of-range index, including -1, gives null and therefore counts as not
            // completely visible.
            ScrollableItem item = RENDER.Items.ElementAtOrDefault(linearIndex);
            if (item == null)
                return false;

            return item.visibilityState == VisibilityState.FullyVisible;
        }

        private bool IsItemVisible(float x, float width, bool completeVisible)
        {
            if (completeVisible)
            {
                // Complete visibility lets the scaled edges touch containerLeft and
                // containerRight.
                return containerLeft <= (x + renderCore.scrollPosition.dest) * nList.dest.Scale &&
                    (x + width + renderCore.scrollPosition.dest) * nList.dest.Scale <= containerRight;
            }
            else
            {
                // Partial visibility accepts touching on the left, but not on the right.
                return containerLeft <= (x + width + renderCore.scrollPosition.dest) * nList.dest.Scale &&
                    (x + renderCore.scrollPosition.dest) * nList.dest.Scale < containerRight;
            }
        }

        private VisibilityState GetVisibilityState(ScrollableItem item)
        {
            // For example, destination X 300, scroll destination -100, scale 1.5 and width 200
            // give left 300 and right 600; in a container spanning 0 to 500 the item is
            // PartiallyVisible.
            float left = (item.ItemRect.dest.X + renderCore.scrollPosition.dest) * nList.dest.Scale;
            float right = left + item.ItemRect.Width * nList.dest.Scale;
            // Unlike the partial check in IsItemVisible, an item that only touches containerLeft
            // counts as NotVisible here.
            if (right <= containerLeft || left >= containerRight)
                return VisibilityState.NotVisible;
            else if (left >= containerLeft && right <= containerRight)
                return VisibilityState.FullyVisible;
            else
                return VisibilityState.PartiallyVisible;
        }
        #endregion

        #region 그룹네임

        private void ClearGroupItem(ScrollableGroupItem groupItem)
        {
            groupItem.GroupNameComponentID = 0;
            groupItem.requestBindComponent = false;
            // Only the title size is zeroed; its X and Y are kept.
            groupItem.TitleRect.Width = 0;
            groupItem.TitleRect.Height = 0;
            groupItem.GroupNameMotion.motionName = null;
            groupItem.ClearCloneGroupTitle();
        }
        #endregion

        #region uid
        private ScrollableItem GetItem(int uid)
        {
            // Linear scan that returns the first item with a matching UID, or null when none
            // matches.
            for (int i = 0; i < RENDER.Items.Count; i++)
            {
                ScrollableItem item = RENDER.Items[i];
                if (item.UID == uid)
                {
                    return item;
                }
            }
            return null;
        }
        #endregion

        #region 그외

        private void FinishLooping()
        {
            // The flag is cleared at the end, so the work runs at most once for each loop.
            if (flagLooping)
            {
                // Item positions are reset only when firstIndex is not zero.
                if (firstIndex != 0)
                {
                    ResetItemPosX();
                }
                // Recomputes the scroll destination from the current position and the focused
                // item, which is null if CurrentFocusIndex is out of range.
                UpdateScrollDestinationForCurrentFocusedView(renderCore.scrollPosition.curr, RENDER.Items.ElementAtOrDefault(CurrentFocusIndex));
                flagLooping = false;
            }
        }
        #endregion
    }
}
