/*
 * Maps a web app's store id to its package name and to other ids (native id, application id, app
 * id, HbbTV flag). It keeps these mappings in memory and in a line-based cache file under
 * DB.PATH_DATA, and it tracks the lock and USB state of each store id for weakly held listeners.
 * WebAppCommon is a facade, and all of its instances share one reference-counted WebAppCommonST.
 * The id getters answer from the in-memory maps first; on a miss they ask the package manager, the
 * application manager or AppDB, then write the result back through UpdateCache, which queues at
 * most one pending save at a time. Config callbacks and the icon and preview hooks copy infoStore
 * under the static autolock and then call listeners outside that lock.
 */
using Tizen.TV.Service.CoBA.Core;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.BPI;
using Tizen.TV.System;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;

using appId = System.String;
using storedId = System.String;
using nativeId = System.String;
using packageId = System.String;
using applicationId = System.String;
using isHbbTV = System.String;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Public entry point whose methods forward to the shared WebAppCommonST in the static field
    /// singleton. InstalledAppList is the exception: it calls the static
    /// WebAppCommonST.InstalledAppList, so it works without an instance.
    /// </summary>
    public sealed class WebAppCommon : Singleton<WebAppCommon>
    {
        /// <summary>
        /// Only the listener's WeakReference is stored, so registering a listener does not keep it
        /// alive. An empty or null store id is ignored by the implementation.
        /// </summary>
        public void RegisterListenerByStoreId(storedId storedId, IChangedWebAppListener _listener)
        {
            singleton.RegisterListener(storedId, _listener);
        }
        /// <summary>
        /// Removes every registration of this listener under the store id, and prunes registrations
        /// whose targets have been collected.
        /// </summary>
        public void UnregisterListenerByStoreId(storedId storedId, IChangedWebAppListener _listener)
        {
            singleton.UnregisterListener(storedId, _listener);
        }
        /// <summary>
        /// Returns false when neither the cache nor the package manager and AppDB lookup produce a
        /// store id. The ref argument is left untouched on a cache miss that fails early.
        /// </summary>
        public bool GetStoredId(packageId packageName, ref storedId storedId)
        {
            return singleton.GetStoredId(packageName, ref storedId);
        }
        /// <summary>
        /// Resolves a package name from the cache, or else through AppDB (store id to app id to
        /// downloadable app); returns false if the name is empty or a lookup throws.
        /// </summary>
        public bool GetPackageName2(storedId storeId, ref packageId packageName)
        {
            return singleton.GetPackageName(storeId, ref packageName);
        }
        /// <summary>
        /// Resolves the package name first, then returns the application info for that package
        /// name; null when either step fails.
        /// </summary>
        public ApplicationInfo GetInstalledApplicationByStoreId(storedId storeId)
        {
            return singleton.GetInstalledApplicationByStoreId(storeId);
        }
        /// <summary>
        /// Returns the cached lock flag, or fills the cache from FSWebApp on first use; an empty
        /// store id gives false.
        /// </summary>
        public bool LockStatus(storedId storedId)
        {
            return singleton.LockStatus(storedId);
        }
        /// <summary>
        /// Returns true on a cache hit, or when the application metadata was read without error,
        /// even if the native id key was absent.
        /// </summary>
        public bool GetNativeId(storedId storeId, ref nativeId nativeId)
        {
            return singleton.GetNativeId(storeId, ref nativeId);
        }
        /// <summary>
        /// Returns true with the ref value unchanged when no installed application is found for the
        /// store id.
        /// </summary>
        public bool GetApplicationId(storedId storeId, ref applicationId applicationId)
        {
            return singleton.GetApplicationId(storeId, ref applicationId);
        }
        /// <summary>
        /// Unlike the other getters, a failing AppDB lookup here is not caught, so its exception
        /// reaches the caller.
        /// </summary>
        public bool GetAppId(storedId storeId, ref applicationId applicationId)
        {
            return singleton.GetAppId(storeId, ref applicationId);
        }
        /// <summary>
        /// The revocation list is read from config on first use and then reused for later calls.
        /// </summary>
        public bool IsRevoked(storedId storeId)
        {
            return singleton.IsRevoked(storeId);
        }
        /// <summary>
        /// Returns false when the home component already exists or when adding it throws.
        /// </summary>
        internal bool AddToHomeByStoreId(storedId storeId)
        {
            return singleton.AddToHomeByStoreId(storeId);
        }
        /// <summary>
        /// Notifies every live listener of every tracked store id, whatever app the update
        /// concerned.
        /// </summary>
        internal void OnWASIconUpdated()
        {
            singleton.OnWASIconUpdated();
        }
        /// <summary>
        /// The result is cached as "T" or "F" after the first metadata lookup.
        /// </summary>
        internal bool IsHbbTV(appId appId)
        {
            return singleton.IsHbbTV(appId);
        }
        /// <summary>
        /// Accepts either kind of id and fills whichever counterpart it can resolve; see
        /// WebAppCommonST.Check for how the kind is chosen.
        /// </summary>
        internal bool Check(string id, ref packageId packageName, ref storedId storedId)
        {
            return singleton.Check(id, ref packageName, ref storedId);
        }
        /// <summary>
        /// The cache inside is keyed by whatever string is passed here; other code in this type
        /// passes package names.
        /// </summary>
        internal ApplicationInfo GetInstalledApplication(appId appId)
        {
            return singleton.GetInstalledApp(appId);
        }
        /// <summary>
        /// Only listeners registered for this exact store id are called.
        /// </summary>
        internal void OnChangedSetupPreivew(appId storedId)
        {
            singleton.OnChangedSetupPreivew(storedId);
        }
        /// <summary>
        /// Returns null if AppDB reports an error.
        /// </summary>
        internal List<DownloadableApp> InstalledAppList()
        {
            return WebAppCommonST.InstalledAppList();
        }

        /// <summary>
        /// The first instance creates the shared WebAppCommonST, which loads the cache file
        /// synchronously and starts a background thread. Later instances only raise refcnt, so
        /// constructing one is cheap once the shared object exists.
        /// </summary>
        private WebAppCommon()
        {
            FSLogger.DebugC(".");
            lock (autolock)
            {
                if (refcnt == 0)
                {
                    singleton = new WebAppCommonST();
                }
                ++refcnt;
            }
            FSLogger.DebugC(".");
        }

        /// <summary>
        /// Runs when the garbage collector finalizes an instance, not at a deterministic point. The
        /// last finalized instance drops the shared object, and the next constructed instance then
        /// builds a new one that reloads the file.
        /// </summary>
        ~WebAppCommon()
        {
            lock (autolock)
            {
                --refcnt;
                if (refcnt == 0)
                {
                    singleton = null;
                }
            }
        }

        /// <summary>
        /// Shared by all WebAppCommon instances; null until the first instance is constructed and
        /// again after refcnt falls back to zero.
        /// </summary>
        private static WebAppCommonST singleton = null;
        /// <summary>
        /// Count of live WebAppCommon instances; changed only under autolock.
        /// </summary>
        private static int refcnt = 0;
        /// <summary>
        /// Single lock guarding refcnt, singleton and every dictionary inside WebAppCommonST,
        /// including revocationList.
        /// </summary>
        private static object autolock = new object();

        /// <summary>
        /// Holds all caches and listener tables. It also implements the config listener interfaces,
        /// so it hears USB_APP and LOCK_APP changes from the moment its constructor registers it.
        /// </summary>
        private sealed class WebAppCommonST : IConfigIntListener, IConfigBoolListener
        {
            /// <summary>
            /// Appended to DB.PATH_DATA to form the path that both Load and OnSaveOnMainThread use.
            /// </summary>
            private static readonly string   FILE_CACHE     = "/webapps.txt";
            /// <summary>
            /// Config key whose string value holds JSON with an app_revocation_list array.
            /// </summary>
            private static string            revocationVconf    = "db/app_revocation/info";
            /// <summary>
            /// Null means the config has not been parsed yet; ParseRevocation replaces it with a
            /// list, which may be empty.
            /// </summary>
            private List<string>    revocationList     = null;
            /// <summary>
            /// Per store id: the cached lock and USB flags plus the weak listener list. Entries are
            /// created by RegisterListener or LockStatus and are never removed.
            /// </summary>
            private Dictionary<string, WebAppInfo> infoStore = new Dictionary<string, WebAppInfo>();

            /// <summary>
            /// Record of ids known for one store id. Every field starts as UNKNOWN, so callers can
            /// tell a value that was never resolved from a resolved one.
            /// </summary>
            internal class OtherIds
            {
                /// <summary>
                /// Sentinel the getters compare against to decide between a cache hit and a fresh
                /// lookup; it is also what Save writes for unresolved fields.
                /// </summary>
                public const string UNKNOWN = "unknown";
                public string packageName   = UNKNOWN;
                public string nativeId      = UNKNOWN;
                public string applicationId = UNKNOWN;
                public string appId         = UNKNOWN;
                public string isHbbTV       = UNKNOWN;

                public OtherIds()
                {
                }
                public OtherIds(string packageName, string nativeId, string applicationId, string appId, string isHbbTV)
                {
                    this.packageName   = packageName;
                    this.nativeId      = nativeId;
                    this.applicationId = applicationId;
                    this.appId         = appId;
                    this.isHbbTV       = isHbbTV;
                }
            }

            /// <summary>
            /// Primary cache and the only map persisted to the file; the two maps below are rebuilt
            /// from it in Load and kept in step by UpdateCache.
            /// </summary>
            private Dictionary<string, OtherIds> fromStoreToOthers = new Dictionary<string, OtherIds>();
            private Dictionary<string, string> fromPackageToStore = new Dictionary<string, string>();
            private Dictionary<string, string> fromStoreToPackage = new Dictionary<string, string>();
            /// <summary>
            /// Written as the file's first line. On load, a file whose first line differs is
            /// ignored and yields an empty cache, so this value must change whenever the record
            /// layout changes.
            /// </summary>
            private readonly static string   VERSION    = "3";
            /// <summary>
            /// True while a save event is queued, so that a burst of UpdateCache calls produces
            /// only one write.
            /// </summary>
            private bool   dirty        = false;

            /// <summary>
            /// Application info cached by the string used to look it up. The background loader
            /// fills it with package names; a failed lookup is not stored, so it is retried next
            /// time.
            /// </summary>
            private Dictionary<string, ApplicationInfo> dicAppInfo = new Dictionary<string, ApplicationInfo>();

            /// <summary>
            /// Reads the cache file: a version line, then six lines per record (store id, package
            /// name, native id, application id, app id, HbbTV flag), the same order
            /// OnSaveOnMainThread writes. The file is read into a temporary map and swapped in
            /// under the lock, so readers never see a half-filled map.
            /// </summary>
            protected void Load()
            {
                using (new CheckTime("WebAppCommon:Load"))
                {
                    try
                    {
                        Dictionary<string, OtherIds> tempCaches = new Dictionary<string, OtherIds>();
                        using (FSStreamReader fs_reader = new FSStreamReader(DB.PATH_DATA + FILE_CACHE))
                        {
                            // If the version line does not match, the loop is skipped and an empty
                            // map replaces the current cache.
                            string version = fs_reader.ReadLine();
                            if (version == VERSION)
                            {
                                while (!fs_reader.EndOfStream())
                                {
                                    string storeId = fs_reader.ReadLine();
                                    string pkgName = fs_reader.ReadLine();
                                    string nId = fs_reader.ReadLine();
                                    string aId = fs_reader.ReadLine();
                                    string appId = fs_reader.ReadLine();
                                    string isHbbTV = fs_reader.ReadLine();

                                    // Add throws on a repeated store id; the catch below then
                                    // deletes the file and resets the cache.
                                    tempCaches.Add(storeId, new OtherIds(pkgName, nId, aId, appId, isHbbTV));
                                }
                            }
                        }
                        if (tempCaches != null)
                        {
                            lock (autolock)
                            {
                                fromStoreToOthers = tempCaches;
                            }
                        }
                        else
                        {
                            FSLogger.ErrorC("webAppInfos is null");
                        }
                        // Rebuilds the two lookup maps from the loaded records. For a package name
                        // that appears under several store ids, the first record met keeps the
                        // package-to-store slot.
                        lock (autolock)
                        {
                            foreach (var item in fromStoreToOthers)
                            {
                                string storeId = item.Key;
                                string packageName = item.Value.packageName;
                                if (!fromPackageToStore.ContainsKey(packageName))
                                    fromPackageToStore.Add(packageName, storeId);
                                if (!fromStoreToPackage.ContainsKey(storeId))
                                    fromStoreToPackage.Add(storeId, packageName);
                                FSLogger.DebugC("  PackageName:%s1, StoredId:%s2, nativeId:%s3", packageName, storeId, item.Value.nativeId);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        //The tempCache file is corrupted. or Fiile is not exist
                        FSFile.Remove(DB.PATH_DATA + FILE_CACHE);
                        FSLogger.ErrorC("MESSAGE : %s1", e.Message);
                        lock (autolock)
                        {
                            fromStoreToOthers = new Dictionary<string, OtherIds>();
                        }
                    }
                }
            }
            /// <summary>
            /// Queues OnSaveOnMainThread through FSEventManager only when no save is pending. A
            /// pending save reads fromStoreToOthers when it runs, so updates made before it runs
            /// are still written.
            /// </summary>
            protected void Save()
            {
                FSLogger.DebugC("dirty:%s1", dirty? "T":"F");
                if (!dirty)
                {
                    dirty = true;
                    FSEventManager.Send(OnSaveOnMainThread, new FSEventManager.Object(this));
                }
            }
            /// <summary>
            /// Writes the version line and then all records from fromStoreToOthers, holding the
            /// lock while iterating so the map cannot change mid-write. Failures are logged, and
            /// dirty is cleared in every case so a later Save can queue again.
            /// </summary>
            protected void OnSaveOnMainThread(FSEventManager.Object obj)
            {
                using (new CheckTime("OnSaveOnMainThread"))
                {
                    try
                    {
                        lock (autolock)
                        {
                            if (fromStoreToOthers == null)
                            {
                                dirty = false;
                                // Clears dirty before throwing. The catch below logs the message,
                                // and dirty is also reset after the block.
                                throw new Exception("fromStoreToOthers should not be null.");
                            }
                        }
                        using (FSStreamWriter fs_writer = new FSStreamWriter(DB.PATH_DATA + FILE_CACHE))
                        {
                            fs_writer.WriteLine(VERSION);
                            lock (autolock)
                            {
                                foreach (KeyValuePair<string, OtherIds> item in fromStoreToOthers)
                                {
                                    fs_writer.WriteLine(item.Key);
                                    fs_writer.WriteLine(item.Value.packageName);
                                    fs_writer.WriteLine(item.Value.nativeId);
                                    fs_writer.WriteLine(item.Value.applicationId);
                                    fs_writer.WriteLine(item.Value.appId);
                                    fs_writer.WriteLine(item.Value.isHbbTV);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("MESSAGE : %s1", e.Message);
                    }
                }
                dirty = false;
            }
            /// <summary>
            /// One AppDB shared by all WebAppCommonST instances for the store id, app id and
            /// package lookups.
            /// </summary>
            private static AppDB appDB = new AppDB();

            /// <summary>
            /// Background warm-up of dicAppInfo for every package name known from the cache file.
            /// It copies the package names under the lock, then queries ApplicationManager for each
            /// one outside the lock, so slow lookups do not block other callers.
            /// </summary>
            private void LoadInstalledAppAsync()
            {
                FSThread.SetName("LoadInstallApp");
                List<string> pkgNames = new List<string>();
                lock(autolock)
                {
                    foreach (KeyValuePair<string, string> item in fromPackageToStore)
                    {
                        pkgNames.Add(item.Key);
                    }
                }
                foreach (string pkgName in pkgNames)
                {
                    // Despite its name, isExist is set when dicAppInfo does not yet hold the
                    // package, i.e. when a lookup is needed.
                    bool isExist = false;
                    lock (autolock)
                    {
                        if(!dicAppInfo.ContainsKey(pkgName))
                        {
                            isExist = true;
                        }
                    }
                    ApplicationInfo info = null;
                    if(isExist)
                    {
                        try
                        {
                            info = ApplicationManager.GetInstalledApplication(pkgName);
                        }
                        catch(Exception e)
                        {
                            FSLogger.Error(e);
                        }
                        if(info != null)
                        {
                            lock (autolock)
                            {
                                // Uses the indexer rather than Add because GetInstalledApp may
                                // have stored the same key meanwhile.
                                dicAppInfo[pkgName] = info;
                            }            
                        }
                    }
                }
            }
            /// <summary>
            /// Load runs before the warm-up thread starts, so the thread sees the package names
            /// read from the file. Config listeners are registered last, after the caches exist.
            /// </summary>
            public WebAppCommonST()
            {
                Load();

                Thread th = new Thread((unused) => LoadInstalledAppAsync());
                th.Start();

                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.USB_APP, this);
                FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.LOCK_APP, this);
            }
            ~WebAppCommonST()
            {

            }
            /// <summary>
            /// USB_APP first notifies USB listeners and then re-checks lock state; any other int
            /// key throws.
            /// </summary>
            public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
            {
                switch (key)
                {
                    case FSConfigAdapter.IntKey.USB_APP:
                        OnChangedUSBApp(key, changedValue);

                        //USB_APP がlockedだとも影響がある
                        OnChangedLockApp();
                        break;
                    default:
                        throw new Exception($"Unknown key:{key}");

                }
            }
            /// <summary>
            /// LOCK_APP re-checks the lock state of every tracked store id; any other bool key
            /// throws.
            /// </summary>
            public void OnChange(FSConfigAdapter.BoolKey key, bool changedValue)
            {
                switch (key)
                {
                    case FSConfigAdapter.BoolKey.LOCK_APP:
                        OnChangedLockApp();
                        break;
                    default:
                        throw new Exception($"Unknown key:{key}");
                }
            }

            /// <summary>
            /// Copies infoStore under the lock and collects the live listeners first, then calls
            /// them outside the lock, so a listener that registers or unregisters during the
            /// callback does not deadlock or change the loop.
            /// </summary>
            public void OnWASIconUpdated()
            {
                FSLogger.DebugC("");
                Dictionary<string, WebAppInfo> tempInfoStore = null;

                List<AppObj> reaList = new List<AppObj>();

                lock (autolock)
                {
                    // The copy shares the WebAppInfo objects, so listHandler is still the live
                    // list; only the dictionary itself is copied.
                    tempInfoStore = new Dictionary<string, WebAppInfo>(infoStore);
                }

                foreach (var item in tempInfoStore)
                {
                    storedId storeId = item.Key;
                    bool flag = FSWebApp.CheckExistApp(storeId);
                    FSLogger.DebugC("============> isExist:%s1", flag? "T":"F");
                    foreach (var _handler in item.Value.listHandler)
                    {
                        IChangedWebAppListener _realListener = null;

                        _handler.TryGetTarget(out _realListener);
                        if (_realListener != null)
                        {
                            reaList.Add(new AppObj(_realListener, storeId, flag));
                        }
                        
                    }
                }

                foreach (AppObj _listener in reaList)
                {
                    _listener.listener.OnWASIconUpdated();
                }
            }

            /// <summary>
            /// Adds a home-screen component for the store id unless one exists: it fetches the
            /// title and icons from FSWebApp, stores them as preview properties for the store id,
            /// and adds the component last. Any exception returns false, and preview values already
            /// set stay in place.
            /// </summary>
            internal bool AddToHomeByStoreId(storedId storeId)
            {
                try
                {
                    FSLogger.DebugC("AddToHomeByStoreId :%s1", storeId);
                    string cId = "";
                    // For this one id the store id itself is the component id; every other store
                    // id goes through Component.ComponentID with the "d/webapp" prefix.
                    if (storeId == "org.tizen.browser")
                    {
                        cId = storeId;
                    }
                    else
                        cId = Component.ComponentID("d/webapp", storeId);

                    AppListManager app_list_manager = new AppListManager();
                    // An existing component gives false with no side effects, so a repeated call
                    // does not add a duplicate.
                    if (app_list_manager.CheckComponent(cId))
                    {
                        return false;
                    }
                    string title;
                    string iconFocused;
                    string iconUnfocused;
                    string tempIcon;
                    FSWebApp.AddToHome(
                        storeId,
                        out title,
                        out iconFocused,
                        out iconUnfocused,
                        out tempIcon
                        );
                    PreviewManager previewManager = PreviewManager.GetInstance();
                    previewManager.Set(storeId, "focused_icon", iconFocused);
                    previewManager.Set(storeId, "unfocused_icon", iconUnfocused);
                    previewManager.Set(storeId, "stored_id", storeId);
                    previewManager.Set(storeId, "type", "WebAppLauncher");
                    previewManager.Set(storeId, "default_focus", "true");
                    previewManager.Set(storeId, "title", title, true);

                    // Runs only after all preview properties are set, so the component never
                    // appears without its preview data.
                    app_list_manager.AddComponent(cId);

                    return true;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    return false;
                }
            }


            /// <summary>
            /// Copies both the dictionary and this store id's handler list under the lock, then
            /// calls the live listeners outside it; collected listeners are skipped.
            /// </summary>
            public void OnChangedSetupPreivew(storedId storeId)
            {
                FSLogger.DebugC("storeId:%s1", storeId);
                Dictionary<string, WebAppInfo> tempInfoStore = null;
                lock (autolock)
                {
                    tempInfoStore = new Dictionary<string, WebAppInfo>(infoStore);
                }

                if (tempInfoStore.ContainsKey(storeId))
                {
                    List<WeakReference<IChangedWebAppListener>> handlers;
                    lock (autolock)
                    {
                        handlers = new List<WeakReference<IChangedWebAppListener>>(tempInfoStore[storeId].listHandler);
                    }
                    foreach (var _handler in handlers)
                    {
                        IChangedWebAppListener _realListener = null;

                        _handler.TryGetTarget(out _realListener);
                        FSLogger.DebugC("change");
                        if (_realListener == null)
                        {
                            continue;
                        }
                        _realListener.OnChangedSetupPreview(storeId);
                    }
                }
            }


            /// <summary>
            /// Notifies listeners only for store ids whose cached isUSBApp is true. The flag they
            /// receive is whether FSWebApp still finds the app, so a removed USB app is reported
            /// with false. The cached isUSBApp itself is not updated here.
            /// </summary>
            private void OnChangedUSBApp(FSConfigAdapter.IntKey key, int changedValue)
            {
                List<AppObj> reaList = new List<AppObj>();

                FSLogger.DebugC("changedValue:%d1", changedValue);
                Dictionary<string, WebAppInfo> tempInfoStore = null;
                lock (autolock)
                {
                    tempInfoStore = new Dictionary<string, WebAppInfo>(infoStore);
                }

                foreach (var item in tempInfoStore)
                {
                    storedId storeId = item.Key;

                    bool isUSBAppChanged = item.Value.isUSBApp;

                    FSLogger.InfoC("storeId:%s1, item.Value.isUSBApp:%s2",
                        storeId, item.Value.isUSBApp ? "T" : "F");

                    //when usb app status changed
                    if (isUSBAppChanged == false)
                    {
                        continue; //This app is not USB app.
                    }
                    bool flag = FSWebApp.CheckExistApp(storeId);

                    FSLogger.InfoC("%s1============> isExist:%s2", storeId, flag ? "T" : "F");

                    foreach (var _handler in item.Value.listHandler)
                    {
                        IChangedWebAppListener _realListener = null;

                        _handler.TryGetTarget(out _realListener);
                        if (_realListener == null)
                        {
                            continue;
                        }

                        reaList.Add(new AppObj(_realListener, storeId, flag));
                    }

                }

                // Callbacks run after the loop, outside the lock, in the order the listeners were
                // collected.
                foreach(AppObj item in reaList)
                {
                    item.listener.OnChangedUSBApp(item.storeId, item.flag);
                }
            }

            /// <summary>
            /// Re-checks the lock state of each tracked store id on an FSParallelThread task, so
            /// that the FSWebApp queries do not block the caller. Each changed state is stored and
            /// then posted to each live listener through FSEventManager.
            /// </summary>
            private async void OnChangedLockApp()
            {
                FSLogger.DebugC("");
                Dictionary<string, WebAppInfo> tempInfoStore = null;

                lock (autolock)
                {
                    // The copied dictionary shares the WebAppInfo objects, so setting islocked
                    // below updates the cache that LockStatus reads.
                    tempInfoStore = new Dictionary<string, WebAppInfo>(infoStore);
                }

                FSParallelThread.Task((o) =>
                {
                    try
                    {
                        foreach (KeyValuePair<string, WebAppInfo> item in tempInfoStore)
                        {
                            storedId storeId = item.Key;

                            bool flag = false;

                            flag = FSWebApp.IsLocked(storeId);

                            FSLogger.DebugC("storeId:%s1, flag:%s2 / item.Value.islocked:%s3", storeId, flag ? "T" : "F", item.Value.islocked ? "T" : "F");
                            //when webapp lock status changed
                            if (item.Value.islocked == flag)
                            {
                                continue;
                            }

                            item.Value.islocked = flag;

                            foreach (var _handler in item.Value.listHandler)
                            {
                                IChangedWebAppListener listener = null;

                                _handler.TryGetTarget(out listener);
                                if (listener != null)
                                {
                                    // storeId and flag are declared inside the loop body, so each
                                    // posted callback keeps the values of its own iteration.
                                    FSEventManager.Send((FSEventManager.Object _obj) => listener.OnChangedLockApp(storeId, flag), null);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception stops the loop for all remaining store ids; it is only
                        // logged.
                        FSLogger.Exception(e);
                    }
                    return null;
                }, null, false, 5000);
            }

            /// <summary>
            /// Uses the cached flag when one exists; otherwise it queries both lock and USB state
            /// from FSWebApp outside the lock and stores them. Errors are logged and rethrown to
            /// the caller.
            /// </summary>
            public bool LockStatus(storedId storeId)
            {
                try
                {
                    FSLogger.DebugC("storeId:%s1", storeId);

                    if (string.IsNullOrEmpty(storeId))
                    {
                        FSLogger.DebugC("store id is null or empty!");
                        return false;
                    }
                    lock (autolock)
                    {
                        if (infoStore.ContainsKey(storeId))
                        {
                            return infoStore[storeId].islocked;
                        }
                    }

                    FSLogger.DebugC("new key");
                    bool islocked = FSWebApp.IsLocked(storeId);
                    bool isUSBApp = FSWebApp.IsUSBApp(storeId);

                    lock (autolock)
                    {
                        // Checked again because another thread may have added the entry while
                        // FSWebApp was being queried.
                        if (!infoStore.ContainsKey(storeId))
                        {
                            infoStore.Add(storeId, new WebAppInfo());
                        }
                        infoStore[storeId].islocked = islocked;
                        infoStore[storeId].isUSBApp = isUSBApp;
                        return infoStore[storeId].islocked;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    throw e;
                }
            }
            /// <summary>
            /// Cached state per store id. listHandler holds weak references, so entries for
            /// collected listeners stay until UnregisterListener prunes them.
            /// </summary>
            private class WebAppInfo
            {
                public bool isUSBApp = false;
                public bool islocked = false;
                public List<WeakReference<IChangedWebAppListener>> listHandler = new List<WeakReference<IChangedWebAppListener>>();
            }
            /// <summary>
            /// Pairs a listener with the store id and flag to pass to it, so callbacks can run
            /// after the lock is released.
            /// </summary>
            private class AppObj
            {
                public IChangedWebAppListener listener;
                public string storeId;
                public bool flag;

                public AppObj(IChangedWebAppListener listener, string storeId, bool flag)
                {
                    this.listener = listener;
                    this.storeId = storeId;
                    this.flag = flag;
                }
            }
            /// <summary>
            /// The first registration for a store id creates its entry with both flags false and
            /// queues a lazy job that reads the real state. Later registrations only add another
            /// weak reference and get no initial notification.
            /// </summary>
            public void RegisterListener(storedId storeId, IChangedWebAppListener listener)
            {
                if (string.IsNullOrEmpty(storeId))
                {
                    FSLogger.DebugC("packageName is null or empty");
                    return;
                }
                FSLogger.DebugC("storeId:%s1, listener:%s2", storeId, listener?.ToString());

                bool isExistStoreIdInCache = false;
                lock (autolock)
                {
                    isExistStoreIdInCache = infoStore.ContainsKey(storeId);
                }

                //if job is registerd, do not register again.
                if (isExistStoreIdInCache)
                {
                    lock (autolock)
                    {
                        FSLogger.DebugC("storeId:%s1, exist", storeId);
                        infoStore[storeId].listHandler.Add(new WeakReference<IChangedWebAppListener>(listener));
                    }
                }
                else
                {
                    lock (autolock)
                    {
                        FSLogger.DebugC("storeId:%s1, new register", storeId);
                        // Starting both flags as false means the job below reports only states
                        // that are true, unless the flags were changed in between.
                        infoStore[storeId] = new WebAppInfo();
                        infoStore[storeId].islocked = false;
                        infoStore[storeId].isUSBApp = false;
                        infoStore[storeId].listHandler.Add(new WeakReference<IChangedWebAppListener>(listener));
                    }

                    // The FSWebApp queries run on the lazy thread, and the result is posted back
                    // through FSEventManager, so the compare, update and notify steps run on the
                    // event thread. Example: the app is locked and not a USB app, so only
                    // flagLocked is set and each listener gets OnChangedLockApp(storeId, true).
                    FSLazyThread.RegisterJob((oo) =>
                    {
                        using (var check = new CheckTime("Task.IsLocked" + storeId))
                        {
                            bool flagLocked = false;
                            bool flagUsbApp = false;

                            bool locked = FSWebApp.IsLocked(storeId);
                            check.Check();
                            bool usbapp = FSWebApp.IsUSBApp(storeId);
                            check.Check();

                            FSEventManager.Send((FSEventManager.Object o) =>
                            {
                                lock (autolock)
                                {
                                    if (!(infoStore[storeId].islocked == locked))
                                    {
                                        infoStore[storeId].islocked = locked;
                                        flagLocked = true;
                                    }
                                    if (!(infoStore[storeId].isUSBApp == usbapp))
                                    {
                                        infoStore[storeId].isUSBApp = usbapp;
                                        flagUsbApp = true;
                                    }
                                }

                                // Both flags are captured by the lambda, so the notifications
                                // below depend only on the comparison just made.
                                if (flagLocked | flagUsbApp)
                                {
                                    using (new CheckTime("ProcessLockEvent:" + storeId))
                                    {
                                        List<WeakReference<IChangedWebAppListener>> lists = null;
                                        lock (autolock)
                                        {
                                            if (infoStore.ContainsKey(storeId))
                                            {
                                                // The listener list is copied so that callbacks that
                                                // register or unregister during the loop do not
                                                // change the list being iterated.
                                                lists = new List<WeakReference<IChangedWebAppListener>>(infoStore[storeId].listHandler);
                                            }
                                        }
                                        if (lists == null)
                                        {
                                            return;
                                        }
                                        foreach (var _handler in lists)
                                        {
                                            IChangedWebAppListener _realListener = null;

                                            _handler.TryGetTarget(out _realListener);
                                            if (_realListener != null)
                                            {
                                                FSLogger.DebugC("StoreId[%s1] = locked:%s2, usbapp:%s3",
                                                        storeId, locked ? "T" : "F", usbapp ? "T" : "F");
                                                if (flagLocked)
                                                {
                                                    _realListener.OnChangedLockApp(storeId, locked);
                                                }
                                                if (flagUsbApp)
                                                {
                                                    _realListener.OnChangedUSBApp(storeId, usbapp);
                                                }
                                            }
                                        }
                                    }
                                }
                            }, null);

                        }
                    }, "WebAppCommonST.RegisterListener", null);
                }
            }

            /// <summary>
            /// The store id entry itself stays in infoStore even when its last listener is removed,
            /// so cached flags survive.
            /// </summary>
            public void UnregisterListener(storedId storeId, IChangedWebAppListener listener)
            {
                FSLogger.DebugC("storeId:%s1, listener:%s2", storeId, listener?.ToString());
                lock (autolock)
                {
                    if (infoStore.ContainsKey(storeId))
                    {
                        // The first pass drops entries for which Ext.Get returns this listener;
                        // the second drops entries for which it returns null.
                        infoStore[storeId].listHandler.RemoveAll(item => Ext.Get(item) == listener);
                        infoStore[storeId].listHandler.RemoveAll(item => Ext.Get(item) == null);
                    }
                }
            }

            /// <summary>
            /// Central write path for all three id maps, followed by a save. The optional ids
            /// overwrite cached values only when non-empty, so a caller passing just one id keeps
            /// the others. Example: UpdateCache("p1", "s1", "", "", "a1") sets packageName p1 and
            /// appId a1 for s1 and leaves nativeId, applicationId and isHbbTV as they were.
            /// </summary>
            private void UpdateCache(packageId packageName, storedId storedId,
                nativeId nativeId = "", applicationId applicationId = "",
                appId appId = "", isHbbTV isHbbTV = "")
            {
                FSLogger.DebugC("UpdateCache: packageName:%s1, storedId:%s2, nativeId:%s3, applicationId:%s4, isHbbTV: %s5",
                                packageName, storedId, nativeId, applicationId, isHbbTV);

                try
                {
                    if (string.IsNullOrEmpty(storedId) || string.IsNullOrEmpty(packageName))
                    {
                        FSLogger.ErrorC("storedId or packageName should not be null");
                        return;
                    }
                    // A package name equal to its store id is never cached.
                    if (packageName == storedId)
                    {
                        FSLogger.DebugC("packageName:%s1 / storedId:%s2 <- same!! return", packageName, storedId);
                        return;
                    }
                    lock (autolock)
                    {
                        //Remove duplicated packageName
                        if (fromPackageToStore.ContainsKey(packageName))
                        {
                            fromPackageToStore.Remove(packageName);
                        }
                        fromPackageToStore.Add(packageName, storedId);

                        if (fromStoreToPackage.ContainsKey(storedId))
                        {
                            fromStoreToPackage.Remove(storedId);
                        }
                        fromStoreToPackage.Add(storedId, packageName);

                        if (!fromStoreToOthers.ContainsKey(storedId))
                        {
                            FSLogger.DebugC("Add new cache %s1", storedId);

                            OtherIds info = new OtherIds();
                            fromStoreToOthers.Add(storedId, info);
                        }
                        fromStoreToOthers[storedId].packageName = packageName;
                        if (!string.IsNullOrEmpty(nativeId))
                        {
                            fromStoreToOthers[storedId].nativeId = nativeId;
                        }
                        if (!string.IsNullOrEmpty(applicationId))
                        {
                            fromStoreToOthers[storedId].applicationId = applicationId;
                        }
                        if (!string.IsNullOrEmpty(appId))
                        {
                            fromStoreToOthers[storedId].appId = appId;
                        }
                        if (!string.IsNullOrEmpty(isHbbTV))
                        {
                            fromStoreToOthers[storedId].isHbbTV = isHbbTV;
                        }
                    }

                    // Runs only when the maps changed, i.e. after both early returns were passed.
                    Save();
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }


            /// <summary>
            /// Cache first; on a miss it takes the first UI application of the package, asks AppDB
            /// for its downloadable app and caches the store id. It returns true once the lookup
            /// finishes without an exception, even when the store id came back null, in which case
            /// UpdateCache logs an error and stores nothing.
            /// </summary>
            public bool GetStoredId(packageId packageName, ref storedId storedId)
            {
                using (new CheckTime("GetStoredId"))
                {
                    lock (autolock)
                    {
                        if (fromPackageToStore.ContainsKey(packageName))
                        {
                            storedId = fromPackageToStore[packageName];
                            FSLogger.DebugC("packageId:%s1->storeId:%s2", packageName, storedId);
                            return true;
                        }
                    }

                    try
                    {
                        Package package = PackageManager.GetPackage(packageName);
                        IEnumerable<ApplicationInfo> appInfos = package?.GetApplications(ApplicationType.Ui);
                        ApplicationInfo appInfo = appInfos?.FirstOrDefault();

                        using (new CheckDeadlock("GetDownloadableApp: " + appInfo?.ApplicationId))
                        {
                            try
                            {
                                DownloadableApp downloadableApp = appDB.GetDownloadableApp(appInfo?.ApplicationId);
                                storedId = downloadableApp?.StoreId;
                            }
                            catch(DownLoadableAppException)
                            {
                                // AppDB errors give false before the cache is touched.
                                FSLogger.ErrorC("DownLoadableAppException: %s1", package?.ToString());
                                return false;
                            }
                        }
                        FSLogger.DebugC("ApplicationId: %s1 /storedId: %s2", appInfo?.ApplicationId, storedId);
                        FSLogger.DebugC("PackageName:%s1", appInfo?.PackageId);
                        UpdateCache(packageName, storedId);
                    }
                    catch (Exception)
                    {
                        FSLogger.ErrorC("Fail to get storeId : %s1", packageName);
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// An empty cached package name is logged and treated as a miss, so the AppDB lookup
            /// below runs instead.
            /// </summary>
            public bool GetPackageName(storedId storedId, ref packageId packageName)
            {
                lock (autolock)
                {
                    if (fromStoreToPackage.ContainsKey(storedId))
                    {
                        packageName = fromStoreToPackage[storedId];
                        FSLogger.DebugC("storeId:%s1->packageName:%s2", storedId, packageName);
                        if (string.IsNullOrEmpty(packageName))
                        {
                            FSLogger.Exception(new Exception("packageName should not be null"));
                        }
                        else
                        {
                            return true;
                        }
                    }
                }

                try
                {
                    FSLogger.DebugC("stored id [%s1]", storedId);
                    // Two AppDB steps: store id to app id, then app id to the downloadable app
                    // that carries the package name.
                    appId appId = appDB.GetAppId(storedId);
                    FSLogger.DebugC("AppId:%s1", appId);
                    DownloadableApp downloadableApp = appDB.GetDownloadableApp(appId);
                    packageName = downloadableApp.PackageName;
                    FSLogger.DebugC("PackageName: %s1", packageName);
                    if (string.IsNullOrEmpty(packageName))
                    {
                        FSLogger.Exception(new Exception("packageName should not be null"));
                        return false;
                    }
                    // Also caches the app id, so a later GetAppId for the same store id is
                    // answered from memory.
                    UpdateCache(packageName, storedId, "", "", appId);
                    FSLogger.DebugC("After UpdateCache");
                }
                catch (DownLoadableAppException e)
                {
                    FSLogger.ErrorC("Apps is not installed yet : %s1", e.Message);
                    return false;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("MESSAGE : %s1", e.Message);
                    return false;
                }
                return true;
            }
            /// <summary>
            /// A cached app id other than UNKNOWN is returned at once; otherwise the downloadable
            /// app is looked up with the store id and its package name and app id are cached.
            /// </summary>
            public bool GetAppId(storedId storedId, ref appId appId)
            {

                lock (autolock)
                {
                    if (fromStoreToOthers.ContainsKey(storedId))
                    {
                        appId cached = fromStoreToOthers[storedId].appId;
                        if (cached != OtherIds.UNKNOWN)
                        {
                            appId = cached;
                            FSLogger.DebugC("storeId:%s1->appId:%s2", storedId, appId);
                            return true;
                        }
                    }
                }

                DownloadableApp downloadableApp = appDB.GetDownloadableApp(storedId);
                packageId packageName = downloadableApp.PackageName;
                appId = downloadableApp.AppId;
                FSLogger.DebugC("PackageName: %s1, appId: %s2", packageName, appId);
                if (string.IsNullOrEmpty(appId))
                {
                    FSLogger.Exception(new Exception("appId should not be null"));
                    return false;
                }
                UpdateCache(packageName, storedId, "", "", appId);
                FSLogger.DebugC("After UpdateCache");
                return true;
            }
            /// <summary>
            /// The cached value is compared with "T"; any other value except UNKNOWN yields false
            /// without a new lookup.
            /// </summary>
            public bool IsHbbTV(storedId storedId)
            {
                lock (autolock)
                {
                    if (fromStoreToOthers.ContainsKey(storedId))
                    {
                        isHbbTV cached = fromStoreToOthers[storedId].isHbbTV;
                        FSLogger.DebugC("storeId:%s1->isHbbTV:%s2", storedId, cached);
                        if (cached != OtherIds.UNKNOWN)
                        {
                            return cached == "T" ? true : false;
                        }
                    }
                }

                try
                {
                    ApplicationInfo appInfo = GetInstalledApplicationByStoreId(storedId);
                    // Missing app info or missing metadata gives false and leaves nothing cached,
                    // so the next call tries again.
                    if(appInfo == null || appInfo.Metadata == null)
                    {
                        FSLogger.ErrorC("Fail to get app info storeId:%s1", storedId);
                        return false;
                    }
                    // The answer depends only on whether this metadata key is present, not on its
                    // value.
                    bool isHbbTV = appInfo.Metadata.ContainsKey("http://quavilor.com/tv/metadata/hbbtv.link");
                    FSLogger.DebugC("storeId:%s1->hbbtv:%s2, packageName: %s3", storedId, isHbbTV? "T":"F", appInfo.PackageId);
                    UpdateCache(appInfo.PackageId, storedId, "", "", "", isHbbTV? "T":"F");
                    return isHbbTV;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC(e.Message);
                    return false;
                }
            }
            /// <summary>
            /// On a miss it reads the native id from the installed app's metadata and caches it. If
            /// the metadata has no native id key, it still returns true and leaves nativeId as
            /// passed in.
            /// </summary>
            public bool GetNativeId(storedId storedId, ref nativeId nativeId)
            {
                lock (autolock)
                {
                    if (fromStoreToOthers.ContainsKey(storedId))
                    {
                        nativeId cached = fromStoreToOthers[storedId].nativeId;
                        if (cached != OtherIds.UNKNOWN)
                        {
                            nativeId = fromStoreToOthers[storedId].nativeId;
                            FSLogger.DebugC("cache : storeId:%s1->nativeId:%s2", storedId, nativeId);
                            return true;
                        }
                    }
                }

                try
                {
                    FSLogger.DebugC("stored id [%s1]", storedId);

                    ApplicationInfo appInfo = GetInstalledApplicationByStoreId(storedId);
                    if (appInfo == null)
                    {
                        FSLogger.ErrorC("stored id %s1's GetInstalledApplicationByStoreId is null ", storedId);
                        return false;
                    }
                    // Metadata is not checked for null here; a NullReferenceException is caught
                    // below and gives false.
                    if (appInfo.Metadata.ContainsKey("http://quavilor.com/tv/metadata/nativeID"))
                    {
                        nativeId = appInfo.Metadata["http://quavilor.com/tv/metadata/nativeID"];
                        FSLogger.DebugC("nativeID:%s1", nativeId);
                        FSLogger.DebugC("PackageId:%s1", appInfo.PackageId);

                        if (string.IsNullOrEmpty(appInfo.PackageId))
                        {
                            FSLogger.Exception(new Exception("applicationInfo.PackageId is null"));
                        }
                        UpdateCache(appInfo.PackageId, storedId, nativeId);
                        FSLogger.DebugC("After UpdateCache");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("MESSAGE : %s1", e.Message);
                    return false;
                }
                return true;
            }
            /// <summary>
            /// Caches the ApplicationId of the installed app for the store id; when no app is found
            /// it returns true with applicationId unchanged.
            /// </summary>
            public bool GetApplicationId(storedId storedId, ref applicationId applicationId)
            {
                lock (autolock)
                {
                    if (fromStoreToOthers.ContainsKey(storedId))
                    {
                        applicationId cached = fromStoreToOthers[storedId].applicationId;
                        if (cached != OtherIds.UNKNOWN)
                        {
                            applicationId = fromStoreToOthers[storedId].applicationId;
                            FSLogger.DebugC("cache : storeId:%s1->applicationId:%s2", storedId, applicationId);
                            return true;
                        }
                    }
                }

                try
                {
                    FSLogger.DebugC("stored id [%s1]", storedId);

                    ApplicationInfo appInfo = GetInstalledApplicationByStoreId(storedId);
                    if (appInfo != null)
                    {
                        applicationId = appInfo.ApplicationId;
                        FSLogger.DebugC("applicationId:%s1", applicationId);
                        FSLogger.DebugC("PackageId:%s1", appInfo.PackageId);

                        if (string.IsNullOrEmpty(appInfo.PackageId))
                        {
                            FSLogger.Exception(new Exception("applicationInfo.PackageId is null"));
                        }
                        UpdateCache(appInfo.PackageId, storedId, "", applicationId);
                        FSLogger.DebugC("After UpdateCache");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("MESSAGE : %s1", e.Message);
                    return false;
                }
                return true;
            }
            /// <summary>
            /// Chooses the lookup by whether id parses as a long with NumberStyles.Any. If parsing
            /// throws, id is used as a package name to find a store id; if it succeeds, id is used
            /// as a store id to find a package name. The string comparison affects only the debug
            /// log: " 12" parses to 12, is not equal to "12", and still takes the store id path.
            /// </summary>
            public bool Check(string id, ref packageId packageName, ref storedId storedId)
            {
                bool isStoreId = false;
                try
                {
                    if (long.Parse(id, NumberStyles.Any, CultureInfo.InvariantCulture).ToString() == id)
                    {
                        FSLogger.DebugC("AAAAA : %s1", id);
                    }
                }
                catch (Exception)
                {
                    isStoreId = true;
                }

                // isStoreId is true only when id failed to parse as a number; in that branch id is
                // passed to GetStoredId as a package name.
                if (isStoreId)
                {
                    if (GetStoredId(id, ref storedId))
                    {
                        packageName = id;
                        return true;
                    }
                    return false;
                }
                else if (GetPackageName(id, ref packageName))
                {
                    storedId = id;
                    return true;
                }
                else
                {
                    // On failure the numeric id is copied into storedId only if the caller did not
                    // already supply one.
                    if (string.IsNullOrEmpty(storedId))
                    {
                        storedId = id;
                    }
                    FSLogger.DebugC("ID:%s1 is not packageName and storedId", id);
                    return false;
                }
            }

            /// <summary>
            /// Two steps: store id to package name, then application info by package name, so
            /// dicAppInfo is filled with package names here too.
            /// </summary>
            public ApplicationInfo GetInstalledApplicationByStoreId(storedId storeId)
            {
                packageId packageName = "";
                if (GetPackageName(storeId, ref packageName))
                {
                    return GetInstalledApp(packageName);
                }
                return null;
            }

            /// <summary>
            /// Cache first; on a miss ApplicationManager is queried outside the lock. Only non-null
            /// results are cached, and exceptions return null.
            /// </summary>
            public ApplicationInfo GetInstalledApp(appId appId)
            {
                ApplicationInfo appInfo = null;

                try
                {
                    lock (autolock)
                    {
                        if (dicAppInfo.ContainsKey(appId))
                        {
                            FSLogger.DebugC("GetInstalledApplication  %s1 ", appId);

                            return dicAppInfo[appId];
                        }
                    }
                    appInfo = ApplicationManager.GetInstalledApplication(appId);
                    if (appInfo != null)
                    {
                        lock (autolock)
                        {
                            dicAppInfo[appId] = appInfo;
                        }
                    }
                    FSLogger.DebugC("GetInstalledApplication  %s1  %s2", appId, appInfo?.PackageId);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    return null;
                }

                return appInfo;
            }

            /// <summary>
            /// Creates its own AppDB for each call and uses no instance state; returns null after
            /// logging when the query throws.
            /// </summary>
            public static List<DownloadableApp> InstalledAppList()
            {
                try
                {
                    using (new CheckTime("GetAppList"))
                    {
                        AppDB db = new AppDB();
                        return db.GetAppList(APPFeature.AUTO, APPViewMode.CONTENT);
                    }
                }
                catch (DownLoadableAppException e)
                {
                    FSLogger.ErrorC("Failed to GetAppList: %s1", e.Message);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return null;
            }

            /// <summary>
            /// Parses the config on first use. Comparison is an exact string match against the
            /// list; if the list is still null after parsing, the null-conditional makes the result
            /// false.
            /// </summary>
            public bool IsRevoked(storedId id)
            {
                if (revocationList == null)
                {
                    ParseRevocation();
                }

                lock (autolock)
                {
                    if (revocationList?.Contains(id) ?? false)
                    {
                        FSLogger.Error(id+" is revocated");
                        return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// Reads the JSON string from config and sets revocationList to the deserialized
            /// app_revocation_list array. An empty value or a missing node leaves an empty list, so
            /// it is not parsed again. If reading the config throws before the list is assigned, it
            /// stays null and the next IsRevoked call retries.
            /// </summary>
            private void ParseRevocation()
            {
                try
                {
                    lock (autolock)
                    {
                        string revocation;
                        FSConfigAdapter.GetInstance().GetConfigStr(revocationVconf, out revocation);

                        revocationList = new List<string>();
                        if (string.IsNullOrWhiteSpace(revocation))
                        {
                            return ;
                        }
                        using (JsonMap jsonMap = new JsonMap())
                        {
                            jsonMap.Parse(revocation);
                            JsonMapNode node = (JsonMapNode)jsonMap.GetNode("app_revocation_list");
                            // GetNode returns a handle, and a missing key is reported as
                            // IntPtr.Zero.
                            if (node == IntPtr.Zero)
                            {
                                FSLogger.ErrorC("json error");
                                return ;
                            }

                            FSLogger.Debug("list = "+jsonMap.GetValueStr(node));
                            revocationList = JsonMap.Deserialize<List<string>>(jsonMap.GetValueStr(node));

                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                return ;
            }
        }
    }

}
