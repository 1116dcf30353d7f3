using System;
using System.Globalization;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    partial class CompWebAppTile
    {
        /// <summary>
        /// Reads a preview's display window and progress flag from its JSON "extension": display_from and
        /// display_until (UTC seconds, as a number or a numeric string; missing reads as 0) and is_progress (a
        /// nonzero number, "1" or true). The refs are left as they are when the data has no extension or
        /// cannot be parsed.
        /// </summary>
        public static void GetExtension(string data, ref long displayFrom, ref long displayUntil, ref bool isProgress)
        {
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            try
            {
                JsonNode extension = JsonNode.Parse(data)?["extension"];
                if (extension == null)
                {
                    return;
                }
                displayFrom = ReadLong(extension["display_from"]);
                displayUntil = ReadLong(extension["display_until"]);
                JsonNode progress = extension["is_progress"];
                isProgress = progress != null && (progress.ToJsonString() == "true" || ReadLong(progress) != 0);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("GetExtension: %s1", e.Message);
            }
        }

        private static long ReadLong(JsonNode node)
        {
            if (node == null)
            {
                return 0;
            }
            string text = node.ToJsonString().Trim('"');
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long value) ? value : 0;
        }
    }
}
