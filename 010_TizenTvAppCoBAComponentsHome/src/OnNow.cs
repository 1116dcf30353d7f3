/*
 * Builds the ordered list of component IDs for the On Now area and reports each rebuild to a
 * caller-supplied callback. Preview updates, a config integer, hybridcast events, service list
 * changes and disclaimer changes all go to Rebuild, which restarts one shared timer so a burst of
 * events leads to a single rebuild. When the timer fires, BindLayer runs on a background thread; a
 * request that arrives while that thread is busy sets a retry flag, which causes one more pass.
 * BindLayer fills a working list and then swaps a copy into publishedSections, which GetComponents
 * reads. The constructor registers the event listeners and starts the first build at once, without
 * waiting for the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Broadcast.Hybridcast;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class OnNow : IContentStatusListener, ITimer, IConfigIntListener, IServiceListChangedListener , IDisclaimerChangedListener , IHybridcastEventListener
    {
        /// <summary>
        /// Working list that only BindLayer writes; it is cleared at the start of each build.
        /// </summary>
        private List<string> onNowSections = new List<string>();
        /// <summary>
        /// Replaced as a whole by BindLayer and never changed in place, so GetComponents always
        /// copies a finished list.
        /// </summary>
        private volatile List<string> publishedSections = new List<string>();

        /// <summary>
        /// Last known NumberInTVPlus value; rebuild decisions only care whether it is zero or
        /// non-zero.
        /// </summary>
        int numOfTvPlus = 0;
        /// <summary>
        /// Delay passed to GetTimer; each Rebuild call restarts this countdown.
        /// </summary>
        private static readonly uint rebuildTimerDelay = 500;

        public delegate void UpdateCallback(object obj);
        private UpdateCallback callback = null;

        private CSTimer rebuildTimer = null;

        /// <summary>
        /// RF channel count, refreshed by AddDefaultLayer and OnServiceListChanged.
        /// </summary>
        int numOfLiveTV = 0;
        /// <summary>
        /// Set by OnUpdate, then read and reset by BindLayer, which passes it to the callback.
        /// </summary>
        OnNowUpdateReason updateReason = OnNowUpdateReason.None;

        private Thread updateThread = null;
        private object updateThreadLock = new object();
        /// <summary>
        /// Set when a build is requested while updateThread is still running.
        /// </summary>
        private bool retryFlag = false;

        public OnNow(UpdateCallback callback)
        {
            this.callback = callback;
            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);

            PreviewManager.GetInstance().RegisterContentStatusListener(this, "tvplus");

            // The listener is registered before Update, so any notification that Update raises
            // reaches this instance.
            PreviewManager.GetInstance().Update("tvplus");

            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.NumberInTVPlus, this);
            int outNum;
            // Seeds numOfTvPlus so the first OnChange has a real previous value to compare
            // against.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NumberInTVPlus, out outNum);
            numOfTvPlus = outNum;

            Singleton<HybridcastEventSubscriber>.GetInstance().Subscribe(HybridcastEvent.ON_EVENT_DETAILS_START, this);
            Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(this);
            numOfLiveTV = Singleton<TVServiceManager>.GetInstance().GetRFChannelCount();

            // The first build skips the timer and notifies the callback when it finishes.
            StartBindLayerThread();
        }

        ~OnNow()
        {
            Singleton<HybridcastEventSubscriber>.GetInstance().Unsubscribe(HybridcastEvent.ON_EVENT_DETAILS_START, this);
            Singleton<TVServiceManager>.GetInstance().UnregisterServiceListChangedHandler(this);

            PreviewManager.GetInstance().UnregisterContentStatusListener(this, "tvplus");
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.NumberInTVPlus, this);
            Singleton<Disclaimer>.GetInstance().UnregisterEventHandler(this);
        }

        /// <summary>
        /// With TV Plus disabled and no RF channels, only the banner is returned; otherwise the
        /// result is a fresh copy of the published list, so callers cannot change internal state.
        /// </summary>
        public List<string> GetComponents()
        {
            List<string> answer = new List<string>();

            if (Singleton<VirtualService>.GetInstance().IsTVPlusDisabled() && numOfLiveTV == 0)
            {
                answer.Add(CompTVPlusBannerLayer.CLASS_ID);
            }
            else
            {
                answer.AddRange(publishedSections);
            }
            foreach (string item in answer)
            {
                FSLogger.DebugC("   [Add] %s1", s1: item);
            }

            return answer;
        }

        /// <summary>
        /// Any id schedules a rebuild, but only "tvplus" sets the reason that makes BindLayer write
        /// the preview key.
        /// </summary>
        public void OnUpdate(string id)
        {
            FSLogger.InfoC("id: %s1", s1: id);

            if (id == "tvplus")
            {
                updateReason = OnNowUpdateReason.TVPlusPreviewUpdate;
            }
            this.Rebuild();
        }

        public void OnHybridcastEvent(HybridcastEventArgs args)
        {
            FSLogger.InfoC("Event Received [EVENT] %s1, param1: %d1, param2: %d2, param3: %d3", s1: FSLogger.GetEnumName(args.EventName), d1: (long)args.param1, d2: (long)args.param2, d3: (long)args.param3);
            switch (args.EventName)
            {
                case HybridcastEvent.ON_EVENT_DETAILS_START:
                    this.Rebuild();
                    break;
            }
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("OnChange : %s1/%d1", s1: FSLogger.GetEnumName(key), d1: changedValue);
            switch (key)
            {
                case FSConfigAdapter.IntKey.NumberInTVPlus:
                    // Only a change between zero and non-zero triggers a rebuild: 3 to 5 stores 5
                    // without rebuilding, while 3 to 0 rebuilds. The new value is stored in both
                    // cases.
                    if ((numOfTvPlus > 0 && changedValue == 0) ||
                        (numOfTvPlus == 0 && changedValue > 0))
                    {
                        this.Rebuild();
                    }
                    numOfTvPlus = changedValue;
                    break;
            }
        }

        public void OnServiceListChanged(ServiceListChangedEventArgs args)
        {
            FSLogger.DebugC("OnServiceListChanged : numOfLiveTV(%d1), LiveTVServiceCount(%d2)", (long)numOfLiveTV, (long)args.LiveTVServiceCount);
            // When IsDisclaimerAgreeDefault is true, the event is ignored and numOfLiveTV keeps
            // its old value. Otherwise a change such as 0 to 12 channels rebuilds, and 12 to 8
            // only updates the count.
            if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                if ((numOfLiveTV > 0 && args.LiveTVServiceCount == 0) ||
                    (numOfLiveTV == 0 && args.LiveTVServiceCount > 0))
                {
                    this.Rebuild();
                }
                numOfLiveTV = args.LiveTVServiceCount;
            }
        }

        public void OnDisclaimerChanged(object arg)
        {
            FSLogger.ErrorC("OnDisclaimerChanged. Reload On Now");
            this.Rebuild();
        }

        public bool OnTimer()
        {
            // The build runs on the background thread, not on the timer callback.
            StartBindLayerThread();
            return false;
        }

        private void StartBindLayerThread()
        {
            FSLogger.InfoC("StartBindLayerThread");

            // Checking and assigning updateThread under this lock pairs with the reset at the end
            // of BindLayer, so at most one build thread exists at a time.
            lock (updateThreadLock)
            {
                if (updateThread != null)
                {
                    FSLogger.InfoC("updateThread is running");
                    retryFlag = true;
                    return;
                }

                updateThread = new Thread(() => { BindLayer(true); });
                updateThread.IsBackground = true;
                updateThread.Start();
            }
        }

        private void BindLayer(bool notify = false)
        {
            onNowSections.Clear();

            // The EPG live layer is added first when genre support is off, so it comes before
            // every other section.
            if (!HomeCommon.IsEPGTVPlusGenreSupport)
            {
                onNowSections.Add(Component.ComponentID(CompLiveLayer.CLASS_ID, "EPG"));
            }

            // TV Plus sections are used only when IsDisclaimerAgreeDefault is true and numOfTvPlus
            // is non-zero; every other case gets the default live layer.
            if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                SetDefaultSection();
            }
            else
            {
                if (numOfTvPlus != 0)
                {
                    SetTVPlusSections();
                }
                else
                {
                    SetDefaultSection();
                }
            }

            // After a tvplus preview update, each recommended PIG section is written to the Vdb
            // custom key so its preview refreshes.
            if (updateReason == OnNowUpdateReason.TVPlusPreviewUpdate)
            {
                foreach (var section in onNowSections)
                {
                    if (section.Contains($"{"s/livetv.pig_layer"}@{PIGType.Recommended}"))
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

            // The reason is captured before it is reset, so the callback receives the reason for
            // this pass.
            var tempUpdateReason = updateReason;
            updateReason = OnNowUpdateReason.None;

            // The finished list is published as a copy, so readers never see a partial build.
            publishedSections = new List<string>(onNowSections);

            if (notify)
            {
                // The callback is handed to FSEventManager.Send rather than invoked directly on
                // the worker thread.
                FSEventManager.Send((o) =>
                {
                    callback.Invoke(tempUpdateReason);
                });
            }

            bool retry = false;
            // The retry flag is read and the thread is cleared together, so a request arriving
            // mid-build gets exactly one fresh pass that sees the latest state. Several such
            // requests collapse into that one pass.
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

        private void SetDefaultSection()
        {
            AddDefaultLayer(10);
        }

        /// <summary>
        /// Refreshes numOfLiveTV and adds one default layer only if channels exist. With maxChNum
        /// 10 the argument is "Default.TV.10".
        /// </summary>
        private void AddDefaultLayer(int maxChNum)
        {
            numOfLiveTV = Singleton<TVServiceManager>.GetInstance().GetRFChannelCount();
            if (numOfLiveTV > 0)
            {
                string id = Component.ComponentID("s/livetv.pig_layer", "Default" + "." + SourceType.TV + "." + maxChNum);
                if (!onNowSections.Contains(id))
                {
                    onNowSections.Add(id);
                }
            }
        }

        private void SetTVPlusSections()
        {
            List<string> sections = new List<string>();

            int numberInTVPlus;
            // The config value is read again here instead of trusting numOfTvPlus, and the cached
            // field is refreshed from it.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NumberInTVPlus, out numberInTVPlus);
            numOfTvPlus = numberInTVPlus;

            if (numberInTVPlus > 0)
            {
                AddPreviewDBSections("tvplus", ref sections);
            }

            // Drops IDs already in the working list while keeping the order of the rest.
            var newSections = sections.Where(id => !onNowSections.Contains(id));
            sections = (newSections?.ToList() ?? new List<string>());

            if (sections != null && sections.Count > 0)
            {
                onNowSections.AddRange(sections);
            }
        }

        /// <summary>
        /// A single child is added directly. Several children are ordered by a zero-padded position
        /// key, so positions 2 and 10 become "00002,a" and "00010,b" and 2 sorts first; unpadded,
        /// "10" would sort before "2".
        /// </summary>
        private void AddPreviewDBSections(string packageName, ref List<string> idList)
        {
            PreviewManager preview = new PreviewManager();
            string[] childs = preview.Childs(packageName);

            if (childs == null || childs.Length == 0)
            {
                FSLogger.ErrorC("[Sections] %s1 Count 0", s1: packageName);
            }
            else
            {
                FSLogger.ErrorC("[Sections] %s1 Count %d1", s1: packageName, d1: childs.Length);

                if (childs.Length == 1)
                {
                    var sectionId = Component.ComponentID("s/livetv.pig_layer", PIGType.Recommended + "." + childs[0]);
                    idList.Add(sectionId);
                    FSLogger.ErrorC("[Add Section] Position : 0, ID: %s1", s1: sectionId);
                }
                else
                {
                    SortedDictionary<string, string> sorted = new SortedDictionary<string, string>();
                    foreach (var child in childs)
                    {
                        try
                        {
                            string data = preview.Data(child);
                            FSLogger.DebugC("[%s1] %s2", s1: child, s2: data);
                            int position;
                            // If the position fails to parse, it stays 0, and that child sorts as
                            // "00000," plus its name.
                            int.TryParse(LiveTVUtil.GetJsonValue(data, "position"), global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture, out position);
                            string positionKey = string.Format("{0:D5}", position) + "," + child;
                            // A repeated child gives a repeated key; Add throws, and the catch
                            // skips that child after logging it.
                            sorted.Add(positionKey, child);
                        }
                        catch (Exception e)
                        {
                            FSLogger.ErrorC("Can't add preview section. %s1", s1: e.Message);
                        }
                    }

                    foreach (KeyValuePair<string, string> sort in sorted)
                    {
                        var sectionId = Component.ComponentID("s/livetv.pig_layer", PIGType.Recommended + "." + sort.Value);
                        if (!idList.Contains(sectionId))
                        {
                            idList.Add(sectionId);
                        }
                        FSLogger.ErrorC("[Add Section] PositionKey : %s1, ID: %s2", s1: sort.Key, s2: sectionId);
                    }
                }
            }
        }

        /// <summary>
        /// The timer is created once and handed this instance as its handler. Later calls stop it
        /// and start it again, so only the last event in a burst reaches OnTimer. If creating the
        /// timer fails, the error is logged and no rebuild is scheduled.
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
                FSLogger.ErrorC("Can't create timer %s1", s1: e.Message);
            }
        }
    }
}
