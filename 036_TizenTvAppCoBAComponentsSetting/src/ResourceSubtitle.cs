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
    public sealed class ResourceSubtitle
    {
        /// <summary>
        /// Node UI Type.
        /// </summary>
        public enum UIType
        {
            Off,
            Multi,
        }

        private static readonly Dictionary<UIType, string> UI_SIDS = new Dictionary<UIType, string>
        {
            { UIType.Off, "QS_SUBTITLEUI_OFF" },
            { UIType.Multi, "QS_SUBTITLEUI_MULTI" },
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
            node.title = ResourceSettingHelper.Text("QS_SUBTITLE_TITLE");
            node.subtitle = StateText(type);
            node.actionType = "toggle";
            node.focused_icon = GetResourcePath("Eden QuickSetting/subtitle_" + type.ToString() + ".json");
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

        /// <summary>
        /// The subtitle track a tile shows.
        /// </summary>
        public class InputData
        {
            public string subtitleName;
            public bool subtitleHohMode;
        }

        /// <summary>
        /// Create data of Setting: a subtitle track; a hearing-impaired track is marked.
        /// </summary>
        public static string Data(UIType type, InputData data, bool flagDim)
        {
            var node = Node(type, flagDim);
            node.subtitle = data?.subtitleName ?? "";
            if (data != null && data.subtitleHohMode)
            {
                node.subtitle += " (" + ResourceSettingHelper.Text("QS_SUBTITLE_HOH") + ")";
            }
            return JsonSerializer.Serialize(node);
        }
    }
}
