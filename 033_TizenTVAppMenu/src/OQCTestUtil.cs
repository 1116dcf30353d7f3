/*
 * Forwards menu events to test hooks through STApi, looked up by menu id. Each menu id maps to
 * four hook names, one per test type that carries a value: index 0 for start, 1 for operation, 2
 * for the string operation and 3 for the int operation. An empty entry means the menu has no hook
 * for that stage. OqcAutoTest finds the menu id, takes the name at the index for the requested
 * type, and calls the matching STApi method.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.DeviceTracker;

namespace Tizen.TV.App.Menu
{
    public static class OQCTestUtil
    {
        /// <summary>
        /// OQC_NONE has no slot in the map lists and falls into the default branch, which only logs
        /// an error.
        /// </summary>
        public enum OQC_TEST_TYPE
        {
            OQC_NONE,
            OQC_START,
            OQC_OPERATION,
            OQC_OPERATION_STRING,
            OQC_OPERATION_INT
        }

        /// <summary>
        /// Every list must keep four entries, because OqcAutoTest reads index 3 for int operations.
        /// Empty names are passed on to STApi unchanged. For example, brightness with
        /// OQC_OPERATION_INT and 30 calls OperationCallInt("CHANGE_BRIGHTNESS", 30).
        /// </summary>
        public static Dictionary<string, List<string>> oqc_test_map = new Dictionary<string, List<string>>
        {
            { "add-bluetooth-keyboard", new List<string>(){"BLUETOOTH_DEVICE_LIST_SELECTED", "DISPLAY_BLUETOOTH_DEVICE_LIST", "",""} },
            { "brightness", new List<string>(){"BRIGHTNESS_SETTING_SELECTED", "", "", "CHANGE_BRIGHTNESS"} },
            { "brightness-optimization", new List<string>(){"", "CHANGE_BRIGHTNESS_OPTIMIZATION", "",""} },
            { "clockmode", new List<string>(){"CLOCK_MODE_SETTING_SELECTED", "CHANGE_CLOCK_MODE_TO_MANUAL", "",""} },
            { "contact-quavilor", new List<string>(){"ABOUT_THIS_TV_PAGE_START", "ABOUT_THIS_TV_PAEG_END", "CHECK_ID_VALUE",""} },
            { "devicename", new List<string>(){"DEVICE_NAME_USER_INPUT_SELECTED", "GET_DEVICE_NAME", "",""} },
            { "display-orientation", new List<string>(){"DISPLAY_ORIENTATION_MENU", "", "",""} },
            { "equalizer", new List<string>(){"ENTER_EQUALIZER_SETTING", "CHANGE_EQUALIZER", "",""} },
            { "ep-brightness", new List<string>(){"BRIGHTNESS_SETTING_SELECTED", "", "", "CHANGE_BRIGHTNESS"} },
            { "ep-energy-saving", new List<string>(){"", "CHANGE_BRIGHTNESS_REDUCTION", "",""} },
            { "game-mode", new List<string>(){"GAME_MODE_ON_SELECTED", "", "",""} } ,
            { "networksettings", new List<string>(){"NETWORK_SETTINGS_SELECTED", "", "",""} },
            { "picturemode", new List<string>(){"SHOW_PICTURE_MODE_MENU", "", "", "SELECTED_PICTURE_MODE_ITEM"} },
            { "picture-clarity-mode", new List<string>(){"PICTURE_CLARITY_CUSTOM_SELECTED", "", "",""} },
            { "picture-option-led-clear-motion", new List<string>(){"", "TURN_ON_LED_CLEAR_MOTION", "",""} },
            { "power-energy-saving", new List<string>(){"ENTER_POWER_AND_ENERGY_SAVING_MENU", "", "",""} },
            { "reset-onscreen-display", new List<string>(){"RESET_ONSCREEN_DISPLAY_SELECTED", "", "",""} },
            { "sm-eyecare", new List<string>(){"ENTER_EYE_CARE_MENU", "", "",""} },
            { "soundoutput", new List<string>(){"SOUND_OUTPUT_SELECTED", "DISPLAY_TV_SOUNDBAR_ICON", "",""} },
            { "sound-mode", new List<string>(){"SOUND_MODE_SELECTED", "SOUND_MODE_CHANGE", "",""} },
            { "tools-e-pop", new List<string>(){"", "DISPLAY_EPOP", "",""} },
            { "voiceguide", new List<string>(){"ENTER_THE_VOICE_GUIDE_SETTINGS", "", "",""} },
            { "voiceguide_on", new List<string>(){"", "TURN_ON_VOCIE_GUIDE", "",""} },
            { "usemode", new List<string>(){"RETAIL_MODE_SELECTED", "", "",""} }
        };

        /// <summary>
        /// The menu id must match a map key exactly, including case, or the call only logs an
        /// error. callStringValue is used only by the string operation and callIntValue only by the
        /// int operation; otherwise they are ignored.
        /// </summary>
        public static void OqcAutoTest(string menuID, OQC_TEST_TYPE oqc_type = OQC_TEST_TYPE.OQC_START, string callStringValue = "", int callIntValue = -1)
        {
            FSLogger.Info($"menuID : {menuID}, oqc_type : {oqc_type}, callStringValue : {callStringValue}, callIntValue : {callIntValue}.");
            if (!oqc_test_map.ContainsKey(menuID))
            {
                FSLogger.Error($"{menuID} does not support oqc test.");
                return;
            }

            switch (oqc_type)
            {
                case OQC_TEST_TYPE.OQC_START:
                    // The default test type, used when the caller passes only a menu id.
                    STApi.StartCall(oqc_test_map[menuID][0]);
                    break;
                case OQC_TEST_TYPE.OQC_OPERATION:
                    STApi.OperationCall(oqc_test_map[menuID][1]);
                    break;
                case OQC_TEST_TYPE.OQC_OPERATION_STRING:
                    STApi.OperationCallString(oqc_test_map[menuID][2], callStringValue);
                    break;
                case OQC_TEST_TYPE.OQC_OPERATION_INT:
                    STApi.OperationCallInt(oqc_test_map[menuID][3], callIntValue);
                    break;
                default:
                    FSLogger.Error($"oqc type error.");
                    break;
            }
        }

    }
}
