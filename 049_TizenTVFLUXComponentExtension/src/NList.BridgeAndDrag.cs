/*
 * Binds an NListBridge to the list and unbinds it again, rebuilds items through render events
 * posted to the scrollable view, sets initial focus, plays focus-size morphing, pauses and resumes
 * frame updates, builds the view tree and scroll shadows, and drags items in edit mode. Binding
 * resets and reconnects the renderer, copies list info, subscribes to bridge and gesture events,
 * clears and rebinds items, and posts BIND_BRIDGE. Unless asynchronous binding is on, it then
 * renders once synchronously before positioning focus. Unbinding posts UNBIND_BRIDGE,
 * unsubscribes, disconnects the renderer, unbinds item and group decorations, and returns the
 * bridge. MAIN.renderUID, ownBridge, pendingBindRequest and queueR2M are shared across these
 * paths.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// NList class.
    /// It is ADJUNCT component for NListBridge.
    /// </summary>
    /// <since_tizen> 9 </since_tizen>
    public partial class NList : Component, IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// Unbind ownBridge.
        /// </summary>
        public NListBridge UnbindBridge()
        {
            // When no bridge is bound the method changes nothing and returns null, so callers must
            // handle a null result.
            if (ownBridge == null)
            {
                FluxExLogger.ErrorP("[RECYCLER] UNBIND BRIDGE Name [%s1] Bridge is null", Name);
                return null;
            }

            // Starts a new render generation; ClearItems and RebindItems copy MAIN.renderUID into
            // the RESET_ITEMS and BIND_BRIDGE events they post.
            MAIN.renderUID++;

            RenderEvent e2r = new RenderEvent
            {
                requestType = RenderEvent.EType.UNBIND_BRIDGE,
            };
            // The UNBIND_BRIDGE event is queued while the renderer is still connected;
            // DisconnectRenderer runs only further down.
            scrollableView.PutRenderEvent(e2r);

            // These removals mirror the three subscriptions in BindBridge and must happen while
            // ownBridge still refers to the same bridge, before it is set to null at the end.
            ownBridge.nListTouchGestureDetector.TapDetected -= OnTapGestureDetector;
            ownBridge.nListTouchGestureDetector.LongPressDetected -= OnLongPressGestureDetector;
            ownBridge.nListTouchGestureDetector.TouchDetected -= OnTouchDetected;

            FluxExLogger.ErrorP("UnbindBridge %s1 renderCallback.UpdateDelegator = null", Name);
            ownBridge.ItemEvent -= this.OnItemEvent;
            scrollableView.DisconnectRenderer();

            ClearEvent();
            FluxExLogger.InfoP("UnbindBridge : %s1", Name);

            NListBridge bridge = null;
            FluxExLogger.DebugP("MODIFY UnbindBridge 1");

            // Iterates a snapshot of MAIN.NItems so the loop stays valid even if
            // UnbindComponentUID changes the collection; entries that are null or have no
            // component are skipped.
            var tempItems = new List<NListItem>(MAIN.NItems);
            foreach (var item in tempItems)
            {
                if (item?.comp == null)
                    continue;

                UnbindComponentUID(item.uid);
            }

            // Recycler entries tied to this bridge are released only after every item with a
            // component has been unbound above.
            localRecycler.LocalBridgeClear(ownBridge);

            FluxExLogger.DebugP("MODIFY UnbindBridge 2");

            // Each group key gets its title, clone title and divider unbound; the dictionary is
            // cleared after the loop, because clearing it during enumeration would throw.
            foreach (var i in MAIN.GroupItems)
            {
                UnbindGroupTitle(i.Value, false);
                UnbindCloneGroupTitle(i.Value, i.Key);
                UnbindGroupDivider(i.Key);
            }
            MAIN.GroupItems.Clear();

            titleTextRecycler.LocalBridgeClear(ownBridge);

            DestroyListTitle();

            // SizeChanged is assigned directly in BindBridge, so it is reset by assigning null;
            // the bridge is captured before ownBridge is cleared so the caller gets it back and
            // can bind it to another list.
            ownBridge.SizeChanged = null;
            bridge = ownBridge;
            ownBridge = null;

            FluxExLogger.DebugP("[RECYCLER] UNBIND BRIDGE Name [%s1] Make Own Bridge is null ", Name);
            return bridge;
        }

        /// <summary>
        /// Bind bridge.
        /// </summary>
        public void BindBridge(NListBridge bridge)
        {
            FluxExLogger.InfoP("[%d1][%s1] BindBridge", ID, Name);
            // A null bridge, or the one already bound, makes the call return without any change.
            if (bridge == null || ownBridge == bridge)
            {
                FluxExLogger.ErrorP("[NList] Name [%s1] Same Bridge was binded return !! %d1", bridge == null ? -1 : bridge.GetHashCode(), Name);
                return;
            }

            FluxExLogger.DebugP("[NList] BindBridge START ");
            // A new render generation is started before the renderer is reset, so the RESET_ITEMS
            // and BIND_BRIDGE events posted during rebinding carry the new value.
            MAIN.renderUID++;
            // RestoreListInfo throws when the bridge has no ListInfo, and it resets and reconnects
            // the renderer before ownBridge is checked.
            RestoreListInfo(bridge);

            // A different bridge must be released with UnbindBridge before another is bound;
            // otherwise this throws.
            if (ownBridge != null)
            {
                throw new Exception("Please check this ");
            }

            ownBridge = bridge;
            // The bridge takes this list's ID, and its SizeChanged delegate is replaced, not
            // combined, by this list's callback.
            ownBridge.ID = this.ID;
            ownBridge.SizeChanged = SizeChangedCallback;

            ownBridge.ItemEvent += this.OnItemEvent;

            ownBridge.nListTouchGestureDetector.TapDetected += OnTapGestureDetector;
            ownBridge.nListTouchGestureDetector.LongPressDetected += OnLongPressGestureDetector;
            ownBridge.nListTouchGestureDetector.TouchDetected += OnTouchDetected;

            // With syncBind true, RebindItems renders once synchronously unless
            // ListInfo.EnableAsynchronousBinding is true, so that render happens before
            // InitListPosition sets focus.
            RebindItems(syncBind: true);

            InitListPosition();
        }

        /// <summary>
        /// Init list pos by init info of bridge.
        /// </summary>
        public void InitListPosition()
        {
            // When a bridge is bound, its ListInfo supplies the start indices; otherwise the
            // values last stored in initGroupIndex and initItemIndex are used.
            if (ownBridge != null)
            {
                InitListPosition(ownBridge.ListInfo.InitGroupIndex, ownBridge.ListInfo.InitItemIndex);
            }
            else
            {
                InitListPosition(initGroupIndex, initItemIndex);
            }
        }

        /// <summary>
        /// Init list pos by init idx.
        /// </summary>
        public void InitListPosition(int groupIndex, int itemIndex)
        {
            // Both branches call SetFocusTo and then InitScrollPosSync; the looping branch only
            // differs in that scrollableView is known to be non-null there.
            if (scrollableView != null && scrollableView.flagLooping && scrollableView.firstIndex != 0)
            {
                SetFocusTo(groupIndex, itemIndex);
                scrollableView.InitScrollPosSync();
            }
            else
            {
                SetFocusTo(groupIndex, itemIndex);
                {
                    scrollableView?.InitScrollPosSync();
                }
            }
        }

        /// <summary>
        /// UIDirectionChanged.
        /// </summary>
        internal override void UIDirectionChanged(object sender, FluxView.DirectionChangedEventArgs e)
        {
            ApplyUIDirection();
        }

        /// <summary>
        /// It plays DCS morphing
        /// </summary>
        /// <param name="unitSizeWidth">The width size of focused unit should be changed</param>
        /// <param name="unitSizeHeight">The height size of focused unit should be changed</param>
        public void PlayMorphing(int? unitSizeWidth, int? unitSizeHeight)
        {
            FluxLogger.InfoP($"[%d1][%s1] linearIndex:[%d2]  unitSizeWidth:[%d3] unitSizeHeight:[%d4]", ID, Name, scrollableView?.CurrentFocusIndex ?? -1, unitSizeWidth ?? 0, unitSizeHeight ?? 0);

            // Nothing happens when both sizes are null; a single null size is sent as -1 for that
            // side. For example, width 10 and height null give width UnitToPixel(10) and height
            // -1.
            if ((unitSizeWidth is null) && (unitSizeHeight is null)) return;

            if (scrollableView == null)
            {
                return;
            }

            RenderEvent e2r = new RenderEvent
            {
                requestType = RenderEvent.EType.UPDATE,
            };
            // Morphing is sent as an UPDATE render event for the currently focused linear index,
            // with morphingOn set.
            e2r.linearIndex = scrollableView.CurrentFocusIndex;
            e2r.update.width = unitSizeWidth == null ? -1 : UnitToPixel((int)unitSizeWidth);
            e2r.update.height = unitSizeHeight == null ? -1 : UnitToPixel((int)unitSizeHeight);
            e2r.update.morphingOn = true;

            scrollableView.isDirty = true;
            scrollableView.PutRenderEvent(e2r);
            UpdateRendering(4000);
        }

        /// <summary>
        /// Attach focus following view to nlist.
        /// It use parentorigin center &
        /// pivotpoint center.
        /// </summary>
        /// <param name="attachingView">ComponentBase type</param>
        /// <since_tizen> 9 </since_tizen>
        public void AttachToFocusView(ComponentBase attachingView)
        {
            if (attachingView != null)
            {
                // PositionUsesPivotPoint is set before the view is attached; the focus-following
                // view it joins is centered on its parent with zero unit size, as built in
                // Initialize.
                attachingView.PositionUsesPivotPoint = true;
                focusFollowingView?.Attach(attachingView);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddLastItemBindRequestedCallback(Action<NList> lastVisibleItemBindRequestedCallback)
        {
            // Only a warning is logged when a bridge is already bound; the callback is still
            // stored. RebindItems reads it to set needCheckLastVisibleItemBindRequest, so it
            // affects only binds made after it is registered. A null argument throws
            // ArgumentNullException.
            if (ownBridge != null)
                FluxExLogger.WarnP($"[%d1] Bridge is not null but AddLastItemBindRequestedCallback has been called", ID);
            FluxExLogger.InfoP("[%d1][%d2][%s1] AddLastItemBindRequestedCallback", ID, scrollableView == null ? ulong.MaxValue : scrollableView.ID, Name);
            this.LastItemBindRequestedCallback = lastVisibleItemBindRequestedCallback ?? throw new ArgumentNullException(nameof(lastVisibleItemBindRequestedCallback));
        }

        /// <summary>
        /// Detach attache view.
        /// </summary>
        /// <param name="attachingView">ComponentBase type</param>
        /// <since_tizen> 9 </since_tizen>
        public void DetachFromFocusView(ComponentBase attachingView)
        {
            if (attachingView != null)
            {
                focusFollowingView?.Detach(attachingView);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResumeFrameUpdate()
        {
            // Resuming is a no-op unless the view is paused; after unpausing, bind requests held
            // in pendingBindRequest are replayed.
            if (scrollableView == null || !scrollableView.Pause)
                return;

            FluxExLogger.WarnP(
                "[%d1][%d2][%s1] Resume FrameUpdateCallback",
                this.ID,
                scrollableView.ID,
                Name);

            scrollableView.Pause = false;

            ProcessPendingBindRequest();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void PauseFrameUpdate()
        {
            // Pausing is a no-op when the view is missing or already paused.
            if (scrollableView == null || scrollableView.Pause)
                return;

            FluxExLogger.WarnP(
                "[%d1][%d2][%s1] Pause FrameUpdateCallback",
                this.ID,
                scrollableView.ID,
                Name);

            scrollableView.Pause = true;
        }

        internal void RenderOnce()
        {
            // scrollableView must be non-null here. When ForceRenderOnceSync returns false,
            // ProcessEvent is skipped; the end log in finally runs on both paths.
            FluxExLogger.ErrorP("[%d1][%s1][MAIN] RenderOnce S", ID, Name);
            try
            {
                if (!scrollableView.ForceRenderOnceSync())
                {
                    return;
                }

                // flagCheckProcessEventTime is true only for the duration of this ProcessEvent
                // call.
                flagCheckProcessEventTime = true;

                FluxExLogger.ErrorP("[%d1][%s1][MAIN] NList ProcessEvent S", ID, Name);
                ProcessEvent();
                FluxExLogger.ErrorP("[%d1][%s1][MAIN] NList ProcessEvent E", ID, Name);

                flagCheckProcessEventTime = false;
            }
            finally
            {
                FluxExLogger.ErrorP("[%d1][%s1][MAIN] RenderOnce E", ID, Name);
            }
        }

        private void ProcessPendingBindRequest()
        {
            // Held requests are moved into queueR2M in the order in which the collection
            // enumerates them. The collection is then cleared and the queue processed at once.
            if (pendingBindRequest.Count > 0)
            {
                FluxExLogger.WarnP(
                    "[%d1][%d2] process pending BIND requests",
                    ID,
                    scrollableView.ID);

                foreach (var requestEvent in pendingBindRequest.Values)
                {
                    queueR2M.Enqueue(requestEvent);
                }

                pendingBindRequest.Clear();

                ProcessEvent();
            }
        }

        private void ClearItems()
        {
            // An empty list returns early, so in that case pendingBindRequest is not cleared and
            // no RESET_ITEMS event is posted.
            if (MAIN.NItems.Count == 0)
                return;

            // Pending Bind Request is also should be cleared
            pendingBindRequest.Clear();

            foreach (var i in MAIN.GroupItems)
            {
                UnbindGroupTitle(i.Value, false);
                UnbindCloneGroupTitle(i.Value, i.Key);
                UnbindGroupDivider(i.Key);
            }
            MAIN.GroupItems.Clear();
            foreach (var i in new List<NListItem>(MAIN.NItems))
            {
                if (i?.comp != null)
                {
                    // A focused component has focus removed before its UID is unbound.
                    if (i.comp.Focused)
                    {
                        FluxExLogger.DebugP("[KILLFOCUS] KillFocus is called Comp ID [%d1]",
                                i.comp.ID);
                        i.comp.KillFocus();
                    }
                    UnbindComponentUID(i.uid);
                }
            }
            MAIN.NItems.Clear();

            // RESET_ITEMS is stamped with the current MAIN.renderUID after all items and groups
            // have been unbound locally.
            RenderEvent e2r = new RenderEvent
            {
                requestType = RenderEvent.EType.RESET_ITEMS,
            };

            e2r.bridge.renderUID = MAIN.renderUID;
            scrollableView.PutRenderEvent(e2r);
        }

        private void RebindItems(bool syncBind = false)
        {
            // Order of steps: drop this list's idle events, clear the old items, update the count,
            // initialize items, then post BIND_BRIDGE.
            EventManager.ClearIdleEvents(this.ID);

            ClearItems();

            UpdateItemsCount();

            InitializeItem();

            RenderEvent e2r = new RenderEvent
            {
                requestType = RenderEvent.EType.BIND_BRIDGE,
                needCheckLastVisibleItemBindRequest = (this.LastItemBindRequestedCallback != null)
            };
            e2r.bridge.renderUID = MAIN.renderUID;
            scrollableView.PutRenderEvent(e2r);

            // The list title is destroyed before it is created, so the list keeps a single title.
            DestroyListTitle();
            CreateListTitle();

            if (syncBind)
            {
                // This path reads ownBridge.ListInfo, so with syncBind it must run after ownBridge
                // is assigned. In asynchronous mode no synchronous render is done here.
                if (ownBridge.ListInfo.EnableAsynchronousBinding == true)
                {
                    FluxExLogger.ErrorP("[%d1][%s1][MAIN] EnableAsynchronousBinding is true. return", ID, Name);
                }
                else
                    RenderOnce();
            }
        }

        /// <summary>
        /// RestoreListInfo.
        /// </summary>
        private void RestoreListInfo(NListBridge bridge)
        {
            // A missing bridge or ListInfo throws before any renderer state is touched.
            if (bridge == null || bridge.ListInfo == null)
            {
                throw new Exception("bridge is abnormal");
            }

            FluxExLogger.InfoP("%s1 scrollableView.CurrentFocusIndex [%d1]", Name, scrollableView.CurrentFocusIndex);
            // The render core is reset and the renderer reconnected here; UnbindBridge disconnects
            // it, so each bind starts from a fresh core.
            scrollableView.ResetRenderCore();
            scrollableView.ConnectRenderer();

            localRecycler.LocalRecyclerCacheSize = bridge.ListInfo.LocalRecyclerCacheSize;
            scrollableView.FixedFocus = bridge.ListInfo.FixedFocus;
            // MoveDurationTime is cast to uint; in an unchecked context a negative value wraps,
            // for example -1 becomes 4294967295.
            scrollableView.ScrollDuration = (uint)bridge.ListInfo.MoveDurationTime;
            scrollableView.PushbackEnabled = bridge.ListInfo.PushBackEnabled;
            scrollableView.useLocalRecycler = bridge.ListInfo.UseLocalRecycler;

            // Stored so that InitListPosition() can still use these indices when no bridge is
            // bound.
            initGroupIndex = bridge.ListInfo.InitGroupIndex;
            initItemIndex = bridge.ListInfo.InitItemIndex;
        }

        #region Private Utility functions
        private void PutMainEvent(MainEvent e)
        {
            // Given to ScrollableView as PutEventAction; queued events are handled by
            // ProcessEvent.
            queueR2M.Enqueue(e);
        }

        private void Initialize(LoopMode loopMode)
        {
            // Each call takes the next debugIndex value for the Name.
            Name = $"(DBG {debugIndex++})";

            EventManager.Initialize();
            // View tree: this list holds clipRoot, which holds viewArea; viewArea attaches
            // scrollableView, which holds the focus-following view and itemArea. The IDs of both
            // inner views are handed to scrollableView.
            clipRoot = new ComponentBase()
            {
                Name = "clipRoot",
            };
            Add(clipRoot);

            viewArea = new ComponentBase
            {
                Name = "viewArea",
            };

            clipRoot.Add(viewArea);

            scrollableView = new ScrollableView(UIDirection)
            {
                ProcessEventAction = ProcessEvent,
                PutEventAction = PutMainEvent,
                FocusChangeAction = OnFocusChanged,
            };
            // AutoLoop is enabled only for LoopMode.AUTO.
            scrollableView.AutoLoop = (loopMode == LoopMode.AUTO);

            viewArea.Attach(scrollableView);

            // Focus following view
            focusFollowingView = new ComponentBase
            {
                Name = "FocusFollowingView",
                UnitSizeWidth = 0,
                UnitSizeHeight = 0,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = ParentOrigin.Center,
            };
            scrollableView.Attach(focusFollowingView);
            scrollableView.FollowComponentID = focusFollowingView.ID;

            // Item area
            itemArea = new ComponentBase();
            scrollableView.Add(itemArea);
            scrollableView.itemAreaID = itemArea.ID;

            InitScrollShadows();

            Focusable = true;
            FocusGained += RTList_FocusGained;
            FocusLost += RTList_FocusLost;
            Execute += OnTileExecute;
            LongPressExecute += OnTileLongPressExecute;
            this.AddedToWindow += this.NList_AddedToWindow;
            this.RemovedFromWindow += this.NList_RemovedFromWindow;

            // The pan detector is attached to the list itself, accepts only horizontal direction,
            // and reports to OnPanGestureDetected.
            panGestureDetector = new PanGestureDetector();
            panGestureDetector.Detected += OnPanGestureDetected;
            panGestureDetector.AddDirection(PanGestureDetector.DirectionHorizontal);
            panGestureDetector.Attach(this);

            HoverEvent += OnHovered;

            LeaveRequired = true;

            // Subscribes this list to the shared RenderDelayTimer instance.
            RenderDelayTimer.Instance.Tick += this.OnRenderDelayTimerTick;
        }

        private void InitScrollShadows()
        {
            // Returns before viewArea exists. When shadows are enabled, missing ones are created
            // and both take the list's UnitSizeHeight; when they are disabled, existing ones are
            // destroyed.
            if (viewArea == null)
                return;

            if (ScrollShadowEnabled)
            {
                if (ScrollShadow1 == null)
                {
                    ScrollShadow1 = new ScrollShadow(ScrollShadow.Types.AfterList);
                    viewArea.Add(ScrollShadow1);
                }
                if (ScrollShadow2 == null)
                {
                    ScrollShadow2 = new ScrollShadow(ScrollShadow.Types.BeforeList);
                    viewArea.Add(ScrollShadow2);
                }
                if (ScrollShadow1 != null)
                {
                    ScrollShadow1.UnitSizeHeight = UnitSizeHeight;
                }
                if (ScrollShadow2 != null)
                {
                    ScrollShadow2.UnitSizeHeight = UnitSizeHeight;
                }
                UpdateScrollShadowVisibility();
            }
            else
            {
                DestroyScrollShadows();
            }
        }

        private void DestroyScrollShadows()
        {
            if (ScrollShadow1 != null)
            {
                // DestroyView receives the field by ref.
                DestroyUtility.DestroyView(ref ScrollShadow1);
            }
            if (ScrollShadow2 != null)
            {
                DestroyUtility.DestroyView(ref ScrollShadow2);
            }
        }

        private void OnItemDragPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            // Dragging responds only in edit mode and to the primary mouse button; gesture states
            // other than the four handled below are ignored.
            if (editModeEnabled == false)
                return;

            if (GestureDetector.Instance.IsPrimaryMouseButton(e.PanGesture) == false)
                return;

            switch (e.PanGesture.State)
            {
                case Gesture.StateType.Started:
                    PrepareDraggingItem(e);
                    break;

                case Gesture.StateType.Continuing:
                    DoDraggingItem(e);
                    break;

                case Gesture.StateType.Finished:
                case Gesture.StateType.Cancelled:
                    DropDraggingItem();
                    break;
            }
        }

        private void DropDraggingItem()
        {
            // Without an active drag this does nothing; drag timers are stopped before DRAG_END is
            // posted and ItemDragFinished is raised.
            if (!inDraggingMode)
                return;

            inDraggingMode = false;
            StopDragTimers();

            var e2r = new RenderEvent
            {
                requestType = RenderEvent.EType.DRAG_END,
            };
            scrollableView.PutRenderEvent(e2r);
            UpdateRendering(3000);

            ListEvent?.Invoke(this, new ListEventArgs
            {
                EventType = ListEventType.ItemDragFinished
            });
        }

        private void DoDraggingItem(PanGestureDetector.DetectedEventArgs e)
        {
            if (!inDraggingMode)
                return;

            // Zero horizontal displacement is ignored, and only the X displacement is forwarded.
            // The idle-check timer is started on every move, so DRAG_IDLE follows once moves stop.
            if (e.PanGesture.ScreenDisplacement.X == 0)
                return;

            var comp = e.View as Component;
            if (comp == null)
                return;

            {
                var e2r = new RenderEvent
                {
                    requestType = RenderEvent.EType.DRAG_MOVED,
                };
                e2r.drag.x = (int)e.PanGesture.ScreenDisplacement.X;
                scrollableView.PutRenderEvent(e2r);
                scrollableView.isDirty = true;
                dragIdleCheckTimer.Start();
                UpdateRendering(3000);
            }
        }

        private void PrepareDraggingItem(PanGestureDetector.DetectedEventArgs e)
        {
            // The idle-check timer is created once, with a 400 ms interval, and reused by later
            // drags.
            if (dragIdleCheckTimer == null)
            {
                dragIdleCheckTimer = new Timer(400);
                dragIdleCheckTimer.Tick += OnDragIdleCheckTimerTick;
            }

            // The dragged view's linear index is split into main and sub indices; ItemDragStarted
            // carries them as {mainIndex, subIndex, -1, -1} with the view in data.
            var currentLIndex = FindIndexByComponentID(e.View.ID);
            ConvertMultigroupIndex(currentLIndex, out var mainIndex, out var subIndex);
            {
                var e2r = new RenderEvent
                {
                    requestType = RenderEvent.EType.DRAG_PREPARE,
                    linearIndex = currentLIndex,
                };
                scrollableView.PutRenderEvent(e2r);
            }

            ListEvent?.Invoke(this, new ListEventArgs
            {
                EventType = ListEventType.ItemDragStarted,
                param = new int[] { mainIndex, subIndex, -1, -1 },
                data = new object[] { e.View, null }
            });

            // inDraggingMode becomes true only after the prepare event and ListEvent, so
            // DoDraggingItem ignores moves until then.
            inDraggingMode = true;
            UpdateRendering(3000);
        }

        private bool OnDragIdleCheckTimerTick(object source, Timer.TickEventArgs e)
        {
            {
                var e2r = new RenderEvent
                {
                    requestType = RenderEvent.EType.DRAG_IDLE
                };
                scrollableView.PutRenderEvent(e2r);
            }

            UpdateRendering(3000);

            // Returning false from a NUI Timer tick handler stops the timer, so each start yields
            // at most one DRAG_IDLE.
            return false;
        }

        #endregion
    }
}
