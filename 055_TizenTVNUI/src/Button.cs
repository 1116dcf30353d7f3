using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

#if (TV_NUI_ERROR || TV_NUI_DEBUG || TV_NUI_INFO)
using static Tizen.TV.NUI.TNLog;
#endif

namespace Tizen.TV.NUI
{
    public partial class Button : Control
    {
        /// <summary>
        /// States indicates 5 states of buttons.
        /// </summary>
        public enum States
        {
            /// <summary>
            /// Normal state.
            /// </summary>
            Normal,
            /// <summary>
            /// Focused state.
            /// </summary>
            Focused,
            /// <summary>
            /// Disabled state.
            /// </summary>
            Disabled,
            /// <summary>
            /// Disabled in Focused state.
            /// </summary>
            Disabled_focused,
            /// <summary>
            /// Selected state.
            /// </summary>
            Selected,
            /// <summary>
            /// States count.
            /// </summary>
            StateAll,
        }

        /// <summary>
        /// Button's Tooltip display position
        /// </summary>
        public enum TooltipPosition
        {
            /// <summary>
            /// Top center
            /// </summary>
            TopCenter,
            /// <summary>
            /// Bottom center
            /// </summary>
            BottomCenter,
        }

        private EventHandler<ClickEventArgs> clickCallbacks;
        private EventHandler<StatesChangeEventArgs> statesChangeHandler;
        private States currentState = States.Normal;
        private bool isEnable = true;
        private bool isRTL = false;

        private bool isShowTooltip = false;

        private ImageAttributes[] bgAttrsArry = new ImageAttributes[(int)States.StateAll];
        private TextAttributes[] textAttrsArry = new TextAttributes[(int)States.StateAll];
        private ImageAttributes[] iconAttrsArry = new ImageAttributes[(int)States.StateAll];

        private ImageView bgImage = null;
        private ImageView btnIcon = null;
        private TextLabel btnText = null;
        private Tooltip toolTip = null;
        private float tooltipGapToBtn = 0.0f;
        private uint tooltipDuration = 0;
        private TooltipPosition tooltipPosition = TooltipPosition.BottomCenter;

        private Dictionary<KeyValuePair<States, States>, Action> stateActionTable;

        private AnimationPlayer focusInAniPlayer = null;
        private AnimationPlayer focusOutAniPlayer = null;
        private AnimationPlayer dimInAniPlayer = null;
        private AnimationPlayer dimOutAniPlayer = null;
        private AnimationPlayer pressFeedbackAniPlayer = null;

        private TapGestureDetector tapGestureDetector = null;

        /// <summary>
        /// The attributes of Button component.
        /// </summary>
        public class Attributes : Control.Attributes
        {
            /// <summary>
            /// The attributes of the background image.
            /// </summary>
            public ImageAttributes BGAttrs;

            /// <summary>
            /// The attributes of the text.
            /// </summary>
            public TextAttributes TextAttrs;

            /// <summary>
            /// The attributes of the icon.
            /// </summary>
            public ImageAttributes IconAttrs;

            /// <summary>
            /// The attributes of the tooltip.
            /// </summary>
            public Tooltip.Attributes TooltipAttrs;

            /// <summary>
            /// Tooltip's distance to Button
            /// </summary>
            public float? TooltipGapToButton;

            internal ImageAttributes[] BGAttrsArry = new ImageAttributes[(int)States.StateAll];
            internal TextAttributes[] TextAttrsArry = new TextAttributes[(int)States.StateAll];
            internal ImageAttributes[] IconAttrsArry = new ImageAttributes[(int)States.StateAll];

            /// <summary>
            /// The constructor of Attributes without parameters.
            /// </summary>
            public Attributes() : base()
            {
            }

            /// <summary>
            /// The copy constructor of Attributes with a parameter.
            /// </summary>
            /// <param name="attrs">An instance of the Button Attributes object.</param>
            public Attributes(Attributes attrs) : base(attrs)
            {
                if(attrs ==null)
                {
                    return;
                }
                if (attrs.BGAttrs != null)
                {
                    BGAttrs = attrs.BGAttrs.Clone() as ImageAttributes;
                }
                if (attrs.TextAttrs != null)
                {
                    TextAttrs = attrs.TextAttrs.Clone() as TextAttributes;
                }
                if (attrs.IconAttrs != null)
                {
                    IconAttrs = attrs.IconAttrs.Clone() as ImageAttributes;
                }
                if (attrs.TooltipAttrs != null)
                {
                    TooltipAttrs = attrs.TooltipAttrs.Clone() as Tooltip.Attributes;
                }
                TooltipGapToButton = attrs.TooltipGapToButton;

                if (attrs.BGAttrsArry != null)
                {
                    BGAttrsArry = attrs.BGAttrsArry.Clone() as ImageAttributes[];
                }
                if (attrs.TextAttrsArry != null)
                {
                    TextAttrsArry = attrs.TextAttrsArry.Clone() as TextAttributes[];
                }
                if (attrs.IconAttrsArry != null)
                {
                    IconAttrsArry = attrs.IconAttrsArry.Clone() as ImageAttributes[];
                }
            }

            /// <summary>
            /// A method that creates a copy of this Button.Attributes instance.
            /// </summary>
            /// <returns>A cloned Button.Attributes instance.</returns>
            public override Control.Attributes Clone()
            {
                return new Attributes(this);
            }
        }

        /// <summary>
        /// The event arguments of the state change event.
        /// </summary>
        public class StatesChangeEventArgs : EventArgs
        {
            /// <summary>
            /// The previous state of the button.
            /// </summary>
            public States PreviousState;

            /// <summary>
            /// The current state of the button.
            /// </summary>
            public States CurrentState;
        }

        /// <summary>
        /// The event arguments of the click event.
        /// </summary>
        public class ClickEventArgs : EventArgs
        {
            /// <summary>
            /// The key that triggered the click, if any.
            /// </summary>
            public Key EventKey;

            internal ClickType clickType;
        }

        /// <summary>
        /// The Constructor of the Button class.
        /// </summary>
        public Button()
        {
            Initialize();
        }

        /// <summary>
        /// Initialize a new instance of the Button class.
        /// </summary>
        /// <param name="attrs">The button attributes.</param>
        public Button(Attributes attrs = null) : base(attrs)
        {
            TNLog.I(String.Format("[" + Name + "] " + "[------enter into button constructor with attribute parameter", Array.Empty<object>()));
            Initialize();
        }

        /// <summary>
        /// Initialize a new instance of the Button class.
        /// Styles are different for folder button, photo button, and music button etc.
        /// </summary>
        /// <param name="style">Style name.</param>
        /// <since_tizen> 6 </since_tizen>
        public Button(string style) : base(style)
        {
            TNLog.I(String.Format("[" + Name + "] " + "[------enter into button constructor with style : " + style, Array.Empty<object>()));
            Initialize();
        }

        /// <summary>
        /// An event for the click signal which can be used to subscribe or unsubscribe the event handler provided by the user,
        /// which will be called when the Button is clicked. The Key Event also accessible with ClickEventArgs.
        /// </summary>
        public event EventHandler<ClickEventArgs> ClickedEvent
        {
            add
            {
                clickCallbacks += value;
            }
            remove
            {
                clickCallbacks -= value;
            }
        }

        /// <summary>
        /// An event for the state change signal which can be used to subscribe or unsubscribe the event handler provided by the user,
        /// which will be called when the states of the Button change.
        /// </summary>
        public event EventHandler<StatesChangeEventArgs> StateChangedEvent
        {
            add
            {
                statesChangeHandler += value;
            }
            remove
            {
                statesChangeHandler -= value;
            }
        }

        #region Properties
        /// <summary>
        /// The StateEnable will control the 'state' behavior of the button, if the same scene wants to be used as a setting for
        /// an unavailable state or an available state.
        /// </summary>
        public bool StateEnable
        {
            get
            {
                return isEnable;
            }
            set
            {
                if (value)
                {
                    isEnable = true;
                    if (IsFocused)
                    {
                        UpdateState(States.Focused);
                    }
                    else
                    {
                        UpdateState(States.Normal);
                    }
                }
                else
                {
                    isEnable = false;
                    if (IsFocused)
                    {
                        UpdateState(States.Disabled_focused);
                    }
                    else
                    {
                        UpdateState(States.Disabled);
                    }
                }
            }
        }

        /// <summary>
        /// The current display state of button.
        /// </summary>
        public States CurrentState
        {
            get { return currentState; }
        }

        /// <summary>
        /// The text displayed on the button.
        /// </summary>
        public string Text
        {
            get { return btnText.Text; }
            set
            {
                if (btnText != null)
                {
                    btnText.Text = value;
                    UpdateTextAttrsArry(CurrentState);
                    VoiceTexts = new string[] { value };
                }
            }
        }

        /// <summary>
        /// Gets or sets a value to determine whether mark-up processing should be processed on text or not.
        /// </summary>
        public bool EnableTextMarkup
        {
            get { return btnText.EnableMarkup; }
            set
            {
                if (btnText != null)
                {
                    btnText.EnableMarkup = value;
                }
            }
        }

        /// <summary>
        /// Translatable text. <br />
        /// <para>
        /// The text will be cached and searched in your application's bundle. <br />
        /// The supported ID format is bundle_dir/domain/file_id where <br />
        /// "bundle_dir" is the project locale directory, "domain" is translation domain(name), "file_id" is the string ID key.
        /// </para>
        /// </summary>
        /// <example>
        /// tr.i18n("domainname/text.id")
        /// </example>
        /// <example>
        /// tr.i18n("/usr/apps/com.osp.helloosp/res/locale/domainname/text.id")
        /// </example>
        public string TranslatableText
        {
            get { return btnText.TranslatableText; }
            set { btnText.TranslatableText = value; }
        }

        /// <summary>
        /// Button icon image path
        /// </summary>
        public string IconURL
        {
            get { return btnIcon.ResourceUrl; }
            set
            {
                if (btnIcon != null)
                {
                    btnIcon.ResourceUrl = value;
                }
            }
        }

        /// <summary>
        /// Button icon image size
        /// </summary>
        public Size IconSize
        {
            get { return btnIcon.Size; }
            set
            {
                if (value == null)
                {
                    TNLog.E("Set null value to the size of icon!");
                    throw new InvalidOperationException("Wrong size value of icon. It should be a not-null value!");
                }

                if (btnIcon != null)
                {
                    btnIcon.Size = new Size(value.Width, value.Height, 0);
                    TNLog.I(String.Format($"[{Name}] UpdateState TextAttr  btnIcon.SizeHeight : {btnIcon.SizeHeight}  btnIcon.SizeWidth : {btnIcon.SizeWidth}" , Array.Empty<object>()));
                }
            }
        }
        #endregion

        #region ToolTips
        /// <summary>
        /// Button TooltipsText string
        /// </summary>
        public string TooltipsText
        {
            get
            {
                if(toolTip != null)
                {
                    return toolTip.Text;
                }

                return null;
            }
            set
            {

                if (toolTip != null)
                {
                    if (toolTip.Text == value)
                    {
                        return;
                    }
                    if (value == "" || value == null)
                    {
                        DisposeTooltip();
                        return;
                    }
                }
                else
                {
                    if (value == "" || value == null)
                    {
                        return;
                    }

                    CreateTooltip();
                    toolTip?.Hide(false,null);
                    TNLog.I(String.Format("[" + Name + "] " + "enter into button TooltipsText", Array.Empty<object>()));
                }

                toolTip.Text = value;
                // Natural Width
                toolTip.IsNaturalWidth = true;
                TNLog.I("[" + Name + "] " + "enter into button TooltipText toolTip.Text : " + toolTip.Text);
                SetTooltipPosition(tooltipPosition);
            }
        }


        /// <summary>
        /// Button TooltipsPosition enumerations
        /// </summary>
        public TooltipPosition TooltipsPosition
        {
            get
            {
                return tooltipPosition;
            }
            set
            {
                tooltipPosition = value;
                TNLog.I(String.Format($"[{Name}] " + $"enter into button TooltipsPosition tooltipPosition : {tooltipPosition}", Array.Empty<object>()));
                if (toolTip != null)
                {
                    SetTooltipPosition(tooltipPosition);
                }
            }
        }

        /// <summary>
        /// Set tool tip display duration
        /// </summary>
        public uint TooltipDuration
        {
            get
            {
                return tooltipDuration;
            }
            set
            {
                tooltipDuration = value;
                TNLog.I(String.Format($"[{Name}] " + $"enter into button  tooltipDuration : {tooltipDuration}", Array.Empty<object>()));
            }
        }

        /// <summary>
        /// The enlarge type of the button, also applied to its tooltip.
        /// </summary>
        public new EnlargeType EnlargeType
        {
            get
            {
                return base.EnlargeType;
            }
            set
            {
                base.EnlargeType = value;
                if (toolTip != null)
                {
                    toolTip.EnlargeType = value;
                }
            }
        }

        /// <summary>
        /// Shows the tooltip and keeps it shown.
        /// </summary>
        public void ShowTooltip()
        {
            if (toolTip != null)
            {
                isShowTooltip = true;
                toolTip.Show(0, false, 0);
            }
        }

        /// <summary>
        /// Hides the tooltip.
        /// </summary>
        public void HideTooltip()
        {
            if (toolTip != null)
            {
                isShowTooltip = false;
                toolTip.Hide(false, null);
            }
        }
        #endregion

        /// <summary>
        /// Called when the button loses the key input focus.
        /// </summary>
        public override void OnFocusLost()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button OnFocusLost", Array.Empty<object>()));
            if (isEnable)
            {
                UpdateState(States.Normal);
            }
            else
            {
                UpdateState(States.Disabled);
            }
            HideTooltips();
        }

        /// <summary>
        /// Called when the button gains the key input focus.
        /// </summary>
        public override void OnFocusGained()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button OnFocusGained", Array.Empty<object>()));
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);
            if (isEnable)
            {
                UpdateState(States.Focused);
            }
            else
            {
                UpdateState(States.Disabled_focused);
            }
            ShowTooltips();
        }

        /// <summary>
        /// Handles the key event on the button.
        /// </summary>
        /// <param name="key">The key event.</param>
        /// <returns>Always false, so the key is passed on.</returns>
        public override bool OnKey(Key key)
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button OnKey", Array.Empty<object>()));
            if (key.State == Key.StateType.Down)
            {
                if (key.KeyPressedName == "Return" || key.LogicalKey == "KP_Enter")
                {
                    TNLog.I(String.Format("[" + Name + "] " + "enter into button OnKey Return", Array.Empty<object>()));
                    if (currentState == States.Focused)
                    {
                        OnEnterKey(currentState);
                        ClickEventArgs eventArgs = new ClickEventArgs
                        {
                            EventKey = key,
                            clickType = ClickType.Key
                        };
                        ClickHandler(eventArgs);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A public method to set the visual resource of UI state is only visible after hover
        /// </summary>
        /// <param name="bgImagePath">background image path</param>
        /// <param name="colorChip">colorChip Name</param>
        /// <param name="iconPath">icon path</param>
        /// <param name="isHovered">is buttom hovered</param>
        public virtual void SetHoverStateResource(string bgImagePath, string colorChip, string iconPath, bool isHovered)
        {
            if (bgImage != null && bgImagePath != null)
            {
                bgImage.Size = new Size(this.Size.Width, this.Size.Height, 0);
                bgImage.ResourceUrl = bgImagePath;
            }

            if (btnText != null && colorChip != null)
            {
                Tizen.TV.UIFW.UIConfig.ThemeHelper.Instance.ChangeColorchip(btnText, "TextColor", colorChip);
                if (isHovered && NeedTextScroll())
                {
                    btnText.EnableAutoScroll = true;
                }
                else
                {
                    btnText.EnableAutoScroll = false;
                }
            }

            if (btnIcon != null && iconPath != null)
            {
                btnIcon.ResourceUrl = iconPath;
            }
        }

        ///<summary>
        /// Tizen.TV.NUI OnWindowConnection (NUI Atspi move to Window by parent)
        ///</summary>
        public void OnWindowConnection(object sender, global::System.EventArgs e)
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button OnStageConnection", Array.Empty<object>()));
            Tizen.NUI.Container ParentView = this.GetParent();
            if (ParentView == null)
            {
                TNLog.E(String.Format("[" + Name + "] " + "parent is null, abnormal!!", Array.Empty<object>()));
                return;
            }
            if (toolTip != null)
            {
                ParentView.Add(toolTip);
            }
        }

        /// <summary>
        /// Virtual method to handle the tap event on the Button.
        /// </summary>
        /// <param name="currentState">The current button state.</param>
        internal virtual void OnTap(States currentState)
        {
        }

        private void OnTapGestureDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            if (!StateEnable)
            {
                return;
            }

            OnTap(currentState);

            ClickEventArgs eventArgs = new ClickEventArgs
            {
                clickType = ClickType.Touch
            };

            TouchFocusManager.Instance.SetFocus(this, 0, 0);

            ClickHandler(eventArgs);
        }

        private void Initialize()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button Initialize", Array.Empty<object>()));

            PositionUsesPivotPoint = false;
            ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
            PivotPoint = Tizen.NUI.PivotPoint.Center;
            isRTL = (SystemProperty.Instance.UIDirection == UIDirection.Rtl);

            stateActionTable = new Dictionary<KeyValuePair<States, States>, Action>
            {
                {new KeyValuePair<States, States>(States.Normal, States.Focused), PlayFocusInMotion},
                {new KeyValuePair<States, States>(States.Focused, States.Normal), PlayFocusOutMotion},

                {new KeyValuePair<States, States>(States.Normal, States.Disabled), PlayDimInMotion},
                {new KeyValuePair<States, States>(States.Disabled, States.Normal), PlayDimOutMotion},

                {new KeyValuePair<States, States>(States.Selected, States.Disabled), PlayDimInMotion},

                {new KeyValuePair<States, States>(States.Focused, States.Selected), PlaySelectedInMotion},
                {new KeyValuePair<States, States>(States.Selected, States.Focused), PlaySelectedOutMotion},

                {new KeyValuePair<States, States>(States.Focused, States.Disabled_focused), PlayDimInMotion},
                {new KeyValuePair<States, States>(States.Disabled_focused, States.Focused), PlayDimOutMotion},

                {new KeyValuePair<States, States>(States.Disabled, States.Disabled_focused), PlayFocusInMotion},
                {new KeyValuePair<States, States>(States.Disabled_focused, States.Disabled), PlayFocusOutMotion}
            };
            CreateBgImage();
            CreateIcon();
            CreateText();
            CreateAnimation();
            this.AddedToWindow += this.OnWindowConnection;
            this.UIDirectionChangedEvent += OnUIDirectionChangedEvent;
            tapGestureDetector = new TapGestureDetector();
            tapGestureDetector.Attach(this);
            tapGestureDetector.Detected += OnTapGestureDetected;
        }

        private void CreateBgImage()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button CreateBgImage", Array.Empty<object>()));
            bgImage = new ImageView
            {
                Name = "button background"
            };

            this.Add(bgImage);
        }

        private void CreateIcon()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button CreateIcon", Array.Empty<object>()));
            if (btnIcon != null)
            {
                this.Remove(btnIcon);
            }

            btnIcon = new ImageView
            {
                Name = "button icon"
            };

            this.Add(btnIcon);
        }

        private void CreateText()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button CreateText", Array.Empty<object>()));

            if (btnText != null)
            {
                this.Remove(btnText);
            }

            btnText = new TextLabel()
            {
                Name = "button text",
                MatchSystemLanguageDirection = true,
            };

            this.Add(btnText);
        }

        private void CreateAnimation()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button CreateAnimation", Array.Empty<object>()));
            focusInAniPlayer = new AnimationPlayer(this, TVMotionType.FocusIn, AnimatorType.NUIAnimator);
            focusOutAniPlayer = new AnimationPlayer(this, TVMotionType.FocusOut, AnimatorType.NUIAnimator);

            if(EnlargeType == Tizen.TV.NUI.EnlargeType.All)
            {
                focusInAniPlayer.EnlargeUpdate(AccessibilityManager.Instance.Enlarge);
                focusOutAniPlayer.EnlargeUpdate(AccessibilityManager.Instance.Enlarge);
            }

            List<View> objList = new List<View>
            {
                btnText,
                btnIcon
            };
            dimInAniPlayer = new AnimationPlayer(objList, TVMotionType.DimIn, AnimatorType.NUIAnimator);
            dimOutAniPlayer = new AnimationPlayer(objList, TVMotionType.DimOut, AnimatorType.NUIAnimator);
            objList.Clear();

            pressFeedbackAniPlayer = new AnimationPlayer(this, TVMotionType.PressFeedback, AnimatorType.NUIAnimator);
        }

        private void PlayMotion(States srcState, States targetState)
        {
            TNLog.D($"[play motion : {srcState} -> {targetState}]");
            KeyValuePair<States, States> selectedStates = new KeyValuePair<States, States>(srcState, targetState);

            if (stateActionTable.ContainsKey(selectedStates))
            {
                stateActionTable[selectedStates].Invoke();
            }
        }

        private void StopPlayer(AnimationPlayer player)
        {
            if (player != null && player.State == AnimationPlayer.States.Playing)
            {
                player.Stop(AnimationPlayer.EndActions.Cancel);
            }
        }

        private void PlayFocusInMotion()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button PlayFocusInMotion", Array.Empty<object>()));
            StopPlayer(focusInAniPlayer);
            StopPlayer(focusOutAniPlayer);
            StopSelectedMotion(Animation.EndActions.Cancel);
            focusInAniPlayer.Play();
        }

        private void PlayFocusOutMotion()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button PlayFocusOutMotion", Array.Empty<object>()));
            StopPlayer(focusInAniPlayer);
            StopPlayer(focusOutAniPlayer);
            StopPlayer(pressFeedbackAniPlayer);
            StopSelectedMotion(Animation.EndActions.Cancel);
            focusOutAniPlayer.Play();
        }

        private void PlayPressFeedbackMotion()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button PlayPressFeedbackMotion", Array.Empty<object>()));
            StopPlayer(focusInAniPlayer);
            pressFeedbackAniPlayer.Play();
        }

        private void StopPressFeedbackMotion(AnimationPlayer.EndActions action = AnimationPlayer.EndActions.Cancel)
        {
            if (pressFeedbackAniPlayer != null && pressFeedbackAniPlayer.State == AnimationPlayer.States.Playing)
            {
                pressFeedbackAniPlayer.Stop(action);
            }
        }

        private void UpdateTextAttrsArry(States targetState)
        {
            if (textAttrsArry[(int)targetState] != null)
            {
                TNLog.I(String.Format($"[{Name}] " + $"UpdateState TextAttr targetState : {targetState}", Array.Empty<object>()));
                TextAttributes Attrs = textAttrsArry[(int)targetState];
                if (Attrs != null)
                {
                    // The btnText.Text may be set outside, and it's priority is higher than attrs setting.
                    // We cache the Text on button at first, and overlay the new text after ApplyAttributes.
                    if (btnText.Text != null && btnText.Text != "")
                    {
                        TNLog.I("[" + Name + "] " + "UpdateState TextAttr btnText.Text : " + btnText.Text);
                        Attrs.Text = btnText.Text;
                    }

                    ApplyAttributes(btnText, Attrs);
                    btnText.PositionX = GetViewPositionX(btnText, btnText.PositionX);
                    TNLog.I($"[{Name}] " + $"UpdateState TextAttr btnText.Text : {btnText.Text}, btnText.PointSize : {btnText.PointSize}");

                    if ((currentState == States.Focused || currentState == States.Disabled_focused) && Attrs.EnableAutoScroll.HasValue)
                    {
                        if (NeedTextScroll())
                        {
                            Attrs.EnableAutoScroll = true;
                            btnText.EnableAutoScroll = true;
                        }
                        else
                        {
                            Attrs.EnableAutoScroll = false;
                            btnText.EnableAutoScroll = false;
                        }
                    }
                    else if ((currentState == States.Normal || currentState == States.Disabled || currentState == States.Selected)
                        && Attrs.EnableAutoScroll.HasValue)
                    {
                        TNLog.I(String.Format($"[{Name}] " + $"UpdateState TextAttr targetState : {targetState}", Array.Empty<object>()));
                        Attrs.EnableAutoScroll = false;
                        btnText.EnableAutoScroll = false;
                    }
                }
            }
        }

        private bool NeedTextScroll()
        {
            float naturalWidth = btnText.NaturalSize.Width;
            float settingWidth = btnText.SizeWidth ;
            TNLog.I(String.Format($"[{Name}] " + $"NeedTextScroll TextAttr naturalWidth : {naturalWidth}, settingWidth : {settingWidth}", Array.Empty<object>()));
            if (!SystemProperty.Instance.HighContrast && !SystemProperty.Instance.Enlarge)
            {
                if (naturalWidth > settingWidth && settingWidth > 1e-06f)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        private void StatesChangeHandler(object sender, StatesChangeEventArgs e)
        {
            if (statesChangeHandler != null)
            {
                TNLog.I(String.Format("[" + Name + "] " + "enter into button StatesChangeHandler", Array.Empty<object>()));
                statesChangeHandler(sender, e);
            }
        }

        private void ClickHandler(ClickEventArgs eventArgs)
        {
            if (clickCallbacks != null)
            {
                TNLog.I(String.Format("[" + Name + "] " + "enter into button ClickHandler", Array.Empty<object>()));
                clickCallbacks(this, eventArgs);
            }
        }

        /// <summary>
        /// Creates the tooltip.
        /// </summary>
        private void CreateTooltip()
        {
            if (toolTip == null)
            {
                // Create Tooltip
                toolTip = new Tooltip() { Name = "button tooltip" };
                if(this.GetParent() != null)
                {
                    this.GetParent().Add(toolTip);
                }
               
                TNLog.I(String.Format("[" + Name + "] " + "create tooltip!", Array.Empty<object>()));
            }
        }

        /// <summary>
        /// Disposes the tooltip.
        /// </summary>
        private void DisposeTooltip()
        {
            if (toolTip != null)
            {
                if (toolTip.GetParent() != null)
                {
                    toolTip.GetParent().Remove(toolTip);
                }

                toolTip.Dispose();
                toolTip = null;
            }
        }

        private Position2D GetTopLeftPosition()
        {
            int pLeft = (int)((ParentOrigin.X * (Parent?.SizeWidth)) ?? 0);
            int pTop = (int)((ParentOrigin.Y * (Parent?.SizeHeight)) ?? 0);

            int pivotX = PositionUsesPivotPoint ? (int)(PivotPoint.X * SizeWidth) : 0;
            int pivotY = PositionUsesPivotPoint ? (int)(PivotPoint.Y * SizeHeight) : 0;

            Position2D btnPos = new Position2D(pLeft + Position2D.X - pivotX, pTop + Position2D.Y - pivotY);

            return btnPos;
        }
        private void SetTooltipPosition(TooltipPosition tooltipPos)
        {
            Position2D pos2d = GetTopLeftPosition();

            switch (tooltipPos)
            {
                case TooltipPosition.TopCenter:
                    toolTip.ArrowPosition = Tooltip.ArrowImagePosition.BottomCenter;
                    toolTip.PositionUsesPivotPoint = true;
                    toolTip.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                    toolTip.PivotPoint = Tizen.NUI.PivotPoint.Center;
                    toolTip.Position = new Position(pos2d.X + (SizeWidth / 2.0f), pos2d.Y - (tooltipGapToBtn + (toolTip.SizeHeight / 2.0f)), 0.0f);
                    break;
                case TooltipPosition.BottomCenter:
                    {
                        TNLog.I(Name + " "+ $"[------enter into button BottomCenter ------]");
                        toolTip.ArrowPosition = Tooltip.ArrowImagePosition.TopCenter;
                        toolTip.PositionUsesPivotPoint = true;
                        toolTip.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                        toolTip.PivotPoint = Tizen.NUI.PivotPoint.Center;
                        float top = pos2d.Y + tooltipGapToBtn + SizeHeight + (toolTip.SizeHeight / 2.0f);

                        if (EnlargeEnable)
                        {
                            if(EnlargeType == Tizen.TV.NUI.EnlargeType.All)
                            {
                                if (AccessibilityManager.Instance.Enlarge)
                                {
                                    top = pos2d.Y + tooltipGapToBtn * 1.2f + SizeHeight * 1.1f + (toolTip.SizeHeight / 2.0f) * 1.2f;
                                }
                            }
                        }

                        toolTip.Position = new Position(pos2d.X + (SizeWidth / 2.0f), top, 0.0f);
                        TNLog.I(Name + " "
                            + $"[------enter into button BottomCenter ------]"
                            + $"ParentOrigin[" + ParentOrigin.X.ToString() + ", " + ParentOrigin.Y.ToString() + "]"
                            + $" PivotPoint[" + PivotPoint.X.ToString() +" " + PivotPoint.Y.ToString() + "]"
                            + $" Box[" + PositionX.ToString() +", " + PositionY.ToString() + ", " + SizeWidth.ToString() + ", " + SizeHeight.ToString());
                        TNLog.I(Name + " "
                            + $"[------enter into button BottomCenter ------]"
                            + $"ParentOrigin[" + toolTip.ParentOrigin.X.ToString() + ", " + toolTip.ParentOrigin.Y.ToString() + "]"
                            + $" PivotPoint[" + toolTip.PivotPoint.X.ToString() + " " + toolTip.PivotPoint.Y.ToString() + "]"
                            + $" Box[" + toolTip.PositionX.ToString() + ", " + toolTip.PositionY.ToString() + ", " + toolTip.Size.Width.ToString() + ", " + toolTip.Size.Height.ToString());
                    }
                    break;
            }
        }

        private void LayoutContents(bool isRTL)
        {
            Attributes attributes = this.attrs as Attributes;

            if(attributes != null)
            {
                if (btnIcon != null && attributes.IconAttrsArry[0]?.Position!= null)
                {
                    btnIcon.PositionX = GetViewPositionX(btnIcon, attributes.IconAttrsArry[0].Position.X);
                }

                if (btnText != null && attributes.TextAttrsArry[0]?.Position != null)
                {
                    btnText.PositionX = GetViewPositionX(btnText, attributes.TextAttrsArry[0].Position.X);
                }
            }
        }

        private void OnUIDirectionChangedEvent(object sender, ControlBase.DirectionChangedEventArgs e)
        {
            isRTL = e.ParentUIDirection == UIDirection.Rtl;
            LayoutContents(isRTL);
        }

        /// <summary>
        /// [WORK_AROUND] Support mirroring UI for BiDi language.
        /// It uses ParentOrigin informaiton from the view's parent to improve experience, <br />
        /// and it may be not fit with the feature of view's parent type,  <br />
        /// besides all the subviews need to be reset position,  <br />
        /// after this method is well supported in NUI, move it to NUI Component lib. <br />
        /// </summary>
        /// <param name="view">Target view</param>
        /// <param name="posX">View's X position in LTR</param>
        /// <returns>View's X position in RTL</returns>
        private float GetViewPositionX(View view, float posX)
        {
            float posXRtl = 0.0f;

            View viewParent;
            if (!isRTL)
            {
                posXRtl = posX;
            }
            else if (view != null && (viewParent = view.GetParent() as View) != null)
            {
                if (!view.PositionUsesPivotPoint)
                {
                    posXRtl = viewParent.SizeWidth - view.SizeWidth - posX;
                }
                else
                {
                    if (view.PivotPoint.X < 1e-06f && view.ParentOrigin.X < 1e-06f)
                    {
                        posXRtl = viewParent.SizeWidth - view.SizeWidth - posX;
                    }
                    else if (Math.Abs(view.PivotPoint.X - 0.5f) < 1e-06f
                            && Math.Abs(view.ParentOrigin.X - 0.5f) < 1e-06f)
                    {
                        posXRtl = posX;
                    }

                    if (view.PivotPoint.X < 1e-06f)
                    {
                        if (view.ParentOrigin.X < 1e-06f)
                        {
                            posXRtl = viewParent.SizeWidth - view.SizeWidth - posX;
                        }
                        else if (Math.Abs(view.ParentOrigin.X - 0.5f) < 1e-06f)
                        {
                            posXRtl = -(posX + view.SizeWidth);
                        }
                        else
                        {
                            posXRtl = -(viewParent.SizeWidth + posX + view.SizeWidth);
                        }
                    }
                    else if (Math.Abs(view.PivotPoint.X - 0.5f) < 1e-06f)
                    {
                        if (view.ParentOrigin.X < 1e-06f)
                        {
                            posXRtl = viewParent.SizeWidth - posX;
                        }
                        else if (Math.Abs(view.ParentOrigin.X - 0.5f) < 1e-06f)
                        {
                            posXRtl = -posX;
                        }
                        else
                        {
                            posXRtl = -(viewParent.SizeWidth + posX);
                        }
                    }
                    else
                    {
                        if (view.ParentOrigin.X < 1e-06f)
                        {
                            posXRtl = viewParent.SizeWidth + view.SizeWidth - posX;
                        }
                        else if (Math.Abs(view.ParentOrigin.X - 0.5f) < 1e-06f)
                        {
                            posXRtl = view.SizeWidth / 2.0f - posX;
                        }
                        else
                        {
                            posXRtl = view.SizeWidth - viewParent.SizeWidth - posX;
                        }
                    }
                }
            }
            else
            {
                TNLog.E("parent or view is null");
            }

            TNLog.I(" posX : " + posX.ToString() + " realPosX : " + posXRtl.ToString());

            return posXRtl;
        }

        /// <summary>
        /// Call when Enlarge state changed.
        /// </summary>
        /// <param name="sender">The object that send the event.</param>
        /// <param name="e">The eventhandler's parameter.</param>
        protected override void OnEnlargeChanged(object sender, EventArgs e)
        {
            base.OnEnlargeChanged(sender, e);

            if (toolTip != null)
            {
                SetTooltipPosition(tooltipPosition);
            }

            if (EnlargeType == Tizen.TV.NUI.EnlargeType.All)
            {
                focusInAniPlayer.EnlargeUpdate(AccessibilityManager.Instance.Enlarge);
                focusOutAniPlayer.EnlargeUpdate(AccessibilityManager.Instance.Enlarge);
            }
        }

        /// <summary>
        /// Disposes Button
        /// </summary>
        /// <param name="type">Dispose type.</param>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                //remove instance added on child by self explicitly
                this.AddedToWindow -= this.OnWindowConnection;
                this.UIDirectionChangedEvent -= OnUIDirectionChangedEvent;
                tapGestureDetector.Detected -= OnTapGestureDetected;
                tapGestureDetector.Detach(this);
                tapGestureDetector.Dispose();

                if (focusInAniPlayer != null)
                {
                    focusInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    focusInAniPlayer.Clear();
                    focusInAniPlayer.Dispose();
                    focusInAniPlayer = null;
                }

                if (focusOutAniPlayer != null)
                {
                    focusOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    focusOutAniPlayer.Clear();
                    focusOutAniPlayer.Dispose();
                    focusOutAniPlayer = null;
                }

                if (dimInAniPlayer != null)
                {
                    dimInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    dimInAniPlayer.Clear();
                    dimInAniPlayer.Dispose();
                    dimInAniPlayer = null;
                }

                if (dimOutAniPlayer != null)
                {
                    dimOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    dimOutAniPlayer.Clear();
                    dimOutAniPlayer.Dispose();
                    dimOutAniPlayer = null;
                }

                if (bgImage != null)
                {
                    this.Remove(bgImage);
                    bgImage.Dispose();
                    bgImage = null;
                }

                if (btnText != null)
                {
                    this.Remove(btnText);
                    btnText.Dispose();
                    btnText = null;
                }

                if (btnIcon != null)
                {
                    this.Remove(btnIcon);
                    btnIcon.Dispose();
                    btnIcon = null;
                }

                DisposeTooltip();
            }

            base.Dispose(type);
        }
    }
}
