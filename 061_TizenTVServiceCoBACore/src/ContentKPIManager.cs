/*
 * Records where content tiles and their groups sit within each tab and turns those positions into
 * KPI log records. SetContent runs on a background task and stores, per tab id, the latest 1-based
 * position and visible total of a component and of its grandparent group in two nested maps
 * guarded by autolock. GetImpressionData later copies and empties one tab's entries and passes
 * them to GetData. SendClickContent builds one-off maps for a single clicked component, runs them
 * through the same GetData and sends two KPI records. Everything is skipped when the
 * home-recommendation config reads "true", and a change to the CONTENT_LOG_SSO int config clears
 * the stored content map.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed class ContentKPIManager : Singleton<ContentKPIManager>, IConfigIntListener
    {
        /// <summary>
        /// Keyed by tab id, then by group (grandparent component) id; each GroupData holds the
        /// group's 1-based position and the tab's visible child count.
        /// </summary>
        Dictionary<string, Dictionary<string, GroupData>> groupList = new Dictionary<string, Dictionary<string, GroupData>>();
        /// <summary>
        /// Keyed by tab id, then by component id; each ContentData keeps its group id for joining
        /// with groupList in GetData.
        /// </summary>
        Dictionary<string, Dictionary<string, ContentData>> contentList = new Dictionary<string, Dictionary<string, ContentData>>();
        /// <summary>
        /// Guards both maps, which SetContent writes from parallel tasks while OnChange and
        /// GetImpressionData clear them.
        /// </summary>
        object autolock = new object();

        private ContentKPIManager()
        {
            // If home recommendation is on at construction, no listener is registered, so OnChange
            // is never called for this instance.
            if (IsUGSupported()) return; // using home-recommendation
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(IntKey.CONTENT_LOG_SSO, this);
        }

        public void OnChange(IntKey key, int changedValue)
        {
            FSLogger.ErrorC("key: %s1, changedValue : %d1", FSLogger.GetEnumName(key), changedValue);
            switch (key)
            {
                case IntKey.CONTENT_LOG_SSO:
                    FSLogger.ErrorC("OnSSOChanged");

                    // Only the content map is cleared, which removes every tab key from it, so
                    // GetImpressionData returns null for a tab until SetContent adds content there
                    // again.
                    lock (autolock)
                    {
                        contentList.Clear();
                    }
                    break;

                default:
                    break;
            }
        }

        public void SetContent(Component comp, string title = null)
        {
            if (IsUGSupported()) return; // using home-recommendation
            if (BPIFactory.GetExtInstance() == null) return;
            // A tab (great-grandparent), a group (grandparent) and a parent are all needed, since
            // their ids and child counts are read below.
            if (comp.Parent == null || comp.Parent.Parent == null || comp.Parent.Parent.Parent == null) return;

            // The work runs later on a parallel task and re-reads comp's ancestors there; any
            // exception is only logged.
            FSParallelThread.Task((object o) =>
            {
                try
                {
                    string tabId = comp.Parent.Parent.Parent.ID;
                    int itemPos, tabPos;

                    // itemPos becomes the group position and tabPos the content position, each
                    // shifted by one to be 1-based.
                    BPIFactory.GetExtInstance().GetPosition(comp.Node, out itemPos, out tabPos);

                    int tabTotal = 0;
                    // Sums visible children over every child of the group, e.g. children showing 3
                    // and 4 items give tabTotal 7.
                    foreach (var item in comp.Parent.Parent.ChildAll())
                        tabTotal += item.VisibleChildCount();

                    FSLogger.DebugC("Parent ID:%s1, Parent.Parent:%s2", comp.Parent.ID, comp.Parent.Parent.ID);
                    FSLogger.DebugC("ID:%s1, Tab:%s2, layer:%d1, item:%d2, total:%d3", comp.ID, tabId, itemPos, tabPos, tabTotal);

                    lock (autolock)
                    {
                        if (!contentList.ContainsKey(tabId))
                        {
                            contentList.Add(tabId, new Dictionary<string, ContentData>());
                        }

                        // A repeat call for the same component updates position and total but
                        // keeps the first title and group id.
                        if (!contentList[tabId].ContainsKey(comp.ID))
                        {
                            var cd = new ContentData(comp.Parent.Parent.ID, title, tabPos + 1, tabTotal);
                            contentList[tabId].Add(comp.ID, cd);
                        }
                        else
                        {
                            contentList[tabId][comp.ID].position = tabPos + 1;
                            contentList[tabId][comp.ID].total = tabTotal;
                        }

                        if (!groupList.ContainsKey(tabId))
                        {
                            groupList.Add(tabId, new Dictionary<string, GroupData>());
                        }

                        // The group total is the number of visible children of the tab component.
                        if (!groupList[tabId].ContainsKey(comp.Parent.Parent.ID))
                        {
                            var gd = new GroupData(itemPos + 1, comp.Parent.Parent.Parent.VisibleChildCount());
                            groupList[tabId].Add(comp.Parent.Parent.ID, gd);
                        }
                        else
                        {
                            groupList[tabId][comp.Parent.Parent.ID].position = itemPos + 1;
                            groupList[tabId][comp.Parent.Parent.ID].total = comp.Parent.Parent.Parent.VisibleChildCount();
                        }
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.ErrorC(ex.Message);
                }

                return null;
            });
        }

        public void SendClickContent(Component comp, KPIManager.PIGInfo pig = null)
        {
            FSParallelThread.Task((object o) =>
            {
                try
                {
                    // Unlike SetContent, these checks run inside the task, so a failing check
                    // simply ends the task.
                    if (IsUGSupported()) return null; // using home-recommendation
                    if (BPIFactory.GetExtInstance() == null) return null;
                    if (comp.Parent == null || comp.Parent.Parent == null || comp.Parent.Parent.Parent == null) return null;

                    string tabId = comp.Parent.Parent.Parent.ID;
                    FSLogger.DebugC("%s1, %s2, %s3, %s4", comp.ID, comp.Parent.ID, comp.Parent.Parent.ID, tabId);

                    int itemPos, tabPos;
                    BPIFactory.GetExtInstance().GetPosition(comp.Node, out itemPos, out tabPos);

                    int tabTotal = 0;
                    foreach (var item in comp.Parent.Parent.ChildAll())
                        tabTotal += item.VisibleChildCount();
                    int AppTotal = comp.Parent.Parent.Parent.VisibleChildCount();

                    // Single-entry maps are built here rather than read from groupList and
                    // contentList, so a click neither reads nor clears the stored impression data.
                    var groups = new Dictionary<string, GroupData> { { comp.Parent.Parent.ID, new GroupData(itemPos + 1, AppTotal) } };
                    var contents = new Dictionary<string, ContentData> { { comp.ID, new ContentData(comp.Parent.Parent.ID, pig?.Title, tabPos + 1, tabTotal) } };
                    Dictionary<string, SendData> data = GetData(tabId, groups, contents);
                    // GetData drops a group with no app name or no content, in which case nothing
                    // is sent.
                    if (data.Count == 0) return null;

                    // A non-null pig supplies click type, action info, focus time and title;
                    // without it "null", a deeplink action and 0 are used.
                    bool isSSO = (pig != null);
                    if (isSSO)
                    {
                        FSLogger.DebugC("%s1, %s2", pig.ChInfo, pig.ClickType);
                    }

                    KPIData d = new KPIData();
                    d.tabName = Singleton<TabKPIManager>.GetInstance().GetTabName(tabId);

                    d.TcName = KPIData.TcNameType.CONTENT_CLICK_HOME;
                    d.GroupPos = data[comp.Parent.Parent.ID].groupPos;
                    d.GroupTitle = data[comp.Parent.Parent.ID].groupTitle;
                    d.ContentPos = data[comp.Parent.Parent.ID].contentPos;
                    // GetData ends contentPos with '|', e.g. "3/7|"; cutting at the last '|'
                    // leaves "3/7".
                    int index = d.ContentPos.LastIndexOf('|');
                    if (index != -1)
                        d.ContentPos = d.ContentPos.Substring(0, index);

                    d.ClickType = isSSO ? pig.ClickType : "null";
                    // An "autotune" click also passes "External" as the hide reason for this
                    // component to KPILogger.
                    if (d.ClickType == "autotune")
                        Singleton<KPILogger>.GetInstance().SetHideReason("External", comp);
                    // The non-SSO action is "deeplink:" plus the URL-encoded group title, a comma
                    // and the group's InstanceID.
                    d.ActionInfo = isSSO ? pig.ActionInfo : "deeplink:" + data[comp.Parent.Parent.ID].groupTitle + "," + comp.Parent.Parent.InstanceID;
                    d.TimeFocus = isSSO ? pig.TimeFocus : 0;
                    Singleton<KPILogger>.GetInstance().Send(d);

                    // The same object is reused for a second record; only TcName changes and
                    // ContentTitles is set, all other fields stay as sent above.
                    d.TcName = KPIData.TcNameType.VW_CONTENT_CLICK_HOME;
                    d.ContentTitles = isSSO ? pig.Title : "null";
                    Singleton<KPILogger>.GetInstance().Send(d);
                }
                catch (Exception ex)
                {
                    FSLogger.ErrorC(ex.Message);
                }

                return null;
            });
        }

        internal bool IsUGSupported()
        {
            string str;
            FSConfigAdapter.GetInstance().GetConfigStr("db/eden/homeRecommendation", out str);
            // Only the exact string "true" counts as enabled; any other value gives false.
            return ((str == "true") ? true : false);
        }

        internal Dictionary<string, SendData> GetImpressionData(string tabId)
        {
            lock(autolock)
            {
                // Returns null when either map lacks this tab, so a caller gets null rather than
                // an empty map.
                if (groupList.Count == 0 && contentList.Count == 0) return null;
                if (!groupList.ContainsKey(tabId) || !contentList.ContainsKey(tabId)) return null;
            }

            Dictionary<string, GroupData> groups = null;
            Dictionary<string, ContentData> contents = null;

            // Copies and then empties the tab's entries under one lock, so each stored position is
            // reported once; GetData then works on the copies outside the lock.
            lock (autolock)
            {
                groups = new Dictionary<string, GroupData>(groupList[tabId]);
                contents = new Dictionary<string, ContentData>(contentList[tabId]);
                groupList[tabId].Clear();
                contentList[tabId].Clear();
            }

            return GetData(tabId, groups, contents);
        }

        /// <summary>
        /// Builds one SendData per group, keyed by group id, and appends the positions and titles
        /// of that group's contents to it.
        /// </summary>
        internal Dictionary<string, SendData> GetData(string tabId, Dictionary<string, GroupData> groups, Dictionary<string, ContentData> contents)
        {
            Dictionary<string, SendData> data = new Dictionary<string, SendData>();

            try
            {
                foreach (var item in groups)
                {
                    FSLogger.DebugC("GroupID : %s1, position: %d1, total:%d2", item.Key, item.Value.position, item.Value.total);
                    if (data.ContainsKey(item.Key)) continue;

                    var tmp = new SendData();
                    tmp.groupPos = item.Value.position.ToString() + "/" + item.Value.total.ToString();
                        
                    // Group ids containing "OnNow" are titled "OnNow"; other groups take the app
                    // name from PreviewManager, URL-encoded, and a group with no app name is
                    // skipped along with its contents.
                    if (item.Key.Contains("OnNow"))
                    {
                        tmp.groupTitle = "OnNow";
                    }
                    else
                    {
                        string pkgId, appId;
                        Component.SeperateComponentID(item.Key, out pkgId, out appId);

                        string appName = "";
                        PreviewManager.GetInstance().Get(appId, "appName", ref appName);
                        if (String.IsNullOrEmpty(appName)) continue;
                        appName = global::System.Web.HttpUtility.UrlEncode(appName);
                        tmp.groupTitle = appName;
                    }
                    data.Add(item.Key, tmp);
                }

                foreach (var item in contents)
                {
                    // Content whose group was not added above is dropped here.
                    if (!data.ContainsKey(item.Value.grandId)) continue;

                    FSLogger.DebugC("ContentID : %s1, position: %d1, total:%d2", item.Key, item.Value.position, item.Value.total);
                    string pos = item.Value.position.ToString() + "/" + item.Value.total.ToString();

                    string pkgId, appId;
                    Component.SeperateComponentID(item.Key, out pkgId, out appId);
                    FSLogger.DebugC("%s1 %s2 %s3", item.Key,  item.Value.grandId, appId);

                    string title = "";
                    // A stored title wins; otherwise the title is looked up in PreviewManager
                    // under the app id split from the content id.
                    if (String.IsNullOrEmpty(item.Value.title))
                        PreviewManager.GetInstance().Get(appId, "title", ref title);
                    else
                        title = item.Value.title;

                    // Each content appends "pos/total|", e.g. two contents give "2/9|5/9|"; titles
                    // are appended in the same order, URL-encoded and '|'-terminated.
                    data[item.Value.grandId].contentPos += (pos + "|");
                    data[item.Value.grandId].contentTitles += (global::System.Web.HttpUtility.UrlEncode(title) + "|");
                }

                // Groups left without any content are removed; ids are collected first because a
                // Dictionary cannot be changed while it is enumerated.
                var removeID = new List<string>();
                foreach (var item in data)
                {
                    if (String.IsNullOrEmpty(item.Value.contentPos))
                    {
                        removeID.Add(item.Key);
                    }
                }
                foreach (var item in removeID)
                {
                    data.Remove(item);
                }
            }
            catch (Exception ex)
            {
                // On an exception the entries built so far are still returned.
                FSLogger.Error(ex);
            }

            return data;
        }

        internal class SendData
        {
            public string groupPos = "";
            /// <summary>
            /// Defaults to the literal string "null" so a group without a title still has a value.
            /// </summary>
            public string groupTitle = "null";
            public string contentTitles = "";
            public string contentPos = "";
        }

        internal class GroupData
        {
            public int position = 0;
            public int total = 0;

            public GroupData(int position, int total)
            {
                this.position = position;
                this.total = total;
            }
        }

        internal class ContentData
        {
            /// <summary>
            /// Id of the group (grandparent component) the content belongs to, matched against
            /// SendData keys in GetData.
            /// </summary>
            public string grandId;
            public string title;
            public int position = 0;
            public int total = 0;

            public ContentData(string grandId, string title, int position, int total)
            {
                this.grandId = grandId;
                this.title = title;
                this.position = position;
                this.total = total;
            }
        }
    }
}
