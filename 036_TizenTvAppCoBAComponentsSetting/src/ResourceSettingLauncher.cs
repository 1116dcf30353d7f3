using System;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSettingHelper;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Node resources for the Setting module.
    /// </summary>
    public sealed class ResourceSettingLauncher
    {
        // ============================================================================
        // Public static methods
        // ============================================================================
        /// <summary>
        /// Create voice name for this UI Object.
        /// </summary>
        public static string VoiceName()
        {
            // This returns the text key itself, not the localized string.
            return "COM_TV_SID_SETTINGS_DAN_FS";
        }
        /// <summary>
        /// Create data for the node.
        /// </summary>
        public static string Data()
        {
            // This node uses ResourceCommon with the SystemTileView type and SVG icons, not a
            // ResourcePreview with animations.
            var common = new ResourceCommon();
            common.type = "SystemTileView";
            common.title = ResourceSettingHelper.Text("COM_TV_SID_SETTINGS_DAN_FS");
            common.focused_icon = GetResourcePath("home_i_icon_system_settings.svg");
            common.unfocused_icon = GetResourcePath("home_i_icon_system_settings.svg");
            return JsonSerializer.Serialize(common);
        }
    }
}
