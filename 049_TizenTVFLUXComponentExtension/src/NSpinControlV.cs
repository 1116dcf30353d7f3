/*
 * Builds a vertical spin control: a set number of text rows shown through a scrollable layout,
 * with the focused row held in place and optional up and down arrows and a highlight taken from
 * the preset. SetBridgeData is the entry point. It runs Initialize to size the control and
 * configure the SpinControlScrollableLayoutV supplied by CreateScrollableLayout, then installs an
 * NSpinControlBridge holding the data. Property setters copy their values into fields, the preset,
 * the bridge and the layout, and several of them recompute the container height. Up and Down keys,
 * arrow presses and pan gestures all end in UpdateFocus on group 0, wrapping at either end when
 * looping is on.
 */
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Up, Down 방향키를 눌러서 Item을 옵션을 변경할 수 있는, Vertical 방향 SpinControl입니다.
    /// </summary>
    /// \image html nspincontrolv.png
    /// NListBridge Class 를 Child Class로 가지며, ListInfo를 통해 Item에 대한 정보를 관리합니다. \n
    /// Item에 대한 Dataset은 의무적으로 존재해야하며, NListBridge로부터 구현된 Bridge를 통해 데이터를 등록해야합니다. \n
    ///
    public class NSpinControlV : ScrollableBase
    {
        /// <summary>
        /// Item의 갯수를 정의한 Enum 타입 VisibleItemCount
        /// </summary>
        public enum VisibleItemCount
        {
            /// <summary>
            /// The numeric values are the row counts stored in the preset and the layout, so Five
            /// stores 5.
            /// </summary>
            Seven = 7,
            Five = 5,
            Three = 3
        }
        /// <summary>
        /// Item의 정렬 위치를 정의한 Enum 타입 ItemHorizontalAlignType
        /// </summary>
        public enum ItemHorizontalAlignType
        {
            Left,
            Center,
            Right,
        }

        /// <summary>
        /// The bridge made by the latest SetBridgeData call; the rest of the class reads the
        /// installed bridge through ownBridge.
        /// </summary>
        private NSpinControlBridge nSpinControlBridge;
        /// <summary>
        /// Typed layout cached in Initialize. Until it is set, the focus moves return false.
        /// </summary>
        private SpinControlScrollableLayoutV spinControlScrollableLayoutV;
        private CNSpinControlV01 nSpinPreset;

        private readonly bool fixedFocus = true;
        /// <summary>
        /// Kept in a field so Initialize can pass it to a new layout. SetBridgeData may clear it
        /// when the items do not exceed the visible count.
        /// </summary>
        private bool isLooping = true;
        private bool arrowEnabled = true;
        private bool highlightEnabled = true;
        private ItemHorizontalAlignType itemAlign = ItemHorizontalAlignType.Center;

        /// <summary>
        /// NSpinControlV 를 생성하고, 연결된 Preset의 컴포넌트를 생성합니다. \n
        /// </summary>
        /// <param name="preset"> 클래스에 연결된 Preset의 컴포넌트. FluxComponent에 등록된 것이여야 합니다.</param>
        public NSpinControlV(string preset = "C_NSpinControlV_01") : base(preset)
        {
            WheelScrollEnabled = true;

            if (this.preset == null)
            {
                // Construction fails with ArgumentNullException when the base constructor leaves
                // no preset for the given name.
                throw new global::System.ArgumentNullException("preset was wrong : " + preset);
            }

            if ((this.preset) is CNSpinControlV01)
            {
                nSpinPreset = this.preset as CNSpinControlV01;
            }
        }

        /// <summary>
        /// Scroll 방향으로 보여지는 Item의 갯수에 대한 설정값입니다. \n
        /// </summary>
        public VisibleItemCount VisibleCount
        {
            get
            {
                // Read straight from the preset, so it returns the last value set even before any
                // data exists.
                return (VisibleItemCount)nSpinPreset.VisibleItemCount;
            }
            set
            {
                nSpinPreset.VisibleItemCount = (int)value;

                // Height depends on the row count, so it is recomputed before the layout is given
                // the new count.
                UnitSizeHeight = CalculatedContainerHeight();

                if (scrollableView is SpinControlScrollableLayoutV)
                {
                    (scrollableView as SpinControlScrollableLayoutV).visibleItemCount = nSpinPreset.VisibleItemCount;
                }
            }
        }

        /// <summary>
        /// Item을 무한으로 순환 시킬지에 대한 설정값 입니다.
        /// Item의 수가 VisibleCount와 같거나 적을 경우, 내부적으로 이 값을 false로 설정합니다.
        /// </summary>
        public bool IsLooping
        {
            get
            {
                return isLooping;
            }
            set
            {
                // The field keeps the value so a later Initialize can pass it to a new layout.
                isLooping = value;

                if (scrollableView is SpinControlScrollableLayoutV)
                {
                    (scrollableView as SpinControlScrollableLayoutV).IsLooping = value;
                }
            }
        }

        /// <summary>
        /// 위, 아래 화살표의 표시 여부에 대한 설정값입니다.
        /// </summary>
        public bool ArrowEnabled
        {
            get
            {
                return arrowEnabled;
            }
            set
            {
                arrowEnabled = value;

                var sv = scrollableView as SpinControlScrollableLayoutV;
                if (sv != null)
                {
                    sv.arrowEnabled = value;
                }

                // Arrows add their height plus four row gaps to the container, so the height is
                // recomputed whenever they are toggled.
                UnitSizeHeight = CalculatedContainerHeight();

                UpdateArrowItem();
            }
        }

        /// <summary>
        /// Item의 Text를 출력하는 정렬 위치에 대한 설정값입니다.
        /// </summary>
        public ItemHorizontalAlignType ItemHorizontalAlign
        {
            get
            {
                return itemAlign;
            }
            set
            {
                // An equal value returns early and skips a full rebind.
                if (itemAlign == value)
                {
                    return;
                }
                itemAlign = value;

                NSpinControlBridge nSpinControlBridge = ownBridge as NSpinControlBridge;
                if (nSpinControlBridge != null)
                {
                    nSpinControlBridge.itemAlign = value;

                    // OnBindItemView reads itemAlign, so resetting rebinds every row with the new
                    // alignment.
                    nSpinControlBridge.ResetData();
                }

                // The arrows follow the text alignment through the main layout's Align.
                UpdateArrowItemAlign();
            }
        }

        /// <summary>
        /// Bridge를 통해 입력한 데이터의 Item에 대해 중앙에 위치한 Item의 Index에 대한 설정값입니다.
        /// 따라서, 값을 0으로 설정하면 Bridge를 통해 입력한 데이터 dataList의 Item[0]부터 보여지게 되고, 2로 설정하면 dataList의 Item[2]가 중안에 보여지게 됩니다.
        /// (필요에 따라, ScrollTo(ItemIndex)를 호출하여 화면을 전환시킬 수 있습니다.)
        /// </summary>
        public int CurrentItemIndex
        {
            get
            {
                SpinControlScrollableLayoutV layout = scrollableView as SpinControlScrollableLayoutV;
                if (layout != null)
                {
                    return layout.FocusedItemIndex;
                }
                else
                {
                    // Returns -1 when no spin layout exists, for example before any data is set.
                    return -1;
                }
            }
            set
            {
                int targetIndex = value;

                // clamp index
                if (targetIndex >= ownBridge?.GetItemCount(0))
                {
                    // An index past the end is clamped to the last item, so 9 with five items
                    // becomes 4. Without a bridge the lifted comparison is false, and only
                    // negative values are changed.
                    targetIndex = (ownBridge.GetItemCount(0) - 1);
                }
                else if (targetIndex < 0)
                {
                    targetIndex = 0;
                }

                var sv = scrollableView as SpinControlScrollableLayoutV;
                if (sv != null)
                {
                    // The layout's index is set first and focus is then moved there. Without a
                    // layout the value is dropped.
                    sv.currentItemIndex = targetIndex;

                    UpdateFocus(0, targetIndex);
                }
            }
        }

        /// <summary>
        /// NSpinControl의 Padding값에 대한 설정입니다.
        /// </summary>
        public Extents UnitPadding
        {
            get
            {
                return nSpinPreset.UnitPadding;
            }
            set
            {
                nSpinPreset.UnitPadding = value;

                var sv = scrollableView as SpinControlScrollableLayoutV;
                if (sv != null)
                {
                    // An existing layout gets the new padding straight away. A later Initialize
                    // reads it from the preset.
                    sv.spinPadding = nSpinPreset.UnitPadding;
                }
            }
        }

        /// <summary>
        /// UI 업데이트
        /// </summary>
        public override void UpdateLayout()
        {
            // The base pass lays out first, and the clip area is then narrowed from the values
            // that pass left.
            base.UpdateLayout();

            if (nSpinPreset.ClipRoot != null)
            {
                if (arrowEnabled)
                {
                    // With arrows, the clip area starts below the top arrow, its two gaps and the
                    // top padding, and it loses both arrows, their four gaps and both paddings.
                    // For example, arrow 4, gap 1 and padding 2 and 2 move it down 8 and shrink it
                    // by 16.
                    nSpinPreset.ClipRoot.UnitPositionY += nSpinPreset.ArrowUnitSizeHeight + nSpinPreset.UnitPadding.Top + (RowUnitGap * 2);
                    nSpinPreset.ClipRoot.UnitSizeHeight -= ((nSpinPreset.ArrowUnitSizeHeight + (RowUnitGap * 2)) * 2) + nSpinPreset.UnitPadding.Top + nSpinPreset.UnitPadding.Bottom;
                }
                else
                {
                    // Without arrows, only the top and bottom padding are removed.
                    nSpinPreset.ClipRoot.UnitPositionY += nSpinPreset.UnitPadding.Top;
                    nSpinPreset.ClipRoot.UnitSizeHeight -= nSpinPreset.UnitPadding.Top + nSpinPreset.UnitPadding.Bottom;
                }

                // ListArea is offset by the negative of the clip's Y and given the full
                // main-layout height, which cancels the shift applied to the clip area.
                nSpinPreset.ListArea.UnitPositionY = -nSpinPreset.ClipRoot.UnitPositionY;
                nSpinPreset.ListArea.UnitSizeHeight = nSpinPreset.MainLayout.UnitSizeHeight;
            }
        }

        /// <summary>
        /// NSpinControl에 list로 묶인 데이터셋을 등록하고, 데이터셋의 Item[0]부터 노출시킵니다.
        /// </summary>
        /// <param name="dataList">NSpinControlItemData 클래스로 이루어진 리스트</param>
        public void SetBridgeData(List<NSpinControlItemData> dataList)
        {
            FluxExLogger.Info($"SetBridge called {itemAlign}");

            // Null or empty data only logs an error; the current bridge and layout stay as they
            // were.
            if ((dataList == null) || (dataList.Count == 0))
            {
                FluxExLogger.Error("SetBridge called, dataList is null!");
            }
            else
            {
                // Initialize runs first because it computes the preset's item width, which is then
                // given to the new bridge.
                Initialize();

                nSpinControlBridge = new NSpinControlBridge(dataList);

                nSpinControlBridge.ListInfo.FixedFocus = fixedFocus;
                nSpinControlBridge.ListInfo.PushBackEnabled = false;
                nSpinControlBridge.itemAlign = itemAlign;
                nSpinControlBridge.itemSize = nSpinPreset.ItemSize;

                SetBridge(nSpinControlBridge);

                // Looping is turned off when every item fits, for example 3 items with Five
                // visible. It is never turned back on here for larger data.
                if (ItemCount <= nSpinPreset.VisibleItemCount)
                {
                    IsLooping = false;
                };
            }
        }

        /// @cond
        /// <summary>
        /// Key 이벤트 핸들러
        /// @endcond
        /// </summary>
        public override bool OnKey(Key key)
        {
            // Only key-down of Up or Down is handled. The return value tells whether the key was
            // used, and it is false at an end when not looping.
            if (key.State == Key.StateType.Down)
            {
                if (key.KeyPressedName == "Up")
                {
                    return UpdateFocusToPrevItem();
                }
                else if (key.KeyPressedName == "Down")
                {
                    return UpdateFocusToNextItem();
                }
            }

            return false;
        }

        /// @cond
        /// <summary>
        /// Dispose This object.
        /// @endcond
        /// </summary>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            if (spinControlScrollableLayoutV != null)
            {
                spinControlScrollableLayoutV.Dispose();
                spinControlScrollableLayoutV = null;
            }

            // The highlight is created by the preset in Initialize and released here.
            if (nSpinPreset.Highlight != null)
            {
                nSpinPreset.Highlight.Dispose();
                nSpinPreset.Highlight = null;
            }

            // Arrow handlers are removed so the preset's arrows no longer call into this control.
            if (nSpinPreset.PrevArrow != null && nSpinPreset.NextArrow != null)
            {
                nSpinPreset.PrevArrow.Execute -= ArrowPrevExecute;
                nSpinPreset.NextArrow.Execute -= ArrowNextExecute;
            }

            base.Dispose(type);
        }

        internal bool HighlightEnabled
        {
            get
            {
                return highlightEnabled;
            }

            set
            {
                // Show or Hide applies at once. Initialize also hides a newly created highlight
                // when this is false.
                highlightEnabled = value;

                if (highlightEnabled)
                {
                    nSpinPreset.Highlight?.Show();
                }
                else
                {
                    nSpinPreset.Highlight?.Hide();
                }
            }
        }

        internal bool TextOpacityEffectEnabled
        {
            set
            {
                // Stored in the preset so Initialize can pass it to a new layout. An existing
                // layout is updated and its focused row is rendered again.
                nSpinPreset.TextOpacityEffectEnabled = value;

                var sv = scrollableView as SpinControlScrollableLayoutV;
                if (sv != null)
                {
                    sv.opacityEnabled = value;

                    UpdateItemsOpacity();
                }
            }
        }

        internal int ItemPadding
        {
            get
            {
                return nSpinPreset.ItemPadding;
            }
            set
            {
                nSpinPreset.ItemPadding = value;
            }
        }

        private void Initialize()
        {
            FluxExLogger.Info($"Start NSpinControlV Initialize");

            ColumnUnitGap = 0;

            // Height is computed from the preset first. A width of 0 or less falls back to 39
            // units.
            UnitSizeHeight = CalculatedContainerHeight();

            if (UnitSizeWidth <= 0)
            {
                UnitSizeWidth = 39;
            }


            // Item width is what remains after the side padding and the item padding on both
            // sides. For example, width 39, padding 2 and 2 and item padding 1 give 33.
            nSpinPreset.ItemSize.Width = UnitSizeWidth - nSpinPreset.UnitPadding.Start - nSpinPreset.UnitPadding.End - (nSpinPreset.ItemPadding * 2);

            if (nSpinPreset.MainLayout != null)
            {
                // The main layout's padding uses the same terms as the item-width subtraction
                // above.
                nSpinPreset.MainLayout.LayoutParam.Padding.Left = nSpinPreset.UnitPadding.Start + nSpinPreset.ItemPadding;
                nSpinPreset.MainLayout.LayoutParam.Padding.Right = nSpinPreset.UnitPadding.End + nSpinPreset.ItemPadding;
                nSpinPreset.MainLayout.LayoutParam.Padding.Top = (int)nSpinPreset.UnitPadding.Top;
                nSpinPreset.MainLayout.LayoutParam.Padding.Bottom = (int)nSpinPreset.UnitPadding.Bottom;
            }

            UpdateArrowItem();

            // The layout gets pixel values converted from units, plus the flags kept in fields,
            // and then lays itself out once.
            spinControlScrollableLayoutV = scrollableView as SpinControlScrollableLayoutV;
            if (spinControlScrollableLayoutV != null)
            {
                spinControlScrollableLayoutV.arrowSize = UnitToPixel(nSpinPreset.ArrowUnitSizeHeight);
                spinControlScrollableLayoutV.visibleItemCount = nSpinPreset.VisibleItemCount;
                spinControlScrollableLayoutV.itemHeight = UnitToPixel(nSpinPreset.ItemSize.Height);
                spinControlScrollableLayoutV.itemGap = UnitToPixel(RowUnitGap);
                spinControlScrollableLayoutV.opacityEnabled = nSpinPreset.TextOpacityEffectEnabled;
                spinControlScrollableLayoutV.arrowEnabled = arrowEnabled;
                spinControlScrollableLayoutV.IsLooping = isLooping;
                spinControlScrollableLayoutV.FixedFocus = true;
                spinControlScrollableLayoutV.UpdateLayout();
            }

            // The highlight is created after the layout is configured and is hidden at once when
            // highlighting is off.
            nSpinPreset.CreateHighlight();

            if (!highlightEnabled)
            {
                nSpinPreset.Highlight?.Hide();
            }

            if (nSpinPreset.PrevArrow != null && nSpinPreset.NextArrow != null)
            {
                // Handlers are removed before they are added, so repeated SetBridgeData calls
                // leave one subscription each.
                nSpinPreset.PrevArrow.Execute -= ArrowPrevExecute;
                nSpinPreset.NextArrow.Execute -= ArrowNextExecute;
                nSpinPreset.PrevArrow.Execute += ArrowPrevExecute;
                nSpinPreset.NextArrow.Execute += ArrowNextExecute;
            }
        }

        private void UpdateArrowItem()
        {
            if (nSpinPreset.PrevArrow != null && nSpinPreset.NextArrow != null)
            {
                if (!arrowEnabled)
                {
                    nSpinPreset.PrevArrow.Hide();
                    nSpinPreset.NextArrow.Hide();
                }
                else
                {
                    UpdateArrowItemAlign();

                    nSpinPreset.PrevArrow.Show();
                    nSpinPreset.NextArrow.Show();
                }
            }
        }

        private void UpdateArrowItemAlign()
        {
            // Alignment is applied only while arrows are shown.
            if (!arrowEnabled)
            {
                return;
            }

            // Left and Center map directly. Any other value, which is Right, aligns right.
            if (itemAlign == ItemHorizontalAlignType.Left)
            {
                nSpinPreset.MainLayout.LayoutParam.Align = Aligns.LEFT;
            }
            else if (itemAlign == ItemHorizontalAlignType.Center)
            {
                nSpinPreset.MainLayout.LayoutParam.Align = Aligns.CENTER;
            }
            else
            {
                nSpinPreset.MainLayout.LayoutParam.Align = Aligns.RIGHT;
            }

            nSpinPreset.MainLayout.UpdateLayout();
        }

        private void ArrowPrevExecute(object sender, Component.ExecuteEventArgs e)
        {
            UpdateFocusToPrevItem();
        }

        private void ArrowNextExecute(object sender, Component.ExecuteEventArgs e)
        {
            UpdateFocusToNextItem();
        }

        private bool UpdateFocusToPrevItem()
        {
            FluxExLogger.Info($"UpdateFocusToPrevItem called.");

            if (spinControlScrollableLayoutV == null)
            {
                // Without a configured layout, as before SetBridgeData, nothing moves and the key
                // is not used.
                return false;
            }

            // Without looping, the first item stops movement. With looping, index 0 of 5 items
            // wraps to 4.
            if (!isLooping && spinControlScrollableLayoutV.FocusedItemIndex == 0)
            {
                return false;
            }
            else
            {
                int newIndex = spinControlScrollableLayoutV.FocusedItemIndex - 1;

                if (newIndex < 0)
                {
                    newIndex = ownBridge.GetItemCount(0) - 1;
                }

                UpdateFocus(0, newIndex);
                return true;
            }
        }

        private bool UpdateFocusToNextItem()
        {
            FluxExLogger.Info($"UpdateFocusToNextItem called.");

            if (spinControlScrollableLayoutV == null)
            {
                return false;
            }

            // Without looping, the last item stops movement. With looping, index 4 of 5 items
            // wraps to 0.
            if (!isLooping && spinControlScrollableLayoutV.FocusedItemIndex == (ownBridge.GetItemCount(0) - 1))
            {
                return false;
            }
            else
            {
                int newIndex = spinControlScrollableLayoutV.FocusedItemIndex + 1;

                if (newIndex >= ownBridge.GetItemCount(0))
                {
                    newIndex = 0;
                }

                UpdateFocus(0, newIndex);
                return true;
            }
        }

        internal override ScrollableLayout CreateScrollableLayout()
        {
            // Supplies the layout type that Initialize and the property setters expect when they
            // cast scrollableView.
            return new SpinControlScrollableLayoutV();
        }

        internal override void UpdateFocus(int focusGroupIndex, int focusItemIndex, bool focusMovedIn = false, bool focusMovedOut = false)
        {
            base.UpdateFocus(focusGroupIndex, focusItemIndex, focusMovedIn, focusMovedOut);
        }

        internal override string ConvertWheelEventToKeyPressedName(Tizen.NUI.BaseComponents.View.WheelEventArgs e)
        {
            // Wheel input is mapped to vertical key names.
            return GestureDetector.Instance.ConvertWheelEventToVertical(e);
        }

        internal override void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            switch (e.PanGesture.State)
            {
                case Gesture.StateType.Started:
                    TouchScrollStarted();
                    break;
                case Gesture.StateType.Continuing:
                    // While dragging, the layout scrolls by the pan's vertical displacement and a
                    // render update is requested.
                    spinControlScrollableLayoutV.Scroll((int)e.PanGesture.Displacement.Y, false);
                    UpdateRendering(10);
                    break;
                case Gesture.StateType.Finished:
                    // On release the scroll is finished with the pan's velocity, and the row at
                    // the center then becomes the focused item.
                    TouchScrollFinished(e.PanGesture.Source, e.PanGesture.ScreenVelocity.Y);
                    int newIndex;
                    spinControlScrollableLayoutV.GetCenterItemIndex(out newIndex);
                    UpdateFocus(0, newIndex);
                    break;
                default:
                    break;
            }
        }

        internal override bool FindItemIndexByDirection(int currentGroupIndex, int currentItemIndex, string keyPressName,
                                     out int nextGroupIndex, out int nextItemIndex)
        {
            // Outputs start at the current position, so every false return leaves them unchanged.
            // Only group 0's item count is used for wrapping.
            nextGroupIndex = currentGroupIndex;
            nextItemIndex = currentItemIndex;

            if (!IsValidItemIndex(currentGroupIndex, currentItemIndex))
            {
                return false;
            }

            if (!IsValidDirection(keyPressName))
            {
                return false;
            }

            if (keyPressName == "Up")
            {
                // Same wrap rules as UpdateFocusToPrevItem and UpdateFocusToNextItem. For example,
                // Up from 0 of 5 items gives 4 when looping.
                if (!isLooping && currentItemIndex == 0)
                {
                    return false;
                }
                else
                {
                    nextItemIndex = currentItemIndex - 1;

                    if (nextItemIndex < 0)
                    {
                        nextItemIndex = ownBridge.GetItemCount(0) - 1;
                    }

                    return true;
                }
            }
            else if (keyPressName == "Down")
            {
                if (!isLooping && currentItemIndex == (ownBridge.GetItemCount(0) - 1))
                {
                    return false;
                }
                else
                {
                    nextItemIndex = currentItemIndex + 1;

                    if (nextItemIndex >= ownBridge.GetItemCount(0))
                    {
                        nextItemIndex = 0;
                    }

                    return true;
                }
            }

            // A valid direction other than Up or Down is not handled here.
            return false;
        }

        private void UpdateItemsOpacity()
        {
            var layout = scrollableView as SpinControlScrollableLayoutV;
            if (layout != null)
            {
                var focusedItemIndex = layout.FocusedItemIndex;
                // Only the focused row is refreshed, and only when its index is within the current
                // item count.
                if (focusedItemIndex >= 0 && focusedItemIndex < ItemCount)
                {
                    var item = GetItem(0, focusedItemIndex);
                    if (item != null)
                    {
                        // An UPDATE render event for that row, with morphing off, is posted to the
                        // layout, and rendering is then requested.
                        RenderEvent update = new RenderEvent() { requestType = RenderEvent.EType.UPDATE };
                        update.uid = item.UID;
                        update.update.compId = item.ItemView.ID;
                        update.indexGroup = 0;
                        update.indexItem = focusedItemIndex;
                        update.update.morphingOn = false;
                        layout.PostRenderEvent(update);

                        UpdateRendering(100);
                    }
                }
            }
        }

        private int CalculatedContainerHeight()
        {
            // Height in units is rows plus the gaps between rows plus vertical padding. For
            // example, 5 rows of 7 with gap 1 and no padding give 35 + 4 = 39.
            var height = nSpinPreset.VisibleItemCount * nSpinPreset.ItemSize.Height +
                   RowUnitGap * (nSpinPreset.VisibleItemCount - 1) +
                   nSpinPreset.UnitPadding.Top + nSpinPreset.UnitPadding.Bottom;

            if (arrowEnabled)
            {
                // Arrows add two arrow heights and four gaps, so arrow 4 with gap 1 adds 12.
                height += (nSpinPreset.ArrowUnitSizeHeight * 2 + RowUnitGap * 4);
            }

            return height;
        }

        /// <summary>
        /// Counts group 0 only, and is zero when no bridge is set.
        /// </summary>
        private int ItemCount => ownBridge == null ? 0 : ownBridge.GetItemCount(0);
    }
}
