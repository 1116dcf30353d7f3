/*
 * Sizes, positions, styles, fills and scrolls the second sub text, and builds the icon text, with
 * widths and X positions chosen by the current StyleTypeState. In WhiteMultiline02, subText2 is
 * placed right after the first sub text using subText1PosX and subText1Width, so those values must
 * be current before its position is applied. ApplyIconText initializes the icon text and then runs
 * size, position, content and common attributes in that order. Right-to-left direction triggers a
 * relayout once a position has been set.
 */
using Tizen.NUI.BaseComponents;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    public partial class TextItem
    {
        /// <summary>
        /// Starts from the attribute size, or 0×0 if none is given. In WhiteMultiline02, the space
        /// from UsedSpaceForStyle2 is subtracted and the (1 - ratio) share of the rest is kept:
        /// width 1000, offset 200 and ratio 0.6 give 800 × 0.4 = 320. In WhiteMultiline03, only the
        /// main icon and checkbox space is subtracted. Other states keep the attribute width.
        /// </summary>
        private void ApplySubText2Size()
        {
            if (subText2 == null || textItemAttrs.SubText2Attrs == null)
            {
                return;
            }

            TNLog.I("Apply SubText2 Size");
            float width = 0.0f;
            float height = 0.0f;

            if (textItemAttrs.SubText2Attrs.Size != null)
            {
                width = textItemAttrs.SubText2Attrs.Size.Width;
                height = textItemAttrs.SubText2Attrs.Size.Height;
                TNLog.I("SubText2Attrs.Size" + ", width = " + width + ", height = " + height);
            }
            float offsetWidth = 0;

            TypeState state = StyleTypeState();
            if (state == TypeState.WhiteMultiline02)
            {
                offsetWidth = UsedSpaceForStyle2(state);
                TNLog.I("offsetWidth = " + offsetWidth);

                // Without textAreaRatio the ratio is 1, so in WhiteMultiline02 the computed width
                // becomes 0.
                float ratio = 1;
                if (textItemAttrs.textAreaRatio.HasValue == true)
                {
                    ratio = (float)textItemAttrs.textAreaRatio;
                }
                width = (width - offsetWidth) * (1 - ratio);
                TNLog.I("ratio = " + ratio + ", width = " + width);
            }
            else if (state == TypeState.WhiteMultiline03)
            {
                offsetWidth = UsedSpaceByMainIcon(state) + UsedSpaceByCheckBox();
                TNLog.I("offsetWidth = " + offsetWidth + ", width = " + width);

                width -= offsetWidth;
            }

            TNLog.I("result Size, width = " + width + ", height = " + height);
            // The int casts truncate toward zero, so 319.8 becomes 319. Height always comes
            // straight from the attributes.
            subText2.Size2D = new Size2D((int)width, (int)height);
        }

        /// <summary>
        /// Y always comes from the attributes. X is replaced in two states. In WhiteMultiline02 it
        /// is subText1PosX + subText1Width + siblingGap, for example 30 + 320 + 24 = 374. In
        /// WhiteMultiline03 it is parentGap + main icon width + siblingGap2 + checkbox space.
        /// </summary>
        private void ApplySubText2Position()
        {
            if (subText2 == null || textItemAttrs.SubText2Attrs == null)
            {
                return;
            }

            TNLog.I("Apply SubText2 Position");
            float posX = 0.0f;
            float posY = 0.0f;

            if (textItemAttrs.SubText2Attrs.Position != null)
            {
                posX = textItemAttrs.SubText2Attrs.Position.X;
                posY = textItemAttrs.SubText2Attrs.Position.Y;
                TNLog.I("SubText2Attrs.Position" + ", x = " + posX + ", y = " + posY);
            }

            TypeState state = StyleTypeState();
            if (state == TypeState.WhiteMultiline02)
            {
                float siblingGap = 0;
                if (textItemAttrs.siblingGap.HasValue == true)
                {
                    siblingGap = (float)textItemAttrs.siblingGap;
                }
                posX = subText1PosX + subText1Width + siblingGap;
            }
            else if (state == TypeState.WhiteMultiline03)
            {
                float parentGap = 0;
                if (textItemAttrs.parentGap.HasValue == true)
                {
                    parentGap = (float)textItemAttrs.parentGap;
                }

                float siblingGap2 = 0;
                if (textItemAttrs.siblingGap2.HasValue == true)
                {
                    siblingGap2 = (float)textItemAttrs.siblingGap2;
                }

                // mainIconSize takes precedence over MainIconAttrs.Size. If neither is set, the
                // width is 0 and only the gaps and checkbox space remain.
                float mainIconWidth = 0;
                if (mainIconSize != null)
                {
                    mainIconWidth = mainIconSize.Width;
                }
                else if (textItemAttrs.MainIconAttrs != null)
                {
                    if (textItemAttrs.MainIconAttrs.Size != null)
                    {
                        mainIconWidth = textItemAttrs.MainIconAttrs.Size.Width;
                    }
                }

                posX = parentGap + mainIconWidth + siblingGap2 + UsedSpaceByCheckBox();
            }

            TNLog.I("result Position, x = " + posX + ", y = " + posY);
            subText2.Position = new Position(posX, posY);

            // RelayoutSubText2 is called only for ArabicAndHebrew, after the left-to-right
            // position has been assigned.
            if (uiDirection == UIDirection.ArabicAndHebrew)
            {
                RelayoutSubText2();
            }
        }

        private void ApplySubText2CommonAttrs()
        {
            if (subText2 == null || textItemAttrs.SubText2Attrs == null)
            {
                return;
            }

            TNLog.I("Apply SubText2 FontStyle");
            if (textItemAttrs.SubText2Attrs.HorizontalAlignment != null)
            {
                HorizontalAlignment hAlign = (HorizontalAlignment)textItemAttrs.SubText2Attrs.HorizontalAlignment;
                TNLog.I("hAlign = " + hAlign);
                subText2.HorizontalAlignment = hAlign;
            }
            if (textItemAttrs.SubText2Attrs.VerticalAlignment != null)
            {
                TNLog.I("VerticalAlign = " + textItemAttrs.SubText2Attrs.VerticalAlignment);
                // The ?? fallback applies only if the nullable value is null, which the enclosing
                // check already excludes.
                subText2.VerticalAlignment = textItemAttrs.SubText2Attrs.VerticalAlignment ?? subText1.VerticalAlignment;
            }

            if (textItemAttrs.SubText2Attrs.BackgroundColor != null)
            {
                float r = textItemAttrs.SubText2Attrs.BackgroundColor.R;
                float g = textItemAttrs.SubText2Attrs.BackgroundColor.G;
                float b = textItemAttrs.SubText2Attrs.BackgroundColor.B;
                float a = textItemAttrs.SubText2Attrs.BackgroundColor.A;

                TNLog.I("BackgroundColor, r = " + r + ", g = " + g + ", b = " + b + ", a = " + a);
                subText2.BackgroundColor = new Color(r, g, b, a);
            }

            // if there is a style, apply the style by the state
            if (textItemAttrs.subText2Style != null)
            {
                ApplySubText2WithStyle();
            }
            else
            {
                // With no subText2 style, the plain SubText2Attrs are applied directly.
                ApplyAttributes(subText2, textItemAttrs.SubText2Attrs);
            }
        }

        /// <summary>
        /// Uses the same rules as the main text scroll: focused, no enlarge or high contrast, and
        /// natural width greater than view width. It also returns early when sub text sliding is
        /// disabled, so EnableAutoScroll keeps whatever value it had before.
        /// </summary>
        private void UpdateSubText2Scroll()
        {
            if (subText2 == null || isSubTextSlidingEnabled == false)
            {
                return;
            }

            bool enlargeState = false;
            bool highContrastState = false;
            if (this.textItemAttrs != null)
            {
                if (textItemAttrs.enlargeState != null)
                {
                    enlargeState = (bool)textItemAttrs.enlargeState;
                }
                if (textItemAttrs.highContrastState != null)
                {
                    highContrastState = (bool)textItemAttrs.highContrastState;
                }
            }

            if (enlargeState == true || highContrastState == true)
            {
                subText2.EnableAutoScroll = false;
            }
            else
            {
                TNLog.I("subText2.Text = " + subText2.Text + ", isFocused = " + isFocused);

                // Example: natural 250 and width 200 scrolls only while focused.
                float naturalWidth = subText2.NaturalSize2D.Width;
                float settingWidth = subText2.SizeWidth;

                TNLog.I("naturalWidth = " + naturalWidth + ", settingWidth = " + settingWidth);

                if (isFocused == true)
                {
                    if (naturalWidth > settingWidth)
                    {
                        subText2.EnableAutoScroll = true;
                    }
                    else
                    {
                        subText2.EnableAutoScroll = false;
                    }
                }
                else
                {
                    subText2.EnableAutoScroll = false;
                }
            }
        }

        /// <summary>
        /// subText2Content takes precedence over SubText2Attrs.Text. If neither is set, the current
        /// text is kept.
        /// </summary>
        private void ApplySubText2Content()
        {
            if (subText2 == null)
            {
                return;
            }

            TNLog.I("Apply SubText2 content");
            if (subText2Content != null)
            {
                TNLog.I("subText2Content = " + subText2Content);
                subText2.Text = subText2Content;
            }
            else
            {
                if (textItemAttrs.SubText2Attrs != null)
                {
                    if (textItemAttrs.SubText2Attrs.Text != null)
                    {
                        string text = textItemAttrs.SubText2Attrs.Text;

                        TNLog.I("SubText2Attrs.Text = " + text);
                        subText2.Text = text;
                    }
                }
            }
        }

        /// <summary>
        /// Without IconTextAttrs, the icon text is not initialized and nothing is applied.
        /// </summary>
        private void ApplyIconText()
        {
            if (textItemAttrs.IconTextAttrs == null)
            {
                return;
            }

            // For the initialization of IconText component
            InitializeIconText();

            TNLog.I("Apply IconText");

            // Each following step returns early while iconText is null, so initialization has to
            // run first.
            ApplyIconTextSize();
            ApplyIconTextPosition();
            ApplyIconTextContent();
            ApplyIconTextCommonAttrs();
        }

        /// <summary>
        /// Height always comes from the attributes. In any state other than the enum's default, the
        /// attribute width is replaced by the main icon width minus iconTextGap on each side: an 80
        /// wide icon with a gap of 6 gives 80 - 12 = 68.
        /// </summary>
        private void ApplyIconTextSize()
        {
            if (iconText == null || textItemAttrs.IconTextAttrs == null)
            {
                return;
            }

            TNLog.I("Apply IconText Size");
            float width = 0.0f;
            float height = 0.0f;

            if (textItemAttrs.IconTextAttrs.Size != null)
            {
                width = textItemAttrs.IconTextAttrs.Size.Width;
                height = textItemAttrs.IconTextAttrs.Size.Height;
            }

            TypeState state = StyleTypeState();
            // default(TypeState) is the enum's zero value. In that state the attribute width is
            // used unchanged.
            if (state != default(TypeState))
            {
                float mainIconWidth = 0;
                if (mainIconSize != null)
                {
                    mainIconWidth = mainIconSize.Width;
                }
                else if (textItemAttrs.MainIconAttrs != null)
                {
                    if (textItemAttrs.MainIconAttrs.Size != null)
                    {
                        mainIconWidth = textItemAttrs.MainIconAttrs.Size.Width;
                    }
                }

                float iconTextGap = 0;
                if (textItemAttrs.iconTextGap.HasValue == true)
                {
                    iconTextGap = (float)textItemAttrs.iconTextGap;
                }
                // If the gaps add up to more than the icon width, the result is negative before
                // the int cast.
                width = mainIconWidth - (iconTextGap * 2);
            }

            TNLog.I("result Size, iconTextWidth = " + width + ", iconTextHeight = " + height);
            iconText.Size2D = new Size2D((int)width, (int)height);
        }

        /// <summary>
        /// Y comes from the attributes. In any non-default state, X becomes parentGap + iconTextGap
        /// + checkbox space. The iconTextGap here matches the one subtracted from each side of the
        /// width in ApplyIconTextSize.
        /// </summary>
        private void ApplyIconTextPosition()
        {
            if (iconText == null || textItemAttrs.IconTextAttrs == null)
            {
                return;
            }

            TNLog.I("Apply IconText Size");
            float posX = 0.0f;
            float posY = 0.0f;

            if (textItemAttrs.IconTextAttrs.Position != null)
            {
                posX = textItemAttrs.IconTextAttrs.Position.X;
                posY = textItemAttrs.IconTextAttrs.Position.Y;
            }

            TypeState state = StyleTypeState();
            if (state != default(TypeState))
            {
                float parentGap = 0;
                if (textItemAttrs.parentGap.HasValue == true)
                {
                    parentGap = (float)textItemAttrs.parentGap;
                }

                float iconTextGap = 0;
                if (textItemAttrs.iconTextGap.HasValue == true)
                {
                    iconTextGap = (float)textItemAttrs.iconTextGap;
                }
                posX = parentGap + iconTextGap + UsedSpaceByCheckBox();
            }

            TNLog.I("result Position, iconTextX = " + posX + ", iconTextY = " + posY);
            iconText.Position = new Position(posX, posY);

            // The right-to-left relayout runs only after the computed position has been assigned.
            if (uiDirection == UIDirection.ArabicAndHebrew)
            {
                RelayoutIconText();
            }
        }

        /// <summary>
        /// Applies the alignments, then either the icon text style or the raw IconTextAttrs. Unlike
        /// the main and sub texts, no background color is set here.
        /// </summary>
        private void ApplyIconTextCommonAttrs()
        {
            if (iconText == null || textItemAttrs.IconTextAttrs == null)
            {
                return;
            }

            TNLog.I("Apply IconText FontStyle");
            if (textItemAttrs.IconTextAttrs.HorizontalAlignment != null)
            {
                HorizontalAlignment hAlign = (HorizontalAlignment)textItemAttrs.IconTextAttrs.HorizontalAlignment;
                TNLog.I("hAlign = " + hAlign);
                iconText.HorizontalAlignment = hAlign;
            }
            if (textItemAttrs.IconTextAttrs.VerticalAlignment != null)
            {
                TNLog.I("VerticalAlign = " + textItemAttrs.IconTextAttrs.VerticalAlignment);
                // The ?? fallback applies only if the value is null, which the enclosing check
                // already rules out.
                iconText.VerticalAlignment = textItemAttrs.IconTextAttrs.VerticalAlignment ?? subText1.VerticalAlignment;
            }

            if (textItemAttrs.iconTextStyle != null)
            {
                ApplyIconTextWithStyle();
            }
            else
            {
                ApplyAttributes(iconText, textItemAttrs.IconTextAttrs);
            }
        }
    }
}
