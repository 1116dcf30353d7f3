/*
 * Runs menu searches on background tasks and keeps the latest result as static lists guarded by a
 * lock: one list of category group tiles and one list of item tiles per category. A search filters
 * keyword hits from the DataDBCache and groups them by category. It orders groups by the main
 * menu's child order and items by depth then name, then publishes the lists and keyword and tells
 * the view to show the result page or the no-result page. A generation counter goes up on every
 * reset, so each background pass can detect that a newer search, a Clear or a stopped search
 * controller has made it stale and drop its work. Readers get copies with the keyword highlighted,
 * and a separate pass refreshes each item's enable state in a copy before swapping it in.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Network.Bluetooth;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.App.Menu.SearchController;

namespace Tizen.TV.App.Menu
{
    internal class SearchManager : SingletonObj
    {
        /// <summary>
        /// Outcome of one search pass. HasResult and NoResult choose which page the view is told to
        /// show, and Error means the pass went stale, so no view event is sent.
        /// </summary>
        enum SearchResult
        {
            NoResult = 0,
            HasResult,
            Error
        }

        // caution
        // please keep same tile order with firstpage tiles
        static List<NSTileViewModel> searchResultGroups = new List<NSTileViewModel>();
        /// <summary>
        /// Parallel to searchResultGroups: entry i holds the item tiles of group i, so both lists
        /// must be written together under searchResultSync.
        /// </summary>
        static List<List<NSTileViewModel>> searchResultItems = new List<List<NSTileViewModel>>();
        /// <summary>
        /// Generation counter raised by ResetSearchKeyword; a pass that captured an older value
        /// treats its work as stale.
        /// </summary>
        static int searchCount = 0;
        /// <summary>
        /// Total item tiles across all groups of the published result; zero after a reset or after
        /// a search with no hits.
        /// </summary>
        static int searchResultNum = 0; 

        /// <summary>
        /// Guards the result lists, the counter bump and the published keyword, so a pass can check
        /// staleness and publish as one step.
        /// </summary>
        static readonly object searchResultSync = new object();

        /// <summary>
        /// Filled on first use from the main menu's child order and then reused; it stays null, and
        /// is fetched again on the next call, if the fetch returns null.
        /// </summary>
        static Dictionary<string, int> firstPageOrderMap = null; 
        static readonly object firstPageOrderSync = new object();
        /// <summary>
        /// Menu IDs excluded from results by exact match, in addition to any ID carrying the terms
        /// prefix.
        /// </summary>
        static readonly List<string> ignoreList = new List<string>() {"offtimer1-weekcheckbox", "piponoff"};
        
        public SearchManager()
        {
        }

        /// <summary>
        /// Stopping drops the published result and bumps the generation, so any pass still running
        /// discards its output.
        /// </summary>
        public override void Stop()
        {
            FSLogger.Info("Stop");
            Clear();
        }    

        /// <summary>
        /// Runs the search off the calling thread and catches every exception, so a failure is only
        /// logged. On Error nothing is sent; otherwise the keyword just published by the pass is
        /// read back and passed along with the page event.
        /// </summary>
        public void StartSearchTask(string searchKey)
        {
            Task.Run(() => 
            {
                FSLogger.Info($"start search {searchKey}");
                try
                {
                    SearchResult bRet = SearchWithKeyword(searchKey);
                    FSLogger.Info($"get result {bRet.ToString()} {searchResultNum} items");
                    if (bRet == SearchResult.Error)
                        return;

                    string strCurrentKeyword = StateMachine.SearchStatus.SearchResultKeyword;
                    FSEventManager.Send(o => 
                    {
                        FSLogger.Info($"update search result for {strCurrentKeyword}");

                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
                            bRet == SearchResult.HasResult ? ViewEvent.UpdateSearchResultPage : ViewEvent.UpdateSearchNoResultPage, 
                            new object[] {strCurrentKeyword});
                    });
                }
                catch(Exception e)
                {
                    FSLogger.Error(e.ToString());
                }
                FSLogger.Info("end");
            });
        }

        /// <summary>
        /// Refreshes the enable flags of the shown result in the background and asks the view to
        /// redraw the result page only when the refreshed list was actually swapped in.
        /// </summary>
        public void UpdateEnableForSearchResult()
        {
            Task.Run(() =>
            {
                FSLogger.Info("start UpdateEnableForSearchResult");

                try
                {
                    bool bRet = UpdateEnableValueForSearchResult();
                    FSLogger.Info($"update enable end {bRet}");
                    if (!bRet)
                        return;

                    FSEventManager.Send(o =>
                    {
                        FSLogger.Info($"update search result");
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdateSearchResultPage);
                    });
                }
                catch(Exception e)
                {
                    FSLogger.Error(e.ToString());
                }
                FSLogger.Info("end UpdateEnableForSearchResult");
            });
        }

        /// <summary>
        /// Copies both lists under the lock so callers never share tile objects with the stored
        /// result, then highlights the current keyword in the copied item titles outside the lock.
        /// The groups list is returned without highlighting.
        /// </summary>
        public (List<NSTileViewModel> searchResultGroups, List<List<NSTileViewModel>> searchResultItems) GetSearchResult()
        {
            List<NSTileViewModel> searchResultGroups = null;
            List<List<NSTileViewModel>> searchResultItems = null; 

            lock (searchResultSync)
            {
                searchResultGroups = SearchManager.searchResultGroups?.Select(t=>new NSTileViewModel(t))?.ToList();
                searchResultItems = SearchManager.searchResultItems?.Select(i => i?.Select(t=>new NSTileViewModel(t))?.ToList())?.ToList();
            }

            FSLogger.Info("UpdateDisplaySearchResult start");
            // ref lets the method work on the copy; it returns early and leaves plain titles if
            // the keyword is empty, which is the state after a reset.
            UpdateDisplaySearchResult(StateMachine.SearchStatus.SearchResultKeyword, ref searchResultItems);
            FSLogger.Info("UpdateDisplaySearchResult end");

            return (searchResultGroups, searchResultItems);
        }

        public void Clear()
        {
            // ResetSearchKeyword takes the same lock again; C# locks are reentrant on one thread,
            // so this nesting does not block.
            lock(searchResultSync)
            {
                ResetSearchKeyword();
            }
        }

        /// <summary>
        /// Builds and publishes the result for one keyword. It starts a new generation first, so a
        /// search still running for an older keyword stops at its next staleness check. It then
        /// repeats that check while filtering hits and once more under the lock before publishing.
        /// </summary>
        SearchResult SearchWithKeyword(string keyword)
        {
            FSLogger.Info($"Start SearchWithKeyword {keyword} CacheReady {DataDBCache.CacheReady}");

            int curSearchIndex = ResetSearchKeyword();
            // The staleness check here runs only when a wait for the cache and language data
            // actually happened, since only then could a newer search or a stop have arrived
            // meanwhile.
            if (CheckIfCacheReady() && IsSearchViewChanged(curSearchIndex))
            {
                FSLogger.Error("search result view already changed");
                return SearchResult.Error;
            }

            List<MenuDataNode> resultList = Singleton.Resolve<DataDBCache>().GetMenuNodeListWithKeyword(keyword);
            if(resultList == null || resultList.Count == 0)
            {
                FSLogger.Info("no match");
                // A search with no hits still records the keyword, so the no-result page can show
                // what was searched.
                return UpdateSearchResultKeyword(keyword, curSearchIndex);
            }

            FSLogger.Info($"get {resultList.Count}");

            Dictionary<string, List<MenuDataNode>> searchResult = new Dictionary<string, List<MenuDataNode>>();
            // nodeSet starts as the hit list and later gains category nodes read from the
            // database, serving as the lookup for both group and item tiles.
            List<MenuDataNode> nodeSet = new List<MenuDataNode>();
            resultList.ForEach(i=>{nodeSet.Add(i);});

            List<NSTileViewModel> groups = new List<NSTileViewModel>();
            List<List<NSTileViewModel>> items = new List<List<NSTileViewModel>>();
            foreach(MenuDataNode itemNode in resultList)
            {
                FSLogger.Debug($">>>>>>>>>>>> check {itemNode.strCurrentMenuID} {itemNode.strParentMenuID} {itemNode.strCategory}");
                // A hit is kept only if it has a category, is not ignored and its whole path is
                // visible; kept hits are bucketed by category ID in first-seen order.
                if(string.IsNullOrEmpty(itemNode.strCategory))
                {
                    FSLogger.Error($"{itemNode.strCurrentMenuID} has no category");
                    continue;
                }
                
                if(IgnoreForSearch(itemNode.strCurrentMenuID))
                {
                    FSLogger.Error($"ignore {itemNode.strCurrentMenuID} for Search");
                    continue;
                }

                if(!(Singleton<DataProvider>.GetInstance().GetItemPathVisible(itemNode.strCurrentMenuID)))
                {
                    FSLogger.Error($"GetItemPathVisible {itemNode.strCurrentMenuID} not path visible");
                    continue;
                }

                if(searchResult.ContainsKey(itemNode.strCategory))
                {
                    searchResult[itemNode.strCategory].Add(itemNode);
                }
                else
                {
                    List<MenuDataNode> groupItems = new List<MenuDataNode>();
                    groupItems.Add(itemNode);
                    searchResult.Add(itemNode.strCategory, groupItems);
                }

                if (IsSearchViewChanged(curSearchIndex)) {
                    FSLogger.Error("search result view already changed");
                    return SearchResult.Error;
                }
            }

            if(searchResult.Count <= 0)
            {
                FSLogger.Info("no match");
                // Every hit may have been filtered out above, which is reported the same way as no
                // match.
                return UpdateSearchResultKeyword(keyword, curSearchIndex);
            }

            // cache first page order map
            Dictionary<string, int> categoryOrder = null;
            // With NeedPerfImprove set, the shared precomputed order map is used; otherwise a copy
            // of the cached map is taken.
            if(CommonFlag.NeedPerfImprove)
            {
                categoryOrder = CommonData.FirstPageOrderMap;
            }
            else
            {
                categoryOrder = GetFirstPageCategoryOrder();
            }            

            if(categoryOrder != null)
            {
                CommonUtil.PrintDictionary(categoryOrder);
                // Categories missing from the order map get 99, so they sort after known ones.
                // Example: map {picture:0, sound:1} and buckets sound, network, picture give
                // picture (0), sound (1), network (99). OrderBy is stable, so unknown categories
                // keep first-seen order among themselves.
                searchResult = searchResult.OrderBy(t=>{return categoryOrder.ContainsKey(t.Key)?categoryOrder[t.Key]:99;}).ToDictionary(p=>p.Key, p=>p.Value);
            }

            // Local count, separate from the static generation counter; it becomes
            // searchResultNum.
            int searchCount = 0;
            foreach (KeyValuePair<string, List<MenuDataNode>> categoryItem in searchResult)
            {
                FSLogger.Info("--------[" + categoryItem.Key + "]");
                string categoryID = categoryItem.Key;
                // The category's own tile comes from the hits when the category itself matched the
                // keyword, otherwise from a simple database read. A category not found there is
                // skipped along with all its items, so groups and items stay aligned.
                MenuDataNode categoryNode = nodeSet.Find(x => x.strCurrentMenuID == categoryID);
                if(categoryNode == null)
                {
                    categoryNode = Singleton.Resolve<DataDBCache>().GetMenuDataViaID(categoryID, DBParseType.Simple);
                    if (categoryNode == null)
                    {
                        FSLogger.Error($"cannot find category {categoryID} in db");
                        continue;
                    }
                    nodeSet.Add(categoryNode);
                }

                // add category
                groups.Add(new NSTileViewModel(TransClass.TransMenuDataNodeToNSTile(categoryNode)));                

                // sort items
                categoryItem.Value.Sort((x, y) => x.depth == y.depth ? x.strDisplayName.CompareTo(y.strDisplayName) : x.depth - y.depth);

                // Items were just sorted by depth ascending, with ties broken by display name:
                // entries (2,B), (1,Z), (2,A) become Z, A, B, and tiles are built in that order.
                List<NSTileViewModel> searchResultItems = new List<NSTileViewModel>();
                foreach(MenuDataNode searchResultItem in categoryItem.Value)
                {
                    FSLogger.Info($"------------[{searchResultItem.strCurrentMenuID}] {searchResultItem.strDisplayName} {searchResultItem.depth}");

                    MenuDataNode itemNode = nodeSet.Find(x => x.strCurrentMenuID == searchResultItem.strCurrentMenuID);
                    if(itemNode == null)
                    {
                        FSLogger.Error("cannot find itemNode " + searchResultItem.strCurrentMenuID);
                        continue;
                    }
                    else
                    {
                         // The style is set on the node object taken from the hit list, before it
                         // is converted to a tile.
                         itemNode.strUIStyle = "search.title";
                         NSTileViewModel item = new NSTileViewModel(TransClass.TransMenuDataNodeToNSTile(itemNode));
                         if(item == null)
                            FSLogger.InfoC("item == null");
                         searchResultItems.Add(item);
                    }
                }
                items.Add(searchResultItems);
                searchCount += searchResultItems.Count;
            }
            FSLogger.Info("search end");

            // The final check and the publish happen under one lock, so a reset cannot land
            // between them; a stale pass leaves the cleared lists untouched.
            lock(searchResultSync)
            {
                if (IsSearchViewChanged(curSearchIndex)) {
                    FSLogger.Error("search result view already changed");
                    return SearchResult.Error;
                }

                searchResultGroups = groups;
                searchResultItems = items;
                StateMachine.SearchStatus.SearchResultKeyword = keyword;
                SearchManager.searchResultNum = searchCount;
            }

            FSLogger.Info("End SearchWithKeyword " + keyword);

            return SearchResult.HasResult;
        }

        bool IgnoreForSearch(string menuid)
        {
            if(menuid.StartsWith(CommonData.TermsItemMenuIDPrefix))
                return true;

            if(ignoreList.Contains(menuid))
                return true;

            return false;
        }

        /// <summary>
        /// Records the keyword of a search with no hits, unless a newer search has started.
        /// </summary>
        SearchResult UpdateSearchResultKeyword(string keyword, int curSearchIndex)
        {
            // Returns Error instead of NoResult when the generation has moved on, so a stale pass
            // cannot overwrite a newer keyword.
            lock (searchResultSync)
            {
                if (IsSearchViewChanged(curSearchIndex)) {
                    FSLogger.Error("search result view already changed");
                    return SearchResult.Error;
                }
                StateMachine.SearchStatus.SearchResultKeyword = keyword;
            }
            return SearchResult.NoResult;
        }

        /// <summary>
        /// Snapshots the generation and a copy of the items under the lock, then queries the enable
        /// state per tile without holding the lock. It swaps the copy in only if no reset happened
        /// meanwhile. It captures the counter without bumping it, so it never invalidates the
        /// search it refreshes. Returns false when there is nothing to update or the result went
        /// stale.
        /// </summary>
        bool UpdateEnableValueForSearchResult()
        {
            FSLogger.Info("Start UpdateEnableValueForSearchResult");

            int showSearchIndex = 0;
            List<List<NSTileViewModel>> itemSet = null;
            lock(searchResultSync)
            {
                if(searchResultGroups.Count <= 0 || searchResultItems.Count <= 0)
                    return false;

                showSearchIndex = SearchManager.searchCount;
                itemSet = searchResultItems?.Select(i => i?.Select(t=>new NSTileViewModel(t))?.ToList())?.ToList();
            }

            FSLogger.Info($"update for {showSearchIndex}");

            if(itemSet == null)
            {
                FSLogger.Error("null items");
                return false;
            }

            foreach(List<NSTileViewModel> items in itemSet)
            {
                foreach(NSTileViewModel item in items)
                {
                    if(item.UIJson != null)
                    {
                        item.UIJson.Enable = Singleton<DataProvider>.GetInstance().GetItemPathEnable(item.MenuID);
                        FSLogger.Info($"update {item.MenuID} enable {item.UIJson.Enable}");

                        // Checked after each tile, so a long refresh stops soon after a new search
                        // or a stop.
                        if(IsSearchViewChanged(showSearchIndex))
                        {
                            FSLogger.Error("search result view already changed");
                            return false;
                        }
                    }
                }
            }
            
            FSLogger.Info($"update for {showSearchIndex} end");

            lock(searchResultSync)
            {
                if(IsSearchViewChanged(showSearchIndex))
                {
                    FSLogger.Error("search result view already changed");
                    return false;
                }

                searchResultItems = itemSet;
            }

            FSLogger.Info("End UpdateEnableValueForSearchResult");

            return true;
        }

        /// <summary>
        /// Clears the published result and starts a new generation in one locked step, returning
        /// the new value for the caller to compare against later. Example: a pass holding 3 becomes
        /// stale once another call raises the counter to 4.
        /// </summary>
        int ResetSearchKeyword()
        {
            lock(searchResultSync)
            {
                ClearSearchResult();

                // increase search count to invalid current search result update
                searchCount++;
                return searchCount;
            }
        }

        /// <summary>
        /// Stale means either that a newer generation exists or that the search controller is
        /// stopped.
        /// </summary>
        bool IsSearchViewChanged(int currSearchIndex)
        {
            SearchState currSearchState = Singleton<SearchController>.GetInstance().CurrentSearchState;
            if(currSearchIndex != SearchManager.searchCount || currSearchState == SearchState.Stop)
            {
                FSLogger.Error($"search index already change ! {currSearchIndex} => {SearchManager.searchCount} SearchState {currSearchState.ToString()}");
                return true;
            }

            return false;
        }

        void ClearSearchResult()
        {
            searchResultGroups.Clear();
            // Inner lists are cleared as well, so any holder of a previously published inner list
            // sees it emptied.
            searchResultItems.ForEach(t=>{t?.Clear();});
            searchResultItems.Clear();

            // An empty keyword also turns off title highlighting in GetSearchResult until a new
            // result is published.
            StateMachine.SearchStatus.SearchResultKeyword = string.Empty;
            SearchManager.searchResultNum = 0;
        }

        /// <summary>
        /// Polls every 100 ms, at most 400 times (about 40 seconds), until both the database cache
        /// and the language data are ready, blocking the calling task meanwhile. It returns whether
        /// any wait happened, not whether the data became ready, so the search still goes ahead
        /// after a timeout.
        /// </summary>
        bool CheckIfCacheReady()
        {
            int retryCount = 0;
            int MaxRetryCount = 400;
            bool bWaitDb = false;
            while((!DataDBCache.CacheReady || !StateMachine.LanguageStatus.Ready) && retryCount < MaxRetryCount)
            {
                bWaitDb = true;

                retryCount++;
                Task.Delay(100).Wait();
                FSLogger.Info($"start wait CacheReady {DataDBCache.CacheReady} LanguageReady {StateMachine.LanguageStatus.Ready} retry {retryCount}");
            }
            return bWaitDb;
        }

        /// <summary>
        /// Appends to itemSet one new list per category, holding a new tile built from each stored
        /// item. The stored list is read without locking, so callers need searchResultSync held.
        /// </summary>
        void CloneSearchResultItems(ref List<List<NSTileViewModel>> itemSet)
        {
            foreach(List<NSTileViewModel> categoryItem in searchResultItems)
            {
                List<NSTileViewModel> categoryItems = new List<NSTileViewModel>();
                foreach(NSTileViewModel resultItem  in categoryItem)
                {
                    categoryItems.Add(new NSTileViewModel(resultItem));
                }
                itemSet.Add(categoryItems);
            }
        }

        /// <summary>
        /// Returns a fresh copy of the cached map, so callers cannot change the shared one.
        /// </summary>
        Dictionary<string, int> GetFirstPageCategoryOrder()
        {
            FSLogger.Info("GetFirstPageCategoryOrder start");
            lock(firstPageOrderSync)
            {
                if(firstPageOrderMap == null)
                {
                    firstPageOrderMap = Singleton<DataManager>.GetInstance().GetChildrenOrder("mainmenu");
                }

                Dictionary<string, int> orderMap = firstPageOrderMap?.ToDictionary(item => item.Key, item => item.Value);
                FSLogger.Info("GetFirstPageCategoryOrder end");
                return orderMap;
            }
        }

        /// <summary>
        /// Replaces each item title with the display name coloured for the keyword, working on the
        /// tiles it is given rather than on the stored result.
        /// </summary>
        void UpdateDisplaySearchResult(string keyword, ref List<List<NSTileViewModel>> displayItems)
        {
            if(displayItems == null)
            {
                FSLogger.Error("null items");
                return;
            }

            if(string.IsNullOrEmpty(keyword))
            {
                FSLogger.Error("empty keyword");
                return;
            }
            
            foreach(List<NSTileViewModel> searchResultItem in displayItems)
            {
                foreach(NSTileViewModel item in searchResultItem)
                {
                    item.UIJson.Title = CommonUIData.SetCustomColor(item.Tile.UIData.strDisplayName, keyword);
                }
            }
        }
        
    }
}
