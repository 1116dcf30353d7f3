/*
 * Fetches launcher app entries for the first-screen menu from a server, turns them into Data
 * records, and keeps them both in memory and as an indented JSON file. RequestMakeYourSmartHub
 * builds the query and hands it to DoHttpAsync, which runs without being awaited. DoHttpAsync
 * screens the reply with CheckToRequestAgain and passes it to ParseJson. ParseJson first reloads
 * the file into memory with LoadCache, collects entries through ParseAppData, and ends with
 * SaveCache, which overwrites both the file and the memory cache. A static lock guards the
 * in-memory list for readers and writers, and the listener hears back only when a non-empty reply
 * gets past the error check.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.HttpRequest;
using Tizen.TV.Network.Curl;
using System.IO;
using System.Globalization;
using System.Threading.Tasks;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Net.Http;
using System.Diagnostics;
using ImageInfo = Tizen.TV.Service.CoBA.Common.FSImageInfo;

namespace Tizen.TV.Service.CoBA.Core
{
    public class MakeYourSmarthub
    {
        /// <summary>
        /// Base API path; DoHttpAsync appends "/firstscreen/cachekey" to it for the GET request.
        /// </summary>
        internal string url = "/apps/media/v1/launcher";
        /// <summary>
        /// One launcher entry as written to and read back from the cache file, with property names
        /// as the JSON keys; ParseAppData fills appId, icon, icon_r, contentId, order, title,
        /// titleLang and the two fixed launcher fields, and leaves normalIcon, focusedIcon and url
        /// unset.
        /// </summary>
        public class Data
        {
            public string appId { get; set; }
            public string contentId { get; set; }
            public string focusedIcon { get; set; }
            public string icon_r { get; set; }
            public string icon { get; set; }

            public string launcherApp { get; set; }
            public string launcherAppType { get; set; }
            public string normalIcon { get; set; }
            public string order { get; set; }
            public string title { get; set; }
            public string titleLang { get; set; }
            public string url { get; set; }
        }

        /// <summary>
        /// Download callback that logs the source URL, target file name and result name, then
        /// leaves all handling to the base class.
        /// </summary>
        private class IconResult : FSFileDownloader.FSResult
        {
            public override void OnFSResult(FSDLResult result, FSDownloadManager.FSUrl url)
            {
                FSLogger.DebugC("OnFSResult %s1, %s2, %s3", 0, 0, 0, 0, 0, url.srcUrl, url.fullfilename, FSLogger.GetEnumName(result));
                base.OnFSResult(result, url);
            }
        }

        /// <summary>
        /// Belongs to each instance but is guarded by the static autolock; it stays null until
        /// LoadCache reads a usable file or SaveCache runs.
        /// </summary>
        List<Data> makeYourSmartHubDataCache = null;
        IconResult iconResult = new IconResult();
        /// <summary>
        /// Fixed directory and file name of the cache file; SaveCache creates the directory when it
        /// is missing.
        /// </summary>
        internal static readonly string FROM_SMARTHUB_TO_FS_PATH = "/home/owner/share/voltapps/firstscreen_data/";
        internal static readonly string FROM_SMARTHUB_TO_FS_File = FROM_SMARTHUB_TO_FS_PATH + "FromSmarthubToFS.txt";
        /// <summary>
        /// Static, so one lock serializes cache access across every instance of the class,
        /// including the file write in SaveCache.
        /// </summary>
        static object autolock = new object();
        public MakeYourSmarthub()
        {
            FSPrivilegeUtil.PrivilegeChecker();
        }

        /// <summary>
        /// Return FirstScreen Menu Cache
        /// </summary>
        public List<Data> GetMakeYourSmartHubCache()
        {
            // Returns a new list holding the same Data objects, so callers can add or reorder
            // without touching the cache, but edits to an item do reach it; null means nothing has
            // been loaded or saved yet.
            lock (autolock)
            {
                if (makeYourSmartHubDataCache != null)
                {
                    return new List<Data>(makeYourSmartHubDataCache);
                }
            }
            return null;
        }

        /// <summary>
        /// Request FirstScreen Menu Data
        /// </summary>
        public virtual void RequestMakeYourSmartHub(ISmartHubListener listener)
        {
            // Outside the Eden profile nothing is sent and the listener is never called.
            if (!FSSystemProperty.IsEdenProfile)
            {
                FSLogger.DebugC("It is not Eden profile, ignore it", 0, 0, 0, 0, 0);
                return;
            }

            try
            {
                FSLogger.DebugC("", 0, 0, 0, 0, 0);
                RequestDataPackage requestDataPackage = new RequestDataPackage();
                requestDataPackage.API = url;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MODEL, out string modelId);
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.COUNTRY, out string countryCode);
                // Only the firm code output goes into the request.
                CurlManager.GetInfoLinkFirmcodeout(out StringBuilder builder, out StringBuilder firmCode);
                // Current time as a decimal string of Unix milliseconds.
                string timestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString();
                // If the resolution setting can't be read, 1080 is sent instead.
                bool retBool = FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BROWSER_RESOLUTION, out int resolution);
                if (!retBool)
                {
                    resolution = 1080;
                }
                string resolutionStr = resolution.ToString();
                // SortedDictionary keeps the parameters ordered by key, so they come out as
                // countrycode, firmcode, modelid, resolution, timestamp whatever order they are
                // added in.
                requestDataPackage.Parameter = new SortedDictionary<string, string>
                {
                    ["modelid"] = modelId,
                    ["countrycode"] = countryCode,
                    ["firmcode"] = firmCode.ToString(),
                    ["timestamp"] = timestamp,
                    ["resolution"] = resolutionStr
                };
                // Not awaited: this method returns before the reply arrives, and errors from the
                // request or parsing are handled inside DoHttpAsync, not by the catch below.
                DoHttpAsync(requestDataPackage, listener);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception occur: %s1", 0, 0, 0, 0, 0, e.Message);
            }
        }

        /// <summary>
        /// Callers can't await or observe this async void method, so every outcome is reported only
        /// through logs and the listener. Any of the caught exceptions leaves jsonData empty, which
        /// ends the method below without calling the listener.
        /// </summary>
        private async void DoHttpAsync(RequestDataPackage inputData, ISmartHubListener listener)
        {
            bool ret = false;
            string jsonData = "";
            FSLogger.DebugC("DoHttpAsync", 0, 0, 0, 0, 0);
            try
            {
                HttpRequest httpRequestInstance = new HttpRequest();
                jsonData = await httpRequestInstance.RequestData(inputData, RequestMethodType.RM_GET, inputData.API + "/firstscreen/cachekey");
                // A reply flagged as a client error stops here, with no parsing and no listener
                // call.
                if (!CheckToRequestAgain(jsonData))
                {
                    return;
                }
            }
            catch (global::System.Net.WebException webException)
            {
                FSLogger.ErrorC("Status: %s1", 0, 0, 0, 0, 0, FSLogger.GetEnumName(webException.Status));
                FSLogger.ErrorC("Message: %s1", 0, 0, 0, 0, 0, webException.Message);

                // Closes the error response, if there is one, so its connection is released.
                webException?.Response?.Close();
            }
            catch (UriFormatException e)
            {
                FSLogger.Error(e);
            }
            catch (TaskCanceledException e)
            {
                FSLogger.Error(e);
            }
            catch (OperationCanceledException e)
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

            FSLogger.DebugC("JSON DATA // : %s1", 0, 0, 0, 0, 0, jsonData);

            // An empty body, whether from a failed request or an empty reply, ends here without a
            // listener call.
            if (string.IsNullOrEmpty(jsonData))
            {
                FSLogger.ErrorC("json data is null", 0, 0, 0, 0, 0);
                return;
            }

            try
            {
                // The listener gets ParseJson's result whether it is true or false; an exception
                // from ParseJson or from OnComplete is only logged.
                ret = ParseJson(jsonData);
                if (listener != null)
                {
                    listener.OnComplete(ret);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Returns false only for the literal JSON null or when rsp.err.code, after its first three
        /// characters, parses to a number from 4001 to 4999. An empty reply, invalid JSON, a
        /// missing code or a code too short to split all yield true.
        /// </summary>
        private bool CheckToRequestAgain(string jsonData)
        {
            if (string.IsNullOrEmpty(jsonData))
            {
                return true;
            }

            //Don't reqeust again when error code of rsp is 4xxxx or 400xx
            try
            {
                JsonNode rootNode = JsonNode.Parse(jsonData);
                if (rootNode == null)
                {
                    return false; //error
                }

                if (rootNode["rsp"] != null && rootNode["rsp"]["err"] != null && rootNode["rsp"]["err"]["code"] != null)
                {
                    string code = rootNode["rsp"]["err"]["code"].ToString();
                    // Only the remainder is compared: code "5004020" splits into 500 and 4020,
                    // which is in range, so the result is false; "5005001" gives 5001 and the
                    // result is true.
                    int value = int.Parse(code.Substring(0, 3), NumberStyles.Any, CultureInfo.InvariantCulture);
                    int errorCode = int.Parse(code.Substring(3), NumberStyles.Any, CultureInfo.InvariantCulture);

                    if (errorCode > 4000 && errorCode < 5000)
                    {
                        FSLogger.DebugC("Don't request again because of client error. error code[%d1]", (long)errorCode);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any parse or format failure is logged and falls through to true, so the reply
                // still goes on to ParseJson.
                FSLogger.ErrorC(jsonData);
                FSLogger.ErrorC(ex.Message);
            }

            return true;
        }

        /// <summary>
        /// Parse Json and Save Cache
        /// </summary>
        /// <param name="rawData">Json Row Data</param>
        /// <returns>true or false</returns>
        internal virtual bool ParseJson(string rawData)
        {
            // Returns true only after the launcher array was walked and saved; an empty launcher
            // array still saves an empty list, which empties the cache.
            try
            {
                FSLogger.DebugC("json:%s1", 0, 0, 0, 0, 0, rawData);
                if (string.IsNullOrEmpty(rawData))
                {
                    FSLogger.ErrorC("Json is null", 0, 0, 0, 0, 0);
                    return false;
                }


                JsonNode doc = JsonNode.Parse(rawData);
                if (doc == null)
                {
                    FSLogger.DebugC("Json is null", 0, 0, 0, 0, 0);
                    return false;
                }

                // A reply without rsp.launcher, such as one carrying only rsp.err, returns false
                // here and leaves the file and cache unchanged.
                if (doc["rsp"] == null || doc["rsp"]["launcher"] == null)
                {
                    FSLogger.DebugC("The JSON is different.", 0, 0, 0, 0, 0);
                    return false;
                }

                // Reloads the file into memory first. A failure to open the file escapes
                // LoadCache's own catch, and if it is an IOException it is rethrown below, so no
                // new data is saved.
                LoadCache();

                List<Data> newData = new List<Data>();
                // The launcher node is reparsed from its JSON text into a fresh root; if it isn't
                // an array, AsArray throws, the general catch takes it and the method returns
                // false.
                JsonNode parentNode = JsonNode.Parse(doc["rsp"]["launcher"].ToJsonString());
                foreach (JsonNode element in parentNode.AsArray())
                {
                    ParseAppData(newData, element.ToJsonString());
                }

                SaveCache(newData);
                return true;
            }
            catch (JsonException e)
            {
                FSLogger.DebugC("JsonReaderException : %s1", 0, 0, 0, 0, 0, e.Message);
            }
            catch (Exception e)
            {
                // An IOException passes to the caller, where DoHttpAsync logs it and skips the
                // listener; other exceptions are logged and give false.
                if (e is global::System.IO.IOException)
                {
                    throw e;
                }
                else
                {
                    FSLogger.Exception(e);
                }
            }
            return false;
        }

        /// <summary>
        /// Reads one launcher element through JsonMap and appends one Data for each child of its
        /// apps node that has a non-empty appId; a missing or empty apps node adds nothing.
        /// </summary>
        private void ParseAppData(List<Data> list, String json)
        {
            FSLogger.DebugC("json:%s1", 0, 0, 0, 0, 0, json);
            if (string.IsNullOrEmpty(json))
            {
                FSLogger.DebugC("Json is null", 0, 0, 0, 0, 0);
                return;
            }

            using (JsonMap jsonMap = new JsonMap())
            {
                jsonMap.Parse(json);
                JsonMapNode appsNode = (JsonMapNode)jsonMap.GetNode("apps");
                // A missing node comes back as a handle equal to IntPtr.Zero.
                if (appsNode == IntPtr.Zero)
                {
                    FSLogger.DebugC("apps info is null", 0, 0, 0, 0, 0);
                    return;
                }

                int childNodeCount = jsonMap.GetChildNodeCount(appsNode);
                if (childNodeCount == 0)
                {
                    FSLogger.DebugC("apps info is empty", 0, 0, 0, 0, 0);
                    return;
                }
                // It's only for YoutTube which is FS App without ContentId, So all data have a Same ContentId
                string contentId = jsonMap.GetValueStr(jsonMap.GetNode("contentId"));

                for (int i = 0; i < childNodeCount; i++)
                {
                    Data FSInfo = new Data();
                    JsonMapNode childNode = (JsonMapNode)jsonMap.GetChildNode(appsNode, i);
                    FSInfo.appId = jsonMap.GetValueStr(childNode, "appId");

                    // Skipped entries leave no gap, so the list follows the apps array order minus
                    // these entries.
                    if (string.IsNullOrEmpty(FSInfo.appId))
                    {
                        FSLogger.Debug("appId is null");
                        continue;
                    }

                    FSInfo.icon = jsonMap.GetValueStr(childNode, "icon");
                    FSInfo.contentId = contentId;
                    FSInfo.icon_r = jsonMap.GetValueStr(childNode, "icon_r");
                    // These fixed values mark every parsed entry as a launcher app.
                    FSInfo.launcherApp = "true";
                    FSInfo.launcherAppType = "LAUNCHER";
                    FSInfo.order = jsonMap.GetValueStr(childNode, "order");
                    FSInfo.title = jsonMap.GetValueStr(childNode, "title");
                    FSInfo.titleLang = jsonMap.GetValueStr(childNode, "titleLang");

                    list.Add(FSInfo);
                }
            }
        }

        /// <summary>
        /// Save MakeYourSmartHub Cache
        /// </summary>
        internal virtual void SaveCache(List<Data> newCache)
        {
            // A failure to create the directory is only logged; the write below then fails and is
            // logged too, yet the memory cache is still replaced.
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(FROM_SMARTHUB_TO_FS_PATH);

                if (!directoryInfo.Exists)
                {
                    directoryInfo.Create();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // The file write and the cache assignment share one lock, so GetMakeYourSmartHubCache
            // waits until both are done.
            lock (autolock)
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(FROM_SMARTHUB_TO_FS_File);
                    // FileMode.Create truncates an existing file, so the file holds only the
                    // latest list.
                    using (var outputFile = fileInfo.Open(FileMode.Create))
                    {
                        using (var streamWriter = new StreamWriter(outputFile))
                        {
                            var options = new JsonSerializerOptions
                            {
                                WriteIndented = true,
                                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                            };
                            string jsonData = JsonMap.Serialize(newCache, options);
                            streamWriter.Write(jsonData);
                        }
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.ErrorC(ex.Message);
                }

                // The passed list object itself becomes the cache, so later changes to newCache
                // show up in it.
                makeYourSmartHubDataCache = newCache;
            }
        }

        /// <summary>
        /// Load Cache from json file and Assign the Cache to memory variable
        /// </summary>
        internal virtual void LoadCache()
        {
            // A missing file leaves the current memory cache as it is.
            bool isExist = global::System.IO.File.Exists(FROM_SMARTHUB_TO_FS_File);
            if (isExist)
            {
                // The file is opened outside the try, so a failure to open it propagates to the
                // caller.
                using (StreamReader sr = new StreamReader(FROM_SMARTHUB_TO_FS_File))
                {
                    try
                    {
                        var fileToStr = sr.ReadToEnd();

                        var loadData = JsonMap.Deserialize<List<Data>>(fileToStr);
                        // If deserialization yields null, it is ignored and the older in-memory
                        // list is kept.
                        if (loadData != null)
                        {
                            lock (autolock)
                            {
                                makeYourSmartHubDataCache = loadData;
                            }
                        }
                    }
                    catch (JsonException e)
                    {
                        // Malformed file content is only logged; the cache keeps its previous
                        // value, and ParseJson later overwrites the file.
                        FSLogger.DebugC("JsonSerializationException: %s1", 0, 0, 0, 0, 0, e.Message);
                    }
                    catch (Exception ex)
                    {
                        FSLogger.ErrorC(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the first cached entry with the same appId. If ImageChecker validates the
        /// images named by both its normalIcon and its focusedIcon, those paths are copied onto
        /// appInfo and the method returns true. An invalid match stops the search and returns
        /// false, as do no match and no cache.
        /// </summary>
        private bool GetIconPathFromCache(Data appInfo)
        {
            // The lock is held during the image checks, so writers wait for them to finish.
            lock (autolock)
            {
                if (makeYourSmartHubDataCache != null)
                {
                    foreach (var data in makeYourSmartHubDataCache)
                    {
                        if (appInfo.appId == data.appId)//Find same appId
                        {
                            FSLogger.DebugC("%s1 is exist in makeYourSmartHubDataCache", 0, 0, 0, 0, 0, appInfo.appId);
                            //Check the local files are exist
                            ImageInfo focusedIconInfo = ImageChecker.GetImageInfo(data.normalIcon);
                            ImageInfo normalIconInfo = ImageChecker.GetImageInfo(data.focusedIcon);
                            if (focusedIconInfo.Validation && normalIconInfo.Validation)
                            {
                                FSLogger.InfoC("Icon files of %s1 are exist.", 0, 0, 0, 0, 0, appInfo.appId);
                                appInfo.normalIcon = data.normalIcon;
                                appInfo.focusedIcon = data.focusedIcon;
                                return true;
                            }
                            else
                            {
                                FSLogger.ErrorC("%s1 is not valid", 0, 0, 0, 0, 0, appInfo.appId);
                            }
                            break;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Called at most once per request, from DoHttpAsync, with ParseJson's result; it is not
        /// called when the reply is empty, flagged as a client error, or ParseJson throws.
        /// </summary>
        public interface ISmartHubListener
        {
            /// <summary>
            /// Is the request for the connection Completed.
            /// </summary>
            /// <param name="success">true success, false fail.</param>
            void OnComplete(bool success);
        }
    }
}
