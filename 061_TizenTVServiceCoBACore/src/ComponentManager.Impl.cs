/*
 * Discovers installed packages whose application metadata marks them as external components, loads
 * their component DLLs into the shared version table cvm, and keeps that table in step with the
 * on-disk cache and with install, update and uninstall events. PreStart subscribes the package
 * event handlers, arms the recheck timer and starts a thread that fetches the filtered application
 * list, while Start runs m_LoadDllComponents on a fiber that waits for that list through
 * semFilter. Each package is loaded on its own task, and compLoadingCount tracks the tasks still
 * running. Instance and OnDemandingInvoke create components on demand, waiting for loading to
 * settle and reloading a package's DLLs when they are missing. ReplaceComponent swaps live
 * component instances in their parents when a package is reloaded or removed. Module records the
 * order in which packages are first used into the "cobaorder" file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Application.Fiber;
using Tizen.TV.Dotnet;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.SysEvent;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed partial class ComponentManager
    {
        #region Public Method
        /// <summary>
        /// Timer callback for the recheck timer. It returns true while the initial load has not set
        /// complete. Once it has, it queues RecheckLoadDll on a parallel thread, passing 5000 as
        /// given, and returns false.
        /// </summary>
        public bool OnTimer()
        {
            if (!complete) return true;

            FSParallelThread.Task((o) =>
            {
                RecheckLoadDll();
                return null;
            }, null, false, 5000);
            return false;
        }
        #endregion
        #region Internal Method
        internal void PreStart()
        {
            // Session-bus readiness is checked up to five times, each waiting up to 10000 as the
            // timeout. Only a result of 1 counts as ready. If all five attempts fail, no package
            // handlers are subscribed and no recheck timer is started.
            Task.Run(() =>
            {
                FSLogger.Info("wait SESSION_BUS");
                for(int i=0; i<5; i++)
                {
                    int res = SysEvent.WaitDbusReady(SysEvent.BusType.SESSION_BUS, 10000);
                    if (res != 1)
                    {
                        FSLogger.Error("SESSION_BUS isn't Ready!!!! -> retry:%d1", i + 1);
                        continue;
                    }

                    using (CheckTime checkTime = new CheckTime("PackageEventHandler"))
                    {
                        // The delegates are kept in fields so that Stop can unsubscribe the same
                        // instances.
                        packageEventHandler = new EventHandler<Tizen.Applications.PackageManagerEventArgs>(sm_CbProgressChanged);
                        packageUninstallEventHandler = new EventHandler<Tizen.Applications.PackageManagerEventArgs>(sm_CbUninstallProgressChanged);
                        packageUpdateEventHandler = new EventHandler<Tizen.Applications.PackageManagerEventArgs>(sm_CbUpdateProgressChanged);

                        Tizen.Applications.PackageManager.InstallProgressChanged += packageEventHandler;
                        checkTime.Check();
                        Tizen.Applications.PackageManager.UpdateProgressChanged += packageUpdateEventHandler;
                        Tizen.Applications.PackageManager.UninstallProgressChanged += packageUninstallEventHandler;

                        // The timer is created on the event manager thread at high priority. Any
                        // previous timer is stopped first, so repeated calls keep a single recheck
                        // timer.
                        FSEventManager.Send(((FSEventManager.Object o) =>
                        {
                            if (recheckTimer != null)
                            {
                                recheckTimer.Stop(true);
                                recheckTimer = null;
                            }

                            recheckTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_RECHECK);
                            recheckTimer.SetHandler(this);
                            recheckTimer.Start();

                        }), null, FSEventManager.Priority.High);
                    }
                    return;
                }
            });

            // The application query runs on its own thread, in parallel with the bus wait above.
            // Its result reaches m_LoadDllComponents through listApp and the semFilter release.
            new Thread(new ParameterizedThreadStart((unused) => m_GetInstalledApplication())).Start();
        }

        internal void Start()
        {
            // m_LoadDllComponents runs inside the fiber, and its CheckTime wraps the whole load,
            // including the wait for pending package tasks at its end.
            Fiber fiber = FiberFactory.Create(async (f)=>
            {
                using (new CheckTime("ComponentManager Start"))
                {
                    m_LoadDllComponents();
                }
            });
            fiber.Run();
        }

        private void m_GetInstalledApplication()
        {
            FSThread.SetName("GetInstallApp");

            // The filter is locked because RecheckLoadDll queries with the same filter object. The
            // async query is blocked on through Task.Run(...).Result, so listApp is set before the
            // lock is released.
            lock (filter)
            {
                FSLogger.Debug(".");
                filter.Filter.Add(EXTERNAL_COMPONENT_METADATA_KEY, "true");

                FSLogger.Debug(".");
                listApp = Task.Run(() =>
                               Tizen.Applications.ApplicationManager.GetInstalledApplicationsAsync(filter)
                          ).Result;
                FSLogger.Debug(".");
            }
            // Unblocks m_LoadDllComponents, which waits on semFilter before it reads listApp.
            semFilter.Release();
            FSLogger.Debug(".");
        }

        /// <summary>
        /// Stores cvm in the cache when the cache is empty or when CheckVersion reports a
        /// difference. A mismatch against a non-empty cache is also logged as an error.
        /// </summary>
        private void UpdateCache()
        {
            lock (lockForCompCache)
            {
                if (compCache.IsEmpty())
                {
                    compCache.Set(cvm);
                }
                else
                {
                    if (!compCache.CheckVersion(cvm))
                    {
                        compCache.Set(cvm);
                        FSLogger.Error("Component version mismatch !!! Please restart the application using CoBA");
                    }
                }
            }
        }

        private void m_LoadDllComponents()
        {
            FSThread.SetName("ComponentMgr");
            FSLogger.Debug("m_LoadDllComponents Start");
            // The whole setup runs under lock(this), the same lock SetBlackList and GetBlackList
            // take, so the block list cannot change while the package list is built.
            lock (this)
            {
                // The built-in components are registered before any external package, so they are
                // present in cvm before sem is released.
                m_AllocInstance();
                FSLogger.Debug(".");

                compCache = new ComponentManagerCache();
                FSLogger.Debug(".");
                lock (lockForCompCache)
                {
                    FSLogger.Debug(".");
                    // Releasing sem here lets Sync return once the built-ins are in cvm and the
                    // cache object exists. This happens before the external packages are loaded.
                    sem.Release();
                    FSLogger.Debug(".");
                    cacheExist = compCache.Load(ref cvm);
                    FSLogger.Debug(".");
                }
                try
                {
                    using (CheckTime checkTime = new CheckTime("Loading External Components"))
                    {
                        semFilter.WaitOne(); //waits filtering to be completed.

                        checkTime.Check();
                        PackageManagerAgent.GetInstance();
                        // Block-listed package IDs are left out, so they are never counted in
                        // compLoadingCount or loaded.
                        foreach (var applicationInfo in listApp)
                        {
                            if (listBlocklist != null && listBlocklist.Contains(applicationInfo.PackageId))
                            {
                                FSLogger.Debug("DenyList:%s1", applicationInfo.PackageId);
                                continue;
                            }

                            lock (listPackage) listPackage.Add(applicationInfo.PackageId);
                        }

                        lock (listPackage)
                        {
                            // The count is set before any task starts, so the wait loop after
                            // complete = true sees every pending package.
                            compLoadingCount = listPackage.Count();
                        }
                        FSLogger.Error("Loading %d1 CoBA Components", compLoadingCount);

                        object compCountLock = new object();

                        while (true)
                        {
                            // item is declared inside the loop, so each task's closure captures
                            // its own package ID rather than a shared variable.
                            string item = "";
                            lock (listPackage)
                            {
                                if (listPackage.Count == 0) break;
                                item = listPackage[0];
                                listPackage.RemoveAt(0);
                            }
                            // Loads run concurrently and the loop does not await them. Each task
                            // decrements compLoadingCount when LoadExtComponent returns, including
                            // when it fails, because LoadExtComponent catches its own exceptions.
                            Task.Run(() =>
                            {
                                LoadExtComponent(item); // direcly load the file from App File System
                                lock (compCountLock)
                                {
                                    compLoadingCount--;
                                    FSLogger.Debug("compLoadingCount : %d1", compLoadingCount);
                                }
                            }).ConfigureAwait(false);
                        }
                        checkTime.Check();
                    }

                    FSLogger.Debug("------- END");
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            // complete is set even when the block above threw, so OnTimer and Instance stop
            // waiting on it.
            complete = true;

            while (compLoadingCount > 0)
            {
                // coba can't send EventOn event before all components are loaded
                Thread.Sleep(100);
            }
            // The cache is written only after every package task has finished, so it reflects the
            // full cvm.
            UpdateCache();
            // Finish releases semDelay. Without that release, this waits 10000 before the method
            // ends.
            semDelay.WaitOne(10000); // wait recheck completion until 10sec
            FSLogger.Debug("m_LoadDllComponents Finished");
        }
        /// <summary>
        /// Runs the filtered application query again and loads packages that are not yet in
        /// loadPackageID, for example packages installed after the first query. Block-listed
        /// packages are skipped in the same way as in m_LoadDllComponents.
        /// </summary>
        private async void RecheckLoadDll()
        {
            FSLogger.Error("");
            IEnumerable<Tizen.Applications.ApplicationInfo> newAppList = null;
            try
            {
                await Task.Run(() =>
                {
                    // The lock on filter keeps this query from running at the same time as
                    // m_GetInstalledApplication, which modifies and uses the same filter.
                    lock (filter)
                    {
                        newAppList = Tizen.Applications.ApplicationManager.GetInstalledApplicationsAsync(filter).Result;
                    }
                });

                List<string> newListPackage = new List<string>();
                foreach (var app in newAppList)
                {
                    if (listBlocklist != null && listBlocklist.Contains(app.PackageId))
                        continue;

                    // check loaded packageID
                    lock (loadPackageID)
                    {
                        if (loadPackageID.Contains(app.PackageId))
                        {
                            FSLogger.Debug("loaded:%s1", app.PackageId);
                            continue;
                        }
                    }
                    FSLogger.Error("new:%s1", app.PackageId);
                    newListPackage.Add(app.PackageId);
                }

                // Internally Task creation could lead too heavy loading
                bool needUpdate = false;
                // Each new package is loaded as a separate high-priority event with refresh set to
                // true. This avoids creating one task per package. A refreshed load also replaces
                // live instances of that package's components.
                while (true)
                {
                    if (newListPackage.Count == 0) break;
                    needUpdate = true;
                    string item = newListPackage[0];
                    newListPackage.RemoveAt(0);
                    FSEventManager.Send(((FSEventManager.Object o) =>
                    {
                        LoadExtComponent(item, true); // direcly load the file from App File System
                    }), null, FSEventManager.Priority.High);
                }
                // The cache update is posted only when at least one package was queued. It is sent
                // after the package loads are posted.
                if (needUpdate)
                {
                    FSEventManager.Send(((FSEventManager.Object o) =>
                    {
                        UpdateCache();
                    }), null, FSEventManager.Priority.High);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("%s1", e.Message);
            }
        }
        /// <summary>
        /// Blocks until m_LoadDllComponents releases sem, which happens once the built-in
        /// components are registered and the cache object is created.
        /// </summary>
        internal void Sync()
        {
            using (new CheckTime("Sync"))
            {
                sem.WaitOne();
            }
        }
        /// <summary>
        /// The handlers are unsubscribed using the stored delegate instances, and the fields are
        /// then cleared. The null-conditional stop lets Stop run even when no timer was ever
        /// created, for example from the destructor.
        /// </summary>
        internal void Stop()
        {
            Singleton<ComponentManagerLogger>.GetInstance().Dispose();
            Tizen.Applications.PackageManager.InstallProgressChanged -= packageEventHandler;
            Tizen.Applications.PackageManager.UpdateProgressChanged -= packageUpdateEventHandler;
            Tizen.Applications.PackageManager.UninstallProgressChanged -= packageUninstallEventHandler;

            packageEventHandler = null;
            packageUpdateEventHandler = null;
            packageUninstallEventHandler = null;
            recheckTimer?.Stop(true);
            recheckTimer = null;
        }
        #endregion

        #region Private Method - Component Management Method
        /// <summary>
        /// Registers five built-in components under their class IDs, each wrapped in a
        /// ComponentAgent around its Alloc delegate. It goes through the singleton instance's cvm
        /// and always returns true.
        /// </summary>
        private bool m_AllocInstance()
        {
            using (new CheckTime())
            {
                Singleton<ComponentManager>.GetInstance().cvm.Add(ComponentFirstScreen.CLASS_ID, new ComponentAgent(new DelegateFork(ComponentFirstScreen.Alloc)));
                Singleton<ComponentManager>.GetInstance().cvm.Add(ComponentSystemLayerBase.CLASS_ID, new ComponentAgent(new DelegateFork(ComponentSystemLayerBase.Alloc)));
                Singleton<ComponentManager>.GetInstance().cvm.Add(ComponentAppLayerBase.CLASS_ID, new ComponentAgent(new DelegateFork(ComponentAppLayerBase.Alloc)));
                Singleton<ComponentManager>.GetInstance().cvm.Add("s/setup.layer", new ComponentAgent(new DelegateFork(CompSetupLayer.Alloc)));
                Singleton<ComponentManager>.GetInstance().cvm.Add("s/setup.layer.preview", new ComponentAgent(new DelegateFork(CompSetupPreview.Alloc)));
            }

            return true;
        }
        private void ReleaseInstance()
        {
            FSLogger.Debug();
            Singleton<ComponentManager>.GetInstance().cvm.Clear();
        }

        /// <summary>
        /// Loads every component DLL that ComponentFileManager lists for the package at path and
        /// merges each file's exported components into cvm. It returns the number of files. A
        /// result of 0 means the package had no DLLs, and in that case ComponentManagerLogger is
        /// not updated.
        /// </summary>
        internal int LoadDllComponents(Tizen.Applications.Package package, string path, bool versionChanged, bool refresh)
        {
            using (CheckTime checkTime = new CheckTime($"path:{path}"))
            {
                var list = Singleton<ComponentFileManager>.GetInstance().Files(package.Id, path, versionChanged);

                foreach (var file in list)
                {
                    // load exported interface
                    var localCvm = (ComponentVersionManager)ReflectionEliminator.ComponentLoader.Invoke(file);
                    checkTime.Check();
                    FSLogger.Debug("[%s1] %d1 (localCvm.hashs count)", file, localCvm.hashs.Count);
                    // load exported components
                    foreach (var pair in localCvm.hashs)
                    {
                        // Only the first agent of each class ID is tagged with the package ID,
                        // version and DLL path and then added to cvm. Later uninstall and cache
                        // lookups use these tags to trace a class back to its package.
                        pair.Value[0].packageId = package.Id;
                        pair.Value[0].packageVersion = package.Version;
                        pair.Value[0].dllPath = file;
                        cvm.Add(pair.Key, pair.Value[0]);
                    }

                    // With refresh, live instances of every class in this file are rebuilt through
                    // ReplaceComponent, so open component trees pick up the newly loaded code.
                    if (refresh)
                    {
                        foreach (var pair in localCvm.hashs)
                        {
                            ReplaceComponent(pair.Key);
                        }
                    }
                }
                if (list.Count == 0)
                {
                    FSLogger.Debug("No CoBA Dlls : %s1 (%s2)", package.Id, path);
                    return list.Count;
                }
                Singleton<ComponentManagerLogger>.GetInstance().Put(package.Id, package.Version);
                // In debug mode this logs every class ID now in cvm, reading hashs under its lock.
                if (FSSystemProperty.IsDebugMode)
                {
                    FSLogger.Debug("------- BEGIN : Loaded Dll Components : %d1", cvm.hashs.Count);
                    string cntId = " - ID:";
                    lock (cvm.hashs)
                    {
                        foreach (var pair in cvm.hashs)
                        {
                            cntId += pair.Key + ", ";
                        }
                    }
                    FSLogger.Debug(cntId);
                }
                return list.Count;
            }
        }

        /// <summary>
        /// Loads one package's components unless its ID is already in loadPackageID. A null ID, or
        /// a package the package manager does not return, is logged and ignored. All exceptions are
        /// caught and logged here, so callers on tasks and events never see them.
        /// </summary>
        internal void LoadExtComponent(string packageId, bool refresh = false)
        {
            Tizen.Applications.Package package = null;
            using (CheckTime checkTime = new CheckTime($"({Thread.CurrentThread.ManagedThreadId})- {packageId}"))
            {
                try
                {
                    if (packageId != null)
                    {
                        package = Tizen.Applications.PackageManager.GetPackage(packageId);
                    }

                    if (package == null)
                    {
                        FSLogger.Error("Package (%s1) is Null", packageId);
                        return;
                    }

                    bool isLoaded = false;
                    lock (loadPackageID)
                    {
                        // Only membership is checked here, and the ID is added in a separate lock
                        // further down. Two concurrent calls for the same ID can therefore both
                        // pass this check.
                        isLoaded = loadPackageID.Contains(packageId);
                        FSLogger.Debug("loaded:%s1", packageId);
                    }
                    if (isLoaded == false)
                    {
                        string pkgVer_cache = compCache.GetPackageVersion(packageId);
                        // The cached version is compared by string. For example, a cached "1.0"
                        // against an installed "1.1" gives versionChanged = true and the DLLs are
                        // reloaded, while an equal version with refresh false only records the
                        // package as cached.
                        bool versionChanged = pkgVer_cache != package.Version;
                        if (versionChanged || refresh)
                        {
                            FSLogger.Info("%s1 - %s2(pkg) vs %s3(cache)", package.Id, package.Version, pkgVer_cache);
                            // load coba components from App File System
                            var pkgLocation = PackageManagerAgent.GetInstance().Path(packageId) + "/shared/res/";
                            checkTime.Check();

                            var ret = LoadDllComponents(package, pkgLocation, versionChanged, refresh);
                            // The cache is rewritten only when at least one DLL was loaded and cvm
                            // no longer matches the cached version data.
                            if (ret > 0 && !compCache.CheckVersion(cvm))
                                compCache.Set(cvm);
                        }
                        else
                        {
                            FSLogger.Info("%s1 - %s2 is cached", packageId, package.Version);
                            Singleton<ComponentManagerLogger>.GetInstance().Put(package.Id, package.Version);
                        }
                        // The package is marked as loaded in both branches. For a cached package
                        // no DLL is loaded here. Instance and OnDemandingInvoke load the code
                        // later from the cached DLL paths when a class is first requested.
                        lock (loadPackageID)
                        {
                            loadPackageID.Add(package.Id);
                        }
                    }
                    else
                    {
                        FSLogger.Info("%s1 already loaded", packageId);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// Removes the package's mark in loadPackageID, drops every cvm entry contributed by the
        /// package, and rebuilds live instances of those classes.
        /// </summary>
        private void UnloadComponent(string packageId)
        {
            FSLogger.Debug("UnloadComponent of %s1", packageId);

            lock (loadPackageID)
            {
                // check loaded packageID
                if (loadPackageID.Contains(packageId))
                {
                    loadPackageID.Remove(packageId);
                }
            }

            // The keys are collected first and removed afterwards, because cvm.hashs cannot be
            // modified while it is enumerated under its lock. For each class only the first agent
            // from this package is recorded, with its version.
            Dictionary<string, int> needToReplace = new Dictionary<string, int>();
            lock (cvm.hashs)
            {
                foreach (var pair in cvm.hashs)
                {
                    foreach (var item in pair.Value)
                    {
                        if (item.packageId == packageId)
                        {
                            FSLogger.Debug("Remove %s1, %d1", pair.Key, item.version);
                            needToReplace.Add(pair.Key, item.version);
                            break;
                        }
                    }
                }
            }

            foreach (var item in needToReplace)
            {
                FSLogger.Debug("Remove %s1 from cvm", item.Key);
                cvm.Remove(item.Key, item.Value);
                // ReplaceComponent runs after the entry is removed, so each live instance is
                // rebuilt from a remaining version or, when none resolves, from CompDummy.
                ReplaceComponent(item.Key);
            }
        }

        /// <summary>
        /// Rebuilds every live component with the given ID in place. It creates the replacement
        /// through Instance and keeps its position in the parent's listComponent. If Instance
        /// returns null, a CompDummy placeholder is created for the same class and instance names.
        /// </summary>
        private void ReplaceComponent(string id)
        {
            using (new CheckTime("ReplaceComponent : " + id))
            {
                List<Component> listTarget = new List<Component>();

                AppListManager.GetInstance().GetComponents(id, ref listTarget);

                foreach (var comp in listTarget)
                {
                    FSLogger.Debug("replace %s1", comp.ID);
                    var pParent = comp.Parent;

                    // Remember the loaded index
                    var idx = pParent.m_control.listComponent.FindIndex((_comp) => (_comp.ID == comp.ID));

                    FSLogger.Debug("replace index %d1", idx);

                    Component prevComp = null;
                    if (idx > 0)
                    {
                        prevComp = pParent.m_control.listComponent[idx - 1];
                        FSLogger.Debug("previous componet : %s1", prevComp.ID);
                    }

                    Component cloneComp = Singleton<ComponentManager>.GetInstance().Instance(id, pParent);
                    bool bForceRemove = false;
                    if (cloneComp == null)
                    {
                        Component.SeperateComponentID(id, out string className, out string addInstanceID);
                        cloneComp = new CompDummy(pParent, className, addInstanceID);
                        bForceRemove = true;
                    }

                    // In CoBA_1 mode the old component must leave the parent before the clone
                    // runs. Running the clone assigns listComponent[idx] straight away, so the old
                    // component has to be gone by then. The clone is run after the previous
                    // sibling.
                    if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_1)
                    {
                        cloneComp.LoadDepth = comp.LoadDepth;
                        // Remove lorditem component
                        // During the CoBA 1 Component removal, listComponent[idx] is assigned a clonecomponent as soon as the run happens
                        // Removal of comp from listcomponent should be completed before Run of LORD in CoBA1
                        FSLogger.Debug("[YY] Remove %s1 from %s2", comp.ID, pParent.ID);
                        pParent.RemoveChild(comp);
                        FSLogger.Debug("[YY] Run %s1", cloneComp.ID);
                        cloneComp.Run(prevComp);
                    }
                    else
                    {
                        cloneComp.LoadDepth = comp.LoadDepth;
                        cloneComp.Run(0);
                    }
                    // The clone is inserted at the remembered index. In the non-CoBA_1 path the
                    // old component is still in the list at this point, and it is removed just
                    // after.
                    pParent.m_control.listComponent.Insert(idx, cloneComp);

                    if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_1)
                    {
                        // Do nothing for CoBA 1
                        // The clean-up shouldn't be done in CoBA 1
                    }
                    else
                    {
                        // Remove lordItem component
                        pParent.m_control.listComponent.Remove(comp);

                        // When the clone is a real component, the old component's children are
                        // appended to the clone's list and re-parented to it. A CompDummy
                        // replacement skips this step.
                        if (bForceRemove == false)
                        {
                            if (comp.m_control != null)
                            {
                                foreach (var item in comp.m_control.listComponent)
                                {
                                    cloneComp.m_control?.listComponent.Add(item); // not sure safe to copy rudely
                                }
                            }
                            if (cloneComp.m_control != null)
                            {
                                foreach (var item in cloneComp.m_control.listComponent)
                                {
                                    item.ChangeParent(cloneComp);
                                }
                            }
                        }
                        // ReplaceItem gets the old component, then the old one exits, and then the
                        // clone reloads its children.
                        cloneComp.ReplaceItem(comp);
                        comp.OnExit(); // is it safe to execute OnExit because it's children are copied to cloneComponent
                        cloneComp.ReloadChild();
                    }
                }
            }
        }
        /// <summary>
        /// Looks up the agent for a class and optional instance ID. The first time an agent from a
        /// given package is returned, that package is appended to listRequest, which records the
        /// order of first use.
        /// </summary>
        internal ComponentAgent Module(string classId, string instanceId = null)
        {
            var data = cvm.DataComponentAgent(classId, instanceId);
            using (new CheckTime())
            {
                if (data != null && !string.IsNullOrEmpty(data.packageId))
                {
                    // This list will napersisted and used in the next booting
                    List<ComponentAgent> listRequest = this.listRequest;
                    lock (listRequest)
                    {
                        if (!dicPackageId.ContainsKey(data.packageId))
                        {
                            listRequest.Add(data);
                            dicPackageId.Add(data.packageId, data);
                            // The dirty flag keeps to one pending SaveHistory event at a time.
                            // SaveHistory clears the flag, so a package recorded after that queues
                            // another save.
                            if (!dirty)
                            {
                                dirty = true;
                                // LazyJob for persistent file changing 
                                FSEventManager.Send(((FSEventManager.Object o) => { SaveHistory(); }), null, FSEventManager.Priority.High);
                            }
                        }
                    }
                }
            }
            return data;
        }
        /// <summary>
        /// Reads the "cobaorder" file. Its first line is a format version, and only "1" is
        /// understood, in which case every following line is read as a package ID. An unknown
        /// version gives an empty list, and any read error clears the list and returns it empty.
        /// </summary>
        private List<string> LoadCobaOrder()
        {
            List<string> listPackage = new List<string>();

            try
            {
                using (FSStreamReader reader = new FSStreamReader(DB.PATH_DATA + "cobaorder"))
                {
                    string version = reader.ReadLine();
                    switch (version)
                    {
                        case "1":
                            while (!reader.EndOfStream())
                            {
                                string package = reader.ReadLine();
                                FSLogger.Debug("        ---> %s1", package);
                                listPackage.Add(package);
                            }
                            break;
                        default:
                            FSLogger.Debug("Unknown version : %s1", version);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
                listPackage.Clear();
            }
            return listPackage;
        }
        /// <summary>
        /// Compares the recorded request order with the file. It returns true when there are more
        /// requests than stored IDs, or at the first position where the IDs differ. For example,
        /// with a file of [A, B, C], requests [A, C] differ at index 1 and give true, while
        /// requests [A, B] give false. Because the count check comes first, listPackage[listId]
        /// stays within range.
        /// </summary>
        private bool CheckOrderChange()
        {
            List<string> listPackage = LoadCobaOrder();
            lock (listRequest)
            {
                // check if component is added or not
                // persistent file could not be changed because a new component which is going to be added next booting hasn't been added yet
                // So, it is not necessary to consider the case where popular component is unloaded from listRequest.
                if (listRequest.Count > listPackage.Count)
                {
                    FSLogger.Info("count changed: %d1 -> %d2", listPackage.Count, listRequest.Count);
                    return true;
                }
                int listId = 0;
                foreach (var item in listRequest)
                {
                    if (item.packageId != listPackage[listId])
                    {
                        FSLogger.Info("item changed: %s1", item.packageId);
                        return true;
                    }
                    listId++;
                }
            }
            FSLogger.Info("not changed");
            return false;
        }
        /// <summary>
        /// Clears dirty straight away and writes the file on the lazy thread. The file is
        /// rewritten, with version line "1" followed by one package ID per line in listRequest
        /// order, only when CheckOrderChange reports a difference. Write errors are logged and
        /// otherwise ignored.
        /// </summary>
        private void SaveHistory()
        {
            FSLogger.Debug();
            dirty = false;
            FSLazyThread.RegisterJob((o) =>
            {
                try
                {
                    if (CheckOrderChange()) // Only When the list is changed
                    {
                        using (FSStreamWriter writer = new FSStreamWriter(DB.PATH_DATA + "cobaorder"))
                        {
                            writer.WriteLine("1");
                            lock (listRequest)
                            {
                                foreach (var item in listRequest)
                                {
                                    writer.WriteLine(item.packageId);
                                    FSLogger.Debug("   --> %s1", item.packageId);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }, "ComponentManager.SaveHistory", null);
        }
        /// <summary>
        /// Reads the same version-1 format as LoadCobaOrder but appends the IDs to listOrder. On an
        /// error, any IDs read so far are kept.
        /// </summary>
        private void LoadHistory()
        {
            FSLogger.Debug();
            try
            {
                using (FSStreamReader reader = new FSStreamReader(DB.PATH_DATA + "cobaorder"))
                {
                    string version = reader.ReadLine();
                    FSLogger.Debug("Version: %s1", version);
                    switch (version)
                    {
                        case "1":
                            while (!reader.EndOfStream())
                            {
                                string package = reader.ReadLine();
                                FSLogger.Debug("        ---> %s1", package);
                                listOrder.Add(package);
                            }
                            break;
                        default:
                            FSLogger.Debug("Unknown version : %s1", version);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
        /// <summary>
        /// Walks each order list from its last entry to its first, moving every package found to
        /// the front of listPackage. The front of listPackage then follows the order list. For
        /// example, listOrder [A, B] applied to [C, B, A] gives [B, C, A] and then [A, B, C].
        /// listLoadingOrder is applied second, so its packages end up ahead of those in listOrder.
        /// </summary>
        private void ArrangeOrder()
        {
            using (new CheckTime())
            {
                if (listOrder != null)
                {
                    List<string> listCopy = new List<string>(listOrder);
                    lock (listPackage)
                    {
                        while (listCopy.Count > 0)
                        {
                            int target = listCopy.Count - 1;
                            var targetId = listCopy[target];
                            var item = listPackage.Find(match => match == targetId);
                            if (!string.IsNullOrEmpty(item))
                            {
                                listPackage.Remove(item);
                                listPackage.Insert(0, item);
                            }
                            listCopy.RemoveAt(target);
                        }
                    }
                }
                if (listLoadingOrder != null)
                {
                    List<string> listCopy = new List<string>(listLoadingOrder);
                    lock (listPackage)
                    {
                        while (listCopy.Count > 0)
                        {
                            int target = listCopy.Count - 1;
                            var targetId = listCopy[target];
                            var item = listPackage.Find(match => match == targetId);
                            if (!string.IsNullOrEmpty(item))
                            {
                                listPackage.Remove(item);
                                listPackage.Insert(0, item);
                            }
                            listCopy.RemoveAt(target);
                        }
                    }
                }
            }
        }
        internal Component _Instance(string classId, string instanceId, Component parent)
        {
            DelegateFork fun = null;

            // The lookup tries the agent for the instance ID first and falls back to the class ID
            // alone, holding the cvm.hashs lock. The factory delegate is called after the lock is
            // released.
            lock (cvm.hashs)
            {
                ComponentAgent data = Module(classId, instanceId);

                fun = data?.function;

                if (fun == null)
                {
                    data = Module(classId);
                    fun = data?.function;
                    if (fun == null)
                    {
                        FSLogger.Debug("Can't find the key Component class ");
                        return null;
                    }
                }
            }
            var ret = fun(parent, instanceId);

            if (ret != null)
            {
                Singleton<ComponentObserver>.GetInstance().SetNotify(CompNotifyType.Create, ret);
            }
            return ret;
        }

        /// <summary>
        /// Resolves the ID through the cache, trying the full ID first and then the class name. It
        /// waits for the first load unless the class is already in cvm. A package that is marked
        /// loaded but has no cvm entry is reloaded once. Returns null on a miss or on any
        /// exception.
        /// </summary>
        /// <summary>An instance with no parent.</summary>
        internal Component Instance(string id) => Instance(id, null);

        internal Component Instance(string id, Component parent)
        {
            if (string.IsNullOrEmpty(id))
            {
                FSLogger.Error("ID is Null");
                return null;
            }
            using (CheckTime checkTime = new CheckTime(id))
            {
                // The ID is split into a class name and an instance ID. The cache is first asked
                // for the full ID, and on a miss for the class name, which then becomes classId.
                Component.SeperateComponentID(id, out string className, out string instanceId);
                string classId = id;
                string packageId = string.Empty;

                try
                {
                    ComponentManagerCache.Object cobaComp = compCache.Data(id);
                    if (cobaComp == null)
                    {
                        cobaComp = compCache.Data(className);
                        classId = className;

                        //classId and instanceId are used separately in _Instance
                        //But it is a problem in CoBAListManager
                        //In the case where findComponentID is called, instanceName cannot be removed from ID
                        //If OnEventPassthrough is called after '.undefined' instance is added, then InstanceId could be used as container id
                    }

                    // Polls every 50 ms until the initial load is complete and no package tasks
                    // are pending. It leaves early once the class is in cvm and also has a cache
                    // entry. A class missing from the cache therefore waits for the full load.
                    while (!complete || compLoadingCount > 0)
                    {
                        lock (cvm.hashs)
                        {
                            if (cvm.hashs.ContainsKey(classId) && cobaComp != null)
                            {
                                FSLogger.Debug("It is in the cvm [%s1]", classId);
                                break;
                            }
                        }
                        FSLogger.Debug("wait 50 ms");
                        Thread.Sleep(50);
                    }

                    checkTime.Check();
                    packageId = cobaComp?.packageId;
                    bool needReload = false;
                    lock (cvm.hashs)
                    {
                        // When the class is missing from cvm, the package is reloaded only if the
                        // cache gives a package ID that is marked as loaded. Its mark is removed
                        // first so that LoadExtComponent does not skip it. Any other miss returns
                        // null.
                        if (!cvm.hashs.ContainsKey(classId))
                        {
                            lock (loadPackageID)
                            {
                                if (!string.IsNullOrEmpty(packageId) && loadPackageID.Contains(packageId))
                                {
                                    FSLogger.Debug("[%s1] is already loaded. Need to load dll again", packageId);
                                    loadPackageID.Remove(packageId);
                                    needReload = true;
                                }
                                else
                                {
                                    FSLogger.Error("Can't find the packageID for %s1", packageId);
                                    return null;
                                }
                            }
                        }
                    }

                    if (needReload)
                    {
                        FSLogger.Debug("Need Reload DLL for %s1 [%s2]", packageId, classId);

                        // This reload uses refresh set to true, so the DLLs are read again even
                        // when the package version matches the cache.
                        LoadExtComponent(packageId, true);

                        lock (cvm.hashs)
                        {
                            if (!cvm.hashs.ContainsKey(classId))
                            {
                                FSLogger.Error("Can't find the key Extension class: %s1, CNT: %d1", classId, cvm.hashs.Count);
                                return null;
                            }
                        }
                    }
                    checkTime.Check();

                    // The package is marked as loaded before the component is created, so later
                    // lookups treat it as loaded.
                    lock (loadPackageID)
                    {
                        if (!string.IsNullOrEmpty(packageId) && !loadPackageID.Contains(packageId))
                        {
                            loadPackageID.Add(packageId);
                        }
                    }
                    // Creation is serialised through OnDemandingInvokeLock, so two component trees
                    // are never built concurrently through this path.
                    lock (OnDemandingInvokeLock)
                    {
                        return OnDemandingInvoke(classId, instanceId, parent);//there could be issue for CoBA customization .xml & script
                    }//prevent complexed tree creation because filemanager related decompression could be executed concurrently

                }
                catch (Exception e)
                {
                    FSLogger.Error(e.Message);
                }
                return null;
            }
        }
        /// <summary>
        /// Creates a component from the factory registered in cvm. When cvm has no factory, the DLL
        /// paths cached for the ID are tried in order until one exports it. Returns null when the
        /// cache has no paths for the ID, when no DLL exports a factory, or when the factory
        /// returns null.
        /// </summary>
        internal Component OnDemandingInvoke(string _id, string instanceID, Component parent)
        {
            DelegateFork fun = null;
            List<string> dllPathList = new List<string>();
            fun = cvm.GetData(_id, null);
            if (fun == null) //find the function from the unload package
            {
                //CoBA should find out the way to load corresponding package
                dllPathList = compCache.GetDllPath(_id);
                if (dllPathList == null)
                {
                    return null;
                }
                foreach(var item in dllPathList)
                {
                    FSLogger.Debug("%s1", item);
                    ComponentVersionManager cvm_unload = (ComponentVersionManager)ReflectionEliminator.ComponentLoader.Invoke(item);
                    fun = cvm_unload.GetData(_id, null);
                    if (fun == null)
                    {
                        FSLogger.Error("callback is null from %s1", item);
                    }
                    else
                    {
                        FSLogger.Debug("ComponentLoader Invoke : %s1", item);
                        //There could be the case where one package exports more than two .dll files
                        //In this case, only one callback could be searchable from IndexObject
                        //So, we have to put all of callbacks to cvm
                        foreach (var hash in cvm_unload.hashs)
                        {
                            foreach (var agent in hash.Value)
                            {
                                cvm.SetData(hash.Key, agent.version, agent.function);
                            }
                        }
                        break;
                    }
                }
            }
            Component retComp = null;
            if (fun != null)
            {
                retComp = fun(parent, instanceID);
                if(retComp == null)
                {
                    FSLogger.Error("Failed to create component %s1@%s2", _id, instanceID);
                    return null;
                }
                else
                {
                    FSLogger.Debug("Create %s1@%s2 ", _id, instanceID);
                    Singleton<ComponentObserver>.GetInstance().SetNotify(CompNotifyType.Create, retComp);
                }
            }
            return retComp;
        }
        internal void RemoveComponent(string id)
        {
            cvm.Remove(id);
        }
        #endregion

        #region Package Event
        /// <summary>
        /// On Started, the package's extracted files and its cached install path are dropped for
        /// any package type. Only TPK packages continue past that. On Completed, the installed
        /// application is read using the package ID. If its external-component metadata equals
        /// "true" in any letter case, the package is loaded with refresh and the cache is updated.
        /// </summary>
        private void sm_CbProgressChanged(object sender, Tizen.Applications.PackageManagerEventArgs e)
        {
            try
            {
                if (e.State == Tizen.Applications.PackageEventState.Started)
                {
                    FSLogger.Debug(e.PackageId);
                    Singleton<ComponentFileManager>.GetInstance().Delete(e.PackageId);
                    PackageManagerAgent.GetInstance().Remove(e.PackageId);
                }

                if (e.PackageType != Tizen.Applications.PackageType.Tpk)
                {
                    FSLogger.Debug("Non-TPK package : [%s1|%s2|%d1]", e.PackageType, e.PackageId, e.Progress);
                    return;
                }

                if (e.State == Tizen.Applications.PackageEventState.Completed)
                {
                    using (Tizen.Applications.ApplicationInfo appInfo =
                           Tizen.Applications.ApplicationManager.GetInstalledApplication(e.PackageId))
                    {
                        if (appInfo == null)
                        {
                            FSLogger.Error("appInfo is null pkgID: [%s1]", e.PackageId);
                            return;
                        }
                        // check the package is external component
                        string metadataValue = "";
                        appInfo.Metadata.TryGetValue(EXTERNAL_COMPONENT_METADATA_KEY, out metadataValue);
                        if (metadataValue?.ToLowerInvariant() == "true")
                        {
                            FSLogger.Debug("A New External Component has been installed : %s1", e.PackageId);
                            LoadExtComponent(e.PackageId, true);
                            UpdateCache();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
        }

        /// <summary>
        /// Handles TPK packages only, acting on both Started and Completed. If the application
        /// still has the external-component metadata set to "true", its components are unloaded.
        /// When the application info is no longer available, the event is logged and nothing is
        /// unloaded.
        /// </summary>
        private void sm_CbUninstallProgressChanged(object sender, Tizen.Applications.PackageManagerEventArgs e)
        {
            try
            {
                if (e.PackageType != Tizen.Applications.PackageType.Tpk)
                {
                    return;
                }

                FSLogger.Debug("Uninstall package : [%s1|%s2|%d1|%s3]", e.PackageType, e.PackageId, e.Progress, e.State);

                if (e.State == Tizen.Applications.PackageEventState.Started
                    || e.State == Tizen.Applications.PackageEventState.Completed)
                {
                    FSLogger.Debug("%s1 uninstall started", e.PackageId);

                    using (Tizen.Applications.ApplicationInfo appInfo =
                           Tizen.Applications.ApplicationManager.GetInstalledApplication(e.PackageId))
                    {
                        if (appInfo == null)
                        {
                            FSLogger.Error("appInfo is null pkgID: [%s1]", e.PackageId);
                            return;
                        }
                        // check the package is external component
                        string metadataValue = "";
                        appInfo.Metadata.TryGetValue(EXTERNAL_COMPONENT_METADATA_KEY, out metadataValue);
                        if (metadataValue?.ToLowerInvariant() == "true")
                        {
                            FSLogger.Debug("External Component has been uninstalled : %s1", e.PackageId);
                            UnloadComponent(e.PackageId);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
        }

        /// <summary>
        /// doResource is true only when the installed application is found and its realtime-update
        /// metadata is anything other than "noneed" in any letter case. A missing application
        /// leaves it false.
        /// </summary>
        private void sm_CbUpdateProgressChanged(object sender, Tizen.Applications.PackageManagerEventArgs e)
        {
            try
            {
                bool doResource = false;
                if (e.State == Tizen.Applications.PackageEventState.Started
                    || e.State == Tizen.Applications.PackageEventState.Completed)
                {
                    FSLogger.Debug(e.PackageId);
                    using (Tizen.Applications.ApplicationInfo appInfo =
                        Tizen.Applications.ApplicationManager.GetInstalledApplication(e.PackageId))
                    {
                        if (appInfo != null)
                        {
                            string metadataValue = "";
                            appInfo.Metadata.TryGetValue(UPDATE_IN_REALTIME, out metadataValue);
                            FSLogger.Debug(" metadataValue: %s1, %s2", metadataValue, e.State);

                            if (metadataValue?.ToLowerInvariant() == "noneed") // Forbid CoBA to update a component in realtime
                            {
                                FSLogger.Debug("No need to update in realtime : %s1", e.PackageId);
                                doResource = false;
                            }
                            else
                            {
                                doResource = true;
                            }
                        }
                    }
                }
                // On Started, cached files and the install path are dropped. If realtime update
                // applies, the package is noted in unloadPackage and unloaded at once through the
                // uninstall handler.
                if (e.State == Tizen.Applications.PackageEventState.Started)
                {
                    Singleton<ComponentFileManager>.GetInstance().Delete(e.PackageId);
                    PackageManagerAgent.GetInstance().Remove(e.PackageId);

                    // updated packages are immediately unloaded to immediately update to the new component version
                    if (doResource)
                    {
                        unloadPackage.Add(e.PackageId);
                        sm_CbUninstallProgressChanged(sender, e);
                    }
                }
                else if (e.State == Tizen.Applications.PackageEventState.Completed)
                {
                    // On Completed, a package noted at Started is removed from the list and
                    // reloaded through the install handler. A package not noted but allowed
                    // realtime update is unloaded and then reloaded.
                    if (unloadPackage.Contains(e.PackageId))
                    {
                        unloadPackage.RemoveAll(item => item == e.PackageId);
                        sm_CbProgressChanged(sender, e);
                    }
                    else if (doResource)
                    {
                        // in this time, the installation of updated package is virtually confirmed
                        sm_CbUninstallProgressChanged(sender, e);
                        sm_CbProgressChanged(sender, e);
                    }
                }
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
        }
        #endregion
    }
}
