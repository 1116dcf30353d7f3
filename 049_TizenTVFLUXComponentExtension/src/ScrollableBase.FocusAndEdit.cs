/*
 * Keeps keyboard and touch focus, edit-mode reordering and item lookups in step for a list whose
 * items are split into groups. Each item has a (group, item) pair and a flat position in itemList,
 * and the Convert* methods translate between the two using per-group counts from ownBridge. The
 * focused pair lives on scrollableView; UpdateFocus, ResetFocus, the edit methods and
 * NotifiedInsertData all read or rewrite it. Layout changes reach the renderer as RenderEvent
 * requests posted to scrollableView, each followed by an UpdateRendering call. StartEdit must
 * succeed before Move, Swap or ExitEdit, because ExitEdit(false) moves the item back to the
 * editFromItemIndex that StartEdit recorded.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class ScrollableBase : Component, IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// Reacts only to single-touch long presses. The Started state marks the component as
        /// long-pressed and routes a "LongPressExecute" action through OnGestureDetector. The
        /// Finished state only clears that mark.
        /// </summary>
        internal virtual void OnLongPressed(Component component, LongPressGestureDetector.DetectedEventArgs e)
        {
            if (e.LongPressGesture.NumberOfTouches == 1 && e.LongPressGesture.State == Gesture.StateType.Started)
            {
                if (component != null)
                {
                    component.TouchLongPressed = true;
                }
                OnGestureDetector(component, "LongPressExecute");
            }
            else if (e.LongPressGesture.NumberOfTouches == 1 && e.LongPressGesture.State == Gesture.StateType.Finished)
            {
                // As in the Started branch, component may be null here.
                if (component != null)
                {
                    component.TouchLongPressed = false;
                }
            }
        }

        /// <summary>
        /// The base class supplies no layout, so callers get null unless a subclass overrides this.
        /// </summary>
        internal virtual ScrollableLayout CreateScrollableLayout()
        {
            return null;
        }

        /// <summary>
        /// Builds itemList from scratch by inserting every group's items from the bridge, starting
        /// at item 0 of each group. The per-group counts are then refreshed so later index
        /// conversions match. Any pending deleted items are dropped.
        /// </summary>
        internal virtual void InitializeItems()
        {
            int groupCount = ownBridge.GetGroupCount();
            for (int groupIdx = 0; groupIdx < groupCount; groupIdx++)
            {
                int itemCount = ownBridge.GetItemCount(groupIdx);
                InsertDatas(groupIdx, 0, itemCount, false);
            }
            UpdateGroupItemsCount();
            deletedItems?.Clear();
        }

        /// <summary>
        /// Upper bounds are exclusive: with 3 groups, group 3 is rejected, and with 5 items, item 5
        /// is rejected. A missing bridge makes every index invalid.
        /// </summary>
        internal bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            if (ownBridge == null) return false;

            if (groupIndex < 0 || groupIndex >= ownBridge.GetGroupCount()) return false;

            if (itemIndex < 0 || itemIndex >= ownBridge.GetItemCount(groupIndex)) return false;

            return true;
        }

        /// <summary>
        /// Only keys on the list's scroll axis count. If GetNextKeyName gives "Down", only Up and
        /// Down are accepted. If it gives "Right", only Left and Right are accepted. Any other
        /// next-key name rejects every key.
        /// </summary>
        internal bool IsValidDirection(string keyPressName)
        {
            string nextKeyName = GetNextKeyName();

            if (nextKeyName == "Down" && (keyPressName == "Up" || keyPressName == "Down"))
            {
                return true;
            }
            else if (nextKeyName == "Right" && (keyPressName == "Left" || keyPressName == "Right"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The new indices are stored before any focus call, so Set/KillItemFocus and the log see
        /// the old pair only through the saved prev* values. Item focus is only transferred while
        /// the list itself is focused. The focusMovedIn and focusMovedOut branches run only when
        /// that first branch does not, for example when the indices stay the same.
        /// </summary>
        internal virtual void UpdateFocus(int focusGroupIndex, int focusItemIndex, bool focusMovedIn = false, bool focusMovedOut = false)
        {
            FluxExLogger.InfoP("[%d1][%s1] from {%d2},{%d3} to: {%d4},{%d5} focusMovedIn:%f1, focusMovedOut:%f2, IsFocused:%f3", (long)ID,
                scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex,
                focusGroupIndex, focusItemIndex, Name, null, null, null, null,
                Convert.ToInt32(focusMovedIn), Convert.ToInt32(focusMovedOut), Convert.ToInt32(IsFocused));

            var prevFocusedGroupIndex = scrollableView.FocusedGroupIndex;
            var prevFocusedItemIndex = scrollableView.FocusedItemIndex;
            scrollableView.FocusedGroupIndex = focusGroupIndex;
            scrollableView.FocusedItemIndex = focusItemIndex;

            if ((focusItemIndex != prevFocusedItemIndex || focusGroupIndex != prevFocusedGroupIndex) && IsFocused)
            {
                KillItemFocus(prevFocusedGroupIndex, prevFocusedItemIndex);
                SetItemFocus(focusGroupIndex, focusItemIndex);

                // Group titles change focus only when the move crosses into another group. Moving
                // within a group leaves the title as it is.
                if (focusGroupIndex != prevFocusedGroupIndex)
                {
                    UpdateGroupTitleFocus(prevFocusedGroupIndex, false);
                    UpdateGroupTitleFocus(focusGroupIndex, true);
                }
            }
            else if (focusMovedIn)
            {
                SetItemFocus(focusGroupIndex, focusItemIndex);
                UpdateGroupTitleFocus(focusGroupIndex, true);
            }
            else if (focusMovedOut)
            {
                KillItemFocus(prevFocusedGroupIndex, prevFocusedItemIndex);
                UpdateGroupTitleFocus(prevFocusedGroupIndex, false);
            }

            // Pagination runs on every call, even when focus did not change.
            UpdatePaginationStep(focusItemIndex);

            UpdateRendering(1500);
        }

        /// <summary>
        /// Pulls focus onto the screen after scrolling. If focus already lies between the first and
        /// last completely visible items, by scrollableView.Compare, nothing changes. Otherwise
        /// focus goes to the first visible item, or to the last one when focusToPageStart is false.
        /// </summary>
        internal void ResetFocus(bool focusToPageStart = true)
        {
            scrollableView.GetFirstCompletelyVisibleItem(out int visibleFirstGroupIndex, out int visibleFirstItemIndex);
            // A -1 index means no item is completely visible, so there is nothing to move focus to
            // and no rendering is requested.
            if (visibleFirstGroupIndex == -1 || visibleFirstItemIndex == -1)
            {
                return;
            }

            scrollableView.GetLastCompletelyVisibleItem(out int visibleLastGroupIndex, out int visibleLastItemIndex);
            if (visibleLastGroupIndex == -1 || visibleLastItemIndex == -1)
            {
                return;
            }

            if (scrollableView.Compare(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, visibleFirstGroupIndex, visibleFirstItemIndex) >= 0
             && scrollableView.Compare(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, visibleLastGroupIndex, visibleLastItemIndex) <= 0)
            {
                return;
            }

            int nextGroupIndex = scrollableView.FocusedGroupIndex;
            int nextItemIndex = scrollableView.FocusedItemIndex;
            if (focusToPageStart)
            {
                nextGroupIndex = visibleFirstGroupIndex;
                nextItemIndex = visibleFirstItemIndex;
            }
            else
            {
                nextGroupIndex = visibleLastGroupIndex;
                nextItemIndex = visibleLastItemIndex;
            }

            if (IsValidItemIndex(nextGroupIndex, nextItemIndex))
            {
                // A visible target that cannot take focus is replaced by the next focusable item,
                // searched along the list's scroll direction.
                if (!ownBridge.IsItemFocusable(nextGroupIndex, nextItemIndex))
                {
                    FindNextFocusableItemIndex(nextGroupIndex, nextItemIndex, GetNextKeyName(), out int focusedGroupIndex, out int focusedItemIndex);
                    UpdateFocus(focusedGroupIndex, focusedItemIndex);
                }
                else
                {
                    UpdateFocus(nextGroupIndex, nextItemIndex);
                }
            }

            UpdateRendering(1000);
        }

        /// <summary>
        /// Edit mode starts only on the focused group, and only when the focused item lies inside
        /// the range. The default endItemIndex of -1 is invalid, so the range ends at the group's
        /// last item. For example, with 10 items, StartEdit(g, 2) gives the range 2..9. The range
        /// fields are written before the focus check, so a refused call still overwrites them.
        /// </summary>
        internal void StartEdit(int groupIndex, int startItemIndex = 0, int endItemIndex = -1)
        {
            if (scrollableView.FocusedGroupIndex != groupIndex)
            {
                return;
            }
            editModeRangeStart = startItemIndex;
            editModeRangeEnd = (IsValidItemIndex(groupIndex, endItemIndex) ? endItemIndex : ownBridge.GetItemCount(groupIndex) - 1);
            if (scrollableView.FocusedItemIndex < editModeRangeStart || scrollableView.FocusedItemIndex > editModeRangeEnd)
            {
                return;
            }
            scrollableView.IsEditMode = true;
            // Records the starting position so ExitEdit(false) can put the item back through
            // ReturnEditItem.
            editFromItemIndex = scrollableView.FocusedItemIndex;

            EditModeArrowController.EditItemRangeStart = editModeRangeStart;
            EditModeArrowController.EditItemRangeEnd = editModeRangeEnd;

            PrepareEditMode();

            RenderEvent req = new RenderEvent
            {
                requestType = RenderEvent.EType.EDIT_MODE_START,
                editModeGap = UnitToPixel(8),
                editModeStartIndex = editModeRangeStart,
                editModeEndIndex = editModeRangeEnd,
            };

            scrollableView.PostRenderEvent(req);

            // The window touch interceptor is added only under this flag, and ExitEdit removes it
            // under the same flag.
            if(AutoTouchEditModeExit == true)
            {
                if (window != null)
                {
                    FluxExLogger.DebugP("Added InterceptTouchEvent callback");

                    window.InterceptTouchEvent += OnWindowInterceptTouchEvent;
                }
            }


            UpdateRendering(1000);
        }



        /// <summary>
        /// Raises the focused item's view above its siblings, attaches the edit arrows to it and
        /// lets it be dragged. Nothing happens if the item has no Component view.
        /// </summary>
        internal virtual void PrepareEditMode()
        {
            var item = GetItem(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex);

            if (item?.ItemView is not Component itemView) return;
            {
                itemView.RaiseToTop();
                EditModeArrowController.AttachArrows(itemView, scrollableView.FocusedItemIndex);
                // The pan detector is created and subscribed only once and then reused. Later
                // calls only attach it to the current item view, so the Detected handler is never
                // added twice.
                if (itemPanGestureDetector == null)
                {
                    itemPanGestureDetector = new PanGestureDetector();
                    // Dragging is limited to PangestureDirection unless EditArrowOrientation names
                    // HorizontalAndVertical, in which case both axes are added.
                    var singleAxis = !string.Equals(EditArrowOrientation, EditModeArrowController.Orientation.HorizontalAndVertical.ToString());
                    if (singleAxis)
                    {
                        itemPanGestureDetector.AddDirection(PangestureDirection);
                    }
                    else
                    {
                        itemPanGestureDetector.AddDirection(PanGestureDetector.DirectionHorizontal);
                        itemPanGestureDetector.AddDirection(PanGestureDetector.DirectionVertical);
                    }

                    itemPanGestureDetector.Detected += OnItemPanGestureDetected;
                }
                itemPanGestureDetector.Attach(itemView);
            }
        }

        /// <summary>
        /// Edit mode is cleared first. When submit is false, the focused item is then moved back to
        /// where editing began, before the arrows are detached and the renderer is told that edit
        /// mode ended.
        /// </summary>
        internal void ExitEdit(bool submit = true)
        {
            scrollableView.IsEditMode = false;

            if (AutoTouchEditModeExit == true)
            {
                if (window != null)
                {
                    FluxExLogger.DebugP("Removed InterceptTouchEvent callback");

                    window.InterceptTouchEvent -= OnWindowInterceptTouchEvent;
                }
            }

            if (!submit)
            {
                ReturnEditItem();
            }

            EditModeArrowController.DetachArrows();

            RenderEvent req = new RenderEvent
            {
                requestType = RenderEvent.EType.EDIT_MODE_END,
            };
            scrollableView.PostRenderEvent(req);
            UpdateRendering(1000);
        }

        /// <summary>
        /// Moves the item from its current focused position back to editFromItemIndex with motion,
        /// then points focus at that restored position.
        /// </summary>
        internal virtual void ReturnEditItem()
        {
            Move(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, editFromItemIndex);
            scrollableView.FocusedItemIndex = editFromItemIndex;
        }

        /// <summary>
        /// Both indices are converted to flat positions before itemList changes; if either
        /// conversion fails, nothing changes. Example: [A,B,C,D] with from 1 and to 3: removing B
        /// gives [A,C,D], and inserting at 3 gives [A,C,D,B]. The bridge and the MOVE render event
        /// get group-relative indices, not flat ones.
        /// </summary>
        internal void Move(int groupIndex, int fromItemIndex, int toItemIndex, bool needMotion = true)
        {
            if (!ConvertLinearIndex(groupIndex, fromItemIndex, out int fromLinearIndex))
            {
                FluxExLogger.ErrorP("Exception !! Index invalid groupIndex:[%d1] , fromItemIndex:[%d2]", groupIndex, fromItemIndex);
                return;
            }

            if (!ConvertLinearIndex(groupIndex, toItemIndex, out int toLinearIndex))
            {
                FluxExLogger.ErrorP("Exception !! Index invalid groupIndex:[%d1] , toItemIndex:[%d2]", groupIndex, toItemIndex);
                return;
            }

            var newAddItem = itemList[fromLinearIndex];
            // The moved view is raised so it draws over the items it passes during the motion.
            if (newAddItem != null) newAddItem.ItemView?.RaiseToTop();
            itemList.RemoveAt(fromLinearIndex);
            itemList.Insert(toLinearIndex, newAddItem);
            ownBridge.OnItemMoved(groupIndex, fromItemIndex, toItemIndex);

            RenderEvent req = new RenderEvent
            {
                requestType = RenderEvent.EType.MOVE,
            };
            req.move.groupIndex = groupIndex;
            req.move.from = fromItemIndex;
            req.move.to = toItemIndex;
            req.move.needMotion = needMotion;
            req.move.isSwapMode = false;
            scrollableView.PostRenderEvent(req);
            UpdateEditArrowVisibility(toItemIndex);
            UpdateRendering(1000);
        }

        /// <summary>
        /// Exchanges two items of one group in both itemList and savedItems at the same flat
        /// positions, so the two lists stay aligned. The renderer gets a MOVE request with
        /// isSwapMode set, and the arrows follow itemIndex2.
        /// </summary>
        internal void Swap(int groupIndex, int itemIndex1, int itemIndex2)
        {
            if (!ConvertLinearIndex(groupIndex, itemIndex1, out int linearIndex1))
            {
                FluxExLogger.ErrorP("Exception !! Index invalid groupIndex:[%d1] , itemIndex1:[%d2]", groupIndex, itemIndex1);
                return;
            }

            if (!ConvertLinearIndex(groupIndex, itemIndex2, out int linearIndex2))
            {
                FluxExLogger.ErrorP("Exception !! Index invalid groupIndex:[%d1] , itemIndex2:[%d2]", groupIndex, itemIndex2);
                return;
            }

            var tmpItem = itemList[linearIndex1];
            if (tmpItem != null) tmpItem.ItemView?.RaiseToTop();
            itemList[linearIndex1] = itemList[linearIndex2];
            itemList[linearIndex2] = tmpItem;

            var tmpSaveIdx = savedItems[linearIndex1];
            savedItems[linearIndex1] = savedItems[linearIndex2];
            savedItems[linearIndex2] = tmpSaveIdx;

            ownBridge.OnItemSwapped(groupIndex, itemIndex1, itemIndex2);

            RenderEvent req = new RenderEvent
            {
                requestType = RenderEvent.EType.MOVE,
            };
            req.move.groupIndex = groupIndex;
            req.move.from = itemIndex1;
            req.move.to = itemIndex2;
            req.move.isSwapMode = true;
            scrollableView.PostRenderEvent(req);
            UpdateEditArrowVisibility(itemIndex2);
            UpdateRendering(1000);
        }

        /// <summary>
        /// The step is the item index divided by the items per page, SpanCount * ColCount. For
        /// example, span 2 and 4 columns put item 9 on step 9/8 = 1. The step is computed only when
        /// the preset has pagination.
        /// </summary>
        internal void UpdatePaginationStep(int itemIndex)
        {
            if (listPresetBase.Pagination != null)
            {
                listPresetBase.Pagination.CurrentStep = itemIndex / (scrollableView.SpanCount * scrollableView.ColCount);
            }
        }

        /// <summary>
        /// Returns null for an index that fails conversion, or for a flat position past the end of
        /// itemList, since ElementAtOrDefault gives the default there.
        /// </summary>
        internal ListItem GetItem(int groupIndex, int itemIndex)
        {
            if (ConvertLinearIndex(groupIndex, itemIndex, out int linearIndex))
            {
                return itemList.ElementAtOrDefault(linearIndex);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Base divider type, which subclasses may override.
        /// </summary>
        internal virtual string GetDividerType()
        {
            return "I_DividerV";
        }

        /// <summary>
        /// Left empty in the base class, for subclasses to handle pan gestures.
        /// </summary>
        internal virtual void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
        }

        /// <summary>
        /// The base class maps no wheel event to a key, so it returns null.
        /// </summary>
        internal virtual string ConvertWheelEventToKeyPressedName(View.WheelEventArgs e)
        {
            return null;
        }

        /// <summary>
        /// The pressed component loses its pressed state as soon as a touch scroll begins. The
        /// pressed-to-normal animation is enabled only for that change and switched off again after
        /// listeners hear TouchScrollStarted.
        /// </summary>
        internal virtual void TouchScrollStarted()
        {
            if (PressedComponent != null)
            {
                EnablePressedToNormalAnimation = true;
                PressedComponent.Touched = false;
            }
            listEventHandlers?.Invoke(this, new NList.ListEventArgs { EventType = NList.ListEventType.TouchScrollStarted });
            EnablePressedToNormalAnimation = false;
        }

        /// <summary>
        /// The flick and rendering come first, so ResetFocus sees the scrolled position when it
        /// pulls focus back onto the visible items. Listeners are notified last.
        /// </summary>
        internal virtual void TouchScrollFinished(Gesture.SourceType source, float screenVelocity)
        {
            DoFlick(source, screenVelocity);
            UpdateRendering(2000);
            if (IsFocused)
            {
                ResetFocus();
            }

            listEventHandlers?.Invoke(this, new NList.ListEventArgs { EventType = NList.ListEventType.TouchScrollFinished });
        }

        /// <summary>
        /// Drag hooks and arrow visibility do nothing in the base class; subclasses that support
        /// editing override them.
        /// </summary>
        internal virtual void ItemDragStart(int groupIndex, int itemIndex, PanGestureDetector.DetectedEventArgs e)
        {
        }

        internal virtual void ItemDragging(PanGestureDetector.DetectedEventArgs e)
        {
        }

        internal virtual void UpdateEditArrowVisibility(int itemIndex)
        {
        }

        /// <summary>
        /// The preset must be an NListPresetBase. Any other preset, or null, fails the cast and
        /// throws ArgumentNullException.
        /// </summary>
        internal override void InitializeComponent(PresetBase preset)
        {
            listPresetBase = preset as NListPresetBase;

            if (listPresetBase == null)
            {
                throw new ArgumentNullException($"preset was wrong : {preset}");
            }
        }

        /// <summary>
        /// Returns false when hover is not needed, or for a Leave event whose screen position is
        /// still inside this list. Otherwise it passes the first point's state to
        /// HandleHoveredEvent and reports the event handled.
        /// </summary>
        internal override bool OnHovered(object source, View.HoverEventArgs e)
        {
            if (!NeedHover())
            {
                return false;
            }

            if (e.Hover.GetState(0) == PointStateType.Leave && IsInsidePosition(e.Hover.GetScreenPosition(0)))
            {
                return false;
            }

            HandleHoveredEvent(e.Hover.GetState(0));

            return true;
        }

        /// <summary>
        /// Default scroll direction is vertical. FindItemIndexByDirection, ResetFocus and
        /// IsValidDirection all use this value.
        /// </summary>
        internal virtual string GetNextKeyName()
        {
            return "Down";
        }

        /// <summary>
        /// The flat index is the item index plus the item counts of every earlier group. For
        /// example, with group counts [3, 0, 2], (group 2, item 1) gives 1 + 3 + 0 = 4. Counts come
        /// live from ownBridge, so the result tracks the current data.
        /// </summary>
        internal bool ConvertLinearIndex(int groupIndex, int itemIndex, out int linearIndex)
        {
            if (ownBridge == null || groupIndex < 0 || groupIndex > ownBridge.GetGroupCount() || itemIndex < 0 || itemIndex > ownBridge.GetItemCount(groupIndex))
            {
                linearIndex = -1;
                return false;
            }

            linearIndex = itemIndex;
            for (int i = 0; i < groupIndex; ++i)
            {
                linearIndex += ownBridge.GetItemCount(i);
            }
            return true;
        }

        /// <summary>
        /// Same sum as ConvertLinearIndex, but it reads the counts stored in groupItemCount rather
        /// than asking the bridge. This gives positions by the counts last recorded there. Fails
        /// when no counts are stored or the group is not a key.
        /// </summary>
        internal bool ConvertOldLinearIndex(int groupIndex, int itemIndex, out int linearIndex)
        {
            if (groupItemCount == null)
            {
                linearIndex = -1;
                return false;
            }

            if (groupIndex < 0 || !groupItemCount.ContainsKey(groupIndex) || itemIndex < 0 || itemIndex > groupItemCount[groupIndex])
            {
                linearIndex = -1;
                return false;
            }

            linearIndex = itemIndex;
            for (int i = 0; i < groupIndex; ++i)
            {
                linearIndex += groupItemCount[i];
            }
            return true;
        }

        /// <summary>
        /// Walks groups subtracting their counts until the remaining position fits in one. `check`
        /// is one-based so that `check - itemCount &lt;= 0` means "inside this group". Example:
        /// counts [3, 0, 2] and linearIndex 4 give check 5; group 0 leaves 2, empty group 1 is
        /// skipped, and group 2 fits, giving item 1. An index past all items returns false.
        /// </summary>
        internal bool ConvertMultigroupIndex(int linearIndex, out int groupIndex, out int itemIndex)
        {
            groupIndex = -1;
            itemIndex = -1;

            if (ownBridge == null || linearIndex < 0)
            {
                return false;
            }

            int curr = 0;
            int check = linearIndex + 1;
            int count = ownBridge.GetGroupCount();
            while (curr < count)
            {
                var itemCount = ownBridge.GetItemCount(curr);

                if (itemCount > 0)
                {
                    if (check - itemCount <= 0)
                    {
                        groupIndex = curr;
                        itemIndex = check - 1;
                        break;
                    }
                    else
                    {
                        check -= itemCount;
                    }
                }

                curr++;
            }

            if (groupIndex == -1 || itemIndex == -1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps a key to the previous or next item in flat order, so movement crosses group
        /// boundaries. Up always goes back and Down always forward. Left goes back and Right goes
        /// forward in LTR, and the reverse in RTL. Keys off the scroll axis, or an invalid start,
        /// return false with the outputs left at the current pair.
        /// </summary>
        internal virtual bool FindItemIndexByDirection(int currentGroupIndex, int currentItemIndex, string keyPressName, out int nextGroupIndex, out int nextItemIndex)
        {
            nextGroupIndex = currentGroupIndex;
            nextItemIndex = currentItemIndex;

            if (!IsValidItemIndex(currentGroupIndex, currentItemIndex)) return false;

            if (!IsValidDirection(keyPressName)) return false;

            if ((keyPressName == "Left" && UIDirection == UIDirection.LTR) ||
                (keyPressName == "Right" && UIDirection == UIDirection.RTL) ||
                keyPressName == "Up")
            {
                return FindPreviousItemIndex(currentGroupIndex, currentItemIndex, out nextGroupIndex, out nextItemIndex);
            }
            else if ((keyPressName == "Right" && UIDirection == UIDirection.LTR) ||
                     (keyPressName == "Left" && UIDirection == UIDirection.RTL) ||
                     keyPressName == "Down")
            {
                return FindNextItemIndex(currentGroupIndex, currentItemIndex, out nextGroupIndex, out nextItemIndex);
            }

            return false;
        }

        /// <summary>
        /// Steps one flat position back. At the very first item there is no predecessor, so it
        /// returns false and the outputs keep the current pair.
        /// </summary>
        internal virtual bool FindPreviousItemIndex(int currGroupIndex, int currItemIndex, out int nextGroupIndex, out int nextItemIndex)
        {
            nextGroupIndex = currGroupIndex;
            nextItemIndex = currItemIndex;

            if (ConvertLinearIndex(currGroupIndex, currItemIndex, out int prevLinearIndex))
            {
                if (prevLinearIndex > 0)
                {
                    prevLinearIndex--;
                }
                else
                {
                    return false;
                }

                return ConvertMultigroupIndex(prevLinearIndex, out nextGroupIndex, out nextItemIndex);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Steps one flat position forward, using itemList.Count - 1 as the last position. At the
        /// end it returns false with the outputs unchanged.
        /// </summary>
        internal virtual bool FindNextItemIndex(int currGroupIndex, int currItemIndex, out int nextGroupIndex, out int nextItemIndex)
        {
            nextGroupIndex = currGroupIndex;
            nextItemIndex = currItemIndex;

            if (ConvertLinearIndex(currGroupIndex, currItemIndex, out int nextLinearIndex))
            {
                if (nextLinearIndex < itemList.Count - 1)
                {
                    nextLinearIndex++;
                }
                else
                {
                    return false;
                }

                return ConvertMultigroupIndex(nextLinearIndex, out nextGroupIndex, out nextItemIndex);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Raises a click only for an item that has a view. When the focus effect is on, the item's
        /// component must also be focused. When it is off, any item counts as focused, as with
        /// pointer input. Only "Click" plays the select sound.
        /// </summary>
        internal void DispatchItemClicked(string clickEventType, int groupIndex, int itemIndex)
        {
            if (!ConvertLinearIndex(groupIndex, itemIndex, out int linearIndex))
            {
                FluxExLogger.ErrorP("[%d1] Exception !! Index invalid groupIndex:[%d2] , itemIndex:[%d3]", ID, groupIndex, itemIndex);
                return;
            }

            var item = itemList.ElementAtOrDefault(linearIndex);
            if (item == null || item.ItemView == null)
            {
                FluxExLogger.ErrorP("[%d1] ListItem at (%d2) is null, groupIndex:[%d3] , itemIndex:[%d4]", ID, linearIndex, groupIndex, itemIndex);
                return;
            }

            bool itemView_Focused;
            if (InputDeviceManager.Instance.FocusEffectEnabled)
            {
                Component itemComponent = item.ItemView as Component;
                itemView_Focused = itemComponent != null && itemComponent.Focused;
            }
            else
            {
                itemView_Focused = true;
            }

            if (itemView_Focused)
            {
                FluxExLogger.InfoP("[%d1] DispatchItemClicked clickType %s1 is called group [%d2] itemIndex [%d3]", (long)ID, groupIndex, itemIndex, 9999999L, 9999999L, clickEventType);

                if (clickEventType == "Click" && AudioFeedbackEnabled)
                {
                    AudioFeedback.Instance.Play(AudioFeedback.Pattern.SelectSoft);
                }

                NList.ItemClickEventArgs e = new NList.ItemClickEventArgs
                {
                    Type = clickEventType,
                    GroupIndex = groupIndex,
                    ItemIndex = itemIndex,
                    ItemView = null
                };
                clickEventHandlers?.Invoke(this, e);
            }

            // A long press hides the mouse arrow even if the click itself was not dispatched
            // because the item was unfocused.
            if (clickEventType == "LongPressExecute")
            {
                HideMouseArrow();
            }
        }

        /// <summary>
        /// Does nothing unless the preset has a clip root and MouseArrow accepts its ID. The flags
        /// that ShouldEnableMouseArrow fills are passed inverted to SetDisabledProperty.
        /// </summary>
        internal void SetMouseArrowDisabledProperty()
        {
            if (listPresetBase.ClipRoot == null || !MouseArrow.CheckAvailable(listPresetBase.ClipRoot.ID))
            {
                return;
            }

            bool disableHorizontal = false;
            bool disableVertical = false;
            ShouldEnableMouseArrow(ref disableHorizontal, ref disableVertical);
            MouseArrow.Instance.SetDisabledProperty(!disableHorizontal, !disableVertical);
        }

        /// <summary>
        /// Focusing a group title can resize it, so its unit size is measured before and after the
        /// focus change. Only a size change sends an UPDATE_GROUPNAME request. Groups without an
        /// entry in groupTable, or without a title, are ignored.
        /// </summary>
        internal void UpdateGroupTitleFocus(int groupIndex, bool setFocus, bool render = false)
        {
            if (!groupTable.TryGetValue(groupIndex, out var groupItem))
            {
                return;
            }

            Component groupTitle = groupItem.GroupTitle;
            if (groupTitle == null)
            {
                return;
            }

            int height = groupTitle.UnitSizeHeight;
            int width = groupTitle.UnitSizeWidth;

            if (setFocus)
            {
                groupTitle.SetFocus();
            }
            else
            {
                groupTitle.KillFocus();
            }

            int newHeight = groupTitle.UnitSizeHeight;
            int newWidth = groupTitle.UnitSizeWidth;

            if (height != newHeight || width != newWidth)
            {
                if (render)
                {
                    UpdateRendering(4000);
                }
                RenderEvent req = new RenderEvent
                {
                    requestType = RenderEvent.EType.UPDATE_GROUPNAME,
                    indexGroup = groupIndex,
                };
                req.update.compId = groupTitle.ID;
                req.update.width = newWidth;
                req.update.height = newHeight;

                // The render request is posted from an idle callback keyed by this list's ID, not
                // straight away. The callback returns early if scrollableView is null by then.
                EventManager.SendIdleEvent(this.ID, () =>
                {
                    if (this == null || scrollableView == null) return;
                    scrollableView.PostRenderEvent(req);
                });
            }
        }

        /// <summary>
        /// Removes the item's view from its parent and hands it back to the bridge. Items without a
        /// view are skipped.
        /// </summary>
        internal virtual void DestroyItem(ListItem item)
        {
            if (item == null || item.ItemView == null)
            {
                return;
            }

            item.ItemView.Unparent();
            ownBridge.OnDestroyItemComponent(item.ItemView);
        }

        /// <summary>
        /// Inserts count items at itemIndex in the group, refreshes that group's count and raises
        /// ItemInserted. Motion is used only when both requested and allowed by CheckSupportMotion.
        /// In that case focus moves to the first inserted item.
        /// </summary>
        internal virtual void NotifiedInsertData(int groupIndex, int itemIndex, int count, bool preLoadingComp = false, bool enableMotion = false)
        {
            FluxExLogger.InfoP("[%d1] NotifiedInsertData is called. groupIndex:[%d2], itemIndex:[%d3], count:[%d4], enableMotion=[%d5]"
                , (long)ID, groupIndex, itemIndex, count, enableMotion == true ? 1 : 0);

            bool supportMotion = false;
            if (enableMotion)
            {
                supportMotion = CheckSupportMotion(groupIndex, itemIndex, count);
            }

            InsertDatas(groupIndex, itemIndex, count, preLoadingComp, supportMotion);

            UpdateGroupItemsCount(groupIndex, count);

            var e = new NList.ListEventArgs();
            e.EventType = NList.ListEventType.ItemInserted;
            e.SetParam(groupIndex, itemIndex, count);
            listEventHandlers?.Invoke(this, e);

            if (supportMotion)
            {
                UpdateFocus(groupIndex, itemIndex);
            }
            else
            {
                // Without motion, focus stays on the same item by shifting its index. For example,
                // focus on item 5 and two items inserted at 3 move focus to 7. This writes the
                // index directly, so no focus calls or rendering follow.
                if (groupIndex == scrollableView.FocusedGroupIndex && itemIndex <= scrollableView.FocusedItemIndex)
                {
                    scrollableView.FocusedItemIndex += count;
                }
            }
        }
    }
}
