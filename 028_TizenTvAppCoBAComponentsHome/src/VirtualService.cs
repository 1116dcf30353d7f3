/*
 * Keeps a cached count of TV Plus virtual services in the TV service database and refreshes it on
 * a background thread. Construction registers for changes to the TV Plus on/off config value and
 * for the Hybridcast update-all-channels event, then starts a first refresh. The cache uses -1 for
 * unknown: the config listener resets it when the on/off value contradicts the cached count, and
 * the event resets it and starts a new refresh. GetAllTVPlusChannelsInDB fills an unknown cache
 * synchronously, while IsTVPlusDisabled and EnableTVPlus query remembered services directly on
 * each call. Every database query goes through GetVirtualServiceCount with a 5000 ms timeout.
 */
using System;
using System.Threading;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class VirtualService : Singleton<VirtualService>, IHybridcastEventListener, IConfigIntListener
    {
        /// <summary>
        /// -1 means unknown; any other value is the count of all TV Plus virtual services,
        /// remembered or not. It is written by the refresh thread, by GetAllTVPlusChannelsInDB and
        /// by both listeners.
        /// </summary>
        private int allTVPlusChannelsInDB = -1;
        private Thread syncThread = null;
        /// <summary>
        /// Guards only syncThread, so at most one refresh thread exists at a time.
        /// </summary>
        private readonly object SyncLock = new object();

        private VirtualService()
        {
            // Listeners are registered before the first refresh starts, so a change that arrives
            // during that refresh can still reset the cache.
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.TVPLUS_ONOFF, this);
            Singleton<HybridcastEventSubscriber>.GetInstance().Subscribe(HybridcastEvent.UPDATE_TVPLUS_CHANNEL_ALL, this);
            SyncCache();
        }

        /// <summary>
        /// Removes the two registrations made in the constructor.
        /// </summary>
        ~VirtualService()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.TVPLUS_ONOFF, this);
            Singleton<HybridcastEventSubscriber>.GetInstance().Unsubscribe(HybridcastEvent.UPDATE_TVPLUS_CHANNEL_ALL, this);
        }

        /// <summary>
        /// An unknown cache is filled by a blocking query. If that query fails the cache stays -1,
        /// and the method returns false with count -1. If the query finds 0 services, it returns
        /// true with count 0.
        /// </summary>
        public bool GetAllTVPlusChannelsInDB(out int count)
        {
            if (allTVPlusChannelsInDB == -1)
            {
                UpdateAllTVPlusChannelsInDB();
            }

            count = allTVPlusChannelsInDB;
            return allTVPlusChannelsInDB != -1;
        }

        public bool IsTVPlusDisabled()
        {
            // In a country that is not supported, TV Plus is never reported as disabled.
            if (HomeCommon.IsTVPlusSupportedCountry() != HomeCommon.TVPlusSupport.Supported)
            {
                return false;
            }

            int serviceCount = -1;
            GetVirtualServiceCount(true, ref serviceCount);

            int TVPlusOnOffVconf;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TVPLUS_ONOFF, out TVPlusOnOffVconf);
            FSLogger.InfoC("TVPlus Channels  [vconf: %d1] [Remembered DB: %d2]", TVPlusOnOffVconf, serviceCount);

            // A failed query leaves serviceCount at -1, so a failure reports not disabled.
            return serviceCount == 0 && TVPlusOnOffVconf == 0;
        }

        public bool EnableTVPlus()
        {
            int TVPlusOnOffVconf;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TVPLUS_ONOFF, out TVPlusOnOffVconf);
            int serviceCount = -1;
            GetVirtualServiceCount(true, ref serviceCount);
            FSLogger.InfoC("TVPlus Channels [vconf: %d1] [Remembered DB: %d2]", TVPlusOnOffVconf, serviceCount);

            // Acts only in the same state that IsTVPlusDisabled reports. It returns true only when
            // the API exists and SetTVPlusOnOff succeeds.
            if (TVPlusOnOffVconf == 0 && serviceCount == 0)
            {
                var api = HybridcastAPIFactory.GetTVPlusAPI();
                if (api == null)
                {
                    FSLogger.ErrorC("HybridcastAPIFactory.GetTVPlusAPI() returned NULL");
                }
                else if (!api.SetTVPlusOnOff(true))
                {
                    FSLogger.ErrorC("Failed to SetTVPlusOnOff");
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.InfoC("OnChange : %s1, %d1", changedValue, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(key));
            switch (key)
            {
                case FSConfigAdapter.IntKey.TVPLUS_ONOFF:
                    // For example, a cached 12 with the value turning to 0, or a cached 0 with the
                    // value turning to 1, clears the cache. A cached -1 is left alone. No refresh
                    // is started here; the next GetAllTVPlusChannelsInDB queries synchronously.
                    if ((allTVPlusChannelsInDB > 0 && changedValue == 0) || (allTVPlusChannelsInDB == 0 && changedValue > 0))
                    {
                        FSLogger.InfoC("Clear TVPlus DB Cache. (db cache: %d1, vconf: %d2)", allTVPlusChannelsInDB, changedValue);
                        allTVPlusChannelsInDB = -1;
                    }
                    break;
            }
        }

        public void OnHybridcastEvent(HybridcastEventArgs args)
        {
            FSLogger.Error($"Event Received [EVENT] {args.EventName}, param1: {args.param1}, param2: {args.param2}, param3: {args.param3}");
            switch (args.EventName)
            {
                case HybridcastEvent.UPDATE_TVPLUS_CHANNEL_ALL:
                    // The cache is cleared before the refresh, so readers during the refresh run
                    // their own query instead of using the old count.
                    allTVPlusChannelsInDB = -1;
                    SyncCache();
                    break;
            }
        }

        private void SyncCache()
        {
            lock (SyncLock)
            {
                // While a refresh thread is running, a new request is dropped and that thread's
                // result stands.
                if (syncThread == null)
                {
                    FSLogger.Debug("Start sync thread");
                    syncThread = new Thread(Update);
                    syncThread.IsBackground = true;
                    syncThread.Start();
                }
                else
                {
                    FSLogger.Debug("syncThread is currently running.");
                }
            }
        }

        private void Update()
        {
            UpdateAllTVPlusChannelsInDB();
            lock (SyncLock)
            {
                // Clearing the field under the lock lets the next SyncCache start a new thread.
                syncThread = null;
            }
        }

        private void UpdateAllTVPlusChannelsInDB()
        {
            int serviceCount = -1;
            if (!GetVirtualServiceCount(false, ref serviceCount))
            {
                FSLogger.Error("Failed to GetVirtualServiceCount");
            }
            // On failure this stores -1, so the next GetAllTVPlusChannelsInDB tries again.
            allTVPlusChannelsInDB = serviceCount;
            FSLogger.Debug($"allTVPlusChannelsInDB: {allTVPlusChannelsInDB}");
        }

        private bool GetVirtualServiceCount(bool remembered, ref int serviceCount)
        {
            // Set to -1 (unknown) before querying, so on every failure path the caller receives -1
            // and not its own initial value.
            serviceCount = -1;

            try
            {
                int ret = 0;
                int count = 0;
                // The query runs inside FSTimeoutCall with a 5000 ms limit. ret and count are
                // captured by the lambda and read afterwards.
                bool timeoutRet = FSTimeoutCall.Run<object>(_ =>
                {
                    using (IService tvServiceApi = TVServiceAPI.Instance().CreateService())
                    {
                        CriteriaHelper criteriaHelper = new CriteriaHelper();
                        criteriaHelper.Where(CriteriaField.SERVICE_TYPE, (int)ServiceType.TV_PLUS_VIRTUAL_TV);
                        // When remembered is false, the count covers every TV Plus virtual TV
                        // service.
                        if (remembered)
                        {
                            criteriaHelper.Where(CriteriaField.REMEMBERED, remembered);
                        }
                        criteriaHelper.Fetch(SearchRetFormatField.SERVICE_COUNT);
                        using (new CheckTime("IService::GetServiceCount"))
                        {
                            ret = tvServiceApi.GetServiceCount(criteriaHelper, ref count);
                        }
                    }
                }, null, 5000, "GetVirtualServiceCount");
                // A negative return code or a timeout counts as failure, and serviceCount stays
                // -1.
                if (ret < 0 || !timeoutRet)
                {
                    count = 0;
                    FSLogger.ErrorC("Fail to GetServiceCount. ret: %d1, timeoutRet: %s1", ret, 9999999L, 9999999L, 9999999L, 9999999L, timeoutRet ? "T" : "F");
                    return false;
                }
                serviceCount = count;
                FSLogger.ErrorC("TVPlus(remembered: %s1) serviceCount[%d1]", serviceCount, 9999999L, 9999999L, 9999999L, 9999999L, remembered ? "T" : "F");
            }
            catch (Exception e)
            {
                // Exceptions are logged and reported as false, with serviceCount still -1.
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }
    }
}
