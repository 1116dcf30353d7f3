/*
 * Builds the JSON for a layer element. Each Update writes the layer type, the item separator flag,
 * the list-info flag and an extension holding the dummy background color preset into UIJson.
 */
#pragma warning disable 1591
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.GameBar;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class CommonLayerElement : Element
    {
        /// <summary>
        /// Set once in the constructor and copied into every JSON this element builds.
        /// </summary>
        bool hasListInfo = false;
        public CommonLayerElement(Entity parent, bool hasListInfo) : base(parent, null)
        {
            this.hasListInfo = hasListInfo;
        }

        public override void Update()
        {
            var body = new JsonObject
            {
                {"uiData.type", "Layer"},
                {"item_separator", true },
                {"hasListInfo", hasListInfo },
            };

            var extension = new JsonObject
            {
                {"dummy_background_colorpreset", "CP_Plane200"},
            };

            body.Add("extension", extension);

            UIJson = body.ToString();
        }
    }
}
