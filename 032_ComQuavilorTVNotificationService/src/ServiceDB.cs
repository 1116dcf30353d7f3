/*
 * Stores notification service records in an SQLite database file under the shared resource path,
 * through one lazily created instance built on DBManager. It keeps two tables: service_info holds
 * one full row per service, and service_list holds bare service ids. Reads map rows to ServiceInfo
 * by column position. Writes either bind parameters or splice values escaped by EscapeSql into the
 * SQL text. SQLite and invalid-operation errors are mostly logged and turned into null or a plain
 * return, while other exceptions are rethrown, and the base class drives the overridden
 * VerifyTable, CreateTable, Migration and OnRetrySuccess hooks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mono.Data.Sqlite;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    internal class ServiceDB : DBManager
    {
        /// <summary>
        /// Table holding one row per service with every ServiceInfo field; its column order is the
        /// one CreateServiceInfoTable defines and ServiceFromData reads by index.
        /// </summary>
        private const string SERVICE_INFO = "service_info";
        /// <summary>
        /// Table holding only service ids, in a single service_id column.
        /// </summary>
        private const string SERVICE_LIST = "service_list";


        /// <summary>
        /// Single shared instance, created on the first read of Instance and returned on every
        /// later read.
        /// </summary>
        private static ServiceDB dataManager;
        public static ServiceDB Instance
        {
            get
            {
                if (dataManager == null)
                {
                    dataManager = new ServiceDB();
                }

                return dataManager;
            }
        }

        /// <summary>
        /// Private so that Instance is the only way to get an object; the database file name is
        /// appended to the shared resource path, and the second argument is passed to the base
        /// class as is.
        /// </summary>
        private ServiceDB() : base(Resource.Path.SharedRes + "/.notification-serviceapp.db", 0)
        {
            ComUtil.LOGI("run construct");
        }
        
        /// <summary>
        /// Get a property value for a given service in db as a string.
        /// </summary>
        /// <param name="serviceId">The id of the service for which to get a value.</param>
        /// <param name="key">the name of the property (item) for which to get the value.</param>
        /// <returns> A value for the specified property (item) associated with the associated service id.</returns>
        public string GetItem(string serviceId, string key)
        {
            // The key is placed into the SQL text as a column name, so it must be a real column of
            // service_info such as ServiceInfo.SERVICE_ONOFF_OPTION; only the service id is bound
            // as a parameter.
            string selectQuery = "select " + key + " from " + SERVICE_INFO + " where " + ServiceInfo.SERVICE_ID + " = @serviceId;";
            try
            {
                using (SqliteCommand cmd = new SqliteCommand(selectQuery, DbConnection))
                {
                    cmd.Parameters.AddWithValue("@serviceId", serviceId);
                    // exec query
                    using (var reader = cmd.ExecuteReader())
                    {
                        // Only the first matching row is read, and since service_id is the primary
                        // key there is at most one; column 0 is the requested key.
                        if (reader.Read())
                        {
                            var value = reader.GetString(0);
                            ComUtil.LOGI("key:" + key + ", value:" + value);
                            return value;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // SQLite and invalid-operation failures are logged and reported as null, the same
                // result as a missing row, so callers cannot tell the two apart; any other
                // exception propagates.
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                    return null;
                }

                throw;
            }

            // Not found
            return null;
        }


        // Service

        /// <summary>
        /// Get a service information for a specified service_id.
        /// </summary>
        public ServiceInfo GetService(string serviceId)
        {
            // select * returns columns in table order, which ServiceFromData relies on when it
            // reads them by position 0 to 7.
            string selectQuery = "select * from " + SERVICE_INFO + " where " + ServiceInfo.SERVICE_ID + " = @serviceId;";
            try
            {
                using (SqliteCommand cmd = new SqliteCommand(selectQuery, DbConnection))
                {
                    cmd.Parameters.AddWithValue("@serviceId", serviceId);
                    // exec query
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // The reader is still on the row here, so the ServiceFromData
                            // constructor copies its fields before the reader is disposed.
                            return new ServiceFromData(reader);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                    return null;
                }

                throw;
            }

            // Not found
            return null;

        }

        /// <summary>
        /// Get a information for all services in a list.
        /// </summary>
        public List<ServiceInfo> GetServices()
        {
            string selectQuery = "select * from " + SERVICE_INFO + ";";
            try
            {
                using (SqliteCommand cmd = new SqliteCommand(selectQuery, DbConnection))
                {
                    // exec query
                    using (var reader = cmd.ExecuteReader())
                    {
                        // An empty table gives an empty list, while a caught database error gives
                        // null, so callers must handle both.
                        var serviceList = new List<ServiceInfo>();
                        while (reader.Read())
                        {
                            serviceList.Add(new ServiceFromData(reader));
                        }

                        return serviceList;
                    }
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                    return null;
                }

                throw;
            }
        }

        /// <summary>
        /// Update service information in DB.
        /// if the service already exists, its value will be updated.
        /// </summary>
        /// <param name="service"></param>
        public void UpdateService(ServiceInfo service)
        {
            // Builds one update of every column but the id, keyed by service_id; if no row has
            // that id nothing changes and nothing is inserted.
            StringBuilder updateQuery = new StringBuilder();
            try
            {
                // Text fields go through EscapeSql, e.g. the name Bob's is written as 'Bob''s'; a
                // null text field appends nothing and is stored as an empty string. The bool
                // fields are appended in their text form, True or False, which StringToBool later
                // reads back as true or false.
                updateQuery.Append("update " + SERVICE_INFO + " set ")
                    .Append(ServiceInfo.SERVICE_NAME).Append(" = '").Append(EscapeSql(service.service_name)).Append("', ")
                    .Append(ServiceInfo.SERVICE_NAME_SID).Append(" = '").Append(EscapeSql(service.service_name_sid)).Append("', ")
                    .Append(ServiceInfo.SERVICE_ICON).Append(" = '").Append(EscapeSql(service.service_icon)).Append("', ")
                    .Append(ServiceInfo.SERVICE_DEFAULT_OPTION).Append(" = '").Append(service.service_default_option).Append("', ")
                    .Append(ServiceInfo.SERVICE_ONOFF_OPTION).Append(" = '").Append(service.service_onoff_option).Append("', ")
                    .Append(ServiceInfo.SERVICE_SHOW_POPUP).Append(" = '").Append(service.service_show_popup).Append("', ")
                    .Append(ServiceInfo.SERVICE_POPUP_NAME).Append(" = '").Append(EscapeSql(service.service_popup_name)).Append("' ")
                    .Append("where ").Append(ServiceInfo.SERVICE_ID).Append(" = '").Append(EscapeSql(service.service_id)).Append("';");
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // StringBuilder.Append throws ArgumentOutOfRangeException when the builder would
                // exceed its maximum capacity; the update is then dropped after logging.
                ComUtil.LOGE(ex.Message);
                return;
            }

            ComUtil.LOGI("update all info:" + service.service_id);
            // Execution of the built statement is handed to the base TryExecuteCmd.
            TryExecuteCmd(updateQuery.ToString());
        }

        /// <summary>
        /// Update the property for a service.
        /// </summary>
        /// <param name="serviceId">The id of the service for which to store a value.</param>
        /// <param name="key">the name of the property (item) for which to set the value.</param>
        /// <param name="value">the value.</param>
        public void UpdateItem(string serviceId, string key, string value)
        {
            // As in GetItem, key is spliced in as a column name, while value and serviceId are
            // bound, so value needs no quote escaping.
            string updateQuery = "update " + SERVICE_INFO +
                                 " set " + key + " = @value" +
                                 " where " + ServiceInfo.SERVICE_ID + " = @serviceId;";
            try
            {
                using (SqliteCommand cmd = new SqliteCommand(updateQuery, DbConnection))
                {
                    cmd.Parameters.AddWithValue("@value", value);
                    cmd.Parameters.AddWithValue("@serviceId", serviceId);
                    ComUtil.LOGI("update info:" + value);
                    // Affects zero rows when the id is absent, and no error is raised for that.
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                    return;
                }

                throw;
            }
        }

        /// <summary>
        /// Removes only the service_info row; the matching service_list entry goes through
        /// DeleteServiceId, which ServiceManager.DeleteService calls right after this.
        /// </summary>
        public void DeleteService(string serviceId)
        {
            string deleteQuery = "delete from " + SERVICE_INFO + " where " + ServiceInfo.SERVICE_ID + " = '" + EscapeSql(serviceId) + "';";
            TryExecuteCmd(deleteQuery);
        }

        /// <summary>
        /// Set the information of the service.
        /// </summary>
        /// <param name="service"></param>
        public void InsertService(ServiceInfo service)
        {
            // The column list and the values list must match position for position: id, name, name
            // sid, icon, the three option flags, popup name. A second row with the same service_id
            // breaks the primary key, so ServiceManager.AddService checks IsExistService first and
            // sends known ids to UpdateService.
            StringBuilder insertQuery = new StringBuilder();
            try
            {
                insertQuery.Append("insert into " + SERVICE_INFO + " ('")
                    .Append(ServiceInfo.SERVICE_ID).Append("', '")
                    .Append(ServiceInfo.SERVICE_NAME).Append("', '")
                    .Append(ServiceInfo.SERVICE_NAME_SID).Append("', '")
                    .Append(ServiceInfo.SERVICE_ICON).Append("', '")
                    .Append(ServiceInfo.SERVICE_DEFAULT_OPTION).Append("', '")
                    .Append(ServiceInfo.SERVICE_ONOFF_OPTION).Append("', '")
                    .Append(ServiceInfo.SERVICE_SHOW_POPUP).Append("', '")
                    .Append(ServiceInfo.SERVICE_POPUP_NAME).Append("') VALUES ('")
                    .Append(EscapeSql(service.service_id)).Append("', '")
                    .Append(EscapeSql(service.service_name)).Append("', '")
                    .Append(EscapeSql(service.service_name_sid)).Append("', '")
                    .Append(EscapeSql(service.service_icon)).Append("', '")
                    .Append(service.service_default_option).Append("', '")
                    .Append(service.service_onoff_option).Append("', '")
                    .Append(service.service_show_popup).Append("', '")
                    .Append(EscapeSql(service.service_popup_name)).Append("');");

            }
            catch (ArgumentOutOfRangeException ex)
            {
                ComUtil.LOGE(ex.Message);
                return;
            }

            ComUtil.LOGI("insert service info:" + service.service_id);
            TryExecuteCmd(insertQuery.ToString());
        }

        /// <summary>
        /// Check whether the service with the given key is already included in the DB.
        /// </summary>
        public bool IsExistService(string serviceId)
        {
            // EscapeSql lets ids containing apostrophes match; the yes or no answer comes from the
            // base CheckQueryExisting.
            string selectQuery = "select * from " + SERVICE_INFO + " where " + ServiceInfo.SERVICE_ID + " = '" + EscapeSql(serviceId) + "';";
            return CheckQueryExisting(selectQuery);
        }

        //Service ID
        public bool IsExistServiceId(string serviceId)
        {
            // Same check against service_list, which can hold an id without a service_info row,
            // since ServiceManager.AddServiceId inserts only there.
            string selectQuery = "select * from " + SERVICE_LIST + " where " + ServiceInfo.SERVICE_ID + " = '" + EscapeSql(serviceId) + "';";
            return CheckQueryExisting(selectQuery);
        }

        public IList<String> GetServiceIdList()
        {
            // Column 0 of each row is the id; an empty table gives an empty list and a caught
            // error gives null.
            string selectQuery = "select service_id from " + SERVICE_LIST;
            try
            {
                using (SqliteCommand cmd = new SqliteCommand(selectQuery, DbConnection))
                {
                    // exec query
                    using (var reader = cmd.ExecuteReader())
                    {
                        var serviceidList = new List<string>();
                        while (reader.Read())
                        {
                            serviceidList.Add(reader.GetString(0));
                        }

                        return serviceidList;
                    }
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                    return null;
                }

                throw;
            }
        }

        public void DeleteServiceId(string serviceId)
        {
            string deleteQuery = "delete from " + SERVICE_LIST + " where " + ServiceInfo.SERVICE_ID + " = '" + EscapeSql(serviceId) + "';";
            TryExecuteCmd(deleteQuery);
        }

        /// <summary>
        /// Set the ID of the service.
        /// </summary>
        /// <param name="serviceId"></param>
        public void InsertServiceId(string serviceId)
        {
            // A second insert of the same id hits the primary key of service_list, so
            // ServiceManager.AddServiceId and AddService call IsExistServiceId before this.
            string insertQuery = "insert into " + SERVICE_LIST +
                            " ('" + ServiceInfo.SERVICE_ID + "') VALUES ('" +  EscapeSql(serviceId) + "');";
            ComUtil.LOGI("insert into service_list:" + serviceId);
            TryExecuteCmd(insertQuery);
        }

         
        // Overided functions
        protected override void VerifyTable()
        {
            // Each table is checked and recreated on its own, so a missing service_list is rebuilt
            // without touching existing service_info rows.
            if(!IsExistTable(SERVICE_INFO)) {
                ComUtil.LOGE("recovery table: " + SERVICE_INFO);
                CreateServiceInfoTable();
            }

            if(!IsExistTable(SERVICE_LIST)) {
                ComUtil.LOGE("recovery table: " + SERVICE_LIST);
                CreateServiceIdTable();
            }
        }
        
        /// <summary>
        /// Both creations use create table if not exists, so calling this while the tables exist
        /// leaves them and their rows as they are.
        /// </summary>
        protected override void CreateTable()
        {
            CreateServiceInfoTable();
            CreateServiceIdTable();
        }

        /// <summary>
        /// Copies all service_info rows into memory, drops the table, recreates the schema and
        /// reinserts the rows through InsertService.
        /// </summary>
        protected override void Migration()
        {
            // backup data
            var oldServiceInfoData = new List<ServiceInfo>();
            try
            {
                using (SqliteCommand cmd = new SqliteCommand("select * from " + SERVICE_INFO, DbConnection))
                using (SqliteDataReader dataReader = cmd.ExecuteReader())
                {
                    // set reader property to row
                    while (dataReader.Read())
                    {
                        // Old rows are read from positions 1 to 8, one further than the 0 to 7
                        // that ServiceFromData reads from the current layout, and the three option
                        // columns pass through StringToBool.
                        oldServiceInfoData.Add(new ServiceInfo
                        {
                            service_id = dataReader.GetString(1),
                            service_name = dataReader.GetString(2),
                            service_name_sid = dataReader.GetString(3), 
                            service_icon = dataReader.GetString(4),
                            service_default_option = StringToBool(dataReader.GetString(5)),
                            service_onoff_option = StringToBool(dataReader.GetString(6)),
                            service_show_popup = StringToBool(dataReader.GetString(7)),
                            service_popup_name = dataReader.GetString(8)
                        });
                    }
                }

                // remove old table
                using (SqliteCommand cmd = new SqliteCommand("drop table " + SERVICE_INFO, DbConnection))
                {
                    cmd.ExecuteNonQuery();
                    ComUtil.LOGI("drop old " + SERVICE_INFO);
                }
            }
            catch (Exception e)
            {
                // If reading or dropping fails, the error is logged and the remaining steps still
                // run; rows read before the failure are kept in the list.
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw;
                }
            }

            // create table
            CreateTable();

            //restore data
            foreach (var info in oldServiceInfoData)
            {
                // Before this loop CreateTable has recreated service_info, and its if not exists
                // clause leaves service_list untouched; each row then goes through the normal
                // insert, so values are escaped again and flags are written as True or False text.
                InsertService(info);
            }
        }

        // Private functions
        private void CreateServiceInfoTable()
        {
            // service_id is the primary key, so there is one row per id; the three option columns
            // are declared BOOLEAN and receive the True or False text that InsertService and
            // UpdateService write.
            StringBuilder createQuery = new StringBuilder();
            try
            {
                createQuery.Append("create table if not exists " + SERVICE_INFO + " (")
                    .Append(ServiceInfo.SERVICE_ID).Append(" NVARCHAR(1024) NOT NULL UNIQUE PRIMARY KEY, ")
                    .Append(ServiceInfo.SERVICE_NAME).Append(" NVARCHAR(1024) NULL, ")
                    .Append(ServiceInfo.SERVICE_NAME_SID).Append(" NVARCHAR(1024) NULL, ")
                    .Append(ServiceInfo.SERVICE_ICON).Append(" NVARCHAR(2048) NULL, ")
                    .Append(ServiceInfo.SERVICE_DEFAULT_OPTION).Append(" BOOLEAN, ")
                    .Append(ServiceInfo.SERVICE_ONOFF_OPTION).Append(" BOOLEAN, ")
                    .Append(ServiceInfo.SERVICE_SHOW_POPUP).Append(" BOOLEAN, ")
                    .Append(ServiceInfo.SERVICE_POPUP_NAME).Append(" NVARCHAR(1024) NULL)");
            }
            catch (ArgumentOutOfRangeException ex)
            {
                ComUtil.LOGE(ex.Message);
                return;
            }

            try
            {
                using (SqliteCommand cmd = new SqliteCommand(createQuery.ToString(), DbConnection))
                {
                    if (cmd != null)
                    {
                        // Runs the statement through ExecuteReader and disposes the returned
                        // reader at once; the using block disposes the command as well.
                        var datareader = cmd.ExecuteReader();
                        ComUtil.LOGI("create " + SERVICE_INFO +  " table");
                        datareader?.Dispose();
                        cmd?.Dispose();
                    }
                }
            }
            catch(Exception e)
            {
                // A creation failure is logged with the full exception text and not rethrown, so
                // later queries on the missing table fail with the errors the other methods catch.
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE("failed to create " + SERVICE_INFO + " table:" + e);
                }
                else
                {
                    throw;
                }
            }
        }

        private void CreateServiceIdTable()
        {
            // Single-column table whose primary key rejects a second copy of the same id.
            string createQuery = "create table if not exists " + SERVICE_LIST +
                                " (service_id NVARCHAR(1024) NOT NULL UNIQUE PRIMARY KEY)";
            try
            {
                using (SqliteCommand cmd = new SqliteCommand(createQuery, DbConnection))
                {
                    cmd.ExecuteNonQuery();
                    ComUtil.LOGI("create " + SERVICE_LIST + " table");
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE("failed to create " + SERVICE_LIST + " table:" + e);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// When the base reports a successful retry, services are registered first and then
        /// verified, in that order.
        /// </summary>
        protected override void OnRetrySuccess()
        {
            ServiceController.RegisterServiceByDisclaimerAgree();
            ServiceController.VerifyService();
        }
        private static bool StringToBool(string option)
        {
            // Checks the first two letters, case sensitive: True, true and Trash give true, while
            // TRUE, 1, empty or null give false.
            return option != null && (option.StartsWith("Tr") || option.StartsWith("tr"));
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g.
            // it's becomes it''s; null stays null.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Builds a ServiceInfo from the reader's current row by position, in the column order of
        /// CreateServiceInfoTable, so Read must already have placed the reader on a row.
        /// </summary>
        private class ServiceFromData : ServiceInfo
        {
            public ServiceFromData(SqliteDataReader dataReader)
            {
                service_id = dataReader.GetString(0);
                service_name = dataReader.GetString(1);
                service_name_sid = dataReader.GetString(2);
                service_icon = dataReader.GetString(3);
                service_default_option = StringToBool(dataReader.GetString(4));
                service_onoff_option = StringToBool(dataReader.GetString(5));
                service_show_popup = StringToBool(dataReader.GetString(6));
                service_popup_name = dataReader.GetString(7);
            }
        }
    }
}
