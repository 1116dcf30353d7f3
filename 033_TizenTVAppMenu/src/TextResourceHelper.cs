/*
 * Resolves menu UI strings by mapping TextType and MessageType values to string IDs, then asking
 * the DataProvider singleton for the translation of that ID. The two static tables are filled
 * once, when the class is first used, and are only read afterwards. Both enum overloads of GetText
 * index their table and forward the ID to the string overload. As a result, every lookup passes
 * through the same translation call and log line.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{

    /// <summary>
    /// Exposes only static members; instances carry no state.
    /// </summary>
    internal class TextResourceHelper
    {

        /// <summary>
        /// Maps button, title, sound, accessibility, and zoom and position labels to string IDs.
        /// The collection initializer calls Add for each entry, so a repeated enum key throws
        /// during static initialization. After that, every later use of the class fails with
        /// TypeInitializationException.
        /// </summary>
        private static readonly Dictionary<TextType, string> textList = new Dictionary<TextType, string>
        {

            // Dialog button title
            { TextType.OK, "SID_OK"},
            { TextType.No, "SID_NO"},
            { TextType.Yes, "SID_YES"},
            { TextType.Reset, "SID_RESET"},
            { TextType.Close, "SID_CLOSE"},
            { TextType.Cancel, "SID_CANCEL"},

            // Common title
            { TextType.Search, "COM_SID_SEARCH"},
            { TextType.QuavilorAccount, "COM_TV_SID_QUAVILOR_ACCOUNT"},
            { TextType.SmartThings, "TV_SID_SMARTTHINGS_KR_18"},
            { TextType.SmartCalibration, "COM_SID_IC_CBJUL_INTELLIGENT_CALIBRATION" },
            { TextType.DeviceName, "COM_TV_SID_MIX_DEVICE_NAME_UPPER" },
            { TextType.Resetting, "TV_SID_HOTEL_HOMEUI_RESETTINGS_DOT" },
          

            // Sound
            { TextType.L, "SID_EQUALIZER_BALANCE_LEFT_ABBR_2"},
            { TextType.R, "SID_EQUALIZER_BALANCE_RIGHT_ABBR_2"},
            { TextType.Hz100, "COM_SID_SETTINGS_SOUND_CEAUG_100"},
            { TextType.Hz200, "COM_SID_SETTINGS_SOUND_CEAUG_200"},
            { TextType.Hz500, "COM_SID_SETTINGS_SOUND_CEAUG_500"},
            { TextType.Hz1K, "COM_SID_SETTINGS_SOUND_CEAUG_1K"},
            { TextType.Hz2K, "COM_SID_SETTINGS_SOUND_CEAUG_2K"},
            { TextType.Hz5K, "COM_SID_SETTINGS_SOUND_CEAUG_5K"},
            { TextType.Hz10K, "COM_SID_SETTINGS_SOUND_CEAUG_10K"},

            // Accessibility
            { TextType.Edit, "COM_BUTTON_EDIT"},
            { TextType.Save, "COM_SID_ACCESSIBILITY_CAFEB_SAVE"},
            { TextType.Sunday, "SID_SUNDAY"},
            { TextType.Monday, "SID_MONDAY"},
            { TextType.Tuesday, "SID_TUESDAY"},
            { TextType.Wednesday, "SID_WEDNESDAY"},
            { TextType.Thursday, "SID_THURSDAY"},
            { TextType.Friday, "SID_FRIDAY"},
            { TextType.Saturday, "SID_SATURDAY"},
            { TextType.SUN, "TV_SID_GP_CEAPR_SUN"},
            { TextType.MON, "TV_SID_GP_CEAPR_MON"},
            { TextType.THU, "TV_SID_GP_CEAPR_THU"},
            { TextType.WED, "TV_SID_GP_CEAPR_WED"},
            { TextType.TUR, "TV_SID_GP_CEAPR_TUR"},
            { TextType.FRI, "TV_SID_GP_CEAPR_FRI"},
            { TextType.SAT, "TV_SID_GP_CEAPR_SAT"},

            { TextType.Checked, "TV_SID_CHECKED"},
            { TextType.Unchecked, "TV_SID_UNCHECKED"},
            { TextType.Checkbox, "TV_SID_CHECKBOX_ACC"},
            { TextType.Selected, "COM_TV_SID_SELECTED_KR_SELECT"},
            { TextType.Notselected, "COM_SID_NOT_SELECTED"},

            // Zoom And Position
            { TextType.Zoom, "COM_SID_ZOOM"},
            { TextType.Position, "COM_SID_POSITION"},
            { TextType.Button, "TV_SID_BUTTON"},

            { TextType.Horizontal, "SID_HORIZONTAL"},
            { TextType.Vertical, "SID_VERTICAL"},
            { TextType.ZoomInHorizontally, "TV_SID_ZOOM_IN_HORIZONTALLY"},
            { TextType.ZoomOutHorizontally, "TV_SID_ZOOM_OUT_HORIZONTALLY"},

            { TextType.ZoomInVertically, "TV_SID_ZOOM_IN_VERTICALLY"},
            { TextType.ZoomOutVertically, "TV_SID_ZOOM_OUT_VERTICALLY"},

            { TextType.Up, "SID_UP"},
            { TextType.Down, "SID_DOWN"},
            { TextType.Right, "SID_RIGHT"},
            { TextType.Left, "SID_LEFT"},

            // Reset
            { TextType.Treble, "IDS_TXT_SOUND_TREBLE"},
            { TextType.Bass, "IDS_TXT_SOUND_BASS"},

            { TextType.Items, "COM_SID_POPUP_WIDGET_SHOW_GUIDE"},
            { TextType.TintG, "COM_SID_GREEN"},
            { TextType.TintR, "COM_SID_RED"},
            { TextType.Size, "COM_SID_SIZE_KR_SIZE"},
            { TextType.Transparency, "TV_SID_TRANSPARANCY"},
            { TextType.Small, "COM_SID_SMALL"},
            { TextType.Large, "COM_SID_LARGE"},
            { TextType.Transparent, "COM_SID_TRANSPARENT"},
            { TextType.Opaque, "COM_SID_OPAQUE"},
            { TextType.Disabled, "TV_SID_DISABLED"},
        };

        /// <summary>
        /// Holds longer messages and dialog bodies, keyed by MessageType instead of TextType. The
        /// same duplicate-key rule applies to this table.
        /// </summary>
        private static readonly Dictionary<MessageType, string> contentList = new Dictionary<MessageType, string>
        {
            { MessageType.CalibrationContent1, "COM_MAPP_SID_SC_MIX_CCJUL_TO_USE_CONNECT_THIS_UR_A_APP" },
            { MessageType.CalibrationContent2, "COM_MAPP_SID_SC_CCJUL_SCAN_QR_USING_CAM_ON_PHONE_TO_CONNECT" },
            { MessageType.EnterYourPin, "COM_ENTER_YOUR_PIN_KR_PIN" },
            { MessageType.WillRestartAutoAfterReset, "TV_SID_SUPPORT_MIX_CBJAN_WILL_RESTART_AUTO_AFTER_RESET" },
            { MessageType.ResetCompleteTvTurnOffRestart, "PJT_SID_SUPPORT_RESET_COMPLELTE_TV_TURN_OFF_RESTART" },
            { MessageType.ResetVolumeBalance, "TV_SID_RESET_VOLUME_BALANCE"},
            { MessageType.WantToResetEqualizerSettings, "COM_SID_WANT_TO_RESET_EQUALIZER_SETTINGS"},
            { MessageType.ZoomAndPositionResetContent, "TV_SID_RESET_ZOOM_POSITION" },
            { MessageType.ZoomAndPositionResetCompleteContent, "COM_TV_SID_ZOOM_POSITION_RESET_TO_DEFAULT_SETTINGS" },
            { MessageType.ResetCompleteContent, "SID_RESET_COMPLETE_MSG" },
            { MessageType.EditAccessibilityContent, "TV_SID_ACCESSIBILITY_CCJUN_SELELCT_WANT_FROM_AS" },
            { MessageType.EditAccessibilityTitle, "TV_SID_ACCESSIBILITY_CCJUN_EDIT_ACCESSIBILITY_SHORTCUTS" },
            { MessageType.AccessibilityTitle, "UID_ACCESSIBILITY_SHORTCUTS" },
            { MessageType.DisableAccessibility, "TV_SID_ACC_ZOOM_NOT_THIS_CH" },
            { MessageType.EnterSearchKeyWord, "COM_TV_SID_ENTER_SEARCH_KEYWORD" },
            { MessageType.SetStyleofMenu, "COM_SID_SETTINGS_GNP_CEAUG_SET_THE_MENU_STYLE_THAT_USES_A_PART_OF_THE_SCREEN" },
            { MessageType.AdjustValueAndSelectToApply, "COM_SID_SETTINGS_GNP_CEAUG_ADJUST_THE_VALUE_AND_SELECT_IT_TO_APPLY" },
            { MessageType.AdjustValueAndCheckingThePreview, "COM_SID_SETTINGS_GNP_CEAUG_ADJUST_THE_VALUE_WHILE_CHECKING_THE_PREVIEW" },
            { MessageType.FeatureNotWorkWhileUsingThisFeature, "COM_SID_SETTINGS_GNP_MIX_CEOCT_THIS_FEATURE_DOES_NOT_WORK_WHILE_YOU_RE_USING" },
        };

        /// <summary>
        /// The translation comes entirely from DataProvider.GetTranslationStr. This method only
        /// logs the ID and its result, then returns the translation unchanged.
        /// </summary>
        public static string GetText(string SID)
        {
            string sidStr = Singleton<DataProvider>.GetInstance().GetTranslationStr(SID);

            // Logs both the requested ID and the translated string, so a missing or untranslated
            // ID appears in the log next to what was returned.
            FSLogger.InfoC("TextResourceHelper GetText [%s1] -> [%s2]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, SID, sidStr);

            return sidStr;
        }
        public static string GetText(TextType type)
        {
            // The indexer throws KeyNotFoundException when type has no entry in textList. Adding a
            // TextType value without a matching table row therefore makes this call fail instead
            // of returning blank text.
            return GetText(textList[type]);
        }

        public static string GetText(MessageType type)
        {
            // Same lookup against contentList: a MessageType missing from the table throws
            // KeyNotFoundException before any translation is attempted.
            return GetText(contentList[type]);
        }
    }

}
