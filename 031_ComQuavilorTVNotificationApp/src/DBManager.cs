/*
 * Opens or creates a SQLite database file for a derived class, checks it on construction, and
 * rebuilds it when it is missing, empty or damaged. The constructor runs CheckDBValidation. For a
 * missing file this calls CreateDB, which opens the file, runs CreateTable and writes
 * user_version. For an existing file it wraps the file in a connection, opens it, runs an
 * integrity check, and compares the stored user_version with Version to decide whether Migration
 * must run inside an exclusive transaction. RecoveryDB deletes the file and recreates it, and
 * recoveryCount limits how many rebuilds one instance performs. The connection stays in
 * DbConnection until Dispose or the finalizer closes it.
 */
using System.Data;
using System.IO;
using System;
using Mono.Data.Sqlite;

namespace Com.Quavilor.TV.NotificationApp
{
    public abstract class DBManager : IDisposable
    {
        /// <summary>
        /// Number of recoveries after which RecoveryDB stops recreating the database; the count is
        /// kept per instance and never reset.
        /// </summary>
        private const int MAX_RETRY_NUM = 10;

        public SqliteConnection DbConnection { get; internal set; } = null;
        public string FileName { get; internal set; } = string.Empty;
        public int Version { get; internal set; } = 0;

        private int recoveryCount = 0;

        /// <summary>
        /// CheckDBValidation runs inside this constructor, so a derived class's CreateTable and
        /// Migration overrides execute before the derived constructor body has run. A null or empty
        /// path throws before any file is touched.
        /// </summary>
        public DBManager(string path, int version = 0)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new Exception("invalid parameter.");
            }

            FileName = path;
            Version = version;
            NotiLogger.Info($"file name:{FileName}, version:{Version}");
            CheckDBValidation();
        }

        /// <summary>
        /// If Dispose has already cleared the connection, DisconnectDB does nothing here except
        /// log.
        /// </summary>
        ~DBManager()
        {
            Dispose();
        }

        #region private
        /// <summary>
        /// Opening a connection to a file that does not exist creates the file. Tables are created
        /// first and user_version is written last, so a fresh database stores the current Version.
        /// </summary>
        private void CreateDB()
        {
            NotiLogger.Info("create db");
            DbConnection = new SqliteConnection("URI=file:" + FileName);
            DbConnection.Open();
            CreateTable();
            SetUserVersion();
        }

        private void DisconnectDB()
        {
            NotiLogger.Info("disconnect db");
            if (DbConnection != null)
            {
                if (ConnectionState.Open == DbConnection.State)
                {
                    DbConnection.Close();
                }

                DbConnection.Dispose();
                // Clearing the reference lets CreateDB start from a new connection and turns a
                // second Dispose into a no-op.
                DbConnection = null;
            }
        }

        /// <summary>
        /// Example: on the 11th call recoveryCount becomes 11, the file is deleted, and the method
        /// returns without reconnecting, leaving DbConnection as it was. Up to the 10th call the
        /// old connection is closed and CreateDB builds a new file.
        /// </summary>
        private void RecoveryDB()
        {
            recoveryCount++;
            NotiLogger.Error($"recovery db..{recoveryCount}");
            File.Delete(FileName);
            if (recoveryCount > MAX_RETRY_NUM)
            {
                NotiLogger.Error("failed to recovery");
                return;
            }
            DisconnectDB();
            CreateDB();
        }

        private void CheckDBValidation()
        {
            if (!File.Exists(FileName))
            {
                NotiLogger.Info("file does not exist");
                CreateDB();
            }
            else
            {
                FileInfo file = new FileInfo(FileName);
                if (file.Length == 0)
                {
                    NotiLogger.Error("file size is 0, need to recovery");
                    RecoveryDB();
                }
                else
                {
                    // A non-empty existing file gets a connection object here, but it is only
                    // opened in the integrity check block below.
                    if (DbConnection == null)
                    {
                        NotiLogger.Info("connect db");
                        DbConnection = new SqliteConnection("Data Source=" + FileName);
                    }
                }
            }

            if (DbConnection == null)
            {
                throw new Exception("failed to connection");
            }
            #region integrityCheck
            try
            {

                // The connection may already be open if CreateDB or RecoveryDB ran in the branches
                // above.
                if (!(DbConnection.State == ConnectionState.Open))
                {
                    NotiLogger.Info("open db");
                    DbConnection.Open();
                }

                string cmdInteStr = "pragma integrity_check;";
                using (SqliteCommand cmd = new SqliteCommand(cmdInteStr, DbConnection))
                {
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // Only the first row is compared; SQLite returns a single "ok" row
                            // when it finds no problems.
                            if (reader.GetString(0).Equals("ok"))
                            {
                                NotiLogger.Info("integrity checking success");
                            }
                            else
                            {
                                NotiLogger.Error("need to recovery");
                                RecoveryDB();
                            }
                        }
                    }
                }

                // After a recovery the rebuilt file already holds user_version equal to Version,
                // so the migration branch is skipped.
                int oldVer = GetUserVersion();
                NotiLogger.Info($"old version:{oldVer}, current version:{Version}");

                // Migration runs only when the stored version is exactly 1 and Version differs;
                // any other stored value, including -1, leaves the data untouched.
                if ((oldVer == 1) && oldVer != Version)
                {
                    NotiLogger.Error("Migration is needed");
                    // BEGIN EXCLUSIVE starts one transaction that covers the version write and
                    // Migration, and COMMIT in UnLockDB ends it.
                    LockDB();
                    try
                    {
                        SetUserVersion();
                        Migration();
                        UnLockDB();
                    }
                    catch
                    {
                        // Errors from ROLLBACK itself are ignored so that the original exception
                        // is the one rethrown.
                        try
                        {
                            using (SqliteCommand cmmd = new SqliteCommand("ROLLBACK", DbConnection))
                            {
                                cmmd.ExecuteNonQuery();
                            }
                        }
                        catch (SqliteException)
                        {
                        }
                        // A rethrown SqliteException is caught and logged by the outer handler;
                        // any other exception type leaves the constructor.
                        throw;
                    }
                }
            }
            catch (SqliteException e)
            {
                NotiLogger.Error("message:" + e.Message);
                NotiLogger.Error("stack:" + e.StackTrace);
                NotiLogger.Error($"error code:{e.ErrorCode}");

                // Only corruption and not-a-database errors trigger a rebuild; other SQLite errors
                // are logged and the current connection is kept.
                if (e.ErrorCode == SQLiteErrorCode.Corrupt || e.ErrorCode == SQLiteErrorCode.NotADatabase)
                {
                    RecoveryDB();
                }
            }

            #endregion integrityCheck
        }

        #endregion

        #region protected
        protected abstract void CreateTable();
        /// <summary>
        /// Called inside the exclusive transaction after user_version has already been set to
        /// Version; if it throws, ROLLBACK is attempted.
        /// </summary>
        protected abstract void Migration();
        #endregion

        #region public
        public void SetUserVersion()
        {
            using (SqliteCommand cmmd = new SqliteCommand($"pragma user_version = {Version}", DbConnection))
            {
                cmmd.ExecuteNonQuery();
                NotiLogger.Info($"set user_version:{Version}");
            }
        }

        public int GetUserVersion()
        {
            using (SqliteCommand cmmd = new SqliteCommand("pragma user_version", DbConnection))
            {
                using (SqliteDataReader reader = cmmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        return reader.GetInt32(0);
                    }
                }
            }
            return -1;
        }

        public void LockDB()
        {
            using (SqliteCommand cmmd = new SqliteCommand("BEGIN EXCLUSIVE", DbConnection))
            {
                cmmd.ExecuteNonQuery();
                NotiLogger.Info("lock db");
            }
        }

        public void UnLockDB()
        {
            // Ends the transaction started by LockDB on the same connection.
            using (SqliteCommand cmmd = new SqliteCommand("COMMIT", DbConnection))
            {
                cmmd.ExecuteNonQuery();
                NotiLogger.Info("unlock db");
            }
        }

        public void Dispose()
        {
            DisconnectDB();
        }
        #endregion
    }
}
