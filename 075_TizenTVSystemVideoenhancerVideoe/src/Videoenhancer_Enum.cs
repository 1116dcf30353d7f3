/// @namespace Tizen.TV.System.Videoenhancer
namespace Tizen.TV.System.Videoenhancer.VideoenhancerEnum
{
    /// <summary>
    /// VEPPI_Life_Style_Level_k
    /// </summary>
    public enum VEPPILifeStyleLux_k
    {
        /// <summary>
        /// UNDEFINE sits at -1 so that the numbered levels count from zero: LEVEL_0 is 0 and
        /// LEVEL_12 is 12.
        /// </summary>
        VE_LIFESTYLE_LUX_LEVEL_UNDEFINE = -1,
        VE_LIFESTYLE_LUX_LEVEL_0,
        VE_LIFESTYLE_LUX_LEVEL_1,
        VE_LIFESTYLE_LUX_LEVEL_2,
        VE_LIFESTYLE_LUX_LEVEL_3,
        VE_LIFESTYLE_LUX_LEVEL_4,
        VE_LIFESTYLE_LUX_LEVEL_5,
        VE_LIFESTYLE_LUX_LEVEL_6,
        VE_LIFESTYLE_LUX_LEVEL_7,
        VE_LIFESTYLE_LUX_LEVEL_8,
        VE_LIFESTYLE_LUX_LEVEL_9,
        VE_LIFESTYLE_LUX_LEVEL_10,
        VE_LIFESTYLE_LUX_LEVEL_11,
        VE_LIFESTYLE_LUX_LEVEL_12,
        /// <summary>
        /// Takes the next implicit value, 13, which LEVEL_13 below also sets explicitly, so MAX and
        /// LEVEL_13 are the same value and a switch or comparison cannot tell them apart; ToString
        /// on 13 may return either name.
        /// </summary>
        VE_LIFESTYLE_LUX_LEVEL_MAX,
        /// <summary>
        /// Setting 13 here continues the sequence past MAX, so LEVEL_14 through LEVEL_20 take the
        /// values 14 to 20.
        /// </summary>
        VE_LIFESTYLE_LUX_LEVEL_13 = 13,
        VE_LIFESTYLE_LUX_LEVEL_14,
        VE_LIFESTYLE_LUX_LEVEL_15,
        VE_LIFESTYLE_LUX_LEVEL_16,
        VE_LIFESTYLE_LUX_LEVEL_17,
        VE_LIFESTYLE_LUX_LEVEL_18,
        VE_LIFESTYLE_LUX_LEVEL_19,
        VE_LIFESTYLE_LUX_LEVEL_20,
        /// <summary>
        /// Follows LEVEL_20 and so equals 21, one above the last numbered level.
        /// </summary>
        VE_LIFESTYLE_LUX_LEVEL_FRAME_MAX
    }
    /// <summary>
    /// VEPPI_Life_Style_Type_k
    /// </summary>
    public enum VEPPILifeStyleType_k
    {
        /* off */
        VE_LIFESTYLE_OFF = 0,
        /* ambient */
        VE_LIFESTYLE_AMBIENT,
        /* frame */
        VE_LIFESTYLE_FRAME
    }
    /// <summary>
    /// VEPPI_ColorSensor_Info_t
    /// </summary>
    public struct VEPPIColorSensorInfo_t
    {
        /// <summary>
        /// Each field is a plain int with no range check in this struct; a default instance holds
        /// zero in all eight.
        /// </summary>
        public int iRedADC;
        public int iGreenADC;
        public int iBlueADC;
        public int iWhiteADC;
        public int iIRADC;
        public int iLux;
        public int iCCT;
        public int iDetectIC;

        /// <summary>
        /// Takes the eight values in field order and copies each into the field of the same name;
        /// the parameters shadow the fields, which is why each assignment goes through this.
        /// </summary>
        public VEPPIColorSensorInfo_t(int iRedADC, int iGreenADC, int iBlueADC, int iWhiteADC, int iIRADC, int iLux, int iCCT, int iDetectIC)
        {
            this.iRedADC = iRedADC;
            this.iGreenADC = iGreenADC;
            this.iBlueADC = iBlueADC;
            this.iWhiteADC = iWhiteADC;
            this.iIRADC = iIRADC;
            this.iLux = iLux;
            this.iCCT = iCCT;
            this.iDetectIC = iDetectIC;
        }
    }
    /// <summary>
    /// VEPPI_Option_Type_k
    /// </summary>
    public enum VEPPIOptionType_k
    {
        /* Select Panel */
        VE_OPTION_TYPE_PANEL = 0,
        /* Select display refresh rate */
        VE_OPTION_TYPE_VFREQ,
        /* Select Panel Sync type */
        VE_OPTION_TYPE_PANEL_SYNC,
        /* Select aspect ratio */
        VE_OPTION_TYPE_ASPECT_RATIO,
        /* Select pixel ratio */
        VE_OPTION_TYPE_PIXEL_RATIO,
        /* Select FRC mode */
        VE_OPTION_TYPE_FRC,
        /* 2D/3D support function */
        VE_OPTION_TYPE_SUPPORT_3D_EFFECT
    }
    /// <summary>
    /// VEPPI_FRC_Pattern_Type_k
    /// </summary>
    public enum VEPPIFRCPatternType_k
    {
        /* FRC Pre-Pattern */
        VE_FRC_PRE_PATTERN = 0,
        /* FRC Post-Pattern */
        VE_FRC_POST_PATTERN = 1,
        /* FRC Stop-Pattern */
        VE_FRC_STOP_PATTERN = 2,
    }
    /// <summary>
    /// VEPPI_Panel_Aging_Pattern_k
    /// </summary>
    public enum VEPPIPanelAgingPattern_k
    {
        /// <summary>
        /// NONE is zero, so a default value of this enum means no pattern; the colors follow as 1
        /// to 4 and SCROLLING is 5.
        /// </summary>
        VE_AGING_PATTERN_NONE = 0,
        VE_AGING_PATTERN_RED,
        VE_AGING_PATTERN_GREEN,
        VE_AGING_PATTERN_BLUE,
        VE_AGING_PATTERN_WHITE,
        VE_AGING_PATTERN_SCROLLING
    }
}
