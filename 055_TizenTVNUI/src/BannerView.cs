using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The banner view.
    /// </summary>
    /// \if WEARABLE_PROFILE
    /// <since_tizen> 6 </since_tizen>
    /// <feature> http://tizen.org/feature/profile.wearable </feature>
    /// \endif
    /// \if TV_PROFILE
    /// <since_tizen> 8 </since_tizen>
    /// <feature> http://tizen.org/feature/profile.tv </feature>
    /// \endif
    [EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [Obsolete("Please do not use! This will be deprecated! Please use Banner instead!")]
    public partial class BannerView : Control
    {
        private static readonly string _className = "BannerView";

        /// <summary>
        /// The banner event type.
        /// </summary>
        /// \if WEARABLE_PROFILE
        /// <since_tizen> 6 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.wearable </feature>
        /// \endif
        /// \if TV_PROFILE
        /// <since_tizen> 8 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.tv </feature>
        /// \endif
        public enum BannerEventType
        {
            /// <summary>
            /// The focus moved from one item to another.
            /// </summary>
            FocusChange = 0,

            /// <summary>
            /// The focused item was selected.
            /// </summary>
            ItemSelected = 1,
        }

        /// <summary>
        /// The event arguments for banner view.
        /// </summary>
        /// \if WEARABLE_PROFILE
        /// <since_tizen> 6 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.wearable </feature>
        /// \endif
        /// \if TV_PROFILE
        /// <since_tizen> 8 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.tv </feature>
        /// \endif
        public class BannerEventArgs : EventArgs
        {
            /// <summary>
            /// Gets or sets the banner event type.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public BannerEventType EventType { get; set; }

            /// <summary>
            /// The banner event parameters.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public int[] param = new int[4];
        } // class BannerEventArgs

        /// <summary>
        /// The attributes for banner view.
        /// </summary>
        /// \if WEARABLE_PROFILE
        /// <since_tizen> 6 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.wearable </feature>
        /// \endif
        /// \if TV_PROFILE
        /// <since_tizen> 8 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.tv </feature>
        /// \endif
        public class Attributes : Control.Attributes
        {
            /// <summary>
            /// The margin of the item group.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public Vector4 Margin;

            /// <summary>
            /// The spacing between each item.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public int? ItemSpacing;

            /// <summary>
            /// The attributes of the scroll animation.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public AnimationAttributes ScrollAnimationAttrs;

            /// <summary>
            /// The time interval of the scroll timer which is used to trigger the scroll animation.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public uint ScrollTimeInterval;

            /// <summary>
            /// To enable loop mode or not.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public bool? Loop;

            /// <summary>
            /// The scale factor of item when getting focus.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public float FocusInScaleFactor;

            /// <summary>
            /// The animation attributes of scaling item when it getting focus.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public AnimationAttributes FocusInScaleAnimationAttrs;

            /// <summary>
            /// The animation attributes of scaling item when it lost focus.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public AnimationAttributes FocusOutScaleAnimationAttrs;

            /// <summary>
            /// The time interval of the remind timer which is used to trigger the remind animation of the focused item.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public uint RemindTimerInterval;

            /// <summary>
            /// The time interval to reset the remind timer once the remind animation is finished.
            /// </summary>
            /// <remarks>
            /// If the value is zero, the remind animation will be played disposablely.
            /// </remarks>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public uint LoopRemindTimerInterval;

            /// <summary>
            /// The Breath out duration of remind animation.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public int RemindBreathOutDuration;

            /// <summary>
            /// The Breath in duration of remind animation.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public int RemindBreathInDuration;

            /// <summary>
            /// The duration between two breath animation of remind animation.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public int RemindIntervalDuration;

            /// <summary>
            /// The constructor.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public Attributes()
            {
                // Default remind timing, in ms: first pulse after 15 s of unchanged focus, then
                // repeats 5 s after each pulse ends. With these values one pulse lasts
                // 500+668+83+500+668 = 2419 ms.
                RemindTimerInterval = 15000;
                LoopRemindTimerInterval = 5000;
                RemindBreathInDuration = 500;
                RemindBreathOutDuration = 668;
                RemindIntervalDuration = 83;
            }

            /// <summary>
            /// The copy constructor.
            /// </summary>
            /// <param name="attrs">The object to be copied.</param>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public Attributes(Attributes attrs) : base(attrs)
            {
                // With a null source nothing is copied. This constructor does not run the
                // parameterless one, so the remind intervals stay 0, and a RemindTimerInterval of
                // 0 means the remind timer is never started.
                if (attrs == null)
                {
                    return;
                }

                // A new Vector4 is built from the components so the copy does not share the
                // source's Margin object.
                if (attrs.Margin != null)
                {
                    this.Margin = new Vector4(attrs.Margin[0], attrs.Margin[1], attrs.Margin[2], attrs.Margin[3]);
                }

                // A null ItemSpacing or Loop is copied as null, which OnUpdate treats as "keep the
                // view's default" (spacing 0, loop on).
                this.ItemSpacing = attrs.ItemSpacing;
                this.ScrollTimeInterval = attrs.ScrollTimeInterval;
                this.Loop = attrs.Loop;
                this.FocusInScaleFactor = attrs.FocusInScaleFactor;

                if (attrs.ScrollAnimationAttrs != null)
                {
                    this.ScrollAnimationAttrs = attrs.ScrollAnimationAttrs.Clone();
                }

                if (attrs.FocusInScaleAnimationAttrs != null)
                {
                    this.FocusInScaleAnimationAttrs = attrs.FocusInScaleAnimationAttrs.Clone();
                    // A missing curve is filled in only on the copy: Elastic for focus-in and Out
                    // for focus-out. ScaleItem would otherwise keep whatever curve the item's
                    // player last used.
                    if (this.FocusInScaleAnimationAttrs.CurveType == null)
                    {
                        this.FocusInScaleAnimationAttrs.CurveType = AnimationCurve.Elastic;
                    }
                }

                if (attrs.FocusOutScaleAnimationAttrs != null)
                {
                    this.FocusOutScaleAnimationAttrs = attrs.FocusOutScaleAnimationAttrs.Clone();
                    if (this.FocusOutScaleAnimationAttrs.CurveType == null)
                    {
                        this.FocusOutScaleAnimationAttrs.CurveType = AnimationCurve.Out;
                    }
                }

                // Copied as-is, including 0. ResetRemindTimer treats a RemindTimerInterval of 0 as
                // "no reminders".
                this.RemindTimerInterval = attrs.RemindTimerInterval;
                this.LoopRemindTimerInterval = attrs.LoopRemindTimerInterval;
                this.RemindBreathOutDuration = attrs.RemindBreathOutDuration;
                this.RemindBreathInDuration = attrs.RemindBreathInDuration;
                this.RemindIntervalDuration = attrs.RemindIntervalDuration;
            }

            /// <summary>
            /// To clone attributes object.
            /// </summary>
            /// \if WEARABLE_PROFILE
            /// <since_tizen> 6 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.wearable </feature>
            /// \endif
            /// \if TV_PROFILE
            /// <since_tizen> 8 </since_tizen>
            /// <feature> http://tizen.org/feature/profile.tv </feature>
            /// \endif
            public override Control.Attributes Clone()
            {
                // Goes through the copy constructor, so the clone also gets the default focus-in
                // and focus-out curves.
                return new Attributes(this);
            }
        } // class Attributes

        /// <summary>
        /// One entry per bridge item. index is the bridge position passed to GetItemView,
        /// GetNormalSize and UnloadItem. rect is the layout box in item-group coordinates measured
        /// from the leading edge; it is never mirrored, and RTL mirroring is applied only when it
        /// is written to the view. itemView stays null until LoadItem runs.
        /// </summary>
        class BannerItem
        {
            public int index = 0;
            public Tizen.NUI.BaseComponents.View itemView = null;
            public Rect rect = new Rect(0f, 0f, 0f, 0f);
            /// <summary>
            /// Created on first ScaleItem and reused for every later focus-in or focus-out scale of
            /// this item.
            /// </summary>
            private AnimationPlayer scaleAni = null;

            /// <summary>
            /// Releases only the scale player. The item view is left alone; UnloadItem hands it
            /// back to the bridge.
            /// </summary>
            public void Dispose()
            {
                if (this.scaleAni != null)
                {
                    this.scaleAni.Stop(AnimationPlayer.EndActions.Cancel);
                    this.scaleAni.Dispose();
                    this.scaleAni = null;
                }
            }

            /// <summary>
            /// Null view, scale or attributes make this a no-op, so with no
            /// FocusOutScaleAnimationAttrs the item keeps its current scale. A running scale is
            /// stopped before Clear so the new target replaces it instead of competing with it.
            /// </summary>
            public void ScaleItem(Vector3 scaleFactor, AnimationAttributes aniAttrs)
            {
                if (this.itemView == null || scaleFactor == null || aniAttrs == null)
                {
                    return;
                }

                if (this.scaleAni == null)
                {
                    this.scaleAni = new AnimationPlayer(AnimatorType.NUIAnimator);
                }

                if (this.scaleAni.State == AnimationPlayer.States.Playing)
                {
                    this.scaleAni.Stop(AnimationPlayer.EndActions.StopFinal);
                }

                this.scaleAni.Clear();

                // EndTime wins over Duration. Example: StartTime null, Duration 300 gives 0..300
                // ms; StartTime 100, EndTime null, Duration 300 gives 100..400 ms.
                int startTime = aniAttrs.StartTime.HasValue ? (int)aniAttrs.StartTime.Value : 0;
                int endTime = aniAttrs.EndTime.HasValue ? (int)aniAttrs.EndTime.Value : startTime + (int)aniAttrs.Duration;
                // The player is reused, so a null curve keeps the curve set by an earlier call
                // rather than a library default.
                if (aniAttrs.CurveType != null)
                {
                    this.scaleAni.DefaultAnimationCurve = aniAttrs.CurveType.Value;
                }

                this.scaleAni.AnimateTo(this.itemView, "Scale", scaleFactor, startTime, endTime);
                this.scaleAni.Play();
            }

            /// <summary>
            /// Only a playing animation is stopped; the default Cancel action applies unless the
            /// caller passes another.
            /// </summary>
            public void StopScaleAni(AnimationPlayer.EndActions action = AnimationPlayer.EndActions.Cancel)
            {
                if (this.scaleAni != null && this.scaleAni.State == AnimationPlayer.States.Playing)
                {
                    this.scaleAni.Stop(action);
                }
            }
        } // class BannerItem

        /// <summary>
        /// Container that holds all item views. Scrolling moves this view horizontally; the items
        /// inside it only move when the layout is rebuilt.
        /// </summary>
        private View itemGroup;
        /// <summary>
        /// To save margin of the item group.
        /// </summary>
        private Vector4 margin = Vector4.Zero;
        private int spacing = 0;
        /// <summary>
        /// itemGroupRect.X is the planned scroll offset in LTR terms (RTL uses its negation).
        /// During a scroll it already holds the destination while itemGroup.PositionX is still
        /// animating.
        /// </summary>
        private Rect itemGroupRect = new Rect(0, 0, 0, 0);
        private BannerBridge bridge = null;
        private List<BannerItem> itemList = new List<BannerItem>();
        private EventHandler<BannerEventArgs> bannerEventHandlers;
        /// <summary>
        /// Committed focus; also written directly by the FocusItemIndex setter while unfocused and
        /// by DeleteItem.
        /// </summary>
        private int focusedItemIndex = 0;
        /// <summary>
        /// Only SetFocus writes this. MoveFocus steps from it, so repeated presses during a scroll
        /// continue from the latest target.
        /// </summary>
        private int toFocusItemIndex = 0; // Used to plan scroll animation
        private int itemGroupScrollDuration = 500;
        private AnimationPlayer itemGroupScrollAni = null;
        private AnimationPlayer selectedAni;
        private Timer remindTimer;
        private Timer scrollTimer = null;
        /// <summary>
        /// Loop defaults to on. The auto-scroll flag defaults to on too, but nothing ticks unless
        /// OnUpdate created scrollTimer from a non-zero ScrollTimeInterval.
        /// </summary>
        private bool flagLoop = true;
        private bool flagAutoScroll = true;
        private Timer loopRemindTimer;
        private AnimationPlayer remindAni;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <remarks>If the attributes is null, then the width and height of control must be specified, otherwise width and height will be set to zero, any event in this control including focus in/out, touch, clicked events won't be triggered.</remarks>
        /// <param name="attrs">The attributes of control.</param>
        /// \if WEARABLE_PROFILE
        /// <since_tizen> 6 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.wearable </feature>
        /// \endif
        /// \if TV_PROFILE
        /// <since_tizen> 8 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.tv </feature>
        /// \endif
        public BannerView(Attributes attrs = null) : base(attrs, _className)
        {
            Initialize();
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <remarks>If the attributes is null, then the width and height of control must be specified, otherwise width and height will be set to zero, any event in this control including focus in/out, touch, clicked events won't be triggered.</remarks>
        /// <param name="style">The attributes of control.</param>
        /// \if WEARABLE_PROFILE
        /// <since_tizen> 6 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.wearable </feature>
        /// \endif
        /// \if TV_PROFILE
        /// <since_tizen> 8 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.tv </feature>
        /// \endif
        public BannerView(string style) : base(style, _className)
        {
            Initialize();
        }

        /// <summary>
        /// Focus item index.
        /// </summary>
        /// \if WEARABLE_PROFILE
        /// <since_tizen> 6 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.wearable </feature>
        /// \endif
        /// \if TV_PROFILE
        /// <since_tizen> 8 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.tv </feature>
        /// \endif
        public int FocusItemIndex
        {
            // Out-of-range values are dropped silently. While unfocused only the index is stored,
            // without scaling, scrolling or events; OnFocusGained applies it later.
            set
            {
                TNLog.I($"[{this.Name}] Set focus from {this.focusedItemIndex} to {value}");
                if (IsValidItemIndex(value) == false)
                {
                    return;
                }

                if (this.IsFocused == true)
                {
                    this.SetFocus(value);
                }
                else
                {
                    this.focusedItemIndex = value;
                }
            }

            get
            {
                return focusedItemIndex;
            }
        }

        /// <summary>
        /// To select focused item.
        /// </summary>
        /// \if WEARABLE_PROFILE
        /// <since_tizen> 6 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.wearable </feature>
        /// \endif
        /// \if TV_PROFILE
        /// <since_tizen> 8 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.tv </feature>
        /// \endif
        public void Select()
        {
            // Plays a press effect on the focused item and raises ItemSelected. It does nothing
            // unless the view has focus, the index is valid and no earlier press effect is still
            // playing, so a held key cannot raise duplicate events.
            TNLog.I($"[{this.Name}] itemIndex: {this.focusedItemIndex}");
            if (this.IsFocused == false)
            {
                TNLog.W($"The BannerView is not current focused view.");
                return;
            }

            if (IsValidItemIndex(this.focusedItemIndex) == false)
            {
                TNLog.W($"Current focused index is invalid!");
                return;
            }

            if (this.selectedAni != null && this.selectedAni.State == AnimationPlayer.States.Playing)
            {
                TNLog.W($"Already selected");
                return;
            }

            BannerItem item = this.itemList.ElementAt<BannerItem>(this.focusedItemIndex);
            if (item.itemView != null)
            {
                item.StopScaleAni(AnimationPlayer.EndActions.Cancel);
                AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
                float factor = 1.0f;
                // Without BannerView attributes the press effect is relative to scale 1.
                if (this.attrs is Attributes tmpAttrs)
                {
                    factor = tmpAttrs.FocusInScaleFactor;
                }

                // Any running focus scale was cancelled above; snapping to the focused scale first
                // makes the dip always start from the full focused size.
                item.itemView.Scale = new Vector3(factor, factor, 1.0f);

                if (this.selectedAni == null)
                {
                    // Player length 581 ms equals the end time of the last key below.
                    this.selectedAni = new AnimationPlayer(581, AnimatorType.NUIAnimator) { DefaultAnimationCurve = AnimationCurve.Basic };
                }

                this.selectedAni.Clear();
                // Timeline: 0-167 ms fade to 0.8 opacity and shrink to 93 % of the focused scale,
                // then 167-581 ms back to full opacity and focused scale. Example: factor 1.2 dips
                // to 1.116 and returns to 1.2.
                this.selectedAni.AnimateTo(item.itemView, "Opacity", 0.8f, 0, 167);
                this.selectedAni.AnimateTo(item.itemView, "Scale", new Vector3(factor * 0.93f, factor * 0.93f, 1.0f), 0, 167);
                this.selectedAni.AnimateTo(item.itemView, "Opacity", 1.0f, 167, 581);
                this.selectedAni.AnimateTo(item.itemView, "Scale", new Vector3(factor, factor, 1.0f), 167, 581);
                this.selectedAni.Play();

                // Raised at once, not when the effect ends. param[0] is the selected index.
                BannerEventArgs param = new BannerEventArgs() { EventType = BannerEventType.ItemSelected };
                param.param[0] = this.focusedItemIndex;

                this.bannerEventHandlers?.Invoke(this, param);
            }
        }

        /// <summary>
        /// The total number of item.
        /// </summary>
        /// \if WEARABLE_PROFILE
        /// <since_tizen> 6 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.wearable </feature>
        /// \endif
        /// \if TV_PROFILE
        /// <since_tizen> 8 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.tv </feature>
        /// \endif
        public int NumOfItem
        {
            get
            {
                return this.itemList.Count;
            }
        }

        /// <summary>
        /// Valid means 0 &lt;= index &lt; item count, so every index is invalid when the list is
        /// empty.
        /// </summary>
        private bool IsValidItemIndex(int index)
        {
            return index >= 0 && index < this.itemList.Count;
        }

        /// <summary>
        /// Lays out and shows all items once both attributes and bridge are present. It returns
        /// early with no attributes or an empty bridge.
        /// </summary>
        private void Load()
        {
            if (this.attrs == null)
            {
                return;
            }

            if (bridge.GetCount() == 0)
            {
                return;
            }

            // Views must exist before SetFocus below, because ChangeFocus skips scaling and bridge
            // notification for items without a view. On later calls LoadItem only repositions and
            // resizes.
            for (int i = 0; i < this.itemList.Count; i++)
            {
                this.LoadItem(this.itemList[i]);
            }

            // A focused banner gets its focus effects now. An unfocused one just starts
            // auto-scroll if that is enabled and a timer exists.
            if (this.IsFocused)
            {
                SetFocus(this.focusedItemIndex);
            }
            else
            {
                if (this.flagAutoScroll == true)
                {
                    if (this.scrollTimer != null)
                    {
                        this.scrollTimer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// To update item which index is index item.
        /// </summary>
        /// <remarks>This will reconstruct you item.</remarks>
        /// <param name="itemIndex"> The index of item.</param>
        /// \if WEARABLE_PROFILE
        /// <since_tizen> 6 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.wearable </feature>
        /// \endif
        /// \if TV_PROFILE
        /// <since_tizen> 8 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.tv </feature>
        /// \endif
        public void UpdateItem(int itemIndex)
        {
            // Only items whose view is loaded can be refreshed; the bridge updates the existing
            // view in place.
            TNLog.I($"Update {itemIndex}");
            if (IsValidItemIndex(itemIndex) == false)
            {
                TNLog.W($"Index {itemIndex} out of range, item count: {this.itemList.Count}");
                return;
            }

            BannerItem item = itemList[itemIndex];
            if (item.itemView != null)
            {
                this.bridge.UpdateItem(itemIndex, item.itemView);
            }
        }

        /// <summary>
        /// To register callback for event.
        /// </summary>
        /// \if WEARABLE_PROFILE
        /// <since_tizen> 6 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.wearable </feature>
        /// \endif
        /// \if TV_PROFILE
        /// <since_tizen> 8 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.tv </feature>
        /// \endif
        public event EventHandler<BannerEventArgs> BannerEvent
        {
            add
            {
                this.bannerEventHandlers += value;
            }

            remove
            {
                this.bannerEventHandlers -= value;
            }
        }


        /// <summary>
        /// To set a bridge object to banner view.
        /// </summary>
        /// \if WEARABLE_PROFILE
        /// <since_tizen> 6 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.wearable </feature>
        /// \endif
        /// \if TV_PROFILE
        /// <since_tizen> 8 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.tv </feature>
        /// \endif
        public void SetBridge(BannerBridge bridge)
        {
            // A null bridge is ignored and keeps any earlier one.
            if (bridge == null)
            {
                return;
            }

            if (this.bridge != null)
            {
                this.bridge.DataChangeEvent -= OnDataChange;
                foreach (BannerItem oldItem in this.itemList)
                {
                    UnloadItem(oldItem);
                    oldItem.Dispose();
                }
            }

            this.itemList.Clear();
            this.bridge = bridge;
            int count = bridge.GetCount();
            BannerItem item = null;
            TNLog.I($"[{this.Name}] BannerItem Count: {count}");
            // Builds one entry per bridge item with its normal size. X is left at 0 until
            // ResetItemsPosX lays the items out around the focus.
            for (int i = 0; i < count; i++)
            {
                item = new BannerItem();
                this.itemList.Add(item);

                item.index = i;
                item.rect.Y = 0;
                Size size = bridge.GetNormalSize(i);
                item.rect.Width = size.Width;
                item.rect.Height = size.Height;
            }

            // Without attributes, layout waits for OnUpdate, which performs the same two steps
            // once attributes arrive.
            if (this.attrs != null)
            {
                this.ResetItemsPosX(this.focusedItemIndex);
                Load();
            }

            // Subscribed after the initial build, so the starting items come only from GetCount,
            // and later changes arrive through OnDataChange.
            bridge.DataChangeEvent += OnDataChange;
        }

        /// <summary>
        /// To get banner bridge.
        /// </summary>
        /// \if WEARABLE_PROFILE
        /// <since_tizen> 6 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.wearable </feature>
        /// \endif
        /// \if TV_PROFILE
        /// <since_tizen> 8 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.tv </feature>
        /// \endif
        public BannerBridge GetBridge()
        {
            return bridge;
        }

        /// <summary>
        /// To move focus of banner view.
        /// </summary>
        /// \if WEARABLE_PROFILE
        /// <since_tizen> 6 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.wearable </feature>
        /// \endif
        /// \if TV_PROFILE
        /// <since_tizen> 8 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.tv </feature>
        /// \endif
        public void MoveFocus(Direction direction)
        {
            // With zero or one item there is nothing to move to.
            if (NumOfItem <= 1)
            {
                return;
            }

            // After the swap, Right always means the next index and Left the previous one, so a
            // remote Left in RTL advances through the list.
            if (SystemProperty.Instance.UIDirection == UIDirection.Rtl)
            {
                if (direction == Direction.Left)
                {
                    direction = Direction.Right;
                }
                else if (direction == Direction.Right)
                {
                    direction = Direction.Left;
                }
            }

            // At either end focus wraps only in loop mode; otherwise it stays put. The direction
            // is passed so SetFocus animates the scroll instead of jumping.
            if (Direction.Left == direction)
            {
                if (IsValidItemIndex(this.toFocusItemIndex - 1))
                {
                    this.SetFocus(this.toFocusItemIndex - 1, direction);
                }
                else if (flagLoop)
                {
                    SetFocus(itemList.Count - 1, direction);
                }
            }
            else if (Direction.Right == direction)
            {
                if (IsValidItemIndex(this.toFocusItemIndex + 1))
                {
                    this.SetFocus(this.toFocusItemIndex + 1, direction);
                }
                else if (flagLoop)
                {
                    SetFocus(0, direction);
                }
            }
        }

        /// <summary>
        /// To scroll focus from one item to another automatically. The default value is true.
        /// If the property is true, the period time to execute scrolling is defined in the 'Attributes.ScrollTimeInterval' field.
        /// </summary>
        /// \if WEARABLE_PROFILE
        /// <since_tizen> 6 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.wearable </feature>
        /// \endif
        /// \if TV_PROFILE
        /// <since_tizen> 8 </since_tizen>
        /// <feature> http://tizen.org/feature/profile.tv </feature>
        /// \endif
        public bool EnableAutoScroll
        {
            get
            {
                return this.flagAutoScroll;
            }
            set
            {
                this.flagAutoScroll = value;
                TNLog.I($"[{this.Name}] value: {value}");
                // With no scroll timer (ScrollTimeInterval was 0) only the flag is stored, and it
                // takes effect nowhere.
                if (this.scrollTimer != null)
                {
                    if (value == true)
                    {
                        this.scrollTimer.Start();
                    }
                    else
                    {
                        this.scrollTimer.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Reapplies focus to the stored index without a direction, so the layout jumps to it with
        /// no scroll animation.
        /// </summary>
        public override void OnFocusGained()
        {
            TNLog.I($">>>>>>>>> [{this.Name}] focusItemIndex: {this.focusedItemIndex}");

            // A negative stored index is treated as the first item.
            int index = this.focusedItemIndex < 0 ? 0 : this.focusedItemIndex;
            this.SetFocus(index);
        }

        /// <summary>
        /// Stops every reminder and the press effect and returns the focused item to scale 1. The
        /// scroll timer is not stopped, so auto-scroll continues while the banner is unfocused.
        /// </summary>
        public override void OnFocusLost()
        {
            TNLog.I($"[" + this.Name + "] <<<<<<<<<");

            if (this.remindTimer != null)
            {
                this.remindTimer.Stop();
            }

            if (this.loopRemindTimer != null)
            {
                this.loopRemindTimer.Stop();
            }

            if (this.remindAni != null && this.remindAni.State == AnimationPlayer.States.Playing)
            {
                this.remindAni.Stop(AnimationPlayer.EndActions.Cancel);
            }

            if (this.selectedAni != null && this.selectedAni.State == AnimationPlayer.States.Playing)
            {
                this.selectedAni.Stop(AnimationPlayer.EndActions.Cancel);
            }

            // The focus-out animation attributes may be null, in which case ScaleItem does nothing
            // and the item keeps its enlarged scale.
            if (IsValidItemIndex(this.focusedItemIndex))
            {
                Attributes tmpAttrs = this.attrs as Attributes;
                BannerItem item = this.itemList[this.focusedItemIndex];
                item.ScaleItem(new Vector3(1.0f, 1.0f, 1.0f), tmpAttrs?.FocusOutScaleAnimationAttrs);
                this.bridge.FocusChange(this.focusedItemIndex, item.itemView, false);
            }
        }

        /// <summary>
        /// Only an explicit dispose releases resources here. In each block handlers are detached
        /// before the timer or player is stopped and disposed, so no callback runs on a released
        /// object.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                if (bridge != null)
                {
                    bridge.DataChangeEvent -= OnDataChange;
                }

                UIDirectionChangedEvent -= this.OnUIDirectionChagned;

                if (this.loopRemindTimer != null)
                {
                    this.loopRemindTimer.Tick -= this.OnLoopReminderTimer;
                    this.loopRemindTimer.Stop();
                    this.loopRemindTimer.Dispose();
                    this.loopRemindTimer = null;
                }

                if (this.remindTimer != null)
                {
                    this.remindTimer.Tick -= this.OnReminderTimer;
                    this.remindTimer.Stop();
                    this.remindTimer.Dispose();
                    this.remindTimer = null;
                }

                if (this.remindAni != null)
                {
                    this.remindAni.Finished -= OnRemindAniFinished;
                    this.remindAni.Stop(AnimationPlayer.EndActions.Cancel);
                    this.remindAni.Dispose();
                    this.remindAni = null;
                }

                if (this.scrollTimer != null)
                {
                    this.scrollTimer.Tick -= this.OnScrollTimerTick;
                    this.scrollTimer.Stop();
                    this.scrollTimer.Dispose();
                    this.scrollTimer = null;
                }

                if (this.itemGroupScrollAni != null)
                {
                    this.itemGroupScrollAni.Finished -= this.OnFocusMoveAniFinished;
                    this.itemGroupScrollAni.Stop(AnimationPlayer.EndActions.Cancel);
                    this.itemGroupScrollAni.Dispose();
                    this.itemGroupScrollAni = null;
                }

                // Views are handed back to the bridge before the item group that holds them is
                // removed and disposed.
                foreach (BannerItem item in this.itemList)
                {
                    UnloadItem(item);
                }

                if (this.itemGroup != null)
                {
                    this.Remove(this.itemGroup);
                    this.itemGroup.Dispose();
                    this.itemGroup = null;
                }
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Only the first attributes are applied; once this.attrs is set, later updates are
        /// ignored.
        /// </summary>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.D($"[{this.Name}] Width: {this.SizeWidth} Height: {this.SizeHeight}");
            if (this.attrs == null)
            {
                this.attrs = attrs;

                Attributes tmpAttrs = attrs as Attributes;
                if (tmpAttrs != null)
                {
                    // The item group is inset by the margin within the control's current size.
                    // Example: control 1920x500 with margin (60, 20, 60, 20) gives a group at (60,
                    // 20) sized 1800x460. Without a margin the group is not positioned or sized
                    // here.
                    if (tmpAttrs.Margin != null)
                    {
                        this.margin = tmpAttrs.Margin;
                        this.itemGroupRect = new Rect(margin[0], margin[1], this.SizeWidth - margin[0] - margin[2], this.SizeHeight - margin[1] - margin[3]);
                        this.itemGroup.PositionX = this.itemGroupRect.X;
                        this.itemGroup.PositionY = this.itemGroupRect.Y;
                        this.itemGroup.SizeWidth = this.itemGroupRect.Width;
                        this.itemGroup.SizeHeight = this.itemGroupRect.Height;
                    }

                    TNLog.D($"...margin:{margin[0]}, {margin[1]}, {margin[2]}, {margin[3]}");

                    if (tmpAttrs.ItemSpacing != null)
                    {
                        this.spacing = (int)tmpAttrs.ItemSpacing;
                    }

                    // The scroll timer is created once and only for a non-zero interval. Without
                    // it, auto-scroll never runs.
                    if (this.scrollTimer == null && tmpAttrs.ScrollTimeInterval != 0)
                    {
                        this.scrollTimer = new Timer(tmpAttrs.ScrollTimeInterval);
                        this.scrollTimer.Tick += OnScrollTimerTick;
                    }

                    if (tmpAttrs.ScrollAnimationAttrs != null)
                    {
                        this.itemGroupScrollDuration = (int)tmpAttrs.ScrollAnimationAttrs.Duration;
                    }

                    if (tmpAttrs.Loop != null)
                    {
                        this.flagLoop = (bool)tmpAttrs.Loop;
                    }

                    // If the bridge came first, the layout SetBridge skipped is done now.
                    if (this.bridge != null)
                    {
                        this.ResetItemsPosX(this.focusedItemIndex);
                        Load();
                    }
                }
            }
        }

        /// <summary>
        /// Sets up the clipped container, the reusable scroll player and the direction-change
        /// handler. The item group's anchor follows the UI direction at construction; later changes
        /// go through OnUIDirectionChagned.
        /// </summary>
        void Initialize()
        {
            // Clipping keeps items scrolled past the edges from being drawn outside the banner.
            ClippingMode = ClippingModeType.ClipToBoundingBox;

            itemGroup = new View();
            itemGroup.Name = "ItemGroup";
            itemGroup.PositionUsesPivotPoint = true;
            // In RTL the group is anchored at its top-right corner, so its PositionX is the
            // negated LTR offset.
            if (SystemProperty.Instance.UIDirection == UIDirection.Rtl)
            {
                itemGroup.ParentOrigin = ParentOrigin.TopRight;
                itemGroup.PivotPoint = PivotPoint.TopRight;
            }
            else
            {
                itemGroup.ParentOrigin = ParentOrigin.TopLeft;
                itemGroup.PivotPoint = PivotPoint.TopLeft;
            }
            Add(itemGroup);

            // One scroll player is reused for every focus move. Its Finished handler re-lays out
            // the items in loop mode.
            itemGroupScrollAni = new AnimationPlayer(AnimatorType.NUIAnimator);
            itemGroupScrollAni.Finished += this.OnFocusMoveAniFinished;

            UIDirectionChangedEvent += this.OnUIDirectionChagned;
        }

        /// <summary>
        /// Called when the banner receives a key event.
        /// </summary>
        /// <param name="key">The key argument.</param>
        /// <returns>Return true to stop propagating the key event further down the actor hierarchy, otherwise return false.</returns>
        public override bool OnKey(Key key)
        {
            // Only key-down is handled; release events pass through untouched.
            if (key.State != Key.StateType.Down)
            {
                return false;
            }

            // Arrow keys are not handled here. Home and End jump without animation through
            // FocusItemIndex, which drops invalid targets such as End on an empty list (index -1).
            switch (key.KeyPressedName)
            {
                case "XF86ListHome":
                    FocusItemIndex = 0;
                    break;
                case "XF86ListEnd":
                    FocusItemIndex = itemList.Count - 1;
                    break;
                // Page keys are deliberately accepted and ignored.
                case "XF86UpPage":
                    break;
                case "XF86DownPage":
                    break;
                case "Return":
                    Select();
                    break;
                default:
                    break;
            }

            // Ctrl with KeyCode 10..18 jumps to items 0..8: KeyCode 10 gives index 0 and 18 gives
            // index 8. Targets beyond the item count are rejected by the setter.
            if (key.IsCtrlModifier())
            {
                int tenKeyIndex = key.KeyCode - 10;
                if (key.KeyCode >= 10 && key.KeyCode <= 18)
                {
                    FocusItemIndex = tenKeyIndex;
                }
            }

            // Always false, so every key, even one acted on above, keeps propagating.
            return false;
        }
    } // class BannerView
} // namespace Tizen.TV.NUI
