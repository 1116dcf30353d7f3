/*
 * Queues requests to put an app or a source on the home screen, and adds them once the right
 * first-screen category page is showing. MakeAddInfo asks the first-screen categories through
 * CheckCategory which one should hold each item, and stores the result as an AddInfo.
 * SwitchPageAndAddComponent picks one target category for all queued items of a type, may launch
 * the first-screen app, and subscribes to BPI events before it requests the page load. OnBPIEvent
 * waits for ComponentDidAppearAll on that page and then calls AddToHome. The fields addType and
 * targetId carry the pending request from SwitchPageAndAddComponent to the event callback, and
 * "d/media.category" is the fallback whenever no category is found.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    public class AddToHomeManager : Singleton<AddToHomeManager>, OnBPIListener
    {
        /// <summary>
        /// The origin is stored in AddInfo and passed on to AddSource and AddSourceBG; it plays no
        /// part in choosing the category.
        /// </summary>
        public enum AddToHomeFrom
        {
            Setup,
            Hotplug,
            ManualSetup,
            User,
            // The places the CoBA 2.0 core (022) adds from.
            Media,
            ApkFile,
            MediaLauncher,
            LauncherBookmarks,
            // The source tile's info card (013).
            INFOCARD,
        }

        /// <summary>
        /// SOURCE and ADD_TILE have the same values as Source and App, so the switches on App and
        /// Source also match them. None marks that no page switch is pending.
        /// </summary>
        public enum AddType
        {
            None,
            App,
            Source,
            SOURCE = Source,
            // The name the home app (005) uses for an app tile.
            ADD_TILE = App,
        }

        /// <summary>
        /// One queued request: category is the component that won CheckCategory, and priority is
        /// the bid that component returned, or -1 if the media fallback was used.
        /// </summary>
        internal class AddInfo
        {
            public AddType type;
            public AddToHomeFrom from;
            public string id;
            public Component category;
            public int priority;

            public AddInfo(AddType type, AddToHomeFrom from, string id, Component category, int priority)
            {
                this.type = type;
                this.from = from;
                this.id = id;
                this.category = category;
                this.priority = priority;
            }

            public void Print()
            {
                FSLogger.InfoC($@" Add Component Information");
                FSLogger.InfoC($@"    type: {FSLogger.GetEnumName(type)}");
                FSLogger.InfoC($@"    id: {id}");
                FSLogger.InfoC($@"    category: {category?.ID}");
                FSLogger.InfoC($@"    priority: {priority}");
            }
        };

        /// <summary>
        /// Set by SwitchPageAndAddComponent and reset to None and empty once OnBPIEvent has run
        /// AddToHome for the target page.
        /// </summary>
        private AddType addType = AddType.None;
        /// <summary>
        /// Entries leave this list only through AddToHome or RemoveFromAddList, so app entries
        /// skipped by AddToHome stay queued.
        /// </summary>
        private List<AddInfo> addInfoList = new List<AddInfo>();
        private string targetId = string.Empty;

        private AddToHomeManager(){}

        /// <summary>
        /// Queues the request only if CheckCategory finds a category, and returns false otherwise.
        /// The same id is not checked against the list, so it can be queued more than once.
        /// </summary>
        public bool MakeAddInfo(string id, AddType type, AddToHomeFrom from = AddToHomeFrom.User)
        {
            FSLogger.DebugC($@"Request to make addinfo [{id}|{FSLogger.GetEnumName(type)}|{FSLogger.GetEnumName(from)}]");

            Component category = null;
            // Starting at -1 lets any bid of 0 or more from a category win.
            int priority = -1;
            if (false == CheckCategory(id, type, ref category, ref priority))
            {
                return false;
            }

            AddInfo info = new AddInfo(type, from, id, category, priority);
            info.Print();

            addInfoList.Add(info);
            return true;
        }

        /// <summary>
        /// Asks every child of the first-screen component to bid through WantToAddApp or
        /// WantToAddSource, and keeps the highest bid. Because the test is a strict greater-than,
        /// ties go to the earlier child: bids 3, 5, 5 pick the first child that bid 5. For
        /// AddType.None no child is asked, so the result is always the media fallback. The code
        /// reads cList[0], so it expects GetComponents to return at least one component.
        /// </summary>
        internal bool CheckCategory(string id, AddType type, ref Component category, ref int priority)
        {
            List<Component> cList = new List<Component>();
            AppListManager.GetInstance().GetComponents("s/firstscreen", ref cList);
            foreach (var item in cList[0].m_control.listComponent)
            {
                int p = 0;
                bool isAddable = false;
                switch(type)
                {
                    case AddType.App:
                        isAddable = item.WantToAddApp(ref p, id);
                        break;
                    case AddType.Source:
                        isAddable = item.WantToAddSource(ref p, id);
                        break;
                }

                if (isAddable)
                {
                    FSLogger.DebugC($@"{p}, {item.ID}");
                    if (p > priority)
                    {
                        priority = p;
                        category = item;
                    }
                }
            }

            // When no child claimed the item, the media category is used, and priority keeps its
            // incoming value.
            if (null == category)
            {
                List<Component> cList2 = new List<Component>();
                AppListManager.GetInstance().GetComponents("s/firstscreen", ref cList2);
                foreach (var item in cList2[0].m_control.listComponent)
                {
                    if ("d/media.category" == item.ID)
                    {
                        category = item;
                        break;
                    }
                }
            }

            if (category == null)
            {
                FSLogger.ErrorC($@"category is null. {FSLogger.GetEnumName(type)}/{id}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false if nothing of this type is queued or no category can be found. Otherwise
        /// it sends all queued items of the type to a single page.
        /// </summary>
        public bool SwitchPageAndAddComponent(AddType type)
        {
            var addList = addInfoList.Where(item => item.type == type).ToList();
            if (addList.Count == 0)
            {
                FSLogger.ErrorC($@"There is no {FSLogger.GetEnumName(type)} add info");
                return false;
            }

            var targetCategory = FindHighPriorityCategory(addList);
            if (targetCategory == null)
            {
                FSLogger.ErrorC($@"Failed to get target category component!");
                return false;
            }

            // When the user is not logged in and login is enforced, the page switch goes to the
            // media category instead of the chosen one.
            if(!SsoUtil.IsLogin() && SsoUtil.CheckEnforceLogin())
            {
                List<Component> cList = new List<Component>();
                AppListManager.GetInstance().GetComponents("s/firstscreen", ref cList);
                foreach (var item in cList[0].m_control.listComponent)
                {
                    if ("d/media.category" == item.ID)
                    {
                        targetCategory = item;
                        break;
                    }
                }
            }

            int firstScreenState;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FIRSTSCREEN_STATE, out firstScreenState);
            FSLogger.DebugC($@"RequestLoad: {targetCategory.ID}, FirstScreenState(show: 1, hide: 0): {firstScreenState}");

            // A value of 0 means the first screen is hidden, as the log line above shows. In that
            // case the first-screen app is launched with the target page and the add type as
            // arguments.
            if (firstScreenState == 0)
            {
                Dictionary<string, string> launchArgs = new Dictionary<string, string>
                {
                    { "switch_page", targetCategory.ID },
                    { "add_type", FSLogger.GetEnumName(type) }
                };

                string appId;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FIRST_SCREEN_APP, out appId);
                AppLauncher.LaunchApp(appId, launchArgs);
            }

            // The listener is registered and targetId is set before RequestLoadPage, so a
            // ComponentDidAppearAll event raised for the loaded page finds the state already in
            // place. If GetExtInstance returns null, no load is requested, yet the method still
            // returns true.
            BPIFactory.GetInstance().RegisterEvent(this);

            addType = type;
            targetId = targetCategory.ID;
            BPIFactory.GetExtInstance()?.RequestLoadPage(targetCategory.Node);
            return true;
        }

        /// <summary>
        /// Adds the source straight away through AddSourceBG, without queuing it and without
        /// switching pages.
        /// </summary>
        internal void AddSourceBackground(string id, AddToHomeFrom from)
        {
            Component category = null;
            int priority = -1;
            if (false == CheckCategory(id, AddType.Source, ref category, ref priority))
            {
                FSLogger.ErrorC($@"fail to find category");
                return;
            }

            FSLogger.ErrorC($@"{id}, {category.ID}");
            category.AddSourceBG(id, from);
        }

        #region OnBPIListener
        /// <summary>
        /// Events on any other page are ignored and the listener stays registered. Only once the
        /// target page has appeared does it unsubscribe and run the queued adds.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            switch(e)
            {
                case BPIEvent.ComponentDidAppearAll:
                {
                    string currentPage;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CURRENT_PAGE_ID, out currentPage);
                    if (currentPage != targetId)
                    {
                        FSLogger.ErrorC($@"currentPage : {currentPage} != targetId : {targetId}");
                        break;
                    }

                    BPIFactory.GetInstance().UnregisterEvent(this);

                    AddToHome(addType);
                    addType = AddType.None;
                    targetId = string.Empty;
                    break;
                }
            }
        }
        #endregion
        #region add to home operation
        /// <summary>
        /// Besides answering the question, this sets the KPI extra reference to "auto" whenever
        /// matching entries exist.
        /// </summary>
        public bool HasAddInfo(AddType type)
        {
            bool res = addInfoList.Where(item => item.type == type).FirstOrDefault() != null;
            if(res)
            {
                Singleton<KPILogger>.GetInstance().SetExtraReference("auto");
            }
            return res;
        }
        /// <summary>
        /// Queues the app with the User origin and switches pages at once. It returns false if
        /// either step fails.
        /// </summary>
        public bool CheckAddApp(string id)
        {
            if (!MakeAddInfo(id, AddType.App))
            {
                return false;
            }

            return SwitchPageAndAddComponent(AddType.App);
        }
        /// <summary>
        /// Removes every entry with this id, whatever its type.
        /// </summary>
        internal void RemoveFromAddList(string id)
        {
            int cnt = addInfoList.RemoveAll(item => item.id == id);
            FSLogger.ErrorC($@"{id}, {cnt}");
        }
        #endregion

        /// <summary>
        /// Picks the category with the lowest CompPriority, keeping the first one on ties. For
        /// example, values 2, 1, 1 select the second entry's category. A null or empty list falls
        /// back to the media category.
        /// </summary>
        private Component FindHighPriorityCategory(List<AddInfo> addInfoList)
        {
            Component targetCategory = null;
            if (null != addInfoList && addInfoList.Count > 0)
            {
                var highPriority = addInfoList[0].category.CompPriority;
                targetCategory = addInfoList[0].category;

                foreach (var item in addInfoList)
                {
                    if (highPriority > item.category.CompPriority)
                    {
                        highPriority = item.category.CompPriority;
                        targetCategory = item.category;
                    }
                }
            }

            if (targetCategory == null)
            {
                FSLogger.DebugC($@"Category is null. Find Media category component.");

                List<Component> cList = new List<Component>();
                AppListManager.GetInstance().GetComponents("s/firstscreen", ref cList);
                foreach (var item in cList[0].m_control.listComponent)
                {
                    if ("d/media.category" == item.ID)
                    {
                        targetCategory = item;
                        break;
                    }
                }
            }

            FSLogger.DebugC($@"High Priority Category: {targetCategory?.ID}");
            return targetCategory;
        }

        /// <summary>
        /// Iterates over a copied list, so removing entries from addInfoList inside the loop is
        /// allowed. App entries whose category is not the target page are skipped by continue and
        /// stay queued. Source entries off the target page are added through AddSourceBG and are
        /// removed like the rest.
        /// </summary>
        private void AddToHome(AddType type)
        {
            var addList = addInfoList.Where(item => item.type == type).ToList();
            if (addList.Count == 0)
            {
                FSLogger.ErrorC($@"There is no {FSLogger.GetEnumName(type)} add info");
                return;
            }

            foreach(var add in addList)
            {
                FSLogger.DebugC("------------- AddToHome -------------");
                add.Print();
                FSLogger.DebugC("-------------------------------------");

                switch (type)
                {
                    case AddType.App:
                        if(add.category.ID == targetId)
                        {
                            add.category.AddApp(add.id);
                        }
                        else
                        {
                            continue;
                        }
                        break;
                    case AddType.Source:
                        if(add.category.ID == targetId)
                        {
                            add.category.AddSource(add.id, add.from);
                        }
                        else
                        {
                            add.category.AddSourceBG(add.id, add.from);
                        }
                        break;
                }

                addInfoList.Remove(add);
            }
        }
    }
}
