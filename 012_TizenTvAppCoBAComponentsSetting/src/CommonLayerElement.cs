/*
 * Produces the fixed JSON that the network settings, network status and saved access point layers
 * use as their only element: a Layer type with item separators, plus a background colour preset
 * nested under an extension object.
 */
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class CommonLayerElement : Element
    {
        public CommonLayerElement(Entity parent) : base(parent) { }

        public override void Update()
        {
            JsonObject json = new JsonObject()
            {
                { "uiData.type", "Layer" },
                { "item_separator", true }
            };

            JsonObject extension = new JsonObject() {
                { "dummy_background_colorpreset", "CP_Plane200" }
            };
            json.Add("extension", extension);

            UIJson = json.ToString();
        }
    }
}
