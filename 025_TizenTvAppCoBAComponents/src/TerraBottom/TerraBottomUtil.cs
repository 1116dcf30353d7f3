/*
 * Static helpers for settings and view state. They launch the settings app at a given menu item,
 * choose the lock menu item from the configured country, ask the settings service whether a menu
 * path is enabled, and check a multiview config string. Each helper is independent and keeps no
 * state.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System.Config;
using Tizen.TV.Service.Settings;

namespace Tizen.Tv.App.CoBA.Components.TerraBottom
{
    public static class TerraBottomUtil
    {
        public static void LaunchSettingApp(string menuId)
        {
            var param = new Dictionary<string, string>();
            param.Add("menuitem", menuId);

            AppLauncher.LaunchApp("org.tizen.menu", param);
        }

        public static string GetChannelLockMenuItemId()
        {
            string menuId = "";

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CFG_MISC_COMMON_COUNTRY, out var country);
            var systemInfoCountry = (SystemInfoCountryE)country;
            FSLogger.DebugC("country: %d1, systemInfoCountry: %s1", country, FSLogger.GetEnumName(systemInfoCountry));

            // US and Canada map to the ATSC rating lock, India to the channel lock, and every
            // other country to the DVB rating lock.
            if (systemInfoCountry == SystemInfoCountryE.Us || systemInfoCountry == SystemInfoCountryE.Ca)
            {
                menuId = "program-rating-lock-atsc";
            }
            else if (systemInfoCountry == SystemInfoCountryE.In)
            {
                menuId = "channel-lock";
            }
            else
            {
                menuId = "program-rating-lock-dvb";
            }
            return menuId;
        }

        /// <summary>
        /// Returns false when the service is not ready or the query throws, leaving enable false.
        /// Only a true return means enable holds the queried value.
        /// </summary>
        public static bool CheckMenuItemEnable(string menuId, out bool enable)
        {
            enable = false;
            try
            {
                if (!Settings.FlagServiceReady())
                {
                    FSLogger.ErrorC("Settings is not ready...!");
                    return false;
                }

                // The deadlock check covers only the single settings query and is tagged with the
                // menu ID.
                using (new CheckDeadlock("GetItemPathEnable:" + menuId))
                {
                    Settings.GetItemPathEnable(menuId, out bool bFlag);
                    enable = bFlag;
                }
                FSLogger.DebugC("[%s1] GetItemPathEnable: %s2", menuId, enable ? "T" : "F");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }

        public static bool IsMultiviewRunning()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CFG_MISC_COMMON_MULTIVIEW, out var viewInfo);
            // A null or empty string means multiview is off. Otherwise the text is parsed, and
            // only a "mode" value of "on" returns true; the using block disposes the map on both
            // exits.
            if (!string.IsNullOrEmpty(viewInfo))
            {
                using (JsonMap jsonMap = new JsonMap())
                {
                    jsonMap.Parse(viewInfo);
                    if (jsonMap.CheckValueStr(jsonMap.GetNode("mode"), "on"))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
