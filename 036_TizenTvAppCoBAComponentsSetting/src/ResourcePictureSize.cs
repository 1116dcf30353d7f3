/*
 * Supplies the picture-size quick-setting node: a localized text lookup for its one link label,
 * and a JSON toggle node whose subtitle and icon follow the current aspect-ratio type. For the
 * Custom type, the subtitle key depends on the menu language read from the MenuLanguageUtil
 * singleton. For an unrecognized type, both Text and Data log the problem and return an empty
 * string instead of throwing.
 */
using System;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSettingHelper;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Node resources for the Setting module.
    /// </summary>
    public sealed class ResourcePictureSize
    {
        /// <summary>
        /// Node Text Type.
        /// </summary>
        public enum TextType
        {
            /// <summary>
            /// Main is an alias with the same value as GotoPictureSetup, so either name reaches the
            /// same case in Text.
            /// </summary>
            GotoPictureSetup,
            // The names the quick-settings component (007) uses.
            Main = GotoPictureSetup,
        }

        /// <summary>
        /// Node UI Type.
        /// </summary>
        public enum UIType
        {
            /// <summary>
            /// The enum values, starting at 0, are what Data switches on. Each alias below maps to
            /// one of these five, so the aliases need no cases of their own.
            /// </summary>
            Ratio4to3,
            Ratio16to9,
            Custom,
            Ratio21to9,
            Ratio32to9,
            // The names the quick-settings component (007) uses.
            Ratio4x3 = Ratio4to3,
            Ratio16x9 = Ratio16to9,
            /// <summary>
            /// Zoom is the Custom value, so a Zoom request shows the custom subtitle and icon.
            /// </summary>
            Zoom = Custom,
            Ratio21x9 = Ratio21to9,
            Ratio32x9 = Ratio32to9,
        }

        /// <summary>
        /// Get Text of Setting.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.GotoPictureSetup:
                    return ResourceSettingHelper.Text("TV_SID_GO_TO_PICTURE_SETUP");
                // Only values outside the defined members land here. Callers then receive ""
                // rather than an exception.
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(type));
                    return "";
            }
        }

        /// <summary>
        /// Create data of Setting.
        /// </summary>
        public static string Data(UIType type, bool flagDim)
        {
            // Title, action type and dim are set before the switch, so they are present for every
            // defined type.
            var node = new ResourcePreview();
            node.title = ResourceSettingHelper.Text("COM_SID_PICTURE_SIZE");
            node.actionType = "toggle";
            node.extension.dim = flagDim;
            switch (type)
            {
                case UIType.Ratio4to3:
                    node.subtitle = ResourceSettingHelper.Text("SID_4_COLON_3");
                    node.focused_icon = GetResourcePath("Eden QuickSetting/70_picture size_4;3.json");
                    node.unfocused_icon = GetResourcePath("Eden QuickSetting/70_picture size_4;3.json");
                    break;
                case UIType.Ratio16to9:
                    node.subtitle = ResourceSettingHelper.Text("TV_SID_16_9_STANDARD");
                    node.focused_icon = GetResourcePath("Eden QuickSetting/71_picture size_16;9.json");
                    node.unfocused_icon = GetResourcePath("Eden QuickSetting/71_picture size_16;9.json");
                    break;
                case UIType.Custom:
                    // The key is chosen at call time from the menu language and then localized
                    // like the other subtitles.
                    node.subtitle = ResourceSettingHelper.Text(GetCustomSID());
                    node.focused_icon = GetResourcePath("Eden QuickSetting/74_picture size_custome.json");
                    node.unfocused_icon = GetResourcePath("Eden QuickSetting/74_picture size_custome.json");
                    break;
                case UIType.Ratio21to9:
                    node.subtitle = ResourceSettingHelper.Text("TV_SID_21_9_STANDARD");
                    node.focused_icon = GetResourcePath("Eden QuickSetting/72_picture size_21;9.json");
                    node.unfocused_icon = GetResourcePath("Eden QuickSetting/72_picture size_21;9.json");
                    break;
                case UIType.Ratio32to9:
                    node.subtitle = ResourceSettingHelper.Text("COM_MTR_SID_CAFEB_TT_COLON_N");
                    node.focused_icon = GetResourcePath("Eden QuickSetting/73_picture size_32;9.json");
                    node.unfocused_icon = GetResourcePath("Eden QuickSetting/73_picture size_32;9.json");
                    break;
                // Returns "" instead of serialized JSON, so callers must handle an empty payload
                // for an undefined type.
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(type));
                    return "";
            }

            return JsonSerializer.Serialize(node);
        }

        /// <summary>
        /// Get Custom SID value by language
        /// </summary>
        private static string GetCustomSID()
        {
            // Read on each call, so a language change takes effect the next time a Custom node is
            // built.
            string menu_language = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            // Contains is a substring match: a menu language string that includes sk_SK anywhere
            // selects the alternative key, and every other language uses COM_SID_CUSTOM_KR_D.
            if (menu_language.Contains("sk_SK"))
            {
                return "SID_CUSTOM_FEMALEID";
            }
            else
            {
                return "COM_SID_CUSTOM_KR_D";
            }
        }
    }
}
