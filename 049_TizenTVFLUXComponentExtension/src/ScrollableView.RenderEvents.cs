/*
 * Drains the render event queue (queueM2R) and applies each event to the render-side state of the
 * scrollable list. This covers item insert, remove, move and update, layout, direction and scale
 * changes, the list title, group names and dividers, edit mode and dragging. ProcessRenderEvent
 * dequeues and dispatches by event type within a time budget. Most handlers change item rects and
 * then raise the needUpdate, focusChanged or needGroupItemUpdate flags instead of drawing.
 * PutRenderEvent is the producing side: it feeds the same ConcurrentQueue and can discard it when
 * it overflows. Drag events flow through DoDragPrepare, DoDragMoved or DoDragIdle, and finally
 * DoDragEnd, which share CurrentDragContext.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

using Tizen.NUI;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.UIFW;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal partial class ScrollableView : ComponentBase
    {
        /// <summary>
        /// Processes queued events in a do-while loop until the queue is empty, a dequeue fails, a
        /// null entry appears, or about 10 ms (10,000,000 ns) have passed since the start. The time
        /// is checked only after an event is handled, so one slow event can overrun the budget.
        /// Example: at 3 ms per event, the check sees 3, 6 and 9 ms and continues, then sees 12 ms
        /// and stops, so four events run. Returns false when an UNBIND_BRIDGE event was handled
        /// during this call, and true otherwise.
        /// </summary>
        private bool ProcessRenderEvent()
        {
            // Only the UNBIND_BRIDGE case clears this. Events dequeued after it in the same call
            // are still processed, and the value stays false.
            bool didConsumeEvent = true;
            ulong from = SteadyClock.GetNanoseconds();

            do
            {
                // A cheap exit for an empty queue; TryDequeue below still covers the case where
                // another thread empties the queue between the two calls.
                if(queueM2R.Count == 0)
                {
                    break;
                }

                RenderEvent req;
                if (!queueM2R.TryDequeue(out req))
                {
                    break;
                }

                // A null entry ends this batch; events still queued behind it wait for the next
                // call.
                if (req == null)
                {
                    FluxExLogger.InfoP("queueM2R.Get(ref req) returns true but req is null");
                    break;
                }

                // Every dequeued event starts with SkipScrollMotion cleared, whatever the previous
                // event's handler left in it.
                SkipScrollMotion = false;

                switch (req.requestType)
                {
                    case RenderEvent.EType.INSERT:
                        {
                            DoInsert(req);

                            // Items are rearranged from the insertion point only when the list is
                            // not looping or firstIndex is 0; in any other looping state the X
                            // positions are reset as a whole instead.
                            if (!flagLooping || firstIndex == 0)
                            {
                                RearrangeItemList(req.linearIndex, req.indexGroup, req.indexItem, 0, req.enableMotion);

                                // flagBool on an INSERT event asks for the appear animation on the
                                // newly inserted items.
                                if (req.flagBool == true)
                                {
                                    ApplyAddMotion(req);
                                }
                            }
                            else
                            {
                                ResetItemPosX();
                            }
                            break;
                        }

                    case RenderEvent.EType.REMOVE:
                        {
                            DoRemove(req);

                            if (!flagLooping || firstIndex == 0)
                            {
                                // The index is checked against the list as it stands after
                                // DoRemove. For example, with 4 items left and linearIndex 4,
                                // nothing is rearranged and needUpdate is not raised.
                                if (req.linearIndex < RENDER.Items.Count)
                                {
                                    // With pushback, only the items from the removed position
                                    // onward are rearranged; without it, the whole list is
                                    // rearranged from index 0.
                                    if (PushbackEnabled)
                                    {
                                        RearrangeItemList(req.linearIndex, req.indexGroup, req.indexItem, 0, req.enableMotion);
                                    }
                                    else
                                    {
                                        RearrangeItemList(0, 0, 0, 0, req.enableMotion);
                                    }

                                    needUpdate = true;
                                }
                            }
                            else
                            {
                                ResetItemPosX();
                            }
                            break;
                        }
                    case RenderEvent.EType.MOVE:
                        {
                            // Set before DoMove runs, so it stays true even when DoMove reports no
                            // move.
                            editModeItemMoving = true;
                            int preIndex;
                            int curIndex;
                            int indexItem;
                            if (DoMove(req, out preIndex, out curIndex, out indexItem))
                            {
                                RearrangeItemList(preIndex, curIndex, indexItem, 0, true);
                            }
                            break;
                        }

                    case RenderEvent.EType.UPDATE:
                        {
                            // Morphing updates are handled entirely by DoMorphing; the
                            // size-difference rearrangement and the edit-mode focus check below
                            // are skipped.
                            if (req.update.morphingOn)
                            {
                                DoMorphing(req);
                                break;
                            }

                            int indexItem;
                            int indexGroup;
                            int indexListItem;
                            float diffPixel;
                            if (DoUpdate(req, out indexListItem, out indexItem, out indexGroup, out diffPixel))
                            {
                                // A zero pixel difference means the item's width did not change,
                                // so its neighbours keep their positions.
                                if (diffPixel != 0.0f)
                                {
                                    FluxExLogger.DebugP(">>>>> UPDATE is called Item[%d1] diffW[%f1]", indexListItem, f1: diffPixel);
                                    RearrangeItemList(indexListItem, indexItem, indexGroup, diffPixel, true);
                                }
                            }

                            // Update focus
                            if (inEditMode && indexListItem == CurrentFocusIndex)
                            {
                                // In edit mode, resizing the focused item needs the focus visuals
                                // refreshed.
                                focusChanged = true;
                            }
                            break;
                        }

                    case RenderEvent.EType.UI_DIRECTION_CHANGED:
                        {
                            FluxExLogger.DebugP("UI_DIRECTION_CHANGED is called [%s1]", s1: FluxExLogger.EnumToString(req.uiDirection));
                            // Stored before the full rearrangement so that it lays the items out
                            // in the new direction; the rearrangement runs without motion.
                            ListUIDirection = req.uiDirection;

                            RearrangeItemList(0, 0, 0, 0f, false);

                            if (PushbackEnabled && InputDeviceManager.Instance.FocusEffectEnabled)
                            {
                                focusChanged = true;
                            }
                            needUpdate = true;

                            if (RENDER.ListTitle != null)
                            {
                                // In RTL the title is right-aligned: containerRight minus the left
                                // padding minus the title width. Example: 1920 - 64 - 300 = 1556.
                                // In LTR it sits at ListPadding.Left.
                                float listTitleX = UIDirection == Tizen.TV.FLUX.UIDirection.RTL ? (float)containerRight - ListPadding.Left - (float)RENDER.ListTitle.ItemRect.Width : (float)ListPadding.Left;
                                RENDER.ListTitle.ItemRect.SetChanges(listTitleX, null, null, null);
                                RENDER.ListTitle.needUpdate = true;
                            }
                            break;
                        }

                    case RenderEvent.EType.SCALE_FACTOR_CHANGED:
                        {
                            // Pixel sizes are recomputed from units before the rearrangement, so
                            // the layout uses the new scale.
                            DoScaleFactorChanged();

                            RearrangeItemList(0, 0, 0, 0f, true);
                            needUpdate = true;

                            if (RENDER.ListTitle != null)
                            {
                                float listTitleX = UIDirection == Tizen.TV.FLUX.UIDirection.RTL ? (float)containerRight - ListPadding.Left - (float)RENDER.ListTitle.ItemRect.Width : (float)ListPadding.Left;
                                RENDER.ListTitle.ItemRect.SetChanges(listTitleX, null, null, null);
                                RENDER.ListTitle.needUpdate = true;
                            }
                            break;
                        }

                    case RenderEvent.EType.COMPLETE_BIND_COMPONENT:
                        {
                            ProcessEventCompleteBindComponent(req);
                            break;
                        }

                    case RenderEvent.EType.COMPLETE_BIND_GROUP_NAME:
                        {
                            ProcessEventCompleteBindGroupName(req);
                            break;
                        }

                    case RenderEvent.EType.UPDATE_GROUPNAME:
                        {
                            // An UPDATE_GROUPNAME event carries either a group removal or a new
                            // title size; in both cases the group items are marked for refresh.
                            if (req.remove.removeGroup)
                            {
                                ProcessEventRemoveGroupName(req);
                            }
                            else
                            {
                                ProcessEventUpdateGroupName(req);
                            }
                            needGroupItemUpdate = true;
                            break;
                        }


                    case RenderEvent.EType.BIND_BRIDGE:
                        {
                            ProcessEventBindBridge(req);
                            break;
                        }

                    case RenderEvent.EType.UNBIND_BRIDGE:
                        {
                            ProcessEventUnbindBridge(req);
                            // The only path that makes ProcessRenderEvent return false.
                            didConsumeEvent = false;

                            break;
                        }

                    case RenderEvent.EType.COMPLETE_BIND_GROUPDIVIDER:
                        {
                            ProcessEventUpdateGroupDivider(req);
                            needGroupItemUpdate = true;
                            break;
                        }

                    case RenderEvent.EType.RESET_ITEMS:
                        {
                            ProcessResetItems();
                            break;
                        }

                    case RenderEvent.EType.EDIT_MODE_PREPARE:
                        {
                            DoEditModePrepare(req);
                            break;
                        }

                    case RenderEvent.EType.EDIT_MODE_START:
                        {
                            DoEditMode(req, true);
                            break;
                        }

                    case RenderEvent.EType.EDIT_MODE_END:
                        {
                            DoEditMode(req, false);
                            break;
                        }

                    case RenderEvent.EType.DRAG_PREPARE:
                        {
                            DoDragPrepare(req);
                            break;
                        }

                    case RenderEvent.EType.DRAG_MOVED:
                        {
                            DoDragMoved(req);
                            break;
                        }

                    case RenderEvent.EType.DRAG_IDLE:
                        {
                            DoDragIdle();
                            break;
                        }

                    case RenderEvent.EType.DRAG_END:
                        {
                            DoDragEnd();
                            break;
                        }
                    case RenderEvent.EType.REQUEST_PAGE_MOVE:
                        {
                            MovePageScroll(req.flagBool, true);
                            break;
                        }

                    case RenderEvent.EType.LAYOUT_CHANGED:
                        {
                            // Horizontal and Vertical are flags and can arrive together. In that
                            // case the horizontal pass runs first, and the vertical layout is
                            // rebuilt after it.
                            if (req.updateLayoutType.HasFlag(RenderEvent.UpdateLayoutType.Horizontal))
                            {
                                if (flagLooping)
                                {
                                    ResetItemPosX();
                                    CheckLoopingCondition();
                                }
                                else
                                {
                                    RearrangeItemList(0, 0, 0, 0, false);
                                }

                                SetFixedItemsPositionX();
                            }

                            if (req.updateLayoutType.HasFlag(RenderEvent.UpdateLayoutType.Vertical))
                            {
                                RearrangeVerticalLayout();
                            }
                            break;
                        }

                    case RenderEvent.EType.REFRESH_ITEMS:
                        {
                            // A looping list recomputes X positions and re-checks whether looping
                            // still applies; a non-looping list is rearranged from index 0 without
                            // motion.
                            if (flagLooping)
                            {
                                ResetItemPosX();
                                CheckLoopingCondition();
                            }
                            else
                            {
                                RearrangeItemList(0, 0, 0, 0, false);
                            }

                            // Pre-adjust scrollPosition.dest to prevent afterimage of scroll
                            ScrollableItem currFocusedView = RENDER.Items.ElementAtOrDefault(CurrentFocusIndex);
                            // Skipped when CurrentFocusIndex is outside the item list. Otherwise
                            // the destination is recomputed and the current scroll position is set
                            // straight to it, so no scroll animation runs.
                            if(currFocusedView != null)
                            {
                                UpdateScrollDestinationForCurrentFocusedView(renderCore.scrollPosition.curr, currFocusedView);
                                renderCore.SetCurrent(renderCore.scrollPosition.dest);
                            }

                            // The steps run in order: request any unbound group dividers, place
                            // the list title horizontally, then lay out the list vertically.
                            LoadGroupDividers();
                            SetFixedItemsPositionX();
                            RearrangeVerticalLayout();

                            if (PushbackEnabled && InputDeviceManager.Instance.FocusEffectEnabled)
                            {
                                focusChanged = true;
                            }
                            break;
                        }

                    case RenderEvent.EType.CONFIG_LISTTITLE:
                        {
                            uint componentId = req.connectComponent.componentId;
                            int width = req.connectComponent.width;
                            int height = req.connectComponent.height;
                            // Used only in the log line below; falls back to req.y while
                            // groupTitleHeight is 0.
                            float columnHeight = groupTitleHeight == 0 ? req.y : groupTitleHeight;

                            // A component ID of 0 detaches the list title. A non-zero ID creates
                            // the title holder if needed and attaches it.
                            if (componentId != 0)
                            {
                                if (RENDER.ListTitle == null)
                                {
                                    RENDER.ListTitle = new AttachedRenderThreadItem();
                                }

                                RENDER.ListTitle.ComponentID = componentId;
                                // The rect starts at (0, 0). SetFixedItemsPositionX then sets its
                                // X for the current direction.
                                RENDER.ListTitle.ItemRect.InitRect(0.0f, 0.0f, width, height);
                                RENDER.ListTitle.needUpdate = true;
                                SetFixedItemsPositionX();
                                RearrangeVerticalLayout();
                            }
                            else
                            {
                                if (RENDER.ListTitle != null)
                                {
                                    RENDER.ListTitle.ComponentID = 0;
                                    RENDER.ListTitle = null;
                                }
                            }

                            FluxExLogger.InfoP("[%d1][%s1][RENDER] Set ListTitle Info. ID:%d2 Size(%d3x%d4) ExpectedGroupSize:%d5", (long)ID, componentId, width, height, (int)columnHeight, Name);
                            break;
                        }

                    case RenderEvent.EType.CONTAINER_SIZE_CHANGED:
                        {
                            CheckLoopingCondition();
                            break;
                        }
                }

                // If the clock read 0 at entry, the budget restarts from the first real reading,
                // so the 10 ms are not measured from zero.
                if (from == 0)
                {
                    from = SteadyClock.GetNanoseconds();
                }
            } while (SteadyClock.GetNanoseconds() - from < 10000000ul);  // Process Event for in 10ms.

            return didConsumeEvent;
        }

        /// <summary>
        /// Hides each inserted item before it animates in. Opacity is set to 0, the current and
        /// source scale to 0, and the focus motion gets a 500 ms Appear curve. Example: linearIndex
        /// 3 and count 2 affect items 3 and 4; indices with no item are skipped.
        /// </summary>
        private void ApplyAddMotion(RenderEvent req)
        {
            for (int i = 0; i < req.insert.count; i++)
            {
                ScrollableItem item = RENDER.Items.ElementAtOrDefault(req.linearIndex + i);
                if (item != null)
                {
                    item.ItemRect.Opacity = 0f;
                    item.ItemRect.curr.Scale = 0f;
                    item.ItemRect.sour.Scale = 0f;
                    item.FocusMotion.SetDuration(500, CurveType.Appear);
                }
            }
        }

        /// <summary>
        /// Places the list title at the direction-dependent X, using the same formula as the event
        /// handlers. It changes the rect and raises needUpdate only when X actually differs, which
        /// avoids redundant redraws.
        /// </summary>
        private void SetFixedItemsPositionX()
        {
            if (RENDER.ListTitle != null)
            {
                float listTitleX = UIDirection == Tizen.TV.FLUX.UIDirection.RTL ? (float)containerRight - ListPadding.Left - (float)RENDER.ListTitle.ItemRect.Width : (float)ListPadding.Left;

                if (RENDER.ListTitle.ItemRect.X != listTitleX)
                {
                    RENDER.ListTitle.ItemRect.ApplyChanges(listTitleX, null, null, null, false);
                    RENDER.ListTitle.needUpdate = true;
                }
            }
        }

        /// <summary>
        /// Looks for group boundaries, where an item and the item at its LinearIndex + 1 belong to
        /// different groups. For each such boundary whose group has no divider yet (groupDividerID
        /// 0) and whose item is in the bindable range, it sends a BIND_GROUPDIVIDER MainEvent.
        /// Example: group indices [0, 0, 1] send one request for group 0, using item 1's UID. With
        /// fewer than two items nothing is sent.
        /// </summary>
        private void LoadGroupDividers()
        {
            if (RENDER.Items.Count <= 1)
            {
                return;
            }

            for (int i = 0; i < RENDER.Items.Count; i++)
            {
                ScrollableItem item = RENDER.Items.ElementAtOrDefault(i);
                if (item == null)
                {
                    continue;
                }

                // The successor is looked up by the item's own LinearIndex, not by the loop
                // counter.
                ScrollableItem nextItem = RENDER.Items.ElementAtOrDefault(item.LinearIndex + 1);
                if (nextItem == null)
                {
                    // The first item without a successor ends the whole scan, not just this
                    // iteration.
                    return;
                }

                if (item.GroupIndex != nextItem.GroupIndex)
                {
                    // There is not loaded groupDivider
                    if (GetGroupItem(item.GroupIndex).groupDividerID == 0 && IsItemInBindableRange(item))
                    {
                        FluxExLogger.InfoP("[%s1][%d1] Request BIND_GROUPDIVIDER groupIndex:(%d2)~(%d3) uid:[%d4]", ID, item.GroupIndex, nextItem.GroupIndex, item.UID, s1: Name);

                        MainEvent req = new MainEvent(RENDER.renderUID, MainEvent.EType.BIND_GROUPDIVIDER);
                        req.groupIndex = item.GroupIndex;
                        req.uid = item.UID;
                        SendEvent(req);
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes every pixel-based spacing from its stored unit value; the scale-factor
        /// handler calls it first. Padding Start maps to Left and End maps to Right.
        /// </summary>
        private void UpdatePixel()
        {
            ListPadding.Left = UnitToPixel((int)listPaddingUnitOriginal.Start);
            ListPadding.Right = UnitToPixel((int)listPaddingUnitOriginal.End);
            ListPadding.Top = UnitToPixel((int)listPaddingUnitOriginal.Top);
            ListPadding.Bottom = UnitToPixel((int)listPaddingUnitOriginal.Bottom);

            columnGapPixel = UnitToPixel(columnGapUnitOriginal);
            groupGapPixel = UnitToPixel(groupGapUnitOriginal);
            titleGapPixel = UnitToPixel(titleGapUnitOriginal);
            dividerWidthPixel = UnitToPixel(dividerWidthUnitOriginal);
            listTitleGapPixel = UnitToPixel(listTitleGapUnitOriginal);
        }

        /// <summary>
        /// Recomputes pixel spacing first, then updates each item and group item. IsScalable is
        /// copied onto each rect before it recomputes itself. Focus is refreshed only when pushback
        /// and the focus effect are enabled and the list has focus.
        /// </summary>
        private void DoScaleFactorChanged()
        {
            UpdatePixel();

            foreach (var item in RENDER.Items)
            {
                item.ItemRect.IsScalable = IsScalable;
                item.DoScaleFactorChanged();
                item.ItemRect.DoScaleFactorChanged();
            }

            foreach (var item in RENDER.GroupItems.Values)
            {
                item.TitleRect.IsScalable = IsScalable;
                item.DoScaleFactorChanged();
                item.TitleRect.DoScaleFactorChanged();
            }

            if (PushbackEnabled && InputDeviceManager.Instance.FocusEffectEnabled && FlagFocus == true)
            {
                focusChanged = true;
            }
        }

        /// <summary>
        /// Adds the event's horizontal delta to the dragged distance and then tries to reorder.
        /// When the drag context reports that a page move is needed, it returns without reordering;
        /// the page scroll for drags is started in DoDragIdle.
        /// </summary>
        private void DoDragMoved(RenderEvent req)
        {
            if (currentDragContext == null)
            {
                return;
            }

            CurrentDragContext.DraggedDistanceX += req.drag.x;
            needUpdate = true;

            bool needPageMove;
            bool moveToNext;

            CurrentDragContext.CheckNeedMovePage(out needPageMove, out moveToNext);

            if (needPageMove)
            {
                return;
            }

            MoveDraggingItem();
        }

        /// <summary>
        /// Handles a drag that has stopped moving. Without a dragged item it does nothing.
        /// Otherwise it either reorders by position, or scrolls a page towards moveToNext. In that
        /// call the second argument to MovePageScroll is false, while REQUEST_PAGE_MOVE passes
        /// true.
        /// </summary>
        private void DoDragIdle()
        {
            if (currentDragContext == null || CurrentDragContext.DraggingItem == null)
            {
                return;
            }

            bool needPageMove;
            bool moveToNext;

            CurrentDragContext.CheckNeedMovePage(out needPageMove, out moveToNext);
            FluxExLogger.InfoP("[%d1][RENDER] DragIdle NeedPageMove:%d2 MoveToNext:%d3", ID, Convert.ToInt32(needPageMove), Convert.ToInt32(moveToNext));

            if (!needPageMove)
            {
                MoveDraggingItem();
            }
            else
            {
                MovePageScroll(moveToNext, false);
            }
        }

        /// <summary>
        /// Marks the item at req.linearIndex as dragged and enters drag mode. If the index has no
        /// item, the error is logged and the drag state is left untouched.
        /// </summary>
        private void DoDragPrepare(RenderEvent req)
        {
            ScrollableItem item = RENDER.Items.ElementAtOrDefault(req.linearIndex);
            if (item == null)
            {
                FluxExLogger.ErrorP("Failed to get dragItem, index:%d1", req.linearIndex);
                return;
            }

            item.IsDragging = true;
            CurrentDragContext.Set(item);
            isDraggingMode = true;
            focusChanged = true;
        }

        /// <summary>
        /// Sets both the source and current X of the dragged item to DraggingItemX, so it stays
        /// where it was dropped. It then clears the drag flag, the context and drag mode.
        /// </summary>
        private void DoDragEnd()
        {
            if (currentDragContext == null)
            {
                return;
            }

            if (CurrentDragContext.DraggingItem != null)
            {
                CurrentDragContext.DraggingItem.ItemRect.sour.X
                        = CurrentDragContext.DraggingItem.ItemRect.curr.X
                        = CurrentDragContext.DraggingItemX;
                CurrentDragContext.DraggingItem.IsDragging = false;
            }

            CurrentDragContext.Clear();
            currentDragContext = null;
            isDraggingMode = false;

            needUpdate = true;
        }

        /// <summary>
        /// Works out the slot the dragged item should move to and requests the move. Returns false
        /// when there is no dragged item, or when a scroll animation is running and is under
        /// halfway, unless force is set. Otherwise returns true, even if the item stays in place.
        /// </summary>
        private bool MoveDraggingItem(bool force = false)
        {
            if (CurrentDragContext.DraggingItem == null)
            {
                return false;
            }

            if (!force && renderCore.scrollPosition.ratio.bWorking && CurveFunction.CurrentProgress(ref renderCore.scrollPosition.ratio) < 0.5f)
            {
                return false;
            }

            int orgPos = CurrentDragContext.DraggingItem.LinearIndex;
            int newPos = -1;

            // A positive diff means the dragged item is to the right of its laid-out slot.
            float diff = CurrentDragContext.DraggingItemX - CurrentDragContext.DraggingItem.ItemRect.dest.X;

            bool direction = (diff > 0f);
            // In RTL, right means a lower index, so the sign is flipped. After this, direction
            // true always means towards higher indices.
            direction = UIDirection == Tizen.TV.FLUX.UIDirection.RTL ? !direction : direction;
            if (direction)
            {
                // Scans forward, keeping the furthest item whose midpoint has been passed by the
                // leading edge (the right edge in LTR). Example LTR: right edge 450; the next
                // item's midpoint is 300 + 100/2 = 350 (passed), the one after is 420 + 50 = 470
                // (not passed), so the target is one slot ahead.
                for (int i = orgPos + 1; i <= editModeEndIndex; ++i)
                {
                    var item = RENDER.Items.ElementAtOrDefault(i);

                    // The scan stops at a group boundary or at a missing item, so an item cannot
                    // be dragged into another group.
                    if (item == null || item.GroupIndex != CurrentDragContext.DraggingItem.GroupIndex)
                    {
                        break;
                    }

                    if (UIDirection == Tizen.TV.FLUX.UIDirection.LTR)
                    {
                        if (CurrentDragContext.DraggingItemRight < item.ItemRect.dest.X + ((float)item.ItemRect.Width / 2.0f))
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (CurrentDragContext.DraggingItemX > item.ItemRect.dest.X + ((float)item.ItemRect.Width / 2.0f))
                        {
                            break;
                        }
                    }

                    newPos = i;
                }
            }
            else
            {
                // Scans backward, keeping the furthest item whose midpoint the trailing edge has
                // moved past. In LTR that edge is DraggingItemX; in RTL it is DraggingItemRight.
                for (int i = orgPos - 1; i >= editModeStartIndex; --i)
                {
                    ScrollableItem item = RENDER.Items.ElementAtOrDefault(i);

                    if (item == null || item.GroupIndex != CurrentDragContext.DraggingItem.GroupIndex)
                    {
                        break;
                    }

                    if (UIDirection == Tizen.TV.FLUX.UIDirection.LTR)
                    {
                        if (CurrentDragContext.DraggingItemX >= item.ItemRect.dest.X + ((float)item.ItemRect.Width / 2.0f))
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (CurrentDragContext.DraggingItemRight <= item.ItemRect.dest.X + ((float)item.ItemRect.Width / 2.0f))
                        {
                            break;
                        }
                    }

                    newPos = i;
                }
            }

            // A move is requested only when a different slot was found.
            if (newPos != -1 && newPos != orgPos)
            {
                RequestMoveItem(orgPos, newPos);
            }

            return true;
        }

        /// <summary>
        /// Stores the editable index range and opacity and sets preEditMode. DoEditMode only enters
        /// edit mode after this has run.
        /// </summary>
        private void DoEditModePrepare(RenderEvent req)
        {
            preEditMode = true;
            editModeStartIndex = req.editModeStartIndex;
            editModeEndIndex = req.editModeEndIndex;
            editModeOpacity = req.editModeOpacity;
            needUpdate = true;

            FluxExLogger.InfoP("DoEditModePrepare is called start[%d1] end[%d2] opacity[%f1]", editModeStartIndex, editModeEndIndex, f1: editModeOpacity);
        }

        /// <summary>
        /// Turning edit mode on needs a prior prepare event; without one, only the focus is
        /// refreshed. Turning it off resets the gap, indices (-1) and opacity (1), and ends any
        /// active drag.
        /// </summary>
        private void DoEditMode(RenderEvent req, bool enableEditMode)
        {
            if (enableEditMode)
            {
                if (preEditMode)
                {
                    editModeGap = req.editModeGap;
                    inEditMode = true;
                    outEditMode = false;
                    editModeGroupIndex = req.indexGroup;

                    FluxExLogger.DebugP("is called start[%d1] end[%d2] opacity[%f1]", editModeStartIndex, editModeEndIndex, f1: editModeOpacity);
                }

                focusChanged = true;
            }
            else
            {
                editModeGap = 0;
                inEditMode = false;
                outEditMode = true;
                preEditMode = false;

                editModeGroupIndex = -1;
                editModeStartIndex = -1;
                editModeEndIndex = -1;
                editModeOpacity = 1f;

                focusChanged = true;

                if (isDraggingMode)
                {
                    DoDragEnd();
                }
            }
        }

        /// <summary>
        /// Records the bound divider's component ID and size, in units and pixels, and places it at
        /// the top padding. It also overwrites the list-wide divider width, so the last divider
        /// bound decides dividerWidthPixel. Baked values are initialised only after the rect
        /// change.
        /// </summary>
        private void ProcessEventUpdateGroupDivider(RenderEvent req)
        {
            ScrollableGroupItem groupItem = GetGroupItem(req.indexGroup);
            groupItem.groupDividerID = req.groupDivider.componentId;
            groupItem.groupDividerWidthUnitOriginal = req.groupDivider.width;
            groupItem.groupDividerHeightUnitOriginal = req.groupDivider.height;

            groupItem.groupDividerWidth = UnitToPixel(groupItem.groupDividerWidthUnitOriginal);
            groupItem.groupDividerHeight = UnitToPixel(groupItem.groupDividerHeightUnitOriginal);
            groupItem.DividerRect.ApplyChanges(null, (float)ListPadding.Top, null, null, false);
            dividerWidthUnitOriginal = req.groupDivider.width;
            dividerWidthPixel = UnitToPixel(dividerWidthUnitOriginal);

            groupItem.DividerRect.InitBakedValues();

            needUpdate = true;
        }

        /// <summary>
        /// Resizes a group title from unit sizes. When the height changes, all four Y states move
        /// up by the pixel difference, which keeps the title's bottom edge in place. Example: a
        /// unit height going from 40 to 60 moves Y up by UnitToPixel(20). In RTL the title is
        /// right-aligned to its group's first item.
        /// </summary>
        private void ProcessEventUpdateGroupName(RenderEvent req)
        {
            ScrollableGroupItem groupItem = GetGroupItem(req.indexGroup);
            bool needListTitleUpdate = (groupItem.TitleRect.UnitHeight != req.update.height);
            // Computed before the unit height is overwritten below; reversing the order would
            // always give 0.
            int diff = UnitToPixel(req.update.height - groupItem.TitleRect.UnitHeight);

            FluxExLogger.ErrorP("[%d1] %d2 UpdateGroupName. diffH:%d3", ID, req.indexGroup, diff);
            groupItem.TitleRect.UnitWidth = req.update.width;
            groupItem.TitleRect.UnitHeight = req.update.height;
            groupItem.TitleRect.Width = UnitToPixel(groupItem.TitleRect.UnitWidth);
            groupItem.TitleRect.Height = UnitToPixel(groupItem.TitleRect.UnitHeight);

            if (needListTitleUpdate)
            {
                groupItem.TitleRect.Y += -diff;
                groupItem.TitleRect.sour.Y += -diff;
                groupItem.TitleRect.curr.Y += -diff;
                groupItem.TitleRect.dest.Y += -diff;
            }

            if (UIDirection == Tizen.TV.FLUX.UIDirection.RTL)
            {
                ScrollableItem firstItem = RENDER.Items.ElementAtOrDefault(groupItem.FirstItemLinearIndex);
                if (firstItem != null)
                {
                    groupItem.TitleRect.ApplyChanges(firstItem.ItemRect.Right - groupItem.TitleRect.Width, null, null, null, false);
                }
            }

            if (needListTitleUpdate)
            {
                if (RENDER.ListTitle != null)
                    RENDER.ListTitle.needUpdate = true;
            }

            FluxExLogger.ErrorP("[%d1] %d2 UpdateGroupName.post:%s1", ID, req.indexGroup, s1: groupItem.TitleRect.ToString());
            needUpdate = true;
        }

        /// <summary>
        /// Enqueues an event unless a reset is pending. If the queue then holds more than 2048
        /// events while the app is paused, the whole queue is replaced with an empty one, dropping
        /// this event too. IsResetRequired is then set, so later calls return early while it stays
        /// set. While the app is running, the queue is not capped.
        /// </summary>
        internal void PutRenderEvent(RenderEvent e)
        {
            if (IsResetRequired)
                return;

            queueM2R.Enqueue(e);
            if (queueM2R.Count > 2048)
            {
                if (IsAppPaused)
                {
                    FluxExLogger.ErrorP("[%s1] The number of events in QueueM2R has exceed the capacity!! (%d1)", queueM2R.Count, s1: Name);
                    queueM2R = new ConcurrentQueue<RenderEvent>();
                    IsResetRequired = true;
                }
            }
        }
    }
}
