/*
 * Turns the current and loading values into pixel lengths and places the thumb and tooltip to
 * match. UpdateValue validates the values, resolves the layout settings and passes them to the
 * horizontal or vertical routine. CalculateCurrentValue works the other way, turning pan movement
 * into a new value. Both keep currentSlidedOffset equal to the slided track length, so a drag
 * continues from wherever the last update left the thumb.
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
        /// Lays out along the X axis. Example: slider 1000 wide, indicators 50, spacing 20, thumb
        /// 40 by 40, tooltip 80 by 60, tooltip gap 10, range 0 to 100, value 25. The track length
        /// is 860, the slided width is (int)(0.25 * 860 + 0.5) = 215, the thumb X is 215 - 20 + 20
        /// = 215, and the tooltip goes to (235, -60), above the thumb.
        /// </summary>
        private void UpdateValueForOnHorizontal(Size2D indicatorRootViewSize, float curSpaceBetweenTrackAndIndicator, float curSpaceBetweenThumbAndTooltip, Size2D curThumbSize, int curVal, int minVal, int maxVal, int loadingVal, bool isLoadingValueValid, float thick)
        {
            // Same length as the background track in UpdateTrackComponentObject; the two must
            // agree for the thumb to reach the track's ends.
            float trackLoadingWidth = Size2D.Width - indicatorRootViewSize.Width * 2 - curSpaceBetweenTrackAndIndicator * 2;

            float slidedTrackWidth = 0;
            {
                // The end values are set exactly, so rounding never leaves a gap at the minimum or
                // the maximum.
                if (curVal == minVal)
                {
                    slidedTrackWidth = 0;
                }
                else if (curVal == maxVal)
                {
                    slidedTrackWidth = trackLoadingWidth;
                }
                else
                {
                    // UpdateValue has already checked that minVal is below maxVal and curVal is in
                    // range, so the ratio lies between 0 and 1. Adding 0.5 before truncating
                    // rounds to the nearest pixel.
                    float percentage = Math.Abs((float)(curVal - minVal) / (float)(maxVal - minVal));
                    slidedTrackWidth = (int)(percentage * trackLoadingWidth + 0.5f);
                }
            }
            // The pan code continues from this offset.
            currentSlidedOffset = slidedTrackWidth;
            if (slidedTrack != null)
            {
                TNLog.D("slidedTrack, width = " + slidedTrackWidth + ", height = " + thick);
                slidedTrack.Size2D = new Size2D((int)slidedTrackWidth, (int)thick);
            }
            if (thumbImage != null)
            {
                // Subtracting half the thumb width centres the left-anchored thumb on the value
                // point. Adding the spacing moves from the background track's origin to the track
                // root's.
                thumbImage.Position = new Position(slidedTrackWidth - curThumbSize.Width / 2f + curSpaceBetweenTrackAndIndicator, 0, 0);
            }
            if (tooltip != null)
            {
                // Shows the number unless custom text is enabled. Custom mode without any text
                // shows an empty tooltip.
                if (stateTooltipTextCustomizedEnabled == false)
                {
                    tooltip.Text = curVal.ToString();
                }
                else
                {
                    if (tooltipText != null)
                    {
                        tooltip.Text = tooltipText;
                    }
                    else
                    {
                        tooltip.Text = string.Empty;
                    }
                }
                TooltipPosition curTooltipPosition = CurrentTooltipPosition();
                float tooltipWidth = tooltip.SizeWidth;
                float tooltipHeight = tooltip.SizeHeight;
                TNLog.D("tooltipWidth = " + tooltipWidth + ", tooltipHeight = " + tooltipHeight);
                // The tooltip pivots on its centre, so X is the value point itself.
                float posX = slidedTrackWidth + curSpaceBetweenTrackAndIndicator;
                float posY = 0;
                // Only Bottom places the tooltip below the thumb; every other position, including
                // Left and Right, puts it above. The offset is half the tooltip plus the gap plus
                // half the thumb: 30 + 10 + 20 = 60 in the example.
                if (curTooltipPosition == TooltipPosition.Bottom)
                {
                    posY = tooltipHeight / 2 + curSpaceBetweenThumbAndTooltip + curThumbSize.Height / 2f;
                }
                else
                {
                    posY = -tooltipHeight / 2 - curSpaceBetweenThumbAndTooltip - curThumbSize.Height / 2f;
                }
                tooltip.Position = new Position((int)posX, (int)posY, 0);
            }
            // An out-of-range loading value skips only the loading track; everything above has
            // already been placed.
            if (isLoadingValueValid)
            {
                float trackLoadingWidth2;
                {
                    // Same mapping and exact ends as the slided track, using the loading value.
                    if (loadingVal == minVal)
                    {
                        trackLoadingWidth2 = 0;
                    }
                    else if (loadingVal == maxVal)
                    {
                        trackLoadingWidth2 = trackLoadingWidth;
                    }
                    else
                    {
                        float percentage = Math.Abs((float)(loadingVal - minVal) / (float)(maxVal - minVal));
                        trackLoadingWidth2 = (int)(percentage * trackLoadingWidth + 0.5f);
                    }
                }
                if (loadingTrack != null)
                {
                    loadingTrack.Size2D = new Size2D((int)trackLoadingWidth2, (int)thick);
                }
            }
        }

        /// <summary>
        /// Vertical counterpart: lengths run up the height, so Y values are negated. Example:
        /// slider 600 high, indicator height 50, spacing 20 give a track length of 460. A value of
        /// 50 in 0 to 100 gives a slided height of 230 and, for a 40-high thumb, a thumb Y of -(230
        /// - 20 + 20) = -230.
        /// </summary>
        private void UpdateValueForOtherDirection(Size2D indicatorRootViewSize, float curSpaceBetweenTrackAndIndicator, float curSpaceBetweenThumbAndTooltip, Size2D curThumbSize, int curVal, int minVal, int maxVal, int loadingVal, bool isLoadingValueValid, float thick)
        {
            float trackLoadingHeight = Size2D.Height - indicatorRootViewSize.Height * 2 - curSpaceBetweenTrackAndIndicator * 2;

            float slidedTrackHeight = 0;
            {
                if (curVal == minVal)
                {
                    slidedTrackHeight = 0;
                }
                else if (curVal == maxVal)
                {
                    slidedTrackHeight = trackLoadingHeight;
                }
                else
                {
                    float percentage = Math.Abs((float)(curVal - minVal) / (float)(maxVal - minVal));
                    slidedTrackHeight = (int)(percentage * trackLoadingHeight + 0.5f);
                }
            }
            currentSlidedOffset = slidedTrackHeight;
            if (slidedTrack != null)
            {
                TNLog.D("slidedTrack, width = " + thick + ", height = " + slidedTrackHeight);
                slidedTrack.Size2D = new Size2D((int)thick, (int)slidedTrackHeight);
            }
            if (thumbImage != null)
            {
                thumbImage.Position = new Position(0, -(slidedTrackHeight - curThumbSize.Height / 2f + curSpaceBetweenTrackAndIndicator), 0);
            }
            if (tooltip != null)
            {
                if (stateTooltipTextCustomizedEnabled == false)
                {
                    tooltip.Text = curVal.ToString();
                }
                else
                {
                    if (tooltipText != null)
                    {
                        tooltip.Text = tooltipText;
                    }
                    else
                    {
                        tooltip.Text = string.Empty;
                    }
                }
                TooltipPosition curTooltipPosition = CurrentTooltipPosition();
                float tooltipWidth = tooltip.SizeWidth;
                float tooltipHeight = tooltip.SizeHeight;
                TNLog.D("tooltipWidth = " + tooltipWidth + ", tooltipHeight = " + tooltipHeight);
                float posX = 0;
                // The tooltip centre sits level with the value point.
                float posY = -(slidedTrackHeight + curSpaceBetweenTrackAndIndicator);
                // Only Left puts the tooltip on the left; any other position puts it on the right.
                if (curTooltipPosition == TooltipPosition.Left)
                {
                    posX = -tooltipWidth / 2 - curSpaceBetweenThumbAndTooltip - curThumbSize.Width / 2f;
                }
                else
                {
                    posX = tooltipWidth / 2 + curSpaceBetweenThumbAndTooltip + curThumbSize.Width / 2f;
                }
                // Right-to-left layouts mirror the side, so a Left tooltip moves to the right and
                // the reverse.
                if (uiDirection == UIDirection.RTL)
                {
                    //when RTL layout, invert axes x. 
                    TNLog.D("uiDirection == UIDirection.RTL, tooltip posX should reverse");
                    posX = -posX;
                }
                tooltip.Position = new Position((int)posX, (int)posY, 0);
            }
            if (isLoadingValueValid)
            {
                float trackLoadingHeight2;
                {
                    if (loadingVal == minVal)
                    {
                        trackLoadingHeight2 = 0;
                    }
                    else if (loadingVal == maxVal)
                    {
                        trackLoadingHeight2 = trackLoadingHeight;
                    }
                    else
                    {
                        float percentage = Math.Abs((float)(loadingVal - minVal) / (float)(maxVal - minVal));
                        trackLoadingHeight2 = (int)(percentage * trackLoadingHeight + 0.5f);
                    }
                }
                if (loadingTrack != null)
                {
                    loadingTrack.Size2D = new Size2D((int)thick, (int)trackLoadingHeight2);
                }
            }
        }

        /// <summary>
        /// Validates the stored values, then lays out along the current direction. It returns
        /// without changing any view when a value is unset, when min is not below max, or when the
        /// current value lies outside min to max. OnUpdate and every setter that affects size,
        /// spacing, tooltip or values call it.
        /// </summary>
        private void UpdateValue()
        {
            TNLog.D("update value");

            if (curValue == null || minValue == null || maxValue == null)
            {
                TNLog.E("Error! value is null.");
                return;
            }
            int curVal = curValue.Value;
            int minVal = minValue.Value;
            int maxVal = maxValue.Value;
            // An unset loading value counts as 0, which is in range only when min is at most 0 and
            // max at least 0.
            int loadingVal = 0;
            if (loadingValue != null)
            {
                loadingVal = loadingValue.Value;
            }
            TNLog.D("maxVal = " + maxVal + ", minVal = " + minVal);
            TNLog.D("curVal = " + curVal + ", loadingVal = " + loadingVal);
            // Requiring min strictly below max also keeps the later divisions by maxVal - minVal
            // away from zero.
            if (minVal >= maxVal)
            {
                TNLog.E("Error! min/max value is wrong.");
                return;
            }
            if (curVal < minVal || curVal > maxVal)
            {
                TNLog.E("Error! current value is wrong.");
                return;
            }
            if (sliderAttrs == null)
            {
                TNLog.D("slider attributes is null.");
                return;
            }
            bool isLoadingValueValid = false;
            // A bad loading value is only logged. It disables the loading track update, while the
            // thumb is still placed.
            if (loadingVal < minValue || loadingVal > maxValue)
            {
                TNLog.E("Error! loading value is wrong.");
            }
            else
            {
                isLoadingValueValid = true;
            }

            // current value
            Size2D curIndicatorSize = CurrentIndicatorSize();
            Size2D curThumbSize = CurrentThumbSize();
            float curSpaceBetweenTrackAndIndicator = CurrentSpaceBetweenTrackAndIndicator();
            float curSpaceBetweenThumbAndTooltip = CurrentSpaceBetweenThumbAndTooltip();
            float curTrackThick = CurrentTrackThick();
            DirectionType curDirection = CurrentDirection();
            if (curDirection == DirectionType.Horizontal)
            {
                UpdateValueForOnHorizontal(curIndicatorSize, curSpaceBetweenTrackAndIndicator, curSpaceBetweenThumbAndTooltip, curThumbSize, curVal, minVal, maxVal, loadingVal, isLoadingValueValid, curTrackThick);
            }
            else
            {
                UpdateValueForOtherDirection(curIndicatorSize, curSpaceBetweenTrackAndIndicator, curSpaceBetweenThumbAndTooltip, curThumbSize, curVal, minVal, maxVal, loadingVal, isLoadingValueValid, curTrackThick);
            }
        }

        /// <summary>
        /// Adds one pan displacement to the running offset, clamps it to the track, moves the
        /// thumb, slided track and tooltip, and returns the new value. Example: offset 400,
        /// displacement 30, track 860, range 0 to 100 give offset 430 and value (int)(430 / 860 *
        /// 100 + 0.5 + 0) = 50. Below 0 the result pins to min and above the track length to max,
        /// but the stored offset itself is kept unclamped.
        /// </summary>
        private int CalculateCurrentValue(float offsetX)
        {
            float spaceBetweenTrackAndIndicator = CurrentSpaceBetweenTrackAndIndicator();
            Size2D indicatorSize = CurrentIndicatorSize();
            DirectionType curDirection = CurrentDirection();
            if (curDirection == DirectionType.Horizontal)
            {
                // Horizontal displacement is added as it is; dragging right increases the value.
                currentSlidedOffset = currentSlidedOffset + offsetX;

                float trackLoadingWith = Size2D.Width - indicatorSize.Width * 2 - spaceBetweenTrackAndIndicator * 2;
                float curThumbHalfSizeWidth = thumbImage.Size2D.Width / 2f;
                if (currentSlidedOffset < 0)
                {
                    thumbImage.PositionX = spaceBetweenTrackAndIndicator - curThumbHalfSizeWidth;
                    slidedTrack.SizeWidth = 0.0f;
                    curValue = minValue;
                }
                else if (currentSlidedOffset > trackLoadingWith)
                {
                    thumbImage.PositionX = trackLoadingWith + spaceBetweenTrackAndIndicator - curThumbHalfSizeWidth;
                    slidedTrack.SizeWidth = trackLoadingWith;
                    curValue = maxValue;
                }
                else
                {
                    thumbImage.PositionX = currentSlidedOffset + spaceBetweenTrackAndIndicator - curThumbHalfSizeWidth;
                    slidedTrack.SizeWidth = (int)(currentSlidedOffset);
                    curValue = (int)((currentSlidedOffset / trackLoadingWith * (maxValue - minValue).Value) + 0.5f + minValue);
                }
                {
                    if (tooltip != null)
                    {
                        if (stateTooltipTextCustomizedEnabled == false)
                        {
                            tooltip.Text = curValue.Value.ToString();
                        }
                        else
                        {
                            if (tooltipText != null)
                            {
                                tooltip.Text = tooltipText;
                            }
                            else
                            {
                                tooltip.Text = string.Empty;
                            }
                        }
                        // The tooltip follows the clamped point, so it stops at the track ends
                        // together with the thumb.
                        if (currentSlidedOffset < 0)
                        {
                            tooltip.PositionX = spaceBetweenTrackAndIndicator;
                        }
                        else if (currentSlidedOffset > trackLoadingWith)
                        {
                            tooltip.PositionX = trackLoadingWith + spaceBetweenTrackAndIndicator;
                        }
                        else
                        {
                            tooltip.PositionX = currentSlidedOffset + spaceBetweenTrackAndIndicator;
                        }
                    }
                }
            }
            else
            {
                // Screen Y grows downwards while the vertical track grows upwards, so the
                // displacement is subtracted. Dragging up 30 pixels (Y = -30) adds 30 to the
                // offset.
                currentSlidedOffset = currentSlidedOffset - offsetX;
                float trackLoadingHeight = Size2D.Height - indicatorSize.Height * 2 - spaceBetweenTrackAndIndicator * 2;
                float curThumbHalfSizeHeight = thumbImage.Size2D.Height / 2f;
                if (currentSlidedOffset < 0)
                {
                    thumbImage.PositionY = -(spaceBetweenTrackAndIndicator - curThumbHalfSizeHeight);
                    slidedTrack.SizeHeight = 0.0f;
                    curValue = minValue;
                }
                else if (currentSlidedOffset > trackLoadingHeight)
                {
                    thumbImage.PositionY = -(trackLoadingHeight + spaceBetweenTrackAndIndicator - curThumbHalfSizeHeight);
                    slidedTrack.SizeHeight = trackLoadingHeight;
                    curValue = maxValue;
                }
                else
                {
                    thumbImage.PositionY = -(currentSlidedOffset - curThumbHalfSizeHeight + spaceBetweenTrackAndIndicator);
                    slidedTrack.SizeHeight = (int)(currentSlidedOffset);
                    curValue = (int)((currentSlidedOffset / trackLoadingHeight * (maxValue - minValue).Value) + 0.5f + minValue);
                }

                {
                    if (tooltip != null)
                    {
                        if (stateTooltipTextCustomizedEnabled == false)
                        {
                            tooltip.Text = curValue.Value.ToString();
                        }
                        else
                        {
                            if (tooltipText != null)
                            {
                                tooltip.Text = tooltipText;
                            }
                            else
                            {
                                tooltip.Text = string.Empty;
                            }
                        }
                        // Clamped in the same way as the thumb, with negative Y meaning up.
                        if (currentSlidedOffset < 0)
                        {
                            tooltip.PositionY = -spaceBetweenTrackAndIndicator;
                        }
                        else if (currentSlidedOffset > trackLoadingHeight)
                        {
                            tooltip.PositionY = -trackLoadingHeight - spaceBetweenTrackAndIndicator;
                        }
                        else
                        {
                            tooltip.PositionY = -currentSlidedOffset - spaceBetweenTrackAndIndicator;
                        }
                    }
                }
            }
            return curValue.Value;
        }

        /// <summary>
        /// Forwards the value and gesture state to PanGestureEvent subscribers; with no subscriber
        /// nothing happens.
        /// </summary>
        private void OnPanGestureEvent(object sender, PanGestureEventArgs e)
        {
            TNLog.I("on pan gesture move event");
            panGestureEventHandler?.Invoke(sender, e);
        }
    }
}
