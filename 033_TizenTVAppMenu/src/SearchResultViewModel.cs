/*
 * Chooses what the search result page shows and records that choice in searchResultType. The
 * search manager's result is used first. Failing that, and only when no search keyword is set, the
 * saved recent searches are used. Otherwise empty lists are returned and the page is marked as
 * hint text. A source counts only when both its group list and its item list are non-null and
 * non-empty.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    //결국은 searchresult에 담을 데이터 소스만 만들어지는 과정이다.
    class SearchResultViewModel : SettingListViewModel
    {
        #nullable enable

        /// <summary>
        /// Starts as Recent and is overwritten on every call to GenerateGroupsAndItems, so it
        /// reflects the page content only after that call.
        /// </summary>
        public SearchResultType searchResultType = SearchResultType.Recent;

        #nullable disable
        protected override (List<NSTileViewModel> viewModelGroups, List<List<NSTileViewModel>> viewModelsInfo) GenerateGroupsAndItems()
        {
            var (resultGroups, resultInfo)  = Singleton.Resolve<SearchManager>().GetSearchResult();
            FSLogger.InfoC($"{resultGroups?.Count} {resultInfo?.Count}");
            //결과를 가져온 상황이다.!
            if( resultGroups?.Count > 0 && resultInfo?.Count > 0)
            {
                searchResultType = SearchResultType.SearchResult;
                return (resultGroups, resultInfo);
            }
            //recent -> hint 순으로 상황을 체크한다.
            if (string.IsNullOrEmpty(StateMachine.SearchStatus.SearchResultKeyword))
            {
                (resultGroups, resultInfo) = Singleton<SearchRecentManager>.GetInstance().GetSearchRecent();
            }
            // A non-empty keyword skips the recent lookup. A search that returned nothing
            // therefore falls through to hint text here, instead of showing recent searches.
            if (resultGroups?.Count > 0 && resultInfo?.Count > 0)
            {
                searchResultType = SearchResultType.Recent;
                return (resultGroups, resultInfo);
            }

            searchResultType = SearchResultType.HintText;
            return (new List<NSTileViewModel>(), new List<List<NSTileViewModel>>());
        }
    }
}
