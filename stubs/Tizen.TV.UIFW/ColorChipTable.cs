// Stand-in for the TV platform's Tizen.TV.UIFW.UIConfig.ColorChipTable: the table of named colour chips
// ("CC_...") that apps extend from JSON files. A file is read as nested JSON objects; every string property
// is a chip name and its colour ("#RRGGBB" or "#RRGGBBAA"), and an object holding "id"/"name" with
// "color"/"value" is one chip too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Tizen.TV.UIFW.UIConfig
{
    public class ColorChipTable
    {
        private static readonly ColorChipTable instance = new ColorChipTable();
        private readonly Dictionary<string, string> chips = new Dictionary<string, string>();

        public static ColorChipTable Instance => instance;

        public void UpdateColorChipTable(string jsonFilePath)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(jsonFilePath)))
            {
                lock (chips)
                {
                    Read(doc.RootElement);
                }
            }
        }

        public bool ExistColorChip(string name)
        {
            lock (chips)
            {
                return name != null && chips.ContainsKey(name);
            }
        }

        /// <summary>The chip's colour; transparent black for a chip that is not in the table.</summary>
        public Tizen.NUI.Color GetColor(string name)
        {
            string value = GetColorValue(name);
            return value == null ? new Tizen.NUI.Color(0, 0, 0, 0) : new Tizen.NUI.Color(value);
        }

        internal string GetColorValue(string name)
        {
            lock (chips)
            {
                return name != null && chips.TryGetValue(name, out string value) ? value : null;
            }
        }

        private void Read(JsonElement element)
        {
            if (element.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement item in element.EnumerateArray())
                {
                    Read(item);
                }
                return;
            }
            if (element.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            string id = Text(element, "id") ?? Text(element, "name");
            string color = Text(element, "color") ?? Text(element, "value");
            if (id != null && color != null)
            {
                chips[id] = color;
                return;
            }
            foreach (JsonProperty property in element.EnumerateObject())
            {
                if (property.Value.ValueKind == JsonValueKind.String)
                {
                    chips[property.Name] = property.Value.GetString();
                }
                else
                {
                    Read(property.Value);
                }
            }
        }

        private static string Text(JsonElement element, string name)
        {
            return element.TryGetProperty(name, out JsonElement value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }
    }
}
