/*
 * Finds view plug-in DLLs in installed packages, merges their class registrations into the shared
 * vvm table, and keeps that table current as packages are installed or updated. Init stores the
 * block list and runs LoadViewPluginDlls, either inline or on a worker task. Separately, Init
 * waits for the session bus and then subscribes sm_CbProgessChanged to package progress events.
 * LoadViewPluginDlls loads the cache, queries applications whose metadata marks view plug-in
 * support, and loads each package in its own fiber through LoadExtViewPluginDlls and LoadDll. Once
 * every fiber has finished, vvm is written back to the cache if the cache is empty or fails its
 * version check. The install handler repeats the per-package load for completed TPK packages and
 * then rewrites the cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Application.Fiber;
using Tizen.TV.Dotnet;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.SysEvent;

namespace Tizen.TV.Service.ViewPlugin
{
    public partial class ViewPluginManager
    {
        /// <summary>
        /// Metadata key whose value "true" marks an application as carrying view plug-ins; it is
        /// used by the startup query filter and by the install handler, which compares it
        /// case-insensitively.
        /// </summary>
        private static readonly string EXTENSION_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-view-plugin";
        /// <summary>
        /// Privilege a package must declare before LoadExtViewPluginDlls will load any of its DLLs.
        /// </summary>
        private static readonly string PLATFORM_PRIVILEGE_NAME = "http://tizen.org/privilege/internal/default/platform";
        /// <summary>
        /// Metadata key; the value "noneed", in any letter case, makes the install handler skip
        /// reloading that package in realtime.
        /// </summary>
        private static readonly string UPDATE_IN_REALTIME = "http://developer.quavilor.com/tizen/metadata/update-in-realtime";

        // handler for package event
        private EventHandler<PackageManagerEventArgs> packageEventHandler = null;

        /// <summary>
        /// With sync true, the block list is applied and loading finishes before Init returns;
        /// otherwise Init returns at once, and Instance or Verification may not find classes until
        /// the background load completes.
        /// </summary>
        internal void Init(List<string> blockList, bool sync = false)
        {
            if (sync == true)
            {
                // The block list must be assigned before loading, because LoadExtViewPluginDlls
                // consults it for every package.
                vpBlockList = blockList;
                PrintBlockList();
                LoadViewPluginDlls();
            }
            else
            {
                Task.Run(() =>
                {
                    vpBlockList = blockList;
                    PrintBlockList();
                    LoadViewPluginDlls();
                });
            }

            // Event subscription runs on its own task whatever the sync flag is, so package events
            // can arrive while the initial load is still running.
            Task.Run(() =>
            {
                FSLogger.InfoC("Wait SESSION_BUS");

                // Up to five waits, each with a timeout argument of 10000; if none reports ready,
                // no handler is attached and later installs are not picked up by this instance.
                for (int retry = 0; retry < 5; retry++)
                {
                    int ret = SysEvent.WaitDbusReady(SysEvent.BusType.SESSION_BUS, 10000);
                    // Only a return value of 1 counts as ready; any other value is logged and
                    // retried.
                    if (ret == 1)
                    {
                        FSLogger.InfoC("SESSION_BUS is Ready");
                        // dotnet's "tpk install and correspondent C# event subscribe" timeline differ with C# fs's dotnet
                        // so C#FS CANNOT subscribe the event "application installed"
                        // Alternatively, C#FS subscribe"tpk event" NOT "C# installation event" here
                        packageEventHandler = new EventHandler<PackageManagerEventArgs>(sm_CbProgessChanged);
                        // The same handler serves both install and update progress; it acts only
                        // on the completed state.
                        PackageManager.InstallProgressChanged += packageEventHandler;
                        PackageManager.UpdateProgressChanged += packageEventHandler;
                        break;
                    }
                    else
                    {
                        FSLogger.ErrorC("SESSION_BUS isn't Ready!!!! -> retry:%d1", retry);
                    }
                }
            });
        }

        void PrintBlockList()
        {
            // When vpBlockList is null, `i < null` evaluates to false, so nothing is printed.
            for (int i = 0; i < vpBlockList?.Count; i++)
            {
                FSLogger.InfoC("BlockList - %d1. %s1", i, vpBlockList[i]);
            }
        }

        internal void LoadViewPluginDlls()
        {
            // Locking the manager serializes this load with the per-DLL merges in LoadDll and with
            // the cache check in the continuation below.
            lock (this)
            {
                try
                {
                    // A cache load failure is only logged; DLL discovery still runs, and the cache
                    // is checked or replaced afterwards.
                    vpCache.Load();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                try
                {
                    var loadTasks = new List<Task>();

                    using (var checkTime = new CheckTime("Loading External ViewPlugin DLLs"))
                    {
                        try
                        {
                            ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
                            filter.Filter.Add(EXTENSION_METADATA_KEY, "true");

                            // Task.Run followed by Result blocks this thread until the query
                            // completes, while the async call's continuations run on the thread
                            // pool rather than on the caller's context.
                            var appList = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;

                            // A null list leaves loadTasks empty, so WhenAll completes immediately
                            // and the cache check still runs against whatever vvm holds.
                            if (appList != null)
                            {
                                foreach (var app in appList)
                                {
                                    // Each package loads in its own fiber. The cache check below
                                    // runs once these fibers have added their plug-ins to vvm.
                                    var loaded = new TaskCompletionSource<bool>();
                                    // The completion task is registered before the fiber starts,
                                    // so WhenAll always waits for it.
                                    loadTasks.Add(loaded.Task);
                                    Fiber fiber = FiberFactory.Create(async (f) =>
                                    {
                                        try
                                        {
                                            FSLogger.InfoC("AppID = %s1", app.PackageId);
                                            LoadExtViewPluginDlls(app.PackageId);
                                        }
                                        finally
                                        {
                                            // Completing in finally means a package that throws
                                            // still signals; without this, WhenAll would never
                                            // finish and the cache would never be checked.
                                            loaded.TrySetResult(true);
                                        }
                                    });

                                    fiber.Run();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.Error(e);
                        }
                    }

                    // The continuation is not awaited, so this method returns and releases its
                    // lock before the cache check runs; the check then takes the lock again.
                    Task.WhenAll(loadTasks).ContinueWith(_ =>
                    {
                        lock (this)
                        {
                            try
                            {
                                // Example: on first start the cache is empty and the loaded vvm is
                                // stored. On a later start with a plug-in at a different version,
                                // CheckVersion fails, the cache is rewritten and a restart is
                                // requested. If the versions match, the cache is left untouched.
                                if (vpCache.IsEmpty())
                                {
                                    // Default file -> Cache
                                    vpCache.Set(vvm);
                                }
                                else
                                {
                                    if (vpCache.CheckVersion(vvm) == false)
                                    {
                                        // Update Cache File
                                        vpCache.Set(vvm);
                                        FSLogger.DebugC("Extension version mismatch !!! Please restart C#FS");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                FSLogger.Exception(ex);
                            }
                        }
                    });

                    // Logged once the fibers have been started, not once they have finished
                    // loading.
                    FSLogger.DebugC("------- END");
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Checks the block list, requires the platform privilege, then loads DLLs from the
        /// package's shared resource folder; every failure, including the ones thrown deliberately
        /// below, is caught and logged here, so callers never see an exception.
        /// </summary>
        internal void LoadExtViewPluginDlls(string packageId)
        {
            using var checkTime = new CheckTime($"LoadExtViewPluginDlls - {packageId}");

            try
            {
                // A null packageId skips the block-list check and goes on to GetPackage.
                if (packageId != null && vpBlockList?.Contains(packageId) == true)
                {
                    FSLogger.InfoC("Block List : %s1", packageId);
                    return;
                }

                Package aPackage = PackageManager.GetPackage(packageId);

                if (aPackage == null || aPackage.Privileges == null)
                {
                    // Throwing here only jumps to the catch below, which logs the message and ends
                    // the load for this package.
                    throw new Exception($"[{packageId}] package is null or package.Privileges is null!!!");
                }

                if (!aPackage.Privileges.Contains(PLATFORM_PRIVILEGE_NAME))
                {
                    // Lists the privileges the package does declare, so the log shows why it was
                    // rejected.
                    foreach (var p in aPackage.Privileges)
                    {
                        FSLogger.DebugC("  [%s1]", p);
                    }

                    throw new Exception($"[{packageId}] is not signed as Platform Level!!!");
                }

                // For example, a package root of "<root>" gives the folder "<root>/shared/res/".
                string path = aPackage.RootPath + @"/shared/res/";

                LoadDll(packageId, path);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        private void AddViewPlugin(ref ViewPluginVersionManager vvm, string classID, string doxygen, int version, DelegateFork function)
        {
            if (vvm.Add(classID, new ViewPluginAgent(function, version), doxygen) == false)
            {
                FSLogger.ErrorC("Add %s1 failed", classID);
            }
        }

        internal void LoadDll(string packageId, string path)
        {
            FSLogger.DebugC("DIRECTORY:%s1", path);
            // Only files at the top level of the folder whose names match ViewPlugin*.dll are
            // returned; a missing folder throws, and when called from LoadExtViewPluginDlls that
            // is caught and logged there.
            string[] entries = Directory.GetFiles(path, @"ViewPlugin*.dll");

            // Interpts ".NI.dll" extension & C#FS's internal ViewPlugin
            foreach (string e in entries)
            {
                // e is a full path, so the EndsWith check is case-sensitive and matches any name
                // ending in "ni.dll", and "ViewPluginPage" is matched anywhere in the path.
                if (e.EndsWith("ni.dll") || e.Contains("ViewPluginPage"))
                    continue;

                ViewPluginVersionManager localVvm = null;

                FSLogger.InfoC("--FILE:%s1", e);

                try
                {
                    // If the loader throws, or returns an object that is not a
                    // ViewPluginVersionManager (the cast then throws), the error is logged and
                    // localVvm stays null, so the file is skipped.
                    localVvm = (ViewPluginVersionManager)ReflectionEliminator.ViewPluginLoader.Invoke(e);
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex);
                }

                if (localVvm == null)
                {
                    FSLogger.ErrorC("%s1 load nothing", e);
                    continue;
                }

                // Fibers for different packages can reach this point concurrently; the lock keeps
                // their merges into vvm from interleaving.
                lock (this)
                {
                    FSLogger.InfoC("localVvm.hashs count : %d1", localVvm.hashs.Count);

                    foreach (KeyValuePair<string, ViewPluginAgent> kv in localVvm.hashs)
                    {
                        // Each agent is tagged with the package it came from before it is merged
                        // into the shared table.
                        kv.Value.packageId = packageId;
                        // The boolean result of vvm.Add is not checked here, so how duplicate
                        // class IDs are handled is decided inside ViewPluginVersionManager.
                        vvm.Add(kv.Key, kv.Value, null);
                    }
                }
            }
        }

        /// <summary>
        /// Registers each preset key with PresetManager at most once for the lifetime of this
        /// manager; a null or empty key is ignored.
        /// </summary>
        private void CheckPresetRegistered(ViewPluginBase vp)
        {
            vp.GetPresetInfo(out var key, out var presetGenType);

            if (string.IsNullOrEmpty(key) == false && registeredPreset.Contains(key) == false)
            {
                FSLogger.InfoC("register preset - %s1", key);
                registeredPreset.Add(key);
                PresetManager.RegisterPreset(key, presetGenType);
            }
        }

        /// <summary>
        /// Ignores non-TPK packages and any state other than Completed. Completed events are handed
        /// to FSParallelThread.Task, which looks up the application, skips it if it is not found,
        /// if its executable lives under /usr/apps, or if its metadata says "noneed", and reloads
        /// the package only when the support flag is "true".
        /// </summary>
        private void sm_CbProgessChanged(object sender, PackageManagerEventArgs e)
        {
            try
            {
                if (e.PackageType != PackageType.Tpk)
                {
                    FSLogger.ErrorC("Non-TPK package : [%s1|%s2|%d1]", FSLogger.GetEnumName(e.PackageType), e.PackageId, e.Progress);
                    return;
                }

                FSLogger.DebugC("package : [%s1|%s2|%d1|%s3]", FSLogger.GetEnumName(e.PackageType), e.PackageId, e.Progress, FSLogger.GetEnumName(e.State));

                if (e.State == PackageEventState.Completed)
                {
                    FSParallelThread.Task(
                        (o) =>
                        {
                            FSLogger.InfoC("%s1 installed", e.PackageId);
                            // The installed application is looked up using the package id from the
                            // event.
                            using var appInfo = ApplicationManager.GetInstalledApplication(e.PackageId);
                            if (appInfo == null)
                            {
                                FSLogger.ErrorC("appInfo is null pkgID: [%s1]", e.PackageId);
                                return null;
                            }

                            // Unistall : /usr/apps/{pkgID}/res during Platform Debug Mode ( maybe Developer program also )
                            if (appInfo.ExecutablePath.StartsWith(@"/usr/apps"))
                            {
                                FSLogger.DebugC("Invalid install path : [%s1]", appInfo.ExecutablePath);
                                return null;
                            }

                            // When Metadata is null, the call below is skipped and this stays
                            // empty; when the key is missing, TryGetValue sets the value to null,
                            // which is why the comparison below uses `?.`.
                            string metadataNoNeedValue = "";
                            appInfo.Metadata?.TryGetValue(UPDATE_IN_REALTIME, out metadataNoNeedValue);

                            FSLogger.DebugC("[Vp][%s1] metadataNoNeedValue: %s2", e.PackageId, metadataNoNeedValue);
                            // For example, "NoNeed" matches after lowercasing, and the package is
                            // not reloaded.
                            if (metadataNoNeedValue?.ToLowerInvariant() == "noneed")
                            {
                                FSLogger.DebugC("No need to update in realtime : %s1", e.PackageId);
                                return null;
                            }

                            string metadataValue = "";
                            appInfo.Metadata?.TryGetValue(EXTENSION_METADATA_KEY, out metadataValue);

                            // The comparison ignores letter case, so "True" and "TRUE" are also
                            // accepted here.
                            if (metadataValue?.ToLowerInvariant() == "true")
                            {
                                FSLogger.InfoC("A New External Component has been installed : %s1", e.PackageId);
                                LoadExtViewPluginDlls(e.PackageId);

                                FSLogger.DebugC("ViewPlugin Cache set");
                                // After a realtime load the cache is rewritten without a version
                                // check, unlike the startup path.
                                vpCache.Set(vvm);
                            }
                            return null;
                        }, null, false, 5000);
                }
            }
            catch (Exception err)
            {
                FSLogger.Error(err);
            }
        }
    }
}
