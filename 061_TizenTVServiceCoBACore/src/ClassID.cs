/*
 * Gathers string identifiers as public constants and has no behavior. Most values are an "s/" or
 * "d/" prefix plus a base name. The related layer, row or category IDs extend that base with a dot
 * suffix, for example "s/source" and "s/source.layer.hdmi". Because these are const fields, C#
 * copies each value into every assembly that references it at compile time. A changed value
 * therefore reaches other assemblies only after they are rebuilt.
 */
namespace Tizen.TV.Service.CoBA.Core
{
    public class ClassID
    {
        public const string FIRSTSCREEN =   "s/firstscreen";
        public const string APP_LAYER =     "s/app.layer";
        public const string SYSTEM_LAYER =  "s/system.layer";
        public const string TERRA_LAYER =   "s/terra.layer";
        public const string NATIVEAPP =     "s/nativeapp";
        // SETUP
        public const string SETUP_LAYER =           "s/setup.layer";
        /// <summary>
        /// The preview ID extends the setup layer ID rather than a bare "s/setup" base, which no
        /// constant here defines.
        /// </summary>
        public const string SETUP_PREVIEW =           "s/setup.layer.preview";
        // DEMO
        public const string WEBAPP =        "d/webapp";
        public const string WEBAPP_LAYER =  "d/webapp.layer";
        public const string WEBAPP_ROW =    "d/webapp.row";
        // ADS Data
        public const string ADS =           "s/ads";
        public const string ADS_LAYER =     "s/ads.layer";
        // APPS Data
        public const string APPS =                  "s/apps";
        public const string APPS_RECENT_LAYER =     "s/apps.recent_layer";
        public const string APPS_RECOMMEND_LAYER =  "s/apps.recommend_layer";
        // DEMO Data
        public const string DEMO =          "d/demo";
        public const string DEMO_LAYER =    "d/demo.layer";
        // INTERNET Data
        public const string INTERNET =                  "org.tizen.browser";
        public const string INTERNET_RECENT_LAYER =     "org.tizen.browser.recent_layer";
        public const string INTERNET_RECOMMEND_LAYER =  "org.tizen.browser.recommend_layer";
        // LIVETV Data
        public const string LIVETV =            "s/livetv";
        public const string LIVETV_CH_LAYER =   "s/livetv.ch_layer";
        public const string LIVETV_FUNC_LAYER = "s/livetv.func_layer";
        // NOTIFICATION Data
        public const string NOTIFICATION = "s/notification";
        // SEARCH Data
        public const string SEARCH =        "s/search";
        public const string SEARCH_LAYER =  "s/search.layer";
        // SETTING Data
        public const string SETTING =       "s/setting";
        public const string SETTING_LAYER = "s/setting.layer";
        // SOURCE Data
        public const string SOURCE =                    "s/source";
        public const string SOURCE_LAYER =              "s/source.layer";
        public const string SOURCE_LAYER_AV =           "s/source.layer.av";
        public const string SOURCE_LAYER_COMP =         "s/source.layer.comp";
        public const string SOURCE_LAYER_DLNA =         "s/source.layer.dlna";
        public const string SOURCE_LAYER_HDMI =         "s/source.layer.hdmi";
        public const string SOURCE_LAYER_PTP =          "s/source.layer.ptp";
        public const string SOURCE_LAYER_RVU =          "s/source.layer.rvu";
        public const string SOURCE_LAYER_TV =           "s/source.layer.tv";
        public const string SOURCE_LAYER_USB =          "s/source.layer.usb";
        public const string SOURCE_LAYER_CONNECTIONGUIDE        = "s/source.layer.connectionguide";
        public const string SOURCE_LAYER_UNIVERSALREMOTE        = "s/source.layer.universalremote";
        /// <summary>
        /// Despite the SOURCE_EXTERNAL name, the value sits under "s/source.layer" like the other
        /// source layer IDs.
        /// </summary>
        public const string SOURCE_EXTERNAL_REMOTEWORKSPACE     = "s/source.layer.remoteworkspace";
        // LAUNCHER
        public const string LAUNCHER_LAYER = "d/launcher.layer";
        public const string MEDIA = "d/media.category";
        public const string MENU_CATEGORY = "d/menu.category";
    }
}
