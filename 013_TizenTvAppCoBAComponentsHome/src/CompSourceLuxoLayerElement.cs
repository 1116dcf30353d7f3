/*
 * Builds the Luxo layer's element: it loads the source preview layer UI JSON and, when the element
 * has a parent, sets the top-level title to JSON null. A parse error is logged and leaves UIJson
 * as loaded.
 */
using Tizen.TV.Service.CoBA.BPI;
using System;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompSourceLuxoLayerElement : Element
    {
        public CompSourceLuxoLayerElement(Entity parent) : base(parent)
        {

        }

        public override void Update()
        {
            //새로운 방식으로 UI구성
            UIJson = ResourceSource.SourcePreviewLayer();

            UpdateDefaultLayer();
        }

        private void UpdateDefaultLayer()
        {
            if (Parent != null)
            {
                try
                {
                    var node = JsonNode.Parse(UIJson);
                    // The key is kept with a null value; a non-object root throws and is caught
                    // below.
                    node["title"] = null;
                    UIJson = node.ToJsonString();
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("parse error - %s1", e.Message);
                }
            }
        }
    }
}
