/*
 * Serializes a manual-focus preview node to JSON, copying the caller's dim flag into the
 * extension. The subtitle comes from the localized lookup, which throws if the key resolves to
 * nothing. Both icon states share one package animation file.
 */
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSettingHelper;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Node resources for the Setting module.
    /// </summary>
    public sealed class ResourceLuxoFocus
    {
        // ============================================================================
        // Public static methods
        // ============================================================================
        /// <summary>
        /// Create data for the node.
        /// </summary>
        public static string Data(bool flagDim)
        {
            var preview = new ResourcePreview();
            preview.extension.dim = flagDim;
            preview.deeplink = true;
            // The same flag drives both the dim state and this value: a dimmed node gets 0 and an
            // active one gets 20.
            preview.select_loading_time = flagDim ? 0 : 20;
            preview.subtitle = ResourceSettingHelper.Text("PJT_SID_CAMAR_FOCUS");
            preview.focused_icon = GetResourcePath("luxo_quicksetting/04_focus_manual.json");
            preview.unfocused_icon = GetResourcePath("luxo_quicksetting/04_focus_manual.json");
            return JsonSerializer.Serialize(preview);
        }
    }
}
