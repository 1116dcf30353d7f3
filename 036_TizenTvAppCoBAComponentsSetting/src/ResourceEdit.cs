/*
 * Builds the edit-button tile as a JSON string: a localized title and tooltip, one icon chosen by
 * model class and used for both focus states, animation turned off, and the type tag
 * "SettingPreview".
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Edit button uiConfig
    /// </summary>
    public sealed class ResourceEdit
    {
        /// <summary>
        /// Data
        /// </summary>
        public static string Data()
        {
            var resource = new ResourcePreview
            {
                title = ResourceSettingHelper.Text("COM_BUTTON_EDIT")
            };

            // 720p models take a webp from the LICENSE/1k resource folder through
            // ResourceSettingHelper; other models read the icon from a named package through
            // ResourceUtility instead.
            if (FSSystemProperty.Is720pModel)
            {
                resource.focused_icon = ResourceSettingHelper.GetResourcePath("LICENSE/1k/" + "home_i_icon_app_edit_settings.webp");
            }
            else
            {
                // Lite builds get the webp file and all others the svg file of the same base name.
                string logo_image_file_name = "home_i_icon_app_edit." + (FSSystemProperty.IsTizenLite ? "webp" : "svg");
                resource.focused_icon = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.newhome", logo_image_file_name);
            }

            // The unfocused icon is the same path as the focused one, so whichever branch ran
            // above decides both.
            resource.unfocused_icon = resource.focused_icon;

            resource.extension.animation_support = false;
            resource.extension.tooltip_msg = ResourceSettingHelper.Text("TV_SID_HOME_CBAUG_LIST_EIDT");

            resource.type = "SettingPreview";
            return JsonSerializer.Serialize(resource);
        }
    }
}
