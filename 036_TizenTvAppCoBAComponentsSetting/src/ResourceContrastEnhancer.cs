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
    public sealed class ResourceContrastEnhancer
    {
        /// <summary>
        /// Node UI Type.
        /// </summary>
        public enum UIType
        {
            High,
            Low,
            Off,
        }

        private static readonly Dictionary<UIType, string> UI_SIDS = new Dictionary<UIType, string>
        {
            { UIType.High, "QS_CONTRASTENHANCERUI_HIGH" },
            { UIType.Low, "QS_CONTRASTENHANCERUI_LOW" },
            { UIType.Off, "QS_CONTRASTENHANCERUI_OFF" },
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
            node.title = ResourceSettingHelper.Text("QS_CONTRASTENHANCER_TITLE");
            node.subtitle = StateText(type);
            node.actionType = "toggle";
            node.focused_icon = GetResourcePath("Eden QuickSetting/contrastenhancer_" + type.ToString() + ".json");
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
