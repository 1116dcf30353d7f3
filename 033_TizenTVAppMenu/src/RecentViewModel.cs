/*
 * Builds the recent-items page model. The root tile's child tiles become the groups, and the
 * recent item list becomes the single list of items.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

#nullable enable

namespace Tizen.TV.App.Menu
{
    class RecentViewModel : SettingListViewModel
    {
        protected override (List<NSTileViewModel> viewModelGroups, List<List<NSTileViewModel>> viewModelsInfo) GenerateGroupsAndItems()
        {
            var viewModelGroups = TransClass.TransList(Singleton<DataManager>.GetInstance().GetChildren(RootTile).ToList());
            var recentItemList = Singleton<RecentDataManager>.GetInstance().GetRecentItemList();
            var viewModelsInfo = new List<List<NSTileViewModel>>()
            {
                TransClass.TransList(recentItemList)
            };
            return (viewModelGroups, viewModelsInfo);
        }
    }
}
