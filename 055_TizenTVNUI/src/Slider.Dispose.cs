/*
 * Handles attribute updates after construction and tears the slider down. OnUpdate runs the merge,
 * then the re-apply, then the value layout, in that order, whenever the base control passes in
 * slider attributes. An explicit Dispose detaches the pan detector and frame animation, unhooks
 * the handlers the slider subscribed to, removes and disposes each child view, then hands over to
 * the base class. The UI direction handler only records the new direction.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.NUI
{
    public partial class Slider : Control
    {
        /// <summary>
        /// Attribute sets of any other type are ignored. The order matters: UpdateAttributes must
        /// fill sliderAttrs before ApplyComponents reads it, and UpdateValue needs the sizes
        /// ApplyComponents has just set.
        /// </summary>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            Attributes attrsTemp = attrs as Attributes;
            if (attrsTemp != null)
            {
                TNLog.D("update with attributes");

                UpdateAttributes(attrsTemp);
                ApplyComponents();
                //Update Value
                UpdateValue();
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            // A second call returns at once.
            if (disposed)
            {
                return;
            }

            // Child views are released only on an explicit dispose; other dispose types go
            // straight to the base class.
            if (type == DisposeTypes.Explicit)
            {
                // The detector is detached from the thumb while the thumb still exists; the thumb
                // itself is disposed further down.
                if (thumbImage != null)
                {
                    panGestureDetector.Detach(thumbImage);
                }
                panGestureDetector.Detected -= OnPanGestureDetected;
                panGestureDetector.Dispose();

                // Clear animation object
                if (thumbAni != null)
                {
                    // The frames are cancelled and the animation is detached from the thumb before
                    // the thumb view is disposed.
                    thumbAni.Stop(Animation.EndActions.Cancel);
                    thumbAni.Detach();
                    thumbAni = null;
                }

                // Each view is removed from trackRootView before it is disposed, and its field is
                // nulled so that code checking for null skips it afterwards.
                if (bgTrack != null)
                {
                    bgTrack.TouchEvent -= OnTouchEvent;
                    trackRootView.Remove(bgTrack);
                    bgTrack.Dispose();
                    bgTrack = null;
                }
                if (loadingTrack != null)
                {
                    trackRootView.Remove(loadingTrack);
                    loadingTrack.Dispose();
                    loadingTrack = null;
                }
                if (slidedTrack != null)
                {
                    trackRootView.Remove(slidedTrack);
                    slidedTrack.Dispose();
                    slidedTrack = null;
                }
                if (thumbImage != null)
                {
                    trackRootView.Remove(thumbImage);
                    thumbImage.Dispose();
                    thumbImage = null;
                }
                if (tooltip != null)
                {
                    trackRootView.Remove(tooltip);
                    tooltip.Dispose();
                    tooltip = null;
                }

                if (textTopLeft != null)
                {
                    trackRootView.Remove(textTopLeft);
                    textTopLeft.Dispose();
                    textTopLeft = null;
                }
                if (textTopRight != null)
                {
                    trackRootView.Remove(textTopRight);
                    textTopRight.Dispose();
                    textTopRight = null;
                }
                if (textBottomLeft != null)
                {
                    trackRootView.Remove(textBottomLeft);
                    textBottomLeft.Dispose();
                    textBottomLeft = null;
                }
                if (textBottomRight != null)
                {
                    trackRootView.Remove(textBottomRight);
                    textBottomRight.Dispose();
                    textBottomRight = null;
                }

                // Removes the handlers added in Initialize, so no callback reaches a slider whose
                // views are gone.
                HoverEvent -= OnHoverEvent;
                FocusGained -= OnFocusGained;
                FocusLost -= OnFocusLost;
                UIDirectionChangedEvent -= OnUIDirectionChangedEvent;

                // The container views go last, after their children have been removed.
                DisposeView();
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Each indicator's content views are removed from their root before the root is removed
        /// from the slider.
        /// </summary>
        private void DisposeView()
        {
            if (trackRootView != null)
            {
                Remove(trackRootView);
                trackRootView.Dispose();
                trackRootView = null;
            }

            if (lowIndicatorImageView != null)
            {
                lowIndicatorRootView.Remove(lowIndicatorImageView);
                lowIndicatorImageView.Dispose();
                lowIndicatorImageView = null;
            }
            if (lowIndicatorTextView != null)
            {
                lowIndicatorRootView.Remove(lowIndicatorTextView);
                lowIndicatorTextView.Dispose();
                lowIndicatorTextView = null;
            }
            if (lowIndicatorRootView != null)
            {
                Remove(lowIndicatorRootView);
                lowIndicatorRootView.Dispose();
                lowIndicatorRootView = null;
            }

            if (highIndicatorImageView != null)
            {
                highIndicatorRootView.Remove(highIndicatorImageView);
                highIndicatorImageView.Dispose();
                highIndicatorImageView = null;
            }
            if (highIndicatorTextView != null)
            {
                highIndicatorRootView.Remove(highIndicatorTextView);
                highIndicatorTextView.Dispose();
                highIndicatorTextView = null;
            }
            if (highIndicatorRootView != null)
            {
                Remove(highIndicatorRootView);
                highIndicatorRootView.Dispose();
                highIndicatorRootView = null;
            }
        }

        /// <summary>
        /// Records a parent direction change only when it differs from the stored one. Nothing is
        /// laid out again here; the mirrored tooltip X in UpdateValueForOtherDirection takes effect
        /// on the next value update.
        /// </summary>
        private void OnUIDirectionChangedEvent(object sender, DirectionChangedEventArgs e)
        {
            if (uiDirection == e.ParentUIDirection)
            {
                return;
            }

            uiDirection = e.ParentUIDirection;
            TNLog.D("UIDirection callback, uiDirection = " + uiDirection.ToString());
        }
    }
}
