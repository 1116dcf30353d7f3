/*
 * Keeps an in-memory map from each source to its MBR activity entries, backed by a JSON file under
 * DB.PATH_DATA. The constructor starts a background thread. When MBR is supported, that thread
 * first loads the file, rebuilding from the MBR service if the file can't be read or parsed. It
 * then rebuilds again if the service-ready wait succeeds. A build fetches activity info, groups
 * entries by source into a fresh dictionary, swaps it in under autolock and writes it to the file.
 * Get returns whatever map is current at the time.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Mbr;

namespace Tizen.TV.Service.CoBA.Core.Manager;

class MbrCache
{
    /// <summary>
    /// Static, so it is shared by every instance; it serializes reads and writes of the cache file,
    /// separately from autolock, which guards only the cache reference.
    /// </summary>
    static readonly object filelock = new object();
    const string MBR_CACHE_FILE = ".mbrCache";

    /// <summary>
    /// Replaced as a whole by sm_Load and m_Build rather than edited in place, so a reader under
    /// autolock sees either the old map or the new one.
    /// </summary>
    Dictionary<SourceType, List<MbrCacheEntry>> cache = new Dictionary<SourceType, List<MbrCacheEntry>>();
    /// <summary>
    /// Wraps the map so the JSON has a top-level data property; a file that deserializes with data
    /// left null is treated as invalid and triggers a rebuild.
    /// </summary>
    class MbrCacheFile
    {
        public Dictionary<SourceType, List<MbrCacheEntry>> data { get; set; } = null;
    }

    private readonly object autolock = new object();
    /// <summary>
    /// Serializes calls to the public Build; m_Init and sm_Load call m_Build directly without
    /// taking it.
    /// </summary>
    private readonly object buildlock = new object();

    /// <summary>
    /// Returns at once while loading runs on the new thread, so until that finishes Get returns
    /// null for every source.
    /// </summary>
    public MbrCache()
    {
        Thread thr = new Thread((object unused) => m_Init());
        thr.Start();
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, or null when the source has no entry or the
    /// lookup throws.
    /// </summary>
    public List<MbrCacheEntry> Get(SourceType source)
    {
        List<MbrCacheEntry> list = null;
        using (new CheckTime("MbrCache.Get", "Get"))
        {
            try
            {
                lock (autolock)
                {
                    if (cache.ContainsKey(source))
                    {
                        list = cache[source];
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
        return list;
    }

    /// <summary>
    /// Runs on the background thread. Loading comes before the service-ready wait, so Get can serve
    /// the saved file while the service is still starting. If MBR is unsupported, the cache stays
    /// empty.
    /// </summary>
    private void m_Init()
    {
        FSThread.SetName("FSMbrCache");

        var supported = Mbr.IsSupported();
        FSLogger.DebugC(@"Mbr.IsSupported %s1", supported ? "T" : "F");

        if (!supported)
        {
            return;
        }

        FSLogger.DebugC("Init.Load");
        sm_Load();

        // When the wait reports false, the cache keeps what sm_Load produced.
        if (ServiceReadyChecker.WaitServiceReady("/run/user/5001/mbr_service_ready", 0L))
        {
            FSLogger.DebugC("Init.Build");
            m_Build();
        }
        else
        {
            FSLogger.DebugC("MBR Service isn't ready. Cache will be updated by MessageServiceReady event later.");
        }

        FSLogger.DebugC("Init.Done");
    }

    public void Build()
    {
        lock (buildlock)
        {
            m_Build();
        }
    }

    /// <summary>
    /// On any exception the swap and the Save are skipped, so both the cache and the file keep
    /// their previous contents.
    /// </summary>
    private void m_Build()
    {
        using (new CheckTime("MbrCache.Build", "m_Build"))
        {
            try
            {
                Dictionary<SourceType, List<MbrCacheEntry>> tmp_data = new Dictionary<SourceType, List<MbrCacheEntry>>();

                ActivityInfo activity_info = GetMbrActivityInfo();

                // When the activity info is null or the call timed out, the cache and the file
                // are left as they are.
                if (activity_info == null)
                {
                    FSLogger.ErrorC("No MBR activity info. Keep current cache.");
                    return;
                }
                if (activity_info != null)
                {
                    foreach (var unit in activity_info.activityInfoUnit)
                    {
                        if (unit == null)
                        {
                            FSLogger.DebugC("no activity info");
                            continue;
                        }
                        MbrCacheEntry entry = new MbrCacheEntry();
                        SourceType source = SourceType.Undefined;

                        // A videoSource of -5 counts as MultiView_IPTV only together with
                        // PlayInPip; every other unit, including -5 in another mode, is cast
                        // straight from its integer, so videoSource 3 becomes (SourceType)3.
                        if (unit.videoSource == -5 && unit.activityMode == MbrActivityMode.PlayInPip)
                        {
                            source = SourceType.MultiView_IPTV;
                        }
                        else
                        {
                            source = (SourceType)unit.videoSource;
                        }

                        FSLogger.InfoC("Add MBR Activity: %s1", FSLogger.GetEnumName(source));
                        FSLogger.InfoC("  - %s1 / %s2 / %s3", unit.activityName, FSLogger.GetEnumName(unit.activityIndex), FSLogger.GetEnumName(unit.activityMode));
                        FSLogger.InfoC("  - %s1 / %s2, %s3 / %s4", FSLogger.GetEnumName(unit.firstDeviceType), unit.firstBrand, FSLogger.GetEnumName(unit.secondDeviceType), unit.secondBrand);
                        entry.ActivityIndex = (int)unit.activityIndex;
                        entry.ActivityName = unit.activityName;

                        // These four multi-view modes take the key map of the second device; any
                        // other mode takes the first device's map.
                        if (unit.activityMode == MbrActivityMode.PlayInMultiViewPip ||
                            unit.activityMode == MbrActivityMode.PlayInMultiViewPop ||
                            unit.activityMode == MbrActivityMode.PlayInMultiViewFullScreen ||
                            unit.activityMode == MbrActivityMode.PlayInMultiViewPopAsPrimeSource)
                        {
                            FSLogger.InfoC("Use supportedKeyMapForSecond");
                            entry.SupportedKeyMap = unit.supportedKeyMapForSecond;
                        }
                        else
                        {
                            FSLogger.InfoC("Use supportedKeyMapForFirst");
                            entry.SupportedKeyMap = unit.supportedKeyMapForFirst;
                        }

                        // Several activities for the same source accumulate in one list, in the
                        // order the MBR service returned them.
                        if (!tmp_data.ContainsKey(source))
                        {
                            tmp_data.Add(source, new List<MbrCacheEntry>());
                        }
                        tmp_data[source].Add(entry);

                        FSLogger.ErrorC("Add MBR Activity: %s1/%s2 - %s3 - %s4", FSLogger.GetEnumName(source), FSLogger.GetEnumName(unit.activityIndex), FSLogger.GetEnumName(unit.activityMode), entry.ActivityName);
                        FSLogger.ErrorC("Add MBR Activity: => %s1, %s2", FSLogger.GetEnumName(unit.firstDeviceType), FSLogger.GetEnumName(unit.secondDeviceType));
                    }
                }
                // Only the reference swap is locked, so Get waits for the assignment but not for
                // the build.
                lock (autolock)
                {
                    cache = tmp_data;
                }

                // Runs after the swap so the file matches the map just published.
                Save();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }

    private void sm_Load()
    {
        using (new CheckTime("MbrCache.Load", "sm_Load"))
        {
            bool rebuild = false;
            try
            {
                string str;
                lock (filelock)
                {
                    using (FSStreamReader fs = new FSStreamReader(DB.PATH_DATA + MBR_CACHE_FILE))
                    {
                        str = fs.ReadToEnd();
                    }
                }

                // A read failure, an unparsable file or a null data property all lead to a
                // rebuild; only a successful load returns early.
                MbrCacheFile file = JsonMap.Deserialize<MbrCacheFile>(str);
                if (file == null || file.data == null)
                {
                    FSLogger.ErrorC("Invalid cache data. => rebuild cache.");
                    rebuild = true;
                }
                else
                {
                    foreach (KeyValuePair<SourceType, List<MbrCacheEntry>> data in file.data)
                    {
                        FSLogger.DebugC("Loaded Entry : %s1", FSLogger.GetEnumName(data.Key));
                    }

                    lock (autolock)
                    {
                        cache = file.data;
                    }

                    return;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't read mbr cache file. Exception:%s1", e.Message);
                rebuild = true;
            }

            // This rebuild can run ahead of the one m_Init starts after the service-ready wait, so
            // a failed load can trigger two builds.
            if (rebuild)
            {
                m_Build();
            }
        }
    }

    /// <summary>
    /// Reads the cache reference under autolock, then writes it under filelock, so Get is not held
    /// up by file I/O.
    /// </summary>
    public void Save()
    {
        using (new CheckTime("MbrCache.Save", "Save"))
        {
            try
            {
                MbrCacheFile file = new MbrCacheFile();
                lock (autolock)
                {
                    file.data = cache;
                }

                lock (filelock)
                {
                    using (FSStreamWriter fs = new FSStreamWriter(DB.PATH_DATA + MBR_CACHE_FILE))
                    {
                        fs.WriteLine(JsonMap.Serialize(file));
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't Save mbr cache file. Exception:%s1", e.Message);
            }
        }
    }


    private ActivityInfo GetMbrActivityInfo()
    {
        ActivityInfo info = null;
        bool ret;
        try
        {
            // The lambda writes info through the closure. If Run reports false, info is forced
            // back to null, so m_Build keeps the current cache.
            ret = FSTimeoutCall.Run<object>((o) =>
            {
                Mbr.GetActivityInfo(out info);
            }, null, 5000);
            if (!ret)
            {
                FSLogger.ErrorC("Timeout MBR GetActivityInfo");
                info = null;
            }
        }
        catch (Exception)
        {
            FSLogger.DebugC("FAILED to get MBR Activity Info");
        }
        return info;
    }
}

/// <summary>
/// Carries a state event type plus the new and previous source, each starting as its undefined
/// value until the sender sets it.
/// </summary>
public class MbrStateChangedEventArgs : EventArgs
{
    public MbrStateEvent EventType = MbrStateEvent.UNDEFINED;
    public SourceType Source = SourceType.Undefined;
    public SourceType OldSource = SourceType.Undefined;
}
