/*
 * Keeps a home-screen picture-in-graphic tile showing the most recently watched item, holding its
 * state in a RecentPIGData (tileData) that is refreshed from LastWatchedPIG's recent info. Run
 * registers listeners for service-list, source-list, PVR recording and last-watched changes and
 * for two config keys, and UnregisterEvent removes the same set. Event-driven refreshes mostly run
 * on a worker via FSParallelThread.Task and then post a view update through
 * UpdateViewWithMainThread. When a refresh changes a source-type tile, its source type and action
 * data are also written to Vdb under "RecentSourceInfo".
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.Pvr.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompPIGRecent : CompPIGBase, IServiceListChangedListener, IConfigStrListener, IConfigIntListener
    {
        /// <summary>
        /// Hides the base class constant with new and is passed to the base constructor as this
        /// component's class ID.
        /// </summary>
        public new const string CLASS_ID = "s/livetv.recent_pig";

        /// <summary>
        /// The three delegate fields keep the exact instances given to the register calls so
        /// UnregisterEvent can hand the same objects back; they are nulled once removed.
        /// </summary>
        private SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;
        private PvrManager.PvrRecordingEvent delegatePvrRecordingEvent = null;
        private LastWatchedPIG.LastWatchedPIGEvent delegateLastWatchedEvent = null;

        /// <summary>
        /// Set once the tile has been filled for learn mode or a full front screen, so a repeated
        /// "full" state notification does not refill it; cleared when learn mode is turned off.
        /// </summary>
        private bool fillRecent = false;

        public CompPIGRecent(Core.Component parent, string instanceId) :
            base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("CompPIGRecent: %s1", instanceId);
            // Loads data synchronously with updateChannel false before the elements are built, so
            // the first element starts from filled data.
            tileData = new RecentPIGData();
            UpdateTileData();

            // The first element shares tileData, so later refreshes reach it; the second gets its
            // own separate RecentPIGData and differs by the boolean flag.
            Elements = new Element[2] {
                new RecentPIGElement(this, tileData, false),
                new RecentPIGElement(this, new RecentPIGData(), true)
            };
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// Factory with the (parent, instanceId) signature, returning a new instance.
        /// </summary>
        public static Core.Component Alloc(Core.Component parent, string instanceId)
        {
            return new CompPIGRecent(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            FSLogger.DebugC("CompPIGRecent: %s1", ID);
            // Base Run goes first, then listeners are attached, and only then is the tile
            // refreshed, keeping LastWatchedPIG's stored data (useCache true).
            base.Run(syncCount);
            RegisterEvent();
            UpdateRecent(true);
        }

        protected override void OnSelected()
        {
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)     // IConfigIntListener interface
        {
            FSLogger.DebugC("key %s1, changedValue %d1", FSLogger.GetEnumName(key), changedValue);
            if (key == FSConfigAdapter.IntKey.HOME_FRONTSCREEN_SHOW_LEARN_MODE)
            {
                // Only a value of 1 or 0 acts; any other value is ignored.
                if (changedValue == 1)   // Learn mode on
                {
                    // With learn mode on, only MediaCategoryShow and OtherCategoryShow trigger a
                    // fill; for any other status fillRecent stays as it was.
                    LiveTVUtil.FirstScreenShowStatus currentFirstScreenShowStatus = LiveTVUtil.GetCurrentHomeShowStatus();
                    if (currentFirstScreenShowStatus == LiveTVUtil.FirstScreenShowStatus.MediaCategoryShow)
                    {
                        fillRecent = true;
                        // Passing false clears LastWatchedPIG's stored PIG and rereads current app
                        // data before the refresh, and also asks GetRecentInfo not to update the
                        // channel.
                        UpdateRecent(false);
                    }
                    else if (currentFirstScreenShowStatus == LiveTVUtil.FirstScreenShowStatus.OtherCategoryShow)
                    {
                        fillRecent = true;
                        UpdateRecent(true);
                    }
                }
                else if (changedValue == 0)
                {
                    fillRecent = false;
                    // Empties the tile at HIGH priority instead of the method's default MID.
                    ClearTileData(FSEventManager.Priority.HIGH);
                }
            }
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)     // IConfigStrListener interface
        {
            FSLogger.DebugC("key %s1, changedValue %s2", FSLogger.GetEnumName(key), changedValue);
            if (key == FSConfigAdapter.StrKey.HOME_FRONT_SCREEN_STATE)
            {
                if (changedValue == "full")
                {
                    // Skips when home is not in show state or the tile is already filled, so
                    // repeated "full" values cause no extra work.
                    if (!LiveTVUtil.IsHomeShowState() || fillRecent)
                    {
                        return;
                    }

                    fillRecent = true;
                    // Same mapping as the learn-mode branch: MediaCategoryShow gives false (fresh
                    // app data, no channel update) and any other status gives true.
                    bool updateChannel = (LiveTVUtil.GetCurrentHomeShowStatus() == LiveTVUtil.FirstScreenShowStatus.MediaCategoryShow) ? false : true;
                    UpdateRecent(updateChannel);
                }
            }
        }

        public void OnServiceListChanged(ServiceListChangedEventArgs args)       // IServiceListChangedListener interface
        {
            // Nothing is refreshed while home is hidden.
            if (LiveTVUtil.IsHomeHideState())
            {
                return;
            }
            FSParallelThread.Task(new WorkerTask((o) =>
            {
                // The view is redrawn only when the data actually changed.
                if (UpdateTileData())
                {
                    UpdateViewWithMainThread(FSEventManager.Priority.HIGH);
                }
                return null;
            }), null, false);
        }

        protected override void RegisterEvent()
        {
            base.RegisterEvent();

            // The service list handler registered here is unregistered in UnregisterEvent.
            Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(this);

            delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent, false);

            delegatePvrRecordingEvent = new PvrManager.PvrRecordingEvent(OnPvrRecordingEvent);
            Singleton<PvrManager>.GetInstance().RegisterRecordingEvent(delegatePvrRecordingEvent);

            delegateLastWatchedEvent = new LastWatchedPIG.LastWatchedPIGEvent(OnLastWatchedPIGChangedEvent);
            Singleton<LastWatchedPIG>.GetInstance().RegisterChangedCallback(delegateLastWatchedEvent);

            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.HOME_FRONT_SCREEN_STATE, this);

            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.HOME_FRONTSCREEN_SHOW_LEARN_MODE, this);
        }

        /// <summary>
        /// Mirrors RegisterEvent step for step, passing the stored delegates and this to each
        /// unregister call.
        /// </summary>
        protected override void UnregisterEvent()
        {
            base.UnregisterEvent();

            Singleton<TVServiceManager>.GetInstance().UnregisterServiceListChangedHandler(this);

            SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
            delegateSourceListChangedEvent = null;

            Singleton<PvrManager>.GetInstance().UnregisterRecordingEvent(delegatePvrRecordingEvent);
            delegatePvrRecordingEvent = null;

            Singleton<LastWatchedPIG>.GetInstance().UnregisterChangedCallback(delegateLastWatchedEvent);
            delegateLastWatchedEvent = null;

            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.HOME_FRONT_SCREEN_STATE, this);

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.HOME_FRONTSCREEN_SHOW_LEARN_MODE, this);
        }

        /// <summary>
        /// The one flag does two jobs: false clears the last PIG and reloads app data synchronously
        /// before the worker starts, and the same value is passed on as updateChannel to
        /// GetRecentInfo.
        /// </summary>
        private void UpdateRecent(bool useCache)
        {
            if (!useCache)
            {
                Singleton<LastWatchedPIG>.GetInstance().ClearLastPIG();
                Singleton<LastWatchedPIG>.GetInstance().UpdateCurrentAppData();
            }

            FSParallelThread.Task(new WorkerTask((o) =>
            {
                // Because || short-circuits, UpdateManualLock runs only when UpdateTileData
                // reports no change; a true result from either one triggers the redraw.
                if ((UpdateTileData(useCache))
                 || (tileData.UpdateManualLock()))
                {
                    UpdateViewWithMainThread(FSEventManager.Priority.HIGH);
                }
                return null;
            }), null, false);
        }

        private void ClearTileData(FSEventManager.Priority priority = FSEventManager.Priority.MID)
        {
            (tileData as RecentPIGData)?.Clear();
            UpdateViewWithMainThread(priority);
        }

        /// <summary>
        /// Returns false when tileData is not a RecentPIGData, since the null-conditional call then
        /// yields null and ?? turns it into false.
        /// </summary>
        private bool UpdateTileData(bool updateChannel = false)
        {
            bool updated = false;
            // The CheckTime object is scoped to the recent-info fetch only, not the Vdb write that
            // follows.
            using (new CheckTime("UpdateTileData"))
            {
                updated = (tileData as RecentPIGData)?.UpdateByRecentInfo(Singleton<LastWatchedPIG>.GetInstance().GetRecentInfo(updateChannel)) ?? false;
            }

            // Vdb is written only for a changed tile of type Source; app and other types never
            // touch it.
            if ((updated)
             && (tileData.GetPIGDataType() == PIGDataType.Source))
            {
                SetRecentSourceInfoToVDB();
            }

            FSLogger.InfoC("updated: %s1", updated ? "T" : "F");
            return updated;
        }

        private void OnPvrRecordingEvent(PvrResultThirdPart result)
        {
            // Recordings matter only while the tile shows a TV source.
            if (tileData.SourceType != Core.Manager.SourceType.TV)
            {
                return;
            }
            FSParallelThread.Task(new WorkerTask((o) =>
            {
                // If a channel change is still allowed for the tile's action data, the current
                // info stands and nothing is refreshed.
                if (LiveTVUtil.IsChChangeAvailableOnRecording(tileData.ActionData))
                {
                    return null;
                }

                FSLogger.DebugC("%s1 Update current channel info", ID);
                Singleton<LastWatchedPIG>.GetInstance().ClearLastPIG();

                // Unlike other handlers, the view is redrawn here whether or not UpdateTileData
                // reported a change.
                UpdateTileData();
                UpdateViewWithMainThread(FSEventManager.Priority.HIGH);
                return null;
            }), null, false);
        }

        private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            switch (tileData.GetPIGDataType())
            {
                case PIGDataType.App:
                    if (String.IsNullOrEmpty(tileData.UniqueKey))
                    {
                        break;
                    }

                    // Apps are matched against source IDs by adding a "USB/" prefix, e.g.
                    // UniqueKey "abc" is looked up as "USB/abc"; only removal of that ID triggers
                    // a refresh.
                    string sourceID = "USB/" + tileData.UniqueKey;
                    FSLogger.Error(sourceID);
                    if (e.removedList.Contains(sourceID))
                    {
                        FSParallelThread.Task(new WorkerTask((o) =>
                        {
                            FSLogger.InfoC("[%s1] removed", sourceID);
                            Singleton<LastWatchedPIG>.GetInstance().ClearLastPIG();

                            UpdateTileData();
                            UpdateViewWithMainThread(FSEventManager.Priority.HIGH);

                            return null;
                        }), null, false);
                    }
                    break;

                case PIGDataType.Source:
                    // TV sources are skipped here; channel changes reach the tile through the
                    // recording and last-watched handlers.
                    if (tileData.SourceType == Core.Manager.SourceType.TV)
                    {
                        break;
                    }

                    FSParallelThread.Task(new WorkerTask((o) =>
                    {
                        // The ID is built inside the worker from the tile's SourceType and
                        // MbrIndex, and a hit in any of the added, modified, removed or
                        // MBR-changed lists causes a refresh at the default MID priority.
                        string sourceId = LiveTVUtil.GetSourceIDForSourceManager(tileData.SourceType, (int)tileData.MbrIndex);
                        if ((e.addedList.Contains(sourceId))
                         || (e.modifiedList.Contains(sourceId))
                         || (e.removedList.Contains(sourceId))
                         || (e.mbrChangedList.ContainsKey(sourceId)))
                        {
                            FSLogger.DebugC("[%s1] modified", ID);
                            Singleton<LastWatchedPIG>.GetInstance().ClearLastPIG();

                            UpdateTileData();
                            UpdateViewWithMainThread(); // FSEventManager.Priority.MID
                        }
                        return null;
                    }), null, false);
                    break;
            }
        }

        private void SetRecentSourceInfoToVDB()
        {
            // Nothing is stored while the component is not visible.
            if (Visible == false)
            {
                return;
            }
            Dictionary<string, string> recentData = Singleton<Vdb>.GetInstance().DataCustomKey("RecentSourceInfo") as Dictionary<string, string>;
            if (recentData != null)
            {
                // A missing key leaves the out value null; since SourceType.ToString() is never
                // null, a stored entry without "SourceType" always leads to a rewrite.
                recentData.TryGetValue("SourceType", out string currentSourceType);
                recentData.TryGetValue("ActionData", out string currentActionData);
                if ((currentSourceType == tileData.SourceType.ToString())
                 && (currentActionData == tileData.ActionData))
                {
                    return;
                }
            }

            // A fresh dictionary is stored rather than editing the one returned by DataCustomKey.
            Dictionary<string, string> saveRecentData = new Dictionary<string, string>();
            saveRecentData.Add("SourceType", tileData.SourceType.ToString());
            saveRecentData.Add("ActionData", tileData.ActionData);

            FSLogger.InfoC("[%s1] %s2, %s3", ID, FSLogger.GetEnumName(tileData.SourceType), tileData.ActionData);
            Singleton<Vdb>.GetInstance().SetCustomKey("RecentSourceInfo", saveRecentData);
        }

        private void OnLastWatchedPIGChangedEvent(LastWatchedPIG.RecentPIGChangedEvent type)
        {
            FSLogger.InfoC("type: %s1", FSLogger.GetEnumName(type));
            if (LiveTVUtil.IsHomeHideState())
            {
                FSLogger.InfoC("Home is in hide state. no need to update");
                return;
            }

            switch (type)
            {
                // App launches refresh synchronously on the calling thread, while channel and info
                // changes are moved to a worker; other event types are ignored.
                case LastWatchedPIG.RecentPIGChangedEvent.ByAppLaunched:
                    UpdateTileData();
                    UpdateViewWithMainThread(FSEventManager.Priority.HIGH);
                    break;
                case LastWatchedPIG.RecentPIGChangedEvent.ByChannelChanged:
                case LastWatchedPIG.RecentPIGChangedEvent.ByInfoChanged:
                    FSParallelThread.Task(new WorkerTask((o) =>
                    {
                        UpdateTileData();
                        UpdateViewWithMainThread(FSEventManager.Priority.HIGH);
                        return null;
                    }), null, false);
                    break;
                default:
                    break;
            }
        }

        protected override void SendSelectKPI(KPIManager.PIGInfo info)
        {
            // Sending is done on a worker and any exception is logged, so a KPI failure is not
            // thrown back to the caller.
            FSParallelThread.Task(new WorkerTask((o) =>
            {
                try
                {
                    KPIManager.SendSelectPIG(info);
                }
                catch (global::System.Exception ex)
                {
                    FSLogger.Error(ex, "SendSelectKPI");
                }
                return null;
            }), null, false);
        }

        protected override void MakePIGInfoForKPI(ref Core.KPIManager.PIGInfo info)
        {
            // Each setter receives the same info by ref, so the calls fill one PIGInfo in turn.
            SetRecentType(ref info);
            SetSourceInfo(ref info);
            SetTitle(ref info);
            SetChannelInfo(ref info);
            SetActionInfo(ref info);
        }
    }
}
