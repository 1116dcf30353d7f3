/*
 * Implements the 2025 TV-service layer of the channel list by overriding TVS2024 members. Most
 * members log and then forward to the TVS2025NameSpace helpers: ChannelUtil, TVState, TVConfig,
 * Utils and ManagerUtils. Logo lookup is handled here. Virtual channels ask the TVPlus API for a
 * path. Broadcast channels resolve the live channel's icon URL template and download the image to
 * temporary storage through the thumbnail API. TVState holds the shared selection state (context,
 * TV mode, category, sort mode), and GetChannelNumber and GetMajorDisplay format numbers according
 * to the TV mode stored there.
 */
using System.Collections.Generic;
using System.Text;
using Tizen.TV.Broadcast.BroadcastAppUtil;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.Hybridcast.Thumbnail;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;


namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>
    /// Subclass of TVS2024 whose overrides send each call to the 2025 helpers, while SetContext and
    /// SetFeature also keep the base class updated.
    /// </summary>
    public class TVS2025 : TVS2024
    {
        /// <summary>
        /// Chooses the logo source by channel kind. Virtual channels go to TVPlus. Other channels
        /// go to the broadcast icon download, which yields a local file path or null.
        /// </summary>
        public override string GetChannelLogo(ulong serviceId, bool isVirtual)
        {
            Logger.Debug("serviceId=" + serviceId + ", isVirtual=" + isVirtual);

            return isVirtual ? GetVirtualChannelLogo(serviceId) : GetBroadcastLogo(serviceId);
        }

        /// <summary>
        /// Requests the large (ChannelLogoSize.L) logo from TVPlus. The boolean result is only
        /// logged, so the caller receives whatever the out parameter holds even when the call
        /// reports failure.
        /// </summary>
        private string GetVirtualChannelLogo(ulong serviceId)
        {
            Logger.Debug("serviceId=" + serviceId);
            ITVPlus tvPlusInterface = HybridcastAPIFactory.GetTVPlusAPI();

            string path;
            bool ret = tvPlusInterface.GetChannelLogo(serviceId, ChannelLogoSize.L, out path);

            Logger.Debug("path=" + path + ", ret=" + ret);

            return path;
        }

        /// <summary>
        /// Resolves a broadcast logo in several steps. It looks up the live channel attribute for
        /// the current activity, fills the icon URL template, then downloads the image. The method
        /// returns null on any failure: a missing helper API, a missing icon URL, or a download
        /// status other than Success.
        /// </summary>
        private string GetBroadcastLogo(ulong serviceID)
        {
            Logger.Debug("serviceId=" + serviceID);

            ILive liveApi = HybridcastAPIFactory.GetLiveAPI();
            // The current live content activity is the context in which the service id is looked
            // up.
            Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity liveContentActivity = Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity.Current;

            IServiceFinder serviceFinderAPI = HybridcastAPIFactory.GetServiceFinderAPI();
            if (serviceFinderAPI == null)
            {
                Logger.Error("Fail to GetServiceFinderAPI");
                return null;
            }
            IThumbnail thumAPI = HybridcastAPIFactory.GetThumbnailAPI();
            if (thumAPI == null)
            {
                Logger.Error("Fail to GetThumbnailAPI");
                return null;
            }
            // The lookup's own return value is ignored. Whether a logo exists is decided only by
            // the attribute and its IconUrl being non-null.
            serviceFinderAPI.GetLiveChannelByServiceID(liveContentActivity, serviceID, out var liveChannelAttribute);
            if (liveChannelAttribute?.IconUrl == null)
            {
                Logger.Error("Current Channel have no logo!!");
                return null;
            }
            // Fills the "%02d" placeholder in the URL template with UrlIndex. For example, a
            // template ending "logo_%02d.png" with UrlIndex "03" becomes "logo_03.png". A null
            // UrlIndex makes string.Replace remove the placeholder.
            string iconUrl = liveChannelAttribute?.IconUrl.Replace("%02d", liveChannelAttribute?.UrlIndex);
            Logger.Debug("iconUrl=" + iconUrl);
            int timeout;
            string resultPath = "";
            // Starts from a status value outside the named results, so unless a download actually
            // reports Success the method falls through to return null.
            DownloadStatus downloadStatus = (DownloadStatus)(-1);
            if (thumAPI != null)
                downloadStatus = thumAPI.RequestDownloadItem(iconUrl, DownloadLocation.Temporary, out timeout, out resultPath);

            // Only DownloadStatus.Success returns the downloaded path. Every other status is
            // logged as an error and yields null.
            if (downloadStatus == DownloadStatus.Success)
            {
                Logger.Debug("Logo Path: " + resultPath);
                return resultPath;
            }
            else
            {
                Logger.Error("Download not success!!");
                return null;
            }
        }

        /// <summary>
        /// Converts a channel source id string into the numeric service id used by the other
        /// channel methods.
        /// </summary>
        public override ulong ChannelSourceIdToServiceId(string channelSourceId)
        {
            Logger.Debug("");
            return TVS2025NameSpace.ChannelUtil.ChannelSourceIdToServiceId(channelSourceId);
        }

        /// <summary>
        /// Asks TVPlus to bring back deleted TVPlus services. The result is only logged, and the
        /// caller gets no indication of success.
        /// </summary>
        public override void RestoreVirtualChannels()
        {
            Logger.Debug("");
            ITVPlus tvplus = HybridcastAPIFactory.GetTVPlusAPI();
            var ret = tvplus.RecoverDeletedTvplusServices();
            Logger.Debug("ret=" + ret);
        }

        public override bool ChangeExtSourceToTv()
        {
            Logger.Debug("");
            return TVS2025NameSpace.Utils.ChangeExtSourceToTv();
        }

        /// <summary>
        /// Returns the integer result code produced by Utils when the app signals that the service
        /// list changed.
        /// </summary>
        public override int NotifyServiceListUpdateByApp()
        {
            Logger.Debug("");
            return TVS2025NameSpace.Utils.NotifyServiceListUpdateByApp();
        }

        public override bool IsAntennaSupported()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVConfig.Instance.IsAntennaSupported();
        }

        public override bool IsTunerless()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVConfig.Instance.IsTunerlessTV();
        }

        /// <summary>
        /// Reads the app context from TVState, not from the base class, even though SetContext
        /// writes to both.
        /// </summary>
        public override AppContext GetContext()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVState.Instance.GetContext();
        }

        /// <summary>
        /// Stores the context in TVState first and then in the base class, so both layers hold the
        /// same context after the call.
        /// </summary>
        public override void SetContext(AppContext context)
        {
            Logger.Debug("");
            TVS2025NameSpace.TVState.Instance.SetContext(context);
            base.SetContext(context);
        }

        /// <summary>
        /// Mirrors SetContext for a single feature flag. Because onOff defaults to true, calling
        /// with only a feature turns it on.
        /// </summary>
        public override void SetFeature(AppContext.Feature feature, bool onOff = true)
        {
            Logger.Debug("");
            TVS2025NameSpace.TVState.Instance.SetFeature(feature, onOff);
            base.SetFeature(feature, onOff);
        }

        /// <summary>
        /// Returns the antennas as TvMode values taken from TVConfig.
        /// </summary>
        public override List<Tizen.TV.Broadcast.TVService.Types.TvMode> GetAntennaList()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVConfig.Instance.GetAntennaList();
        }

        public override string GetAntennaName(Tizen.TV.Broadcast.TVService.Types.TvMode tvMode)
        {
            Logger.Debug("");
            return TVS2025NameSpace.ChannelUtil.GetAntennaName(tvMode);
        }

        /// <summary>
        /// The selected antenna is the TV mode stored in TVState. This same value drives
        /// GetChannelNumber and GetMajorDisplay.
        /// </summary>
        public override Tizen.TV.Broadcast.TVService.Types.TvMode GetAntenna()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVState.Instance.GetTVMode();
        }

        /// <summary>
        /// Changing the TV mode here also changes how later channel numbers and major values are
        /// formatted.
        /// </summary>
        public override void SetAntenna(Tizen.TV.Broadcast.TVService.Types.TvMode tvMode)
        {
            Logger.Debug("");
            TVS2025NameSpace.TVState.Instance.SetTVMode(tvMode);
        }

        /// <summary>
        /// Asks TVState to invalidate its held state.
        /// </summary>
        public override void InvalidateTVState()
        {
            Logger.Debug("");
            TVS2025NameSpace.TVState.Instance.Invalidate();
        }

        public override bool TuneChannel(ulong serviceId)
        {
            Logger.Debug("");
            return TVS2025NameSpace.ChannelUtil.TuneChannel(serviceId);
        }

        /// <summary>
        /// Records the current service. The virtual flag and the force flag are passed unchanged to
        /// ChannelUtil.
        /// </summary>
        public override void SetCurrentServiceId(ulong serviceId, bool isVirtualChannel, bool force = false)
        {
            Logger.Debug("serviceId=" + serviceId + ", isVirtualChannel=" + isVirtualChannel + ", force=" + force);
            TVS2025NameSpace.ChannelUtil.SetCurrentServiceId(serviceId, isVirtualChannel, force);
        }

        public override ulong GetCurrentServiceId()
        {
            Logger.Debug("");
            return TVS2025NameSpace.ChannelUtil.GetCurrentServiceId();
        }

        public override Category GetCurrentCategory()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVState.Instance.GetCategory();
        }

        /// <summary>
        /// The category is held in TVState, alongside the TV mode and sort mode.
        /// </summary>
        public override void SetCurrentCategory(Category category)
        {
            Logger.Debug("");
            TVS2025NameSpace.TVState.Instance.SetCategory(category);
        }

        public override string GetFavoriteName(ushort favoriteId)
        {
            Logger.Debug("");
            return TVS2025NameSpace.Utils.GetFavoriteName(favoriteId);
        }

        public override bool UpdateFavoriteName(Category category, string newName)
        {
            Logger.Debug("");
            return TVS2025NameSpace.Utils.UpdateFavoriteName(category, newName);
        }

        /// <summary>
        /// Returns categories grouped as a list of lists, as built by TVState.
        /// </summary>
        public override List<List<Category>> GetCategories()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVState.Instance.GetCategories();
        }

        public override int GetAllCategoryServiceCount()
        {
            Logger.Debug("");
            return TVS2025NameSpace.ChannelUtil.GetAllCategoryServiceCount();
        }

        public override bool IsSortSupported()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVConfig.Instance.IsSortSupported();
        }

        /// <summary>
        /// IsSortSupported reads device configuration from TVConfig, while IsSortOptionEnabled
        /// reads the current state from TVState.
        /// </summary>
        public override bool IsSortOptionEnabled()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVState.Instance.IsSortOptionEnabled();
        }

        public override SortMode GetSortMode()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVState.Instance.GetSortMode();
        }

        public override void SetSortMode(SortMode sortMode)
        {
            Logger.Debug("");
            TVS2025NameSpace.TVState.Instance.SetSortMode(sortMode);
        }

        /// <summary>
        /// Creates a new CCChInfoUtil on each call. It passes the TV mode from TVState and the
        /// channel type cast to its integer value, together with the major and minor parts, and
        /// CCChInfoUtil decides the resulting string.
        /// </summary>
        public override string GetChannelNumber(ChannelType channelType, ushort major, ushort minor)
        {
            Logger.Debug("channelType=" + channelType + ", major=" + major + ", minor=" + minor);
            CCChInfoUtil ccChInfoUtil = new CCChInfoUtil();
            var channelNumber = ccChInfoUtil.GetChannelNumberString(TVS2025NameSpace.TVState.Instance.GetTVMode(), 
                                                                    (int)channelType, 
                                                                    major, 
                                                                    minor);
            Logger.Debug("channelNumber=" + channelNumber);
            return channelNumber;
        }

        /// <summary>
        /// Looks up a service id by major and minor number. The ignoreCateogry flag is passed
        /// through unchanged to ChannelUtil.
        /// </summary>
        public override ulong GetChannelByMajorMinor(ushort major, ushort minor, bool ignoreCateogry = false)
        {
            Logger.Debug("major=" + major + ", minor=" + minor + ", ignoreCateogry=" + ignoreCateogry);
            return TVS2025NameSpace.ChannelUtil.GetChannelByMajorMinor(major, minor, ignoreCateogry);
        }

        public override bool CheckSupportMinor()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVState.Instance.CheckSupportMinor();
        }

        /// <summary>
        /// The minor separator and maximum number length come from TVState, so they follow the
        /// current TV mode held there.
        /// </summary>
        public override char GetMinorSeparator()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVState.Instance.GetMinorSeparator();
        }

        public override int GetMaxChannelNumberLength()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVState.Instance.GetMaxChannelNumberLength();
        }

        /// <summary>
        /// Formats a major number for display and returns an empty string when no TV mode is
        /// available. In FM service mode, majors from 1100 to 1999 lose 1000 and are zero-padded to
        /// four digits, so 1105 becomes "0105". Any other value is printed as a plain decimal, so
        /// FM 1050 stays "1050" and 7 becomes "7".
        /// </summary>
        public override string GetMajorDisplay(ushort major)
        {
            Logger.Debug("major=" + major);
            var mode = TVS2025NameSpace.TVState.Instance.GetTVMode();
            if (mode == null)
            {
                Logger.Error("Fail to get TVMode");
                return string.Empty;
            }
            int m = major;
            StringBuilder strBuilder = new StringBuilder();
            // Both bounds are inclusive: 1100 maps to "0100" and 1999 maps to "0999".
            if (mode.serviceMode == Tizen.TV.Broadcast.TVService.Types.ServiceMode.Fm && (m >= 1100 && m <= 1999)) 
            {
                m -= 1000;
                strBuilder.AppendFormat("{0:D4}", m);
            }
            else
            {
                // The "D" format has no precision, so no padding is added.
                strBuilder.AppendFormat("{0:D}", m);
            }

            return strBuilder.ToString();
        }

        public override bool IsHospitality()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVConfig.Instance.IsHospitality();
        }

        public override bool IsTaiwanTunerlessProduct()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVConfig.Instance.IsTaiwanTunerlessProduct();
        }

        public override LanguageCode GetPreferredLanguage()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVConfig.Instance.GetPreferredLanguageCode();
        }

        /// <summary>
        /// The decision about which action applies to a feature and app state is made by
        /// ManagerUtils.
        /// </summary>
        public override AppAction GetAction(AppActionFeature appActionFeature, AppStateArguments appStateArguments)
        {
            Logger.Debug("");
            return TVS2025NameSpace.ManagerUtils.Instance.GetAction(appActionFeature, appStateArguments);
        }

        /// <summary>
        /// Button state for a feature is likewise computed by ManagerUtils from the given
        /// arguments.
        /// </summary>
        public override ButtonState GetButtonState(Feature feature, AppStateArguments arguments)
        {
            Logger.Debug("");
            return TVS2025NameSpace.ManagerUtils.Instance.GetButtonState(feature, arguments);
        }

        public override bool IsEditingEnabled()
        {
            Logger.Debug("");
            return TVS2025NameSpace.ChannelUtil.IsEditingEnabled();
        }

        public override LockMode GetLockMode()
        {
            Logger.Debug("");
            return TVS2025NameSpace.ManagerUtils.Instance.GetLockMode();
        }

        /// <summary>
        /// Reports whether a feature is supported within a given category, as decided by
        /// ManagerUtils.
        /// </summary>
        public override bool IsSupport(Feature feature, Category category)
        {
            Logger.Debug("");
            return TVS2025NameSpace.ManagerUtils.Instance.IsSupport(feature, category);
        }

        public override bool IsChannelListSupported()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVConfig.Instance.IsChannelListSupported();
        }

        public override bool HasSetTopBoxConnected()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVConfig.Instance.HasSetTopBoxConnected();
        }

        public override bool IsRemoteChannelMode()
        {
            Logger.Debug("");
            return TVS2025NameSpace.ManagerUtils.Instance.IsRemoteChannelMode();
        }

        /// <summary>
        /// Returns the service ids of a category from ChannelUtil. forceSortByNumber is passed
        /// through unchanged and can override the current sort mode.
        /// </summary>
        public override List<ulong> GetServicesFromTVS(Category cat, bool forceSortByNumber)
        {
            Logger.Debug("");
            return TVS2025NameSpace.ChannelUtil.GetServiceIdListByCategory(cat, forceSortByNumber);
        }

        public override ProgramInfo GetCurrentProgramInfo(ulong serviceId)
        {
            Logger.Debug("");
            return TVS2025NameSpace.ChannelUtil.GetCurrentProgramInfo(serviceId);
        }

        /// <summary>
        /// Adds or removes favorites in a batch. The boolean mode selects the operation inside
        /// ChannelUtil, and the boolean result comes from there.
        /// </summary>
        public override bool UpdateFavorites(bool mode, List<ulong> serviceIds, ushort favoriteId)
        {
            Logger.Debug("");
            return TVS2025NameSpace.ChannelUtil.UpdateFavorites(mode, serviceIds, favoriteId);
        }

        /// <summary>
        /// Moves the given services to a position within the favorite list identified by
        /// favoriteId.
        /// </summary>
        public override bool MoveFavorites(List<ulong> serviceIds, ushort position, ushort favoriteId)
        {
            Logger.Debug("");
            return TVS2025NameSpace.ChannelUtil.MoveFavorites(serviceIds, position, favoriteId);
        }

        /// <summary>
        /// Deletes the listed services, passing startMajor through to ChannelUtil.
        /// </summary>
        public override void DeleteChannels(List<ulong> channelsToDelete, int startMajor)
        {
            Logger.Debug("");
            TVS2025NameSpace.ChannelUtil.DeleteChannels(channelsToDelete, startMajor);
        }

        /// <summary>
        /// Copies the listed services, using newMajor as the major number given to ChannelUtil.
        /// </summary>
        public override void CopyChannels(List<ulong> channelsToCopy, int newMajor)
        {
            Logger.Debug("");
            TVS2025NameSpace.ChannelUtil.CopyChannels(channelsToCopy, newMajor);
        }

        public override bool IsATSC3CertificateSupported()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVConfig.Instance.IsATSC3CertificateSupported();
        }

        /// <summary>
        /// Satellites are the first level of the satellite search. Their ids select providers and
        /// transponders through the next two methods.
        /// </summary>
        public override List<SearchCriteria> GetSatellitesForSearchCriteria()
        {
            Logger.Debug("");
            return TVS2025NameSpace.ChannelUtil.GetSatellitesForSearchCriteria();
        }

        /// <summary>
        /// Lists the providers available for one satellite id.
        /// </summary>
        public override List<SearchCriteria> GetProvidersForSearchCriteria(int satelliteId)
        {
            Logger.Debug("satelliteId=" + satelliteId);
            return TVS2025NameSpace.ChannelUtil.GetProvidersForSearchCriteria(satelliteId);
        }

        /// <summary>
        /// Lists the transponders available for one satellite id.
        /// </summary>
        public override List<SearchCriteria> GetTranspondersForSearchCriteria(int satelliteId)
        {
            Logger.Debug("satelliteId=" + satelliteId);
            return TVS2025NameSpace.ChannelUtil.GetTranspondersForSearchCriteria(satelliteId);
        }

        /// <summary>
        /// Resolves the combined search criteria into a list of service ids.
        /// </summary>
        public override List<ulong> GetServicesForSearchCriteria(SatelliteSearchInfo criteria)
        {
            Logger.Debug("criteria=" + criteria);
            return TVS2025NameSpace.ChannelUtil.GetServicesForSearch(criteria);
        }

        /// <summary>
        /// Tests whether a service belongs to the favorite list identified by favoriteId.
        /// </summary>
        public override bool IsServiceIdInFavorite(ulong serviceId, ushort favoriteId)
        {
            Logger.Debug("serviceId=" + serviceId + " favoriteId=" + favoriteId);
            return TVS2025NameSpace.ChannelUtil.IsServiceIdInFavorite(serviceId, favoriteId);
        }

        public override int GetMinChannelNumber()
        {
            Logger.Debug("");
            return TVS2025NameSpace.TVState.Instance.GetMinChannelNumber();
        }

        /// <summary>
        /// The upper limit for channel numbers differs for analog and other channels, chosen by
        /// isAnalog inside TVState.
        /// </summary>
        public override int GetMaxChannelNumber(bool isAnalog)
        {
            Logger.Debug("isAnalog=" + isAnalog);
            return TVS2025NameSpace.TVState.Instance.GetMaxChannelNumber(isAnalog);
        }

        /// <summary>
        /// Passes the service id to ChannelUtil's first-favorite-list check and returns its boolean
        /// result.
        /// </summary>
        public override bool OnFirstFavoriteList(ulong serviceId)
        {
            Logger.Debug("serviceId=" + serviceId);
            return TVS2025NameSpace.ChannelUtil.OnFirstFavoriteList(serviceId);
        }
    }
}
