/*
 * Caches menu tiles in memory and fills them on demand from the DataDBCache database cache, the
 * DataProvider service and DataList page data. TileList holds a flat set of tiles found by MenuID.
 * TileChildrenMap holds pages: AddTileListToChildrenMap stores them two levels deep, page to
 * hidden group 'mediatory' tiles and group to items, with 'mainmenu' kept under
 * 'mainmenuitempage'. GetTile and GetChildren fall back from memory to LoadTileFromDB and then
 * SyncPageData, which rebuild entries under the shared dataListSync lock. Other helpers derive
 * child order, parent IDs, hint strings, ERP help text and PIN flags with similar fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Most reads and rebuilds of TileList and TileChildrenMap take dataListSync. Monitor locks are
    /// reentrant, so GetTile can hold the lock and still call SyncPageData, which locks again, on
    /// the same thread without deadlock.
    /// </summary>
    class DataManager : Singleton<DataManager>
    {
        /// <summary>
        /// Flat cache searched by MenuID with List.Find. LoadTileFromDB, SyncPageData and
        /// UpdateItemValue remove the existing entry for an ID before adding the new one.
        /// </summary>
        private List<NSTile> TileList = new List<NSTile>();
        /// <summary>
        /// Maps a parent ID to its child list. Entries built by AddTileListToChildrenMap form two
        /// levels: page to group mediatory tiles, and group to items. CreateRootTile instead maps
        /// 'mainmenu' to the top-level tiles and each of those straight to its items.
        /// </summary>
        private Dictionary<string, List<NSTile>> TileChildrenMap = new Dictionary<string, List<NSTile>>();
        /// <summary>
        /// Menu IDs whose page was synced with list style 'subList'.
        /// TryRemoveSubListDataSaveInMemory and ClearSubListDataSaveInMemory use it to drop those
        /// pages' tiles again.
        /// </summary>
        private List<string> SubListDataSaveInMemoryIDList = new List<string>();
        /// <summary>
        /// Static lock object guarding the cache rebuilds and lookups that take it.
        /// </summary>
        private static readonly object dataListSync = new object();
        /// <summary>
        /// Set by CreateRootTile and used by LoadTileFromDB when asked for CommonData.RootMenuID.
        /// Before that, the root load has no parent tile and writes no children.
        /// </summary>
        private NSTile rootTile;
        /// <summary>
        /// Built lazily by InitErpMap. Each key is an ERP menu ID and each value is its help text,
        /// which stays null until GetErpHelpText or UpdateErpHelpInfo fetches it.
        /// </summary>
        private static Dictionary<string, string> ErpItems = null;
        /// <summary>
        /// Static record of the hint list last computed by GetNextDepthHint for each menu ID, read
        /// back by GetNextDepthHintVoiceGuide. CleanUp empties it but keeps the dictionary itself.
        /// </summary>
        private static Dictionary<string, List<string>> NextDepthHintStrMap = new Dictionary<string, List<string>>();
        public void Load()
        {
            // Loads the root page and its visible children from DataDBCache. The children land in
            // TileChildrenMap only if CreateRootTile has already set rootTile.
            LoadTileFromDB(CommonData.RootMenuID);
        }

        public void CleanUp()
        {
            // Tears down the caches. The three instance collections are cleared and then set to
            // null, so methods that use them cannot run on this instance afterwards;
            // UpdateItemInMemory is the only one here that tests TileChildrenMap for null. The
            // static NextDepthHintStrMap is only emptied, and ErpItems is left as it is.
            CustomTile.CleanUp();
            rootTile = null;
            TileList.Clear();
            TileList = null;
            foreach (var item in TileChildrenMap)
            {
                item.Value.Clear();
            }
            TileChildrenMap.Clear();
            TileChildrenMap = null;
            SubListDataSaveInMemoryIDList.Clear();
            SubListDataSaveInMemoryIDList = null;

            foreach (var item in NextDepthHintStrMap)
            {
                item.Value.Clear();
            }
            NextDepthHintStrMap.Clear();
        }


        public void CreateRootTile()
        {
            // Builds the root and its first two levels from CustomTile while holding dataListSync.
            // The root goes into TileList and the top-level tiles go into
            // TileChildrenMap['mainmenu']. The top-level tiles themselves are not added to
            // TileList.
            FSLogger.InfoC("CreateRootTile Start");
            lock (dataListSync)
            {
                FSLogger.InfoC("dataListSync Start");
                rootTile = CustomTile.CreateRootTile();
                TileList.Add(rootTile);

                // These empty lists are replaced by the tuple assigned below. The second list runs
                // parallel to the first, holding one item list per top-level tile.
                List<NSTile> rootChildNSTileList = new List<NSTile>();
                List<List<NSTile>> rootChildAllExpectGroupItemNSTileList = new List<List<NSTile>>();

                (rootChildNSTileList, rootChildAllExpectGroupItemNSTileList) = CustomTile.CreateRootTileChildren();

                TileChildrenMap["mainmenu"] = rootChildNSTileList;

                // Index i of both lists must describe the same top-level tile. If the counts
                // differ, no item lists are stored and none of the items reach TileList, leaving
                // only the top-level entries under 'mainmenu'.
                if (rootChildNSTileList.Count == rootChildAllExpectGroupItemNSTileList.Count)
                {
                    for (int rootChildNSTileIndex = 0; rootChildNSTileIndex < rootChildAllExpectGroupItemNSTileList.Count; rootChildNSTileIndex++)
                    {
                        for (int rootChildAllItemIndex = 0; rootChildAllItemIndex < rootChildAllExpectGroupItemNSTileList[rootChildNSTileIndex].Count; rootChildAllItemIndex++)
                        {
                            TileList.Add(rootChildAllExpectGroupItemNSTileList[rootChildNSTileIndex][rootChildAllItemIndex]);
                        }

                        // Maps the top-level tile's MenuID straight to its items in one level, not
                        // through the group tiles that AddTileListToChildrenMap builds.
                        TileChildrenMap[rootChildNSTileList[rootChildNSTileIndex].MenuID] = rootChildAllExpectGroupItemNSTileList[rootChildNSTileIndex];
                    }
                }

                // 'recentpage' gets a single child from CreateRecentMediatoryTile, overwriting any
                // earlier entry.
                TileChildrenMap["recentpage"] = new List<NSTile>() { CustomTile.CreateRecentMediatoryTile() };
            }
            FSLogger.InfoC("dataListSync end");
            FSLogger.InfoC("CreateRootTile End");
        }

        public NSTile GetTile(string menuID)
        {
            // Null or empty IDs return null. IDs containing 'acc_' are served by
            // ShortcutController without the lock or the cache. Otherwise the lookup order is
            // TileList, then LoadTileFromDB for the ID itself, then SyncPageData on the parent
            // found by GetParentIDViaItemPath, searching TileList after each step. The result can
            // still be null.
            if (string.IsNullOrEmpty(menuID))
            {
                return null;
            }

            FSLogger.InfoC("GetTile start " + menuID);
            if (menuID.Contains("acc_"))
            {
                FSLogger.InfoC("Get ShortcutTile");
                return ShortcutController.GetInstance().GetTile(menuID);
            }
            lock (dataListSync)
            {
                FSLogger.InfoC("dataListSync Start " + menuID);
                NSTile tile = TileList.Find(x => x.MenuID == menuID);
                if (tile == null)
                {
                    FSLogger.ErrorC("Get Tile From Memory Fail");
                    // 'searchpage' is answered by CustomTile.GetSearchTile and is never cached or
                    // looked up in the database.
                    if (menuID == "searchpage")
                    {
                        return CustomTile.GetSearchTile();
                    }

                    // Replaces the TileList entry for this ID with the database version and
                    // regroups its children. It returns without change when the database has no
                    // node for the ID.
                    LoadTileFromDB(menuID);
                    tile = TileList.Find(x => x.MenuID == menuID);
                    if (tile == null)
                    {
                        FSLogger.ErrorC("Get Tile From DB Fail");
                        string parentID = GetParentIDViaItemPath(menuID);
                        // syncEnable is true and initData false here, so the parent page's items
                        // are rebuilt into TileList. The requested ID is added when the parent
                        // page lists it as a visible, named item.
                        SyncPageData(parentID, true, false, false);
                        tile = TileList.Find(x => x.MenuID == menuID);
                    }

                    if (tile == null)
                    {
                        FSLogger.ErrorC("Get Tile From DataProvider Fail");
                    }
                }
                else if (menuID == "mainmenu" && tile.title == string.Empty)
                {
                    // A cached 'mainmenu' tile with an empty title gets its title from
                    // DataProvider. The cached object itself is changed, so later hits see the
                    // name.
                    string displayName = string.Empty;
                    DataProvider.GetInstance().GetItemDisplayName("mainmenu", ref displayName);
                    tile.title = displayName;
                }
                FSLogger.InfoC("dataListSync end " + menuID);
                return tile;
            }
        }

        public string GetParentIDViaItemPath(string menuID)
        {
            // Derives a parent ID from DataProvider's item path and defaults to 'mainmenu'. A
            // single-entry path yields that entry only if it is visible; a longer path yields the
            // second-to-last entry, so [a, b, c] gives b. A null path, an empty path or a hidden
            // single entry gives 'mainmenu'. CommonData.RootMenuID maps to itself.
            if (menuID == CommonData.RootMenuID)
            {
                return CommonData.RootMenuID;
            }

            List<string> pathList = DataProvider.GetInstance().GetMenuItemPath(menuID);
            string parentMenuID = "mainmenu";

            if (pathList != null)
            {
                if (pathList.Count == 1 && DataProvider.GetInstance().GetItemVisible(pathList[0]))
                {
                    parentMenuID = pathList[0];
                }
                else if (pathList.Count > 1)
                {
                    parentMenuID = pathList[pathList.Count - 2];
                }
            }

            FSLogger.InfoC("parentMenuID, %s1 --parent--> %s2", menuID, parentMenuID);

            return parentMenuID;
        }

        public NSTile GetParent(string menuID)
        {
            // Loads the tile first, so both lookups may go through GetTile's database and provider
            // fallbacks.
            return GetParent(GetTile(menuID));
        }

        public NSTile GetParent(NSTile tile)
        {
            // Returns null for a null tile or the root. Otherwise it resolves ParentMenuID through
            // GetTile, which may also return null.
            if (tile == null || tile.MenuID == CommonData.RootMenuID)
            {
                return null;
            }

            return GetTile(tile.ParentMenuID);
        }
        public List<NSTile> GetChildren(NSTile parent)
        {
            // Returns the child list stored for parent.MenuID, loading it from the database first
            // when it is missing or empty. The returned list is the object held in
            // TileChildrenMap, not a copy, so edits by the caller change the cache.
            FSLogger.InfoC("GetChildren Start");

            List<NSTile> parentChildList;
            lock (dataListSync)
            {
                FSLogger.InfoC("dataListSync Start");
                // SyncPageData gives sub-list item tiles depth 99, and such tiles are treated as
                // having no children.
                if (parent.depth == 99)
                {
                    return new List<NSTile>();
                }

                if (!TileChildrenMap.ContainsKey(parent.MenuID) || TileChildrenMap[parent.MenuID].Count == 0)
                {
                    // AddTileListToChildrenMap stores the main menu's groups under
                    // 'mainmenuitempage', so that key is filled by loading 'mainmenu'.
                    if (parent.MenuID == "mainmenuitempage")
                    {
                        LoadTileFromDB("mainmenu");
                    }
                    else
                    {
                        LoadTileFromDB(parent.MenuID);
                    }
                }
                FSLogger.InfoC("dataListSync end");

                // The key can still be missing after the load, for example when the database has
                // no visible named child. In that case a new empty list is returned and nothing is
                // cached.
                if (!TileChildrenMap.ContainsKey(parent.MenuID))
                {
                    FSLogger.InfoC("GetChildren [%s1] not found children", parent.MenuID);
                    return new List<NSTile>();
                }
                FSLogger.InfoC("GetChildren [%s1] children count: %d1", TileChildrenMap[parent.MenuID].Count, parent.MenuID);
                parentChildList = TileChildrenMap[parent.MenuID];
            }

            return parentChildList;
        }

        public List<SubListItemData> GetSubListItemDatas(string menuID)
        {
            FSLogger.InfoC("GetSubListItemDatas [%s1] Data Start!", menuID);
            // Flattens every section that DataList.CreateSublistSection returns for the menu into
            // one list, in section order. It copies the ID, name, enable flag, value and four icon
            // paths. Nothing is cached and dataListSync is not taken.
            List<SubListItemData> allItemData = new List<SubListItemData>();
            foreach (SectionData sectionData in DataList.GetInstance().CreateSublistSection(menuID))
            {
                FSLogger.InfoC("----------------------------");
                foreach (MenuItemData menuItemData in sectionData.MenuItemDataList)
                {
                    FSLogger.InfoC("    [%s1] [%s2] [%s3] [%s4]", menuItemData.strMenuID, menuItemData.UIData.strDisplayName, menuItemData.UIData.bEnable ? "True" : "False", menuItemData.UIData.strItemValue);
                    FSLogger.InfoC("   strListItemIconNormal : " + menuItemData.UIData.strListItemIconNormal);
                    FSLogger.InfoC("   strListItemIconFocused : " + menuItemData.UIData.strListItemIconFocused);
                    FSLogger.InfoC("   strListItemIconSelected : " + menuItemData.UIData.strListItemIconSelected);
                    FSLogger.InfoC("   strListItemIconDimmed : " + menuItemData.UIData.strListItemIconDimmed);

                    allItemData.Add(new SubListItemData
                    {
                        menuID = menuItemData.strMenuID,
                        displayName = menuItemData.UIData.strDisplayName,
                        enable = menuItemData.UIData.bEnable,
                        value = menuItemData.UIData.strItemValue,
                        iconNormal = menuItemData.UIData.strListItemIconNormal,
                        iconFocused = menuItemData.UIData.strListItemIconFocused,
                        iconSelected = menuItemData.UIData.strListItemIconSelected,
                        iconDimmed = menuItemData.UIData.strListItemIconDimmed
                    });
                }
            }
            FSLogger.InfoC("----------------------------");
            FSLogger.InfoC("GetSubListItemDatas [%s1] Data End!", menuID);
            return allItemData;
        }

        /// <summary>
        /// 从dataProvider中同步数据到内存中
        /// </summary>
        /// <param name="menuUD">menuID</param>
        /// <param name="syncEnable">需要同步菜单项的enable属性</param>
        public void SyncPageData(string menuUD, bool syncEnable = false, bool traverseTag = false, bool initData = false)
        {
            FSLogger.InfoC("Sync Page [%s1] Data Start!", menuUD);
            // The page is fetched before the lock is taken. With initData set, the method stops
            // right after this call and leaves TileList and TileChildrenMap untouched;
            // InitDatabaseForAll relies on that to gather data for the database.
            PageData pageData = DataList.GetInstance().GetPageData(menuUD, syncEnable, traverseTag, initData);
            if (initData)
            {
                return;
            }
            // Everything below that touches the caches runs inside dataListSync.
            lock (dataListSync)
            {
                FSLogger.InfoC("dataListSync start");
                try
                {
                    // Returning here leaves the method, so neither the dump nor the end log runs.
                    // An exception caught below still reaches them.
                    if (pageData == null || pageData.SectionDataList == null)
                    {
                        FSLogger.ErrorC("pageData is not Avaliable!");
                        return;
                    }

                    NSTile parentTile = null;
                    // A fresh parent tile is built from the page data. For 'mainmenu' it borrows
                    // UIData and HelpData from the cached tile when one exists, and otherwise gets
                    // null data.
                    if (menuUD == "mainmenu")
                    {
                        NSTile parentNSTile = TileList.Find(x => x.MenuID == pageData.strMenuID);
                        parentTile = new NSTile(pageData.strMenuID, pageData.strParentMenuID, pageData.strTitle, pageData.depth, parentNSTile?.UIData, parentNSTile?.HelpData);
                    }
                    else
                    {
                        NSTile parentNSTile = TileList.Find(x => x.MenuID == pageData.strMenuID);
                        // With no cached tile, UI and help data come from
                        // DataList.CreateSubMenuItemData. With a cached tile, its data and version
                        // carry over, so the version checks below compare against the cached
                        // value.
                        if (parentNSTile == null)
                        {
                            MenuItemData currentMenuItemData = DataList.GetInstance().CreateSubMenuItemData(pageData.strMenuID, pageData.depth);
                            parentTile = new NSTile(pageData.strMenuID, pageData.strParentMenuID, pageData.strTitle,
                                pageData.depth, currentMenuItemData?.UIData, currentMenuItemData?.helpData);
                        }
                        else
                        {
                            parentTile = new NSTile(pageData.strMenuID, pageData.strParentMenuID, pageData.strTitle,
                                pageData.depth, parentNSTile.UIData, parentNSTile.HelpData);
                            parentTile.version = parentNSTile.version;
                        }
                    }
                    // Drops every tile with the page's ID before adding the new one, so TileList
                    // holds a single entry for the page.
                    TileList.RemoveAll(x => x.MenuID == pageData.strMenuID);
                    TileList.Add(parentTile);

                    // An empty or missing section list leaves the page's previous children in
                    // TileChildrenMap as they were.
                    if (pageData.SectionDataList != null && pageData.SectionDataList.Count > 0)
                    {
                        List<NSTile> childTile = new List<NSTile>();
                        foreach (SectionData sectionData in pageData.SectionDataList)
                        {
                            if (sectionData.MenuItemDataList != null && sectionData.MenuItemDataList.Count > 0)
                            {
                                foreach (MenuItemData menuItemData in sectionData.MenuItemDataList)
                                {
                                    NSTile itemTile = null;
                                    if (pageData.strPageListStyle == "subList")
                                    {
                                        // Sub-list entries share their setting's menu ID, so the
                                        // value is appended to keep IDs distinct: ID 'x' with
                                        // value '3' becomes 'x_3'. They get depth 99, which
                                        // GetChildren treats as a leaf.
                                        string id = menuItemData.strMenuID + "_" + menuItemData.UIData.strItemValue;
                                        itemTile = new NSTile(id, parentTile.MenuID, menuItemData.UIData.strDisplayName, 99, menuItemData.UIData, menuItemData.helpData);
                                        // The synced page ID is registered once, so its sub-list
                                        // tiles can later be dropped by the sub-list removal
                                        // methods.
                                        if (!SubListDataSaveInMemoryIDList.Contains(menuUD))
                                        {
                                            FSLogger.InfoC("SubListDataSaveInMemoryIDList Add: %s1", menuUD);
                                            SubListDataSaveInMemoryIDList.Add(menuUD);
                                        }
                                    }
                                    else if (pageData.strPageListStyle == "subItem")
                                    {
                                        // 'subItem' keeps the item's own ID, one level below the
                                        // parent. Any other page list style produces no tile, and
                                        // the item is skipped.
                                        itemTile = new NSTile(menuItemData.strMenuID, parentTile.MenuID, menuItemData.UIData.strDisplayName,
                                            parentTile.depth + 1, menuItemData.UIData, menuItemData.helpData);
                                    }

                                    if (itemTile == null)
                                    {
                                        FSLogger.ErrorC("itemTile is null");
                                        continue;
                                    }
                                    // The old tile is taken out before the visibility check, so an
                                    // item that has become hidden or nameless is dropped from
                                    // TileList entirely.
                                    NSTile orlTile = TileList.Find(x => x.MenuID == itemTile.MenuID);
                                    TileList.Remove(orlTile);

                                    if (string.IsNullOrEmpty(itemTile.UIData.strDisplayName) || !itemTile.UIData.bVisible)
                                    {
                                        FSLogger.ErrorC("MenuID [%s1] Data is not avaliable!", itemTile.MenuID);
                                        continue;
                                    }

                                    // orlIdVersion is null when there was no old tile, and a
                                    // comparison with null is false. An old tile whose version is
                                    // above the parent's, as after UpdateItemValue raised it, is
                                    // kept instead of the new tile and stepped down by one. With
                                    // the parent at 0 and the old tile at 1, the old tile stays
                                    // and becomes 0, so the next sync replaces it.
                                    int? orlIdVersion = orlTile?.version;
                                    if (orlIdVersion > parentTile.version)
                                    {
                                        FSLogger.InfoC("[%s1] Higher Version, Current Version: %d1", orlTile.version, menuItemData.strMenuID);
                                        orlTile.version--;
                                        TileList.Add(orlTile);
                                        childTile.Add(orlTile);
                                        continue;
                                    }
                                    // Otherwise the new tile takes the parent's version and is
                                    // stored in both TileList and the child list.
                                    itemTile.version = parentTile.version;
                                    TileList.Add(itemTile);
                                    childTile.Add(itemTile);
                                }
                            }
                        }
                        // Items are regrouped by nGroupId. For 'mainmenu' the result lands under
                        // 'mainmenuitempage'.
                        AddTileListToChildrenMap(parentTile.MenuID, childTile);
                        FSLogger.InfoC("dataListSync end");
                    }
                }
                catch (Exception exception)
                {
                    // Errors are logged and swallowed. Tiles that were already swapped before the
                    // error stay in place.
                    FSLogger.InfoC("SyncPageData Exception [%s1]!", exception.Message);
                }
            }
            PrintAllDataSaveInDataManager();

            FSLogger.InfoC("Sync Page [%s1] Data End!", pageData?.strMenuID);


        }

        public void SyncSliderItemValie(string menuID)
        {
            // Refreshes a slider tile's value from DataProvider without taking dataListSync. The
            // tile must be in TileList and have UI style 'title.slider.value'. The map copy need
            // not be the TileList object, since LoadTileFromDB puts children only in the map, so
            // both are written, and only when GetItemValue returns true.
            FSLogger.InfoC("SyncSliderItemValie %s1 Start", menuID);
            NSTile currentTile = TileList.Find(x => x.MenuID == menuID);
            if (currentTile == null)
            {
                FSLogger.InfoC("Error! not found tile");
                return;
            }

            if (currentTile.UIData.strUIStyle != "title.slider.value")
            {
                FSLogger.InfoC("Error! not slider tile");
                return;
            }

            NSTile parentTile = null;
            foreach (KeyValuePair<string, List<NSTile>> child in TileChildrenMap)
            {
                // parentTile holds the map copy of this same item, not its parent. The first list
                // that contains the ID wins.
                parentTile = child.Value.Find(x => x.MenuID == menuID);
                if (parentTile != null)
                {
                    break;
                }
            }

            if (parentTile == null)
            {
                FSLogger.InfoC("Error! not found tile");
                return;
            }

            string displayValue = string.Empty;
            string value = string.Empty;

            if (DataProvider.GetInstance().GetItemValue(menuID, ref displayValue, ref value))
            {
                currentTile.UIData.strItemValue = value;
                currentTile.UIData.strItemDisplayValue = displayValue;

                parentTile.UIData.strItemValue = value;
                parentTile.UIData.strItemDisplayValue = displayValue;
            }

            FSLogger.InfoC("SyncSliderItemValie End");
        }

        /// <summary>
        /// 更新DataManager内存中某个页面下的item属性
        /// </summary>
        /// <param name="menuID">要刷新的MenuID</param>
        /// <param name="pageID">父页面</param>
        /// <param name="updateType">更新类型</param>
        public void UpdateItemInMemory(string menuID, string pageID, UpdateItemType updateType)
        {
            FSLogger.InfoC("UpdateItemInMemory, pageID -> %s1, menuID -> %s2, updateType -> %s3", pageID, menuID, updateType.ToString());
            // pageID must be the key used in TileChildrenMap, so the main menu page is
            // 'mainmenuitempage'. Each entry under it is treated as a group with its own item key.
            // The break stops only the search in the current group, so the same ID in another
            // group is updated too. Update types other than ItemDisplayNameAndValue change
            // nothing.
            if (TileChildrenMap != null && TileChildrenMap.ContainsKey(pageID))
            {
                foreach (var item in TileChildrenMap[pageID])
                {
                    if (TileChildrenMap.ContainsKey(item.MenuID))
                    {
                        foreach (var it in TileChildrenMap[item.MenuID])
                        {
                            if (it.MenuID == menuID)
                            {
                                FSLogger.InfoC("Update [%s1] Memory Data", it.MenuID);
                                switch (updateType)
                                {
                                    case UpdateItemType.ItemDisplayNameAndValue:
                                        UpdateItemValue(it);
                                        break;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新项目的value与displayName
        /// </summary>
        /// <param name="item">项目Item</param>
        private void UpdateItemValue(NSTile item)
        {
            string newDisplayValue = string.Empty;
            string newValue = string.Empty;
            // The return value is not checked, and the empty-initialised locals are written to the
            // tile whatever the call returns.
            DataProvider.GetInstance().GetItemValue(item.MenuID, ref newDisplayValue, ref newValue);
            // The ++item.version inside the log arguments is the actual version bump. SyncPageData
            // keeps a tile whose version exceeds its page's, so this update survives the next sync
            // once.
            FSLogger.InfoC("[%s1] Update. DisplayValue: %s2 -> %s3, Value: %s4 -> %s5, Version: %d1 -> %d2", item.version, ++item.version,
                item.MenuID, item.UIData.strItemDisplayValue, newDisplayValue, item.UIData.strItemValue, newValue);
            item.UIData.strItemDisplayValue = newDisplayValue;
            item.UIData.strItemValue = newValue;
            //Enable update for usemode
            if (item.MenuID == "usemode")
            {
                // Only 'usemode' also refreshes its enable flag here.
                item.UIData.bEnable = DataProvider.GetInstance().GetItemEnable(item.MenuID, false);
            }
            // Replaces the TileList entry for this ID with the same object held in
            // TileChildrenMap, so both places now share it.
            TileList.RemoveAll(x => x.MenuID == item.MenuID);
            TileList.Add(item);
        }

        /// <summary>
        /// 资源释放
        /// </summary>
        /// <param name="menuID"></param>
        public void TryRemoveSubListDataSaveInMemory(string menuID)
        {
            // Only pages registered by SyncPageData's sub-list branch are removed. The ID is
            // dropped from the registry after its tiles are gone.
            if (SubListDataSaveInMemoryIDList.Contains(menuID))
            {
                FSLogger.InfoC("Remove [%s1] Page Data From Memory", menuID);
                RemoveDataFromMemory(menuID);
                SubListDataSaveInMemoryIDList.Remove(menuID);
            }
            else
            {
                FSLogger.InfoC("[%s1] Page Data Not Save In Memory", menuID);
            }
        }

        public void ClearSubListDataSaveInMemory()
        {
            // Removes every registered page's data, then empties the registry.
            // RemoveDataFromMemory does not change the list being iterated.
            foreach (string id in SubListDataSaveInMemoryIDList)
            {
                FSLogger.InfoC("Remove [%s1] Page Data From Memory", id);
                RemoveDataFromMemory(id);
            }
            SubListDataSaveInMemoryIDList.Clear();
        }

        private void RemoveDataFromMemory(string menuID)
        {
            // Removes a page's descendants recursively: for each child it first clears the child's
            // own subtree, then the child's TileList entries, and finally the page's map key. With
            // the group layout (page, then group tiles, then items) both levels go. The page's own
            // tile stays in TileList, and an ID with no map key is left alone.
            if (TileChildrenMap.ContainsKey(menuID))
            {
                FSLogger.InfoC("parent %s1", menuID);
                foreach (NSTile child in TileChildrenMap[menuID])
                {
                    FSLogger.InfoC("    child %s1", child.MenuID);
                    RemoveDataFromMemory(child.MenuID);
                    TileList.RemoveAll(x => x.MenuID == child.MenuID);
                }
                TileChildrenMap.Remove(menuID);
            }
        }

        public int GetBalanceValue()
        {
            // Shifts the raw balance down by 10, so raw 0 gives -10, raw 10 gives 0 and raw 20
            // gives 10. The call's result is ignored; if the call leaves value untouched, it reads
            // as -10.
            uint value = 0;
            ExternalAPIs.GetSoundBalance(ref value);
            return (int)value - 10;
        }
        public Dictionary<int, int> GetSoundEqualizerValue()
        {
            // Reads seven bands, indices 0 to 6. Each raw value is divided by 5 (integer division)
            // and then shifted down by 10, so raw 50 gives 0, raw 100 gives 10 and raw 52 also
            // gives 0. A failed read is only logged, and its value is still added.
            Dictionary<int, int> EqualizerValue = new Dictionary<int, int>();
            FSLogger.InfoC("GetSoundEqualizerValue +");
            //7个滑动读条
            for (int i = 0; i < 7; i++)
            {
                uint value = 0;
                bool result = ExternalAPIs.GetSoundEqualizer_7band(i, ref value);
                int tempInt = (int)(value / 5);
                tempInt -= 10;

                EqualizerValue.Add(i, tempInt);
                FSLogger.InfoC("    Index %d1, value %d2, result: %s1", i, tempInt, result ? "true" : "false");
            }
            FSLogger.InfoC("GetSoundEqualizerValue -");
            return EqualizerValue;
        }

        public POSITION_ZOOM_INFO GetPositionAndZoomValue()
        {
            // Passes DataProvider's position and zoom info through unchanged. The MM variant below
            // does the same with its own provider call.
            return DataProvider.GetInstance().GetPositionAndZoomInfo();
        }

        public POSITION_ZOOM_INFO GetPositionAndZoomMMValue()
        {
            return DataProvider.GetInstance().GetPositionAndZoomMMInfo();
        }

        private void PrintAllDataSaveInDataManager()
        {
            // Dumps both caches to the log. Any exception while dumping is logged and swallowed,
            // so the dump cannot make a sync fail.
            try
            {
                FSLogger.InfoC("TileList +");
                foreach (NSTile tile in TileList)
                {
                    FSLogger.InfoC("    [%s1] [%s2] [%s3]", tile.MenuID, tile.title, tile?.UIData?.strUIStyle);
                }
                FSLogger.InfoC("TileList -");

                FSLogger.InfoC("TileChildrenMap +");
                FSLogger.InfoC("   ----------------------------");
                foreach (KeyValuePair<string, List<NSTile>> tileChildren in TileChildrenMap)
                {
                    FSLogger.InfoC("    [%s1]", tileChildren.Key);
                    foreach (NSTile tile in tileChildren.Value)
                    {
                        FSLogger.InfoC("       [%s1] [%s2] [%s3] [%s4]", tile.MenuID, tile.title, tile.UIData.strUIStyle, tile.UIData.bVisible ? "true" : "false");
                    }
                    FSLogger.InfoC("   ----------------------------");
                }
                FSLogger.InfoC("TileChildrenMap -");
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("%s1", e.Message);
            }
        }

        private void LoadTileFromDB(string menuID)
        {
            // Rebuilds one page from DataDBCache. The page tile goes into TileList, and its
            // visible, named children go into TileChildrenMap, grouped by
            // AddTileListToChildrenMap; the children are not added to TileList. GetTile and
            // GetChildren call this while holding dataListSync, while Load calls it without the
            // lock.
            FSLogger.InfoC("LoadTileFromDB Start " + menuID);

            List<NSTile> childList = new List<NSTile>();

            NSTile parentTile = null;
            NSTile oriTile = null;

            if (menuID == CommonData.RootMenuID)
            {
                // The root skips the database lookup and reuses rootTile, which is null before
                // CreateRootTile.
                parentTile = rootTile;
            }
            else
            {
                MenuDataNode md = Singleton.Resolve<DataDBCache>().GetMenuDataViaID(menuID, DBParseType.Full);
                if (md == null)
                {
                    FSLogger.ErrorC("get tile from db return null");
                    return;
                }

                parentTile = TransClass.TransMenuDataNodeToNSTile(md);
            }

            oriTile = TileList.Find(x => x.MenuID == menuID);
            // Description text and image are carried over from the tile being replaced. With no
            // earlier tile, both become null.
            if (parentTile != null && parentTile.HelpData != null)
            {
                parentTile.HelpData.strDescription = oriTile?.HelpData?.strDescription;
                parentTile.HelpData.strDescriptionImage = oriTile?.HelpData?.strDescriptionImage;
            }

            // The old tile is swapped out only when there is a new one to add.
            if (parentTile != null)
            {
                TileList.Remove(oriTile);
                TileList.Add(parentTile);
            }

            List<MenuDataNode> mdList = Singleton.Resolve<DataDBCache>().GetMenuListDataViaParentID(menuID);
            if (mdList == null)
            {
                FSLogger.ErrorC("get child list from db return null");
                return;
            }

            // Hidden and nameless children are dropped first. If none remain, the method returns
            // and any earlier child list for this page stays in the map.
            mdList.RemoveAll(o => !o.bVisible);
            mdList.RemoveAll(o => string.IsNullOrEmpty(o.strDisplayName));

            if (mdList.Count == 0)
            {
                FSLogger.ErrorC("no visible item");
                return;
            }

            foreach (MenuDataNode md in mdList)
            {
                childList.Add(TransClass.TransMenuDataNodeToNSTile(md));
            }

            if (parentTile != null)
            {
                AddTileListToChildrenMap(parentTile.MenuID, childList);
            }

            FSLogger.InfoC("LoadTileFromDB End" + menuID);
        }

        private void AddTileListToChildrenMap(string menuID, List<NSTile> tileList)
        {
            // Groups tiles by UIData.nGroupId in ascending key order. It puts one hidden mediatory
            // tile per group under the page key, and each group's tiles, in input order, under the
            // group key. A group ID is the page ID plus '_group_' plus key + 1, so group 0 of 'x'
            // is 'x_group_1'; 'mainmenu' is renamed to 'mainmenuitempage' first. Group keys not
            // produced this time are left in the map.
            FSLogger.InfoC("AddTileListToChildrenMap [%s1] +", menuID);

            var groupList = tileList.GroupBy(p => p.UIData.nGroupId).OrderBy(x => x.Key);

            List<NSTile> childList = new List<NSTile>();

            //重新构建RootMenuID下的groupMediatory对象
            string menuIDAdaptive = menuID == "mainmenu" ? "mainmenuitempage" : menuID;

            foreach (var group in groupList)
            {
                string groupMenuID = menuIDAdaptive + "_group_" + (group.Key + 1);

                // Mediatory tiles get depth 0, invisible UI data with style 'mediatory', no help
                // data, and the page as their parent. They are not added to TileList.
                NSTile groupMediatoryTile = new NSTile(
                    groupMenuID,
                    menuIDAdaptive,
                    menuIDAdaptive + "_mediatory",
                    0,
                    new MenuItemUIData()
                    {
                        bVisible = false,
                        strUIStyle = "mediatory"
                    },
                    null
                );

                childList.Add(groupMediatoryTile);

                List<NSTile> currentTileList = group.ToList();

                TileChildrenMap[groupMenuID] = currentTileList;

                foreach (NSTile currentTile in currentTileList)
                {
                    FSLogger.InfoC("       [%s1] [%s2]", groupMenuID, currentTile.MenuID);
                }
            }

            // The page key is written last and replaces the whole previous group list.
            TileChildrenMap[menuIDAdaptive] = childList;
            FSLogger.InfoC("AddTileListToChildrenMap [%s1] -", menuID);
        }

        public Dictionary<string, int> GetChildrenOrderFromChildrenMap(string parentID)
        {
            // Numbers the items under a page from 1 across its groups in map order: groups g1 {a,
            // b} and g2 {c} give a=1, b=2, c=3. Each entry under the page must have its own map
            // key, and Dictionary.Add throws on a repeated ID. An unknown page gives an empty
            // dictionary, and a null ID gives null.
            if (parentID == null)
                return null;

            FSLogger.InfoC("GetChildrenOrderFromChildrenMap " + parentID);

            int order = 0;
            var childrenOrder = new Dictionary<string, int>();

            lock (dataListSync)
            {
                if (TileChildrenMap.ContainsKey(parentID))
                {
                    foreach (NSTile group in TileChildrenMap[parentID])
                    {
                        FSLogger.Info("get children: " + parentID + " " + group.MenuID);
                        TileChildrenMap[group.MenuID].ForEach(x => childrenOrder.Add(x.MenuID, ++order));
                    }
                }
                else
                {
                    FSLogger.Error("cannot find ParentMenuID " + parentID + " in TileChildrenMap");
                }
            }

            return childrenOrder;
        }

        public Dictionary<string, int> GetChildrenOrderFromDataDBCache(string parentID)
        {
            // Applies the same 1-based numbering to DataDBCache's child ID list. A null list
            // leaves the dictionary empty.
            FSLogger.InfoC("GetChildrenOrderFromDataDBCache " + parentID);

            int order = 0;
            var childrenOrder = new Dictionary<string, int>();

            Singleton.Resolve<DataDBCache>().GetChildIDList(parentID)?.ForEach(x => childrenOrder.Add(x, ++order));

            return childrenOrder;
        }

        public Dictionary<string, int> GetChildrenOrderFromDataProvider(string parentID)
        {
            // Applies the same numbering to DataProvider's sub-item list, with the same empty
            // result for null.
            FSLogger.InfoC("GetChildrenOrderFromDataProvider " + parentID);

            int order = 0;
            var childrenOrder = new Dictionary<string, int>();

            DataProvider.GetInstance().GetSubItemList(parentID)?.ForEach(x => childrenOrder.Add(x, ++order));

            return childrenOrder;
        }

        public Dictionary<string, int> GetChildrenOrder(string menuID)
        {
            // Tries the memory map, then DataDBCache, then DataProvider, moving on whenever a
            // source gives null or no entries. Only the map lookup uses 'mainmenuitempage' for
            // 'mainmenu'; the database and provider get the ID as passed. Null or empty IDs return
            // null.
            if (string.IsNullOrEmpty(menuID))
            {
                FSLogger.Error("Error menuID");
                return null;
            }

            FSLogger.Info("GetChildrenOrder [" + menuID + "] start");

            Dictionary<string, int> childrenOrder = null;

            //convert mainmenu to mainmenuitempage
            string menuIDAdaptive = menuID == "mainmenu" ? "mainmenuitempage" : menuID;

            childrenOrder = DataManager.GetInstance().GetChildrenOrderFromChildrenMap(menuIDAdaptive);

            if (childrenOrder == null || childrenOrder.Count <= 0)
            {
                childrenOrder = DataManager.GetInstance().GetChildrenOrderFromDataDBCache(menuID);

                if (childrenOrder == null || childrenOrder.Count <= 0)
                {
                    childrenOrder = DataManager.GetInstance().GetChildrenOrderFromDataProvider(menuID);
                }
            }

            CommonUtil.PrintDictionary(childrenOrder);

            FSLogger.Info("GetChildrenOrder [" + menuID + "] end");
            return childrenOrder;
        }

        public string GetParentIDViaMenuID(string menuID)
        {
            // Looks up the parent in TileList under the lock, then in DataDBCache, then through
            // DataProvider, taking the first non-empty answer. It may still return null or empty.
            // Null, empty and root IDs return null.
            if (string.IsNullOrEmpty(menuID))
            {
                FSLogger.Error("Error menuID");
                return null;
            }

            if (menuID == CommonData.RootMenuID)
            {
                FSLogger.Error("root menuID");
                return null;
            }

            FSLogger.Info("GetParentIDViaMenuID [" + menuID + "] start");
            string parentID = null;
            lock (dataListSync)
            {
                parentID = TileList.Find(x => x.MenuID == menuID)?.ParentMenuID;
                FSLogger.Info("GetParentID in TileList [" + parentID + "]");
            }
            if (string.IsNullOrEmpty(parentID))
            {
                parentID = Singleton.Resolve<DataDBCache>().GetMenuDataViaID(menuID, DBParseType.Full)?.strParentMenuID;
                FSLogger.Info("GetParentID in DB [" + parentID + "]");
                if (string.IsNullOrEmpty(parentID))
                {
                    DataProvider.GetInstance().GetParentItemID(menuID, ref parentID);
                    FSLogger.Info("GetParentID with DataProvider [" + parentID + "]");
                }
            }
            return parentID;
        }

        public void InitDatabaseForAll()
        {
            //Init DB and Complete flag
            FileUtil.RemoveFile(Tizen.TV.Service.CoBA.Common.ConfigFile.DB_READY_FLAG);

            Task.Run(
                () =>
                {
                    // The task clears DataDBCache's init data and collects page data from the root
                    // via SyncPageData with traverseTag and initData set, which leaves the memory
                    // caches alone. It then marks LanguageStatus ready, saves with InitData,
                    // refreshes enable flags and clears the init data again. StopForData runs only
                    // if no step throws.
                    BoostControl.Instance.StartBoostForData();
                    FSLogger.Info("Start InitDatabaseForAll");

                    //Clear data in DB cache
                    Singleton.Resolve<DataDBCache>().ClearInitDataCommand();

                    //Get all data from DataProvider
                    SyncPageData(CommonData.RootMenuID, false, true, true);

                    FSLogger.Info("Complete Get AllPageData");
                    StateMachine.LanguageStatus.Ready = true;
                    //Save data to DB
                    Singleton.Resolve<DataDBCache>().InitData();

                    FSLogger.Info("Refresh Enable For All");
                    //Refresh Enable for newly data
                    RefreshEnableForInitData();

                    //Clear data in DB cache
                    Singleton.Resolve<DataDBCache>().ClearInitDataCommand();

                    FSLogger.Info("Complete InitDatabaseForAll");
                    BoostControl.Instance.StopForData();
                }
            );
        }

        public List<string> GetChildMenuIDListFromTileChildrenMap(string menuID)
        {
            // Flattens item IDs across a page's groups in map order, as
            // GetChildrenOrderFromChildrenMap does. For an unknown page it returns null rather
            // than an empty list. Every group entry must have its own map key.
            FSLogger.InfoC("GetChildMenuIDListFromTileChildrenMap Start");
            lock (dataListSync)
            {
                if (TileChildrenMap.ContainsKey(menuID))
                {
                    List<string> childList = new List<string>();

                    foreach (NSTile group in TileChildrenMap[menuID])
                    {
                        TileChildrenMap[group.MenuID].ForEach(i => childList.Add(i.MenuID));
                    }
                    return childList;
                }
                else
                {
                    FSLogger.Error("cannot find ParentMenuID " + menuID + " in TileChildrenMap");
                    return null;
                }
            }
        }

        public void UpdateDisplayStringInTileList(string menuID, NSTile tile, string displayName, string helpText, string itemDisplayValue, string itemValue, string description)
        {
            // Applies new display strings to the given tile, or to the TileList tile with menuID
            // when tile is null. It then applies them to the copy found among the groups of that
            // tile's parent page. The two may be one object, updated twice with the same values.
            // Nothing happens when no tile is found.
            FSLogger.InfoC("UpdateDisplayStringInTileList Start");
            lock (dataListSync)
            {
                FSLogger.InfoC("dataListSync Start");

                //because of the TileLise is a 2-level deep structure, here search in the first level
                NSTile currentTile = tile ?? TileList.Find(x => x.MenuID == menuID);

                if (currentTile != null)
                {
                    FSLogger.Debug("update " + menuID + " in TileList");
                    currentTile.UpdateDisplayString(displayName, helpText, itemDisplayValue, itemValue, description);

                    //update DisplayString in TileChildrenMap[ParentMenuID]
                    NSTile tileinMap = GetTileFromTileChildrenMap(menuID, currentTile.ParentMenuID);
                    tileinMap?.UpdateDisplayString(displayName, helpText, itemDisplayValue, itemValue, description);
                }
            }
            FSLogger.InfoC("dataListSync end");
        }

        private NSTile GetTileFromTileChildrenMap(string menuID, string parentID)
        {
            // Searches the groups of parentID for menuID and returns the first match, or null. Its
            // caller holds dataListSync. Every group entry must have its own map key.
            if (parentID == null)
                return null;

            if (TileChildrenMap.ContainsKey(parentID))
            {
                foreach (NSTile group in TileChildrenMap[parentID])
                {
                    //search in the 2nd level
                    NSTile currentTile = TileChildrenMap[group.MenuID].Find(x => x.MenuID == menuID);

                    if (currentTile != null)
                    {
                        return currentTile;
                    }
                }
            }
            else
            {
                FSLogger.Error("cannot find ParentMenuID " + parentID + " in TileChildrenMap");
            }

            return null;
        }

        public void RefreshEnableForInitData()
        {
            // Queries DataProvider's enable flag for every node in DataDBCache.initDataList and
            // writes it into the node and the cache one at a time. It then pushes all of them to
            // the database in a single call at the end.
            foreach (var md in DataDBCache.initDataList)
            {
                FSLogger.Info("check enable for " + md.strCurrentMenuID);
                md.bEnable = DataProvider.GetInstance().GetItemEnable(md.strCurrentMenuID, true);
                Singleton.Resolve<DataDBCache>().RefreshEnableInCache(md.strCurrentMenuID, md.bEnable);
            }

            Singleton.Resolve<DataDBCache>().RefreshEnableForInitDataInDB();
        }

        /// <summary>
        /// check is menu item
        /// if menu item, return false
        /// if action item, return true
        /// </summary>
        /// <param name="menuID"></param>
        /// <returns>true if currentTile is action item</returns>
        public bool IsCustomPage(string menuID)
        {
            // The result comes from the parent's strSelectStyle, true when it contains 'page'. IDs
            // containing 'acc_' and the one fixed ID return false, as do null and empty IDs and
            // IDs with no parent or no select style. GetParent may load tiles from the database or
            // the provider.
            if (string.IsNullOrEmpty(menuID))
            {
                return false;
            }

            //16.5、action flow、HDR、Tips page and timerinfo page can not show hint line.
            if (menuID.Contains("acc_"))
            {
                return false;
            }
            if (menuID == "picturemode_65539")
            {
                return false;
            }

            string parentSelectStyle = DataManager.GetInstance().GetParent(menuID)?.UIData?.strSelectStyle;

            if (string.IsNullOrEmpty(parentSelectStyle))
            {
                return false;
            }

            bool result = parentSelectStyle.Contains("page");
            FSLogger.InfoC("value=%s1  ", result ? "T" : "F");

            return result;
        }

        public string GetNextDepthHintVoiceGuide(string menuID)
        {
            // Reads back the hints last stored by GetNextDepthHint and joins them with ', ', so
            // [A, B] gives 'A, B'. It returns empty if GetNextDepthHint has not run for this ID.
            if (string.IsNullOrEmpty(menuID))
            {
                return string.Empty;
            }

            if (!NextDepthHintStrMap.ContainsKey(menuID))
            {
                FSLogger.Error("no hint for " + menuID);
                return string.Empty;
            }

            return string.Join(", ", NextDepthHintStrMap[menuID]);
        }

        public string GetNextDepthHint(string menuID)
        {
            // Builds a hint line of up to two names, one per group, and returns empty while the
            // first page is being rendered for the first time. Once DataDBCache.DataComplete is
            // set, it tries TileChildrenMap and then the database, setting NextDepthHintComplete
            // on success. Otherwise, or if both give nothing, it falls back to DefaultData via
            // DataProvider and clears that flag.
            if (string.IsNullOrEmpty(menuID))
            {
                return string.Empty;
            }

            //skip in first page
            if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch)
            {
                FSLogger.Info("skip for first showing performance");
                return string.Empty;
            }

            List<string> nextDepthHint = null;

            if (DataDBCache.DataComplete)
            {
                //Convert mainmenu to mainmenuitempage
                string menuIDAdaptive = menuID == "mainmenu" ? "mainmenuitempage" : menuID;

                nextDepthHint = GetNextDepthHintFromTileChildrenMap(menuIDAdaptive) ?? new List<string>();

                if (nextDepthHint.Count <= 0)
                {
                    nextDepthHint = GetNextDepthHintFromDataDBCache(menuID) ?? new List<string>();
                }

                if (!StateMachine.UIStatus.NextDepthHintComplete && nextDepthHint.Count > 0)
                {
                    StateMachine.UIStatus.NextDepthHintComplete = true;
                }
            }

            if (nextDepthHint == null || nextDepthHint.Count <= 0)
            {
                nextDepthHint = GetNextDepthHintDefaultDataFromDataProvider(menuID) ?? new List<string>();
                StateMachine.UIStatus.NextDepthHintComplete = false;
            }

            if (nextDepthHint == null)
            {
                nextDepthHint = new List<string>();
            }

            // The stored list is replaced on every call, so GetNextDepthHintVoiceGuide reads the
            // latest result, including an empty one.
            if (NextDepthHintStrMap.ContainsKey(menuID))
            {
                NextDepthHintStrMap[menuID].Clear();
                NextDepthHintStrMap.Remove(menuID);
            }
            NextDepthHintStrMap.Add(menuID, nextDepthHint);

            // Two hints A and B become 'A · B'.
            string hintStr = string.Join(" · ", nextDepthHint);
            FSLogger.Info("get hint for " + menuID + ": " + hintStr);

            return hintStr;
        }

        private List<string> GetNextDepthHintFromTileChildrenMap(string menuID)
        {
            // Takes the first two group entries of the page and the title of the first tile in
            // each group. A missing group key throws and is caught, so the method returns null and
            // the caller moves on to the database. An empty group contributes an empty string that
            // still counts as a hint.
            FSLogger.Info("GetNextDepthHintFromTileChildrenMap " + menuID);
            List<string> hint = null;

            try
            {
                lock (dataListSync)
                {
                    if (TileChildrenMap.ContainsKey(menuID))
                    {
                        hint = TileChildrenMap[menuID].Take(2).Select(group => GetFirstItemOfGroup(group.MenuID)).ToList();
                    }
                    else
                    {
                        FSLogger.Error("cannot find menuid " + menuID + " in TileChildrenMap");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
                hint = null;
            }

            return hint;
        }

        private string GetFirstItemOfGroup(string groupMenuID)
        {
            // Runs while GetNextDepthHintFromTileChildrenMap holds dataListSync. The indexer
            // throws for a missing key rather than returning null, so the null check only covers a
            // key stored with a null list.
            FSLogger.Info(groupMenuID ?? "");
            List<NSTile> group = TileChildrenMap[groupMenuID];
            if (group == null)
            {
                FSLogger.Error("Null group of " + groupMenuID);
                return string.Empty;
            }

            if (group.Count <= 0)
            {
                return string.Empty;
            }

            return group[0].title;
        }

        private List<string> GetNextDepthHintFromDataDBCache(string menuID)
        {
            // Keeps visible, named database children, groups their names by iGroupID in ascending
            // order and takes the first name of the first two groups: (2,'C'), (0,'A'), (0,'B')
            // gives [A, C]. It returns null when there are no children or on an exception, and an
            // empty list when filtering removes everything.
            FSLogger.InfoC("GetNextDepthHintFromDataDBCache " + menuID);
            List<string> hint = null;

            try
            {
                List<MenuDataNode> mdList = Singleton.Resolve<DataDBCache>().GetMenuListDataViaParentID(menuID);

                if (mdList == null || mdList.Count <= 0)
                {
                    return hint;
                }

                mdList.RemoveAll(x => !x.bVisible);
                mdList.RemoveAll(x => string.IsNullOrEmpty(x.strDisplayName));

                hint = mdList.GroupBy(item => item.iGroupID, item => item.strDisplayName)
                            .OrderBy(x => x.Key)
                            .Take(2)
                            .Select(group => group.First()).ToList();
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
                hint = null;
            }

            return hint;
        }

        private List<string> GetNextDepthHintDefaultDataFromDataProvider(string menuID)
        {
            // For each menu, DefaultData.NextDepthHintMap holds groups of candidate item IDs. From
            // each group, the first item that DataProvider reports visible with a non-empty name
            // is used, and the loop stops after two hints; a group with no such item adds nothing.
            // Groups [x, y], [z], [w] with x hidden and z nameless give the names of y and w.
            // Returns null for an unknown menu or on an exception.
            FSLogger.InfoC("GetNextDepthHintDefaultDataFromDataProvider " + menuID);

            if (!DefaultData.NextDepthHintMap.ContainsKey(menuID))
            {
                return null;
            }

            List<string> hints = new List<string>();

            try
            {
                List<List<string>> task = DefaultData.NextDepthHintMap[menuID];

                int hint_count = 0;
                foreach (List<string> group in task)
                {
                    foreach (string item in group)
                    {
                        FSLogger.Info("start check visible for " + item);
                        if (!DataProvider.GetInstance().GetItemVisible(item))
                        {
                            FSLogger.Info(item + " not visible, skip");
                            continue;
                        }

                        string displayName = string.Empty;
                        FSLogger.Info("start get displayName for " + item);
                        DataProvider.GetInstance().GetItemDisplayName(item, ref displayName);

                        if (!string.IsNullOrEmpty(displayName))
                        {
                            hints.Add(displayName);
                            hint_count++;
                            FSLogger.Info("get displayName for " + item + ": " + displayName);
                            break;
                        }
                    }
                    if (hint_count >= 2)
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
                hints = null;
            }

            return hints;
        }

        /// <summary>
        /// ERP - Energy Regulation Popup
        /// </summary>
        /// <param name="menuid"></param>
        /// <returns></returns>
        private bool IsErpMenuId(string menuid)
        {
            //skip in first page
            if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch)
            {
                FSLogger.Info("for performance, Skip " + menuid);
                return false;
            }

            // The ERP ID map is built on first use. While the first page is being rendered for the
            // first time, this method and GetErpHelpText return early without building it.
            InitErpMap();
            return ErpItems != null && ErpItems.Count > 0 && ErpItems.ContainsKey(menuid);
        }

        private string GetErpHelpText(string menuid)
        {
            //skip in first page
            if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch)
            {
                FSLogger.Info("for performance, Skip " + menuid);
                return string.Empty;
            }

            InitErpMap();
            if (ErpItems == null || ErpItems.Count <= 0 || !ErpItems.ContainsKey(menuid))
            {
                return string.Empty;
            }

            // Help text is fetched once per ID. A null from the manager is stored as an empty
            // string, which is not null, so it is not fetched again until UpdateErpHelpInfo runs.
            ErpItems[menuid] = ErpItems[menuid] ?? EnergyRegulationPopupManager.GetEnergyRegulationHelptext(menuid) ?? string.Empty;
            FSLogger.Info("erp help text : " + ErpItems[menuid]?.ToString());
            return ErpItems[menuid];
        }

        public string GetRISText(string menuID, string helptext)
        {
            // Starts from the caller's help text, included only while the menu guide flag is on,
            // and appends the ERP text with one space only when both are non-blank. Guide on with
            // H and E gives 'H E'; guide off gives 'E'.
            string displayText = string.Empty;
            if (CommonFlag.MenuGuideOn)
            {
                displayText += helptext;
            }
            if (IsErpMenuId(menuID))
            {
                string erpText = GetErpHelpText(menuID);
                if (!string.IsNullOrWhiteSpace(erpText))
                {
                    if (!string.IsNullOrWhiteSpace(displayText))
                    {
                        displayText += " ";
                    }
                    displayText += erpText;
                }
            }
            return displayText;
        }

        private void InitErpMap()
        {
            // Runs only while ErpItems is null. If fetching the ID list throws, ErpItems stays
            // null and the next call tries again. Once the dictionary is assigned, a later
            // exception, such as a repeated ID in Add, leaves it holding the IDs added so far, and
            // it is not rebuilt.
            if (ErpItems != null)
            {
                return;
            }

            try
            {
                List<string> erpMenuidList = EnergyRegulationPopupManager.GetErpTextMenuIdList();
                ErpItems = new Dictionary<string, string>();
                foreach (string menuId in erpMenuidList)
                {
                    FSLogger.Info(menuId ?? "");
                    ErpItems.Add(menuId, null);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        public void UpdateErpHelpInfo()
        {
            FSLogger.Info("Start UpdateErpHelpInfo");

            // Refetches help text for every known ERP ID, storing empty strings for nulls. It does
            // nothing until InitErpMap has built a non-empty map.
            if (ErpItems == null || ErpItems.Count <= 0)
            {
                return;
            }

            foreach (var erp in ErpItems)
            {
                ErpItems[erp.Key] = EnergyRegulationPopupManager.GetEnergyRegulationHelptext(erp.Key) ?? string.Empty;
            }

            FSLogger.Info("End UpdateErpHelpInfo");
        }

        public bool GetItemPinFlag(string menuID)
        {
            // 'mainmenu' never needs a PIN. A database node gives true only when iNeedPin is
            // exactly 1; with no node, DataProvider gives the answer.
            if (menuID == "mainmenu")
            {
                return false;
            }

            MenuDataNode md = Singleton.Resolve<DataDBCache>().GetMenuDataViaID(menuID, DBParseType.Simple);
            if (md != null)
            {
                FSLogger.Info("GetPinFlagFromDB " + menuID + " : " + md.iNeedPin.ToString());
                if (md.iNeedPin != 1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            bool result = DataProvider.GetInstance().GetItemPinFlag(menuID);
            FSLogger.Info($"GetPinFlagFromDataProvider {menuID} : {result}");

            return result;
        }

        public bool GetItemPathPinFlag(string menuID)
        {
            if (menuID == "mainmenu")
            {
                return false;
            }

            // Uses the database walk when it reaches a definite answer and asks DataProvider only
            // when it does not.
            if (GetItemPathPinFlagFromDB(menuID, out bool pathPin))
            {
                FSLogger.Info("GetPathPinFlagFromDB " + menuID + " : " + pathPin.ToString());
                return pathPin;
            }

            bool result = DataProvider.GetInstance().GetItemPathPinFlag(menuID);
            FSLogger.Info("GetPathPinFlagFromDataProvider " + menuID + " : " + result.ToString());

            return result;
        }

        private bool GetItemPathPinFlagFromDB(string menuID, out bool pathPin)
        {
            // Walks up through DataDBCache and returns true when the answer is definite; the
            // item's own iNeedPin is not checked. For c under b under 'mainmenu', c's parent b is
            // checked first: b.iNeedPin of 1 gives a definite true. Otherwise b's parent is
            // 'mainmenu', giving a definite false. A missing node ends the walk with false, so the
            // caller asks DataProvider.
            pathPin = false;

            MenuDataNode md = Singleton.Resolve<DataDBCache>().GetMenuDataViaID(menuID, DBParseType.Simple);
            while (md != null)
            {
                if (md.strParentMenuID == "mainmenu")
                {
                    pathPin = false;
                    return true;
                }

                FSLogger.Debug("check parent id " + md.strParentMenuID);
                md = Singleton.Resolve<DataDBCache>().GetMenuDataViaID(md.strParentMenuID, DBParseType.Simple);

                if (md == null)
                {
                    break;
                }

                if (md.iNeedPin == 1)
                {
                    pathPin = true;
                    return true;
                }
            }

            return false;
        }
    }
}
