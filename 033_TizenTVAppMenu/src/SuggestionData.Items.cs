/*
 * Holds a fixed catalogue of suggestion entries. Each entry is looked up by a string key and built
 * from a numeric id, that same key, a string-resource ID, a checker object and a trailing number.
 * The table and all fourteen checker instances are created once, when the class is first used, and
 * every reader then shares them.
 */
using System.Collections.Generic;

namespace Tizen.TV.App.Menu
{
    class SuggestionData
    {
        /// <summary>
        /// Because this is static readonly rather than const, other assemblies read its value at
        /// run time instead of copying it in at compile time.
        /// </summary>
        public static readonly int IMAGE_MAX_NUM = 9;
        /// <summary>
        /// Each key repeats the item's second argument, so a new entry must keep the two in sync. A
        /// duplicate key makes the collection initializer throw ArgumentException during static
        /// initialization. The ids run from 1 to 14 in order. The last argument is 99 for every
        /// entry except settings-menu-guide, which has 1. Three resource IDs are built at run time
        /// by putting GUIConfig.DeviceSID in front of a fixed suffix, so they depend on that value
        /// when the class loads.
        /// </summary>
        public static Dictionary<string, SuggestionItem> SuggestionSet = new Dictionary<string, SuggestionItem>
        {
            { "softwareupdate", new SuggestionItem(1, "softwareupdate", "COM_SID_SETTINGS_CEJUL_NEVER_MISS_OUT_ON_EXCITING_NEW_FEATURES", new SoftwareUpdateChecker(), 99)},
            { "settings-menu-guide", new SuggestionItem(2, "settings-menu-guide", "COM_SID_SETTINGS_CEJUL_DISCOVER_MORE_ABOUT_SETTINGS_IN_THE_SETTINGS_MENU_GUIDE", new SettingMenuGuideChecker(), 1)},
            { "FakeID-AboutTVUG-EditName", new SuggestionItem(3, "FakeID-AboutTVUG-EditName", "COM_SID_SETTINGS_CEJUL_NAME_THIS_DEVICE_AND_FIND_IT_UP_FASTER_DURING_CONNECTION", new DeviceNameChecker(), 99)},
            { "relumino-mode", new SuggestionItem(4, "relumino-mode", "COM_SID_SETTINGS_CENOV_SCREEN_UNCLEAR_LET_S_MAKE_IT_CLEARER", new ReluminoModeChecker(), 99)},
            { "add-woc-devices", new SuggestionItem(5, "add-woc-devices", "COM_SID_SETTINGS_MIX_CEJUL_TO_USE_A_CONNECTED_DEVICE_CONNECT_HERE_FIRST", new WirelessOneConnectChecker(), 99)},
            { "ai-customization-mode-settings", new SuggestionItem(6, "ai-customization-mode-settings", "COM_SID_SETTINGS_CEJUL_EXPERIENCE_THE_PICTURE_QUALITY_YOU_PREFER_FOR_EACH_SCENE", new AICustomizationModeChecker(), 99)},
            { "Q-symphoney-setup", new SuggestionItem(7, "Q-symphoney-setup", GUIConfig.DeviceSID + "_SID_SETTINGS_CEAUG_ENJOY_IMMERSIVE_SOUND_BY_SYNCHRONIZING_YOUR_SPEAKER_AND_SOUNDBAR_TOGETHER", new QSymphonyChecker(), 99)},
            { "multi-control", new SuggestionItem(8, "multi-control", "COM_SID_SETTINGS_CEJUL_CONNECT_NEARBY_QUAVILOR_SCREENS_AND_GALAXY_DEVICES_TO_USE_A_SINGLE_MOUSE_AND_KEYBOARD", new MultiControlChecker(), 99)},
            { "accessibility", new SuggestionItem(9, "accessibility", GUIConfig.DeviceSID + "_SID_SETTINGS_CEJUL_ENJOY_YOUR_WITHOUT_LIMITATIONS", new AccessibilityChecker(), 99)},
            { "menustyle", new SuggestionItem(10, "menustyle", "COM_SID_SETTINGS_CEJUL_ADJUST_THE_MENU_SIZE_BASED_ON_THE_DISTANCE_FROM_THE_SCREEN", new MenuStyleChecker(), 99)},
            { "Ambient-Info", new SuggestionItem(11, "Ambient-Info", GUIConfig.DeviceSID + "_SID_SETTINGS_CEJUL_CUSTOMIZE_WIDGETS_AND_WALLPAPERS_WHEN_YOUR_IS_OFF", new DailyBoardChecker(), 99)},
            { "game-mode-setting", new SuggestionItem(12, "game-mode-setting", "COM_SID_SETTINGS_CEJUL_OPTIMIZE_YOUR_GAME_SETTINGS_FOR_MAXIMUM_PERFORMANCE", new GameChecker(), 99)},
            { "intelligent-calibration", new SuggestionItem(13, "intelligent-calibration", "COM_SID_SETTINGS_CEJUL_CALIBRATE_WITH_IMAGE_QUALITY_OPTIMIZED_FOR_THE_SURROUNDING_ENVIRONMENT", new SmartCalibrationChecker(), 99)},
            { "tips-and-guides", new SuggestionItem(14, "tips-and-guides", "COM_SID_SETTINGS_CEJUL_FIND_OUT_MORE_ABOUT_YOUR_PRODUCT", new TipsAndUserGuideChecker(), 99)},
        };
    }
}
