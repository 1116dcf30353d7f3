/*
 * Applies style attributes to the child views of a TextItem: the check icon's opacity, the
 * information icons, one trailing component (progress bar, switch or slider) and the check box.
 * ApplyComponents first sets the component's size and position through ApplyComponentCommonAttrs,
 * which also creates the component through the Initialize methods, then pushes the stored values
 * with ApplyComponentsSelfAttrs and finally refreshes progress bar state. Geometry is worked out
 * in a before/after pair of methods that share four locals by ref; between them, componentWidth
 * can override the width and right-align the component. ApplyCheckBox sets up the check box and
 * then, through UpdateCheckBoxShowEnabled, shifts the main icon and re-lays out every text, since
 * the check box takes horizontal space. In right-to-left layouts the Relayout methods run only
 * after positions have been assigned.
 */
using System;
using System.Diagnostics;

namespace Tizen.TV.NUI
{
    public partial class TextItem
    {
        /// <summary>
        /// With selection type Optional and one of the three Expand styles, the check icon is
        /// always transparent whatever isSelected is; in every other case its opacity follows
        /// isSelected (1 or 0). Nothing happens while the check icon has not been created.
        /// </summary>
        private void UpdateCheckIconOpacity()
        {
            if (checkIcon == null) return;

            // The style is read on each call, so a style change is picked up the next time this
            // runs.
            TypeState type = StyleTypeState();
            if (selectedType == SelectedTypes.Optional
                && (type == TypeState.WhiteSingleline01_Expand
                || type == TypeState.WhiteSingleline02_Expand
                || type == TypeState.WhiteMultiline01_Expand))
                checkIcon.Opacity = 0;
            else
            {
                TNLog.I("isSelected = " + isSelected);
                if (isSelected)
                    checkIcon.Opacity = 1;
                else
                    checkIcon.Opacity = 0;
            }
        }

        /// <summary>
        /// Walks informationIconArray and uses the same index i for the icon, its entry in
        /// IconAttributesArray and its URL in informationIconURLArray, so the three arrays are
        /// matched by position. Size and position are written only when the attributes give them;
        /// otherwise the icon keeps its current geometry.
        /// </summary>
        private void ApplyInformationIcon()
        {
            // If any of these inputs is missing, no icon is touched and the RTL relayout below is
            // skipped as well.
            if (textItemAttrs.InformationIconAttrs == null || informationIconURLArray == null) return;
            if (informationIconArray == null) return;

            if (textItemAttrs.InformationIconAttrs.IconAttributesArray == null) return;

            int arrayLenth = informationIconArray.Length;
            TNLog.I("Apply InformationIcon, iconArrayLength = " + arrayLenth);
            for (int i = 0; i < arrayLenth; i++)
            {
                // A null icon or a null attribute entry skips that index completely, including its
                // image.
                if (informationIconArray[i] != null)
                {
                    if (textItemAttrs.InformationIconAttrs.IconAttributesArray[i] != null)
                    {
                        if (textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Size != null)
                        {
                            float width = textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Size.Width;
                            float height = textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Size.Height;
                            TNLog.I("width = " + width + ", height = " + height);
                            // The float size is truncated to whole pixels, for example 40.7 x 30.2
                            // becomes 40 x 30.
                            informationIconArray[i].Size2D = new Tizen.NUI.Size2D((int)width, (int)height);
                        }

                        if (textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Position != null)
                        {
                            float x = textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Position.X;
                            float y = textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Position.Y;
                            TNLog.I("x = " + x + ", y = " + y);
                            informationIconArray[i].Position = new Tizen.NUI.Position(x, y);
                        }

                        // A ResourceURL in the attributes takes precedence; the URL array is used
                        // only when it is null, and a null URL there leaves the current image in
                        // place.
                        if (textItemAttrs.InformationIconAttrs.IconAttributesArray[i].ResourceURL == null)
                        {
                            String url = informationIconURLArray[i];
                            TNLog.I("informationIconURLArray, i = " + i + ", url = " + url);
                            if (url != null)
                                informationIconArray[i].SetImage(url);
                        }
                        else
                        {
                            String url = textItemAttrs.InformationIconAttrs.IconAttributesArray[i].ResourceURL;
                            TNLog.I("IconAttributesArray, i = " + i + ", ResourceURL = " + url);
                            informationIconArray[i].SetImage(url);
                        }
                    }
                }
            }

            // Runs after the loop so the relayout sees the positions just assigned from the
            // attributes.
            if (uiDirection == UIDirection.Rtl)
            {
                RelayoutInformationIcon();
            }
        }

        /// <summary>
        /// ApplyComponentCommonAttrs goes first because it calls the Initialize methods;
        /// ApplyComponentsSelfAttrs then finds the component, and each of its branches does nothing
        /// if the component is still null. Only for WhiteSingleline06 are the main text size and
        /// scroll recomputed here.
        /// </summary>
        private void ApplyComponents()
        {
            TNLog.I("Apply Components");
            ApplyComponentCommonAttrs();
            ApplyComponentsSelfAttrs();
            TypeState type = StyleTypeState();
            if (type == TypeState.WhiteSingleline06)
            {
                ApplyMainTextSize();
                UpdateMainTextScroll();
            }
            UpdateProgressBarByState();
        }

        /// <summary>
        /// First half of the geometry pass: for the active componentTypes it creates the component,
        /// pushes its own attribute set and copies Size and Position into the ref values. Any value
        /// the attributes omit keeps what the caller passed in, which is 0 from
        /// ApplyComponentCommonAttrs.
        /// </summary>
        private void ApplyComponentCommonAttrsBeforeUpdate(ref float height, ref float width, ref float x, ref float y)
        {
            // Only one branch runs; any other componentTypes leaves all four values unchanged.
            if (componentTypes == ComponentTypes.ProgressBar)
            {
                if (textItemAttrs.ProgressBarViewAttrs != null)
                {
                    InitializeProgressBar();

                    // Update is skipped when initialization did not produce an instance or no
                    // attribute set is given.
                    if (progressBar != null && textItemAttrs.ProgressBarViewAttrs.ProgressBarAttrs!=null)
                    {
                        TNLog.I("ProgressBar, Update(Attributes)");
                        progressBar.Update(textItemAttrs.ProgressBarViewAttrs.ProgressBarAttrs);
                    }

                    if (textItemAttrs.ProgressBarViewAttrs.Size != null)
                    {
                        width = textItemAttrs.ProgressBarViewAttrs.Size.Width;
                        height = textItemAttrs.ProgressBarViewAttrs.Size.Height;
                        TNLog.I("ProgressBar, width = " + width + ", height = " + height);
                    }

                    if (textItemAttrs.ProgressBarViewAttrs.Position != null)
                    {
                        x = textItemAttrs.ProgressBarViewAttrs.Position.X;
                        y = textItemAttrs.ProgressBarViewAttrs.Position.Y;
                        TNLog.I("ProgressBar, x = " + x + ", y = " + y);
                    }
                }
            }
            else if (componentTypes == ComponentTypes.Switch)
            {
                if (textItemAttrs.SwitchViewAttrs != null)
                {
                    InitializeSwitch();

                    if (switchObj != null && textItemAttrs.SwitchViewAttrs.SwitchAttrs!=null)
                    {
                        TNLog.I("Switch, Update(Attributes)");
                        switchObj.Update(textItemAttrs.SwitchViewAttrs.SwitchAttrs);
                    }

                    if (textItemAttrs.SwitchViewAttrs.Size != null)
                    {
                        width = textItemAttrs.SwitchViewAttrs.Size.Width;
                        height = textItemAttrs.SwitchViewAttrs.Size.Height;
                        TNLog.I("Switch, width = " + width + ", height = " + height);
                    }

                    if (textItemAttrs.SwitchViewAttrs.Position != null)
                    {
                        x = textItemAttrs.SwitchViewAttrs.Position.X;
                        y = textItemAttrs.SwitchViewAttrs.Position.Y;
                        TNLog.I("Switch, x = " + x + ", y = " + y);
                    }
                }
            }
            else if (componentTypes == ComponentTypes.Slider)
            {
                if (textItemAttrs.SliderViewAttrs != null)
                {
                    // The slider's own attribute set is not pushed here;
                    // ApplyComponentCommonAttrsAfterUpdate does that once the slider's geometry is
                    // set.
                    InitializeSlider();
                    if (textItemAttrs.SliderViewAttrs.Size != null)
                    {
                        width = textItemAttrs.SliderViewAttrs.Size.Width;
                        height = textItemAttrs.SliderViewAttrs.Size.Height;
                        TNLog.I("Slider, width = " + width + ", height = " + height);
                    }

                    if (textItemAttrs.SliderViewAttrs.Position != null)
                    {
                        x = textItemAttrs.SliderViewAttrs.Position.X;
                        y = textItemAttrs.SliderViewAttrs.Position.Y;
                        TNLog.I("Slider, x = " + x + ", y = " + y);
                    }
                }
            }
        }

        /// <summary>
        /// Second half of the geometry pass: writes the computed size and position to whichever
        /// component is active, then relays it for RTL. If the component does not exist, nothing is
        /// written.
        /// </summary>
        private void ApplyComponentCommonAttrsAfterUpdate(ref float height, ref float width, ref float x, ref float y)
        {
            if (componentTypes == ComponentTypes.ProgressBar)
            {
                if (progressBar != null)
                {
                    TNLog.I("Apply ProgressBar");
                    // The size is truncated to int, and without a Size in the attributes or a
                    // componentWidth it stays at 0 x 0.
                    progressBar.Size2D = new Tizen.NUI.Size2D((int)width, (int)height);
                    progressBar.Position = new Tizen.NUI.Position(x, y);
                    if (uiDirection == UIDirection.Rtl)
                    {
                        RelayoutProgressBar();
                    }
                }
            }
            else if (componentTypes == ComponentTypes.Switch)
            {
                if (switchObj != null)
                {
                    TNLog.I("Apply Switch");
                    switchObj.Size2D = new Tizen.NUI.Size2D((int)width, (int)height);
                    switchObj.Position = new Tizen.NUI.Position(x, y);
                    if (uiDirection == UIDirection.Rtl)
                    {
                        RelayoutSwitch();
                    }
                }
            }
            else if (componentTypes == ComponentTypes.Slider)
            {
                if (slider != null)
                {
                    TNLog.I("Apply Slider");
                    slider.Size2D = new Tizen.NUI.Size2D((int)width, (int)height);
                    slider.Position = new Tizen.NUI.Position(x, y);
                    if (uiDirection == UIDirection.Rtl)
                    {
                        RelayoutSlider();
                    }

                    // For the slider, the attribute set is applied after its size, position and
                    // RTL relayout.
                    if (textItemAttrs.SliderViewAttrs != null)
                    {
                        if (textItemAttrs.SliderViewAttrs.SliderAttrs != null)
                        {
                            TNLog.I("Slider, Update(Attributes)");
                            slider.Update(textItemAttrs.SliderViewAttrs.SliderAttrs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Two paths: a WhiteMultiline02 progress bar writes its attribute geometry straight onto
        /// the bar, and every other case goes through the before step, the componentWidth override
        /// and the after step.
        /// </summary>
        private void ApplyComponentCommonAttrs()
        {
            TNLog.I("Apply Components size & position, componentTypes = " + componentTypes);

            //Update height,width,x,y
            float height = 0f, width = 0f, x = 0f, y = 0f;

            TypeState type = StyleTypeState();
            if ((type == TypeState.WhiteMultiline02) && (componentTypes == ComponentTypes.ProgressBar))
            {
                //ProgressBar: WhiteMultiline02 have special attributes
                if (textItemAttrs.ProgressBarViewAttrs != null)
                {
                    InitializeProgressBar();

                    if (progressBar != null && textItemAttrs.ProgressBarViewAttrs.ProgressBarAttrs != null)
                    {
                        TNLog.I("ProgressBar, Update(Attributes)");
                        progressBar.Update(textItemAttrs.ProgressBarViewAttrs.ProgressBarAttrs);
                    }

                    // On this path, size and position are each written only when present, so a
                    // missing Size keeps the bar's current size instead of forcing 0 x 0.
                    if (progressBar != null && textItemAttrs.ProgressBarViewAttrs.Size != null)
                    {
                        width = textItemAttrs.ProgressBarViewAttrs.Size.Width;
                        height = textItemAttrs.ProgressBarViewAttrs.Size.Height;
                        TNLog.I("ProgressBar for WhiteMultiline02, width = " + width + ", height = " + height);
                        progressBar.Size2D = new Tizen.NUI.Size2D((int)width, (int)height);
                    }

                    if (progressBar != null && textItemAttrs.ProgressBarViewAttrs.Position != null)
                    {
                        x = textItemAttrs.ProgressBarViewAttrs.Position.X;
                        y = textItemAttrs.ProgressBarViewAttrs.Position.Y;
                        TNLog.I("ProgressBar for WhiteMultiline02, x = " + x + ", y = " + y);
                        progressBar.Position = new Tizen.NUI.Position(x, y);
                    }

                    if (uiDirection == UIDirection.Rtl)
                    {
                        RelayoutProgressBar();
                    }
                }
            }
            else
            {
                ApplyComponentCommonAttrsBeforeUpdate(ref height, ref width, ref x, ref y);

                // componentWidth replaces the width from the attributes. With a style set, the
                // component is also right-aligned inside the item, inset by parentGap, and centred
                // vertically using the attribute height. Example: item 1000 x 80, parentGap 20,
                // componentWidth 100, height 40 gives x = 1000 - 20 - 100 = 880 and y = (80 - 40)
                // / 2 = 20.
                if (componentWidth != null)
                {
                    width = componentWidth.Value;
                    TNLog.I("componentWidth = " + width);

                    TypeState style = StyleTypeState();
                    // With style None only the width changes; x and y keep the values from the
                    // attributes.
                    if (style != TypeState.None)
                    {
                        float textItemWidth = this.Size2D.Width;
                        float textItemHeight = this.Size2D.Height;
                        float parentGap = 0;

                        if (textItemAttrs.parentGap != null)
                        {
                            parentGap = textItemAttrs.parentGap.Value;
                            TNLog.I("parentGap = " + parentGap);
                        }

                        x = textItemWidth - parentGap - width;
                        // If no height was given, height is 0, so y is half the item height, e.g.
                        // 40 for an 80-pixel item.
                        y = (textItemHeight - height) / 2;
                        TNLog.I("update Position for style, x = " + x + ", y = " + y + ", componentTypes = " + componentTypes);
                    }
                }

                ApplyComponentCommonAttrsAfterUpdate(ref height, ref width, ref x, ref y);
            }
        }

        /// <summary>
        /// Copies the stored value fields onto an existing component. Each nullable value is
        /// written only when it has been set, so unset values leave the component's own values in
        /// place. Nothing is created here; a null component or missing view attributes means no
        /// change.
        /// </summary>
        private void ApplyComponentsSelfAttrs()
        {
            TNLog.I("componentTypes = " + componentTypes);
            TypeState type = StyleTypeState();
            if ((type == TypeState.WhiteMultiline02) && (componentTypes == ComponentTypes.ProgressBar))
            {
                if (progressBar != null && textItemAttrs.ProgressBarViewAttrs != null)
                {
                    TNLog.I("Apply ProgressBar attributes for WhiteMultiline02");
                    // For the progress bar, the maximum is set before the minimum and then the
                    // current value.
                    if (progressBarMaxValue != null)
                    {
                        TNLog.I("progressBarMaxValue = " + progressBarMaxValue);
                        progressBar.MaxValue = progressBarMaxValue.Value;
                    }

                    if (progressBarMinValue != null)
                    {
                        TNLog.I("progressBarMinValue = " + progressBarMinValue);
                        progressBar.MinValue = progressBarMinValue.Value;
                    }

                    if (progressBarCurrentValue != null)
                    {
                        TNLog.I("progressBarCurrentValue = " + progressBarCurrentValue);
                        progressBar.CurrentValue = progressBarCurrentValue.Value;
                    }
                }
            }
            else if (componentTypes == ComponentTypes.ProgressBar)
            {

                if (progressBar != null && textItemAttrs.ProgressBarViewAttrs != null)
                {
                    TNLog.I("Apply ProgressBar attributes");
                    if (progressBarMaxValue != null)
                    {
                        TNLog.I("progressBarMaxValue = " + progressBarMaxValue);
                        progressBar.MaxValue = progressBarMaxValue.Value;
                    }

                    if (progressBarMinValue != null)
                    {
                        TNLog.I("progressBarMinValue = " + progressBarMinValue);
                        progressBar.MinValue = progressBarMinValue.Value;
                    }

                    if (progressBarCurrentValue != null)
                    {
                        TNLog.I("progressBarCurrentValue = " + progressBarCurrentValue);
                        progressBar.CurrentValue = progressBarCurrentValue.Value;
                    }
                }
            }
            else if (componentTypes == ComponentTypes.Switch)
            {
                if (switchObj != null && textItemAttrs.SwitchViewAttrs != null)
                {
                    TNLog.I("Apply Switch attributes, switchState = " + switchState);
                    // switchState is a plain bool, so the switch state is always written: true
                    // gives On, false gives Off.
                    switchObj.CurrentState = switchState ? Switch.OnOffStates.On : Switch.OnOffStates.Off;
                }
            }
            else if (componentTypes == ComponentTypes.Slider)
            {
                if (slider != null && textItemAttrs.SliderViewAttrs != null)
                {
                    TNLog.I("Apply Slider attributes");

                    // For the slider, the minimum is set before the maximum and then the current
                    // value.
                    if (sliderMinValue != null)
                    {
                        TNLog.I("sliderMinValue = " + sliderMinValue);
                        slider.MinValue = sliderMinValue.Value;
                    }

                    if (sliderMaxValue != null)
                    {
                        TNLog.I("sliderMaxValue = " + sliderMaxValue);
                        slider.MaxValue = sliderMaxValue.Value;
                    }

                    if (sliderCurrentValue != null)
                    {
                        TNLog.I("sliderCurrentValue = " + sliderCurrentValue);
                        slider.CurrentValue = sliderCurrentValue.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the check box first and then applies size, position and attribute set. Next it
        /// syncs the checked state and visibility, which also re-lays out the neighbouring views.
        /// The RTL relayout of the check box comes last, after its position is final.
        /// </summary>
        private void ApplyCheckBox()
        {
            InitializeCheckBox();

            if (checkBox == null || textItemAttrs == null) return;
            if (textItemAttrs.CheckBoxViewAttrs == null) return;

            TNLog.I("Apply CheckBox");
            if (textItemAttrs.CheckBoxViewAttrs.Size != null)
            {
                float width = textItemAttrs.CheckBoxViewAttrs.Size.Width;
                float height = textItemAttrs.CheckBoxViewAttrs.Size.Height;
                TNLog.I("width = " + width + ", height = " + height);
                // Truncated to whole pixels like the other component sizes.
                checkBox.Size2D = new Tizen.NUI.Size2D((int)width, (int)height);
            }

            if (textItemAttrs.CheckBoxViewAttrs.Position != null)
            {
                float x = textItemAttrs.CheckBoxViewAttrs.Position.X;
                float y = textItemAttrs.CheckBoxViewAttrs.Position.Y;
                TNLog.I("x = " + x + ", y = " + y);
                checkBox.Position = new Tizen.NUI.Position(x, y);
            }

            if (textItemAttrs.CheckBoxViewAttrs.CheckBoxAttrs != null)
            {
                TNLog.I("CheckBoxAttrs != null, update CheckBox Attributes");
                checkBox.Update(textItemAttrs.CheckBoxViewAttrs.CheckBoxAttrs);
            }

            UpdateCheckBoxState();
            UpdateCheckBoxShowEnabled();

            if (uiDirection == UIDirection.Rtl)
            {
                RelayoutCheckBox();
            }
        }

        /// <summary>
        /// Every selectedState other than UnSelected counts as checked.
        /// </summary>
        private void UpdateCheckBoxState()
        {
            if (checkBox == null) return;

            TNLog.I("update CheckBox state, selectedState = " + selectedState);
            if (selectedState == SelectedStates.UnSelected)
            {
                checkBox.CheckState = false;
            }
            else
            {
                checkBox.CheckState = true;
            }
        }

        /// <summary>
        /// Visibility follows isEditabled. Other views are repositioned afterwards because the
        /// space the check box takes can change with it.
        /// </summary>
        private void UpdateCheckBoxShowEnabled()
        {
            if (checkBox == null) return;

            TNLog.I("update CheckBox show or not, isEditabled = " + isEditabled);
            if (isEditabled)
            {
                checkBox.Show();
            }
            else
            {
                checkBox.Hide();
            }
            UpdateComponentsSizeAndPositionByCheckBoxEnabled();
        }

        /// <summary>
        /// Recomputes the main icon's X from its attribute X (0 if none) plus
        /// UsedSpaceByCheckBox(), starting from the attribute value each time so repeated calls do
        /// not add up offsets. Example: attribute X 24 and 60 used by the check box give 84.
        /// </summary>
        private void UpdateComponentsSizeAndPositionByCheckBoxEnabled()
        {
            if (textItemAttrs == null) return;

            if (mainIcon != null)
            {
                float posX = 0f;

                if (textItemAttrs.MainIconAttrs != null)
                {
                    if (textItemAttrs.MainIconAttrs.Position != null)
                    {
                        posX = textItemAttrs.MainIconAttrs.Position.X;
                    }
                }

                mainIcon.PositionX = posX + UsedSpaceByCheckBox();
                if (uiDirection == UIDirection.Rtl)
                {
                    RelayoutMainIcon();
                }
            }

            // For each text the order is size, then position, then scroll, so the scroll update
            // sees the new size.
            ApplyMainTextSize();
            ApplyMainTextPosition();
            UpdateMainTextScroll();

            ApplySubText1Size();
            ApplySubText1Position();
            UpdateSubText1Scroll();

            ApplySubText2Size();
            ApplySubText2Position();
            UpdateSubText2Scroll();

            // The icon text and the check icon are only repositioned, not resized.
            ApplyIconTextPosition();
            ApplyCheckIconPosition();
        }
    }
}
