/*
 * Holds the private machinery behind PinField: view construction, attribute merging and
 * application, key handling, number pad launching and the per-pin animations. Key-down events
 * arrive in OnKeyEvent, which writes a digit or -1 into inputtedPins and calls
 * UpdatePinByNumberKeyInput or UpdatePinByBackSpaceKeyInput. Those move focusedPinIndex while
 * keeping the old value in previousFocusedIndex, restyle every pin through
 * UpdatePinComponentStateByKeyInput, and raise the focus, input and completion events in that
 * order. Each pin's background is picked by StateType: Selected for the current pin while the
 * vconf number pad flag reads 1, Focused otherwise, Normal for the rest, and NumberPadStateVConfCB
 * repeats that choice whenever the flag changes. After the last pin takes a digit, isEventBlock
 * stops all key handling until ResetPins, and layout height is recomputed from measured label
 * heights whenever text or positions change.
 */
#define TV_NUI_ERROR
#define TV_NUI_INFO
#define TV_NUI_DEBUG

using System;
using Tizen.TV.System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.Applications;

namespace Tizen.TV.NUI
{
    public partial class PinField : Control
    {
        /// <summary>
        /// Per-transition duration and target scale; UpdateAttributes fills every member, and
        /// ApplyAnimationAttrs skips any member left null.
        /// </summary>
        internal class AnimationAttributes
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
            /// Copies every value, nulls included; a null source leaves all members null.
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

            public virtual AnimationAttributes Clone()
            {
                return new AnimationAttributes(this);
            }
        }


        /// <summary>
        /// SendFocusChangeEvent fills FromIndex with previousFocusedIndex and ToIndex with
        /// focusedPinIndex; after a backspace at pin 0 both are 0.
        /// </summary>
        public class FocusChangedEventArgs : EventArgs
        {
            public int FromIndex;
            public int ToIndex;

            public FocusChangedEventArgs()
            {
            }
        }

        /// <summary>
        /// Built before focusedPinIndex advances, so PinIndex is the pin that just received
        /// PinNumber, and NumberOfPins is the whole pin count, 4 or 8.
        /// </summary>
        public class PinInputEventArgs : EventArgs
        {
            /// <summary>
            /// 4 or 8, needs to specify here,
            /// such that they will be clear based on the number of Pins
            /// pin1, pin2, pin3, pin4, pin5, pin6, pin7, pin8
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            /// <feature>http://tizen.org/feature/tv.system</feature>
            public int PinIndex;
            /// <summary>
            /// 0 ~ 9
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            /// <feature>http://tizen.org/feature/tv.system</feature>
            public int PinNumber;
            /// <summary>
            /// 4
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            /// <feature>http://tizen.org/feature/tv.system</feature>
            public int NumberOfPinsPerRow;
            /// <summary>
            /// 4, 8
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            /// <feature>http://tizen.org/feature/tv.system</feature>
            public int NumberOfPins;

            public PinInputEventArgs()
            {
            }
        }

        /// <summary>
        /// With 4 pins AreInputtedPinsCorrect stays null; with 8 it tells whether pins 0 to 3 equal
        /// pins 4 to 7 one by one, and inputtedPins is the control's live array rather than a copy.
        /// </summary>
        public class PinInputCompletedEventArgs : EventArgs
        {
            /// <summary>
            /// Return true if Pins input are all correct, otherwise return false.
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            /// <feature>http://tizen.org/feature/tv.system</feature>
            public bool? AreInputtedPinsCorrect;

            /// <summary>
            /// 1 or 2, need to specify here,
            /// such that they will be clear based on the number of rows
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            /// <feature>http://tizen.org/feature/tv.system</feature>
            public int numberOfRows;
            /// <summary>
            /// 4, 8, need to specify here, such that they will be clear based on the number of Pins
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            /// <feature>http://tizen.org/feature/tv.system</feature>
            public int numberOftotalPins;
            /// <summary>
            /// It should contain the number to help the app listener know(pin num).
            /// The index corresponding to the numberOfRows,if enable, otherwise set to null
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            /// <feature>http://tizen.org/feature/tv.system</feature>
            public int[] inputtedPins;

            public PinInputCompletedEventArgs()
            {
            }
        }

        /// <summary>
        /// The numeric values 0, 1 and 2 index PinBgImageAttrs directly, so reordering these
        /// members changes which image each state shows.
        /// </summary>
        internal enum StateType
        {
            Normal,
            Focused,
            Selected
        }

        /// <summary>
        /// Sends a launch request to the number pad application with type NUM_PIN and tts skip
        /// extras, adding launch_mode only for the more-key call; a rejected launch is logged and
        /// swallowed, and any other exception reaches the caller.
        /// </summary>
        private void ShowNumberPad(string keyName = "")
        {
            try
            {
                AppControl appControl = new AppControl() { ApplicationId = "org.tizen.function-osd" };
                // ExtraData is accessed null-conditionally, so a missing bundle drops the extras
                // but the request is still sent.
                appControl.ExtraData?.Add("type", "NUM_PIN");
                appControl.ExtraData?.Add("tts", "skip");

                if (keyName == MOREKEY)
                {
                    TNLog.I("keyName = more_key");
                    appControl.ExtraData?.Add("launch_mode", keyName);
                }

                AppControl.SendLaunchRequest(appControl);
                TNLog.I("show number pad");
            }
            catch (Tizen.Applications.Exceptions.LaunchRejectedException e)
            {
                TNLog.E($"Applications.Exceptions.LaunchRejectedException = {e}");
            }
        }

        /// <summary>
        /// Pauses the number pad application rather than ending it; only LaunchRejectedException is
        /// caught here.
        /// </summary>
        private void HideNumberPad()
        {
            try
            {
                Tizen.TV.Application.AppManagerExtension.PauseApp("org.tizen.function-osd");
                TNLog.I("hide number pad");
            }
            catch (Tizen.Applications.Exceptions.LaunchRejectedException e)
            {
                TNLog.E($"Applications.Exceptions.LaunchRejectedException = {e}");
            }
        }

        /// <summary>
        /// Builds every view, array and subscription the other methods index into; called once from
        /// the constructor.
        /// </summary>
        private void Initialize(int numberOfRow, int numberOfPinsPerRow)
        {
            TNLog.D($"initial components, numberOfRow = {numberOfRow}, numberOfPinsPerRow = {numberOfPinsPerRow}");

            this.numberOfRow = numberOfRow;
            // Non-positive counts fall back to 4, so the per-pin arrays below get a positive size
            // for both row counts.
            if (numberOfPinsPerRow <= 0)
            {
                numberOfPinsPerRow = 4;
            }
            this.numberOfPinsPerRow = numberOfPinsPerRow;

            previousFocusedIndex = 0;
            focusedPinIndex = 0;
            Focusable = true;
            isEventBlock = false;
            Name = "PinField";
            isPinGainedFocusFromUpPress = false;

            // Created stopped; OnFocusGained starts it and OnTimerTick stops it after the first
            // tick.
            timer = new Timer(200);
            timer.Tick += OnTimerTick;

            // Width 842 is shared by containerView, both labels, both row views and the control
            // itself; height is set later by UpdateComponentsPosition.
            containerView = new View()
            {
                SizeWidth = 842,
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center
            };
            SizeWidth = 842;
            Add(containerView);
            containerView.RaiseToTop();

            // Both styles get the first label and row view; only the 2-row style gets the second
            // pair, so pin2LineLabel and pin2LineView stay null with one row.
            if (numberOfRow == 1 || numberOfRow == 2)
            {
                pin1LineLabel = new TextLabel()
                {
                    Position = new Position(0, 0, 0),
                    SizeWidth = 842,
                    PositionUsesPivotPoint = true,
                    ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter,
                    PivotPoint = Tizen.NUI.PivotPoint.TopCenter,
                    MultiLine = true,
                    HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center,
                    MatchSystemLanguageDirection = true
                };
                containerView.Add(pin1LineLabel);

                pin1LineView = new View()
                {
                    PositionUsesPivotPoint = true,
                    Size2D = new Size2D(842, 120),
                    ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter,
                    PivotPoint = Tizen.NUI.PivotPoint.TopCenter
                };
                containerView.Add(pin1LineView);
                pin1LineView.RaiseToTop();
            }

            if (numberOfRow == 2)
            {
                pin2LineLabel = new TextLabel()
                {
                    Position = new Position(0, 0, 0),
                    SizeWidth = 842,
                    PositionUsesPivotPoint = true,
                    ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter,
                    PivotPoint = Tizen.NUI.PivotPoint.TopCenter,
                    MultiLine = true,
                    HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center,
                    MatchSystemLanguageDirection = true
                };
                containerView.Add(pin2LineLabel);

                pin2LineView = new View()
                {
                    PositionUsesPivotPoint = true,
                    Size2D = new Size2D(842, 120),
                    ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter,
                    PivotPoint = Tizen.NUI.PivotPoint.TopCenter
                };
                containerView.Add(pin2LineView);
                pin2LineView.RaiseToTop();
            }

            // 1 row by 4 gives 4 pins and 2 rows by 4 give 8; UpdateComponentsPosition and the
            // completion logic handle only these two counts.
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
                // -1 marks an empty slot until a digit is stored.
                inputtedPins[i] = -1;

                pinBgImageArray[i] = new ImageView()
                {
                    PositionUsesPivotPoint = true,
                    ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                    PivotPoint = Tizen.NUI.PivotPoint.Center
                };
                // With 4 pins per row this puts pins 0 to 3 in the first row view and 4 to 7 in
                // the second.
                if (i < 4)
                {
                    pin1LineView.Add(pinBgImageArray[i]);
                }
                else
                {
                    pin2LineView.Add(pinBgImageArray[i]);
                }
                pinBgImageArray[i].RaiseToTop();

                // The asterisk is centered inside its background pin; its visibility is driven by
                // scale, 0 hidden and 1 shown, never by adding or removing the view.
                pinAsteriskImageArray[i] = new ImageView()
                {
                    PositionUsesPivotPoint = true,
                    ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                    PivotPoint = Tizen.NUI.PivotPoint.Center
                };
                pinBgImageArray[i].Add(pinAsteriskImageArray[i]);
                pinAsteriskImageArray[i].RaiseToTop();

                // Players start empty; ApplyAnimationAttrs later sets their durations and scale
                // targets.
                normalAniArray[i] = new AnimationPlayer(AnimatorType.NUIAnimator);
                focusedAniArray[i] = new AnimationPlayer(AnimatorType.NUIAnimator);
                selectedAniArray[i] = new AnimationPlayer(AnimatorType.NUIAnimator);
                asteriskShowAniArray[i] = new AnimationPlayer(AnimatorType.NUIAnimator);
                asteriskHideAniArray[i] = new AnimationPlayer(AnimatorType.NUIAnimator);
            }

            // Default label fonts follow the system enlarge and high contrast settings;
            // ApplyPin1TextAttrs and ApplyPin2TextAttrs replace them with attribute-driven values
            // on update.
            bool enlarge = SystemProperty.Instance.Enlarge;
            bool highContrast = SystemProperty.Instance.HighContrast;
            pin1LineProperty = FontStyle.GetAttribute("R_BLACKTEXT_BODY1", "Normal", enlarge, EnlargeType.TextOnly, highContrast);
            pin2LineProperty = FontStyle.GetAttribute("R_BLACKTEXT_BODY1", "Normal", enlarge, EnlargeType.TextOnly, highContrast);

            // Three subscriptions that Dispose with DisposeTypes.Explicit removes: window keys for
            // XF86More, this control's key events for digits and navigation, and vconf changes of
            // the number pad flag.
            Tizen.NUI.Window.Instance.KeyEvent += OnKeyEventFromWindow;
            base.KeyEvent += OnKeyEvent;
            Vconf.NotifyKeyChanged(numberPadKeyValue, NumberPadStateVConfCB, IntPtr.Zero);
        }

        /// <summary>
        /// Merges attrs into the stored attributes: members that are null or unset in attrs leave
        /// the stored value alone, so a partial update changes only what it carries.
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

            if (attrs.Pin1LineTextAttrs != null)
            {
                attributes.Pin1LineTextAttrs = attrs.Pin1LineTextAttrs.Clone() as TextAttributes;
            }

            if (attrs.Pin2LineTextAttrs != null)
            {
                attributes.Pin2LineTextAttrs = attrs.Pin2LineTextAttrs.Clone() as TextAttributes;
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

            // Animation settings are never taken from attrs; each update installs these fixed
            // values, so focus scales to 1.15, selection to 1.1, normal back to 1.0, and asterisks
            // move between 1.0 and 0.0.
            attributes.AnimationAttrs = new AnimationAttributes()
            {
                NormalAniDuration = (uint)Constants.DURATION_20FRAME,
                NormalAniScaleRatio = 1.0f,
                FocusedAniDuration = (uint)Constants.DURATION_20FRAME,
                FocusedAniScaleRatio = 1.15f,
                SelectedAniDuration = (uint)Constants.DURATION_20FRAME,
                SelectedAniScaleRatio = 1.1f,
                ShowAsteriskAniDuration = (uint)Constants.DURATION_20FRAME,
                ShowAsteriskAniScaleRatio = 1.0f,
                HideAsteriskAniDuration = (uint)Constants.DURATION_20FRAME,
                HideAsteriskAniScaleRatio = 0.0f
            };
        }

        /// <summary>
        /// Text comes first so label fonts are set before ApplyPinPositionAttrs measures label
        /// heights, then images, and animations last once the images they target are styled.
        /// </summary>
        private void ApplyComponents()
        {
            TNLog.D("apply components");

            ApplyContainerViewAttrs();
            ApplyPin1TextAttrs();
            ApplyPin2TextAttrs();
            ApplyPinPositionAttrs();
            ApplyPinBgImageAttrs();
            ApplyPinAsteriskImageAttrs();
            ApplyAnimationAttrs();
        }

        /// <summary>
        /// Configures each pin's five players: durations come from the nullable settings, and each
        /// AnimateTo targets Scale with z 0, using an Out curve for normal, Elastic for focused and
        /// Basic for selected and both asterisk players.
        /// </summary>
        private void ApplyAnimationAttrs()
        {
            AnimationAttributes animationAttrs = attributes.AnimationAttrs;
            if (animationAttrs == null)
            {
                return;
            }

            TNLog.D("apply animation");

            // The same i indexes all five player arrays and both image arrays, so they must all
            // share the pin count set in Initialize.
            int pinCount = pinBgImageArray.Length;
            for (int i = 0; i < pinCount; i++)
            {
                if (animationAttrs.NormalAniDuration.HasValue)
                {
                    normalAniArray[i].Duration = (int)animationAttrs.NormalAniDuration.Value;
                }

                if (animationAttrs.NormalAniScaleRatio.HasValue)
                {
                    float scale = animationAttrs.NormalAniScaleRatio.Value;
                    normalAniArray[i].AnimateTo(pinBgImageArray[i], "Scale", new Vector3(scale, scale, 0), AnimationCurve.Out);
                }

                if (animationAttrs.FocusedAniDuration.HasValue)
                {
                    focusedAniArray[i].Duration = (int)animationAttrs.FocusedAniDuration.Value;
                }

                if (animationAttrs.FocusedAniScaleRatio.HasValue)
                {
                    float scale = animationAttrs.FocusedAniScaleRatio.Value;
                    focusedAniArray[i].AnimateTo(pinBgImageArray[i], "Scale", new Vector3(scale, scale, 0), AnimationCurve.Elastic);
                }

                if (animationAttrs.SelectedAniDuration.HasValue)
                {
                    selectedAniArray[i].Duration = (int)animationAttrs.SelectedAniDuration.Value;
                }

                if (animationAttrs.SelectedAniScaleRatio.HasValue)
                {
                    float scale = animationAttrs.SelectedAniScaleRatio.Value;
                    selectedAniArray[i].AnimateTo(pinBgImageArray[i], "Scale", new Vector3(scale, scale, 0), AnimationCurve.Basic);
                }

                if (animationAttrs.ShowAsteriskAniDuration.HasValue)
                {
                    asteriskShowAniArray[i].Duration = (int)animationAttrs.ShowAsteriskAniDuration.Value;
                }

                if (animationAttrs.ShowAsteriskAniScaleRatio.HasValue)
                {
                    float scale = animationAttrs.ShowAsteriskAniScaleRatio.Value;
                    asteriskShowAniArray[i].AnimateTo(pinAsteriskImageArray[i], "Scale", new Vector3(scale, scale, 0), AnimationCurve.Basic);
                }

                if (animationAttrs.HideAsteriskAniDuration.HasValue)
                {
                    asteriskHideAniArray[i].Duration = (int)animationAttrs.HideAsteriskAniDuration.Value;
                }

                if (animationAttrs.HideAsteriskAniScaleRatio.HasValue)
                {
                    float scale = animationAttrs.HideAsteriskAniScaleRatio.Value;
                    asteriskHideAniArray[i].AnimateTo(pinAsteriskImageArray[i], "Scale", new Vector3(scale, scale, 0), AnimationCurve.Basic);
                }
            }
        }

        /// <summary>
        /// Size is truncated to whole pixels, and only the Y position is taken, leaving the
        /// horizontal centering from ParentOrigin in place.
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
            }

            if (attributes.containViewAttrs.Position != null)
            {
                containerView.PositionY = attributes.containViewAttrs.Position.Y;
            }
        }

        /// <summary>
        /// Restyles every background image from the current index: the focused pin gets Selected
        /// while the number pad flag reads 1, otherwise Focused, and the rest Normal. Example:
        /// focusedPinIndex 2 with the pad shown gives pin 2 Selected and pins 0, 1 and 3 Normal.
        /// Only images change here; scale is left to the animations.
        /// </summary>
        private void ApplyPinBgImageAttrs()
        {
            if (attributes.PinBgImageAttrs == null || pinBgImageArray == null)
            {
                return;
            }

            bool isNumberPadVisible = CheckNumberPadState();
            int pinCount = pinBgImageArray.Length;
            TNLog.D($"apply pinBgImage, count = {pinCount}");

            for (int i = 0; i < pinCount; i++)
            {
                if (i == focusedPinIndex)
                {
                    if (isNumberPadVisible)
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
        /// Shows asterisks for pins before the focused index, or for all pins when the focused
        /// index is the last one. Example with 4 pins: index 2 shows pins 0 and 1 and hides 2 and
        /// 3, while index 3 shows all four. Scale is set directly, not animated.
        /// </summary>
        private void ApplyPinAsteriskImageAttrs()
        {
            if (attributes.PinAsteriskImageAttrs == null)
            {
                return;
            }

            int pinCount = pinAsteriskImageArray.Length;
            TNLog.D($"apply pinAsterishImage, count = {pinCount}");

            for (int i = 0; i < pinCount; i++)
            {
                if (focusedPinIndex == pinCount - 1 || i < focusedPinIndex)
                {
                    UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, true);
                }
                else
                {
                    UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, false);
                }
            }
        }

        /// <summary>
        /// PinPosition must hold at least one entry per pin; a null entry leaves that pin where it
        /// was.
        /// </summary>
        private void ApplyPinPositionAttrs()
        {
            if (attributes.PinPosition == null)
            {
                return;
            }

            int pinCount = pinBgImageArray.Length;
            TNLog.D($"count = {pinCount}");

            for (int i = 0; i < pinCount; i++)
            {
                if (attributes.PinPosition[i] != null)
                {
                    float x = attributes.PinPosition[i].X;
                    float y = attributes.PinPosition[i].Y;
                    pinBgImageArray[i].Position = new Position(x, y, 0);
                }
            }

            // The relayout resets every pin's Y to 0 inside its row view, so only the X given here
            // lasts.
            UpdateComponentsPosition();
        }

        /// <summary>
        /// Pin1LineTextAttrs only gates this method and supplies the label position; the font comes
        /// from textStyle, enlargeState and highContrastState, each falling back to its default
        /// when unset.
        /// </summary>
        private void ApplyPin1TextAttrs()
        {
            if (attributes.Pin1LineTextAttrs == null || pin1LineLabel == null)
            {
                return;
            }

            if (attributes.Pin1LineTextAttrs.Position != null)
            {
                float x = attributes.Pin1LineTextAttrs.Position.X;
                float y = attributes.Pin1LineTextAttrs.Position.Y;
                pin1LineLabel.Position = new Position(x, y, 0);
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

            string textStyle = string.Empty;
            if (attributes.textStyle != null)
            {
                textStyle = attributes.textStyle;
            }

            TNLog.I($"style = {textStyle}, enlargeState = {enlargeState}, highContrastState = {highContrastState}");
            // Replaces pin1LineProperty, so a value set earlier through Pin1LineTextProperty does
            // not outlive an update.
            pin1LineProperty = FontStyle.GetAttribute(textStyle, "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);
            ApplyAttributes(pin1LineLabel, pin1LineProperty);
        }

        /// <summary>
        /// Same font resolution as ApplyPin1TextAttrs for the second label; with one row
        /// pin2LineLabel is null, so this returns at once.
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

            string textStyle = string.Empty;
            if (attributes.textStyle != null)
            {
                textStyle = attributes.textStyle;
            }

            TNLog.I($"style = {textStyle}, enlargeState = {enlargeState}, highContrastState = {highContrastState}");
            pin2LineProperty = FontStyle.GetAttribute(textStyle, "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);
            ApplyAttributes(pin2LineLabel, pin2LineProperty);
        }

        /// <summary>
        /// OnKeyEvent has already cleared the slot at the current index; the index then steps back
        /// one and stops at 0. Example: index 2 becomes 1, while index 0 stays 0 with
        /// previousFocusedIndex also 0.
        /// </summary>
        private void UpdatePinByBackSpaceKeyInput(bool isKeyEventFromNumberPad)
        {
            TNLog.D($"update pins, focusedPinIndex = {focusedPinIndex}");

            previousFocusedIndex = focusedPinIndex;
            if (focusedPinIndex > 0)
            {
                focusedPinIndex--;
            }

            UpdatePinComponentStateByKeyInput(isKeyEventFromNumberPad);
            SendFocusChangeEvent();
        }

        /// <summary>
        /// Runs after OnKeyEvent stored the digit at focusedPinIndex; the index advances unless it
        /// is on the last pin, and reaching the last pin blocks further keys and builds the
        /// completion event.
        /// </summary>
        private void UpdatePinByNumberKeyInput(bool isKeyEventFromNumberPad)
        {
            if (attributes == null)
            {
                return;
            }

            TNLog.I($"update pins, focusedPinIndex = {focusedPinIndex}");

            previousFocusedIndex = focusedPinIndex;

            // Captured before the index moves, so PinIndex and PinNumber describe the pin just
            // filled.
            PinInputEventArgs inputArgs = new PinInputEventArgs()
            {
                NumberOfPins = pinBgImageArray.Length,
                NumberOfPinsPerRow = numberOfPinsPerRow,
                PinIndex = focusedPinIndex,
                PinNumber = inputtedPins[focusedPinIndex]
            };
            PinInputCompletedEventArgs completedArgs = null;

            int pinCount = pinBgImageArray.Length;
            if (focusedPinIndex < pinCount - 1)
            {
                focusedPinIndex++;
            }
            else if (focusedPinIndex == pinCount - 1)
            {
                // From here until ResetPins, OnKeyEvent ignores every key.
                isEventBlock = true;
                completedArgs = new PinInputCompletedEventArgs();

                // 4 pins: one row and no comparison, so AreInputtedPinsCorrect stays null for the
                // listener to decide.
                if (pinCount == 4)
                {
                    completedArgs.numberOfRows = 1;
                    completedArgs.numberOftotalPins = pinCount;
                    completedArgs.inputtedPins = GetInputtedPins();
                    completedArgs.AreInputtedPinsCorrect = null;
                }
                else if (pinCount == 8)
                {
                    // 8 pins: the first row is compared with the second, so 1,2,3,4 then 1,2,3,4
                    // gives true, and 1,2,3,4 then 1,2,4,3 gives false. Any other pin count
                    // completes with default values.
                    int[] firstPins = new int[4];
                    for (int i = 0; i < 4; i++)
                    {
                        firstPins[i] = inputtedPins[i];
                    }

                    int[] secondPins = new int[4];
                    for (int i = 0; i < 4; i++)
                    {
                        secondPins[i] = inputtedPins[4 + i];
                    }

                    completedArgs.numberOfRows = 2;
                    completedArgs.numberOftotalPins = pinCount;
                    completedArgs.inputtedPins = GetInputtedPins();
                    completedArgs.AreInputtedPinsCorrect = IsSequenceEqual(firstPins, secondPins);
                }
            }

            // Visuals and the focus event come first; listeners then get PinInputEvent for the
            // digit and, on the last pin, PinInputCompletedEvent right after it.
            UpdatePinComponentStateByKeyInput(isKeyEventFromNumberPad);
            SendFocusChangeEvent();

            OnPinInputEvent(this, inputArgs);
            if (completedArgs != null)
            {
                OnPinInputCompletedEvent(this, completedArgs);
            }
        }

        /// <summary>
        /// Restyles pins after an index change, using previousFocusedIndex and focusedPinIndex to
        /// pick the asterisk and scale animations.
        /// </summary>
        private void UpdatePinComponentStateByKeyInput(bool isKeyEventFromNumberPad)
        {
            bool isNumberPadVisible = CheckNumberPadState();
            int pinCount = pinBgImageArray.Length;
            if (pinCount <= 0)
            {
                return;
            }

            // The navigation sound plays only for keys not from the number pad device.
            if (!isKeyEventFromNumberPad)
            {
                AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);
            }

            // Both indexes sit on the last pin only after a digit lands on it, since the index
            // never advances past it; then only that pin's asterisk animates in and nothing else
            // is restyled.
            if (previousFocusedIndex == pinCount - 1 && focusedPinIndex == pinCount - 1)
            {
                PlayShowAnimationOnAsteriskImage(focusedPinIndex);
                return;
            }

            // Same image choice as ApplyPinBgImageAttrs, made per pin.
            for (int i = 0; i < pinCount; i++)
            {
                if (i == focusedPinIndex)
                {
                    if (isNumberPadVisible)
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

                // Forward move: asterisks before the old index are shown at once and the rest
                // hidden, and the old index's own asterisk animates in below. Example 1 to 2: pin
                // 0 at scale 1, pins 1 onward at 0, then pin 1 animates to 1.
                if (previousFocusedIndex < focusedPinIndex)
                {
                    UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, i < previousFocusedIndex);
                }
                else if (previousFocusedIndex > focusedPinIndex)
                {
                    // Backward move: pins up to the new index stay shown, and that pin's asterisk
                    // animates out below. Example 2 to 1: pins 0 and 1 at scale 1, the rest at 0,
                    // then pin 1 animates to 0. With equal indexes, as after backspace at pin 0,
                    // asterisks are left as they are.
                    UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, i <= focusedPinIndex);
                }
            }

            // Enlarges the current pin with the selected or focused scale, and shrinks the
            // previous pin back to normal when it differs.
            if (isNumberPadVisible)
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

        private void PlaySelectedAnimation()
        {
            TNLog.D($"previousFocusedPinIndex = {previousFocusedIndex}, focusedPinIndex = {focusedPinIndex}");

            selectedAniArray[focusedPinIndex].Play();
            // When the index did not move, the normal animation would shrink the very pin just
            // enlarged, so it is skipped.
            if (focusedPinIndex != previousFocusedIndex)
            {
                normalAniArray[previousFocusedIndex].Play();
            }
        }

        private void PlayFocusedAnimation()
        {
            TNLog.D($"previousFocusedPinIndex = {previousFocusedIndex}, focusedPinIndex = {focusedPinIndex}");

            focusedAniArray[focusedPinIndex].Play();
            // Same skip as in PlaySelectedAnimation.
            if (focusedPinIndex != previousFocusedIndex)
            {
                normalAniArray[previousFocusedIndex].Play();
            }
        }

        private void PlayShowAnimationOnAsteriskImage(int index)
        {
            TNLog.D($"previousFocusedPinIndex = {previousFocusedIndex}, focusedPinIndex = {focusedPinIndex}, index = {index}");
            asteriskShowAniArray[index].Play();
        }

        private void PlayHideAnimationOnAsteriskImage(int index)
        {
            TNLog.D($"previousFocusedPinIndex = {previousFocusedIndex}, focusedPinIndex = {focusedPinIndex}, index = {index}");
            asteriskHideAniArray[index].Play();
        }

        /// <summary>
        /// Copies one state's size, border and image URL onto a pin; out-of-range indexes, missing
        /// pins and null state entries are ignored, and any member left null keeps the pin's
        /// current value.
        /// </summary>
        internal void UpdatePinBgImageBetweenStates(int index, StateType targetState)
        {
            if (attributes.PinBgImageAttrs == null || pinBgImageArray == null)
            {
                return;
            }

            int pinCount = pinBgImageArray.Length;
            if (index < 0 || index > pinCount - 1)
            {
                return;
            }

            if (pinBgImageArray[index] == null)
            {
                return;
            }

            ImageAttributes stateAttrs = attributes.PinBgImageAttrs[(int)targetState];
            if (stateAttrs == null)
            {
                return;
            }

            if (stateAttrs.Size != null)
            {
                float width = stateAttrs.Size.Width;
                float height = stateAttrs.Size.Height;
                // Sizes are truncated to integers, so a width of 80.6 becomes 80.
                pinBgImageArray[index].Size2D = new Size2D((int)width, (int)height);
            }

            if (stateAttrs.Border != null)
            {
                Rectangle border = stateAttrs.Border;
                pinBgImageArray[index].Border = new Rectangle(border.X, border.Y, border.Width, border.Height);
            }

            if (stateAttrs.ResourceURL != null)
            {
                pinBgImageArray[index].ResourceUrl = stateAttrs.ResourceURL;
            }
        }

        /// <summary>
        /// Unlike the background images, a missing size or URL is not skipped: the asterisk resets
        /// to 0 by 0 and an empty string. isShow sets scale 1 or 0 at once, which the show and hide
        /// animations later move between.
        /// </summary>
        private void UpdatePinAsteriskImageBetweenNormalAndFocused(int index, bool isFromNormalToFocused, bool isShow)
        {
            if (attributes.PinAsteriskImageAttrs == null || pinAsteriskImageArray == null)
            {
                return;
            }

            int pinCount = pinAsteriskImageArray.Length;
            if (index < 0 || index > pinCount - 1)
            {
                return;
            }

            if (pinAsteriskImageArray[index] == null)
            {
                return;
            }

            float width = 0;
            float height = 0;
            string resourceUrl = string.Empty;

            // Entry 1 when isFromNormalToFocused is true, entry 0 otherwise.
            ImageAttributes stateAttrs = attributes.PinAsteriskImageAttrs[isFromNormalToFocused ? 1 : 0];
            if (stateAttrs != null)
            {
                if (stateAttrs.Size != null)
                {
                    width = stateAttrs.Size.Width;
                    height = stateAttrs.Size.Height;
                }

                if (stateAttrs.ResourceURL != null)
                {
                    resourceUrl = stateAttrs.ResourceURL;
                }
            }

            pinAsteriskImageArray[index].Size2D = new Size2D((int)width, (int)height);
            pinAsteriskImageArray[index].ResourceUrl = resourceUrl;

            if (isShow)
            {
                pinAsteriskImageArray[index].ScaleX = 1.0f;
                pinAsteriskImageArray[index].ScaleY = 1.0f;
            }
            else
            {
                pinAsteriskImageArray[index].ScaleX = 0.0f;
                pinAsteriskImageArray[index].ScaleY = 0.0f;
            }
        }

        private void OnPinInputEvent(object sender, PinInputEventArgs e)
        {
            TNLog.D("on pin input event");
            // Handlers run synchronously inside the key handling; with no subscriber nothing
            // happens.
            pinInputHandler?.Invoke(sender, e);
        }

        private void OnPinInputCompletedEvent(object sender, PinInputCompletedEventArgs e)
        {
            TNLog.D("on pin input complete event");
            pinInputCompletedHandler?.Invoke(sender, e);
        }

        /// <summary>
        /// Only pins.Length entries are compared, so otherPins must be at least as long as pins.
        /// </summary>
        private bool IsSequenceEqual(int[] pins, int[] otherPins)
        {
            // An empty pins array compares equal to anything.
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
        /// Reads the flag on every call rather than caching it; any value other than 1 counts as
        /// hidden.
        /// </summary>
        private bool CheckNumberPadState()
        {
            Vconf.GetInt(numberPadKeyValue, out int value);
            TNLog.D($"NumberPad show/hide state. 1 indicate show; !1 indicate hide. value = {value}");

            return value == 1;
        }

        /// <summary>
        /// Called on flag changes: restyles every pin as ApplyPinBgImageAttrs does and plays the
        /// selected or focused animation on the current pin. The null and range guards make it
        /// return quietly if the arrays are gone or the index is out of range.
        /// </summary>
        private void NumberPadStateVConfCB(IntPtr nodePtr, IntPtr userData)
        {
            Vconf.GetInt(numberPadKeyValue, out int value);
            TNLog.D($"NumberPad show/hide state. 1 indicate show; !1 indicate hide. value = {value}");

            if (pinBgImageArray == null)
            {
                return;
            }

            int pinCount = pinBgImageArray.Length;
            if (focusedPinIndex < 0 || focusedPinIndex > pinCount - 1)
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
                // Only the current pin animates here; the other pins just change image.
                selectedAniArray[focusedPinIndex].Play();
            }
            else
            {
                focusedAniArray[focusedPinIndex].Play();
            }
        }

        /// <summary>
        /// Handles key events on this control; returning true consumes the key, false lets it
        /// continue.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            TNLog.I($"---, on key event, State = {e.Key.State}, DeviceName = {e.Key.DeviceName}");

            // Key-up and any other state pass through unhandled.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            // Used later to mute the navigation sound for input from the number pad device.
            bool isKeyEventFromNumberPad = e.Key.DeviceName == Constants.NUMBERPAD_DEVICENAME;

            // After the last pin is filled, every key, navigation included, passes through until
            // ResetPins.
            if (isEventBlock)
            {
                return false;
            }

            string keyName = e.Key.KeyPressedName;

            // Return opens the number pad immediately, but only while focused.
            if (keyName == "Return")
            {
                if (IsFocused)
                {
                    TNLog.D("---, this is focused, when receive return key, should show numberpad");
                    ShowNumberPad();
                }
            }
            else if (keyName == "Up")
            {
                // Set before focusing so the resulting OnFocusGained skips the number pad timer.
                isPinGainedFocusFromUpPress = true;
                FocusManager.Instance.SetCurrentFocusView(this);
            }
            else if (keyName == "Down")
            {
                // Down is not consumed and continues past this control.
                return false;
            }
            else if (keyName == "Left" || keyName == "Right")
            {
                // Left and Right are consumed, so they go no further than this control.
                return true;
            }
            else if (keyName == "BackSpace")
            {
                TNLog.D($"---, receive BackSpace, focusedPinIndex = {focusedPinIndex}");
                // Clears the current slot, then UpdatePinByBackSpaceKeyInput steps back one pin.
                inputtedPins[focusedPinIndex] = -1;
                UpdatePinByBackSpaceKeyInput(isKeyEventFromNumberPad);
                return true;
            }
            else
            {
                // Accepts "0" to "9" and "KP_0" to "KP_9": "7" gives 7 from its first character
                // and "KP_7" gives 7 from its fourth; any other name leaves -1 and is ignored.
                int pinValue = -1;
                if (keyName != null && keyName.Length == 1 && keyName[0] >= '0' && keyName[0] <= '9')
                {
                    pinValue = keyName[0] - '0';
                }
                else if (keyName != null && keyName.Length == 4 && keyName.StartsWith("KP_", StringComparison.Ordinal) && keyName[3] >= '0' && keyName[3] <= '9')
                {
                    pinValue = keyName[3] - '0';
                }

                // Digits are stored only while focused and are not consumed, since the method
                // still returns false.
                if (pinValue >= 0 && IsFocused)
                {
                    TNLog.I($"---, focusedPinIndex = {focusedPinIndex}");
                    inputtedPins[focusedPinIndex] = pinValue;
                    UpdatePinByNumberKeyInput(isKeyEventFromNumberPad);
                }
            }

            return false;
        }

        /// <summary>
        /// Switches only the current pin between the Focused and Normal image and animation; other
        /// pins keep their look. Focus gain uses Focused even while the number pad is shown, until
        /// NumberPadStateVConfCB or a key input picks Selected.
        /// </summary>
        internal void UpdateFocusedPinBetweenNormalAndFocused(bool isFromNormalToFocused)
        {
            if (pinBgImageArray == null || focusedPinIndex < 0)
            {
                return;
            }

            int viewArrayLength = pinBgImageArray.Length;
            if (focusedPinIndex > viewArrayLength - 1)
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
                    TNLog.D($"focusedPinIndex = {focusedPinIndex}, play normal to focused animation");
                    focusedAniArray[focusedPinIndex].Play();
                }
            }
            else
            {
                UpdatePinBgImageBetweenStates(focusedPinIndex, StateType.Normal);

                if (normalAniArray[focusedPinIndex] != null)
                {
                    TNLog.D($"focusedPinIndex = {focusedPinIndex}, play focused to normal animation");
                    normalAniArray[focusedPinIndex].Play();
                }
            }
        }

        /// <summary>
        /// Raises FocusChangedEvent with previousFocusedIndex and focusedPinIndex when a handler is
        /// attached; isFocusChangedEventProcessed, when set, swallows one event and resets itself.
        /// </summary>
        private void SendFocusChangeEvent()
        {
            if (focusChangedHandler != null)
            {
                FocusChangedEventArgs args = new FocusChangedEventArgs();

                if (isFocusChangedEventProcessed)
                {
                    isFocusChangedEventProcessed = false;
                    return;
                }

                args.FromIndex = previousFocusedIndex;
                args.ToIndex = focusedPinIndex;

                focusChangedHandler(this, args);
            }
        }

        /// <summary>
        /// Chooses the layout by pin count; counts other than 4 and 8 leave layout unchanged.
        /// </summary>
        internal void UpdateComponentsPosition()
        {
            if (pinBgImageArray == null)
            {
                return;
            }

            int pinBgImageCount = pinBgImageArray.Length;
            if (pinBgImageCount == 4)
            {
                UpdateComponentsPositionFor1Line();
            }
            else if (pinBgImageCount == 8)
            {
                UpdateComponentsPositionFor2Line();
            }
        }

        /// <summary>
        /// Single-row layout: the label is sized to its text height at the configured width, the
        /// row view sits 30 below the label, and the container height is label plus row plus 30.
        /// Example: a label 40 high with the 120-high row gives row Y 70 and container height 190.
        /// </summary>
        private void UpdateComponentsPositionFor1Line()
        {
            if (attributes == null)
            {
                return;
            }

            //Only calculate the height

            //Position info of Pin1LineLabel is fixed
            float pin1LineLabelHeight = 0;
            if (attributes.Pin1LineTextAttrs != null)
            {
                if (attributes.Pin1LineTextAttrs.Size != null)
                {
                    float width = attributes.Pin1LineTextAttrs.Size.Width;

                    if (pin1LineLabel != null)
                    {
                        // Height is measured for the configured width, then both are truncated to
                        // integers for Size2D.
                        pin1LineLabelHeight = pin1LineLabel.GetHeightForWidth(width);
                        pin1LineLabel.Size2D = new Size2D((int)width, (int)pin1LineLabelHeight);
                    }
                }
            }
            //Position info of PinImage is fixed
            float pinBgImageHeight = 0;
            // pinBgImageHeight stays 0, so every pin is placed at Y 0 in its row view.
            if (pinBgImageArray != null)
            {
                int viewArrayLength = pinBgImageArray.Length;
                for (int i = 0; i < viewArrayLength; i++)
                {
                    if (pinBgImageArray[i] != null)
                    {
                        pinBgImageArray[i].PositionY = pinBgImageHeight;
                    }
                }
            }

            if (pin1LineLabel != null)
            {
                pin1LineView.PositionY = 30 + pin1LineLabel.SizeHeight;
                containerView.SizeHeight = pin1LineLabel.SizeHeight + pin1LineView.SizeHeight + 30;
            }

            // The control is resized, and its layout fixed to the container height and current
            // width, only when the height changed.
            if (SizeHeight != containerView.SizeHeight)
            {
                SizeHeight = containerView.SizeHeight;
                LayoutUtil.SetLayoutHeightSpecificationFixed(this, (int)SizeHeight);
                LayoutUtil.SetLayoutWidthSpecificationFixed(this, (int)SizeWidth);
            }
        }

        /// <summary>
        /// Two-row layout stacks label 1, row 1, label 2 and row 2. Example with both labels 40
        /// high and 120-high rows: row 1 at Y 70, label 2 at 190, row 2 at 230, and container
        /// height 40 + 120 + 10 + 40 + 120 + 30 = 360.
        /// </summary>
        private void UpdateComponentsPositionFor2Line()
        {
            if (attributes == null)
            {
                return;
            }

            //Only calculate the height

            //UpdatePin1Text
            float pin1LineLabelHeight = 0;
            if (attributes.Pin1LineTextAttrs != null)
            {
                if (attributes.Pin1LineTextAttrs.Size != null)
                {
                    float width = attributes.Pin1LineTextAttrs.Size.Width;

                    if (pin1LineLabel != null)
                    {
                        pin1LineLabelHeight = pin1LineLabel.GetHeightForWidth(width);
                        pin1LineLabel.Size2D = new Size2D((int)width, (int)pin1LineLabelHeight);
                    }
                }
            }

            // UpdatePin2Text
            float pin2LineLabelHeight = 0;
            if (attributes.Pin2LineTextAttrs != null)
            {
                if (attributes.Pin2LineTextAttrs.Size != null)
                {
                    float width = attributes.Pin2LineTextAttrs.Size.Width;

                    if (pin2LineLabel != null)
                    {
                        pin2LineLabelHeight = pin2LineLabel.GetHeightForWidth(width);
                        pin2LineLabel.Size2D = new Size2D((int)width, (int)pin2LineLabelHeight);
                    }
                }
            }

            //UpdatePinPosition
            float firstPinBgImageHeight = 0;
            float secondPinBgImageHeight = 0;
            if (pinBgImageArray != null)
            {
                int viewArrayLength = pinBgImageArray.Length;
                for (int i = 0; i < viewArrayLength; i++)
                {
                    if (pinBgImageArray[i] != null)
                    {
                        // Both halves get Y 0, so each row's pins sit at the top of their own row
                        // view.
                        if (i < viewArrayLength / 2)
                        {
                            pinBgImageArray[i].PositionY = firstPinBgImageHeight;
                        }
                        else
                        {
                            pinBgImageArray[i].PositionY = secondPinBgImageHeight;
                        }
                    }
                }
            }

            if (pin1LineLabel != null && pin2LineLabel != null)
            {
                pin1LineView.PositionY = pin1LineLabel.SizeHeight + 30;
                pin2LineLabel.PositionY = pin1LineView.PositionY + pin1LineView.SizeHeight;
                pin2LineView.PositionY = pin2LineLabel.PositionY + pin2LineLabel.SizeHeight;

                containerView.SizeHeight = pin1LineLabel.SizeHeight + pin1LineView.SizeHeight +
                                10 + pin2LineLabel.SizeHeight + pin2LineView.SizeHeight + 30;
            }

            if (SizeHeight != containerView.SizeHeight)
            {
                SizeHeight = containerView.SizeHeight;
                LayoutUtil.SetLayoutHeightSpecificationFixed(this, (int)SizeHeight);
                LayoutUtil.SetLayoutWidthSpecificationFixed(this, (int)SizeWidth);
            }
        }

        /// <summary>
        /// Fires once per focus gain: opens the number pad and stops the timer, and returning false
        /// also tells the timer not to repeat.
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
        /// Receives window-level keys, including XF86More grabbed while focused; every key-down
        /// writes the log line, but only XF86More launches the number pad in more-key mode.
        /// </summary>
        private void OnKeyEventFromWindow(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                TNLog.I("Show NumberPad again, KeyName: XF86More");
                if (e.Key.KeyPressedName == "XF86More")
                {
                    ShowNumberPad(MOREKEY);
                }
            }
        }
    }
}
