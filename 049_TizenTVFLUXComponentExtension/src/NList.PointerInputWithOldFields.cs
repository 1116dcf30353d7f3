/*
 * Handles pointer input for a list component: hover, touch, pan, flick, tap and long-press
 * gestures, a shared on-screen mouse arrow that pages the list, window attach and detach, and
 * layout and scale updates. Hover events decide whether the MouseArrow singleton is shown. The
 * arrow is anchored to clipRoot and centred vertically on an item's height, and pressing it enters
 * gesture scroll mode and pages the list. While a pan continues, scrollableView scrolls
 * horizontally by the pointer displacement. When the pan finishes, the list either flicks or moves
 * focus back into the visible range. UpdateLayout syncs the container width and view sizes into
 * scrollableView and queues render events when the width or the UI scale factor has changed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Text;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX.Component.Extension
{
    public class NList : Tizen.TV.FLUX.Component.Component, IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// clipRoot is the parent the mouse arrow is attached to, and its ID gates every MouseArrow
        /// call. viewArea is resized to this component, and its PositionY feeds the arrow's
        /// vertical offset.
        /// </summary>
        internal ComponentBase clipRoot, viewArea;

        private DataTemplate itemTemplate;
        /// <summary>
        /// Drives arrow visibility and the arrow's disabled ends. Zero items always hides the
        /// arrow, and one item or fewer disables both ends.
        /// </summary>
        private int totalItemCount = 0;
        private NListBridge ownBridge;

        private ScrollableView scrollableView;

        private bool editModeEnabled = false, needToMoveInFocus = false;

        private readonly MainThreadItems MAIN = new MainThreadItems();
        /// <summary>
        /// Set only on Started and Finished, never on Continuing, so at Finished it still reads
        /// Started for any pan whose start was seen, no matter how many Continuing events came in
        /// between.
        /// </summary>
        private Gesture.StateType lastGestureStateType = Gesture.StateType.Clear;
        /// <summary>
        /// True after the pointer leaves the list's area. It keeps the arrow hidden and stops
        /// offset refreshes until hover starts again.
        /// </summary>
        private bool hoverLeaved = false;
        private int lastTappedIndex = 0; // record to support drag and drop

        public bool EditModeEnabled { get { return editModeEnabled; } }
        public bool EnableMouseArrow { get; set; } = false;
        /// <summary>
        /// The arrow offsets are kept in units and converted with UnitToPixel when the arrow offset
        /// is computed.
        /// </summary>
        private int mouseArrowVerticalOffset = 0;
        private int mouseArrowHorizontalOffset = 0;
        /// <summary>
        /// Compared against DisplayMetrics in UpdateLayout, so items are relaid only when the UI
        /// scale factor has really changed since the last relayout.
        /// </summary>
        private float previousUIScaleFactor = 1;
        public ClippingArea ExpandingClippingArea { get; set; }

        /// <summary>
        /// The size is captured before the base call so the log can show the size before and after
        /// the scale change.
        /// </summary>
        internal override void OnScaleFactorChanged(float scaleFactor)
        {
            float userOldSizeWidth = this.SizeWidth;
            float userOldSizeHeight = this.SizeHeight;

            base.OnScaleFactorChanged(scaleFactor);

            FluxLogger.InfoP("[%d1]    WidthResizePolicy=[%d2]  HeightResizePolicy=[%d3]   Size:   [%f1][%f2]   ===>   [%f3][%f4]",
                (long)this.ID, (long)WidthResizePolicy, (long)HeightResizePolicy, 9999999L, 9999999L, null, null, null, null, null,
                 userOldSizeWidth, userOldSizeHeight, this.SizeWidth, this.SizeHeight);
        }

        public override bool IsScalable { get; set; } = true;

        /// <summary>
        /// Only the first point is read. Returning false leaves the hover event unconsumed. A Leave
        /// or Interrupted reported while the point is still inside the list does not hide the
        /// arrow.
        /// </summary>
        private bool OnHovered(object source, View.HoverEventArgs e)
        {
            switch (e.Hover.GetState(0))
            {
                case PointStateType.Leave:
                case PointStateType.Interrupted:
                    {
                        if (!IsInsidePosition(e.Hover.GetScreenPosition(0)))
                        {
                            hoverLeaved = true;
                            HideMouseArrow();
                        }
                        break;
                    }
                case PointStateType.Started:
                case PointStateType.Finished:
                    {
                        hoverLeaved = false;
                        UpdateMouseArrow();
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// The arrow is hidden if the device is not a mouse, the list is empty, edit mode is on, or
        /// the hover has left. Without fixed focus it is also hidden for a single item or when the
        /// content fits, for example a 1500px page in a 1920px container. Because &amp;&amp; binds
        /// tighter than ||, the single-item case applies only without fixed focus.
        /// </summary>
        private void UpdateMouseArrow()
        {
            if (!EnableMouseArrow)
            {
                return;
            }

            if (InputDeviceManager.Instance.CurrentDevice != CursorMgrUtilExtension.DevClass.Mouse || (!scrollableView.FixedFocus && totalItemCount == 1 || totalItemCount == 0 || EditModeEnabled || hoverLeaved
                || (!scrollableView.FixedFocus && scrollableView.ContainerPixelWidth >= scrollableView.TotalPageWidth)))
            {
                HideMouseArrow();
            }
            else
            {
                ShowMouseArrow();
            }
        }

        private void HideMouseArrow()
        {
            if (!MouseArrow.CheckAvailable(clipRoot.ID))
            {
                return;
            }
            MouseArrow.Instance.HideWithAnimation();

            // Tells scrollableView that the arrow is gone, matching the true set in
            // ShowMouseArrow.
            scrollableView.isMouseArrowVisible = false;
        }

        private void ShowMouseArrow()
        {
            if (!EnableMouseArrow && (totalItemCount == 0))
            {
                return;
            }

            float offsetX, offsetY;
            GetMouseArrowOffset(out offsetX, out offsetY);

            // If the arrow already belongs to this clipRoot, only its offset and layout are
            // refreshed, and a visible arrow is left untouched once the hover has left. Otherwise
            // ResetInfo rebinds the arrow to this list's callbacks and offsets before it is shown.
            if (MouseArrow.Instance.PreParent != null && (MouseArrow.Instance.PreParent.ID == clipRoot.ID))
            {
                if (MouseArrow.Instance.IsVisible)
                {
                    if (!hoverLeaved)
                    {
                        MouseArrow.Instance.UpdateOffset(offsetX, offsetY);
                        MouseArrow.Instance.UpdateLayout();
                    }
                }
                else
                {
                    MouseArrow.Instance.UpdateOffset(offsetX, offsetY);
                    MouseArrow.Instance.UpdateLayout();
                    MouseArrow.Instance.ShowWithAnimation();
                }
            }
            else
            {
                MouseArrow.Instance.ResetInfo(clipRoot, OnMouseArrowExecute, OnMouseCursorHiddenEvent, offsetX, offsetY, MouseArrowType.ArrowBothSide);
                MouseArrow.Instance.ShowWithAnimation();
                MouseArrow.Instance.UpdateLayout();
            }

            scrollableView.isMouseArrowVisible = true;

            //need to be executed after ResetInfo
            SetMouseArrowDisabledProperty();
        }

        /// <summary>
        /// The first flag follows the start of the list and the second follows the end. Example:
        /// with 10 items and 7..9 completely visible, the result is (false, true). A looping list
        /// never disables the end, and disables the start only when both firstIndex and the first
        /// completely visible index are 0.
        /// </summary>
        private void SetMouseArrowDisabledProperty()
        {
            if (!MouseArrow.CheckAvailable(clipRoot.ID))
            {
                return;
            }
            if (totalItemCount <= 1)
            {
                MouseArrow.Instance.SetDisabledProperty(true, true);
            }
            else
            {
                if (scrollableView.flagLooping)
                {
                    MouseArrow.Instance.SetDisabledProperty(scrollableView.firstIndex == 0 && scrollableView.FirstCompletelyVisibleIndex == 0, false);
                }
                else
                {
                    MouseArrow.Instance.SetDisabledProperty(scrollableView.FirstCompletelyVisibleIndex == 0, scrollableView.LastCompletelyVisibleIndex == totalItemCount - 1);
                }
            }
        }

        private void DestroyMouseArrow()
        {
            if (!MouseArrow.CheckAvailable(clipRoot.ID))
            {
                return;
            }
            MouseArrow.Instance.CleanInfo();
            scrollableView.isMouseArrowVisible = false;
        }

        /// <summary>
        /// The item height comes from the component of item 0, else the focused item's component,
        /// else the bridge's expected size for (0,0). With no items or no bridge, viewArea's unit
        /// height is used. Example: clipRoot 300px tall, viewArea at Y=20, top padding 10, item
        /// 200px gives a centre of 20+10+100=130 and offsetY=130-150=-20, plus the vertical offset.
        /// </summary>
        private void GetMouseArrowOffset(out float offsetX, out float offsetY)
        {
            // default value
            offsetX = 0.0f;
            offsetY = 0.0f;
            int itemVerticleUnitSize = 0;

            if (totalItemCount == 0 || ownBridge == null)
            {
                itemVerticleUnitSize = viewArea.UnitSizeHeight;
            }
            else
            {
                Component comp = MAIN.NItems.ElementAtOrDefault(0)?.comp;
                if (comp == null)
                {
                    comp = MAIN.NItems.ElementAtOrDefault(scrollableView.CurrentFocusIndex)?.comp;
                }
                if (comp == null)
                {
                    itemVerticleUnitSize = ownBridge.ExpectedItemUnitSize(0, 0).Height;
                }
                else
                {
                    itemVerticleUnitSize = comp.UnitSizeHeight;
                }
            }


            float centerY = clipRoot.SizeHeight / 2f;
            float focusItemCenterY = viewArea.PositionY + scrollableView.ListPadding.Top + UnitToPixel(itemVerticleUnitSize) / 2f;

            offsetY = focusItemCenterY - centerY + UnitToPixel(mouseArrowVerticalOffset);
            offsetX = UnitToPixel(mouseArrowHorizontalOffset);
        }

        private void OnMouseCursorHiddenEvent(System.Object sender, EventArgs e)
        {

        }

        private void OnMouseArrowExecute(object sender, MouseArrowExecuteEventArgs e)
        {
            // Gesture scroll mode is entered for every arrow event, including MouseUp, before any
            // paging.
            EnterGestureScrollMode();

            MouseArrowItemType mouseArrowType = e.MouseArrowItemType;
            switch (e.MouseArrowEventType)
            {
                case MouseArrowEventType.Started:
                case MouseArrowEventType.ContinuouslyExecuted:
                case MouseArrowEventType.ExecutedDuringMouseDown:
                    {
                        // Only the normal left arrow pages backwards, and every other arrow item
                        // type pages forwards.
                        if (mouseArrowType == MouseArrowItemType.NormalLeftArrow)
                        {
                            MovePreviousPage();
                        }
                        else
                        {
                            MoveNextPage();
                        }
                        break;
                    }

                case MouseArrowEventType.MouseUp:
                default:
                    break;
            }
        }


        /// <summary>
        /// Always returns true. Only the primary mouse button outside edit mode toggles Touched,
        /// which is set on Down and cleared on Up, and other point states leave it unchanged.
        /// </summary>
        private bool OnTouchDetected(Component component, TouchEventArgs e)
        {
            if (editModeEnabled || component == null || e.Touch.GetMouseButton(0) != MouseButton.Primary)
            {
                return true;
            }

            PointStateType pointStateType = e.Touch.GetState(0);

            if (pointStateType == PointStateType.Down)
            {
                component.Touched = true;
            }
            else if (pointStateType == PointStateType.Up)
            {
                component.Touched = false;
            }

            return true;
        }

        private void OnFocusChanged(int focusIndex)
        {
            FluxExLogger.InfoP("[%s1][%d1] change the focus to %d2", ID, focusIndex, 9999999L, 9999999L, 9999999L, Name);
            UpdateFocus(focusIndex, false, true, false, false);
        }

        /// <summary>
        /// With fixed focus, the scroll view's best index is used, and focus is reset when that
        /// index is -1. Otherwise the previous focus is clamped into the visible range. Example:
        /// with items 4..8 visible, a previous focus of 2 becomes 4, 11 becomes 8, and 6 stays 6.
        /// </summary>
        private void SetFocusToClosestFromPrevious()
        {
            // Marks the scroll view for an update before focus moves, so the focus change is
            // rendered.
            scrollableView.NeedUpdate = true;

            if (scrollableView.FixedFocus)
            {
                scrollableView.FindBestFocusLinearIndexSync(out int bestIndex);
                if (bestIndex == -1)
                {
                    scrollableView.ResetFocus();
                }
                else
                {
                    UpdateFocus(bestIndex, false, true, false, false);
                }
            }
            else
            {
                scrollableView.GetFirstLastVisibleIndexSync(out int firstVisibleItemLinearIndex, out int lastVisibleItemLinearIndex, true);
                // If the scroll view cannot report a visible range, the range is recomputed from
                // the completely visible group and item pairs.
                if (firstVisibleItemLinearIndex == -1 || lastVisibleItemLinearIndex == -1)
                {
                    GetFirstAndLastVisibleItemLinearIndex(out firstVisibleItemLinearIndex, out lastVisibleItemLinearIndex);
                }

                // If no item exists at the previous focus index, focus is reset instead of
                // clamped.
                var check = MAIN.NItems.ElementAtOrDefault(scrollableView.PreviousFocusIndex);
                if (check == null)
                {
                    scrollableView.ResetFocus();
                }
                else
                {
                    if (firstVisibleItemLinearIndex == -1 || lastVisibleItemLinearIndex == -1)
                    {
                        scrollableView.ResetFocus();
                    }
                    else
                    {
                        // set the focous index which is in the containee range
                        int nowSelectedIndex;
                        if (scrollableView.PreviousFocusIndex < firstVisibleItemLinearIndex)
                        {
                            nowSelectedIndex = firstVisibleItemLinearIndex;
                        }
                        else if (lastVisibleItemLinearIndex < scrollableView.PreviousFocusIndex)
                        {
                            nowSelectedIndex = lastVisibleItemLinearIndex;
                        }
                        else
                        {
                            nowSelectedIndex = scrollableView.PreviousFocusIndex;
                        }

                        UpdateFocus(nowSelectedIndex, false, true, false, false);
                    }
                }
            }

            int focusedGroup;
            if (ownBridge.GetGroupCount() == 1)
            {
                focusedGroup = 0;
            }
            else
            {
                ConvertMultigroupIndex(scrollableView.CurrentFocusIndex, out focusedGroup, out _);
                ConvertLinearIndex(out focusedGroup, focusedGroup, 0);
            }

            UpdateRendering(1000);
        }

        /// <summary>
        /// Converts the (group, item) pairs of the first and last completely visible items into
        /// linear indices.
        /// </summary>
        private void GetFirstAndLastVisibleItemLinearIndex(out int firstVisibleItemLinearIndex, out int lastVisibleItemLinearIndex)
        {
            GetLastCompleteVisibleItemIndex(out int lastGroupIndex, out int lastItemIndex);
            GetFirstCompleteVisibleItemIndex(out int firstGroupIndex, out int firstItemIndex);

            ConvertLinearIndex(out firstVisibleItemLinearIndex, firstGroupIndex, firstItemIndex);
            ConvertLinearIndex(out lastVisibleItemLinearIndex, lastGroupIndex, lastItemIndex);
        }

        /// <summary>
        /// The pan is ignored in edit mode, for non-primary buttons, and without fixed focus when
        /// the content is narrower than the container minus horizontal padding. Example: a 1920px
        /// container with 40px padding on each side leaves 1840px, so a 1800px page ignores pans.
        /// </summary>
        private void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            if (editModeEnabled)
            {
                return;
            }

            if (!GestureDetector.Instance.IsPrimaryMouseButton(e.PanGesture))
            {
                return;
            }

            if (!scrollableView.FixedFocus && scrollableView.TotalPageWidth < scrollableView.ContainerPixelWidth - scrollableView.ListPadding.Left - scrollableView.ListPadding.Right)
            {
                return;
            }

            switch (e.PanGesture.State)
            {
                case Gesture.StateType.Started:
                    {
                        FluxExLogger.DebugP("[%d1] - State : Started", ID);
                        lastGestureStateType = Gesture.StateType.Started;
                        EnterGestureScrollMode();

                        // The event carries an empty int[4] payload for both the start and the
                        // finish of a touch scroll.
                        ListEvent?.Invoke(this, new ListEventArgs()
                        {
                            EventType = ListEventType.TouchScrollStarted,
                            param = new int[4]
                        });

                        break;
                    }
                case Gesture.StateType.Continuing:
                    {
                        // Only the horizontal displacement is applied, and vertical movement is
                        // discarded.
                        scrollableView.Scroll((int)e.PanGesture.ScreenDisplacement.X, 0, true);
                        scrollableView.NeedUpdate = true;
                        UpdateRendering(100);
                        break;
                    }
                case Gesture.StateType.Finished:
                    {
                        FluxExLogger.DebugP("[%d1] - State : Finished", ID);
                        bool flickRequested = false;

                        if (lastGestureStateType == Gesture.StateType.Started)
                        {
                            flickRequested = DoFlick(e);
                        }

                        // When no flick was issued, focus is settled now and gesture scroll mode
                        // ends here. After a flick, this handler leaves gesture scroll mode on.
                        if (!flickRequested)
                        {
                            SetFocusToClosestFromPrevious();
                            scrollableView.GestureScrollMode = false;
                        }

                        UpdateRendering(2000);
                        lastGestureStateType = Gesture.StateType.Finished;

                        ListEvent?.Invoke(this, new ListEventArgs()
                        {
                            EventType = ListEventType.TouchScrollFinished,
                            param = new int[4]
                        });

                        break;
                    }
            }
        }

        /// <summary>
        /// A flick is tried only for touch sources, or for any source when the FLICK_ENABLE
        /// environment variable is "1". The distance is FlickWeight times the horizontal velocity
        /// and is scrolled only if its magnitude reaches 5 units in pixels. The return value tells
        /// the caller whether a scroll was issued.
        /// </summary>
        private bool DoFlick(PanGestureDetector.DetectedEventArgs e)
        {
            string flickDebugEnable = Environment.GetEnvironmentVariable("FLICK_ENABLE");

            if (e.PanGesture.Source == Gesture.SourceType.Touch || flickDebugEnable == "1")
            {
                int distanceFlicked = (int)(Constants.FlickWeight * e.PanGesture.ScreenVelocity.X);
                if (Math.Abs(distanceFlicked) >= UnitToPixel(5))
                {
                    scrollableView.Scroll(distanceFlicked, 0, false, (uint)Constants.FlickDuration);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Releases any pressed component with the pressed-to-normal animation enabled only for
        /// that release, and disables the animation again at the end. It clears focus flags and
        /// refreshes focus on the current index when that index maps to a group and item.
        /// </summary>
        private void EnterGestureScrollMode()
        {
            // press type
            if (PressedComponent != null)
            {
                Component.EnablePressedToNormalAnimation = true;
                PressedComponent.Touched = false;
            }

            int focusedIndex = scrollableView.CurrentFocusIndex;
            scrollableView.FlagFocus = false;
            needToMoveInFocus = false;

            if (ConvertMultigroupIndex(focusedIndex, out int focusedGroup, out int focusedRelativeIndex))
            {
                UpdateFocus(focusedIndex, true, false, true, false);
            }

            scrollableView.GestureScrollMode = true;
            Component.EnablePressedToNormalAnimation = false;
        }

        /// <summary>
        /// Only a single-touch gesture with the primary button counts. Started marks the component
        /// long-pressed and dispatches LongPressExecute, and Finished clears the mark.
        /// </summary>
        private void OnLongPressGestureDetector(Component component, EventArgs eventArgs)
        {
            var e = eventArgs as LongPressGestureDetector.DetectedEventArgs;
            if (e != null)
            {
                if (!GestureDetector.Instance.IsPrimaryMouseButton(e.LongPressGesture))
                {
                    return;
                }
                if (e.LongPressGesture.NumberOfTouches == 1 && (e.LongPressGesture.State == Gesture.StateType.Started))
                {
                    component.TouchLongPressed = true;
                    OnGestureDetector(component, "LongPressExecute");
                }
                else if (e.LongPressGesture.NumberOfTouches == 1 && e.LongPressGesture.State == Gesture.StateType.Finished)
                {
                    component.TouchLongPressed = false;
                }
            }
        }

        /// <summary>
        /// Components whose ID maps to no index are dropped. Otherwise the index is recorded before
        /// the click is dispatched.
        /// </summary>
        private void OnGestureDetector(Component component, string type)
        {
            int index = FindIndexByComponentID(component.ID);
            if (index == -1)
            {
                return;
            }

            lastTappedIndex = index;
            DispatchItemClicked(type, index);
        }

        private void OnTapGestureDetector(Component component, EventArgs eventArgs)
        {
            var e = eventArgs as TapGestureDetector.DetectedEventArgs;
            if (e != null)
            {
                if (!GestureDetector.Instance.IsPrimaryMouseButton(e.TapGesture))
                {
                    return;
                }
                OnGestureDetector(component, "Execute");
            }
        }

        /// <summary>
        /// Unsubscribes from visibility, disconnects the renderer and clears the window and
        /// windowID, so the null check in NList_AddedToWindow re-attaches on the next add.
        /// </summary>
        private void NList_RemovedFromWindow(object sender, EventArgs e)
        {
            if (scrollableView != null && scrollableView.window != null)
            {
                FluxExLogger.WarnP("[%d1] Pause FrameUpdateCallback", (uint)scrollableView.ID);

                scrollableView.window.VisibilityChanged -= OnWindowVisibilityChanged;
                scrollableView.DisconnectRenderer();
                scrollableView.window = null;
                scrollableView.windowID = 0;
            }

            FluxExLogger.InfoP("Removed from window");
        }

        /// <summary>
        /// Acts only when no window is attached, so repeated add events do not subscribe twice. If
        /// Window.Get fails, window stays null and a later add retries.
        /// </summary>
        private void NList_AddedToWindow(object sender, EventArgs e)
        {
            if (scrollableView != null && scrollableView.window == null)
            {
                FluxExLogger.WarnP("[%d1] Resume FrameUpdateCallback", (uint)scrollableView.ID);

                scrollableView.window = Window.Get(this);
                if (scrollableView.window == null)
                {
                    FluxExLogger.ErrorP("[%d1] Window.Get(this) returned null");
                    return;
                }

                scrollableView.window.VisibilityChanged += OnWindowVisibilityChanged;
                scrollableView.windowID = TVWindow.GetResourceID(scrollableView.window);
                scrollableView.ConnectRenderer();
            }

            if (scrollableView != null)
            {
                FluxExLogger.InfoP("Added to window : %d1", scrollableView.windowID);
            }
        }

        private void OnWindowVisibilityChanged(object sender, Window.VisibilityChangedEventArgs e)
        {
            if (e.Visibility)
            {
                // The reset flag is cleared before NotifiedResetData runs, so a pending reset is
                // done once per return to visibility.
                if (scrollableView.IsResetRequired)
                {
                    FluxExLogger.InfoP("[%s1] Need to call Reset", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, Name);
                    scrollableView.IsResetRequired = false;

                    NotifiedResetData();
                }

                scrollableView.IsAppPaused = false;
            }
            else
            {
                scrollableView.IsAppPaused = true;
            }
        }

        /// <summary>
        /// Relays out every group divider and every item component that exists, then queues a
        /// SCALE_FACTOR_CHANGED render event so the scroll view recomputes with the new scale.
        /// </summary>
        private void ScaleFactorChangedInternal()
        {
            foreach (NListGroupItem value in MAIN.GroupItems.Values)
            {
                if (value.divider != null)
                {
                    value.divider.UpdateLayout();
                }
            }

            foreach (NListItem item in MAIN.NItems)
            {
                if ((item != null) && (item.comp != null))
                {
                    item.comp.UpdateLayout();
                }
            }

            RenderEvent renderEvent = new RenderEvent();
            renderEvent.requestType = RenderEvent.EType.SCALE_FACTOR_CHANGED;
            this.scrollableView.PutRenderEvent(renderEvent);
            UpdateRendering(50);
        }

        public override void UpdateLayout()
        {
            FluxExLogger.InfoP("[%d2]+[%s1]:UpdateLayout is called new Unit width [%d1], IsScalable=%s2 currentUIScaleFactor=%f1  DisplayMetrics.Instance.UIScaleFactor=%f2",
                            this.UnitSizeWidth, this.ID, 9999999L, 9999999L, 9999999L, this.Name,
                            this.IsScalable ? "true" : "false", null, null, null,
                            previousUIScaleFactor, Tizen.TV.FLUX.DisplayMetrics.Instance.UIScaleFactor);
            // The old width is captured before it is overwritten, so a CONTAINER_SIZE_CHANGED
            // event is queued only on a real pixel change.
            int oldContainerWidth = scrollableView.ContainerPixelWidth;
            this.scrollableView.ContainerPixelWidth = this.UnitToPixel(this.UnitSizeWidth);
            // The clipping area is updated after the new container width is set. viewArea is then
            // sized to this component before the base layout runs.
            this.ExpandingClippingArea.UpdateClippingArea(this, this.clipRoot, this.viewArea);
            this.viewArea.SizeWidth = this.SizeWidth;
            this.viewArea.SizeHeight = this.SizeHeight;
            base.UpdateLayout();
            // A bindable bridge is created lazily, only when an item template exists and no bridge
            // has been set.
            if (this.ownBridge == null && this.itemTemplate != null)
            {
                this.SetBridge(new NBindableBridge());
            }
            // previousUIScaleFactor is updated only after the relayout, so a later UpdateLayout at
            // the same factor skips it. A non-scalable list never updates it.
            if (this.IsScalable && (previousUIScaleFactor != DisplayMetrics.Instance.UIScaleFactor))
            {
                ScaleFactorChangedInternal();
                previousUIScaleFactor = Tizen.TV.FLUX.DisplayMetrics.Instance.UIScaleFactor;
            }
            if (oldContainerWidth != this.scrollableView.ContainerPixelWidth)
            {
                RenderEvent renderEvent = new RenderEvent();
                renderEvent.requestType = RenderEvent.EType.CONTAINER_SIZE_CHANGED;
                this.scrollableView.PutRenderEvent(renderEvent);
            }

            // Scroll shadows are reinitialised and rendering requested on every layout pass,
            // whether or not the width or the scale changed.
            InitScrollShadows();
            UpdateRendering(50);
        }
    }
}
