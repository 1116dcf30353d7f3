using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSettingHelper;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Node resources for the Setting module (the revision the quick-settings component 007 uses).
    /// </summary>
    public sealed class ResourceAutoMotion
    {
        /// <summary>
        /// Node Text Type.
        /// </summary>
        public enum TextType
        {
            AutoMotionSetting,
        }

        /// <summary>
        /// Node UI Type.
        /// </summary>
        public enum UIType
        {
            AUTO,
            CUSTOM,
            OFF,
        }

        private static readonly Dictionary<TextType, string> TEXT_SIDS = new Dictionary<TextType, string>
        {
            { TextType.AutoMotionSetting, "QS_AUTOMOTION_AUTOMOTIONSETTING" },
        };

        /// <summary>
        /// Get Text of Setting.
        /// </summary>
        public static string Text(TextType type)
        {
            if (TEXT_SIDS.TryGetValue(type, out string id))
            {
                return ResourceSettingHelper.Text(id);
            }
            FSLogger.DebugC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(type));
            return "";
        }

        private static readonly Dictionary<UIType, string> UI_SIDS = new Dictionary<UIType, string>
        {
            { UIType.AUTO, "QS_AUTOMOTIONUI_AUTO" },
            { UIType.CUSTOM, "QS_AUTOMOTIONUI_CUSTOM" },
            { UIType.OFF, "QS_AUTOMOTIONUI_OFF" },
        };

        /// <summary>
        /// The state name of a UI type, or an empty string for an undefined one.
        /// </summary>
        private static string StateText(UIType type)
        {
            if (UI_SIDS.TryGetValue(type, out string id))
            {
                return ResourceSettingHelper.Text(id);
            }
            FSLogger.DebugC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(type));
            return "";
        }

        /// <summary>
        /// The preview node of a state: title, state subtitle, the state's animation and the dim flag.
        /// </summary>
        private static ResourcePreview Node(UIType type, bool flagDim)
        {
            var node = new ResourcePreview();
            node.title = ResourceSettingHelper.Text("QS_AUTOMOTION_TITLE");
            node.subtitle = StateText(type);
            node.actionType = "toggle";
            node.focused_icon = GetResourcePath("Eden QuickSetting/automotion_" + type.ToString() + ".json");
            node.unfocused_icon = node.focused_icon;
            node.extension.dim = flagDim;
            return node;
        }

        /// <summary>
        /// Create data of Setting: the tile of the given state.
        /// </summary>
        public static string Data(UIType type, bool flagDim)
        {
            if (UI_SIDS.ContainsKey(type) == false)
            {
                FSLogger.DebugC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(type));
                return "";
            }
            return JsonSerializer.Serialize(Node(type, flagDim));
        }
    }
}
