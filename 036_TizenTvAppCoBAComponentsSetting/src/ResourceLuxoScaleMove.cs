/*
 * Builds the JSON for a scale-and-move preview node. It sets a deep link, a fixed loading time and
 * a localized subtitle, and uses one package icon for both focus states. The method takes no dim
 * flag, so the extension's dim value is left at its default.
 */
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSettingHelper;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>    
    /// Node resources for the Setting module.
    /// </summary>
    public sealed class ResourceLuxoScaleMove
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
            // Constant 20, since there is no flagDim argument to switch it to 0.
            preview.select_loading_time = 20;
            preview.subtitle = ResourceSettingHelper.Text("PJT_SID_CBMAY_SCAME_MOVE_SCREEN");
            preview.focused_icon = GetResourcePath("luxo_quicksetting/05_scale_move.json");
            preview.unfocused_icon = GetResourcePath("luxo_quicksetting/05_scale_move.json");
            return JsonSerializer.Serialize(preview);
        }
    }
}
