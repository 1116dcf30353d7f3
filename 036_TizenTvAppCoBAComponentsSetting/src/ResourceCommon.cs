using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// The tile node of the quick-settings resource logic (this DLL's own copy; 016 and 039 keep theirs).
    /// The builders serialize it with System.Text.Json, so the JSON keys are these property names.
    /// </summary>
    public class ResourceCommon
    {
        public string title { get; set; }
        public string subtitle { get; set; }
        public string focused_icon { get; set; }
        public string unfocused_icon { get; set; }
        public string type { get; set; }
        public string actionType { get; set; }
        public bool item_separator { get; set; }
        public bool deeplink { get; set; }
        public int select_loading_time { get; set; }
        public string select_loading_mode { get; set; } = "visible";

        /// <summary>
        /// False only on a hotel or B2B TV whose preset mode is off and whose admin menu flag is not 1.
        /// </summary>
        public static bool IsMenuOn()
        {
            try
            {
                bool isHotel = system_info.GetInt(SystemInfoKeye.USE_TV_AS_HOTEL_MODE) == 1;
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.IS_B2B_TV, out bool isB2B);
                if (isHotel == false && isB2B == false)
                {
                    return true;
                }
                if (system_info.GetBoolean(SystemInfoKeye.HOTEL_PRESET_MODE))
                {
                    return true;
                }
                int adminMenuHide = 0;
                Vconf.GetInt("memory/ephotel/hotelmenu/setting_admin_mode", out adminMenuHide);
                return adminMenuHide == 1;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return true;
            }
        }
    }

    /// <summary>
    /// A quick-settings preview tile: the common node plus its extension object.
    /// </summary>
    public sealed class ResourcePreview : ResourceCommon
    {
        public PreviewExtension extension { get; set; } = new PreviewExtension();

        public sealed class PreviewExtension
        {
            public bool dim { get; set; }
            public bool animation_support { get; set; } = FSSystemProperty.IsTizenLite == false;
            public string tooltip_msg { get; set; }
            public string brightness_enable { get; set; }
            public string contrast_enable { get; set; }
            public string sharpness_enable { get; set; }
            public string color_enable { get; set; }
            public string tint_enable { get; set; }
            public string second_depth_title { get; set; }
            public string second_depth_description { get; set; }
        }
    }
}
