/*
 * Static facade over one ITVS implementation held in the tvs field: nearly every method logs and
 * forwards to that instance, so behavior depends on which year-specific implementation SetYear has
 * installed. Methods that change channels, favorites, sort mode or antenna also invalidate
 * CategoryCache after forwarding, so later category reads fetch fresh data. SetAntenna also polls
 * the tuner service until it reports the requested mode or a retry budget runs out.
 */
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.FLUX;
using System.Collections.Generic;
using System.Threading;
namespace Tizen.TV.App.ChannelList.Common
{
    // Interface to Tizen.TV.Broadcast.TVService
    // Reference: https://docs.tizen.org/application/dotnet/api/TV/latest/namespace_tizen_1_1_t_v_1_1_broadcast_1_1_t_v_service.html
    public class TVSUtil
    {
        /// <summary>
        /// Only the exact string "2024" selects TVS2024; every other value, null included, falls to
        /// the default and selects TVS2025. If the current instance already has the chosen type,
        /// nothing is replaced and its state is kept.
        /// </summary>
        public static void SetYear(string year)
        {
            Logger.Debug($"year={year} tvs={tvs} tvs.GetType()={tvs.GetType()}");
            switch (year)
            {
                case "2024":
                    if (tvs.GetType() != typeof(TVS2024))
                    {
                        Logger.Debug("Changing to 2024");
                        TVS2024 newTvs = new ();
                        // The FluxApplication is handed from the old instance to the new one
                        // because GetApplication, and through it TVSMonitor's UI-thread posts,
                        // read it from tvs; values set earlier through other setters, such as
                        // SetContext, are not copied here.
                        newTvs.SetApplication(tvs.GetApplication());
                        tvs = newTvs;
                    }
                    break;
                default: // 2025
                    if (tvs.GetType() != typeof(TVS2025))
                    {
                        Logger.Debug("Changing to 2025");
                        TVS2025 newTvs = new();
                        // Same hand-over as the 2024 branch: only the application moves to the new
                        // instance.
                        newTvs.SetApplication(tvs.GetApplication());
                        tvs = newTvs;
                    }
                    break;
            }
        }

        public static bool IsChannelListSupported()
        {
            Logger.Debug();
            return tvs.IsChannelListSupported();
        }

        public static bool HasSetTopBoxConnected()
        {
            Logger.Debug();
            return tvs.HasSetTopBoxConnected();
        }

        public static int GetAllCategoryServiceCount()
        {
            Logger.Debug();
            return tvs.GetAllCategoryServiceCount();
        }

        public static string GetChannelNumber(ChannelType channelType, ushort major, ushort minor)
        {
            Logger.Debug();
            return tvs.GetChannelNumber(channelType, major, minor);
        }

        public static ulong GetChannelByMajorMinor(ushort major, ushort minor, bool ignoreCateogry = false)
        {
            Logger.Debug();
            return tvs.GetChannelByMajorMinor(major, minor, ignoreCateogry);
        }

        public static string GetMajorDisplay(ushort major)
        {
            Logger.Debug();
            return tvs.GetMajorDisplay(major);
        }

        public static string GetChannelLogo(ulong serviceId, bool isVirtualChannel)
        {
            Logger.Debug();
            return tvs.GetChannelLogo(serviceId, isVirtualChannel);
        }

        public static bool IsAntennaSupported()
        {
            Logger.Debug();
            return tvs.IsAntennaSupported();
        }

        public static bool IsSortSupported()
        {
            Logger.Debug();
            return tvs.IsSortSupported();
        }

        public static bool IsSortOptionEnabled()
        {
            Logger.Debug();
            return tvs.IsSortOptionEnabled();
        }

        public static bool IsEditingEnabled()
        {
            Logger.Debug();
            return tvs.IsEditingEnabled();
        }

        public static bool TuneChannel(ulong serviceId)
        {
            Logger.Debug();
            return tvs.TuneChannel(serviceId);
        }

        public static int GetMaxChannelNumberLength()
        {
            Logger.Debug();
            return tvs.GetMaxChannelNumberLength();
        }

        public static bool IsHospitality()
        {
            Logger.Debug();
            return tvs.IsHospitality();
        }

        public static List<TvMode> GetAntennaList()
        {
            Logger.Debug();
            return tvs.GetAntennaList();
        }

        public static string GetAntennaName(TvMode tvmode)
        {
            Logger.Debug();
            return tvs.GetAntennaName(tvmode);
        }

        public static void SetAntenna(TvMode tvmode)
        {
            Logger.Debug();
            tvs.SetAntenna(tvmode);
            // The caches are cleared before the wait below, so even if the wait gives up early no
            // later read returns categories cached under the previous antenna.
            CategoryCache.Invalidate();
            CategoryCache.InvalidateCurrentCategory();
            // SetAntenna is async.
            // There is no way to be sure if TVS's antenna is changed or not.
            // In this particular situation, the FLUX thread should not do recalculation of the channel list.
            // That's why we do the busy waiting here.
            using IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.ALSignal, 0);
            // If no navigation object can be created, the method returns without confirming the
            // mode; the antenna request and cache clearing above have already happened.
            if (serviceNavigation == null)
            {
                Logger.Error("CreateServiceNavigation failed");
                return;
            }
            // Polling budget: 20 attempts with a 50 ms sleep after each miss, so the calling
            // thread blocks for at most about one second (20 × 50 ms) plus the time of the
            // GetTvMode calls.
            int count = 20;
            TvMode actualTvMode = new TvMode();
            while (count > 0)
            {
                // The same actualTvMode object is passed on every pass, so the comparison below
                // always sees the mode from the latest query.
                serviceNavigation.GetTvMode(actualTvMode);
                // A match ends the loop early; if no match comes within the 20 attempts, the
                // method just returns with no error or result, so callers cannot tell a confirmed
                // change from a timeout.
                if (tvmode == actualTvMode)
                    break;
                Logger.Error($"actualTvMode={actualTvMode.antennaMode}, {actualTvMode.serviceMode}, wait ...");
                Thread.Sleep(50); // 50ms
                count -= 1;
            }
        }

        public static TvMode GetAntenna()
        {
            Logger.Debug();
            return tvs.GetAntenna();
        }

        public static SortMode GetSortMode()
        {
            Logger.Debug();
            return tvs.GetSortMode();
        }

        public static void SetSortMode(SortMode s)
        {
            Logger.Debug();
            tvs.SetSortMode(s);
            // Only the all-channels category cache is dropped; other categories keep what they had
            // cached.
            CategoryCache.Invalidate(Category.CategoryAll);
        }

        public static ulong GetCurrentServiceId()
        {
            Logger.Debug();
            return tvs.GetCurrentServiceId();
        }

        public static void SetCurrentServiceId(ulong serviceId, bool isVirtualChannel, bool force = false)
        {
            Logger.Debug();
            tvs.SetCurrentServiceId(serviceId, isVirtualChannel, force);
        }

        public static void SetContext(AppContext context)
        {
            Logger.Debug();
            tvs.SetContext(context);
        }

        public static AppContext GetContext()
        {
            Logger.Debug();
            return tvs.GetContext();
        }

        public static void SetFeature(AppContext.Feature feature, bool onOff)
        {
            Logger.Debug();
            tvs.SetFeature(feature, onOff);
        }

        public static List<List<Category>> GetCategories()
        {
            Logger.Debug();
            return tvs.GetCategories();
        }

        public static LanguageCode GetPreferredLanguage()
        {
            Logger.Debug();
            return tvs.GetPreferredLanguage();
        }

        public static bool CheckSupportMinor()
        {
            Logger.Debug();
            return tvs.CheckSupportMinor();
        }

        public static char GetMinorSeparator()
        {
            Logger.Debug();
            return tvs.GetMinorSeparator();
        }

        public static bool ChangeExtSourceToTv()
        {
            Logger.Debug();
            return tvs.ChangeExtSourceToTv();
        }

        public static void InvalidateTVState()
        {
            Logger.Debug();
            tvs.InvalidateTVState();
        }

        public static bool IsSupport(Feature feature, Category category)
        {
            Logger.Debug();
            return tvs.IsSupport(feature, category);
        }

        public static AppAction GetAction(AppActionFeature appActionFeature, AppStateArguments appStateArguments)
        {
            Logger.Debug();
            return tvs.GetAction(appActionFeature, appStateArguments);
        }

        public static ButtonState GetButtonState(Feature feature, AppStateArguments arguments)
        {
            Logger.Debug();
            return tvs.GetButtonState(feature, arguments);
        }

        public static bool IsRemoteChannelMode()
        {
            Logger.Debug();
            return tvs.IsRemoteChannelMode();
        }

        public static LockMode GetLockMode()
        {
            Logger.Debug();
            return tvs.GetLockMode();
        }

        public static ProgramInfo GetCurrentProgramInfo(ulong serviceId)
        {
            Logger.Debug();
            return tvs.GetCurrentProgramInfo(serviceId);
        }

        public static void DeleteReminderItemsForChannels(List<ulong> channelsToDelete, Category category)
        {
            Logger.Debug();
            tvs.DeleteReminderItemsForChannels(channelsToDelete, category);
        }

        public static bool UpdateFavorites(bool mode, List<ulong> serviceIds, ushort favoriteId)
        {
            Logger.Debug();
            bool res =  tvs.UpdateFavorites(mode, serviceIds, favoriteId);
            // The favorite list's cache is dropped only when the service reports success, so a
            // failed update leaves the cached list as it was; the mode flag is passed through
            // unchanged.
            if (res)
            {
                CategoryCache.Invalidate(Category.CategoryFavorite(favoriteId));
            }
            return res;
        }

        public static bool MoveFavorites(List<ulong> serviceIds, ushort position, ushort favoriteId)
        {
            Logger.Debug();
            // Same rule as UpdateFavorites: only that favorite list's cache is cleared, and only
            // on success.
            bool res = tvs.MoveFavorites(serviceIds, position, favoriteId);
            if (res)
            {
                CategoryCache.Invalidate(Category.CategoryFavorite(favoriteId));
            }
            return res;
        }

        public static void DeleteChannels(List<ulong> channelsToDelete, int startMajor)
        {
            Logger.Debug();
            tvs.DeleteChannels(channelsToDelete, startMajor);
            // DeleteChannels returns nothing, so the whole category cache is cleared
            // unconditionally, as it also is after CopyChannels, ReorderDigitalServiceIfNeeded and
            // RestoreVirtualChannels.
            CategoryCache.Invalidate();
        }

        public static void CopyChannels(List<ulong> channelsToCopy, int newMajor)
        {
            Logger.Debug();
            tvs.CopyChannels(channelsToCopy, newMajor);
            CategoryCache.Invalidate();
        }

        public static void ReorderDigitalServiceIfNeeded(ushort startMajor)
        {
            Logger.Debug();
            tvs.ReorderDigitalServiceIfNeeded(startMajor);
            CategoryCache.Invalidate();
        }

        public static void RestoreVirtualChannels()
        {
            Logger.Debug();
            tvs.RestoreVirtualChannels();
            CategoryCache.Invalidate();
        }

        public static bool IsATSC3CertificateSupported()
        {
            Logger.Debug();
            return tvs.IsATSC3CertificateSupported();
        }

        public static bool IsTunerless()
        {
            Logger.Debug();
            return tvs.IsTunerless();
        }

        public static List<SearchCriteria> GetSatellitesForSearchCriteria()
        {
            Logger.Debug();
            return tvs.GetSatellitesForSearchCriteria();
        }

        public static List<SearchCriteria> GetProvidersForSearchCriteria(int satelliteId)
        {
            Logger.Debug();
            return tvs.GetProvidersForSearchCriteria(satelliteId);
        }

        public static List<SearchCriteria> GetTranspondersForSearchCriteria(int satelliteId)
        {
            Logger.Debug();
            return tvs.GetTranspondersForSearchCriteria(satelliteId);
        }

        public static List<ulong> GetServicesForSearchCriteria(SatelliteSearchInfo criteria)
        {
            Logger.Debug();
            return tvs.GetServicesForSearchCriteria(criteria);
        }

        public static bool UpdateFavoriteName(Category category, string newName)
        {
            Logger.Debug();
            // Unlike the favorite membership calls above, renaming clears no cache; the service's
            // result is returned as is.
            return tvs.UpdateFavoriteName(category, newName);
        }

        public static bool IsTaiwanTunerlessProduct()
        {
            Logger.Debug();
            return tvs.IsTaiwanTunerlessProduct();
        }

        public static bool IsServiceIdInFavorite(ulong serviceId, ushort favoriteId)
        {
            Logger.Debug();
            return tvs.IsServiceIdInFavorite(serviceId, favoriteId);
        }

        public static int GetMinChannelNumber()
        {
            Logger.Debug();
            return tvs.GetMinChannelNumber();
        }

        public static int GetMaxChannelNumber(bool isAnalog)
        {
            Logger.Debug();
            return tvs.GetMaxChannelNumber(isAnalog);
        }

        public static ulong ChannelSourceIdToServiceId(string channelSourceId)
        {
            Logger.Debug();
            return tvs.ChannelSourceIdToServiceId(channelSourceId);
        }

        public static int NotifyServiceListUpdateByApp()
        {
            Logger.Debug();
            // The service's integer result is returned unchanged, and no cache is invalidated
            // here.
            return tvs.NotifyServiceListUpdateByApp();
        }

        public static bool OnFirstFavoriteList(ulong serviceId)
        {
            Logger.Debug();
            return tvs.OnFirstFavoriteList(serviceId);
        }

        // To show favorite name on the app
        public static string GetFavoriteName(ushort favoriteId)
        {
            Logger.Debug();
            return tvs.GetFavoriteName(favoriteId);
        }

        public static void SetApplication(FluxApplication application)
        {
            Logger.Debug();
            tvs.SetApplication(application);
        }

        public static FluxApplication GetApplication()
        {
            Logger.Debug();
            // TVSMonitor posts its events through the application returned here, so the one given
            // to SetApplication is where those events run.
            return tvs.GetApplication();
        }

        public static void ApplyBoosting(uint timeout)
        {
            Logger.Debug();
            tvs.ApplyBoosting(timeout);
        }

        public static Category GetCurrentCategory()
        {
            Logger.Debug();
            return tvs.GetCurrentCategory();
        }

        public static void SetCurrentCategory(Category category)
        {
            Logger.Debug();
            // Setting the current category does not touch CategoryCache; SetAntenna is where the
            // cached current category is cleared.
            tvs.SetCurrentCategory(category);
        }

        public static List<ulong> GetServicesFromTVS(Category cat, bool forceSortByNumber = false)
        {
            Logger.Debug();
            // forceSortByNumber defaults to false, so callers that omit it leave the ordering
            // choice to the ITVS implementation.
            return tvs.GetServicesFromTVS(cat, forceSortByNumber);
        }
        /// <summary>
        /// Initialized when the class is first used, so every call before SetYear, and any SetYear
        /// with a value other than "2024", goes to the 2025 implementation.
        /// </summary>
        private static ITVS tvs = new TVS2025();
    }
}
