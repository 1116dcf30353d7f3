/*
 * Prepares thumbnail requests for entries of the view's dataList and handles the result of folder
 * thumbnail lookups. The per-item request methods first check free storage and the index. They
 * then reuse a cached thumbnail if its path matches the requested save path, or remove a cached
 * file stored at a different path. Otherwise they fill a RequestThumbParam and send it either
 * through sealWrap with onthumbnailcb or through the Hrs interop call with hrsThumbnailCB. Folder
 * requests are sent through sealWrap.requestFolderThumb and recorded in foldreqlist.
 * onFolderThumbPathCB reads the JSON result, sets the item's FolderType, and then reuses a saved
 * folder image, requests one from the folder's first item, or only raises ThumbnailDone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;

using TVC = Tizen.TV.Service.Flux.SAF;
using Csf = Tizen.TV.Multimedia.ContentService;

namespace Tizen.TV.Service.MyContents
{
    internal partial class MCContentViewCollection
    {
        /// <summary>
        /// Builds a single music item from the title, url and artist keys of param and appends it
        /// to dataList, creating a one-slot list when none exists, so it lands after any items
        /// already present.
        /// </summary>
        public void setUsbLaunchItem(JsonObject param)
        {            

            MCLogger.E($"param = [{param}]");

            var content = new MCContentModel(0, "", (string)param["title"], MCCommonDefine.ContentItemType.eItemMusic, "", (string)param["url"], 0);
            content.Artist = (string)param["artist"];

            var itemBase = new MCContentBaseModel(0, 0);
            itemBase.ItemData = content;

            itemBase.DataFlag = true;
            if (dataList == null) {
                dataList = new List<object>(1);
            }
            dataList.Add(itemBase);
        }

        /// <summary>
        /// Maps an item type to the content service media type; for example eItem360Photo gives
        /// PHOTO, eItemSCSA gives SCALABLE_VIDEO, and any type not listed keeps the initial ALL.
        /// </summary>
        public Csf.ItemMediaType getMediaType(MCCommonDefine.ContentItemType itemType)
        {
            Csf.ItemMediaType mediaType = Csf.ItemMediaType.ALL;

            switch (itemType) {
                case MCCommonDefine.ContentItemType.eItemVideo:
                case MCCommonDefine.ContentItemType.eItemUHDVideo:
                case MCCommonDefine.ContentItemType.eItem360Video:
                    mediaType = Csf.ItemMediaType.VIDEO;
                    break;

                case MCCommonDefine.ContentItemType.eItemPhoto:
                case MCCommonDefine.ContentItemType.eItem360Photo:
                    mediaType = Csf.ItemMediaType.PHOTO;
                    break;

                case MCCommonDefine.ContentItemType.eItemMusic:
                    mediaType = Csf.ItemMediaType.MUSIC;
                    break;

                case MCCommonDefine.ContentItemType.eItemPvr:
                    mediaType = Csf.ItemMediaType.PVR;
                    break;

                case MCCommonDefine.ContentItemType.eItemSCSA:
                    mediaType = Csf.ItemMediaType.SCALABLE_VIDEO;
                    break;
                default:
                    break;
            }

            return mediaType;
        }

        /// <summary>
        /// Sends one thumbnail request for dataList[indexOfList] through sealWrap, with
        /// onthumbnailcb as the callback; the return value is false on every path, including after
        /// the request is sent.
        /// </summary>
        public bool requestThumbnail(int indexOfList, string savePath, MCCommonDefine.CSFSourceType source)
        {
            MCLogger.E($"savePath: {savePath} index:{indexOfList}, requestType:{requestType}");

            ulong AvailableMemory = MCThumbStorageUtil.GetMyContentsAvailableSpace();
            MCLogger.E("AvailableMemory: " + AvailableMemory.ToString() + "KB");

            // The available space is logged in KB, so 10 * 1024 = 10240 KB; at or below this 10 MB
            // floor nothing is requested or reused.
            if ( AvailableMemory <= 10 * 1024 ) {
                MCLogger.E("AvailableMemory + MyContentsOccupy < 10M, don't save it");
                return false;
            }

            RequestThumbParam request_param = new RequestThumbParam();

            // Rejects a missing list and any index outside 0..Count-1 before the cast below reads
            // the entry.
            if (dataList == null || indexOfList < 0 || indexOfList >= dataList.Count) {
                MCLogger.E("invalid index >= dataList.Capacity");
                return false;
            }

            MCContentBaseModel itemBase = (MCContentBaseModel)dataList[indexOfList];

            if(itemBase == null) {
                MCLogger.E("itemBase is null, return");
                return false;
            }

            MCContentModel item = itemBase.ItemData;
            if (item == null) {
                MCLogger.E("itemData is null, return");
                return false;
            }
            string mediaId = item.ThumbId;
            MCLogger.E("mediaId:" + mediaId);

            var cache_thumb_path = MCThumbStorageUtil.GetTumbnailFile(mediaId, requestType);
            MCLogger.E("cache thumb path:" + cache_thumb_path);

            // A cached thumbnail counts only when the storage index reports it, its path is
            // non-empty, and the file is actually on disk; all three must hold before it is
            // compared with savePath.
            if ( MCThumbStorageUtil.ThumbnailFileExist(mediaId, requestType) &&
                    !string.IsNullOrEmpty(cache_thumb_path) && MCFileHelper.FileExists(cache_thumb_path) ) {
                // When the cache already sits at savePath, the item is marked done and the music
                // player, if present, is notified in place of the browser grid; no new request is
                // sent.
                if (cache_thumb_path.Equals(savePath)) {
                    MCLogger.E("cache thumb exist, to update thumb: " + item.DisplayName);
                    item.ThumbDone = true;
                    item.ThumbnailPath = savePath;

                    if (MCCommonFunction.IsMusicExist()) {
                        MCLogger.E("musicplayer exist, to update music thumbnail");
                        TVC.EventMediator.Trigger("MusicPlayerThumbnailDone", indexOfList);
                    } else { // notify to browser
                        MCLogger.E("browser exist, to update grid item thumbnail");
                        TVC.EventMediator.Trigger("ThumbnailDone", indexOfList);
                    }
                    return false;
                } else {
                    // A cached file at a different path is deleted so the new request writes a
                    // fresh thumbnail to savePath.
                    MCLogger.E("clear the wrong cache");
                    MCThumbStorageUtil.Remove(mediaId, cache_thumb_path, requestType);
                }
            }

            request_param.param_save_path = savePath;
            request_param.param_media_type = (int)getMediaType(item.MediaItemType);
            request_param.param_source_type = (int)source;

            MCLogger.E("request thumbnail ... requestType: [" + requestType + "]");
            // Browser requests use a square BROWSER_THUMB_SIZE; every other requestType asks for
            // eight times THUMB_WIDTH by THUMB_HEIGHT.
            if (requestType == "requestDataForBrowser") {
                request_param.param_thumb_width = MCOSDDefines.BROWSER_THUMB_SIZE;
                request_param.param_thumb_height = MCOSDDefines.BROWSER_THUMB_SIZE;
            } else {
                request_param.param_thumb_width = MCOSDDefines.THUMB_WIDTH*8;
                request_param.param_thumb_height = MCOSDDefines.THUMB_HEIGHT*8;
            }

            request_param.param_orientation = 0;
            request_param.param_used_cache = 0;
            request_param.param_video_frame_count = 1;

            // The list index travels as user data so the callback can find which item the
            // thumbnail belongs to.
            request_param.param_thumb_user_data = indexOfList;

            // USB content uses the file itself (type 1, metadata thumbnail); other sources extract
            // from the item's GetThumbPath (type 0).
            if (source == MCCommonDefine.CSFSourceType.CSF_EX_USB_ID)
            {
                request_param.param_thumb_type = 1; //METADATA_THUMBNAIL
                request_param.param_origin_path = item.FilePath;
            }
            else
            {
                request_param.param_thumb_type = 0; //EXTRACT_THUMBNAIL
                request_param.param_origin_path = item.GetThumbPath;
            }

            request_param.param_mount_type = MCLaunchParamters.GetInstance().MountType;

            sealWrap.requestThumbnail(onthumbnailcb, request_param);

            return false;
        }

        /// <summary>
        /// Performs the same checks, cache handling and parameter setup as requestThumbnail, but
        /// sends the request through Interop.Hrs. It returns true only when HrsRequestThumbnail
        /// reports 0, and false for every early exit or non-zero result.
        /// </summary>
        public bool HrsThumbnailRequest (int indexOfList, string savePath, MCCommonDefine.CSFSourceType source)
        {
            MCLogger.E($"savePath: {savePath} indexOfList:{indexOfList}, requestType:{requestType}");

            ulong AvailableMemory = MCThumbStorageUtil.GetMyContentsAvailableSpace();
            MCLogger.E("AvailableMemory: " + AvailableMemory.ToString() + "KB");

            if ( AvailableMemory <= 10 * 1024 ) {
                MCLogger.E("AvailableMemory + MyContentsOccupy < 10M, not request thumb");
                return false;
            }

            RequestThumbParam request_param = new RequestThumbParam();

            // Only a null list and an index at or past Count are rejected here.
            if (dataList == null || indexOfList >= dataList.Count) {
                MCLogger.E("invalid index >= dataList.Capacity, error");
                return false;
            }

            MCContentBaseModel itemBase = (MCContentBaseModel)dataList[indexOfList];

            if(itemBase == null) {
                MCLogger.E("null itemBase, error return");
                return false;
            }

            MCContentModel item = itemBase.ItemData;
            if (item == null) {
                MCLogger.E("null itemData, error return");
                return false;
            }

            string mediaId = item.ThumbId;
            MCLogger.E("mediaId:" + mediaId);

            var cache_thumb_path = MCThumbStorageUtil.GetTumbnailFile(mediaId, requestType);
            MCLogger.E("cache thumb path:" + cache_thumb_path);

            if ( MCThumbStorageUtil.ThumbnailFileExist(mediaId, requestType) &&
                    !string.IsNullOrEmpty(cache_thumb_path) && MCFileHelper.FileExists(cache_thumb_path) ) {

                if (cache_thumb_path.Equals(savePath)) {
                    MCLogger.E("cache thumb exist, to update thumb: " + item.DisplayName);
                    item.ThumbDone = true;
                    item.ThumbnailPath = savePath;

                    if (MCCommonFunction.IsMusicExist()) {
                        MCLogger.E("musicplayer exist, to update music thumbnail");
                        TVC.EventMediator.Trigger("MusicPlayerThumbnailDone", indexOfList);
                    } else { //notify to browser
                        MCLogger.E("browser exist, to update grid item thumbnail");
                        TVC.EventMediator.Trigger("ThumbnailDone", indexOfList);
                    }
                    return false;
                } else {
                    MCLogger.E("clear the wrong cache");
                    MCThumbStorageUtil.Remove(mediaId, cache_thumb_path, requestType);
                }
            }

            request_param.param_save_path = savePath;
            request_param.param_media_type = (int)getMediaType(item.MediaItemType);
            request_param.param_source_type = (int)source;

            MCLogger.E("request thumbnail ... requestType: [" + requestType + "]");
            if (requestType == "requestDataForBrowser") {
                request_param.param_thumb_width = MCOSDDefines.BROWSER_THUMB_SIZE;
                request_param.param_thumb_height = MCOSDDefines.BROWSER_THUMB_SIZE;
            } else {
                request_param.param_thumb_width = MCOSDDefines.THUMB_WIDTH*8;
                request_param.param_thumb_height = MCOSDDefines.THUMB_HEIGHT*8;
            }

            request_param.param_orientation = 0;
            request_param.param_used_cache = 0;
            request_param.param_video_frame_count = 1;

            request_param.param_thumb_user_data = indexOfList;

            if (source == MCCommonDefine.CSFSourceType.CSF_EX_USB_ID) {
                request_param.param_thumb_type = 1; //METADATA_THUMBNAIL
                request_param.param_origin_path = item.FilePath;
            } else {
                request_param.param_thumb_type = 0; //EXTRACT_THUMBNAIL
                request_param.param_origin_path = item.GetThumbPath;
            }

            request_param.param_mount_type = MCLaunchParamters.GetInstance().MountType;

            // The parameter struct is copied into a block from AllocHGlobal and that pointer goes
            // to the native call; this method does not free the block.
            IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(request_param));
            Marshal.StructureToPtr(request_param, intPtr, false);

            MCLogger.E($"ptr: {intPtr} with param.param_origin_path: {request_param.param_origin_path}, param.param_save_path : {request_param.param_save_path}");

            // Height is passed before width. The index is cast to IntPtr as the last argument,
            // next to the parameter pointer and the callback.
            int res_id = Interop.Hrs.HrsRequestThumbnail(request_param.param_origin_path,  request_param.param_thumb_height, request_param.param_thumb_width, 0, hrsThumbnailCB, intPtr, (IntPtr)indexOfList);

            MCLogger.E("hrs request thumbnail res : "+res_id);
            // Any non-zero result id is treated as a failed request, and false is returned.
            if (res_id != 0) {
                MCLogger.E("request hrs thumbnail error");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requests a folder thumbnail for dataList[index] at the given size and records the
        /// returned handle in foldreqlist. contentType is stored in the contenttype field before
        /// the index is checked, so it is updated even when the method returns early.
        /// </summary>
        public void requestFolderThumbnail(int index, int width, int heigh, MCCommonDefine.CSFSourceType source, string contentType)
        {
            MCLogger.E($"index = [{index}]");
            contenttype = contentType;

            RequestFolderThumbParam param = new RequestFolderThumbParam();
            if (dataList == null || index >= dataList.Count) {
                MCLogger.E("index >= dataList.Capacity");
                return;
            }

            MCContentBaseModel itemBase = (MCContentBaseModel)dataList[index];
            if(itemBase == null) {
                MCLogger.E("itemBase is null, return");
                return;
            }

            MCContentModel item = itemBase.ItemData;
            if (item == null) {
                MCLogger.E("item is null, return");
                return;
            }

            MCLogger.E($"FolderType = [{item.FolderType}]");
            param.param_folder_thumb_content_type = contentType;
            param.param_folder_thumb_target_width = width;
            param.param_folder_thumb_target_height = heigh;
            param.param_folder_thumb_request_num = 1;
            param.param_folder_thumb_path = item.FilePath;
            param.param_folder_thumb_user_data = index;
            Csf.FolderThumbHandle handle = sealWrap.requestFolderThumb(folderthumbnailcb, param);

            // Tracks the request by folder path, content type, a request count of 1, and the
            // handle from sealWrap, appending to foldreqlist and creating the list on first use.
            MCFolderRequestModel model = new MCFolderRequestModel(item.FilePath, contentType, 1, handle);
            if (foldreqlist == null) {
                foldreqlist = new List<object>(1);
            }
            foldreqlist.Add(model);
        }

        /// <summary>
        /// Builds the folder image path as base + "/" + uuid + ".jpg"; for example, uuid "a1" gives
        /// "&lt;base&gt;/a1.jpg".
        /// </summary>
        private string getFolderThumbnailSavePath(string uuid)
        {
            string savePath = "";
            savePath = MCThumbStorageUtil.GetFolderThumbnailBasePath() + "/" + uuid + ".jpg";

            MCLogger.E("savePath = [" + savePath + "]");
            return savePath;
        }

        /// <summary>
        /// Handles a folder thumbnail lookup result encoded as JSON in szData. The item index is
        /// taken from pUserData minus one. The method returns true when the folder was resolved or
        /// a notification or request was issued, and false on a bad index, a missing item, low
        /// storage, or an error code.
        /// </summary>
        private bool onFolderThumbPathCB(IntPtr pUserData, Csf.FolderThumbHandle handle, string szData)
        {
            int folderIndex;

            MCLogger.E("szData:" + szData);

            JsonObject data = JsonNode.Parse((string)szData).AsObject();
            if (null == data) {
                MCLogger.E("data is null");
                return false;
            }

            // pUserData carries index + 1, so a value of 4 gives folder index 3 and a value of 0
            // gives -1, which is rejected as unknown.
            folderIndex = (int)pUserData - 1;
            MCLogger.E("folder index: " + folderIndex.ToString());
            if (folderIndex == -1) {
                MCLogger.E("Can't find folder index");
                return false;
            }

            MCContentBaseModel itemBaseModel = GetItem(folderIndex, false);
            if (GetContentDataList() == null || itemBaseModel == null) {
                MCLogger.E("GridList is null");
                return false;
            }

            // The error code arrives as text and is parsed; only 0 takes the success branch, and
            // anything else marks the folder as having no content.
            int error = MCUtility.GetInstance().intTryParse((string)data["csf_folder_thumbnail_error_code"]?.ToString());
            if (0 == error) {
                MCCommonDefine.FolderType folderType = (MCCommonDefine.FolderType)((int)data["csf_folder_thumbnail_type"]);
                MCLogger.E($"eventcode success folder_thumb_type = [{folderType}]");

                itemBaseModel.ItemData.FolderType = folderType;

                // For a folder that has a thumbnail candidate on a recording-capable device,
                // MCPvrApi decides from the first listed item whether to show it; if it says no,
                // the folder is downgraded to FolderNoContent and the grid is told to redraw.
                if (folderType == MCCommonDefine.FolderType.FolderExistThumbnail) {
                    if (MCGlobal.GetInstance().IsRecordSupport) {
                        if (!MCPvrApi.IsShowFolderthumbnail((string)data["csf_folder_thumbnail_items"][0].ToString())) {
                            itemBaseModel.ItemData.FolderType = MCCommonDefine.FolderType.FolderNoContent;
                            // ThumbnailDone is raised from a new task rather than directly inside
                            // this callback.
                            TVC.ThreadMgr.StartNewTask(() => {
                                TVC.EventMediator.Trigger("ThumbnailDone", folderIndex);
                            });
                            return true;
                        }
                    }

                    ulong AvailableMemory = MCThumbStorageUtil.GetMyContentsAvailableSpace();
                    MCLogger.E("AvailableMemory: " + AvailableMemory.ToString() + "KB");
                    // Low storage ends the callback here after FolderType was already set, and no
                    // ThumbnailDone is raised on this path.
                    if ( AvailableMemory <= 10 * 1024 ) {
                        MCLogger.E("AvailableMemory + MyContentsOccupy < 10M");
                        return false;
                    }

                    RequestThumbParam requestparam = new RequestThumbParam();
                    // The first entry of csf_folder_thumbnail_items is the source file. Its media
                    // type comes from the first entry of csf_folder_thumbnail_itemstype, parsed to
                    // an int and converted.
                    requestparam.param_origin_path = data["csf_folder_thumbnail_items"][0].ToString();
                    MCLogger.E("param_origin_path: " + requestparam.param_origin_path);
                    MCLogger.E("thumbnail itemstype: " + data["csf_folder_thumbnail_itemstype"][0].ToString());
                    requestparam.param_media_type = (int) MCUtility.GetInstance().convertMediaType(MCUtility.GetInstance().intTryParse(data["csf_folder_thumbnail_itemstype"][0].ToString()));

                    string fThumb = getFolderThumbnailSavePath(itemBaseModel.ItemData.ThumbId);
                    requestparam.param_save_path = fThumb;
                    MCLogger.E("fThumb: " + fThumb);

                    // The save path depends only on the item's ThumbId, so a folder image saved
                    // earlier is reused and the item is marked done without a new request.
                    if (MCFileHelper.FileExists(fThumb)) {
                        MCLogger.E($"folder {folderIndex} thumbnail exist, to update");
                        itemBaseModel.ItemData.ThumbDone = true;
                        itemBaseModel.ItemData.ThumbnailPath = fThumb;
                        TVC.ThreadMgr.StartNewTask(() => {
                            TVC.EventMediator.Trigger("ThumbnailDone", folderIndex);
                        });
                        return true;
                    }

                    // Folder images use a fixed 109 by 79 size and the fast-access video source
                    // type. The folder index is passed as user data so onthumbnailcb can route the
                    // result back to this item.
                    requestparam.param_thumb_width = 109;
                    requestparam.param_thumb_height = 79;

                    requestparam.param_source_type = (int)MCCommonDefine.CSFSourceType.CSF_FAST_ACCESS_VIdEO_ID;

                    requestparam.param_video_frame_count = 1;
                    requestparam.param_thumb_user_data = folderIndex;

                    sealWrap.requestThumbnail(onthumbnailcb, requestparam);
                } else if (folderType == MCCommonDefine.FolderType.FolderInFolder || folderType == MCCommonDefine.FolderType.FolderNoContent) {
                    TVC.ThreadMgr.StartNewTask(() => {
                        TVC.EventMediator.Trigger("ThumbnailDone", folderIndex);
                    });
                }
                // Every success branch except the low-storage exit returns true, including when a
                // request was sent and its result is still pending.
                return true;
            } else {
                // On a non-zero error code, the folder is set to FolderNoContent and ThumbnailDone
                // is still raised so the grid redraws it. The method then returns false.
                MCLogger.E("eventcode fail !");
                itemBaseModel.ItemData.FolderType = MCCommonDefine.FolderType.FolderNoContent;
                TVC.ThreadMgr.StartNewTask(() => {
                    TVC.EventMediator.Trigger("ThumbnailDone", folderIndex);
                });
            }

            return false;
        }

    }


}
