/*
 * Builds the slider's view tree and keeps it in step with its merged attributes. The tree has a
 * track root view that holds the background, loading and slided tracks, the thumb, the tooltip and
 * up to four sub-text labels, plus a low and a high indicator root at the two ends. Incoming
 * attributes are first merged into sliderAttrs one field at a time. ApplyComponents then lays out
 * tracks, indicators, thumb animation, tooltip, sub-texts and pan direction from those merged
 * values. Most settings are resolved by a Current helper that prefers a per-instance override set
 * through a public property, then the merged attribute, then a fixed default. Horizontal sliders
 * anchor children at the left centre and grow rightwards; vertical ones anchor at the bottom
 * centre and grow upwards with negative Y.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.UIFW.UIConfig;
using System;

namespace Tizen.TV.NUI
{
    public partial class Slider : Control
    {
        /// <summary>
        /// Merges the layout-related fields of an incoming attribute set into sliderAttrs. A null
        /// field means "not given" and leaves the stored value as it was, so an update can change a
        /// value but can never clear it back to null.
        /// </summary>
        private void UpdateAttributesForPositionRelated(Attributes attrs)
        {
            if (attrs.Direction != null)
            {
                // Direction, indicator type, tooltip position and the float settings are nullable
                // value types, so plain assignment copies them and nothing is shared with the
                // caller.
                sliderAttrs.Direction = attrs.Direction;
            }
            if (attrs.IndicatorSize != null)
            {
                // Only width and height are carried into a new Size, so sliderAttrs does not share
                // the caller's Size object and later edits to it do not reach the slider.
                float width = attrs.IndicatorSize.Width;
                float height = attrs.IndicatorSize.Height;
                sliderAttrs.IndicatorSize = new Size(width, height);
            }
            if (attrs.IndicatorType != null)
            {
                sliderAttrs.IndicatorType = attrs.IndicatorType;
            }
            if (attrs.ThumbSize != null)
            {
                float width = attrs.ThumbSize.Width;
                float height = attrs.ThumbSize.Height;
                // ThumbSize is rebuilt the same way as IndicatorSize, for the same reason.
                sliderAttrs.ThumbSize = new Size(width, height);
            }
            if (attrs.TooltipPos != null)
            {
                sliderAttrs.TooltipPos = attrs.TooltipPos;
            }
            if (attrs.TrackThick != null)
            {
                sliderAttrs.TrackThick = attrs.TrackThick;
            }
            if (attrs.SpaceBetweenTrackAndIndicator != null)
            {
                sliderAttrs.SpaceBetweenTrackAndIndicator = attrs.SpaceBetweenTrackAndIndicator;
            }
        }

        /// <summary>
        /// Merges image URLs, indicator text attributes, track colours and focus frame lists, using
        /// the same skip-on-null rule as the layout merge.
        /// </summary>
        private void UpdateAttributesForURLAndColor(Attributes attrs)
        {
            if (attrs.IndicatorLowArrowImageURL != null)
            {
                sliderAttrs.IndicatorLowArrowImageURL = attrs.IndicatorLowArrowImageURL;
            }
            if (attrs.IndicatorHighArrowImageURL != null)
            {
                sliderAttrs.IndicatorHighArrowImageURL = attrs.IndicatorHighArrowImageURL;
            }
            if (attrs.IndicatorLowSignImageURL != null)
            {
                sliderAttrs.IndicatorLowSignImageURL = attrs.IndicatorLowSignImageURL;
            }
            if (attrs.IndicatorHighSignImageURL != null)
            {
                sliderAttrs.IndicatorHighSignImageURL = attrs.IndicatorHighSignImageURL;
            }
            // Text attributes are merged one property at a time into the stored object. An update
            // that sets only PointSize therefore keeps a FontFamily given by an earlier update.
            if (attrs.IndicatorTextAttrs != null)
            {
                TNLog.D("update IndicatorTextAttrs");

                // Created on first use so that the per-property merge below has a target object.
                if (sliderAttrs.IndicatorTextAttrs == null)
                {
                    sliderAttrs.IndicatorTextAttrs = new TextAttributes();
                }

                // Only the text properties present in the update overwrite stored ones; absent
                // ones keep their earlier values.
                if (attrs.IndicatorTextAttrs.FontFamily != null)
                {
                    sliderAttrs.IndicatorTextAttrs.FontFamily = attrs.IndicatorTextAttrs.FontFamily;
                }
                if (attrs.IndicatorTextAttrs.PointSize != null)
                {
                    sliderAttrs.IndicatorTextAttrs.PointSize = attrs.IndicatorTextAttrs.PointSize;
                }
                if (attrs.IndicatorTextAttrs.TextColor != null)
                {
                    sliderAttrs.IndicatorTextAttrs.TextColor = attrs.IndicatorTextAttrs.TextColor;
                }
                if (attrs.IndicatorTextAttrs.HorizontalAlignment != null)
                {
                    sliderAttrs.IndicatorTextAttrs.HorizontalAlignment = attrs.IndicatorTextAttrs.HorizontalAlignment;
                }
                if (attrs.IndicatorTextAttrs.VerticalAlignment != null)
                {
                    sliderAttrs.IndicatorTextAttrs.VerticalAlignment = attrs.IndicatorTextAttrs.VerticalAlignment;
                }
            }

            // Each colour is rebuilt component by component into a new Color, so later edits to
            // the caller's Color do not change sliderAttrs.
            if (attrs.BgTrackColor != null)
            {
                float r = attrs.BgTrackColor.R;
                float g = attrs.BgTrackColor.G;
                float b = attrs.BgTrackColor.B;
                float a = attrs.BgTrackColor.A;

                sliderAttrs.BgTrackColor = new Color(r, g, b, a);
            }
            if (attrs.SlidedTrackColor != null)
            {
                float r = attrs.SlidedTrackColor.R;
                float g = attrs.SlidedTrackColor.G;
                float b = attrs.SlidedTrackColor.B;
                float a = attrs.SlidedTrackColor.A;

                sliderAttrs.SlidedTrackColor = new Color(r, g, b, a);
            }
            if (attrs.LoadingTrackColor != null)
            {
                float r = attrs.LoadingTrackColor.R;
                float g = attrs.LoadingTrackColor.G;
                float b = attrs.LoadingTrackColor.B;
                float a = attrs.LoadingTrackColor.A;

                sliderAttrs.LoadingTrackColor = new Color(r, g, b, a);
            }

            // The frame lists get a new array holding the same string elements. Later changes to
            // the caller's array do not reach the slider.
            if (attrs.FocusInImagePathList != null)
            {
                sliderAttrs.FocusInImagePathList = (string[])attrs.FocusInImagePathList.Clone();
            }
            if (attrs.FocusOutImagePathList != null)
            {
                sliderAttrs.FocusOutImagePathList = (string[])attrs.FocusOutImagePathList.Clone();
            }
        }

        /// <summary>
        /// Merges the internal style and state fields with the same skip-on-null rule. Strings and
        /// nullable values are assigned directly.
        /// </summary>
        private void UpdateAttributesForStyleAndState(Attributes attrs)
        {
            if (attrs.textStyle != null)
            {
                sliderAttrs.textStyle = attrs.textStyle;
            }
            if (attrs.enlargeState != null)
            {
                sliderAttrs.enlargeState = attrs.enlargeState;
            }
            if (attrs.highContrastState != null)
            {
                sliderAttrs.highContrastState = attrs.highContrastState;
            }
            if (attrs.tooltipStyle != null)
            {
                sliderAttrs.tooltipStyle = attrs.tooltipStyle;
            }
            if (attrs.animationFPS != null)
            {
                sliderAttrs.animationFPS = attrs.animationFPS;
            }
            if (attrs.animationLooping != null)
            {
                sliderAttrs.animationLooping = attrs.animationLooping;
            }
            if (attrs.spaceBetweenThumbAndTooltip != null)
            {
                sliderAttrs.spaceBetweenThumbAndTooltip = attrs.spaceBetweenThumbAndTooltip;
            }
            if (attrs.spaceBetweenTrackAndSubText != null)
            {
                sliderAttrs.spaceBetweenTrackAndSubText = attrs.spaceBetweenTrackAndSubText;
            }
            if (attrs.indicatorStyle != null)
            {
                sliderAttrs.indicatorStyle = attrs.indicatorStyle;
            }
            // The style type decides, in the image and focus code, whether the track images and
            // the expanded thumb-image precedence apply; that happens only for
            // Slider_WhiteH_Expand.
            if (attrs.style != null)
            {
                sliderAttrs.style = attrs.style;
            }
        }

        /// <summary>
        /// Entry point of the merge, called from OnUpdate before ApplyComponents. The three helpers
        /// touch disjoint fields, so their order does not matter, but all of them must finish
        /// before any Apply step reads sliderAttrs.
        /// </summary>
        private void UpdateAttributes(Attributes attrs)
        {
            TNLog.D("update Attributes");

            // A null set leaves sliderAttrs unchanged; only the log line is written.
            if (attrs == null)
            {
                return;
            }

            UpdateAttributesForPositionRelated(attrs);
            UpdateAttributesForURLAndColor(attrs);
            UpdateAttributesForStyleAndState(attrs);
        }

        /// <summary>
        /// Creates the fixed part of the view tree once, from both constructors. Indicator content
        /// views and sub-text labels are created later, on demand, by the Apply steps and property
        /// setters.
        /// </summary>
        private void Initialize()
        {
            TNLog.D("initial components");

            // Holds everything that moves along the track. Track, thumb, tooltip and sub-text
            // coordinates are therefore all relative to the area between the two indicators.
            trackRootView = new Tizen.NUI.BaseComponents.View();
            Add(trackRootView);

            // By default, siblings added later are drawn over earlier ones. So the background
            // track lies under the loading track, the loading track under the slided track, and
            // the thumb sits on top.
            bgTrack = new ImageView();
            trackRootView.Add(bgTrack);
            // Only the background track takes touch, so the positions OnTouchEvent receives are
            // local to the background track.
            bgTrack.TouchEvent += OnTouchEvent;

            loadingTrack = new ImageView();
            trackRootView.Add(loadingTrack);

            slidedTrack = new ImageView();
            trackRootView.Add(slidedTrack);

            thumbImage = new ImageView();
            trackRootView.Add(thumbImage);


            // The indicator roots are direct children of the slider, outside trackRootView,
            // because they occupy the ends that the track leaves free.
            lowIndicatorRootView = new Tizen.NUI.BaseComponents.View();
            Add(lowIndicatorRootView);
            highIndicatorRootView = new Tizen.NUI.BaseComponents.View();
            Add(highIndicatorRootView);

            // The tooltip is a child of trackRootView, so UpdateValue and the touch and pan code
            // can place it in the same coordinates as the thumb.
            tooltip = new Tooltip();
            trackRootView.Add(tooltip);

            // The frame animation is created empty here. It is attached to the thumb only when a
            // focus animation plays.
            thumbAni = new FrameAnimation();

            // Focusable lets the slider receive key focus, which drives the tooltip and
            // thumb-animation handlers subscribed below.
            Focusable = true;
            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;
            UIDirectionChangedEvent += OnUIDirectionChangedEvent;
            // The starting layout direction is read from the system once. Later changes arrive
            // through OnUIDirectionChangedEvent.
            uiDirection = TV.NUI.SystemProperty.Instance.UIDirection;

            // Initialize pan gesture
            InitializePanGestureDetector();

            //Add Hover Event
            HoverEvent += OnHoverEvent;
            // LeaveRequired makes the slider receive the Leave hover state, which OnHoverEvent
            // uses to restore the thumb image.
            LeaveRequired = true;
        }

        /// <summary>
        /// Shows the tooltip only when the tooltip feature is on, then plays the focus-in thumb
        /// frames. The tooltip is raised first so that it is drawn above the other track children
        /// when it appears.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            TNLog.D("focus in");

            if (tooltip != null && stateTooltipEnabled)
            {
                tooltip.RaiseToTop();
                tooltip.Show();
            }

            PlayFocusGainedAnimation();
        }

        /// <summary>
        /// Counterpart of OnFocusGained: hides the tooltip when the feature is on and plays the
        /// focus-out frames. The tooltip visibility set here stays until the next focus change or
        /// ApplyTooltip.
        /// </summary>
        private void OnFocusLost(object sender, EventArgs e)
        {
            TNLog.D("focus out");

            if (tooltip != null && stateTooltipEnabled)
            {
                tooltip.Hide();
            }

            PlayFocusLostAnimation();
        }

        /// <summary>
        /// Callback when the hover event of the TVSlider is called.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="e">Hover event arguments.</param>
        /// @since_tizen 6
        /// <since_tizen> 6 </since_tizen>
        private bool OnHoverEvent(object source, View.HoverEventArgs e)
        {
            // Only the first hover point is examined.
            PointStateType state = e.Hover.GetState(0);

            // The image change is applied only when the event source is a Slider. Any other source
            // skips it, but the hover is still reported as handled.
            var slider = source as Slider;
            if (slider != null)
            {
                switch (state)
                {
                    case PointStateType.Down:
                    case PointStateType.Motion:
                        // While the pointer is down or moving, the thumb shows the last focus-in
                        // frame, which is the image the focus-in animation ends on. When no frames
                        // were set, a fixed focused resource is shown instead.
                        if (FocusInImageArray != null)
                        {
                            // Indexing Length - 1 selects the final frame of the list.
                            thumbImage.ResourceUrl = FocusInImageArray[FocusInImageArray.Length - 1];
                        }
                        else
                        {
                            thumbImage.ResourceUrl = ResourceUtility.GetCommonResourcePath("component/c_slider/focused/c_slider_white_focused_65.png");
                        }
                        break;
                    // Release, interruption and leaving all restore the image that matches the
                    // slider's current focus state.
                    case PointStateType.Up:
                    case PointStateType.Interrupted:
                    case PointStateType.Leave:
                        SetHoverLeaveResource(slider);
                        break;
                }
            }

            // Returning true marks the hover event as consumed.
            return true;
        }

        /// <summary>
        /// Picks the thumb image for the end of a hover. A focused slider gets the last focus-in
        /// frame and an unfocused one the last focus-out frame, each with a fixed resource path as
        /// fallback when no frames were set.
        /// </summary>
        private void SetHoverLeaveResource(Slider slider)
        {
            // The focus check uses the view's State rather than IsFocused, unlike
            // UpdateThumbImage.
            if (slider.State == View.States.Focused)
            {
                if (FocusInImageArray != null)
                {
                    thumbImage.ResourceUrl = FocusInImageArray[FocusInImageArray.Length - 1];
                }
                else
                {
                    thumbImage.ResourceUrl = ResourceUtility.GetCommonResourcePath("component/c_slider/focused/c_slider_white_focused_65.png");
                }
            }
            else
            {
                if (FocusOutImageArray != null)
                {
                    thumbImage.ResourceUrl = FocusOutImageArray[FocusOutImageArray.Length - 1];
                }
                else
                {
                    thumbImage.ResourceUrl = ResourceUtility.GetCommonResourcePath("component/c_slider/focused/c_slider_white_focused_00.png");
                }
            }
        }

        /// <summary>
        /// Rebuilds every part from the merged attributes. OnUpdate calls it right after the merge
        /// and before UpdateValue. Track layout comes first because the later steps and UpdateValue
        /// size and place parts inside trackRootView. The pan direction comes last, after the
        /// direction used by every layout step has been resolved.
        /// </summary>
        private void ApplyComponents()
        {
            TNLog.D("apply components");

            ApplyTrackComponents();
            ApplyIndicatorComponents();
            ApplyAnimation();
            ApplyThumbImage();
            ApplyTooltip();
            ApplySubText();
            ApplyPanGestureDetectorDirection();
        }

        /// <summary>
        /// Layout first, then colours, then image URLs. Colours and URLs write different view
        /// properties, so they do not depend on each other.
        /// </summary>
        private void ApplyTrackComponents()
        {
            TNLog.D("apply track components");

            UpdateTrackComponentObject();
            UpdateBgTrackColor();
            UpdateLoadingTrackColor();
            UpdateSlidedTrackColor();
            UpdateBgTrackImageURL();
            UpdateSlidedTrackImageURL();
            UpdateLoadingTrackImageURL();
        }

        /// <summary>
        /// Sizes trackRootView to the space between the two indicators and places the three tracks
        /// inside it. Horizontal example: slider width 1000, indicator width 50, spacing 20 and
        /// thickness 8 give a trackRootView 900 wide at x = 50, and a bgTrack 860 by 8 at x = 20.
        /// The loading and slided tracks only get anchors and an offset here; their length is set
        /// by UpdateValue.
        /// </summary>
        private void UpdateTrackComponentObject()
        {
            // The values are resolved first, so overrides from Space, Spacing or IndicatorSize are
            // already reflected in the layout and the log line.
            Size2D curIndicatorSize = CurrentIndicatorSize();
            float curSpaceBetweenTrackAndIndicator = CurrentSpaceBetweenTrackAndIndicator();
            float curTrackThick = CurrentTrackThick();
            DirectionType curDirection = CurrentDirection();
            TNLog.D("direction = " + curDirection.ToString() + ", indicatorWidth = " + curIndicatorSize.Width + ", indicatorHeight = " + curIndicatorSize.Height + ", spaceBetweenTrackAndIndicator = " + curSpaceBetweenTrackAndIndicator + ", curTrackThick = " + curTrackThick);
            if (curDirection == DirectionType.Horizontal)
            {
                // With PositionUsesPivotPoint, Position refers to the pivot. The pivot and parent
                // origin below put both at the left centre, so x = 0 means flush against the left
                // edge and vertically centred.
                trackRootView.PositionUsesPivotPoint = true;
                trackRootView.PivotPoint = PivotPoint.CenterLeft;
                trackRootView.ParentOrigin = ParentOrigin.CenterLeft;
                // One indicator width is removed at each end of the slider width.
                int trackWidth = Size2D.Width - curIndicatorSize.Width * 2;
                // The track root keeps the slider's full height, so children centred on it line up
                // with the indicators.
                trackRootView.Size2D = new Size2D(trackWidth, Size2D.Height);
                trackRootView.Position = new Position((float)curIndicatorSize.Width, 0, 0);

                // The spacing is removed at both ends as well, giving the length the values are
                // mapped onto. UpdateValue, ChangeValueByTouch and CalculateCurrentValue compute
                // the same length themselves, and their formulas must stay identical to this one
                // for the thumb to meet the track ends.
                int trackLoadingWidth = trackWidth - (int)(curSpaceBetweenTrackAndIndicator * 2);
                bgTrack.PositionUsesPivotPoint = true;
                bgTrack.PivotPoint = PivotPoint.CenterLeft;
                bgTrack.ParentOrigin = ParentOrigin.CenterLeft;
                // Thickness is truncated to whole pixels, so 7.8 becomes 7.
                bgTrack.Size2D = new Size2D(trackLoadingWidth, (int)curTrackThick);
                bgTrack.Position = new Position(curSpaceBetweenTrackAndIndicator, 0, 0);

                loadingTrack.PositionUsesPivotPoint = true;
                loadingTrack.PivotPoint = PivotPoint.CenterLeft;
                loadingTrack.ParentOrigin = ParentOrigin.CenterLeft;
                // The loading and slided tracks start at the same point as the background track,
                // so their lengths alone show progress over it.
                loadingTrack.Position = new Position(curSpaceBetweenTrackAndIndicator, 0, 0);

                slidedTrack.PositionUsesPivotPoint = true;
                slidedTrack.PivotPoint = PivotPoint.CenterLeft;
                slidedTrack.ParentOrigin = ParentOrigin.CenterLeft;
                slidedTrack.Position = new Position(curSpaceBetweenTrackAndIndicator, 0, 0);
            }
            else if (curDirection == DirectionType.Vertical)
            {
                // Vertical layout anchors at the bottom centre so that the track grows upwards
                // from the low indicator.
                trackRootView.PositionUsesPivotPoint = true;
                trackRootView.PivotPoint = PivotPoint.BottomCenter;
                trackRootView.ParentOrigin = ParentOrigin.BottomCenter;
                int trackHeight = Size2D.Height - curIndicatorSize.Height * 2;
                // Keeps the slider's full width, mirroring the full height of the horizontal case.
                trackRootView.Size2D = new Size2D(Size2D.Width, trackHeight);
                // Negative Y moves up in this coordinate system, so the track root sits directly
                // above the low indicator, which occupies the bottom. Example: an indicator height
                // of 50 gives Y = -50.
                trackRootView.Position = new Position(0, (float)(-curIndicatorSize.Height), 0);

                // The same reduction as the horizontal case, applied along the height.
                int trackLoadingHeight = trackHeight - (int)(curSpaceBetweenTrackAndIndicator * 2);
                bgTrack.PositionUsesPivotPoint = true;
                bgTrack.PivotPoint = PivotPoint.BottomCenter;
                bgTrack.ParentOrigin = ParentOrigin.BottomCenter;
                bgTrack.Size2D = new Size2D((int)curTrackThick, trackLoadingHeight);
                // The tracks are lifted by the spacing, using negative Y, so they start that far
                // above the bottom of trackRootView.
                bgTrack.Position = new Position(0, -curSpaceBetweenTrackAndIndicator, 0);

                loadingTrack.PositionUsesPivotPoint = true;
                loadingTrack.PivotPoint = PivotPoint.BottomCenter;
                loadingTrack.ParentOrigin = ParentOrigin.BottomCenter;
                loadingTrack.Position = new Position(0, -curSpaceBetweenTrackAndIndicator, 0);

                slidedTrack.PositionUsesPivotPoint = true;
                slidedTrack.PivotPoint = PivotPoint.BottomCenter;
                slidedTrack.ParentOrigin = ParentOrigin.BottomCenter;
                slidedTrack.Position = new Position(0, -curSpaceBetweenTrackAndIndicator, 0);
            }
        }

        /// <summary>
        /// Colour precedence is the BackgroundTrackColor property override first, then the merged
        /// attribute. With neither set, the track keeps whatever colour it already has. Returns
        /// quietly before Initialize has created the track.
        /// </summary>
        private void UpdateBgTrackColor()
        {
            if (bgTrack == null)
            {
                return;
            }
            if (bgTrackColor != null)
            {
                float r = bgTrackColor.R;
                float g = bgTrackColor.G;
                float b = bgTrackColor.B;
                float a = bgTrackColor.A;
                bgTrack.BackgroundColor = new Color(r, g, b, a);
            }
            else
            {
                if (sliderAttrs != null)
                {
                    if (sliderAttrs.BgTrackColor != null)
                    {
                        float r = sliderAttrs.BgTrackColor.R;
                        float g = sliderAttrs.BgTrackColor.G;
                        float b = sliderAttrs.BgTrackColor.B;
                        float a = sliderAttrs.BgTrackColor.A;
                        bgTrack.BackgroundColor = new Color(r, g, b, a);
                    }
                }
            }
        }

        /// <summary>
        /// Same precedence as the background colour, applied to the loading track.
        /// </summary>
        private void UpdateLoadingTrackColor()
        {
            if (loadingTrack == null)
            {
                return;
            }
            if (loadingTrackColor != null)
            {
                float r = loadingTrackColor.R;
                float g = loadingTrackColor.G;
                float b = loadingTrackColor.B;
                float a = loadingTrackColor.A;
                loadingTrack.BackgroundColor = new Color(r, g, b, a);
            }
            else
            {
                if (sliderAttrs != null)
                {
                    if (sliderAttrs.LoadingTrackColor != null)
                    {
                        float r = sliderAttrs.LoadingTrackColor.R;
                        float g = sliderAttrs.LoadingTrackColor.G;
                        float b = sliderAttrs.LoadingTrackColor.B;
                        float a = sliderAttrs.LoadingTrackColor.A;
                        loadingTrack.BackgroundColor = new Color(r, g, b, a);
                    }
                }
            }
        }

        /// <summary>
        /// Same precedence as the background colour, applied to the slided track.
        /// </summary>
        private void UpdateSlidedTrackColor()
        {
            if (slidedTrack == null)
            {
                return;
            }
            if (slidedTrackColor != null)
            {
                float r = slidedTrackColor.R;
                float g = slidedTrackColor.G;
                float b = slidedTrackColor.B;
                float a = slidedTrackColor.A;
                slidedTrack.BackgroundColor = new Color(r, g, b, a);
            }
            else
            {
                if (sliderAttrs != null)
                {
                    if (sliderAttrs.SlidedTrackColor != null)
                    {
                        float r = sliderAttrs.SlidedTrackColor.R;
                        float g = sliderAttrs.SlidedTrackColor.G;
                        float b = sliderAttrs.SlidedTrackColor.B;
                        float a = sliderAttrs.SlidedTrackColor.A;
                        slidedTrack.BackgroundColor = new Color(r, g, b, a);
                    }
                }
            }
        }

        /// <summary>
        /// Track images are applied only under the Slider_WhiteH_Expand style. Under any other
        /// style a URL set through BackgroundTrackImageURL is stored but not shown. A null URL
        /// leaves the current image in place.
        /// </summary>
        private void UpdateBgTrackImageURL()
        {
            if (bgTrack == null || sliderAttrs == null)
            {
                return;
            }
            if (sliderAttrs.style != null && sliderAttrs.style == StyleType.Slider_WhiteH_Expand)
            {
                if (backgroundTrackImageURL != null)
                {
                    bgTrack.ResourceUrl = backgroundTrackImageURL;
                }
            }
        }

        /// <summary>
        /// Same rule as the background track image, applied to the slided track and its
        /// SlidedTrackImageURL value.
        /// </summary>
        private void UpdateSlidedTrackImageURL()
        {
            if (slidedTrack == null || sliderAttrs == null)
            {
                return;
            }
            if (sliderAttrs.style != null && sliderAttrs.style == StyleType.Slider_WhiteH_Expand)
            {
                if (slidedTrackImageURL != null)
                {
                    slidedTrack.ResourceUrl = slidedTrackImageURL;
                }
            }
        }

        /// <summary>
        /// Same rule as the background track image, applied to the loading track and its
        /// LoadingTrackImageURL value.
        /// </summary>
        private void UpdateLoadingTrackImageURL()
        {
            if (loadingTrack == null || sliderAttrs == null)
            {
                return;
            }
            if (sliderAttrs.style != null && sliderAttrs.style == StyleType.Slider_WhiteH_Expand)
            {
                if (loadingTrackImageURL != null)
                {
                    loadingTrack.ResourceUrl = loadingTrackImageURL;
                }
            }
        }

        /// <summary>
        /// Places the two indicator roots at the slider's ends. Horizontal: width 1000 and a 50 by
        /// 50 indicator put the low root at x = 0 and the high root at x = 950. Vertical: height
        /// 600 and indicator height 50 put the low root at the bottom and the high root 550 above
        /// it, at Y = -550.
        /// </summary>
        private void UpdateIndicatorRootViewSize()
        {
            Size2D curIndicatorSize = CurrentIndicatorSize();
            DirectionType curDirection = CurrentDirection();
            TNLog.D("direction = " + curDirection.ToString() + ", indicatorWidth = " + curIndicatorSize.Width + ", indicatorHeight = " + curIndicatorSize.Height);
            if (curDirection == DirectionType.Horizontal)
            {
                lowIndicatorRootView.PositionUsesPivotPoint = true;
                lowIndicatorRootView.PivotPoint = PivotPoint.CenterLeft;
                lowIndicatorRootView.ParentOrigin = ParentOrigin.CenterLeft;
                lowIndicatorRootView.Size2D = new Size2D(curIndicatorSize.Width, curIndicatorSize.Height);
                lowIndicatorRootView.Position = new Position(0, 0, 0);
                highIndicatorRootView.PositionUsesPivotPoint = true;
                highIndicatorRootView.PivotPoint = PivotPoint.CenterLeft;
                highIndicatorRootView.ParentOrigin = ParentOrigin.CenterLeft;
                highIndicatorRootView.Size2D = new Size2D(curIndicatorSize.Width, curIndicatorSize.Height);
                // The high root starts one indicator width before the right edge, so its right
                // edge meets the slider's right edge.
                highIndicatorRootView.Position = new Position(Size2D.Width - curIndicatorSize.Width, 0, 0);
            }
            else
            {
                lowIndicatorRootView.PositionUsesPivotPoint = true;
                lowIndicatorRootView.PivotPoint = PivotPoint.BottomCenter;
                lowIndicatorRootView.ParentOrigin = ParentOrigin.BottomCenter;
                lowIndicatorRootView.Size2D = new Size2D(curIndicatorSize.Width, curIndicatorSize.Height);
                lowIndicatorRootView.Position = new Position(0, 0, 0);
                highIndicatorRootView.PositionUsesPivotPoint = true;
                highIndicatorRootView.PivotPoint = PivotPoint.BottomCenter;
                highIndicatorRootView.ParentOrigin = ParentOrigin.BottomCenter;
                highIndicatorRootView.Size2D = new Size2D(curIndicatorSize.Width, curIndicatorSize.Height);
                // Negative Y lifts the high root until its top edge meets the slider's top edge.
                highIndicatorRootView.Position = new Position(0, -(Size2D.Height - curIndicatorSize.Height), 0);
            }
        }

        /// <summary>
        /// Stops the frame animation with Cancel before FPS and looping are changed, so they are
        /// not changed while frames are playing. The next focus change restarts it.
        /// </summary>
        private void ApplyAnimation()
        {
            TNLog.D("apply animation");

            // stop animation
            thumbAni.Stop(Animation.EndActions.Cancel);

            UpdateAnimationAttrs();
        }

        /// <summary>
        /// Copies FPS and looping from the merged attributes when present. Otherwise the animation
        /// keeps its current values.
        /// </summary>
        private void UpdateAnimationAttrs()
        {
            if (sliderAttrs == null)
            {
                return;
            }

            if (sliderAttrs.animationFPS != null)
            {
                thumbAni.FPS = sliderAttrs.animationFPS.Value;
            }
            if (sliderAttrs.animationLooping != null)
            {
                thumbAni.Looping = sliderAttrs.animationLooping.Value;
            }
        }

        /// <summary>
        /// Runs anchors, then size, then image. The anchors must match the direction UpdateValue
        /// assumes when it positions the thumb.
        /// </summary>
        private void ApplyThumbImage()
        {
            TNLog.D("apply thumb");

            UpdateThumbAnchorAttrs();
            UpdateThumbSize();
            UpdateThumbImage();
        }

        /// <summary>
        /// A horizontal thumb is anchored at its left centre, which is why UpdateValue subtracts
        /// half the thumb width to centre it on the value point. A vertical thumb is anchored at
        /// its bottom centre, and half its height is used instead.
        /// </summary>
        private void UpdateThumbAnchorAttrs()
        {
            DirectionType curDirection = CurrentDirection();
            if (curDirection == DirectionType.Horizontal)
            {
                thumbImage.PositionUsesPivotPoint = true;
                thumbImage.PivotPoint = PivotPoint.CenterLeft;
                thumbImage.ParentOrigin = ParentOrigin.CenterLeft;
            }
            else
            {
                thumbImage.PositionUsesPivotPoint = true;
                thumbImage.PivotPoint = PivotPoint.BottomCenter;
                thumbImage.ParentOrigin = ParentOrigin.BottomCenter;
            }
        }

        /// <summary>
        /// Returns quietly if the thumb view does not exist.
        /// </summary>
        private void UpdateThumbSize()
        {
            if (thumbImage == null)
            {
                return;
            }
            Size2D curThumbSize = CurrentThumbSize();
            // A new Size2D is assigned, so the thumb does not share the override object returned
            // by CurrentThumbSize.
            thumbImage.Size2D = new Size2D(curThumbSize.Width, curThumbSize.Height);
        }

        /// <summary>
        /// Resolves the thumb size: the ThumbSize property override first, then the merged
        /// attribute truncated to whole pixels (40.9 becomes 40), otherwise 0 by 0. When the
        /// override is used, that stored object itself is returned, so callers only read from the
        /// result.
        /// </summary>
        private Size2D CurrentThumbSize()
        {
            Size2D curThumbSize = new Size2D(0, 0);
            if (thumbSize != null)
            {
                curThumbSize = thumbSize;
            }
            else
            {
                if (sliderAttrs != null)
                {
                    if (sliderAttrs.ThumbSize != null)
                    {
                        curThumbSize.Width = (int)sliderAttrs.ThumbSize.Width;
                        curThumbSize.Height = (int)sliderAttrs.ThumbSize.Height;
                    }
                }
            }
            return curThumbSize;
        }

        /// <summary>
        /// Shows the static thumb image for the current focus state, without playing any animation.
        /// </summary>
        private void UpdateThumbImage()
        {
            if (IsFocused)
            {
                UpdateFocusGainedImage();
            }
            else
            {
                UpdateFocusLostImage();
            }
        }

        /// <summary>
        /// Restyles the tooltip from its style name and the enlarge and high-contrast flags, then
        /// anchors it, sets its visibility and finally picks its arrow. Returns before any change
        /// when either the tooltip or sliderAttrs is missing.
        /// </summary>
        private void ApplyTooltip()
        {
            TNLog.D("apply tooltip");

            if (tooltip == null || sliderAttrs == null)
            {
                return;
            }

            // An absent tooltip style name is looked up as the empty string.
            string style = string.Empty;
            if (sliderAttrs.tooltipStyle != null)
            {
                style = sliderAttrs.tooltipStyle;
            }

            // Absent enlarge and high-contrast flags count as false.
            bool enlargeState = false;
            if (sliderAttrs.enlargeState != null)
            {
                enlargeState = sliderAttrs.enlargeState.Value;
            }

            bool highContrastState = false;
            if (sliderAttrs.highContrastState != null)
            {
                highContrastState = sliderAttrs.highContrastState.Value;
            }

            // The lookup result is cast with as, so a result that is not tooltip attributes
            // reaches tooltip.Update as null.
            var attriButes = StyleSet.GetAttribute(style, null, enlargeState, EnlargeType.All, highContrastState) as Tooltip.Attributes;
            tooltip.Update(attriButes);
            DirectionType curDirection = CurrentDirection();
            // The tooltip pivots on its centre. UpdateValue therefore offsets it by half its own
            // height or width to clear the thumb. The parent origin matches the track's anchor for
            // each direction.
            if (curDirection == DirectionType.Horizontal)
            {
                tooltip.PositionUsesPivotPoint = true;
                tooltip.PivotPoint = PivotPoint.Center;
                tooltip.ParentOrigin = ParentOrigin.CenterLeft;
            }
            else
            {
                tooltip.PositionUsesPivotPoint = true;
                tooltip.PivotPoint = PivotPoint.Center;
                tooltip.ParentOrigin = ParentOrigin.BottomCenter;
            }

            // The tooltip stays visible only when the feature is on and the slider currently has
            // focus; every other case hides it.
            if (stateTooltipEnabled)
            {
                if (IsFocused)
                {
                    tooltip.RaiseToTop();
                    tooltip.Show();
                }
                else
                {
                    tooltip.Hide(false, false);
                }
            }
            else
            {
                tooltip.Hide(false, false);
            }

            UpdateTooltipPosition();
        }

        /// <summary>
        /// Chooses the arrow so that it points back at the thumb: a tooltip above gets a bottom
        /// arrow, one below a top arrow, one on the left a right arrow, and one on the right a left
        /// arrow. Positions that do not fit the direction fall back: Left or Right on a horizontal
        /// slider behaves like Top, and Top or Bottom on a vertical one behaves like Right.
        /// </summary>
        private void UpdateTooltipPosition()
        {
            DirectionType curDirection = CurrentDirection();
            TooltipPosition curTooltipPos = CurrentTooltipPosition();
            if (curDirection == DirectionType.Horizontal)
            {
                if (curTooltipPos == TooltipPosition.Top)
                {
                    tooltip.ArrowPosition = Tooltip.ArrowImagePosition.BottomCenter;
                }
                else if (curTooltipPos == TooltipPosition.Bottom)
                {
                    tooltip.ArrowPosition = Tooltip.ArrowImagePosition.TopCenter;
                }
                else
                {
                    tooltip.ArrowPosition = Tooltip.ArrowImagePosition.BottomCenter;
                }
            }
            else
            {
                if (curTooltipPos == TooltipPosition.Left)
                {
                    tooltip.ArrowPosition = Tooltip.ArrowImagePosition.RightCenter;
                }
                else if (curTooltipPos == TooltipPosition.Right)
                {
                    tooltip.ArrowPosition = Tooltip.ArrowImagePosition.LeftCenter;
                }
                else
                {
                    tooltip.ArrowPosition = Tooltip.ArrowImagePosition.LeftCenter;
                }
            }
        }

        /// <summary>
        /// Uses the TooltipPos property override first, then the merged attribute, defaulting to
        /// Top. sliderAttrs is read without a null check here; both constructors assign it before
        /// Initialize.
        /// </summary>
        private TooltipPosition CurrentTooltipPosition()
        {
            TooltipPosition curTooltipPos = TooltipPosition.Top;
            if (tooltipPos != null)
            {
                curTooltipPos = tooltipPos.Value;
            }
            else
            {
                if (sliderAttrs.TooltipPos != null)
                {
                    curTooltipPos = sliderAttrs.TooltipPos.Value;
                }
            }
            return curTooltipPos;
        }

        /// <summary>
        /// Returns a fresh Size2D on every call, so callers may modify it. The override wins over
        /// the merged attribute, whose float size is truncated (50.6 becomes 50). With neither set
        /// the result is 0 by 0, and the track then spans the whole slider.
        /// </summary>
        private Size2D CurrentIndicatorSize()
        {
            Size2D curIndicatorSize = new Size2D(0, 0);
            if (indicatorSize != null)
            {
                curIndicatorSize.Width = indicatorSize.Width;
                curIndicatorSize.Height = indicatorSize.Height;
            }
            else
            {
                if (sliderAttrs != null)
                {
                    if (sliderAttrs.IndicatorSize != null)
                    {
                        curIndicatorSize.Width = (int)sliderAttrs.IndicatorSize.Width;
                        curIndicatorSize.Height = (int)sliderAttrs.IndicatorSize.Height;
                    }
                }
            }
            return curIndicatorSize;
        }

        /// <summary>
        /// Uses the override set through Space or Spacing first, then the merged attribute,
        /// otherwise 0.
        /// </summary>
        private float CurrentSpaceBetweenTrackAndIndicator()
        {
            float curSpaceBetweenTrackAndIndicator = 0;
            if (spaceBetweenTrackAndIndicator != null)
            {
                curSpaceBetweenTrackAndIndicator = spaceBetweenTrackAndIndicator.Value;
            }
            else
            {
                if (sliderAttrs != null)
                {
                    if (sliderAttrs.SpaceBetweenTrackAndIndicator != null)
                    {
                        curSpaceBetweenTrackAndIndicator = sliderAttrs.SpaceBetweenTrackAndIndicator.Value;
                    }
                }
            }
            return curSpaceBetweenTrackAndIndicator;
        }

        /// <summary>
        /// Only the merged attribute is consulted; this spacing has no per-instance override. The
        /// default 0 puts the tooltip's edge directly against the thumb's edge.
        /// </summary>
        private float CurrentSpaceBetweenThumbAndTooltip()
        {
            float curSpaceBetweenThumbAndTooltip = 0;
            if (sliderAttrs != null)
            {
                if (sliderAttrs.spaceBetweenThumbAndTooltip != null)
                {
                    curSpaceBetweenThumbAndTooltip = sliderAttrs.spaceBetweenThumbAndTooltip.Value;
                }
            }
            return curSpaceBetweenThumbAndTooltip;
        }

        /// <summary>
        /// Only the merged attribute is consulted. The default 0 makes the tracks zero pixels
        /// thick.
        /// </summary>
        private float CurrentTrackThick()
        {
            float curTrackThick = 0;
            if (sliderAttrs != null)
            {
                if (sliderAttrs.TrackThick != null)
                {
                    curTrackThick = sliderAttrs.TrackThick.Value;
                }
            }
            return curTrackThick;
        }

        /// <summary>
        /// Direction comes only from the merged attributes and defaults to Horizontal. No property
        /// sets it, so it changes only through an attribute update.
        /// </summary>
        private DirectionType CurrentDirection()
        {
            DirectionType curDirection = DirectionType.Horizontal;
            if (sliderAttrs != null)
            {
                if (sliderAttrs.Direction != null)
                {
                    curDirection = sliderAttrs.Direction.Value;
                }
            }
            return curDirection;
        }

        /// <summary>
        /// Sizes the indicator roots before filling them, because their content views take the
        /// parent's size.
        /// </summary>
        private void ApplyIndicatorComponents()
        {
            TNLog.D("apply indicator components");

            UpdateIndicatorRootViewSize();
            UpdateIndicatorComponents();
        }

        /// <summary>
        /// Uses the IndicatorType property override first, then the merged attribute, defaulting to
        /// Arrow.
        /// </summary>
        private IndicatorTypes CurrentIndicatorType()
        {
            IndicatorTypes curIndicatorType = IndicatorTypes.Arrow;
            if (indicatorType != null)
            {
                curIndicatorType = indicatorType.Value;
            }
            else
            {
                if (sliderAttrs != null)
                {
                    if (sliderAttrs.IndicatorType != null)
                    {
                        curIndicatorType = sliderAttrs.IndicatorType.Value;
                    }
                }
            }
            return curIndicatorType;
        }

        /// <summary>
        /// Null means no indicator style was given. UpdateIndicatorComponents then creates image
        /// views as it does for Image.
        /// </summary>
        private IndicatorStyle CurrentIndicatorStyle()
        {
            IndicatorStyle curIndicatorStyle = IndicatorStyle.Null;
            if (sliderAttrs != null)
            {
                if (sliderAttrs.indicatorStyle != null)
                {
                    curIndicatorStyle = sliderAttrs.indicatorStyle.Value;
                }
            }
            return curIndicatorStyle;
        }

        /// <summary>
        /// The Text style creates label views and fills them; any other style creates image views.
        /// Views of the other kind that already exist are kept, not removed.
        /// </summary>
        private void UpdateIndicatorComponents()
        {
            IndicatorStyle curIndicatorStyle = CurrentIndicatorStyle();
            if (curIndicatorStyle == IndicatorStyle.Text)
            {
                CreateIndicatorTextView();
                UpdateIndicatorTextAttrs();
                UpdateIndicatorTextContent();
            }
            else
            {
                CreateIndicatorImageView();
                // Both sides are refreshed here; the single-side property setters pass false for
                // the side they do not change.
                UpdateIndicatorImageURL(true, true);
            }
        }

        /// <summary>
        /// Resolves each indicator image in this order: the LowIndicatorImageURL or
        /// HighIndicatorImageURL property, then the attribute URL for the current indicator type.
        /// Example: type Sign with only HighIndicatorImageURL set gives the low side
        /// IndicatorLowSignImageURL and the high side the property URL. Nothing is assigned unless
        /// the indicator style is Image.
        /// </summary>
        private void UpdateIndicatorImageURL(bool needUpdateLowIndicatorImageURL = true, bool needUpdateHighIndicatorImageURL = true)
        {
            // Returns until the image views exist, which happens the first time
            // ApplyIndicatorComponents runs with a non-Text style.
            if (lowIndicatorImageView == null || highIndicatorImageView == null || sliderAttrs == null)
            {
                return;
            }
            IndicatorStyle curIndicatorStyle = CurrentIndicatorStyle();
            // Even when the image views exist, images are set only for the Image style. With style
            // Null the views stay empty.
            if (curIndicatorStyle == IndicatorStyle.Image)
            {
                // The flags stop the type-based fallback below from overwriting a URL just taken
                // from the property.
                bool isSetLowIndicatorImageURL = false;
                if (lowIndicatorImageURL != null && needUpdateLowIndicatorImageURL == true)
                {
                    TNLog.I("lowIndicatorImageURL = " + lowIndicatorImageURL);
                    lowIndicatorImageView.ResourceUrl = lowIndicatorImageURL;
                    isSetLowIndicatorImageURL = true;
                }
                bool isSetHighIndicatorImageURL = false;
                if (highIndicatorImageURL != null && needUpdateHighIndicatorImageURL == true)
                {
                    TNLog.I("highIndicatorImageURL = " + highIndicatorImageURL);
                    highIndicatorImageView.ResourceUrl = highIndicatorImageURL;
                    isSetHighIndicatorImageURL = true;
                }
                // Only Arrow and Sign have attribute URLs; the type decides which pair is used as
                // fallback.
                IndicatorTypes curIndicatorType = CurrentIndicatorType();
                if (curIndicatorType == IndicatorTypes.Arrow)
                {
                    if (sliderAttrs.IndicatorLowArrowImageURL != null && isSetLowIndicatorImageURL == false && needUpdateLowIndicatorImageURL == true)
                    {
                        lowIndicatorImageView.ResourceUrl = sliderAttrs.IndicatorLowArrowImageURL;
                    }
                    if (sliderAttrs.IndicatorHighArrowImageURL != null && isSetHighIndicatorImageURL == false && needUpdateHighIndicatorImageURL == true)
                    {
                        highIndicatorImageView.ResourceUrl = sliderAttrs.IndicatorHighArrowImageURL;
                    }
                }
                else if (curIndicatorType == IndicatorTypes.Sign)
                {
                    if (sliderAttrs.IndicatorLowSignImageURL != null && isSetLowIndicatorImageURL == false && needUpdateLowIndicatorImageURL == true)
                    {
                        lowIndicatorImageView.ResourceUrl = sliderAttrs.IndicatorLowSignImageURL;
                    }
                    if (sliderAttrs.IndicatorHighSignImageURL != null && isSetHighIndicatorImageURL == false && needUpdateHighIndicatorImageURL == true)
                    {
                        highIndicatorImageView.ResourceUrl = sliderAttrs.IndicatorHighSignImageURL;
                    }
                }
            }
        }

        /// <summary>
        /// A null text leaves the label's current text. The labels exist only after
        /// ApplyIndicatorComponents has run with the Text style; before that, setting the text has
        /// no visible effect.
        /// </summary>
        private void UpdateIndicatorTextContent()
        {
            IndicatorStyle curIndicatorStyle = CurrentIndicatorStyle();
            if (curIndicatorStyle == IndicatorStyle.Text)
            {
                if (lowIndicatorTextView != null && lowIndicatorText != null)
                {
                    lowIndicatorTextView.Text = lowIndicatorText;
                }
                if (highIndicatorTextView != null && highIndicatorText != null)
                {
                    highIndicatorTextView.Text = highIndicatorText;
                }
            }
        }

        /// <summary>
        /// Applies alignment from the merged text attributes, and fonts either from the named text
        /// style or from those attributes. If IndicatorTextAttrs is absent, the labels keep their
        /// defaults even when a text style name is set.
        /// </summary>
        private void UpdateIndicatorTextAttrs()
        {
            if (sliderAttrs == null || lowIndicatorTextView == null || highIndicatorTextView == null)
            {
                return;
            }
            TNLog.D("update indicator text attributes");

            if (sliderAttrs.IndicatorTextAttrs == null)
            {
                // use default value
                return;
            }

            // Without a given alignment, the low label aligns to its end and the high label to its
            // start. In a left-to-right horizontal layout, both texts therefore sit next to the
            // track between them.
            if (sliderAttrs.IndicatorTextAttrs.HorizontalAlignment != null)
            {
                lowIndicatorTextView.HorizontalAlignment = sliderAttrs.IndicatorTextAttrs.HorizontalAlignment.Value;
                highIndicatorTextView.HorizontalAlignment = sliderAttrs.IndicatorTextAttrs.HorizontalAlignment.Value;
            }
            else
            {
                lowIndicatorTextView.HorizontalAlignment = HorizontalAlignment.End;
                highIndicatorTextView.HorizontalAlignment = HorizontalAlignment.Begin;
            }
            if (sliderAttrs.IndicatorTextAttrs.VerticalAlignment != null)
            {
                lowIndicatorTextView.VerticalAlignment = sliderAttrs.IndicatorTextAttrs.VerticalAlignment.Value;
                highIndicatorTextView.VerticalAlignment = sliderAttrs.IndicatorTextAttrs.VerticalAlignment.Value;
            }

            // A named text style takes over font family, size and colour. The alignment above
            // still comes from IndicatorTextAttrs.
            if (sliderAttrs.textStyle != null)
            {
                UpdateIndicatorTextAttrsWithStyle();
            }
            else
            {
                // Without a text style, each font property comes straight from IndicatorTextAttrs
                // when given; absent ones leave the label unchanged.
                if (sliderAttrs.IndicatorTextAttrs.FontFamily != null)
                {
                    lowIndicatorTextView.FontFamily = sliderAttrs.IndicatorTextAttrs.FontFamily;
                    highIndicatorTextView.FontFamily = sliderAttrs.IndicatorTextAttrs.FontFamily;
                }
                if (sliderAttrs.IndicatorTextAttrs.PointSize != null)
                {
                    lowIndicatorTextView.PointSize = sliderAttrs.IndicatorTextAttrs.PointSize.Value;
                    highIndicatorTextView.PointSize = sliderAttrs.IndicatorTextAttrs.PointSize.Value;
                }
                if (sliderAttrs.IndicatorTextAttrs.TextColor != null)
                {
                    lowIndicatorTextView.TextColor = sliderAttrs.IndicatorTextAttrs.TextColor;
                    highIndicatorTextView.TextColor = sliderAttrs.IndicatorTextAttrs.TextColor;
                }
            }
        }

        /// <summary>
        /// Looks up font settings for the text style in its "Normal" variant, enlarged for text
        /// only when the enlarge flag is on and in the high-contrast variant when that flag is on.
        /// The guards repeat those of the caller, so it is also safe to call on its own.
        /// </summary>
        private void UpdateIndicatorTextAttrsWithStyle()
        {
            if (sliderAttrs == null || lowIndicatorTextView == null || highIndicatorTextView == null)
            {
                return;
            }
            if (sliderAttrs.textStyle == null)
            {
                // use default value
                return;
            }

            bool enlargeState = false;
            if (sliderAttrs.enlargeState != null)
            {
                enlargeState = sliderAttrs.enlargeState.Value;
            }
            bool highContrastState = false;
            if (sliderAttrs.highContrastState != null)
            {
                highContrastState = sliderAttrs.highContrastState.Value;
            }

            string curStyle = sliderAttrs.textStyle;
            TNLog.D("update indicator text attributes with style, style = " + curStyle + ", enlargeState = " + enlargeState + ", highContrastState = " + highContrastState);
            TextAttributes textAttrs = new TextAttributes();
            //Text reference setting of FontStyle
            textAttrs = FontStyle.GetAttribute(curStyle, "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);
            // Each property is applied only when the style defines it; properties the style does
            // not define keep the label's earlier value.
            if (textAttrs.FontFamily != null)
            {
                lowIndicatorTextView.FontFamily = textAttrs.FontFamily;
                highIndicatorTextView.FontFamily = textAttrs.FontFamily;
            }
            if (textAttrs.PointSize != null)
            {
                lowIndicatorTextView.PointSize = textAttrs.PointSize.Value;
                highIndicatorTextView.PointSize = textAttrs.PointSize.Value;
            }
            if (textAttrs.TextColor != null)
            {
                float r = textAttrs.TextColor.R;
                float g = textAttrs.TextColor.G;
                float b = textAttrs.TextColor.B;
                float a = textAttrs.TextColor.A;
                lowIndicatorTextView.TextColor = new Color(r, g, b, a);
                highIndicatorTextView.TextColor = textAttrs.TextColor;
            }
        }

        /// <summary>
        /// Creates each indicator image view once and reuses it afterwards. FillToParent makes it
        /// follow the root size set by UpdateIndicatorRootViewSize.
        /// </summary>
        private void CreateIndicatorImageView()
        {
            if (lowIndicatorImageView == null)
            {
                lowIndicatorImageView = new ImageView
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                };
                lowIndicatorRootView.Add(lowIndicatorImageView);
            }

            if (highIndicatorImageView == null)
            {
                highIndicatorImageView = new ImageView
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                };
                highIndicatorRootView.Add(highIndicatorImageView);
            }
        }

        /// <summary>
        /// Creates the indicator text labels lazily, in the same way as the image views, and they
        /// also fill their indicator root.
        /// </summary>
        private void CreateIndicatorTextView()
        {
            if (lowIndicatorTextView == null)
            {
                lowIndicatorTextView = new TextLabel
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                };
                lowIndicatorRootView.Add(lowIndicatorTextView);
            }

            if (highIndicatorTextView == null)
            {
                highIndicatorTextView = new TextLabel
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                };
                highIndicatorRootView.Add(highIndicatorTextView);
            }
        }

        /// <summary>
        /// The four corner labels are independent. A corner whose text was never set gets no label.
        /// </summary>
        private void ApplySubText()
        {
            TNLog.D("apply subText");

            ApplyTopLeftSubText();
            ApplyTopRightSubText();
            ApplyBottomLeftSubText();
            ApplyBottomRightSubText();
        }

        /// <summary>
        /// Creates the top-left label on first use, then refreshes its text, font and placement. A
        /// null string returns before the label is touched, so an existing label keeps its previous
        /// text.
        /// </summary>
        private void ApplyTopLeftSubText()
        {
            TNLog.D("apply subText in TopLeft");
            if (strTopLeft == null)
            {
                return;
            }

            // Created lazily and parented to the track root, so its placement is measured from the
            // track area.
            if (textTopLeft == null)
            {
                textTopLeft = new TextLabel();
                trackRootView.Add(textTopLeft);
                textTopLeft.PositionUsesPivotPoint = true;
                // A bottom-left pivot at the track root's left centre puts the label's bottom edge
                // on the track's centre line, just above the track. These anchors are the same for
                // both directions.
                textTopLeft.PivotPoint = PivotPoint.BottomLeft;
                textTopLeft.ParentOrigin = ParentOrigin.CenterLeft;
            }

            // The text is set first; the calls after it only change font, alignment, size and
            // position.
            textTopLeft.Text = strTopLeft;
            UpdateTopLeftTextAttrs();
            UpdateTopLeftTextSizePosition();
        }

        /// <summary>
        /// Follows the same attribute rules as the indicator labels: nothing changes without
        /// IndicatorTextAttrs, and a text style name overrides the font properties.
        /// </summary>
        private void UpdateTopLeftTextAttrs()
        {
            if (sliderAttrs == null || textTopLeft == null)
            {
                return;
            }
            if (sliderAttrs.IndicatorTextAttrs == null)
            {
                // use default value
                return;
            }

            if (sliderAttrs.IndicatorTextAttrs.HorizontalAlignment != null)
            {
                textTopLeft.HorizontalAlignment = sliderAttrs.IndicatorTextAttrs.HorizontalAlignment.Value;
            }
            else
            {
                // The default alignment Begin keeps the text against the label's start, at the
                // left end of the track.
                textTopLeft.HorizontalAlignment = HorizontalAlignment.Begin;
            }
            if (sliderAttrs.IndicatorTextAttrs.VerticalAlignment != null)
            {
                textTopLeft.VerticalAlignment = sliderAttrs.IndicatorTextAttrs.VerticalAlignment.Value;
            }

            if (sliderAttrs.textStyle != null)
            {
                UpdateTopLeftTextAttrsWithStyle();
            }
            else
            {
                if (sliderAttrs.IndicatorTextAttrs.FontFamily != null)
                {
                    textTopLeft.FontFamily = sliderAttrs.IndicatorTextAttrs.FontFamily;
                }
                if (sliderAttrs.IndicatorTextAttrs.PointSize != null)
                {
                    textTopLeft.PointSize = sliderAttrs.IndicatorTextAttrs.PointSize.Value;
                }
                if (sliderAttrs.IndicatorTextAttrs.TextColor != null)
                {
                    textTopLeft.TextColor = sliderAttrs.IndicatorTextAttrs.TextColor;
                }
            }
        }

        /// <summary>
        /// Applies the same style lookup as UpdateIndicatorTextAttrsWithStyle to the top-left
        /// label.
        /// </summary>
        private void UpdateTopLeftTextAttrsWithStyle()
        {
            if (sliderAttrs == null || textTopLeft == null)
            {
                return;
            }
            if (sliderAttrs.textStyle == null)
            {
                // use default value
                return;
            }

            bool enlargeState = false;
            if (sliderAttrs.enlargeState != null)
            {
                enlargeState = sliderAttrs.enlargeState.Value;
            }
            bool highContrastState = false;
            if (sliderAttrs.highContrastState != null)
            {
                highContrastState = sliderAttrs.highContrastState.Value;
            }

            string curStyle = sliderAttrs.textStyle;
            TextAttributes textAttrs = new TextAttributes();
            //Text reference setting of FontStyle
            textAttrs = FontStyle.GetAttribute(curStyle, "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);
            if (textAttrs.FontFamily != null)
            {
                textTopLeft.FontFamily = textAttrs.FontFamily;
            }
            if (textAttrs.PointSize != null)
            {
                textTopLeft.PointSize = textAttrs.PointSize.Value;
            }
            if (textAttrs.TextColor != null)
            {
                textTopLeft.TextColor = textAttrs.TextColor;
            }
        }

        /// <summary>
        /// Size comes from the SubTextSize property first, otherwise from the indicator size in the
        /// merged attributes truncated to pixels; with neither, the label keeps its size. Both
        /// spacings are read from the merged attributes only, not from the Space override. Example:
        /// track spacing 20 and sub-text spacing 8 give (20, -8), which aligns the label with the
        /// left end of the background track and lifts it 8 pixels.
        /// </summary>
        private void UpdateTopLeftTextSizePosition()
        {
            if (textTopLeft == null || sliderAttrs == null)
            {
                return;
            }
            if (subTextSize != null)
            {
                float width = subTextSize.Width;
                float height = subTextSize.Height;
                textTopLeft.Size2D = new Size2D((int)width, (int)height);
            }
            else
            {
                if (sliderAttrs.IndicatorSize != null)
                {
                    float width = sliderAttrs.IndicatorSize.Width;
                    float height = sliderAttrs.IndicatorSize.Height;
                    textTopLeft.Size2D = new Size2D((int)width, (int)height);
                }
            }

            // Unset spacings count as 0, which puts the label directly on the track's centre line
            // at the track root's edge.
            float curSpaceBetweenTrackAndSubText = 0;
            if (sliderAttrs.spaceBetweenTrackAndSubText != null)
            {
                curSpaceBetweenTrackAndSubText = sliderAttrs.spaceBetweenTrackAndSubText.Value;
            }
            float curSpaceBetweenTrackAndIndicator = 0;
            if (sliderAttrs.SpaceBetweenTrackAndIndicator != null)
            {
                curSpaceBetweenTrackAndIndicator = sliderAttrs.SpaceBetweenTrackAndIndicator.Value;
            }

            textTopLeft.Position = new Position(curSpaceBetweenTrackAndIndicator, -curSpaceBetweenTrackAndSubText, 0);
        }

        /// <summary>
        /// Top-right counterpart of ApplyTopLeftSubText, with the label's bottom-right corner
        /// pinned at the track root's right centre.
        /// </summary>
        private void ApplyTopRightSubText()
        {
            TNLog.D("apply subText in TopRight");
            if (strTopRight == null)
            {
                return;
            }

            if (textTopRight == null)
            {
                textTopRight = new TextLabel();
                trackRootView.Add(textTopRight);
                textTopRight.PositionUsesPivotPoint = true;
                textTopRight.PivotPoint = PivotPoint.BottomRight;
                textTopRight.ParentOrigin = ParentOrigin.CenterRight;
            }

            textTopRight.Text = strTopRight;
            UpdateTopRightTextAttrs();
            UpdateTopRightTextSizePos();
        }

        /// <summary>
        /// Follows the same rules as the top-left label, but the default alignment is End, so the
        /// text hugs the right end of the track.
        /// </summary>
        private void UpdateTopRightTextAttrs()
        {
            if (sliderAttrs == null || textTopRight == null)
            {
                return;
            }
            if (sliderAttrs.IndicatorTextAttrs == null)
            {
                // use default value
                return;
            }

            if (sliderAttrs.IndicatorTextAttrs.HorizontalAlignment != null)
            {
                textTopRight.HorizontalAlignment = sliderAttrs.IndicatorTextAttrs.HorizontalAlignment.Value;
            }
            else
            {
                // End is the mirror of the top-left label's Begin default.
                textTopRight.HorizontalAlignment = HorizontalAlignment.End;
            }
            if (sliderAttrs.IndicatorTextAttrs.VerticalAlignment != null)
            {
                textTopRight.VerticalAlignment = sliderAttrs.IndicatorTextAttrs.VerticalAlignment.Value;
            }

            if (sliderAttrs.textStyle != null)
            {
                UpdateTopRightTextAttrsWithStyle();
            }
            else
            {
                if (sliderAttrs.IndicatorTextAttrs.FontFamily != null)
                {
                    textTopRight.FontFamily = sliderAttrs.IndicatorTextAttrs.FontFamily;
                }
                if (sliderAttrs.IndicatorTextAttrs.PointSize != null)
                {
                    textTopRight.PointSize = sliderAttrs.IndicatorTextAttrs.PointSize.Value;
                }
                if (sliderAttrs.IndicatorTextAttrs.TextColor != null)
                {
                    textTopRight.TextColor = sliderAttrs.IndicatorTextAttrs.TextColor;
                }
            }
        }

        /// <summary>
        /// Applies the same style lookup as UpdateIndicatorTextAttrsWithStyle to the top-right
        /// label.
        /// </summary>
        private void UpdateTopRightTextAttrsWithStyle()
        {
            if (sliderAttrs == null || textTopRight == null)
            {
                return;
            }
            if (sliderAttrs.textStyle == null)
            {
                // use default value
                return;
            }

            bool enlargeState = false;
            if (sliderAttrs.enlargeState != null)
            {
                enlargeState = sliderAttrs.enlargeState.Value;
            }
            bool highContrastState = false;
            if (sliderAttrs.highContrastState != null)
            {
                highContrastState = sliderAttrs.highContrastState.Value;
            }

            string curStyle = sliderAttrs.textStyle;
            TextAttributes textAttrs = new TextAttributes();
            //Text reference setting of FontStyle
            textAttrs = FontStyle.GetAttribute(curStyle, "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);
            if (textAttrs.FontFamily != null)
            {
                textTopRight.FontFamily = textAttrs.FontFamily;
            }
            if (textAttrs.PointSize != null)
            {
                textTopRight.PointSize = textAttrs.PointSize.Value;
            }
            if (textAttrs.TextColor != null)
            {
                textTopRight.TextColor = textAttrs.TextColor;
            }
        }

        /// <summary>
        /// Mirror of the top-left placement. X is negated, so the label ends at the right end of
        /// the background track. Example: spacings 20 and 8 give (-20, -8).
        /// </summary>
        private void UpdateTopRightTextSizePos()
        {
            if (textTopRight == null || sliderAttrs == null)
            {
                return;
            }
            if (subTextSize != null)
            {
                float width = subTextSize.Width;
                float height = subTextSize.Height;
                textTopRight.Size2D = new Size2D((int)width, (int)height);
            }
            else
            {
                if (sliderAttrs.IndicatorSize != null)
                {
                    float width = sliderAttrs.IndicatorSize.Width;
                    float height = sliderAttrs.IndicatorSize.Height;
                    textTopRight.Size2D = new Size2D((int)width, (int)height);
                }
            }
            float curSpaceBetweenTrackAndSubText = 0;
            if (sliderAttrs.spaceBetweenTrackAndSubText != null)
            {
                curSpaceBetweenTrackAndSubText = sliderAttrs.spaceBetweenTrackAndSubText.Value;
            }
            float curSpaceBetweenTrackAndIndicator = 0;
            if (sliderAttrs.SpaceBetweenTrackAndIndicator != null)
            {
                curSpaceBetweenTrackAndIndicator = sliderAttrs.SpaceBetweenTrackAndIndicator.Value;
            }

            textTopRight.Position = new Position(-curSpaceBetweenTrackAndIndicator, -curSpaceBetweenTrackAndSubText, 0);
        }

        /// <summary>
        /// Bottom-left label: the top-left pivot puts its top edge on the track's centre line, so
        /// the label hangs below the track.
        /// </summary>
        private void ApplyBottomLeftSubText()
        {
            TNLog.D("apply subText in BottomLeft");
            if (strBottomLeft == null)
            {
                return;
            }

            if (textBottomLeft == null)
            {
                textBottomLeft = new TextLabel();
                trackRootView.Add(textBottomLeft);
                textBottomLeft.PositionUsesPivotPoint = true;
                textBottomLeft.PivotPoint = PivotPoint.TopLeft;
                textBottomLeft.ParentOrigin = ParentOrigin.CenterLeft;
            }

            textBottomLeft.Text = strBottomLeft;
            UpdateBottomLeftTextAttrs();
            UpdateBottomLeftTextSizePos();
        }

        /// <summary>
        /// Follows the same rules as the top-left label, with the default alignment Begin.
        /// </summary>
        private void UpdateBottomLeftTextAttrs()
        {
            if (sliderAttrs == null || textBottomLeft == null)
            {
                return;
            }
            if (sliderAttrs.IndicatorTextAttrs == null)
            {
                // use default value
                return;
            }

            if (sliderAttrs.IndicatorTextAttrs.HorizontalAlignment != null)
            {
                textBottomLeft.HorizontalAlignment = sliderAttrs.IndicatorTextAttrs.HorizontalAlignment.Value;
            }
            else
            {
                textBottomLeft.HorizontalAlignment = HorizontalAlignment.Begin;
            }
            if (sliderAttrs.IndicatorTextAttrs.VerticalAlignment != null)
            {
                textBottomLeft.VerticalAlignment = sliderAttrs.IndicatorTextAttrs.VerticalAlignment.Value;
            }

            if (sliderAttrs.textStyle != null)
            {
                UpdateBottomLeftTextAttrsWithStyle();
            }
            else
            {
                if (sliderAttrs.IndicatorTextAttrs.FontFamily != null)
                {
                    textBottomLeft.FontFamily = sliderAttrs.IndicatorTextAttrs.FontFamily;
                }
                if (sliderAttrs.IndicatorTextAttrs.PointSize != null)
                {
                    textBottomLeft.PointSize = sliderAttrs.IndicatorTextAttrs.PointSize.Value;
                }
                if (sliderAttrs.IndicatorTextAttrs.TextColor != null)
                {
                    textBottomLeft.TextColor = sliderAttrs.IndicatorTextAttrs.TextColor;
                }
            }
        }

        /// <summary>
        /// Applies the same style lookup as UpdateIndicatorTextAttrsWithStyle to the bottom-left
        /// label.
        /// </summary>
        private void UpdateBottomLeftTextAttrsWithStyle()
        {
            if (sliderAttrs == null || textBottomLeft == null)
            {
                return;
            }
            if (sliderAttrs.textStyle == null)
            {
                // use default value
                return;
            }

            bool enlargeState = false;
            if (sliderAttrs.enlargeState != null)
            {
                enlargeState = sliderAttrs.enlargeState.Value;
            }
            bool highContrastState = false;
            if (sliderAttrs.highContrastState != null)
            {
                highContrastState = sliderAttrs.highContrastState.Value;
            }

            string curStyle = sliderAttrs.textStyle;
            TextAttributes textAttrs = new TextAttributes();
            //Text reference setting of FontStyle
            textAttrs = FontStyle.GetAttribute(curStyle, "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);
            if (textAttrs.FontFamily != null)
            {
                textBottomLeft.FontFamily = textAttrs.FontFamily;
            }
            if (textAttrs.PointSize != null)
            {
                textBottomLeft.PointSize = textAttrs.PointSize.Value;
            }
            if (textAttrs.TextColor != null)
            {
                textBottomLeft.TextColor = textAttrs.TextColor;
            }
        }

        /// <summary>
        /// Y is positive here, moving the label down and away from the track. Example: spacings 20
        /// and 8 give (20, 8).
        /// </summary>
        private void UpdateBottomLeftTextSizePos()
        {
            if (textBottomLeft == null || sliderAttrs == null)
            {
                return;
            }
            if (subTextSize != null)
            {
                float width = subTextSize.Width;
                float height = subTextSize.Height;
                textBottomLeft.Size2D = new Size2D((int)width, (int)height);
            }
            else
            {
                if (sliderAttrs.IndicatorSize != null)
                {
                    float width = sliderAttrs.IndicatorSize.Width;
                    float height = sliderAttrs.IndicatorSize.Height;
                    textBottomLeft.Size2D = new Size2D((int)width, (int)height);
                }
            }
            float curSpaceBetweenTrackAndSubText = 0;
            if (sliderAttrs.spaceBetweenTrackAndSubText != null)
            {
                curSpaceBetweenTrackAndSubText = sliderAttrs.spaceBetweenTrackAndSubText.Value;
            }
            float curSpaceBetweenTrackAndIndicator = 0;
            if (sliderAttrs.SpaceBetweenTrackAndIndicator != null)
            {
                curSpaceBetweenTrackAndIndicator = sliderAttrs.SpaceBetweenTrackAndIndicator.Value;
            }

            textBottomLeft.Position = new Position(curSpaceBetweenTrackAndIndicator, curSpaceBetweenTrackAndSubText, 0);
        }

        /// <summary>
        /// Bottom-right label: the top-right pivot at the right centre puts it below the track's
        /// right end.
        /// </summary>
        private void ApplyBottomRightSubText()
        {
            TNLog.D("apply subText in BottomRight");
            if (strBottomRight == null)
            {
                return;
            }

            if (textBottomRight == null)
            {
                textBottomRight = new TextLabel();
                trackRootView.Add(textBottomRight);
                textBottomRight.PositionUsesPivotPoint = true;
                textBottomRight.PivotPoint = PivotPoint.TopRight;
                textBottomRight.ParentOrigin = ParentOrigin.CenterRight;
            }

            textBottomRight.Text = strBottomRight;
            UpdateBottomRightTextAttrs();
            UpdateBottomRightTextSizePos();
        }

        /// <summary>
        /// Follows the same rules as the other corner labels, with the default alignment End.
        /// </summary>
        private void UpdateBottomRightTextAttrs()
        {
            if (sliderAttrs == null || textBottomRight == null)
            {
                return;
            }
            if (sliderAttrs.IndicatorTextAttrs == null)
            {
                // use default value
                return;
            }

            if (sliderAttrs.IndicatorTextAttrs.HorizontalAlignment != null)
            {
                textBottomRight.HorizontalAlignment = sliderAttrs.IndicatorTextAttrs.HorizontalAlignment.Value;
            }
            else
            {
                textBottomRight.HorizontalAlignment = HorizontalAlignment.End;
            }
            if (sliderAttrs.IndicatorTextAttrs.VerticalAlignment != null)
            {
                textBottomRight.VerticalAlignment = sliderAttrs.IndicatorTextAttrs.VerticalAlignment.Value;
            }

            if (sliderAttrs.textStyle != null)
            {
                UpdateBottomRightTextAttrsWithStyle();
            }
            else
            {
                if (sliderAttrs.IndicatorTextAttrs.FontFamily != null)
                {
                    textBottomRight.FontFamily = sliderAttrs.IndicatorTextAttrs.FontFamily;
                }
                if (sliderAttrs.IndicatorTextAttrs.PointSize != null)
                {
                    textBottomRight.PointSize = sliderAttrs.IndicatorTextAttrs.PointSize.Value;
                }
                if (sliderAttrs.IndicatorTextAttrs.TextColor != null)
                {
                    textBottomRight.TextColor = sliderAttrs.IndicatorTextAttrs.TextColor;
                }
            }
        }

        /// <summary>
        /// Applies the same style lookup as UpdateIndicatorTextAttrsWithStyle to the bottom-right
        /// label.
        /// </summary>
        private void UpdateBottomRightTextAttrsWithStyle()
        {
            if (sliderAttrs == null || textBottomRight == null)
            {
                return;
            }
            if (sliderAttrs.textStyle == null)
            {
                // use default value
                return;
            }

            bool enlargeState = false;
            if (sliderAttrs.enlargeState != null)
            {
                enlargeState = sliderAttrs.enlargeState.Value;
            }
            bool highContrastState = false;
            if (sliderAttrs.highContrastState != null)
            {
                highContrastState = sliderAttrs.highContrastState.Value;
            }

            string curStyle = sliderAttrs.textStyle;
            TextAttributes textAttrs = new TextAttributes();
            //Text reference setting of FontStyle
            textAttrs = FontStyle.GetAttribute(curStyle, "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);
            if (textAttrs.FontFamily != null)
            {
                textBottomRight.FontFamily = textAttrs.FontFamily;
            }
            if (textAttrs.PointSize != null)
            {
                textBottomRight.PointSize = textAttrs.PointSize.Value;
            }
            if (textAttrs.TextColor != null)
            {
                textBottomRight.TextColor = textAttrs.TextColor;
            }
        }

        /// <summary>
        /// Both offsets are mirrored toward the bottom right. Example: spacings 20 and 8 give (-20,
        /// 8).
        /// </summary>
        private void UpdateBottomRightTextSizePos()
        {
            if (textBottomRight == null || sliderAttrs == null)
            {
                return;
            }
            if (subTextSize != null)
            {
                float width = subTextSize.Width;
                float height = subTextSize.Height;
                textBottomRight.Size2D = new Size2D((int)width, (int)height);
            }
            else
            {
                if (sliderAttrs.IndicatorSize != null)
                {
                    float width = sliderAttrs.IndicatorSize.Width;
                    float height = sliderAttrs.IndicatorSize.Height;
                    textBottomRight.Size2D = new Size2D((int)width, (int)height);
                }
            }
            float curSpaceBetweenTrackAndSubText = 0;
            if (sliderAttrs.spaceBetweenTrackAndSubText != null)
            {
                curSpaceBetweenTrackAndSubText = sliderAttrs.spaceBetweenTrackAndSubText.Value;
            }
            float curSpaceBetweenTrackAndIndicator = 0;
            if (sliderAttrs.SpaceBetweenTrackAndIndicator != null)
            {
                curSpaceBetweenTrackAndIndicator = sliderAttrs.SpaceBetweenTrackAndIndicator.Value;
            }

            textBottomRight.Position = new Position(-curSpaceBetweenTrackAndIndicator, curSpaceBetweenTrackAndSubText, 0);
        }
    }
}
