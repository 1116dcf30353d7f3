/*
 * Routes menu data reads to either an in-memory cache or the database, and sends every write to
 * both. All state is static, so every instance shares one DataDB, one DataCache and the flags.
 * Init calls DataDB.CheckReset and then either loads default data into the cache or starts a
 * background load of all rows. That load marks the cache ready only when DataDB.NeedLoadDB is true
 * and the cache load succeeds. A second path fills the cache and initDataList through AddInitData,
 * then InitData marks the cache ready and writes the list to the database. GetDBSelectOpr picks
 * the read source from CacheReady and DataDB.NeedLoadDB.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// DataDB와 DataCache를 적절히 활용하여 최적화된 Data 접근처리를 수행한다.
    /// </summary>
    internal class DataDBCache : SingletonObj
    {
        /// <summary>
        /// Shared by every instance and set to null by Stop; after Stop, calls that use them end in
        /// a caught and logged exception or, where there is no try, one that reaches the caller.
        /// </summary>
        private static DataDB dataDB = new DataDB();
        private static DataCache dataCache = new DataCache();
        /// <summary>
        /// Nodes given to AddInitData, kept so InitData and RefreshEnableForInitDataInDB can write
        /// the same set to the database later; ClearInitDataCommand and Stop empty it.
        /// </summary>
        public static List<MenuDataNode> initDataList = new List<MenuDataNode>();
        /// <summary>
        /// Only Load sets this, and it stays true once set. While it is false, reads of the root
        /// menu's children come from the cache's default data.
        /// </summary>
        public static bool dataLoaded = false;
        /// <summary>
        /// Makes Stop run its teardown once; later calls, including one from the finalizer, only
        /// log and return.
        /// </summary>
        private static bool destroyed = false;
        /// <summary>
        /// Cache가 Ready 상태인지 체크한다.
        /// </summary>
        private static bool cacheReady = false;

        /// <summary>
        /// CacheReady 상태 확인 및 설정
        /// </summary>
        public static bool CacheReady
        {
            get
            {
                FSLogger.Debug("Get CacheReady " + cacheReady);
                return cacheReady;
            }
            private set
            {
                FSLogger.Info("Set CacheReady " + cacheReady + " => " + value);
                cacheReady = value;
            }
        }

        /// <summary>
        /// True when the cache is ready or DataDB.NeedLoadDB is true; it is false only when the
        /// cache is not ready and NeedLoadDB is false.
        /// </summary>
        public static bool DataComplete
        {
            get
            {
                bool result = false;
                if (CacheReady || DataDB.NeedLoadDB) result = true;

                FSLogger.Info($"DataComplete {result} CacheReady {CacheReady} NeedLoadDB {DataDB.NeedLoadDB} IsDBConnected {DataDB.IsDBConnected}");
                return result;
            }
        }

        /// <summary>
        /// The fields are static, so finalizing any instance runs Stop on the shared DataDB and
        /// DataCache.
        /// </summary>
        ~DataDBCache()
        {
            Stop();
        }

        /// <summary>
        /// 리소스 반환 처리를 위해, Handle Destroy 시 불린다.
        /// </summary>
        public override void Stop()
        {
            FSLogger.Info("Stop");

            if (destroyed)
            {
                FSLogger.Info("Already destroyed");
                return;
            }

            destroyed = true;

            //call destroy method manually to reduce memory usage
            dataDB?.Stop();
            dataDB = null;
            dataCache?.Stop();
            dataCache = null;

            // Only the init list is cleared here; dataLoaded and CacheReady keep their values.
            ClearInitDataCommand();
        }

        /// <summary>
        /// DataDBCache 초기화 작업을 수행한다.
        /// </summary>
        public void Init()
        {
            FSLogger.Info("DataDBCache Init Start");
            // Runs the reset check before any data is loaded, so the load below works on the data
            // after that check.
            DataDB.CheckReset();

            // With the perf flag set, only default data goes into the cache and dataLoaded stays
            // false until Load is called later; otherwise the full background load starts now.
            if (CommonFlag.NeedPerfImprove)   //Default Data Load
            {
                dataCache.LoadDefault();
            }
            else
            {
                Load();
            }

            FSLogger.Info("DataDBCache Init End");
        }

        /// <summary>
        /// DataCache에 완전한 DB Data Load하여 초기화한다.
        /// </summary>
        public void Load()
        {
            if (dataLoaded)
            {
                FSLogger.Debug("data already loaded");
                return;
            }
            // The flag is set before the background task starts, so a second call returns at once
            // even while the first load is still running.
            dataLoaded = true;

            FSLogger.InfoC("DataDBCache Load Start");
            LoadAllForLaunch();
            FSLogger.InfoC("DataDBCache Load End");
        }

        /// <summary>
        /// 초기데이터를 클리어한다.
        /// </summary>
        public void ClearInitDataCommand()
        {
            initDataList.Clear();
        }

        /// <summary>
        /// 초기데이터를 삽입한다.
        /// </summary>
        /// <param name="node">데이터</param>
        public void AddInitData(MenuDataNode node)
        {
            dataCache.InsertData(node);
            initDataList.Add(node);
        }

        /// <summary>
        /// DataCache에 Data Init 처리한다.
        /// </summary>
        public bool InitData()
        {
            FSLogger.Info($"InitData{initDataList.Count}");

            // An empty list returns false and leaves CacheReady unchanged.
            if (initDataList.Count <= 0)
            {
                return false;
            }

            // CacheReady turns true before the database insert, so reads go to the cache even if
            // InsertAll fails; the return value is InsertAll's result.
            CacheReady = true;
            return dataDB.InsertAll(initDataList);
        }

        /// <summary>
        /// Launch시 Data Load하여 Init 처리한다.
        /// </summary>
        public void LoadAllForLaunch()
        {
            // Returns at once; the load runs on a thread-pool task, so CacheReady can become true
            // some time after Load and Init return.
            Task.Run(() =>
            {
                FSLogger.Info("start to load all");
                List<MenuDataNode> nodeList = dataDB.GetAllForLaunch();
                if (nodeList == null)
                {
                    FSLogger.Info("null nodeList");
                }
                else
                {
                    FSLogger.Info("start to load dbdata");
                    bool retVal = dataCache.LoadAll(nodeList);
                    FSLogger.Info($"LoadAll complete {retVal} CacheReady {CacheReady} NeedLoadDB {DataDB.NeedLoadDB} IsDBConnected {DataDB.IsDBConnected}");
                    // If NeedLoadDB is false, the cache is filled but CacheReady stays false and
                    // the language check is skipped. Reads still use the cache, because
                    // GetDBSelectOpr picks it whenever NeedLoadDB is false.
                    if (DataDB.NeedLoadDB)
                    {
                        if (retVal)
                        {
                            CacheReady = true;
                        }
                        // Runs even when LoadAll returned false. In that case CacheReady is false
                        // and NeedLoadDB is true, so its lookup reads the database.
                        CheckLanguage();
                    }
                }

                FSLogger.Info("complete load all");
            });
        }

        /// <summary>
        /// This query and the ones below return null for null or empty input and for any exception,
        /// which is only logged; callers must check for null. Each one reads from the source
        /// GetDBSelectOpr picks.
        /// </summary>
        public List<string> GetAllIDList()
        {
            try
            {
                return GetDBSelectOpr().GetAllIDList();
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
            return null;
        }

        public List<MenuDataNode> GetAllSimpleList()
        {
            try
            {
                return GetDBSelectOpr().GetAllSimpleList();
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
            return null;
        }

        public List<MenuDataNode> GetMenuListDataViaParentID(string menuID)
        {
            if (string.IsNullOrEmpty(menuID))
            {
                return null;
            }

            try
            {
                // Before Load has run, the root menu's children come from the cache's default data
                // and skip GetDBSelectOpr. This covers the perf path, where only defaults are
                // loaded at Init.
                if (!dataLoaded && menuID == CommonData.RootMenuID)
                {
                    FSLogger.Info("use default data");
                    return dataCache.GetMenuListDataViaParentID(menuID);
                }
                return GetDBSelectOpr().GetMenuListDataViaParentID(menuID);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
            return null;
        }

        public List<string> GetChildIDList(string parentID)
        {
            if (string.IsNullOrEmpty(parentID))
            {
                return null;
            }

            try
            {
                return GetDBSelectOpr().GetChildIDList(parentID);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
            return null;
        }

        public List<MenuDataNode> GetNodeList(List<string> idList)
        {
            if (idList == null || idList.Count <= 0)
            {
                return null;
            }

            try
            {
                return GetDBSelectOpr().GetNodeList(idList);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
            return null;
        }

        public MenuDataNode GetMenuDataViaID(string menuID, DBParseType parseType = DBParseType.Full)
        {
            if (string.IsNullOrEmpty(menuID))
            {
                return null;
            }
            try
            {
                return GetDBSelectOpr().GetMenuDataViaID(menuID, parseType);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
            return null;
        }

        public List<MenuDataNode> GetMenuNodeListWithKeyword(string keyword)
        {
            if (string.IsNullOrEmpty(keyword))
            {
                return null;
            }

            try
            {
                return GetDBSelectOpr().GetMenuNodeListWithKeyword(keyword);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
            return null;
        }

        /// <summary>
        /// DataNode를 삽입한다.
        /// </summary>
        /// <param name="dataNode">Data Node</param>
        public void InsertData(MenuDataNode dataNode)
        {
            if (dataNode == null)
            {
                return;
            }

            try
            {
                // The cache is written first, inside one try. If the cache write throws, the
                // database write is skipped and the exception is only logged. This order and
                // handling are the same in each write method below.
                dataCache.InsertData(dataNode);
                dataDB.InsertData(dataNode);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// 부모 id정보를 이용하여 메뉴를 삭제한다.
        /// </summary>
        /// <param name="parentMenuID">부모 Menu ID</param>
        public void DeleteItemsWithParentID(string parentMenuID)
        {
            if (string.IsNullOrEmpty(parentMenuID))
            {
                return;
            }

            try
            {
                dataCache.DeleteItemsWithParentID(parentMenuID);
                dataDB.DeleteItemsWithParentID(parentMenuID);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        public void DeleteItemsWithMenuID(List<string> idList)
        {
            if (idList == null || idList.Count <= 0)
            {
                FSLogger.Info("empty");
                return;
            }

            try
            {
                dataCache.DeleteItemsWithMenuID(idList);
                dataDB.DeleteItemsWithMenuID(idList);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// 단일 메뉴의 Enable 상태를 업데이트한다.
        /// </summary>
        /// <param name="menuID">업데이트할 menuID</param>
        /// <param name="bEnable">Enable 상태 정보</param>
        public void UpdateItemEnable(string menuID, bool bEnable)
        {
            if (string.IsNullOrEmpty(menuID))
            {
                FSLogger.Error("invalid menuID");
                return;
            }

            try
            {
                dataCache.UpdateItemEnable(menuID, bEnable);
                dataDB.UpdateItemEnable(menuID, bEnable);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// 다수의 데이터의 Enable 상태를 업데이트한다.
        /// </summary>
        /// <param name="itemlist">Enable 상태를 업데이트할 Data List</param>
        public void UpdateItemListEnable(List<MenuDataNode> itemlist)
        {
            if (itemlist == null || itemlist.Count <= 0)
            {
                FSLogger.Info("empty");
                return;
            }

            try
            {
                dataCache.UpdateItemListEnable(itemlist);
                dataDB.UpdateItemListEnable(itemlist);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// 단일 데이터의 Value를 업데이트한다.
        /// </summary>
        /// <param name="menuID">업데이트할 menu id</param>
        /// <param name="itemValue">item value</param>
        /// <param name="updateDisplayValue">is exist display value?</param>
        /// <param name="itemDisplayValue">optional display value</param>
        public void UpdateItemValue(string menuID, string itemValue, bool updateDisplayValue, string itemDisplayValue = "")
        {
            if (string.IsNullOrEmpty(menuID))
            {
                FSLogger.Error("invalid menuID");
                return;
            }

            try
            {
                dataCache.UpdateItemValue(menuID, itemValue, updateDisplayValue, itemDisplayValue);
                dataDB.UpdateItemValue(menuID, itemValue, updateDisplayValue, itemDisplayValue);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// 다수의 데이터의 Value를 업데이트한다.
        /// </summary>
        /// <param name="itemlist">Value Update Data List</param>
        public void UpdateItemListValue(List<MenuUpdateNode> itemlist)
        {
            if (itemlist == null || itemlist.Count <= 0)
            {
                FSLogger.Info("empty");
                return;
            }

            try
            {
                dataCache.UpdateItemListValue(itemlist);
                dataDB.UpdateItemListValue(itemlist);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        public void UpdateItemDisplayString(MenuDataNode node)
        {
            if (node == null || string.IsNullOrEmpty(node.strCurrentMenuID))
            {
                FSLogger.Error("invalid menuID");
                return;
            }

            try
            {
                dataCache.UpdateItemDisplayString(node);
                dataDB.UpdateItemDisplayString(node);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        public void UpdateItemDisplayStringInCache(MenuDataNode node)
        {
            if (node == null || string.IsNullOrEmpty(node.strCurrentMenuID))
            {
                FSLogger.Error("invalid menuID");
                return;
            }
            // Only the cache is changed, and only once it is ready; UpdateListDisplayStringInDB
            // writes display strings to the database alone.
            if (!CacheReady)
            {
                FSLogger.Error("Cache not Ready");
                return;
            }

            try
            {
                dataCache.UpdateItemDisplayString(node);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        public void UpdateListDisplayStringInDB(List<MenuDataNode> itemlist)
        {
            if (itemlist == null || itemlist.Count <= 0)
            {
                FSLogger.Info("empty");
                return;
            }

            try
            {
                dataDB.UpdateDBItemListDisplayString(itemlist);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// Cache의 Enable 상태를 업데이트한다.
        /// </summary>
        /// <param name="id">업데이트할 menu id</param>
        public void RefreshEnableInCache(string id, bool enable)
        {
            if (string.IsNullOrEmpty(id))
            {
                FSLogger.Error("invalid id");
                return;
            }
            try
            {
                dataCache.UpdateItemEnable(id, enable);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// DB의 삽입된 초기화데이터의 Enable 상태를 업데이트한다
        /// </summary>
        public void RefreshEnableForInitDataInDB()
        {
            FSLogger.Info($"RefreshEnableForInitData {initDataList.Count}");

            if (initDataList.Count <= 0)
            {
                return;
            }

            // Writes the Enable state of the stored init nodes to the database. There is no try
            // here, so an exception from the database reaches the caller.
            dataDB.UpdateItemListEnable(initDataList);
        }

        /// <summary>
        /// select 작업 수행할 DB operation 객체를 가져온다.
        /// </summary>
        /// <returns>select 작업 수행할 DB operation</returns>
        private IDataSelectOpr GetDBSelectOpr()
        {
            // CacheReady true means use the cache. CacheReady false with NeedLoadDB false also
            // means the cache. Only CacheReady false with NeedLoadDB true goes to the database.
            if (CacheReady || !DataDB.NeedLoadDB)
            {
                FSLogger.Info($"use Cache CacheReady {CacheReady} NeedLoadDB {DataDB.NeedLoadDB} IsDBConnected {DataDB.IsDBConnected}");
                return dataCache;
            }
            FSLogger.Info($"use DB CacheReady {CacheReady} NeedLoadDB {DataDB.NeedLoadDB} IsDBConnected {DataDB.IsDBConnected}");
            return dataDB;
        }

        private void CheckLanguage()
        {
            bool bCheckLanguageInfo = true;
            // A missing ready-flag file counts as a changed language. If the file exists, the OSD
            // language node's value is compared with the vconf language string.
            if (File.Exists(ConfigFile.LANGUAGE_READY_FLAG))
            {
                MenuDataNode OSDLanguageNode = GetMenuDataViaID(CommonData.OSDLanguageMenuID, DBParseType.Full);
                CommonUtil.GetVconfString("db/menu_widget/language", string.Empty, out string currentLanguage);
                FSLogger.Info($"[{OSDLanguageNode?.strItemValue}] - [{currentLanguage}]");
                // A null node makes the left side null, so any non-empty vconf language counts as
                // a change. An empty vconf value never counts.
                if (OSDLanguageNode?.strItemValue != currentLanguage && !string.IsNullOrEmpty(currentLanguage))
                {
                    FSLogger.Error("language changed ! " + currentLanguage + " ");
                    bCheckLanguageInfo = false;
                }
            }
            else
            {
                FSLogger.Error("language changed ! " + ConfigFile.LANGUAGE_READY_FLAG + " not Ready !");
                bCheckLanguageInfo = false;
            }

            if (!bCheckLanguageInfo)
            {
                // Update Language display value
                InitLanguageForAll();
            }
        }

        private static void InitLanguageForAll()
        {
            FSLogger.InfoC("InitLanguageForAll ");

            // Goes through FSEventManager rather than calling the task directly, and queues one
            // UpdateLanguageForData command starting from the root menu ID.
            FSEventManager.Send<FSEventManager.Object>(delegate
            {
                LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdateLanguageForData, CommonData.RootMenuID));
            });
        }
    }
}
