/*
 * Handles the list requests that fill this collection, plus one native thumbnail-write callback.
 * requestFirstData starts a content-service list request and hands the result to firstDataDone.
 * That callback looks for a root folder titled "DCIM": if one is found it raises EnterPtpFolder,
 * and if not it loads the root items and then calls setDataReady. SmartView browsing works in two
 * depths. The first depth is requested once and cached in SmartView1stFolderId as alternating
 * title and id entries; a timer then picks a folder by content type and requests its second depth.
 * sortType, sourceType, smartViewScanPath and smartViewContentType carry request settings from the
 * request methods to the later callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.Applications;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.Settings;
using Tizen.Multimedia.Remoting;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.MyContents
{
    internal partial class MCContentViewCollection
    {
        ///////////////////////////////////////////////
        /// update hrs thumb
        ///////////////////////////////////////////////
        private void writeHrsThumb(IntPtr buffer, string originPath, int size, IntPtr appData, IntPtr indexInList)
        {
            // Everything in the body runs under hrsLock, so concurrent thumbnail callbacks write
            // files and raise events one at a time.
            MCLogger.E(" lock ");
            lock (hrsLock)
            {
                MCLogger.E("appData: " + appData + ", originPath: " + originPath);
                RequestThumbParam thumbParam = new RequestThumbParam();
                // appData points to a native RequestThumbParam; the save path for the image bytes
                // is read from it.
                thumbParam = (RequestThumbParam)Marshal.PtrToStructure(appData, typeof(RequestThumbParam));
                string savePath = thumbParam.param_save_path;
                MCLogger.E("savePath: " + savePath);
                MCLogger.E("thumbParam param_source_type: " + thumbParam.param_source_type);
                if (string.IsNullOrEmpty(originPath)){
                    MCLogger.E("null originPath, return");
                    return;
                }
                int idx = originPath.LastIndexOf("/");
                MCLogger.E("idx: " + idx);

                if (idx < 0)
                {
                    MCLogger.E("invalid idx, return");
                    return;
                }
                // Keeps only the directory part of the source path, so "/DCIM/a.jpg" gives
                // "/DCIM".
                string originPathInFile = originPath.Substring(0, idx);
                MCLogger.E("file in path: " + originPathInFile);

                MCLogger.E("CurrentPath: " + MCGlobal.GetInstance().CurrentPath);
                string wholePath = MCGlobal.GetInstance().CurrentPath;
                string mappingPath = "";
                // The browse path carries an "/Internal Storage" prefix that the media paths lack,
                // so it is removed before comparing; "/Internal Storage/DCIM" becomes "/DCIM".
                if (wholePath != "")
                {
                    mappingPath = wholePath.Replace("/Internal Storage", "");
                }
                MCLogger.E("mappingPath: " + mappingPath);

                //check originPath in different folder
                if (!originPathInFile.Equals(mappingPath))
                {
                    MCLogger.E("not current path thumb, return");
                    return;
                }

                ThumbnailResult result = new ThumbnailResult();
                MCLogger.E("to check ");
                result.Save_path = new List<String>();

                result.Save_path.Add(thumbParam.param_save_path);
                MCLogger.E("to set user data");
                // indexInList is a pointer-sized value that carries the item index, so it is cast
                // straight to int rather than dereferenced.
                result.UserData = (int)(IntPtr)indexInList;
                bool writeRes = false;
                MCLogger.E(" to write :  " + indexInList + ", buffer : " + buffer);
                writeRes = MCThumbStorageUtil.ImageWrite(buffer, size, savePath);
                MCLogger.E("writeRes: " + writeRes);
                // The event is raised whether or not the write succeeded, and RES tells listeners
                // which; INDEX lets them find the matching item.
                JsonObject jsonObject = new JsonObject();
                jsonObject["SAVEPATH"] = savePath;
                jsonObject["INDEX"] = (int)indexInList;
                jsonObject["RES"] = writeRes;

                EventMediator.Trigger("UpdateHrsThumbnail", jsonObject);
            }
        }

        /*********** SmartView ***********/
        public void clearSmartViewData()
        {
            MCLogger.I("");

            // Emptying the first-depth cache makes the next requestSmartViewData fetch the
            // top-level SmartView folders again.
            SmartView1stFolderId.Clear();
        }

        public void Clear()
        {
            MCLogger.E("clear all data");
            // Both lists are set to null, not just emptied; getPtpRootContents rebuilds dataList
            // when it finds it null.
            if (dataList != null)
            {
                dataList.Clear();
                dataList = null;
            }
            if (groupList != null)
            {
                groupList.Clear();
                groupList = null;
            }
        }

        public bool requestFirstData(MCRequestOption requestOption)
        {
            MCLogger.E("");
            // These fields are read later by the callbacks to build page styles, so they must be
            // set before the request is sent.
            sortType = requestOption.param_sort_category;
            sourceType = requestOption.param_source_name;
            MCThumbStorageUtil.AddFileRemoveEventCallback(thumbnailFileRemove, "requestDataForBrowser");

            // Any earlier content-service connection is dropped before the new list request
            // starts.
            sealWrap.DisconnectCsf();
            MCPhotoController.writeVconfForPhotoPlayer(requestOption);
            // The return value only reports whether the request was sent; the list itself reaches
            // firstDataDone later.
            return sealWrap.requestList(requestOption, firstDataDone);
        }

        bool firstDataDone(IntPtr pUserData, AgentHandle agent, EventType eventtype, int nHandle, String szData)
        {
            MCLogger.E("resultEvent:" + eventtype.ToString());
            switch (eventtype)
            {
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_SUCCESS:
                    {
                        // A non-null id means a "DCIM" folder exists at the root, and the view
                        // opens it directly instead of showing the root.
                        string ptpFolderContentId = getDCIMFolder();
                        if (ptpFolderContentId == null)
                        {
                            MCLogger.E(" firstDataDone not find id");
                            getPtpRootContents();
                            bool partialEvent = false;
                            // A non-zero nHandle marks this success as a partial result, and that
                            // flag is passed on to setDataReady.
                            partialEvent = (nHandle == 0) ? false : true;
                            MCLogger.E($"ptp partialEvent: {partialEvent}");

                            // The task body only logs; the follow-up action does the real work,
                            // setDataReady or the event, once the task completes.
                            ThreadMgr.StartNewTask(()=>
                            {
                                MCLogger.E("firstDataDone  getPtpRootContents finish");
                            },(t)=>
                            {
                                MCLogger.E("firstDataDone finish thread id:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId);
                                setDataReady(eventtype, partialEvent, requestType);
                            },true);
                        }
                        else
                        {
                            ThreadMgr.StartNewTask(()=>
                            {
                                MCLogger.E("finish");
                            },(t)=>
                            {
                                MCLogger.E("finish thread id:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId);
                                //enter internal ptp storage
                                EventMediator.Trigger("EnterPtpFolder", ptpFolderContentId);
                            },true);
                        }
                        break;
                    }
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_FAIL:
                    {
                        ThreadMgr.StartNewTask(()=>
                        {
                            MCLogger.E("fail finish");
                        },(t)=>
                        {
                            MCLogger.E("finish thread id:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId);
                            setDataReady(EventType.SEF_CSF_EVENT_REQUEST_LIST_FAIL, false, requestType);
                        },true);
                        break;
                    }
            }
            // Returns true for every event type, including ones not handled here.
            return true;
        }
        /*****************************/

        private void getPtpRootContents()
        {
            MCLogger.E("getPtp Root Contents");
            PageParam pageParam = new PageParam();
            // The page layout is 8 columns by 2 rows, with no padding, group -1 and ascending item
            // index; getDCIMFolder uses the same layout.
            pageParam.Mask = getPageStylebyCategory(sortType);
            pageParam.Column = 8;
            pageParam.Row = 2;
            pageParam.NeedPadding = false;
            pageParam.GroupIndex = -1;
            pageParam.Order = PageOrder.FLUX_PAGE_ORDER_ITEM_INDEX_INC;
            
            try
            {
                sealWrap.SetPageStyle(pageParam);
                int totalCount = sealWrap.GetItemCount();
                MCLogger.I("totalCount: " + totalCount);

                if (dataList == null)
                {
                    // The list is only created when missing, with capacity for every item, and
                    // getItemList then reads all items from 0 to totalCount.
                    dataList = new List<object>(totalCount);
                }
                getItemList(0, totalCount);
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so a failed load leaves dataList as it was and
                // the caller still signals data ready.
                MCLogger.E("getItems error: " + e.Message);
            }
        }

        private string getDCIMFolder()
        {
            //Fist depth root
            PageParam pageParam = new PageParam();
            pageParam.Mask = getPageStylebyCategory(sortType);
            pageParam.Column = 8;
            pageParam.Row = 2;
            pageParam.NeedPadding = false;
            pageParam.GroupIndex = -1;
            pageParam.Order = PageOrder.FLUX_PAGE_ORDER_ITEM_INDEX_INC;
            
            try
            {
                sealWrap.SetPageStyle(pageParam);
                int totalCount = sealWrap.GetItemCount();

                // The whole root level is read in one call, and the result is searched by display
                // name.
                JsonObject content_list = sealWrap.GetContentItemList(0, totalCount);
                MCLogger.E("JsonItems:" + content_list);
                if (content_list != null)
                {
                    // param_count bounds the loop below; an index past the parsed array throws, is
                    // caught below, and leads to a null return.
                    int realCont = (int)content_list["param_count"];
                    string ptpItemStr = "";
                    JsonObject ptpItemObject = null;
                    JsonArray ptpItemArray = null;
                    if (content_list["param_item_list"] != null)
                    {
                        ptpItemStr = content_list["param_item_list"].ToString();
                    }
                    MCLogger.E($"realCont: {realCont}");
                    // param_item_list is turned back into a string and parsed again; if it is
                    // missing, parsing "" throws and the method returns null.
                    ptpItemArray =  JsonArray.Parse(ptpItemStr).AsArray();
                    MCLogger.E($"ptpItemArray: {ptpItemArray}");
                    if(ptpItemArray != null)
                    {
                        for (int i = 0; i < realCont; i++)
                        {
                            if(ptpItemArray[i] != null)
                            {                            
                                ptpItemObject = JsonArray.Parse(ptpItemArray[i].ToString()).AsObject();
                                MCLogger.E($"ptp item {i}: {ptpItemObject}");

                                if(ptpItemObject == null){
                                    return "";
                                }
                                // The first item named exactly "DCIM" wins, and its ID_CSF value
                                // is returned as the folder id.
                                if((string)ptpItemObject["DISPLAY_NAME"] == "DCIM")
                                {
                                    string contentid = (string)ptpItemObject["ID_CSF"];
                                    MCLogger.E("get DCIM contentid: " + contentid);
                                    return contentid;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MCLogger.E("getItems error: " + e.Message);
            }

            // Null means no DCIM folder was found or reading failed; firstDataDone then loads the
            // root contents.
            return null;
        }


        public bool requestSmartViewData(MCRequestOption options, string type)
        {
            MCLogger.E($"type: [{type}], param_scan_path : [{options.param_scan_path}]");
            // Timers from an earlier SmartView request are disposed so that their callbacks cannot
            // start a stale second-depth request.
            if (getSmartView2ndFolerTimer != null)
            {
                getSmartView2ndFolerTimer.Dispose();
                getSmartView2ndFolerTimer = null;
            }
            if (getSmartViewContentTimer != null)
            {
                getSmartViewContentTimer.Dispose();
                getSmartViewContentTimer = null;
            }

            SmartView2ndFolderId.Clear();
            // Scan path and content type are stored because the timer callback builds its own
            // request from them.
            smartViewScanPath = options.param_scan_path;
            smartViewContentType = options.param_content_type;

            MCLogger.E($"self.SmartView1stFolderId.length: [{SmartView1stFolderId.Count}]");

            if (SmartView1stFolderId.Count > 0)
            {
                string findid = "";
                // The cache holds pairs, title at even indexes and id at the next one; for
                // ["Photos","id1","Music","id2"] and type "Music", findid becomes "id2", and if a
                // title repeats, the last match wins.
                for (int i = 0; i < SmartView1stFolderId.Count; i += 2)
                {
                    if (type == SmartView1stFolderId[i])
                    {
                        findid = SmartView1stFolderId[i + 1];
                        MCLogger.E("content base collection requestSmartViewDataList Finde folder");
                    }
                }

                if (findid == "")
                {
                    // If no folder matches the requested type, failure is reported and false is
                    // returned without any request being sent.
                    options.param_scan_path = "";
                    MCLogger.E("csf requestList  requestSmartViewDataList fail,  display no data");
                    requestSmartViewDataFail();
                    return false;
                }

                // With the cache filled, the first-depth request is skipped and the matching
                // folder's second depth is requested at once.
                options.param_folder_id = findid;

                sortType = options.param_sort_category;
                sourceType = options.param_source_name;
                MCLogger.E($": scanPath: [{options.param_scan_path}] contentType: [{options.param_content_type}]" +
                           $" sortType: [{options.param_sort_category}]");
                MCLogger.E("getSmartView2ndDepthFolder");
                if (!sealWrap.requestSmartViewList(options, smartview2nddepthcb))
                {
                    requestSmartViewDataFail();
                    MCLogger.E("csf requestList  getSmartView2ndDepthFolderId fail,  display no data");
                }
            }
            else
            {
                MCLogger.E("getSmartView1stDepthFolder");
                sortType = options.param_sort_category;
                sourceType = options.param_source_name;
                MCLogger.E($": scanPath: [{options.param_scan_path}] contentType: [{options.param_content_type}]" +
                           $" sortType: [{options.param_sort_category}]");
                sealWrap.DisconnectCsf();
                // The first depth is requested only when the cache is empty; its result arrives in
                // getSmartView1stDepthFolderId.
                if (!sealWrap.requestSmartViewList(options, getSmartView1stDepthFolderId))
                {
                    requestSmartViewDataFail();
                    MCLogger.E("getSmartView1stDepthFolder fail,  display no data");
                }
            }
            // Returns true even when the list request failed; in that case the failure has already
            // been reported through requestSmartViewDataFail.
            return true;
        }


        public bool getSmartView1stDepthFolderId(IntPtr pUserData, AgentHandle agent, EventType eventtype, int nHandle, String szData)
        {
            MCLogger.E("eventType:" + eventtype.ToString());

            switch (eventtype)
            {
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_SUCCESS:
                    MCLogger.E("SEF_CSF_EVENT_REQUEST_LIST_SUCCESS ");
                    MCLogger.E("self.SmartView1stFolderId.length:" + SmartView1stFolderId.Count);

                    // Items are read only while the cache is empty, so another success event does
                    // not append duplicate pairs.
                    if (SmartView1stFolderId.Count == 0)
                    {
                        MCLogger.E("self.SmartView1stFolderId.length === 0");

                        getSmartView1stItems();
                    }
                    break;
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_FAIL:
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_CANCEL:
                    requestSmartViewDataFail();
                    // Fail and cancel both report failure and return false; other event types
                    // return true.
                    return false;
                default:
                    break;
            }
            return true;
        }

        public bool getSmartView1stItems()
        {
            PageParam pageParam = new PageParam();
            pageParam.Mask = getPageStylebyCategory(sortType);
            pageParam.Column = 8;
            pageParam.Row = 2;
            pageParam.NeedPadding = false;
            // Unlike the root reads above, this page style uses the current groupIndex field
            // rather than -1.
            pageParam.GroupIndex = groupIndex;
            pageParam.Order = PageOrder.FLUX_PAGE_ORDER_ITEM_INDEX_INC;
            sealWrap.SetPageStyle(pageParam);

            int totalCount = sealWrap.GetItemCount();
            itemCount = totalCount;
            MCLogger.E("getSmartView1stItems total item count:" + totalCount.ToString());

            // itemCount is overwritten here, and each item adds its title and then its id, which
            // keeps the pair order that the lookups expect.
            for (int step = 0; step < itemCount; step++)
            {
                string contentid = getItemValue(step, "ID_CSF");
                string folderName = getItemValue(step, "TITLE");
                MCLogger.E($"folderName: {folderName}");
                MCLogger.E($"contentid: {contentid}");
                SmartView1stFolderId.Add(folderName);
                SmartView1stFolderId.Add(contentid);

            }

            if (getSmartView2ndFolerTimer != null)
            {
                getSmartView2ndFolerTimer.Dispose();
                getSmartView2ndFolerTimer = null;
            }
            // A due time of 0 runs onGetSmartView2ndFolerTimeOut right away on a thread-pool
            // thread; that callback disposes the timer, so the 1000 ms period does not normally
            // repeat.
            getSmartView2ndFolerTimer = new global::System.Threading.Timer(new global::System.Threading.TimerCallback(onGetSmartView2ndFolerTimeOut), this, 0, 1000);
            MCLogger.E("get SmartView 1st Items id finish");
            
            return true;
        }

        public string getItemValue(int index, string field)
        {
            // Reads one field of the item at index from the page set by the last SetPageStyle
            // call.
            return sealWrap.getItemValue(index, field);
        }

        public void onGetSmartView2ndFolerTimeOut(object obj)
        {
            MCLogger.E("");
            // The timer is disposed first, so the second-depth request is made once per
            // first-depth load.
            if (getSmartView2ndFolerTimer != null)
            {
                getSmartView2ndFolerTimer.Dispose();
                getSmartView2ndFolerTimer = null;
            }
            string findid = "";
            string find = "";
            // The stored content type picks the top-level folder title: CONTENT-IMAGE gives
            // "Photos", CONTENT-MUSIC gives "Music", and any other value gives "Videos".
            if (smartViewContentType.Equals("CONTENT-IMAGE"))
            {
                find = "Photos";
            }
            else if (smartViewContentType.Equals("CONTENT-MUSIC"))
            {
                find = "Music";
            }
            else
            {
                find = "Videos";
            }

            for (int step = 0; step < SmartView1stFolderId.Count; step += 2)
            {
                MCLogger.E("SmartView1stFolderId " + SmartView1stFolderId[step]);
                // Same pair scan as in requestSmartViewData: an even index holds the title and the
                // next index holds its id.
                if (find == SmartView1stFolderId[step])
                {
                    findid = SmartView1stFolderId[step + 1];

                }
            }
            if (findid == "")
            {
                MCLogger.E("csf requestList fail,  display no data");
                requestSmartViewDataFail();
            }
            else
            {
                // The request is built fresh: DLNA source, folder category, the chosen folder id,
                // and the scan path and content type saved by requestSmartViewData.
                MCRequestOption options = new MCRequestOption();
                options.param_source_name = "SOURCE_DLNA";
                options.param_scan_path = smartViewScanPath;
                options.param_content_type = smartViewContentType;
                options.param_sort_category = "CATEGORY-FOLDER";
                options.param_prepare_data = "test";
                options.param_folder_id = findid;
                options.param_type = "requestDataForBrowser";
                if (!sealWrap.requestSmartViewList(options, smartview2nddepthcb))
                {
                    requestSmartViewDataFail();
                    MCLogger.E("csf requestList fail,  display no data");
                }
            }

        }
        public bool getSmartView2ndDepthFolderId(IntPtr pUserData, AgentHandle agent, EventType eventtype, int nHandle, String szData)
        {
            MCLogger.E("eventType:" + eventtype.ToString());

            switch (eventtype)
            {
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_SUCCESS:
                    MCLogger.E("SEF_CSF_EVENT_REQUEST_LIST_SUCCESS ");
                    MCLogger.E("self.SmartView2ndFolderId.length:" + SmartView2ndFolderId.Count);
                    // The old second-depth ids are cleared before the new list is read, so only
                    // the latest response is kept.
                    SmartView2ndFolderId.Clear();
                    getSmartView2ndDepthFolder();

                    break;
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_FAIL:
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_CANCEL:
                    requestSmartViewDataFail();
                    break;
                default:
                    break;
            }
            // Always returns true, including on fail and cancel, which report failure but do not
            // change the return value.
            return true;
        }
    }
}
