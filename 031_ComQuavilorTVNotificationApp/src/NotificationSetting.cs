using System.Collections.Generic;
using Tizen.Applications;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// The notification settings: the services listed in the settings popup (read from the service app's
    /// database, added and removed by the service_register / service_unregister app controls) with their
    /// on/off switches, and whether a new banner plays the notification sound.
    /// </summary>
    public static class NotificationSetting
    {
        private const string AllowSoundKey = "allow_sound";
        private static readonly List<ServiceInfo> services = new List<ServiceInfo>();

        /// <summary>The services in the settings list, in registration order.</summary>
        public static IReadOnlyList<ServiceInfo> Services => services;

        /// <summary>True unless the sound was switched off (kept as the app's preference "allow_sound").</summary>
        public static bool AllowSound
        {
            get => !Preference.Contains(AllowSoundKey) || Preference.Get<bool>(AllowSoundKey);
            set => Preference.Set(AllowSoundKey, value);
        }

        public static void Init()
        {
            services.Clear();
            services.AddRange(ServiceManager.GetServices());
            NotiLogger.Info("services : " + services.Count);
        }

        /// <summary>Adds (or refreshes) the service with this id from the service app's database.</summary>
        public static void RegisterService(string serviceId)
        {
            ServiceInfo info = ServiceManager.GetService(serviceId);
            if (info == null)
            {
                NotiLogger.Error("service not found : " + serviceId);
                return;
            }
            int index = services.FindIndex(s => s.service_id == serviceId);
            if (index == -1)
            {
                services.Add(info);
            }
            else
            {
                services[index] = info;
            }
        }

        public static void UnregisterService(string serviceId)
        {
            services.RemoveAll(s => s.service_id == serviceId);
        }

        /// <summary>Switches a service on or off: the vconf keys of the service and the service app's row.</summary>
        public static void SetServiceOnOff(ServiceInfo service, bool on)
        {
            service.service_onoff_option = on;
            ServiceManager.SetOnOffOption(service.service_id, on);
        }
    }
}
