/*
 * JsonSerializer's default settings write these lowercase property names unchanged as JSON keys,
 * and unset strings serialize as null.
 */
using System.Text.Json.Nodes;

namespace Tizen.Tv.App.CoBA.Components.EPG
{
    internal class UIData
    {
        public string title { get; set; }
        public string type { get; set; }
        public string focused_icon { get; set; }
        public string focused_bg_icon { get; set; }
        public string genre_id { get; set; }
        public JsonObject extension { get; set; }
        public int index { get; set; }
    }

}
