/*
 * Shared constants: the log tag, FHD and UHD sizes, a period value, and frame ids used to tell
 * show completion from hide completion.
 */
namespace Tizen.TV.System.PAM
{
    internal class Define
    {
        public static readonly string LogTag = "PAM";
        public static readonly int SizeFHDHeight = 1080;
        public static readonly int SizeFHDWidth = 1920;
        public static readonly int SizeUHDHeight = 2160;
        public static readonly int SizeUHDWidth = 3840;
        public static readonly uint Period = 16;

        public enum FrameId
        {
            ShowFinished = 0,
            HideFinished = 1,
        }
    }
}
