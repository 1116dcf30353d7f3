/*
 * Implements a TV program guide grid on top of ScrollableBase, made of three parts: a horizontal
 * timeline of time slots, a vertical channel list with one channel per group, and a grid of
 * program items for each group, all laid out by a TableScrollableLayout. List changes are turned
 * into RenderEvent messages posted to scrollableView. Bind and unbind requests come back as
 * MainEvent objects, which this class sorts by priority and prunes before handing them out one at
 * a time. Channel and time views are created or recycled through an NTimeTableBridge and the local
 * recycler, and each group's program views live in a lazily created GroupLayer. Focus is tracked
 * by two flags, one for the channel list and one for the program list, and SetChannelFocusTo and
 * SetProgramFocusTo keep at most one of them set.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Channel index equals group index throughout: channelItems, groupLayers and
    /// tableScrollableView.groupLayerInfos are all indexed by group. The program items of every
    /// group sit one after another in the base class's flat itemList.
    /// </summary>
    public class NTimeTable : ScrollableBase
    {
        /// <summary>
        /// Defaults to the P_NTimeTable_01 preset. When listPresetBase is not a PNTimeTable01,
        /// timeTablePreset stays null, and no layer IDs are wired and no views are added to the
        /// preset.
        /// </summary>
        public NTimeTable(string preset = "P_NTimeTable_01") : base(preset)
        {
            Focusable = true;
            ItemFocusScaleValue = 1;

            GroupUnitGap = 2;

            // tableScrollableView is the same object as scrollableView, reached through its
            // table-specific members; the code below uses both names for it.
            tableScrollableView = scrollableView as TableScrollableLayout;
            timeTablePreset = listPresetBase as PNTimeTable01;
            if (timeTablePreset != null)
            {
                if (timeTablePreset != null)
                {
                    // The layout receives the IDs of the time list layer, channel list layer and
                    // program item layer; a missing layer is passed as 0.
                    tableScrollableView.timeListLayerID = timeTablePreset.TimeListLayer?.ID ?? 0;
                    tableScrollableView.channelListID = timeTablePreset.ChannelListLayer?.ID ?? 0;
                    tableScrollableView.programsLayoutID = ItemLayer?.ID ?? 0;

                    // The scrollable view goes into the preset's root layout. ItemLayer, which
                    // receives each group's layer, goes into the list area.
                    timeTablePreset.RootLayout.Add(scrollableView);
                    timeTablePreset.ListArea.Add(ItemLayer);
                }
            }
        }

        public override bool OnKey(Tizen.NUI.Key key)
        {
            //Returning false, in essence, returns responsibility for the KeyEvent to the operating system.
            //For cases where it's more logical for the NUI App to handle KeyEvents, you can return true.
            return false;
        }

        /// <summary>
        /// Recomputes geometry in a fixed order: orientation values first, then the base layout,
        /// then the list area derived from ProgramListArea minus its padding, then a render event
        /// if the scroll container no longer matches that area, and finally the channel column
        /// width and timeline row height in pixels.
        /// </summary>
        public override void UpdateLayout()
        {
            // A square window, with equal width and height, takes the portrait branch.
            if (Window.Instance.WindowSize.Width > Window.Instance.WindowSize.Height)
            {
                SetLandscapeModeProperty();
            }
            else
            {
                SetPortraitModeProperty();
            }

            base.UpdateLayout();

            if (timeTablePreset.ProgramListArea != null && timeTablePreset.ProgramList != null && listPresetBase.ListArea != null)
            {
                RefreshMouseArrow();
                
                // The program list height subtracts only the top padding of its area.
                timeTablePreset.ProgramList.UnitSizeHeight = timeTablePreset.ProgramListArea.UnitSizeHeight - timeTablePreset.ProgramListArea.LayoutParam.Padding.Top;

                // ListArea fills ProgramListArea minus its padding and is shifted right by the
                // left padding. For example, a 100-unit-wide area with left padding 4 and right
                // padding 6 gives a 90-unit ListArea placed at X 4.
                listPresetBase.ListArea.UnitSizeWidth = timeTablePreset.ProgramListArea.UnitSizeWidth - timeTablePreset.ProgramListArea.LayoutParam.Padding.Left - timeTablePreset.ProgramListArea.LayoutParam.Padding.Right;
                listPresetBase.ListArea.UnitSizeHeight = timeTablePreset.ProgramListArea.UnitSizeHeight - timeTablePreset.ProgramListArea.LayoutParam.Padding.Top - timeTablePreset.ProgramListArea.LayoutParam.Padding.Bottom;
                listPresetBase.ListArea.UnitPositionX = timeTablePreset.ProgramListArea.LayoutParam.Padding.Left;

                FluxLogger.Info("[%d1]    scrollableView.Container=[%f1][%f2]  listArea.Size=[%f3][%f4]  PolicyManager.Instance.IsChangingScaleFactor=[%d2]", ID, PolicyManager.Instance.IsChangingScaleFactor ? 1 : 0, scrollableView.ContainerPixelWidth, scrollableView.ContainerPixelHeight, listPresetBase.ListArea.SizeWidth, listPresetBase.ListArea.SizeHeight);

                // The ListArea size is truncated to int pixels before the comparison, so a change
                // of less than one pixel posts no event.
                if (scrollableView.ContainerPixelWidth != (int)listPresetBase.ListArea.SizeWidth || scrollableView.ContainerPixelHeight != (int)listPresetBase.ListArea.SizeHeight)
                {
                    // The event carries the new pixel size of the list area; the request type set
                    // below tells the layout which kind of change caused it.
                    RenderEvent evt = new RenderEvent()
                    {
                        update =
                        {
                            width = (int)listPresetBase.ListArea.SizeWidth,
                            height = (int)listPresetBase.ListArea.SizeHeight
                        },
                    };

                    // The choice depends on PolicyManager's IsChangingScaleFactor flag at the time
                    // of the call.
                    if(PolicyManager.Instance.IsChangingScaleFactor)
                    {
                        evt.requestType = RenderEvent.EType.SCALE_FACTOR_CHANGED;
                        scrollableView.PostRenderEvent(evt);

                        // leave it to update
                        UpdateRendering(50); //50ms
                    }
                    else
                    {
                        evt.requestType = RenderEvent.EType.LAYOUT_CHANGED;
                        scrollableView.PostRenderEvent(evt);

                        // leave it to update
                        UpdateRendering(1000); //1000ms
                    }
                }
            }

            // These run on every call, even when the program list areas are missing, so the layout
            // always has the current channel column width and timeline row height.
            tableScrollableView.ChannelListWidth = UnitToPixel(timeTablePreset.ChannelList.UnitSizeWidth);
            tableScrollableView.timeListHeight = UnitToPixel(timeTablePreset.TimeList.UnitSizeHeight);
        }

        /// <summary>
        /// Moves focus to the channel at itemIndex, which is also its group index; indexes outside
        /// 0 to group count minus 1 are ignored. Program focus is dropped first, then the channel
        /// index is stored, and only then is the channel list flagged. If the channel list was
        /// already flagged, UpdateChannelListFocus moves the highlight from the old channel to the
        /// new one; otherwise ChannelListFocusGained sets it. Finally the component takes key focus
        /// if it does not have it.
        /// </summary>
        public void SetChannelFocusTo(int itemIndex, bool focusCenter = false)
        {
            FluxLogger.Info("[%d1][%s1] Set Channel FocusTo({%d3})  IsChannelListFocused=[%d4]  tableScrollableView.isChannelFocused=[%d5]",
                ID, Name, itemIndex, IsChannelListFocused ? 1 : 0, tableScrollableView.isChannelFocused ? 1 : 0);

            if (itemIndex < 0 || itemIndex >= ownBridge.GetGroupCount())
            {
                return;
            }

            // The flag is cleared before ProgramInfoFocusLost, so program and channel focus are
            // never flagged at the same time.
            if (isProgramListFocused)
            {
                isProgramListFocused = false;
                ProgramInfoFocusLost();
            }

            // While the channel list is not yet flagged, this call only records the index;
            // ChannelListFocusGained below applies the highlight.
            UpdateChannelListFocus(itemIndex);

            if (!isChannelListFocused)
            {
                isChannelListFocused = true;
                ChannelListFocusGained();
            }

            if (focusCenter)
            {
                // Passing focusCenter as false leaves the layout's current setting as it is.
                scrollableView.IsInitializedFocusedItemAtCenter = true;
            }

            if (!HasFocus())
            {
                FocusManager.Instance.SetCurrentFocusView(this);
            }
        }

        /// <summary>
        /// Runs the same sequence as SetChannelFocusTo for a program cell. It checks that the
        /// (group, item) pair exists and is focusable, and on a bad pair logs an error and returns.
        /// It then drops channel focus, stores the cell and gains program focus.
        /// </summary>
        public void SetProgramFocusTo(int groupIndex, int itemIndex, bool focusCenter = false)
        {
            FluxLogger.Info("[%d1][%s1] Set Program FocusTo({%d2}, {%d3})  IsProgramListFocused=[%d4]  tableScrollableView.isFocused=[%d5]",
                ID, Name, groupIndex, itemIndex, IsProgramListFocused ? 1 : 0, tableScrollableView.isFocused ? 1 : 0);

            if (!IsValidItemIndex(groupIndex, itemIndex) || !IsItemFocusable(groupIndex, itemIndex))
            {
                FluxLogger.Error("[%d1] Wrong pass-in index!", ID);
                return;
            }

            if (isChannelListFocused)
            {
                isChannelListFocused = false;
                ChannelListFocusLost();
            }
            UpdateProgramListFocus(groupIndex, itemIndex);

            // Runs only on the transition into program focus. ProgramListFocusGained then applies
            // the highlight to the cell stored by the call above.
            if (!isProgramListFocused)
            {
                ProgramListFocusGained();
                isProgramListFocused = true;
            }

            if(focusCenter)
            {
                scrollableView.IsInitializedFocusedItemAtCenter = true;
            }

            if (!HasFocus())
            {
                FocusManager.Instance.SetCurrentFocusView(this);
            }
        }

        /// <summary>
        /// Program focus is stored in the base scrollableView indexes and channel focus in
        /// tableScrollableView. Both getters return the stored indexes whether or not that list
        /// holds focus at the moment.
        /// </summary>
        public void GetProgramFocusedItemIndex(out int groupIndex, out int itemIndex)
        {
            groupIndex = scrollableView.FocusedGroupIndex;
            itemIndex = scrollableView.FocusedItemIndex;
        }

        public void GetChannelFocusedItemIndex(out int itemIndex)
        {
            itemIndex = tableScrollableView.FocusedChannelIndex;
        }

        /// <summary>
        /// Views added here go into the preset's AdditionalInfoArea, not into the scrolling grid.
        /// </summary>
        public void AttachToProgramArea(ComponentBase view)
        {
            timeTablePreset.AdditionalInfoArea.Add(view);
        }

        /// <summary>
        /// Restores the highlight to whichever list was flagged when focus was last lost, because
        /// OnFocusLost clears only the highlight and not the flags. For channel focus, the
        /// FocusMoveIn event carries the channel index as the group and ChannelItemIndex as the
        /// item. With neither list flagged, focus starts on channel 0 and the event reports -1, -1.
        /// </summary>
        public override void OnFocusGained()
        {
            int groupIndex = -1;
            int itemIndex = -1;

            if (IsProgramListFocused)
            {
                groupIndex = tableScrollableView.FocusedGroupIndex;
                itemIndex = tableScrollableView.FocusedItemIndex;
                UpdateProgramListFocus(groupIndex, itemIndex, true);
            }
            else if (IsChannelListFocused)
            {
                groupIndex = tableScrollableView.FocusedChannelIndex;
                itemIndex = tableScrollableView.ChannelItemIndex;
                UpdateChannelListFocus(groupIndex, true);
            }
            else
            {
                // SetChannelFocusTo returns without effect when there are no groups, so an empty
                // table ends with neither list flagged.
                SetChannelFocusTo(0);
            }

            FluxLogger.Info("[%d1] send ListEventType.FocusMoveIn event for %d2,%d3",
                ID, groupIndex, itemIndex);
            // The argument object comes from GetReusableInstance rather than being allocated for
            // each event.
            NList.ListEventArgs e = NList.ListEventArgs.GetReusableInstance();
            e.EventType = NList.ListEventType.FocusMoveIn;
            e.SetParam(groupIndex, itemIndex, -1, -1);
            listEventHandlers?.Invoke(this, e);
        }

        /// <summary>
        /// Kills the highlight of the flagged list but leaves isChannelListFocused and
        /// isProgramListFocused set, so OnFocusGained can restore the same list. The FocusMoveOut
        /// event reports -1, -1 when neither list was flagged.
        /// </summary>
        public override void OnFocusLost()
        {
            int groupIndex = -1;
            int itemIndex = -1;

            if (IsProgramListFocused)
            {
                ProgramInfoFocusLost();
                groupIndex = tableScrollableView.FocusedGroupIndex;
                itemIndex = tableScrollableView.FocusedItemIndex;
            }
            else if (IsChannelListFocused)
            {
                ChannelListFocusLost();
                groupIndex = tableScrollableView.FocusedChannelIndex;
                itemIndex = tableScrollableView.ChannelItemIndex;
            }

            FluxLogger.Info("[%d1] send ListEventType.FocusMoveOut event for %d2,%d3",
                ID, groupIndex, itemIndex);
            NList.ListEventArgs e = NList.ListEventArgs.GetReusableInstance();
            e.EventType = NList.ListEventType.FocusMoveOut;
            e.SetParam(groupIndex, itemIndex, -1, -1);
            listEventHandlers?.Invoke(this, e);
        }

        // TimeLine Item

        private void InsertTimeItems(int index, int insertedCount)
        {
            // Inserts insertedCount new time slots at index in timeItems, each with its own UID.
            // It then posts an INSERT for the time group that lists the UIDs in the same order. A
            // zero or negative count does nothing.
            if (insertedCount <= 0)
            {
                return;
            }

            int[] uids = new int[insertedCount];
            List<ScrollableBase.ListItem> items = new List<ScrollableBase.ListItem>();

            for (int i = 0; i < insertedCount; ++i)
            {
                ScrollableBase.ListItem item = new ScrollableBase.ListItem();

                uids[i] = item.UID;
                items.Add(item);
            }

            // timeItems changes before the event is posted, so TimeItemIndexFromUID can already
            // resolve the new UIDs when bind requests for them arrive.
            timeItems.InsertRange(index, items);

            RenderEvent e = new RenderEvent()
            {
                requestType = RenderEvent.EType.INSERT,
                indexGroup = tableScrollableView.TimeItemGroupIndex,
                indexItem = index,
                insert =
                {
                    count = insertedCount,
                    uid = uids
                }
            };

            scrollableView.PostRenderEvent(e);
        }

        /// <summary>
        /// Index of the current time slot, stored in the layout. The setter clamps the value up to
        /// TimeLineVisibleMinimumIndex and ignores unchanged values. On a change it notifies
        /// TimeLineCurrentIndexChangeEvent and grows timeItems so it reaches two pages past the
        /// current slot; this setter adds items but never removes them.
        /// </summary>
        public int TimeLineCurrentIndex
        {
            get
            {
                return tableScrollableView.TimeListCurrentIndex;
            }
            set
            {
                if (value < TimeLineVisibleMinimumIndex)
                {
                    value = TimeLineVisibleMinimumIndex;
                }

                if (value == tableScrollableView.TimeListCurrentIndex)
                {
                    return;
                }

                tableScrollableView.TimeListCurrentIndex = value;
                timeLineCurrentIndexChangeEventHandler?.Invoke(this, value);

                // Example: start 0, current 10 and pageTimeItemsCount 5 give toCount 20. With 15
                // time items present, 5 are appended; with 20 or more, none are.
                int toCount = TimeLineCurrentIndex - TimeLineStartIndex + tableScrollableView.pageTimeItemsCount * 2;
                InsertTimeItems(timeItems.Count, toCount - timeItems.Count);

                // leave it to update
                UpdateRendering(1500);
            }
        }

        /// <summary>
        /// The explicit accessors forward to the private timeLineCurrentIndexChangeEventHandler,
        /// which is also raised after a horizontal page move finishes.
        /// </summary>
        public event EventHandler<int> TimeLineCurrentIndexChangeEvent
        {
            add
            {
                timeLineCurrentIndexChangeEventHandler += value;
            }

            remove
            {
                timeLineCurrentIndexChangeEventHandler -= value;
            }
        }

        /// <summary>
        /// Absolute time slot shown by timeItems[0]; BindTimeItem passes index + TimeLineStartIndex
        /// to the bridge. Moving the start earlier prepends items so existing items keep their
        /// absolute slot. Moving it later adds and removes nothing.
        /// </summary>
        public int TimeLineStartIndex
        {
            get
            {
                return tableScrollableView.TimeListStartIndex;
            }
            set
            {
                if (value < tableScrollableView.TimeListStartIndex)
                {
                    // Example: setting the start from 10 to 7 prepends 3 items. The item that
                    // showed slot 10 at index 0 now sits at index 3 and still shows slot 10.
                    int insertedCount = tableScrollableView.TimeListStartIndex - value;
                    InsertTimeItems(0, insertedCount);
                }

                tableScrollableView.TimeListStartIndex = value;
                // leave it to update
                UpdateRendering(1500);
            }
        }

        /// <summary>
        /// Lowest slot the timeline may show. If the current slot is below the new minimum, the
        /// current index is raised to the minimum directly, without raising
        /// TimeLineCurrentIndexChangeEvent, and the view scrolls by the width of the skipped slots.
        /// </summary>
        public int TimeLineVisibleMinimumIndex
        {
            get
            {
                return tableScrollableView.TimeListVisibleMinimumIndex;
            }
            set
            {
                tableScrollableView.TimeListVisibleMinimumIndex = value;

                if (tableScrollableView.TimeListCurrentIndex < tableScrollableView.TimeListVisibleMinimumIndex)
                {
                    // dt is negative on this path. For example, slot size 30, current 3 and
                    // minimum 5 give dt = -60, which becomes dx = -60 in left-to-right layouts and
                    // +60 in right-to-left ones.
                    int dt = tableScrollableView.TimeItemSizeWidth * (tableScrollableView.TimeListCurrentIndex - tableScrollableView.TimeListVisibleMinimumIndex);
                    int dx = UIDirection == UIDirection.Rtl ? -dt : dt;

                    tableScrollableView.TimeListCurrentIndex = tableScrollableView.TimeListVisibleMinimumIndex;
                    tableScrollableView.ScrollInHorizontal(dx, false);
                }

                // leave it to update
                UpdateRendering(1500);
            }
        }

        // preset property

        public string DateText
        {
            // Text of the preset's date label. The getter returns null when the label is missing,
            // and the setter is then ignored.
            get
            {
                return timeTablePreset.DateText?.Text;
            }
            set
            {
                if (timeTablePreset.DateText != null)
                {
                    timeTablePreset.DateText.Text = value;
                }
            }
        }

        /// <summary>
        /// Buffer sizes are kept in units and converted to pixels for the layout only when
        /// UpdateLayout applies the matching orientation.
        /// </summary>
        public int LandscapeHorizontalBufferAreaUnitSize { get; set; }

        public int PortraitHorizontalBufferAreaUnitSize { get; set; }

        public int LandscapeVerticalBufferAreaUnitSize { get; set; }

        public int PortraitVerticalBufferAreaUnitSize { get; set; }

        /// <summary>
        /// The appearance properties from here on forward directly to preset views; their setters
        /// do nothing when the target view is missing.
        /// </summary>
        public string RootLayoutBackgroundImage
        {
            get
            {
                return timeTablePreset.RootLayout?.BackgroundImage;
            }
            set
            {
                if (timeTablePreset.RootLayout != null)
                {
                    timeTablePreset.RootLayout.BackgroundImage = value;
                }
            }
        }

        public string RootLayoutBackgroundColorChip
        {
            get
            {
                return timeTablePreset.RootLayout.ThemeBackgroundColorChip;
            }
            set
            {
                if (timeTablePreset.RootLayout != null)
                {
                    timeTablePreset.RootLayout.ThemeBackgroundColorChip = value;
                }
            }
        }

        public string DateTimeBackgroundImage
        {
            get
            {
                return timeTablePreset.DateText?.BackgroundImage;
            }
            set
            {
                if (timeTablePreset.DateText != null)
                {
                    timeTablePreset.DateText.BackgroundImage = value;
                }
            }
        }

        public string DateTimeBackgroundColorChip
        {
            get
            {
                // Reads and writes the color chip of the date label's PlaneColorInternal theme
                // entry.
                return timeTablePreset.DateText?.ThemeColor["PlaneColorInternal"].ColorChip;
            }
            set
            {
                if (timeTablePreset.DateText != null)
                {
                    timeTablePreset.DateText.ThemeColor["PlaneColorInternal"].ColorChip = value;
                }
            }
        }

        public string TimeLineBackgroundImage
        {
            get
            {
                return timeTablePreset.TimeList.BackgroundImage;
            }
            set
            {
                if (timeTablePreset.TimeList != null)
                {
                    timeTablePreset.TimeList.BackgroundImage = value;
                }
            }
        }

        public string TimeLineBackgroundColorChip
        {
            get
            {
                return timeTablePreset.TimeList.ThemeBackgroundColorChip;
            }
            set
            {
                if (timeTablePreset.TimeList != null)
                {
                    timeTablePreset.TimeList.ThemeBackgroundColorChip = value;
                }
            }
        }

        public string ChannelListBackgroundImage
        {
            get
            {
                return timeTablePreset.ChannelListArea.BackgroundImage;
            }
            set
            {
                if (timeTablePreset.ChannelListArea != null)
                {
                    timeTablePreset.ChannelListArea.BackgroundImage = value;
                }
            }
        }

        public string ChannelListBackgroundColorChip
        {
            get
            {
                return timeTablePreset.ChannelListArea.ThemeBackgroundColorChip;
            }
            set
            {
                if (timeTablePreset.ChannelListArea != null)
                {
                    timeTablePreset.ChannelListArea.ThemeBackgroundColorChip = value;
                }
            }
        }

        public string ProgramListBackgroundImage
        {
            get
            {
                return timeTablePreset.ProgramListArea.BackgroundImage;
            }
            set
            {
                if (timeTablePreset.ProgramListArea != null)
                {
                    timeTablePreset.ProgramListArea.BackgroundImage = value;
                }
            }
        }

        public string ProgramListBackgroundColorChip
        {
            get
            {
                return timeTablePreset.ProgramListArea.ThemeBackgroundColorChip;
            }
            set
            {
                if (timeTablePreset.ProgramListArea != null)
                {
                    timeTablePreset.ProgramListArea.ThemeBackgroundColorChip = value;
                }
            }
        }

        /// <summary>
        /// Applied to the width of the preset's InfoArea12 by the orientation setters.
        /// </summary>
        public int LandscapeMainInfoAreaUnitSizeWidth { get; set; }

        public int PortraitMainInfoAreaUnitSizeWidth { get; set; }

        /// <summary>
        /// Time slot width in units for both orientations; UpdateLayout copies it into the layout's
        /// TimeItemUnitSizeWidth on each call.
        /// </summary>
        public int LandscapeTimeItemUnitSizeWidth { get; set; } = 30;

        public int PortraitTimeItemUnitSizeWidth { get; set; } = 30;

        /// <summary>
        /// Page sizes in time slots. They set pageTimeItemsCount, which controls how many slots
        /// TimeLineCurrentIndex and InitializeItems reserve beyond the current one.
        /// </summary>
        public int LandscapePageTimeItemsCount { get; set; } = 5;

        public int PortraitPageTimeItemsCount { get; set; } = 2;

        /// <summary>
        /// These flags are kept by this class, not by the layout, and they stay set across
        /// OnFocusLost.
        /// </summary>
        public bool IsProgramListFocused
        {
            get
            {
                return isProgramListFocused;
            }
        }

        public bool IsChannelListFocused
        {
            get
            {
                return isChannelListFocused;
            }
        }

        /// <summary>
        /// The landscape and portrait program padding properties read and write the same live
        /// LayoutParam.Padding of ProgramListArea. Each get refreshes the shared programListPadding
        /// instance with values cast to ushort and returns it, so an Extents held from an earlier
        /// get shows the values of the latest get.
        /// </summary>
        public Extents LandscapeProgramListUnitPadding
        {
            get
            {
                if (timeTablePreset.ProgramListArea != null)
                {
                    programListPadding.Start = (ushort)timeTablePreset.ProgramListArea.LayoutParam.Padding.Left;
                    programListPadding.End = (ushort)timeTablePreset.ProgramListArea.LayoutParam.Padding.Right;
                    programListPadding.Top = (ushort)timeTablePreset.ProgramListArea.LayoutParam.Padding.Top;
                    programListPadding.Bottom = (ushort)timeTablePreset.ProgramListArea.LayoutParam.Padding.Bottom;
                }
                return programListPadding;
            }
            set
            {
                if (timeTablePreset.ProgramListArea != null)
                {
                    timeTablePreset.ProgramListArea.LayoutParam.Padding.Left = value.Start;
                    timeTablePreset.ProgramListArea.LayoutParam.Padding.Right = value.End;
                    timeTablePreset.ProgramListArea.LayoutParam.Padding.Top = value.Top;
                    timeTablePreset.ProgramListArea.LayoutParam.Padding.Bottom = value.Bottom;
                }
            }
        }

        public Extents PortraitProgramListUnitPadding
        {
            get
            {
                if (timeTablePreset.ProgramListArea != null)
                {
                    programListPadding.Start = (ushort)timeTablePreset.ProgramListArea.LayoutParam.Padding.Left;
                    programListPadding.End = (ushort)timeTablePreset.ProgramListArea.LayoutParam.Padding.Right;
                    programListPadding.Top = (ushort)timeTablePreset.ProgramListArea.LayoutParam.Padding.Top;
                    programListPadding.Bottom = (ushort)timeTablePreset.ProgramListArea.LayoutParam.Padding.Bottom;
                }
                return programListPadding;
            }
            set
            {
                if (timeTablePreset.ProgramListArea != null)
                {
                    timeTablePreset.ProgramListArea.LayoutParam.Padding.Left = value.Start;
                    timeTablePreset.ProgramListArea.LayoutParam.Padding.Right = value.End;
                    timeTablePreset.ProgramListArea.LayoutParam.Padding.Top = value.Top;
                    timeTablePreset.ProgramListArea.LayoutParam.Padding.Bottom = value.Bottom;
                }
            }
        }

        /// <summary>
        /// Uses the same shared scheme as the program list padding, applied to ChannelListArea and
        /// channelListPadding.
        /// </summary>
        public Extents LandscapeChannelListUnitPadding
        {
            get
            {
                if (timeTablePreset.ChannelListArea != null)
                {
                    channelListPadding.Start = (ushort)timeTablePreset.ChannelListArea.LayoutParam.Padding.Left;
                    channelListPadding.End = (ushort)timeTablePreset.ChannelListArea.LayoutParam.Padding.Right;
                    channelListPadding.Top = (ushort)timeTablePreset.ChannelListArea.LayoutParam.Padding.Top;
                    channelListPadding.Bottom = (ushort)timeTablePreset.ChannelListArea.LayoutParam.Padding.Bottom;
                }
                return channelListPadding;
            }
            set
            {
                if (timeTablePreset.ChannelListArea != null)
                {
                    timeTablePreset.ChannelListArea.LayoutParam.Padding.Left = value.Start;
                    timeTablePreset.ChannelListArea.LayoutParam.Padding.Right = value.End;
                    timeTablePreset.ChannelListArea.LayoutParam.Padding.Top = value.Top;
                    timeTablePreset.ChannelListArea.LayoutParam.Padding.Bottom = value.Bottom;
                }
            }
        }

        public Extents PortraitChannelListUnitPadding
        {
            get
            {
                if (timeTablePreset.ChannelListArea != null)
                {
                    channelListPadding.Start = (ushort)timeTablePreset.ChannelListArea.LayoutParam.Padding.Left;
                    channelListPadding.End = (ushort)timeTablePreset.ChannelListArea.LayoutParam.Padding.Right;
                    channelListPadding.Top = (ushort)timeTablePreset.ChannelListArea.LayoutParam.Padding.Top;
                    channelListPadding.Bottom = (ushort)timeTablePreset.ChannelListArea.LayoutParam.Padding.Bottom;
                }
                return channelListPadding;
            }
            set
            {
                if (timeTablePreset.ChannelListArea != null)
                {
                    timeTablePreset.ChannelListArea.LayoutParam.Padding.Left = value.Start;
                    timeTablePreset.ChannelListArea.LayoutParam.Padding.Right = value.End;
                    timeTablePreset.ChannelListArea.LayoutParam.Padding.Top = value.Top;
                    timeTablePreset.ChannelListArea.LayoutParam.Padding.Bottom = value.Bottom;
                }
            }
        }

        /// <summary>
        /// Each program view is parented to its group's layer, which GetGroupLayer creates or
        /// reuses on first use.
        /// </summary>
        protected override void AddItemView(int groupIndex, ComponentBase view)
        {
            GetGroupLayer(groupIndex)?.Add(view);
        }

        /// <summary>
        /// Routes layout bind requests for items outside the program grid. The channel column is
        /// recognized by itemIndex equal to ChannelItemIndex, which is checked first, and the
        /// timeline row by groupIndex equal to TimeItemGroupIndex. Any other pair is ignored.
        /// </summary>
        protected override void BindAdditionalItem(int uid, int groupIndex, int itemIndex, int width, int height)
        {
            if (itemIndex == tableScrollableView.ChannelItemIndex)
            {
                BindChannelItem(uid, width, height);
            }
            else if (groupIndex == tableScrollableView.TimeItemGroupIndex)
            {
                BindTimeItem(uid, width, height);
            }
        }

        /// <summary>
        /// Uses the same routing as BindAdditionalItem. needRemove affects only channel items; time
        /// items are always recycled.
        /// </summary>
        protected override void UnbindAdditionalItem(int uid, int groupIndex, int itemIndex, bool needRemove = false)
        {
            if (itemIndex == tableScrollableView.ChannelItemIndex)
            {
                UnbindChannelItem(uid, needRemove);
            }
            else if (groupIndex == tableScrollableView.TimeItemGroupIndex)
            {
                UnbindTimeItem(uid);
            }
        }

        /// <summary>
        /// Creates count channel items and empty layer slots at groupIndex so channels stay aligned
        /// with groups, then builds the program items of those groups. channelItems is updated
        /// first because InserMultigroupDatas reads channelItems[group].UID for every new group.
        /// </summary>
        protected override void InsertGroupItems(int groupIndex, int count, bool preLoadingComp = false, bool enableMotion = false)
        {
            List<ScrollableBase.ListItem> insertedChannelItems = new List<ScrollableBase.ListItem>();
            List<ComponentBase> insertedLayers = new List<ComponentBase>();
            List<uint> insertedChannelIDs = new List<uint>();

            for (int i = 0; i < count; i++)
            {
                insertedChannelItems.Insert(i, new ScrollableBase.ListItem());
                insertedLayers.Insert(i, null);
                insertedChannelIDs.Insert(i, 0);

                ScrollableBase.ListItem newItem = new ScrollableBase.ListItem();
            }

            channelItems.InsertRange(groupIndex, insertedChannelItems);
            groupLayers.InsertRange(groupIndex, insertedLayers);

            InserMultigroupDatas(groupIndex, count);

            UpdateGroupItemsCount();
        }

        /// <summary>
        /// Releases the channel of the removed group, together with its layer and layer info,
        /// before the base class removes the program items.
        /// </summary>
        protected override void RemoveGroupItems(int groupIndex)
        {
            // when remove group, need remove channel item
            int uid = ChannelUIDFromIndex(groupIndex);
            // needRemove true deletes the channelItems entry, the groupLayers slot and the
            // groupLayerInfos entry, so later groups shift down by one in all three lists.
            UnbindAdditionalItem(uid, groupIndex, tableScrollableView.ChannelItemIndex, true);

            base.RemoveGroupItems(groupIndex);
        }

        internal override ScrollableLayout CreateScrollableLayout()
        {
            // In time table, scrollabe area is different from list area
            return new TableScrollableLayout();
        }

        /// <summary>
        /// Builds all groups from the bridge, then rebuilds the timeline from scratch with the same
        /// two-page reserve as the TimeLineCurrentIndex setter.
        /// </summary>
        internal override void InitializeItems()
        {
            InsertGroupItems(0, ownBridge.GetGroupCount());

            // reserve timeline items
            timeItems.Clear();
            int toCount = TimeLineCurrentIndex - TimeLineStartIndex + tableScrollableView.pageTimeItemsCount * 2;
            InsertTimeItems(0, toCount);
        }

        /// <summary>
        /// After the base clear, every bound time and channel view loses focus and is unbound,
        /// which recycles or destroys it. Remaining group layers are then disposed and all lists
        /// are emptied. The current timeline index returns to 0 without raising the change event.
        /// </summary>
        internal override void ClearItems(bool recycleEnabled = false)
        {
            base.ClearItems(recycleEnabled);

            // clear timeLine Items
            for (int i = 0; i < timeItems.Count; i++)
            {
                ScrollableBase.ListItem item = timeItems.ElementAtOrDefault(i);
                if (item?.ItemView is Component component)
                {
                    if(component.Focused)
                    {
                        component.KillFocus();
                    }

                    int uid = TimeUIDFromIndex(i);
                    UnbindTimeItem(uid);
                }
            }

            for (int i = 0; i < channelItems.Count; i++)
            {
                ScrollableBase.ListItem item = channelItems.ElementAtOrDefault(i);
                if(item?.ItemView is Component component)
                {
                    if (component.Focused)
                    {
                        component.KillFocus();
                    }

                    int uid = ChannelUIDFromIndex(i);
                    UnbindChannelItem(uid);
                }
            }

            // layer use delete for reusing
            if (groupLayers != null)
            {
                // Layers already pushed to the recycler by UnbindChannelItem have null slots; only
                // layers still held here are unparented and disposed.
                for (int i = 0; i < groupLayers.Count; i++)
                {
                    if (groupLayers[i] != null)
                    {
                        groupLayers[i].Unparent();
                        groupLayers[i].Dispose();
                        groupLayers[i] = null;
                    }
                }
                groupLayers.Clear();
            }

            timeItems.Clear();
            channelItems.Clear();

            if (tableScrollableView != null)
            {
                tableScrollableView.groupLayerInfos.Clear();
                tableScrollableView.TimeListCurrentIndex = 0;
            }
        }

        /// <summary>
        /// For channel lookups, with isMainItems false, the group index selects the channel and
        /// itemIndex is ignored; an out-of-range index gives null.
        /// </summary>
        internal override ScrollableBase.ListItem GetItemByIndex(int groupIndex, int itemIndex, bool isMainItems = true)
        {
            return isMainItems ? GetItem(groupIndex, itemIndex) : channelItems.ElementAtOrDefault(groupIndex);
        }

        /// <summary>
        /// Inserts groups and shifts the stored focus index of the flagged list when the insertion
        /// is at or before it. Example: with channel focus at 4, inserting 2 groups at 3 moves
        /// focus to 6, while inserting at 5 leaves it at 4.
        /// </summary>
        internal override void NotifiedInsertGroup(int groupIndex, int count, bool preLoadingComp = false, bool enableMotion = false)
        {
            InsertGroupItems(groupIndex, count, preLoadingComp, enableMotion);

            if (groupIndex <= tableScrollableView.FocusedGroupIndex && IsProgramListFocused)
            {
                tableScrollableView.FocusedGroupIndex += count;
            }
            else if (groupIndex <= tableScrollableView.FocusedChannelIndex && IsChannelListFocused)
            {
                tableScrollableView.FocusedChannelIndex += count;
            }

            // render Event
            UpdateRendering(1000); //1000ms
        }

        /// <summary>
        /// Adjusts focus after count groups starting at groupIndex were removed. A range entirely
        /// before the focus shifts the index down. A range covering the focus moves program focus
        /// to item 0 of groupIndex, clamped to the last group, while channel focus keeps its index
        /// clamped to the last channel. A range after the focus changes nothing.
        /// </summary>
        internal override void UpdateFocusAfterRemoveGroup(int groupIndex, int count, int linearIndex)
        {
            if (IsProgramListFocused)
            {
                if (groupIndex + count <= scrollableView.FocusedGroupIndex) // not overlopped
                {
                    // Example: focus 5 with groups 2 and 3 removed (count 2); 2 + 2 <= 5, so focus
                    // becomes 3.
                    scrollableView.FocusedGroupIndex -= count;
                }
                else if ((groupIndex <= scrollableView.FocusedGroupIndex) && (groupIndex + count > scrollableView.FocusedGroupIndex)) // overlapped
                {
                    // If every group is gone, GetGroupCount returns 0 and the group index becomes
                    // -1.
                    if (groupIndex >= ownBridge.GetGroupCount())
                        groupIndex = ownBridge.GetGroupCount() - 1;
                    UpdateProgramListFocus(groupIndex, 0, IsProgramListFocused);
                }
            }
            else if (IsChannelListFocused)
            {
                if (groupIndex + count <= tableScrollableView.FocusedChannelIndex) // not overlopped
                {
                    tableScrollableView.FocusedChannelIndex -= count;
                }
                else if ((groupIndex <= tableScrollableView.FocusedChannelIndex) && (groupIndex + count > tableScrollableView.FocusedChannelIndex)) // overlapped
                {
                    // groupsize holds the old focused channel index, clamped to channelItems.Count
                    // - 1; an empty channel list gives -1.
                    int groupsize = tableScrollableView.FocusedChannelIndex;
                    if (groupsize >= channelItems.Count)
                    {
                        groupsize = channelItems.Count - 1;
                    }
                    UpdateChannelListFocus(groupsize, IsChannelListFocused);
                }
            }
        }

        internal override void UpdateFocusAfterReset()
        {
            // Channel focus returns to channel 0.
            if (IsChannelListFocused)
            {
                UpdateChannelListFocus(0);
            }
            else if (IsProgramListFocused)
            {
                // After a reset, program focus goes to the first item of group 0.
                UpdateProgramListFocus(0, 0);
            }
        }

        /// <summary>
        /// Arrows are shown only with a preset that enables them, a bridge with more than one item
        /// in total, a scroll view, and outside edit mode.
        /// </summary>
        internal override bool NeedMouseArrow()
        {
            if (listPresetBase == null || !listPresetBase.MouseArrowEnabled || ownBridge == null
                || ownBridge.GetTotalCount() <= 1 || scrollableView == null || scrollableView.IsEditMode)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The offsets come from mouseArrowVerticalOffset and mouseArrowHorizontalOffset in units,
        /// converted to pixels. Both stay 0 without a scroll view.
        /// </summary>
        internal override void GetMouseArrowItemOffset(out float offsetX, out float offsetY)
        {
            offsetX = 0.0f;
            offsetY = 0.0f;

            if (scrollableView == null)
            {
                return;
            }
            offsetY = UnitToPixel(mouseArrowVerticalOffset);
            offsetX = UnitToPixel(mouseArrowHorizontalOffset);
        }

        /// <summary>
        /// With no bridge or no groups, the caller's flags are left unchanged. Otherwise the next
        /// arrow is always enabled, and the previous arrow only when the current slot is past the
        /// visible minimum.
        /// </summary>
        internal override void ShouldEnableMouseArrow(ref bool shouldEnablePrevious, ref bool shouldEnableNext)
        {
            if (ownBridge == null || ownBridge.GetGroupCount() <= 0)
            {
                return;
            }

            if (TimeLineCurrentIndex > TimeLineVisibleMinimumIndex)
            {
                shouldEnablePrevious = true;
            }
            shouldEnableNext = true;
        }

        /// <summary>
        /// Posts a horizontal forward MOVE_PAGE request; the layout performs the scroll.
        /// </summary>
        internal override void MoveToNextPageInternal()
        {
            RenderEvent e = new RenderEvent()
            {
                requestType = RenderEvent.EType.MOVE_PAGE,
                movePage =
                {
                    isToNext = true,
                    isHorizontal = true
                }
            };
            scrollableView.PostRenderEvent(e);

            // leave it to update
            UpdateRendering(1500); //1500ms
        }

        /// <summary>
        /// Posts the same request backward.
        /// </summary>
        internal override void MoveToPreviousPageInternal()
        {
            RenderEvent e = new RenderEvent()
            {
                requestType = RenderEvent.EType.MOVE_PAGE,
                movePage =
                {
                    isToNext = false,
                    isHorizontal = true
                }
            };
            scrollableView.PostRenderEvent(e);

            // leave it to update
            UpdateRendering(1500); //1500ms
        }

        /// <summary>
        /// The time table does no collapsed-state checks.
        /// </summary>
        internal override bool NeedCheckCollapseState()
        {
            return false;
        }

        /// <summary>
        /// After a horizontal move, program focus jumps to the first visible item of the focused
        /// row, and listeners receive the current slot even if it did not change. After a vertical
        /// move, focus is placed on the first visible channel row.
        /// </summary>
        internal override void ProcessPageMoveFinished(bool isHorizontal)
        {
            if (isHorizontal)
            {
                if (IsProgramListFocused)
                {
                    tableScrollableView.GetFirstVisibleItem(tableScrollableView.FocusedGroupIndex, false, out int itemIndex);
                    UpdateProgramListFocus(tableScrollableView.FocusedGroupIndex, itemIndex);
                }
                // No need to check IsChannelListFocused here as scrolling will not happen as channel list is focused.

                timeLineCurrentIndexChangeEventHandler?.Invoke(this, TimeLineCurrentIndex);
            }
            else
            {
                // vertical
                UpdateFocusAfterPageMoveVertically();
            }
        }

        /// <summary>
        /// Drains the shared queue into two lists: bind and unbind requests become low priority,
        /// everything else high priority, and both keep arrival order. Events left over from
        /// earlier calls stay in the lists. It then removes pairs of bind and unbind requests in
        /// the low list that undo each other, so a component is not bound and then unbound right
        /// away.
        /// </summary>
        internal override void PrepareMainEventList(ref ConcurrentQueue<MainEvent> queue)
        {
            while(true)
            {
                if(!queue.TryDequeue(out MainEvent evt))
                {
                    break;
                }

                if (evt.type == MainEvent.EType.BIND_GROUP_COMPONENTS || evt.type == MainEvent.EType.BIND_COMPONENT || evt.type == MainEvent.EType.UNBIND_COMPONENT)
                {
                    lowPriorityEventList.Add(evt);
                }
                else
                {
                    highPriorityEventList.Add(evt);
                }
            }

            if (highPriorityEventList.Count == 0 && lowPriorityEventList.Count == 0)
            {
                FluxExLogger.Info("HighPriorityEventList and LowPriorityEventList are both empty");
                return;
            }

            // Walks backwards so that removing entries at i and at a later j never shifts the
            // entries below i that are still to be visited.
            for (int i = lowPriorityEventList.Count - 1; i >= 0; i--)
            {
                MainEvent curMainEvent = lowPriorityEventList[i];

                for (int j = i + 1; j < lowPriorityEventList.Count; j++)
                {
                    MainEvent otherMainEvent = lowPriorityEventList[j];

                    // A group bind and a single unbind are matched component by component in
                    // RemoveUnnecessaryMainEvents. A true result means the list changed, and the
                    // inner loop stops.
                    if (curMainEvent.type == MainEvent.EType.BIND_GROUP_COMPONENTS && otherMainEvent.type == MainEvent.EType.UNBIND_COMPONENT)
                    {
                        if (RemoveUnnecessaryMainEvents(i, j, curMainEvent, otherMainEvent))
                        {
                            break;
                        }
                    }
                    else if (curMainEvent.type == MainEvent.EType.UNBIND_COMPONENT && otherMainEvent.type == MainEvent.EType.BIND_GROUP_COMPONENTS)
                    {
                        if (RemoveUnnecessaryMainEvents(j, i, otherMainEvent, curMainEvent))
                        {
                            break;
                        }
                    }
                    else
                    {
                        // Single-component events cancel each other only when they share a uid.
                        if (otherMainEvent.uid != curMainEvent.uid)
                        {
                            continue;
                        }

                        // In both branches the pair is dropped only when the bind's inc is smaller
                        // than the unbind's. Example: BIND uid 7 inc 3 at i and UNBIND uid 7 inc 5
                        // at j are both removed, j first because it is the higher index.
                        if (curMainEvent.type == MainEvent.EType.BIND_COMPONENT && otherMainEvent.type == MainEvent.EType.UNBIND_COMPONENT)
                        {
                            if (curMainEvent.inc < otherMainEvent.inc)
                            {
                                lowPriorityEventList.RemoveAt(j);
                                lowPriorityEventList.RemoveAt(i);
                                break;
                            }
                        }
                        if (curMainEvent.type == MainEvent.EType.UNBIND_COMPONENT && otherMainEvent.type == MainEvent.EType.BIND_COMPONENT)
                        {
                            if (curMainEvent.inc > otherMainEvent.inc)
                            {
                                lowPriorityEventList.RemoveAt(j);
                                lowPriorityEventList.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the oldest high-priority event if there is one, otherwise the oldest
        /// low-priority event, or null when both lists are empty.
        /// </summary>
        internal override MainEvent GetMainEvent()
        {
            MainEvent evt = null;
            if (highPriorityEventList.Count > 0)
            {
                // Taking index 0 keeps first-in, first-out order within each list.
                evt = highPriorityEventList.FirstOrDefault();
                highPriorityEventList.RemoveAt(0);
            }
            else if (lowPriorityEventList.Count > 0)
            {
                evt = lowPriorityEventList.FirstOrDefault();
                lowPriorityEventList.RemoveAt(0);
            }

            return evt;
        }

        /// <summary>
        /// Only program focus counts here; channel focus reports false.
        /// </summary>
        internal override bool IsFocused
        {
            get
            {
                return IsProgramListFocused;
            }
        }

        // Private //
        private TableScrollableLayout tableScrollableView;
        /// <summary>
        /// Holds listPresetBase cast to the time table preset; null when another preset is used.
        /// </summary>
        private PNTimeTable01 timeTablePreset;

        /// <summary>
        /// One entry per group, null until GetGroupLayer creates or reuses a layer for it.
        /// </summary>
        private List<ComponentBase> groupLayers = new List<ComponentBase>();

        private bool isChannelListFocused = false;
        private bool isProgramListFocused = false;

        /// <summary>
        /// timeItems[i] stands for absolute time slot TimeLineStartIndex + i, and channelItems[g]
        /// is the channel of group g. Entries keep their UID while their views are bound and
        /// unbound.
        /// </summary>
        private List<ScrollableBase.ListItem> timeItems = new List<ScrollableBase.ListItem>();
        private List<ScrollableBase.ListItem> channelItems = new List<ScrollableBase.ListItem>();

        /// <summary>
        /// Shared return objects for the padding getters of both orientations.
        /// </summary>
        private Extents programListPadding = new Extents();
        private Extents channelListPadding = new Extents();

        /// <summary>
        /// PrepareMainEventList fills these lists and GetMainEvent consumes them.
        /// </summary>
        private List<MainEvent> highPriorityEventList = new List<MainEvent>();
        private List<MainEvent> lowPriorityEventList = new List<MainEvent>();

        private event EventHandler<int> timeLineCurrentIndexChangeEventHandler;

        /// <summary>
        /// Linear search by UID; returns -1 when no item matches.
        /// </summary>
        private int ChannelIndexFromUID(int uid)
        {
            return channelItems.FindIndex(0, item => item.UID == uid);
        }

        private int TimeItemIndexFromUID(int uid)
        {
            return timeItems.FindIndex(0, item => item.UID == uid);
        }

        /// <summary>
        /// Returns -1 for an index outside the list.
        /// </summary>
        private int ChannelUIDFromIndex(int index)
        {
            return channelItems.ElementAtOrDefault(index)?.UID ?? -1;
        }

        private int TimeUIDFromIndex(int index)
        {
            return timeItems.ElementAtOrDefault(index)?.UID ?? -1;
        }

        /// <summary>
        /// Binds the channel view for uid. It reuses the item's view, or pops a Channel view from
        /// the recycler, or asks the bridge to create one. The view is made visible, sized, added
        /// to the channel layer and filled by the bridge with its group index. If the group has
        /// items in binding, its layer is fetched or created and added to ItemLayer. The layout is
        /// then told which component ID backs the uid, and the highlight is restored if this is the
        /// focused channel.
        /// </summary>
        private void BindChannelItem(int uid, int width, int height)
        {
            FluxLogger.Info("[%d1] --- Bind Channel: [%d2]", ID, uid);

            int index = ChannelIndexFromUID(uid);
            // An unknown uid gives index -1, for which ElementAtOrDefault returns null, so the
            // method returns.
            ScrollableBase.ListItem item = channelItems.ElementAtOrDefault(index);
            NTimeTableBridge bridgeImpl = ownBridge as NTimeTableBridge;
            if (item == null || bridgeImpl == null)
            {
                return;
            }

            ComponentBase view = item.ItemView;
            if (view == null)
            {
                if (!localRecycler.LocalPop("Channel", ref view))
                {
                    view = bridgeImpl.OnCreateChannelItem();
                }

                item.ItemView = view;

                if (item.ItemView == null)
                {
                    return;
                }
            }

            // Views are hidden with opacity 0 when unbound and recycled, so visibility is restored
            // on every bind.
            item.ItemView.Opacity = 1.0f;
            ComponentBase childView = item.ItemView;
            childView.Name = "Channel" + index.ToString();
            childView.SizeWidth = width;
            childView.SizeHeight = height;

            timeTablePreset.ChannelListLayer.Add(childView);

            bridgeImpl.OnBindChannelItem(childView as Component, index);

            GroupLayer layer = null;

            // IsItemsInBinding is a counter kept in groupLayerInfos; RemoveUnnecessaryMainEvents
            // lowers it when it drops a whole group bind.
            if (index < tableScrollableView.groupLayerInfos.Count && tableScrollableView.groupLayerInfos[index].IsItemsInBinding > 0)
            {
                layer = GetGroupLayer(index) as GroupLayer;
            }

            if (layer != null)
            {
                ItemLayer.Add(layer);
            }

            RenderEvent e = new RenderEvent()
            {
                requestType = RenderEvent.EType.COMPLETE_BIND_ADDITIONAL_ITEM,
                uid = uid
            };
            e.indexGroup = index;
            e.indexItem = tableScrollableView.ChannelItemIndex;
            e.connectComponent.componentId = childView.ID;

            scrollableView.PostRenderEvent(e);

            // Recycled channel views come back with Focused cleared, so the focused channel needs
            // its highlight set again.
            if (index == tableScrollableView.FocusedChannelIndex && isChannelListFocused)
            {
                SetItemFocus(index, tableScrollableView.ChannelItemIndex, false);
            }
        }

        /// <summary>
        /// Releases a group's layer. With needRemove, the layer is destroyed and both its
        /// groupLayers slot and groupLayerInfos entry are removed, which shifts later groups.
        /// Otherwise the layer is hidden and recycled, or destroyed if the recycler refuses it, its
        /// slot is set to null, and the info's LayerID and LoadingViewID are reset to 0 while the
        /// entry is kept.
        /// </summary>
        private void ClearGroupLayer(int groupIndex, bool needRemove = false)
        {
            if (groupLayers != null && groupLayers.ElementAtOrDefault(groupIndex) is ComponentBase layer)
            {
                if (needRemove)
                {
                    DestroyUtility.DestroyView<ComponentBase>(ref layer);
                    groupLayers.RemoveAt(groupIndex);
                }
                else
                {
                    layer.Opacity = 0.0f;

                    if (!localRecycler.LocalPush("GroupLayer", layer))
                    {
                        DestroyUtility.DestroyView<ComponentBase>(ref layer);
                    }

                    groupLayers[groupIndex] = null;
                }
            }

            if (groupIndex < tableScrollableView.groupLayerInfos.Count)
            {
                if (needRemove)
                {
                    tableScrollableView.groupLayerInfos.RemoveAt(groupIndex);
                }
                else
                {
                    GroupLayerInfo groupLayerInfo = tableScrollableView.groupLayerInfos[groupIndex];
                    groupLayerInfo.LayerID = 0;
                    groupLayerInfo.LoadingViewID = 0;
                    tableScrollableView.groupLayerInfos[groupIndex] = groupLayerInfo;
                }
            }
        }

        /// <summary>
        /// Releases a channel view and its group's layer, clearing the layer before the bridge
        /// unbinds the view. needRemove destroys the view and deletes the channelItems entry.
        /// Otherwise the view is hidden, unfocused and recycled, or destroyed if the recycler
        /// refuses it, and the item is kept for a later bind.
        /// </summary>
        private void UnbindChannelItem(int uid, bool needRemove = false)
        {
            int index = ChannelIndexFromUID(uid);

            FluxLogger.Info("[%d1] Unbind Channel Item: [%d2], need remove: %d3 ", ID, index, needRemove ? 1 : 0);

            ScrollableBase.ListItem item = channelItems.ElementAtOrDefault(index);
            NTimeTableBridge bridgeImpl = ownBridge as NTimeTableBridge;
            if (item == null || bridgeImpl == null)
            {
                return;
            }

            ClearGroupLayer(index, needRemove);

            bridgeImpl.OnUnbindChannelItem(item.ItemView);

            // Removing the entry shifts later channels down, in step with ClearGroupLayer's
            // removals at the same index.
            if (needRemove)
            {
                DestroyUtility.DestroyView<ComponentBase>(ref item.ItemView);
                channelItems.RemoveAt(index);
            }
            else if (item.ItemView != null)
            {
                item.ItemView.Opacity = 0.0f;

                if (item.ItemView is Component component)
                {
                    component.Focused = false;
                }

                if (!localRecycler.LocalPush("Channel", item.ItemView))
                {
                    DestroyUtility.DestroyView<ComponentBase>(ref item.ItemView);
                }

                item.ItemView = null;
            }
        }

        /// <summary>
        /// Binds the time slot view for uid, reusing a recycled Time view or else creating a
        /// single-line TextBox with the C_TextBoxSingleLine_01 preset. The bridge gets the absolute
        /// slot index + TimeLineStartIndex; for example, start 10 and index 3 bind slot 13. The
        /// layout then receives the component ID for the uid.
        /// </summary>
        private void BindTimeItem(int uid, int width, int height)
        {
            FluxLogger.Info("[%d1] --- Bind Time [%d2]", ID, uid);

            int index = TimeItemIndexFromUID(uid);
            if(index == -1)
            {
                return;
            }

            NTimeTableBridge bridgeImpl = ownBridge as NTimeTableBridge;
            if (bridgeImpl == null)
            {
                return;
            }

            for (int i = timeItems.Count; i < index + 1; i++)
            {
                timeItems.Insert(i, new ScrollableBase.ListItem());
            }

            ScrollableBase.ListItem item = timeItems.ElementAtOrDefault(index);
            if (item == null)
            {
                item = new ScrollableBase.ListItem();
                timeItems.Insert(index, item);
            }

            var itemView = item.ItemView;
            if (itemView == null)
            {
                if (!localRecycler.LocalPop("Time", ref itemView))
                {
                    itemView = new TextBox("C_TextBoxSingleLine_01");
                }

                item.ItemView = itemView;

                if (item.ItemView == null)
                {
                    return;
                }
            }

            itemView.Opacity = 1.0f;
            itemView.Name = "Time" + index.ToString();
            itemView.SizeWidth = width;
            itemView.SizeHeight = height;

            timeTablePreset.TimeListLayer.Add(itemView);

            bridgeImpl.OnBindTimeItem(itemView as Component, index + TimeLineStartIndex);

            RenderEvent e = new RenderEvent()
            {
                requestType = RenderEvent.EType.COMPLETE_BIND_ADDITIONAL_ITEM,
                uid = uid
            };
            e.indexGroup = tableScrollableView.TimeItemGroupIndex;
            e.indexItem = index;
            e.connectComponent.componentId = itemView.ID;

            scrollableView.PostRenderEvent(e);
        }

        /// <summary>
        /// Hides the time view, lets the bridge unbind it, and recycles or destroys it. The
        /// ListItem and its UID stay in timeItems, so the slot can be bound again.
        /// </summary>
        private void UnbindTimeItem(int uid)
        {
            FluxLogger.Info("[%d1] --- Unbind Time: [%d2]", ID, uid);

            int index = TimeItemIndexFromUID(uid);
            if (index == -1)
            {
                FluxLogger.Info("Cann't find the timeItem");
                return;
            }

            ScrollableBase.ListItem item = timeItems.ElementAtOrDefault(index);
            NTimeTableBridge bridgeImpl = ownBridge as NTimeTableBridge;
            if (item == null || item.ItemView == null || bridgeImpl == null)
            {
                return;
            }

            item.ItemView.Opacity = 0.0f;

            bridgeImpl.OnUnbindTimeItem(item.ItemView);

            if (!localRecycler.LocalPush("Time", item.ItemView))
            {
                DestroyUtility.DestroyView<ComponentBase>(ref item.ItemView);
            }

            item.ItemView = null;
        }

        /// <summary>
        /// Stores focusIndex as the focused channel first, then adjusts highlights. A changed index
        /// while the channel list is flagged moves the highlight from the old channel to the new
        /// one; otherwise focusMoveIn sets it and focusMoveOut kills it on focusIndex. An unchanged
        /// index with neither flag only schedules rendering.
        /// </summary>
        private void UpdateChannelListFocus(int focusIndex, bool focusMoveIn = false, bool focusMoveOut = false)
        {
            int currentFocusChannelItemIndex = tableScrollableView.FocusedChannelIndex;
            tableScrollableView.FocusedChannelIndex = focusIndex;

            if (currentFocusChannelItemIndex != focusIndex && IsChannelListFocused)
            {
                KillItemFocus(currentFocusChannelItemIndex, tableScrollableView.ChannelItemIndex, false);
                SetItemFocus(focusIndex, tableScrollableView.ChannelItemIndex, false);
            }
            else if (focusMoveIn)
            {
                SetItemFocus(focusIndex, tableScrollableView.ChannelItemIndex, false);
            }
            else if (focusMoveOut)
            {
                KillItemFocus(focusIndex, tableScrollableView.ChannelItemIndex, false);
            }

            UpdateRendering(1500); //1500ms
        }

        /// <summary>
        /// Program-grid counterpart of UpdateChannelListFocus, using the base scrollableView's
        /// group and item indexes. When IsProgramListFocused is false and neither move flag is
        /// passed, it only records the new cell.
        /// </summary>
        private void UpdateProgramListFocus(int focusGroupIndex, int focusItemIndex, bool focusMovedIn = false, bool focusMovedOut = false)
        {
            FluxExLogger.Info("[%d1][%s1] from {%d2},{%d3} to: {%d4},{%d5} focusMovedIn:%f1, focusMovedOut:%f2, IsFocused:%f3",
                ID, Name, scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, focusGroupIndex,
                focusItemIndex, Convert.ToInt32(focusMovedIn), Convert.ToInt32(focusMovedOut), Convert.ToInt32(IsFocused));

            int currentFocusedGroupIndex = scrollableView.FocusedGroupIndex;
            int currentFocusedItemIndex = scrollableView.FocusedItemIndex;

            scrollableView.FocusedGroupIndex = focusGroupIndex;
            scrollableView.FocusedItemIndex = focusItemIndex;

            if ((focusItemIndex != currentFocusedItemIndex || focusGroupIndex != currentFocusedGroupIndex) && IsProgramListFocused)
            {
                KillItemFocus(currentFocusedGroupIndex, currentFocusedItemIndex, true);
                SetItemFocus(focusGroupIndex, focusItemIndex, true);
            }
            else if (focusMovedIn)
            {
                SetItemFocus(focusGroupIndex, focusItemIndex, true);
            }
            else if (focusMovedOut)
            {
                KillItemFocus(currentFocusedGroupIndex, currentFocusedItemIndex, true);
            }

            UpdateRendering(1500); //1500ms
        }

        /// <summary>
        /// Clears the layout's isChannelFocused flag before killing the highlight; the component's
        /// own isChannelListFocused is left for the caller to manage.
        /// </summary>
        private void ChannelListFocusLost()
        {
            tableScrollableView.isChannelFocused = false;
            UpdateChannelListFocus(tableScrollableView.FocusedChannelIndex, false, true);
        }

        private void ChannelListFocusGained()
        {
            tableScrollableView.isChannelFocused = true;
            UpdateChannelListFocus(tableScrollableView.FocusedChannelIndex, true);
        }

        /// <summary>
        /// Does the same for the program grid, using the layout's isFocused flag.
        /// </summary>
        private void ProgramInfoFocusLost()
        {
            tableScrollableView.isFocused = false;
            UpdateProgramListFocus(tableScrollableView.FocusedGroupIndex, tableScrollableView.FocusedItemIndex, false, true);
        }

        private void ProgramListFocusGained()
        {
            tableScrollableView.isFocused = true;
            UpdateProgramListFocus(tableScrollableView.FocusedGroupIndex, tableScrollableView.FocusedItemIndex, true);
        }

        /// <summary>
        /// Posts a vertical MOVE_PAGE request, forward or backward through the channel rows.
        /// </summary>
        private void MovePageVertically(bool toNext)
        {
            RenderEvent e = new RenderEvent()
            {
                requestType = RenderEvent.EType.MOVE_PAGE,
                movePage =
                {
                    isToNext = toNext,
                    isHorizontal = false
                }
            };
            scrollableView.PostRenderEvent(e);

            // leave it to update
            UpdateRendering(1500); //1500ms
        }

        /// <summary>
        /// Puts focus on the first visible channel row after a vertical page move. If the channel
        /// list is flagged, the channel itself is focused; otherwise the first visible program item
        /// of that row is focused, which also flags program focus.
        /// </summary>
        private void UpdateFocusAfterPageMoveVertically()
        {
            tableScrollableView.GetFirstVisibleChannelItem(out int groupIndex);

            // update focus - when focus in channel list need to focus update
            if (isChannelListFocused)
            {
                SetChannelFocusTo(groupIndex);
            }
            else
            {
                tableScrollableView.GetFirstVisibleItem(groupIndex, false, out int focusItem);
                SetProgramFocusTo(groupIndex, focusItem);
            }
        }

        /// <summary>
        /// Creates the program items of groupCount groups starting at startGroupIndex and sends
        /// them to the layout in one INSERT_MULTI_GROUP event. For each item it records the UID,
        /// size, unbindable state and collapsed state. For each group it also records the channel
        /// UID, so each row is sent with its channel's UID. Zero groups or a negative start do
        /// nothing.
        /// </summary>
        private void InserMultigroupDatas(int startGroupIndex, int groupCount, bool enableMotion = false)
        {
            if (groupCount == 0 || startGroupIndex < 0)
            {
                return;
            }

            int linearIndex;
            // linearIndex is the position of item 0 of startGroupIndex in itemList. If the
            // conversion fails, an error is logged and nothing is inserted.
            if (!ConvertLinearIndex(startGroupIndex, 0, out linearIndex))
            {
                FluxExLogger.Error("Exception !! Index invalid groupIndex:[%d1]", startGroupIndex);
                return;
            }

            // for Image Binding
            int[] itemCount = new int[groupCount];
            int[][] uidList = new int[groupCount][];
            int[][] widthList = new int[groupCount][];
            int[][] heightList = new int[groupCount][];
            bool[][] unbindableList = new bool[groupCount][];
            bool[][] isCollapsdedList = new bool[groupCount][];
            int[] channelUIDList = new int[groupCount];

            RenderEvent e = new RenderEvent()
            {
                requestType = RenderEvent.EType.INSERT_MULTI_GROUP,
                indexGroup = startGroupIndex,
                enableMotion = enableMotion
            };

            for (int i = 0; i < groupCount; i++)
            {
                int tempGroupIndex = startGroupIndex + i;

                int itemCountTemp = ownBridge.GetItemCount(tempGroupIndex);
                itemCount[i] = itemCountTemp;
                channelUIDList[i] = channelItems[tempGroupIndex].UID;
                uidList[i] = new int[itemCountTemp];
                widthList[i] = new int[itemCountTemp];
                heightList[i] = new int[itemCountTemp];
                unbindableList[i] = new bool[itemCountTemp];
                isCollapsdedList[i] = new bool[itemCountTemp];

                for (int j = 0; j < itemCountTemp; j++)
                {
                    ScrollableBase.ListItem item = new ScrollableBase.ListItem();
                    // linearIndex advances by each group's item count. Example: linearIndex 7 and
                    // a group of 3 items places them at 7, 8 and 9, and the next group starts at
                    // 10.
                    itemList.Insert(linearIndex + j, item);

                    uidList[i][j] = item.UID;
                    // Set ItemFlags
                    item.itemFlags = ownBridge.GetItemFlagsAt(tempGroupIndex, j);

                    // PreLoad
                    bool isPreloadItem = ((item.itemFlags & NListBridge.ItemFlags.PreloadItemView) != NListBridge.ItemFlags.None);
                    if (isPreloadItem)
                    {
                        PreBindComponent(item, tempGroupIndex, j);
                    }

                    // A prebound view reports its actual unit size; otherwise the bridge's
                    // expected size is used. A missing size is sent as 0 by 0.
                    var unitSize = item.PreBinded ? item.ItemView?.UnitSize : ownBridge.ExpectedItemUnitSize(tempGroupIndex, j);
                    if (unitSize != null)
                    {
                        widthList[i][j] = unitSize.Width;
                        heightList[i][j] = unitSize.Height;
                    }
                    else
                    {
                        widthList[i][j] = 0;
                        heightList[i][j] = 0;
                    }

                    // Set Unbindable State
                    if (!ownBridge.IsItemUnbindable(tempGroupIndex, j))
                    {
                        // The Unbindable flag bit is added when the bridge reports the item as not
                        // unbindable, so the array entry below is true only when that bit is
                        // absent.
                        item.itemFlags |= NListBridge.ItemFlags.Unbindable;
                    }

                    unbindableList[i][j] = (item.itemFlags & NListBridge.ItemFlags.Unbindable) == NListBridge.ItemFlags.None;

                    isCollapsdedList[i][j] = (item.itemFlags & NListBridge.ItemFlags.Collapsed) != NListBridge.ItemFlags.None;
                }
                linearIndex += itemCountTemp;
            }

            e.insertMultiGroup.count = groupCount;
            e.insertMultiGroup.itemCount = itemCount;
            e.insertMultiGroup.uid = uidList;
            e.insertMultiGroup.channelUID = channelUIDList;
            e.insertMultiGroup.width = widthList;
            e.insertMultiGroup.height = heightList;
            e.insertMultiGroup.unbindable = unbindableList;
            e.insertMultiGroup.isCollapsed = isCollapsdedList;
            scrollableView.PostRenderEvent(e);

            // leave it to update
            UpdateRendering(1000); //1000ms
        }

        /// <summary>
        /// Copies the landscape values into the layout, converting buffer sizes from units to
        /// pixels, and reapplies the landscape info area width and padding.
        /// </summary>
        private void SetLandscapeModeProperty()
        {
            tableScrollableView.TimeItemUnitSizeWidth = LandscapeTimeItemUnitSizeWidth;
            tableScrollableView.HorizontalBufferSize = UnitToPixel(LandscapeHorizontalBufferAreaUnitSize);
            tableScrollableView.VerticalBufferSize = UnitToPixel(LandscapeVerticalBufferAreaUnitSize);
            tableScrollableView.pageTimeItemsCount = LandscapePageTimeItemsCount;

            if (timeTablePreset.InfoArea12 != null)
            {
                timeTablePreset.InfoArea12.UnitSizeWidth = LandscapeMainInfoAreaUnitSizeWidth;
            }

            if (timeTablePreset.ProgramListArea != null)
            {
                timeTablePreset.ProgramListArea.LayoutParam.Padding.Left = LandscapeProgramListUnitPadding.Start;
                timeTablePreset.ProgramListArea.LayoutParam.Padding.Right = LandscapeProgramListUnitPadding.End;
                timeTablePreset.ProgramListArea.LayoutParam.Padding.Top = LandscapeProgramListUnitPadding.Top;
                timeTablePreset.ProgramListArea.LayoutParam.Padding.Bottom = LandscapeProgramListUnitPadding.Bottom;
            }

            if (timeTablePreset.ChannelListArea != null)
            {
                timeTablePreset.ChannelListArea.LayoutParam.Padding.Left = LandscapeChannelListUnitPadding.Start;
                timeTablePreset.ChannelListArea.LayoutParam.Padding.Right = LandscapeChannelListUnitPadding.End;
                timeTablePreset.ChannelListArea.LayoutParam.Padding.Top = LandscapeChannelListUnitPadding.Top;
                timeTablePreset.ChannelListArea.LayoutParam.Padding.Bottom = LandscapeChannelListUnitPadding.Bottom;
            }
        }

        /// <summary>
        /// Portrait counterpart of SetLandscapeModeProperty, using the Portrait-prefixed
        /// properties.
        /// </summary>
        private void SetPortraitModeProperty()
        {
            tableScrollableView.TimeItemUnitSizeWidth = PortraitTimeItemUnitSizeWidth;
            tableScrollableView.HorizontalBufferSize = UnitToPixel(PortraitHorizontalBufferAreaUnitSize);
            tableScrollableView.VerticalBufferSize = UnitToPixel(PortraitVerticalBufferAreaUnitSize);
            tableScrollableView.pageTimeItemsCount = PortraitPageTimeItemsCount;

            if (timeTablePreset.InfoArea12 != null)
            {
                timeTablePreset.InfoArea12.UnitSizeWidth = PortraitMainInfoAreaUnitSizeWidth;
            }

            if (timeTablePreset.ProgramListArea != null)
            {
                timeTablePreset.ProgramListArea.LayoutParam.Padding.Left = PortraitProgramListUnitPadding.Start;
                timeTablePreset.ProgramListArea.LayoutParam.Padding.Right = PortraitProgramListUnitPadding.End;
                timeTablePreset.ProgramListArea.LayoutParam.Padding.Top = PortraitProgramListUnitPadding.Top;
                timeTablePreset.ProgramListArea.LayoutParam.Padding.Bottom = PortraitProgramListUnitPadding.Bottom;
            }

            if (timeTablePreset.ChannelListArea != null)
            {
                timeTablePreset.ChannelListArea.LayoutParam.Padding.Left = PortraitChannelListUnitPadding.Start;
                timeTablePreset.ChannelListArea.LayoutParam.Padding.Right = PortraitChannelListUnitPadding.End;
                timeTablePreset.ChannelListArea.LayoutParam.Padding.Top = PortraitChannelListUnitPadding.Top;
                timeTablePreset.ChannelListArea.LayoutParam.Padding.Bottom = PortraitChannelListUnitPadding.Bottom;
            }
        }

        /// <summary>
        /// Returns a group's layer, creating or reusing one on first use, after padding groupLayers
        /// with null slots up to groupIndex. A new layer's ID and its loading view's ID are
        /// recorded in groupLayerInfos, the layout is flagged to refresh its group layers, and the
        /// layer is added to ItemLayer. Returns null for a negative index or for a group without a
        /// groupLayerInfos entry.
        /// </summary>
        private ComponentBase GetGroupLayer(int groupIndex)
        {
            if (groupLayers == null || tableScrollableView.groupLayerInfos == null)
            {
                return null;
            }

            if (groupIndex >= groupLayers.Count)
            {
                for (int i = groupLayers.Count; i <= groupIndex; i++)
                {
                    groupLayers.Insert(i, null);
                }
            }

            ComponentBase layer = groupLayers.ElementAtOrDefault(groupIndex);

            if (layer == null)
            {
                // Reuse GroupLayer// can reuse all views and setting the opacity 1
                if (!localRecycler.LocalPop("GroupLayer", ref layer))
                {
                    layer = new GroupLayer
                    {
                        Name = "GroupLayer" + groupIndex.ToString(),
                    };
                }

                // Unlike groupLayers, groupLayerInfos is not padded here, so a group whose info
                // entry does not exist yet gets no layer.
                if (groupIndex < 0 || groupIndex >= groupLayers.Count || groupIndex >= tableScrollableView.groupLayerInfos.Count || layer == null)
                {
                    return null;
                }

                groupLayers[groupIndex] = layer;

                GroupLayerInfo groupLayerInfo = tableScrollableView.groupLayerInfos[groupIndex];
                groupLayerInfo.LayerID = layer.ID;
                // A layer without a loading view records LoadingViewID 0.
                groupLayerInfo.LoadingViewID = (layer as GroupLayer)?.LoadingView?.ID ?? 0;
                tableScrollableView.groupLayerInfos[groupIndex] = groupLayerInfo;
                tableScrollableView.needUpdateGroupLayers = true;
                ItemLayer.Add(layer);
            }

            // Set on every call because recycled layers are hidden with opacity 0.
            layer.Opacity = 1.0f;
            return layer;
        }

        /// <summary>
        /// Cancels one component of a group bind against a single unbind. The component whose uids
        /// equals the unbind's uid is dropped together with the unbind event, but only when the
        /// bind's inc is smaller than the unbind's. If the group bind then has no components left,
        /// it is removed too and the group's IsItemsInBinding goes down by one. The group index is
        /// read before any removal because the component list may become empty.
        /// </summary>
        private bool RemoveUnnecessaryMainEvents(int bindEventIndex, int unbindEventIndex, MainEvent bind, MainEvent unbind)
        {
            if(bind.bindGroupComponents.Count == 0)
            {
                return false;
            }

            // check is Time or Channel
            int groupIndex = bind.bindGroupComponents[0].groupIndex;

            // FindIndex returns -1 when no component matches; the method then returns false
            // without changing the lists.
            int unbindEventIndexTemp = bind.bindGroupComponents.FindIndex(0, o => o.uids == unbind.uid);

            if (unbindEventIndexTemp != -1 && bind.inc < unbind.inc)
            {
                bind.bindGroupComponents.RemoveAt(unbindEventIndexTemp);
                lowPriorityEventList.RemoveAt(unbindEventIndex);

                if (bind.bindGroupComponents.Count == 0)
                {
                    lowPriorityEventList.RemoveAt(bindEventIndex);

                    // decrease IsItemsInBinding
                    if (groupIndex >= 0 && groupIndex < tableScrollableView.groupLayerInfos.Count)
                    {
                        GroupLayerInfo groupLayerInfo = tableScrollableView.groupLayerInfos[groupIndex];
                        groupLayerInfo.IsItemsInBinding--;
                        tableScrollableView.groupLayerInfos[groupIndex] = groupLayerInfo;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Container for one group's program views. It holds a semi-transparent black LoadingView,
        /// and GetGroupLayer records that view's ID in groupLayerInfos.
        /// </summary>
        private class GroupLayer : ComponentBase
        {
            public GroupLayer()
            {
                LoadingView = new FluxView()
                {
                    Name = "LoadingView",
                    BackgroundColor = new Tizen.NUI.Color(0f, 0f, 0f, 0.3f),
                };
                Add(LoadingView);
            }

            internal FluxView LoadingView;

            /// <summary>
            /// On explicit disposal, the loading view is destroyed before the base disposal runs.
            /// </summary>
            protected override void Dispose(DisposeTypes type)
            {
                if (type == DisposeTypes.Explicit)
                {
                    DestroyUtility.DestroyView<FluxView>(ref LoadingView);
                }
                base.Dispose(type);
            }
        }
    }
}
