/*
 * Holds the fixed keys and values for the menu data database: the vconf key and its two values
 * that mark whether the data database should be reset, the table name, and the table's column
 * names.
 */
namespace Tizen.TV.App.Menu
{
    public class DBDataDefine
    {
        /// <summary>
        /// Vconf key for the reset mark; DATA_DB_RESET (1) means reset and DATA_DB_NOT_RESET (0)
        /// means keep the data.
        /// </summary>
        public static readonly string DATA_DB_RESET_VCONF = "db/menu/data_db_reset";
        /// reset 1 Enable
        public static readonly int DATA_DB_RESET = 1;
        public static readonly int DATA_DB_NOT_RESET = 0;

        /// <summary>
        /// DataDB Table Name
        /// </summary>
        public static readonly string DB_DATALIST_TABLE = "menu_datalist";
    }

    /// <summary>
    /// Each field holds a string equal to its own name, so callers refer to a column through the
    /// field instead of a literal. There are 23 of them, the same count as the properties of
    /// MenuDataNode.
    /// </summary>
    public class DBColumnName
    {
        public static string MenuID = "MenuID";
        public static string DisplayName = "DisplayName";
        public static string ParentMenuID = "ParentMenuID";
        public static string ItemValue = "ItemValue";
        public static string ItemDisplayValue = "ItemDisplayValue";
        public static string Description = "Description";
        public static string Visible = "Visible";
        public static string DynamicVisible = "DynamicVisible";
        public static string Enable = "Enable";
        public static string Depth = "Depth";
        public static string UIStyle = "UIStyle";
        public static string SelectStyle = "SelectStyle";
        public static string HelpStyle = "HelpStyle";
        public static string HelpText = "HelpText";
        public static string HelpImagePath = "HelpImagePath";
        public static string MinValue = "MinValue";
        public static string MaxValue = "MaxValue";
        public static string StepValue = "StepValue";
        public static string Category = "Category";
        public static string GroupID = "GroupID";
        public static string Sequence = "Sequence";
        public static string NeedPin = "NeedPin";
        public static string DescriptionImage = "DescriptionImage";
    }
}
