using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX.Component.Extension.src.Pattern.ImmersiveBanner;
using Tizen.TV.FLUX.Component.Extension.src.Pattern.ListBase;
using Tizen.TV.FLUX.Component.Extension.src.Pattern.ScrollableBase;
using Tizen.TV.FLUX.Component.Extension.src.Preset;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.NUI.TapGestureDetector;
using Tizen.TV.FLUX.Component;
using TView = Tizen.NUI.BaseComponents.View;

/**
* @ingroup CSAPI_TV_FLUX_
* @{
*/
namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// A class constituting an immersive banner. This style of banners applies animation effects to the banner scrollable, item area and background image when an item is focused, bragging the state of the current item. \n
    /// In three parts in total, the originally fixed part, i.e. the banner scrollable, can move up gradually as the corresponding item is focused.
    /// The item area, which is below the banner scrollable and is originally invisiable, appears graduallyand and moves up gradually as well, giving user the impression that the item area is covered with the movement of the background image.
    /// The background image, which displays the image of the corresponding item, stretches out gradually to a full screen size.\n
    /// This class may handle the image loading of three stages - preset scalable loading, preset expanding loading and resource expanding loading. In default, scalable image will be showed when the scrollable item loading,
    /// expanding image will be replaced when a state of ImmersiveBannerItemView is focused.\n
    public class ImmersiveBanner : ScrollableBase
    {
        private FluxAnimationPlayer switchResourceAnimation;
        private ImmersiveBannerScrollableLayout bannerScrollableView = null;
        private int totalCount = 0;
        private int currentFocusIndex = -1;
        private int preFocusedIndex = -1;

        private int moveDuration = 833;
        private int cacheSize = 1;

        private int privateItemAreaUnitPositionY = -50;
        private bool isExpaned = false; 
        private bool enableAutoScroll = true;

        // auto banner scroll timer
        private Timer autoScrollTimer = null;
        private uint autoScrollTimerInterval = 6000;
        private bool enableLoop = true;
        private float pangestureStartX = 0;

        /// <summary>
        /// immersiveBanner custom event.
        /// </summary>
        public event EventHandler<ImmersiveBannerEventArgs> ImmersiveBannerEvent;

        /// <summary>
        /// This class of event argument is used to simplify data passing through ImmersiveBanner at the moment when an event happens.
        /// It may contains an enumerator specifying the type of the event and a list of additional integer parameters needed to be passed.
        /// </summary>
        public class ImmersiveBannerEventArgs : EventArgs
        {
            /// <summary>
            /// Specify type of ImmersiveBannerEventArgs
            /// When ExpandBegin and RevertBegin, api user need to fill the param[0] - currentItemIndex, param[1] (optional) - additional action index, such as Entrance.
            /// When FocusGained, api user need to fill the param[0] - currentItemIndex.
            /// When FocusLost, api user need to fill the param[0] - currentItemIndex.
            /// When CommonButtonEvent, api user need to fill the param[0] - currentItemIndex, param[1] - commonButtonIndex.
            /// </summary>
            public ImmersiveBannerEventType EventType { get; set; }

            /// <summary>
            /// This array of optional integer can be used to passing necessary data that is not included in ImmersiveBannerEventType.
            /// </summary>
            public int[] param = new int[4];

            /// <summary>
            /// This array of optional object can be used to passing necessary data that is not included in ImmersiveBannerEventType.
            /// </summary>
            public object[] data = new object[2];
        }

        /// <summary>
        /// Enumeration for EventType.
        /// </summary>
        public enum ImmersiveBannerEventType
        {
            /// <summary>
            /// Immersive banner gained current focus.
            /// </summary>
            BannerFocusGained,
            /// <summary>
            /// Immersive banner lost current focus.
            /// </summary>
            BannerFocusLost,
            /// <summary>
            /// Immersive banner Expand animation was begin.
            /// </summary>
            BannerExpandBegin,
            /// <summary>
            /// Immersive banner Expand animation was finished.
            /// </summary>
            BannerExpandFinished,
            /// <summary>
            /// Immersive banner Revert animation was begin(Expand state to normal state).
            /// </summary>
            BannerRevertBegin,
            /// <summary>
            /// Immersive banner Revert animation was finished.
            /// </summary>
            BannerRevertFinished,
            /// <summary>
            /// Focus was lost current item of immersive banner.
            /// </summary>
            ItemFocusLost,
            /// <summary>
            /// Focus is changed current item and previous item of immersive banner.
            /// </summary>
            ItemFocusChanged,
            /// <summary>
            /// Provide Key event when current item of immersive banner has focus.
            /// </summary>
            ItemButtonKeyEvent,
            /// <summary>
            /// Provide the execute event of action button in the item when it gained focus.
            /// </summary>
            ItemButtonExecute
        }

        /// <summary>
        /// ItemAnimationDirection.
        /// </summary>
        internal enum ItemAnimationDirection
        {
            /// <summary>
            /// Left direction.
            /// </summary>
            LEFT,
            /// <summary>
            /// Right direction.
            /// </summary>
            RIGHT
        };
        
        /// <summary>
        /// Creates an ImmersiveBanner instance.
        /// </summary>
        /// <param name="preset">The preset name of ImmersiveBanner, which is also the indicator of preset resource being used. </param>
        public ImmersiveBanner(string preset = "P_ImmersiveBanner_01") : base(preset)
        {
            this.Initialize();
        }

        /// <summary>
        /// This method is used to initialize items of ImmersiveBanner with a List of ImmersiveBannerItemData.\n
        /// </summary>
        /// <param name="datas">A list of ImmersiveBannerItemData, which holds data attributes used by each View in the immersive banner.</param>
        public void InitialItems (List<ImmersiveBannerItemData> datas)
        {
            // Without an item layer nothing is set up, and totalCount stays unchanged.
            if( ItemLayer == null )
            {
                return;
            }
            // datas must not be null.
            this.totalCount = datas.Count;
            
            ItemLayer.UnitPositionY = this.privateItemAreaUnitPositionY;

            bannerScrollableView.SetUpPositionY(this.privateItemAreaUnitPositionY);
            bannerScrollableView.BannerItemWidth = UnitToPixel(UnitSizeWidth);
            bannerScrollableView.BannerItemHeight = UnitToPixel(UnitSizeHeight);
            bannerScrollableView.CacheSize = this.cacheSize;
            bannerScrollableView.totalItemCount = totalCount;
            
            var bridge = new ImmersiveBannerBridge(datas);
            bridge.BannerUnitWidth = UnitSizeWidth;
            bridge.ItemAreaButtonExecute += this.OnItemAreaButtonExecute;
            SetBridge(bridge);

            var p = preset as PImmersiveBanner01;
            if (p != null)
            {
                bridge.ItemPresetName = p.ItemPresetName;
                p.ArrowLayout.UnitSizeWidth = UnitSizeWidth;
                // In landscape the arrow layout uses the window unit height. In portrait it keeps
                // the banner's aspect instead: for example, unit width 1000 on a 1000x2000 window
                // gives a height of 2000.
                if (Window.Instance.Size.Width > Window.Instance.Size.Height)
                { 
                    p.ArrowLayout.UnitSizeHeight = Window.Instance.GetWindowUnitSize().Height;
                }
                else
                { 
                    p.ArrowLayout.UnitSizeHeight = UnitSizeWidth * Window.Instance.Size.Height / Window.Instance.Size.Width;
                }
                
                p.ArrowLayout.RaiseToTop();
                p.ArrowLayout.UpdateLayout();
                bannerScrollableView.ArrowLayoutID = p.ArrowLayout.ID;
            }

            this.SetAutoScrollTimer();
        }

        /// <summary>
        /// This method is used to show the banner item when it is focused or used to change current banner item.\n
        /// </summary>
        /// <param name="index">The index of banner item</param>
        public void ShowBannerItem(int index)
        {
            // Rejects indexes outside 0..totalCount-1 and the index already shown. When totalCount
            // is 0, every call returns here, so nothing is ever shown.
            if( index < 0 || index >= this.totalCount || index == this.currentFocusIndex)
            {
                FluxExLogger.ErrorP("Invalid item index = [%d1]", index);
                return;
            }

            // The previous index must be saved before currentFocusIndex is overwritten. Both
            // values go to the scrollable layout, which uses them to pick the switch animation.
            this.preFocusedIndex = this.currentFocusIndex;
            this.currentFocusIndex = index;
            bannerScrollableView.SetDirtyState(true);
            bannerScrollableView.FocusedItemIndex = this.currentFocusIndex;
            bannerScrollableView.PreFocusItemIndex = this.preFocusedIndex;

            var curFocusedListItem = GetItem(0, this.currentFocusIndex);
            ListItem preFocusedListItem = null;
            if( this.preFocusedIndex != -1 )
            {
                preFocusedListItem = GetItem(0, this.preFocusedIndex);
            }

            // The target item may not be bound yet. A render pass is requested, and
            // BindComponentFinishHandle runs the show logic again once the item at
            // currentFocusIndex is bound.
            if( curFocusedListItem == null || curFocusedListItem.ItemView == null)
            {
                this.UpdateRendering(50);

                return;
            }

            if(this.bannerScrollableView.isFocused)
            {
                this.ShowBannerItemWithFocus(curFocusedListItem, preFocusedListItem);
            }
            else
            {
                this.ShowBannerItemWithoutFocus(curFocusedListItem, preFocusedListItem);
            }
        }

        /// <summary>
        /// This method is used for user to show the video layer, you should call this method when the video layer of focused item is attached.\n
        /// </summary>
        public void ShowVideoLayer()
        {
            PlaySwitchResourceAnimation(true);
        }

        /// <summary>
        /// This method is used for user to show the main image layer, you should call this method when the video of focused item stop or pause.\n
        /// </summary>
        public void ShowMainImageLayer()
        {
            PlaySwitchResourceAnimation(false);
        }

        /// <summary>
        /// This is overrided method from componentBase that handles a callback to be invoked when a view gains focus.
        /// When the focus of view gained, some animation may be played.
        /// Specifically, When ImmersiveBanner component gained focus, the boolean member of isFocused will be set to true for managing the logic related to focus easily
        /// , And the item area of ImmersiveBanner item will cover bottom of main image and button will gained focus, too.
        /// After preparations of animation state, it will notify ImmersiveBannerEvent delegate that is gained focus.
        /// </summary>
        public override void OnFocusGained()
        {
            bannerScrollableView.focusMovedIn = true;
            bannerScrollableView.isFocused = true;

            var curFocusedListItem = GetItem(0, this.currentFocusIndex);

            if( curFocusedListItem is ListItem && curFocusedListItem.ItemView is ImmersiveBannerItem item)
            {
                item.SetButtonFocus(true);
                this.UpdateFocus();
            }

            ImmersiveBannerEventArgs e = new ImmersiveBannerEventArgs()
            {
                EventType = ImmersiveBannerEventType.BannerFocusGained
            };
            e.param[0] = this.currentFocusIndex;
            this.ImmersiveBannerEvent?.Invoke(this, e);
            // isExpaned is set after the event fires, so handlers still see the old state.
            this.isExpaned = true;
        }

        /// <summary>
        /// This method is used for user to add a view into the video area of banner, you should call this method when the video code is prepared.
        /// </summary>
        /// <param name="view">The view which can contain the video.</param>
        public void AddToFocusedBannerItem(VideoCanvasView view)
        {
            // The view is detached from any former parent before it is added to the video area.
            view.Unparent();
            var curFocusedListItem = GetItem(0, this.currentFocusIndex);

            if( curFocusedListItem is ListItem && curFocusedListItem.ItemView is ImmersiveBannerItem item )
            {
                if( item == null)
                {
                    return;
                }
                item.VideoArea.Add(view);
            }
        }

        /// <summary>
        /// This is overrided method from componentBase that handles a callback to be invoked when a view lost focus.
        /// When the focus of view lost, some animation may be played.
        /// Specifically, When ImmersiveBanner component lost focus, the boolean member of isFocused will be set to false for managing the logic related to focus easily
        /// , And the item area of ImmersiveBanner item will cover back to bottom of the screen and button will lost focus, too.
        /// After preparations of animation state, it will notify ImmersiveBannerEvent delegate that is lost focus.
        /// </summary>
        public override void OnFocusLost()
        {
            bannerScrollableView.focusMovedOut = true;
            bannerScrollableView.isFocused = false;

            ImmersiveBannerEventArgs e = new ImmersiveBannerEventArgs()
            {
                EventType = ImmersiveBannerEventType.BannerFocusLost
            };
            e.param[0] = this.currentFocusIndex;
            this.ImmersiveBannerEvent?.Invoke(this, e);
            this.isExpaned = false;

            ListItem curFocusedListItem = GetItem(0, this.currentFocusIndex);

            if( curFocusedListItem is ListItem && curFocusedListItem.ItemView is ImmersiveBannerItem item )
            {
                item.SetButtonFocus(false);
            }

            this.UpdateFocus();
            // Losing focus always returns the focused item to its still image.
            this.PlaySwitchResourceAnimation(false);
        }

        /// <summary>
        /// This is method for handling KeyInputEvent, it overrides same method of BaseComponents.View.
        /// </summary>
        /// <param name="key"> The KeyEvent through the component flows.</param>
        public override bool OnKey(Key key)
        {
            // Left and Right are consumed here. Return raises a key event carrying the item's
            // button in data[0] and then still passes to the base handler.
            if (key.State == Key.StateType.Down)
            {
                if (key.KeyPressedName == "Left")
                {
                    this.ShowPreBannerItem();
                    return true;
                }
                else if (key.KeyPressedName == "Right")
                {
                    this.ShowNextBannerItem();
                    return true;
                }
                else if (key.KeyPressedName == "Return")
                {
                    var e = new ImmersiveBannerEventArgs()
                    {
                        EventType = ImmersiveBannerEventType.ItemButtonKeyEvent
                    };
                    e.param[0] = this.currentFocusIndex;

                    var listItem = GetItem(0, this.currentFocusIndex);

                    if( listItem is ListItem && listItem.ItemView is ImmersiveBannerItem itemView)
                    {
                        e.data[0] = itemView.Button;
                    }
                    this.ImmersiveBannerEvent?.Invoke(this, e);
                }
            }

            return base.OnKey(key);
        }

        /// <summary>
        /// This is overrided method from componentBase that requests updating the layout of the component, updates the layout of the component and updates the internal items.
        /// </summary>
        public override void UpdateLayout()
        {
            {
                // The new component size is posted to the scrollable view as a layout change
                // before the loaded items are resized.
                var e = new RenderEvent[1];
                e[0] = new RenderEvent();
                e[0].requestType = RenderEvent.EType.LAYOUT_CHANGED;
                e[0].update.width = (int)SizeWidth;
                e[0].update.height = (int)SizeHeight;

                scrollableView.PostRenderEvent(e[0]);
            }
            this.UpdateRendering(100);

            var loadedItems = GetLoadedItemViews();
            foreach (var item in loadedItems)
            {
                // Loaded banner items take the item layer's unit size so they match the current
                // layout.
                var son = item as ImmersiveBannerItem;
                if (son != null)
                {
                    if (ItemLayer != null)
                    {
                        son.UnitSize = ItemLayer.UnitSize;
                        son.UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// cacheSize is a member relevant to preloading to be set at     when model * item * cache = preloading.\n
        /// The minimum value is 0, the maximum value may be set to decently low to avoid adding too many preloading items at the same time with impact on render performance.
        /// </summary>
        public int CacheSize
        {
            get => this.cacheSize;
            set
            {
                this.cacheSize = value;
            }
        }

        /// <summary>
        /// Sets the localtion of itemLayer relative to screen center by two-direction space. unit space is unitSizeHeight/defaultHeight. The bottom direction is when this value is positive.
        /// </summary>
        public int ItemAreaUnitPositionY
        {
            get => this.privateItemAreaUnitPositionY;
            set
            {
                this.privateItemAreaUnitPositionY = value;

                if(ItemLayer != null)
                {
                    ItemLayer.UnitPositionY = this.privateItemAreaUnitPositionY;
                }

                this.bannerScrollableView?.SetUpPositionY(this.privateItemAreaUnitPositionY);
            }
        }

        /// <summary>
        /// This property is used to set whether the component can loop the banner item.
        /// </summary>
        public bool EnableLoop
        {
            get => this.enableLoop;

            // Turning looping off also turns auto scroll off, because auto scroll relies on
            // wrapping from the last item to the first. The running timer is not stopped here.
            set
            {
                this.enableLoop = value;
                if (!this.enableLoop)
                {
                    this.enableAutoScroll = false;
                }
            }
        }

        /// <summary>
        /// This property is used to set whether the component auto scroll the banner item.\n
        /// The default is true.
        /// </summary>
        public bool EnableAutoScroll
        {
            get => this.enableAutoScroll;

            set
            {
                // Turning auto scroll on forces looping on. Turning it off stops the timer, but
                // turning it on does not start it; SetAutoScrollTimer does that.
                this.enableAutoScroll = value;
                if(this.enableAutoScroll)
                {
                    this.enableLoop = true;
                }
                else
                {
                    this.autoScrollTimer?.Stop();
                }
            }
        }

        /// <summary>
        /// Timer interval for scrolling banner item.
        /// value is miliseconds, 1sec = 1000ms
        /// </summary>
        public uint AutoScrollTimerInterval
        {
            get => this.autoScrollTimerInterval;
            set
            {
                this.autoScrollTimerInterval = value;
            }
        }

        /// <summary>
        /// This method is used to update data of ImmersiveBanner. If you call this method, the data of ImmersiveBanner is updated. Then ImmersiveBanner refreshes only item and background layer if the index of the item changed is being rendered.
        /// </summary>
        /// <param name="itemIndex">banner item index to update.</param>
        /// <param name="newData">new data for update.</param>
        public void UpdateItemData(int itemIndex, ImmersiveBannerItemData newData)
        {
            var bridge = ownBridge as ImmersiveBannerBridge;

            if (bridge != null)
            {
                bridge.UpdateData(0, itemIndex, newData);

                // Only the item currently shown is refreshed; other items pick up the new data
                // when they are bound.
                if (this.currentFocusIndex == itemIndex)
                {
                    var item = GetItem(0, itemIndex);

                    if(item is ListItem && item.ItemView is ImmersiveBannerItem bannerItem)
                    { 
                        bannerItem.Show();
                    }
                }
            }
        }

        /// <summary>
        /// This method resets banner item data and setting.
        /// </summary>
        /// <param name="datas">New data to be reset.</param>
        public void ResetItemData(List<ImmersiveBannerItemData> datas)
        {
            var bridge = ownBridge as ImmersiveBannerBridge;

            if (bridge != null)
            {
                this.totalCount = datas.Count;
                this.bannerScrollableView.totalItemCount = this.totalCount;
                // Both indexes are reset to -1 so that ShowBannerItem(0) is not rejected as the
                // index already shown.
                this.preFocusedIndex = -1;
                this.currentFocusIndex = -1;

                bridge.ResetData(datas);

                // With an empty list this call is rejected, and currentFocusIndex stays -1.
                ShowBannerItem(0);
            }
        }

        /// <summary>
        /// This method is immersive banner clean up method which implemented the disposal of managed object derived from IDisposable.
        /// </summary>
        /// <param name="type">Dispose type</param>
        protected override void Dispose(DisposeTypes type)
        {
            // Guards against releasing the animation player, layout and timer twice.
            if (disposed) return;

            DestroyUtility.DestroyFluxAnimationPlayer(ref switchResourceAnimation);


            if (this.bannerScrollableView != null)
            {
                this.bannerScrollableView.Dispose();
                this.bannerScrollableView = null;
            }

            if (this.autoScrollTimer != null)
            {
                // The timer is stopped before it is disposed, so no tick runs against a disposed
                // banner.
                this.autoScrollTimer.Stop();
                this.autoScrollTimer.Dispose();
                this.autoScrollTimer = null;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// This method creates the scrollableLayout for this class (scrollableView is initialized based on the scrollableLayout).
        /// </summary>
        /// <returns> ScrollableLayout which is BannerScrollableLayout for immersive banner class.</returns>
        internal override ScrollableLayout CreateScrollableLayout()
        {
            return new ImmersiveBannerScrollableLayout(LayoutOrientation.Horizontal);
        }

        /// <summary>
        /// This method is for finishing action when switching item has finished.
        /// </summary>
        /// <param name="preIndex"> Index of previous focused item.</param>
        /// <param name="currIndex"> Index of currently focused item.</param>
        internal override void FinishSwitchMotion(int preIndex, int currIndex)
        {
            // Cleanup runs only for a real switch between two valid indexes, not for the first
            // show or a reselection.
            if( preIndex != currIndex && preIndex != -1 && currIndex != -1 )
            {
                ListItem curFocusedListItem = GetItem(0, this.currentFocusIndex);
                ListItem preFocusedListItem = null;
                if (this.preFocusedIndex != -1)
                {
                    preFocusedListItem = GetItem(0, this.preFocusedIndex);
                }

                // The previous item is hidden, but its image and item area are restored to full
                // opacity so they appear correctly the next time it is shown.
                if (preFocusedListItem is ListItem && preFocusedListItem.ItemView is ImmersiveBannerItem preBannerItem )
                {
                    preBannerItem.Hide();
                    if(preBannerItem.MainImage != null)
                    {
                        preBannerItem.MainImage.Opacity = 1f;
                    }

                    if(preBannerItem.ItemArea != null)
                    {
                        preBannerItem.ItemArea.Opacity = 1f;
                    }
                }

                if (curFocusedListItem is ListItem && curFocusedListItem.ItemView is ImmersiveBannerItem curBannerItem )
                {
                    // Raising the current item keeps it above the hidden previous item after the
                    // switch.
                    curBannerItem.RaiseToTop();
                }

                this.NotifyItemFocusChanged();
            }
        }


        /// <summary>
        /// This method is For finishing Action when expand/revert motion is finished.
        /// </summary>
        /// <param name="preIndex"> Index of previous focused Item.</param>
        /// <param name="currIndex"> Index of currently focused item.</param>
        internal override void FinishExpandRevertMotion(int preIndex, int currIndex)
        {
            ImmersiveBannerEventArgs e = new ImmersiveBannerEventArgs();
            if (this.bannerScrollableView.isFocused)
            {
                e.EventType = ImmersiveBannerEventType.BannerExpandFinished;
            }
            else
            {
                e.EventType = ImmersiveBannerEventType.BannerRevertFinished;
            }

            e.param[0] = this.currentFocusIndex;
            this.ImmersiveBannerEvent?.Invoke(this, e);
        }

        /// <summary>
        /// This method get subComponent's Id from itemview.
        /// </summary>
        /// <param name="itemView"> itemview.</param>
        /// <returns>Id from itemview, if ImmersiveBannerItem, it is itemArea and returns Id of it.</returns>
        internal override uint GetSubItemID(ComponentBase itemView)
        {
            var bannerItem = itemView as ImmersiveBannerItem;

            if (bannerItem != null)
            {
                // Returns 0 when the view is not a banner item or has no item area.
                return bannerItem.ItemArea == null ? 0 : bannerItem.ItemArea.ID;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// This method check if component needs to check collapse state.
        /// </summary>
        /// <returns> If collapse state of this component is needed to be checked, then it returns true.</returns>
        internal override bool NeedCheckCollapseState()
        {
            return false;
        }

        internal override void BindComponentFinishHandle(ComponentBase itemView, int groupIndex, int itemIndex)
        {
            var itemImageView = itemView as ImmersiveBannerItem;

            // Only the binding of the item at currentFocusIndex triggers showing. Other bound
            // items are left as they are.
            if (itemImageView is ImmersiveBannerItem && itemIndex == this.currentFocusIndex)
            {
                ListItem curFocusedListItem = null;
                ListItem preFocusedListItem = null;
                if( this.preFocusedIndex != -1 )
                {
                    preFocusedListItem = GetItem(0, this.preFocusedIndex);
                }

                if( this.currentFocusIndex != -1)
                {
                    curFocusedListItem = GetItem(0, this.currentFocusIndex);
                }
               
                if(this.bannerScrollableView.isFocused)
                {
                   this.ShowBannerItemWithFocus(curFocusedListItem, preFocusedListItem);
                }
                else
                {
                    this.ShowBannerItemWithoutFocus(curFocusedListItem, preFocusedListItem);
                }
            }
        }

        /// <summary>
        /// This method is the common callback handle for touch event.
        /// </summary>
        /// <param name="component"> A parent component which instantiate touch event handler and register the callback handle.</param>
        /// <param name="e"> Touch event arguments.</param>
        /// <returns>the result whether the touch was consumed or not. If it is true, then current component absorbe the EventArgs in and cuts off the message delivery. If it is false, the event cannot be absorbed in this component, then it is delivered to the parent component. </returns>
        internal override bool OnTouched(Component component, TouchEventArgs e)
        {
            if (component == null || e.Touch.GetMouseButton(0) != MouseButton.Primary)
                return true;

            return true;
        }

        /// <summary>
        /// This method is the common callback handle for tap event.
        /// </summary>
        /// <param name="component">  A parent component which instantiate tap event handler and register the callback handle.</param>
        /// <param name="e">Tap event arguments.</param>
        internal override void OnTapped(Component component, TapGestureDetector.DetectedEventArgs e)
        {
            // A tap toggles between expanded and normal. The Begin event is raised after the focus
            // change has been requested, and isExpaned is flipped last.
            if (this.isExpaned)
            {
                this.KillFocus();
                ImmersiveBannerEventArgs ev = new ImmersiveBannerEventArgs()
                {
                    EventType = ImmersiveBannerEventType.BannerRevertBegin
                };
                this.ImmersiveBannerEvent?.Invoke(this, ev);
                this.isExpaned = false;
            }
            else
            {
                this.SetFocus();
                ImmersiveBannerEventArgs ev = new ImmersiveBannerEventArgs()
                {
                    EventType = ImmersiveBannerEventType.BannerExpandBegin
                };
                this.ImmersiveBannerEvent?.Invoke(this, ev);
                this.isExpaned = true;
            }
            base.OnTapped(component, e);
        }

        /// <summary>
        /// This method is the common callback handle for pan gesture event.
        /// </summary>
        /// <param name="source">A parent component which instantiate pan gesture event handler and base register this.OnPanGestureDetected callback handle.</param>
        /// <param name="e">Pan gesture event arguments.</param>
        internal override void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            // Swipes only change items while the banner has focus.
            if( !this.bannerScrollableView.isFocused )
            {
                return;
            }

            // Displacements are summed from the start of the gesture. A negative total means the
            // finger moved left, which shows the next item; a positive total shows the previous
            // one; zero does nothing.
            if (e.PanGesture.State == Gesture.StateType.Started)
            {
                pangestureStartX = 0;
            }
            else if(e.PanGesture.State == Gesture.StateType.Continuing)
            {
                pangestureStartX += e.PanGesture.ScreenDisplacement.X;
            }
            else if (e.PanGesture.State == Gesture.StateType.Finished)
            {
                pangestureStartX += e.PanGesture.ScreenDisplacement.X;
                if (pangestureStartX < 0f)
                {
                    this.ShowNextBannerItem();
                }
                else if (pangestureStartX > 0f)
                {
                    this.ShowPreBannerItem();
                }
            }
        }

        // help function.
        internal void SetAutoScrollTimer()
        {
            // The timer is created once with the interval that is current at that moment. Later
            // changes to AutoScrollTimerInterval do not affect a timer that already exists.
            if (this.enableAutoScroll && this.enableLoop)
            {
                if (this.autoScrollTimer == null)
                {
                    this.autoScrollTimer = new Timer(this.autoScrollTimerInterval);
                    this.autoScrollTimer.Tick += OnAutoScrollTimerTick;
                }
                this.autoScrollTimer?.Start();
            }
            else
            {
                this.autoScrollTimer?.Stop();
            }
        }

        private void Initialize()
        {
            // ScrollableView must be defined at this step.
            this.bannerScrollableView = this.scrollableView as ImmersiveBannerScrollableLayout;
            if(this.bannerScrollableView == null)
            {
                FluxExLogger.ErrorP("bannerScrollableView is null.");
                return;
            }

            Focusable = true;
            this.LayoutParam.ExpandWidthToUIArea = true; 
            if (Window.Instance.Size.Width > Window.Instance.Size.Height)
            {
                // In landscape the banner takes the window unit size. In portrait the unit width
                // comes from the window unit height, and the height is scaled by width/height. For
                // example, with a 1080x1920 window and unit height 1920, the width is 1920 and the
                // height is 1920*1080/1920 = 1080.
                UnitSizeWidth = Window.Instance.GetWindowUnitSize().Width;
                UnitSizeHeight = Window.Instance.GetWindowUnitSize().Height;
            }
            else
            {
                UnitSizeWidth = Window.Instance.GetWindowUnitSize().Height;
                UnitSizeHeight = UnitSizeWidth * Window.Instance.Size.Width / Window.Instance.Size.Height;
            }

            var p = preset as PImmersiveBanner01;
            if (p != null)
            {
                p.ArrowL.Execute += this.OnArrowLExecute;
                p.ArrowR.Execute += this.OnArrowRExecute;
                p.ArrowDown.Execute += this.OnArrowDownExecute;
            }

            if (ItemLayer != null)
            {
                // pass itemLayer ID to scrollableLayout.
                bannerScrollableView.ItemLayerID = ItemLayer.ID;
            }

            AddLastItemBindRequestedCallback(OnLastItemBind);
        }

        private void ShowBannerItemWithoutFocus(ListItem curFocusedListItem, ListItem preFocusedListItem)
        {
            if(curFocusedListItem == null)
            {
                return;
            }

            ImmersiveBannerItem curBannerItem = curFocusedListItem.ItemView as ImmersiveBannerItem;

            if( curBannerItem is ImmersiveBannerItem && curBannerItem.MainImage != null )
            {
                NotifyRenderUpdateItem(curFocusedListItem, (int) this.SizeWidth);

                curBannerItem.MainImage.Opacity = 1f;
                curBannerItem.Show();
                curBannerItem.RaiseToTop();

                var timelinePagination = curBannerItem.Pagination as TimelinePagination ;
                if(timelinePagination != null)
                {
                    timelinePagination.PlayCurrentProgressMotion();
                }

                if (this.preFocusedIndex != this.currentFocusIndex &&
                    preFocusedListItem is ListItem &&
                    preFocusedListItem.ItemView is ImmersiveBannerItem preBannerItem )
                {
                    preBannerItem.Hide();
                }

                curBannerItem.UpdateLayout();

                // Focus-lost is reported only when there was a previous item, and it is reported
                // before focus-changed.
                if (this.preFocusedIndex != -1)
                {
                    this.UpdateFocus();
                    this.NotifyItemFocusLost();
                }
                this.NotifyItemFocusChanged();
            }
        }

        private void ShowBannerItemWithFocus(ListItem curFocusedListItem, ListItem preFocusedListItem)
        {
            if( curFocusedListItem == null)
            {
                return;
            }
            var curBannerItem = curFocusedListItem.ItemView as ImmersiveBannerItem;
            if(curBannerItem != null)
            {
                if (curBannerItem.MainImage != null)
                {
                    curBannerItem.Show();
                    curBannerItem.MainImage.Opacity = 1f;
                }

                var timelinePagination = curBannerItem.Pagination as TimelinePagination ;
                if(timelinePagination != null)
                {
                    timelinePagination.PlayCurrentProgressMotion();
                }

                ImmersiveBannerItem preBanneritem = null;
                if (preFocusedListItem != null && preFocusedListItem.ItemView != null)
                {
                    preBanneritem = preFocusedListItem.ItemView as ImmersiveBannerItem;
                }

                if( preBanneritem != null && preBanneritem.MainImage != null)
                {
                    preBanneritem.MainImage.Opacity = 1f;
                }

                // The direction decides which side the new item enters from. RIGHT offsets it by
                // +30 units and renders it at full width. LEFT offsets it by -30 units, renders it
                // at width 0, and raises it above the previous item.
                if (this.bannerScrollableView.GetAnimationDirection(this.preFocusedIndex, this.currentFocusIndex, this.totalCount) == ItemAnimationDirection.RIGHT)
                {
                    curBannerItem.UnitPositionX = 30;
                    NotifyRenderUpdateItem(curFocusedListItem, (int)SizeWidth);
                    if (preBanneritem != null)
                    {
                        NotifyRenderUpdateItem(curFocusedListItem, (int)SizeWidth);
                        preBanneritem.RaiseToTop();
                    }
                }
                else
                {
                    curBannerItem.UnitPositionX = -30;
                    NotifyRenderUpdateItem(curFocusedListItem, 0);
                    curBannerItem.RaiseToTop();
                }


                // Only one item keeps button focus: the previous item loses it before the current
                // item gains it.
                if (preBanneritem != null && this.preFocusedIndex != -1)
                {
                    preBanneritem.SetButtonFocus(false);
                }

                curBannerItem.SetButtonFocus(true);

                if( this.preFocusedIndex != -1 )
                {
                    this.UpdateFocus();
                    this.NotifyItemFocusLost();
                }

                curBannerItem.UpdateLayout();
            }
        }

        ///  important !! This function must be ahead of NotifyItemFocusChanged .
        ///  when all the data is cleared, if NotifyItemFocusLost is not called, we can't disable items that in cache state and set proper data index.
        private void NotifyItemFocusLost()
        {
            ImmersiveBannerEventArgs e = new ImmersiveBannerEventArgs()
            {
                EventType = ImmersiveBannerEventType.ItemFocusLost
            };
            // param[0] holds the index that lost focus, not the current index.
            e.param[0] = this.preFocusedIndex;

            this.ImmersiveBannerEvent?.Invoke(this, e);
        }

        ///  important !! this function must called after PostRenderEvent. or Set index is faster than data render request, it's not work.
        private void NotifyItemFocusChanged()
        {
            ImmersiveBannerEventArgs e = new ImmersiveBannerEventArgs()
            {
                EventType = ImmersiveBannerEventType.ItemFocusChanged
            };
            e.param[0] = this.preFocusedIndex;
            e.param[1] = this.currentFocusIndex;
            // param[2] is 1 while the banner has focus, otherwise 0.
            e.param[2] = this.bannerScrollableView.isFocused?1:0;

            this.ImmersiveBannerEvent?.Invoke(this, e);
        }

        private void NotifyRenderUpdateItem(ListItem listItem, int width)
        {
            if(listItem == null || listItem.ItemView == null )
            {
                return;
            }

            var e = new RenderEvent[1];
            e[0] = new RenderEvent();
            e[0].requestType = RenderEvent.EType.UPDATE;
            e[0].uid = listItem.UID;
            e[0].update.compId = listItem.ItemView.ID;
            e[0].update.width = width;
            e[0].update.height = (int)SizeHeight;
            e[0].update.morphingOn = false;

            this.bannerScrollableView.PostRenderEvent(e[0]);
            this.UpdateRendering(100);
        }

        private void OnArrowLExecute(object sender, ExecuteEventArgs e)
        {
            Arrow arrow = sender as Arrow;
            if (arrow != null)
            {
                this.ShowPreBannerItem();
            }
        }

        private void OnArrowRExecute(object sender, ExecuteEventArgs e)
        {
            Arrow arrow = sender as Arrow;
            if (arrow != null)
            {
                this.ShowNextBannerItem();
            }
        }

        private void ShowPreBannerItem()
        {
            int focusedIndex = this.currentFocusIndex;
            // Wraps backwards only when looping. For example, with 5 items, index 0 goes to 4.
            // With nothing shown (-1), the decrement gives -2, which ShowBannerItem rejects.
            if (this.currentFocusIndex == 0)
            {
                if (this.enableLoop)
                {
                    focusedIndex = this.totalCount - 1;
                }
                else
                {
                    return;
                }
            }
            else
            {
                focusedIndex--;
            }

            this.ShowBannerItem(focusedIndex);
        }

        private void ShowNextBannerItem()
        {
            int focusedIndex = this.currentFocusIndex;
            // Wraps forwards only when looping. For example, with 5 items, index 4 goes to 0. With
            // 0 items, -1 matches totalCount - 1 and becomes 0, which ShowBannerItem rejects.
            if (this.currentFocusIndex == this.totalCount - 1)
            {
                if (this.enableLoop)
                {
                    focusedIndex = 0;
                }
                else
                {
                    return;
                }
            }
            else
            {
                focusedIndex++;
            }

            this.ShowBannerItem(focusedIndex);
        }

        private void OnArrowDownExecute(object sender, ExecuteEventArgs e)
        {
            Arrow arrow = sender as Arrow;
            if (arrow != null)
            {
                // The down arrow moves focus to the next view below the banner, or clears focus
                // when there is none.
                var next = AutoFocusAlgorithm.Instance.GetNextFocusableView(this, null, FocusDirection.Down);
                if(next != null)
                { 
                    FocusManager.Instance.SetCurrentFocusView(next);
                }
                else
                {
                    FocusManager.Instance.ClearFocus();
                }
            }
        }

        private void OnLastItemBind(Component component)
        {
            // Runs once the last item is bound. It shows item 0 only if no item has been shown
            // yet.
            if( this.currentFocusIndex == -1)
            {
                this.ShowBannerItem(0);
            }
        }

        private void UpdateFocus()
        {
            this.bannerScrollableView.PreFocusItemIndex = this.preFocusedIndex;
            this.bannerScrollableView.FocusedItemIndex = this.currentFocusIndex;
            this.UpdateRendering(2000);
        }

        private void OnItemAreaButtonExecute(object sender)
        {
            ImmersiveBannerEventArgs e = new ImmersiveBannerEventArgs()
            {
                EventType = ImmersiveBannerEventType.ItemButtonExecute,
            };
            e.param[0] = this.currentFocusIndex;
            e.data[0] = sender;

            this.ImmersiveBannerEvent?.Invoke(this, e);
        }

        private void PlaySwitchResourceAnimation(bool playVideo)
        {
            var listItem = GetItem(0, this.currentFocusIndex);

            if( listItem is ListItem && listItem.ItemView is ImmersiveBannerItem item )
            {
                // Switching is skipped while no video view has been added to the focused item's
                // VideoArea. AddToFocusedBannerItem is what fills that area.
                if (item.VideoArea.GetChildCount() == 0)
                {
                    FluxExLogger.WarnP("item.GetChildCount() = [%d1]", item.GetChildCount());
                    return;
                }

                if(switchResourceAnimation == null)
                {
                    switchResourceAnimation = new FluxAnimationPlayer();
                }
                // A running switch is stopped and cleared before the new targets are set.
                // Otherwise a fade to the video and a fade back to the image could run at the same
                // time.
                switchResourceAnimation.Stop();
                switchResourceAnimation.Clear();

                if (playVideo)
                {

                    // The image is made fully opaque first so the fade to the video always starts
                    // from a visible image, even after an interrupted animation.
                    if( item.MainImage != null)
                    {
                        item.MainImage.Opacity = 1f;
                    }
                    item.VideoArea.Opacity = 1f;
                    switchResourceAnimation.AnimateTo(item.MainImage, "Opacity", Constant.OPACITY_HIDE, 0, moveDuration, CurveValues.BasicCurve);
                }
                else
                {
                    // Going back to the image fades the main image in and the video area out
                    // together, over the same moveDuration.
                    switchResourceAnimation.AnimateTo(item.MainImage, "Opacity", Constant.OPACITY_ORIGINAL, 0, moveDuration, CurveValues.BasicCurve);
                    switchResourceAnimation.AnimateTo(item.VideoArea, "Opacity", Constant.OPACITY_HIDE, 0, moveDuration, CurveValues.BasicCurve);
                }
                
                switchResourceAnimation.Play();
            }
        }

        private bool OnAutoScrollTimerTick(object source, Timer.TickEventArgs e)
        {
            this.ShowNextBannerItem();
            // Returning true keeps the timer repeating, so the banner advances once per interval
            // (6000 ms by default).
            return true;
        }
    }
}
/**
 * @}
 */
