/*
 * Manages one SQLite file through Mono.Data.Sqlite as an abstract base whose subclasses supply
 * table creation, verification and migration. The constructor runs CheckDBValidation, which
 * creates a missing file, rebuilds an empty or corrupt one through RecoveryDB, checks integrity
 * and user_version, and falls back to a one-second retry timer when no connection could be made.
 * DbConnection is the shared state: CreateDB sets it, DisconnectDB clears it to null, and the
 * public helpers run their commands against it. SQLite errors inside the helpers are logged and
 * turned into default results instead of reaching callers.
 */
using System;
using System.Threading;
using System.IO;
using System.Security;
using System.Data;
using Mono.Data.Sqlite;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    public abstract class DBManager : IDisposable
    {
        /// <summary>
        /// Retry ticks allowed. The count is checked after it is incremented, so ticks 1 to 4 may
        /// try CreateDB and tick 5 disposes the timer.
        /// </summary>
        private const int MAX_RETRYDB_COUNT = 4;
        /// <summary>
        /// Upper bound for RecoveryDB. recoveryCount is not reset by this class, so from the
        /// eleventh call on the file is only deleted and never rebuilt.
        /// </summary>
        private const int MAX_RETRY_NUM = 10;

        /// <summary>
        /// Null whenever no usable connection exists. CheckDBValidation and the retry callback test
        /// for null to decide whether to start or continue retrying.
        /// </summary>
        public SqliteConnection DbConnection { get; internal set; } = null;
        public string FileName { get; internal set; } = string.Empty;
        public int Version { get; internal set; } = 0;

        private Timer retryDBTimer = null;
        private int retryDBCount = 0;
        private int recoveryCount = 0;

        protected abstract void CreateTable();
        protected abstract void VerifyTable();
        protected abstract void Migration();

        /// <summary>
        /// An empty or null path throws before any file work. CreateTable, VerifyTable and
        /// Migration are reached from here through CheckDBValidation, so they run before the
        /// derived class's constructor body has run.
        /// </summary>
        public DBManager(string path, int version = 0)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new Exception("invalid parameter");
            }

            FileName = path;
            Version = version;
            ComUtil.LOGI($"file name:{FileName}, version:{Version}");

            CheckDBValidation();
        }

        /// <summary>
        /// Goes through Dispose, which checks both the timer and the connection for null, so a call
        /// after an explicit Dispose does nothing.
        /// </summary>
        ~DBManager()
        {
            Dispose();
        }

        /// <summary>
        /// Opens the file, builds the tables and stamps user_version. A SqliteException is logged
        /// and leaves DbConnection null, and callers read that null as failure.
        /// </summary>
        private void CreateDB()
        {
            ComUtil.LOGI("create db");

            try
            {
                DbConnection = new SqliteConnection("URI=file:" + FileName);
                DbConnection.Open();

                CreateTable();
                SetUserVersion();
            }
            catch (SqliteException e)
            {
                ComUtil.LOGE(e.Message);
                DisconnectDB();
            }
        }

        /// <summary>
        /// Closes the connection only when it is open, but always disposes it and sets it to null
        /// so that later null checks see the disconnected state.
        /// </summary>
        private void DisconnectDB()
        {
            ComUtil.LOGI("disconnect db");

            if (DbConnection != null)
            {
                if (ConnectionState.Open == DbConnection.State)
                {
                    DbConnection.Close();
                }
                DbConnection.Dispose();
                DbConnection = null;
            }
        }

        /// <summary>
        /// Deletes the database file and creates it again from scratch, which discards every stored
        /// row. Deletion errors are only logged, so CreateDB may then reopen the same file it
        /// failed to delete.
        /// </summary>
        private void RecoveryDB()
        {
            recoveryCount ++;

            ComUtil.LOGE($"recovery db...{recoveryCount}");
            try
            {
                File.Delete(FileName);
            }
            catch(ArgumentException e)
            {
                ComUtil.LOGE(e.Message);
            }
            catch(IOException e)
            {
                ComUtil.LOGE(e.Message);
            }
            catch(SecurityException s)
            {
                ComUtil.LOGE(s.Message);
            }
            catch(UnauthorizedAccessException ak)
            {
                ComUtil.LOGE(ak.Message);
            }
            catch(NotSupportedException al)
            {
                ComUtil.LOGE(al.Message);
            }

            // Beyond the limit the file has already been deleted, but no new connection is built
            // and the current DbConnection is left as it was.
            if (recoveryCount > MAX_RETRY_NUM)
            {
                ComUtil.LOGE("failed to recovery");
                return;
            }

            // Dropping the old connection first means CreateDB starts from a null DbConnection.
            DisconnectDB();
            CreateDB();
        }

        /// <summary>
        /// Replaces any running timer and resets the count. The new timer first fires after 1000 ms
        /// and then every 1000 ms.
        /// </summary>
        private void StartRetryDBTimer()
        {
            if (retryDBTimer != null)
            {
                retryDBTimer.Dispose();
            }
            retryDBCount = 0;
            retryDBTimer = new Timer(new TimerCallback(RetryDBTimerCb));
            retryDBTimer.Change(1000, 1000);
            ComUtil.LOGI("failed to connect DB, retry...");
        }

        /// <summary>
        /// Fires on a timer thread, so the work is posted to the app's synchronization context. The
        /// counter, the timer and DbConnection are then changed only on that context.
        /// </summary>
        private void RetryDBTimerCb(object state)
        {
            NotificationServiceApp.currentContext.Post((object param) => {
                this.retryDBCount ++;
                if (retryDBCount > MAX_RETRYDB_COUNT)
                {
                    ComUtil.LOGI("retryDBTimer dispose.");
                    retryDBTimer?.Dispose();
                    retryDBTimer = null;
                    return;
                }

                // Once a connection exists, later ticks only advance the count until the timer
                // disposes itself.
                if (DbConnection == null)
                {
                    ComUtil.LOGI($"Retry DB...{retryDBCount}");
                    CreateDB();
                    if (DbConnection != null)
                    {
                        OnRetrySuccess();
                    }
                }
            }, null);
        }

        /// <summary>
        /// Hook for subclasses. It is called only when a timer retry produced a connection, and not
        /// when the constructor's first attempt succeeds.
        /// </summary>
        protected virtual void OnRetrySuccess()
        {
        }

        /// <summary>
        /// Handles three start cases: a missing file goes to CreateDB, a zero-length file goes to
        /// RecoveryDB, and any other file gets an unopened connection that is opened below.
        /// </summary>
        private void CheckDBValidation()
        {
            if (!File.Exists(FileName))
            {
                ComUtil.LOGI("file does not exist");
                CreateDB();
            }
            else
            {
                FileInfo file = new FileInfo(FileName);
                //Test file size
                if (file.Length == 0)
                {
                    ComUtil.LOGE("file size is 0, need to recovery");
                    RecoveryDB();
                }
                else
                {
                    if (DbConnection == null)
                    {
                        ComUtil.LOGI("connect db");
                        // Only built here. It is opened inside the try block below, so errors
                        // raised on open reach the SQLite catch.
                        DbConnection = new SqliteConnection("Data Source=" + FileName);
                    }
                }
            }

            if (DbConnection == null)
            {
                StartRetryDBTimer();
            }
            else
            {
                try
                {
                    if (DbConnection.State != ConnectionState.Open)
                    {
                        ComUtil.LOGI("open db");
                        DbConnection.Open();
                    }

                    // Runs on the opened connection, before the integrity check.
                    VerifyTable();

                    // For a sound file, integrity_check returns the single row "ok". Any other
                    // first row triggers a rebuild, and no row at all is passed over.
                    string query = "pragma integrity_check;";
                    using (var command = new SqliteCommand(query, DbConnection))
                    {
                        using(var reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                if (reader.GetString(0).Equals("ok"))
                                {
                                    ComUtil.LOGI("integrity checking success");
                                }
                                else
                                {
                                    ComUtil.LOGE("need to recovery");
                                    RecoveryDB();
                                }
                            }
                        }
                    }

                    // A rebuild that could not create the database leaves no connection, so the
                    // retry timer takes over.
                    if (DbConnection == null)
                    {
                        StartRetryDBTimer();
                        return;
                    }

                    //Check Migration version
                    int prev_version = GetUserVersion();
                    ComUtil.LOGI($"old version:{prev_version}, current version:{Version}");
                    // Example: a stored version of 1 with Version 2 migrates, but a stored 2, or
                    // 0, with Version 3 does not. Inside the exclusive transaction the new version
                    // is written before Migration runs, so a failing Migration ends in ROLLBACK
                    // before the error reaches the catch below.
                    if (prev_version == 1 && prev_version != Version)
                    {
                        ComUtil.LOGE("need to do migration");
                        LockDB();
                        try
                        {
                            SetUserVersion();
                            Migration();
                        }
                        catch (SqliteException)
                        {
                            TryExecuteCmd("ROLLBACK");
                            throw;
                        }
                        UnLockDB();
                    }
                }
                catch (SqliteException e)
                {
                    ComUtil.LOGE($"message:" + e.Message);
                    ComUtil.LOGE($"stack:" + e.StackTrace);
                    ComUtil.LOGE($"error code:{e.ErrorCode}");
                    // Only these two codes rebuild the file. Other SQLite errors are logged and
                    // the connection is kept as it is.
                    if (e.ErrorCode == SQLiteErrorCode.NotADatabase ||
                            e.ErrorCode == SQLiteErrorCode.Corrupt)
                    {
                        RecoveryDB();
                    }
                }
            }
        }

        public void SetUserVersion()
        {
            try
            {
                var query = $"pragma user_version = {Version}";
                using (var command = new SqliteCommand(query, DbConnection))
                {
                    command.ExecuteNonQuery();
                    ComUtil.LOGI($"set user_version:{Version}");
                }
            }
            catch (SqliteException e ) {
                ComUtil.LOGE(e.Message);
            }
        }

        /// <summary>
        /// Returns the stored version, or -1 when the query fails or returns no row. Because -1
        /// never equals 1, that case skips migration.
        /// </summary>
        public int GetUserVersion()
        {
            try
            {
                var query = "pragma user_version";
                using (var command = new SqliteCommand(query, DbConnection))
                {
                    using(var reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            return reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (SqliteException e ) {
                ComUtil.LOGE(e.Message);
            }
            return -1;
        }

        /// <summary>
        /// Opens an exclusive transaction that must be ended by UnLockDB (COMMIT) or by a ROLLBACK.
        /// A failure is only logged, so callers cannot tell whether the lock was taken.
        /// </summary>
        public void LockDB()
        {
            try {
                var query = "BEGIN EXCLUSIVE";
                using (var command = new SqliteCommand(query, DbConnection))
                {
                    command.ExecuteNonQuery();
                    ComUtil.LOGI("lock db");
                }
            } catch (SqliteException e) {
                ComUtil.LOGE(e.Message);
            }
        }

        public void UnLockDB()
        {
            try {
                var query = "COMMIT";
                using (var command = new SqliteCommand(query, DbConnection))
                {
                    command.ExecuteNonQuery();
                    ComUtil.LOGI("unlock db");
                }
            } catch (SqliteException e) {
                ComUtil.LOGE(e.Message);
            }
        }

        /// <summary>
        /// The table name is bound as a parameter. Returns false both when the table is absent and
        /// when the query fails.
        /// </summary>
        public bool IsExistTable(string table)
        {
            int count = 0;

            try
            {
                string query = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @name";
                using (var command = new SqliteCommand(query, DbConnection))
                {
                    command.Parameters.AddWithValue("@name", table);
                    count = Convert.ToInt32(command.ExecuteScalar());
                }
            }
            catch (SqliteException e)
            {
                ComUtil.LOGE(e.Message);
            }

            return count>0 ? true : false;
        }

        /// <summary>
        /// SqliteException and InvalidOperationException are logged and swallowed; any other
        /// exception is rethrown to the caller.
        /// </summary>
        public void TryExecuteCmd(string query)
        {
            try
            {
                using (var command = new SqliteCommand(query, DbConnection))
                {
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// True when the query returns at least one row. False when it returns no rows or hits a
        /// logged SQLite or invalid-operation error.
        /// </summary>
        public bool CheckQueryExisting(string query)
        {
            try
            {
                using (var command = new SqliteCommand(query, DbConnection))
                {
                    using(var reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw e;
                }
            }
            return false;
        }

        /// <summary>
        /// Releases the retry timer and then the connection, setting both to null so that a
        /// repeated call finds nothing to release.
        /// </summary>
        public void Dispose()
        {
            if (retryDBTimer != null)
            {
                retryDBTimer.Dispose();
                retryDBTimer = null;
            }
            DisconnectDB();
        }
    }
}
