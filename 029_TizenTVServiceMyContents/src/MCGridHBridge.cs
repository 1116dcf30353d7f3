/*
 * Adapts grouped media content to a FLUX grid through the Bridge base class, which asks it for
 * group and item counts, item sizes and group titles, and calls it to create, bind and destroy
 * tile components. The grid data is a list of groups, each a list of objects read as
 * MCContentBaseModel, with a separate list of group models, held at the same index, supplying the
 * titles. ResetData swaps in a whole new data set and triggers a full reset, while UpdateData,
 * UpdateThumbnailAfterRequest and UpdateDataFromHrs refresh or enrich single items in place. Edit
 * mode and edit type are held here and passed to every tile when it is bound or updated, and tiles
 * get focus handlers that toggle their folder icon.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using TextResources;
using System.Globalization;
using Tizen.Multimedia;
using static Tizen.TV.Service.MyContents.Interop.Streamline;
using Tizen.NUI.Binding;
using System.Linq;
using Tizen.TV.System;

using TizenColor = Tizen.NUI.Color;

namespace Tizen.TV.Service.MyContents
{
    public class MCGridHBridge : Bridge
    {
        /// <summary>
        /// Outer list holds one entry per group and each inner list holds that group's items;
        /// entries that are not MCContentBaseModel read as null through the casts below.
        /// </summary>
        private List<List<Object>> mDatas;

        /// <summary>
        /// Chooses which tile class OnCreateItemView builds and whether focus changes toggle the
        /// folder icon.
        /// </summary>
        private MCCommonDefine.ContentViewType viewType;
        private bool editMode = false;
        private MCCommonDefine.EditType editModeType = MCCommonDefine.EditType.EDIT_TYPE_NONE;

        /// <summary>
        /// Parallel to mDatas by index; GetTitleText casts each entry to MCContentGroupModel.
        /// </summary>
        private List<Object> groupTitleList;
        /// <summary>
        /// Compared with one exact sort key in GetTitleText to pick channel-number titles over date
        /// titles.
        /// </summary>
        private string sortType;

        /// <summary>
        /// When true, every group title is a single space.
        /// </summary>
        private bool isSingleGroup;
        public MCGridHBridge(List<List<Object>> datas, List<Object> groupTitle, MCCommonDefine.ContentViewType viewType,
    string sortType, bool isInEdit, MCCommonDefine.EditType editType, bool singleGroupFlag, int GirdHeight)
            : base()
        {

            this.mDatas = datas;
            this.viewType = viewType;
            this.editMode = isInEdit;
            this.editModeType = editType;
            this.isSingleGroup = singleGroupFlag;

            groupTitleList = groupTitle;
            this.sortType = sortType;

            MCLogger.E("new GridListDataBridge");

        }

        /// <summary>
        /// The setter only stores the flag; tiles pick it up the next time they are bound or
        /// updated, since nothing is refreshed here.
        /// </summary>
        public bool EditMode
        {
            get
            {
                return editMode;
            }
            set
            {
                editMode = value;
            }
        }

        public MCCommonDefine.EditType EditModeType
        {
            get => editModeType;
            set => editModeType = value;
        }

        /// <summary>
        /// Asks the base class to refresh one item. An index outside the group's current item count
        /// is ignored, so stale indexes after a reset do nothing.
        /// </summary>
        public void UpdateData(int groupIndex, int index)
        {
            MCLogger.E("UpdateData with notify");

            if (index < 0 || index >= GetItemCount(groupIndex))
            {
                return;
            }
            NotifyDataChanged(groupIndex, index, 1);
        }

        /// <summary>
        /// Refreshes an already-created tile in place instead of rebinding it. It returns silently
        /// unless the index is in range, the component is an MCThumbnailView and a model exists at
        /// that position.
        /// </summary>
        public void UpdateThumbnailAfterRequest(Component obj, int groupIndex, int index)
        {
            MCLogger.E("");

            if (index < 0 || index >= GetItemCount(groupIndex))
            {
                return;
            }

            if (obj == null)
            {
                return;
            }
            MCThumbnailView tmp = obj as MCThumbnailView;
            if (tmp == null)
            {
                return;
            }

            MCLogger.E($"update groupIndex = [{groupIndex}] , index = [{index}] ");

            MCContentBaseModel mediaItemInfo = GetData(index, groupIndex);
            if (mediaItemInfo == null)
            {
                return;
            }
            MCLogger.E($"item type :  [{mediaItemInfo.MediaItemType}]  ");

            // Folder items get a full UpdateItem because they have no thumbnail of their own;
            // every other type only has its thumbnail information updated.
            if (mediaItemInfo.MediaItemType == MCCommonDefine.ContentItemType.eItemFolder)
            {
                MCLogger.E($"to update folder item");
                tmp.UpdateItem(mediaItemInfo, groupIndex, index, editModeType, editMode);
            }
            else
            {
                MCLogger.E($"to update thumbnail");
                tmp.UpdateItemThumbnailInfor(mediaItemInfo, groupIndex, index, editModeType, editMode);
            }
        }

        /// <summary>
        /// A null data list is ignored and leaves the current data, titles and flags untouched.
        /// Otherwise every field is replaced before NotifyDataReset, so the grid's later callbacks
        /// already read the new state.
        /// </summary>
        public void ResetData(List<List<Object>> datas, List<Object> groupTitle, MCCommonDefine.ContentViewType viewType,
        string sortType, bool isInEdit, MCCommonDefine.EditType editType, bool singleGroupFlag, int GirdHeight)
        {
            MCLogger.E("");
            if (datas == null)
            {
                MCLogger.E("null datas, return");
                return;
            }
            MCLogger.E($".... datas count : {datas.Count}");
            this.mDatas = datas;
            this.viewType = viewType;
            this.editMode = isInEdit;
            this.editModeType = editType;
            this.isSingleGroup = singleGroupFlag;

            groupTitleList = groupTitle;
            this.sortType = sortType;
            NotifyDataReset(true);
        }

        public override int GetGroupCount()
        {
            MCLogger.E("");

            if (mDatas == null)
            {
                MCLogger.E("null data, return");
                return 0;
            }
            return mDatas.Count;
        }
        /// <summary>
        /// Returns zero when there is no data or the group entry is null, so an empty group just
        /// shows no items.
        /// </summary>
        public override int GetItemCount(int groupIndex)
        {
            MCLogger.E("");
            if (mDatas == null)
            {
                MCLogger.E("null datas, return");
                return 0;
            }
            MCLogger.E($"group {groupIndex} count : {mDatas[groupIndex]?.Count}");
            if (mDatas[groupIndex] == null)
            {
                MCLogger.E("data exception, return");
                return 0;
            }
            return mDatas[groupIndex].Count;
        }

        /// <summary>
        /// Every item gets the same fixed browser size whatever its position or state, which
        /// matches the size set on tiles in OnBindItemView.
        /// </summary>
        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            MCLogger.E($"groupIndex: [{groupIndex}], itemIndex: {itemIndex}, state: {state}");
            return new UnitSize(MCOSDDefines.BROWSER_ITEM_WIDTH, MCOSDDefines.BROWSER_ITEM_HEIGHT);
        }

        /// <summary>
        /// Builds the header text for one group. A single space is returned for single-group mode,
        /// a missing or empty title list, an index past the title list, and an empty title. A parse
        /// failure returns an empty string instead.
        /// </summary>
        public override string GetTitleText(int groupIndex)
        {
            MCLogger.E($"group index : {groupIndex}");
            string groupTitle = " ";

            if (isSingleGroup)
            {
                return groupTitle;
            }

            DateTime tmepDate;
            string tempstring = null;

            if (groupTitleList == null)
            {
                MCLogger.E("GetGroupTitleView  groupTitleList is null, return");
                return groupTitle;
            }

            int groupCount = groupTitleList.Count;
            MCLogger.E("GetGroupTitleView  groupCount:" + groupCount.ToString());
            if (groupCount <= 0)
            {
                return groupTitle;
            }
            if (groupIndex >= groupCount)
            {
                MCLogger.E("GetGroupTitleView  groupIndex >= groupTitleList.Count, return");
                return groupTitle;
            }

            MCLogger.E("GetGroupTitleView  groupIndex:" + groupIndex.ToString());
            MCContentGroupModel itemModel = (MCContentGroupModel)groupTitleList[groupIndex];
            try
            {
                // Channel-number sorting prefixes the group's title with the localized channel
                // label, so a title of "7" becomes that label, a space and "7".
                if (this.sortType == "CATEGORY-FOLDER-CHANNEL_NUM")
                {
                    MCLogger.E("getGroups itemModel.Title: " + groupIndex.ToString() + itemModel.Title + "title");
                    tempstring = itemModel.Title;
                    if (tempstring == "")
                    {
                        groupTitle = " ";
                    }
                    else
                    {
                        tempstring = TextResources.TextResources.Resources.COM_TV_SID_CH_CAPITAL + " " + tempstring;
                        MCLogger.E("addGroupTitle add CH str = " + tempstring);
                        groupTitle = tempstring;
                    }
                }
                else
                {
                    MCLogger.E("getGroups groupIndex: " + groupIndex.ToString() + " Title: " + itemModel.Title);
                    tempstring = itemModel.Title;
                    if (tempstring == "")
                    {
                        groupTitle = " ";
                    }
                    else
                    {
                        // Any other sort treats the title as an eight-digit year-month-day string;
                        // a title in another format throws, and the catch below turns that into an
                        // empty title.
                        tmepDate = DateTime.ParseExact(tempstring, "yyyyMMdd",
                                                               CultureInfo.InvariantCulture);
                        groupTitle = MCUtility.GetInstance().GetDateText(tmepDate);
                        MCLogger.E("[GridListView] Text = " + groupTitle);
                    }
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("getGroups time error: " + ex.Message);
                groupTitle = "";
            }
            return groupTitle;
        }
        /// <summary>
        /// Note the argument order: item index first, then group index. Out-of-range or negative
        /// indexes and missing data return null instead of throwing.
        /// </summary>
        public MCContentBaseModel GetData(int itemIndex, int groupIndex)
        {
            MCLogger.E($"itemIndex : {itemIndex}, groupIndex: {groupIndex}");
            if (itemIndex < 0 || groupIndex < 0)
            {
                MCLogger.E("itemIndex or groupIndex is invalid, return");
                return null;
            }
            if (mDatas == null)
            {
                MCLogger.E("mDatas empty");
                return null;
            }

            if (groupIndex >= mDatas.Count)
            {
                MCLogger.E($"groupIndex out range, groupIndex: [{groupIndex}], mDatas.Count: [{mDatas.Count}]");
                return null;
            }

            if (itemIndex >= mDatas[groupIndex].Count)
            {
                MCLogger.E($"itemIndex out range, itemIndex: [{itemIndex}], GetData mDatas groupIndex Count: [{mDatas[groupIndex].Count}]");
                return null;
            }

            // The "as" cast gives null for entries of any other type, so callers must check the
            // result.
            MCContentBaseModel itemBase = mDatas[groupIndex][itemIndex] as MCContentBaseModel; ;

            return itemBase;
        }

        // sd : (group, path) : original (0, "////////////" + fPath); update from HRS(1, "////////////" + "fPath")
        // => (groupIdx, itemIdx) : (0, itemIdx) + ((1, itemIdx) or (1, -1)), assume the file path is valid; => paht is key
        public MCContentBaseModel UpdateDataFromHrs(int itemIdx, int grpIdx, string contentId, string path, long duration,
                                                                      string album, string artist, string genre, int width, int height, int stitch_type,
                                                                      string date)
        {
            // The incoming indexes only need to be in range; the item that gets updated is found
            // by matching the file path.
            MCLogger.E($"itemIdx : {itemIdx}, grpIdx : {grpIdx}, contentId : {contentId}");
            MCLogger.E("path : " + path);

            int groupIndex = grpIdx;
            int itemIndex = itemIdx;
            if (itemIndex < 0 || groupIndex < 0)
            {
                MCLogger.E("invalid itemIndex or groupIndex, return");
                return null;
            }

            if (mDatas == null)
            {
                MCLogger.E("mDatas empty");
                return null;
            }

            int grpCount = mDatas.Count;

            MCLogger.E($"grpCount : {grpCount}");
            if (groupIndex >= mDatas.Count)
            {
                MCLogger.E($"groupIndex: {groupIndex} out range, mDatas.Count: {mDatas.Count}");
                return null;
            }

            if (itemIndex >= mDatas[groupIndex].Count)
            {
                MCLogger.E($"itemIndex out range, itemIndex: [{itemIndex}], group item Count: {mDatas[groupIndex].Count}");
                return null;
            }

            MCContentBaseModel itemBase = null;

            int findIdx = -1;

            // Groups are scanned in order and items within each group in order, and the first
            // model whose FilePath equals the path wins. findIdx stays -1 until a match is found,
            // so a group with no match is skipped and the next is tried.
            try
            {
                if (grpCount >= 0)
                {
                    MCContentBaseModel temp = null;
                    for (int idx = 0; idx < grpCount; idx++)
                    {
                        for (int itemIdx1 = 0; itemIdx1 < mDatas[idx].Count; itemIdx1++)
                        {
                            object tempObj = mDatas[idx][itemIdx1];
                            if (tempObj != null)
                            {
                                temp = tempObj as MCContentBaseModel;
                                if (temp != null)
                                {
                                    if (temp.FilePath == path)
                                    {
                                        findIdx = itemIdx1;
                                        MCLogger.E($"findIdx : {findIdx}");
                                        break;
                                    }
                                }
                            }
                        }
                        MCLogger.E($"findIdx : {findIdx}");
                        if (findIdx < 0 || findIdx >= mDatas[idx].Count)
                        {
                            MCLogger.E("invalid index continue");
                            continue;
                        }
                        else
                        {
                            // The found group replaces the caller's group index, so the item can
                            // be updated even when it now sits in a different group than the
                            // caller gave.
                            groupIndex = idx;
                            MCLogger.E($" current group {idx}, break current for");
                            break;
                        }
                    }
                }

                // Reached with findIdx still -1 when no group held the path, and then nothing is
                // changed.
                if (findIdx < 0 || findIdx >= mDatas[groupIndex].Count)
                {
                    MCLogger.E($" not find item, invalid: {findIdx}, not update, return");
                    return null;
                }
                MCLogger.E($"groupIndex: {groupIndex}");
                itemIndex = findIdx;
                MCLogger.E($"groupIndex : {groupIndex}, itemIndex: {itemIndex}");
                if (mDatas[groupIndex][itemIndex] != null)
                {
                    itemBase = mDatas[groupIndex][itemIndex] as MCContentBaseModel;
                }
                if (itemBase == null)
                {
                    MCLogger.E($"null itemBase[{groupIndex}][{itemIndex}], error, return");
                    return null;
                }

                // The metadata is written into the model's ItemData, so a model without ItemData
                // cannot be updated.
                MCContentModel content = itemBase.ItemData;
                if (content == null)
                {
                    MCLogger.E("null itemData, return");
                    return null;
                }

                content.Duration = duration;

                // Music items store artist, album and genre, and every other type stores width,
                // height and stitch type. The width and height values are discarded for music, and
                // the tag values for the rest.
                if (itemBase.MediaItemType == MCCommonDefine.ContentItemType.eItemMusic)
                {
                    content.Artist = artist;
                    content.Album = album;
                    content.Genre = genre;
                }
                else
                {
                    content.Width = width;
                    content.Height = height;
                    content.StitchType = stitch_type;
                }
                content.strDate = date;
                // Both flags mark the model as filled in; the method returns the model and does
                // not redraw the tile, so the caller must trigger the refresh.
                itemBase.DataFlag = true;
                itemBase.HrsDataFlag = true; // indicate this set is from Hrs cb
            }
            catch (Exception e)
            {
                MCLogger.E("error : " + e.Message);
            }
            return itemBase;
        }

        //Assigning Focus Image event for view items
        private void focusLost(object sender, EventArgs e)
        {
            MCLogger.E("item focusLost");
            Component item = sender as Component;
            if (item == null)
            {
                return;
            }

            MCThumbnailView currView = item as MCThumbnailView;
            if (currView == null)
            {
                return;
            }

            if (viewType != MCCommonDefine.ContentViewType.ALL)
            {
                currView.updatefoldericon(false);
            }
        }

        //Assigning Focus Image event for view items
        private void focusGained(object sender, EventArgs e)
        {
            MCLogger.E("item FocusGained");
            Component item = sender as Component;
            if (item == null)
            {
                return;
            }

            MCThumbnailView currView = item as MCThumbnailView;
            if (currView == null)
            {
                return;
            }

            if (null == currView.MainImg)
            {
                currView.CreateCenterImage(null);
            }
            if (viewType != MCCommonDefine.ContentViewType.ALL)
            {
                currView.updatefoldericon(true);
            }
        }
        /// <summary>
        /// The parameter is only logged; the tile class is chosen from the bridge's own viewType
        /// field, which the parameter shadows. ALL builds MCAllContentThumbnailView, the five media
        /// views build MCThumbnailView, and any other view type returns null.
        /// </summary>
        public override Component OnCreateItemView(string viewType)
        {
            // The numeric id opens a timing span that StreamLineLog.End(200) below closes, so the
            // two calls must keep the same id.
            StreamLineLog.Start(200, AnnotateColor.Red, "GridListDataBridge.OnCreateItemView");
            MCLogger.E("new OnCreateItemView viewType : [" + viewType + "]");

            Component tile = null;

            switch (this.viewType)
            {
                case MCCommonDefine.ContentViewType.ALL:
                    {
                        MCLogger.E("create ALL itemView");
                        MCAllContentThumbnailView miniTile = new MCAllContentThumbnailView("C_ImageTileBotton_01_Custom");

                        tile = miniTile;
                    }
                    break;
                case MCCommonDefine.ContentViewType.IMAGE:
                case MCCommonDefine.ContentViewType.VIDEO:
                case MCCommonDefine.ContentViewType.MUSIC:
                case MCCommonDefine.ContentViewType.RECORD:
                case MCCommonDefine.ContentViewType.FAVORITES:
                    {
                        MCThumbnailView miniTile = new MCThumbnailView("C_ImageTileBotton_01_Custom");

                        tile = miniTile;
                    }
                    break;

                default:
                    break;
            }
            StreamLineLog.End(200);

            if (null == tile)
            {
                MCLogger.E("fail to create obj");
                return null;
            }

            // These subscriptions are removed in OnDestroyItemView, so the handlers must stay the
            // same method references.
            tile.FocusGained += focusGained;
            tile.FocusLost += focusLost;

            MCLogger.E("OnCreateItemView end");
            return tile;
        }


        /// <summary>
        /// Binds the model at the given position to a recycled tile. It renames the tile after its
        /// group and item index, makes it focusable and resets its unit size, then passes the model
        /// with the current edit mode and type to UpdateItem.
        /// </summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            StreamLineLog.Start(201, AnnotateColor.Red, "GridListDataBridge.OnBindItemView");
            MCLogger.E($"OnBindItemView groupIndex = [{groupIndex}] itemIndex = [{itemIndex}]");
            MCThumbnailView thumbnailView = itemView as MCThumbnailView;
            if (thumbnailView == null)
            {
                MCLogger.E("thumnailView is null, return");
                return;
            }

            thumbnailView.Name = "Item" + groupIndex.ToString() + "-" + itemIndex.ToString();

            thumbnailView.Focusable = true;

            thumbnailView.UnitSizeWidth = MCOSDDefines.BROWSER_ITEM_WIDTH;
            thumbnailView.UnitSizeHeight = MCOSDDefines.BROWSER_ITEM_HEIGHT;

            // Reads mDatas directly without range checks, so it relies on the indexes the base
            // class passes matching the counts it was given.
            MCContentBaseModel itemBase = mDatas[groupIndex][itemIndex] as MCContentBaseModel;
            if (itemBase == null)
            {
                MCLogger.E("GetItemView itemBase is null return");
                return;
            }
            thumbnailView.UpdateItem(itemBase, groupIndex, itemIndex, editModeType, editMode);
            MCLogger.E("OnBindItemView end");
            StreamLineLog.End(201);
        }

        /// <summary>
        /// Releases a tile's content, detaches the focus handlers added in OnCreateItemView, then
        /// disposes it. A tile that is not MCThumbnailView is left untouched, handlers included.
        /// </summary>
        public override void OnDestroyItemView(Component tile)
        {
            MCLogger.E("OnDestroyItemView... ");

            if (tile != null)
            {
                MCThumbnailView tmp = tile as MCThumbnailView;
                MCLogger.E("to unload image box created in thumnail view... ");
                if (null == tmp)
                {
                    return;
                }
                // UnloadItem runs before Dispose so the tile can free the image box it created
                // while it is still alive.
                tmp.UnloadItem();
                tile.FocusGained -= focusGained;
                tile.FocusLost -= focusLost;
                tmp.Dispose();
            }

            MCLogger.E("OnDestroyItemView item... end");

        }

    }
}
