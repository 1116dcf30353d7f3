using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>
    /// The presentation as Core sees it. Item calls take and return the presentation's own node
    /// objects (opaque to Core) and are made on the presentation's main thread (MainThreadID).
    /// </summary>
    public interface BPIBase
    {
        object AddItem(object parent, Entity entity);

        object InsertItem(object parent, object previous, Entity entity);

        bool UpdateItem(object curr, Entity entity);

        bool RemoveItem(object curr);

        bool MoveItem(object parent, object previous, object curr);

        bool RequestMove(object obj, bool timeout = false);

        bool SetFocus(object curr);

        bool IsOnScreen(object curr);

        bool IsVisible(object curr);

        Entity FocusedEntity();

        void RegisterApp(BPIMain app);

        void RunApplication(string[] args);

        void Create();

        void Destroy();

        void Start();

        void Stop();

        void Pause();

        int MainThreadID();

        int WindowID();

        void VisibleChange(bool visible, bool ani = true, DimType type = DimType.NONE, bool keepVisible = false);

        void SetWindowVisible(bool visible, bool keepVisible = false);

        void ShowMessageBox(MessageBox msgBox);

        void ShowToastPopup(ToastPopup toastPopup);

        void ShowToastDebugPopup(ToastPopup toastPopup);

        void RegisterWidget(ExternalWidget widget);

        void UnregisterWidget(ExternalWidget widget);

        void Show(VisibleType type);

        void Hide(VisibleType type);

        bool ShowMenu();

        bool IsMenuVisible();

        bool IsMessageBoxVisible();

        bool IsMovingMode();

        LibraryBase GetLibrary();

        RemoteType RemoteType();

        void RegisterEvent(OnBPIListener listener);

        void UnregisterEvent(OnBPIListener listener);

        void SetGetURLHandler(GetPathHandler handler);

        void SetCheckShowStatusHandler(CheckShowStatusHandler handler);

        void SetUseDoneImageHandler(UseDoneImageHandler handler);

        void SetResourceRootDir(string dir);

        void NotifyDownloadDone(string url);

        DirectoryInfo DirInfo();

        ApplicationInfo AppInfo();

        bool RegisterViewFactory(object viewFactory);

        bool UnregisterViewFactory(object viewFactory);

        IDisposable NewBulkOperation();
    }

    /// <summary>Optional calls of a presentation beyond BPIBase (BPIFactory.GetExtInstance).</summary>
    public interface BPIExtension
    {
        void OnSelectedDone(object node);

        void SyncChildList(object node);

        void ClearChild(object node);

        void RequestMenu(object node);

        void RequestLoadPage(object node);

        void GetPosition(object node, out int itemPos, out int tabPos);

        void UpdateAll();

        void TransactionBegin();

        void TransactionEnd();

        /// <summary>The handler gets "compID" or "compID,userData" of an entity the presentation does not hold.</summary>
        void SetNotFoundEntityHandler(Action<string> handler);

        void SetMenuSelectedHandler(Action<string, int> handler);

        void SetCommonEventCallback(Action<Dictionary<string, string>> callback);
    }
}
