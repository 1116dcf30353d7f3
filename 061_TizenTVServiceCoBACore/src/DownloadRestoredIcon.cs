/*
 * Fetches restored web app icons for a list of component IDs and applies them to the matching home
 * screen components. RequestDownloadRestoredIcon chooses the route: outside the Eden profile it
 * does nothing, when app sync reports true SetWASIcon reads icon paths from local app info, and
 * otherwise RequestIconPath sends one restore request for every d/webapp store ID. ProcessApps
 * records each returned appId/icon pair in Icons and marks matching entries in validIds.
 * DownloadIcon then requests the icons per entry and registers them in the static IconDic, and
 * RestoreIconResult calls UpdateIcon after its third callback. RemoveInvalidComponent deletes
 * components whose requested store ID was never marked.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Tizen.TV.Network.Curl;
using Tizen.TV.Service.CoBA.Common;
using HttpRequest = Tizen.TV.Service.CoBA.Common.HttpRequest;
using System.IO;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Callback through which RestoreIconResult passes the focused and normal icon paths of one
    /// store ID back to DownloadRestoredIcon.
    /// </summary>
    interface IUpdateIcon
    {
        void UpdateIcon(string storeId, string focused, string normal);
    }

    internal partial class DownloadRestoredIcon : IUpdateIcon
    {
        /// <summary>
        /// Store IDs sent in the restore request, each starting false and set true once a response
        /// entry carries it as appId; RemoveInvalidComponent removes the ones still false.
        /// </summary>
        private Dictionary<string, bool> validIds = new();
        /// <summary>
        /// Maps each appId from the response to its icon value and feeds DownloadIcon; Add throws
        /// if the same appId arrives twice.
        /// </summary>
        private Dictionary<string, string> Icons = new();


        /// <summary>
        /// Static, so entries persist across instances and adding a store ID already present
        /// throws; RestoreIconResult reads the finished paths from here by store ID.
        /// </summary>
        internal static Dictionary<string, FSWebApp.Icons> IconDic = new();

        private class RestoreIconResult : FSFileDownloader.FSResult
        {
            /// <summary>
            /// Counts download callbacks; DownloadIcon shares one instance across three Icon slots,
            /// so the third call triggers the update with the paths held in IconDic.
            /// </summary>
            int flag = 0;

            string storeId = "";
            IUpdateIcon updater = null;
            public  RestoreIconResult(string storeId, IUpdateIcon updater) {
                this.storeId = storeId;
                this.updater = updater;
            }

            public override void OnFSResult(FSDLResult result, FSDownloadManager.FSUrl url)
            {
                flag++;
                FSLogger.DebugC("OnFSResult %s1, %s2, %s3, %d1", flag, url.srcUrl, url.fullfilename, FSLogger.GetEnumName(result));

                if (3 == flag)
                {
                    // Reads both paths from IconDic rather than from url, and since the check is
                    // for exactly 3, a fourth or later callback does not repeat the update.
                    updater.UpdateIcon(storeId, IconDic[storeId].focused.icon, IconDic[storeId].normal.icon);
                }

                base.OnFSResult(result, url);
            }
        }


        public void UpdateIcon(string storeId, string focused, string normal)
        {
            // All preview and component updates run inside the delegate handed to
            // FSEventManager.Send, using the captured storeId, focused and normal; only the last
            // Set passes true.
            FSEventManager.Send(delegate (FSEventManager.Object obj)
            {
                PreviewManager pm = new PreviewManager();
                pm.Set(storeId, "focused_icon", focused, false);
                pm.Set(storeId, "unfocused_icon", normal, false);
                pm.Set(storeId, "stored_id", storeId, false);
                pm.Set(storeId, "type", "WebAppLauncher", true);
                AppListManager am = new AppListManager(null);

                List<Component> components = new List<Component>();
                string comId = Component.ComponentID("d/webapp", storeId);
                am.GetComponents(comId, ref components);
                FSLogger.DebugC("Update %s1", comId);
                foreach (var com in components)
                {
                    FSLogger.DebugC(com.ID);
                    // An empty focused path still lets UpdateAll run but leaves Visible as it was.
                    if (!String.IsNullOrEmpty(focused))
                    {
                        com.Visible = true;
                    }
                    com.UpdateAll();
                }
            });
        }

        public void RequestDownloadRestoredIcon(List<String> applist)
        {
            // Outside the Eden profile nothing is fetched or updated.
            if (false == FSSystemProperty.IsEdenProfile)
            {
                FSLogger.DebugC("It is not Eden profile, ignore it");
            }
            else if (AppSyncManager.CheckAppsSyncState())
            {
                // When sync state reports true, icon paths come from local app info and no server
                // request is made.
                SetWASIcon(applist);
            }
            else
            {
                // Otherwise the icons come from the restore server call.
                RequestIconPath(applist);
            }
        }

        private void SetWASIcon(List<string> applist)
        {
            foreach (var item in applist)
            {
                string classId;
                string storeId;
                Component.SeperateComponentID(item, out classId, out storeId);

                FSLogger.DebugC("item: %s1, classID: %s2, storeId: %s3", item, classId, storeId);
                if (!item.Contains("d/webapp"))
                {
                    // StoreId is only allowed in d/webapp
                    continue;
                }

                // The try sits inside the loop, so an exception for one store ID is logged and the
                // next item is still processed.
                try
                {
                    var appInfo = FSWebApp.GetAppInfoByStoreIdOrAppId(storeId);
                    if (null == appInfo)
                    {
                        FSLogger.DebugC("downloadableApp is null! return");
                        continue;
                    }
                    var focused = FSWebApp.GetWasIcon(appInfo, FSWebApp.WasIconType.Focused);
                    var normal = FSWebApp.GetWasIcon(appInfo, FSWebApp.WasIconType.Normal);

                    FSLogger.DebugC("%s1, %s2", focused, normal);

                    // Called once per store ID, so each app posts its own update.
                    UpdateIcon(storeId, focused, normal);
                }
                catch (Exception e)
                {
                    FSLogger.DebugC("MESSAGE:%s1", e.Message);
                }

            }
        }

        private void RequestIconPath(List<string> applist)
        {
            try
            {
                FSLogger.DebugC("");

                // Builds one GET request for all store IDs at once; any exception before
                // DoHttpAsync is caught below and only logged, so no request is sent.
                HttpRequest.RequestDataPackage package = new HttpRequest.RequestDataPackage();
                package.API = "/store/firstscreen/v1/restore";

                string model_id;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MODEL_ID, out model_id);

                string country_code;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.COUNTRY_CODE, out country_code);

                StringBuilder firm_code;
                StringBuilder firm_code_out;
                CurlManager.GetInfoLinkFirmcodeout(out firm_code, out firm_code_out);

                // Epoch milliseconds of the current time, sent as the timestamp parameter.
                string timestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString();

                int resolution_num = 0;
                // Screen height stands for resolution; when GetConfigInt reports failure the value
                // becomes 1080 whatever it wrote out.
                bool suc = FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PROP_DISPLAY_SCREEN_HEIGHT, out resolution_num);
                if (!suc)
                {
                    resolution_num = 1080;
                }
                string resolution = resolution_num.ToString();
                
                string appid = "";
                // Collects store IDs into a comma-separated list: store IDs 111 then 222 give
                // appid "111" after the first item and "111,222" after the second.
                foreach (var item in applist)
                {
                    string classId;
                    string storeId;
                    Component.SeperateComponentID(item, out classId, out storeId);

                    FSLogger.DebugC("item: %s1, classID: %s2, storeId: %s3", item , classId, storeId);

                    if (!item.Contains("d/webapp"))
                    {
                        // StoreId is only allowed in d/webapp
                        continue;
                    }
                    // Registers the ID as awaiting a response entry; a store ID repeated in
                    // applist makes Add throw, which ends the method in the catch before any
                    // request goes out.
                    validIds.Add(storeId, false);

                    if (appid=="") {
                        appid += storeId;
                    }
                    else {
                        appid += ("," + storeId);
                    }
                }

                package.Parameter = new SortedDictionary<string, string> {
                    {"modelid", model_id},
                    {"countrycode", country_code},
                    {"firmcode", firm_code_out.ToString()},
                    {"timestamp", timestamp},
                    {"resolution", resolution},
                    {"appids", appid}
                };

                // DoHttpAsync is async void, so this call returns at its first await and later
                // failures inside it never reach the catch here.
                DoHttpAsync(package);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception occur: %s1", e.Message);
            }
        }

        public DownloadRestoredIcon() { }


        private async void DoHttpAsync(HttpRequest.RequestDataPackage inputData)
        {
            bool ret = false;
            string jsonData = "";
            FSLogger.DebugC("DoHttpAsync");
            // Any failure in the request is logged by one of the catches below and leaves jsonData
            // empty, which ends the method at the empty check.
            try
            {
                HttpRequest.HttpRequest httpRequest = new HttpRequest.HttpRequest();
                jsonData = await httpRequest.RequestData(inputData, HttpRequest.RequestMethodType.GET);
            }
            catch (global::System.Net.WebException webException)
            {
                FSLogger.ErrorC("Status: %s1", FSLogger.GetEnumName(webException.Status));
                FSLogger.ErrorC("Message: %s1", webException.Message);

                // Closes the error response when the exception carries one.
                webException?.Response?.Close();
            }
            catch (global::System.UriFormatException e)
            {
                FSLogger.Error(e);
            }
            catch (global::System.Threading.Tasks.TaskCanceledException e)
            {
                FSLogger.Error(e);
            }
            catch (global::System.OperationCanceledException e)
            {
                FSLogger.Error(e);
            }
            catch (InvalidOperationException e)
            {
                FSLogger.Error(e);
            }
            catch (HttpRequestException e)
            {
                FSLogger.Error(e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // Empty or failed responses stop here with nothing parsed or updated.
            if (string.IsNullOrEmpty(jsonData))
            {
                return;
            }

            FSLogger.DebugC("JSON DATA // : %s1", jsonData);

            try
            {
                ret = ParseJson(jsonData);
            }
            catch (IOException e)
            {
                if(null!= e) FSLogger.Error(e);
            }
        }

        private void ProcessApps(string json)
        {
            FSLogger.DebugC("json:%s1", json);
            // Parses one JSON object; the using disposes the parser on every exit, including the
            // early returns.
            using (var jsonParser = new JsonMap()) {
                jsonParser.Parse(json);
                // key_icon holds the appId node and key_id holds the icon node; both must be
                // non-blank or the entry is logged and dropped.
                var key_icon = jsonParser.GetValueStr(jsonParser.GetNode("appId"));
                var key_id = jsonParser.GetValueStr(jsonParser.GetNode("icon"));

                if (string.IsNullOrWhiteSpace(key_icon))
                {
                    FSLogger.Exception(new ArgumentNullException("No icon info"));
                    return;
                }

                if (string.IsNullOrWhiteSpace(key_id))
                {
                    FSLogger.Exception(new ArgumentNullException("No id info"));
                    return;
                }

                FSLogger.DebugC("appid : %s1, icon: %s2", key_icon, key_id);

                // validIds mark valid storeIds
                if (validIds.ContainsKey(key_icon))
                {
                    validIds[key_icon] = true;
                }
                
                // Icons gets the pair even when the appId is not in validIds, so DownloadIcon also
                // fetches icons for IDs the request did not list.
                Icons.Add(key_icon, key_id);
            }
        }

        private void DownloadIcon()
        {

            // For each appId, one RestoreIconResult is shared by the three Icon slots, so its flag
            // counts callbacks from all of them.
            foreach (var item in Icons)
            {
                FSLogger.DebugC("%s1, %s2", item.Key, item.Value);
                var result = new RestoreIconResult(item.Key, this);
                FSWebApp.Icons icons = new(new FSWebApp.Icons.Icon(result), new FSWebApp.Icons.Icon(result),
                    new FSWebApp.Icons.Icon(result));
                // icons is passed by ref to RequestIcon with the icon value from the response; the
                // same set is then stored in IconDic under the appId, where RestoreIconResult
                // reads focused.icon and normal.icon.
                FSWebApp.RequestIcon(item.Key, item.Value, ref icons);

                IconDic.Add(item.Key, icons);
            }
        }


        private void RemoveInvalidComponent()
        {
            foreach (var item in validIds)
            {
                // Only IDs never matched by a response appId are removed; each removal runs in its
                // own delegate given to FSEventManager.Send, which captures that entry's key.
                if (false == item.Value)
                {
                    FSLogger.DebugC("%s1, %s2", item.Key, item.Value?"T":"F");
                    FSEventManager.Send(delegate (FSEventManager.Object obj)
                    {
                        AppListManager am = new AppListManager(null);
                        string comId = Component.ComponentID("d/webapp", item.Key);
                        am.RemoveComponent(comId);
                    });
                }
            }
        }
    }
}
