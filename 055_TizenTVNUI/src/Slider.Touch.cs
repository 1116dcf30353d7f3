/*
 * Moves the slider to a tapped point. A touch-down on the background track sets the thumb, slided
 * track, value and tooltip directly from the touch position. The offset stored in
 * currentSlidedOffset is the same one the pan gesture code continues from.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.NUI
{
    public partial class Slider : Control
    {
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            PointStateType state = e.Touch.GetState(0);
            // Only the first point's Down state acts; motion is handled by the pan detector on the
            // thumb.
            if (state == PointStateType.Down)
            {
                Vector2 pos = e.Touch.GetLocalPosition(0);
                if (pos != null)
                {
                    ChangeValueByTouch(pos);
                }
            }
            // Returning false leaves the touch unconsumed.
            return false;
        }

        /// <summary>
        /// Maps a position local to the background track onto the value range. Horizontal example:
        /// track length 860 (slider 1000, indicators 50, spacing 20), range 0 to 100, tap at x =
        /// 430: the value is (int)(430 / 860 * 100 + 0.5) + 0 = 50. A 40-wide thumb then goes to
        /// 430 + 20 - 20 = 430 in track-root coordinates.
        /// </summary>
        private void ChangeValueByTouch(Vector2 pos)
        {
            DirectionType curDirection = CurrentDirection();
            float spaceBetweenTrackAndIndicator = CurrentSpaceBetweenTrackAndIndicator();
            Size2D indicatorSize = CurrentIndicatorSize();
            TNLog.I("pos.X = " + pos.X + ", pos.Y = " + pos.Y + ", direction = " + curDirection.ToString());
            if (curDirection == DirectionType.Horizontal)
            {
                float curThumbHalfSizeWidth = thumbImage.Size2D.Width / 2f;
                currentSlidedOffset = pos.X;
                thumbImage.PositionX = currentSlidedOffset + spaceBetweenTrackAndIndicator - curThumbHalfSizeWidth;
                slidedTrack.SizeWidth = (int)(currentSlidedOffset);
                float trackLoadingWith = Size2D.Width - indicatorSize.Width * 2 - spaceBetweenTrackAndIndicator * 2;
                curValue = (int)((currentSlidedOffset / trackLoadingWith * (maxValue - minValue)) + 0.5f) + minValue;
                if (tooltip != null)
                {
                    if (stateTooltipTextCustomizedEnabled == false)
                    {
                        tooltip.Text = curValue.ToString();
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
                    // Adding the spacing converts from background-track to track-root coordinates,
                    // so the centred tooltip lands at 450 in the example.
                    tooltip.PositionX = currentSlidedOffset + spaceBetweenTrackAndIndicator;
                }
            }
            else
            {
                // Local Y grows downwards, so the offset is counted up from the bottom. A track
                // length of 600 and a tap at y = 150 give an offset of 450, and the 40-high thumb
                // goes to Y = -(450 - 20 + 20) = -450.
                float curThumbHalfSizeHeight = thumbImage.Size2D.Height / 2f;
                float trackLoadingHeight = Size2D.Height - indicatorSize.Height * 2 - spaceBetweenTrackAndIndicator * 2;
                currentSlidedOffset = trackLoadingHeight - pos.Y;
                thumbImage.PositionY = -(currentSlidedOffset - curThumbHalfSizeHeight + spaceBetweenTrackAndIndicator);
                slidedTrack.SizeHeight = (int)(currentSlidedOffset);
                curValue = (int)((currentSlidedOffset / trackLoadingHeight * (maxValue - minValue)) + 0.5f) + minValue;
                if (tooltip != null)
                {
                    if (stateTooltipTextCustomizedEnabled == false)
                    {
                        tooltip.Text = curValue.ToString();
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
                    tooltip.PositionY = -(currentSlidedOffset + spaceBetweenTrackAndIndicator);
                }
            }
        }
    }
}
