/*
 * Handles focus, key, tap, attribute loading and layout direction for the Selection control.
 * InitialAttributes copies settings from an attribute object, and Initialize then builds the child
 * views from them: a background image only when background attributes exist, plus selection image,
 * frame image and text label. Initialize also hooks focus, key and direction events and pushes the
 * Normal state through UpdateState. The focus handlers set isFocused, choose the enabled or
 * disabled variant of the state and fade the background image with two lazily built players that
 * cancel each other before playing.
 */
using Tizen.NUI;
using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI.Binding;

namespace Tizen.TV.NUI
{
    public abstract partial class Selection  : Control
    {
        /// <summary>
        /// Does nothing without a background image. The player and its opacity animation are built
        /// only on the first call; later calls replay that same animation, so its target value,
        /// delay and duration are fixed at creation.
        /// </summary>
        private void PlayFocusInMotion()
        {
            TNLog.I("Enter");

            if (bgImg == null)
            {
                TNLog.I("Background image is null");
                return;
            }

            // Cancels a running focus-out fade so two animations never drive bgImg's opacity at
            // the same time.
            StopAnimationPlayer(focusOutAniPlayer);

            // if focusInAniPlayer is null, create motion.
            // else use motion to play.
            if (focusInAniPlayer == null)
            {
                focusInAniPlayer = new AnimationPlayer(this, TVMotionType.FocusIn, AnimatorType.NUIAnimator);

                // ready to play focus in effect
                focusInAniPlayer.AnimateTo
                (
                   bgImg,
                   "Opacity",
                   Constants.OPACITY_ORIGINAL,
                   0,
                   Constants.DURATION_APPEAR_OPACITY,
                   AnimationCurve.Basic
                );
            }

            focusInAniPlayer.Play();
         }

        /// <summary>
        /// Mirror of PlayFocusInMotion: built once, then replayed, and it cancels a running
        /// focus-in fade first.
        /// </summary>
        private void PlayFocusOutMotion()
        {
            TNLog.I("Enter");
            if (bgImg == null)
            {
                return;
            }
            StopAnimationPlayer(focusInAniPlayer);

            // if focusOutAniPlayer is null, create motion.
            // else use motion to play.
            if (focusOutAniPlayer == null)
            {
                focusOutAniPlayer = new AnimationPlayer(this, TVMotionType.FocusOut, AnimatorType.NUIAnimator);

                // ready to play focus out effect
                focusOutAniPlayer.AnimateTo
                (
                   bgImg,
                   "Opacity",
                   Constants.OPACITY_HIDE,
                   0,
                   Constants.DURATION_APPEAR_OPACITY,
                   AnimationCurve.Basic
                );
            }

            focusOutAniPlayer.Play();

        }

        /// <summary>
        /// Stops only a player that is currently playing; null or idle players are ignored, so
        /// callers may pass a player that has not been created yet.
        /// </summary>
        private void StopAnimationPlayer(AnimationPlayer player)
        {
            if (player != null && player.State == AnimationPlayer.States.Playing)
            {
                player.Stop(AnimationPlayer.EndActions.Cancel);
            }
        }

        private void OnFocusOutFinished(object sender, EventArgs e)
        {
            UpdateBGImg(currentState);
            // Update background image position and size in order to prevent the transient blank issue on it.
            UpdateBgPosSize();
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            TNLog.I("Enter");
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);

            // Syncing oldCheckState makes UpdateState see no check change, so UpdateCheck replays
            // no check animation and listeners get StateChanged rather than CheckChanged.
            oldCheckState = CheckState;
            isFocused = true;

            // A disabled control still tracks focus through DisabledFocused, because UpdateState
            // ignores non-disabled states while isEnable is false.
            States state;
            if (!isEnable)
            {
                state = States.DisabledFocused;
            }
            else
            {
                state = States.Focused;
            }

            UpdateState(state);

            if (bgImg != null)
            {
                // Opacity drops to 0 first so the focus-in animation always fades in from
                // transparent, even if a cancelled focus-out left it partly faded.
                bgImg.Opacity = 0;
                PlayFocusInMotion();
            }
        }

        private void OnFocusLost(object sender, EventArgs e)
        {
            TNLog.I("Enter");
            oldCheckState = CheckState;
            isFocused = false;

            States state;
            if (!isEnable)
            {
                state = States.Disabled;
            }
            else
            {
                state = States.Normal;
            }

            // With a background image, UpdateState skips background updates so the focused image
            // stays visible while the focus-out fade runs; without one, the full update runs.
            if (bgImg != null)
            {
                UpdateState(state, false, false);
            }
            else
            {
                UpdateState(state);
            }

            if (bgImg != null)
            {
                PlayFocusOutMotion();
            }

        }

        /// <summary>
        /// Only a Return key-down counts; the select sound plays even when disabled, but OnSelected
        /// runs only while enabled. Always returns false, so the key event is not consumed.
        /// </summary>
        private bool OnKeyEvent(object o, View.KeyEventArgs e)
        {
            switch(e.Key.State)
            {
                case Key.StateType.Up:
                break;
                case Key.StateType.Down:
                if (e.Key.KeyPressedName == "Return")
                {
                    TNLog.I("Return key pressed");
                    AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
                    if (isEnable)
                    {
                        OnSelected();
                    }
                }
                break;
            }
            return false;
        }

        /// <summary>
        /// Null members of attr leave the current values in place, but enableMultiline and spacing
        /// are always overwritten. Each Clone copies only the outer array, so elements such as
        /// TextAttributes or inner float arrays stay shared with attr. textAttr, bgImgAttr and
        /// bgImgSpritSize are indexed by (int)States, so they need an entry for each state from
        /// Normal through DisabledFocused (4 entries).
        /// </summary>
        private void InitialAttributes(Selection.Attributes attr)
        {
            if (attr == null)
            {
                TNLog.E("attr is null");
                return;
            }

            if (attr.BoxSize != null)
            {
                boxSize = attr.BoxSize;
            }

            if (attr.BackgroundColor != null)
            {
                bgColor = attr.BackgroundColor;
            }

            if (attr.TextAttributes != null)
            {
                textAttr = (TextAttributes[])(attr.TextAttributes.Clone());
            }

            enableMultiline = attr.EnableMultilineTextState;

            if (attr.CheckImageAttributes != null)
            {
                checkImgAttr = (ImageAttributes)(attr.CheckImageAttributes.Clone());
            }

            if (attr.UnCheckImageAttributes != null)
            {
                unCheckImgAttr = (ImageAttributes)(attr.UnCheckImageAttributes.Clone());
            }

            if (attr.DisabledCheckImageAttributes != null)
            {
                disabledCheckImgAttr = (ImageAttributes)(attr.DisabledCheckImageAttributes.Clone());
            }

            if (attr.DisabledUnCheckImageAttributes != null)
            {
                disabledUnCheckImgAttr = (ImageAttributes)(attr.DisabledUnCheckImageAttributes.Clone());
            }

            if (attr.BackgroundImageAttributes != null)
            {
                bgImgAttr = (ImageAttributes[])(attr.BackgroundImageAttributes.Clone());
            }

            if (attr.BackgroundImageSpritSize != null)
            {
                bgImgSpritSize = (float[][])(attr.BackgroundImageSpritSize.Clone());
            }

            if (attr.CheckInImageArray != null)
            {
                checkInAniImgsUrl = (string[])(attr.CheckInImageArray.Clone());
            }

            if (attr.CheckOutImageArray != null)
            {
                checkOutAniImgsUrl = (string[])(attr.CheckOutImageArray.Clone());
            }

            if (attr.Padding != null)
            {
                padding = (float[])(attr.Padding.Clone());
            }
            if (attr.ScaleFactor != null)
            {
                scaleFactor = attr.ScaleFactor;
            }
            spacing = attr.Spacing;
        }

        /// <summary>
        /// Must run after InitialAttributes, since it reads bgImgAttr, bgColor, textAttr and
        /// boxSize. The control becomes focusable only when a background image is built.
        /// </summary>
        private void Initialize()
        {
            PivotPoint = Tizen.NUI.PivotPoint.Center;
            uiDirection = SystemProperty.Instance.UIDirection;

            if (bgImgAttr != null )
            {
                bgImg = new ImageView();
                Add(bgImg);
                Focusable = true;
            } 

            selectionImg = new ImageView();
            Add(selectionImg);
            // The control starts unchecked, so the unchecked image is shown before any state
            // update.
            UpdateSelectionImg(unCheckImgAttr);
            selectionImg.RaiseToTop();

            frameImg = new ImageView();
            Add(frameImg);

            if (bgColor != null )
            {
                BackgroundColor = bgColor;
            }

            if (textAttr != null )
            {
                selectionText = new TextLabel() { MatchSystemLanguageDirection = true };
                Add(selectionText);
                // Dispose detaches this detector without a null check, so the two must stay in
                // step if this creation becomes conditional.
                tapGestrueDector = new TapGestureDetector();
                tapGestrueDector.Attach(this);
                tapGestrueDector.Detected += OnTapGestrueDetected;
            }

            frameAni = new FrameAnimation();
            frameAni.Attach(frameImg);
            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;
            KeyEvent += OnKeyEvent;

            // Applies Normal while isEnable still has its default of true, laying out children at
            // the current size; setting Size afterwards relays them out again only if the size
            // actually changes.
            UpdateState(States.Normal);

            if (boxSize != null)
            {
                Size = boxSize;
            }

            UIDirectionChangedEvent += OnUIDirectionChangedEvent;
        }

        /// <summary>
        /// Only single taps select, and only while the control is enabled.
        /// </summary>
        private void OnTapGestrueDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            var tapGesture = e.TapGesture;
            if (tapGesture.NumberOfTaps == 1)
            {
                if (isEnable)
                {
                    OnSelected();
                }
            }
        }

        /// <summary>
        /// Mirrors horizontal positions only and leaves Y untouched. In both directions it measures
        /// from padding Start. Example, RTL with width 400, Start padding 10, image width 40,
        /// spacing 8, text width 200: image X = 400-10-40 = 350, text X = 400-10-40-8-200 = 142.
        /// </summary>
        private void LayoutContents(UIDirection direction)
        {
            if (direction == UIDirection.LTR)
            {
                if (selectionText != null) selectionText.PositionX = padding[(int)Direction.Start] + selectionImg.SizeWidth + spacing;
                selectionImg.PositionX = padding[(int)Direction.Start];
                frameImg.PositionX = selectionImg.PositionX;
            }
            else
            {
                if (selectionText != null) selectionText.PositionX = Size.Width - padding[(int)Direction.Start] - selectionImg.SizeWidth - spacing - selectionText.SizeWidth;
                selectionImg.PositionX = Size.Width - padding[(int)Direction.Start] - selectionImg.SizeWidth;
                frameImg.PositionX = selectionImg.PositionX;
            }
        }

        /// <summary>
        /// Relayouts only when the parent direction differs from the cached uiDirection, which is
        /// then updated so repeated events with the same direction do nothing.
        /// </summary>
        private void OnUIDirectionChangedEvent(object sender, DirectionChangedEventArgs e)
        {
            if (uiDirection == e.ParentUIDirection)
            {
                //There is no report  changes
                return;
            }

            uiDirection = e.ParentUIDirection;
            TNLog.I("UIDirection callback, uiDirection = " + uiDirection);
            LayoutContents(uiDirection);
        }
    }
}
