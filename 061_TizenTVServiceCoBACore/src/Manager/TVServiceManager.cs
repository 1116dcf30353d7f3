/*
 * Public face of TVServiceManager for callers that need service lists, counts, service IDs and the
 * TV mode. List and lookup calls go to the cache; counts and first IDs come from the cache when
 * UseCache allows, and otherwise from live queries made by the private helpers.
 * GetTVServiceIDForSourceChange picks the service to show after a source switch, may move the TV
 * to another mode through SetTvMode, then adjusts the ID for recording and cache validity. The TV
 * mode is read from the TvModeCache singleton, and live calls run inside FSTimeoutCall, with
 * failures logged and turned into defaults such as null, 0 or false.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    using ServiceData = Tizen.TV.Broadcast.TVService.Types.ServiceData;
    using CriteriaHelper = Tizen.TV.Broadcast.TVService.Types.CriteriaHelper;
    using TvMode = Tizen.TV.Broadcast.TVService.Types.TvMode;
    using ChannelType = Tizen.TV.Broadcast.TVService.Types.ChannelType;
    using Profile = Tizen.TV.Broadcast.TVService.Types.Profile;
    using AntennaMode = Tizen.TV.Broadcast.TVService.Types.AntennaMode;
    using ServiceMode = Tizen.TV.Broadcast.TVService.Types.ServiceMode;
    public sealed partial class TVServiceManager : Singleton<TVServiceManager> , ITvsSignalListener, ITimer
    {
        // Public ==============================================================
        /// <summary>
        /// TVServiceAPI service Cache 를 초기화 한다.
        /// CacheData를 갱신한다.
        /// </summary>
        public void InitializeServiceListCache()
        {
            // Delegates to the cache's own initialization; the getters below read from that cache.
            tvsCache.Initialize();
        }

        /// <summary>
        /// 리스트 변경 notify 요청하기
        /// </summary>
        public void RegisterServiceListChangedHandler(IServiceListChangedListener handler)
        {
            FSLogger.DebugC();
            tvsCache.RegisterEventHandler(handler);
        }

        /// <summary>
        /// 리스트 변경 notify 요청 취소
        /// </summary>
        public void UnregisterServiceListChangedHandler(IServiceListChangedListener handler)
        {
            FSLogger.DebugC();
            tvsCache.UnregisterEventHandler(handler);
        }

        /// <summary>
        /// 모든 Service List를 List타입으로 반환
        /// </summary>
        public List<ServiceData> GetAllServiceData()
        {
            FSLogger.DebugC();
            return tvsCache.GetAllServiceData();
        }
        /// <summary>
        /// 해당 ServiceID의 ServiceData를 반환
        /// </summary>
        public ServiceData GetServiceData(string serviceID)
        {
            FSLogger.DebugC("GetServiceData %s1", serviceID);
            // Looks only in the cache; FindService is the live lookup by ID.
            return tvsCache.GetServiceData(serviceID);
        }

        /// <summary>
        /// RF Channel 개수를 반환한다
        /// </summary>
        public int GetRFChannelCount()
        {
            FSLogger.DebugC();
            int count = 0;

            // When the cache is usable, its RF count is returned; otherwise the count is read live
            // for the current antenna and service mode, or 0 if no mode is known.
            if (tvsCache.UseCache() == true)
            {
                return tvsCache.GetRFChannelCount();
            }

            TvMode mode;
            if (GetCurrentTvMode(out mode))
            {
                count = GetServiceCountInSpecificMode(TVSourceType.RF, mode.antennaMode, mode.serviceMode);
            }

            return count;
        }

        /// <summary>
        /// Returns the cached first ID when UseCache allows, else the first service found live in
        /// the current mode; 0 means none was found, no current mode was known, or an exception was
        /// logged.
        /// </summary>
        public ulong GetFirstServiceID(bool isSourceRF)
        {
            ulong serviceID = 0;
            try
            {
                FSLogger.DebugC("GetFirstServiceID %s1", isSourceRF ? "T" : "F");

                if (tvsCache.UseCache() == true)
                {
                    return tvsCache.GetFirstServiceIDFromCache(isSourceRF);
                }

                TvMode mode;
                if (GetCurrentTvMode(out mode))
                {
                    GetFirstServiceIDFromTVS(ref serviceID, isSourceRF ? TVSourceType.RF : TVSourceType.TVPlus, mode);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return serviceID;
        }

        /// <summary>
        /// The mode comes from the TvModeCache singleton, not from a TV service call.
        /// </summary>
        public bool GetCurrentTvMode(out TvMode tvMode)
        {
            return Singleton<TvModeCache>.GetInstance().GetTvMode(out tvMode);
        }

        /// <summary>
        /// 현재 서비스 데이터를 반환한다.
        /// </summary>
        public ServiceData GetCurrentServiceData(Profile profile = Profile.Normal)
        {
            // This new ServiceData is returned whatever happens; only a ret of 1 means it was
            // filled, and other outcomes are only logged.
            ServiceData serviceData = new ServiceData();

            try
            {
                int ret = 0;

                bool isSuccess = FSTimeoutCall.Run((o) =>
                {
                    using (var serviceNavi = TVServiceAPI.Instance().CreateServiceNavigation(profile))
                    {
                        // ChannelType.All criteria let the current service be found whatever its
                        // channel type.
                        CriteriaHelper criteria = TVServiceCache.CreateTVSCriteria(ChannelType.All);
                        ret = serviceNavi.GetCurrentServiceInfo(criteria, serviceData);
                    }
                }, null);

                if (isSuccess == false)
                {
                    FSLogger.ErrorC("GetCurrentServiceData Timeout");
                }

                if (ret != 1)
                {
                    FSLogger.ErrorC("Failed GetCurrentServiceInfo. ret[%d1]", ret);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return serviceData;
        }

        /// <summary>
        /// AntennaMode를 반환한다
        /// </summary>
        public AntennaMode GetAntennaMode()
        {
            TvMode tvMode;
            if (GetCurrentTvMode(out tvMode) == false)
            {
                FSLogger.ErrorC("Failed to GetCurrentTvMode, return AntennaMode.Undefined");
                // On failure FSEnum.ERROR is cast to AntennaMode and returned, so callers detect
                // failure only by comparing with that value.
                return (AntennaMode)FSEnum.ERROR;
            }

            FSLogger.ErrorC("AntennaMode [%s1]", tvMode.antennaMode);
            return tvMode.antennaMode;
        }

        /// <summary>
        /// ServiceMode를 반환한다.
        /// </summary>
        public ServiceMode GetServiceMode()
        {
            TvMode tvMode;
            if (GetCurrentTvMode(out tvMode) == false)
            {
                FSLogger.ErrorC("Failed to GetCurrentTvMode, return AntennaMode.Undefined");
                // On failure the same FSEnum.ERROR value is returned, cast to ServiceMode.
                return (ServiceMode)FSEnum.ERROR;
            }

            FSLogger.ErrorC("ServiceMode [%s1]", tvMode.serviceMode);
            return tvMode.serviceMode;
        }

        /// <summary>
        /// 마지막 시청 서비스ID를 반환한다
        /// </summary>
        public string GetLatestServiceID(bool isSourceRF)
        {
            // Returns the last watched ID as a decimal string, falling back to GetFirstServiceID
            // when no mode is known or the live query fails; "0" is possible when nothing is
            // found, and null only after an exception.
            bool result = false;
            ulong serivceID = 0;

            try
            {
                result = false;
                serivceID = 0;

                TvMode mode;
                if (GetCurrentTvMode(out mode))
                {
                    result = GetLatestServiceIDFromTVS(ref serivceID, isSourceRF ? TVSourceType.RF : TVSourceType.TVPlus, mode);
                }

                if (result == false)
                {
                    serivceID = GetFirstServiceID(isSourceRF);
                    FSLogger.ErrorC("[First ServiceID] %s1 => %d1", isSourceRF ? "RF" : "TVPlus", serivceID);
                }
                return serivceID.ToString();
            }

            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return null;
        }

        /// <summary>
        /// Chooses the service to tune after switching to RF or TVPlus; other types get null. If
        /// the cached count for that source has services, the latest ID in the current mode is
        /// used. Otherwise a mode with services is looked up, its latest or first ID taken, and the
        /// TV switched to it. Example: TVPlus with a cached count of 0, current mode Cable/Digital
        /// without TVPlus services and Terrestrial/Basic with 12 gives Terrestrial/Basic's latest
        /// ID and a SetTvMode to it.
        /// </summary>
        public void GetTVServiceIDForSourceChange(TVSourceType type, out string serviceID)
        {
            serviceID = null;

            if (type != TVSourceType.RF && type != TVSourceType.TVPlus)
            {
                return;
            }

            bool IsTvModeChanged = false;

            // These counts come straight from the cache, without checking UseCache.
            int count = (type == TVSourceType.RF) ? tvsCache.GetRFChannelCount() : tvsCache.GetVirtualServiceCount();
            if (count > 0)
            {
                serviceID = GetLatestServiceID(type == TVSourceType.RF);
            }
            else
            {
                // Set whenever the cached count was zero, even if the mode found turns out to be
                // the current one; it later skips the cache validation.
                IsTvModeChanged = true;

                TvMode mode;
                if (GetTvModeForSourceChange(type, out mode))
                {
                    ulong latestServiceID = 0;

                    bool result = GetLatestServiceIDFromTVS(ref latestServiceID, type, mode);
                    if (result == false)
                    {
                        // GetFirstServiceIDFromTVS returns true for RF and TVPlus even when it
                        // finds nothing, so result is normally true here and the ID may be "0".
                        result = GetFirstServiceIDFromTVS(ref latestServiceID, type, mode);
                    }

                    if (result == true)
                    {
                        serviceID = latestServiceID.ToString();

                        TvMode currentMode;
                        if (GetCurrentTvMode(out currentMode))
                        {
                            if (currentMode != mode)
                            {
                                // The switch happens only after an ID was obtained and a current
                                // mode could be read; SetTvMode's result is ignored.
                                SetTvMode(mode);
                            }
                        }
                    }
                }
            }

            if (type == TVSourceType.RF)
            {
                bool IsRecordingAvailable = false;
                // When the recording-sync setting reads true, an RF ID may be swapped for a
                // service being recorded.
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.CHSEARCH_CH_INFO_SYNC_RECORDING, out IsRecordingAvailable);
                if (IsRecordingAvailable == true)
                {
                    CheckServiceIdAvailableOnRecording(ref serviceID);
                }
            }

            // The cache check runs only when the cache is in use and the ID came from the current
            // mode; it can turn an unknown TVPlus ID into null.
            if (tvsCache.UseCache() && IsTvModeChanged == false)
            {
                CheckValidationOfServiceId(ref serviceID, type);
            }

            FSLogger.DebugC("ServiceID for Source Change : [%s1]", serviceID);
        }

        /// <summary>
        /// 전체 서비스를 카운트 반환한다.
        /// </summary>
        public int GetServiceCount(AntennaMode antennaMode, ServiceMode serviceMode)
        {
            // Counts RF services only, in the given mode rather than the current one.
            return GetServiceCountInSpecificMode(TVSourceType.RF, antennaMode, serviceMode);
        }

        public bool GetVirtualServiceCount(ref int count)
        {
            // Counts all TVPlus services regardless of TV mode, through IService rather than
            // navigation.
            return GetServiceCountOfFullScanned(ref count, TVSourceType.TVPlus);
        }

        /// <summary>
        /// Sets the TV mode info on a navigation object first, then counts services with TV
        /// navigation criteria on a fresh navigation object of the same profile. The count call
        /// takes no mode, so the mode reaches it only through the earlier step. Returns false when
        /// either step fails or times out, but true with count 0 after an exception.
        /// </summary>
        public bool GetServiceCountWithTVMode(TvMode tvMode, ref int count)
        {
            count = 0;

            try
            {
                int ret = 0;
                int serviceCount = 0;

                bool setTvModeTimeout = FSTimeoutCall.Run((o) =>
                {
                    using (var serviceNavi = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Normal, 1))
                    {
                        ret = serviceNavi.SetTvModeInfo(tvMode, false);
                    }
                }, null);
                // SetTvModeInfo reports success with 1; any other value stops the method before
                // counting.
                if (ret != 1 || setTvModeTimeout == false)
                {
                    FSLogger.ErrorC("Fail to SetTvModeInfo. ret: %d1, timeoutRet: %s1", ret, setTvModeTimeout ? "T" : "F");
                    return false;
                }

                bool getServiceCountTimeout = FSTimeoutCall.Run((o) =>
                {
                    CriteriaHelper criteria = new CriteriaHelper();
                    using (new CheckTime("GetNavigationCriteria"))
                    {
                        Tizen.TV.Broadcast.TVService.Types.NavigationModeHelper.GetNavigationCriteria(Tizen.TV.Broadcast.TVService.Types.NavigationMode.Tv, ref criteria);
                    }
                    criteria.Fetch(FSEnum.ServiceData.FAV_NUMBER);

                    using (var serviceNavi = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Normal, 1))
                    {
                        ret = serviceNavi.GetServiceCount(criteria, ref serviceCount);
                    }
                }, null);

                if (ret < 0 || getServiceCountTimeout == false)
                {
                    count = 0;
                    FSLogger.ErrorC("Fail to GetServiceCount. ret: %d1, timeoutRet: %s1", ret, getServiceCountTimeout ? "T" : "F");
                    return false;
                }

                count = serviceCount;

                FSLogger.ErrorC("service count %d1, tvMode [AntennaMode: %s1, ServiceMode: %s2]", count, tvMode.antennaMode, tvMode.serviceMode);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return true;
        }

        // == LocaleChanged ==
        public void OnLocaleChanged(string changedLocale)
        {
            FSLogger.ErrorC("Sync TVService cache because of locale changed.");
            // A locale change syncs the cache at once, like a channel change.
            tvsCache.SyncCache();
        }

        public bool IsTVSCacheThreadRunning()
        {
            FSLogger.DebugC();
            return tvsCache.IsTVSCacheThreadRunning();
        }

        public bool IsChannelSearchRunning()
        {
            FSLogger.DebugC("IsChannelScanRunning");
            return tvsCache.IsChannelSearchRunning;
        }

        /// <summary>
        /// TV Mode 설정
        /// </summary>
        public bool SetTvMode(TvMode tvMode)
        {
            // Skips the call when the requested mode equals the current one; if the current mode
            // cannot be read, the switch goes ahead.
            try
            {
                TvMode currentMode;
                if (GetCurrentTvMode(out currentMode))
                {
                    if (tvMode == currentMode)
                    {
                        FSLogger.InfoC("no need to SetTvMode");
                        return true;
                    }
                }

                int ret = 0;

                bool isSuccess = FSTimeoutCall.Run((o) =>
                {
                    using (var serviceNavi = TVServiceAPI.Instance().CreateServiceNavigation())
                    {
                        // The mode is set on behalf of DB.PACKAGE_NAME; only a ret of 1 within the
                        // timeout counts as success.
                        ret = serviceNavi.SetTvMode(tvMode, DB.PACKAGE_NAME);
                    }
                }, null);
                if (ret != 1 || isSuccess == false)
                {
                    FSLogger.ErrorC("Fail to SetTvMode. ret: %d1, timeoutRet: %s1", ret, isSuccess ? "T" : "F");
                    return false;
                }

                FSLogger.ErrorC("Success to SetTvMode. [%s1] ServiceMode[%s2]", tvMode.antennaMode, tvMode.serviceMode);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the mode to use for a source change. RF takes the live-TV mode from TvModeCache;
        /// TVPlus takes the first priority-list entry whose TVPlus count is above 0. Example:
        /// entries Cable/Digital and Terrestrial/Basic with counts 0 and 12 stop the loop at i = 1
        /// and yield Terrestrial/Basic. Other sources, or no match, leave tvMode null and return
        /// false.
        /// </summary>
        public bool GetTvModeForSourceChange(TVSourceType source, out TvMode tvMode)
        {
            tvMode = null;
            switch (source)
            {
                case TVSourceType.RF:
                    TvMode TvMode;
                    if (Singleton<TvModeCache>.GetInstance().GetLivetvTvMode(out TvMode))
                    {
                        tvMode = TvMode;
                    }
                    break;
                case TVSourceType.TVPlus:
                    List<Tuple<AntennaMode, ServiceMode>> modeList;
                    // The bool result is ignored; an empty list simply skips the search.
                    GetTvModePriorityListForTvPlus(out modeList);

                    if (modeList.Count > 0)
                    {
                        int i = 0;
                        for (i = 0; i < modeList.Count; i++)
                        {
                            int count = GetServiceCountInSpecificMode(TVSourceType.TVPlus, modeList[i].Item1, modeList[i].Item2);
                            if (count > 0)
                            {
                                break;
                            }
                        }

                        // i equals the list count only when the loop ran to the end without a
                        // match.
                        if (i < modeList.Count)
                        {
                            tvMode = new TvMode(modeList[i].Item1, modeList[i].Item2);
                        }
                    }

                    break;
            }

            if (tvMode != null)
            {
                FSLogger.InfoC("TvMode For %s1. AntennaMode[%s2] ServiceMode[%s3]", source, tvMode.antennaMode, tvMode.serviceMode);
                return true;
            }
            else
            {
                FSLogger.InfoC("Failed to get TvMode");
                return false;
            }
        }

        /// <summary>
        /// Looks the ID up live in the TV service, not in the cache. The DELETED_SERVICE condition
        /// is set to the negation of findDeletedService, so the default false passes true. Null or
        /// empty IDs, failures, timeouts and a ret of 0 give null; a positive ret returns the
        /// filled data.
        /// </summary>
        public ServiceData FindService(string serviceID, bool findDeletedService = false)
        {
            if (String.IsNullOrEmpty(serviceID))
            {
                FSLogger.ErrorC("serviceID is null or empty");
                return null;
            }

            ServiceData serviceData = new ServiceData();

            try
            {
                int ret = 0;

                bool isSuccess = FSTimeoutCall.Run((o) =>
                {
                    using (var service = TVServiceAPI.Instance().CreateService())
                    {
                        CriteriaHelper criteria = TVServiceCache.CreateTVSCriteria(ChannelType.All, serviceID);
                        criteria.Where(FSEnum.ServiceData.DELETED_SERVICE, !findDeletedService);
                        using (new CheckTime("IService::FindService [" + serviceID + "]"))
                        {
                            ret = service.FindService(criteria, serviceData);
                        }
                    }
                }, null);

                if (ret < 0 || isSuccess == false)
                {
                    FSLogger.ErrorC("Fail to FindService. ret: %d1, timeoutRet: %s1", ret, isSuccess ? "T" : "F");
                    return null;
                }

                if (ret == 0)
                {
                    FSLogger.ErrorC("Can not find serviedata by service id [%s1]", serviceID);
                    return null;
                }

                FSLogger.ErrorC("Found! [%s1] %s2", serviceData.GetServiceId().ToString(), serviceData.GetServiceName());
                return serviceData;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("serviceID is %s1", serviceID);
                FSLogger.Exception(e);
            }

            return null;
        }
    }
}
