/*
 * Holds the file paths the menu uses for its data cache database, its cache-ready and
 * language-ready flag files and its suggestion data, each built under DB.PATH_DATA.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    public class ConfigFile
    {
        public static string DB_CACHE_FILE = DB.PATH_DATA + "menuDataCache.db";
        public static readonly string DB_READY_FLAG = DB.PATH_DATA + "menuDataCacheReady";
        public static readonly string LANGUAGE_READY_FLAG = DB.PATH_DATA + "LanguageReady";
        public static readonly string SUGGESTION_DATA_FILE = DB.PATH_DATA + "Suggestions";
    }
}
