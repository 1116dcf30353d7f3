/*
 * Exposes the slider's settings as properties. Getters return a per-instance override when one is
 * set and otherwise the value in sliderAttrs. Setters store the override and at once refresh only
 * the parts it affects, usually ending with UpdateValue to place the thumb and tooltip again.
 * Space and Spacing, StateTooltipEnabled and StateTooltipEnable, LowIndicatorText and
 * BottomIndicatorText, and HighIndicatorText and UpperIndicatorText each share one field.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.NUI
{
    public partial class Slider : Control
    {
        /// <summary>
        /// Direction.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public DirectionType Direction
        {
            // Direction has no override field and no setter, so it reflects the merged attributes
            // only.
            get
            {
                return sliderAttrs.Direction.Value;
            }
        }

        /// <summary>
        /// Indicator type.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public IndicatorTypes IndicatorType
        {
            // The value stored by the setter wins; otherwise the merged attribute is returned.
            get
            {
                if (indicatorType != null)
                {
                    return indicatorType.Value;
                }
                else
                {
                    return sliderAttrs.IndicatorType.Value;
                }
            }
            set
            {
                TNLog.D("value = " + value.ToString());

                indicatorType = value;
                // Refreshes both indicator images for the new type. Nothing visible changes unless
                // the indicator style is Image.
                UpdateIndicatorImageURL();
            }
        }

        /// <summary>
        /// State of tooltip function.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool StateTooltipEnabled
        {
            get
            {
                return stateTooltipEnabled;
            }
            // Shows or hides the tooltip at once, without checking focus. The focus handlers and
            // ApplyTooltip apply the focus rule again later.
            set
            {
                TNLog.D("value = " + value.ToString());

                stateTooltipEnabled = value;
                if (tooltip != null)
                {
                    if (stateTooltipEnabled)
                    {
                        tooltip.RaiseToTop();
                        tooltip.Show(0, false);
                    }
                    else
                    {
                        tooltip.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Tooltip position.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public TooltipPosition TooltipPos
        {
            get
            {
                if (tooltipPos != null)
                {
                    return tooltipPos.Value;
                }
                else
                {
                    return sliderAttrs.TooltipPos.Value;
                }
            }
            // Picks the arrow again, then UpdateValue moves the tooltip to the chosen side of the
            // thumb.
            set
            {
                TNLog.D("value = " + value.ToString());

                tooltipPos = value;
                UpdateTooltipPosition();
                UpdateValue();
            }
        }

        /// <summary>
        /// State of tooltip text customized function.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool StateTooltipTextCustomizedEnabled
        {
            get
            {
                return stateTooltipTextCustomizedEnabled;
            }
            // Custom text switches the tooltip to its natural width, and numeric mode switches
            // that off. UpdateValue then rewrites the tooltip text for the new mode.
            set
            {
                TNLog.D("value = " + value.ToString());

                stateTooltipTextCustomizedEnabled = value;
                if (tooltip != null)
                {
                    if (stateTooltipTextCustomizedEnabled)
                    {
                        tooltip.IsNaturalWidth = true;
                    }
                    else
                    {
                        tooltip.IsNaturalWidth = false;
                    }
                }
                UpdateValue();
            }
        }

        /// <summary>
        /// Tooltip text.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string TooltipText
        {
            get
            {
                return tooltipText;
            }
            // The text is also set directly, so it shows even when UpdateValue returns early on
            // invalid values. A null value does not clear the tooltip here; UpdateValue then shows
            // an empty tooltip in custom mode or the number otherwise.
            set
            {
                TNLog.D("value = " + value);

                tooltipText = value;
                if (tooltip != null)
                {
                    if (tooltipText != null)
                    {
                        tooltip.Text = tooltipText;
                    }
                }
                UpdateValue();
            }
        }

        /// <summary>
        /// Space(presented with pixel) between trackLoading and TVImageSlider edge.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public float Space
        {
            get
            {
                if (spaceBetweenTrackAndIndicator != null)
                {
                    return spaceBetweenTrackAndIndicator.Value;
                }
                else
                {
                    return sliderAttrs.SpaceBetweenTrackAndIndicator.Value;
                }
            }
            // Lays out the tracks again with the new gap and places the thumb again. Sub-text
            // labels are not moved, because they read the spacing from the attributes.
            set
            {
                TNLog.D("value = " + value.ToString());

                spaceBetweenTrackAndIndicator = value;
                UpdateTrackComponentObject();
                UpdateValue();
            }
        }

        /// <summary>
        /// Current value.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public int CurrentValue
        {
            // The field starts null, so reading before a value was set throws.
            get
            {
                return curValue.Value;
            }
            set
            {
                TNLog.D("value = " + value.ToString());

                // There is no range check here. When the value lies outside min to max,
                // UpdateValue leaves the views unchanged while the stored value stays.
                curValue = value;
                UpdateValue();
            }
        }

        /// <summary>
        /// Loading value.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public int LoadingValue
        {
            get
            {
                return loadingValue.Value;
            }
            set
            {
                TNLog.D("value = " + value.ToString());

                loadingValue = value;
                UpdateValue();
            }
        }

        /// <summary>
        /// Minimum value.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public int MinValue
        {
            get
            {
                return minValue.Value;
            }
            set
            {
                TNLog.D("value = " + value.ToString());

                // Setting min and max one after the other can pass through an invalid pair, for
                // example raising min above the old max. UpdateValue skips the layout until the
                // pair is valid again.
                minValue = value;
                UpdateValue();
            }
        }

        /// <summary>
        /// Maximum value.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public int MaxValue
        {
            get
            {
                return maxValue.Value;
            }
            set
            {
                TNLog.D("value = " + value.ToString());

                maxValue = value;
                UpdateValue();
            }
        }

        /// <summary>
        /// Size of indicator.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Size IndicatorSize
        {
            get
            {
                if (indicatorSize != null)
                {
                    return new Size((float)indicatorSize.Width, (float)indicatorSize.Height);
                }
                else
                {
                    return sliderAttrs.IndicatorSize;
                }
            }
            // Truncated to whole pixels (50.9 becomes 50). The tracks are laid out again, the
            // indicator roots moved and the thumb placed again.
            set
            {
                TNLog.D("width = " + value.Width + ", height = " + value.Height);

                indicatorSize = new Size2D((int)value.Width, (int)value.Height);
                UpdateTrackComponentObject();
                UpdateIndicatorRootViewSize();
                UpdateValue();
            }
        }

        /// <summary>
        /// Size of subText.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Size SubTextSize
        {
            get
            {
                return new Size((float)subTextSize.Width, (float)subTextSize.Height);
            }
            // Truncated to whole pixels, then all four labels are resized and placed again;
            // corners whose label does not exist yet are skipped.
            set
            {
                TNLog.D("width = " + value.Width + ", height = " + value.Height);

                subTextSize = new Size2D((int)value.Width, (int)value.Height);
                UpdateTopLeftTextSizePosition();
                UpdateTopRightTextSizePos();
                UpdateBottomLeftTextSizePos();
                UpdateBottomRightTextSizePos();
            }
        }

        /// <summary>
        /// Size of thumb image.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Size ThumbSize
        {
            get
            {
                if (thumbSize != null)
                {
                    return new Size((float)thumbSize.Width, (float)thumbSize.Height);
                }
                else
                {
                    return sliderAttrs.ThumbSize;
                }
            }
            // Truncated to whole pixels; the thumb is resized, then centred again on the value
            // point.
            set
            {
                TNLog.D("width = " + value.Width + ", height = " + value.Height);

                thumbSize = new Size2D((int)value.Width, (int)value.Height);
                UpdateThumbSize();
                UpdateValue();
            }
        }

        /// <summary>
        /// Background color of TrackLoading.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Color BackgroundTrackColor
        {
            get
            {
                if (bgTrackColor != null)
                {
                    return bgTrackColor;
                }
                else
                {
                    return sliderAttrs.BgTrackColor;
                }
            }
            // Copied into a new Color, so later edits to the caller's object have no effect; only
            // the background track is recoloured.
            set
            {
                float r = value.R;
                float g = value.G;
                float b = value.B;
                float a = value.A;
                TNLog.D("r = " + r + ", g = " + g + ", b = " + b + ", a = " + a);

                bgTrackColor = new Color(r, g, b, a);
                UpdateBgTrackColor();
            }
        }

        /// <summary>
        /// Slided color of slidedTrack.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Color SlidedTrackColor
        {
            get
            {
                if (slidedTrackColor != null)
                {
                    return slidedTrackColor;
                }
                else
                {
                    return sliderAttrs.SlidedTrackColor;
                }
            }
            // Copied into a new Color in the same way; only the slided track is recoloured.
            set
            {
                float r = value.R;
                float g = value.G;
                float b = value.B;
                float a = value.A;
                TNLog.D("r = " + r + ", g = " + g + ", b = " + b + ", a = " + a);

                slidedTrackColor = new Color(r, g, b, a);
                UpdateSlidedTrackColor();
            }
        }

        /// <summary>
        /// Loading color of trackLoading.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Color LoadingTrackColor
        {
            get
            {
                if (loadingTrackColor != null)
                {
                    return loadingTrackColor;
                }
                else
                {
                    return sliderAttrs.LoadingTrackColor;
                }
            }
            // Copied into a new Color in the same way; only the loading track is recoloured.
            set
            {
                float r = value.R;
                float g = value.G;
                float b = value.B;
                float a = value.A;
                TNLog.D("r = " + r + ", g = " + g + ", b = " + b + ", a = " + a);

                loadingTrackColor = new Color(r, g, b, a);
                UpdateLoadingTrackColor();
            }
        }

        /// <summary>
        /// Low indicator when the indicator type is text.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string LowIndicatorText
        {
            get
            {
                return lowIndicatorText;
            }
            // Shown only when the indicator style is Text and the labels exist.
            set
            {
                TNLog.D("value = " + value);

                lowIndicatorText = value;
                UpdateIndicatorTextContent();
            }
        }

        /// <summary>
        /// High indicator when the indicator type is text.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string HighIndicatorText
        {
            get
            {
                return highIndicatorText;
            }
            set
            {
                TNLog.D("value = " + value);

                highIndicatorText = value;
                UpdateIndicatorTextContent();
            }
        }

        /// <summary>
        /// Sub text showing the minimum duration at the TopLeft.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string TopLeftSubText
        {
            get
            {
                return strTopLeft;
            }
            // The first non-null value creates the top-left label; null keeps any existing label's
            // text.
            set
            {
                TNLog.D("value = " + value);

                strTopLeft = value;
                ApplyTopLeftSubText();
            }
        }

        /// <summary>
        /// Sub text showing the maximum duration at the TopRight.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string TopRightSubText
        {
            get
            {
                return strTopRight;
            }
            set
            {
                TNLog.D("value = " + value);

                strTopRight = value;
                ApplyTopRightSubText();
            }
        }

        /// <summary>
        /// Sub text showing the lateral minimum duration at the BottomLeft.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string BottomLeftSubText
        {
            get
            {
                return strBottomLeft;
            }
            set
            {
                TNLog.D("value = " + value);

                strBottomLeft = value;
                ApplyBottomLeftSubText();
            }
        }

        /// <summary>
        /// Sub text showing the lateral maximum duration at the BottomRight.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string BottomRightSubText
        {
            get
            {
                return strBottomRight;
            }
            set
            {
                TNLog.D("value = " + value);

                strBottomRight = value;
                ApplyBottomRightSubText();
            }
        }

        /// <summary>
        /// Low indicator of TVImageSlider object when the indicator type is text.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string BottomIndicatorText
        {
            // Alias of LowIndicatorText, sharing its field.
            get
            {
                return lowIndicatorText;
            }
            set
            {
                TNLog.D("value = " + value);

                lowIndicatorText = value;
                UpdateIndicatorTextContent();
            }
        }

        /// <summary>
        /// High indicator of TVImageSlider object when the indicator type is text.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string UpperIndicatorText
        {
            // Alias of HighIndicatorText, sharing its field.
            get
            {
                return highIndicatorText;
            }
            set
            {
                TNLog.D("value = " + value);

                highIndicatorText = value;
                UpdateIndicatorTextContent();
            }
        }

        /// <summary>
        /// State of loading track function.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool StateLoadingTrackEnable { get; set; }

        /// <summary>
        /// Space(presented with pixel) between trackLoading and TVImageSlider edge.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public int Spacing
        {
            // Same field as Space, truncated on read, so 20.7 reads as 20.
            get
            {
                if (spaceBetweenTrackAndIndicator != null)
                {
                    return (int)spaceBetweenTrackAndIndicator.Value;
                }
                else
                {
                    return (int)sliderAttrs.SpaceBetweenTrackAndIndicator.Value;
                }
            }
            set
            {
                TNLog.D("value = " + value.ToString());

                spaceBetweenTrackAndIndicator = value;
                UpdateTrackComponentObject();
                UpdateValue();
            }
        }

        /// <summary>
        /// State of tooltip function.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool StateTooltipEnable
        {
            get
            {
                return stateTooltipEnabled;
            }
            // Same field and behaviour as StateTooltipEnabled.
            set
            {
                TNLog.D("value = " + value.ToString());

                stateTooltipEnabled = value;
                if (tooltip != null)
                {
                    if (stateTooltipEnabled)
                    {
                        tooltip.RaiseToTop();
                        tooltip.Show(0, false);
                    }
                    else
                    {
                        tooltip.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// FocusIn image arrary.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string[] FocusInImageArray
        {
            // Returns a copy, so editing the result does not change the stored frames.
            get
            {
                return (string[])focusInImageArray?.Clone();
            }
            // Stores a copy made element by element, then refreshes the thumb image. These frames
            // are used only under Slider_WhiteH_Expand.
            set
            {
                if (value != null)
                {
                    int focusInImageArrayLength = value.Length;
                    TNLog.I("length = " + focusInImageArrayLength);
                    focusInImageArray = new string[focusInImageArrayLength];
                    for (int idx = 0; idx < focusInImageArrayLength; ++idx)
                    {
                        focusInImageArray[idx] = value[idx];
                    }
                }
                else
                {
                    focusInImageArray = null;
                }
                UpdateThumbImage();
            }
        }

        /// <summary>
        /// FocusOut image arrary.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string[] FocusOutImageArray
        {
            // Returns the stored array itself, not a copy.
            get
            {
                return focusOutImageArray;
            }
            set
            {
                if (value != null)
                {
                    int focusOutImageArrayLength = value.Length;
                    TNLog.I("length = " + focusOutImageArrayLength);
                    focusOutImageArray = new string[focusOutImageArrayLength];
                    for (int idx = 0; idx < focusOutImageArrayLength; ++idx)
                    {
                        focusOutImageArray[idx] = value[idx];
                    }
                }
                else
                {
                    focusOutImageArray = null;
                }
                UpdateThumbImage();
            }
        }

        /// <summary>
        /// ThumbImage URL.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string ThumbImageURL
        {
            get
            {
                return thumbImageURL;
            }
            // Under Slider_WhiteH_Expand this image replaces the focus frames at once and
            // suppresses the focus animations.
            set
            {
                thumbImageURL = value;
                UpdateThumbImage();
            }
        }

        /// <summary>
        /// BackgroundTrack image URL.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string BackgroundTrackImageURL
        {
            get
            {
                return backgroundTrackImageURL;
            }
            // Applied only under Slider_WhiteH_Expand; a null value keeps the current image.
            set
            {
                backgroundTrackImageURL = value;
                UpdateBgTrackImageURL();
            }
        }

        /// <summary>
        /// SlidedTrack image URL.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string SlidedTrackImageURL
        {
            get
            {
                return slidedTrackImageURL;
            }
            set
            {
                slidedTrackImageURL = value;
                UpdateSlidedTrackImageURL();
            }
        }

        /// <summary>
        /// LoadingTrack image URL.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string LoadingTrackImageURL
        {
            get
            {
                return loadingTrackImageURL;
            }
            set
            {
                loadingTrackImageURL = value;
                UpdateLoadingTrackImageURL();
            }
        }

        /// <summary>
        /// Low indicator image URL.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string LowIndicatorImageURL
        {
            get
            {
                return lowIndicatorImageURL;
            }
            // Refreshes only the low side, so an explicitly set high image is not reset.
            set
            {
                lowIndicatorImageURL = value;
                UpdateIndicatorImageURL(true, false);
            }
        }

        /// <summary>
        /// High indicator image URL.
        /// @since_tizen 6
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string HighIndicatorImageURL
        {
            get
            {
                return highIndicatorImageURL;
            }
            // Refreshes only the high side, so an explicitly set low image is not reset.
            set
            {
                highIndicatorImageURL = value;
                UpdateIndicatorImageURL(false, true);
            }
        }
    }
}
