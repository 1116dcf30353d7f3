/*
 * Fetches the built-in app list and per-app version lists from a store server and turns the JSON
 * replies into ServerData entries and version strings. A single shared instance holds the results
 * in AppInfoList, AppVersionList and Response. LoadAppListAsync first tries an app list already
 * held in device config, and otherwise calls GetAppListAsync up to MAX_TRY times. GetAppListAsync
 * sends a conditional request using an ETag kept in Preference together with the last full reply
 * body, so a 304 answer can be served by re-parsing that stored body.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Tizen.TV.NUI;
using Preference = Tizen.Applications.Preference;
using Vconf = Tizen.TV.System.Vconf;
using Tizen;
using Tizen.TV.DownloadableApplications;

namespace AppInfoViewer
{
    internal class ServerAdapter
    {
        /// <summary>
        /// Outcome of the last LoadAppListAsync call; NetworkNotConnected doubles as the starting
        /// value and the value left when every attempt fails.
        /// </summary>
        public enum ResponseStatus
        {
            NetworkNotConnected,
            Ok,
            Failed
        }

        /// <summary>
        /// ParseAppList appends to this list and nothing shown clears it, so repeated loads add
        /// entries on top of earlier ones.
        /// </summary>
        public List<ServerData> AppInfoList { get; private set; } = new List<ServerData>();
        /// <summary>
        /// ParseAppVersions clears this list and then replaces it with the list from the reply.
        /// </summary>
        public List<string> AppVersionList { get; private set; } = new List<string>();
        public ResponseStatus Response { get; private set; }

        /// <summary>
        /// Cached server base URL; stays null until GetServerDomain first reads a value.
        /// </summary>
        private string serverDomain = null;
        /// <summary>
        /// Private so that all access goes through Instance.
        /// </summary>
        private ServerAdapter()
        {
        }

        ~ServerAdapter()
        {
        }

        private string GetServerDomain()
        {
            // Config is read once and reused; if the read yields null, the next call reads it
            // again.
            if (serverDomain == null)
            {
                serverDomain = Vconf.GetString(VCONF_URL_STORE);
            }
            Log.Info("AppInfoViewer", "server domain: " + serverDomain);
            return serverDomain;
        }

        /// <summary>
        /// Config key holding the server base URL read by GetServerDomain.
        /// </summary>
        private readonly string VCONF_URL_STORE = "rtc/db/comss/gpmurl/store";
        private readonly string API_GET_BUILTIN_APPS = "/store/conf/builtin/v1/checkversion?";
        private readonly string API_GET_APP_VERSIONS = "/internal/{AppId}/support/versions";
        /// <summary>
        /// Total number of request attempts in LoadAppListAsync, not the number of retries: 2 means
        /// one first try plus one retry.
        /// </summary>
        private readonly int MAX_TRY = 2;

        /// <summary>
        /// volatile so that the double-checked lock in Instance never hands out a reference before
        /// the constructor has finished.
        /// </summary>
        private static volatile ServerAdapter instance;
        private static object syncRoot = new Object();
        internal static ServerAdapter Instance
        {
            get
            {
                // Outer check skips the lock once the instance exists; the inner check stops two
                // threads that both passed the outer check from each creating an instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new ServerAdapter();
                        }
                    }
                }

                return instance;
            }
        }

        private string GetETag()
        {
            string eTag = null;
            // The ETag is sent only while a stored reply body also exists, because a 304 answer is
            // handled by re-parsing that body; with no body, returning null makes the server send
            // the full list.
            if (Preference.Contains(ComDef.ETagKey) && Preference.Contains(ComDef.AppListResponseKey))
            {
                eTag = Preference.Get<string>(ComDef.ETagKey);
            }
            Log.Info("AppInfoViewer", "ETag: " + eTag);
            return eTag;
        }

        private void AddCommonHeaders(HttpRequestMessage request)
        {
            request.Headers.Add("Cache-Control", "no-cache");
            request.Headers.Add("Accept", "application/json");
            // Produces a value shaped like "OTN-FW/<sw version>+<info link>+Volt/1.1".
            request.Headers.Add("SmartTVClient", "OTN-FW/" + ComUtils.GetSwVersion() +"+"+ComUtils.GetInfoLink()+"+Volt/1.1");
            request.Headers.Add("AToken", ComUtils.GetAToken());
            request.Headers.Add("DUID", ComUtils.GetDUID());
            request.Headers.Add("X-Vd-Caller", ComDef.APPLICATION_ID);
            request.Headers.Add("LocalTime", DateTime.Now.ToLocalTime().ToString(ComDef.DATE_TIME_FORMAT));
            string btgid = Vconf.GetString("db/was/btgid");
            // The btgid header is left out when the config value is null or empty.
            if (!string.IsNullOrEmpty(btgid))
            {
                request.Headers.Add("btgid", btgid);
            }
            request.Headers.TryAddWithoutValidation("If-None-Match", GetETag());
        }

        internal async Task LoadAppListAsync()
        {
            // Set before any work so that a run in which every attempt fails ends with
            // NetworkNotConnected.
            Response = ResponseStatus.NetworkNotConnected;
            string appListString = String.Empty;
            Interop.WASDBAPI.WASInnerGetConfigInfo("RESERVED_15", out appListString);
            // A non-empty list in config is parsed directly with no server request; exceptions
            // from parsing it are not caught here.
            if( appListString != String.Empty)
            {
                Response = ResponseStatus.Ok;
                ServerAdapter.Instance.ParseAppList(appListString);
            }
            else
            {
                int i = 0;
                for (; i < MAX_TRY; i++)
                {
                    try
                    {
                        // Any exception from the request or from parsing falls into one of the
                        // catch blocks below; Response becomes Ok only when no exception occurred.
                        await GetAppListAsync();
                        Response = ResponseStatus.Ok;
                        break;
                    }
                    catch (InvalidATokenException e)
                    {
                        // Requests were sent soon after the TV was turned on, so an invalid token error occurred.
                        // Try again after 10 seconds.
                        Log.Error("AppInfoViewer", e.Message);
                        // No wait after the last attempt, since no further request follows.
                        if (i == MAX_TRY - 1)
                        {
                            break;
                        }
                        // Task.Delay waits without blocking the calling thread.
                        await Task.Delay(10000);
                    }
                    catch (Exception e) when (e is JsonException)
                    {
                        Log.Error("AppInfoViewer", e.Message);
                        Log.Info("AppInfoViewer", "Failed to parse app list. Load app list from server again");
                        // Dropping the stored body also makes GetETag return null, so the next
                        // attempt omits If-None-Match and receives a full, fresh body instead of
                        // another 304.
                        if (Preference.Contains(ComDef.AppListResponseKey))
                        {
                            Preference.Remove(ComDef.AppListResponseKey);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error("AppInfoViewer", e.Message);
                        // Other failures, including FailedResponseException and a 304 arriving
                        // with no stored body, pause the current thread 500 ms between attempts.
                        if (i == MAX_TRY - 1)
                        {
                            break;
                        }
                        Thread.Sleep(500);
                    }
                }
            }
        }

        private async Task GetAppListAsync()
        {
            // The API path ends in "?" so that the query parameters appended below follow it
            // directly.
            string uri = GetServerDomain();
            uri += API_GET_BUILTIN_APPS;
            {
                uri += "modelid=" + ComUtils.GetModelID() + "&";
                uri += "firmcode=" + ComUtils.GetInfoLink() + "&";
                uri += "countrycode=" + ComUtils.GetCountryCode() + "&";
                uri += "vdlangcode=" + ComUtils.GetLanguageCode() + "&";
                string targetGroupTag = ComUtils.GetTargetGroupTag();
                // Optional parameters are added only when they have a value, each ending in "&" so
                // that the next parameter can follow.
                if (!string.IsNullOrEmpty(targetGroupTag))
                {
                    uri += "targetgrouptag=" + targetGroupTag + "&";
                }
                string btgid = Vconf.GetString("db/was/btgid");
                if (!string.IsNullOrEmpty(btgid))
                {
                    uri += "betatargetgrouptag=" + btgid + "&";
                }
                string manufacturer = ComUtils.GetManufacturer();
                // Vendor code is sent for every manufacturer except "QUAVILOR", compared ignoring
                // case.
                if (string.Compare(manufacturer, "QUAVILOR", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    uri += "vdvendorcode=" + manufacturer + "&";
                }
                // Milliseconds since 1970-01-01 UTC, e.g. one second past the epoch gives "1000";
                // it is last, so the query never ends in "&".
                uri += "timestamp=" + ((long)(DateTime.UtcNow.Subtract(new DateTime (1970, 1, 1))).TotalMilliseconds).ToString();
            }
            Log.Info("AppInfoViewer", "Request Uri : " + uri);

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri);
            AddCommonHeaders(request);

            // Lets the client unpack gzip or deflate bodies before they are read below.
            var handler = new HttpClientHandler()
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };
            // A new client is made for each call and disposed in the finally block.
            HttpClient client = new HttpClient(handler);

            HttpResponseMessage response = null;
            try
            {
                response = await client.SendAsync(request);
                if (response == null)
                {
                    Log.Info("AppInfoViewer", "GetAppList response is null");
                    client.Dispose();
                    return;
                }
                Log.Info("AppInfoViewer", response.StatusCode.ToString());
                // 304 means the server's list matches the stored ETag, so the stored body is
                // parsed instead; if none is stored, ParseAppList receives null and throws
                // ArgumentNullException.
                if (response.StatusCode == HttpStatusCode.NotModified)
                {
                    string jsonString = null;
                    if (Preference.Contains(ComDef.AppListResponseKey))
                    {
                        jsonString = Preference.Get<string>(ComDef.AppListResponseKey);
                    }
                    ParseAppList(jsonString);
                }
                else
                {
                    string eTag = null;
                    // Only the first ETag value is kept; GetValues throws
                    // InvalidOperationException when the reply has no such header.
                    foreach (var value in response.Headers.GetValues(ComDef.ETagKey))
                    {
                        eTag = value;
                        break;
                    }

                    using (Stream streamResult = await response.Content.ReadAsStreamAsync())
                    using (StreamReader reader = new StreamReader(streamResult))
                    {
                        string jsonString = await reader.ReadToEndAsync();
                        // Parsing comes before storing, so a body that fails to parse is never
                        // saved as the cached reply or paired with its ETag.
                        ParseAppList(jsonString);
                        Preference.Set(ComDef.AppListResponseKey, jsonString);
                        Preference.Set(ComDef.ETagKey, eTag);
                    }
                }
            }
            finally
            {
                response?.Dispose();
                client.Dispose();
            }
        }

        private void ParseAppList(string jsonString)
        {
            // Null, empty or whitespace-only input throws, with "appList" as the parameter name.
            if (string.IsNullOrWhiteSpace(jsonString))
            {
                throw new ArgumentNullException("appList");
            }
            string sentence = jsonString;
            string words = "";
            int i = 0;
            int n = sentence.Length;
            // Logs the body in 896-character pieces; e.g. 2000 characters log as 0–895, 896–1791,
            // then the remaining 208, and exactly 896 characters log one full piece followed by an
            // empty remainder.
            while (n >= 896)
            {
                words = sentence.Substring(i, 896);
                Log.Info("AppInfoViewer", words);
                n = n - 896;
                i = i + 896;
            }
            words = sentence.Substring(i);
            Log.Info("AppInfoViewer", words);
            AppDataResponse response = JsonSerializer.Deserialize<AppDataResponse>(jsonString);
            if (response == null)
            {
                throw new Exception("Failed to deserialize server response");
            }

            // A reply with status "fail" becomes FailedResponseException carrying the server's
            // error code and message, and no entries are added.
            if (response.Response.Status.Equals("fail"))
            {
                throw new FailedResponseException("Response status is 'fail'. code: " + response.Response.ErrorData.Code + ", message: " + response.Response.ErrorData.Message);
            }
            // Each app entry is copied field by field into a ServerData and appended to
            // AppInfoList.
            foreach (AppData data in response.Response.AppList)
            {
                ServerData serverData = new ServerData()
                {
                    Id = data.Id,
                    PackageId = data.PackageId,
                    Version = data.Version,
                    TargetGroupTag = data.TargetGroupTag,
                    BgUpdateMode = data.bgUpdateMode
                };
                Log.Info("AppInfoViewer", "Id:"+serverData.Id + " version:"+serverData.Version);
                AppInfoList.Add(serverData);
            }
            Log.Info("AppInfoViewer", "Done");
        }

        internal async Task GetAppVersionsAsync(string strAppId)
        {
            string uri = GetServerDomain();
            // Builds "<domain>/apps/internal/<app id>/support/versions" inline, with the app id
            // inserted unescaped.
            uri += "/apps/internal/" + strAppId + "/support/versions";
            Log.Info("AppInfoViewer", "Request Uri : " + uri);

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri);

            // Same headers as AddCommonHeaders minus btgid and If-None-Match, so this request is
            // never conditional and always expects a full body.
            request.Headers.Add("Cache-Control", "no-cache");
            request.Headers.Add("Accept", "application/json");
            request.Headers.Add("SmartTVClient", "OTN-FW/" + ComUtils.GetSwVersion() +"+"+ComUtils.GetInfoLink()+"+Volt/1.1");
            request.Headers.Add("AToken", ComUtils.GetAToken());
            request.Headers.Add("DUID", ComUtils.GetDUID());
            request.Headers.Add("X-Vd-Caller", ComDef.APPLICATION_ID);
            request.Headers.Add("LocalTime", DateTime.Now.ToLocalTime().ToString(ComDef.DATE_TIME_FORMAT));
            
            var handler = new HttpClientHandler()
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };
            HttpClient client = new HttpClient(handler);

            HttpResponseMessage response = null;
            try
            {
                response = await client.SendAsync(request);
                if (response == null)
                {
                    Log.Info("AppInfoViewer", "GetAppVersionsAsync response is null");
                    client.Dispose();
                    return;
                }
                Log.Info("AppInfoViewer", response.StatusCode.ToString());
                // The body is read and parsed whatever the status code, so error replies are
                // handled only through the JSON status field.
                using (Stream streamResult = await response.Content.ReadAsStreamAsync())
                using (StreamReader reader = new StreamReader(streamResult))
                {
                    string jsonResult = await reader.ReadToEndAsync();
                    Log.Info("AppInfoViewer", "result: " + jsonResult);
                    ParseAppVersions(jsonResult);
                }
            }
            finally
            {
                response?.Dispose();
                client.Dispose();
            }
        }

        private void ParseAppVersions(string jsonString)
        {
            // Cleared before any check, so a call that throws leaves AppVersionList empty.
            AppVersionList.Clear();
            if (string.IsNullOrWhiteSpace(jsonString))
            {
                throw new ArgumentNullException("appVersions");
            }
            Log.Info("AppInfoViewer", "appVersions result: " + jsonString);
            AppVersionsResponse response = JsonSerializer.Deserialize<AppVersionsResponse>(jsonString);
            if (response == null)
            {
                throw new Exception("Failed to deserialize server response");
            }
            if (response.Response.Status.Equals("fail"))
            {
                throw new FailedResponseException("Response status is 'fail'. code: " + response.Response.ErrorData.Code + ", message: " + response.Response.ErrorData.Message);
            }
            // Replaces the list reference; callers holding the earlier list keep the cleared one.
            AppVersionList = response.Response.AppVersions;
            // Creates or truncates an empty file at this path; it is reached only after a reply
            // has parsed without a "fail" status.
            new System.IO.FileStream("/tmp/appinfoviewer_appversions", System.IO.FileMode.Create, System.IO.FileAccess.Write).Close();
        }

        public BIUInstallStatus ParseBIUStatus(string jsonString)
        {
            Log.Info("AppInfoViewer", "BIUStatus result: " + jsonString);
            BIUInstallStatus status = new BIUInstallStatus();
            // Null, empty or whitespace input is not an error here: it returns a BIUInstallStatus
            // whose fields are all null.
            if (!string.IsNullOrWhiteSpace(jsonString))
            {
                // Only a body that deserializes to null throws; each parsed field is copied over
                // as is.
                BIUStatus response = JsonSerializer.Deserialize<BIUStatus>(jsonString);
                if (response == null)
                {
                    throw new Exception("Failed to deserialize server response");
                }
                status.PackageName = response.PkgName;
                status.Status = response.Status;
                status.Progress = response.Progress;
                status.ErrorCode = response.ErrorCode;
            }
            return status;
        }
    }
}
