/*
 * Fetches content item lists and per-type counts through the shared sealWrap object, and exposes
 * the collection's cached state to callers. getItemList asks sealWrap for a page of items and
 * hands the JSON to one parser chosen by mount type and sourceType. The chosen parser appends
 * MCContentBaseModel entries to dataList, and any exception it raises is logged and swallowed.
 * Most public methods forward selection, delete, send, navigation and page-index calls to
 * sealWrap, or return fields such as dataList, groupList and sortType. thumbnailFileRemove maps a
 * content id to its page index and clears the ThumbDone flag on the matching loaded model.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.Settings;
using System.Text.Json.Nodes;
using static Tizen.TV.Service.MyContents.MCCommonDefine;

using static Tizen.TV.Service.MyContents.MCSealWrap;

namespace Tizen.TV.Service.MyContents
{
    internal partial class MCContentViewCollection
    {
        /// <summary>
        /// Builds models from a DLNA item list. param_count sets the loop bound, and entries are
        /// read from position index up to realCont minus one. Each model gets two numbers: the
        /// array position i, and a counter that grows only for kept entries. Example: index 0,
        /// realCont 3, and entry 1 has an empty media type; the models created are (0,0) and (2,1).
        /// </summary>
        private void getDLNAItem(JsonObject itemList, int index)
        {
            if (itemList == null)
            {
                MCLogger.E("itemList is null, return");
                return;
            }

            // param_count is the loop's upper bound, not a count of entries read from index
            // onward.
            int realCont = (int)itemList["param_count"];

            MCLogger.E("realCont:" + realCont);

            JsonArray itemArrayList = null;
            JsonObject item = null;
            MCContentBaseModel contentModel = null;

            if(itemList["param_item_list"] == null)
            {
                MCLogger.E("null itemlist, return");
                return;
            }

            // The node is turned into text and parsed again, so the array walked below is a new
            // node tree, separate from itemList.
            string itemStr = itemList["param_item_list"].ToString();
            
            MCLogger.E("DLNA itemStr:" + itemStr);

            /** parsing */
            itemArrayList = JsonNode.Parse(itemStr).AsArray();
            // Counts only the entries that are kept, so it falls behind i each time an entry is
            // skipped.
            int dlnaPageIndex = 0;
            if (itemArrayList != null)
            {
                for (int i = index; i < realCont; i++)
                {
                    if (itemArrayList[i] == null)
                    {
                        MCLogger.E($"null itemarray:{i}, continue");
                        continue;
                    }

                    item = JsonNode.Parse(itemArrayList[i].ToString()).AsObject();
                    if (item == null)
                    {
                        MCLogger.E($"null item:{i}, continue");
                        continue;
                    }

                    // Converts the numeric MEDIA_TYPE through MCUtility. An eItemEmpty result
                    // makes the entry skipped, so it uses no page slot.
                    MCCommonDefine.ContentItemType type = MCUtility.GetInstance().convertMediaType((int)item["MEDIA_TYPE"]);
                    MCLogger.E($"{i} type: {type} : {item}");

                    /** skip invalid file*/
                    if (type == ContentItemType.eItemEmpty)
                        continue;

                    contentModel = new MCContentBaseModel(i, dlnaPageIndex);
                    contentModel.MediaItemType = type;
                    dataList.Add(contentModel);
                    dlnaPageIndex++;
                }
            }
        }

        /// <summary>
        /// Requests count items starting at startIndex. A null result returns without changing
        /// dataList.
        /// </summary>
        private void getItemList(int startIndex, int count)
        {
            MCLogger.E($"startIndex: [{startIndex}]");

            JsonObject itemList = null;

            itemList = sealWrap.GetUsbContentItemList(startIndex, count);

            MCLogger.E($"JsonItems: [{itemList}]");

            if (itemList != null)
            {
                try
                {
                    // The HRS mount type takes precedence over sourceType. Otherwise DLNA and PTP
                    // have their own parsers, and every other source falls through to the USB
                    // parser.
                    if ("HRS" == MCLaunchParamters.GetInstance().MountType)
                    {
                        MCLogger.E("HRS type");
                        getHrsItem(itemList, startIndex);
                    }
                    else
                    {
                        if (sourceType.Equals("SOURCE_DLNA"))
                        {
                            getDLNAItem(itemList, startIndex);
                        }
                        else if (sourceType.Equals("SOURCE_PTP"))
                        {
                            getPTPItem(itemList, startIndex);
                        }
                        else
                        {
                            getUsbItem(itemList, startIndex);
                        }
                    }
                }
                catch (Exception e)
                {
                    MCLogger.E("error: [" + e.Message + "]");
                }
            }
        }

        /// <summary>
        /// thumbnailFileRemove treats a return of -1 from here as "id not found".
        /// </summary>
        public int GetPageIndex(string contentid)
        {
            return sealWrap.GetPageIndex(contentid);
        }

        public void SetItemValueForMusic(int index, int value)
        {
            // Goes through MCSealWrap.GetInstance() rather than the sealWrap field used by the
            // other methods.
            MCSealWrap.GetInstance().SetItemValueForMusic(index, value);
        }

        public List<string> getSmartView2ndFolderId()
        {
            return SmartView2ndFolderId;
        }



        /// <summary>
        /// Returns the field itself, so callers get the same list object that the item parsers
        /// append to.
        /// </summary>
        public List<object> GetContentDataList()
        {
            return dataList;
        }

        public int GetRecordingCount()
        {
            return recordingNum;
        }

        public List<object> GetGroupList()
        {
            return groupList;
        }

        public string GetPrepareData()
        {
            string data = sealWrap.GetPrepareData();

            MCLogger.E($"prepareData : {data}");

            return data;
        }

        public string GetSortType()
        {
            return sortType;
        }

        /// <summary>
        /// Fills the caller's editCountParam in place. Each count comes from a named key, whose
        /// node is turned into text and passed to intTryParse. When sealWrap returns null, all
        /// twelve counts are set to zero, so no value from an earlier call remains.
        /// </summary>
        public void GetEachCount(EditCountParam editCountParam)
        {
            JsonObject item = sealWrap.GetEachCount();

            if (item != null)
            {
                MCLogger.E($"item = [{item}]");

                editCountParam.totalCount = MCUtility.GetInstance().intTryParse(item["item_count_all"].ToString());
                editCountParam.folderCount = MCUtility.GetInstance().intTryParse(item["item_count_folder"].ToString());
                editCountParam.upperFolderCount = MCUtility.GetInstance().intTryParse(item["item_count_upfolder"].ToString());
                editCountParam.imagecount = MCUtility.GetInstance().intTryParse(item["item_count_image"].ToString());
                editCountParam.musiccount = MCUtility.GetInstance().intTryParse(item["item_count_music"].ToString());
                editCountParam.recordcount = MCUtility.GetInstance().intTryParse(item["item_count_record"].ToString());
                editCountParam.scsacount = MCUtility.GetInstance().intTryParse(item["item_count_scsa"].ToString());
                editCountParam.uhdcount = MCUtility.GetInstance().intTryParse(item["item_count_uhd"].ToString());
                editCountParam.videocount = MCUtility.GetInstance().intTryParse(item["item_count_video"].ToString());
                editCountParam.emptycount = MCUtility.GetInstance().intTryParse(item["item_count_empty"].ToString());
                editCountParam.video360count = MCUtility.GetInstance().intTryParse(item["item_count_360video"].ToString());
                editCountParam.image360count = MCUtility.GetInstance().intTryParse(item["item_count_360image"].ToString());
            }
            else
            {
                MCLogger.E("GetEachCount JsonObject is null");
                editCountParam.totalCount = 0;
                editCountParam.folderCount = 0;
                editCountParam.upperFolderCount = 0;
                editCountParam.imagecount = 0;
                editCountParam.musiccount = 0;
                editCountParam.recordcount = 0;
                editCountParam.scsacount = 0;
                editCountParam.uhdcount = 0;
                editCountParam.videocount = 0;
                editCountParam.emptycount = 0;
                editCountParam.video360count = 0;
                editCountParam.image360count = 0;
            }
        }

        /// <summary>
        /// Reads the selection state of the item at index from sealWrap; the local starts false but
        /// is always replaced by the call's result.
        /// </summary>
        public bool GetSelectStatus(int index)
        {
            bool bSelectStatus = false;

            bSelectStatus = sealWrap.GetSelectStatus(index);

            return bSelectStatus;
        }

        public int GetSelectCount()
        {
            int selectcount = 0;

            selectcount = sealWrap.GetSelectCount();

            MCLogger.E($"GetSelectCount, count = [{selectcount}]");
            return selectcount;
        }

        public void SetItemSelectStatus(int pageindex)
        {
            sealWrap.SetItemSelectStatus(pageindex);
        }

        /// <summary>
        /// typeList is passed straight to sealWrap. The number of items it reports as selected is
        /// logged and returned as a long.
        /// </summary>
        public long SetSelectAllItems(int[] typeList)
        {
            long selectcount = sealWrap.SetSelectAllItems(typeList);

            MCLogger.E("SetSelectAllItems, selectedSize = " + selectcount);
            return selectcount;
        }

        /// <summary>
        /// Clears every selection held in sealWrap.
        /// </summary>
        public void DeSelectAllItems()
        {
            sealWrap.DeSelectAllItems();
        }

        /// <summary>
        /// The progress callback is passed unchanged to sealWrap.DeleteItem, which acts on the
        /// items sealWrap holds.
        /// </summary>
        public void DeleteItem(ShareNetCompleteCB cbUpdateProgressBar)
        {
            MCLogger.E("DeleteItem");
            sealWrap.DeleteItem(cbUpdateProgressBar);
        }


        /// <summary>
        /// cb progress, dest path
        /// </summary>
        public void Send(ShareNetCompleteCB cbUpdateProgressBar, string dest)
        {
            MCLogger.E("Send");
            sealWrap.Send(cbUpdateProgressBar, dest);
        }

        /// <summary>
        /// Forwards the navigation value to sealWrap without checking it.
        /// </summary>
        public void SetNavigation(int navi)
        {
            MCLogger.E(" SetNavigation");
            sealWrap.SetNavigation(navi);
        }

        /// <summary>
        /// Forwards SuspendValue unchanged to sealWrap.stopSend.
        /// </summary>
        public void StopSend(int SuspendValue)
        {
            sealWrap.stopSend(SuspendValue);
        }

        /// <summary>
        /// Looks up the page index for key and finds the first loaded model whose IndexOfCsf
        /// matches. ThumbDone is reset only when that model's DataFlag is set. A key that is not
        /// found (-1) returns before dataList is scanned.
        /// </summary>
        private void thumbnailFileRemove(string key)
        {
            int csfDataindex = GetPageIndex(key);
            MCLogger.E($"thumbnailFileRemove id: [{key}] csf index : [{csfDataindex}]");

            if (csfDataindex == -1)
            {
                MCLogger.E("thumbnailFileRemove can not find file " + key);
                return;
            }

            if (dataList != null)
            {
                for (int i = 0; i < dataList.Count; i++)
                {
                    // The cast expects every element of dataList to be an MCContentBaseModel, as
                    // the item parsers add.
                    var _data = (MCContentBaseModel)dataList[i];

                    if (csfDataindex == _data.IndexOfCsf)
                    {
                        if (_data.DataFlag)
                        {
                            MCLogger.E($"reset data {csfDataindex}");
                            _data.ItemData.ThumbDone = false;
                        }
                        // Only the first model with a matching index is handled; the scan stops
                        // there whether or not DataFlag was set.
                        break;
                    }
                }
            }
            else
            {
                MCLogger.E(" null datalist");
            }

        }

        /// <summary>
        /// Forwards the disconnect request to sealWrap; the cached lists in this class are not
        /// cleared here.
        /// </summary>
        public void DisconnectCsf()
        {
            sealWrap.DisconnectCsf();
        }
    }
}
