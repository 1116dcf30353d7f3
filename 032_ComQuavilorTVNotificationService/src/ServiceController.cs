/*
 * Keeps the notification-service registry in step with installed Tizen applications.
 * RegisterService reads a metadata entry from an application, resolves it to a JSON file under the
 * app's shared resource path, parses that file into a ServiceInfo with ParseServiceInfo and stores
 * it through ServiceManager. The two public registration entry points feed RegisterService either
 * a single app by id or every installed app once the default disclaimer is agreed. VerifyService
 * walks the ids stored in ServiceDB and removes each one whose application can no longer be found.
 * All members are static and none holds mutable state.
 */
using LitJson;
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Application;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    internal class ServiceController
    {
        public static void AddServiceToDB(ServiceInfo service)
        {
            ServiceManager.AddService(service);
        }

        /// <summary>
        /// Removes the service through ServiceManager, then drops the id from ServiceDB only if
        /// ServiceDB no longer reports a service with that id.
        /// </summary>
        public static void DeleteServiceFromDB(string serviceId)
        {
            ServiceManager.DeleteService(serviceId);
            if (!ServiceDB.Instance.IsExistService(serviceId))
            {
                ServiceDB.Instance.DeleteServiceId(serviceId);
                ComUtil.LOGI("delete service id:" + serviceId);
            }
        }

        public static void VerifyService()
        {
            IList<string> serviceIdList = ServiceDB.Instance.GetServiceIdList();
            if (serviceIdList == null || serviceIdList.Count == 0)
            {
                return;
            }

            // An app lookup that returns null counts as uninstalled, and so does one that throws;
            // each such id is deleted through DeleteServiceFromDB.
            foreach (string serviceId in serviceIdList)
            {
                bool deleteServiceFlag = false;
                ComUtil.LOGI("service id: " + serviceId);
                try
                {
                    ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(serviceId);
                    if (appInfo == null)
                    {
                        deleteServiceFlag = true;
                    }
                    appInfo?.Dispose();
                }
                catch (Exception e)
                {
                    ComUtil.LOGE(e.Message);
                    if (serviceId == SmartThingsNotification.GetServiceId())
                    {
                        ComUtil.LOGE("the service " + serviceId + " will not be registered!!");
                    }
                    deleteServiceFlag = true;
                }

                if (deleteServiceFlag)
                {
                    DeleteServiceFromDB(serviceId);
                }
            }
            serviceIdList.Clear();
            serviceIdList = null;
        }
        /// <summary>
        /// Metadata key whose value is the path of an application's service-info JSON file.
        /// </summary>
        private static readonly string REGISTER_NOTI_SERVICE = "http://quavilor.com/tv/metadata/register_noti_service";

        /// <summary>
        /// Does nothing for apps that lack the metadata key or are not installed. A value that does
        /// not contain the shared path is prefixed with it: with shared path "S/" and value
        /// "info.json", the file read is "S/info.json", while "S/info.json" itself is used
        /// unchanged. Only ArgumentException is caught; other exceptions reach the caller.
        /// </summary>
        private static void RegisterService(ApplicationInfo appInfo)
        {
            try {
                string outValue;
                if (appInfo.Metadata != null &&
                    appInfo.Metadata.TryGetValue(REGISTER_NOTI_SERVICE, out outValue))
                {
                    if (!appInfo.ApplicationId.IsApplicationInstalled())
                    {
                        return;
                    }

                    ComUtil.LOGI("appid: " + appInfo.PackageId + ", out value:" + outValue);

                    if (!outValue.Contains(appInfo.SharedResourcePath))
                    {
                        outValue = appInfo.SharedResourcePath + outValue;
                        ComUtil.LOGI("modified value: " + outValue);
                    }

                    ServiceInfo service = ParseServiceInfo(outValue);
                    if (service != null)
                    {
                        AddServiceToDB(service);
                    }
                }
            }catch (ArgumentException e)
            {
                ComUtil.LOGE(e.Message);
            }
        }

        /// <summary>
        /// Registers one application by id. The ApplicationInfo is disposed once RegisterService
        /// returns.
        /// </summary>
        public static void RegisterServiceByWas(string appid)
        {
            using (ApplicationInfo appInfo = new ApplicationInfo(appid))
            {
                ComUtil.LOGI("appid:" + appid);
                RegisterService(appInfo);
            }
        }

        public static void RegisterServiceByDisclaimerAgree()
        {
            int disclaimerAgreeValue;
            // Skips registration only when the setting is read successfully (return value 0) and
            // its value is 0. A failed read falls through, and every app is registered.
            if (Tizen.TV.System.Information.SystemSettings.GetValueInt(Tizen.TV.System.Information.SystemSettingsKey.DefaultDisclaimerAgree, out disclaimerAgreeValue) == 0 &&
                disclaimerAgreeValue == 0)
            {
                ComUtil.LOGE("DefaultDisclaimerAgree 0");
                return;
            }

            // Blocks the caller until the list of installed applications is ready. Because .Result
            // is used, any failure arrives wrapped in an AggregateException.
            IEnumerable<ApplicationInfo> pkgInfoList = Task.Run(()=> ApplicationManager.GetInstalledApplicationsAsync()).Result;
            foreach (ApplicationInfo appInfo in pkgInfoList)
            {
                RegisterService(appInfo);
            }
            ComUtil.LOGI("done");

        }

        /// <summary>
        /// Returns null for a missing, unreadable, empty or non-JSON file. Otherwise it returns a
        /// ServiceInfo holding whichever of the seven known fields are present, with the rest left
        /// at their defaults.
        /// </summary>
        private static ServiceInfo ParseServiceInfo(string path)
        {
            if (!System.IO.File.Exists(path))
            {
                ComUtil.LOGE(path + " not exist");
                return null;
            }

            string serviceInfoData = string.Empty;
            try {
                serviceInfoData = System.IO.File.ReadAllText(path);
            }
            catch (ArgumentException e)
            {
                ComUtil.LOGE(e.Message);
                return null;
            }
            catch (System.IO.IOException e)
            {
                ComUtil.LOGE(e.Message);
                return null;
            }
            catch (UnauthorizedAccessException e)
            {
                ComUtil.LOGE(e.Message);
                return null;
            }
            catch (NotSupportedException e)
            {
                ComUtil.LOGE(e.Message);
                return null;
            }
            catch (System.Security.SecurityException e)
            {
                ComUtil.LOGE(e.Message);
                return null;
            }

            if (string.IsNullOrEmpty(serviceInfoData))
            {
                ComUtil.LOGE("service info is null");
                return null;
            }
            // Parse errors from ToObject are logged and give null.
            JsonData jsData;
            try {
                jsData = JsonMapper.ToObject(serviceInfoData);
            }
            catch (JsonException e)
            {
                ComUtil.LOGE(e.Message);
                return null;
            }
            if (jsData == null)
            {
                ComUtil.LOGE("jsData is null");
                return null;
            }

            // No field is required. A JSON object containing none of the keys still yields a
            // non-null ServiceInfo, which RegisterService then adds.
            ServiceInfo info = new ServiceInfo();
            JsonData value;

            if (GetValueFromJsonData(jsData, "service_id", out value))
            {
                info.service_id = value.ToString();
                ComUtil.LOGI("service_id:" + value.ToString());
            }

            if (GetValueFromJsonData(jsData, "service_name", out value))
            {
                info.service_name = value.ToString();
                ComUtil.LOGI("service_name:" + value.ToString());
            }

            if (GetValueFromJsonData(jsData, "service_name_sid", out value))
            {
                info.service_name_sid = value.ToString();
                ComUtil.LOGI("service_name_sid:" + value.ToString());
            }

            if (GetValueFromJsonData(jsData, "service_icon", out value))
            {
                info.service_icon = value.ToString();
                ComUtil.LOGI("service_icon:" + value.ToString());
            }

            // Whatever its JSON type, the value is turned into text and handed to
            // ServiceManager.StringToBoolean.
            if (GetValueFromJsonData(jsData, "service_default_option", out value))
            {
                info.service_default_option = ServiceManager.StringToBoolean(value.ToString());
                ComUtil.LOGI($"service_default_option:{info.service_default_option}");
            }

            if (GetValueFromJsonData(jsData, "service_show_popup", out value))
            {
                info.service_show_popup = ServiceManager.StringToBoolean(value.ToString());
                ComUtil.LOGI($"service_show_popup:{info.service_show_popup}");
            }

            if (GetValueFromJsonData(jsData, "service_popup_name", out value))
            {
                info.service_popup_name = value.ToString();
                ComUtil.LOGI("service_popup_name:" + value.ToString());
            }
            return info;
        }


        /// <summary>
        /// Reports whether the key is present. A missing key is logged and, like a caught
        /// JsonException, gives false and a null value.
        /// </summary>
        private static bool GetValueFromJsonData(JsonData jsData, string fieldName, out JsonData value)
        {
            try {
                if (jsData.ContainsKey(fieldName))
                {
                    value = jsData.GetValue(fieldName);
                    return true;
                }
                ComUtil.LOGE("field name is null:" + fieldName);
            }
            catch (JsonException e)
            {
                ComUtil.LOGE(e.Message);
            }
            value = null;
            return false;
        }
    }
}
