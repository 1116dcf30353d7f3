/*
 * Serializes a picture-off preview node holding only a localized subtitle and one package icon
 * used for both focus states. Deeplink and select_loading_time are not assigned, so they keep
 * whatever ResourcePreview starts with.
 */
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSettingHelper;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Node resources for the Setting module.
    /// </summary>
    public sealed class ResourcePictureOff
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
            // The Text lookup throws if this key yields an empty string, so Data fails rather than
            // emit a blank subtitle.
            preview.subtitle = ResourceSettingHelper.Text("COM_SID_PICTURE_OFF");
            preview.focused_icon = GetResourcePath("luxo_quicksetting/06_picture_off.json");
            preview.unfocused_icon = GetResourcePath("luxo_quicksetting/06_picture_off.json");
            return JsonSerializer.Serialize(preview);
        }
    }
}
