using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    public partial class TextItem : Control
    {
        /// <summary>
        /// Returns the width taken by everything except the text: main icon space plus check box
        /// space, and then an amount that depends on the state. WhiteSingleline06 adds a trailing
        /// component width plus one siblingGap. Small-icon WhiteMultiline01 adds a check icon width
        /// plus siblingGap. Every other state adds the information icons. Example for
        /// WhiteSingleline06 with a 60 wide icon, siblingGap 20, no check box and a 100 wide
        /// switch: 80 + 0 + 100 + 20 = 200.
        /// </summary>
        private float UsedSpaceForStyle(TypeState state)
        {
            float widthUsed = 0.0f;

            widthUsed = UsedSpaceByMainIcon(state) + UsedSpaceByCheckBox();
            TNLog.I("add UsedSpaceByMainIcon, widthUsed = " + widthUsed);

            switch (state)
            {
                case TypeState.WhiteSingleline06:
                {
                    float siblingGap = 0.0f;

                    if (null != textItemAttrs.siblingGap)
                    {
                        siblingGap = textItemAttrs.siblingGap.Value;
                    }
                    // A width given by the caller takes priority over the attribute sizes. If
                    // componentTypes is None, nothing is added even when a width is given.
                    if (null != componentWidth)
                    {
                        // Component width is given by user
                        if (ComponentTypes.None != componentTypes)
                        {
                            // Component is ShapeView, ProgressBar, Switch, Slider, RadioButton
                            widthUsed += (float)componentWidth;
                            TNLog.I("componentWidth = " + componentWidth.Value);
                        }
                    }
                    else
                    {
                        // With no caller width, the width comes from the Size of the matching
                        // component attributes, and a missing Size counts as 0. Component types
                        // not tested here add no width.
                        if (ComponentTypes.ProgressBar == componentTypes)
                        {
                            if (null != textItemAttrs.ProgressBarViewAttrs)
                            {
                                float progressBarWidth = 0;
                                if (null != textItemAttrs.ProgressBarViewAttrs.Size)
                                {
                                    progressBarWidth = textItemAttrs.ProgressBarViewAttrs.Size.Width;
                                }
                                widthUsed += progressBarWidth;
                                TNLog.I("ProgressBar width = " + progressBarWidth);
                            }
                        }
                        else if (ComponentTypes.Switch == componentTypes)
                        {
                            if (null != textItemAttrs.SwitchViewAttrs)
                            {
                                float switchWidth = 0;
                                if (null != textItemAttrs.SwitchViewAttrs.Size)
                                {
                                    switchWidth = textItemAttrs.SwitchViewAttrs.Size.Width;
                                }
                                widthUsed += switchWidth;
                                TNLog.I("Switch width = " + switchWidth);
                            }
                        }
                        else if (ComponentTypes.Slider == componentTypes)
                        {
                            if (null != textItemAttrs.SliderViewAttrs)
                            {
                                float sliderWidth = 0;
                                if (null != textItemAttrs.SliderViewAttrs.Size)
                                {
                                    sliderWidth = textItemAttrs.SliderViewAttrs.Size.Width;
                                }
                                widthUsed += sliderWidth;
                                TNLog.I("Slider width = " + sliderWidth);
                            }
                        }
                    }
                    // The sibling gap is added even when no component width was added above.
                    widthUsed += siblingGap;
                    return widthUsed;
                }
                case TypeState.WhiteMultiline01:
                case TypeState.WhiteMultiline01_Expand:
                case TypeState.WhiteMultiline02:
                case TypeState.WhiteMultiline03:
                {
                    // Only small-icon WhiteMultiline01/Expand add the check icon and its gap. The
                    // other multiline states return only the main icon plus check box space, with
                    // no information icons.
                    if (((TypeState.WhiteMultiline01 == state ||  TypeState.WhiteMultiline01_Expand == state) && MainIconTypes.Small == mainIconType))
                    {
                        float checkIconWidth = 0, siblingGap = 0;
                        if (null != textItemAttrs.checkIconWidth)
                        {
                            checkIconWidth = textItemAttrs.checkIconWidth.Value;
                        }
                        if (null != textItemAttrs.siblingGap)
                        {
                            siblingGap = textItemAttrs.siblingGap.Value;
                        }
                        widthUsed += checkIconWidth + siblingGap;
                    }
                    return widthUsed;
                }
                default:
                {
                    widthUsed += UsedSpaceByInformationIcon(state);
                    TNLog.I("add UsedSpaceByInformationIcon, widthUsed = " + widthUsed);
                    return widthUsed;
                }
            }
        }

        /// <summary>
        /// Returns siblingGap plus the check box attribute width, but only while a check box exists
        /// and isEditabled is set; otherwise it returns 0. Example: gap 20 and box width 48 give
        /// 68. Missing attributes count as 0.
        /// </summary>
        private float UsedSpaceByCheckBox()
        {
            float widthUsed = 0.0f, siblingGap = 0.0f;

            if (null != textItemAttrs)
            {
                if (null != textItemAttrs.siblingGap)
                {
                    siblingGap = textItemAttrs.siblingGap.Value;
                }
            }

            float checkBoxWidth = 0;
            if (null != textItemAttrs)
            {
                if (null != textItemAttrs.CheckBoxViewAttrs)
                {
                    if (null != textItemAttrs.CheckBoxViewAttrs.Size)
                    {
                        checkBoxWidth = textItemAttrs.CheckBoxViewAttrs.Size.Width;
                    }
                }
            }
            if (null != checkBox && isEditabled)
            {
                widthUsed = siblingGap + checkBoxWidth;
            }
            else
            {
                widthUsed = 0.0f;
            }
            return widthUsed;
        }

        private float UsedSpaceByMainIcon(TypeState state)
        {
            float widthUsed = 0.0f;

            if ((isMainIconEnabled && (TypeState.WhiteSingleline01 == state || TypeState.WhiteSingleline01_Expand == state || TypeState.WhiteSingleline03 == state || TypeState.WhiteSingleline05 == state || TypeState.WhiteSingleline06 == state ||
                ((TypeState.WhiteMultiline01 == state || TypeState.WhiteMultiline01_Expand == state) && MainIconTypes.Small == mainIconType))) ||
                TypeState.WhiteSingleline02 == state || TypeState.WhiteSingleline02_Expand == state || TypeState.WhiteSingleline04 == state ||
                ((TypeState.WhiteMultiline01 == state || TypeState.WhiteMultiline01_Expand == state) && MainIconTypes.Large == mainIconType) ||
                TypeState.WhiteMultiline02 == state || TypeState.WhiteMultiline03 == state)
            {
                float siblingGap = 0.0f;

                // Large-icon and multiline 02/03 layouts use siblingGap2 as the gap after the
                // icon; every other counted state uses siblingGap.
                if (((TypeState.WhiteMultiline01 == state ||  TypeState.WhiteMultiline01_Expand == state) && MainIconTypes.Large == mainIconType) ||
                    TypeState.WhiteMultiline02 == state || TypeState.WhiteMultiline03 == state)
                {
                    if (null != textItemAttrs.siblingGap2)
                    {
                        siblingGap = textItemAttrs.siblingGap2.Value;
                    }
                }
                else
                {
                    if (null != textItemAttrs.siblingGap)
                    {
                        siblingGap = textItemAttrs.siblingGap.Value;
                    }
                }

                // The runtime mainIconSize overrides the attribute size. When neither is set, the
                // gap is not counted either, so the result stays 0.
                if (null != mainIconSize)
                {
                    float mainIconWidth = mainIconSize.Width;
                    widthUsed = mainIconWidth + siblingGap;
                    TNLog.I("mainIconSize != null, mainIconWidth = " + mainIconWidth + ", siblingGap = " + siblingGap + ", usedSpace = " + widthUsed);
                }
                else
                {
                    if (null != textItemAttrs.MainIconAttrs)
                    {
                        if (null != textItemAttrs.MainIconAttrs.Size)
                        {
                            float mainIconWidth = textItemAttrs.MainIconAttrs.Size.Width;
                            widthUsed = mainIconWidth + siblingGap;
                            TNLog.I("MainIconAttrs != null, mainIconWidth = " + mainIconWidth + ", siblingGap = " + siblingGap + ", usedSpace = " + widthUsed);
                        }
                    }
                }
            }
            return widthUsed;
        }

        private float UsedSpaceByInformationIcon(TypeState state)
        {
            float widthUsed = 0.0f;

            if (null != informationIconArray)
            {
                int iconArrayLength = informationIconArray.Length;
                TNLog.I("iconArrayLength = " + iconArrayLength + ", state = " + state);
                if (iconArrayLength <= 0)
                {
                    return widthUsed;
                }

                float siblingGap = 0.0f, informationGap = 0.0f;

                if (null != textItemAttrs.siblingGap)
                {
                    siblingGap = textItemAttrs.siblingGap.Value;
                }
                if (null != textItemAttrs.informationGap)
                {
                    informationGap = textItemAttrs.informationGap.Value;
                }
                
                if (TypeState.WhiteSingleline01 == state || TypeState.WhiteSingleline01_Expand == state || TypeState.WhiteSingleline03 == state)
                {
                    widthUsed += iconArrayLength * informationGap;
                }
                else if (TypeState.WhiteSingleline02 == state || TypeState.WhiteSingleline02_Expand == state || TypeState.WhiteSingleline04 == state || TypeState.WhiteSingleline05 == state ||
                    TypeState.WhiteMultiline01 == state || TypeState.WhiteMultiline01_Expand == state || TypeState.WhiteMultiline02 == state || TypeState.WhiteMultiline03 == state)
                {
                    widthUsed += siblingGap + (iconArrayLength - 1) * informationGap;
                }
                TNLog.I("widthUsed = " + widthUsed);
                // Icon widths are read from IconAttributesArray at the same index as
                // informationIconArray. A null entry or a missing Size adds 0 for that icon.
                for (int i = 0; i < iconArrayLength; i++)
                {
                    if (null != textItemAttrs.InformationIconAttrs)
                    {
                        if (null != textItemAttrs.InformationIconAttrs.IconAttributesArray)
                        {
                            if (null != textItemAttrs.InformationIconAttrs.IconAttributesArray[i])
                            {
                                if (null != textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Size)
                                {
                                    float iconWidth = textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Size.Width;
                                    widthUsed += iconWidth;
                                    TNLog.I("i = " + i + ", width = " + iconWidth + ", usedSpace = " + widthUsed);
                                }
                            }
                        }
                    }
                }
            }
            return widthUsed;
        }

        /// <summary>
        /// Sets the main text position to the attribute position shifted right by the main icon and
        /// check box space. For TypeState.None there is no shift. Example: attribute X 40 with an
        /// offset of 80 gives x = 120, and y is kept.
        /// </summary>
        private void ApplyMainTextPosition()
        {
            if (null == mainText || null == textItemAttrs.MainTextAttrs)
            {
                return;
            }

            float offsetX = 0.0f;
            TypeState typeState = StyleTypeState();
            TNLog.I("Apply MainText Position, typeState = " + typeState);
            if (TypeState.None != typeState)
            {
                offsetX = MainIconWidthUsed(typeState) + UsedSpaceByCheckBox();
                TNLog.I("offsetX = " + offsetX);
            }

            float x = 0.0f, y = 0.0f;
            if (null != textItemAttrs.MainTextAttrs.Position)
            {
                x = textItemAttrs.MainTextAttrs.Position.X;
                y = textItemAttrs.MainTextAttrs.Position.Y;
                TNLog.I("MainTextAttrs.Position, x = " + x + ", y = " + y);
            }
            x += offsetX;
            // Kept so that SubText1PosX can place the sub text after the main text. It holds the x
            // computed here, before any right-to-left relayout.
            mainTextPosX = x;

            TNLog.I("result Position, x = " + x + ", y = " + y);
            mainText.Position = new Position(x, y);
            // In right-to-left layout the position is set first and then RelayoutMainText is
            // called.
            if (UIDirection.UIDirectionRTL == uiDirection)
            {
                RelayoutMainText();
            }
        }

        /// <summary>
        /// Does nothing without SubText1Attrs. Otherwise it creates or initializes the label and
        /// runs the steps in order. Scrolling comes last because it compares the label's set width
        /// with the natural width of its current text.
        /// </summary>
        private void ApplySubText1()
        {
            if (null == textItemAttrs.SubText1Attrs)
            {
                return;
            }
            InitializeSubText1();
            TNLog.I("Apply SubText1");
            ApplySubText1Size();
            ApplySubText1Position();
            ApplySubText1Content();
            ApplySubText1CommonAttrs();
            UpdateSubText1Scroll();
        }

        private void ApplySubText1Size()
        {
            if (null == subText1 || null == textItemAttrs.SubText1Attrs)
            {
                return;
            }
            TNLog.I("Apply SubText1 Size");

            float width = 0.0f, height = 0.0f;
            if (null != textItemAttrs.SubText1Attrs.Size)
            {
                width = textItemAttrs.SubText1Attrs.Size.Width;
                height = textItemAttrs.SubText1Attrs.Size.Height;
                TNLog.I("SubText1Attrs.Size, width = " + width + ", height = " + height);
            }

            float offsetWidth = 0.0f;
            
            TypeState typeState = StyleTypeState();
            if (TypeState.WhiteSingleline03 == typeState || TypeState.WhiteSingleline04 == typeState || TypeState.WhiteSingleline05 == typeState)
            {
                offsetWidth = UsedSpaceForStyle(typeState);

                float mainTextOccupyRatioValue = 0.0f;
                // The ratio comes from mainTextOccupyRatio first, then from textAreaRatio, and is
                // 0 when neither is set, which gives the sub text all of the remaining width.
                if (null != mainTextOccupyRatio)
                {
                    mainTextOccupyRatioValue = mainTextOccupyRatio.Value;
                }
                else
                {
                    if (null != textItemAttrs.textAreaRatio)
                    {
                        mainTextOccupyRatioValue = textItemAttrs.textAreaRatio.Value;
                    }
                }
                TNLog.I("offsetWidth = " + offsetWidth + ", ratio = " + mainTextOccupyRatioValue);
                // Example: width 1000, offset 200 and ratio 0.6 give (1000 - 200) * 0.4 = 320.
                width = (width - offsetWidth) * (1.0f - mainTextOccupyRatioValue);
            }
            else if (((TypeState.WhiteMultiline01 == typeState || TypeState.WhiteMultiline01_Expand == typeState) && MainIconTypes.Large == mainIconType) ||
                    TypeState.WhiteMultiline02 == typeState || TypeState.WhiteMultiline03 == typeState)
            {
                offsetWidth = UsedSpaceForStyle2(typeState);
                TNLog.I("WhiteMultiline01 || WhiteMultiline01_Expand || WhiteMultiline02 || WhiteMultiline03, offsetWidth = " + offsetWidth);
                if (TypeState.WhiteMultiline01 == typeState || TypeState.WhiteMultiline01_Expand == typeState || TypeState.WhiteMultiline03 == typeState)
                {
                    width -= offsetWidth;
                }
                else if (TypeState.WhiteMultiline02 == typeState)
                {
                    // Without a textAreaRatio the ratio is 1, so only the offset is removed.
                    float maxTextRatio = 1.0f;
                    if (null != textItemAttrs.textAreaRatio)
                    {
                        maxTextRatio = textItemAttrs.textAreaRatio.Value;
                    }
                    width = (width - offsetWidth) * maxTextRatio;
                }

                // subText1Width is updated only in this multiline branch; in the other states it
                // keeps its earlier value.
                subText1Width = width;
            }
            else if ((TypeState.WhiteMultiline01 == typeState || TypeState.WhiteMultiline01_Expand == typeState) && MainIconTypes.Small == mainIconType)
            {
                offsetWidth = UsedSpaceByInformationIcon(typeState) + UsedSpaceByCheckBox();
                width -= offsetWidth;
            }

            TNLog.I("result Size, width = " + width + ", height = " + height);
            // The cast to int truncates, so 320.7 becomes 320. A width that goes below zero after
            // subtracting is passed on as it is.
            subText1.Size2D = new Size2D((int)width, (int)height);
        }

        /// <summary>
        /// Sums the main icon, check box and information icon space. Unlike UsedSpaceForStyle, it
        /// adds no component or check icon width.
        /// </summary>
        private float UsedSpaceForStyle2(TypeState state)
        {
            float widthUsed = 0.0f;
            widthUsed = UsedSpaceByMainIcon(state);
            widthUsed += UsedSpaceByCheckBox();
            widthUsed += UsedSpaceByInformationIcon(state);

            return widthUsed;
        }

        private void ApplySubText1Position()
        {
            if (null == subText1 || null == textItemAttrs.SubText1Attrs)
            {
                return;
            }
            TNLog.I("Apply SubText1 Position");

            float x = 0.0f, y = 0.0f;
            if (null != textItemAttrs.SubText1Attrs.Position)
            {
                x = textItemAttrs.SubText1Attrs.Position.X;
                y = textItemAttrs.SubText1Attrs.Position.Y;
            }

            TypeState typeState = StyleTypeState();
            if (TypeState.WhiteSingleline03 == typeState || TypeState.WhiteSingleline04 == typeState || TypeState.WhiteSingleline05 == typeState ||
                TypeState.WhiteMultiline01 == typeState || TypeState.WhiteMultiline01_Expand == typeState || TypeState.WhiteMultiline02 == typeState ||
                TypeState.WhiteMultiline03 == typeState)
            {
                x = SubText1PosX(typeState);
                subText1PosX = x;
            }

            TNLog.I("result Position, x = " + x + ", y = " + y);
            subText1.Position = new Position(x, y);
            if (UIDirection.UIDirectionRTL == uiDirection)
            {
                RelayoutSubText1();
            }
        }

        private float SubText1PosX(TypeState state)
        {
            float posX = 0.0f;

            if (TypeState.WhiteSingleline03 == state || TypeState.WhiteSingleline04 == state || TypeState.WhiteSingleline05 == state)
            {
                float mainSubTextGapValue = 0.0f;
                if (null != textItemAttrs.mainSubTextGap)
                {
                    mainSubTextGapValue = textItemAttrs.mainSubTextGap.Value;
                }

                // Example: mainTextPosX 120, mainTextWidth 300 and gap 24 give 444. This relies on
                // mainTextPosX from ApplyMainTextPosition.
                posX = mainTextPosX + mainTextWidth + mainSubTextGapValue;
            }
            else if (((TypeState.WhiteMultiline01 == state || TypeState.WhiteMultiline01_Expand == state) && MainIconTypes.Large == mainIconType) ||
                    TypeState.WhiteMultiline02 == state || TypeState.WhiteMultiline03 == state)
            {
                float parentGapValue = 0.0f;
                if (null != textItemAttrs.parentGap)
                {
                    parentGapValue = textItemAttrs.parentGap.Value;
                }
                float siblingGap2Value = 0.0f;
                if (null != textItemAttrs.siblingGap2)
                {
                    siblingGap2Value = textItemAttrs.siblingGap2.Value;
                }
                float mainIconWidth = 0.0f;
                if (null != mainIconSize)
                {
                    mainIconWidth = mainIconSize.Width;
                }
                else
                {
                    if (null != textItemAttrs.MainIconAttrs)
                    {
                        if (null != textItemAttrs.MainIconAttrs.Size)
                        {
                            mainIconWidth = textItemAttrs.MainIconAttrs.Size.Width;
                        }
                    }
                }

                // Example: parentGap 40, icon 100, siblingGap2 30 and no check box give 170. Here
                // the icon width is counted without checking isMainIconEnabled.
                posX = parentGapValue + mainIconWidth + siblingGap2Value + UsedSpaceByCheckBox();
            }
            else if ((TypeState.WhiteMultiline01 == state || TypeState.WhiteMultiline01_Expand == state) && MainIconTypes.Small == mainIconType)
            {
                float parentGapValue = 0.0f;
                if (null != textItemAttrs.parentGap)
                {
                    parentGapValue = textItemAttrs.parentGap.Value;
                }
                posX = parentGapValue + UsedSpaceByCheckBox();
            }
            return posX;
        }

        /// <summary>
        /// Copies the horizontal and vertical alignment and the background color only when each is
        /// set, and leaves the other label values unchanged. It then applies text styling.
        /// </summary>
        private void ApplySubText1CommonAttrs()
        {
            if (null == textItemAttrs.SubText1Attrs || null == subText1)
            {
                return;
            }
            TNLog.I("Apply SubText1 FontStyle");

            if (null != textItemAttrs.SubText1Attrs.HorizontalAlignment)
            {
                Tizen.NUI.HorizontalAlignment align = textItemAttrs.SubText1Attrs.HorizontalAlignment.Value;
                TNLog.I("hAlign = " + align);
                subText1.HorizontalAlignment = align;
            }
            if (null != textItemAttrs.SubText1Attrs.VerticalAlignment)
            {
                TNLog.I("VerticalAlign = " + textItemAttrs.SubText1Attrs.VerticalAlignment);
                // The outer null check already ensures a value, so the attribute's alignment is
                // what gets assigned.
                subText1.VerticalAlignment = textItemAttrs.SubText1Attrs.VerticalAlignment.HasValue ? textItemAttrs.SubText1Attrs.VerticalAlignment.GetValueOrDefault() : subText1.VerticalAlignment;
            }
            if (null != textItemAttrs.SubText1Attrs.BackgroundColor)
            {
                float r = textItemAttrs.SubText1Attrs.BackgroundColor.R;
                float g = textItemAttrs.SubText1Attrs.BackgroundColor.G;
                float b = textItemAttrs.SubText1Attrs.BackgroundColor.B;
                float a = textItemAttrs.SubText1Attrs.BackgroundColor.A;
                TNLog.I("BackgroundColor, r = " + r + ", g = " + g + ", b = " + b + ", a = " + a);
                subText1.BackgroundColor = new Color(r, g, b, a);
            }

            #region Text, TextColor, CapitalizedText
            // A sub text style, when present, is used instead of the generic attribute
            // application.
            if (null != textItemAttrs.subText1Style)
            {
                ApplySubText1WithStyle();
            }
            else
            {
                ApplyAttributes(subText1, textItemAttrs.SubText1Attrs);
            }
            #endregion
        }

        /// <summary>
        /// Auto scroll runs only when sliding is enabled, neither the enlarge nor the high-contrast
        /// state is on, the item is focused, and the text is wider than the label. Example: natural
        /// width 420 against a set width of 320 while focused turns scrolling on; equal widths
        /// leave it off.
        /// </summary>
        private void UpdateSubText1Scroll()
        {
            if (null == subText1 || !isSubTextSlidingEnabled)
                return;

            bool enlargeState = false;
            bool highContrastState = false;
            if (null != textItemAttrs)
            {
                if (null != textItemAttrs.enlargeState)
                {
                    enlargeState = textItemAttrs.enlargeState.Value;
                }
                if (null != textItemAttrs.highContrastState)
                {
                    highContrastState = textItemAttrs.highContrastState.Value;
                }
            }

            // Either accessibility state always turns scrolling off, whatever the focus.
            if (enlargeState || highContrastState)
            {
                subText1.EnableAutoScroll = false;
            }
            else
            {
                TNLog.I("subText1.Text = " + subText1.Text + ", isFocused = " +isFocused);
                float naturalWidth = subText1.NaturalSize2D.Width;
                float settingWidth = subText1.SizeWidth;
                TNLog.I("naturalWidth = " + naturalWidth + ", settingWidth = " + settingWidth);

                if (isFocused)
                {
                    if (naturalWidth > settingWidth)
                    {
                        subText1.EnableAutoScroll = true;
                    }
                    else
                    {
                        subText1.EnableAutoScroll = false;
                    }
                }
                else
                {
                    subText1.EnableAutoScroll = false;
                }
            }
        }

        /// <summary>
        /// The runtime subText1Content takes priority over the attribute Text, and an empty string
        /// still counts as content. When neither is set, the existing text is left as it is and not
        /// cleared.
        /// </summary>
        private void ApplySubText1Content()
        {
            if (null == subText1)
            {
                return;
            }
            TNLog.I("Apply SubText1 content");

            if (null != subText1Content)
            {
                TNLog.I("subText1Content = " + subText1Content);
                subText1.Text = subText1Content;
            }
            else if (null != textItemAttrs.SubText1Attrs)
            {
                if (null != textItemAttrs.SubText1Attrs.Text)
                {
                    string barText = textItemAttrs.SubText1Attrs.Text;
                    TNLog.I("SubText1Attrs.Text = " + barText);
                    subText1.Text = barText;
                }
            }
        }

        /// <summary>
        /// Does the same for the second sub text, in the same order, so its scroll check also runs
        /// after its size and content are applied.
        /// </summary>
        private void ApplySubText2()
        {
            if (null == textItemAttrs.SubText2Attrs)
            {
                return;
            }
            InitializeSubText2();
            TNLog.I("Apply SubText2");

            ApplySubText2Size();
            ApplySubText2Position();
            ApplySubText2Content();
            ApplySubText2CommonAttrs();
            UpdateSubText2Scroll();
        }
    }
}
