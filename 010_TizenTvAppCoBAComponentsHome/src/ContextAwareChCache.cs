/*
 * Keeps a per-input-source list of context-aware channels, persisted as JSON in a data file and
 * refreshed from ContextAwareManager. The constructor loads the saved list from disk first, then
 * starts a background thread that runs Sync. Sync maps the TV source to context-aware source
 * types, fetches and filters the live list, and compares it with the cached one. Only when the
 * list differs is it saved, dumped to the log and handed to the update callback. cacheLock guards
 * most reads and writes of the shared Cache field.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Threading;
using Tizen.TV.ContextAware;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// One channel entry as it appears in the ChList array of the context-aware JSON and in the
    /// cache file. A ChMajor of 0 is treated as invalid and dropped by GetContextAwareChannels.
    /// Source is matched case-insensitively against names such as "CABLE" or "HDMI2".
    /// </summary>
    public class ContextAwareChannel
    {
        public int ChMajor { get; set; } = 0;
        public int ChMinor { get; set; } = -1;
        public string? ChName { get; set; } = null;
        public int IsDigital { get; set; } = 0;
        public string? ServiceID { get; set; } = null;
        public string? Source { get; set; } = null;
        public string? SrcType { get; set; } = null;
    }

    /// <summary>
    /// Top-level shape of the JSON string from ContextAwareManager.GetChannelList. A null Status or
    /// a Status of "Error" makes the fetch yield an empty list instead of ChList.
    /// </summary>
    public class ContextAwareResult
    {
        public List<ContextAwareChannel>? ChList { get; set; } = null;
        public string? Model { get; set; } = null;
        public string? Status { get; set; } = null;
    }

    public class ContextAwareChCache
    {
        /// <summary>
        /// The source name is appended to this prefix, so SOURCE_TV uses the file
        /// ".contextAwareCache.SOURCE_TV" under DB.PATH_DATA.
        /// </summary>
        private const string CACHE_FILE_PREFIX = ".contextAwareCache.";
        private SourceType Source = SourceType.SOURCE_EXTERNAL;
        private string? CacheFileName = null;
        /// <summary>
        /// Guards reads and replacements of Cache in Load, Save, Dump and IsCacheUpdated.
        /// </summary>
        Object cacheLock = new Object();

        private List<ContextAwareChannel>? Cache = null;

        private OnContextAwareCacheUpdated? updatedCallback = null;

        public ContextAwareChCache(SourceType source, OnContextAwareCacheUpdated callback)
        {
            // Starts as an empty list so GetChannelList returns a usable list even when Load
            // fails.
            Cache = new List<ContextAwareChannel>();

            Source = source;
            CacheFileName = CACHE_FILE_PREFIX + source.ToString();

            updatedCallback = callback;

            // Load runs synchronously, so callers see the saved list right away, before the fresh
            // fetch finishes.
            Load();

            // The fetch runs off the constructor's thread, and the callback is therefore invoked
            // on this background thread. It fires only when Sync reports a change.
            Thread thread = new Thread(() =>
            {
                bool isUpdated = Sync();

                if (isUpdated)
                {
                    updatedCallback(Source, Cache);
                }
            });

            thread.Start();
        }

        /// <summary>
        /// Returns the live list reference rather than a copy. A later Sync replaces the reference
        /// but does not change the list returned earlier.
        /// </summary>
        public List<ContextAwareChannel>? GetChannelList()
        {
            return Cache;
        }

        /// <summary>
        /// Returns true only when a fetch succeeded and its result differs from the cache. A failed
        /// fetch (null) leaves the cache and file untouched and returns false.
        /// </summary>
        public bool Sync()
        {
            FSLogger.DebugC("Sync ContextAware cache %s1 - BEGIN", s1: FSLogger.GetEnumName(Source));

            Tizen.TV.ContextAware.ContextAwareSrcType caSrcType;
            Tizen.TV.ContextAware.ContextAwareSrcExtType caExtSrcType;

            GetContextAwareSourceType(Source, out caSrcType, out caExtSrcType);

            // A successful fetch can be an empty list, for example when the Status is "Error".
            // That still counts as fresh data and replaces a non-empty cache.
            List<ContextAwareChannel>? freshCache = GetContextAwareChannels(caSrcType, caExtSrcType, ContextAwareModelType.POST_VERSION);

            if (freshCache == null)
            {
                FSLogger.DebugC("Sync ContextAware cache %s1 - FAILED", s1: FSLogger.GetEnumName(Source));

                return false;
            }

            bool isCacheUpdated = IsCacheUpdated(freshCache);

            if (isCacheUpdated)
            {
                FSLogger.DebugC("Cache is updated %s1", s1: FSLogger.GetEnumName(Source));

                // Save must come after the assignment so the file holds the new list.
                Cache = freshCache;
                Save();
                Dump();
            }

            FSLogger.DebugC("Sync ContextAware cache %s1/%s2 - DONE", s1: FSLogger.GetEnumName(Source), s2: (isCacheUpdated ? "T" : "F"));

            return isCacheUpdated;
        }

        /// <summary>
        /// Reads the whole cache file and deserializes it as a JSON list of channels. A missing or
        /// unreadable file is only logged and leaves Cache as it was. JSON that deserializes to
        /// null becomes an empty list.
        /// </summary>
        private void Load()
        {
            try
            {
                FSLogger.DebugC("ContextAwareCache.Load - Begin (%s1)", s1: FSLogger.GetEnumName(Source));

                List<ContextAwareChannel>? chCache = null;

                using (FSStreamReader fsr = new FSStreamReader(DB.PATH_DATA + CacheFileName!))
                {

                    string cache = fsr.ReadToEnd();
                    chCache = LiveTVUtil.DeserializeJson<List<ContextAwareChannel>>(cache);
                }

                if (chCache == null)
                {
                    chCache = new List<ContextAwareChannel>();
                }

                lock (cacheLock)
                {
                    Cache = chCache;
                }

                Dump();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't read context aware ch cache file. Exception:%s1", s1: e.Message);
            }
        }

        /// <summary>
        /// Overwrites the cache file with the current list serialized as a single JSON line. Errors
        /// are logged and swallowed, so a failed write does not stop Sync from reporting the
        /// update.
        /// </summary>
        private void Save()
        {
            try
            {
                FSLogger.DebugC("ContextAwareCache.Save - Begin (%s1)", s1: FSLogger.GetEnumName(Source));

                using (FSStreamWriter fsw = new FSStreamWriter(DB.PATH_DATA + CacheFileName!))
                {
                    lock (cacheLock)
                    {
                        fsw.WriteLine(JsonMap.Serialize(Cache));
                    }
                }

                FSLogger.DebugC("ContextAwareCache.Save - Done");
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't save context aware chcache file. Exception %s1", s1: e.Message);
            }
        }

        /// <summary>
        /// Logs every cached entry, but only in develop mode.
        /// </summary>
        private void Dump()
        {
            if (!FSSystemProperty.IsDevelopMode)
            {
                return;
            }

            if (Cache == null)
            {
                FSLogger.DebugC("Cache is null");
                return;
            }

            List<ContextAwareChannel>? dumpCache = new List<ContextAwareChannel>();

            lock (cacheLock)
            {
                // Takes only the reference under the lock. The loop below iterates that same list
                // object, not a snapshot.
                dumpCache = Cache;
            }

            FSLogger.InfoC("ContextAware Cache (%s1) : Entries (%d1)", dumpCache.Count, s1: FSLogger.GetEnumName(Source));
            foreach (var item in dumpCache)
            {
                FSLogger.DebugC("-     [%d1-%d2] %s1 (IsDigital : %d3, ServiceID : %s2, Source : %s3, SrcType : %s4)", item.ChMajor, item.ChMinor, item.IsDigital, s1: item.ChName, s2: item.ServiceID, s3: item.Source, s4: item.SrcType);
            }
        }

        /// <summary>
        /// Returns null only when an exception is thrown. A null result, a null Status, an "Error"
        /// Status or a missing ChList yields an empty list. Otherwise the list keeps only channels
        /// with a non-zero major number whose Source maps to the requested extended type.
        /// </summary>
        private List<ContextAwareChannel>? GetContextAwareChannels(ContextAwareSrcType srcType, ContextAwareSrcExtType extSrcType, ContextAwareModelType modelType)
        {
            FSLogger.InfoC("Try to get Channel List [%s1 - %s2 - %s3)", s1: FSLogger.GetEnumName(srcType), s2: FSLogger.GetEnumName(extSrcType), s3: FSLogger.GetEnumName(modelType));

            List<ContextAwareChannel>? chList = new List<ContextAwareChannel>();

            try
            {
                int result = 0;
                string channelList;
                // The source and model must be set before GetChannelList, which reads the channel
                // list for that selection.
                ContextAwareManager.SetSourceAndModel(srcType, modelType);
                ContextAwareManager.GetChannelList(out channelList, ref result);

                FSLogger.InfoC(channelList);
                FSLogger.DebugC("- [Channel Count] : %d1", result);

                var options = new JsonSerializerOptions()
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
                };

                ContextAwareResult? contextAwareResult = JsonMap.Deserialize<ContextAwareResult>(channelList, options);

                if (contextAwareResult == null)
                {
                    return chList;
                }

                if (contextAwareResult.Status == null)
                {
                    FSLogger.ErrorC("contextAwareResult.Status is null");
                    return chList;
                }

                FSLogger.DebugC("- [Model] : %s1", s1: contextAwareResult.Model);
                FSLogger.DebugC("- [Status] : %s1", s1: contextAwareResult.Status);

                if (contextAwareResult.ChList != null && !contextAwareResult.Status.Equals("Error"))
                {
                    foreach (var item in contextAwareResult.ChList)
                    {
                        if (item.ChMajor == 0)
                        {
                            FSLogger.InfoC("Invalid Major! %s1", s1: JsonMap.Serialize(item));
                            continue;
                        }

                        // A channel with a null Source makes ToUpperInvariant throw. The catch
                        // below then turns the whole fetch into a null result.
                        ContextAwareSrcExtType chExtSrcType = GetSourceExtType(item.Source!);

                        FSLogger.DebugC("[%s1 / %s2] %s3 == %s4 ? %s5", s1: item.ServiceID, s2: item.Source, s3: FSLogger.GetEnumName(chExtSrcType), s4: FSLogger.GetEnumName(extSrcType), s5: (chExtSrcType == extSrcType ? "T" : "F"));

                        // Example: with extSrcType SRC_EXT_CABLE, an entry whose Source is "cable"
                        // is kept. An entry with "Air" or an unrecognized string maps to
                        // SRC_EXT_AIR and is skipped.
                        if (chExtSrcType == extSrcType)
                        {
                            chList.Add(item);
                        }
                    }
                }

                return chList;
            }
            catch (Exception e)
            {
                // These two exception types are logged briefly. Any other exception is logged in
                // full, and both paths return null.
                if (e is InvalidOperationException || e is NotImplementedException)
                {
                    FSLogger.DebugC("FAILED to get Channel List.");
                }
                else
                {
                    FSLogger.Exception(e);
                }
            }
            return null;
        }

        /// <summary>
        /// Maps the TV input source to the pair of values the context-aware service expects. For
        /// the tuner, the extended type comes from the current antenna mode, and unknown modes fall
        /// back to cable. Sources that are neither tuner nor HDMI get SRC_QMDA_NON with cable.
        /// </summary>
        public static void GetContextAwareSourceType(SourceType source, out ContextAwareSrcType caSrcType, out ContextAwareSrcExtType caExtSrcType)
        {
            switch (source)
            {
                case SourceType.SOURCE_TV:
                    {
                        caSrcType = ContextAwareSrcType.SRC_TV;

                        AntennaMode mode = TVServiceManager.GetInstance().GetAntennaMode();

                        switch (mode)
                        {
                            case AntennaMode.AIR:
                                {
                                    caExtSrcType = ContextAwareSrcExtType.SRC_EXT_AIR;
                                    break;
                                }

                            case AntennaMode.CABLE:
                                {
                                    caExtSrcType = ContextAwareSrcExtType.SRC_EXT_CABLE;
                                    break;
                                }

                            case AntennaMode.SATELLITE:
                                {
                                    caExtSrcType = ContextAwareSrcExtType.SRC_EXT_SATELLITE;
                                    break;
                                }

                            default:
                                {
                                    caExtSrcType = ContextAwareSrcExtType.SRC_EXT_CABLE;
                                    break;
                                }
                        }
                        break;
                    }

                case SourceType.SOURCE_HDMI_1:
                case SourceType.SOURCE_HDMI_2:
                case SourceType.SOURCE_HDMI_3:
                case SourceType.SOURCE_HDMI_4:
                    {
                        caSrcType = ContextAwareSrcType.SRC_EXT_INPUT;

                        // Uses enum arithmetic. For SOURCE_HDMI_3 the offset is 2, giving
                        // SRC_EXT_INPUT_HDMI1 + 2. This yields the HDMI3 value only if both enums
                        // list HDMI1 to HDMI4 consecutively in the same order.
                        caExtSrcType = ContextAwareSrcExtType.SRC_EXT_INPUT_HDMI1 + (source - SourceType.SOURCE_HDMI_1);

                        break;
                    }

                case SourceType.SOURCE_HDMI_5:
                    {
                        caSrcType = ContextAwareSrcType.SRC_EXT_INPUT;
                        caExtSrcType = ContextAwareSrcExtType.SRC_EXT_INPUT_HDMI5;
                        break;
                    }

                case SourceType.SOURCE_HDMI_6:
                    {
                        caSrcType = ContextAwareSrcType.SRC_EXT_INPUT;
                        caExtSrcType = ContextAwareSrcExtType.SRC_EXT_INPUT_HDMI6;
                        break;
                    }

                default:
                    {
                        caSrcType = ContextAwareSrcType.SRC_QMDA_NON;
                        caExtSrcType = ContextAwareSrcExtType.SRC_EXT_CABLE;
                        break;
                    }
            }
            return;
        }

        /// <summary>
        /// Compares after ToUpperInvariant, so "hdmi1" and "HDMI1" both match. Any unrecognized
        /// name falls back to SRC_EXT_AIR, so such channels are kept only when the requested type
        /// is air.
        /// </summary>
        public static ContextAwareSrcExtType GetSourceExtType(string sourceExt)
        {
            switch (sourceExt.ToUpperInvariant())
            {
                case "AIR":
                    {
                        return ContextAwareSrcExtType.SRC_EXT_AIR;
                    }
                case "CABLE":
                    {
                        return ContextAwareSrcExtType.SRC_EXT_CABLE;
                    }
                case "SATELLITE":
                    {
                        return ContextAwareSrcExtType.SRC_EXT_SATELLITE;
                    }
                case "HDMI1":
                    {
                        return ContextAwareSrcExtType.SRC_EXT_INPUT_HDMI1;
                    }
                case "HDMI2":
                    {
                        return ContextAwareSrcExtType.SRC_EXT_INPUT_HDMI2;
                    }
                case "HDMI3":
                    {
                        return ContextAwareSrcExtType.SRC_EXT_INPUT_HDMI3;
                    }
                case "HDMI4":
                    {
                        return ContextAwareSrcExtType.SRC_EXT_INPUT_HDMI4;
                    }
                case "HDMI5":
                    {
                        return ContextAwareSrcExtType.SRC_EXT_INPUT_HDMI5;
                    }
                case "HDMI6":
                    {
                        return ContextAwareSrcExtType.SRC_EXT_INPUT_HDMI6;
                    }
                default:
                    {
                        return ContextAwareSrcExtType.SRC_EXT_AIR;
                    }
            }
        }

        /// <summary>
        /// Reports a change when there is no cache or the counts differ. Otherwise it compares the
        /// serialized JSON of both lists, which is order-sensitive: the same two channels in
        /// swapped order count as an update.
        /// </summary>
        private bool IsCacheUpdated(List<ContextAwareChannel> freshCache)
        {
            lock (cacheLock)
            {
                if (Cache == null)
                {
                    return true;
                }

                if (Cache.Count != freshCache.Count)
                {
                    return true;
                }

                using (new CheckTime(name: "Compare context aware channel list cache"))
                {
                    string thisItem = JsonMap.Serialize(Cache);
                    string freshItem = JsonMap.Serialize(freshCache);

                    return (thisItem != freshItem);
                }
            };
        }
    }
}
