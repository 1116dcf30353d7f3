using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Slider component class.
    /// </summary>
    public partial class Slider : Control
    {
        /// <summary>
        /// Detects drags on the thumb only; it is attached to thumbImage in
        /// InitializePanGestureDetector and detached in Dispose.
        /// </summary>
        private PanGestureDetector panGestureDetector;
        private EventHandler<PanGestureEventArgs> panGestureEventHandler;
        /// <summary>
        /// Always measured from the start of the loading track, not from the slider edge, so it
        /// equals the slided track length in pixels; pan deltas are added to it step by step.
        /// </summary>
        private float currentSlidedOffset; //record total sliding pixel length for both thumb and slidedTrack
        /// <summary>
        /// The event is used to identify moves to touching the TVImageSlider.
        /// </summary>
        public event EventHandler<PanGestureEventArgs> PanGestureEvent
        {
            // Subscribers are kept in panGestureEventHandler and are called from OnPanGestureEvent
            // for every Started, Continuing and Finished pan.
            add
            {
                panGestureEventHandler += value;
            }
            remove
            {
                panGestureEventHandler -= value;
            }
        }
        /// <summary>
        /// Payload of PanGestureEvent: the value the drag has reached and the gesture state it was
        /// reached in.
        /// </summary>
        public class PanGestureEventArgs : EventArgs
        {
            /// <summary>
            /// Already rounded and held within MinValue..MaxValue by CalculateCurrentValue.
            /// </summary>
            public int currentValue;
            public Gesture.StateType state;
        }
        /// <summary>
        /// A create function which uses to create a clone ImageSlider
        /// </summary>
        private static Slider CreateInstance()
        {
            // Uses the optional-attributes constructor with no attributes, so the slider starts
            // from an empty Attributes object.
            return new Slider();
        }
    }
}
