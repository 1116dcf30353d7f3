using System.ComponentModel;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;


namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// [Extension]
    /// </summary>
    ///
    /// This class displays lists vertically or horizontally to give information to the users.
    ///
    public partial class NList : Component, IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// item click event argument of NList Class.
        /// </summary>
        public class ItemClickEventArgs
        {
            /// <summary>
            /// NList's item type.
            /// </summary>
            public string Type;

            /// <summary>
            /// group index.
            /// </summary>
            public int GroupIndex;

            /// <summary>
            /// item index.
            /// </summary>
            public int ItemIndex;

            /// <summary>
            /// NList's item view.
            /// </summary>
            public Component ItemView;
        }

        /// <summary>
        /// Generic class of NList Class.
        /// </summary>
        public class Item
        {
            /// <summary>
            /// NList's item view.
            /// </summary>
            public Component ItemView;

            /// <summary>
            /// group index.
            /// </summary>
            public int GroupIndex;

            /// <summary>
            /// item index.
            /// </summary>
            public int ItemIndex;
        }

        private global::System.Collections.Generic.Dictionary<string, object> privateItemDividerPropertyMap
        {
            get
            {
                return this.itemDividerPropertyMap;
            }
            set
            {
                // A null map is ignored and the previous map stays in effect.
                if (value == null)
                {
                    return;
                }
                this.itemDividerPropertyMap = value;
                // The map is only forwarded when the bridge is an NBindableBridge. Otherwise it is
                // just stored here.
                NBindableBridge bridge = this.GetBridge() as NBindableBridge;
                if (bridge != null)
                {
                    bridge.ItemDividerPropertyMap = value;
                }

            }
        }

        private global::System.Collections.Generic.Dictionary<string, object> privateGroupDividerPropertyMap
        {
            get
            {
                return this.groupDividerPropertyMap;
            }
            set
            {
                // A null map is ignored and the previous map stays in effect.
                if (value == null)
                {
                    return;
                }
                this.groupDividerPropertyMap = value;
                NBindableBridge bridge = this.GetBridge() as NBindableBridge;
                if (bridge != null)
                {
                    bridge.GroupDividerPropertyMap = value;
                }
            }
        }

        private float privateItemFocusScaleValue
        {
            get
            {
                return this.scrollableView.FocusedScale;
            }
            set
            {
                this.scrollableView.FocusedScale = value;
            }
        }

        private float privateItemEditModeSelectedScale
        {
            get
            {
                return this.scrollableView.EditModeSelectedScale;
            }
            set
            {
                this.scrollableView.EditModeSelectedScale = value;
            }
        }
        private Component privateEditModeArrowPrev
        {
            get
            {
                return this.EditModeArrowController.EditModeArrowLeft;
            }
            set
            {
                this.EditModeArrowController.EditModeArrowLeft = value;
            }
        }

        private Component privateEditModeArrowNext
        {
            get
            {
                return this.EditModeArrowController.EditModeArrowRight;
            }
            set
            {
                this.EditModeArrowController.EditModeArrowRight = value;
            }
        }

        private int privateEditModeFocusedItemUnitGap
        {
            get
            {
                return this.EditModeArrowController.EditModeFocusedItemUnitGap;
            }
            set
            {
                this.EditModeArrowController.EditModeFocusedItemUnitGap = value;
            }
        }

        private int privateEditModeIndicatorUnitGap
        {
            get
            {
                return this.EditModeArrowController.EditModeIndicatorUnitGap;
            }
            set
            {
                this.EditModeArrowController.EditModeIndicatorUnitGap = value;
            }
        }

        private global::System.Collections.Generic.Dictionary<string, object> privateLeftEditArrowPropertyMap
        {
            set
            {
                // This checks the field, not the lazy property, so a map set before the controller
                // exists is dropped rather than kept for later.
                if (this.editModeArrowController != null)
                {
                    this.editModeArrowController.EditArrowPrevPropertyMap = value;
                }
            }
        }

        private global::System.Collections.Generic.Dictionary<string, object> privateRightEditArrowPropertyMap
        {
            set
            {
                // Same as the left map: nothing is applied until the controller has been created
                // through EditModeArrowController.
                if (this.editModeArrowController != null)
                {
                    this.editModeArrowController.EditArrowNextPropertyMap = value;
                }
            }
        }

        private bool privateEditModeArrowVisibility
        {
            get
            {
                return this.EditModeArrowController.ArrowVisibility;
            }
            set
            {
                this.EditModeArrowController.ArrowVisibility = value;
            }
        }

        private int privateMouseArrowVerticalOffset
        {
            get
            {
                return this.mouseArrowVerticalOffset;
            }
            set
            {
                mouseArrowVerticalOffset = value;
            }
        }

        private int privateMouseArrowHorizontalOffset
        {
            get
            {
                return this.mouseArrowHorizontalOffset;
            }
            set
            {
                // Negative horizontal offsets are ignored and the old value is kept. The vertical
                // offset has no such check.
                if (value < 0)
                {
                    return;
                }
                mouseArrowHorizontalOffset = value;
            }
        }

        public bool ScrollShadowEnabled
        {
            get
            {
                // In XAML mode the value goes through the bindable property. Otherwise it reads
                // the scrollable view directly.
                if (FluxApplication.IsUsingXaml)
                {
                    return (bool)GetValue(ScrollShadowEnabledProperty);
                }
                else
                {
                    return privateScrollShadowEnabled;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(ScrollShadowEnabledProperty, value);
                }
                else
                {
                    privateScrollShadowEnabled = value;
                }
            }
        }
        private bool privateScrollShadowEnabled
        {
            get
            {
                return this.scrollableView.scrollShadowEnabled;
            }
            set
            {
                this.scrollableView.scrollShadowEnabled = value;
                // Shadows are rebuilt on every assignment, even when the value is unchanged.
                this.InitScrollShadows();
                // Re-rendering needs both a window and a bridge. Before that, the new setting is
                // only stored.
                if (this.IsOnWindow && this.ownBridge != null)
                {
                    this.UpdateRendering();
                }
            }
        }

        private ClippingArea privateExpandingClippingArea {
            get
            {
                // Created on first read with zero extents and "Fixed" expansion. IsScalable is
                // copied at that moment and not updated afterwards.
                if (this.expandingClippingArea == null)
                {
                    this.expandingClippingArea = new ClippingArea() { IsScalable = this.IsScalable, ExpandingType = "Fixed", ClippingUnitArea = new Extents(0, 0, 0, 0) };
                }
                return this.expandingClippingArea;
            }
            set
            {
                this.expandingClippingArea = value;
            }
        }

        public float GroupTitleNormalScaleValue
        {
            get
            {
                // In XAML mode the value goes through the bindable property. Otherwise it reads
                // the clamped private setter's target.
                if (FluxApplication.IsUsingXaml)
                {
                    return (float)GetValue(GroupTitleNormalScaleValueProperty);
                }
                else
                {
                    return privateGroupTitleNormalScaleValue;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(GroupTitleNormalScaleValueProperty, value);
                }
                else
                {
                    privateGroupTitleNormalScaleValue = value;
                }
            }
        }
        private float privateGroupTitleNormalScaleValue
        {
            get
            {
                return this.scrollableView.GroupTitleNormalScaleValue;
            }
            set
            {
                // Keeps the scale within (0, 1]. Zero or a negative value becomes 0.1, and
                // anything above 1 becomes 1. For example, -2 and 0 give 0.1, and 1.5 gives 1.
                if (value <= 0f)
                {
                    value = 0.1f;
                }
                else if (value > 1f)
                {
                    value = 1f;
                }
                this.scrollableView.GroupTitleNormalScaleValue = value;
            }
        }

        private float privateListContractScale
        {
            get
            {
                return this.scrollableView.ListContractScale;
            }
            set
            {
                this.scrollableView.ListContractScale = value;
            }
        }

        private bool privateExpandListItemsMotionEnabled
        {
            get
            {
                return this.scrollableView.expandListItemsMotionEnabled;
            }
            set
            {
                this.scrollableView.expandListItemsMotionEnabled = value;
                // Re-rendering is skipped until a bridge exists. The flag is still stored on the
                // scrollable view.
                if (this.ownBridge != null)
                {
                    this.UpdateRendering();
                }
            }
        }

        /// <summary>
        /// Converts a group/item pair into a position counted across all groups. The result is -1
        /// when the bridge has no groups, or when either index is negative or not below its count,
        /// including an empty group. For example, with group counts 3, 5 and 2, group 2 item 1
        /// gives 1 + 3 + 5 = 9.
        /// </summary>
        private void GetLinearIndex(out int linearIndex, int groupIndex, int itemIndex)
        {
            //In order to calculate the linear index, the invalid parameter should be checked.
            int groupCount = this.ownBridge.GetGroupCount();
            if (groupIndex < 0 || groupCount == 0 || groupIndex >= groupCount)
            {
                linearIndex = -1;
                return;
            }

            int itemCount = this.ownBridge.GetItemCount(groupIndex);
            if (itemIndex < 0 || itemCount == 0 || itemIndex >= itemCount)
            {
                linearIndex = -1;
                return;
            }

            // The requested index is base on the bridge's setting, and we should follow the same rule to
            // calculate the linear index.
            bool overBoundary = itemIndex >= itemCount;
            if (overBoundary)
            {
                linearIndex = itemCount - 1;
            }
            else
            {
                linearIndex = itemIndex;
            }

            // Adds the item counts of every group before the requested one, so the result depends
            // on the bridge's current counts at the moment of the call.
            for (int i = 0; i < groupIndex; i++)
            {
                linearIndex += this.ownBridge.GetItemCount(i);
            }
        }

        /// <summary>
        /// This will calculate the focused item geometry and write it for graphic zoom.
        /// </summary>
        private void CalculateGeometry(FluxView focusedView, int groupIndex, int itemIndex)
        {
            int width, height;
            float scaleX, scaleY;

            // With no focused view, the geometry comes from the bridge's expected size, and the
            // scale is the configured focus scale rather than a measured one.
            if (focusedView == null)
            {
                UnitSize itemUnitSize = this.ownBridge.ExpectedItemUnitSize(groupIndex, itemIndex);
                if (itemUnitSize == null)
                {
                    // Without a unit size, the expected width is used for both sides, so the
                    // fallback area is square.
                    width = height = this.ownBridge.GetExpectedWidth(groupIndex, itemIndex);
                }
                else
                {
                    width = DisplayMetrics.Instance.UnitToPixel(itemUnitSize.Width);
                    height = DisplayMetrics.Instance.UnitToPixel(itemUnitSize.Height);
                }
                scaleX = scaleY = this.ItemFocusScaleValue;
            }
            else
            {
                // Sizes are truncated to whole pixels. The scale is the view's world scale, so
                // parent scaling is included.
                width = (int)focusedView.SizeWidth;
                height = (int)focusedView.SizeHeight;
                scaleX = focusedView.WorldScale.X;
                scaleY = focusedView.WorldScale.Y;
            }
            // focusFollowingView's screen position is treated as the centre, and half the size is
            // subtracted to get the top-left corner. For example, a centre X of 960 and a width of
            // 400 give 760. The division is in float, so a width of 301 gives 150.5.
            GraphicZoomManager.WriteGeometryInfo(
                focusFollowingView.ScreenPosition.X - (float)width / 2, focusFollowingView.ScreenPosition.Y - (float)height / 2,
                width, height, scaleX, scaleY, true);
        }

        /// <summary>
        /// event.
        /// </summary>
        public enum ListEventType
        {
            /// <summary>
            /// Focus changed event on NList.
            /// </summary>
            FocusChange = 0,

            /// <summary>
            /// Focus move out event on NList.
            /// </summary>
            FocusMoveOut = 1,

            /// <summary>
            /// Focus move in event on NList.
            /// </summary>
            FocusMoveIn = 2,

            /// <summary>
            /// Item moved event on NList.
            /// When the focused item is moved, this event will be sent.
            /// </summary>
            ItemMoved = 3,

            /// <summary>
            /// Item deleted event on NList.
            /// When an item is deleted in the list, this event will be sent.
            /// </summary>
            ItemDeleted = 4,

            /// <summary>
            /// Item Inserted event on NList.
            /// When an item is inserted in the list, this event will be sent.
            /// </summary>
            ItemInserted = 5,

            /// <summary>
            /// Group Inserted event on NList.
            /// When a group is inserted in the list, this event will be sent.
            /// </summary>
            GroupInserted = 6,

            /// <summary>
            /// Group removed event on NList.
            /// When a group is removed in the list, this event will be sent.
            /// </summary>
            GroupRemoved = 7,

            /// <summary>
            /// Touch scroll started event on NList.
            /// </summary>
            TouchScrollStarted = 8,

            /// <summary>
            /// Touch scroll finished event on NList.
            /// </summary>
            TouchScrollFinished = 9,

            /// <summary>
            /// Touch edit exit event on NList.
            /// </summary>
            [global::System.Obsolete("Deprecated since 11.11.1. Use EditModeExited instead.")]
            TouchEditExit = 10,

            /// <summary>
            /// ItemFocusLost event on NList.
            /// When the focus is lost, this event will be sent.
            /// </summary>
            ItemFocusLost = 11,

            /// <summary>
            /// ItemFocusGained event on NList.
            /// When the focus is gained, this event will be sent.
            /// </summary>
            ItemFocusGained = 12,

            /// <summary>
            /// ItemDragStarted event on NList.
            /// When the drag is started, this event will be sent.
            /// </summary>
            ItemDragStarted = 13,

            /// <summary>
            /// ItemDragFinished event on NList.
            /// When the drag is finished, this event will be sent.
            /// </summary>
            ItemDragFinished = 14,

            /// <summary>
            /// EditModeExited event on NList.
            /// </summary>
            EditModeExited = 15,
            // Names the settings menu (033) uses: focus gained / moved / lost, focus entering the list, touch scroll, items changed.
            ItemFocused = ItemFocusGained,
            ItemBecomeFocused = ItemFocusGained,
            ItemFocusedKeyEvent = FocusChange,
            ItemFocus = FocusChange,
            GroupItemFocus = FocusChange,
            FocusChanged = FocusChange,
            Focus = FocusChange,
            FocusOverShortcutTab = FocusChange,
            ItemFocusFinished = FocusChange,
            SelectedItemChanged = FocusChange,
            GroupFocus = FocusMoveIn,
            ItemLostFocus = ItemFocusLost,
            ItemUnfocused = ItemFocusLost,
            Blur = ItemFocusLost,
            StartTouchScroll = TouchScrollStarted,
            ItemsChangingEnded = ItemInserted,
            RlistdataReset = ItemDeleted,
        }

        /// <summary>
        /// event.
        /// </summary>
        public class ListEventArgs : global::System.EventArgs
        {
            /// <summary>
            /// One shared instance for all lists. Each GetReusableInstance call resets and hands
            /// out the same object, so a handler that keeps a reference sees it overwritten by the
            /// next event.
            /// </summary>
            private static readonly ListEventArgs reusableInstance = new ListEventArgs() { IsReusable = true };

            internal static ListEventArgs GetReusableInstance()
            {
                // Type, all four params and both data slots are cleared, so no values from the
                // previous event leak into the next one.
                reusableInstance.EventType = ListEventType.FocusChange;
                reusableInstance.param[0] = reusableInstance.param[1] = reusableInstance.param[2] = reusableInstance.param[3] = 0;
                reusableInstance.data[0] = reusableInstance.data[1] = null;
                return reusableInstance;
            }

            /// <summary>
            /// Gets or sets the event type.
            /// </summary>
            public ListEventType EventType { get; set; }
            /// <summary>
            /// Gets or sets the event contents.
            /// </summary>
            public int[] param = new int[4];
            /// <summary>
            /// Gets or sets the event value.
            /// </summary>
            public object[] data = new object[2];

            /// <summary>
            /// Gets whether this instance is reserved or not.
            /// </summary>
            public bool IsReusable { get; private set; } = false;

            internal void SetParam(int first, int second, int third, int fourth = 0)
            {
                // param is a public field and can be set to null from outside, so it is recreated
                // before writing.
                if (param == null)
                {
                    param = new int[4];
                }
                this.param[0] = first;
                this.param[1] = second;
                this.param[2] = third;
                this.param[3] = fourth;
            }
        }

        /// <summary>
        /// LoopMode event.
        /// </summary>
        public enum LoopMode
        {
            /// <summary>
            /// OFF Mode
            /// </summary>
            OFF = 0,
            /// <summary>
            /// AUTO Mode
            /// </summary>
            AUTO = 1,
            // The name the list reports for a looping list.
            ON = AUTO
        }

        private EditModeArrowController EditModeArrowController
        {
            get
            {
                // Created lazily as a horizontal controller. UIDirection is copied only at
                // creation, so later direction changes are not passed on here.
                if (this.editModeArrowController == null)
                {
                    this.editModeArrowController = new EditModeArrowController("Horizontal", true);
                    this.editModeArrowController.UIDirection = this.UIDirection;
                }
                return this.editModeArrowController;
            }
        }
        private int privateColumnUnitGap
        {
            get
            {
                // Gaps are stored as unscaled unit values on the scrollable view. No validation is
                // done here, so negative values pass through.
                return this.scrollableView.ColumnGapUnitOriginal;
            }
            set
            {
                this.scrollableView.ColumnGapUnitOriginal = value;
            }
        }
        private int privateGroupUnitGap
        {
            get
            {
                return this.scrollableView.GroupGapUnitOriginal;
            }
            set
            {
                this.scrollableView.GroupGapUnitOriginal = value;
            }
        }
        private int privateTitleUnitGap
        {
            get
            {
                return this.scrollableView.TitleGapUnitOriginal;
            }
            set
            {
                this.scrollableView.TitleGapUnitOriginal = value;
            }
        }
        private int privateListTitleUnitGap
        {
            get
            {
                return this.scrollableView.ListTitleGapUnitOriginal;
            }
            set
            {
                this.scrollableView.ListTitleGapUnitOriginal = value;
            }
        }

        private Extents privateUnitPadding
        {
            get
            {
                // The getter returns the scrollable view's Extents object itself.
                return this.scrollableView.ListPaddingUnitOriginal;
            }
            set
            {
                // The old padding must be read before the assignment below, because afterwards the
                // comparison would see the new value.
                Extents oldPadding = this.scrollableView.ListPaddingUnitOriginal;
                bool TBChanged = (value.Top != oldPadding.Top) || (value.Bottom != oldPadding.Bottom);
                bool SEChanged = (value.Start != oldPadding.Start) || (value.End != oldPadding.End);

                this.scrollableView.ListPaddingUnitOriginal = value;
                // NeedUpdate is set even when nothing changed or no frame callback is registered.
                // The render event below is only queued when a side actually changed and the
                // callback is registered.
                this.scrollableView.NeedUpdate = true;
                if ((SEChanged || TBChanged) && this.scrollableView.frameUpdateCallbackAdded == true)
                {
                    RenderEvent.UpdateLayoutType type = RenderEvent.UpdateLayoutType.None;
                    // Start/End changes need a horizontal relayout and Top/Bottom changes a
                    // vertical one. When both change, the two flags are combined.
                    if (SEChanged)
                    {
                        type |= RenderEvent.UpdateLayoutType.Horizontal;
                    }
                    if (TBChanged)
                    {
                        type |= RenderEvent.UpdateLayoutType.Vertical;
                    }
                    scrollableView.PutRenderEvent(new RenderEvent
                    {
                        requestType = RenderEvent.EType.LAYOUT_CHANGED,
                        updateLayoutType = type
                    });
                }
            }
        }
    }
}
