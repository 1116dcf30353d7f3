/*
 * A TV button that adds a dropdown arrow icon and a divider line on top of the base button. It
 * places both images from its attribute object, mirroring their X positions for right-to-left
 * layouts. It swaps the arrow image as the button moves between normal, focused, selected and
 * disabled states, and runs its own select and dim animations. Every constructor calls Initialize,
 * which creates the two images and four animation players. OnUpdate then applies attributes
 * through SetAttribute, which ends with UpdateState so the icon matches the current state. The
 * focus, tap and enter-key handlers send their state changes through UpdateState, which records
 * the new state in currentState for later handlers to read.
 */
using Tizen.TV.System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Size = Tizen.NUI.Size;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class for DropdownButton
    /// </summary>
    public class DropdownButton : Button
    {
        /// <summary>
        /// Arrow image, created in Initialize. UpdateState, SetHoverStateResource and EnsureDim use
        /// it without a null check.
        /// </summary>
        private ImageView dropdownIcon = null;
        /// <summary>
        /// Divider line image, created in Initialize and placed by SetAttribute and
        /// OnUIDirectionChagned.
        /// </summary>
        private ImageView dropdownLine = null;
        /// <summary>
        /// The select players animate the whole button, while the dim players below animate only
        /// the arrow icon.
        /// </summary>
        private AnimationPlayer selectInAniPlayer;
        private AnimationPlayer selectOutAniPlayer;
        private AnimationPlayer dimInAniPlayer;
        private AnimationPlayer dimOutAniPlayer;
        /// <summary>
        /// Cached from the attributes by UpdateState. It stays null until UpdateState has run with
        /// attributes that carry icons, and SetHoverStateResource indexes it.
        /// </summary>
        private string[] dropdownIcons;
        /// <summary>
        /// The last state passed to UpdateState, starting at Normal. Focus, hover and tap logic
        /// compare against this field.
        /// </summary>
        private States currentState = States.Normal;

        /// <summary>
        /// Attribute of DropdownButton
        /// </summary>
        public new class Attributes : Button.Attributes
        {
            /// <summary>
            /// Constructor
            /// </summary>
            public Attributes()
            {
            }

            /// <summary>
            /// Constructor with attributes
            /// </summary>
            public Attributes(DropdownButton.Attributes attrs) : base(attrs)
            {
                // With null input, only the base copy runs and the fields keep their defaults: new
                // ImageAttributes objects and an empty five-slot icon array.
                if (attrs == null)
                {
                    return;
                }

                // Nested attributes are cloned rather than shared with the source. If Clone
                // returns a different type, the as cast leaves the field null.
                if (attrs.DropDownIconAttrs != null)
                {
                    DropDownIconAttrs = attrs.DropDownIconAttrs.Clone() as ImageAttributes;
                }

                if (attrs.DropDownLineAttrs != null)
                {
                    DropDownLineAttrs = attrs.DropDownLineAttrs.Clone() as ImageAttributes;
                }

                if(attrs.DropdownIcons != null)
                {
                    // Array Clone gives a new array that refers to the same strings, so replacing
                    // a slot in the copy leaves the source unchanged.
                    DropdownIcons = attrs.DropdownIcons.Clone() as string[];
                }
            }

            /// <summary>
            /// This is not Serializable
            /// </summary>
            public new ImageAttributes DropDownIconAttrs = new ImageAttributes();

            /// <summary>
            /// This is not Serializable
            /// </summary>
            public new ImageAttributes DropDownLineAttrs = new ImageAttributes();

            /// <summary>
            /// Icon URLs indexed by state. UpdateState reads the Focused and Normal slots by enum
            /// value and the fixed slot 4 for Selected, while SetHoverStateResource indexes by
            /// (int)currentState.
            /// </summary>
            internal string[] DropdownIcons = new string[5];

            /// <summary>
            /// This is not Serializable
            /// </summary>
            public override Control.Attributes Clone()
            {
                // Cloning goes through the copy constructor above, so the nested attributes and
                // the icon array are copied too.
                return new DropdownButton.Attributes(this);
            }
        }


        /// <summary>
        ///  Constructor
        /// </summary>
        public DropdownButton()
        {
            // Initialize runs in every constructor, so the child images and players exist before
            // any attributes or input arrive.
            Initialize();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="attrs"></param>
        public DropdownButton( DropdownButton.Attributes attrs = null) : base(attrs)
        {
            Initialize();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="style">Component</param>
        public DropdownButton(string style) : base(style)
        {
            Initialize();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="type"> The disposing Type</param>
        protected override void Dispose(DisposeTypes type)
        {
            //  If disposed not proceed.
            if (disposed)
            {
                // A second Dispose call returns here and does nothing.
                return;
            }

            // Release your own managed resources here.
            // You should release all of your own disposable objects here.
            if (type == DisposeTypes.Explicit)
            {
                // Each player is stopped with Cancel, cleared, disposed and set to null. The null
                // value makes the guarded Stop calls elsewhere skip it. Only explicit disposal
                // releases the players; other dispose types go straight to the base.
                if (selectInAniPlayer != null)
                {
                    selectInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    selectInAniPlayer.Clear();
                    selectInAniPlayer.Dispose();
                    selectInAniPlayer = null;
                }
                
                if (selectOutAniPlayer != null)
                {
                    selectOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    selectOutAniPlayer.Clear();
                    selectOutAniPlayer.Dispose();
                    selectOutAniPlayer = null;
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
            }

            //  You must call base.Dispose(type) 
            base.Dispose(type);
        }


        /// <summary>
        /// OnUpdate
        /// </summary>
        /// <param name="attrs">Attribute</param>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.D($"[{Name}] Width: {SizeWidth} Height: {SizeHeight}");
            // On the first update, the attributes are stored and applied, then EnsureDim dims the
            // icon if the button is disabled. EnsureDim runs only on this path.
            if (this.attrs == null)
            {
                this.attrs = attrs;
                // If the attributes are not DropdownButton.Attributes, the as cast yields null and
                // SetAttribute skips its icon and line blocks.
                SetAttribute((object)attrs as DropdownButton.Attributes);
                EnsureDim();
            }
            else
            {
                // On later updates, attributes of another type are ignored, and passing the same
                // attribute object again does nothing.
                DropdownButton.Attributes oldAttrs = this.attrs as DropdownButton.Attributes;
                DropdownButton.Attributes newAttrs = attrs as DropdownButton.Attributes;

                if (newAttrs != null)
                {
                    // Compare if there is any difference
                    if (oldAttrs != newAttrs)
                    {
                        this.attrs = attrs;
                        SetAttribute(newAttrs);
                    }
                }
            }
        }

        /// <summary>
        /// PlaySelectedInMotion
        /// </summary>
        protected override void PlaySelectedInMotion()
        {
            TNLog.D("[" + Name + "] ------ enter into DropdownButton playSelectInMotion ------");
            // The focus animation is cancelled first so it does not overlap the select-in motion.
            StopFocusInMotion(Tizen.NUI.Animation.EndActions.Cancel);

            // A running select-out is cancelled so the two select motions never play at once.
            if (selectOutAniPlayer != null && selectOutAniPlayer.State == AnimationPlayer.States.Playing)
            {
                selectOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
            }

            selectInAniPlayer.Play();
        }

        /// <summary>
        /// PlaySelectedOutMotion
        /// </summary>
        protected override void PlaySelectedOutMotion()
        {
            TNLog.D("[" + Name + "] ------ enter into DropdownButton playSelectOutMotion ------");
            // This mirrors PlaySelectedInMotion: a running select-in is cancelled before
            // select-out starts.
            if (selectInAniPlayer != null && selectInAniPlayer.State == AnimationPlayer.States.Playing)
            {
                selectInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
            }

            selectOutAniPlayer.Play();
        }

        /// <summary>
        /// StopSelectedMotion
        /// </summary>
        /// <param name="action">The end action type</param>
        protected override void StopSelectedMotion(Tizen.NUI.Animation.EndActions action = Tizen.NUI.Animation.EndActions.Cancel)
        {
            TNLog.D("[" + Name + "] ------ enter into button StopSelectedMotion ------");
            // Only players that are currently playing are stopped, using the caller's end action.
            if (selectInAniPlayer != null && selectInAniPlayer.State == AnimationPlayer.States.Playing)
            {
                selectInAniPlayer.Stop(action);
            }
            if (selectOutAniPlayer != null && selectOutAniPlayer.State == AnimationPlayer.States.Playing)
            {
                selectOutAniPlayer.Stop(action);
            }
        }

        /// <summary>
        /// playDimInMotion
        /// </summary>
        protected override void PlayDimInMotion()
        {
            TNLog.D("[" + Name + "] ------ enter into button PlayDimInMotion ------");
            // The base dim handling runs first, then any running icon dim-out is cancelled before
            // the icon dim-in plays.
            base.PlayDimInMotion();

            if (dimOutAniPlayer != null && dimOutAniPlayer.State == AnimationPlayer.States.Playing)
            {
                dimOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
            }
            dimInAniPlayer.Play();
        }

        /// <summary>
        /// PlayDimOutMotion
        /// </summary>
        protected override void PlayDimOutMotion()
        {
            TNLog.D("[" + Name + "] ------ enter into button PlayDimOutMotion ------");
            // This is the reverse of PlayDimInMotion: the base runs first, then any running dim-in
            // is cancelled and dim-out plays.
            base.PlayDimOutMotion();

            if (dimInAniPlayer != null && dimInAniPlayer.State == AnimationPlayer.States.Playing)
            {
                dimInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
            }
            dimOutAniPlayer.Play();
        }

        /// <summary>
        /// Update the button state.
        /// </summary>
        /// <param name="targetState"></param>
        protected override void UpdateState(States targetState)
        {
            TNLog.D($"[{Name}][{ID}] currentState: {currentState} targetState: {targetState}");
            // The base state update runs before currentState is recorded and before the icon image
            // is picked.
            base.UpdateState(targetState);
            DropdownButton.Attributes dropdownAttrs = attrs as DropdownButton.Attributes;
            currentState = targetState;

            // The icon array is cached only when the attributes carry one. Without attributes, the
            // image URL is left as it was.
            if (dropdownAttrs != null && dropdownAttrs.DropdownIcons != null)
            {
                dropdownIcons = dropdownAttrs.DropdownIcons;
                if (currentState == States.Focused)
                {
                    dropdownIcon.ResourceUrl = dropdownIcons[(int)States.Focused];
                }
                else if (currentState == States.Selected)
                {
                    // Selected uses the fixed slot 4 rather than its enum value.
                    dropdownIcon.ResourceUrl = dropdownIcons[4];
                }
                else
                {
                    // Every other state, including the disabled ones, shows the Normal slot.
                    dropdownIcon.ResourceUrl = dropdownIcons[(int)States.Normal];
                }
            }

            // Make Icon and Line RaiseToTop
            dropdownIcon.RaiseToTop();
            // Raising both images after each state change keeps the icon and line above the
            // button's other children.
            dropdownLine.RaiseToTop();

        }

        /// <summary>
        /// OnEnterKey
        /// </summary>
        /// <param name="currentState">state</param>
        protected override void OnEnterKey(States currentState)
        {
            // The enter key always plays the select sound and moves to Selected. The incoming
            // parameter is overwritten and not used.
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
            currentState = States.Selected;
            UpdateState(currentState);
        }

        /// <summary>
        /// OnTap
        /// </summary>
        /// <param name="currentState">state</param>
        internal override void OnTap(States currentState)
        {
            TNLog.I($"[{Name}][{ID}] currentState:{currentState} this.currentState: {this.currentState}");
            // A tap toggles the selection. Tapping while Selected returns to Focused when focus
            // effects are on, or to Normal otherwise. Any other state plays the select sound and
            // becomes Selected. The parameter hides the field, which is why the log prints both.
            if (currentState == States.Selected)
            {
                // action for states of button itself [normal/selected] & parent's states [normal/focused]
                States selectState = InputDeviceManager.Instance.FocusEffectEnabled ? States.Focused : States.Normal;
                UpdateState(selectState);
            }
            else
            {
                AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
                UpdateState(States.Selected);
            }
        }

        /// <summary>
        /// OnFocusLost
        /// </summary>
        public override void OnFocusLost()
        {
            TNLog.I($"[{Name}][{ID}] <<<<<<<<<");
            // When focus is lost, Focused becomes Normal and Disabled_focused becomes Disabled.
            // Selected and other states stay as they are, and tooltips are hidden in every case.
            if (currentState == States.Focused)
            {
                UpdateState(States.Normal);
            }
            else if (currentState == States.Disabled_focused)
            {
                UpdateState(States.Disabled);
            }
            HideTooltips();
        }

        /// <summary>
        /// OnFocusGained
        /// </summary>
        public override void OnFocusGained()
        {
            TNLog.I($">>>>>>>>> [{Name}][{ID}]");
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);
            // When focus is gained, Normal and Selected both become Focused, and Disabled becomes
            // Disabled_focused. The navigation sound plays in every case, including when the
            // button is disabled.
            if (currentState == States.Normal)
            {
                UpdateState(States.Focused);
            }
            else if (currentState == States.Disabled)
            {
                UpdateState(States.Disabled_focused);
            }
            else if (currentState == States.Selected)
            {
                UpdateState(States.Focused);
            }
            ShowTooltips();
        }

        /// <exclude />
        public override void SetHoverStateResource(string bgImagePath, string colorChip, string iconPath, bool isHovered)
        {
            // The four-argument override delegates with the list position set to Down.
            SetHoverStateResource(bgImagePath, colorChip, iconPath, listPosition: Dropdown.ListPosition.Down, isHovered);
        }

        /// <exclude />
        public void SetHoverStateResource(string bgImagePath, string colorChip, string iconPath, Dropdown.ListPosition? listPosition, bool isHovered)
        {
            // The base hover resources are applied first, then the arrow image is chosen.
            base.SetHoverStateResource(bgImagePath, colorChip, iconPath, isHovered);

            if (isHovered)
            {
                // A null list position is treated as Down.
                if (listPosition == null)
                {
                    listPosition = Dropdown.ListPosition.Down;
                }

                // When hovered while Selected, a list below uses the arrow_up focus image and a
                // list above uses the arrow_down one. Neither comes from the icon array.
                if (currentState == States.Selected)
                {
                    switch (listPosition)
                    {
                        case Dropdown.ListPosition.Down:
                            dropdownIcon.ResourceUrl = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_up_focus.png");
                            break;
                        case Dropdown.ListPosition.Up:
                            dropdownIcon.ResourceUrl = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down_focus.png");
                            break;
                    }
                }
                else
                {
                    // When hovered but not Selected, the focused slot of the icon array is shown.
                    dropdownIcon.ResourceUrl = dropdownIcons[(int)States.Focused];
                }
            }
            else
            {
                // When not hovered, the slot is indexed by the raw current state. Unlike
                // UpdateState, Selected is not mapped to slot 4 here.
                dropdownIcon.ResourceUrl = dropdownIcons[(int)currentState];
            }
        }

        /// <summary>
        /// After the base dimming, only the arrow icon's opacity is lowered when the state is
        /// disabled. The line image is not touched.
        /// </summary>
        internal override void EnsureDim()
        {
            base.EnsureDim();
            if (!StateEnable)
            {
                dropdownIcon.Opacity = Constants.OPACITY_DIM;
            }
        }

        /// <summary>
        /// Initialize adds both images at the top-left origin, subscribes to direction changes, and
        /// creates the players. The images must exist before the players, because the dim players
        /// target the icon.
        /// </summary>
        private void Initialize()
        {
            // Draw UI: dropdown icon
            dropdownIcon = new ImageView()
            {
                Name = "Icon",
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft
            };

            this.Add(dropdownIcon);

            // Draw UI: dropdown line
            dropdownLine = new ImageView()
            {
                Name = "Line",
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft
            };

            this.Add(dropdownLine);

            // Register directionchange callback
            UIDirectionChangedEvent += OnUIDirectionChagned;

            // Generate animation player
            selectInAniPlayer = new AnimationPlayer(this, TVMotionType.SelectIn, AnimatorType.NUIAnimator);
            selectOutAniPlayer = new AnimationPlayer(this, TVMotionType.SelectOut, AnimatorType.NUIAnimator);
            dimInAniPlayer = new AnimationPlayer(dropdownIcon, TVMotionType.DimIn, AnimatorType.NUIAnimator);
            dimOutAniPlayer = new AnimationPlayer(dropdownIcon, TVMotionType.DimOut, AnimatorType.NUIAnimator);
        }

        /// <summary>
        /// SetAttribute applies the icon and line settings on top of the base attributes, then
        /// refreshes the state.
        /// </summary>
        private void SetAttribute(DropdownButton.Attributes attrs)
        {
            TNLog.D("[" + Name + "] ------ enter into DropdownButton SetAttributes ------");
            SetAttributes(attrs);

            // this should be done after parent attributes are set in base class as this drop down is inheriting button class
            if (attrs != null && attrs.DropDownIconAttrs != null)
            {
                if (attrs.DropDownIconAttrs.Size != null)
                {
                    // Size is set before Position so that the RTL formula below reads the icon's
                    // new width.
                    dropdownIcon.Size = attrs.DropDownIconAttrs.Size;
                }

                if (attrs.DropDownIconAttrs.Position != null)
                {
                    if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
                    {
                        // In RTL layouts, X is mirrored from the right edge. For example, a button
                        // 300 wide, an icon 40 wide and X 20 give 300 - 40 - 20 = 240. Y is kept
                        // from the attributes and Z is set to 0.
                        dropdownIcon.Position = new Position(SizeWidth - dropdownIcon.SizeWidth - attrs.DropDownIconAttrs.Position.X, attrs.DropDownIconAttrs.Position.Y, 0);
                    }
                    else
                    {
                        dropdownIcon.Position = attrs.DropDownIconAttrs.Position;
                    }
                }

                // A null URL keeps the current image. UpdateState may replace the image afterwards
                // if icons are configured.
                if (attrs.DropDownIconAttrs.ResourceURL != null)
                {
                    dropdownIcon.ResourceUrl = attrs.DropDownIconAttrs.ResourceURL;
                }
            }

            // this should be done after parent attributes are set in base class as this drop down is inheriting button class
            if (attrs != null && attrs.DropDownLineAttrs != null)
            {
                if (attrs.DropDownLineAttrs.Size != null)
                {
                    // As with the icon, the size is set first so the mirrored X below uses the
                    // line's new width.
                    dropdownLine.Size = attrs.DropDownLineAttrs.Size;
                }

                if (attrs.DropDownLineAttrs.Position != null)
                {
                    if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
                    {
                        // This uses the same mirroring formula as the icon, based on the line's
                        // own width.
                        dropdownLine.Position = new Position(SizeWidth - dropdownLine.SizeWidth - attrs.DropDownLineAttrs.Position.X, attrs.DropDownLineAttrs.Position.Y, 0);
                    }
                    else
                    {
                        dropdownLine.Position = attrs.DropDownLineAttrs.Position;
                    }
                }

                if (attrs.DropDownLineAttrs.ResourceURL != null)
                {
                    dropdownLine.ResourceUrl = attrs.DropDownLineAttrs.ResourceURL;
                }
            }

            // The local copy hides the field. Refreshing with the base CurrentState re-applies the
            // icon image and z-order and syncs the field through UpdateState.
            States currentState = CurrentState;

            UpdateState(currentState);
        }

        private void OnUIDirectionChagned(object sender, DirectionChangedEventArgs e)
        {
            TNLog.D($"[{Name}] e.ParentUIDirection: {e.ParentUIDirection} e.OwnUIDirection: {e.OwnUIDirection}");
            // Before the first OnUpdate there are no attributes and so no stored positions to
            // mirror.
            if(attrs == null)
            {
                return;
            }

            DropdownButton.Attributes dropdownAttrs = attrs as DropdownButton.Attributes;
            if (dropdownAttrs is not null)
            {
                // Only X is recomputed here, based on the parent's direction. Y keeps its value,
                // and directions other than RTL or LTR leave X unchanged.
                if(dropdownIcon != null && dropdownAttrs.DropDownIconAttrs?.Position != null)
                {
                    // Reset Position with RTL | LTR directionchanged
                    if (e.ParentUIDirection == UIDirection.RTL)
                    {
                        // Same mirroring as SetAttribute, using the current button and icon
                        // widths.
                        dropdownIcon.PositionX = SizeWidth - dropdownIcon.SizeWidth - dropdownAttrs.DropDownIconAttrs.Position.X;
                    }
                    else if (e.ParentUIDirection == UIDirection.LTR)
                    {
                        dropdownIcon.PositionX = dropdownAttrs.DropDownIconAttrs.Position.X;
                    }
                }

                if (dropdownLine != null && dropdownAttrs.DropDownLineAttrs?.Position != null)
                {
                    // Reset Position with RTL | LTR directionchanged
                    if (e.ParentUIDirection == UIDirection.RTL)
                    {
                        dropdownLine.PositionX = SizeWidth - dropdownLine.SizeWidth - dropdownAttrs.DropDownLineAttrs.Position.X;
                    }
                    else if (e.ParentUIDirection == UIDirection.LTR)
                    {
                        // In LTR layouts, the line returns to the X value from its attributes.
                        dropdownLine.PositionX = dropdownAttrs.DropDownLineAttrs.Position.X;
                    }
                }
            }
        }

        /// <summary>
        /// This forces the Normal state through UpdateState, so the icon, z-order and currentState
        /// are all refreshed.
        /// </summary>
        internal void UpdateNormalState()
        {
            UpdateState(States.Normal);
        }
    }
}
