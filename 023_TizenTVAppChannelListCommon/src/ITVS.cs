/*
 * Declares the TV-service facade through which the channel list apps reach channel data and
 * settings. It covers channel lookup and numbering, antenna and sort mode, the current service and
 * category, favourites editing, deleting and copying channels, satellite search criteria, and
 * feature and action decisions keyed by the Feature, AppActionFeature and AppAction enums. The
 * antenna, sort mode, current service, context, current category and application each have a
 * getter and setter pair. Several members share names with the static helpers in Utils.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.FLUX;

namespace Tizen.TV.App.ChannelList.Common
{
    public interface ITVS
    {
        bool IsChannelListSupported();
        bool HasSetTopBoxConnected();
        int GetAllCategoryServiceCount();
        string GetChannelNumber(ChannelType channelType, ushort major, ushort minor);
        /// <summary>
        /// A caller calling through ITVS gets the optional parameter defaults declared here,
        /// whatever an implementation declares; ignoreCateogry defaults to false.
        /// </summary>
        ulong GetChannelByMajorMinor(ushort major, ushort minor, bool ignoreCateogry = false);
        string GetMajorDisplay(ushort major);

        string GetChannelLogo(ulong serviceId, bool isVirtualChannel);

        bool IsAntennaSupported();
        bool IsSortSupported();

        bool IsSortOptionEnabled();

        bool IsEditingEnabled();
        bool TuneChannel(ulong serviceId);
        int GetMaxChannelNumberLength();
        bool IsHospitality();

        List<TvMode> GetAntennaList();
        string GetAntennaName(TvMode tvmode);
        void SetAntenna(TvMode tvmode);
        TvMode GetAntenna();

        SortMode GetSortMode();
        void SetSortMode(SortMode s);

        ulong GetCurrentServiceId();
        /// <summary>
        /// force defaults to false when it is omitted; isVirtualChannel is passed alongside the id,
        /// as with GetChannelLogo.
        /// </summary>
        void SetCurrentServiceId(ulong serviceId, bool isVirtualChannel, bool force = false);

        void SetContext(AppContext context);
        AppContext GetContext();
        void SetFeature(AppContext.Feature feature, bool onOff);
        /// <summary>
        /// Returns the categories grouped as a list of lists rather than as one flat list.
        /// </summary>
        List<List<Category>> GetCategories();
        LanguageCode GetPreferredLanguage();
        bool CheckSupportMinor();
        char GetMinorSeparator();
        /// <summary>
        /// This shares its name with Utils.ChangeExtSourceToTv, which returns true only when it
        /// actually switched a source other than TV or Searching to TV.
        /// </summary>
        bool ChangeExtSourceToTv();
        void InvalidateTVState();

        bool IsSupport(Feature feature, Category category);
        /// <summary>
        /// Given an AppActionFeature and the state arguments, returns the AppAction to perform.
        /// </summary>
        AppAction GetAction(AppActionFeature appActionFeature, AppStateArguments appStateArguments);
        ButtonState GetButtonState(Feature feature, AppStateArguments arguments);

        bool IsRemoteChannelMode();
        LockMode GetLockMode();

        ProgramInfo GetCurrentProgramInfo(ulong serviceId);

        void DeleteReminderItemsForChannels(List<ulong> channelsToDelete, Category category);

        bool UpdateFavorites(bool mode, List<ulong> serviceIds, ushort favoriteId);
        bool MoveFavorites(List<ulong> serviceIds, ushort position, ushort favoriteId);

        void DeleteChannels(List<ulong> channelsToDelete, int startMajor);
        void CopyChannels(List<ulong> channelsToCopy, int newMajor);

        void ReorderDigitalServiceIfNeeded(ushort startMajor);
        void RestoreVirtualChannels();

        bool IsATSC3CertificateSupported();
        bool IsTunerless();

        List<SearchCriteria> GetSatellitesForSearchCriteria();
        List<SearchCriteria> GetProvidersForSearchCriteria(int satelliteId);
        List<SearchCriteria> GetTranspondersForSearchCriteria(int satelliteId);
        List<ulong> GetServicesForSearchCriteria(SatelliteSearchInfo criteria);

        bool UpdateFavoriteName(Category category, string newName);
        bool IsTaiwanTunerlessProduct();
        bool IsServiceIdInFavorite(ulong serviceId, ushort favoriteId);

        int GetMinChannelNumber();
        int GetMaxChannelNumber(bool isAnalog);

        ulong ChannelSourceIdToServiceId(string channelSourceId);
        /// <summary>
        /// This shares its name with Utils.NotifyServiceListUpdateByApp, which returns the
        /// service's result; values below 1 count as failure, and -2 means no service object was
        /// available.
        /// </summary>
        int NotifyServiceListUpdateByApp();

        // Bixby
        bool OnFirstFavoriteList(ulong serviceId);

        // Favorites
        string GetFavoriteName(ushort favoriteId);

        void SetApplication(FluxApplication application);
        FluxApplication GetApplication();

        void ApplyBoosting(uint timeout);

        Category GetCurrentCategory();
        void SetCurrentCategory(Category category);

        /// <summary>
        /// forceSortByNumber defaults to false when it is omitted.
        /// </summary>
        List<ulong> GetServicesFromTVS(Category category, bool forceSortByNumber = false);
    }
}
