/*
 * Supplies a fixed child id list for the menu category. GetItems always succeeds and returns the
 * same five ids each time.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMenuCategoryCache : ComponentCache
    {
        public CompMenuCategoryCache() 
        {

        }

        public override bool GetItems(out string[] items)
        {
            List<string> componentList = new List<string>();
            componentList.Add("d/topmenu");
            componentList.Add("s/source");
            componentList.Add("s/setting");
            componentList.Add("s/exit");
            componentList.Add("d/demo");

            // The array keeps the order in which the ids were added, topmenu first and demo last.
            items = componentList.ToArray();
            return true;
        }
    }
}
