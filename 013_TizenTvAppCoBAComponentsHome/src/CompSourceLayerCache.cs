/*
 * Keeps the list of source tiles, as component IDs, that a source layer component shows. The
 * constructor sets feature flags from the component's support features, loads the shared cache
 * from SourceData and adds default entries. GetItems reloads that cache and reconciles it with the
 * latest source-list change data from SourceManager, in a fixed order of remove, add, adjust and
 * prune steps. It then sorts the list, writes it back to SourceData unless this is a multiview
 * source layer, and filters the keys into the array it returns. itemList maps each component ID to
 * a tuple: Item1 is either the ID itself or a class ID looked up for its source type, and Item2 is
 * the connection-state flag. The init flag and the numOfViews value are static, so every instance
 * shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;
using Tizen.Applications;
using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home {
    /// <summary>
    /// Source-layer cache that holds the layer's tile list and rebuilds it from SourceData and
    /// SourceManager on each GetItems call.
    /// </summary>
    internal class CompSourceLayerCache : ComponentCache {
        /// <summary>
        /// Static, so it is shared by all instances. It holds the result of the last
        /// display_current_source write, so once a write succeeds, later non-signage calls skip it.
        /// </summary>
        private static bool init = false;
        /// <summary>
        /// Custom config key read in RemoveItemForMSLayer and compared with
        /// AppsSupportPosition.LEFT.
        /// </summary>
        private readonly string FMS_MULTIVIEW_APPS_SUPPOT_POSITION = "com.quavilor/featureconf/multiview.apps_support_position";
        /// <summary>
        /// Custom config key behind the NumOfViews property.
        /// </summary>
        private static readonly string FMS_MULTIVIEW_NUM_OF_VIEWS = "com.quavilor/featureconf/multiview.num_of_views";
        /// <summary>
        /// Stays null until NumOfViews reads the config without an exception, then caches that
        /// value for all instances.
        /// </summary>
        private static int? numOfViews = null;

        /// <summary>
        /// Vconf key that GetItems sets to 1 in sidebar or signage mode.
        /// </summary>
        private readonly string VCONF_DISPLAY_CURRENT_SOURCE = "memory/eden/display_current_source";

        /// <summary>
        /// Component ID -&gt; (class or component ID, connection state). The reference is replaced
        /// on every GetItems call and by the steps that rebuild the dictionary to put TV entries
        /// first.
        /// </summary>
        private Dictionary<string, Tuple<string, bool>> itemList = new Dictionary<string, Tuple<string, bool>>();
        /// <summary>
        /// Holds the filtered keys that GetItems returns.
        /// </summary>
        private List<string> tempListForItemList = new List<string>();
        private bool isNotSupportAppTileForExternalLayer = false;
        private bool isSupportTVPlusTileForExternalLayer = false;
        /// <summary>
        /// Taken from the multiscreen-layer support feature of this component instance.
        /// </summary>
        private bool isSupportMSLayer = false; // Multiview
        /// <summary>
        /// True only for a multiscreen layer outside the multiscreen app package. It turns on
        /// RemoveItemForMSLayer and stops the pruned list from being written back to the shared
        /// cache.
        /// </summary>
        private bool isMultiviewSourceLayer = false;
        private string layerID = null;

        /// <summary>
        /// The feature flags must be set before SetDefaultItems runs, because SetDefaultItems
        /// returns early when isNotSupportAppTileForExternalLayer is set.
        /// </summary>
        public CompSourceLayerCache(Component component) : base(component) {
            using (CheckTime checkTime = new CheckTime("CompSourceLayerCache:Constructor")) {
                isNotSupportAppTileForExternalLayer = CompSourceMultiviewCommon.HasSupportFeature(component.InstanceID, Globals.SUPPORT_FEATURE_NOAPP);
                isSupportTVPlusTileForExternalLayer = CompSourceMultiviewCommon.HasSupportFeature(component.InstanceID, Globals.SUPPORT_FEATURE_TVPLUS);
                isSupportMSLayer = CompSourceMultiviewCommon.HasSupportFeature(component.InstanceID, Globals.SUPPORT_FEATURE_MULTISCREEN_LAYER);
                layerID = component.ID;

                if (isSupportMSLayer && DB.PACKAGE_NAME != Globals.APP_ID_MULTISCREEN) {
                    isMultiviewSourceLayer = true;
                }

                itemList.Clear();
                // Starts from the list SourceData holds. The reconciliation with SourceManager
                // happens only in GetItems.
                itemList = SourceData.GetInstance().GetSourceCache();
                checkTime.Check();

                SetDefaultItems();
            }
        }

        /// <summary>
        /// Always returns true, since isUpdated is never changed. The steps run in order: reload
        /// the cache, add defaults, reconcile and write back, then filter into items.
        /// </summary>
        public override bool GetItems(out string[] items) {
            bool isUpdated = true;

            using (new CheckTime($"GetItems (Virtual: {m_component?.IsVirtual})")) {
                FSLogger.Info($"[CSL] layer ID : {layerID}");
                // Each call starts again from SourceData's cache, not from this instance's last
                // list.
                itemList = SourceData.GetInstance().GetSourceCache();

                SetDefaultItems();

                // Changes itemList with the latest source events and writes the sorted result back
                // to SourceData.
                UpdateItemList();

                tempListForItemList.Clear();
                try {
                    // A key is kept only if its class is supported on this model and is not in
                    // otherSourceList. With the no-app feature set, app classes are also dropped,
                    // and so is the USB camera in an MS layer. The USB camera is dropped in
                    // maintenance mode, and what remains must pass IsValidComponentID.
                    tempListForItemList = itemList.Keys.Where(item => {
                        Component.SeperateComponentID(item, out string classID, out string instanceID);

                        int maintenanceMode;
                        // The maintenance mode value is read again for every key the filter
                        // checks.
                        Vconf.GetInt("db/menu/maintenance_mode", out maintenanceMode);

                        if (CheckNotSupportedFeature(classID)) {
                            FSLogger.Debug($"{classID} is not support in this model");
                            return false;
                        } else if (Globals.otherSourceList.Contains(classID)) {
                            FSLogger.Debug($"{classID} is not support in source layer");
                            return false;
                        } else {
                            if (isNotSupportAppTileForExternalLayer) {
                                if (Globals.appClassIDRefTable.Contains(classID)) {
                                    FSLogger.Debug($"[MVP] {item} is APP Source!!!");
                                    return false;
                                } else if (isSupportMSLayer && classID == CompSourceUsbCam.CLASS_ID) { // Multiview
                                    FSLogger.Debug($"[MVP] usb cam not support in mslayer");
                                    return false;
                                }
                            }

                            // A maintenance_mode value of 1 hides the USB camera tile even where
                            // the feature is supported.
                            if (maintenanceMode == 1 && classID == CompSourceUsbCam.CLASS_ID) {
                                FSLogger.Debug($"USB CAM is not added to maintenance_mode");
                                return false;
                            } else
                                return CompSourceCommon.IsValidComponentID(item);
                        }
                    }).ToList();
                } catch (Exception ex) {
                    FSLogger.Error($"Cannot build itemList. EX : {ex.Message}");
                    // Any exception in the filter leaves only the default entries. If the no-app
                    // feature is set, SetDefaultItems adds nothing and items comes back empty.
                    itemList.Clear();
                    SetDefaultItems();
                    tempListForItemList = itemList.Keys.ToList();
                }
            }

            items = tempListForItemList.ToArray();
            foreach (var item in items) {
                FSLogger.Info($"  [CSL]: {item}");
            }

            // The first part needs sidebar mode, a component known to be non-virtual (a null
            // m_component fails), no earlier successful write, and no MS layer. Signage mode skips
            // all of these checks and writes on every call.
            if ((CompSourceCommon.IsSidebarMode && m_component?.IsVirtual == false && !init && !isSupportMSLayer) || FSSystemProperty.IsSignage) {
                // init takes the write's result, so a failed write is tried again on the next
                // qualifying call.
                init = FSConfigAdapter.GetInstance().SetConfigInt(VCONF_DISPLAY_CURRENT_SOURCE, 1);
            }

            return isUpdated;
        }

        /// <summary>
        /// The order matters. Stale entries are removed before new ones are added.
        /// CheckAndUpdateNotInItemList adds current sources the added list missed, TV and TV Plus
        /// are handled next, and MS-layer pruning sees all additions. Connection states and
        /// soundbar visibility are applied last.
        /// </summary>
        private void UpdateItemList() {
            SourceListChangedEventArgs e;
            // With no change data, e is null and every list below is empty. RemoveNonExistItems
            // then treats every cached source ID as gone, apart from its TV Plus exception.
            SourceManager.GetInstance().GetLatestSourceListChangedData(out e);

            List<string> currentList = e?.sourceInfoList?.Keys?.ToList() ?? new List<string>();
            List<string> addedList = e?.addedList ?? new List<string>();
            List<string> removedList = e?.removedList ?? new List<string>();
            List<string> modifiedList = e?.modifiedList ?? new List<string>();
            Dictionary<string, string> mbrChangedList = e?.mbrChangedList ?? new Dictionary<string, string>();

            RemoveNonExistItems(currentList, mbrChangedList);
            UpdateRemovedItems(removedList);
            UpdateAddedItems(addedList);
            CheckAndUpdateNotInItemList(currentList, mbrChangedList);
            CheckTVForExternalLayer();
            CheckAndAddTVPlus();
            RemoveItemForMSLayer();
            UpdateModifiedItems(modifiedList);
            CheckSoundbarVisible(e?.sourceInfoList);

            using (new CheckTime("CP-B-SortItemList, SetSourceCache")) {
                // Sorts by reference, so itemList may point to a new dictionary afterwards.
                SourceData.GetInstance().SortSourceItemList(ref itemList);
                // The multiview source layer keeps its pruned list to itself, so the shared cache
                // is not trimmed by RemoveItemForMSLayer.
                if (!isMultiviewSourceLayer) {
                    SourceData.GetInstance().SetSourceCache(itemList);
                }
            }
        }

        /// <summary>
        /// Returns true for the USB camera class when USB cameras are unsupported, and for the WIDI
        /// class when screen mirroring is unsupported. Every other class returns false.
        /// </summary>
        private bool CheckNotSupportedFeature(string classID) {
            if (!CompSourceCommon.IsUSBCamSupported && classID == CompSourceUsbCam.CLASS_ID) {
                return true;
            } else if (!CompSourceCommon.IsScreenMirroringSupported && classID == CompSourceWIDI.CLASS_ID) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs only with the TV Plus external-layer feature. It then keeps the TV tile only while
        /// IsTVTileAvailableForExternalLayer reports it available, removing or adding it as needed.
        /// </summary>
        private void CheckTVForExternalLayer() { // Multiview
            if (!isSupportTVPlusTileForExternalLayer) {
                return;
            }

            string tvClassID = Component.ComponentID(Globals.CLASS_ID_TV, Globals.TV_TV);

            bool available = CompSourceCommon.IsTVTileAvailableForExternalLayer();
            if (itemList.ContainsKey(tvClassID)) {
                if (!available) {
                    itemList.Remove(tvClassID);
                }
            } else {
                if (available) {
                    // Builds a new dictionary with the TV entry first, with the DTV class ID as
                    // Item1, followed by the existing entries. The key was just checked to be
                    // absent, so ToDictionary sees no duplicate key.
                    itemList = new Dictionary<string, Tuple<string, bool>> { { tvClassID, new Tuple<string, bool>(Globals.classIDRefTable[Core.Manager.SourceType.DTV], true) } }.Concat(itemList).ToDictionary(k => k.Key, v => v.Value);
                }
            }
        }

        /// <summary>
        /// Adds the TV Plus tile but never removes it. With the external-layer feature it is added
        /// only when available; otherwise it is added only when IsOnlySupportVirtualService is
        /// true. These match the conditions under which RemoveNonExistItems keeps it.
        /// </summary>
        private void CheckAndAddTVPlus() {
            string tvplusClassID = Component.ComponentID(Globals.CLASS_ID_TV, Globals.TV_TVPLUS);

            if (!itemList.ContainsKey(tvplusClassID)) {
                if (isSupportTVPlusTileForExternalLayer) {
                    if (CompSourceCommon.IsTVPlusTileAvailableForExternalLayer()) {
                        // Put in front of the existing entries like the TV tile, but with its own
                        // ID as Item1.
                        itemList = new Dictionary<string, Tuple<string, bool>> { { tvplusClassID, new Tuple<string, bool>(tvplusClassID, true) } }.Concat(itemList).ToDictionary(k => k.Key, v => v.Value);
                    } else {
                        FSLogger.Error($"TVPlus count is 0. Do not add TVPlus tile");
                    }
                } else {
                    if (CompSourceCommon.IsOnlySupportVirtualService) {
                        itemList = new Dictionary<string, Tuple<string, bool>> { { tvplusClassID, new Tuple<string, bool>(tvplusClassID, true) } }.Concat(itemList).ToDictionary(k => k.Key, v => v.Value);
                    }
                }
            }
        }
        /// <summary>
        /// For each valid HDMI source whose soundbar state is not visible, removes the first item
        /// whose key contains that source ID as a substring. A null sourceInfoList leaves the list
        /// unchanged.
        /// </summary>
        private void CheckSoundbarVisible(Dictionary<string, SourceInfo> sourceInfoList) {
            if (sourceInfoList == null) {
                return;
            }
            foreach (var source in sourceInfoList) {
                if (!SourceManager.GetInstance().IsValidHdmiSource(source.Value.SourceType)) {
                    continue;
                }
                Singleton<SourceSoundbarManager>.GetInstance().GetSoundbarState(source.Value.SourceType, out SourceSoundbarManager.SoundbarState state);
                if (!state.SoundbarVisible) {
                    // When nothing matches, FirstOrDefault returns a default pair whose Key is
                    // null, and the next check catches that.
                    string item = itemList.Where(item => item.Key.Contains(source.Key))?.FirstOrDefault().Key;
                    if (item != null && itemList.ContainsKey(item)) {
                        FSLogger.Info($"[Remove] {item} is invisible soundbar");
                        itemList.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one entry per newly reported source ID. It skips IDs with no source info, an
        /// undefined type, no component ID, or an entry already in the list. Any exception ends the
        /// loop for the remaining IDs and is only logged.
        /// </summary>
        private void UpdateAddedItems(List<string> addedList) {
            try {
                foreach (string item in addedList) {

                    SourceInfo sourceInfo;
                    SourceManager.GetInstance().GetSourceInfo(item, out sourceInfo);
                    if (sourceInfo == null) {
                        FSLogger.Error($"sourceInfo is null! - sourceID : {item}");
                        continue;
                    }
                    else if (sourceInfo.SourceType == Core.Manager.SourceType.Undefined) {
                        FSLogger.Error($"Undefined sourceType! - sourceID : {item}");
                        continue;
                    }

                    string componentID = CompSourceCommon.GenerateComponentID(sourceInfo.SourceType, item);
                    if (string.IsNullOrEmpty(componentID)) {
                        FSLogger.Error($"could not generate componentID : [{item}]");
                        continue;
                    }

                    if (itemList.ContainsKey(componentID)) {
                        FSLogger.Info($"Already Exists : {componentID}");
                        continue;
                    }

                    // Item1 is the component ID when the source type's class is in
                    // checkOrderByIDRefTable, otherwise the class ID from classIDRefTable. Item2
                    // is the current connection state.
                    itemList.Add(componentID, new Tuple<string, bool>(Globals.checkOrderByIDRefTable.Contains(Core.Manager.SourceIDConverter.SourceClassID(sourceInfo.SourceType)) ? componentID : Globals.classIDRefTable[sourceInfo.SourceType], sourceInfo.ConnectionState));
                    FSLogger.Info($"Add Item : {componentID} ({item})");
                }

            } catch (Exception ex) {
                FSLogger.Exception(ex);
            }
        }
        /// <summary>
        /// Removed IDs are source IDs, so each one is matched against the instance-ID part of the
        /// cached component IDs. Only the first match is removed.
        /// </summary>
        private void UpdateRemovedItems(List<string> removedList) {
            try {

                foreach (string item in removedList) {
                    FSLogger.Info($"Removed Item : {item}");
                    string removeItem = itemList.Keys.Where(key => {
                        Component.SeperateComponentID(key, out string classID, out string instanceID);

                        return item == instanceID;
                    }).FirstOrDefault();

                    if (removeItem != null) {
                        itemList.Remove(removeItem);
                        FSLogger.Info($"Remove Item : {removeItem} ({item})");
                    } else {
                        FSLogger.Info($"Cannot Find Item : {item}");
                    }
                }

            } catch (Exception ex) {
                FSLogger.Info($"Exception: {ex.Message}");
            }
        }

        /// <summary>
        /// Removes entries whose instance ID SourceManager no longer reports, as a set difference.
        /// For example, cached A, B, C against current A, C removes B. Entries without an instance
        /// ID are never considered.
        /// </summary>
        private void RemoveNonExistItems(List<string> currentList, Dictionary<string, string> mbrChangedList) {
            try {

                FSLogger.Info($"ORG from SourceManager : {currentList.Count}");
                foreach (string s in currentList) {
                    FSLogger.Info($"  SourceID : {s}");
                }

                List<string> cacheList = itemList.Keys.Select(kvp => CompSourceCommon.InstanceID(kvp)).Where(kvp => kvp != null && kvp.Length > 0).ToList();
                FSLogger.Info($"CacheList : {cacheList.Count}");
                foreach (string s in cacheList) {
                    FSLogger.Info($"  SourceID : {s}");
                }

                var toBeRemoved = cacheList.Except(currentList).ToList();

                if (toBeRemoved.Count > 0) {
                    // TV Plus is not part of the reported sources, so it is kept under the same
                    // conditions on which CheckAndAddTVPlus would add it.
                    if (toBeRemoved.Contains(Globals.TV_TVPLUS)) {
                        if (isSupportTVPlusTileForExternalLayer) {
                            if (CompSourceCommon.IsTVPlusTileAvailableForExternalLayer()) {
                                FSLogger.Info($"Do not remove TVPLUS component! (isSupportTVPlusTileForExternalLayer)");
                                toBeRemoved.Remove(Globals.TV_TVPLUS);
                            }
                        } else {
                            if (CompSourceCommon.IsOnlySupportVirtualService) {
                                FSLogger.Info($"Do not remove TVPLUS component! (IsOnlySupportVirtualService)");
                                toBeRemoved.Remove(Globals.TV_TVPLUS);
                            }
                        }
                    }

                    FSLogger.Info($"To be Removed : {toBeRemoved.Count}");
                    foreach (string s in toBeRemoved) {
                        string removeItem = itemList.Keys.Where(key => {
                            Component.SeperateComponentID(key, out string classID, out string instanceID);

                            return s == instanceID;
                        }).FirstOrDefault();

                        // When the old ID of an MBR change already has a child component, the
                        // entry is kept rather than removed and recreated.
                        if (mbrChangedList.ContainsKey(s) && Exist(removeItem)) {
                            FSLogger.Info($"Mbr Changed ... SKIP!!! Old:[{s}] ---> New:[{mbrChangedList[s]}]");
                            continue;
                        }

                        if (removeItem != null) {
                            FSLogger.Info($"  SourceID : {s} ---> convert to Component ID");
                            FSLogger.Info($"  remove Component ID : {removeItem}");
                            itemList.Remove(removeItem);
                        } else {
                            FSLogger.Error($"removeItem is null");
                        }
                    }

                    // Recomputed only so the remaining cache can be logged.
                    cacheList = itemList.Keys.Select(kvp => CompSourceCommon.InstanceID(kvp)).Where(kvp => kvp != null && kvp.Length > 0).ToList();
                    FSLogger.Info($"after removing - CacheList : {cacheList.Count}");
                    foreach (string s in cacheList) {
                        FSLogger.Info($"  - SourceID : {s}");
                    }
                }

            } catch (Exception ex) {
                FSLogger.Info($"Exception: {ex.Message}");
            }
        }

        /// <summary>
        /// Adds entries for reported sources that are missing from the cache. It uses the same set
        /// difference in the other direction, so current A, B, D against cached A, B adds D.
        /// </summary>
        private void CheckAndUpdateNotInItemList(List<string> currentList, Dictionary<string, string> mbrChangedList) {
            try {

                List<string> cacheList = itemList.Keys.Select(kvp => CompSourceCommon.InstanceID(kvp)).Where(kvp => kvp != null && kvp.Length > 0).ToList();

                foreach (string s in currentList) {
                    FSLogger.Info($"--------Cur: [{s}]");
                }

                // The full current list goes to SourceData before the MBR check below, so this
                // update happens even when that check returns early.
                SourceData.GetInstance().UpdateCurrentUSBList(currentList);

                foreach (KeyValuePair<string, string> kvp in mbrChangedList) {
                    FSLogger.Info($"--------MbrChanged: [{kvp.Key}|{kvp.Value}]");

                    // If any MBR change points to a source that is no longer reported, the whole
                    // event is treated as old and nothing is added.
                    if (!currentList.Contains(kvp.Value)) {
                        FSLogger.Info($"--------MbrChanged : Old Event ---> SKIP!");
                        return;
                    }
                }

                var toBeAdded = currentList.Except(cacheList).ToList();

                foreach (string s in toBeAdded) {
                    FSLogger.Info($"--------ToBeAdded: [{s}]");
                }

                foreach (string s in toBeAdded) {
                    SourceInfo sourceInfo;
                    SourceManager.GetInstance().GetSourceInfo(s, out sourceInfo);

                    if (sourceInfo == null) {
                        FSLogger.Error($"sourceInfo is null! - sourceID : {s}");
                        continue;
                    }

                    Core.Manager.SourceType sourceType = sourceInfo.SourceType;

                    if (sourceType == Core.Manager.SourceType.Undefined) {
                        FSLogger.Error($"Undefined sourceType! - sourceID : {s}");
                        continue;
                    }

                    // Looks for an MBR change whose new ID is this source. A struct compared with
                    // its default value means no match was found.
                    var mbr = mbrChangedList.Where(kvp => kvp.Value == s).FirstOrDefault();
                    if (!mbr.Equals(default(KeyValuePair<string, string>))) {
                        string oldComponentID = CompSourceCommon.GenerateComponentID(sourceType, mbr.Key);
                        string newComponentID = CompSourceCommon.GenerateComponentID(sourceType, mbr.Value);

                        // The new ID is added only when the old ID has no child component and
                        // neither the old nor the new ID is already listed. Otherwise the existing
                        // tile carries over.
                        if (!Exist(oldComponentID) && !itemList.ContainsKey(oldComponentID) && !itemList.ContainsKey(newComponentID)) {
                            FSLogger.Info($"Mbr Changed ... but need to add Component!  Old:[{mbr.Key}] ---> New:[{mbr.Value}]");
                            itemList.Add(newComponentID, new Tuple<string, bool>(Globals.checkOrderByIDRefTable.Contains(Core.Manager.SourceIDConverter.SourceClassID(sourceInfo.SourceType)) ? newComponentID : Globals.classIDRefTable[sourceType], sourceInfo.ConnectionState));
                            FSLogger.Info($"Add Item : {newComponentID} ({s})");
                        } else {
                            FSLogger.Info($"Mbr Changed ... SKIP!!! Old:[{mbr.Key}] ---> New:[{mbr.Value}]");
                            continue;
                        }
                    } else {
                        FSLogger.Info($"  To be Added : [{s}]");
                        string componentID = CompSourceCommon.GenerateComponentID(sourceType, s);
                        if (string.IsNullOrEmpty(componentID)) {
                            FSLogger.Error($"could not generate componentID : [{s}]");
                            continue;
                        }
                        itemList.Add(componentID, new Tuple<string, bool>(Globals.checkOrderByIDRefTable.Contains(Core.Manager.SourceIDConverter.SourceClassID(sourceType)) ? componentID : Globals.classIDRefTable[sourceType], sourceInfo.ConnectionState));
                        FSLogger.Info($"Add Item : {componentID}, ({s})");
                    }
                }

            } catch (Exception ex) {
                FSLogger.Info($"Exception: {ex.Message}");
            }
        }

        /// <summary>
        /// Acts only on a multiview source layer. With apps on the LEFT, every entry except those
        /// starting with the USB camera class ID is removed; with two views, entries starting with
        /// the TV class ID are removed.
        /// </summary>
        private void RemoveItemForMSLayer() { // Multiview
            FSLogger.Info($"RemoveItemForMSLayer");
            if (isMultiviewSourceLayer) {
                try {
                    int supportPosition = (int)AppsSupportPosition.LEFT;
                    bool isAppLeft = Config.system_info.GetCustomInt(FMS_MULTIVIEW_APPS_SUPPOT_POSITION).Equals(supportPosition);

                    if (isAppLeft) {
                        FSLogger.Info($"[MVP] {FMS_MULTIVIEW_APPS_SUPPOT_POSITION}: AppsSupportPosition.LEFT. Remove All tiles except {CompSourceUsbCam.CLASS_ID}.");
                        foreach (KeyValuePair<string, Tuple<string, bool>> kvp in itemList) {
                            if (!kvp.Key.StartsWith(CompSourceUsbCam.CLASS_ID)) {
                                itemList.Remove(kvp.Key);
                            }
                        }
                    }

                    if (NumOfViews == 2) {
                        foreach (KeyValuePair<string, Tuple<string, bool>> kvp in itemList) {
                            if (kvp.Key.StartsWith(CompSourceTV.CLASS_ID)) {
                                FSLogger.Info($"[MVP] Remove {kvp.Key}. (NumOfViews is 2)");
                                itemList.Remove(kvp.Key);
                            }
                        }
                    }
                } catch (Exception ex) {
                    FSLogger.Info($"Exception: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Acts only when unplugged sources are displayed. It then updates Item2 for each modified
        /// source already in the list and keeps Item1, so a tile that goes from connected to
        /// unplugged changes from (id, true) to (id, false).
        /// </summary>
        private void UpdateModifiedItems(List<string> modifiedList) {
            if (!FSSystemProperty.IsUnpluggedSourceDisplayed) {
                return;
            }

            try {

                foreach (string item in modifiedList) {

                    SourceInfo sourceInfo;
                    SourceManager.GetInstance().GetSourceInfo(item, out sourceInfo);
                    if (sourceInfo == null) {
                        FSLogger.Error($"sourceInfo is null! - sourceID : {item}");
                        continue;
                    }

                    string componentID = CompSourceCommon.GenerateComponentID(sourceInfo.SourceType, item);
                    if (string.IsNullOrEmpty(componentID)) {
                        FSLogger.Error($"could not generate componentID : [{item}]");
                        continue;
                    }

                    if (!itemList.ContainsKey(componentID)) {
                        FSLogger.Info($"No Exists : {componentID}");
                        continue;
                    }

                    bool ybefore = itemList[componentID].Item2;
                    if (ybefore != sourceInfo.ConnectionState) {
                        itemList[componentID] = new Tuple<string, bool>(itemList[componentID].Item1, sourceInfo.ConnectionState);
                        FSLogger.Info($"Modify Item : {componentID} ({(ybefore ? "T" : "F")} -> {(itemList[componentID].Item2 ? "T" : "F")})");
                    }
                }

            } catch (Exception ex) {
                FSLogger.Exception(ex);
            }
        }

        // Multiview
        public static int NumOfViews {
            // Reads the config once and caches it. A value of 0 is stored as 2. An exception
            // returns 2 without caching anything, so the next read tries the config again.
            get {
                if (numOfViews == null) {
                    try {
                        numOfViews = Config.system_info.GetCustomInt(FMS_MULTIVIEW_NUM_OF_VIEWS);
                        if (numOfViews == 0) {
                            numOfViews = 2;
                        }
                        FSLogger.Error($"[MVP] {FMS_MULTIVIEW_NUM_OF_VIEWS} is {numOfViews.Value}");
                    }
                    catch(Exception e) {
                        FSLogger.Error($"[MVP] Fail to get '{FMS_MULTIVIEW_NUM_OF_VIEWS}'. error {e.Message}");
                        return 2;
                    }
                }
                return numOfViews.Value;
            }
        }

        /// <summary>
        /// Adds the MLED multiview and remote-workspace entries when their classes are available,
        /// with the MLED entry also needing 4-HDMI multiview support. Each uses its own ID as Item1
        /// with Item2 set to true, and ContainsKey stops duplicates. The no-app feature adds
        /// nothing.
        /// </summary>
        private void SetDefaultItems() {
            if (isNotSupportAppTileForExternalLayer) {
                FSLogger.Error($"Doesn't support APP Tile --- [{m_component.InstanceID}]");
                return;
            }

            if (CompSourceMultiviewCommon.IsSupport4HdmiMultiView && Singleton<ComponentManager>.GetInstance().AvailableClassID(Globals.CLASS_ID_EXTERNAL_MLED_MULTIVIEW) && !itemList.ContainsKey(Globals.CLASS_ID_EXTERNAL_MLED_MULTIVIEW)) {
               itemList.Add(Globals.CLASS_ID_EXTERNAL_MLED_MULTIVIEW, new Tuple<string, bool>(Globals.CLASS_ID_EXTERNAL_MLED_MULTIVIEW, true));
            }

            if (Singleton<ComponentManager>.GetInstance().AvailableClassID("s/source.layer.remoteworkspace") && !itemList.ContainsKey("s/source.layer.remoteworkspace")) {
                itemList.Add("s/source.layer.remoteworkspace", new Tuple<string, bool>("s/source.layer.remoteworkspace", true));
	        }
        }
        /// <summary>
        /// Tells whether m_component already has a child for this component ID. The MBR-change
        /// handling uses it to decide whether an existing tile can carry over.
        /// </summary>
        private bool Exist(string componentID) {
            return m_component.Child(componentID) != null;
        }
    }
}
