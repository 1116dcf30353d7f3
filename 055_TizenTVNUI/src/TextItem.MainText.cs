/*
 * Fills in the main text and icon text, applies main-text styling and auto-scroll, sets up the
 * check icon, and works out how much horizontal space the main icon takes for a given layout
 * state. Each content method takes a runtime content field (mainTextContent, iconTextContent)
 * first and falls back to the text in the matching attribute set. Auto-scroll depends on focus,
 * the enlarge and high-contrast flags, and whether the text is wider than its view. ApplyCheckIcon
 * runs in a fixed order: initialization, then image and size, then position and opacity.
 */
using Tizen.NUI.BaseComponents;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    public partial class TextItem
    {
        /// <summary>
        /// iconTextContent wins over IconTextAttrs.Text. If neither is set, the text already on
        /// iconText stays as it is.
        /// </summary>
        private void ApplyIconTextContent()
        {
            if (iconText == null)
            {
                return;
            }

            TNLog.I("Apply IconText content");
            if (iconTextContent != null)
            {
                TNLog.I("iconTextContent = " + iconTextContent);
                iconText.Text = iconTextContent;
            }
            else
            {
                if (textItemAttrs.IconTextAttrs != null)
                {
                    if (textItemAttrs.IconTextAttrs.Text != null)
                    {
                        string text = textItemAttrs.IconTextAttrs.Text;

                        TNLog.I("IconTextAttrs.Text = " + text);
                        iconText.Text = text;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the main icon width plus a gap for the layout states listed below, and 0
        /// otherwise. Example: WhiteSingleline01 with the icon enabled, width 60 and siblingGap 24
        /// gives 84. WhiteSingleline02/02_Expand/04, WhiteMultiline02/03 and
        /// WhiteMultiline01/01_Expand with a Large icon count even when isMainIconEnabled is false.
        /// WhiteMultiline01 with a Small icon counts only when the icon is enabled.
        /// </summary>
        private float MainIconWidthUsed(TypeState state)
        {
            TNLog.I("isMainIconEnabled = " + isMainIconEnabled + ", state = " + state);
            float usedWidth = 0.0f;
            // Without MainIconAttrs the result is 0 for every state, even if mainIconSize is set.
            if (textItemAttrs.MainIconAttrs == null)
            {
                return usedWidth;
            }

            if ((isMainIconEnabled == true && state == TypeState.WhiteSingleline01) ||
                (isMainIconEnabled == true && state == TypeState.WhiteSingleline01_Expand) ||
                (isMainIconEnabled == true && state == TypeState.WhiteSingleline03) ||
                (isMainIconEnabled == true && state == TypeState.WhiteSingleline05) ||
                (isMainIconEnabled == true && state == TypeState.WhiteSingleline06) ||
                (isMainIconEnabled == true && ((state == TypeState.WhiteMultiline01 ||
                 state == TypeState.WhiteMultiline01_Expand) && mainIconType == MainIconTypes.Small)) ||
                (state == TypeState.WhiteSingleline02 ||
                 state == TypeState.WhiteSingleline02_Expand ||
                 state == TypeState.WhiteSingleline04) ||
                ((state == TypeState.WhiteMultiline01 ||
                 state == TypeState.WhiteMultiline01_Expand) &&
                 mainIconType == MainIconTypes.Large) ||
                 state == TypeState.WhiteMultiline02 ||
                 state == TypeState.WhiteMultiline03)
            {
                // Multiline layouts with a Large icon, WhiteMultiline02 and WhiteMultiline03 use
                // siblingGap2. All other matched states use siblingGap. A gap that has no value
                // counts as 0.
                float siblingGap = 0;
                if (((state == TypeState.WhiteMultiline01 ||
                      state == TypeState.WhiteMultiline01_Expand) &&
                      mainIconType == MainIconTypes.Large) ||
                      state == TypeState.WhiteMultiline02)
                {
                    if (textItemAttrs.siblingGap2.HasValue == true)
                    {
                        siblingGap = (float)textItemAttrs.siblingGap2;
                    }
                }
                else if (state == TypeState.WhiteMultiline03)
                {
                    if (textItemAttrs.siblingGap2.HasValue == true)
                    {
                        siblingGap = (float)textItemAttrs.siblingGap2;
                    }
                }
                else
                {
                    if (textItemAttrs.siblingGap.HasValue == true)
                    {
                        siblingGap = (float)textItemAttrs.siblingGap;
                    }
                }

                TNLog.I("siblingGap = " + siblingGap);

                // mainIconSize takes precedence over the attribute size. If both are null, the
                // width is 0 and the result is just the gap.
                float mainIconWidth = 0;
                if (mainIconSize != null)
                {
                    mainIconWidth = mainIconSize.Width;
                    TNLog.I("mainIconWidth = " + mainIconWidth);
                }
                else
                {
                    if (textItemAttrs.MainIconAttrs.Size != null)
                    {
                        mainIconWidth = textItemAttrs.MainIconAttrs.Size.Width;
                        TNLog.I("mainIconWidth = " + mainIconWidth);
                    }
                }
                
                usedWidth = mainIconWidth + siblingGap;
                TNLog.I("usedWidth = " + usedWidth);
            }

            return usedWidth;
        }

        private void ApplyMainTextCommonAttrs()
        {
            // Needs both the attribute set and the created view, otherwise nothing is applied.
            if (textItemAttrs.MainTextAttrs == null || mainText == null)
            {
                return;
            }

            TNLog.I("Apply MainText FontStyle");
            if (textItemAttrs.MainTextAttrs.HorizontalAlignment != null)
            {
                HorizontalAlignment hAlign = (HorizontalAlignment)textItemAttrs.MainTextAttrs.HorizontalAlignment;
                TNLog.I("hAlign = " + hAlign);
                mainText.HorizontalAlignment = hAlign;
            }
            if (textItemAttrs.MainTextAttrs.VerticalAlignment != null)
            {
                TNLog.I("VerticalAlign = " + textItemAttrs.MainTextAttrs.VerticalAlignment);
                // The ?? fallback keeps the current alignment if the nullable value turns out to
                // be null.
                mainText.VerticalAlignment = textItemAttrs.MainTextAttrs.VerticalAlignment ?? mainText.VerticalAlignment;
            }

            if (textItemAttrs.MainTextAttrs.BackgroundColor != null)
            {
                float r = textItemAttrs.MainTextAttrs.BackgroundColor.R;
                float g = textItemAttrs.MainTextAttrs.BackgroundColor.G;
                float b = textItemAttrs.MainTextAttrs.BackgroundColor.B;
                float a = textItemAttrs.MainTextAttrs.BackgroundColor.A;

                TNLog.I("BackgroundColor, r = " + r + ", g = " + g + ", b = " + b + ", a = " + a);
                mainText.BackgroundColor = new Color(r, g, b, a);
            }

            // if there is a style, apply the style by the state
            if (textItemAttrs.mainTextStyle != null)
            {
                ApplyMainTextWithStyle();
            }
            else
            {
                // With no main text style, the plain attribute set is applied directly.
                ApplyAttributes(mainText, textItemAttrs.MainTextAttrs);
            }
        }

        /// <summary>
        /// Auto-scroll is turned on only when the item is focused, neither enlarge nor
        /// high-contrast is active, and the text's natural width is greater than the view width. A
        /// null flag counts as false. Example: natural 420 and width 300 turns scrolling on when
        /// focused; the same text unfocused, or a natural width of 280, turns it off.
        /// </summary>
        private void UpdateMainTextScroll()
        {
            if (mainText == null)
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
                mainText.EnableAutoScroll = false;
            }
            else
            {
                TNLog.I("mainText.Text = " + mainText.Text + ", isFocused = " + isFocused);

                // NaturalSize2D is the size the text would need. SizeWidth is the width the view
                // was given.
                float naturalWidth = mainText.NaturalSize2D.Width;
                float settingWidth = mainText.SizeWidth;

                TNLog.I("naturalWidth = " + naturalWidth + ", settingWidth = " + settingWidth);

                if (isFocused == true)
                {
                    if (naturalWidth > settingWidth)
                    {
                        mainText.EnableAutoScroll = true;
                    }
                    else
                    {
                        mainText.EnableAutoScroll = false;
                    }
                }
                else
                {
                    mainText.EnableAutoScroll = false;
                }
            }
        }

        /// <summary>
        /// Same precedence as the icon text: mainTextContent first, then MainTextAttrs.Text,
        /// otherwise the text is left unchanged.
        /// </summary>
        private void ApplyMainTextContent()
        {
            if (mainText == null)
            {
                return;
            }

            if (mainTextContent != null)
            {
                TNLog.I("mainTextContent = " + mainTextContent);
                mainText.Text = mainTextContent;
            }
            else
            {
                if (textItemAttrs.MainTextAttrs != null)
                {
                    if (textItemAttrs.MainTextAttrs.Text != null)
                    {
                        string text = textItemAttrs.MainTextAttrs.Text;

                        TNLog.I("textItemAttrs.MainTextAttrs.Text = " + text);
                        mainText.Text = text;
                    }
                }
            }
        }

        private void ApplyCheckIcon()
        {
            // With no CheckIconAttrs, the check icon is not initialized or changed at all.
            if (textItemAttrs.CheckIconAttrs == null)
            {
                return;
            }

            // For the initialization of CheckIcon component
            InitializeCheckIcon();

            TNLog.I("Apply CheckIcon");
            if (textItemAttrs.CheckIconAttrs.ResourceURL != null)
            {
                string url = textItemAttrs.CheckIconAttrs.ResourceURL;

                TNLog.I("URL = " + url);
                // The image is set only when a URL is given, so an earlier image stays otherwise.
                checkIcon.SetImage(url);
            }

            if (textItemAttrs.CheckIconAttrs.Size != null)
            {
                float width = textItemAttrs.CheckIconAttrs.Size.Width;
                float height = textItemAttrs.CheckIconAttrs.Size.Height;

                TNLog.I("width = " + width + ", height = " + height);
                // The int casts truncate fractional sizes, so 40.7 becomes 40.
                checkIcon.Size2D = new Size2D((int)width, (int)height);
            }

            // Position and opacity are applied last, after the image and size have been set.
            ApplyCheckIconPosition();

            UpdateCheckIconOpacity();
        }
    }
}
