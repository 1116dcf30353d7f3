/*
 * Keeps the list of section ids for the home screen's "Recent" row and rebuilds it on a background
 * thread whenever a relevant event arrives. The constructor registers with the event sources,
 * loads the last saved list from a cache file and starts a first build. Every listener funnels
 * into Rebuild, which restarts a short timer. OnTimer then starts BindLayer on a thread, and a
 * request that arrives while that thread runs sets a retry flag so one more pass follows.
 * BindLayer picks the sections from the disclaimer state and TV+ support, saves them to the cache
 * file, pushes preview keys and posts the callback. Three separate locks guard the section list,
 * the thread state and the cache file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// ON NOW
    /// </summary>
    public class CompCacheRecentRow : ComponentCache, IDisposable, IContentStatusListener, ITimer,
        IConfigIntListener, IConfigStrListener, IServiceListChangedListener, IDisclaimerChangedListener, IHybridcastEventListener
    {
        /// <summary>
        /// Delay handed to the rebuild timer; because each Rebuild restarts the timer, a burst of
        /// events closer together than this delay leads to a single build.
        /// </summary>
        private static readonly uint rebuildTimerDelay = 500;

        /// <summary>
        /// Nation country code that turns on the partial default layer (3 channels) in TV+
        /// countries; any other code turns it off.
        /// </summary>
        private const string COUNTRY_CODE_NORWAY = "NO";
        /// <summary>
        /// File name appended to DB.PATH_DATA for the cache that LoadRecentSectionCache reads and
        /// SaveRecentSectionCache writes.
        /// </summary>
        private const string RECENT_SECTION_CACHE = ".RecentSectionCache";

        /// <summary>
        /// Guards recentSections, which GetItems reads on the caller's thread while BindLayer
        /// rewrites it on the build thread.
        /// </summary>
        private readonly object recentSectionsLock = new object();
        private List<string> recentSections = new List<string>();
        /// <summary>
        /// Last seen TvPlusRecommendedNumber; only a change between zero and non-zero triggers a
        /// rebuild.
        /// </summary>
        private int numOfTvPlus = 0;

        private UpdateCallback callback = null;
        /// <summary>
        /// Created lazily by the first Rebuild and reused afterwards.
        /// </summary>
        private CSTimer rebuildTimer = null;
        /// <summary>
        /// Last seen live TV count, compared the same way: zero versus non-zero. AddDefaultLayer
        /// also refreshes it.
        /// </summary>
        private int numOfLiveTV = 0;
        /// <summary>
        /// Null until the country code has been read; then true only when the code equals
        /// COUNTRY_CODE_NORWAY.
        /// </summary>
        private bool? isPartialDefaultLayerSupported = null;
        private int numOfSTB = 0;
        /// <summary>
        /// Kept so that Dispose can unregister the same delegate instance it registered.
        /// </summary>
        private SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;
        /// <summary>
        /// Set by OnUpdate, then read and reset to None by BindLayer, which passes the read value
        /// to the callback.
        /// </summary>
        private OnNowUpdateReason updateReason = OnNowUpdateReason.None;
        /// <summary>
        /// Non-null while a BindLayer thread runs; read and written only under updateThreadLock
        /// together with retryFlag.
        /// </summary>
        private Thread updateThread = null;
        private readonly object updateThreadLock = new object();
        /// <summary>
        /// Set when a build is requested while one is already running, so BindLayer starts one more
        /// pass when it ends.
        /// </summary>
        private bool retryFlag = false;
        /// <summary>
        /// Null until the NationCountryCode listener is registered, then true; Dispose unregisters
        /// only in that case.
        /// </summary>
        private bool? vconfCountryCodeRegistered = null;
        private readonly object cacheFileLock = new object();

        /*
            [REQUIREMENT] job-preview-db-subscription
            Description : CoBA must watch the changes of preview DB
            Test Step
            1. Power on TV
            2. Check updating Recent Row according to preview db

            Requirement ID : TV-PreviewDB-02
        */
        public delegate void UpdateCallback(object obj);

        /// <summary>
        /// Registers every listener before the counts are read, so that later events are compared
        /// against values taken at start-up. The cache is loaded before the first build, so
        /// GetItems returns the last saved list until the build finishes.
        /// </summary>
        public CompCacheRecentRow(UpdateCallback callback)
        {
            FSLogger.DebugC("const");
            this.callback = callback;

            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);
            PreviewManager.GetInstance().RegisterContentStatusListener(this, PreviewManager.TVPLUS_FORYOU);
            PreviewManager.GetInstance().Update(PreviewManager.TVPLUS_FORYOU);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.TvPlusRecommendedNumber, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.RecommendedLayerState, this);
            Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(this);
            delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent);
            Singleton<HybridcastEventSubscriber>.GetInstance().Subscribe(HybridcastEvent.ServiceListChanged, this);
            Singleton<HybridcastEventSubscriber>.GetInstance().Subscribe(HybridcastEvent.NationCountryCodeChanged, this);

            // In a TV+ country this registers the country code listener and sets
            // isPartialDefaultLayerSupported from the current code.
            RegisterCountryCodeVconf();

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TvPlusRecommendedNumber, out numOfTvPlus);
            numOfLiveTV = Singleton<TVServiceManager>.GetInstance().GetRFChannelCount();
            /// Get cable box count because count of cable box is always 0 at boot time.
            numOfSTB = LiveTVUtil.GetCableBoxCount();

            LoadRecentSectionCache();
            // The first build runs straight away, without the rebuild timer, and notifies the
            // callback when done.
            StartBindLayerThread();
        }

        /// <summary>
        /// Clears the callback first, so a build still in flight reads null at invoke time and
        /// skips the call. The listeners are then unregistered roughly in reverse of the order the
        /// constructor registered them.
        /// </summary>
        public void Dispose()
        {
            FSLogger.DebugC();
            callback = null;

            Singleton<TVServiceManager>.GetInstance().UnregisterServiceListChangedHandler(this);
            PreviewManager.GetInstance().UnregisterContentStatusListener(this, PreviewManager.TVPLUS_FORYOU);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.TvPlusRecommendedNumber, this);
            Singleton<Disclaimer>.GetInstance().UnregisterEventHandler(this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.RecommendedLayerState, this);
            SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
            delegateSourceListChangedEvent = null;
            Singleton<HybridcastEventSubscriber>.GetInstance().Unsubscribe(HybridcastEvent.NationCountryCodeChanged, this);
            Singleton<HybridcastEventSubscriber>.GetInstance().Unsubscribe(HybridcastEvent.ServiceListChanged, this);

            // The country code listener is registered only in TV+ countries, so it is removed only
            // if RegisterCountryCodeVconf marked it registered.
            if (vconfCountryCodeRegistered != null && (bool)vconfCountryCodeRegistered)
            {
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.NationCountryCode, this);
            }
            // do not call its base class
            // because its base class Component is managed by caba.
        }

        /// <summary>
        /// Always returns true. The fixed "Recent" PIG layer id comes first, followed by a copy of
        /// the current sections taken under the lock, so a build running at the same time cannot
        /// change the array mid-copy.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            List<string> allSections = new List<string>();
            allSections.Add(Core.Component.ComponentID("s/livetv.pig_layer", "Recent"));
            lock (recentSectionsLock)
            {
                allSections.AddRange(recentSections);
            }
            foreach (string section in allSections)
            {
                FSLogger.DebugC("   [Add] %s1", section);
            }

            items = allSections.ToArray();
            return true;
        }

        /// <summary>
        /// Any id triggers a rebuild; only the TV+ for-you package marks the reason, which makes
        /// BindLayer push preview keys for recommended sections.
        /// </summary>
        public void OnUpdate(string id)
        {
            FSLogger.InfoC("id: %s1", id);
            if (id == PreviewManager.TVPLUS_FORYOU)
            {
                updateReason = OnNowUpdateReason.TVPlusPreviewUpdate;
            }
            Rebuild();
        }

        public void OnHybridcastEvent(HybridcastEventArgs args)
        {
            FSLogger.InfoC("Event Received [EVENT] %s1, param1: %d1, param2: %d2, param3: %d3", FSLogger.GetEnumName(args.EventName), args.param1, args.param2, args.param3);
            switch (args.EventName)
            {
                case HybridcastEvent.NationCountryCodeChanged:
                    // The country change may move the TV in or out of the TV+ set, so the listener
                    // is registered or removed before rebuilding.
                    RegisterCountryCodeVconf();
                    Rebuild();
                    break;
                case HybridcastEvent.ServiceListChanged:
                    // over-the-air channel update
                    Rebuild();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only TvPlusRecommendedNumber is handled; its new value is always stored, even when no
        /// rebuild is needed.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("OnChange : %s1/%d1", FSLogger.GetEnumName(key), changedValue);
            switch (key)
            {
                case FSConfigAdapter.IntKey.TvPlusRecommendedNumber:
                    // && binds tighter than ||, so this reads as "was on and is now off, or was
                    // off and is now on". For example 3→0 rebuilds, while 3→5 only stores 5.
                    if (numOfTvPlus > 0 && changedValue == 0 || numOfTvPlus == 0 && changedValue > 0)
                    {
                        Rebuild();
                    }
                    numOfTvPlus = changedValue;
                    break;
            }
        }

        /// <summary>
        /// In a TV+ country the count is tracked only while the partial default layer is on,
        /// because only then do default channels appear there. Elsewhere a zero/non-zero change
        /// decides between the setup layer and the default layer.
        /// </summary>
        public void OnServiceListChanged(ServiceListChangedEventArgs args)
        {
            FSLogger.DebugC("[%s1] OnServiceListChanged : numOfLiveTV(%d1), LiveTVServiceCount(%d2)", isPartialDefaultLayerSupported == true ? "T" : "F", numOfLiveTV, args.LiveTVServiceCount);

            if (HomeCommon.IsTVPlusSupportedCountry() == HomeCommon.TVPlusSupport.Success)
            {
                if (isPartialDefaultLayerSupported == true)
                {
                     if (numOfLiveTV > 0 && args.LiveTVServiceCount == 0 || numOfLiveTV == 0 && args.LiveTVServiceCount > 0)
                     {
                         Rebuild();
                     }
                     numOfLiveTV = args.LiveTVServiceCount;
                }
            }
            else
            {
                /// Because VSM removed default channel for TV+ supported countries
                if (numOfLiveTV > 0 && args.LiveTVServiceCount == 0 || numOfLiveTV == 0 && args.LiveTVServiceCount > 0)
                {
                    Rebuild();
                }
                numOfLiveTV = args.LiveTVServiceCount;
            }
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.InfoC("Vconf Changed [key = %s1] : [value = %s2]", FSLogger.GetEnumName(key), changedValue);
            switch (key)
            {
                case FSConfigAdapter.StrKey.NationCountryCode:
                    // The partial default layer is enabled by an exact match with the Norway code;
                    // every other value disables it.
                    var isDefaultChannelSupported = changedValue == COUNTRY_CODE_NORWAY;
                    FSLogger.InfoC("IsDefaultChannelSupported [%s1 -> %s2] changedValue[%s3]", isPartialDefaultLayerSupported == true ? "T" : "F",
                        isDefaultChannelSupported ? "T" : "F", changedValue);
                    // A rebuild happens only when support is first decided or actually flips, so
                    // repeated writes of the same code do nothing.
                    if (isPartialDefaultLayerSupported == null || isPartialDefaultLayerSupported != isDefaultChannelSupported)
                    {
                        isPartialDefaultLayerSupported = isDefaultChannelSupported;
                        Rebuild();
                    }
                    break;
                case FSConfigAdapter.StrKey.RecommendedLayerState:
                    Rebuild();
                    break;
            }
        }

        /// <summary>
        /// In a TV+ country this registers at most once, because the null check guards it, and
        /// reads the current code at once. Otherwise it removes an existing registration and clears
        /// the flag, so SetPartialDefaultSection reads the code again later.
        /// </summary>
        private void RegisterCountryCodeVconf()
        {
            if (HomeCommon.IsTVPlusSupportedCountry() == HomeCommon.TVPlusSupport.Success)
            {
                if (vconfCountryCodeRegistered == null)
                {
                    vconfCountryCodeRegistered = true;
                    FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.NationCountryCode, this);
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.NationCountryCode, out string countryCode);
                    isPartialDefaultLayerSupported = countryCode == COUNTRY_CODE_NORWAY;
                    FSLogger.InfoC("isPartialDefaultLayerSupported: %s1, (%s2)", isPartialDefaultLayerSupported == true ? "T" : "F", countryCode);
                }
            }
            else
            {
                if (vconfCountryCodeRegistered != null && (bool)vconfCountryCodeRegistered)
                {
                    isPartialDefaultLayerSupported = null;
                    FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.NationCountryCode, this);
                }
            }
        }

        /// <summary>
        /// A rebuild happens only when the cable box count crosses between zero and non-zero; the
        /// new count is always stored.
        /// </summary>
        private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            int stbCount = LiveTVUtil.GetCableBoxCount();
            FSLogger.DebugC("[%s1] OnSourceListChangedEvent : numOfSTB(%d1), STBCount(%d2)", isPartialDefaultLayerSupported == true ? "T" : "F", numOfSTB, stbCount);
            if (numOfSTB > 0 && stbCount == 0 || numOfSTB == 0 && stbCount > 0)
            {
                Rebuild();
            }
            numOfSTB = stbCount;
        }

        public void OnDisclaimerChanged(object arg)
        {
            FSLogger.ErrorC("OnDisclaimerChanged. Reload On Now");
            Rebuild();
        }

        /// <summary>
        /// Called by the rebuild timer after the delay; it only starts the build thread and returns
        /// false to the timer.
        /// </summary>
        public bool OnTimer()
        {
            StartBindLayerThread();
            return false;
        }

        /// <summary>
        /// Starts at most one build thread at a time. A request that arrives while a build runs
        /// only sets retryFlag, and BindLayer replays it once at the end, so several requests
        /// during one run collapse into a single extra pass.
        /// </summary>
        private void StartBindLayerThread()
        {
            FSLogger.InfoC();
            lock (updateThreadLock)
            {
                if (updateThread == null)
                {
                    updateThread = new Thread(delegate()
                    {
                        BindLayer(true);
                    });
                    updateThread.IsBackground = true;
                    updateThread.Start();
                }
                else
                {
                    FSLogger.InfoC("updateThread is running");
                    retryFlag = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds recentSections under its lock, saves it, pushes preview keys if the TV+ preview
        /// triggered the build, posts the callback and then clears the thread state.
        /// </summary>
        private void BindLayer(bool notify = false)
        {
            List<string> sectionList = null;

            lock (recentSectionsLock)
            {
                // Until the default disclaimer is agreed, the list is only the 10-channel default
                // layer, whatever the TV+ support is. The lock is reentrant, so AddDefaultLayer
                // can take it again on this thread.
                if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() == false)
                {
                    recentSections.Clear();
                    SetDefaultSection();
                }
                else
                {
                    // Success: with TV+ disabled only the banner is shown; otherwise the partial
                    // default plus the TV+ sections. Failure: the setup layer when there are no
                    // channels, else the 10-channel default. Any other result leaves the list
                    // unchanged and suppresses the callback.
                    HomeCommon.TVPlusSupport tvplusSupport = HomeCommon.IsTVPlusSupportedCountry();
                    switch (tvplusSupport)
                    {
                        case HomeCommon.TVPlusSupport.Success:
                            recentSections.Clear();
                            if (Singleton<VirtualService>.GetInstance().IsTVPlusDisabled())
                            {
                                recentSections.Add(CompTVPlusBannerLayer.CLASS_ID);
                            }
                            else
                            {
                                SetPartialDefaultSection();
                                SetTVPlusSections();
                            }
                            break;
                        case HomeCommon.TVPlusSupport.Failure:
                            recentSections.Clear();
                            if (numOfLiveTV == 0)
                            {
                                recentSections.Add("s/livetv.setup_layer");
                            }
                            else
                            {
                                SetDefaultSection();
                            }
                            break;
                        default:
                            notify = false;
                            FSLogger.ErrorC("tvplusSupport: %s1, Do not update Row List", FSLogger.GetEnumName(tvplusSupport));
                            break;
                    }
                }
                // The list is copied while still under the lock, so the preview keys below are
                // written without holding it.
                if (updateReason == OnNowUpdateReason.TVPlusPreviewUpdate)
                {
                    sectionList = new List<string>(recentSections);
                }
            }

            // Saved even when the default branch left the list unchanged.
            SaveRecentSectionCache();

            /// CUSTOM DB UPDATE for Preview DB
            if (sectionList != null)
            {
                foreach (string section in sectionList)
                {
                    // Only recommended PIG layer ids get a preview key; each one is written in
                    // turn to the same "PM.OnUpdate" custom key.
                    if (section.Contains($"s/livetv.pig_layer@{PIGType.Recommended}"))
                    {
                        FSLogger.Error("Update preview. " + section);
                        Singleton<Vdb>.GetInstance().SetCustomKey("PM.OnUpdate", section);
                    }
                    else
                    {
                        FSLogger.Error("No preview. " + section);
                    }
                }
            }

            // The reason is captured before it is reset, and the lambda uses the captured copy, so
            // a later OnUpdate cannot change what this callback receives.
            OnNowUpdateReason reason = updateReason;
            updateReason = OnNowUpdateReason.None;

            if (notify)
            {
                FSEventManager.Send(
                        new FSEventManager.FunctionCallback<FSEventManager.Object>(o =>
                        {
                            callback?.Invoke(reason);
                        }),
                        (FSEventManager.Object)null);
            }

            // Reading retryFlag and clearing updateThread under one lock means a request that
            // comes just before this point is replayed, and one that comes after it starts a fresh
            // thread.
            bool retry = false;
            lock (updateThreadLock)
            {
                retry = retryFlag;
                updateThread = null;
                retryFlag = false;
            }
            if (retry)
            {
                StartBindLayerThread();
            }
        }

        /// <summary>
        /// The full default layer uses 10 as the channel count in its id.
        /// </summary>
        private void SetDefaultSection()
        {
            AddDefaultLayer(10);
        }

        /// <summary>
        /// Reads the country code lazily when it has not been decided yet. For example, code "NO"
        /// gives a 3-channel default layer, and any other code adds nothing.
        /// </summary>
        private void SetPartialDefaultSection()
        {
            if (isPartialDefaultLayerSupported == null)
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.NationCountryCode, out string countryCode);
                isPartialDefaultLayerSupported = countryCode == COUNTRY_CODE_NORWAY;
            }

            if (isPartialDefaultLayerSupported == true)
            {
                AddDefaultLayer(3);
            }
        }

        /// <summary>
        /// Refreshes the live TV and cable box counts, then adds at most one default layer id and
        /// never duplicates it. For example, 5 RF channels with the provider source TV or None and
        /// maxChNum 10 give the id for "Default.TV.10". With no RF channels but a cable box, the
        /// provider source type name is used instead. With neither, nothing is added.
        /// </summary>
        private void AddDefaultLayer(int maxChNum)
        {
            SourceType defaultSource;
            SourceManager.GetInstance().GetProviderSourceType(out defaultSource);
            FSLogger.InfoC("Current ProviderSource [%s1]", defaultSource.ToString());

            numOfLiveTV = Singleton<TVServiceManager>.GetInstance().GetRFChannelCount();
            numOfSTB = LiveTVUtil.GetCableBoxCount();

            lock (recentSectionsLock)
            {
                /// Consider recentSections lock
                if (numOfLiveTV > 0 && (defaultSource == SourceType.TV || defaultSource == SourceType.None))
                {
                    string defaultSectionId = Core.Component.ComponentID("s/livetv.pig_layer", $"Default.{SourceType.TV}.{maxChNum}");
                    if (recentSections.Contains(defaultSectionId) == false)
                    {
                        recentSections.Add(defaultSectionId);
                    }
                }
                else if (numOfSTB > 0)
                {
                    string defaultSectionId = Core.Component.ComponentID("s/livetv.pig_layer", $"Default.{defaultSource}.{maxChNum}");
                    if (recentSections.Contains(defaultSectionId) == false)
                    {
                        recentSections.Add(defaultSectionId);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the current recommended number and stores it, so OnChange compares against the
        /// latest value. Preview sections are fetched only when it is above zero, and ids already
        /// in recentSections are dropped before appending.
        /// </summary>
        private void SetTVPlusSections()
        {
            List<string> idList = new List<string>();

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TvPlusRecommendedNumber, out int tvplusOnOff);
            numOfTvPlus = tvplusOnOff;
            if (tvplusOnOff > 0)
            {
                AddPreviewDBSections(PreviewManager.TVPLUS_FORYOU, ref idList);
            }

            lock (recentSectionsLock)
            {
                idList = idList.Where(id => recentSections.Contains(id) == false).ToList() ?? new List<string>();
                if (idList != null && idList.Count > 0)
                {
                    recentSections.AddRange(idList);
                }
            }
        }

        /// <summary>
        /// Adding sections in Preview DB(tvplus_foryou)
        /// </summary>
        /// <param name="packageName"></param>
        private void AddPreviewDBSections(string packageName, ref List<string> idList)
        {
            // A single child is added without reading its data. Several children are ordered by
            // position, and ids already in idList are skipped.
            PreviewManager pm = new PreviewManager();
            string[] childIds = pm.Childs(packageName);
            if (childIds == null || childIds.Length == 0)
            {
                FSLogger.ErrorC("[Sections] %s1 Count 0", packageName);
                return;
            }
            FSLogger.ErrorC("[Sections] %s1 Count %d1", packageName, childIds.Length);
            if (childIds.Length == 1)
            {
                string id = Core.Component.ComponentID("s/livetv.pig_layer", "Recommended." + childIds[0]);
                idList.Add(id);
                FSLogger.ErrorC("[Add Section] Position : 0, ID: %s1", id);
            }
            else
            {
                SortedDictionary<string, string> sortedMap = new SortedDictionary<string, string>();
                foreach (string id in childIds)
                {
                    try
                    {
                        /// In the TV+ AP, there is no position value. This value is in $data param.
                        string data = pm.Data(id);
                        FSLogger.DebugC("[%s1] %s2", id, data);
                        // When the JSON has no readable position, TryParse leaves 0, so those
                        // entries sort first.
                        int.TryParse(LiveTVUtil.GetJsonValue(data, "position"), NumberStyles.Any, CultureInfo.InvariantCulture, out int position);

                        /// The TVPlusUtilitie skill inserted the first 0 to the position value because sorted map needs the equal sizes.
                        /// And then added id to the end of position string to distinguish positions are the same.
                        string positionKey = string.Format("{0:D5}", position) + "," + id;
                        // The same child id twice would give the same key, so Add throws; the
                        // catch logs it and skips that entry.
                        sortedMap.Add(positionKey, id);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Can't add preview section. %s1", e.Message);
                    }
                }
                foreach (KeyValuePair<string, string> position in sortedMap)
                {
                    string id = Core.Component.ComponentID("s/livetv.pig_layer", "Recommended." + position.Value);
                    if (idList.Contains(id) == false)
                    {
                        idList.Add(id);
                    }
                    FSLogger.ErrorC("[Add Section] PositionKey : %s1, ID: %s2", position.Key, id);
                }
            }
        }

        /// <summary>
        /// The first call creates the timer and sets this object as its handler. Later calls stop
        /// the running countdown before starting again, so the delay always counts from the latest
        /// event. If the timer fails, the error is logged and no build follows.
        /// </summary>
        private void Rebuild()
        {
            try
            {
                if (rebuildTimer == null)
                {
                    rebuildTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(rebuildTimerDelay);
                    rebuildTimer.SetHandler(this);
                }
                else
                {
                    rebuildTimer.Stop(true);
                }
                rebuildTimer.Start();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't create timer %s1", e.Message);
            }
        }

        /// <summary>
        /// Expects a count on the first line and then that many ids, one per line. A missing file
        /// or an unreadable count throws, and the catch leaves recentSections as it was.
        /// </summary>
        private void LoadRecentSectionCache()
        {
            FSLogger.DebugC();
            List<string> cachedRecentSections = new List<string>();

            try
            {
                lock (cacheFileLock)
                {
                    using (Stream stream = File.Open(DB.PATH_DATA + RECENT_SECTION_CACHE, FileMode.Open, FileAccess.Read))
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        int itemCount = int.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        for (int i = 0; i < itemCount; ++i)
                        {
                            string id = reader.ReadLine();
                            cachedRecentSections.Add(id);
                        }
                    }
                }

                // The list is replaced only after the whole file has been read, so a failed read
                // never leaves a half-filled list.
                lock (recentSectionsLock)
                {
                    recentSections = new List<string>(cachedRecentSections);
                }

                FSLogger.InfoC("---------------------");
                foreach (string line in cachedRecentSections)
                {
                    FSLogger.InfoC("    %s1", line);
                }
                FSLogger.InfoC("---------------------");
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }

        /// <summary>
        /// Copies the list under its own lock, then writes under the file lock, so the two locks
        /// are never held together. FileMode.Create truncates the old file, and the format matches
        /// what LoadRecentSectionCache reads.
        /// </summary>
        private void SaveRecentSectionCache()
        {
            FSLogger.DebugC();
            List<string> currentRecentSection = new List<string>();

            try
            {
                lock (recentSectionsLock)
                {
                    /// Copy recentSections to avoid lock for saving
                    currentRecentSection = new List<string>(recentSections);
                }
                lock (cacheFileLock)
                {
                    using (Stream stream = File.Open(DB.PATH_DATA + RECENT_SECTION_CACHE, FileMode.Create))
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        int itemCount = currentRecentSection.Count;
                        writer.WriteLine(itemCount.ToString());
                        foreach (string id in currentRecentSection)
                        {
                            writer.WriteLine(id);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
