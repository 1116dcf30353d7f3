/*
 * Public entry point for the database. DBPath gives the file location. The private ControlCoBADB
 * constructor checks the file and recreates it if the check fails, so the connection is set up
 * before any public method runs. Public methods concatenate table and column names into SQL text.
 * Update, delete and select bind their values as parameters, while insert writes its values inline
 * with single quotes doubled. Each method then calls ExcuteDB or GetDB. ExecuteMulti runs a batch
 * of Insert, Update, UpdateAll and Delete entries inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class DBPath : Singleton<DBPath>
    {
        /// <summary>
        /// Set once by the static initializer from DB.PATH_DATA plus "/coba.db".
        /// </summary>
        private static string _path = DB.PATH_DATA + "/coba.db";

        public static string Path
        {
            get
            {
                // Logged on every read, and OpenDB and the file checks read it several times per
                // open.
                FSLogger.DebugC(_path);
                return _path;
            }
        }
    }

    [Serializable]
    public class TableBase
    {
        /// <summary>
        /// ControlCoBADB builds its SQL as strings and does not read these attributes.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int UID { get; set; }
    }

    public class FieldNameBase
    {
        /// <summary>
        /// Column names used in the WHERE clauses of GetData, UpdateDB and DeleteDB, so tables used
        /// with those methods need an Id column.
        /// </summary>
        public static readonly string Id = "Id";
        public static readonly string Parent = "Parent";
    }

    public class DataBase
    {
        public string Id { get; set; }
        public string Parent { get; set; }
    }


    public partial class ControlCoBADB : Singleton<ControlCoBADB>
    {
        /// <summary>
        /// If any check fails, the existing file and all its data are deleted and an empty database
        /// is opened; callers must then create their tables again with CreateDBTable.
        /// </summary>
        private ControlCoBADB()
        {
            FSLogger.DebugC();
            if (OpenDBWithVerification() == false)
            {
                CreateNewDB();
            }
        }

        /// <summary>
        /// Finalizer: closes the connection when the instance is collected.
        /// </summary>
        ~ControlCoBADB()
        {
            connection?.Close();
            connection = null;
        }

        /// <summary>
        /// Example: "T", {Id:"TEXT", Parent:"TEXT"}, "Id" builds "CREATE TABLE IF NOT EXISTS T ( Id
        /// TEXT, Parent TEXT, PRIMARY KEY('Id'));". Each column ends with ", ", so the PRIMARY KEY
        /// clause always follows a comma.
        /// </summary>
        public void CreateDBTable(string tableName, Dictionary<string, string> field, string primary)
        {
            string commandText = "CREATE TABLE IF NOT EXISTS " + tableName + " ( ";
            foreach (KeyValuePair<string, string> pair in field)
            {
                commandText += pair.Key + " " + pair.Value + ", ";
            }

            commandText += "PRIMARY KEY('" + primary + "'));";

            ExcuteDB(commandText);
        }


        public bool CheckTable(string tableName)
        {
            return CheckTableImpl(tableName);
        }

        /// <summary>
        /// There is no IF NOT EXISTS here, so a second call with the same indexName fails, and
        /// ExcuteDB only logs that error.
        /// </summary>
        public void CreateIndex(string tableName, string indexName, string fieldName)
        {
            string commandText = "CREATE INDEX " + indexName + " ON " + tableName + " (" + fieldName + ")";
            ExcuteDB(commandText);
        }

        /// <summary>
        /// Removes the caller's "Command" entry from the passed dictionary itself, so
        /// ExecuteMulti's marker is not inserted as a column. Example: {Id:"a", Parent:"x'y"}
        /// builds "INSERT or REPLACE INTO T (Id, Parent) VALUES('a', 'x''y');". A row with the same
        /// primary key is replaced.
        /// </summary>
        public void InsertDB(string tableName, Dictionary<string, string> field)
        {
            string key = "";
            string value = "";

            if (field.ContainsKey(MultiParam.COMMAND))
            {
                field.Remove(MultiParam.COMMAND);
            }

            bool isFirst = true;

            foreach (KeyValuePair<string, string> pair in field)
            {
                if (!isFirst)
                {
                    key += ", ";
                    value += ", '";
                }


                key += pair.Key;
                // Doubling the single quotes keeps the value inside its SQL literal; a null value
                // becomes '' because null plus "'" is just "'".
                value += pair.Value?.Replace("'", "''") + "'";
                isFirst = false;
            }

            string commandText = "INSERT or REPLACE INTO " + tableName + " (" + key + ") VALUES('" + value + ");";

            ExcuteDB(commandText);
        }

        public void UpdateDB(string tableName, string id, string key, string value)
        {
            string commandText = "UPDATE " + tableName + " Set " + key + "= @value WHERE "
                                  + FieldNameBase.Id + " = @id ;";

            FSLogger.DebugC(commandText);

            ExcuteDB(commandText, new Dictionary<string, string> { { "@value", value }, { "@id", id } });
        }

        public void UpdateDBAll(string tableName, string key, string value)
        {
            // There is no WHERE clause, so every row's column is set to the value.
            string commandText = "UPDATE " + tableName + " Set " + key + "= @value ;";

            ExcuteDB(commandText, new Dictionary<string, string> { { "@value", value } });
        }

        public void DeleteDB(string tableName, string id)
        {
            string commandText = "DELETE FROM " + tableName + " WHERE "
                                  + FieldNameBase.Id + " = @id ;";

            ExcuteDB(commandText, new Dictionary<string, string> { { "@id", id } });
        }

        public void DropTable(string tableName)
        {
            // IF EXISTS means that dropping a missing table is not an error.
            string commandText = "DROP TABLE IF EXISTS " + tableName + ";";

            ExcuteDB(commandText);
        }

        /// <summary>
        /// Values of an entry's "Command" key that ExecuteMulti acts on.
        /// </summary>
        public class Command
        {
            public const string INSERT = "Insert";
            public const string UPDATE = "Update";
            public const string UPDATEALL = "UpdateAll";
            public const string DELETE = "Delete";
        }

        /// <summary>
        /// Keys read from each ExecuteMulti entry; Update also reads "Id".
        /// </summary>
        public class MultiParam
        {
            public static readonly string COMMAND = "Command";
            public static readonly string KEY = "Key";
            public static readonly string VALUE = "Value";
        }

        /// <summary>
        /// Entries with any other Command value are skipped. A missing "Command", "Id", "Key" or
        /// "Value" key throws KeyNotFoundException and rolls back the batch. SQL errors inside a
        /// statement are caught and logged by ExcuteDB, so they do not reach the rollback.
        /// </summary>
        public void ExecuteMulti(string tableName, List<Dictionary<string, string>> data)
        {
            using (new CheckTime($"ExecuteMulti : {data.Count }"))
            {
                try
                {
                    // If connection is null this throws, and the outer catch logs it.
                    using (SqliteTransaction dbTrans = connection.BeginTransaction())
                    {
                        try
                        {
                            foreach (var item in data)
                            {
                                switch (item[MultiParam.COMMAND])
                                {
                                    case Command.INSERT:
                                        InsertDB(tableName, item);
                                        break;
                                    case Command.UPDATE:
                                        UpdateDB(tableName, item[FieldNameBase.Id], item[MultiParam.KEY], item[MultiParam.VALUE]);
                                        break;
                                    case Command.UPDATEALL:
                                        UpdateDBAll(tableName, item[MultiParam.KEY], item[MultiParam.VALUE]);
                                        break;
                                    case Command.DELETE:
                                        DeleteDB(tableName, item[FieldNameBase.Id]);
                                        break;
                                }
                            }

                            // Commits only after every entry has been dispatched.
                            dbTrans.Commit();
                        }
                        catch (Exception ex)
                        {
                            dbTrans.Rollback();
                            FSLogger.Error(ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns every row whose Id matches: an empty list if none match, null on error.
        /// </summary>
        public List<Dictionary<string, string>> GetData(string tableName, string id)
        {
            string commandText = "SELECT * FROM " + tableName + " WHERE " + FieldNameBase.Id + " = @id ;";
            return GetDB(commandText, new Dictionary<string, string> { { "@id", id } });
        }

        public List<Dictionary<string, string>> GetAllData(string tableName)
        {
            string commandText = "SELECT * FROM " + tableName + ";";
            return GetDB(commandText);
        }



        public List<Dictionary<string, string>> GetAllData(string tableName, string key, string value)
        {
            string commandText = "SELECT * FROM " + tableName + " WHERE " + key + " = @value ;";
            return GetDB(commandText, new Dictionary<string, string> { { "@value", value } });
        }

        public List<Dictionary<string, string>> GetAllDataContainsKey(string tableName, string key, string value)
        {
            // Example: value "ab" matches "xaby". SQLite's LIKE ignores ASCII case by default, and
            // a '%' or '_' inside value still acts as a wildcard.
            string commandText = "SELECT * FROM " + tableName + " WHERE " + key + " LIKE '%' || @value || '%' ;";
            return GetDB(commandText, new Dictionary<string, string> { { "@value", value } });
        }

        public List<Dictionary<string, string>> GetDataByOrder(string tableName, string key, string value, string order, string type, string limit = null)
        {
            string commandText = "SELECT * FROM " + tableName + " WHERE " + key + " = @value ORDER BY " + order + " " + type;

            if (!string.IsNullOrEmpty(limit))
            {
                commandText += " LIMIT " + limit;
            }

            commandText += " ;";

            return GetDB(commandText, new Dictionary<string, string> { { "@value", value } });
        }
    }
}
