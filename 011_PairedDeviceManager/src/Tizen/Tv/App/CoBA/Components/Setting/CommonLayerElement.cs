/*
 * Describes a separator layer element for the UI as a JSON string.
 */
using System.Text.Json.Nodes;
using Tizen.Applications.Notifications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class CommonLayerElement : Element
    {
        public CommonLayerElement(Entity parent) : base(parent)
        {
        }

        /// <summary>
        /// Rebuilds the JSON on each call: a Layer type with an item separator, plus an extension
        /// object holding the background colour preset, serialized into UIJson.
        /// </summary>
        public override void Update()
        {
            JsonObject jsonObj = new JsonObject()
            {
                {"uiData.type", "Layer"},
                {"item_separator", true},
            };

            JsonObject jsonBackground = new JsonObject()
            {
                {"dummy_background_colorpreset", "CP_Plane200"},
            };

            jsonObj.Add("extension", jsonBackground);
            UIJson = jsonObj.ToString();
        }
    }
}
