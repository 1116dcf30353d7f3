using System;
using System.Collections.Generic;
using System.Text;
using Com.Quavilor.TV.NotificationApp.Models;
using Tizen.TV.Device.Terms;
using Tizen.TV.Logger;
using Tizen.TV.System;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// Builds and sends usage event logs. Title data is sent only when viewing consent is given.
    /// </summary>
    public static class KPILogger
    {
        /// <summary>
        /// Prohibited Char list
        /// </summary>
        private const string PROHIBITED_CHARACTERS = "=&^;";
        /// <summary>
        /// Specify the name of the notification service according to the KPILogging guide.
        /// It must be registered.
        /// </summary>
        public const string SERVICE_NAME = "25_notiservice";
        /// <summary>
        /// Time format for logging
        /// </summary>
        public const string TIME_FORMAT = "yyyy-MM-ddTHH:mm:ssK";
        /// <summary>
        /// Keys that can contain prohibited characters
        /// </summary>
        private static readonly string[] keysMayContainProhibitedChars = { "title", "msg" };


        public enum CategoryType
        {
            NOTI_BANNER = 1,
            NOTI_CENTER = 2,
            NOTI_SETTING = 3,

            NOTI_SHOW = 100,
            BTN_SEL = 101, /* deprecated */
            VIEW_ALL_SEL = 102, /* not used for now */
            DELETE_SEL = 103, /* not used for now */
            SETTING_SEL = 104,
            SELECT_ALL = 105,   /* deleting all notifications */
            ALLOW_SOUND = 106,  /* not used for now */
            ON_OFF_SETTING = 107
        }

        public enum CloseType
        {
            ClickButton = 0,
            Timeout = 1,
            Return = 2,
            Exit = 3,
            Etc = 4,
        }

        public static class Util
        {
            /// <summary>
            /// Example: "a=b;c" becomes "a?b?c".
            /// </summary>
            public static string ConvertProhibitedCharacters(string input)
            {
                StringBuilder value = new StringBuilder(input);
                //Convert Prohibited characters to question mark
                for (int i = 0; i < PROHIBITED_CHARACTERS.Length; i++)
                {
                    value = value.Replace(PROHIBITED_CHARACTERS[i], '?');
                }

                return value.ToString();
            }

            public static bool GetViewingAgreement()
            {
                // The flag stays 0 when Terms is unavailable or the call throws, so the result
                // then means no consent.
                int viewingAgreeFlag = 0;//0: NO, 1,2: YES
                try
                {
                    //GetInstance() can return null, but use the '?' so that it does not enter the exception handling when null.
                    Terms.GetInstance()?.GetDisclaimerItemAgreement("viewing", ref viewingAgreeFlag);
                }
                catch (Exception e)
                {
                    NotiLogger.Error("Failed to GetViewingAgreement" + e.Message);
                }

                // Only the value 1 counts as agreement here.
                return viewingAgreeFlag == 1;
            }

            public static string GetBackgroundSource()
            {
                try
                {
                    // Any failure returns an empty string instead of throwing.
                    return Vconf.GetString("memory/appfw/current_fullscreen_appid");
                }
                catch (Exception e)
                {
                    NotiLogger.Error("Failed to GetBackgroundSource." + e.Message);
                    return string.Empty;
                }
            }

            public static string GetCurrentTime(string format = TIME_FORMAT)
            {
                return DateTime.Now.ToString(format);
            }

            /// <summary>
            /// creationTime must be in DateTime ticks. Example: 25,000,000 ticks elapsed gives 2
            /// seconds.
            /// </summary>
            public static int GetDurationSec(long creationTime)
            {
                long durationTick = DateTime.Now.Ticks - creationTime;
                // The division is done in float, which loses precision for very long durations.
                return (int)(durationTick / (float)TimeSpan.TicksPerSecond);
            }

            /// <summary>
            /// Create a string by connecting the service_name and comma(,) of serviceInfolist.
            /// The last comma will be deleted.
            /// e.g. a,b,c
            /// </summary>
            /// <param name="serviceList">services to join</param>
            /// <returns>comma separated service names</returns>
            internal static string GetDelimitedStringFromList(List<ServiceInfo> serviceList)
            {
                if (serviceList == null) return string.Empty;
                // With no services there is nothing to join, and trimming the trailing comma below
                // would index past the start.
                if (serviceList.Count == 0) return string.Empty;

                StringBuilder sb = new StringBuilder();
                //ex) serviceInfo : [{c.pkg.smarthome,home}, {c.pkg.invitation,invitation}]
                //So, the result will be like home,invitation
                foreach (var serviceInfo in serviceList)
                {
                    sb.Append(serviceInfo.service_name).Append(",");
                }

                //For remove the last comma
                return sb.Replace(",", "", sb.Length - 1, 1).ToString();
            }
        }

        /// <summary>
        /// Send a specific event log on the screen 
        /// Use the Logger API provided by the tv application team. 
        /// </summary>
        /// <param name="categoryType">an event to send</param>
        /// <param name="collections">information linked to the event.
        /// e.g. {"b2b":"Enterprise"}
        /// </param>
        public static void SendKPILog(CategoryType categoryType, Dictionary<string,string> collections)
        {
            // The caller's dictionary is changed in place: title may be removed, values may be
            // sanitized, and account is masked.
            if(collections == null) {
                NotiLogger.Error("param is null");
                return;
            }

            bool hasTitle = false;
            if (collections.ContainsKey("title"))
            {
                // Without viewing consent the title is removed, so the event is not tagged as a
                // viewing event.
                if (Util.GetViewingAgreement() == false)
                {
                    NotiLogger.Info("ViewingAgreement is false. Don't send \"title\"");
                    collections.Remove("title");
                }
                else
                {
                    hasTitle = true;
                }
            }

            foreach (var key in keysMayContainProhibitedChars)
            {
                if (collections.ContainsKey(key))
                {
                    collections[key] = Util.ConvertProhibitedCharacters(collections[key]);
                }
            }

            if(collections.ContainsKey("account"))
            {
                // Only whether an account exists is logged, never its value.
                collections["account"] = (string.IsNullOrEmpty(collections["account"])) ? "N" : "Y";
            }

            if (ParseCategoryType(categoryType, out string eventName, out string category) == false)
            {
                return;
            }

            if (hasTitle)
            {
                // With consent and a title, NOTI_SHOW/EV100 is sent as VW_NOTI_SHOW/EV100_VW.
                eventName = "VW_" + eventName;
                category += "_VW";
            }

            string descriptionStr = BuildDescription(collections);
            // Nothing is sent when every value is null or empty.
            if (descriptionStr == string.Empty) return;

            NotiLogger.Info($"Category : {category} EventName : {eventName} Desc : {descriptionStr}");
            try
            {
                // The call is fire-and-forget, and errors are only logged.
                Tizen.TV.Logger.Logger.AddEventLogAsync(SERVICE_NAME,//serviceName
                    eventName,   //eventName
                    category,          //category
                    descriptionStr,            //description     
                    null,                    //callback
                    IntPtr.Zero);            //user data
            }
            catch (Exception e)
            {
                NotiLogger.Error($"Failed to send kpi log. eventName : {eventName} category : {category} desc : {descriptionStr} exception : {e.Message}");
            }
        }

         /// <summary>
         /// Maps each category to the event name and category code that are sent. Values outside
         /// the enum return false and nothing is sent.
         /// </summary>
         private static bool ParseCategoryType(CategoryType type, out string eventName, out string category)
        {
            switch (type)
            {
                case CategoryType.NOTI_SHOW:
                    eventName = "NOTI_SHOW";
                    category = "EV100";
                    break;
                case CategoryType.BTN_SEL:
                    eventName = "BTN_SEL";
                    category = "EV101";
                    break;
                case CategoryType.VIEW_ALL_SEL:
                    eventName = "VIEW_ALL_SEL";
                    category = "EV102";
                    break;
                case CategoryType.DELETE_SEL:
                    eventName = "DELETE_SEL";
                    category = "EV103";
                    break;
                case CategoryType.SETTING_SEL:
                    eventName = "SETTING_SEL";
                    category = "EV104";
                    break;
                case CategoryType.SELECT_ALL:
                    eventName = "SELECT_ALL";
                    category = "EV105";
                    break;
                case CategoryType.ALLOW_SOUND:
                    eventName = "ALLOW_SOUND";
                    category = "EV106";
                    break;
                case CategoryType.ON_OFF_SETTING:
                    eventName = "ON_OFF_SETTING";
                    category = "EV107";
                    break;
                case CategoryType.NOTI_BANNER:
                    eventName = "NOTI_BANNER";
                    category = "PG001";
                    break;
                case CategoryType.NOTI_CENTER:
                    eventName = "NOTI_CENTER";
                    category = "PG002";
                    break;
                case CategoryType.NOTI_SETTING:
                    eventName = "NOTI_SETTING";
                    category = "PG003";
                    break;
                default:
                    NotiLogger.Error("Failed to identify the category");
                    eventName = null;
                    category = null;
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Create a string to log
        /// Return string represents of Dictionary, which is separated using '=' and ';'
        /// e.g.{"1" : "a", "b" : "c"} --> {1=a;b=c}
        /// </summary>
        /// <param name="collections">key/value pairs to describe</param>
        /// <returns>description string, or empty if there is nothing to send</returns>
        private static string BuildDescription(Dictionary<string, string> collections)
        {
            if (collections.Count == 0)
            {
                NotiLogger.Error("collection is empty");
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder("{");
            foreach (KeyValuePair<string,string> item in collections) 
            {
                // Null or empty values are skipped, so they never show up as "key=".
                if (string.IsNullOrEmpty(item.Value)) continue;
                sb.Append(item.Key).Append("=").Append(item.Value).Append(";");
            }
            //For remove the last semi-colon
            if(sb.Length <= 1) return string.Empty;
            // The final ';' becomes the closing brace, for example "{a=1;b=2}".
            return sb.Replace(";", "}", sb.Length - 1, 1).ToString();
        }
    }
}
