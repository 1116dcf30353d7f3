using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Broadcast.BroadcastAppUtil;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using CCCategory = Tizen.TV.Broadcast.BroadcastAppUtil.Category;
using CCSortMode = Tizen.TV.Broadcast.BroadcastAppUtil.SortMode;

namespace Tizen.TV.App.ChannelList.Common.TVS2025NameSpace
{
    /// <summary>The TV service's sub-id spaces; the channel list works in the broadcast (DVB) one.</summary>
    public enum Space : ushort
    {
        SPACE_DVB = 0,
    }

    /// <summary>
    /// Channel operations of the channel list over the TV service (043): the service lists and counts of a
    /// category, tuning and the current service, lookup by number, favourites, delete/copy and the satellite search.
    /// </summary>
    public static class ChannelUtil
    {
        private static IServiceNavigation Navigation => TVServiceAPIWrapper.Instance.ServiceNavigation;
        private static IService Service => TVServiceAPIWrapper.Instance.Service;

        /// <summary>Adds to criteria the conditions and order of a navigation category (which services it lists).</summary>
        public static void GetCriteriaByCategory(CCNavigationModeInfo info, ref CriteriaHelper criteria)
        {
            ulong subId = info.getSubID();
            switch (info.getCategory())
            {
                case CCCategory.FAVORITE_LIST:
                    NavigationModeHelper.GetNavigationCriteria(NavigationMode.Favorite, subId, ref criteria);
                    break;
                case CCCategory.CATEGORY_HYBRIDCAST:
                    NavigationModeHelper.GetNavigationCriteria(NavigationMode.TVPLUS_BROADCAST, ref criteria);
                    break;
                case CCCategory.SATELLITE_CH:
                case CCCategory.SATELLITE_LCN_GROUP_ID:
                    NavigationModeHelper.GetNavigationCriteria(NavigationMode.Satellite, subId, ref criteria);
                    break;
                case CCCategory.SERVICETYPE:
                    NavigationModeHelper.GetNavigationCriteria(NavigationMode.All, ref criteria);
                    criteria.Where(CriteriaField.SERVICE_TYPE, (int)subId);
                    break;
                case CCCategory.ANALOG_SYSTEM:
                    NavigationModeHelper.GetNavigationCriteria(NavigationMode.All, ref criteria);
                    criteria.Where((int)ServiceDataTag.CHANNEL_TYPE, (int)ChannelType.ATV);
                    break;
                default:
                    NavigationModeHelper.GetNavigationCriteria(NavigationMode.All, ref criteria);
                    break;
            }
            if (info.getSortMode() == CCSortMode.BY_NAME)
            {
                criteria.RemoveAllOrderBy();
                criteria.OrderBy((int)ServiceDataTag.ServiceName);
            }
        }

        private static CriteriaHelper CategoryCriteria(Category category)
        {
            var criteria = new CriteriaHelper();
            criteria.Fetch(CriteriaField.ServiceId);
            GetCriteriaByCategory(Utils.GetCategoryInfo(category), ref criteria);
            return criteria;
        }

        public static int CountChannelByCategory(Category category, TvMode tvMode, IServiceNavigation serviceNavigation)
        {
            int count = 0;
            int ret = serviceNavigation?.GetServiceCount(CategoryCriteria(category), ref count, tvMode, ServiceListType.Displayable) ?? -2;
            Logger.Debug($"category={category}, count={count}, ret={ret}");
            return ret > 0 ? count : 0;
        }

        public static int CountChannelByCategory(Category category)
        {
            return CountChannelByCategory(category, TVState.Instance.GetTVMode(), Navigation);
        }

        public static int GetAllCategoryServiceCount() => CountChannelByCategory(Category.CategoryAll);

        /// <summary>Count of the deleted services (true) or of the services not deleted (false).</summary>
        public static int GetServiceCount(bool deleted)
        {
            var criteria = new CriteriaHelper();
            criteria.Where((int)ServiceDataTag.Deleted, deleted ? 1 : 0);
            int count = 0;
            int ret = Service?.GetServiceCount(criteria, ref count) ?? -2;
            return ret > 0 ? count : 0;
        }

        public static bool IsAnyTVPlusServiceDeleted(TvMode tvMode)
        {
            var criteria = new CriteriaHelper();
            criteria.Where((int)ServiceDataTag.Deleted, 1);
            criteria.Where((int)ServiceDataTag.CHANNEL_TYPE, (int)ChannelType.NETWORK_TVPLUS);
            int count = 0;
            int ret = Service?.GetServiceCount(criteria, ref count) ?? -2;
            return ret > 0 && count > 0;
        }

        public static bool IsAnyTVPlusServiceDeleted() => IsAnyTVPlusServiceDeleted(TVState.Instance.GetTVMode());

        /// <summary>Operator (CI+ operator profile) service modes keep their own tabs.</summary>
        public static bool IsOperatorProfileServiceMode(ServiceMode serviceMode)
        {
            return serviceMode == ServiceMode.CIOP1 || serviceMode == ServiceMode.CIOP2;
        }

        public static bool IsExistDigitalChannelsInCurrentCategory(Category category)
        {
            var criteria = CategoryCriteria(category);
            criteria.WhereNot((int)ServiceDataTag.CHANNEL_TYPE, (int)ChannelType.ATV);
            int count = 0;
            int ret = Navigation?.GetServiceCount(criteria, ref count) ?? -2;
            return ret > 0 && count > 0;
        }

        public static List<ServiceData> GetServiceListByCategory(Category category, bool forceSortByNumber)
        {
            var sortMode = forceSortByNumber ? SortMode.ByNumber : TVState.Instance.GetSortMode();
            var criteria = TVSCriteria.GetCriteria(category, sortMode);
            var services = new List<ServiceData>();
            int ret = Navigation?.GetServiceList(criteria, services, TVState.Instance.GetTVMode(), ServiceListType.Displayable, false) ?? -2;
            Logger.Debug($"category={category}, count={services.Count}, ret={ret}");
            return services;
        }

        public static List<ulong> GetServiceIdListByCategory(Category category, bool forceSortByNumber)
        {
            return GetServiceListByCategory(category, forceSortByNumber).Select(s => s.GetServiceId()).ToList();
        }

        public static ulong GetCurrentServiceId()
        {
            var fetch = new CriteriaHelper();
            fetch.Fetch(CriteriaField.ServiceId);
            var service = new ServiceData();
            int ret = Navigation?.GetCurrentServiceInfo(fetch, service) ?? -2;
            return ret > 0 ? service.GetServiceId() : 0;
        }

        public static bool TuneChannel(ulong serviceId)
        {
            int ret = Navigation?.SetService(serviceId) ?? -2;
            Logger.Debug($"serviceId={serviceId}, ret={ret}");
            return ret > 0;
        }

        /// <summary>
        /// Makes the service the current one. It is skipped when it already is, unless forced; a virtual (TV Plus)
        /// service is set as such by the same call.
        /// </summary>
        public static void SetCurrentServiceId(ulong serviceId, bool isVirtualChannel, bool force)
        {
            if (!force && GetCurrentServiceId() == serviceId)
            {
                return;
            }
            TuneChannel(serviceId);
        }

        /// <summary>The service with that number (minor 0 or ushort.MaxValue: any minor), in the current category unless ignored; ulong.MaxValue if none.</summary>
        public static ulong GetChannelByMajorMinor(ushort major, ushort minor, bool ignoreCategory)
        {
            var category = ignoreCategory ? Category.CategoryAll : (TVState.Instance.GetCategory() ?? Category.CategoryAll);
            var criteria = CategoryCriteria(category);
            criteria.Where(CriteriaField.ServiceNumber, (int)major);
            if (minor > 0 && minor != ushort.MaxValue)
            {
                criteria.Where((int)ServiceDataTag.Minor, (int)minor);
            }
            var services = new List<ServiceData>();
            Navigation?.GetServiceList(criteria, services);
            return services.Count > 0 ? services[0].GetServiceId() : ulong.MaxValue;
        }

        public static ulong ChannelSourceIdToServiceId(string channelSourceId)
        {
            if (!ulong.TryParse(channelSourceId, out ulong sourceId))
            {
                return 0;
            }
            var criteria = new CriteriaHelper();
            criteria.Fetch(CriteriaField.ServiceId);
            NavigationModeHelper.GetNavigationCriteria(NavigationMode.SourceID, sourceId, ref criteria);
            var services = new List<ServiceData>();
            Navigation?.GetServiceList(criteria, services);
            return services.Count > 0 ? services[0].GetServiceId() : 0;
        }

        public static string GetAntennaName(TvMode tvMode)
        {
            switch (tvMode?.antennaMode)
            {
                case AntennaMode.Air: return "Air";
                case AntennaMode.Cable:
                case AntennaMode.CableMode0: return "Cable";
                case AntennaMode.Satellite: return "Satellite";
                default: return "";
            }
        }

        /// <summary>Editing needs channels to edit.</summary>
        public static bool IsEditingEnabled() => GetAllCategoryServiceCount() > 0;

        /// <summary>No programme guide on this device: the current programme has no icons.</summary>
        public static ProgramInfo GetCurrentProgramInfo(ulong serviceId) => new ProgramInfo();

        /// <summary>mode true adds the services to the favourite list, false removes them.</summary>
        public static bool UpdateFavorites(bool mode, List<ulong> serviceIds, ushort favoriteId)
        {
            var list = serviceIds.Select(id => Tuple.Create(id, mode)).ToList();
            int ret = Service?.UpdateFavorites(list, (byte)favoriteId) ?? -2;
            Logger.Debug($"favoriteId={favoriteId}, count={list.Count}, ret={ret}");
            return ret > 0;
        }

        public static bool MoveFavorites(List<ulong> serviceIds, ushort position, ushort favoriteId)
        {
            int ret = Service?.MoveFavorites(serviceIds, position, (byte)favoriteId, TVState.Instance.GetTVMode()) ?? -2;
            return ret > 0;
        }

        public static bool IsServiceIdInFavorite(ulong serviceId, ushort favoriteId)
        {
            var favorites = new Dictionary<byte, bool>();
            int ret = Service?.GetFavorites(serviceId, ref favorites) ?? -2;
            return ret > 0 && favorites.TryGetValue((byte)favoriteId, out bool member) && member;
        }

        public static bool OnFirstFavoriteList(ulong serviceId) => IsServiceIdInFavorite(serviceId, (ushort)Category.FAV_1);

        /// <summary>Deletes the services; the digital ones are renumbered from startMajor when it is given (> 0).</summary>
        public static void DeleteChannels(List<ulong> channelsToDelete, int startMajor)
        {
            var criteria = new CriteriaHelper();
            criteria.WhereIn(CriteriaField.ServiceId, channelsToDelete);
            int ret = Service?.DeleteServiceList(criteria) ?? -2;
            Logger.Debug($"count={channelsToDelete.Count}, ret={ret}");
            var tvMode = TVState.Instance.GetTVMode();
            if (startMajor > 0 && tvMode != null)
            {
                Service?.ReorderDigitalServices(tvMode, (ushort)startMajor);
            }
        }

        /// <summary>Copies the services to the numbers newMajor, newMajor+1 ...</summary>
        public static void CopyChannels(List<ulong> channelsToCopy, int newMajor)
        {
            var services = new Dictionary<ulong, ushort>();
            foreach (var id in channelsToCopy)
            {
                services[id] = (ushort)(newMajor + services.Count);
            }
            int ret = Service?.CopyServiceList(services) ?? -2;
            Logger.Debug($"count={services.Count}, ret={ret}");
        }

        /// <summary>Distinct values of a field over the services (not deleted) matching the extra condition.</summary>
        private static List<int> DistinctField(ServiceDataTag field, ServiceDataTag whereField, int whereValue)
        {
            var criteria = new CriteriaHelper();
            criteria.Fetch((int)field);
            NavigationModeHelper.GetNavigationCriteria(NavigationMode.All, ref criteria);
            if (whereValue >= 0)
            {
                criteria.Where((int)whereField, whereValue);
            }
            criteria.GroupBy((int)field);
            var services = new List<ServiceData>();
            Navigation?.GetServiceList(criteria, services);
            return services.Select(s => Convert.ToInt32(s.Get(field) ?? 0)).Where(v => v > 0).ToList();
        }

        public static List<SearchCriteria> GetSatellitesForSearchCriteria()
        {
            return DistinctField(ServiceDataTag.SatelliteID, ServiceDataTag.SatelliteID, -1)
                .Select(id => new SearchCriteria(id, GetSatelliteNameBySatelliteID((ulong)id) ?? id.ToString())).ToList();
        }

        /// <summary>The service list carries no provider records here: no providers to choose.</summary>
        public static List<SearchCriteria> GetProvidersForSearchCriteria(int satelliteId)
        {
            var providers = new List<ServiceProvider>();
            var criteria = new CriteriaHelper();
            criteria.Where((int)ServiceDataTag.SatelliteID, satelliteId);
            Service?.GetProviderList(criteria, ref providers);
            return new List<SearchCriteria>();
        }

        public static List<SearchCriteria> GetTranspondersForSearchCriteria(int satelliteId)
        {
            return DistinctField(ServiceDataTag.PtcNumber, ServiceDataTag.SatelliteID, satelliteId)
                .Select(ptc => new SearchCriteria(ptc, ptc.ToString())).ToList();
        }

        public static List<ulong> GetServicesForSearch(SatelliteSearchInfo info)
        {
            var criteria = new CriteriaHelper();
            criteria.Fetch(CriteriaField.ServiceId);
            NavigationModeHelper.GetNavigationCriteria(NavigationMode.All, ref criteria);
            if (info.SatelliteId >= 0)
            {
                criteria.Where((int)ServiceDataTag.SatelliteID, info.SatelliteId);
            }
            if (info.TransponderId >= 0)
            {
                criteria.Where((int)ServiceDataTag.PtcNumber, info.TransponderId);
            }
            if (!string.IsNullOrEmpty(info.Name))
            {
                criteria.Where(CriteriaField.ServiceName, info.Name);
            }
            var services = new List<ServiceData>();
            Navigation?.GetServiceList(criteria, services);
            return services.Select(s => s.GetServiceId()).ToList();
        }

        /// <summary>Satellite records carry no names on this device; null lets callers use their fallback.</summary>
        public static string GetSatelliteNameBySatelliteID(ulong satelliteId) => null;
    }
}
