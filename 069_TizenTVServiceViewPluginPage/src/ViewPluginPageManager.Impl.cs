/*
 * Finds installed applications whose metadata marks them as view-plugin providers, loads their
 * ViewPluginPage assemblies by reflection, and merges each assembly's factory registrations into
 * the shared vvm registry. Init runs that load either before returning or on a background task.
 * Separately, it waits for the session D-Bus before subscribing to package install and update
 * progress. When a qualifying TPK package finishes installing or updating, CbProgessChanged loads
 * that package's assemblies on a worker and writes vvm into vpCache. vpBlockList, set just before
 * loading, keeps listed packages out, and vpCache is compared against vvm after the startup scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.System.SysEvent;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public sealed partial class ViewPluginPageManager
    {
        /// <summary>
        /// Removes the handler that Init subscribed to the package progress events once the session
        /// bus was ready.
        /// </summary>
        ~ViewPluginPageManager()
        {
            PackageManager.InstallProgressChanged -= packageEventHandler;
            PackageManager.UpdateProgressChanged -= packageEventHandler;
            packageEventHandler = null;
        }

        /// <summary>
        /// Metadata key that an application sets to "true" to be treated as a provider, both in the
        /// startup filter and in install events.
        /// </summary>
        static readonly string EXTENSION_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-view-plugin-page";
        /// <summary>
        /// Privilege a package must declare, otherwise LoadExtViewPluginDlls rejects it before any
        /// DLL is touched.
        /// </summary>
        static readonly string PLATFORM_PRIVILEGE_NAME = "http://tizen.org/privilege/internal/default/platform";
        /// <summary>
        /// Metadata key whose value "noneed", compared case-insensitively, makes a completed
        /// install skip the live reload.
        /// </summary>
        static readonly string UPDATE_IN_REALTIME = "http://developer.quavilor.com/tizen/metadata/update-in-realtime";

        /// <summary>
        /// Registry of class IDs mapped to plugin agents, filled by LoadDll and read by Instance
        /// and Verification in the other part of this class.
        /// </summary>
        ViewPluginPageVersionManager vvm = new ViewPluginPageVersionManager();
        ViewPluginPageManagerCache vpCache = new ViewPluginPageManagerCache();
        /// <summary>
        /// Null means no package is blocked, because every reader uses null-conditional access.
        /// </summary>
        List<string> vpBlockList = null;
        /// <summary>
        /// Preset IDs already handed to PresetManager, so that each ID is registered only once per
        /// manager.
        /// </summary>
        HashSet<string> registeredPreset = new HashSet<string>();
        EventHandler<PackageManagerEventArgs> packageEventHandler = null;

        /// <summary>
        /// With sync true the whole scan finishes before Init returns; otherwise Init returns at
        /// once and vvm fills in later, so callers must not assume it is populated. The bus wait
        /// and event subscription run on their own task in both cases.
        /// </summary>
        internal void Init(string packageName, List<string> blockList, bool sync = false)
        {
            if (sync)
            {
                vpBlockList = blockList;
                PrintBlockList();
                LoadViewPluginDlls(packageName);
            }
            else
            {
                _ = Task.Run(() =>
                {
                    vpBlockList = blockList;
                    PrintBlockList();
                    LoadViewPluginDlls(packageName);
                });
            }

            _ = Task.Run(() =>
            {
                FSLogger.InfoC("wait SESSION_BUS");
                // Makes at most five waits of ten seconds each, and the error log in the increment
                // clause runs after each failed wait. If all five fail, no package events are ever
                // subscribed.
                for (int retry = 0; retry < 5;
                    retry++, FSLogger.ErrorC("SESSION_BUS isn't Ready!!!! -> retry:%d1", retry))
                {
                    var res = SysEvent.WaitDbusReady(SysEvent.BusType.Session, 10 * 1000 /* 10.sec */);
                    // Only a result of 1 counts as ready; any other value starts the next attempt.
                    if (res == 1)
                    {
                        FSLogger.InfoC("SESSION_BUS is Ready");
                        packageEventHandler = CbProgessChanged;
                        PackageManager.InstallProgressChanged += packageEventHandler;
                        PackageManager.UpdateProgressChanged += packageEventHandler;
                        break;
                    }
                }
            });
        }

        private void PrintBlockList()
        {
            // When vpBlockList is null, the lifted comparison against a null Count is false, so
            // nothing is logged.
            for (int i = 0; i < vpBlockList?.Count; i++)
                FSLogger.InfoC("BlockList - %d1. %s1", i, vpBlockList[i]);
        }

        /// <summary>
        /// Holds the lock on this for the whole scan. LoadDll takes the same lock when it merges,
        /// which is re-entrant on this thread. A failure while loading the cache is only logged,
        /// and the scan still runs.
        /// </summary>
        internal void LoadViewPluginDlls(string packageName)
        {
            lock (this)
            {
                try
                {
                    vpCache.Load();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                try
                {
                    using (new CheckTime("Loading External ViewPlugin DLLs"))
                    {
                        try
                        {
                            var filter = new Tizen.Applications.ApplicationInfoMetadataFilter();
                            filter.Filter.Add(EXTENSION_METADATA_KEY, "true");
                            // Runs the async query on the thread pool and blocks on Result, so
                            // this method stays synchronous.
                            var infoList = Task.Run(
                                () => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result?.ToList();
                            // put self ahead of others
                            var appInfo = infoList?.Find(item => item.PackageId == packageName);
                            // Moves the caller's own package to index 0 so that its DLLs are
                            // loaded before those of any other provider.
                            if (appInfo != null)
                            {
                                infoList.Remove(appInfo);
                                infoList.Insert(0, appInfo);
                            }

                            foreach (var appActInfo in infoList)
                            {
                                FSLogger.InfoC("AppID = %s1", appActInfo.PackageId);
                                // Failures inside one package are caught in LoadExtViewPluginDlls,
                                // so the loop goes on to the next package.
                                LoadExtViewPluginDlls(appActInfo.PackageId);
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.Error(e);
                        }
                    }

                    // An empty cache is seeded with vvm, and a cache whose version check fails is
                    // overwritten and logged as needing a restart. When the check passes, the
                    // cache is left as it is.
                    if (vpCache.IsEmpty())
                    {
                        vpCache.Set(vvm);
                    }
                    else if (!vpCache.CheckVersion(vvm))
                    {
                        vpCache.Set(vvm);
                        FSLogger.DebugC("Extension version mismatch !!! Please restart C#FS");
                    }

                    FSLogger.DebugC("------- END");

                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Skips blocked packages, then requires the package to exist, to list privileges and to
        /// include the platform privilege. Each failure is thrown and then logged here rather than
        /// passed on. Accepted packages are scanned under RootPath + "/shared/res/".
        /// </summary>
        internal void LoadExtViewPluginDlls(string packageId)
        {
            using (new CheckTime("LoadExtViewPluginDlls - " + packageId))
            {
                try
                {
                    // A null packageId bypasses the block check and fails later, at the package
                    // lookup.
                    if (packageId != null && vpBlockList?.Contains(packageId) == true)
                    {
                        FSLogger.InfoC("Block List : %s1", packageId);
                        return;
                    }

                    var package = Tizen.Applications.PackageManager.GetPackage(packageId);
                    if (package == null || package.Privileges == null)
                    {
                        throw new Exception("[" + packageId + "] package is null or package.Privileges is null!!!");
                    }

                    if (package.Privileges.Contains(PLATFORM_PRIVILEGE_NAME) == false)
                    {
                        foreach (var privilege in package.Privileges)
                            FSLogger.DebugC("  [%s1]", privilege);
                        throw new Exception("[" + packageId + "] is not signed as Platform Level!!!");
                    }

                    var path = package.RootPath + "/shared/res/";
                    LoadDll(packageId, path);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// Wraps the delegate in a ViewPluginAgent that carries its version and adds it to the
        /// registry passed by ref. A rejected add is logged and nothing else happens.
        /// </summary>
        void AddViewPlugin(ref ViewPluginPageVersionManager vvm, string classID, string doxygen, int version, DelegateFork function)
        {
            if (vvm.Add(classID, new ViewPluginAgent(function, version), doxygen) == false)
            {
                FSLogger.ErrorC("Add %s1 failed", classID);
                return;
            }
        }

        /// <summary>
        /// Each matching assembly must expose a type Tizen.TV.Service.ViewPlugin.Page.Factory with
        /// a GetViewPlugin method that takes a version manager. Registrations go into a fresh
        /// localVvm first, so a GetViewPlugin that throws adds nothing to vvm. Successful entries
        /// are tagged with packageId and merged under the lock.
        /// </summary>
        internal void LoadDll(string packageId, string path)
        {
            FSLogger.DebugC("DIRECTORY:%s1", path);
            // Searches only the top directory; a missing directory throws here, and
            // LoadExtViewPluginDlls logs it.
            var files = global::System.IO.Directory.GetFiles(path, "ViewPluginPage*.dll");
            foreach (string filename in files)
            {
                // Files such as ViewPluginPageX.ni.dll are skipped, so only the plain assembly of
                // each name is loaded.
                if (filename.EndsWith("ni.dll"))
                    continue;

                global::System.Reflection.Assembly assm = null;

                FSLogger.InfoC("--FILE:%s1", filename);

                try
                {
                    //As Assembly.LoadFile will load the dll file at the execution path and the search for the dlls will be at the execution path.
                    //If the dll is loaded in multiple apps, then each app will have its own copy and the memory will be too high.
                    //For better memory utilisation using Assembly.Load, which will load the dll to the default context and the same instance will be used.
                    var assemblyName = global::System.Reflection.AssemblyName.GetAssemblyName(filename);
                    assm = global::System.Reflection.Assembly.Load(assemblyName.FullName);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Assembly.Load failed : %s1", e.Message);
                    //If package name is eng.Tizen.C#FS-viewplugin1+Tet640raP2Wrap, filename = ViewPluginPageTest640raP2Wrap.dll
                    //In above case for finding the type in assembly, if the namespace is changed, then Assembly.load will not work and hence fallback to LoadFile
                    FSLogger.DebugC("Assembly.LoadFile: %s1", filename);
                    // If LoadFile also throws, the exception leaves LoadDll and the remaining
                    // files in this directory are not tried.
                    assm = global::System.Reflection.Assembly.LoadFile(filename);
                }

                if (assm == null)
                {
                    FSLogger.ErrorC("ERR LoadFile : %s1", filename);
                    continue;
                }

                var ftype = assm.GetType("Tizen.TV.Service.ViewPlugin.Page.Factory");
                if (ftype == null)
                {
                    FSLogger.ErrorC("Tizen.TV.Service.ViewPlugin.Page.Factory class does not exist");
                    continue;
                }

                // Activator.CreateInstance needs a public parameterless constructor and throws
                // without one; that exception also leaves LoadDll.
                var item = Activator.CreateInstance(ftype);
                // Looks up the method by name alone, so only a public method named GetViewPlugin
                // is found.
                var method = item.GetType().GetTypeInfo().GetMethod("GetViewPlugin");
                if (method == null)
                {
                    FSLogger.ErrorC("GetViewPlugin method does not exist");
                    continue;
                }

                var localVvm = new ViewPluginPageVersionManager();
                try
                {
                    method.Invoke(item, new object[] { localVvm });
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    continue;
                }

                lock (this)
                {
                    FSLogger.InfoC("localVvm.hashs count : %d1", localVvm.hashs.Count);
                    foreach (var pair in localVvm.hashs)
                    {
                        // Records the owning package on each agent before it enters the shared
                        // registry.
                        pair.Value.packageId = packageId;
                        vvm.Add(pair.Key, pair.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Serves both install and update progress. Non-TPK packages are ignored, and only the
        /// Completed state goes on. The reload then runs on an FSParallelThread task, which keeps
        /// this event callback short.
        /// </summary>
        void CbProgessChanged(object sender, PackageManagerEventArgs e)
        {
            try
            {
                if (e.PackageType != PackageType.Tpk)
                {
                    FSLogger.ErrorC("Non-TPK package : [%s1|%s2|%d1]", FSLogger.GetEnumName(e.PackageType), e.PackageId, e.Progress);
                    return;
                }

                FSLogger.DebugC("package : [%s1|%s2|%d1|%s3]", FSLogger.GetEnumName(e.PackageType), e.PackageId, e.Progress, FSLogger.GetEnumName(e.State));

                if (e.State != PackageEventState.Completed)
                    return;

                // install completed!
                FSParallelThread.Task((o) => {

                    FSLogger.InfoC("%s1 installed", e.PackageId);

                    using (var appInfo = ApplicationManager.GetInstalledApplication(e.PackageId))
                    {
                        if (appInfo == null)
                        {
                            FSLogger.ErrorC("appInfo is null pkgID: [%s1]", e.PackageId);
                            return null;
                        }

                        // Applications whose executable path starts with "/usr/apps" are not
                        // reloaded live.
                        if (appInfo.ExecutablePath.StartsWith("/usr/apps"))
                        {
                            FSLogger.DebugC("Invalid install path : [%s1]", appInfo.ExecutablePath);
                            return null;
                        }

                        // When the key is missing, TryGetValue sets the out value to null, hence
                        // the ?. below; when Metadata itself is null, the value stays empty.
                        string metadataNoNeedValue = "";
                        appInfo.Metadata?.TryGetValue(UPDATE_IN_REALTIME, out metadataNoNeedValue);
                        FSLogger.DebugC("[Vp Page][%s1] metadataNoNeedValue: %s2", e.PackageId, metadataNoNeedValue);

                        if (metadataNoNeedValue?.ToLowerInvariant() == "noneed")
                        {
                            FSLogger.DebugC("No need to update in realtime : %s1", e.PackageId);
                            return null;
                        }

                        string metadataValue = "";
                        appInfo.Metadata?.TryGetValue(EXTENSION_METADATA_KEY, out metadataValue);
                        if (metadataValue?.ToLowerInvariant() == "true")
                        {
                            FSLogger.InfoC("A New External Component has been installed : %s1", e.PackageId);
                            // Loads only this package's DLLs into vvm, then stores the whole
                            // registry in the cache without the version check used at startup.
                            LoadExtViewPluginDlls(e.PackageId);
                            FSLogger.DebugC("ViewPlugin Cache set");
                            vpCache.Set(vvm);
                        }
                    }

                    return null;
                }, null, false, 5000);
            }
            catch (Exception exce)
            {
                FSLogger.Error(exce);
            }
        }
    }
}
