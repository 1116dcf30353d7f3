/*
 * Produces the edit layer's UI description as a JSON string: a layer with item separators, plus an
 * extension block that carries a background preset and item sizes.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingEditLayerElement : Element
    {
        public CompSettingEditLayerElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            UIJson = ResourceEditLayer.Data();

            // The key "uiData.type" is one literal property name containing a dot, not a nested
            // object.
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
