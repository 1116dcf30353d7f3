using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Component cache for media zero category component
    /// </summary>
    public class CompMediaZeroCategoryCache : ComponentCache
    {
        /// <summary>
        /// ComponentCache implement for getting component item that need to create
        /// </summary>
        /// <param name="items">items to be outputted</param>
        /// <returns>result. true to success, or fail.</returns>
        public override bool GetItems(out string[] items)
        {
            // Android TV models get no children; null items with true still count as success.
            if (FSSystemProperty.IsAndroidTV)
            {
                FSLogger.InfoC("No child for AoT model");
                items = null;
                return true;
            }
            List<string> list = new List<string>();
            // The media category always holds only the top banner on other models.
            list.Add("d/topbanner");

            foreach (var s in list)
            {
                FSLogger.DebugC(s);
            }
            items = list.ToArray();
            return true;
        }
    }
}
