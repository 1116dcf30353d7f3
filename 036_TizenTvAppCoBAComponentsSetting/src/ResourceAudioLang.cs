using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSettingHelper;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Audio-language resources of the quick settings: codec names and the audio-language tile.
    /// </summary>
    public sealed class ResourceAudioLang
    {
        /// <summary>
        /// Node Text Type.
        /// </summary>
        public enum TextType
        {
            AAC,
            AAC_HE,
            AAC_LC,
            ADPCM,
            AMBE,
            AMR,
            DD,
            DD_ATSC,
            DD_PLUS,
            DD_PLUS_JOC,
            DOLBY_AC4,
            DOLBY_ATMOS,
            DTS,
            DTS_HD,
            G711,
            G722,
            G723,
            G726,
            G729,
            MPEG,
            MPEG_H,
            MS12,
            NONE,
            OPUS,
            PCM,
            RA,
            TEXT_AUDIO_LANGUAGE_SETTING,
            UNKNOWN,
            WMA,
            WMAPROHD,
        }

        private static readonly Dictionary<TextType, string> TEXT_SIDS = new Dictionary<TextType, string>
        {
            { TextType.AAC, "QS_AUDIOLANG_AAC" },
            { TextType.AAC_HE, "QS_AUDIOLANG_AAC_HE" },
            { TextType.AAC_LC, "QS_AUDIOLANG_AAC_LC" },
            { TextType.ADPCM, "QS_AUDIOLANG_ADPCM" },
            { TextType.AMBE, "QS_AUDIOLANG_AMBE" },
            { TextType.AMR, "QS_AUDIOLANG_AMR" },
            { TextType.DD, "QS_AUDIOLANG_DD" },
            { TextType.DD_ATSC, "QS_AUDIOLANG_DD_ATSC" },
            { TextType.DD_PLUS, "QS_AUDIOLANG_DD_PLUS" },
            { TextType.DD_PLUS_JOC, "QS_AUDIOLANG_DD_PLUS_JOC" },
            { TextType.DOLBY_AC4, "QS_AUDIOLANG_DOLBY_AC4" },
            { TextType.DOLBY_ATMOS, "QS_AUDIOLANG_DOLBY_ATMOS" },
            { TextType.DTS, "QS_AUDIOLANG_DTS" },
            { TextType.DTS_HD, "QS_AUDIOLANG_DTS_HD" },
            { TextType.G711, "QS_AUDIOLANG_G711" },
            { TextType.G722, "QS_AUDIOLANG_G722" },
            { TextType.G723, "QS_AUDIOLANG_G723" },
            { TextType.G726, "QS_AUDIOLANG_G726" },
            { TextType.G729, "QS_AUDIOLANG_G729" },
            { TextType.MPEG, "QS_AUDIOLANG_MPEG" },
            { TextType.MPEG_H, "QS_AUDIOLANG_MPEG_H" },
            { TextType.MS12, "QS_AUDIOLANG_MS12" },
            { TextType.NONE, "QS_AUDIOLANG_NONE" },
            { TextType.OPUS, "QS_AUDIOLANG_OPUS" },
            { TextType.PCM, "QS_AUDIOLANG_PCM" },
            { TextType.RA, "QS_AUDIOLANG_RA" },
            { TextType.TEXT_AUDIO_LANGUAGE_SETTING, "QS_AUDIOLANG_TEXT_AUDIO_LANGUAGE_SETTING" },
            { TextType.UNKNOWN, "QS_AUDIOLANG_UNKNOWN" },
            { TextType.WMA, "QS_AUDIOLANG_WMA" },
            { TextType.WMAPROHD, "QS_AUDIOLANG_WMAPROHD" },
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


        /// <summary>
        /// The audio track a tile shows.
        /// </summary>
        public class InputData
        {
            public string languageName;
            public string descriptor;
            public string formatName;
            public int languageIndex;
        }

        /// <summary>
        /// Create data of Setting: the audio-language tile; the subtitle is the language with its
        /// descriptor and format.
        /// </summary>
        public static string Data(InputData data, bool flagDim)
        {
            var node = new ResourcePreview();
            node.title = ResourceSettingHelper.Text("QS_AUDIOLANG_TITLE");
            var parts = new List<string>();
            foreach (var part in new[] { data?.languageName, data?.descriptor, data?.formatName })
            {
                if (string.IsNullOrEmpty(part) == false)
                {
                    parts.Add(part);
                }
            }
            node.subtitle = string.Join(" ", parts);
            node.actionType = "toggle";
            node.focused_icon = GetResourcePath("Eden QuickSetting/audiolanguage.json");
            node.unfocused_icon = node.focused_icon;
            node.extension.dim = flagDim;
            return JsonSerializer.Serialize(node);
        }
    }
}
