/*
 * Implements the public side and teardown of a PIN entry control made of one or two rows of four
 * pin images, each holding an asterisk image that scales in when a digit is entered. The
 * constructor maps the style name to a row count and hands off to Initialize, which builds the
 * views, the per-pin animation players, a 200 ms timer and the key and vconf subscriptions.
 * OnUpdate merges incoming style attributes into the private Attributes store and then reapplies
 * every component from that store. Focus gain restyles the current pin, raises FocusChangedEvent,
 * starts the timer that opens the number pad and grabs the XF86More key, and focus loss undoes
 * these steps. Entered digits live in inputtedPins, with -1 for an empty slot, and ResetPins
 * returns everything to the first pin. Explicit Dispose releases resources with children before
 * their parents.
 */
#define TV_NUI_ERROR
#define TV_NUI_INFO
#define TV_NUI_DEBUG

using System;
using Tizen.TV.System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.NUI;

namespace Tizen.TV.NUI
{
    public partial class PinField : Control
    {
        /// <summary>
        /// Merged style values that OnUpdate accumulates through UpdateAttributes; the Apply
        /// methods read only from this store, not from the attributes passed to OnUpdate.
        /// </summary>
        private Attributes attributes = null;
        /// <summary>
        /// One slot per pin in row order, holding -1 for empty or 0 to 9 for an entered digit;
        /// GetInputtedPins and the completion event hand out this same array, so later edits and
        /// ResetPins show through to anyone holding it.
        /// </summary>
        private int[] inputtedPins;
        /// <summary>
        /// Centered parent of the row labels and row views; UpdateComponentsPosition recomputes its
        /// height, and the control's own height follows it.
        /// </summary>
        private View containerView;

        /// <summary>
        /// Set once the last pin receives a digit; while true, OnKeyEvent returns before looking at
        /// the key, and only ResetPins clears it.
        /// </summary>
        private bool isEventBlock = false;
        /// <summary>
        /// vconf key read by CheckNumberPadState and watched through NumberPadStateVConfCB; an int
        /// value of 1 means the number pad is shown.
        /// </summary>
        private const string numberPadKeyValue = "memory/function-osd/number_pad_show";

        /// <summary>
        /// Set by the Up key branch just before it focuses this control, so the following
        /// OnFocusGained skips starting the number pad timer; OnFocusGained clears it again.
        /// </summary>
        private bool isPinGainedFocusFromUpPress;
        /// <summary>
        /// One-shot 200 ms timer created in Initialize: started on focus gain and stopped on focus
        /// loss or after its first tick, which opens the number pad.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Passed to ShowNumberPad by the XF86More handler so the launch request carries it as
        /// launch_mode.
        /// </summary>
        private const string MOREKEY = "more_key";
        /// <summary>
        /// Pin index that was current before the latest key input;
        /// UpdatePinComponentStateByKeyInput compares it with focusedPinIndex to choose which
        /// asterisk to animate and which pin to shrink back.
        /// </summary>
        internal int previousFocusedIndex;
        /// <summary>
        /// Index of the pin that receives the next digit, from 0 to pin count minus one; it never
        /// advances past the last pin.
        /// </summary>
        internal int focusedPinIndex;
        /// <summary>
        /// Backing delegates for the three public events; the add and remove accessors below only
        /// combine into and out of these.
        /// </summary>
        internal EventHandler<PinInputEventArgs> pinInputHandler;
        internal EventHandler<PinInputCompletedEventArgs> pinInputCompletedHandler;
        internal EventHandler<FocusChangedEventArgs> focusChangedHandler;
        /// <summary>
        /// Font attributes applied to pin1LineLabel; ApplyPin1TextAttrs replaces this with a
        /// FontStyle result on each update, overwriting whatever Pin1LineTextProperty set.
        /// </summary>
        internal TextAttributes pin1LineProperty;
        internal TextAttributes pin2LineProperty;
        /// <summary>
        /// 1 or 2, fixed by the style chosen in the constructor; row count times numberOfPinsPerRow
        /// sizes every per-pin array.
        /// </summary>
        internal int numberOfRow;
        internal int numberOfPinsPerRow;
        /// <summary>
        /// Row holders, each 842 by 120, for the pin images; pins 0 to 3 sit in pin1LineView and
        /// any further pins in pin2LineView.
        /// </summary>
        private View pin1LineView;
        private View pin2LineView;
        /// <summary>
        /// Background image per pin, styled from PinBgImageAttrs by StateType;
        /// pinAsteriskImageArray[i] is added as a child of pinBgImageArray[i].
        /// </summary>
        internal ImageView[] pinBgImageArray;
        internal ImageView[] pinAsteriskImageArray;
        internal TextLabel pin1LineLabel;
        internal TextLabel pin2LineLabel;

        /// <summary>
        /// When true, SendFocusChangeEvent drops exactly one event and clears the flag.
        /// </summary>
        private bool isFocusChangedEventProcessed = false;

        /// <summary>
        /// One player per pin for each transition, each animating the Scale of a background or
        /// asterisk image; configured in ApplyAnimationAttrs and played by the key, focus and vconf
        /// handlers.
        /// </summary>
        internal AnimationPlayer[] selectedAniArray = null;
        internal AnimationPlayer[] normalAniArray = null;
        internal AnimationPlayer[] focusedAniArray = null;
        internal AnimationPlayer[] asteriskShowAniArray = null;
        internal AnimationPlayer[] asteriskHideAniArray = null;

        /// <summary>
        /// Attributes of the pin field.
        /// </summary>
        public class Attributes : Control.Attributes
        {
            /// <summary>
            /// Indexed by the numeric value of StateType, so entry 0 is Normal, 1 Focused and 2
            /// Selected, and the array needs at least three entries.
            /// </summary>
            public ImageAttributes[] PinBgImageAttrs = null;
            /// <summary>
            /// Entry 0 is used when isFromNormalToFocused is false, as in both calls shown, and
            /// entry 1 when it is true.
            /// </summary>
            public ImageAttributes[] PinAsteriskImageAttrs = null;
            /// <summary>
            /// One entry per pin; null entries are skipped, and only X lasts because
            /// UpdateComponentsPosition then resets each pin's Y to 0.
            /// </summary>
            public Position[] PinPosition = null;
            /// <summary>
            /// When non-null, ApplyPin1TextAttrs runs; its Position places the label and its
            /// Size.Width is the width used to measure the label's height.
            /// </summary>
            public TextAttributes Pin1LineTextAttrs = null;
            public TextAttributes Pin2LineTextAttrs = null;
            /// <summary>
            /// Not taken from input: UpdateAttributes replaces it with fixed values on every
            /// update.
            /// </summary>
            internal AnimationAttributes AnimationAttrs = null;
            internal ViewAttributes containViewAttrs = null;
            internal float? pinHeight = null;
            internal float? pinAreaHeight = null;
            /// <summary>
            /// enlargeState, highContrastState and textStyle feed FontStyle.GetAttribute for both
            /// labels; when unset they fall back to false, false and an empty string.
            /// </summary>
            internal bool? enlargeState = null;
            internal bool? highContrastState = null;
            internal string textStyle = null;

            public Attributes()
            {
            }

            /// <summary>
            /// Copy constructor: arrays are duplicated with Array.Clone, which is shallow, so the
            /// new arrays share their element objects with the source; other members are copied
            /// only when set, and a null source yields an empty instance.
            /// </summary>
            public Attributes(Attributes attrs) : base(attrs)
            {
                if (attrs == null)
                {
                    return;
                }

                if (attrs.PinBgImageAttrs != null)
                {
                    PinBgImageAttrs = attrs.PinBgImageAttrs.Clone() as ImageAttributes[];
                }

                if (attrs.PinAsteriskImageAttrs != null)
                {
                    PinAsteriskImageAttrs = attrs.PinAsteriskImageAttrs.Clone() as ImageAttributes[];
                }

                if (attrs.PinPosition != null)
                {
                    PinPosition = attrs.PinPosition.Clone() as Position[];
                }

                if (attrs.Pin1LineTextAttrs != null)
                {
                    Pin1LineTextAttrs = attrs.Pin1LineTextAttrs.Clone() as TextAttributes;
                }

                if (attrs.Pin2LineTextAttrs != null)
                {
                    Pin2LineTextAttrs = attrs.Pin2LineTextAttrs.Clone() as TextAttributes;
                }

                if (attrs.AnimationAttrs != null)
                {
                    AnimationAttrs = attrs.AnimationAttrs.Clone();
                }

                if (attrs.containViewAttrs != null)
                {
                    containViewAttrs = attrs.containViewAttrs.Clone();
                }

                if (attrs.pinHeight.HasValue)
                {
                    pinHeight = attrs.pinHeight;
                }

                if (attrs.pinAreaHeight.HasValue)
                {
                    pinAreaHeight = attrs.pinAreaHeight;
                }

                if (attrs.enlargeState.HasValue)
                {
                    enlargeState = attrs.enlargeState;
                }

                if (attrs.highContrastState.HasValue)
                {
                    highContrastState = attrs.highContrastState;
                }

                if (attrs.textStyle != null)
                {
                    textStyle = attrs.textStyle;
                }
            }

            /// <summary>
            /// Builds the copy through the copy constructor, so the result is a PinField.Attributes
            /// even though the return type is Control.Attributes.
            /// </summary>
            public override Control.Attributes Clone()
            {
                TNLog.D("Clone Attributes;");
                return new Attributes(this);
            }
        }

        /// <summary>
        /// pin type is required.
        /// </summary>
        public PinField(string style, int numberOfPinsPerRow = 4) : base(style)
        {
            TNLog.D($"style = {style}, numberOfPinsPerRow = {numberOfPinsPerRow}");

            // Creates the store that UpdateAttributes merges into; every Apply method dereferences
            // it.
            if (attributes == null)
            {
                attributes = new Attributes();
            }

            // Each accepted style fixes both the row count and 4 pins per row; any other name
            // throws ArgumentException before Initialize runs.
            switch (style)
            {
                case "C_PINFIELD1Line_White":
                {
                    Initialize(1, 4);
                    break;
                }
                case "C_PINFIELD2Line_White":
                {
                    Initialize(2, 4);
                    break;
                }
                default:
                {
                    throw new ArgumentException($"{style}is not supported.");
                }
            }
        }

        /// <summary>
        /// Event triggered when the pin field gets focused.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.system</feature>
        public event EventHandler<FocusChangedEventArgs> FocusChangedEvent
        {
            add
            {
                focusChangedHandler += value;
            }
            remove
            {
                focusChangedHandler -= value;
            }
        }

        /// <summary>
        /// Event triggered when receive number key value from number pad.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.system</feature>
        public event EventHandler<PinInputEventArgs> PinInputEvent
        {
            add
            {
                pinInputHandler += value;
            }

            remove
            {
                pinInputHandler -= value;
            }
        }

        /// <summary>
        /// Event triggered when whole pins inputs complete.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.system</feature>
        public event EventHandler<PinInputCompletedEventArgs> PinInputCompletedEvent
        {
            add
            {
                pinInputCompletedHandler += value;
            }

            remove
            {
                pinInputCompletedHandler -= value;
            }
        }

        /// <summary>
        /// Get all the pin value inputted by the user.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <returns>The interface array containing the inputted value of the pins. Value: 0 ~ 9. -1 means nothing inputted.</returns>
        /// <feature>http://tizen.org/feature/tv.system</feature>
        public int[] GetInputtedPins()
        {
            // Returns the live array rather than a copy: with 8 pins, entries 0 to 3 are the first
            // row and 4 to 7 the second, and empty slots hold -1.
            return inputtedPins;
        }

        /// <summary>
        /// Reset all the pins inputted
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.system</feature>
        public void ResetPins()
        {
            TNLog.D("reset pins");

            // Returning to pin 0 and clearing isEventBlock re-enables key input after a completed
            // entry.
            previousFocusedIndex = 0;
            focusedPinIndex = 0;
            isEventBlock = false;

            if (inputtedPins != null)
            {
                int length = inputtedPins.Length;
                for (int i = 0; i < length; i++)
                {
                    inputtedPins[i] = -1;
                }
            }
            // Reapplied after the index reset, so pin 0 gets the Selected or Focused image and
            // every asterisk is hidden at scale 0, since no pin lies before index 0.
            ApplyPinBgImageAttrs();
            ApplyPinAsteriskImageAttrs();

            //Update first pin focused/selected state.
            bool isNumberPadVisible = CheckNumberPadState();

            // Scale is set directly without animation: pin 0 gets 1.1 when the number pad is shown
            // and 1.15 otherwise, the same ratios UpdateAttributes gives the selected and focused
            // animations, and every other pin returns to 1.0.
            int pinBgImageCount = pinBgImageArray.Length;
            for (int i = 0; i < pinBgImageCount; i++)
            {
                if (i == 0)
                {
                    if (isNumberPadVisible)
                    {
                        pinBgImageArray[i].ScaleX = 1.1f;
                        pinBgImageArray[i].ScaleY = 1.1f;
                    }
                    else
                    {
                        pinBgImageArray[i].ScaleX = 1.15f;
                        pinBgImageArray[i].ScaleY = 1.15f;
                    }
                }
                else
                {
                    pinBgImageArray[i].ScaleX = 1.0f;
                    pinBgImageArray[i].ScaleY = 1.0f;
                }
            }
        }

        /// <summary>
        /// Set the first line text. (Include hint/subject/title according to UXR)
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.system</feature>
        public string Pin1LineText
        {
            set
            {
                // The label is null-checked, but the relayout still runs, so the control height
                // follows the new text measured through GetHeightForWidth.
                if (pin1LineLabel != null)
                {
                    pin1LineLabel.Text = value;
                }
                UpdateComponentsPosition();
            }
        }

        /// <summary>
        /// Set the second line text.(Include hint/subject/title according to UXR)
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.system</feature>
        public string Pin2LineText
        {
            set
            {
                // The single-row style has no pin2LineLabel, so there this setter only relayouts.
                if (pin2LineLabel != null)
                {
                    pin2LineLabel.Text = value;
                }
                UpdateComponentsPosition();
            }
        }

        /// <summary>
        /// Set the first line text attributes.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.system</feature>
        public TextAttributes Pin1LineTextProperty
        {
            get
            {
                return pin1LineProperty;
            }
            set
            {
                // Applied at once, but ApplyPin1TextAttrs replaces this value on the next OnUpdate
                // whenever Pin1LineTextAttrs is set.
                pin1LineProperty = value;
                ApplyAttributes(pin1LineLabel, pin1LineProperty);
            }
        }

        /// <summary>
        /// Set the second line text attributes.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.system</feature>
        public TextAttributes Pin2LineTextProperty
        {
            get
            {
                return pin2LineProperty;
            }
            set
            {
                // Same as the first line; with one row pin2LineLabel is null and ApplyAttributes
                // receives null.
                pin2LineProperty = value;
                ApplyAttributes(pin2LineLabel, pin2LineProperty);
            }
        }

        /// <summary>
        /// Focus event
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.system</feature>
        public override void OnFocusGained()
        {
            TNLog.I($"on focus gained, isPinGainedFocusFromUpPress = {isPinGainedFocusFromUpPress}");

            //We need to set the pin area as focused state
            UpdateFocusedPinBetweenNormalAndFocused(true);

            // Send focus event to client if someone subscribed to the event.
            SendFocusChangeEvent();

            // Focus reached through OnKeyEvent's Up branch does not auto-open the number pad; any
            // other focus gain starts the 200 ms timer whose tick calls ShowNumberPad.
            if (!isPinGainedFocusFromUpPress)
            {
                if (timer != null)
                {
                    timer.Start();
                }
            }

            // Cleared every time, so the Up suppression covers only the single focus change it
            // preceded.
            isPinGainedFocusFromUpPress = false;

            // The exclusive grab on XF86More lasts while focused; OnKeyEventFromWindow turns that
            // key into a number pad launch with launch_mode more_key.
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86More", TVKeyGrabModes.Exclusive);
        }

        /// <summary>
        /// Focus lost event
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.system</feature>
        public override void OnFocusLost()
        {
            TNLog.I("on focus lost");

            //We need to set the pin area as normal state
            UpdateFocusedPinBetweenNormalAndFocused(false);

            // Stopping here cancels a pending number pad launch when focus leaves within 200 ms.
            if (timer != null)
            {
                timer.Stop();
            }

            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86More", TVKeyGrabModes.Exclusive);
        }

        /// <summary>
        /// Update the attributes and apply them to the components.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <feature>http://tizen.org/feature/tv.system</feature>
        protected override void OnUpdate( Control.Attributes attrs )
        {
            // Attributes of any other type are ignored; matching ones are merged first, then every
            // component is restyled from the merged store.
            if (attrs as PinField.Attributes is PinField.Attributes _attrs)
            {
                UpdateAttributes( _attrs );
                ApplyComponents();
            }
        }

        /// <summary>
        /// Dispose this Pinfield instance.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <param name="type">The trigger of disposing.</param>
        /// <feature>http://tizen.org/feature/tv.system</feature>
        protected override void Dispose(DisposeTypes type)
        {
            // Repeat calls return at once.
            if (disposed)
            {
                return;
            }

            // Only explicit disposal hides the pad, drops the key grab and subscriptions and
            // releases the timer, animations and views; other dispose types go straight to the
            // base class.
            if (type == DisposeTypes.Explicit)
            {
                // When client disposed this instance, we need to hide the numberpad that show by us here,
                // and need to stop the Timer here as well.
                HideNumberPad();

                TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86More", TVKeyGrabModes.Exclusive);
                Tizen.NUI.Window.Instance.KeyEvent -= OnKeyEventFromWindow;

                // The tick handler is detached before the timer is stopped and disposed, and the
                // field is nulled so the null checks in OnFocusGained, OnFocusLost and OnTimerTick
                // skip it.
                if (timer != null)
                {
                    timer.Tick -= OnTimerTick;
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }

                // Arrays are released before DisposeOthers because DisposeArray2 removes pin
                // images through containerView, which DisposeOthers disposes.
                DisposeArray();
                DisposeOthers();

                base.KeyEvent -= OnKeyEvent;
                // Stops further NumberPadStateVConfCB calls once the views it restyles are being
                // released.
                Vconf.IgnoreKeyChanged(numberPadKeyValue, NumberPadStateVConfCB);
            }

            base.Dispose(type);
        }
        private void DisposeArray()
        {
            DisposeArray1();
            DisposeArray2();
        }

        /// <summary>
        /// Each player is stopped with Cancel before it is disposed, and each array field is nulled
        /// afterwards so a second pass skips it.
        /// </summary>
        private void DisposeArray1()
        {
            if (normalAniArray != null)
            {
                int aniArrayLength = normalAniArray.Length;
                for (int i = 0; i < aniArrayLength; i++)
                {
                    if (normalAniArray[i] != null)
                    {
                        normalAniArray[i].Stop(AnimationPlayer.EndActions.Cancel);
                        normalAniArray[i].Dispose();
                        normalAniArray[i] = null;
                    }
                }
                normalAniArray = null;
            }

            if (focusedAniArray != null)
            {
                int aniArrayLength = focusedAniArray.Length;
                for (int i = 0; i < aniArrayLength; i++)
                {
                    if (focusedAniArray[i] != null)
                    {
                        focusedAniArray[i].Stop(AnimationPlayer.EndActions.Cancel);
                        focusedAniArray[i].Dispose();
                        focusedAniArray[i] = null;
                    }
                }
                focusedAniArray = null;
            }

            if (selectedAniArray != null)
            {
                int aniArrayLength = selectedAniArray.Length;
                for (int i = 0; i < aniArrayLength; i++)
                {
                    if (selectedAniArray[i] != null)
                    {
                        selectedAniArray[i].Stop(AnimationPlayer.EndActions.Cancel);
                        selectedAniArray[i].Dispose();
                        selectedAniArray[i] = null;
                    }
                }
                selectedAniArray = null;
            }
        }

        private void DisposeArray2()
        {
            if (asteriskShowAniArray != null)
            {
                int aniArrayLength = asteriskShowAniArray.Length;
                for (int i = 0; i < aniArrayLength; i++)
                {
                    if (asteriskShowAniArray[i] != null)
                    {
                        asteriskShowAniArray[i].Stop(AnimationPlayer.EndActions.Cancel);
                        asteriskShowAniArray[i].Dispose();
                        asteriskShowAniArray[i] = null;
                    }
                }
                asteriskShowAniArray = null;
            }

            if (asteriskHideAniArray != null)
            {
                int aniArrayLength = asteriskHideAniArray.Length;
                for (int i = 0; i < aniArrayLength; i++)
                {
                    if (asteriskHideAniArray[i] != null)
                    {
                        asteriskHideAniArray[i].Stop(AnimationPlayer.EndActions.Cancel);
                        asteriskHideAniArray[i].Dispose();
                        asteriskHideAniArray[i] = null;
                    }
                }
                asteriskHideAniArray = null;
            }

            // Asterisks are removed from their background pins before pinBgImageArray is disposed
            // below, since the removal goes through those parents.
            if (pinAsteriskImageArray != null)
            {
                int viewArrayLength = pinAsteriskImageArray.Length;
                for (int i = 0; i < viewArrayLength; i++)
                {
                    if (pinAsteriskImageArray[i] != null)
                    {
                        pinBgImageArray[i].Remove(pinAsteriskImageArray[i]);
                        pinAsteriskImageArray[i].Dispose();
                        pinAsteriskImageArray[i] = null;
                    }
                }
                pinAsteriskImageArray = null;
            }

            // Background images are released last among the arrays, after their asterisk children.
            if (pinBgImageArray != null)
            {
                int viewArrayLength = pinBgImageArray.Length;
                for (int i = 0; i < viewArrayLength; i++)
                {
                    if (pinBgImageArray[i] != null)
                    {
                        containerView.Remove(pinBgImageArray[i]);
                        pinBgImageArray[i].Dispose();
                        pinBgImageArray[i] = null;
                    }
                }
                pinBgImageArray = null;
            }
        }

        /// <summary>
        /// Labels and row views are released before containerView, which is removed from this
        /// control and disposed last.
        /// </summary>
        private void DisposeOthers()
        {
            if (pin1LineLabel != null)
            {
                pin1LineView.Remove(pin1LineLabel);
                pin1LineLabel.Dispose();
                pin1LineLabel = null;
            }

            if (pin1LineView != null)
            {
                containerView.Remove(pin1LineView);
                pin1LineView.Dispose();
                pin1LineView = null;
            }

            if (pin2LineLabel != null)
            {
                pin2LineView.Remove(pin2LineLabel);
                pin2LineLabel.Dispose();
                pin2LineLabel = null;
            }

            if (pin2LineView != null)
            {
                containerView.Remove(pin2LineView);
                pin2LineView.Dispose();
                pin2LineView = null;
            }

            if (containerView != null)
            {
                this.Remove(containerView);
                containerView.Dispose();
                containerView = null;
            }
        }
    }
}
