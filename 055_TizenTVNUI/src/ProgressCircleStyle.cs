/*
 * Builds ProgressCircle attributes for six named styles through a single, lazily created instance:
 * white and black families, each in small, medium and large sizes. GetAttr allocates an empty
 * image list and sets a text scale ratio of 1.2 when enlargement is on, otherwise 1.0. It then
 * dispatches on the style string to one private helper, which writes the font family, scaled point
 * size, text colour and 101 animation frame paths into the shared attributes object. Each helper
 * picks a normal or high-contrast frame set. The white and black helpers of one size share the
 * same high-contrast frames and white text. An unknown style returns null.
 */
using System.Collections.Generic;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Manage the style of ProgressCircle.
    /// </summary>
    /// <since_tizen> 9 </since_tizen>
    internal class ProgressCircleStyle : Style
    {
        /// <summary>
        /// Private so that objects can only be obtained through Instance.
        /// </summary>
        private ProgressCircleStyle() { }
        /// <summary>
        /// Cached object returned by Instance; it stays null until the first read.
        /// </summary>
        private static ProgressCircleStyle instance = null;

        /// <summary>
        /// Instance property of ProgressCircleStyle.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public static ProgressCircleStyle Instance
        {
            get
            {
                // Created on the first read; every later read returns the same object.
                if (instance == null)
                {
                    instance = new ProgressCircleStyle();
                }
                return instance;
            }
        }

        /// <summary>
        /// Get attributes for C_ProgressCircle_WhiteSmall
        /// </summary>
        /// <param name="enlargeRatio">Current enlargement ratio.</param>
        /// <param name="highContrastState">Whether in high contrast state or no.</param>
        /// <param name="attr">the attributes.</param>
        /// <since_tizen> 9 </since_tizen>
        private void GetAttrForWhiteSmall(float enlargeRatio, bool highContrastState, ref ProgressCircle.Attributes attr)
        {
            // Small size uses a base of 20 and only PointSize scales, so enlargement gives 20 *
            // 1.2 = 24 while the font family string stays unchanged.
            attr.TextAttrs.FontFamily = "QuavilorOne600 20px";
            attr.TextAttrs.PointSize = 20 * enlargeRatio;                                 //Text size : 20px
            // Normal mode pairs dark 17/255 grey text with the white small frames; high contrast
            // switches to white text and the highcontrast_circle_progress_s frames.
            if(!highContrastState)
            {
                attr.TextAttrs.TextColor = new Tizen.NUI.Color(17.0f/255.0f,17.0f/255.0f,17.0f/255.0f,1.0f);            //Text color : 17 17 17
                // Appends 101 paths for indices 0 through 100 inclusive, so each frame's list
                // position equals the count used to build its name.
                for (int count = 0; count < 101; count++)
                {
                    // Indices below 100 use a two-digit pad and 100 uses three, giving names _00,
                    // _01 … _99, _100; the three-digit pattern alone would turn 5 into _005
                    // instead of _05.
                    if (count < 100)
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/circle_progress_s/circle_progress_whites_"
                                               + string.Format("{0:00}", count) + ".png"));
                    }
                    else
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/circle_progress_s/circle_progress_whites_"
                                               + string.Format("{0:000}", count) + ".png"));
                    }
                    // Reads back the entry just added at position count, which holds only because
                    // GetAttr passes in a freshly created, empty list.
                    TNLog.D("image index = " + count + ", path:" + attr.ImageList[count] + ";");
                }
            }
            else
            {
                // High contrast uses opaque white text in every size and family.
                attr.TextAttrs.TextColor = new Tizen.NUI.Color(1.0f,1.0f,1.0f,1.0f);            //Text color : 255 255 255
                for (int count = 0; count < 101; count++)
                {
                    if (count < 100)
                    {
                        // The high-contrast small frames use the same 0 to 100 numbering and
                        // padding rule as the normal set.
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/highcontrast_circle_progress_s/circle_progress_highcontrasts_"
                                               + string.Format("{0:00}", count) + ".png"));
                    }
                    else
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/highcontrast_circle_progress_s/circle_progress_highcontrasts_"
                                               + string.Format("{0:000}", count) + ".png"));
                    }
                    TNLog.D("image index = " + count + ", path:" + attr.ImageList[count] + ";");
                }
            }
        }

        /// <summary>
        /// Get attributes for C_ProgressCircle_WhiteMedium
        /// </summary>
        /// <param name="enlargeRatio">Current enlargement ratio.</param>
        /// <param name="highContrastState">Whether in high contrast state or no.</param>
        /// <param name="attr">the attributes.</param>
        /// <since_tizen> 9 </since_tizen>
        private void GetAttrForWhiteMedium(float enlargeRatio, bool highContrastState, ref ProgressCircle.Attributes attr)
        {
            // Medium size uses a base of 26, so enlargement gives 26 * 1.2 = 31.2 points.
            attr.TextAttrs.FontFamily = "QuavilorOne600 26px";
            attr.TextAttrs.PointSize = 26 * enlargeRatio;                                 //Text size : 26px
            if(!highContrastState)
            {
                attr.TextAttrs.TextColor = new Tizen.NUI.Color(17.0f/255.0f,17.0f/255.0f,17.0f/255.0f,1.0f);            //Text color : 17 17 17
                // Same 101-frame loop as the small helper, but drawing from the white medium frame
                // folder.
                for (int count = 0; count < 101; count++)
                {
                    if (count < 100)
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/circle_progress_m/circle_progress_whitem_"
                                               + string.Format("{0:00}", count) + ".png"));
                    }
                    else
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/circle_progress_m/circle_progress_whitem_"
                                               + string.Format("{0:000}", count) + ".png"));
                    }
                    // The index lookup relies on the list being empty on entry, as in the small
                    // helper.
                    TNLog.D("image index = " + count + ", path:" + attr.ImageList[count] + ";");
                }
            }
            else
            {
                attr.TextAttrs.TextColor = new Tizen.NUI.Color(1.0f,1.0f,1.0f,1.0f);            //Text color : 255 255 255
                for (int count = 0; count < 101; count++)
                {
                    if (count < 100)
                    {
                        // These high-contrast medium frames are the same set the black medium
                        // helper uses.
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/highcontrast_circle_progress_m/circle_progress_highcontrastm_"
                                               + string.Format("{0:00}", count) + ".png"));
                    }
                    else
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/highcontrast_circle_progress_m/circle_progress_highcontrastm_"
                                               + string.Format("{0:000}", count) + ".png"));
                    }
                    TNLog.D("image index = " + count + ", path:" + attr.ImageList[count] + ";");
                }
            }
        }

        /// <summary>
        /// Get attributes for C_ProgressCircle_WhiteLarge
        /// </summary>
        /// <param name="enlargeRatio">Current enlargement ratio.</param>
        /// <param name="highContrastState">Whether in high contrast state or no.</param>
        /// <param name="attr">the attributes.</param>
        /// <since_tizen> 9 </since_tizen>
        private void GetAttrForWhiteLarge(float enlargeRatio, bool highContrastState, ref ProgressCircle.Attributes attr)
        {
            // Large size uses a base of 30, so enlargement gives 30 * 1.2 = 36 points.
            attr.TextAttrs.FontFamily = "QuavilorOne600 30px";
            attr.TextAttrs.PointSize = 30 * enlargeRatio;                                 //Text size : 30px
            if(!highContrastState)
            {
                attr.TextAttrs.TextColor = new Tizen.NUI.Color(17.0f/255.0f,17.0f/255.0f,17.0f/255.0f,1.0f);            //Text color : 17 17 17
                // Same 101-frame loop as the other sizes, but drawing from the white large frame
                // folder.
                for (int count = 0; count < 101; count++)
                {
                    if (count < 100)
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/circle_progress_l/circle_progress_whitel_"
                                               + string.Format("{0:00}", count) + ".png"));
                    }
                    else
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/circle_progress_l/circle_progress_whitel_"
                                               + string.Format("{0:000}", count) + ".png"));
                    }
                    TNLog.D("image index = " + count + ", path:" + attr.ImageList[count] + ";");
                }
            }
            else
            {
                attr.TextAttrs.TextColor = new Tizen.NUI.Color(1.0f,1.0f,1.0f,1.0f);            //Text color : 255 255 255
                for (int count = 0; count < 101; count++)
                {
                    if (count < 100)
                    {
                        // These high-contrast large frames are the same set the black large helper
                        // uses.
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/highcontrast_circle_progress_l/circle_progress_highcontrastl_"
                                               + string.Format("{0:00}", count) + ".png"));
                    }
                    else
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/highcontrast_circle_progress_l/circle_progress_highcontrastl_"
                                               + string.Format("{0:000}", count) + ".png"));
                    }
                    TNLog.D("image index = " + count + ", path:" + attr.ImageList[count] + ";");
                }
            }
        }

        /// <summary>
        /// Get attributes for C_ProgressCircle_BlackSmall
        /// </summary>
        /// <param name="enlargeRatio">Current enlargement ratio.</param>
        /// <param name="highContrastState">Whether in high contrast state or no.</param>
        /// <param name="attr">the attributes.</param>
        /// <since_tizen> 9 </since_tizen>
        private void GetAttrForBlackSmall(float enlargeRatio, bool highContrastState, ref ProgressCircle.Attributes attr)
        {
            // Black small has the same font and base size as white small; only the normal-mode
            // text colour and the frame folder differ.
            attr.TextAttrs.FontFamily = "QuavilorOne600 20px";
            attr.TextAttrs.PointSize = 20 * enlargeRatio;                                 //Text size : 20px
            if(!highContrastState)
            {
                // Light 237/255 grey text, about 0.929 per channel, in place of the dark grey used
                // by the white family.
                attr.TextAttrs.TextColor = new Tizen.NUI.Color(237.0f/255.0f,237.0f/255.0f,237.0f/255.0f,1.0f);            //Text color : 237 237 237
                for (int count = 0; count < 101; count++)
                {
                    if (count < 100)
                    {
                        // Normal-mode frames come from the black small folder, with the same 0 to
                        // 100 numbering and two- or three-digit padding.
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/circle_progress_black_s/circle_progress_blacks_"
                                               + string.Format("{0:00}", count) + ".png"));
                    }
                    else
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/circle_progress_black_s/circle_progress_blacks_"
                                               + string.Format("{0:000}", count) + ".png"));
                    }
                    TNLog.D("image index = " + count + ", path:" + attr.ImageList[count] + ";");
                }
            }
            else
            {
                // High contrast falls back to the same white text and
                // highcontrast_circle_progress_s frames as GetAttrForWhiteSmall, so the white and
                // black small styles get identical results in that mode.
                attr.TextAttrs.TextColor = new Tizen.NUI.Color(1.0f,1.0f,1.0f,1.0f);            //Text color : 255 255 255
                for (int count = 0; count < 101; count++)
                {
                    if (count < 100)
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/highcontrast_circle_progress_s/circle_progress_highcontrasts_"
                                               + string.Format("{0:00}", count) + ".png"));
                    }
                    else
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/highcontrast_circle_progress_s/circle_progress_highcontrasts_"
                                               + string.Format("{0:000}", count) + ".png"));
                    }
                    TNLog.D("image index = " + count + ", path:" + attr.ImageList[count] + ";");
                }
            }
        }
        /// <summary>
        /// Get attributes for C_ProgressCircle_BlackMedium
        /// </summary>
        /// <param name="enlargeRatio">Current enlargement ratio.</param>
        /// <param name="highContrastState">Whether in high contrast state or no.</param>
        /// <param name="attr">the attributes.</param>
        /// <since_tizen> 9 </since_tizen>
        private void GetAttrForBlackMedium(float enlargeRatio, bool highContrastState, ref ProgressCircle.Attributes attr)
        {
            // Black medium mirrors white medium's 26-point base and ratio scaling.
            attr.TextAttrs.FontFamily = "QuavilorOne600 26px";
            attr.TextAttrs.PointSize = 26 * enlargeRatio;                                 //Text size : 26px
            if(!highContrastState)
            {
                attr.TextAttrs.TextColor = new Tizen.NUI.Color(237.0f/255.0f,237.0f/255.0f,237.0f/255.0f,1.0f);            //Text color : 237 237 237
                for (int count = 0; count < 101; count++)
                {
                    if (count < 100)
                    {
                        // Normal-mode frames come from the black medium folder.
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/circle_progress_black_m/circle_progress_blackm_"
                                               + string.Format("{0:00}", count) + ".png"));
                    }
                    else
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/circle_progress_black_m/circle_progress_blackm_"
                                               + string.Format("{0:000}", count) + ".png"));
                    }
                    TNLog.D("image index = " + count + ", path:" + attr.ImageList[count] + ";");
                }
            }
            else
            {
                // High contrast reuses the white medium helper's high-contrast text colour and
                // frame set.
                attr.TextAttrs.TextColor = new Tizen.NUI.Color(1.0f,1.0f,1.0f,1.0f);            //Text color : 255 255 255
                for (int count = 0; count < 101; count++)
                {
                    if (count < 100)
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/highcontrast_circle_progress_m/circle_progress_highcontrastm_"
                                               + string.Format("{0:00}", count) + ".png"));
                    }
                    else
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/highcontrast_circle_progress_m/circle_progress_highcontrastm_"
                                               + string.Format("{0:000}", count) + ".png"));
                    }
                    TNLog.D("image index = " + count + ", path:" + attr.ImageList[count] + ";");
                }
            }
        }

        /// <summary>
        /// Get attributes for C_ProgressCircle_BlackLarge
        /// </summary>
        /// <param name="enlargeRatio">Current enlargement ratio.</param>
        /// <param name="highContrastState">Whether in high contrast state or no.</param>
        /// <param name="attr">the attributes.</param>
        /// <since_tizen> 9 </since_tizen>
        private void GetAttrForBlackLarge(float enlargeRatio, bool highContrastState, ref ProgressCircle.Attributes attr)
        {
            // Black large mirrors white large's 30-point base and ratio scaling.
            attr.TextAttrs.FontFamily = "QuavilorOne600 30px";
            attr.TextAttrs.PointSize = 30 * enlargeRatio;                                 //Text size : 30px
            if(!highContrastState)
            {
                attr.TextAttrs.TextColor = new Tizen.NUI.Color(237.0f/255.0f,237.0f/255.0f,237.0f/255.0f,1.0f);            //Text color : 237 237 237
                for (int count = 0; count < 101; count++)
                {
                    if (count < 100)
                    {
                        // Normal-mode frames come from the black large folder.
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/circle_progress_black_l/circle_progress_blackl_"
                                               + string.Format("{0:00}", count) + ".png"));
                    }
                    else
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/circle_progress_black_l/circle_progress_blackl_"
                                               + string.Format("{0:000}", count) + ".png"));
                    }
                    TNLog.D("image index = " + count + ", path:" + attr.ImageList[count] + ";");
                }
            }
            else
            {
                // High contrast reuses the white large helper's high-contrast text colour and
                // frame set.
                attr.TextAttrs.TextColor = new Tizen.NUI.Color(1.0f,1.0f,1.0f,1.0f);            //Text color : 255 255 255
                for (int count = 0; count < 101; count++)
                {
                    if (count < 100)
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/highcontrast_circle_progress_l/circle_progress_highcontrastl_"
                                               + string.Format("{0:00}", count) + ".png"));
                    }
                    else
                    {
                        attr.ImageList.Add(ResourceUtility.GetCommonResourcePath(
                                               "component/c_progresscircle/highcontrast_circle_progress_l/circle_progress_highcontrastl_"
                                               + string.Format("{0:000}", count) + ".png"));
                    }
                    TNLog.D("image index = " + count + ", path:" + attr.ImageList[count] + ";");
                }
            }
        }

        #region public functions
        /// <summary>
        /// Get the attributes of ProgressCircle
        /// </summary>
        /// <param name="style">The element name of style</param>
        /// <param name="newSize">The size alterd by enlargement and overlap states.</param>
        /// <param name="enlargeState">whether in Enlargement state or no.</param>
        /// <param name="enlargeType">Current enlargement type.</param>
        /// <since_tizen> 9 </since_tizen>
        internal override Control.Attributes GetAttr(string style, Tizen.NUI.Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            // A new object is made on every call; the helper fills it through ref and the same
            // object is returned, so no attribute state is kept between calls.
            ProgressCircle.Attributes attrs = new ProgressCircle.Attributes();
            TNLog.D("GetAttr(), style = " + style + ", enlargeEnabled = " + enlargeState + ", highContrastState = " + highContrastState);
            // Must exist before dispatch: every helper calls Add on it and then indexes it by loop
            // count, which assumes it starts empty.
            attrs.ImageList = new List<string>();
            // The ratio has only two values and depends on enlargeState alone.
            float ratio = 1.0f;
            if(enlargeState)
            {
                ratio = 1.2f;
            }
            // Exact string match; a null or unknown name goes to default.
            switch (style)
            {
                case "C_ProgressCircle_WhiteSmall":
                    GetAttrForWhiteSmall(ratio, highContrastState, ref attrs);
                    break;
                case "C_ProgressCircle_WhiteMedium":
                    GetAttrForWhiteMedium(ratio, highContrastState, ref attrs);
                    break;
                case "C_ProgressCircle_WhiteLarge":
                    GetAttrForWhiteLarge(ratio, highContrastState, ref attrs);
                    break;
                case "C_ProgressCircle_BlackSmall":
                    GetAttrForBlackSmall(ratio, highContrastState, ref attrs);
                    break;
                case "C_ProgressCircle_BlackMedium":
                    GetAttrForBlackMedium(ratio, highContrastState, ref attrs);
                    break;
                case "C_ProgressCircle_BlackLarge":
                    GetAttrForBlackLarge(ratio, highContrastState, ref attrs);
                    break;
                // For an unknown name the allocated attributes and empty list are discarded and
                // null is returned.
                default:
                    return null;
            }
            return attrs;
        }

        #endregion public functions
    }
}
