/*
 * Holds one notification service's display and option fields. Changing service_onoff_option
 * mirrors the new state into vconf keys for two services: the SmartThings entry is matched by
 * service_name and the buds scanner entry by service_id. Setting the same value again writes
 * nothing.
 */
using Tizen.TV.System;
using System;

namespace Com.Quavilor.TV.NotificationApp.Models
{
    public class ServiceInfo
    {
        public string service_name = string.Empty;
        public string service_name_sid = string.Empty;
        public string service_id = string.Empty;
        public string service_icon = string.Empty;
        public bool service_default_option = true;
        public bool service_show_popup = false;
        public string service_popup_name = string.Empty;
        private bool onoff_option = true;
        /// <summary>
        /// Starts true, so assigning true to a fresh instance neither logs nor touches vconf.
        /// </summary>
        public bool service_onoff_option
        {
            get => onoff_option;
            set
            {
                //if onoff status changed, notify noti-info
                if (onoff_option != value)
                {
                    NotiLogger.Info($"service_name:{service_name}, service_id:{service_id}, service_onoff:{onoff_option}->{value}");
                    onoff_option = value;

                    NotifyServiceItemOptionChanged();
                }
            }
        }
        /// <summary>
        /// inform vconf of the onoff_option status
        /// </summary>
        private void NotifyServiceItemOptionChanged()
        {
            // Matching uses the name here but the id below, so each check depends on a different
            // field being filled.
            if (service_name.Equals(SmartThings))
            {
                if (onoff_option)
                {
                    Vconf.SetInt("memory/digitalbutler/noticenter/st_status", 1);
                }
                else
                {
                    Vconf.SetInt("memory/digitalbutler/noticenter/st_status", 0);
                }
                NotiLogger.Info($"{SmartThings} update onoff_option to {onoff_option}");
            }

            if (service_id.Equals(BudsEasySwitch))
            {
                // The vconf key is a do-not-show flag, so it is written with the inverse of
                // onoff_option.
                Vconf.SetBool("db/btapp/easy_switch_do_not_show", !onoff_option);
                NotiLogger.Info($"{BudsEasySwitch} update onoff_option to {onoff_option}");
            }
        }

        /// <summary>
        /// Both are compared with exact, case-sensitive Equals.
        /// </summary>
        private readonly string SmartThings = "SmartThings";
        private readonly string BudsEasySwitch = "com.quavilor.tv.buds-scanner";
    }
}
