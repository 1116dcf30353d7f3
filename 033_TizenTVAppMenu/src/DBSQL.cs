/*
 * Builds SQL text for one menu data table: creating it, checking it and its fields in
 * sqlite_master, and reading, updating, searching and deleting rows by menu ID or parent menu ID.
 * Each method only returns a string, and the caller runs it. String arguments go through
 * EscapeSql, which doubles single quotes so each value stays inside its quoted literal. The two
 * update builders also write the finished statement to the debug log.
 */
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using System;

namespace Tizen.TV.App.Menu
{
    internal class DBSQL
    {

        /// <summary>
        /// Doubles each single quote, so O'Neil becomes O''Neil, as SQLite quoting needs. A null
        /// input returns null, and interpolating null gives an empty string, so the literal becomes
        /// ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        public static string GetUpdateItemEnableSQL(string menuID, bool bEnable)
        {
            // The flag is stored as 1 or 0 because the create statement declares Enable as
            // INTEGER.
            int nEnable = bEnable ? 1 : 0;

            string sqlstr = $"UPDATE {DBDataDefine.DB_DATALIST_TABLE} SET {DBColumnName.Enable} = {nEnable} WHERE " +
                $" {DBColumnName.MenuID} = '{EscapeSql(menuID)}';";

            FSLogger.Debug(sqlstr);
            return sqlstr;
        }

        /// <summary>
        /// itemDisplayValue is used only when updateDisplayValue is true. For example, true with
        /// "On" gives SET ItemValue = '...', ItemDisplayValue = 'On' WHERE MenuID = '...'; with
        /// false, the display value column is left unchanged.
        /// </summary>
        public static string GetUpdateItemValueSQL(string menuID, string itemValue, bool updateDisplayValue, string itemDisplayValue = "")
        {

            string sqlstr = $"UPDATE {DBDataDefine.DB_DATALIST_TABLE} SET {DBColumnName.ItemValue} = '{EscapeSql(itemValue)}'";
            if (updateDisplayValue)
            {
                sqlstr += $", {DBColumnName.ItemDisplayValue} = '{EscapeSql(itemDisplayValue)}'";
            }

            // The WHERE clause is added only after the optional column, so both assignments come
            // before the filter.
            sqlstr += $" WHERE " +
                $" {DBColumnName.MenuID} = '{EscapeSql(menuID)}';";

            FSLogger.Debug(sqlstr);
            return sqlstr;
        }

        public static string GetDeleteWithParentIDSQL(string parentMenuID)
        {
            // Matches only direct children of the given ID. Rows further down keep their own,
            // different parent IDs and are not deleted.
            return $"delete from {DBDataDefine.DB_DATALIST_TABLE} where {DBColumnName.ParentMenuID} = '{EscapeSql(parentMenuID)}';";
        }

        public static string GetDeleteWithMenuIDSQL(string menuID)
        {
            return $"delete from {DBDataDefine.DB_DATALIST_TABLE} where {DBColumnName.MenuID} = '{EscapeSql(menuID)}';";
        }

        public static string GetSelectItemsWithParentIDSQL(string parentID)
        {
            // Children come back in ascending Sequence order. The ID-only variant below uses the
            // same filter and order.
            return $"SELECT * FROM {DBDataDefine.DB_DATALIST_TABLE} WHERE {DBColumnName.ParentMenuID} = '{EscapeSql(parentID)}' ORDER BY {DBColumnName.Sequence} ASC;";
        }

        public static string GetSelectItemWithMenuIDSQL(string menuID)
        {
            return $"select * from {DBDataDefine.DB_DATALIST_TABLE} where {DBColumnName.MenuID} = '{EscapeSql(menuID)}';";
        }

        public static string GetSelectIDListWithParentIDSQL(string parentID)
        {
            return $"SELECT {DBColumnName.MenuID} FROM {DBDataDefine.DB_DATALIST_TABLE} WHERE {DBColumnName.ParentMenuID} = '{EscapeSql(parentID)}' ORDER BY {DBColumnName.Sequence} ASC;";
        }

        public static string GetSelectAllIDListSQL()
        {
            return $"SELECT {DBColumnName.MenuID} from {DBDataDefine.DB_DATALIST_TABLE};";
        }

        public static string GetSelectAllSimpleListSQL()
        {
            return $"SELECT {DBColumnName.MenuID},{DBColumnName.DisplayName},{DBColumnName.HelpText},{DBColumnName.ItemDisplayValue},{DBColumnName.ItemValue},{DBColumnName.Description} from {DBDataDefine.DB_DATALIST_TABLE};";
        }

        public static string GetLoadAllSQL()
        {
            string sqlstr = "select * from " + DBDataDefine.DB_DATALIST_TABLE + ";";

            return sqlstr;
        }

        public static string GetSearchDisplayNameSQL(string keyword)
        {

            // The keyword is wrapped in % wildcards for a substring match. EscapeSql changes only
            // quotes, so any % or _ in the keyword still acts as a LIKE wildcard.
            return $"select * from {DBDataDefine.DB_DATALIST_TABLE} where {DBColumnName.DisplayName} like '%{EscapeSql(keyword)}%';";
        }

        public static string GetCreateMenuDataListTableSQL()
        {
            // MenuID is both UNIQUE and the primary key, so inserting a second row with the same
            // ID fails. Because of "if not exists", later calls leave an existing table as it is,
            // even if its columns differ.
            return $"create table if not exists {DBDataDefine.DB_DATALIST_TABLE} ( {DBColumnName.MenuID} TEXT NOT NULL UNIQUE, "
                + $" {DBColumnName.ParentMenuID} TEXT, "
                + $"{DBColumnName.DisplayName} TEXT, "
                + $"{DBColumnName.Visible} INTEGER, "
                + $"{DBColumnName.HelpStyle} TEXT, "
                + $"{DBColumnName.HelpText} TEXT, "
                + $"{DBColumnName.HelpImagePath} TEXT, "
                + $"{DBColumnName.UIStyle} TEXT, "
                + $"{DBColumnName.SelectStyle} TEXT, "
                + $"{DBColumnName.Description} TEXT, "
                + $"{DBColumnName.ItemValue} TEXT, "
                + $"{DBColumnName.ItemDisplayValue} TEXT, "
                + $"{DBColumnName.DynamicVisible} INTEGER, "
                + $"{DBColumnName.Enable} INTEGER, "
                + $"{DBColumnName.Depth} INTEGER, "
                + $"{DBColumnName.MinValue} INTEGER, "
                + $"{DBColumnName.MaxValue} INTEGER, "
                + $"{DBColumnName.StepValue} INTEGER, "
                + $"{DBColumnName.GroupID} INTEGER, "
                + $"{DBColumnName.Category} TEXT, "
                + $"{DBColumnName.Sequence} INTEGER, "
                + $"{DBColumnName.NeedPin} INTEGER, "
                + $"{DBColumnName.DescriptionImage} TEXT, "
                + $"PRIMARY KEY({DBColumnName.MenuID}) )";
        }

        public static string GetVerifyTableSQL(string tablename)
        {
            // sqlite_master has one row per table name, so the count is 1 when the table exists
            // and 0 when it does not.
            return "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = '" + EscapeSql(tablename) + "'";
        }

        public static string GetVerifyFieldSQL(string tablename, string fieldname)
        {
            // The field name is matched anywhere in the stored CREATE text. A name that appears
            // inside a longer column name, or elsewhere in the statement, also gives a count of 1.
            return $"SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = '{EscapeSql(tablename)}' and sql like '%{EscapeSql(fieldname)}%'";
        }

    }
}
