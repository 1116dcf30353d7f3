/*
 * Runs the main launcher row, a layer whose child tile list comes from the media launcher manager.
 * Add, remove, rename, move, insert and reload calls are applied to the base layer first and then
 * mirrored into that manager. Run and OnExit register and clear this layer with both the app list
 * manager and the media launcher manager. Moving or adding a tile also checks a stored source ID,
 * so that moving the live TV tile can place and enable a TV Plus tile after the tile before it.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    class CompLauncherLayer : ComponentAppLayerBase
    {
        public static readonly string CLASS_ID = "d/launcher.layer";
        /// <summary>
        /// Media launcher manager singleton, fetched once in the constructor and kept in step with
        /// every tile change.
        /// </summary>
        private MediaLauncherManager mlm = null;

        public CompLauncherLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            mlm = MediaLauncherManager.GetInstance();
            m_control = new CompLauncherLayerControl(this, new CompLauncherLayerCache());

            Elements = new CompLauncherLayerElement[]
            {
                new CompLauncherLayerElement(this)
            };

            CurrentElement = Elements[0];
        }

        ~CompLauncherLayer()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLauncherLayer(parent, instanceId);
        }

        public override void OnExit()
        {
            // Both managers' registrations are cleared before base.OnExit runs, the reverse of the
            // order used in Run.
            mlm.SetLauncherLayer(null);
            AppListManager.GetInstance().SetLauncherLayer(null);
            base.OnExit();
        }

        public override void Run(int syncCount = 0)
        {
            // The caller's syncCount is ignored and 1 is always passed to the base; registration
            // with both managers happens only after the base run.
            base.Run(1);
            AppListManager.GetInstance().SetLauncherLayer(this);
            mlm.SetLauncherLayer(this);
        }

        public override bool WantToFocus(ref int priority)
        {
            // Priority 5 matches the priority written into the element's UI JSON.
            priority = 5;
            return true;
        }

        public override void OnMove(int from, int to)
        {
            try
            {
                FSLogger.DebugC("OnMove from: " + from + ", to: " + to);

                int kpiChannelNumber = 0;
                string kpiChannelDiplay = "";
                int kpiIndex = 0;

                // The tile is looked up and focused at the old index before the move, and its
                // channel number is read then, so the KPI report describes the moved tile. Any
                // exception, such as from an out-of-range index, lands in the catch and is only
                // logged.
                Component comp = m_control.listComponent[from];
                comp.SetStatus(Component.Status.Focus);

                comp.PositionIndex(ref kpiChannelNumber, ref kpiChannelDiplay, ref kpiIndex);

                base.OnMove(from, to);
                AppListManager.GetInstance().MoveComponent(from, to);

                KPIManager.SendMoveLauncher(comp, kpiChannelNumber);
            }
            catch
            {
                FSLogger.ErrorC("OnMove Fail from: " + from + ", to: " + to + ", child count: " + m_control.listComponent.Count);
            }
        }

        public override void OnRemove(Entity entity)
        {
        }

        public override void ReloadSmartHub(bool force = false)
        {
            base.ReloadSmartHub(force);
        }

        public override bool AddComponent(string id, bool move, object userdata)
        {
            try
            {
                // Returns true when the base add and the manager add both finish without throwing,
                // and false after logging an exception from either.
                base.AddComponent(id, move, userdata);

                mlm.Add(id, move, userdata);
                FSLogger.DebugC("AddComponent: " + id + " , " + move.ToString());
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
        }

        public override void RemoveComponent(string id)
        {
            base.RemoveComponent(id);
            mlm.Remove(id);
        }

        public override void RenameComponent(string oldname, string newname)
        {
            base.RenameComponent(oldname, newname);
            mlm.Rename(oldname, newname);
        }

        public override void MoveComponent(int from, int to)
        {
            // Reads the ID at index "from" before both moves run, so it is the moved tile's ID. A
            // "from" past the tiles still passes the move on.
            string movedId = from < m_control.listComponent.Count ? m_control.listComponent[from].ID : null;
            // The base list moves first, then the manager, then the source check gets to-1, the
            // tile just before the new position. A move to index 3 passes index 2, and a move to
            // index 0 passes -1, which yields no previous ID.
            base.MoveComponent(from, to);
            mlm.Move(from, to);
            CheckAddToHomeSource(movedId, to-1);
        }

        public override int LauncherTileCount()
        {
            return m_control.listComponent.Count;
        }

        public override Component InsertComponent(string previous, string id, bool move, object userdata)
        {
            base.InsertComponent(previous, id, move, userdata);

            // When CheckMax reports true the manager is not told about the insert, though the base
            // insert has already run; callers get null either way.
            if (mlm.CheckMax(id))
            {
                return null;
            }

            mlm.Insert(previous, id, move, userdata);

            return null;
        }

        public override void OnChildEvent(Component.ChildEvent type, Component comp)
        {
            base.OnChildEvent(type, comp);
            FSLogger.DebugC(FSLogger.GetEnumName(type) + ", " + comp.ID);
            switch (type)
            {
                case Component.ChildEvent.OnAdd:
                    {
                        // A child whose ID begins with the stored AddedToHomeSourceID and is
                        // exactly the TV Plus ID enables TV Plus and clears the stored key. Every
                        // added child is then given its menu and refreshed.
                        var id = Singleton<Vdb>.GetInstance().DataCustomKey("AddedToHomeSourceID")?.ToString();

                        if (!string.IsNullOrEmpty(id) && comp.ID.StartsWith(id))
                        {
                            if (comp.ID == Globals.LIVETV_TVPLUS_ID)
                            {
                                Singleton<VirtualService>.GetInstance().EnableTVPlus();
                                Singleton<Vdb>.GetInstance().SetCustomKey("AddedToHomeSourceID", "");
                            }
                        }
                        OnAddChild(comp);
                    }
                    break;
                case Component.ChildEvent.OnFocus:
                    // Focus events are passed up to the parent; other event types go no further
                    // than the base handler.
                    Parent?.OnChildEvent(type, comp);
                    break;
            }
        }

        private void OnAddChild(Component comp)
        {
            LauncherCommon.AttachMenu(comp);
            comp.UpdateElements();
            comp.UpdateItem();
        }

        /// <summary>
        /// Acts only when the moved ID begins with the stored source ID. For the live TV tile, if
        /// no TV Plus tile exists and the virtual service count is above 0, TV Plus is inserted
        /// after the tile at prevIndex and enabled. The stored key is cleared whenever the prefix
        /// matched, whether or not TV Plus was added.
        /// </summary>
        private void CheckAddToHomeSource(string id, int prevIndex)
        {
            var src_id = Singleton<Vdb>.GetInstance().DataCustomKey("AddedToHomeSourceID")?.ToString();
            if(!string.IsNullOrEmpty(src_id) && id.StartsWith(src_id))
            {
                if (id == Globals.LIVETV_TV_ID)
                {
                    if(!AppListManager.GetInstance().CheckComponent(Globals.LIVETV_TVPLUS_ID))
                    {
                        int service_count = 0;
                        if (Singleton<Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager>.GetInstance().GetVirtualServiceCount(ref service_count) && service_count > 0)
                        {
                            var prevID = prevIndex >= 0 ? m_control?.listComponent[prevIndex]?.ID : null;
                            AppListManager.GetInstance().InsertComponent(prevID, Globals.LIVETV_TVPLUS_ID, false, null);
                            Singleton<VirtualService>.GetInstance().EnableTVPlus();
                        }
                    }
                }
                Singleton<Vdb>.GetInstance().SetCustomKey("AddedToHomeSourceID", "");
            }
        }

        public override void ReloadAppLayer(List<string> list)
        { 
            base.ReloadAppLayer(list);
            mlm.ReloadAppLayer(list);
        }
    }

    class CompLauncherLayerCache : ComponentCache
    {
        public CompLauncherLayerCache()
        {
        }

        public override bool GetItems(out string[] items)
        {
            // The child list is exactly the manager's current list in its order, and the call
            // always reports success.
            items = MediaLauncherManager.GetInstance().GetCurrentList().ToArray();

            foreach (string item in items)
            {
                FSLogger.DebugC("Child list - " + item);
            }

            return true;
        }
    }

    class CompLauncherLayerControl : ComponentControl
    {
        public CompLauncherLayerControl(Component comp, ComponentCache list) : base(comp, list)
        {
        }
    }

    class CompLauncherLayerElement : Element
    {
        public CompLauncherLayerElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            // Priority 5 matches WantToFocus.
            Dictionary<string, object> root = new Dictionary<string, object>()
            {
                { "title", "Launcher"},
                { "priority", 5 }
            };

            Dictionary<string, object> extension = new Dictionary<string, object>()
            {
                { "item_width", 13},
                { "item_height", 13 }
            };

            root.Add("extension", extension);

            UIJson = JsonMap.Serialize(root);
        }
    }
}
