/*
 * Keeps the accessibility shortcut lists for a TV menu. It loads the shortcut items from
 * DataProvider and pairs them with a saved id/visibility string in vconf. From these it derives a
 * home list of shown shortcuts and an edit checklist. Init must run before the getters or edits.
 * OnEditItemSelected toggles entries in the working node list, ResetEditData saves it or rolls it
 * back against a backup, and UpdateAll rebuilds one list and diffs it against its previous
 * contents. List changes reach registered observers as ShortcutEventArgs with group index 0, and
 * each diff ends with one DiffFinished event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.TV.App.Menu
{
    internal class ShortcutDataManager
    {
        /// <summary>
        /// Receivers of every insert, update, remove and diff-finished event; AddObserver keeps
        /// null and duplicate entries out of it.
        /// </summary>
        private List<IShortcutObserver> observers = new List<IShortcutObserver>();

        /// <summary>
        /// Raw vconf text last read in Init or written by CreateEditVconfDataList; ResetEditData
        /// writes vconf without updating this field.
        /// </summary>
        private string editVconfData = string.Empty;
        /// <summary>
        /// Every DataProvider shortcut item that reports itself visible, in DataProvider order,
        /// including acc_auto-sort-by-frequency and acc_accessibility-setting, which never get an
        /// edit node.
        /// </summary>
        private List<NSTileViewModel> AccessibilityDataList = new List<NSTileViewModel>();
        /// <summary>
        /// Home-page list: the two fixed entries plus each item whose edit node is visible, rebuilt
        /// from AccessibilityDataList.
        /// </summary>
        private List<NSTileViewModel> VisibleAccessibilityDataList = new List<NSTileViewModel>();
        /// <summary>
        /// Edit-page checklist: every item with an edit node except the two fixed entries; the
        /// tile's bVisible holds the check state.
        /// </summary>
        private List<NSTileViewModel> EditDataList = new List<NSTileViewModel>();
        /// <summary>
        /// Working id/visible pairs changed by OnEditItemSelected; they reach vconf only through
        /// ResetEditData(true).
        /// </summary>
        private List<ShortcutEditVconfNode> EditVconfNodeList = new List<ShortcutEditVconfNode>();
        /// <summary>
        /// Last saved or loaded state; the rollback source for ResetEditData(false) and the source
        /// of ids sent by SendEditedMenuTreeToCAF.
        /// </summary>
        private List<ShortcutEditVconfNode> EditVconfNodeListBackup = new List<ShortcutEditVconfNode>();

        /// <summary>
        /// Links a parent shortcut to its child shortcuts. Toggling a parent sets all its children
        /// to the same state, and toggling a child can switch its parent on or off. Each child id
        /// appears under one parent only, so UpdateParentItemInEditPage stops at the first match.
        /// </summary>
        private Dictionary<string, List<string>> ParentToChildMap = new Dictionary<string, List<string>>
        {
            {
                "acc_subtitle-setting",
                new List<string>()
                {
                    "acc_subtitlemode",
                    "acc_subtitlelanguage",
                    "acc_primarylanguage",
                    "acc_secondarylanguage"
                }
            },
            {
                "acc_caption-setting",
                new List<string>()
                    {
                    "acc_window-position-accessibility",
                    "acc_caption-autoposition-accessibility" ,
                    "acc_caption-division",
                    }
            },
            {
                "acc_sign-language-zoom",
                new List<string>()
                {
                    "acc_edit-sign-language-zoom",
                }
            },
            {
                "acc_relumino-mode",
                new List<string>()
                {
                    "acc_relumino-together-mode",
                }
            },
        };

        /// <summary>
        /// Fills the raw list first, then fills the node list from vconf or builds it fresh from
        /// the raw list, and copies it to the backup. Only after that are the two derived lists
        /// built, because both read the node list.
        /// </summary>
        public void Init()
        {

            FSLogger.InfoC("Init +");
            // 获取原始数据
            UpdateAccessibilityDataList();

            // 获取编辑页面保存在VCONF中的数据
            editVconfData = GetEditVconf();
            // vconf为空的第一次初始化，vconfstring如下所示：
            // id,isvisible;id2,isvisible2 (menuID, visible)
            if (string.IsNullOrEmpty(editVconfData))
            {
                // 保存为VCONFDATA
                CreateEditVconfDataList();
            }
            else
            {
                // Each ';' entry is one edit node, so the number of entries must equal the number
                // of editable raw items.
                List<string> itemStrData = editVconfData.Split(';').ToList();;

                // 判断数据的合法性
                if (AccessibilityDataList.Count(x => x.MenuID != "acc_auto-sort-by-frequency" && x.MenuID != "acc_accessibility-setting") != itemStrData.Count)
                {
                    // A count mismatch, for example five editable items against four saved
                    // entries, discards the saved choices: nodes are rebuilt from the current
                    // items and written back. Only the count is checked, not whether the ids
                    // match.
                    CreateEditVconfDataList();
                }
                else
                {
                    foreach (string item in itemStrData)
                    {
                        List<string> itemStrList = item.Split(',').ToList();
                        // Entries with fewer than two fields, or with an empty id or flag, are
                        // skipped. The flag means visible only when it is exactly "True", so
                        // "true" or "1" reads as hidden.
                        if (itemStrList != null && itemStrList.Count >= 2 && !string.IsNullOrEmpty(itemStrList[0]) && !string.IsNullOrEmpty(itemStrList[1]))
                        {
                            foreach (string subItem in itemStrList)
                            {
                                FSLogger.InfoC("%s1, %s2", s1: itemStrList[0], s2: itemStrList[1]);
                            }
                            EditVconfNodeList.Add(new ShortcutEditVconfNode(itemStrList[0], itemStrList[1] == "True"));
                        }
                    }
                }
            }
            // The backup holds separate node objects, so later toggles on EditVconfNodeList leave
            // it unchanged until ResetEditData saves.
            EditVconfNodeListBackup = DeepCopyEditVconfNodeList(EditVconfNodeList);

            UpdateVisibleAccessibilityDataList();
            UpdateEditDataList();

            PrintAllDataList();

            FSLogger.InfoC("Init -");
        }

        /// <summary>
        /// Empties all five lists but keeps the observers and the cached id list; Init must run
        /// again before the lists are used.
        /// </summary>
        public void Clean()
        {
            FSLogger.InfoC("Clean +");

            AccessibilityDataList.Clear();
            VisibleAccessibilityDataList.Clear();
            EditDataList.Clear();
            EditVconfNodeList.Clear();
            EditVconfNodeListBackup.Clear();

            FSLogger.InfoC("Clean -");
        }

        public void AddObserver(IShortcutObserver observer)
        {
            if (observer != null && !observers.Contains(observer))
            {
                observers.Add(observer);
            }
        }

        public void RemoveObserver(IShortcutObserver observer)
        {
            if (observers.Contains(observer))
            {
                observers.Remove(observer);
            }
        }

        private List<string> AccessibilityIDList;
        /// <summary>
        /// Fetches the id list only while the cache is null or empty, and
        /// UpdateAccessibilityDataList also refreshes it. Callers get a copy, so changing the
        /// returned list leaves the cache intact.
        /// </summary>
        public List<string> GetAccessibilityIDList()
        {
            if (AccessibilityIDList == null || AccessibilityIDList.Count == 0)
            {
                AccessibilityIDList = DataProvider.GetInstance().GetSubItemList("accessibility-shortcuts-menu");
            }
            return new List<string>(AccessibilityIDList);
        }

        /// <summary>
        /// Returns a new list over the same view models: adding or removing entries does not touch
        /// the home list, but changes to the items themselves do.
        /// </summary>
        public List<NSTileViewModel> GetAccessibilityDataList()
        {
            return new List<NSTileViewModel>(VisibleAccessibilityDataList);
        }

        public List<NSTileViewModel> GetEditDataList()
        {
            return new List<NSTileViewModel>(EditDataList);
        }

        /// <summary>
        /// Toggles one checklist entry and cascades the change. SetEditItemStatus changes the same
        /// node object found here, so itemVconfNode.visible already holds the new state when it is
        /// passed on. Example: checking acc_caption-setting also checks its three caption children,
        /// and checking acc_caption-division alone also checks acc_caption-setting. Ids with no
        /// node are ignored.
        /// </summary>
        public void OnEditItemSelected(string menuID)
        {
            FSLogger.InfoC("menuID: %s1", s1: menuID);
            ShortcutEditVconfNode itemVconfNode = EditVconfNodeList.Find(x => x.id == menuID);
            if (itemVconfNode != null)
            {
                SetEditItemStatus(menuID, !itemVconfNode.visible);

                // 判断选中选项是否存在子选项
                UpdateChildItemInEditPage(menuID, itemVconfNode.visible);

                // 判断选中选项是否属于其他选项的子选项
                UpdateParentItemInEditPage(menuID, itemVconfNode.visible);
            }
        }

        /// <summary>
        /// Updates the node and, when the checklist row has an AccessibilityCheckTileUIJson, its
        /// Visible flag, then sends UpdateItem at the row's EditDataList index. It does not
        /// cascade, so a parent changed here leaves its other children as they were.
        /// </summary>
        private void SetEditItemStatus(string menuID, bool visible)
        {
            FSLogger.InfoC($"menuID: {menuID}, visible : {visible}");

            ShortcutEditVconfNode itemVconfNode = EditVconfNodeList.Find(x => x.id == menuID);
            if (itemVconfNode != null)
            {
                itemVconfNode.visible = visible;

                NSTileViewModel editItemData = EditDataList.Find(x => x.MenuID == menuID);
                if (editItemData != null)
                {
                    if (editItemData.UIJson is AccessibilityCheckTileUIJson editItemUIJson)
                    {
                        editItemUIJson.Visible = visible;
                        NotifyUpdateChild(editItemData, 0, EditDataList.IndexOf(editItemData), ShortcutUpdateType.Edit);
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the parent's new state to each mapped child through SetEditItemStatus; child ids
        /// with no node are skipped there.
        /// </summary>
        private void UpdateChildItemInEditPage(string menuID, bool visible)
        {
            FSLogger.InfoC($"menuID: {menuID}, visible : {visible}");

            if (ParentToChildMap.ContainsKey(menuID))
            {
                FSLogger.InfoC(menuID + " has child item");
                foreach (string subID in ParentToChildMap[menuID])
                {
                   SetEditItemStatus(subID, visible);
                }
            }
        }

        /// <summary>
        /// For a child id, checking it turns a hidden parent on. Unchecking it turns the parent off
        /// only when no sibling in the map is still visible. Example: unchecking acc_subtitlemode
        /// while acc_subtitlelanguage is checked keeps acc_subtitle-setting on. A parent without a
        /// node is logged and left alone.
        /// </summary>
        private void UpdateParentItemInEditPage(string menuid, bool visible)
        {
            foreach (string parentId in ParentToChildMap.Keys)
            {
                if (ParentToChildMap[parentId].Contains(menuid))
                {
                    FSLogger.InfoC(menuid + " is child item,parent is " + parentId);

                    ShortcutEditVconfNode parentVconfNode = EditVconfNodeList.Find(x => x.id == parentId);
                    if(parentVconfNode == null)
                    {
                        FSLogger.Error("editItemVconfNode is null");
                        return;
                    }
                    if (visible)
                    {
                        if (parentVconfNode.visible)
                            return;
                        SetEditItemStatus(parentId, true);
                        return;
                    }

                    if (parentVconfNode.visible)
                    {
                        foreach (string childId in ParentToChildMap[parentId])
                        {
                            ShortcutEditVconfNode childNode = EditVconfNodeList.Find(x => x.id == childId);
                            if (childNode != null && childNode.visible)
                                return;
                        }
                        SetEditItemStatus(parentId, false);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// true writes the working nodes to vconf, joined with ';', and makes them the new backup.
        /// false restores the working nodes from the backup. Only the node list is restored here;
        /// EditDataList is rebuilt from it by UpdateAll with a non-Accessibility type.
        /// </summary>
        public void ResetEditData(bool isSave)
        {
            if (isSave)
            {
                SetEditVconf(string.Join(";", EditVconfNodeList.Select(x => x.ToString()).ToArray()));
                EditVconfNodeListBackup = DeepCopyEditVconfNodeList(EditVconfNodeList);
            }
            else
            {
                if (!CompareVconfNodeList(EditVconfNodeListBackup, EditVconfNodeList))
                {
                    EditVconfNodeList = DeepCopyEditVconfNodeList(EditVconfNodeListBackup);
                }
            }
        }

        /// <summary>
        /// Rebuilds one list and reports only the differences. Accessibility re-reads DataProvider
        /// and recomputes the home list. Any other type rebuilds the checklist from the current raw
        /// list and nodes without re-reading DataProvider. The snapshots are taken before
        /// rebuilding because each rebuild clears the same list object in place.
        /// </summary>
        public void UpdateAll(ShortcutUpdateType type)
        {
            if (type == ShortcutUpdateType.Accessibility)
            {
                List<NSTileViewModel> BackupVisibleAccessibilityDataList = new List<NSTileViewModel>(VisibleAccessibilityDataList);
                UpdateAccessibilityDataList();
                UpdateVisibleAccessibilityDataList();
                ExecuteDiff(BackupVisibleAccessibilityDataList, VisibleAccessibilityDataList, type);
            }
            else
            {
                TreeSortUtil.SetNeedRegetAccListFlag(false);
                List<NSTileViewModel> BackupEditDataList = new List<NSTileViewModel>(EditDataList);
                UpdateEditDataList();
                if (BackupEditDataList != null && EditDataList != null)
                {
                    ExecuteDiff(BackupEditDataList, EditDataList, type);
                }
            }

            PrintAllDataList();
        }

        /// <summary>
        /// Sends the visible ids from the backup, that is the last saved or loaded choices, in
        /// node-list order; unsaved toggles are not included.
        /// </summary>
        public void SendEditedMenuTreeToCAF()
        {
            TreeSortUtil.SendEditedMenuTreeToCAF(EditVconfNodeListBackup.FindAll(v => v.visible).Select(x => x.id).ToList());
        }

        /// 更新原始数据
        private void UpdateAccessibilityDataList()
        {
            FSLogger.InfoC("Update AccessibilityData Start");

            // Always re-reads the id list, which also refreshes the cache used by
            // GetAccessibilityIDList.
            AccessibilityIDList = DataProvider.GetInstance().GetSubItemList("accessibility-shortcuts-menu");

            FSLogger.InfoC("Accessibility ID List +");

            foreach (string menuID in AccessibilityIDList)
            {
                FSLogger.InfoC("    %s1", s1: menuID);
            }

            FSLogger.InfoC("Accessibility ID List -");

            // 更新原始数据
            AccessibilityDataList.Clear();
            // Builds one tile per id. Invisible items are left out entirely, while disabled items
            // are kept with bEnable false.
            foreach (var item in AccessibilityIDList)
            {
                MenuItemUIData MenuItemUIData = new MenuItemUIData();

                MenuItemUIData.bVisible = DataProvider.GetInstance().GetItemVisible(item);
                if (!MenuItemUIData.bVisible)
                {
                    FSLogger.InfoC("%s1 is not visible!", s1: item);
                    continue;
                }

                MenuItemUIData.bEnable = DataProvider.GetInstance().GetItemEnable(item, true);
                if (!MenuItemUIData.bEnable)
                {
                    FSLogger.InfoC("%s1 is not enable!", s1: item);
                }

                MenuItemUIData.bDynamicVisible =
                    DataProvider.GetInstance().GetItemFlagDynamicVisible(item);

                string uiStyle = "";
                DataProvider.GetInstance().GetItemStyle(item, ref uiStyle);
                MenuItemUIData.strUIStyle = uiStyle;

                string displayName = "";
                DataProvider.GetInstance().GetItemDisplayName(item, ref displayName);
                MenuItemUIData.strDisplayName = displayName;

                MenuItemUIData.nGroupId = DataProvider.GetInstance().GetItemGroupId(item);

                // Values are read only for non-title styles; the check uses the style exactly as
                // DataProvider returned it.
                if (uiStyle != "title")
                {
                    string strItemValue = "";
                    string strItemDisplayValue = "";
                    DataProvider.GetInstance().GetItemValue(item, ref strItemDisplayValue, ref strItemValue);
                    MenuItemUIData.strItemValue = strItemValue;
                    MenuItemUIData.strItemDisplayValue = strItemDisplayValue;
                }

                string settingsUIStyle = "";
                DataProvider.GetInstance().GetItemSettingsUIStyle(item, ref settingsUIStyle);
                MenuItemUIData.strSelectStyle = settingsUIStyle;
                // Option-list popups are shown as a value with an arrow, so they fall into the
                // accessibility.title.value.arrow mapping below.
                if (settingsUIStyle == "popup.optionlist" || settingsUIStyle == "popup.icon.optionlist")
                {
                    MenuItemUIData.strUIStyle = "title.value.arrow";
                }

                NSTile Item = new NSTile(item, "accessibility-shortcuts-menu", "", 1, MenuItemUIData, null);
                Item.HelpData = new MenuItemHelpData();

                string strTitile = "";
                DataProvider.GetInstance().GetItemDisplayName(item, ref strTitile);
                Item.title = strTitile;

                // Maps the generic styles to accessibility variants and keeps any other style as
                // is. Example: title.switch becomes accessibility.switch.value.
                if (Item.UIData.strUIStyle == "title.value")
                {
                    Item.UIData.strUIStyle = "accessibility.title.value";
                }
                else if (Item.UIData.strUIStyle == "title.value.arrow")
                {
                    Item.UIData.strUIStyle = "accessibility.title.value.arrow";
                }
                else if (Item.UIData.strUIStyle == "title")
                {
                    Item.UIData.strUIStyle = "accessibility.title";
                }
                else if (Item.UIData.strUIStyle == "title.switch")
                {
                    Item.UIData.strUIStyle = "accessibility.switch.value";
                }

                AccessibilityDataList.Add(new NSTileViewModel(Item));
            }
        }

        /// 更新首页可视数据
        private void UpdateVisibleAccessibilityDataList()
        {
            FSLogger.InfoC("UpdateVisibleAccessibilityDataList Start");

            VisibleAccessibilityDataList.Clear();

            FSLogger.InfoC($"{AccessibilityDataList.Count}");

            // Order follows AccessibilityDataList. Each kept entry is wrapped in a new NSTile
            // built from the source tile, with bSelect set true.
            foreach (var item in AccessibilityDataList)
            {
                // The two fixed entries are always shown; any other item needs a visible node, so
                // an item with no node is hidden.
                if (item.MenuID == "acc_auto-sort-by-frequency" ||
                    item.MenuID == "acc_accessibility-setting" ||
                    EditVconfNodeList.Find(x => x.id == item.MenuID && x.visible) != null)
                {
                    FSLogger.InfoC("Add " + item.Tile.MenuID);
                    NSTile tile = new NSTile(item.Tile);
                    tile.UIData.bSelect = true;
                    VisibleAccessibilityDataList.Add(new NSTileViewModel(tile));
                }
            }

            FSLogger.InfoC("UpdateVisibleAccessibilityDataList End");
        }

        /// 更新编辑页面数据
        private void UpdateEditDataList()
        {
            EditDataList.Clear();

            foreach (var item in AccessibilityDataList)
            {
                if (item.MenuID == "acc_auto-sort-by-frequency" ||
                    item.MenuID == "acc_accessibility-setting")
                {
                    continue;
                }

                // Items without a node, such as ones that appeared in DataProvider after the node
                // list was built, are left off the checklist.
                ShortcutEditVconfNode itemVconfNode = EditVconfNodeList.Find(x => x.id == item.MenuID);
                if (itemVconfNode != null)
                {
                    NSTile tile = new NSTile(item.Tile);
                    // The checklist style replaces the home style, and bVisible carries the check
                    // state rather than whether the row is shown.
                    tile.UIData.strUIStyle = "accessibility.check.value";
                    tile.UIData.bVisible = itemVconfNode.visible;
                    EditDataList.Add(new NSTileViewModel(tile));
                }
            }
        }

        /// VCONF相关函数
        private void CreateEditVconfDataList()
        {
            FSLogger.InfoC("CreateEditVconfDataList Start");

            // With no items nothing is written, so vconf stays empty and the next Init tries
            // again.
            if (AccessibilityDataList.Count == 0)
            {
                FSLogger.InfoC("AccessibilityDataList is null or empty");
                return;
            }

            foreach (var item in AccessibilityDataList)
            {
                if (item.MenuID == "acc_auto-sort-by-frequency" ||
                    item.MenuID == "acc_accessibility-setting")
                    continue;

                EditVconfNodeList.Add(new ShortcutEditVconfNode(item.MenuID, item.Tile.UIData.bVisible));
            }

            editVconfData = string.Join(";", EditVconfNodeList.Select(x => x.ToString()).ToArray());
            SetEditVconf(editVconfData);

            FSLogger.InfoC("CreateEditVconfDataList End");
        }

        /// <summary>
        /// A read failure is logged and returned as an empty string. Init treats that like a first
        /// start and may overwrite the stored value with fresh defaults.
        /// </summary>
        private string GetEditVconf()
        {
            try
            {
                var vconfStr = Vconf.GetString("db/menu/accessibility/itemschoosen");
                FSLogger.InfoC("%s1", s1: vconfStr);
                return vconfStr;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", s1: e.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Write errors are logged and swallowed, so the in-memory nodes and the backup can differ
        /// from what vconf holds.
        /// </summary>
        private void SetEditVconf(string vconfStr)
        {
            try
            {
                FSLogger.InfoC("%s1", s1: vconfStr);
                Vconf.SetString("db/menu/accessibility/itemschoosen", vconfStr);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", s1: e.Message);
            }
        }

        /// <summary>
        /// Only logs each list for tracing; it changes no state.
        /// </summary>
        private void PrintAllDataList()
        {
            FSLogger.InfoC("PrintAllDataList +");

            FSLogger.InfoC("Edit VconfNode List");
            foreach (var item in EditVconfNodeList)
            {
                CommonUtil.PrintfLongStrArr(new[]
                {
                    $"       [id:{item.id}], [visible:{item.visible}]"
                }, LongStrPrintType.Info);
            }

            FSLogger.InfoC("Edit Data List");
            foreach (var item in EditDataList)
            {
                CommonUtil.PrintfLongStrArr(new[]
                {
                    $"       [MenuID:{item.MenuID}], [Title:{item.UIJson.Title}], [Value:{item.UIJson.Value}], [Enable:{item.UIJson.Enable}], [Visible:{(item.UIJson as AccessibilityCheckTileUIJson)?.Visible}]"
                }, LongStrPrintType.Info);
            }

            FSLogger.InfoC("Accessibility Data List");
            foreach (var item in AccessibilityDataList)
            {
                CommonUtil.PrintfLongStrArr(new[]
                {
                    $"       [MenuID:{item.MenuID}], [Title:{item.UIJson.Title}], [Value:{item.UIJson.Value}], [Enable:{item.UIJson.Enable}], [Style:{item.UIJson.Style}], [SelectStyle:{item.UIJson.SelectStyle}], [GroupID:{item.UIJson.GroupID}]"
                }, LongStrPrintType.Info);
            }

            FSLogger.InfoC("Visible Accessibility Data List");
            foreach (var item in VisibleAccessibilityDataList)
            {
                CommonUtil.PrintfLongStrArr(new[]
                {
                    $"       [MenuID:{item.MenuID}], [Title:{item.UIJson.Title}], [Value:{item.UIJson.Value}], [Enable:{item.UIJson.Enable}], [Style:{item.UIJson.Style}], [SelectStyle:{item.UIJson.SelectStyle}]"
                }, LongStrPrintType.Info);
            }

            FSLogger.InfoC("PrintAllDataList -");
        }

        // 深拷贝 List<ShortcutEditVconfNode>
        private List<ShortcutEditVconfNode> DeepCopyEditVconfNodeList(List<ShortcutEditVconfNode> nodes)
        {
            // Each node is re-created through its copy constructor, so the copy's visible flags
            // change independently of the source's.
            List<ShortcutEditVconfNode> backupNodeList = new List<ShortcutEditVconfNode>();
            foreach (var node in nodes)
            {
                backupNodeList.Add(new ShortcutEditVconfNode(node));
            }

            return backupNodeList;
        }

        // 比较 List<ShortcutEditVconfNode>
        private bool CompareVconfNodeList(List<ShortcutEditVconfNode> self, List<ShortcutEditVconfNode> other)
        {
            foreach (var selfNode in self)
            {
                foreach (var otherNode in other)
                {
                    if (!Equals(selfNode, otherNode))
                        return false;
                }
            }
            return true;
        }

        /** 增量更新
         * beforeItems 更新前的数据
         * afterItems 更新后的数据
         * earlyMatched 不需要作更新的旧的数据个数
         * updateLen 新旧列表中需要作更新的数据个数
         * inserted = afterItems.Count - beforeItems.Count
         */
        private void ExecuteDiff(List<NSTileViewModel> beforeItems, List<NSTileViewModel> afterItems, ShortcutUpdateType updateType)
        {
            // Items are matched by IsSameVMMenuID from the front and from the back. Matched pairs
            // are compared with IsSame and updated only when they differ, while the middle is
            // replaced, removed or inserted by index. Example: before A,B,C,D and after A,C,D give
            // earlyMatched 1 and followingMatch 2, no replacement, one removal at index 1, then
            // checks of C and D at indexes 1 and 2.
            int beforeItemCount = beforeItems.Count;
            int afterItemCount = afterItems.Count;

            int earlyMatched = ExternalClass.FindCommonHeadLength(beforeItems, afterItems, (tile1, tile2) => tile1.IsSameVMMenuID(tile2));
            int followingMatch = ExternalClass.FindCommonTailLength(beforeItems, afterItems, (tile1, tile2) => tile1.IsSameVMMenuID(tile2));

            // for debug
            if (earlyMatched != beforeItemCount || beforeItemCount != afterItemCount)
            {
                // Logs both id lists when the sizes differ or a change lies beyond the matched
                // head; otherwise it logs only the new list.
                CommonUtil.PrintfLongStrArr("ShortcutDataManager", new[]
                {
                    "beforeID = " + string.Join("|", beforeItems.Select(t => t.MenuID)),
                    "afterID  = " + string.Join("|", afterItems.Select(t => t.MenuID))
                }, LongStrPrintType.Info);
            }
            else
            {
                CommonUtil.PrintfLongStrArr("ShortcutDataManager", new[]
                {
                    "afterID  = " + string.Join("|", afterItems.Select(t => t.MenuID))
                }, LongStrPrintType.Info);
            }

            // List 前部始终不变的数据
            for (var i = 0; i < earlyMatched; i++)
            {
                if (!beforeItems[i].IsSame(afterItems[i]))
                {
                    FSLogger.InfoC("Replacing %s2 with %s3",
                        s2: beforeItems[i].ToString(),
                        s3: afterItems[i].ToString());
                    NotifyUpdateChild(afterItems[i], 0, i, updateType);
                }
            }

            // Same length with every position matched from the front means no rows moved, so the
            // per-item updates above are all that is needed.
            if (earlyMatched == beforeItemCount && beforeItemCount == afterItemCount)
            {
                NotifyDiffFinished(updateType); // early return
                return;
            }

            // 从后面开始识别不变的数据
            if (beforeItemCount >= afterItemCount)
            {
                // 先更新后部的数据，避免Replace的index+Remove的index先超出范围
                for (var i = earlyMatched; i < afterItemCount - followingMatch; i++)
                {
                    // 这个for执行次数为本次更新的数据个数
                    FSLogger.InfoC("Replacing %s2 with %s3",
                        s2: beforeItems[i].ToString(),
                        s3: afterItems[i].ToString());
                    NotifyUpdateChild(afterItems[i], 0, i, updateType);
                }

                // 从后往前，删除在后面的部分（这个for执行次数为本次更新的数据个数）
                for (var i = beforeItemCount - followingMatch - 1; i >= afterItemCount - followingMatch; --i)
                {
                    // Removals run from the highest index down, so each index still refers to the
                    // same row when it is removed.
                    FSLogger.InfoC("Removing %s2", s2: beforeItems[i].ToString());
                    NotifyRemoveChild(0, i, updateType);
                }
            }
            else // beforeItems.Count < afterItems.Count
            {
                // 先更新后部的数据
                for (var i = earlyMatched; i < beforeItemCount - followingMatch; i++)
                {
                    FSLogger.InfoC("Replacing %s2 with %s3",
                        s2: beforeItems[i].ToString(),
                        s3: afterItems[i].ToString());
                    NotifyUpdateChild(afterItems[i], 0, i, updateType);
                }

                // 从前往后，增加在后面的部分（这个for执行次数为本次更新的数据个数）
                for (var i = beforeItemCount - followingMatch; i < afterItemCount - followingMatch; i++)
                {
                    // Insertions run upward, each at its final index in afterItems. Example:
                    // before A,D and after A,B,C,D insert B at 1 and C at 2.
                    FSLogger.InfoC("Inserting %s2 to %d1", d1: i, s2: afterItems[i].ToString());
                    NotifyInsertChild(afterItems[i], 0, i, updateType);
                }
            }

            // List 后部始终不变的数据
            for (var i = followingMatch; i > 0; --i)
            {
                // Tail pairs are aligned from the end of each list, and updates use the afterItems
                // index, which is the row's position once the middle changes are applied.
                if (!beforeItems[beforeItemCount - i].IsSame(afterItems[afterItemCount - i]))
                {
                    FSLogger.Info("Replacing " + beforeItems[beforeItemCount - i].MenuID + " with " + afterItems[afterItemCount - i].MenuID);
                    NotifyUpdateChild(afterItems[afterItemCount - i], 0, afterItemCount - i, updateType);
                }
            }

            NotifyDiffFinished(updateType);
        }

        private void NotifyInsertChild(NSTileViewModel tile, int groupIndex, int itemIndex, ShortcutUpdateType updateType)
        {
            var e = new ShortcutEventArgs(ShortcutEventType.InsertItem, updateType, tile, groupIndex, itemIndex);
            Notify(e);
        }

        private void NotifyUpdateChild(NSTileViewModel tile, int groupIndex, int itemIndex, ShortcutUpdateType updateType)
        {
            var e = new ShortcutEventArgs(ShortcutEventType.UpdateItem, updateType, tile, groupIndex, itemIndex);
            Notify(e);
        }

        private void NotifyRemoveChild(int groupIndex, int itemIndex, ShortcutUpdateType updateType)
        {
            // Remove events carry no tile; observers get only the index.
            var e = new ShortcutEventArgs(ShortcutEventType.RemoveItem, updateType, null, groupIndex, itemIndex);
            Notify(e);
        }

        private void NotifyDiffFinished(ShortcutUpdateType updateType)
        {
            // DiffFinished carries no tile and uses -1 for both indexes.
            var e = new ShortcutEventArgs(ShortcutEventType.DiffFinished, updateType, null, -1, -1);
            Notify(e);
        }

        private void Notify(ShortcutEventArgs e)
        {
            // Observers run in registration order, and null entries are skipped. List.ForEach
            // fails when the list changes during the loop, so an observer must not add or remove
            // observers from inside OnNotify.
            observers.ForEach(o => { o?.OnNotify(e); });
        }
    }
}
