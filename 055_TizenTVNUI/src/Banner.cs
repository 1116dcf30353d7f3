/*
 * Shows a horizontal carousel of item views that a BannerViewBridge supplies. One slot sits in the
 * center and mirrored pairs of side slots extend outward. SetBridge flattens the bridge's groups
 * into itemList; InitializeLayout, Load and Appear then build, fill and show the slots once both
 * the bridge and the attributes from the first OnUpdate exist, whichever arrives second.
 * MoveFocus, SetFoucsItemIndex, pan gestures and the scroll timer all end in SetFocus, which loads
 * the neighbours into each slot's buffer view and plays a flip that swaps buffer and current views
 * when it ends. Bridge data-change events renumber itemList in place and reload the slots, while
 * the focus, press, select, return and remind animations scale and shift the slots around the
 * center.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Banner class
    /// </summary>
    public class Banner : Control
    {
        /// <summary>
        /// Backing value for ListPositionY. The setter also writes it straight into
        /// itemGroup.PositionY, and nothing else in the class reads it.
        /// </summary>
        private float topPadding = 0.0f;
        /// <summary>
        /// In these nullable fields, null means the value was never set. OnUpdateForNoCurrentAttrs
        /// copies from the attributes only into fields that are still null, so a value set through
        /// a property before the first update wins. The public getters fall back to 0 spacing and
        /// 1.0 scale while a field is null.
        /// </summary>
        private int? normalItemSpacing = null;
        private int? focusItemSpacing = null;
        private float? normalItemScaleFactor = null;
        private float? focusItemScaleFactor = null;
        /// <summary>
        /// Each slot's mask is picked in one priority order everywhere it is built: image
        /// attributes first, then the legacy URL with its border, then a border visual from the
        /// stroke color, whose width defaults to 1.0 when no width is set.
        /// </summary>
        private Color normalMaskStrokeColor = null;
        private float? normalMaskStrokeWidth = null;
        private Color focusMaskStrokeColor = null;
        private float? focusMaskStrokeWidth = null;
        private string normalMaskImageURL = null;
        private Rectangle normalMaskImageBorder = null;
        private string focusMaskImageURL = null;
        private Rectangle focusMaskImageBorder = null;
        private ImageAttributes normalMaskImageAttrs;
        private ImageAttributes focusMaskImageAttrs;
        /// <summary>
        /// InitLayoutItem and OnUpdateForHasCurrentAttrs write this size into the text attributes'
        /// PointSize before applying them, so it overrides whatever size the attributes carry, null
        /// included.
        /// </summary>
        private float? textFontSize = null;
        /// <summary>
        /// Source of counts, views, texts and focus notifications. It stays null until SetBridge,
        /// which is why most methods check it first.
        /// </summary>
        private BannerViewBridge bridge = null;
        /// <summary>
        /// Created in Initialize and parent of every slot. The pan detector is attached to it,
        /// while tap detection is attached to each slot separately.
        /// </summary>
        private View itemGroup;
        /// <summary>
        /// Every item of every group, ordered by group and then by item. Focus movement, wrapping
        /// and tap offsets all work in positions of this list. GetItemIndexInList expects item n of
        /// group g at the sum of the earlier groups' counts plus n.
        /// </summary>
        private List<BannerItem> itemList = new List<BannerItem>();
        /// <summary>
        /// Slot order: index 0 is the center, then left and right alternate, so index 2k-1 is the
        /// k-th slot to the left and 2k the k-th to the right. Every loop over the side slots reads
        /// them in this L, R order.
        /// </summary>
        private List<LayoutItem> layoutItemList = new List<LayoutItem>();
        /// <summary>
        /// Gap between a slot's bottom edge and its text labels.
        /// </summary>
        private float textSpacing = 0;
        /// <summary>
        /// Both are -1 while nothing is focused: at construction, after ResetData, and after
        /// DeleteItem empties the list.
        /// </summary>
        private int focusGroupIndex = -1;
        private int focusItemIndex = -1;
        /// <summary>
        /// The view last reported to the bridge as focused, kept so ChangeFocus can tell the bridge
        /// which view lost focus.
        /// </summary>
        private View focusItemView = null;
        /// <summary>
        /// Subscribers of BannerEvent. ChangeFocus raises FocusChange; taps and the Return key
        /// raise ItemSelected.
        /// </summary>
        private EventHandler<BannerEventArgs> bannerEventHandlers;
        /// <summary>
        /// Each kind of animation has one player, created on first use and cleared before it gets
        /// new tracks.
        /// </summary>
        private AnimationPlayer focusInOutAni = null;
        private AnimationPlayer appearAni = null;
        private AnimationPlayer selectedAni = null;
        private AnimationPlayer returnedAni = null;
        /// <summary>
        /// PreAppear sets this when an appear is requested before any slot exists. The callers that
        /// build the layout later pass it to Appear, so the first real appear is animated.
        /// </summary>
        private bool flagAppearAni = false;
        /// <summary>
        /// scrollTimer exists only after ScrollTimeInterval receives a nonzero value. remindTimer
        /// fires once after each focus event; each finished remind animation then starts
        /// loopRemindTimer, which repeats while the banner is focused.
        /// </summary>
        private Timer scrollTimer = null;
        private Timer remindTimer = null;
        private Timer loopRemindTimer = null;
        private AnimationPlayer remindAni = null;
        /// <summary>
        /// Defaults: looping, auto scroll, masks, both kinds of text and press feedback are on;
        /// reminding is off until EnableRemind is set.
        /// </summary>
        private bool flagLoop = true;
        private bool flagAutoScroll = true;
        private bool flagRemind = false;
        private bool flagMask = true;
        private bool flagNormalText = true;
        private bool flagFocusText = true;
        private bool flagPressFeedback = true;
        /// <summary>
        /// Created in Initialize; Dispose detaches their handlers and releases them.
        /// </summary>
        private PanGestureDetector panGestureDetector = null;
        private TapGestureDetector tapGestureDetector = null;

        #region Attributes

        /// <summary>
        /// This class is used for setting the Banner attributes at runtime.
        /// </summary>
        public new class Attributes : Control.Attributes
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            public Attributes() : base()
            {
                // Default remind cycle, with NUI timer intervals in milliseconds: the first remind
                // comes 15000 after focus settles and then repeats every 5000. The three durations
                // make up PlayRemindAni's timeline.
                this.RemindTimerInterval = 15000;
                this.LoopRemindTimerInterval = 5000;
                this.RemindBreathInDuration = 500;
                this.RemindBreathOutDuration = 668;
                this.RemindIntervalDuration = 83;
            }

            /// <summary>
            /// Constructor with banner attributes.
            /// </summary>
            /// <param name="attrs">Control attribute object</param>
            public Attributes(Banner.Attributes attrs) : base(attrs)
            {
                // This constructor chains to base(attrs), not to the parameterless one. A null
                // source therefore leaves every Banner field at its type default, including remind
                // intervals and durations of 0, and ResetRemindTimer does nothing when
                // RemindTimerInterval is 0.
                if(attrs == null) return;
                this.NormalItemSpacing = attrs.NormalItemSpacing;
                this.FocusItemSpacing = attrs.FocusItemSpacing;
                // Colors and rectangles are rebuilt and image and text attributes cloned, so the
                // copy shares no mutable object with the source. Nullable numbers and strings are
                // copied directly.
                if(attrs.NormalMaskStrokeColor != null)
                    this.NormalMaskStrokeColor = new Color(attrs.NormalMaskStrokeColor.R,
                            attrs.NormalMaskStrokeColor.G, attrs.NormalMaskStrokeColor.B, attrs.NormalMaskStrokeColor.A);
                this.NormalMaskStrokeWidth = attrs.NormalMaskStrokeWidth;
                this.NormalMaskImageURL = attrs.NormalMaskImageURL;
                if(attrs.NormalMaskImageBorder != null)
                    this.NormalMaskImageBorder = new Rectangle(attrs.NormalMaskImageBorder.X,
                                attrs.NormalMaskImageBorder.Y, attrs.NormalMaskImageBorder.Width, attrs.NormalMaskImageBorder.Height);
                if(attrs.NormalMaskImageAttrs != null)
                    this.NormalMaskImageAttrs = (attrs.NormalMaskImageAttrs.Clone() as ImageAttributes);
                if(attrs.FocusMaskStrokeColor != null)
                    this.FocusMaskStrokeColor = new Color(attrs.FocusMaskStrokeColor.R,
                            attrs.FocusMaskStrokeColor.G, attrs.FocusMaskStrokeColor.B, attrs.FocusMaskStrokeColor.A);
                this.FocusMaskStrokeWidth = attrs.FocusMaskStrokeWidth;
                this.FocusMaskImageURL = attrs.FocusMaskImageURL;
                if(attrs.FocusMaskImageBorder != null)
                    this.FocusMaskImageBorder = new Rectangle(attrs.FocusMaskImageBorder.X,
                                attrs.FocusMaskImageBorder.Y, attrs.FocusMaskImageBorder.Width, attrs.FocusMaskImageBorder.Height);
                if(attrs.FocusMaskImageAttrs != null)
                    this.FocusMaskImageAttrs = (attrs.FocusMaskImageAttrs.Clone() as ImageAttributes);
                this.FocusItemScaleFactor = attrs.FocusItemScaleFactor;
                this.NormalItemScaleFactor = attrs.NormalItemScaleFactor;
                if(attrs.TextAttrs != null)
                    this.TextAttrs = (attrs.TextAttrs.Clone() as TextAttributes);
                this.RemindTimerInterval = attrs.RemindTimerInterval;
                this.LoopRemindTimerInterval= attrs.LoopRemindTimerInterval;
                this.RemindBreathOutDuration = attrs.RemindBreathOutDuration;
                this.RemindBreathInDuration = attrs.RemindBreathInDuration;
                this.RemindIntervalDuration = attrs.RemindIntervalDuration;

            }

            /// <summary>
            /// Clone function.It is used when update function is called.
            /// </summary>
            /// <returns>Attributes object</returns>
            public override Control.Attributes Clone()
            {
                // Goes through the copy constructor, so the result owns its own color, rectangle
                // and attribute objects.
                return new Banner.Attributes(this);
            }

            /// <summary>
            /// Normal item spacing.
            /// </summary>
            public int? NormalItemSpacing;

            /// <summary>
            /// Focus item spacing.
            /// </summary>
            public int? FocusItemSpacing;

            /// <summary>
            /// Normal Mask Stroke Color
            /// </summary>
            public Color NormalMaskStrokeColor;

            /// <summary>
            /// Normal Mask Stroke Width
            /// </summary>
            public float? NormalMaskStrokeWidth;

            /// <summary>
            /// Normal Mask Image URL
            /// </summary>
            [Obsolete("Please do not use! This will be deprecated! Please use NormalMaskImageAttrs instead!")]
            [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
            public string NormalMaskImageURL;

            /// <summary>
            /// Normal Mask Image Border
            /// </summary>
            [Obsolete("Please do not use! This will be deprecated! Please use NormalMaskImageAttrs instead!")]
            [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
            public Rectangle NormalMaskImageBorder;

            /// <summary>
            /// Normal Mask Image Attribute
            /// </summary>
            public ImageAttributes NormalMaskImageAttrs;

            /// <summary>
            /// Focus Mask Stroke Color
            /// </summary>
            public Color FocusMaskStrokeColor;
            /// <summary>
            /// Focus mask Stroke Width
            /// </summary>
            public float? FocusMaskStrokeWidth;

            /// <summary>
            /// Focus Mask Image URL.
            /// </summary>
            [Obsolete("Please do not use! This will be deprecated! Please use FocusMaskImageAttrs instead!")]
            [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
            public string FocusMaskImageURL;

            /// <summary>
            /// Focus Mask Image Border
            /// </summary>
            [Obsolete("Please do not use! This will be deprecated! Please use FocusMaskImageAttrs instead!")]
            [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
            public Rectangle FocusMaskImageBorder;

            /// <summary>
            /// Focus Mask Image Attribute
            /// </summary>
            public ImageAttributes FocusMaskImageAttrs;

            /// <summary>
            /// Focus Item Scale Factor
            /// </summary>
            public float? FocusItemScaleFactor;

            /// <summary>
            /// Normal Item Scale Factor
            /// </summary>
            public float? NormalItemScaleFactor;

            /// <summary>
            /// Text Attributes
            /// </summary>
            public TextAttributes TextAttrs;

            /// <summary>
            /// Remind Timer Interval.
            /// </summary>
            public uint RemindTimerInterval;

            /// <summary>
            /// Loop Remind Timer Interval.
            /// </summary>
            public uint LoopRemindTimerInterval;

            /// <summary>
            /// Remind ScaleAnimation BreathOut Duration
            /// </summary>
            public int RemindBreathOutDuration;

            /// <summary>
            /// Remind ScaleAnimation BreathIn Duration
            /// </summary>
            public int RemindBreathInDuration;

            /// <summary>
            /// Remind Interval Duration
            /// </summary>
            public int RemindIntervalDuration;

        }
        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Banner class
        /// </summary>
        /// <param name="attrs">Banner attribute object</param>
        /// <since_tizen> 5 </since_tizen>
        public Banner(Banner.Attributes attrs = null) : base(attrs, "Banner")
        {
            // Builds the item group and gesture detectors. Slots are created only after both
            // SetBridge and the first OnUpdate have run.
            Initialize();
        }

        /// <summary>
        /// Constructor with style
        /// </summary>
        /// <param name="style">style string</param>
        /// <since_tizen> 9 </since_tizen>
        public Banner(string style) : base(style, "Banner")
        {
            Initialize();
        }

        #endregion

        #region Property

        /// <summary>
        /// Banner position Y in the display.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public float ListPositionY
        {
            get => topPadding;
            set
            {
                TNLog.I($"[{Name}] value: {value}");
                // Stored first so the getter reports the value even though only itemGroup's
                // position actually moves.
                topPadding = value;
                if(itemGroup != null)
                    itemGroup.PositionY = value;
            }
        }

        /// <summary>
        /// Text Spacing
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public float TextSpacing
        {
            get => textSpacing;
            set
            {
                TNLog.I($"[{Name}] value: {value}");

                // The labels hang from the slot's bottom center with their top edge as pivot, so
                // PositionY is the gap below the slot. Both labels change because they trade roles
                // after every flip.
                textSpacing = value;
                foreach(LayoutItem item in layoutItemList)
                {
                    item.currentText.PositionY = value;
                    item.bufferText.PositionY = value;
                }
            }
        }

        /// <summary>
        /// Normal item spacing between items.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int NormalItemSpacing
        {
            // Only stored here. The new spacing takes effect the next time InitializeLayout or
            // PlayFocusInOutAni recomputes the slot positions. Reads 0 while unset.
            get => normalItemSpacing ?? default(int);
            set
            {
                TNLog.I($"[{Name}] value: {value}");
                normalItemSpacing = value;
            }
        }

        /// <summary>
        /// Focus item spacing between items.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int FocusItemSpacing
        {
            // Only stored here. PlayFocusInOutAni uses it when focus comes in, and
            // InitializeLayout uses it if the banner is focused when it builds the slots.
            get => focusItemSpacing ?? default(int);
            set
            {
                TNLog.I($"[{Name}] value: {value}");
                focusItemSpacing = value;
            }
        }

        /// <summary>
        /// Focus item scale factor
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public float FocusItemScaleFactor
        {
            // The getter falls back to 1.0, which means no scaling. Appear, PlayFocusInOutAni and
            // the press, select, return and remind animations read the stored value when they run.
            get => focusItemScaleFactor ?? 1.0f;
            set
            {
                TNLog.I($"[{Name}] value: {value}");
                focusItemScaleFactor = value;
            }
        }

        /// <summary>
        /// Normal item scale factor
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public float NormalItemScaleFactor
        {
            // Scale of the side slots while focused. PlayFocusInOutAni and Appear use it only when
            // focused; otherwise side slots stay at 1.0.
            get => normalItemScaleFactor ?? 1.0f;
            set
            {
                TNLog.I($"[{Name}] value: {value}");
                normalItemScaleFactor = value;
            }
        }

        /// <summary>
        /// Using Mask
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool EnableMask
        {
            get => flagMask;
            set
            {
                TNLog.I($"[{Name}] value: {value}");

                // Only shows or hides the masks of slots that already exist. Slots created later
                // show their mask only if this flag is set when InitLayoutItem runs.
                flagMask = value;
                for(int i = 0; i < layoutItemList.Count; i++)
                {
                    LayoutItem item = layoutItemList[i];
                    if(item != null)
                    {
                        if(value)
                            item.maskBG.Show();
                        else
                            item.maskBG.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Using PRESS_FEEDBACK
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool EnableSelectMotion
        {
            get => flagPressFeedback;
            set
            {
                TNLog.I($"[{Name}] value: {value}");
                // Gates both PlayPressFeedbackAni and the Return-key branch of OnKey. While off,
                // Return raises no ItemSelected event.
                flagPressFeedback = value;
            }
        }

        /// <summary>
        /// Using remind
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool EnableRemind
        {
            get => flagRemind;
            set
            {
                TNLog.I($"[{Name}] value: {value}");

                // Read by ResetRemindTimer, which runs on focus gain and on every focus change, so
                // the new value takes effect at the next such call.
                flagRemind = value;
            }
        }

        /// <summary>
        /// When scroll timer is valid, automatic scroll.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool EnableAutoScroll
        {
            get => flagAutoScroll;
            set
            {
                TNLog.I($"[{Name}] value: {value}");

                // Does not affect timing until ScrollTimeInterval has created the timer. That
                // setter starts the timer only while this flag is set.
                flagAutoScroll = value;
                if(scrollTimer != null)
                {
                    if(value)
                        scrollTimer.Start();
                    else
                        scrollTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Scroll timer interval
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public uint ScrollTimeInterval
        {
            set
            {
                TNLog.I($"[{Name}] value: {value}");
                // Zero is ignored and leaves any existing timer and its interval as they were.
                if(value == 0)
                {
                    return;
                }
                // The timer is created on the first nonzero value. Later values only change its
                // interval, and the tick handler is attached once.
                if(scrollTimer == null)
                {
                    scrollTimer = new Timer(value);
                    scrollTimer.Tick += OnScrollTimerTick;
                }
                else if(scrollTimer.Interval != value)
                {
                    scrollTimer.Interval = value;
                }

                // Start is called on every assignment while auto scroll is on.
                if(flagAutoScroll)
                    scrollTimer.Start();
            }
        }

        /// <summary>
        /// Using loop
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool EnableLoop
        {
            get => flagLoop;
            set
            {
                TNLog.I($"[{Name}] value: {value}");
                // Read by MoveFocus, OnScrollTimerTick and the slot loaders. When it is off, slots
                // beyond either end of itemList are unloaded instead of wrapping around.
                flagLoop = value;
            }
        }

        /// <summary>
        /// Set focus to specific item
        /// </summary>
        /// <param name="groupIndex">group index</param>
        /// <param name="itemIndex">item index</param>
        /// <since_tizen> 5 </since_tizen>
        public void SetFoucsItemIndex(int itemIndex, int groupIndex = 0)
        {
            TNLog.I($"Set Focus to item {itemIndex} of group {groupIndex}, IsFocused: {IsFocused}");
            if(!IsItemIndexValid(groupIndex, itemIndex))
            {
                TNLog.W($"Invalid item index {itemIndex} group index {groupIndex}");
                return;
            }
            if(groupIndex == focusGroupIndex && itemIndex == focusItemIndex)
            {
                TNLog.W($"Already focused");
                return;
            }
            // The flip direction follows list order: a target in an earlier group, or an earlier
            // item in the same group, flips left. For example, with focus at group 1 item 2,
            // target (1, 0) gives rightDir false and target (2, 0) gives true. While nothing is
            // focused, focusGroupIndex is -1, so any target flips right.
            bool rightDir = true;
            if(groupIndex < focusGroupIndex)
            {
                rightDir = false;
            }
            else if(groupIndex == focusGroupIndex)
            {
                if(itemIndex < focusItemIndex)
                {
                    rightDir = false;
                }
            }
            SetFocus(groupIndex, itemIndex, rightDir);
        }

        /// <summary>
        /// Get the index of Banner Focused item
        /// </summary>
        /// <param name="groupIndex">Group index</param>
        /// <param name="itemIndex">Item index</param>
        /// <since_tizen> 6 </since_tizen>
        public void GetFocusItemIndex(out int groupIndex, out int itemIndex)
        {
            // Both are -1 while nothing is focused.
            groupIndex = focusGroupIndex;
            itemIndex = focusItemIndex;
        }

        /// <summary>
        /// Text font size
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public float TextFontSize
        {
            set
            {
                TNLog.I($"[{Name}] value: {value}");
                // Stored so slots built later and later text attribute updates use this size too,
                // because those paths overwrite the attributes' PointSize with it.
                textFontSize = value;
                for(int i = 0; i < layoutItemList.Count; i++)
                {
                    LayoutItem item = layoutItemList[i];
                    if(item != null)
                    {
                        if(item.currentText != null)
                            item.currentText.PointSize = value;
                        if(item.bufferText != null)
                            item.bufferText.PointSize = value;
                    }
                }
            }
        }

        /// <summary>
        /// Defines whether to enable fading out of texts of unfocused items.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool EnableNormalItemText
        {
            get => flagNormalText;
            set
            {
                TNLog.I($"[{Name}] value: {value}");
                flagNormalText = value;
                // Starts at 1 to skip the center slot, which EnableFocusItemText controls. Voice
                // touch on each side slot's view follows the same flag, as LoadItem also applies
                // when it fills a slot.
                for(int i = 1; i < layoutItemList.Count; i++)
                {
                    LayoutItem item = layoutItemList[i];
                    if(item != null)
                    {
                        item.EnableText = value;
                        Control control = item.currentView as Control;
                        if(control != null)
                        {
                            control.StateVoiceTouchEnable = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Defines whether to enable fading out of texts of the focused item.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool EnableFocusItemText
        {
            get => flagFocusText;
            set
            {
                TNLog.I($"[{Name}] value: {value}");
                flagFocusText = value;
                if(layoutItemList.Count == 0)
                    return;
                // Only the center slot's text is affected.
                LayoutItem item = layoutItemList[0];
                if(item != null)
                    item.EnableText = value;
            }
        }
        #endregion Property

        #region Methods

        /// <summary>
        /// Play animation for click event.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        [Obsolete("Please do not use! This will be deprecated! Please use PlayMotion() instead!")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void Select()
        {
        }

        /// <summary>
        /// Play animation .
        /// </summary>
        /// <param name="motionType">motion type</param>
        /// <since_tizen> 6 </since_tizen>
        public void PlayAnimation(BannerMotionType motionType)
        {
            TNLog.I($"isFocused:{IsFocused} motionType:{motionType} itemIndex: {focusItemIndex} groupIndex: {focusGroupIndex}");

            // Each motion type maps to one private animation; any other value does nothing.
            if(motionType == BannerMotionType.PRESS_FEEDBACK)
            {
                PlayPressFeedbackAni();
            }
            else if(motionType == BannerMotionType.SELECT)
            {
                PlaySelectAni();
            }
            else if(motionType == BannerMotionType.RETURN)
            {
                PlayReturnAni();
            }

        }

        /// <summary>
        /// Update item.
        /// </summary>
        /// <param name="groupIndex">group index</param>
        /// <param name="itemIndex">item index</param>
        /// <since_tizen> 5 </since_tizen>
        public void UpdateItem(int itemIndex, int groupIndex = 0)
        {
            TNLog.I($"Update item {itemIndex} of group {groupIndex}");

            if(!IsItemIndexValid(groupIndex, itemIndex))
            {
                TNLog.W($"Invalid item index {itemIndex} in group {groupIndex}");
                return;
            }
            // When looping puts the same item into several slots, every one of those slots is
            // refreshed. Slots that hold the item only in their buffer view are not.
            foreach(LayoutItem layoutItem in layoutItemList)
            {
                if(layoutItem.attachedItem != null)
                {
                    if(layoutItem.attachedItem.groupIndex == groupIndex && layoutItem.attachedItem.itemIndex == itemIndex)
                    {
                        bridge.UpdateItem(groupIndex, itemIndex, layoutItem.currentView);
                    }
                }
            }
        }

        /// <summary>
        /// Event when focus or select event occur.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public event EventHandler<BannerEventArgs> BannerEvent
        {
            add => bannerEventHandlers += value;
            remove => bannerEventHandlers -= value;
        }

        /// <summary>
        /// Set banner bridge.
        /// </summary>
        /// <param name="bridge">AmbientBannerBridge object</param>
        /// <since_tizen> 5 </since_tizen>
        public void SetBridge(BannerViewBridge bridge)
        {
            if(bridge == null)
                return;
            this.bridge = bridge;
            // itemList is built in group order from the bridge counts; for example, groups of 2
            // and 1 items give (0,0), (0,1), (1,0). Entries are appended after whatever the list
            // already holds.
            int groupCount = bridge.GetGroupCount();
            for(int o = 0; o < groupCount; o++)
            {
                int itemCount = bridge.GetItemCount(o);
                BannerItem item = null;
                for(int i = 0; i < itemCount; i++)
                {
                    item = new BannerItem()
                    {
                        groupIndex = o,
                        itemIndex = i
                    };
                    itemList.Add(item);
                }
            }
            // The layout needs both the bridge and the attributes. If the first OnUpdate already
            // stored attrs, the layout is built here; otherwise OnUpdateForNoCurrentAttrs builds
            // it when the attributes arrive.
            if(attrs != null)
            {
                InitializeLayout();
                Load();
                Appear(flagAppearAni);
            }

            // Subscribed after the initial build, so later add, insert, remove and reset
            // notifications keep itemList in step with the bridge.
            bridge.DataChangeEvent += OnDataChange;
        }

        /// <summary>
        /// Gets banner bridge.
        /// </summary>
        /// <returns>AmbientBannerBridge object</returns>
        /// <since_tizen> 5 </since_tizen>
        public BannerViewBridge GetBridge()
        {
            return bridge;
        }

        /// <summary>
        /// Move focus.
        /// </summary>
        /// <param name="direction">direction</param>
        /// <since_tizen> 5 </since_tizen>
        public void MoveFocus(Direction direction)
        {
            TNLog.I($"[{Name}] direction: {direction}");
            // With one item or none there is nowhere to move.
            if(itemList.Count <= 1)
            {
                TNLog.W($"[{Name}] Don't support move focus, items count: {itemList.Count}");
                return;
            }

            // Under right-to-left the slots are mirrored, so the requested direction is swapped;
            // the move still goes toward the item shown on that side of the screen.
            if(SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                if(direction == Direction.Left)
                    direction = Direction.Right;
                else if(direction == Direction.Right)
                    direction = Direction.Left;
            }

            // If the current focus is not in itemList, for example still -1 before anything was
            // focused, focus goes to the first item instead of moving.
            int indexInList = GetItemIndexInList(focusGroupIndex, focusItemIndex);
            if(indexInList == -1)
            {
                SetFocus(0, 0);
                return;
            }

            if(Direction.Left == direction)
            {
                // Without looping the move stops at the list start. With looping, adding Count
                // before the modulo keeps the index non-negative: from index 0 of 5, (0 - 1 + 5) %
                // 5 = 4, the last item.
                if(indexInList - 1 >= 0 || flagLoop)
                {
                    indexInList = (indexInList - 1 + itemList.Count) % itemList.Count;
                    SetFocus(itemList[indexInList].groupIndex, itemList[indexInList].itemIndex, false);
                }
            }
            else if(Direction.Right == direction)
            {
                // From the last index 4 of 5, looping gives (4 + 1) % 5 = 0. Without looping the
                // test 5 < 5 fails and focus stays.
                if(indexInList + 1 < itemList.Count || flagLoop)
                {
                    indexInList = (indexInList + 1) % itemList.Count;
                    SetFocus(itemList[indexInList].groupIndex, itemList[indexInList].itemIndex);
                }
            }
        }

        /// <summary>
        /// Get banner layout view by index
        /// </summary>
        /// <param name="index">index</param>
        /// <returns>View item</returns>
        /// <since_tizen> 6 </since_tizen>
        public View GetLayoutView(int index)
        {
            TNLog.I($"[{Name}] index: {index}");

            // Maps a signed offset from the center onto slot order: 0 gives slot 0, 1 gives slot 2
            // (first right), -1 gives slot 1 (first left), -2 gives slot 3. Offsets beyond the
            // built slots return null. The result is the slot's content container, not the item
            // view.
            int indexInList = index >= 0 ? (2 * index) : (2 * -index - 1);
            if(indexInList < layoutItemList.Count)
            {
                LayoutItem layoutItem = layoutItemList[indexInList];
                if(layoutItem != null)
                    return layoutItem.content;
            }
            return null;
        }

        /// <summary>
        /// Shows Control with animation
        /// </summary>
        /// <param name="opacityMotionCurve">opacity motion curve</param>
        /// <param name="opacityStartTime">opacity start time</param>
        /// <param name="opacityDuration">opacity duration</param>
        /// <param name="opacityStart">opacity start</param>
        /// <param name="opacityEnd">opacity end</param>
        /// <param name="scaleMotionCurve">scale motion curve</param>
        /// <param name="scaleStartTime">scale start time</param>
        /// <param name="scaleDuration">scale duration</param>
        /// <param name="scaleStart">scale start</param>
        /// <param name="scaleEnd">scale end</param>
        /// <since_tizen> 5 </since_tizen>
        public override void ShowWithAnimation(string opacityMotionCurve = "SinInOut70", int opacityStartTime = 0, int opacityDuration = 1000, float opacityStart = 0.0f, float opacityEnd = 1.0f,
                string scaleMotionCurve = "SinInOut70", int scaleStartTime = 0, int scaleDuration = 1000, float scaleStart = 0.96f, float scaleEnd = 1.0f)
        {
            TNLog.I($"[{Name}] opacityStart: {opacityStart} opacityEnd: {opacityEnd} scaleStart: {scaleStart} scaleEnd: {scaleEnd}");
            // The base animation gets fixed start and end values of 1.0 for both opacity and
            // scale. The caller's opacity and scale start and end values go to Appear, which
            // animates each slot.
            base.ShowWithAnimation("Basic", 0, 700, 1.0f, 1.0f, "Elastic", 0, 700, 1.0f, 1.0f);
            Appear(true, opacityStart, opacityEnd, scaleStart, scaleEnd);
        }

        /// <summary>
        /// Hides Control with animation
        /// </summary>
        /// <param name="opacityMotionCurve">opacity motion curve</param>
        /// <param name="opacityStartTime">opacity start time</param>
        /// <param name="opacityDuration">opacity duration</param>
        /// <param name="opacityStart">opacity start</param>
        /// <param name="opacityEnd">opacity end</param>
        /// <param name="scaleMotionCurve">scale motion curve</param>
        /// <param name="scaleStartTime">scale start time</param>
        /// <param name="scaleDuration">scale duration</param>
        /// <param name="scaleStart">scale start</param>
        /// <param name="scaleEnd">scale end</param>
        /// <param name="autoDestroy">auto destroy</param>
        /// <since_tizen> 5 </since_tizen>
        public override void HideWithAnimation(string opacityMotionCurve = "Basic", int opacityStartTime = 0, int opacityDuration = 1000, float opacityStart = 1.0f, float opacityEnd = 0.0f,
                string scaleMotionCurve = "Out", int scaleStartTime = 0, int scaleDuration = 1000, float scaleStart = 1.0f, float scaleEnd = 0.96f, bool autoDestroy = false)
        {

            // A running appear animation is jumped to its final values before the hide starts.
            if(appearAni != null && appearAni.State == AnimationPlayer.States.Playing)
                appearAni.Stop(AnimationPlayer.EndActions.StopFinal);
            base.HideWithAnimation(opacityMotionCurve, opacityStartTime, opacityDuration, opacityStart, opacityEnd,
                scaleMotionCurve, scaleStartTime, scaleDuration, scaleStart, scaleEnd, autoDestroy);
        }

        /// <summary>
        /// The function which is called when focus is changed from other object to this object.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public override void OnFocusGained()
        {
            TNLog.I($">>>>>>>>> [{Name}] focusedItem: {focusGroupIndex},{focusItemIndex}");
            // Pending flips are finished first, so slot 0 already holds the item that gets scaled
            // and reported to the bridge.
            foreach(LayoutItem item in layoutItemList)
            {
                item.StopFocusChangeAni();
            }
            PlayFocusInOutAni(true);

            if(IsItemIndexValid(focusGroupIndex, focusItemIndex))
            {
                if(bridge != null && focusItemView != null)
                {
                    bridge.FocusChange(focusGroupIndex, focusItemIndex, focusItemView, true);
                }
            }
            // Restarts the remind cycle; ResetRemindTimer returns at once unless reminding is
            // enabled.
            ResetRemindTimer();
        }

        /// <summary>
        /// The function which is called when focus is changed from this object to other object.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public override void OnFocusLost()
        {
            TNLog.I($"[{Name}] <<<<<<<<<");
            // Everything that plays only while focused is stopped. The remind timers and animation
            // are cancelled, and a running select or return motion is jumped to its end, so the
            // shrink below starts from settled values.
            if(remindTimer != null)
                remindTimer.Stop();
            if(loopRemindTimer != null)
                loopRemindTimer.Stop();
            if(remindAni != null && remindAni.State == AnimationPlayer.States.Playing)
                remindAni.Stop(AnimationPlayer.EndActions.Cancel);
            if(selectedAni != null && selectedAni.State == AnimationPlayer.States.Playing)
                selectedAni.Stop(AnimationPlayer.EndActions.StopFinal);
            if(returnedAni != null && returnedAni.State == AnimationPlayer.States.Playing)
                returnedAni.Stop(AnimationPlayer.EndActions.StopFinal);
            foreach(LayoutItem item in layoutItemList)
            {
                item.StopFocusChangeAni();
            }
            // Scales the center back to 1.0 and closes the side slots to the normal spacing.
            PlayFocusInOutAni(false);

            if(IsItemIndexValid(focusGroupIndex, focusItemIndex))
            {
                if(bridge != null && focusItemView != null)
                {
                    bridge.FocusChange(focusGroupIndex, focusItemIndex, focusItemView, false);
                }
            }
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="type">dispose Type</param>
        /// <since_tizen> 5 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            if(disposed)
                return;
            // Explicit disposal detaches every handler, then releases detectors, timers and
            // animations. Each slot hands both of its views back to the bridge before it is
            // removed and disposed. A second call returns at once through the disposed flag.
            if(type == DisposeTypes.Explicit)
            {
                if(bridge != null) bridge.DataChangeEvent -= OnDataChange;
                UIDirectionChangedEvent -= OnUIDirectionChagned;
                if(panGestureDetector != null)
                {
                    panGestureDetector.Detected -= OnPanGestureDetected;
                    panGestureDetector.Dispose();
                    panGestureDetector = null;
                }
                if(tapGestureDetector != null)
                {
                    tapGestureDetector.Detected -= OnTapGestureDetected;
                    tapGestureDetector.Dispose();
                    tapGestureDetector = null;
                }
                if(loopRemindTimer != null)
                {
                    loopRemindTimer.Tick -= OnLoopReminderTimer;
                    loopRemindTimer.Stop();
                    loopRemindTimer.Dispose();
                    loopRemindTimer = null;
                }
                if(remindTimer != null)
                {
                    remindTimer.Tick -= OnReminderTimer;
                    remindTimer.Stop();
                    remindTimer.Dispose();
                    remindTimer = null;
                }
                if(remindAni != null)
                {
                    remindAni.Finished -= OnRemindAniFinished;
                    remindAni.Stop(AnimationPlayer.EndActions.Cancel);
                    remindAni.Dispose();
                    remindAni = null;
                }
                if(selectedAni != null)
                {
                    selectedAni.Stop(AnimationPlayer.EndActions.Cancel);
                    selectedAni.Dispose();
                    selectedAni = null;
                }
                if(returnedAni != null)
                {
                    returnedAni.Stop(AnimationPlayer.EndActions.Cancel);
                    returnedAni.Dispose();
                    returnedAni = null;
                }
                if(scrollTimer != null)
                {
                    scrollTimer.Tick -= OnScrollTimerTick;
                    scrollTimer.Stop();
                    scrollTimer.Dispose();
                    scrollTimer = null;
                }
                if(focusInOutAni != null)
                {
                    focusInOutAni.Stop(AnimationPlayer.EndActions.Cancel);
                    focusInOutAni.Dispose();
                    focusInOutAni = null;
                }
                if(appearAni != null)
                {
                    appearAni.Stop(AnimationPlayer.EndActions.Cancel);
                    appearAni.Dispose();
                    appearAni = null;
                }
                // UnloadItem and UnloadBufferItem return the current and buffer views to the
                // bridge with the indices of the items they showed.
                foreach(LayoutItem layoutItem in layoutItemList)
                {
                    UnloadItem(layoutItem);
                    UnloadBufferItem(layoutItem);
                    if(itemGroup != null)
                        itemGroup.Remove(layoutItem);
                    layoutItem.Dispose();
                }
                layoutItemList.Clear();
                if(itemGroup != null)
                {
                    this.Remove(itemGroup);
                    itemGroup.Dispose();
                    itemGroup = null;
                }
            }

            base.Dispose(type);
        }

        /// <summary>
        /// The function which is called when Control::Update is finished, in order to update attributes.
        /// </summary>
        /// <param name="attrs">Attributes object</param>
        /// <since_tizen> 5 </since_tizen>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.D($"[{Name}] Width: {SizeWidth} Height: {SizeHeight}");

            // The first update stores the attributes and applies them. Later updates apply only
            // when both the old and new objects are Banner.Attributes, and then only the fields
            // that changed.
            if(this.attrs == null)
            {
                this.attrs = attrs;
                OnUpdateForNoCurrentAttrs(attrs);
            }
            else
            {
                {
                    Banner.Attributes currentAttrs = this.attrs as Banner.Attributes;
                    Banner.Attributes newAttrs = attrs as Banner.Attributes;
                    if(currentAttrs != null && newAttrs != null)
                    {
                        OnUpdateForHasCurrentAttrs(currentAttrs, ref newAttrs);
                    }
                }
            }
        }

        /// <summary>
        /// The function which is called when Control::Update is finished, but there is no attributes so far.
        /// </summary>
        /// <param name="attrs">Attributes to be updated</param>
        private void OnUpdateForNoCurrentAttrs(Control.Attributes attrs)
        {
            // Fields already set through properties keep their values; only null fields are filled
            // from the attributes.
            Attributes currentAttrs = attrs as Attributes;
            if(currentAttrs != null)
            {
                if(normalItemSpacing == null && currentAttrs.NormalItemSpacing != null)
                    normalItemSpacing = currentAttrs.NormalItemSpacing;
                if(focusItemSpacing == null && currentAttrs.FocusItemSpacing != null)
                    focusItemSpacing = currentAttrs.FocusItemSpacing;
                if(normalItemScaleFactor == null && currentAttrs.NormalItemScaleFactor != null)
                    normalItemScaleFactor = currentAttrs.NormalItemScaleFactor;
                if(focusItemScaleFactor == null && currentAttrs.FocusItemScaleFactor != null)
                    focusItemScaleFactor = currentAttrs.FocusItemScaleFactor;
                if(normalMaskStrokeColor == null && currentAttrs.NormalMaskStrokeColor != null)
                    normalMaskStrokeColor = currentAttrs.NormalMaskStrokeColor;
                if(normalMaskStrokeWidth == null && currentAttrs.NormalMaskStrokeWidth != null)
                    normalMaskStrokeWidth = currentAttrs.NormalMaskStrokeWidth;
                    // Unlike the fields above, these three are assigned without a null check. They
                    // always take the attributes' values, which may be null. The three focus mask
                    // fields further down are assigned the same way.
                    normalMaskImageURL = currentAttrs.NormalMaskImageURL;
                    normalMaskImageBorder = currentAttrs.NormalMaskImageBorder;
                    normalMaskImageAttrs = currentAttrs.NormalMaskImageAttrs;
                if(focusMaskStrokeColor == null && currentAttrs.FocusMaskStrokeColor != null)
                    focusMaskStrokeColor = currentAttrs.FocusMaskStrokeColor;
                if(focusMaskStrokeWidth == null && currentAttrs.FocusMaskStrokeWidth != null)
                    focusMaskStrokeWidth = currentAttrs.FocusMaskStrokeWidth;
                    focusMaskImageURL = currentAttrs.FocusMaskImageURL;
                    focusMaskImageBorder = currentAttrs.FocusMaskImageBorder;
                focusMaskImageAttrs = currentAttrs.FocusMaskImageAttrs;
                // The font size comes from the text attributes only when TextFontSize was not set
                // first.
                if(textFontSize == null && currentAttrs.TextAttrs != null)
                    textFontSize = currentAttrs.TextAttrs.PointSize;
                // If SetBridge already ran, this is the point where both inputs exist, so the
                // layout is built, filled and shown here.
                if(bridge != null)
                {
                    InitializeLayout();
                    Load();
                    Appear(flagAppearAni);
                }
            }
        }

        private void OnUpdateForHasCurrentAttrs(Attributes currentAttrs, ref Attributes newAttrs)
        {
            // Mask updates apply only while masks are enabled and slots exist. For focus and for
            // normal masks separately, only the first changed form is applied, in the order image
            // attributes, legacy URL, stroke. New values are also written back into currentAttrs
            // so the next update compares against them.
            if(flagMask && layoutItemList.Count > 0)
            {
                if(newAttrs.FocusMaskImageAttrs != null && newAttrs.FocusMaskImageAttrs.ResourceURL != null)
                {
                    TNLog.D($"Update focusMaskImageAttrs.ResourceURL: {newAttrs.FocusMaskImageAttrs.ResourceURL} Opacity: {newAttrs.FocusMaskImageAttrs.Opacity}");
                    currentAttrs.FocusMaskImageAttrs = focusMaskImageAttrs = newAttrs.FocusMaskImageAttrs;
                    // The focus mask appears only on slot 0 and only while focused. When
                    // unfocused, the new value is just stored, and PlayFocusInOutAni applies it on
                    // the next focus gain.
                    if(IsFocused)
                        ApplyAttributes(layoutItemList[0].maskBG, focusMaskImageAttrs);
                }
                else if(newAttrs.FocusMaskImageURL != null && false == newAttrs.FocusMaskImageURL.Equals(currentAttrs.FocusMaskImageURL))
                {
                    TNLog.D("Update FocusMaskImageURL: " + newAttrs.FocusMaskImageURL);
                    currentAttrs.FocusMaskImageURL = focusMaskImageURL = newAttrs.FocusMaskImageURL;
                    currentAttrs.FocusMaskImageBorder = focusMaskImageBorder = newAttrs.FocusMaskImageBorder;
                    if(IsFocused)
                    {
                        layoutItemList[0].maskBG.ResourceUrl = focusMaskImageURL;
                        layoutItemList[0].maskBG.Border = focusMaskImageBorder;
                    }
                }
                else if(newAttrs.FocusMaskStrokeColor != null && false == newAttrs.FocusMaskStrokeColor.Equals(currentAttrs.FocusMaskStrokeColor)
                    || (newAttrs.FocusMaskStrokeWidth != null && false == newAttrs.FocusMaskStrokeWidth.Equals(currentAttrs.FocusMaskStrokeWidth)))
                {
                    // The condition above reads as color changed or width changed, because &&
                    // binds tighter than ||. Whichever of the two changed, both color and width
                    // are taken from the new attributes.
                    currentAttrs.FocusMaskStrokeColor = focusMaskStrokeColor = newAttrs.FocusMaskStrokeColor;
                    currentAttrs.FocusMaskStrokeWidth = focusMaskStrokeWidth = newAttrs.FocusMaskStrokeWidth;
                    if(IsFocused)
                    {
                        PropertyMap backgroundMap = new PropertyMap();
                        backgroundMap.Add(Visual.Property.Type, new PropertyValue((int)Visual.Type.Border))
                            .Add(BorderVisualProperty.Color, new PropertyValue(focusMaskStrokeColor))
                            .Add(BorderVisualProperty.Size, new PropertyValue(focusMaskStrokeWidth ?? 1.0f));
                        layoutItemList[0].maskBG.Image = backgroundMap;
                    }
                }

                // While focused, slot 0 carries the focus mask, so the normal mask starts at slot
                // 1. When unfocused, every slot, the center included, gets the normal mask.
                int offset = (IsFocused ? 1 : 0);

                if(newAttrs.NormalMaskImageAttrs != null && newAttrs.NormalMaskImageAttrs.ResourceURL != null)
                {
                    TNLog.D($"Update normalMaskImageAttrs.ResourceURL: {newAttrs.NormalMaskImageAttrs.ResourceURL} Opacity: {newAttrs.NormalMaskImageAttrs.Opacity}");
                    currentAttrs.NormalMaskImageAttrs = normalMaskImageAttrs = newAttrs.NormalMaskImageAttrs;
                    for(int i = offset; i < layoutItemList.Count; i++)
                    {
                        ApplyAttributes(layoutItemList[i].maskBG, normalMaskImageAttrs);
                    }
                }
                else if(newAttrs.NormalMaskImageURL != null && false == newAttrs.NormalMaskImageURL.Equals(currentAttrs.NormalMaskImageURL))
                {
                    TNLog.D("Update NormalMaskImageURL: " + newAttrs.NormalMaskImageURL);
                    currentAttrs.NormalMaskImageURL = normalMaskImageURL = newAttrs.NormalMaskImageURL;
                    currentAttrs.NormalMaskImageBorder = normalMaskImageBorder = newAttrs.NormalMaskImageBorder;
                    for(int i = offset; i < layoutItemList.Count; i++)
                    {
                        layoutItemList[i].maskBG.ResourceUrl = normalMaskImageURL;
                        layoutItemList[i].maskBG.Border = normalMaskImageBorder;
                    }
                }
                else if(newAttrs.NormalMaskStrokeColor != null && false == newAttrs.NormalMaskStrokeColor.Equals(currentAttrs.NormalMaskStrokeColor)
                    || (newAttrs.NormalMaskStrokeWidth != null && false == newAttrs.NormalMaskStrokeWidth.Equals(currentAttrs.NormalMaskStrokeWidth)))
                {
                    currentAttrs.NormalMaskStrokeColor = normalMaskStrokeColor = newAttrs.NormalMaskStrokeColor;
                    currentAttrs.NormalMaskStrokeWidth = normalMaskStrokeWidth = newAttrs.NormalMaskStrokeWidth;
                    for(int i = offset; i < layoutItemList.Count; i++)
                    {
                        PropertyMap backgroundMap = new PropertyMap();
                        backgroundMap.Add(Visual.Property.Type, new PropertyValue((int)Visual.Type.Border))
                            .Add(BorderVisualProperty.Color, new PropertyValue(normalMaskStrokeColor))
                            .Add(BorderVisualProperty.Size, new PropertyValue(normalMaskStrokeWidth ?? 1.0f));
                        layoutItemList[i].maskBG.Image = backgroundMap;
                    }
                }
            }
            // The stored TextFontSize overwrites the PointSize of the incoming text attributes,
            // modifying that object in place, before they are applied to both labels of every
            // slot.
            if(newAttrs.TextAttrs != null)
            {
                foreach(LayoutItem layoutItem in layoutItemList)
                {
                    newAttrs.TextAttrs.PointSize = this.textFontSize;
                    ApplyAttributes(layoutItem.currentText, newAttrs.TextAttrs);
                    ApplyAttributes(layoutItem.bufferText, newAttrs.TextAttrs);
                }
            }
        }

        /// <summary>
        /// Initialize banner layout
        /// </summary>
        private void InitializeLayout()
        {
            // Requires the bridge, the attributes and at least one group, and runs only once: any
            // later call returns while slots exist.
            if(bridge == null || attrs == null || bridge.GetGroupCount() == 0)
                return;
            if(layoutItemList.Count != 0)
                return;
            TNLog.I($"[{Name}] Create layout items.");
            // Every slot takes the size of the first item of the first group, so all slots are the
            // same size.
            Size normalItemSize = bridge.GetNormalSize(0, 0);
            float totalWidth = 0;
            float offset = 0;
            int i = 0;

            // The spacing depends on whether the banner is focused at build time.
            // PlayFocusInOutAni recomputes the positions whenever focus changes.
            float itemSpacing = IsFocused ? focusItemSpacing ?? default(int) : normalItemSpacing ?? default(int);
            TNLog.I($"[{Name}] itemSpacing: {itemSpacing}."
                + $"focusItemSpacing: {focusItemSpacing} "
                + $"normalItemSpacing: {normalItemSpacing}");
            // Slots are added until the summed slot widths plus two spacings per round reach the
            // banner width, and the center is always created. For width 400, spacing 20 and a
            // banner 1920 wide: round 0 gives 440, round 1 adds a pair for 1280, round 2 reaches
            // 2120, so the layout has 5 slots.
            do
            {
                if(i == 0)
                {
                    LayoutItem layoutItemM = new LayoutItem()
                    {
                        Name = "LayoutItem-M",
                        Size = normalItemSize
                    };
                    InitLayoutItem(layoutItemM);
                    // The center slot's text follows the focus-text flag; the side slots follow
                    // the normal-text flag.
                    layoutItemM.EnableText = flagFocusText;
                    itemGroup.Add(layoutItemM);
                    layoutItemM.rect.Width = normalItemSize.Width;
                    layoutItemM.rect.Height = normalItemSize.Height;
                    layoutItemList.Add(layoutItemM);
                    totalWidth += normalItemSize.Width;
                    layoutItemM.layoutIndex = 0;
                    tapGestureDetector.Attach(layoutItemM);

                    // When built while focused, the center gets the focus mask at once and the
                    // side slots are pushed outward by offset.
                    if(IsFocused)
                    {
                        if(flagMask)
                        {
                            if(focusMaskImageAttrs != null)
                            {
                                ApplyAttributes(layoutItemM.maskBG, focusMaskImageAttrs);
                            }
                            else if(focusMaskImageURL != null)
                            {
                                layoutItemM.maskBG.ResourceUrl = focusMaskImageURL;
                                layoutItemM.maskBG.Border = focusMaskImageBorder;
                            }
                            else if(focusMaskStrokeColor != null)
                            {
                                PropertyMap backgroundMap = new PropertyMap();
                                backgroundMap.Add(Visual.Property.Type, new PropertyValue((int)Visual.Type.Border))
                                    .Add(BorderVisualProperty.Color, new PropertyValue(focusMaskStrokeColor))
                                    .Add(BorderVisualProperty.Size, new PropertyValue(focusMaskStrokeWidth ?? 1.0f));

                                layoutItemM.maskBG.Image = backgroundMap;
                            }
                        }
                        // offset is half the width the center gains from the focus scale plus half
                        // the width a side slot gains from the normal scale, each part truncated
                        // to an integer. For width 400, focus 1.2 and normal 1.0: 400 * 0.2 / 2 =
                        // 40 plus 0, so offset is 40.
                        float focusItemScaleFactor = this.focusItemScaleFactor ?? 1.0f;
                        offset = (int)(normalItemSize.Width * (focusItemScaleFactor - 1) / 2);
                        float normalItemScaleFactor = this.normalItemScaleFactor ?? 1.0f;
                        offset += (int)(normalItemSize.Width * (normalItemScaleFactor - 1) / 2);

                        TNLog.D($"[{Name}] offset: {offset}.");
                    }
                }
                else
                {
                    LayoutItem layoutItemL = new LayoutItem()
                    {
                        Name = "LayoutItem-L" + i.ToString(),
                        Size = normalItemSize
                    };
                    InitLayoutItem(layoutItemL);
                    layoutItemL.EnableText = flagNormalText;
                    itemGroup.Add(layoutItemL);
                    layoutItemL.rect.Width = normalItemSize.Width;
                    layoutItemL.rect.Height = normalItemSize.Height;
                    // rect.X is the slot's left-to-right distance from the center; rtZoomFactor
                    // mirrors it when it is applied. With width 400, spacing 20 and offset 40, the
                    // first left slot gets -(420) * 1 - 40 = -460 and the second gets -880.
                    layoutItemL.rect.X = -(normalItemSize.Width + itemSpacing) * i - offset;
                    layoutItemList.Add(layoutItemL);
                    totalWidth += normalItemSize.Width;
                    // The signed distance from the center in slots, which the tap handler adds to
                    // the focused list position.
                    layoutItemL.layoutIndex = -i;
                    tapGestureDetector.Attach(layoutItemL);

                    LayoutItem layoutItemR = new LayoutItem()
                    {
                        Name = "LayoutItem-R" + i.ToString(),
                        Size = normalItemSize
                    };

                    InitLayoutItem(layoutItemR);
                    layoutItemR.EnableText = flagNormalText;
                    itemGroup.Add(layoutItemR);
                    layoutItemR.rect.Width = normalItemSize.Width;
                    layoutItemR.rect.Height = normalItemSize.Height;
                    layoutItemR.rect.X = (normalItemSize.Width + itemSpacing) * i + offset;
                    layoutItemList.Add(layoutItemR);
                    totalWidth += normalItemSize.Width;
                    layoutItemR.layoutIndex = i;
                    tapGestureDetector.Attach(layoutItemR);
                }
                ++i;
                totalWidth += itemSpacing * 2;
            } while(totalWidth < SizeWidth);
        }

        /// <summary>
        /// Initialize layout item
        /// </summary>
        /// <param name="layoutItem">Layout item</param>
        private void InitLayoutItem(LayoutItem layoutItem)
        {
            // Does nothing until both the bridge and the attributes exist. The slot gets the
            // normal mask; InitializeLayout or PlayFocusInOutAni later gives slot 0 the focus
            // mask.
            if(layoutItem != null && bridge != null && attrs != null)
            {
                Banner.Attributes currentAttrs = this.attrs as Banner.Attributes;
                if(currentAttrs != null)
                {
                    if(flagMask)
                    {
                        if(normalMaskImageAttrs != null)
                        {
                            TNLog.D($"[{Name}-{layoutItem.Name}] normalMaskImageAttrs..ResourceURL: {normalMaskImageAttrs.ResourceURL} Opacity: {normalMaskImageAttrs.Opacity}");
                            ApplyAttributes(layoutItem.maskBG, normalMaskImageAttrs);
                        }
                        else if(normalMaskImageURL != null)
                        {
                            TNLog.D($"[{Name}-{layoutItem.Name}] normalMaskImageURL: {normalMaskImageURL}");
                            layoutItem.maskBG.ResourceUrl = normalMaskImageURL;
                            layoutItem.maskBG.Border = normalMaskImageBorder;
                        }
                        else if(normalMaskStrokeColor != null)
                        {
                            TNLog.D($"[{Name}-{layoutItem.Name}] NormalMaskStroke Color: ({normalMaskStrokeColor.R}, {normalMaskStrokeColor.G}, {normalMaskStrokeColor.B}, {normalMaskStrokeColor.A}) Width: {normalMaskStrokeWidth}");

                            PropertyMap backgroundMap = new PropertyMap();
                            backgroundMap.Add(Visual.Property.Type, new PropertyValue((int)Visual.Type.Border))
                                .Add(BorderVisualProperty.Color, new PropertyValue(normalMaskStrokeColor))
                                .Add(BorderVisualProperty.Size, new PropertyValue(normalMaskStrokeWidth ?? 1.0f));
                            layoutItem.maskBG.Image = backgroundMap;
                        }
                        layoutItem.maskBG.Show();
                    }
                    // Both labels get the spacing because they trade roles after each flip.
                    layoutItem.currentText.PositionY = textSpacing;
                    layoutItem.bufferText.PositionY = textSpacing;
                    if(currentAttrs.TextAttrs != null)
                    {
                        // The shared TextAttrs object receives the current font size before it is
                        // applied, so a size set through TextFontSize wins.
                        currentAttrs.TextAttrs.PointSize = this.textFontSize;
                        ApplyAttributes(layoutItem.currentText, currentAttrs.TextAttrs);
                        ApplyAttributes(layoutItem.bufferText, currentAttrs.TextAttrs);
                    }
                }
            }
        }

        private void Initialize()
        {
            // Side slots and views sliding past the edges are clipped to the banner's bounds.
            ClippingMode = ClippingModeType.ClipToBoundingBox;

            // itemGroup is anchored at the top center, and the slots are centered in it, so each
            // slot's X is an offset from the horizontal middle. Its height follows the slots.
            itemGroup = new View()
            {
                Name = "ItemGroup",
                ParentOrigin = ParentOrigin.TopCenter,
                PivotPoint = PivotPoint.TopCenter,
                PositionUsesPivotPoint = true,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FitToChildren
            };
            Add(itemGroup);

            // A direction change moves the side slots to their mirrored positions.
            UIDirectionChangedEvent += OnUIDirectionChagned;

            // Pan is detected horizontally on the whole group. Taps are detected per slot, because
            // InitializeLayout attaches each slot, so the tap handler knows which slot was hit.
            panGestureDetector = new PanGestureDetector();
            panGestureDetector.AddDirection(PanGestureDetector.DirectionHorizontal);
            panGestureDetector.Attach(itemGroup);
            panGestureDetector.Detected += OnPanGestureDetected;

            tapGestureDetector = new TapGestureDetector();
            tapGestureDetector.Detected += OnTapGestureDetected;
        }

        private void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            // Only the finished gesture moves focus, once per swipe. A negative X velocity, a
            // swipe to the left, moves to the next item; a positive one moves to the previous
            // item; zero does nothing.
            if(e.PanGesture.State == Gesture.StateType.Started)
                return;
            else if(e.PanGesture.State == Gesture.StateType.Finished)
            {
                TNLog.I($"*Pan* State:{e.PanGesture.State} Displacement.x:{e.PanGesture.Displacement.X} Velocity.x:{e.PanGesture.Velocity.X} ScreenPosition.x:{e.PanGesture.ScreenPosition.X}");

                if(e.PanGesture.Velocity.X < 0)
                {
                    MoveFocus(Direction.Right);
                }
                else if(e.PanGesture.Velocity.X > 0)
                {
                    MoveFocus(Direction.Left);
                }
            }
        }

        private void OnTapGestureDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            LayoutItem layoutItem = e.View as LayoutItem;
            if(layoutItem == null)
                return;

            TNLog.I($"*Tap* {layoutItem.Name} layoutItem.layoutIndex: {layoutItem.layoutIndex}");
            // The tapped slot's signed offset is added to the focused list position. With 5 items
            // and focus at list index 2, tapping the second left slot (layoutIndex -2) gives (2 -
            // 2 + 5) % 5 = 0, and tapping the first right slot gives 3.
            int indexInList = GetItemIndexInList(focusGroupIndex, focusItemIndex);
            indexInList = (indexInList + layoutItem.layoutIndex + itemList.Count) % itemList.Count;

            int selectedGroupIndex = itemList[indexInList].groupIndex;
            int selectedItemIndex = itemList[indexInList].itemIndex;

            // Focus is handed to TouchFocusManager with the tapped item's indices. The
            // ItemSelected event then carries the group in param[0] and the item in param[1].
            TouchFocusManager.Instance.SetFocus(this, selectedGroupIndex, selectedItemIndex);

            BannerEventArgs eventArgs = new BannerEventArgs();
            eventArgs.EventType = BannerEventType.ItemSelected;
            eventArgs.param[0] = selectedGroupIndex;
            eventArgs.param[1] = selectedItemIndex;
            bannerEventHandlers?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Called when key event is received.
        /// Callback can be set by using KeyEvent property from Control class.
        /// </summary>
        /// <param name="key">Key event.</param>
        /// <returns>True if the event is handled.</returns>
        /// <since_tizen> 5 </since_tizen>
        public override bool OnKey(Key key)
        {
            // Only key-down events are handled. Return with press feedback on plays the select
            // sound and the press animation and raises ItemSelected for the focused item; with the
            // flag off it does nothing. The method returns false in every case, so the key is
            // never reported as handled.
            if(key.State != Key.StateType.Down)
                return false;

            switch(key.KeyPressedName)
            {
                case "Return":
                    {
                        if(flagPressFeedback == false)
                        {
                            break;
                        }
                        AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
                        PlayPressFeedbackAni();
                        BannerEventArgs eventArgs = new BannerEventArgs();
                        eventArgs.EventType = BannerEventType.ItemSelected;
                        eventArgs.param[0] = focusGroupIndex;
                        eventArgs.param[1] = focusItemIndex;
                        bannerEventHandlers?.Invoke(this, eventArgs);
                    }
                    break;
            }
            return false;
        }

        private bool IsGroupIndexValid(int groupIndex)
        {
            if(bridge == null)
            {
                TNLog.W("AmbientBannerBridge object is null !");
                return false;
            }

            // Valid means 0 <= groupIndex < the bridge's group count; with no bridge, no index is
            // valid.
            int groupCnt = bridge.GetGroupCount();
            if(groupIndex >= 0 && groupIndex < groupCnt)
                return true;
            return false;
        }

        private bool IsItemIndexValid(int groupIndex, int itemIndex)
        {
            if(bridge == null)
            {
                TNLog.W("AmbientBannerBridge object is null !");
                return false;
            }

            if(IsGroupIndexValid(groupIndex) == false)
            {
                TNLog.W($"Invalid group index {groupIndex}");
                return false;
            }

            // Checked against the bridge's current count, not against itemList, which can lag
            // during a data change.
            int itemCount = bridge.GetItemCount(groupIndex);
            if(itemIndex >= 0 && itemIndex < itemCount)
                return true;
            return false;
        }

        private int GetItemIndexInList(int groupIndex, int itemIndex)
        {
            if(bridge == null)
            {
                TNLog.W("AmbientBannerBridge object is null !");
                return -1;
            }

            // The expected position is the sum of the earlier groups' counts plus itemIndex: with
            // groups of 3 and 2 items, (1, 1) maps to 3 + 1 = 4. If the entry there does not carry
            // the same group and item, the result is -1, which is how a mismatched itemList shows
            // up.
            int indexInList = 0;
            int groupCnt = bridge.GetGroupCount();
            for(int i = 0; i < groupCnt; i++)
            {
                int itemCnt = bridge.GetItemCount(i);
                if(i == groupIndex)
                {
                    indexInList += itemIndex;
                    if(indexInList >= itemList.Count)
                    {
                        TNLog.W($"Invalid index: {indexInList}, itemList.Count: {itemList.Count} !");
                        return -1;
                    }
                    if(itemList[indexInList].groupIndex != groupIndex || !(itemList[indexInList].itemIndex == itemIndex))
                    {
                        TNLog.W($"Invalid itemList[{indexInList}].groupIndex: {itemList[indexInList].groupIndex}, itemList[{indexInList}].itemIndex: {itemList[indexInList].itemIndex} !");
                        return -1;
                    }

                    TNLog.D($"[{Name}] groupIndex: {groupIndex}, itemIndex: {itemIndex} indexInList: {indexInList}/{itemList.Count}");
                    return indexInList;
                }
                else
                {
                    indexInList += itemCnt;
                }
            }
            // Reached only when groupIndex is not below the bridge's group count, for example -1.
            // The scan then starts past the total count the bridge reports, so it can match only
            // entries beyond that total.
            for(int i = indexInList; i < itemList.Count; i++)
            {
                if(itemList[i].groupIndex == groupIndex && itemList[i].itemIndex == itemIndex)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Load layout items by focus. Items are located around focused item.
        /// </summary>
        /// <param name="groupIndex">group index</param>
        /// <param name="itemIndex">item index</param>
        /// <returns>True if the event is handled, else false.</returns>
        private bool LoadLayoutItems(int groupIndex, int itemIndex)
        {
            TNLog.I($"[{Name}] Reload layout items. groupIndex: {groupIndex}, itemIndex: {itemIndex} layout count: {layoutItemList.Count}");
            // Returns false without loading anything when there is no bridge, no slot, or the item
            // is not in itemList.
            if(bridge == null)
            {
                TNLog.W("AmbientBannerBridge object is null !");
                return false;
            }

            if(layoutItemList.Count == 0)
            {
                return false;
            }

            int indexInList = GetItemIndexInList(groupIndex, itemIndex);
            if(indexInList == -1)
            {
                return false;
            }

            TNLog.D($"groupIndex: {groupIndex}, itemIndex: {itemIndex} index: {indexInList}/{itemList.Count}");
            // A single item never wraps, so it is not repeated in the side slots.
            bool loop = (itemList.Count != 1) && flagLoop;

            int i = 0;
            // Slot 0 gets the target item. The loop then walks outward one step per round, filling
            // the left slot with the item j positions before and the right slot with the item j
            // positions after, in the L, R order of layoutItemList.
            LoadItem(layoutItemList[i++], itemList[indexInList]);
            for(int j = 1; j <= layoutItemList.Count / 2; j++)
            {
                int itemListIndex = indexInList - j;
                // Wrapping adds Count once: with 5 items and the target at index 0, the first left
                // slot shows index 4 and the second shows index 3. Without wrapping, a negative
                // position leaves the slot unloaded.
                if(itemListIndex < 0 && loop)
                {
                    itemListIndex = (itemListIndex + itemList.Count) % itemList.Count;
                }
                TNLog.D($"loop: {loop} L: {itemListIndex}");
                if(itemListIndex >= 0)
                {
                    LoadItem(layoutItemList[i++], itemList[itemListIndex]);
                }
                else
                {
                    UnloadItem(layoutItemList[i++]);
                }

                itemListIndex = indexInList + j;
                // With 3 items, the target at index 2 and looping on, the first right slot shows
                // (2 + 1) % 3 = 0. With few items the same item can fill several slots.
                if(itemListIndex >= itemList.Count && loop)
                {
                    itemListIndex = itemListIndex % itemList.Count;
                }
                TNLog.D($"loop: {loop} R: {itemListIndex}");
                if(itemListIndex < itemList.Count)
                {
                    LoadItem(layoutItemList[i++], itemList[itemListIndex]);
                }
                else
                {
                    UnloadItem(layoutItemList[i++]);
                }
            }
            return true;
        }

        /// <summary>
        /// Load buffered items when updating.
        /// </summary>
        /// <param name="groupIndex">group index</param>
        /// <param name="itemIndex">item index</param>
        private void LoadBufferItems(int groupIndex, int itemIndex)
        {
            // Same walk as LoadLayoutItems, but it fills each slot's buffer view, which
            // PlayFlipAni fades in. The current views stay untouched until each flip ends and
            // swaps the pair.
            TNLog.I($"[{Name}] Reload buffer items. groupIndex: {groupIndex}, itemIndex: {itemIndex} layout count: {layoutItemList.Count}");
            if(bridge == null)
            {
                TNLog.W("AmbientBannerBridge object is null !");
                return;
            }

            if(layoutItemList.Count == 0 || itemList.Count == 0)
            {
                return;
            }

            int indexInList = GetItemIndexInList(groupIndex, itemIndex);
            if(indexInList == -1)
            {
                return;
            }
            TNLog.D($"groupIndex: {groupIndex}, itemIndex: {itemIndex} index: {indexInList}/{itemList.Count}");
            bool loop = (itemList.Count != 1) && flagLoop;

            int i = 0;
            LoadBufferItem(layoutItemList[i++], itemList[indexInList]);
            for(int j = 1; j <= layoutItemList.Count / 2; j++)
            {
                int itemListIndex = indexInList - j;
                if(itemListIndex < 0 && loop)
                {
                    itemListIndex = (itemListIndex + itemList.Count) % itemList.Count;
                }
                TNLog.D($"loop: {loop} L: {itemListIndex}");
                if(itemListIndex >= 0)
                {
                    LoadBufferItem(layoutItemList[i++], itemList[itemListIndex]);
                }
                else
                {
                    UnloadBufferItem(layoutItemList[i++]);
                }

                itemListIndex = indexInList + j;
                if(itemListIndex >= itemList.Count && loop)
                {
                    itemListIndex %= itemList.Count;
                }
                TNLog.D($"loop: {loop} R: {itemListIndex}");
                if(itemListIndex < itemList.Count)
                {
                    LoadBufferItem(layoutItemList[i++], itemList[itemListIndex]);
                }
                else
                {
                    UnloadBufferItem(layoutItemList[i++]);
                }
            }
        }

        /// <summary>
        /// Load
        /// </summary>
        private void Load()
        {
            // Fills the slots around the stored focus and reports slot 0's view as focused. The
            // bridge is dereferenced without a null check. While the focus indices are still -1
            // the lookup fails, no slot is filled and ChangeFocus runs with a null view.
            if(attrs == null)
                return;
            // Without groups, InitializeLayout created no slot, so slot 0 below would not exist.
            if(bridge.GetGroupCount() == 0)
            {
                return;
            }
            TNLog.I($"[{Name}] Load Items.");
            LoadLayoutItems(focusGroupIndex, focusItemIndex);
            ChangeFocus(focusGroupIndex, focusItemIndex, layoutItemList[0].currentView);
        }

        /// <summary>
        /// Load View to layout item
        /// </summary>
        /// <param name="layoutItem">Layout item (target)</param>
        /// <param name="item">banner item (source)</param>
        private void LoadItem(LayoutItem layoutItem, BannerItem item)
        {
            if(layoutItem == null || item == null)
            {
                TNLog.W($"Load {layoutItem} to {item} !");
                return;
            }
            if(bridge == null)
            {
                TNLog.W("AmbientBannerBridge object is null !");
                return;
            }
            // Compares BannerItem objects by reference: if this slot already shows the same
            // object, nothing is reloaded.
            if(layoutItem.attachedItem == item)
            {
                TNLog.W($"Item {item.groupIndex},{item.itemIndex} Already attached !");
                return;
            }

            TNLog.D($"[{Name}-{layoutItem.Name}] item groupIndex: {item.groupIndex}, itemIndex: {item.itemIndex}");

            // A running flip is finished first, so current and buffer are already swapped before
            // this slot's current view is replaced.
            layoutItem.StopFocusChangeAni();

            int viewType = bridge.GetItemType(item.groupIndex, item.itemIndex);
            // Views are reused only for the same type. A different type returns the old view to
            // the bridge and asks for a new one; the same type asks the bridge to rebind the
            // existing view to the new item.
            if(layoutItem.currentViewType != viewType)
            {
                UnloadItem(layoutItem);
            }

            if(layoutItem.currentView == null)
            {
                layoutItem.currentView = bridge.GetItemView(item.groupIndex, item.itemIndex);
                if(layoutItem.currentView == null)
                {
                    TNLog.W($"Load item {item.groupIndex},{item.itemIndex} currentView is null !!");
                    return;
                }
                layoutItem.currentViewType = viewType;

                layoutItem.content.Add(layoutItem.currentView);
            }
            else
            {
                bridge.UpdateItem(item.groupIndex, item.itemIndex, layoutItem.currentView);
            }
            // The mask is raised above the view just added so it stays on top.
            layoutItem.maskBG.RaiseToTop();
            layoutItem.currentView.ParentOrigin = ParentOrigin.Center;
            layoutItem.currentView.PivotPoint = PivotPoint.Center;
            layoutItem.currentView.PositionUsesPivotPoint = true;
            // The item view is 60 wider and 34 taller than the slot and centered on it, so a 400 x
            // 225 slot holds a 460 x 259 view. The content container clips it to the slot.
            layoutItem.currentView.Size = new Size(layoutItem.rect.Width + 60, layoutItem.rect.Height + 34, 0);

            Control control = layoutItem.currentView as Control;
            if(control != null)
            {
                // Voice control gets the group as X index and the item as Y index, with this
                // banner as target. Side slots lose voice touch while normal text is disabled; the
                // center slot always keeps it.
                control.VoiceIndex.TargetControl = this;
                control.VoiceIndex.IndexOfXAxis = item.groupIndex;
                control.VoiceIndex.IndexOfYAxis = item.itemIndex;
                if(layoutItem != layoutItemList[0] && flagNormalText == false)
                {
                    control.StateVoiceTouchEnable = false;
                }
                else
                {
                    control.StateVoiceTouchEnable = true;
                }
                TNLog.I(String.Format($"[Name : {Name}] item {control.Name} on {layoutItem.Name} StateVoiceTouchEnable set to {control.StateVoiceTouchEnable}"));
            }
            else
            {
                TNLog.I(String.Format($"[Name : {Name}] Item view is not Control class"));
            }

            string currentText = bridge.GetTextString(item.groupIndex, item.itemIndex);
            if(currentText != null)
            {
                layoutItem.currentText.Text = currentText;
                // Text shows for the focused item when focus text is on, and for any other item
                // when normal text is on. The check uses the stored focus indices, which
                // InsertItem and DeleteItem update before they reload. A null text hides the
                // label.
                if(((item.groupIndex == focusGroupIndex && item.itemIndex == focusItemIndex) && flagFocusText == true)
                    || ((item.groupIndex != focusGroupIndex || item.itemIndex != focusItemIndex) && flagNormalText == true))
                {
                    layoutItem.currentText.Opacity = 1.0f;
                }
                else
                {
                    layoutItem.currentText.Opacity = 0.0f;
                }

            }
            else
            {
                layoutItem.currentText.Opacity = 0.0f;
            }

            layoutItem.attachedItem = item;
        }

        /// <summary>
        /// Load buffered View to layout item
        /// </summary>
        /// <param name="layoutItem">Layout item (target)</param>
        /// <param name="item">banner item (source)</param>
        private void LoadBufferItem(LayoutItem layoutItem, BannerItem item)
        {
            if(layoutItem == null || item == null)
            {
                TNLog.W($"Load {layoutItem} to {item} !");
                return;
            }
            if(bridge == null)
            {
                TNLog.W("AmbientBannerBridge object is null !");
                return;
            }
            // The same item is already buffered, so its view is just added back to content.
            // OnFlipAniFinished removed that view from content when it moved into the buffer
            // position.
            if(layoutItem.bufferedItem == item)
            {
                TNLog.W($"Item {item.groupIndex},{item.itemIndex} Already attached !");
                if(layoutItem.bufferView != null)
                {
                    layoutItem.content.Add(layoutItem.bufferView);
                }
                return;
            }

            TNLog.D($"[{Name}-{layoutItem.Name}] item groupIndex: {item.groupIndex}, itemIndex: {item.itemIndex}");

            layoutItem.StopFocusChangeAni();

            int viewType = bridge.GetItemType(item.groupIndex, item.itemIndex);
            if(layoutItem.bufferViewType != viewType)
            {
                UnloadBufferItem(layoutItem);
            }

            if(layoutItem.bufferView == null)
            {
                layoutItem.bufferView = bridge.GetItemView(item.groupIndex, item.itemIndex);
                if(layoutItem.bufferView == null)
                {
                    TNLog.W($"Load item {item.groupIndex},{item.itemIndex} bufferView is null !!");
                    return;
                }
                layoutItem.bufferViewType = viewType;
            }
            else
            {
                bridge.UpdateItem(item.groupIndex, item.itemIndex, layoutItem.bufferView);
            }

            // The buffer view goes into content at opacity 0, so it shows only once PlayFlipAni
            // fades it in.
            layoutItem.content.Add(layoutItem.bufferView);
            layoutItem.bufferView.ParentOrigin = ParentOrigin.Center;
            layoutItem.bufferView.PivotPoint = PivotPoint.Center;
            layoutItem.bufferView.PositionUsesPivotPoint = true;
            layoutItem.bufferView.Size = new Size(layoutItem.rect.Width + 60, layoutItem.rect.Height + 34, 0);
            layoutItem.bufferView.Opacity = 0.0f;

            Control control = layoutItem.bufferView as Control;
            if(control != null)
            {
                control.VoiceIndex.TargetControl = this;
                control.VoiceIndex.IndexOfXAxis = item.groupIndex;
                control.VoiceIndex.IndexOfYAxis = item.itemIndex;
                if(layoutItem != layoutItemList[0] && flagNormalText == false)
                {
                    control.StateVoiceTouchEnable = false;
                }
                else
                {
                    control.StateVoiceTouchEnable = true;
                }
                TNLog.I(String.Format($"[Name : {Name}] item {control.Name} on {layoutItem.Name} StateVoiceTouchEnable set to {control.StateVoiceTouchEnable}"));
            }
            else
            {
                TNLog.I(String.Format($"[Name : {Name}] Item view is not Control class"));
            }

            // Only the text is set; PlayFlipAni animates the buffer label's opacity.
            string currentText = bridge.GetTextString(item.groupIndex, item.itemIndex);
            if(currentText != null)
            {
                layoutItem.bufferText.Text = currentText;
            }

            layoutItem.bufferedItem = item;
        }

        private void UnloadItem(LayoutItem layoutItem)
        {
            // Returns the current view to the bridge with the indices of the item it showed, then
            // clears both references. A view with no attached item is only removed from content.
            if(layoutItem != null && layoutItem.currentView != null)
            {
                TNLog.D($"[{Name}-{layoutItem.Name}] currentView: {layoutItem.currentView?.Name}");
                layoutItem.content.Remove(layoutItem.currentView);
                if(layoutItem.attachedItem != null)
                {
                    TNLog.D($"[{Name}] Unload item groupIndex: {layoutItem.attachedItem.groupIndex}, itemIndex: {layoutItem.attachedItem.itemIndex}");
                    bridge.UnloadItem(layoutItem.attachedItem.groupIndex,
                        layoutItem.attachedItem.itemIndex, layoutItem.currentView);
                    layoutItem.attachedItem = null;
                }
                layoutItem.currentView = null;
            }
        }

        private void UnloadBufferItem(LayoutItem layoutItem)
        {
            // Counterpart of UnloadItem for the buffer view and bufferedItem.
            if(layoutItem != null && layoutItem.bufferView != null)
            {
                TNLog.D($"[{Name}-{layoutItem.Name}] bufferView: {layoutItem.bufferView?.Name}");
                layoutItem.content.Remove(layoutItem.bufferView);
                if(layoutItem.bufferedItem != null)
                {
                    TNLog.D($"[{Name}] Unload buffered item groupIndex: {layoutItem.bufferedItem.groupIndex}, itemIndex: {layoutItem.bufferedItem.itemIndex}");
                    bridge.UnloadItem(layoutItem.bufferedItem.groupIndex,
                        layoutItem.bufferedItem.itemIndex, layoutItem.bufferView);
                    layoutItem.bufferedItem = null;
                }
                layoutItem.bufferView = null;
            }
        }

        /// <summary>
        /// Reset
        /// </summary>
        /// <returns>True if the event is handled</returns>
        private bool PreAppear()
        {
            // Without slots the appear is postponed: flagAppearAni makes the call after the layout
            // is built animate. An appear that is already playing is not restarted, and a running
            // focus animation is jumped to its end.
            if(layoutItemList.Count == 0)
            {
                flagAppearAni = true;
                return false;
            }
            if(appearAni == null)
            {
                appearAni = new AnimationPlayer(AnimatorType.NUIAnimator)
                {
                    DefaultAnimationCurve = AnimationCurve.SinInOut
                };
            }
            // Returning false here makes Appear skip the call entirely, so overlapping appear
            // requests are dropped.
            if(appearAni.State == AnimationPlayer.States.Playing)
                return false;
            if(focusInOutAni != null && focusInOutAni.State == AnimationPlayer.States.Playing)
            {
                focusInOutAni.Stop(AnimationPlayer.EndActions.StopFinal);
            }
            flagAppearAni = false;
            appearAni.Clear();
            return true;
        }

        /// <summary>
        /// Appear
        /// </summary>
        /// <param name="flagAni">Whether or not to use animation</param>
        /// <param name="opacityStart">opacity start</param>
        /// <param name="opacityEnd">opacity end</param>
        /// <param name="scaleStart">scale start</param>
        /// <param name="scaleEnd">scale end</param>
        private void Appear(bool flagAni = true, float opacityStart = 0, float opacityEnd = 1, float scaleStart = 0.96f, float scaleEnd = 1.0f)
        {
            bool ret = PreAppear();
            if(ret == false)
                return;
            TNLog.D($"[{Name}] flagAni: {flagAni} opacityStart: {opacityStart} opacityEnd: {opacityEnd} scaleStart: {scaleStart} scaleEnd: {scaleEnd}");
            // Slot 0 is the center; the loop below then takes the L, R pairs in list order.
            int layoutIndex = 0;

            LayoutItem layoutItemM = layoutItemList[layoutIndex++];
            float focusScaleFactor = 1.0f;
            float normalScaleFactor = 1.0f;
            // Focus scaling applies only while focused; unfocused, every slot settles at scale 1.0
            // whatever the factors are.
            if(IsFocused)
            {
                if(focusItemScaleFactor != null)
                    focusScaleFactor = (float)focusItemScaleFactor;
                if(normalItemScaleFactor != null)
                    normalScaleFactor = (float)normalItemScaleFactor;
            }
            // duration holds how long the center's own animation runs: 1000 if any center property
            // is animated, else 0. The side slots start when it ends.
            int duration = 0;
            layoutItemM.RaiseToTop();
            if(layoutItemM.attachedItem != null)
            {
                // A scaleStart of 1.0 means no scale effect. Otherwise the center starts at
                // focusScale * scaleStart, for example 1.2 * 0.96 = 1.152, and grows to 1.2.
                if(!scaleStart.Equals(1.0f))
                {
                    if(flagAni)
                    {
                        layoutItemM.Scale = new Vector3(focusScaleFactor * scaleStart, focusScaleFactor * scaleStart, 1);
                        appearAni.AnimateTo(layoutItemM, "Scale", new Vector3(focusScaleFactor, focusScaleFactor, 1),
                            0, 1000);
                        duration = 1000;
                    }
                    else
                    {
                        layoutItemM.Scale = new Vector3(focusScaleFactor, focusScaleFactor, 1);
                    }
                }
                // Opacity is animated only when start and end differ; equal values leave the
                // center's opacity as it is.
                if(!opacityStart.Equals(opacityEnd))
                {
                    if(flagAni)
                    {
                        layoutItemM.Opacity = opacityStart;
                        appearAni.AnimateTo(layoutItemM, "Opacity", opacityEnd, 0, 1000);
                        duration = 1000;
                    }
                    else
                    {
                        layoutItemM.Opacity = opacityEnd;
                    }
                }
            }
            else
            {
                // An empty center slot only receives its final scale.
                layoutItemM.Scale = new Vector3(focusScaleFactor, focusScaleFactor, 1);
            }

            // rtZoomFactor mirrors every X for right-to-left layouts, turning the stored
            // left-to-right rect.X values into their negatives.
            float rtZoomFactor = (SystemProperty.Instance.UIDirection == UIDirection.LTR) ? 1 : -1;
            for(int i = 1; i <= layoutItemList.Count / 2; i++)
            {
                LayoutItem layoutItemL = layoutItemList[layoutIndex++];
                if(layoutItemL.attachedItem != null)
                {
                    if(flagAni)
                    {
                        // Side slots slide 180 units outward from nearer the center while fading
                        // in. A left slot at -460 starts at -280; a right slot at 460 starts at
                        // 280.
                        layoutItemL.PositionX = (layoutItemL.rect.X + 180) * rtZoomFactor;
                        layoutItemL.Opacity = 0;
                        appearAni.AnimateTo(layoutItemL, "PositionX", layoutItemL.rect.X * rtZoomFactor,
                            duration, duration + 1000);
                        appearAni.AnimateTo(layoutItemL, "Opacity", 1.0f, duration, duration + 1000);
                        if(!normalScaleFactor.Equals(1.0f))
                        {
                            appearAni.AnimateTo(layoutItemL, "Scale", new Vector3(normalScaleFactor, normalScaleFactor, 1),
                                duration, duration + 1000);
                        }
                    }
                    else
                    {
                        layoutItemL.PositionX = layoutItemL.rect.X * rtZoomFactor;
                        layoutItemL.Scale = new Vector3(normalScaleFactor, normalScaleFactor, 1);
                        layoutItemL.Opacity = 1.0f;
                    }
                }
                else
                {
                    // Empty slots go straight to their final position and scale, and their opacity
                    // is not changed.
                    layoutItemL.PositionX = layoutItemL.rect.X * rtZoomFactor;
                    layoutItemL.Scale = new Vector3(normalScaleFactor, normalScaleFactor, 1);
                }
                LayoutItem layoutItemR = layoutItemList[layoutIndex++];
                if(layoutItemR.attachedItem != null)
                {
                    if(flagAni)
                    {

                        layoutItemR.PositionX = (layoutItemR.rect.X - 180) * rtZoomFactor;
                        layoutItemR.Opacity = 0;
                        appearAni.AnimateTo(layoutItemR, "PositionX", layoutItemR.rect.X * rtZoomFactor,
                            duration, duration + 1000);
                        appearAni.AnimateTo(layoutItemR, "Opacity", 1.0f, duration, duration + 1000);
                        if(!normalScaleFactor.Equals(1.0f))
                        {
                            appearAni.AnimateTo(layoutItemR, "Scale", new Vector3(normalScaleFactor, normalScaleFactor, 1),
                                duration, duration + 1000);
                        }
                    }
                    else
                    {
                        layoutItemR.PositionX = layoutItemR.rect.X * rtZoomFactor;
                        layoutItemR.Scale = new Vector3(normalScaleFactor, normalScaleFactor, 1);
                        layoutItemR.Opacity = 1.0f;
                    }
                }
                else
                {
                    layoutItemR.PositionX = layoutItemR.rect.X * rtZoomFactor;
                    layoutItemR.Scale = new Vector3(normalScaleFactor, normalScaleFactor, 1);
                }
            }
            if(flagAni)
                appearAni.Play();
        }

        private void PlayFocusInOutAniForFocusIn(ref LayoutItem focusLayoutItem)
        {
            // Applies the focus mask in the same priority order InitializeLayout uses; with masks
            // disabled the slot keeps its current mask.
            if(flagMask)
            {
                if(focusMaskImageAttrs != null)
                {
                    TNLog.D($"[{Name}-{focusLayoutItem.Name}] focusMaskImageAttrs.ResourceURL: {focusMaskImageAttrs.ResourceURL} Opacity: {focusMaskImageAttrs.Opacity}");
                    ApplyAttributes(focusLayoutItem.maskBG, focusMaskImageAttrs);
                }
                else if(focusMaskImageURL != null)
                {
                    TNLog.D($"[{Name}-{focusLayoutItem.Name}] focusMaskImageURL: {focusMaskImageURL}");
                    focusLayoutItem.maskBG.ResourceUrl = focusMaskImageURL;
                    focusLayoutItem.maskBG.Border = focusMaskImageBorder;
                }
                else if(focusMaskStrokeColor != null)
                {
                    TNLog.D($"[{Name}-{focusLayoutItem.Name}] FocusMaskStroke Color: ({focusMaskStrokeColor.R}, {focusMaskStrokeColor.G}, {focusMaskStrokeColor.B}, {focusMaskStrokeColor.A}) Width: {focusMaskStrokeWidth}");
                    PropertyMap backgroundMap = new PropertyMap();
                    backgroundMap.Add(Visual.Property.Type, new PropertyValue((int)Visual.Type.Border))
                        .Add(BorderVisualProperty.Color, new PropertyValue(focusMaskStrokeColor))
                        .Add(BorderVisualProperty.Size, new PropertyValue(focusMaskStrokeWidth ?? 1.0f));
                    focusLayoutItem.maskBG.Image = backgroundMap;
                }
            }
        }

        private void PlayFocusInOutAniForNotFocusIn(ref LayoutItem focusLayoutItem)
        {
            // Puts the normal mask back in the same priority order used for the side slots.
            if(flagMask)
            {
                if(normalMaskImageAttrs != null)
                {
                    TNLog.D($"[{Name}-{focusLayoutItem.Name}] normalMaskImageAttrs.ResourceURL: {normalMaskImageAttrs.ResourceURL} Opacity: {normalMaskImageAttrs.Opacity}");
                    ApplyAttributes(focusLayoutItem.maskBG, normalMaskImageAttrs);
                }
                else if(normalMaskImageURL != null)
                {
                    TNLog.D($"[{Name}-{focusLayoutItem.Name}] normalMaskImageURL: {normalMaskImageURL}");
                    focusLayoutItem.maskBG.ResourceUrl = normalMaskImageURL;
                    focusLayoutItem.maskBG.Border = normalMaskImageBorder;
                }
                else if(normalMaskStrokeColor != null)
                {
                    TNLog.D($"[{Name}-{focusLayoutItem.Name}] NormalMaskStroke Color: ({normalMaskStrokeColor.R}, {normalMaskStrokeColor.G}, {normalMaskStrokeColor.B}, {normalMaskStrokeColor.A}) Width: {normalMaskStrokeWidth}");
                    PropertyMap backgroundMap = new PropertyMap();
                    backgroundMap.Add(Visual.Property.Type, new PropertyValue((int)Visual.Type.Border))
                        .Add(BorderVisualProperty.Color, new PropertyValue(normalMaskStrokeColor))
                        .Add(BorderVisualProperty.Size, new PropertyValue(normalMaskStrokeWidth ?? 1.0f));
                    focusLayoutItem.maskBG.Image = backgroundMap;
                }
            }
        }

        /// <summary>
        /// Play focus in/out animation
        /// </summary>
        /// <param name="focusIn">focus in (true) or out (false)</param>
        private void PlayFocusInOutAni(bool focusIn)
        {
            TNLog.D($"focused: {focusIn}");
            if(layoutItemList.Count == 0)
                return;
            // An appear in progress is jumped to its end, so this animation starts from the
            // appear's final values.
            if(appearAni != null && appearAni.State == AnimationPlayer.States.Playing)
            {
                appearAni.Stop(AnimationPlayer.EndActions.StopFinal);
            }
            if(focusInOutAni == null)
            {
                focusInOutAni = new AnimationPlayer(850, AnimatorType.NUIAnimator)
                {
                    DefaultAnimationCurve = AnimationCurve.SinInOut
                };
            }
            // The single animator is reused: a running focus animation is jumped to its end and
            // its old tracks cleared before new ones are added.
            if(focusInOutAni.State == AnimationPlayer.States.Playing)
                focusInOutAni.Stop(AnimationPlayer.EndActions.StopFinal);
            focusInOutAni.Clear();

            int layoutIndex = 0;
            LayoutItem layoutItemM = layoutItemList[layoutIndex++];
            float focusScaleFactor = 1.0f;
            float normalScaleFactor = 1.0f;
            if(focusIn)
            {
                if(focusItemScaleFactor != null)
                    focusScaleFactor = (float)focusItemScaleFactor;
                if(normalItemScaleFactor != null)
                    normalScaleFactor = (float)normalItemScaleFactor;
                PlayFocusInOutAniForFocusIn(ref layoutItemM);
            }
            else
            {
                PlayFocusInOutAniForNotFocusIn(ref layoutItemM);
            }
            // On focus out both factors stay 1.0, so the center returns to its natural size.
            focusInOutAni.AnimateTo(layoutItemM, "Scale",
                new Vector3(focusScaleFactor, focusScaleFactor, 1), 0, 833);

            float posOffset = 0f;
            // posOffset widens the gaps to make room for the scaled slots, computed as in
            // InitializeLayout. Width 400, focus 1.2 and normal 1.1 give 40 + 20 = 60; on focus
            // out it is 0.
            if(focusIn)
            {
                posOffset = (int)(layoutItemM.rect.Width * (focusScaleFactor - 1) / 2);
                posOffset += (int)(layoutItemM.rect.Width * (normalScaleFactor - 1) / 2);
            }
            float itemSpacing = focusIn ? focusItemSpacing ?? default(int) : normalItemSpacing ?? default(int);
            TNLog.I($"[{Name}] itemSpacing: {itemSpacing}."
                + $"focusItemSpacing: {focusItemSpacing} "
                + $"normalItemSpacing: {normalItemSpacing} "
                + $"offset: {posOffset}");
            float rtZoomFactor = (SystemProperty.Instance.UIDirection == UIDirection.LTR) ? 1 : -1;
            for(int i = 1; i <= layoutItemList.Count / 2; i++)
            {
                LayoutItem layoutItemL = layoutItemList[layoutIndex++];
                // rect.X is rewritten here, so every later animation that reads it, such as
                // appear, select, return or a direction change, uses the spacing of the latest
                // focus state. With width 400, spacing 40 and offset 60, the first left slot moves
                // to -(440) - 60 = -500 and the first right slot to 500.
                layoutItemL.rect.X = -(layoutItemL.rect.Width + itemSpacing) * i - posOffset;
                focusInOutAni.AnimateTo(layoutItemL, "PositionX",
                    layoutItemL.rect.X * rtZoomFactor, 17, 850);

                focusInOutAni.AnimateTo(layoutItemL, "Scale",
                    new Vector3(normalScaleFactor, normalScaleFactor, 1), 17, 850);
                LayoutItem layoutItemR = layoutItemList[layoutIndex++];
                layoutItemR.rect.X = (layoutItemR.rect.Width + itemSpacing) * i + posOffset;
                focusInOutAni.AnimateTo(layoutItemR, "PositionX", layoutItemR.rect.X * rtZoomFactor, 17, 850);

                focusInOutAni.AnimateTo(layoutItemR, "Scale",
                    new Vector3(normalScaleFactor, normalScaleFactor, 1), 17, 850);
            }
            focusInOutAni.Play();
        }

        /// <summary>
        /// Play press feedback anim
        /// </summary>
        private void PlayPressFeedbackAni()
        {
            // Press feedback and select share selectedAni, so either one running blocks a new
            // press.
            if(flagPressFeedback == false)
            {
                TNLog.W($"Don't support Press Feedback motion!");
                return;
            }
            if(selectedAni != null && selectedAni.State == AnimationPlayer.States.Playing)
            {
                TNLog.W($"Playing press feedback motion!");
                return;
            }
            if(layoutItemList.Count == 0)
            {
                TNLog.W($"Layout not ready!");
                return;
            }
            // A running return motion is cancelled so it does not fight the dip below.
            if(returnedAni != null && returnedAni.State == AnimationPlayer.States.Playing)
                returnedAni.Stop(AnimationPlayer.EndActions.Cancel);

            LayoutItem layoutItemM = layoutItemList[0];
            if(layoutItemM.attachedItem != null)
            {
                layoutItemM.StopFocusChangeAni();
                if(remindAni != null)
                    remindAni.Stop(AnimationPlayer.EndActions.Cancel);
                if(selectedAni == null)
                {
                    selectedAni = new AnimationPlayer(AnimatorType.NUIAnimator)
                    {
                        DefaultAnimationCurve = AnimationCurve.SinInOut
                    };
                }
                selectedAni.Clear();
                // Uses the focus scale even when the banner is not focused; PlaySelectAni uses it
                // only while focused.
                float focusScaleFactor = focusItemScaleFactor ?? 1.0f;

                // The center dips to 93 percent of its focused scale and 80 percent opacity by
                // 167, then recovers by 581. With focus scale 1.2 it goes to 1.116 and back.
                layoutItemM.Scale = new Vector3(focusScaleFactor, focusScaleFactor, 1);
                selectedAni.AnimateTo(layoutItemM, "Opacity", 0.8f, 0, 167);
                selectedAni.AnimateTo(layoutItemM, "Scale", new Vector3(focusScaleFactor * 0.93f, focusScaleFactor * 0.93f, 1), 0, 167);
                selectedAni.AnimateTo(layoutItemM, "Opacity", 1.0f, 167, 581);
                selectedAni.AnimateTo(layoutItemM, "Scale", new Vector3(focusScaleFactor, focusScaleFactor, 1), 167, 581);
                selectedAni.Play();
            }
        }

        /// <summary>
        /// Play select anim
        /// </summary>
        private void PlaySelectAni()
        {
            // Not gated by EnableSelectMotion; it refuses only while selectedAni is playing.
            if(selectedAni != null && selectedAni.State == AnimationPlayer.States.Playing)
            {
                TNLog.W($"Playing press feedback motion!");
                return;
            }
            if(layoutItemList.Count == 0)
            {
                TNLog.W($"Layout not ready!");
                return;
            }

            if(returnedAni != null && returnedAni.State == AnimationPlayer.States.Playing)
                returnedAni.Stop(AnimationPlayer.EndActions.Cancel);

            LayoutItem layoutItemM = layoutItemList[0];
            if(layoutItemM.attachedItem != null)
            {
                layoutItemM.StopFocusChangeAni();
                if(remindAni != null)
                    remindAni.Stop(AnimationPlayer.EndActions.Cancel);
                if(selectedAni == null)
                {
                    selectedAni = new AnimationPlayer(AnimatorType.NUIAnimator)
                    {
                        DefaultAnimationCurve = AnimationCurve.SinInOut
                    };
                }
                selectedAni.Clear();
                float focusScaleFactor = 1.0f;
                if(IsFocused)
                {
                    if(focusItemScaleFactor != null)
                        focusScaleFactor = (float)focusItemScaleFactor;
                }

                // The center fades out from 33 to 533 while growing to 1.3 times its scale by
                // 1866. Side slots holding items move 60 units further out over 0 to 1167 and fade
                // out by 500.
                layoutItemM.Opacity = 1.0f;
                selectedAni.AnimateTo(layoutItemM, "Opacity", 0.0f, 33, 533);
                layoutItemM.Scale = new Vector3(focusScaleFactor, focusScaleFactor, 1);
                selectedAni.AnimateTo(layoutItemM, "Scale", new Vector3(focusScaleFactor * 1.3f, focusScaleFactor * 1.3f, 1),
                    33, 1866);

                int con = 1;
                float rtZoomFactor = (SystemProperty.Instance.UIDirection == UIDirection.LTR) ? 1 : -1;
                for(int i = 1; i <= layoutItemList.Count / 2; i++)
                {
                    LayoutItem layoutItemL = layoutItemList[con++];
                    if(layoutItemL.attachedItem != null)
                    {
                        selectedAni.AnimateTo(layoutItemL, "PositionX", (layoutItemL.rect.X - 60) * rtZoomFactor,
                            0, 1167);
                        selectedAni.AnimateTo(layoutItemL, "Opacity", 0.0f, 0, 500);
                    }
                    LayoutItem layoutItemR = layoutItemList[con++];
                    if(layoutItemR.attachedItem != null)
                    {
                        selectedAni.AnimateTo(layoutItemR, "PositionX", (layoutItemR.rect.X + 60) * rtZoomFactor,
                            0, 1167);
                        selectedAni.AnimateTo(layoutItemR, "Opacity", 0.0f, 0, 500);
                    }
                }
                selectedAni.Play();
            }
        }

        /// <summary>
        /// Play return anim
        /// </summary>
        private void PlayReturnAni()
        {
            // Plays the select motion backwards. It refuses while a return is already playing,
            // cancels a running select, and jumps a running focus animation to its end.
            if(layoutItemList.Count == 0)
            {
                TNLog.W($"Layout not ready!");
                return;
            }

            if(returnedAni != null && returnedAni.State == AnimationPlayer.States.Playing)
            {
                TNLog.W($"Playing return motion!");
                return;
            }
            // select and return both drive the center's opacity and scale, so only one of them is
            // kept running.
            if(selectedAni != null && selectedAni.State == AnimationPlayer.States.Playing)
                selectedAni.Stop(AnimationPlayer.EndActions.Cancel);
            if(focusInOutAni != null && focusInOutAni.State == AnimationPlayer.States.Playing)
            {
                focusInOutAni.Stop(AnimationPlayer.EndActions.StopFinal);
            }
            if(returnedAni == null)
            {
                returnedAni = new AnimationPlayer(AnimatorType.NUIAnimator)
                {
                    DefaultAnimationCurve = AnimationCurve.SinInOut
                };
            }
            returnedAni.Clear();

            int layoutIndex = 0;

            LayoutItem layoutItemM = layoutItemList[layoutIndex++];
            // Nothing plays when the center slot is empty.
            if(layoutItemM.attachedItem != null)
            {
                float focusScaleFactor = 1.0f;
                float normalScaleFactor = 1.0f;
                if(IsFocused)
                {
                    if(focusItemScaleFactor != null)
                        focusScaleFactor = (float)focusItemScaleFactor;
                    if(normalItemScaleFactor != null)
                        normalScaleFactor = (float)normalItemScaleFactor;
                }
                // The center starts invisible at 1.3 times its scale, shrinks back over 0 to 1667
                // and fades in from 500.
                layoutItemM.Opacity = 0.0f;
                returnedAni.AnimateTo(layoutItemM, "Opacity", 1.0f, 500, 1667);
                layoutItemM.Scale = new Vector3(focusScaleFactor * 1.3f, focusScaleFactor * 1.3f, 1);
                returnedAni.AnimateTo(layoutItemM, "Scale",
                    new Vector3(focusScaleFactor, focusScaleFactor, 1), 0, 1667);

                float rtZoomFactor = (SystemProperty.Instance.UIDirection == UIDirection.LTR) ? 1 : -1;
                for(int i = 1; i <= layoutItemList.Count / 2; i++)
                {
                    LayoutItem layoutItemL = layoutItemList[layoutIndex++];
                    // Side slots are put back at rect.X, undoing the outward shift from select.
                    // Slots holding items wait until 2250, then scale up from 98 percent and fade
                    // in by 3417.
                    layoutItemL.PositionX = layoutItemL.rect.X * rtZoomFactor;
                    if(layoutItemL.attachedItem != null)
                    {
                        layoutItemL.Scale = new Vector3(normalScaleFactor * 0.98f, normalScaleFactor * 0.98f, 1);
                        returnedAni.AnimateTo(layoutItemL, "Scale", new Vector3(normalScaleFactor, normalScaleFactor, 1),
                            2250, 3417);
                        layoutItemL.Opacity = 0.0f;
                        returnedAni.AnimateTo(layoutItemL, "Opacity", 1.0f, 2250, 3417);
                    }
                    LayoutItem layoutItemR = layoutItemList[layoutIndex++];
                    layoutItemR.PositionX = layoutItemR.rect.X * rtZoomFactor;
                    if(layoutItemR.attachedItem != null)
                    {
                        layoutItemR.Scale = new Vector3(normalScaleFactor * 0.98f, normalScaleFactor * 0.98f, 1);
                        returnedAni.AnimateTo(layoutItemR, "Scale", new Vector3(normalScaleFactor, normalScaleFactor, 1),
                            2250, 3417);
                        layoutItemR.Opacity = 0.0f;
                        returnedAni.AnimateTo(layoutItemR, "Opacity", 1.0f, 2250, 3417);
                    }
                }
                returnedAni.Play();
            }
        }

        /// <summary>
        /// Change focus
        /// </summary>
        /// <param name="toGroupIndex">target group index</param>
        /// <param name="toItemIndex">target item index</param>
        /// <param name="toItemView">target item</param>
        private void ChangeFocus(int toGroupIndex, int toItemIndex, View toItemView)
        {
            // The remind cycle restarts on every focus change.
            ResetRemindTimer();
            if(layoutItemList.Count == 0)
                return;
            // The bridge hears about focus changes only while the banner itself is focused. The
            // old view loses focus unless it is also the new one, then the new view gains it.
            if(IsFocused)
            {
                if(focusItemView != null && focusItemView != toItemView)
                {
                    bridge.FocusChange(focusGroupIndex, focusItemIndex, focusItemView, false);
                }
                if(toItemView != null)
                {
                    bridge.FocusChange(toGroupIndex, toItemIndex, toItemView, true);
                }
            }
            focusItemView = toItemView;
            TNLog.D($"[{Name}] Notify focus changed. from:{focusGroupIndex},{focusItemIndex} to: {toGroupIndex},{toItemIndex}");
            // The event carries the old indices in param[0] and param[1] and the new ones in
            // param[2] and param[3].
            BannerEventArgs eventArgs = new BannerEventArgs();
            eventArgs.EventType = BannerEventType.FocusChange;
            eventArgs.param[0] = focusGroupIndex;
            eventArgs.param[1] = focusItemIndex;
            eventArgs.param[2] = toGroupIndex;
            eventArgs.param[3] = toItemIndex;
            bannerEventHandlers?.Invoke(this, eventArgs);

            // The fields change only after the handlers ran, so GetFocusItemIndex called from a
            // handler still returns the old focus.
            focusGroupIndex = toGroupIndex;
            focusItemIndex = toItemIndex;
        }

        /// <summary>
        /// Set focus
        /// </summary>
        /// <param name="groupIndex">target group index</param>
        /// <param name="itemIndex">target item index</param>
        /// <param name="rightDir">directiion</param>
        /// <param name="flagResetTimer">Whether to reset timer</param>
        private void SetFocus(int groupIndex, int itemIndex, bool rightDir = true, bool flagResetTimer = true)
        {
            TNLog.D($"[{Name}] Set focus from {focusGroupIndex},{focusItemIndex} to {groupIndex},{itemIndex}, rightDir: {rightDir} flagResetTimer: {flagResetTimer}");

            // Invalid or unchanged targets are ignored.
            if(IsItemIndexValid(groupIndex, itemIndex) == false)
                return;
            if(groupIndex == focusGroupIndex && itemIndex == focusItemIndex)
                return;
            // Before the first attributes arrive there are no slots to animate, so only the
            // indices are stored for Load to use later.
            Banner.Attributes currentAttrs = attrs as Banner.Attributes;
            if(currentAttrs == null)
            {
                focusGroupIndex = groupIndex;
                focusItemIndex = itemIndex;
                return;
            }

            //if start scrollTimer
            if(flagAutoScroll && flagResetTimer)
            {
                TNLog.D("Start/Reset scrollTimer.. ");
                if(scrollTimer != null)
                    scrollTimer.Start();
            }

            // The order matters: pending flips are finished so current and buffer are swapped, the
            // new items then go into the buffers, and every slot then flips them in.
            foreach(LayoutItem layoutItem in layoutItemList)
            {
                layoutItem.StopFocusChangeAni();
            }
            LoadBufferItems(groupIndex, itemIndex);
            foreach(LayoutItem layoutItem in layoutItemList)
            {
                layoutItem.PlayFlipAni(rightDir);
            }

            // Slot 0's buffer view becomes its current view when the flip ends, so it is reported
            // as the newly focused view now.
            ChangeFocus(groupIndex, itemIndex, layoutItemList[0].bufferView);
        }

        /// <summary>
        /// Callback for scroll timer
        /// </summary>
        /// <param name="source">source</param>
        /// <param name="e">event args</param>
        /// <returns>True if the event is handled</returns>
        private bool OnScrollTimerTick(object source, EventArgs e)
        {
            TNLog.D($"[{Name}] ------------- {focusGroupIndex}, {focusItemIndex} ------------------");
            // An unknown focus gives -1, so the test below passes and MoveFocus moves to the first
            // item.
            int indexInList = GetItemIndexInList(focusGroupIndex, focusItemIndex);
            // Advances to the next list item in both layouts: under right-to-left it asks for
            // Left, which MoveFocus swaps back to Right. The return value tells the timer whether
            // to keep running; without looping it stops at the last item.
            if(indexInList + 1 < itemList.Count || flagLoop)
            {
                if(SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    MoveFocus(Direction.Left);
                }
                else
                {
                    MoveFocus(Direction.Right);
                }
                return true;
            }
            return false;
        }

        private void OnUIDirectionChagned(object sender, DirectionChangedEventArgs e)
        {
            TNLog.D($"[{Name}] e.ParentUIDirection: {e.ParentUIDirection} e.OwnUIDirection: {e.OwnUIDirection}");

            if(layoutItemList.Count <= 1)
                return;
            // Slot 0 stays in the center and needs no mirroring. The side slots go to their stored
            // rect.X, negated when the parent direction is right-to-left.
            int layoutIndex = 1;
            float rtZoomFactor = (e.ParentUIDirection == UIDirection.LTR) ? 1 : -1;
            for(int i = 1; i <= layoutItemList.Count / 2; i++)
            {
                LayoutItem layoutItemL = layoutItemList[layoutIndex++];
                layoutItemL.PositionX = layoutItemL.rect.X * rtZoomFactor;
                LayoutItem layoutItemR = layoutItemList[layoutIndex++];
                layoutItemR.PositionX = layoutItemR.rect.X * rtZoomFactor;
            }
        }

        /// <summary>
        /// Reset data
        /// </summary>
        private void ResetData()
        {
            TNLog.I($"[{Name}] ResetData...");

            // Rebuilds itemList from the bridge while reusing the existing BannerItem objects:
            // entries are renumbered in place, missing ones appended, surplus ones removed. When
            // counts change from [3, 2] to [2], the first two objects become (0,0) and (0,1) and
            // the last three are removed.
            int groupCount = bridge.GetGroupCount();
            int indexInList = 0;
            for(int i = 0; i < groupCount; i++)
            {

                int itemCnt = bridge.GetItemCount(i);
                for(int j = 0; j < itemCnt; j++)
                {
                    BannerItem newItem = null;
                    if(indexInList < itemList.Count)
                    {
                        newItem = itemList[indexInList];
                    }
                    else
                    {
                        newItem = new BannerItem();
                        itemList.Add(newItem);
                    }
                    newItem.groupIndex = i;
                    newItem.itemIndex = j;
                    ++indexInList;
                }
            }
            if(indexInList < itemList.Count)
            {
                itemList.RemoveRange(indexInList, itemList.Count - indexInList);
            }
            TNLog.D($"[{Name}] Last index: {indexInList}");
            // Clearing focus means SetFocus(0, 0) is never skipped as unchanged, so the slots
            // reload around the first item. Without slots the layout is built first instead.
            focusGroupIndex = -1;
            focusItemIndex = -1;
            if(layoutItemList.Count == 0)
            {
                InitializeLayout();
                Load();
                Appear(flagAppearAni);
                return;
            }
            SetFocus(0, 0, false);
        }

        /// <summary>
        /// Add an item.
        /// </summary>
        /// <param name="groupIndex">group index</param>
        private void AddItem(int groupIndex)
        {
            TNLog.D($"groupIndex: {groupIndex}");

            // The bridge already counts the new item, so it goes to the last position of its
            // group: a group now holding 4 items gets item index 3.
            int number = bridge.GetItemCount(groupIndex);
            InsertItem(groupIndex, number - 1);
        }

        /// <summary>
        /// Insert an item.
        /// </summary>
        /// <param name="groupIndex">group index</param>
        /// <param name="itemIndex">item index</param>
        private void InsertItem(int groupIndex, int itemIndex)
        {
            TNLog.D($"[{Name}] groupIndex:{groupIndex} itemIndex:{itemIndex} / {itemList.Count}");
            BannerItem newItem = new BannerItem()
            {
                groupIndex = groupIndex
            };
            // Read from the bridge, so it already includes the new item.
            int groupItemCount = bridge.GetItemCount(groupIndex);
            // Finds where the group starts in itemList. If the group is not found, for example the
            // first item of an empty list, the new item is appended with the group's last index
            // and focus moves to the first item.
            int indexInList = GetItemIndexInList(groupIndex, 0);
            TNLog.D($"Group {groupIndex} start index in list : {indexInList}");
            if(indexInList == -1)
            {
                focusGroupIndex = 0;
                focusItemIndex = 0;
                newItem.itemIndex = groupItemCount - 1;
                itemList.Add(newItem);
            }
            else
            {
                // The new entry goes to the group start plus itemIndex. With group 0 holding items
                // 0 to 2 and a new item at 1, it lands at list index 1, and the old items 1 and 2
                // become 2 and 3.
                int addIndex = indexInList + itemIndex;
                newItem.itemIndex = itemIndex;
                itemList.Insert(addIndex, newItem);
                // Only items after the insertion point and within the grown group are renumbered.
                // indexInList + groupItemCount is the group's end after insertion, because groupItemCount already counts
                // the new item.
                for(int i = addIndex + 1; i < indexInList + groupItemCount; i++)
                {
                    itemList[i].itemIndex += 1;
                }
                // A focused item at or after the insertion point moves up with its entry, so the
                // same item stays focused: focus on item 1 becomes item 2.
                if(focusGroupIndex == groupIndex)
                {
                    if(focusItemIndex >= itemIndex)
                    {
                        focusItemIndex++;
                    }
                }
            }
            TNLog.D($"focusGroupIndex: {focusGroupIndex}, focusItemIndex: {focusItemIndex}");

            if(layoutItemList.Count == 0)
            {
                InitializeLayout();
                Load();
                Appear(flagAppearAni);
                return;
            }
            // Slots reload around the possibly shifted focus and are then shown or hidden by
            // whether they received a view; no flip is played.
            LoadLayoutItems(focusGroupIndex, focusItemIndex);
            ChangeFocus(focusGroupIndex, focusItemIndex, layoutItemList[0].currentView);
            foreach(LayoutItem item in layoutItemList)
            {
                if(item.currentView != null)
                {
                    item.Opacity = 1.0f;
                }
                else
                {
                    item.Opacity = 0.0f;
                }
            }
        }

        /// <summary>
        /// Delete items.
        /// </summary>
        /// <param name="groupIndex">group index</param>
        /// <param name="fromItemIndex">from item index</param>
        /// <param name="deleteItemNum">delete item count</param>
        private void DeleteItem(int groupIndex, int fromItemIndex, int deleteItemNum)
        {
            TNLog.D($"groupIndex: {groupIndex}, fromItemIndex: {fromItemIndex}, deleteItemNum: {deleteItemNum}");
            // The range check uses the length of the whole list. An item that is not in the list
            // is rejected by the lookup that follows, which returns -1.
            if(fromItemIndex < 0 || fromItemIndex + deleteItemNum > itemList.Count)
                return;
            int indexInList = GetItemIndexInList(groupIndex, fromItemIndex);
            TNLog.D($"Group {groupIndex} start index in list : {indexInList}");
            if(indexInList == -1)
                return;

            int lastIndex = fromItemIndex + deleteItemNum - 1;
            // After the removal, the loop renumbers the rest of the group from fromItemIndex. With
            // group 0 holding items 0 to 4 and items 1 and 2 removed, old items 3 and 4 become 1
            // and 2.
            itemList.RemoveRange(indexInList, deleteItemNum);
            // Stays false when the first entry after the gap belongs to another group. With
            // fromItemIndex 0 that means the whole group is gone, and every later entry's group
            // index drops by one.
            bool groupHasItemsLeft = false;
            for(int i = indexInList; i < itemList.Count; i++)
            {
                BannerItem item = itemList[i];
                if(item.groupIndex == groupIndex)
                {
                    groupHasItemsLeft = true;
                    item.itemIndex = fromItemIndex + i - indexInList;
                }
                else if(groupHasItemsLeft == false && fromItemIndex == 0)
                {
                    item.groupIndex = item.groupIndex - 1;
                }
                else
                {
                    break;
                }
            }
            // Focus inside the removed range snaps to its first index, and focus after it shifts
            // down. Removing items 1 to 2, focus 4 becomes 2 and focus 2 becomes 1.
            if(focusGroupIndex == groupIndex)
            {
                if(focusItemIndex > lastIndex)
                {
                    focusItemIndex -= deleteItemNum;
                }
                else if(focusItemIndex >= fromItemIndex && focusItemIndex <= lastIndex)
                {
                    focusItemIndex = fromItemIndex;
                }
            }
            // If the focused group no longer exists, focus moves to the group before it and keeps
            // the item index.
            if(focusGroupIndex >= bridge.GetGroupCount())
            {
                focusGroupIndex--;
            }

            TNLog.D($"focusGroupIndex: {focusGroupIndex}, focusItemIndex: {focusItemIndex}");
            // An empty list clears focus; the slots are then unloaded instead of reloaded.
            if(itemList.Count == 0)
            {
                focusGroupIndex = -1;
                focusItemIndex = -1;
            }
            if(layoutItemList.Count == 0)
                return;
            if(focusGroupIndex < 0)
            {
                foreach(LayoutItem layoutItem in layoutItemList)
                {
                    UnloadItem(layoutItem);
                }
            }
            else
            {
                LoadLayoutItems(focusGroupIndex, focusItemIndex);
            }
            ChangeFocus(focusGroupIndex, focusItemIndex, layoutItemList[0].currentView);

            foreach(LayoutItem item in layoutItemList)
            {
                if(item.currentView != null)
                {
                    item.Opacity = 1.0f;
                }
                else
                {
                    item.Opacity = 0.0f;
                }
            }
        }

        #region remind function

        /// <summary>
        /// Reset remind timer
        /// </summary>
        private void ResetRemindTimer()
        {
            TNLog.D($"[" + Name + "] Reset remind timer !");

            Banner.Attributes currentAttrs = attrs as Banner.Attributes;
            // Runs only with reminding on, attributes present and a nonzero interval.
            if(!(flagRemind && currentAttrs != null && currentAttrs.RemindTimerInterval != 0))
                return;
            if(remindAni != null)
                remindAni.Stop(AnimationPlayer.EndActions.Cancel);
            if(loopRemindTimer != null)
                loopRemindTimer.Stop();
            // A playing remind and the repeat timer are stopped, then the one-shot timer is
            // started again, so the first remind comes one RemindTimerInterval after the latest
            // focus event. The interval is read only when the timer is created.
            if(itemList.Count > 0)
            {
                if(remindTimer == null)
                {
                    remindTimer = new Timer(currentAttrs.RemindTimerInterval);
                    remindTimer.Tick += OnReminderTimer;
                }
                remindTimer.Start();
            }
        }

        /// <summary>
        /// Callback for remind timer
        /// </summary>
        /// <param name="obj">source</param>
        /// <param name="e">event args</param>
        /// <returns>True if the event is handled</returns>
        private bool OnReminderTimer(object obj, Timer.TickEventArgs e)
        {
            TNLog.D($"[" + Name + "] Remind timer time out !");

            // Returning false makes this a one-shot timer; OnRemindAniFinished starts the
            // repeating part.
            if(IsFocused && IsItemIndexValid(focusGroupIndex, focusItemIndex))
            {
                PlayRemindAni(layoutItemList[0]);
            }
            return false;
        }

        private bool OnLoopReminderTimer(object obj, Timer.TickEventArgs e)
        {
            // Returns true, so it keeps firing every LoopRemindTimerInterval and replays the
            // remind while focused. Focus loss and ResetRemindTimer stop it.
            if(IsFocused)
            {
                PlayRemindAni(layoutItemList[0]);
            }
            return true;
        }

        private void OnRemindAniFinished(object source, EventArgs e)
        {
            // After each remind ends while focused, the repeat timer is started, created on first
            // use with the attributes' interval. Once the timer exists its interval no longer
            // changes.
            remindAni.Clear();
            if(IsFocused)
            {
                if(loopRemindTimer == null)
                {
                    Banner.Attributes currentAttrs = attrs as Banner.Attributes;
                    if(currentAttrs != null)
                    {
                        loopRemindTimer = new Timer(currentAttrs.LoopRemindTimerInterval);
                        loopRemindTimer.Tick += OnLoopReminderTimer;
                    }
                }
                if(loopRemindTimer != null)
                    loopRemindTimer.Start();
            }
        }

        private void PlayRemindAni(LayoutItem item)
        {
            if(item == null || item.currentView == null)
            {
                TNLog.W($"[" + Name + "] Item or item view is null");
                return;
            }
            // The Finished handler is attached once, when the player is created.
            if(remindAni == null)
            {
                remindAni = new AnimationPlayer(AnimatorType.NUIAnimator);
                remindAni.Finished += OnRemindAniFinished;
            }
            remindAni.Clear();
            Banner.Attributes currentAttrs = attrs as Banner.Attributes;
            if(currentAttrs != null)
            {
                // Two breaths on the slot, shrinking to 95 percent of the focused scale and back.
                float focusScale = focusItemScaleFactor ?? 1.0f;
                Vector3 nomal = new Vector3(focusScale, focusScale, 1);
                Vector3 breathOut = new Vector3(focusScale * 0.95f, focusScale * 0.95f, 1);
                // With the default durations 500, 668 and 83: shrink from 0 to 500, return from
                // 500 to 1168, pause, shrink from 1251 to 1751, return from 1751 to 2419.
                int duration = 0;
                remindAni.AnimateTo(item, "Scale", breathOut, duration, duration + currentAttrs.RemindBreathInDuration);
                duration += currentAttrs.RemindBreathInDuration;
                remindAni.AnimateTo(item, "Scale", nomal, duration, duration + currentAttrs.RemindBreathOutDuration);
                duration += currentAttrs.RemindBreathOutDuration + currentAttrs.RemindIntervalDuration;
                remindAni.AnimateTo(item, "Scale", breathOut, duration, duration + currentAttrs.RemindBreathInDuration);
                duration += currentAttrs.RemindBreathInDuration;
                remindAni.AnimateTo(item, "Scale", nomal, duration, duration + currentAttrs.RemindBreathOutDuration);
                remindAni.Play();
            }
        }

        #endregion // remind function

        private void OnDataChange(object o, BannerViewBridge.DataChangeEventArgs e)
        {
            // Pending flips are finished before the list changes, so the slot contents match
            // itemList when the handlers reload them.
            foreach(LayoutItem layoutItem in layoutItemList)
            {
                layoutItem.StopFocusChangeAni();
            }
            // param holds group, item and count in that order, as each case reads them.
            switch(e.ChangeType)
            {
                case BannerViewBridge.DataChangeEventType.Add:
                    {
                        AddItem(e.param[0]);
                        break;
                    }
                case BannerViewBridge.DataChangeEventType.Insert:
                    {
                        InsertItem(e.param[0], e.param[1]);
                        break;
                    }
                case BannerViewBridge.DataChangeEventType.Remove:
                    {
                        DeleteItem(e.param[0], e.param[1], e.param[2]);
                        break;
                    }
                case BannerViewBridge.DataChangeEventType.Reset:
                    {
                        ResetData();
                        break;
                    }
            }
        }
        #endregion Methods Private

        #region Interfaces

        /// <summary>
        /// The event arguments that passed via BannerEvent
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public class BannerEventArgs : EventArgs
        {
            /// <summary>
            /// EventType which means focus change or item selected event.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public BannerEventType EventType
            {
                get; set;
            }

            /// <summary>
            /// Event parameters.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public int[] param = new int[4];
        }

        /// <summary>
        /// This enumeration is about Banner motion type.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public enum BannerMotionType
        {
            /// <summary>
            /// PRESS_FEEDBACK motion.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            PRESS_FEEDBACK,
            /// <summary>
            /// SELECT motion.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            SELECT,
            /// <summary>
            /// RETURN motion.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            RETURN,
        }

        /// <summary>
        /// This enumeration is about Banner Event type.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public enum BannerEventType
        {
            /// <summary>
            /// Focus changed event.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            FocusChange,
            /// <summary>
            /// Item selected event.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            ItemSelected,
        }

        #endregion Interfaces

        #region LayoutItem class

        private class LayoutItem : Control
        {
            /// <summary>
            /// content holds and clips the item views; maskBG is drawn above them. The view pair
            /// and the text pair each keep a current and a buffer copy that trade places after
            /// every flip.
            /// </summary>
            public View content;
            public ImageView maskBG;
            public View currentView;
            public View bufferView;
            public TextLabel currentText;
            public TextLabel bufferText;
            /// <summary>
            /// attachedItem is the item shown by currentView and bufferedItem the one in
            /// bufferView. OnFlipAniFinished swaps them together with the views.
            /// </summary>
            public BannerItem attachedItem;
            public BannerItem bufferedItem;
            /// <summary>
            /// Signed slot distance from the center, negative on the left.
            /// </summary>
            public int layoutIndex;
            private AnimationPlayer flipAni;
            private AnimationPlayer textOpacityAni;
            /// <summary>
            /// Bridge view types, compared before a view is reused for another item.
            /// </summary>
            public int currentViewType = 0;
            public int bufferViewType = 0;
            /// <summary>
            /// Target geometry: Width and Height are the slot size, and X is the left-to-right
            /// distance from the banner's center. The animations read it, and PlayFocusInOutAni
            /// rewrites X.
            /// </summary>
            public Rect rect = new Rect(0, 0, 0, 0);
            /// <summary>
            /// Whether this slot shows text; it decides whether a flip brings in the buffer label.
            /// </summary>
            private bool flagTextEnabled = true;

            public LayoutItem()
            {
                PositionUsesPivotPoint = true;
                ParentOrigin = ParentOrigin.Center;
                PivotPoint = PivotPoint.Center;
                // Slots start transparent. Appear, a flip into an empty slot, or InsertItem and
                // DeleteItem make them visible.
                Opacity = 0;

                content = new View()
                {
                    Name = "Content",
                    ParentOrigin = ParentOrigin.Center,
                    PivotPoint = PivotPoint.Center,
                    PositionUsesPivotPoint = true,
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                    ClippingMode = ClippingModeType.ClipToBoundingBox,
                };
                Add(content);

                maskBG = new ImageView()
                {
                    Name = "Mask",
                    ParentOrigin = ParentOrigin.Center,
                    PivotPoint = PivotPoint.Center,
                    PositionUsesPivotPoint = true,
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                };
                Add(maskBG);
                // The mask starts hidden; InitLayoutItem or EnableMask shows it.
                maskBG.Hide();

                // The label hangs below the slot: anchored at the slot's bottom center with its
                // top edge as pivot, so its PositionY is the gap. Its width follows the slot.
                currentText = new TextLabel()
                {
                    Name = "CenterText",
                    ParentOrigin = ParentOrigin.BottomCenter,
                    PivotPoint = PivotPoint.TopCenter,
                    PositionUsesPivotPoint = true,
                    WidthResizePolicy = ResizePolicyType.SizeFixedOffsetFromParent,
                    HeightResizePolicy = ResizePolicyType.UseNaturalSize,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Opacity = 0,
                    MatchSystemLanguageDirection = true
                };
                Add(currentText);

                bufferText = new TextLabel()
                {
                    Name = "CenterText",
                    ParentOrigin = ParentOrigin.BottomCenter,
                    PivotPoint = PivotPoint.TopCenter,
                    PositionUsesPivotPoint = true,
                    WidthResizePolicy = ResizePolicyType.SizeFixedOffsetFromParent,
                    HeightResizePolicy = ResizePolicyType.UseNaturalSize,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Opacity = 0,
                    MatchSystemLanguageDirection = true
                };
                Add(bufferText);
            }

            protected override void Dispose(DisposeTypes type)
            {
                TNLog.I($"[{Name}] Dispose type {type}");
                if(disposed)
                    return;
                // Releases the two animators and the child views created in the constructor;
                // currentView and bufferView are not touched here.
                if(type == DisposeTypes.Explicit)
                {
                    if(flipAni != null)
                    {
                        flipAni.Finished -= OnFlipAniFinished;
                        flipAni.Stop(AnimationPlayer.EndActions.Cancel);
                        flipAni.Dispose();
                        flipAni = null;
                    }
                    if(textOpacityAni != null)
                    {
                        textOpacityAni.Stop(AnimationPlayer.EndActions.Cancel);
                        textOpacityAni.Dispose();
                        textOpacityAni = null;
                    }
                    if(maskBG != null)
                    {
                        Remove(maskBG);
                        maskBG.Dispose();
                        maskBG = null;
                    }
                    if(currentText != null)
                    {
                        Remove(currentText);
                        currentText.Dispose();
                        currentText = null;
                    }
                    if(bufferText != null)
                    {
                        Remove(bufferText);
                        bufferText.Dispose();
                        bufferText = null;
                    }
                    if(content != null)
                    {
                        Remove(content);
                        content.Dispose();
                        content = null;
                    }
                }
                base.Dispose(type);
            }

            public void PlayFlipAni(bool rightDir)
            {
                // A slot with neither view has nothing to flip.
                if(currentView == null && bufferView == null)
                    return;

                if(flipAni == null)
                {
                    flipAni = new AnimationPlayer(AnimatorType.NUIAnimator);
                    flipAni.Finished += OnFlipAniFinished;
                    flipAni.DefaultAnimationCurve = AnimationCurve.SinInOut;
                }
                // A flip still running is finished first, swapping the pair, so this flip starts
                // from settled views.
                StopFocusChangeAni();
                TNLog.D($"[{Name}] +++++++++++++ currentView: [{currentView}] bufferView: [{bufferView}] Opacity: {Opacity}");
                maskBG.RaiseToTop();
                // Moving right, the old view slides 30 units left and the new one comes in from 30
                // units right; moving left reverses this, and right-to-left mirrors both.
                float flipPositionX = rightDir ? -30f : 30f;
                float rtZoomFactor = (SystemProperty.Instance.UIDirection == UIDirection.LTR) ? 1 : -1;
                flipAni.Clear();
                if(currentView != null)
                {
                    // With a replacement, the old view fades out by 500 while it slides until 833.
                    // Without one, the whole slot fades out, emptying it.
                    flipAni.AnimateTo(currentView, "PositionX", Convert.ToSingle(flipPositionX * rtZoomFactor), 0, 833);
                    if(bufferView != null)
                    {
                        flipAni.AnimateTo(currentView, "Opacity", 0.0f, 0, 500);
                    }
                    else
                    {
                        flipAni.AnimateTo(this, "Opacity", 0.0f, 0, 833);
                    }
                }
                // The current label leaves the same way as the view, raised so it stays visible
                // until it fades.
                if(currentText != null)
                {
                    currentText.RaiseToTop();
                    flipAni.AnimateTo(currentText, "PositionX", Convert.ToSingle(flipPositionX * rtZoomFactor), 0, 833);
                    flipAni.AnimateTo(currentText, "Opacity", 0.0f, 0, 500);
                }

                // The buffer view is put behind the current one and slides to 0 between 67 and
                // 900. If the slot had no current view, the view is made opaque and the whole slot
                // fades in instead.
                if(bufferView != null)
                {
                    bufferView.LowerToBottom();
                    bufferView.PositionX = -flipPositionX * rtZoomFactor;
                    flipAni.AnimateTo(bufferView, "PositionX", 0.0f, 67, 900);
                    if(currentView != null)
                    {
                        flipAni.AnimateTo(bufferView, "Opacity", 1.0f, 67, 900);
                    }
                    else
                    {
                        bufferView.Opacity = 1.0f;
                        flipAni.AnimateTo(this, "Opacity", 1.0f, 67, 900);
                    }
                }

                if(bufferText != null)
                {
                    // With text disabled, the buffer label is only reset to position 0 and keeps
                    // its opacity.
                    if(flagTextEnabled)
                    {
                        bufferText.PositionX = -flipPositionX * rtZoomFactor;
                        flipAni.AnimateTo(bufferText, "PositionX", 0.0f, 67, 900);
                        flipAni.AnimateTo(bufferText, "Opacity", 1.0f, 67, 900);
                    }
                    else
                    {
                        bufferText.PositionX = 0;
                    }
                }

                flipAni.Play();
            }

            public void StopFocusChangeAni()
            {
                // Jumps a running flip to its end and calls OnFlipAniFinished itself, so the swap
                // happens at once.
                if(flipAni != null && flipAni.State == AnimationPlayer.States.Playing)
                {
                    flipAni.Stop(AnimationPlayer.EndActions.StopFinal);
                    flipAni.Clear();
                    OnFlipAniFinished(flipAni, new EventArgs());
                }
            }

            private void OnFlipAniFinished(object sender, EventArgs e)
            {
                // The view that was current becomes the buffer and is removed from content but
                // kept, so LoadBufferItem can rebind it to the next item or add it back.
                View currentTmp = currentView;
                currentView = bufferView;
                bufferView = currentTmp;
                if(bufferView != null)
                {
                    content.Remove(bufferView);
                }
                TextLabel currentTextTmp = currentText;
                currentText = bufferText;
                bufferText = currentTextTmp;
                // Texts and items swap too, so attachedItem again describes the visible view.
                BannerItem item = attachedItem;
                attachedItem = bufferedItem;
                bufferedItem = item;
                TNLog.D($"[{Name}] ------- currentView: [{currentView}] bufferView: [{bufferView}]");
            }

            public bool EnableText
            {
                set
                {
                    TNLog.D($"[{Name}] value: {value}");
                    // An unchanged value returns early. Only the current label fades, through the
                    // animator created with 500; the buffer label follows the flag on the next
                    // flip.
                    if(flagTextEnabled == value)
                        return;
                    flagTextEnabled = value;
                    if(currentText != null)
                    {
                        if(textOpacityAni == null)
                        {
                            textOpacityAni = new AnimationPlayer(500, AnimatorType.NUIAnimator)
                            {
                                DefaultAnimationCurve = AnimationCurve.SinInOut
                            };
                        }
                        else if(textOpacityAni.State == AnimationPlayer.States.Playing)
                        {
                            textOpacityAni.Stop(AnimationPlayer.EndActions.Cancel);
                        }
                        textOpacityAni.Clear();
                        textOpacityAni.AnimateTo(currentText, "Opacity", (value ? 1f : 0f));
                        textOpacityAni.Play();
                    }
                }
            }
        }

        #endregion LayoutItem class

        #region BannerItem class

        private class BannerItem
        {
            /// <summary>
            /// The slots compare these objects by reference, and ResetData, InsertItem and
            /// DeleteItem renumber them in place.
            /// </summary>
            public int groupIndex;
            public int itemIndex;
        }

        #endregion BannerItem class
    }
}
