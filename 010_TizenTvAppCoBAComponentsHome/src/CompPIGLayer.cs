/*
 * Builds one home-screen layer of live TV tiles whose behavior depends on the prefix of its
 * instance ID: Recent, Recommended or Default. The constructor parses that ID and then builds a
 * matching cache and a control from it, so later branches switch on Type. Run creates a 500 ms
 * reload timer and, for Recommended layers, starts the cache, a repeating one-minute tile check
 * and a "PM.OnUpdate" listener; OnExit tears these down per type. Children are reloaded by the
 * delayed timer, by the minute check, or by a cache refresh on a parallel task followed by a
 * posted event.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home {

    /**
     * @brief  PIGLayer for recommended tile
     *
     * @section  instance_id     begin with keyword of PIGType = "{Recent|Recommended|Default}[.{SectionID|0}"
     *                               RECENT = "Recent.[unused]"
     *                               RECOMENDED = "Recommended.[SectionID]"
     *                               DEFAULT = "Default.[SourceID].[MaxChNum]"
     */

    public partial class CompPIGLayer : Component, ITimer, IChangeValue {

        public const string CLASS_ID = "s/livetv.pig_layer";

        /// <summary>
        /// Delay in milliseconds of the reload timer; OnReloadLayers stops and starts it again, so
        /// the countdown is measured from the latest call.
        /// </summary>
        private static readonly uint TIMER_DELAY = 500;

        public PIGType Type { get; private set; } = PIGType.None;

        // for Recommended
        private string sectionID = "";
        // for Default
        private string sourceID = "";
        /// <summary>
        /// Both Default fields keep these values unless the instance ID has exactly three
        /// dot-separated parts.
        /// </summary>
        private string maxChNum = "0";

        private UpdateTimer tileUpdateTimer = null;
        private CSTimer reloadTimer = null;

        /// <summary>
        /// Created only for Recommended layers in CreateComponentCache and shared with that cache;
        /// for other types it stays null, so UpdateChildList and the new-tile check return early.
        /// </summary>
        private RecommendedData recData = null;
        private ComponentCache compCache = null;

        public CompPIGLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId) {
            // Order matters: the cache and control both switch on Type, which ParseInstanceID
            // sets, and the control is built on top of the cache.
            ParseInstanceID();

            compCache = CreateComponentCache();
            m_control = CreateComponentControl(compCache);

            this.Elements = new Element[]{ new CompPIGLayerElement(this) };
            this.CurrentElement = this.Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompPIGLayer(parent, instanceId);
        }

        public override void OnExit()
        {
            FSLogger.DebugC(ID);
            base.OnExit();

            if (Type == PIGType.Recent) {
                (m_control as CompRecentPIGLayerControl)?.Dispose();
            }
            else if (Type == PIGType.Recommended) {
                // The listener and the minute timer exist only for Recommended layers, so only
                // they are removed here.
                Singleton<Vdb>.GetInstance().UnregisterListener("PM.OnUpdate", this);
                tileUpdateTimer?.Destroy();
                tileUpdateTimer = null;

                recData = null;
                (compCache as CompCacheRecommendedPIGLayer)?.Dispose();
            }
            else if (Type == PIGType.Default) {
                (compCache as CompCacheDefaulPIGLayer)?.Dispose();
            }

            // Run creates the reload timer for every type, so it is stopped whatever the Type.
            reloadTimer?.Stop(true);
            reloadTimer = null;
        }

        public override void Run(int syncCount = 0)
        {
            if (Type == PIGType.Recent) {
                // Recent layers always run with syncCount 1, overriding the caller's value.
                syncCount = 1;
            }

            FSLogger.DebugC("Run Start %s1 (syncCount: %d1)", syncCount, ID);
            try {
                // The timer only gets its handler here; it first starts when OnReloadLayers is
                // called.
                reloadTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                reloadTimer.SetHandler(this);

                if (Type == PIGType.Recommended) {
                    (compCache as CompCacheRecommendedPIGLayer)?.Run();

                    // To check tiles need update
                    tileUpdateTimer = new UpdateTimer(this);
                    Singleton<Vdb>.GetInstance().RegisterListener("PM.OnUpdate", this);
                }
            } catch (Exception e) {
                // If creating a timer fails, the rest of the try block is skipped, but base.Run
                // still goes ahead.
                FSLogger.ErrorC("Can't create timer %s1", e.Message);
            }

            base.Run(syncCount);
        }

        #region Interface method

        public bool OnTimer()
        {
            using (new CheckTime($"Reload child layers:{ID}")) {
                // Returning false here also ends the one-shot timer, so an invalid component is
                // never reloaded.
                if (!Valid) {
                    FSLogger.ErrorC("%s1 is invalid component", ID);
                    return false;
                }

                ReloadChild();
                UpdateElements();
                UpdateItem();
            }
            return false;   // Returning False means that you're done and wish to destroy the timer.
        }

        // ITimer function ends

        #region OnChangeValue class inheritance

        public void OnChangeValue(Vdb.StringKey key, string value)
        {
        }

        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
        }

        public void OnChangeValue(string key, object value)
        {
            // Only updates naming this component's ID react; no action is passed, so the cache is
            // refreshed without a reload.
            if (key == "PM.OnUpdate" && value != null && value.ToString() == this.ID) {
                FSLogger.InfoC("[%s1] %s2", "PM.OnUpdate", ID);
                UpdateChildList(null);
            }
        }

        #endregion
        #endregion

        #region Reload Child interface

        public delegate void ReloadChildAction(FSEventManager.Priority priority, string ipControlType);
        /// <summary>
        /// Refreshes the recommended data cache and then calls action with the given priority and
        /// IP control type; a layer without recData logs an error and returns without calling
        /// action.
        /// </summary>
        public void UpdateChildList(ReloadChildAction action, FSEventManager.Priority priority = FSEventManager.Priority.HIGH, string ipControlType = null) 
        {
            // Update special item tile by cache
            if (recData == null) {
                FSLogger.ErrorC("recData is null!!!");
                return;
            }
            recData.UpdateCache(-1);

            action?.Invoke(priority, ipControlType);
        }

        public void ReloadChildWithMainThread(FSEventManager.Priority priority, string ipControlType) {
            // The reload is posted as an event at the given priority rather than run on the
            // calling thread, and the IP control type is applied only after ReloadChild has
            // rebuilt the children.
            FSEventManager.Send((FSEventManager.Object obj) =>
            {
                ReloadChild();
                if (!string.IsNullOrEmpty(ipControlType)) {
                    CheckAndUpdateIPControlType(ipControlType);
                }
            }, null, priority);
        }

        public void UpdateChildListAndReloadChild(FSEventManager.Priority priority = FSEventManager.Priority.HIGH, string ipControlType = null) 
        {
            // The cache refresh runs on a parallel task; the reload that follows is posted back
            // through FSEventManager by ReloadChildWithMainThread.
            FSParallelThread.Task((object o) => {
                UpdateChildList(ReloadChildWithMainThread, priority, ipControlType);
                return null;
            }, null);
        }

        #endregion

        #region Local utility method

        private bool IsFirstSection(List<Component> siblings)
        {
            if (siblings == null) {
                FSLogger.ErrorC("[%s1] siblings list is null", this.ID);
                return false;
            }
            // True when this layer is first, or second behind a Recent layer or behind a sibling
            // of another class. Example: siblings [Recent.x, this] match the first branch, and
            // [other class, this] match the second.
            if (siblings[0].InstanceID.Contains(PIGType.Recent.ToString())
                 && siblings[1].ID == this.ID) {
                return true;
            }
            else if (siblings[0].ClassID != CLASS_ID
                     && siblings[1].ID == this.ID) {
                return true;
            }
            else if (siblings[0].ID == this.ID) {
                return true;
            }

            return false;
        }

        #endregion

        private void ParseInstanceID() {
            // Example: "Default.3.120" sets Type Default, sourceID "3" and maxChNum "120";
            // "Recommended.7" sets sectionID "7"; "Recent" needs no further parts.
            string[] splitedID = InstanceID.Split('.');
            if (splitedID != null) {
                switch(splitedID[0]) {
                    case "Recent":
                        Type = PIGType.Recent;
                        FSLogger.DebugC("Type[%s1]",  FSLogger.GetEnumName(Type));
                        break;
                    case "Recommended":
                        Type = PIGType.Recommended;
                        if (splitedID.Length == 2) {
                            sectionID = splitedID[1];
                        }
                        FSLogger.DebugC("Type[%s1], sectionID[%s2]",  FSLogger.GetEnumName(Type), sectionID);
                        break;
                    case "Default":
                        Type = PIGType.Default;
                        if (splitedID.Length == 3) {
                            sourceID = splitedID[1];
                            maxChNum = splitedID[2];
                        }
                        FSLogger.DebugC("Type[%s1], sourceID[%s2], maxChNum[%s3], ", FSLogger.GetEnumName(Type), sourceID, maxChNum);
                        break;
                    default:
                        // An unknown prefix leaves Type as None, so CreateComponentCache then
                        // throws from the constructor.
                        FSLogger.ErrorC("Invalid Type[%s1]", FSLogger.GetEnumName(Type));
                        break;
                }
            }
        }

        private ComponentCache CreateComponentCache()
        {
            switch (Type) {
                case PIGType.Recent:
                    return new CompCacheRecentPIGLayer(this, Type);
                case PIGType.Recommended:
                    // If Parent is null, the parent instance ID passed on is null.
                    recData = new RecommendedData(sectionID, this.Parent?.InstanceID);
                    return new CompCacheRecommendedPIGLayer(this, sectionID, recData);
                case PIGType.Default:
                    return new CompCacheDefaulPIGLayer(this, sourceID, maxChNum);
                default:
                    throw new Exception($"[{ID}] Invalid PIG Type {Type}");
            }
        }

        private ComponentControl CreateComponentControl(ComponentCache componentCache)
        {
            switch (Type) {
                case PIGType.Recent:
                    // Only Recent layers get their own control type, and OnExit disposes it only
                    // for them.
                    return new CompRecentPIGLayerControl(this, componentCache);
                case PIGType.Recommended:
                case PIGType.Default:
                    return new ComponentControl(this, componentCache);
                default:
                    throw new Exception($"[{ID}] Invalid PIG Type {Type}");
            }
        }

        // Calllback method
        public bool CheckTileUpdate() {
            // Called by UpdateTimer each minute. It returns true when any recommended tile's
            // loading progress bar has timed out or recData reports new tiles, and that tells the
            // timer to reload the children.
            if (m_control == null) {
                FSLogger.DebugC("m_conitrol of %s1 is null" , ID);
                return false;
            }

            // If there is a progress bar for loading
            long curTime = LiveTVUtil.GetCurrentTimeStamp(true);
            // Children that are not CompPIGRecommended are skipped, and the first timed-out tile
            // ends the search.
            foreach (Component comp in m_control.listComponent) {
                if (comp is CompPIGRecommended && (comp as CompPIGRecommended).IsProgressBarTimeOut((ulong)curTime)) {
                    FSLogger.DebugC(" ...%s1 is timeout)" , comp.ID);
                    return true;
                }
            }
            FSLogger.DebugC("No Timeout tiles" );

            if (recData == null) {
                FSLogger.DebugC("recData is null" );
                return false;
            }
            // Timed-out tiles are checked first, so a layer whose recData is null can still have
            // returned true above.
            if (recData.CheckNewTiles(curTime)) {
                FSLogger.DebugC("Find new added tile" );
                return true;
            }

            FSLogger.DebugC("No to be added tiles");
            return false;
        }

        public void OnUpdateTileForLock(FSEventManager.Object obj) {
            if (m_control == null) {
                FSLogger.DebugC("m_conitrol of %s1 is null" , ID);
                return;
            }

            // Every child is logged, but only CompPIGRecommended children have their rating lock
            // updated.
            foreach (Component comp in m_control.listComponent) {
                FSLogger.DebugC("%s1 update lock state" , comp.ID);
                (comp as CompPIGRecommended)?.UpdateRatingLock();
            }
        }

        public void OnReloadLayers(FSEventManager.Object obj) {
            // Does nothing before Run has created the timer or after OnExit has cleared it.
            if (reloadTimer != null) {
                reloadTimer.Stop(true);
                reloadTimer.Start();
            }
        }

        public void CheckAndUpdateIPControlType(string ipControlType) {
            if (m_control == null) {
                FSLogger.DebugC("m_conitrol of %s1 is null" , ID);
                return;
            }

            FSLogger.DebugC("UpdateIPControlType (%s1)", ipControlType);

            // Pushes the IP control type to every recommended tile; other child types are skipped.
            foreach (Component comp in m_control.listComponent) {
                (comp as CompPIGRecommended)?.UpdateIPControlType(ipControlType);
            }
        }

        // Timer to check tiles need update
        private class UpdateTimer : ITimer {
            /// <summary>
            /// Interval in milliseconds between tile checks.
            /// </summary>
            public const int CHANNEL_UPDATE_INTERVAL = 60000; // 1 minute

            CompPIGLayer parent = null;
            CSTimer updateTimer = null;

            public UpdateTimer(CompPIGLayer parentComp) {
                parent = parentComp;
                // The timer starts as soon as this object is created, which Run does only for
                // Recommended layers.
                StartTimer();
            }

            ~UpdateTimer() {
                FSLogger.InfoC("Stop channel update timer [%s1]", parent.ID);
            }

            public void StartTimer() {
                try {
                    FSLogger.InfoC("Starting channel update timer [%s1] Interval: %d1", parent.ID, CHANNEL_UPDATE_INTERVAL);

                    // A second call restarts the existing timer instead of creating another one.
                    if (updateTimer == null) {
                        updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(CHANNEL_UPDATE_INTERVAL);
                        updateTimer.SetHandler(this);
                    } else {
                        updateTimer.Stop(true);
                    }

                    updateTimer.Start();
                } catch(Exception e) {
                    FSLogger.Error(e);
                }
            }

            public void Destroy() {
                updateTimer?.Stop(true);
                updateTimer = null;
            }

            public bool OnTimer() {
                if (parent.CheckTileUpdate()) {
                    FSLogger.DebugC("[%s1] Reload child", parent.ID);
                    parent.ReloadChild();
                }

                // Returning true keeps the timer firing every interval until Destroy stops it.
                return true;
            }
        }
    }
}
