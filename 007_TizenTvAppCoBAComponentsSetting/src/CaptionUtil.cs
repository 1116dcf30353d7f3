/*
 * Reads and writes the caption on/off value in the integer config store, converting between the
 * stored number and the CaptionOnOff enum.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public static class CaptionUtil
    {
        public static CaptionCommon.CaptionOnOff GetCurrentCaptionStatus()
        {
            int captionOnOffInt = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CaptionOnOff, out captionOnOffInt);
            FSLogger.DebugC($"captionOnOff: {captionOnOffInt}");
            // Only 0 reads as Off. Any other stored value, for example 2, is reported as On.
            if (captionOnOffInt == (int)CaptionCommon.CaptionOnOff.Off)
            {
                return CaptionCommon.CaptionOnOff.Off;
            }
            else
            {
                return CaptionCommon.CaptionOnOff.On;
            }
        }

        public static void SetCaptionConfig(CaptionCommon.CaptionOnOff captionOnOff)
        {
            FSLogger.DebugC($"Set captionOnOff: {FSLogger.GetEnumName(captionOnOff)}");
            // The enum's numeric value is stored, so Off writes 0 and On writes 1.
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.CaptionOnOff, (int)captionOnOff);
        }
    }
}
