/*
 * Converts between NUI window orientations and player angles using two mirror-image lookups:
 * Landscape 0, Portrait 90, LandscapeInverse 180, PortraitInverse 270. Each of these four
 * orientations survives a round trip through both methods. Any other input is logged as an error
 * and falls back to 0 or Landscape.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Extension
{
    internal static class WindowUtil
    {

        public static int WindowOrientationToAngle(Window.WindowOrientation orientation)
        {
            // Starts at 0, so an unknown orientation returns 0 after the error log, the same
            // result as Landscape.
            int angle = 0;
            if (orientation == Window.WindowOrientation.Landscape) { // 90
                angle = 0;
            } else if (orientation == Window.WindowOrientation.Portrait) {  // 0
                angle = 90;
            } else if (orientation == Window.WindowOrientation.PortraitInverse) { // 180
                angle = 270;
            } else if (orientation == Window.WindowOrientation.LandscapeInverse) { // 270
                angle = 180;
            } else {
                ELog.E($"WindowOrientationToAngle Fail : Unknown orientation : {orientation}");
            }
            return angle;
        }

        public static Window.WindowOrientation WindowAngleToOrientation(int angle)
        {
            // Starts at Landscape, so any angle other than the four, such as 45 or -90, returns
            // Landscape after logging.
            Window.WindowOrientation orientation = Window.WindowOrientation.Landscape;
            if(angle == 0) {
                orientation = Window.WindowOrientation.Landscape;   // 90
            } else if (angle == 180) {
                orientation = Window.WindowOrientation.LandscapeInverse;   // 270
            } else if (angle == 90) {
                orientation = Window.WindowOrientation.Portrait;    // 0
            } else if (angle == 270) {
                orientation = Window.WindowOrientation.PortraitInverse;    // 180
            } else {
                ELog.E($"WindowAngleToOrientation Fail : Unknown angle : {angle}");
            }
            return orientation;
        }
    }
}
