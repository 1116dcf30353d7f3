/*
 * Builds the zero layer's child list from the installed downloadable apps listed in component view
 * mode, turning each store ID into a web app component ID.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    internal class CompLauncherZeroLayerCache : ComponentCache
    {
        public CompLauncherZeroLayerCache()
        {
        }

        public override bool GetItems(out string[] items)
        {
            List<DownloadableApp> downloadableApps_list;
            List<string> compWebAppList;

            try
            {
                downloadableApps_list = new AppDB().GetAppList(APPFeature.ALL, APPViewMode.COMPONENT);
                if (downloadableApps_list != null)
                {
                    // Each resulting ID is logged, and the list keeps the app database's order.
                    compWebAppList = downloadableApps_list.ConvertAll(x => Component.ComponentID(CompWebApp.CLASS_ID, x.StoreId));
                    foreach (var webapp in compWebAppList)
                    {
                        FSLogger.ErrorC(webapp);
                    }
                    items = compWebAppList.ToArray();
                }
                else
                {
                    items = null;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                items = null;
            }

            // True is returned on every path, including a null list or a caught exception; in
            // those two cases items is null rather than empty.
            return true;
        }
    }
}
