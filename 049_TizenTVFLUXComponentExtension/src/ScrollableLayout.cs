/*
 * Lays out groups of items in columns along one scroll axis and binds display components for the
 * items near the visible window. Callers post RenderEvents into a concurrent queue, and the window
 * frame-update callback drains it through ProcessRenderEvent. RenderCallback then applies focus
 * changes, push-back and scroll destinations, loads or unloads items for the range around the
 * scroll position, and pushes animated positions, scales and opacities through renderCore. Bind,
 * unbind and notification requests go back out as MainEvents through SendMainEvent. Subclasses
 * supply the geometry: item arrangement, item offsets, visible boundaries and scroll targets.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Keeps two kinds of state. The layout model is groupList, holding groups, columns and items
    /// with their destination rects. The render state covers the scroll position in renderCore, the
    /// loaded item sets, focus bookkeeping and the flags that tell RenderCallback what to recompute
    /// on the next frame.
    /// </summary>
    internal abstract class ScrollableLayout : ComponentBase
    {
        /// <summary>
        /// Changed only by a SPAN_COUNT_CHANGED event, which also recomputes ColCount from
        /// GetPageColumnCount and rearranges every group. SetReturnMotion multiplies SpanCount by
        /// ColCount to get the number of items in one page.
        /// </summary>
        public int SpanCount { get; private set; } = 1;
        /// <summary>
        /// A integer value of this layout to the number of columns to display.
        /// </summary>
        /// <remarks>
        /// For example, when we set 2, each parallel Items are layouted as 2 columns.
        /// </remarks>
        public int ColCount { get; private set; } = 1;
        /// <summary>
        /// A unit size of space between views of column.
        /// </summary>
        public int ColUnitGap { get; set; } = 1;
        /// <summary>
        /// A unit size of horizontal space between each pages.
        /// </summary>
        public int PageUnitGap { get; set; } = 1;
        /// <summary>
        /// A unit size of space between views of row.
        /// </summary>
        public int RowUnitGap { get; set; } = 0;
        /// <summary>
        /// A unit size of offset gap of title
        /// </summary>
        public int TitleUnitGap { get; set; } = 1;
        /// <summary>
        /// A unit size of offset gap of group
        /// </summary>
        public int GroupUnitGap { get; set; } = 1;
        /// <summary>
        /// A unit size of the divider view size of group between each groups.
        /// </summary>
        public int GroupDividerUnitSize { get; set; } = 1;
        /// <summary>
        /// A flag for determining whether background of group will be bound or ignored.
        /// </summary>
        public bool GroupBackgroundEnabled { get; set; } = false;
        /// <summary>
        /// A unit size of the padding of group background.
        /// </summary>
        public Extents GroupBackgroundUnitPadding { get; set; } = new Extents((ushort)1, (ushort)1, (ushort)1, (ushort)1);
        /// <summary>
        /// It will process according to the priority between Left/Top and Right/Bottom.
        /// </summary>
        /// <remarks>
        /// If containerWidth and containerHeight are not fit to screenSize, It could have LeftBottom, RightBottom, LeftTop or RightTop corner area as empty area.<br/>
        /// In this case, the empty area will be placed at based on the priority.
        /// </remarks>
        public Extents LayoutUnitMargin { get; set; } = new Extents((ushort)0, (ushort)0, (ushort)0, (ushort)0);
        /// <summary>
        /// A property for title motion.
        /// </summary>
        public string TitleMotionType { get; set; } = "None";
        /// <summary>
        /// Pixel margin added to both ends of the visible boundary in GetOnScreenRange, so items
        /// within it are bound before they scroll in. RenderCallback also treats ContainerSize +
        /// BufferSize as the distance beyond which a scroll jumps most of the way instead of
        /// animating the full distance.
        /// </summary>
        public int BufferSize { get; set; } = 200;
        /// <summary>
        /// When false, RenderCallback never unloads items that leave the range, and it does not
        /// merge the preloaded tab items into the next loaded set.
        /// </summary>
        public bool UseLocalRecycler { get; set; } = true;
        /// <summary>
        /// A unit size of space between tabs
        /// </summary>
        public int TabUnitGap { get; set; } = 10;
        /// <summary>
        /// Requested focus. RenderCallback compares these with curFocusGroupIndex and
        /// curFocusItemIndex, which hold the focus last applied, and runs ChangeFocus when they
        /// differ.
        /// </summary>
        internal int FocusedGroupIndex { get; set; } = 0;
        internal int FocusedItemIndex { get; set; } = 0;
        internal bool IsInitializedFocusedItemAtCenter { get; set; } = false;
        /// <summary>
        /// Together with isFocused and the focus-effect setting, decides whether a focus change
        /// recomputes push destinations for the surrounding items.
        /// CheckIfUpdatePushDestinationNeeded also reads it after inserts, removals and size
        /// changes.
        /// </summary>
        internal bool PushBackEnabled { get; set; } = true;
        /// <summary>
        /// Property to use divider of each items
        /// </summary>
        internal bool ItemDividerEnabled { get; set; } = false;
        /// <summary>
        /// Property to use divider of each groups
        /// </summary>
        internal bool GroupDividerEnabled { get; set; } = true;
        /// <summary>
        /// Set by EDIT_MODE_START and EDIT_MODE_END. While true, MOVE events act only when they
        /// start at the focused item, and UnloadItem keeps the focused item bound.
        /// </summary>
        internal bool IsEditMode { get; set; } = false;
        internal bool IsSwapMode { get; set; } = true;
        /// <summary>
        /// Flips direction when true. GetGroupOffset subtracts instead of adding,
        /// CalculateGroupSize measures from the group offset down to the last column, and the
        /// column searches compare in the opposite sense. ApplyDirection then uses the container
        /// width as the position baseline.
        /// </summary>
        internal virtual bool ShouldReverseLayout { get; } = false;
        internal bool UseVisibilityChange { get; set; } = false;
        /// <summary>
        /// A flag for determining whether to use scroll bar to indicate focused column.
        /// </summary>
        internal bool UseScrollBar { get; set; } = false;
        /// <summary>
        /// A flag for determining whether to use page bar to indicate focused page.
        /// </summary>
        internal bool PaginationEnabled { get; set; } = false;
        /// <summary>
        /// When nonzero and the layout is focused, RenderCallback tracks the centre of the focused
        /// item's destination rect, and UpdateItemsPos sends it as the position of this component
        /// ID.
        /// </summary>
        internal uint FollowComponentID { get; set; } = 0;
        /// <summary>
        /// Static, so all layouts share one counter and every MainEvent gets a distinct, increasing
        /// number. SendMainEvent increments it without a lock.
        /// </summary>
        protected static ulong inc = 0;

        /// <summary>
        /// Holds requests queued by PostRenderEvent. ProcessRenderEvent drains it in FIFO order
        /// once ConnectRenderer has handed that method to renderCore.
        /// </summary>
        private readonly ConcurrentQueue<RenderEvent> queueM2R = new ConcurrentQueue<RenderEvent>();
        protected FrameRenderCallbackRT renderCore = null;
        /// <summary>
        /// FocusIn and FocusOut are the scale-motion durations for gaining and losing focus.
        /// PushBackDuration is used for push-back motion and for scroll animation. PushBackDelay is
        /// added only when a removal set needUpdatePushDelay.
        /// </summary>
        internal const int FocusInDuration = 500;
        internal const int FocusOutDuration = 300;
        internal const int PushBackDuration = 1000;
        internal const int PushBackDelay = 150;
        internal const int TabDisableMotionFlagOffset = 1000;
        /// <summary>
        /// Pixel shift that SetReturnMotion applies to page items before they fade back in. It is
        /// negated when the scroll moved toward smaller positions.
        /// </summary>
        internal int FadeInOffset = 0;
        /// <summary>
        /// One shared progress for every item's push-back motion. UpdateItemsPos passes its
        /// progress to CalculateItemCurrentPos. Until it is done, IsUpdateNeeded keeps frames
        /// coming and the EDIT_MODE_ITEM_MOVED event is held back.
        /// </summary>
        protected SRatio pushBackMotionRatio;
        /// <summary>
        /// Guards ConnectRenderer and DisconnectRenderer, so repeated calls do not register or
        /// remove the frame callback twice.
        /// </summary>
        private bool frameUpdateCallbackAdded = false;
        /// <summary>
        /// Starts at int.MinValue so the first RenderCallback sees a position change and computes
        /// the loaded range.
        /// </summary>
        private float previousPos = int.MinValue;
        /// <summary>
        /// needUpdate asks UpdateItemsPos to push item properties this frame. isDirty forces
        /// RenderCallback to recompute the loaded range even when the scroll position has not
        /// moved.
        /// </summary>
        protected bool needUpdate = false;
        protected bool isDirty = false;
        /// <summary>
        /// Layout model in display order. OffsetGroups rewrites each item's GroupIndex to match its
        /// group's list position after groups are inserted or removed, and RemoveGroup relies on
        /// the old values before that rewrite.
        /// </summary>
        protected List<Group> groupList = new List<Group>();
        /// <summary>
        /// Items whose bind has been requested through LoadItem or LoadItemsByGroup and that have
        /// not been unloaded yet. UpdateItemsPos animates only these.
        /// </summary>
        protected HashSet<Item> curLoadedItems = new HashSet<Item>();
        /// <summary>
        /// Leading items of groups that belong to other tabs. UpdateLoadedTabItems fills it, and
        /// RenderCallback merges it into the next loaded set when UseLocalRecycler is on.
        /// </summary>
        protected HashSet<Item> tabLoadedItems = new HashSet<Item>();
        private Window window = null;
        /// <summary>
        /// Set by the owner. PutEventAction receives each outgoing MainEvent right away.
        /// ProcessEventAction runs later from the EventManager callback that SendMainEvent posts
        /// with the chosen priority.
        /// </summary>
        internal global::System.Action ProcessEventAction = null;
        internal global::System.Action<MainEvent> PutEventAction = null;
        /// <summary>
        /// isFocused says whether the layout holds focus. focusMovedIn and focusMovedOut are
        /// one-shot flags that the focus block in RenderCallback consumes and clears.
        /// </summary>
        internal bool isFocused = false;
        internal bool focusMovedIn = false;
        internal bool focusMovedOut = false;
        /// <summary>
        /// When set, the next RenderCallback snaps the scroll position to its destination. It is
        /// reset at the end of that call.
        /// </summary>
        internal bool skipScrollMotion = false;
        /// <summary>
        /// When set, the next RenderCallback runs SetReturnMotion once, using the scroll direction
        /// since the previous frame, and then clears the flag.
        /// </summary>
        internal bool skipEditMotion = false;
        /// <summary>
        /// When true, an item that loses focus keeps its morphed size instead of being unmorphed by
        /// ItemFocusLost.
        /// </summary>
        internal bool KeepMorphing = false;
        /// <summary>
        /// Stamped on every outgoing MainEvent. It is taken from the bridge on RESET_ITEMS and
        /// BIND_BRIDGE and set to 0 on UNBIND_BRIDGE.
        /// </summary>
        internal int renderUID = 0;
        /// <summary>
        /// Pending work flags for RenderCallback. Push destination recomputes item push targets,
        /// push delay makes the next push-back start after PushBackDelay, and scroll destination
        /// asks the subclass for a new scroll target.
        /// </summary>
        protected bool needUpdatePushDestination = false;
        protected bool needUpdatePushDelay = false;
        protected bool needUpdateScrollDestination = false;
        /// <summary>
        /// Items removed with motion that are still fading and shrinking. UpdateItemsPos keeps
        /// animating each one and unloads it once both its opacity and scale motions finish.
        /// </summary>
        internal List<Item> deletedItems = new List<Item>();
        internal DragContext DragItemInfo;
        internal bool IsDraggingMode;
        /// <summary>
        /// How many leading items of each group in another tab UpdateLoadedTabItems keeps loaded. A
        /// group with fewer items contributes all of them.
        /// </summary>
        internal int loadedTabItemsCount = 4;
        internal uint tabLayoutID = 0;
        internal List<uint> tabItemsLayoutID = new List<uint>();
        protected int currentTabIndex = 0;
        protected int previousTabIndex = 0;
        // container attributes
        protected int containerPixelHeight = 0;
        protected int containerPixelWidth = 0;
        /// <summary>
        /// Edit-mode settings copied from EDIT_MODE_START. A value of -1 means no edit range has
        /// been given. The group index is reported with EDIT_MODE_ITEM_MOVED.
        /// </summary>
        protected int editItemGap = 8;
        protected int editModeGroupIndex = -1;
        protected int editModeStartIndex = -1;
        protected int editModeEndIndex = -1;
        /// <summary>
        /// From and to indices of the last move made by DoMoveWithoutFocusChanged. They are sent in
        /// EDIT_MODE_ITEM_MOVED once the push-back motion finishes.
        /// </summary>
        private int editModeFromIndex = -1;
        private int editModeToIndex = -1;
        /// <summary>
        /// Set by any MOVE event. It is cleared after EDIT_MODE_ITEM_MOVED is sent, which happens
        /// on the first RenderCallback where push-back is done.
        /// </summary>
        private bool editModeItemMoving = false;
        /// <summary>
        /// Scratch vectors reused by every position, size and scale update in this class. Each use
        /// fills them before passing them on.
        /// </summary>
        private Vector3 posVector = new Vector3();
        private Vector3 sizeVector = new Vector3();
        /// <summary>
        /// Focus last applied by RenderCallback. The value -1 appears before any focus is applied
        /// and after a removal deleted the focused item. Either way the next frame sees a focus
        /// change.
        /// </summary>
        private int curFocusGroupIndex = -1;
        private int curFocusItemIndex = -1;
        private bool fixedFocus = false;
        /// <summary>
        /// Cleared by RearrangeGroups, so the next ConfigPushBackMotion snaps items to their
        /// destinations with zero duration. It is set back to true at the end of each
        /// RenderCallback.
        /// </summary>
        private bool motionEnabled = true;
        /// <summary>
        /// Group and column range of the bound window, meaning the visible boundary widened by
        /// BufferSize. RenderCallback recomputes it, and reset or unbind sets all four indices to
        /// -1.
        /// </summary>
        protected Range currentRange = new Range();
        private float focusScaleFactor = 1.2f;
        /// <summary>
        /// Becomes true once push-back progress has been strictly between 0 and 1. That lets
        /// UpdateItemsPos fire OnPushBackMotionFinished a single time when progress reaches 1.
        /// </summary>
        private bool pushing = false;
        /// <summary>
        /// State of the one item DoMorphing is resizing. The unit sizes are kept so
        /// SCALE_FACTOR_CHANGED can convert them to pixels again, and -1 means no size was
        /// requested for that axis.
        /// </summary>
        private bool onMorphing = false;
        private int morphItemUID = 0;
        private int morphItemUnitWidth = -1;
        private int morphItemUnitHeight = -1;
        /// <summary>
        /// Remembers that SetItemsPositionPolicy(true) pinned some items. ScrollTo and an idle
        /// UpdateItemsPos call SetItemsPositionPolicy(false) to release them.
        /// </summary>
        private bool needClearItemsPositionPolicy = false;
        /// <summary>
        /// Last destination centre of the focused item and whether it changed since it was last
        /// sent. The flag clears only after renderCore.UpdatePosition accepts the new position.
        /// </summary>
        private Vector3 focusFollowViewPosition = new Vector3();
        private bool focusedItemPosChanged = false;

        /// <summary>
        /// When true, the next range pass sends UPDATE_ITEM_SIZE to loaded items still in range and
        /// to kept non-unbindable items. It is cleared at the end of RenderCallback.
        /// </summary>
        internal bool needUpdateComponentSize = false;
        internal SideType DragToSideType = SideType.NONE;

        /// <summary>
        /// Reused buffers of item UIDs that became visible or invisible in one CheckVisibility
        /// pass. They are cleared after the event is sent.
        /// </summary>
        private readonly List<int> incomingTargets = new List<int>(200);
        private readonly List<int> outgoingTargets = new List<int>(200);
        /// <summary>
        /// Items that should be loaded for the range computed in this frame. It is rebuilt by
        /// GetItemsInRange on every range pass.
        /// </summary>
        protected HashSet<Item> nextLoadedItems = new HashSet<Item>();
        /// <summary>
        /// Loaded items that left the range but have IsUnbindable false, so they stay bound. The
        /// set is rebuilt each range pass and is used only for size updates.
        /// </summary>
        private readonly HashSet<Item> unbindableItemsNotInNextLoadedItems = new HashSet<Item>();

        /// <summary>
        /// ApplyDirection runs here while containerPixelWidth is still 0, so a reversed layout
        /// starts with baseline 0 until the width setter applies it again.
        /// </summary>
        public ScrollableLayout(LayoutOrientation orientation)
        {
            renderCore = new FrameRenderCallbackRT(orientation)
            {
                ContainerID = base.ID,
            };
            ApplyDirection();
        }

        /// <summary>
        /// Converted from unit values on every read, so they follow any change in the unit-to-pixel
        /// scale without being cached.
        /// </summary>
        protected int TitleGap => UnitToPixel(this.TitleUnitGap);
        protected int GroupGap => UnitToPixel(this.GroupUnitGap);
        protected int GroupDividerSize => UnitToPixel(this.GroupDividerUnitSize);
        protected int RowGap => UnitToPixel(this.RowUnitGap);
        protected int ColGap => UnitToPixel(this.ColUnitGap);
        protected int PageGap => UnitToPixel(this.PageUnitGap);
        protected int TabGap => UnitToPixel(this.TabUnitGap);
        protected int GroupBackgroundPaddingTop => UnitToPixel((int)GroupBackgroundUnitPadding.Top);
        protected int GroupBackgroundPaddingBottom => UnitToPixel((int)GroupBackgroundUnitPadding.Bottom);
        protected int GroupBackgroundPaddingStart => UnitToPixel((int)GroupBackgroundUnitPadding.Start);
        protected int GroupBackgroundPaddingEnd => UnitToPixel((int)GroupBackgroundUnitPadding.End);
        protected int LayoutMarginTop => UnitToPixel((int)LayoutUnitMargin.Top);
        protected int LayoutMarginBottom => UnitToPixel((int)LayoutUnitMargin.Bottom);
        protected int LayoutMarginStart => UnitToPixel((int)LayoutUnitMargin.Start);
        protected int LayoutMarginEnd => UnitToPixel((int)LayoutUnitMargin.End);


        /// <summary>
        /// Only enqueues the request. It takes effect when ProcessRenderEvent next drains the queue
        /// from the frame callback.
        /// </summary>
        public void PostRenderEvent(RenderEvent e)
        {
            queueM2R.Enqueue(e);
        }

        /// <summary>
        /// Stamps the event with the next shared sequence number and hands it to PutEventAction. It
        /// then posts a callback through EventManager that later runs ProcessEventAction, so the
        /// event is consumed on that callback rather than inside this call.
        /// </summary>
        protected void SendMainEvent(MainEvent e, EventManager.Priority priority = EventManager.Priority.Low)
        {
            inc++;
            e.inc = inc;
            PutEventAction?.Invoke(e);
            EventManager.Send(new EventManager.FunctionCallback<EventManager.Object>((EventManager.Object obj) =>
            {
                ProcessEventAction?.Invoke();
            }), null, priority);
        }

        /// <summary>
        /// Length of the scroll axis, which is the container height unless a subclass overrides it.
        /// RenderCallback does nothing while it is 0.
        /// </summary>
        internal virtual int ContainerSize => containerPixelHeight;
        /// <summary>
        /// The setter acts only on a real change. It reapplies the direction baseline, because a
        /// reversed layout measures from the width, and then calls OnContainerWidthChanged.
        /// </summary>
        internal int ContainerPixelWidth
        {
            get
            {
                return containerPixelWidth;
            }
            private set
            {
                if (containerPixelWidth != value)
                {
                    containerPixelWidth = value;
                    ApplyDirection();
                    OnContainerWidthChanged();
                }
            }
        }
        /// <summary>
        /// The setter acts only on a real change and then notifies OnContainerHeightChanged. The
        /// direction baseline does not depend on height.
        /// </summary>
        internal int ContainerPixelHeight
        {
            get
            {
                return containerPixelHeight;
            }
            private set
            {
                if (containerPixelHeight != value)
                {
                    containerPixelHeight = value;
                    OnContainerHeightChanged();
                }
            }
        }
        internal bool FixedFocus
        {
            get => fixedFocus;
            set => fixedFocus = value;
        }
        internal float FocusScaleFactor
        {
            // Returns 1 when the input device manager has focus effects off, so focused items are
            // not enlarged. Otherwise it returns the stored factor, 1.2 by default.
            get => InputDeviceManager.Instance.FocusEffectEnabled ? focusScaleFactor : 1f;
            set => focusScaleFactor = value;
        }

        // This is for tab layout
        private int actualTabIndex = 0;
        protected int offsetTabIndex = 0;

        /// <summary>
        /// Setting 1003 stores 1003 in offsetTabIndex and 3 in actualTabIndex. The getter returns
        /// only the remainder, while subclasses can read the full value from offsetTabIndex.
        /// </summary>
        internal int TabIndex
        {
            get
            {
                return actualTabIndex;
            }
            set
            {
                offsetTabIndex = value;
                actualTabIndex = offsetTabIndex % 1000;
            }
        }

        public abstract void MovePage(bool nextPage);
        public abstract void Scroll(int offset, bool flagAni, uint? duration = null);

        /// <summary>
        /// Registers renderCore as a frame-update callback only once per connection and only for a
        /// non-null window. It wires scroll, landing and event-drain delegates. After this,
        /// ProcessRenderEvent and RenderCallback run from that callback.
        /// </summary>
        internal void ConnectRenderer(Window window)
        {
            if (!frameUpdateCallbackAdded && (BaseHandle)window != null)
            {
                deletedItems.Clear();
                FluxExLogger.DebugP("ConnectRenderer");

                // Attaches the callback to the parent view when the parent is a View, and to the
                // window root otherwise.
                if (this.GetParent() is View && this.GetParent() as View is View parent)
                {
                    window.AddFrameUpdateCallback(renderCore, parent);
                }
                else
                {
                    window.AddFrameUpdateCallback(renderCore);
                }
                // IfRequired rendering means frames are produced on demand.
                window.RenderingBehavior = RenderingBehaviorType.IfRequired;
                renderCore.ProcessScroll = RenderCallback;
                renderCore.FinishDelegator = OnLandingFinished;
                renderCore.ProcessRenderer = new Func<bool>(ProcessRenderEvent);
                frameUpdateCallbackAdded = true;
                this.window = window;
            }
        }

        /// <summary>
        /// Removes the callback and clears the delegates before touching deletedItems. It then
        /// waits up to the given timeout for render-callback ownership, and clears deletedItems
        /// only while holding it.
        /// </summary>
        internal void DisconnectRenderer(Window window)
        {
            if (frameUpdateCallbackAdded && (BaseHandle)window != null)
            {
                FluxExLogger.DebugP("DisconnectRenderer");
                window.RemoveFrameUpdateCallback(renderCore);
                renderCore.ProcessScroll = null;
                renderCore.FinishDelegator = null;
                renderCore.ProcessRenderer = null;
                frameUpdateCallbackAdded = false;
                bool taken = false;
                renderCore.TakeRenderCallbackOwnership(ref taken, 100);
                if (taken)
                {
                    deletedItems.Clear();
                    renderCore.ReleaseRenderCallbackOwnership();
                }

                this.window = null;
            }
        }

        /// <summary>
        /// Marks a whole batch of items as loaded and sends one BIND_GROUP_COMPONENTS event for
        /// them, instead of one BIND_COMPONENT per item. An empty list sends nothing.
        /// </summary>
        internal void LoadItemsByGroup(int groupIndex, List<Item> items)
        {
            int count = items.Count;
            if (count == 0)
            {
                return;
            }

            List<MainEvent.BindGroupComponents> bindGroupComponents = new List<MainEvent.BindGroupComponents>();

            for (int i = 0; i < count; i++)
            {
                Item item = items.ElementAtOrDefault(i);
                if (item == null)
                {
                    // A null entry ends the method without sending the event. Items already
                    // processed stay in curLoadedItems.
                    return;
                }

                // Snaps start and current positions to the destination, so a newly bound component
                // appears in place without animating from an old position.
                item.ItemRect.sour.X = item.ItemRect.curr.X = item.ItemRect.dest.X;
                item.ItemRect.sour.Y = item.ItemRect.curr.Y = item.ItemRect.dest.Y;

                // isLastBindRequest is true only for the item RenderCallback chose as the last
                // visible one when needCheckLastBindRequest was set.
                MainEvent.BindGroupComponents bindGroupComponent = new MainEvent.BindGroupComponents
                {
                    uids = item.UID,
                    groupIndex = groupIndex,
                    itemIndex = item.ItemIndex,
                    widths = (int)item.ItemRect.sour.Width,
                    heights = (int)item.ItemRect.sour.Height,
                    isLastBindRequest = (item.GroupIndex == this.requestBindGroupIndex && item.ItemIndex == this.requestBindItemIndex),
                };

                bindGroupComponents.Add(bindGroupComponent);
                curLoadedItems.Add(item);
            }

            MainEvent e = new MainEvent(this.renderUID, MainEvent.EType.BIND_GROUP_COMPONENTS)
            {
                bindGroupComponents = bindGroupComponents
            };
            SendMainEvent(e);
        }

        /// <summary>
        /// Group inserts go through InsertGroup. Item inserts keep the first fully visible item
        /// fixed on screen when the insert lands before it, and then flag push, scroll and range
        /// updates for the next frame.
        /// </summary>
        internal virtual void InsertItems(RenderEvent req)
        {
            if (req.insert.insertGroup)
            {
                InsertGroup(req);
            }
            else
            {
                Item topItem = null;
                float topItemPosition = 0f;
                // Anchoring happens only while focused and only when the insert point precedes the
                // first fully visible item in (group, item) order. The item's start plus the
                // scroll destination is saved as its absolute position.
                if (isFocused == true)
                {
                    Item firstVisibleItem = FindFirstCompletelyVisibleItem();
                    if (firstVisibleItem != null && Compare(req.indexGroup, req.indexItem, firstVisibleItem.GroupIndex, firstVisibleItem.ItemIndex) < 0)
                    {
                        topItem = firstVisibleItem;
                        topItemPosition = GetItemDestinationStart(firstVisibleItem) + renderCore.scrollPosition.dest;
                    }
                }
                FluxExLogger.InfoP("[%d1] INSERT from:[%d2,%d3] count:%d4", base.ID, req.indexGroup, req.indexItem, req.insert.count);

                Insert(req, req.enableMotion);
                // An insert at or before the applied focus in the same group moves that index by
                // the inserted count. Example: focus 5, insert 2 items at 3, giving 7, which is
                // the same item. FocusedItemIndex is left as requested.
                if (req.indexGroup == curFocusGroupIndex && req.indexItem <= curFocusItemIndex)
                {
                    curFocusItemIndex += req.insert.count;
                }
                // Restores the anchor: if the item was at start 400 with scroll 100 (sum 500) and
                // now starts at 700, the scroll becomes 500 - 700 = -200. That keeps start plus
                // scroll at 500.
                if (topItem != null)
                {
                    this.UpdateItemsPushDestination(-1, -1, FocusedGroupIndex, FocusedItemIndex);
                    renderCore.SetCurrent(topItemPosition - GetItemDestinationStart(topItem));
                }
                else
                {
                    // Uses a non-short-circuit OR, so motion inserts always recompute push
                    // destinations even when push-back does not apply.
                    needUpdatePushDestination = CheckIfUpdatePushDestinationNeeded() | req.enableMotion;
                }
                needUpdateScrollDestination = true;
                isDirty = true;
                needUpdate = true;
            }
        }

        /// <summary>
        /// Hook for MOVE_PAGE events. The base does nothing.
        /// </summary>
        internal virtual void ProcessPageMove(RenderEvent req)
        {
        }
        
        /// <summary>
        /// Hook for COMPLETE_BIND_GROUP_COMPONENTS, the answer to the batch bind that
        /// LoadItemsByGroup sends. The base does nothing.
        /// </summary>
        internal virtual void ProcessCompleteBindGroupComponents(RenderEvent req)
        {
        }

        /// <summary>
        /// The base returns 0 for both axes. Subclasses that track item positions override them.
        /// </summary>
        internal virtual float GetItemPositionX(int groupIndex, int itemIndex)
        {
            return 0;
        }
        internal virtual float GetItemPositionY(int groupIndex, int itemIndex)
        {
            return 0;
        }

        /// <summary>
        /// Sums column counts of groups visible in the current tab. With tab layout on, groups with
        /// TabIndex 0 or more that belong to another tab are skipped. Untabbed groups (TabIndex -1)
        /// always count.
        /// </summary>
        private int GetTotalColumnCount()
        {
            int totalColumnCount = 0;
            for (int i = 0; i < groupList.Count; i++)
            {
                if (SupportTabLayout && groupList[i].TabIndex >= 0 && currentTabIndex != groupList[i].TabIndex)
                {
                    continue;
                }
                totalColumnCount += groupList[i].Columns.Count;
            }

            return totalColumnCount;
        }

        /// <summary>
        /// Counts columns of the earlier groups shown in the current tab, then adds the item's own
        /// column index. Example: earlier groups with 3 and 4 columns and an item in column 1 give
        /// 8. Sent as the focused column for scroll bar or pagination.
        /// </summary>
        private int GetColumnLinearIndex(int groupIndex, int itemIndex)
        {
            int columnLinearIndex = 0;
            for (int i = 0; i < groupIndex; i++)
            {
                if (SupportTabLayout && groupList[i].TabIndex >= 0 && currentTabIndex != groupList[i].TabIndex)
                {
                    continue;
                }
                columnLinearIndex += groupList[i].Columns.Count;
            }

            columnLinearIndex += groupList[groupIndex].Items[itemIndex].ColumnIndex;
            FluxExLogger.InfoP("[%d1] groupIndex:%d2 itemIndex:%d3 columnIndex:%d4 ", base.ID, groupIndex, itemIndex, columnLinearIndex);
            return columnLinearIndex;
        }

        /// <summary>
        /// Returns null for out-of-range indices instead of throwing.
        /// </summary>
        protected Item GetItem(int groupIndex, int itemIndex)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return null;
            }
            return groupList[groupIndex].Items[itemIndex];
        }

        /// <summary>
        /// Finds an item by UID when its indices may be stale. It tries, in order, the indexed
        /// slot, the loaded set, the given group, and then every group. It returns null when the
        /// UID is nowhere.
        /// </summary>
        protected Item GetItem(int groupIndex, int itemIndex, int uid)
        {
            Item item = null;
            item = GetItem(groupIndex, itemIndex);
            if (item != null && item.UID == uid)
            {
                return item;
            }

            item = curLoadedItems.FirstOrDefault(o => o.UID == uid);
            if (item != null)
            {
                return item;
            }

            if (IsValidGroupIndex(groupIndex))
            {
                item = groupList[groupIndex].Items.FirstOrDefault(o => o.UID == uid);
                if (item != null)
                {
                    return item;
                }
            }

            for (int i = 0; i < groupList.Count; i++)
            {
                item = groupList[i].Items.FirstOrDefault(o => o.UID == uid);
                if (item != null)
                {
                    break;
                }
            }

            return item;
        }

        internal void MakeDirty()
        {
            isDirty = true;
        }

        /// <summary>
        /// Releases any pinned item positions first, so items move with the scroll. Without
        /// animation the position jumps at once. With animation and no duration, the run takes
        /// 1000.
        /// </summary>
        internal void ScrollTo(float destination, bool flagAni = false, uint? duration = null)
        {
            if (needClearItemsPositionPolicy)
            {
                SetItemsPositionPolicy(false);
            }
            if (flagAni)
            {
                if (duration == null)
                    renderCore.UpdateDestination(renderCore.scrollPosition.curr, destination, 1000);
                else
                    renderCore.UpdateDestination(renderCore.scrollPosition.curr, destination, (uint)duration);
            }
            else
            {
                renderCore.SetCurrent(destination);
            }
        }

        /// <summary>
        /// Lays out the group's items from itemStart onward. Callers read group.Size before and
        /// after the call and shift later groups by the difference.
        /// </summary>
        protected abstract void RearrangeItems(int groupIndex, int itemStart, bool flagMotion);

        /// <summary>
        /// Shifts every group from groupStart onward by offset and renumbers their items'
        /// GroupIndex. A zero offset returns at once.
        /// </summary>
        protected virtual void OffsetGroups(int groupStart, int offset, bool enableMotion)
        {
            if (offset == 0)
            {
                return;
            }
            // skip hidden group, advance groupStart
            Group group = groupList.ElementAtOrDefault(groupStart);
            // Leading groups with TabIndex above 0 are skipped entirely, so their Offset is not
            // shifted.
            while (group is not null && group.TabIndex > 0)
            {
                group = groupList.ElementAtOrDefault(++groupStart);
            }
            for (int i = groupStart; i < groupList.Count; i++)
            {
                Group curGroup = groupList[i];
                curGroup.Offset += offset;
                // Groups of another tab get their Offset shifted, but their columns and items keep
                // their positions.
                if (curGroup.TabIndex > 0 && currentTabIndex != curGroup.TabIndex)
                {
                    continue;
                }
                for (int k = 0; k < curGroup.Columns.Count; k++)
                {
                    Column column = curGroup.Columns[k];
                    column.Position += offset;
                }
                for (int j = 0; j < curGroup.Items.Count; j++)
                {
                    Item item = curGroup.Items[j];
                    // Rewrites GroupIndex from the list position, which keeps items in step after
                    // a group insert or removal.
                    item.GroupIndex = i;
                    OffsetItem(item, offset, enableMotion);
                }
            }
        }
        /// <summary>
        /// Moves one item's destination by offset, with or without animated motion as flagMotion
        /// says.
        /// </summary>
        protected abstract void OffsetItem(Item item, int offset, bool flagMotion);
        /// <summary>
        /// Drops the whole model and loaded sets, takes the bridge's renderUID and rewinds scroll
        /// to 0. isDirty makes the next frame rebuild the range from scratch.
        /// </summary>
        private void ProcessResetItems(RenderEvent req)
        {
            FluxExLogger.InfoP("[%d1] ProcessResetItems ", base.ID);
            renderUID = req.bridge.renderUID;
            if (req.needCheckLastVisibleItemBindRequest)
            {
                this.needCheckLastBindRequest = true;
            }
            curLoadedItems.Clear();
            tabLoadedItems.Clear();
            tabItemsLayoutID.Clear();
            Clear();
            currentRange.Set(-1, -1, -1, -1);
            renderCore.SetCurrent(0f);
            isDirty = true;
        }
        /// <summary>
        /// Takes the new renderUID, and may request that the last visible item be marked in the
        /// next bind.
        /// </summary>
        private void ProcessBindBridge(RenderEvent req)
        {
            FluxExLogger.InfoP("[%d1] ProcessBindBridge ", base.ID);
            renderUID = req.bridge.renderUID;
            if (req.needCheckLastVisibleItemBindRequest)
            {
                this.needCheckLastBindRequest = true;
            }
        }
        /// <summary>
        /// Clears the same state as a reset but sets renderUID to 0 instead of taking a new one.
        /// </summary>
        private void ProcessUnbindBridge(RenderEvent req)
        {
            FluxExLogger.InfoP("[%d1] ProcessUnbindBridge ", base.ID);
            curLoadedItems.Clear();
            tabLoadedItems.Clear();
            tabItemsLayoutID.Clear();
            Clear();
            currentRange.Set(-1, -1, -1, -1);
            renderCore.SetCurrent(0f);
            isDirty = true;
            renderUID = 0;
        }
        /// <summary>
        /// Records the component, divider and sub-item IDs of a finished bind. An unknown UID is
        /// only logged, but needUpdate is still set.
        /// </summary>
        private void ProcessCompleteBindComponent(RenderEvent req)
        {
            Item item = curLoadedItems.FirstOrDefault((Item o) => o.UID == req.uid);
            if (item == null)
            {
                FluxExLogger.ErrorP("NPattern [%s1] UID[%d1]'s item in curLoadedItems not found", req.uid, s1: base.Name);
            }
            else
            {
                item.ComponentID = req.connectComponent.componentId;
                item.DividerID = req.connectComponent.dividerId;
                item.SubItemID = req.connectComponent.subItemId; // subItemID was set !!
                item.DividerVisible = true;
                // Sets the baked divider position and baked rect values to -999999, so every real
                // value compares unequal and UpdateItemsPos sends all properties to the new
                // component.
                item.dividerBakedPos.X = item.dividerBakedPos.Y = -999999f;
                item.ItemRect.InitBakedValues();
            }
            needUpdate = true;
        }
        /// <summary>
        /// Stores the bound background ID. A group index out of range is ignored.
        /// </summary>
        private void ProcessCompleteBindGroupBackground(RenderEvent req)
        {
            Group group = groupList.ElementAtOrDefault(req.indexGroup);
            if (group == null)
            {
                return;
            }
            group.BackgroundID = req.connectComponent.componentId;
            needUpdate = true;
        }
        /// <summary>
        /// Stores the bound title ID and its unit size. A group index out of range is ignored.
        /// </summary>
        private void ProcessCompleteBindGroupTitle(RenderEvent req)
        {
            Group group = groupList.ElementAtOrDefault(req.indexGroup);
            if (group == null)
            {
                return;
            }
            group.TitleID = req.connectComponent.componentId;
            group.TitleUnitWidth = req.connectComponent.width;
            group.TitleUnitHeight = req.connectComponent.height;
            needUpdate = true;
        }
        /// <summary>
        /// Stores the new title unit size. A group index out of range is ignored.
        /// </summary>
        private void ProcessEventUpdateGroupName(RenderEvent req)
        {
            Group group = groupList.ElementAtOrDefault(req.indexGroup);
            if (group == null)
            {
                return;
            }
            group.TitleUnitWidth = req.update.width;
            group.TitleUnitHeight = req.update.height;
            needUpdate = true;
        }
        /// <summary>
        /// Stores the bound group divider ID and marks it visible. A group index out of range is
        /// ignored.
        /// </summary>
        private void ProcessCompleteBindGroupDivider(RenderEvent req)
        {
            Group group = groupList.ElementAtOrDefault(req.indexGroup);
            if (group == null)
            {
                return;
            }
            group.DividerID = req.groupDivider.componentId;
            group.DividerVisible = true;
            needUpdate = true;
        }

        /// <summary>
        /// Resolves the item by UID, so a shifted index still finds it. It copies the first
        /// visibility option when any is given, and relays out only if the size really changed and
        /// the item is not collapsed.
        /// </summary>
        private void DoUpdate(RenderEvent req)
        {
            Item updateItem = GetItem(req.indexGroup, req.indexItem, req.uid);
            if (updateItem == null)
            {
                FluxExLogger.ErrorP("[%d1][%s1] UpdateItem is null. UID:[%d2] reqGI:[%d3] reqII:[%d4] reqW:[%f1] reqH:[%f2]", (long)base.ID, req.uid, req.indexGroup, req.indexItem, s1: base.Name, f1: req.update.width, f2: req.update.height);
                return;
            }
            if (req.visibilityChangeOptions != null && req.visibilityChangeOptions.Length > 0)
            {
                updateItem.visibilityChangeOption.offsetStart = req.visibilityChangeOptions[0].offsetStart;
                updateItem.visibilityChangeOption.offsetEnd = req.visibilityChangeOptions[0].offsetEnd;
            }
            // The base UpdateItemSize reports no change with diff 0. Only subclass overrides lead
            // to a relayout.
            if (UpdateItemSize(updateItem, req.update.width, req.update.height, out int diff) && !updateItem.IsCollapsed)
            {
                ProcessItemSizeChanged(updateItem, diff, req.update.supportMotion);
            }
        }

        /// <summary>
        /// Looks for the item being morphed, checking the applied focus first and then scanning all
        /// groups. It returns null straight away when no morph is recorded.
        /// </summary>
        private Item FindMorphingItem()
        {
            if (!onMorphing)
            {
                return null;
            }
            Item morphItem = GetItem(curFocusGroupIndex, curFocusItemIndex);
            if (morphItem != null && morphItem.OnGoingMorphing)
            {
                FluxExLogger.InfoP("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! [%d1] try to unMorph: [%d2, %d3]", base.ID, morphItem.GroupIndex, morphItem.ItemIndex);
                return morphItem;
            }
            for (int i = 0; i < groupList.Count; i++)
            {
                var currGroup = groupList[i];
                for (int j = 0; j < currGroup.Items.Count; j++)
                {
                    Item item = currGroup.Items[j];
                    if (item.OnGoingMorphing)
                    {
                        FluxExLogger.InfoP("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!@@@@@@@@@@@@@@@@ [%d1] try to unMorph: [%d2, %d3]", base.ID, item.GroupIndex, item.ItemIndex);
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Falls back to any morphing item when the requested one exists but is not morphing. A
        /// missing requested item returns false without a fallback. The unmorph uses type "None",
        /// so no scroll compensation is made.
        /// </summary>
        private bool DoRevert(RenderEvent req)
        {
            FluxExLogger.InfoP("[%d1] request unMorph item index :[%d2],[%d3] onMorphing: [%d4]", base.ID, req.indexGroup, req.indexItem, Convert.ToInt32(onMorphing));
            Item unMorphItem = GetItem(req.indexGroup, req.indexItem, req.uid);
            if (unMorphItem != null && !unMorphItem.OnGoingMorphing)
            {
                unMorphItem = FindMorphingItem();
            }
            if (unMorphItem == null)
            {
                FluxExLogger.ErrorP("[%d1] Get revert item failed !!! index :[%d2],[%d3] , uid: [%d4]", base.ID, req.indexGroup, req.indexItem, req.uid);
                return false;
            }
            UnMorph(unMorphItem, "None");
            return true;
        }

        /// <summary>
        /// Restores the destination size to the item's layout size and clears its morph flag. The
        /// shared morph state is cleared only when the item is the recorded morph target. Push
        /// destinations are recomputed next frame.
        /// </summary>
        private void UnMorph(Item morphItem, string morphType = "None")
        {
            FluxExLogger.InfoP("[%d1] UnMorph item ID: [{%d2}] index :[%d3],[%d4] OnGoingMorphing: [%d5] morphType: [%s1]",
                base.ID, morphItem.ComponentID, morphItem.GroupIndex, morphItem.ItemIndex, Convert.ToInt32(morphItem.OnGoingMorphing), morphType);
            if (morphItem.OnGoingMorphing)
            {
                // KeepBottom and KeepRight pin the items after the focus on screen and shift the
                // scroll destination by the size change. Example: morphed height 600, layout
                // height 400, so the scroll destination grows by 200.
                if (morphType == "KeepBottom" || morphType == "KeepRight")
                {
                    morphItem.FocusPolicy = global::Tizen.TV.FLUX.Component.Extension.FocusPolicy.None;
                    SetItemsPositionPolicy(true);
                    renderCore.UpdateDestination(renderCore.scrollPosition.curr, morphType == "KeepBottom" ?
                        renderCore.scrollPosition.dest + morphItem.ItemRect.dest.Height - morphItem.ItemRect.Height :
                        renderCore.scrollPosition.dest + morphItem.ItemRect.dest.Width - morphItem.ItemRect.Width);
                }
                morphItem.ItemRect.dest.Width = morphItem.ItemRect.Width;
                morphItem.ItemRect.dest.Height = morphItem.ItemRect.Height;
                morphItem.OnGoingMorphing = false;
                if (morphItem.UID == morphItemUID)
                {
                    onMorphing = false;
                    morphItemUID = 0;
                    morphItemUnitWidth = -1;
                    morphItemUnitHeight = -1;
                }
                this.needUpdatePushDestination = true;
            }
        }

        /// <summary>
        /// Requests a new destination size for the focused item. It returns false when the item
        /// cannot be found or is not the requested focus.
        /// </summary>
        private bool DoMorphing(RenderEvent req)
        {
            FluxExLogger.InfoP("NPattern [%d1]request morph item index :[%d2],[%d3] , current focus index: [%d4],[%d5]", base.ID, req.indexGroup, req.indexItem, this.FocusedGroupIndex, this.FocusedItemIndex);
            Item morphItem = GetItem(req.indexGroup, req.indexItem, req.uid);
            if (morphItem == null)
            {
                FluxExLogger.ErrorP("[%d1] Get morph item failed !!! index :[%d2],[%d3] , uid: [%d4]", base.ID, req.indexGroup, req.indexItem, req.uid);
                return false;
            }
            FluxExLogger.InfoP("[%d1] request morph unit size: %f1, %f2, morph item source size: %f3,%f4", base.ID, f1: req.update.width, f2: req.update.height, f3: morphItem.ItemRect.Width, f4: morphItem.ItemRect.Height);
            // A request whose pixel size equals the item's layout size on either given axis is
            // treated as an unmorph with the request's morph type.
            if ((req.update.height > 0 && base.UnitToPixel(req.update.height) == (int)morphItem.ItemRect.Height) ||
                (req.update.width > 0 && base.UnitToPixel(req.update.width) == (int)morphItem.ItemRect.Width))
            {
                UnMorph(morphItem, req.update.morphType);
                return true;
            }
            // Only the currently requested focus may morph. Other items are left unchanged.
            if (this.FocusedGroupIndex != req.indexGroup || this.FocusedItemIndex != req.indexItem)
            {
                return false;
            }
            // Non-positive unit sizes leave that axis unchanged. Example: width 0 and height 10
            // changes only the destination height.
            if (req.update.width > 0)
            {
                morphItem.ItemRect.dest.Width = base.UnitToPixel(req.update.width);
            }
            if (req.update.height > 0)
            {
                morphItem.ItemRect.dest.Height = base.UnitToPixel(req.update.height);
            }
            morphItem.OnGoingMorphing = true;
            morphItem.MorphType = req.update.morphType;
            onMorphing = true;
            morphItemUID = req.uid;
            morphItemUnitWidth = req.update.width;
            morphItemUnitHeight = req.update.height;
            needUpdatePushDestination = true;
            return true;
        }

        /// <summary>
        /// With true, items after the requested focus in (group, item) order keep their screen
        /// position, and all earlier items, including the focused one, are released. With false,
        /// every loaded item is released.
        /// </summary>
        protected void SetItemsPositionPolicy(bool fixedScreenPosition)
        {
            FluxExLogger.InfoP("[%d1] fixedScreenPosition: [%d2]", base.ID, Convert.ToInt32(fixedScreenPosition));
            foreach (Item item in this.curLoadedItems)
            {
                if (fixedScreenPosition && (item.GroupIndex > this.FocusedGroupIndex || (item.GroupIndex == this.FocusedGroupIndex && item.ItemIndex > this.FocusedItemIndex)))
                {
                    item.TempFixedScreenPosition = true;
                }
                else
                {
                    item.TempFixedScreenPosition = false;
                }
            }
            needClearItemsPositionPolicy = fixedScreenPosition;
        }

        /// <summary>
        /// Start copies the gap and range from the request. End only clears IsEditMode, so the last
        /// range values stay until the next start.
        /// </summary>
        private void DoEditMode(bool isEditMode, RenderEvent req)
        {
            IsEditMode = isEditMode;
            needUpdatePushDestination = true;
            if (isEditMode)
            {
                editItemGap = req.editModeGap;
                editModeStartIndex = req.editModeStartIndex;
                editModeEndIndex = req.editModeEndIndex;
                editModeGroupIndex = req.indexGroup;
            }
        }

        /// <summary>
        /// Moves one item inside a group by removing and reinserting it, which shifts the items
        /// between. Example: moving index 2 to 5 in A,B,C,D,E,F gives A,B,D,E,F,C. It then relays
        /// out from the lower index and shifts later groups by the size change.
        /// </summary>
        internal void DoMoveWithoutFocusChanged(int groupIndex, int fromItemIndex, int toItemIndex, bool needMotion)
        {
            if (toItemIndex != fromItemIndex && IsValidItemIndex(groupIndex, fromItemIndex) && IsValidItemIndex(groupIndex, toItemIndex))
            {
                Group group = groupList[groupIndex];
                Item moveItem = group.Items[fromItemIndex];
                group.Items.Remove(moveItem);
                group.Items.Insert(toItemIndex, moveItem);
                editModeFromIndex = fromItemIndex;
                editModeToIndex = toItemIndex;
                int oldSize = group.Size;
                RearrangeItems(groupIndex, Math.Min(fromItemIndex, toItemIndex), needMotion);
                OffsetGroups(groupIndex + 1, group.Size - oldSize, true);
                this.needUpdatePushDestination = true;
            }
        }
        /// <summary>
        /// Same as DoMoveWithoutFocusChanged, but the focus follows the moved item to its new
        /// index. If the move is rejected, the focus still changes to toItemIndex.
        /// </summary>
        internal void DoMove(int groupIndex, int fromItemIndex, int toItemIndex)
        {
            DoMoveWithoutFocusChanged(groupIndex, fromItemIndex, toItemIndex, true);
            this.FocusedItemIndex = toItemIndex;
        }

        /// <summary>
        /// Exchanges two items of one group and moves focus to the second index. Layout is redone
        /// from the lower index, but later groups are not shifted.
        /// </summary>
        internal void DoSwap(int groupIndex, int itemIndex1, int itemIndex2)
        {
            if (itemIndex1 != itemIndex2 && IsValidItemIndex(groupIndex, itemIndex1) && IsValidItemIndex(groupIndex, itemIndex2))
            {
                Group group = groupList[groupIndex];
                Item item = group.Items[itemIndex1];
                group.Items[itemIndex1] = group.Items[itemIndex2];
                group.Items[itemIndex2] = item;
                RearrangeItems(groupIndex, Math.Min(itemIndex1, itemIndex2), true);
                this.FocusedItemIndex = itemIndex2;
                needUpdate = true;
                needUpdatePushDestination = true;
            }
        }

        /// <summary>
        /// Drains queued render requests one by one until the queue is empty or about 10 ms of
        /// steady-clock time has passed. Remaining requests wait for the next frame.
        /// </summary>
        private bool ProcessRenderEvent()
        {
            ulong blockTime = SteadyClock.GetNanoseconds();
            do
            {
                // The count check lets an empty queue leave before TryDequeue. A failed dequeue or
                // a null request also ends this frame's drain.
                if (queueM2R.Count == 0)
                {
                    break;
                }
                RenderEvent req;
                if (!queueM2R.TryDequeue(out req))
                {
                    break;
                }
                if (req == null)
                {
                    FluxExLogger.InfoP("queueM2R.Get(ref req) returns true but req is null");
                    break;
                }
                switch (req.requestType)
                {
                    case RenderEvent.EType.INSERT:
                        InsertItems(req);
                        break;
                    case RenderEvent.EType.INSERT_MULTI_GROUP:
                        {
                            InsertMultiGroup(req, req.enableMotion);
                            this.isDirty = true;
                            break;
                        }
                    case RenderEvent.EType.REMOVE:
                        if (req.remove.removeGroup)
                        {
                            RemoveGroup(req.remove.groupIndex, req.remove.count, req.enableMotion);
                        }
                        else
                            {
                            // Same anchoring as InsertItems, but the comparison uses the last
                            // removed item, index + count - 1, so the anchor is kept only when the
                            // whole removed run precedes the first fully visible item.
                            Item topItem = null;
                            float topItemPosition = 0f;
                            if (isFocused == true)
                            {
                                Item firstVisibleItem = FindFirstCompletelyVisibleItem();
                                if (firstVisibleItem != null && Compare(req.indexGroup, req.indexItem + req.remove.count - 1, firstVisibleItem.GroupIndex, firstVisibleItem.ItemIndex) < 0)
                                {
                                    topItem = firstVisibleItem;
                                    topItemPosition = GetItemDestinationStart(firstVisibleItem) + renderCore.scrollPosition.dest;
                                }
                            }
                            FluxExLogger.InfoP("[%d1] REMOVE from:[%d2,%d3] count:%d4", base.ID, req.indexGroup, req.indexItem, req.remove.count);
                            Remove(req.indexGroup, req.indexItem, req.remove.count, req.enableMotion);
                            if (req.indexGroup == curFocusGroupIndex && req.indexItem <= curFocusItemIndex)
                            {
                                // Focus inside the removed run becomes -1, and focus after it
                                // shifts down. Example: removing 2 items from 3 turns focus 4 into
                                // -1 and focus 7 into 5.
                                curFocusItemIndex = curFocusItemIndex < (req.indexItem + req.remove.count) ? -1 : curFocusItemIndex - req.remove.count;
                            }
                            if (topItem != null)
                            {
                                this.UpdateItemsPushDestination(-1, -1, FocusedGroupIndex, FocusedItemIndex);
                                renderCore.SetCurrent(topItemPosition - GetItemDestinationStart(topItem));
                            }
                            else
                            {
                                needUpdatePushDestination = CheckIfUpdatePushDestinationNeeded() | req.enableMotion;
                                // Push-back after a removal waits PushBackDelay before it starts.
                                needUpdatePushDelay = needUpdatePushDestination;
                            }
                            needUpdateScrollDestination = true;
                            isDirty = true;
                            needUpdate = true;
                        }
                        break;
                    case RenderEvent.EType.RESET_ITEMS:
                        ProcessResetItems(req);
                        break;
                    case RenderEvent.EType.BIND_BRIDGE:
                        ProcessBindBridge(req);
                        break;
                    case RenderEvent.EType.UNBIND_BRIDGE:
                        ProcessUnbindBridge(req);
                        break;
                    case RenderEvent.EType.COMPLETE_BIND_COMPONENT:
                        ProcessCompleteBindComponent(req);
                        break;
                    case RenderEvent.EType.COMPLETE_BIND_GROUP_COMPONENTS:
                        ProcessCompleteBindGroupComponents(req);
                        break;
                    case RenderEvent.EType.COMPLETE_BIND_GROUPBACKGROUND:
                        ProcessCompleteBindGroupBackground(req);
                        break;
                    case RenderEvent.EType.COMPLETE_BIND_GROUP_NAME:
                        ProcessCompleteBindGroupTitle(req);
                        break;
                    case RenderEvent.EType.COMPLETE_BIND_ADDITIONAL_ITEM:
                        ProcessCompleteBindAdditionalItem(req);
                        break;
                    case RenderEvent.EType.UPDATE_GROUPNAME:
                        ProcessEventUpdateGroupName(req);
                        break;
                    case RenderEvent.EType.COMPLETE_BIND_GROUPDIVIDER:
                        ProcessCompleteBindGroupDivider(req);
                        break;
                    case RenderEvent.EType.UI_DIRECTION_CHANGED:
                        {
                            FluxExLogger.InfoP("[%d1] UI_DIRECTION_CHANGED is called [%s1]", base.ID, s1: FluxExLogger.EnumToString(req.uiDirection));
                            // Reapplies the position baseline and relays out every group without
                            // resetting item rects, then recomputes push destinations if push-back
                            // applies.
                            ApplyDirection(bDirectionChanged: true);
                            RearrangeGroups(initItemRect: false);
                            needUpdatePushDestination = CheckIfUpdatePushDestinationNeeded();
                            needUpdate = true;
                            break;
                        }
                    case RenderEvent.EType.SCALE_FACTOR_CHANGED:
                        {
                            FluxExLogger.InfoP("[%d1] SCALE_FACTOR_CHANGED is called", base.ID);
                            // Goes through the property setters so change hooks and the baseline
                            // update run. Item rects are then rebuilt from unit sizes at the new
                            // scale.
                            ContainerPixelWidth = req.update.width;
                            ContainerPixelHeight = req.update.height;
                            RearrangeGroups(initItemRect: true);
                            // The morph size is stored in units, so it is converted again at the
                            // new scale and applied to the morphing item's destination.
                            if (this.onMorphing && this.morphItemUID > 0)
                            {
                                Item morphItem = this.GetItem(this.FocusedGroupIndex, this.FocusedItemIndex, this.morphItemUID);
                                if (morphItem != null)
                                {
                                    FluxExLogger.InfoP("[%d1] morphItem:[%d2,%d3] morph UnitSize:%d4, %d5", base.ID, morphItem.GroupIndex, morphItem.ItemIndex, morphItemUnitWidth, morphItemUnitHeight);
                                    if (morphItemUnitWidth > 0)
                                    {
                                        morphItem.ItemRect.dest.Width = base.UnitToPixel(this.morphItemUnitWidth);
                                    }
                                    if (morphItemUnitHeight > 0)
                                    {
                                        morphItem.ItemRect.dest.Height = base.UnitToPixel(this.morphItemUnitHeight);
                                    }
                                }
                            }
                            // Every loaded component gets a size update on the next range pass,
                            // and the range itself is rebuilt.
                            needUpdateComponentSize = true;
                            needUpdatePushDestination = CheckIfUpdatePushDestinationNeeded();
                            needUpdateScrollDestination = true;
                            isDirty = true;
                            needUpdate = true;
                            break;
                        }
                    case RenderEvent.EType.SPAN_COUNT_CHANGED:
                        {
                            FluxExLogger.InfoP("[%d1] SPAN_COUNT_CHANGED is called, SpanCount: %d2 => %d3", base.ID, SpanCount, req.spanCount);
                            // Ignores a span count equal to the current one. Otherwise it stores
                            // it, recomputes ColCount and relays out every group.
                            if (req.spanCount != SpanCount)
                            {
                                SpanCount = req.spanCount;
                                ColCount = GetPageColumnCount();
                                RearrangeGroups(initItemRect: false);
                                isDirty = true;
                                needUpdate = true;
                            }
                            break;
                        }
                    case RenderEvent.EType.UPDATE:
                        // Updates with morphing on either revert or start a morph, with type
                        // "Revert" selecting the revert. Other updates change the item's size.
                        if (req.update.morphingOn)
                        {
                            if (req.update.morphType == "Revert")
                            {
                                DoRevert(req);
                            }
                            else
                            {
                                DoMorphing(req);
                            }
                        }
                        else
                        {
                            DoUpdate(req);
                        }
                        break;
                    case RenderEvent.EType.UPDATE_FOCUSPOLICY:
                        // Applies the focus policy, focus offset and morph type to the requested
                        // focused item. An invalid focus index is ignored.
                        if (IsValidItemIndex(this.FocusedGroupIndex, this.FocusedItemIndex))
                        {
                            Item morphItem = this.GetItem(this.FocusedGroupIndex, this.FocusedItemIndex);
                            if (morphItem != null)
                            {
                                morphItem.FocusPolicy = req.update.focusPolicy;
                                morphItem.FocusUnitOffset = req.update.focusOffset;
                                morphItem.MorphType = req.update.morphType;
                            }
                        }
                        break;
                    case RenderEvent.EType.EDIT_MODE_START:
                        DoEditMode(true, req);
                        break;
                    case RenderEvent.EType.EDIT_MODE_END:
                        DoEditMode(false, req);
                        break;
                    case RenderEvent.EType.MOVE:
                        // Outside edit mode a move keeps focus unchanged. In edit mode only a move
                        // starting at the focused item is applied, as a swap or a move per the
                        // request.
                        editModeItemMoving = true;
                        if (!this.IsEditMode)
                        {
                            DoMoveWithoutFocusChanged(req.move.groupIndex, req.move.from, req.move.to, req.move.needMotion);
                        }
                        else if (req.move.from == this.FocusedItemIndex)
                        {
                            if (req.move.isSwapMode)
                            {
                                DoSwap(req.move.groupIndex, req.move.from, req.move.to);
                            }
                            else
                            {
                                DoMove(req.move.groupIndex, req.move.from, req.move.to);
                            }
                        }
                        break;
                    case RenderEvent.EType.DRAG_PREPARE:
                        DoDragStart(req);
                        break;
                    case RenderEvent.EType.DRAG_MOVED:
                        DoDragging(req);
                        break;
                    case RenderEvent.EType.DRAG_IDLE:
                        DoDragIdle();
                        break;
                    case RenderEvent.EType.DRAG_END:
                        DoDragEnd(req);
                        break;
                    case RenderEvent.EType.Collapse:
                        ProcessCollapseEvent(req);
                        break;
                    case RenderEvent.EType.LAYOUT_CHANGED:
                        {
                            FluxExLogger.InfoP("[%d1] LAYOUT_CHANGED is called, containerPixelWidth: %d2 => %d4, containerPixelHeight: %d3 => %d5", base.ID, containerPixelWidth, containerPixelHeight, req.update.width, req.update.height);
                            ContainerPixelWidth = req.update.width;
                            ContainerPixelHeight = req.update.height;
                            needUpdatePushDestination = CheckIfUpdatePushDestinationNeeded();
                            needUpdateScrollDestination = true;
                            isDirty = true;
                            needUpdate = true;
                            break;
                        }
                    case RenderEvent.EType.UPDATE_VISIBILITYCHANGE_OPTION:
                        // Each option names its item index within the request's group. Missing
                        // items are skipped, and only a non-collapsed item makes the range dirty.
                        foreach (var visibilityChangeOption in req.visibilityChangeOptions)
                        {
                            Item item = this.GetItem(req.indexGroup, visibilityChangeOption.itemIndex);
                            if (item != default)
                            {
                                item.visibilityChangeOption = visibilityChangeOption;
                                if (item.IsCollapsed == false)
                                    this.isDirty = true;
                            }
                        }
                        break;
                    case RenderEvent.EType.REFRESH_ITEMS:
                        // Rebuilds every item rect from unit sizes and relays out all groups.
                        RearrangeGroups(initItemRect: true);
                        break;
                    case RenderEvent.EType.MOVE_PAGE:
                        ProcessPageMove(req);
                        break;
                    }

                // Added to prevent blocking the main thread for a long time.
                if (blockTime == 0)
                {
                    blockTime = SteadyClock.GetNanoseconds();
                }

            } while ((SteadyClock.GetNanoseconds() - blockTime) < 10 * 1000 * 1000);
            // Returns true in every case, whether or not requests are left in the queue.
            return true;
        }

        /// <summary>
        /// Columns per page for ColCount. The base returns 1.
        /// </summary>
        protected virtual int GetPageColumnCount()
        {
            return 1;
        }

        /// <summary>
        /// The baseline is the container width for reversed layouts and 0 otherwise.
        /// bDirectionChanged is passed on to renderCore.
        /// </summary>
        protected virtual void ApplyDirection(bool bDirectionChanged = false)
        {
            if (ShouldReverseLayout)
            {
                renderCore.SetPositionBaseline(containerPixelWidth, bDirectionChanged);
            }
            else
            {
                renderCore.SetPositionBaseline(0, bDirectionChanged);
            }
        }

        /// <summary>
        /// Hooks for configuring insert and remove motion. The base does nothing.
        /// </summary>
        protected virtual void ConfigInsertMotion(int insertGroupIndex, int insertItemIndex) { }
        protected virtual void ConfigRemoveMotion() { }

        /// <summary>
        /// Tests the column against the boundary at the scroll destination, not the current
        /// position. Fully visible means both ends are inside. Otherwise overlap counts, with
        /// touching ends included.
        /// </summary>
        protected virtual bool IsColumnVisible(Column column, bool completelyVisible)
        {
            int boundaryStart, boundaryEnd;
            GetVisibleBoundary(renderCore.scrollPosition.dest, out boundaryStart, out boundaryEnd);
            if (completelyVisible)
            {
                return column.Position >= boundaryStart && column.Position + column.Size <= boundaryEnd;
            }
            return column.Position + column.Size >= boundaryStart && column.Position <= boundaryEnd;
        }

        /// <summary>
        /// Collapsed items are never visible. The option chooses between destination positions and
        /// current positions, then shifts the item's ends by the option offsets. Example: item
        /// 100..300 with offsets +20 and -20 gives 120..280. Against boundary 0..250 it is partly
        /// but not fully visible.
        /// </summary>
        protected virtual bool IsItemVisible(Item item)
        {
            if (item.IsCollapsed)
            {
                return false;
            }
            int itemStart, itemEnd, boundaryStart, boundaryEnd;
            if (item.visibilityChangeOption.ConsiderVisibilityBasedOnAnimationCompletion)
            {
                itemStart = GetItemDestinationStart(item);
                itemEnd = GetItemDestinationEnd(item);
                GetVisibleBoundary(renderCore.scrollPosition.dest, out boundaryStart, out boundaryEnd);
            }
            else
            {
                itemStart = GetItemCurrentStart(item);
                itemEnd = GetItemCurrentEnd(item);
                GetVisibleBoundary(renderCore.scrollPosition.curr, out boundaryStart, out boundaryEnd);
            }
            itemStart += item.visibilityChangeOption.offsetStart;
            itemEnd += item.visibilityChangeOption.offsetEnd;
            if (item.visibilityChangeOption.ConsiderVisibleWhenFullyVisible)
            {
                return itemStart >= boundaryStart && itemEnd <= boundaryEnd;
            }
            return itemEnd >= boundaryStart && itemStart <= boundaryEnd;
        }

        /// <summary>
        /// Sizes the rect from the item's unit size at position 0,0. RearrangeItems places it
        /// afterwards.
        /// </summary>
        protected virtual void InitItemRect(Item item)
        {
            item.ItemRect.Set(0, 0, UnitToPixel(item.UnitWidth), UnitToPixel(item.UnitHeight));
        }

        /// <summary>
        /// Inserts req.insert.count items into a group. A group index equal to the group count
        /// creates a new group first. Out-of-range indices are only logged.
        /// </summary>
        protected virtual void Insert(RenderEvent req, bool enableMotion)
        {
            int groupStart = req.indexGroup;
            int itemStart = req.indexItem;
            if (groupStart < 0 || groupStart > groupList.Count)
            {
                Tizen.Log.Warn("TV.FLUX.Component", $"Warnning!! groupIndex: {groupStart} groupInfoList.Count: {groupList.Count}");
                return;
            }

            if (groupStart == groupList.Count)
            {
                InsertNewGroup(req);
            }

            Group group = groupList[groupStart];
            if (itemStart < 0 || itemStart > group.Items.Count)
            {
                Tizen.Log.Warn("TV.FLUX.Component", $"Warnning!! itemStart: {itemStart} group.Items.Count: {group.Items.Count}");
                return;
            }

            // designated [isCollapsed] values are required for all items
            bool validIsCollapsedValues = (req.visibilityChangeOptions != null && req.visibilityChangeOptions.Length == req.insert.count);


            // Each new item reads entry i of the parallel uid, width, height, unbindable and
            // isCollapsed arrays, which must hold at least count entries. Visibility options are
            // copied only when exactly count are given.
            for (int i = 0; i < req.insert.count; i++)
            {
                Item item = new Item
                {
                    UID = req.insert.uid[i],
                    UnitWidth = req.insert.width[i],
                    UnitHeight = req.insert.height[i],
                    IsUnbindable = req.insert.unbindable[i],
                    IsCollapsed = req.insert.isCollapsed[i],
                };
                if (validIsCollapsedValues)
                {
                    item.visibilityChangeOption = req.visibilityChangeOptions[i];
                }
                InitItemRect(item);
                group.Items.Insert(itemStart + i, item);
                // Motion inserts start hidden and shrunk, then fade and scale to full on their own
                // motion ratios.
                if (enableMotion == true)
                {
                    item.ItemRect.sour.Opacity = Constant.OPACITY_HIDE;
                    item.ItemRect.dest.Opacity = Constant.OPACITY_ORIGINAL;
                    item.ItemRect.sour.Scale = Constant.SCALE_HIDE;
                    item.ItemRect.dest.Scale = Constant.SCALE_ORIGINAL;
                    item.OpacityMotion.SetDuration((uint)Constant.DURATION_FADE_IN_01, CurveType.FadeIn);
                    item.ScaleMotion.SetDuration((uint)Constant.DURATION_APPEAR_02, CurveType.Appear);
                }
            }

            // Later groups shift by the group's growth. Example: a size going from 800 to 1100
            // moves every later group by 300.
            int startOffset = group.Size;
            RearrangeItems(groupStart, itemStart, enableMotion);
            OffsetGroups(groupStart + 1, group.Size - startOffset, enableMotion);
        }

        /// <summary>
        /// Removes count items from itemStart and relays out the group. Later groups move by the
        /// size change. itemStart + count must not exceed the item count, or RemoveRange throws.
        /// </summary>
        protected virtual void Remove(int groupIndex, int itemStart, int count, bool enableMotion)
        {
            if (groupIndex < 0 || groupIndex >= groupList.Count)
            {
                Tizen.Log.Warn("TV.FLUX.Component", $"Warnning!! groupIndex: {groupIndex} groupInfoList.Count: {groupList.Count}");
                return;
            }
            Group group = groupList[groupIndex];
            if (itemStart < 0 || itemStart >= group.Items.Count)
            {
                Tizen.Log.Warn("TV.FLUX.Component", $"Warnning!! itemStart: {itemStart} group.Items.Count: {group.Items.Count}");
                return;
            }
            // With motion, the item at itemStart is kept in deletedItems to fade and shrink out.
            // The other removed items disappear at once.
            if (enableMotion == true)
            {
                Item motionItem = group.Items[itemStart];
                motionItem.ItemRect.dest.Opacity = Constant.OPACITY_HIDE;
                motionItem.ItemRect.dest.Scale = Constant.SCALE_DISAPPEAR_01;
                motionItem.OpacityMotion.SetDuration((uint)Constant.DURATION_FADE_OUT_01, CurveType.FadeOut);
                motionItem.ScaleMotion.SetDuration((uint)Constant.DURATION_DISAPPEAR_01, CurveType.Disappear);
                deletedItems.Add(motionItem);
            }
            // Removed items leave curLoadedItems here without an unbind event.
            for (int i = 0; i < count; i++)
            {
                Item curItem = group.Items.ElementAtOrDefault(itemStart + i);
                if (curItem != null)
                {
                    curLoadedItems.Remove(curItem);
                }
            }
            group.Items.RemoveRange(itemStart, count);
            int startOffset = group.Size;
            RearrangeItems(groupIndex, itemStart, enableMotion);
            int offset = group.Size - startOffset;
            // An emptied group moves the next group to where it began. Example: offsets 1000 and
            // 1600 give an offset of -600.
            if (group.Size == 0)
            {
                Group nextGroup = groupList.ElementAtOrDefault(groupIndex + 1);
                if (nextGroup != null)
                {
                    offset = group.Offset - nextGroup.Offset;
                }
            }
            OffsetGroups(groupIndex + 1, offset, enableMotion);
        }
        /// <summary>
        /// Hook that the base does nothing with.
        /// </summary>
        protected virtual void AddGroup(int groupStart, int count) { }

        /// <summary>
        /// Creates the group, fills it with Insert, and shifts the later groups by the gap.
        /// skipScrollMotion makes the next frame snap the scroll instead of animating.
        /// </summary>
        protected virtual void InsertGroup(RenderEvent req)
        {
            this.skipScrollMotion = true;
            int groupIndex = req.indexGroup;
            // InsertNewGroup inserts new group to groupList
            InsertNewGroup(req);
            // when the first Insert is called, groupList contains the new group already
            Insert(req, req.enableMotion);
            // GroupGap is required to add the height of group between existing groups
            int chagneGroupHeight = GroupGap;
            if (GroupDividerSize > 0)
            {
                // GroupDividerSize can be added only when the divider existed.
                chagneGroupHeight += GroupDividerSize + GroupGap;
            }
            // Example: GroupGap 20 and divider 2 shift later groups by 20 + 2 + 20 = 42, on top of
            // the shift Insert made for the group's size.
            OffsetGroups(groupIndex + 1, chagneGroupHeight, enableMotion: false);
            isDirty = true;
            needUpdate = true;
        }
        /// <summary>
        /// Removes count groups starting at groupStart and pulls later groups back by the space
        /// they used. groupStart + count must stay within the group list.
        /// </summary>
        protected virtual void RemoveGroup(int groupStart, int count, bool enableMotion)
        {

            int height = 0;
            for (int i = groupStart; i < (groupStart + count); i++)
            {
                Group group = groupList[i];
                group.Columns.Clear();
                group.Items.Clear();
                // Each removed group gives back its size plus one gap, and one more divider and
                // gap when dividers have size. Example: size 500, gap 20 and divider 2 gives -542.
                height -= group.Size + GroupGap;
                if (GroupDividerSize > 0)
                {
                    height -= GroupDividerSize + GroupGap;
                }
            }

            groupList.RemoveRange(groupStart, count);

            // Must run before OffsetGroups, which renumbers GroupIndex. Afterwards later items
            // would carry the removed groups' indices and be dropped by mistake.
            curLoadedItems.RemoveWhere(item => item.GroupIndex >= groupStart && item.GroupIndex < (groupStart + count));
            OffsetGroups(groupStart, height, enableMotion);
            isDirty = true;
            needUpdate = true;
        }

        /// <summary>
        /// Empties every group's lists before dropping the groups themselves.
        /// </summary>
        protected virtual void Clear()
        {
            for (int i = 0; i < groupList.Count; i++)
            {
                Group group = groupList[i];
                group.Columns.Clear();
                group.Items.Clear();
            }
            groupList.Clear();
        }

        /// <summary>
        /// Recomputes groups in order, because each group's offset is derived from the previous
        /// group's offset and its size after rearrangement.
        /// </summary>
        protected virtual void RearrangeGroups(bool initItemRect = false)
        {
            for (int i = 0; i < groupList.Count; i++)
            {
                Group group = groupList[i];
                group.Offset = GetGroupOffset(i, group.TabIndex);
                if (initItemRect == true)
                {
                    for (int j = 0; j < group.Items.Count; j++)
                    {
                        InitItemRect(group.Items[j]);
                    }
                }
                RearrangeItems(i, 0, false);
            }
            // Makes the next push-back configuration snap items instead of animating.
            motionEnabled = false;
        }

        /// <summary>
        /// The base reports no change. Overrides return true with the size difference in diff when
        /// the item's size changed.
        /// </summary>
        protected virtual bool UpdateItemSize(Item item, int newSizeWidth, int newSizeHeight, out int diff)
        {
            diff = 0;
            return false;
        }

        /// <summary>
        /// Relays out from the changed item, shifts later groups by diff, and requests push, scroll
        /// and property updates for the next frame.
        /// </summary>
        protected virtual void ProcessItemSizeChanged(Item updateItem, int diff, bool supportMotion)
        {
            RearrangeItems(updateItem.GroupIndex, updateItem.ItemIndex, supportMotion);
            OffsetGroups(updateItem.GroupIndex + 1, diff, supportMotion);
            needUpdatePushDestination = CheckIfUpdatePushDestinationNeeded() | supportMotion;
            needUpdateScrollDestination = true;
            needUpdate = true;
        }
        protected virtual void ProcessCompleteBindAdditionalItem(RenderEvent req) { }

        /// <summary>
        /// Places the new group at req.indexGroup with its offset computed from the group before
        /// it. It takes the tab and title settings from the request.
        /// </summary>
        protected virtual void InsertNewGroup(RenderEvent req)
        {
            int groupIndex = req.indexGroup;
            Group newGroup = new Group
            {
                TabIndex = req.insert.tabIndex,
                TitleUnitHeight = req.insert.titleHeight,
                Offset = GetGroupOffset(groupIndex, req.insert.tabIndex),
                IsScalable = this.IsScalable
            };
            groupList.Insert(groupIndex, newGroup);
        }
        protected virtual void InsertMultiGroup(RenderEvent req, bool enableMotion) { }

        protected virtual void DoDragStart(RenderEvent req) { }
        protected virtual void DoDragging(RenderEvent req) { }
        protected virtual void DoDragEnd(RenderEvent req) { }
        protected virtual void DoDragIdle() { }
        protected virtual void GetGroupBackgroundCurrentProperty(int groupIndex, ref Vector3 pos, ref Vector3 size) { }

        protected virtual void OnPushBackMotionFinished() { }

        internal global::System.Action<bool> DragHoldAction = null;

        internal virtual void OnContainerWidthChanged() { }
        internal virtual void OnContainerHeightChanged() { }
        /// <summary>
        /// An index equal to the column count appends a new empty column. A larger index returns
        /// null.
        /// </summary>
        protected virtual Column GetColumn(Group group, int columnIndex)
        {
            if (columnIndex == group.Columns.Count)
            {
                Column tempColumn = new Column();
                group.Columns.Add(tempColumn);
                return tempColumn;
            }

            return group.Columns.ElementAtOrDefault(columnIndex);
        }

        /// <summary>
        /// Forward layouts put a group after the previous one's end, one gap later, plus divider
        /// and gap when dividers have size. Example: previous offset 0, size 500, gap 20 and
        /// divider 2 give 542. A previous group of size 0 gives the same offset.
        /// </summary>
        protected int GetGroupOffset(int groupIndex, int tabIndex = -1)
        {
            int offset = 0;
            Group prevGroup = groupList.ElementAtOrDefault(groupIndex - 1);
            if (prevGroup != null)
            {
                offset = prevGroup.Offset;
                if (prevGroup.Size > 0)
                {
                    if (!ShouldReverseLayout)
                    {
                        // Tabbed groups (tabIndex above 0) share the previous group's offset, so
                        // tab pages overlap in place.
                        if (tabIndex > 0)
                        {
                            return offset;
                        }
                        offset += prevGroup.Size + GroupGap;
                        if (GroupDividerSize > 0)
                        {
                            offset += GroupDividerSize + GroupGap;
                        }
                    }
                    else
                    {
                        offset -= prevGroup.Size + GroupGap;
                        if (GroupDividerSize > 0)
                        {
                            offset -= GroupDividerSize + GroupGap;
                        }
                    }
                }
            }
            return offset;
        }

        /// <summary>
        /// Forward: last column end minus group offset. Example: offset 100, last column at 700
        /// with size 200, giving 800. Reversed: offset minus the last column's position. No columns
        /// gives 0.
        /// </summary>
        protected virtual void CalculateGroupSize(Group group)
        {
            if (group.Columns.Count == 0)
            {
                group.Size = 0;
            }
            else
            {
                Column last = group.Columns.OptimizedLast();
                if (!ShouldReverseLayout)
                {
                    group.Size = last.Position + last.Size - group.Offset;
                }
                else
                {
                    group.Size = group.Offset - last.Position;
                }
            }
        }

        /// <summary>
        /// Scans from the last group back to the first non-empty group shown in the current tab,
        /// and returns the absolute offset plus its size. Example: offset -1200 and size 400 give
        /// 1600. An all-empty list gives 0.
        /// </summary>
        protected virtual int GetTotalSize()
        {
            int totalSize = 0;
            int i = groupList.Count;
            for (i--; i >= 0; i--)
            {
                Group group = groupList[i];
                if (group.Size > 0)
                {
                    if (group.TabIndex >= 0 && currentTabIndex != group.TabIndex)
                    {
                        continue;
                    }
                    totalSize = Math.Abs(group.Offset) + group.Size;
                    break;
                }
            }

            return totalSize;
        }

        /// <summary>
        /// Space between two groups: one gap, or two gaps plus the divider when dividers have size.
        /// Example: gap 20 and divider 2 give 42.
        /// </summary>
        protected int GetGroupGap()
        {
            return GroupDividerSize > 0 ? GroupGap * 2 + GroupDividerSize : GroupGap;
        }

        internal void Debug()
        {
            for (int i = 0; i < groupList.Count; i++)
            {
                Group group = groupList[i];
                for (int j = 0; j < group.Columns.Count; j++)
                {
                    Column column = group.Columns[j];
                }
                for (int k = 0; k < group.Items.Count; k++)
                {
                    Item item = group.Items[k];
                }
            }
        }

        /// <summary>
        /// Widens the boundary by BufferSize on both ends, then finds the columns at each end.
        /// Example: 0..1920 with buffer 200 searches -200..2120. Reversed layouts search from the
        /// high end.
        /// </summary>
        protected virtual void GetOnScreenRange(int boundaryStart, int boundaryEnd, out int startGroupIndex, out int startColumnIndex, out int endGroupIndex, out int endColumnIndex)
        {
            boundaryStart -= BufferSize;
            boundaryEnd += BufferSize;
            FindColumn(!ShouldReverseLayout ? boundaryStart : boundaryEnd, out startGroupIndex, out startColumnIndex);
            FindColumn(!ShouldReverseLayout ? boundaryEnd : boundaryStart, out endGroupIndex, out endColumnIndex);
        }

        /// <summary>
        /// Picks the first non-empty group of the current tab (or untabbed) whose far end reaches
        /// the boundary, and binary-searches its columns. Both indices stay -1 when there are no
        /// groups.
        /// </summary>
        protected void FindColumn(int boundary, out int groupIndex, out int columnIndex)
        {
            groupIndex = columnIndex = -1;
            if (groupList.Count == 0)
            {
                return;
            }

            for (int i = 0; i < groupList.Count; i++)
            {
                Group tempGroup = groupList[i];
                if (tempGroup.Columns.Count == 0 || (0 <= tempGroup.TabIndex && tempGroup.TabIndex != currentTabIndex))
                {
                    continue;
                }
                groupIndex = i;
                if ((!ShouldReverseLayout && (tempGroup.Offset + tempGroup.Size) >= boundary) ||
                    (ShouldReverseLayout && (tempGroup.Offset - tempGroup.Size) <= boundary))
                {
                    List<Column> columnList = tempGroup.Columns;
                    columnIndex = FindRoughColumn(columnList, 0, columnList.Count - 1, boundary);
                    return;
                }
            }

            // When no group reaches the boundary, it falls back to the last considered group's
            // last column, or to the last group if none was considered. With no columns the column
            // index is -1.
            if (groupIndex < 0)
            {
                groupIndex = groupList.Count - 1;
            }
            columnIndex = groupList[groupIndex].Columns.Count - 1;
        }
        /// <summary>
        /// Binary search over columns by position. A position in a gap between columns narrows down
        /// to the range end. Example: columns at 0, 120 and 240, each 100 wide, with position 230:
        /// the mid column ends at 220, so the search goes to 2,2 and returns 2.
        /// </summary>
        private int FindRoughColumn(List<Column> columnList, int startColumnIndex, int endColumnIndex, int position)
        {
            if (startColumnIndex >= endColumnIndex)
            {
                return endColumnIndex >= 0 ? endColumnIndex : 0;
            }
            int midIndex = (startColumnIndex + endColumnIndex) / 2;

            // Zero-sized columns have no usable extent, so the nearest sized column stands in as
            // the midpoint.
            if (columnList[midIndex].Size == 0)
            {
                midIndex = FindMidumnColumnIndex(columnList, midIndex);
            }

            Column midColumn = columnList[midIndex];
            if ((!ShouldReverseLayout && position < midColumn.Position) ||
                (ShouldReverseLayout && position > (midColumn.Position + midColumn.Size)))
            {
                return FindRoughColumn(columnList, startColumnIndex, midIndex - 1, position);
            }
            else if ((!ShouldReverseLayout && position > midColumn.Position + midColumn.Size) ||
                     (ShouldReverseLayout && position < midColumn.Position))
            {
                return FindRoughColumn(columnList, midIndex + 1, endColumnIndex, position);
            }
            else
            {
                return midIndex;
            }
        }
        /// <summary>
        /// Probes outward from index, right then left at each distance, up to half the column
        /// count. It returns 0 if none has a size. Example: index 3 checks 4, 2, 5 and 1 for six
        /// columns.
        /// </summary>
        private int FindMidumnColumnIndex(List<Column> columns, int index)
        {
            for (int i = 1; i < columns.Count / 2; i++)
            {
                if (index + i < columns.Count && columns[index + i].Size != 0)
                {
                    return index + i;
                }

                if (index - i >= 0 && columns[index - i].Size != 0)
                {
                    return index - i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Runs one RenderCallback on the calling thread with scroll motion skipped. It takes
        /// render ownership first so the frame callback cannot run at the same time. It returns
        /// false on zero width or when ownership is not taken within 200.
        /// </summary>
        internal bool SkipScrollMotionAndForceRenderOnceSync()
        {
            if (renderCore.IsRunningOnMainThread)
            {
                throw new global::System.InvalidOperationException("'isRunningOnMainThread' was already true");
            }
            if (ContainerPixelWidth == 0)
            {
                FluxExLogger.WarnP("[%d][%s1] ContainerWidth is 0. No item will be shown. try call UpdateLayout first.");
                return false;
            }
            bool taken = false;
            TryTakeRenderCallbackOwnershipOnMainThread(ref taken, 200);
            if (taken == false)
            {
                FluxExLogger.ErrorP("[%d1][%s1][Render] Failed to acquire a lock", base.ID, s1: base.Name);
                return false;
            }

            try
            {
                this.skipScrollMotion = true;
                RenderCallback(renderCore.scrollPosition.curr);
                FluxExLogger.InfoP("[%d1][%s1][Render] RenderOnce E", base.ID, s1: base.Name);
            }
            finally
            {
                ReleaseRenderCallbackOwnershipOnMainThread();
            }
            return true;
        }

        /// <summary>
        /// Marks renderCore as running on the main thread only when ownership is taken, and logs
        /// the wait in milliseconds.
        /// </summary>
        private bool TryTakeRenderCallbackOwnershipOnMainThread(ref bool taken, int timeout = 200)
        {
            ulong tStart = SteadyClock.GetNanoseconds();
            renderCore.TakeRenderCallbackOwnership(ref taken, timeout);
            if (taken == true)
            {
                renderCore.IsRunningOnMainThread = true;
                long elapsed = (long)((SteadyClock.GetNanoseconds() - tStart) / (1000 * 1000));
                FluxExLogger.InfoP("[%d1][%s1][Render] Elapsed to take (%d2ms)", (long)base.ID, elapsed, s1: base.Name);
            }
            return taken;
        }

        /// <summary>
        /// Clears the main-thread mark before releasing ownership, so the frame callback never sees
        /// the mark while it owns the lock.
        /// </summary>
        private void ReleaseRenderCallbackOwnershipOnMainThread()
        {
            renderCore.IsRunningOnMainThread = false;
            renderCore.ReleaseRenderCallbackOwnership();
            FluxExLogger.InfoP("[%d1][%s1][Render] Release", base.ID, s1: base.Name);
        }

        /// <summary>
        /// Push destinations need recomputing when push-back is on and the layout is focused, or
        /// while a morph is in progress.
        /// </summary>
        private bool CheckIfUpdatePushDestinationNeeded()
        {
            return (PushBackEnabled && isFocused) || onMorphing;
        }

        /// <summary>
        /// Returns null when no column is fully visible or its start index names no item.
        /// </summary>
        private Item FindFirstCompletelyVisibleItem()
        {
            int groupIndex, itemIndex;
            GetFirstCompletelyVisibleItem(out groupIndex, out itemIndex);
            Group group = groupList.ElementAtOrDefault(groupIndex);
            Item item;
            if (group != null && (item = group.Items.ElementAtOrDefault(itemIndex)) != null)
            {
                return item;
            }

            return null;
        }

        private Item FindLastCompletelyVisibleItem()
        {
            int groupIndex, itemIndex;
            GetLastCompletelyVisibleItem(out groupIndex, out itemIndex);
            Group group = groupList.ElementAtOrDefault(groupIndex);
            Item item;
            if (group != null && (item = group.Items.ElementAtOrDefault(itemIndex)) != null)
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// Uses the cached range while the scroll is at rest. While scrolling, it recomputes the
        /// range at the destination, so the result reflects where the scroll will land. It then
        /// returns the first column fully inside the boundary, or -1 and -1.
        /// </summary>
        internal void GetFirstCompletelyVisibleColumn(bool completelyVisible, out int groupIndex, out int columnIndex)
        {
            groupIndex = -1;
            columnIndex = -1;

            int startGroupIndex, startColumnIndex, endGroupIndex, endColumnIndex;

            startGroupIndex = currentRange.StartGroupIndex;
            startColumnIndex = currentRange.StartColumnIndex;
            endGroupIndex = currentRange.EndGroupIndex;
            endColumnIndex = currentRange.EndColumnIndex;
            if (!renderCore.scrollPosition.curr.Equals(renderCore.scrollPosition.dest))
            {
                int boundaryStart, boundaryEnd;
                GetVisibleBoundary(renderCore.scrollPosition.dest, out boundaryStart, out boundaryEnd);
                GetOnScreenRange(boundaryStart, boundaryEnd, out startGroupIndex, out startColumnIndex, out endGroupIndex, out endColumnIndex);
            }
            if (!IsValidGroupIndex(startGroupIndex) || !IsValidGroupIndex(endGroupIndex))
            {
                return;
            }

            for (int i = startGroupIndex; i <= endGroupIndex; i++)
            {
                Group tempGroup = groupList[i];
                int colStartIndex = (i == startGroupIndex) ? startColumnIndex : 0;
                int colEndIndex = (i == endGroupIndex) ? endColumnIndex : tempGroup.Columns.Count - 1;
                for (int j = colStartIndex; j <= colEndIndex; j++)
                {
                    Column tempColumn = tempGroup.Columns.ElementAtOrDefault(j);
                    if (tempColumn == null)
                    {
                        continue;
                    }
                    if (IsColumnVisible(tempColumn, true))
                    {
                        groupIndex = i;
                        columnIndex = j;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of GetFirstCompletelyVisibleColumn that scans from the range end backwards and
        /// returns the last fully visible column.
        /// </summary>
        internal void GetLastCompletelyVisibleColumn(bool completelyVisible, out int groupIndex, out int columnIndex)
        {
            groupIndex = -1;
            columnIndex = -1;

            int startGroupIndex, startColumnIndex, endGroupIndex, endColumnIndex;

            startGroupIndex = currentRange.StartGroupIndex;
            startColumnIndex = currentRange.StartColumnIndex;
            endGroupIndex = currentRange.EndGroupIndex;
            endColumnIndex = currentRange.EndColumnIndex;
            if (!renderCore.scrollPosition.curr.Equals(renderCore.scrollPosition.dest))
            {
                int boundaryStart, boundaryEnd;
                GetVisibleBoundary(renderCore.scrollPosition.dest, out boundaryStart, out boundaryEnd);
                GetOnScreenRange(boundaryStart, boundaryEnd, out startGroupIndex, out startColumnIndex, out endGroupIndex, out endColumnIndex);
            }
            if (!IsValidGroupIndex(startGroupIndex) || !IsValidGroupIndex(endGroupIndex))
            {
                return;
            }

            for (int i = endGroupIndex; i >= startGroupIndex; i--)
            {
                Group tempGroup = groupList[i];
                int colStartIndex = (i == startGroupIndex) ? startColumnIndex : 0;
                int colEndIndex = (i == endGroupIndex) ? endColumnIndex : tempGroup.Columns.Count - 1;
                for (int j = colEndIndex; j >= colStartIndex; j--)
                {
                    Column tempColumn = tempGroup.Columns.ElementAtOrDefault(j);
                    if (tempColumn == null)
                    {
                        continue;
                    }
                    if (IsColumnVisible(tempColumn, true))
                    {
                        groupIndex = i;
                        columnIndex = j;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The first item of the first fully visible column, or -1 when there is none.
        /// </summary>
        internal void GetFirstCompletelyVisibleItem(out int groupIndex, out int itemIndex)
        {
            itemIndex = -1;
            int colIndex;
            GetFirstCompletelyVisibleColumn(true, out groupIndex, out colIndex);
            Group group = groupList.ElementAtOrDefault(groupIndex);
            Column column;
            if (group != null && (column = group.Columns.ElementAtOrDefault(colIndex)) != null)
            {
                itemIndex = column.StartItemIndex;
            }
        }

        /// <summary>
        /// The last item of the last fully visible column, or -1 when there is none.
        /// </summary>
        internal void GetLastCompletelyVisibleItem(out int groupIndex, out int itemIndex)
        {
            itemIndex = -1;
            int colIndex;
            GetLastCompletelyVisibleColumn(true, out groupIndex, out colIndex);
            Group group = groupList.ElementAtOrDefault(groupIndex);
            Column column;
            if (group != null && (column = group.Columns.ElementAtOrDefault(colIndex)) != null)
            {
                itemIndex = column.EndItemIndex;
            }
        }

        /// <summary>
        /// Uses GetFirstCompletelyVisibleColumn with false and takes that column's first item.
        /// </summary>
        internal void GetFirstVisibleItem(out int groupIndex, out int itemIndex)
        {
            itemIndex = -1;
            int colIndex;
            GetFirstCompletelyVisibleColumn(false, out groupIndex, out colIndex);
            Group group = groupList.ElementAtOrDefault(groupIndex);
            Column column;
            if (group != null && (column = group.Columns.ElementAtOrDefault(colIndex)) != null)
            {
                itemIndex = column.StartItemIndex;
            }
        }

        /// <summary>
        /// Uses GetLastCompletelyVisibleColumn with false and takes that column's last item.
        /// </summary>
        internal void GetLastVisibleItem(out int groupIndex, out int itemIndex)
        {
            itemIndex = -1;
            int colIndex;
            GetLastCompletelyVisibleColumn(false, out groupIndex, out colIndex);
            Group group = groupList.ElementAtOrDefault(groupIndex);
            Column column;
            if (group != null && (column = group.Columns.ElementAtOrDefault(colIndex)) != null)
            {
                itemIndex = column.EndItemIndex;
            }
        }

        /// <summary>
        /// Per-frame step, run by renderCore with the current scroll position. It applies any focus
        /// change and its push-back, updates the scroll destination, recomputes the loaded range
        /// when the position moved or the model is dirty, binds and unbinds items, and then pushes
        /// item properties through UpdateItemsPos.
        /// </summary>
        protected virtual void RenderCallback(float currentPos)
        {
            if (ContainerSize == 0)
            {
                return;
            }
            // A requested tab differing from the current one starts the subclass's tab-switch
            // scroll motion.
            if (SupportTabLayout && TabIndex != currentTabIndex)
            {
                SetTabLayoutScrollMotion();
            }
            // A focus index change or a focus move in or out runs ChangeFocus from the last
            // applied focus. The new focus is recorded only afterwards.
            if (FocusedGroupIndex != curFocusGroupIndex || FocusedItemIndex != curFocusItemIndex || focusMovedIn || focusMovedOut)
            {
                ChangeFocus(curFocusGroupIndex, curFocusItemIndex, FocusedGroupIndex, FocusedItemIndex);

                // Push targets are recomputed when the push-back effect is active for this focus
                // change, or when another change already asked for it.
                if ((PushBackEnabled && ((isFocused && InputDeviceManager.Instance.FocusEffectEnabled) || focusMovedOut)) || needUpdatePushDestination)
                {
                    UpdateItemsPushDestination(curFocusGroupIndex, curFocusItemIndex, FocusedGroupIndex, FocusedItemIndex);
                    ConfigPushBackMotion(motionEnabled);
                }
                needUpdateScrollDestination = true;
                curFocusGroupIndex = FocusedGroupIndex;
                curFocusItemIndex = FocusedItemIndex;
                needUpdate = true;
                focusMovedIn = false;
                focusMovedOut = false;
            }
            else if (needUpdatePushDestination && IsValidItemIndex(FocusedGroupIndex, FocusedItemIndex))
            {
                // Recomputes push targets with no previous focus, for changes such as inserts or
                // morphs that happened without a focus move.
                UpdateItemsPushDestination(-1, -1, FocusedGroupIndex, FocusedItemIndex);
                ConfigPushBackMotion(motionEnabled);
                needUpdateScrollDestination = true;
            }

            if (IsValidItemIndex(FocusedGroupIndex, FocusedItemIndex) && isFocused)
            {
                Group group = groupList[FocusedGroupIndex];
                Item item = group.Items.ElementAtOrDefault(FocusedItemIndex);
                // Refreshes the followed centre only while focused with a follow component set.
                // The flag it raises is consumed in UpdateItemsPos.
                if (FollowComponentID != 0 && item != null)
                {
                    item.DestCenter(ref focusFollowViewPosition, ref focusedItemPosChanged);
                }
            }
            if (needUpdateScrollDestination)
            {
                float scrollDest = GetItemOnScreenScrollDestination(FocusedGroupIndex, FocusedItemIndex, renderCore.scrollPosition.dest);
                // For far targets, starts the animation one container length short of the target.
                // Example: destination 0, new target 5000, container 1080 and buffer 200: 5000
                // exceeds 1280, so the current position becomes 5000 - 1080 = 3920.
                if (Math.Abs(scrollDest - renderCore.scrollPosition.dest) > (ContainerSize + BufferSize))
                {
                    int direction = scrollDest > renderCore.scrollPosition.dest ? -1 : 1;
                    renderCore.scrollPosition.sour = renderCore.scrollPosition.curr = scrollDest + ContainerSize * direction;
                    currentPos = renderCore.scrollPosition.curr;
                }
                FluxExLogger.InfoP("[%d1] currentPos: %f1 renderCore.scrollPosition.dest: %f2 => %f3", base.ID, f1: currentPos, f2: renderCore.scrollPosition.dest, f3: scrollDest);
                if (!scrollDest.Equals(renderCore.scrollPosition.dest))
                {
                    UpdateRenderCoreDestination(currentPos, scrollDest);
                }
            }
            // Snaps the scroll to its destination for this frame, and the rest of the pass uses
            // that position.
            if (skipScrollMotion)
            {
                renderCore.SetCurrent(renderCore.scrollPosition.dest);
                currentPos = renderCore.scrollPosition.dest;
            }
            // Runs before the pending flags are cleared, because CheckVisibility reads
            // needUpdatePushDestination.
            CheckVisibility(currentPos);
            needUpdatePushDestination = false;
            needUpdateScrollDestination = false;
            // The range and bind work happens only when the position moved or the model is dirty.
            // Otherwise items keep their bindings and only properties are updated.
            if (currentPos != previousPos || isDirty)
            {
                int boundaryStart, boundaryEnd;
                GetVisibleBoundary(currentPos, out boundaryStart, out boundaryEnd);
                int tempStartGroupIndex, tempStartColumnIndex, tempEndGroupIndex, tempEndColumnIndex;
                GetOnScreenRange(boundaryStart, boundaryEnd, out tempStartGroupIndex, out tempStartColumnIndex, out tempEndGroupIndex, out tempEndColumnIndex);
                currentRange.Set(tempStartGroupIndex, tempStartColumnIndex, tempEndGroupIndex, tempEndColumnIndex);

                if (this.GroupBackgroundEnabled)
                {
                    UpdateGroupBackground(tempStartGroupIndex, tempEndGroupIndex);
                }

                // nextLoadedItems becomes every item in the widened range, and is then compared
                // with curLoadedItems.
                GetItemsInRange(currentRange, ref nextLoadedItems);

                // Tab layouts recompute the preloaded leading items of other tabs' groups on each
                // range pass.
                if (this is ScrollViewTabLayout)
                {
                    int startIndex = GetLastCommonGroupIndex();
                    UpdateLoadedTabItems(startIndex);
                }

                unbindableItemsNotInNextLoadedItems.Clear();

                // Preloaded tab items count as wanted. Loaded items outside the wanted set are
                // unbound if unbindable, or otherwise kept and remembered for size updates.
                if (UseLocalRecycler)
                {
                    foreach (var item in tabLoadedItems.OptimizedExcept(nextLoadedItems))
                    {
                        nextLoadedItems.Add(item);
                    }

                    foreach (Item item in curLoadedItems.OptimizedExcept(nextLoadedItems))
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        // Subclasses can keep specific items bound even outside the range. The
                        // base keeps none.
                        if (KeepUnLoadedItem(item))
                        {
                            continue;
                        }

                        if (item.IsUnbindable == true)
                        {
                            UnloadItem(item);
                        }
                        else
                        {
                            unbindableItemsNotInNextLoadedItems.Add(item);
                        }
                    }
                }

                // 'ScrollableLayout.Constant.BUFFER_IN_DIP'
                // can be larger than 'PAGINATION_THRESHOLD'. In this case,
                // the last visible item bind request cannot complete easily.

                // To ignore this problem, added 'LastBindRequest' in MainEvent.

                if (needCheckLastBindRequest == true)
                {
                    // Picks the last visible item before any LoadItem runs, so that item's bind
                    // event carries isLastBindRequest.
                    GetLastVisibleItem(out this.requestBindGroupIndex, out this.requestBindItemIndex);

                    FluxLogger.InfoP("ID: [%d1] lastBindItem:[%d2, %d3] renderCore currentPos:[%f1] destPos: [%f2]",
                        (long)base.ID,
                        (long)this.requestBindGroupIndex, (long)this.requestBindItemIndex,
                        f1: currentPos,
                        f2: (float)this.renderCore.scrollPosition.dest);

                    needCheckLastBindRequest = false;
                }

                // Send update command from main-thread to
                // unbindable item if needed,
                // and also sent to the bindable and existing item.
                if (needUpdateComponentSize == true)
                {
                    foreach (Item item in unbindableItemsNotInNextLoadedItems)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        SendUpdateSizeEvent(item);
                    }
                    foreach (Item item in nextLoadedItems.OptimizedIntersect(curLoadedItems))
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        SendUpdateSizeEvent(item);
                    }
                }

                int newLoadedItemCount = 0;
                foreach (Item item in nextLoadedItems.OptimizedExcept(curLoadedItems))
                {
                    if (item == null)
                    {
                        continue;
                    }
                    // Binds every wanted item not yet loaded, and sends one LOAD_ITEMS_FINISHED
                    // when at least one was bound.
                    LoadItem(item);
                    newLoadedItemCount++;
                }

                if (newLoadedItemCount > 0)
                {
                    MainEvent e = new MainEvent(renderUID, MainEvent.EType.LOAD_ITEMS_FINISHED);
                    SendMainEvent(e);
                }

                // The last-bind marker applies to this pass only.
                requestBindGroupIndex = requestBindItemIndex = -1;
                isDirty = false;
            }
            if (skipEditMotion)
            {
                // Compares with the previous frame's position before previousPos is overwritten,
                // so the slide comes from the direction of travel.
                SetReturnMotion(previousPos > currentPos);
                skipEditMotion = false;
            }
            previousPos = currentPos;

            UpdateItemsPos();
            // Reports an edit-mode move once the push-back motion has finished, using the indices
            // stored by DoMoveWithoutFocusChanged.
            if (editModeItemMoving && pushBackMotionRatio.FlagDone())
            {
                MainEvent e = new MainEvent(renderUID, MainEvent.EType.EDIT_MODE_ITEM_MOVED, editModeGroupIndex, editModeFromIndex, editModeToIndex);
                SendMainEvent(e);
                editModeItemMoving = false;
            }
            needUpdateComponentSize = false;
            motionEnabled = true;
            skipScrollMotion = false;
        }

        /// <summary>
        /// Override to keep chosen items bound after they leave the range. The base returns false.
        /// </summary>
        protected virtual bool KeepUnLoadedItem(Item item)
        {
            return false;
        }

        /// <summary>
        /// Returns the index before the first tabbed group, that is the last group shared by all
        /// tabs. Example: TabIndex -1,-1,0,1 gives 1. A tabbed first group gives -1, and no tabbed
        /// group gives the group count.
        /// </summary>
        internal int GetLastCommonGroupIndex()
        {
            int lastGroupIndex = 0;
            for (lastGroupIndex = 0; lastGroupIndex < groupList.Count; lastGroupIndex++)
            {
                if (groupList[lastGroupIndex].TabIndex >= 0)
                {
                    return lastGroupIndex - 1;
                }

            }

            return lastGroupIndex;
        }

        /// <summary>
        /// Walks the groups after the shared ones and collects up to loadedTabItemsCount leading
        /// items of each group not in the current tab. The range is marked dirty afterwards.
        /// </summary>
        private void UpdateLoadedTabItems(int lastGroupIndex)
        {
            int startIndex = lastGroupIndex + 1;
            tabLoadedItems?.Clear();
            while (true)
            {
                var group = groupList.ElementAtOrDefault(startIndex);
                if (group == null)
                {
                    break;
                }

                if (group.TabIndex != currentTabIndex)
                {
                    int count = group.Items.Count < loadedTabItemsCount ? group.Items.Count : loadedTabItemsCount;
                    for (int i = 0; i < count; i++)
                    {
                        tabLoadedItems?.Add(group.Items[i]);
                    }
                }

                startIndex++;
            }
            isDirty = true;
        }

        /// <summary>
        /// Groups outside the range or without items lose their background at once. Groups in range
        /// without a background ID get a bind request. The ID itself arrives later with
        /// COMPLETE_BIND_GROUPBACKGROUND.
        /// </summary>
        private void UpdateGroupBackground(int startGroupIndex, int endGroupIndex)
        {
            for (int i = 0; i < groupList.Count; i++)
            {
                if (i < startGroupIndex || i > endGroupIndex || groupList[i].Items.Count == 0)
                {
                    if (groupList[i].BackgroundID != 0)
                    {
                        MainEvent e = new MainEvent(renderUID, MainEvent.EType.UNBIND_GROUPBACKGROUND, i, 0);
                        SendMainEvent(e);
                        groupList[i].BackgroundID = 0;
                    }
                }
                else if (groupList[i].BackgroundID == 0)
                {
                    MainEvent e = new MainEvent(renderUID, MainEvent.EType.BIND_GROUPBACKGROUND, i, 0);
                    SendMainEvent(e);
                }
            }
        }

        /// <summary>
        /// Collects items column by column from the range start to its end. A missing group or
        /// column stops the whole collection and keeps what was gathered so far.
        /// </summary>
        protected virtual void GetItemsInRange(Range range, ref HashSet<Item> itemSet)
        {
            itemSet.Clear();
            for (int i = range.StartGroupIndex; i <= range.EndGroupIndex; i++)
            {
                Group group = groupList.ElementAtOrDefault(i);
                if (group == null)
                {
                    return;
                }

                int colStartIndex = (i == range.StartGroupIndex) ? range.StartColumnIndex : 0;
                int colEndIndex = (i == range.EndGroupIndex) ? range.EndColumnIndex : group.Columns.Count - 1;
                for (int j = colStartIndex; j <= colEndIndex; j++)
                {
                    Column column = group.Columns.ElementAtOrDefault(j);
                    if (column == null)
                    {
                        return;
                    }
                    for (int k = column.StartItemIndex; k <= column.EndItemIndex; k++)
                    {
                        Item item = group.Items.ElementAtOrDefault(k);
                        if (item != null)
                        {
                            itemSet.Add(item);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Subclass geometry. It covers the scroll position that brings an item on screen,
        /// per-frame item and decoration positions, sizes, push targets, and the visible boundary
        /// for a scroll position.
        /// </summary>
        protected abstract float GetItemOnScreenScrollDestination(int groupIndex, int itemIndex, float currentPos);
        protected abstract void CalculateItemCurrentPos(Item item, float progress);
        protected abstract void GetItemDividerCurrentPos(Item item, ref Vector3 pos);
        protected abstract void GetGroupTitleCurrentPos(int groupIndex, ref Vector3 pos);
        protected abstract void GetGroupDividerCurrentPos(int groupIndex, ref Vector3 pos);
        protected abstract int GetGroupTitleWidth(int groupIndex);
        protected abstract void GetItemDividerSize(Item item, ref Vector3 size);
        protected abstract void GetGroupDividerSize(int groupIndex, ref Vector3 size);
        protected abstract void UpdateItemsPushDestination(int prevFocusGroupIndex, int prevFocusItemIndex, int currFocusGroupIndex, int currFocusItemIndex);
        protected abstract void GetVisibleBoundary(float currentPos, out int start, out int end);
        /// <summary>
        /// Lets other code inside the assembly read the subclass's title width.
        /// </summary>
        internal int GetGroupTitleWidthInternal(int groupIndex) => GetGroupTitleWidth(groupIndex);
        /// <summary>
        /// Index checks used before every list access that must not throw.
        /// </summary>
        protected bool IsValidGroupIndex(int groupIndex)
        {
            return groupIndex >= 0 && groupIndex < groupList.Count;
        }

        protected bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return false;
            }
            return itemIndex >= 0 && itemIndex < (groupList[groupIndex].Items.Count);
        }

        protected bool IsValidColumnIndex(int groupIndex, int columnIndex)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return false;
            }
            return columnIndex >= 0 && columnIndex < (groupList[groupIndex].Columns.Count);
        }

        /// <summary>
        /// Relies on ItemIndex being current for the item's position in its group.
        /// </summary>
        protected bool IsFirstItemInGroup(Item item)
        {
            return item.ItemIndex == 0;
        }

        /// <summary>
        /// Reads groupList by item.GroupIndex, so that index must be valid.
        /// </summary>
        protected bool IsLastItemInGroup(Item item)
        {
            return item.ItemIndex == (groupList[item.GroupIndex].Items.Count - 1);
        }

        /// <summary>
        /// Start and end of the item along the scroll axis, at its destination or at its current
        /// position. The base returns 0, and subclasses that support anchoring and visibility
        /// override them.
        /// </summary>
        protected virtual int GetItemDestinationStart(Item item)
        {
            return 0;
        }
        protected virtual int GetItemDestinationEnd(Item item)
        {
            return 0;
        }
        protected virtual int GetItemCurrentStart(Item item)
        {
            return 0;
        }
        protected virtual int GetItemCurrentEnd(Item item)
        {
            return 0;
        }

        /// <summary>
        /// Called through OnLandingFinished when renderCore reports that a scroll landed.
        /// </summary>
        protected virtual void LandingFinished()
        {
        }

        /// <summary>
        /// Called from UpdateItemsPos after the followed focus position changes, when
        /// FocusedItemPositionChangedEventEnabled is set.
        /// </summary>
        protected virtual void FocusedItemPositionChanged()
        {
        }

        protected virtual void SetTabLayoutScrollMotion()
        {
        }

        internal bool FocusedItemPositionChangedEventEnabled { get; set; } = false;

        internal bool SupportTabLayout { get; set; } = false;

        /// <summary>
        /// Orders (group, item) pairs by group, then by item. Example: (1,5) compared with (2,0)
        /// gives -1, and (2,3) compared with (2,1) gives 1.
        /// </summary>
        internal int Compare(int groupIndex1, int itemIndex1, int groupIndex2, int itemIndex2)
        {
            if (groupIndex1 == groupIndex2)
            {
                if (itemIndex1 == itemIndex2)
                {
                    return 0;
                }
                return (itemIndex1 < itemIndex2) ? -1 : 1;
            }
            return (groupIndex1 < groupIndex2) ? -1 : 1;
        }

        /// <summary>
        /// A finished motion snaps to the destination scale. Otherwise the scale is interpolated
        /// from start to destination along the motion's curve.
        /// </summary>
        protected virtual void CalculateCurrentScale(Item item)
        {
            if (item.ScaleMotion.FlagDone())
            {
                item.ItemRect.curr.Scale = item.ItemRect.dest.Scale;
                return;
            }
            float progress = CurveFunction.CurrentProgress(ref item.ScaleMotion);
            item.ItemRect.curr.Scale = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.Scale, item.ItemRect.dest.Scale, progress, item.ScaleMotion.curveType);
        }

        /// <summary>
        /// Same as CalculateCurrentScale, applied to opacity.
        /// </summary>
        private void CalculateCurrentColor(Item item)
        {
            if (item.OpacityMotion.FlagDone())
            {
                item.ItemRect.curr.Opacity = item.ItemRect.dest.Opacity;
                return;
            }
            float progress = CurveFunction.CurrentProgress(ref item.OpacityMotion);
            item.ItemRect.curr.Opacity = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.Opacity, item.ItemRect.dest.Opacity, progress, item.OpacityMotion.curveType);
        }

        /// <summary>
        /// Starts a new push-back from where items are now, so a motion interrupted midway
        /// continues without a jump.
        /// </summary>
        private void UpdateItemsSourToCurr()
        {
            foreach (Item item in curLoadedItems)
            {
                item.ItemRect.sour.X = item.ItemRect.curr.X;
                item.ItemRect.sour.Y = item.ItemRect.curr.Y;
            }
        }

        /// <summary>
        /// Used when motion is disabled: the start equals the destination, so items sit at their
        /// targets at once.
        /// </summary>
        private void UpdateItemsSourToDest()
        {
            foreach (Item item in curLoadedItems)
            {
                item.ItemRect.sour.X = item.ItemRect.dest.X;
                item.ItemRect.sour.Y = item.ItemRect.dest.Y;
            }
        }

        /// <summary>
        /// The base reads the current position as computed. Subclasses may adjust it before it is
        /// sent.
        /// </summary>
        protected virtual void GetItemCurrPos(Item item, out float x, out float y)
        {
            x = item.ItemRect.curr.X;
            y = item.ItemRect.curr.Y;
        }

        /// <summary>
        /// Keeps frames coming while the scroll or push-back is animating, during a drag, while the
        /// focused item is still scaling, or while removed items are still fading.
        /// </summary>
        private void IsUpdateNeeded()
        {
            if (renderCore.scrollPosition.ratio.FlagDone() == false || pushBackMotionRatio.FlagDone() == false || IsDraggingMode == true)
            {
                needUpdate = true;
            }
            else
            {
                Item item = GetItem(curFocusGroupIndex, curFocusItemIndex);
                if (item != null && item.ScaleMotion.FlagDone() == false)
                {
                    needUpdate = true;
                }
                if (this.deletedItems.Count > 0)
                {
                    needUpdate = true;
                }
            }
        }

        /// <summary>
        /// Computes current positions, scales and opacities for loaded items, deleted items,
        /// titles, dividers and backgrounds, and sends only values that differ from the last value
        /// renderCore accepted. Any rejected update sets needUpdate so the value is retried on the
        /// next frame.
        /// </summary>
        protected virtual void UpdateItemsPos()
        {
            IsUpdateNeeded();
            if (needUpdate == false)
            {
                // When nothing is animating, pinned items are released, so the next motion moves
                // them with the scroll.
                if (needClearItemsPositionPolicy)
                {
                    SetItemsPositionPolicy(false);
                }
                return;
            }

            needUpdate = false;
            float pushBackProgress = CurveFunction.CurrentProgress(ref pushBackMotionRatio);
            if (pushBackProgress > 0 && pushBackProgress < 1)
            {
                pushing = true;
            }
            if (focusedItemPosChanged)
            {
                if (renderCore.UpdatePosition(FollowComponentID, focusFollowViewPosition))
                {
                    focusedItemPosChanged = false;
                }
                if (FocusedItemPositionChangedEventEnabled)
                {
                    FocusedItemPositionChanged();
                }
            }

            // Iterates backwards because finished items are removed from the list inside the loop.
            for (int i = deletedItems.Count - 1; i >= 0; i--)
            {
                Item deletedItem = deletedItems[i];
                CalculateCurrentScale(deletedItem);
                CalculateCurrentColor(deletedItem);
                posVector.X = deletedItem.ItemRect.curr.X;
                posVector.Y = deletedItem.ItemRect.curr.Y;
                posVector.Z = 0;
                if (!renderCore.UpdateComponentProperty(deletedItem.ComponentID, posVector, null, deletedItem.ItemRect.curr.Scale, deletedItem.ItemRect.curr.Opacity))
                {
                    needUpdate = true;
                }
                if (deletedItem.OpacityMotion.FlagDone() && deletedItem.ScaleMotion.FlagDone())
                {
                    UnloadItem(deletedItem);
                    deletedItems.Remove(deletedItem);
                }
            }

            foreach (Item item in curLoadedItems)
            {
                if (item.IsCollapsed == true)
                    continue;

                if (item.ComponentID != 0)
                {
                    CalculateItemCurrentPos(item, pushBackProgress);

                    float newX, newY;
                    GetItemCurrPos(item, out newX, out newY);
                    CalculateCurrentScale(item);
                    CalculateCurrentColor(item);
                    posVector.X = newX;
                    posVector.Y = newY;
                    posVector.Z = 1;
                    // The baked values are updated only after renderCore accepts a change, so a
                    // failed update is retried with the same comparison.
                    if (item.ItemRect.baked.X != posVector.X || item.ItemRect.baked.Y != posVector.Y)
                    {
                        if (!renderCore.UpdatePosition(item.ComponentID, posVector))
                        {
                            needUpdate = true;
                        }
                        else
                        {
                            item.ItemRect.baked.X = posVector.X;
                            item.ItemRect.baked.Y = posVector.Y;
                        }
                    }

                    if (item.ItemRect.baked.Scale != item.ItemRect.curr.Scale)
                    {
                        posVector.X = posVector.Y = item.ItemRect.curr.Scale;
                        posVector.Z = 1f;
                        if (!renderCore.UpdateScale(item.ComponentID, posVector))
                        {
                            needUpdate = true;
                        }
                        else
                        {
                            item.ItemRect.baked.Scale = item.ItemRect.curr.Scale;
                        }
                    }

                    if (item.ItemRect.baked.Opacity != item.ItemRect.curr.Opacity)
                    {
                        if (!renderCore.UpdateOpacity(item.ComponentID, item.ItemRect.curr.Opacity))
                        {
                            needUpdate = true;
                        }
                        else
                        {
                            item.ItemRect.baked.Opacity = item.ItemRect.curr.Opacity;
                        }
                    }
                }

                // The group title follows the group's first loaded item and is updated each time
                // that item is processed.
                if (IsFirstItemInGroup(item))
                {
                    uint titleID = groupList[item.GroupIndex].TitleID;
                    if (titleID != 0)
                    {
                        GetGroupTitleCurrentPos(item.GroupIndex, ref posVector);
                        if (!renderCore.UpdateComponentProperty(titleID, posVector, null, 1))
                        {
                            needUpdate = true;
                        }
                    }
                }

                if (ItemDividerEnabled && item.DividerID != 0)
                {
                    // Item dividers are shown for every item except the last in its group. The
                    // opacity changes only when that visibility flips.
                    bool newDividerVisible = !IsLastItemInGroup(item);
                    if (newDividerVisible)
                    {
                        GetItemDividerCurrentPos(item, ref posVector);
                        if (item.dividerBakedPos.X != posVector.X || item.dividerBakedPos.Y != posVector.Y)
                        {
                            if (!renderCore.UpdateComponentProperty(item.DividerID, posVector, null, 1))
                            {
                                needUpdate = true;
                            }
                            else
                            {
                                item.dividerBakedPos.X = posVector.X;
                                item.dividerBakedPos.Y = posVector.Y;
                            }
                        }
                    }

                    if (newDividerVisible != item.DividerVisible)
                    {
                        FluxExLogger.InfoP("[%d1] loadedItem: %d2, %d3  loadedItem.DividerVisible: %d4 => %d4", base.ID, item.GroupIndex, item.ItemIndex, Convert.ToInt32(item.DividerVisible), Convert.ToInt32(newDividerVisible));
                        if (!renderCore.UpdateOpacity(item.DividerID, newDividerVisible ? 1 : 0))
                        {
                            needUpdate = true;
                        }
                        else
                        {
                            item.DividerVisible = newDividerVisible;
                        }
                    }
                }

                if (GroupDividerEnabled && IsLastItemInGroup(item))
                {
                    Group group = groupList[item.GroupIndex];
                    uint dividerID = group.DividerID;
                    if (dividerID != 0)
                    {
                        // The group divider is shown after every group except the last one in the
                        // list.
                        bool newDividerVisible = item.GroupIndex < (groupList.Count - 1);
                        if (newDividerVisible)
                        {
                            GetGroupDividerCurrentPos(item.GroupIndex, ref posVector);
                            if (!renderCore.UpdateComponentProperty(dividerID, posVector, null, 1))
                            {
                                needUpdate = true;
                            }
                        }

                        if (newDividerVisible != group.DividerVisible)
                        {
                            FluxExLogger.InfoP("[%d1] group: %d2  group.DividerVisible: %d3 => %d4", base.ID, item.GroupIndex, Convert.ToInt32(group.DividerVisible), Convert.ToInt32(newDividerVisible));
                            if (!renderCore.UpdateOpacity(dividerID, newDividerVisible ? 1 : 0))
                            {
                                needUpdate = true;
                            }
                            else
                            {
                                group.DividerVisible = newDividerVisible;
                            }
                        }
                    }
                }
            }
            UpdateGroupBackgroundVisualProperty();
            // Fires once per push-back, when progress reaches exactly 1 after having been in
            // between.
            if (pushing && pushBackProgress.Equals(1f))
            {
                pushing = false;
                OnPushBackMotionFinished();
            }
        }

        /// <summary>
        /// Updates position and size for bound backgrounds of groups inside the current range.
        /// </summary>
        private void UpdateGroupBackgroundVisualProperty()
        {
            if (!this.GroupBackgroundEnabled)
            {
                return;
            }
            for (int i = currentRange.StartGroupIndex; i <= currentRange.EndGroupIndex; i++)
            {
                Group group = groupList.ElementAtOrDefault(i);
                if (group == null)
                {
                    continue;
                }
                uint groupBackgroundID = group.BackgroundID;
                if (groupBackgroundID != 0)
                {
                    GetGroupBackgroundCurrentProperty(i, ref posVector, ref sizeVector);
                    renderCore.UpdateComponentProperty(groupBackgroundID, posVector, sizeVector, 1);
                }
            }
        }

        /// <summary>
        /// Snaps the item to its destination and requests a bind with its pixel size. It also
        /// requests the group title for a first item with a title height, and the group divider for
        /// a last item whose group has none. Then it marks the item loaded.
        /// </summary>
        private void LoadItem(Item item)
        {
            item.ItemRect.sour.X = item.ItemRect.curr.X = item.ItemRect.dest.X;
            item.ItemRect.sour.Y = item.ItemRect.curr.Y = item.ItemRect.dest.Y;
            MainEvent e = new MainEvent(this.renderUID, MainEvent.EType.BIND_COMPONENT, item.UID, item.GroupIndex, item.ItemIndex, false)
            {
                width = (int)item.ItemRect.sour.Width,
                height = (int)item.ItemRect.sour.Height,
                divider = ItemDividerEnabled
            };
            if (ItemDividerEnabled)
            {
                GetItemDividerSize(item, ref sizeVector);
                e.dividerWidth = (int)sizeVector.Width;
                e.dividerHeight = (int)sizeVector.Height;
            }
            if (item.GroupIndex == this.requestBindGroupIndex && item.ItemIndex == this.requestBindItemIndex)
            {
                e.isLastBindRequest = true;
            }
            SendMainEvent(e);
            if (IsFirstItemInGroup(item))
            {
                // A title height of 0, or a group index out of range, sends no title bind.
                int titleWidth = groupList.ElementAtOrDefault(item.GroupIndex)?.TitleHeight ?? 0;
                if (titleWidth > 0)
                {
                    e = new MainEvent(this.renderUID, MainEvent.EType.BIND_GROUPNAME, item.GroupIndex, item.ItemIndex, GetGroupTitleWidth(item.GroupIndex), titleWidth);
                    SendMainEvent(e);
                }
            }

            if (GroupDividerEnabled && IsLastItemInGroup(item) && groupList[item.GroupIndex].DividerID == 0)
            {
                GetGroupDividerSize(item.GroupIndex, ref sizeVector);
                e = new MainEvent(this.renderUID, MainEvent.EType.BIND_GROUPDIVIDER, item.GroupIndex, item.ItemIndex, (int)sizeVector.Width, (int)sizeVector.Height);
                SendMainEvent(e);
            }
            // The item counts as loaded as soon as the request is sent, before the component ID
            // arrives.
            curLoadedItems.Add(item);
        }

        /// <summary>
        /// Sends an unbind, clears the item's IDs and resets its rect to the destination. It may
        /// also unbind the group title and divider. The focused item in edit mode and items with an
        /// invalid group index are left untouched.
        /// </summary>
        protected void UnloadItem(Item item)
        {
            if (item.GroupIndex == FocusedGroupIndex && item.ItemIndex == FocusedItemIndex && IsEditMode == true)
            {
                return;
            }
            if (item.GroupIndex < 0 || item.GroupIndex >= groupList.Count)
            {
                return;
            }
            MainEvent e = new MainEvent(this.renderUID, MainEvent.EType.UNBIND_COMPONENT, item.UID, false);
            SendMainEvent(e);
            item.ComponentID = 0;
            item.DividerID = 0;
            item.SubItemID = 0;
            item.DividerVisible = false;
            // SRect is a struct, so these assignments copy the destination values into current and
            // start.
            item.ItemRect.curr = item.ItemRect.sour = item.ItemRect.dest;
            item.TempFixedScreenPosition = false;
            Group group = groupList[item.GroupIndex];
            // The title is unbound when (group, 0) lies outside the current range in Compare
            // order. Example: range start (2,3) and an item of group 2 give (2,0) < (2,3), so the
            // title is unbound.
            if (group.TitleID != 0 &&
                (Compare(item.GroupIndex, 0, currentRange.StartGroupIndex, currentRange.StartColumnIndex) < 0 ||
                Compare(item.GroupIndex, 0, currentRange.EndGroupIndex, currentRange.EndColumnIndex) > 0))
            {
                e = new MainEvent(this.renderUID, MainEvent.EType.UNBIND_GROUPNAME, item.GroupIndex, item.ItemIndex);
                SendMainEvent(e);
                group.TitleID = 0;
            }

            // The divider is unbound when (group, last column index) lies outside the current
            // range in Compare order.
            if (group.DividerID != 0 &&
                (Compare(item.GroupIndex, group.Columns.Count - 1, currentRange.StartGroupIndex, currentRange.StartColumnIndex) < 0 ||
                Compare(item.GroupIndex, group.Columns.Count - 1, currentRange.EndGroupIndex, currentRange.EndColumnIndex) > 0))
            {
                e = new MainEvent(this.renderUID, MainEvent.EType.UNBIND_GROUPDIVIDER, item.GroupIndex, item.ItemIndex);
                SendMainEvent(e);
                group.DividerID = 0;
                group.DividerVisible = false;
            }
            curLoadedItems.Remove(item);
        }

        /// <summary>
        /// Scales the item back to its original size, animated if it is not there already. It
        /// unmorphs the item unless KeepMorphing is set.
        /// </summary>
        private void ItemFocusLost(int groupIndex, int itemIndex)
        {
            Item item = GetItem(groupIndex, itemIndex);
            if (item != null)
            {
                if (!item.ItemRect.curr.Scale.Equals(Constant.SCALE_ORIGINAL))
                {
                    item.ScaleMotion.SetDuration((uint)FocusOutDuration, CurveType.FocusOut);
                    item.ItemRect.sour.Scale = item.ItemRect.curr.Scale;
                    item.ItemRect.dest.Scale = Constant.SCALE_ORIGINAL;
                }
                else
                {
                    item.ScaleMotion.SetDone();
                    item.ItemRect.sour.Scale = item.ItemRect.dest.Scale = Constant.SCALE_ORIGINAL;
                }
                FluxExLogger.InfoP("[%d1] prevFocusItem:[%d2],[%d3] , OnGoingMorphing: [%d4] KeepMorphing: [%d5]", base.ID, item.GroupIndex, item.ItemIndex, Convert.ToInt32(item.OnGoingMorphing), Convert.ToInt32(KeepMorphing));
                if (item.OnGoingMorphing && !KeepMorphing)
                {
                    UnMorph(item, item.MorphType);
                }
            }
        }

        /// <summary>
        /// Only while the layout is focused, scales the item to FocusScaleFactor, animated if
        /// needed. A morphing item forces a push recompute, and the focused column is reported when
        /// a scroll bar or pagination is in use.
        /// </summary>
        private void ItemFocusGained(int groupIndex, int itemIndex)
        {
            Item item = GetItem(groupIndex, itemIndex);
            if (item != null && isFocused)
            {
                if (!item.ItemRect.curr.Scale.Equals(this.FocusScaleFactor))
                {
                    item.ScaleMotion.SetDuration((uint)FocusInDuration, CurveType.FocusIn);
                    item.ItemRect.sour.Scale = item.ItemRect.curr.Scale;
                    item.ItemRect.dest.Scale = this.FocusScaleFactor;
                }
                else
                {
                    item.ScaleMotion.SetDone();
                    item.ItemRect.sour.Scale = item.ItemRect.dest.Scale = this.FocusScaleFactor;
                }
                needUpdatePushDestination |= item.OnGoingMorphing;
                FluxExLogger.InfoP("[%d1] item index: (%d2, %d3) UseScrollBar: %s1", base.ID, groupIndex, itemIndex, Convert.ToInt32(UseScrollBar));
                if (UseScrollBar || PaginationEnabled)
                {
                    MainEvent e = new MainEvent(this.renderUID, MainEvent.EType.FOCUSED_COLUMN_CHANGED);
                    e.totalColumnCount = GetTotalColumnCount();
                    e.focusedColumnIndex = GetColumnLinearIndex(groupIndex, itemIndex);
                    SendMainEvent(e);
                }
            }
        }

        /// <summary>
        /// Only explicit disposal disconnects from the window and disposes renderCore. Repeated
        /// calls return early.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                DisconnectRenderer(window);

                if (renderCore != null)
                {
                    renderCore.Dispose();
                    renderCore = null;
                }

                window = null;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// A real index change while focused moves the scale effect from old to new. Otherwise a
        /// move in only grows the focused item, and a move out only shrinks it.
        /// </summary>
        protected virtual void ChangeFocus(int prevFocusGroupIndex, int prevFocusItemIndex, int currFocusGroupIndex, int currFocusItemIndex)
        {
            FluxExLogger.InfoP("[%d1] focus index: (%d2, %d3) => {%d4, %d5}, isFocused: %f1, focusMovedIn: %f2, focusMovedOut: %f3", base.ID, prevFocusGroupIndex, prevFocusItemIndex, currFocusGroupIndex, currFocusItemIndex, f1: Convert.ToInt32(isFocused), f2: Convert.ToInt32(focusMovedIn), f3: Convert.ToInt32(focusMovedOut));
            if ((currFocusItemIndex != prevFocusItemIndex || currFocusGroupIndex != prevFocusGroupIndex) && isFocused)
            {
                ItemFocusLost(prevFocusGroupIndex, prevFocusItemIndex);
                ItemFocusGained(currFocusGroupIndex, currFocusItemIndex);

            }
            else if (focusMovedIn == true)
            {
                ItemFocusGained(currFocusGroupIndex, currFocusItemIndex);
            }
            else if (focusMovedOut == true)
            {
                ItemFocusLost(prevFocusGroupIndex, prevFocusItemIndex);
            }

        }

        /// <summary>
        /// Animates the scroll from the current position to the new target over PushBackDuration.
        /// Subclasses may override the duration or curve.
        /// </summary>
        protected virtual void UpdateRenderCoreDestination(float currentPos, float destPos)
        {
            renderCore.UpdateDestination(currentPos, destPos, PushBackDuration);
        }

        /// <summary>
        /// Checks every item of every group, not only loaded ones, and reports the UIDs whose
        /// visibility flipped in one VISIBILITY_CHANGED event.
        /// </summary>
        private void CheckVisibility(float currentPos)
        {
            // Runs only with UseVisibilityChange on and when something may have moved: a new
            // position, a dirty model, pending push targets, or an unfinished push-back.
            bool checkIfAnyVisibilityChanged = UseVisibilityChange && (!(currentPos == previousPos && !isDirty && !needUpdatePushDestination) || !pushBackMotionRatio.FlagDone());
            if (!checkIfAnyVisibilityChanged)
            {
                return;
            }

            foreach (Group group in groupList)
            {
                foreach (Item item in group.Items)
                {
                    bool newVisibility = IsItemVisible(item);
                    if (item.Visibility == newVisibility)
                    {
                        continue;
                    }
                    if (!item.Visibility && newVisibility)
                    {
                        item.Visibility = true;
                        incomingTargets.Add(item.UID);
                    }
                    else if (item.Visibility && !newVisibility)
                    {
                        item.Visibility = false;
                        outgoingTargets.Add(item.UID);
                    }
                }
            }
            if (incomingTargets.Count > 0 || outgoingTargets.Count > 0)
            {
                MainEvent e = new MainEvent(this.renderUID, MainEvent.EType.VISIBILITY_CHANGED);
                e.visibilityChangeItems.incomingUID = incomingTargets.ToArray();
                e.visibilityChangeItems.outgoingUID = outgoingTargets.ToArray();
                SendMainEvent(e);
                incomingTargets.Clear();
                outgoingTargets.Clear();
            }
        }

        /// <summary>
        /// With motion, items start from their current positions and animate over PushBackDuration,
        /// with the one-shot delay when a removal requested it. Without motion, items snap and the
        /// duration is 0.
        /// </summary>
        private void ConfigPushBackMotion(bool motionEnabled)
        {
            if (motionEnabled == true)
            {
                UpdateItemsSourToCurr();
                if (needUpdatePushDelay == true)
                {
                    pushBackMotionRatio.SetDelayedDuration(PushBackDuration, PushBackDelay);
                    needUpdatePushDelay = false;
                }
                else
                {
                    pushBackMotionRatio.SetDuration(PushBackDuration);
                }
            }
            else
            {
                UpdateItemsSourToDest();
                pushBackMotionRatio.SetDuration(0);
            }
        }

        /// <summary>
        /// Sends the item's layout size, and the divider size when dividers are on. A first item
        /// with a bound title also resizes the group title.
        /// </summary>
        private void SendUpdateSizeEvent(Item item)
        {
            MainEvent e = new MainEvent(this.renderUID, MainEvent.EType.UPDATE_ITEM_SIZE, item.UID)
            {
                width = (int)item.ItemRect.Width,
                height = (int)item.ItemRect.Height
            };
            if (ItemDividerEnabled)
            {
                GetItemDividerSize(item, ref sizeVector);
                e.dividerWidth = (int)sizeVector.Width;
                e.dividerHeight = (int)sizeVector.Height;
            }
            SendMainEvent(e);
            if (IsFirstItemInGroup(item))
            {
                Group group = groupList.ElementAtOrDefault(item.GroupIndex);
                if (group != null && group.TitleID != 0)
                {
                    e = new MainEvent(this.renderUID,
                        MainEvent.EType.UPDATE_GROUPNAME_SIZE, item.GroupIndex, -1,
                        GetGroupTitleWidth(item.GroupIndex), group.TitleHeight);
                    SendMainEvent(e);
                }
            }
        }

        /// <summary>
        /// Applies to the page holding the focus. Example: SpanCount 2 and ColCount 3 give pages of
        /// 6, so focus 14 covers items 12 to 17, capped at the group's last item. Each item is
        /// shifted by FadeInOffset and fades in after a delay of 100 over 300.
        /// </summary>
        private void SetReturnMotion(bool toNext)
        {
            int showItemCount = SpanCount * ColCount;
            int startItemIndex = showItemCount * (FocusedItemIndex / showItemCount);
            Group group = groupList[FocusedGroupIndex];
            int lastItemIndex = (startItemIndex + showItemCount - 1) > (group.Items.Count - 1) ? group.Items.Count - 1 : (startItemIndex + showItemCount - 1);
            int fadeInOffset = toNext ? FadeInOffset : (-FadeInOffset);
            for (int index = startItemIndex; index <= lastItemIndex; ++index)
            {
                Item item = group.Items[index];
                if (item == null)
                {
                    return;
                }
                item.ItemRect.sour.X = item.ItemRect.dest.X + fadeInOffset;
                item.ItemRect.curr.X = item.ItemRect.sour.X;
                item.OpacityMotion.SetDelayedDuration(300, 100, CurveType.Line);
                item.ItemRect.sour.Opacity = item.ItemRect.curr.Opacity = Constant.OPACITY_HIDE;
                item.ItemRect.dest.Opacity = Constant.OPACITY_ORIGINAL;
            }
        }

        /// <summary>
        /// Delegate target for renderCore's FinishDelegator, forwarding to the overridable
        /// LandingFinished.
        /// </summary>
        private void OnLandingFinished()
        {
            LandingFinished();
        }

        /// <summary>
        /// Applies the collapse flags from parallel arrays of item indices and values for one
        /// group. Missing items are logged. It then relays out every group and refreshes push,
        /// scroll and range.
        /// </summary>
        private void ProcessCollapseEvent(RenderEvent req)
        {
            FluxLogger.InfoP("[RENDER] num of collapsed item : %d1", (long)req.collapse.itemIndex.Length);
            for (int i = 0; i < req.collapse.itemIndex.Length; ++i)
            {
                int itemIndex = req.collapse.itemIndex[i];
                Item item = this.GetItem(req.collapse.groupIndex, itemIndex);
                if (item != null)
                {
                    item.IsCollapsed = req.collapse.isCollapsed[i];
                    FluxLogger.InfoP("[RENDER] Item(%d1-%d2).isCollapsed has been changed to (%d3)",
                        (long)req.collapse.groupIndex, (long)itemIndex, (long)Convert.ToInt32(item.IsCollapsed));
                }
                else FluxLogger.ErrorP("[RENDER] cannot find matched item");
            }

            RearrangeGroups(initItemRect: false);
            needUpdatePushDestination = CheckIfUpdatePushDestinationNeeded();
            needUpdateScrollDestination = true;
            isDirty = true;
            needUpdate = true;
        }

        /// <summary>
        /// X, Y, Width and Height hold the layout rect. sour, dest and curr are the start, target
        /// and interpolated values of a motion. baked is the last value renderCore accepted.
        /// </summary>
        internal class ItemRect
        {
            public const float OriginalScaleValue = 1f;
            public struct SRect
            {
                public float X;
                public float Y;
                public float Width;
                public float Height;
                public float Scale;
                public float Opacity;
            }

            public SRect curr;
            public SRect dest;
            public SRect sour;
            public SRect baked;
            /// <summary>
            /// Layout values that Left, Right, Top and Bottom read. Width and Height are also the
            /// sizes an unmorph restores.
            /// </summary>
            public float X { get; set; } = 0f;
            public float Y { get; set; } = 0f;
            public float Width { get; set; } = 0f;
            public float Height { get; set; } = 0f;
            internal ItemRect()
            {
                this.dest.Scale = this.sour.Scale = this.curr.Scale = 1.0f;
                this.curr.X = this.curr.Y = this.curr.Width = this.curr.Height = 0.0f;
                this.sour.X = this.sour.Y = this.sour.Width = this.sour.Height = 0.0f;
                this.dest.X = this.dest.Y = this.dest.Width = this.dest.Height = 0.0f;
                this.dest.Opacity = this.sour.Opacity = this.curr.Opacity = Constant.OPACITY_ORIGINAL;
            }

            /// <summary>
            /// Sets the layout rect and copies it into start, target and current, so the item holds
            /// still at the new place. Scale and opacity are unchanged.
            /// </summary>
            public void Set(float x, float y, float w, float h)
            {
                X = x;
                Y = y;
                Width = w;
                Height = h;
                this.dest.X = this.sour.X = this.curr.X = x;
                this.dest.Y = this.sour.Y = this.curr.Y = y;
                this.dest.Width = this.sour.Width = this.curr.Width = w;
                this.dest.Height = this.sour.Height = this.curr.Height = h;
            }

            /// <summary>
            /// Same as Set, but only for the non-null arguments. Other coordinates keep their
            /// values.
            /// </summary>
            public void SetChanges(float? x = null, float? y = null, float? width = null, float? height = null)
            {
                if (x != null)
                {
                    X = ((float)x);
                    this.dest.X = this.sour.X = this.curr.X = X;
                }

                if (y != null)
                {
                    Y = (float)y;
                    this.dest.Y = this.sour.Y = this.curr.Y = Y;
                }

                if (width != null)
                {
                    Width = (float)width;
                    this.dest.Width = this.sour.Width = this.curr.Width = Width;
                }

                if (height != null)
                {
                    Height = (float)height;
                    this.dest.Height = this.sour.Height = this.curr.Height = Height;
                }
            }

            /// <summary>
            /// Edges of the layout rect truncated to int. Example: X 10.7 and Width 20 give Left 10
            /// and Right 30.
            /// </summary>
            public int Left()
            {
                return (int)X;
            }
            public int Right()
            {
                return (int)(X + Width);
            }
            public int Top()
            {
                return (int)Y;
            }
            public int Bottom()
            {
                return (int)(Y + Height);
            }

            public override string ToString()
            {
                return $"ORI[{X},{Y},{Width},{Height}] CURR[{curr.X},{curr.Y},{curr.Width},{curr.Height}] SOUR[{sour.X},{sour.Y},{sour.Width},{sour.Height}] DEST[{dest.X},{dest.Y},{dest.Width},{dest.Height}] ";
            }

            /// <summary>
            /// Sets every baked field to -999999, so the next comparison with any real value
            /// differs and all properties are resent.
            /// </summary>
            public void InitBakedValues()
            {
                this.baked.X = this.baked.Y = this.baked.Scale = this.baked.Width = this.baked.Height =
                    this.baked.Opacity = -999999f;
            }
        }

        /// <summary>
        /// One item slot. UID identifies the data item across moves. GroupIndex and ItemIndex give
        /// its place in the model. ComponentID and the other IDs are nonzero only while bound.
        /// </summary>
        internal class Item
        {
            public int UID { get; set; }
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
            public uint ComponentID { get; set; }
            public uint DividerID { get; set; }
            public uint SubItemID { get; set; }
            public bool DividerVisible { get; set; } = true;
            /// <summary>
            /// When false, UpdateItemsPos keeps the item bound after it leaves the range, and it
            /// receives size updates instead of an unbind.
            /// </summary>
            public bool IsUnbindable = true;
            public int UnitWidth { get; set; }
            public int UnitHeight { get; set; }
            public int ColumnIndex { get; set; }
            public int PageIndex { get; set; }
            public ItemRect ItemRect = new ItemRect();

            public SRatio ScaleMotion;
            public SRatio OpacityMotion;

            public FocusPolicy FocusPolicy = FocusPolicy.None;
            public int FocusUnitOffset = 0;
            public string MorphType;
            public bool OnGoingMorphing = false;
            /// <summary>
            /// Set by SetItemsPositionPolicy to keep the item's screen place during a morph scroll.
            /// UnloadItem clears it.
            /// </summary>
            public bool TempFixedScreenPosition = false;
            public bool IsDragging = false;
            public RenderEvent.VisibilityChangeOption visibilityChangeOption;
            public bool Visibility = false;
            public bool IsCollapsed = false;
            public Vector2 dividerBakedPos = new Vector2();

            /// <summary>
            /// Writes the centre of the destination rect into vector with Z set to 0. It raises
            /// bChanged only on a difference and never clears it.
            /// </summary>
            public void DestCenter(ref Vector3 vector, ref bool bChanged)
            {
                float newX = this.ItemRect.dest.X + (this.ItemRect.dest.Width / 2f);
                float newY = this.ItemRect.dest.Y + (this.ItemRect.dest.Height / 2f);
                if ((vector.X != newX) || (vector.Y != newY))
                {
                    bChanged = true;
                }
                vector.X = newX;
                vector.Y = newY;
                vector.Z = 0f;
            }
        }

        /// <summary>
        /// A column of consecutive items along the scroll axis. -1 indices mean no items yet, and
        /// Position and Size are in pixels.
        /// </summary>
        internal class Column
        {
            public int StartItemIndex;
            public int EndItemIndex;
            public int Position;
            public int Size;
            public Column()
            {
                StartItemIndex = -1;
                EndItemIndex = -1;
                Position = 0;
                Size = 0;
            }
        }

        /// <summary>
        /// Holds a group's items and columns with its pixel Offset and Size. TabIndex -1 marks a
        /// group shared by all tabs.
        /// </summary>
        internal class Group
        {
            public uint TitleID;
            public uint DividerID;
            public uint BackgroundID;
            /// <summary>
            /// Resets only the scalar layout fields. The item and column lists keep their contents.
            /// </summary>
            public void Reset()
            {
                Offset = 0;
                Size = 0;
                TabIndex = -1;
                Pos = 0;
            }
            public int TitleUnitWidth { get; set; }
            public int TitleUnitHeight { get; set; }
            /// <summary>
            /// Pixel sizes converted from the unit sizes, using the group's own IsScalable setting.
            /// </summary>
            public int TitleWidth => UnitToPixel(this.TitleUnitWidth);
            public int TitleHeight => UnitToPixel(this.TitleUnitHeight);
            private int UnitToPixel(int unit)
            {
                return DisplayMetrics.Instance.UnitToPixel(unit, IsScalable);
            }
            public bool DividerVisible = true;
            public int TabIndex = -1;
            public int Pos = 0;
            public int Offset = 0;
            public int Size = 0;
            public bool IsScalable = false;
            public List<Item> Items = new List<Item>();
            public List<Column> Columns = new List<Column>();
        };

        /// <summary>
        /// Start and end group and column indices of a span, inclusive on both ends.
        /// </summary>
        protected class Range
        {
            public int StartGroupIndex;
            public int StartColumnIndex;
            public int EndGroupIndex;
            public int EndColumnIndex;

            public void Set(int startGroupIndex, int startColumnIndex, int endGroupIndex, int endColumnIndex)
            {
                StartGroupIndex = startGroupIndex;
                StartColumnIndex = startColumnIndex;
                EndGroupIndex = endGroupIndex;
                EndColumnIndex = endColumnIndex;
            }
        }

        /// <summary>
        /// Tracks one dragged item. Its current position is the start position plus the dragged
        /// distance, plus how far the layout scrolled since the drag began.
        /// </summary>
        internal class DragContext
        {
            private readonly ScrollableLayout contextOwner = null;
            public ulong LastPositionCheckTime { get; set; } = 0;

            public DragContext(ScrollableLayout ctxOwner)
            {
                contextOwner = ctxOwner;
            }

            internal float itemStartX;
            internal float itemStartY;

            /// <summary>
            /// Example: start 100, dragged 50, scroll 300 at start and now 200 give 100 + 50 + 100
            /// = 250.
            /// </summary>
            internal float CurrentItemStartX
            {
                get
                {
                    return (this.itemStartX + this.DraggedDistanceX + (this.ScrollStartPosition - contextOwner.renderCore.scrollPosition.curr));
                }
            }

            /// <summary>
            /// The scroll correction applies on Y only for LinearScrollableLayoutV. Other layouts
            /// use the start position plus the dragged distance.
            /// </summary>
            internal float CurrentItemStartY
            {
                get
                {
                    if (contextOwner is LinearScrollableLayoutV)
                    {
                        return (this.itemStartY + this.DraggedDistanceY + (this.ScrollStartPosition - contextOwner.renderCore.scrollPosition.curr));
                    }
                    else
                        return (this.itemStartY + this.DraggedDistanceY);
                }
            }

            internal float CurrentItemEndX
            {
                get
                {
                    return (this.CurrentItemStartX + this.Item.ItemRect.Width);
                }
            }

            internal float CurrentItemEndY
            {
                get
                {
                    return (this.CurrentItemStartY + this.Item.ItemRect.Height);
                }
            }

            public Item Item { get; private set; }

            public float ScrollStartPosition { get; private set; }
            public float DraggedDistanceX { get; set; }
            public float DraggedDistanceY { get; set; }
            public bool IsDragHold { get; set; }
            public float DragStartPositionX { get; set; }
            public float DragStartPositionY { get; set; }

            /// <summary>
            /// Clears first, so a null item throws with the context already empty. The start
            /// position and scroll are taken from current values.
            /// </summary>
            public void Set(Item item)
            {
                Clear();
                if (item == null)
                    throw new global::System.Exception("item cannot be null");

                this.Item = item;
                this.itemStartX = item.ItemRect.curr.X;
                this.itemStartY = item.ItemRect.curr.Y;
                this.ScrollStartPosition = contextOwner.renderCore.scrollPosition.curr;
            }

            internal void Clear()
            {
                this.Item = null;
                this.ScrollStartPosition = 0f;
                this.LastPositionCheckTime = 0;
                this.DraggedDistanceX = 0f;
                this.DraggedDistanceY = 0f;
                this.IsDragHold = false;
            }
        }

        /// <summary>
        /// Before and After share the values of START and END, so either name compares equal.
        /// </summary>
        public enum SideType
        {
            NONE,
            START,
            END,
            // Names the editable grid uses.
            Before = START,
            After = END,
        }

        /// <summary>
        /// needCheckLastBindRequest is set by reset and bind events and used once by
        /// RenderCallback. The two indices name the item whose bind carries isLastBindRequest, and
        /// they are reset to -1 after each range pass.
        /// </summary>
        internal bool needCheckLastBindRequest = false;
        internal int requestBindGroupIndex = -1;
        internal int requestBindItemIndex = -1;
    }
}
