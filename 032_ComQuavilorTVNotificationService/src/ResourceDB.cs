/*
 * Accesses the shared SQLite database of resource records, a table called resource_list that maps
 * a notification tag to icon and thumbnail strings. A single lazily created instance is reached
 * through Instance, on top of the DBManager base. The base supplies the connection and helpers and
 * calls the VerifyTable, CreateTable and Migration overrides. Query and update methods log
 * SqliteException and InvalidOperationException, and rethrow anything else.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    class ResourceDB : DBManager
    {
        private static ResourceDB ServiceDBManager;
        public static ResourceDB Instance
        {
            get
            {
                // Created on first access and reused after that; the constructor is private, so
                // this is the only way to get an instance.
                if (ServiceDBManager == null)
                {
                    ServiceDBManager = new ResourceDB();
                }
                return ServiceDBManager;
            }
        }

        /// <summary>
        /// The database file sits in the application's shared resource directory.
        /// </summary>
        private ResourceDB() : base(Resource.Path.SharedRes + "/.resource-list.db", 0)
        {
            ComUtil.LOGI("run constructor");
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles single quotes so a value fits inside a quoted SQL literal, for example "o'k"
            // becomes "o''k"; null stays null.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Returns every stored tag in reader order, or null if the query failed with a logged
        /// error, so callers must tell null apart from an empty list.
        /// </summary>
        public IList<string> GetResourceList()
        {
            string execCmd = "select * from resource_list;";

            try
            {
                using (SqliteCommand sqliteCmd = new SqliteCommand(execCmd, DbConnection))
                {
                    using (SqliteDataReader reader = sqliteCmd.ExecuteReader())
                    {
                        var list = new List<string>();
                        while (reader.Read())
                        {
                            list.Add(reader["tag"].ToString());
                        }
                        return list;
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is SqliteException ||
                    ex is InvalidOperationException)
                {
                    ComUtil.LOGE(ex.Message);
                }
                else
                {
                    throw ex;
                }
            }
            return null;
        }
        /// <summary>
        /// Both outputs stay null when no row matches or a logged error occurs. The tag is the
        /// primary key, so at most one row is read.
        /// </summary>
        public void GetResource(string tag, out String icon, out String thumbnail)
        {
            icon = null;
            thumbnail = null;

            string execCmd = "select * from resource_list where tag = @tag;";

            try
            {
                using (SqliteCommand sqliteCmd = new SqliteCommand(execCmd, DbConnection))
                {
                    // A null tag is bound as an empty string, which matches no row unless one was
                    // stored with an empty tag.
                    sqliteCmd.Parameters.AddWithValue("@tag", tag ?? string.Empty);
                    using (SqliteDataReader reader = sqliteCmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            icon = reader["icon"].ToString();
                            thumbnail = reader["thumbnail"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is SqliteException ||
                    ex is InvalidOperationException)
                {
                    ComUtil.LOGE(ex.Message);
                }
                else
                {
                    throw ex;
                }
            }
        }
        public Boolean IsExistResource(string tag)
        {
            // Built as a literal rather than with parameters, because CheckQueryExisting takes
            // only the SQL text; quotes are escaped first.
            string execCmd = "select * from resource_list where tag = '" + EscapeSqlValue(tag) + "';";
            return CheckQueryExisting(execCmd);
        }
        public void UpdateResource(string tag, string icon, string thumbnail)
        {
            string execCmd = "update resource_list set icon = @icon, thumbnail = @thumbnail where tag = @tag;";

            try
            {
                using (SqliteCommand sqliteCmd = new SqliteCommand(execCmd, DbConnection))
                {
                    // Null icon or thumbnail is stored as an empty string, not as NULL.
                    sqliteCmd.Parameters.AddWithValue("@icon", icon ?? string.Empty);
                    sqliteCmd.Parameters.AddWithValue("@thumbnail", thumbnail ?? string.Empty);
                    sqliteCmd.Parameters.AddWithValue("@tag", tag ?? string.Empty);
                    ComUtil.LOGI("update item:" + tag);
                    sqliteCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                if (ex is SqliteException ||
                    ex is InvalidOperationException)
                {
                    ComUtil.LOGE(ex.Message);
                }
                else
                {
                    throw ex;
                }
            }
        }

        public void DeleteResource(string tag)
        {
            string execCmd = "delete from resource_list where tag = @tag;";

            try
            {
                using (SqliteCommand sqliteCmd = new SqliteCommand(execCmd, DbConnection))
                {
                    sqliteCmd.Parameters.AddWithValue("@tag", tag ?? string.Empty);
                    ComUtil.LOGI("delete item:" + tag);
                    sqliteCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                if (ex is SqliteException ||
                    ex is InvalidOperationException)
                {
                    ComUtil.LOGE(ex.Message);
                }
                else
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Null arguments become empty literals, because EscapeSqlValue returns null and
        /// string.Format writes null as nothing. Since tag is the primary key, inserting an
        /// existing tag breaks the UNIQUE constraint; use IsExistResource and UpdateResource for
        /// existing rows.
        /// </summary>
        public void InsertResource(string tag, string icon, string thumbnail)
        {
            string execCmd = string.Format("insert into resource_list ('" +
                "tag', 'icon', 'thumbnail') VALUES ('{0}', '{1}', '{2}');",
                 EscapeSqlValue(tag), EscapeSqlValue(icon), EscapeSqlValue(thumbnail));
            ComUtil.LOGI("insert item:" + tag);
            TryExecuteCmd(execCmd);
        }

        protected override void VerifyTable()
        {
            // Recreates the table only when it is missing; existing rows and columns are not
            // checked.
            if (IsExistTable("resource_list") == false)
            {
                ComUtil.LOGE("recovery table: resource_list");
                CreateTable();
            }

        }
        protected override void CreateTable()
        {
            // "if not exists" makes a repeated call harmless. The tag is the unique primary key;
            // icon and thumbnail may be NULL.
            string execCmd = "create table if not exists resource_list (tag NVARCHAR(2048) NOT NULL UNIQUE PRIMARY KEY, " +
                      "icon NVARCHAR(1024) NULL, thumbnail NVARCHAR(1024) NULL)";

            try
            {
                using (SqliteCommand sqliteCmd = new SqliteCommand(execCmd, DbConnection))
                {
                    if (sqliteCmd != null)
                    {
                        SqliteDataReader reader = sqliteCmd.ExecuteReader();
                        ComUtil.LOGI("create resource_list table");
                        reader?.Dispose();
                        sqliteCmd.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is SqliteException ||
                    ex is InvalidOperationException)
                {
                    ComUtil.LOGE(ex.Message);
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// No schema changes are needed for this table.
        /// </summary>
        protected override void Migration()
        {
            ComUtil.LOGI("no migration needed");
        }
    }
}
