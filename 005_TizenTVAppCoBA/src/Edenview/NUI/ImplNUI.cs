/*
 * Connects the BPI interface to a NUI-based TV app. The constructor records its own thread as the
 * main thread and creates the NUIApp that owns the window, the app registration and the run loop.
 * Widget, popup and visibility calls are forwarded to the resolved WidgetManager, GUIDef and
 * ViewEventHandler. Item calls (add, insert, update, remove, move) first check the calling thread,
 * then go to the shared NewPageModel, which maps between Tile views and Entity data. Many other
 * BPI members only log or return fixed values such as null or false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.Applications;
using Tizen.TV.Broadcast;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System.Boost;
using Tizen.TV.System;
using static Tizen.Tracer;
using static Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class ImplNUI : BPIBase
    {
        /// <summary>
        /// Created in the constructor and used for window visibility, app registration, running the
        /// app and the window ID.
        /// </summary>
        private NUIApp nuiApp = null;
        /// <summary>
        /// Fetched once when the object is built, so every item method works on the same page model
        /// instance.
        /// </summary>
        private NewPageModel pageModel = NewPageModel.GetInstance();
        public Tile RootTile { get; set; } = null;
        /// <summary>
        /// ManagedThreadId of the thread that ran the constructor; CheckMainThread compares callers
        /// against it and MainThreadID returns it.
        /// </summary>
        private int mainThreadID = 0;

        /// <summary>
        /// Listeners are held through weak references, so registering does not keep a listener
        /// alive; every access locks on the list itself.
        /// </summary>
        private List<WeakReference<OnBPIListener>> listEvent = new List<WeakReference<OnBPIListener>>();

        /// <summary>
        /// Stays null until the first GetLibrary call creates it.
        /// </summary>
        private LibraryImpl library = null;

        public ImplNUI()
        {
            using CheckTime timer = new CheckTime("CT:ImplNUI()");
            // Because the ID is taken here, the thread that constructs this object (for example
            // through Alloc) is the one later treated as the main thread.
            mainThreadID = global::System.Threading.Thread.CurrentThread.ManagedThreadId;
            FSLogger.DebugC("MainThread ID: %d", mainThreadID);

            nuiApp = new NUIApp();
        }

        /// <summary>
        /// Polls for the file every 100 ms and returns only once it exists, so the calling thread
        /// stays blocked until then.
        /// </summary>
        private static void WaitForReady(string readyFile)
        {
            FSLogger.CheckTimeC("Wait %s1", readyFile);
            while (File.Exists(readyFile) == false)
            {
                global::System.Threading.Thread.Sleep(100);
                FSLogger.DebugC("Waiting for %s1...", readyFile);
            }
            FSLogger.CheckTimeC("%s1 done", readyFile);
        }

        public void RegisterWidget(ExternalWidget widget)
        {
            Singleton.Resolve<WidgetManager>().RegisterWidget(widget);
        }

        public void UnregisterWidget(ExternalWidget widget)
        {
            Singleton.Resolve<WidgetManager>().UnregisterWidget(widget);
        }

        public void VisibleChange(bool visible, bool ani = true, DimType type = DimType.NONE, bool keepVisible = false)
        {
            // Auto hide is turned off only when visible and keepVisible are both true. For
            // example, visible=true with keepVisible=false gives SetAutoHide(true), and
            // visible=false gives SetAutoHide(true) whatever keepVisible is.
            GUIDef.SetAutoHide(!(visible && keepVisible));// set auto hide
            // The WINDOW_SUSPEND event carries the visible flag and the dim type. Listeners of
            // ViewEventHandler act on it; this method does not touch the window directly.
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.WINDOW_SUSPEND, new ViewEventArgs(visible, type));
        }

        public void ShowMessageBox(MessageBox msgBox)
        {
            Singleton.Resolve<WidgetManager>().ShowMessageBox(msgBox);
        }

        public void ShowToastPopup(ToastPopup toastPopup)
        {
            Singleton.Resolve<WidgetManager>().ShowToastPopup(toastPopup);
        }

        public void ShowToastDebugPopup(ToastPopup toastPopup)
        {
            Singleton.Resolve<WidgetManager>().ShowToastDebugPopup(toastPopup);
        }

        public static ImplNUI Alloc()
        {
            FSLogger.Debug("ImplNUI.Alloc", "Alloc");
            return new ImplNUI();
        }

        public void Create()
        {
            FSLogger.CheckTime("", "Create");
        }

        public void Destroy()
        {
            FSLogger.DebugC("");
        }

        public void Start()
        {
            FSLogger.CheckTime("", "Start");
            //nothing
        }

        public void Stop()
        {
            FSLogger.CheckTime("", "Stop");
        }

        public void Pause()
        {
            FSLogger.CheckTime("", "Pause");
            CheckMainThread();
            // The null-conditional call means nothing happens when no SelfHide handler has been
            // assigned.
            GUIDef.SelfHide?.Invoke(true);
        }

        public void SetWindowVisible(bool visible, bool keepVisible)
        {
            CheckMainThread();
            nuiApp.SetWindowVisible(visible, keepVisible);
        }

        public bool SetFocus(object curr)
        {
            FSLogger.DebugC("ImplNUI.SetFocus ID= %s1", (curr as Tile)?.ID);
            return true;
        }

        public bool IsOnScreen(object curr)
        {
            FSLogger.DebugC("ImplNUI.IsOnScreen ID= %s1", (curr as Tile)?.ID);
            return true;
        }

        public bool IsVisible(object curr)
        {
            // Gives false when curr is null, is not a Tile, or the tile reports not visible.
            return ((curr as Tile)?.IsVisible()) == true ? true : false;
        }

        public bool ShowMenu()
        {
            return false;
        }

        public Entity FocusedEntity()
        {
            return null;
        }

        public void SetGetURLHandler(GetPathHandler handler)
        {
            FSLogger.Debug("ImplNUI.SetGetURLHandler", "SetGetURLHandler");
            //nothing
        }
        public void SetCheckShowStatusHandler(CheckShowStatusHandler handler)
        {
            FSLogger.Debug("ImplNUI.SetCheckShowStatusHandler", "SetCheckShowStatusHandler");
            //nothing
        }
        public void SetUseDoneImageHandler(UseDoneImageHandler handler)
        {
            FSLogger.Debug("", "SetUseDoneImageHandler");
        }
        public void SetResourceRootDir(string dir)
        {
            FSLogger.DebugC("%s1", dir);
        }

        public void NotifyDownloadDone(string url)
        {
            FSLogger.DebugC("NotifyDownloadDone : %s1", url);
            CheckMainThread();
            pageModel.NotifyDownloadDone(url);
        }

        public void RegisterApp(BPIMain app)
        {
            nuiApp.RegisterApp(app);
        }

        public void RunApplication(string[] args)
        {
            FSLogger.CheckTime("", "RunApplication");

            //To measure elapsed time between MAIN_START and MAIN_END
            Singleton<BootingKPI>.GetInstance().SetMainStart();
            // The profile flag is set before the blocking wait, so it is already in place when the
            // wait ends.
            FSSystemProperty.IsEdenProfile = true;

            // SetMainStart and SetMainEnd bracket this wait, so the recorded interval covers the
            // time spent waiting for the window manager's ready file.
            WaitForReady("/run/.wm_ready");
            Singleton<BootingKPI>.GetInstance().SetMainEnd();

            // Run starts only after the ready file exists, and receives the args passed to
            // RunApplication.
            nuiApp.Run(args);
        }
        public RemoteType RemoteType()
        {
            return Tizen.TV.Service.CoBA.BPI.RemoteType.UNKNOWN;
        }

        public LibraryBase GetLibrary()
        {
            // Created on first request and reused by every later call.
            if (library == null)
                library = new LibraryImpl();

            return library;
        }

        public Tizen.Applications.DirectoryInfo DirInfo()
        {
            return null;
        }

        public ApplicationInfo AppInfo()
        {
            return null;
        }

        public bool IsMenuVisible()
        {
            return false;
        }

        public bool IsMessageBoxVisible()
        {
            return false;
        }

        public bool IsMovingMode()
        {
            return false;
        }

        public bool RegisterViewFactory(object viewFactory)
        {
            FSLogger.DebugC("RegisterViewFactory");
            return false;
        }

        public bool UnregisterViewFactory(object viewFactory)
        {
            FSLogger.DebugC("UnregisterViewFactory");
            return false;
        }

        public IDisposable NewBulkOperation()
        {
            FSLogger.DebugC("NewBulkOperation");
            //nothing to do
            return null;
        }

        public void Show(VisibleType type)
        {
            FSLogger.DebugC("Show VisibleType %s1", FSLogger.GetEnumName(type));
        }
        public void Hide(VisibleType type)
        {
            FSLogger.DebugC("Hide VisibleType %s1", FSLogger.GetEnumName(type));
        }

        public int WindowID()
        {
            return nuiApp.WindowID();
        }

        public void RegisterEvent(OnBPIListener listener)
        {
            FSLogger.DebugC("");
            lock (listEvent)
            {
                // Duplicates are not checked, so registering the same listener twice adds two
                // entries.
                listEvent.Add(new WeakReference<OnBPIListener>(listener));
            }
        }

        public void UnregisterEvent(OnBPIListener listener)
        {
            FSLogger.DebugC("");
            lock (listEvent)
            {
                // Removes every entry for this listener, and also prunes entries whose Get()
                // returns null, which keeps the list from filling with dead references.
                listEvent.RemoveAll((item) => item.Get() == listener || item.Get() == null);
            }
        }

        public object AddItem(object parent, Entity entity)
        {
            CheckMainThread();
            FSLogger.DebugC("ImplNUI.AddItem entity = %s1 to parent = %s2", entity?.ID, (parent as Tile)?.ID ?? "null");
            // The page model works on entities, so a Tile parent is mapped to its Entity first; a
            // null parent gives a null parentEntity.
            Entity parentEntity = parent != null ? pageModel.GetEntity(parent as Tile) : null;
            var tile = pageModel.AddItem(parentEntity, entity, true);

            return tile;
        }

        public object InsertItem(object parent, object previous, Entity entity)
        {
            CheckMainThread();
            FSLogger.DebugC("ImplNUI.InsertItem entity= %s1 to parent= %s2", entity?.ID, (parent as Entity)?.ID ?? "null");
            var tile = pageModel.InsertItem(parent as Tile, previous as Tile, entity, false);
            return tile;
        }

        public bool UpdateItem(object curr, Entity entity)
        {
            CheckMainThread();
            FSLogger.Debug("ImplNUI.UpdateItem Tile curr=" + (curr as Tile)?.ID + " entity=" + entity?.ID, "UpdateItem");
            // The page model finds the item from entity alone, and curr is used only in the log;
            // the result is true whenever UpdateItem returns a non-null tile.
            var returntile = pageModel.UpdateItem(entity, null);
            return returntile != null;
        }

        public bool RemoveItem(object curr)
        {
            CheckMainThread();
            FSLogger.DebugC("ImplNUI.RemoveItem Tile ID= %s1, Entity ID : %s2", (curr as Tile)?.ID, (curr as Entity)?.ID);
            // The page model receives the object only as an Entity, so a Tile passed here is
            // mapped to its entity first.
            var entity = (curr as Entity) ?? (curr is Tile tile ? pageModel.GetEntity(tile) : null);
            // The entity may be null when curr is neither an Entity nor a Tile. The return value
            // is false in every case, whatever the page model did.
            pageModel.RemoveItem(null, entity, true);
            return false;
        }

        public bool MoveItem(object parentObj, object previous, object curr)
        {
            CheckMainThread();
            FSLogger.DebugC("ImplNUI.MoveItem curr=%s1", (curr as Tile)?.ID);
            var result = pageModel.MoveItem(parentObj as Tile, previous as Tile, curr as Tile);
            return result;
        }

        public bool RequestMove(object obj, bool timeout = false)
        {
            CheckMainThread();
            FSLogger.DebugC("ImplNUI.RequestMove obj=%s1 Timeout:%s2", (obj as Tile)?.ID, timeout.ToString());
            // The same Entity-or-Tile mapping as RemoveItem, so callers may pass either type.
            var entity = (obj as Entity) ?? (obj is Tile tile ? pageModel.GetEntity(tile) : null);
            var access = Singleton.Resolve<ViewController>();
            // If no ViewController is resolved, the request is dropped. The method returns false
            // either way.
            access?.RequestMove(entity, timeout);
            return false;
        }

        public int MainThreadID()
        {
            return mainThreadID;
        }

        #region ETC
        /// <summary>MainThread only</summary>
        private void CheckMainThread()
        {
            // Compared against the ID captured in the constructor, so main thread here means the
            // thread that built this object.
            int currentThreadID = global::System.Threading.Thread.CurrentThread.ManagedThreadId;
            if (mainThreadID != currentThreadID)
            {
                FSLogger.ErrorC("BPI Call has been called by ThreadID (%d1) / MainThreadID (%d2)", currentThreadID, mainThreadID);
                // The exception is built and handed to FSLogger.Exception rather than thrown by a
                // throw statement here, so the BPI method that called CheckMainThread goes on
                // after the report.
                FSLogger.Exception(new Exception("BPI Call has been called from worker thread. It should be called by main thread"));
            }
        }
        #endregion
    }
}
