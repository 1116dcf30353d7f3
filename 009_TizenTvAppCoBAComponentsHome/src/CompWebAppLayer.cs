using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// @brief webapp component
    /// @attention creator will be created by BPI
    internal partial class CompWebAppLayer : Component, ITimer
    {
        /// @cond
        public static readonly string CLASS_ID = "d/webapp.layer";

        private PreviewManager pm;
        private UpdateTimer tileUpdateTimer;
        private ComponentCacheWebAppLayer layerList = null;
        private CSTimer testTimer;
        /// @endcond

        private class UpdateTimer : ITimer
        {
            public const int CHANNEL_UPDATE_INTERVAL = 60000; // 1min

            private CompWebAppLayer parent = null;
            private CSTimer updateTimer = null;
            public UpdateTimer(CompWebAppLayer parentComp) 
            {
                parent = parentComp;
                FSLogger.InfoC("Starting webapptile update timer [%s1] Inverval: %d1", CHANNEL_UPDATE_INTERVAL, parent?.ID);
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(CHANNEL_UPDATE_INTERVAL);
                updateTimer.SetHandler(this);
                updateTimer.Start();
            }

            ~UpdateTimer() 
            {
                FSLogger.InfoC("Stop webapptile update timer [%s1]", parent?.ID);
            }

            /// <summary>
            /// Stops and drops the BPI timer so no further OnUpdateTiles events are sent; safe to
            /// call twice because of the null-conditional stop.
            /// </summary>
            public void Destroy()
            {
                updateTimer?.Stop(true);
                updateTimer = null;
            }

            /// @brief callback function for receiving timer event from BPI.
            /// @see iBPITimer
            public bool OnTimer() {
                FSLogger.InfoC("Send Event to update the progress bar on the preivew channel [%s1].", parent?.ID);
                // The update runs through FSEventManager rather than directly in the timer
                // callback; parent is dereferenced here without a null check, so the timer must
                // only be built with a non-null owner.
                FSEventManager.Send(parent.OnUpdateTiles, new FSEventManager.Object(null));
                // Returning true keeps the timer firing every CHANNEL_UPDATE_INTERVAL, 60000 ms,
                // until Destroy stops it.
                return true;
            }
        }

        /// @cond
        protected class ComponentCacheWebAppLayer : ComponentCache
        {
            public string InstanceID { get; set; }

            private Component parent = null;
            private PreviewManager pm = new PreviewManager();
            public int value = 1;
///@endcond
            public ComponentCacheWebAppLayer(Component parent)
            {
                this.parent = parent;
            }

            /// @brief Provides the list of item Id's (InstanceIds) of WebApp tiles to layer for this ComponentCache.
            /// This method iterates through the webAppChannels based on whether they are within the current time bound to layer.
            /// CompWebAppList InstanceId and also the item Id processed in the current iteration.
            /// @param[out] items array of strings of item ids.
            /// @see ComponentCache
            public override bool GetItems(out string[] items)
            {
                FSLogger.DebugC("parent:%s1, InstanceID:%s2",parent?.Parent?.InstanceID, InstanceID);

                List<string> item_list = new List<string>();
                int okChildCount = 0;
                string strChildList = "";
                long curTime = FSLogger.CurrentUTCLong();


                string[] childs = pm.Childs(InstanceID);
                // A null child list yields false with a null array; an empty list still returns
                // true with an empty array.
                if (childs == null) {
                    FSLogger.DebugC("item null");
                    items = null;
                    return false;
                }

                FSLogger.ErrorC("CompWebAppLayer CompList Count: %d1",childs.Length);
                for (int i = 0; i < childs.Length; ++i)
                {
                    long fromUTC = 0;
                    long untilUTC = 0;
                    bool isLayer = false;
                    CompWebAppTile.GetExtension(pm.Data(childs[i]), ref fromUTC, ref untilUTC, ref isLayer);
                    FSLogger.DebugC("cur:%d1, from:%d2, until:%d3", curTime, fromUTC, untilUTC);

                    // A tile passes if now lies within [from, until] inclusive, or if until is 0,
                    // which admits it regardless of from; && binds tighter than ||, so until == 0
                    // alone is enough.
                    if ( ( fromUTC <= curTime) && (curTime <= untilUTC) || (untilUTC == 0) )
                    {
                        FSLogger.DebugC("Add Item, CompWebAppTile ID: %s1", childs[i]);
                        
                        //The item count is limited by Max number.
                        if ( item_list.Count < AppListManager.MAX_TILE)
                        {
                            item_list.Add(Component.ComponentID(CompWebAppTile.CLASS_ID, childs[i]));
                        }
                        okChildCount++;
                        strChildList = strChildList + childs[i] + " "; 
                    }
                    else
                    {
                        FSLogger.DebugC("Delete Item, CompWebAppTile ID: %s1",childs[i]);
                    }
                }
                items = item_list.ToArray();

                // The count compared here includes tiles dropped by the cap, so this fires only
                // when more valid tiles existed than were returned.
                if (okChildCount > AppListManager.MAX_TILE) {
                    FSLogger.ErrorC("%s1 has %d1 of child. (Max:40|ChildList:%s2)", parent?.Parent?.InstanceID, okChildCount, strChildList);
                }
                return true;
            }
        }

        private class WebAppLayerElement : Element
        {
            public WebAppLayerElement(Entity parent, string json = null) : base(parent, json)
            {
            }

            public override void Update()
            {
            }
        }
    
        /// @brief Create by BPIFactory.GetBpiBuilder.SetAllocComponentCallback(CompWebAppLayer.Alloc);
        /// @return an instance of CompWebAppLayer
        /// @see BPIFactory
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompWebAppLayer(parent, instanceId);
        }

        /// @briefPerform the display process for the rows.
        /// This function draws the UI for the rows and
        /// performs the typical User Action when a user selects a row tile.
        /// e.g. When selected, launch the respective WebApp.
        /// @see Component
        public override void OnShow()
        {
            // Exceptions from base.OnShow are logged and swallowed so a failing row does not stop
            // the home screen from showing.
            try
            {
                FSLogger.DebugC("OnShow %s1", ID);
                base.OnShow();
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// @brief terminates the component
        /// @see Component
        public override void OnExit()
        {
            base.OnExit();
            // The update timer is destroyed after base.OnExit so no progress events reach a
            // component that has exited.
            if (tileUpdateTimer != null)
            {
                tileUpdateTimer.Destroy();
            }
            tileUpdateTimer = null;
        }

        public void ResetProgressTimer()
        {
            // The old timer is destroyed before a new one is created inside the event, so at most
            // one update timer runs for this layer.
            FSEventManager.Send(obj =>
            {
                if (tileUpdateTimer != null) tileUpdateTimer.Destroy();
                tileUpdateTimer = new UpdateTimer(this);
            },new FSEventManager.Object(null));
        }

		/// @brief required to implement ITimer.
        public bool OnTimer()
        {
            // layerList is dereferenced without a check, so this handler assumes the cache has
            // been assigned.
            FSLogger.InfoC("%d1",layerList.value);
            // Flipping value between 1 and 0 changes the cache state before ReloadChild; starting
            // from 1 the sequence is 0, 1, 0, ...
            layerList.value = ( layerList.value == 1 ) ? 0 : 1;
            ReloadChild();
            return true;
        }

        /// <summary>
        /// Runs once per update-timer tick; returns early when the control has not been created
        /// yet.
        /// </summary>
        private void OnUpdateTiles(FSEventManager.Object obj)
        {
            int chCount = 0;
            int tileRemainTimeout = 0;
            if (m_control == null)
            {
                FSLogger.DebugC("m_conitrol of %s1 is null", ID);
                return;
            }
            foreach (var item in m_control.listComponent)
            {
                if (item is CompWebAppTile)
                {
                    var tile = item as CompWebAppTile;
                    if (tile.HasProgressBar())
                    {
                        chCount++;
                    }

                    if( tile.IsProgressBarTimeOut()) 
                    {
                        tileRemainTimeout++;
                    }
                }
            }

            FSLogger.DebugC("[%s1] ProgressTile %d1, TimeoutTile %d2", ID, chCount, tileRemainTimeout);

            // Case 1. : Timer up event because of the mission completion 
            if ( tileRemainTimeout > 0)
            {
                FSLogger.DebugC("[%s1] Reload children tiles.",ID);
                ReloadChild();
            }
            // Case 3. : received Timer event for updating ProgressBars 
            else if (chCount > 0) {

                // Force to update UI 
                FSLogger.DebugC("[%s1] Update children tiles.",ID);
                foreach (var item in m_control.listComponent)
                {
                    if (item is CompWebAppTile)
                    {
                        // Elements are updated before the item so the item refresh uses the new
                        // progress values.
                        item.UpdateElements();
                        item.UpdateItem();
                    }
                }
            }
        }
    }
}
