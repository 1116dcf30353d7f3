/*
 * Manages the list's lifecycle. It logs the item and group state, applies a UI direction change,
 * and handles focus gain and loss. On focus changes it turns the scroll view's linear focus index
 * into group and item indices and raises ListEvent. It also tears everything down on explicit
 * disposal and fills MAIN.NItems from the bridge. Each INSERT batch goes to scrollableView as a
 * render event. Most paths end in UpdateRendering, which keeps focusFollowingView rendering for a
 * while and marks scrollableView dirty so the queued render events get processed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Animation = Tizen.NUI.Animation;

namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class NList : Component , IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// Writes a snapshot of MAIN.NItems and MAIN.GroupItems to the log. Missing components,
        /// titles or dividers are logged as 0 or an empty name instead of being dereferenced, so a
        /// partly bound list can still be dumped.
        /// </summary>
        private void PrintItemInfo()
        {
            FluxExLogger.InfoP("[%d1][%s1] >>>>>>>>>>>>> Begin ", ID, Name);
            FluxExLogger.InfoP("    MAIN.Items count=%d1", MAIN.NItems.Count);
            // Counts null entries too, so the logged ITEM index always matches the position in
            // MAIN.NItems.
            int i_idx = 0;
            if( MAIN.NItems.Count > 0)
            {
                foreach (NListItem i in MAIN.NItems)
                {
                    if( i != null)
                    {
                        FluxExLogger.InfoP("         ITEM-[%d1]  ID[%d2] uid[%d3] type=[%s1] needFocus=[%f4] completeBind=[%f5] Item.PositionX[%f1]/CurrentPosition.X[%f2]/Width[%f3]", i_idx, i.comp != null?i.comp.ID:0, i.uid, i.type, i.comp != null?i.comp.PositionX:0, i.comp != null?i.comp.CurrentPosition.X:0, i.comp != null?i.comp.SizeWidth:0, i.needFocus?1.0:0.0, i.completeBind?1.0:0.0);
                    }
                    else
                    {
                        FluxExLogger.InfoP("         ITEM-[%d1] is NULL", i_idx);
                    }
                    i_idx++;
                }
            }
            FluxExLogger.InfoP("    MAIN.GroupItems count=%d1", MAIN.GroupItems.Count);
            if(MAIN.GroupItems.Count > 0)
            {
                // GroupItems is probed by key from 0 to Count-1, not enumerated. With keys {0, 2},
                // Count is 2, so key 1 is logged as not found and key 2 is never printed.
                for(int i_loop = 0; i_loop < MAIN.GroupItems.Count; i_loop++)
                {
                    NListGroupItem item = null;
                    if( MAIN.GroupItems.TryGetValue(i_loop , out item) && item != null)
                    {
                        FluxExLogger.InfoP("         GroupItem[%d3] groupTitle[%d1,%s1] divider[%d2,%s2] groupTitleType[%s3]", item.groupTitle != null? item.groupTitle.ID:0, item.groupTitle != null? item.groupTitle.Name:"", item.divider != null? item.divider.ID:0, item.divider != null? item.divider.Name:"", i_loop, item.groupTitleType);
                    }
                    else
                    {
                        FluxExLogger.InfoP("         GroupItem[%d1] is not found", i_loop);
                    }
                }
            }
            FluxExLogger.InfoP("[%d1][%s1] >>>>>>>>>>>>> End ", ID, Name);
        }

        /// <summary>
        /// Pushes the current UIDirection to the edit-mode arrows and to every group title. It then
        /// relayouts and queues a UI_DIRECTION_CHANGED render event so the scroll view follows the
        /// new direction.
        /// </summary>
        private void ApplyUIDirection()
        {
            if (editModeArrowController != null)
            {
                editModeArrowController.UIDirection = UIDirection;
            }

            foreach (KeyValuePair<int, NListGroupItem> i in MAIN.GroupItems)
            {
                NListGroupItem item = i.Value;

                if (item == null || item.groupTitle == null)
                {
                    continue;
                }

                // Group titles pivot on their bottom leading edge: BottomLeft for LTR, BottomRight
                // for any other direction.
                item.groupTitle.PivotPoint = (UIDirection == UIDirection.LTR) ? PivotPoint.BottomLeft : PivotPoint.BottomRight;
            }

            UpdateLayout();

            RenderEvent e = new RenderEvent
            {
                requestType = RenderEvent.EType.UI_DIRECTION_CHANGED
            };
            e.uiDirection = UIDirection;
            scrollableView.PutRenderEvent(e);

            FluxExLogger.InfoP("is called [%s1]", FluxExLogger.EnumToString(UIDirection));
            // Uses a duration of 500 rather than the default 1000, which is enough to pick up the
            // queued direction event.
            UpdateRendering(500);
        }

        /// <summary>
        /// Drops every pending event: the listM2M list, the queueR2M queue and the pending bind
        /// requests. The queue is emptied by dequeuing and discarding items until TryDequeue fails.
        /// </summary>
        private void ClearEvent()
        {
            listM2M.Clear();
            while (queueR2M.TryDequeue(out var e)) ;
            pendingBindRequest.Clear();
        }


        /// <summary>
        /// Runs once per instance; later calls return at the Disposed check. Only explicit disposal
        /// unhooks handlers and destroys child views; both dispose types still reach base.Dispose.
        /// Timer and hover handlers are removed first, so their callbacks cannot run against views
        /// that are being destroyed further down.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                RenderDelayTimer.Instance.Tick -= OnRenderDelayTimerTick;
                HoverEvent -= OnHovered;

                DestroyMouseArrow();

                // The edit-mode owner is cleared only when it is this list, so another list that
                // is in edit mode keeps it.
                if (currentEditModeInstance == this)
                {
                    currentEditModeInstance = null;
                }

                // Window callbacks are removed only when the scroll view still holds a window;
                // otherwise there is nothing to unsubscribe from.
                if (scrollableView.window != null)
                {
                    FluxExLogger.DebugP("Removed InterceptTouchEvent callback");
                    scrollableView.window.InterceptTouchEvent -= OnWindowInterceptTouchEvent;
                    scrollableView.window.VisibilityChanged -= OnWindowVisibilityChanged;
                }

                if (editModeArrowController != null)
                {
                    editModeArrowController.Dispose();
                    editModeArrowController = null;
                }

                landingFinished = null;

                if (panGestureDetector != null)
                {
                    panGestureDetector.Detected -= OnPanGestureDetected;
                    panGestureDetector.Detach(this);
                    panGestureDetector = null;
                }

                ClearDragTimers();

                ClearItemDragGestureDetector();
                // Wheel scrolling is turned off through its property, and only when it is
                // currently enabled.
                if (EnableWheelScroll)
                {
                    EnableWheelScroll = false;
                }

                // The bridge is unbound while scrollableView still exists, because that view is
                // disposed and nulled a few steps later.
                if (ownBridge != null && scrollableView != null)
                {
                    UnbindBridge();
                }

                FocusGained -= RTList_FocusGained;
                FocusLost -= RTList_FocusLost;
                Execute -= OnTileExecute;
                LongPressExecute -= OnTileLongPressExecute;
                AddedToWindow -= NList_AddedToWindow;
                RemovedFromWindow -= NList_RemovedFromWindow;
                DestroyScrollShadows();

                DestroyUtility.DestroyView(ref itemArea);

                if(scrollableView != null)
                {
                    // The follower is released before scrollableView itself: the follow target is
                    // reset to 0, the view is detached, then disposed.
                    if(focusFollowingView != null)
                    {
                        scrollableView.FollowComponentID = 0;
                        scrollableView.Detach(focusFollowingView);
                        focusFollowingView.Dispose();
                        focusFollowingView = null;
                    }

                    // The action callbacks are cleared before the scroll view is detached and
                    // disposed, so it no longer calls back into this list.
                    scrollableView.ProcessEventAction = null;
                    scrollableView.PutEventAction = null;
                    scrollableView.FocusChangeAction = null;
                    Detach(scrollableView);
                    scrollableView.Dispose();
                    scrollableView = null;
                }

                // viewArea and clipRoot are destroyed only after scrollableView has been disposed.
                DestroyUtility.DestroyView(ref viewArea);
                DestroyUtility.DestroyView(ref clipRoot);

                visibilityChecker = null;
                EventManager.ClearIdleEvents(this.ID);
                LastItemBindRequestedCallback = null;

                DestroyGraphicZoomUpdateTimer();
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Creates the item-drag pan detector only on the first call and limits it to horizontal
        /// pans; later calls keep the existing detector. It is not attached to any view here.
        /// </summary>
        private void CreateItemDragGestureDetector()
        {
            if( itemDragDetector == null)
            {
                itemDragDetector = new PanGestureDetector();
                itemDragDetector.Detected += OnItemDragPanGestureDetected;
                itemDragDetector.AddDirection( PanGestureDetector.DirectionHorizontal);
            }
        }

        /// <summary>
        /// Undoes CreateItemDragGestureDetector: unsubscribes, detaches from all views, disposes
        /// and nulls the detector. A second call does nothing.
        /// </summary>
        private void ClearItemDragGestureDetector()
        {
            if(itemDragDetector != null)
            {
                itemDragDetector.Detected -= OnItemDragPanGestureDetected;
                itemDragDetector.DetachAll();
                itemDragDetector.Dispose();
                itemDragDetector = null;
            }
        }

        private void RTList_FocusLost(object sender , EventArgs e)
        {
            isFirstFocusIn = false;

            // When the focus was lost through the first touch, gesture scrolling is enabled for
            // the touch interaction.
            if (InputDeviceManager.Instance.FocusLostByFirstTouch)
            {
                scrollableView.GestureScrollMode = true;
            }

            // Edit mode ends on focus loss only when the focus effect is on and the loss did not
            // come from a touch, so a touch keeps the list in edit mode.
            if (editModeEnabled == true)
            {
                if (InputDeviceManager.Instance.FocusEffectEnabled == true && !InputDeviceManager.Instance.FocusLostByFirstTouch)
                {
                    ExitEditModePrivate(true, false);
                }
            }

            int focusIndex = scrollableView.CurrentFocusIndex;
            scrollableView.FlagFocus = false;

            needToMoveInFocus = false;
            FluxExLogger.InfoP("NLIST_FOCUS [%s1] - FocusLost is called - focusIndex [%d1]", focusIndex, Name);

            // The FocusMoveOut event is sent only for an index that converts to a valid group and
            // item. Its last two parameters are 0, whereas FocusMoveIn uses -1.
            if (ConvertMultigroupIndex(focusIndex, out var groupIndex, out var itemIndex) == true)
            {
                UpdateFocus(focusIndex, true, false, false, false);
                FluxExLogger.InfoP("NLIST_FOCUS [%s1] - Send MoveOut Event index: %d1 groupIndex:%d2 itemIndex:%d3", focusIndex, groupIndex, itemIndex, Name);

                if (ListEvent != null)
                {
                    // The event args come from GetReusableInstance and are refilled on each send.
                    NList.ListEventArgs listArgs = NList.ListEventArgs.GetReusableInstance();
                    listArgs.EventType = NList.ListEventType.FocusMoveOut;
                    listArgs.SetParam(groupIndex, itemIndex, 0, 0);
                    ListEvent?.Invoke(this, listArgs);
                }
            }

            if(listTitleComponent != null)
            {
                listTitleComponent.KillFocus();
            }
        }
        /// <summary>
        /// Marks the list focused and picks the index to focus. After a first key press, the index
        /// is pulled into the visible range. A move-in event is then sent, or the move is deferred
        /// through needToMoveInFocus when the index or its component is not ready.
        /// </summary>
        private void RTList_FocusGained(object sender , EventArgs e)
        {
            isFirstFocusIn = true;
            int focusIndex = scrollableView.CurrentFocusIndex;

            //Check if this is the first key event for focus gained
            if (InputDeviceManager.Instance.FocusGainedByFirstKey)
            {
                //We should not scroll while the focus is moving
                scrollableView.GestureScrollMode = false;
                // The call with (false, false) gives the upper visible index, and the call with
                // (true, true) gives the lower one. If the visible items are 5..9, a current index
                // of 2 becomes 5, 12 becomes 9 and 7 stays 7. Only the local focusIndex changes,
                // not scrollableView.CurrentFocusIndex.
                int upper = visibilityChecker.FindVisibleItemIndex(MAIN.NItems, clipRoot, WorldScale.X, false, false);
                if (upper != -1 && scrollableView.CurrentFocusIndex <= upper)
                {
                    focusIndex = upper;
                }
                else
                {
                    int lower = visibilityChecker.FindVisibleItemIndex(MAIN.NItems, clipRoot, WorldScale.X, true, true);
                    if (lower != -1 && scrollableView.CurrentFocusIndex >= lower)
                    {
                        focusIndex = lower;
                    }
                }
            }
            // Only one list is kept in edit mode: gaining focus ends edit mode on any other list
            // that holds it.
            if (currentEditModeInstance != null)
            {
                if( currentEditModeInstance != this)
                {
                    if (currentEditModeInstance.EditModeEnabled == true)
                    {
                        currentEditModeInstance.ExitEditModePrivate(true, false);
                    }
                }
            }

            // Gesture scrolling is turned off on every focus gain, not only after a first key
            // press.
            scrollableView.GestureScrollMode = false;

            scrollableView.FlagFocus = true;

            FluxExLogger.InfoP("NLIST_FOCUS [%s1] - FocusGained is called - focusIndex [%d1]", focusIndex, Name);
            //Check if multi index data are right
            if (ConvertMultigroupIndex(focusIndex, out var groupIndex, out var itemIndex))
            {
                SendMoveInEvent(focusIndex);
                // The item's component may not be bound yet. In that case the move-in event is
                // still sent, but the focus update is deferred by setting needToMoveInFocus.
                if (MAIN.NItems.ElementAtOrDefault(focusIndex)?.comp != null)
                {
                    UpdateFocus(focusIndex, false, true, false, false);
                }
                else
                {
                    FluxExLogger.InfoP("NLIST_FOCUS [%s1] - Component is NULL - focusIndex [%d1] needToMove TRUE", focusIndex, Name);
                    needToMoveInFocus = true;
                }
            }
            else
            {
                FluxExLogger.InfoP("NLIST_FOCUS [%s1] - Invalid Index :: focusIndex[%d1] needToMove TRUE", focusIndex, Name);
                needToMoveInFocus = true;
            }

            if(listTitleComponent != null)
            {
                listTitleComponent.SetFocus();
            }
        }

        /// <summary>
        /// Raises FocusMoveIn with the group and item indices for focusIndex, but only when
        /// ListEvent has subscribers. The result of the conversion is not checked here; callers
        /// validate the index first.
        /// </summary>
        private void SendMoveInEvent(int focusIndex)
        {
            if (ListEvent != null)
            {
                ConvertMultigroupIndex(focusIndex, out int groupIndex, out int itemIndex);
                FluxExLogger.InfoP("NLIST_FOCUS [%s1] - Send MoveIn Event index:%d1 groupIndex:%d2 itemIndex:%d3", focusIndex, groupIndex, itemIndex, Name);

                NList.ListEventArgs listArgs = NList.ListEventArgs.GetReusableInstance();
                listArgs.EventType = NList.ListEventType.FocusMoveIn;
                listArgs.SetParam(groupIndex, itemIndex, -1, -1);
                ListEvent.Invoke(this, listArgs);
            }
        }

        /// <summary>
        /// Keeps focusFollowingView rendering for the given duration through
        /// RenderingBehaviorManager and marks scrollableView dirty. The default duration is 1000.
        /// </summary>
        private void UpdateRendering(int duration = 1000)
        {
            RenderingBehaviorManager.Instance.UpdateRendering(focusFollowingView, duration);
            FluxExLogger.DebugP("isDirty = true");
            scrollableView.isDirty = true;
        }

        /// <summary>
        /// Returns false while MAIN.NItems is empty, which tells InitializeItem to build the items
        /// from the bridge. Otherwise it flags scrollableView for a refresh and keeps rendering
        /// active for 4000.
        /// </summary>
        private bool ApplyListInfo()
        {
            if (MAIN.NItems.Count <= 0)
            {
                FluxExLogger.ErrorP("[RECYCLER] Name [%s1] RETURN false MAIN.NItems.Count < 0", Name);
                return false;
            }
            FluxExLogger.DebugP("is called");
            scrollableView.isDirty = true;
            scrollableView.NeedUpdate = true;
            UpdateRendering(4000);

            return true;

        }

        /// <summary>
        /// Fills an empty list from ownBridge. Each group's items become new NListItem entries with
        /// fresh UIDs, and each non-empty group is sent to scrollableView as one INSERT render
        /// event.
        /// </summary>
        private void InitializeItem()
        {
            FluxExLogger.InfoP("[RTLIST] InitializeItem start : %d1", totalItemCount);

            int count = 0;
            int left = scrollableView.ListPadding.Left;
            int top = scrollableView.ListPadding.Top;

            UnitSize size;

            int prevIndex = 0;

            bool result = ApplyListInfo();
            if (result == false)
            {
                int totalCount = 0;

                // The loop condition asks the bridge for the group count again on every pass;
                // groupCount is used only for logging.
                int groupCount = ownBridge.GetGroupCount();
                FluxExLogger.InfoP("groupCount : %d1", groupCount);
                for (int i = 0; i < ownBridge.GetGroupCount(); i++)
                {
                    int itemCount = ownBridge.GetItemCount(i);

                    // Empty groups are skipped without an event, and the linear indices of later
                    // groups follow on without a gap.
                    if (itemCount == 0)
                    {
                        FluxExLogger.WarnP("[%d1] ItemCount is zero. ", this.ID);
                        continue;
                    }

                    int[] uids = new int[itemCount];
                    int[] width = new int[itemCount];
                    int[] height = new int[itemCount];

                    // prevIndex is the linear index of the group's first item. For groups of 3, 0
                    // and 2 items, the events carry (linearIndex 0, group 0, count 3) and
                    // (linearIndex 3, group 2, count 2).
                    prevIndex = totalCount;
                    for (count = 0; count < itemCount; count++)
                    {
                        NListItem item = new NListItem
                        {
                            uid = GetUID()
                        };

                        uids[count] = item.uid;
                        // A unit size from the bridge is preferred. Otherwise the expected pixel
                        // width is converted to units and the height is sent as 0.
                        size = ownBridge.ExpectedItemUnitSize(i, count);
                        if (size != null)
                        {
                            width[count] = size.Width;
                            height[count] = size.Height;
                        }
                        else
                        {
                            width[count] = PixelToUnit(ownBridge.GetExpectedWidth(i, count));
                            //The height value is not fixed. It would be changed when the real item is created.
                            height[count] = 0;
                        }
                        // Each item records its expected unit width; the same widths go into the
                        // INSERT event below.
                        item.expectedUnitSizeWidth = width[count];
                        MAIN.NItems.Add(item);

                        totalCount++;
                    }
                    // The group's items are inserted from item 0 with motion disabled, so the
                    // initial fill is not animated.
                    RenderEvent e = new RenderEvent
                    {
                        requestType = RenderEvent.EType.INSERT,
                        linearIndex = prevIndex,
                        indexGroup = i,
                        indexItem = 0,
                        enableMotion = false
                    };

                    e.insert.count = itemCount;
                    e.insert.uid = uids;
                    e.insert.width = width;
                    e.insert.height = height;
                    scrollableView.PutRenderEvent(e);

                }
            }

            // Runs on both paths; when items already existed, ApplyListInfo has already requested
            // the same 4000 duration.
            UpdateRendering(4000);
        }

        /// <summary>
        /// Handles a size change of a bound item component. It reports the new unit size through
        /// SendUpdateEvent and moves the mouse arrow while it is shown and still hovered. It
        /// repositions the edit-mode arrows when the resized component is the focused one.
        /// </summary>
        private void SizeChangedCallback(Component comp)
        {
            if (comp == null)
            {
                FluxExLogger.DebugP("comp is null");
                return;
            }

            FluxExLogger.InfoP("is called. sizeWidth[%f1] comp.id[%d2]", comp.SizeWidth, comp.ID);
            SendUpdateEvent(comp.ID, comp.UnitSizeWidth, comp.UnitSizeHeight);

            if (EnableMouseArrow)
            {
                if (MouseArrow.CheckAvailable(clipRoot.ID) && !hoverLeaved)
                {
                    GetMouseArrowOffset(out var offsetX , out var offsetY);
                    MouseArrow.Instance.UpdateOffset(offsetX , offsetY);
                    MouseArrow.Instance.UpdateLayout();
                }
            }

            // Re-position Edit Mode Arrows based on new component size
            if (editModeEnabled)
            {
                int focusedIndex = scrollableView.CurrentFocusIndex;
                var focusedItem = MAIN.NItems.ElementAtOrDefault(focusedIndex);

                // Arrows are moved only if the resized component is the one bound at the current
                // focus index; resizes of other items leave them as they are.
                if (focusedItem != null && focusedItem.comp != null && focusedItem.comp == comp)
                {
                    // Comp has been updated, so update arrow positions
                    FluxExLogger.DebugP("focusedIndex[%d1] sizeWidth[%f1] comp.id[%d2]", focusedIndex, comp.SizeWidth, comp.ID);
                    editModeArrowController?.RePositionArrows(comp, focusedIndex);
                }
            }

            // While the render delay timer runs, further size changes only call Start again
            // without another UpdateRendering call. A burst of resizes therefore requests
            // rendering once, when the timer is idle.
            if (!RenderDelayTimer.Instance.timer.IsRunning())
            {
                RenderDelayTimer.Instance.timer.Start();
                UpdateRendering(4000);
            }
            else
            {
                RenderDelayTimer.Instance.timer.Start();
            }
        }
    }
}
