/*
 * Serializes a picture-setup deep-link node to JSON. Data fills a ResourcePreview with the dim
 * flag, a title that GetTitle picks from the UI type, an "Auto" subtitle only when isAuto is set,
 * a fixed brightness icon, and five enable strings copied from the caller's dictionary. The enum's
 * alias members reuse the values of the four primary members, so GetTitle needs cases only for
 * those four.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSettingHelper;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Node resources for the Setting module.
    /// </summary>
    public sealed class ResourcePictureSetup
    {
        /// <summary>
        /// Node UI Type.
        /// </summary>
        public enum UIType
        {
            Brightness,
            Backlight,
            CellLight,
            PictureSetup,
            // The names the quick-settings component (007) uses.
            picture_settings = PictureSetup,
            /// <summary>
            /// Aliases share underlying values, so picture_settings_dlv1 is Brightness and receives
            /// the brightness title in GetTitle.
            /// </summary>
            picture_settings_dlv1 = Brightness,
            picture_settings_dlv2 = Backlight,
            /// <summary>
            /// Both expert_settings and picture_settings equal PictureSetup, so at runtime they
            /// cannot be told apart from each other or from PictureSetup.
            /// </summary>
            expert_settings = PictureSetup,
        }

        /// <summary>
        /// Create data of Setting.
        /// </summary>
        public static string Data(bool flagDim, UIType uiType, bool isAuto, Dictionary<string, string> enableData)
        {
            var node = new ResourcePreview();
            node.extension.dim = flagDim;
            node.deeplink = true;
            node.actionType = "deeplink";
            node.title = GetTitle(uiType);
            // When isAuto is false the subtitle is an empty string, and the text lookup is not
            // called.
            node.subtitle = isAuto ? ResourceSettingHelper.Text("COM_SID_AUTO") : "";
            node.focused_icon = GetResourcePath("Eden QuickSetting/202_picturemode_Brightness.json");
            node.unfocused_icon = GetResourcePath("Eden QuickSetting/202_picturemode_Brightness.json");

            // The dictionary indexer throws KeyNotFoundException if any of the five keys is
            // absent, so callers must supply all of them. The values are passed through as
            // strings.
            node.extension.brightness_enable = enableData["brightness_enable"];
            node.extension.contrast_enable = enableData["contrast_enable"];
            node.extension.sharpness_enable = enableData["sharpness_enable"];
            node.extension.color_enable = enableData["color_enable"];
            node.extension.tint_enable = enableData["tint_enable"];

            return JsonSerializer.Serialize(node);
        }

        /// <summary>
        /// Get title by ui type.
        /// </summary>
        private static string GetTitle(UIType uiType)
        {
            switch (uiType)
            {
                case UIType.Brightness:
                    return ResourceSettingHelper.Text("TV_SID_PICTURE_BRIGHTNESS");
                case UIType.Backlight:
                    return ResourceSettingHelper.Text("COM_SID_BACKLIGHT");
                case UIType.CellLight:
                    return ResourceSettingHelper.Text("SID_CELL_LIGHT_KR_CELL");
                case UIType.PictureSetup:
                    return ResourceSettingHelper.Text("TV_SID_PICTURE_SETUP");
                // Reached only by values cast outside the four defined ones. The bad value is
                // logged and the brightness title is used instead.
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(uiType));
                    return ResourceSettingHelper.Text("TV_SID_PICTURE_BRIGHTNESS");
            }
        }
    }
}
