using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System;
using static System.Linq.Enumerable;

namespace Tizen.TV.NUI
{
    public partial class Slider : Control
    {
        /// <summary>
        /// Token of direction type in the style tag
        /// @since_tizen 6
        /// </summary>
        public enum DirectionType
        {
            Horizontal,  /**< The horizontal direction                     @since_tizen 6 */
            Vertical,    /**< The vertical direction                       @since_tizen 6 */
        };

        /// <summary>
        /// Token of indicator types in the style tag
        /// @since_tizen 6
        /// </summary>
        public enum IndicatorTypes
        {
            Arrow, /**< The arrow of indicator is used               @since_tizen 6 */
            Sign,  /**< The sign of indicator is used                @since_tizen 6 */
        };

        /// <summary>
        /// Token of indicator styles in the style tag
        /// @since_tizen 6
        /// </summary>
        internal enum IndicatorStyle
        {
            Null, /**< Not provide indicator style                    @since_tizen 6 */
            Image, /**< The indicator style is image                  @since_tizen 6 */
            Text, /**< The indicator style is text                    @since_tizen 6 */
        };

        /// <summary>
        /// Token of tooltip positions in the style tag
        /// @since_tizen 6
        /// </summary>
        public enum TooltipPosition
        {
            Top,          /**< TooltipPosition is top                         @since_tizen 6 */
            Bottom,      /**< TooltipPosition is bottom                      @since_tizen 6 */
            Left,           /**< TooltipPosition is left                            @since_tizen 6 */
            Right,         /**< TooltipPosition is right                           @since_tizen 6 */
        };

        /// <summary>
        /// Token of the style types in the style tag
        /// @since_tizen 6
        /// </summary>
        internal enum StyleType
        {
            None,   /**< Not provide a style                            @since_tizen 6 */
            Slider_WhiteH,   /**< White horizontal slider style       @since_tizen 6 */
            SliderPlayback_White,    /**< White horizontal slider style for video player     @since_tizen 6 */
            Slider_WhiteFull,    /**< White horizontal slider style for full mode     @since_tizen 6 */
            Slider_WhiteV,    /**< White vertical slider style     @since_tizen 6 */
            Slider_WhiteH_Expand,   /**< White horizontal slider style      @since_tizen 6 */
        };

        /// <summary>
        /// The Attributes which may include in the Slider style.
        /// Support bellow Attributes:
        /// <!--<Attribute type="Tizen.TV.NUI.Slider.DirectionType"  name="direction"/>-->
        /// <Attribute type="Tizen.NUI.Size,System"  name="indicatorSize"/> // SizeXYType
        /// <!--<Attribute type="Tizen.TV.NUI.Slider.IndicatorTypes"  name="indicatorType"/>-->
        /// <!--<Attribute type="System.String"  name="indicatorLowArrowImageURL"/>-->  // URLType
        /// <!--<Attribute type="System.String"  name="indicatorHighArrowImageURL"/>-->
        /// <!--<Attribute type="System.String"  name="indicatorLowSignImage-URL"/>-->
        /// <!--<Attribute type="System.String"  name="indicatorHighSignImage-URL"/>-->
        /// <Attribute type="Tizen.NUI.Size,System"  name="ThumbSize"/> // SizeXYType
        /// <!--<Attribute type="Tizen.TV.NUI.Slider.TooltipPosition"  name="tooltipPos"/>-->
        /// <Attribute type="System.Single"  name="TrackThick"/> // LengthType
        /// <Attribute type="System.Single"  name="SpaceBetweenTrackAndIndicator"/> // LengthType
        /// <Attribute type=""  name="textAttributes"/>
        /// <Attribute type=""  name="TextColor"/> // ColorType
        /// <!--<Attribute type="Tizen.NUI.Color,Tizen.NUI"  name="backgroundTrackColor"/>-->
        /// <!--<Attribute type="Tizen.NUI.Color,Tizen.NUI"  name="slidedTrackColor"/>-->
        /// <!--<Attribute type="Tizen.NUI.Color,Tizen.NUI"  name="loadingTrackColor"/>-->
        /// <!--<Attribute type="Tizen.NUI.Color,Tizen.NUI"  name="indicatorColor"/>-->
        /// </summary>
        public class Attributes : Control.Attributes
        {
            /// <summary> the direction type </summary>
            public DirectionType? Direction = null;
            /// <summary> the size of the indicator </summary>
            public Size IndicatorSize = null;
            /// <summary> the type of indicator </summary>
            public IndicatorTypes? IndicatorType = null;
            /// <summary> size of thumb image</summary>
            public Size ThumbSize = null;
            /// <summary> position of tooltip, related to thumb position. When there is not enough space to place the tooltip at this position, it will be moved to opposite position</summary>
            public TooltipPosition? TooltipPos = null;
            /// <summary> thick of the thrum track </summary>
            public float? TrackThick = null;
            /// <summary> space between thrum track and indicator </summary>
            public float? SpaceBetweenTrackAndIndicator = null;
            /// <summary> low indicator arrow image </summary>
            public String IndicatorLowArrowImageURL = null;
            /// <summary> high indicator arrow image </summary>
            public String IndicatorHighArrowImageURL = null;
            /// <summary> low indicator sign image </summary>
            public String IndicatorLowSignImageURL = null;
            /// <summary> high indicator sign image </summary>
            public String IndicatorHighSignImageURL = null;
            /// <summary> indicator text atrributes </summary>
            public TextAttributes IndicatorTextAttrs = null;
            /// <summary> change color of the background track </summary>
            public Color BgTrackColor = null;
            /// <summary> change color of the slided track </summary>
            public Color SlidedTrackColor = null;
            /// <summary> change color of the loading track </summary>
            public Color LoadingTrackColor = null;
            /// <summary> path of focus in image </summary>
            public string[] FocusInImagePathList = null;
            /// <summary> path of focus out image </summary>
            public string[] FocusOutImagePathList = null;

            // Internal attributes, start
            internal string textStyle = null;
            internal bool? enlargeState = null;
            internal bool? highContrastState = null;
            internal string tooltipStyle = null;
            internal int? animationFPS = null;
            internal bool? animationLooping = null;
            internal float? spaceBetweenThumbAndTooltip = null;
            internal float? spaceBetweenTrackAndSubText = null;
            internal IndicatorStyle? indicatorStyle = null;
            internal StyleType? style = null;
            // Internal attributes, end

            public Attributes()
            {
            }

            /// <summary>
            /// deep copy constructor
            /// @since_tizen 6
            /// </summary>
            /// <param name="attrs">deep copy attributes object</param>
            /// <since_tizen> 6 </since_tizen>
            public Attributes(Attributes attrs) : base(attrs)
            {
                // A null source leaves every field null, which later means "not set" to every
                // reader.
                if (attrs == null)
                {
                    return;
                }

                // Each helper copies only the fields that are non-null in the source, so the copy
                // keeps its own values where the source has none.
                SetAttributesForPositionRelated(attrs);
                SetAttributesForURLAndColor(attrs);
                SetAttributesForStyleAndState(attrs);
            }

            /// <summary>
            /// Clone
            /// @since_tizen 6
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public override Control.Attributes Clone()
            {
                // Goes through the deep copy constructor so the clone holds its own text
                // attributes and image path arrays.
                return new Attributes(this);
            }

            /// <summary>
            /// Copies layout values; a null source field leaves the target field untouched.
            /// </summary>
            private void SetAttributesForPositionRelated(Attributes attrs)
            {
                if (attrs.Direction != null)
                {
                    Direction = attrs.Direction;
                }
                if (attrs.IndicatorSize != null)
                {
                    IndicatorSize = new Size(attrs.IndicatorSize.Width, attrs.IndicatorSize.Height, attrs.IndicatorSize.Depth);
                }
                if (attrs.IndicatorType != null)
                {
                    IndicatorType = attrs.IndicatorType;
                }
                if (attrs.ThumbSize != null)
                {
                    ThumbSize = new Size(attrs.ThumbSize.Width, attrs.ThumbSize.Height, attrs.ThumbSize.Depth);
                }
                if (attrs.TooltipPos != null)
                {
                    TooltipPos = attrs.TooltipPos;
                }
                if (attrs.TrackThick != null)
                {
                    TrackThick = attrs.TrackThick;
                }
                if (attrs.SpaceBetweenTrackAndIndicator != null)
                {
                    SpaceBetweenTrackAndIndicator = attrs.SpaceBetweenTrackAndIndicator;
                }
            }
            /// <summary>
            /// The arrays, the text attributes and the colors are cloned so later edits on the source
            /// do not reach this copy; strings are assigned as they are.
            /// </summary>
            private void SetAttributesForURLAndColor(Attributes attrs)
            {
                if (attrs.IndicatorLowArrowImageURL != null)
                {
                    IndicatorLowArrowImageURL = attrs.IndicatorLowArrowImageURL;
                }
                if (attrs.IndicatorHighArrowImageURL != null)
                {
                    IndicatorHighArrowImageURL = attrs.IndicatorHighArrowImageURL;
                }
                if (attrs.IndicatorLowSignImageURL != null)
                {
                    IndicatorLowSignImageURL = attrs.IndicatorLowSignImageURL;
                }
                if (attrs.IndicatorHighSignImageURL != null)
                {
                    IndicatorHighSignImageURL = attrs.IndicatorHighSignImageURL;
                }
                if (attrs.IndicatorTextAttrs != null)
                {
                    // Cloned because the slider later writes single members of IndicatorTextAttrs
                    // in place.
                    IndicatorTextAttrs = attrs.IndicatorTextAttrs.Clone() as TextAttributes;
                }

                if (attrs.BgTrackColor != null)
                {
                    BgTrackColor = new Color(attrs.BgTrackColor.R, attrs.BgTrackColor.G, attrs.BgTrackColor.B, attrs.BgTrackColor.A);
                }
                if (attrs.SlidedTrackColor != null)
                {
                    SlidedTrackColor = new Color(attrs.SlidedTrackColor.R, attrs.SlidedTrackColor.G, attrs.SlidedTrackColor.B, attrs.SlidedTrackColor.A);
                }
                if (attrs.LoadingTrackColor != null)
                {
                    LoadingTrackColor = new Color(attrs.LoadingTrackColor.R, attrs.LoadingTrackColor.G, attrs.LoadingTrackColor.B, attrs.LoadingTrackColor.A);
                }
                if (attrs.FocusInImagePathList != null)
                {
                    // A shallow array clone: the array is new, its strings are shared, which is
                    // enough since strings never change.
                    FocusInImagePathList = (string[])attrs.FocusInImagePathList.Clone();
                }
                if (attrs.FocusOutImagePathList != null)
                {
                    FocusOutImagePathList = (string[])attrs.FocusOutImagePathList.Clone();
                }
            }
            /// <summary>
            /// Internal style and state values; only code in this assembly can set them.
            /// </summary>
            private void SetAttributesForStyleAndState(Attributes attrs)
            {
                if (attrs.textStyle != null)
                {
                    textStyle = attrs.textStyle;
                }
                if (attrs.enlargeState != null)
                {
                    enlargeState = attrs.enlargeState;
                }
                if (attrs.highContrastState != null)
                {
                    highContrastState = attrs.highContrastState;
                }
                if (attrs.tooltipStyle != null)
                {
                    tooltipStyle = attrs.tooltipStyle;
                }
                if (attrs.animationFPS != null)
                {
                    animationFPS = attrs.animationFPS;
                }
                if (attrs.animationLooping != null)
                {
                    animationLooping = attrs.animationLooping;
                }
                if (attrs.spaceBetweenThumbAndTooltip != null)
                {
                    spaceBetweenThumbAndTooltip = attrs.spaceBetweenThumbAndTooltip;
                }
                if (attrs.spaceBetweenTrackAndSubText != null)
                {
                    spaceBetweenTrackAndSubText = attrs.spaceBetweenTrackAndSubText;
                }
                if (attrs.indicatorStyle != null)
                {
                    indicatorStyle = attrs.indicatorStyle;
                }
                if (attrs.style != null)
                {
                    style = attrs.style;
                }
            }
        }
    }
}
