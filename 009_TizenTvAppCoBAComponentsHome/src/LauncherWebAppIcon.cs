/*
 * Restores home-screen web app launcher entries by writing each store ID's title, icons, content
 * ID and type into a preview store. Restore first asks the local web app service through
 * FSWebApp.AddToHome. IDs it cannot serve go to a server request that waits for an access token
 * and downloads icons. IDs still missing are kept in a retry list with a countdown, also written
 * to a cache file, and BPI internet timer events drive later retries until the countdown runs out.
 * A separate OSU path maps old store IDs to new ones by run title, renames or removes components
 * and blocks on an event until every lookup reports back. It then starts the server restore with a
 * fresh countdown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Application;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Network.Curl;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.HttpRequest;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA2.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Serves as the icon download result sink, the access token change listener and the BPI event
    /// listener; the retry count and retry list are read and written under restoreRetryLock.
    /// </summary>
    internal class LauncherWebAppIcon : Singleton<LauncherWebAppIcon>, ILauncherIconResult, IConfigStrListener, OnBPIListener
    {
        /// <summary>
        /// Server attempts granted to the OSU path: each server pass decrements before deciding, so
        /// counts 3, 2 and 1 still allow a retry and 0 ends it, four requests in all.
        /// </summary>
        private const int RESTORE_TRY_COUNT = 4;
        private const string RESTORE_API = "/store/firstscreen/v1/restore";

        /// <summary>
        /// True while this object is registered for BPI events; set by LoadRetryCache and the OSU
        /// path, cleared only in FinishRestoreRetry.
        /// </summary>
        private bool bpiRegistered = false;
        /// <summary>
        /// Remaining server attempts. When it is 0, as before any OSU setup or cache load, one
        /// server pass takes it to -1 and that outcome is final.
        /// </summary>
        private int restoreRetryCount = 0;
        /// <summary>
        /// Store IDs the server did not return on the last pass; persisted together with the count
        /// and replayed by the retry path.
        /// </summary>
        private List<string> restoreRetryList = new List<string>();
        private readonly object restoreRetryLock = new object();
        /// <summary>
        /// File holding the retry state: first line the count, second the number of IDs, then one
        /// ID per line.
        /// </summary>
        private readonly string RESTORE_RETRY_CACHE_PATH = DB.PATH_DATA + ".restoreRetry";

        /// <summary>
        /// Configuration boolean that NeedToRestoreForOSU reads and FinishRestoreForOSU clears.
        /// </summary>
        private readonly string VCONF_RUNTITLE_CHECK = "db/home/check_runtitle";
        /// <summary>
        /// Set once the runtitle counter reaches zero, which releases the wait in
        /// RestoreWebAppDataForOSU.
        /// </summary>
        private ManualResetEvent runtitleRequestWait = new ManualResetEvent(false);
        private int _runtitleCheckedCount = 0;
        /// <summary>
        /// Store IDs for the server request: filled by RestoreStoreIdByRuntitle, edited by
        /// RenameComponentID, or parked here by RestoreWebAppDataFromServer when no token exists so
        /// OnChange can reuse it.
        /// </summary>
        private List<string> updatedStoreIdList = null;

        /// <summary>
        /// Number of runtitle lookups still pending. Any assignment that yields zero clears the OSU
        /// flag and signals the wait event, including the first assignment when no lookups were
        /// started.
        /// </summary>
        private int RuntitleCheckedCount
        {
            get
            {
                return _runtitleCheckedCount;
            }

            set
            {
                _runtitleCheckedCount = value;
                if (_runtitleCheckedCount == 0)
                {
                    FinishRestoreForOSU();
                    runtitleRequestWait.Set();
                }
            }
        }

        #region class WebAppInfo
        /// <summary>
        /// Title, icon URL and content ID of one app as parsed from the server reply, stored under
        /// its app ID.
        /// </summary>
        internal class WebAppInfo
        {
            public string title;
            public string iconUrl;
            public string contentId;
            public WebAppInfo(string title, string iconUrl, string contentId)
            {
                this.title = title;
                this.iconUrl = iconUrl;
                this.contentId = contentId;
            }
        }
        #endregion

        /// <summary>
        /// Reloads saved retry state so a retry left pending in the cache file resumes on the next
        /// BPI timer event.
        /// </summary>
        private LauncherWebAppIcon()
        {
            LoadRetryCache();
        }

        /// <summary>
        /// Writes one key for a store ID through a new PreviewManager; callers pass save as false
        /// on every key of a group except the last one.
        /// </summary>
        internal static void SetPreviewDB(string id, string key, string value, bool save)
        {
            PreviewManager previewManager = new PreviewManager();
            previewManager.Set(id, key, value, save);
        }

        /// <summary>
        /// Null or empty input returns without touching retry state. IDs the local service cannot
        /// restore are sent together in one server request; when every ID succeeds locally the
        /// retry state is cleared and BPI is unregistered. Example: IDs a, b and c with only b
        /// failing sends just b to the server.
        /// </summary>
        internal void Restore(List<string> storeIdList)
        {
            if (storeIdList == null || storeIdList.Count == 0)
            {
                FSLogger.DebugC("storeIdList null or 0");
                return;
            }

            List<string> requestRetryList = new List<string>();
            foreach (string storeId in storeIdList)
            {
                if (!RestoreWebAppDataFromWAS(storeId))
                {
                    FSLogger.ErrorC("Failed to restore from was. %s1", s1: storeId);
                    requestRetryList.Add(storeId);
                }
            }

            if (requestRetryList.Count == 0)
            {
                FSLogger.DebugC("All webapp data has been restored");
                FinishRestoreRetry();
            }
            else
            {
                RestoreWebAppDataFromServer(requestRetryList);
            }
        }

        /// <summary>
        /// Returns false without calling the service when the app sync check fails. On success the
        /// values from AddToHome are written as focused and unfocused icons, title, stored ID, type
        /// WebAppLauncher and default focus.
        /// </summary>
        private bool RestoreWebAppDataFromWAS(string storeId)
        {
            if (!AppSyncManager.CheckAppsSyncState()) return false;

            string title = null, focused = null, unfocused = null, constFocused = null;

            if (FSWebApp.AddToHome(storeId, out title, out focused, out unfocused, out constFocused))
            {
                FSLogger.InfoC("%s1 data restored from WAS", s1: storeId);
                FSLogger.DebugC("[Restored] id:%s1, title:%s2, focus:%s3, unfocus:%s4", s1: storeId, s2: title, s3: focused, s4: unfocused);
                SetPreviewDB(storeId, "focused_icon", focused, false);
                SetPreviewDB(storeId, "unfocused_icon", unfocused, false);
                SetPreviewDB(storeId, "title", title, false);
                SetPreviewDB(storeId, "stored_id", storeId, false);
                SetPreviewDB(storeId, "type", "WebAppLauncher", false);
                SetPreviewDB(storeId, "default_focus", "true", true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Declared async void, so callers neither wait for it nor see its outcome. It registers
        /// for token changes first; with no token it parks the list in updatedStoreIdList and
        /// returns before using up an attempt.
        /// </summary>
        async private void RestoreWebAppDataFromServer(List<string> storeIdList)
        {
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.Atoken, this);

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.Atoken, out string atoken);

            if (string.IsNullOrEmpty(atoken))
            {
                FSLogger.ErrorC("Atoken is null or empty.");
                updatedStoreIdList = storeIdList;
                return;
            }

            try
            {
                FSLogger.DebugC("atoken is not null, request web app data");
                // ret carries the parse outcome as a bool at index 0 and the app dictionary at
                // index 1.
                object[] ret = await RequestWebAppData(storeIdList);
                bool result = false;
                Dictionary<string, WebAppInfo> webAppData = null;

                // A null or short array leaves result false and webAppData null.
                if (ret?.Length >= 2)
                {
                    if (ret[0] != null && Boolean.TryParse(ret[0].ToString(), out bool tempValue))
                    {
                        result = tempValue;
                    }

                    if (ret[1] != null)
                    {
                        webAppData = (Dictionary<string, WebAppInfo>)ret[1];
                    }
                }

                // Requested IDs absent from the reply; with no dictionary every requested ID
                // counts as missing. Example: requesting a, b and c with a reply holding only a
                // gives b and c.
                List<string> removeList = storeIdList.Except(webAppData?.Keys?.ToList() ?? new List<string>()).ToList();

                // Each server pass uses up one attempt before the decision below.
                int tryCount = 0;
                lock (restoreRetryLock)
                {
                    restoreRetryCount--;
                    tryCount = restoreRetryCount;
                }

                // A parsed reply or an exhausted count is final: missing IDs lose their home
                // components and the retry state is cleared. Otherwise only the missing IDs are
                // kept for the next BPI-driven retry.
                if (result || tryCount <= 0)
                {
                    RemoveInvalidComponent(removeList);
                    FinishRestoreRetry();
                }
                else if (tryCount > 0)
                {
                    SetRestoreRetry(removeList);
                }

                // Data for the apps the server did return is stored whichever branch ran above.
                SetWebAppData(webAppData);

                // Reached only when the try block completes; after an exception the token listener
                // stays registered.
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.Atoken, this);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// For each returned app, starts the icon download and writes title, stored ID, content ID,
        /// type and default focus; the icon paths themselves are written later by
        /// OnIconDownloadComplete.
        /// </summary>
        private void SetWebAppData(Dictionary<string, WebAppInfo> webAppData)
        {
            if (webAppData != null)
            {
                foreach (KeyValuePair<string, WebAppInfo> item in webAppData)
                {
                    DownloadIcon(item.Key, item.Value.iconUrl);
                    SetPreviewDB(item.Key, "title", item.Value.title, false);
                    SetPreviewDB(item.Key, "stored_id", item.Key, false);
                    SetPreviewDB(item.Key, "contentId", item.Value.contentId, false);
                    SetPreviewDB(item.Key, "type", "WebAppLauncher", false);
                    SetPreviewDB(item.Key, "default_focus", "true", true);
                }
            }
        }

        /// <summary>
        /// Removes the d/webapp component of each ID inside an event sent through FSEventManager.
        /// </summary>
        private void RemoveInvalidComponent(List<string> removeList)
        {
            foreach(string storeId in removeList)
            {
                FSLogger.ErrorC("[INVALID] %s1", s1: storeId);
                FSEventManager.Send((obj) =>
                {
                    AppListManager appListManager = new AppListManager(null);
                    string componentId = Component.ComponentID("d/webapp", storeId);
                    appListManager.RemoveComponent(componentId);
                });
            }
        }

        /// <summary>
        /// Copies the list under the lock so later changes to the caller's list do not alter it,
        /// logs the attempts left, then persists the state to the cache file.
        /// </summary>
        private void SetRestoreRetry(List<string> list)
        {
            int count = 0;
            lock (restoreRetryLock)
            {
                count = restoreRetryCount;
                restoreRetryList = new List<string>(list);
            }
            foreach (string storeId in list)
            {
                FSLogger.ErrorC("   [Remaining count: %d1] %s1", d1: count, s1: storeId);
            }
            SaveRetryCache();
        }

        /// <summary>
        /// Snapshots the retry list under the lock and runs a full Restore on it, so the local
        /// service is tried again before the server.
        /// </summary>
        private void RestoreWebAppDataForRetry()
        {
            if (!NeedToRestoreRetry()) return;

            List<string> retryList = new List<string>();

            lock (restoreRetryLock)
            {
                retryList = new List<string>(restoreRetryList);
            }

            Restore(retryList);
        }

        /// <summary>
        /// A retry is due only while attempts remain and the list still holds IDs.
        /// </summary>
        private bool NeedToRestoreRetry()
        {
            lock (restoreRetryLock)
            {
                return restoreRetryCount > 0 && restoreRetryList.Count > 0;
            }
        }

        /// <summary>
        /// Only the internet connection timer event is handled. A due retry runs on
        /// FSParallelThread; otherwise the retry state is cleared, which also unregisters this
        /// listener.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            if (e == BPIEvent.INTERNET_CONNECTION_TIMER)
            {
                if (NeedToRestoreRetry())
                {
                    FSParallelThread.Task((o) =>
                    {
                        RestoreWebAppDataForRetry();
                        return null;
                    }, null, false, 5000);
                }
                else
                {
                    FinishRestoreRetry();
                }
            }
        }

        /// <summary>
        /// Resets the retry state in memory and deletes the cache file so a restart does not resume
        /// it. Called after full local success, after a final server outcome, or on a timer event
        /// with nothing to retry.
        /// </summary>
        internal void FinishRestoreRetry()
        {
            FSLogger.ErrorC("");
            if (bpiRegistered)
            {
                BPIFactory.GetInstance().UnregisterEvent(this);
                bpiRegistered = false;
            }
            lock (restoreRetryLock)
            {
                restoreRetryCount = 0;
                restoreRetryList.Clear();
            }
            RemoveRetryCache();
        }

        /// <summary>
        /// A missing file returns quietly; delete errors are only logged.
        /// </summary>
        private void RemoveRetryCache()
        {
            try
            {
                FileInfo fileInfo = new FileInfo(RESTORE_RETRY_CACHE_PATH);
                if (!fileInfo.Exists) return;

                fileInfo.Delete();
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        private void SaveRetryCache()
        {
            try
            {
                int count = 0;
                List<string> list = null;
                lock (restoreRetryLock)
                {
                    count = restoreRetryCount;
                    list = new List<string>(restoreRetryList);
                }

                using (FileStream fileStream = File.Open(RESTORE_RETRY_CACHE_PATH, FileMode.Create))
                {
                    using (StreamWriter sw = new StreamWriter(fileStream))
                    {
                        sw.WriteLine(count);
                        sw.WriteLine(list.Count);
                        foreach (string storeId in list)
                        {
                            sw.WriteLine(storeId);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Runs from the constructor. A first or second line that fails to parse as an integer ends
        /// loading with the in-memory state unchanged.
        /// </summary>
        private void LoadRetryCache()
        {
            try
            {
                FileInfo fileInfo = new FileInfo(RESTORE_RETRY_CACHE_PATH);
                if (!fileInfo.Exists) return;

                int count = 0;
                List<string> list = new List<string>();

                using (FileStream fileStream = fileInfo.Open(FileMode.Open))
                {
                    using (StreamReader sr = new StreamReader(fileStream))
                    {
                        string temp = sr.ReadLine();
                        if (!Int32.TryParse(temp, NumberStyles.Any, CultureInfo.InvariantCulture, out count))
                        {
                            FSLogger.ErrorC("Can not parse count");
                            return;
                        }

                        temp = sr.ReadLine();
                        if (!Int32.TryParse(temp, NumberStyles.Any, CultureInfo.InvariantCulture, out int length))
                        {
                            FSLogger.ErrorC("Can not parse length");
                            return;
                        }

                        // If the file has fewer ID lines than announced, ReadLine returns null and
                        // null entries are added to the list.
                        for (int i = 0; i < length; i++)
                        {
                            string storeId = sr.ReadLine();
                            FSLogger.DebugC("[To be restored] %s1", s1: storeId);
                            list.Add(storeId);
                        }
                    }
                }

                // Adopts the state and registers for BPI only when attempts and IDs both remain; a
                // count of 0 or an empty list is ignored and the file is left on disk.
                if (count > 0 && list.Count > 0)
                {
                    BPIFactory.GetInstance().RegisterEvent(this);
                    bpiRegistered = true;
                    lock (restoreRetryLock)
                    {
                        restoreRetryCount = count;
                        restoreRetryList = new List<string>(list);
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                FSLogger.DebugC("MESSAGE:%s1", s1: e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Reports whether the runtitle check flag is set in configuration.
        /// </summary>
        internal bool NeedToRestoreForOSU()
        {
            FSConfigAdapter.GetInstance().GetConfigBool(VCONF_RUNTITLE_CHECK, out bool needToCheck);
            if (needToCheck)
            {
                FSLogger.ErrorC("Should Check Runtitle");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the runtitle check flag; reached through the RuntitleCheckedCount setter once no
        /// lookups remain.
        /// </summary>
        internal void FinishRestoreForOSU()
        {
            FSLogger.ErrorC("Set " + VCONF_RUNTITLE_CHECK);
            FSConfigAdapter.GetInstance().SetConfigBool(VCONF_RUNTITLE_CHECK, false);
        }

        /// <summary>
        /// Blocks the calling thread for up to 30 seconds per started lookup. Example: three
        /// started lookups give a 90000 ms wait, while zero lookups have already set the event, so
        /// the wait returns at once. A timeout is only logged, and updatedStoreIdList is used as it
        /// stands.
        /// </summary>
        internal void RestoreWebAppDataForOSU(List<string> webAppList)
        {
            FSLogger.ErrorC("");

            try
            {
                // step 1 : get new storeid from storeid/runtitle
                // step 2 : renewal componentID & storeid
                // step 3 : request download icon
                // step 4(after step 1) : request web app data in HomeViewController

                // step1
                RuntitleCheckedCount = RestoreStoreIdByRuntitle(webAppList);
                if (!runtitleRequestWait.WaitOne(RuntitleCheckedCount * 30 * 1000))
                {
                    FSLogger.Error("Timeout !!!");
                }

                // Remaining IDs get the full attempt count and BPI registration before the server
                // request, which is started without being awaited.
                if (updatedStoreIdList.Count > 0)
                {
                    lock (restoreRetryLock)
                    {
                        restoreRetryCount = RESTORE_TRY_COUNT;
                    }
                    if (!bpiRegistered)
                    {
                        BPIFactory.GetInstance().RegisterEvent(this);
                        bpiRegistered = true;
                    }

                    //step 4
                    RestoreWebAppDataFromServer(updatedStoreIdList);
                }

                // Runs as soon as the server request has been started, not after it finishes.
                Singleton<SS1Manager>.GetInstance().CheckSS1();
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception: %s1", s1: e.Message);
            }
        }

        /// <summary>
        /// Seeds updatedStoreIdList with every old store ID, so IDs without a cached run title are
        /// still restored under their current ID. Returns how many lookups were started; without a
        /// run title cache or without network none are counted.
        /// </summary>
        private int RestoreStoreIdByRuntitle(List<string> webAppList)
        {
            updatedStoreIdList = new List<string>();
            foreach (string componentId in webAppList)
            {
                Component.SeperateComponentID(componentId, out string type, out string oldStoreId);
                updatedStoreIdList.Add(oldStoreId);
            }

            int tryCount = 0;
            Dictionary<string, string> runtitleList = Singleton<RunTitleCache>.GetInstance().GetRunTitles();

            if (runtitleList == null || runtitleList.Count == 0)
            {
                FSLogger.ErrorC("No runtitle cache");
                return tryCount;
            }

            foreach (string componentId in webAppList)
            {
                if (!runtitleList.ContainsKey(componentId)) continue;

                Component.SeperateComponentID(componentId, out string type, out string oldStoreId);

                // The first request uses try number 1 and runs on the current thread.
                if (RequestNewStoreIdByRuntitle(oldStoreId, runtitleList[componentId], 1, true))
                {
                    tryCount++;
                }
            }

            FSLogger.ErrorC("count: %d1", d1: tryCount);
            return tryCount;
        }

        /// <summary>
        /// Makes no request while the network flag is down. With isThread true the lookup runs on
        /// the calling thread, otherwise it is handed to FSParallelThread. Returns true once the
        /// request is issued or scheduled.
        /// </summary>
        private bool RequestNewStoreIdByRuntitle(string oldStoreId, string runtitle, int tryCount, bool isThread)
        {
            if (!FSNetworkUtil.FlagNetworkConnected())
            {
                return false;
            }
            if (isThread)
            {
                GetNewStoreIdByRunTitle(oldStoreId, runtitle, tryCount);
            }
            else
            {
                FSParallelThread.Task((o) =>
                {
                    GetNewStoreIdByRunTitle(oldStoreId, runtitle, tryCount);
                    return null;
                }, null, false, 5000);
            }
            return true;
        }

        /// <summary>
        /// Packs old store ID, run title and try number into an unmanaged ANSI string joined by
        /// slashes; it is passed as user data and read back in OnRequestStoreIdNotify.
        /// </summary>
        private bool GetNewStoreIdByRunTitle(string oldStoreId, string runtitle, int tryCount)
        {
            FSLogger.DebugC("Call API: %s1, %s2 (tryCount: %d1)", d1: tryCount, s1: oldStoreId, s2: runtitle);
            AppManager appManager = new AppManager();
            AppManager.RequestStoreidHandler callback = new AppManager.RequestStoreidHandler(OnRequestStoreIdNotify);
            IntPtr userData = Marshal.StringToHGlobalAnsi(oldStoreId + "/" + runtitle + "/" + tryCount);
            appManager.RequestStoreidByRuntitle(runtitle, "", callback, userData);
            return true;
        }

        /// <summary>
        /// Decodes the user data by splitting on slashes. A server error on tries 1 or 2 asks again
        /// with the next try number. Try 3, or a retry that cannot start for lack of network,
        /// counts the lookup as done. Any other status hands the new ID to RenameComponentID.
        /// Example: tries 1, 2 and 3 all failing end the lookup after three requests. Every counter
        /// change is sent through FSEventManager.
        /// </summary>
        private void OnRequestStoreIdNotify(string newStoreId, AppManager.AppStatus appStatus, string eTag, IntPtr userData)
        {
            string [] splited = Marshal.PtrToStringAnsi(userData).Split("/");
            string oldStoreId = splited[0];
            string runtitle = splited[1];
            int tryCount = int.Parse(splited[2], NumberStyles.Any, CultureInfo.InvariantCulture);

            FSLogger.InfoC("[%d1, %s1] oldId: %s2, newId: %s3 (%s4)", d1: tryCount, s1: runtitle, s2: oldStoreId, s3: newStoreId, s4: FSLogger.GetEnumName(appStatus));

            if (appStatus == AppManager.AppStatus.SERVER_ERROR)
            {
                if (tryCount == 3)
                {
                    FSLogger.ErrorC("[%d1, %s1] failed to get runtitle.", d1: tryCount, s1: runtitle, s2: oldStoreId);

                    FSEventManager.Send((obj) =>
                    {
                        RuntitleCheckedCount--;
                    });
                }
                else
                {
                    FSEventManager.Send((obj) =>
                    {
                        if (!RequestNewStoreIdByRuntitle(oldStoreId, runtitle, ++tryCount, false))
                        {
                            RuntitleCheckedCount--;
                        }
                    });
                }
            }
            else
            {
                FSEventManager.Send((obj) =>
                {
                    RenameComponentID(oldStoreId, newStoreId);
                });
            }
        }

        /// <summary>
        /// A new, different ID replaces the old one in updatedStoreIdList and renames the
        /// component. An equal ID changes nothing, and an empty ID removes both the ID and the
        /// component. Each call counts one lookup as done.
        /// </summary>
        private void RenameComponentID(string oldStoreId, string newStoreId)
        {
            AppListManager appListManager = new AppListManager(null);
            string oldComponentId = Component.ComponentID("d/webapp", oldStoreId);

            if (!string.IsNullOrEmpty(newStoreId))
            {
                if (!newStoreId.Equals(oldStoreId))
                {
                    updatedStoreIdList.Remove(oldStoreId);
                    updatedStoreIdList.Add(newStoreId);
                    appListManager.RenameComponent(oldComponentId, Component.ComponentID("d/webapp", newStoreId));
                }
            }
            else
            {
                updatedStoreIdList.Remove(oldStoreId);
                appListManager.RemoveComponent(oldComponentId);
            }

            RuntitleCheckedCount--;
        }


        /// <summary>
        /// Network and request errors are logged and leave the response empty, which ParseJson
        /// treats as failure. The result pairs that outcome with the dictionary, which may be null.
        /// </summary>
        private async Task<object []> RequestWebAppData(List<string> storeIdList)
        {
            FSLogger.DebugC("");

            bool ret = false;
            string response = "";
            Dictionary<string, WebAppInfo> webAppData = null;

            try
            {
                RequestDataPackage inputData = MakeHttpRequestInputData(storeIdList);
                HttpRequest httpRequest = new HttpRequest();
                response = await httpRequest.RequestData(inputData, RequestMethodType.GET);
            }
            catch (WebException webException)
            {
                FSLogger.ErrorC("Status: %s1", s1: FSLogger.GetEnumName(webException.Status));
                FSLogger.ErrorC("Message: %s1", s1: webException.Message);
                webException?.Response?.Close();
            }
            catch (Exception e)
            {
                if (e is UriFormatException || e is TaskCanceledException || e is OperationCanceledException || e is InvalidOperationException)
                {
                    FSLogger.ErrorC("%s1", s1: e.Message);
                }
                else
                {
                    FSLogger.Error(e);
                }
            }

            // IOException is the one error ParseJson passes on; it is caught here.
            try
            {
                ret = ParseJson(response, storeIdList, out webAppData);
            }
            catch (IOException e)
            {
                FSLogger.Error(e);
            }

            object[] result = { ret, webAppData };
            return result;
        }

        /// <summary>
        /// SortedDictionary orders the query parameters by key name. Resolution falls back to 1080
        /// when the configuration read fails, and app IDs are joined with commas, so a and b become
        /// a,b.
        /// </summary>
        private RequestDataPackage MakeHttpRequestInputData(List<string> storeIdList)
        {
            RequestDataPackage inputData = new RequestDataPackage();

            inputData.API = RESTORE_API;

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.Hw_appliv_Modelcode, out string modelId);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.Hw_appliv_Ccode, out string cCode);
            CurlManager.GetInfoLinkFirmcodeout(out StringBuilder out_appversion, out StringBuilder out_firmcode);

            if (!FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.Resolution, out int resolution))
            {
                resolution = 1080;  //default value
            }

            inputData.Parameter = new SortedDictionary<string, string>
            {
                {"modelid", modelId},
                {"countrycode", cCode},
                {"firmcode", out_firmcode.ToString()},
                {"timestamp", DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString()},
                {"resolution", resolution.ToString()},
                {"appids", string.Join(",", storeIdList)}
            };

            return inputData;
        }

        /// <summary>
        /// Expects rsp.apps to hold an array. Without it, the code at rsp.err.code is logged when
        /// present and false is returned. Once the array is read the result is true, even if some
        /// requested IDs are absent.
        /// </summary>
        private bool ParseJson(string response, List<string> requestList, out Dictionary<string, WebAppInfo> downloadedWebAppData)
        {
            downloadedWebAppData = null;
            try
            {
                if (string.IsNullOrEmpty(response))
                {
                    return false;
                }

                JObject jObj = JObject.Parse(response);
                if (jObj["rsp"] == null || jObj["rsp"]["apps"] == null)
                {
                    FSLogger.DebugC("The JSON is different.");

                    if (jObj["rsp"] != null && jObj["rsp"]["err"] != null && jObj["rsp"]["err"]["code"] != null)
                    {
                        string returnCode = jObj["rsp"]["err"]["code"].ToString();
                        FSLogger.ErrorC("Failed to request. errorcode[%s1]", s1: returnCode);
                    }

                    return false;
                }

                downloadedWebAppData = new Dictionary<string, WebAppInfo>();
                JArray appObj = JArray.Parse(jObj["rsp"]["apps"].ToString());

                foreach (JToken temp in appObj)
                {
                    JObject itemObj = (JObject)temp;
                    FSLogger.DebugC("json:%s1", s1: itemObj.ToString());

                    ParseAppJson(itemObj, "appId", out string appId);
                    // Entries whose ID was not requested are skipped, including those with no
                    // appId.
                    if (!requestList.Contains(appId))
                    {
                        FSLogger.DebugC("[ERROR] %s1 is not request id", s1: appId);
                        continue;
                    }
                    ParseAppJson(itemObj, "title", out string resultTitle);
                    ParseAppJson(itemObj, "icon", out string resultIcon);
                    ParseAppJson(itemObj, "contentId", out string resultContentId);

                    FSLogger.InfoC("%s1, %s2, %s3, %s4", s1: appId, s2: resultTitle, s3: resultContentId, s4: resultIcon);
                    // An entry without an icon URL is left out, so its ID shows up as missing to
                    // the caller.
                    if (!string.IsNullOrEmpty(appId) && !string.IsNullOrEmpty(resultIcon))
                    {
                        // A repeated appId makes Add throw; the general catch logs it and returns
                        // false while the partly filled dictionary is still handed back.
                        downloadedWebAppData.Add(appId, new WebAppInfo(resultTitle, resultIcon, resultContentId));
                    }
                }
                return true;
            }
            catch (JsonReaderException e)
            {
                FSLogger.DebugC("JsonReaderException : %s1", s1: e.Message);
            }
            catch (Exception e)
            {
                // IOException goes up to RequestWebAppData; any other error is logged and gives
                // false.
                if (e is IOException) throw e;
                FSLogger.Exception(e);
            }

            return false;
        }

        /// <summary>
        /// A missing key is logged as an exception and yields null.
        /// </summary>
        private void ParseAppJson(JObject itemObj, string key, out string value)
        {
            value = null;
            if (itemObj[key] == null)
            {
                FSLogger.Exception(new ArgumentNullException("No " + key + " info"));
                return;
            }
            value = itemObj[key].ToString();
        }

        /// <summary>
        /// This object receives the result through LauncherIconDownloadResult; the first two icon
        /// slots share that result and the third has none.
        /// </summary>
        internal void DownloadIcon(string storeId, string iconUrl)
        {
            FSLogger.DebugC("%s1, %s2", s1: storeId, s2: iconUrl);

            LauncherIconDownloadResult iconLoaderResult = new LauncherIconDownloadResult(storeId, this);

            FSWebApp.Icons icons = new FSWebApp.Icons(
                new FSWebApp.Icons.Icon(iconLoaderResult),
                new FSWebApp.Icons.Icon(iconLoaderResult),
                new FSWebApp.Icons.Icon(null)
                );

            FSWebApp.RequestIcon(storeId, iconUrl, ref icons);
        }

        /// <summary>
        /// Runs the update on the event thread. Stored icons that both contain webappservice are
        /// logged before being replaced. Then the focused and normal icons are written, and each
        /// component with the matching ID is made visible and updated.
        /// </summary>
        public void OnIconDownloadComplete(object key, string focused, string normal)
        {
            string storeId = key.ToString();
            FSLogger.InfoC("%s1", s1: storeId);

            FSEventManager.Send((obj) =>
            {
                PreviewManager previewManager = new PreviewManager();
                string storedFocusedIcon = "";
                string storedUnfocusedIcon = "";
                previewManager.Get(storeId, "focused_icon", ref storedFocusedIcon);
                previewManager.Get(storeId, "unfocused_icon", ref storedUnfocusedIcon);

                if(storedFocusedIcon?.Contains("webappservice") == true && storedUnfocusedIcon?.Contains("webappservice") == true)
                {
                    FSLogger.InfoC("[%s1] %s2", s1: storeId, s2: storedFocusedIcon);
                    FSLogger.InfoC("[%s1] %s2", s1: storeId, s2: storedUnfocusedIcon);
                }

                SetPreviewDB(storeId, "focused_icon", focused, false);
                SetPreviewDB(storeId, "unfocused_icon", normal, true);

                AppListManager appListManager = new AppListManager(null);

                List<Component> components = new List<Component>();
                string componentId = Component.ComponentID("d/webapp", storeId);
                appListManager.GetComponents(componentId, ref components);

                if (components != null)
                {
                    foreach (Component c in components)
                    {
                        FSLogger.InfoC("Update %s1", s1: c.ID);
                        c.Visible = true;
                        c.UpdateAll();
                    }
                }
                else
                {
                    FSLogger.InfoC("%s1 component is not created", s1: storeId);
                }
            });
        }

        /// <summary>
        /// Only the access token key is handled; any other key throws. A non-empty token restarts
        /// the server restore for updatedStoreIdList on FSParallelThread and unregisters this
        /// listener, while an empty one keeps it registered.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.Atoken:
                    if (!string.IsNullOrEmpty(changedValue))
                    {
                        FSLogger.InfoC("Atoken is changed, processing RestoreWebAppData");
                        //need to wait for other things to be ready
                        FSParallelThread.Task((o) =>
                        {
                            RestoreWebAppDataFromServer(updatedStoreIdList);
                            return null;
                        }, null, false, 5000);
                        FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.Atoken, this);
                    }
                    break;

                default:
                    throw new Exception($"Unknown key:{key}");
            }
        }
    }
}
