/*
 * Wraps the TV content service behind one shared instance. It sends list, thumbnail and
 * folder-thumbnail requests, lists external and PTP storage, registers USB and DLNA device
 * callbacks, pages through listed items, and runs selection, delete and copy batches. Two content
 * agents hold separate lists: a browser agent that most calls use directly, and a music-player
 * agent that is filled only by RequestListForMusic. getAgent picks between them for paging and
 * item reads, based on the app-status flags. A list request must be made, and its callback
 * delivered, before counts, pages, items or selection mean anything. The handle of the latest
 * batch is kept in one field so stopSend can stop it, and multi-item results are returned as
 * JsonObjects whose item arrays are JSON text inside a string value.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Multimedia.ContentService;
using System.Security.Cryptography;
using System.Reflection;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Singleton: the constructor is private, so GetInstance is the only way to reach the wrapper
    /// and its two agents.
    /// </summary>
    internal class MCSealWrap
    {
        // Create private instance of singleton class
        private static readonly MCSealWrap instance = new MCSealWrap();

        /// <summary>
        /// Browser agent. List requests, per-type counts, selection, batch delete and copy, item
        /// value reads and DisconnectCsf all use it directly, whatever the music-player flags say.
        /// </summary>
        private ContentAgent conAgent;
        /// <summary>
        /// Music-player agent. Only RequestListForMusic fills it and SetItemValueForMusic writes to
        /// it. Other reads reach it only through getAgent when a music-player flag is set.
        /// </summary>
        private ContentAgent conAgentforMP;

        /// <summary>
        /// Starts as a zero handle. DeleteItem and Send fill it by ref through BatchProcess, and
        /// stopSend passes it back. Each new batch overwrites it, so stopSend always targets the
        /// most recently started one.
        /// </summary>
        private ShareHandle shareHandle = (ShareHandle)IntPtr.Zero;

        /// <summary>
        /// Runs once, from the static field initializer. Both agents are created up front, so
        /// neither field is null afterwards.
        /// </summary>
        private MCSealWrap()
        {
            MCLogger.E("SealWrap  new");
            conAgent = new ContentAgent();
            conAgentforMP = new ContentAgent();
        }

        /// <summary>
        /// Besides the callers named inside, GetHrsContentItemList and GetUsbContentItemList also
        /// read from whichever agent this returns. The choice is made again on every call, so a
        /// flag that changes between two calls can switch lists mid-sequence.
        /// </summary>
        private ContentAgent getAgent()
        {
            // If any of the three music-player flags is set, the music agent is used. Page style,
            // item count, page index and GetItem then read the music player's
            // list instead of the browser's.
            if (MCAppStatus.GetInstance().IsContentMusicPlayerExist ||
                MCAppStatus.GetInstance().IsMusicPlayerAppExist ||
                MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
            {
                MCLogger.E("music agent!");
                return conAgentforMP;
            }
            else
            {
                MCLogger.E("browser agent!");
                return conAgent;
            }
        }

        /// <summary>
        /// Returns the same object every time; it was built when the type was first initialized.
        /// </summary>
        public static MCSealWrap GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Disconnects only the browser agent; the music agent is disconnected at the start of
        /// RequestListForMusic instead. Error codes and exceptions are logged and not returned.
        /// </summary>
        public void DisconnectCsf()
        {
            try
            {
                ErrorCode errorCode = conAgent.Disconnect();
                if (errorCode != ErrorCode.None)
                    MCLogger.E("errorCode error = " + errorCode);
            }
            catch (Exception e)
            {
                MCLogger.E("disconnectscf exception error : [" + e.Message + "]");
            }
        }

        /// <summary>
        /// A reduced list request on the browser agent. It sets no model name, bus or device
        /// values, partial flag, extension filter or refresh flag. A true result only means the
        /// request was accepted; the list arrives later through cb.
        /// </summary>
        public bool requestSmartViewList(MCRequestOption requestOption, ListCompleteCB cb)
        {
            MCLogger.E(" requestSmartViewList [" + requestOption.param_scan_path + "]");
            GeneralParam generalParam = new GeneralParam();
            generalParam.SourceName = requestOption.param_source_name;
            generalParam.ScanPath = requestOption.param_scan_path;
            generalParam.ContentType = requestOption.param_content_type;
            generalParam.SortCategory = requestOption.param_sort_category;
            generalParam.Preparedata = requestOption.param_prepare_data;
            generalParam.IsUHDMeta = requestOption.param_is_uhd;
            generalParam.FolderId = requestOption.param_folder_id;
            // IntPtr.Zero is passed as user data, so cb gets no per-request context from this
            // wrapper.
            ErrorCode errorcode = conAgent.RequestList(generalParam, cb, IntPtr.Zero);
            if (errorcode != ErrorCode.None)
            {
                MCLogger.E("errorCode error = " + errorcode);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a JSON extension filter with only the music category filled. GetMusicFilter is
        /// asked for its variant by whether the source is exactly "SOURCE_MSC". A null sourceName
        /// would throw at Equals.
        /// </summary>
        private string addMusicExtension(string sourceName)
        {
            CSFJsonExtension extenstion = new CSFJsonExtension();
            extenstion.param_media_extension_music = new List<string>();
            string[] musicFilters = MCMimeType.GetInstance().GetMusicFilter(sourceName.Equals("SOURCE_MSC"));
            foreach (var filter in musicFilters)
            {
                extenstion.param_media_extension_music.Add(filter);
            }
            string extensionJson = JsonHelper.Convert2Json<CSFJsonExtension>(extenstion);
            return extensionJson;
        }

        /// <summary>
        /// Builds the full extension filter for requestList. Image, document, music, video, UHD,
        /// SCSA and PVR lists are always filled; the APK list is added only when APK support is on.
        /// The object is serialized to a JSON string, which is what GeneralParam.Extension carries.
        /// </summary>
        private string addExtension(string sourceName)
        {
            CSFJsonExtension extenstion = new CSFJsonExtension();
            extenstion.param_media_extension_image = new List<string>();
            string[] photoFilters = MCMimeType.GetInstance().GetPhotoFilter();
            extenstion.param_media_extension_image.AddRange(photoFilters!);
            // When APK support is off, param_media_extension_apk is never assigned here, so that
            // category is left out of the filter this method sets up.
            if (MCGlobal.GetInstance().IsApkSupport)
            {
                MCLogger.I(" to add apk filter ");
                extenstion.param_media_extension_apk = new List<string>();
                string[] APKFilters = MCMimeType.GetInstance().GetApkFilter();
                extenstion.param_media_extension_apk.AddRange(APKFilters);
            }
            MCLogger.I(" to check wps/offce filter ");
            extenstion.param_media_extension_doc = new List<string>();
            string[] wpsFilters = MCMimeType.GetInstance().GetWpsFilter();
            foreach (var filter in wpsFilters)
            {
                extenstion.param_media_extension_doc.Add(filter);
            }
            extenstion.param_media_extension_music = new List<string>();
            // Same "SOURCE_MSC" test as addMusicExtension, so the music variant matches between
            // browser and music-player requests for the same source.
            string[] musicFilters = MCMimeType.GetInstance().GetMusicFilter(sourceName.Equals("SOURCE_MSC"));
            extenstion.param_media_extension_music.AddRange(musicFilters);
            extenstion.param_media_extension_video = new List<string>();
            string[] videoFilters = MCMimeType.GetInstance().GetVideoFilter();
            extenstion.param_media_extension_video.AddRange(videoFilters);
            extenstion.param_media_extension_uhd = new List<string>();
            string[] uhdFilters = MCMimeType.GetInstance().GetUhdFilter();
            extenstion.param_media_extension_uhd.AddRange(uhdFilters);
            extenstion.param_media_extension_scsa = new List<string>();
            string[] scsaFilters = MCMimeType.GetInstance().GetSCSAFilter();
            extenstion.param_media_extension_scsa.AddRange(scsaFilters);
            extenstion.param_media_extension_pvr = new List<string>();
            string[] pvrFilters = MCMimeType.GetInstance().GetPvrFilter();
            extenstion.param_media_extension_pvr.AddRange(pvrFilters);
            string extensionJson = JsonHelper.Convert2Json<CSFJsonExtension>(extenstion);
            return extensionJson;
        }

        /// <summary>
        /// The fullest list request on the browser agent. It copies every option field, including
        /// bus, device, partial and model name, attaches the complete extension filter, and passes
        /// the refresh flag when it can. The list arrives through cb. The return value only reports
        /// whether RequestList accepted the call.
        /// </summary>
        public bool requestList(MCRequestOption requestOption, ListCompleteCB cb)
        {
            MCLogger.E("SealWrap request ScanPath: [" + requestOption.param_scan_path + "]");
            GeneralParam generalParam = new GeneralParam();
            generalParam.SourceName = requestOption.param_source_name;
            generalParam.ModelName = requestOption.param_model_name;
            generalParam.ScanPath = requestOption.param_scan_path;
            generalParam.ContentType = requestOption.param_content_type;
            generalParam.SortCategory = requestOption.param_sort_category;
            generalParam.Preparedata = requestOption.param_prepare_data;
            generalParam.IsUHDMeta = requestOption.param_is_uhd;
            generalParam.FolderId = requestOption.param_folder_id;            
            generalParam.BusValue = requestOption.param_bus_value;
            generalParam.DeviceValue = requestOption.param_device_value;
            generalParam.IsPartial = requestOption.param_is_partial;
            generalParam.Extension = addExtension(requestOption.param_source_name);

            // IsFreshData is looked up by name at runtime. If GeneralParam has no such property,
            // propertyInfo is null and param_is_refresh is silently not sent, instead of the build
            // failing.
            Type type = generalParam.GetType();
            PropertyInfo propertyInfo = type.GetProperty("IsFreshData");
            if (propertyInfo != null)
            {
                propertyInfo.SetValue(generalParam, requestOption.param_is_refresh, null);
            }
            MCLogger.E("to request list");
            ErrorCode errorcode = conAgent.RequestList(generalParam, cb, IntPtr.Zero);
            MCLogger.E("errorCode:" + errorcode.ToString());
            if (errorcode != ErrorCode.None)
            {
                MCLogger.E("errorCode error:" + errorcode.ToString());
                return false;
            }
            return true;
        }

        //for music player 
        public bool RequestListForMusic(MCRequestOption requestOption, ListCompleteCB cb)
        {
            // Drops the music agent's previous list with Disconnect, then requests a new one using
            // only the music extension filter. Browser state is never touched, so the browser list
            // survives while music is being listed.
            MCLogger.E("  request list for musicplayer ScanPath:" + requestOption.param_scan_path);
            conAgentforMP.Disconnect();
            GeneralParam generalParam = new GeneralParam();
            generalParam.SourceName = requestOption.param_source_name;
            generalParam.ScanPath = requestOption.param_scan_path;
            generalParam.ContentType = requestOption.param_content_type;
            generalParam.SortCategory = requestOption.param_sort_category;
            generalParam.Preparedata = requestOption.param_prepare_data;
            generalParam.IsUHDMeta = requestOption.param_is_uhd;

            // Partial loading is turned on only for folder-title sorting on SOURCE_MSC. For
            // example, "CATEGORY-FOLDER-TITLE" with "SOURCE_DLNA" gives IsPartial false. A null
            // sort category would throw at Equals.
            if (requestOption.param_sort_category.Equals("CATEGORY-FOLDER-TITLE") && requestOption.param_source_name.Equals("SOURCE_MSC"))
            {
                MCLogger.E("partial is true !");
                generalParam.IsPartial = true;
            }
            else
            {
                generalParam.IsPartial = false;
            }
            generalParam.Extension = addMusicExtension(requestOption.param_source_name);
            // Only DLNA requests carry a folder id; other sources leave FolderId at the
            // GeneralParam default.
            if (requestOption.param_source_name == "SOURCE_DLNA")
            {
                generalParam.FolderId = requestOption.param_folder_id;
            }
            ErrorCode errorcode = conAgentforMP.RequestList(generalParam, cb, IntPtr.Zero);
            if (errorcode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errorcode.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts an asynchronous thumbnail request, and the image comes back through cb. The save
        /// path goes in as a one-element list. The int fields are cast to the adapter's enums. The
        /// video frame count is cast to byte without a check, so in the default unchecked context
        /// 300 becomes 44.
        /// </summary>
        public bool requestThumbnail(RequestThumbnailCB cb, RequestThumbParam param)
        {
            string paramJson = JsonHelper.Convert2Json<RequestThumbParam>(param);
            MCLogger.E("request Thumbnail: [" + paramJson + "]");
            List<string>? orgPathList = new List<string>();
            orgPathList.Add(param.param_save_path);
            MCLogger.E($"... param_thumb_width : [{param.param_thumb_width}], param_thumb_height: [{param.param_thumb_height}]");
            MCLogger.E(" param_mount_type: [" + param.param_mount_type + "]");
            try
            {
                ErrorCode errorCode = ThumbnailAdapter.RequestAsyncCheckJpeg(param.param_origin_path, (ItemMediaType)param.param_media_type, Orientation.None, (ExtendDevType)param.param_source_type, param.param_thumb_width, param.param_thumb_height, (byte)param.param_video_frame_count, false, false, orgPathList, cb, param.param_thumb_user_data, param.param_mount_type);

                // false means only that the adapter returned an error code; an exception caught
                // below is logged and falls through to the final return.
                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("request thumbnail error: " + errorCode.ToString());
                    return false;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("Request Async CheckJpeg exception error: " + e.Message);
            }
            return true;
        }

        /// <summary>
        /// Requests thumbnails for a folder and returns the handle that
        /// RequestFolderThumbnailPathV2 writes by ref. On an error code the result is a zero
        /// handle. An exception leaves whatever value the handle had at that point, which starts as
        /// zero.
        /// </summary>
        public FolderThumbHandle requestFolderThumb(FolderThumbCB cb, RequestFolderThumbParam param)
        {
            string paramJson = JsonHelper.Convert2Json<RequestFolderThumbParam>(param);
            MCLogger.E("request Folder Thumb: [" + paramJson + "]");
            var folderThumbHandle = (FolderThumbHandle)IntPtr.Zero;
            try
            {
                // The user data sent on is the caller's number plus one:
                // param_folder_thumb_user_data 0 becomes IntPtr 1 and 5 becomes 6.
                IntPtr userData = new IntPtr(param.param_folder_thumb_user_data + 1);
                MCLogger.E("request start!");
                ErrorCode errorCode = FolderThumbnail.RequestFolderThumbnailPathV2(param.param_folder_thumb_path, param.param_folder_thumb_content_type, "", param.param_folder_thumb_request_num, cb, userData, ref folderThumbHandle);
                MCLogger.E("request finish!");
                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("request folder error: " + errorCode.ToString());
                    return (FolderThumbHandle)IntPtr.Zero;
                }
            }
            catch (Exception e)
            {
                MCLogger.E(" request folder thumb exception error : [" + e.Message + "]");
            }
            return folderThumbHandle;
        }

        /// <summary>
        /// Cancels every pending thumbnail request in the adapter, not just those started here; a
        /// failure is only logged.
        /// </summary>
        public void CancelAllThumbnailRequest()
        {
            MCLogger.E("cancelAllThumbnailRequest");
            var errcode = ThumbnailAdapter.RequestCancelAll();
            if (errcode != ErrorCode.None)
            {
                MCLogger.E("cancel thumbnail error: " + errcode.ToString());
            }
        }

        /// <summary>
        /// Repeats the folder request's arguments (path, content type, empty string, count) and
        /// adds the handle returned by requestFolderThumb. The model must carry the same values
        /// that were used in the request.
        /// </summary>
        public void cancelRequestFolderThumb(MCFolderRequestModel item)
        {
            MCLogger.E("");
            var errorcode = FolderThumbnail.CancelRequestFolderThumbnailPathV2(item.FolderPath, item.ContentType, "", item.Num, item.Handle);
            if (errorcode != ErrorCode.None)
            {
                MCLogger.E("cancel request folder thumbnail error: " + errorcode.ToString());
            }
        }

        /// <summary>
        /// Lists external storage devices. Each one becomes a JSON object of id, name, sizes, mount
        /// path, serial, vendor, index, address, bus and class. Every StorageItem is disposed after
        /// it is read, and the StorageList once the loop ends.
        /// </summary>
        public JsonObject GetUSBList()
        {
            MCLogger.E(" to get USB list");
            var storageList = new StorageList(StorageDeviceType.External);
            var listCount = storageList.GetListCount();
            MCLogger.E("get USB list count: " + listCount.ToString());

            JsonObject jsonResult = new JsonObject();
            // count is the value the storage list reported, set before any device is read.
            jsonResult["count"] = listCount;

            List<string> list = new List<string?>();

            for (int i = 0; i < listCount; i++)
            {
                JsonObject jsonObj = new JsonObject();
                var storage = new StorageItem(storageList, i);
                if (storage != null)
                {
                    jsonObj["storage_id"] = storage.Id;
                    jsonObj["storage_name"] = storage.Name;
                    // The sizes are stored as strings, not numbers, so consumers must parse them.
                    jsonObj["storage_availablesize"] = storage.AvailableSize.ToString();
                    jsonObj["storage_totalsize"] = storage.TotalSize.ToString();
                    jsonObj["storage_mountpath"] = storage.MountPath;
                    jsonObj["storage_serialnumber"] = storage.SerialNumber;
                    jsonObj["storage_vendor"] = storage.Vendor;
                    jsonObj["storage_index"] = storage.Index;
                    jsonObj["storage_address"] = storage.Address;
                    jsonObj["storage_bus"] = storage.Bus;
                    // The class enum is stored as its integer value, not its name.
                    jsonObj["storage_class"] = ((int)storage.Class);
                    MCLogger.E("get USB list device info: " + jsonObj.ToString());
                    // Each device is kept as serialized text, so storage_devices ends up as a
                    // string holding a JSON array, and readers must parse it a second time.
                    list.Add(jsonObj.ToString());

                    storage.Dispose();
                }

                // The joined array is rebuilt after each device, so the last pass leaves all of
                // them, for example "[{...},{...}]" for two devices.
                string tmpString = String.Join(",", list.ToArray());
                tmpString = "[" + tmpString + "]";
                jsonResult["storage_devices"] = tmpString;

            }
            storageList.Dispose();
            return jsonResult;
        }

        /// <summary>
        /// Same device listing as GetUSBList but for the PTP device type. The count read is
        /// guarded: a failure there is logged and treated as zero devices.
        /// </summary>
        public JsonObject GetPtpList()
        {
            MCLogger.E("to get ptp list start");
            var storageList = new StorageList(StorageDeviceType.Rpd);
            MCLogger.E("to get ptp list end");
            if (storageList == null)
            {
                MCLogger.E("to get ptp list fail");
                return null;
            }
            var listCount = 0;

            try
            {
                // If GetListCount throws, listCount stays 0, the loop is skipped, and the result
                // is count 0 with storage_devices "[]".
                listCount = storageList.GetListCount();
            }
            catch (Exception e)
            {
                MCLogger.E("GetPtpList error: " + e.Message);
            }

            MCLogger.E("get ptp list count: " + listCount.ToString());

            JsonObject jsonResult = new JsonObject();
            jsonResult["count"] = listCount;

            List<string> list = new List<string?>();

            for (int i = 0; i < listCount; i++)
            {
                JsonObject jsonObj = new JsonObject();
                var storage = new StorageItem(storageList, i);
                if (storage != null)
                {
                    jsonObj["storage_id"] = storage.Id;
                    jsonObj["storage_name"] = storage.Name;
                    jsonObj["storage_availablesize"] = storage.AvailableSize.ToString();
                    jsonObj["storage_totalsize"] = storage.TotalSize.ToString();
                    jsonObj["storage_mountpath"] = storage.MountPath;
                    jsonObj["storage_serialnumber"] = storage.SerialNumber;
                    jsonObj["storage_vendor"] = storage.Vendor;
                    jsonObj["storage_index"] = storage.Index;
                    jsonObj["storage_address"] = storage.Address;
                    jsonObj["storage_bus"] = storage.Bus;
                    jsonObj["storage_class"] = ((int)storage.Class);
                    storage.Dispose();
                }
                list.Add(jsonObj.ToString());
            }

            // The join happens once after the loop, so storage_devices is always set, even to "[]"
            // when nothing was found.
            string tmpString = String.Join(",", list.ToArray());
            MCLogger.E("s: [" + tmpString + "]");

            tmpString = "[" + tmpString + "]";
            jsonResult["storage_devices"] = tmpString;
            storageList.Dispose();
            return jsonResult;
        }


        /// <summary>
        /// Returns the storage id for a mount path, or the literal "default" whenever GetStorageID
        /// reports an error, so callers never get an error code from here.
        /// </summary>
        public string GetUsbStorageId(string mountPath)
        {
            string storageId = "";
            var errCode = ContentAgent.GetStorageID(mountPath, ref storageId);
            if (errCode != ErrorCode.None)
            {
                storageId = "default";
            }
            return storageId;
        }

        /// <summary>
        /// Registers the DLNA storage callback with no user data; a failure is only logged.
        /// UnsetDeviceEvent is what removes it.
        /// </summary>
        public void RegisterDlnaCallback(StoragesNotificationCB eventCb)
        {
            var errcode = StorageMgr.SetDlnaCallback(eventCb, IntPtr.Zero);
            if (errcode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errcode.ToString());
            }
        }

        /// <summary>
        /// Registers the USB storage callback. false means an error code; an exception is logged
        /// and the method still goes on to return true.
        /// </summary>
        public bool SetUSBEvent(StoragesNotificationCB eventCb)
        {
            MCLogger.E("Set USBEvent start ");
            try
            {
                ErrorCode errorCode = StorageMgr.SetUsbCallBack(eventCb, IntPtr.Zero);
                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("errorCode error: " + errorCode.ToString());
                    return false;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("Set USBEvent  exception error  : [" + e.Message + "] ");
            }
            MCLogger.E("Set USBEvent end ");
            return true;
        }

        /// <summary>
        /// Clears only the DLNA callback; the USB callback set by SetUSBEvent is not unset here.
        /// Both an error code and an exception give false.
        /// </summary>
        public bool UnsetDeviceEvent()
        {
            MCLogger.E("");

            try
            {
                ErrorCode errorCode = StorageMgr.UnsetDlnaCallback();
                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("unset dlna callback errorCode: " + errorCode.ToString());
                    return false;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("unset device event exception : [" + e.Message + "] ");
                return false;
            }

            MCLogger.E("unset device event end ");
            return true;
        }

        /// <summary>
        /// Applies the page layout to whichever agent getAgent picks; errors are only logged.
        /// </summary>
        public void SetPageStyle(PageParam pagePara)
        {
            try
            {
                ErrorCode errorCode = getAgent().SetPageStyle(pagePara);
                if (errorCode != ErrorCode.None)
                    MCLogger.E("errorCode error");
            }
            catch (Exception e)
            {
                MCLogger.E(" set page style exception error : [" + e.Message + "]");
            }
        }

        // For count retrieval
        public JsonObject GetEachCount()
        {
            // Builds per-type counts from the browser agent for thirteen media types. The calls
            // are joined by ||, so the first failure stops the remaining queries and the method
            // returns null, not a partial result.
            JsonObject jsonResult = new JsonObject();
            // nValue holds the image count, written out as item_count_image.
            int nValue = 0;
            int nMusicCount = 0;
            int nVideoCount = 0;
            int nRecordCount = 0;
            int nScsaCount = 0;
            int nUhdCount = 0;
            int nFolderCount = 0;
            int nM3uCount = 0;
            int nGroupCount = 0;
            int nEmptyCount = 0;
            int nUpfCount = 0;
            int n360VCount = 0;
            int n360ICount = 0;

            // Capped total, so item_count_all can be smaller than the sum of the per-type counts;
            // for example, 9500 items give 8000 here while the type counts still add up to 9500.
            int nTotalCount = Math.Min(conAgent.ItemCount, 8000);

            if (conAgent.GetItemCountByType(MediaType.Folder, ref nFolderCount) != ErrorCode.None ||
                conAgent.GetItemCountByType(MediaType.Image, ref nValue) != ErrorCode.None ||
                conAgent.GetItemCountByType(MediaType.Video, ref nVideoCount) != ErrorCode.None ||
                conAgent.GetItemCountByType(MediaType.Music, ref nMusicCount) != ErrorCode.None ||
                conAgent.GetItemCountByType(MediaType.Record, ref nRecordCount) != ErrorCode.None ||
                conAgent.GetItemCountByType(MediaType.Uhd, ref nUhdCount) != ErrorCode.None ||
                conAgent.GetItemCountByType(MediaType.Scsa, ref nScsaCount) != ErrorCode.None ||
                conAgent.GetItemCountByType(MediaType.M3u, ref nM3uCount) != ErrorCode.None ||
                conAgent.GetItemCountByType(MediaType.Group, ref nGroupCount) != ErrorCode.None ||
                conAgent.GetItemCountByType(MediaType.Empty, ref nEmptyCount) != ErrorCode.None ||
                conAgent.GetItemCountByType(MediaType.UpFolder, ref nUpfCount) != ErrorCode.None ||
                conAgent.GetItemCountByType(MediaType.I360, ref n360ICount) != ErrorCode.None ||
                conAgent.GetItemCountByType(MediaType.V360, ref n360VCount) != ErrorCode.None)
            {
                MCLogger.E("GetItemCount By Type faild.");
                return null;
            }

            jsonResult["item_count_all"] = nTotalCount;
            jsonResult["item_count_folder"] = nFolderCount;
            jsonResult["item_count_upfolder"] = nUpfCount;
            jsonResult["item_count_image"] = nValue;
            jsonResult["item_count_music"] = nMusicCount;
            jsonResult["item_count_video"] = nVideoCount;
            jsonResult["item_count_record"] = nRecordCount;
            jsonResult["item_count_scsa"] = nScsaCount;
            jsonResult["item_count_empty"] = nEmptyCount;
            jsonResult["item_count_360video"] = n360VCount;
            jsonResult["item_count_360image"] = n360ICount;
            jsonResult["item_count_uhd"] = nUhdCount;
            jsonResult["item_count_group"] = nGroupCount;
            jsonResult["item_count_m3u"] = nM3uCount;


            return jsonResult;
        }
        public int GetItemCount()
        {
            int nTotalCount = 0;
            // Goes through getAgent, so with a music-player flag set this is the music list's
            // count, unlike GetEachCount, which always reads the browser agent.
            nTotalCount = getAgent().ItemCount;
            MCLogger.E($"GetItemCount  count = [{nTotalCount}]");
            // The reported total is capped at 8000. For example, 12000 items report as 8000.
            // GetEachCount applies the same cap to the browser agent's count for item_count_all,
            // while the per-type counts are not capped.
            if (nTotalCount > 8000)
                nTotalCount = 8000;
            return nTotalCount;
        }

        /// <summary>
        /// Returns a window of raw item JSON strings from the browser agent. The window is clipped
        /// to the list end: with 25 items, index 20 and count 10, items 20 to 24 are read and
        /// param_count is 5. If index is past the end, no items are read and param_count comes out
        /// negative, for example index 30 with 25 items gives -5.
        /// </summary>
        public JsonObject GetGroupItemList(int index, int count)
        {
            MCLogger.E($"index {index}, count : {count}");
            int nNum = 0;
            int nLastLen = 0;
            int nCount = 0;
            nNum = conAgent.ItemCount;
            MCLogger.E($"nNum {nNum}");

            if ((index + count) <= nNum)
            {
                nLastLen = index + count;
                nCount = count;
            }
            else
            {
                nLastLen = nNum;
                nCount = nNum - index;
            }

            List<string> list = new List<string?>();

            for (int i = index; i < nLastLen; i++)
            {
                string itemvalue = "";
                try
                {
                    // Any error code from GetItem ends the whole call with null, while an
                    // exception only skips that one item and the loop goes on.
                    var errCode = conAgent.GetItem(i, false, ref itemvalue);
                    if (errCode != ErrorCode.None)
                    {
                        MCLogger.E("errorCode error");
                        return null;
                    }
                    MCLogger.E("itemvalue: [" + itemvalue + "] ");
                    // Null items are skipped, so param_item_list can hold fewer entries than
                    // param_count says.
                    if (itemvalue != null)
                    {
                        list.Add(itemvalue);
                    }
                }
                catch (Exception e)
                {
                    MCLogger.E("get item exception error : [" + e.Message + "] ");
                }

            }
            JsonObject jsonResult = new JsonObject();
            jsonResult["param_index"] = index;
            jsonResult["param_count"] = nCount;
            // Each item is already JSON text, so joining them with commas inside brackets makes a
            // JSON array string, not a JsonArray node.
            string tmpString = String.Join(",", list.ToArray());
            tmpString = "[" + tmpString + "]";
            jsonResult["param_item_list"] = tmpString;
            return jsonResult;
        }

        /// <summary>
        /// Same windowing, error handling and output shape as GetGroupItemList, and it also always
        /// reads the browser agent whatever the music-player flags say.
        /// </summary>
        public JsonObject GetContentItemList(int index, int count)
        {
            int nNum = 0;
            int nLastLen = 0;
            int nCount = 0;
            nNum = conAgent.ItemCount;

            if ((index + count) <= nNum)
            {
                nLastLen = index + count;
                nCount = count;
            }
            else
            {
                nLastLen = nNum;
                nCount = nNum - index;
            }

            List<string> list = new List<string?>();

            for (int i = index; i < nLastLen; i++)
            {
                string itemvalue = "";
                try
                {
                    var errCode = conAgent.GetItem(i, false, ref itemvalue);
                    if (errCode != ErrorCode.None)
                    {
                        MCLogger.E("errorCode error");
                        return null;
                    }
                    MCLogger.E("itemvalue: [" + itemvalue + "] ");
                    if (itemvalue != null)
                    {
                        list.Add(itemvalue);
                    }
                }
                catch (Exception e)
                {
                    MCLogger.E("get item exception error : [" + e.Message + "] ");
                }

            }
            JsonObject jsonResult = new JsonObject();
            jsonResult["param_index"] = index;
            jsonResult["param_count"] = nCount;
            string tmpString = String.Join(",", list.ToArray());
            tmpString = "[" + tmpString + "]";
            jsonResult["param_item_list"] = tmpString;
            return jsonResult;
        }

        /// <summary>
        /// Reads a window from the agent that getAgent picks, field by field, into a fresh JSON
        /// object per item. It holds twelve fields from media type to title. GetItemValue return
        /// codes are not checked, so a failed read is not reported and the loop goes on.
        /// </summary>
        public JsonObject GetHrsContentItemList(int index, int count)
        {
            MCLogger.E("");
            int nNum = 0;
            int nLastLen = 0;
            int nCount = 0;

            var msgAgent = getAgent();
            nNum = msgAgent.ItemCount;

            if ((index + count) <= nNum)
            {
                nLastLen = index + count;
                nCount = count;
            }
            else
            {
                nLastLen = nNum;
                nCount = nNum - index;
            }

            MCLogger.E($"index : {index}, nLen : {nLastLen}");

            List<string> list = new List<string?>();

            for (int i = index; i < nLastLen; i++)
            {
                // The cursor must move first: every GetItemValue below reads the item at the
                // agent's current position.
                msgAgent.MoveToIndex(i);

                JsonObject json = new JsonObject();
                int nValue = 0;
                // MEDIA_TYPE and PLAYED_COUNT are read as integers; every other field is read as a
                // string.
                msgAgent.GetItemValue("MEDIA_TYPE", ref nValue);;
                json["MEDIA_TYPE"] = nValue;
                MCLogger.E($"{i}: nValue : {nValue}");

                string tmpvalue = "";
                msgAgent.GetItemValue("DISPLAY_NAME", ref tmpvalue);
                json["DISPLAY_NAME"] = tmpvalue;
                MCLogger.E($"{i}: DISPLAY_NAME : {tmpvalue}");

                msgAgent.GetItemValue("FILE_PATH", ref tmpvalue);
                json["FILE_PATH"] = tmpvalue;
                MCLogger.E($"{i}: FILE_PATH : {tmpvalue}");

                msgAgent.GetItemValue("FORMAT", ref tmpvalue);
                json["FORMAT"] = tmpvalue;
                MCLogger.E($"{i}: FORMAT : {tmpvalue}");

                msgAgent.GetItemValue("ID_CSF", ref tmpvalue);
                json["ID_CSF"] = tmpvalue;
                msgAgent.GetItemValue("IS_DRM", ref tmpvalue);
                json["IS_DRM"] = tmpvalue;

                msgAgent.GetItemValue("MIME_TYPE", ref tmpvalue);
                json["MIME_TYPE"] = tmpvalue;
                msgAgent.GetItemValue("MODIFIED_TIME", ref tmpvalue);
                json["MODIFIED_TIME"] = tmpvalue;
                msgAgent.GetItemValue("PLAYED_COUNT", ref nValue);
                json["PLAYED_COUNT"] = nValue;
                msgAgent.GetItemValue("SIZE", ref tmpvalue);
                json["SIZE"] = tmpvalue;
                msgAgent.GetItemValue("THUMBNAIL_PATH", ref tmpvalue);
                json["THUMBNAIL_PATH"] = tmpvalue;
                msgAgent.GetItemValue("TITLE", ref tmpvalue);
                json["TITLE"] = tmpvalue;
                MCLogger.E($"{i}: TITLE : {tmpvalue}");
                list.Add(json.ToString());
                //end of loop
            }
            JsonObject jsonResult = new JsonObject();
            jsonResult["param_index"] = index;
            jsonResult["param_count"] = nCount;
            string tmpString = String.Join(",", list.ToArray());
            tmpString = "[" + tmpString + "]";
            jsonResult["param_item_list"] = tmpString;
            return jsonResult;

        }

        /// <summary>
        /// Lighter page read that keeps only MEDIA_TYPE and FILE_PATH per item. It uses the same
        /// windowing and getAgent choice as GetHrsContentItemList, and each item is placed at the
        /// cursor before its fields are read.
        /// </summary>
        public JsonObject GetUsbContentItemList(int index, int count)
        {
            int nNum = 0;
            int nLastLen = 0;
            int nCount = 0;

            var msgAgent = getAgent();
            nNum = msgAgent.ItemCount;

            if ((index + count) <= nNum)
            {
                nLastLen = index + count;
                nCount = count;
            }
            else
            {
                nLastLen = nNum;
                nCount = nNum - index;
            }

            List<string> list = new List<string?>();

            for (int i = index; i < nLastLen; i++)
            {
                msgAgent.MoveToIndex(i);

                int mediaType = 0;
                msgAgent.GetItemValue("MEDIA_TYPE", ref mediaType);

                string mediaPath = "";
                msgAgent.GetItemValue("FILE_PATH", ref mediaPath);

                JsonObject json = new JsonObject();
                json["MEDIA_TYPE"] = mediaType;
                json["FILE_PATH"] = mediaPath;

                list.Add(json.ToString());
            }
            JsonObject jsonResult = new JsonObject();
            jsonResult["param_index"] = index;
            jsonResult["param_count"] = nCount;
            string tmpString = String.Join(",", list.ToArray());
            tmpString = "[" + tmpString + "]";
            jsonResult["param_item_list"] = tmpString;
            return jsonResult;
        }

        /// <summary>
        /// Asks the current agent which page holds the given content id. An error code gives -1. An
        /// exception leaves the value as it was, which starts as 0, so 0 does not prove success.
        /// </summary>
        public int GetPageIndex(string contentid)
        {
            int pagenumindex = 0;
            try
            {
                var errCode = getAgent().GetPageIndex(contentid, ref pagenumindex);
                if (errCode != ErrorCode.None)
                {
                    MCLogger.E("errorCode error: " + errCode.ToString());
                    pagenumindex = -1;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("get page index exception error: [" + e.Message + "]");
            }
            return pagenumindex;
        }

        /// <summary>
        /// Fetches play data from the browser agent. An error is only logged, and the string
        /// returned is whatever the call left in prepareData, which starts empty.
        /// </summary>
        public string GetPrepareData()
        {
            string prepareData = "";
            var errcode = conAgent.PreparePlayData(ref prepareData);
            if (errcode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errcode.ToString());
            }
            return prepareData;
        }

        /// <summary>
        /// Reports false both for an unselected item and for a failed query on the browser agent.
        /// </summary>
        public bool GetSelectStatus(int index)
        {
            bool select = false;
            var errcode = conAgent.GetSelectState(index, ref select);
            if (errcode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errcode.ToString());
                select = false;
            }
            return select;
        }

        /// <summary>
        /// Reports 0 both for an empty selection and for a failed query.
        /// </summary>
        public int GetSelectCount()
        {
            int count = 0;
            var errcode = conAgent.GetSelectionCount(ref count);
            if (errcode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errcode.ToString());
                count = 0;
            }
            return count;
        }

        /// <summary>
        /// Toggles rather than sets: calling twice on the same index restores the first state.
        /// </summary>
        public void SetItemSelectStatus(int pageindex)
        {
            var errcode = conAgent.ToggleSelect(pageindex);
            if (errcode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errcode.ToString());
            }
        }

        /// <summary>
        /// Selects every browser item whose media type is listed in typeList and returns the sum of
        /// their sizes. For example, three matching items of 100, 200 and 300 bytes return 600. If
        /// a toggle fails on the third, the result is 0 and the loop stops, while the first two
        /// remain selected.
        /// </summary>
        public long SetSelectAllItems(int[] typeList)
        {
            MCLogger.E("");
            // Selection is cleared first because ToggleSelect flips state; an item already
            // selected would otherwise end up deselected and be left out of the total.
            DeSelectAllItems();
            int itemCount = conAgent.ItemCount;
            MCLogger.E($"nItemCount = [{itemCount}]");
            long selectedFileSize = 0L;

            for (int i = 0; i < itemCount; i++)
            {
                // Mediatype and Size describe the item at the cursor, so the cursor must be on
                // item i before both are read.
                conAgent.MoveToIndex(i);
                int mediaType = (int)conAgent.Mediatype;
                MCLogger.E($"Mediatype nValue = [{mediaType}]");

                // typeList holds media types as integers, compared against the enum's int value;
                // types not in the list are skipped and not toggled.
                int searchIndex = Array.IndexOf(typeList, mediaType);
                if (searchIndex == -1)
                {
                    MCLogger.E($"[{mediaType}] need not be selected");
                    continue;
                }

                ulong tmpSize = 0;
                ErrorCode errorCode = conAgent.ToggleSelect(i);
                if (errorCode == ErrorCode.None)
                {
                    tmpSize = conAgent.Size;
                    MCLogger.E($"tmpSize = [{tmpSize}]");
                }
                else
                {
                    selectedFileSize = 0L;
                    break;
                }

                // Size is unsigned, and the sum is kept in a long by cast.
                selectedFileSize += (long)tmpSize;
            }
            MCLogger.E($"selectedFileSize = [{selectedFileSize}]");
            return selectedFileSize;
        }

        /// <summary>
        /// Clears every selection on the browser agent; SetSelectAllItems also calls this before it
        /// selects.
        /// </summary>
        public void DeSelectAllItems()
        {
            var errcode = conAgent.DeSelectAll();
            if (errcode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errcode.ToString());
            }
        }

        /// <summary>
        /// Starts a batch delete on the browser agent and reports progress through the given
        /// callback. The returned handle replaces shareHandle so stopSend can stop this batch.
        /// Failures to start are only logged.
        /// </summary>
        public void DeleteItem(ShareNetCompleteCB cbUpdateProgressBar)
        {
            MCLogger.E("");
            // Navigation is set to Close before the batch starts; Send does the same before its
            // copy.
            conAgent.Navigation = Navigation.Close;
            var shareUserData = new ShareUserDataParam();
            shareUserData.ShareCB = cbUpdateProgressBar;
            var shareParam = new ShareParam();
            shareParam.SourceDevType = DevType.Net;
            var errcode = conAgent.BatchProcess(ProcessorType.Delete, shareParam, shareUserData, ref shareHandle);
            if (errcode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errcode.ToString());
            }
        }

        /// <summary>
        /// Starts a batch copy to dest on the browser agent, with progress through the callback.
        /// dest may be null and is passed as given. As with DeleteItem, the new handle overwrites
        /// shareHandle.
        /// </summary>
        public void Send(ShareNetCompleteCB cbUpdateProgressBar, string? dest)
        {
            MCLogger.E("");
            conAgent.Navigation = Navigation.Close;
            var shareUserData = new ShareUserDataParam();
            shareUserData.ShareCB = cbUpdateProgressBar;
            MCLogger.E("add sendProgressCB");
            var shareParam = new ShareParam();
            shareParam.SourceDevType = DevType.Net;
            shareParam.DestDevPath = dest;
            var errcode = conAgent.BatchProcess(ProcessorType.Copy, shareParam, shareUserData, ref shareHandle);
            if (errcode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errcode.ToString());
            }
        }
        /// <summary>
        /// The integer is cast straight to Navigation with no range check, so any value is stored
        /// as given.
        /// </summary>
        public void SetNavigation(int navi)
        {
            MCLogger.E("navi: " + navi.ToString());
            conAgent.Navigation = (Navigation)navi;
        }

        /// <summary>
        /// Stops the batch held in shareHandle, with stopType cast straight to the service's
        /// StopType. If no batch has started, the zero handle is passed. Errors and exceptions are
        /// only logged.
        /// </summary>
        public void stopSend(int stopType)
        {
            MCLogger.E("stopType: " + stopType.ToString());
            try
            {
                ErrorCode errorCode = conAgent.StopBatchProcessWithType(shareHandle, (Tizen.TV.Multimedia.ContentService.StopType)stopType);
                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("errorCode error: " + errorCode.ToString());
                }
            }
            catch (Exception e)
            {
                MCLogger.E("stop send exception error : [" + e.Message + "] ");
            }
        }

        /// <summary>
        /// Moves the browser cursor to index and reads one named field as a string, returning "" on
        /// an error code. The cursor stays there afterwards, which changes what later cursor-based
        /// reads on this agent see.
        /// </summary>
        public string getItemValue(int index, string value)
        {
            conAgent.MoveToIndex(index);
            string nValue = "";
            var errcode = conAgent.GetItemValue(value, ref nValue);
            if (errcode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errcode.ToString());
                nValue = "";
            }
            return nValue;
        }

        /// <summary>
        /// Fetches one item as JSON from the agent that getAgent picks and parses it into a
        /// JsonObject. An error code returns null. A throw in GetItem or in parsing is logged, and
        /// the method then returns null because jsonObj was never assigned.
        /// </summary>
        public JsonObject GetItem(int indexOfCsf, bool needRefresh = false)
        {
            MCLogger.E($"indexOfCsf: {indexOfCsf}, needRefresh : {needRefresh}");
            string outItemJson = "";
            JsonObject jsonObj = null;
            try
            {
                var errCode = getAgent().GetItem(indexOfCsf, needRefresh, ref outItemJson);
                if (errCode != ErrorCode.None)
                {
                    MCLogger.E("errorCode error");
                    return null;
                }
                MCLogger.E("itemvalue: [" + outItemJson + "] ");
                jsonObj = JsonSerializer.Deserialize<JsonObject>(outItemJson);
            }
            catch (Exception e)
            {
                MCLogger.E("get item exception error : [" + e.Message + "] ");
            }

            return jsonObj;
        }

        /// <summary>
        /// Writes a played count to the music-player list only: it moves that agent's cursor to
        /// index, then sets PlayedCount on that item. Exceptions are logged and not rethrown.
        /// </summary>
        public void SetItemValueForMusic(int index, int value) {
            try {
                conAgentforMP.MoveToIndex(index);
                conAgentforMP.PlayedCount = value;
            }
            catch (Exception e) {
                MCLogger.E("set music item value exception error : [" + e.Message + "] ");
            }
        }
    }// End of class
}
