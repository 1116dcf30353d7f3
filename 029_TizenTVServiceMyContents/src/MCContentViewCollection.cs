/*
 * Keeps a list of content entries that are filled in lazily for the browser view. dataList holds
 * placeholder MCContentBaseModel entries, and GetItem fills an entry's ItemData the first time it
 * is read, by fetching a JSON record from the sealWrap singleton using the entry's CSF index.
 * getItemFromCsf picks a parser by mount type and then by device type: HRS mounts use
 * getHrsItemValue, DLNA and SmartView use getDlnaItemValue, PTP uses getPtpItemValue, and all
 * other devices use getUsbItemValue. The parsers build an MCContentModel from the JSON fields,
 * derive a thumbnail id, and mark the thumbnail done when a cached file is already stored. The
 * constructor binds the callback delegates held in fields and, only for HRS mounts, creates the
 * HRS thumbnail callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Text.Json.Nodes;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.MyContents;

namespace Tizen.TV.Service.MyContents
{
    internal partial class MCContentViewCollection
    {
        /// <summary>
        /// Singleton assigned in the constructor; getItemFromCsf reads every record through it, so
        /// the constructor must run before GetItem is called.
        /// </summary>
        private MCSealWrap sealWrap;

        private int itemCount;
        /// <summary>
        /// One entry per list position, each cast to MCContentBaseModel when read; while it is
        /// null, GetItem returns null for every index.
        /// </summary>
        private List<object> dataList = null;
        private List<object> groupList = null;

        private List<object> foldreqlist = null;

        private int groupIndex = -1;
        private string sortType;
        private string sourceType;
        private bool isInfolder = false;

        private string thumbnailBase;

        private Timer getSmartView2ndFolerTimer;
        private Timer getSmartViewContentTimer;

        private DataReadyDelegate dataReadyEvent;
        private bool selected;

        private List<string> SmartView2ndFolderId = new List<string>();
        private List<string> SmartView1stFolderId = new List<string>();
        private string smartViewScanPath = "";
        private string smartViewContentType = "";
        private int totalCount = 0;
        private EventType eventType = default(EventType);
        private bool requestListRes = true;
        private int recordingNum = 0;
        private string requestType = "requestDataForBrowser";
        private string contenttype = "";
        /// <summary>
        /// Callback delegates are created once in the constructor and held in fields, so each
        /// instance stays reachable for as long as this collection lives.
        /// </summary>
        private FolderThumbCB folderthumbnailcb;

        // SmartView Device
        private ListCompleteCB smartview2nddepthcb;
        private ListCompleteCB smartview1nddepthcb;

        private ListCompleteCB contentlistparsecb;
        private ListCompleteCB firstdatadonecb;
        private ListCompleteCB smartviewcontentlistcb;
        private RequestThumbnailCB onthumbnailcb;

        private List<object> rootDataList = null;
        public Dictionary<string, MCContentBaseModel> SsRootDict = new Dictionary<string, MCContentBaseModel>();

        private string[] SsRootItems = {"DCIM", "Documents", "Download", "Movies", "Music", "Pictures"};
        /// <summary>
        /// Built from the mount path when the object is created, e.g. a mount path of "/mnt/usb"
        /// gives "/mnt/usb/Internal Storage"; a later change to the mount path does not update it.
        /// </summary>
        public string HiddenFolder = MCLaunchParamters.GetInstance().MountPath + "/Internal Storage";
        private Interop.Hrs.HrsThumbnailCallback hrsThumbnailCB;
        private object hrsLock = new object();

        public MCContentViewCollection()
        {
            MCLogger.E("Construct ContentViewCollection");
            sealWrap = MCSealWrap.GetInstance();
           
            // Each handler method is wrapped once here, so the same delegate instance is reused
            // wherever the field is passed.
            folderthumbnailcb = new FolderThumbCB(onFolderThumbPathCB);
            smartview2nddepthcb = new ListCompleteCB(getSmartView2ndDepthFolderId);
            smartview1nddepthcb = new ListCompleteCB(getSmartView1stDepthFolderId);
            contentlistparsecb = new ListCompleteCB(contentListParse);
            firstdatadonecb = new ListCompleteCB(firstDataDone);
            smartviewcontentlistcb = new ListCompleteCB(onSmartViewContentListParse);
            onthumbnailcb = new RequestThumbnailCB(onThumbnail);


            // Exact, case-sensitive match on the mount type string; for any other mount,
            // hrsThumbnailCB stays null.
            if ("HRS" == MCLaunchParamters.GetInstance().MountType)
            {
                try
                {
                    MCLogger.E("new hrs thumbnail CB");
                    // The lambda passes all nine arguments unchanged to hrsThumbnailRequestCB; if
                    // creating it throws, the error is only logged and the field stays null.
                    hrsThumbnailCB = new Interop.Hrs.HrsThumbnailCallback((error, path, path_len, height, width, data, dataSize, appData, indexInList) =>
                    {
                        hrsThumbnailRequestCB(error, path, path_len, height, width, data, dataSize, appData, indexInList);
                    });
                }
                catch (Exception e)
                {
                    MCLogger.E("get hrs infor : " + e.Message + " ");
                }
            }
        }
        /// <summary>
        /// Returns the entry at indexOfList, filling it first if its DataFlag is false.
        /// getItemFromCsf changes that same object in place, so the returned reference holds the
        /// new ItemData. Returns null when the list is null, the index is out of range, the entry
        /// is null, or anything throws, including exceptions from the parsers.
        /// </summary>
        public MCContentBaseModel GetItem(int indexOfList, bool needRefresh = false)
        {
            MCLogger.I();
            MCContentBaseModel item = null;
            try
            {
                if (dataList == null)
                {
                    MCLogger.E("dataList is null, return");
                    return null;
                }

                if ( indexOfList < 0|| indexOfList >= dataList.Capacity)
                {
                    MCLogger.E("invalid index >= dataList.Capacity, return");
                    return null;
                }

                item = (MCContentBaseModel)dataList[indexOfList];
                if (item == null)
                {
                    MCLogger.E("item is null, return");
                    return null;
                }

                MCLogger.I($"item.DataFlag : {item.DataFlag}");

                // Only the first successful read of an entry fetches data; later calls find
                // DataFlag set and return the cached model. needRefresh only reaches
                // sealWrap.GetItem through this fetch.
                if (!item.DataFlag)
                {
                    MCLogger.I("to get item");
                    getItemFromCsf(indexOfList,needRefresh);   
                }

            }
            catch (Exception e)
            {
                MCLogger.E("new  error: " + e.Message);
                return null;
            }
            return item;
        }
        /// <summary>
        /// Repeats the null and DataFlag checks, so calling it on an entry that is already filled
        /// does nothing.
        /// </summary>
        private void getItemFromCsf(int indexOfList, bool needRefresh = false)
        {
            MCLogger.E($"index: [{indexOfList}]");
            MCContentBaseModel item = (MCContentBaseModel)dataList[indexOfList];
            if (item == null)
            {
                MCLogger.E("item is null, return");
                return;
            }
            if (item.DataFlag == true)
            {
                MCLogger.E("data flag is true, return ");
                return;
            }
            
            // The list position and the CSF index can differ: the record is fetched by
            // item.IndexOfCsf, while the model is built with the list position.
            int csfIndex = item.IndexOfCsf;
            JsonObject res = sealWrap.GetItem(csfIndex, needRefresh);         
            // A null record leaves DataFlag false, so the next GetItem for this index tries the
            // fetch again.
            if ( res == null )
            {
                MCLogger.E("Get null Item , return ");
                return;
            }
            MCLogger.E($" res: {res}");
           
            // For HRS, DataFlag is set before the extra metadata arrives. HrsDataFlag tracks that
            // second stage, and the "GetHrsMetaData" event carries the list index, not the CSF
            // index.
            if ("HRS" == MCLaunchParamters.GetInstance().MountType)
            {
                MCLogger.E("...... check HRS item infor");
                MCContentModel jsonVal = getHrsItemValue(res, indexOfList);
                item.ItemData = jsonVal;
                item.DataFlag = true;

                if (!item.HrsDataFlag)
                {
                    MCLogger.E($"...to get hrs item infor {indexOfList}");
                    Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("GetHrsMetaData", indexOfList);
                }
            }
            else 
            {
                MCContentModel jsonVal;
                // DLNA and SmartView devices share one parser, which takes the item URL and
                // DATE_TAKEN.
                if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType)
                    || MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    jsonVal = getDlnaItemValue(res, indexOfList);
                }
                else if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    jsonVal = getPtpItemValue(res, indexOfList);
                }
                else
                {
                    jsonVal = getUsbItemValue(res, indexOfList);
                }
                item.ItemData = jsonVal;
                item.DataFlag = true;
            }
        }

        /// <summary>
        /// Maps one DLNA or SmartView JSON record to a model. It returns null for any media type
        /// other than folder, up folder, or the photo-to-UHD-video range.
        /// </summary>
        private MCContentModel getDlnaItemValue(JsonObject jd, int index)
        {
            MCLogger.E();

            MCContentModel data = null;

            JsonObject jsonItem = jd;
            // MEDIA_TYPE must be present and numeric; if the cast throws, the exception reaches
            // GetItem's catch and the entry stays unfilled.
            MCCommonDefine.ContentItemType type = MCUtility.GetInstance().convertMediaType((int)jsonItem["MEDIA_TYPE"]);
            MCLogger.E($"item : [{jsonItem}], type = [{type}]");
            if (type == MCCommonDefine.ContentItemType.eItemFolder)
            {
                // Folders get no URL, a date of 0 and an empty thumbnail id, so no thumbnail cache
                // lookup is made for them.
                data = new MCContentModel(index, (string)jsonItem["DISPLAY_NAME"], (string)jsonItem["TITLE"], type, (string)jsonItem["ID_CSF"], "", 0, "", MCCommonDefine.FolderType.Default);
            }
            else if (type == MCCommonDefine.ContentItemType.eItemUpFolder)
            {
                // The up-folder entry uses the localized label as both display name and title, and
                // has an empty content id.
                data = new MCContentModel(index, TextResources.TextResources.Resources.SID_UPPER_FOLDER, TextResources.TextResources.Resources.SID_UPPER_FOLDER, type, "", "", 0, "", MCCommonDefine.FolderType.Default);
            }
            else if (type >= MCCommonDefine.ContentItemType.eItemPhoto && type <= MCCommonDefine.ContentItemType.eItemUHDVideo)
            {
                long modifyDate = 0;
                // DATE_TAKEN becomes whole seconds since 1970-01-01 with no time zone adjustment,
                // e.g. "1970-01-02 00:00:00" gives 86400. An empty string or a parse failure gives
                // 0.
                string date = jsonItem["DATE_TAKEN"].ToString();
                MCLogger.E("video/photo/music/pvr DATE_TAKEN = [" + date + "]");
                if (!String.IsNullOrEmpty(date))
                {
                    try
                    {
                        DateTime modifyData = Convert.ToDateTime(date);
                        MCLogger.E($"modifyData = [{modifyData}]");
                        DateTime beginTime = new DateTime(1970,1,1);

                        TimeSpan ts = new TimeSpan(modifyData.Ticks - beginTime.Ticks);
                        MCLogger.E($"ts = [{ts}]");

                        modifyDate = (long)ts.TotalSeconds;
                    }
                    catch(Exception f)
                    {
                        MCLogger.E("modifyData error : [" + f.Message + "]");
                        modifyDate = 0;
                    }
                }

                MCLogger.E($"modifyDate = [{modifyDate}]");

                //get Thumb ID

                StringBuilder sb = new StringBuilder();
                string modifydatestring = "";
                long modifydatei = 0;
                if (jsonItem["MODIFIED_TIME"] != null)
                {
                    modifydatei = MCUtility.GetInstance().longTryParse(jsonItem["MODIFIED_TIME"]?.ToString());
                    MCLogger.E($"MODIFIED_TIME: {modifydatei}");
                    modifydatestring = modifydatei.ToString();
                }

                string sizestring = "";
                long thumbsizei = 0;
                if (jsonItem["SIZE"] != null)
                {
                    thumbsizei = MCUtility.GetInstance().longTryParse(jsonItem["SIZE"]?.ToString());
                    MCLogger.E($"SIZE: {thumbsizei}");
                    sizestring = thumbsizei.ToString();
                }

                // Thumbnail id is ID_CSF + "_" + MODIFIED_TIME + SIZE with no separator between
                // the last two, e.g. id "abc", time 1600 and size 2048 give "abc_16002048".
                // Missing fields add nothing, e.g. "abc_".
                sb.Append((string)jsonItem["ID_CSF"]).Append("_").Append(modifydatestring).Append(sizestring);

                MCLogger.E("thumbId: [" + sb.ToString() + "]");
                // END Thumb ID

                data = new MCContentModel(index, (string)jsonItem["DISPLAY_NAME"], (string)jsonItem["TITLE"], type, (string)jsonItem["ID_CSF"], (string)jsonItem["URL"], modifyDate, sb.ToString(), MCCommonDefine.FolderType.Default);
                MCLogger.E("video  data.ContentId: [" + data.ContentId + "]");

                // When music exists, the thumbnail is looked up under the music player namespace,
                // and only the storage index is checked. The browser branch also confirms that the
                // file is really on disk.
                if (MCCommonFunction.IsMusicExist())
                {
                    MCLogger.E("music exist, check thumbnail exist or not");
                    if (MCThumbStorageUtil.ThumbnailFileExist(sb.ToString(), "requestDataForMusicplayer"))
                    {
                        data.ThumbDone = true;
                        data.ThumbnailPath = MCThumbStorageUtil.GetTumbnailFile(sb.ToString(), "requestDataForMusicplayer");
                        MCLogger.E("music thumb exist");
                    }
                }
                else
                {
                    MCLogger.E("browser exist, check thumbnail exist or not");
                    if (MCThumbStorageUtil.ThumbnailFileExist(sb.ToString(), "requestDataForBrowser") && MCFileHelper.FileExists(MCThumbStorageUtil.GetTumbnailFile(sb.ToString(), "requestDataForBrowser")))
                    {
                        data.ThumbDone = true;
                        data.ThumbnailPath = MCThumbStorageUtil.GetTumbnailFile(sb.ToString(), "requestDataForBrowser");
                        MCLogger.E("browser thumb exist");
                    }
                }
                MCLogger.E("video data.ThumbnailPath: [" + data.ThumbnailPath + "]");

                // UHD video gets size and dimensions here but no duration; only 360 video and
                // plain video read DURATION.
                if (type == MCCommonDefine.ContentItemType.eItemPhoto || type == MCCommonDefine.ContentItemType.eItem360Photo || type == MCCommonDefine.ContentItemType.eItem360Video || type == MCCommonDefine.ContentItemType.eItemVideo || type == MCCommonDefine.ContentItemType.eItemUHDVideo) //don't contain upfolder
                {
                    if (type == MCCommonDefine.ContentItemType.eItem360Video || type == MCCommonDefine.ContentItemType.eItemVideo)
                    {
                        data.Duration = MCUtility.GetInstance().longTryParse(jsonItem["DURATION"].ToString());
                    }
                    data.Format = (string)jsonItem["FORMAT"];
                    // Available is true when PLAYED_COUNT parses to 0 or more.
                    data.Available = MCUtility.GetInstance().intTryParse(jsonItem["PLAYED_COUNT"].ToString()) >= 0;
                    data.Size = MCUtility.GetInstance().longTryParse(jsonItem["SIZE"]?.ToString());
                    data.Width = MCUtility.GetInstance().intTryParse(jsonItem["WIDTH"].ToString());
                    data.Height = MCUtility.GetInstance().intTryParse(jsonItem["HEIGHT"].ToString());
                    data.GetThumbPath = (string)jsonItem["THUMBNAIL_PATH"];
                    if (type == MCCommonDefine.ContentItemType.eItem360Photo || type == MCCommonDefine.ContentItemType.eItem360Video)
                    {
                        // Stitch type is read only for the two 360 types.
                        data.StitchType = MCUtility.GetInstance().intTryParse(jsonItem["STITCH_TYPE"].ToString());
                    }
                }
                else if (type == MCCommonDefine.ContentItemType.eItemMusic)
                {
                    // Lastsaved takes the parsed MODIFIED_TIME value, which is 0 when the field is
                    // absent.
                    data.Lastsaved = modifydatei;
                    data.Drm = (bool)jsonItem["IS_DRM"];
                    data.Duration = MCUtility.GetInstance().longTryParse(jsonItem["DURATION"].ToString());
                    data.Format = (string)jsonItem["FORMAT"];
                    data.Available = MCUtility.GetInstance().intTryParse(jsonItem["PLAYED_COUNT"].ToString()) >= 0;
                    data.Size = MCUtility.GetInstance().longTryParse(jsonItem["SIZE"]?.ToString());
                    data.Album = (string)jsonItem["ALBUM"];
                    data.Artist = (string)jsonItem["ARTIST"];
                    data.Genre = (string)jsonItem["GENRE"];
                    data.GetThumbPath = (string)jsonItem["THUMBNAIL_PATH"];
                }
            }
           
            
            return data;
        }

        /// <summary>
        /// Maps one PTP JSON record to a model. Unlike the DLNA parser, it uses FILE_PATH instead
        /// of URL and MODIFIED_TIME instead of DATE_TAKEN as the item date, and it also gives
        /// folders a thumbnail id.
        /// </summary>
        private MCContentModel getPtpItemValue(JsonObject jd, int index)
        {
            MCLogger.E();
            JsonObject jsonItem = null;
            MCContentModel data = null;
            int currentindex = index;
            jsonItem = jd;
            MCCommonDefine.ContentItemType type = MCUtility.GetInstance().convertMediaType((int)jsonItem["MEDIA_TYPE"]);
            MCLogger.E($"item : [{jsonItem}], type: [{type}]");

            // Covers every type from eItemPhoto through eItemFolder except eItemPvr, again relying
            // on enum order; up folders are handled below.
            if (type >= MCCommonDefine.ContentItemType.eItemPhoto && type <= MCCommonDefine.ContentItemType.eItemFolder && type != MCCommonDefine.ContentItemType.eItemPvr)
            {
                //get Thumb ID
                string modifydatestring = "";
                long modifydatei = 0;
                if (jsonItem["MODIFIED_TIME"] != null)
                {
                    modifydatei = MCUtility.GetInstance().longTryParse(jsonItem["MODIFIED_TIME"]?.ToString());
                    MCLogger.E($"MODIFIED_TIME: {modifydatei}");
                    modifydatestring = modifydatei.ToString();
                }

                string sizestring = "";
                long thumbsizei = 0;
                if (jsonItem["SIZE"] != null)
                {
                    thumbsizei = MCUtility.GetInstance().longTryParse(jsonItem["SIZE"]?.ToString());
                    MCLogger.E($"SIZE: {thumbsizei}");
                    sizestring = thumbsizei.ToString();
                }

                StringBuilder sb = new StringBuilder();
                sb.Append((string)jsonItem["ID_CSF"]).Append("_").Append(modifydatestring).Append(sizestring);

                MCLogger.E("thumbId: [" + sb.ToString() + "]");
                // END Thumb ID

                data = new MCContentModel(currentindex, (string)jsonItem["DISPLAY_NAME"], (string)jsonItem["TITLE"], type, (string)jsonItem["ID_CSF"], (string)jsonItem["FILE_PATH"], modifydatei, sb.ToString(), MCCommonDefine.FolderType.Default);

                // Folders skip the cache lookup. Other types are checked only under the browser
                // namespace, and the stored file must exist.
                if (type != MCCommonDefine.ContentItemType.eItemFolder)
                {
                    if (MCThumbStorageUtil.ThumbnailFileExist(sb.ToString(), "requestDataForBrowser") && MCFileHelper.FileExists(MCThumbStorageUtil.GetTumbnailFile(sb.ToString(), "requestDataForBrowser")))
                    {
                        data.ThumbDone = true;
                        data.ThumbnailPath = MCThumbStorageUtil.GetTumbnailFile(sb.ToString(), "requestDataForBrowser");
                    }
                }

                // The UHD video branch below sets only Available; duration, format, size and
                // dimensions keep their defaults.
                if (type == MCCommonDefine.ContentItemType.eItemPhoto || type == MCCommonDefine.ContentItemType.eItem360Photo || type == MCCommonDefine.ContentItemType.eItem360Video || type == MCCommonDefine.ContentItemType.eItemVideo) //don't contain upfolder
                {
                    if (type == MCCommonDefine.ContentItemType.eItem360Video || type == MCCommonDefine.ContentItemType.eItemVideo)
                    {
                        data.Duration = MCUtility.GetInstance().longTryParse(jsonItem["DURATION"].ToString());
                    }
                    MCLogger.E("eItemPhoto||eItem360Photo||eItem360Video||eItemVideo");
                    data.Format = (string)jsonItem["FORMAT"];
                    data.Available = MCUtility.GetInstance().intTryParse(jsonItem["PLAYED_COUNT"].ToString()) >= 0;
                    data.Size = MCUtility.GetInstance().longTryParse(jsonItem["SIZE"]?.ToString());
                    data.Width = MCUtility.GetInstance().intTryParse(jsonItem["WIDTH"].ToString());
                    data.Height = MCUtility.GetInstance().intTryParse(jsonItem["HEIGHT"].ToString());
                    data.GetThumbPath = (string)jsonItem["THUMBNAIL_PATH"];
                    if (type == MCCommonDefine.ContentItemType.eItem360Photo || type == MCCommonDefine.ContentItemType.eItem360Video)
                    {
                        data.StitchType = MCUtility.GetInstance().intTryParse(jsonItem["STITCH_TYPE"].ToString());
                    }
                }
                else if (type == MCCommonDefine.ContentItemType.eItemUHDVideo)
                {
                    MCLogger.E($"eItemUHDVideo type item: [{jsonItem}]");
                    // Same rule as above: PLAYED_COUNT must parse to 0 or more for the item to
                    // count as playable.
                    bool playAvailable = MCUtility.GetInstance().intTryParse(jsonItem["PLAYED_COUNT"].ToString()) >= 0;
                    data.Available = playAvailable;
                    MCLogger.E($"eItemUHDVideo data.IsPlayAvailable = [{playAvailable}]");
                }
            }
            else if (type == MCCommonDefine.ContentItemType.eItemUpFolder)
            {
                // Up folders get the localized label and no id, path or date, as in the DLNA
                // parser.
                data = new MCContentModel(currentindex, TextResources.TextResources.Resources.SID_UPPER_FOLDER, TextResources.TextResources.Resources.SID_UPPER_FOLDER, type, "", "", 0, "", MCCommonDefine.FolderType.Default);
            }
            // data stays null for PVR and any type outside the ranges above, and the caller stores
            // that null as ItemData.
            if (data != null)
            {
                MCLogger.E("return data ContentId: [" + data.ContentId + "]");
            }
            return data;
        }
    }
} 
