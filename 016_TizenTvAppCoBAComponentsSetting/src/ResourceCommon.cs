/*
 * Holds the common fields that are serialized into a setting item's JSON, plus a static check for
 * whether the menu is shown. IsMenuOn reads two flags that are cached after their first successful
 * read. On a TV that is neither hotel nor B2B, the menu is always on. For hotel or B2B sets, the
 * hotel preset mode or the admin-mode value decides.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Setting {
    public class ResourceCommon
    {
        public string title = null;
        public string subtitle = null;
        public string focused_icon = null;
        public string unfocused_icon = null;
        public string focused_bg_icon = null;
        public string unfocused_bg_icon = null;

        public string type  = null;
        public bool item_separator = false;
        public bool default_focus = false;
        public int select_loading_time = 0;
        public string select_loading_mode = "visible";
        public bool deeplink = false;
		
		/// <summary>
		/// Null means not read yet; once a read succeeds, the value is reused for the life of the
		/// process.
		/// </summary>
		private static int? isHotelTV;
		private static bool? isB2BTV;

		public static bool IsMenuOn()
		{
			try
			{
				if(IsHotelTV || IsB2BTV) {
					// Preset mode wins; the admin-mode value is read only when it is off.
					bool hotelPresetModeOn = system_info.GetBoolean(SystemInfoKeye.HOTEL_PRESET_MODE);
					if(hotelPresetModeOn)
						return true;

					// This starts at 0, so the result stays false unless the key reads exactly 1.
					int adminMenuHide = 0;
					Vconf.GetInt("memory/ephotel/hotelmenu/setting_admin_mode", out adminMenuHide);
					return adminMenuHide == 1;
				} else {
					return true;
				}
			}
			catch
			{
				// Any failure while reading the flags leaves the menu shown.
				return true;
			} 
		}
		
		private static bool IsHotelTV
        {
            get
            {   
                try
                {
                    if (isHotelTV == null)
                    {
                        // The raw integer is cached, and only the value 1 counts as hotel mode.
                        isHotelTV = system_info.GetInt(SystemInfoKeye.USE_TV_AS_HOTEL_MODE);
                        FSLogger.InfoC("isHotelTV? : %d1", isHotelTV.Value);
                    }

                    return isHotelTV.Value == 1;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                // If the first read throws, the cache stays null, so the next access tries again.
                return false;
            }
        }
		
		public static bool IsB2BTV
        {
            get
            {
                try
                {
                    if (isB2BTV == null)
                    {
                        // The out value is cached in the nullable field, so the config is queried
                        // once.
                        FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.IS_B2B_TV, out bool isB2B);
                        isB2BTV = isB2B;

                        FSLogger.InfoC("isB2BTV? : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, isB2BTV.Value ? "T" : "F");
                    }

                    return isB2BTV.Value;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return false;
            }
        }
    }
}
