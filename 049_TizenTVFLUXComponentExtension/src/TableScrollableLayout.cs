/*
 * Lays out a program-guide grid in which each group is a channel row and each item in a row takes
 * one column, placed left to right or right to left by pixel width. Two further strips sit beside
 * the grid, a row of time titles and a column of channel labels, and both are bound as additional
 * items. Vertical scrolling moves channelLayoutPos, which is applied to the programs layout and
 * the channel list together. Horizontal scrolling moves timeListPos, and each visible row's group
 * layer follows it through its own clamped position. RenderCallback runs each frame: it turns
 * focus or page changes into destinations, then UpdateLoadedItems works out the visible rows and
 * diffs the current and next sets of titles, channels and programs to send bind and unbind events.
 * UpdateItemsPos then advances both motions and pushes positions to renderCore, while bind
 * completions set component IDs and lower the per-row binding counter that shows or hides each
 * loading view.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tizen.TV.FLUX.Component;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Groups are stacked vertically as rows, as in the base layout, but every item in a row gets
    /// its own column. Row heights come from the first item in the row, and horizontal placement is
    /// driven by the time index, not by a scroll offset.
    /// </summary>
    internal class TableScrollableLayout : LinearScrollableLayoutV
    {
        /// <summary>
        /// Layer moved horizontally by UpdateHorizontalScrollPosition. programsLayoutID and
        /// channelListID both receive the same vertical position, so rows and channel labels scroll
        /// together.
        /// </summary>
        internal uint timeListLayerID;
        internal uint programsLayoutID;
        internal uint channelListID;
        /// <summary>
        /// Height given to every time-title rect in GetTimeTitles.
        /// </summary>
        internal int timeListHeight;
        /// <summary>
        /// Width last applied to the channel labels. RenderCallback compares it with
        /// ChannelListWidth and rebinds the loaded channels when the two differ.
        /// </summary>
        private int channelListWidth;

        /// <summary>
        /// Pixel margin added on both sides of the viewport when ReLoadItems picks the columns to
        /// bind.
        /// </summary>
        internal int HorizontalBufferSize { get; set; } = 200;
        /// <summary>
        /// Pixel margin above and below the viewport when the visible row range is found.
        /// RenderCallback also uses it to decide when a vertical scroll is too long to animate in
        /// full.
        /// </summary>
        internal int VerticalBufferSize { get; set; } = 200;
        /// <summary>
        /// Width of one time slot in units; TimeItemSizeWidth converts it to pixels.
        /// </summary>
        internal int TimeItemUnitSizeWidth { get; set; } = 30;
        /// <summary>
        /// Requested time index. RenderCallback compares it with the private timeListCurrentIndex,
        /// the index last applied, and scrolls by the difference.
        /// </summary>
        internal int TimeListCurrentIndex { get; set; } = 0;
        /// <summary>
        /// Time index drawn at horizontal position zero. Every position calculation subtracts it
        /// from the current or minimum index.
        /// </summary>
        internal int TimeListStartIndex { get; set; } = 0;
        /// <summary>
        /// Lowest index the time list may show. MovePage clamps backward pages to it, and
        /// AdjustGroupLayerPosition clamps row layers to it.
        /// </summary>
        internal int TimeListVisibleMinimumIndex { get; set; } = 0;
        internal int FocusedChannelIndex { get; set; } = 0;


        /// <summary>
        /// Time-strip position as curr, sour and dest. dest accumulates the offsets from
        /// ScrollInHorizontal, and curr is interpolated toward it.
        /// </summary>
        private SPosition timeListPos;
        private SRatio horizontalScrollMotion;

        /// <summary>
        /// Shared vertical position of all rows and channel labels. Values are zero or negative,
        /// with zero meaning the first row touches the top.
        /// </summary>
        private SPosition channelLayoutPos;
        private SRatio verticalScrollMotion;

        //reload HashSet info
        protected HashSet<ScrollableLayout.Item> nextLoadedTimeItems = new HashSet<ScrollableLayout.Item>();
        protected HashSet<ScrollableLayout.Item> currLoadedTimeItems = new HashSet<ScrollableLayout.Item>();

        protected HashSet<ScrollableLayout.Item> nextLoadedChannels = new HashSet<ScrollableLayout.Item>();
        protected HashSet<ScrollableLayout.Item> currLoadedChannels = new HashSet<ScrollableLayout.Item>();
        
        /// <summary>
        /// Sentinel values carried in bind events. A time title is marked by groupIndex ==
        /// TimeItemGroupIndex, and a channel label by itemIndex == ChannelItemIndex, with its row
        /// number in groupIndex. ProcessCompleteBindAdditionalItem reads them back the same way.
        /// </summary>
        internal readonly int TimeItemGroupIndex = -11;
        internal readonly int ChannelItemIndex = -22;

        /// <summary>
        /// Set when the visible row range changes. BakeGroupLayersToDest pushes the layer dest
        /// positions and sets it again if any push fails, so the push is retried on a later frame.
        /// </summary>
        internal bool needUpdateGroupLayers = false;
        /// <summary>
        /// When true and focus sits below an inserted or removed range, insert and remove shift the
        /// vertical position so the focused channel keeps its place on screen.
        /// </summary>
        internal bool isChannelFocused = false;

        /// <summary>
        /// Time slots per page. MovePage moves by this many, and GetTimeTitles loads this many plus
        /// the cache on both sides.
        /// </summary>
        internal int pageTimeItemsCount = 5;
        /// <summary>
        /// One entry per row, kept parallel to groupList and channelItems: every insert and remove
        /// touches all three at the same index. Entries are read into a local, changed, and stored
        /// back.
        /// </summary>
        internal List<GroupLayerInfo> groupLayerInfos = new List<GroupLayerInfo>();

        /// <summary>
        /// Set by OnContainerHeightChanged and consumed once by GetScrollDestination or
        /// GetChannelItemOnScreenScrollDestination, which clear it. RenderCallback copies it into
        /// skipScrollMotion, so the centring jump is applied without animation.
        /// </summary>
        private bool isFocusedItemAtCenter = false; // special for program guide

        /// <summary>
        /// Both dividers are switched off, so row offsets contain only GroupGap between rows.
        /// RemoveGroup and the height totals rely on this.
        /// </summary>
        public TableScrollableLayout()
        {
            ItemDividerEnabled = false;
            GroupDividerUnitSize = 0; // do not apply group divider size
        }

        /// <summary>
        /// Moves the time list by one page of pageTimeItemsCount. Example: index 10 and page 5 give
        /// 15 for the next page, or 5 for the previous page, raised to TimeListVisibleMinimumIndex
        /// if it falls below it.
        /// </summary>
        public override void MovePage(bool nextPage)
        {
            int targetTimeItemIndex = TimeListCurrentIndex;
            if (nextPage)
            {
                targetTimeItemIndex += pageTimeItemsCount;
            }
            else
            {
                targetTimeItemIndex -= pageTimeItemsCount;
                targetTimeItemIndex = (targetTimeItemIndex < TimeListVisibleMinimumIndex) ? TimeListVisibleMinimumIndex : targetTimeItemIndex;
            }

            TimeListCurrentIndex = targetTimeItemIndex;

            // The private timeListCurrentIndex still holds the old index here, because
            // ScrollInHorizontal updates it only after being called. Example with 30 px slots,
            // going from 10 to 15 in LTR: 30 × (10 − 15) = −150, so the content slides left by
            // five slots. RTL flips the sign.
            int posMove = (UIDirection == UIDirection.RTL) ?
                          -TimeItemSizeWidth * (timeListCurrentIndex - TimeListCurrentIndex) :
                           TimeItemSizeWidth * (timeListCurrentIndex - TimeListCurrentIndex);

            ScrollInHorizontal(posMove, true);
        }

        public override void Scroll(int offset, bool flagAni, uint? duration = null)
        {
            // Do not support scroll in TableScrollableLayout
            // Use MovePage() instead
        }

        /// <summary>
        /// Rebuilds the horizontal position from the time indexes after a direction change.
        /// Example: current 12, start 10, slot 30 px, container 1920 gives 1980 in RTL (columns sit
        /// at negative X, so the origin is the right edge) and −60 in LTR.
        /// </summary>
        protected override void ApplyDirection(bool bDirectionChanged = false)
        {
            int posX = (UIDirection == UIDirection.RTL) ?
                        (TimeListCurrentIndex - TimeListStartIndex) * TimeItemSizeWidth + containerPixelWidth :
                        -(TimeListCurrentIndex - TimeListStartIndex) * TimeItemSizeWidth;

            // no motion when direction changed
            timeListPos.curr = timeListPos.sour = timeListPos.dest = posX;

            // Every visible row layer is re-clamped to the new time position without motion.
            for (int i = currentRange.StartGroupIndex; i <= currentRange.EndGroupIndex; i++)
            {
                AdjustGroupLayerPosition(i, false);
            }
            // curr, sour and dest are already equal, so this short motion has nothing to
            // interpolate and the direction change shows at once.
            horizontalScrollMotion.SetDuration((uint)1, CurveType.Normal);
        }

        /// <summary>
        /// Only the size is set here; RearrangeItems later assigns X from the column and Y from the
        /// row offset.
        /// </summary>
        protected override void InitItemRect(ScrollableLayout.Item item)
        {
            item.ItemRect.Set(0, 0, UnitToPixel(item.UnitWidth), UnitToPixel(item.UnitHeight));
        }

        /// <summary>
        /// Lays out one row from itemStart onward, one item per column, each column placed after
        /// the previous one. Example in LTR with widths 90 and 60 px and no gap: columns at 0 and
        /// 90. In RTL: −90, then −90 − 60 = −150. Afterwards it resizes the row, realigns its
        /// channel label and re-clamps its layer.
        /// </summary>
        protected override void RearrangeItems(int groupIndex, int itemStart, bool flagMotion)
        {
            ScrollableLayout.Group group = groupList.ElementAtOrDefault(groupIndex);

            if (null != group)
            {
                int iCur = itemStart;
                int iMax = group.Items.Count;

                if (iMax <= 0)
                {
                    return;
                }

                // The column before itemStart is the anchor, so a partial relayout keeps the
                // earlier columns in place.
                ScrollableLayout.Column colPrev = GetColumn(group, iCur - 1);
                ScrollableLayout.Column colCur = GetColumn(group, iCur);

                ScrollableLayout.Item item;

                while (iCur < iMax)
                {
                    item = group.Items[iCur];
                    
                    int itemWidth = UnitToPixel(item.UnitWidth);

                    if (null != colPrev)
                    {
                        if (UIDirection == UIDirection.RTL)
                        {
                            colCur.Position = (colPrev.Position - ColGap) - itemWidth;
                        }
                        else
                        {
                            colCur.Position = (colPrev.Position + colPrev.Size) + ColGap;
                        }
                    }
                    else
                    {
                        // With no previous column, the first item starts at the row origin: at 0
                        // in LTR, or ending at 0 in RTL.
                        colCur.Position = (UIDirection == UIDirection.RTL) ? (-itemWidth) : 0;
                    }

                    colCur.Size = itemWidth;
                    // Each column holds exactly one item. ReLoadItems reads StartItemIndex to map
                    // a visible column back to its item.
                    colCur.StartItemIndex = colCur.EndItemIndex = iCur;

                    item.GroupIndex = groupIndex;
                    item.ItemIndex = iCur;
                    // Item, column and index numbers all match, so binary searches over columns
                    // find items by the same number.
                    item.ColumnIndex = iCur;

                    // With motion, the current rect becomes the source and the new column becomes
                    // the target, so the item slides from where it is drawn now. Without motion,
                    // SetChanges applies the new place directly.
                    if (flagMotion)
                    {
                        item.ItemRect.X = item.ItemRect.dest.X = colCur.Position;
                        item.ItemRect.Y = item.ItemRect.dest.Y = group.Offset;
                        item.ItemRect.sour.X = item.ItemRect.curr.X;
                        item.ItemRect.sour.Y = item.ItemRect.curr.Y;
                    }
                    else
                    {
                        item.ItemRect.SetChanges(colCur.Position, group.Offset);
                    }

                    colPrev = colCur;
                    colCur = GetColumn(group, ++iCur);
                }

                // remove unused columns
                if (group.Columns.Count > group.Items.Count)
                {
                    group.Columns.RemoveRange(group.Items.Count, group.Columns.Count - group.Items.Count);
                }

                CalculateGroupSize(group);

                // The channel label takes the row's vertical offset and height so it lines up with
                // its programs.
                ScrollableLayout.Item channel = channelItems.ElementAtOrDefault(groupIndex);
                if (channel != null)
                {
                    channel.ItemRect.Set(0, group.Offset, channelListWidth, group.Size);
                }
                AdjustGroupLayerPosition(groupIndex, false);
            }
        }

        /// <summary>
        /// Only width changes are handled. A new width of zero or less, or one equal to the current
        /// width, reports no change. Example: going from 4 to 6 units gives diff = UnitToPixel(2),
        /// and the rect width becomes UnitToPixel(6).
        /// </summary>
        protected override bool UpdateItemSize(ScrollableLayout.Item item, int newSizeWidth, int newSizeHeight, out int diff)
        {
            // Note: To update TableScrollableLayout item's height like CollapseChannel, need change this logic.
            if (newSizeWidth <= 0 || item.UnitWidth == newSizeWidth)
            {
                diff = 0;
                return false;
            }

            diff = UnitToPixel(newSizeWidth - item.UnitWidth);
            item.UnitWidth = newSizeWidth;
            item.ItemRect.SetChanges(null, null, UnitToPixel(newSizeWidth));

            return true;
        }

        protected override void ProcessItemSizeChanged(ScrollableLayout.Item updateItem, int diff, bool supportMotion)
        {
            // Lays out the rest of the row again, starting at the resized item, so every following
            // column shifts by the width change.
            RearrangeItems(updateItem.GroupIndex, updateItem.ItemIndex, false/* CALL PROCESS FOR EACH ITEM BASIS */);
            needUpdate = true;
        }

        /// <summary>
        /// Resets every loaded set, both strips and both scroll positions before the base clear.
        /// The time strip goes back to the right edge in RTL and to zero in LTR, matching the
        /// origin used in ApplyDirection.
        /// </summary>
        protected override void Clear()
        {
            nextLoadedChannels.Clear();
            currLoadedChannels.Clear();
            nextLoadedTimeItems.Clear();
            currLoadedTimeItems.Clear();
            timeItems.Clear();
            channelItems.Clear();
            timeListCurrentIndex = 0;
            channelLayoutPos.Set(0, 0);
            verticalScrollMotion.SetDuration((uint)1, CurveType.Normal);

            int posMove = (UIDirection == UIDirection.RTL) ? containerPixelWidth : 0;
            timeListPos.curr = timeListPos.sour = timeListPos.dest = posMove;
            horizontalScrollMotion.SetDuration((uint)1, CurveType.Normal);

            base.Clear();
        }

        /// <summary>
        /// Row height is the height of the row's first item, so every item in a row is treated as
        /// one height.
        /// </summary>
        protected override void CalculateGroupSize(ScrollableLayout.Group group)
        {
            if (group.Columns.Count == 0)
            {
                group.Size = 0;
            }
            else group.Size = (int)group.Items[0].ItemRect.Height;
        }

        // Scroll
        protected override void UpdateItemsPos()
        {
            // needUpdate stays set while either scroll motion runs, so frames keep coming until
            // both finish.
            if (!verticalScrollMotion.FlagDone() || !horizontalScrollMotion.FlagDone())
            {
                needUpdate = true;
            }
            // Scroll positions are advanced first, so the loading views and the item positions
            // pushed afterwards use this frame's curr values.
            UpdateHorizontalScrollPosition();
            UpdateVerticalScrollPosition();
            base.UpdateItemsPos();
            UpdateLoadingViewsOpacity();
            UpdateChannelItemsPosition();
            UpdateTimeItemsPosition();
        }

        /// <summary>
        /// Handles the completion of an additional-item bind. A time title is found in timeItems by
        /// UID, and a channel label in the loaded channels, told apart by the same sentinel fields
        /// used when the bind was sent.
        /// </summary>
        protected override void ProcessCompleteBindAdditionalItem(RenderEvent req)
        {
            ScrollableLayout.Item item = null;
            if (req.indexGroup == TimeItemGroupIndex)
            {
                item = timeItems.FirstOrDefault(o => o.UID == req.uid);
            }
            else if (req.indexItem == ChannelItemIndex)
            {
                item = currLoadedChannels.FirstOrDefault(o => o.UID == req.uid);
            }

            if (item == null)
            {
                return;
            }

            item.ComponentID = req.connectComponent.componentId;

            // The position updaters compare ItemRect with its baked values, so those are
            // initialised again for the newly attached component.
            item.ItemRect.InitBakedValues();
            needUpdate = true;
        }

        /// <summary>
        /// Per-frame step. It works out the vertical destination from focus changes, limits very
        /// long jumps, applies horizontal page changes and channel width changes, then reloads and
        /// positions items. It does nothing while the container has no size.
        /// </summary>
        protected override void RenderCallback(float currentPos)
        {
            if (ContainerSize == 0)
            {
                return;
            }

            float channelDestPos = channelLayoutPos.dest;

            // Focus moved to another program cell, or into or out of the layout. The row of the
            // focused cell also becomes the focused channel.
            if (FocusedGroupIndex != curFocusGroupIndex || FocusedItemIndex != curFocusItemIndex || focusMovedIn == true || focusMovedOut == true)
            {
                ChangeFocus(curFocusGroupIndex, curFocusItemIndex, FocusedGroupIndex, FocusedItemIndex);

                skipScrollMotion = isFocusedItemAtCenter;

                channelDestPos = GetScrollDestination(FocusedGroupIndex, FocusedItemIndex, channelLayoutPos.dest);
                curFocusGroupIndex = FocusedGroupIndex;
                curFocusItemIndex = FocusedItemIndex;
                // channelFocuItemIndex starts at −1, so on the first frame it differs from
                // FocusedChannelIndex (0) unless this branch runs first.
                channelFocuItemIndex = FocusedGroupIndex;
                FocusedChannelIndex = FocusedGroupIndex;
                needUpdate = true;

                focusMovedIn = false;
                focusMovedOut = false;
            }
            else if (FocusedChannelIndex != channelFocuItemIndex)
            {
                skipScrollMotion = isFocusedItemAtCenter;

                channelDestPos = GetChannelItemOnScreenScrollDestination(FocusedChannelIndex, channelLayoutPos.dest);
                channelFocuItemIndex = FocusedChannelIndex;
                curFocusGroupIndex = FocusedGroupIndex = channelFocuItemIndex;
                needUpdate = true;
            }

            // A jump longer than one screen plus the buffer starts from one screen before the
            // target, so the animation covers a single screen. Example: dest 0, target −5000,
            // height 1080, buffer 200 gives a distance of 5000 > 1280, direction 1, and a start of
            // −3920.
            if (Math.Abs(channelDestPos - channelLayoutPos.dest) > containerPixelHeight + VerticalBufferSize)
            {
                int direction = (channelDestPos > channelLayoutPos.dest) ? -1 : 1;
                channelLayoutPos.sour = channelLayoutPos.curr = channelDestPos + containerPixelHeight * direction;
            }

            if (!channelDestPos.Equals(channelLayoutPos.dest))
            {
                // A centring request snaps straight to the target. Any other change animates from
                // the current position.
                if (skipScrollMotion)
                {
                    channelLayoutPos.curr = channelLayoutPos.sour = channelLayoutPos.dest = channelDestPos;
                    verticalScrollMotion.SetDuration((uint)1, CurveType.Normal);
                    skipScrollMotion = false;
                }
                else
                {
                    channelLayoutPos.dest = channelDestPos;
                    channelLayoutPos.sour = channelLayoutPos.curr;
                    verticalScrollMotion.SetDuration((uint)1000, CurveType.Normal);
                }
            }

            // TimeListCurrentIndex was changed from outside; the strip scrolls by the slot
            // difference in the same way as MovePage.
            if (timeListCurrentIndex != TimeListCurrentIndex)
            {
                int posMove = (UIDirection == UIDirection.RTL) ?
                              -TimeItemSizeWidth * (timeListCurrentIndex - TimeListCurrentIndex) :
                               TimeItemSizeWidth * (timeListCurrentIndex - TimeListCurrentIndex);
                ScrollInHorizontal(posMove, true);
            }
            
            // Bound channel labels are resized and sent a new bind event carrying the new width.
            // Labels not yet loaded get the new width in ReLoadChannelItems.
            if (channelListWidth != ChannelListWidth)
            {
                foreach (ScrollableLayout.Item channel in currLoadedChannels)
                {
                    channel.ItemRect.Width = ChannelListWidth;
                    MainEvent req = new MainEvent(renderUID, MainEvent.EType.BIND_ADDITIONAL_ITEM) { uid = channel.UID, groupIndex = channel.ItemIndex, itemIndex = ChannelItemIndex, width = (int)channel.ItemRect.Width, height = (int)channel.ItemRect.Height };
                    SendMainEvent(req, EventManager.Priority.Low);
                }
                channelListWidth = ChannelListWidth;
            }
            // Loading runs before positioning, so items bound this frame are placed in the same
            // pass.
            UpdateLoadedItems();
            UpdateItemsPos();
            needUpdateComponentSize = false;
        }

        /// <summary>
        /// Inserts several channel rows at once. Each row gets its offset, its label and its layer
        /// info at the same index in all three parallel lists, and is then laid out. The summed
        /// height change shifts every later row. Example: two 100 px rows with GroupGap 10 give
        /// offset 220.
        /// </summary>
        protected override void InsertMultiGroup(RenderEvent req, bool enableMotion)
        {
            int groupStart = req.indexGroup;

            int offset = 0;

            for (int j = 0; j < req.insertMultiGroup.count; j++)
            {
                int groupIndex = groupStart + j;

                ScrollableLayout.Group group = new ScrollableLayout.Group();
                group.Offset = GetGroupOffset(groupIndex);
                groupList.Insert(groupIndex, group);

                channelItems.Insert(groupIndex, new ScrollableLayout.Item { UID = req.insertMultiGroup.channelUID[j], ItemIndex = groupIndex });
                groupLayerInfos.Insert(groupIndex, new GroupLayerInfo());

                for (int k = 0; k < req.insertMultiGroup.itemCount[j]; k++)
                {
                    ScrollableLayout.Item item = new ScrollableLayout.Item()
                    {
                        UID = req.insertMultiGroup.uid[j][k],
                        UnitWidth = req.insertMultiGroup.width[j][k],
                        UnitHeight = req.insertMultiGroup.height[j][k],
                        IsUnbindable = req.insertMultiGroup.unbindable[j][k],
                        IsCollapsed = req.insertMultiGroup.isCollapsed[j][k]
                    };

                    InitItemRect(item);
                    group.Items.Insert(k, item);

                    if (enableMotion)
                    {
                        item.ItemRect.sour.Opacity = Constant.OPACITY_HIDE;
                        item.ItemRect.dest.Opacity = Constant.OPACITY_ORIGINAL;

                        item.ItemRect.sour.Scale = Constant.SCALE_HIDE;
                        item.ItemRect.dest.Scale = Constant.SCALE_ORIGINAL;

                        item.OpacityMotion.SetDuration((uint)Constant.DURATION_FADE_IN_01, CurveType.FadeIn);
                        item.ScaleMotion.SetDuration((uint)Constant.DURATION_APPEAR_02, CurveType.Appear);
                    }
                }

                // Whatever size the new group reports before layout is subtracted, so only the
                // height added by RearrangeItems counts.
                int prevSize = group.Size;

                RearrangeItems(groupIndex, 0, enableMotion);

                offset += group.Size - prevSize + GroupGap; // actual size
            }


            OffsetGroups(groupStart + req.insertMultiGroup.count, offset, enableMotion);

            // When the rows went in above the focused row, the view moves up by the same amount
            // and the stored focus index moves by the inserted count. The focused row then stays
            // in place on screen and is not treated as a focus change.
            if (isFocused && req.indexGroup < this.FocusedGroupIndex)
            {
                channelLayoutPos.dest -= offset;
                curFocusGroupIndex += req.insertMultiGroup.count;
            }
            else if (isChannelFocused && req.indexGroup < this.FocusedChannelIndex)
            {
                channelLayoutPos.dest -= offset;
                channelFocuItemIndex += req.insertMultiGroup.count;
            }
            // The vertical position snaps to its target with no motion after an insertion.
            channelLayoutPos.sour = channelLayoutPos.curr = channelLayoutPos.dest;
            verticalScrollMotion.SetDuration((uint)1, CurveType.Normal);
            isDirty = true;
            needUpdate = true;
        }

        /// <summary>
        /// The channel label and layer info are inserted before the base adds the group, so the
        /// three lists stay aligned. This label has no UID.
        /// </summary>
        protected override void InsertNewGroup(RenderEvent req)
        {
            int groupIndex = req.indexGroup;

            channelItems.Insert(groupIndex, new ScrollableLayout.Item { GroupIndex = groupIndex, ItemIndex = groupIndex });
            groupLayerInfos.Insert(groupIndex, new GroupLayerInfo());

            base.InsertNewGroup(req);
        }

        /// <summary>
        /// Removes count rows starting at groupStart and pulls the following rows up by their
        /// summed height, gap and divider. Example: two 100 px rows with gap 10 and no divider give
        /// offset −220.
        /// </summary>
        protected override void RemoveGroup(int groupStart, int count, bool enableMotion)
        {
            int offset = 0;

            for (int i = groupStart; i < groupStart + count; i++)
            {
                ScrollableLayout.Group group = groupList[i];
                group.Columns.Clear();
                group.Items.Clear();

                offset -= group.Size + GroupGap;
                if (GroupDividerSize > 0) offset -= GroupDividerSize + GroupGap;
            }

            groupList.RemoveRange(groupStart, count);

            foreach (ScrollableLayout.Item _item in curLoadedItems)
            {
                if (_item.GroupIndex >= groupStart && _item.GroupIndex < groupStart + count)
                {
                    curLoadedItems.Remove(_item);
                }
            }

            channelItems.RemoveRange(groupStart, count);
            groupLayerInfos.RemoveRange(groupStart, count);
            // A snapshot made with ToList lets matching channels be removed from the set inside
            // the loop.
            foreach (ScrollableLayout.Item _item in currLoadedChannels.ToList())
            {
                if (_item.GroupIndex >= groupStart && _item.GroupIndex < groupStart + count)
                {
                    currLoadedChannels.Remove(_item);
                }
            }

            OffsetGroups(groupStart, offset, enableMotion);

            // When focus lies below the removed range, the view moves down by the removed height.
            // Example: dest −500 with offset −220 gives −280. The stored focus index drops by
            // count.
            if (isFocused && groupStart + count <= this.FocusedGroupIndex)
            {
                channelLayoutPos.dest -= offset;
                curFocusGroupIndex -= count;
            }
            else if (isChannelFocused && groupStart + count <= this.FocusedChannelIndex)
            {
                channelLayoutPos.dest -= offset;
                channelFocuItemIndex -= count;
            }

            // Vertical positions never go above zero, so removing rows near the top cannot leave a
            // gap above the first row.
            channelLayoutPos.dest = channelLayoutPos.dest > 0 ? 0 : channelLayoutPos.dest;
            channelLayoutPos.sour = channelLayoutPos.curr = channelLayoutPos.dest;
            verticalScrollMotion.SetDuration((uint)1, CurveType.Normal);
            isDirty = true;
            needUpdate = true;
        }

        /// <summary>
        /// Moves rows from groupStart downward by offset and renumbers their items and channel
        /// labels to their new list index. When offset is zero nothing is renumbered either.
        /// </summary>
        protected override void OffsetGroups(int groupStart, int offset, bool enableMotion)
        {
            if (offset == 0)
            {
                return;
            }

            for (int i = groupStart; i < groupList.Count; i++)
            {
                ScrollableLayout.Group group = groupList[i];
                group.Offset += offset;

                for (int j = 0; j < group.Items.Count; j++)
                {
                    ScrollableLayout.Item item = group.Items[j];
                    item.GroupIndex = i;
                    OffsetItem(item, offset, enableMotion);
                }
            }

            for (int i = groupStart; i < channelItems.Count; i++)
            {
                ScrollableLayout.Item channel = channelItems[i];
                channel.GroupIndex = i;
                channel.ItemIndex = i;
                // The label's Y moves by the same offset as its row, keeping the two aligned.
                channelItems[i].ItemRect.SetChanges(null, channel.ItemRect.Y + offset);
            }
        }

        internal override void OnContainerWidthChanged()
        {
        }

        /// <summary>
        /// When IsInitializedFocusedItemAtCenter is set, a height change snaps the view so the
        /// focused cell or channel is centred. The flag set here makes the destination helpers
        /// centre instead of scrolling the least distance.
        /// </summary>
        internal override void OnContainerHeightChanged()
        {
            if (IsInitializedFocusedItemAtCenter)
            {
                isFocusedItemAtCenter = true;
                var destPos = 0f;
                if (isFocused)
                {
                    destPos = GetScrollDestination(FocusedGroupIndex, FocusedItemIndex, channelLayoutPos.dest);
                }
                else if (isChannelFocused)
                {
                    destPos = GetChannelItemOnScreenScrollDestination(FocusedChannelIndex, channelLayoutPos.dest);
                }
                channelLayoutPos.curr = channelLayoutPos.sour = channelLayoutPos.dest = destPos;
                verticalScrollMotion.SetDuration((uint)1, CurveType.Normal);
            }
        }
        
        /// <summary>
        /// Finds the first column whose start (complete) or end (not complete) lies past the left
        /// edge of the row's layer target. Example: layer dest −300 with a 30 px column at 280
        /// fails when complete, since 280 ≤ 300, but passes when not complete, since 310 &gt; 300.
        /// Gives −1 for an invalid row, and startColumnIndex when no column qualifies.
        /// </summary>
        internal void GetFirstVisibleItem(int groupIndex, bool complete, out int itemIndex)
        {
            itemIndex = -1;
            ScrollableLayout.Group group = groupList.ElementAtOrDefault(groupIndex);
            if (groupIndex < 0 || groupIndex >= groupLayerInfos.Count() || group == null)
            {
                return;
            }

            int groupPosX = (int)timeListPos.dest;
            int startColumnIndex;
            int endColumnIndex;
            // The candidate range comes from the time-list target with no buffer, which narrows
            // the scan to the columns near the viewport.
            GetColumnRange(groupIndex, groupPosX, 0, out startColumnIndex, out endColumnIndex);

            // find nearest item by sorted index
            itemIndex = startColumnIndex;
            for (int i = startColumnIndex; i <= endColumnIndex; i++)
            {
                ScrollableLayout.Column column = group.Columns.ElementAtOrDefault(i);
                if (column != null)
                {
                    var pos = complete ? column.Position : column.Position + column.Size;
                    if (pos > -groupLayerInfos[groupIndex].LayerPosition.dest)
                    {
                        itemIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors GetFirstVisibleItem from the right edge, which is at −layer dest + container
        /// width. complete checks the column end; otherwise the column start. Falls back to
        /// endColumnIndex when none qualifies.
        /// </summary>
        internal void GetLastVisibleItem(int groupIndex, bool complete, out int itemIndex)
        {
            itemIndex = -1;
            ScrollableLayout.Group group = groupList.ElementAtOrDefault(groupIndex);
            if (groupIndex < 0 || groupIndex >= groupLayerInfos.Count() || group == null)
            {
                return;
            }

            int groupPosX = (int)timeListPos.dest;
            int startColumnIndex;
            int endColumnIndex;
            GetColumnRange(groupIndex, groupPosX, 0, out startColumnIndex, out endColumnIndex);

            // find nearest item by sorted index
            itemIndex = endColumnIndex;
            for (int i = endColumnIndex; i >= startColumnIndex; i--)
            {
                ScrollableLayout.Column column = group.Columns.ElementAtOrDefault(i);
                if (column != null)
                {
                    var pos = complete ? column.Position + column.Size : column.Position;
                    if (pos < -groupLayerInfos[groupIndex].LayerPosition.dest + containerPixelWidth)
                    {
                        itemIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the row at the top edge, which is at −channelLayoutPos.dest in row coordinates,
        /// and moves to the next row when that one is cut off. Example: dest −250 with 100 px rows
        /// and 10 px gaps (offsets 0, 110, 220…) finds row 2 at 220; since 220 &lt; 250 it returns
        /// 3.
        /// </summary>
        internal void GetFirstVisibleChannelItem(out int groupIndex)
        {
            groupIndex = FindGroup(0, groupList.Count - 1, -(int)channelLayoutPos.dest);

            // check complete visible
            var groupFound = groupList.ElementAtOrDefault(groupIndex);
            if (null != groupFound && groupIndex < groupList.Count - 1) // not last
            {
                if (groupFound.Offset < -channelLayoutPos.dest)
                {
                    groupIndex = groupIndex + 1;
                }
            }
        }

        /// <summary>
        /// Scrolls the rows by as many whole channels as fit on screen, with no animation. All
        /// channels are assumed to have the first channel's height.
        /// </summary>
        internal void MovePageVertically(bool isNext)
        {
            ScrollableLayout.Item channel = channelItems.FirstOrDefault();
            if (channel == null)
            {
                return;
            }
            var channelHeight = (int)channel.ItemRect.Height;
            // Example: height 1080, row 100, gap 10 gives 9 rows per page and a move of 990 px.
            int channelCountInPage = containerPixelHeight / (channelHeight + GroupGap);

            float sizeMove = channelCountInPage * (channelHeight + GroupGap);
            var destPos = isNext ? (channelLayoutPos.dest - sizeMove) : (channelLayoutPos.dest + sizeMove);
            // Example: 30 channels give 3000 + 290 = 3290 px in total, so the lowest position
            // allowed is 1080 − 3290 = −2210. The second check keeps the top at zero.
            var channelTotalHeight = channelItems.Count * channelHeight + (channelItems.Count - 1) * GroupGap;
            if (destPos + channelTotalHeight < containerPixelHeight)
            {
                destPos = containerPixelHeight - channelTotalHeight;
            }
            if (destPos > 0)
            {
                destPos = 0;
            }
            channelLayoutPos.curr = channelLayoutPos.sour = channelLayoutPos.dest = destPos;
            verticalScrollMotion.SetDuration((uint)1, CurveType.Normal);
            isDirty = true;
        }

        /// <summary>
        /// Moves the time strip by a pixel offset added to its target and records the applied
        /// index. The move is animated over 1000 or applied at once. Visible row layers are then
        /// given new targets within their own clamps.
        /// </summary>
        internal void ScrollInHorizontal(int offset, bool flagAni)
        {
            timeListCurrentIndex = TimeListCurrentIndex;
            timeListPos.dest = timeListPos.dest + offset;

            if (flagAni)
            {
                timeListPos.sour = timeListPos.curr;
                horizontalScrollMotion.SetDuration((uint)1000, CurveType.Normal);
            }
            else
            {
                timeListPos.curr = timeListPos.sour = timeListPos.dest;
                horizontalScrollMotion.SetDuration((uint)1, CurveType.Normal);
            }

            for (int i = currentRange.StartGroupIndex; i <= currentRange.EndGroupIndex; i++)
            {
                AdjustGroupLayerPosition(i, flagAni);
            }
        }

        internal override void InsertItems(RenderEvent req)
        {
            // Only time-title insertions are handled here; every request also reaches the base
            // afterwards.
            if (req.indexGroup == TimeItemGroupIndex)
            {
                List<ScrollableLayout.Item> newTimeItems = new List<ScrollableLayout.Item>();
                int posMove = 0;

                // Titles inserted at the front push existing titles to higher indexes. The strip
                // then shifts by the same width so the visible titles stay put. Example: 3
                // inserted with 30 px slots in LTR gives posMove −90.
                if (req.indexItem == 0 && timeItems.Count > 0)
                {
                    foreach (ScrollableLayout.Item timeItem in timeItems)
                    {
                        timeItem.ItemIndex += req.insert.count;
                    }

                    int shiftSize = req.insert.count * TimeItemSizeWidth;
                    posMove = (UIDirection == UIDirection.RTL) ? shiftSize : -shiftSize;
                }

                for (int i = 0; i < req.insert.count; i++)
                {
                    ScrollableLayout.Item timeItem = new ScrollableLayout.Item() { ItemIndex = req.indexItem + i, UID = req.insert.uid[i] };
                    newTimeItems.Add(timeItem);
                }

                timeItems.InsertRange(req.indexItem, newTimeItems);

                if (posMove != 0)
                {
                    ScrollInHorizontal(posMove, false);
                }

                isDirty = true;
                needUpdate = true;
            }

            base.InsertItems(req);
        }

        /// <summary>
        /// Pages horizontally through the time list or vertically through the channels, then tells
        /// the main side which direction finished.
        /// </summary>
        internal override void ProcessPageMove(RenderEvent req)
        {
            if (req.movePage.isHorizontal)
            {
                MovePage(req.movePage.isToNext);
            }
            else
            {
                MovePageVertically(req.movePage.isToNext);
            }

            MainEvent finishedEvent = new MainEvent(renderUID, MainEvent.EType.MOVE_PAGE_FINISHED);
            finishedEvent.movePage.isHorizontal = req.movePage.isHorizontal;
            SendMainEvent(finishedEvent, EventManager.Priority.Low);
        }

        /// <summary>
        /// Attaches component IDs to bound program items. It then lowers the row's binding counter,
        /// which ReLoadItems raised once per batch; when the counter reaches zero,
        /// UpdateLoadingViewsOpacity hides that row's loading view.
        /// </summary>
        internal override void ProcessCompleteBindGroupComponents(RenderEvent req)
        {
            for (int i = 0; i < req.connectGroupComponents.uIDs.Length; i++)
            {
                ScrollableLayout.Item item = curLoadedItems.FirstOrDefault(o => o.UID == req.connectGroupComponents.uIDs[i]);
                if (item == null)
                {
                    FluxExLogger.ErrorP("NPattern [%s1] UID[%d1]'s item in curLoadedItems not found", req.connectGroupComponents.uIDs[i], FluxExLogger.NULL, FluxExLogger.NULL, FluxExLogger.NULL, FluxExLogger.NULL, Name, null, null, null, null, FluxExLogger.NULL, FluxExLogger.NULL, FluxExLogger.NULL, FluxExLogger.NULL, FluxExLogger.NULL);
                }
                else
                {
                    item.ComponentID = req.connectGroupComponents.componentIDs[i];
                    item.ItemRect.InitBakedValues();
                }
            }

            int groupIndex = req.connectGroupComponents.groupIndex;
            if (groupIndex >= 0 && groupIndex < groupLayerInfos.Count)
            {
                GroupLayerInfo info = groupLayerInfos[groupIndex];
                info.IsItemsInBinding--;
                groupLayerInfos[groupIndex] = info;
            }

            needUpdate = true;
        }

        #region PRIVATE
        /// <summary>
        /// Pixel width of one time slot, used for every horizontal shift of the time list.
        /// </summary>
        internal int TimeItemSizeWidth => UnitToPixel(TimeItemUnitSizeWidth);
        /// <summary>
        /// Requested channel label width; RenderCallback applies it to the loaded labels when it
        /// differs from channelListWidth.
        /// </summary>
        internal int ChannelListWidth { get; set; }
        /// <summary>
        /// Time index last applied to the scroll position. Only ScrollInHorizontal and Clear write
        /// it.
        /// </summary>
        private int timeListCurrentIndex = 0;

        /// <summary>
        /// Extra time titles loaded on each side of the visible page.
        /// </summary>
        private int timeCacheCount = 2;

        /// <summary>
        /// Scratch vectors shared by every position and size push in this layout.
        /// </summary>
        private Vector3 posVector = new Vector3();
        private Vector3 sizeVector = new Vector3();

        /// <summary>
        /// Time titles indexed by slot. channelItems holds one label per row, parallel to
        /// groupList.
        /// </summary>
        private List<ScrollableLayout.Item> timeItems = new List<ScrollableLayout.Item>();
        private List<ScrollableLayout.Item> channelItems = new List<ScrollableLayout.Item>();
        private HashSet<ScrollableLayout.Item> itemsInCurrentGroup = new HashSet<ScrollableLayout.Item>();
        /// <summary>
        /// For each visible row, the items not yet bound in that pass. Each non-empty list is bound
        /// as one batch.
        /// </summary>
        private List<List<ScrollableLayout.Item>> nextLoadedGroupItems = new List<List<ScrollableLayout.Item>>();

        /// <summary>
        /// Focus last applied by RenderCallback, compared with FocusedGroupIndex and
        /// FocusedItemIndex to detect changes.
        /// </summary>
        private int curFocusGroupIndex = 0;
        private int curFocusItemIndex = 0;

        private int channelFocuItemIndex = -1;

        /// <summary>
        /// Vertical destination for showing a channel label. In centre mode the label's middle goes
        /// to the screen's middle. Otherwise the view scrolls the least distance: a label above the
        /// top aligns to the top, one below the bottom aligns to the bottom. Example: currentPos
        /// −500 with the label starting at 300 gives −300.
        /// </summary>
        private float GetChannelItemOnScreenScrollDestination(int itemIndex, float currentPos)
        {
            float destPos = currentPos;
            ScrollableLayout.Item item = channelItems.ElementAtOrDefault(itemIndex);
            if (item != null)
            {
                var destStart = GetItemDestinationStart(item);
                var destEnd = GetItemDestinationEnd(item);
                FluxExLogger.InfoP("Item: [%d2],itemDestStart=[%d3] itemDestEnd=[%d4], currentPos=[%f1] containerPixelHeight=[%d5]", FluxExLogger.NULL, itemIndex, destStart, destEnd, containerPixelHeight, null, null, null, null, null, currentPos, FluxExLogger.NULL, FluxExLogger.NULL, FluxExLogger.NULL, FluxExLogger.NULL);

                if (isFocusedItemAtCenter)
                {
                    destPos = containerPixelHeight / 2f - (destStart + destEnd) / 2f;
                    isFocusedItemAtCenter = false;
                }
                else
                {
                    // up
                    if (currentPos + destStart < 0)
                    {
                        destPos = -destStart;
                    }
                    // down
                    else if (currentPos + destEnd > containerPixelHeight)
                    {
                        destPos = containerPixelHeight - destEnd;
                    }
                }

                // Keeps the destination between container height − total channel height and zero,
                // so the list neither scrolls past its last row nor above its first. All rows are
                // assumed to have this label's height.
                int channelTotalHeight = (int)(channelItems.Count * item.ItemRect.Height) + (channelItems.Count - 1) * GroupGap;
                if (destPos + channelTotalHeight < containerPixelHeight)
                {
                    destPos = containerPixelHeight - channelTotalHeight;
                }
                if (destPos > 0)
                {
                    destPos = 0;
                }
            }
            return destPos;
        }

        /// <summary>
        /// Binary search for the row containing a vertical position, allowing half a gap on each
        /// side. When the range collapses it returns its end, or 0 if the end is negative.
        /// Positions outside the rows therefore map to the first or last row.
        /// </summary>
        private int FindGroup(int startGroupIndex, int endGroupIndex, int position)
        {
            if (startGroupIndex >= endGroupIndex)
            {
                return (endGroupIndex < 0) ? 0 : endGroupIndex;
            }
            int midGroupIndex = (startGroupIndex + endGroupIndex) / 2;
            ScrollableLayout.Group group = groupList[midGroupIndex]; // mid group
            if (position < group.Offset - GroupGap / 2)
            {
                return FindGroup(startGroupIndex, midGroupIndex - 1, position);
            }
            else if (position > group.Offset + group.Size + GroupGap / 2)
            {
                return FindGroup(midGroupIndex + 1, endGroupIndex, position);
            }
            return midGroupIndex;
        }

        /// <summary>
        /// Finds the columns between −currentPosX − buffer and −currentPosX + container width +
        /// buffer in row coordinates. Example in LTR: posX −300, width 1920, buffer 200 gives
        /// 100…2420. In RTL, higher column indexes lie further left, so the ends are swapped to
        /// keep start ≤ end.
        /// </summary>
        private void GetColumnRange(int groupIndex, int currentPosX, int buffer, out int startColumnIndex, out int endColumnIndex)
        {
            startColumnIndex = endColumnIndex = -1;

            ScrollableLayout.Group group = groupList.ElementAtOrDefault(groupIndex);
            if (null != group)
            {
                int startPosX = FindColumn(group, 0, group.Columns.Count - 1, -currentPosX - buffer);
                int endPosX = FindColumn(group, 0, group.Columns.Count - 1, -currentPosX + containerPixelWidth + buffer);

                startColumnIndex = (UIDirection == UIDirection.RTL) ? endPosX : startPosX;
                endColumnIndex = (UIDirection == UIDirection.RTL) ? startPosX : endPosX;
            }
        }

        /// <summary>
        /// Binary search for the column covering a horizontal position. When the range collapses it
        /// returns the end, or 0 if the end is negative.
        /// </summary>
        private int FindColumn(ScrollableLayout.Group group, int startColumnIndex, int endColumnIndex, int postion)
        {
            if (startColumnIndex >= endColumnIndex)
            {
                return (endColumnIndex < 0) ? 0 : endColumnIndex;
            }
            int midColumnIndex = (startColumnIndex + endColumnIndex) / 2;
            ScrollableLayout.Column column = group.Columns[midColumnIndex];

            // LAYOUT LTR                                                     | LAYOUT RTL
            // isLTR && position < column.Position ----- column -----         | isRTL && position >= column.Position ---- column ----
            // isRTL && position > column.Position + column.Size              | isLTR && position <= column.Position + column.Size
            if ((UIDirection == UIDirection.LTR && postion < column.Position) || (UIDirection == UIDirection.RTL && postion > column.Position + column.Size))
            {
                // to left column
                return FindColumn(group, startColumnIndex, midColumnIndex - 1, postion);
            }
            else if ((UIDirection == UIDirection.RTL && postion < column.Position) || (UIDirection == UIDirection.LTR && postion > column.Position + column.Size))
            {
                // to right column
                return FindColumn(group, midColumnIndex + 1, endColumnIndex, postion);
            }

            // return proper one
            return midColumnIndex;
        }

        /// <summary>
        /// Gives one row's layer a target equal to the time-list target, clamped so it neither
        /// scrolls before the minimum time index nor past its own last column. Example in LTR with
        /// minimum 2, start 0 and 30 px slots: dest −30 becomes −60, and with the last column at
        /// 2000, dest −2500 becomes −2000.
        /// </summary>
        private void AdjustGroupLayerPosition(int groupIndex, bool flagAni)
        {
            ScrollableLayout.Group group = groupList.ElementAtOrDefault(groupIndex);
            if (null == group || group.Columns.Count <= 0 || groupIndex >= groupLayerInfos.Count())
            {
                return;
            }

            GroupLayerInfo info = groupLayerInfos[groupIndex];

            SPosition posWork = info.LayerPosition;
            float curpos = timeListPos.dest;
            if (UIDirection == UIDirection.RTL)
            {
                // RTL bounds mirror LTR: the lower bound includes the container width because the
                // RTL origin is at the right edge.
                if (curpos < containerPixelWidth + (TimeListVisibleMinimumIndex - TimeListStartIndex) * TimeItemSizeWidth)
                {
                    curpos = containerPixelWidth + (TimeListVisibleMinimumIndex - TimeListStartIndex) * TimeItemSizeWidth;
                }
                else if (curpos > -group.Columns[group.Columns.Count - 1].Position)
                {
                    curpos = -group.Columns[group.Columns.Count - 1].Position;
                }
            }
            else
            {
                if (curpos > -(TimeListVisibleMinimumIndex - TimeListStartIndex) * TimeItemSizeWidth)
                {
                    curpos = -(TimeListVisibleMinimumIndex - TimeListStartIndex) * TimeItemSizeWidth;
                }
                else if (curpos < -group.Columns[group.Columns.Count - 1].Position)
                {
                    curpos = -group.Columns[group.Columns.Count - 1].Position;
                }
            }
            // With animation, the layer moves from where it is now using the shared horizontal
            // progress. Without it, all three values snap.
            if (flagAni)
            {
                posWork.sour = posWork.curr;
                posWork.dest = curpos;
            }
            else
            {
                posWork.sour = posWork.dest = posWork.curr = curpos;
            }
            info.LayerPosition = posWork;

            groupLayerInfos[groupIndex] = info;
        }

        /// <summary>
        /// Refreshes the visible row range when needed, then reloads the titles, channels and
        /// programs. The range comes from the current animated position, so rows are loaded as they
        /// pass the viewport during a scroll.
        /// </summary>
        private void UpdateLoadedItems()
        {
            if (isDirty || !verticalScrollMotion.FlagDone())
            {
                int minPosY, maxPosY;
                GetVisibleBoundary(channelLayoutPos.curr, out minPosY, out maxPosY);

                // sync group layers
                int prevStartGroupIndex = currentRange.StartGroupIndex;
                int prevEndGroupIndex = currentRange.EndGroupIndex;
                currentRange.StartGroupIndex = FindGroup(0, groupList.Count - 1, minPosY - VerticalBufferSize);
                currentRange.EndGroupIndex = FindGroup(0, groupList.Count - 1, maxPosY + VerticalBufferSize);

                // Rows that have just entered the range get a layer position matching the time
                // list at once, so they do not slide in sideways. BakeGroupLayersToDest later
                // pushes those positions.
                if (prevStartGroupIndex != currentRange.StartGroupIndex ||
                    prevEndGroupIndex != currentRange.EndGroupIndex)
                {
                    for (int i = currentRange.StartGroupIndex; i <= currentRange.EndGroupIndex; i++)
                    {
                        AdjustGroupLayerPosition(i, false/* NO MOTION */);
                        needUpdateGroupLayers = true;
                        needUpdate = true; // Major render update
                    }
                }
            }

            // Horizontal motion changes only which columns and titles are visible, so it triggers
            // a reload without recomputing the row range.
            if (isDirty || !verticalScrollMotion.FlagDone() || !horizontalScrollMotion.FlagDone())
            {
                ReLoadTimeTitles();
                ReLoadChannelItems();
                ReLoadItems();
                isDirty = false;
            }
        }

        /// <summary>
        /// Builds the set of time titles to keep bound: the current page plus timeCacheCount slots
        /// on each side. Example: index 10, start 0, cache 2, page 5 gives slots 8…17, with the
        /// start clamped at 0. Missing slots are filled with placeholder items that have no UID.
        /// </summary>
        private void GetTimeTitles()
        {
            if (groupList.Count <= 0)
            {
                return;
            }

            nextLoadedTimeItems.Clear();

            int startItemIndex = timeListCurrentIndex - TimeListStartIndex - timeCacheCount;
            int endItemIndex = timeListCurrentIndex - TimeListStartIndex + timeCacheCount + pageTimeItemsCount;
            startItemIndex = startItemIndex < 0 ? 0 : startItemIndex;

            if (timeItems.Count < endItemIndex)
            {
                for (int i = timeItems.Count; i <= endItemIndex; i++)
                {
                    timeItems.Insert(i, new ScrollableLayout.Item() { ItemIndex = i });
                }
            }

            for (int i = startItemIndex; i <= endItemIndex; i++)
            {
                ScrollableLayout.Item negotiator;
                negotiator = timeItems.ElementAtOrDefault(i);
                if (negotiator == null)
                {
                    negotiator = new ScrollableLayout.Item() { ItemIndex = i };
                    timeItems.Insert(i, negotiator);
                }

                // In RTL, slot i covers −(i+1)·w up to −i·w, mirroring LTR's i·w up to (i+1)·w.
                int posX = (UIDirection == UIDirection.RTL) ? -(i + 1) * TimeItemSizeWidth : i * TimeItemSizeWidth;

                negotiator.ItemRect.Set(posX, 0, TimeItemSizeWidth, timeListHeight);
                nextLoadedTimeItems.Add(negotiator);
            }
        }

        /// <summary>
        /// For each visible row, collects the items in the columns within the buffered viewport at
        /// the row layer's current X. Items that left are unbound, and each row's newly visible
        /// items are bound as one batch.
        /// </summary>
        private void ReLoadItems()
        {
            nextLoadedItems.Clear();
            nextLoadedGroupItems.Clear();
            for (int i = currentRange.StartGroupIndex; i <= currentRange.EndGroupIndex; i++)
            {
                itemsInCurrentGroup.Clear();
                ScrollableLayout.Group group = groupList.ElementAtOrDefault(i);
                if (null == group || group.Columns.Count <= 0 || i >= groupLayerInfos.Count())
                {
                    continue;
                }

                int groupPosX = (int)groupLayerInfos[i].LayerPosition.curr;
                int startColumnIndex;
                int endColumnIndex;
                GetColumnRange(i, groupPosX, HorizontalBufferSize, out startColumnIndex, out endColumnIndex);

                for (int j = startColumnIndex; j <= endColumnIndex; ++j)
                {
                    int indexInColumn = group.Columns[j].StartItemIndex;
                    ScrollableLayout.Item item = group.Items.ElementAtOrDefault(indexInColumn);
                    if (item != null)
                    {
                        nextLoadedItems.Add(item);
                        itemsInCurrentGroup.Add(item);
                    }
                }

                // new list of items are bound
                nextLoadedGroupItems.Add((itemsInCurrentGroup.OptimizedExcept(curLoadedItems)).ToList());
                // When a last-bind check is pending, the final row and its last column in range
                // are recorded as the bind to wait for.
                if (i == currentRange.EndGroupIndex && needCheckLastBindRequest == true)
                {
                    requestBindGroupIndex = currentRange.EndGroupIndex;
                    requestBindItemIndex = endColumnIndex;
                    FluxLogger.InfoP("ID: [%d1] lastBindItem:[%d2, %d3] ", ID, requestBindGroupIndex, requestBindItemIndex, FluxLogger.NULL, FluxLogger.NULL, (string)null, (string)null, (string)null, (string)null, (string)null, FluxLogger.NULL, FluxLogger.NULL, FluxLogger.NULL, FluxLogger.NULL, FluxLogger.NULL);
                    needCheckLastBindRequest = false;
                }
            }

            // unload
            foreach (ScrollableLayout.Item item in curLoadedItems.OptimizedExcept(nextLoadedItems))
            {
                if (item == null)
                {
                    continue;
                }
                UnloadItem(item);
            }

            // load
            foreach (var groupItems in nextLoadedGroupItems)
            {
                if (groupItems != null)
                {
                    ScrollableLayout.Item item = groupItems.FirstOrDefault();
                    if (item != null)
                    {
                        // The batch is bound under its first item's row, and that row's binding
                        // counter goes up by one. The counter comes back down in
                        // ProcessCompleteBindGroupComponents.
                        int groupIndex = item.GroupIndex;
                        if (groupIndex < 0 || groupIndex >= groupLayerInfos.Count())
                        {
                            continue;
                        }
                        GroupLayerInfo info = groupLayerInfos[groupIndex];
                        info.IsItemsInBinding ++;
                        groupLayerInfos[groupIndex] = info;
                        LoadItemsByGroup(groupIndex, groupItems);
                    }
                }
            }

            needUpdate = true;
        }

        /// <summary>
        /// Binds a label for each visible row and unbinds the rest, at high priority. Each label
        /// takes its Y and height from the row's first item.
        /// </summary>
        private void ReLoadChannelItems()
        {
            nextLoadedChannels.Clear();
            for (int i = currentRange.StartGroupIndex; i <= currentRange.EndGroupIndex; i++)
            {
                ScrollableLayout.Group group = groupList.ElementAtOrDefault(i);
                if (group == null)
                {
                    continue;
                }

                ScrollableLayout.Item firstItem = group.Items.ElementAtOrDefault(0);
                ScrollableLayout.Item channel = channelItems.ElementAtOrDefault(i);
                if (firstItem == null || channel == null)
                {
                    continue;
                }

                channel.ItemRect.Set(0, firstItem.ItemRect.Y, channelListWidth, firstItem.ItemRect.Height);
                nextLoadedChannels.Add(channel);
            }

            // unload
            foreach (ScrollableLayout.Item channel in currLoadedChannels.OptimizedExcept(nextLoadedChannels))
            {
                if (null == channel)
                {
                    continue;
                }

                MainEvent req = new MainEvent(renderUID, MainEvent.EType.UNBIND_ADDITIONAL_ITEM) { uid = channel.UID, groupIndex = channel.ItemIndex, itemIndex = ChannelItemIndex };
                SendMainEvent(req, EventManager.Priority.High);
                channel.ComponentID = 0; // temporarily set to zero to prevent requests in this phase
                currLoadedChannels.Remove(channel);
            }

            // load
            foreach (ScrollableLayout.Item channel in nextLoadedChannels.OptimizedExcept(currLoadedChannels))
            {
                if (channel == null)
                {
                    continue;
                }

                MainEvent req = new MainEvent(renderUID, MainEvent.EType.BIND_ADDITIONAL_ITEM) { uid = channel.UID, groupIndex = channel.ItemIndex, itemIndex = ChannelItemIndex, width = (int)channel.ItemRect.Width, height = (int)channel.ItemRect.Height };
                SendMainEvent(req, EventManager.Priority.High);
                currLoadedChannels.Add(channel);
            }
            needUpdate = true;
        }

        /// <summary>
        /// Diffs the wanted time titles against the bound ones, unbinding and binding at low
        /// priority. Titles are identified by TimeItemGroupIndex and their slot index.
        /// </summary>
        private void ReLoadTimeTitles()
        {
            GetTimeTitles();

            foreach (ScrollableLayout.Item titleItem in currLoadedTimeItems.OptimizedExcept(nextLoadedTimeItems))
            {
                if (null == titleItem)
                {
                    continue;
                }

                MainEvent req = new MainEvent(renderUID, MainEvent.EType.UNBIND_ADDITIONAL_ITEM) { uid = titleItem.UID, groupIndex = TimeItemGroupIndex, itemIndex = titleItem.ItemIndex };
                SendMainEvent(req, EventManager.Priority.Low);
                titleItem.ComponentID = 0; // temporarily set to zero to prevent requests in this phase
                currLoadedTimeItems.Remove(titleItem);
            }

            // load
            foreach (ScrollableLayout.Item titleItem in nextLoadedTimeItems.OptimizedExcept(currLoadedTimeItems))
            {
                if (null == titleItem)
                {
                    continue;
                }

                MainEvent req = new MainEvent(renderUID, MainEvent.EType.BIND_ADDITIONAL_ITEM) { uid = titleItem.UID, groupIndex = TimeItemGroupIndex, itemIndex = titleItem.ItemIndex, width = (int)titleItem.ItemRect.Width, height = (int)titleItem.ItemRect.Height };
                SendMainEvent(req, EventManager.Priority.Low);
                currLoadedTimeItems.Add(titleItem);
            }
            needUpdate = true;
        }

        /// <summary>
        /// Advances the vertical motion and applies the same Y to the programs layout and the
        /// channel list, so rows and labels move together.
        /// </summary>
        private void UpdateVerticalScrollPosition()
        {
            if (verticalScrollMotion.FlagDone())
            {
                return;
            }

            float progress = CurveFunction.CurrentProgress(ref verticalScrollMotion);
            float currPos = CurveFunction.CalculateCurrentFloatFixed(channelLayoutPos.sour, channelLayoutPos.dest, progress, CurveType.Normal);
            channelLayoutPos.curr = currPos;

            posVector.X = 0;
            posVector.Y = currPos;
            posVector.Z = 1;
            renderCore.UpdatePosition(programsLayoutID, posVector);
            renderCore.UpdatePosition(channelListID, posVector);
        }

        /// <summary>
        /// One progress value drives the time strip and every visible row layer, so all of them
        /// arrive together. Each layer still interpolates between its own clamped source and
        /// target. Once the motion is done, layer targets are pushed instead.
        /// </summary>
        private void UpdateHorizontalScrollPosition()
        {
            if (!horizontalScrollMotion.FlagDone())
            {
                float progress = CurveFunction.CurrentProgress(ref horizontalScrollMotion);
                float currPos = CurveFunction.CalculateCurrentFloatFixed(timeListPos.sour, timeListPos.dest, progress, CurveType.Normal);
                timeListPos.curr = currPos;

                posVector.X = currPos;
                posVector.Y = 0;
                posVector.Z = 1;

                renderCore.UpdatePosition(timeListLayerID, posVector);

                for (int i = currentRange.StartGroupIndex; i <= currentRange.EndGroupIndex; i++)
                {
                    if (i >= groupLayerInfos.Count())
                    {
                        break;
                    }
                    GroupLayerInfo info = groupLayerInfos[i];
                    SPosition posWork = info.LayerPosition;
                    currPos = CurveFunction.CalculateCurrentFloatFixed(posWork.sour, posWork.dest, progress, CurveType.Normal);
                    posWork.curr = currPos;
                    posVector.X = currPos;
                    posVector.Y = 0;
                    posVector.Z = 1;
                    renderCore.UpdatePosition(info.LayerID, posVector);
                    info.LayerPosition = posWork;
                    groupLayerInfos[i] = info;
                }
            }
            else
            {
                BakeGroupLayersToDest();
            }
        }

        /// <summary>
        /// Pushes each visible row layer to its target. If any push fails, the flag stays set and
        /// the whole pass repeats on a later call.
        /// </summary>
        private void BakeGroupLayersToDest()
        {
            if (needUpdateGroupLayers == true)
            {
                needUpdateGroupLayers = false;
                for (int i = currentRange.StartGroupIndex; i <= currentRange.EndGroupIndex; i++)
                {
                    if (i >= groupLayerInfos.Count())
                    {
                        break;
                    }
                    GroupLayerInfo info = groupLayerInfos[i];
                    {
                        posVector.X = info.LayerPosition.dest;
                        posVector.Y = 0;
                        posVector.Z = 1;

                        bool success = renderCore.UpdatePosition(info.LayerID, posVector);
                        if (!success)
                        {
                            needUpdateGroupLayers = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes label positions only for labels with a bound component and only when X or Y
        /// differs from the baked value. A failed push keeps needUpdate set so it is tried again
        /// next frame.
        /// </summary>
        private void UpdateChannelItemsPosition()
        {
            foreach (ScrollableLayout.Item item in currLoadedChannels)
            {
                uint compId = item.ComponentID;

                if (compId != 0)
                {
                    posVector.X = item.ItemRect.X;
                    posVector.Y = item.ItemRect.Y;
                    if (item.ItemRect.baked.X != posVector.X || item.ItemRect.baked.Y != posVector.Y)
                    {
                        if (renderCore.UpdateComponentProperty(compId, posVector, null, 1f/*for debuging*/) == false)
                        {
                            needUpdate = true;
                        }
                        else
                        {
                            item.ItemRect.baked.X = posVector.X;
                            item.ItemRect.baked.Y = posVector.Y;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same push-on-change rule as for channel labels, applied to the bound time titles.
        /// </summary>
        private void UpdateTimeItemsPosition()
        {
            foreach (ScrollableLayout.Item item in currLoadedTimeItems)
            {
                uint compId = item.ComponentID;

                if (compId != 0)
                {
                    posVector.X = item.ItemRect.X;
                    posVector.Y = item.ItemRect.Y;
                    if (item.ItemRect.baked.X != posVector.X || item.ItemRect.baked.Y != posVector.Y)
                    {
                        if (renderCore.UpdateComponentProperty(compId, posVector, null, 1f/*for debuging*/) == false)
                        {
                            needUpdate = true;
                        }
                        else
                        {
                            item.ItemRect.baked.X = posVector.X;
                            item.ItemRect.baked.Y = posVector.Y;
                        }
                    }
                }
            }
        }

        // special for program guide
        private float GetScrollDestination(int groupIndex, int itemIndex, float currentPos)
        {
            if (isFocusedItemAtCenter)
            {
                float destPos = currentPos;
                ScrollableLayout.Item item = groupList[groupIndex].Items[itemIndex];
                int destStart = GetItemDestinationStart(item);
                int destEnd = GetItemDestinationEnd(item);
                int destCenter = (destStart + destEnd) / 2;
                FluxExLogger.InfoP("Item: [%d1, %d2],itemDestCenter=[%d3], currentPos=[%f1] containerPixelHeight=[%d5]", groupIndex, itemIndex, destCenter, FluxExLogger.NULL, containerPixelHeight, null, null, null, null, null, currentPos, FluxExLogger.NULL, FluxExLogger.NULL, FluxExLogger.NULL, FluxExLogger.NULL);
                destPos = (containerPixelHeight / 2f) - destCenter;

                int groupTotalHeight = GetTotalSize();
                if (destPos + groupTotalHeight < containerPixelHeight)
                {
                    destPos = containerPixelHeight - groupTotalHeight;
                }
                if (destPos > 0)
                {
                    destPos = 0;
                }

                isFocusedItemAtCenter = false;
                return destPos;
            }

            // general layout
            return base.GetItemOnScreenScrollDestination(groupIndex, itemIndex, currentPos);
        }

        /// <summary>
        /// Shows a loading view over each visible row that still has batches binding and hides it
        /// otherwise. The view spans the viewport width at the row's Y, starting at −layer X, which
        /// is the viewport's left edge in row coordinates. The loop stops at the first index
        /// outside groupLayerInfos.
        /// </summary>
        private void UpdateLoadingViewsOpacity()
        {
            for (int i = currentRange.StartGroupIndex; i <= currentRange.EndGroupIndex; i++)
            {
                if (i < 0 || i >= groupLayerInfos.Count())
                {
                    return;
                }
                ScrollableLayout.Item itemInGroup = groupList.ElementAt(i)?.Items?.FirstOrDefault();
                if (groupLayerInfos[i].IsItemsInBinding > 0 && itemInGroup != null)
                {
                    posVector.X = -groupLayerInfos[i].LayerPosition.curr;
                    posVector.Y = itemInGroup.ItemRect.Y;
                    sizeVector.X = containerPixelWidth;
                    sizeVector.Y = itemInGroup.ItemRect.Height;
                    renderCore.UpdateComponentProperty(groupLayerInfos[i].LoadingViewID, posVector, sizeVector, 1);
                    renderCore.UpdateOpacity(groupLayerInfos[i].LoadingViewID, 1f);
                }
                else
                {
                    renderCore.UpdateOpacity(groupLayerInfos[i].LoadingViewID, 0f);
                }
            }
        }
        #endregion
    }
}
