using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// The TV service's service list held in memory for TVServiceManager: filled on Initialize and
    /// refreshed by SyncCache on a background thread; after each refresh the registered listeners
    /// hear the new counts on the event thread.
    /// </summary>
    internal class TVServiceCache
    {
        private readonly object cacheLock = new object();
        private List<ServiceData> services = new List<ServiceData>();
        private readonly List<IServiceListChangedListener> listeners = new List<IServiceListChangedListener>();
        private Thread syncThread = null;
        private bool syncAgain = false;
        private bool initialized = false;
        private bool finished = false;

        /// <summary>Set when the TV service reports a finished channel search.</summary>
        public bool IsChannelSearchDone { get; set; }

        /// <summary>True while a channel search is going on (searching leaves the list incomplete).</summary>
        public bool IsChannelSearchRunning { get; set; }

        /// <summary>Whether the list is read again when the TV service terminates.</summary>
        public bool SyncCahceInTermination { get; set; }

        /// <summary>A query for one channel type (All: no filter) and, when given, one service id.</summary>
        public static CriteriaHelper CreateTVSCriteria(ChannelType channelType, string serviceID = null)
        {
            CriteriaHelper criteria = new CriteriaHelper();
            if (channelType != ChannelType.All)
            {
                criteria.Where(FSEnum.ServiceData.CHANNEL_TYPE, (int)channelType);
            }

            if (!string.IsNullOrEmpty(serviceID) && ulong.TryParse(serviceID, out ulong id))
            {
                criteria.Where((int)ServiceDataTag.ServiceId, id);
            }

            return criteria;
        }

        public void Initialize()
        {
            lock (cacheLock)
            {
                finished = false;
            }
            Load();
            lock (cacheLock)
            {
                initialized = true;
            }
        }

        public void Finish()
        {
            lock (cacheLock)
            {
                finished = true;
                initialized = false;
                listeners.Clear();
            }
        }

        public bool UseCache()
        {
            lock (cacheLock)
            {
                return initialized;
            }
        }

        /// <summary>Reads the list again on a background thread; a request during a read runs one more read after it.</summary>
        public void SyncCache()
        {
            lock (cacheLock)
            {
                if (finished)
                {
                    return;
                }

                if (syncThread != null)
                {
                    syncAgain = true;
                    return;
                }

                syncThread = new Thread(SyncLoop) { IsBackground = true, Name = "TVSCache" };
                syncThread.Start();
            }
        }

        public bool IsTVSCacheThreadRunning()
        {
            lock (cacheLock)
            {
                return syncThread != null;
            }
        }

        public void RegisterEventHandler(IServiceListChangedListener handler)
        {
            lock (cacheLock)
            {
                if (handler != null && !listeners.Contains(handler))
                {
                    listeners.Add(handler);
                }
            }
        }

        public void UnregisterEventHandler(IServiceListChangedListener handler)
        {
            lock (cacheLock)
            {
                listeners.Remove(handler);
            }
        }

        public List<ServiceData> GetAllServiceData()
        {
            lock (cacheLock)
            {
                return new List<ServiceData>(services);
            }
        }

        /// <summary>The cached service with that id, or null.</summary>
        public ServiceData GetServiceData(string serviceID)
        {
            lock (cacheLock)
            {
                return services.Find(s => s.GetServiceId().ToString() == serviceID);
            }
        }

        public int GetRFChannelCount()
        {
            lock (cacheLock)
            {
                return services.FindAll(s => !IsVirtual(s)).Count;
            }
        }

        public int GetVirtualServiceCount()
        {
            lock (cacheLock)
            {
                return services.FindAll(IsVirtual).Count;
            }
        }

        /// <summary>The first cached service of the source (broadcast or TV Plus), or 0.</summary>
        public ulong GetFirstServiceIDFromCache(bool isSourceRF)
        {
            lock (cacheLock)
            {
                ServiceData first = services.Find(s => IsVirtual(s) != isSourceRF);
                return first == null ? 0 : first.GetServiceId();
            }
        }

        private static bool IsVirtual(ServiceData service)
        {
            ChannelType type = service.GetChannelType();
            return type == ChannelType.NETWORK_TVPLUS || type == ChannelType.WebProgramming;
        }

        private void SyncLoop()
        {
            FSThread.SetName("TVSCache");
            while (true)
            {
                Load();
                lock (cacheLock)
                {
                    if (!syncAgain || finished)
                    {
                        syncThread = null;
                        syncAgain = false;
                        return;
                    }
                    syncAgain = false;
                }
            }
        }

        private void Load()
        {
            List<ServiceData> list = new List<ServiceData>();
            try
            {
                using (var serviceNavi = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Normal))
                {
                    using (new CheckTime("TVServiceCache.Load"))
                    {
                        serviceNavi.GetServiceList(CreateTVSCriteria(ChannelType.All), list);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return;
            }

            List<IServiceListChangedListener> notifyList;
            ServiceListChangedEventArgs args;
            lock (cacheLock)
            {
                services = list;
                notifyList = new List<IServiceListChangedListener>(listeners);
                args = new ServiceListChangedEventArgs(list.Count, list.FindAll(s => !IsVirtual(s)).Count);
            }

            FSLogger.DebugC("TVServiceCache loaded %d1 services", list.Count);
            foreach (var listener in notifyList)
            {
                FSEventManager.Send((o) => listener.OnServiceListChanged(args));
            }
        }
    }
}
