using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSettingHelper;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Message texts of the quick settings.
    /// </summary>
    public sealed class ResourceMessage
    {
        /// <summary>
        /// Node Text Type.
        /// </summary>
        public enum TextType
        {
            S64_SYSTEM_INPUT_LIMITED,
        }

        private static readonly Dictionary<TextType, string> TEXT_SIDS = new Dictionary<TextType, string>
        {
            { TextType.S64_SYSTEM_INPUT_LIMITED, "QS_MESSAGE_S64_SYSTEM_INPUT_LIMITED" },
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

    }
}
