/*
 * Builds the child id list for the media zero category. The banner always comes first, and the
 * tabs component that follows depends on the disclaimer's default agreement. Android TV models get
 * no children.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMediaZeroCategoryCache : ComponentCache
    {
        public CompMediaZeroCategoryCache()
        {

        }

        public override bool GetItems(out string[] items)
        {
            // Android TV still returns true, but items is null rather than an empty array, so
            // callers must handle null.
            if (FSSystemProperty.IsAndroidTV)
            {
                FSLogger.InfoC("No child for AoT model");
                items = null;
                return true;
            }
            
            List<string> componentList = new List<string>();
            componentList.Add("d/topbanner");
            // If the disclaimer is not agreed by default, the list becomes "d/topbanner",
            // "d/tabs.nativeTV"; otherwise the second id is CompZeroTabs.CLASS_ID.
            if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                componentList.Add("d/tabs.nativeTV");
            }
            else
            {
                componentList.Add(CompZeroTabs.CLASS_ID);
            }
            // Logs each id in order before returning.
            foreach (var c in componentList)
            {
                FSLogger.DebugC(c);
            }

            items = componentList.ToArray();
            return true;
        }
    }
}
