/*
 * Implements the edit-mode "select all" action for the content view and reports the resulting
 * selection summary. selectAllItem is the entry point and branches on editType. Delete runs a
 * recording-item pass and then a bulk selection by item type. Copy-to-TV walks photos one at a
 * time, checking each against a count limit and a storage limit. Other modes use the bulk
 * type-based selection. Afterwards list models get IsSelected, loaded grid tiles are checked and
 * updateSelectItems is called. The fields selTotalSize, disableImageCount and artBreakFlag carry
 * state between these passes. getEachTypeCount packs the view model's per-type counts into a JSON
 * payload and raises it as the "EditDataReady" event.
 */
using System;
using System.Text.Json.Nodes;

using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    public partial class MCContentViewBase : IBaseView
    {
        /*
         * when edit mode to send data to edit common view
         */
        private void getEachTypeCount()
        {
            // Builds the edit-mode summary from three sources: getSelectCount, the shared
            // selTotalSize field, and the per-type counts that contentViewModel.GetEachCount
            // writes into an EditCountParam. The summary is published through EventMediator.
            // totalItemCount is the sum of the per-type counts. For example, with 3 images, 2
            // music, 4 records and 1 video it is 10, or 6 in copy mode.
            int totalSelectCount = 0;

            // Its fields are read only after GetEachCount(param) has run, so that call must come
            // before the sums below.
            EditCountParam param = new EditCountParam();

            int selecCount = getSelectCount();

            MCLogger.E($"updateSelectItems selectItemCount: [{selecCount}]");

            contentViewModel.GetEachCount(param);

            totalSelectCount = param.imagecount + param.musiccount + param.recordcount + param.videocount + param.uhdcount + param.scsacount +
                               param.video360count + param.image360count;

            // Copy mode recomputes the total without recordcount, matching the type list used for
            // copy in selectAllItem.
            if (editType == MCCommonDefine.EditType.EDIT_TYPE_COPY)
            {
                totalSelectCount = param.imagecount + param.musiccount + param.videocount + param.uhdcount + param.scsacount + param.video360count
                    + param.image360count;
            }



            // The payload key names are what the "EditDataReady" listener receives.
            // selectTotalSize is whatever selTotalSize holds at this moment, so it reflects the
            // most recent selection pass.
            JsonObject jsData = new JsonObject();
            jsData["selectItemCount"] = selecCount;
            jsData["selectTotalSize"] = selTotalSize;
            jsData["totalItemCount"] = totalSelectCount;
            jsData["upfolderCount"] = param.upperFolderCount;
            jsData["totalCount"] = param.totalCount;
            jsData["folderCount"] = param.folderCount;

            MCLogger.E($"updateSelectItems: totalItemCount = [{totalSelectCount}]");

            // Any exception thrown while triggering the event is caught and only logged, so the
            // caller always returns normally.
            try
            {
                MCLogger.I("send data for EditModeView ");
                EventMediator.Trigger("EditDataReady", jsData);
            }
            catch (global::System.Exception e)
            {
                MCLogger.I("send data for EditModeView error: [" + e.Message + "]");
            }
        }

        /*
 * according current mode to select all record items
 */
        private void selectAllRecordItem()
        {
            // Asks the view model to select all record-type items and ignores the returned size.
            // It then scans the list for items whose IsRecording is true and calls
            // setItemSelectStatus for each one where getSelectState returns true.
            MCLogger.E("selectAllRecordItem ");

            int[] itemTypes = new int[] { (int)MCCommonDefine.ContentItemType.eItemRecord };

            long totalSize = contentViewModel.SetSelectAllItems(itemTypes);

            var dataList = contentViewModel.GetDataList();
            // A null list returns here, but SetSelectAllItems has already run above.
            if (dataList == null)
            {
                return;
            }

            int totalCount = dataList.Count;

            MCLogger.E("selectAllRecordItem, totalCount = " + totalCount.ToString());

            int recordingCount = 0;

            for (int i = 0; i < totalCount; i++)
            {
                // Entries that are not MCContentBaseModel are skipped, and they do not count
                // toward the recording limit.
                var itemBase = dataList[i] as MCContentBaseModel;

                if (itemBase == null)
                {
                    MCLogger.E("index: " + i.ToString() + ", itemBase is null, continue");
                    continue;
                }
                if (itemBase.IsRecording == true)
                {
                    recordingCount++;
                    MCLogger.E("selectAllRecordItem itemBase.IndexOfCsf = " + itemBase.IndexOfCsf.ToString());

                    // if not selected, select recording item
                    if (getSelectState(itemBase.IndexOfCsf) == true)
                    {
                        MCLogger.E("item -> " + itemBase.IndexOfCsf.ToString() + " is not in selected");
                        setItemSelectStatus(itemBase.IndexOfCsf);
                    }
                }
                // The loop stops after the second recording item is seen. For example, with
                // recordings at indices 1, 4 and 7, index 7 is never visited.
                if (recordingCount >= 2)
                {
                    break;
                }
            }

            MCLogger.End("selectAllRecordItem end");
        }

        /*
        * according current mode to select all photo items in art gallery mode (for art gallery)
        */
        private void selectAllPhotoItemInCNArt()
        {
            // Re-selects photos for the art gallery path one item at a time. Each photo must be
            // supported, the running count must stay below ART_GALLERY_NUM, and the running size
            // must fit the storage reported by GetArtAppAvailabelStorage. The first limit hit
            // shows a popup and ends the loop, so the photos selected before it stay selected.
            MCLogger.E("");

            // Clearing first lets select_count, which starts at zero, match the items actually
            // selected in this pass. selTotalSize is not assigned in this method before it starts
            // accumulating.
            deselectAllItem();

            int select_count = 0;

            MCLogger.E($"select Total photo Size = [{selTotalSize}] ");

            var dataList = contentViewModel.GetDataList();
            if (dataList == null)
            {
                return;
            }

            int totalCount = dataList.Count;

            MCLogger.E(" totalCount = " + totalCount.ToString());

            // Counts only photos found unselectable in this pass.
            disableImageCount = 0;

            for (int i = 0; i < totalCount; i++)
            {
                var itemBase = dataList[i] as MCContentBaseModel;

                if (itemBase == null)
                {
                    MCLogger.E("index: " + i.ToString() + ", itemBase is null, continue");
                    continue;
                }
                MCContentModel item = itemBase.ItemData;

                // When a model has no ItemData and DataFlag is false, the item is requested
                // through onGetItem with needRefresh false and ItemData is read again. If it is
                // still null, the entry is skipped.
                if (item == null)
                {
                    MCLogger.E($" [{i}] - item is null");
                    if (itemBase.DataFlag == false)
                    {
                        JsonObject jdata = new JsonObject();
                        jdata["itemIndex"] = itemBase.IndexInList;
                        jdata["needRefresh"] = false;
                        onGetItem(jdata);
                    }

                    item = itemBase.ItemData;
                    if (item == null)
                    {
                        MCLogger.I(" get null item, error......");
                        continue;
                    }
                }

                // Only photo and 360-photo entries are considered. Other types pass through the
                // loop untouched.
                if ((itemBase.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto || itemBase.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo))
                {
                    MCLogger.E($"item index : [{i}] .PhotoSelectable : {item.PhotoSelectable.ToString()}");

                    // A photo already marked unselectable is counted as disabled and skipped
                    // without asking the utility again.
                    if (item.PhotoSelectable == false)
                    {
                        disableImageCount++;
                        MCLogger.E("not supported photo itemBase.IndexOfCsf = " + itemBase.IndexOfCsf.ToString());

                        continue;
                    }

                    // An empty PhotoDisbaleString means the photo has not been evaluated yet. The
                    // verdict is stored in PhotoSelectable, PhotoDisbaleType and
                    // PhotoDisbaleString, so later passes take a cached branch. If ret is null,
                    // the photo is neither counted nor selected.
                    if (string.IsNullOrEmpty(item.PhotoDisbaleString))
                    {
                        var ret = MCUtility.GetInstance().GetItemCopyToTVDisabelStr(itemBase) as JsonObject;
                        if (ret != null)
                        {
                            if ((bool)(ret["support"]) == false)
                            {
                                MCLogger.E($" check [{i}] item support = [{((bool)ret["support"])}]");

                                disableImageCount++;
                                item.PhotoSelectable = false;
                                item.PhotoDisbaleType = ret["disableType"].ToString();

                                // For the resolution case, the resource text gets width in place
                                // of {0} and height in place of {1}. For example, a 8000x6000
                                // photo yields the text with 8000 and 6000 filled in. Other
                                // disable types use the guideInfor string from the utility result.
                                if (!string.IsNullOrEmpty(item.PhotoDisbaleType) && item.PhotoDisbaleType.Equals("NOT_SUPPORTED_ART_RESOLUTION"))
                                {
                                    string str = TextResources.TextResources.Resources.TV_SID_MYCONTENT_MIX_CBSEP_MAX_AVAIL_RESOLUTION_CURRENT?.Replace("{0}", item.Width.ToString());
                                    item.PhotoDisbaleString = str?.Replace("{1}", item.Height.ToString());

                                    MCLogger.E(" select all photo items item.PhotoDisbaleString  = [" + item.PhotoDisbaleString + "]");
                                }
                                else
                                {
                                    item.PhotoDisbaleString = ret["guideInfor"].ToString();
                                }
                                continue;
                            }

                            // for checking art gallery app count
                            if (MCUtility.GetInstance().IsArtGallerySupport == true)
                            {
                                // This check runs before the photo is added, so the break happens
                                // when select_count already equals ART_GALLERY_NUM. With a limit
                                // of N, N photos get selected and the popup appears only if a
                                // further unevaluated supported photo exists.
                                if (select_count > MCOSDDefines.ART_GALLERY_NUM - 1)
                                {
                                    MCLogger.E("-select count > 30");
                                    JsonObject jsMsg = new JsonObject
                                    {
                                        ["msgBoxType"] = (int)MCCommonDefine.PopupMsgBoxType.MSG_BOX_OVER_ART_APP_MAX_NUM
                                    };

                                    PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jsMsg);

                                    break;
                                }
                            }

                            // The size is added tentatively before the storage check. Both sides
                            // are compared in the unit of selTotalSize divided by KB.
                            selTotalSize += item.Size;

                            MCLogger.E($"current selTotalSize/KB  = [{selTotalSize / KB}]");

                            // check supported
                            if ((ulong)selTotalSize / KB > MCUtility.GetInstance().GetArtAppAvailabelStorage())
                            {
                                // On overflow the flag is set, a popup is shown and the item's
                                // size is subtracted back, so selTotalSize counts only selected
                                // photos. For example, at 480 and with a limit of 500, an item
                                // worth 30 gives 510, which is rolled back to 480 before the loop
                                // ends.
                                artBreakFlag = true;
                                JsonObject jsMsg2 = new JsonObject
                                {
                                    ["msgBoxType"] = (int)MCCommonDefine.PopupMsgBoxType.MSG_BOX_EXCEED_ART_APP_MAX_SIZE_2
                                };

                                PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jsMsg2);

                                selTotalSize -= item.Size;

                                MCLogger.E($"to break the for process selTotalSize = [{selTotalSize}]");
                                break;
                            }

                            // Caching "supported" lets the next pass skip the utility query and go
                            // straight to the cached branch.
                            item.PhotoDisbaleString = "supported";

                            // The selection is recorded three ways: in the selection state by
                            // IndexOfCsf, on the model through IsSelected, and on the visible tile
                            // by list position i.
                            setItemSelectStatus(itemBase.IndexOfCsf);

                            itemBase.IsSelected = true;


                            setItemCheckStatus(i);

                            MCLogger.E($"*** supported photo item.Size = [{item.Size}], selTotalSize = [{selTotalSize}]");

                            select_count++;

                            MCLogger.E($"*** after select selectCount = [{select_count}]");

                            continue;
                        }
                    }
                    else
                    {
                        // Photos cached as "supported" are re-added and checked against storage
                        // again. A non-empty string other than "supported" selects nothing here.
                        if (item.PhotoDisbaleString.Equals("supported"))
                        {
                            selTotalSize += item.Size;
                            MCLogger.E($"supported after select selTotalSize/KB = [{selTotalSize / KB}]");
                            // check supported
                            if ((ulong)selTotalSize / KB > MCUtility.GetInstance().GetArtAppAvailabelStorage())
                            {
                                artBreakFlag = true;
                                JsonObject jsMsg2 = new JsonObject
                                {
                                    ["msgBoxType"] = (int)MCCommonDefine.PopupMsgBoxType.MSG_BOX_EXCEED_ART_APP_MAX_SIZE_2
                                };

                                PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jsMsg2);

                                selTotalSize -= item.Size;
                                MCLogger.E($"to break the for process, selTotalSize = [{selTotalSize}]");
                                break;
                            }

                            setItemSelectStatus(itemBase.IndexOfCsf);

                            itemBase.IsSelected = true;

                            setItemCheckStatus(i);

                            MCLogger.E($".........supported photo item.Size = [{item.Size}], selTotalSize = [{selTotalSize}]");

                            select_count++;
                        }

                        MCLogger.E($"... end of for,  after select selectCount = [{select_count}], selTotalSize = [{selTotalSize}]");

                        // for checking art gallery app count
                        if (MCUtility.GetInstance().IsArtGallerySupport == true)
                        {
                            if (select_count > MCOSDDefines.ART_GALLERY_NUM - 1)
                            {
                                MCLogger.E("select count > 30");
                                JsonObject jsMsg = new JsonObject
                                {
                                    ["msgBoxType"] = (int)MCCommonDefine.PopupMsgBoxType.MSG_BOX_OVER_ART_APP_MAX_NUM
                                };

                                PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jsMsg);

                                break;
                            }
                        }
                        continue;
                    }
                }
            }

            MCLogger.End($" checked selectCount = [{select_count}]. disableImageCount = [{disableImageCount}], selTotalSize = [{selTotalSize}]");
        }

        /*
         * according current mode to select all photo items (for other Apps that are not art gallery)
         */
        private void selectAllPhotoItem()
        {
            // Does the same per-photo walk as the art gallery variant, with the same lazy loading,
            // caching of the verdict and storage limit, but without the ART_GALLERY_NUM count
            // limit. selectAllItem reads artBreakFlag after this returns to decide whether to
            // apply the bulk tail.
            MCLogger.E("selectAllPhotoItem ");

            deselectAllItem();

            int select_count = 0;

            MCLogger.E($"select Total photo Size = [{selTotalSize}] ");

            var dataList = contentViewModel.GetDataList();
            if (dataList == null)
            {
                return;
            }

            int totalCount = dataList.Count;

            MCLogger.E(" totalCount = " + totalCount.ToString());

            disableImageCount = 0;

            for (int i = 0; i < totalCount; i++)
            {
                // Entries that are not MCContentBaseModel are skipped without touching any
                // counter.
                var itemBase = dataList[i] as MCContentBaseModel;

                if (itemBase == null)
                {
                    MCLogger.E("index: " + i.ToString() + ", itemBase is null, continue");
                    continue;
                }
                MCContentModel item = itemBase.ItemData;

                // A missing ItemData is requested once through onGetItem when DataFlag is false.
                // If it is still null after that request, the item is skipped.
                if (item == null)
                {
                    MCLogger.E($" [{i}] - item is null");
                    if (itemBase.DataFlag == false)
                    {
                        JsonObject jdata = new JsonObject();
                        jdata["itemIndex"] = itemBase.IndexInList;
                        jdata["needRefresh"] = false;
                        onGetItem(jdata);
                    }

                    item = itemBase.ItemData;
                    if (item == null)
                    {
                        MCLogger.I(" null item......error");
                        continue;
                    }
                }

                if ((itemBase.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto || itemBase.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo))
                {
                    MCLogger.E($"item index : [{i}] .PhotoSelectable : {item.PhotoSelectable.ToString()}");

                    // A cached unselectable photo only increments disableImageCount.
                    if (item.PhotoSelectable == false)
                    {
                        disableImageCount++;
                        MCLogger.E("not supported photo itemBase.IndexOfCsf = " + itemBase.IndexOfCsf.ToString());

                        continue;
                    }

                    // The first evaluation stores the utility's verdict on the item, so repeated
                    // select-all calls reuse it.
                    if (string.IsNullOrEmpty(item.PhotoDisbaleString))
                    {
                        var ret = MCUtility.GetInstance().GetItemCopyToTVDisabelStr(itemBase) as JsonObject;
                        if (ret != null)
                        {
                            if ((bool)(ret["support"]) == false)
                            {
                                MCLogger.E($" check [{i}] item support = [{((bool)ret["support"])}]");

                                disableImageCount++;
                                item.PhotoSelectable = false;
                                item.PhotoDisbaleType = ret["disableType"].ToString();

                                if (!string.IsNullOrEmpty(item.PhotoDisbaleType) && item.PhotoDisbaleType.Equals("NOT_SUPPORTED_ART_RESOLUTION"))
                                {
                                    string str = TextResources.TextResources.Resources.TV_SID_MYCONTENT_MIX_CBSEP_MAX_AVAIL_RESOLUTION_CURRENT?.Replace("{0}", item.Width.ToString());
                                    item.PhotoDisbaleString = str?.Replace("{1}", item.Height.ToString());

                                    MCLogger.E(" select all photo items item.PhotoDisbaleString  = [" + item.PhotoDisbaleString + "]");
                                }
                                else
                                {
                                    item.PhotoDisbaleString = ret["guideInfor"].ToString();
                                }
                                continue;
                            }

                            // Storage is checked after the size is added. On overflow the size is
                            // subtracted back before breaking, so selTotalSize stays equal to the
                            // sum of the selected photos.
                            selTotalSize += item.Size;
                            MCLogger.E($"current selTotalSize/KB  = [{selTotalSize / KB}]");
                            // check supported
                            if ((ulong)selTotalSize / KB > MCUtility.GetInstance().GetArtAppAvailabelStorage())
                            {
                                artBreakFlag = true;
                                JsonObject jsMsg2 = new JsonObject
                                {
                                    ["msgBoxType"] = (int)MCCommonDefine.PopupMsgBoxType.MSG_BOX_EXCEED_ART_APP_MAX_SIZE_2
                                };

                                PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jsMsg2);

                                selTotalSize -= item.Size;

                                MCLogger.E($"to break the for process selTotalSize = [{selTotalSize}]");
                                break;
                            }

                            item.PhotoDisbaleString = "supported";

                            setItemSelectStatus(itemBase.IndexOfCsf);

                            itemBase.IsSelected = true;


                            setItemCheckStatus(i);

                            MCLogger.E($"*** supported photo item.Size = [{item.Size}], selTotalSize = [{selTotalSize}]");

                            select_count++;

                            MCLogger.E($"*** after select selectCount = [{select_count}]");

                            continue;
                        }
                    }
                    else
                    {
                        // Only items cached as "supported" are selected again in this branch, and
                        // each one still goes through the storage check.
                        if (item.PhotoDisbaleString.Equals("supported"))
                        {
                            selTotalSize += item.Size;
                            MCLogger.E($"supported after select selTotalSize/KB = [{selTotalSize / KB}]");
                            // check supported
                            if ((ulong)selTotalSize / KB > MCUtility.GetInstance().GetArtAppAvailabelStorage())
                            {
                                artBreakFlag = true;
                                JsonObject jsMsg2 = new JsonObject
                                {
                                    ["msgBoxType"] = (int)MCCommonDefine.PopupMsgBoxType.MSG_BOX_EXCEED_ART_APP_MAX_SIZE_2
                                };

                                PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jsMsg2);

                                selTotalSize -= item.Size;
                                MCLogger.E($"to break the for process, selTotalSize = [{selTotalSize}]");
                                break;
                            }

                            setItemSelectStatus(itemBase.IndexOfCsf);

                            itemBase.IsSelected = true;

                            setItemCheckStatus(i);

                            MCLogger.E($".........supported photo item.Size = [{item.Size}], selTotalSize = [{selTotalSize}]");

                            select_count++;
                        }

                        MCLogger.E($".........end of for,  after select selectCount = [{select_count}], selTotalSize = [{selTotalSize}]");
                        continue;
                    }
                }
            }

            MCLogger.End($" checked selectCount = [{select_count}]. disableImageCount = [{disableImageCount}], selTotalSize = [{selTotalSize}]");
        }

        /*
 * set item check status
 */

        private void setItemCheckStatus(int index)
        {
            // Converts the flat list index into a group and item position, then checks the tile
            // only if it is currently loaded and not Disabled. Tiles that are not loaded return
            // null and are left alone. This method never unchecks a tile.
            int groupIndex = 0, itemIndex = 0;
            getGroupAndIndex(out groupIndex, out itemIndex, index);
            ImageTileBottom item = null;
            if (gridListView.GetList() != null)
            {
                item = gridListView.GetList().GetLoadedItemView(groupIndex, itemIndex) as ImageTileBottom;
            }
            if (item != null)
            {
                if (item?.Disabled == false)
                {
                    MCLogger.E("selectAllCheckBox i  with true");
                    item.Checked = true;
                }
            }
        }

        /*
         * select all items
         */
        private void selectAllItem()
        {
            // Dispatches select-all by editType. An empty or null list returns before any state
            // changes.
            int count = 0;

            if (contentViewModel.GetDataList() != null)
            {
                count = contentViewModel.GetDataList().Count;
            }

            MCLogger.E("selectAllItem count = " + count.ToString());

            if (count == 0)
            {
                MCLogger.E("selectAllItem count is 0, no item, return");
                return;
            }
            // Delete does not return here. It continues into the else branch below, whose type
            // list includes eItemRecord.
            if (editType == MCCommonDefine.EditType.EDIT_TYPE_DELETE)
            {
                this.selectAllRecordItem();
            }

            if (editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
            {
                if (MCUtility.GetInstance().IsArtGallerySupport == true)
                {
                    MCLogger.E("send to art gallery mode");

                    // The art gallery path returns after the per-photo pass. It skips the bulk
                    // IsSelected and checkbox tail and does not clear artBreakFlag.
                    this.selectAllPhotoItemInCNArt();
                    updateSelectItems();
                    return;
                }
                else
                {
                    this.selectAllPhotoItem();
                    updateSelectItems();
                    // After a storage overflow the flag is cleared and the method returns, leaving
                    // the partial selection as it is. Without an overflow, execution continues to
                    // the common tail below.
                    if (artBreakFlag == true)
                    {
                        MCLogger.E("no need to set check flag, return");
                        artBreakFlag = false;
                        return;
                    }
                }
            }
            else
            {
                int[] itemTypes;

                // The copy list omits eItemRecord, consistent with the count that getEachTypeCount
                // reports for copy.
                if (editType == MCCommonDefine.EditType.EDIT_TYPE_COPY)
                {
                    itemTypes = new int[] { (int)MCCommonDefine.ContentItemType.eItemMusic, (int)MCCommonDefine.ContentItemType.eItemPhoto,
                    (int)MCCommonDefine.ContentItemType.eItemVideoHLS, (int)MCCommonDefine.ContentItemType.eItemVideoUHD,
                    (int)MCCommonDefine.ContentItemType.eItem360Video,
                    (int)MCCommonDefine.ContentItemType.eItem360Photo};
                }
                else
                {
                    itemTypes = new int[] { (int)MCCommonDefine.ContentItemType.eItemMusic, (int)MCCommonDefine.ContentItemType.eItemPhoto,
                    (int)MCCommonDefine.ContentItemType.eItemVideoHLS, (int)MCCommonDefine.ContentItemType.eItemRecord, (int)MCCommonDefine.ContentItemType.eItemVideoUHD,
                    (int)MCCommonDefine.ContentItemType.eItem360Video,
                    (int)MCCommonDefine.ContentItemType.eItem360Photo};
                }

                long totalSize = contentViewModel.SetSelectAllItems(itemTypes);

                // Replaces the running size with the view model's total for the selected types.
                selTotalSize = totalSize;

                MCLogger.E("selectAllItem selTotalSize:" + selTotalSize.ToString());
            }

            // The list is fetched again, but the loop still uses the count read at the start of
            // the method.
            var dataArray = contentViewModel.GetDataList();
            for (int i = 0; i < count; i++)
            {
                var item = dataArray[i] as MCContentBaseModel;
                MCLogger.E("selectAllItem item " + i.ToString());

                if (item != null)
                {
                    item.IsSelected = true;
                }
            }

            // Checks every loaded, enabled tile, then refreshes the selection summary.
            selectAllCheckBox(true);

            updateSelectItems();

            MCLogger.End("selectAllItem");
        }

        /// <summary>
        /// Sets Checked to flag on every loaded tile that is not Disabled, using getGroupAndIndex
        /// for each list index. The loop does nothing when the list is null or empty. Tiles that
        /// are not loaded keep their state until they are rebuilt.
        /// </summary>
        private void selectAllCheckBox(bool flag)
        {
            MCLogger.E("selectAllCheckBox");


            int groupIndex = 0, itemIndex = 0;

            int count = 0;

            if (contentViewModel.GetDataList() != null)
            {
                count = contentViewModel.GetDataList().Count;
            }

            for (int i = 0; i < count; i++)
            {
                getGroupAndIndex(out groupIndex, out itemIndex, i);
                ImageTileBottom item = null;
                if (gridListView.GetList() != null)
                {
                    item = gridListView.GetList().GetLoadedItemView(groupIndex, itemIndex) as ImageTileBottom;
                }
                if (item != null)
                {
                    if (item?.Disabled == false)
                    {
                        MCLogger.E($"selectAllCheckBox [{i}]  with: {flag.ToString()}");
                        item.Checked = flag;
                    }
                }

            }

            MCLogger.End("selectAllCheckBox");
        }
    }
}
