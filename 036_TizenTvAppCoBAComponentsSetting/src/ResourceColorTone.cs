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
    public sealed class ResourceColorTone
    {
        /// <summary>
        /// Node UI Type.
        /// </summary>
        public enum UIType
        {
            TypeCool,
            TypeCustom,
            TypeNatural,
            TypeOff,
            TypeStandard,
            TypeWarm1,
            TypeWarm2,
        }

        private static readonly Dictionary<UIType, string> UI_SIDS = new Dictionary<UIType, string>
        {
            { UIType.TypeCool, "QS_COLORTONEUI_TYPECOOL" },
            { UIType.TypeCustom, "QS_COLORTONEUI_TYPECUSTOM" },
            { UIType.TypeNatural, "QS_COLORTONEUI_TYPENATURAL" },
            { UIType.TypeOff, "QS_COLORTONEUI_TYPEOFF" },
            { UIType.TypeStandard, "QS_COLORTONEUI_TYPESTANDARD" },
            { UIType.TypeWarm1, "QS_COLORTONEUI_TYPEWARM1" },
            { UIType.TypeWarm2, "QS_COLORTONEUI_TYPEWARM2" },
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
            node.title = ResourceSettingHelper.Text("QS_COLORTONE_TITLE");
            node.subtitle = StateText(type);
            node.actionType = "toggle";
            node.focused_icon = GetResourcePath("Eden QuickSetting/colortone_" + type.ToString() + ".json");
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
