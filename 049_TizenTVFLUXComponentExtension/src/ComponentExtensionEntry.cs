/*
 * Registers a fixed set of preset names with Preset.PresetManager, each paired with the component
 * type that backs it, and records whether performance tracing is switched on. Initialize does all
 * of this in one pass and holds no other state.
 */
using System;

namespace Tizen.TV.FLUX.Component.Extension
{
    public class ComponentExtensionEntry
    {
        /// <summary>
        /// Set by Initialize to true whenever DALI_TRACE_COMBINED exists in the environment, even
        /// with an empty value, because only an unset variable reads back as null.
        /// </summary>
        internal static bool tracePerf;

        /// <summary>
        /// Private so the class is never instantiated; it is used only through its static members.
        /// </summary>
        private ComponentExtensionEntry()
        {

        }

        public static void Initialize()
        {
            tracePerf = Environment.GetEnvironmentVariable("DALI_TRACE_COMBINED") != null;

            // Each preset name is passed with its matching type, and the string names must stay
            // exactly as written for the pairs to line up.
            Preset.PresetManager.RegisterPreset("C_NScrollViewV_01", typeof(CNScrollViewV01));
            Preset.PresetManager.RegisterPreset("C_NScrollViewV_02", typeof(CNScrollViewV02));
            Preset.PresetManager.RegisterPreset("C_NScrollViewH_01", typeof(CNScrollViewH01));

            Preset.PresetManager.RegisterPreset("P_NListH_01", typeof(PNListH01));
            Preset.PresetManager.RegisterPreset("P_NListV_01", typeof(PNListV01));
            Preset.PresetManager.RegisterPreset("P_NGridH_01", typeof(PNGridH01));
            Preset.PresetManager.RegisterPreset("P_NEditableGridH_01", typeof(PNEditableGridH01));
            Preset.PresetManager.RegisterPreset("P_NGridV_01", typeof(PNGridV01));

            Preset.PresetManager.RegisterPreset("P_NBasicBanner_01", typeof(PNBasicBanner01));
            Preset.PresetManager.RegisterPreset("P_NFullBanner_01", typeof(PNFullBanner01));
            Preset.PresetManager.RegisterPreset("P_ImmersiveBanner_01", typeof(PImmersiveBanner01));
            Preset.PresetManager.RegisterPreset("P_ImmersiveBanner_02", typeof(PImmersiveBanner02));
            Preset.PresetManager.RegisterPreset("C_ImmersiveBannerItem_01", typeof(CImmersiverBannerItem01));
            Preset.PresetManager.RegisterPreset("C_ImmersiveBannerItem_02", typeof(CImmersiverBannerItem02));

            Preset.PresetManager.RegisterPreset("C_ImageTileSlideH_01", typeof(CImageTileSlideH01));
            Preset.PresetManager.RegisterPreset("C_ImageTileSlideV_01", typeof(CImageTileSlideV01));
            Preset.PresetManager.RegisterPreset("C_NSpinControlV_01", typeof(CNSpinControlV01));
            Preset.PresetManager.RegisterPreset("P_NTimeTable_01", typeof(PNTimeTable01));
        }
    }
}
