using System;
using System.Globalization;
using System.Text.Json;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using SourceType = Tizen.TV.Service.CoBA.Core.Manager.SourceType;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Helpers of the live TV components: the source of a tile (ids, names, icons, whether it is the current
    /// one), channel names and numbers from the TV service, the home screen's show state and the features the
    /// tiles depend on.
    /// </summary>
    public static class LiveTVUtil
    {
        /// <summary>Which part of the home screen is showing (the first screen status key).</summary>
        public enum FirstScreenShowStatus
        {
            Hide,
            MediaCategoryShow,
            OtherCategoryShow,
        }

        private const string VCONF_CURRENT_SOURCE = "memory/eden/source/current_source";
        private const string VCONF_FULLSCREEN_APPID = "memory/appfw/current_fullscreen_appid";

        public static bool IsPIGAutoPlaySupport => Config.system_info.GetCustomBoolean("com.quavilor/featureconf/eden.pig_autoplay", false);

        public static bool IsContextAwareSupported => Config.system_info.GetCustomBoolean("com.quavilor/featureconf/contextaware", false);

        public static bool IsUGSupported()
        {
            return Config.system_info.GetCustomBoolean("com.quavilor/featureconf/tvplus.ug_support", false);
        }

        public static bool IsPVRSupported()
        {
            return Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pvr.support", false);
        }

        public static int GetDigitalCountryCode()
        {
            FSConfigAdapter.GetInstance().GetConfigInt("db/menu/broadcasting/digital_country_code", out int value);
            return value;
        }

        /// <summary>The number of antenna inputs (one where the setting is not kept); the callback is not kept.</summary>
        public static int GetAntennaCountForKOR(Action<int> onChanged)
        {
            return FSConfigAdapter.GetInstance().GetConfigInt("db/menu/broadcasting/antenna_count", out int value) && value > 0 ? value : 1;
        }

        /// <summary>Connected sources that are cable (set-top) boxes.</summary>
        public static int GetCableBoxCount()
        {
            SourceManager.GetInstance().GetCurrentSourceInfoList(out var list);
            int count = 0;
            if (list != null)
            {
                foreach (SourceInfo info in list.Values)
                {
                    if (SourceManager.GetInstance().IsCableBox(info))
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>The TV Plus channels of the TV service's virtual (internet) channel list.</summary>
        public static int GetTVPlusChannelCount()
        {
            int count = 0;
            return Singleton<TVServiceManager>.GetInstance().GetVirtualServiceCount(ref count) ? count : 0;
        }

        public static FirstScreenShowStatus GetCurrentHomeShowStatus()
        {
            if (IsHomeHideState())
            {
                return FirstScreenShowStatus.Hide;
            }
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FirstScreenStatus, out string category);
            return category == "media" ? FirstScreenShowStatus.MediaCategoryShow : FirstScreenShowStatus.OtherCategoryShow;
        }

        public static bool IsHomeShowState()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.HOME_FRONT_SCREEN_STATE, out string state);
            return !string.IsNullOrEmpty(state) && state != "hide";
        }

        public static bool IsHomeHideState()
        {
            return !IsHomeShowState();
        }

        /// <summary>True while the home (this package's app) is the full-screen app.</summary>
        public static bool IsCurrentFullScreen()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(VCONF_FULLSCREEN_APPID, out string appID);
            return appID == DB.PACKAGE_NAME;
        }

        /// <summary>A channel change is refused while that channel's tuner records another one (no recording here is known).</summary>
        public static bool IsChChangeAvailableOnRecording(string serviceID)
        {
            return true;
        }

        public static long GetCurrentTimeStamp(bool isStartTime)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return isStartTime ? now - now % 60 : now;
        }

        public static T DeserializeJson<T>(string json)
        {
            return JsonMap.Deserialize<T>(json, ResourcePIGCh.FieldOptions);
        }

        /// <summary>The string value of a top-level key of a JSON object; null when absent or not JSON.</summary>
        public static string GetJsonValue(string json, string key)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty(key, out JsonElement value))
                    {
                        return value.ValueKind == JsonValueKind.String ? value.GetString() : value.ToString();
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("GetJsonValue %s1: %s2", key, e.Message);
            }
            return null;
        }

        /// <summary>"7-1", "7.1" or "7" into major and minor (0 where there is none).</summary>
        public static void DecodeChToMajorMinor(string channel, out int major, out int minor)
        {
            major = 0;
            minor = 0;
            if (string.IsNullOrEmpty(channel))
            {
                return;
            }
            string[] parts = channel.Split('-', '.');
            int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out major);
            if (parts.Length > 1)
            {
                int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out minor);
            }
        }

        public static ServiceData GetServiceData(string serviceID)
        {
            return Singleton<TVServiceManager>.GetInstance().GetServiceData(serviceID);
        }

        public static string GetChannelNumberByServiceData(ServiceData service)
        {
            if (service == null)
            {
                return "";
            }
            int minor = service.GetMinor();
            return minor > 0 ? $"{service.GetMajor()}-{minor}" : service.GetMajor().ToString(CultureInfo.InvariantCulture);
        }

        public static string GetChannelNameByServiceData(ServiceData service)
        {
            return service?.GetServiceName() ?? "";
        }

        public static string GetChannelNumberByServiceID(string serviceID)
        {
            return GetChannelNumberByServiceData(GetServiceData(serviceID));
        }

        public static string GetChannelNameByServiceID(string serviceID)
        {
            return GetChannelNameByServiceData(GetServiceData(serviceID));
        }

        /// <summary>The name of a provider (MSO) channel; only the TV source's channels are known here.</summary>
        public static string GetChannelNameBySLive(SourceType source, int major, int minor)
        {
            if (source != SourceType.TV)
            {
                return "";
            }
            foreach (ServiceData service in Singleton<TVServiceManager>.GetInstance().GetAllServiceData())
            {
                if (service.GetMajor() == major && (minor < 0 || service.GetMinor() == minor))
                {
                    return service.GetServiceName() ?? "";
                }
            }
            return "";
        }

        public static AntennaMode GetTVPlusAntennaMode(ServiceData service)
        {
            return Singleton<TVServiceManager>.GetInstance().GetAntennaMode();
        }

        public static ServiceMode GetTVPlusServiceMode(ServiceData service)
        {
            return Singleton<TVServiceManager>.GetInstance().GetServiceMode();
        }

        /// <summary>The last watched channel of the TV source (RF, TV Plus or a TV key operator).</summary>
        public static string GetLatestServiceID(ParamSource source, string tvkeyID)
        {
            return Singleton<TVServiceManager>.GetInstance().GetLatestServiceID(source != ParamSource.TVPlus);
        }

        /// <summary>Switches the TV mode to the one the source needs (TV Plus: the internet channels).</summary>
        public static void CheckAndChangeTvModeForLiveTV(ParamSource source, string tvkeyID)
        {
            TVServiceManager manager = Singleton<TVServiceManager>.GetInstance();
            if (!manager.GetTvModeForSourceChange(source == ParamSource.TVPlus ? TVSourceType.TVPlus : TVSourceType.RF, out TvMode wanted))
            {
                return;
            }
            if (!manager.GetCurrentTvMode(out TvMode current) || current == null
                || current.antennaMode != wanted.antennaMode || current.serviceMode != wanted.serviceMode)
            {
                manager.SetTvMode(wanted);
            }
        }

        public static SourceType GetSourceType(ParamSource source, int hdmiPort)
        {
            switch (source)
            {
                case ParamSource.RF:
                case ParamSource.TVPlus:
                case ParamSource.TVKey:
                    return SourceType.TV;
                case ParamSource.AV: return SourceType.AV1;
                case ParamSource.COMP: return SourceType.COMP1;
                case ParamSource.HDMI: return SourceTypeConverter.GetHdmiSourceType(hdmiPort);
                case ParamSource.RVU: return SourceType.RVU;
                default: return SourceType.Undefined;
            }
        }

        public static SourceMbrActivityIndex GetMbrActivityIndex(SourceType source)
        {
            return source == SourceType.TV ? SourceMbrActivityIndex.LIVE_TV : SourceMbrActivityIndex.Invalid;
        }

        /// <summary>The source id as the source manager keys it: the type name, with "/index" for a remote-controlled device.</summary>
        public static string GetSourceIDForSourceManager(SourceType source, int mbrIndex)
        {
            string name = SourceName(source);
            return (mbrIndex >= 0 && source != SourceType.TV) ? name + "/" + mbrIndex.ToString(CultureInfo.InvariantCulture) : name;
        }

        public static string GetSourceIDForSourceManager(SourceType source, SourceMbrActivityIndex mbrIndex)
        {
            return GetSourceIDForSourceManager(source, (int)mbrIndex);
        }

        public static string GetSourceIDForSourceManager(ParamSource source, int hdmiPort, int mbrIndex)
        {
            SourceType type = GetSourceType(source, hdmiPort);
            return type == SourceType.Undefined ? null : GetSourceIDForSourceManager(type, mbrIndex);
        }

        /// <summary>True when the current source (the current-source key, a type name or JSON with source_type) is the tile's.</summary>
        public static bool IsCurrentSource(string sourceId, ParamSource source)
        {
            string current = CurrentSourceName();
            if (current == null)
            {
                return false;
            }
            if (source == ParamSource.RF || source == ParamSource.TVPlus || source == ParamSource.TVKey)
            {
                return current == "TV";
            }
            string wanted = sourceId?.Split('@', '/')[0];
            return string.Equals(current, wanted, StringComparison.OrdinalIgnoreCase) || (sourceId != null && sourceId.ToUpperInvariant().Contains(current));
        }

        public static bool IsCurrentSource(ParamSource source, int hdmiPort, int mbrIndex)
        {
            return IsCurrentSource(GetSourceIDForSourceManager(source, hdmiPort, mbrIndex), source);
        }

        public static string GetSourceText(ParamSource source, int hdmiPort, int mbrIndex, bool useDeviceName)
        {
            if (source == ParamSource.TVPlus)
            {
                return ResourceLiveTV.GetTVPlusSourceResource().Item1;
            }
            SourceType type = GetSourceType(source, hdmiPort);
            return GetSourceTextAndIcon(type, mbrIndex, false, useDeviceName).Item1;
        }

        /// <summary>What the voice assistant calls the tile: its source text.</summary>
        public static string GetVoiceName(ParamSource source, int hdmiPort, int mbrIndex)
        {
            return GetSourceText(source, hdmiPort, mbrIndex, true);
        }

        /// <summary>Name and icon of a source: the device's name and icon from the source manager where known.</summary>
        public static Tuple<string, string> GetSourceTextAndIcon(SourceType source, int mbrIndex, bool isTVPlus, bool useDeviceName = false)
        {
            if (isTVPlus)
            {
                return ResourceLiveTV.GetTVPlusSourceResource();
            }
            if (source == SourceType.TV)
            {
                return ResourceLiveTV.GetLiveTVSourceResource();
            }
            SourceManager.GetInstance().GetSourceInfo(GetSourceIDForSourceManager(source, mbrIndex), out SourceInfo info);
            string name = (useDeviceName ? info?.DetectedName : null) ?? info?.EditName ?? SourceName(source);
            return new Tuple<string, string>(name, info?.IconPath);
        }

        private static string SourceName(SourceType source)
        {
            return source == SourceType.TV ? "TV" : source.ToString();
        }

        private static string CurrentSourceName()
        {
            if (!FSConfigAdapter.GetInstance().GetConfigStr(VCONF_CURRENT_SOURCE, out string value) || string.IsNullOrEmpty(value))
            {
                return null;
            }
            if (value.StartsWith("{"))
            {
                value = GetJsonValue(value, "source_type");
            }
            return value?.ToUpperInvariant();
        }
    }
}
