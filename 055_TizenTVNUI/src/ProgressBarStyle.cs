/*
 * Builds the ProgressBar attribute set for a named style through a single, lazily created
 * instance. GetAttr starts from values every style shares: a horizontal direction, a translucent
 * track colour and a 0.2 disabled opacity. A switch on the style string then sets the style enum
 * and progress colour, and for some variants a buffer colour, buffering animation timings and a
 * loading image. High contrast changes colours and images only in the plain and buffering
 * variants. An unrecognized style name returns null, so callers must handle a null result.
 */
using System;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Manage the style of PregressBar.
    /// </summary>
    /// <since_tizen> 9 </since_tizen>
    internal class ProgressBarStyle : Style
    {
        /// <summary>
        /// Private so that objects can only be obtained through Instance.
        /// </summary>
        private ProgressBarStyle() {}
        /// <summary>
        /// Cached object returned by Instance; it stays null until the first read.
        /// </summary>
        private static ProgressBarStyle instance = null;

        /// <summary>
        /// Instance property of ProgressBarStyle.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public static ProgressBarStyle Instance
        {
            get
            {
                // Created on the first read; every later read returns the same object.
                if (instance == null)
                {
                    instance = new ProgressBarStyle();
                }
                return instance;
            }
        }

        #region public functions
        /// <summary>
        ///
        /// Get the attributes of ProgressBar
        /// </summary>
        /// <param name="style">The element name of style</param>
        /// <param name="newSize">The size alterd by enlargement and overlap states.</param>
        /// <param name="enlargeState">whether in Enlarge state or no.</param>
        /// <param name="enlargeType">Current enlargement type.</param>
        /// <returns>Attribute according to style.</returns>
        /// <since_tizen> 9 </since_tizen>
        internal override Control.Attributes GetAttr(string style, Tizen.NUI.Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            // Direction is fixed to horizontal here, so no style in the switch below changes it.
            ProgressBar.Attributes attrs = new ProgressBar.Attributes
            {
                Direction = ProgressBar.DirectionType.Horizontal,
            };
            TNLog.I("style = " + style + ", highContrastState = " + highContrastState + ", enlargeEnabled = " + enlargeState);

            // Track colour and disabled opacity are set before the switch, so every recognized
            // style keeps them, including recording and time-shift, which add only a style and a
            // progress colour.
            attrs.TrackColor = new Tizen.NUI.Color(0.6431373f, 0.7019608f, 0.7490196f, 0.6f);
            attrs.DisabledOpacity = 0.2f;
            // Matching is an exact, case-sensitive string comparison; a null style matches no case
            // and falls to default.
            switch (style)
            {
                case "C_ProgressBar_White":
                    attrs.style = ProgressBar.Style.White;
                    // Normal mode uses a teal progress colour with a matching 0.3-alpha buffer;
                    // high contrast replaces both with one colour at full and 0.3 alpha.
                    if(!highContrastState)
                    {
                        attrs.ProgressColor = new Tizen.NUI.Color(0.1803922f, 0.6901961f, 0.7843137f, 1f);
                        // Channels are written as 0-255 values divided by 255, so 152/255 is about
                        // 0.596 and 180/255 about 0.706; the 0.3 alpha keeps the buffer fainter
                        // than the opaque progress fill.
                        attrs.BufferColor = new Tizen.NUI.Color(0/255.0f,152.0f/255.0f,180.0f/255.0f,0.3f);
                    }
                    else
                    {
                        attrs.ProgressColor = new Tizen.NUI.Color(0.972549f, 0.9882353f, 0.007843138f, 1f);  // "248 252 2"
                        attrs.BufferColor = new Tizen.NUI.Color(0.972549f, 0.9882353f, 0.007843138f, 0.3f);
                    }
                    break;
                case "C_ProgressBar_WhiteBuffering":
                    attrs.style = ProgressBar.Style.WhiteBuffering;
                    // Buffering variants add an animation whose values pass unchanged to
                    // ProgressBar: part durations 167 and 16400, an X offset of 1127.4 and an
                    // opacity range from 0 to 1. The black buffering case repeats exactly these
                    // values.
                    attrs.AnimationAttrs = new ProgressBar.AnimationAttributes
                    {
                        Part1Duration = 167,
                        Part2Duration = 16400,
                        OffsetX = 1127.4f,
                        OpacityMin = 0f,
                        OpacityMax = 1f,
                    };
                    if(!highContrastState)
                    {
                        attrs.ProgressColor = new Tizen.NUI.Color(0.1803922f, 0.6901961f, 0.7843137f, 1f);
                        attrs.BufferColor = new Tizen.NUI.Color(0/255.0f,152.0f/255.0f,180.0f/255.0f,0.3f);
                        // The path is resolved by ResourceUtility against the common resource
                        // folder; the high-contrast branch below points at a separate buffering
                        // image.
                        attrs.LoadingImageURL = ResourceUtility.GetCommonResourcePath("component/c_progressbar/c_progressbar_white_buffering.png");
                    }
                    else
                    {
                        attrs.ProgressColor =new Tizen.NUI.Color(0.972549f, 0.9882353f, 0.007843138f, 1f);  // "248 252 2"
                        attrs.BufferColor =new Tizen.NUI.Color(0.972549f, 0.9882353f, 0.007843138f, 0.3f);
                        attrs.LoadingImageURL = ResourceUtility.GetCommonResourcePath("component/c_progressbar/c_progressbar_highcontrast_buffering.png");
                    }
                    break;
                case "C_ProgressBar_WhiteRecording":
                    attrs.style = ProgressBar.Style.WhiteRecording;
                    // Recording sets no buffer colour and has no high-contrast branch; 241/255,
                    // 61/255, 61/255 gives roughly 0.945, 0.239, 0.239 at full alpha.
                    attrs.ProgressColor = new Tizen.NUI.Color(241.0f/255.0f,61.0f/255.0f,61.0f/255.0f,1f);
                    break;
                case "C_ProgressBar_WhiteTimeShift":
                    attrs.style = ProgressBar.Style.WhiteTimeShift;
                    // Time-shift follows the recording pattern: 78/255, 197/255, 66/255 is about
                    // 0.306, 0.773, 0.259, with the same colour in both contrast modes.
                    attrs.ProgressColor = new Tizen.NUI.Color(78.0f/255.0f,197.0f/255.0f,66.0f/255.0f,1f);
                    break;
                case "C_ProgressBar_Black":
                    attrs.style = ProgressBar.Style.Black;
                    if(!highContrastState)
                    {
                        // Black styles use opaque white progress and a 0.3-alpha white buffer
                        // outside high contrast.
                        attrs.ProgressColor =new Tizen.NUI.Color(1f, 1f, 1f, 1f);  // "255 255 255"
                        attrs.BufferColor = new Tizen.NUI.Color(1f, 1f, 1f, 0.3f);
                    }
                    else
                    {
                        attrs.ProgressColor =new Tizen.NUI.Color(0.972549f, 0.9882353f, 0.007843138f, 1f);  // "248 252 2"
                        attrs.BufferColor =new Tizen.NUI.Color(0.972549f, 0.9882353f, 0.007843138f, 0.3f);
                    }
                    break;
                case "C_ProgressBar_BlackBuffering":
                    attrs.style = ProgressBar.Style.BlackBuffering;
                    attrs.AnimationAttrs = new ProgressBar.AnimationAttributes
                    {
                        Part1Duration = 167,
                        Part2Duration = 16400,
                        OffsetX = 1127.4f,
                        OpacityMin = 0f,
                        OpacityMax = 1f,
                    };
                    if(!highContrastState)
                    {
                        attrs.ProgressColor =new Tizen.NUI.Color(1f, 1f, 1f, 1f);  // "255 255 255"
                        attrs.BufferColor = new Tizen.NUI.Color(1f, 1f, 1f, 0.3f);
                        // In normal mode black buffering uses the same white buffering image, so
                        // it differs from the white buffering style only in colours.
                        attrs.LoadingImageURL = ResourceUtility.GetCommonResourcePath("component/c_progressbar/c_progressbar_white_buffering.png");
                    }
                    else
                    {
                        attrs.ProgressColor =new Tizen.NUI.Color(0.972549f, 0.9882353f, 0.007843138f, 1f);  // "248 252 2"
                        attrs.BufferColor =new Tizen.NUI.Color(0.972549f, 0.9882353f, 0.007843138f, 0.3f);
                        attrs.LoadingImageURL = ResourceUtility.GetCommonResourcePath("component/c_progressbar/c_progressbar_highcontrast_buffering.png");

                    }
                    break;
                case "C_ProgressBar_BlackRecording":
                    attrs.style = ProgressBar.Style.BlackRecording;
                    attrs.ProgressColor = new Tizen.NUI.Color(241.0f/255.0f,61.0f/255.0f,61.0f/255.0f,1f);
                    break;
                case "C_ProgressBar_BlackTimeShift":
                    attrs.style = ProgressBar.Style.BlackTimeShift;
                    attrs.ProgressColor = new Tizen.NUI.Color(78.0f/255.0f,197.0f/255.0f,66.0f/255.0f,1f);
                    break;
                // For an unknown name the attributes built so far are discarded and null is
                // returned.
                default:
                    return null;
            }
            return attrs;
        }
        #endregion public functions

    }
}
