/*
 * Provides the picture-in-picture quick-setting resources. Text maps four label types to localized
 * strings. Data builds a JSON toggle node titled PIP whose subtitle and icon depend on whether the
 * state is Off or On. Alias enum members share values with the primary ones, so the switches cover
 * every named member. An out-of-range value is logged and produces an empty string.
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
    public sealed class ResourcePip
    {
        /// <summary>
        /// Node Text Type.
        /// </summary>
        public enum TextType
        {
            PipSetup,
            Pip,
            /// <summary>
            /// DisableInfomation below aliases this member, so both names return the not-available
            /// message.
            /// </summary>
            PipIsNotAvaliable,
            Ok,
            // The names the quick-settings component (007) uses.
            Main = PipSetup,
            /// <summary>
            /// _OK and Ok have the same value, so either name returns the localized OK text.
            /// </summary>
            _OK = Ok,
            DisableInfomation = PipIsNotAvaliable,
        }

        /// <summary>
        /// Node UI Type.
        /// </summary>
        public enum UIType
        {
            Off,
            On,
            // The names the quick-settings component (007) uses.
            V1_Bar = Off,
            /// <summary>
            /// V1 equals On and V1_Bar equals Off, so Data shows On for V1 and Off for V1_Bar.
            /// </summary>
            V1 = On,
        }

        /// <summary>
        /// Get Text of Setting.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.PipSetup:
                    return ResourceSettingHelper.Text("TV_SID_PIP_SETUP");
                case TextType.Pip:
                    return ResourceSettingHelper.Text("COM_SID_PIP");
                case TextType.PipIsNotAvaliable:
                    return ResourceSettingHelper.Text("TV_SID_PIP_IS_NOT_AVAILABLE");
                case TextType.Ok:
                    return ResourceSettingHelper.Text("COM_SID_OK");
                // Hit only by cast values outside the four defined members, and the result is an
                // empty string.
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
            var node = new ResourcePreview();
            node.title = ResourceSettingHelper.Text("COM_SID_PIP");
            node.actionType = "toggle";
            node.extension.dim = flagDim;
            // The title, toggle action and dim flag are already set, so each case fills in only
            // the subtitle and icons.
            switch (type)
            {
                case UIType.Off:
                    node.subtitle = ResourceSettingHelper.Text("TV_SID_EDEN_STATUS_OFF");
                    node.focused_icon = GetResourcePath("Eden QuickSetting/51_pip_Off.json");
                    node.unfocused_icon = GetResourcePath("Eden QuickSetting/51_pip_Off.json");
                    break;
                case UIType.On:
                    // The On state takes its subtitle from a different key family than the Off
                    // state, but either key must resolve to non-empty text or the lookup throws.
                    node.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_ON_NEUTRALID");
                    node.focused_icon = GetResourcePath("Eden QuickSetting/50_pip_On.json");
                    node.unfocused_icon = GetResourcePath("Eden QuickSetting/50_pip_On.json");
                    break;
                // Returns "" instead of JSON, so a caller that parses the result must check for an
                // empty payload.
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(type));
                    return "";
            }

            return JsonSerializer.Serialize(node);
        }
    }
}
