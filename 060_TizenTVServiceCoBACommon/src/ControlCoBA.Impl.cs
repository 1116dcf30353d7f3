using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Mono.Data.Sqlite;

namespace Tizen.TV.Service.CoBA.Common
{
    public partial class ControlCoBADB : Singleton<ControlCoBADB>
    {
        /// <summary>
        /// Connection shared by every query helper; OpenDB assigns it and sets it back to null when
        /// an open attempt fails.
        /// </summary>
        private SqliteConnection connection = null;
        /// <summary>
        /// GetDB and ExcuteDB hold this lock while they create and run a command, so callers on
        /// different threads use the connection one at a time.
        /// </summary>
        private object dblock = new();

        /// <summary>
        /// Deleting the old file first means SQLite creates a new, empty database when OpenDB
        /// connects; if both open attempts fail, the error is only logged and connection stays
        /// null.
        /// </summary>
        private void CreateNewDB()
        {
            FileInfo fileInfo = new(DBPath.Path);
            if (fileInfo.Exists)
            {
                fileInfo.Delete();
            }

            try
            {
                OpenDB();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private void OpenDB()
        {
            // Two attempts in all: after the first failure it waits 50 ms and retries, and after
            // the second it rethrows to the caller.
            int tryCount = 2;
            while (tryCount > 0)
            {
                tryCount--;
                try
                {
                    SqliteConnectionStringBuilder connectionStringBuilder = new()
                    {
                        DataSource = DBPath.Path
                    };
                    connection = new SqliteConnection(connectionStringBuilder.ConnectionString);
                    connection.Open();
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("try : %d1 connection fail", tryCount);
                    connection = null;
                    if (tryCount == 0)
                    {
                        throw e;
                    }
                    Thread.Sleep(50);
                    continue;
                }
                // Reached only when Open succeeded, ending the retry loop.
                break;
            }
        }

        /// <summary>
        /// Checks run cheapest first and stop at the first failure; only the third step opens the
        /// connection, so a true result means connection is open.
        /// </summary>
        private bool OpenDBWithVerification()
        {
            if (!File.Exists(DBPath.Path))
            {
                FSLogger.ErrorC("DB Validation step.1 : File existance checking Failed");
                return false;
            }

            // SQLite would open a zero-length file as an empty database with no tables, so such a
            // file is rejected here to force recreation.
            if (new FileInfo(DBPath.Path).Length <= 0)
            {
                FSLogger.ErrorC("DB Validation step.2 : File size 0 checking Failed");
                return false;
            }

            if (!CheckDBIntegrity())
            {
                FSLogger.ErrorC("DB Validation step.3 : DB Integrity checking Failed");
                return false;
            }

            return true;
        }

        /// <summary>
        /// integrity_check returns one row "ok" when it finds no problems, otherwise one row per
        /// problem, so any row other than "ok" fails the check. Exceptions, including an open
        /// failure after both attempts, are logged and return false.
        /// </summary>
        private bool CheckDBIntegrity()
        {
            string checkCommand = "PRAGMA integrity_check;";
            try
            {
                OpenDB();

                using (CheckDeadlock checkDeadlock = new CheckDeadlock("CheckDBIntegrity"))
                {
                    using (SqliteCommand command = new SqliteCommand(checkCommand, connection))
                    {
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // A null cell yields null, which is not "ok", so it also counts as
                                // a failure.
                                if (reader[0]?.ToString() != "ok")
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC(ex.Message);
                return false;
            }
            return true;
        }

        private bool CheckTableImpl(string tableName)
        {
            string commandText = "SELECT name FROM sqlite_master WHERE type='table' AND name = @name;";

            using (new CheckTime("CheckTableImpl : " + tableName))
            {
                using (SqliteCommand command = new SqliteCommand(commandText, connection))
                {
                    // A null table name is bound as an empty string, which matches no table and so
                    // returns false.
                    command.Parameters.AddWithValue("@name", tableName ?? "");
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows == false)
                        {
                            FSLogger.ErrorC("DB Validation step.5 : Table %s1 checking Failed, has no rows", tableName);
                            return false;
                        }
                        while (reader.Read())
                        {
                            // Repeats the name comparison in C# with an exact, case-sensitive
                            // match against the name that was passed in.
                            if (reader[0]?.ToString().Equals(tableName) == false)
                            {
                                FSLogger.ErrorC("DB Validation step.5 : Table %s1 checking Failed, table name not match", tableName);
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        private static void AddParameters(SqliteCommand commandObj, Dictionary<string, string> parameters)
        {
            if (parameters == null)
            {
                return;
            }

            foreach (KeyValuePair<string, string> pair in parameters)
            {
                commandObj.Parameters.AddWithValue(pair.Key, pair.Value ?? "");
            }
        }

        /// <summary>
        /// Returns one dictionary per row that maps column name to string value, for example
        /// [{"Id":"a","Parent":"b"}]. No matching rows gives an empty list, while any exception
        /// during execution or reading gives null.
        /// </summary>
        private List<Dictionary<string, string>> GetDB(string command, Dictionary<string, string> parameters = null)
        {
            List<Dictionary<string, string>> data = new();

            try
            {
                // Logs at most the first 100 characters; a 250-character statement logs characters
                // 0 to 99.
                int logLength = command.Length > 100 ? 100 : command.Length;
                FSLogger.DebugC("%s1", command.Substring(0, logLength));
                // The lock covers creating the command, running it and reading every row.
                lock (dblock)
                using (SqliteCommand commandObj = new(command, connection))
                {
                    AddParameters(commandObj, parameters);
                    using (SqliteDataReader reader = commandObj.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Dictionary<string, string> item = new();
                            for (int index = 0; index < reader.FieldCount; index++)
                            {
                                string key = reader.GetName(index);
                                string d = reader.GetString(index);
                                // Add throws when two result columns share a name, such as a join
                                // that returns Id twice; the catch below then makes the whole call
                                // return null.
                                item.Add(key, d);
                                // A "Data" value is logged at info level only when it does not
                                // begin with '{'.
                                if (key == "Data" && !d.StartsWith("{"))
                                {
                                    FSLogger.InfoC(d);
                                }
                            }

                            data.Add(item);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC("commandText: %s1", command);
                FSLogger.DebugC(e.Message);
                return null;
            }
            return data;
        }

        /// <summary>
        /// Runs a statement that returns no rows. The count of affected rows is not used and errors
        /// are only logged, so callers cannot tell whether the write succeeded.
        /// </summary>
        private void ExcuteDB(string command, Dictionary<string, string> parameters = null)
        {
            try
            {
                int logLength = command.Length > 100 ? 100 : command.Length;
                // Same 100-character cut as in GetDB, here used as the label for the timing scope.
                using (new CheckTime(command[..logLength]))
                {
                    lock (dblock)
                    using (SqliteCommand commandObj = new(command, connection))
                    {
                        AddParameters(commandObj, parameters);
                        int result = commandObj.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC("commandText: %s1", command);
                FSLogger.ErrorC(e.Message);
            }
        }
    }
}
