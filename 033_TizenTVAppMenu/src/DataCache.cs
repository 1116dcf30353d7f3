/*
 * Holds one process-wide, in-memory map of menu nodes keyed by menu ID and serves the DataOpr
 * queries and updates from it. The map and its lock are static, so every DataCache instance reads
 * and writes the same data. Nodes enter through LoadDefault, LoadAll or InsertData, and all three
 * reach InsertNode, which either adds a new node built from the input or overwrites an existing
 * entry through Clone. Read methods hand back new MenuDataNode objects built from the stored ones,
 * while update methods change the stored nodes in place. Stop empties the map until something
 * loads it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class DataCache : DataOpr
    {
        /// <summary>
        /// Every read and write of MenuNodeMap takes this lock, including InsertNode, which relies
        /// on its callers already holding it.
        /// </summary>
        private static readonly object cacheDataSync = new object();
        /// <summary>
        /// Keys are strCurrentMenuID values; the queries that filter on node fields also skip
        /// entries whose value is null.
        /// </summary>
        static Dictionary<string, MenuDataNode> MenuNodeMap = new Dictionary<string, MenuDataNode>();
        /// <summary>
        /// After clearing, every lookup misses and every list query returns an empty list until
        /// LoadDefault, LoadAll or InsertData adds nodes again.
        /// </summary>
        public void Stop()
        {
            lock (cacheDataSync)
            {
                MenuNodeMap.Clear();
            }
        }

        public void LoadDefault()
        {
            FSLogger.Info("start to load default");
            // Seven top-level categories under "mainmenu", all at depth 2 in group 0;
            // projector-setting takes its visibility from GUIConfig and starts disabled, and sound
            // is the only one with bDynamicVisible false.
            List<MenuDataNode> defaults = new List<MenuDataNode> {
                new MenuDataNode(){strCurrentMenuID = "projector-setting",strParentMenuID = "mainmenu",strDisplayName =DefaultData.GetDefaultString("PJT_SID_CAAPR_PJT_SETTINGS"),bVisible=(GUIConfig.ProjectorSettingVisible),strUIStyle = "category",bDynamicVisible = true,bEnable =false,depth = 2,strCategory = "projector-setting",iGroupID =0},
                new MenuDataNode(){strCurrentMenuID = "picture",strParentMenuID = "mainmenu",strDisplayName = DefaultData.GetDefaultString("COM_IDS_TXT_PICTURE"),bVisible=(true),strUIStyle = "category", bDynamicVisible = true, bEnable = true,depth = 2,strCategory = "picture",iGroupID =0},
                new MenuDataNode(){strCurrentMenuID = "sound",strParentMenuID = "mainmenu",strDisplayName = DefaultData.GetDefaultString("SID_SOUND_KR_SUB"), bVisible=(true), strUIStyle = "category", bDynamicVisible = false, bEnable = true,depth = 2,strCategory = "sound",iGroupID =0},
                new MenuDataNode(){strCurrentMenuID = "connection",strParentMenuID = "mainmenu",strDisplayName = DefaultData.GetDefaultString("COM_MRMS_CBS_MENU_CONNECTIONS"),bVisible=(true), strUIStyle = "category", bDynamicVisible = true, bEnable = true,depth = 2,strCategory = "connection",iGroupID =0},
                new MenuDataNode(){strCurrentMenuID = "smartfeature",strParentMenuID = "mainmenu",strDisplayName = DefaultData.GetDefaultString("COM_SID_AF_CEMAY_ADVANCED_FEATURES"),bVisible=(true), strUIStyle = "category", bDynamicVisible = true, bEnable = true,depth = 2,strCategory = "smartfeature",iGroupID =0},
                new MenuDataNode(){strCurrentMenuID = "system",strParentMenuID = "mainmenu",strDisplayName = DefaultData.GetDefaultString("TV_SID_SETTINGS_CBJUL_GENERAL_AND_PRIVACY"),bVisible=(true),strUIStyle = "category", bDynamicVisible = true, bEnable = true,depth = 2,strCategory = "system",iGroupID =0},
                new MenuDataNode(){strCurrentMenuID = "support",strParentMenuID = "mainmenu",strDisplayName = DefaultData.GetDefaultString("SID_SUPPORT_ABBR_15"),bVisible=(true), strUIStyle = "category", bDynamicVisible = true, bEnable = true,depth = 2,strCategory = "support",iGroupID =0},
            };

            // The bool result is ignored here; if a category ID is already in the map, its stored
            // node is overwritten through Clone rather than added twice.
            LoadNodeList(defaults);
            FSLogger.Info("end  load default");
        }

        /// <summary>
        /// Returns false when the list is null or empty or when an insert throws, and true
        /// otherwise.
        /// </summary>
        public bool LoadAll(List<MenuDataNode> nodeList)
        {
            return LoadNodeList(nodeList);
        }

        public override List<MenuDataNode> GetMenuListDataViaParentID(string parentID)
        {
            FSLogger.Info("start " + parentID);
            lock (cacheDataSync)
            {
                // Selects direct children only, sorted by iSequence; OrderBy is stable, so two
                // children with the same sequence keep the dictionary's enumeration order, e.g.
                // sequences 3,1,3 come out as 1,3,3.
                var ret = MenuNodeMap.Where(t => (t.Value != null && t.Value.strParentMenuID == parentID))
                    .OrderBy(t => t.Value.iSequence).Select(t => new MenuDataNode(t.Value)).ToList();

                FSLogger.Info("end GetMenuListDataViaParentID " + parentID + " count: " + ret.Count.ToString());
                return ret;
            }
        }

        public override List<string> GetChildIDList(string parentID)
        {
            FSLogger.Info("start " + parentID);
            lock (cacheDataSync)
            {
                // Same filter and order as GetMenuListDataViaParentID, but returns only the IDs,
                // so both methods list the same children in the same order.
                var ret = MenuNodeMap.Where(t => (t.Value != null && t.Value.strParentMenuID == parentID))
                    .OrderBy(t => t.Value.iSequence).Select(t => t.Value.strCurrentMenuID).ToList();

                FSLogger.Info("end GetChildIDList " + parentID + " count: " + ret.Count.ToString());
                return ret;
            }
        }

        public override List<string> GetAllIDList()
        {
            FSLogger.Info("start");
            lock (cacheDataSync)
            {
                // Keys come in dictionary enumeration order, with no sorting.
                var ret = MenuNodeMap.Select(t => t.Key).ToList();
                FSLogger.Info("GetAllIDList End count: " + ret.Count.ToString());
                return ret;
            }
        }

        public override List<MenuDataNode> GetAllSimpleList()
        {
            FSLogger.Info("start");
            lock (cacheDataSync)
            {
                // Only the ID and five text fields are filled in; every other field of the
                // returned nodes keeps the value a new MenuDataNode starts with.
                var ret = MenuNodeMap.Select(t => new MenuDataNode
                {
                    strCurrentMenuID = t.Value.strCurrentMenuID,
                    strDisplayName = t.Value.strDisplayName,
                    strHelpText = t.Value.strHelpText,
                    strItemDisplayValue = t.Value.strItemDisplayValue,
                    strItemValue = t.Value.strItemValue,
                    strDescription = t.Value.strDescription
                }).ToList();

                FSLogger.Info("GetAllSimpleList End count: " + ret.Count.ToString());
                return ret;
            }
        }

        /// <summary>
        /// The result follows the order of idList; null or empty IDs are skipped, unknown IDs are
        /// logged, and an ID listed twice yields two entries.
        /// </summary>
        public override List<MenuDataNode> GetNodeList(List<string> idList)
        {
            var ret = new List<MenuDataNode>();
            lock (cacheDataSync)
            {
                foreach (var menuID in idList)
                {
                    if (string.IsNullOrEmpty(menuID))
                    {
                        continue;
                    }

                    if (MenuNodeMap.ContainsKey(menuID))
                    {
                        ret.Add(new MenuDataNode(MenuNodeMap[menuID]));
                    }
                    else
                    {
                        FSLogger.Error("cannot find " + menuID);
                    }
                }
            }

            FSLogger.Info("GetNodeList count: " + ret.Count.ToString());
            return ret;
        }

        public override MenuDataNode GetMenuDataViaID(string menuID, DBParseType parseType = DBParseType.Full)
        {
            lock (cacheDataSync)
            {
                // Dictionary.ContainsKey throws ArgumentNullException for a null key, so menuID
                // must not be null; parseType is not used by this lookup.
                if (MenuNodeMap.ContainsKey(menuID))
                {
                    return new MenuDataNode(MenuNodeMap[menuID]);
                }
            }
            FSLogger.Info("cannot find " + menuID);
            return null;
        }

        public override List<MenuDataNode> GetMenuNodeListWithKeyword(string keyword)
        {
            FSLogger.Info("start");
            lock (cacheDataSync)
            {
                // Matches substrings ignoring case with ordinal rules, so "pic" finds "Picture";
                // results are not sorted, and nodes without a display name never match.
                var ret = MenuNodeMap.Where(t => (t.Value != null && t.Value.strDisplayName != null && t.Value.strDisplayName.Contains(keyword, StringComparison.OrdinalIgnoreCase))).Select(t => new MenuDataNode(t.Value)).ToList();
                FSLogger.Info("GetMenuNodeListWithKeyword End count: " + ret.Count.ToString());

                return ret;
            }
        }

        /// <summary>
        /// Changes the stored node itself, so later reads see the new flag; returns false only when
        /// the ID is not in the map.
        /// </summary>
        public override bool UpdateItemEnable(string menuID, bool bEnable)
        {
            lock (cacheDataSync)
            {
                if (MenuNodeMap.ContainsKey(menuID))
                {
                    MenuNodeMap[menuID].bEnable = bEnable;
                    return true;
                }
            }
            FSLogger.Info("cannot find " + menuID);
            return false;
        }

        /// <summary>
        /// Returns true even when some entries are skipped for an empty ID or a missing map entry;
        /// the caller cannot tell which ones were applied.
        /// </summary>
        public override bool UpdateItemListEnable(List<MenuDataNode> itemlist)
        {
            FSLogger.Info("start");
            lock (cacheDataSync)
            {
                foreach (MenuDataNode node in itemlist)
                {
                    if (string.IsNullOrEmpty(node.strCurrentMenuID))
                    {
                        FSLogger.Error("invalid menuID");
                        continue;
                    }

                    if (MenuNodeMap.ContainsKey(node.strCurrentMenuID))
                    {
                        MenuNodeMap[node.strCurrentMenuID].bEnable = node.bEnable;
                    }
                    else
                    {
                        FSLogger.Info("cannot find " + node.strCurrentMenuID);
                    }
                }
            }
            FSLogger.Info("complete");
            return true;
        }

        /// <summary>
        /// The item value is always replaced, but the display value changes only when
        /// updateDisplayValue is true; otherwise the stored display value stays as it was.
        /// </summary>
        public override bool UpdateItemValue(string menuID, string itemValue, bool updateDisplayValue, string itemDisplayValue = "")
        {
            FSLogger.Info("start");
            lock (cacheDataSync)
            {
                if (MenuNodeMap.ContainsKey(menuID))
                {
                    MenuNodeMap[menuID].strItemValue = itemValue;
                    if (updateDisplayValue)
                    {
                        MenuNodeMap[menuID].strItemDisplayValue = itemDisplayValue;
                    }
                    return true;
                }
            }
            FSLogger.Info("cannot find " + menuID);
            return false;
        }

        /// <summary>
        /// Works like UpdateItemValue for each entry, with each entry's updateItemDisplayValue flag
        /// deciding whether its display value is replaced; it also returns true whatever was
        /// skipped.
        /// </summary>
        public override bool UpdateItemListValue(List<MenuUpdateNode> itemlist)
        {
            FSLogger.Info("start");
            lock (cacheDataSync)
            {
                foreach (MenuUpdateNode node in itemlist)
                {
                    if (string.IsNullOrEmpty(node.strCurrentMenuID))
                    {
                        FSLogger.Error("invalid menuID");
                        continue;
                    }

                    if (MenuNodeMap.ContainsKey(node.strCurrentMenuID))
                    {
                        MenuNodeMap[node.strCurrentMenuID].strItemValue = node.strItemValue;
                        if (node.updateItemDisplayValue)
                        {
                            MenuNodeMap[node.strCurrentMenuID].strItemDisplayValue = node.strItemDisplayValue;
                        }
                    }
                    else
                    {
                        FSLogger.Info("cannot find " + node.strCurrentMenuID);
                    }
                }
            }
            FSLogger.Info("complete");
            return true;
        }

        /// <summary>
        /// Overwrites the same five text fields that GetAllSimpleList returns, leaving enable,
        /// visibility, parent and order untouched.
        /// </summary>
        public override bool UpdateItemDisplayString(MenuDataNode node)
        {
            FSLogger.Info("start");
            lock (cacheDataSync)
            {
                if (MenuNodeMap.ContainsKey(node.strCurrentMenuID))
                {
                    MenuNodeMap[node.strCurrentMenuID].strDisplayName = node.strDisplayName;
                    MenuNodeMap[node.strCurrentMenuID].strHelpText = node.strHelpText;
                    MenuNodeMap[node.strCurrentMenuID].strItemDisplayValue = node.strItemDisplayValue;
                    MenuNodeMap[node.strCurrentMenuID].strItemValue = node.strItemValue;
                    MenuNodeMap[node.strCurrentMenuID].strDescription = node.strDescription;

                    return true;
                }
            }
            FSLogger.Info("cannot find " + node.strCurrentMenuID);

            return false;
        }

        /// <summary>
        /// Takes the lock here because InsertNode does not lock itself; an existing ID is updated
        /// rather than rejected.
        /// </summary>
        public override void InsertData(MenuDataNode node)
        {
            lock (cacheDataSync)
            {
                InsertNode(node);
            }
        }

        public override bool DeleteItemsWithParentID(string parentMenuID)
        {
            FSLogger.Info("start");

            lock (cacheDataSync)
            {
                // ToList takes a snapshot first, because removing from a Dictionary while
                // enumerating it throws InvalidOperationException; only direct children are
                // removed, so their own children stay in the map.
                var deleteNodes = MenuNodeMap.Where(t => (t.Value != null && t.Value.strParentMenuID == parentMenuID)).ToList();
                foreach (var node in deleteNodes)
                {
                    FSLogger.Debug("remove " + node.Key);
                    MenuNodeMap.Remove(node.Key);
                }
                FSLogger.Info($"remove {deleteNodes.Count} items");
            }

            FSLogger.Info("complete");
            return true;
        }

        public override bool DeleteItemsWithMenuID(List<string> idList)
        {
            FSLogger.Info("start");

            lock (cacheDataSync)
            {
                foreach (var id in idList)
                {
                    // Remove returns false for an ID that is not present; the loop logs it and
                    // continues, and the method still returns true.
                    if (!MenuNodeMap.Remove(id))
                    {
                        FSLogger.Error("cannot find " + id);
                    }
                }
            }

            FSLogger.Info("complete");
            return true;
        }

        private bool LoadNodeList(List<MenuDataNode> nodeList)
        {
            // A null or empty list is refused before the lock is taken, so the map is left
            // unchanged.
            if (nodeList == null || nodeList.Count <= 0)
            {
                FSLogger.Error("null");
                return false;
            }

            // An exception partway through leaves the nodes inserted before it in the map; the
            // method then reports false without undoing them.
            try
            {
                lock (cacheDataSync)
                {
                    foreach (var node in nodeList)
                    {
                        InsertNode(node);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
                return false;
            }

            return true;
        }


        /// <summary>
        /// Callers must hold cacheDataSync. An existing entry keeps its stored object and has its
        /// contents replaced through Clone, so the map never gets a second entry for the same
        /// strCurrentMenuID.
        /// </summary>
        private void InsertNode(MenuDataNode node)
        {
            if (MenuNodeMap.ContainsKey(node.strCurrentMenuID))
            {
                FSLogger.Debug("update " + node.strCurrentMenuID + " in map");
                MenuNodeMap[node.strCurrentMenuID].Clone(node);
            }
            else
            {
                FSLogger.Debug("add    " + node.strCurrentMenuID + " to map");
                MenuNodeMap.Add(node.strCurrentMenuID, new MenuDataNode(node));
            }
        }
    }
}
