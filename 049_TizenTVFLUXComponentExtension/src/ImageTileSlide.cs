/*
 * Provides a focusable slide component that shows one container-sized image per item and moves
 * focus forward on a timer while it is focused or hovered. The component picks a horizontal or
 * vertical layout from its preset name, and it can cross-fade the focused item against a video
 * added to the preset's "VideoLayout" element. ImageScrollableLayoutH places each item as a
 * container-wide column. In looping mode it keeps the items in a ring marked by FirstIndex and
 * LastIndex. It moves whichever end item is needed to the other side, so the strip stays filled on
 * both sides of the centred focused item. Auto scroll is switched on and off through a single
 * flag. SetAutoScrollTimer creates the timer on first use and then starts or stops it to match
 * that flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.ExtensionLINQ;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Image tile slide component (Horizontal/Vertical)
    /// </summary>
    /// <example>
    /// Example of ImageTileSlide
    /// <code>
    /// ImageTileSlide imageSlide = new ImageTileSlide("C_ImageTileSlideH_01");
    /// imageSlide.PivotPoint = PivotPoint.TopLeft;
    /// imageSlide.ParentOrigin = ParentOrigin.TopLeft;
    /// imageSlide.SizeWidth = 800;
    /// imageSlide.SizeHeight = 210;
    /// imageSlide.ContainerSizeWidth = 150;
    /// imageSlide.ContainerSizeHeight = 200;
    /// imageSlide.ItemFocusScaleValue = 1.0f;
    /// imageSlide.EnableLooping = true;
    /// imageSlide.ScrollingDuration = 333;
    /// Parent.Add(imageSlide);
    /// </code>
    /// </example>
    public class ImageTileSlide : ScrollableBase
    {
        /// <summary>
        /// isLoop has information that the page is circulated when the switching page by left or right key
        /// </summary>
        private bool isLoop = true;

        /// <summary>
        /// isAutoScroll has information that the page is auto switching
        /// </summary>
        private bool isAutoScroll = false;

        /// <summary>
        /// Timer for auto scroll 
        /// </summary>
        private Timer autoScrollTimer;

        /// <summary>
        /// Auto scroll timer interval, 2Sec by default
        /// </summary>
        private uint autoScrollTimerInterval = 2000;

        /// <summary>
        /// FluxAnimationPlayer for switch resouce animation
        /// </summary>
        private FluxAnimationPlayer switchResourceAnimation;

        /// <summary>
        /// videoLayout is for video layout element in preset
        /// </summary>
        private ComponentBase videoLayout;

        /// <summary>
        /// Change the page in a loop
        /// </summary>
        /// <since_tizen> 10 </since_tizen>
        public bool EnableLooping { get; set; } = true;

        /// <summary>
        /// Auto scroll gets item by scroll speed
        /// </summary>
        /// <since_tizen> 10 </since_tizen>
        public bool EnableAutoScroll { get; set; } = true;

        /// <summary>
        /// Switch resource animation(Alpha) duration, default is 5000ms
        /// </summary>
        /// <since_tizen> 10 </since_tizen>
        internal int SwitchDuration { get; set; } = 5000;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageTileSlide" /> class
        /// </summary>
        /// <param name="preset"> Preset name </param>
        /// <since_tizen> 10 </since_tizen>
        public ImageTileSlide(string preset) : base(preset)
        {
            // Initialize reads scrollableView and preset, so it has to run after the base
            // constructor has set them up.
            Initialize();
        }

        /// <summary>
        /// Gets the item count
        /// </summary>
        /// <returns>The item count, 0 if there is no bridge</returns>
        /// <since_tizen> 10 </since_tizen>
        public int ItemCount
        {
            get
            {
                // Only group 0 is counted, because the auto-scroll tick and the layout both treat
                // the slides as a single group.
                return ownBridge == null ? 0 : ownBridge.GetItemCount(0);
            }
        }

        /// <summary>
        /// Gets or sets a value that interval of auto scroll timer
        /// </summary>
        /// <returns> interval of auto scroll timer</returns>
        /// <since_tizen> 10 </since_tizen>
        public uint AutoScrollTimerInterval
        {
            get
            {
                return autoScrollTimerInterval;
            }
            set
            {
                // The interval is read only when SetAutoScrollTimer first creates the timer. A
                // value set after the first focus or hover does not change the existing timer.
                autoScrollTimerInterval = value;
            }
        }

        /// <summary>
        /// Shows the main image layer.
        /// </summary>
        /// <since_tizen> 10 </since_tizen>
        public void ShowMainImageLayer()
        {
            // Fades the focused item's image back in and the video layer out. It also restarts
            // auto scroll through ShowImage.
            PlaySwitchResourceAnimation(false);
        }

        /// <summary>
        /// Shows the video layer.
        /// </summary>
        /// <since_tizen> 10 </since_tizen>
        public void ShowVideoLayer()
        {
            // Fades the video layer in and the focused item's image out. HideImage also stops auto
            // scroll, so the slide stays put while the video is shown.
            PlaySwitchResourceAnimation(true);
        }

        /// <summary>
        /// The resource Url of icon that is set to IDC_IconL
        /// </summary>
        /// <since_tizen> 10 </since_tizen>
        public string IconResourceURL
        {
            get
            {
                // Works only when the preset is a CImageTileSlidePresetBase. For any other preset
                // the getter returns null and the setter does nothing.
                if (preset is CImageTileSlidePresetBase cImagePreset)
                {
                    return cImagePreset.Icon.ResourceUrl;
                }
                return null;
            }
            set
            {
                if (preset is CImageTileSlidePresetBase cImagePreset)
                {
                    cImagePreset.Icon.ResourceUrl = value;
                }
            }
        }

        /// <summary>
        /// SetVideo
        /// </summary>
        /// <since_tizen> 10 </since_tizen>
        public void SetVideo(Tizen.TV.FLUX.VideoCanvasView video)
        {
            if (preset is CImageTileSlidePresetBase cImagePreset)
            {
                // The video goes into the same "VideoLayout" element that Initialize cached in
                // videoLayout, so the fade animations act on the layout that holds this video.
                cImagePreset?.GetElement("VideoLayout")?.Add(video);
            }
        }

        /// <since_tizen> 10 </since_tizen>
        public override bool OnKey(Tizen.NUI.Key key)
        {
            // Every path returns false, so no key press is consumed here, arrow keys included.
            if (key.State == Key.StateType.Down)
            {
                if (key.KeyPressedName == "Left" || key.KeyPressedName == "Right" || key.KeyPressedName == "Up" || key.KeyPressedName == "Down")
                {
                    return false;
                }
            }
            return false;
        }

        /// <since_tizen> 10 </since_tizen>
        public override void OnFocusLost()
        {
            base.OnFocusLost();
            // Leaving focus stops the auto-scroll timer. OnFocusGained starts it again.
            StopAutoScroll();
        }

        /// <since_tizen> 10 </since_tizen>
        public override void OnFocusGained()
        {
            base.OnFocusGained();
            PlayAutoScroll();
        }

        /// <since_tizen> 10 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            base.Dispose(type);
        }

        /// <summary>
        /// Chooses the preset cast from the preset name. If the preset is not of the matching type,
        /// listPresetBase ends up null and an ArgumentNullException is thrown.
        /// </summary>
        internal override void InitializeComponent(PresetBase preset)
        {
            if (presetName == "C_ImageTileSlideH_01")
            {
                listPresetBase = preset as CImageTileSlideH01;
            }
            else if (presetName == "C_ImageTileSlideV_01")
            {
                listPresetBase = preset as CImageTileSlideV01;
            }
            if (listPresetBase == null)
            {
                throw new ArgumentNullException($"preset was wrong : {preset}");
            }
        }

        /// <summary>
        /// Uses the same two preset names to choose the horizontal or vertical layout. Any other
        /// name throws.
        /// </summary>
        internal override ScrollableLayout CreateScrollableLayout()
        {
            if (presetName == "C_ImageTileSlideH_01")
            {
                return new ImageScrollableLayoutH();
            }
            else if (presetName == "C_ImageTileSlideV_01")
            {
                return new ImageScrollableLayoutV();
            }
            else throw new ArgumentNullException($"preset was wrong : {preset}");
        }

        internal override void UpdateFocus(int focusGroupIndex, int focusItemIndex, bool focusMovedIn = false, bool focusMovedOut = false)
        {
            base.UpdateFocus(focusGroupIndex, focusItemIndex, focusMovedIn, focusMovedOut);
        }

        /// <summary>
        /// The timer keeps repeating while this returns true. Focus wraps: with 4 items, index 3
        /// moves to (3+1)%4 = 0. With fewer than two items, or with auto scroll off, it returns
        /// false and the timer stops until SetAutoScrollTimer starts it again.
        /// </summary>
        internal bool OnAutoScrollTimerTick(object source, global::System.EventArgs e)
        {
            if (isAutoScroll == true && isLoop && (ItemCount >= 2))
            {
                scrollableView.FocusedItemIndex = (scrollableView.FocusedItemIndex + 1) % (ItemCount);
                UpdateRendering(2000);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The timer is created once with the current interval, and the Tick handler is added only
        /// at creation, so repeated calls do not stack handlers. The stop branch uses ?. because
        /// Initialize calls this with auto scroll off, before any timer exists.
        /// </summary>
        internal void SetAutoScrollTimer()
        {
            if (isAutoScroll == true)
            {
                if (autoScrollTimer == null)
                {
                    autoScrollTimer = new Timer(autoScrollTimerInterval);
                    autoScrollTimer.Tick += OnAutoScrollTimerTick;
                }

                autoScrollTimer.Start();
            }
            else
            {
                autoScrollTimer?.Stop();
            }
        }

        internal override void UpdateStrokeEnabledState(bool isStrokeEnabled)
        {
            // Leaves everything unchanged when CheckStrokeEnabled rejects the request. Otherwise
            // it turns on the shared stroke view with the Larger corner type before creating it.
            if (CheckStrokeEnabled(isStrokeEnabled) == false)
                return;

            enableCommonStrokeView = true;
            unitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.Larger;

            CreateCommonStrokeView();
        }

        internal override void ApplyComponentStateSpec(string currentState, FluxAnimationPlayer animator = null)
        {
            // Only the stroke view reacts to state changes, and the animator argument is not used.
            ApplyCommonStrokeViewStateSpec(currentState);
        }

        /// <summary>
        /// Marks the view as focused before choosing an item. It keeps the remembered focus if that
        /// item is still focusable; otherwise it falls back to the first visible item.
        /// </summary>
        internal void OnHoverStarted()
        {
            scrollableView.isFocused = true;
            scrollableView.focusMovedIn = true;

            int focusGroupIndex = scrollableView.FocusedGroupIndex;
            int focusItemIndex = scrollableView.FocusedItemIndex;
            if (IsItemFocusable(focusGroupIndex, focusItemIndex) == false)
            {
                // The two out values are used below as a group index and item index pair.
                scrollableView.GetFirstCompletelyVisibleItem(out int firstVisibleItemIndex, out int firstCompletelyVisibleItemIndex);
                FluxLogger.InfoP("[%d1] Previous focus index %d2,%d3 is not focusable now !! Current first visible item index %d4,%d5.", (long)ID, (long)focusGroupIndex, (long)focusItemIndex, (long)firstVisibleItemIndex, (long)firstCompletelyVisibleItemIndex);
                if (IsValidItemIndex(firstVisibleItemIndex, firstCompletelyVisibleItemIndex) == true)
                {
                    // If the visible item cannot take focus, the search walks in the direction
                    // from GetNextKeyName. Its return value is ignored, and its out indices are
                    // used.
                    if (ownBridge.IsItemFocusable(firstVisibleItemIndex, firstCompletelyVisibleItemIndex) == false)
                        FindNextFocusableItemIndex(firstVisibleItemIndex, firstCompletelyVisibleItemIndex, GetNextKeyName(), out focusGroupIndex, out focusItemIndex);
                    else
                    {
                        focusGroupIndex = firstVisibleItemIndex;
                        focusItemIndex = firstCompletelyVisibleItemIndex;
                    }
                }
            }

            // focusMovedIn is passed as true so the update is treated as focus entering the list.
            UpdateFocus(focusGroupIndex, focusItemIndex, true);
        }

        internal void OnHoverFinished()
        {
            // Clearing isFocused before UpdateFocus lets the layout drop the focus scale, for
            // example UpdateItemsPushDestination resets the offsets when focusMovedOut is set.
            scrollableView.isFocused = false;
            scrollableView.focusMovedOut = true;

            // Force to remove itemView's focused state by removing focus from list.
            UpdateFocus(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, focusMovedOut: true);

            HideMouseArrow();
        }

        internal override bool OnHovered(object source, View.HoverEventArgs e)
        {
            // Hover is ignored entirely when NeedHover reports that it is not wanted, and the base
            // handler is not called.
            if (NeedHover() == false)
                return false;

            // Mouse event can be invoked once even if the arrow isn't moved
            // So handle mouse event only when the arrow is moved inside and outside.
            if (e.Hover.GetState(0) == PointStateType.Leave && IsInsidePosition(e.Hover.GetScreenPosition(0)))
                return false;

            base.OnHovered(source, e);

            PointStateType state = e.Hover.GetState(0);
            // Started behaves like a focus gain and starts auto scroll. Finished, Interrupted and
            // Leave behave like a focus loss and stop it. Every other state is passed to the base
            // handler but changes nothing here.
            switch(state)
            {
                case PointStateType.Started:
                    Hovered = true;
                    OnHoverStarted();
                    PlayAutoScroll();
                    break;
                case PointStateType.Finished:
                case PointStateType.Interrupted:
                case PointStateType.Leave:
                    Hovered = false;
                    OnHoverFinished();
                    StopAutoScroll();
                    break;
                default:
                    break;
            }

            // Any hover event that gets this far is reported as handled.
            return true;
        }

        private void Initialize()
        {
            RoundCornerEnabled = true;
            ClippingMode = ClippingModeType.ClipChildren;
            UnitCornerRadius = new Vector4(2f, 2f, 2f, 2f);
            UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.Larger;
            ThemeBackgroundColorChip = "CC_Basic2100"; //Default Black Color
            Focusable = true; // Make this component can get focus
            isLoop = true;
            ItemFocusScaleValue = 1.0f;
            // A zero column gap makes the slides sit edge to edge.
            scrollableView.ColUnitGap = 0;

            // isAutoScroll is still false here, so this only takes the stop branch, where no timer
            // exists yet. The timer is created later, on the first focus gain or hover start.
            SetAutoScrollTimer();

            videoLayout = (preset as CImageTileSlidePresetBase)?.GetElement("VideoLayout");
            if (videoLayout != null)
            {
                // The video layer starts fully transparent, so the image shows first until
                // ShowVideoLayer is called.
                videoLayout.Opacity = 0;
            }

            UpdateStrokeEnabledState(isStrokeEnabled: true);

            // Hover handling is wired after the stroke view exists, because hover changes the
            // focus and state that the stroke view follows.
            HoverEvent += OnHovered;
        }

        private void PlaySwitchResourceAnimation(bool playVideo)
        {
            // A switch needs a focused item. Without one nothing is animated.
            ListItem item = GetItem(0, scrollableView.FocusedItemIndex);
            if (item == null)
                return;

            ComponentBase videaLayout = (preset as CImageTileSlidePresetBase)?.GetElement("VideoLayout");
            // Returns without animating when the VideoLayout element has no child yet, for example
            // before SetVideo has been called.
            if (videaLayout?.GetChildCount() == 0)
            {
                FluxExLogger.ErrorP("Video Not Added On ImageTileSide ");
                return;
            }

            if (switchResourceAnimation == null)
            {
                switchResourceAnimation = new FluxAnimationPlayer(MotionTypes.Opacity);
            }

            // The single player is reused. Cancelling and clearing it first keeps an unfinished
            // switch from combining with the new one. Both fades are then queued and played
            // together.
            switchResourceAnimation.Stop(FluxAnimationPlayer.EndActions.Cancel);
            switchResourceAnimation.Clear();

            if (playVideo)
            {
                ShowVideo();
                HideImage();
            }
            else
            {
                ShowImage();
                HideVideo();
            }

            switchResourceAnimation.Play();
        }

        private void HideImage()
        {
            // The background chip changes while the image is hidden. Auto scroll stops so focus
            // does not move during video. The fade starts with no delay and lasts SwitchDuration,
            // 5000 ms by default. A focused view that is not a Component throws.
            ListItem item = GetItem(0, scrollableView.FocusedItemIndex);
            if (item?.ItemView is Component cComponent)
            {
                ThemeBackgroundColorChip = "CC_BG200";
                StopAutoScroll();
                switchResourceAnimation.AnimateTo(cComponent, "Opacity", Constant.OPACITY_HIDE, 0, SwitchDuration, CurveValues.BasicCurve);
            }
            else
            {
                throw new Exception("itemView is not Component");
            }
        }

        private void ShowImage()
        {
            // Restores the background chip, fades the image back to its original opacity over
            // SwitchDuration, and resumes auto scroll. A focused view that is not a Component
            // throws.
            ListItem item = GetItem(0, scrollableView.FocusedItemIndex);
            if (item?.ItemView is Component cComponent)
            {
                ThemeBackgroundColorChip = "CC_BG2100";
                switchResourceAnimation.AnimateTo(cComponent, "Opacity", Constant.OPACITY_ORIGINAL, 0, SwitchDuration, CurveValues.BasicCurve);

                PlayAutoScroll();
            }
            else
            {
                throw new Exception("itemView is not Component");
            }
        }

        private void PlayAutoScroll()
        {
            isAutoScroll = true;
            SetAutoScrollTimer();
        }

        private void StopAutoScroll()
        {
            isAutoScroll = false;
            SetAutoScrollTimer();
        }

        private void HideVideo()
        {
            // Both video fades act on the videoLayout cached in Initialize, not on a fresh element
            // lookup.
            switchResourceAnimation.AnimateTo(videoLayout, "Opacity", Constant.OPACITY_HIDE, 0, SwitchDuration, CurveValues.BasicCurve);
        }

        private void ShowVideo()
        {
            switchResourceAnimation.AnimateTo(videoLayout, "Opacity", Constant.OPACITY_ORIGINAL, 0, SwitchDuration, CurveValues.BasicCurve);
        }

        private bool IsItemFocusable(int groupIndex, int itemIndex)
        {
            // An item is not focusable when there is no bridge or when it is flagged Collapsed.
            // Otherwise the bridge decides.
            if (ownBridge == null)
                return false;

            bool isCollapsedItem = (ownBridge.GetItemFlagsAt(groupIndex, itemIndex) & NListBridge.ItemFlags.Collapsed) != 0;
            if (isCollapsedItem == true)
                return false;

            return ownBridge.IsItemFocusable(groupIndex, itemIndex);
        }

        private bool FindNextFocusableItemIndex(int currentGroupIndex, int currentItemIndex, string keyPressName, out int nextGroupIndex, out int nextItemIndex)
        {
            // Each step starts from the last candidate found. The search ends when the direction
            // lookup fails, which returns false, or when a focusable item is found.
            bool isValid = FindItemIndexByDirection(currentGroupIndex, currentItemIndex, keyPressName, out nextGroupIndex, out nextItemIndex);
            if (isValid == false)
                return false;

            if (IsItemFocusable(nextGroupIndex, nextItemIndex) == false)
                return FindNextFocusableItemIndex(nextGroupIndex, nextItemIndex, keyPressName, out nextGroupIndex, out nextItemIndex);
            else
                return true;
        }
    }

    /// <summary>
    /// A horizontal layout for the slides. When IsLooping is set it arranges group 0 as an endless
    /// ring around the focused item.
    /// </summary>
    internal class ImageScrollableLayoutH : LinearScrollableLayoutH
    {
        /// <summary>
        /// FirstIndex and LastIndex are the item indices in group 0 at the two ends of the ring,
        /// leftmost and rightmost in left-to-right order. Both stay -1 until RearrangeItems runs
        /// with looping on.
        /// </summary>
        internal int FirstIndex;
        internal int LastIndex;
        internal bool IsLooping = true;

        private const int SlideScaleInDuration = 500;
        private const int SlidePositionDuration = 500;

        /// <summary>
        /// Passed to CalculateCurrentFloatFixed as the middle value between the source scale and
        /// the destination scale.
        /// </summary>
        private const float SlideMidScale = 0.8f;

        /// <summary>
        /// loopItems, itemSetRange and loopItemsRange are reused on each GetItemsInRange call
        /// instead of being allocated each time.
        /// </summary>
        HashSet<ScrollableLayout.Item> loopItems = new HashSet<ScrollableLayout.Item>();
        private ScrollableLayout.Range itemSetRange = new ScrollableLayout.Range();
        private ScrollableLayout.Range loopItemsRange = new ScrollableLayout.Range();

        public ImageScrollableLayoutH()
        {
            GroupDividerEnabled = false;
            FocusScaleFactor = 1.0f;
            ColUnitGap = 0;
            FirstIndex = LastIndex = -1;
        }

        protected override void Dispose(DisposeTypes type)
        {
            // The disposed check makes a second Dispose call skip both the field clearing and the
            // base call.
            if (!disposed)
            {
                itemSetRange = null;
                loopItemsRange = null;

                base.Dispose(type);
            }
        }

        internal override void OnContainerWidthChanged()
        {
            // Each item becomes one container wide, and its x is the running total taken after
            // adding its own width. With width 800, the items in a group sit at 800, 1600, 2400.
            // The total restarts at 0 for each group.
            for (int i = 0; i < groupList.Count; i++)
            {
                ScrollableLayout.Group group = groupList[i];
                int start = 0;
                for (int j = 0; j < group.Items.Count; j++)
                {
                    ScrollableLayout.Item item = group.Items[j];
                    int width = containerPixelWidth;
                    start += width;
                    item.ItemRect.SetChanges(x: start, width: width);
                }
            }
            needUpdateComponentSize = true;
        }

        internal override void OnContainerHeightChanged()
        {
            // Only the height changes here. The x and width set in OnContainerWidthChanged are
            // kept.
            for (int i = 0; i < groupList.Count; i++)
            {
                ScrollableLayout.Group group = groupList[i];
                for (int j = 0; j < group.Items.Count; j++)
                {
                    ScrollableLayout.Item item = group.Items[j];
                    int height = containerPixelHeight;
                    item.ItemRect.SetChanges(height: height);
                }
            }
            needUpdateComponentSize = true;
        }

        protected override void RearrangeItems(int groupIndex, int itemStart, bool flagMotion)
        {
            base.RearrangeItems(groupIndex, itemStart, flagMotion);

            // After the base arrangement the ring first spans all of group 0, from 0 to count-1.
            // UpdateFirstAndLastIndex then turns the ring around the focused item. This step
            // assumes group 0 has items.
            if (IsLooping == true)
            {
                FirstIndex = 0;
                LastIndex = groupList[0].Items.Count - 1;
                UpdateFirstAndLastIndex();
            }
        }

        protected override void GetVisibleBoundary(float currentPos, out int start, out int end)
        {
            if (IsLooping == false)
            {
                base.GetVisibleBoundary(currentPos, out start, out end);
            }
            else
            {
                // In looping mode the boundary is always reported as 0..0. The visible items come
                // from GetOnScreenRange, which follows the ring.
                start = end = 0;

                int totalSize = GetTotalSize();
                // Once the scroll has moved more than one full strip plus the buffer to the left,
                // the scroll position grows by totalSize and every item x shrinks by the same
                // amount. Each item's screen x, which is x plus scroll, stays the same. With
                // totalSize 2400 and a scroll of -3000, the scroll becomes -600 and each x drops
                // by 2400. Only the leftward direction is re-based here.
                if (currentPos +  totalSize < -BufferSize)
                {
                    renderCore.scrollPosition.curr += totalSize;
                    renderCore.scrollPosition.sour += totalSize;
                    renderCore.scrollPosition.dest += totalSize;

                    foreach (ScrollableLayout.Item item in groupList[0].Items)
                    {
                        if (item == null)
                            continue;

                        item.ItemRect.X -= totalSize;
                        item.ItemRect.sour.X -= totalSize;
                        item.ItemRect.curr.X -= totalSize;
                        item.ItemRect.dest.X -= totalSize;
                    }
                }
            }
        }

        protected override void GetItemsInRange(ScrollableLayout.Range range, ref HashSet<ScrollableLayout.Item> itemSet)
        {
            // An ordinary range, where the end column is not before the start column, goes
            // straight to the base.
            if (range.EndColumnIndex >= range.StartColumnIndex)
            {
                base.GetItemsInRange(range, ref itemSet);
                return;
            }

            // A wrapped range is split in two. With 5 columns and a range from column 3 to column
            // 1, the first part takes columns 3..4 up to the last group, the second takes columns
            // 0..1, and the two sets are merged.
            itemSetRange.StartGroupIndex = range.StartGroupIndex;
            itemSetRange.StartColumnIndex = range.StartColumnIndex;
            itemSetRange.EndGroupIndex = groupList.Count - 1;
            itemSetRange.EndColumnIndex = groupList.OptimizedLast().Columns.Count - 1;
            base.GetItemsInRange(itemSetRange, ref itemSet);

            loopItemsRange.StartGroupIndex = 0;
            loopItemsRange.StartColumnIndex = 0;
            loopItemsRange.EndGroupIndex = range.EndGroupIndex;
            loopItemsRange.EndColumnIndex = range.EndColumnIndex;
            base.GetItemsInRange(loopItemsRange, ref loopItems);

            itemSet.OptimizedUnionWith(loopItems);
        }

        protected override float GetItemOnScreenScrollDestination(int groupIndex, int itemIndex, float currentPos)
        {
            if (IsValidItemIndex(groupIndex, itemIndex) == false)
                return currentPos;

            ScrollableLayout.Item item = groupList[groupIndex].Items[itemIndex];
            // Returns the scroll position that centres the item in the container. With container
            // 800, item width 800 and dest.X 1600, the result is 400-400-1600 = -1600, which puts
            // the item's screen x at 0. An invalid index keeps the current position.
            return containerPixelWidth / 2f - item.ItemRect.Width / 2f - item.ItemRect.dest.X;
        }

        protected override void CalculateCurrentScale(ScrollableLayout.Item item)
        {
            // A finished motion snaps to the destination scale. A running one is interpolated from
            // source to destination, with SlideMidScale as the middle value.
            if (item.ScaleMotion.FlagDone())
            {
                item.ItemRect.curr.Scale = item.ItemRect.dest.Scale;
                return;
            }

            float progress = CurveFunction.CurrentProgress(ref item.ScaleMotion);
            item.ItemRect.curr.Scale = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.Scale, SlideMidScale, item.ItemRect.dest.Scale, progress, item.ScaleMotion.curveType);
        }

        protected override void GetOnScreenRange(int boundaryStart, int boundaryEnd, out int startGroupIndex, out int startColumnIndex, out int endGroupIndex, out int endColumnIndex)
        {
            if (IsLooping == false)
            {
                base.GetOnScreenRange(boundaryStart, boundaryEnd, out startGroupIndex, out startColumnIndex, out endGroupIndex, out endColumnIndex);
                return;
            }

            // In looping mode only group 0 is used. If no item passes a test, the range falls back
            // to FirstIndex..LastIndex. The end may come before the start, which GetItemsInRange
            // handles as a wrap.
            startGroupIndex = endGroupIndex = 0;
            startColumnIndex = FirstIndex;
            endColumnIndex = LastIndex;

            for (int i = 0; i < groupList[0].Items.Count; i++)
            {
                // Walks the ring forward from FirstIndex, for example 3,4,0,1,2 with 5 items. The
                // start is the first item whose right edge lies right of -BufferSize on screen.
                int index = (FirstIndex + i) % groupList[0].Items.Count;
                ScrollableLayout.Item item = groupList[0].Items[index];
                if (item.ItemRect.Right() + renderCore.scrollPosition.curr > -BufferSize)
                {
                    startColumnIndex = index;
                    break;
                }
            }

            for (int i = 0; i < groupList[0].Items.Count; i++)
            {
                // Adding the count keeps the index non-negative: with LastIndex 1, i 3 and 5
                // items, (1-3+5)%5 = 3. The end is the first item, walking back, whose left edge
                // lies left of the container width plus BufferSize.
                int index = (LastIndex - i + groupList[0].Items.Count) % groupList[0].Items.Count;
                ScrollableLayout.Item item = groupList[0].Items[index];
                if (item.ItemRect.X + renderCore.scrollPosition.curr < containerPixelWidth + BufferSize)
                {
                    endColumnIndex = index;
                    break;
                }
            }
        }

        protected override void UpdateItemsPushDestination(int prevFocusGroupIndex, int prevFocusItemIndex, int currFocusGroupIndex, int currFocusItemIndex)
        {
            // When focus leaves, every item in the ring returns to its own x with no push offset.
            if (focusMovedOut == true)
            {
                UpdateItemsDestination(FirstIndex, LastIndex, 0.0f);
                return;
            }

            ScrollableLayout.Item prevItem = groupList[0].Items.ElementAtOrDefault(prevFocusItemIndex);
            ScrollableLayout.Item currItem = groupList[0].Items.ElementAtOrDefault(currFocusItemIndex);
            if (currItem == null)
                return;

            int itemCount = groupList[0].Items.Count;

            float scaledSize = 0.0f;
            if (isFocused == true)
            {
                // The extra width of the scaled focused item is split in half between the two
                // sides. With width 800 and factor 1.2, 960-800 = 160 pushes neighbours 80 each
                // way. The constructor sets the factor to 1.0, which gives no push when the source
                // and destination widths match.
                scaledSize = currItem.ItemRect.dest.Width * FocusScaleFactor - currItem.ItemRect.sour.Width;
            }
            int firstIndex = FirstIndex;
            // Items from FirstIndex up to just before the focused item move left by half the extra
            // width. At index 0 the range wraps to count-1 when looping.
            int lastIndex = (currFocusItemIndex - 1) >= 0 ? (currFocusItemIndex - 1) : (IsLooping == true ? itemCount - 1 : 0);
            UpdateItemsDestination(firstIndex, lastIndex, -scaledSize / 2);

            // Items just after the focused item up to LastIndex move right by half the extra
            // width. The ranges may also cover the focused item at the ends, so its x is reset
            // after both calls.
            firstIndex = (currFocusItemIndex + 1) < itemCount ? (currFocusItemIndex + 1) : (IsLooping == true ? 0 : itemCount - 1);
            lastIndex = LastIndex;
            UpdateItemsDestination(firstIndex, lastIndex, (scaledSize / 2));
            currItem.ItemRect.dest.X = currItem.ItemRect.X;
            if (prevItem != null)
                prevItem.ItemRect.dest.Scale = 0.5f;
            currItem.ItemRect.dest.Scale = 1f;
        }

        protected override void UpdateItemsPos()
        {
            base.UpdateItemsPos();
        }

        protected override void ChangeFocus(int prevFocusGroupIndex, int prevFocusItemIndex, int currFocusGroupIndex, int currFocusItemIndex)
        {
            // Scale motions start only when the focused index actually changed while the list
            // holds focus. The ring ends are recomputed in any case.
            if ((currFocusItemIndex != prevFocusItemIndex || currFocusGroupIndex != prevFocusGroupIndex) && isFocused == true)
            {
                ItemFocusLost(prevFocusGroupIndex, prevFocusItemIndex);
                ItemFocusGained(currFocusGroupIndex, currFocusItemIndex);
            }

            if (IsLooping == true)
            {
                UpdateFirstAndLastIndex();
            }
        }

        protected override void UpdateRenderCoreDestination(float currentPos, float destPos)
        {
            // The scroll always animates over SlidePositionDuration with the Basic curve, whatever
            // distance it covers.
            renderCore.UpdateDestination(currentPos, destPos, SlidePositionDuration, CurveType.Basic);
        }

        private void ItemFocusGained(int groupIndex, int itemIndex)
        {
            ScrollableLayout.Item item = GetItem(groupIndex, itemIndex);
            // Both focus handlers start a SlideScaleInDuration scale motion from the current scale
            // toward SCALE_ORIGINAL. Focus gain does this only while the list is focused.
            if (item != null && isFocused == true)
            {
                item.ScaleMotion.SetDuration(SlideScaleInDuration, CurveType.Slide);
                item.ItemRect.sour.Scale = item.ItemRect.curr.Scale;
                item.ItemRect.dest.Scale = Constant.SCALE_ORIGINAL;
            }
        }

        private void ItemFocusLost(int groupIndex, int itemIndex)
        {
            ScrollableLayout.Item item = GetItem(groupIndex, itemIndex);
            if (item != null)
            {
                item.ScaleMotion.SetDuration(SlideScaleInDuration, CurveType.Slide);
                item.ItemRect.sour.Scale = item.ItemRect.curr.Scale;
                item.ItemRect.dest.Scale = Constant.SCALE_ORIGINAL;
            }
        }

        private void UpdateItemsDestination(int startItemIndex, int endItemIndex, float offset)
        {
            // offset is added in left-to-right order and subtracted in right-to-left order.
            ScrollableLayout.Group group = groupList[0];
            if (startItemIndex <= endItemIndex)
            {
                for (int i = startItemIndex; i <= endItemIndex; i++)
                {
                    ScrollableLayout.Item item = group.Items[i];
                    item.ItemRect.dest.X = UIDirection == UIDirection.Rtl ? item.ItemRect.X - offset : item.ItemRect.X + offset;
                }
            }
            else
            {
                for (int i = startItemIndex; i <= group.Items.Count - 1; i++)
                {
                    ScrollableLayout.Item item = group.Items[i];
                    item.ItemRect.dest.X = UIDirection == UIDirection.Rtl ? item.ItemRect.X - offset : item.ItemRect.X + offset;
                }

                for (int i = 0; i <= endItemIndex; i++)
                {
                    ScrollableLayout.Item item = group.Items[i];
                    item.ItemRect.dest.X = UIDirection == UIDirection.Rtl ? item.ItemRect.X - offset : item.ItemRect.X + offset;
                }
            }
        }

        private void UpdateFirstAndLastIndex()
        {
            // Works against the scroll position that would centre the focused item, so the ring is
            // arranged for where the scroll is heading.
            float currentDestPos = GetItemOnScreenScrollDestination(FocusedGroupIndex, FocusedItemIndex, renderCore.scrollPosition.curr);

            if (UIDirection == UIDirection.Rtl)
            {
                while (groupList[0].Items[FirstIndex].ItemRect.X + currentDestPos < containerPixelWidth + BufferSize)
                    MoveLastToFirst();
                while (groupList[0].Items[LastIndex].ItemRect.Right() + currentDestPos > -BufferSize)
                    MoveFirstToLast();
            }
            else
            {
                // While the head's left edge is still right of -BufferSize, the tail is moved in
                // front of it. While the tail's right edge is still short of the container width
                // plus BufferSize, the head is moved behind it. Right-to-left order mirrors both
                // tests.
                while (groupList[0].Items[FirstIndex].ItemRect.X + currentDestPos > -BufferSize)
                    MoveLastToFirst();
                while (groupList[0].Items[LastIndex].ItemRect.Right() + currentDestPos < containerPixelWidth + BufferSize)
                    MoveFirstToLast();
            }
        }

        private void MoveFirstToLast()
        {
            // firstItem holds the current tail at LastIndex, and lastItem holds the head at
            // FirstIndex, which is the item being moved. The head becomes the new LastIndex and
            // FirstIndex steps forward with wrap.
            ScrollableLayout.Item firstItem = groupList[0].Items.ElementAtOrDefault(LastIndex);
            ScrollableLayout.Item lastItem = groupList[0].Items.ElementAtOrDefault(FirstIndex);

            if (lastItem == null || firstItem == null)
                return;

            LastIndex = FirstIndex;
            FirstIndex = (FirstIndex + 1) % groupList[0].Items.Count;

            float scaledSize = 0.0f;
            // When the tail is the focused, pushed item, the moved head sits farther out by half
            // the extra width, for example 800*(1.2-1)/2 = 80.
            if (PushBackEnabled == true && firstItem.ItemIndex == FocusedItemIndex && isFocused == true)
            {
                scaledSize = lastItem.ItemRect.Width * (FocusScaleFactor - 1f) / 2f;
            }
            // In left-to-right order the head goes right after the tail: tail x 1600, width 800
            // and gap 0 give 2400. Setting the source, current and destination x to the same value
            // makes the item jump into place without animating.
            lastItem.ItemRect.X = UIDirection == UIDirection.Ltr ? (firstItem.ItemRect.X + firstItem.ItemRect.Width + ColGap) : (firstItem.ItemRect.X - ColGap - lastItem.ItemRect.Width);
            lastItem.ItemRect.sour.X = lastItem.ItemRect.curr.X = lastItem.ItemRect.dest.X =
                UIDirection == UIDirection.Ltr ? (firstItem.ItemRect.dest.X + firstItem.ItemRect.Width + ColGap + scaledSize) : (firstItem.ItemRect.dest.X - lastItem.ItemRect.Width - ColGap - scaledSize);

            // The column position follows the item's new base x, cut to an int.
            GetColumn(groupList[0], lastItem.ItemIndex).Position = (int)lastItem.ItemRect.X;
        }

        private void MoveLastToFirst()
        {
            // Here firstItem is the head and lastItem is the tail being moved. The tail becomes
            // the new FirstIndex and LastIndex steps back with wrap, using + count to stay
            // non-negative.
            ScrollableLayout.Item firstItem = groupList[0].Items.ElementAtOrDefault(FirstIndex);
            ScrollableLayout.Item lastItem = groupList[0].Items.ElementAtOrDefault(LastIndex);

            if (lastItem == null || firstItem == null)
                return;

            FirstIndex = LastIndex;
            LastIndex = (LastIndex - 1 + groupList[0].Items.Count) % groupList[0].Items.Count;

            float scaledSize = 0.0f;
            if (PushBackEnabled == true && firstItem.ItemIndex == FocusedItemIndex && isFocused == true)
            {
                scaledSize = lastItem.ItemRect.Width * (FocusScaleFactor - 1f) / 2f;
            }
            // In left-to-right order the tail goes just before the head: head x 0 and width 800
            // give -800. The destination x also moves out by any push on a focused head.
            lastItem.ItemRect.X = UIDirection == UIDirection.Ltr ? (firstItem.ItemRect.X - ColGap - lastItem.ItemRect.Width) : (firstItem.ItemRect.X + lastItem.ItemRect.Width + ColGap);
            lastItem.ItemRect.sour.X = lastItem.ItemRect.curr.X = lastItem.ItemRect.dest.X =
                UIDirection == UIDirection.Ltr ? (firstItem.ItemRect.dest.X - lastItem.ItemRect.Width - ColGap - scaledSize) : (firstItem.ItemRect.dest.X + firstItem.ItemRect.Width + ColGap + scaledSize);

            GetColumn(groupList[0], lastItem.ItemIndex).Position = (int)lastItem.ItemRect.X;
        }
    }
}
