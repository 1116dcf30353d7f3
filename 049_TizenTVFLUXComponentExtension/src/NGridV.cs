/*
 * Shows items in a vertical grid whose number of columns comes from the list area's width and the
 * first item's unit size. SetSpanCount works out that column count. It runs while items are
 * initialized and on each layout update. When the count changes, it posts the new value to the
 * grid layout as a render event. The same count is given to nGridUtility, which chooses the target
 * cell for each arrow key. Enter keys become item clicks, and vertical pan gestures scroll the
 * view.
 */
using System;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <pattern>
    /// <designation>Normal</designation>
    /// <group type="L_NGridV"> <description>Normal Grid Vertical</description> </group>
    /// <item type="I_DividerH_Center"></item>
    /// <item type="I_Divider_Emp_Nor_Sol_Hea"></item>
    /// <group type="L_NGridBG"> <description>Normal GridView bg</description> </group>
    /// <item type="I_Div_W980_H4_C36_50"></item>
    /// <item type="I_Div_W4_H510_C36_50"></item>
    /// <item type="I_Div_W190_H4_C36_50"></item>
    /// <item type="I_Div_W4_H130_C36_50"></item>
    /// </pattern>
    ///
    /// <preset type="P_NGridV_01" pattern="C_NGrid_01">
    /// <group type="L_NGridV" />
    /// </preset>
    public class NGridV : ScrollableBase
    {
        /// <summary>
        /// Number of grid columns; it stays 0 until SetSpanCount can measure an item and keeps its
        /// last value when measuring fails.
        /// </summary>
        int spanCount = 0;

        private readonly NGridUtility nGridUtility = null;

        /// <summary>
        /// Constructor of Normal Grid List Vertical
        /// </summary>
        /// <param name="preset">Preset name</param>
        public NGridV(string preset) : base(preset)
        {
            WheelScrollEnabled = true;
            IsChangeItemSizeSupported = false;
            nGridUtility = new NGridUtility();
        }

        /// <summary>
        /// Updates the layout which processes size and layout negotiation.
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();
            // Span count is refreshed first so that Initialize receives the current column count.
            SetSpanCount();
            nGridUtility.Initialize(scrollableView, ownBridge, spanCount);
        }

        /// <summary>
        /// Called when key event is received.
        /// </summary>
        /// <param name="key">the key event</param>
        public override bool OnKey(Key key)
        {
            if (key.State == Key.StateType.Down)
            {
                if (key.KeyPressedName == "Return" || key.KeyPressedName == "KP_Enter")
                {
                    // The Enter key is dispatched as a click on the focused item and consumed,
                    // while every other key falls through to the base handler.
                    DispatchItemClicked("Click", scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex);
                    return true;
                }
            }
            return base.OnKey(key);
        }

        internal override void InitializeItems()
        {
            if (scrollableView is GridScrollableLayoutV gridLayout)
            {
                // The first item's unit size sets the cell width and height for every column and
                // row, so the grid assumes uniform items.
                UnitSize unitSize = ownBridge.ExpectedItemUnitSize(0,0);
                gridLayout.ColmunUnitWidth = unitSize.Width;
                gridLayout.RowUnitHeight = unitSize.Height;
                SetSpanCount();
            }
            base.InitializeItems();
        }

        internal override Radian PangestureDirection => PanGestureDetector.DirectionVertical;

        internal override void OnPanGestureDetected(Object source, PanGestureDetector.DetectedEventArgs e)
        {
            switch (e.PanGesture.State)
            {
                case Gesture.StateType.Started:
                    TouchScrollStarted();
                    break;
                case Gesture.StateType.Continuing:
                    // Only the vertical displacement is used, cast to int, which drops any
                    // fractional part.
                    scrollableView.Scroll((int)e.PanGesture.Displacement.Y, false);
                    UpdateRendering(10);
                    break;
                case Gesture.StateType.Finished:
                    TouchScrollFinished(e.PanGesture.Source, e.PanGesture.ScreenVelocity.Y);
                    break;
                default:
                    break;
            }
        }
        internal override string GetDividerType()
        {
            return "I_DividerH_Center";
        }

        internal override ScrollableLayout CreateScrollableLayout()
        {
            return new GridScrollableLayoutV();
        }

        internal override string ConvertWheelEventToKeyPressedName(View.WheelEventArgs e)
        {
            return GestureDetector.Instance.ConvertWheelEventToVertical(e);
        }

        internal override bool FindItemIndexByDirection(int currentGroupIndex,
            int currentItemIndex, string keyPressName, out int nextGroupIndex, out int nextItemIndex)
        {
            nextGroupIndex = currentGroupIndex;
            nextItemIndex = currentItemIndex;

            if (!IsValidItemIndex(currentGroupIndex, currentItemIndex))
            {
                return false;
            }

            // Under RTL, Right takes the same search that Left takes under LTR, mirroring
            // horizontal navigation; Up and Down are never mirrored.
            if ((keyPressName == "Left" && UIDirection == UIDirection.LTR) ||
                (keyPressName == "Right" && UIDirection == UIDirection.RTL))
            {
                return nGridUtility.FindBestUpForHOrLeftForVView(currentGroupIndex, currentItemIndex, out nextGroupIndex, out nextItemIndex);
            }
            else if ((keyPressName == "Right" && UIDirection == UIDirection.LTR) ||
                (keyPressName == "Left" && UIDirection == UIDirection.RTL))
            {
                return nGridUtility.FindBestDownForHOrRightForVView(currentGroupIndex, currentItemIndex, out nextGroupIndex, out nextItemIndex);
            }
            else if (keyPressName == "Up")
            {
                return nGridUtility.FindBestLeftForHOrUpForVView(currentGroupIndex, currentItemIndex, out nextGroupIndex, out nextItemIndex);
            }
            else if (keyPressName == "Down")
            {
                return nGridUtility.FindBestRightForHOrDownForVView(currentGroupIndex, currentItemIndex, out nextGroupIndex, out nextItemIndex);
            }

            // Any other key name leaves both out indices equal to the current ones and reports
            // that no move was found.
            return false;
        }

        void SetSpanCount()
        {
            if (ownBridge == null)
            {
                return;
            }
            UnitSize firstItemSize = ownBridge.ExpectedItemUnitSize(0, 0);

            // On a null size or a width of zero or less, the method returns early, so spanCount
            // keeps its previous value and no event is posted.
            if (firstItemSize == null || firstItemSize.Width <= 0)
            {
                FluxLogger.ErrorP("The item size of ownBridge.ExpectedItemUnitSize is incorrect!");
                return;
            }

            // When ListArea is null, the loop is skipped, but the previous spanCount is still
            // compared and may be posted.
            var listArea = listPresetBase.ListArea;
            if (listArea != null)
            {
                var areaWidth = listArea.UnitSizeWidth;

                // Worked example: an area of 10 units, item width 3 and gap 1 give 10 → 6 (count
                // 1), then 6 → 2 (count 2); since 2 < 3 the loop stops with 2 columns. The
                // do-while always yields at least one column, even when the area is narrower than
                // an item.
                spanCount = 0;
                do
                {
                    spanCount++;
                    areaWidth -= firstItemSize.Width + ColumnUnitGap;
                }
                while (areaWidth >= firstItemSize.Width);
            }

            // The event is posted only when the count actually differs, so repeated layout updates
            // do not resend it.
            if (scrollableView.SpanCount != spanCount)
            {
                RenderEvent renderEvent = new RenderEvent()
                {
                    requestType = RenderEvent.EType.SPAN_COUNT_CHANGED,
                    spanCount = spanCount,
                };
                scrollableView.PostRenderEvent(renderEvent);
            }
        }
    }
}
