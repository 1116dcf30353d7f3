using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Component cache for menu category component
    /// </summary>
    public class CompMenuCategoryCache : ComponentCache
    {
        /// <summary>
        /// ComponentCache implement for getting component item that need to create
        /// </summary>
        /// <param name="items">items to be outputted</param>
        /// <returns>result. true to success, or fail.</returns>
        public override bool GetItems(out string[] items)
        {
            // Fixed child set for the menu category; the list order is the order the ids are
            // returned.
            List<string> list = new List<string>();

            list.Add("d/topmenu");
            list.Add("s/source");
            list.Add("s/setting");
            list.Add("s/exit");
            list.Add("d/demo");

            items = list.ToArray();
            return true;
        }
    }
}
