using System;
using System.ComponentModel;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /**
     * @brief Base class of selection controls. This class defines state management functions.
     * @since_tizen 6
     **/
    public abstract partial class Selection : Control
    {
        /**
          * @brief Describes the possible states of selection controls.
          *
          * New states may be added in the future.
          **/
        public enum States
        {
            /*************************************/
            /* Warning! Do not change the order! */
            /*************************************/

            /**
              * @brief The normal state.
              **/
            Normal ,
            /**
              * @brief The focused state.
              **/
            Focused ,
            /**
              * @brief The disabled state.
              **/
            Disabled,
            /**
              * @brief The focused and disabled state.
              **/
            DisabledFocused,
            /**
              * @brief All states.
              **/
            All
        }

        /**
         * @brief Describes the possible event types of check control.
         **/
        public enum SelectionEventType
        {
            /**
             * @brief Check state is changed.
             **/
            CheckChanged,
            /**
             * @brief Check control state is changed.
             **/
            StateChanged
        }

        /// <summary>
        /// Snapshot of the control taken at construction. EventType is filled in afterwards by the
        /// sender.
        /// </summary>
        public class StateChangeEventArgs : EventArgs
        {
            public SelectionEventType EventType;
            public int Id;
            public bool CheckState;
            public States CurrentState;
            public StateChangeEventArgs(Selection checkControl)
            {
                Id = checkControl.Id;
                CheckState = checkControl.CheckState;
                CurrentState = checkControl.CurrentState;
            }
        }

        /**
         * @brief This class inherits from \em Control.Attributes and
         * additionally defines visual customization points Selection.
         *
         * Aside from \em Control.Attributes, \em checkImageAttributes and
         * \em uncheckImageAttributes are also mandatory.
         *
         * @since_tizen 6
         **/
        public new class Attributes : Control.Attributes
        {
            /* Component background color */
            public Tizen.NUI.Color BackgroundColor;
            /* The size of the Selection control */
            public Tizen.NUI.Size BoxSize;
            /* The alpha value description of the background image when the focus is out */
            public int FocusOutOpacityDuration;
            /* The scale end-value description of the transition from normal state to focused state*/
            public int ClickScaleDownDuration;
            /* The scale end-value description of the transition from focused state to normal state*/
            public int ClickScaleUpDuration;
            /* An array of text attributes in different states */
            public TextAttributes[] TextAttributes = null;
            /* Enable multiline in text state */
            public bool EnableMultilineTextState = false;
            /* Position of the text to be displayed */
            public Tizen.NUI.Position TextPosition = null;
            /* Describes check image attributes */
            public ImageAttributes CheckImageAttributes = null;
            /* Describes uncheck image attributes */
            public ImageAttributes UnCheckImageAttributes = null;
            /* Describes disabled check image attributes */
            public ImageAttributes DisabledCheckImageAttributes = null;
            /* Describes disabled uncheck image attributes */
            public ImageAttributes DisabledUnCheckImageAttributes = null;
            /* Describes background image attributes in different states */
            public ImageAttributes[] BackgroundImageAttributes = null;
            /* Describes the extended size of background images in different states */
            public float[][] BackgroundImageSpritSize = null;
            /* Describes check in image Array */
            public string[] CheckInImageArray = null;
            /* Describes check out image Array */
            public string[] CheckOutImageArray = null;
            /* Padding of text */
            public float[] Padding = new float[4] { 0.0f, 0.0f, 0.0f, 0.0f };
            /* Spacing between text and check image */
            public float Spacing = 0.0f;
            /* Scale factor */
            public Tizen.NUI.Size ScaleFactor = null;
            /*< Scale animation parameters when transition from normal state to focused state*/
            public AnimationAttributes FocusInScaleAnimationAttributes = null;
            /*< Opacity animation parameters when transition from normal state to focused state*/
            public AnimationAttributes FocusInOpacityAnimationAttributes = null;
            /*< Scale animation parameters when transition from focused state to normal state*/
            public AnimationAttributes FocusOutScaleAnimationAttributes = null;
            /*< Opacity animation parameters when transition from focused state to normal state*/
            public AnimationAttributes FocusOutOpacityAnimationAttributes = null;
            /*< Click animation parameters*/
            public AnimationAttributes ClickAnimationAttributes = null;

            protected Attributes() { }

            protected Attributes(Selection.Attributes attrs) : base((Control.Attributes)attrs)
            {

            }
        }

        private Tizen.NUI.Size boxSize;
        private Tizen.NUI.Color bgColor;

        private int id;
        private StateChangeEventArgs eventArgs;

        private TapGestureDetector tapGestrueDector;

        protected SelectionGroup itemGroup = null;
        /// <summary>
        /// Indexed by (int)States, so the enum order must match every per-state array. One entry
        /// per state except All.
        /// </summary>
        private TextAttributes[] textAttr = new TextAttributes[(int)States.All];
        private ImageAttributes checkImgAttr = new ImageAttributes();
        private ImageAttributes unCheckImgAttr = new ImageAttributes();
        private ImageAttributes disabledCheckImgAttr = new ImageAttributes();
        private ImageAttributes disabledUnCheckImgAttr = new ImageAttributes();
        private ImageAttributes[] bgImgAttr = null;
        private float[][] bgImgSpritSize = null;
        private string[] checkInAniImgsUrl = null;
        private string[] checkOutAniImgsUrl = null;
        /// <summary>
        /// Indexed by Direction Start, End, Top and Bottom, so four entries are needed.
        /// </summary>
        private float[] padding = new float[4] { 0.0f, 0.0f, 0.0f, 0.0f };
        private float spacing = 0.0f;
        private bool enableMultiline = false;


        private Tizen.NUI.BaseComponents.ImageView bgImg = null;
        private Tizen.NUI.BaseComponents.TextLabel selectionText = null;
        private Tizen.NUI.BaseComponents.ImageView selectionImg = null;
        private Tizen.NUI.BaseComponents.ImageView frameImg = null;

        private States currentState = States.Normal;
        private bool isFocused = false;
        private bool isChecked = false;
        /// <summary>
        /// Compared with isChecked in UpdateState to detect a check change. Writers set it to the
        /// pre-change value before calling UpdateState.
        /// </summary>
        private bool oldCheckState = false;
        private bool isEnable = true;
        private bool oldStateEnable = true;
        private EventHandler<StateChangeEventArgs> stateChangeHandlers = null;
        private FrameAnimation frameAni = null;

        private AnimationPlayer focusInAniPlayer = null;
        private AnimationPlayer focusOutAniPlayer = null;
        private AnimationPlayer pressFeedbackAniPlayer = null;

        private Tizen.NUI.Size scaleFactor = null;
        private UIDirection uiDirection = UIDirection.LTR;

        /**
         * @brief Constructor used to programmatically create a Selection control.
         *
         * @since_tizen 6
         **/
        protected Selection() : base()
        {
            // No attributes are applied, so bgImgAttr stays null. No background view is created
            // and Focusable is not set here.
            TNLog.I("Selection create with null");
            Initialize();
        }

        /**
         * @brief Constructor used to programmatically create a Selection control.
         *
         * @since_tizen 6
         * @param[in] attrs Attributes you want to change.
         * @param[in] name Name you want to set
         * \pre See TV.UIControls.Selection.Attributes for the detailed attributes.
         **/
        protected Selection(Selection.Attributes attrs = null, string name = null) : base((Control.Attributes)attrs, name)
        {
            TNLog.I("Selection create with attributes");

            // Must run before Initialize, which decides from bgImgAttr and textAttr which child
            // views to create.
            InitialAttributes(attrs);

            Initialize();
        }

        /**
         * @brief Constructor used to create a Selection control with the style name.
         *
         * @since_tizen 6
         * @param[in] style A string specifying the style.
         * @param[in] name Name you want to set
         * \pre The \em style string must not be NULL.
         **/
        protected Selection(string style, string name = null) : base(style, name)
        {
            TNLog.I("Selection create with sytle " + style);
            // If the style is not a Selection.Attributes, the cast yields null, InitialAttributes
            // logs and returns, and the defaults remain.
            InitialAttributes(StyleSet.GetAttribute(style, null) as Attributes);

            Initialize();
        }

        /// <summary> The size of the Selection control.</summary>
        /// <value>
        /// The Size [width, height, depth]
        /// </value>
        /// <since_tizen> 6 </since_tizen>
        /// <exception cref="ArgumentNullException">
        ///         Thrown when setting value null.
        /// </exception>
        public new Tizen.NUI.Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                // A null value is logged and ignored; no exception is thrown.
                if (value == null)
                {
                    TNLog.I("Error! Size is null");
                    return;
                }
                // Relayout only on an actual change. The state is re-applied with the background
                // so every child is repositioned for the new size.
                if (base.Size.NotEqualTo(value))
                {
                    base.Size = value;
                    TNLog.I("size is changed");
                    UpdateState(currentState, false, true);
                }
            }
        }

        /// <summary> Retrieves the ID assigned to the control.</summary>
        /// <value>
        /// Integer value for customizing sub types
        /// </value>
        /// <since_tizen> 6 </since_tizen>
        /// @note This is the ID assigned to the control, not the index number of this control
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary> Returns index number of the control in SelectionGroup.</summary>
        /// <value>
        /// Integer value for index number of the control in SelectionGroup
        /// </value>
        /// <since_tizen> 6 </since_tizen>
        public int Index
        {
            get
            {
                if (itemGroup != null)
                {
                    // Returns -1 when the control is in no SelectionGroup.
                    return itemGroup.GetIndex(this);
                }
                /* itemGroup is null */
                return -1;
            }
        }

        /// <summary> Returns the checking state.</summary>
        /// <value>
        /// Value indicating whether to be checked or not
        /// </value>
        /// <since_tizen> 6 </since_tizen>
        public bool CheckState
        {
            get
            {
                return isChecked;
            }
            set
            {
                // Ignored while disabled. The old value is saved so UpdateState sees the change
                // and raises CheckChanged.
                if (isEnable)
                {
                    oldCheckState = isChecked;
                    isChecked = value;
                    UpdateState(currentState);
                }
            }
        }

        /// <summary> Retrieves the state enable.</summary>
        /// <value>
        /// Value indicating whether to be enable state or not
        /// </value>
        /// <since_tizen> 6 </since_tizen>
        public bool StateEnable
        {
            get
            {
                return isEnable;
            }
            set
            {
                // isEnable is assigned before UpdateState so that the guard there accepts the
                // chosen state.
                oldStateEnable = isEnable;
                isEnable = value;

                if (!isEnable)
                {
                    if (!isFocused)
                    {
                        UpdateState(States.Disabled);
                    }
                    else
                    {
                        UpdateState(States.DisabledFocused);
                    }
                }
                else
                {
                    if (!isFocused)
                    {
                        UpdateState(States.Normal);
                    }
                    else
                    {
                        UpdateState(States.Focused);
                    }
                }
            }
        }

        /// <summary> Returns the current state of the control.</summary>
        /// <value>
        /// States of the Selection control
        /// </value>
        /// <since_tizen> 6 </since_tizen>
        public States CurrentState
        {
            get
            {
                return currentState;
            }
            set
            {
                // Assigns only. No visuals are refreshed and no event is raised.
                currentState = value;
            }
        }

        /// <summary> Retrieves the text.</summary>
        /// <value>
        /// Text of the title
        /// </value>
        /// <since_tizen> 6 </since_tizen>
        public string Text
        {
            get
            {
                if (selectionText != null)
                {
                    return selectionText.Text;
                }

                TNLog.W("Fail to get text.");
                return null;
            }
            set
            {
                if (selectionText != null)
                {
                    selectionText.Text = value;
                    // The current state's text attributes are re-applied and the layout redone,
                    // because the label height depends on the text.
                    UpdateText(selectionText, textAttr[(int)currentState]);
                    UpdateTextPosSize();
                    VoiceTexts = new string[1] { value };
                }
                else
                {
                    TNLog.W("Text label is not initialized");
                }
            }
        }

        /// <summary> Retrieves the text.</summary>
        /// <value>
        /// Text of the title
        /// When the value is set, it should be the resource id.
        /// </value>
        /// <since_tizen> 6 </since_tizen>
        public string TranslatableText
        {
            get
            {
                if (selectionText == null)
                {
                    // Returns an empty string when there is no label, unlike Text, which returns
                    // null.
                    return string.Empty;
                }
                return selectionText.TranslatableText;
            }
            set
            {
                if (selectionText == null)
                {
                    return;
                }
                selectionText.TranslatableText = value;
            }
        }

        /// <summary> Event callback for processing events, which occur when the state changes.</summary>
        /// <value>
        /// Callback function, Invoked when a state changes event occurs
        /// </value>
        /// <since_tizen> 6 </since_tizen>
        public new event EventHandler<StateChangeEventArgs> StateChangeEvent
        {
            add
            {
                stateChangeHandlers += value;
            }
            remove
            {
                stateChangeHandlers -= value;
            }

        }


        /* UIConfig interface */
        /// <summary> Set the image resource path and colorChip name for ui perspective configuration.</summary>
        /// <param name="bgImagePath">The image resource path to be set</param>
        /// <param name="colorChip">The colorChip name to be set</param>
        /// <param name="isHovered">Whether the background image is shown</param>
        /// <since_tizen> 6 </since_tizen>
        public void SetHoverStateResource(string bgImagePath, string colorChip, bool isHovered)
        {
            if (bgImg != null && bgImagePath != null)
            {
                // The background is shown fully or hidden completely. A null path leaves the
                // background untouched, and a null colorChip leaves the text color untouched.
                bgImg.ResourceUrl = bgImagePath;
                bgImg.Opacity = isHovered ? 1 : 0;
                UpdateBgPosSize();
            }

            if (selectionText != null && colorChip != null)
            {
                Tizen.TV.UIFW.UIConfig.ThemeHelper.Instance.ChangeColorchip(selectionText, "TextColor", colorChip);
            }
        }

        /// <summary>
        /// Central refresh for every state, check, size and attribute change. forceUpdate
        /// re-applies the check image for the current enable state. When isBgUpdate is false, the
        /// background image and its position and size are left alone.
        /// </summary>
        private void UpdateState(States toState,  bool forceUpdate = false , bool isBgUpdate = true)
        {
            TNLog.I("Change to " + toState.ToString());
            States oldState = currentState;
            // currentState is assigned before the guards below, so CurrentState keeps the
            // requested value even when one of the early returns is taken.
            currentState = toState;

            // All is the state count, one past the last valid index, so it can't be used to index
            // the per-state arrays.
            if (toState == States.All)
            {
                return;
            }

            // A disabled target is applied only while isEnable is false, and any other target only
            // while it is true. Callers must therefore set isEnable before calling here.
            if ((toState == States.Disabled || toState == States.DisabledFocused) && isEnable)
            {
                return;
            }
            else if ((toState != States.Disabled && toState != States.DisabledFocused) && !isEnable)
            {
                return;
            }

            if (isBgUpdate)
                UpdateBGImg(toState);

            TextAttributes tmpAttr = textAttr[(int)toState];

            UpdateText(selectionText, tmpAttr);
            // The check image is updated before layout because the text X position depends on
            // selectionImg's width.
            UpdateCheck(forceUpdate);

            UpdateTextPosSize(isBgUpdate);
            UpdateImgPosSize(isBgUpdate);

            // If the state is changed, invoke the callback
            if (stateChangeHandlers != null)
            {
                TNLog.I("Send stateChange event");
                eventArgs = new StateChangeEventArgs(this);
                // A check change takes priority. If the check and the state both changed in one
                // call, only CheckChanged is raised, and its CurrentState already holds the new
                // state.
                if (oldCheckState != isChecked)
                {
                    eventArgs.EventType = SelectionEventType.CheckChanged;
                    stateChangeHandlers(this, eventArgs);
                }
                else if (oldState != currentState)
                {
                    eventArgs.EventType = SelectionEventType.StateChanged;
                    stateChangeHandlers(this, eventArgs);
                }

            }

            // Copy the state
            oldCheckState = isChecked;
            oldStateEnable = isEnable;
        }

        private void PlayCheckAni(string[] imgArray)
        {
            // frameImg is raised above selectionImg. It is stopped before the array is swapped so
            // the new sequence starts from its first frame.
            frameImg.RaiseToTop();
            frameAni.Stop();
            frameAni.ImageArray = imgArray;
            frameImg.Show();

            frameAni.Play();
        }

        private void ShowCheckInImg(ImageAttributes imgAttr)
        {
            // Nothing changes unless a resource URL is given.
            if (imgAttr.ResourceURL != null)
            {
                selectionImg.Size = imgAttr.Size;
                selectionImg.ResourceUrl = imgAttr.ResourceURL;
                selectionImg.Show();
            }
        }

        private void UpdateBgPosSize()
        {
            if (bgImg != null)
            {
                float posX = 0.0f;
                float posY = 0.0f;
                float sizeWidth = base.SizeWidth;
                float sizeHeight = base.SizeHeight;

                if (enableMultiline && selectionText != null)
                {
                    // In multiline mode the background height follows the wrapped text plus top
                    // and bottom padding, not the control height.
                    sizeHeight = selectionText.GetHeightForWidth(selectionText.SizeWidth) + padding[(int)Direction.Top] + padding[(int)Direction.Bottom];
                }
                if (bgImgSpritSize != null && bgImgSpritSize[(int)currentState] != null)
                {
                    posX = -bgImgSpritSize[(int)currentState][(int)SpriteSizeState.Start];
                    posY = -bgImgSpritSize[(int)currentState][(int)SpriteSizeState.Top];
                    // The sprite size extends the background beyond the control. For example,
                    // width 300 with Start 12 and End 12 places the image at x = -12 with width
                    // 324. The outer array needs an entry for the current state.
                    sizeWidth += (bgImgSpritSize[(int)currentState][(int)SpriteSizeState.Start] + bgImgSpritSize[(int)currentState][(int)SpriteSizeState.End]);
                    sizeHeight += (bgImgSpritSize[(int)currentState][(int)SpriteSizeState.Top] + bgImgSpritSize[(int)currentState][(int)SpriteSizeState.Bottom]);
                }
                bgImg.Position = new Tizen.NUI.Position(posX, posY, 0.0f);
                bgImg.Size = new Tizen.NUI.Size(sizeWidth, sizeHeight, 0.0f);
            }
        }

        private void UpdateTextPosSize(bool isUpdateBg = true)
        {
            if (selectionText != null)
            {
                // For example, Start padding 20, an image 40 wide and spacing 16 give x = 76. A
                // width of 400 with End padding 20 then gives a label width of 304.
                float posX = padding[(int)Direction.Start] + selectionImg.SizeWidth + spacing;
                float posY = 0.0f;
                float sizeWidth = base.SizeWidth - posX - padding[(int)Direction.End];
                float sizeHeight = selectionText.GetHeightForWidth(sizeWidth);

                selectionText.Size = new Tizen.NUI.Size(sizeWidth, sizeHeight, 0);

                if (enableMultiline)
                {
                    posY = padding[(int)Direction.Top];
                    if (isUpdateBg)
                        UpdateBgPosSize();
                }
                else
                {
                    // A single line is centred vertically. Multiline text is anchored at the top
                    // padding instead.
                    posY = (base.SizeHeight - sizeHeight) / 2;
                }

                // RTL mirrors the label, so x = 400 - 76 - 304 = 20 in the example above.
                selectionText.Position = uiDirection == UIDirection.LTR ? new Tizen.NUI.Position(posX, posY, 0) :
                    new Tizen.NUI.Position(base.SizeWidth - posX - selectionText.SizeWidth, posY, 0);
                // Must follow the size update because it compares the natural width with the new
                // label width.
                EnableSelectTextScroll();
            }
        }

        private void UpdateImgPosSize(bool isUpdateBg = true)
        {
            if (isUpdateBg)
                UpdateBgPosSize();

            if (selectionImg != null)
            {
                float posX = padding[(int)Direction.Start];
                float posY = 0.0f;

                if (enableMultiline)
                {
                    posY = padding[(int)Direction.Top];
                }
                else
                {
                    posY = (base.SizeHeight - selectionImg.SizeHeight) / 2;
                }

                selectionImg.Position = uiDirection == UIDirection.LTR ? new Tizen.NUI.Position(posX, posY, 0) :
                    new Tizen.NUI.Position(base.SizeWidth - posX - selectionImg.SizeWidth, posY, 0);
            }

            if (frameImg != null)
            {
                float posX = padding[(int)Direction.Start];
                float height = 0.0f;
                if (selectionImg != null)
                {
                    height = selectionImg.SizeHeight;
                }
                float posY = (base.SizeHeight - height) / 2;
                if (enableMultiline)
                {
                    posY = padding[(int)Direction.Top];
                }
                // frameImg takes the check image's place, so the check animation plays exactly
                // over the static image in both directions.
                frameImg.Position = uiDirection == UIDirection.LTR ? new Tizen.NUI.Position(posX, posY, 0) :
                    new Tizen.NUI.Position(base.SizeWidth - posX - (selectionImg != null ? selectionImg.SizeWidth : 0), posY, 0);
            }
        }

        private void UpdateText(Tizen.NUI.BaseComponents.TextLabel textLabel, TextAttributes attr)
        {
            if (attr == null)
            {
                TNLog.I("TextAttributes is null");
                return;
            }

            if (textLabel == null)
            {
                TNLog.I("TextLabel is null");
                return;
            }

            // apply the attributes
            Control.ApplyAttributes(textLabel, attr);

            if (currentState == States.Disabled || currentState == States.DisabledFocused)
            {
                // Disabled states are shown by dimming the label.
                textLabel.Opacity = 0.4f;
            }
            else
            {
                textLabel.Opacity = 1.0f;
            }

            // Forced after the attributes are applied, so any alignment given in the text
            // attributes never takes effect.
            selectionText.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin;
        }

        private void EnableSelectTextScroll()
        {
            if (!enableMultiline)
            {
                // Auto-scroll is enabled only when the control is focused, single-line, the text
                // is wider than the label and the attribute sets it. Otherwise it is turned off.
                // Multiline mode leaves it untouched.
                if (currentState == States.Focused && selectionText.NaturalSize2D.Width > selectionText.Size2D.Width
                    && textAttr[(int)currentState] != null && textAttr[(int)currentState].EnableAutoScroll != null)
                {
                    selectionText.EnableAutoScroll = textAttr[(int)currentState].EnableAutoScroll.Value;
                }
                else
                {
                    selectionText.EnableAutoScroll = false;
                }
            }
        }

        private void UpdateBGImg(States toState)
        {
            if (bgImgAttr == null)
            {
                TNLog.I("Background image attribute is null");
                return;
            }

            // Indexed by state. A null entry keeps the previous image, and a null URL or border
            // keeps the previous value.
            ImageAttributes imgAttr = bgImgAttr[(int)toState];

            if (imgAttr == null)
            {
                TNLog.I("Target state background image attribute is null");
                return;
            }

            if (bgImg == null)
            {
                TNLog.I("Background image is null");
                return;
            }

            // Apply new background image
            if (imgAttr.ResourceURL != null)
            {
                bgImg.ResourceUrl = imgAttr.ResourceURL;
            }
            if (imgAttr.Border != null)
            {
                bgImg.Border = imgAttr.Border;
            }
        }

        private void UpdateSelectionImg(ImageAttributes attr)
        {
            if (attr == null)
            {
                TNLog.I("Selection image attribute is null");
                return;
            }

            if (selectionImg == null)
            {
                TNLog.W("Selection image is null");
                return;
            }

            if (attr.Size != null)
            {
                selectionImg.Size = attr.Size;
            }

            if (attr.ResourceURL != null)
            {
                selectionImg.ResourceUrl = attr.ResourceURL;
            }

            // The static image replaces any frame sequence left on screen.
            if(frameImg != null)
            {
                frameImg.Hide();
            }
            selectionImg.Show();
            selectionImg.RaiseToTop();
        }

        private void UpdateCheck(bool forceUpdate = false)
        {
            // If the state is changed, update the image
            if (oldCheckState != isChecked)
            {
                TNLog.I("update check state = " + isChecked);

                if (isChecked)
                {
                    // When a frame sequence is configured, the static image is hidden and the
                    // sequence plays in frameImg. Otherwise the static image is swapped directly.
                    if (checkInAniImgsUrl != null)
                    {
                        selectionImg.Hide();
                        PlayCheckAni(checkInAniImgsUrl);
                    }
                    else
                    {
                        UpdateSelectionImg(checkImgAttr);
                    }
                }
                else
                {
                    if (checkOutAniImgsUrl != null)
                    {
                        selectionImg.Hide();
                        PlayCheckAni(checkOutAniImgsUrl);
                    }
                    else
                    {
                        UpdateSelectionImg(unCheckImgAttr);
                    }
                }
            }

            // if the enabled state is changed or an update is forced, update the image
            if (oldStateEnable != isEnable || forceUpdate)
            {
                TNLog.I("update enable state = " + isEnable);

                if (isChecked)
                {
                    if (isEnable)
                    {
                        UpdateSelectionImg(checkImgAttr);
                    }
                    else
                    {
                        UpdateSelectionImg(disabledCheckImgAttr);
                    }
                }
                else
                {
                    if (isEnable)
                    {
                        UpdateSelectionImg(unCheckImgAttr);
                    }
                    else
                    {
                        UpdateSelectionImg(disabledUnCheckImgAttr);
                    }
                }
            }
        }

        protected void PlayClickMotion()
        {
            TNLog.D("Enter");
            if (bgImg == null)
            {
                return;
            }

            // Stopping first lets a repeated press restart the feedback. The player is created
            // once and reused.
            StopAnimationPlayer(pressFeedbackAniPlayer);

            if (pressFeedbackAniPlayer == null)
            {
                pressFeedbackAniPlayer = new AnimationPlayer(this, TVMotionType.PressFeedback, AnimatorType.NUIAnimator);
            }

            pressFeedbackAniPlayer.Play();
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Managed parts are released only on explicit disposal. Players are cancelled, cleared
            // and disposed, and event handlers are detached before the base dispose.
            if (type == DisposeTypes.Explicit)
            {
                /* Release your own managed resources here. */
                frameAni?.Stop();
                frameAni = null;

                if (focusOutAniPlayer != null)
                {
                    focusOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    focusOutAniPlayer.Clear();
                    focusOutAniPlayer.Dispose();
                    focusOutAniPlayer = null;
                }

                if (focusInAniPlayer != null)
                {
                    focusInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    focusInAniPlayer.Clear();
                    focusInAniPlayer.Dispose();
                    focusInAniPlayer = null;
                }

                if (pressFeedbackAniPlayer != null)
                {
                    pressFeedbackAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    pressFeedbackAniPlayer.Clear();
                    pressFeedbackAniPlayer.Dispose();
                    pressFeedbackAniPlayer = null;
                }

                UIDirectionChangedEvent -= OnUIDirectionChangedEvent;
                tapGestrueDector.Detected -= OnTapGestrueDetected;
                tapGestrueDector.Dispose();
                tapGestrueDector = null;
            }

            base.Dispose(type);
        }

        protected override void OnUpdate(Control.Attributes attrs)
        {
            // The first attributes are adopted, and a forced refresh re-applies every visual.
            if (this.attrs == null)
            {
                TNLog.I("Set new attributes");
                this.attrs = attrs;
                InitialAttributes(attrs as Attributes);

                UpdateState(currentState, true);
                return;
            }

            Attributes oldAttrs = this.attrs as Attributes;
            Attributes newAttrs = attrs as Attributes;

            // The comparison is by reference, so passing the same object again after changing it
            // has no effect.
            if (newAttrs == null || oldAttrs == newAttrs)
            {
                // No change
                return;
            }

            TNLog.I("Change attributes");
            this.attrs = attrs;
            // Null fields in the new attributes keep their previous values. The child views are
            // created only in Initialize, so attributes applied here restyle them but never add a
            // background or a label.
            InitialAttributes(newAttrs);
            UpdateState(currentState, true);
        }

        /// <summary>
        /// Called on a Return key press and on a single tap, only while enabled. The base does
        /// nothing.
        /// </summary>
        protected virtual void OnSelected()
        {
        }
    }
}
