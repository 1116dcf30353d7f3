/*
 * Runs a category layer component whose tiles come from PreviewManager data keyed by instance id.
 * Run builds the list cache, one element, the control and an idle lock timer, then registers for
 * rating-lock changes; OnExit releases these in reverse. A rating change restarts the lock timer,
 * and when it fires, a posted event makes every child re-read its element JSON and refresh its
 * item. The list keeps only children whose display window allows them now and, when any child has
 * a window, arms a second timer that reloads and updates the parent's children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompDHCategoryLayer : TV.Service.CoBA.Core.Component, ITimer
    {
        /// <summary>
        /// Hides the base class's CLASS_ID and is handed to the base constructor, so the component
        /// registers under this value.
        /// </summary>
        public new static readonly string CLASS_ID = "d/dhcategory.layer";

        PreviewManager pm = PreviewManager.GetInstance();
        private CompDHCategoryLayerList LayerList = null;

        // for child-lock
        private RatingLockInfo.RatingSettingChanged delegatedRatingSettingChanged;
        /// <summary>
        /// Passed to GetTimer as the delay of the lock refresh timer.
        /// </summary>
        private static readonly uint LockUpdateTime = 3000;
        private string countryCode = "";
        /// <summary>
        /// Created in Run without being started; UpdateChildLock recreates it when OnExit has
        /// already cleared it.
        /// </summary>
        private CSTimer lockUpdateTimer = null;

        public CompDHCategoryLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
        	FSLogger.DebugC(instanceId);
        }

        ~CompDHCategoryLayer()
        {
            FSLogger.DebugC(base.InstanceID);
        }

        /// <summary>
        ///  Allocation for Host App
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="instanceId"></param>
        /// <returns></returns>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompDHCategoryLayer(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            FSLogger.DebugC("Run : %s1 / %d1", InstanceID, syncCount);

            LayerList = new CompDHCategoryLayerList(this);
            LayerList.InstanceID = InstanceID;

            // The element starts from the preloaded JSON so it has content before the step below
            // replaces it.
            Elements = new Element[] { new CompDHCategoryLayerElement(parent: this, json: pm.DataWithPreloading(InstanceID)) };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, LayerList);
            
            try
            {
                // If reading the current JSON throws, the exception is logged and the element
                // keeps the preloaded JSON.
                CurrentElement.UIJson = pm.Data(InstanceID);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            // The timer is only set up here; it starts counting only from UpdateChildLock after a
            // rating change.
            lockUpdateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(LockUpdateTime);
            lockUpdateTimer.SetHandler(this);

            RegisterEvent();

            // The base Run comes last so the list, element and control already exist when it runs.
            base.Run(syncCount);
        }

        public override void OnShow()
        {
            try
            {
                FSLogger.DebugC("OnShow %s1", ID);
                base.OnShow();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public override void OnHide()
        {
            FSLogger.DebugC("OnHide %s1", ID);
            base.OnHide();
        }

        public override void OnExit()
        {
            base.OnExit();
            FSLogger.DebugC("OnExit : %s1", InstanceID);

            UnregisterEvent();

            if (LayerList != null)
            {
                LayerList.Dispose();
            }

            // With m_control set to null, a lock timer event still queued after exit stops early
            // in OnUpdateTiles.
            Elements = null;
            CurrentElement = null;
            m_control = null;
        }


        public bool OnTimer()
        {
            // The tile refresh is posted as an event instead of running inside the timer callback;
            // the method returns false in every case.
            FSEventManager.Send((e) =>
            {
                OnUpdateTiles(e);
            }, new FSEventManager.Object(null), FSEventManager.Priority.NORMAL);
            return false;
        }

        private void RegisterEvent()
        {
            // The delegate is kept in a field so the same instance can be passed to
            // UnregisterRatingChanged later.
            delegatedRatingSettingChanged = OnRatingSettingChanged;
            Singleton<RatingLockInfo>.GetInstance().RegisterRatingChanged(delegatedRatingSettingChanged);
        }

        private void UnregisterEvent()
        {
            if (lockUpdateTimer != null)
            {
                lockUpdateTimer.Stop(true);
                lockUpdateTimer = null;
            }

            Singleton<RatingLockInfo>.GetInstance().UnregisterRatingChanged(delegatedRatingSettingChanged);
            delegatedRatingSettingChanged = null;
        }

        public void OnRatingSettingChanged()
        {
            FSLogger.ErrorC("%s1", ID);
            UpdateChildLock();
        }

        private void UpdateChildLock()
        {
            try
            {
                // A null timer here means OnExit has already run, so a new one is made before use.
                if (lockUpdateTimer == null)
                {
                    lockUpdateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(LockUpdateTime);
                    lockUpdateTimer.SetHandler(this);
                }
    
                // Stopping first and starting again restarts the timer on each rating change.
                lockUpdateTimer.Stop(true);
                lockUpdateTimer.Start();
            }
            catch (Exception e)
            {
                FSLogger.InfoC("Fail to start lockUpdateTimer %s1", e.Message);
            }
        }

        /// <summary>
        /// For each child in the control's list, the element first re-reads its JSON through
        /// Update, then UpdateItem refreshes the item from it.
        /// </summary>
        private void OnUpdateTiles(FSEventManager.Object obj)
        {
            if (m_control == null)
            {
                FSLogger.DebugC("m_conitrol of %s1 is null", ID);
                return;
            }

            foreach (var child in m_control.listComponent)
            {
                FSLogger.DebugC("%s1 update lock state", child.ID);
                child.CurrentElement.Update();
                child.UpdateItem();
            }
        }
    }

    class CompDHCategoryLayerElement : Element
    {
        public CompDHCategoryLayerElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        /// <summary>
        /// Fetches fresh JSON from PreviewManager with the parent's instance id instead of using
        /// the stored value.
        /// </summary>
        public override void Update()
        {
            UIJson = PreviewManager.GetInstance().Data(Parent.InstanceID);
            FSLogger.DebugC("UIJson: %s1", UIJson);
        }
    }

    partial class CompDHCategoryLayerList : ComponentCache, ITimer
    {
        public string InstanceID { get; set; }
        private Component parent = null;
        /// <summary>
        /// This list reads data from its own PreviewManager instance, unlike the layer, which uses
        /// GetInstance.
        /// </summary>
        private PreviewManager pm = new PreviewManager();
        private CSTimer updateTimer = null;
        /// <summary>
        /// 60 × 1000 = 60000, passed to GetTimer as the delay of the window recheck timer.
        /// </summary>
        private static readonly uint UPDATE_INTERVAL = 60*1000;
        
        public CompDHCategoryLayerList(Component parent)
        {
            this.parent = parent;
        }

        ~CompDHCategoryLayerList()
        {
            FSLogger.DebugC("CompDHCategoryLayerList Destructor %s1", InstanceID);
        }
        
        public void Dispose()
        {
            if (updateTimer != null)
            {
                updateTimer.Stop(true);
                updateTimer = null;
            }
        }

        private enum ExpireTime
        {
            None = 0,
            NotNow,
            Now,
            Always
        }

        /// <summary>
        /// Classifies a preview tile by its display window (extension display_from / display_until, UTC
        /// seconds): no window is Always; before display_from is NotNow; inside the window (an empty or 0
        /// display_until is open-ended) is Now; past display_until, or no data, is None.
        /// </summary>
        private ExpireTime CheckExpire(string id, ulong nowTime)
        {
            string data = pm.Data(id);
            if (string.IsNullOrEmpty(data))
            {
                return ExpireTime.None;
            }
            DHPreviewData preview;
            try
            {
                preview = DHPreviewData.Deserializer<DHPreviewData>(data);
            }
            catch (Exception)
            {
                return ExpireTime.None;
            }
            // A missing or non-numeric bound fails TryParse and leaves 0, which counts as no
            // bound. With from=100 and until=200: now=50 gives NotNow, now=150 gives Now, now=250
            // gives None.
            ulong.TryParse(preview?.extension?.display_from, out ulong from);
            ulong.TryParse(preview?.extension?.display_until, out ulong until);
            if (from == 0 && until == 0)
            {
                return ExpireTime.Always;
            }
            if (nowTime < from)
            {
                return ExpireTime.NotNow;
            }
            if (until == 0 || nowTime <= until)
            {
                return ExpireTime.Now;
            }
            return ExpireTime.None;
        }

        /// <summary>
        /// Returns false with null items only when PreviewManager has no child list; otherwise
        /// returns true, even with an empty array.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            FSLogger.DebugC("parent:%s1, InstanceID:%s2", parent?.Parent?.InstanceID, InstanceID);
            List<string> items_ = new List<string>();
            string[] childs = pm.Childs(InstanceID);

            if (childs == null)
            {
                FSLogger.DebugC("item null");
                items = null;
                return false;
            }

            FSLogger.DebugC("CompDHCategoryLayerList CompList Count: %d1", childs.Length);

            // Whole UTC seconds, the same unit the display_from and display_until bounds are
            // compared in.
            ulong nowTime = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            bool hasTime = false;
            // Children with a window, including future ones that are left out, set hasTime so the
            // list is checked again later; Always children never do. For example, A Always, B in
            // its window and C in the future give items A and B with hasTime true.
            for (int i = 0; i < childs.Length; i++)
            {
                ExpireTime e = CheckExpire(childs[i], nowTime);
                switch (e)
                {
                    case ExpireTime.None: break;
                    case ExpireTime.NotNow: hasTime = true; break;
                    case ExpireTime.Now:
                        hasTime = true;
                        items_.Add(Component.ComponentID(CompDHCategoryTile.CLASS_ID, childs[i]));
                        break;
                    case ExpireTime.Always:
                        items_.Add(Component.ComponentID(CompDHCategoryTile.CLASS_ID, childs[i]));
                        break;
                }
            }

            FSLogger.DebugC("[hasTime] : %s1", hasTime ? "T" : "F");
            if (hasTime)
            {
                // The timer is created or restarted inside a posted event, so each call to
                // GetItems that finds a window pushes the next recheck a full interval out.
                FSEventManager.Send((e) =>
                {
                    if (updateTimer == null)
                    {
                        updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(UPDATE_INTERVAL);
                        updateTimer.SetHandler(this);
                    }

                    updateTimer.Stop(true);
                    updateTimer.Start();
                }, null, FSEventManager.Priority.NORMAL);
            }

            FSLogger.DebugC("[%s1] => cur tiles: %d1, all tiles: %d2", InstanceID, items_.Count, childs.Length);
            items = items_.ToArray();
            return true;
        }

        /// <summary>
        /// Reloads the parent's children. If the parent still has a control, each child's UpdateAll
        /// is posted as a separate event. Returns false in every case.
        /// </summary>
        public bool OnTimer()
        {
            using (new CheckTime("OnTimer::UpdateChild " + parent.ID))
            {
                parent.ReloadChild();
                if (parent.m_control != null)
                {
                    foreach (var child in parent.ChildAll())
                    {
                        FSEventManager.Send((o) => { child?.UpdateAll(); }, null, FSEventManager.Priority.NORMAL);
                    }
                }
            }
            return false;
        }
    }
}
