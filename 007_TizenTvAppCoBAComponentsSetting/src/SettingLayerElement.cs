/*
 * Produces the main settings layer's UI description as JSON: a layer with item separators, plus an
 * extension holding a background preset and item sizes of 28.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class SettingLayerElement : Element
    {
        public SettingLayerElement(Entity parent) : base(parent) { }

        public override void Update()
        {
            // As in the edit layer element, "uiData.type" is a single property name, not a nested
            // path.
            JsonObject obj = new JsonObject()
            {
                { "uiData.type", "Layer" },
                { "item_separator", true },
            };

            JsonObject extension = new JsonObject()
            {
                { "dummy_background_colorpreset", "CP_Plane200" },
                { "item_height", 28 },
                { "item_width", 28 },
            };

            obj.Add("extension", extension);

            UIJson = obj.ToString();
        }
    }
}
