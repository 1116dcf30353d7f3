using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;


#if (TV_NUI_ERROR || TV_NUI_DEBUG || TV_NUI_INFO)
using static Tizen.TV.NUI.TNLog;
#endif

namespace Tizen.TV.NUI
{
    public partial class Button : Control
    {
        /// <summary>
        /// On Update.
        /// </summary>
        /// <param name="attrs">The attributes of Button.</param>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button  OnUpdate", Array.Empty<object>()));

            if (this.attrs == null)
            {
                TNLog.I(String.Format("[" + Name + "] " + "this.attrs == null", Array.Empty<object>()));
                this.attrs = attrs;
                SetAttributes(attrs as Attributes);
                // Dim the button when it starts in the disabled state
                EnsureDim();
            }
            else
            {
                TNLog.I(String.Format("[" + Name + "] " + "this.attrs != null", Array.Empty<object>()));
                Attributes oldAttrs = this.attrs as Attributes;
                Attributes newAttrs = attrs as Attributes;
                if ((newAttrs != null) && (oldAttrs != newAttrs))
                {
                    this.attrs = attrs;
                    SetAttributes(newAttrs);
                }
            }

            UpdateState(currentState);
            TNLog.I(String.Format("[" + Name + "] " + "enter into button  OnUpdate finished!", Array.Empty<object>()));
        }

        /// <summary>
        /// Update button current state.
        /// </summary>
        /// <param name="targetState">Targeted state to be set to button.</param>
        protected virtual void UpdateState(States targetState)
        {
            TNLog.I(String.Format($"[{Name}][{ID}] " + $"enter into UpdateState  targetState : {targetState}" , Array.Empty<object>()));
            States srcState = currentState;
            currentState = targetState;

            if (bgAttrsArry[(int)targetState] != null)
            {
                ImageAttributes Attrs = bgAttrsArry[(int)targetState];
                if (Attrs != null)
                {
                    TNLog.I(String.Format("[" + Name + "]" + "UpdateState BackgroundInfo  bgImage.ResourceUrl : " + bgImage.ResourceUrl, Array.Empty<object>()));
                    ApplyAttributes(bgImage, Attrs);
                }
            }

            UpdateTextAttrsArry(targetState);

            if (iconAttrsArry[(int)targetState] != null)
            {
                TNLog.I(String.Format("[" + Name + "] " + "UpdateState IconAttr", Array.Empty<object>()));
                ImageAttributes Attrs = iconAttrsArry[(int)targetState];
                if (Attrs != null)
                {
                    if (btnIcon.ResourceUrl != null && btnIcon.ResourceUrl != "") //avoid style setting overwrite the setIconPath.
                    {
                        TNLog.I(String.Format("[" + Name + "] " + "btnIcon.ResourceUrl  : " + btnIcon.ResourceUrl, Array.Empty<object>()));
                        Attrs.ResourceURL = btnIcon.ResourceUrl;
                    }

                    if (btnIcon.Size != null && btnIcon.SizeHeight != 0 && btnIcon.SizeWidth!=0) //avoid style setting overwrite the setIconSize.
                    {
                        TNLog.I(String.Format($"[{Name}] " + $"btnIcon.SizeHeigh : {btnIcon.SizeHeight}, btnIcon.SizeWidth : {btnIcon.SizeWidth}", Array.Empty<object>()));
                        Attrs.Size = new Size(btnIcon.SizeWidth, btnIcon.SizeHeight, 0);
                    }
                    ApplyAttributes(btnIcon, Attrs);
                    btnIcon.PositionX = GetViewPositionX(btnIcon, btnIcon.PositionX);
                }
            }
            btnIcon.RaiseToTop();

            PlayMotion(srcState, targetState);

            TNLog.I(String.Format("[" + Name + "] " + "end button  UpdateState!", Array.Empty<object>()));

            TNLog.I(String.Format("[" + Name + "] " + "StateChangedEvent before" , Array.Empty<object>()));
            StatesChangeEventArgs eventArgs = new StatesChangeEventArgs
            {
                PreviousState = srcState,
                CurrentState = targetState
            };
            StatesChangeHandler(this, eventArgs);

            TNLog.I(String.Format("[" + Name + "] " + "StateChangedEvent end!!", Array.Empty<object>()));
        }

        /// <summary>
        /// Method to handle attribute settings.
        /// </summary>
        /// <param name="attrs">Targeted attribute to be set to the button.</param>
        protected void SetAttributes(Attributes attrs)
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button SetAttribute", Array.Empty<object>()));

            for (int i = 0; i < (int)States.StateAll; i++)
            {
                bgAttrsArry[i] = new ImageAttributes();
                if (attrs != null)
                {
                    if (attrs.BGAttrsArry.Length > i && attrs.BGAttrsArry[i] != null)
                    {
                        bgAttrsArry[i] = attrs.BGAttrsArry[i];
                    }
                    else
                    {
                        bgAttrsArry[i] = attrs.BGAttrs;
                    }
                }

                textAttrsArry[i] = new TextAttributes();
                if (attrs != null)
                {
                    if (attrs.TextAttrsArry.Length > i && attrs.TextAttrsArry[i] != null)
                    {
                        textAttrsArry[i] = attrs.TextAttrsArry[i];
                    }
                    else
                    {
                        textAttrsArry[i] = attrs.TextAttrs;
                    }
                }

                iconAttrsArry[i] = new ImageAttributes();
                if (attrs != null)
                {
                    if (attrs.IconAttrsArry.Length > i && attrs.IconAttrsArry[i] != null)
                    {
                        iconAttrsArry[i] = attrs.IconAttrsArry[i];
                    }
                    else
                    {
                        iconAttrsArry[i] = attrs.IconAttrs;
                    }
                }
            }

            if (attrs != null && attrs.TooltipAttrs != null && toolTip != null)
            {
                toolTip.Update(attrs.TooltipAttrs);
                toolTip.RaiseToTop();
            }

            if (attrs != null && attrs.TooltipGapToButton != null)
            {
                tooltipGapToBtn = (attrs.TooltipGapToButton.Value);
                TNLog.I(String.Format($"[{Name}] " + $"enter into button BottomCenter tooltipGapToBtn : {tooltipGapToBtn}", Array.Empty<object>()));
            }

            if (toolTip != null)
            {
                SetTooltipPosition(tooltipPosition);
            }

            TNLog.I(String.Format("[" + Name + "] " + "enter into button SetAttribute end", Array.Empty<object>()));
        }

        /// <summary>
        /// Virtual method to handle the mouse/key up event on the Button.
        /// </summary>
        protected virtual void OnEnterKey(States currentState)
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button OnEnterKey", Array.Empty<object>()));
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
            PlayPressFeedbackMotion();
        }

        /// <summary>
        /// Method to guide button's tooltips appearance.
        /// Controled by ShowTooltip() and HideTooltip().
        /// </summary>
        protected void HideTooltips()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button HideTooltips", Array.Empty<object>()));
            if (isShowTooltip == false)
            {
                if (toolTip != null)
                {
                    toolTip.Hide(true, null);
                }
            }
        }

        /// <summary>
        /// Method to guide button's tooltips appearance.
        /// Controled by ShowTooltip() and HideTooltip().
        /// </summary>
        protected void ShowTooltips()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button ShowTooltips", Array.Empty<object>()));
            if (toolTip != null)
            {
                if (isShowTooltip == false)
                {
                    toolTip.Show(tooltipDuration, false,(int)( Tooltip.DisappearAnimation.Fade | Tooltip.DisappearAnimation.MoveToBottom));
                }
            }
        }

        /// <summary>
        /// Method to stop the focus-in motion.
        /// </summary>
        protected void StopFocusInMotion(Animation.EndActions action = Animation.EndActions.Cancel)
        {
            if (focusInAniPlayer != null && focusInAniPlayer.State == AnimationPlayer.States.Playing)
            {
                focusInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
            }
        }

        /// <summary>
        /// Method to stop the focus-out motion.
        /// </summary>
        protected void StopFocusOutMotion(Animation.EndActions action = Animation.EndActions.Cancel)
        {
            if (focusOutAniPlayer != null && focusOutAniPlayer.State == AnimationPlayer.States.Playing)
            {
                focusOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
            }
        }

        /// <summary>
        /// To make the Button dimmed.
        /// </summary>
        internal virtual void EnsureDim()
        {
            if (!isEnable)
            {
                btnIcon.Opacity = Constants.OPACITY_DIM;
                btnText.Opacity = Constants.OPACITY_DIM;
            }
        }

        #region Animations

        /// <summary>
        /// Virtual method to handle the animations of selected-hover-in state.
        /// </summary>
        protected virtual void PlaySelectedInMotion()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button PlaySelectedInMotion", Array.Empty<object>()));
        }

        /// <summary>
        /// Virtual method to stop the animations of selected-hover-in state.
        /// </summary>
        protected virtual void StopSelectedMotion(Animation.EndActions action = Animation.EndActions.Cancel)
        {
        }

        /// <summary>
        /// Virtual method to handle the animations of selected-hover-out state.
        /// </summary>
        protected virtual void PlaySelectedOutMotion()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button PlaySelectedOutMotion", Array.Empty<object>()));
        }

        /// <summary>
        /// Virtual method to handle the animations of dim-in state.
        /// </summary>
        protected virtual void PlayDimInMotion()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button PlayDimInMotion", Array.Empty<object>()));
            StopPlayer(dimOutAniPlayer);
            dimInAniPlayer.Play();
        }

        /// <summary>
        /// Virtual method to handle the animations of dim-out state.
        /// </summary>
        protected virtual void PlayDimOutMotion()
        {
            TNLog.I(String.Format("[" + Name + "] " + "enter into button PlayDimOutMotion", Array.Empty<object>()));
            StopPlayer(dimInAniPlayer);
            dimOutAniPlayer.Play();
        }
        #endregion

    }
}
