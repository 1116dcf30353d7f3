/*
 * Provides a reference-counted, lock-guarded front end over one shared AppListManagerST that holds
 * the launcher's component list. Each constructor call increments a static count under autolock;
 * the first call checks privileges, creates the shared store and builds the static instance
 * through GetInstance. Almost every member then locks the shared store and forwards the call, so
 * calls from different AppListManager objects are serialized on one monitor. Each object may keep
 * one app-change listener handle, which is replaced by SetAppChangeListener and removed by the
 * finalizer before the count is lowered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// AppListManager Class
    /// </summary>
    public class AppListManager
    {
        /// <summary>
        /// Selects which children VisibleChildCount counts; COMPONENT_LIST has the same value as
        /// App (1), so code comparing these values cannot tell the two names apart.
        /// </summary>
        public enum Type
        {
            All = 0,
            App = 1,
            System = 2,
            // 009: the launcher's component list is the app layer.
            COMPONENT_LIST = App,
        }

        /// <summary>
        /// Max Tile Count
        /// </summary>
        public static readonly int MAX_TILE = 40;

        /// <summary>
        /// Shared by every AppListManager object and used as the lock for all forwarding methods;
        /// it stays null until the first constructor runs and is set back to null when the count
        /// returns to zero.
        /// </summary>
        private static AppListManagerST st = null;
        /// <summary>
        /// Number of constructed objects not yet finalized; it is only changed while autolock is
        /// held.
        /// </summary>
        private static int cnt = 0;
        private static readonly object autolock = new object();

        /// <summary>
        /// Handle returned by AddAppChangeListener for this object's listener, kept so the same
        /// registration can be removed later.
        /// </summary>
        private AppListManagerST.ObjChangeApp obj = null;

        /// <summary>
        /// Assigned only by SetLauncherManager, and only when the argument really is a
        /// LauncherManagerBase.
        /// </summary>
        internal static LauncherManagerBase launcherManager = null;

        /// <summary>
        /// Lazily created shared object returned by GetInstance; it keeps one count alive while it
        /// is referenced.
        /// </summary>
        private static AppListManager instance = null;


        /// <summary>
        /// AppListManager Constructor
        /// </summary>
        public AppListManager(IChangeApp listener = null)
        {
            lock (autolock)//ST-Code  6277706: Lock should not be acquired on 'this'.
            {
                cnt++;
                // Setup runs only for the first object. Example: the first constructor raises cnt
                // to 1, creates st, then GetInstance builds a second object on the same thread.
                // Because the monitor is re-entrant, that second object raises cnt to 2 and skips
                // this block.
                if (cnt == 1)
                {
                    FSPrivilegeUtil.PrivilegeChecker();
                    FSLogger.DebugC("new AppListManagerST");
                    st = new AppListManagerST();
                    GetInstance();
                }
                FSLogger.DebugC("AppListManager Constructor:%d1", cnt);
                if (listener != null)
                {
                    // The listener is registered on the shared store, so it receives changes
                    // caused through any AppListManager object.
                    obj = st.AddAppChangeListener(listener);
                }
            }
        }

        /// <summary>
        /// AppListManager Destructor
        /// </summary>
        ~AppListManager()
        {
            // The listener is removed under the store lock first, and the count is changed
            // afterwards under autolock, so both steps use st while it is still set.
            lock (st)
            {
                if (obj != null)
                {
                    st.RemoveAppChangeListener(obj);
                }
            }
            lock (autolock)
            {
                cnt--;
                FSLogger.DebugC("AppListManager Destructor:%d1", cnt);
                if (cnt == 0)
                {
                    // Once st is null, a later call that reaches lock(st) throws
                    // ArgumentNullException, because C# does not allow locking on null.
                    st = null;
                }
            }
        }

        /// <summary>
        /// Get Instance
        /// </summary>
        public static AppListManager GetInstance()
        {
            // This check takes no lock. If GetInstance starts the very first construction, the
            // nested call inside the constructor still sees null and builds its own object, and
            // the outer call then stores a different object in instance.
            if (instance == null)
            {
                instance = new AppListManager();
            }
            return instance;
        }
        private void CheckMainThread()
        {
            // Asserts that the calling thread's managed id equals the main thread id reported by
            // the BPI factory.
            FSLogger.Assert(Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID());
        }

        /// <summary>
        /// Add Component
        /// </summary>
        /// <param name="id">Component ID</param>
        /// <param name="move">move(default:true)</param>
        /// <param name="userdata">(default:null)</param>
        public bool AddComponent(string id, bool move = true, object userdata = null)
        {
            lock (st)
            {
                FSLogger.ErrorC("AddComponents id%s1, move%s2", id, move ? "T" : "F");
                // The shared store decides whether the add succeeds; this method only logs the
                // result and returns it.
                bool ret = st.AddComponent(id, move, userdata);
                FSLogger.DebugC("AddComponents ret:%s1", ret ? "T" : "F");
                return ret;
            }
        }

        /// <summary>
        /// Insert Component
        /// </summary>
        public Component InsertComponent(string previous, string id, bool move = true, object userdata = null)
        {
            lock (st)
            {
                FSLogger.ErrorC("InsertComponent previons:%s1, id:%s2, move:%s3", previous, id, move ? "T" : "F");
                Component comp = st.InsertComponent(previous, id, move, userdata);
                FSLogger.DebugC("InsertComponent Comp.ID:%s1", comp?.ID);
                return comp;
            }
        }

        /// <summary>
        /// Remove Component
        /// </summary>
        /// <param name="id">Removed Component ID</param>
        public void RemoveComponent(string id)
        {
            lock (st)
            {
                FSLogger.ErrorC("RemoveComponent:%s1", id);
                // Under CoBA_2 the id is removed from the add-to-home list before the existence
                // check, so that removal happens even when the component is not found.
                if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_2)
                {
                    Singleton<AddToHomeManager>.GetInstance().RemoveFromAddList(id);
                }
                // The check and the removal run under the same lock, so no other forwarding call
                // can remove the id between them.
                if (st.CheckComponent(id))
                {
                    st.RemoveComponent(id);
                }
                else
                {
                    FSLogger.ErrorC("Can't find %s1", id);
                }
            }
        }

        /// <summary>
        /// Rename Component
        /// </summary>
        /// <param name="oldname">the name will be change(origin)</param>
        /// <param name="newname">new name</param>
        public void RenameComponent(string oldname, string newname)
        {
            lock (st)
            {
                FSLogger.ErrorC("RenameComponent : %s1 / %s2", oldname, newname);
                st.RenameComponent(oldname, newname);
            }
        }

        /// <summary>
        /// Move Component
        /// </summary>
        /// <param name="from">from</param>
        /// <param name="to">to</param>
        public void MoveComponent(int from, int to)
        {
            lock (st)
            {
                FSLogger.ErrorC("MoveComponent from:%d1, to:%d2", from, to);
                st.MoveComponent(from, to);
            }
        }

        /// <summary>
        /// Has The Component
        /// </summary>
        public bool CheckComponent(string id)
        {
            lock (st)
            {
                FSLogger.DebugC("CheckComponent");
                return st.CheckComponent(id);
            }
        }

        /// <summary>
        /// Return All Component List
        /// </summary>
        public global::System.Collections.Generic.List<string> Components()
        {
            lock (st)
            {
                FSLogger.DebugC("Components");
                return st.Components();
            }
        }

        /// <summary>
        /// Return All Component
        /// </summary>
        public bool GetComponents(string id, ref List<Component> list)
        {
            lock (st)
            {
                FSLogger.DebugC("GetComponents");
                // Passes 9999 for both the maximum count and the depth, which is the widest
                // request available through this public overload.
                return st.GetComponents(id, ref list, 9999, 9999);
            }
        }

        /// <summary>
        /// Fixes the depth at 9999 and lets the caller limit only the count.
        /// </summary>
        public bool GetComponents(string id, ref List<Component> list, int max) => GetComponents(id, ref list, max, 9999);

        internal bool GetComponents(string id, ref List<Component> list, int max, int depth)
        {
            lock (st)
            {
                FSLogger.DebugC("GetComponents");
                return st.GetComponents(id, ref list, max, depth);
            }
        }

        /// <summary>
        /// Update All
        /// </summary>
        public void UpdateAll()
        {
            lock (st)
            {
                st.UpdateAll();
            }
        }

        /// <summary>
        /// Create Instance
        /// </summary>
        public Component CreateInstance(string id, Component parent)
        {
            // parent must not be null, because parent.ID is read here for logging before any
            // check.
            FSLogger.ErrorC("CreateInstance %s1, parent : %s2", id, parent.ID);
            // Only the app-layer class may act as parent; for any other parent this returns null
            // and asks the ComponentManager for nothing. This method does not lock st.
            if (parent.ID != ComponentAppLayerBase.CLASS_ID)
            {
                FSLogger.ErrorC("Invalid Parent : %s1", parent.ID);
                return null;
            }
            return Singleton<ComponentManager>.GetInstance().Instance(id, parent);
        }

        /// <summary>
        /// Set the launcher application. This component will be only one per CoBA Framework.
        /// </summary>
        /// <param name="appLayer">ComponentAppLayerBase instance</param>
        public void SetLauncherLayer(ComponentAppLayerBase appLayer)
        {
            // The null-conditional keeps a null layer from throwing during logging; the null value
            // is still passed on to the store.
            FSLogger.ErrorC("Create Instance: %s1", appLayer?.ID);
            lock (st)
            {
                st.SetLauncherLayer(appLayer);
            }
        }
        internal void Finish()
        {
            lock (st)
            {
                st.Finish();
            }
        }
        internal void SetInitialFocusID(string CompID)
        {
            lock (st)
            {
                FSLogger.ErrorC("SetInitiailFocusID :%s1", CompID);
                st.SetInitialFocusID(CompID);
            }
        }
        internal int VisibleChildCount(AppListManager.Type type)
        {
            lock (st)
            {
                return st.VisibleChildCount(type);
            }
        }
        internal void SetAppChangeListener(IChangeApp listener)
        {
            lock (st)
            {
                // The previous registration is removed before the new one is added, so each object
                // holds at most one listener handle.
                if (obj != null)
                {
                    st.RemoveAppChangeListener(obj);
                }
                obj = st.AddAppChangeListener(listener);
            }
        }
        internal void Preloading(string id)
        {
            lock (st)
            {
                st.Preloading(id);
            }
        }
        internal void LoadApp(int loadDepth = -1)
        {
            lock (st)
            {
                st.LoadApp(loadDepth);
            }
        }
        internal void SetRootComponent(Component comp)
        {
            lock (st)
            {
                st.SetRootComponent(comp);
            }
        }
        /// <summary>
        /// Set focus on Show
        /// </summary>
        public void SetFocusOnShow()
        {
            lock (st)
            {
                st.SetFocusOnShow();
            }
        }
        internal void NotifyComponent(LauncherChangedEventArgs arg)
        {
            lock (st)
            {
                st.NotifyComponent(arg);
            }
        }
        /// <summary>
        /// Set LauncherManager instance
        /// for launcher Background Color.
        /// To make internal MEthod.
        /// LauncherManager is singleton type But Singleton is internal.
        /// </summary>
        public static void SetLauncherManager(object launcherManagerBase)
        {
            // A null argument is logged here and then also fails the type test below, so it logs a
            // second error and launcherManager keeps its earlier value.
            if (launcherManagerBase == null)
            {
                FSLogger.ErrorC("LauncherManagerBase is null");
            }
            if (launcherManagerBase is LauncherManagerBase)
            {
                launcherManager = launcherManagerBase as LauncherManagerBase;
            }
            else
            {
                FSLogger.ErrorC("input object is not LauncherManagerBase");
            }
        }
        /// <summary>
        /// Reload the launcher application. The previous launcher component will be deleted.
        /// </summary>
        /// <param name="list">application id list</param>
        /// <param name="callerId">caller id for debugging</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ReloadAppLayer(List<string> list, string callerId)
        {
            FSLogger.ErrorC("ReloadAppLayer by %s1", callerId);
            // A null, empty or whitespace caller id throws before the lock is taken, so the app
            // layer is not reloaded in that case.
            if (string.IsNullOrWhiteSpace(callerId))
            {
                throw new Exception("callerId is null");
            }
            lock (st)
            {
                st.ReloadAppLayer(list);
            }
        }
    }
}
