/*
 * Builds the default layer's element: it loads the source preview layer UI JSON and, only when the
 * element has a parent, sets its title to JSON null. A parse error is logged and leaves UIJson
 * unchanged.
 */
using Tizen.TV.Service.CoBA.BPI;
using System;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.Common;
 
namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompSourceDefaultLayerElement : Element
    {
        public CompSourceDefaultLayerElement(Entity parent) : base(parent)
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
                    // The key stays in the JSON with a null value; a non-object root throws and is
                    // caught below.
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
