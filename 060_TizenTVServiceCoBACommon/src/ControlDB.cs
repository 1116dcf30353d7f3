/*
 * Provides generic SQLite access to a table named after the type T, with an optional in-memory
 * cache of its rows. Static state is kept separately for each closed type T: the list of
 * initialized database paths, which makes sure table creation runs at most once per path, and a
 * lazily built default instance. Each instance may hold a ControlDBCache; reads go to the cache
 * when it exists, and writes change the database first and then mirror the change into the cache.
 * Query text is built by string composition and run through a SQLiteCommand on the connection that
 * handler.Handle() returns. Insert, update and delete by UID are retried, with up to six attempts
 * in all.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;

using SQLite;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Because the static fields belong to each closed generic type, ControlDB&lt;A&gt; and
    /// ControlDB&lt;B&gt; track initialization separately even for the same CCDB.PATH.
    /// </summary>
    public class ControlDB<T> where T : TableBase, new()
    {
        /// <summary>
        /// Holds the paths already passed to Initialize for this T. Once a path is here, Initialize
        /// returns early for it, even when bForceCreateTable is true.
        /// </summary>
        private static List<string> initializedPath = new List<string>();
        /// <summary>
        /// A null value means caching is off, and Get, List and the other readers then query the
        /// database.
        /// </summary>
        private ControlDBCache<T> dbCache = null;

        /// <summary>
        /// Lazy&lt;T&gt; with its default settings builds the value once, on first access of Value,
        /// using CreateInstanceOfT.
        /// </summary>
        private static readonly Lazy<ControlDB<T>> instance = new Lazy<ControlDB<T>>(() => CreateInstanceOfT());
        /*
         * bForceCreateTable: DB 파일 손상 등 예기치 않은 경우 테이블의 재생성을 보장한다.
         * */
        public ControlDB(bool bCache = false, bool bForceCreateTable = false)
        {
            FSLogger.InfoC("[START][Cache({0})][Force CreateTable({1})] ControlDB({2}): {3}",
                bCache ? "T" : "F", bForceCreateTable ? "T" : "F", typeof(T).Name, CCDB.PATH);

            // Table setup runs before any cache exists. With bCache true the cache starts empty
            // and is filled only by LoadAllCaches or EnableCache, while Get and List read only
            // from it.
            ControlDB<T>.Initialize(bForceCreateTable);

            if (bCache)
            {
                this.dbCache = new ControlDBCache<T>();
            }

            FSLogger.InfoC("[END][Cache({0})][Force CreateTable({1})] ControlDB({2}): {3}",
                bCache ? "T" : "F", bForceCreateTable ? "T" : "F", typeof(T).Name, CCDB.PATH);
        }

        public static void CreateTable()
        {
            // Opens a separate connection just for table creation, and the using block disposes
            // it. This runs independently of any ControlDBHandler.
            using (SQLite.SQLiteConnection conn = new SQLite.SQLiteConnection(CCDB.PATH, true))
            {
                var result = conn.CreateTable<T>();
                // The CreateTable<T> result is logged only by its enum name, so callers learn
                // nothing about whether the table was created or already existed.
                FSLogger.InfoC("[{0}] CreateTable: {1}, {2}", typeof(T).Name, FSLogger.GetEnumName(result), CCDB.PATH);
            }
        }

        public static void Initialize(bool bForceCreateTable = false)
        {
            FSLogger.InfoC("[START {0}][Force CreateTable({1})] Initialize CreateDB: {2}",
                typeof(T).Name, bForceCreateTable ? "T" : "F", CCDB.PATH);

            // A second call for the same path, for example from CreateInstanceOfT followed by the
            // constructor, stops here.
            if (ControlDB<T>.initializedPath.Contains(CCDB.PATH))
            {
                FSLogger.InfoC("[END {0}][Force CreateTable({1})] CreateDB is already initialized: {2}",
                    typeof(T).Name, bForceCreateTable ? "T" : "F", CCDB.PATH);

                return;
            }

            // The path is recorded before any table work, so a later call for this path returns
            // early even if the creation below throws.
            ControlDB<T>.initializedPath.Add(CCDB.PATH);

            if (bForceCreateTable)
            {
                ControlDB<T>.CreateTable();
            }
            else
            {
                FileInfo fileInfo = new FileInfo(CCDB.PATH);
                // Without forcing, the table is created only when the file is missing or has zero
                // length. A non-empty file is assumed to hold the table, and ExecuteQuery treats a
                // missing table as no rows.
                if (fileInfo.Exists == false || fileInfo.Length == 0)
                {
                    FSLogger.InfoC("[{0}][Force CreateTable({1})] No DB File({2})",
                        typeof(T).Name, bForceCreateTable ? "T" : "F", CCDB.PATH);
                    ControlDB<T>.CreateTable();
                }
                else
                {
                    FSLogger.InfoC("[{0}][Force CreateTable({1})] DB exist({3}). Skip CreateTable: {2}",
                        typeof(T).Name, bForceCreateTable ? "T" : "F", CCDB.PATH, fileInfo.Length);
                }
            }

            FSLogger.InfoC("[END {0}][Force CreateTable({1})] Initialized CreateDB: {2}",
                typeof(T).Name, bForceCreateTable ? "T" : "F", CCDB.PATH);
        }

        private static ControlDB<T> CreateInstanceOfT()
        {
            // The constructor called next runs Initialize again, and that second call returns
            // early because the path is already recorded.
            ControlDB<T>.Initialize();

            // This calls the public constructor with its defaults, which are no cache and no
            // forced creation.
            return new ControlDB<T>();
        }

        public bool HasCache() { return this.dbCache != null; }

        /// <summary>
        /// An existing cache is emptied rather than replaced, and then every row of the table is
        /// loaded into it through the supplied handler.
        /// </summary>
        public void EnableCache(ControlDBHandler handler)
        {
            if (this.dbCache == null)
            {
                this.dbCache = new ControlDBCache<T>();

            }
            else
            {
                this.dbCache.ClearCache();
                FSLogger.DebugC("[SQLiteDB({0}) Debug] Cache is cleared", typeof(T).Name);
            }

            LoadAllCaches(handler);

            FSLogger.InfoC("[SQLiteDB({0}) Info] Cache is enabled", typeof(T).Name);
        }

        /// <summary>
        /// After this, every read goes to the database until EnableCache is called again.
        /// </summary>
        public void DisableCache()
        {
            if (this.dbCache != null)
            {
                this.dbCache.ClearCache();
                this.dbCache = null;
                FSLogger.DebugC("[SQLiteDB({0}) Debug] Cache is cleared", typeof(T).Name);
            }

            FSLogger.InfoC("[SQLiteDB({0}) Info] Cache is disabled", typeof(T).Name);
        }

        /// <summary>
        /// AddCaches adds to whatever the cache already holds, so a full refresh needs a ClearCache
        /// first, which ReloadAllCaches does.
        /// </summary>
        public void LoadAllCaches(ControlDBHandler handler)
        {
            if (this.dbCache == null)
            {
                FSLogger.ErrorC("[SQLiteDB({0}) Error] LoadAllCaches is failed", typeof(T).Name);
                return;
            }
            using (var checkTime = new CheckTime($"LoadAllCaches {typeof(T).Name}"))
            {

                // When the table does not exist, ExecuteQuery returns an empty list, so the cache
                // is left empty instead of the call throwing.
                this.dbCache.AddCaches(this.ExecuteQuery(handler, this.GetQueryString()));

            }
        }

        public void ReloadAllCaches(ControlDBHandler handler)
        {
            if (this.dbCache == null)
            {
                FSLogger.ErrorC("[SQLiteDB({0}) Error] ReloadAllCaches is failed", typeof(T).Name);
                return;
            }

            // Clearing before the load keeps rows that were removed from the database from staying
            // in the cache.
            this.dbCache.ClearCache();

            LoadAllCaches(handler);

            FSLogger.InfoC("[SQLiteDB({0}) Info] Cache is reloaed", typeof(T).Name);
        }

        public void ClearCache()
        {
            if (this.dbCache == null)
            {
                FSLogger.ErrorC("[SQLiteDB({0}) Error] ClearCache is failed", typeof(T).Name);
                return;
            }

            this.dbCache.ClearCache();
            FSLogger.InfoC("[SQLiteDB({0}) Info] Cache is cleared", typeof(T).Name);
        }

        public string GetQueryString()
        {
            // For a T named Foo this yields SELECT * FROM Foo. Every query builder below starts
            // from the type name in the same way.
            return "SELECT * FROM " + typeof(T).Name;
        }

        public string GetQueryStringWithTable(string tableName)
        {
            return "SELECT * FROM " + tableName;
        }

        public string GetQueryString(int id)
        {
            // The id is written inside double quotes, so GetQueryString(5) yields SELECT * FROM
            // Foo Where UID="5".
            return this.GetQueryString() + $" Where UID=\"{id}\"";
        }

        public string GetQueryStringWithTable(string tableName, int id)
        {
            return this.GetQueryStringWithTable(tableName) + $" Where UID=\"{id}\"";
        }

        public string GetQueryStringWithTable(string tableName, string id)
        {
            // Embedded double quotes are doubled. A null id concatenates as nothing and produces
            // Where UID="".
            return this.GetQueryStringWithTable(tableName) + " Where UID=\"" + id?.Replace("\"", "\"\"") + "\"";
        }

        public string GetQueryString(string key, string value)
        {
            // The key is inserted as given and only the value is quoted; key name with value a"b
            // gives Where name="a""b".
            return this.GetQueryString() + $" Where {key}=\"{value?.Replace("\"", "\"\"")}\"";
        }

        public string GetQueryString(string key, int value)
        {
            // An integer value is written unquoted, for example Where UID=5.
            return this.GetQueryString() + $" Where {key}={value}";
        }

        public string GetWhereInQueryString(string key, string values)
        {
            // The values text is inserted exactly as given, so the caller supplies the
            // comma-separated list, for example "1, 2" giving Where UID IN(1, 2).
            return this.GetQueryString() + $" Where {key} IN({values})";
        }

        public string GetJoinQueryString(string joinTableName)
        {
            // Selects rows of T whose entityUID equals a UID in the join table. With T Foo and
            // table Bar this gives SELECT Foo.* FROM Foo INNER JOIN (SELECT * FROM Bar) AS
            // tmpJoinTable ON Foo.entityUID = tmpJoinTable.UID.
            return $"SELECT {typeof(T).Name}.* FROM {typeof(T).Name} "
                + $"INNER JOIN (SELECT * FROM {joinTableName}) AS tmpJoinTable "
                + "ON " + $"{typeof(T).Name}.entityUID" + " = " + "tmpJoinTable.UID";
        }

        public string GetJoinQueryString(string joinTableName, string key, string value)
        {
            // The value is placed in the inner WHERE without quotes, so it must already be valid
            // SQL text.
            return $"SELECT {typeof(T).Name}.* FROM {typeof(T).Name} "
                + $"INNER JOIN (SELECT * FROM {joinTableName} WHERE {key} = {value}) AS tmpJoinTable "
                + "ON " + $"{typeof(T).Name}.entityUID" + " = " + "tmpJoinTable.UID";
        }

        public string GetJoinQueryString(string joinTableName, string key, int value)
        {
            return $"SELECT {typeof(T).Name}.* FROM {typeof(T).Name} "
                + $"INNER JOIN (SELECT * FROM {joinTableName} WHERE {key} = {value}) AS tmpJoinTable "
                + "ON " + $"{typeof(T).Name}.entityUID" + " = " + "tmpJoinTable.UID";
        }

        public string GetDeleteQueryString()
        {
            // Used without a WHERE clause, this deletes every row of the table.
            return "DELETE FROM " + typeof(T).Name;
        }

        public string GetDeleteQueryString(string key, string value)
        {
            // Quotes the value and doubles embedded quotes, in the same way as the matching SELECT
            // builder.
            return this.GetDeleteQueryString() + $" WHERE {key}=\"{value?.Replace("\"", "\"\"")}\"";
        }

        public string GetDeleteQueryString(string key, int value)
        {
            return this.GetDeleteQueryString() + $" WHERE {key}={value}";
        }

        public string GetDeleteWhereInQueryString(string key, string values)
        {
            return this.GetDeleteQueryString() + $" Where {key} IN({values})";
        }

        /// <summary>
        /// Maps each result row to a new T. A missing table gives an empty list, other SQLite
        /// errors are logged and rethrown, and exceptions of other types pass through unlogged.
        /// </summary>
        public List<T> ExecuteQuery(ControlDBHandler handler, string sqlCommandText)
        {
            try
            {
                var sqlCmd = new SQLite.SQLiteCommand(handler.Handle())
                {
                    CommandText = sqlCommandText
                };
                FSLogger.DebugC("{0}", sqlCmd.CommandText);

                return sqlCmd.ExecuteQuery<T>();
            }
            catch(SQLiteException ex)
            {
                FSLogger.ErrorC("Exception occur : {0}", ex.Message);
                FSLogger.ErrorC("During execute : {0}", sqlCommandText);

                // no such table: XXX - XXX is table name
                if( ex.Result == SQLite3.Result.Error && ex.Message.Contains("no such table"))
                {
                    return new List<T>();
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Returns the affected row count and never touches the cache, so callers that delete
        /// through it evict cache entries themselves.
        /// </summary>
        public int ExecuteNonQuery(ControlDBHandler handler, string sqlCommandText)
        {
            var sqlCmd = new SQLite.SQLiteCommand(handler.Handle())
            {
                CommandText = sqlCommandText
            };
            FSLogger.DebugC("ExecuteNonQuery SqlCommandText:{0}", sqlCmd.CommandText);
            return sqlCmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts a T built with its parameterless constructor. The returned UID is read from data
        /// after Insert, so it reflects whatever Insert wrote back to the object.
        /// </summary>
        public int Alloc(ControlDBHandler handler)
        {
            using (new CheckTime("Alloc"))
            {

                T data = new T();

                int result = 0;
                // Each failure sets result to -1 to keep looping. retryCount goes 0 to 6 across
                // six failures, and the sixth failure, where 6 > 5, rethrows, so there are at most
                // six attempts with 10 ms sleeps between them.
                int retryCount = 0;
                do
                {
                    try
                    {
                        result = handler.Handle().Insert(data);
                    }
                    catch (Exception e)
                    {
                        result = -1;
                        FSLogger.ErrorC("Exception : {0} Retry : {1}", e.Message, retryCount++);
                        if (retryCount > 5)
                            throw e;
                        global::System.Threading.Thread.Sleep(10);
                    }

                } while (result <= -1);

                // The cache gets the row only after the insert has succeeded.
                this.dbCache?.AddCache(data);

                return data.UID;

            }
        }

        /// <summary>
        /// Works like the parameterless Alloc but inserts the caller's object, which is the same
        /// instance then added to the cache.
        /// </summary>
        public int Alloc(ControlDBHandler handler, T data)
        {
            using (new CheckTime("Alloc with T (" + typeof(T).Name+")"))
            {

                int result = 0;
                int retryCount = 0;
                do
                {
                    try
                    {
                        result = handler.Handle().Insert(data);
                    }
                    catch (Exception e)
                    {
                        result = -1;
                        FSLogger.ErrorC("Exception : {0} Retry : {1}", e.Message, retryCount++);
                        if (retryCount > 5)
                            throw e;
                        global::System.Threading.Thread.Sleep(10);
                    }

                } while (result <= -1);

                this.dbCache?.AddCache(data);

                return data.UID;

            }
        }
        /// <summary>
        /// Uses the same six-attempt retry as Alloc. An update that matches no row returns 0, which
        /// ends the loop, and the cache is still updated afterwards.
        /// </summary>
        public void Update(ControlDBHandler handler, T data)
        {
            using (new CheckTime($"[{typeof(T).Name}] UID ({data.UID})"))
            {
                int result = 0;
                int retryCount = 0;
                do
                {
                    try
                    {
                        result = handler.Handle().Update(data);

                    }
                    catch (Exception e)
                    {
                        result = -1;
                        FSLogger.ErrorC("Exception : {0} Retry : {1}", e.Message, retryCount++);
                        if (retryCount > 5)
                            throw e;
                        global::System.Threading.Thread.Sleep(10);
                    }

                } while (result <= -1);

                FSLogger.DebugC($"[ControlDB Debug] [T ({typeof(T).Name})] Updated Data Count ({result})");

            }

            this.dbCache?.UpdateCache(data);
        }

        /// <summary>
        /// Convert.ToInt32 throws FormatException for non-numeric text and turns null into 0.
        /// </summary>
        public bool Delete(ControlDBHandler handler, string id)
        {
            return this.Delete(handler, Convert.ToInt32(id));
        }

        /// <summary>
        /// Deletes by primary key with the same six-attempt retry. The cache entry is evicted and
        /// true is returned only when at least one row was removed.
        /// </summary>
        public bool Delete(ControlDBHandler handler, int id)
        {
            int result = 0;
            int retryCount = 0;
            using (new CheckTime($"[ControlDB Perf] [T ({typeof(T).Name})] Delete: UID ({id})"))
            {
                do
                {
                    try
                    {
                        // DB로부터 Data을 삭제한다.
                        result = handler.Handle().Delete<T>(id);
                    }
                    catch (Exception e)
                    {
                        result = -1;
                        FSLogger.ErrorC("Exception : {0} Retry : {1}", e.Message, retryCount++);
                        if (retryCount > 5)
                            throw e;
                        global::System.Threading.Thread.Sleep(10);
                    }

                } while (result <= -1);

                FSLogger.DebugC($"[ControlDB Debug] [T ({typeof(T).Name})] Deleted Data Count ({result})");
            }

            if (result > 0)
                dbCache?.DeleteCache(id);

            return result > 0;
        }

        /// <summary>
        /// The value is parsed as an integer, so only numeric values can be used here.
        /// </summary>
        public int Delete(ControlDBHandler handler, string key, string value)
        {
            return Delete(handler, key, Convert.ToInt32(value));
        }

        public int Delete(ControlDBHandler handler, string key, int value)
        {
            // The matching rows are fetched first, from the cache when it exists, to know which
            // entries to evict. With nothing found, no DELETE is executed.
            List<T> list = this.List(handler, key, value);

            FSLogger.DebugC($"[ControlDB Debug] [T ({typeof(T).Name})] Delete Table Data Count ({(list == null ? 0 : list.Count)})");
            if (list == null || list.Count == 0)
            {
                FSLogger.ErrorC($"[ControlDB Error] [T ({typeof(T).Name})] There are no datas to delete: Key ({key}) / Value ({value})");
                return 0;
            }

            using (new CheckTime($"[ControlDB Perf] [T ({typeof(T).Name})] Delete: Key ({key}) / Value ({value})"))
            {
                // Deletes with an unquoted integer comparison, key=5, while List may have matched
                // through the cache or through a quoted comparison.
                int deleted = ExecuteNonQuery(handler, GetDeleteQueryString(key, value));
                // A count mismatch is reported through FSLogger.Exception but not thrown. With 3
                // listed and 2 deleted, the cache still evicts 3 and the method returns 3.
                if (deleted != list.Count)
                {
                    FSLogger.Exception(new Exception($"[ControlDB Exception] [T ({typeof(T).Name})] Invalid DB Data!!! Delete DB Items ({deleted}) != Table Data Count ({list.Count})"));
                }
                else
                {
                    FSLogger.DebugC($"[ControlDB Debug] [T ({typeof(T).Name})] ExecuteNonQuery: Deleted Count ({deleted})");
                }
            }

            dbCache?.DeleteCaches(list);

            // The return value is the number of rows listed, not the count the DELETE reported.
            return list.Count;
        }

        public int DeleteList(ControlDBHandler handler, string key, string values)
        {
            string deleteQueryStr;
            int deletedCount;

            using (new CheckTime($"[ControlDB Perf] [T ({typeof(T).Name})] Delete: Key ({key}) / Values ({values})"))
            {
                deleteQueryStr = GetDeleteWhereInQueryString(key, values);
                // The database delete runs before any cache check, so the rows are gone even when
                // the branch below returns 0.
                deletedCount = ExecuteNonQuery(handler, deleteQueryStr);

                if (dbCache != null)
                {
                    // Splits the same text that went into IN(...) on commas and trims each part;
                    // "1, 2" becomes 1 and 2.
                    string[] valueList = new List<string>(values.Split(",")).ConvertAll(x => x.Trim()).ToArray();
                    var cacheList = dbCache.GetCacheListByList(key, valueList);
                    // When the cache has no match or a different number of rows than were deleted,
                    // the method returns 0 and leaves the cache unchanged.
                    if (cacheList == null || deletedCount != cacheList.Count)
                    {
                        FSLogger.Exception(new Exception($"[ControlDB Exception] [T ({typeof(T).Name})] Invalid DB Data!!! Delete DB Items ({deletedCount}) != Cache Data Count ({cacheList?.Count})"));
                        return 0;
                    }

                    dbCache.DeleteCaches(cacheList);
                }

                FSLogger.InfoC($"[ControlDB Debug][T ({typeof(T).Name})] Deleted Data Count({deletedCount}), Query({deleteQueryStr})");
            }

            return deletedCount;
        }

        /// <summary>
        /// With a cache, the result comes only from GetCache and the database is not queried.
        /// Without one, the first row whose UID matches is returned, or null when there is none.
        /// </summary>
        public T Get(ControlDBHandler handler, int id)
        {
            using (new CheckTime($"{id}"))
            {
                if (this.dbCache != null)
                {
                    FSLogger.DebugC("[DB Cache - {0}] Get(): UID({1})", typeof(T).Name, id);
                    return this.dbCache.GetCache(id);
                }

                var list = this.ExecuteQuery(handler, this.GetQueryString(id));
                if (list == null || list?.Count == 0)
                {
                    return default(T);
                }

                FSLogger.DebugC("[DB Query - {0}] DataCount({1})", typeof(T).Name, list.Count);
                return list[0];

            }
        }

        /// <summary>
        /// With a cache, key and value are passed to it unchanged. Without one, an empty or null
        /// key selects the whole table and value is ignored.
        /// </summary>
        public List<T> List(ControlDBHandler handler, string key, string value)
        {
            using (new CheckTime($"[{typeof(T).Name}] Key({key}), Value({value})"))
            {
                if (this.dbCache != null)
                {
                    FSLogger.DebugC("[DB Cache - {0}] List(): Key({1}), Value({2})", typeof(T).Name, key, value);
                    return this.dbCache.GetCacheList(key, value);
                }

                string queryStr;
                if (String.IsNullOrEmpty(key))
                {
                    queryStr = GetQueryString();
                }
                else
                {
                    queryStr = GetQueryString(key, value);
                }
                return ExecuteQuery(handler, queryStr);
            }
        }

        public List<T> List(ControlDBHandler handler, string key, int value)
        {
            // The integer becomes text, so the database path compares it quoted, as key="5".
            return List(handler, key, value.ToString());
        }

        public List<T> JoinList(ControlDBHandler handler, string joinTableName, string key, string value)
        {
            return JoinList(handler, joinTableName, key, Convert.ToInt32(value));
        }

        //새로운 컬럼을 요청할 시 UID뿐만 아니라 컬럼 명을 추가하여 조회한다.
        public List<T> JoinList(ControlDBHandler handler, string joinTableName, string key, int value)
        {
            // Always queries the database. A present cache is only logged at error level and is
            // neither read nor updated.
            using (new CheckTime($"[SQLiteDB({typeof(T).Name}) CheckTime] Join Table Name ({joinTableName}) / Key ({key}) / Value ({value})"))
            {
                if (this.dbCache != null)
                {
                    FSLogger.ErrorC($"[SQLiteDB ({ typeof(T).Name}) Exception] Join Table Name ({joinTableName}) / Key ({key}) / Value ({value})");
                }

                string queryStr;
                // An empty key joins against the whole other table and ignores value.
                if (String.IsNullOrEmpty(key))
                {
                    queryStr = GetJoinQueryString(joinTableName);
                }
                else
                {
                    queryStr = GetJoinQueryString(joinTableName, key, value);
                }

                FSLogger.DebugC("[SQLiteDB({0}) Debug] Join List: SQL Command ({1})", typeof(T).Name, queryStr);
                return ExecuteQuery(handler, queryStr);
            }
        }

        public List<T> JoinList(ControlDBHandler handler, string uidList)
        {
            using (new CheckTime($"[SQLiteDB({typeof(T).Name}) CheckTime] UIDList({uidList})"))
            {
                if (uidList is null || uidList.Length == 0) //'=='는 인자의 타입에 따라 참조 또는 값의 동등성을 확인, String class는 == 오버로딩을 통해 값의 동등성을 확인한다.
                {
                    FSLogger.InfoC($"[SQLiteDB ({typeof(T).Name})] Empty UIDList");
                    return new List<T>();
                }

                // Splits UIDs on underscores, for example "3_7_9" into 3, 7 and 9.
                string[] idList = uidList.Split('_');
                if (idList == null || idList.Length == 0)
                {
                    FSLogger.ErrorC($"[SQLiteDB ({typeof(T).Name}) Exception] Invalid UIDList({uidList})");
                    return new List<T>();
                }

                // The lookup is by entityUID, not UID, against the cache, so without the cache
                // this overload returns an empty list.
                var tList = dbCache?.GetCacheListByList("entityUID", idList);
                if (tList == null || tList.Count == 0)
                {
                    FSLogger.ErrorC($"[SQLiteDB ({typeof(T).Name})][Split ListCount({idList.Length})]");
                    return new List<T>();
                }

                return tList;
            }

        }

        /// <summary>
        /// Returns the rows matching key and value, reordered to follow the underscore-separated
        /// UIDs in childList. Rows not named there are dropped, UIDs with no row are logged and
        /// skipped, and a UID repeated in childList adds its row twice.
        /// </summary>
        public List<T> SortedList(ControlDBHandler handler, string key, int value, string childList)
        {
            List<T> list = new List<T>();

            if (childList is null || childList.Length == 0)
            {
                FSLogger.InfoC("[SQLiteDB ({0}) Info] Empty Child List: Key({1}), Value({2})", typeof(T).Name, key, value);
                return list;
            }

            FSLogger.InfoC("[DB Cache - {0}] {1}: Key({2}), Value({3})", typeof(T).Name, childList, key, value);
            string[] uidList = childList.Split('_');
            if (uidList is null || uidList.Length == 0)
            {
                FSLogger.ErrorC("[SQLiteDB ({0}) Exception] Invalid Child List: Key({1}), Value({2}), Child List({3})", typeof(T).Name, key, value, childList);
                return list;
            }

            using (new CheckTime())
            {
                // This lookup goes through List, so it uses the cache when one exists.
                List<T> tList = this.List(handler, key, value);
                if (tList == null || tList.Count == 0)
                {
                    FSLogger.ErrorC("[SQLiteDB ({0}) Info] [Split List Count ({1})] There are no datas in DB: Key({2}), Value({3})", typeof(T).Name, uidList.Length, key, value);
                    return list;
                }

                foreach (string uid in uidList)
                {
                    // Matching compares the UID as text, so the token 07 does not match UID 7.
                    T data = tList.Find(delegate (T o) { return o.UID.ToString() == uid; });
                    if (data == null)
                    {
                        FSLogger.ErrorC("[Exception] [SQLiteDB ({0}) Info] [Split List Count ({1})] Can not find data in DB: UID({2}), Key({3}), Value({4})", typeof(T).Name, uidList.Length, uid, key, value);
                        FSLogger.Exception(new Exception("SortedList: Can not find data in DB"));
                    }
                    else
                        list.Add(data);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the rows for the count UIDs of childList starting at index start, in that order.
        /// Any inconsistency gives an empty list rather than a partial one.
        /// </summary>
        public List<T> RangeSortedList(ControlDBHandler handler, int start, int count, string childList)
        {
            List<T> list = new List<T>();

            if (start < 0 || count < 1)
            {
                FSLogger.InfoC("[SQLiteDB ({0})] Invalid Range: Start({1}), Count({2})", typeof(T).Name, start, count);
                return list;
            }

            if (childList is null || childList.Length == 0)
            {
                FSLogger.InfoC("[SQLiteDB ({0})] Empty Child List: Start({1}), Count({2})", typeof(T).Name, start, count);
                return list;
            }

            string[] uidList = childList.Split('_');
            if (uidList is null || uidList.Length == 0)
            {
                FSLogger.ErrorC("[SQLiteDB ({0}) Exception] Invalid Child List: Start({1}), Count({2}), ChildList({3})", typeof(T).Name, start, count, childList);
                return list;
            }
            else if ((start + count) > uidList.Length)
            {
                FSLogger.ErrorC("[SQLiteDB ({0}) Exception] Invalid Child List: Start({1}), Count({2}), Split ListCount({3})", typeof(T).Name, start, count, uidList.Length);
                return list;
            }

            string[] rangeChildList = new string[count];
            // Copies the chosen range; the example above gives 8 and 15.
            Array.Copy(uidList, start, rangeChildList, 0, count);

            FSLogger.ErrorC("[SQLiteDB ({0})] rangeChildList Count({1}), ChildList({2}), Start({3}), Count({4})", typeof(T).Name, rangeChildList.Length, childList, start, count);
            using (new CheckTime($"[SQLiteDB ({typeof(T).Name})][Split ListCount({uidList.Length})] Start({start}), Count({count})"))
            {
                List<T> tList = null;
                if (dbCache != null)
                {
                    // The cache path looks the range up by UID without parsing the tokens.
                    tList = dbCache.GetCacheListByList("UID", rangeChildList);
                    FSLogger.DebugC("[DB Cache - {0}] RangeSortedList(): DataCount({1}), ChildList({2}), SplitCount({3}), Start({4}), Count({5})",
                        typeof(T).Name, tList?.Count ?? -1, childList, uidList.Length, start, count);
                }
                else
                {
                    string inToString = null;
                    for (int index = 0; index < count; index++)
                    {
                        // On the database path each token must parse as an integer with the
                        // invariant culture, or the method returns an empty list.
                        if (!int.TryParse(rangeChildList[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out int uid))
                        {
                            FSLogger.ErrorC("[SQLiteDB ({0})][Split ListCount({1})] Invalid UID in Child List: Index({2}), UID({3}), Start({4}), Count({5})", typeof(T).Name, uidList.Length, index, rangeChildList[index], start, count);
                            return list;
                        }

                        if (inToString == null)
                        {
                            inToString = uid.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            // Builds the IN list text, so 8 and 15 become "8, 15" and then Where
                            // UID IN(8, 15).
                            inToString = inToString + ", " + uid.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    string queryStr = GetWhereInQueryString("UID", inToString);

                    tList = this.ExecuteQuery(handler, queryStr);
                    FSLogger.DebugC("[DB Query - {0}] RangeSortedList(): DataCount({1}) / {2}",
                        typeof(T).Name, tList?.Count ?? -1, queryStr);
                }

                if (tList == null || tList.Count == 0)
                {
                    FSLogger.ErrorC("[SQLiteDB ({0})][Split ListCount({1})] No datas in DB: ChildList({2}), Start({3}), Count({4})", typeof(T).Name, uidList.Length, childList, start, count);
                    return list;
                }

                // The row count must equal count exactly. A repeated UID such as "8_8" returns one
                // row for two slots, so the result is empty.
                if (tList.Count != count)
                {
                    FSLogger.ErrorC("[SQLiteDB ({0})][Split ListCount({1})] Data Count is not matched: ChildList({2}), Start({3}), Count({4})", typeof(T).Name, uidList.Length, childList, start, count);
                    return list;
                }

                // Rebuilds the list in range order by comparing each row's UID as text with each
                // token, and the first token with no matching row ends the method with an empty
                // list.
                for (int index = 0; index < count; index++)
                {
                    T data = tList.Find(delegate (T o) { return o.UID.ToString() == rangeChildList[index]; });

                    if (data is null)
                    {
                        FSLogger.ErrorC("[SQLiteDB ({0})][Split ListCount({1})] Can not find data in DB: Index({2}), EntityUID({3}), Start({4}), Count({5})", typeof(T).Name, uidList.Length, index, uidList[index], start, count);
                        return list;
                    }

                    list.Add(data);
                }

                FSLogger.InfoC("[SQLiteDB ({0})][Split ListCount({1})] Sorted ListCount({2}), Start({3}), Count({4})", typeof(T).Name, uidList.Length, list.Count, start, count);
            }

            return list;
        }
    }
}
