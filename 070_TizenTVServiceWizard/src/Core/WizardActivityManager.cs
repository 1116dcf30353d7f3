/*
 * Finds wizard activity plugin DLLs in installed packages, records their factory delegates by
 * activity id in the shared registry `wvm`, and passes lifecycle calls on to the activities those
 * delegates produce. `Init` runs the full load. It queries applications flagged with the wizard
 * metadata, requires the platform privilege for each package, and loads the DLLs in its shared/res
 * folder that the parsed JSON lists. Each plugin's `Factory` registers entries into a temporary
 * manager, and those entries are stamped with the package id and merged into `wvm`. After loading,
 * `waCache` is compared with the registry and rewritten when it is empty or its versions differ.
 * Every lifecycle method resolves its activity through `Instance`, which calls the stored delegate
 * again on each call.
 */
using Tizen.Applications;
using Tizen.NUI;
using System;
using System.IO;
using System.Linq;
using global::System.Reflection;
using System.Runtime.Loader;
using global::System.Threading.Tasks;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Reached through `GetInstance` from the `Singleton` base; the lifecycle methods also go
    /// through `GetInstance()` rather than `this`.
    /// </summary>
    internal sealed class WizardActivityManager : Singleton<WizardActivityManager>
    {
        /// <summary>
        /// Registry from activity id to `DelegateFork`. Its `hashs` dictionary is the lock object
        /// for lookups and for counting entries.
        /// </summary>
        WizardActivityVersionManager wvm = new WizardActivityVersionManager();
        /// <summary>
        /// Stored snapshot of the registry, checked against `wvm` after a full load and rewritten
        /// when they disagree.
        /// </summary>
        WizardActivityManagerCache waCache = new WizardActivityManagerCache();

        /// <summary>
        /// Metadata key that marks a package as carrying wizard activities; the full load uses the
        /// same literal inline in its filter.
        /// </summary>
        private static readonly string EXTENSION_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-wizard-activity";
        /// <summary>
        /// A package must hold this privilege or `LoadExtWizardActivityDlls` refuses to load its
        /// DLLs.
        /// </summary>
        private static readonly string PLATFORM_PRIVILEGE_NAME = "http://tizen.org/privilege/internal/default/platform";

        /// <summary>
        /// Get WizardActivity.
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        public WizardActivity Instance(string activityId)
        {
            using (var tm = new CheckTime($"ActivityID:{activityId}"))
            {
                WizardActivity retVal = null;
                // An empty or null id returns null before the registry is touched.
                if (string.IsNullOrEmpty(activityId))
                {
                    FSLogger.Error($"ActivityID is Null");
                    return null;
                }
                try
                {
                    DelegateFork df = null;
                    // The key check and the delegate fetch both happen under the same lock on the
                    // dictionary.
                    lock (wvm.hashs)
                    {
                        if (wvm.hashs.ContainsKey(activityId) == false)
                        {
                            FSLogger.Error($"Can't find the key Extension activity:{activityId}, CNT:" + wvm.hashs.Count);   // Log Error
                            FSLogger.Error($"IT MAKES LOADING DLL FAIL !!!, PLEASE CHECK DLL NAME AND THE NAME IN JSON !!!");      // WizardActivityVersionManager::Add() jump there to check assembly name
                            return null;
                        }
                        df = wvm.Data(activityId);
                        if (df == null)
                        {
                            FSLogger.Error($"Can't find the key Activity ID ");
                            return null;
                        }
                    }
                    // The factory delegate runs outside the lock, so a slow or failing factory
                    // does not hold the dictionary. If it throws, the exception is logged and null
                    // is returned.
                    retVal = df();
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Verify activity.
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        public bool Verification(string activityId)
        {
            if (string.IsNullOrEmpty(activityId))
            {
                FSLogger.Error($"Can't find the key, classId is null");   // Log Error
                return false;
            }

            using (var tm = new CheckTime("Verify ViewPlugin"))
            {
                try
                {
                    lock (wvm.hashs)
                    {
                        // This only checks that the id is registered. It never runs the factory,
                        // so a true result does not promise that `Instance` will succeed.
                        if (wvm.hashs.ContainsKey(activityId) == false)
                        {
                            FSLogger.Error($"Can't find the key Extension class:{activityId}, CNT:" + wvm.hashs.Count);   // Log Error
                            return false;
                        }
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
                // Reached only when the lookup threw.
                return false;
            }
        }

        /// <summary>
        /// Create activity.
        /// </summary>
        /// <param name="activityID"></param>
        /// <param name="parentlayer"></param>
        /// <returns></returns>
        public WizardActivity Create(string activityID, Tizen.NUI.Layer parentlayer)
        {
            using (var tm = new CheckTime("Create"))
            {
                // Null here covers both an unknown id and a factory that threw; only a non-null
                // activity gets `OnCreate` with the parent layer.
                WizardActivity wizardActivity = WizardActivityManager.GetInstance().Instance(activityID);
                if (wizardActivity != null)
                {
                    FSLogger.Info($"wizardActivity != null");
                    wizardActivity.OnCreate(parentlayer);
                    return wizardActivity;
                }
                else
                {
                    FSLogger.Error($"wizardActivity is null");
                    return null;
                }
            }
        }

        /// <summary>
        /// Destroy activity.
        /// </summary>
        /// <param name="activityID"></param>
        public void Destroy(string activityID)
        {
            using (var tm = new CheckTime($"Destroy {activityID}"))
            {
                // `Destroy` obtains the activity through the same factory call as `Create`, so
                // which object receives `OnDestroy` depends on what the delegate returns.
                WizardActivity wizardActivity = WizardActivityManager.GetInstance().Instance(activityID);
                if (wizardActivity != null)
                {
                    FSLogger.Info($"wizardActivity != null");
                    wizardActivity?.OnDestroy();
                }
                else
                {
                    FSLogger.Error($"wizardActivity is null");
                }
            }
        }

        /// <summary>
        /// Receive the app control.
        /// </summary>
        /// <param name="activityID"></param>
        /// <param name="e"></param>
        public void AppControlReceived(string activityID, Tizen.Applications.AppControlReceivedEventArgs e)
        {
            using (var tm = new CheckTime($"OnAppControlReceived {activityID}"))
            {
                WizardActivity wizardActivity = WizardActivityManager.GetInstance().Instance(activityID);
                // An unknown id or a failed factory makes this call do nothing, with no error
                // logged here.
                wizardActivity?.OnAppControlReceived(e);
            }
        }

        /// <summary>
        /// Pause activity.
        /// </summary>
        /// <param name="activityID"></param>
        public void Pause(string activityID)
        {
            using (var tm = new CheckTime($"OnPause {activityID}"))
            {
                WizardActivity wizardActivity = WizardActivityManager.GetInstance().Instance(activityID);
                wizardActivity?.OnPause();
            }
        }

        /// <summary>
        /// Resume activity.
        /// </summary>
        /// <param name="activityID"></param>
        public void Resume(string activityID)
        {
            using (var tm = new CheckTime($"OnResume {activityID}"))
            {
                WizardActivity wizardActivity = WizardActivityManager.GetInstance().Instance(activityID);
                wizardActivity?.OnResume();
            }
        }

        /// <summary>
        /// Message received.
        /// </summary>
        /// <param name="activityID"></param>
        /// <param name="from"></param>
        /// <param name="message"></param>
        /// <param name="reply"></param>
        /// <returns></returns>
        public bool MessageReceived(string activityID, string from, string message, ref string reply)
        {
            // Stays false when no activity is found, and `reply` is then left untouched.
            bool isDone = false;
            using (var tm = new CheckTime($"OnMessageReceived {activityID}"))
            {
                WizardActivity view = WizardActivityManager.GetInstance().Instance(activityID);
                if (view != null)
                {
                    isDone = view.OnMessageReceived(from, message, ref reply);
                }
            }
            return isDone;
        }
        /// <summary>
        /// Loads one package on request without touching `waCache`, unlike the package-event
        /// handler.
        /// </summary>
        public void LoadActivity(string packageId)
        {
            LoadExtWizardActivityDlls(packageId);
        }

        ~WizardActivityManager()
        {
        }

        /// <summary>
        /// Initialize WizardActivityManager.
        /// </summary>
        internal void Init()
        {
            // load wizard activity dlls
            LoadWizardActivityDlls();
        }


        /// <summary>
        /// Load WizardActivity dlls.
        /// </summary>
        internal void LoadWizardActivityDlls()
        {
            // Serializes full loads against each other. `LoadActivity` and the package-event
            // handler do not take this lock.
            lock (this)
            {
                try
                {
                    // A failed cache load is only logged, and DLL loading still goes ahead.
                    waCache.Load();
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }

                try // If no system error occurs, continuously LoadWizardActivityDlls
                {
                    using (var tm = new CheckTime($"Loading External WizardActivity DLLs"))
                    {
                        try
                        {
                            // Selects applications whose wizard metadata value is exactly "true".
                            var filter = new ApplicationInfoMetadataFilter();
                            filter.Filter.Add(
                                "http://developer.quavilor.com/tizen/metadata/support-wizard-activity",
                                "true");
                            // Blocks the caller until the async query finishes. A failure here is
                            // caught below, and then no package is loaded.
                            var pkgList = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
                            foreach (var pkg in pkgList)
                            {
                                FSLogger.Info($"AppID = {pkg.PackageId}");  // Log Info
                                // Each package catches its own failures, so one bad package does
                                // not stop the loop.
                                LoadExtWizardActivityDlls(pkg.PackageId);
                            }
                        }
                        catch (Exception ex)
                        {
                            FSLogger.Error($"Exception: {ex}");
                        }
                    }

                    // An empty cache is filled from the registry. A version mismatch overwrites it
                    // and logs that a restart is needed. A match leaves it unchanged.
                    if (waCache.IsEmpty() == true)
                    {
                        waCache.Set(wvm);
                    }
                    else if (waCache.CheckVersion(wvm) == false)
                    {
                        waCache.Set(wvm);
                        FSLogger.Info($"Extension version mismatch !!! Please restart C#FS");      // once cache set, we should restart C# FS (notify FSCore)
                    }

                    FSLogger.Info("------- END");  // Log Info
                }
                catch (Exception ex)  // Log exception
                {
                    FSLogger.Exception(ex);
                }
            }
        }

        internal void LoadExtWizardActivityDlls(string packageId)
        {
            using (var tm = new CheckTime($"LoadExtViewPluginDlls - {packageId}"))
            {
                try
                {
                    var package = PackageManager.GetPackage(packageId);
                    // These throws route to the catch below, which logs them and loads nothing for
                    // the package.
                    if (package == null || package.Privileges == null)
                        throw new Exception($"[{packageId}] package is null or package.Privileges is null!!!");

                    if (!package.Privileges.Contains(PLATFORM_PRIVILEGE_NAME))
                    {
                        // Logs the privileges the package does hold, so the rejection can be
                        // diagnosed.
                        foreach (var privilege in package.Privileges)
                        {
                            FSLogger.Info($"  [{privilege}]");
                        }
                        throw new Exception($"[{packageId}] is not signed as Platform Level!!!");
                    }

                    // The path ends with a slash, and `LoadDll` relies on that when it cuts the
                    // directory prefix off each file name.
                    string path = package.RootPath + "/shared/res/";

                    // Load ExtWizardActivity Dlls
                    LoadDll(packageId, path);
                }
                catch (Exception ex)
                {
                    FSLogger.Error($"Exception: {ex}");  // Log exception
                }
            }
        }


        internal void LoadDll(string packageId, string path)
        {
            FSLogger.Info("LoadDll START");
            FSLogger.Info($"DIRECTORY:{Directory.GetCurrentDirectory()}        {path}");
            // `GetFiles` returns names that begin with `path`, which the `Substring` below depends
            // on.
            string[] files = Directory.GetFiles(path, "Com.Quavilor.TV.Wizard.*.dll");
            foreach (string filename in files)
            {
                FSLogger.Error($"filename:{filename}");

                // Native-image builds and `.Text.dll` companions are skipped here. A companion is
                // loaded only after its main DLL succeeds.
                if (filename.EndsWith("ni.dll") || filename.EndsWith("Text.dll")) continue;
                // Only DLLs whose base name appears in the parsed JSON list are loaded; all others
                // are skipped silently.
                List<LibData> dataList = WizardDataParser.GetInstance().GetLibDataList();
                // Drops the directory prefix and the 4-character ".dll". For example,
                // ".../shared/res/Com.Quavilor.TV.Wizard.Setup.dll" gives
                // "Com.Quavilor.TV.Wizard.Setup".
                string libname = filename.Substring(path.Length, filename.Length - path.Length - 4);    // Extract *.dll from dll file names
                FSLogger.Info($"libname:{libname}");
                LibData data = dataList.Find(data => data.name == libname);       // selecte only the service dll in json, NOT the text dll

                if (data != null)
                {
                    global::System.Reflection.Assembly assembly = null;
                    FSLogger.Info("filename : " + filename);
                    try
                    {
                        // First tries loading by full assembly name. On failure it falls back to
                        // loading from the file path. If that fallback also throws, the rest of
                        // this package's files are abandoned and the caller logs the exception.
                        global::System.Reflection.AssemblyName assemblyName = global::System.Reflection.AssemblyName.GetAssemblyName(filename);
                        FSLogger.Info("fullname : " + assemblyName.FullName);
                        assembly = global::System.Reflection.Assembly.Load(assemblyName.FullName);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Assembly.Load failed : " + e.Message);
                        FSLogger.Info("Assembly.LoadFile: " + filename);
                        assembly = global::System.Reflection.Assembly.LoadFile(filename);
                    }
                    if (assembly == null)
                    {
                        FSLogger.Error("ERR LoadFile : " + filename);        // Log Error
                        continue;
                    }
                    // Plugin contract: this exact type name with a parameterless constructor, plus
                    // a `GetWizardActivity` method that takes a `WizardActivityVersionManager`.
                    Type factoryType = assembly.GetType("Tizen.TV.Service.Wizard.Activity.Factory");
                    if (factoryType == null)
                    {
                        FSLogger.Error($"Tizen.TV.Service.Wizard.Activity.Factory class does not exist");
                        continue;
                    }
                    object factory = Activator.CreateInstance(factoryType);
                    global::System.Reflection.MethodInfo method = factory.GetType().GetTypeInfo().GetMethod("GetWizardActivity");
                    if (method == null)
                    {
                        FSLogger.Error($"GetWizardActivity method does not exist");
                        continue;
                    }

                    // The plugin registers into a fresh manager. If `Invoke` fails, nothing from
                    // this DLL reaches `wvm`.
                    WizardActivityVersionManager localWvm = new WizardActivityVersionManager();
                    try
                    {
                        method.Invoke(factory, new object[] { localWvm });
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                        continue;
                    }

                    lock (localWvm.hashs)
                    {
                        FSLogger.Info($"localWvm.hashs count : {localWvm.hashs.Count}");

                        // Each entry is stamped with the owning package id before it is merged
                        // into the shared registry.
                        foreach (var iter in localWvm.hashs)
                        {
                            // We can get package id in C# API, so don't depend to FSCore here!
                            // Package id is used to distinguish dlls that explicitly (e.g. WinSet fs_appid, when we need activity build)
                            iter.Value.packageId = packageId;
                            wvm.Add(iter.Key, iter.Value);
                        }
                    }

                    // Strips ".dll", so ".../Com.Quavilor.TV.Wizard.Setup.dll" becomes
                    // ".../Com.Quavilor.TV.Wizard.Setup". The companion is then looked for as
                    // ".../Com.Quavilor.TV.Wizard.Setup.Text.dll".
                    string textfilename = filename.Substring(0, filename.Length - 4);
                    FSLogger.Info("Text.dll : " + textfilename + ".Text.dll");
                    // Exact string match against the same directory listing, so the companion is
                    // loaded only if it sits beside the main DLL.
                    if (files.Contains(textfilename + ".Text.dll"))
                    {
                        // if the "Text.dll" file exists, load the assembly in AssemblyLoadContext
                        AssemblyLoadContext.Default.LoadFromAssemblyPath(textfilename + ".Text.dll");
                        FSLogger.Error("Text.dll LoadFromAssemblyPath done : " + textfilename + ".Text.dll");
                    }
                }
            }
        }

        // Finally, the event(PackageManagerEventArgs) triggers the event handler to perform the required operation on the server package installation, uninstallation, and so on.
        private void CbProgessChanged(object sender, PackageManagerEventArgs e)  // Installation and Uninstallation delegate
        {
            try
            {
                // Events for other package types are ignored.
                if (e.PackageType != PackageType.Tpk)
                {
                    FSLogger.Error($"Non-TPK package : [{e.PackageType}|{e.PackageId}|{e.Progress}]");
                    return;
                }
                FSLogger.Info($"package : [{e.PackageType}|{e.PackageId}|{e.Progress}|{e.State}]");

                // Only the Completed state is acted on; progress events for other states are just
                // logged.
                if (e.State == PackageEventState.Completed)
                {
                    FSLogger.Info(e.PackageId + " installed");
                    // The package id is passed as the application id for this lookup.
                    using (ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(e.PackageId))
                    {
                        if (appInfo == null)
                        {
                            FSLogger.Error("appInfo is null pkgID: [" + e.PackageId + "]");
                            return;
                        }
                        // Applications whose executable lives under /usr/apps are rejected as an
                        // invalid install path.
                        if (appInfo.ExecutablePath.StartsWith("/usr/apps"))
                        {
                            FSLogger.Info("Invalid install path : [" + appInfo.ExecutablePath + "]");
                            return;
                        }

                        string value = "";
                        // `value` stays "" when metadata or the key is missing. The comparison
                        // below lowercases it, so "TRUE" also matches.
                        appInfo.Metadata?.TryGetValue(EXTENSION_METADATA_KEY, out value);
                        if (value?.ToLowerInvariant() == "true")
                        {
                            FSLogger.Info("A New External Wizard Activity has been installed : " + e.PackageId);
                            LoadExtWizardActivityDlls(e.PackageId);
                            FSLogger.Info("WizardActivity Cache set");
                            // Unlike the full load, the cache is overwritten here without any
                            // version check.
                            waCache.Set(wvm);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error($"Exception: {ex}");
            }
        }
    }
}
