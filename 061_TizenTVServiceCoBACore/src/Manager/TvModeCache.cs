/*
 * Keeps the current broadcast TV mode (antenna mode plus service mode) read from the TV service,
 * and a separate live TV mode that is saved to a data file. The constructor loads the saved live
 * TV mode and then subscribes to PAT and frequency-change signals on a parallel task. Each of
 * those signals clears the current mode and starts a background thread that re-reads it. After
 * each successful read, UpdateLivetvTvMode may replace the live TV mode and save it. tvModeLock
 * guards both cached fields, and cacheLock serialises file access; the file methods take cacheLock
 * before tvModeLock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Common;
using Tizen.TV.Service.CoBA.Common;
using SignalSubscriber = Tizen.TV.Service.CoBA.Core.Manager.TVSSignalSubscriber;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class TvModeCache : Singleton<TvModeCache>, ITvsSignalListener
    {
        /// <summary>
        /// File name appended to DB.PATH_DATA. The file holds two lines: the integer antenna mode,
        /// then the integer service mode.
        /// </summary>
        const string LIVETV_TVMODE_CACHE = ".livetvTvModeCache";

        /// <summary>
        /// Null means not read yet, cleared by a signal, or the last read failed; the getters treat
        /// null as a cue to refresh.
        /// </summary>
        TvMode tvModeCache = null;
        /// <summary>
        /// Signals do not clear this field. It changes only when a new mode has tuned services, so
        /// it keeps the last mode that had channels. It is null when the file could not be loaded.
        /// </summary>
        TvMode livetvTvModeCache = null;

        object cacheLock = new object();
        object tvModeLock = new object();

        /// <summary>
        /// The saved mode is loaded first so GetLivetvTvMode has a value before any refresh.
        /// Subscribing on a parallel task keeps construction from waiting on the signal subscriber.
        /// </summary>
        TvModeCache()
            : base()
        {
            LoadLivetvTvModeCache();

            FSParallelThread.Task(
                (object o) =>
                {
                    SignalSubscriber.GetInstance().Subscribe(SignalType.SIGNAL_PSI_TABLE_PAT);
                    SignalSubscriber.GetInstance().Subscribe(SignalType.SIGNAL_FE_FREQUENCY_CHANGED);
                    FSLogger.DebugC("Subscribed");
                    return null;
                });
        }

        ~TvModeCache()
        {
        }

        /// <summary>
        /// Refreshes lazily, then hands out a copy so callers cannot change the cached instance.
        /// </summary>
        public bool GetTvMode(out TvMode tvMode)
        {
            lock (tvModeLock)
            {
                if (tvModeCache == null)
                {
                    UpdateTvMode();
                }

                // tvModeCache can still be null here if UpdateTvMode timed out or threw, so no
                // copy is made in that case.
                tvMode = tvModeCache != null ? new TvMode(tvModeCache) : null;
            }

            // The copy is null when the refresh failed, so this reports false in that case.
            return tvMode != null;
        }

        /// <summary>
        /// Prefers the live TV mode and falls back to a copy of the current mode. A refresh
        /// triggered here can itself replace the live TV mode before it is read.
        /// </summary>
        internal bool GetLivetvTvMode(out TvMode tvMode)
        {
            lock (tvModeLock)
            {
                if (tvModeCache == null)
                {
                    UpdateTvMode();
                }

                if (livetvTvModeCache != null)
                    tvMode = new TvMode(livetvTvModeCache);
                else 
                    tvMode = tvModeCache != null ? new TvMode(tvModeCache) : null;

            }

            return tvMode != null;
        }

        /// <summary>
        /// C# locks are re-entrant, so the getters can call this while they already hold
        /// tvModeLock.
        /// </summary>
        private void UpdateTvMode()
        {
            lock (tvModeLock)
            {
                // The signal thread and a reader can both ask for a refresh. Whichever gets the
                // lock second finds the cache filled and returns without calling the service.
                if (tvModeCache != null)
                {
                    FSLogger.ErrorC("tvModeCache is alreayd upated. [%s1, %s2]", FSLogger.GetEnumName(tvModeCache.antennaMode), FSLogger.GetEnumName(tvModeCache.serviceMode));
                    return;
                }

                try
                {
                    TvMode tvsTvMode = new TvMode();
                    // tvsTvMode is filled inside the timed call. On a false result the cache stays
                    // null, so the next getter retries.
                    bool isSuccess = FSTimeoutCall.Run(
                        (object o) =>
                        {
                            using (var serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Broadcast))
                            {
                                using (new CheckTime("IServiceNavigation::GetTvMode"))
                                    serviceNavigation.GetTvMode(tvsTvMode);
                            }
                        }, null);

                    if (isSuccess == false)
                    {
                        FSLogger.ErrorC("GetTvMode timeout");
                        return;
                    }

                    // The cache is set only after a successful call, never to a partly filled
                    // mode.
                    tvModeCache = tvsTvMode;

                    FSLogger.ErrorC("Update currentTvMode : [%s1, %s2]", FSLogger.GetEnumName(tvModeCache.antennaMode), FSLogger.GetEnumName(tvModeCache.serviceMode));

                    // This runs while tvModeLock is still held, so readers also wait through the
                    // timed service-count query in UpdateLivetvTvMode.
                    UpdateLivetvTvMode(tvsTvMode);
                }
                catch (Exception x)
                {
                    FSLogger.Exception(x);
                }
            }
        }

        /// <summary>
        /// Both signals are handled the same way; any other signal is ignored.
        /// </summary>
        public void OnTvsSignalReceived(SignalType signal)
        {
            switch (signal)
            {
                case SignalType.SIGNAL_PSI_TABLE_PAT:
                case SignalType.SIGNAL_FE_FREQUENCY_CHANGED:
                    FSLogger.DebugC("Reset TvMode cahce : %s1", FSLogger.GetEnumName(signal));
                    lock (tvModeLock)
                    {
                        // Clearing first makes any reader that arrives before the thread runs
                        // refresh on its own instead of returning the old mode.
                        tvModeCache = null;
                    }

                    // A background thread does not keep the process alive. If a reader has already
                    // refreshed, the thread's UpdateTvMode returns at the already-updated check.
                    Thread thread = new Thread(() =>
                    {
                        FSThread.SetName("UpdateTvMode");
                        UpdateTvMode();
                    });
                    thread.IsBackground = true;
                    thread.Start();

                    break;
            }
        }

        /// <summary>
        /// Decides whether a freshly read mode becomes the live TV mode, based on whether it has
        /// tuned services, and saves it on success. Exceptions are logged and leave the live mode
        /// unchanged.
        /// </summary>
        private void UpdateLivetvTvMode(TvMode tvsTvMode)
        {
            try
            {
                if (tvsTvMode == null)
                {
                    FSLogger.ErrorC("tvsTvMode is null");
                    return;
                }

                // Modes that TVKeyManager reports for its channel list never become the live TV
                // mode.
                if (Singleton<TVKeyManager>.GetInstance().CheckTVKeyChannelList(tvsTvMode))
                {
                    FSLogger.InfoC("Do not update livetv tvmode. It is tvkey tvmode (%s1, %s2)", FSLogger.GetEnumName(tvsTvMode.antennaMode), FSLogger.GetEnumName(tvsTvMode.serviceMode));
                    return;
                }

                if (livetvTvModeCache != null && livetvTvModeCache == tvsTvMode)
                {
                    FSLogger.InfoC("No need to update livetv tvmode. It is same (%s1, %s2)", FSLogger.GetEnumName(livetvTvModeCache.antennaMode), FSLogger.GetEnumName(livetvTvModeCache.serviceMode));
                    return;
                }

                int ret = 0;
                int count = 0;
                bool isSuccess = FSTimeoutCall.Run(
                                (object o) =>
                                {
                                    using (var serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Broadcast))
                                    {
                                        // Antenna mode becomes the canonical TV types to count.
                                        // Satellite adds no radio type, and any other antenna mode
                                        // leaves the list empty.
                                        List<int> navigationTvTypes = new List<int>();
                                        switch (tvsTvMode.antennaMode)
                                        {
                                            case AntennaMode.TERRESTRIAL:
                                                navigationTvTypes.Add((int)CanonicalTvType.TERRESTRIAL);
                                                navigationTvTypes.Add((int)CanonicalTvType.TERRESTRIAL_RADIO);
                                                break;
                                            case AntennaMode.CABLE:
                                                navigationTvTypes.Add((int)CanonicalTvType.CABLE);
                                                navigationTvTypes.Add((int)CanonicalTvType.CABLE_RADIO);
                                                break;
                                            case AntennaMode.SATELLITE:
                                                navigationTvTypes.Add((int)CanonicalTvType.SATELLITE);
                                                break;
                                        }

                                        var criteria = new CriteriaHelper();
                                        criteria.WhereIn(1, navigationTvTypes);
                                        criteria.WhereNot(1, 9);
                                        criteria.Fetch(12);
                                        using (new CheckTime("GetNavigationCriteria"))
                                            NavigationModeHelper.GetNavigationCriteria(NavigationMode.TUNED_ONLY, ref criteria, NavigationSortMode.LOGICAL_NUMBER_ORDER);

                                        // Only antenna and service mode are copied into the query
                                        // mode.
                                        TvMode queryTvMode = new TvMode();
                                        queryTvMode.antennaMode = tvsTvMode.antennaMode;
                                        queryTvMode.serviceMode = tvsTvMode.serviceMode;

                                        using (new CheckTime("IServiceNavigation::GetServiceCount with tvMode"))
                                            ret = serviceNavigation.GetServiceCount(criteria, ref count, queryTvMode);
                                    }
                                    FSLogger.InfoC("[AntennaMode %s1, ServieMode %s2] Count %d1", FSLogger.GetEnumName(tvsTvMode.antennaMode), FSLogger.GetEnumName(tvsTvMode.serviceMode), count);
                                }, null);

                // A failure is only logged. count starts at 0, so if the call never set it the
                // check below keeps the previous live mode.
                if (ret == -1 || isSuccess == false)
                {
                    FSLogger.ErrorC("Failed GetServiceCount : %d1", ret);
                }

                // For example, if a new cable mode has 0 tuned services, a satellite mode loaded
                // from the file stays as the live TV mode.
                if (count != 0)
                {
                    lock (tvModeLock)
                    {
                        // This is the same instance as tvModeCache. That is safe only because both
                        // getters return copies.
                        livetvTvModeCache = tvsTvMode;
                        FSLogger.ErrorC("Update livetvTvMode : [%s1, %s2]", FSLogger.GetEnumName(livetvTvModeCache.antennaMode), FSLogger.GetEnumName(livetvTvModeCache.serviceMode));
                    }

                    // Saving on a parallel task keeps file I/O out of tvModeLock. SaveCache reads
                    // livetvTvModeCache when it runs, so it writes whatever value is current at
                    // that moment.
                    FSParallelThread.Task(
                    (object o) =>
                    {
                        try
                        {
                            using (new CheckTime("Save TV Mode Cache"))
                                SaveCache();
                        }
                        catch (Exception x)
                        {
                            FSLogger.Exception(x);
                        }

                        return null;
                    });
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Parses the two integer lines with the invariant culture. Any failure, such as a missing
        /// file or a bad number, is logged and sets the live mode to null, so GetLivetvTvMode falls
        /// back to the current mode.
        /// </summary>
        private void LoadLivetvTvModeCache()
        {
            try
            {
                lock (cacheLock)
                {
                    using (FSStreamReader fsReader = new FSStreamReader(DB.PATH_DATA + LIVETV_TVMODE_CACHE))
                    {
                        lock (tvModeLock)
                        {
                            livetvTvModeCache = new TvMode(
                                (AntennaMode)int.Parse(fsReader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture),
                                (ServiceMode)int.Parse(fsReader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture)
                                );
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);

                lock (tvModeLock)
                {
                    livetvTvModeCache = null;
                }
            }
        }

        /// <summary>
        /// Writes antenna mode then service mode as integers, the order LoadLivetvTvModeCache reads
        /// back. A failure is only logged, and the in-memory value is kept.
        /// </summary>
        private void SaveCache()
        {
            try
            {
                lock (cacheLock)
                {
                    using (FSStreamWriter fsWriter = new FSStreamWriter(DB.PATH_DATA + LIVETV_TVMODE_CACHE))
                    {
                        lock (tvModeLock)
                        {
                            fsWriter.WriteLine(((int)livetvTvModeCache.antennaMode).ToString());
                            fsWriter.WriteLine(((int)livetvTvModeCache.serviceMode).ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't save livetv tvmode cache. Exception %s1", e.Message);
            }
        }
    }
}
