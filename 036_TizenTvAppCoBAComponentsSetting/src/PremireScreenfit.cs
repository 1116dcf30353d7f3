/*
 * Builds the JSON payload for a screen-fit preview node. It fills a ResourcePreview with a
 * deep-link flag, a loading time, a subtitle localized through ResourceSettingHelper.Text and the
 * same package icon for focused and unfocused states, then serializes it with System.Text.Json.
 */
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSettingHelper;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Node resources for the Setting module.
    /// </summary>
    public sealed class PremireScreenfit
    {
        // ============================================================================
        // Public static methods
        // ============================================================================
        /// <summary>
        /// Create data for the node.
        /// </summary>
        public static string Data()
        {
            var preview = new ResourcePreview();
            preview.deeplink = true;
            // Fixed at 20 because this node has no dim flag that could zero it.
            preview.select_loading_time = 20;
            preview.subtitle = ResourceSettingHelper.Text("COM_SID_SCREEN_FIT");
            preview.focused_icon = GetResourcePath("Eden QuickSetting/Projector_Icon_01.json");
            preview.unfocused_icon = GetResourcePath("Eden QuickSetting/Projector_Icon_01.json");
            return JsonSerializer.Serialize(preview);
        }
    }
}
