using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// Reads the notification services that the notification service app (032) keeps in its database
    /// ($TZ_USER_SHARE/.notification/.notification-serviceapp.db, table service_info) and writes a service's on/off
    /// option back there.
    /// </summary>
    public static class ServiceManager
    {
        private const string ServiceInfoTable = "service_info";

        private sealed class ServiceDB : DBManager
        {
            public ServiceDB(string path) : base(path, 0) { }

            /// <summary>The table as 032 creates it, so that this app can start before the service app.</summary>
            protected override void CreateTable()
            {
                string createQuery = "create table if not exists " + ServiceInfoTable +
                    " (service_id NVARCHAR(1024) NOT NULL UNIQUE PRIMARY KEY, service_name NVARCHAR(1024), service_name_sid NVARCHAR(1024)," +
                    " service_icon NVARCHAR(1024), service_default_option BOOLEAN, service_onoff_option BOOLEAN," +
                    " service_show_popup BOOLEAN, service_popup_name NVARCHAR(1024))";
                using (var cmd = new SqliteCommand(createQuery, DbConnection))
                {
                    cmd.ExecuteNonQuery();
                }
            }

            protected override void Migration() { }
        }

        private static string dbPath;

        /// <summary>The database file; by default the service app's one.</summary>
        internal static string DBPath
        {
            get => dbPath ??= Resource.SharedResPath + "/.notification-serviceapp.db";
            set => dbPath = value;
        }

        /// <summary>The service with this id, or null when the service app has not registered it.</summary>
        public static ServiceInfo GetService(string serviceId)
        {
            List<ServiceInfo> list = Select(" where service_id = @serviceId", serviceId);
            return list.Count == 0 ? null : list[0];
        }

        /// <summary>Every registered service.</summary>
        public static List<ServiceInfo> GetServices() => Select("", null);

        /// <summary>Stores a service's on/off option (the service app reads it from the same row).</summary>
        public static void SetOnOffOption(string serviceId, bool on)
        {
            try
            {
                using (var db = new ServiceDB(DBPath))
                using (var cmd = new SqliteCommand("update " + ServiceInfoTable + " set service_onoff_option = @value where service_id = @serviceId;", db.DbConnection))
                {
                    cmd.Parameters.AddWithValue("@value", on ? "true" : "false");
                    cmd.Parameters.AddWithValue("@serviceId", serviceId);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                NotiLogger.Error("failed to update " + serviceId + ": " + e.Message);
            }
        }

        private static List<ServiceInfo> Select(string where, string serviceId)
        {
            var list = new List<ServiceInfo>();
            try
            {
                using (var db = new ServiceDB(DBPath))
                using (var cmd = new SqliteCommand("select service_id, service_name, service_name_sid, service_icon, service_default_option, service_onoff_option, service_show_popup, service_popup_name from " + ServiceInfoTable + where + ";", db.DbConnection))
                {
                    if (serviceId != null)
                    {
                        cmd.Parameters.AddWithValue("@serviceId", serviceId);
                    }
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var info = new ServiceInfo
                            {
                                service_id = Text(reader, 0),
                                service_name = Text(reader, 1),
                                service_name_sid = Text(reader, 2),
                                service_icon = Text(reader, 3),
                                service_default_option = IsTrue(reader, 4),
                                service_show_popup = IsTrue(reader, 6),
                                service_popup_name = Text(reader, 7),
                            };
                            info.service_onoff_option = IsTrue(reader, 5);
                            list.Add(info);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                NotiLogger.Error("failed to read services: " + e.Message);
            }
            return list;
        }

        private static string Text(SqliteDataReader reader, int i) => reader[i] is DBNull || reader[i] == null ? string.Empty : Convert.ToString(reader[i]);

        /// <summary>032 stores booleans as text ("true"/"True") or numbers.</summary>
        private static bool IsTrue(SqliteDataReader reader, int i)
        {
            string text = Text(reader, i);
            return text.StartsWith("tr", StringComparison.OrdinalIgnoreCase) || text == "1";
        }
    }
}
