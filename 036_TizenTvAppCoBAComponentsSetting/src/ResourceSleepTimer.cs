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
    public sealed class ResourceSleepTimer
    {
        /// <summary>
        /// Node Text Type.
        /// </summary>
        public enum TextType
        {
            CNF_SLEEP_TIMER,
        }

        /// <summary>
        /// Node UI Type.
        /// </summary>
        public enum UIType
        {
            HUNDRED_EIGHTY_MIN,
            HUNDRED_TWENTY_MIN,
            OFF,
            SIXTY_MIN,
            THIRTY_MIN,
        }

        private static readonly Dictionary<TextType, string> TEXT_SIDS = new Dictionary<TextType, string>
        {
            { TextType.CNF_SLEEP_TIMER, "QS_SLEEPTIMER_CNF_SLEEP_TIMER" },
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
            { UIType.HUNDRED_EIGHTY_MIN, "QS_SLEEPTIMERUI_HUNDRED_EIGHTY_MIN" },
            { UIType.HUNDRED_TWENTY_MIN, "QS_SLEEPTIMERUI_HUNDRED_TWENTY_MIN" },
            { UIType.OFF, "QS_SLEEPTIMERUI_OFF" },
            { UIType.SIXTY_MIN, "QS_SLEEPTIMERUI_SIXTY_MIN" },
            { UIType.THIRTY_MIN, "QS_SLEEPTIMERUI_THIRTY_MIN" },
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
            node.title = ResourceSettingHelper.Text("QS_SLEEPTIMER_TITLE");
            node.subtitle = StateText(type);
            node.actionType = "toggle";
            node.focused_icon = GetResourcePath("Eden QuickSetting/sleeptimer_" + type.ToString() + ".json");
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
        /// Create data of Setting: the running timer, its remaining minutes as the subtitle.
        /// </summary>
        public static string Data(int remainTime, bool flagDim)
        {
            var node = Node(UIType.OFF, flagDim);
            node.subtitle = string.Format(ResourceSettingHelper.Text("QS_SLEEPTIMER_REMAIN"), remainTime);
            node.focused_icon = GetResourcePath("Eden QuickSetting/sleeptimer_On.json");
            node.unfocused_icon = node.focused_icon;
            return JsonSerializer.Serialize(node);
        }
    }
}
