/*
 * Collects the menu's static configuration: identifiers for the root page, special pages and
 * commands, package and app ids, and lookup tables for first-page order and icons, caption
 * options, caption colours and shop logos. readonly fixes only the field reference, so the
 * dictionaries, lists and arrays here can still have their contents changed.
 * DisableMenuClippedPageList and shopLogoArray are not readonly at all. The caption colour tables
 * are two-dimensional arrays indexed by colour row and background column, and shopLogoArray is
 * indexed by the numbers in shopLogoOrderMap.
 */
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.App.Menu
{
    // 模板信息
    internal partial class CommonData
    {
        /// <summary>
        /// Every member is static, so an instance holds no state and this constructor sets nothing.
        /// </summary>
        public CommonData()
        {
        }

        /// <summary>
        /// LogTag and PackageName hold the same string but are separate fields, so changing one
        /// does not change the other.
        /// </summary>
        public static readonly string LogTag = "org.tizen.menu";

        public static readonly string PackageName = "org.tizen.menu";

        // 菜单根节点
        public static readonly string RootMenuID = "mainmenu";

        // 本地条款条目生成的 menu id 规则前缀
        public static readonly string TermsItemMenuIDPrefix = "smarthub-term-";

        // 當前菜單焦點，區分修改元素時，是否更改風格
        public static readonly string CurrentFocusPageID = "FocusPageMenuID";

        // 语言类型 Page id
        public static readonly string OSDLanguageMenuID = "osd-language";

        // 刷新Tooltip信息
        public static readonly string CMDUpdateTooltip = "UpdateTooltip";

        // home-slider
        public static readonly string HOMESLIDER_QUICKSETTING_APP_NAME = "com.quavilor.tv.home.sidebar";

        // quick-setting
        public static readonly string NUMBERPAD_QUICKSETTING_APP_NAME = "com.quavilor.tv.quicksetting";

        public static readonly string LAUNCH_BY_BIXBY = "bixby";

        public static readonly string VOICE_CLIENT_PACKAGE_NAME = "org.tizen.voice-client";

        // fg
        public static readonly string ACTION_PLANNER_SERVICE_PACKAGE_NAME = "com.quavilor.tv.vif";

        /* system-popup user define*/
        public static readonly string ALERT_SYS_POPUP_APP_ID = "org.tizen.alert-syspopup";

        public static readonly string CSACCOUNT = "com.quavilor.tv.CSAccount";

        // tvctx-manager
        public static readonly string TVCTX_MANAGER_APP_ID = "tvctx-manager";
        // BNR_CID
        public static readonly string BNR_CID = "YOUR_BNR_CID";
        // BNR
        public static readonly string BNR_APP_NAME = "OOBEBasic";
        /// <summary>
        /// One string of package ids joined by colons. The last id has no trailing colon, so
        /// splitting on ':' gives one entry per id and no empty tail. A new id added at the end
        /// needs a colon appended to the piece before it, otherwise the two ids fuse into one
        /// entry.
        /// </summary>
        public static readonly string NUIGADGET_PKGIDS =
            "org.tizen.AboutTVGadget:"          +
            "BroadcastingmenuViews:"            +
            "org.tizen.example.WooferEqualizerGadget:"   +
            "org.tizen.IPSettings:"             +
            "org.tizen.example.NetworkSettings:" +
            "org.tizen.NetworkStatus:"          +
            "org.tizen.PowerOnWithMobile:"      +
            "org.tizen.ResetNetwork:"            +
            "org.tizen.WiFiOnOff:"               +
            "org.tizen.Bluetooth.BluetoothGadget:"  +
            "org.tizen.example.BmsSettingNUIGadget:" +
            "org.tizen.WirelessOneConnectGadget:" +
            "org.tizen.RDMDeviceList:" +
            "org.tizen.SignLanguageMode:" +
            "org.tizen.appfw.gadget.SignLanguageDisabledInfo:" +
            "com.quavilor.tv.SPNUIGadget:" +
            "org.tizen.UgManualScan:" +
            "com.quavilor.iwb.menu.uigadget:" +
            "com.quavilor.tv.custom-picture:" +
            "org.tizen.delete_saved_gesture:"+
            "com.quavilor.ep.hotel.uigadgets:"+
            "HbbTVMenuGadget";

        /// <summary>
        /// Gives each top-level page id a 1-based position, from projector-setting at 1 to support
        /// at 7. An id that is not listed has no entry, so the indexer throws KeyNotFoundException
        /// while TryGetValue returns false. Keys are matched case-sensitively by the default string
        /// comparer.
        /// </summary>
        public static readonly Dictionary<string, int> FirstPageOrderMap = new Dictionary<string, int>()
        {
            {"projector-setting", 1},
            {"picture", 2},
            {"sound", 3},
            {"connection", 4},
            {"smartfeature", 5},
            {"system", 6},
            {"support", 7},
        };

        /// <summary>
        /// Maps top-level page ids to icon file names. It covers the seven ids of FirstPageOrderMap
        /// plus game, which has no order entry and shares the support icon file.
        /// </summary>
        public static readonly Dictionary<string, string> FirstPageItemIcon = new Dictionary<string, string>()
        {
            {"projector-setting", "settings_menu_icon_projector.svg"},
            {"picture", "settings_menu_icon_picture.svg"},
            {"sound", "settings_menu_icon_sound.svg"},
            {"smartfeature", "settings_menu_icon_advanced_features.svg"},
            {"connection", "settings_menu_icon_connections.svg"},
            {"system", "settings_menu_icon_general&privacy.svg"},
            {"support", "settings_menu_icon_support.svg"},
            {"game", "settings_menu_icon_support.svg"},//set a default icon
        };

        /// <summary>
        /// Holds page ids, at present only equalizer. The field is not readonly, so other code may
        /// replace the list or change its entries at run time, and every reader sees that change.
        /// </summary>
        public static List<string> DisableMenuClippedPageList = new List<string>
        {
            "equalizer"
        };

        // 字幕页面数据
        public static readonly Dictionary<string, List<string>> CaptionMenuData = new Dictionary<string, List<string>>()
        {
            {"size", new List<string> {"32", "36", "42", "48", "52" } },
            {"caption-style", new List<string> { "ABCabc", "<b>ABCabc</b>", "<i>ABCabc</i>" } },
            {"font-style", new List<string> {"Smr00", "Smr01", "Smr02", "Smr03", "Smr04", "Smr05", "Smr06", "Smr07", "QuavilorOneUI_500" } },
        };

        /// <summary>
        /// Nine rows by seven columns of NUI Color values with RGBA components from 0 to 1. The
        /// rows hold black, white, black, red, green, blue, yellow, magenta and cyan, and the
        /// columns follow the header comment. In every row, columns 0, 1 and 4 are the full colour,
        /// column 3 is (0,0,0,0), and column 5 is the full colour at alpha 0.5. Example:
        /// captionBgColor[3, 2] is red at half intensity with alpha 0.5, (0.5, 0, 0, 0.5), and
        /// column 6 of that row is (0.5, 0, 0, 0.25). An index outside 0..8 or 0..6 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public readonly static Color[,] captionBgColor = new Color[,]
       {
            // =============== Default ================ Dialog background 100 ================ Dialog background 50 ============ transparency ================== semi-transparency ================= less-transparency ================ darken1
          {new Color(0f, 0f, 0f, 1f), new Color(0f, 0f, 0f, 1f),     new Color(0f, 0f, 0f, 0.5f),       new Color(0f, 0f, 0f, 0f),            new Color(0f, 0f, 0f, 1f),               new Color(0f, 0f, 0f, 0.5f),                 new Color(0f, 0f, 0f, 0.25f)},      // CC_Basic10
	      {new Color(1f, 1f, 1f, 1f),        new Color(1f, 1f, 1f, 1f),                 new Color(0.5f, 0.5f, 0.5f, 0.5f), new Color(0f, 0f, 0f, 0f),           new Color(1f, 1f, 1f, 1f),               new Color(1f, 1f, 1f, 0.5f),                 new Color(0.5f, 0.5f, 0.5f, 0.25f)},// CC_Basic1100
	      {new Color(0f, 0f, 0f, 1f),       new Color(0f, 0f, 0f, 1f),                  new Color(0f, 0f, 0f, 0.5f),       new Color(0f, 0f, 0f, 0f),            new Color(0f, 0f, 0f, 1f),               new Color(0f, 0f, 0f, 0.5f),                 new Color(0f, 0f, 0f, 0.25f)},// CC_Basic20
	      {new Color(1f, 0f, 0f, 1f),       new Color(1f, 0f, 0f, 1f),                  new Color(0.5f, 0f, 0f, 0.5f),     new Color(0f, 0f, 0f, 0f),            new Color(1f, 0f, 0f, 1f),               new Color(1f, 0f, 0f, 0.5f),                 new Color(0.5f, 0f, 0f, 0.25f)},   // RED_Full.png
	      {new Color(0f, 1f, 0f, 1f),       new Color(0f, 1f, 0f, 1f),                  new Color(0f, 0.5f, 0f, 0.5f),    new Color(0f, 0f, 0f, 0f),            new Color(0f, 1f, 0f, 1f),                new Color(0f, 1f, 0f, 0.5f),                 new Color(0f, 0.5f, 0f, 0.25f)},// GREEN_Full
	      {new Color(0f, 0f, 1f, 1f),       new Color(0f, 0f, 1f, 1f),                  new Color(0f, 0f, 0.5f, 0.5f),    new Color(0f, 0f, 0f, 0f),            new Color(0f, 0f, 1f, 1f),                new Color(0f, 0f, 1f, 0.5f),                 new Color(0f, 0f, 0.5f, 0.25f)},// BLUE_FULL
	      {new Color(1f, 1f, 0f, 1f),       new Color(1f, 1f, 0f, 1f),                 new Color(0.5f, 0.5f, 0f, 0.5f),  new Color(0f, 0f, 0f, 0f),            new Color(1f, 1f, 0f, 1f),               new Color(1f, 1f, 0f, 0.5f),                  new Color(0.5f, 0.5f, 0f, 0.25f)},// YELLOW_FULL
	      {new Color(1f, 0f, 1f, 1f),       new Color(1f, 0f, 1f, 1f),                 new Color(0.5f, 0f, 0.5f, 0.5f),  new Color(0f, 0f, 0f, 0f),           new Color(1f, 0f, 1f, 1f),                  new Color(1f, 0f, 1f, 0.5f),                new Color(0.5f, 0f, 0.5f, 0.25f)},// MAGENTA_FULL.png
	      {new Color(0f, 1f, 1f, 1f),       new Color(0f, 1f, 1f, 1f),                  new Color(0f, 0.5f, 0.5f, 0.5f),  new Color(0f, 0f, 0f, 0f),            new Color(0f, 1f, 1f, 1f),                  new Color(0f, 1f, 1f, 0.5f),                new Color(0f, 0.5f, 0.5f, 0.25f)}// CYAN_FULL
       };

        /// <summary>
        /// Same nine by seven shape and column order as captionBgColor, but each entry is a colour
        /// name string. In each row the suffix follows the column: _100 or 1100/2100 in columns 0,
        /// 1 and 4, then 50, 10, 50 and 25 or 20 in the others. Rows 0 and 1 are identical.
        /// Example: captionFontColor[5, 6] is CC_Setting_BLUE_25.
        /// </summary>
        public readonly static string[,] captionFontColor = new string[,]
        {
           //  =============== Default ================ Dialog background 100 ======================= Dialog background 50 ====================== transparency ================== semi-transparency ================= less-transparency ================ darken
          {"CC_Basic1100",      "CC_Basic1100",          "CC_Basic150",                  "CC_Basic110",                  "CC_Basic1100",                 "CC_Basic150",                 "CC_Basic120"}, // CC_Basic1100
	        {"CC_Basic1100",        "CC_Basic1100",        "CC_Basic150",                  "CC_Basic110",                  "CC_Basic1100",                 "CC_Basic150",                 "CC_Basic120"},// CC_Basic10
	        {"CC_Basic2100",        "CC_Basic2100",        "CC_Basic250",                  "CC_Basic210",                  "CC_Basic2100",                 "CC_Basic250",                 "CC_Basic220"}, // CC_Basic20
          {"CC_Setting_RED_100", "CC_Setting_RED_100",   "CC_Setting_RED_50",           "CC_Setting_RED_10",           "CC_Setting_RED_100",           "CC_Setting_RED_50",          "CC_Setting_RED_25"}, // CC_Setting_iamge1.png
	        {"CC_Setting_GREEN_100", "CC_Setting_GREEN_100", "CC_Setting_GREEN_50",         "CC_Setting_GREEN_10",         "CC_Setting_GREEN_100",         "CC_Setting_GREEN_50",        "CC_Setting_GREEN_25"},// CC_Setting_image3.png
	        {"CC_Setting_BLUE_100", "CC_Setting_BLUE_100",   "CC_Setting_BLUE_50",         "CC_Setting_BLUE_10",          "CC_Setting_BLUE_100",          "CC_Setting_BLUE_50",         "CC_Setting_BLUE_25"}, // CC_Setting_image4.png
	        {"CC_Setting_YELLOW_100", "CC_Setting_YELLOW_100", "CC_Setting_YELLOW_50",     "CC_Setting_YELLOW_10",        "CC_Setting_YELLOW_100",         "CC_Setting_YELLOW_50",       "CC_Setting_YELLOW_25"}, // CC_Setting_image5.png
	        {"CC_Setting_MAGENTA_100", "CC_Setting_MAGENTA_100", "CC_Setting_MAGENTA_50",     "CC_Setting_MAGENTA_10",        "CC_Setting_MAGENTA_100",       "CC_Setting_MAGENTA_50",     "CC_Setting_MAGENTA_25"}, // CC_Setting_image6.png
	        {"CC_Setting_CYAN_100", "CC_Setting_CYAN_100",   "CC_Setting_CYAN_50",          "CC_Setting_CYAN_10",         "CC_Setting_CYAN_100",          "CC_Setting_CYAN_50",        "CC_Setting_CYAN_25"} // CC_Setting_image7.png
        };// CC_Setting_RED_100.png

        // font edge color
        public readonly static string[,] captionEdgeColor = new string[,]
        {
           //  =============== Default ================ Dialog background 100 ======================= Dialog background 50 ====================== transparency ================== semi-transparency ================= less-transparency ================ darken
          {"CC_Basic2100",       "CC_Basic2100",           "CC_Basic250",                   "CC_Basic210",                  "CC_Basic2100",                  "CC_Basic250",                "CC_Basic220"}, // CC_Basic1100
	        {"CC_Basic1100",         "CC_Basic1100",         "CC_Basic150",                   "CC_Basic110",                  "CC_Basic1100",                  "CC_Basic150",                "CC_Basic120"}, // CC_Basic10
	        {"CC_Basic2100",         "CC_Basic2100",         "CC_Basic250",                   "CC_Basic210",                  "CC_Basic2100",                  "CC_Basic250",               "CC_Basic220" },// CC_Basic20
	        {"CC_Setting_RED_100", "CC_Setting_RED_100",   "CC_Setting_RED_50",           "CC_Setting_RED_10",           "CC_Setting_RED_100",           "CC_Setting_RED_50",          "CC_Setting_RED_25" },// CC_Setting_image1.png
	        {"CC_Setting_GREEN_100", "CC_Setting_GREEN_100", "CC_Setting_GREEN_50",         "CC_Setting_GREEN_10",         "CC_Setting_GREEN_100",         "CC_Setting_GREEN_50",          "CC_Setting_GREEN_25"}, // CC_Setting_image3.png
	        {"CC_Setting_BLUE_100", "CC_Setting_BLUE_100",   "CC_Setting_BLUE_50",         "CC_Setting_BLUE_10",          "CC_Setting_BLUE_100",          "CC_Setting_BLUE_50",         "CC_Setting_BLUE_25"},// CC_Setting_image4.png
	        {"CC_Setting_YELLOW_100", "CC_Setting_YELLOW_100", "CC_Setting_YELLOW_50",     "CC_Setting_YELLOW_10",        "CC_Setting_YELLOW_100",         "CC_Setting_YELLOW_50",       "CC_Setting_YELLOW_25"}, // CC_Setting_image5.png
	        {"CC_Setting_MAGENTA_100", "CC_Setting_MAGENTA_100", "CC_Setting_MAGENTA_50",     "CC_Setting_MAGENTA_10",        "CC_Setting_MAGENTA_100",       "CC_Setting_MAGENTA_50",     "CC_Setting_MAGENTA_25" }, // CC_Setting_image6.png
	        {"CC_Setting_CYAN_100", "CC_Setting_CYAN_100",   "CC_Setting_CYAN_50",          "CC_Setting_CYAN_10",         "CC_Setting_CYAN_100",          "CC_Setting_CYAN_50",        "CC_Setting_CYAN_25"} // CC_Setting_image7.png
        };// CC_Setting_RED_100.png


        /// <summary>
        /// Thirty-one entries at indices 0 to 30, matching the 31 values 0 to 30 in
        /// shopLogoOrderMap, so the number looked up there selects the logo name here. Index 0
        /// pairs with the key none. Example: the key mapped to 10 selects the entry at index 10,
        /// which is the tenth logo name after the first entry. The field is not readonly, so its
        /// entries can be reassigned.
        /// </summary>
        public static string[] shopLogoArray = new string[]
        {
            "",
            "L_logo_angeloni",
            "L_logo_casasbahia",
            "L_logo_big",
            "L_logo_bompreco",
            "L_logo_carrefour",
            "L_logo_citylar",
            "L_logo_eletroshopping",
            "L_logo_extra",
            "L_logo_fastshop",
            "L_logo_fnac",
            "L_logo_fujioka",
            "L_logo_gbarbosa",
            "L_logo_gazin",
            "L_logo_insinuante",
            "L_logo_laser",
            "L_logo_americanas",
            "L_logo_cem",
            "L_logo_lojascolombo",
            "L_logo_magazineluiza",
            "L_logo_multisom",
            "L_logo_novomundo",
            "L_logo_paraiba",
            "L_logo_pernambucanas",
            "L_logo_pontofrio",
            "L_logo_rabelo",
            "L_logo_ricardoeletro",
            "L_logo_salfer",
            "L_logo_sams",
            "L_logo_walmart",
            "L_logo_yamada"
        };

        /// <summary>
        /// Maps lowercase shop keys to positions in shopLogoArray. Lookups are case-sensitive, and
        /// a key not listed makes the indexer throw KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<string, int> shopLogoOrderMap = new Dictionary<string, int>()
        {
            {"none", 0},
            {"angeloni", 1},
            {"casasbahia", 2},
            {"big", 3},
            {"bompreco", 4},
            {"carrefour", 5},
            {"citylar", 6},
            {"eletroshopping", 7},
            {"extra", 8},
            {"fastshop", 9},
            {"fnac", 10},
            {"fujioka", 11},
            {"gbarbosa", 12},
            {"gazin", 13},
            {"insinuante", 14},
            {"laser", 15},
            {"americanas", 16},
            {"cem", 17},
            {"lojascolombo", 18},
            {"magazineluiza", 19},
            {"multisom", 20},
            {"novomundo", 21},
            {"paraiba", 22},
            {"pernambucanas", 23},
            {"pontofrio", 24},
            {"rabelo", 25},
            {"ricardoeletro", 26},
            {"salfe", 27},
            {"sams", 28},
            {"walmart", 29},
            {"yamada", 30},
        };
    }
}
