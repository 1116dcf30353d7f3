/*
 * Implements a PIN entry component made of a grid of pin boxes, rows times boxes per row, and
 * keeps the entered digits in an int array where -1 marks an empty box. Digit keys, keypad digits
 * and BackSpace, whether from a remote or from the on-screen number pad, move two cursors
 * (previousIndex and currentIndex). Each move shows or hides an asterisk frame image and moves
 * focus among the boxes' UIPlates, then raises PinInputEvent with a 1-based box number. Gaining
 * focus grabs the More key and launches the number-pad app; losing focus pauses that app. A touch
 * outside the pin boxes also hides the pad. Child elements are found by name, "PinBox{n}",
 * "PinBox{n}Image" and "PinBox{n}UIPlate" with n counted from 1, so the helpers that wire them up
 * only take effect once those elements exist.
 */
using System;
using System.ComponentModel;
using System.Text;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.System;
using Tizen.TV.Application;
using Tizen.TV;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    public class PinBase : Component
    {
        private const string MOREKEY = "more_key";
        /// <summary>
        /// previousIndex is the last box written to and currentIndex is the next box to write. Both
        /// are 0-based. After the final box is filled, both equal pinBoxCount - 1, and that pair is
        /// what marks the PIN as full.
        /// </summary>
        private int previousIndex;
        private int currentIndex;
        /// <summary>
        /// 0-based index of the UIPlate to put in focus state. It can equal pinBoxCount after the
        /// last digit is entered, and then no plate matches and all plates stay normal.
        /// </summary>
        private int pinBoxUIPlateFocusedIndex;

        /// <summary>
        /// One slot per box, holding 0 to 9 for an entered digit or -1 for empty. GetInputtedPins
        /// hands out this same array.
        /// </summary>
        private int[] inputtedPins;
        private EventHandler<int> pinInputHandler;
        /// <summary>
        /// Set after the first focus gain, so the number pad opens automatically only on that first
        /// focus. Later openings need Enter, the More key or a touch.
        /// </summary>
        private bool isFirsttimeFocusGained;
        internal uint pinBoxRowCount;
        internal uint pinBoxCountPerRow;
        internal uint pinBoxCount;
        /// <summary>
        /// When left null, no x/y position is sent to the number-pad app.
        /// </summary>
        public UnitPosition NumberPadUnitPosition { get; set; } = null;
        /// <summary>
        /// These defaults stay in place unless one of the constructors that take sizes overrides
        /// them.
        /// </summary>
        internal int pinBoxSize = 7;
        internal int pinNumSize = 2;

        private Window currentWindow = null;
        private const string numberPadKeyValue = "memory/function-osd/number_pad_show";
        /// <summary>
        /// All four constructors only store the grid shape (plus an optional preset and sizes) and
        /// then call Initialize, which derives pinBoxCount from rows times boxes per row.
        /// </summary>
        public PinBase(uint pinBoxRowCount, uint pinBoxCountPerRow)
        {
            this.pinBoxRowCount = pinBoxRowCount;
            this.pinBoxCountPerRow = pinBoxCountPerRow;
            this.Initialize();
        }

        public PinBase(string presetName, uint pinBoxRowCount, uint pinBoxCountPerRow)
        {
            this.presetName = presetName;
            this.pinBoxRowCount = pinBoxRowCount;
            this.pinBoxCountPerRow = pinBoxCountPerRow;
            this.Initialize();
        }

        public PinBase(uint pinBoxRowCount, uint pinBoxCountPerRow, int pinBoxSize, int pinNumSize)
        {
            this.pinBoxRowCount = pinBoxRowCount;
            this.pinBoxCountPerRow = pinBoxCountPerRow;
            this.pinBoxSize = pinBoxSize;
            this.pinNumSize = pinNumSize;
            this.Initialize();
        }

        public PinBase(string presetName, uint pinBoxRowCount, uint pinBoxCountPerRow, int pinBoxSize, int pinNumSize)
        {
            this.presetName = presetName;
            this.pinBoxRowCount = pinBoxRowCount;
            this.pinBoxCountPerRow = pinBoxCountPerRow;
            this.pinBoxSize = pinBoxSize;
            this.pinNumSize = pinNumSize;
            this.Initialize();
        }

        /// <summary>
        /// Undoes what OnFocusGained set up: all plates go back to normal, the pad is paused, and
        /// the window key handler and More-key grab are released.
        /// </summary>
        public override void OnFocusLost()
        {
            FluxLogger.InfoP("[%d1] ----- lost focus -----", ID);
            //Pinbox UIPlate change to normal
            this.UpdatePinBoxUIPlateState(disable: true);
            this.HideNumberPad();
            Window.Instance.KeyEvent -= OnKeyEventFromWindow;
            TVWindow.UnGrabKey(Window.Instance, "XF86More", TVKeyGrabModes.OwnerEvent);
        }

        /// <summary>
        /// Subscribes to window key events and grabs XF86More so OnKeyEventFromWindow can reopen
        /// the pad with the More key while this component has focus.
        /// </summary>
        public override void OnFocusGained()
        {
            FluxLogger.InfoP("[%d1] ----- gained focus -----", ID);

            this.UpdatePinBoxUIPlateState(disable: false);
            if (!this.isFirsttimeFocusGained)
            {
                // ShowNumberPad runs before the flag is set, so the first launch still sees it as
                // false and sends the "tts" skip extra.
                this.ShowNumberPad();
                this.isFirsttimeFocusGained = true;
            }

            Window.Instance.KeyEvent += OnKeyEventFromWindow;
            TVWindow.GrabKey(Window.Instance, "XF86More", TVKeyGrabModes.OwnerEvent);
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();
        }

        /// <summary>
        /// Returns the internal array itself, not a copy. A caller writing into it changes the
        /// component's stored PIN.
        /// </summary>
        public int[] GetInputtedPins()
        {
            return this.inputtedPins;
        }

        /// <summary>
        /// Clears every slot to -1, hides every asterisk using 1-based numbers (i + 1), and puts
        /// focus back on the first plate. isFirsttimeFocusGained is left as it is.
        /// </summary>
        public void ResetPins()
        {
            this.previousIndex = 0;
            this.currentIndex = 0;
            this.pinBoxUIPlateFocusedIndex = 0;
            for (int i = 0; i < this.pinBoxCount; i++)
            {
                this.inputtedPins[i] = -1;
                this.ChangePinBoxAsteriskVisibility(i + 1, false);
            }
            this.UpdatePinBoxUIPlateState(disable :false);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void HideNumberPad()
        {
            try
            {
                // The pad runs as a separate application, so hiding it means pausing that app. Any
                // exception is logged rather than thrown.
                AppManagerExtension.PauseApp("org.tizen.function-osd");
                UnregisterInterceptTouchEvent();
                FluxLogger.InfoP("[%d1] hide number pad", ID);
            }
            catch (Exception e)
            {
                FluxLogger.FatalP("[%d1] Applications.Exception = %s1", ID, e.Message);
            }
        }

        public event EventHandler<int> PinInputEvent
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

        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler<bool> NumberPadVisibilityChanged;

        /// <summary>
        /// Work runs only on an explicit dispose, and only once, because of the disposed check.
        /// Handlers are taken off each plate and off the last box's frame image before DestroyTree
        /// removes the elements.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (this.disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                this.HideNumberPad();
                TVWindow.UnGrabKey(Window.Instance, "XF86More", TVKeyGrabModes.OwnerEvent);
                for (int i = 0; i < this.pinBoxCount; i++)
                {
                    UIPlate uIPlate = this.GetPinBoxUIPlate(i);
                    if (uIPlate != null)
                    {
                        uIPlate.GrabTouchAfterLeave = false;
                        uIPlate.TouchEvent -= this.OnUIPlateTouchEvent;
                        uIPlate.HoverEvent -= this.OnUIplateHoverEvent;
                    }
                }
                FrameImageBox lastPinBoxFrameImage = null;
                if (this.pinBoxCount != 0)
                {
                    // pinBoxCount is unsigned, so the zero check keeps the index at or above 0
                    // before the cast.
                    lastPinBoxFrameImage = this.GetPinBoxFrameImage((int)this.pinBoxCount - 1);
                }
                if (lastPinBoxFrameImage != null)
                {
                    lastPinBoxFrameImage.Finished -= this.OnLastPinBoxAnimationFinished;
                }
                DestroyTree();

                base.KeyEvent -= OnKeyEvent;
            }
            base.Dispose(type);
        }
        private void Initialize()
        {
            base.KeyEvent += OnKeyEvent;
            this.Focusable = true;
            this.previousIndex = 0;
            this.currentIndex = 0;
            this.pinBoxUIPlateFocusedIndex = 0;
            // This is an unsigned product. For example, 2 rows of 3 boxes give 6 slots.
            this.pinBoxCount = this.pinBoxRowCount * this.pinBoxCountPerRow;
            this.inputtedPins = new int[this.pinBoxCount];
            for (int i = 0; i < this.pinBoxCount; i++)
            {
                this.inputtedPins[i] = -1;
            }
            this.isFirsttimeFocusGained = false;
            // Keeps this component's state changes from passing down to its children.
            EnablePropagateState = false;
        }
        /// <summary>
        /// Sends a launch request to the number-pad app with extra data. The type is always
        /// NUM_PIN, and skipdone is always sent. The tts skip is sent only before the first focus
        /// gain completes. x/y are sent in pixels, converted from NumberPadUnitPosition units.
        /// launch_mode is sent only when called with the More key name.
        /// </summary>
        private void ShowNumberPad(string keyName = "")
        {
            try
            {
                AppControl appControl = new AppControl
                {
                    ApplicationId = "org.tizen.function-osd"
                };
                appControl.ExtraData?.Add("type", "NUM_PIN");
                if (!isFirsttimeFocusGained)
                {
                    appControl.ExtraData?.Add("tts", "skip");
                }
                appControl.ExtraData?.Add("skipdone", "skip");
                if (NumberPadUnitPosition != null)
                {
                    appControl.ExtraData?.Add("x", DisplayMetrics.Instance.UnitToPixel(NumberPadUnitPosition.X).ToString());
                    appControl.ExtraData?.Add("y", DisplayMetrics.Instance.UnitToPixel(NumberPadUnitPosition.Y).ToString());
                }
                if (keyName == MOREKEY)
                {
                    FluxLogger.InfoP("[%d1] keyName = more_key", ID);
                    appControl.ExtraData?.Add("launch_mode", keyName);
                }
                
                AppControl.SendLaunchRequest(appControl);
                // Once the pad is shown, window touches are watched so that a tap elsewhere can
                // hide it again.
                RegisterInterceptTouchEvent();
                FluxLogger.InfoP("[%d1] show number pad", ID);
            }
            catch (Exception e)
            {
                FluxLogger.FatalP("[%d1] Applications.Exception = %s1", ID, e.Message);
            }
        }

        /// <summary>
        /// The handler is removed from any earlier window before it is attached to the window this
        /// view is in now, so it is never attached twice.
        /// </summary>
        private void RegisterInterceptTouchEvent()
        {
            if (currentWindow != null)
            {
                currentWindow.InterceptTouchEvent -= OnWindowInterceptTouchEvent;
            }
            currentWindow = Window.Get(this);
            if (currentWindow != null)
            {
                currentWindow.InterceptTouchEvent += OnWindowInterceptTouchEvent;
            }
        }

        private void UnregisterInterceptTouchEvent()
        {
            if (currentWindow != null)
            {
                currentWindow.InterceptTouchEvent -= OnWindowInterceptTouchEvent;
                currentWindow = null;
            }
        }

        /// <summary>
        /// Only a primary-button press is examined. A press on any pin box UIPlate leaves the pad
        /// open, and every other press hides it. The method returns false in every case, so it
        /// never claims the touch.
        /// </summary>
        private bool OnWindowInterceptTouchEvent(object source, Window.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) != MouseButton.Primary || e.Touch.GetState(0) != PointStateType.Down)
            {
                return false;
            }

            View hitView = e.Touch.GetHitView(0);
            if (hitView != null)
            {
                for (int i = 0; i < this.pinBoxCount; i++)
                {
                    UIPlate uIPlate = this.GetPinBoxUIPlate(i);
                    if (uIPlate != null && hitView == uIPlate)
                    {
                        return false;
                    }
                }
            }

            this.HideNumberPad();
            return false;
        }

        /// <summary>
        /// Only key-down is handled. A key from the "virtual key device" comes from the number pad,
        /// and that flag later turns off audio feedback on the plate that receives focus.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            switch (e.Key.State)
            {
                case Key.StateType.Down:
                    break;
                default:
                    return false;
            }

            FluxLogger.InfoP("---, on key event, e.Key.DeviceName = %s1, e.Key.KeyPressedName = %s2, e.Key.LogicalKey = %s3",
                e.Key.DeviceName, e.Key.KeyPressedName, e.Key.LogicalKey);
            bool isKeyEventFromNumberPad = e.Key.DeviceName == "virtual key device" ? true : false;

            if (e.Key.KeyPressedName == "BackSpace")
            {
                // BackSpace is handled and consumed even when the component is not focused.
                this.PressBackSpace(-1, isKeyEventFromNumberPad);
                return true;
            }
            else
            {
                if (this.IsNumericKey(e.Key.KeyPressedName))
                {
                    if(IsFocused)
                    {
                        // The digit is the last character of the name, so "KP_7" gives '7' - '0' =
                        // 7. Digits are only taken while focused; otherwise the key is left
                        // unconsumed.
                        int value = e.Key.KeyPressedName[e.Key.KeyPressedName.Length - 1] - '0';
                        this.PressNumberKey(value, isKeyEventFromNumberPad);
                        return true;
                    }
                }
                else if (this.IsNumericKey(e.Key.LogicalKey))
                {
                    if (IsFocused)
                    {
                        int value = e.Key.LogicalKey[e.Key.LogicalKey.Length - 1] - '0';
                        this.PressNumberKey(value, isKeyEventFromNumberPad);
                        return true;
                    }
                }
                else if (e.Key.KeyPressedName == "Return" || e.Key.KeyPressedName == "KP_Enter")
                {
                    // Enter reopens the pad, but the method still returns false, so the key is not
                    // consumed.
                    ShowNumberPad();
                }
            }

            return false;
        }

        private bool IsNumericKey(string keyPressedName)
        {
            switch (keyPressedName)
            {
                case "0": case "1": case "2": case "3": case "4":
                case "5": case "6": case "7": case "8": case "9":
                case "KP_0": case "KP_1": case "KP_2": case "KP_3": case "KP_4":
                case "KP_5": case "KP_6": case "KP_7": case "KP_8": case "KP_9":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Writes the digit into the currentIndex slot and moves the cursors forward. It then shows
        /// that box's asterisk, focuses the next plate and reports the 1-based box number. Example
        /// with 4 boxes, starting from 0/0: the first digit goes to slot 0, the cursors become 0/1,
        /// asterisk 1 is shown, plate index 1 gets focus and the handler receives 1.
        /// </summary>
        private void PressNumberKey(int value, bool isKeyEventFromNumberPad)
        {
            // The state 3/3 (with 4 boxes) means every box is filled, so further digits are
            // ignored. The zero check also keeps pinBoxCount - 1 from wrapping as an unsigned
            // value.
            if (this.pinBoxCount == 0 || (this.previousIndex == this.pinBoxCount - 1 && this.currentIndex == this.pinBoxCount - 1))
            {
                return;
            }

            if (this.currentIndex > this.pinBoxCount - 1)
            {
                return;
            }

            FluxLogger.InfoP("[%d3] ---1---, previousIndex = %d1, currentIndex = %d2", this.previousIndex, this.currentIndex, this.ID);
            //Update inputted number
            this.inputtedPins[this.currentIndex] = value;
            // Select next pinBox unit index
            this.previousIndex = this.currentIndex;
            // On the final box currentIndex stays where it is while previousIndex catches up. This
            // is what produces the "full" pair.
            if (this.currentIndex < this.pinBoxCount - 1)
            {
                this.currentIndex++;
            }
            FluxLogger.InfoP("[%d3] ---2---, previousIndex = %d1, currentIndex = %d2", this.previousIndex, this.currentIndex, this.ID);
            // Update Asterisk visibility
            int showAsteriskIndex = this.UpdatePinBoxAsteriskState(isReversed: false);
            this.UpdatePinUIPlate(showAsteriskIndex, false, isKeyEventFromNumberPad);


            // For the final box the event is raised here only when the device is not FullSmart and
            // the frame image has LiteAnimationOff. Otherwise it comes from
            // OnLastPinBoxAnimationFinished once the asterisk animation ends.
            if (this.IsLastPinBox(showAsteriskIndex))
            {
                FrameImageBox lastPinBoxFrameImage = this.GetPinBoxFrameImage(showAsteriskIndex - 1);
                if(!UIConfig.IsFullSmart && lastPinBoxFrameImage?.LiteAnimationOff == true)
                {
                    this.pinInputHandler?.Invoke(this, showAsteriskIndex);
                }
            }
            else
            {
                this.pinInputHandler?.Invoke(this, showAsteriskIndex);
            }
        }

        /// <summary>
        /// Clears the slot at previousIndex, pulls currentIndex back onto it and steps
        /// previousIndex back without going below 0. Example with 4 boxes full (3/3): slot 3
        /// becomes -1, the cursors become 2/3, asterisk 4 is hidden, plate index 3 gets focus and
        /// the handler receives 4. Once the cursors reach 0/0, further presses are ignored.
        /// </summary>
        private void PressBackSpace(int value, bool isKeyEventFromNumberPad)
        {
            if (this.previousIndex == 0 && this.currentIndex == 0)
            {
                return;
            }

            if (this.previousIndex < 0)
            {
                return;
            }

            FluxLogger.InfoP("[%d3] ---3---, previousIndex = %d1, currentIndex = %d2", this.previousIndex, this.currentIndex, this.ID);
            // value is -1 from the only caller, which marks the slot empty.
            this.inputtedPins[this.previousIndex] = value;
            this.currentIndex = this.previousIndex;
            if (this.previousIndex > 0)
            {
                this.previousIndex--;
            }
            FluxLogger.InfoP("[%d3] ---4---, previousIndex = %d1, currentIndex = %d2", this.previousIndex, this.currentIndex, this.ID);
            int hideAsteriskIndex = this.UpdatePinBoxAsteriskState(isReversed: true);
            this.UpdatePinUIPlate(hideAsteriskIndex, true, isKeyEventFromNumberPad);
            this.pinInputHandler?.Invoke(this, hideAsteriskIndex);
        }

        /// <summary>
        /// Returns the 1-based box number whose asterisk was changed. When hiding, that number is
        /// currentIndex + 1, since the cursor has already moved back. When showing, it is the
        /// just-written box: currentIndex - 1 + 1 normally, or currentIndex + 1 when the PIN has
        /// just become full (for example, 4 with 4 boxes).
        /// </summary>
        private int UpdatePinBoxAsteriskState(bool isReversed)
        {
            int index = 0;
            if (this.pinBoxCount == 0)
            {
                return index;
            }
            if (isReversed)
            {
                //Hide Asterisk
                int shouldHideAsteriskIndex = this.currentIndex + 1;
                FluxLogger.InfoP("[%d2] <<< shouldHideAsteriskIndex = %d1", shouldHideAsteriskIndex, this.ID);
                this.ChangePinBoxAsteriskVisibility(shouldHideAsteriskIndex, false);
                index = shouldHideAsteriskIndex;
            }
            else
            {
                int shouldShowAsteriskIndex = 0;
                if (this.previousIndex == this.pinBoxCount - 1 && this.currentIndex == this.pinBoxCount - 1)
                {
                    shouldShowAsteriskIndex = this.currentIndex;
                }
                else
                {
                    shouldShowAsteriskIndex = this.currentIndex - 1;
                }

                shouldShowAsteriskIndex++;
                FluxLogger.InfoP("[%d2] >>> shouldShowAsteriskIndex = %d1", shouldShowAsteriskIndex, this.ID);
                this.ChangePinBoxAsteriskVisibility(shouldShowAsteriskIndex);
                index = shouldShowAsteriskIndex;
            }

            return index;
        }

        /// <summary>
        /// index is 1-based here, unlike the Get* helpers, which add 1 themselves. Showing plays
        /// the frame animation. Hiding rewinds it to frame 0 so it replays the next time. The box
        /// layout is then refreshed.
        /// </summary>
        private void ChangePinBoxAsteriskVisibility(int index, bool enableShow = true)
        {
            string pinBoxName = "PinBox" + index.ToString();
            ComponentBase viewElement = this.GetElement(pinBoxName + "Image");

            if (enableShow)
            {
                viewElement?.Show();
                FrameImageBox frameImageBox = viewElement as FrameImageBox;
                if (frameImageBox != null)
                {
                    frameImageBox.Play();
                }
            }
            else
            {
                viewElement?.Hide();
                FrameImageBox frameImageBox = viewElement as FrameImageBox;
                if (frameImageBox != null)
                {
                    frameImageBox.CurrentFrameIndex = 0;
                }
            }

            this.GetElement(pinBoxName)?.UpdateLayout();
        }

    private void OnLastPinBoxAnimationFinished(object sender, FrameImageBox.FinishedEventArgs e)
    {
        FrameImageBox frameImageBox = sender as FrameImageBox;
        if (frameImageBox != null)
        {
            // This equals the number reported for the final box in PressNumberKey, so listeners
            // see the same value on either path.
            int index = (int)(this.pinBoxRowCount * this.pinBoxCountPerRow);
            this.pinInputHandler?.Invoke(this, index);
        }
    }

    private void SetPinBoxUIPlateToNormalState(int index)
    {
        UIPlate uIPlate = this.GetPinBoxUIPlate(index);
        if (uIPlate != null)
        {
            FluxLogger.InfoP("[%d2] Update PinBox to Normal state, index = %d1", index, this.ID);
            uIPlate.Focused = false;
        }
    }

    private void SetPinBoxUIPlateToFocusState(int index, bool isAudioFeedbackDisabled)
    {
        UIPlate uIPlate = this.GetPinBoxUIPlate(index);
        if (uIPlate != null)
        {
            FluxLogger.InfoP("Update PinBox to Focus state, ------------------- index = %d1, isAudioFeedbackDisabled = %d2 ", index, Convert.ToInt32(isAudioFeedbackDisabled));
            // The Convert round trip simply turns audio feedback on unless the key came from the
            // number pad.
            uIPlate.AudioFeedbackEnabled = Convert.ToInt32(!isAudioFeedbackDisabled) != 0;
            uIPlate.Focused = true;
        }
    }

    /// <summary>
    /// The three lookups take a 0-based index and build a 1-based element name. For example, index
    /// 0 gives "PinBox1". They return null if the element is missing or has another type.
    /// </summary>
    private Layout GetPinBox(int index)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendFormat("PinBox{0}", index + 1);

        Layout ret = this.GetElement(stringBuilder.ToString()) as Layout;
        if (ret != null)
        {
            return ret;
        }

        return null;
    }

    private FrameImageBox GetPinBoxFrameImage(int index)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendFormat("PinBox{0}Image", index + 1);

        FrameImageBox ret = this.GetElement(stringBuilder.ToString()) as FrameImageBox;
        if (ret != null)
        {
            return ret;
        }

        return null;
    }

    private UIPlate GetPinBoxUIPlate(int index)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendFormat("PinBox{0}UIPlate", index + 1);

        UIPlate ret = this.GetElement(stringBuilder.ToString()) as UIPlate;
        if (ret != null)
        {
            return ret;
        }

        return null;
    }

    /// <summary>
    /// Turns the 1-based box number into the 0-based plate to focus. Going forward, it is used
    /// unchanged, which points at the next empty box. Going backward, it is reduced by 1, which
    /// points at the box just cleared. Example with 4 boxes: after the 2nd digit, plate 2 is
    /// focused; after clearing box 2, plate 1 is focused.
    /// </summary>
    private void UpdatePinUIPlate(int inputtedIndex, bool isReversed, bool isAudioFeedbackDisabled)
    {
        int updateIndex = 0;
        if (isReversed)
        {
            updateIndex = inputtedIndex - 1;
        }
        else
        {
            updateIndex = inputtedIndex;
        }

        this.pinBoxUIPlateFocusedIndex = updateIndex;
        this.UpdatePinBoxUIPlateState(disable: false, isAudioFeedbackDisabled);
    }

        /// <summary>
        /// With disable true, every plate goes to normal. Otherwise only pinBoxUIPlateFocusedIndex
        /// is focused, and an index out of range leaves none focused.
        /// </summary>
        private void UpdatePinBoxUIPlateState(bool disable, bool isAudioFeedbackDisabled = false)
        {
            for (int i = 0; i < this.pinBoxCount; i++)
            {
                if (!disable && i == this.pinBoxUIPlateFocusedIndex)
                {
                    SetPinBoxUIPlateToFocusState(i, isAudioFeedbackDisabled);
                }
                else
                {
                    SetPinBoxUIPlateToNormalState(i);
                }
            }
        }

        /// <summary>
        /// Subscribed only while focused (see OnFocusGained and OnFocusLost). The More key reopens
        /// the pad with the more_key launch mode.
        /// </summary>
        private void OnKeyEventFromWindow(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86More")
                {
                    FluxLogger.InfoP("[%d1] Show NumberPad by press XF86More", ID);
                    ShowNumberPad(MOREKEY);
                }
            }
        }
    
        /// <summary>
        /// Non-primary buttons are swallowed without effect. Down marks the plate touched. Up
        /// clears the mark, moves focus to this component if needed and opens the pad. The method
        /// returns true in every case.
        /// </summary>
        private bool OnUIPlateTouchEvent(object source, TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) != MouseButton.Primary)
            {
                return true;
            }
            UIPlate uiPlate = source as UIPlate;
            if (uiPlate != null)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    uiPlate.Touched = true;
                }
                else if (e.Touch.GetState(0) == PointStateType.Up)
                {
                    uiPlate.Touched = false;
                    if (!IsFocused)
                    {
                        FocusManager.Instance.SetCurrentFocusView(this);
                    }
                    this.ShowNumberPad();
                }
            }
            return true;
        }

        /// <summary>
        /// Refreshes RootLayout and copies its unit size onto this component, so the component's
        /// size follows relaid-out text.
        /// </summary>
        internal void OnTextRelayout(object sender, EventArgs e)
        {
            Layout layout = this.GetElement("RootLayout") as Layout;

            if (layout != null)
            {
                layout.UpdateLayout();

                this.UnitSizeWidth = layout.UnitSizeWidth;
                this.UnitSizeHeight = layout.UnitSizeHeight;
            }
        }

        /// <summary>
        /// Attaches touch and hover handling to every pin box plate that exists. Dispose removes
        /// these handlers and clears GrabTouchAfterLeave again.
        /// </summary>
        internal void AddActionToUIPlate()
        {
            for (int i = 0; i < pinBoxCount; i++)
            {
                UIPlate uiPlate = this.GetPinBoxUIPlate(i);
                if (uiPlate != null)
                {
                    uiPlate.DefaultFocusMotionEnabled = true;
                    uiPlate.Focusable = true;
                    uiPlate.GrabTouchAfterLeave = true;
                    uiPlate.TouchEvent += OnUIPlateTouchEvent;
                    uiPlate.HoverEvent += OnUIplateHoverEvent;
                }
            }
        }

        private bool OnUIplateHoverEvent(object source, View.HoverEventArgs e)
        {
            // When NeedHover reports false, hover is left unhandled and the plate's hover state is
            // not changed.
            if (!NeedHover())
            {
                FluxLogger.InfoP("[%d1] The list option of ButtonDropDown is showing!", ID);
                return false;
            }

            PointStateType state = e.Hover.GetState(0);

            UIPlate uiPlate = source as UIPlate;
            if (uiPlate != null)
            {
                // Down and Motion mark the plate hovered. Up, Leave and Interrupted clear it. Any
                // other state leaves it unchanged but still counts as handled.
                switch (state)
                {
                    case PointStateType.Down:
                    case PointStateType.Motion:
                        uiPlate.Hovered = true;
                        break;
                    case PointStateType.Up:
                    case PointStateType.Leave:
                    case PointStateType.Interrupted:
                        uiPlate.Hovered = false;
                        break;
                    default:
                        break;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares a 1-based box number with the total, so it is true only for the number of the
        /// final box.
        /// </summary>
        private bool IsLastPinBox(int index)
        {
            if ((int)(this.pinBoxRowCount * this.pinBoxCountPerRow) == index)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// In the two pressed states, the plane theme color takes the CP_Plane200 preset's color
        /// for that state. In every other state, only the background is set to transparent.
        /// </summary>
        internal override void ApplyComponentStateSpec(string currentState, FluxAnimationPlayer animator = null)
        {
            string color = ColorPresetManager.GetColorPreset("CP_Plane200")?.ColorPresetSet[currentState];
            if (currentState == "NormalPressed" || currentState == "NormalFocusedPressed")
            {
                this.ThemeColor[PlaneThemeColor].ColorChip = color;
            }
            else
            {
                this.BackgroundColor = Color.Transparent;
            }
        }
        /// <summary>
        /// Subscribes to the final box's asterisk animation (0-based index count - 1, which is
        /// "PinBox{count}Image"). This gives the delayed PinInputEvent path in PressNumberKey its
        /// event.
        /// </summary>
        internal void RegisterPinBoxFinishedEvent()
        {
            int index = (int)(this.pinBoxRowCount * this.pinBoxCountPerRow) - 1;
            FrameImageBox pinBox = this.GetPinBoxFrameImage(index);
            if (pinBox != null)
            {
                FluxLogger.InfoP("[%d1] pinBox[%d2] : %d3", this.ID, index, pinBox.ID);
                pinBox.Finished += this.OnLastPinBoxAnimationFinished;
            }
        }
    }
    
}
