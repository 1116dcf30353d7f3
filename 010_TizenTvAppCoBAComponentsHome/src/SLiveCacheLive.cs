/*
 * Keeps an in-memory map of live TV channels for the current MSO source, backed by a JSON file in
 * the data directory. On construction a thread loads the saved file, publishes it and notifies the
 * callback, then waits 120 seconds and starts a background sync. A sync asks the Hybridcast live
 * API for featured and then tunable channels, builds a fresh cache object, swaps the Cache
 * reference in one assignment, notifies the callback and saves the file. Readers copy the Cache
 * reference into a local first, so each lookup works against one cache object even if a sync
 * replaces it meanwhile. SyncCache lets only one sync thread run at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Serialization;
using System.Threading;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Slive live channel cache class
    /// </summary>
    public class SLiveCacheLive
    {
        /// <summary>
        /// Appended to DB.PATH_DATA and shared by Load and Save, so the file holds whatever
        /// JsonMap.Serialize writes and must stay readable by LiveTVUtil.DeserializeJson.
        /// </summary>
        private const string SLIVE_LIVE_CACHE_FILE = ".sliveLiveChannelCache";
        /// <summary>
        /// Milliseconds, as Thread.Sleep expects.
        /// </summary>
        private const int CACHE_SYNC_AFTER_COLDBOOT = 120 * 1000; // 120 secs
        /// <summary>
        /// Replaced as a whole by Load and Sync rather than edited in place; lookups read whichever
        /// object is current.
        /// </summary>
        private SLiveChannelCache Cache = null;
        /// <summary>
        /// Non-null while a sync thread exists; it is tested and set under SyncLock and cleared by
        /// the thread itself once Sync returns.
        /// </summary>
        private Thread CacheSyncThread = null;
        public delegate void DelegateSLiveCacheUpdated(HybridcastEvent ev);
        /// <summary>
        /// Invoked with SLIVE_CACHE_UPDATED after a Load that reads the file and after a completed
        /// Sync, on the loader or sync thread rather than the caller's.
        /// </summary>
        private DelegateSLiveCacheUpdated CacheUpdateCallback = null;

        /// <summary>
        /// Guards only the test-and-start of CacheSyncThread in SyncCache.
        /// </summary>
        private readonly object SyncLock = new object(); // To sync uninterrupted and parallel execution of Live-TV functions, Used by multiple Threads

        /// <summary>
        /// constructor
        /// </summary>
        public SLiveCacheLive(DelegateSLiveCacheUpdated callback)
        {
            // Assigned before the loader thread starts so that Load can already notify the
            // callback.
            this.CacheUpdateCallback = callback;
            // Until Load replaces it, lookups run against this empty cache.
            this.Cache = new SLiveChannelCache();
            // IsBackground is left at its default, so this is a foreground thread and includes the
            // 120-second wait.
            new Thread(InitCacheThreadFunc).Start();
        }

        public List<String> GetChannelList(SourceType source)
        {
            // One local reference keeps the source check and the key enumeration on the same cache
            // object.
            SLiveChannelCache cache = Cache;
            // A different source returns null; a matching source with no entries returns an empty
            // list.
            if (source != cache.MSOSource)
            {
                return null;
            }
            // A new list, so changes made by the caller do not touch the cache's keys.
            List<String> chList = new List<String>();
            foreach (String key in cache.Entry.Keys)
            {
                chList.Add(key);
            }
            return chList;
        }

        public SLiveChannelInfo Get(SourceType source, string key)
        {
            SLiveChannelCache cache = Cache;
            // A wrong source and a missing key both give null. Keys are service ID strings for AIR
            // and "major-minor" strings otherwise, for example "7-1".
            if (source != cache.MSOSource || !cache.Entry.ContainsKey(key))
            {
                FSLogger.DebugC("%s1.%s2 is NOT FOUND.", s1: FSLogger.GetEnumName(source), s2: key);
                return null;
            }
            return cache.Entry[key];
        }

        public void SyncCache()
        {
            lock (SyncLock)
            {
                // A call made while a sync runs only logs; it does not queue a second sync.
                if (CacheSyncThread == null)
                {
                    CacheSyncThread = new Thread(SyncCacheThreadFunc);
                    // Background, so a running sync does not keep the process alive.
                    CacheSyncThread.IsBackground = true;
                    CacheSyncThread.Start();
                }
                else
                {
                    FSLogger.DebugC("CacheSyncThread is currently running.");
                }
            }
        }

        private void SyncCacheThreadFunc()
        {
            FSLogger.DebugC("Starting thread to sync Live Cache.");
            Sync();
            // Reached after every Sync, including early returns and exceptions, because Sync
            // catches its own errors.
            CacheSyncThread = null;
        }

        private void InitCacheThreadFunc()
        {
            FSLogger.DebugC("Starting thread to initialize Live Cache.");
            Load();
            // Load runs first so stored channels are available at once; the live sync follows
            // after the delay.
            Thread.Sleep(CACHE_SYNC_AFTER_COLDBOOT); // 120 secs
            SyncCache();
        }
        private void Sync()
        {
            using (CheckTime t = new CheckTime("SLiveCacheLive.Sync"))
            {
                 try
                {
                    FSLogger.DebugC("Trying to build Live Channel Cache from SLIVE-PROVIDER.");
                    // Built separately and published only at the end, so if the API is missing or
                    // an exception occurs the previous Cache stays in place.
                    SLiveChannelCache cache = new SLiveChannelCache();
                    ILive liveApi = HybridcastAPIFactory.GetLiveAPI();
                    IServiceFinder svcFinderApi = HybridcastAPIFactory.GetServiceFinderAPI();
                    // Only the live API is required; without the service finder, AIR channels get
                    // no key and are skipped.
                    if (liveApi == null)
                    {
                        FSLogger.ErrorC("Error!!! Failed to get Live API.");
                        return;
                    }
                    cache.MSOSource = SLiveUtil.GetMSOSource();
                    FSLogger.InfoC("Live Channel Cache [Current MSO Source]: %s1", s1: FSLogger.GetEnumName(cache.MSOSource));
                    
                    // Pass 0 reads featured channels and pass 1 tunable ones. Existing keys are
                    // not overwritten, so a channel in both lists keeps its featured attributes.
                    for (int i = 0; i < 2; i++)
                    {
                        List<LiveChannelAttribute> attrs = null;
                        if (i == 0)
                        {
                            liveApi.GetFeaturedChannels(LiveContentActivity.NONE, out attrs); // Featured 채널 목록 (슬라이드 채널 목록)
                        }
                        else
                        {
                            liveApi.GetTunableChannelList(LiveContentActivity.NONE, out attrs); // Tunable 채널 목록
                        }
                        // Logs -1 when the API returned no list.
                        FSLogger.InfoC("Live Channel Count: Iteration #%d1, %d2", d1: i, d2: attrs?.Count ?? -1);
                        if (attrs == null)
                        {
                            continue;
                        }
                        foreach (LiveChannelAttribute attr in attrs)
                        {
                            int major = attr.Major;
                            int minor = attr.Minor;
                            String key = null;

                            // For AIR the key is the service ID from the TV service data, and
                            // major and minor are taken from that service. A failed lookup leaves
                            // key null and the channel is dropped.
                            if (cache.MSOSource == SourceType.AIR)
                            {
                                if (svcFinderApi != null)
                                {
                                    try
                                    {
                                        ulong svcId;
                                        svcFinderApi.GetServiceIDByLiveChannel(LiveContentActivity.NONE, attr, out svcId);
                                        FSLogger.InfoC("GetServiceIDByLiveChannel IN [%s1], out [%d1]", d1: (long)svcId, s1: attr.ChannelName);
                                        // The numeric service ID is passed as its decimal string.
                                        Tizen.TV.Broadcast.TVService.Types.ServiceData svc = Singleton<TVServiceManager>.GetInstance().GetServiceData(svcId.ToString());
                                        if (svc != null)
                                        {
                                            major = svc.GetMajor();
                                            minor = svc.GetMinor();
                                            key = svc.GetServiceId().ToString();
                                        }
                                        else
                                        {
                                            FSLogger.ErrorC("Invalid serviceID %s1", s1: attr.ChannelName);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        FSLogger.ErrorC("Can't find serviceID by program source ID %s1", s1: attr.ProgramSourceID);
                                    }
                                }
                            }
                            else
                            {
                                // Major -1 is treated as missing and is parsed from ChannelNumber
                                // with invariant culture, so "12" gives 12. If parsing fails,
                                // major stays -1 and no key is made.
                                if (major == -1)
                                {
                                    try
                                    {
                                        major = Int32.Parse(attr.ChannelNumber, NumberStyles.Any, CultureInfo.InvariantCulture);
                                    }
                                    catch (Exception)
                                    {
                                        FSLogger.WarningC("Can't find major number attr.Major %d1, attr.ChannelNumber '%s1'", d1: attr.Major, s1: attr.ChannelNumber);
                                    }
                                }
                                if (major != -1)
                                {
                                    // For example, major 5 and minor 2 give the key "5-2".
                                    key = $"{major}-{minor}";
                                }
                            }
                            
                            FSLogger.ErrorC("Slive Cache Live Channel Key = %s1 / %d1-%d2", d1: major, d2: minor, s1: key);
                            DumpMsoChInfo(key, attr);
                            if (key == null)
                            {
                                FSLogger.ErrorC("Can't determine channel key.");
                                continue;
                            }

                            // For duplicate keys the first entry seen is kept.
                            if (!cache.Entry.ContainsKey(key))
                            {
                                SLiveChannelInfo info = new SLiveChannelInfo();
                                info.ChannelName = attr.ChannelName;
                                info.Major = major;
                                info.Minor = minor;
                                // Replaces the "%02d" placeholder in the icon URL with "89"; a
                                // null URL stays null.
                                info.IconUrl = attr.IconUrl?.Replace("%02d", "89");
                                info.ProgramSourceID = attr.ProgramSourceID;
                                cache.Entry.Add(key, info);
                            }
                            else
                            {
                                FSLogger.DebugC("channel %s1 is already added.", s1: key);
                            }
                        }
                    }
                    // A single reference assignment publishes the new cache; readers that already
                    // hold the old object finish with it.
                    Cache = cache;
                    FSLogger.InfoC("Live Channel Cache [Entry Count]: %d1", d1: Cache.Entry.Count);
                    foreach (KeyValuePair<string, SLiveChannelInfo> it in Cache.Entry)
                    {
                        DumpSLiveChInfo(it.Key, it.Value);
                    }
                    // Notifies listeners before saving, so they are told even if writing the file
                    // fails.
                    CacheUpdateCallback?.Invoke(HybridcastEvent.SLIVE_CACHE_UPDATED);
                    // Save serializes the Cache field, which now holds the object just built.
                    Save();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        private void Load()
        {
            using (CheckTime t = new CheckTime("SLiveCacheLive.Load"))
            {
                try
                {
                    SLiveChannelCache cache = null;
                    // A missing or unreadable file throws into the catch below, leaving the
                    // constructor's empty cache in place and skipping the callback.
                    using (FSStreamReader ifs = new FSStreamReader(DB.PATH_DATA + SLIVE_LIVE_CACHE_FILE))
                    {
                        String json = ifs.ReadToEnd();
                        cache = LiveTVUtil.DeserializeJson<SLiveChannelCache>(json);
                    }
                    // A null deserialization result is replaced by an empty cache, which is still
                    // published and announced.
                    if (cache == null)
                    {
                        cache = new SLiveChannelCache();
                    }
                    Cache = cache;
                    CacheUpdateCallback?.Invoke(HybridcastEvent.SLIVE_CACHE_UPDATED);
                    FSLogger.DebugC("Live Channel Cache [Current MSO Source]: %s1", s1: FSLogger.GetEnumName(Cache?.MSOSource));
                    FSLogger.DebugC("Live Channel Cache [Entry Count]: %d1", d1: Cache?.Entry.Count ?? -1);
                    foreach (KeyValuePair<string, SLiveChannelInfo> it in Cache?.Entry)
                    {
                        DumpSLiveChInfo(it.Key, it.Value);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Can't load slive cache file. Exception:%s1", s1: e.Message);
                }
            }
        }

        private void Save()
        {
            using (CheckTime t = new CheckTime("SLiveCacheLive.Save"))
            {
                try
                {
                    // Overwrites the file with the serialized Cache; a failure is only logged and
                    // leaves the in-memory cache unchanged.
                    using (FSStreamWriter stw = new FSStreamWriter(DB.PATH_DATA + SLIVE_LIVE_CACHE_FILE))
                    {
                        stw.WriteLine(JsonMap.Serialize(Cache));
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Can't save slive cache file. Exception:%s1", s1: e.Message);
                }
            }
        }
        /// <summary>
        /// Logs the raw attributes of each channel, including channels whose key is null and are
        /// then skipped.
        /// </summary>
        private static void DumpMsoChInfo(string key, LiveChannelAttribute chAttr)
        {
            FSLogger.DebugC("[Key] %s1", s1: key);
            FSLogger.DebugC("  - [ChannelName] %s1", s1: chAttr.ChannelName);
            FSLogger.DebugC("  - [ChannelNumber] %s1", s1: chAttr.ChannelNumber);
            FSLogger.DebugC("  - [Alias] %s1", s1: chAttr.Alias);
            FSLogger.DebugC("  - [DigitalFlag] %s1", s1: chAttr.DigitalFlag);
            FSLogger.DebugC("  - [DtvSystem] %s1", s1: chAttr.DtvSystem);
            FSLogger.DebugC("  - [Embed] %d1", d1: chAttr.Embed);
            FSLogger.DebugC("  - [Frequency] %s1", s1: chAttr.Frequency);
            FSLogger.DebugC("  - [GenreId] %s1", s1: chAttr.GenreId);
            FSLogger.DebugC("  - [GenreName] %s1", s1: chAttr.GenreName);
            FSLogger.DebugC("  - [IconUrl] %s1", s1: chAttr.IconUrl);
            FSLogger.DebugC("  - [Major] %d1", d1: chAttr.Major);
            FSLogger.DebugC("  - [Minor] %d1", d1: chAttr.Minor);
            FSLogger.DebugC("  - [Onid] %s1", s1: chAttr.Onid);
            FSLogger.DebugC("  - [ProgramSourceID] %s1", s1: chAttr.ProgramSourceID);
            FSLogger.DebugC("  - [Ptc] %s1", s1: chAttr.Ptc);
            FSLogger.DebugC("  - [QamFlag] %s1", s1: chAttr.QamFlag);
            FSLogger.DebugC("  - [Sid] %s1", s1: chAttr.Sid);
            FSLogger.DebugC("  - [Tsid] %s1", s1: chAttr.Tsid);
            FSLogger.DebugC("  - [UrlIndex] %s1", s1: chAttr.UrlIndex);
        }

        private static void DumpSLiveChInfo(string key, SLiveChannelInfo info)
        {
            // Sync does not assign ServiceID, so that value shows what the SLiveChannelInfo object
            // already held.
            FSLogger.DebugC("[Key] %s1   [Ch]   %d1-%d2 / SID:%s2/ %s3", d1: info.Major, d2: info.Minor, s1: key, s2: info.ServiceID, s3: info.ChannelName);
            FSLogger.DebugC("  - [ProgramSourceID]     %s1", s1: info.ProgramSourceID);
            FSLogger.DebugC("  - [IconUrl]     %s1", s1: info.IconUrl);
        }
    }
}
