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
    public sealed class ResourceSoundMode
    {
        /// <summary>
        /// Node Text Type.
        /// </summary>
        public enum TextType
        {
            Button_OK,
            Message_OCS,
            Message_SSA,
            Message_SSM,
            Mode,
            Title,
        }

        /// <summary>
        /// Node UI Type.
        /// </summary>
        public enum UIType
        {
            ADAPTIVE,
            AMPLIFY,
            CLEAR_VOICE,
            GAME,
            MOVIE,
            MUSIC,
            OPTIMIZE,
            SOUNDBAR_ADAPTIVE,
            SOUNDBAR_ADAPTIVE_PLUS,
            SOUNDBAR_BASSBOOST,
            SOUNDBAR_DTS_VIRTUALX,
            SOUNDBAR_GAME,
            SOUNDBAR_MOVIE,
            SOUNDBAR_MUSIC,
            SOUNDBAR_NIGHT,
            SOUNDBAR_SMART,
            SOUNDBAR_SPEECH,
            SOUNDBAR_SPORT,
            SOUNDBAR_STANDARD,
            SOUNDBAR_SURROUND,
            STANDARD,
        }

        private static readonly Dictionary<TextType, string> TEXT_SIDS = new Dictionary<TextType, string>
        {
            { TextType.Button_OK, "QS_SOUNDMODE_BUTTON_OK" },
            { TextType.Message_OCS, "QS_SOUNDMODE_MESSAGE_OCS" },
            { TextType.Message_SSA, "QS_SOUNDMODE_MESSAGE_SSA" },
            { TextType.Message_SSM, "QS_SOUNDMODE_MESSAGE_SSM" },
            { TextType.Mode, "QS_SOUNDMODE_MODE" },
            { TextType.Title, "QS_SOUNDMODE_TITLE" },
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
            { UIType.ADAPTIVE, "QS_SOUNDMODEUI_ADAPTIVE" },
            { UIType.AMPLIFY, "QS_SOUNDMODEUI_AMPLIFY" },
            { UIType.CLEAR_VOICE, "QS_SOUNDMODEUI_CLEAR_VOICE" },
            { UIType.GAME, "QS_SOUNDMODEUI_GAME" },
            { UIType.MOVIE, "QS_SOUNDMODEUI_MOVIE" },
            { UIType.MUSIC, "QS_SOUNDMODEUI_MUSIC" },
            { UIType.OPTIMIZE, "QS_SOUNDMODEUI_OPTIMIZE" },
            { UIType.SOUNDBAR_ADAPTIVE, "QS_SOUNDMODEUI_SOUNDBAR_ADAPTIVE" },
            { UIType.SOUNDBAR_ADAPTIVE_PLUS, "QS_SOUNDMODEUI_SOUNDBAR_ADAPTIVE_PLUS" },
            { UIType.SOUNDBAR_BASSBOOST, "QS_SOUNDMODEUI_SOUNDBAR_BASSBOOST" },
            { UIType.SOUNDBAR_DTS_VIRTUALX, "QS_SOUNDMODEUI_SOUNDBAR_DTS_VIRTUALX" },
            { UIType.SOUNDBAR_GAME, "QS_SOUNDMODEUI_SOUNDBAR_GAME" },
            { UIType.SOUNDBAR_MOVIE, "QS_SOUNDMODEUI_SOUNDBAR_MOVIE" },
            { UIType.SOUNDBAR_MUSIC, "QS_SOUNDMODEUI_SOUNDBAR_MUSIC" },
            { UIType.SOUNDBAR_NIGHT, "QS_SOUNDMODEUI_SOUNDBAR_NIGHT" },
            { UIType.SOUNDBAR_SMART, "QS_SOUNDMODEUI_SOUNDBAR_SMART" },
            { UIType.SOUNDBAR_SPEECH, "QS_SOUNDMODEUI_SOUNDBAR_SPEECH" },
            { UIType.SOUNDBAR_SPORT, "QS_SOUNDMODEUI_SOUNDBAR_SPORT" },
            { UIType.SOUNDBAR_STANDARD, "QS_SOUNDMODEUI_SOUNDBAR_STANDARD" },
            { UIType.SOUNDBAR_SURROUND, "QS_SOUNDMODEUI_SOUNDBAR_SURROUND" },
            { UIType.STANDARD, "QS_SOUNDMODEUI_STANDARD" },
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
            node.title = ResourceSettingHelper.Text("QS_SOUNDMODE_TITLE");
            node.subtitle = StateText(type);
            node.actionType = "toggle";
            node.focused_icon = GetResourcePath("Eden QuickSetting/soundmode_" + type.ToString() + ".json");
            node.unfocused_icon = node.focused_icon;
            node.extension.dim = flagDim;
            return node;
        }

        /// <summary>
        /// Create data of Setting: the sound-mode tile; with the AI sound on, the subtitle says so.
        /// </summary>
        public static string Data(UIType type, bool flagDim, bool aiStatus)
        {
            if (UI_SIDS.ContainsKey(type) == false)
            {
                FSLogger.DebugC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(type));
                return "";
            }
            var node = Node(type, flagDim);
            if (aiStatus)
            {
                node.subtitle = ResourceSettingHelper.Text("QS_SOUNDMODE_AI") + " " + node.subtitle;
            }
            return JsonSerializer.Serialize(node);
        }
    }
}
