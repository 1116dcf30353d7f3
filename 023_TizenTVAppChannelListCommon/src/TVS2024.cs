using System.Collections.Generic;
using System.Text;
using Tizen.TV.Broadcast.BroadcastAppUtil;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.FLUX;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>
    /// Channel-list adapter for last year's models, and the base of TVS2025: every ITVS call, handed to the
    /// TVS2025NameSpace helpers over the TV service. It also keeps the application the UI work is posted to.
    /// Logos come from TV Plus only (virtual channels); broadcast channels have none here.
    /// </summary>
    public class TVS2024 : ITVS
    {
        private FluxApplication application;

        public virtual void SetApplication(FluxApplication application)
        {
            this.application = application;
        }

        public virtual FluxApplication GetApplication() => application;

        /// <summary>Asks the render thread to run at full speed for timeout milliseconds (list scrolling).</summary>
        public virtual void ApplyBoosting(uint timeout)
        {
            Logger.Debug($"timeout={timeout}");
            application?.RenderThreadBoostUp(timeout);
        }

        /// <summary>Reminders live in the programme guide's service, which this device has not; nothing to drop.</summary>
        public virtual void DeleteReminderItemsForChannels(List<ulong> channelsToDelete, Category category)
        {
            Logger.Debug($"channels={channelsToDelete?.Count ?? 0}, category={category}");
        }

        /// <summary>Renumbers the digital channels from startMajor on when the country's rules want it.</summary>
        public virtual void ReorderDigitalServiceIfNeeded(ushort startMajor)
        {
            Logger.Debug($"startMajor={startMajor}");
            var tvMode = TVS2025NameSpace.TVState.Instance.GetTVMode();
            if (tvMode == null)
            {
                return;
            }
            using (var service = TVServiceAPI.Instance().CreateService())
            {
                int ret = service.ReorderDigitalServices(tvMode, startMajor);
                Logger.Debug($"ReorderDigitalServices ret={ret}");
            }
        }

        public virtual string GetChannelLogo(ulong serviceId, bool isVirtualChannel)
        {
            if (!isVirtualChannel)
            {
                return null;
            }
            HybridcastAPIFactory.GetTVPlusAPI().GetChannelLogo(serviceId, Tizen.TV.Broadcast.Hybridcast.TVPlus.ChannelLogoSize.L, out string path);
            return path;
        }

        public virtual void SetContext(AppContext context)
        {
            TVS2025NameSpace.TVState.Instance.SetContext(context);
        }

        public virtual void SetFeature(AppContext.Feature feature, bool onOff = true)
        {
            TVS2025NameSpace.TVState.Instance.SetFeature(feature, onOff);
        }

        public virtual ulong ChannelSourceIdToServiceId(string channelSourceId)
{
            return TVS2025NameSpace.ChannelUtil.ChannelSourceIdToServiceId(channelSourceId);
        }

        public virtual void RestoreVirtualChannels()
{
            ITVPlus tvplus = HybridcastAPIFactory.GetTVPlusAPI();
            var ret = tvplus.RecoverDeletedTvplusServices();
        }

        public virtual bool ChangeExtSourceToTv()
{
            return TVS2025NameSpace.Utils.ChangeExtSourceToTv();
        }

        public virtual int NotifyServiceListUpdateByApp()
{
            return TVS2025NameSpace.Utils.NotifyServiceListUpdateByApp();
        }

        public virtual bool IsAntennaSupported()
{
            return TVS2025NameSpace.TVConfig.Instance.IsAntennaSupported();
        }

        public virtual bool IsTunerless()
{
            return TVS2025NameSpace.TVConfig.Instance.IsTunerlessTV();
        }

        public virtual AppContext GetContext()
{
            return TVS2025NameSpace.TVState.Instance.GetContext();
        }

        public virtual List<Tizen.TV.Broadcast.TVService.Types.TvMode> GetAntennaList()
{
            return TVS2025NameSpace.TVConfig.Instance.GetAntennaList();
        }

        public virtual string GetAntennaName(Tizen.TV.Broadcast.TVService.Types.TvMode tvMode)
{
            return TVS2025NameSpace.ChannelUtil.GetAntennaName(tvMode);
        }

        public virtual Tizen.TV.Broadcast.TVService.Types.TvMode GetAntenna()
{
            return TVS2025NameSpace.TVState.Instance.GetTVMode();
        }

        public virtual void SetAntenna(Tizen.TV.Broadcast.TVService.Types.TvMode tvMode)
{
            TVS2025NameSpace.TVState.Instance.SetTVMode(tvMode);
        }

        public virtual void InvalidateTVState()
{
            TVS2025NameSpace.TVState.Instance.Invalidate();
        }

        public virtual bool TuneChannel(ulong serviceId)
{
            return TVS2025NameSpace.ChannelUtil.TuneChannel(serviceId);
        }

        public virtual void SetCurrentServiceId(ulong serviceId, bool isVirtualChannel, bool force = false)
{
            TVS2025NameSpace.ChannelUtil.SetCurrentServiceId(serviceId, isVirtualChannel, force);
        }

        public virtual ulong GetCurrentServiceId()
{
            return TVS2025NameSpace.ChannelUtil.GetCurrentServiceId();
        }

        public virtual Category GetCurrentCategory()
{
            return TVS2025NameSpace.TVState.Instance.GetCategory();
        }

        public virtual void SetCurrentCategory(Category category)
{
            TVS2025NameSpace.TVState.Instance.SetCategory(category);
        }

        public virtual string GetFavoriteName(ushort favoriteId)
{
            return TVS2025NameSpace.Utils.GetFavoriteName(favoriteId);
        }

        public virtual bool UpdateFavoriteName(Category category, string newName)
{
            return TVS2025NameSpace.Utils.UpdateFavoriteName(category, newName);
        }

        public virtual List<List<Category>> GetCategories()
{
            return TVS2025NameSpace.TVState.Instance.GetCategories();
        }

        public virtual int GetAllCategoryServiceCount()
{
            return TVS2025NameSpace.ChannelUtil.GetAllCategoryServiceCount();
        }

        public virtual bool IsSortSupported()
{
            return TVS2025NameSpace.TVConfig.Instance.IsSortSupported();
        }

        public virtual bool IsSortOptionEnabled()
{
            return TVS2025NameSpace.TVState.Instance.IsSortOptionEnabled();
        }

        public virtual SortMode GetSortMode()
{
            return TVS2025NameSpace.TVState.Instance.GetSortMode();
        }

        public virtual void SetSortMode(SortMode sortMode)
{
            TVS2025NameSpace.TVState.Instance.SetSortMode(sortMode);
        }

        public virtual string GetChannelNumber(ChannelType channelType, ushort major, ushort minor)
{
            CCChInfoUtil ccChInfoUtil = new CCChInfoUtil();
            var channelNumber = ccChInfoUtil.GetChannelNumberString(TVS2025NameSpace.TVState.Instance.GetTVMode(), 
                                                                    (int)channelType, 
                                                                    major, 
                                                                    minor);
            return channelNumber;
        }

        public virtual ulong GetChannelByMajorMinor(ushort major, ushort minor, bool ignoreCateogry = false)
{
            return TVS2025NameSpace.ChannelUtil.GetChannelByMajorMinor(major, minor, ignoreCateogry);
        }

        public virtual bool CheckSupportMinor()
{
            return TVS2025NameSpace.TVState.Instance.CheckSupportMinor();
        }

        public virtual char GetMinorSeparator()
{
            return TVS2025NameSpace.TVState.Instance.GetMinorSeparator();
        }

        public virtual int GetMaxChannelNumberLength()
{
            return TVS2025NameSpace.TVState.Instance.GetMaxChannelNumberLength();
        }

        public virtual string GetMajorDisplay(ushort major)
{
            var mode = TVS2025NameSpace.TVState.Instance.GetTVMode();
            if (mode == null)
            {
                Logger.Error("Fail to get TVMode");
                return string.Empty;
            }
            int m = major;
            StringBuilder strBuilder = new StringBuilder();
            if (mode.serviceMode == Tizen.TV.Broadcast.TVService.Types.ServiceMode.Fm && (m >= 1100 && m <= 1999)) 
            {
                m -= 1000;
                strBuilder.AppendFormat("{0:D4}", m);
            }
            else
            {
                strBuilder.AppendFormat("{0:D}", m);
            }

            return strBuilder.ToString();
        }

        public virtual bool IsHospitality()
{
            return TVS2025NameSpace.TVConfig.Instance.IsHospitality();
        }

        public virtual bool IsTaiwanTunerlessProduct()
{
            return TVS2025NameSpace.TVConfig.Instance.IsTaiwanTunerlessProduct();
        }

        public virtual LanguageCode GetPreferredLanguage()
{
            return TVS2025NameSpace.TVConfig.Instance.GetPreferredLanguageCode();
        }

        public virtual AppAction GetAction(AppActionFeature appActionFeature, AppStateArguments appStateArguments)
{
            return TVS2025NameSpace.ManagerUtils.Instance.GetAction(appActionFeature, appStateArguments);
        }

        public virtual ButtonState GetButtonState(Feature feature, AppStateArguments arguments)
{
            return TVS2025NameSpace.ManagerUtils.Instance.GetButtonState(feature, arguments);
        }

        public virtual bool IsEditingEnabled()
{
            return TVS2025NameSpace.ChannelUtil.IsEditingEnabled();
        }

        public virtual LockMode GetLockMode()
{
            return TVS2025NameSpace.ManagerUtils.Instance.GetLockMode();
        }

        public virtual bool IsSupport(Feature feature, Category category)
{
            return TVS2025NameSpace.ManagerUtils.Instance.IsSupport(feature, category);
        }

        public virtual bool IsChannelListSupported()
{
            return TVS2025NameSpace.TVConfig.Instance.IsChannelListSupported();
        }

        public virtual bool HasSetTopBoxConnected()
{
            return TVS2025NameSpace.TVConfig.Instance.HasSetTopBoxConnected();
        }

        public virtual bool IsRemoteChannelMode()
{
            return TVS2025NameSpace.ManagerUtils.Instance.IsRemoteChannelMode();
        }

        public virtual List<ulong> GetServicesFromTVS(Category cat, bool forceSortByNumber)
{
            return TVS2025NameSpace.ChannelUtil.GetServiceIdListByCategory(cat, forceSortByNumber);
        }

        public virtual ProgramInfo GetCurrentProgramInfo(ulong serviceId)
{
            return TVS2025NameSpace.ChannelUtil.GetCurrentProgramInfo(serviceId);
        }

        public virtual bool UpdateFavorites(bool mode, List<ulong> serviceIds, ushort favoriteId)
{
            return TVS2025NameSpace.ChannelUtil.UpdateFavorites(mode, serviceIds, favoriteId);
        }

        public virtual bool MoveFavorites(List<ulong> serviceIds, ushort position, ushort favoriteId)
{
            return TVS2025NameSpace.ChannelUtil.MoveFavorites(serviceIds, position, favoriteId);
        }

        public virtual void DeleteChannels(List<ulong> channelsToDelete, int startMajor)
{
            TVS2025NameSpace.ChannelUtil.DeleteChannels(channelsToDelete, startMajor);
        }

        public virtual void CopyChannels(List<ulong> channelsToCopy, int newMajor)
{
            TVS2025NameSpace.ChannelUtil.CopyChannels(channelsToCopy, newMajor);
        }

        public virtual bool IsATSC3CertificateSupported()
{
            return TVS2025NameSpace.TVConfig.Instance.IsATSC3CertificateSupported();
        }

        public virtual List<SearchCriteria> GetSatellitesForSearchCriteria()
{
            return TVS2025NameSpace.ChannelUtil.GetSatellitesForSearchCriteria();
        }

        public virtual List<SearchCriteria> GetProvidersForSearchCriteria(int satelliteId)
{
            return TVS2025NameSpace.ChannelUtil.GetProvidersForSearchCriteria(satelliteId);
        }

        public virtual List<SearchCriteria> GetTranspondersForSearchCriteria(int satelliteId)
{
            return TVS2025NameSpace.ChannelUtil.GetTranspondersForSearchCriteria(satelliteId);
        }

        public virtual List<ulong> GetServicesForSearchCriteria(SatelliteSearchInfo criteria)
{
            return TVS2025NameSpace.ChannelUtil.GetServicesForSearch(criteria);
        }

        public virtual bool IsServiceIdInFavorite(ulong serviceId, ushort favoriteId)
{
            return TVS2025NameSpace.ChannelUtil.IsServiceIdInFavorite(serviceId, favoriteId);
        }

        public virtual int GetMinChannelNumber()
{
            return TVS2025NameSpace.TVState.Instance.GetMinChannelNumber();
        }

        public virtual int GetMaxChannelNumber(bool isAnalog)
{
            return TVS2025NameSpace.TVState.Instance.GetMaxChannelNumber(isAnalog);
        }

        public virtual bool OnFirstFavoriteList(ulong serviceId)
{
            return TVS2025NameSpace.ChannelUtil.OnFirstFavoriteList(serviceId);
        }
    }
}
