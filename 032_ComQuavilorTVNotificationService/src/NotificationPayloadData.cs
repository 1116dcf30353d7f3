/*
 * Holds the key names and fixed values used in notification payloads, plus enums that name action,
 * message, deep-link and tune variants. The msg* and Iot* constants are keys of the incoming
 * message representation. The keyNoti*, keyServiceInfo*, keyTune* and keyLaunch* constants are
 * keys inside the notification data, and the value* constants are the strings those keys may hold.
 * NotificationInfo takes its defaults from here: NotiType starts as valueNotiTypeUserRequested,
 * and MessageType and ActionType start as None. Several constants share one string, so either name
 * reads the same entry.
 */
using System;
using Tizen.Applications;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// This helper class provides notification payload specification used by Smart IoT Things app. 
    /// </summary>
    static class NotificationPayloadData
    {

        public const string msgId = "x.org.iotivity.ns.messageid";
        public const string msgProviderId = "x.org.iotivity.ns.providerid";
        public const string msgCode = "x.com.quavilor.code";
        public const string msgTitle = "x.org.iotivity.ns.title";
        public const string msgContentText = "x.org.iotivity.ns.contenttext";
        /// <summary>
        /// msgData and keyData below hold the same string.
        /// </summary>
        public const string msgData = "x.com.quavilor.data";
        public const string msgRep = "rep";
        public const string IotDeviceName = "dname";
        public const string IotDeviceType = "dt";
        public const string IotSkipFilter = "x.com.quavilor.tv.skip_filter";
        public const string keyData = "x.com.quavilor.data";

        public const string keyNotiData = "x.com.quavilor.tv.notification";

        public const string keyMessageType = "x.com.quavilor.tv.message_type";
        public const string valueMessageTypeNotification = "notification";
        public const string valueMessageTypeAction = "action";

        public const string keyAction = "x.com.quavilor.tv.action";

        public const string keyActionType = "action_type";
        /// <summary>
        /// EventKey is a static field rather than a const, so unlike the other keys it can be
        /// reassigned at run time.
        /// </summary>
        static public string EventKey = "NotiEvent";
        public const string valueActionTypeServiceRegister = "service_register";
        public const string valueActionTypeServiceUnRegister = "service_delete";
        public const string valueActionTypeTune = "tune";
        public const string valueActionTypeLaunch = "launch";
        public const string valueActionTypeDeeplink = "deeplink";
        public const string valueActionTypeReminder = "reminder";
        public const string valueActionTypeDelete = "noti_delete";

        public const string keyNotiDeleteInfo = "noti_info";
        public const string keyNotiDeleteInfoMessageId = "message_id";
        /// <summary>
        /// This is the same string NotificationController writes into and matches in the
        /// "vd_details" bundle, and it equals keyServiceInfoID.
        /// </summary>
        public const string keyNotiDeleteInfoServiceId = "service_id";

        // Service info
        public const string keyServiceInfo = "service_info";
        public const string keyServiceInfoName = "service_name";
        public const string keyServiceInfoNameSID = "service_name_sid";
        public const string keyServiceInfoID = "service_id";
        public const string keyServiceInfoIcon = "service_icon";
        public const string keyServiceInfoOption = "service_default_option";
        public const string keyServiceInfoPopupOption = "service_show_popup";
        public const string keyServiceInfoManagedApp = "service_popup_name";
        public const string keyServiceInfoAccountOption = "service_account_option";

        //Noti related data
        public const string keyNotiServiceInfo = "service_info";
        /// <summary>
        /// This is the same string as keyNotiDeleteInfoMessageId, just as keyNotiServiceInfo above
        /// equals keyServiceInfo.
        /// </summary>
        public const string keyNotiMessageId = "message_id";
        public const string keyNotiLayoutType = "layout_type";
        public const string valueNotiLayoutTypeBasic = "basic";
        public const string valueNotiLayoutTypeRich = "rich";
        public const string keyNotiType = "type";
        public const string valueNotiTypeSystem = "system";
        /// <summary>
        /// This is the default for NotificationInfo.NotiType, which GetExtraData copies into
        /// "vd_details" under "noti_type".
        /// </summary>
        public const string valueNotiTypeUserRequested = "user_requested";
        public const string valueNotiTypeApp = "app";
        public const string keyMainImage = "main_image";
        public const string keyLargeImage = "large_image";
        public const string keyTitle = "title";
        public const string keyMessage = "message";
        public const string keyMessageSID = "message_sid";
        public const string keyMessageParams = "message_params";
        public const string keyHideTimeout = "hide_timeout";
        public const string keyDeleteTimeout = "delete_timeout";
        public const string keyButtonArr = "buttons";
        public const string keyButtonTextSID = "text_sid";
        public const string keyButtonAction = "action";

        //Tune info
        public const string keyTuneInfo = "tune_info";
        public const string keyTuneInfoType = "tune_type";
        public const string keyTuneMajor = "tune_major";
        public const string keyTuneMinor = "tune_minor";
        public const string keyTuneServiceId = "tune_serviceid";
        public const string keyTuneSource = "tune_source";
        public const string keyTuneSourceId = "tune_sourceid";
        public const string keyTuneChnum = "tune_chnum";
        public const string keyTuneURL = "tune_url";
        public const string keyTuneIsTuneable = "is_tuneable";
        public const string valueTuneInfoTypeAntenna = "antenna";
        public const string valueTuneInfoTypeMBR = "mbr";
        public const string valueTuneInfoTypeRVU = "rvu";
        public const string valueTuneInfoTypeMVPD = "mvpd";

        //Launch info
        public const string keyLaunchInfo = "launch_info";
        public const string keyLaunchAppId = "launch_appid";
        public const string keyLaunchParams = "launch_params";
        public const string keyLaunchURI = "launch_uri";
        public const string keyLaunchArgsArr = "launch_args";
        public const string keyLaunchArgsKey = "key";
        public const string keyLaunchArgsValue = "value";
        public const string keyLaunchStoreAppid = "launch_store_appid";
        public const string keyLaunchPayload = "launch_payload";
        public const string keyLaunchContentId = "launch_contentid";

        /// <summary>
        /// Tune is 0 and the values count up from there, so None is 3; NotificationInfo uses None
        /// as its default.
        /// </summary>
        public enum ActionType
        {
            Tune = 0,
            Launch,
            Deeplink,
            None,
        }

        public enum DeepLink
        {
            Appld = 0,
            ContentId,
        }

        /// <summary>
        /// Action is 0 and None is 1; NotificationInfo starts with None.
        /// </summary>
        public enum MessageType
        {
            Action = 0,
            None,
        }

        /// <summary>
        /// The members share names with keyTuneMajor, keyTuneMinor and keyTuneServiceId and number
        /// them 0 to 2. TuneMBR does the same with major, minor and source.
        /// </summary>
        public enum TuneAntenna
        {
            Major = 0,
            Minor,
            ServiceId,
        }

        public enum TuneMBR
        {
            Major = 0,
            Minor,
            Source,
        }

        /// <summary>
        /// TuneRVU and TuneMVPD each have a single member at 0, with names that parallel
        /// keyTuneChnum and keyTuneURL.
        /// </summary>
        public enum TuneRVU
        {
            Channel = 0,
        }

        public enum TuneMVPD
        {
            URL = 0,
        }
    }
}
