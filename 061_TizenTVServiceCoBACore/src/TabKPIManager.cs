/*
 * Tracks which tab is current and how long each one stayed open, then reports the sequence as one
 * LANDING_TAB KPI event. A tab-list config value is parsed into an id-to-lowercase-name table, and
 * changes to the current-tab vconf key are translated through it. Each switch between two known,
 * different tabs appends the tab left and its seconds to a history list. SetCurrentInfo starts a
 * session from the current vconf value. SendLandTab adds the open tab, sends and empties the
 * history, and clears the current tab.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class TabKPIManager : Singleton<TabKPIManager>, IAdditionalConfigStrListener, IConfigStrListener
    {
        /// <summary>
        /// Registered as a raw string key, so its changes arrive through the string OnChange
        /// overload rather than the StrKey one.
        /// </summary>
        static string currentTabVconf = "memory/eden/current_tab";
        /// <summary>
        /// Same rule as in MenuKPIManager: a TizenYear of "24" gives 2023. Enter times stamped
        /// before that year produce a duration of 0.
        /// </summary>
        private static readonly int productYear = 2000 + int.Parse(FSSystemProperty.TizenYear, NumberStyles.Any,
            CultureInfo.InvariantCulture) - 1;

        internal class TabInfo
        {
            public string id = "";
            public int duration = 0;
        }

        /// <summary>
        /// Tabs left in the current session, in order. It is written under autolock because
        /// SendLandTab swaps it out.
        /// </summary>
        List<TabInfo> history = new List<TabInfo>();
        /// <summary>
        /// Maps the vconf tab id to its lowercase name.
        /// </summary>
        Dictionary<string, string> tabTable = new Dictionary<string, string>();
        Object autolock = new Object();
        private string currentTab = "";
        private DateTime enterTime = DateTime.Now;

        private TabKPIManager()
        {
            // For any other package nothing is registered and the table stays empty, so every name
            // lookup returns "".
            if (DB.PACKAGE_NAME != "com.quavilor.tv.home.media")
            {
                return;
            }
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(currentTabVconf, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.TabList, this);
            SetMappingTable();
        }

        #region Public Method
        internal string GetCurrentTabName()
        {
            return currentTab;
        }

        internal string GetTabName(string id)
        {
            // Unknown ids map to "", which the duration logic treats as no tab.
            return tabTable.ContainsKey(id) ? tabTable[id] : "";
        }

        internal List<String> GetTabList()
        {
            if (tabTable == null || tabTable.Count <= 0)
            {
                return new List<string>();
            }
            else
            {
                return new List<string>(tabTable.Keys);
            }
        }
        #endregion

        public void OnChange(string key, string changedValue)
        {
            FSLogger.DebugC("vconf : %s1, current: %s2, value: %s3", key, currentTab, changedValue);
            // Only the current-tab key is handled here. Any other string key is ignored.
            if (!key.Equals(currentTabVconf))
            {
                return;
            }
            try
            {
                var oldTab = currentTab;
                currentTab = GetTabName(changedValue);
                // A history entry is written only when both the old and the new tab are known and
                // differ. Otherwise only the timer restarts, so switching from an unknown tab to a
                // known one records nothing.
                if (!(string.IsNullOrWhiteSpace(currentTab) || string.IsNullOrWhiteSpace(oldTab) || oldTab == currentTab))
                {
                    var duration = (enterTime.Year >= productYear) ? DateTime.Now.Subtract(enterTime).TotalSeconds : 0;
                    TabInfo info = new TabInfo();
                    info.id = oldTab;
                    info.duration = (int)duration;
                    enterTime = DateTime.Now;
                    lock (autolock)
                    {
                        history.Add(info);
                    }
                }
                else
                {
                    enterTime = DateTime.Now;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }

        /// <summary>
        /// Starts a session. It is needed after SendLandTab, which clears currentTab, because
        /// otherwise the next switch would record nothing.
        /// </summary>
        public void SetCurrentInfo()
        {
            enterTime = DateTime.Now;
            FSConfigAdapter.GetInstance().GetConfigStr(currentTabVconf, out string val);
            currentTab = GetTabName(val);
        }

        public void SendLandTab()
        {
            try
            {
                FSLogger.DebugC("[SendLandTab] currentTab %s1", currentTab);

                // Time spent on the open tab. It is appended even when currentTab is "".
                var duration = (enterTime.Year >= productYear) ? DateTime.Now.Subtract(enterTime).TotalSeconds : 0;
                TabInfo info = new TabInfo();
                info.id = currentTab;
                info.duration = (int)duration;

                List<TabInfo> copy = null;
                // Adding, copying and clearing are done under one lock, so no entry from OnChange
                // can fall between the copy and the clear.
                lock (autolock)
                {
                    history.Add(info);
                    copy = new List<TabInfo>(history);
                    history.Clear();
                    currentTab = "";
                }
                KPIData data = new KPIData();
                data.TcName = KPIData.TcNameType.LANDING_TAB;
                // For example, entries (news, 12) and (apps, 30) give MoveTab "news,apps" and
                // TabDu "news-12,apps-30".
                foreach (var i in copy)
                {
                    if (string.IsNullOrWhiteSpace(data.MoveTab))
                    {
                        data.MoveTab += i.id;
                    }
                    else
                    {
                        data.MoveTab += "," + i.id;
                    }

                    if (string.IsNullOrWhiteSpace(data.TabDu))
                    {
                        data.TabDu += i.id + "-" + i.duration.ToString();
                    }
                    else
                    {
                        data.TabDu += "," + i.id + "-" + i.duration.ToString();
                    }
                }
                // The null service name differs from the menu sends, which pass their own name.
                Singleton<KPILogger>.GetInstance().Send(data, null);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC("vconf : %s1, value: %s2", FSLogger.GetEnumName(key), changedValue);
            switch (key)
            {
                case FSConfigAdapter.StrKey.TabList:
                    {
                        SetMappingTable(changedValue);
                    }
                    break;
            }
        }

        /// <summary>
        /// With no argument the list is read from config. The table is replaced under autolock, and
        /// unparsable JSON leaves it empty rather than keeping the old one.
        /// </summary>
        private void SetMappingTable(string tabList = "")
        {
            if (string.IsNullOrEmpty(tabList))
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TabList, out tabList);
            }
            lock (autolock)
            {
                try
                {
                    tabTable = JsonMap.Deserialize<Dictionary<string, string>>(tabList);
                    foreach (var iter in tabTable)
                    {
                        // Names are lowercased in place, so lookups through GetTabName always
                        // return lowercase text.
                        tabTable[iter.Key] = iter.Value.ToLowerInvariant();
                        FSLogger.DebugC("%s1, %s2", iter.Key, iter.Value);
                    }
                }
                catch (Exception)
                {
                    tabTable = new Dictionary<string, string>();
                }
            }

            // Fills currentTab when it is empty, for example at construction, so that the first
            // switch after the table loads can be recorded.
            if (string.IsNullOrWhiteSpace(currentTab))
            {
                FSConfigAdapter.GetInstance().GetConfigStr(currentTabVconf, out string val);
                currentTab = GetTabName(val);
            }
        }
    }
}
