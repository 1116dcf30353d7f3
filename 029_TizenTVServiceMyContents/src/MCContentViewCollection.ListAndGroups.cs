/*
 * Sends content list requests through sealWrap, turns each result into item and group data, and
 * tells one registered listener when the data is ready by passing it a JSON object. In the general
 * path, requestList sends the request with contentlistparsecb; contentListParse handles the
 * returned events, calls parseContent to load groups and items, then queues setDataReady. The
 * SmartView path works in two steps: getSmartView2ndDepthFolder collects folder titles and IDs
 * into SmartView2ndFolderId and starts a timer, and onGetSmartViewContent then requests one of
 * those folders, with results handled through smartviewcontentlistcb. The methods share the
 * requestType, sortType, isInfolder and groupList fields and the timer. BindDataReadyCommand must
 * be called before results arrive, because setDataReady drops notifications while no listener is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.TV.Multimedia.ContentService;
using System.Threading;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    partial class MCContentViewCollection
    {
        //smartview New 송수신 파섭
        public bool getSmartView2ndDepthFolder()
        {

            // The page style must be set before GetItemCount, because the count reflects the
            // current style. The mask comes from the current sortType and isInfolder, and the view
            // is limited to groupIndex. The method returns false after reporting failure when the
            // view is empty, and true after the follow-up timer has been started.
            PageParam param = new PageParam();
            param.Mask = this.getPageStylebyCategory(sortType);
            param.Column = 8;
            param.Row = 2;
            param.NeedPadding = false;
            param.GroupIndex = groupIndex;
            param.Order = PageOrder.ASC;
            sealWrap.SetPageStyle(param);

            int itemTotalCount = sealWrap.GetItemCount();
            MCLogger.E("total item count:" + itemTotalCount.ToString());


            // With no entries, requestSmartViewDataFail reports RequestListFail to the listener on
            // a queued task, and no folder request is made.
            if (itemTotalCount == 0)
            {
                // display no data
                MCLogger.E("csf requestList fail,  display no data");
                this.requestSmartViewDataFail();
                return false;
            }

            /*
             * 현재요청은 서버에서 바로 리스트 나오는 게 아니라 2Depth의 폴더 ID를 받아와야 함
             * 폴더 ID와 폴더 이름을 각각 List에 넣기 연속 2번
             */
            for (int index = 0; index < itemTotalCount; index++)
            {
                // Each entry adds two elements, title first and then ID, so two entries give
                // [title0, id0, title1, id1]: even indices hold names and odd indices hold IDs.
                // The list is appended to and never cleared here, so entries from earlier calls
                // stay ahead of new ones.
                string idCSF = this.getItemValue(index, "ID_CSF");
                string note = this.getItemValue(index, "TITLE");
                MCLogger.E($"folderName: [{note}], contentid: [{idCSF}]");
                SmartView2ndFolderId.Add(note);
                SmartView2ndFolderId.Add(idCSF);
            }

            // Disposing any earlier timer before creating a new one leaves a single pending
            // onGetSmartViewContent callback.
            if (this.getSmartViewContentTimer != null)
            {
                this.getSmartViewContentTimer.Dispose();
                this.getSmartViewContentTimer = null;
            }

            // A due time of 0 runs the callback at once on a thread-pool thread. The 500 ms period
            // matters little because onGetSmartViewContent disposes the timer as soon as it runs.
            this.getSmartViewContentTimer =
                new Timer(new TimerCallback(this.onGetSmartViewContent), this, 0, 500);
            MCLogger.E("id finish");

            return true;
        }

        /// <summary>
        /// Timer callback that sends the second-depth folder request. The timer is released first,
        /// so the request is not sent again on the next period.
        /// </summary>
        public void onGetSmartViewContent(object obj)
        {
            MCLogger.E("");
            if (this.getSmartViewContentTimer != null)
            {
                this.getSmartViewContentTimer.Dispose();
                this.getSmartViewContentTimer = null;
            }

            string idCSF = "";
            MCLogger.E("SmartView2ndFolderId length" + SmartView2ndFolderId.Count.ToString());
            // Chooses the folder ID by list length. With [t0, id0, t1, id1] (Count 4) it takes
            // index 3, which is id1, the second entry's ID. With [t0, id0] (Count 2) it takes
            // index 1, which is id0. With fewer elements the ID stays empty.
            if (SmartView2ndFolderId.Count > 2)
            {
                idCSF = SmartView2ndFolderId[3];
            }
            else if (SmartView2ndFolderId.Count > 1)
            {
                idCSF = SmartView2ndFolderId[1];
            }
            else
            {
                MCLogger.E("SmartView2ndFolderId length < 1 set scanPath = null");
                idCSF = "";
            }


            // Builds a DLNA request for the chosen folder, sorted by the folder category, using
            // the SmartView scan path and content type held in fields.
            MCRequestOption param = new MCRequestOption();
            param.param_source_name = "SOURCE_DLNA";
            param.param_scan_path = smartViewScanPath;
            param.param_content_type = smartViewContentType;
            param.param_sort_category = "CATEGORY-FOLDER";
            param.param_prepare_data = "test";
            param.param_folder_id = idCSF;
            param.param_type = "requestDataForBrowser";

            // The player vconf and the thumbnail-removal callback are set up before the request is
            // sent.
            MCPhotoController.writeVconfForPhotoPlayer(param);
            MCThumbStorageUtil.AddFileRemoveEventCallback(thumbnailFileRemove, "requestDataForBrowser");
            // requestType is stored here so that the readiness notices raised later for this
            // request report "requestDataForBrowser".
            requestType = param.param_type;
            MCLogger.E("to requestType = [" + requestType + "]");
            // Results come back through the smartviewcontentlistcb delegate, not through
            // contentlistparsecb.
            sealWrap.requestList(param, this.smartviewcontentlistcb);
        }

        /// <summary>
        /// Returns true for every event. GetMetaDataSuccess is ignored. A nonzero nHandle marks the
        /// event as partial. Only a successful list and the two failure events lead to a listener
        /// notice; any other event type is only logged.
        /// </summary>
        public bool onSmartViewContentListParse(IntPtr pUserData, AgentHandle agent, EventType eventtype, int nHandle, string szData)
        {
            MCLogger.E($"eventType = [{eventtype}]");
            if (eventtype == EventType.GetMetaDataSuccess)
            {
                MCLogger.E("getUhdMetaDataSuccess return");
                return true;
            }
            
            bool partialEvent = false;
            if (nHandle == 0)
            {
                partialEvent = false;
            }
            else
            {
                partialEvent = true;
            }
            MCLogger.E($"smartview partialEvent: {partialEvent}");
            switch (eventtype)
            {
                case EventType.RequestListSuccess:
                    MCLogger.E("parse SEF_CSF_EVENT_REQUEST_LIST_SUCCESS ");
                    MCLogger.E("SmartView2ndFolderId.length:" + SmartView2ndFolderId.Count.ToString());
                    MCLogger.E("SmartView1stFolderId.length:" + SmartView1stFolderId.Count.ToString());
                    // getItems runs synchronously on this callback's thread, before the task that
                    // notifies the listener is started.
                    getItems();

                    // ThreadMgr.StartNewTask takes a work action and a continuation. The work
                    // action only logs; the listener is called from the continuation, using the
                    // event type and partial flag of this callback.
                    ThreadMgr.StartNewTask(() =>
                     {
                         MCLogger.E("Content List Parse finish");
                     }, (t) =>
                     {
                         MCLogger.E("requestList finish thread id:" + Thread.CurrentThread.ManagedThreadId.ToString());
                         this.setDataReady(eventtype, partialEvent, requestType);
                     }, true);

                    break;
                case EventType.RequestListFail:
                case EventType.AuthTokenFail:
                    MCLogger.E($"request list eventType: [{eventtype}]");
                    this.requestSmartViewDataFail();
                    break;
            }
            return true;
        }

        /// <summary>
        /// Reports a non-partial RequestListFail with the current requestType, using the same
        /// task-and-continuation pattern as a successful parse. The listener is therefore called on
        /// the continuation, not on the calling thread.
        /// </summary>
        public void requestSmartViewDataFail()
        {
            MCLogger.E("SmartView requestList fail,  display no data");
            ThreadMgr.StartNewTask(() =>
            {
                MCLogger.E("firstDataDone fail finish");
            }, (t) =>
            {
                MCLogger.E("firstDataDone finish thread id:" + Thread.CurrentThread.ManagedThreadId.ToString());
                this.setDataReady(EventType.RequestListFail, false, requestType);
            }, true);
        }

        /// <summary>
        /// requestType is overwritten before validation, so even a request rejected for an empty
        /// param_type changes what later notices report. For a param_type other than the music or
        /// browser types, no request is sent and the method returns whatever requestListRes already
        /// holds.
        /// </summary>
        public bool requestList(MCRequestOption requestOption)
        {
            MCLogger.E($"requestOption.partialUpdate : [{requestOption.partialUpdate}]");
            requestType = requestOption.param_type;
            MCLogger.E("to requestType = [" + requestType + "]");

            if (string.IsNullOrEmpty(requestOption.param_type))
            {
                return false;
            }

            // sortType later decides whether parseContent loads groups and which page mask is
            // used. sourceType is recorded for every accepted request.
            sortType = requestOption.param_sort_category;
            sourceType = requestOption.param_source_name;
            //mediascanner
            if(requestOption.param_type.Equals("requestDataForBrowser") && !requestOption.partialUpdate)
            {
                MCLogger.E("requestList  DisconnectCsf ");
                sealWrap.DisconnectCsf();
            }

            //music
            if (requestOption.param_type.Equals("requestDataForMusicplayer"))
            {
                MCLogger.E($" to request data for musicplayer : {requestOption.param_is_refresh}");
                // For the music player, the selection is stored and the request goes through
                // RequestListForMusic, also with contentlistparsecb. No failure notice is raised
                // here when it returns false.
                selected = requestOption.param_selected;
                MCThumbStorageUtil.AddFileRemoveEventCallback(thumbnailFileRemove, "requestDataForMusicplayer");
                requestListRes = sealWrap.RequestListForMusic(requestOption, contentlistparsecb);
            }
            else if (requestOption.param_type.Equals("requestDataForBrowser"))
            {
                // isInfolder and thumbnailBase are taken from the request before sending, because
                // getPageStylebyCategory and getGroups read isInfolder while parsing the result.
                isInfolder = requestOption.in_folder;
                MCLogger.E($"requestList in_folder: [{isInfolder}]");
                thumbnailBase = requestOption.thumbnailBase;

                // On first launch from a USB device the photo-player vconf is not written; every
                // other browser request writes it.
                if(MCGlobal.GetInstance().IsFirstLaunch && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                }
                else
                {
                    MCLogger.E("to write vconf for photoplayer");
                    MCPhotoController.writeVconfForPhotoPlayer(requestOption);
                }
                MCThumbStorageUtil.AddFileRemoveEventCallback(thumbnailFileRemove, "requestDataForBrowser");
                requestListRes = sealWrap.requestList(requestOption, contentlistparsecb);
                //sealwrap 中等待结果时发生了错误 会return false
                if (!requestListRes)
                {
                    MCLogger.E("requestList fail, will not trigger contentListParse, create UI directly");

                    ThreadMgr.StartNewTask(() =>
                    {
                        MCLogger.E("requestList fail, display no contents");
                    }, (t) =>
                    {
                        MCLogger.E($"requestList fail, thread id: [{Thread.CurrentThread.ManagedThreadId}]");
                        this.setDataReady(EventType.RequestListFail, false, requestType);
                    }, true);
                }
                
            }
            return requestListRes;
        }

        /// <summary>
        /// Callback registered as contentlistparsecb for music and browser requests. It parses
        /// synchronously, then queues the readiness notice and returns true for every event.
        /// </summary>
        bool contentListParse(IntPtr pUserData, AgentHandle agent, EventType eventtype, int nHandle, string szData)
        {
            MCLogger.E("");
            // The Start and End calls with the same id bracket the whole handler for profiling and
            // must stay paired.
            StreamLineLog.Start(204u, Interop.Streamline.AnnotateColor.Red, "ContentViewCollection.contentListParse");
            MCLogger.E($"agent: {agent}, eventtype: {eventtype}, nHandle: {nHandle}, szData: {szData}");

            MCLogger.E("pUserData : " + pUserData.ToString());

            object syncObj = new object();
            lock (syncObj)
            {
                bool partialEvent = false;
                if (nHandle == 0)
                {
                    partialEvent = false;
                }
                else
                {
                    partialEvent = true;
                }
                MCLogger.E($"partialEvent: {partialEvent}");

                // The event type and requestType are copied into locals before the task is queued.
                // The continuation then reports this event's request type even if a later
                // requestList call changes the requestType field first.
                EventType tempEvType = eventtype;
                MCLogger.E($"tempEvType: {tempEvType}");

                string curReqType = requestType;
                MCLogger.E($"curReqType: {curReqType}");

                

                parseContent(agent, tempEvType, nHandle);

                MCLogger.E("to start task");
                ThreadMgr.StartNewTask(() =>
                {
                    MCLogger.E("parseContent finish");
                }, (t) =>
                {
                    MCLogger.E($"requestList finish thread id: [{Thread.CurrentThread.ManagedThreadId}]");
                    this.setDataReady(tempEvType, partialEvent, curReqType);
                }, true);

            }
            MCLogger.E("end");
            StreamLineLog.End(204u);
            return true;
        }

        /// <summary>
        /// Keeps one listener. Each call replaces the previous one, and with none bound
        /// setDataReady sends nothing.
        /// </summary>
        public void BindDataReadyCommand(DataReadyDelegate eventCb)
        {
            dataReadyEvent = eventCb;
        }

        /// <summary>
        /// Packs the event into a JSON object: RequestCode is the integer value of the EventType,
        /// PartialEvent is the flag, and RequestType is the request's type string. A failed browser
        /// request gives RequestCode (int)EventType.RequestListFail, PartialEvent false and
        /// RequestType "requestDataForBrowser".
        /// </summary>
        private void setDataReady(EventType evType = EventType.ReFresh, bool partialEv = false, string requestType= "requestDataForBrowser")
        {
            MCLogger.E($"setDataReady evType: {evType}, partialEv : {partialEv}, requestType: {requestType}");

            JsonObject cbParam = new JsonObject();
            cbParam["RequestCode"] = (int)evType;
            cbParam["PartialEvent"] = partialEv;
            cbParam["RequestType"] = requestType;

            dataReadyEvent?.Invoke(cbParam);
        }

        /// <summary>
        /// Stores the event in the eventType field, then acts on it. A successful list always loads
        /// items, and loads groups first only for the "CATEGORY-FOLDER-DATE" and
        /// "CATEGORY-FOLDER-CHANNEL_NUM" sorts. A failure or partial update is only logged, and the
        /// notice still follows in contentListParse.
        /// </summary>
        private void parseContent(AgentHandle agent, EventType eventtype, int nHandle)
        {
            eventType = eventtype;
            MCLogger.E($"resultEvent: {eventType}");
            switch (eventType)
            {
                case EventType.RequestListSuccess:
                    if (sortType.Equals("CATEGORY-FOLDER-DATE") || sortType.Equals("CATEGORY-FOLDER-CHANNEL_NUM"))
                    {
                        MCLogger.E("sortType : [" + sortType + "]");
                        getGroups();
                    }
                    MCLogger.E("To get items");
                    getItems();
                    break;
                case EventType.RequestListFail:
                    MCLogger.E("request fail");
                    break;
                case EventType.RequestPartialUpdate:
                    MCLogger.E("partial update");
                    break;
            }
        }

        /// <summary>
        /// The sortType parameter hides the field with the same name. Each branch picks one of two
        /// masks, the in-folder one when isInfolder is set. "CATEGORY-FOLDER-TITLE",
        /// "CATEGORY-UHD-FOLDER-WITHUPFOLDER" and any unlisted category, such as "CATEGORY-FOLDER",
        /// get the same pair. "CATEGORY-FOLDER-DATE" outside a folder gives 134.
        /// </summary>
        private int getPageStylebyCategory(string sortType)
        {
            int mask = 0;

            switch (sortType)
            {
                case "CATEGORY-FOLDER-TITLE":
                case "CATEGORY-UHD-FOLDER-WITHUPFOLDER":
                    if (isInfolder)
                        mask = 38;
                    else
                        mask = 6;
                    break;
                case "CATEGORY-FOLDER-DATE":
                case "CATEGORY-FOLDER-CHANNEL_NAME":
                case "CATEGORY-FOLDER-CHANNEL_NUM":
                    if (isInfolder)
                        mask = 166;
                    else
                        mask = 134;
                    break;
                default:
                    if (isInfolder)
                        mask = 38;
                    else
                        mask = 6;
                    break;
            }
            return mask;
        }

        /// <summary>
        /// Fixed mask that getGroups passes to SetPageStyle before reading the group list.
        /// </summary>
        private int getPageStyleofGroup()
        {
            return 8;
        }

        /// <summary>
        /// Adds a trailing unnamed group when the given total exceeds the sum of the existing group
        /// sizes. For example, groups of size 3 and 4 with itemTotalCount 10 add group (2, "", 3).
        /// When the total is equal or smaller, the list is left as is. Entries that are not
        /// MCContentGroupModel are left out of the sum, and a null groupList makes the method do
        /// nothing.
        /// </summary>
        private void updateGroupList(int itemTotalCount)
        {
            MCLogger.E("itemTotalCount:" + itemTotalCount.ToString());
            if (groupList == null)
                return;

            int totalItemCount = 0;
            int groupCount = groupList.Count;
            MCLogger.E("groupCount:" + groupCount.ToString());
            for (int index = 0; index < groupCount; ++index)
            {
                MCContentGroupModel grp = groupList[index] as MCContentGroupModel;
                if (grp != null)
                {
                    MCLogger.E($"group {index} size: {grp.Size}");
                    totalItemCount += grp.Size;
                }
                else
                {
                    MCLogger.E("group " + index.ToString() + " is null");
                }
            }

            if (itemTotalCount > totalItemCount)
            {
                MCLogger.E("add new group size:" + (itemTotalCount - totalItemCount).ToString());
                MCContentGroupModel group = new MCContentGroupModel(groupCount, "", itemTotalCount - totalItemCount);
                groupList.Add(group);
            }
            MCLogger.E(" group count :" + groupList.Count.ToString());
        }

        /// <summary>
        /// Reads the group list and rebuilds groupList. GroupIndex -1 makes the following count and
        /// fetch cover groups rather than the items of one group. If the fetch throws, the error is
        /// logged, JsonItems stays null and groupList is left unchanged.
        /// </summary>
        private void getGroups()
        {
            MCLogger.E("");

            JsonObject JsonItems = null;
            string itemStr = "";
            JsonArray itemList = null;
            PageParam param = new PageParam();
            param.Mask = getPageStyleofGroup();
            param.Column = 8;
            param.Row = 2;
            param.NeedPadding = false;
            param.GroupIndex = -1;
            param.Order = PageOrder.ASC;
            sealWrap.SetPageStyle(param);

            int groupCount = sealWrap.GetItemCount();
            MCLogger.E($"total group count : {groupCount}");

            JsonObject item = null;
            try
            {
                JsonItems = sealWrap.GetGroupItemList(0, groupCount);
            }
            catch (Exception ex)
            {
                MCLogger.E("error:" + ex.Message);
            }
            MCLogger.E("JsonItems:" + JsonItems);
            if (JsonItems != null)
            {
                // The loops below are bounded by param_count, not by the length of the parsed
                // array.
                int groupTotalCount = (int)JsonItems["param_count"];
                MCLogger.E("groupCount = " + groupTotalCount.ToString());
                MCContentGroupModel groupModel = null;
                if (JsonItems["param_item_list"] != null)
                {
                    // The item list is turned into a string here and parsed again as a JsonArray
                    // below. An empty string ends the method with groupList unchanged.
                    itemStr = JsonItems["param_item_list"].ToString();
                }

                MCLogger.E("itemStr:" + itemStr);
                // case of empty path
                if (string.IsNullOrEmpty(itemStr))
                {
                    MCLogger.E("null itemstr, return");
                    return;
                }
                itemList = JsonArray.Parse(itemStr).AsArray();

                // hsy HRS further verification
                if ("HRS" == MCLaunchParamters.GetInstance().MountType
                         && HiddenFolder == MCGlobal.GetInstance().CurrentPath)
                {
                    isInfolder = true;
                    MCLogger.E("in internal storage");
                }
                try
                {
                    if (itemList != null)
                    {
                        // Inside a folder, group 0 is a single-item entry for the up-folder, and
                        // each JSON group k becomes group k+1. Two groups with counts 5 and 7 give
                        // [(0, "", 1), (1, name0, 5), (2, name1, 7)].
                        if (isInfolder == true)
                        {
                            MCLogger.E("in folder");
                            groupList = new List<object>(groupTotalCount);
                            for (int index = 0; index < groupTotalCount + 1; ++index)
                            {
                                if (index == 0)
                                {
                                    MCLogger.E("create folder for upfolder");
                                    groupModel = new MCContentGroupModel(0, "", 1);
                                    groupList.Add(groupModel);
                                    continue;
                                }
                                if (itemList[index - 1] != null)
                                {
                                    item = JsonObject.Parse(itemList[index-1].ToString()).AsObject();
                                    MCLogger.E("item " + (index - 1).ToString() + " : " + item);
                                }
                                //取groupList
                                if (item != null)
                                {
                                    MCLogger.E($"add group : {index}");
                                    groupModel = new MCContentGroupModel(index, (string)item["DISPLAY_NAME"], (int)item["GROUP_ITEM_COUNT"]);
                                    groupList.Add(groupModel);
                                }
                            }
                        }
                        else
                        {
                            MCLogger.E("root directory");
                            // At the HRS mount root, groupList is set to null, so updateGroupList
                            // does nothing until groups are loaded again.
                            if ("HRS" == MCLaunchParamters.GetInstance().MountType
                                       && MCLaunchParamters.GetInstance().MountPath == MCGlobal.GetInstance().CurrentPath)
                            {
                                MCLogger.E("hrs root directory, clear group infor");
                                if (groupList != null)
                                {
                                    MCLogger.E("");
                                    groupList.Clear();
                                    groupList = null;
                                }
                            }
                            else
                            {
                                MCLogger.E("normal case");
                                // When there are no groups, groupList is replaced by an empty
                                // list.
                                if (groupTotalCount > 0)
                                {
                                    groupList = new List<object>(groupTotalCount);
                                }
                                else
                                {
                                    groupList = new List<object>();
                                }
                                for (int index = 0; index < groupTotalCount; ++index)
                                {
                                    if(itemList[index] != null)
                                    {
                                        item = JsonObject.Parse(itemList[index].ToString()).AsObject();
                                    }

                                    if (item != null)
                                    {
                                        MCLogger.E("item " + index.ToString() + " : " + item);
                                        groupModel = new MCContentGroupModel(index, (string)item["DISPLAY_NAME"], (int)item["GROUP_ITEM_COUNT"]);
                                        groupList.Add(groupModel);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception raised while building the list, for example from the casts on
                    // DISPLAY_NAME and GROUP_ITEM_COUNT, is logged and swallowed. groupList keeps
                    // any groups already added.
                    MCLogger.E("itemList error: " + ex.Message);
                }
            }
        }
    }
}
