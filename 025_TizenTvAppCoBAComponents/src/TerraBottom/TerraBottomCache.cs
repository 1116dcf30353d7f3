/*
 * Child list for CompTerraBottom: GetItems always yields the one layer class ID and reports
 * success.
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.TerraBottom
{
    public class TerraBottomCache : ComponentCache
    {
        public TerraBottomCache()
        {
        }

        public override bool GetItems(out string[] items)
        {
            items = new string[]
            {
                CompTerraBottomLayer.CLASS_ID
            };

            return true;
        }
    }
}
