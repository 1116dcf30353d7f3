/*
 * Static helpers for the SmartThings IoT notification channel of a TV notification service. They
 * build and store the channel's service entry, choosing its name and icon by country code. They
 * decide whether a message code is allowed and whether it is remindable, reject device lists that
 * name a TV, and map device types to packaged icon paths. The whitelist sets and the icon
 * dictionary are static state that is filled lazily on first use. IoTRemindableCodes is only
 * filled as a side effect of IsAllowedCode loading the whitelist, so IsRemindableIoTMessage
 * returns false until IsAllowedCode has run successfully at least once.
 */
using System;
using System.IO;

using System.Collections.Generic;
using LitJson;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System.Config;
using Tizen.Applications.Notifications;

using Tizen.Applications;
using System.Globalization;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    internal class SmartThingsNotification {
        private const string IotServiceId = "com.quavilor.notification.iot";
        private const string IotServiceName = "SmartThings";
        private const string IotServiceNameCN = "Quavilor Connect";
        private const string IotServiceButtonName = "COM_SID_CLOSE";
        /// <summary>
        /// Matched against each comma-separated entry in IsAllowedDevice after lower-casing that
        /// entry, so "TV" and "Tv" match as well.
        /// </summary>
        private const string IotDeviceFilter = "tv";

        /// <summary>
        /// Stays null until LoadIoTWhiteList finds an "allowed_code_list" field. IsAllowedCode
        /// treats null as "not loaded yet", so a failed load is retried on the next call.
        /// </summary>
        public static HashSet<string> IoTWhiteList { get; internal set; }

        /// <summary>
        /// Filled in the same pass as IoTWhiteList. It can remain null even after a successful load
        /// if the chosen JSON has no "remindable_code_list" field.
        /// </summary>
        public static HashSet<string> IoTRemindableCodes { get; internal set; }

        /// <summary>
        /// Built on demand by GetDeviceIconPath the first time it is needed. Each call to
        /// LoadDeviceIconList replaces it with a new dictionary.
        /// </summary>
        public static Dictionary<string, string> DeviceIconList { get; internal set; }

        public static string GetServiceId() {
            return IotServiceId;
        }

        public static string GetButtonName() {
            return IotServiceButtonName;
        }

        /// <summary>
        /// Returns the regional name only when the country code equals "CHI_DTV" exactly, case
        /// included. An ArgumentException from the system-info lookup is logged, and the default
        /// name is kept.
        /// </summary>
        public static string GetServiceName() {
            string serviceName = IotServiceName;
            try {
                string locale = system_info.GetString(SystemInfoKeye.COUNTRY_CODE);
                if (!string.IsNullOrEmpty(locale) && locale.Equals("CHI_DTV")) {
                    serviceName = IotServiceNameCN;
                }
            } catch (ArgumentException ae) {
                ComUtil.LOGE(ae.Message);
            }
            return serviceName;
        }

        /// <summary>
        /// Follows the same country rule as GetServiceName. The default path is resolved before the
        /// lookup, so it is still returned if the lookup throws. GetDeviceIconPath also uses this
        /// as its fallback icon.
        /// </summary>
        public static string GetIconFile() {
            string iconfile = ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_smartthings_acc.png");
            try {
                string locale = system_info.GetString(SystemInfoKeye.COUNTRY_CODE);
                if (!string.IsNullOrEmpty(locale) && locale.Equals("CHI_DTV")) {
                    iconfile = ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_smartthings_acc_china.png");
                }
            } catch (ArgumentException ae) {
                ComUtil.LOGE(ae.Message);
            }
            return iconfile;
        }

        /// <summary>
        /// Builds the channel's ServiceInfo with the default option and popup turned on and the
        /// popup titled with the service name. It writes the entry through
        /// ServiceController.AddServiceToDB and then returns the same object to the caller.
        /// </summary>
        public static ServiceInfo RegisterIotService(string msgCode) {
            string serviceName = GetServiceName();
            string iconfile = GetIconFile();
            ComUtil.LOGI("service name:" + serviceName);
            ComUtil.LOGI("iot icon:" + iconfile);
            ServiceInfo info = new ServiceInfo {
                service_id = IotServiceId,
                service_icon = iconfile,
                service_name = serviceName,
                service_default_option = true,
                service_show_popup = true,
                service_popup_name = serviceName
            };
            ServiceController.AddServiceToDB(info);
            return info;
        }

        /// <summary>
        /// Loads the whitelist lazily on first use. If loading fails, it returns false and leaves
        /// IoTWhiteList null, so the next call tries again. The lookup is an exact, case-sensitive
        /// match on the string.
        /// </summary>
        public static bool IsAllowedCode(string code) {
            if (IoTWhiteList is null) {
                if (!LoadIoTWhiteList()) {
                    ComUtil.LOGE("failed to get whitelist");
                    return false;
                }
            }

            return IoTWhiteList.Contains(code);
        }

        /// <summary>
        /// Picks between the whitelist file supplied by the server and the default one shipped with
        /// the package, then fills both code sets from the chosen JSON. It returns true only when
        /// IoTWhiteList ends up non-null. Any of the caught exceptions returns false and leaves the
        /// static sets untouched.
        /// </summary>
        private static bool LoadIoTWhiteList() {
            string serverConfigPath = Resource.Path.IoTWhiteList;
            string defaultConfigPath = Resource.Path.DefaultWhiteList;

            JsonData serverConfig;
            try {
                // With no server file, the packaged default is used as is, and its version is only
                // checked at the "have no version" test below.
                if (!File.Exists(serverConfigPath)) {
                    ComUtil.LOGI("Whitelist file does not exist: " + serverConfigPath);
                    serverConfig = JsonMapper.ToObject(File.ReadAllText(defaultConfigPath));
                } else {
                    serverConfig = JsonMapper.ToObject(File.ReadAllText(serverConfigPath));

                    // The default file is read even when the server file exists, because the
                    // version comparison needs it. If reading or parsing it throws, the whole load
                    // fails, even when the server file is valid.
                    JsonData defaultConfig = JsonMapper.ToObject(File.ReadAllText(defaultConfigPath));
                    if (serverConfig != null && serverConfig.ContainsKey("version") &&
                        defaultConfig != null && defaultConfig.ContainsKey("version")) {
                        ComUtil.LOGI($"server version:{serverConfig["version"]}");
                        ComUtil.LOGI($"local version:{defaultConfig["version"]}");
                        // TryParse leaves the out value at 0 when the text is not an integer. A
                        // non-numeric server version therefore loses to any default version above
                        // zero.
                        int.TryParse(serverConfig["version"]?.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int serverVersion);
                        int.TryParse(defaultConfig["version"]?.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int defaultVersion);

                        // The default only wins when its version is strictly greater. For example,
                        // server 5 and default 7 selects the default, while server 7 and default 7
                        // keeps the server file.
                        if (defaultVersion > serverVersion) {
                            serverConfig = defaultConfig;
                            ComUtil.LOGI("use local white list " + defaultConfigPath);
                        } else {
                            ComUtil.LOGI("use server white list " + serverConfigPath);
                        }
                    } else {
                        // If either file lacks a "version" key, the comparison is impossible and
                        // the packaged default is used.
                        serverConfig = defaultConfig;
                        ComUtil.LOGI("use local white list " + defaultConfigPath);
                    }
                    defaultConfig = null;
                }

                // For a null config the expression is null rather than false, so this test passes.
                // Parsing is then skipped at the null check below, and the result depends on
                // whether IoTWhiteList was already set.
                if (serverConfig?.ContainsKey("version") == false) {
                    ComUtil.LOGE("whitelist have no version");
                    return false;
                }
            } catch (ArgumentException ae) {
                ComUtil.LOGE(ae.Message);
                return false;
            } catch (IOException ie) {
                ComUtil.LOGE(ie.Message);
                return false;
            } catch (UnauthorizedAccessException ue) {
                ComUtil.LOGE(ue.Message);
                return false;
            } catch (NotSupportedException ne) {
                ComUtil.LOGE(ne.Message);
                return false;
            } catch (System.Security.SecurityException se) {
                ComUtil.LOGE(se.Message);
                return false;
            } catch (JsonException jse) {
                ComUtil.LOGE(jse.Message);
                return false;
            }

            // Parsing only happens here, after the try block, so an exception raised while
            // enumerating the lists is not caught by the handlers above.
            if (serverConfig != null) {
                ComUtil.LOGI($"version:{serverConfig["version"]}");

                IoTWhiteList = ParseWhiteList(serverConfig, "allowed_code_list");
                IoTRemindableCodes = ParseWhiteList(serverConfig, "remindable_code_list");
            }
            // Success depends only on "allowed_code_list" being present. A missing remindable list
            // does not fail the load.
            return IoTWhiteList != null;
        }

        /// <summary>
        /// Returns false as soon as any comma-separated entry equals the filter value after
        /// lowercasing. Entries are not trimmed, so for example "light,TV" gives false but "light,
        /// tv" gives true. A null or empty input returns true.
        /// </summary>
        public static bool IsAllowedDevice(string code) {
            if (!string.IsNullOrEmpty(code)) {
                string[] split = code.Split(",");
                foreach (string s in split) {
                    // Every entry is logged with this text before it is tested, including entries
                    // that do not match the filter.
                    ComUtil.LOGI("skip device: " + s);
                    if (s.ToLower(CultureInfo.InvariantCulture) == IotDeviceFilter) {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Starts from the channel icon and replaces it only when the device type has a mapped
        /// entry. A null deviceType makes ContainsKey throw ArgumentNullException, which is an
        /// ArgumentException and is caught here, so the channel icon is returned.
        /// </summary>
        public static string GetDeviceIconPath(string deviceType) {
            string path = GetIconFile();
            if (DeviceIconList == null) {
                // This call sits outside the try below, so an exception while building the
                // dictionary goes straight to the caller.
                LoadDeviceIconList();
            }

            try {
                if (DeviceIconList.ContainsKey(deviceType)) {
                    path = DeviceIconList[deviceType];
                }
            } catch (ArgumentException ae) {
                ComUtil.LOGE(ae.Message);
            }

            return path;
        }

        /// <summary>
        /// Never triggers a load itself. It only reads the set that a prior successful
        /// IsAllowedCode call left behind, and a null or empty set makes every code non-remindable.
        /// </summary>
        public static bool IsRemindableIoTMessage(string msgCode) {
            if (IoTRemindableCodes is null || IoTRemindableCodes.Count == 0) {
                ComUtil.LOGI("remindable code not found");
                return false;
            }
            return IoTRemindableCodes.Contains(msgCode);
        }

        /// <summary>
        /// Returns null (the default for the type) when the config is null or lacks the field.
        /// Otherwise each element of the field is converted with ToString, and repeated codes
        /// collapse into one set entry.
        /// </summary>
        private static HashSet<string> ParseWhiteList(JsonData whiteList, string fieldName) {
            if (whiteList is null || !whiteList.ContainsKey(fieldName)) {
                ComUtil.LOGE("Failed to parse WhiteList with (" + fieldName + ")");
                return default;
            }
            ComUtil.LOGI("- " + fieldName);

            HashSet<string> output = new HashSet<string>();
            // The JsonData value is enumerated through the non-generic IEnumerable interface, so
            // the elements arrive as object and are turned into strings one by one.
            foreach (object deviceCode in (System.Collections.IEnumerable)whiteList[fieldName])
                output.Add(deviceCode.ToString());

            return output;
        }

        /// <summary>
        /// Maps each SmartThingsDeviceType constant to a packaged SVG, and several types
        /// deliberately share one file, such as the two PC types or the two microwave types. The
        /// initializer calls Add, which throws ArgumentException on a repeated key, so these
        /// constants must stay distinct. A device type with no entry here falls back to the channel
        /// icon in GetDeviceIconPath.
        /// </summary>
        internal static void LoadDeviceIconList() {
            DeviceIconList = new Dictionary<string, string> {
                { SmartThingsDeviceType.DEVICE_TYPE_ACTIVE_SPEAKER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_speaker.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_AIR_CONDITIONER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_floor_ac.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_AIR_PURIFIER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_purifier.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_AIR_QUALITY_MONITOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_air_quality_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_BD_PLAYER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_bd.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_CAMERA, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_camera.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_COMPUTER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_pc.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_CONTACT_SENSOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_open_close_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_DESKTOP_PC, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_pc.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_DISHWASHER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_dishwasher.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_DRYER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_dryer.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_GAME_CONSOLE, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_game_control.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_GARAGE_DOOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_garage_doors.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_LIGHT, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_light_bulbs.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_MICRO_OVEN, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_microwave_oven.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_MICROWAVE_OVEN, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_microwave_oven.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_NETWORK_SPEAKER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_soundbar.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_OVEN, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_oven.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_PRINTER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_printer.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_RANGE, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_range.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_REFRIGERATOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_refrigerator.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ROBOT_CLEANER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_robot_vaccum.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_SMART_LOCK, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_lock.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_SMARTPLUG, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_outlets.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_SMOKE_DETECTOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_smoke_detector_alarm.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_STEAM_CLOSET, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_steam_closet.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_SWITCH, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_dimmer_and_switchs.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_THERMOSTAT, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_thermostat.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_TV, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_tv.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_WASHER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_washer.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_WIRELESS_ROUTER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_wifi_hub.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_AIR_QUALITY_MONITOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_air_quality_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_BLU_RAY_PLAYER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_bd.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_CONTACT_SENSOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_open_close_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_DOORBELL, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_door_bell.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_GAS_VALVE, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_valves.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_HEALTH_TRACKER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_health_tracker.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_IRRIGATION, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_irrigation.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_MOBILE_PRESENCE, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_phone.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_MOISTURE_SENSOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_moisture_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_MOTION_SENSOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_motion_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_MULTIFUNCTION_SENSOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_multipurpose_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_NETWORK_AUDIO, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_speaker.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_REMOTE_CONTROLLER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_remote_and_buttons.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_SENSOR_PRESENCE, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_presence_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_SENSOR_SMOKE, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_smoke_detector_alarm.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_SMARTTHING_HUB, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_hub.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_STEAM_CLOSET, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_steam_closet.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_VENT, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_vent.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_VOICE_ASSISTANCE, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_voice_assistance.svg") },
            };
        }
    }
}
