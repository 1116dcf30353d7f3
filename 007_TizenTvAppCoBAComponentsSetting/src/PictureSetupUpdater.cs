/*
 * Tracks which picture setup items (brightness, contrast, sharpness, color, tint) are enabled,
 * keeps those flags in shared static fields, reads and writes the item values through Avocd in
 * picture-mode save scope, and publishes the enable flags to Vdb. UpdateEnableStatus asks
 * CompSettingEnableChecker about each item, switching to the auto keys in AI custom picture mode.
 * It then folds the results into flagEnable and calls UpdateVdbData. GetMenuPictureEnable only
 * returns the cached fields, so it reflects the last UpdateEnableStatus call that got past its
 * checks. Backlight support is read from system config once and then cached.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Common = Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public static class PictureSetupUpdater
    {
        /// <summary>
        /// Cache behind FlagBackLightSupport, null until the first read. If the config read throws
        /// before assignment it stays null, so the next access tries again.
        /// </summary>
        private static global::System.Nullable<bool> isBackLightSupport = null;

        /// <summary>
        /// Summary flag set by UpdateEnableStatus: true only when expert setting is enabled and at
        /// least one of the five items is enabled.
        /// </summary>
        public static bool flagEnable = false;
        public static bool expertSettingEnable = false;

        public static bool brightnessEnable = false;
        public static bool contrastEnable = false;
        public static bool sharpnessEnable = false;
        public static bool colorEnable = false;
        public static bool tintEnable = false;

        /// <summary>
        /// The visibility flags start true and, within this class, are only read, for logging in
        /// UpdateVisibleStatus.
        /// </summary>
        public static bool flagVisible = true;
        public static bool expertSettingVisible = true;
        public static bool brightnessVisible = true;
        public static bool contrastVisible = true;
        public static bool sharpnessVisible = true;
        public static bool colorVisible = true;
        public static bool tintVisible = true;

        public enum Type
        {
            Brightness,
            Contrast,
            Sharpness,
            Color,
            Tint
        };

        /// <summary>
        /// Brightness is read as the backlight level into an int. The other four are read as a byte
        /// and widened, so they fall in 0–255. An unrecognised type yields 0.
        /// </summary>
        public static int GetValue(Type type)
        {
            int backlight;
            byte value;

            switch (type)
            {
                case Type.Brightness:
                    Tizen.TV.System.Avoc.Avocd.AvocGetBacklight(out backlight, Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee.AvocSavePictureMode);
                    return backlight;
                case Type.Contrast:
                    Tizen.TV.System.Avoc.Avocd.AvocGetContrast(out value, Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee.AvocSavePictureMode);
                    return value;
                case Type.Sharpness:
                    Tizen.TV.System.Avoc.Avocd.AvocGetSharpness(out value, Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee.AvocSavePictureMode);
                    return value;
                case Type.Color:
                    Tizen.TV.System.Avoc.Avocd.AvocGetColorStrength(out value, Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee.AvocSavePictureMode);
                    return value;
                case Type.Tint:
                    Tizen.TV.System.Avoc.Avocd.AvocGetColorTint(out value, Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee.AvocSavePictureMode);
                    return value;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Every type except Brightness is narrowed with an unchecked byte cast, so out-of-range
        /// input wraps: 300 becomes 44 and -1 becomes 255. Brightness passes the int through
        /// unchanged.
        /// </summary>
        public static void SetValue(Type type, int value)
        {
            string typeName = Common.FSLogger.GetEnumName(type);
            Common.FSLogger.InfoC($"SetValue {typeName} {value}");

            switch (type)
            {
                case Type.Brightness:
                    Tizen.TV.System.Avoc.Avocd.AvocSetBacklight(value, Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee.AvocSavePictureMode);
                    break;
                case Type.Contrast:
                    Tizen.TV.System.Avoc.Avocd.AvocSetContrast((byte)value, Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee.AvocSavePictureMode);
                    break;
                case Type.Sharpness:
                    Tizen.TV.System.Avoc.Avocd.AvocSetSharpness((byte)value, Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee.AvocSavePictureMode);
                    break;
                case Type.Color:
                    Tizen.TV.System.Avoc.Avocd.AvocSetColorStrength((byte)value, Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee.AvocSavePictureMode);
                    break;
                case Type.Tint:
                    Tizen.TV.System.Avoc.Avocd.AvocSetColorTint((byte)value, Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee.AvocSavePictureMode);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only logs the current visibility flags; it changes no state.
        /// </summary>
        public static void UpdateVisibleStatus()
        {
            Common.FSLogger.ErrorC($"flagVisible: {(flagVisible ? "T" : "F")}, expertSettingVisible: {(expertSettingVisible ? "T" : "F")}, brightnessVisible: {(brightnessVisible ? "T" : "F")}, contrastVisible: {(contrastVisible ? "T" : "F")}");
            Common.FSLogger.ErrorC($"sharpnessVisible: {(sharpnessVisible ? "T" : "F")}, colorVisible: {(colorVisible ? "T" : "F")}, tintVisible: {(tintVisible ? "T" : "F")}");
        }

        public static void UpdateEnableStatus()
        {
            bool isAICustomPictureMode = PictureModeCommon.IsAICustomPictureMode();
            // Brightness uses its auto key only in AI custom picture mode when standard backlight
            // is not supported. Contrast and color switch to their auto keys on AI custom mode
            // alone.
            bool flagBrightnessAuto = isAICustomPictureMode && FlagBackLightSupport == false;
            bool flagFailed = false;
            // The else-if chain and the || group stop at the first call that returns false. Each
            // call that ran has already written its static field through the out parameter. Fields
            // whose calls were skipped keep their earlier values, so a failure can leave a mix of
            // new and old flags.
            if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(flagBrightnessAuto ? CompSettingEnableChecker.BRIGHTNESS_AUTO : CompSettingEnableChecker.BRIGHTNESS, out brightnessEnable))
            {
                flagFailed = true;
            }
            else if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(isAICustomPictureMode ? CompSettingEnableChecker.CONTRAST_AUTO : CompSettingEnableChecker.CONTRAST, out contrastEnable))
            {
                flagFailed = true;
            }
            else if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(isAICustomPictureMode ? CompSettingEnableChecker.COLOR_AUTO : CompSettingEnableChecker.COLOR, out colorEnable))
            {
                flagFailed = true;
            }
            else if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.PICTURE_EXPERT_SETTING, out expertSettingEnable) ||
                !Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.SHARPNESS, out sharpnessEnable) ||
                !Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.TINT, out tintEnable))
            {
                flagFailed = true;
            }

            // On any failure, flagEnable is not recomputed and Vdb is not written, so both keep
            // their previous state.
            if (flagFailed)
            {
                Common.FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return;
            }

            // Example: brightness, contrast, sharpness and color all false and tint true gives
            // true after the next line. The expert setting then gates the result: with
            // expertSettingEnable false the final flagEnable is false whatever the items say.
            flagEnable = !(!brightnessEnable && !contrastEnable && !sharpnessEnable && !colorEnable);
            flagEnable = flagEnable || tintEnable;
            flagEnable = flagEnable && expertSettingEnable;
            Common.FSLogger.ErrorC($"flagEnable: {(flagEnable ? "T" : "F")}, expertSettingEnable: {(expertSettingEnable ? "T" : "F")}, brightnessEnable: {(brightnessEnable ? "T" : "F")}, contrastEnable: {(contrastEnable ? "T" : "F")}");
            Common.FSLogger.ErrorC($"sharpnessEnable: {(sharpnessEnable ? "T" : "F")}, colorEnable: {(colorEnable ? "T" : "F")}, tintEnable: {(tintEnable ? "T" : "F")}");

            UpdateVdbData();
        }

        /// <summary>
        /// Stores each of the five item flags as the string "True" or "False" under its own key.
        /// flagEnable and expertSettingEnable are logged but not stored.
        /// </summary>
        public static void UpdateVdbData()
        {
            Common.FSLogger.ErrorC($"flagEnable: {(flagEnable ? "T" : "F")}, expertSettingEnable: {(expertSettingEnable ? "T" : "F")}, brightnessEnable: {(brightnessEnable ? "T" : "F")}, contrastEnable: {(contrastEnable ? "T" : "F")}");
            Common.FSLogger.ErrorC($"sharpnessEnable: {(sharpnessEnable ? "T" : "F")}, colorEnable: {(colorEnable ? "T" : "F")}, tintEnable: {(tintEnable ? "T" : "F")}");

            Singleton<Vdb>.GetInstance().SetCustomKey("brightness_enable", brightnessEnable ? "True" : "False");
            Singleton<Vdb>.GetInstance().SetCustomKey("contrast_enable", contrastEnable ? "True" : "False");
            Singleton<Vdb>.GetInstance().SetCustomKey("sharpness_enable", sharpnessEnable ? "True" : "False");
            Singleton<Vdb>.GetInstance().SetCustomKey("color_enable", colorEnable ? "True" : "False");
            Singleton<Vdb>.GetInstance().SetCustomKey("tint_enable", tintEnable ? "True" : "False");
        }

        /// <summary>
        /// Returns true for every type; the argument does not affect the result.
        /// </summary>
        public static bool GetMenuPictureVisible(Type type)
        {
            return true;
        }

        /// <summary>
        /// Returns the cached field set by the last successful UpdateEnableStatus rather than
        /// querying each item again. An unknown type is logged and treated as disabled.
        /// </summary>
        public static bool GetMenuPictureEnable(Type type)
        {
            bool expertSettingEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.PICTURE_EXPERT_SETTING, out expertSettingEnable);

            switch (type)
            {
                case Type.Brightness:
                    return brightnessEnable;
                case Type.Contrast:
                    return contrastEnable;
                case Type.Sharpness:
                    return sharpnessEnable;
                case Type.Color:
                    return colorEnable;
                case Type.Tint:
                    return tintEnable;
                default:
                    Common.FSLogger.ErrorC($"Wrong PictureSetup type: {Common.FSLogger.GetEnumName(type)}");
                    return false;
            }
        }

        /// <summary>
        /// Reads the backlight config key lazily, once per process, and caches it in
        /// isBackLightSupport. An exception is logged and reported as false without caching, so a
        /// later access retries the read.
        /// </summary>
        public static bool FlagBackLightSupport
        {
            get
            {
                try
                {
                    if ((!isBackLightSupport.HasValue))
                    {
                        isBackLightSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean(
                        "com.quavilor/featureconf/product.standard_backlight2_support");
                        Common.FSLogger.DebugC($"BackLightSupport? : {(isBackLightSupport.GetValueOrDefault() ? "T" : "F")}");

                    }

                    return (bool)isBackLightSupport;
                }
                catch (Exception e)
                {
                    Common.FSLogger.Exception(e);
                }

                return false;
            }
        }
    }
}
