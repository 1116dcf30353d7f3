/*
 * Keeps the menu tree in an on-device database. Reads run synchronously on the caller's thread.
 * Every insert, update and delete is packed into a DBTaskItem and queued for one background worker
 * thread, which is started by the first queued task and takes tasks in FIFO order until Stop
 * cancels its token and completes the queue. Reads connect through TryConnectDB, which only opens
 * an existing file and returns null results otherwise. The worker connects through ConnectDB,
 * which can also create the file. Connection state, the DataDBOpr instance, the worker thread and
 * its started flag are static and shared by all instances, while the queue and cancellation source
 * belong to each instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;

using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Menu data source backed by the database; it overrides the DataOpr read and write operations
    /// and adds launch-time loading, bulk insert and reset handling.
    /// </summary>
    internal class DataDB : DataOpr
    {
        /// <summary>
        /// Nothing to set up here: the task queue comes from its field initializer, and the worker
        /// thread and cancellation source are created on the first AddTask.
        /// </summary>
        public DataDB()
        {
        }

        #region Interface

        /// <summary>
        /// flag to load db from cache or menu data
        /// </summary>
        public static bool IsDBConnected { get; private set; } = false;
        /// <summary>
        /// flag to check if cache data is load from cache or menu data
        /// </summary>
        public static bool NeedLoadDB { get; private set; } = false;

        /// <summary>
        /// Shuts down the write pipeline in a set order. Cancelling first makes the worker's
        /// blocking TryTake throw OperationCanceledException and leave its loop. Then pending tasks
        /// are dropped without being executed, and the queue is completed and disposed. Last, the
        /// DataDBOpr is stopped and released. Tasks still queued at this point are never written.
        /// </summary>
        public void Stop()
        {
            cts?.Cancel();
            cts = null;

            DisposeBlockingQueue();

            // dataDBOpr is static, so clearing it affects every instance, not just this one.
            dataDBOpr?.Stop();
            dataDBOpr = null;
        }

        /// <summary>
        /// Reset DB cache if needed
        /// </summary>
        public static void CheckReset()
        {
            // check reset flag in VCONF
            if (NeedDBReset())
            {
                // A reset request deletes the cache and flag files, then writes DATA_DB_NOT_RESET
                // back so the same request is not acted on at the next check. NeedLoadDB is read
                // afterwards, so it reflects the state after the files are removed.
                FSLogger.Error("Need Reset DB");
                ClearDataFile();
                RefreshDBResetVconf();
            }

            // Get Load DB flag if db ready
            NeedLoadDB = DataDBOpr.IsDBReady();
        }

        /// <summary>
        /// Returns null when no database file could be opened, after asking for the menu tree to be
        /// rebuilt from page data. If the file opens but IsDBReady is false, the rebuild is
        /// requested too. The rows currently stored are still returned in that case, so the caller
        /// can get a partial list.
        /// </summary>
        public List<MenuDataNode> GetAllForLaunch()
        {
            if (!TryConnectDB())
            {
                InitMenuTree();
                return null;
            }

            // Refreshed on every launch read, so NeedLoadDB tracks the current ready state rather
            // than the one seen by CheckReset.
            NeedLoadDB = DataDBOpr.IsDBReady();
            if (!NeedLoadDB)
            {
                FSLogger.Info(ConfigFile.DB_READY_FLAG + " not Ready !");
                InitMenuTree();
            }

            return dataDBOpr.GetAll();
        }

        /// <summary>
        /// Like every read here, this returns null rather than an empty list when the database
        /// cannot be opened; reads never create the file.
        /// </summary>
        public override List<MenuDataNode> GetMenuListDataViaParentID(string parentID)
        {
            if (!TryConnectDB())
            {
                return null;
            }

            string selectCommand = DBSQL.GetSelectItemsWithParentIDSQL(parentID);
            return dataDBOpr.GetItemListByCommand(selectCommand, DBParseType.Full);
        }

        /// <summary>
        /// Returns only the ID strings selected by the DBSQL parent-ID query, without parsing whole
        /// nodes.
        /// </summary>
        public override List<string> GetChildIDList(string parentID)
        {
            if (!TryConnectDB())
            {
                return null;
            }

            string selectCommand = DBSQL.GetSelectIDListWithParentIDSQL(parentID);
            return dataDBOpr.GetIDListByCommand(selectCommand);
        }

        public override List<string> GetAllIDList()
        {
            if (!TryConnectDB())
            {
                return null;
            }

            string command = DBSQL.GetSelectAllIDListSQL();
            return dataDBOpr.GetIDListByCommand(command);
        }

        /// <summary>
        /// Parses rows with the OnlyUIString type, unlike the Full parse used for parent-ID lists
        /// and single lookups.
        /// </summary>
        public override List<MenuDataNode> GetAllSimpleList()
        {
            if (!TryConnectDB())
            {
                return null;
            }

            string command = DBSQL.GetSelectAllSimpleListSQL();
            return dataDBOpr.GetItemListByCommand(command, DBParseType.OnlyUIString);
        }

        /// <summary>
        /// Looks each ID up one by one through GetMenuDataViaID with its default Full parse,
        /// keeping the order of idList. Null or empty IDs and IDs with no stored row are skipped.
        /// For ["a", "", "b"] where only "a" exists, the result holds one node. Null comes back
        /// only when the first connection check fails.
        /// </summary>
        public override List<MenuDataNode> GetNodeList(List<string> idList)
        {
            if (!TryConnectDB())
            {
                return null;
            }

            var datalist = new List<MenuDataNode>();
            foreach (var id in idList)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    var data = GetMenuDataViaID(id);
                    if (data != null)
                    {
                        datalist.Add(data);
                    }
                }
            }

            FSLogger.Info($"GetNodeList count: {datalist.Count}");
            return datalist;
        }

        public override MenuDataNode GetMenuDataViaID(string menuID, DBParseType parseType = DBParseType.Full)
        {
            if (!TryConnectDB())
            {
                return null;
            }

            return dataDBOpr.GetMenuDataViaID(menuID, parseType);
        }

        /// <summary>
        /// The keyword goes into DBSQL.GetSearchDisplayNameSQL, and the matches are parsed with the
        /// Simple type.
        /// </summary>
        public override List<MenuDataNode> GetMenuNodeListWithKeyword(string keyword)
        {
            if (!TryConnectDB())
            {
                return null;
            }

            string command = DBSQL.GetSearchDisplayNameSQL(keyword);
            return dataDBOpr.GetItemListByCommand(command, DBParseType.Simple);
        }

        /// <summary>
        ///  Insert data to db (async)
        /// </summary>
        public bool InsertAll(List<MenuDataNode> initDataList)
        {
            // After this returns, the worker processes an InitAllData task. On a successful write,
            // that task creates both the DB ready and the language ready flag files.
            FSLogger.Info($"add InitAllData {initDataList.Count}");
            DBTaskItem dbTask = new DBTaskItem
            {
                Type = DBTaskType.InitAllData,
                NodeList = new List<MenuDataNode>(),
            };
            // Each node is wrapped in a new MenuDataNode built from it, so the queued task does
            // not hold the caller's node objects.
            foreach (var node in initDataList)
            {
                dbTask.NodeList.Add(new MenuDataNode(node));
            }
            return AddTask(dbTask);
        }

        /// <summary>
        /// Insert or update data to db (async)
        /// </summary>
        public override void InsertData(MenuDataNode dataNode)
        {
            // The AddTask result is dropped, so the caller cannot tell whether the node was
            // queued.
            FSLogger.Info($"add InsertUpdateNode " + dataNode.strCurrentMenuID);
            DBTaskItem dbTask = new DBTaskItem
            {
                Type = DBTaskType.InsertUpdateNode,
                NodeList = new List<MenuDataNode> { new MenuDataNode(dataNode) },
            };
            AddTask(dbTask);
        }

        /// <summary>
        /// Update item's display string to DB
        /// </summary>
        public override bool UpdateItemDisplayString(MenuDataNode node)
        {
            // Queued as UpdateNodeDisplay. The worker hands the node and this task type to the
            // same InsertUpdateNode call used by InsertData.
            FSLogger.Info($"add UpdateItemDisplayString " + node.strCurrentMenuID);
            DBTaskItem dbTask = new DBTaskItem
            {
                Type = DBTaskType.UpdateNodeDisplay,
                NodeList = new List<MenuDataNode> { new MenuDataNode(node) },
            };
            return AddTask(dbTask);
        }

        /// <summary>
        /// Update display string of all items
        /// </summary>
        public bool UpdateDBItemListDisplayString(List<MenuDataNode> itemlist)
        {
            // When this UpdateDisplayForAll task succeeds, it recreates only the language ready
            // flag, not the DB ready flag.
            FSLogger.Info($"add UpdateDBItemListDisplayString {itemlist.Count}");
            DBTaskItem dbTask = new DBTaskItem
            {
                Type = DBTaskType.UpdateDisplayForAll,
                NodeList = new List<MenuDataNode>(),
            };
            foreach (var node in itemlist)
            {
                dbTask.NodeList.Add(new MenuDataNode(node));
            }
            return AddTask(dbTask);
        }

        /// <summary>
        /// The result only says the statement was queued, not that the update succeeded. Failures
        /// in the worker are only logged, and ExecuteNoQueryCommand runs the SQL text later.
        /// </summary>
        public override bool UpdateItemEnable(string menuID, bool bEnable)
        {
            FSLogger.Info($"UpdateItemEnable " + menuID);
            string command = DBSQL.GetUpdateItemEnableSQL(menuID, bEnable);
            return AddExecuteSQLTask(command);
        }

        public override bool UpdateItemListEnable(List<MenuDataNode> itemlist)
        {
            // Items with an empty menu ID are logged and skipped, and if none remain, false is
            // returned with nothing queued. For three items where one ID is empty, one
            // ExecuteSQLList task with two statements is queued.
            List<string> cmdList = new List<string>();
            foreach (var node in itemlist)
            {
                if (string.IsNullOrEmpty(node.strCurrentMenuID))
                {
                    FSLogger.Error("invalid menuID");
                    continue;
                }

                string command = DBSQL.GetUpdateItemEnableSQL(node.strCurrentMenuID, node.bEnable);
                cmdList.Add(command);
            }

            FSLogger.Info($"UpdateItemListEnable {cmdList.Count}");
            if (cmdList.Count <= 0)
            {
                return false;
            }

            return AddExecuteSQLListTask(cmdList);
        }

        public override bool UpdateItemValue(string menuID, string itemValue, bool updateDisplayValue, string itemDisplayValue = "")
        {
            FSLogger.Info($"UpdateItemValue " + menuID);
            // DBSQL receives updateDisplayValue and the display value together. The empty default
            // display value is passed along when the caller omits it.
            string command = DBSQL.GetUpdateItemValueSQL(menuID, itemValue, updateDisplayValue, itemDisplayValue);
            return AddExecuteSQLTask(command);
        }

        public override bool UpdateItemListValue(List<MenuUpdateNode> itemlist)
        {
            // Same filtering as UpdateItemListEnable: one statement per item with a menu ID, all
            // queued together as a single ExecuteSQLList task.
            List<string> cmdList = new List<string>();
            foreach (var node in itemlist)
            {
                if (string.IsNullOrEmpty(node.strCurrentMenuID))
                {
                    FSLogger.Error("invalid menuID");
                    continue;
                }

                string command = DBSQL.GetUpdateItemValueSQL(node.strCurrentMenuID, node.strItemValue, node.updateItemDisplayValue, node.strItemDisplayValue);
                cmdList.Add(command);
            }

            FSLogger.Info($"UpdateItemListValue {cmdList.Count}");
            if (cmdList.Count <= 0)
            {
                return false;
            }

            return AddExecuteSQLListTask(cmdList);
        }

        public override bool DeleteItemsWithParentID(string parentMenuID)
        {
            FSLogger.DebugC("DeleteItemsWithParentID ParentMenuID: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, parentMenuID);

            // Queues one delete statement keyed by the parent ID; rows are removed only when the
            // worker runs it.
            string command = DBSQL.GetDeleteWithParentIDSQL(parentMenuID);
            return AddExecuteSQLTask(command);
        }

        public override bool DeleteItemsWithMenuID(List<string> idList)
        {
            // IDs are not checked for being empty here. An empty idList still queues an
            // ExecuteSQLList task, and the worker skips its empty list, so true can come back with
            // nothing deleted.
            List<string> cmdList = new List<string>();
            foreach (string id in idList)
            {
                string command = DBSQL.GetDeleteWithMenuIDSQL(id);
                cmdList.Add(command);
                FSLogger.Debug($"DeleteItemsWithMenuID " + id);
            }
            return AddExecuteSQLListTask(cmdList);
        }

        #endregion Interface

        #region Private Function

        /// <summary>
        /// Read-side connection, double-checked under dbConnectionSync so only one thread calls
        /// PrepareDB at a time. It never creates a file, so reads fail until a database exists. A
        /// failed attempt leaves IsDBConnected false, and the next read tries again. Once it is
        /// true, nothing in this class sets it back.
        /// </summary>
        private bool TryConnectDB()
        {
            if (IsDBConnected)
            {
                return true;
            }

            lock (dbConnectionSync)
            {
                if (IsDBConnected)
                {
                    return true;
                }

                // Apply connection only if there is db file
                if (dataDBOpr.PrepareDB() == true)
                {
                    IsDBConnected = true;
                }
                else
                {
                    IsDBConnected = false;
                }
            }

            return IsDBConnected;
        }

        /// <summary>
        /// Write-side connection, called from ProcessTask on the worker thread. If PrepareDB fails
        /// it falls back to CreateDBFile, so the first queued write can bring a new database into
        /// being. Because IsDBConnected is shared, reads through TryConnectDB then succeed too.
        /// </summary>
        private bool ConnectDB()
        {
            if (IsDBConnected)
            {
                return true;
            }

            lock (dbConnectionSync)
            {
                if (IsDBConnected)
                {
                    return true;
                }

                // To call this point only from thread
                if (dataDBOpr.PrepareDB() == true)
                {
                    IsDBConnected = true;
                }
                else if (dataDBOpr.CreateDBFile() == true)
                {
                    IsDBConnected = true;
                }
                else
                {
                    IsDBConnected = false;
                }
            }
            return IsDBConnected;
        }

        /// <summary>
        /// Runs one queued task on the worker thread. A failed connection drops the task with an
        /// error log and skips the completion log. Any exception from DataDBOpr is logged and
        /// swallowed, so the worker loop moves on to the next task.
        /// </summary>
        private void ProcessTask(DBTaskItem task)
        {
            FSLogger.Info($"Start type [{task.Type}] sql [{task.SqlList?.Count}] node [{task.NodeList?.Count}]");

            try
            {
                if (!ConnectDB())
                {
                    FSLogger.Error("Cannot connect to DB !");
                    return;
                }

                switch (task.Type)
                {
                    case DBTaskType.ExecuteSQL:
                        // ExecuteSQL tasks come from AddExecuteSQLTask with exactly one statement,
                        // so only index 0 is run.
                        if (task.SqlList?.Count > 0)
                        {
                            dataDBOpr.ExecuteNoQueryCommand(task.SqlList[0]);
                        }
                        break;
                    case DBTaskType.ExecuteSQLList:
                        if (task.SqlList?.Count > 0)
                        {
                            dataDBOpr.ExecuteCommandList(task.SqlList);
                        }
                        break;

                    // Single-node tasks hold one node, and the task type is passed to DataDBOpr
                    // along with it.
                    case DBTaskType.InsertUpdateNode:
                    case DBTaskType.UpdateNodeDisplay:
                        if (task.NodeList?.Count > 0)
                        {
                            dataDBOpr.InsertUpdateNode(task.NodeList[0], task.Type);
                        }
                        break;

                    case DBTaskType.InsertUpdateNodeList:
                    case DBTaskType.InitAllData:
                    case DBTaskType.UpdateDisplayForAll:
                        // init and update all items
                        if (task.NodeList?.Count > 0)
                        {
                            // Flag files are written only when the list write reports success. A
                            // failed InitAllData leaves the DB ready flag absent.
                            // InsertUpdateNodeList writes no flag at all.
                            if (dataDBOpr.InsertUpdateNodeList(task.NodeList, task.Type))
                            {
                                if (task.Type == DBTaskType.InitAllData)
                                {
                                    FSLogger.Error("create DBReadyFlag");
                                    FileUtil.CreateFile(ConfigFile.DB_READY_FLAG);
                                    FileUtil.CreateFile(ConfigFile.LANGUAGE_READY_FLAG);
                                }
                                else if (task.Type == DBTaskType.UpdateDisplayForAll)
                                {
                                    FileUtil.CreateFile(ConfigFile.LANGUAGE_READY_FLAG);
                                }
                            }
                        }
                        break;

                    default:
                        // Any other task type is logged and skipped.
                        FSLogger.Error("not support " + task.Type.ToString());
                        break;
                }
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception.ToString());
            }

            FSLogger.Info("Complete " + task.Type);
        }

        /// <summary>
        /// Starts the single consumer thread once, with taskStarted double-checked under
        /// dbTaskSync. The cancellation source is created after the thread starts, and taskStarted
        /// is set only after the token exists.
        /// </summary>
        private void StartTaskThread()
        {
            if (taskStarted)
            {
                return;
            }

            lock (dbTaskSync)
            {
                if (taskStarted)
                {
                    return;
                }

                FSLogger.Info("[Start]");

                dbTaskThread = new Thread(this.RequestQueueTake)
                {
                    Name = "DBTaskThread",
                };
                dbTaskThread.Start();

                cts = new CancellationTokenSource();
                cancelToken = cts.Token;
                taskStarted = true;

                FSLogger.Info("[End]");
            }
        }

        /// <summary>
        /// Teardown step of Stop. Pending tasks are discarded before CompleteAdding, so IsCompleted
        /// turns true, and later TryAdd calls on this queue throw rather than queue. Interrupt is
        /// sent only while the thread state is exactly Running; a worker blocked in TryTake reports
        /// WaitSleepJoin and leaves through the cancelled token instead. Exceptions are logged, not
        /// rethrown.
        /// </summary>
        private void DisposeBlockingQueue()
        {
            try
            {
                FSLogger.Info("DisposeBlockingQueue");

                this.ClearBlockingQueue<DBTaskItem>(dbTaskQueue);
                dbTaskQueue?.CompleteAdding();

                if (dbTaskThread == null)
                {
                    FSLogger.Error("null taskThread");
                }
                else if (dbTaskThread.ThreadState == ThreadState.Running)
                {
                    dbTaskThread?.Interrupt();
                }

                dbTaskQueue?.Dispose();

                FSLogger.Error("end");
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// Drains with non-blocking TryTake until Count reaches zero. A null collection makes the
        /// condition null, which counts as false, so nothing happens.
        /// </summary>
        private void ClearBlockingQueue<T>(BlockingCollection<T> blockingCollection)
        {
            while (blockingCollection?.Count > 0)
            {
                blockingCollection?.TryTake(out _);
            }
        }

        /// <summary>
        /// Every write goes through here, and the first call starts the worker. Timeout -1 means no
        /// time limit, but the queue has no capacity bound, so the add does not wait. A cancelled
        /// token makes TryAdd throw OperationCanceledException instead of returning false.
        /// </summary>
        private bool AddTask(DBTaskItem requestInfo)
        {
            StartTaskThread();

            bool enqueueSucceed = dbTaskQueue.TryAdd(requestInfo, -1, cancelToken);
            if (enqueueSucceed)
            {
                FSLogger.Debug("AddTask " + requestInfo.Type.ToString());
            }
            else
            {
                FSLogger.Error("Failed to AddTask " + requestInfo.Type.ToString());
            }

            return enqueueSucceed;
        }

        private bool AddExecuteSQLTask(string command)
        {
            FSLogger.Debug("add ExecuteSQL task");
            DBTaskItem dbTask = new DBTaskItem
            {
                Type = DBTaskType.ExecuteSQL,
                SqlList = new List<string> { command },
            };
            return AddTask(dbTask);
        }

        private bool AddExecuteSQLListTask(List<string> cmdList)
        {
            FSLogger.Debug("add ExecuteSQLList task");
            // Callers pass lists built just for this call, and the task keeps that list as its
            // SqlList.
            DBTaskItem dbTask = new DBTaskItem
            {
                Type = DBTaskType.ExecuteSQLList,
                SqlList = cmdList,
            };
            return AddTask(dbTask);
        }

        /// <summary>
        /// Worker loop that runs until the token is cancelled or the queue is completed and empty.
        /// TryTake with -1 blocks until a task arrives, and cancellation during the wait throws
        /// OperationCanceledException, ending the thread quietly. Checking the token after taking
        /// and after processing makes Stop take effect between tasks, which drops a task taken just
        /// as cancellation happened.
        /// </summary>
        private void RequestQueueTake()
        {
            FSLogger.Info("start");
            try
            {
                while (!cancelToken.IsCancellationRequested && !dbTaskQueue.IsCompleted)
                {
                    FSLogger.Info("dbTaskQueue Count " + dbTaskQueue.Count);
                    dbTaskQueue.TryTake(out var dbTaskItem, -1, cancelToken);
                    FSLogger.Info(""); // for logger update

                    if (cancelToken.IsCancellationRequested)
                    {
                        FSLogger.Info("Token cancelled, break");
                        break;
                    }

                    ProcessTask(dbTaskItem);

                    if (cancelToken.IsCancellationRequested)
                    {
                        FSLogger.Info("Token cancelled, break");
                        break;
                    }
                }

                FSLogger.Info("end");
            }
            catch (OperationCanceledException cancelException)
            {
                FSLogger.Info("Exception: " + cancelException.ToString());
                return;
            }
            catch (ThreadInterruptedException threadInterruptedException)
            {
                FSLogger.Info("Exception: " + threadInterruptedException.ToString());
                return;
            }
            catch (Exception exception)
            {
                FSLogger.Error("Exception: " + exception.ToString());
                return;
            }
            finally
            {
                FSLogger.Info("RequestQueueTake loop exit");
            }
        }

        /// <summary>
        /// Asks for the menu tree to be rebuilt from the root page without touching the database.
        /// The high-priority event's callback queues an UpdatePageDataAll command for RootMenuID,
        /// and this method does not wait for that work.
        /// </summary>
        private static void InitMenuTree()
        {
            FSLogger.InfoC("InitMenuTree ");

            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((FSEventManager.Object unused) =>
            {
                // Within Event Job
                LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageDataAll, CommonData.RootMenuID));
            }), null, FSEventManager.Priority.High);
        }

        /// <summary>
        /// Any vconf value other than DATA_DB_NOT_RESET asks for a reset. If reading throws, the
        /// error is logged and no reset is done.
        /// </summary>
        private static bool NeedDBReset()
        {
            bool needreset = false;
            try
            {
                int resetDB = 0;
                Vconf.GetInt(DBDataDefine.DATA_DB_RESET_VCONF, out resetDB);
                if (resetDB != DBDataDefine.DATA_DB_NOT_RESET)
                {
                    needreset = true;
                }
            }
            catch (Exception exception)
            {
                FSLogger.Error("Exception: " + exception.ToString());
            }

            FSLogger.Info($"NeedDBReset: {needreset}");
            return needreset;
        }

        /// <summary>
        /// The returned code is only logged. If the write does not take, the stored value stays as
        /// it was, and the next CheckReset resets again.
        /// </summary>
        private static void RefreshDBResetVconf()
        {
            try
            {
                int result = Vconf.SetInt(DBDataDefine.DATA_DB_RESET_VCONF, DBDataDefine.DATA_DB_NOT_RESET);
                FSLogger.Info($"ResetDBResetVconf: {result}");
            }
            catch (Exception exception)
            {
                FSLogger.Error("Exception: " + exception.ToString());
            }
        }

        /// <summary>
        /// remove cache flag file
        /// used by download MCP
        /// </summary>
        public static void ClearDataFile()
        {
            // Removes the cache file, both ready flags and the suggestion data file. After this,
            // only a successful InitAllData write recreates the DB ready flag.
            FileUtil.RemoveFile(ConfigFile.DB_CACHE_FILE);
            FileUtil.RemoveFile(ConfigFile.DB_READY_FLAG);
            FileUtil.RemoveFile(ConfigFile.LANGUAGE_READY_FLAG);
            FileUtil.RemoveFile(ConfigFile.SUGGESTION_DATA_FILE);
        }

        #endregion Private Function

        /// <summary>
        /// Unbounded FIFO queue of pending writes, one per instance, drained only by the worker
        /// thread.
        /// </summary>
        private readonly BlockingCollection<DBTaskItem> dbTaskQueue = new BlockingCollection<DBTaskItem>(new ConcurrentQueue<DBTaskItem>());
        /// <summary>
        /// Shared by all instances and used by both connection paths; Stop sets it to null.
        /// </summary>
        private static DataDBOpr dataDBOpr = new DataDBOpr();
        /// <summary>
        /// Thread to execute DB commands
        /// </summary>
        private static Thread dbTaskThread = null;
        /// <summary>
        /// Guards the connect-once logic in TryConnectDB and ConnectDB.
        /// </summary>
        private static readonly object dbConnectionSync = new object();
        /// <summary>
        /// Guards the worker start in StartTaskThread.
        /// </summary>
        private static readonly object dbTaskSync = new object();
        private static bool taskStarted = false;
        /// <summary>
        /// Created by StartTaskThread and cancelled and cleared by Stop. cancelToken holds its
        /// token for the worker loop and for AddTask.
        /// </summary>
        private CancellationTokenSource cts;
        private CancellationToken cancelToken;
    }
}
