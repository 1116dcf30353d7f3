/*
 * Builds the shared dataList of content items for this view collection. getItems applies a page
 * style to sealWrap, reads the item count, makes sure dataList exists, loads items with
 * getItemList and, for browser requests, rebuilds groups. getHrsItem, getUsbItem and getPTPItem
 * each read a JSON object holding param_count and param_item_list. Each walks the entries from
 * index up to param_count, skips unusable entries, and appends an MCContentBaseModel that pairs
 * the entry's source index with its position in dataList. The HRS parser also filters and sorts
 * root folders and can add synthetic folder entries, and the USB parser counts PVR items that are
 * recording in recordingNum.
 */
#define TRACE

using System;
using System.Text.Json.Nodes;
using System.Collections.Generic;
using Tizen.Multimedia.Remoting;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Service.Settings;
using System.Linq;
using Tizen.System;

namespace Tizen.TV.Service.MyContents
{
    internal partial class MCContentViewCollection
    {
        /// <summary>
        /// Any exception thrown here is logged and swallowed, so callers only see whatever
        /// totalCount and dataList hold when the failure happened.
        /// </summary>
        private void getItems()
        {
            MCLogger.E($" get items requestType: [{requestType}], selected: [{selected}]");

            try
            {
                PageParam style = new PageParam(); ;
                // A music player request picks mask 64 when selected is set and 4 otherwise. Every
                // other request, including a null or empty requestType, takes the mask from
                // sortType through getPageStylebyCategory.
                if (!string.IsNullOrEmpty(requestType) && requestType.Equals("requestDataForMusicplayer"))
                {
                    if (selected)
                    {
                        style.Mask = 64;
                    }
                    else
                    {
                        style.Mask = 4;
                    }
                }
                else
                {
                    style.Mask = getPageStylebyCategory(sortType);
                }
                // The rest of the style is fixed: an 8 by 2 page, no padding, group index -1,
                // ordered by file name. GetItemCount is read only after the style has been
                // applied.
                style.Column = 8;
                style.Row = 2;
                style.NeedPadding = false;
                style.GroupIndex = -1;
                style.Order = PageOrder.FileName;
                sealWrap.SetPageStyle(style);

                totalCount = sealWrap.GetItemCount();
                MCLogger.E("totalCount :" + totalCount);

                // With a count of zero or less, dataList is neither created nor loaded and keeps
                // its earlier contents.
                if (totalCount > 0)
                {
                    // An existing dataList is reused as is and is not cleared here, so new items
                    // are appended after anything it already holds.
                    if (dataList == null)
                    {
                        dataList = new List<object>(totalCount);
                    }

                    getItemList(0, totalCount);

                    // Only browser requests rebuild groups. They pass dataList.Count, not
                    // totalCount, so the count includes skipped entries only if they were added
                    // and any items that were already in the list.
                    if (!string.IsNullOrEmpty(requestType) && requestType.Equals("requestDataForBrowser"))
                    {
                        int realCount = 0;
                        realCount = dataList.Count;
                        MCLogger.E("realCount :" + realCount);
                        updateGroupList(realCount);
                    }

                }
            }
            catch (Exception e)
            {
                MCLogger.E("error:" + e.Message);
            }
        }


        /// <summary>
        /// param_count sets the upper bound of the loop, so param_item_list must hold at least that
        /// many entries after index. A missing param_item_list is logged and the method returns
        /// without changing dataList.
        /// </summary>
        private void getHrsItem(JsonObject itemList, int index)
        {
            MCLogger.E("");

            int realCount = (int)itemList["param_count"];
            MCLogger.E($"realCount: [{realCount}]");

            String itemStr = "";
            JsonObject itemJson = null;
            MCContentBaseModel dataItem = null;

            if (itemList["param_item_list"] == null)
            {
                MCLogger.E("null itemlist, return");
                return;
            }

            itemStr = itemList["param_item_list"].ToString();
            MCLogger.E("itemStr: " + itemStr);
            JsonArray itemArray = JsonNode.Parse(itemStr).AsArray();
            MCLogger.E("item array: " + itemArray);

            if (itemArray == null)
            {
                MCLogger.E("null item array, return");
                return;
            }

            MCLogger.E("MountPath: " + MCLaunchParamters.GetInstance().MountPath);
            MCLogger.E("CurrentPath: " + MCGlobal.GetInstance().CurrentPath);

            // Counts only the entries appended by this call and starts at 0 even when dataList is
            // not empty.
            int indexInList = 0;

            // The branch depends on CurrentPath. If it equals MountPath, this is the HRS root. If
            // it equals HiddenFolder, this is the Internal Storage view. Any other path gives a
            // plain listing.
            if (MCLaunchParamters.GetInstance().MountPath == MCGlobal.GetInstance().CurrentPath)
            {
                MCLogger.E("Hrs root path");

                // These are declared outside the loop, so an entry without MEDIA_TYPE or FILE_PATH
                // keeps the type, path and name of the entry before it.
                MCCommonDefine.ContentItemType itemType = MCCommonDefine.ContentItemType.eItemNone;
                string filePath = "";
                string fileName = "";

                for (int i = index; i < realCount; i++)
                {
                    if (itemArray[i] == null)
                    {
                        MCLogger.E($"null itemArray {i}");
                        continue;
                    }

                    itemJson = JsonNode.Parse(itemArray[i].ToString()).AsObject();

                    if (itemJson == null)
                    {
                        MCLogger.E($"null item {i}, continue");
                        continue;
                    }

                    if (itemJson["MEDIA_TYPE"] != null)
                    {
                        itemType = MCUtility.GetInstance().convertMediaType((int)itemJson["MEDIA_TYPE"]);
                    }


                    MCLogger.I($"index: {i}, type: {itemType},  item: {itemJson}");

                    // At the root, entries of type none are skipped as well as empty ones.
                    if (itemType == MCCommonDefine.ContentItemType.eItemEmpty || itemType == MCCommonDefine.ContentItemType.eItemNone)
                    {
                        MCLogger.E("empty item, continue");
                        continue;
                    }


                    if (itemJson["FILE_PATH"] != null)
                    {
                        filePath = (string)itemJson["FILE_PATH"];
                        MCLogger.E("filePath: " + filePath);

                        if (!string.IsNullOrEmpty(filePath))
                        {
                            // Keeps the text after the last slash. For example, "/a/b/Music" gives
                            // idx 4 and fileName "Music". A path with no slash leaves fileName
                            // unchanged, and a trailing slash gives an empty name.
                            var idx = filePath.LastIndexOf('/');
                            MCLogger.E($"idx : {idx}");
                            if (idx > -1)
                            {
                                fileName = filePath.Substring(idx + 1);
                            }
                        }
                        MCLogger.E("foldName : " + fileName);

                    }

                    if (!string.IsNullOrEmpty(fileName))  // for recv filename at first
                    {
                        // Only names found in SsRootItems become entries. Each records csf index i
                        // and its current position indexInList, and DataFlag is false because it
                        // carries no ItemData yet.
                        if (SsRootItems.Contains(fileName))       // only for first depth in HRS
                        {
                            MCLogger.E($"root folder csfIndex : {i} with {fileName}, index in list : {indexInList}");
                            dataItem = new MCContentBaseModel(i, indexInList);
                            dataItem.MediaItemType = itemType;
                            dataItem.FilePath = filePath;
                            dataItem.FileName = fileName;

                            dataItem.DataFlag = false;
                            dataList.Add(dataItem);
                            indexInList++;
                        }
                    }

                }
                MCLogger.E($"indexInList: {indexInList}");

                MCLogger.E($"current datalist count : {dataList?.Count}");
                // When exactly six root folders matched, a synthetic Internal Storage folder is
                // added with csf index 9000. It has ItemData already built and DataFlag true, and
                // FileName is set so the sort below places it by name.
                if (6 == indexInList)
                {
                    MCLogger.E("make new folder: Internal Storage");

                    dataItem = new MCContentBaseModel(9000, indexInList);
                    dataItem.MediaItemType = MCCommonDefine.ContentItemType.eItemFolder;
                    // it's real folder
                    dataItem.DataFlag = true;
                    // Builds the model for the synthetic Internal Storage folder with
                    // FolderType.FolderInFolder, so its data does not come from the parsed list.
                    MCContentModel data = new MCContentModel(9000, "Internal Storage", "Internal Storage", MCCommonDefine.ContentItemType.eItemFolder,
                                        "", "", 0, "", MCCommonDefine.FolderType.FolderInFolder);
                    dataItem.ItemData = data;
                    dataItem.FileName = "Internal Storage"; // for ordering

                    if (dataList != null)
                    {
                        dataList.Add(dataItem);
                        indexInList++;
                        MCLogger.E($"indexInList : {indexInList}, datalist count : {dataList.Count}");
                    }


                    MCLogger.E($"indexInList : {indexInList}");

                }


                // Sorting and reindexing are guarded on their own, so a failure here is logged
                // while the entries added above are kept.
                try
                {
                    MCContentBaseModel tmpdata = null;
                    if (dataList != null)
                    {
                        MCLogger.E("order datalist by file name");
                        // the file name is not same with the data index of csf file list
                        dataList = dataList.OrderBy(x => (x as MCContentBaseModel)?.FileName).ToList();
                        MCLogger.E("after order");
                        for (int i = 0; i < dataList.Count; i++)
                        {
                            MCLogger.E(" reset index");

                            if (dataList[i] != null)
                            {
                                tmpdata = (dataList[i] as MCContentBaseModel);
                                if (tmpdata != null)
                                {
                                    tmpdata.IndexInList = i;
                                    MCLogger.E($"{i} file name : {tmpdata.FileName}, indexInlist : {tmpdata.IndexInList}, csfindex : {tmpdata.IndexOfCsf}");
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    MCLogger.E("order error: " + e.Message + " ");
                }
            }
            else
            {
                // In the Internal Storage view every typed entry is added, with no name filter and
                // no sort.
                if (HiddenFolder == MCGlobal.GetInstance().CurrentPath)
                {
                    MCLogger.E("InternalStorage folder");

                    // As in the root branch, itemType carries over to the next entry when
                    // MEDIA_TYPE is absent.
                    MCCommonDefine.ContentItemType itemType = MCCommonDefine.ContentItemType.eItemNone;
                    string filePath = "";

                    for (int i = index; i < realCount; i++)
                    {
                        if (itemArray[i] == null)
                        {
                            MCLogger.E($"null itemArray {i}");
                            continue;
                        }

                        itemJson = JsonNode.Parse(itemArray[i].ToString()).AsObject();

                        if (itemJson == null)
                        {
                            MCLogger.E($"null item {i}, continue");
                            continue;
                        }

                        if (itemJson["MEDIA_TYPE"] != null)
                        {
                            itemType = MCUtility.GetInstance().convertMediaType((int)itemJson["MEDIA_TYPE"]);
                        }

                        MCLogger.I($"index: {i}, type: {itemType},  item: {itemJson}");

                        if (itemType == MCCommonDefine.ContentItemType.eItemEmpty || itemType == MCCommonDefine.ContentItemType.eItemNone)
                        {
                            MCLogger.E("empty item, continue");
                            continue;
                        }

                        MCLogger.E("... add for Internal Storage");
                        // An up-folder entry with csf index -1 is put first only when dataList is
                        // still null at the first entry that survives. If dataList already exists,
                        // or no entry survives, no up-folder is added.
                        if (dataList == null)
                        {
                            MCLogger.E("... new datalist");
                            dataList = new List<object>();

                            MCLogger.E($"{indexInList} upfolder for Internal Storage");
                            // The up-folder entry gets DataFlag true and a ready-made model titled
                            // with the upper-folder text resource.
                            dataItem = new MCContentBaseModel(-1, indexInList);
                            dataItem.MediaItemType = MCCommonDefine.ContentItemType.eItemUpFolder;
                            dataItem.DataFlag = true;
                            // it's real folder
                            MCContentModel datatmp = new MCContentModel(-1, TextResources.TextResources.Resources.SID_UPPER_FOLDER, TextResources.TextResources.Resources.SID_UPPER_FOLDER, MCCommonDefine.ContentItemType.eItemUpFolder,
                                                "", "", 0, "", MCCommonDefine.FolderType.Default);
                            dataItem.ItemData = datatmp;
                            dataList.Add(dataItem);
                            indexInList++;
                        }

                        MCLogger.E($"{indexInList} for Internal Storage csfIndex: {i}");
                        dataItem = new MCContentBaseModel(i, indexInList);
                        dataItem.MediaItemType = itemType;
                        // FILE_PATH is not read in this branch, so filePath is still the empty
                        // string it was given at the start.
                        dataItem.FilePath = filePath;
                        dataItem.DataFlag = false;
                        dataList.Add(dataItem);
                        indexInList++;
                    }
                    MCLogger.E($"indexInList: {indexInList}");
                }
                else
                {
                    // In a plain listing only empty entries are skipped, so items of type none are
                    // kept. dataList must already exist, because this branch does not create it.
                    MCLogger.E("not root path, not internal storage");
                    for (int i = index; i < realCount; i++)
                    {
                        if (itemArray[i] == null)
                        {
                            continue;
                        }

                        itemJson = JsonNode.Parse(itemArray[i].ToString()).AsObject();
                        MCLogger.I($"item: {i}: {itemJson}");

                        // itemType is reset for each entry here, so a missing MEDIA_TYPE gives
                        // eItemNone instead of the previous entry's type.
                        MCCommonDefine.ContentItemType itemType = MCCommonDefine.ContentItemType.eItemNone;
                        if (itemJson != null && itemJson["MEDIA_TYPE"] != null)
                        {
                            itemType = MCUtility.GetInstance().convertMediaType((int)itemJson["MEDIA_TYPE"]);
                        }

                        MCLogger.I($"type: {itemType}");
                        if (itemType == MCCommonDefine.ContentItemType.eItemEmpty)
                        {
                            continue;
                        }

                        dataItem = new MCContentBaseModel(i, indexInList);
                        dataItem.MediaItemType = itemType;
                        if (itemJson != null && itemJson["FILE_PATH"] != null)
                        {
                            dataItem.FilePath = (string)itemJson["FILE_PATH"];
                            MCLogger.E("data filePath: " + dataItem.FilePath);
                        }

                        dataList.Add(dataItem);
                        indexInList++;
                    }
                }
            }
        }

        /// <summary>
        /// Parses the same way as the plain HRS listing, but also counts PVR items that are
        /// recording. dataList must already exist.
        /// </summary>
        private void getUsbItem(JsonObject itemList, int index)
        {
            MCLogger.E($"index:{index}");

            int realCount = (int)itemList["param_count"];
            MCLogger.E($"realCount: [{realCount}]");

            String itemStr = "";
            JsonObject itemJson = null;
            MCContentBaseModel dataItem = null;

            // Reset before the early returns, so a missing list leaves the recording count at 0
            // and not at the value from the last load.
            recordingNum = 0;
            if (itemList["param_item_list"] == null)
            {
                MCLogger.E("null itemlist, return");
                return;
            }

            itemStr = itemList["param_item_list"].ToString();
            MCLogger.E("itemStr: " + itemStr);
            JsonArray itemArray = JsonNode.Parse(itemStr).AsArray();
            MCLogger.E("item array: " + itemArray);

            if (itemArray == null)
            {
                MCLogger.E("null item array, return");
                return;
            }

            int indexInList = 0;
            // Items of type none are kept; only empty entries are skipped. indexInList starts at 0
            // for this call.
            for (int i = index; i < realCount; i++)
            {
                if (itemArray[i] == null)
                {
                    MCLogger.E($"null item:{i}");
                    continue;
                }

                itemJson = JsonNode.Parse(itemArray[i].ToString()).AsObject();
                MCLogger.I($"item: {i}: {itemJson}");

                MCCommonDefine.ContentItemType itemType = MCCommonDefine.ContentItemType.eItemNone;
                if (itemJson != null && itemJson["MEDIA_TYPE"] != null)
                {
                    itemType = MCUtility.GetInstance().convertMediaType((int)itemJson["MEDIA_TYPE"]);
                }

                MCLogger.I($"type: {itemType}");
                if (itemType == MCCommonDefine.ContentItemType.eItemEmpty)
                {
                    continue;
                }

                dataItem = new MCContentBaseModel(i, indexInList);
                dataItem.MediaItemType = itemType;
                if (itemJson != null && itemJson["FILE_PATH"] != null)
                {
                    dataItem.FilePath = (string)itemJson["FILE_PATH"];
                    MCLogger.E("data filePath: " + dataItem.FilePath);
                }

                // Only PVR entries that have a file path are checked with MCPvrApi.IsRecording.
                // Each one that is recording adds one to recordingNum, so recordingNum counts
                // recordings among the entries loaded by this call.
                if (itemType == MCCommonDefine.ContentItemType.eItemPvr)
                {
                    if (itemJson?["FILE_PATH"] != null)
                    {
                        dataItem.IsRecording = MCPvrApi.IsRecording((string)itemJson["FILE_PATH"]);
                    }
                    if (dataItem.IsRecording)
                    {
                        recordingNum++;
                        MCLogger.E($"getUsbItem i = [{i}], recordingNum = [{recordingNum}]");
                    }
                }

                dataList.Add(dataItem);
                indexInList++;
            }
        }

        /// <summary>
        /// A null itemList returns at once. The try block only wraps the logging of the object and
        /// its param_count key, and returns if that logging throws.
        /// </summary>
        private void getPTPItem(JsonObject itemList, int index)
        {
            MCLogger.E("");
            if (itemList == null)
            {
                MCLogger.E("itemList is null, return");
                return;
            }

            try
            {
                MCLogger.E("itemList:" + itemList);
                MCLogger.E("ContainsKey:" + itemList.ContainsKey("param_count"));
            }
            catch (Exception e)
            {
                MCLogger.E("error: " + e.Message);
                return;
            }

            int realCount = (int)itemList["param_count"];
            MCLogger.E("realCont:" + realCount);

            String itemStr = "";
            JsonArray itemArray = null;
            JsonObject itemJson = null;
            MCContentBaseModel dataItem = null;
            int indexInList = 0;

            // When param_item_list is absent, itemStr stays empty and that empty string is what
            // gets parsed below.
            if (itemList["param_item_list"] != null)
            {
                itemStr = itemList["param_item_list"].ToString();
            }
            MCLogger.E("itemStr:" + itemStr);

            //parse to JsonArray
            itemArray = JsonNode.Parse(itemStr).AsArray();
            MCLogger.E("itemArray:" + itemArray);
            if (itemArray != null)
            {
                // Loops from index to param_count like the other parsers, skipping null array
                // slots and entries that do not parse to an object.
                for (int i = index; i < realCount; i++)
                {
                    if (itemArray[i] == null)
                    {
                        MCLogger.I($"null itemArray {i}, continue");
                        continue;
                    }

                    itemJson = JsonNode.Parse(itemArray[i].ToString()).AsObject();
                    if (itemJson == null)
                    {
                        MCLogger.I($"null item {i}, continue");
                        continue;
                    }

                    // Unlike the USB and HRS parsers, MEDIA_TYPE is read here without checking
                    // that it exists.
                    MCCommonDefine.ContentItemType itemType = MCUtility.GetInstance().convertMediaType((int)itemJson["MEDIA_TYPE"]);
                    MCLogger.I($"ptp item {i} : type: {itemType}, item: {itemJson}");

                    if (itemType == MCCommonDefine.ContentItemType.eItemEmpty)
                    {
                        continue;
                    }

                    // PTP entries keep only their csf index, position and type, and FilePath is
                    // never set for them.
                    dataItem = new MCContentBaseModel(i, indexInList);
                    dataItem.MediaItemType = itemType;

                    dataList.Add(dataItem);
                    indexInList++;
                }
            }
        }
    }
}
