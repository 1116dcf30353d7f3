/*
 * Keeps the launcher's component tree, its listeners and its initial focus in step with one
 * another. Edits such as add, insert, remove, rename, move, reset and reload go to an
 * IAppListHandler. Each edit then goes through InvokeListener, which refreshes the launcher vconf
 * and posts one event per live listener. LoadApp runs the root component through
 * ComponentThreadPool, waits for element updates, picks a focus target and orders previews to
 * preload. SetFocusOnShow tries a fixed chain of focus strategies; most of them read the caller id
 * and app-control JSON from Vdb. Disclaimer changes and a SmartHub reset trigger both rebuild the
 * launcher through LauncherReset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

using static Tizen.TV.Service.CoBA.Common.FSLogger;
using static Tizen.TV.Service.CoBA.Core.CoBAVersionManager.Version;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class AppListManagerST : FSLogger.IExceptionLog, IChangeValue,
        TV.Service.CoBA.Core.Util.IDisclaimerChangedListener
    {
        /// <summary>
        /// App-control key whose value names a component ID that
        /// SetFocusOnComponentViaAppControlData focuses directly.
        /// </summary>
        private static readonly string COBA_REQUEST_FOCUS_ON = "__COBA_REQUEST_FOCUS_ON__";

        /// <summary>
        /// A listener registration. It holds the listener only weakly, and its delete flag marks it
        /// for removal on the next InvokeListener pass.
        /// </summary>
        public class ObjChangeApp
        {
            public WeakReference<IChangeApp> handler;
            public bool delete = false;
            public ObjChangeApp(WeakReference<IChangeApp> handler)
            {
                this.handler = handler;
            }
        }

        /// <summary>
        /// Receives every launcher edit; SetAppListHandler sets it to an AppLayerHandler in the
        /// constructor before anything else runs.
        /// </summary>
        internal IAppListHandler handler = null;
        /// <summary>
        /// Root of the tree. GetComponents, UpdateAll and LoadApp read it, and in the CoBA_1 path
        /// the constructor sets it through SetRootComponent.
        /// </summary>
        internal Component componentFirstScreen = null;
        /// <summary>
        /// When set and resolvable, DetermineFocus prefers this ID over every other focus candidate
        /// after LoadApp.
        /// </summary>
        internal string initialFocusID = null;
        /// <summary>
        /// Guards listHandler only; InvokeListener releases it before calling or posting to any
        /// listener.
        /// </summary>
        internal object listHandlerLock = new object();
        internal List<ObjChangeApp> listHandler = new List<ObjChangeApp>();

        /// <summary>
        /// The handler is created first, so the launcher methods can be used once construction
        /// returns, even while the listener registration below is still pending.
        /// </summary>
        public AppListManagerST()
        {
            using (var checkTime = new CheckTime("AppListManagerST:Constructor"))
            {
                SetAppListHandler();
                checkTime.Check();
                // Only CoBA_1 binds the root component and creates the thread pool here; a
                // ComponentManager failure is logged and rethrown as a new Exception, so
                // construction fails.
                if (CoBAVersionManager.CoBAVersion == TV.Service.CoBA.Core.CoBAVersionManager.Version.CoBA_1)
                {
                    // Set root component for 'ComponentFirstScreen'
                    try
                    {
                        SetRootComponent(Singleton<ComponentManager>.GetInstance().Instance(ComponentFirstScreen.CLASS_ID));
                        DebugC("ComponentFirstScreen:%s1", s1: componentFirstScreen == null ? "null" : "not null");
                    }
                    catch (Exception e)
                    {
                        DebugC("ComponentManager::AllocInstance function shall be invoked.");
                        Exception(e);
                        throw new Exception("Should invoke ComponentManager::AllocInstance");
                    }
                    checkTime.Check();
                    Singleton<ComponentThreadPool>.GetInstance();
                }

                RegisterException(this);
                // Disclaimer and Vdb registrations run on a parallel task, and any failure there
                // is only logged; OnDisclaimerChanged and OnChangeValue can therefore fire only
                // after that task has run.
                FSParallelThread.Task(delegate (object o)
                {
                    try
                    {
                        Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);
                        Vdb.GetInstance().RegisterListener(Vdb.IntegerKey.TriggerSmartHubReset, this);
                    }
                    catch (Exception e)
                    {
                        Exception(e);
                    }
                    return null;
                }, null, false, 5000);
            }
        }

        /// <summary>
        /// Mirrors the constructor's registrations so that the disclaimer and Vdb singletons stop
        /// calling back into this instance.
        /// </summary>
        ~AppListManagerST()
        {
            UnregisterException(this);
            Singleton<Disclaimer>.GetInstance().UnregisterEventHandler(this);
            Vdb.GetInstance().UnregisterListener(Vdb.IntegerKey.TriggerSmartHubReset, this);
        }

        public void Finish()
        {
            DebugC("Finish");

            DebugC("Finish");
        }

        private void SetAppListHandler()
        {
            handler = new AppLayerHandler();
        }

        /// <summary>
        /// The list is cleared first, so a false result leaves it empty. With no root set it
        /// returns false at once; otherwise the search and its max/depth limits are left to the
        /// root component.
        /// </summary>
        public bool GetComponents(string id, ref List<Component> list, int max = 9999, int depth = 9999)
        {
            using (new CheckTime("GetComponents:" + id))
            {
                list.Clear();
                if (componentFirstScreen == null) return false;
                bool ret = componentFirstScreen.GetComponents(id, list, max, depth);
                DebugC("Count: %d1", list.Count);
                return ret;
            }
        }

        /// <summary>
        /// Needs the root from SetRootComponent; with no root set, componentFirstScreen is null
        /// here.
        /// </summary>
        public void UpdateAll()
        {
            using (new CheckTime("UpdateAll"))
            {
                componentFirstScreen.UpdateAll();
            }
        }

        /// <summary>
        /// Asks the thread pool to raise the priority of the component with this ID.
        /// </summary>
        public void Preloading(string id)
        {
            Singleton<ComponentThreadPool>.GetInstance().PriorityUp(id);
        }

        /// <summary>
        /// Listeners are told of the add whatever the handler returns. A move also sets Vdb
        /// ChangeAppLayer to 1.
        /// </summary>
        public bool AddComponent(string id, bool move, object userdata = null)
        {
            bool ret = handler.AddComponent(id, move, userdata);
            InvokeListener(new LauncherChangedEventArgs(ChangeType.Add, id, move, ""));
            if (move)
            {
                Vdb.GetInstance().Set(Vdb.IntegerKey.ChangeAppLayer, 1);
            }
            return ret;
        }

        /// <summary>
        /// Reports ChangeType.Add rather than Insert, so plain IChangeApp listeners receive
        /// OnAddApp for an insert.
        /// </summary>
        public Component InsertComponent(string previous, string id, bool move, object userdata)
        {
            Component ret = handler.InsertComponent(previous, id, move, userdata);
            InvokeListener(new LauncherChangedEventArgs(ChangeType.Add, id, move, ""));
            if (move)
            {
                Vdb.GetInstance().Set(Vdb.IntegerKey.ChangeAppLayer, 1);
            }
            return ret;
        }

        public void RemoveComponent(string id)
        {
            DebugC("RemoveComponent:%s1", s1: id);
            handler.RemoveComponent(id);
            InvokeListener(new LauncherChangedEventArgs(ChangeType.Remove, id, false, ""));
        }

        public void RenameComponent(string oldname, string newname)
        {
            handler.RenameComponent(oldname, newname);
            InvokeListener(new LauncherChangedEventArgs(ChangeType.Rename, oldname, false, newname));
        }

        /// <summary>
        /// The handler returns the ID of the moved entry; that ID goes to listeners, and
        /// ChangeAppLayer is set to 1 on every move.
        /// </summary>
        public void MoveComponent(int from, int to)
        {
            string id = handler.MoveComponent(from, to);
            InvokeListener(new LauncherChangedEventArgs(ChangeType.Move, id, false, ""));
            Vdb.GetInstance().Set(Vdb.IntegerKey.ChangeAppLayer, 1);
        }

        public bool CheckComponent(string id)
        {
            return handler.CheckComponent(id);
        }

        public List<string> Components()
        {
            return handler.Components();
        }

        public int VisibleChildCount(AppListManager.Type type)
        {
            return handler.VisibleChildCount(type);
        }

        public void SetInitialFocusID(string CompID)
        {
            initialFocusID = CompID;
        }

        public void SetLauncherLayer(ComponentAppLayerBase appLayer)
        {
            handler?.SetLauncherLayer(appLayer);
        }

        /// <summary>
        /// ChangeType.Init has no case in InvokeListener's switch, so only ILauncherChange
        /// listeners hear of a reset; plain IChangeApp listeners get nothing.
        /// </summary>
        internal void LauncherReset()
        {
            handler.LauncherReset();
            InvokeListener(new LauncherChangedEventArgs(ChangeType.Init, "", false, ""));
        }

        /// <summary>
        /// Sends the same Init notice as LauncherReset, so plain IChangeApp listeners are not told
        /// of a reload either.
        /// </summary>
        internal void ReloadAppLayer(List<string> list)
        {
            handler.ReloadAppLayer(list);
            InvokeListener(new LauncherChangedEventArgs(ChangeType.Init, "", false, ""));
        }

        internal void SetRootComponent(Component comp)
        {
            componentFirstScreen = comp;
        }

        /// <summary>
        /// An event callback that updates the Component carried in the event's userdata; userdata
        /// that is not a Component is ignored.
        /// </summary>
        private static void CbUpdate(FSEventManager.Object obj)
        {
            using (new CheckTime("CbUpdate"))
            {
                Component cs = obj.userdata as Component;
                if (cs != null)
                {
                    DebugC("ID:%s1", s1: cs.ID);
                    cs.UpdateAll();
                }
            }
        }

        public void OnChangeValue(string key, object value) { }
        public void OnChangeValue(Vdb.StringKey key, string value) { }

        /// <summary>
        /// Only TriggerSmartHubReset is acted on; every other integer key is ignored.
        /// </summary>
        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
            switch (key)
            {
                case Tizen.TV.Service.CoBA.Core.Vdb.IntegerKey.TriggerSmartHubReset:
                    OnTriggerSmartHubReset(key, value);
                    break;
                default: break;
            }
        }


        /// <summary>
        /// Rebuilds the launcher only when the disclaimer is not in its default-agree state; the
        /// agree state is also placed in the CheckTime label.
        /// </summary>
        public void OnDisclaimerChanged(object arg)
        {
            var isDefaultDisclaimerAgree = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();
            using (new CheckTime($"DefaultDisclaimerAgree: {isDefaultDisclaimerAgree}"))
            {
                if (!isDefaultDisclaimerAgree)
                {
                    LauncherReset();
                }
            }
        }

        /// <summary>
        /// Only value 1 starts a reset; any other value written to the key does nothing.
        /// </summary>
        private void OnTriggerSmartHubReset(Vdb.IntegerKey key, int value)
        {
            if (1 == value)
            {
                using (new CheckTime($"OnTriggerSmartHubReset value: {value}"))
                {
                    LauncherReset();
                }
            }
        }

        /// <summary>
        /// The caller must keep both the listener and the returned handle: the listener is held
        /// weakly, and the handle is needed for removal.
        /// </summary>
        public ObjChangeApp AddAppChangeListener(IChangeApp listener)
        {
            ObjChangeApp obj = new ObjChangeApp(new WeakReference<IChangeApp>(listener));

            lock (listHandlerLock)
            {
                listHandler.Add(obj);
            }
            return obj;
        }

        /// <summary>
        /// Only sets the flag. The entry stays in the list until the next InvokeListener, and the
        /// lock is not taken here.
        /// </summary>
        public void RemoveAppChangeListener(ObjChangeApp obj)
        {
            DebugC("RemoveAppChangeList");
            obj.delete = true;
        }

        internal void NotifyComponent(LauncherChangedEventArgs arg)
        {
            InvokeListener(arg);
        }

        /// <summary>
        /// Works in three steps. Under the lock it drops flagged entries and copies out the
        /// listeners still alive. Then it posts one FSEventManager event per listener, with no lock
        /// held. Last, it purges entries again, catching any flagged while the events were being
        /// posted.
        /// </summary>
        internal void InvokeListener(LauncherChangedEventArgs arg)
        {
            Singleton<LauncherVconfManager>.GetInstance().UpdateLauncherVconf();
            List<IChangeApp> temp = new List<IChangeApp>();
            lock (listHandlerLock)
            {
                // Null entries are kept, since the predicate returns false for them; only entries
                // whose delete flag is set are removed.
                listHandler.RemoveAll(it => null == it ? false : it.delete);
                foreach (ObjChangeApp item in listHandler)
                {

                    // A listener that has been garbage collected yields null and is skipped; its
                    // entry stays in the list.
                    item.handler.TryGetTarget(out IChangeApp o);
                    if (null != o)
                    {
                        temp.Add(o);
                    }
                }
            }

            // type and id are copied into locals before the loop, so each posted delegate captures
            // them.
            var type = arg.type;
            var id = arg.id;

            foreach (var item in temp)
            {
                FSEventManager.Send(delegate (FSEventManager.Object o)
                {
                    // An ILauncherChange listener gets the whole argument and none of the per-type
                    // calls. A plain IChangeApp gets Add/Insert, Move or Remove only; Rename and
                    // Init reach it not at all.
                    if (item is ILauncherChange)
                    {
                        (item as ILauncherChange)?.OnLauncherChanged(arg);
                        return;
                    }
                    switch (type)
                    {
                        case ChangeType.Add:
                        case ChangeType.Insert:
                            item.OnAddApp(id);
                            break;
                        case ChangeType.Move:
                            item.OnMoveApp(id);
                            break;
                        case ChangeType.Remove:
                            item.OnRemoveApp(id);
                            break;
                        default: break;
                    }
                });
            }

            lock (listHandlerLock)
            {
                listHandler.RemoveAll(it => null == it ? false : it.delete);
            }
        }

        public string MakeComponentInfo(int depth, Component cs)
        {
            string debugInfo = "";
            debugInfo += cs.DebugInfo(depth);

            return debugInfo;
        }

        /// <summary>
        /// Builds a text dump bounded by BEGIN and END markers: the System layer section, then the
        /// App layer section. Each top-level child appears as its ID line and then its own
        /// DebugInfo at depth 1. A layer that is missing leaves its section empty.
        /// </summary>
        public string DebugInfo(ref StreamWriter writer)
        {
            string debugInfo = "";
            debugInfo += "# BEGIN----------\n";

            debugInfo += "# SystemLayer\n";

            var sys = handler?.GetAppListComponent(AppListManager.Type.System)?.ChildAll();
            if (sys != null)
            {
                foreach (Component cs in sys)
                {
                    debugInfo += cs.ID + "\n";
                    debugInfo += MakeComponentInfo(1, cs);
                }
            }
            debugInfo += "# AppLayer\n";

            var app = handler?.GetAppListComponent(AppListManager.Type.App)?.ChildAll();
            if (app != null)
            {
                foreach (Component cs in app)
                {
                    debugInfo += cs.ID + "\n";
                    debugInfo += MakeComponentInfo(1, cs);
                }
            }

            debugInfo += "# END  ----------\n";

            return debugInfo;
        }

        #region Extension class

        /// <summary>
        /// Strategies are tried in a fixed order, and the first to return true wins: explicit
        /// app-control request, kept last focus, source key, multiview key, voice settings, Bixby,
        /// launcher priority, any source. SetDefaultFocus is used only when all of them fail.
        /// SetFocusOnCurrentSource runs twice: first gated on an entry point, then as an ungated
        /// late fallback.
        /// </summary>
        public void SetFocusOnShow()
        {
            using (new CheckTime("SetFocusOnShow"))
            {
                if (SetFocusOnComponentViaAppControlData())
                {
                    return;
                }
                if (SetFocusOnLastFocus())
                {
                    return;
                }
                if (SetFocusOnCurrentSource(true))
                {
                    return;
                }
                if (SetFocusOnMultiview())
                {
                    return;
                }
                if (SetFocusOnVoiceCommand())
                {
                    return;
                }
                if (SetFocusOnBixby())
                {
                    return;
                }
                if (SetFocusOnLauncher())
                {
                    return;
                }
                if (SetFocusOnCurrentSource(false))
                {
                    return;
                }
                FSLogger.ErrorC("Set Focus Componet does not exist");
                SetDefaultFocus();
            }
        }

        /// <summary>
        /// Walks to the first child of the system layer, then its first layer, then that layer's
        /// first preview. The first child and each of its layers are run on the way down. The walk
        /// stops with only a log line where a level is missing or empty.
        /// </summary>
        private void SetDefaultFocus()
        {
            FSLogger.DebugC("SetDefaultFocus");

            var systemLayer = handler?.GetAppListComponent(AppListManager.Type.System);

            if (systemLayer == null)
            {
                FSLogger.DebugC("SystemLayer is not created yet");
                return;
            }

            if (systemLayer?.ChildAll() is var systemLayerChild && !(systemLayerChild?.Count > 0))
            {
                FSLogger.DebugC("systemLayerChild does not exist");
                return;
            }
            var focusComponent = systemLayer?.ChildAll()?[0];  // FistScreen
            if (focusComponent == null)
            {
                FSLogger.DebugC("focusComponent is null");
                return;
            }

            Singleton<ComponentThreadPool>.GetInstance().RunComponent(focusComponent);

            var layerList = focusComponent?.ChildAll();
            if (layerList == null || (layerList?.Count <= 0))
            {
                FSLogger.DebugC("layerList does not exist");
                return;
            }
            foreach (Component item in layerList)
            {
                Singleton<ComponentThreadPool>.GetInstance().RunComponent(item);
            }
            var layer = layerList[0];

            var previewComponentList = layer.ChildAll();
            if (previewComponentList == null || (previewComponentList?.Count <= 0))
            {
                FSLogger.DebugC("previewComponentList does not exist");
                return;
            }
            SetFocus(previewComponentList[0]);
            FSLogger.DebugC("SetFocusOnCurrentSource !!!");
        }


        /// <summary>
        /// Needs a non-empty caller app id and app-control JSON that parses to a string map. An
        /// explicit focus-on ID is tried first, with a search limit of 1. Failing that, a group tag
        /// is looked up through PreviewManager to get a component ID, and the first preview of that
        /// component's first layer is focused.
        /// </summary>
        private bool SetFocusOnComponentViaAppControlData()
        {
            string callerAppID = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            if (string.IsNullOrEmpty(callerAppID))
            {
                DebugC("No callerAppID");
                return false;
            }

            string objDataStr = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
            if (string.IsNullOrEmpty(objDataStr))
                return false;
            var appControlData = JsonMap.Deserialize<Dictionary<string, string>>(objDataStr);
            if (appControlData == null)
                return false;
            List<Component> cps = new List<Component>();

            if (appControlData.TryGetValue(COBA_REQUEST_FOCUS_ON, out string focusId))
            {
                GetComponents(focusId, ref cps, 1);
                if (cps.Count != 0)
                {
                    FSLogger.ErrorC("Caller:[%s1] Target:[%s2]", s1: callerAppID, s2: focusId);
                    cps[0].SetFocus();
                    return true;
                }
            }

            if (appControlData.TryGetValue("__COBA_REQUEST_FOCUS_GROUPTAG__", out string groupTag))
            {
                PreviewManager lm = new PreviewManager();
                string compID = "";
                // compID stays "" when the group tag has no ComponentID entry, and the search
                // below then runs with an empty ID.
                lm.Get(groupTag, "ComponentID", ref compID);
                cps = new List<Component>();
                GetComponents(compID, ref cps, 9999);
                if (cps.Count != 0)
                {
                    var cp = cps[0];
                    if (cp.ChildAll() is List<Component> layer && layer?.Count > 0)
                    {
                        if (layer[0].ChildAll() is List<Component> previewComplist && previewComplist?.Count > 0)
                        {
                            previewComplist[0].SetFocus();
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Chosen only when ComponentObserver has a last-focused component that asks to keep its
        /// focus.
        /// </summary>
        private bool SetFocusOnLastFocus()
        {
            var compo = Singleton<ComponentObserver>.GetInstance().LastFocusedComponent();
            DebugC("LastFocusedComponent ID: %s1", s1: compo?.ID);
            if (compo != null && compo.WantToMaintainLastFocus())
            {
                DebugC("SetFocusOnLastFocus !!!");
                SetFocus(compo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies only when entry_point is "multiview_key" and a visible "d/multiscreen" child
        /// exists in the system layer. Once those checks pass it always returns true, focusing the
        /// first visible child that wants focus or, if none does, the multiscreen component itself.
        /// </summary>
        private bool SetFocusOnMultiview()
        {
            var appControlData = Singleton<TV.Service.CoBA.Core.Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
            DebugC("AppControlData: %s1", s1: appControlData);
            if (appControlData == null || appControlData == "")
            {
                return false;
            }
            var dataMap = JsonMap.Deserialize<Dictionary<string, string>>(appControlData);
            if (dataMap == null)
            {
                return false;
            }
            if (!dataMap.ContainsKey("entry_point") || dataMap["entry_point"] != "multiview_key")
            {
                return false;
            }
            if (handler?.GetAppListComponent(AppListManager.Type.System) == null)
            {
                DebugC("SystemLayer is not created yet");
                return false;
            }
            var mvScreen = handler?.GetAppListComponent(AppListManager.Type.System)?.Child("d/multiscreen");
            if (mvScreen == null || !mvScreen.Visible)
            {
                DebugC("d/multiscreen does not exist");
                return false;
            }

            // The multiscreen is run before its layers are walked, so that WantToFocus is asked of
            // its running children.
            Singleton<ComponentThreadPool>.GetInstance().RunComponent(mvScreen);

            var comp = mvScreen;
            bool flag = false;
            foreach (var layer in mvScreen?.ChildAll())
            {
                foreach (var prec in layer?.ChildAll())
                {
                    int priority = 0;
                    if (prec != null && prec.Visible && prec.WantToFocus(ref priority))
                    {
                        comp = prec;
                        DebugC("found item - %s1", s1: comp.ClassID);
                        flag = true;
                        break;
                    }
                }
                if (flag)
                {
                    break;
                }
            }

            SetFocus(comp);
            DebugC("%s1 - SetFocusOnMultiview !!!", s1: comp.ClassID);
            return true;
        }

        /// <summary>
        /// With checkEntryPoint true, it applies only when entry_point is "source_key" or
        /// "no_sign_popup". With false, those checks are skipped, which makes the second call in
        /// SetFocusOnShow a fallback whenever "s/source" exists.
        /// </summary>
        private bool SetFocusOnCurrentSource(bool checkEntryPoint)
        {
            DebugC("checkEntryPoint: %s1", s1: checkEntryPoint ? "T" : "F");
            if (checkEntryPoint)
            {
                var appControlData = TV.Service.CoBA.Core.Vdb.GetInstance().Data(Vdb.StringKey.AppControlData);
                DebugC("AppControlData: %s1", s1: appControlData);
                if (appControlData == null || appControlData == "")
                {
                    return false;
                }
                var dataMap = JsonMap.Deserialize<Dictionary<string, string>>(appControlData);
                if (dataMap == null)
                {
                    return false;
                }
                if (!dataMap.ContainsKey("entry_point") || (dataMap["entry_point"] != "source_key" && dataMap["entry_point"] != "no_sign_popup"))
                {
                    return false;
                }
            }
            if (handler?.GetAppListComponent(AppListManager.Type.System) == null)
            {
                DebugC("SystemLayer is not created yet");
                return false;
            }
            var srcList = handler?.GetAppListComponent(AppListManager.Type.System)?.Child("s/source");
            if (srcList == null)
            {
                DebugC("s/source does not exist");
                return false;
            }

            Singleton<ComponentThreadPool>.GetInstance().RunComponent(srcList);

            // Only the first child with ClassID "s/source.layer" is searched; if there is none,
            // the method returns false even though the source was already run.
            var layerList = srcList?.ChildAll()?.Where(item => item.ClassID == "s/source.layer").FirstOrDefault()?.ChildAll();
            if (layerList == null)
            {
                return false;
            }
            // Falls back to the source component itself when no item in the layer wants focus; the
            // first item that wants it wins, and its priority is not compared.
            var comp = srcList;
            foreach (var item in layerList)
            {
                DebugC("item ID: %s1", s1: item?.ID);
                int priority = 0;
                if (item.WantToFocus(ref priority))
                {
                    comp = item;
                    break;
                }
            }
            SetFocus(comp);
            DebugC("SetFocusOnCurrentSource !!!");
            return true;
        }

        /// <summary>
        /// Applies only to the caller "org.tizen.voice-app" with entry_point "settings"; it focuses
        /// the first child of "s/setting.layer" under "s/setting".
        /// </summary>
        private bool SetFocusOnVoiceCommand()
        {
            var callerAppId = TV.Service.CoBA.Core.Vdb.GetInstance().Data(Vdb.StringKey.CallerAppId);
            DebugC("CallerAppId: %s1", s1: callerAppId);
            if (callerAppId != "org.tizen.voice-app")
            {
                return false;
            }
            var appControlData = TV.Service.CoBA.Core.Vdb.GetInstance().Data(Vdb.StringKey.AppControlData);
            DebugC("AppControlData: %s1", s1: appControlData);
            if (appControlData == null || appControlData == "")
            {
                return false;
            }
            var dataMap = JsonMap.Deserialize<Dictionary<string, string>>(appControlData);
            if (dataMap == null)
            {
                return false;
            }
            if (!dataMap.ContainsKey("entry_point") || dataMap["entry_point"] != "settings")
            {
                return false;
            }


            var sltList = handler?.GetAppListComponent(AppListManager.Type.System)?.Child("s/setting");
            if (sltList == null)
            {
                DebugC("s/setting does not exist");
                return false;
            }
            var layer = sltList?.Child("s/setting.layer")?.ChildAll();
            if (layer == null || layer.Count == 0)
            {
                return false;
            }
            var comp = layer[0];
            SetFocus(comp);
            DebugC("SetFocusOnVoiceCommand !!!");
            return true;
        }

        /// <summary>
        /// Applies only to the two listed caller ids, and only when BixbySetFocusCompID names a
        /// direct child of the system layer.
        /// </summary>
        private bool SetFocusOnBixby()
        {
            var callerAppId = TV.Service.CoBA.Core.Vdb.GetInstance().Data(Vdb.StringKey.CallerAppId);
            DebugC("CallerAppId: %s1", s1: callerAppId);
            if (callerAppId != "org.tizen.voice-client" && callerAppId != "org.example.bixby_client_emulator")
            {
                return false;
            }
            var componentId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.BixbySetFocusCompID);
            DebugC("SetFocusCompID: %s1", s1: componentId);
            if (componentId == null || componentId == "")
            {
                return false;
            }
            var compList = handler?.GetAppListComponent(AppListManager.Type.System)?.Child(componentId);
            if (compList == null)
            {
                DebugC("%s1 does not exist", s1: componentId);
                return false;
            }
            SetFocus(compList);
            // The requested ID is cleared after use, so a later SetFocusOnShow does not focus the
            // same component again for the same request.
            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.BixbySetFocusCompID, "");
            DebugC("SetFocusOnBixby !!!");
            return true;
        }

        /// <summary>
        /// Both layers must exist, because FocusComponent(null) iterates the children of both.
        /// </summary>
        private bool SetFocusOnLauncher()
        {
            if (handler?.GetAppListComponent(AppListManager.Type.System) == null || handler?.GetAppListComponent(AppListManager.Type.App) == null)
            {
                FSLogger.ErrorC("componentSystemLayer and compoenntAppLayer are null");
                return false;
            }

            bool ret = false;
            using (new CheckTime("SetFocusOnLauncher"))
            {
                var focusComp = FocusComponent(null);
                if (focusComp != null)
                {
                    SetFocus(focusComp);
                    DebugC("SetFocusOnLauncher !!!");
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// The component is run through the pool before its Node is handed to BPI focus, so the
        /// node is running when it receives focus.
        /// </summary>
        private void SetFocus(Component component)
        {
            Singleton<ComponentThreadPool>.GetInstance().RunComponent(component);
            DebugC("SetFocus : %s1, ID:%s2", s1: component.Node?.ToString(), s2: component.ID);
            BPIFactory.GetInstance().SetFocus(component.Node);

        }

        /// <summary>
        /// Returns the candidate whose WantToFocus reported true with the highest priority. max
        /// starts at 0, so a priority must be above 0 to count, and ties keep the earlier entry.
        /// For priorities 3, 5 and 5, the first 5 wins. With a null list, System-layer children are
        /// checked before App-layer children. Null is returned when no candidate qualifies.
        /// </summary>
        private Component FocusComponent(List<Component> list)
        {
            int max = 0;
            Component compFocus = null;
            List<CheckPriority> check = new List<CheckPriority>();

            if (list != null)
            {
                foreach (Component cs in list)
                {
                    check.Add(new CheckPriority(cs));
                }
            }
            else
            {
                foreach (Component cs in handler?.GetAppListComponent(AppListManager.Type.System)?.ChildAll())
                {
                    check.Add(new CheckPriority(cs));
                }
                foreach (Component cs in handler?.GetAppListComponent(AppListManager.Type.App)?.ChildAll())
                {
                    check.Add(new CheckPriority(cs));
                }
            }
            foreach (CheckPriority item in check)
            {
                if (item.ret)
                {
                    DebugC("  min:%d1, item.priority:%d2, ID:%s1", max, item.priority, s1: item.component.ID);
                    if (max < item.priority)
                    {
                        compFocus = item.component;
                        max = item.priority;
                    }

                }
            }
            return compFocus;
        }

        /// <summary>
        /// Joins every thread in Component.listThread, then polls UpdateCount every 10 ms for at
        /// most 100 rounds, about one second, before calling UpdateItem on each pending component.
        /// listThread is set to null afterwards whether or not it was set, so the next LoadApp
        /// starts with none.
        /// </summary>
        private void WaitElementUpdate()
        {
            if (Component.listThread != null)
            {
                DebugC("Before WaitAll");
                lock (Component.listThread)
                {
                    Component.listThread.ForEach(action => action.Join());
                }

                DebugC("Before UpdateItem all : %d1", Component.UpdateCount());
                int timeout = 100;
                while (Component.UpdateCount() != 0)
                {
                    DebugC(".");
                    if (0 == timeout)
                    {
                        FSLogger.ErrorC("TimeOut for waiting Update %d1", Component.UpdateCount());
                        break;
                    }
                    else
                    {
                        Thread.Sleep(10);
                        timeout--;
                    }
                }
                Component.listUpdateComponent.ForEach(comp => comp.UpdateItem());
            }
            Component.listThread = null;
        }

        /// <summary>
        /// Priority order: the component found for initialFocusID, which also overwrites the static
        /// Component.focusComponent; then any existing Component.focusComponent; then "s/source"
        /// from comps; then the first entry of comps. Null comes back only when all of these are
        /// missing or empty.
        /// </summary>
        private Component DetermineFocus(List<Component> comps)
        {
            Component comp;
            if (!string.IsNullOrEmpty(initialFocusID))
            {
                DebugC("initialFocusID : %s1", s1: initialFocusID);
                List<Component> list = new List<Component>();
                GetComponents(initialFocusID, ref list, 9999, 9999);
                if (list != null && list?.Count > 0)
                {
                    Component.focusComponent = list[0];
                }
                DebugC("focusComponent : %s1", s1: Component.focusComponent?.ID);
            }

            comp = Component.focusComponent;
            if (comp == null && comps != null && comps.Count > 0)
            {
                comp = comps.Find(item => item.ID == "s/source");
                if (comp == null)
                {
                    comp = comps[0];
                }
            }
            return comp;
        }

        /// <summary>
        /// Asks WantToFocus once, at construction, and keeps the answer in ret and priority; a null
        /// component leaves ret false.
        /// </summary>
        private class CheckPriority
        {
            private void m_CheckFocus()
            {
                DebugC(" COMP:%s1", s1: component.ID);
                if (component.WantToFocus(ref priority))
                {
                    ret = true;
                    DebugC("Priority:%d1 <- %s1 ", priority, s1: component.ID);
                    return;
                }
            }
            public Component component = null;
            public int priority = 0;
            public bool ret = false;

            public CheckPriority(Component comp)
            {
                component = comp;
                if (null == comp) return;
                DebugC("Before Wait : %s1", s1: component.ID);
                m_CheckFocus();
            }
        }

        /// <summary>
        /// Orders the pool's components outward from sel, alternating after and before. For five
        /// components with sel at index 2 the order is 3, 1, 4, 0. If sel is not found, the pool's
        /// whole list is used. With a null sel an empty list is set.
        /// </summary>
        private void PreloadPreview(Component sel)
        {
            var preloadList = new List<Component>();
            CheckTimeC("LoadApp - Prepare preview loading thread");
            if (sel != null)
            {
                var compList = new List<Component>();
                Singleton<ComponentThreadPool>.GetInstance().GetComponents(compList);
                foreach (var item in compList)
                {
                    DebugC("OLDCOMP: %s1", s1: item.ID);
                }

                int index = compList.FindIndex(item => item == sel);
                if (index < 0)
                {
                    Singleton<ComponentThreadPool>.GetInstance().GetComponents(preloadList);
                }
                else
                {
                    // max starts at the full count, which already covers the further side, so the
                    // loop reaches both ends; the index checks below skip positions outside the
                    // list.
                    int max = compList.Count;
                    if (max < compList.Count - index - 1)
                        max = compList.Count - index - 1;
                    DebugC("   SEL COMP:%s1", s1: sel.ID);
                    for (int i = 1; i <= max; i++)
                    {
                        if (index + i < compList.Count)
                        {
                            preloadList.Add(compList[index + i]);

                        }

                        if (index - i >= 0)
                        {
                            preloadList.Add(compList[index - i]);
                        }
                    }
                }

                foreach (var item in preloadList)
                {
                    DebugC("NEWCOMP: %s1", s1: item.ID);
                }
            }
            Singleton<ComponentThreadPool>.GetInstance().Set(preloadList);
        }


        /// <summary>
        /// Stops and empties the pool, then runs the tree while holding the pool's AutoLock. It
        /// waits for element updates, chooses and runs the focus component, and sets the preload
        /// order. Restarting the pool is left to an event posted at FIRST priority.
        /// </summary>
        public void LoadApp(int loadDepth)
        {
            CheckTimeC("LoadApp - START : %d1", loadDepth);
            using (var checkTime = new CheckTime($"LoadApp : {loadDepth}"))
            {
                Singleton<ComponentThreadPool>.GetInstance().Stop();
                ComponentManager cm = Singleton<ComponentManager>.GetInstance();
                Singleton<ComponentThreadPool>.GetInstance().RemoveAll();

                List<Component> focusComponentList;
                Component component;

                lock (Singleton<ComponentThreadPool>.GetInstance().AutoLock())
                {
                    Singleton<ComponentThreadPool>.GetInstance().SetEnable(true);

                    CheckTimeC("LoadApp - RunFirstScreen");
                    DebugC("Process LoadApp, start componentSystemLayer !!! : %s1, loadDepth:%d1", loadDepth
                        , s1: handler?.GetAppListComponent(AppListManager.Type.System) == null ? "null" : "not null");
                    // On the first load the system layer does not exist yet, so the root runs with
                    // depth 2 and the given LoadDepth; on later loads only the App layer is
                    // re-run, with 1.
                    if (handler?.GetAppListComponent(AppListManager.Type.System) == null)
                    {
                        componentFirstScreen.LoadDepth = loadDepth;
                        componentFirstScreen.Run(2);
                    }
                    else
                    {
                        handler?.GetAppListComponent(AppListManager.Type.App)?.Run(1);

                    }
                    DebugC("Process LoadApp, start componentAppLayer ");
                    if (handler != null)
                    {
                        // Hands the root to the handler, so that GetAppListComponent can resolve
                        // the layers it created.
                        handler.SetAppListComponent(componentFirstScreen);
                    }
                    // The pool is disabled again before the lock is released; the event posted
                    // below re-enables and starts it, after focus has been chosen and preloads
                    // have been ordered.
                    Singleton<ComponentThreadPool>.GetInstance().SetEnable(false);
                }

                CheckTimeC("LoadApp - WantToFocus");
                focusComponentList = new List<Component>();
                Singleton<ComponentThreadPool>.GetInstance().GetComponents(focusComponentList);
                DebugC(" ThreadPool : %d1", focusComponentList.Count);

                // Focus is chosen only after pending element updates finish, so that WantToFocus
                // and the component lists see updated elements.
                WaitElementUpdate();

                component = DetermineFocus(focusComponentList);

                CheckTimeC("LoadApp - SetFocus");

                if (component != null)
                {
                    Singleton<ComponentThreadPool>.GetInstance().RunComponent(component);
                }

                PreloadPreview(component);
                FSEventManager.Send(delegate (FSEventManager.Object o)
                {
                    Singleton<ComponentThreadPool>.GetInstance().SetEnable(true);
                    Singleton<ComponentThreadPool>.GetInstance().Start();
                }, null, FSEventManager.Priority.FIRST);

                CheckTimeC("LoadApp - Register events");
                checkTime.Check();
            }
            CheckTimeC("LoadApp - END");
        }
        #endregion
    }
}
