/*
 * Child list for CompTerraBottomLayer: one item ID built from the item class ID and instance "UP",
 * matching the item's case labels.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.TerraBottom
{
    public class TerraBottomLayerCache : ComponentCache
    {
        public TerraBottomLayerCache()
        {
        }

        public override bool GetItems(out string[] items)
        {
            List<string> list = new List<string>()
            {
                Component.ComponentID(CompTerraBottomItem.CLASS_ID, "UP")
            };

            items = list.ToArray();

            return true;
        }
    }
}
