/*
 * Keeps a most-recently-used list of up to five menu entries as two parallel lists of ids and
 * display names, and persists it as one vconf string under "db/menu/recent/recentdatalist". The
 * constructor parses that string into the lists. UpdateRecentDataList moves or adds an entry to
 * the front, trims to five, writes the string back and sets RecentChanged. UpdateRecentName
 * refreshes names and writes back, and GetRecentItemList turns the lists into UI tiles. Both
 * update methods first empty the lists if the stored vconf value is empty.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.TV.App.Menu
{
    internal class RecentDataManager : Singleton<RecentDataManager>
    {
        /// <summary>
        /// Index i in this list and in RecentDataNameList form one entry, with index 0 the most
        /// recent. Every add, remove and insert in this class touches both lists at the same index.
        /// </summary>
        private List<string> RecentDataIdList = new List<string>();
        private List<string> RecentDataNameList = new List<string>();

        public RecentDataManager()
        {
            string recentdataString = "";

            /* make recent menu data list */
            if (RecentDataIdList.Count == 0)
            {
                // The stored format is "id[##]name" entries, each followed by "[@@]". For example,
                // "a[##]A[@@]b[##]B[@@]" splits into "a[##]A", "b[##]B" and a trailing "" that the
                // loop skips.
                recentdataString = Vconf.GetString("db/menu/recent/recentdatalist");
                if (string.IsNullOrEmpty(recentdataString))
                {
                    FSLogger.InfoC("recentdata is NULL.");
                    return;
                }
                else
                {
                    FSLogger.InfoC("vconf data is %s1", recentdataString);
                }

                string[] recenttokens = recentdataString.Split("[@@]");
                foreach (var eachdata in recenttokens)
                {
                    if (string.IsNullOrEmpty(eachdata))
                        continue;
                    string[] data = eachdata.Split("[##]");
                    // A token without a non-empty id and a non-empty name is dropped. If a token
                    // holds more than one "[##]", only its first two parts are kept.
                    if (data.Length > 1 && !string.IsNullOrEmpty(data[0]) && !string.IsNullOrEmpty(data[1]))
                    {
                        FSLogger.Info("menuid: " + data[0] + " displayname: " + data[1]);
                        RecentDataIdList.Add(data[0]);
                        RecentDataNameList.Add(data[1]);
                    }
                }
            }
        }

        public void UpdateRecentName()
        {
            if (string.IsNullOrEmpty(Vconf.GetString("db/menu/recent/recentdatalist")))
            {
                FSLogger.Info("recentdata vconf already cleared!");
                ClearRecentDataInMemory();
                return;
            }

            string strDisplayName = string.Empty;

            for (int i = 0; i < RecentDataIdList.Count; i++)
            {
                // On a failed lookup or an empty name the stored name is kept.
                strDisplayName = string.Empty;
                if (!Singleton<DataProvider>.GetInstance().GetItemDisplayName(RecentDataIdList[i], ref strDisplayName)
                    || string.IsNullOrEmpty(strDisplayName))
                {
                    continue;
                }
                FSLogger.InfoC("ID:%s1 Name:%s2 updated to %s3", RecentDataIdList[i],
                              RecentDataNameList[i], strDisplayName);
                RecentDataNameList[i] = strDisplayName;
            }

            // The value is written back even when no name changed.
            SetRecentVconfData();
        }

        public void UpdateRecentDataList(string menuid)
        {
            string strDisplayName = string.Empty;

            // If the lookup fails or returns an empty name, the list and vconf are left untouched.
            if (!Singleton<DataProvider>.GetInstance().GetItemDisplayName(menuid, ref strDisplayName))
            {
                return;
            }

            if (string.IsNullOrEmpty(strDisplayName))
            {
                return;
            }

            UpdateRecentDataList(menuid, strDisplayName);
        }

        public void UpdateRecentDataList(string menuid, string displayname)
        {
            // There is no return here, so after a cleared vconf value the new entry becomes the
            // only entry.
            if (string.IsNullOrEmpty(Vconf.GetString("db/menu/recent/recentdatalist")))
            {
                FSLogger.Info("recentdata vconf already cleared!");
                ClearRecentDataInMemory();
            }

            //find id list
            int ret = RecentDataIdList.FindIndex(x => x.Equals(menuid));

            // Removing an existing id keeps each id unique and moves it to the front. For example,
            // [a,b,c] with menuid b becomes [b,a,c].
            if (ret >= 0)
            {
                RecentDataIdList.RemoveAt(ret);
                RecentDataNameList.RemoveAt(ret);
            }

            RecentDataIdList.Insert(0, menuid);
            RecentDataNameList.Insert(0, displayname);

            //if over 5, delete last index
            if (RecentDataIdList.Count > 5)
            {
                RecentDataIdList.RemoveAt(5);
                RecentDataNameList.RemoveAt(5);
            }

            FSLogger.Info("New order is :");
            for (int i = 0; i < RecentDataIdList.Count; i++)
            {
                FSLogger.InfoC("ID:%s1 Name:%s2", RecentDataIdList[i], RecentDataNameList[i]);
            }

            //set vconf data
            SetRecentVconfData();
            // This flag is set only after the new order has been written to vconf.
            StateMachine.UIStatus.RecentChanged = true;
        }

        public bool IfRecentListShow()
        {
            FSLogger.InfoC("RecentDataIdList.Count " + RecentDataIdList.Count.ToString() + " RecentDataNameList.Count " + RecentDataNameList.Count.ToString());
            if (RecentDataIdList.Count > 0 && RecentDataNameList.Count > 0)
            {
                return true;
            }
            return false;
        }

        public List<NSTile> GetRecentItemList()
        {
            List<NSTile> tileList = new List<NSTile>();
            // On a count mismatch, both lists are logged and an exception object is passed to
            // FSLogger.Exception. tileList stays empty in this branch.
            if (RecentDataIdList.Count != RecentDataNameList.Count)
            {
                FSLogger.InfoC("---------------------------");
                FSLogger.InfoC("RecentDataIdList");
                foreach (var item in RecentDataIdList)
                {
                    FSLogger.InfoC("    %s1", item);
                }
                FSLogger.InfoC("RecentDataNameList");
                foreach (var item in RecentDataNameList)
                {
                    FSLogger.InfoC("    %s1", item);
                }
                FSLogger.InfoC("---------------------------");
                FSLogger.Exception(new global::System.Exception("recent id and name not pair"));
            }
            else if (RecentDataIdList.Count > 0)
            {
                //search icon to search page
                NSTile searchtile = new NSTile("searchIcon", string.Empty, "recentpage",
                    1, new MenuItemUIData
                    {
                        bVisible = true,
                        strUIStyle = "search.icon"
                    }, null);
                tileList.Add(searchtile);

                for (int i = 0; i < RecentDataIdList.Count; i++)
                {
                    string id = RecentDataIdList[i];
                    string name = RecentDataNameList[i];
                    bool enable = true;

                    NSTile tile = new NSTile(
                        id, string.Empty, name
                        , 1
                        , new MenuItemUIData
                        {
                            strUIStyle = "recent.item",
                            strSelectStyle = "recentitem",
                            bEnable = enable,
                            strDisplayName = name,
                        }
                        , null);
                    tileList.Add(tile);
                }
                string tileDisplayName = DefaultData.GetDefaultString("COM_SID_DELETE_ALL");

                //delete all icon
                NSTile deletetile = new NSTile("recentDeleteAll", string.Empty,
                    tileDisplayName,
                    1, new MenuItemUIData
                    {
                        strUIStyle = "recent.deleteall",
                        bEnable = true,
                        strDisplayName = tileDisplayName,
                    }, null);
                tileList.Add(deletetile);
            }

            return tileList;
        }

        /// <summary>
        /// This is the inverse of the constructor's parse: every entry, including the last, ends
        /// with "[@@]". Empty lists write "", which the update methods and the constructor treat as
        /// cleared.
        /// </summary>
        private void SetRecentVconfData()
        {
            string vconfvalue = "";
            for (int i = 0; i < RecentDataIdList.Count; i++)
            {
                vconfvalue += RecentDataIdList[i];
                vconfvalue += "[##]";
                vconfvalue += RecentDataNameList[i];
                vconfvalue += "[@@]";
                FSLogger.InfoC("menuid:%s1:  name:%s2", RecentDataIdList[i], RecentDataNameList[i]);
            }

            FSLogger.InfoC("recentvalue: " + vconfvalue);
            Vconf.SetString("db/menu/recent/recentdatalist", vconfvalue);
        }

        public void ClearRecentDataInMemory()
        {
            FSLogger.Info("ClearRecentDataInMemory");
            RecentDataIdList.Clear();
            RecentDataNameList.Clear();
        }

        /// <summary>
        /// Memory is cleared before the write, so an empty string is stored. Writing first would
        /// store the old entries again.
        /// </summary>
        public void ResetRecentDataList()
        {
            FSLogger.Info("ResetRecentDataList");
            this.ClearRecentDataInMemory();
            this.SetRecentVconfData();
        }
    }
}
