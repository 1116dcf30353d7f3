/*
 * An always-hidden placeholder component carries a single element whose UIJson is a fixed object
 * with type "Dummy".
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompDHCategoryDummyLayer : Component
    {
        public static readonly string CLASS_ID = "d/dhcategory.dummy_layer";

        public CompDHCategoryDummyLayer(Component parent, string instanceID) : base(parent, CLASS_ID, instanceID)
        {
            FSLogger.Debug("CompDHCategoryDummyLayer");
            Visible = false;
            // The element starts with null JSON; its UIJson is filled in by Update.
            Elements = new Element[] { new CompDHCategoryDummyLayerElement(this, null) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompDHCategoryDummyLayer(parent, instanceId);
        }
    }

    class CompDHCategoryDummyLayerElement : Element
    {
        public CompDHCategoryDummyLayerElement(Entity parent, string json = null) : base(parent, json) {}

        public override void Update()
        {
            // Visibility is forced off again on every Update, so any later change to the parent's
            // Visible is undone.
            Parent.Visible = false;

            // Builds {"type":"Dummy"} and releases the JsonMapPair once the string is produced.
            var map = new JsonMapPair();
            map.Add("type", "Dummy");
            UIJson = map.ToJsonString();
            map.Dispose();
        }
    }
}
