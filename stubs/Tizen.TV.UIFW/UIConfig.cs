// Stand-in for the TV platform's Tizen.TV.UIFW.UIConfig.UIConfig: the process-wide UI configuration (pointing
// mode, scale factor) that apps set at start and components read.
namespace Tizen.TV.UIFW.UIConfig
{
    public static class UIConfig
    {
        public enum PointingMode
        {
            NATIVE_ONLY_MODE,
            KEY_POINTING_MODE,
            POINT,
            SupportMouse,
            Friendly,
            PointingModeFPS,
        }

        public static PointingMode SupportPointingMode { get; set; } = PointingMode.NATIVE_ONLY_MODE;

        public static float ScaleFactor { get; set; } = 1.0f;

        public static bool IsFullSmart { get; set; }
    }
}
