/*
 * Holds constants and device flags for the view plugin data layer, plus small data holder classes.
 * Each flag is looked up the first time its property is read, from a system_info custom boolean or
 * from FSSystemProperty. The result is then kept in a nullable static field. MID_PERF_MODEL reads
 * the two chipset flags, so its first read can fill their caches too. CategoryRootExtension starts
 * both of its sync ranges at DEFAULT_SYNC_RANGE. SendBpiEvent logs an event and hands it to the
 * IPCManager singleton.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin.Data
{
    public class DataDef
    {
        /// <summary>
        /// Expression-bodied getters return the same constant on every read.
        /// </summary>
        public static int DEFAULT_SYNC_RANGE { get => -1; }
        public static int RETRY_SLEEP_TIME { get => 500; }

        public static string FTE_KEY { get => "db/first_screen/fte_status"; }

        /// <summary>
        /// Null until HOTEL_TV_FLAG is first read; after that the looked-up value is returned
        /// without another query.
        /// </summary>
        private static bool? hotel_tv_flag;

        public static bool HOTEL_TV_FLAG
        {
            get
            {
                if (hotel_tv_flag == null)
                {
                    hotel_tv_flag = system_info.GetCustomBoolean("com.quavilor/featureconf/ep.eden_for_b2btv.support");
                }
                return hotel_tv_flag.Value;
            }
        }

        private static bool? oscars_chipset;

        public static bool OSCARS_CHIPSET
        {
            get
            {
                if (oscars_chipset == null)
                {
                    // This is an exact, case-sensitive comparison with the chipset string.
                    oscars_chipset = FSSystemProperty.Chipset == "OSCARS";
                }
                return oscars_chipset.Value;
            }
        }

        private static bool? su2e_chipset;

        public static bool SU2E_CHIPSET
        {
            get
            {
                if (su2e_chipset == null)
                {
                    su2e_chipset = FSSystemProperty.Chipset == "KANTSU2E";
                }
                return su2e_chipset.Value;
            }
        }

        private static bool? low_perf_model;

        public static bool LOW_PERF_MODEL
        {
            get
            {
                if (low_perf_model == null)
                {
                    low_perf_model = FSSystemProperty.IsLightHome;
                }
                return low_perf_model.Value;
            }
        }

        private static bool? mid_perf_model;

        public static bool MID_PERF_MODEL
        {
            get
            {
                if (mid_perf_model == null)
                {
                    // The || operators short-circuit. For example, if SU2E_CHIPSET is true,
                    // OSCARS_CHIPSET and IsTizenLite are not read here, and their caches stay
                    // unfilled.
                    mid_perf_model = SU2E_CHIPSET || OSCARS_CHIPSET || FSSystemProperty.IsTizenLite;
                }
                return mid_perf_model.Value;
            }
        }

        private static bool? android_TV;

        public static bool ANDROID_TV_FLAG
        {
            get
            {
                if (android_TV == null)
                {
                    android_TV = system_info.GetCustomBoolean("com.quavilor/featureconf/android_on_tizen.support");
                }
                return android_TV.Value;
            }
        }
 
        public static string SYSTEM_TILE_ID { get => "d/menu.category"; }
        public static string PARTIAL_UI_LAUNCHER_ID { get => "d/partialuilauncher"; }
        public static string MEDIA_TILE_ID { get => "d/media.zero.category"; }
        public static string ROOT_ID { get => "s/firstscreen"; }
        public static string SIDEBAR_PROCESS { get => "com.quavilor.tv.home.sidebar"; }
        public static bool CATEGORY_TAB_MODE { get => false; }
        
        /// <summary>
        /// Logs the enum name of the event, then sends it through the shared IPCManager.
        /// </summary>
        public static void SendBpiEvent(BPIEvent e)
        {
            FSLogger.InfoC("%s1", FSLogger.GetEnumName(e));
            Singleton<IPCManager>.GetInstance().SendEvent(e);
        }
    }

    public class UIData
    {
        public object extension { get; set; } = null;
    }

    public class CategoryRootExtension
    {
        public string app_id { get; set; } = "";
        public string bp_id { get; set; } = "";
        public string root_id { get; set; } = "";
        /// <summary>
        /// Both sync ranges start at -1 from DEFAULT_SYNC_RANGE until a caller sets them.
        /// </summary>
        public int sync_range { get; set; } = DataDef.DEFAULT_SYNC_RANGE;
        public int portrait_sync_range { get; set; } = DataDef.DEFAULT_SYNC_RANGE;
        public bool preloading { get; set; } = false;
        public bool composition_item { get; set; } = false;
    }
}
