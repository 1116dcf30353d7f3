/*
 * Implements a vertical scrollable list on top of ScrollableBase that forwards tab selection, item
 * resizing and morphing to the inner scrollableView. Each of these calls posts a RenderEvent and
 * then calls UpdateRendering. For its whole lifetime the list listens to InputDeviceManager focus
 * and touch-intercept events, and it listens to FocusManager.FocusChanged only while it holds
 * focus. UpdateFocus is the hub: it posts an UPDATE_FOCUSPOLICY event built from the
 * ScrollViewBridge before handing over to the base class. The isWaitingFocus flag keeps KillFocus
 * from running while focus is briefly null during moves or item destruction. When the preset
 * enables horizontal layout, previous/next navigation uses its own logic, which hops over groups
 * that the bridge reports with a non-negative tab group index.
 */
using System;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.Components;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// NScrollViewV represents a vertical list comprised of components of various sizes.
    /// </summary>
    public class NScrollViewV : ScrollableBase
    {
        /// <summary>
        /// Whether to get focused automatically when the item's count is enough to overflow.
        /// </summary>
        public bool AutoFocusEnabled { get; set; } = false;

        /// <summary>
        /// Records whether OnInstanceFocusChanged is attached to FocusManager, so OnFocusGained
        /// attaches it once and OnFocusLost detaches it once.
        /// </summary>
        private bool isFocusChangedSubscribed = false;
        /// <summary>
        /// True only while TouchScrollFinished runs after a pan ends; during that time UpdateFocus
        /// posts focus policy 0 instead of the bridge's scroll type.
        /// </summary>
        private bool shouldIgnoreFocusPolicy = false;
        /// <summary>
        /// Screen Y of an intercepted touch, or -1 when there is none; UpdateFocus uses any value
        /// of 0 or more to pick a morph type.
        /// </summary>
        private float touchPosY = -1;
        /// <summary>
        /// While true, a FocusChanged event whose Current is null does not call KillFocus; it is
        /// set during focus moves and when a focused item is destroyed.
        /// </summary>
        private bool isWaitingFocus = false;
        
        /// <summary>
        /// Creates and initializes NScrollViewV.
        /// </summary>
        public NScrollViewV(string preset = "C_NScrollViewV_01") : base(preset)
        {
            // The list itself never takes key focus; focus goes to its items, and the list tracks
            // whether focus is inside it.
            Focusable = false;

            WheelScrollEnabled = true;
            
            FocusableInTapEnabled = false;

            // These two handlers stay attached for the list's lifetime and are removed only by an
            // explicit Dispose.
            InputDeviceManager.Instance.FocusChangedEvent += OnInputDeviceFocusChangedEvent;
            InputDeviceManager.Instance.InterceptTouchEvent += OnInterceptTouchEvent;
        }
        
        
        /// <summary>
        /// Get the currently selected tab index
        /// </summary>
        public int GetCurrentTabIndex()
        {
            return scrollableView.TabIndex;
        }
        
        /// <summary>
        /// Scroll Tab layout
        /// </summary>
        /// <param name="tabIndex">index of tab to select</param>
        /// <param name="enableMotion">false - you can set the index of the tab immediately without animation. <br/> true - you can set the indexOfTab with animation.</param>
        public void ScrollTabLayout(int tabIndex, bool enableMotion)
        {
            // A negative index, or the tab that is already selected, returns without changing
            // anything or requesting a render.
            if (tabIndex < 0 || tabIndex == scrollableView.TabIndex)
            {
                return;
            }
            
            // The only difference between the two modes here is the added 1000: tab 3 with motion
            // stores 3, and without motion stores 1003.
            scrollableView.TabIndex = (enableMotion ? tabIndex : tabIndex + 1000);

            UpdateRendering(1500);
        }
        
        /// <summary>
        /// Scroll Tab layout with animation. <br/>
        /// Calling this method with large difference values ​​of TabIndex will slow down the cross-update.
        /// </summary>
        /// <param name="tabIndex">index of tab to select</param>
        public void ScrollTabLayout(int tabIndex)
        {
            // Behaves the same as ScrollTabLayout(tabIndex, true): the same guard, the raw index
            // and the same render request.
            if (tabIndex < 0 || tabIndex == scrollableView.TabIndex)
            {
                return;
            }
            
            scrollableView.TabIndex = tabIndex;

            UpdateRendering(1500);
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();
        }
        
        /// <summary>
        /// Enable or disable Item's morphing to be kept in unfocused state.
        /// </summary>
        public bool KeepItemMorphing { get => scrollableView.KeepMorphing; set => scrollableView.KeepMorphing = value; }
        
        /// <summary>
        /// Depth(count) of tabs to load, this value must be an odd number. (3 or higher)
        /// </summary>
        public int TabCacheCount { get => scrollableView.loadedTabItemsCount; set => scrollableView.loadedTabItemsCount = value; }

        protected override void Dispose(DisposeTypes type)
        {
            // Guards against a repeated Dispose, so handlers are not removed twice and the base is
            // not disposed twice.
            if (Disposed)
            {
                return;
            }

            // Singleton events hold a reference to this instance through their delegates, so
            // explicit disposal detaches all three handlers. Removing FocusChanged is harmless
            // even when it was never attached.
            if (type == DisposeTypes.Explicit)
            {
                FocusManager.Instance.FocusChanged -= OnInstanceFocusChanged;
                InputDeviceManager.Instance.FocusChangedEvent -= OnInputDeviceFocusChangedEvent;
                InputDeviceManager.Instance.InterceptTouchEvent -= OnInterceptTouchEvent;
            }
            
            base.Dispose(type);
        }
        
        
        /// <summary>
        /// [WIP]
        /// </summary>
        public void UpdateItemSizeWithMotion(int groupIndex, int itemIndex, int unitSizeHeight)
        {
            FluxLogger.Info("index:[%d1],[%d2] unitSizeHeight:[%d3]", groupIndex, itemIndex, unitSizeHeight);

            // If no item is found for the indexes, the method logs and returns without posting
            // anything.
            var item = GetItem(groupIndex, itemIndex);
            if (item == null)
            {
                FluxExLogger.Error("Exception !! Get focused item failed !! ");
                return;
            }

            var request = new RenderEvent()
            {
                requestType = RenderEvent.EType.UPDATE
            };
            
            request.uid = item.UID;
            request.indexGroup = groupIndex;
            request.indexItem = itemIndex;
            
            request.update.width = -1;
            request.update.height = unitSizeHeight;
            // Unlike PlayFocusedItemMorphing, this targets any item given by index, turns morphing
            // off and turns supportMotion on.
            request.update.morphingOn = false;
            request.update.supportMotion = true;

            scrollableView.PostRenderEvent(request);
            
            UpdateRendering(1000);
        }

        /// <summary>
        /// Play Morphing for Focused Item in NScrollView
        /// </summary>
        /// <param name="unitSizeHeight">Resized height of the focused item.</param>
        /// <param name="morphType">Morphing type of the focused item. Plase check the value below.<br/>
        /// KeepTop    : Play Morphing to keep the focus item on top.<br/>
        /// KeepBottom : Play Morphing to keep the focus item on bottom.<br/>
        /// KeepUp     : Play Morphing to keep the focus item on the side closer to the top.<br/>
        /// KeepDown   : Play Morphing to keep the focus item on the side closer to the bottom.
        /// None       : [Not supported] Just morphing, not keeping the focus position.
        /// </param>
        public void PlayFocusedItemMorphing(int unitSizeHeight, string morphType = ScrollableUtil.MorphType.None)
        {
            FluxLogger.Info("focusIndex:[%d1],[%d2] unitSizeHeight:[%d3] morphType:[%s1]", scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, unitSizeHeight, morphType);
            
            // The target is whatever item the inner view reports as focused at call time. If that
            // item is not loaded, nothing is posted.
            var item = GetItem(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex);
            if (item == null)
            {
                FluxExLogger.Error("Exception !! Get focused item failed !! ");
                return;
            }

            var request = new RenderEvent()
            {
                requestType = RenderEvent.EType.UPDATE
            };
            
            request.uid = item.UID;
            request.indexGroup = scrollableView.FocusedGroupIndex;
            request.indexItem = scrollableView.FocusedItemIndex;
            
            request.update.width = -1;
            request.update.height = unitSizeHeight;
            // The caller's morphType is passed through unchanged with morphingOn set; the height
            // becomes the new unit height of the focused item.
            request.update.morphType = morphType;
            request.update.morphingOn = true;

            scrollableView.PostRenderEvent(request);
            
            UpdateRendering(1000);
        }
        
        /// <summary>
        /// [Internal] Unmorph Transition the Focused Item in NScrollView
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UnMorphFocusedItem()
        {
            FluxLogger.Info("focusIndex:[%d1],[%d2]", scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex);
            
            var item = GetItem(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex);
            if (item == null)
            {
                FluxExLogger.Error("Exception !! Get focused item failed !! ");
                return;
            }

            var request = new RenderEvent()
            {
                requestType = RenderEvent.EType.UPDATE
            };
            
            request.uid = item.UID;
            request.indexGroup = scrollableView.FocusedGroupIndex;
            request.indexItem = scrollableView.FocusedItemIndex;
            
            // A Revert request sets no height, only the Revert morph type with morphingOn.
            request.update.morphType = ScrollableUtil.MorphType.Revert;
            request.update.morphingOn = true;

            scrollableView.PostRenderEvent(request);
            
            // Clears the same flag that KeepItemMorphing exposes, after the revert request has
            // already been posted.
            scrollableView.KeepMorphing = false;

            UpdateRendering(1000);
        }

        public override bool OnKey(Key key)
        {
            // With AutoFocusEnabled, Up and Down are reported as unhandled and skip the base key
            // handling; every other key still goes to base.OnKey.
            if (AutoFocusEnabled && (key.KeyPressedName == "Up" || key.KeyPressedName == "Down"))
            {
                return false;
            }

            return base.OnKey(key);
        }

        #region FocusManager
        internal override Radian PangestureDirection => null;

        internal override ScrollableLayout CreateScrollableLayout()
        {
            // Only a CNScrollViewV01 preset with HorizontalLayoutEnabled gets the tab layout; any
            // other preset gets the plain vertical layout.
            if (preset is CNScrollViewV01 l && l.HorizontalLayoutEnabled)
            {
                return new ScrollViewTabLayout();
            }
            else
            {
                return new ScrollViewLayoutV();
            }
        }

        internal override string ConvertWheelEventToKeyPressedName(Tizen.NUI.BaseComponents.View.WheelEventArgs e)
        {
            // Wheel input is mapped to vertical key names, so wheel scrolling follows the Up/Down
            // key path.
            return GestureDetector.Instance.ConvertWheelEventToVertical(e);
        }

        internal override void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            switch (e.PanGesture.State)
            {
                case Gesture.StateType.Started :
                {
                    TouchScrollStarted();
                    break;
                }
                case Gesture.StateType.Continuing :
                {
                    // The pan displacement is truncated to an int before scrolling, so 3.7 pixels
                    // scrolls 3, and each step requests a render.
                    scrollableView.Scroll((int)e.PanGesture.Displacement.Y, false, null);
                    UpdateRendering(10);
                    break;
                }
                case Gesture.StateType.Finished :
                {
                    // The flag wraps TouchScrollFinished so that any UpdateFocus it triggers posts
                    // policy 0, and it is cleared right after.
                    shouldIgnoreFocusPolicy = true;
                    TouchScrollFinished(e.PanGesture.Source, e.PanGesture.ScreenVelocity.Y);
                    shouldIgnoreFocusPolicy = false;
                    break;
                }
            }
        }

        internal override bool FindPreviousItemIndex(int currGroupIndex, int currItemIndex, out int nextGroupIndex, out int nextItemIndex)
        {
            // Only a CNScrollViewV01 preset with horizontal layout disabled uses base navigation;
            // every other preset, including other preset types, takes the tab-aware path below.
            if (preset is CNScrollViewV01 l && l.HorizontalLayoutEnabled == false)
            {
                return base.FindPreviousItemIndex(currGroupIndex, currItemIndex, out nextGroupIndex, out nextItemIndex);
            }

            // The out values default to the current position, so a false result leaves them equal
            // to the input.
            nextGroupIndex = currGroupIndex;
            nextItemIndex = currItemIndex;

            // linear index for ScrollViewTabLayout
            if (ConvertLinearIndex(currGroupIndex, currItemIndex, out int linearIndex))
            {
                // if it has previous, find it.
                if (linearIndex > 0)
                {
                    // in case of crossing VerticalListLayout, move linearIndex more
                    if (currItemIndex == 0 && ownBridge.GetTabGroupIndex(currGroupIndex - 1) >= 0)
                    {
                        // currGroupIndex : currGroupIndex for previous tabItem's type
                        if (ownBridge.GetTabGroupIndex(currGroupIndex) >= 0)
                        {
                            // Walks back to the first group with a negative tab index and targets
                            // its last item. Example: groups 1 to 3 are tab groups and group 0 is
                            // not; from group 3, item 0, the loop stops at 0, giving the last item
                            // of group 0.
                            for (int i = currGroupIndex-1;  ; i--)
                            {
                                if (ownBridge.GetTabGroupIndex(i) < 0)
                                {
                                    currGroupIndex = i;
                                    break;
                                }
                            }
                                        
                            nextGroupIndex = currGroupIndex;
                            nextItemIndex = ownBridge.GetItemCount(currGroupIndex) - 1;
                        }
                        // currGroupIndex : tabGroup
                        else
                        {
                            // Walks back until it reaches a group with a negative tab index or
                            // group 0, then offsets by the selected tab. Example: group 4 is
                            // current, groups 1 to 3 are tab groups, and TabIndex is 1; the loop
                            // stops at i=0, giving 0+1+1=2, so the last item of group 2.
                            for (int i = currGroupIndex-1;  ; i--)
                            {
                                if (ownBridge.GetTabGroupIndex(i) < 0 || i <= 0)
                                {
                                    currGroupIndex = i + scrollableView.TabIndex + (ownBridge.GetTabGroupIndex(i) < 0 ? 1 : 0);
                                    break;
                                }
                            }
                                        
                            nextGroupIndex = currGroupIndex;
                            nextItemIndex = ownBridge.GetItemCount(currGroupIndex) - 1;
                        }

                        // The computed position is checked with IsValidItemIndex rather than
                        // assumed to exist.
                        return IsValidItemIndex(nextGroupIndex, nextItemIndex);
                    }
                    else
                    {
                        // Inside a group, or when no tab group precedes it, navigation simply
                        // steps one linear position back.
                        linearIndex--;
                        return ConvertMultigroupIndex(linearIndex, out nextGroupIndex, out nextItemIndex);
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Mirrors FindPreviousItemIndex: it uses the same preset check and moves forward across
        /// tab groups.
        /// </summary>
        internal override bool FindNextItemIndex(int currGroupIndex, int currItemIndex, out int nextGroupIndex, out int nextItemIndex)
        {
            if (preset is CNScrollViewV01 l && l.HorizontalLayoutEnabled == false)
            {
                return base.FindNextItemIndex(currGroupIndex, currItemIndex, out nextGroupIndex, out nextItemIndex);
            }

            nextGroupIndex = currGroupIndex;
            nextItemIndex = currItemIndex;

            if (ConvertLinearIndex(currGroupIndex, currItemIndex, out int linearIndex))
            {
                // if it has next, find it.
                if (linearIndex < ownBridge.GetTotalCount() - 1)
                {
                    // in case of crossing VerticalListLayout, move linearIndex more
                    if ((currItemIndex == ownBridge.GetItemCount(currGroupIndex) - 1) && ownBridge.GetTabGroupIndex(currGroupIndex+1) >= 0)
                    {
                        // currGroupIndex : currGroupIndex for previous tabItem's type
                        if (ownBridge.GetTabGroupIndex(currGroupIndex) >= 0)
                        {
                            for (int i = currGroupIndex;  ; i++)
                            {
                                // Walks forward to the first group with a negative tab index, or
                                // stops at the group count, and targets item 0 there.
                                if ( ownBridge.GetTabGroupIndex(i) < 0 || i == ownBridge.GetGroupCount())
                                {
                                    currGroupIndex = i;
                                    break;
                                }
                            }
                                        
                            nextGroupIndex = currGroupIndex;
                            nextItemIndex = 0;
                        }
                        // currGroupIndex : tabGroup
                        else
                        {
                            // From a group with a negative tab index just before the tab groups,
                            // jumps to the selected tab. Example: current group 2, tab groups
                            // start at 3, TabIndex 1; the result is group 4, item 0.
                            currGroupIndex += (scrollableView.TabIndex + 1);

                            nextGroupIndex = currGroupIndex;
                            nextItemIndex = 0;
                        }
                        
                        return IsValidItemIndex(nextGroupIndex, nextItemIndex);
                    }
                    else
                    {
                        // Otherwise it advances one linear position and converts the result back
                        // to a group and item.
                        linearIndex++;
                        return ConvertMultigroupIndex(linearIndex, out nextGroupIndex, out nextItemIndex);
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion
        internal override void DestroyItem(ListItem item)
        {
            if (item == null || item.ItemView == null)
            {
                return;
            }
            
            // If the item being destroyed holds the current focus view while the list is focused,
            // the next null FocusChanged must not kill focus. isWaitingFocus is cleared later by a
            // non-null focus change or at the end of UpdateFocus.
            if (IsFocused && ScrollableUtil.IsDescendant(item.ItemView, FocusManager.Instance.GetCurrentFocusView()))
            {
                FluxExLogger.Info("The focused item %d1 will be disposed !", item.UID);
                isWaitingFocus = true;
            }
            
            base.DestroyItem(item);
        }
        
        internal override void UpdateFocus(int focusGroupIndex, int focusItemIndex, bool focusMovedIn = false, bool focusMovedOut = false)
        {
            FluxExLogger.Info("UpdateFocus focusIndex:[%d1,%d2], moveOut:%d3, moveIn:%d4", focusGroupIndex, focusItemIndex, focusMovedOut ? 1 : 0, focusMovedIn ? 1 : 0);

            // The focus policy event is posted only when the bridge is a ScrollViewBridge and the
            // target index is valid; the base update runs in every case.
            if (ownBridge is ScrollViewBridge s)
            {
                if (IsValidItemIndex(focusGroupIndex, focusItemIndex))
                {
                    var scrollType = s.GetScrollType(focusGroupIndex, focusItemIndex);

                    var request = new RenderEvent()
                    {
                        requestType = RenderEvent.EType.UPDATE_FOCUSPOLICY
                    };

                    // A pan that has just finished forces policy 0, and otherwise the bridge's
                    // ScrollTypes value is cast to FocusPolicy.
                    request.update.focusPolicy = (FocusPolicy)(shouldIgnoreFocusPolicy ? 0 : scrollType);
                    // The unit offset is sent only for ScrollTypes.Offset.
                    if (scrollType == ScrollTypes.Offset)
                    {
                        request.update.focusOffset = s.GetUnitOffset(focusGroupIndex, focusItemIndex);
                    }
                    
                    if (touchPosY >= 0)
                    {
                        var focusedItemView = GetItem(focusGroupIndex, focusItemIndex)?.ItemView;
                        if (focusedItemView != null)
                        {
                            FluxExLogger.Info("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!   TouchPosY={%f1}   focusedItemView[{%d1}+{%s1}].ScreenPosition.Y={%f2}", touchPosY, focusedItemView.ID, focusedItemView.Name, focusedItemView.ScreenPosition.Y);
                            
                            // For touch-driven updates, a touch at or below the item's top edge
                            // keeps it at the bottom, and a touch above keeps it up. Example:
                            // touch at 600 with the item top at 500 gives KeepBottom, and a touch
                            // at 400 gives KeepUp.
                            if (touchPosY >= focusedItemView.ScreenPosition.Y)
                            {
                                request.update.morphType = ScrollableUtil.MorphType.KeepBottom;
                            }
                            else
                            {
                                request.update.morphType = ScrollableUtil.MorphType.KeepUp;
                            }
                        }
                    }

                    // The policy is posted before base.UpdateFocus, so the inner view receives it
                    // before the base class moves focus.
                    scrollableView.PostRenderEvent(request);
                    
                    FluxExLogger.Info("send UPDATE_FOCUSPOLICY event: FocusPolicy=[%d1], unit focusOffset=[%d2]", (int)scrollType, request.update.focusOffset);
                }
            }

            // While the base class moves focus, a transient null focus must not trigger KillFocus.
            // The flag is cleared once the base call returns.
            if (IsFocused)
            {
                isWaitingFocus = true;
            }

            base.UpdateFocus(focusGroupIndex, focusItemIndex, focusMovedIn, focusMovedOut);
            
            isWaitingFocus = false;
            
            FluxExLogger.Info("UpdateFocus focusIndex:[%d1,%d2]  End !", focusGroupIndex, focusItemIndex);

        }
        
        public override void OnFocusLost()
        {
            // Duplicate focus-lost notifications are ignored, so the base class and the
            // unsubscribe run once per focus period.
            if (IsFocused == false)
            {
                FluxLogger.Info("Focus lost already, ignore this event");
                return;
            }
            
            FluxLogger.Info("isFocusChangedSubscribed:%d1", Convert.ToInt32(isFocusChangedSubscribed));
            
            base.OnFocusLost();
            
            // Set after the base call. The FocusChanged handler is detached just below, so it will
            // not consume this flag.
            isWaitingFocus = true;

            if (isFocusChangedSubscribed)
            {
                FocusManager.Instance.FocusChanged -= OnInstanceFocusChanged;
                isFocusChangedSubscribed = false;
            }
        }

        public override void OnFocusGained()
        {
            // A repeated focus-gained notification is ignored so that the handler is not attached
            // twice.
            if (IsFocused == true)
            {
                FluxLogger.Info("Focus gained already, ignore this event");
                return;
            }
            
            FluxLogger.Info("isFocusChangedSubscribed:%d1", Convert.ToInt32(isFocusChangedSubscribed));
            
            base.OnFocusGained();
            
            // The list waits for focus when the current focus view is not yet inside it, such as
            // when focus is still on an outside view.
            isWaitingFocus = !ScrollableUtil.IsDescendant(this, FocusManager.Instance.GetCurrentFocusView());

            Focused = true;

            if (!isFocusChangedSubscribed)
            {
                FocusManager.Instance.FocusChanged += OnInstanceFocusChanged;
                isFocusChangedSubscribed = true;
            }
        }

        /// <summary>
        /// OnInstanceFocusChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">FocusChangedEventArgs</param>
        private void OnInstanceFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            // If the native object is gone, the handler only warns and touches nothing else.
            if (HasBody() == false)
            {
                FluxLogger.Warn("It seems scrollview's native dali object is already disposed !!");
                return;
            }

            // A null Current means focus is in transit; focus is killed only when no move or item
            // destruction has set isWaitingFocus.
            if (e.Current == null)
            {
                FluxLogger.Info("Previous:[%d1] %s1, Current is null; isWaitingFocus: [%d2] ", (e.Previous == null? 0 : e.Previous.ID), (e.Previous == null ? string.Empty : e.Previous.Name), Convert.ToInt32(isWaitingFocus));

                if (!isWaitingFocus)
                {
                    KillFocus();
                }
                return;
            }

            var isCurrentDescendant = ScrollableUtil.IsDescendant(this, e.Current);
            
            FluxLogger.Info("Previous:[%d1] %s1 Current:[%d2] %s2 isCurrentDescendant:%d3", (e.Previous == null? 0 : e.Previous.ID), (e.Previous == null ? string.Empty : e.Previous.Name), e.Current.ID, e.Current.Name, Convert.ToInt32(isCurrentDescendant));

            // Any non-null focus ends the wait; focus that lands outside this list's subtree drops
            // the list's focus.
            isWaitingFocus = false;
            
            if (isCurrentDescendant == false)
            {
                KillFocus();
            }
        }

        private void OnInputDeviceFocusChangedEvent(object sender, bool flagFocus)
        {
            // Device focus changes matter only while the list is focused and its inner view
            // exists.
            if (scrollableView == null || IsFocused == false)
            {
                return;
            }

            // A false flag is handled as focus moving out and a true flag as focus moving in. The
            // matching scrollableView flag is set only after UpdateFocus returns.
            if (flagFocus == false)
            {
                UpdateFocus(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, false, true);
                scrollableView.focusMovedOut = true;
            }
            else
            {
                UpdateFocus(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, true, false);
                scrollableView.focusMovedIn = true;
            }
        }
        
        private void OnInterceptTouchEvent(object sender, float arg)
        {
            if (scrollableView == null || IsFocused == false)
            {
                return;
            }
            
            // The touch Y is set only for this UpdateFocus call, which is treated as focus moving
            // out, and then reset to -1 so later key-driven updates do not pick a touch morph
            // type.
            touchPosY = arg;
            UpdateFocus(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, false, true);
            scrollableView.focusMovedOut = true;
            touchPosY = -1;
        }
    }
}
