/*
 * Removes items and keeps focus valid, moves focus page by page, and sends changes in item size
 * and UI direction to the scrollable view as render events. It also builds the view layers, turns
 * drag holds, flicks and wheel ticks into scrolling or key handling, and drives the shared mouse
 * arrow and the scroll bar. Most changes follow one path: a RenderEvent is posted to
 * scrollableView, UpdateRendering is requested, and list events go out through listEventHandlers.
 * Initialize must run before any other method, because every path uses the scrollableView it
 * creates. The renderer is connected only while the component is on a window.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class ScrollableBase : Component, global::Tizen.TV.FLUX.IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// Removes count items starting at the given group position from itemList. It then updates
        /// the group counts, unbinds the group's title, divider and background once the group is
        /// empty, posts a REMOVE render event, raises ItemDeleted, fixes focus and requests
        /// rendering.
        /// </summary>
        internal virtual void NotifiedRemoveData(int groupIndex, int itemIndex, int count, bool enableMotion = false)
        {
            int removedItemStart;
            // The group and item pair is mapped to a position in itemList as it was before the
            // removal. If the mapping fails, only an error is logged and nothing is changed.
            if (!this.ConvertOldLinearIndex(groupIndex, itemIndex, out removedItemStart))
            {
                FluxExLogger.ErrorP("[%d1] Exception !! Index invalid groupIndex:[%d2] , itemIndex:[%d3]", base.ID, groupIndex, itemIndex);
            }
            else
            {
                FluxExLogger.InfoP("[%d1] NotifiedRemoveData is called. groupIndex[%d2] , itemIndex[%d3] count:[%d4]", base.ID, groupIndex, itemIndex, count);
                // Delete motion runs only when the caller asks for it and CheckSupportMotion also
                // allows it for this range.
                bool enableDeleteMotion = enableMotion && this.CheckSupportMotion(groupIndex, itemIndex, count);
                if (!enableDeleteMotion)
                {
                    // Without motion, each removed item is unbound now. Its UID is read by linear
                    // position before RemoveRange, because the removal shifts those positions.
                    for (int i = 0; i < count; i++)
                    {
                        int deletedItemUID = this.UIDFromIndex(removedItemStart + i);
                        this.UnbindComponent(deletedItemUID, true);
                    }
                }
                else
                {
                    // With motion, only the first removed item is recorded in deletedItems. The
                    // other removed items are not unbound here.
                    this.deletedItems.Add(this.itemList[removedItemStart]);
                }
                // After this call, every item that followed the range moves down by count
                // positions.
                this.itemList.RemoveRange(removedItemStart, count);
                this.UpdateGroupItemsCount(groupIndex, -count);
                // The count is read after UpdateGroupItemsCount, so the group's decorations are
                // unbound once its last item is gone.
                if (this.ownBridge.GetItemCount(groupIndex) == 0)
                {
                    this.UnbindGroupTitle(groupIndex);
                    this.UnbindGroupDivider(groupIndex);
                    this.UnBindGroupBackground(groupIndex);
                }
                RenderEvent ev = new RenderEvent
                {
                    requestType = RenderEvent.EType.REMOVE,
                    indexGroup = groupIndex,
                    indexItem = itemIndex,
                    enableMotion = enableDeleteMotion
                };
                // The renderer receives the same start and count, so its view of the list stays
                // aligned with itemList.
                ev.remove.count = count;
                this.scrollableView.PostRenderEvent(ev);
                NList.ListEventArgs arg = new NList.ListEventArgs
                {
                    EventType = NList.ListEventType.ItemDeleted
                };
                arg.SetParam(groupIndex, itemIndex, count, -1);
                // The handler is copied to a local first, so a subscriber removed between the null
                // check and the call cannot cause a null invocation.
                EventHandler<NList.ListEventArgs> listEventHandlers = this.listEventHandlers;
                if (listEventHandlers != null)
                {
                    listEventHandlers(this, arg);
                }
                // Focus is fixed up only when the removal is in the focused group. If the removed
                // range ends before the focused item, the focused index shifts back by count. If
                // it covers the focused item, focus moves to whatever now occupies the linear
                // slot where the range started.
                if (groupIndex == this.scrollableView.FocusedGroupIndex)
                {
                    if (itemIndex + count <= this.scrollableView.FocusedItemIndex)
                    {
                        this.scrollableView.FocusedItemIndex -= count;
                    }
                    else if (itemIndex <= this.scrollableView.FocusedItemIndex)
                    {
                        // Clamps the index when the removal took the tail of the list. For
                        // example, with 5 items, removing from 3 with count 2 leaves Count 3, so
                        // index 3 becomes 2. On an empty list the index becomes -1, and focus
                        // moves only if ConvertMultigroupIndex accepts it.
                        if (!(removedItemStart < this.itemList.Count))
                        {
                            removedItemStart = this.itemList.Count - 1;
                        }
                        int group;
                        int item;
                        if (this.ConvertMultigroupIndex(removedItemStart, out group, out item))
                        {
                            this.UpdateFocus(group, item, this.IsFocused, false);
                        }
                    }
                }
                this.UpdateRendering(1000);
                return;
            }
        }
        /// <summary>
        /// Acts only while this component holds focus. Focus goes to the first item, or, if that
        /// item is not focusable, to the result of FindNextFocusableItemIndex searched from (0, 0)
        /// in the direction GetNextKeyName gives. Both outputs are passed straight to UpdateFocus.
        /// </summary>
        internal virtual void UpdateFocusAfterReset()
        {
            if (base.HasFocus())
            {
                if (!this.IsItemFocusable(0, 0))
                {
                    int linearIndex;
                    int newItemIndex;
                    FindNextFocusableItemIndex(0, 0, GetNextKeyName(), out linearIndex, out newItemIndex);
                    this.UpdateFocus(linearIndex, newItemIndex, false, false);
                }
                else
                {
                    this.UpdateFocus(0, 0, false, false);
                }
            }
        }
        /// <summary>
        /// Does for group removal what NotifiedRemoveData does for items. If all removed groups
        /// come before the focused group, only FocusedGroupIndex shifts: removing groups 1 and 2
        /// (count 2) while group 4 has focus leaves focus on group 2. If the focused group itself
        /// was removed, focus moves to the item now at linearIndex, clamped to the last item.
        /// </summary>
        internal virtual void UpdateFocusAfterRemoveGroup(int groupIndex, int count, int linearIndex)
        {
            if (groupIndex + count <= this.scrollableView.FocusedGroupIndex)
            {
                this.scrollableView.FocusedGroupIndex -= count;
            }
            else if (groupIndex <= this.scrollableView.FocusedGroupIndex && groupIndex + count > this.scrollableView.FocusedGroupIndex)
            {
                if (!(linearIndex < this.itemList.Count))
                {
                    linearIndex = this.itemList.Count - 1;
                }
                int group;
                int item;
                if (this.ConvertMultigroupIndex(linearIndex, out group, out item))
                {
                    this.UpdateFocus(group, item, this.IsFocused, false);
                }
            }
        }
        /// <summary>
        /// In this implementation isMainItems is ignored, and the lookup is by group and item only.
        /// </summary>
        internal virtual ScrollableBase.ListItem GetItemByIndex(int groupIndex, int itemIndex, bool isMainItems = true)
        {
            return this.GetItem(groupIndex, itemIndex);
        }
        /// <summary>
        /// Scrolls back one page, then places focus. With FixedFocus, focus goes to the first
        /// completely visible item.
        /// </summary>
        internal virtual void MoveToPreviousPageInternal()
        {
            this.scrollableView.MovePage(false);
            int group;
            int item;
            if (this.scrollableView.FixedFocus)
            {
                this.scrollableView.GetFirstCompletelyVisibleItem(out group, out item);
            }
            else
            {
                // Without FixedFocus, focus goes to the first column of the row holding the last
                // completely visible item. With SpanCount 4, item 10 becomes 8.
                this.scrollableView.GetLastCompletelyVisibleItem(out group, out item);
                item = item / this.scrollableView.SpanCount * this.scrollableView.SpanCount;
            }
            if (this.IsValidItemIndex(group, item))
            {
                this.UpdateFocus(group, item, false, false);
            }
        }
        /// <summary>
        /// Unlike the previous-page path, focus goes to the first completely visible item whether
        /// or not FixedFocus is set.
        /// </summary>
        internal virtual void MoveToNextPageInternal()
        {
            this.scrollableView.MovePage(true);
            int group;
            int item;
            this.scrollableView.GetFirstCompletelyVisibleItem(out group, out item);
            if (this.IsValidItemIndex(group, item))
            {
                this.UpdateFocus(group, item, false, false);
            }
        }
        /// <summary>
        /// Takes one event from queueR2M. It returns null when the queue is empty, or when
        /// TryDequeue finds nothing because the queue emptied after the Count check.
        /// </summary>
        internal virtual MainEvent GetMainEvent()
        {
            if (this.queueR2M.Count == 0)
            {
                return null;
            }
            MainEvent ev;
            if (!this.queueR2M.TryDequeue(out ev))
            {
                return null;
            }
            return ev;
        }
        /// <summary>
        /// Does nothing here; it is a virtual hook for derived classes.
        /// </summary>
        internal virtual void PrepareMainEventList(ref ConcurrentQueue<MainEvent> queue)
        {
        }
        internal virtual void ProcessPageMoveFinished(bool isHorizontal)
        {
        }
        /// <summary>
        /// The item and title source setters ignore null and keep the previous source. A non-null
        /// value is stored and also pushed to the bridge, but only when GetBridge returns an
        /// NBindableBridge.
        /// </summary>
        private IList privateItemsSource
        {
            get
            {
                return this.itemsSource;
            }
            set
            {
                if (value != null)
                {
                    this.itemsSource = value;
                    NBindableBridge bridge = this.GetBridge() as NBindableBridge;
                    if (bridge != null)
                    {
                        bridge.ItemsSource = value;
                    }
                }
            }
        }
        /// <summary>
        /// Unlike the source setters, the template setters accept null and forward it to the bridge
        /// as well.
        /// </summary>
        private DataTemplate privateTitleTemplate
        {
            get
            {
                return this.titleTemplate;
            }
            set
            {
                this.titleTemplate = value;
                NBindableBridge bridge = this.GetBridge() as NBindableBridge;
                if (bridge != null)
                {
                    bridge.TitleTemplate = value;
                }
            }
        }
        private DataTemplate privateItemTemplate
        {
            get
            {
                return this.itemTemplate;
            }
            set
            {
                this.itemTemplate = value;
                NBindableBridge bridge = this.GetBridge() as NBindableBridge;
                if (bridge != null)
                {
                    bridge.ItemTemplate = value;
                }
            }
        }
        private IList privateTitlesSource
        {
            get
            {
                return this.titlesSource;
            }
            set
            {
                if (value != null)
                {
                    this.titlesSource = value;
                    NBindableBridge bridge = this.GetBridge() as NBindableBridge;
                    if (bridge != null)
                    {
                        bridge.TitlesSource = value;
                    }
                }
            }
        }
        private void Initialize()
        {
            // Throws when preset is null; that state is checked here, and the message names the
            // preset.
            if (this.preset == null)
            {
                throw new InvalidOperationException("'preset' was null. Please check if the preset name is correct and if ComponentExtensionEntry.Initialize() was called first. presetName:" + this.presetName);
            }
            EventManager.Initialize();
            // The scrollable view calls back into this class to process events, queue main events
            // and report drag holds, so these actions must be set before it runs.
            this.scrollableView = this.CreateScrollableLayout();
            this.scrollableView.ProcessEventAction = new global::System.Action(this.ProcessEvent);
            this.scrollableView.PutEventAction = new Action<MainEvent>(this.PutMainEvent);
            this.scrollableView.DragHoldAction = new Action<bool>(this.OnDragHold);
            this.listPresetBase.ListArea.Add(this.scrollableView);
            this.bgLayer = new ComponentBase
            {
                Name = "BGLayer"
            };
            this.scrollableView.Add(this.bgLayer);
            this.itemLayer = new ComponentBase
            {
                Name = "ItemLayer"
            };
            this.scrollableView.Add(this.itemLayer);
            this.focusFollowingView = new ComponentBase
            {
                Name = "FocusFollowingView",
                UnitSizeWidth = 0,
                UnitSizeHeight = 0
            };
            // The zero-size focusFollowingView sits in itemLayer, and its ID is handed to the
            // scrollable view as the component to follow.
            this.itemLayer.Attach(this.focusFollowingView);
            this.scrollableView.FollowComponentID = this.focusFollowingView.ID;
            this.renderRequestView.SizeWidth = 1f;
            this.renderRequestView.SizeHeight = 1f;
            // renderRequestView is given a 1×1 size and attached to the list area next to the
            // scrollable view.
            this.listPresetBase.ListArea.Attach(this.renderRequestView);
            base.Focusable = true;
            // These handlers tie the renderer connection to the time the component spends on a
            // window.
            base.AddedToWindow += new EventHandler(this.OnAddedToWindow);
            base.RemovedFromWindow += new EventHandler(this.OnRemovedFromWindow);
            FluxLogger.InfoP("[MouseArrow]{%d1}+{%s1} listPresetBase.MouseArrowEnabled={%d2}(1:EnableHover, 0:not EnableHover)", (long)base.ID, this.listPresetBase.MouseArrowEnabled ? 1L : 0L, 9999999L, 9999999L, 9999999L, base.Name);
            // Hover input and LeaveRequired are turned on only when mouse arrows are enabled;
            // HandleHoveredEvent needs the Leave state to hide the arrow.
            if (this.listPresetBase.MouseArrowEnabled)
            {
                base.InputEnabler["Hover"] = true;
                base.LeaveRequired = true;
            }
            this.TouchScrollEnabled = true;
        }
        /// <summary>
        /// Passes the new UI direction to the edit-mode arrows and redoes layout. It then posts
        /// UI_DIRECTION_CHANGED so the renderer uses the same direction, and requests rendering.
        /// </summary>
        private void ApplyUIDirection()
        {
            if (this.editModeArrowController != null)
            {
                this.editModeArrowController.UIDirection = base.UIDirection;
            }
            base.UpdateLayout();
            RenderEvent ev = new RenderEvent
            {
                requestType = RenderEvent.EType.UI_DIRECTION_CHANGED,
                uiDirection = base.UIDirection
            };
            this.scrollableView.PostRenderEvent(ev);
            FluxExLogger.InfoP("[%d1] is called [%s1]", base.ID, 9999999L, 9999999L, 9999999L, 9999999L, FluxExLogger.EnumToString(base.UIDirection));
            this.UpdateRendering(500);
        }
        /// <summary>
        /// The drag-hold timer is created once, with dragHoldInterval and the OnDragHoldTimerTick
        /// handler, and then reused. It starts when a drag is held at the side and stops when the
        /// hold ends; calling Start again while it is running is avoided.
        /// </summary>
        private void OnDragHold(bool isToSide)
        {
            if (!isToSide)
            {
                Timer timer = this.dragHoldTimer;
                if (timer != null)
                {
                    timer.Stop();
                }
                return;
            }
            if (this.dragHoldTimer == null)
            {
                this.dragHoldTimer = new Timer(this.dragHoldInterval);
                this.dragHoldTimer.Tick += new EventHandlerWithReturnType<object, Timer.TickEventArgs, bool>(this.OnDragHoldTimerTick);
            }
            if (!this.dragHoldTimer.IsRunning())
            {
                this.dragHoldTimer.Start();
            }
        }
        /// <summary>
        /// Does nothing when the item or its view is missing. KillFocus is called only on views
        /// that are Components, but ItemFocusLost is raised for any view, with the view in data[0].
        /// </summary>
        internal void KillItemFocus(int groupIndex, int itemIndex, bool isMainItems = true)
        {
            ScrollableBase.ListItem listItem = this.GetItemByIndex(groupIndex, itemIndex, isMainItems);
            ComponentBase view = (listItem != null) ? listItem.ItemView : null;
            if (view == null)
            {
                return;
            }
            Component component = view as Component;
            if (component != null)
            {
                component.KillFocus();
            }
            FluxLogger.InfoP("[%d1] Send ListEventType.ItemFocusLost event for %d2-%d3 [%d4]", (long)base.ID, (long)groupIndex, (long)itemIndex, (long)view.ID);
            NList.ListEventArgs arg = NList.ListEventArgs.GetReusableInstance();
            arg.EventType = NList.ListEventType.ItemFocusLost;
            arg.SetParam(groupIndex, itemIndex, -1, -1);
            arg.data[0] = view;
            arg.data[1] = null;
            EventHandler<NList.ListEventArgs> listEventHandlers = this.listEventHandlers;
            if (listEventHandlers != null)
            {
                listEventHandlers(this, arg);
            }
        }
        /// <summary>
        /// Also requires the view to be on a window. The view is raised to the top only when the
        /// focus effect is on and the item lacks SuppressRaiseViewOnFocus.
        /// </summary>
        internal void SetItemFocus(int groupIndex, int itemIndex, bool isMainItems = true)
        {
            ScrollableBase.ListItem listItem = this.GetItemByIndex(groupIndex, itemIndex, isMainItems);
            ComponentBase view = (listItem != null) ? listItem.ItemView : null;
            if (view == null || !view.IsOnWindow)
            {
                return;
            }
            Component component = view as Component;
            if (component != null)
            {
                component.SetFocus();
            }
            if (InputDeviceManager.Instance.FocusEffectEnabled && listItem != null && (listItem.itemFlags & NListBridge.ItemFlags.SuppressRaiseViewOnFocus) == 0)
            {
                view.RaiseToTop();
            }
            FluxLogger.InfoP("[%d1] Send ListEventType.ItemFocusGained event for %d2-%d3 [%d4]", (long)base.ID, (long)groupIndex, (long)itemIndex, (long)view.ID);
            NList.ListEventArgs arg = NList.ListEventArgs.GetReusableInstance();
            arg.EventType = NList.ListEventType.ItemFocusGained;
            arg.SetParam(groupIndex, itemIndex, -1, -1);
            arg.data[0] = view;
            arg.data[1] = null;
            EventHandler<NList.ListEventArgs> listEventHandlers = this.listEventHandlers;
            if (listEventHandlers != null)
            {
                listEventHandlers(this, arg);
            }
            // Zoom geometry is updated from the scrollable view's focused indices, not from this
            // method's arguments. The mouse arrow's disabled state is then refreshed.
            this.UpdateGraphicZoomGeometryInfo(this.scrollableView.FocusedGroupIndex, this.scrollableView.FocusedItemIndex, true);
            this.SetMouseArrowDisabledProperty();
        }
        /// <summary>
        /// Flicks apply to mouse gestures, or to any source when the FLICK_ENABLE environment
        /// variable is "1". The velocity is scaled by FlickWeight and truncated to an int, and
        /// scrolling happens only when its magnitude reaches 5 units in pixels.
        /// </summary>
        private void DoFlick(global::Tizen.NUI.Gesture.SourceType source, float screenVelocity)
        {
            string flickEnable = Environment.GetEnvironmentVariable("FLICK_ENABLE");
            if (source == global::Tizen.NUI.Gesture.SourceType.Mouse || flickEnable == "1")
            {
                int velocity = (int)(screenVelocity * Constants.FlickWeight);
                if (Math.Abs(velocity) >= base.UnitToPixel(5))
                {
                    this.scrollableView.Scroll(velocity, true, new uint?((uint)Constants.FlickDuration));
                }
            }
        }
        private void OnItemSizeChanged(Component comp)
        {
            this.OnItemComponentSizeChanged(comp);
        }
        /// <summary>
        /// Sets a new width for an item by group and item index. It stops when the index cannot be
        /// mapped or is past the end of itemList.
        /// </summary>
        private void NotLoadedItemSizeChanged(int groupIndex, int itemIndex, int size)
        {
            int adjustedItemIndex;
            if (!this.ConvertLinearIndex(groupIndex, itemIndex, out adjustedItemIndex))
            {
                return;
            }
            if (!(adjustedItemIndex < this.itemList.Count))
            {
                return;
            }
            ScrollableBase.ListItem t = this.itemList.ElementAtOrDefault(adjustedItemIndex);
            if (t != null)
            {
                if (t.ItemView != null)
                {
                    t.ItemView.UnitSizeWidth = size;
                    t.ItemView.UpdateLayout();
                }
                // The UPDATE event is posted even when no ItemView exists yet, so the renderer's
                // layout uses the new width for items that are not created. Height is not set in
                // this event.
                RenderEvent ev = new RenderEvent
                {
                    requestType = RenderEvent.EType.UPDATE,
                    uid = t.UID
                };
                ev.update.width = size;
                ev.update.morphingOn = false;
                ev.indexGroup = groupIndex;
                ev.indexItem = itemIndex;
                this.scrollableView.PostRenderEvent(ev);
                this.UpdateRendering(2000);
            }
        }
        /// <summary>
        /// Finds the item by its component ID and posts an UPDATE event with its size. A Fill
        /// resize policy is sent as -1 instead of a unit size.
        /// </summary>
        private void OnItemComponentSizeChanged(ComponentBase comp)
        {
            if (comp == null)
            {
                FluxExLogger.DebugP("comp is null");
                return;
            }
            FluxExLogger.InfoP("[%d1] comp.id[%d2] UnitSizeWidth[%f1] UnitSizeHeight[%f2] WidthResizePolicy:[%d3] HeightResizePolicy:[%d4]", base.ID, comp.ID, (int)comp.LayoutParam.WidthResizePolicy, (int)comp.LayoutParam.HeightResizePolicy, 9999999L, null, null, null, null, null, comp.UnitSizeWidth, comp.UnitSizeHeight);
            int adjustedItemIndex = this.IndexFromComponentID(comp.ID);
            if (adjustedItemIndex < 0 || !(adjustedItemIndex < this.itemList.Count))
            {
                FluxExLogger.ErrorP("[%d1] Failed to notify SizeChanged to RENDER. comp.id[%d2]", base.ID, comp.ID);
                return;
            }
            RenderEvent ev = new RenderEvent
            {
                requestType = RenderEvent.EType.UPDATE
            };
            ev.uid = this.itemList[adjustedItemIndex].UID;
            ev.update.compId = comp.ID;
            ev.update.width = ((comp.LayoutParam.WidthResizePolicy == ResizePolicyTypes.Fill) ? -1 : comp.UnitSizeWidth);
            ev.update.height = ((comp.LayoutParam.HeightResizePolicy == ResizePolicyTypes.Fill) ? -1 : comp.UnitSizeHeight);
            ev.update.morphingOn = false;
            ev.update.supportMotion = false;
            int groupIndex;
            int itemIndex;
            // Group and item indices, and the visibility offsets, are set only when the linear
            // index maps back to a group position. The event is posted either way.
            if (this.ConvertMultigroupIndex(adjustedItemIndex, out groupIndex, out itemIndex))
            {
                ev.indexGroup = groupIndex;
                ev.indexItem = itemIndex;
                if (this.UseVisibilityChange)
                {
                    int visibleStart;
                    int visibleEnd;
                    // With UseVisibilityChange, the item's visible range from the bridge is
                    // converted from units to pixels and sent as a single option for this item.
                    this.ownBridge.GetItemVisibleRectUnitOffset(groupIndex, itemIndex, out visibleStart, out visibleEnd);
                    ev.visibilityChangeOptions = new RenderEvent.VisibilityChangeOption[1];
                    ev.visibilityChangeOptions[0].itemIndex = itemIndex;
                    ev.visibilityChangeOptions[0].offsetStart = base.UnitToPixel(visibleStart);
                    ev.visibilityChangeOptions[0].offsetEnd = base.UnitToPixel(visibleEnd);
                }
            }
            this.scrollableView.PostRenderEvent(ev);
            this.UpdateRendering(2000);
        }
        private void HandleHoveredEvent(PointStateType hoverState)
        {
            // The Started, Motion and Finished states show the arrow only until
            // isMouseHoverStartedOrMotionHandled is set. After that, further hover is ignored
            // until the cursor-hidden event clears the flag; Leave always hides the arrow.
            bool needShow = (hoverState == PointStateType.Started || hoverState == PointStateType.Finished || hoverState == PointStateType.Motion) && !this.isMouseHoverStartedOrMotionHandled;
            if (needShow)
            {
                this.ShowMouseArrow();
                return;
            }
            if (hoverState == PointStateType.Leave)
            {
                this.HideMouseArrow();
            }
        }
        /// <summary>
        /// Clears the shared MouseArrow's info only when it is available for this list's ClipRoot.
        /// </summary>
        private void DeinitMouseArrow()
        {
            if (this.listPresetBase.ClipRoot == null || !MouseArrow.CheckAvailable(this.listPresetBase.ClipRoot.ID))
            {
                return;
            }
            FluxLogger.InfoP("[MouseArrow]{%d1}+{%s1} MouseArrow.Instance.DeInitialize", (long)base.ID, 9999999L, 9999999L, 9999999L, 9999999L, base.Name);
            MouseArrow.Instance.CleanInfo();
        }
        /// <summary>
        /// Returns early when mouse arrows are disabled or unavailable for this ClipRoot. Otherwise
        /// it hides the arrow once it is no longer needed, or refreshes its disabled state.
        /// </summary>
        internal void RefreshMouseArrow()
        {
            if (this.listPresetBase == null || !this.listPresetBase.MouseArrowEnabled)
            {
                return;
            }
            if (!MouseArrow.CheckAvailable(this.listPresetBase.ClipRoot.ID))
            {
                return;
            }
            FluxLogger.InfoP("[MouseArrow] will RefreshMouseArrow");
            if (!this.NeedMouseArrow())
            {
                this.HideMouseArrow();
                return;
            }
            this.SetMouseArrowDisabledProperty();
        }
        private void ShowMouseArrow()
        {
            if (!this.NeedMouseArrow())
            {
                    return;
            }
            // The flag is set before showing, so later hover events do not show the arrow again.
            this.isMouseHoverStartedOrMotionHandled = true;
            // The shared MouseArrow is re-targeted, with offsets and callbacks, only when its
            // previous parent is a different ClipRoot. For the same ClipRoot the earlier setup is
            // reused.
            if (MouseArrow.Instance.PreParent == null || MouseArrow.Instance.PreParent.ID != this.listPresetBase.ClipRoot.ID)
            {
                float offsetX;
                float offsetY;
                this.GetMouseArrowItemOffset(out offsetX, out offsetY);
                MouseArrow.Instance.ResetInfo(this.listPresetBase.ClipRoot, new EventHandler<MouseArrowExecuteEventArgs>(this.OnMouseArrowExecute), new EventHandler(this.OnMouseCursorHiddenEvent), offsetX, offsetY, MouseArrowType.ScrollableBase);
            }
            MouseArrow.Instance.ShowWithAnimation();
            this.SetMouseArrowDisabledProperty();
        }
        internal void HideMouseArrow()
        {
            if (this.listPresetBase.ClipRoot == null || !MouseArrow.CheckAvailable(this.listPresetBase.ClipRoot.ID))
            {
                return;
            }
            MouseArrow.Instance.HideWithAnimation();
        }
        /// <summary>
        /// Returns false when arrows are disabled, the bridge or view is missing, there is at most
        /// one item, or edit mode is on. Without FixedFocus it also returns false when everything
        /// from the first item of group 0 to the last item of the last group is completely visible;
        /// with FixedFocus that check is skipped.
        /// </summary>
        internal virtual bool NeedMouseArrow()
        {
            if (this.listPresetBase == null || !this.listPresetBase.MouseArrowEnabled || this.ownBridge == null || this.ownBridge.GetTotalCount() <= 1 || this.scrollableView == null || this.scrollableView.IsEditMode)
            {
                return false;
            }
            if (!this.scrollableView.FixedFocus)
            {
                int firstVisibleGroup;
                int firstVisibleItem;
                this.scrollableView.GetFirstCompletelyVisibleItem(out firstVisibleGroup, out firstVisibleItem);
                int lastVisibleGroup;
                int lastVisibleItem;
                this.scrollableView.GetLastCompletelyVisibleItem(out lastVisibleGroup, out lastVisibleItem);
                if (firstVisibleGroup == 0 && firstVisibleItem == 0 && lastVisibleGroup == this.ownBridge.GetGroupCount() - 1 && lastVisibleItem == this.ownBridge.GetItemCount(this.ownBridge.GetGroupCount() - 1) - 1)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The offsets are relative to the centre of ClipRoot. Y is the centre of one block of
        /// SpanCount rows that starts below group 0's title and gap. For example, ClipRoot height
        /// 1080 gives 540; a list area at 100 with 60 px of title and gap gives 160; item height
        /// 200, SpanCount 2 and a 20 px row gap give 420 and a centre at 370, so offsetY is -170
        /// plus the vertical offset.
        /// </summary>
        internal virtual void GetMouseArrowItemOffset(out float offsetX, out float offsetY)
        {
            offsetX = 0f;
            offsetY = 0f;
            if (this.scrollableView == null)
            {
                return;
            }
            int groupIndex;
            int itemIndex;
            this.scrollableView.GetFirstCompletelyVisibleItem(out groupIndex, out itemIndex);
            if (!this.IsValidItemIndex(groupIndex, itemIndex))
            {
                return;
            }
            ScrollableBase.ListItem listItem = this.GetItem(groupIndex, itemIndex);
            if (listItem != null && listItem.ItemView != null)
            {
                float heightOffset = this.listPresetBase.ClipRoot.SizeHeight / 2f;
                float containerPos = this.listPresetBase.ListArea.PositionY + this.UnitToPixel(this.ownBridge.ExpectedTitleUnitHeight(0) + this.TitleUnitGap);
                float itemHeight = listItem.ItemView.SizeHeight * (float)this.scrollableView.SpanCount + this.UnitToPixel(this.RowUnitGap) * (float)(this.scrollableView.SpanCount - 1);
                float focusedItemPos = containerPos + itemHeight / 2f;
                offsetY = focusedItemPos - heightOffset + this.UnitToPixel(this.mouseArrowVerticalOffset);
                offsetX = this.UnitToPixel(this.mouseArrowHorizontalOffset);
            }
        }
        /// <summary>
        /// Only sets the flags to true and never clears them, so the caller's starting values stand
        /// otherwise. Previous is enabled unless the first visible item is in the first row of
        /// group 0.
        /// </summary>
        internal virtual void ShouldEnableMouseArrow(ref bool shouldEnablePrevious, ref bool shouldEnableNext)
        {
            if (this.ownBridge == null || this.ownBridge.GetGroupCount() <= 0)
            {
                return;
            }
            int group;
            int item;
            this.scrollableView.GetFirstCompletelyVisibleItem(out group, out item);
            int columns = this.scrollableView.SpanCount;
            if (group != 0 || item / columns != 0)
            {
                shouldEnablePrevious = true;
            }
            int lastVisibleGroup;
            int lastVisibleItem;
            this.scrollableView.GetLastCompletelyVisibleItem(out lastVisibleGroup, out lastVisibleItem);
            // Next is enabled unless the last visible item is in the last row of the last group.
            // With SpanCount 4 and 10 items, the last row is 9/4 = 2, so a last visible item of 7
            // (row 1) enables Next.
            if (lastVisibleGroup != this.ownBridge.GetGroupCount() - 1 || lastVisibleItem / columns != (this.ownBridge.GetItemCount(lastVisibleGroup) - 1) / columns)
            {
                shouldEnableNext = true;
            }
        }
        /// <summary>
        /// Up moves back a page and Down moves forward a page; any other item type does nothing.
        /// </summary>
        private void PageMove(MouseArrowItemType mouseArrowItemType)
        {
            if (mouseArrowItemType == MouseArrowItemType.Up)
            {
                this.MoveToPreviousPage();
                return;
            }
            if (mouseArrowItemType == MouseArrowItemType.Down)
            {
                this.MoveToNextPage();
            }
        }
        private void ScrollPage(MouseArrowItemType mouseArrowItemType)
        {
            this.PageMove(mouseArrowItemType);
        }
        /// <summary>
        /// Previous, Next and AliasBlock all scroll a page, with the direction taken from the item
        /// type. The arrow's disabled state is then refreshed.
        /// </summary>
        private void HandleMouseArrowEvent(MouseArrowEventType mouseArrowEventType, MouseArrowItemType mouseArrowItemType)
        {
            switch (mouseArrowEventType)
            {
                case MouseArrowEventType.Previous:
                case MouseArrowEventType.Next:
                case MouseArrowEventType.AliasBlock:
                    this.ScrollPage(mouseArrowItemType);
                    this.SetMouseArrowDisabledProperty();
                    return;
                default:
                    return;
            }
        }
        private void OnMouseArrowExecute(object sender, MouseArrowExecuteEventArgs e)
        {
            this.HandleMouseArrowEvent(e.MouseArrowEventType, e.MouseArrowItemType);
        }
        private void CleanMouseArrowRelatedFlag()
        {
            this.isMouseHoverStartedOrMotionHandled = false;
        }
        /// <summary>
        /// Clearing the flag lets the next hover show the arrow again.
        /// </summary>
        private void OnMouseCursorHiddenEvent(object sender, EventArgs e)
        {
            this.CleanMouseArrowRelatedFlag();
        }
        private void PanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            // Only pans made with the primary mouse button are passed on.
            if (!GestureDetector.Instance.IsPrimaryMouseButton(e.PanGesture))
            {
                return;
            }
            this.OnPanGestureDetected(source, e);
        }
        /// <summary>
        /// Runs from the idle callback: it clears the idler flag, sends the stored key name as a
        /// key event, and resets the count so the next wheel event is accepted.
        /// </summary>
        private void WheelConvertToKeyEvent()
        {
            this.wheelEventAddIdler = false;
            this.ProcessKeyEvent(this.wheelCovertPressedKeyName);
            this.wheelEventCount = 0;
        }
        /// <summary>
        /// Merges wheel events into one key press per idle pass. Only the first event after a reset
        /// is converted; later ones return false until WheelConvertToKeyEvent runs. A wheel event
        /// with no key name resets the count and returns false.
        /// </summary>
        private bool OnWheelEvent(object source, Tizen.NUI.BaseComponents.View.WheelEventArgs e)
        {
            this.wheelEventCount++;
            if (this.wheelEventCount > 1)
            {
                return false;
            }
            this.wheelCovertPressedKeyName = this.ConvertWheelEventToKeyPressedName(e);
            string wheelCovertPressedKeyName = this.wheelCovertPressedKeyName;
            if (wheelCovertPressedKeyName == null)
            {
                this.wheelEventCount = 0;
                return false;
            }
            FluxApplication appForEvent = global::Tizen.Applications.Application.Current as FluxApplication;
            if (appForEvent != null)
            {
                // The delegate is cached and the idler flag blocks duplicate registration, so one
                // idle callback at most is pending at a time.
                if (this.WheelEventDelegate == null)
                {
                    this.WheelEventDelegate = new ScrollableBase.IdleCallbackFunctionDelegate(this.WheelConvertToKeyEvent);
                }
                if (!this.wheelEventAddIdler)
                {
                    appForEvent.AddIdle(this.WheelEventDelegate);
                    this.wheelEventAddIdler = true;
                }
            }
            return true;
        }
        private void OnAddedToWindow(object sender, EventArgs e)
        {
            // The window is stored so that OnRemovedFromWindow disconnects from the same window it
            // connected to.
            this.window = Tizen.NUI.Window.Get(this);
            this.scrollableView.ConnectRenderer(this.window);
        }
        private void OnRemovedFromWindow(object sender, EventArgs e)
        {
            this.scrollableView.DisconnectRenderer(this.window);
            this.window = null;
        }

        /// <summary>
        /// Moves the scroll bar to offset within range. Reverse layout mirrors the offset first:
        /// range 50 and offset 10 become 40.
        /// </summary>
        private void UpdateScrollBarValue(int range, int offset)
        {
            if (this.scrollableView.ShouldReverseLayout)
            {
                offset = range - offset;
            }
            int itemsPerPage = 1;
            ScrollBar scroll = this.listPresetBase.ScrollBar;
            float areaLength = (scroll.Direction == ScrollBar.DirectionType.Vertical) ? scroll.SizeHeight : scroll.SizeWidth;
            float crossAreaLength = (scroll.Direction == ScrollBar.DirectionType.Vertical) ? scroll.SizeWidth : scroll.SizeHeight;
            // The slider length scales the bar's length by one over range, with a floor of twice
            // the bar's thickness. For a vertical bar 600 high and 10 wide with range 50, the
            // length of 12 is raised to 20.
            float sliderLength = (float)Math.Round(areaLength * itemsPerPage / range);
            float minSliderLength = (crossAreaLength * 2);
            if (sliderLength < minSliderLength)
            {
                sliderLength = minSliderLength;
            }
            // The offset is clamped to 0 through range - 1, so with range 50 an offset of 60
            // becomes 49.
            if (offset > range - itemsPerPage)
            {
                offset = range - itemsPerPage;
            }
            if (offset < 0)
            {
                offset = 0;
            }
            // Change the size of the scroll tumbler according to the number of items
            if (scroll.Direction == ScrollBar.DirectionType.Vertical)
            {
                scroll.ScrollSize = new UnitSize(PixelToUnit((int)crossAreaLength), PixelToUnit((int)sliderLength));
            }
            else
            {
                scroll.ScrollSize = new UnitSize(PixelToUnit((int)sliderLength), PixelToUnit((int)crossAreaLength));
            }
            uint lower = 0;
            uint upper = (uint)(range - itemsPerPage);
            // The value jumps to the new position without bounce, and the bar is then shown.
            scroll.SetValue((uint)offset, lower, upper, false, MotionTypes.Jump | MotionTypes.BounceNone);
            scroll.Show(1000);
        }
    }
}
