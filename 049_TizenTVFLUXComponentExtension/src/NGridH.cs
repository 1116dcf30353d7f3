/*
 * Builds the horizontal N-Grid on top of ScrollableBase. It works out how many rows fit in the
 * list area, sets up a grid or editable grid layout, and routes keys, pan gestures and wheel
 * events into focus moves, scrolling, page turns or edit actions. spanCount is computed by
 * SetSpanCount from the list area height and the item unit size. It is shared with the layout
 * through a SPAN_COUNT_CHANGED render event, with NGridUtility for focus search, and with the
 * edit-mode code. Presets whose name contains "Edit" get the editable layout and page turning
 * instead of free touch scrolling.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// A base class for the horizontal N-Grid.
    /// </summary>
    public partial class NGridH : ScrollableBase
    {
        /// <summary>
        /// The vertical offset for the mouse arrow bind property.
        /// </summary>
        [EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public static readonly BindableProperty MouseArrowVerticalOffsetProperty;

        /// <summary>
        /// The horizontal offset for the mouse arrow bind property.
        /// </summary>
        [EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public static readonly BindableProperty MouseArrowHorizontalOffsetProperty;

        static NGridH()
        {
            // Both properties stay null unless XAML is in use. This is why the public offset
            // properties check FluxApplication.IsUsingXaml before calling GetValue or SetValue.
            MouseArrowVerticalOffsetProperty = null;
            MouseArrowHorizontalOffsetProperty = null;

            // Bindable properties are only created when XAML is used
            if (FluxApplication.IsUsingXaml == false)
                return;

            // Changes are written into the private backing property, and the default value is read
            // from it, so the bindable value starts from whatever the field holds.
            MouseArrowVerticalOffsetProperty = BindableProperty.Create(nameof(MouseArrowVerticalOffset), typeof(int), typeof(NGridH), default(int),
                BindingMode.OneWay, null, propertyChanged: SetMouseArrowVerticalOffset, propertyChanging: null, coerceValue: null, defaultValueCreator: GetMouseArrowVerticalOffset);

            MouseArrowHorizontalOffsetProperty = BindableProperty.Create(nameof(MouseArrowHorizontalOffset), typeof(int), typeof(NGridH), default(int),
                BindingMode.OneWay, null, propertyChanged: SetMouseArrowHorizontalOffset, propertyChanging: null, coerceValue: null, defaultValueCreator: GetMouseArrowHorizontalOffset);
        }

        private static void SetMouseArrowVerticalOffset(object bindable, object oldValue, object newValue)
        {
            var interface_impl = (NGridH)bindable;
            interface_impl.privateMouseArrowVerticalOffset = (int)newValue;
        }

        private static object GetMouseArrowVerticalOffset(object bindable)
        {
            var interface_impl = (NGridH)bindable;
            return interface_impl.privateMouseArrowVerticalOffset;
        }
        private static void SetMouseArrowHorizontalOffset(object bindable, object oldValue, object newValue)
        {
            var interface_impl = (NGridH)bindable;
            interface_impl.privateMouseArrowHorizontalOffset = (int)newValue;
        }

        private static object GetMouseArrowHorizontalOffset(object bindable)
        {
            var interface_impl = (NGridH)bindable;
            return interface_impl.privateMouseArrowHorizontalOffset;
        }

        private int spanCount = 0;
        /// <summary>
        /// Created empty in the constructor; it receives the layout, bridge and span count only in
        /// UpdateLayout.
        /// </summary>
        private readonly NGridUtility nGridUtility = null;

        public NGridH(string preset) : base(preset)
        {
            dragHoldInterval = 1000;
            IsChangeItemSizeSupported = false;
            
            nGridUtility = new NGridUtility();
        }

        public override void UpdateLayout()
        {
            // The span count is recomputed after the base layout update and before NGridUtility is
            // initialized, so focus search gets the current row count.
            base.UpdateLayout();
            SetSpanCount();
            nGridUtility.Initialize(scrollableView, ownBridge, spanCount);
        }

        public override bool OnKey(Key key)
        {
            // Only key-down events are handled here. In edit mode every key-down is consumed,
            // including keys that ProcessEditEvent ignores, so none of them reach base.OnKey.
            if (key.State == Key.StateType.Down)
            {
                if (scrollableView.IsEditMode)
                {
                    ProcessEditEvent(key.KeyPressedName);
                    return true;
                }

                // Outside edit mode, Return and keypad Enter raise a Click for the focused item
                // and are consumed.
                if (key.KeyPressedName == "Return" || key.KeyPressedName == "KP_Enter")
                {
                    DispatchItemClicked("Click", scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex);
                    return true;
                }
            }
            return base.OnKey(key);
        }

        public bool EnableMouseArrow
        {
            get
            {
                return listPresetBase.MouseArrowEnabled;
            }

            set
            {
                // Only false is applied: it clears MouseArrowEnabled and turns off hover input and
                // LeaveRequired. Setting true returns without any change.
                if (value)
                    return;
                listPresetBase.MouseArrowEnabled = value;
                InputEnabler["Hover"] = false;
                LeaveRequired = false;
            }
        }

        /// <summary>
        /// The vertical offset for the mouse arrow.
        /// </summary>
        /// <remarks>This property is for the XAML support. Use this property in XAML</remarks>
        public int MouseArrowVerticalOffset
        {
            get
            {
                // Uses the bindable property when XAML is in use and the private field otherwise,
                // matching whether the static constructor created the property.
                if (FluxApplication.IsUsingXaml)
                    return (int)GetValue(MouseArrowVerticalOffsetProperty);
                else
                    return privateMouseArrowVerticalOffset;
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                    SetValue(MouseArrowVerticalOffsetProperty, value);
                else
                    privateMouseArrowVerticalOffset = value;
            }
        }
        /// <summary>
        /// The horizontal offset for the mouse arrow.
        /// </summary>
        /// <remarks>This property is for the XAML support. Use this property in XAML</remarks>
        public int MouseArrowHorizontalOffset
        {
            get
            {
                if (FluxApplication.IsUsingXaml)
                    return (int)GetValue(MouseArrowHorizontalOffsetProperty);
                else
                    return privateMouseArrowHorizontalOffset;
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                    SetValue(MouseArrowHorizontalOffsetProperty, value);
                else
                    privateMouseArrowHorizontalOffset = value;
            }
        }

        internal override void InitializeItems()
        {
            // The unit size of item 0 in group 0 sets the column width and row height for the
            // whole grid. The span count is computed before base.InitializeItems runs.
            if (scrollableView is GridScrollableLayoutH gridLayout)
            {
                UnitSize unitSize = ownBridge.ExpectedItemUnitSize(0, 0);
                gridLayout.ColmunUnitWidth = unitSize.Width;
                gridLayout.RowUnitHeight = unitSize.Height;

                SetSpanCount();
            }

            base.InitializeItems();
        }

        internal override void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            switch (e.PanGesture.State)
            {
                case Gesture.StateType.Started:
                    // Edit presets skip touch scrolling when the gesture starts and continues, and
                    // react only when it finishes, by turning a page.
                    if (presetName.Contains("Edit"))
                        break;
                    TouchScrollStarted();
                    break;

                case Gesture.StateType.Continuing:
                    if (presetName.Contains("Edit"))
                        break;
                    scrollableView.Scroll((int)e.PanGesture.Displacement.X, false);
                    UpdateRendering(10);

                    break;

                case Gesture.StateType.Finished:
                    if (presetName.Contains("Edit"))
                    {
                        FluxExLogger.InfoP("Pangesture ScreenVelocity: {%f1}", e.PanGesture.ScreenVelocity.X);
                        // The sign of the horizontal velocity picks the page: a positive velocity
                        // goes to the previous page in LTR and to the next page in RTL. Zero
                        // velocity turns no page.
                        if ((e.PanGesture.ScreenVelocity.X > 0 && UIDirection == UIDirection.LTR) || (e.PanGesture.ScreenVelocity.X < 0 && UIDirection == UIDirection.RTL))
                        {
                            MoveToPreviousPage();
                        }
                        else if ((e.PanGesture.ScreenVelocity.X < 0 && UIDirection == UIDirection.LTR) || (e.PanGesture.ScreenVelocity.X > 0 && UIDirection == UIDirection.RTL))
                        {
                            MoveToNextPage();
                        }
                    }
                    else
                    {
                        TouchScrollFinished(e.PanGesture.Source, e.PanGesture.ScreenVelocity.X);
                    }

                    SetMouseArrowDisabledProperty();
                    // After every finished pan, the mouse arrow is hidden if the finishing
                    // position lies outside the root layout's width or height.
                    if (e.PanGesture.Position.X < 0 || e.PanGesture.Position.Y < 0 || e.PanGesture.Position.X > ((FluxView)listPresetBase.RootLayout).SizeWidth ||
                        e.PanGesture.Position.Y > ((FluxView)listPresetBase.RootLayout).SizeHeight)
                    {
                        HideMouseArrow();
                    }
                    break;
            }
        }

        internal override string GetDividerType()
        {
            return "I_DividerV";
        }

        internal override ScrollableLayout CreateScrollableLayout()
        {
            // Uses the same "Edit" preset-name test as EnterEditMode and the pan handler, so the
            // choice of layout and the edit handling follow the same presets.
            if (presetName.Contains("Edit"))
            {
                return new EditableGridScrollableLayoutH();
            }
            else
                return new GridScrollableLayoutH();
        }

        internal override string ConvertWheelEventToKeyPressedName(View.WheelEventArgs e)
        {
            return GestureDetector.Instance.ConvertWheelEventToHorizontal(e, false);
        }

        internal override bool FindItemIndexByDirection(int currentGroupIndex, int currentItemIndex, string keyPressName, out int nextGroupIndex, out int nextItemIndex)
        {
            // The outputs start as the current position, so a false return leaves them unchanged.
            // Invalid indexes, and key names other than the four directions, return false.
            nextGroupIndex = currentGroupIndex;
            nextItemIndex = currentItemIndex;

            if (!IsValidItemIndex(currentGroupIndex, currentItemIndex))
                return false;

            // Left and Right are mapped through UIDirection before a search is chosen, so in RTL a
            // Right key calls the left-side search.
            if ((keyPressName == "Left" && UIDirection == UIDirection.LTR) || (keyPressName == "Right" && UIDirection == UIDirection.RTL))
            {
                return nGridUtility.FindBestLeftForHOrUpForVView(currentGroupIndex, currentItemIndex, out nextGroupIndex, out nextItemIndex);
            }
            else if ((keyPressName == "Right" && UIDirection == UIDirection.LTR) || (keyPressName == "Left" && UIDirection == UIDirection.RTL))
            {
                return nGridUtility.FindBestRightForHOrDownForVView(currentGroupIndex, currentItemIndex, out nextGroupIndex, out nextItemIndex);
            }
            else if (keyPressName == "Up")
            {
                return nGridUtility.FindBestUpForHOrLeftForVView(currentGroupIndex, currentItemIndex, out nextGroupIndex, out nextItemIndex);
            }
            else if (keyPressName == "Down")
            {
                return nGridUtility.FindBestDownForHOrRightForVView(currentGroupIndex, currentItemIndex, out nextGroupIndex, out nextItemIndex);
            }

            return false;
        }

        internal override string GetNextKeyName()
        {
            return "Right";
        }

        private void SetSpanCount()
        {
            // Returns early, leaving spanCount and the layout unchanged, when there is no bridge
            // or the first item's height is missing or not positive.
            if (ownBridge == null)
                return;

            UnitSize itemConfigSize = ownBridge.ExpectedItemUnitSize(0, 0);

            if (itemConfigSize == null || itemConfigSize.Height <= 0)
            {
                FluxLogger.ErrorP("The item size of ownBridge.ExpectedItemUnitSize is incorrect!");
                return;
            }

            ComponentBase guide = listPresetBase.ListArea;
            if (guide != null)
            {
                // Counts the rows that fit, with at least one. Each row takes the item height plus
                // RowUnitGap, and another row is added while the remaining height still fits an
                // item. For example, with height 10, item 3 and gap 1, 6 remains after one row and
                // 2 after two, which is less than 3, so spanCount is 2.
                int parentSizeY = ((FluxView)guide).UnitSizeHeight;
                spanCount = 0;
                do
                {
                    spanCount++;
                    parentSizeY -= (itemConfigSize.Height + RowUnitGap);
                } while (parentSizeY >= itemConfigSize.Height);
            }

            // The layout is told only when its span count differs. If ListArea is null, the
            // previous spanCount is compared instead.
            if (scrollableView.SpanCount != spanCount)
            {
                RenderEvent renderCommand = new RenderEvent()
                {
                    requestType = RenderEvent.EType.SPAN_COUNT_CHANGED,
                    spanCount = spanCount
                };
                scrollableView.PostRenderEvent(renderCommand);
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
                this.mouseArrowVerticalOffset = value;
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
                // Negative horizontal offsets are ignored and the old value is kept, while the
                // vertical offset accepts any value.
                if (value < 0)
                    return;
                this.mouseArrowHorizontalOffset = value;
            }
        }

    }
}
