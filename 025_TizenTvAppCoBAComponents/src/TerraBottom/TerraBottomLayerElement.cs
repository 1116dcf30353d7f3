/*
 * Renders the bottom bar layer as JSON holding only type ButtonPreviewLayer.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.TerraBottom
{
    public class TerraBottomLayerElement : Element
    {
        public TerraBottomLayerElement(Entity entity)
            : base(entity, null)
        {
        }

        public override void Update()
        {
            JsonMapPair jmap = new JsonMapPair();
            jmap.Add("type", "ButtonPreviewLayer");

            UIJson = jmap.ToJsonString();

            // UIJson is read out of the map before the map is disposed.
            jmap.Dispose();
        }
    }
}
