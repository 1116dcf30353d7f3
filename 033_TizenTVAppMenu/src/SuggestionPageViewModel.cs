/*
 * Builds the suggestion page as at most one group. A hidden tile styled "mediatory" heads a list
 * of suggestion cards, one per entry from the suggestion manager. Each card takes the suggestion's
 * menu ID and message, and a background image chosen by its position. With no suggestions, both
 * returned lists stay empty.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

#nullable enable
namespace Tizen.TV.App.Menu
{
    class SuggestionPageViewModel : SettingListViewModel
    {
        protected override (List<NSTileViewModel> viewModelGroups, List<List<NSTileViewModel>> viewModelsInfo) GenerateGroupsAndItems()
        {
            var viewModelGroups = new List<NSTileViewModel>();
            //각type별 실제 view model
            var viewModelsInfo = new List<List<NSTileViewModel>>();
            // The header tile is not visible. Its ID is the root's menu ID plus "_group_0", to
            // match group index 0.
            var awsItem = new NSTileViewModel(new NSTile(RootTile.MenuID, RootTile.MenuID + "_group_0", $"{RootTile}_mediatory", groupIndex:0,
                UIData:new MenuItemUIData{bVisible = false, strUIStyle = "mediatory"}, _helpData:null));
            var cardItems = new List<NSTile>();

            // idx counts cards in enumeration order and picks the background image. The first
            // suggestion gets GetCardImagePath(0), the second gets GetCardImagePath(1), and so on.
            int idx = 0;
            foreach(var card in Singleton.Resolve<SuggestionManager>().GetSuggestions())
            {
                FSLogger.Info("add " + card.menuID);
                cardItems.Add(new NSTile
                {
                    MenuID = card.menuID,
                    UIData = new MenuItemUIData
                    {
                        strUIStyle = "suggestion.item",
                        strSelectStyle = "suggestionitem",
                        bEnable = true,
                        strDisplayName = card.message,
                        strBackgroundImageResource = SuggestionManager.GetCardImagePath(idx)
                    }
                });
                idx++;
            }
            // The group and its item list are added together, and only when at least one card
            // exists. This keeps both returned lists the same length, either zero or one.
            if(cardItems.Count > 0)
            {
                viewModelsInfo.Add(TransClass.TransList(cardItems));
                viewModelGroups.Add(awsItem);
                foreach (var item in viewModelsInfo[0])
                {
                    FSLogger.InfoC("item: %s1", s1: item.MenuID);
                }
            }
            return (viewModelGroups, viewModelsInfo);
        }
    }
}
