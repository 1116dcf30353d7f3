/*
 * Keeps the TV service data cache owned by the TVServiceManager singleton in step with the
 * broadcast stack, and supplies private helpers that query the TV service live. The constructor
 * creates a TVServiceCache, then schedules subscription to five signals as a lazy job.
 * OnTvsSignalReceived turns each signal into a cache flag, an immediate SyncCache, or a delayed
 * sync through a library timer whose OnTimer callback syncs the cache. The helpers count services,
 * find latest and first service IDs, and build query criteria per source and antenna, mostly
 * inside FSTimeoutCall. Two checks can then rewrite a chosen service ID for recording or cache
 * validity.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    using ServiceData = Tizen.TV.Broadcast.TVService.Types.ServiceData;
    using CriteriaHelper = Tizen.TV.Broadcast.TVService.Types.CriteriaHelper;
    using TvMode = Tizen.TV.Broadcast.TVService.Types.TvMode;
    using ChannelType = Tizen.TV.Broadcast.TVService.Types.ChannelType;
    using Profile = Tizen.TV.Broadcast.TVService.Types.Profile;
    using AntennaMode = Tizen.TV.Broadcast.TVService.Types.AntennaMode;
    using ServiceMode = Tizen.TV.Broadcast.TVService.Types.ServiceMode;
    using SignalType = Tizen.TV.Broadcast.TVService.Types.SignalType;

    /// <summary>
    /// COBA Manager for TVService
    /// </summary>
    public sealed partial class TVServiceManager : Singleton<TVServiceManager> , ITvsSignalListener, ITimer
    {
        // Properties ====================================
        public static bool IsUsed { get; private set; }

        // Member Variable ===============================
        private TVServiceCache tvsCache = null;
        /// <summary>
        /// Delay handed to the library timer when it is first created; since GetTimer is called
        /// only once, changing this value later does not affect a timer that already exists.
        /// </summary>
        private uint syncCacheDelayTime = 5000;
        /// <summary>
        /// Created lazily by StartSyncCacheTimer and reused for every later SiDynamicUpdate signal;
        /// it stays null if creation throws.
        /// </summary>
        private CSTimer syncCacheTimer = null;

        // Public Method ===============================
        // Constrcutor & Destructor
        private TVServiceManager() : base()
        {
            // The cache must exist before Initialize, because the signal callbacks registered
            // later dereference tvsCache without a null check.
            using (new CheckTime("TVServiceManager:Constructor"))
            {
                // In this code IsUsed is set only here, to true, so it reports whether the
                // singleton has been constructed.
                IsUsed = true;
                tvsCache = new TVServiceCache();
                Initialize();
            }
        }

        /// <summary>
        /// Unsubscribes the same five signals that SubscribeEvents registers; a signal added to one
        /// list has to be added to the other as well.
        /// </summary>
        ~TVServiceManager()
        {
            FSLogger.DebugC("Destructor");
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.ChannelSearchCompleted, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.SignalChannelChanged, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.SignalRadioVolumeChanged, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.SignalSiDynamicUpdate, this);

            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.Terminating, this);
        }

        /// <summary>
        /// Forwards shutdown to the cache; the null-conditional call does nothing if no cache was
        /// created.
        /// </summary>
        internal void Finish()
        {
            FSLogger.DebugC();
            tvsCache?.Finish();
        }

        // Private Method ===============================
        private void Initialize()
        {
            // Subscription runs as a job on FSLazyThread rather than directly in the constructor,
            // and SubscribeEvents receives the null passed here.
            FSLazyThread.RegisterJob(SubscribeEvents, "TVServiceManager.Initialize", null);
        }

        // ITvsSignalListener  ====================================
        public void OnTvsSignalReceived(SignalType signal)
        {
            // Handles only the five subscribed signals; any other value falls through the switch
            // without effect.
            switch (signal)
            {
                case SignalType.ChannelSearchCompleted:
                    // Only records completion in the cache; this signal triggers no sync.
                    tvsCache.IsChannelSearchDone = true;
                    break;

                // Both signals sync the cache at once, on the thread that delivers the signal.
                case SignalType.SignalChannelChanged:
                case SignalType.SignalRadioVolumeChanged:
                    FSLogger.ErrorC("Sync TVService cache because of %s1", signal);
                    tvsCache.SyncCache();
                    break;

                // Unlike the signals above, this one is debounced: each arrival restarts the
                // timer, so a burst of updates ends in a single sync after the last one.
                case SignalType.SignalSiDynamicUpdate:
                    FSLogger.ErrorC("<Delay> Sync TVService cache because of SignalSiDynamicUpdate");
                    StartSyncCacheTimer();
                    break;

                case SignalType.Terminating:
                    // On termination the cache is synced only when the cache itself requests it
                    // through this flag.
                    if (tvsCache.SyncCahceInTermination == true)
                    {
                        FSLogger.ErrorC("Sync TVService cache because of %s1", signal);
                        tvsCache.SyncCache();
                    }
                    break;
            }
        }

        // SyncCache Delay Timer ---------------------------
        private void StartSyncCacheTimer()
        {
            try
            {
                // The first call creates the timer and installs this object as its handler; later
                // calls stop the running timer before starting it again, which moves the deadline
                // forward.
                if (syncCacheTimer == null)
                {
                    syncCacheTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(syncCacheDelayTime);
                    syncCacheTimer.SetHandler(this);
                }
                else
                {
                    syncCacheTimer.Stop();
                }
                syncCacheTimer.Start();
            }
            catch (Exception e)
            {
                // A failure to create or start the timer is logged and swallowed, so that deferred
                // sync does not happen.
                FSLogger.ErrorC("Can't create timer %s1", e.Message);
            }
        }

        // ITimer  ============================================
        public bool OnTimer()
        {
            // Runs the deferred sync requested by StartSyncCacheTimer; the false result is handed
            // back to the timer library.
            tvsCache.SyncCache();
            return false;
        }

        /// <summary>
        /// Registers this object for the five signals handled in OnTvsSignalReceived; the
        /// destructor removes the same set.
        /// </summary>
        private void SubscribeEvents(Object obj)
        {
            using (new CheckTime("TVServiceManager.SubscribeEvents"))
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.ChannelSearchCompleted, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SignalChannelChanged, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SignalRadioVolumeChanged, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SignalSiDynamicUpdate, this);

                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.Terminating, this);
            }
        }

        /// <summary>
        /// Reads the broadcasting-system setting and returns true only when the read succeeds and
        /// the value is 0 or 2; a failed read or any other value gives false.
        /// </summary>
        private bool IsATSC()
        {
            int broadcastingSystem = -1;
            var rtn = FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BROADCAST_BROADCASTING_SYSTEM, out broadcastingSystem);
            if ((rtn == true) && (broadcastingSystem == 2 || broadcastingSystem == 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the ordered list of modes that GetTvModeForSourceChange tries when looking for
        /// TVPlus services, with the current mode placed first.
        /// </summary>
        private bool GetTvModePriorityListForTvPlus(out List<Tuple<AntennaMode, ServiceMode>> list)
        {
            list = new List<Tuple<AntennaMode, ServiceMode>>();

            TvMode tvMode;
            // Without a current mode the list stays empty and false is returned; the caller reads
            // only the list count.
            if (GetCurrentTvMode(out tvMode) == false)
            {
                return false;
            }

            Tuple<AntennaMode, ServiceMode> item = new Tuple<AntennaMode, ServiceMode>(tvMode.antennaMode, tvMode.serviceMode);

            // In TvPlus service mode the only other candidate is Terrestrial/TvPlus; outside
            // TvPlus on an ATSC system the list ends up holding just the current mode.
            if (tvMode.serviceMode == ServiceMode.TvPlus)
            {
                list.Add(new Tuple<AntennaMode, ServiceMode>(AntennaMode.Terrestrial, ServiceMode.TvPlus));
            }
            else
            {
                if (IsATSC() == false)
                {
                    list.Add(new Tuple<AntennaMode, ServiceMode>(AntennaMode.Terrestrial, ServiceMode.Basic));
                    list.Add(new Tuple<AntennaMode, ServiceMode>(AntennaMode.Satellite, ServiceMode.Basic));
                    list.Add(new Tuple<AntennaMode, ServiceMode>(AntennaMode.Cable, ServiceMode.Digital));
                    list.Add(new Tuple<AntennaMode, ServiceMode>(AntennaMode.Cable, ServiceMode.Basic));
                }
            }

            // Tuple equality compares items, so a candidate equal to the current mode is removed
            // before the current mode goes to the front, leaving no duplicate. Example: current
            // Cable/Digital on a non-ATSC system gives Cable/Digital, Terrestrial/Basic,
            // Satellite/Basic, Cable/Basic.
            if (list.Contains(item))
            {
                list.Remove(item);
            }
            list.Insert(0, item);

            return true;
        }

        /// <summary>
        /// FullScan 하여 TV의 전체 서비스 개수를 반화
        /// </summary>
        private bool GetServiceCountOfFullScanned(ref int serviceCount, TVSourceType source)
        {
            // Counts scanned services through IService with no TV mode: TVPlus keeps only the
            // TVPLUS channel type, RF excludes it, and any other source is unfiltered.
            // serviceCount is reset first so it reads 0 whenever false is returned.
            serviceCount = 0;

            try
            {
                int ret = 0;
                int count = 0;

                // ret and count are written inside the lambda; a negative ret and a timeout are
                // both treated as failure below.
                bool isSuccess = FSTimeoutCall.Run((o) =>
                {
                    using (var service = TVServiceAPI.Instance().CreateService())
                    {
                        CriteriaHelper criteria = new CriteriaHelper();
                        if (source == TVSourceType.TVPlus)
                        {
                            criteria.Where(FSEnum.ServiceData.CHANNEL_TYPE, FSEnum.ChannelType.TVPLUS);
                        }
                        else if (source == TVSourceType.RF)
                        {
                            criteria.WhereNot(FSEnum.ServiceData.CHANNEL_TYPE, FSEnum.ChannelType.TVPLUS);
                        }
                        criteria.Fetch(FSEnum.ServiceData.FAV_NUMBER);

                        using (new CheckTime("IService::GetServiceCount"))
                        {
                            ret = service.GetServiceCount(criteria, ref count);
                        }
                    }
                }, null);

                if (ret < 0 || isSuccess == false)
                {
                    count = 0;
                    FSLogger.ErrorC("Fail to GetServiceCount. ret: %d1, timeoutRet: %s1", ret, isSuccess ? "T" : "F");
                    return false;
                }

                serviceCount = count;

                FSLogger.ErrorC("TVSourceType[%s1] serviceCount[%d1]", source, serviceCount);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts services visible in TV navigation for one antenna and service mode pair:
        /// CreateCriteria narrows by source and antenna, the TV navigation criteria are merged in,
        /// and the count uses the Combined list for that mode. Failures are only logged; count
        /// starts at 0, so a call that never reaches GetServiceCount yields 0.
        /// </summary>
        private int GetServiceCountInSpecificMode(TVSourceType source, AntennaMode antennaMode, ServiceMode serviceMode)
        {
            int count = 0;

            try
            {
                int ret = 0;

                bool isSuccess = FSTimeoutCall.Run((o) =>
                {
                    using (var serviceNavi = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Normal, 0))
                    {
                        // For TVPlus, passing the real antenna mode also brings in the
                        // LAST_NETWORK_ID filter.
                        CriteriaHelper criteria = CreateCriteria(source, antennaMode);
                        criteria.Fetch(FSEnum.ServiceData.FAV_NUMBER);

                        using (new CheckTime("GetNavigationCriteria"))
                        {
                            Tizen.TV.Broadcast.TVService.Types.NavigationModeHelper.GetNavigationCriteria(Tizen.TV.Broadcast.TVService.Types.NavigationMode.Tv, ref criteria);
                        }

                        TvMode tvMode = new TvMode();
                        tvMode.antennaMode = antennaMode;
                        tvMode.serviceMode = serviceMode;

                        using (new CheckTime("IServiceNavigation::GetServiceCount with tvMode"))
                        {
                            ret = serviceNavi.GetServiceCount(criteria, ref count, tvMode, Tizen.TV.Broadcast.TVService.Types.ServiceListType.Combined);
                        }
                    }
                    FSLogger.InfoC("%s1 [AntennaMode %s2, ServieMode %s3] Count %d1", source, antennaMode, serviceMode, count);
                }, null);
                // The check compares ret with FSEnum.ERROR alone; either way, count is returned as
                // the lambda left it.
                if (ret == FSEnum.ERROR || isSuccess == false)
                {
                    FSLogger.ErrorC("Failed GetServiceCount : %d1", ret);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return count;
        }

        /// <summary>
        /// Asks navigation for the last watched service in the given mode, for RF or TVPlus; for
        /// any other source ret stays 0 and false is returned. latestServiceID is written only on
        /// success.
        /// </summary>
        private bool GetLatestServiceIDFromTVS(ref ulong latestServiceID, TVSourceType source, TvMode tvMode)
        {
            try
            {
                int ret = 0;
                ulong serviceID = 0;

                bool isSuccess = FSTimeoutCall.Run((o) =>
                {
                    using (var serviceNavi = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Normal))
                    {
                        if (source == TVSourceType.RF)
                        {
                            using (new CheckTime($"IServiceNavigation::GetLatestRFService({tvMode.antennaMode}-{tvMode.serviceMode})"))
                            {
                                ret = serviceNavi.GetLatestRFService(ref serviceID, tvMode);
                            }
                        }
                        else if (source == TVSourceType.TVPlus)
                        {
                            using (new CheckTime($"IServiceNavigation::GetLatestTvPlusService({tvMode.antennaMode}-{tvMode.serviceMode})"))
                            {
                                ret = serviceNavi.GetLatestTvPlusService(ref serviceID, tvMode);
                            }
                        }
                    }
                    FSLogger.ErrorC("[Latest ServiceID] ret = %d1, %s1 => %d2", ret, source, serviceID);
                }, null);

                // A ret of 0 counts as failure, so any non-zero code within the timeout is
                // accepted as success.
                if (ret == 0 || isSuccess == false)
                {
                    FSLogger.ErrorC("Failed to get latest service id");
                    return false;
                }

                latestServiceID = serviceID;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks a fixed channel-type order and takes the first service of the first non-empty
        /// list: RF tries terrestrial, satellite, cable, DAB, then analog, while TVPlus tries only
        /// web programming. This query runs without FSTimeoutCall.
        /// </summary>
        private bool GetFirstServiceIDFromTVS(ref ulong firstServiceID, TVSourceType source, TvMode tvMode)
        {
            try
            {
                // Reset first, so a search that finds nothing or throws leaves 0.
                firstServiceID = 0;

                ChannelType[] SearchOrder = null;
                if (source == TVSourceType.RF)
                {
                    SearchOrder = new ChannelType[] { ChannelType.Terrestrial, ChannelType.Satellite, ChannelType.Cable, ChannelType.DAB, ChannelType.ANALOG };
                }
                else if (source == TVSourceType.TVPlus)
                {
                    SearchOrder = new ChannelType[] { ChannelType.WebProgramming };
                }
                else
                {
                    // Only a source other than RF or TVPlus returns false here.
                    return false;
                }

                using (var serviceNavi = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Normal))
                {
                    foreach (var channelType in SearchOrder)
                    {
                        CriteriaHelper criteria = TVServiceCache.CreateTVSCriteria(channelType);

                        List<ServiceData> list = new List<ServiceData>();
                        using (new CheckTime($"GetServiceList. ChannelType[{channelType}]"))
                        {
                            serviceNavi.GetServiceList(criteria, list, tvMode);
                            if (list.Count > 0)
                            {
                                firstServiceID = list[0].GetServiceId();
                                break;
                            }
                        }
                    }
                }

                FSLogger.DebugC("firstServiceID -> " + firstServiceID.ToString());
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // For RF and TVPlus the result is true even when no service was found or an exception
            // was logged, so true with an ID of 0 means none was found.
            return true;
        }

        /// <summary>
        /// Builds query criteria for one source. RF always excludes TVPLUS and, for a known
        /// antenna, adds a WhereIn on its channel types; TVPlus keeps only TVPLUS and, for a
        /// defined antenna, matches LAST_NETWORK_ID to the antenna's integer value. Example: RF
        /// with Satellite gives WhereNot TVPLUS plus WhereIn SATELLITE_ANALOG, SATELLITE_DIGITAL;
        /// any other source gives empty criteria.
        /// </summary>
        private CriteriaHelper CreateCriteria(TVSourceType source, AntennaMode antennaMode = AntennaMode.Undefined)
        {
            FSLogger.DebugC("TVSourceType[%s1] AntennaMode[%s2]", source, antennaMode);

            CriteriaHelper criteria = new CriteriaHelper();

            List<int> channelTypeList = new List<int>();

            if (source == TVSourceType.RF)
            {
                switch (antennaMode)
                {
                    case AntennaMode.Terrestrial:
                        channelTypeList.Add(FSEnum.ChannelType.TERRESTRIAL_ANALOG);
                        channelTypeList.Add(FSEnum.ChannelType.TERRESTRIAL_DIGITAL);
                        break;

                    case AntennaMode.Satellite:
                        channelTypeList.Add(FSEnum.ChannelType.SATELLITE_ANALOG);
                        channelTypeList.Add(FSEnum.ChannelType.SATELLITE_DIGITAL);
                        break;

                    case AntennaMode.Cable:
                        channelTypeList.Add(FSEnum.ChannelType.CABLE);
                        break;

                    default:
                        FSLogger.DebugC("Don't set ChannelType :%s1", antennaMode);
                        break;
                }

                criteria.WhereNot(FSEnum.ServiceData.CHANNEL_TYPE, FSEnum.ChannelType.TVPLUS);
            }
            else if (source == TVSourceType.TVPlus)
            {
                channelTypeList.Add(FSEnum.ChannelType.TVPLUS);

                if (antennaMode != AntennaMode.Undefined)
                {
                    // TVPlus ServiceList 를 조회할때는 this 조건을 추가해야 합니다.
                    criteria.Where(FSEnum.ServiceData.LAST_NETWORK_ID, (int)antennaMode);
                }
            }

            // An empty list adds no channel-type WhereIn; for example, RF with an Undefined
            // antenna keeps only the TVPLUS exclusion.
            if (channelTypeList.Count != 0)
            {
                criteria.WhereIn(FSEnum.ServiceData.CHANNEL_TYPE, channelTypeList);
            }

            return criteria;
        }

        /// <summary>
        /// May replace serviceId with a service being recorded. When the control API call succeeds
        /// (returns 0) and reports that changing to this channel is not allowed during recording,
        /// the first ID from the recording list becomes the result. Null, empty and "0" IDs are
        /// left as they are.
        /// </summary>
        private void CheckServiceIdAvailableOnRecording(ref string serviceId)
        {
            if(String.IsNullOrEmpty(serviceId) || String.Equals(serviceId, "0"))
            {
                FSLogger.ErrorC("Invalid service id to check");
                return;
            }

            ControlAPI controlAPI = ControlAPI.GetInstance();
            if(controlAPI == null)
            {
                FSLogger.ErrorC("Failed to create ControlAPI");
                return;
            }
            bool flag = true;
            // The ID string is parsed under the invariant culture; flag starts true, so only an
            // explicit false from a successful call leads to the replacement.
            if(controlAPI.IsChChangeAvailableOnRecording(UInt64.Parse(serviceId, NumberStyles.Any, CultureInfo.InvariantCulture), ref flag) == 0 && flag == false)
            {
                // The recording list is read into a two-slot array; count reports how many entries
                // were filled, and only the first entry is used.
                ulong[] serviceIds = new ulong[2];
                int count = 0;
                if(controlAPI.GetRecordingServiceidList(serviceIds, ref count) == 0)
                {
                    FSLogger.ErrorC("count of service id : %d1", count);
                    if(count > 0 && serviceIds != null)
                    {
                        FSLogger.ErrorC("Set latestServiceID as first recording service id : %d1", serviceIds[0]);
                        serviceId = serviceIds[0].ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Checks a chosen ID against the cache. An ID found in the cache is kept; a missing one
        /// becomes null only for TVPlus, while RF "0" and other missing IDs are kept. Null input
        /// returns at once.
        /// </summary>
        private void CheckValidationOfServiceId(ref string serviceId, TVSourceType tvType)
        {
            if(serviceId == null)
            {
                return;
            }

            ServiceData serviceData = GetServiceData(serviceId);
            if(serviceData == null)
            {
                // Source tuner(RF)에서 VirtualService가 0이고, ServiceID가 0인 경우, ANTANA를 선택할 수 있도록,
                if(tvType == TVSourceType.RF && String.Equals(serviceId, "0"))
                {
                    FSLogger.DebugC("serviceID as 0");
                }
                else if(tvType == TVSourceType.TVPlus)
                {
                    FSLogger.ErrorC("No exist in cache. Invalid serviceID:[%s1] ==> NULL", serviceId);
                    serviceId = null;
                }
                else
                {
                    // 캐쉬 내부에 영향을 끼치지 않는 Service여서, 그대로 return 한다.
                    FSLogger.ErrorC("No exist in cache. But use service id [%s1]", serviceId);
                }
            }
        }
    }
}
