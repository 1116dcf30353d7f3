/*
 * Maps projector menu and message text types to localized strings, using the shared Text lookup in
 * ResourceSettingHelper. No node JSON is built here: the class only returns strings. Any value
 * outside the four primary members is logged and returns an empty string.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSettingHelper;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Node resources for the Setting module.
    /// </summary>
    public sealed class ResourceProjector
    {
        /// <summary>
        /// Node Text Type.
        /// </summary>
        public enum TextType
        {
            ProjectorSettings,
            ScreenAdjustment,
            Focus,
            FunctionUnavailable,
            // The names the quick-settings component (007) uses.
            MENU_PROJECTOR_SETTINGS = ProjectorSettings,
            MENU_SCREEN_ADJUSTMENT = ScreenAdjustment,
            MENU_FOCUS = Focus,
            MSG_NOT_AVAILABLE = FunctionUnavailable,
        }

        // ============================================================================
        // Public static methods
        // ============================================================================
        /// <summary>
        /// Get Text of Setting.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.ProjectorSettings:
                    return ResourceSettingHelper.Text("PJT_SID_CAAPR_PJT_SETTINGS");
                case TextType.ScreenAdjustment:
                    return ResourceSettingHelper.Text("COM_SID_SCREEN_ADJUSTMENT");
                case TextType.Focus:
                    return ResourceSettingHelper.Text("PJT_SID_CAMAR_FOCUS");
                case TextType.FunctionUnavailable:
                    // This key is a guidance message, not a menu label, and the caller receives it
                    // as plain localized text.
                    return ResourceSettingHelper.Text("TV_SID_GUIDE_FUNCTION_NOT_AVAILABLE_CURRENT_SETTING");
                // Only reached with a cast value outside the defined members, and the result is ""
                // instead of an exception.
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(type));
                    return "";
            }
        }
    }
}
