/*
 * Keeps one SQLite cache file of menu item rows: it opens and validates the file, reads rows into
 * MenuDataNode objects, and writes nodes back either as upserts or as display-text updates. The
 * connection is a static field shared by every instance, and the read paths and most write paths
 * take the static lock dbOperationSync so calls from different threads don't run on it at once.
 * PrepareDB or CreateDBFile must succeed before any read or write, since those are the paths that
 * set the connection. Reads pass each row through ParseNodeItems, whose DBParseType decides how
 * many fields are filled; writes pass through PrepareCMD, whose DBTaskType picks the SQL
 * statement.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Data.Common;
using Mono.Data;
using Mono.Data.Sqlite;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    class DataDBOpr
    {
        /* Database Handle */
        private static SqliteConnection DbConnection = null;
        /// <summary>
        /// Lock for DbConnection and the commands run on it; being static like the connection, it
        /// serializes access across every instance of the class.
        /// </summary>
        private static readonly object dbOperationSync = new object();

        /// <summary>
        /// Closes the shared static connection, so every other instance of the class loses it too
        /// until PrepareDB or CreateDBFile opens a new one.
        /// </summary>
        public void Stop()
        {
            CloseDB();
        }

        /// <summary>
        /// True only when both the ready-flag file and the cache file exist; it never opens the
        /// database, so a file that PrepareDB would reject still counts as ready here.
        /// </summary>
        public static bool IsDBReady()
        {
            return global::System.IO.File.Exists(ConfigFile.DB_READY_FLAG) && global::System.IO.File.Exists(ConfigFile.DB_CACHE_FILE);
        }

        /// <summary>
        /// Runs the open-and-validate chain and counts any exception as failure. On failure it
        /// closes the connection and deletes both the cache file and the ready flag, so IsDBReady
        /// then returns false and a caller can rebuild with CreateDBFile. Returns true with the
        /// connection left open for later reads and writes.
        /// </summary>
        public bool PrepareDB()
        {
            FSLogger.InfoC("[MENU PERF] PrepareDB Start");

            bool result = false;

            try
            {
                result = OpenAndCheckDB();
            }
            catch(Exception ex) 
            {
                FSLogger.Error(ex.ToString());
                result = false;
            }

            // The connection is closed before its file is removed, because OpenAndCheckDB may have
            // opened it before a later check failed.
            if (!result)
            {
                CloseDB();
                FileUtil.RemoveFile(ConfigFile.DB_CACHE_FILE);
                FileUtil.RemoveFile(ConfigFile.DB_READY_FLAG);
            }
            FSLogger.InfoC("[MENU PERF] PrepareDB End");

            return result;
        }

        /// <summary>
        /// Loads every row with the full field set; null means a SqliteException occurred, while an
        /// empty list means the query ran and returned no rows.
        /// </summary>
        public List<MenuDataNode> GetAll()
        {
            return GetItemListByCommand(DBSQL.GetLoadAllSQL(), DBParseType.Full);
        }

        /// <summary>
        /// Runs the given SQL text as-is on the shared connection and turns each row into a node. A
        /// row that ParseNodeItems can't convert comes back as null and is skipped, so the list can
        /// be shorter than the result set. Only SqliteException is caught, giving null; other
        /// exceptions reach the caller. Callers must treat null (error) and empty (no rows)
        /// differently.
        /// </summary>
        public List<MenuDataNode> GetItemListByCommand(string query, DBParseType parseType = DBParseType.Full)
        {
            FSLogger.Info(query);

            try
            {
                List<MenuDataNode> dataList = new List<MenuDataNode> { };

                lock (dbOperationSync)
                {
                    using SqliteCommand cmd = new SqliteCommand(query, DbConnection);
                    using SqliteDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        MenuDataNode dataNode = ParseNodeItems(reader, parseType);

                        if (dataNode != null)
                        {
                            dataList.Add(dataNode);
                        }
                    }

                }

                FSLogger.Info("dataList count : " + dataList.Count.ToString());
                return dataList;
            }
            catch (SqliteException ex)
            {
                FSLogger.Error(ex.Message);
            }

            FSLogger.InfoC("GetItemListByCommand End null");
            return null;
        }

        /// <summary>
        /// Reads only the MenuID column from each row of the given query. Because the list is
        /// created before the try, a SqliteException partway through returns the ids already read
        /// rather than null, so an error and a short result look alike to the caller.
        /// </summary>
        public List<string> GetIDListByCommand(string query)
        {
            FSLogger.Info(query);
            List<string> dataList = new List<string> { } ;

            try
            {
                lock (dbOperationSync)
                {
                    using SqliteCommand sqliteCommand = new SqliteCommand(query, DbConnection);
                    using SqliteDataReader reader = sqliteCommand.ExecuteReader();
                    while (reader.Read())
                    {
                        // A NULL column comes back as DBNull, whose text is empty, so the check
                        // below drops it along with empty ids.
                        string menuID = reader[DBColumnName.MenuID].ToString();

                        if (!string.IsNullOrEmpty(menuID))
                        {
                            dataList.Add(menuID);
                        }
                    }
                }

                FSLogger.Info("dataList count : " + dataList.Count.ToString());
                return dataList;

            }
            catch (SqliteException ex)
            {
                FSLogger.Error(ex.Message);
            }

            FSLogger.InfoC("GetIDListByCommand End");
            return dataList;
        }

        /// <summary>
        /// Selects by id using SQL built by DBSQL and returns the first matching row parsed with
        /// the chosen field set, or null when no row matches. The loop returns on its first pass,
        /// so it acts as an if. Nothing is caught here: a SQL error reaches the caller.
        /// </summary>
        public MenuDataNode GetMenuDataViaID(string menuID, DBParseType parseType = DBParseType.Full)
        {
            lock (dbOperationSync)
            {
                using SqliteCommand cmd = new SqliteCommand(DBSQL.GetSelectItemWithMenuIDSQL(menuID), DbConnection);
                using SqliteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    return ParseNodeItems(reader, parseType);
                }
            }
            return null;
        }

        /// <summary>
        /// Checks run in this order and the first failure stops the chain: the file exists, the
        /// connection opens, the integrity check passes, the data table exists, and the table has
        /// the NeedPin column. A file whose table lacks NeedPin fails the last step, and PrepareDB
        /// then deletes it. A failure after OpenDB leaves the connection open for PrepareDB to
        /// close.
        /// </summary>
        private bool OpenAndCheckDB()
        {
            FSLogger.Info("check " + ConfigFile.DB_CACHE_FILE);
            if (!global::System.IO.File.Exists(ConfigFile.DB_CACHE_FILE))
            {
                FSLogger.Error("no db file");
                return false;
            }

            if (!OpenDB())
            {
                FSLogger.Error("OpenDB failed");
                return false;
            }

            if (!CheckDBIntegrity())
            {
                FSLogger.Error("CheckDBIntegrity failed");
                return false;
            }

            if (!VerifyTableAvailable(DBDataDefine.DB_DATALIST_TABLE))
            {
                FSLogger.Error("no table");
                return false;
            }

            if (!VerifyTableFieldAvailable(DBDataDefine.DB_DATALIST_TABLE, DBColumnName.NeedPin))
            {
                FSLogger.Error("no new field");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Assigns a new connection on the cache file path to the static field and opens it under
        /// the lock. Any exception during creation or opening is logged and turned into false.
        /// </summary>
        private bool OpenDB()
        {
            FSLogger.InfoC("[MENU PERF] OpenDB Start");
            try
            {
                lock (dbOperationSync)
                {
                    FSLogger.Debug("open");
                    DbConnection = new SqliteConnection("URI=file:" + ConfigFile.DB_CACHE_FILE);
                    DbConnection.Open();

                    FSLogger.Error($"db opened : State({DbConnection.State})");
                }

                FSLogger.InfoC("[MENU PERF] OpenDB End");
                return true;
            }
            catch(Exception ex)
            {
                FSLogger.Error(ex.ToString());
                FSLogger.InfoC("[MENU PERF] OpenDB End");

                return false;
            }
        }

        /// <summary>
        /// Tolerates repeated calls: with no connection it logs and returns, and after closing it
        /// sets the field to null so the next call takes that path. Exceptions are logged and
        /// swallowed, so callers such as PrepareDB always carry on to their next step.
        /// </summary>
        private void CloseDB()
        {
            FSLogger.InfoC("CloseDB Start");
            try
            {
                lock (dbOperationSync)
                {
                    if (DbConnection == null)
                    {
                        FSLogger.Error("no connection");
                        return;
                    }
                    DbConnection.Close();
                    DbConnection.Dispose();
                    DbConnection = null;
                }

                FSLogger.Error("close db done");
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.ToString());
            }

            FSLogger.InfoC("CloseDB End");
        }

        private bool CheckDBIntegrity()
        {
            try
            {
                FSLogger.Info("CheckDBIntegrity");
                string CheckDBIntegritySql = "PRAGMA integrity_check;";
                lock (dbOperationSync)
                {
                    using SqliteCommand cmd = new SqliteCommand(CheckDBIntegritySql, DbConnection);
                    using SqliteDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        FSLogger.Info("Result is " + reader[0]?.ToString());
                        if (reader[0]?.ToString() != "ok")
                        {
                            FSLogger.Error("- false");
                            return false;
                        }
                    }
                    FSLogger.Info("CheckDBIntegrity true");
                }
                return true;
                
            }
            catch (SqliteException ex)
            {
                FSLogger.Error(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Runs DBSQL's table-count query and treats a count above zero as present. If the query
        /// yields no row, ExecuteScalar gives null, which Convert.ToInt32 turns into 0, so the
        /// table is reported absent. Only SqliteException is turned into false.
        /// </summary>
        private bool VerifyTableAvailable(string tablename)
        {
            try
            {
                int tableCount = 0;
                using (SqliteCommand cmd = new SqliteCommand(DBSQL.GetVerifyTableSQL(tablename), DbConnection))
                {
                    tableCount = Convert.ToInt32(cmd.ExecuteScalar());
                }

                return tableCount > 0;
            }
            catch (SqliteException ex)
            {
                FSLogger.Error(ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Same pattern as VerifyTableAvailable, using DBSQL's field query: the column counts as
        /// present when the scalar is above zero, and a null result becomes 0.
        /// </summary>
        private bool VerifyTableFieldAvailable(string tablename, string fieldname)
        {
            try
            {
                int tableCount = 0;
                string sql = DBSQL.GetVerifyFieldSQL(tablename, fieldname);
                FSLogger.Info(sql);
                using (SqliteCommand cmd = new SqliteCommand(sql, DbConnection))
                {
                    tableCount = Convert.ToInt32(cmd.ExecuteScalar());
                }

                return tableCount > 0;
            }
            catch (SqliteException ex)
            {
                FSLogger.Error(ex.Message);
            }

            return false;
        }
        /// <summary>
        /// Runs DBSQL's create statement through ExecuteNoQueryCommand, which does not catch errors
        /// itself, so any failure there arrives here as an exception and becomes false.
        /// </summary>
        private bool CreateTable()
        {
            try
            {
                string createMenuDataListTableSql = DBSQL.GetCreateMenuDataListTableSQL();

                return ExecuteNoQueryCommand(createMenuDataListTableSql);
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Creates the file at the cache path, opens it as the shared connection, then creates the
        /// table; each step must succeed before the next runs. The ready-flag file is not touched
        /// here. Any exception is logged and gives false, and on failure the file and any opened
        /// connection are left in place.
        /// </summary>
        public bool CreateDBFile()
        {
            FSLogger.InfoC("[MENU PERF] CreateDBFile Start");
            try
            {
                FSLogger.Error("start creating db file.");
                SqliteConnection.CreateFile(ConfigFile.DB_CACHE_FILE);

                if (!OpenDB())
                {
                    return false;
                }

                if (!CreateTable())
                {
                    return false;
                }

                FSLogger.InfoC("CreateDBFile End");

                return true;
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.ToString());
            }

            FSLogger.InfoC("[MENU PERF] CreateDBFile End");
            return false;
        }

        /// <summary>
        /// Returns true whenever it returns at all: failures leave as exceptions for the caller,
        /// unlike the read methods, and the affected-row count is discarded.
        /// </summary>
        public bool ExecuteNoQueryCommand(string query)
        {
            lock (dbOperationSync)
            {
                using SqliteCommand cmd = new SqliteCommand(query, DbConnection);
                FSLogger.Debug("sql " + query);
                cmd.ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Builds a node from the current row. The MenuID is always read; Full, Simple and
        /// OnlyUIString add display name, help text, sequence and need-pin; Full and Simple add
        /// parent, styles, category, flags, depth and help fields; Full and OnlyUIString add value,
        /// display value and description fields; only Full adds range and group. Any other parse
        /// type gives a node with just the id. An exception, such as a column missing from the
        /// query, is logged and gives null, which the list readers skip.
        /// </summary>
        private MenuDataNode ParseNodeItems(SqliteDataReader reader, DBParseType parseType = DBParseType.Full)
        {
            try
            {
                string menuID = reader[DBColumnName.MenuID].ToString();

                FSLogger.InfoC("ParseNodeItems ID: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, menuID);
                MenuDataNode dataNode = new MenuDataNode
                {
                    strCurrentMenuID = menuID
                };

                if (parseType == DBParseType.Full || parseType == DBParseType.Simple || parseType == DBParseType.OnlyUIString)
                {
                    dataNode.strDisplayName = reader[DBColumnName.DisplayName].ToString();
                    dataNode.strHelpText = reader[DBColumnName.HelpText].ToString();

                    // TryParse sets the output to 0 when the text is null, empty or not a whole
                    // number, so "12" gives 12 and an unreadable cell gives 0 instead of throwing.
                    int.TryParse(reader[DBColumnName.Sequence]?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int seq);
                    dataNode.iSequence = seq;

                    int.TryParse(reader[DBColumnName.NeedPin]?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int needpin);
                    dataNode.iNeedPin = needpin;
                }

                if (parseType == DBParseType.Full || parseType == DBParseType.Simple)
                {
                    dataNode.strParentMenuID = reader[DBColumnName.ParentMenuID].ToString();
                    dataNode.strSelectStyle = reader[DBColumnName.SelectStyle].ToString();
                    dataNode.strCategory = reader[DBColumnName.Category].ToString();
                    dataNode.strUIStyle = reader[DBColumnName.UIStyle].ToString();

                    // The flags are stored as integers and only exactly 1 means true, so a stored
                    // 2, -1 or unreadable value gives false.
                    int.TryParse(reader[DBColumnName.Visible]?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int visible);
                    dataNode.bVisible = visible == 1;
                    
                    int.TryParse(reader[DBColumnName.DynamicVisible]?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int dynamic);
                    dataNode.bDynamicVisible = dynamic == 1;

                    int.TryParse(reader[DBColumnName.Enable]?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int enable);
                    dataNode.bEnable = enable == 1;

                    int.TryParse(reader[DBColumnName.Depth]?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int depth);
                    dataNode.depth = depth;

                    dataNode.strHelpStyle = reader[DBColumnName.HelpStyle].ToString();
                    dataNode.strHelpImagePath = reader[DBColumnName.HelpImagePath].ToString();
                }

                if (parseType == DBParseType.Full || parseType == DBParseType.OnlyUIString)
                {
                    dataNode.strItemValue = reader[DBColumnName.ItemValue].ToString();
                    dataNode.strItemDisplayValue = reader[DBColumnName.ItemDisplayValue].ToString();
                    dataNode.strDescription = reader[DBColumnName.Description].ToString();
                    dataNode.strDescriptionImage = reader[DBColumnName.DescriptionImage].ToString();
                }

                if (parseType == DBParseType.Full)
                {
                    // Range values are stored as integers scaled by 100, the reverse of
                    // PrepareInsertCMD: a stored 250 gives 2.5 and a stored -5 gives -0.05; text
                    // that isn't a whole number gives 0.0.
                    int.TryParse(reader[DBColumnName.MinValue]?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int minVal);
                    dataNode.dMinValue = minVal / 100.0;

                    int.TryParse(reader[DBColumnName.MaxValue]?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int maxVal);
                    dataNode.dMaxValue = maxVal / 100.0;

                    int.TryParse(reader[DBColumnName.StepValue]?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int stepVal);
                    dataNode.dStepValue = stepVal / 100.0;
                    
                    int.TryParse(reader[DBColumnName.GroupID]?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int group);
                    dataNode.iGroupID = group;
                }

                return dataNode;
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Runs the statements in list order inside one transaction, reusing one command by
        /// swapping its text. The commit happens only after every statement succeeds; a
        /// SqliteException rolls back all earlier statements of the list and returns false. An
        /// empty list commits nothing and returns true.
        /// </summary>
        public bool ExecuteCommandList(List<string> sqlcmds)
        {
            lock (dbOperationSync)
            {
                using (SqliteTransaction transaction = DbConnection.BeginTransaction())
                {
                    using SqliteCommand command = DbConnection.CreateCommand();
                    try
                    {
                        foreach (string cmd in sqlcmds)
                        {
                            command.CommandText = cmd;
                            // The affected-row count is only logged; a statement that matches no
                            // row is not treated as an error.
                            int updated = command.ExecuteNonQuery();
                            FSLogger.Info($"nUpdate: {updated} sql {cmd}");
                        }

                        transaction.Commit();
                        FSLogger.Info("complete");
                    }
                    catch (SqliteException ex)
                    {
                        FSLogger.Error(ex.ToString());
                        transaction.Rollback();

                        return false;
                    }
                }
         
            }
            return true;
        }

        /// <summary>
        /// Writes one node without a transaction, with PrepareCMD choosing the statement from
        /// taskType. Exceptions are not caught, so a failure reaches the caller.
        /// </summary>
        public void InsertUpdateNode(MenuDataNode dataNode, DBTaskType taskType)
        {
            lock (dbOperationSync)
            {
                using SqliteCommand command = DbConnection.CreateCommand();

                PrepareCMD(command, dataNode, taskType);

                FSLogger.Debug(">>>>>> InsertUpdateNode " + taskType.ToString() + ": " + dataNode.strCurrentMenuID);
                int nUpdate = command.ExecuteNonQuery();
                FSLogger.Debug($">>>>>> InsertUpdateNode {taskType.ToString()}: {nUpdate}");
            }
        }

        /// <summary>
        /// Writes every node in one transaction, all or nothing: any SqliteException rolls back the
        /// nodes already written and returns false. One command object is reused, with PrepareCMD
        /// setting its text again for each node. A null list throws at the first log line, before
        /// the lock is taken.
        /// </summary>
        public bool InsertUpdateNodeList(List<MenuDataNode> nodeList, DBTaskType taskType)
        {
            FSLogger.Info($"start InitData {nodeList.Count}");
            lock (dbOperationSync)
            {
                using (SqliteTransaction transaction = DbConnection.BeginTransaction())
                {
                    using SqliteCommand command = DbConnection.CreateCommand();
                    try
                    {
                        foreach (MenuDataNode dataNode in nodeList)
                        {
                            PrepareCMD(command, dataNode, taskType);

                            FSLogger.Info(">>>>>> InsertUpdateNode " + taskType.ToString() + ": " + dataNode.strCurrentMenuID);
                            int nUpdate = command.ExecuteNonQuery();
                            FSLogger.Info($">>>>>> InsertUpdateNode {taskType.ToString()}: {nUpdate}");
                        }
                        transaction.Commit();
                        FSLogger.Info("complete");
                    }
                    catch (SqliteException ex)
                    {
                        FSLogger.Error(ex.ToString());
                        transaction.Rollback();

                        return false;
                    }
                }

            }

            FSLogger.Info($"InsertUpdateNodeList {nodeList.Count} end");
            return true;
        }

        /// <summary>
        /// Insert, Replace and Update all produce the same upsert; UpdateValue and UpdateUIString
        /// produce the five-column update; any other type is only logged and leaves the command as
        /// it was.
        /// </summary>
        private void PrepareCMD(SqliteCommand command, MenuDataNode dataNode, DBTaskType taskType)
        {
            switch (taskType)
            {
                case DBTaskType.Insert:
                case DBTaskType.Replace:
                case DBTaskType.Update:
                    PrepareInsertCMD(command, dataNode);
                    break;

                case DBTaskType.UpdateValue:
                case DBTaskType.UpdateUIString:
                    PrepareUpdateDisplayCMD(command, dataNode);
                    break;

                default:
                    FSLogger.Info("not support " + taskType.ToString());
                    break;
            }
        }

        /// <summary>
        /// Sets display name, item value, displayed value, help text and description on the row
        /// whose MenuID matches. If no row matches, nothing changes and nothing is inserted. Values
        /// are bound as named parameters instead of being placed in the SQL text.
        /// </summary>
        private void PrepareUpdateDisplayCMD(SqliteCommand command, MenuDataNode dataNode)
        {
            command.CommandText = $"UPDATE {DBDataDefine.DB_DATALIST_TABLE} SET {DBColumnName.DisplayName}= @{DBColumnName.DisplayName}" +
                $",{DBColumnName.ItemValue}= @{DBColumnName.ItemValue}" +
                $",{DBColumnName.ItemDisplayValue}= @{DBColumnName.ItemDisplayValue}" +
                $",{DBColumnName.HelpText}= @{DBColumnName.HelpText}" +
                $",{DBColumnName.Description}= @{DBColumnName.Description}" +
                $" WHERE {DBColumnName.MenuID} = @{DBColumnName.MenuID};";

            command.Parameters.AddWithValue("@" + DBColumnName.DisplayName, dataNode.strDisplayName);
            command.Parameters.AddWithValue("@" + DBColumnName.ItemValue, dataNode.strItemValue);
            command.Parameters.AddWithValue("@" + DBColumnName.ItemDisplayValue, dataNode.strItemDisplayValue);
            command.Parameters.AddWithValue("@" + DBColumnName.HelpText, dataNode.strHelpText);
            command.Parameters.AddWithValue("@" + DBColumnName.Description, dataNode.strDescription);
            command.Parameters.AddWithValue("@" + DBColumnName.MenuID, dataNode.strCurrentMenuID);

            command.Prepare();
        }

        /// <summary>
        /// Builds an upsert keyed on MenuID: a new id inserts a full row, and an existing id has
        /// every other column overwritten with the node's values. SQLite requires a unique
        /// constraint or index on MenuID for the ON CONFLICT target, otherwise the statement fails.
        /// Booleans are stored as 1 or 0, matching the equals-1 test in ParseNodeItems.
        /// </summary>
        private void PrepareInsertCMD(SqliteCommand command, MenuDataNode dataNode)
        {
            command.CommandText = $"INSERT INTO {DBDataDefine.DB_DATALIST_TABLE} ({DBColumnName.MenuID}, " +
                $"{DBColumnName.ParentMenuID}, {DBColumnName.DisplayName}, {DBColumnName.Visible}, " +
                $"{DBColumnName.UIStyle}, {DBColumnName.SelectStyle}, {DBColumnName.Description}, " +
                $"{DBColumnName.ItemValue}, {DBColumnName.ItemDisplayValue}, {DBColumnName.DynamicVisible}, {DBColumnName.Enable}, " +
                $"{DBColumnName.Depth}, {DBColumnName.HelpStyle}, {DBColumnName.HelpText}, {DBColumnName.HelpImagePath}, " +
                $"{DBColumnName.MinValue}, {DBColumnName.MaxValue}, {DBColumnName.StepValue}, "+
                $"{DBColumnName.GroupID}, {DBColumnName.Category}, {DBColumnName.Sequence}, {DBColumnName.NeedPin}, {DBColumnName.DescriptionImage})" +
                $" VALUES (@{DBColumnName.MenuID}, @{DBColumnName.ParentMenuID}, @{DBColumnName.DisplayName}, @{DBColumnName.Visible}, " +
                $"@{DBColumnName.UIStyle}, @{DBColumnName.SelectStyle}, @{DBColumnName.Description}, " +
                $"@{DBColumnName.ItemValue}, @{DBColumnName.ItemDisplayValue}, @{DBColumnName.DynamicVisible}, @{DBColumnName.Enable}, " +
                $"@{DBColumnName.Depth}, @{DBColumnName.HelpStyle}, @{DBColumnName.HelpText}, @{DBColumnName.HelpImagePath}, " +
                $"@{DBColumnName.MinValue}, @{DBColumnName.MaxValue}, @{DBColumnName.StepValue}, " +
                $"@{DBColumnName.GroupID}, @{DBColumnName.Category}, @{DBColumnName.Sequence}, @{DBColumnName.NeedPin}, @{DBColumnName.DescriptionImage})" +
                $" ON CONFLICT(MenuID) DO UPDATE SET {DBColumnName.ParentMenuID} = @{DBColumnName.ParentMenuID}" +
                $",{DBColumnName.DisplayName}= @{DBColumnName.DisplayName}" +
                $",{DBColumnName.Visible}= @{DBColumnName.Visible}" +
                $",{DBColumnName.UIStyle}= @{DBColumnName.UIStyle}" +
                $",{DBColumnName.SelectStyle}= @{DBColumnName.SelectStyle}" +
                $",{DBColumnName.Description}= @{DBColumnName.Description}" +
                $",{DBColumnName.ItemValue}= @{DBColumnName.ItemValue}" +
                $",{DBColumnName.ItemDisplayValue}= @{DBColumnName.ItemDisplayValue}" +
                $",{DBColumnName.DynamicVisible}= @{DBColumnName.DynamicVisible}" +
                $",{DBColumnName.Enable}= @{DBColumnName.Enable}" +
                $",{DBColumnName.Depth}= @{DBColumnName.Depth}" +
                $",{DBColumnName.HelpStyle}= @{DBColumnName.HelpStyle}" +
                $",{DBColumnName.HelpText}= @{DBColumnName.HelpText}" +
                $",{DBColumnName.HelpImagePath}= @{DBColumnName.HelpImagePath}" +
                $",{DBColumnName.MinValue}= @{DBColumnName.MinValue}" +
                $",{DBColumnName.MaxValue}= @{DBColumnName.MaxValue}" +
                $",{DBColumnName.StepValue}= @{DBColumnName.StepValue}" +
                $",{DBColumnName.GroupID}= @{DBColumnName.GroupID}" +
                $",{DBColumnName.Category}= @{DBColumnName.Category}" +
                $",{DBColumnName.Sequence}= @{DBColumnName.Sequence}" +
                $",{DBColumnName.NeedPin}= @{DBColumnName.NeedPin}" +
                $",{DBColumnName.DescriptionImage} = @{DBColumnName.DescriptionImage};";

            command.Parameters.AddWithValue("@" + DBColumnName.MenuID, dataNode.strCurrentMenuID);
            command.Parameters.AddWithValue("@" + DBColumnName.ParentMenuID, dataNode.strParentMenuID);
            command.Parameters.AddWithValue("@" + DBColumnName.DisplayName, dataNode.strDisplayName);
            command.Parameters.AddWithValue("@" + DBColumnName.Visible, dataNode.bVisible ? 1:0);
            command.Parameters.AddWithValue("@" + DBColumnName.UIStyle, dataNode.strUIStyle);
            command.Parameters.AddWithValue("@" + DBColumnName.SelectStyle, dataNode.strSelectStyle);
            command.Parameters.AddWithValue("@" + DBColumnName.Description, dataNode.strDescription);
            command.Parameters.AddWithValue("@" + DBColumnName.ItemValue, dataNode.strItemValue);
            command.Parameters.AddWithValue("@" + DBColumnName.ItemDisplayValue, dataNode.strItemDisplayValue);
            command.Parameters.AddWithValue("@" + DBColumnName.DynamicVisible, dataNode.bDynamicVisible ? 1 : 0);
            command.Parameters.AddWithValue("@" + DBColumnName.Enable, dataNode.bEnable ? 1 : 0);
            command.Parameters.AddWithValue("@" + DBColumnName.Depth, dataNode.depth);
            command.Parameters.AddWithValue("@" + DBColumnName.HelpStyle, dataNode.strHelpStyle);
            command.Parameters.AddWithValue("@" + DBColumnName.HelpText, dataNode.strHelpText);
            command.Parameters.AddWithValue("@" + DBColumnName.HelpImagePath, dataNode.strHelpImagePath);
            // The int cast truncates toward zero after scaling by 100: 2.5 gives 250, 0.333 gives
            // 33 and -0.057 gives -5, so digits after the second decimal are lost when the value
            // is read back.
            command.Parameters.AddWithValue("@" + DBColumnName.MinValue, (int)(dataNode.dMinValue * 100));
            command.Parameters.AddWithValue("@" + DBColumnName.MaxValue, (int)(dataNode.dMaxValue * 100));
            command.Parameters.AddWithValue("@" + DBColumnName.StepValue, (int)(dataNode.dStepValue * 100));
            command.Parameters.AddWithValue("@" + DBColumnName.GroupID, dataNode.iGroupID);
            command.Parameters.AddWithValue("@" + DBColumnName.Category, dataNode.strCategory);
            command.Parameters.AddWithValue("@" + DBColumnName.Sequence, dataNode.iSequence);
            command.Parameters.AddWithValue("@" + DBColumnName.NeedPin, dataNode.iNeedPin);

            command.Parameters.AddWithValue("@" + DBColumnName.DescriptionImage, dataNode.strDescriptionImage);

            command.Prepare();
        }
    }
}
