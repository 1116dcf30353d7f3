/*
 * Holds the slider's state and its focus, thumb-image and pan-gesture logic. Per-instance fields
 * set through the public properties override the matching values in sliderAttrs, and the Current
 * helpers and update methods check the override first. Focus changes play the thumb frame
 * animation. UpdateFocusGainedImage and UpdateFocusLostImage set the static frame the animation
 * ends on. The pan detector, attached to the thumb in Initialize, passes each drag step to
 * CalculateCurrentValue and reports the result.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using System;
using static System.Linq.Enumerable;

namespace Tizen.TV.NUI
{

    /// <summary>
    /// Slider component class.
    /// </summary>
    public partial class Slider : Control
    {
        /// <summary>
        /// Parent of the tracks, thumb, tooltip and sub-text labels, sized to the space between the
        /// indicators.
        /// </summary>
        private Tizen.NUI.BaseComponents.View trackRootView = null;
        private ImageView bgTrack = null;
        private ImageView slidedTrack = null;
        private ImageView loadingTrack = null;
        /// <summary>
        /// Parent of the low indicator's image or text view, at the left end or the bottom.
        /// </summary>
        private Tizen.NUI.BaseComponents.View lowIndicatorRootView = null;
        private ImageView lowIndicatorImageView = null;
        private TextLabel lowIndicatorTextView = null;
        /// <summary>
        /// Parent of the high indicator's content, at the right end or the top.
        /// </summary>
        private Tizen.NUI.BaseComponents.View highIndicatorRootView = null;
        private ImageView highIndicatorImageView = null;
        private TextLabel highIndicatorTextView = null;
        private Tooltip tooltip = null;
        /// <summary>
        /// Plays the thumb frame lists on focus changes, attached to the thumb only while a list is
        /// played.
        /// </summary>
        private FrameAnimation thumbAni = null;
        private ImageView thumbImage = null;
        private TextLabel textTopLeft = null;
        private TextLabel textTopRight = null;
        private TextLabel textBottomLeft = null;
        private TextLabel textBottomRight = null;

        // private state attribute value, will overwrite value in attributes of slider
        private IndicatorTypes? indicatorType = null;
        private TooltipPosition? tooltipPos = null;
        /// <summary>
        /// Shown in the tooltip only while stateTooltipTextCustomizedEnabled is true.
        /// </summary>
        private String tooltipText = null;
        private float? spaceBetweenTrackAndIndicator = null;
        /// <summary>
        /// The tooltip feature is on by default.
        /// </summary>
        private bool stateTooltipEnabled = true;
        private bool stateTooltipTextCustomizedEnabled = false;
        /// <summary>
        /// Current, min and max start null; UpdateValue does nothing until all three have been set.
        /// </summary>
        private int? curValue = null;
        /// <summary>
        /// Optional; UpdateValue treats it as 0 while unset.
        /// </summary>
        private int? loadingValue = null;
        private int? minValue = null;
        private int? maxValue = null;
        private Size2D indicatorSize = null;
        /// <summary>
        /// Size shared by all four sub-text labels; while null, the indicator size from the
        /// attributes is used.
        /// </summary>
        private Size2D subTextSize = null;
        private Size2D thumbSize = null;
        /// <summary>
        /// Track colour overrides; while null, the merged attribute colours apply.
        /// </summary>
        private Color bgTrackColor = null;
        private Color slidedTrackColor = null;
        private Color loadingTrackColor = null;
        private String lowIndicatorText = null;
        private String highIndicatorText = null;
        /// <summary>
        /// Sub-text strings; a corner's label is created only once its string is non-null.
        /// </summary>
        private String strTopLeft = null;
        private String strTopRight = null;
        private String strBottomLeft = null;
        private String strBottomRight = null;
        /// <summary>create a clone attribute object as the slider's attributes in oncreate step.</summary>
        private Attributes sliderAttrs = null;
        /// <summary>
        /// Frame lists set through the focus image properties. They are consulted only under the
        /// Slider_WhiteH_Expand style.
        /// </summary>
        private string[] focusInImageArray = null;
        private string[] focusOutImageArray = null;
        /// <summary>
        /// Updated by OnUIDirectionChangedEvent and read only for vertical tooltip placement.
        /// </summary>
        private UIDirection uiDirection = UIDirection.LTR;
        /// <summary>
        /// Track image URLs, applied only under the Slider_WhiteH_Expand style.
        /// </summary>
        private string backgroundTrackImageURL = null;
        private string slidedTrackImageURL = null;
        private string loadingTrackImageURL = null;
        /// <summary>
        /// Under the Slider_WhiteH_Expand style, a fixed thumb image that replaces both focus
        /// animations and their frames.
        /// </summary>
        private string thumbImageURL = null;
        /// <summary>
        /// Explicit indicator images that take priority over the type-based attribute URLs.
        /// </summary>
        private string lowIndicatorImageURL = null;
        private string highIndicatorImageURL = null;

        /// <summary>
        /// Picks the focus-in frames and plays them on the thumb. Under Slider_WhiteH_Expand a set
        /// ThumbImageURL suppresses the animation; otherwise the FocusInImageArray frames are used,
        /// then the attribute list. Other styles use only the attribute list. Missing or empty
        /// lists play nothing.
        /// </summary>
        private void PlayFocusGainedAnimation()
        {
            if (sliderAttrs == null)
                return;

            if (thumbAni == null)
            {
                return;
            }

            if (thumbImage == null)
            {
                return;
            }

            if (sliderAttrs.style != null && sliderAttrs.style == StyleType.Slider_WhiteH_Expand)
            {
                if (thumbImageURL != null)
                {
                    return;
                }
                else if (focusInImageArray != null)
                {
                    if (Count(focusInImageArray) > 0)
                    {
                        // The animation is detached before its frame list changes and attached to
                        // the thumb again afterwards, then started.
                        thumbAni.Detach();
                        thumbAni.ImageArray = focusInImageArray;
                        thumbAni.Attach(thumbImage);
                        thumbAni.Play();
                    }
                }
                else
                {
                    if (sliderAttrs.FocusInImagePathList != null)
                    {
                        if (Count(sliderAttrs.FocusInImagePathList) > 0)
                        {
                            thumbAni.Detach();
                            thumbAni.ImageArray = sliderAttrs.FocusInImagePathList;
                            thumbAni.Attach(thumbImage);
                            thumbAni.Play();
                        }
                    }
                }
            }
            else
            {
                if (sliderAttrs.FocusInImagePathList != null)
                {
                    if (Count(sliderAttrs.FocusInImagePathList) > 0)
                    {
                        thumbAni.Detach();
                        thumbAni.ImageArray = sliderAttrs.FocusInImagePathList;
                        thumbAni.Attach(thumbImage);
                        thumbAni.Play();
                    }
                }
            }
        }

        /// <summary>
        /// Focus-out counterpart of PlayFocusGainedAnimation, with the same precedence applied to
        /// the focus-out lists.
        /// </summary>
        private void PlayFocusLostAnimation()
        {
            if (sliderAttrs == null)
                return;

            if (thumbAni == null)
            {
                return;
            }

            if (thumbImage == null)
            {
                return;
            }

            if (sliderAttrs.style != null && sliderAttrs.style == StyleType.Slider_WhiteH_Expand)
            {
                if (thumbImageURL != null)
                {
                    return;
                }
                else if (focusOutImageArray != null)
                {
                    if (Count(focusOutImageArray) > 0)
                    {
                        thumbAni.Detach();
                        thumbAni.ImageArray = focusOutImageArray;
                        thumbAni.Attach(thumbImage);
                        thumbAni.Play();
                    }
                }
                else
                {
                    if (sliderAttrs.FocusOutImagePathList != null)
                    {
                        if (Count(sliderAttrs.FocusOutImagePathList) > 0)
                        {
                            thumbAni.Detach();
                            thumbAni.ImageArray = sliderAttrs.FocusOutImagePathList;
                            thumbAni.Attach(thumbImage);
                            thumbAni.Play();
                        }
                    }
                }
            }
            else
            {
                if (sliderAttrs.FocusOutImagePathList != null)
                {
                    if (Count(sliderAttrs.FocusOutImagePathList) > 0)
                    {
                        thumbAni.Detach();
                        thumbAni.ImageArray = sliderAttrs.FocusOutImagePathList;
                        thumbAni.Attach(thumbImage);
                        thumbAni.Play();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the thumb to the last focus-in frame, the image the focus-in animation ends on,
        /// using the same precedence as PlayFocusGainedAnimation. Under Slider_WhiteH_Expand a set
        /// ThumbImageURL is shown as it is. An empty list leaves the image unchanged.
        /// </summary>
        private void UpdateFocusGainedImage()
        {
            if (sliderAttrs == null)
                return;

            if (thumbImage == null)
            {
                return;
            }

            if (sliderAttrs.style != null && sliderAttrs.style == StyleType.Slider_WhiteH_Expand)
            {
                if (thumbImageURL != null)
                {
                    thumbImage.ResourceUrl = thumbImageURL;
                }
                else if (focusInImageArray != null)
                {
                    int focusInImageArrayLength = focusInImageArray.Length;
                    TNLog.D("focusInImageArray, length = " + focusInImageArrayLength);
                    if (focusInImageArrayLength > 0)
                    {
                        thumbImage.ResourceUrl = focusInImageArray[focusInImageArrayLength - 1];
                    }
                }
                else
                {
                    if (sliderAttrs.FocusInImagePathList != null)
                    {
                        int focusInImageArrayLength = sliderAttrs.FocusInImagePathList.Length;
                        TNLog.D("sliderAttrs.FocusInImagePathList, length = " + focusInImageArrayLength);
                        if (focusInImageArrayLength > 0)
                        {
                            thumbImage.ResourceUrl = sliderAttrs.FocusInImagePathList[focusInImageArrayLength - 1];
                        }
                    }
                }
            }
            else
            {
                if (sliderAttrs.FocusInImagePathList != null)
                {
                    int focusInImageArrayLength = sliderAttrs.FocusInImagePathList.Length;
                    TNLog.D("sliderAttrs.FocusInImagePathList, length = " + focusInImageArrayLength);
                    if (focusInImageArrayLength > 0)
                    {
                        thumbImage.ResourceUrl = sliderAttrs.FocusInImagePathList[focusInImageArrayLength - 1];
                    }
                }
            }
        }

        /// <summary>
        /// Focus-out counterpart of UpdateFocusGainedImage, showing the last focus-out frame or the
        /// ThumbImageURL.
        /// </summary>
        private void UpdateFocusLostImage()
        {
            if (sliderAttrs == null)
                return;

            if (thumbImage == null)
            {
                return;
            }

            if (sliderAttrs.style != null && sliderAttrs.style == StyleType.Slider_WhiteH_Expand)
            {
                if (thumbImageURL != null)
                {
                    thumbImage.ResourceUrl = thumbImageURL;
                }
                else if (focusOutImageArray != null)
                {
                    int focusOutImageArrayLength = focusOutImageArray.Length;
                    TNLog.D("focusOutImageArray, length = " + focusOutImageArrayLength);
                    if (focusOutImageArrayLength > 0)
                    {
                        thumbImage.ResourceUrl = focusOutImageArray[focusOutImageArrayLength - 1];
                    }
                }
                else
                {
                    if (sliderAttrs.FocusOutImagePathList != null)
                    {
                        int focusOutImageArrayLength = sliderAttrs.FocusOutImagePathList.Length;
                        TNLog.D("sliderAttrs.FocusOutImagePathList, length = " + focusOutImageArrayLength);
                        if (focusOutImageArrayLength > 0)
                        {
                            thumbImage.ResourceUrl = sliderAttrs.FocusOutImagePathList[focusOutImageArrayLength - 1];
                        }
                    }
                }
            }
            else
            {
                if (sliderAttrs.FocusOutImagePathList != null)
                {
                    int focusOutImageArrayLength = sliderAttrs.FocusOutImagePathList.Length;
                    TNLog.D("sliderAttrs.FocusOutImagePathList, length = " + focusOutImageArrayLength);
                    if (focusOutImageArrayLength > 0)
                    {
                        thumbImage.ResourceUrl = sliderAttrs.FocusOutImagePathList[focusOutImageArrayLength - 1];
                    }
                }
            }
        }

        /// <summary>
        /// Must run after the thumb exists, because the detector attaches to it. The offset starts
        /// at 0 to match an empty slided track.
        /// </summary>
        private void InitializePanGestureDetector()
        {
            panGestureDetector = new PanGestureDetector();
            panGestureDetector.Attach(thumbImage);
            panGestureDetector.Detected += OnPanGestureDetected;
            currentSlidedOffset = 0;
        }

        /// <summary>
        /// Limits pan detection to the slider's axis; it runs on every ApplyComponents, after the
        /// direction has been merged.
        /// </summary>
        private void ApplyPanGestureDetectorDirection()
        {
            if (panGestureDetector == null)
            {
                return;
            }
            DirectionType curDirection = CurrentDirection();
            TNLog.I("panGestureDetector.AddDirection = " + curDirection.ToString());
            if (curDirection == DirectionType.Horizontal)
            {
                panGestureDetector.AddDirection(PanGestureDetector.DirectionHorizontal);
            }
            else
            {
                panGestureDetector.AddDirection(PanGestureDetector.DirectionVertical);
            }
        }

        /// <summary>
        /// Displacement is the movement since the previous gesture event. The offset is therefore
        /// seeded at Started, and each Continuing and Finished step adds to it. States other than
        /// these three are ignored.
        /// </summary>
        private void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            DirectionType curDirection = CurrentDirection();
            if ((e.PanGesture.State == Gesture.StateType.Continuing) || (e.PanGesture.State == Gesture.StateType.Finished))
            {
                PanGestureEventArgs panGestureEventArgs = null;
                panGestureEventArgs = new PanGestureEventArgs();
                if (curDirection == DirectionType.Horizontal)
                {
                    panGestureEventArgs.currentValue = CalculateCurrentValue(e.PanGesture.Displacement.X);
                }
                else
                {
                    // For a vertical slider the Y displacement is passed; CalculateCurrentValue
                    // subtracts it.
                    panGestureEventArgs.currentValue = CalculateCurrentValue(e.PanGesture.Displacement.Y);
                }
                panGestureEventArgs.state = e.PanGesture.State;
                OnPanGestureEvent(this, panGestureEventArgs);
            }
            else if (e.PanGesture.State == Gesture.StateType.Started)
            {
                PanGestureEventArgs panGestureEventArgs = null;
                panGestureEventArgs = new PanGestureEventArgs();
                if (curDirection == DirectionType.Horizontal)
                {
                    // Seeds the offset with the current slided length, so the drag starts from the
                    // thumb's present position, whether UpdateValue or a tap placed it there.
                    currentSlidedOffset = slidedTrack.SizeWidth;
                    panGestureEventArgs.currentValue = CalculateCurrentValue(e.PanGesture.Displacement.X);
                }
                else
                {
                    currentSlidedOffset = slidedTrack.SizeHeight;
                    panGestureEventArgs.currentValue = CalculateCurrentValue(e.PanGesture.Displacement.Y);
                }
                panGestureEventArgs.state = e.PanGesture.State;
                OnPanGestureEvent(this, panGestureEventArgs);
            }
        }
    }
}
