/*
 * Implements a TV PIN-entry control: a Popup holding a contents label and either one row of four
 * digit boxes under a body label or two rows of four under two line labels. Digit keys fill
 * inputtedPins, advance focusedPinIndex and animate boxes and asterisks; filling the last box
 * blocks input and reports whether the entry matches the saved setting (four boxes) or the first
 * row matches the second (eight). OnUpdate merges styling into one Attributes store, which
 * ApplyComponents applies before resizing the popup. An external number pad, opened by timer,
 * Return, touch or the More key, reports its visibility through Vconf, which picks each focused
 * box's Focused or Selected look.
 */
#define TV_NUI_ERROR
#define TV_NUI_INFO
#define TV_NUI_DEBUG

using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV;
using Tizen.TV.Application;
using Tizen.TV.Application.Utility;
using Tizen.TV.Application.Window;
using Tizen.TV.NUI;
using Tizen.TV.System;
using Tizen.TV.System.Information;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The control's only direct child is the Popup. Focus on the control itself means a box is
    /// active, and focus on the popup means one of its buttons is, which is why Down moves focus to
    /// the popup and Up moves it back here.
    /// </summary>
    public class PinPopup : Control
    {
        /// <summary>
        /// Values double as indexes into Attributes.PinBgImageAttrs: Normal 0, Focused 1, Selected
        /// 2. That array therefore needs three entries whenever the Selected look can be reached.
        /// </summary>
        private enum StateType { Normal = 0, Focused, Selected };

        /// <summary>
        /// Per-transition animation settings for the digit boxes and their asterisks. A null field
        /// leaves the matching duration or scale target unconfigured in ApplyAnimationAttrs.
        /// </summary>
        public class AnimationAttributes
        {
            public uint? NormalAniDuration = null;
            public float? NormalAniScaleRatio = null;
            public uint? FocusedAniDuration = null;
            public float? FocusedAniScaleRatio = null;
            public uint? SelectedAniDuration = null;
            public float? SelectedAniScaleRatio = null;
            public uint? ShowAsteriskAniDuration = null;
            public float? ShowAsteriskAniScaleRatio = null;
            public uint? HideAsteriskAniDuration = null;
            public float? HideAsteriskAniScaleRatio = null;

            public AnimationAttributes()
            {
            }

            /// <summary>
            /// Copies every field from attrs. A null source yields an instance with all fields
            /// null, the same as the parameterless constructor.
            /// </summary>
            public AnimationAttributes(AnimationAttributes attrs)
            {
                if (attrs == null)
                {
                    return;
                }

                NormalAniDuration = attrs.NormalAniDuration;
                NormalAniScaleRatio = attrs.NormalAniScaleRatio;
                FocusedAniDuration = attrs.FocusedAniDuration;
                FocusedAniScaleRatio = attrs.FocusedAniScaleRatio;
                SelectedAniDuration = attrs.SelectedAniDuration;
                SelectedAniScaleRatio = attrs.SelectedAniScaleRatio;
                ShowAsteriskAniDuration = attrs.ShowAsteriskAniDuration;
                ShowAsteriskAniScaleRatio = attrs.ShowAsteriskAniScaleRatio;
                HideAsteriskAniDuration = attrs.HideAsteriskAniDuration;
                HideAsteriskAniScaleRatio = attrs.HideAsteriskAniScaleRatio;
            }

            /// <summary>
            /// Returns an independent copy through the copy constructor; all fields are nullable
            /// value types, so nothing is shared with the source.
            /// </summary>
            public virtual AnimationAttributes Clone()
            {
                return new AnimationAttributes(this);
            }
        }

        /// <summary>
        /// Styling for the control. PinBgImageAttrs is indexed by StateType, PinAsteriskImageAttrs
        /// uses entry 0 for the normal look and entry 1 for the focused look, and PinPosition is
        /// indexed by box, so it must be at least as long as the pin count.
        /// </summary>
        public class Attributes : Control.Attributes
        {
            public ImageAttributes[] PinBgImageAttrs = null;
            public ImageAttributes[] PinAsteriskImageAttrs = null;
            public Position[] PinPosition = null;
            public TextAttributes ContentsTextAttrs = null;
            public TextAttributes BodyTextAttrs = null;
            public TextAttributes Pin1LineTextAttrs = null;
            public TextAttributes Pin2LineTextAttrs = null;
            public AnimationAttributes AnimationAttrs = null;

            /// <summary>
            /// Internal layout values can be set only from within the assembly. Each stays null
            /// until supplied, and the text apply steps then fall back to false for the two states
            /// and an empty style name.
            /// </summary>
            internal ViewAttributes containViewAttrs = null;
            internal float? pinHeight = null;
            internal float? pinAreaHeight = null;
            internal bool? enlargeState = null;
            internal bool? highContrastState = null;
            internal string textStyle = null;

            public Attributes()
            {
            }

            /// <summary>
            /// Copy constructor used by Clone. Array.Clone gives new arrays whose ImageAttributes
            /// and Position elements are still shared with attrs, while the text, animation and
            /// container attributes get their own Clone copies; null or unset fields of attrs stay
            /// null here.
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

                if (attrs.ContentsTextAttrs != null)
                {
                    ContentsTextAttrs = attrs.ContentsTextAttrs.Clone() as TextAttributes;
                }

                if (attrs.BodyTextAttrs != null)
                {
                    BodyTextAttrs = attrs.BodyTextAttrs.Clone() as TextAttributes;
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
            /// Returns the full copy built by the copy constructor, typed as the base class to
            /// satisfy the override.
            /// </summary>
            public override Control.Attributes Clone()
            {
                TNLog.D("Clone Attributes;");
                return new Attributes(this);
            }
        }

        /// <summary>
        /// Backing delegates for the four public events. The event accessors only combine and
        /// remove handlers, and the raising code checks for null before invoking.
        /// </summary>
        private EventHandler<PinInputEventArgs> pinInputHandler;
        private EventHandler<PinInputCompletedEventArgs> pinInputCompletedHandler;
        private EventHandler<ButtonClickEventArgs> buttonClickHandler;
        private EventHandler<FocusChangedEventArgs> focusChangedHandler;

        /// <summary>
        /// Text attributes last applied to each label. ApplyComponents regenerates them from
        /// FontStyle whenever the matching Attrs are set, overwriting values assigned through the
        /// public properties.
        /// </summary>
        private TextAttributes contentsProperty;
        private TextAttributes bodyProperty;
        private TextAttributes pin1LineProperty;
        private TextAttributes pin2LineProperty;

        /// <summary>
        /// One or two rows, fixed by the constructor. The pin count is numberOfRow *
        /// numberOfPinsPerRow, so 4 or 8 with the supported styles.
        /// </summary>
        private int numberOfRow;
        private int numberOfPinsPerRow;
        /// <summary>
        /// Index last reported as a focus origin. Pins and buttons share one index space: pins are
        /// 0 to n-1 and button b is n+b, so with 4 pins the second button is 5.
        /// </summary>
        private int previousFocusedIndex;
        private int focusedPinIndex;
        /// <summary>
        /// One slot per box, -1 meaning empty and 0 to 9 a stored digit. GetInputtedPins hands out
        /// this same array.
        /// </summary>
        private int[] inputtedPins;
        /// <summary>
        /// Height of the contents text as LineCount * PointSize, or 0 when that text is empty. Set
        /// by UpdateComponentsPosition and added into the body label's Y and the container height.
        /// </summary>
        private float contentsTextHeight;

        /// <summary>
        /// View tree: popup &gt; containerView &gt; contentLabelView &gt; contentLabel. The body
        /// label (one row) sits in containerView, while pin1LineLabel hangs under contentLabel and
        /// pin2LineLabel under pin1LineLabel. Each box image is a child of its row label and each
        /// asterisk a child of its box.
        /// </summary>
        private View containerView;
        private ImageView[] pinBgImageArray;
        private ImageView[] pinAsteriskImageArray;
        private View contentLabelView;
        private TextLabel contentLabel;
        private TextLabel bodyLabel;
        private TextLabel pin1LineLabel;
        private TextLabel pin2LineLabel;
        private Popup popup;

        /// <summary>
        /// Vconf key whose integer is 1 while the number pad is shown. CheckNumberPadState reads it
        /// on demand and NumberPadStateVConfCB is notified when it changes.
        /// </summary>
        private const string numberPadKeyValue = "memory/function-osd/number_pad_show";
        /// <summary>
        /// Set by the Up key just before focus moves here, so the next OnFocusGained skips the
        /// number-pad timer for that one focus gain.
        /// </summary>
        private bool isPinGainedFocusFromUpPress;
        /// <summary>
        /// 200 ms timer started when the control gains focus. OnTimerTick launches the number pad
        /// and stops it, and OnFocusLost stops it if focus leaves first.
        /// </summary>
        private Timer timer;

        private Attributes attributes = null;
        /// <summary>
        /// One animation player per box for each transition. All are created in Initialize,
        /// configured by ApplyAnimationAttrs and released in DisposeArray1 and DisposeArray2.
        /// </summary>
        private AnimationPlayer[] selectedAniArray = null;
        private AnimationPlayer[] normalAniArray = null;
        private AnimationPlayer[] focusedAniArray = null;
        private AnimationPlayer[] asteriskShowAniArray = null;
        private AnimationPlayer[] asteriskHideAniArray = null;
        /// <summary>
        /// True after the last box is filled. OnKeyEvent then ignores every key press until
        /// ResetPins clears it, so the completion event fires once per entry.
        /// </summary>
        private bool isEventBlock = false;
        /// <summary>
        /// Set when OnButtonFocusChangedEvent has already reported focus returning from a button to
        /// a pin, so the next pin-side SendFocusChangeEvent is skipped instead of sending a second
        /// event.
        /// </summary>
        private bool isFocusChangedEventProcessed = false;

        /// <summary>
        /// System setting key that SaveInputtedPins writes and GetPinsFromVconf reads.
        /// </summary>
        private static readonly SystemSettingsKey pinKey = SystemSettingsKey.TvInputPin1;

        /// <summary>
        /// Layout constants in pixels. The title area totals 136 and the button area 160, so
        /// ApplyComponents makes the popup 296 taller than the container, and the popup minimum
        /// size adds the same 296.
        /// </summary>
        private readonly float pinFieldInnerGabHeight = 8.0f;
        private readonly float pinFieldAreaHeight = 120.0f;
        private readonly float contentsViewPaddingHeight = 16.0f;
        private readonly float pinFieldPaddingHeight = 16.0f;
        private readonly float popupTitleAreaHeight = 48f + 88f;
        private readonly float popupButtonAreaHeight = 48f + 56f + 56f;
        private readonly float popupShadowAreaHeight = 48f;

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

        public event EventHandler<ButtonClickEventArgs> ButtonClickEvent
        {
            add
            {
                buttonClickHandler += value;
            }
            remove
            {
                buttonClickHandler -= value;
            }
        }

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
        /// A focus move in the shared index space: pins 0 to n-1, button b as n+b.
        /// </summary>
        public class FocusChangedEventArgs : EventArgs
        {
            public int FromIndex;
            public int ToIndex;
        }

        public class ButtonClickEventArgs : View.KeyEventArgs
        {
            public int ButtonIndex;
        }

        /// <summary>
        /// PinNumber is the digit just stored at PinIndex, captured before focus advances.
        /// </summary>
        public class PinInputEventArgs : EventArgs
        {
            public int PinIndex;
            public int PinNumber;
            public int NumberOfPinsPerRow;
            public int NumberOfPins;
        }

        /// <summary>
        /// AreInputtedPinsCorrect is true when four boxes match the last four digits of the saved
        /// setting, or when the two rows of an eight-box entry hold the same digits.
        /// </summary>
        public class PinInputCompletedEventArgs : EventArgs
        {
            public bool AreInputtedPinsCorrect;
        }

        /// <summary>
        /// Default layout: one row of four boxes.
        /// </summary>
        public PinPopup()
        {
            if (attributes == null)
            {
                attributes = new Attributes();
            }

            Initialize(1, 4);
        }

        /// <summary>
        /// Only the two styles below are accepted, giving one or two rows of four boxes; any other
        /// style throws ArgumentException.
        /// </summary>
        public PinPopup(string style, int numberOfPinsPerRow = 4) : base(style)
        {
            TNLog.D("style = " + style + ", numberOfPinsPerRow = " + numberOfPinsPerRow);

            if (attributes == null)
            {
                attributes = new Attributes();
            }

            switch (style)
            {
                case "C_PIN1Line_White":
                    Initialize(1, 4);
                    break;
                case "C_PIN2Line_White":
                    Initialize(2, 4);
                    break;
                default:
                    throw new ArgumentException(style + "is not supported.");
            }
        }

        /// <summary>
        /// Returns the live array, not a copy: empty slots are -1, and later input or ResetPins
        /// changes what the caller holds.
        /// </summary>
        public int[] GetInputtedPins()
        {
            return inputtedPins;
        }

        /// <summary>
        /// Reads the stored PIN string and maps each character c to c - '0', so "00001234" becomes
        /// {0,0,0,0,1,2,3,4}. Characters other than digits give values outside 0 to 9.
        /// </summary>
        public int[] GetSavedPins()
        {
            var pinsStr = GetPinsFromVconf();
            TNLog.I("pins.Length = " + pinsStr.Length);

            var pinsInt = new int[pinsStr.Length];

            for (int i = 0; i < pinsStr.Length; i++)
            {
                pinsInt[i] = pinsStr[i] - '0';
                TNLog.I("i = " + i);
            }

            return pinsInt;
        }

        /// <summary>
        /// Stores four '0' characters followed by the digits of the first four boxes, so pins
        /// 1,2,3,4 are saved as "00001234". UpdatePinByNumberKeyInput later compares a four-box
        /// entry with the last four characters of that value.
        /// </summary>
        public void SaveInputtedPins()
        {
            string str = new string('0', 4);

            for (int i = 0; i < 4; i++)
            {
                str += (char)(inputtedPins[i] + '0');
            }

            SystemSettings.SetValueString(pinKey, str);
        }

        /// <summary>
        /// Passed by OnKeyEventFromWindow so ShowNumberPad adds the launch_mode extra.
        /// </summary>
        private const string MOREKEY = "more_key";

        /// <summary>
        /// Returns the control to an empty entry: focus on box 0, input unblocked, all slots -1,
        /// images restyled, then box 0 scaled directly to 1.1 while the number pad is shown or 1.05
        /// otherwise, and every other box set to 1.0 without animation. isEventBlock keeps
        /// rejecting keys after a completed entry until this runs.
        /// </summary>
        public void ResetPins()
        {
            TNLog.D("reset pins");

            previousFocusedIndex = 0;
            focusedPinIndex = 0;
            isEventBlock = false;

            if (inputtedPins != null)
            {
                var count = inputtedPins.Length;
                for (int i = 0; i < count; ++i)
                {
                    inputtedPins[i] = -1;
                }
            }

            // Both apply calls read focusedPinIndex, so it must already be 0 here to give box 0
            // the Focused or Selected look and hide every asterisk.
            ApplyPinBgImageAttrs();
            ApplyPinAsteriskImageAttrs();

            var isShow = CheckNumberPadState();
            var pinCount = pinBgImageArray.Length;
            for (int i = 0; i < pinCount; i++)
            {
                if (i == 0)
                {
                    if (isShow)
                    {
                        pinBgImageArray[i].ScaleX = 1.1f;
                        pinBgImageArray[i].ScaleY = 1.1f;
                    }
                    else
                    {
                        pinBgImageArray[i].ScaleX = 1.05f;
                        pinBgImageArray[i].ScaleY = 1.05f;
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
        /// Write-only; forwarded to the inner popup's title.
        /// </summary>
        public string TitleText
        {
            set
            {
                TNLog.D("value = " + value);
                if (popup != null)
                {
                    popup.TitleText = value;
                }
            }
        }

        /// <summary>
        /// Re-measures the labels through UpdateComponentsPosition but does not call
        /// ApplyComponents, so the container and popup heights keep their previous values until the
        /// next ApplyComponents.
        /// </summary>
        public string BodyText
        {
            set
            {
                TNLog.I("value = " + value);
                if (bodyLabel != null)
                {
                    bodyLabel.Text = value;
                }
                UpdateComponentsPosition();
            }
        }

        /// <summary>
        /// Measures first so contentsTextHeight reflects the new text; ApplyComponents then uses
        /// that height to offset the body label and recompute the container and popup heights.
        /// </summary>
        public string ContentsText
        {
            set
            {
                TNLog.I("value = " + value);
                if (contentLabel != null)
                {
                    contentLabel.Text = value;
                }
                UpdateComponentsPosition();
                ApplyComponents();
            }
        }

        /// <summary>
        /// Same order as ContentsText: measure, then re-apply so the height sum sees the new line
        /// count.
        /// </summary>
        public string Pin1LineText
        {
            set
            {
                TNLog.I("value = " + value);
                if (pin1LineLabel != null)
                {
                    pin1LineLabel.Text = value;
                }
                UpdateComponentsPosition();
                ApplyComponents();
            }
        }

        /// <summary>
        /// Same measure-then-apply order as Pin1LineText, for the second row's label.
        /// </summary>
        public string Pin2LineText
        {
            set
            {
                TNLog.I("value = " + value);
                if (pin2LineLabel != null)
                {
                    pin2LineLabel.Text = value;
                }
                UpdateComponentsPosition();
                ApplyComponents();
            }
        }

        /// <summary>
        /// Accepts 1 through 3 only; 0, negatives and 4 or more throw ArgumentException before the
        /// popup is touched.
        /// </summary>
        public int ButtonCount
        {
            set
            {
                if (value <= 0 || value >= 4)
                {
                    throw new ArgumentException("UX principle doesn't allow more than 4 button or less than 0 button");
                }
                popup.ButtonCount = value;
            }
        }

        /// <summary>
        /// Index and text pass straight to the inner popup, so its range handling applies.
        /// </summary>
        public void SetButtonText(int index, string text)
        {
            popup.SetButtonText(index, text);
        }

        public string GetButtonText(int index)
        {
            return popup.GetButtonText(index);
        }

        /// <summary>
        /// Sets only the first button's text; does nothing once the popup has been disposed.
        /// </summary>
        [global::System.Obsolete("Please do not use! This will be deprecated! Please use SetButtonText API"), global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public string ButtonText
        {
            set
            {
                TNLog.D("value = " + value);

                if (popup != null)
                {
                    popup.SetButtonText(0, value);
                }
            }
        }

        /// <summary>
        /// Setting applies immediately to the contents label, but a later ApplyComponents with
        /// ContentsTextAttrs set replaces it with a FontStyle result.
        /// </summary>
        public TextAttributes ContentsTextProperty
        {
            set
            {
                contentsProperty = value;
                ApplyAttributes(contentLabel, contentsProperty);
            }
            get
            {
                return contentsProperty;
            }
        }

        /// <summary>
        /// Applies immediately to the body label; ApplyComponents overwrites it when BodyTextAttrs
        /// is set.
        /// </summary>
        public TextAttributes BodyTextProperty
        {
            set
            {
                bodyProperty = value;
                ApplyAttributes(bodyLabel, bodyProperty);
            }
            get
            {
                return bodyProperty;
            }
        }

        /// <summary>
        /// Applies immediately; ApplyComponents overwrites it when Pin1LineTextAttrs is set.
        /// </summary>
        public TextAttributes Pin1LineTextProperty
        {
            set
            {
                pin1LineProperty = value;
                ApplyAttributes(pin1LineLabel, pin1LineProperty);
            }
            get
            {
                return pin1LineProperty;
            }
        }

        /// <summary>
        /// Applies immediately; ApplyComponents overwrites it when Pin2LineTextAttrs is set.
        /// </summary>
        public TextAttributes Pin2LineTextProperty
        {
            set
            {
                pin2LineProperty = value;
                ApplyAttributes(pin2LineLabel, pin2LineProperty);
            }
            get
            {
                return pin2LineProperty;
            }
        }

        /// <summary>
        /// Gives the focused box the Focused look and animation and reports the focus change, then
        /// starts the 200 ms number-pad timer unless focus came from the Up key. The flag is
        /// cleared on every gain, and the More key is grabbed so OnKeyEventFromWindow receives it
        /// while this control has focus.
        /// </summary>
        public override void OnFocusGained()
        {
            TNLog.I("on focus gained, isPinGainedFocusFromUpPress = " + isPinGainedFocusFromUpPress);
            UpdateFocusedPinBetweenNormalAndFocused(true);
            SendFocusChangeEvent(false);

            if (isPinGainedFocusFromUpPress == false)
            {
                if (timer != null)
                {
                    timer.Start();
                }
            }
            isPinGainedFocusFromUpPress = false;

            TVWindow.GrabKey(Window.Instance, "XF86More", TVKeyGrabModes.OnTopPositionGrab);
        }

        /// <summary>
        /// Stopping the timer keeps the number pad from opening when focus leaves within the 200
        /// ms.
        /// </summary>
        public override void OnFocusLost()
        {
            TNLog.I("on focus lost");

            if (timer != null)
            {
                timer.Stop();
            }

            TVWindow.UnGrabKey(Window.Instance, "XF86More", TVKeyGrabModes.OnTopPositionGrab);
        }

        /// <summary>
        /// Attributes of other types are ignored; matching ones are merged into the stored set and
        /// then applied in full.
        /// </summary>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            Attributes attributes = attrs as Attributes;

            if (attributes != null)
            {
                TNLog.D("update with attributes");
                UpdateAttributes(attributes);
                ApplyComponents();
            }
        }

        /// <summary>
        /// Only explicit disposal releases resources: it pauses the number pad, drops the key grab
        /// and the window, timer, key and Vconf subscriptions, then disposes animations, images and
        /// labels. base.Dispose runs in both cases, and the disposed flag turns repeat calls into
        /// no-ops.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                HideNumberPad();

                TVWindow.UnGrabKey(Window.Instance, "XF86More", TVKeyGrabModes.OnTopPositionGrab);
                Window.Instance.KeyEvent -= OnKeyEventFromWindow;

                if (timer != null)
                {
                    timer.Tick -= OnTimerTick;
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }

                // Arrays go first because the boxes are removed from containerView, which
                // DisposeOthers then disposes and sets to null.
                DisposeArray();
                DisposeOthers();
                KeyEvent -= OnKeyEvent;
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
        /// Stops each box-scale player with Cancel before disposing it, then drops the arrays so
        /// later code sees null.
        /// </summary>
        private void DisposeArray1()
        {
            if (normalAniArray != null)
            {
                int normalAniArraySize = normalAniArray.Length;
                for (int i = 0; i < normalAniArraySize; i++)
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
                int focusedAniArraySize = focusedAniArray.Length;
                for (int i = 0; i < focusedAniArraySize; i++)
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
                int selectedAniArraySize = selectedAniArray.Length;
                for (int i = 0; i < selectedAniArraySize; i++)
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

        /// <summary>
        /// Asterisks are removed from their boxes first, because pinBgImageArray must still be
        /// populated to reach each parent; the boxes are then removed from containerView.
        /// </summary>
        private void DisposeArray2()
        {
            if (asteriskShowAniArray != null)
            {
                int asteriskShowAniArraySize = asteriskShowAniArray.Length;
                for (int i = 0; i < asteriskShowAniArraySize; i++)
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
                int asteriskHideAniArraySize = asteriskHideAniArray.Length;
                for (int i = 0; i < asteriskHideAniArraySize; i++)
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

            if (pinAsteriskImageArray != null)
            {
                int pinAsteriskImageArraySize = pinAsteriskImageArray.Length;
                for (int i = 0; i < pinAsteriskImageArraySize; i++)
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

            if (pinBgImageArray != null)
            {
                int pinBgImageArraySize = pinBgImageArray.Length;
                for (int i = 0; i < pinBgImageArraySize; i++)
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
        /// Disposes children before parents: contentLabel from its holder view, the labels and
        /// holder from containerView, then containerView from the popup, and finally the popup from
        /// this control after its handlers are detached.
        /// </summary>
        private void DisposeOthers()
        {
            if (contentLabel != null)
            {
                contentLabelView.Remove(contentLabel);
                contentLabel.Dispose();
                contentLabel = null;
            }

            if (bodyLabel != null)
            {
                containerView.Remove(bodyLabel);
                bodyLabel.Dispose();
                bodyLabel = null;
            }

            if (pin1LineLabel != null)
            {
                containerView.Remove(pin1LineLabel);
                pin1LineLabel.Dispose();
                pin1LineLabel = null;
            }

            if (pin2LineLabel != null)
            {
                containerView.Remove(pin2LineLabel);
                pin2LineLabel.Dispose();
                pin2LineLabel = null;
            }

            if (contentLabelView != null)
            {
                containerView.Remove(contentLabelView);
                contentLabelView.Dispose();
                contentLabelView = null;
            }

            if (containerView != null)
            {
                containerView.TouchEvent -= OnTouchEvent;
                popup.Remove(containerView);
                containerView.Dispose();
                containerView = null;
            }

            if (popup != null)
            {
                popup.FocusGained -= OnButtonFocusGained;
                popup.PopupEvent -= OnButtonClickEvent;
                popup.FocusChangedEvent -= OnButtonFocusChangedEvent;
                Remove(popup);
                popup.Dispose();
                popup = null;
            }
        }

        /// <summary>
        /// Sends a launch request for the application named in ApplicationId with type NUM_PIN and
        /// tts skip. With the more_key name it also adds launch_mode. Only LaunchRejectedException
        /// is caught and logged.
        /// </summary>
        private void ShowNumberPad(string keyName = "")
        {
            try
            {
                var reqData = new Tizen.Applications.AppControl();

                if (reqData != null)
                {
                    reqData.ApplicationId = "org.tizen.function-osd";
                    reqData.ExtraData?.Add("type", "NUM_PIN");
                    reqData.ExtraData?.Add("tts", "skip");

                    if (keyName == MOREKEY)
                    {
                        TNLog.I("keyName = more_key");
                        reqData.ExtraData?.Add("launch_mode", keyName);
                    }

                    Tizen.Applications.AppControl.SendLaunchRequest(reqData);
                }

                TNLog.I("show number pad");
            }
            catch (Tizen.Applications.Exceptions.LaunchRejectedException e)
            {
                TNLog.E("Applications.Exceptions.LaunchRejectedException = " + e);
            }
        }

        /// <summary>
        /// Pauses the application that ShowNumberPad launches; explicit Dispose calls this.
        /// Exceptions other than LaunchRejectedException propagate.
        /// </summary>
        private void HideNumberPad()
        {
            try
            {
                AppManagerExtension.PauseApp("org.tizen.function-osd");
                TNLog.I("hide number pad");
            }
            catch (Tizen.Applications.Exceptions.LaunchRejectedException e)
            {
                TNLog.E("Applications.Exceptions.LaunchRejectedException = " + e);
            }
        }

        /// <summary>
        /// Builds the whole view tree, the per-box arrays and animation players, and hooks the
        /// window, key and Vconf notifications; every other method assumes this has run. Example:
        /// two rows of 4 give 8 slots, with boxes 0 to 3 under pin1LineLabel and 4 to 7 under
        /// pin2LineLabel. A non-positive per-row count falls back to 4.
        /// </summary>
        private void Initialize(int numberOfRow, int numberOfPinsPerRow)
        {
            TNLog.D("initial components, numberOfRow = " + numberOfRow + ", numberOfPinsPerRow = " + numberOfPinsPerRow);

            this.numberOfRow = numberOfRow;

            if (numberOfPinsPerRow <= 0)
            {
                numberOfPinsPerRow = 4;
            }
            this.numberOfPinsPerRow = numberOfPinsPerRow;
            previousFocusedIndex = 0;
            focusedPinIndex = 0;
            base.Focusable = true;
            isEventBlock = false;
            Name = "PinPopup";
            isPinGainedFocusFromUpPress = false;

            /// Timer for open number-pad when there is no response for any key. 200 ms.
            timer = new Timer(200);
            // The tick handler stops the timer itself, so each Start yields at most one launch.
            timer.Tick += OnTimerTick;
            /// Popup
            popup = new Popup("C_PopupBasic_WhiteBottom")
            {
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                ButtonCount = 1,
                FocusedButtonIndex = 0,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent
            };
            // Button clicks and button focus are relayed. The popup's FocusChangedEvent is
            // subscribed only while focus is on the buttons; see SendFocusChangeEvent.
            popup.PopupEvent += OnButtonClickEvent;
            popup.FocusGained += OnButtonFocusGained;
            Add(popup);

            containerView = new View()
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopCenter,
                PivotPoint = PivotPoint.TopCenter,
            };
            popup.Add(containerView);
            containerView.RaiseToTop();
            containerView.TouchEvent += OnTouchEvent;

            // Holds contentLabel 20 pixels (padding 16 + 4) below the container top.
            // UpdateComponentsPositionForContentsText sizes it to the text width and
            // contentsTextHeight.
            contentLabelView = new View
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopCenter,
                PivotPoint = PivotPoint.TopCenter,
                Position2D = new Position2D(0, ((int)contentsViewPaddingHeight + 4))
            };
            containerView.Add(contentLabelView);

            contentLabel = new TextLabel()
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                MultiLine = true,
                HorizontalAlignment = HorizontalAlignment.Center,
                MatchSystemLanguageDirection = true
            };
            contentLabelView.Add(contentLabel);
 
            // One row: the body label anchors all boxes. Two rows: each line label hangs from the
            // bottom-centre of the label above it, so the second row moves down when the first
            // grows.
            if (numberOfRow == 1)
            {
                bodyLabel = new TextLabel()
                {
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.TopCenter,
                    PivotPoint = PivotPoint.TopCenter,
                    MultiLine = true,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    MatchSystemLanguageDirection = true
                };
                containerView.Add(bodyLabel);
            }
            else if (numberOfRow == 2)
            {
                pin1LineLabel = new TextLabel()
                {
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.BottomCenter,
                    PivotPoint = PivotPoint.TopCenter,
                    MultiLine = true,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    MatchSystemLanguageDirection = true
                };
                contentLabel.Add(pin1LineLabel);

                pin2LineLabel = new TextLabel()
                {
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.BottomCenter,
                    PivotPoint = PivotPoint.TopCenter,
                    MultiLine = true,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    MatchSystemLanguageDirection = true
                };
                pin1LineLabel.Add(pin2LineLabel);
            }

            int numberOfPins = this.numberOfRow * this.numberOfPinsPerRow;
            inputtedPins = new int[numberOfPins];
            pinBgImageArray = new ImageView[numberOfPins];
            pinAsteriskImageArray = new ImageView[numberOfPins];
            normalAniArray = new AnimationPlayer[numberOfPins];
            focusedAniArray = new AnimationPlayer[numberOfPins];
            selectedAniArray = new AnimationPlayer[numberOfPins];
            asteriskShowAniArray = new AnimationPlayer[numberOfPins];
            asteriskHideAniArray = new AnimationPlayer[numberOfPins];

            for (int i = 0; i < numberOfPins; i++)
            {
                inputtedPins[i] = -1;
                // The box pivot is its centre and its origin is the bottom-centre of its row
                // label, which is why ApplyPinPositionAttrs adds half the image height to Y.
                pinBgImageArray[i] = new ImageView()
                {
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.BottomCenter,
                    PivotPoint = PivotPoint.Center
                };

                if (numberOfRow == 1)
                {
                    bodyLabel.Add(pinBgImageArray[i]);
                }
                else if (numberOfRow == 2)
                {
                    // The split at 4 fixes four boxes per row in the two-row layout.
                    if (i < 4)
                    {
                        pin1LineLabel.Add(pinBgImageArray[i]);
                    }
                    else
                    {
                        pin2LineLabel.Add(pinBgImageArray[i]);
                    }
                }
                pinBgImageArray[i].RaiseToTop();

                // The asterisk is centred inside its box and moves with it as a child.
                pinAsteriskImageArray[i] = new ImageView()
                {
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.Center,
                    PivotPoint = PivotPoint.Center
                };
                pinBgImageArray[i].Add(pinAsteriskImageArray[i]);
                pinAsteriskImageArray[i].RaiseToTop();

                normalAniArray[i] = new AnimationPlayer(AnimatorType.NUIAnimator);
                focusedAniArray[i] = new AnimationPlayer(AnimatorType.NUIAnimator);
                selectedAniArray[i] = new AnimationPlayer(AnimatorType.NUIAnimator);
                asteriskShowAniArray[i] = new AnimationPlayer(AnimatorType.NUIAnimator);
                asteriskHideAniArray[i] = new AnimationPlayer(AnimatorType.NUIAnimator);
            }

            // Initial text attributes come from the current system enlarge and high-contrast
            // settings. Later ApplyComponents passes use the values stored in Attributes instead,
            // defaulting to false.
            bool enlargeState = SystemProperty.Instance.Enlarge;
            bool highContrastState = SystemProperty.Instance.HighContrast;

            contentsProperty = FontStyle.GetAttribute("R_BLACKTEXT_BODY1", "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);
            bodyProperty = FontStyle.GetAttribute("R_BLACKTEXT_BODY1", "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);
            pin1LineProperty = FontStyle.GetAttribute("R_BLACKTEXT_BODY1", "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);
            pin2LineProperty = FontStyle.GetAttribute("R_BLACKTEXT_BODY1", "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);

            // Window key events are watched for the More key, the control's own KeyEvent handles
            // digits, navigation, Return and BackSpace, and the Vconf callback follows number-pad
            // visibility. Explicit Dispose detaches all three.
            Tizen.NUI.Window.Instance.KeyEvent += OnKeyEventFromWindow;
            KeyEvent += OnKeyEvent;
            Vconf.NotifyKeyChanged(numberPadKeyValue, NumberPadStateVConfCB, IntPtr.Zero);
        }

        /// <summary>
        /// Runs only while focus is on the popup's buttons. A non-negative ToIndex is reported as a
        /// button after the pins (4 pins and button 1 give 5). A negative ToIndex means focus left
        /// the buttons: it is reported as returning to focusedPinIndex, the handler unsubscribes
        /// itself and sets isFocusChangedEventProcessed so OnFocusGained does not send the same
        /// move again. With no subscribers nothing is updated.
        /// </summary>
        private void OnButtonFocusChangedEvent(object sender, Popup.FocusChangedEventArgs e)
        {
            if (focusChangedHandler != null)
            {
                int numberOfPins = 0;

                if (inputtedPins != null)
                {
                    numberOfPins = inputtedPins.Length;
                }

                FocusChangedEventArgs focusChangedEventArgs = new FocusChangedEventArgs()
                {
                    FromIndex = previousFocusedIndex
                };

                if (e.ToIndex >= 0)
                {
                    focusChangedEventArgs.ToIndex = numberOfPins + e.ToIndex;
                }
                else
                {
                    focusChangedEventArgs.ToIndex = focusedPinIndex;

                    popup.FocusChangedEvent -= OnButtonFocusChangedEvent;
                    isFocusChangedEventProcessed = true;
                }

                previousFocusedIndex = focusChangedEventArgs.ToIndex;

                focusChangedHandler(this, focusChangedEventArgs);
            }
        }

        /// <summary>
        /// Merges attrs into the stored set: each non-null or set field replaces the stored one, so
        /// a partial update keeps earlier values. Arrays are new copies whose elements are shared,
        /// as in the Attributes copy constructor.
        /// </summary>
        private void UpdateAttributes(Attributes attrs)
        {
            TNLog.D("update Attributes");

            if (attrs == null)
            {
                return;
            }

            if (attrs.PinBgImageAttrs != null)
            {
                attributes.PinBgImageAttrs = attrs.PinBgImageAttrs.Clone() as ImageAttributes[];
            }

            if (attrs.PinAsteriskImageAttrs != null)
            {
                attributes.PinAsteriskImageAttrs = attrs.PinAsteriskImageAttrs.Clone() as ImageAttributes[];
            }

            if (attrs.PinPosition != null)
            {
                attributes.PinPosition = attrs.PinPosition.Clone() as Position[];
            }

            if (attrs.ContentsTextAttrs != null)
            {
                attributes.ContentsTextAttrs = attrs.ContentsTextAttrs.Clone() as TextAttributes;
            }

            if (attrs.BodyTextAttrs != null)
            {
                attributes.BodyTextAttrs = attrs.BodyTextAttrs.Clone() as TextAttributes;
            }

            if (attrs.Pin1LineTextAttrs != null)
            {
                attributes.Pin1LineTextAttrs = attrs.Pin1LineTextAttrs.Clone() as TextAttributes;
            }

            if (attrs.Pin2LineTextAttrs != null)
            {
                attributes.Pin2LineTextAttrs = attrs.Pin2LineTextAttrs.Clone() as TextAttributes;
            }

            if (attrs.AnimationAttrs != null)
            {
                attributes.AnimationAttrs = attrs.AnimationAttrs.Clone();
            }

            if (attrs.containViewAttrs != null)
            {
                attributes.containViewAttrs = attrs.containViewAttrs.Clone();
            }

            if (attrs.pinHeight.HasValue)
            {
                attributes.pinHeight = attrs.pinHeight;
            }

            if (attrs.pinAreaHeight.HasValue)
            {
                attributes.pinAreaHeight = attrs.pinAreaHeight;
            }

            if (attrs.enlargeState.HasValue)
            {
                attributes.enlargeState = attrs.enlargeState;
            }

            if (attrs.highContrastState.HasValue)
            {
                attributes.highContrastState = attrs.highContrastState;
            }

            if (attrs.textStyle != null)
            {
                attributes.textStyle = attrs.textStyle;
            }
        }

        /// <summary>
        /// Applies every stored attribute group, then recomputes the container height from the row
        /// labels' line counts. Example for one row with a two-line body at PointSize 28 and no
        /// contents text: 16 + 56 + 8 + 120 + 16 + 0 + 48 = 264, and the popup becomes 136 + 264 +
        /// 160 = 560 high. The text steps run first so PointSize is current when the sum reads it.
        /// </summary>
        private void ApplyComponents()
        {
            TNLog.D("apply components");

            ApplyContainerViewAttrs();
            ApplyContentsTextAttrs();
            ApplyBodyTextAttrs();
            ApplyPin1TextAttrs();
            ApplyPin2TextAttrs();
            ApplyPinPositionAttrs();
            ApplyPinBgImageAttrs();
            ApplyPinAsteriskImageAttrs();
            ApplyAnimationAttrs();

            float newHeight = 0;

            if (numberOfRow == 1)
            {
                newHeight = contentsViewPaddingHeight + bodyLabel.LineCount * bodyLabel.PointSize + pinFieldInnerGabHeight + pinFieldAreaHeight + pinFieldPaddingHeight + contentsTextHeight + popupShadowAreaHeight;
            }
            else if (numberOfRow == 2)
            {
                // Two rows repeat the label, gap and field terms for each row with an extra
                // padding between them, and add no shadow term.
                newHeight = contentsViewPaddingHeight + pin1LineLabel.LineCount * pin1LineLabel.PointSize + pinFieldInnerGabHeight + pinFieldAreaHeight + contentsViewPaddingHeight + pin2LineLabel.LineCount * pin2LineLabel.PointSize + pinFieldInnerGabHeight + pinFieldAreaHeight + contentsViewPaddingHeight + pinFieldPaddingHeight + contentsTextHeight;
            }
            containerView.SizeHeight = newHeight;
            popup.Size = new Size(popup.Size.Width, popupTitleAreaHeight + newHeight + popupButtonAreaHeight);
        }

        /// <summary>
        /// Each box's players get their duration and scale target from the same AnimationAttrs.
        /// Normal uses an Out curve, Focused Elastic, and Selected and both asterisk animations
        /// Basic. Scale Z is 0, and durations are narrowed from uint to int.
        /// </summary>
        private void ApplyAnimationAttrs()
        {
            if (attributes.AnimationAttrs == null)
            {
                return;
            }

            TNLog.D("apply animation");

            int pinBgImageCount = pinBgImageArray.Length;
            for (int i = 0; i < pinBgImageCount; i++)
            {
                if (attributes.AnimationAttrs.NormalAniDuration.HasValue)
                {
                    int NormalAniDuration = (int)attributes.AnimationAttrs.NormalAniDuration.Value;
                    normalAniArray[i].Duration = NormalAniDuration;
                }

                if (attributes.AnimationAttrs.NormalAniScaleRatio.HasValue)
                {
                    float NormalAniScaleRatio = attributes.AnimationAttrs.NormalAniScaleRatio.Value;
                    normalAniArray[i].AnimateTo(pinBgImageArray[i], "Scale", new Vector3(NormalAniScaleRatio, NormalAniScaleRatio, 0.0f), AnimationCurve.Out);
                }

                if (attributes.AnimationAttrs.FocusedAniDuration.HasValue)
                {
                    int FocusedAniDuration = (int)attributes.AnimationAttrs.FocusedAniDuration.Value;
                    focusedAniArray[i].Duration = FocusedAniDuration;
                }

                if (attributes.AnimationAttrs.FocusedAniScaleRatio.HasValue)
                {
                    float FocusedAniScaleRatio = attributes.AnimationAttrs.FocusedAniScaleRatio.Value;
                    focusedAniArray[i].AnimateTo(pinBgImageArray[i], "Scale", new Vector3(FocusedAniScaleRatio, FocusedAniScaleRatio, 0.0f), AnimationCurve.Elastic);
                }

                if (attributes.AnimationAttrs.SelectedAniDuration.HasValue)
                {
                    int SelectedAniDuration = (int)attributes.AnimationAttrs.SelectedAniDuration.Value;
                    selectedAniArray[i].Duration = SelectedAniDuration;
                }

                if (attributes.AnimationAttrs.SelectedAniScaleRatio.HasValue)
                {
                    float SelectedAniScaleRatio = attributes.AnimationAttrs.SelectedAniScaleRatio.Value;
                    selectedAniArray[i].AnimateTo(pinBgImageArray[i], "Scale", new Vector3(SelectedAniScaleRatio, SelectedAniScaleRatio, 0.0f), AnimationCurve.Basic);
                }

                if (attributes.AnimationAttrs.ShowAsteriskAniDuration.HasValue)
                {
                    int ShowAsteriskAniDuration = (int)attributes.AnimationAttrs.ShowAsteriskAniDuration.Value;
                    asteriskShowAniArray[i].Duration = ShowAsteriskAniDuration;
                }

                if (attributes.AnimationAttrs.ShowAsteriskAniScaleRatio.HasValue)
                {
                    float ShowAsteriskAniScaleRatio = attributes.AnimationAttrs.ShowAsteriskAniScaleRatio.Value;
                    asteriskShowAniArray[i].AnimateTo(pinAsteriskImageArray[i], "Scale", new Vector3(ShowAsteriskAniScaleRatio, ShowAsteriskAniScaleRatio, 0.0f), AnimationCurve.Basic);
                }

                if (attributes.AnimationAttrs.HideAsteriskAniDuration.HasValue)
                {
                    int HideAsteriskAniDuration = (int)attributes.AnimationAttrs.HideAsteriskAniDuration.Value;
                    asteriskHideAniArray[i].Duration = HideAsteriskAniDuration;
                }

                if (attributes.AnimationAttrs.HideAsteriskAniScaleRatio.HasValue)
                {
                    float HideAsteriskAniScaleRatio = attributes.AnimationAttrs.HideAsteriskAniScaleRatio.Value;
                    asteriskHideAniArray[i].AnimateTo(pinAsteriskImageArray[i], "Scale", new Vector3(HideAsteriskAniScaleRatio, HideAsteriskAniScaleRatio, 0.0f), AnimationCurve.Basic);
                }
            }
        }

        /// <summary>
        /// A set Size resizes the container and raises the popup minimum to that size plus the 296
        /// pixels of title and button areas, so 1200x400 gives a minimum of 1200x696; fractions are
        /// truncated. Only the Y of Position is applied.
        /// </summary>
        private void ApplyContainerViewAttrs()
        {
            if (attributes.containViewAttrs == null)
            {
                return;
            }

            TNLog.D("apply containerView");

            if (attributes.containViewAttrs.Size != null)
            {
                int width = (int)attributes.containViewAttrs.Size.Width;
                int height = (int)attributes.containViewAttrs.Size.Height;

                containerView.Size2D = new Size2D(width, height);
                popup.MinimumSize = new Size2D(width, height + (int)(popupTitleAreaHeight + popupButtonAreaHeight));
            }

            if (attributes.containViewAttrs.Position != null)
            {
                float posX = attributes.containViewAttrs.Position.X;
                float posY = attributes.containViewAttrs.Position.Y;
                containerView.PositionY = posY;
            }
        }

        /// <summary>
        /// Gives the focused box the Selected look while the number pad is shown and Focused
        /// otherwise; every other box gets Normal.
        /// </summary>
        private void ApplyPinBgImageAttrs()
        {
            if (attributes.PinBgImageAttrs == null || pinBgImageArray == null)
            {
                return;
            }

            var isShow = CheckNumberPadState();
            var pinCount = pinBgImageArray.Length;
            TNLog.D("apply pinBgImage, count = " + pinCount);

            for (int i = 0; i < pinCount; i++)
            {
                if (i == focusedPinIndex)
                {
                    if (isShow)
                    {
                        UpdatePinBgImageBetweenStates(i, StateType.Selected);
                    }
                    else
                    {
                        UpdatePinBgImageBetweenStates(i, StateType.Focused);
                    }
                }
                else
                {
                    UpdatePinBgImageBetweenStates(i, StateType.Normal);
                }
            }
        }

        /// <summary>
        /// With focus on the last box every asterisk is shown, otherwise only those before
        /// focusedPinIndex: focus on box 2 of 4 shows asterisks 0 and 1. All of them use entry 0 of
        /// PinAsteriskImageAttrs.
        /// </summary>
        private void ApplyPinAsteriskImageAttrs()
        {
            if (attributes.PinAsteriskImageAttrs == null)
            {
                return;
            }

            int pinAsteriskImageCount = pinAsteriskImageArray.Length;
            TNLog.D("apply pinAsterishImage, count = " + pinAsteriskImageCount);

            for (int i = 0; i < pinAsteriskImageCount; i++)
            {
                if (focusedPinIndex == pinAsteriskImageCount - 1)
                {
                    UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, true);
                }
                else
                {
                    if (i < focusedPinIndex)
                    {
                        UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, true);
                    }
                    else
                    {
                        UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Requires PinBgImageAttrs[0].Size and one PinPosition entry per box. Y is shifted by half
        /// the normal image height because the box pivot is its centre: height 80 and position
        /// (100, 10) put the centre at (100, 50). Null entries keep the previous position, and the
        /// labels are re-measured afterwards.
        /// </summary>
        private void ApplyPinPositionAttrs()
        {
            if (attributes.PinPosition == null)
            {
                return;
            }

            int pinCount = pinBgImageArray.Length;

            TNLog.D("count = " + pinCount);

            float imageHeight = attributes.PinBgImageAttrs[0].Size.Height / 2;

            for (int i = 0; i < pinCount; i++)
            {
                if (attributes.PinPosition[i] != null)
                {
                    float posX = attributes.PinPosition[i].X;
                    float posY = attributes.PinPosition[i].Y + imageHeight;

                    pinBgImageArray[i].Position = new Position(posX, posY, 0);
                }
            }

            UpdateComponentsPosition();
        }

        /// <summary>
        /// Width and position come from ContentsTextAttrs, while the font attributes are rebuilt
        /// from FontStyle using the stored textStyle, enlarge and high-contrast values.
        /// </summary>
        private void ApplyContentsTextAttrs()
        {
            if (attributes.ContentsTextAttrs == null || contentLabel == null)
            {
                return;
            }

            if (attributes.ContentsTextAttrs.Size != null)
            {
                float width = attributes.ContentsTextAttrs.Size.Width;
                contentLabel.SizeWidth = width;
            }

            if (attributes.ContentsTextAttrs.Position != null)
            {
                float posX = attributes.ContentsTextAttrs.Position.X;
                float posY = attributes.ContentsTextAttrs.Position.Y;
                contentLabel.Position = new Position(posX, posY, 0);
            }

            bool enlargeState = false;
            if (attributes.enlargeState.HasValue)
            {
                enlargeState = attributes.enlargeState.Value;
            }

            bool highContrastState = false;
            if (attributes.highContrastState.HasValue)
            {
                highContrastState = attributes.highContrastState.Value;
            }

            string style = string.Empty;
            if (attributes.textStyle != null)
            {
                style = attributes.textStyle;
            }

            TNLog.I("style = " + style + ", enlargeState = " + enlargeState + ", highContrastState = " + highContrastState);
            contentsProperty = FontStyle.GetAttribute(style, "Normal", enlargeState,
                          EnlargeType.TextOnly, highContrastState);
            ApplyAttributes(contentLabel, contentsProperty);
        }

        private void ApplyBodyTextAttrs()
        {
            if (attributes.BodyTextAttrs == null || bodyLabel == null)
            {
                return;
            }

            if (attributes.BodyTextAttrs.Size != null)
            {
                float width = attributes.BodyTextAttrs.Size.Width;
                bodyLabel.SizeWidth = width;
            }

            if (attributes.BodyTextAttrs.Position != null)
            {
                float posX = attributes.BodyTextAttrs.Position.X;
                // The body label is pushed down by the contents text height plus 30, so longer
                // contents text moves the row of boxes down with it.
                float posY = attributes.BodyTextAttrs.Position.Y + contentsTextHeight + 30;
                bodyLabel.Position = new Position(posX, posY, 0);
            }

            bool enlargeState = false;
            if (attributes.enlargeState.HasValue)
            {
                enlargeState = attributes.enlargeState.Value;
            }

            bool highContrastState = false;
            if (attributes.highContrastState.HasValue)
            {
                highContrastState = attributes.highContrastState.Value;
            }

            string style = string.Empty;
            if (attributes.textStyle != null)
            {
                style = attributes.textStyle;
            }

            TNLog.I("style = " + style + ", enlargeState = " + enlargeState + ", highContrastState = " + highContrastState);
            bodyProperty = FontStyle.GetAttribute(style, "Normal", enlargeState,
                          EnlargeType.TextOnly, highContrastState);
            ApplyAttributes(bodyLabel, bodyProperty);
        }

        /// <summary>
        /// Only font attributes are applied here; the line label's size and position come from
        /// UpdateComponentsPositionFor2Line.
        /// </summary>
        private void ApplyPin1TextAttrs()
        {
            if (attributes.Pin1LineTextAttrs == null || pin1LineLabel == null)
            {
                return;
            }

            bool enlargeState = false;
            if (attributes.enlargeState.HasValue)
            {
                enlargeState = attributes.enlargeState.Value;
            }

            bool highContrastState = false;
            if (attributes.highContrastState.HasValue)
            {
                highContrastState = attributes.highContrastState.Value;
            }

            string style = string.Empty;
            if (attributes.textStyle != null)
            {
                style = attributes.textStyle;
            }

            TNLog.I("style = " + style + ", enlargeState = " + enlargeState + ", highContrastState = " + highContrastState);
            pin1LineProperty = FontStyle.GetAttribute(style, "Normal", enlargeState,
                          EnlargeType.TextOnly, highContrastState);
            ApplyAttributes(pin1LineLabel, pin1LineProperty);
        }

        /// <summary>
        /// Font-only counterpart of ApplyPin1TextAttrs for the second row's label.
        /// </summary>
        private void ApplyPin2TextAttrs()
        {
            if (attributes.Pin2LineTextAttrs == null || pin2LineLabel == null)
            {
                return;
            }

            bool enlargeState = false;
            if (attributes.enlargeState.HasValue)
            {
                enlargeState = attributes.enlargeState.Value;
            }

            bool highContrastState = false;
            if (attributes.highContrastState.HasValue)
            {
                highContrastState = attributes.highContrastState.Value;
            }

            string style = string.Empty;
            if (attributes.textStyle != null)
            {
                style = attributes.textStyle;
            }

            TNLog.I("style = " + style + ", enlargeState = " + enlargeState + ", highContrastState = " + highContrastState);
            pin2LineProperty = FontStyle.GetAttribute(style, "Normal", enlargeState,
                          EnlargeType.TextOnly, highContrastState);
            ApplyAttributes(pin2LineLabel, pin2LineProperty);
        }

        /// <summary>
        /// Focus moving from a box to a button: the focused box returns to Normal and a
        /// pin-to-button event is sent.
        /// </summary>
        private void OnButtonFocusGained(object sender, EventArgs e)
        {
            TNLog.D("on button focus gained");
            UpdateFocusedPinBetweenNormalAndFocused(false);
            SendFocusChangeEvent(true);
        }

        /// <summary>
        /// Only ButtonClicked popup events are forwarded, carrying the popup's button index.
        /// </summary>
        private void OnButtonClickEvent(object sender, Popup.PopupEventArgs e)
        {
            TNLog.D("on buttom click event");

            if (e.PopupEventType == Popup.EventType.ButtonClicked)
            {
                TNLog.D("on buttom click event, call buttonClickHandler");

                ButtonClickEventArgs buttonClickEventArgs = new ButtonClickEventArgs()
                {
                    ButtonIndex = e.ButtonIndex
                };

                buttonClickHandler?.Invoke(this, buttonClickEventArgs);
            }
        }

        /// <summary>
        /// Clamps at box 0, so BackSpace on the first box keeps focus there. OnKeyEvent has already
        /// cleared the focused slot before this runs.
        /// </summary>
        private void UpdatePinByBackSpaceKeyInput(bool isKeyEventFromNumberPad)
        {
            TNLog.D("update pins, focusedPinIndex = " + focusedPinIndex);

            previousFocusedIndex = focusedPinIndex;

            if (focusedPinIndex > 0)
            {
                focusedPinIndex--;
            }

            UpdatePinComponentStateByKeyInput(isKeyEventFromNumberPad);
            SendFocusChangeEvent(false);
        }

        /// <summary>
        /// Called after OnKeyEvent stored the digit at focusedPinIndex. It captures the event args
        /// before moving, advances focus unless on the last box, and on the last box blocks input
        /// and builds the completion result. The visual update and focus event come before
        /// PinInputEvent, which comes before PinInputCompletedEvent.
        /// </summary>
        private void UpdatePinByNumberKeyInput(bool isKeyEventFromNumberPad)
        {
            if (attributes == null)
            {
                return;
            }

            TNLog.I("update pins, focusedPinIndex = " + focusedPinIndex);
            previousFocusedIndex = focusedPinIndex;

            PinInputEventArgs pinInputEventArgs = new PinInputEventArgs()
            {
                NumberOfPins = pinBgImageArray.Length,
                NumberOfPinsPerRow = numberOfPinsPerRow,
                PinIndex = focusedPinIndex,
                PinNumber = inputtedPins[focusedPinIndex]
            };

            PinInputCompletedEventArgs pinInputCompletedEventArgs = null;

            int pinCount = pinBgImageArray.Length;

            // Focus stops at the last box; entering a digit there is what completes the entry.
            if (focusedPinIndex < pinCount - 1)
            {
                focusedPinIndex++;
            }
            else if (focusedPinIndex == (pinCount - 1))
            {
                /// to prevent duplicated updating Pin after last pin is undated
                isEventBlock = true;

                pinInputCompletedEventArgs = new PinInputCompletedEventArgs();

                // Four boxes are compared with the last four characters of the setting, so a saved
                // "00001234" matches the entry 1,2,3,4. The saved value needs at least four
                // characters for Array.Copy.
                if (pinCount == 4)
                {
                    var savedPins = GetSavedPins();
                    var lastSavedPins = new int[4];
                    Array.Copy(savedPins, savedPins.Length - 4, lastSavedPins, 0, 4);

                    if (IsSequenceEqual(inputtedPins, lastSavedPins))
                    {
                        pinInputCompletedEventArgs.AreInputtedPinsCorrect = true;
                    }
                    else
                    {
                        pinInputCompletedEventArgs.AreInputtedPinsCorrect = false;
                    }
                }
                else if (pinCount == 8)
                {
                    var firstPins = new int[4];
                    for (int i = 0; i < 4; i++)
                    {
                        firstPins[i] = inputtedPins[i];
                        TNLog.I("i = " + i);

                    }

                    var secondPins = new int[4];

                    for (int i = 0; i < 4; i++)
                    {
                        secondPins[i] = inputtedPins[4 + i];
                        TNLog.I("i = " + i);
                    }

                    if (IsSequenceEqual(firstPins, secondPins))
                    {
                        pinInputCompletedEventArgs.AreInputtedPinsCorrect = true;
                    }
                    else
                    {
                        pinInputCompletedEventArgs.AreInputtedPinsCorrect = false;
                    }
                }
            }

            UpdatePinComponentStateByKeyInput(isKeyEventFromNumberPad);
            SendFocusChangeEvent(false);

            OnPinInputEvent(this, pinInputEventArgs);

            if (pinInputCompletedEventArgs != null)
            {
                OnPinInputCompletedEvent(this, pinInputCompletedEventArgs);
            }
        }

        /// <summary>
        /// Restyles boxes and asterisks after focus moved from previousFocusedIndex to
        /// focusedPinIndex. Entering the last digit leaves both on the last box, so only that
        /// asterisk's show animation plays. Moving forward from 1 to 2 shows asterisk 0, hides the
        /// rest and animates asterisk 1 in; moving back from 2 to 1 shows 0 and 1 and animates 1
        /// away. Equal indexes elsewhere, as with BackSpace on box 0, leave asterisks unchanged.
        /// </summary>
        private void UpdatePinComponentStateByKeyInput(bool isKeyEventFromNumberPad)
        {
            bool isShow = CheckNumberPadState();
            int pinBgImageCount = pinBgImageArray.Length;

            if (pinBgImageCount <= 0)
            {
                return;
            }

            // Navigation sound plays only for keys that did not come from the number-pad device.
            if (isKeyEventFromNumberPad == false)
            {
                AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);
            }

            if ((previousFocusedIndex == (pinBgImageCount - 1)) && (focusedPinIndex == (pinBgImageCount - 1)))
            {
                PlayShowAnimationOnAsteriskImage(focusedPinIndex);
            }
            else
            {
                for (int i = 0; i < pinBgImageCount; i++)
                {
                    if (i == focusedPinIndex)
                    {
                        if (isShow)
                        {
                            UpdatePinBgImageBetweenStates(i, StateType.Selected);
                        }
                        else
                        {
                            UpdatePinBgImageBetweenStates(i, StateType.Focused);
                        }
                    }
                    else
                    {
                        UpdatePinBgImageBetweenStates(i, StateType.Normal);
                    }

                    if (previousFocusedIndex < focusedPinIndex)
                    {
                        if (i < previousFocusedIndex)
                        {
                            UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, true);
                        }
                        else
                        {
                            UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, false);
                        }
                    }
                    else if (previousFocusedIndex > focusedPinIndex)
                    {
                        if (i <= focusedPinIndex)
                        {
                            UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, true);
                        }
                        else
                        {
                            UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, false);
                        }
                    }
                }

                if (isShow)
                {
                    PlaySelectedAnimation();
                }
                else
                {
                    PlayFocusedAnimation();
                }

                if (previousFocusedIndex < focusedPinIndex)
                {
                    PlayShowAnimationOnAsteriskImage(previousFocusedIndex);
                }
                else if (previousFocusedIndex > focusedPinIndex)
                {
                    PlayHideAnimationOnAsteriskImage(focusedPinIndex);
                }
            }
        }

        /// <summary>
        /// Plays Selected on the newly focused box and Normal on the box just left; no box returns
        /// to Normal when focus did not move.
        /// </summary>
        private void PlaySelectedAnimation()
        {
            TNLog.D("previousFocusedPinIndex = " + previousFocusedIndex + ", focusedPinIndex = " + focusedPinIndex);

            selectedAniArray[focusedPinIndex].Play();

            if (focusedPinIndex != previousFocusedIndex)
            {
                normalAniArray[previousFocusedIndex].Play();
            }
        }

        /// <summary>
        /// Same as PlaySelectedAnimation but with the Focused animation, used while the number pad
        /// is hidden.
        /// </summary>
        private void PlayFocusedAnimation()
        {
            TNLog.D("previousFocusedPinIndex = " + previousFocusedIndex + ", focusedPinIndex = " + focusedPinIndex);

            focusedAniArray[focusedPinIndex].Play();

            if (focusedPinIndex != previousFocusedIndex)
            {
                normalAniArray[previousFocusedIndex].Play();
            }
        }

        /// <summary>
        /// Callers pass an index in range; there is no check here.
        /// </summary>
        private void PlayShowAnimationOnAsteriskImage(int index)
        {
            TNLog.D("previousFocusedPinIndex = " + previousFocusedIndex + ", focusedPinIndex = " + focusedPinIndex + ", index = " + index);
            asteriskShowAniArray[index].Play();
        }

        private void PlayHideAnimationOnAsteriskImage(int index)
        {
            TNLog.D("previousFocusedPinIndex = " + previousFocusedIndex + ", focusedPinIndex = " + focusedPinIndex + ", index = " + index);
            asteriskHideAniArray[index].Play();
        }

        /// <summary>
        /// Applies size, border and image URL from the state's entry in PinBgImageAttrs, skipping
        /// any that are null. Out-of-range indexes and missing images are ignored. A Focused box is
        /// raised above its siblings; Selected and Normal are not.
        /// </summary>
        private void UpdatePinBgImageBetweenStates(int index, StateType targetState)
        {
            if (attributes.PinBgImageAttrs == null || pinBgImageArray == null)
            {
                return;
            }

            int pinBgImageCount = pinBgImageArray.Length;

            if (index < 0 || index > (pinBgImageCount - 1))
            {
                return;
            }

            if (pinBgImageArray[index] == null)
            {
                return;
            }

            if (attributes.PinBgImageAttrs[(int)targetState] != null)
            {
                if (attributes.PinBgImageAttrs[(int)targetState].Size != null)
                {
                    float width = attributes.PinBgImageAttrs[(int)targetState].Size.Width;
                    float height = attributes.PinBgImageAttrs[(int)targetState].Size.Height;
                    pinBgImageArray[index].Size2D = new Size2D((int)width, (int)height);
                }

                if (attributes.PinBgImageAttrs[(int)targetState].Border != null)
                {
                    Rectangle border = attributes.PinBgImageAttrs[(int)targetState].Border;
                    int x = border.X;
                    int y = border.Y;
                    int w = border.Width;
                    int h = border.Height;
                    pinBgImageArray[index].Border = new Rectangle(x, y, w, h);
                }

                if (attributes.PinBgImageAttrs[(int)targetState].ResourceURL != null)
                {
                    string url = attributes.PinBgImageAttrs[(int)targetState].ResourceURL;
                    pinBgImageArray[index].ResourceUrl = url;
                }

                if (targetState == StateType.Focused)
                {
                    pinBgImageArray[index].RaiseToTop();
                }
            }
        }

        /// <summary>
        /// Every call in this file passes false for isFromNormalToFocused, so entry 0 supplies size
        /// and URL; entry 1 is read only on the true path. Visibility is set by scale, 1 showing
        /// the asterisk and 0 hiding it, which is where the show and hide animations start from. A
        /// null entry leaves the size at 0 by 0.
        /// </summary>
        private void UpdatePinAsteriskImageBetweenNormalAndFocused(int index, bool isFromNormalToFocused, bool isShow)
        {
            if (attributes.PinAsteriskImageAttrs == null || pinAsteriskImageArray == null)
            {
                return;
            }

            int pinAsteriskCount = pinAsteriskImageArray.Length;

            if (index < 0 || index > (pinAsteriskCount - 1))
            {
                return;
            }

            if (pinAsteriskImageArray[index] == null)
            {
                return;
            }

            float width = 0;
            float height = 0;
            string url = string.Empty;

            if (isFromNormalToFocused)
            {
                if (attributes.PinAsteriskImageAttrs[1] != null)
                {
                    if (attributes.PinAsteriskImageAttrs[1].Size != null)
                    {
                        width = attributes.PinAsteriskImageAttrs[1].Size.Width;
                        height = attributes.PinAsteriskImageAttrs[1].Size.Height;
                    }

                    if (attributes.PinAsteriskImageAttrs[1].ResourceURL != null)
                    {
                        url = attributes.PinAsteriskImageAttrs[1].ResourceURL;
                    }
                }
            }
            else
            {
                if (attributes.PinAsteriskImageAttrs[0] != null)
                {
                    if (attributes.PinAsteriskImageAttrs[0].Size != null)
                    {
                        width = attributes.PinAsteriskImageAttrs[0].Size.Width;
                        height = attributes.PinAsteriskImageAttrs[0].Size.Height;
                    }

                    if (attributes.PinAsteriskImageAttrs[0].ResourceURL != null)
                    {
                        url = attributes.PinAsteriskImageAttrs[0].ResourceURL;
                    }
                }
            }

            pinAsteriskImageArray[index].Size2D = new Size2D((int)width, (int)height);
            pinAsteriskImageArray[index].ResourceUrl = url;

            if (isShow)
            {
                pinAsteriskImageArray[index].ScaleX = 1;
                pinAsteriskImageArray[index].ScaleY = 1;
            }
            else
            {
                pinAsteriskImageArray[index].ScaleX = 0;
                pinAsteriskImageArray[index].ScaleY = 0;
            }
        }

        /// <summary>
        /// Raises PinInputEvent; skipped when nobody has subscribed.
        /// </summary>
        private void OnPinInputEvent(object sender, PinInputEventArgs e)
        {
            TNLog.D("on pin input event");
            pinInputHandler?.Invoke(sender, e);
        }

        /// <summary>
        /// Raises PinInputCompletedEvent; skipped when nobody has subscribed.
        /// </summary>
        private void OnPinInputCompletedEvent(object sender, PinInputCompletedEventArgs e)
        {
            TNLog.D("on pin input complete event");
            pinInputCompletedHandler?.Invoke(sender, e);
        }

        /// <summary>
        /// Reads the PIN string stored under pinKey, the key SaveInputtedPins writes.
        /// </summary>
        private string GetPinsFromVconf()
        {
            SystemSettings.GetValueString(pinKey, out string str);
            return str;
        }

        /// <summary>
        /// Compares only the first pins.Length items; otherPins must be at least that long.
        /// </summary>
        private bool IsSequenceEqual(int[] pins, int[] otherPins)
        {
            for (int i = 0; i < pins.Length; i++)
            {
                if (pins[i] != otherPins[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True only when the Vconf integer is exactly 1.
        /// </summary>
        private bool CheckNumberPadState()
        {
            var isShow = false;

            Vconf.GetInt(numberPadKeyValue, out int value);
            TNLog.D("NumberPad show/hide state. 1 indicate show; !1 indicate hide. value = " + value);

            if (value == 1)
            {
                isShow = true;
            }

            return isShow;
        }

        /// <summary>
        /// Vconf change callback: re-reads the flag, restyles boxes the same way as
        /// ApplyPinBgImageAttrs, then plays the Selected or Focused animation on the focused box.
        /// It returns early after disposal, when the arrays are null, or when focusedPinIndex is
        /// out of range.
        /// </summary>
        private void NumberPadStateVConfCB(IntPtr nodePtr, IntPtr userData)
        {
            Vconf.GetInt(numberPadKeyValue, out int value);
            TNLog.D("NumberPad show/hide state. 1 indicate show; !1 indicate hide. value = " + value);

            if (pinBgImageArray == null)
            {
                return;
            }

            var pinCount = pinBgImageArray.Length;
            if (focusedPinIndex < 0 || focusedPinIndex > (pinCount - 1))
            {
                return;
            }

            for (int i = 0; i < pinCount; i++)
            {
                if (i == focusedPinIndex)
                {
                    if (value == 1)
                    {
                        UpdatePinBgImageBetweenStates(i, StateType.Selected);
                    }
                    else
                    {
                        UpdatePinBgImageBetweenStates(i, StateType.Focused);
                    }
                }
                else
                {
                    UpdatePinBgImageBetweenStates(i, StateType.Normal);
                }
            }

            if (value == 1)
            {
                selectedAniArray[focusedPinIndex].Play();
            }
            else
            {
                focusedAniArray[focusedPinIndex].Play();
            }
        }

        /// <summary>
        /// Handles key-down only, and ignores every key while isEventBlock is set. Return shows the
        /// number pad, Up and Down move focus between this control and the popup buttons, BackSpace
        /// clears the focused slot and steps back, and digit keys store a value. Only BackSpace
        /// returns true; every other key is left unconsumed.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            TNLog.I($"---, on key event, State = {e.Key.State}, DeviceName = {e.Key.DeviceName}");

            switch (e.Key.State)
            {
                case Key.StateType.Down:

                    // Number-pad input is recognised by device name so
                    // UpdatePinComponentStateByKeyInput can skip the navigation sound for it.
                    bool isKeyEventFromNumberPad = (e.Key.DeviceName == Constants.NUMBERPAD_DEVICENAME);

                    if (isEventBlock == true)
                    {
                        return false;
                    }

                    if (e.Key.KeyPressedName == "Return")
                    {
                        if (IsFocused)
                        {
                            TNLog.D("---, this is focused, when receive return key, should show numberpad");

                            ShowNumberPad();
                        }
                    }
                    else if (e.Key.KeyPressedName == "Up")
                    {
                        // Set before the focus call so the following OnFocusGained sees it and
                        // skips the timer.
                        isPinGainedFocusFromUpPress = true;
                        FocusManager.Instance.SetCurrentFocusView(this);
                    }
                    else if (e.Key.KeyPressedName == "Down")
                    {
                        FocusManager.Instance.SetCurrentFocusView(popup);
                    }
                    else if (e.Key.KeyPressedName == "BackSpace")
                    {
                        TNLog.D("---, receive BackSpace, focusedPinIndex = " + focusedPinIndex);

                        inputtedPins[focusedPinIndex] = -1;
                        UpdatePinByBackSpaceKeyInput(isKeyEventFromNumberPad);

                        return true;
                    }
                    else if ((e.Key.KeyPressedName == "0") ||
                        (e.Key.KeyPressedName == "1") ||
                        (e.Key.KeyPressedName == "2") ||
                        (e.Key.KeyPressedName == "3") ||
                        (e.Key.KeyPressedName == "4") ||
                        (e.Key.KeyPressedName == "5") ||
                        (e.Key.KeyPressedName == "6") ||
                        (e.Key.KeyPressedName == "7") ||
                        (e.Key.KeyPressedName == "8") ||
                        (e.Key.KeyPressedName == "9") ||
                        (e.Key.KeyPressedName == "KP_0") ||
                        (e.Key.KeyPressedName == "KP_1") ||
                        (e.Key.KeyPressedName == "KP_2") ||
                        (e.Key.KeyPressedName == "KP_3") ||
                        (e.Key.KeyPressedName == "KP_4") ||
                        (e.Key.KeyPressedName == "KP_5") ||
                        (e.Key.KeyPressedName == "KP_6") ||
                        (e.Key.KeyPressedName == "KP_7") ||
                        (e.Key.KeyPressedName == "KP_8") ||
                        (e.Key.KeyPressedName == "KP_9") ||
                        (e.Key.LogicalKey == "KP_0") ||
                        (e.Key.LogicalKey == "KP_1") ||
                        (e.Key.LogicalKey == "KP_2") ||
                        (e.Key.LogicalKey == "KP_3") ||
                        (e.Key.LogicalKey == "KP_4") ||
                        (e.Key.LogicalKey == "KP_5") ||
                        (e.Key.LogicalKey == "KP_6") ||
                        (e.Key.LogicalKey == "KP_7") ||
                        (e.Key.LogicalKey == "KP_8") ||
                        (e.Key.LogicalKey == "KP_9"))
                    {
                        // Digit keys are accepted as plain names 0 to 9, as KP_ key names, or as
                        // KP_ logical keys, and only while this control has focus.
                        if (IsFocused)
                        {
                            // The digit comes from the first character of a plain name or the
                            // fourth of a KP_ name: "KP_7"[3] is '7', giving 7.
                            int value = 0;
                            if ((e.Key.KeyPressedName == "0") ||
                                (e.Key.KeyPressedName == "1") ||
                                (e.Key.KeyPressedName == "2") ||
                                (e.Key.KeyPressedName == "3") ||
                                (e.Key.KeyPressedName == "4") ||
                                (e.Key.KeyPressedName == "5") ||
                                (e.Key.KeyPressedName == "6") ||
                                (e.Key.KeyPressedName == "7") ||
                                (e.Key.KeyPressedName == "8") ||
                                (e.Key.KeyPressedName == "9"))
                            {
                                value = e.Key.KeyPressedName[0] - '0';
                            }
                            else if ((e.Key.KeyPressedName == "KP_0") ||
                                (e.Key.KeyPressedName == "KP_1") ||
                                (e.Key.KeyPressedName == "KP_2") ||
                                (e.Key.KeyPressedName == "KP_3") ||
                                (e.Key.KeyPressedName == "KP_4") ||
                                (e.Key.KeyPressedName == "KP_5") ||
                                (e.Key.KeyPressedName == "KP_6") ||
                                (e.Key.KeyPressedName == "KP_7") ||
                                (e.Key.KeyPressedName == "KP_8") ||
                                (e.Key.KeyPressedName == "KP_9"))
                            {
                                value = e.Key.KeyPressedName[3] - '0';
                            }
                            else if ((e.Key.LogicalKey == "KP_0") ||
                                (e.Key.LogicalKey == "KP_1") ||
                                (e.Key.LogicalKey == "KP_2") ||
                                (e.Key.LogicalKey == "KP_3") ||
                                (e.Key.LogicalKey == "KP_4") ||
                                (e.Key.LogicalKey == "KP_5") ||
                                (e.Key.LogicalKey == "KP_6") ||
                                (e.Key.LogicalKey == "KP_7") ||
                                (e.Key.LogicalKey == "KP_8") ||
                                (e.Key.LogicalKey == "KP_9"))
                            {
                                value = e.Key.LogicalKey[3] - '0';
                            }

                            TNLog.I("---, focusedPinIndex = " + focusedPinIndex);

                            // Stored before UpdatePinByNumberKeyInput so its PinInputEvent reports
                            // this digit.
                            inputtedPins[focusedPinIndex] = value;
                            UpdatePinByNumberKeyInput(isKeyEventFromNumberPad);
                        }
                    }
                    break;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Switches only the focused box between Normal and Focused and plays the matching
        /// animation; out-of-range focus or a missing box does nothing. Used when focus enters this
        /// control and when it moves to a button.
        /// </summary>
        private void UpdateFocusedPinBetweenNormalAndFocused(bool isFromNormalToFocused)
        {
            if (pinBgImageArray == null || focusedPinIndex < 0)
            {
                return;
            }

            int pinBgImageCount = pinBgImageArray.Length;

            if (focusedPinIndex > (pinBgImageCount - 1))
            {
                return;
            }

            if (pinBgImageArray[focusedPinIndex] == null)
            {
                return;
            }

            if (isFromNormalToFocused)
            {
                UpdatePinBgImageBetweenStates(focusedPinIndex, StateType.Focused);
                if (focusedAniArray[focusedPinIndex] != null)
                {
                    TNLog.D("focusedPinIndex = " + focusedPinIndex + ", play normal to focused animation");
                    focusedAniArray[focusedPinIndex].Play();
                }
            }
            else
            {
                UpdatePinBgImageBetweenStates(focusedPinIndex, StateType.Normal);
                if (normalAniArray[focusedPinIndex] != null)
                {
                    TNLog.D("focusedPinIndex = " + focusedPinIndex + ", play focused to normal animation");
                    normalAniArray[focusedPinIndex].Play();
                }
            }
        }

        /// <summary>
        /// Pin-to-button: reports from focusedPinIndex to the pin count plus the popup's focused
        /// button, records that as previousFocusedIndex and subscribes OnButtonFocusChangedEvent,
        /// removing first so only one subscription exists. Pin-side moves report previous to
        /// focused pin, unless OnButtonFocusChangedEvent already reported the return, in which case
        /// the flag is cleared and nothing is sent.
        /// </summary>
        private void SendFocusChangeEvent(bool isFocusChangedFromPinToButton)
        {
            if (focusChangedHandler != null)
            {
                FocusChangedEventArgs focusChangedEventArgs = new FocusChangedEventArgs();

                if (isFocusChangedFromPinToButton)
                {
                    focusChangedEventArgs.FromIndex = focusedPinIndex;
                    int numberOfPins = 0;

                    if (inputtedPins != null)
                    {
                        numberOfPins = inputtedPins.Length;
                    }

                    focusChangedEventArgs.ToIndex = numberOfPins + popup.FocusedButtonIndex;

                    TNLog.D("isFocusChangedFromPinToButton == true, FromIndex = " + focusChangedEventArgs.FromIndex + ", ToIndex = " + focusChangedEventArgs.ToIndex);

                    previousFocusedIndex = focusChangedEventArgs.ToIndex;
                    popup.FocusChangedEvent -= OnButtonFocusChangedEvent;
                    popup.FocusChangedEvent += OnButtonFocusChangedEvent;
                }
                else
                {
                    if (isFocusChangedEventProcessed)
                    {
                        isFocusChangedEventProcessed = false;
                        return;
                    }

                    focusChangedEventArgs.FromIndex = previousFocusedIndex;
                    focusChangedEventArgs.ToIndex = focusedPinIndex;

                    TNLog.D("isFocusChangedFromPinToButton == false, FromIndex = " + focusChangedEventArgs.FromIndex + ", ToIndex = " + focusChangedEventArgs.ToIndex);
                }

                focusChangedHandler(this, focusChangedEventArgs);
            }
        }

        /// <summary>
        /// Sets contentsTextHeight from the contents label (2 lines at PointSize 28 give 56, empty
        /// text 0), then lays out the content holder and the row labels for 4 or 8 boxes. Other
        /// counts get only the contents step.
        /// </summary>
        private void UpdateComponentsPosition()
        {
            if (pinBgImageArray == null)
            {
                return;
            }

            int pinCount = pinBgImageArray.Length;
            if (contentLabel.Text.Length != 0)
            {
                contentsTextHeight = (contentLabel.LineCount * contentLabel.PointSize);
            }
            else
            {
                contentsTextHeight = 0f;
            }

            UpdateComponentsPositionForContentsText();

            if (pinCount == 4)
            {
                UpdateComponentsPositionFor1Line();
            }
            else if (pinCount == 8)
            {
                UpdateComponentsPositionFor2Line();
            }
        }

        /// <summary>
        /// Sizes contentLabel to the configured width and the height its text needs at that width,
        /// and the holder view to that width and contentsTextHeight. Expects ContentsTextAttrs.Size
        /// whenever ContentsTextAttrs is set.
        /// </summary>
        private void UpdateComponentsPositionForContentsText()
        {
            if (attributes.ContentsTextAttrs != null)
            {
                if (contentLabel != null && contentLabel.Text != null)
                {
                    float contentsTextWidth = 0f;

                    contentsTextWidth = attributes.ContentsTextAttrs.Size.Width;

                    contentLabel.Size2D = new Size2D((int)contentsTextWidth, (int)contentLabel.GetHeightForWidth(contentsTextWidth));

                    contentLabelView.Size2D = new Size2D((int)contentsTextWidth, (int)contentsTextHeight);
                }
            }
        }

        private void UpdateComponentsPositionFor1Line()
        {
            TNLog.I("update pin position");

            if (attributes == null)
            {
                return;
            }

            float bodyTextHeight = 0f;

            if (attributes.BodyTextAttrs != null)
            {
                if (attributes.BodyTextAttrs.Size != null)
                {
                    float bodyTextWidth = attributes.BodyTextAttrs.Size.Width;
                    TNLog.I("bodyTextWidth = " + bodyTextWidth);
                    if (bodyLabel != null)
                    {
                        // The body label's height follows its text at the configured width, which
                        // moves the boxes anchored to its bottom edge.
                        bodyTextHeight = bodyLabel.GetHeightForWidth(bodyTextWidth);
                        bodyLabel.SizeHeight = bodyTextHeight;
                    }
                }
            }

            float containerViewHeight = 0;
            if (attributes.containViewAttrs != null)
            {
                if (attributes.containViewAttrs.Size != null)
                {
                    containerViewHeight = attributes.containViewAttrs.Size.Height;
                }
            }

            float pinHeight = 0;
            if (attributes.pinHeight.HasValue)
            {
                pinHeight = attributes.pinHeight.Value;
            }
        }

        /// <summary>
        /// Sizes each line label to its text at the configured width. The first sits 20 below the
        /// contents label; the second sits 128 (field area 120 + gap 8) below the first label's
        /// bottom, leaving room for the first row of boxes.
        /// </summary>
        private void UpdateComponentsPositionFor2Line()
        {
            if (attributes == null)
            {
                return;
            }

            float containerViewHeight = 0;
            if (attributes.containViewAttrs != null)
            {
                if (attributes.containViewAttrs.Size != null)
                {
                    containerViewHeight = attributes.containViewAttrs.Size.Height;
                }
            }

            float pin1LineTextHeight = 0f;

            if (attributes.Pin1LineTextAttrs != null)
            {
                if (attributes.Pin1LineTextAttrs.Size != null)
                {
                    float pin1LineTextWidth = attributes.Pin1LineTextAttrs.Size.Width;
                    if (pin1LineLabel != null)
                    {
                        pin1LineTextHeight = pin1LineLabel.GetHeightForWidth(pin1LineTextWidth);
                        pin1LineLabel.Size2D = new Size2D((int)pin1LineTextWidth, (int)pin1LineTextHeight);
                        pin1LineLabel.Position = new Position(0, 20, 0);
                    }
                }
            }

            float pin2LineTextHeight = 0f;

            if (attributes.Pin2LineTextAttrs != null)
            {
                if (attributes.Pin2LineTextAttrs.Size != null)
                {
                    float pin2LineTextWidth = attributes.Pin2LineTextAttrs.Size.Width;
                    if (pin2LineLabel != null)
                    {
                        pin2LineTextHeight = pin2LineLabel.GetHeightForWidth(pin2LineTextWidth);
                        pin2LineLabel.Size2D = new Size2D((int)pin2LineTextWidth, (int)pin2LineTextHeight);
                        var pin2LineLabelPosY = pinFieldAreaHeight + pinFieldInnerGabHeight;
                        pin2LineLabel.Position = new Position(0, pin2LineLabelPosY, 0);
                    }
                }
            }

            float pinHeight = 0;

            if (attributes.pinHeight.HasValue)
            {
                pinHeight = attributes.pinHeight.Value;
            }

            float pinAreaHeight = 0;

            if (attributes.pinAreaHeight.HasValue)
            {
                pinAreaHeight = attributes.pinAreaHeight.Value;
            }
        }

        /// <summary>
        /// Fires after focus arrives without the Up key: launches the number pad, stops the timer
        /// and returns false.
        /// </summary>
        private bool OnTimerTick(object source, Timer.TickEventArgs e)
        {
            TNLog.I("Show NumberPad");

            ShowNumberPad();

            if (timer != null)
            {
                timer.Stop();
            }

            return false;
        }

        /// <summary>
        /// The window handler receives the grabbed More key. Every key-down is logged, but only
        /// XF86More launches the number pad again, with the more_key launch mode.
        /// </summary>
        private void OnKeyEventFromWindow(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                // Show PIN_NUMBER_PAD
                TNLog.I("Show NumberPad again, KeyName: XF86More");

                if (e.Key.KeyPressedName == "XF86More")
                {
                    ShowNumberPad(MOREKEY);
                }
            }
        }

        /// <summary>
        /// A touch-down anywhere on the container opens the number pad unless Vconf says it is
        /// already shown; returning false leaves the touch unconsumed.
        /// </summary>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            var state = e.Touch.GetState(0);

            if (state == PointStateType.Down)
            {
                TNLog.I("show number pad");

                bool isNumpadShow = CheckNumberPadState();
                TNLog.I("is numberpad show state = " + isNumpadShow);

                if (!isNumpadShow)
                {
                    ShowNumberPad();
                }
            }
            return false;
        }
    }
}
