/*
 * Static front end over ServiceDB.Instance that registers, updates, reads and deletes notification
 * services, keeping the service_list id table and the service_info detail table in step, and
 * converts option values between text and bool.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    internal class ServiceManager
    {

        /// <summary>
        /// Returns true only when the id was not yet in service_list and was inserted; a known id
        /// gives false and no write.
        /// </summary>
        public static bool AddServiceId(string serviceId)
        {
            if (!ServiceDB.Instance.IsExistServiceId(serviceId))
            {
                ServiceDB.Instance.InsertServiceId(serviceId);
                ComUtil.LOGI("add " + serviceId);
                return true;
            }

            return false;
        }
        /// <summary>
        /// First makes sure the id is in service_list, then inserts or updates the full record in
        /// service_info.
        /// </summary>
        public static void AddService(ServiceInfo service)
        {
            if (!ServiceDB.Instance.IsExistServiceId(service.service_id))
            {
                ServiceDB.Instance.InsertServiceId(service.service_id);
                ComUtil.LOGI("add " + service.service_id);
            }
            else
            {
                ComUtil.LOGI(service.service_id + " already exists");
            }

            if (!ServiceDB.Instance.IsExistService(service.service_id))
            {
                // A new service starts with its on/off option equal to its default option; this
                // also changes the object the caller passed in.
                service.service_onoff_option = service.service_default_option;
                ServiceDB.Instance.InsertService(service);
                ComUtil.LOGI("add " + service.service_id);
            }
            else
            {
                // For a known service the stored on/off value replaces the incoming one, so a
                // choice already saved survives while the other fields are overwritten.
                service.service_onoff_option = GetOnOffOption(service.service_id);
                UpdateService(service);
                ComUtil.LOGI(service.service_id + " already exists. service has been updated");
            }
        }

        public static void DeleteService(string serviceId)
        {
            // Acts only when a service_info row exists; an id found only in service_list is left
            // there.
            if (ServiceDB.Instance.IsExistService(serviceId))
            {
                ComUtil.LOGI("delete service id:" + serviceId);
                ServiceDB.Instance.DeleteService(serviceId);
                ServiceDB.Instance.DeleteServiceId(serviceId);
            }
        }

        public static void UpdateService(ServiceInfo service)
        {
            ServiceDB.Instance.UpdateService(service);
            ComUtil.LOGI("update " + service.service_id);
        }

        public static void UpdateItem(string serviceId, string key, string newValue)
        {
            ServiceDB.Instance.UpdateItem(serviceId, key, newValue);
            ComUtil.LOGI("update " + serviceId);
        }

        public static bool GetOnOffOption(string serviceId)
        {
            string enabled = ServiceDB.Instance.GetItem(serviceId, ServiceInfo.SERVICE_ONOFF_OPTION);
            // A missing service, a read error or an empty value all give false; stored text True
            // gives true through StringToBoolean.
            if(String.IsNullOrEmpty(enabled))
            {
                return false;
            }

            ComUtil.LOGI("option:" + enabled);
            return StringToBoolean(enabled);
        }

        public static ServiceInfo GetService(string serviceId)
        {
            ComUtil.LOGI(serviceId ?? "");
            ServiceInfo service = ServiceDB.Instance.GetService(serviceId);
            if (service == null)
            {
                ComUtil.LOGE("not found");
            }
            return service;
        }

        public static List<ServiceInfo> GetServicesList()
        {
            return ServiceDB.Instance.GetServices();
        }
        public static bool IsExistService(string serviceId)
        {
            return ServiceDB.Instance.IsExistService(serviceId);
        }


        public static bool StringToBoolean(string option)
        {
            return option != null && (option.StartsWith("tr") || option.StartsWith("Tr"));
        }

        public static string BooleanToString(bool option)
        {
            return (option == true) ? "true" : "false";
        }

        /// <summary>
        /// Maps True or true and False or false to lowercase and returns any other text unchanged,
        /// e.g. FALSE stays FALSE; value must not be null, since Equals is called on it.
        /// </summary>
        public static string StringToStringBoolean(string value)
        {
            if(value.Equals("True") || value.Equals("true"))
            {
                return "true";
            }
            else if(value.Equals("False") || value.Equals("false"))
            {
                return "false";
            }
            return value;
        }


        public static string GetItem(string serviceId, string key)
        {
            string value = ServiceDB.Instance.GetItem(serviceId, key);
            ComUtil.LOGI($"get {serviceId}. key:{key}, value:{value}");
            return value;
        }
    }
}
