/*
 * Keeps recent search keywords in memory, newest first, and persists them as one vconf string
 * joined by a separator. The constructor loads that string once. UpdateRecentDataList moves a
 * keyword to the front and writes the whole list back. GetSearchRecent turns the list into a title
 * tile plus one row of keyword tiles, ending with a delete-all tile. If the vconf value was
 * emptied elsewhere, the next update first drops the in-memory list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.TV.App.Menu
{
    internal class SearchRecentManager : Singleton<SearchRecentManager>
    {
        /// <summary>
        /// A keyword that contains this separator comes back as several entries after the next
        /// load.
        /// </summary>
        private static readonly string KEYWORD_SEPARATOR = "[@@]";

        private static readonly string SEARCH_RECENT_VCONF = "db/menu/search/searchrecent";

        private List<string> keywordList = new List<string>();

        /// <summary>
        /// Empty segments, such as those from adjacent separators, are skipped. Any exception
        /// clears the list and writes an empty string back to vconf.
        /// </summary>
        public SearchRecentManager()
        {
            try
            {
                string recentData = Vconf.GetString(SEARCH_RECENT_VCONF);
                if (string.IsNullOrEmpty(recentData))
                {
                    FSLogger.Info("recentdata is NULL.");
                    return;
                }

                FSLogger.Info("vconf data is " + recentData);
                string[] recentDatas = recentData.Split(KEYWORD_SEPARATOR);
                foreach (string keyword in recentDatas)
                {
                    if (string.IsNullOrEmpty(keyword))
                    {
                        continue;
                    }
                    keywordList.Add(keyword);
                }
            }
            catch (Exception ex)
            {
                FSLogger.Info(ex.ToString());
                ResetRecentData();
            }
        }

        public bool IfRecentListShow()
        {
            FSLogger.InfoC("Count " + keywordList.Count.ToString());

            if (keywordList.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The vconf check runs before the empty-keyword return, so even an empty keyword can clear
        /// the list; in that case nothing is written. For example, [a, b, c] updated with b becomes
        /// [b, a, c].
        /// </summary>
        public void UpdateRecentDataList(string keyword)
        {
            if (string.IsNullOrEmpty(Vconf.GetString(SEARCH_RECENT_VCONF)))
            {
                FSLogger.Info("searchRecentData vconf already cleared!");
                keywordList.Clear();
            }

            if (string.IsNullOrEmpty(keyword))
            {
                return;
            }

            // remove previous saved item
            keywordList.RemoveAll(x => x.Equals(keyword));

            // add new item
            keywordList.Insert(0, keyword);
            //update to vconf
            SetSearchRecentVconf();
        }

        /// <summary>
        /// Keyword tiles carry empty ids and the keyword as their display name. The delete-all tile
        /// is always appended, so the list has at least one tile even when there are no keywords.
        /// </summary>
        public List<NSTile> GetRecentItemList()
        {
            var list = keywordList.Select(keyword => new NSTile(string.Empty, string.Empty, keyword, 1, new MenuItemUIData()
            {
                strUIStyle = "recent.item",
                strSelectStyle = "searchrecentitem",
                bEnable = true,
                strDisplayName = keyword,
            })).ToList();

            string deleteAllString = DefaultData.GetDefaultString("COM_SID_DELETE_ALL");
            list.Add(new NSTile("searchRecentDeleteAll", string.Empty, deleteAllString, 1, new MenuItemUIData()
            {
                strUIStyle = "recent.deleteall",
                bEnable = true,
                strDisplayName = deleteAllString,
            }));
            return list;
        }

        /// <summary>
        /// Returns a null pair when there are no keywords. Otherwise it returns one title tile and
        /// a single row containing every recent tile.
        /// </summary>
        public ValueTuple<List<NSTileViewModel>, List<List<NSTileViewModel>>> GetSearchRecent()
        {
            if (!IfRecentListShow())
            {
                return ValueTuple.Create<List<NSTileViewModel>, List<List<NSTileViewModel>>>(null, null);
            }

            // Update Caption Text
            string recentSearchString = CommonUtil.GetTranslation("COM_TV_SID_RECENT_SEARCHES");
            NSTile titleTile = new(string.Empty, string.Empty, recentSearchString, 1,
                                   new MenuItemUIData()
                                   {
                                       strDisplayName = recentSearchString
                                   });
            List<NSTileViewModel> title = new()
            {
                new NSTileViewModel(titleTile)
            };

            // Update Recent Item
            List<NSTile> recentlist = GetRecentItemList();
            List<List<NSTileViewModel>> recents = new()
            {
                recentlist.Select(t => new NSTileViewModel(t)).ToList()
            };
            return new(title, recents);
        }

        /// <summary>
        /// Writes an empty string, which the next UpdateRecentDataList also treats as cleared.
        /// </summary>
        public void ResetRecentData()
        {
            FSLogger.Info("ResetRecentDataList");
            keywordList.Clear();
            SetSearchRecentVconf();
        }

        private void SetSearchRecentVconf()
        {
            // An empty list joins to an empty string, the same value the constructor and
            // UpdateRecentDataList treat as no data.
            string recentDataJoinString = string.Join(KEYWORD_SEPARATOR, keywordList);
            FSLogger.Info("SetSearchRecentVconf: " + recentDataJoinString);
            Vconf.SetString(SEARCH_RECENT_VCONF, recentDataJoinString);
        }
    }
}
