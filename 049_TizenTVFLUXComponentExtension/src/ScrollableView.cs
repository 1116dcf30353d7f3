/*
 * Holds the state of a horizontally scrolling item list and the main-thread logic that turns
 * scroll, page and focus requests into work for a per-frame render core. Gap and padding values
 * given in units are converted to pixels in property setters, and each setter marks the view as
 * needing an update. Scroll and page methods clamp a target offset against the container edges and
 * the last item. They then either drive the render core directly or post a MainEvent through
 * SendEvent, while focus moves go through EventManager and are dropped if the render UID has
 * changed. The Sync methods read shared render state only after taking render-callback ownership
 * with a timeout of 50, and always release it in a finally block. ConnectRenderer registers the
 * render core for frame updates and wires its delegates; DisconnectRenderer undoes this, and
 * explicit Dispose calls it before releasing the core.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
#pragma warning disable CS1591 // Suppress warnings for Missing XML comment

namespace Tizen.TV.FLUX.Component.Extension
{
    internal partial class ScrollableView : ComponentBase
    {
        ///<summary>
        ///Get current focus index.
        ///</summary>
        internal int CurrentFocusIndex { get; set; } = 0;
        ///<summary>
        ///Get first visible group index.
        ///</summary>
        internal int FirstVisibleGroupIndex { get; set; } = -1;
        ///<summary>
        ///Get first visible item index.
        ///</summary>
        public int FirstVisibleItemIndex = -1;
        public int FirstCompletelyVisibleIndex = -1;
        ///<summary>
        ///Get last visible item index.
        ///</summary>
        public int LastVisibleItemIndex = -1;
        public int LastCompletelyVisibleIndex = -1;
        ///<summary>
        ///Get total button count.
        ///</summary>
        internal int TotalItemCount { get; set; } = 0;
        private int preFocusIndex = 0;
        private bool needUpdate = false;
        private bool needGroupItemUpdate = false;
        /// <summary>
        /// Nullable so that a focus flag that was never set (null) can be told apart from one
        /// explicitly set to false.
        /// </summary>
        private global::System.Nullable<bool> flagFocus = null;
        ///<summary>
        ///Get previous focus index.
        ///</summary>
        internal int PreviousFocusIndex
        {
            get => preFocusIndex;
            set => preFocusIndex = value;
        }
        ///<summary>
        ///Set/Get the need to update.
        ///</summary>
        internal bool NeedUpdate
        {
            get => needUpdate;
            set => needUpdate = value;
        }
        ///<summary>
        ///Get the focus changed state.
        ///</summary>
        internal bool FocusChanged
        {
            get => focusChanged;
            set => focusChanged = value;
        }
        ///<summary>
        ///Set/Get really fixed focus mode.
        ///</summary>
        internal bool FixedFocus
        {
            get => fixedFocus;
            set
            {
                // Turning fixed focus on or off switches the long-press curve with it, so the two
                // always hold the same value after this setter runs.
                fixedFocus = value;
                UseLongPressCurve = value;
            }
        }
        ///<summary>
        ///Focus changed scale animation factor.
        ///</summary>
        internal float FocusedScale { get; set; } = 1.4f;
        ///<summary>
        ///Value of scale factor performed when contracting.
        ///</summary>
        internal float ListContractScale { get; set; } = 0.7f;
        ///<summary>
        ///Value of group title normal scale factor.
        ///</summary>
        internal float GroupTitleNormalScaleValue { get; set; } = 1f;
        ///<summary>
        ///Value of selected item scale factor in edit mode.
        ///</summary>
        internal float EditModeSelectedScale { get; set; } = 1f;
        ///<summary>
        ///Set/Get autoloop flag.
        ///</summary>
        internal bool AutoLoop { get; set; } = false;
        ///<summary>
        ///The flag indicates whether the app context is pause or not.
        ///</summary>
        internal bool IsAppPaused { get; set; } = false;
        internal bool IsResetRequired { get; set; } = false;
        ///<summary>
        ///Set/Get flag for pushback effect.
        ///</summary>
        internal bool PushbackEnabled { get; set; } = false;
        ///<summary>
        ///Set/Get flag for the mouse arrow visible.
        ///</summary>
        internal bool MouseArrowEnabled { get; set; } = true;
        ///<summary>
        ///This will check last bind request queue when the list is closed.
        ///</summary>
        private bool needCheckLastBindRequest = false;
        ///<summary>
        ///This motion will show when the first time there scrolled list.
        ///</summary>
        private bool SkipScrollMotion = false;
        ///<summary>
        ///Set/Get internal variable for find current first item index.
        ///</summary>
        internal bool GestureScrollMode = false;
        ///<summary>
        ///list padding for unit type.
        ///</summary>
        internal Padding ListPadding { get; set; } = new Padding();
        ///<summary>
        ///Set the window pointer.
        ///</summary>
        internal Tizen.NUI.Window window = null;
        ///<summary>
        ///Set the window ID.
        ///</summary>
        internal int windowID;
        ///<summary>
        ///Set if long press curve is enabled
        ///</summary>
        internal bool UseLongPressCurve { get; private set; } = false;
        internal uint ScrollDuration { get; set; } = 1000u;
        internal bool flagLongPressCurveEnabled = false;
        internal uint FollowComponentID { get; set; } = 0;
        internal global::System.Nullable<bool> FlagFocus
        {
            get => flagFocus;
            set => flagFocus = value;
        }
        /// <summary>
        /// Forwards to the render core's PauseRender. While renderCore is null, for example after
        /// explicit disposal, reads return false and writes are silently ignored.
        /// </summary>
        internal bool Pause
        {
            get
            {
                if (renderCore == null)
                {
                    return false;
                }
                return renderCore.PauseRender;
            }
            set
            {
                if (renderCore != null)
                {
                    renderCore.PauseRender = value;
                }
            }
        }
        internal Tizen.NUI.Extents ListPaddingUnitOriginal
        {
            get => listPaddingUnitOriginal;
            set
            {
                // Each edge is converted separately through UnitToPixel. Start maps to Left and
                // End to Right, and the unsigned extents are cast to int first.
                listPaddingUnitOriginal = value;
                ListPadding.Left = UnitToPixel((int)listPaddingUnitOriginal.Start);
                ListPadding.Right = UnitToPixel((int)listPaddingUnitOriginal.End);
                ListPadding.Top = UnitToPixel((int)listPaddingUnitOriginal.Top);
                ListPadding.Bottom = UnitToPixel((int)listPaddingUnitOriginal.Bottom);
                needUpdate = true;
            }
        }
        internal int ColumnGapUnitOriginal
        {
            get => columnGapUnitOriginal;
            set
            {
                // Only the pixel value is used by the layout and distance code below, so both
                // fields must be updated together.
                columnGapUnitOriginal = value;
                columnGapPixel = UnitToPixel(value);
                needUpdate = true;
            }
        }
        internal int GroupGapUnitOriginal
        {
            get => groupGapUnitOriginal;
            set
            {
                // groupGapPixel is added by GetDistanceToPrevItem whenever two neighbouring items
                // belong to different groups.
                groupGapUnitOriginal = value;
                groupGapPixel = UnitToPixel(value);
                needUpdate = true;
            }
        }
        internal int TitleGapUnitOriginal
        {
            get => titleGapUnitOriginal;
            set
            {
                titleGapUnitOriginal = value;
                titleGapPixel = UnitToPixel(value);
                needUpdate = true;
                // The title gap also affects the list title, so the title is flagged separately
                // when it exists.
                if (RENDER.ListTitle != null)
                {
                    RENDER.ListTitle.needUpdate = true;
                }
            }
        }
        internal int ListTitleGapUnitOriginal
        {
            get => listTitleGapUnitOriginal;
            set
            {
                listTitleGapUnitOriginal = value;
                listTitleGapPixel = UnitToPixel(value);
                needUpdate = true;
                // The list title keeps its own update flag, so it is flagged here as well as the
                // view.
                if (RENDER.ListTitle != null)
                {
                    RENDER.ListTitle.needUpdate = true;
                }
            }
        }
        internal int ContainerPixelWidth
        {
            // containerLeft is fixed at 0, so in practice the width equals containerRight.
            get => containerRight - containerLeft;
            set
            {
                FluxExLogger.DebugP("[%s1] containerLeft [%d1] containerRight [%d2] new width [%d3]", containerLeft, containerRight, value, 9999999L, 9999999L, Name);
                // Only the right edge moves. For example, with left 0 and right 1920, setting 1280
                // makes right 1280. Direction is reapplied and dirty flags are set only when the
                // edge actually changes, so setting the same width twice does no work.
                int prevRight = containerRight;
                containerRight = containerLeft + value;
                if (prevRight != containerRight)
                {
                    ApplyDirection(false);
                    isDirty = true;
                    needUpdate = true;
                }
            }
        }
        /// <summary>
        /// Returns 0 when pageRect is null instead of throwing.
        /// </summary>
        internal float TotalPageWidth => pageRect == null ? 0f : pageRect.Width;
    }

    /// <summary>
    /// Item list view.
    /// </summary>
    internal partial class ScrollableView : ComponentBase
    {
        private static ulong inc;
        private const int BufferSize = 700;
        private int columnGapPixel;
        internal int groupGapPixel;
        private int titleGapPixel;
        private int dividerWidthPixel;
        private int listTitleGapPixel;
        private const int FocusDuration = 500;
        private const int GroupTitleFadeInOpacityDuration = 166;
        private const int LongPressScrollDuration = 220;
        private const float normalOpacity = 1f;
        private const int GroupTitleScaleMotionDuration = 300;
        private const int GroupTitleOpacityMotionDuration = 200;
        private const int GroupTitleMotionDelay = 166;

        private bool prevCurScrollDirty = false;
        private readonly Tizen.NUI.Vector3 vCalculatePos = new Tizen.NUI.Vector3();
        private float PushbackDelta = 0f;
        private ScrollableItem CurrentFocusedItem = null;
        private SRatio shiftMotionRatio;
        /// <summary>
        /// Initializes a new instance of the <see cref="ScrollableView"/> class.
        /// </summary>
        public ScrollableView(UIDirection direction)
        {
            uiDirection = direction;
            Initialize();
        }
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            // A second Dispose call returns here, so the render core is never disposed twice.
            if (Disposed)
            {
                return;
            }

            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                // The frame callback is removed first because DisconnectRenderer needs both window
                // and renderCore to be non-null; nulling them earlier would leave the callback
                // registered.
                DisconnectRenderer();
                renderCore.Dispose();
                renderCore = null;
                window = null;
            }

            // On implicit disposal the render core and window are left untouched and only the base
            // cleanup runs.
            base.Dispose(type);
        }

        internal void ResetRenderCore() {

            // Does nothing until a render core exists. Otherwise it reapplies the UI direction and
            // clears the long-press curve flag.
            if (renderCore == null) return;
            ApplyDirection(false);
            flagLongPressCurveEnabled = false;
        }


        /// <summary>
        /// Connect event of FrameRendering.
        /// </summary>
        internal void ConnectRenderer()
        {
            // The flag keeps the callback from being added twice. If window is null the call does
            // nothing, so the window must be assigned before connecting.
            if (!frameUpdateCallbackAdded && window != null)
            {
                FluxExLogger.DebugP("ConnectRenderer");
                window.AddFrameUpdateCallback(renderCore, GetParent() as Tizen.NUI.BaseComponents.View);
                // These delegates are what the render core calls back into each frame: scrolling,
                // landing completion, render events and scale.
                renderCore.ProcessScroll = this.RenderCallback;
                renderCore.FinishDelegator = this.LandingFinished;
                renderCore.ProcessRenderer = this.ProcessRenderEvent;
                renderCore.ProcessScale = ApplyScaleToScrollPosition;
                frameUpdateCallbackAdded = true;
            }
        }

        /// <summary>
        /// Disconnect event of FrameRendering.
        /// </summary>
        internal void DisconnectRenderer()
        {
            // Mirrors ConnectRenderer. Resetting frameUpdateCallbackAdded allows a later
            // ConnectRenderer call to register again.
            if (frameUpdateCallbackAdded && window != null)
            {
                FluxExLogger.DebugP("DisconnectRenderer");
                window.RemoveFrameUpdateCallback(renderCore);

                renderCore.ProcessScroll = null;
                renderCore.FinishDelegator = null;
                frameUpdateCallbackAdded = false;
                renderCore.ProcessScale = null;
            }
        }

        internal bool isMovingToPrevious = false;
        internal bool isMouseArrowVisible;
    }
    internal partial class ScrollableView : ComponentBase
    {
        private float prevCurrPos = 0f;
        /// <summary>
        /// List Item Processor.
        /// </summary>
        public SRatio listFocusMotion;
        /// <summary>
        /// Shared item state read by both the main-thread and render-thread parts, including the
        /// item list, the list title and the render UID that tags outgoing events.
        /// </summary>
        private readonly RenderThreadItems RENDER = new RenderThreadItems();
        /// <summary>
        /// List Position/Size setting after initialize.
        /// </summary>
        private readonly int containerLeft = 0;
        private int containerRight = 1920;

        private ScrollableItem currentFirstVisibleItem = null;
        private ScrollableItem currentLastVisibleItem = null;
        internal int attachedTitleIndex = -1;
        internal uint attachedTitleID = 0;
        internal uint itemAreaID;
        internal int attachedViewUnitSizeWidth;
        private Tizen.NUI.Vector3 focusFollowViewPosition = new Tizen.NUI.Vector3();
        private bool focusPosChanged = false;
        private bool listScaleChanged;
        private bool isNeedRest = false;
        /// <summary>
        /// Default sizes in units. The matching pixel fields are recomputed from these by the
        /// UnitOriginal setters.
        /// </summary>
        private int listTitleGapUnitOriginal = 1;

        private Tizen.NUI.Extents listPaddingUnitOriginal = new Tizen.NUI.Extents(0, 0, 0, 0);
        private int columnGapUnitOriginal = 1;
        private int groupGapUnitOriginal = 6;
        private int titleGapUnitOriginal = 1;
        internal int dividerWidthUnitOriginal = 1;

        internal bool flagLooping = false;


        internal bool useLocalRecycler = true;
        internal bool isDirty = false;
        private bool focusChanged = false;
        private bool fixedFocus = false;
        internal global::System.Action ProcessEventAction = null;
        internal global::System.Action<MainEvent> PutEventAction = null;
        private float groupTitleHeight = 0f;
        /// <summary>
        /// A ConcurrentQueue lets events be enqueued on one thread and dequeued on another without
        /// an explicit lock.
        /// </summary>
        private ConcurrentQueue<RenderEvent> queueM2R = new ConcurrentQueue<RenderEvent>();

        private readonly Tizen.NUI.Vector3 posVector = new Tizen.NUI.Vector3();
        private readonly Tizen.NUI.Vector3 sizeVector = new Tizen.NUI.Vector3();
        internal bool isDraggingMode;
        private ScrollableView.DragContext currentDragContext;
        private bool isOrientationChanged = false;

        /// <summary>
        /// Invoked by RequestMoveFocus with the target linear index, and only when the render UID
        /// still matches.
        /// </summary>
        internal global::System.Action<int> FocusChangeAction = null;


        internal global::System.Action<int, int, int> ShiftMotionAtion = null;

        internal bool firstItemVisible = false;

        internal bool lastItemVisible = false;
        private int editModeGap = 0;
        private bool outEditMode = false;
        private bool inEditMode = false;
        private bool preEditMode = false;


        private int MotionUpIndex = -1;


        internal bool frameUpdateCallbackAdded = false;
        /// <summary>
        /// Readonly and created here, so TotalPageWidth always has a rectangle to read.
        /// </summary>
        private readonly NListItemRect pageRect = new NListItemRect();

        // Edit Mode
        private int editModeGroupIndex = -1;
        private int editModeStartIndex = -1;
        private int editModeEndIndex = -1;
        private int editModeFromIndex = -1;
        private int editModeToIndex = -1;
        private bool editModeItemMoving = false;
        private float editModeOpacity = 1f;
        private bool onGoingMorphing = false;
        private bool bindBridgeCompleted = false;
        /// <summary>
        /// In looping mode, firstIndex 0 makes ClampScrollAmount keep the list start in place. A
        /// value above 0 lets GetPrevItemLinearIndexOf wrap from index 0 to the last item.
        /// </summary>
        public int firstIndex = 0;
        public int lastIndex = Int32.MaxValue;
        internal Tizen.NUI.Extents attachedViewPadding = new Tizen.NUI.Extents();
        internal bool enableMovementMotionForAttachedView = false;

        private bool isRunningOnMainThread = false;
        internal bool scrollShadowEnabled = false;
        public NListItemRect nList = new NListItemRect();
        internal bool expandListItemsMotionEnabled = false;
        internal bool enableFrameBasedMovementForAttachedView = false;
    }

    ///<summary>
    ///Processing function for the main thread.
    ///</summary>
    internal partial class ScrollableView : ComponentBase
    {
        /// <summary>
        /// Default only; the constructor overwrites it with the requested direction.
        /// </summary>
        private UIDirection uiDirection = UIDirection.LeftToRight;

        // Scroll functions
        private float prevDestPos = -1e10f;

        internal bool Scroll(int diffX = 0, int diffY = 0, bool jump = true, global::System.Nullable<uint> duration = null)
        {
            // Only the horizontal amount is used; diffY has no effect. A zero amount or a missing
            // render core returns false without any change.
            if (diffX == 0 || renderCore == null)
            {
                return false;
            }

            // Example: LeftToRight, not looping, dest -100 and diffX +300 gives 200, which is
            // clamped to 0, so the list cannot scroll past its start.
            float destPos = ClampScrollAmount(diffX);
            // If clamping leaves the destination unchanged, for example when already at an edge,
            // false tells the caller that nothing will move.
            if (renderCore.scrollPosition.dest == destPos)
            {
                return false;
            }

            PositionX = destPos;
            if (jump)
            {
                // A jump places the current position directly at the destination. Otherwise the
                // render core animates from the current position over the given duration,
                // defaulting to 1000 when none is given.
                renderCore.SetCurrent((int)destPos);
            }
            else
            {
                renderCore.UpdateDestination(renderCore.scrollPosition.curr, (int)destPos, duration ?? 1000u, CurveType.Normal);
            }
            return true;
        }

        internal bool CanScroll(int scrollAmountX)
        {
            if (scrollAmountX == 0 || renderCore == null)
            {
                return false;
            }
            // Runs the same test as Scroll but with no side effects, so it is true only when the
            // clamped destination differs from the current one.
            return renderCore.scrollPosition.dest != ClampScrollAmount(scrollAmountX);
        }

        internal void UpdateScrollDestinationSync(bool force = false)
        {
            bool ownershipTaken = false;
            // If ownership is not taken within the timeout, the update is skipped without logging,
            // unlike the other Sync methods.
            TryTakeRenderCallbackOwnershipOnMainThread(ref ownershipTaken, 50);
            if (ownershipTaken)
            {
                try
                {
                    // The destination is recalculated from the current position for the focused
                    // index.
                    UpdateScrollDestination(renderCore.scrollPosition.curr, CurrentFocusIndex, force);
                }
                finally
                {
                    ReleaseRenderCallbackOwnershipOnMainThread();
                }
            }
        }

        internal void InitScrollPosSync()
        {
            bool ownershipTaken = false;
            TryTakeRenderCallbackOwnershipOnMainThread(ref ownershipTaken, 50);
            if (ownershipTaken)
            {
                try
                {
                    // Item positions are reset and the destination is computed from offset 0 for
                    // the focused item. ElementAtOrDefault yields null when CurrentFocusIndex is
                    // out of range.
                    ResetItemPosX();
                    UpdateScrollDestinationForCurrentFocusedView(0f, RENDER.Items.ElementAtOrDefault(CurrentFocusIndex));
                    // Snapping current to dest makes the initial position appear immediately
                    // without a scroll animation.
                    renderCore.SetCurrent(renderCore.scrollPosition.dest);
                }
                finally
                {
                    ReleaseRenderCallbackOwnershipOnMainThread();
                }
            }
            else
            {
                FluxExLogger.ErrorP("[%d1] [Timeout] Failed to take RenderCallbackOwnership");
            }
        }

        internal void GetFirstLastVisibleIndexSync(out int first, out int last, bool completelyVisible = false)
        {
            bool ownershipTaken = false;
            TryTakeRenderCallbackOwnershipOnMainThread(ref ownershipTaken, 50);
            if (ownershipTaken)
            {
                try
                {
                    // Completely visible indices are computed on demand, while the partly visible
                    // ones are the cached fields.
                    if (completelyVisible)
                    {
                        first = GetFirstCompletelyVisibleItemIndex();
                        last = GetLastCompletelyVisibleItemIndex();
                    }
                    else
                    {
                        first = FirstVisibleItemIndex;
                        last = LastVisibleItemIndex;
                    }
                }
                finally
                {
                    ReleaseRenderCallbackOwnershipOnMainThread();
                }
            }
            else
            {
                FluxExLogger.ErrorP("[%d1] [Timeout] Failed to take RenderCallbackOwnership");
                // On timeout both outputs are -1, so callers must treat -1 as unknown.
                first = -1;
                last = -1;
            }
        }

        private bool IsInVisibleRange(int linearIndex, bool completelyVisible)
        {
            int first, last;
            if (completelyVisible)
            {
                first = GetFirstCompletelyVisibleItemIndex();
                last = GetLastCompletelyVisibleItemIndex();
            }
            else
            {
                first = FirstVisibleItemIndex;
                last = LastVisibleItemIndex;
            }
            // A single index is checked as the one-item range from linearIndex to linearIndex.
            return IsInRange(linearIndex, linearIndex, first, last);
        }

        private bool IsGroupVisible(ScrollableGroupItem group, bool completelyVisible = true)
        {
            int first, last;
            if (completelyVisible)
            {
                first = GetFirstCompletelyVisibleItemIndex();
                last = GetLastCompletelyVisibleItemIndex();
            }
            else
            {
                first = FirstVisibleItemIndex;
                last = LastVisibleItemIndex;
            }
            // True when any item of the group overlaps the visible range, not only when the whole
            // group fits.
            return IsInRange(group.FirstItemLinearIndex, group.LastItemLinearIndex, first, last);
        }

        private static bool IsInRange(int checkRangeStart, int checkRangeEnd, int rangeStart, int rangeEnd)
        {
            // In looping mode the visible range can wrap past the end, giving first greater than
            // last. For example, first 8 and last 2 in a 10-item list means indices 8 to 9 and 0
            // to 2.
            bool wrapped = rangeStart > rangeEnd;
            if (!wrapped)
            {
                return checkRangeStart <= rangeEnd && checkRangeEnd >= rangeStart;
            }
            // Example with wrapped range 8 to 2: checking 1 to 1 gives 1 <= 2, which is true;
            // checking 5 to 6 fails both tests, so it is outside. Without wrapping, range 3 to 6
            // against check 6 to 9 overlaps because 6 <= 6 and 9 >= 3.
            return checkRangeStart <= rangeEnd || checkRangeEnd >= rangeStart;
        }

        internal void FindBestFocusLinearIndexSync(out int bestFocusIndex)
        {
            if (!FixedFocus)
            {
                // Without fixed focus the current focus is kept and no ownership is taken.
                bestFocusIndex = CurrentFocusIndex;
                return;
            }

            bestFocusIndex = -1;
            bool ownershipTaken = false;
            TryTakeRenderCallbackOwnershipOnMainThread(ref ownershipTaken, 50);
            if (ownershipTaken)
            {
                try
                {
                    if (currentFirstVisibleItem == null)
                    {
                        // Returning inside try still runs the finally block, so ownership is
                        // released and the result stays -1.
                        return;
                    }

                    int firstCompVisIndex = GetFirstCompletelyVisibleItemIndex();
                    // When the first visible item is already fully visible there is no choice to
                    // make.
                    if (FirstVisibleItemIndex == firstCompVisIndex)
                    {
                        bestFocusIndex = firstCompVisIndex;
                        return;
                    }

                    ScrollableItem firstCompVisItem = RENDER.Items.ElementAtOrDefault(firstCompVisIndex);
                    if (firstCompVisItem == null)
                    {
                        return;
                    }

                    // Edges are measured at the target scroll position (dest), not the current
                    // one. RightToLeft compares right edges against the right padded edge;
                    // LeftToRight compares left edges against the left padded edge.
                    int edgePos;
                    float firstVisiblePos, firstCompVisPos;
                    if (UIDirection == UIDirection.RightToLeft)
                    {
                        edgePos = containerRight - ListPadding.Right;
                        firstVisiblePos = currentFirstVisibleItem.ItemRect.X + currentFirstVisibleItem.ItemRect.Width + renderCore.scrollPosition.dest;
                        firstCompVisPos = firstCompVisItem.ItemRect.X + firstCompVisItem.ItemRect.Width + renderCore.scrollPosition.dest;
                    }
                    else
                    {
                        edgePos = containerLeft + ListPadding.Left;
                        firstVisiblePos = currentFirstVisibleItem.ItemRect.X + renderCore.scrollPosition.dest;
                        firstCompVisPos = firstCompVisItem.ItemRect.X + renderCore.scrollPosition.dest;
                    }

                    float firstVisibleDistance = global::System.Math.Abs(firstVisiblePos - edgePos);
                    float firstCompVisDistance = global::System.Math.Abs(firstCompVisPos - edgePos);
                    // Example, LeftToRight with left padding 60: a partly visible item at 20
                    // (distance 40) beats a complete one at 300 (distance 240). On a tie the
                    // completely visible item wins because the test is strict.
                    bestFocusIndex = firstVisibleDistance < firstCompVisDistance ? FirstVisibleItemIndex : firstCompVisIndex;
                }
                finally
                {
                    ReleaseRenderCallbackOwnershipOnMainThread();
                }
            }
            else
            {
                FluxExLogger.ErrorP("[%d1] [Timeout] Failed to take RenderCallbackOwnership");
            }
        }

        private float ClampScrollAmount(int diffX)
        {
            ScrollableItem lastItem = RENDER.Items.LastOrDefault();
            // The clamp works on the target position, so repeated requests accumulate on the
            // pending destination rather than the on-screen position.
            float destPos = renderCore.scrollPosition.dest + diffX;

            if (flagLooping)
            {
                // In looping mode only the start edge is limited, and only when firstIndex is 0.
                // Otherwise any position is allowed.
                if (firstIndex == 0)
                {
                    if (UIDirection == UIDirection.LeftToRight)
                    {
                        if (destPos > 0f)
                        {
                            return 0f;
                        }
                    }
                    else if (destPos < containerRight)
                    {
                        return containerRight;
                    }
                }
                return destPos;
            }

            // RightToLeft offsets grow the other way, so containerRight is the lowest allowed
            // value instead of 0 being the highest.
            if (UIDirection == UIDirection.RightToLeft)
            {
                if (destPos < containerRight)
                {
                    destPos = containerRight;
                }
                if (lastItem != null)
                {
                    if (FixedFocus)
                    {
                        // With fixed focus, the last item's right edge may not go past the right
                        // padded edge.
                        if (lastItem.ItemRect.dest.X + lastItem.ItemRect.Width + destPos > containerRight - ListPadding.Right)
                        {
                            destPos = containerRight - ListPadding.Right - lastItem.ItemRect.dest.X - lastItem.ItemRect.Width;
                        }
                    }
                    else if (containerLeft + ListPadding.Left <= lastItem.ItemRect.dest.X + destPos)
                    {
                        destPos = containerLeft + ListPadding.Left - lastItem.ItemRect.dest.X;
                    }
                }
            }
            else
            {
                if (destPos > 0f)
                {
                    destPos = 0f;
                }
                if (lastItem != null)
                {
                    // With fixed focus, the last item may scroll as far as the left padding, so it
                    // can reach the start position; it may not go further.
                    if (FixedFocus)
                    {
                        if (lastItem.ItemRect.dest.X + destPos < ListPadding.Left)
                        {
                            destPos = ListPadding.Left - lastItem.ItemRect.dest.X;
                        }
                    }
                    else if (diffX < 0 && lastItem.ItemRect.dest.X + lastItem.ItemRect.Width + destPos <= containerRight - ListPadding.Right)
                    {
                        destPos = containerRight - ListPadding.Right - (lastItem.ItemRect.dest.X + lastItem.ItemRect.Width);
                    }
                }
            }
            return destPos;
        }

        internal void ResetFocus()

        {
            // i counts every entry, including null ones, so it stays equal to the linear index.
            int i = 0;
            foreach (var item in RENDER.Items)
            {
                if (item != null)
                {
                    if (UIDirection == UIDirection.RightToLeft)
                    {
                        // Uses the current layout X and PositionX, not the destination. Only the
                        // first matching item gets a low-priority focus request, and none is sent
                        // if no item matches.
                        if (item.ItemRect.Right + PositionX < containerRight)
                        {
                            RequestMoveFocus(i, EventManager.Priority.Low);
                            break;
                        }
                    }
                    else if (item.ItemRect.X + PositionX > 0)
                    {
                        RequestMoveFocus(i, EventManager.Priority.Low);
                        break;
                    }
                }
                i++;
            }
        }

        private void MovePageScroll(bool nextPage, bool needSetFocus = true)
        {
            if (nextPage)
            {
                MoveNextPageItemToFirstVisible(needSetFocus);
            }
            else
            {
                MovePreviousPageItemToLastVisible(needSetFocus);
            }
        }

        /// <summary>
        /// Move the first item of the next page to the first completely visisble position.
        /// The scroll amount is determined accroding to the direction of UI.
        /// </summary>
        /// <param name="setFocus">Flag if need to change the focus.</param>
        private void MoveNextPageItemToFirstVisible(bool setFocus = true)
        {
            // In looping mode the next index wraps, and a last index of -1 leads to index 0.
            int lastCompVisIndex = GetLastCompletelyVisibleItemIndex();
            int firstItemIndexOfNextPage = GetNextItemLinearIndexOf(lastCompVisIndex);

            ScrollableItem firstVisibleItemOfNextPage = RENDER.Items.ElementAtOrDefault(firstItemIndexOfNextPage);
            if (firstVisibleItemOfNextPage == null)
            {
                // reach the end of container
                return;
            }

            float firstVisiblePosCurrentPage = (UIDirection == UIDirection.RightToLeft ? firstVisibleItemOfNextPage.ItemRect.dest.X + firstVisibleItemOfNextPage.ItemRect.Width : firstVisibleItemOfNextPage.ItemRect.dest.X);
            float moveEndPos = (UIDirection == UIDirection.RightToLeft ? containerRight - ListPadding.Right : containerLeft + ListPadding.Left) - renderCore.scrollPosition.dest;
            // Example, LeftToRight with left padding 60 and dest -500: moveEndPos is 60 + 500 =
            // 560. For a next item at 2400, scrollX = -(2400 - 560) = -1840, so the new dest of
            // -2340 puts the item at 60.
            int scrollX = (int)(-global::System.Math.Round(firstVisiblePosCurrentPage - moveEndPos));

            // scroll to the position of the focused item
            RequestScroll(scrollX, setFocus ? firstItemIndexOfNextPage : -1, true, true);
        }

        /// <summary>
        /// Move the last item of the previous page to the last visisble position.
        /// </summary>
        /// <param name="needSetFocus">Flag if need to change the focus.</param>
        private void MovePreviousPageItemToLastVisible(bool needSetFocus)
        {
            int firstCompVisIndex = GetFirstCompletelyVisibleItemIndex();
            // Without looping, an index of 0 or -1 means there is no previous page.
            if (!flagLooping && firstCompVisIndex <= 0)
            {
                // This is the start of the list. move first
                return;
            }

            float diffX = 0f;
            int destIndex = firstCompVisIndex;

            ScrollableItem currVisibleItem = RENDER.Items.ElementAtOrDefault(firstCompVisIndex);
            if (currVisibleItem == null)
            {
                FluxExLogger.ErrorP("[%d1] firstCompVisIndex(%d2) is invalid. item is null (Looping:%d3)", ID, firstCompVisIndex, flagLooping ? 1 : 0);
                return;
            }
            else
            {
                float prevItemLeftPos = currVisibleItem.ItemRect.X;
                var until = currVisibleItem;

                // Each step adds the distance to the previous item, subtracted in RightToLeft, and
                // tests the starting item's left position shifted by that running total. The first
                // previous item for which the test fails becomes destIndex. Reaching the list
                // start keeps the original index with the total so far.
                while (until != null)
                {
                    ScrollableItem prev = RENDER.Items.ElementAtOrDefault(GetPrevItemLinearIndexOf(until.LinearIndex));
                    if (prev == null)
                    {
                        break;
                    }

                    float distance = GetDistanceToPrevItem(until, prev);
                    if (UIDirection == UIDirection.RightToLeft)
                    {
                        diffX -= distance;
                    }
                    else
                    {
                        diffX += distance;
                    }
                    float visibleCheckPos = prevItemLeftPos + diffX;

                    // Check if item is visible
                    if (!IsItemVisible(visibleCheckPos, until.ItemRect.Width, true))
                    {
                        destIndex = prev.LinearIndex;
                        break;
                    }
                    until = prev;
                }
            }

            int scrollX = (int)global::System.Math.Round(diffX);
            // Focus is also moved whenever fixed focus is on, and only then is setFocusFirst
            // requested.
            RequestScroll(scrollX, needSetFocus || FixedFocus ? destIndex : -1, true, FixedFocus);
        }

        /// <summary>
        /// Calculate the total width of the distance to the element adjacent to the previous (left) of the item(from).
        /// </summary>
        /// <param name="from">ScrollableItem</param>
        /// <returns>Total width</returns>
        private float GetDistanceToPrevItem(ScrollableItem from, ScrollableItem prev = null)
        {
            if (from == null)
            {
                return 0;
            }
            if (prev == null)
            {
                prev = RENDER.Items.ElementAtOrDefault(GetPrevItemLinearIndexOf(from.LinearIndex));

                if (prev == null)
                {
                    return 0;
                }
            }

            // Example: previous item width 300, column gap 24 and a group change with group gap
            // 144 give 468. Within the same group the result is 324.
            float sum = 0;

            // Check if the item and the previous item is in the same group
            if (prev.GroupIndex != from.GroupIndex)
            {
                sum += groupGapPixel;
            }
            sum += columnGapPixel;
            sum += prev.ItemRect.Width;
            return sum;
        }

        private int GetPrevItemLinearIndexOf(int linearIndex)
        {
            // Returns -1 for -1, for an index past the end and for an empty list.
            if (linearIndex == -1 || linearIndex >= RENDER.Items.Count || RENDER.Items.Count == 0)
            {
                return -1;
            }

            if (flagLooping && firstIndex > 0)
            {
                // Wrapping from the first to the last item happens only when looping with
                // firstIndex above 0. Otherwise index 0 has no predecessor.
                if (linearIndex == 0)
                {
                    return RENDER.Items.Count - 1;
                }
            }

            if (linearIndex == 0)
            {
                return -1;
            }

            return linearIndex - 1;
        }

        private int GetNextItemLinearIndexOf(int linearIndex)
        {
            if (flagLooping && RENDER.Items.Count > 0)
            {
                // Modulo wraps the last index to 0, so in a 10-item list index 9 gives 0.
                return (linearIndex + 1) % RENDER.Items.Count;
            }

            // Without looping, the last index gives -1. An input of -1 gives 0 in both modes.
            if (linearIndex + 1 <= RENDER.Items.Count - 1)
            {
                return linearIndex + 1;
            }

            return -1;
        }

        private void RequestScroll(int scrollX, int focusIndex = -1, bool motionEnabled = true, bool setFocusFirst = false)
        {
            // The event carries the current render UID plus the item count and dragging mode at
            // request time. Callers pass -1 as focusIndex when focus should not move.
            MainEvent evt = new MainEvent(RENDER.renderUID, MainEvent.EType.SCROLL);
            evt.scroll.motionEnabled = motionEnabled;
            evt.scroll.setFocusFirst = setFocusFirst;
            evt.scroll.scrollAmountX = scrollX;
            evt.scroll.requestedFocusIndex = focusIndex;
            evt.scroll.currentItemCount = RENDER.Items.Count;
            evt.scroll.isDraggingMode = isDraggingMode;
            SendEvent(evt);
        }

        private void RequestMoveFocus(int focusIndex, EventManager.Priority priority = EventManager.Priority.Low)
        {
            EventManager.Send<int>(uid =>
            {
                // The UID captured when posting is compared with the one current at execution, so
                // a request made before the render UID changed is logged and dropped instead of
                // focusing a stale index.
                if (uid != RENDER.renderUID)
                {
                    FluxExLogger.ErrorP("[%s1][%d1] Failed to change the focus to %d2. the current renderUID(%d3) does not match the context(%d4)", ID, focusIndex, uid, RENDER.renderUID, 9999999L, Name);
                    return;
                }
                FocusChangeAction?.Invoke(focusIndex);
            }, RENDER.renderUID, priority);
        }

        private void RequestMoveItem(int fromIndex, int toIndex)
        {
            ScrollableItem item = RENDER.Items.ElementAtOrDefault(fromIndex);
            // A missing source item or a move onto the same index sends nothing.
            if (item == null || fromIndex == toIndex)
            {
                return;
            }
            FluxExLogger.InfoP("[%d1][RENDER] Request move the item(UID:%d2) (%d3)->(%d4)", ID, item.UID, fromIndex, toIndex);
            // The event identifies the item by UID as well as by its from and to indices.
            MainEvent evt = new MainEvent(RENDER.renderUID, MainEvent.EType.RQ_MOVE, item.UID);
            evt.move.from = fromIndex;
            evt.move.to = toIndex;
            SendEvent(evt);
        }
    }

    ///<summary>
    ///Processing function for the render thread.
    ///</summary>
    internal partial class ScrollableView : ComponentBase
    {
        /// <summary>
        /// Every use in the main-thread code checks for null first, and explicit Dispose sets it
        /// back to null.
        /// </summary>
        private FrameRenderCallbackRT renderCore = null;
        private float backgroundViewPos = 0f;
    }
}
