/*
 * Holds process-wide values shared by the home components: the package's install path and the
 * library paths built from it, fixed config keys, cached device flags, and storage of the tab
 * list. Each flag property reads its source once and keeps the answer in a nullable field, so
 * later reads skip the config or file lookup. The tab list is written through the config adapter
 * on a background task and read back synchronously as JSON, so GetTabCache returns what SetTabList
 * stored once that task has run.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter.StrKey;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.newhome";

        /// <summary>
        /// Filled on the first read of BASE_PATH. If the package manager returns null, it stays
        /// null and each later read repeats the lookup.
        /// </summary>
        private static string basePath = null;

        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(Globals.PACKAGE_ID);
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", PACKAGE_ID, basePath);
                }
                return basePath;
            }
        }

        /// <summary>
        /// Initialized the first time Globals is used, so that first use already queries the
        /// package manager through BASE_PATH. Static initializers run in text order, so basePath's
        /// initializer runs before this one; placed below this line, it would reset the cached path
        /// to null afterwards.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string HOME_COMMON_DLL = "HomeCommon.dll";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceHome.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceHome.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceHome.resources.dll";

        /// <summary>
        /// Both ids use the same component path with different second arguments, and both are
        /// computed once during type initialization.
        /// </summary>
        public static readonly string LIVETV_TV_ID = Component.ComponentID("s/livetv", "RF");
        public static readonly string LIVETV_TVPLUS_ID = Component.ComponentID("s/livetv", "TVPLUS");
    }

    public static class ProgramLockKey
    {
        public static readonly string PROGRAMLOCK = "db/menu/broadcasting/program-rating-lock";
        public static readonly string TV_Y = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y";
        public static readonly string TV_Y7 = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y7";
        public static readonly string TV_G = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_g";
        public static readonly string TV_PG = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_pg";
        public static readonly string TV_14 = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_14";
        public static readonly string TV_MA = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma";

        public static readonly string MOVIE_RATING = "db/menu/broadcasting/program_rating_lock/movie_rating";
        public static readonly string MOVIE_RATING_NR = "db/menu/broadcasting/program_rating_lock/movie_rating_nr";
    }
    public static class TVSystemInfo
    {
        /// <summary>
        /// Null until the first read succeeds. An exception leaves it null, so the next read tries
        /// the config again.
        /// </summary>
        private static bool? isATSC;
        public static bool IsATSC
        {
            get
            {
                try
                {
                    if (isATSC == null)
                    {
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SYSTEM_DTV_DEFAULT_MODE, out int type);
                        // Only a stored mode of 0 counts as true; any other value caches false.
                        isATSC = type == 0;
                    }
                    return isATSC.Value;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                // Reached only when the lookup threw; false is returned without being cached.
                return false;
            }
        }

        /// <summary>
        /// Cached the same way as isATSC: a throwing lookup returns false and leaves the field null
        /// so it is retried.
        /// </summary>
        private static bool? isKOR;
        public static bool IsKOR
        {
            get
            {
                try
                {
                    if (isKOR == null)
                    {
                        isKOR = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/searchall.adult_lock");
                    }
                    return isKOR.Value;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                return false;
            }
        }

        private static bool? sidebarMode;
        public static bool IsSideBarMode
        {
            get
            {
                if (sidebarMode is null)
                {
                    // many of Home component uses side-bar mode check, so making it cache here would be helpful for performance
                    string s_externalModePath = DB.PATH_ROOT + "shared/res/SidebarMode";
                    // The file is checked once per process, so creating or deleting it later is
                    // not seen.
                    sidebarMode = File.Exists(s_externalModePath);

                    FSLogger.ErrorC("SidebarMode : %s1", sidebarMode.Value ? "T" : "F");
                }

                return sidebarMode.Value;
            }
        }
    }

    public static class TabListInfo
    {
        public static void SetTabList(Dictionary<string, string> dic)
        {
            // The read, compare and write run on a parallel task with abortable false, and the
            // caller returns at once. dic is serialized on that task, so its contents at that
            // moment are what gets stored.
            FSParallelThread.Task(o => 
            {
                FSConfigAdapter.GetInstance().GetConfigStr(StrKey.HOME_TAB_CATEGORIES_LIST, out string content);
                string json = JsonMap.Serialize(dic);
                if (json == null)
                {
                    FSLogger.DebugC("data is null");
                    return null;
                }

                // A config write happens only when the JSON differs; for example, setting the same
                // dictionary twice produces one write.
                if (!string.Equals(json, content))
                {
                    FSConfigAdapter.GetInstance().SetConfigStr(StrKey.HOME_TAB_CATEGORIES_LIST, json);
                }

                // The delegate returns null on every path.
                return null;
            }, null, abortable: false);
        }

        public static Dictionary<string, string> GetTabCache()
        {
            // Starts empty, so callers get an empty dictionary, not null, when nothing is stored
            // or the read or parse throws.
            Dictionary<string, string> dic = new Dictionary<string, string>();

            try
            {
                FSConfigAdapter.GetInstance().GetConfigStr(StrKey.HOME_TAB_CATEGORIES_LIST, out string content);

                // A null, empty or whitespace-only stored value skips parsing and leaves the empty
                // dictionary.
                if (!string.IsNullOrWhiteSpace(content))
                {
                    dic = JsonMap.Deserialize<Dictionary<string, string>>(content);
                }
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            return dic;
        }
    }
}
