/*
 * Builds RadioButton attributes through a single, lazily created instance. GetAttr first fills
 * what both styles share: a 38 by 38 box, four static state images (checked, unchecked and their
 * disabled forms) and two 20-frame arrays for the check-in and check-out animations. Each of these
 * paths is replaced by a high-contrast image when that state is on. A switch on the style name
 * then either returns this shared set as is, or, for the text style, adds per-state background
 * images, text attributes from FontStyle, padding and spacing. Any other name returns null.
 */
using System;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Manage the style of RadioButton.
    /// </summary>
    /// <since_tizen> 9 </since_tizen>
    internal class RadioButtonStyle : Style
    {
        /// <summary>
        /// Private so that objects can only be obtained through Instance.
        /// </summary>
        private RadioButtonStyle() { }
        /// <summary>
        /// Cached object returned by Instance; it stays null until the first read.
        /// </summary>
        private static RadioButtonStyle instance = null;
        /// <summary>
        /// Font style key passed to FontStyle.GetAttribute for all four text states, and exposed
        /// through RadioTextStyle.
        /// </summary>
        private static readonly string radioTextStyle = "R_BLACKTEXT_TITLE2";
        /// <summary>
        /// Sets the length of CheckInImageArray and drives its loop; frame names use two-digit
        /// formatting.
        /// </summary>
        private static readonly int checkInFrameCount = 20;
        /// <summary>
        /// Sets the length of CheckOutImageArray and drives its loop; it is separate from the
        /// check-in count.
        /// </summary>
        private static readonly int checkOutFrameCount = 20;
        /// <summary>
        /// Assigned to Spacing only in the text style.
        /// </summary>
        private static readonly int spacing = 12;

        /// <summary>
        /// Instance property of RadioButtonStyle.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public static RadioButtonStyle Instance
        {
            get
            {
                // Created on the first read; every later read returns the same object.
                if (instance == null)
                {
                    instance = new RadioButtonStyle();
                }
                return instance;
            }
        }

        /// <summary>
        /// Get Radio Text Attribute.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public static string RadioTextStyle
        {
            get
            {
                return radioTextStyle;
            }
        }

        #region public functions
        /// <summary>
        /// Get the attributes of RadioButton.
        /// </summary>
        /// <param name="style">The element name of style.</param>
        /// <param name="newSize">The size alterd by enlargement and overlap states.</param>
        /// <param name="enlargeState">Whether in Enlarge state or no.</param>
        /// <param name="enlargeType">Current enlargement type.</param>
        /// <returns>Attribute according to style.</returns>
        /// <since_tizen> 9 </since_tizen>
        internal override Control.Attributes GetAttr(string style, Tizen.NUI.Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            RadioButton.Attributes attrs = new RadioButton.Attributes();
            // One 38 by 38 size with zero depth is used for the box and for every static state
            // image.
            Tizen.NUI.Size imageSize = new Tizen.NUI.Size(38f, 38f, 0f);
            attrs.BoxSize = imageSize;

            // Each static image is first given its white asset path, which is then overwritten
            // when high contrast is on.
            attrs.CheckImageAttributes = new ImageAttributes
            {
                ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_white_check.png"),
                Size = imageSize
            };
            if(highContrastState)
            {
                attrs.CheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_highcontrast_check.png");
            }

            attrs.UnCheckImageAttributes = new ImageAttributes
            {
                ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_white_uncheck.png"),
                Size = imageSize
            };
            if(highContrastState)
            {
                attrs.UnCheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_highcontrast_uncheck.png");
            }

            attrs.DisabledCheckImageAttributes = new ImageAttributes
            {
                ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_white_disable_check.png"),
                Size = imageSize
            };
            if(highContrastState)
            {
                attrs.DisabledCheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_highcontrast_disable_check.png");
            }

            attrs.DisabledUnCheckImageAttributes = new ImageAttributes
            {
                ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_white_disable_uncheck.png"),
                Size = imageSize
            };
            if(highContrastState)
            {
                attrs.DisabledUnCheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_highcontrast_disable_uncheck.png");
            }

            // Indices 0 to 19 are formatted with D2, giving _00 through _19; under high contrast
            // each white path is built and then replaced in the same iteration.
            attrs.CheckInImageArray = new string[checkInFrameCount];
            for (int index = 0; index < checkInFrameCount; index++)
            {
                attrs.CheckInImageArray[index] = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/check/c_radiobutton_white_check_" + string.Format("{0:D2}", index) + ".png");
                if(highContrastState)
                {
                    attrs.CheckInImageArray[index] = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/highcontrast_check/c_radiobutton_highcontrast_check_" + string.Format("{0:D2}", index) + ".png");
                }
            }
            // Check-out frames follow the same pattern as check-in but use the uncheck folders.
            attrs.CheckOutImageArray = new string[checkOutFrameCount];
            for (int index = 0; index < checkOutFrameCount; index++)
            {
                attrs.CheckOutImageArray[index] = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/uncheck/c_radiobutton_white_uncheck_" + string.Format("{0:D2}", index) + ".png");
                if(highContrastState)
                {
                    attrs.CheckOutImageArray[index] = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/highcontrast_uncheck/c_radiobutton_highcontrast_uncheck_" + string.Format("{0:D2}", index) + ".png");
                }
            }
            // Both recognized cases keep all the images set above; only the text style adds more.
            switch (style)
            {
                case "C_RadioButton_White":
                    TNLog.I("Set C_Checkbox_White");
                    break;
                case "C_RadioButton_WhiteText":
                    TNLog.I("Set C_Checkbox_WhiteText");
                    {
                        // Four slots, one per state, in the same order as TextAttributes below: 0
                        // normal, 1 focused, 2 disabled, 3 disabled focused.
                        attrs.BackgroundImageAttributes = new ImageAttributes[4];
                        // Only slots 1 and 3 get split sizes, so the entries for the transparent
                        // normal and disabled backgrounds stay null.
                        attrs.BackgroundImageSpritSize = new float[4][];
                        attrs.BackgroundImageAttributes[0] = new ImageAttributes
                        {
                            ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_textitem/c_textitem_normal_transparentbg.png"),
                        };
                        attrs.BackgroundImageAttributes[2] = new ImageAttributes
                        {
                            ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_textitem/c_textitem_normal_transparentbg.png"),
                        };
                        attrs.BackgroundImageAttributes[1] = new ImageAttributes
                        {
                            ResourceURL = Utility.HighlightBgResource,
                        };
                        // The four split values 7, 7, 12, 12 go with the highlight background for
                        // the focused states.
                        attrs.BackgroundImageSpritSize[1] = new float[]{ 7f, 7f, 12f, 12f };
                        attrs.BackgroundImageAttributes[3] = new ImageAttributes
                        {
                            ResourceURL = Utility.HighlightBgResource,
                        };
                        attrs.BackgroundImageSpritSize[3] = new float[]{ 7f, 7f, 12f, 12f };

                        // Each state's text attributes come from FontStyle using the same style
                        // key plus a state name, enlargement and contrast flags.
                        attrs.TextAttributes = new TextAttributes[4];
                        attrs.TextAttributes[0] = FontStyle.GetAttribute(radioTextStyle, "Normal", enlargeState, enlargeType, highContrastState);
                        attrs.TextAttributes[1] = FontStyle.GetAttribute(radioTextStyle, "Focused", enlargeState, enlargeType, highContrastState);
                        attrs.TextAttributes[2] = FontStyle.GetAttribute(radioTextStyle, "Disable", enlargeState, enlargeType, highContrastState);
                        attrs.TextAttributes[3] = FontStyle.GetAttribute(radioTextStyle, "DisableFocused", enlargeState, enlargeType, highContrastState);
                        // Auto scroll is first forced off, then turned back on only when neither
                        // enlargement nor high contrast is active; this overrides whatever
                        // FontStyle returned.
                        for (int index = 0; index < 4; index++)
                        {
                            attrs.TextAttributes[index].EnableAutoScroll = false;
                            if (!enlargeState && !highContrastState)
                            {
                                attrs.TextAttributes[index].EnableAutoScroll = true;
                            }
                        }
                        // Written by index, so Padding must already hold at least four slots when
                        // the attributes object is created; the values are 12, 20, 0, 0 in order.
                        attrs.Padding[0] = 12f;
                        attrs.Padding[1] = 20f;
                        attrs.Padding[2] = 0f;
                        attrs.Padding[3] = 0f;
                        attrs.Spacing = spacing;
                    }
                    break;
                // For an unknown name the images prepared above are discarded and null is
                // returned.
                default:
                    return null;
            }
            return attrs;
        }
        #endregion public functions

    }
}
