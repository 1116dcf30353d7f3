/*
 * Turns a raw JSON notification message into a NotificationInfo. It returns null when the message
 * is null, is not valid JSON, is rejected by the filters or has no known shape. ParseMessage is
 * the entry point: it reads the top-level data and code fields, swaps in a nested "rep" object
 * when present, and looks up the payload kind in a static three-flag table. IoT payloads go
 * through a lock-guarded allow check and ParseIotMessage. Service payloads go through the device
 * filter, then either the action branch (service database changes, notification deletion, tune or
 * launch controls) or the notification branch (fields, images, buttons). Every field read goes
 * through GetValueFromJsonData, which treats a null object, a missing key or a lookup
 * JsonException the same way: as absent.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Http;
using LitJson;
using Tizen.Applications;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// All members are static, and the only shared state is the read-only payload table and the
    /// lock object, so no instance is created in this class.
    /// </summary>
    class NotificationPayloadParser
    {
        /// <summary>
        /// Indexed as [has data, has message type, has code], with each index 0 or 1; the 2x2x2
        /// size means any other index throws IndexOutOfRangeException.
        /// </summary>
        private static readonly NotificationPayloadType[,,] payloadTypeTable;
        /// <summary>
        /// Held by IsAllowedIotMessage so that its allowed-code check and device check run for one
        /// caller at a time.
        /// </summary>
        private static readonly object lockAllowMessage = new object();

        /// <summary>
        /// Payload kind read from the table; ParseMessage logs Invalid and returns null for it.
        /// </summary>
        enum NotificationPayloadType
        {
            Invalid,
            Service,
            IoT
        }

        /// <summary>
        /// Fills all eight combinations. Service needs data with a message type, whatever the code.
        /// IoT needs a code with no message type, whatever the data. For example, data plus code
        /// with no message type is [1,0,1], which is IoT. Rows [0,1,x] cannot arise from
        /// ParseMessage, because the message type is read from inside the data object, and a
        /// missing data object makes that lookup return false.
        /// </summary>
        static NotificationPayloadParser()
        {
            payloadTypeTable = new NotificationPayloadType[2, 2, 2];
            payloadTypeTable[0, 0, 0] = NotificationPayloadType.Invalid;
            payloadTypeTable[0, 0, 1] = NotificationPayloadType.IoT;
            payloadTypeTable[0, 1, 0] = NotificationPayloadType.Invalid;
            payloadTypeTable[0, 1, 1] = NotificationPayloadType.Invalid;
            payloadTypeTable[1, 0, 0] = NotificationPayloadType.Invalid;
            payloadTypeTable[1, 0, 1] = NotificationPayloadType.IoT;
            payloadTypeTable[1, 1, 0] = NotificationPayloadType.Service;
            payloadTypeTable[1, 1, 1] = NotificationPayloadType.Service;
        }

        /// <summary>
        /// Builds a ServiceInfo from a service object and, only for the serviceType values
        /// service_register and service_delete, applies it to the database; the default "None" just
        /// parses. Without service_id it logs and returns immediately, giving a non-null
        /// ServiceInfo with no field filled and no database call.
        /// </summary>
        static private ServiceInfo ParseServiceInfo(JsonData jsServiceInfo, string serviceType = "None")
        {
            ServiceInfo serviceInfo = new ServiceInfo();
            JsonData jsonData;

            if (GetValueFromJsonData(jsServiceInfo, "service_id", out jsonData))
            {
                serviceInfo.service_id = jsonData.ToString();
                ComUtil.LOGI("ServiceId:" + serviceInfo.service_id);
            }
            else
            {
                ComUtil.LOGE("service id is null");
                return serviceInfo;
            }

            if (GetValueFromJsonData(jsServiceInfo, "service_name", out jsonData))
            {
                serviceInfo.service_name = jsonData.ToString();
                ComUtil.LOGI("ServiceName:" + serviceInfo.service_name);
            }
            else
            {
                // A missing name becomes the placeholder "Unknown", while a missing
                // service_name_sid below is simply left unset.
                serviceInfo.service_name = "Unknown";
            }

            if (GetValueFromJsonData(jsServiceInfo, "service_name_sid", out jsonData))
            {
                serviceInfo.service_name_sid = jsonData.ToString();
                ComUtil.LOGI("ServiceNameSID:" + serviceInfo.service_name_sid);
            }

            if (GetValueFromJsonData(jsServiceInfo, "service_icon", out jsonData))
            {
                string url = jsonData.ToString();
                ComUtil.LOGI("ServiceIcon:" + url);

                // Any value containing "http" is handed to DataRequester.DownloadImage and the
                // icon takes its return value; anything else is stored as given. The second
                // argument joins the service id and the last URL segment, e.g. id "svc1" with
                // ".../tv.png" gives "svc1tv.png".
                if (url.Contains("http"))
                {
                    string userData = serviceInfo.service_id + ParseImageName(url);
                    serviceInfo.service_icon = DataRequester.DownloadImage(url, userData);
                }
                else
                {
                    serviceInfo.service_icon = url;
                }
            }

            if (GetValueFromJsonData(jsServiceInfo, "service_default_option", out jsonData))
            {
                serviceInfo.service_default_option = ServiceManager.StringToBoolean(jsonData.ToString());
                ComUtil.LOGI($"default option:{serviceInfo.service_default_option}");
            }

            if (GetValueFromJsonData(jsServiceInfo, "service_show_popup", out jsonData))
            {
                serviceInfo.service_show_popup = ServiceManager.StringToBoolean(jsonData.ToString());
                ComUtil.LOGI($"popup option:{serviceInfo.service_show_popup}");
            }

            if (GetValueFromJsonData(jsServiceInfo, "service_popup_name", out jsonData))
            {
                serviceInfo.service_popup_name = jsonData.ToString();
                ComUtil.LOGI("managed app name:" + serviceInfo.service_popup_name);
            }
            else
            {
                // A missing popup name turns the popup off even when service_show_popup said true,
                // so this check must stay after the show-popup read or the override would be lost.
                serviceInfo.service_show_popup = false;
                ComUtil.LOGI("managed app name is null");
            }

            // Only these two action types touch the database; delete needs just the id, which the
            // early return above guarantees.
            switch (serviceType)
            {
                case "service_register":
                    ServiceController.AddServiceToDB(serviceInfo);
                    break;
                case "service_delete":
                    ServiceController.DeleteServiceFromDB(serviceInfo.service_id);
                    break;
            }

            return serviceInfo;
        }

        /// <summary>
        /// Adds the antenna tune extras; each optional field is copied under its own ExtraData key
        /// (tune_sourceid is stored as ServiceId), and a missing field is simply left out.
        /// </summary>
        static private void ParseActionTuneAntenna(JsonData jsAction, AppControl appControl)
        {
            appControl.ExtraData.Add("tune_type", "antenna");

            JsonData jsonData;
            if (GetValueFromJsonData(jsAction, "tune_major", out jsonData))
            {
                string major = jsonData.ToString();
                appControl.ExtraData.Add("Major", major);
                ComUtil.LOGI("Major:" + major);
            }
            if (GetValueFromJsonData(jsAction, "tune_minor", out jsonData))
            {
                string minor = jsonData.ToString();
                appControl.ExtraData.Add("Minor", minor);
                ComUtil.LOGI("Minor:" + minor);
            }
            if (GetValueFromJsonData(jsAction, "tune_sourceid", out jsonData))
            {
                string sourceId = jsonData.ToString();
                appControl.ExtraData.Add("ServiceId", sourceId);
                ComUtil.LOGI("SourceId:" + sourceId);
            }
        }

        /// <summary>
        /// Same shape as the antenna branch, except the third field is tune_source, stored as
        /// Source.
        /// </summary>
        static private void ParseActionTuneMBR(JsonData jsAction, AppControl appControl)
        {
            appControl.ExtraData.Add("tune_type", "mbr");

            JsonData jsonData;
            if (GetValueFromJsonData(jsAction, "tune_major", out jsonData))
            {
                string major = jsonData.ToString();
                appControl.ExtraData.Add("Major", major);
                ComUtil.LOGI("Major:" + major);
            }
            if (GetValueFromJsonData(jsAction, "tune_minor", out jsonData))
            {
                string minor = jsonData.ToString();
                appControl.ExtraData.Add("Minor", minor);
                ComUtil.LOGI("Minor:" + minor);
            }
            if (GetValueFromJsonData(jsAction, "tune_source", out jsonData))
            {
                string source = jsonData.ToString();
                appControl.ExtraData.Add("Source", source);
                ComUtil.LOGI("MBR source:" + source);
            }
        }

        /// <summary>
        /// Only a channel number is read, stored under Channel.
        /// </summary>
        static private void ParseActionTuneRVU(JsonData jsAction, AppControl appControl)
        {
            appControl.ExtraData.Add("tune_type", "rvu");

            JsonData jsonData;
            if (GetValueFromJsonData(jsAction, "tune_chnum", out jsonData))
            {
                string chnum = jsonData.ToString();
                appControl.ExtraData.Add("Channel", chnum);
                ComUtil.LOGI("RVU channel num:" + chnum);
            }
        }

        /// <summary>
        /// Only a URL is read, stored under URL; unlike the image fields it is passed on as text
        /// and not downloaded.
        /// </summary>
        static private void ParseActionTuneMVPD(JsonData jsAction, AppControl appControl)
        {
            appControl.ExtraData.Add("tune_type", "mvpd");

            JsonData jsonData;
            if (GetValueFromJsonData(jsAction, "tune_url", out jsonData))
            {
                string url = jsonData.ToString();
                appControl.ExtraData.Add("URL", url);
                ComUtil.LOGI("MVPD URL:" + url);
            }
        }

        /// <summary>
        /// Without tune_type nothing is written, so the AppControl keeps its prior ApplicationId
        /// and extras. Otherwise the control targets the fixed notification application id with the
        /// Tune event key, then the sub-parser adds the type-specific extras; an unknown tune type
        /// leaves just the id and event key.
        /// </summary>
        static private void ParseActionTune(JsonData jsAction, AppControl appControl)
        {
            JsonData jsonData;
            if (!GetValueFromJsonData(jsAction, "tune_type", out jsonData))
            {
                ComUtil.LOGE("tuneType is null");
                return;
            }

            appControl.ApplicationId = "com.quavilor.tv.notification-serviceapp";
            appControl.ExtraData.Add(NotificationPayloadData.EventKey, "Tune");

            ComUtil.LOGI("tuneType:" + jsonData.ToString());
            switch (jsonData.ToString())
            {
                case "antenna":
                    ParseActionTuneAntenna(jsAction, appControl);
                    break;
                case "mbr":
                    ParseActionTuneMBR(jsAction, appControl);
                    break;
                case "rvu":
                    ParseActionTuneRVU(jsAction, appControl);
                    break;
                case "mvpd":
                    ParseActionTuneMVPD(jsAction, appControl);
                    break;
            }
        }

        /// <summary>
        /// Copies each array element's key and value into ExtraData as strings. An element missing
        /// either field is skipped and the rest still run; the &amp;&amp; short-circuits, so value
        /// is not looked up when key is absent.
        /// </summary>
        static private void ParseActionArgs(JsonData jsArgArr, AppControl appControl)
        {
            foreach (JsonData jsEach in jsArgArr)
            {
                JsonData jsKey;
                JsonData jsValue;
                if (GetValueFromJsonData(jsEach, "key", out jsKey) &&
                    GetValueFromJsonData(jsEach, "value", out jsValue))
                {
                    string key = jsKey.ToString();
                    string value = jsValue.ToString();
                    appControl.ExtraData.Add(key, value);
                    ComUtil.LOGI("key:" + key + ", value:" + value);
                }
            }
        }

        /// <summary>
        /// Needs both launch_appid and launch_params; if either is missing it returns before
        /// setting ApplicationId, even though ParseAction has already marked the action type as
        /// Launch. The URI and the argument array are read from inside launch_params, not from the
        /// launch object itself.
        /// </summary>
        static private void ParseActionLaunch(JsonData jsAction, AppControl appControl)
        {
            JsonData jsAppId;
            if (!GetValueFromJsonData(jsAction, "launch_appid", out jsAppId))
            {
                ComUtil.LOGI("appid is null");
                return;
            }

            JsonData jsLaunchParam;
            if (!GetValueFromJsonData(jsAction, "launch_params", out jsLaunchParam))
            {
                ComUtil.LOGI("params is null");
                return;
            }

            appControl.ApplicationId = jsAppId.ToString();
            ComUtil.LOGI("appid:" + appControl.ApplicationId);

            JsonData jsUri;
            if (GetValueFromJsonData(jsLaunchParam, "launch_uri", out jsUri))
            {
                appControl.Uri = jsUri.ToString();
                ComUtil.LOGI("Uri:" + appControl.Uri);
            }

            JsonData jsLaunchArgs;
            if (GetValueFromJsonData(jsLaunchParam, "launch_args", out jsLaunchArgs))
            {
                ComUtil.LOGI("arg count:" + jsLaunchArgs.Count.ToString());
                ParseActionArgs(jsLaunchArgs, appControl);
            }
        }

        /// <summary>
        /// Routes to the fixed notification application id with the Deeplink event key and passes
        /// the store app id under the key "Appld". Unlike ParseActionLaunch, the content id and
        /// launch_args sit directly on the launch object. A missing store app id leaves the control
        /// untouched.
        /// </summary>
        static private void ParseActionDeepLink(JsonData jsAction, AppControl appControl)
        {
            JsonData jsAppId;
            if (!GetValueFromJsonData(jsAction, "launch_store_appid", out jsAppId))
            {
                ComUtil.LOGE("appid is null");
                return;
            }

            appControl.ApplicationId = "com.quavilor.tv.notification-serviceapp";
            appControl.ExtraData.Add(NotificationPayloadData.EventKey, "Deeplink");
            appControl.ExtraData.Add("Appld", jsAppId.ToString());
            ComUtil.LOGI("appid:" + jsAppId.ToString());

            JsonData jsContentId;
            if (GetValueFromJsonData(jsAction, "launch_contentid", out jsContentId))
            {
                appControl.ExtraData.Add("ContentId", jsContentId.ToString());
                ComUtil.LOGI("content id:" + jsContentId.ToString());
            }

            JsonData jsLaunchArgs;
            if (GetValueFromJsonData(jsAction, "launch_args", out jsLaunchArgs))
            {
                ComUtil.LOGI("arg count:" + jsLaunchArgs.Count.ToString());
                ParseActionArgs(jsLaunchArgs, appControl);
            }
        }

        /// <summary>
        /// Sets notiInfo.ActionType and fills appControl from one action object. A missing
        /// action_type changes nothing. A tune without tune_info, or a launch with neither id,
        /// leaves ActionType as it was; an unknown action type sets None. Because notiInfo is
        /// shared across buttons, each button with an action overwrites ActionType, so the last one
        /// parsed wins.
        /// </summary>
        static private void ParseAction(JsonData jsAction, NotificationInfo notiInfo, AppControl appControl)
        {
            JsonData jsonData;
            if (!GetValueFromJsonData(jsAction, "action_type", out jsonData))
            {
                ComUtil.LOGE("action type is null");
                return;
            }

            ComUtil.LOGI("action type:" + jsonData.ToString());
            switch (jsonData.ToString())
            {
                case "tune":
                    JsonData jsTuneInfo;
                    if (GetValueFromJsonData(jsAction, "tune_info", out jsTuneInfo))
                    {
                        notiInfo.ActionType = NotificationPayloadData.ActionType.Tune;
                        ParseActionTune(jsTuneInfo, appControl);
                    }
                    break;
                case "launch":
                    JsonData jsLaunchInfo;
                    if (GetValueFromJsonData(jsAction, "launch_info", out jsLaunchInfo))
                    {
                        JsonData jsAppId;
                        if (GetValueFromJsonData(jsLaunchInfo, "launch_appid", out jsAppId))
                        {
                            notiInfo.ActionType = NotificationPayloadData.ActionType.Launch;
                            ParseActionLaunch(jsLaunchInfo, appControl);
                            break;
                        }

                        JsonData jsStoreAppId;
                        if (GetValueFromJsonData(jsLaunchInfo, "launch_store_appid", out jsStoreAppId))
                        {
                            notiInfo.ActionType = NotificationPayloadData.ActionType.Deeplink;
                            ParseActionDeepLink(jsLaunchInfo, appControl);
                            break;
                        }
                    }
                    break;
                default:
                    notiInfo.ActionType = NotificationPayloadData.ActionType.None;
                    break;
            }
        }

        /// <summary>
        /// Adds one ButtonInfo per array element, in array order, whether or not the element has an
        /// action. The label is the resource string named by text_sid in the resources' culture.
        /// ResourceManager.GetString returns null for an unknown name, so such a button gets a null
        /// label. Without text_sid the OK resource is used.
        /// </summary>
        static public void ParseButton(JsonData jsButtonArr, NotificationInfo notiInfo)
        {
            foreach (JsonData jsEach in jsButtonArr)
            {
                NotificationInfo.ButtonInfo buttonInfo = new NotificationInfo.ButtonInfo();

                JsonData jsonData;
                if (GetValueFromJsonData(jsEach, "text_sid", out jsonData))
                {
                    buttonInfo.name = NotificationServiceAppTextResources.Resources.ResourceManager.GetString(jsonData.ToString(), NotificationServiceAppTextResources.Resources.Culture);
                    ComUtil.LOGI("button name:" + buttonInfo.name);
                }
                else
                {
                    buttonInfo.name = NotificationServiceAppTextResources.Resources.COM_SID_OK;
                    ComUtil.LOGE("button name is null, set default");
                }

                JsonData jsAction;
                if (GetValueFromJsonData(jsEach, "action", out jsAction))
                {
                    // Each button gets its own AppControl so extras added for one button never
                    // appear on another.
                    buttonInfo.appControl = new AppControl();
                    ParseAction(jsAction, notiInfo, buttonInfo.appControl);
                }

                notiInfo.SetButtonInfo(buttonInfo);

            }
        }

        /// <summary>
        /// Deletes existing notifications for a noti_delete action. With message_id, the tag is
        /// built the same way ParseNotificationPayloadData builds Tag (service id, then message
        /// id), e.g. "svc1" and "42" give "svc142", so it matches the notification created from the
        /// same ids. Without message_id it deletes by service id; with neither id it does nothing.
        /// </summary>
        static public void ParsNotiDeleteInfo(JsonData jsDeleteInfo)
        {
            string serviceId = null;

            JsonData jsonData;
            if (GetValueFromJsonData(jsDeleteInfo, "service_id", out jsonData))
            {
                serviceId = jsonData.ToString();
                ComUtil.LOGI("service id:" + serviceId);
            }
            else
            {
                ComUtil.LOGE("service id is null");
            }

            JsonData jsMessageId;
            if (GetValueFromJsonData(jsDeleteInfo, "message_id", out jsMessageId))
            {
                ComUtil.LOGI("remove notificaiton by messageId:" + jsMessageId.ToString());
                string tag = jsMessageId.ToString();
                if (!string.IsNullOrEmpty(serviceId))
                {
                    tag = serviceId + jsMessageId.ToString();
                }
                NotificationController.DeleteNotification(tag);
            }
            else
            {
                if (!string.IsNullOrEmpty(serviceId))
                {
                    ComUtil.LOGI("remove notificaiton by service id");
                    // jsonData still holds the service_id value here, because the message id was
                    // read into its own variable, so this argument equals serviceId.
                    NotificationController.DeleteNotificationByServiceId(jsonData.ToString());
                }
            }

        }

        /// <summary>
        /// Dispatches on action_type. Tune and launch reuse ParseAction on this same object, so
        /// tune_info or launch_info must sit beside action_type; the result goes into a new
        /// notiInfo.Action. Register and delete pass the type through to ParseServiceInfo, which
        /// makes the database change. noti_delete only removes existing notifications and, like any
        /// other type, leaves notiInfo's fields as they were.
        /// </summary>
        static public void ParseActionMessage(JsonData jsActionMessage, NotificationInfo notiInfo)
        {
            JsonData jsonData;
            if (!GetValueFromJsonData(jsActionMessage, "action_type", out jsonData))
            {
                ComUtil.LOGE("action type is null");
                return;
            }

            ComUtil.LOGI("action type:" + jsonData.ToString());
            switch (jsonData.ToString())
            {
                case "tune":
                case "launch":
                    notiInfo.Action = new AppControl();
                    ParseAction(jsActionMessage, notiInfo, notiInfo.Action);
                    break;

                case "service_register":
                case "service_delete":
                    {
                        JsonData jsServiceInfo;
                        if (GetValueFromJsonData(jsActionMessage, "service_info", out jsServiceInfo))
                        {
                            notiInfo.ServiceInfo = ParseServiceInfo(jsServiceInfo, jsonData.ToString());
                        }
                    }
                    break;
                case "noti_delete":
                    {
                        JsonData jsNotiInfo;
                        if (GetValueFromJsonData(jsActionMessage, "noti_info", out jsNotiInfo))
                        {
                            ParsNotiDeleteInfo(jsNotiInfo);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Fills a NotificationInfo from the notification object. service_info is parsed first,
        /// with no database action, because the tag combines its service_id with message_id, and
        /// the images below use that tag as a download-name prefix. Without message_id, Tag keeps
        /// whatever value notiInfo already had.
        /// </summary>
        static public void ParseNotificationPayloadData(JsonData jsNotiData, NotificationInfo notiInfo)
        {
            JsonData jsonData;

            JsonData jsServiceInfo;
            if (GetValueFromJsonData(jsNotiData, "service_info", out jsServiceInfo))
            {
                notiInfo.ServiceInfo = ParseServiceInfo(jsServiceInfo);
            }

            JsonData jsMessageId;
            if (GetValueFromJsonData(jsNotiData, "message_id", out jsMessageId))
            {
                if (notiInfo.ServiceInfo != null && !string.IsNullOrEmpty(notiInfo.ServiceInfo.service_id))
                {
                    notiInfo.Tag = notiInfo.ServiceInfo.service_id + jsMessageId.ToString();
                }
                else
                {
                    notiInfo.Tag = jsMessageId.ToString();
                }
                ComUtil.LOGI("message id:" + notiInfo.Tag);
            }

            if (GetValueFromJsonData(jsNotiData, "type", out jsonData))
            {
                notiInfo.NotiType = jsonData.ToString();
                ComUtil.LOGI("noti type:" + notiInfo.NotiType);
            }
            else
            {
                // An absent type falls back to "user_requested".
                notiInfo.NotiType = "user_requested";
                ComUtil.LOGI("noti type is null, set default");
            }

            // layout_type is only logged; nothing here stores it.
            if (GetValueFromJsonData(jsNotiData, "layout_type", out jsonData))
            {
                ComUtil.LOGI("layout type:" + jsonData.ToString());
            }

            if (GetValueFromJsonData(jsNotiData, "main_image", out jsonData))
            {
                string url = jsonData.ToString();
                ComUtil.LOGI("icon:" + url);

                // Same rule as the service icon, but the download name is prefixed with the tag;
                // e.g. tag "svc142" with ".../big.png" gives "svc142big.png".
                if (url.Contains("http"))
                {
                    string userData = notiInfo.Tag + ParseImageName(url);
                    notiInfo.IconPath = DataRequester.DownloadImage(url, userData);
                    ComUtil.LOGI("icon path:" + notiInfo.IconPath);
                }
                else
                {
                    notiInfo.IconPath = url;
                }
            }

            if (GetValueFromJsonData(jsNotiData, "large_image", out jsonData))
            {
                string url = jsonData.ToString();
                ComUtil.LOGI("thumbnail:" + url);

                if (url.Contains("http"))
                {
                    string userData = notiInfo.Tag + ParseImageName(url);
                    notiInfo.ThumbnailPath = DataRequester.DownloadImage(url, userData);
                    ComUtil.LOGI("thumbnail path:" + notiInfo.ThumbnailPath);
                }
                else
                {
                    notiInfo.ThumbnailPath = url;
                }
            }

            // A title here replaces one taken from the top-level fields by
            // CreateDefaultNotificationInfo.
            if (GetValueFromJsonData(jsNotiData, "title", out jsonData))
            {
                notiInfo.Title = jsonData.ToString();
                ComUtil.LOGI("title:" + notiInfo.Title);
            }

            if (GetValueFromJsonData(jsNotiData, "message", out jsonData))
            {
                // Top-level content text wins: CreateDefaultNotificationInfo sets
                // HasContentTextFromIot when it finds one, and then this message field is ignored.
                if (!notiInfo.HasContentTextFromIot)
                {
                    notiInfo.ContentText = jsonData.ToString();
                    ComUtil.LOGI("message:" + notiInfo.ContentText);
                }
                else
                {
                    ComUtil.LOGI("ignore tvnoti content text");
                }
            }

            JsonData jsContentTextSID;
            if (GetValueFromJsonData(jsNotiData, "message_sid", out jsContentTextSID))
            {
                notiInfo.ContentTextSID = jsContentTextSID.ToString();
                ComUtil.LOGI("message SID:" + notiInfo.ContentTextSID);
            }

            if (GetValueFromJsonData(jsNotiData, "hide_timeout", out jsonData))
            {
                // Convert.ToInt32 throws FormatException for non-numeric text and
                // OverflowException outside the int range; this class catches neither, so they
                // reach the caller of ParseMessage.
                notiInfo.HideTimeOut = Convert.ToInt32(jsonData.ToString());
                ComUtil.LOGI("hide timeout:" + notiInfo.HideTimeOut.ToString());
            }

            if (GetValueFromJsonData(jsNotiData, "delete_timeout", out jsonData))
            {
                notiInfo.DeleteTimeOut = Convert.ToInt32(jsonData.ToString());
                ComUtil.LOGI("delete timeout:" + notiInfo.DeleteTimeOut.ToString());
            }

            JsonData jsButtonArr;
            if (GetValueFromJsonData(jsNotiData, "buttons", out jsButtonArr))
            {
                ComUtil.LOGI("button count:" + jsButtonArr.Count.ToString());
                ParseButton(jsButtonArr, notiInfo);
            }
        }

        /// <summary>
        /// Treats a null data object or a missing skip-filter field as allowed; only a present
        /// filter value that the external filter check rejects returns false.
        /// </summary>
        static private bool IsAllowedDevice(JsonData jsData)
        {
            JsonData jsFilter;
            if (jsData == null || !GetValueFromJsonData(jsData, "x.com.quavilor.tv.skip_filter", out jsFilter))
            {
                ComUtil.LOGI("AllowedDevice");
                return true;
            }

            ComUtil.LOGI("Skip Filter:" + jsFilter.ToString());
            if (!SmartThingsNotification.IsAllowedDevice(jsFilter.ToString()))
            {
                ComUtil.LOGI("Skip this message");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The code check runs first, so a rejected code never reaches the device filter; both
        /// checks run inside lockAllowMessage.
        /// </summary>
        static private bool IsAllowedIotMessage(string msgCode, JsonData jsData)
        {
            lock (lockAllowMessage)
            {
                ComUtil.LOGI(msgCode + " IsAllowedCode:S");
                if (!SmartThingsNotification.IsAllowedCode(msgCode))
                {
                    ComUtil.LOGI(msgCode + " code is not allowed:E");
                    return false;
                }
                ComUtil.LOGI(msgCode + " IsAllowedCode:E");

                return IsAllowedDevice(jsData);
            }
        }

        /// <summary>
        /// Starts from the top-level fields, then fills gaps from the data object. The device name
        /// becomes the title only when no top-level title was found, falling back to the helper's
        /// service name. A device type selects the icon path. With null data only the defaults are
        /// set. It always sets NotiType "app" and adds one button labelled by the resource the
        /// helper names; ServiceInfo and Tag are left for ParseMessage.
        /// </summary>
        static private NotificationInfo ParseIotMessage(JsonData jsMessage, JsonData jsData)
        {
            NotificationInfo notiInfo = CreateDefaultNotificationInfo(jsMessage);

            if (jsData != null)
            {
                if (String.IsNullOrEmpty(notiInfo.Title))
                {
                    JsonData jsDeviceName;
                    if (GetValueFromJsonData(jsData, "dname", out jsDeviceName))
                    {
                        notiInfo.Title = jsDeviceName.ToString();
                        ComUtil.LOGI("Title:" + notiInfo.Title);
                    }
                    else
                    {
                        notiInfo.Title = SmartThingsNotification.GetServiceName();
                    }
                }

                JsonData jsDeviceType;
                if (GetValueFromJsonData(jsData, "dt", out jsDeviceType))
                {
                    ComUtil.LOGI("Device type:" + jsDeviceType.ToString());
                    notiInfo.IconPath = SmartThingsNotification.GetDeviceIconPath(jsDeviceType.ToString());
                    ComUtil.LOGI("icon path:" + notiInfo.IconPath);
                }
            }

            notiInfo.NotiType = "app";

            NotificationInfo.ButtonInfo buttonInfo = new NotificationInfo.ButtonInfo
            {
                name = NotificationServiceAppTextResources.Resources.ResourceManager.GetString(SmartThingsNotification.GetButtonName(), NotificationServiceAppTextResources.Resources.Culture)
            };
            notiInfo.SetButtonInfo(buttonInfo);

            ComUtil.LOGI("done.");
            return notiInfo;
        }

        /// <summary>
        /// Returns null for null input, invalid JSON, an Invalid payload, or a payload rejected by
        /// the allow checks. A service payload with an unrecognised message type, or one missing
        /// its action or notification object, still returns the default info built from the
        /// top-level fields.
        /// </summary>
        static public NotificationInfo ParseMessage(string message)
        {
            if (message == null)
            {
                ComUtil.LOGE("message is null");
                return null;
            }

            NotificationInfo notiInfo = null;
            JsonData jsMessage = null;
            try
            {
                jsMessage = JsonMapper.ToObject(message);
            }
            catch (JsonException e)
            {
                ComUtil.LOGE(e.Message);
                return null;
            }

            JsonData jsData;
            JsonData jsCode;
            // A missing data object leaves jsData null, and every later lookup on it then reports
            // absent instead of throwing.
            bool hasData = GetValueFromJsonData(jsMessage, "x.com.quavilor.data", out jsData);
            bool hasCode = GetValueFromJsonData(jsMessage, "x.com.quavilor.code", out jsCode);

            JsonData jsRep;
            // When the data object wraps its content in rep, everything below is read from the
            // inner object: the message type, the skip filter, the device fields and the action or
            // notification object.
            if (GetValueFromJsonData(jsData, "rep", out jsRep))
            {
                ComUtil.LOGI("has a 'rep'");
                jsData = jsRep;
            }

            JsonData jsMessageType;
            bool hasMessageType = GetValueFromJsonData(jsData, "x.com.quavilor.tv.message_type", out jsMessageType);

            switch (GetNotificationPayloadType(hasData, hasMessageType, hasCode))
            {
                case NotificationPayloadType.IoT:

                    ComUtil.LOGI("IoT notification");
                    // This branch is reached only when hasCode is true, so jsCode is non-null
                    // here.
                    string iotMessageCode = jsCode.ToString();
                    ComUtil.LOGI("msg code:" + iotMessageCode);

                    if (!IsAllowedIotMessage(iotMessageCode, jsData))
                    {
                        break;
                    }

                    // The tag is the registered service's id plus the code, e.g. id "iot" and code
                    // "C1" give "iotC1". It is set before the remind block because the snooze
                    // control copies it.
                    notiInfo = ParseIotMessage(jsMessage, jsData);
                    notiInfo.ServiceInfo = SmartThingsNotification.RegisterIotService(iotMessageCode);
                    notiInfo.Tag = notiInfo.ServiceInfo.service_id + iotMessageCode;
                    notiInfo.AutoRemove = !notiInfo.IsIoTThingsNotification;

                    // A remindable message clears AutoRemove whatever the line above chose. It
                    // gets a second button, after the default one from ParseIotMessage, whose
                    // control targets the fixed notification application id and carries the tag
                    // under KEY_NOTIFICATION_REMIND_REQUESTED.
                    if (SmartThingsNotification.IsRemindableIoTMessage(iotMessageCode))
                    {
                        ComUtil.LOGI(iotMessageCode + " is remindable notification");
                        notiInfo.IsRemindable = true;
                        notiInfo.AutoRemove = false;

                        AppControl ac = new AppControl()
                        {
                            ApplicationId = "com.quavilor.tv.notification-serviceapp"
                        };
                        ac.ExtraData.Add("KEY_NOTIFICATION_REMIND_REQUESTED", notiInfo.Tag);

                        notiInfo.SetButtonInfo(new NotificationInfo.ButtonInfo()
                        {
                            name = NotificationServiceAppTextResources.Resources.TV_SID_NOTI_CAFEB_TT_MIN_SNOOZE,
                            appControl = ac
                        });
                    }

                    ComUtil.LOGI("service id:" + notiInfo.ServiceInfo.service_id);
                    ComUtil.LOGI("tag:" + notiInfo.Tag);
                    break;

                case NotificationPayloadType.Service:

                    ComUtil.LOGI("service notification");
                    // This branch requires hasMessageType, so jsMessageType is non-null here.
                    ComUtil.LOGI("message type is " + jsMessageType.ToString());

                    if (!IsAllowedDevice(jsData))
                    {
                        break;
                    }

                    // Action messages set MessageType to Action and notification messages set
                    // None; if the expected inner object is missing, MessageType keeps its default
                    // and only the top-level fields are filled.
                    notiInfo = CreateDefaultNotificationInfo(jsMessage);
                    if (jsMessageType.ToString() == "action")
                    {
                        JsonData jsActionMessage;
                        if (GetValueFromJsonData(jsData, "x.com.quavilor.tv.action", out jsActionMessage))
                        {
                            notiInfo.MessageType = NotificationPayloadData.MessageType.Action;
                            ParseActionMessage(jsActionMessage, notiInfo);
                        }
                    }
                    else if (jsMessageType.ToString() == "notification")
                    {
                        JsonData jsNotiMessage;
                        if (GetValueFromJsonData(jsData, "x.com.quavilor.tv.notification", out jsNotiMessage))
                        {
                            notiInfo.MessageType = NotificationPayloadData.MessageType.None;
                            ParseNotificationPayloadData(jsNotiMessage, notiInfo);
                        }
                    }
                    break;

                default:

                    ComUtil.LOGE("Invaild message");
                    break;
            }

            return notiInfo;
        }

        /// <summary>
        /// Returns true with the child only when jsData is non-null and contains the key. Otherwise
        /// value is null and an error is logged, including for optional fields, so such log lines
        /// are routine. A JsonException during the lookup is logged and treated as absent.
        /// </summary>
        static bool GetValueFromJsonData(JsonData jsData, string fieldName, out JsonData value)
        {
            try
            {
                if (jsData != null && jsData.ContainsKey(fieldName))
                {
                    value = jsData.GetValue(fieldName);
                    return true;
                }
            }
            catch (JsonException e)
            {
                ComUtil.LOGE(e.Message);
            }

            ComUtil.LOGE("field name is null: " + fieldName);
            value = null;

            return false;
        }

        /// <summary>
        /// Returns the text after the last '/', e.g. "img/tv.png" gives "tv.png". With no slash,
        /// LastIndexOf gives -1, the index becomes 0 and the whole string is returned; a trailing
        /// slash gives an empty string.
        /// </summary>
        static private string ParseImageName(string url)
        {
            int index = url.LastIndexOf('/') + 1;
            return url.Substring(index, url.Length - index);
        }

        /// <summary>
        /// Both payload kinds start here, from the top-level provider id, title and content text.
        /// Setting HasContentTextFromIot is what later makes ParseNotificationPayloadData keep this
        /// text over its own message field.
        /// </summary>
        private static NotificationInfo CreateDefaultNotificationInfo(JsonData jsMessage)
        {
            NotificationInfo notiInfo = new NotificationInfo();

            JsonData jsonData;

            if (GetValueFromJsonData(jsMessage, "x.org.iotivity.ns.providerid", out jsonData))
            {
                notiInfo.RequestId = jsonData.ToString();
                ComUtil.LOGI("ID:" + notiInfo.RequestId);
            }

            if (GetValueFromJsonData(jsMessage, "x.org.iotivity.ns.title", out jsonData))
            {
                notiInfo.Title = jsonData.ToString();
                ComUtil.LOGI("Title:" + notiInfo.Title);
            }

            if (GetValueFromJsonData(jsMessage, "x.org.iotivity.ns.contenttext", out jsonData))
            {
                notiInfo.ContentText = jsonData.ToString();
                notiInfo.HasContentTextFromIot = true;
                ComUtil.LOGI("Content:" + notiInfo.ContentText);
            }

            return notiInfo;
        }

        /// <summary>
        /// ComUtil.ToInt has to yield 0 or 1 for each flag to stay inside the table; e.g. (true,
        /// false, true) reads [1,0,1], which is IoT.
        /// </summary>
        static NotificationPayloadType GetNotificationPayloadType(bool hasData, bool hasMessageType, bool hasCode)
        {
            return payloadTypeTable[ComUtil.ToInt(hasData), ComUtil.ToInt(hasMessageType), ComUtil.ToInt(hasCode)];
        }
    }
}
