using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    public partial class TextItem
    {
        /// <summary>
        /// A member function to update components by main icon enabled state.
        /// </summary>
        private void UpdateComponentsByMainIconEnabled()
        {
            // Lays out again every part whose size or position depends on the main icon. Main text
            // always does, because its start follows the icon's width.
            TypeState typeState = StyleTypeState();
            TNLog.I("typeState = " + typeState.ToString());

            // An item with no type state has no layout to adjust, so nothing is touched.
            if(typeState == TypeState.None)
            {
                return;
            }

            // For each text part, size and position are applied before the scroll update.
            ApplyMainTextSize();
            ApplyMainTextPosition();
            UpdateMainTextScroll();

            // Only these type states have a first sub text whose layout follows the main icon.
            if(typeState == TypeState.WhiteSingleline03 || typeState == TypeState.WhiteSingleline04 || typeState == TypeState.WhiteSingleline05
                || typeState == TypeState.WhiteMultiline01 || typeState == TypeState.WhiteMultiline01_Expand || typeState == TypeState.WhiteMultiline02
                || typeState == TypeState.WhiteMultiline03)
            {
                ApplySubText1Size();
                ApplySubText1Position();
                UpdateSubText1Scroll();
            }

            // Only these two type states have a second sub text.
            if(typeState == TypeState.WhiteMultiline02 || typeState == TypeState.WhiteMultiline03)
            {
                ApplySubText2Size();
                ApplySubText2Position();
                UpdateSubText2Scroll();
            }

            // The check icon is drawn over the main icon in these states, so moving the icon moves
            // it too.
            if(typeState == TypeState.WhiteSingleline02 || typeState == TypeState.WhiteSingleline02_Expand || typeState == TypeState.WhiteSingleline04
                || typeState == TypeState.WhiteMultiline01 || typeState == TypeState.WhiteMultiline01_Expand || typeState == TypeState.WhiteMultiline02
                || typeState == TypeState.WhiteMultiline03)
            {
                ApplyCheckIconPosition();
            }

            // Icon text exists only in these two type states.
            if(typeState == TypeState.WhiteSingleline04 || typeState == TypeState.WhiteMultiline02)
            {
                ApplyIconTextSize();
                ApplyIconTextPosition();
            }
        }

        /// <summary>
        /// A member function to update components by information icon enabled state.
        /// </summary>
        private void UpdateComponentsByInformationIconEnabled()
        {
            // Re-lays out the text parts whose width depends on whether the information icon is
            // shown.
            TypeState typeState = StyleTypeState();
            if(typeState == TypeState.None)
            {
                return;
            }

            // In the multiline type states main text is not resized here. Its width does not
            // depend on the information icon.
            if(!(typeState == TypeState.WhiteMultiline01 || typeState == TypeState.WhiteMultiline01_Expand
                || typeState == TypeState.WhiteMultiline02 || typeState == TypeState.WhiteMultiline03))
            {
                ApplyMainTextSize();
                UpdateMainTextScroll();
            }
            if(typeState == TypeState.WhiteSingleline03 || typeState == TypeState.WhiteSingleline04 || typeState == TypeState.WhiteSingleline05
                || typeState == TypeState.WhiteMultiline01 || typeState == TypeState.WhiteMultiline01_Expand)
            {
                ApplySubText1Size();
                ApplySubText1Position();
                UpdateSubText1Scroll();
            }
            // Both sub texts are resized here, but only the second is repositioned.
            if(typeState == TypeState.WhiteMultiline02)
            {
                ApplySubText1Size();
                ApplySubText2Size();
                ApplySubText2Position();
                UpdateSubText1Scroll();
                UpdateSubText2Scroll();
            }
            else if(typeState == TypeState.WhiteMultiline03)
            {
                ApplySubText1Size();
                UpdateSubText1Scroll();
            }
        }

        /// <summary>
        /// A member function to apply attributes about check icon position.
        /// </summary>
        private void ApplyCheckIconPosition()
        {
            if(checkIcon == null || textItemAttrs.CheckIconAttrs == null)
            {
                return;
            }
            TNLog.I("Apply CheckIcon Position");

            float xPosition = 0f;
            float yPosition = 0f;

            // An explicit Position in CheckIconAttrs takes precedence over every computed layout,
            // for every type state.
            if(textItemAttrs.CheckIconAttrs.Position != null)
            {
                xPosition = textItemAttrs.CheckIconAttrs.Position.X;
                yPosition = textItemAttrs.CheckIconAttrs.Position.Y;

                TNLog.I("CheckIconAttrs.Position, x = " + xPosition.ToString() + ", y = " + yPosition.ToString());
            }
            else
            {
                TypeState typeState = StyleTypeState();
                if(typeState == TypeState.WhiteSingleline02 || typeState == TypeState.WhiteSingleline02_Expand || typeState == TypeState.WhiteSingleline04
                    || ((typeState == TypeState.WhiteMultiline01 || typeState == TypeState.WhiteMultiline01_Expand) && mainIconType == MainIconTypes.Large)
                    || typeState == TypeState.WhiteMultiline02 || typeState == TypeState.WhiteMultiline03)
                {
                    // The item's own height. The vertical placement assumes the main icon is
                    // centred within it.
                    float parentHeight = (this as View).Size2D.Height;
                    float parentGapValue = 0f;
                    if(textItemAttrs.parentGap != null)
                    {
                        parentGapValue = textItemAttrs.parentGap.Value;
                    }

                    float checkIconGapValue = 0f;
                    if(textItemAttrs.checkIconGap != null)
                    {
                        checkIconGapValue = textItemAttrs.checkIconGap.Value;
                    }

                    float checkIconWidth = 0f;
                    float checkIconHeight = 0f;
                    float mainIconWidth = 0f , mainIconHeight = 0f;
                    if(textItemAttrs.CheckIconAttrs.Size != null)
                    {
                        checkIconWidth = textItemAttrs.CheckIconAttrs.Size.Width;
                        checkIconHeight = textItemAttrs.CheckIconAttrs.Size.Height;
                    }

                    // The mainIconSize field takes precedence over MainIconAttrs.Size. If neither
                    // is set, the icon counts as 0 by 0, and the check icon is placed from
                    // parentGap and the item's vertical centre alone.
                    if(mainIconSize != null)
                    {
                        mainIconWidth = mainIconSize.Width;
                        mainIconHeight = mainIconSize.Height;
                        TNLog.I("mainIconSize != null, mainIconWidth = " + mainIconWidth.ToString() + ", mainIconHeight = " + mainIconHeight.ToString());
                    }
                    else
                    {
                        if(textItemAttrs.MainIconAttrs != null)
                        {
                            if(textItemAttrs.MainIconAttrs.Size != null)
                            {
                                mainIconWidth = textItemAttrs.MainIconAttrs.Size.Width;
                                mainIconHeight = textItemAttrs.MainIconAttrs.Size.Height;
                                TNLog.I("MainIconAttrs.Size != null, mainIconWidth = " + mainIconWidth.ToString() + ", mainIconHeight = " + mainIconHeight.ToString());
                            }
                        }
                    }

                    // The check icon's right edge sits checkIconGap inside the main icon's right
                    // edge, shifted by whatever UsedSpaceByCheckBox returns. Example: parentGap
                    // 20, main icon width 100, check icon width 30, checkIconGap 5 and 0 from the
                    // check box give x = 20 + 100 - 30 - 5 = 85.
                    xPosition = parentGapValue + mainIconWidth - checkIconWidth - checkIconGapValue + UsedSpaceByCheckBox();
                    // The main icon is taken as vertically centred in the item, so this puts the
                    // check icon checkIconGap below the icon's top edge. Example: item height 120,
                    // main icon height 100 and gap 5 give y = (120 - 100) / 2 + 5 = 15.
                    yPosition = (parentHeight - mainIconHeight) / 2f + checkIconGapValue;
                    TNLog.I("x = " + xPosition.ToString() + ", y = " + yPosition.ToString());
                }
                else if((typeState == TypeState.WhiteMultiline01 || typeState == TypeState.WhiteMultiline01_Expand) && mainIconType == MainIconTypes.Small)
                {
                    // With a small main icon in the multiline 01 states, the position comes from
                    // the fixed checkIconPosition attribute instead. If that is null, the icon
                    // falls back to (0, 0).
                    if(textItemAttrs.checkIconPosition != null)
                    {
                        xPosition = textItemAttrs.checkIconPosition.X;
                        yPosition = textItemAttrs.checkIconPosition.Y;
                    }
                }
            }

            // Without an explicit Position and outside the listed type states, x and y stay 0 and
            // the check icon lands at the item's origin.
            checkIcon.Position = new Position(xPosition, yPosition, 0f);

            // The position above is always worked out left-to-right. For RTL it is mirrored
            // afterwards, so this step has to follow the assignment.
            if(uiDirection == UIDirection.Rtl)
            {
                RelayoutCheckIcon();
            }
        }

        /// <summary>
        /// A member function to update the switch state.
        /// </summary>
        private void UpdateSwitchState()
        {
            if(switchObj == null)
            {
                return;
            }

            TNLog.I("Update Switch state = " + switchState.ToString());
            // Maps the boolean switchState onto the switch's two states: true is On, false is Off.
            switchObj.CurrentState = switchState ? Switch.OnOffStates.On : Switch.OnOffStates.Off;
        }

        /// <summary>
        /// A member function to update the minimum value of the slider.
        /// </summary>
        private void UpdateSliderMinValue()
        {
            // A null value leaves the slider's current minimum as it is. Nothing here checks the
            // minimum against the maximum or the current value.
            if(slider == null || sliderMinValue == null)
            {
                return;
            }

            TNLog.I("Update Slider min value = " + sliderMinValue);
            slider.MinValue = sliderMinValue.Value;
        }

        /// <summary>
        /// A member function to update the maximum value of the slider.
        /// </summary>
        private void UpdateSliderMaxValue()
        {
            if(slider == null || sliderMaxValue == null)
            {
                return;
            }

            TNLog.I("Update Slider max value = " + sliderMaxValue);
            slider.MaxValue = sliderMaxValue.Value;
        }

        /// <summary>
        /// A member function to update the current value of the slider.
        /// </summary>
        private void UpdateSliderCurrentValue()
        {
            // A null value leaves the slider's current value unchanged. It is passed on without
            // being clamped to the minimum and maximum.
            if(slider == null || sliderCurrentValue == null)
            {
                return;
            }

            TNLog.I("Update Slider current value = " + sliderCurrentValue);
            slider.CurrentValue = sliderCurrentValue.Value;
        }

        /// <summary>
        /// A member function to update the maximum value of the progress bar.
        /// </summary>
        private void UpdateProgressBarMaxValue()
        {
            // Nothing happens until both the value and the progress bar exist. The value is
            // applied again by a later call once they do.
            if(progressBarMaxValue == null || progressBar == null)
            {
                return;
            }

            TNLog.I("Update ProgressBar max value = " + progressBarMaxValue.Value);
            progressBar.MaxValue = progressBarMaxValue.Value;
        }

        /// <summary>
        /// A member function to update the minimum value of the progress bar.
        /// </summary>
        private void UpdateProgressBarMinValue()
        {
            if(progressBarMinValue == null || progressBar == null)
            {
                return;
            }

            TNLog.I("Update ProgressBar min value = " + progressBarMinValue.Value);
            progressBar.MinValue = progressBarMinValue.Value;
        }

        /// <summary>
        /// A member function to update the current value of the progress bar.
        /// </summary>
        private void UpdateProgressBarCurrentValue()
        {
            if(progressBarCurrentValue == null || progressBar == null)
            {
                return;
            }

            TNLog.I("Update ProgressBar current value = " + progressBarCurrentValue.Value);
            progressBar.CurrentValue = progressBarCurrentValue.Value;
        }

        private void UpdateProgressBarByState()
        {
            // Visibility is managed only in WhiteMultiline02. In every other type state the
            // progress bar is left as it is.
            TypeState typeState = StyleTypeState();
            if(typeState == TypeState.WhiteMultiline02 && progressBar != null)
            {
                if(componentTypes == ComponentTypes.ProgressBar)
                {
                    // With the progress bar as the chosen component it is visible only while the
                    // item has focus.
                    if(isFocused)
                    {
                        progressBar.Show();
                    }
                    else
                    {
                        progressBar.Hide();
                    }
                }
                else if(componentTypes == ComponentTypes.None)
                {
                    progressBar.Hide();
                }
            }
        }

        private void RelayoutCheckBox()
        {
            if(checkBox == null)
            {
                return;
            }

            // With PositionUsesPivotPoint on, ParentOrigin and PivotPoint decide which edge
            // PositionX is measured from. That is what lets one negated value mirror the layout.
            checkBox.PositionUsesPivotPoint = true;
            if(uiDirection == UIDirection.Rtl)
            {
                // In RTL the view is anchored to the parent's top-right corner and PositionX is
                // negated. An x of 40 from the left edge therefore becomes 40 in from the right
                // edge.
                checkBox.ParentOrigin = Tizen.NUI.ParentOrigin.TopRight;
                checkBox.PivotPoint = Tizen.NUI.PivotPoint.TopRight;
                checkBox.PositionX = -checkBox.PositionX;
            }
            else if(uiDirection == UIDirection.Ltr)
            {
                // The LTR branch negates PositionX as well, turning a value mirrored earlier back
                // into a left-edge offset. Each call flips the sign, so one call per direction
                // change keeps the offset correct.
                checkBox.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                checkBox.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
                checkBox.PositionX = -checkBox.PositionX;
            }
        }

        private void RelayoutMainIcon()
        {
            if(mainIcon == null)
            {
                return;
            }

            mainIcon.PositionUsesPivotPoint = true;
            if(uiDirection == UIDirection.Rtl)
            {
                // Same mirroring as the check box: anchor top-right and negate PositionX so the
                // distance from the right edge equals the former distance from the left.
                mainIcon.ParentOrigin = Tizen.NUI.ParentOrigin.TopRight;
                mainIcon.PivotPoint = Tizen.NUI.PivotPoint.TopRight;
                mainIcon.PositionX = -mainIcon.PositionX;
            }
            else if(uiDirection == UIDirection.Ltr)
            {
                // Anchors back to top-left and negates PositionX again, undoing an earlier RTL
                // mirror.
                mainIcon.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                mainIcon.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
                mainIcon.PositionX = -mainIcon.PositionX;
            }
        }

        private void RelayoutMainText()
        {
            if(mainText == null)
            {
                return;
            }

            mainText.PositionUsesPivotPoint = true;
            if(uiDirection == UIDirection.Rtl)
            {
                // Same mirroring as the other parts, so main text keeps the same spacing from the
                // right edge in RTL.
                mainText.ParentOrigin = Tizen.NUI.ParentOrigin.TopRight;
                mainText.PivotPoint = Tizen.NUI.PivotPoint.TopRight;
                mainText.PositionX = -mainText.PositionX;
            }
            else if(uiDirection == UIDirection.Ltr)
            {
                mainText.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                mainText.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
                mainText.PositionX = -mainText.PositionX; ;
            }
        }

        private void RelayoutSubText1()
        {
            if(subText1 == null)
            {
                return;
            }

            subText1.PositionUsesPivotPoint = true;
            if(uiDirection == UIDirection.Rtl)
            {
                // Same mirroring as the other parts, applied to the first sub text.
                subText1.ParentOrigin = Tizen.NUI.ParentOrigin.TopRight;
                subText1.PivotPoint = Tizen.NUI.PivotPoint.TopRight;
                subText1.PositionX = -subText1.PositionX;
            }
            else if(uiDirection == UIDirection.Ltr)
            {
                subText1.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                subText1.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
                subText1.PositionX = -subText1.PositionX;
            }
        }

    /// <summary>
    /// Holds one background image per state, with borders kept in three parallel slots.
    /// </summary>
    public class BGImageAttributes : ViewAttributes
        {
            /// <summary>
            /// UniformBGImageURL or normal, focus, disabled arrays of background image.
            /// </summary>
            public string[] URLArray = new string[3];

            /// <summary>
            /// A normal, focus, disabled arrays of Border.
            /// </summary>
            public Vector4[] Border = new Vector4[3];

            /// <summary>
            /// UniformBorder or normal, focus, disabled arrays of 9PatchBorder.
            /// </summary>
            public Vector4[] BorderFor9Patch = new Vector4[3];

            /// <summary>
            /// Constructor of background image attributes.
            /// </summary>
            public BGImageAttributes() : base()
            {

            }

            /// <summary>
            /// A copy constructor of background image attributes.
            /// </summary>
            /// <param name="attrs">An instance of BackgroundImageAttributes</param>
            public BGImageAttributes(BGImageAttributes attrs) : base(attrs)
            {
                if(attrs == null)
                {
                    return;
                }

                // Copies exactly slots 0 to 2, so a non-null source array must have at least three
                // entries or indexing throws. Slots of a null source array keep their defaults.
                if(attrs.URLArray != null)
                {
                    URLArray[0] = attrs.URLArray[0];
                    URLArray[1] = attrs.URLArray[1];
                    URLArray[2] = attrs.URLArray[2];
                }

                if(attrs.Border != null)
                {
                    Border[0] = attrs.Border[0];
                    Border[1] = attrs.Border[1];
                    Border[2] = attrs.Border[2];
                }

                if(attrs.BorderFor9Patch != null)
                {
                    BorderFor9Patch[0] = attrs.BorderFor9Patch[0];
                    BorderFor9Patch[1] = attrs.BorderFor9Patch[1];
                    BorderFor9Patch[2] = attrs.BorderFor9Patch[2];
                }

            }

            /// <summary>
            /// A member function returns a copy of the attribute instance as a ViewAttributes type.
            /// </summary>
            public override ViewAttributes Clone()
            {
                return new BGImageAttributes(this);
            }
        }

        /// <summary>
        /// A class represents an attributes of information icon.
        /// </summary>
        public class InformationIconAttributes
        {
            /// <summary>
            /// Always four entries in a default instance, each with its own ImageAttributes.
            /// </summary>
            public ImageAttributes[] IconAttributesArray = new ImageAttributes[informationIconMaxCount];


            public InformationIconAttributes()
            {
                // Every slot is filled, so callers can use all four entries without a null check.
                for(int i = 0; i < informationIconMaxCount; i++)
                {
                    IconAttributesArray[i] = new ImageAttributes();
                }
            }

            /// <summary>
            /// This constructor does not chain to the parameterless one, so the four slots start
            /// null. When attrs is null they all stay null.
            /// </summary>
            public InformationIconAttributes(InformationIconAttributes attrs)
            {
                if(attrs == null)
                {
                    return;
                }

                if(attrs.IconAttributesArray != null)
                {
                    // At most four entries are copied. Slots beyond a shorter source stay null,
                    // and extra source entries are ignored.
                    int count = attrs.IconAttributesArray.Length;
                    if(count > informationIconMaxCount)
                    {
                        count = informationIconMaxCount;
                    }

                    if(count > 0)
                    {
                        for(int i = 0; i < count; i++)
                        {
                            // A slot whose source entry is null still gets an empty
                            // ImageAttributes, so every copied index is non-null afterwards.
                            if(IconAttributesArray[i] == null)
                            {
                                IconAttributesArray[i] = new ImageAttributes();
                            }

                            if(attrs.IconAttributesArray[i] != null)
                            {
                                // The icon attributes are cloned per entry, not shared with the
                                // source. If the clone is not an ImageAttributes, the `as` cast
                                // leaves the slot null.
                                IconAttributesArray[i] = attrs.IconAttributesArray[i].Clone() as ImageAttributes;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// A member function returns a copy of the attribute instance as a ViewAttributes type.
            /// </summary>
            public virtual InformationIconAttributes Clone()
            {
                return new InformationIconAttributes(this);
            }
        }

        /// <summary>
        /// A class represents an attributes of progress bar.
        /// </summary>
        public class ProgressBarViewAttributes : ViewAttributes
        {
            public ProgressBar.Attributes ProgressBarAttrs = null;


            public ProgressBarViewAttributes() : base()
            {
            }

            public ProgressBarViewAttributes(ProgressBarViewAttributes attrs) : base(attrs)
            {
                if(attrs == null)
                {
                    return;
                }

                if(attrs.ProgressBarAttrs != null)
                {
                    if(ProgressBarAttrs == null)
                    {
                        ProgressBarAttrs = new ProgressBar.Attributes();
                    }
                    // The copy holds the same ProgressBar.Attributes instance as the source, so
                    // the instance created just above is replaced.
                    ProgressBarAttrs = attrs.ProgressBarAttrs;
                }
            }

            public override ViewAttributes Clone()
            {
                return new ProgressBarViewAttributes(this);
            }
        }

        /// <summary>
        /// A class represents an attributes of switch.
        /// </summary>
        public class SwitchViewAttributes : ViewAttributes
        {
            public Switch.Attributes SwitchAttrs = null;

            public SwitchViewAttributes() : base()
            {
            }

            public SwitchViewAttributes(SwitchViewAttributes attrs) : base(attrs)
            {
                if(attrs == null)
                {
                    return;
                }

                if(attrs.SwitchAttrs != null)
                {
                    if(SwitchAttrs == null)
                    {
                        SwitchAttrs = new Switch.Attributes();
                    }
                    // The copy holds the same Switch.Attributes instance as the source, so the
                    // instance created just above is replaced.
                    SwitchAttrs = attrs.SwitchAttrs;
                }
            }

            public override ViewAttributes Clone()
            {
                return new SwitchViewAttributes(this);
            }
        }

        /// <summary>
        /// A class represents an attributes of slider.
        /// </summary>
        public class SliderViewAttributes : ViewAttributes
        {
            public Slider.Attributes SliderAttrs = null;


            public SliderViewAttributes() : base()
            {
            }

            public SliderViewAttributes(SliderViewAttributes attrs) : base(attrs)
            {
                if(attrs == null)
                {
                    return;
                }

                if(attrs.SliderAttrs != null)
                {
                    if(SliderAttrs == null)
                    {
                        SliderAttrs = new Slider.Attributes();
                    }
                    // The copy holds the same Slider.Attributes instance as the source, so the
                    // instance created just above is replaced.
                    SliderAttrs = attrs.SliderAttrs;
                }
            }

            public override ViewAttributes Clone()
            {
                return new SliderViewAttributes(this);
            }
        }

        public class CheckBoxViewAttributes : ViewAttributes
        {
            public CheckBox.Attributes CheckBoxAttrs = null;

            public CheckBoxViewAttributes() : base()
            {
            }

            public CheckBoxViewAttributes(CheckBoxViewAttributes attrs) : base(attrs)
            {
                if(attrs == null)
                {
                    return;
                }

                if(attrs.CheckBoxAttrs != null)
                {
                    // The check box attributes are cloned. If the clone is null or not a
                    // CheckBox.Attributes, an empty CheckBox.Attributes is used, so CheckBoxAttrs
                    // is non-null whenever the source had one.
                    CheckBoxAttrs = attrs.CheckBoxAttrs.Clone() as CheckBox.Attributes;
                    if(CheckBoxAttrs == null)
                    {
                        CheckBoxAttrs = new CheckBox.Attributes();
                    }
                }
            }

            public override ViewAttributes Clone()
            {
                return new CheckBoxViewAttributes(this);
            }
        }

        public class AnimationAttributes
        {
            /// <summary>
            /// A null field means the value is not set.
            /// </summary>
            public uint? FocusedInScaleDuration = null;
            public uint? FocusedInOpacityDuration = null;
            public uint? FocusedOutScaleDuration = null;
            public uint? FocusedOutOpacityDuration = null;
            public float? FocusInScale = null;
            public float? FocusOutScale = null;
            public float? FocusInOpacity = null;
            public float? FocusOutOpacity = null;
            public uint? DimOpacityDuration = null;
            public float? DimInOpacity = null;
            public float? DimOutOpacity = null;
            public uint? SelectedDurationFirst = null;
            public uint? SelectedDurationSecond = null;
            public float? SelectedScaleFirst = null;
            public float? SelectedScaleSecond = null;
            public float? SelectedInOpacity = null;
            public float? SelectedOutOpacity = null;
            public float? SelectedInOffsetX = null;
            public float? SelectedOutOffsetX = null;


            public AnimationAttributes()
            {

            }

            public AnimationAttributes(AnimationAttributes attrs)
            {
                if(attrs == null)
                {
                    return;
                }

                // All fields are nullable value types, so the copy does not depend on the source
                // after this point.
                FocusedInScaleDuration = attrs.FocusedInScaleDuration;
                FocusedInOpacityDuration = attrs.FocusedInOpacityDuration;
                FocusedOutScaleDuration = attrs.FocusedOutScaleDuration;
                FocusedOutOpacityDuration = attrs.FocusedOutOpacityDuration;
                FocusInScale = attrs.FocusInScale;
                FocusOutScale = attrs.FocusOutScale;
                FocusInOpacity = attrs.FocusInOpacity;
                FocusOutOpacity = attrs.FocusOutOpacity;
                DimOpacityDuration = attrs.DimOpacityDuration;
                DimInOpacity = attrs.DimInOpacity;
                DimOutOpacity = attrs.DimOutOpacity;
                SelectedDurationFirst = attrs.SelectedDurationFirst;
                SelectedDurationSecond = attrs.SelectedDurationSecond;
                SelectedScaleFirst = attrs.SelectedScaleFirst;
                SelectedScaleSecond = attrs.SelectedScaleSecond;
                SelectedInOpacity = attrs.SelectedInOpacity;
                SelectedOutOpacity = attrs.SelectedOutOpacity;
                SelectedInOffsetX = attrs.SelectedInOffsetX;
                SelectedOutOffsetX = attrs.SelectedOutOffsetX;
            }

            public virtual AnimationAttributes Clone()
            {
                return new AnimationAttributes(this);
            }
        }
    
        public partial class Attributes : Control.Attributes
        {
            /// <summary>
            /// An attributes of background image.
            /// </summary>
            public BGImageAttributes BGImageAttrs = null;

            /// <summary>
            /// An attributes of list line image.
            /// </summary>
            public ImageAttributes ListLineImageAttrs = null;

            /// <summary>
            /// An attributes of main icon.
            /// </summary>
            public ImageAttributes MainIconAttrs = null;

            /// <summary>
            /// An attributes of main text.
            /// </summary>
            public TextAttributes MainTextAttrs = null;

            /// <summary>
            /// An attributes of first sub text.
            /// </summary>
            public TextAttributes SubText1Attrs = null;

            /// <summary>
            /// An attributes of second sub text.
            /// </summary>
            public TextAttributes SubText2Attrs = null;

            /// <summary>
            /// An attributes of icon text.
            /// </summary>
            public TextAttributes IconTextAttrs = null;

            /// <summary>
            /// An attributes of check icon.
            /// </summary>
            public ImageAttributes CheckIconAttrs = null;

            /// <summary>
            /// An attributes of information icon.
            /// </summary>
            public InformationIconAttributes InformationIconAttrs = null;

            /// <summary>
            /// An attributes of progress bar.
            /// </summary>
            public ProgressBarViewAttributes ProgressBarViewAttrs = null;

            /// <summary>
            /// An attributes of switch.
            /// </summary>
            public SwitchViewAttributes SwitchViewAttrs = null;

            /// <summary>
            /// An attributes of slider.
            /// </summary>
            public SliderViewAttributes SliderViewAttrs = null;

            /// <summary>
            /// An attributes of check box.
            /// </summary>
            public CheckBoxViewAttributes CheckBoxViewAttrs = null;

            /// <summary>
            /// An attributes of various animations.
            /// </summary>
            public AnimationAttributes AnimationAttrs = null;

            /// <summary>
            /// Which image for the ‘bg image’ uses to change display mode of the certain size.
            /// </summary>
            internal TypeState? typeState = null;

            /// <summary>
            /// For the gap between left edge of TextItem and text or main icon (px).
            /// To get bgImageLeftMargin value, use GetBackgroundImageLeftMarginValue function.
            /// </summary>
            internal float? parentGap = null;

            /// <summary>
            /// For the gap between left edge of text and focus bg image (px).
            /// To get bgImageLeftMargin value, use GetBackgroundImageLeftMarginValue function.
            /// </summary>
            internal float? siblingGap = null;

            /// <summary>
            /// For the gap between right edge of focus bg image and left edge of sub text1. (px)
            /// </summary>
            internal float? siblingGap2 = null;

            /// <summary>
            /// For the gap between right edge of text area & left edge of information icon. (px)
            /// </summary>
            internal float? informationGap = null;

            /// <summary>
            /// For the main text font style.
            /// </summary>
            internal string mainTextStyle = null;

            /// <summary>
            /// For the subtext 1 font style.
            /// </summary>
            internal string subText1Style = null;

            /// <summary>
            /// For the subtext 2 font style.
            /// </summary>
            internal string subText2Style = null;

            /// <summary>
            /// For the icon text font style.
            /// </summary>
            internal string iconTextStyle = null;

            /// <summary>
            /// For a gap between main text and subtext at multiline01_expand, multiline02 and multiline3.
            /// </summary>
            internal float? textAreaRatio = null;

            /// <summary>
            /// Gap from the left edge of main text and sub text, icon text.
            /// </summary>
            internal float? mainSubTextGap = null;

            /// <summary>
            /// A text is output on the right side of the icon.
            /// </summary>
            internal float? iconTextGap = null;

            /// <summary>
            /// For the check icon gap.
            /// </summary>
            internal float? checkIconGap = null;

            /// <summary>
            /// For the enlarge accessibility mode.
            /// </summary>
            internal bool? enlargeState = null;

            /// <summary>
            /// For the high contrast accessibility mode.
            /// </summary>
            internal bool? highContrastState = null;

            /// <summary>
            /// For the height of main text.
            /// </summary>
            internal float? mainTextHeight = null;

            /// <summary>
            /// For the height of subText1.
            /// </summary>
            internal float? subText1Height = null;

            /// <summary>
            /// Width of checlkIcon.
            /// </summary>
            internal float? checkIconWidth = null;

            /// <summary>
            /// The position of the checkIcon.
            /// </summary>
            internal Position checkIconPosition = null;

            /// <summary>
            /// Background color of optional background image at normal state.
            /// </summary>
            internal Color bgColorForSelectedOptional = null;

            /// <summary>
            /// Background image of optional background image at normal state.
            /// </summary>
            internal string normalOptionalURL = null;

            /// <summary>
            /// Border value of optional background image at normal state.
            /// </summary>
            internal Vector4 normalOptionalBorder = null;

            /// <summary>
            /// Border value of optional background image for 9patch at normal state.
            /// </summary>
            internal Vector4 normalOptionalBorderFor9Patch = null;


            public Attributes() : base()
            {
            }

            public Attributes(Attributes attrs) : base(attrs)
            {
                // A null source gives an instance with every attribute unset.
                if(attrs == null)
                {
                    return;
                }

                // Image, text and icon attributes are copied before the component attributes, and
                // both before the plain fields below.
                SetAttributesForImageTextIcon(attrs);
                SetAttributesForComponents(attrs);

                // These nullable and reference fields are assigned as they are. A null in the
                // source leaves the copy unset too.
                typeState = attrs.typeState;
                parentGap = attrs.parentGap;
                siblingGap = attrs.siblingGap;
                siblingGap2 = attrs.siblingGap2;
                informationGap = attrs.informationGap;
                mainTextStyle = attrs.mainTextStyle;
                subText1Style = attrs.subText1Style;
                subText2Style = attrs.subText2Style;
                iconTextStyle = attrs.iconTextStyle;
                textAreaRatio = attrs.textAreaRatio;
                mainSubTextGap = attrs.mainSubTextGap;
                iconTextGap = attrs.iconTextGap;
                checkIconGap = attrs.checkIconGap;
                enlargeState = attrs.enlargeState;
                highContrastState = attrs.highContrastState;
                mainTextHeight = attrs.mainTextHeight;
                subText1Height = attrs.subText1Height;
                checkIconWidth = attrs.checkIconWidth;
                checkIconPosition = attrs.checkIconPosition;

                bgColorForSelectedOptional = attrs.bgColorForSelectedOptional;

                // A null source border leaves this copy's border unset rather than clearing an
                // existing one.
                if(attrs.normalOptionalBorder != null)
                {
                    if(normalOptionalBorder == null)
                    {
                        normalOptionalBorder = new Vector4();
                    }
                    // The copy refers to the same Vector4 as the source, so the instance created
                    // just above is replaced.
                    normalOptionalBorder = attrs.normalOptionalBorder;
                }

                if(attrs.normalOptionalBorderFor9Patch != null)
                {
                    if(normalOptionalBorderFor9Patch == null)
                    {
                        normalOptionalBorderFor9Patch = new Vector4();
                    }
                    // The copy refers to the same Vector4 as the source, like the border above.
                    normalOptionalBorderFor9Patch = attrs.normalOptionalBorderFor9Patch;
                }

                normalOptionalURL = attrs.normalOptionalURL;
            }

        }
    }
}
