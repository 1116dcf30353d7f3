/*
 * Holds one notification service's fields, together with the column names that ServiceDB uses for
 * each of them.
 */
namespace Com.Quavilor.TV.NotificationServiceApp
{
    public class ServiceInfo
    {

        /// <summary>
        /// Each constant equals the name of the matching field below, and ServiceDB uses it as the
        /// column name.
        /// </summary>
        public const string SERVICE_NAME = "service_name";
        public const string SERVICE_NAME_SID = "service_name_sid";
        public const string SERVICE_ID = "service_id";
        public const string SERVICE_DEFAULT_OPTION = "service_default_option";
        public const string SERVICE_ONOFF_OPTION = "service_onoff_option";

        public const string SERVICE_SHOW_POPUP = "service_show_popup";
        public const string SERVICE_POPUP_NAME = "service_popup_name";
        public const string SERVICE_ICON = "service_icon";

        /// <summary>
        /// Defaults give empty text, default and on/off options enabled, and the popup off.
        /// </summary>
        public string service_name = string.Empty;
        public string service_name_sid = string.Empty;
        public string service_id = string.Empty;
        public string service_icon = string.Empty;
        public bool service_default_option = true;
        public bool service_onoff_option = true;
        public bool service_show_popup = false;
        public string service_popup_name = string.Empty;
    }
}
