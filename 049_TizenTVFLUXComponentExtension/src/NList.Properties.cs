/*
 * Maintains an NList's optional list title, feeds focus geometry to the graphic zoom system, and
 * exposes the list's configurable properties. The list title is a component supplied by ownBridge.
 * It is placed above the list's top padding and announced to scrollableView through a
 * CONFIG_LISTTITLE render event, and a second such event with zeroed size is sent when the title
 * is removed. Every graphic zoom geometry update goes through a single shared Timer, so a focus
 * change reports the focused item's geometry on the next tick rather than during the focus call.
 * Most public properties store their value in a bindable property when FluxApplication.IsUsingXaml
 * is true, and otherwise in a private backing member. Some of those private setters also create or
 * remove the list title, or push data sources and templates to an NBindableBridge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <include file="NList.Doc.xml" path='Documents/Class[@name="NList"]/DisplayList/*' />
    /// <include file="NList.Doc.xml" path='Documents/Class[@name="NList"]/Description/*' />
    /// \ingroup tizen-flux-component-extension
    public partial class NList : Component, IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// Creates the list title once. It returns early when the title is disabled or when the
        /// bridge returns no component, and throws if a title already exists, so callers must
        /// destroy the old title first. The component is stored, named, positioned in view units,
        /// added to viewArea, and then reported to scrollableView with its size converted to
        /// pixels.
        /// </summary>
        private void CreateListTitle()
        {
            if (enableListTitle == false)
            {
                return;
            }
            // privateEnableListTitle checks listTitleComponent before calling here, so this
            // exception can only come from a caller that skips that check.
            if (listTitleComponent != null)
            {
                throw new InvalidOperationException("Invalid creation request of ListTitle. listTitleComponent was not null");
            }

            Component create = ownBridge.OnCreateListTitleView();
            if (create == null)
            {
                return;
            }
            // The field is set before the component is added, so DestroyListTitle can find and
            // remove it later.
            listTitleComponent = create;

            // A default name is given only when the bridge left the name empty, so a name chosen
            // by the bridge is kept.
            if (string.IsNullOrEmpty(create.Name))
            {
                create.Name = "NListListTitle";

            }
            // GetExpectedGroupTitleUnitSizeHeight assigns this through the out parameter; the
            // title has to sit above the first group title as well as above the list's top
            // padding.
            int groupTitleUnitSizeHeight = 0;
            ownBridge.GetExpectedGroupTitleUnitSizeHeight(out groupTitleUnitSizeHeight);
            // In LTR the title starts at the leading padding. In RTL it is mirrored from the right
            // edge: with UnitSizeWidth 1000, UnitPadding.Start 20 and a title 300 wide, x = 1000 -
            // 20 - 300 = 680.
            create.UnitPositionX = (UIDirection == UIDirection.LTR) ? UnitPadding.Start : UnitSizeWidth - UnitPadding.Start - create.UnitSizeWidth;
            // Stacks upward from the top padding, subtracting the group title height, the title
            // gap, the title's own height and the list title gap. With Top 100, group title 30,
            // TitleUnitGap 10, title height 40 and ListTitleUnitGap 5, y = 100 - 30 - 10 - 40 - 5
            // = 15, and y goes negative once these add up to more than Top.
            create.UnitPositionY = UnitPadding.Top - groupTitleUnitSizeHeight - TitleUnitGap - create.UnitSizeHeight - ListTitleUnitGap;

            viewArea.Add(create);
            FluxExLogger.InfoP("[%d1][%s1] ListTitle added. ID:%d2 Size(%d3x%d4)", (long)ID, create.ID, create.UnitSizeWidth, create.UnitSizeHeight, 9999999, Name);

            // The render event carries the title's id and its pixel size to scrollableView, along
            // with the group title height in pixels as its y value.
            RenderEvent renderEvent = new RenderEvent();
            renderEvent.requestType = RenderEvent.EType.CONFIG_LISTTITLE;
            renderEvent.connectComponent.componentId = create.ID;
            renderEvent.connectComponent.width = DisplayMetrics.Instance.UnitToPixel(create.UnitSizeWidth);
            renderEvent.connectComponent.height = DisplayMetrics.Instance.UnitToPixel(create.UnitSizeHeight);
            renderEvent.y = DisplayMetrics.Instance.UnitToPixel(groupTitleUnitSizeHeight);
            scrollableView.PutRenderEvent(renderEvent);
        }

        /// <summary>
        /// Reverses CreateListTitle: the title is detached, handed back to the bridge for disposal,
        /// cleared, and a CONFIG_LISTTITLE event with id 0 and zero size is posted. It is a no-op
        /// when no title exists, which makes repeated calls harmless.
        /// </summary>
        private void DestroyListTitle()
        {
            FluxExLogger.InfoP("[%d1][%s1] listTitleComponent is null ? %d2", (long)ID, (listTitleComponent == null) ? 1 : 0, 9999999, 9999999, 9999999, Name);
            if (listTitleComponent == null)
            {
                return;
            }
            listTitleComponent.Unparent();
            // The id is read before the component goes back to the bridge and the field is
            // cleared, so the log line that follows can still report it.
            uint compId = listTitleComponent.ID;
            ownBridge.OnDestroyListTitleView(listTitleComponent);
            listTitleComponent = null;
            FluxExLogger.InfoP("[%d1][%s1] ListTitle removed. ID:%d2", (long)ID, compId, 9999999, 9999999, 9999999, Name);

            // The event's y value is not set here, so it keeps its default while the id, width and
            // height are zeroed.
            RenderEvent renderEvent = new RenderEvent();
            renderEvent.requestType = RenderEvent.EType.CONFIG_LISTTITLE;
            renderEvent.connectComponent.componentId = 0;
            renderEvent.connectComponent.width = 0;
            renderEvent.connectComponent.height = 0;
            scrollableView.PutRenderEvent(renderEvent);
        }

        /// <summary>
        /// Returns false only when graphic zoom is disabled; every other path returns true,
        /// including those that only schedule work. The first focus-in forces a timer-scheduled
        /// update even when focus is fixed. After that, a fixed focus suppresses updates, a pending
        /// update request goes through the delayed path and clears its flag, and otherwise the
        /// shared timer is created if needed and restarted.
        /// </summary>
        bool IGraphicZoomGeometryUpdater.WriteGeometryInfo()
        {
            if (!GraphicZoomManager.IsGraphicZoomEnabled)
            {
                return false;
            }

            // The time is read before any branch and stored as the last update time when the
            // pending-update path runs, even though the geometry itself is written later on the
            // timer tick.
            ulong currentTime = SteadyClock.GetNanoseconds();

            if (isFirstFocusIn)
            {
                isFirstFocusIn = false;
                // force true skips the FixedFocus check and delayedInvoke true routes through the
                // timer, so even the first report is made on a tick.
                UpdateGraphicZoomGeometryInfo(scrollableView.CurrentFocusIndex, true, true);
                return true;
            }

            if (scrollableView.FixedFocus == true)
            {
                return true;
            }

            if (needGraphicZoomGeometryUpdate)
            {
                UpdateGraphicZoomGeometryInfo(scrollableView.CurrentFocusIndex, false, true);
                needGraphicZoomGeometryUpdate = false;
                lastGraphicZoomGeometryUpdateTime = currentTime;
            }
            else
            {
                // CreateGraphicZoomUpdateTimer is idempotent, so this null check only avoids a
                // redundant call; Start then restarts the one shared timer.
                if (graphicZoomUpdateTimer == null)
                {
                    CreateGraphicZoomUpdateTimer();
                }
                graphicZoomUpdateTimer.Start();
            }

            return true;
        }

        /// <summary>
        /// Timer tick handler. It always returns false, which stops the timer after a single tick,
        /// so each WriteGeometryInfo or delayed update arms exactly one future report. If the list
        /// has lost focus, the pending-update flag is dropped and nothing is reported.
        /// </summary>
        private bool OnGraphicZoomTimerTick(object source, Timer.TickEventArgs e)
        {
            if (HasFocus() == false)
            {
                needGraphicZoomGeometryUpdate = false;
                return false; // do not run again
            }

            // force true bypasses FixedFocus and delayedInvoke false makes the update happen now
            // instead of restarting the timer again.
            UpdateGraphicZoomGeometryInfo(scrollableView.CurrentFocusIndex, true, false);
            lastGraphicZoomGeometryUpdateTime = SteadyClock.GetNanoseconds();
            return false; // do not run again
        }

        /// <summary>
        /// Validates state, then either restarts the timer or writes geometry right away. It
        /// returns without effect when graphic zoom is off, when focus is fixed and force is false,
        /// or when the list does not have focus. It also returns when ConvertMultigroupIndex fails,
        /// focusIndex is outside MAIN.NItems, the list is empty, or ownBridge is null.
        /// </summary>
        private void UpdateGraphicZoomGeometryInfo(int focusIndex, bool force = false, bool delayedInvoke = false)
        {
            if (!GraphicZoomManager.IsGraphicZoomEnabled)
            {
                return;
            }

            if (!force)
            {
                if (scrollableView.FixedFocus == true)
                {
                    return;
                }
            }

            // We can't trust particularly first parameter "focusIndex."
            // Because NItem contains Controls such as NSlider, NButton, NTextField.
            if (HasFocus() == false)
            {
                return;
            }



            // Both are overwritten by ConvertMultigroupIndex through out parameters; they are used
            // only once that call has succeeded.
            int groupIndex = 0;
            int itemIndex = 0;


            // ConvertMultigroupIndex is evaluated first, before the range check, so it receives
            // focusIndex unchecked. Any failing condition skips the update entirely rather than
            // reporting partial geometry.
            if (false == ConvertMultigroupIndex(focusIndex, out groupIndex, out itemIndex) ||
                false == (focusIndex >= 0 && focusIndex < MAIN.NItems.Count) ||
                MAIN.NItems.Count == 0 ||
                ownBridge == null)
            {
                return;
            }

            // The delayed path does not write anything now; OnGraphicZoomTimerTick later calls
            // back with delayedInvoke false and the index that is current at that time.
            if (delayedInvoke)
            {
                CreateGraphicZoomUpdateTimer();
                graphicZoomUpdateTimer.Start();
                return;
            }

            // The index was range-checked above, but the item's comp may still be null, and that
            // null is passed on to the overload that takes the view and the group and item
            // indices.
            FluxView contentView = MAIN.NItems.ElementAtOrDefault(focusIndex)?.comp;
            UpdateGraphicZoomGeometryInfo(contentView, groupIndex, itemIndex);
        }

        /// <summary>
        /// Lazily creates the single shared timer with interval geometryUpdateTimterIntervalMS. The
        /// null guard keeps OnGraphicZoomTimerTick from being subscribed twice when this is called
        /// repeatedly.
        /// </summary>
        private void CreateGraphicZoomUpdateTimer()
        {
            if (graphicZoomUpdateTimer == null)
            {
                graphicZoomUpdateTimer = new Timer(geometryUpdateTimterIntervalMS);
                graphicZoomUpdateTimer.Tick += OnGraphicZoomTimerTick;
            }
        }
        /// <summary>
        /// Stops the timer and detaches the handler before disposing it, then nulls the field so a
        /// later CreateGraphicZoomUpdateTimer builds a fresh timer; it is a no-op when no timer
        /// exists.
        /// </summary>
        private void DestroyGraphicZoomUpdateTimer()
        {
            if (graphicZoomUpdateTimer != null)
            {
                graphicZoomUpdateTimer.Stop();
                graphicZoomUpdateTimer.Tick -= OnGraphicZoomTimerTick;
                graphicZoomUpdateTimer.Dispose();
                graphicZoomUpdateTimer = null;
            }
        }

        /// <summary>
        /// Obsolete api. It always returns -1.
        /// </summary>
        [Obsolete("@Deprecated TitleGap is deprecated. Please use TitleUnitGap.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public int TitleGap { get { FluxExLogger.ErrorP("Deprecated api has been called"); return -1; } set => FluxExLogger.ErrorP("Deprecated api has been called"); }


        /// <summary>
        /// Gap between items
        /// </summary>
        public int ColumnUnitGap
        {
            // In XAML mode the value lives in the bindable ColumnUnitGapProperty; otherwise it
            // lives in privateColumnUnitGap. Reads and writes must use the same mode, or they see
            // different storage.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (int)GetValue(ColumnUnitGapProperty);
                }
                else
                {
                    return privateColumnUnitGap;
                }
            }
            // The setter routes by the same flag as the getter, so it writes to the store that the
            // getter reads.
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(ColumnUnitGapProperty, value);
                }
                else
                {
                    privateColumnUnitGap = value;
                }
            }
        }

        /// <summary>
        /// Gap between groups
        /// </summary>
        public int GroupUnitGap
        {
            // Same XAML or private split as ColumnUnitGap, backed by GroupUnitGapProperty or
            // privateGroupUnitGap.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (int)GetValue(GroupUnitGapProperty);
                }
                else
                {
                    return privateGroupUnitGap;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(GroupUnitGapProperty, value);
                }
                else
                {
                    privateGroupUnitGap = value;
                }
            }
        }

        /// <summary>
        /// Gap between Group, GroupTitle
        /// </summary>
        public int TitleUnitGap
        {
            // This gap is one of the terms subtracted when CreateListTitle computes the title's
            // vertical position.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (int)GetValue(TitleUnitGapProperty);
                }
                else
                {
                    return privateTitleUnitGap;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(TitleUnitGapProperty, value);
                }
                else
                {
                    privateTitleUnitGap = value;
                }
            }
        }

        /// <summary>
        /// Gap between NList(Top), ListTitle
        /// </summary>
        public int ListTitleUnitGap
        {
            // Used only in the list title's vertical position, as the last gap subtracted in
            // CreateListTitle.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (int)GetValue(ListTitleUnitGapProperty);
                }
                else
                {
                    return privateListTitleUnitGap;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(ListTitleUnitGapProperty, value);
                }
                else
                {
                    privateListTitleUnitGap = value;
                }
            }
        }

        /// <summary>
        /// Whether EditMode is enabled.
        /// </summary>
        public bool EditModeEnabled
        {
            // Read-only view of editModeEnabled, with no bindable storage in either mode.
            get
            {
                return editModeEnabled;
            }
        }

        /// <summary>
        /// Loop mode of NList.
        /// </summary>
        public LoopMode ListLoopMode
        {
            // Derived from scrollableView.AutoLoop each time it is read, and reports OFF when
            // scrollableView has not been created.
            get
            {
                LoopMode loopMode = LoopMode.OFF;
                if (scrollableView != null)
                {
                    loopMode = scrollableView.AutoLoop ? LoopMode.ON : LoopMode.OFF;
                }
                return loopMode;
            }
        }


        /// <summary>
        /// NList's mouse arrow enable state. Default value is false. From MouseArrowVerticalOffset
        /// </summary>
        public bool EnableMouseArrow { get => scrollableView.MouseArrowEnabled; set
            {
                // Setting false also destroys any existing mouse arrow; setting true only sets the
                // flag on scrollableView and creates nothing here.
                scrollableView.MouseArrowEnabled = value;
                if (false == value)
                    DestroyMouseArrow();
            }
        }

        /// <summary>
        /// NList's title enable / disable
        /// </summary>
        public bool EnableListTitle
        {
            // Routes to the bindable EnableListTitleProperty in XAML mode; otherwise it goes
            // through privateEnableListTitle, whose setter creates or destroys the title.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (bool)GetValue(EnableListTitleProperty);
                }
                else
                {
                    return privateEnableListTitle;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(EnableListTitleProperty, value);
                }
                else
                {
                    privateEnableListTitle = value;
                }
            }
        }
        /// <summary>
        /// Despite its name this is public. Its setter is where the list title is actually created
        /// or destroyed in the non-XAML path.
        /// </summary>
        public bool privateEnableListTitle
        {
            get => enableListTitle;
            set
            {
                // The flag must be stored before CreateListTitle runs, because that method returns
                // early while enableListTitle is false.
                enableListTitle = value;
                if (value == true)
                {
                    // Creation needs both ownBridge and scrollableView and an absent title. If
                    // either dependency is missing, only the flag changes.
                    if (ownBridge != null && scrollableView != null)
                        if (listTitleComponent == null)
                            CreateListTitle();
                }
                else
                {
                    // Disabling removes an existing title; with no title this branch does nothing.
                    if (listTitleComponent != null)
                        DestroyListTitle();
                }
            }
        }

        /// <summary>
        /// NList's mouse arrow vertical offset
        /// </summary>
        public int MouseArrowVerticalOffset
        {
            // Same XAML or private split as the gap properties, backed by
            // MouseArrowVerticalOffsetProperty or privateMouseArrowVerticalOffset.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (int)GetValue(MouseArrowVerticalOffsetProperty);
                }
                else
                {
                    return privateMouseArrowVerticalOffset;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(MouseArrowVerticalOffsetProperty, value);
                }
                else
                {
                    privateMouseArrowVerticalOffset = value;
                }
            }
        }

        /// <summary>
        /// NList's mouse arrow horizontal offset
        /// </summary>
        public int MouseArrowHorizontalOffset
        {
            // Same split, backed by MouseArrowHorizontalOffsetProperty or
            // privateMouseArrowHorizontalOffset.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (int)GetValue(MouseArrowHorizontalOffsetProperty);
                }
                else
                {
                    return privateMouseArrowHorizontalOffset;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(MouseArrowHorizontalOffsetProperty, value);
                }
                else
                {
                    privateMouseArrowHorizontalOffset = value;
                }
            }
        }

        /// <summary>
        /// Wheel scrolling is turned on or off by subscribing or unsubscribing OnWheelEvent. The
        /// value is held in a plain field in both modes.
        /// </summary>
        public bool EnableWheelScroll
        {
            get
            {
                return enableWheelScroll;
            }
            set
            {
                // The early return for an unchanged value keeps OnWheelEvent from being attached
                // twice, which would double every wheel step, and avoids a pointless detach.
                if (enableWheelScroll == value) return;

                enableWheelScroll = value;
                if (value == true)
                {
                    WheelEvent += OnWheelEvent;
                }
                else
                {
                    WheelEvent -= OnWheelEvent;
                }
            }
        }


        /// <include file="NList.Doc.xml" path='Documents/Property[@name="ItemUnitSize"]/*' />
        public UnitSize ItemUnitSize
        {
            // In the non-XAML path, privateItemUnitSize ignores null and pushes the value to an
            // NBindableBridge when one is present.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (UnitSize)GetValue(ItemUnitSizeProperty);
                }
                else
                {
                    return privateItemUnitSize;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(ItemUnitSizeProperty, value);
                }
                else
                {
                    privateItemUnitSize = value;
                }
            }
        }

        /// <include file="NList.Doc.xml" path='Documents/Property[@name="ItemsSource"]/*' />
        public IList ItemsSource
        {
            // In the non-XAML path a null list is ignored, so the previous source stays in place.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (IList)GetValue(ItemsSourceProperty);
                }
                else
                {
                    return privateItemsSource;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(ItemsSourceProperty, value);
                }
                else
                {
                    privateItemsSource = value;
                }
            }
        }



        /// <include file="NList.Doc.xml" path='Documents/Property[@name="ItemTemplate"]/*' />
        public DataTemplate ItemTemplate
        {
            // Unlike the sources, a null template is accepted and forwarded in the non-XAML path.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (DataTemplate)GetValue(ItemTemplateProperty);
                }
                else
                {
                    return privateItemTemplate;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(ItemTemplateProperty, value);
                }
                else
                {
                    privateItemTemplate = value;
                }
            }
        }



        /// <include file="NList.Doc.xml" path='Documents/Property[@name="TitleTemplate"]/*' />
        public DataTemplate TitleTemplate
        {
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (DataTemplate)GetValue(TitleTemplateProperty);
                }
                else
                {
                    return privateTitleTemplate;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(TitleTemplateProperty, value);
                }
                else
                {
                    privateTitleTemplate = value;
                }
            }
        }



        /// <include file="NList.Doc.xml" path='Documents/Property[@name="TitlesSource"]/*' />
        public IList TitlesSource
        {
            // The group titles source; a null list is ignored in the non-XAML path, as with
            // ItemsSource.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (IList)GetValue(TitlesSourceProperty);
                }
                else
                {
                    return privateTitlesSource;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(TitlesSourceProperty, value);
                }
                else
                {
                    privateTitlesSource = value;
                }
            }
        }



        /// <include file="NList.Doc.xml" path='Documents/Property[@name="ItemDividerPropertyMap"]/*' />
        public Dictionary<string, object> ItemDividerPropertyMap
        {
            // Same XAML or private split, holding the item divider property map by reference.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (Dictionary<string, object>)GetValue(ItemDividerPropertyMapProperty);
                }
                else
                {
                    return privateItemDividerPropertyMap;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(ItemDividerPropertyMapProperty, value);
                }
                else
                {
                    privateItemDividerPropertyMap = value;
                }
            }
        }



        /// <include file="NList.Doc.xml" path='Documents/Property[@name="GroupDividerPropertyMap"]/*' />
        public Dictionary<string, object> GroupDividerPropertyMap
        {
            // Same split for the group divider property map.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (Dictionary<string, object>)GetValue(GroupDividerPropertyMapProperty);
                }
                else
                {
                    return privateGroupDividerPropertyMap;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(GroupDividerPropertyMapProperty, value);
                }
                else
                {
                    privateGroupDividerPropertyMap = value;
                }
            }
        }

        /// <include file="NList.Doc.xml" path='Documents/Property[@name="LeftEditArrowPropertyMap"]/*' />
        public Dictionary<string, object> LeftEditArrowPropertyMap
        {
            // Write-only: it has no getter, so the value can be set but not read back through this
            // property.
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(LeftEditArrowPropertyMapProperty, value);
                }
                else
                {
                    privateLeftEditArrowPropertyMap = value;
                }
            }
        }

        /// <include file="NList.Doc.xml" path='Documents/Property[@name="RightEditArrowPropertyMap"]/*' />
        public Dictionary<string, object> RightEditArrowPropertyMap
        {
            // Write-only counterpart for the right edit arrow, with the same XAML or private
            // routing.
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(RightEditArrowPropertyMapProperty, value);
                }
                else
                {
                    privateRightEditArrowPropertyMap = value;
                }
            }
        }



        /// <include file="NList.Doc.xml" path='Documents/Property[@name="ItemFocusScaleValue"]/*' />
        public float ItemFocusScaleValue
        {
            // Same XAML or private split; the value is boxed as a float in the bindable store.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (float)GetValue(ItemFocusScaleValueProperty);
                }
                else
                {
                    return privateItemFocusScaleValue;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(ItemFocusScaleValueProperty, value);
                }
                else
                {
                    privateItemFocusScaleValue = value;
                }
            }
        }



        /// <include file="NList.Doc.xml" path='Documents/Property[@name="ItemEditModeSelectedScale"]/*' />
        public float ItemEditModeSelectedScale
        {
            // Same split for the scale used for the selected item in edit mode.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (float)GetValue(ItemEditModeSelectedScaleProperty);
                }
                else
                {
                    return privateItemEditModeSelectedScale;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(ItemEditModeSelectedScaleProperty, value);
                }
                else
                {
                    privateItemEditModeSelectedScale = value;
                }
            }
        }



        /// <include file="NList.Doc.xml" path='Documents/Property[@name="EditModeArrowPrev"]/*' />
        public Component EditModeArrowPrev
        {
            // Holds a Component reference rather than a copy, in either storage mode.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (Component)GetValue(EditModeArrowPrevProperty);
                }
                else
                {
                    return privateEditModeArrowPrev;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(EditModeArrowPrevProperty, value);
                }
                else
                {
                    privateEditModeArrowPrev = value;
                }
            }
        }



        /// <include file="NList.Doc.xml" path='Documents/Property[@name="EditModeArrowNext"]/*' />
        public Component EditModeArrowNext
        {
            // Same reference storage for the next arrow.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (Component)GetValue(EditModeArrowNextProperty);
                }
                else
                {
                    return privateEditModeArrowNext;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(EditModeArrowNextProperty, value);
                }
                else
                {
                    privateEditModeArrowNext = value;
                }
            }
        }



        /// <include file="NList.Doc.xml" path='Documents/Property[@name="EditModeFocusedItemUnitGap"]/*' />
        public int EditModeFocusedItemUnitGap
        {
            // Same XAML or private split for the focused item gap in edit mode.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (int)GetValue(EditModeFocusedItemUnitGapProperty);
                }
                else
                {
                    return privateEditModeFocusedItemUnitGap;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(EditModeFocusedItemUnitGapProperty, value);
                }
                else
                {
                    privateEditModeFocusedItemUnitGap = value;
                }
            }
        }



        /// <include file="NList.Doc.xml" path='Documents/Property[@name="EditModeIndicatorUnitGap"]/*' />
        public int EditModeIndicatorUnitGap
        {
            // Same split for the indicator gap in edit mode.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (int)GetValue(EditModeIndicatorUnitGapProperty);
                }
                else
                {
                    return privateEditModeIndicatorUnitGap;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(EditModeIndicatorUnitGapProperty, value);
                }
                else
                {
                    privateEditModeIndicatorUnitGap = value;
                }
            }
        }



        /// <include file="NList.Doc.xml" path='Documents/Property[@name="UnitPadding"]/*' />
        public Extents UnitPadding
        {
            // UnitPadding.Start and Top feed the list title's position in CreateListTitle.
            // Changing the padding here does not reposition an existing title.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (Extents)GetValue(UnitPaddingProperty);
                }
                else
                {
                    return privateUnitPadding;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(UnitPaddingProperty, value);
                }
                else
                {
                    privateUnitPadding = value;
                }
            }
        }



        /// <include file="NList.Doc.xml" path='Documents/Property[@name="AttachedViewUnitSizeWidth"]/*' />
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public int AttachedViewUnitSizeWidth
        {
            // Passes straight through to scrollableView with no XAML branch, so it needs
            // scrollableView to exist.
            get => scrollableView.attachedViewUnitSizeWidth;
            set => scrollableView.attachedViewUnitSizeWidth = value;
        }



        /// <include file="NList.Doc.xml" path='Documents/Property[@name="AttachedViewPadding"]/*' />
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public Extents AttachedViewPadding
        {
            // Direct pass-through to scrollableView.attachedViewPadding, with no XAML storage.
            get
            {
                return scrollableView.attachedViewPadding;
            }
            set
            {
                scrollableView.attachedViewPadding = value;
            }
        }

        /// <include file="NList.Doc.xml" path='Documents/Property[@name="EnableMovementMotionForAttachedView"]/*' />
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public bool EnableMovementMotionForAttachedView
        {
            // Direct pass-through to scrollableView.enableMovementMotionForAttachedView.
            get
            {
                return scrollableView.enableMovementMotionForAttachedView;
            }
            set
            {
                scrollableView.enableMovementMotionForAttachedView = value;
            }
        }



        /// <include file="NList.Doc.xml" path='Documents/Property[@name="ExpandingClippingArea"]/*' />
        public ClippingArea ExpandingClippingArea
        {
            // Same XAML or private split for the expanding clipping area.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (ClippingArea)GetValue(ExpandingClippingAreaProperty);
                }
                else
                {
                    return privateExpandingClippingArea;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(ExpandingClippingAreaProperty, value);
                }
                else
                {
                    privateExpandingClippingArea = value;
                }
            }
        }


        /// <summary>
        /// Relayout happens only on a real change, because the early return skips both the base
        /// setter and UpdateLayout.
        /// </summary>
        public override bool IsScalable
        {
            get => base.IsScalable;
            set
            {
                if (IsScalable == value) return;
                base.IsScalable = value;
                UpdateLayout();
            }
        }

        public event EventHandler<ItemClickEventArgs> ItemClickEvent
        {
            add
            {
                clickEventHandlers += value;
            }
            remove
            {
                clickEventHandlers -= value;
            }
        }

        /// <summary>
        /// Standard field-like event; it is null until something subscribes.
        /// </summary>
        public event EventHandler<ListEventArgs> ListEvent;

        /// <summary>
        /// Plain get and set over landingFinished, with no XAML storage and no null check.
        /// </summary>
        public Action<int, int> LandingFinished { get => landingFinished; set => landingFinished = value; }



        /// <summary>
        /// Obsolete api. It always returns -1.
        /// </summary>
        [Obsolete("@Deprecated ColumnGap is deprecated. Please use ColumnUnitGap.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public int ColumnGap { get { FluxExLogger.ErrorP("Deprecated api has been called"); return -1; } set => FluxExLogger.ErrorP("Deprecated api has been called"); }
        /// <summary>
        /// Obsolete api. It always returns -1.
        /// </summary>
        [Obsolete("@Deprecated GroupGap is deprecated. Please use GroupUnitGap.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public int GroupGap { get { FluxExLogger.ErrorP("Deprecated api has been called"); return -1; } set => FluxExLogger.ErrorP("Deprecated api has been called"); }
        #region Edit Mode

        /// <include file="NList.Doc.xml" path='Documents/Property[@name="EditModeArrowVisibility"]/*' />
        public bool EditModeArrowVisibility
        {
            // Same XAML or private split, backed by EditModeArrowVisibilityProperty or
            // privateEditModeArrowVisibility.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (bool)GetValue(EditModeArrowVisibilityProperty);
                }
                else
                {
                    return privateEditModeArrowVisibility;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(EditModeArrowVisibilityProperty, value);
                }
                else
                {
                    privateEditModeArrowVisibility = value;
                }
            }
        }

        /// <include file="NList.Doc.xml" path='Documents/Property[@name="ListContractScale"]/*' />
        public float ListContractScale
        {
            // Same split for the list's contract scale.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (float)GetValue(ListContractScaleProperty);
                }
                else
                {
                    return privateListContractScale;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(ListContractScaleProperty, value);
                }
                else
                {
                    privateListContractScale = value;
                }
            }
        }

        /// <include file="NList.Doc.xml" path='Documents/Property[@name="ExpandListItemsMotionEnabled"]/*' />
        public bool ExpandListItemsMotionEnabled
        {
            // Same split for the expand motion flag of list items.
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (bool)GetValue(ExpandListItemsMotionEnabledProperty);
                }
                else
                {
                    return privateExpandListItemsMotionEnabled;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(ExpandListItemsMotionEnabledProperty, value);
                }
                else
                {
                    privateExpandListItemsMotionEnabled = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// A null value is ignored, so the last unit size is kept. A non-null value is stored
        /// locally and, when GetBridge returns an NBindableBridge, copied to it; other bridge types
        /// get only the local copy.
        /// </summary>
        private UnitSize privateItemUnitSize
        {
            get => itemUnitSize;
            set
            {
                if (value == null) return;

                itemUnitSize = value;
                NBindableBridge bindableBridge = GetBridge() as NBindableBridge;
                if (bindableBridge != null)
                {
                    bindableBridge.ItemUnitSize = value;
                }
            }
        }

        /// <summary>
        /// Same null rule and bridge forwarding as privateItemUnitSize, applied to the item source
        /// list, which is passed by reference.
        /// </summary>
        private IList privateItemsSource
        {
            get => itemsSource;
            set
            {
                if (value == null) return;

                itemsSource = value;
                NBindableBridge bindableBridge = GetBridge() as NBindableBridge;
                if (bindableBridge != null)
                {
                    bindableBridge.ItemsSource = value;
                }
            }
        }

        /// <summary>
        /// A null template is stored and forwarded too, so setting null clears the title template
        /// on the bridge.
        /// </summary>
        private DataTemplate privateTitleTemplate
        {
            get => titleTemplate;
            set
            {
                titleTemplate = value;
                NBindableBridge bindableBridge = GetBridge() as NBindableBridge;
                if (bindableBridge != null)
                {
                    bindableBridge.TitleTemplate = value;
                }
            }
        }

        /// <summary>
        /// Same as privateTitleTemplate: a null item template is stored and forwarded rather than
        /// ignored.
        /// </summary>
        private DataTemplate privateItemTemplate
        {
            get => itemTemplate;
            set
            {
                itemTemplate = value;
                NBindableBridge bindableBridge = GetBridge() as NBindableBridge;
                if (bindableBridge != null)
                {
                    bindableBridge.ItemTemplate = value;
                }
            }
        }

        /// <summary>
        /// A null list is ignored here as with privateItemsSource; a non-null one is stored and
        /// forwarded to an NBindableBridge if present.
        /// </summary>
        private IList privateTitlesSource
        {
            get => titlesSource;
            set
            {
                if (value == null) return;

                titlesSource = value;
                NBindableBridge bindableBridge = GetBridge() as NBindableBridge;
                if (bindableBridge != null)
                {
                    bindableBridge.TitlesSource = value;
                }
            }
        }
    }
}
