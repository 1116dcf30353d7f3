/*
 * Builds a tree of UI components. Each component keeps a Parent link, and its children live in the
 * listComponent of its ComponentControl (m_control). Creating, inserting, updating and reloading
 * UI items is handed to a ComponentBase, chosen in the constructor from the CoBAVersionManager
 * version. The UI handle that results is stored in Node and passed to the BPIFactory instance for
 * focus, visibility checks and removal. Lifecycle and input callbacks report upward through
 * Parent.OnChildEvent, so a parent hears about its children being added, removed, shown, focused
 * or selected. UpdateElements uses static fields shared by every component to choose, on worker
 * threads, the component with the highest focus priority.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Subclasses override the Want* hooks, the info strings and OnChildEvent; the shared tree
    /// walking, item handling and event forwarding stay here.
    /// </summary>
    public abstract class Component : Entity
    {
        /// <summary>
        /// The default is No; subclasses that want their items loaded early return another
        /// Preloading value.
        /// </summary>
        public virtual Preloading WantToPreload()
        {
            return Preloading.No;
        }

        /// <summary>
        /// Null until AddItem, ForceAddItem or InsertItem succeeds, because those are the only
        /// places shown that assign it.
        /// </summary>
        public object Node { get; protected set; } = null;

        public Component Parent { get; protected set; } = null;

        /// <summary>
        /// The upper-case names are aliases with the same values as earlier members (ALL and
        /// DEFAULT both equal MoveAndRemove), so they cannot be told apart at run time, and
        /// ToString may give either name.
        /// </summary>
        public enum SubMenu
        {
            None,
            Move,
            MoveAndRemove,
            Remove,
            HideAndRemove,
            // 009: the names the web app row uses ("remove" in its metadata allows all, as the default does).
            MOVE = Move,
            ALL = MoveAndRemove,
            NONE = None,
            DEFAULT = MoveAndRemove,
            // 010: the live TV tile's menu (edit only).
            MenuEdit = HideAndRemove + 1,
        }

        /// <summary>
        /// The default equals the DEFAULT and ALL aliases.
        /// </summary>
        public SubMenu MenuOption { get; protected set; } = SubMenu.MoveAndRemove;

        /// <summary>
        /// WAIT takes the value 1, so Focus becomes 2 and MOVE becomes 3, and neither overlaps the
        /// earlier members.
        /// </summary>
        public enum Status
        {
            Normal,
            WaitingForUserResponse,
            // The name the source components (013) use.
            WAIT = WaitingForUserResponse,
            // 009: a launcher tile held focused while it is moved.
            Focus,
            // 010: being moved in its row (the live TV tile shows its movable icons).
            MOVE,
        }

        /// <summary>
        /// A public field, so it can be written directly as well as through SetStatus.
        /// </summary>
        public Status status = Status.Normal;

        /// <summary>
        /// Null for components that have no child list; every method that walks children checks it
        /// first.
        /// </summary>
        protected internal ComponentControl m_control = null;

        /// <summary>
        /// Stays null when the version is neither CoBA_1 nor CoBA_2, and when the parameterless
        /// constructor is used; calls that reach m_base then throw NullReferenceException.
        /// </summary>
        private ComponentBase m_base = null;

        /// <summary>
        /// When false, OnSelected does not write the performance JSON.
        /// </summary>
        protected bool LaunchAppOnSelect = true;
        private object userdata = null;
        /// <summary>
        /// flagInsert and prevComponent are set only while Run(Component) is running, so that Run
        /// takes the insert path after prevComponent instead of appending.
        /// </summary>
        private bool flagInsert = false;
        private Component prevComponent = null;
        public bool PriorityLoad = false;
        /// <summary>
        /// When true, removals skip the BPI RemoveItem call; Run sets it on any child of a virtual
        /// parent.
        /// </summary>
        public bool IsVirtual = false;

        public int CompPriority { get; protected set; } = 10;

        /// <summary>
        /// The privilege check runs before any state is set. The version check must come before any
        /// item call, because every item operation goes through m_base.
        /// </summary>
        protected Component(Component parent, string classId, string instanceId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            Parent = parent;
            ClassID = classId;
            InstanceID = instanceId;
            if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_1)
                m_base = new ComponentBaseCoBA1(this);
            else if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_2)
                m_base = new ComponentBaseCoBA2(this);
            return ;
        }

        protected Component()
        {
        }

        /// <summary>
        /// Returns whether this component wants focus, and raises priority through the ref
        /// parameter; UpdateElements compares that priority with minPriority. By default it
        /// declines and leaves priority unchanged.
        /// </summary>
        public virtual bool WantToFocus(ref int priority)
        {
            return false;
        }

        /// <summary>
        /// Same pattern as WantToFocus: it declines by default and the priority stays as the caller
        /// passed it.
        /// </summary>
        public virtual bool WantToAddApp(ref int priority, string storeId)
        {
            return false;
        }

        public virtual void AddApp(string storeId)
        {   
        }

        public virtual bool WantToAddSource(ref int priority, string componentId)
        {
            return false;
        }

        public virtual void AddSource(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
        }

        public virtual void AddSourceBG(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
        }

        public enum Preloading
        {
            Unknown,
            No,
            Always,
            Selected,
        }


        public void SetStatus(Status status)
        {
            this.status = status;
        }
        
        public Status GetStatus()
        {
            return this.status;
        }

        public virtual void SetUserData(object userdata)
        {
            this.userdata = userdata;
        }

        public object UserData()
        {
            return this.userdata;
        }

        public virtual bool WantToMaintainLastFocus()
        {
            return false;
        }

        /// <summary>
        /// Pre-order search for components whose ID equals id. With a list, it collects matches
        /// until the list holds max items. With a null list, it stops at the first match and only
        /// reports whether one exists. Example: max 2 with three matching descendants collects the
        /// first two in tree order.
        /// </summary>
        internal bool GetComponents(string id, List<Component> list, int max, int depth)
        {
            bool isAdd = false;
            if (ID == id)
            {
                if (list != null)
                {
                    list.Add(this);
                }
                isAdd = true;
            }
            // This check comes before descending, so a match at this level can end the search
            // without visiting any children.
            if ((list != null && list.Count >= max) || (list == null && isAdd == true))
            {
                return isAdd;
            }
            // A depth of 0 compares only this component; each level down spends one unit.
            if (depth <= 0)
                return isAdd;

            if (m_control?.listComponent != null)
            {
                foreach (Component child in m_control.listComponent)
                {
                    // |= keeps true once any subtree has matched, even if later subtrees do not.
                    isAdd |= child.GetComponents(id, list, max, depth - 1);
                    if ((list != null && list.Count >= max) || (list == null && isAdd == true))
                    {
                        return isAdd;
                    }
                }
            }
            return isAdd;    
        }

        /// <summary>
        /// A depth of 9999 lets the search cover any tree with fewer levels than that.
        /// </summary>
        public bool GetComponents(string id, List<Component> list, int max = 9999)
        {
            return GetComponents(id, list, max, 9999);
        }

        /// <summary>
        /// The current Node is passed by ref so m_base can replace it. Node changes only on
        /// success; on failure the result is null and Node stays as it was.
        /// </summary>
        public object AddItem()
        {
            object node = Node;
            if (m_base.AddItem(ref node))
            {
                Node = node;
                return Node;
            }
            return null;
        }

        /// <summary>
        /// Same as AddItem, but passes true as the extra argument to m_base.AddItem.
        /// </summary>
        internal object ForceAddItem()
        {
            object node = Node;
            if (m_base.AddItem(ref node, true))
            {
                Node = node;
                return Node;
            }
            return null;
        }

        /// <summary>
        /// m_base places the new item relative to previous; Node is set only when that succeeds.
        /// </summary>
        public object InsertItem(Component previous)
        {
            if (m_base.InsertItem(previous, out var node))
            {
                Node = node;
                return Node;
            }

            return null;
        }

        public void ReplaceItem(Component old)
        {
            m_base.ReplaceItem(old, this);
        }

        /// <summary>
        /// Matches by reference. Returns null when there are no children or the component is not
        /// among them.
        /// </summary>
        public Component Child(Component comp)
        {
            return m_control?.listComponent?.Find(item => item == comp);
        }

        public Component Child(string id)
        {
            return m_control?.listComponent?.Find(item => item.ID == id);
        }

        /// <summary>
        /// With no m_control, a new empty list is returned, so adding to it changes nothing in the
        /// tree.
        /// </summary>
        public List<Component> ChildAll()
        {
            if (m_control == null) return new List<Component>();
            return m_control.listComponent;
        }

        public List<string> CacheList()
        {
            return m_control?.CacheList();
        }

        /// <summary>
        /// Returns the child's index, or -1. With checkVisible, hidden siblings before it are not
        /// counted. Example: children A, B (hidden), C gives Position(C) = 2, and Position(C, true)
        /// = 1. The visibility of the target itself is never checked.
        /// </summary>
        public int Position(Component comp, bool checkVisible = false)
        {
            int pos = 0;
            if (m_control?.listComponent != null)
            {
                foreach (Component child in m_control.listComponent)
                {
                    if (child == comp)
                    {
                        return pos;
                    }
                    if (checkVisible && !child.Visible)
                        continue;
                    pos++;
                }
            }

            return -1;
        }

        public int VisibleChildCount()
        {
            int count = 0;
            if (m_control?.listComponent != null)
            {
                foreach (Component child in m_control.listComponent)
                {
                    if (child.Visible)
                        count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Pre-order: this component's elements and item are refreshed before any child's.
        /// </summary>
        public void UpdateAll()
        {
            UpdateElements();
            UpdateItem();
            if (m_control?.listComponent != null)
            {
                foreach (Component child in m_control.listComponent)
                {
                    child.UpdateAll();
                }
            }
        }

        public void UpdateItem()
        {
            m_base.UpdateItem();
        }

        /// <summary>
        /// Node is passed as it is, even if no item has been created yet.
        /// </summary>
        public void SetFocus()
        {
            BPIFactory.GetInstance().SetFocus(Node);
            FSLogger.DebugC("SetFocus : %s1", ID);
        }

        public bool IsVisible()
        {
            bool visible = BPIFactory.GetInstance().IsVisible(Node);
            FSLogger.DebugC("IsVisible : %s1 = %s2", ID, visible ? "T" : "F");
            return visible;
        }

        /// <summary>
        /// Removes from the child list first, then removes the UI item unless this component is
        /// virtual. The item removal still runs when m_control is null. Any exception is logged and
        /// thrown again.
        /// </summary>
        public void RemoveChild(Component child)
        {
            try
            {
                if (m_control == null)
                {
                    FSLogger.DebugC("this component doesn't have any child!!! %s1", child.ID);
                }
                else
                {
                    m_control.RemoveChild(child);
                }

                if (IsVirtual == false)
                {
                    BPIFactory.GetInstance().RemoveItem(child.Node);
                }
                FSLogger.DebugC("RemoveChild Item : %s1", child.ID);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                throw e;
            }
        }

        /// <summary>
        /// Depth-first: each child clears its own subtree and gets its Exit notification before its
        /// UI item is removed. After the list is emptied, this component runs OnExit and sends its
        /// own Exit, so the notifications arrive from the leaves upward.
        /// </summary>
        public void RemoveChildAll()
        {
            FSLogger.DebugC("RemoveChildAll Parent : %s1", ID);
            if (m_control?.listComponent != null)
            {
                foreach (Component child in m_control.listComponent)
                {
                    FSLogger.DebugC("RemoveChildAll Item : %s1", child.ID);
                    child.RemoveChildAll();
                    if (IsVirtual == false)
                    {
                        BPIFactory.GetInstance().RemoveItem(child.Node);
                    }
                }
                m_control.listComponent.Clear();
                FSLogger.DebugC("RemoveChildAll Item : Done.");
            }
            OnExit();
            Singleton<ComponentObserver>.GetInstance().SetNotify(CompNotifyType.Exit, this);
        }
        public void ReloadChild()
        {
            FSLogger.DebugC("Reload Children Components. => %s1", ID);
            m_base.ReloadChild();
        }

        public void ClearChild()
        {
            FSLogger.DebugC("Clear Children Components. => %s1", ID);
            m_base.ClearChild();
        }

        /// <summary>
        /// Example: ("a", "b") gives "a@b"; with a null or empty instance id, "a" is returned
        /// alone. SeperateComponentID reverses this.
        /// </summary>
        public static string ComponentID(string classID, string instanceId)
        {
            if (String.IsNullOrEmpty(instanceId) == false)
            {
                return (classID + "@" + instanceId);
            }
            return classID;
        }

        /// <summary>
        /// Does nothing on a component without a child list.
        /// </summary>
        public void RequestCreateSubComponents(string[] ids, bool useThread)
        {
            if (m_control == null)
            {
                return;
            }
            m_control.RequestCreateSubComponents(ids, useThread);
        }

        /// <summary>
        /// Run() binds to the virtual Run(int), so overrides also take the insert path while the
        /// flags are set. The flags are reset afterwards so that later runs append.
        /// </summary>
        public void Run(Component prev)
        {
            this.flagInsert = true;
            this.prevComponent = prev;
            Run();
            this.prevComponent = null;
            this.flagInsert = false;
        }

        /// <summary>
        /// A child of a virtual parent becomes virtual itself before its item is created, so its
        /// removal later skips the BPI call. The parent is told Add only after m_base has run.
        /// </summary>
        public virtual void Run(int syncCount = 0)
        {
            FSLogger.DebugC("Run: %s1, syncCount: %d1, loadDepth: %d2, flagInsert:%s2", syncCount, LoadDepth, ID, flagInsert?"T":"F");
            if (Parent != null && Parent.IsVirtual == true)
            {
                FSLogger.DebugC("Run: %s1, parent is virtual", ID);
                IsVirtual = true;
            }

            if ( flagInsert == true)
            {
                m_base.RunToInsertItem(prevComponent);
            }
            else
            {
                m_base.RunToAddItem(syncCount);
            }

            Parent?.OnChildEvent(Component.ChildEvent.Add, this);
        }

        /// <summary>
        /// Marks the component invalid before notifying the parent, so the parent's Remove handling
        /// sees Valid as false.
        /// </summary>
        public virtual void OnExit()
        {
            Valid = false;
            Parent?.OnChildEvent(Component.ChildEvent.Remove, this);
        }

        /// <summary>
        /// Walks up to the root, putting each ancestor in front. Example: root "r", child "c",
        /// grandchild "g" gives "r&gt;c&gt;g" for the grandchild.
        /// </summary>
        public string Address()
        {
            string addr = null;
            Component comp = this;
            while (comp != null)
            {
                if (addr == null)
                {
                    addr = comp.ID;
                }
                else
                {
                    addr = $"{comp.ID}>{addr}";
                }
                comp = comp.Parent;
            }

            return addr;
        }

        public int Depth()
        {
            return m_base.Depth();
        }

        /// <summary>
        /// Splits at the first '@' only. Example: "a@b@c" gives class "a" and instance "b@c"; with
        /// no '@', the instance is the empty string.
        /// </summary>
        public static void SeperateComponentID(string id, out string classID, out string instanceID)
        {
            int index;
            if ((index = id.IndexOf('@')) != -1)
            {
                classID = id.Substring(0, index);
                instanceID = id.Substring(index + 1);
            }
            else
            {
                classID = id;
                instanceID = "";
            }
        }

        public int LoadDepth = -1;
        public bool Valid = false;
        /// <summary>
        /// Static, so it is shared by every component. OnFocused refreshes it on each focus once it
        /// is positive; while it is not, it is set only when the Vdb Idle key is 1.
        /// </summary>
        internal static long LastFocuseTime = -1;
        public bool ForceFullLoad = false;

        public override void OnShow()
        {
            FSLogger.DebugC("OnShow:%s1", ID);
            Parent?.OnChildEvent(ChildEvent.Show, this);
        }

        public override void OnHide()
        {
            FSLogger.DebugC("OnHide:%s1", ID);
            Parent?.OnChildEvent(ChildEvent.Hide, this);
        }

        /// <summary>
        /// Order: update the focus timestamp, flag FocusMove in the background, show debug toasts
        /// when GuiLog is 1, record the KPI focus, call the base handler, start app-list preloading
        /// for tiles whose grandparent is the first screen, and finally tell the parent
        /// FocusGained.
        /// </summary>
        public override void OnFocused(Element element)
        {
            using (CheckTime time = new CheckTime("OnFocused:" + ID))
            {
                if (LastFocuseTime > 0)
                {
                    LastFocuseTime = FSLogger.CurrentTime();
                }
                else
                {
                    if (Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.Idle) == 1)
                    {
                        LastFocuseTime = FSLogger.CurrentTime();
                    }
                }

                // The Vdb write runs on a parallel task so focus handling does not wait for it;
                // failures there are only logged.
                FSParallelThread.Task(o =>
                {
                    try
                    {
                        Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.FocusMove, 1);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }
                    return null;
                });

                if (Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.GuiLog) == 1)
                {
                    BPIFactory.GetInstance().ShowToastDebugPopup(new ToastPopup("Focus : " + ID + " / "
                                                                                + GC.GetTotalMemory(false)));
                    BPIFactory.GetInstance().ShowToastDebugPopup(new ToastPopup("  " + element.UIJson));
                }

                using (new CheckTime("OnFocused - KPI"))
                {
                    Singleton<MenuKPIManager>.GetInstance().SetCurFocusedComp(this);
                }

                base.OnFocused(element);
                if (Parent != null)
                {
                    if (Parent.Parent != null)
                    {
                        if (Parent.Parent.ID == ComponentFirstScreen.CLASS_ID)
                        {
                            FSLogger.DebugC("OnFocused : %s1", ID);
                            AppListManager.GetInstance().Preloading(ID);
                        }
                    }

                    Parent.OnChildEvent(ChildEvent.FocusGained, this);
                }
            }
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
            Parent?.OnChildEvent(ChildEvent.FocusLost, this);
        }

        /// <summary>
        /// Builds the performance JSON from the position among visible tiles (formatted like "3 /
        /// 12"), the ID, and the title and is_hbbtv from UIJson. Returns "" when UIJson is null,
        /// when it parses to JSON null, or when anything throws.
        /// </summary>
        private string JsonPerf(Element element)
        {
            try
            {
                if (element?.UIJson == null)
                {
                    FSLogger.DebugC("element.UIJson == NULL");
                    return "";
                }
                PerfJson json = new PerfJson();
                // Parse Input
                JsonNode obj = JsonNode.Parse(element.UIJson);
                if (obj != null)
                {
                    int curIndex = 0;
                    string curID = "";
                    int count = 0;
                    // Get Position
                    PositionIndex(ref curIndex, ref curID, ref count);

                    json.position = $"{curIndex} / {count}";
                    json.id = ID;
                    if (obj["title"] != null)
                    {
                        // A non-string value makes this cast throw; the catch below turns that
                        // into an empty result.
                        json.title = (string)obj!["title"];
                    }

                    if (obj["is_hbbtv"] != null)
                    {
                        json.isHbbtv = (string)obj!["is_hbbtv"];
                    }
                    return JsonMap.Serialize(json);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return "";
        }
        
        /// <summary>
        /// The performance record and the ContextAware action run on background tasks, so selection
        /// does not wait for them. The parent is told Selected after the base handler.
        /// OnSelectedDone is called directly only on the thread BPI reports as main; otherwise the
        /// call is handed to FSEventManager.Send.
        /// </summary>
        public override void OnSelected(Element element)
        {
            using (CheckTime time = new CheckTime("OnSelected ID:" + ID))
            {
                if (LaunchAppOnSelect && FSSystemProperty.IsEdenProfile)
                {
                    FSParallelThread.Task(o =>
                    {
                        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.Perf, JsonPerf(element));
                        return null;
                    });
                }

                FSLogger.DebugC("UIJson:%s1", element.UIJson);

                time.Check();

                // Tiles under the first screen or the menu category record a sidebar-click hide
                // reason and a bar hide reason; all others record only "select".
                if ((Parent != null) && (Parent.ID == "s/firstscreen" || Parent.ID == "d/menu.category"))
                {
                    Singleton<KPILogger>.GetInstance().SetHideReason("sidebar click", this);
                    Singleton<KPILogger>.GetInstance().SetBarHideReason("select", this);
                }
                else
                {
                    Singleton<KPILogger>.GetInstance().SetHideReason("select", this);
                }
                
                time.Check();

                if (FSSystemProperty.IsContextAwareSupport == true)
                {
                    FSParallelThread.Task(o =>
                    {
                        try
                        {
                            using (new CheckDeadlock("ContextAwareManager.SetFirstscreenAction"))
                            {
                                ContextAwareManager.SetFirstscreenAction(ID, element.UIJson);
                            }
                        }catch (Exception e)
                        {
                            FSLogger.Exception(e);
                        }
                        return null;
                    });
                }

                time.Check();

                base.OnSelected(element);
                Parent?.OnChildEvent(ChildEvent.Selected, this);

                int mainThreadID = BPIFactory.GetInstance().MainThreadID();
                int currentID = global::System.Threading.Thread.CurrentThread.ManagedThreadId;
                if (mainThreadID == currentID)
                {
                    BPIFactory.GetExtInstance()?.OnSelectedDone(Node);
                }
                else
                {
                    FSEventManager.Send(o =>
                    {
                        BPIFactory.GetExtInstance()?.OnSelectedDone(Node);
                    });
                }
            }
        }

        public virtual void OnVoiceCommand(string sid)
        {
        }

        /// <summary>
        /// Static state shared by every component's UpdateElements: the spawned threads, the
        /// components that spawned them, the best focus candidate so far with its priority, and a
        /// count of threads that have not started running yet.
        /// </summary>
        internal static List<global::System.Threading.Thread> listThread = null;
        internal static List<Component> listUpdateComponent = null;
        internal static Component focusComponent = null;
        internal static int minPriority = 0;
        internal static int updateCount = 0;
        internal static object updateCountLock = new object();

        /// <summary>
        /// Refreshes every element and its menu items. When listThread is set, it also starts a
        /// thread that asks WantToFocus. updateCount goes up before the thread is created and down
        /// as soon as it runs, so UpdateCount reports threads that are still pending.
        /// </summary>
        public void UpdateElements()
        {
            if (Elements == null)
            {
                return;
            }
            using (_ = new CheckTime($"{ID}, {Elements?.Length}"))
            {
                foreach (Element element in Elements)
                {
                    element.Update();
                    if (element.Menu == null) continue;
                    foreach (MenuItem menu in element.Menu)
                    {
                        menu.Update();
                    }
                }
            }
            if (listThread == null)
            {
                return;
            }
            lock (updateCountLock)
            {
                FSLogger.DebugC(".");
                updateCount++;
            }

            listUpdateComponent.Add(this);

            Thread thread = new Thread(() =>
            {
                FSThread.SetName("UpdateE." + ID);
                lock (updateCountLock)
                {
                    FSLogger.DebugC(".");
                    updateCount--;
                }

                using (new CheckTime("UpdateElement:CheckFocus:" + ID))
                {
                    int priority = 0;
                    FSLogger.DebugC(".");
                    if (WantToFocus(ref priority))
                    {
                        FSLogger.DebugC(".");
                        lock (listUpdateComponent)
                        {
                            // Only a strictly higher priority replaces the candidate, so on a tie
                            // the first thread to take the lock keeps it. With minPriority at 0, a
                            // component returning priority 0 never becomes the candidate.
                            if (minPriority < priority)
                            {
                                focusComponent = this;
                                minPriority = priority;
                            }
                        }
                    }
                    FSLogger.DebugC(".");
                }
            });
            thread.Start();
            lock (listThread)
            {
                listThread.Add(thread);
                FSLogger.DebugC(".");
            }
        }
        
        internal static int UpdateCount()
        {
            lock (updateCountLock)
            {
                return updateCount;
            }
        }

        /// <summary>
        /// Only the Parent link changes; neither parent's child list is touched.
        /// </summary>
        internal void ChangeParent(Component comp)
        {
            Parent = comp;
        }

        /// <summary>
        /// Returns null when the BPI call throws, after logging the exception.
        /// </summary>
        public static Entity FocusedEntity()
        {
            Entity comp = null;
            try
            {
                comp = BPIFactory.GetInstance().FocusedEntity();
                FSLogger.DebugC("FocusedCompoennt : %s1", comp?.ID);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return comp;
        }

        /// <summary>
        /// This and the next Accelerator/Content methods return "n" unless a subclass overrides
        /// them.
        /// </summary>
        public virtual string ContentType()
        {
            return "n";
        }

        public virtual string ContentInfo()
        {
            return "n";
        }
        
        public virtual string AcceleratorSectionInfo()
        {
            return "n";
        }

        public virtual string AcceleratorType()
        {
            return "n";
        }

        public virtual string AcceleratorInfo()
        {
            return "n";
        }

        /// <summary>
        /// Counts only when the parent's class is "d/menu.category"; otherwise the result stays 0.
        /// Example: visible children with 3 and 4 visible tiles, plus a hidden child with 5, give
        /// 7.
        /// </summary>
        public void AcceleratorTileCount(out int acceleratorTileCount)
        {
            acceleratorTileCount = 0;
            if (Parent != null)
            {
                FSLogger.DebugC("CurrentID:%s1, ParentID:%s2/%s3", ID, Parent.ID, Parent.ClassID);
                if (Parent.ClassID == "d/menu.category")
                {
                    if (m_control?.listComponent != null)
                    {
                        foreach (Component child in m_control.listComponent)
                        {
                            if (child.Visible)
                                acceleratorTileCount += child.VisibleChildCount();
                        }
                    }
                    FSLogger.DebugC("COUNT : %d1", acceleratorTileCount);
                }
            }
        }

        /// <summary>
        /// Needs a great-grandparent of class "d/menu.category". It walks the visible siblings of
        /// the parent under the grandparent and adds the visible tile counts of the categories
        /// before the one that holds this tile. Example: 4 visible tiles before it and position 2
        /// inside its own category give 6.
        /// </summary>
        public void GetAcceleratorTilePositionIndex(out int positionIndex)
        {
            if (Parent == null || Parent.Parent == null || Parent.Parent.Parent == null)
            {
                positionIndex = -1;
                FSLogger.ErrorC("It is not acclerator: %s1", ID);
                return;
            }
            int acceleratorTileCount = 0;
            if (Parent.Parent.Parent?.ClassID == "d/menu.category")
            {
                if (Parent.Parent.m_control?.listComponent == null)
                {
                    positionIndex = -1;
                    FSLogger.DebugC("Laucher's m_control is null");
                    return;
                }

                foreach (Component appsCategoryComponent in Parent.Parent.m_control.listComponent)
                {
                    if (appsCategoryComponent.Visible == false)
                        continue;
                    // Position is called without checkVisible, so hidden tiles before this one
                    // inside its own category still count.
                    int pos = appsCategoryComponent.Position(this);
                    if (pos != -1)
                    {
                        positionIndex = pos + acceleratorTileCount;
                        FSLogger.DebugC("positionIndex: %d1 /acceleratorTileCount: %d2", positionIndex, acceleratorTileCount);
                        return;
                    }
                    acceleratorTileCount += appsCategoryComponent.VisibleChildCount();
                }
            }
            positionIndex = -1;
            FSLogger.DebugC("Does not found: %s1", ID);
        }

        /// <summary>
        /// Scans every layer under the grandparent. positionIndex counts the visible components
        /// before this one, positionId is the ID of the last of them, and count counts every
        /// visible component. Example: layers [a, b hidden] and [c, this, d] give 2, "c" and 4. It
        /// returns false, leaving count unchanged, when there is no parent or grandparent.
        /// </summary>
        public bool PositionIndex(ref int positionIndex, ref string positionId, ref int count)
        {
            positionIndex = 0;
            positionId = "";
            FSLogger.DebugC("CurrentID:%s1, ParentID:%s2/%s3", ID, Parent?.ID, Parent?.ClassID);
            if (Parent == null || Parent.Parent == null)
            {
                return false;
            }

            int find = 0;
            count = 0;
            if (Parent.Parent?.m_control?.listComponent != null)
            {
                foreach (Component layer in Parent.Parent.m_control.listComponent)
                {
                    FSLogger.DebugC("LAYER ID:%s1", layer.ID);
                    if (layer.m_control == null)
                        continue;
                    foreach (Component comp in layer.m_control.listComponent)
                    {
                        FSLogger.DebugC("    COMP ID:%s1", comp.ID);
                        if (comp == this)
                            find = 1;
                        if (comp.Visible == true)
                        {
                            if (find == 0)
                            {
                                positionIndex++;
                                positionId = comp.ID;
                            }
                            count++;
                        }
                    }
                }
            }
            FSLogger.DebugC("Current App/System Index : %d1", positionIndex);
            return true;
        }

        public virtual string VoiceName()
        {
            return null;
        }

        // for debug
        public string DebugInfo(int depth)
        {
            // Each level of depth adds one leading space. Elements are listed as ">index:UIJson"
            // before the children are listed recursively.
            string info = "";
            info += new string(' ', depth) + ID + "\n";
            int index = 0;
            if (Elements != null)
            {
                foreach (Element e in Elements)
                {
                    info += new string(' ', depth) + ">" + index.ToString()  + ":"+ e.UIJson + "\n";
                    index++;
                }
            }
            
            if (m_control?.listComponent != null)
            {
                foreach (Component child in m_control.listComponent)
                {
                    info += child.DebugInfo(depth + 1);
                }
            }

            return info;
        }
        
        /// <summary>
        /// The fields JsonPerf fills; title and isHbbtv stay null when UIJson has no such key.
        /// </summary>
        private class PerfJson
        {
            public string? id { get; set; }
            public string? title { get; set; }
            public string? position { get; set; }
            public string? isHbbtv { get; set; }
        }
        
        /// <summary>
        /// The Obsolete error flag makes any compiled call to these methods fail to build.
        /// </summary>
        [Obsolete("Deprecated API, Please do not use AppList", true)]
        public virtual string[] AppList()
        {
            List<string> list = Components();
            return list.ToArray();
        }

        [Obsolete("Deprecated API, Please do not use Components", true)]
        public virtual List<string> Components()
        {
            // Loops, logging and sleeping 100 ms, until FSLogger.CurrentTime has advanced by 1000
            // * 1000 of its units, then returns the child IDs.
            long start = FSLogger.CurrentTime();
            while (FSLogger.CurrentTime() - start < 1000 * 1000)
            {
                FSLogger.DebugC("Deprecated API...");
                Thread.Sleep(100);
            }
            List<Component> allChild = ChildAll();
            List<string> children = new List<string>();
            foreach (Component item in allChild)
                children.Add(item.ID);
            return children;
        }
        
        /// <summary>
        /// The default handling reacts only on the component whose ID is "d/media.category",
        /// telling PreviewManager that a child was added or removed; every other event and
        /// component is ignored unless a subclass overrides this.
        /// </summary>
        public virtual void OnChildEvent(ChildEvent type, Component comp)
        {
            if (ID == "d/media.category")
            {
                if (type == ChildEvent.Add)
                {
                    PreviewManager.UpdateMediaList(comp.ID, true);
                }
                else if (type == ChildEvent.Remove)
                {
                    PreviewManager.UpdateMediaList(comp.ID, false);
                }
            }
        }

        /// <summary>
        /// Every alias maps onto one of the seven base values, so for example CREATED, OnAdd and
        /// Added all equal Add, and handlers compare equal whichever name a caller uses.
        /// </summary>
        public enum ChildEvent
        {
            Add,
            Remove,
            Selected,
            FocusGained,
            FocusLost,
            Show,
            Hide,
            // The names the home app (005) uses.
            SELECTED = Selected,
            FOCUSED = FocusGained,
            UNFOCUSED = FocusLost,
            // The names the quick settings (007) use.
            CREATED = Add,
            DELETED = Remove,
            SETTING_CHILD_SELECTED = Selected,
            // 009: the names the home components use.
            OnAdd = Add,
            Added = Add,
            OnFocus = FocusGained,
            Focused = FocusGained,
        }
    }
}
