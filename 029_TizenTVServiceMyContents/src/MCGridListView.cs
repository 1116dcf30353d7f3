/*
 * Places a GridH grid inside a parent Layout, feeds it through an MCGridHBridge, and turns its
 * focus, click and key events into app-wide events and popups. CreateList must run first because
 * it builds the grid and the bridge that the show, hide, focus, count and reset methods use.
 * ResetData then refills that same bridge, and Destroy removes and disposes the grid. A flat item
 * list is cut into one list per group, in order, and each group's size is rounded up to an even
 * number and added to a running total kept in gridGroupBorder. When focus moves, the focused item
 * fills a footer model and guide messages are sent. The OK key is timed with a one-second timer so
 * that a short press and a long press (an option popup) can be told apart.
 */
using System;
using System.Text.Json.Nodes;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Keeps the grid, its bridge, the view and edit settings handed to the bridge, the last
    /// focused position and the state of the OK key long press.
    /// </summary>
    public class MCGridListView
    {
        private Layout parentLayout;
        private MCGridHBridge bridge;
        /// <summary>
        /// Passed unchanged to the bridge on create and reset. It is not read anywhere else here.
        /// </summary>
        private string sortType = "CATEGORY-FOLDER-DATE";
        private MCCommonDefine.ContentViewType viewType;
        private MCCommonDefine.EditType editType = MCCommonDefine.EditType.EDIT_TYPE_NONE;
        /// <summary>
        /// Running totals of group sizes, each rounded up to even. For example, groups of 5 and 2
        /// items give {6, 8}. It is only rebuilt when a non-empty group list is given, so it stays
        /// null, or keeps its old values, in the single-group case.
        /// </summary>
        private int[] gridGroupBorder;
        private bool isInEdit;

        //long-press event
        private Timer longPressTimer = null;
        /// <summary>
        /// Set by the timer tick once the long press has been handled, so that the next key-up does
        /// not also send a short press.
        /// </summary>
        private bool bLongPressEvent = false;
        /// <summary>
        /// Set on the OK key-down that starts the timer and cleared when the short press is sent,
        /// so a key-up without a matching key-down sends nothing.
        /// </summary>
        private bool DownStatus = false;

        /// <summary>
        /// Updated only when focus moves to a real item (both target indexes are zero or more).
        /// setFocusToGrid uses these values when it is called without a target.
        /// </summary>
        public int lastFocusGroup = 0;
        public int lastFocusIndex = 0;
        /// <summary>
        /// Starts as true and goes false when a focus change has a negative target, meaning focus
        /// left the grid.
        /// </summary>
        public bool gridHasFocus = true;

        public GridH mutiGroupGridH = null;

        /// <summary>
        /// Optional callback, called at the end of gridViewFocusChange, but only when the focused
        /// item was found and has its DataFlag set.
        /// </summary>
        private GridViewFocusChange focusChange;

        /// <summary>
        /// Multi group grid l is created through this constructor.
        /// </summary>
        public MCGridListView(Layout parentLayout, MCCommonDefine.ContentViewType viewType, MCCommonDefine.EditType editType, bool isInEdit = false, string sortType = "CATEGORY-FOLDER-DATE")
        {
            // Only stores the settings. The grid and the bridge do not exist until CreateList is
            // called.
            MCLogger.E($"viewType: [{viewType}]");
            this.parentLayout = parentLayout;

            this.viewType = viewType;
            this.sortType = sortType;
            this.isInEdit = isInEdit;
            this.editType = editType;

            MCLogger.E($"viewType = [{viewType}], sortType = [{sortType}]");
        }

        public void SetFocusChangeEvent(GridViewFocusChange focusChange)
        {
            this.focusChange = focusChange;
        }

        public MCCommonDefine.ContentViewType getViewType()
        {
            return viewType;
        }

        public void Hide()
        {
            // The grid is null before CreateList and after Destroy, so calling Hide at those times
            // throws.
            mutiGroupGridH.Hide();
        }

        public int[] GetgridGroupBorder()
        {
            return gridGroupBorder;
        }

        public void Destroy()
        {
            // The long-press timer is stopped before the grid is disposed, so a pending tick
            // cannot reach it. The grid is detached from the parent layout before Dispose, and
            // only when a parent layout is set.
            MCLogger.E("GridListView Destroy");
            if (bridge != null)
            {
                bridge = null;
            }

            removeLongPressTimer();

            if (parentLayout != null)
            {
                if (mutiGroupGridH != null)
                {
                    parentLayout.Remove(mutiGroupGridH);
                    mutiGroupGridH.Dispose();
                    mutiGroupGridH = null;
                    MCLogger.E("Destroy Dispose gridlist");
                }
            }
        }

        /// <summary>
        /// Creates the grid.
        /// </summary>
        public void CreateList(List<object> dataList, List<object> groupList = null)
        {
            // Each call builds a new GridH and adds it to the parent. Call Destroy first before
            // building again, or the old grid stays in the layout.
            MCLogger.E("createList ");
            mutiGroupGridH = new GridH("P_GridH_01");
            mutiGroupGridH.Name = "ContentGridList";
            mutiGroupGridH.Padding = new Extents((ushort)MCOSDDefines.COMPONENT_PADDING, (ushort)MCOSDDefines.COMPONENT_PADDING, 0, 0);
            mutiGroupGridH.ColumnGap = 1;
            mutiGroupGridH.RowGap = 2;
            mutiGroupGridH.TitleGap = 2;
            mutiGroupGridH.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            mutiGroupGridH.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            //setup it: In Floating Mode, make Focus Indicator clip on UI area boundary instead of container boundary
            mutiGroupGridH.ExpandClippingWidthToUIArea = true;
            mutiGroupGridH.LongPressMotionEnabled = false;

            // A cache size of 15 is set only when the mount type is not "HRS" and the target is
            // RoseP. Otherwise the grid keeps its default.
            if ("HRS" != MCLaunchParamters.GetInstance().MountType)
            {
                if (MCUtility.GetInstance().IsRoseP)
                {
                    MCLogger.E("RoseP target");
                    mutiGroupGridH.CacheSize = 15;
                }
            }

            // Focus changes go through ListHSingleGroupListEvent, which records the position and
            // updates the footer.
            mutiGroupGridH.ListEvent += ListHSingleGroupListEvent;

            //mouse event------------------
            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                MCLogger.E("for mouse/touch event");
                mutiGroupGridH.ItemClickEvent += MutiGroupGridH_ItemClickEvent;
            }

            // With no group list, every item goes into one group and the bridge is told so with
            // true. gridGroupBorder is not touched here.
            if (groupList == null)
            {
                MCLogger.E("createList groupList is null");
                List<List<object>> newList = new List<List<object>>();
                newList.Add(dataList);			// all item in a group
                bridge = new MCGridHBridge(newList, groupList, viewType, sortType, isInEdit, editType, true, parentLayout.UnitSizeHeight);

            }
            else if (groupList.Count > 0)
            {
                var grouplength = groupList.Count;
                MCLogger.E($"createList grouplength = [{grouplength}]");
                var usblength = dataList.Count;
                MCLogger.E($"createList usblength = [{usblength}]");

                int itemCountOfGroup = 0;
                int sumOfGroup = 0;
                gridGroupBorder = new int[grouplength];
                List<List<object>> newList = new List<List<object>>();
                int tempNewGroupDataCount = 0;

                // Groups take consecutive slices of dataList in group order. Group k starts where
                // the declared sizes of the groups before it end.
                for (int groupIndex = 0; groupIndex < grouplength; groupIndex++)
                {
                    MCContentGroupModel tmpMCContentGroupModel = (MCContentGroupModel)groupList[groupIndex];
                    itemCountOfGroup = tmpMCContentGroupModel.Size;
                    MCLogger.E($"itemCountOfGroup  = [{itemCountOfGroup}] groupIndex = [{groupIndex}]");
                    // Rounds the group size up to an even number. For example, 5 items gives 3,
                    // stored as 6, and 4 items gives 2, stored as 4.
                    if (itemCountOfGroup % 2 == 0)
                    {
                        tempNewGroupDataCount = itemCountOfGroup / 2;
                    }
                    else
                    {
                        tempNewGroupDataCount = itemCountOfGroup / 2 + 1;
                    }
                    if (groupIndex == 0)
                    {
                        gridGroupBorder[groupIndex] = tempNewGroupDataCount * 2;
                        MCLogger.E($"Group gridGroupBorder[{groupIndex}] : [{gridGroupBorder[groupIndex]}]");
                    }
                    else
                    {
                        // After the first group each entry is cumulative. For example, sizes 5
                        // then 2 give 6 and then 6 + 2 = 8.
                        gridGroupBorder[groupIndex] = tempNewGroupDataCount * 2;
                        gridGroupBorder[groupIndex] = gridGroupBorder[groupIndex] + gridGroupBorder[groupIndex - 1];
                        MCLogger.E($"Group gridGroupBorder [{groupIndex}] : [{gridGroupBorder[groupIndex]}]");
                    }
                    List<object> temp = new List<object>();
                    // The slice is cut off at the end of dataList. A group whose slice comes out
                    // empty still gets a border entry but adds no list, so newList can hold fewer
                    // lists than there are groups.
                    for (int i = sumOfGroup; (i < sumOfGroup + itemCountOfGroup) && i < usblength; i++)
                    {
                        temp.Add(dataList[i]);
                    }
                    if (temp.Count > 0)
                    {
                        newList.Add(temp);
                    }

                    // Moves ahead by the declared Size even when fewer items were available, so
                    // later groups stay lined up with their declared positions.
                    sumOfGroup = sumOfGroup + itemCountOfGroup;
                }
                bridge = new MCGridHBridge(newList, groupList, viewType, sortType, isInEdit, editType, false, parentLayout.UnitSizeHeight);
            }

            // The bridge is attached before the grid joins the layout. The key handler is added
            // last, once the grid is in place.
            mutiGroupGridH.SetBridge(bridge);
            parentLayout.Add(mutiGroupGridH);
            MCCommonFunction.UpdateLayout(parentLayout);
            mutiGroupGridH.KeyEvent += OnGridListViewKeyEventHandler;

            MCLogger.E("getGroups SetBridge");
        }

        /// <summary>
        /// A mouse or touch click does the same work as the remote. "Execute" sends the same event
        /// as a short OK press, and "LongPressExecute" opens the long-press popup directly, without
        /// the edit-mode check that the timer path makes.
        /// </summary>
        private void MutiGroupGridH_ItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            MCLogger.E("... item clicked type : " + e.Type);
            if (sender == null)
            {
                MCLogger.E("... null sender, return");
                return;
            }
            else if (e.Type == "Execute")
            {
                MCLogger.E("... mouse short click");
                EventMediator.Trigger("GridListViewItemPress", sender);
            }
            else if (e.Type == "LongPressExecute")
            {
                MCLogger.E("... long mouse click");
                ifItemLongPress(mutiGroupGridH);
            }
        }

        /// <summary>
        /// Repeats CreateList's grouping on the bridge that already exists, so CreateList must have
        /// run first. An empty, non-null group list changes nothing.
        /// </summary>
        public void ResetData(List<object> dataList, List<object> groupList, MCCommonDefine.ContentViewType viewType, MCCommonDefine.EditType editType, bool isInEdit = false, string sortType = "CATEGORY-FOLDER-DATE")
        {
            MCLogger.E("");
            List<List<object>> newList = new List<List<object>>();
            if (groupList == null)
            {
                MCLogger.E("groupList is null");
                newList.Add(dataList);           // all item in a group 
                // The stored view type is passed here, and the stored isInEdit and editType fields
                // are not updated by this call.
                bridge.ResetData(newList, groupList, this.viewType, sortType, isInEdit, editType, true, parentLayout.UnitSizeHeight);
            }
            else if (groupList.Count > 0)
            {
                var grouplength = groupList.Count;
                MCLogger.E($"grouplength = [{grouplength}]");
                var usblength = dataList.Count;
                MCLogger.E($"usblength = [{usblength}]");

                int itemCountOfGroup = 0;
                int sumOfGroup = 0;
                gridGroupBorder = new int[grouplength];
                int tempNewGroupDataCount = 0;

                for (int groupIndex = 0; groupIndex < grouplength; groupIndex++)
                {
                    MCContentGroupModel tmpMCContentGroupModel = (MCContentGroupModel)groupList[groupIndex];
                    itemCountOfGroup = tmpMCContentGroupModel.Size;
                    MCLogger.E($"itemCountOfGroup  = [{itemCountOfGroup}] groupIndex = [{groupIndex}]");
                    if (itemCountOfGroup % 2 == 0)
                    {
                        tempNewGroupDataCount = itemCountOfGroup / 2;
                    }
                    else
                    {
                        tempNewGroupDataCount = itemCountOfGroup / 2 + 1;
                    }
                    if (groupIndex == 0)
                    {
                        gridGroupBorder[groupIndex] = tempNewGroupDataCount * 2;
                        MCLogger.E($"Group gridGroupBorder[{groupIndex}] : [{gridGroupBorder[groupIndex]}]");
                    }
                    else
                    {
                        gridGroupBorder[groupIndex] = tempNewGroupDataCount * 2;
                        gridGroupBorder[groupIndex] = gridGroupBorder[groupIndex] + gridGroupBorder[groupIndex - 1];
                        MCLogger.E($"Group gridGroupBorder [{groupIndex}] : [{gridGroupBorder[groupIndex]}]");
                    }
                    List<object> temp = new List<object>();
                    for (int i = sumOfGroup; (i < sumOfGroup + itemCountOfGroup) && i < usblength; i++)
                    {
                        temp.Add(dataList[i]);
                    }
                    // As in CreateList, groups with no available items are left out of newList but
                    // keep their border entry.
                    if (temp.Count > 0)
                    {
                        newList.Add(temp);
                    }

                    sumOfGroup = sumOfGroup + itemCountOfGroup;
                }

                bridge.ResetData(newList, groupList, this.viewType, sortType, isInEdit, editType, false, parentLayout.UnitSizeHeight);
            }
        }

        /// <summary>
        /// Lists the ListHSingleGroupListEvent.
        /// </summary>
        private void ListHSingleGroupListEvent(object sender, ListBase.ListEventArgs e)
        {
            // The focus event carries four values: source group, source item, target group, target
            // item.
            MCLogger.E($"e.EventType = [{e.EventType}]");
            if (e.EventType == ListBase.ListEventType.FocusChanged)
            {
                MCLogger.E($"Group index from: [{e.param[0]}], item index from: [{e.param[1]}]");
                MCLogger.E($"Group index to: [{e.param[2]}], item index to: [{e.param[3]}]");

                // A negative target means focus left the grid. The last position is kept so that
                // setFocusToGrid can bring focus back to it.
                if (e.param[2] >= 0 && e.param[3] >= 0)
                {
                    lastFocusGroup = e.param[2];
                    lastFocusIndex = e.param[3];
                    gridHasFocus = true;
                }
                else
                {
                    gridHasFocus = false;
                }

                gridViewFocusChange(e.param[0], e.param[1], e.param[2], e.param[3]);
            }
        }

        //focus change 
        public void gridViewFocusChange(int fromGrpIndex, int fromIndex, int toGroupIndex, int toIndex)
        {
            MCLogger.E($" ...groupIndex: [{toGroupIndex}] itemIndex: [{toIndex}]");

            //down to out grid focus, return
            if (toGroupIndex < 0 || toIndex < 0)
            {
                MCLogger.E("gridList focus out, cancel predecode");
                MCPreloadPlayer.GetInstance().stopPredecodeTimer();
                MCPreloadPlayer.GetInstance().cancelDecodeVideo();
                MCPreloadPlayer.GetInstance().cancelDecodePhoto();

                return;
            }
            if (bridge == null)
            {
                MCLogger.E("null bridge, return");
                return;
            }

            // The bridge takes the item index first and the group index second.
            MCContentBaseModel item = (MCContentBaseModel)bridge.GetData(toIndex, toGroupIndex);
            // Items without DataFlag are skipped in the same way as missing ones: nothing is sent
            // and the callback is not called.
            if (item == null || !item.DataFlag)
            {
                MCLogger.E("item is null, return");
                return;
            }

            MCFootModel footModel = new MCFootModel();
            footModel.ItemType = item.ItemData.MediaItemType;
            footModel.Title = item.ItemData.DisplayName;
            footModel.IncompleteReason = item.ItemData.IncompleteReason;

            var itemType = item.ItemData.MediaItemType;
            double date = item.ItemData.Date;

            //the default type is library type , for focus change
            var type = "";
            string inforText1 = "";
            string inforText2 = "";
            string inforText3 = "";
            string ProgramTitle = item.ItemData.ProgramTitle;
            var format = TextResources.Resources.TV_SID_FORMAT_COLON + " " + item.ItemData.Format;
            var size = item.ItemData.Size;
            // The formatted text is written back into the item's data, so focus changes also
            // update the shared model.
            item.ItemData.strFormat = format;
            MCLogger.E("FocusChange, item.ItemData.strFormat= [" + item.ItemData.strFormat + "]");
            MCLogger.E("FocusChange, item.ItemData.DisplayName= [" + footModel.Title + "]");

            //folder/upFolder type,similar  on all source
            MCLogger.E($"FocusChange, itemType= [{itemType}]");
            // The type string set in these branches is later sent as the guide message type. For
            // folders only a date is shown, and getStringDate may return null for a DLNA folder
            // with no date.
            if (itemType == MCCommonDefine.ContentItemType.eItemFolder)
            {
                type = "DIM_F";
                inforText2 = getStringDate(itemType, date);
                footModel.inforText1 = inforText2;
            }
            else if (itemType == MCCommonDefine.ContentItemType.eItemUpFolder)
            {
                type = "DIM";
            }
            //other libary item
            else if (itemType == MCCommonDefine.ContentItemType.eItemPhoto ||
                itemType == MCCommonDefine.ContentItemType.eItem360Photo ||
                itemType == MCCommonDefine.ContentItemType.eItemVideo ||
                itemType == MCCommonDefine.ContentItemType.eItemUHDVideo ||
                itemType == MCCommonDefine.ContentItemType.eItem360Video ||
                itemType == MCCommonDefine.ContentItemType.eItemApk ||
                itemType == MCCommonDefine.ContentItemType.eItemWps)
            {
                // The copy-to-TV support check runs only for photos, only in copy-to-TV edit mode
                // and only while the photo is still marked selectable.
                if (itemType == MCCommonDefine.ContentItemType.eItemPhoto ||
                itemType == MCCommonDefine.ContentItemType.eItem360Photo)
                {
                    //get item support reason for UI update
                    JsonObject itemNode = null;
                    // Errors from the lookup or from reading the JSON fields are logged and not
                    // rethrown. The footer is still sent, with whatever type was set before the
                    // error.
                    try
                    {
                        //copy to tv source, show send or remove text for focus change
                        if (isInEdit && editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
                        {
                            if (item.ItemData.PhotoSelectable)
                            {
                                itemNode = MCUtility.GetInstance().GetItemCopyToTVDisabelStr(item) as JsonObject;
                                if (itemNode != null)
                                {
                                    MCLogger.E($" check item support = [{(bool)itemNode["support"]}]");
                                    // An unsupported result marks the photo as not selectable and
                                    // stores its disable type. On later focus the else branch
                                    // below reuses that stored type instead of asking again.
                                    if (!(bool)itemNode["support"])
                                    {
                                        type = (string)itemNode["disableType"];
                                        item.ItemData.PhotoDisbaleType = type;
                                        item.ItemData.PhotoSelectable = false;   //not support copy to tv
                                        if (!string.IsNullOrEmpty(type) && type.Equals("NOT_SUPPORTED_ART_RESOLUTION"))
                                        {
                                            // Puts the photo's width in place of {0} and its
                                            // height in place of {1}. A null resource gives a null
                                            // guide string.
                                            item.ItemData.PhotoDisbaleString = TextResources.Resources.TV_SID_MYCONTENT_MIX_CBSEP_MAX_AVAIL_RESOLUTION_CURRENT?.Replace("{0}", item.ItemData.Width.ToString())?.Replace("{1}", item.ItemData.Height.ToString());
                                            MCLogger.E("item.ItemData.PhotoDisbaleString  = [" + item.ItemData.PhotoDisbaleString + "]");
                                        }
                                        else
                                        {
                                            item.ItemData.PhotoDisbaleString = itemNode["guideInfor"].ToString();
                                        }
                                    }
                                    else
                                    {
                                        item.ItemData.PhotoDisbaleString = "supported";
                                    }
                                }
                            }
                            else
                            {
                                MCLogger.E(" the photo is not supported for send to TV");
                                type = item.ItemData.PhotoDisbaleType;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MCLogger.E("get item copy disable infor exception: [" + ex.Message + "]");
                    }
                }

                // For photo, video, APK and WPS items the size and date texts are also stored in
                // the item data for other views to use.
                inforText1 = TextResources.Resources.TV_SID_SIZE_COLON + " " + MCUtility.GetInstance().ConvertSizeToText(size);
                inforText2 = getStringDate(itemType, date);
                item.ItemData.strSize = inforText1;
                item.ItemData.strDate = inforText2;

                MCLogger.E("FocusChange update footInfor strSize = [" + inforText1 + "]");
                //check infor text default value, and no data not add it 
                if (!string.IsNullOrEmpty(inforText1))
                {
                    footModel.inforText1 = inforText1;
                }

                if (!string.IsNullOrEmpty(format))
                {
                    footModel.inforText2 = format;
                }

                if (!string.IsNullOrEmpty(inforText2))
                {
                    footModel.inforText3 = inforText2;
                }

            }
            //PVR type
            else if (itemType == MCCommonDefine.ContentItemType.eItemPvr)
            {
                inforText1 = TextResources.Resources.TV_SID_SIZE_COLON + " " + MCUtility.GetInstance().ConvertSizeToText(size);
                MCLogger.E("FocusChange update footInfor strSize = [" + inforText1 + "]");
                inforText2 = getStringDate(itemType, date);
                item.ItemData.strSize = inforText1;
                item.ItemData.strDate = inforText2;

                type = "REC";
                // The guide type is "REC" for a finished recording and "RECORDING" for one still
                // in progress.
                if (item.ItemData.IsRecording)
                {
                    type = "RECORDING";
                }

                inforText3 = MCUtility.GetInstance().ConvertSizeToText(size);
                //check infor text default value, and no data not add it 
                if (!string.IsNullOrEmpty(ProgramTitle))
                {
                    footModel.inforText1 = ProgramTitle;
                }
                if (!string.IsNullOrEmpty(inforText2))
                {
                    footModel.inforText2 = inforText2;
                }
                if (!string.IsNullOrEmpty(inforText3))
                {
                    footModel.inforText3 = inforText3;
                }
            }
            //music
            else if (itemType == MCCommonDefine.ContentItemType.eItemMusic)
            {
                if (!string.IsNullOrEmpty(item.ItemData.Album))
                {
                    footModel.inforText1 = item.ItemData.Album;
                }

                if (!string.IsNullOrEmpty(item.ItemData.Artist))
                {
                    footModel.inforText2 = item.ItemData.Artist;
                }

                if (!string.IsNullOrEmpty(item.ItemData.Genre))
                {
                    footModel.inforText3 = item.ItemData.Genre;
                }
            }

            MCLogger.E("to update foot model infor type = [" + type + "]");
            //update the foot layout
            EventMediator.Trigger("SetFootviewModel", footModel);

            //copy to tv source, show send or remove text for focus change
            try
            {
                // In copy-to-TV edit mode the guide gets a JSON object with the type and the
                // photo's guide string. In all other cases it gets only the type string.
                if (isInEdit && editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
                {
                    var data = new JsonObject();
                    data["type"] = type;
                    data["guideInfor"] = item.ItemData.PhotoDisbaleString;
                    EventMediator.Trigger("EditUpdateArtModePhotoGuideMsg", data);
                }
                else
                {
                    EventMediator.Trigger("EditUpdateGuideMsg", type);
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("FocusChange, error: [" + ex.Message + "]");
            }

            // Runs last, after the footer and guide events have been sent.
            if (focusChange != null)
            {
                focusChange(fromGrpIndex, fromIndex, toGroupIndex, toIndex);
            }
        }

        /// <summary>
        /// Gets the string date.
        /// </summary>
        private string getStringDate(MCCommonDefine.ContentItemType itemType, double Second)
        {
            MCLogger.E("");
            string strDate = "";
            DateTime dt;

            //no date for dlna folder
            MCCommonDefine.DeviceType type = MCLaunchParamters.GetInstance().DeviceType;
            var deviceType = MCGlobal.GetInstance().getDeviceTypeString(type);
            // The device type comes from the launch parameters, so this check depends on the
            // source, not on the item.
            if (deviceType == "DLNA" && itemType == MCCommonDefine.ContentItemType.eItemFolder && Second == 0.0)
            {
                strDate = null;
                MCLogger.E("FocusChange, DLNA folder not display date");
            }
            else
            {
                // The DateTime built here has Unspecified kind. ToLocalTime below treats that as
                // UTC, so non-PVR items shift by the local offset.
                dt = new DateTime(1970, 1, 1);
                MCLogger.E("FocusChange, datatime = " + dt.ToString());

                MCLogger.E($"FocusChange, Second = [{Second}]");
                dt = dt.AddSeconds(Second);
                MCLogger.E($"FocusChange, datatime.AddSeconds(Second) = [{dt}]");

                // PVR times are added to the plain epoch without the local shift. For example,
                // 86400 seconds gives 1970-01-02 00:00 for a recording, but for other items the
                // result is moved by the local offset of that date.
                if (itemType != MCCommonDefine.ContentItemType.eItemPvr)
                {
                    dt = dt.ToLocalTime();
                    MCLogger.E($"FocusChange, datatime.ToLocalTime() = [{dt}]");
                }

                strDate = MCUtility.GetInstance().GetDateText(dt);
            }

            MCLogger.E($" deviceType = [{deviceType}], strData = [{strDate}]");
            return strDate;
        }

        /// <summary>
        /// edit mode
        /// true    edit mode
        /// false    not edit mode
        /// </summary>
        public void SetEditStatus(bool status, MCCommonDefine.EditType editModeType)
        {
            if (bridge != null)
            {
                bridge.EditMode = status;
                bridge.EditModeType = editModeType;

            }

            this.isInEdit = status;
            this.editType = editModeType;
        }

        /// <summary>
        /// If either argument is -1, focus goes back to the last recorded position. Before
        /// CreateList nothing happens because of the null check.
        /// </summary>
        public void setFocusToGrid(int toGroup = -1, int toIndex = -1)
        {
            MCLogger.E("set focus");
            if (toGroup == -1 || toIndex == -1)
            {
                MCLogger.E($"set focus to group [{lastFocusGroup}] to Index [{lastFocusIndex}]");
                mutiGroupGridH?.SetFocusTo(lastFocusGroup, lastFocusIndex);
            }
            else
            {
                MCLogger.E($"set focus to group [{toGroup}] to Index [{toIndex}]");
                mutiGroupGridH?.SetFocusTo(toGroup, toIndex);
            }
        }

        public GridH GetList()
        {
            return mutiGroupGridH;
        }

        public MCGridHBridge GetBridge()
        {
            return bridge;
        }

        /// <summary>
        /// Needs a bridge, so this and GetItemCount throw before CreateList or after Destroy.
        /// </summary>
        public int GetGroupCount()
        {
            return bridge.GetGroupCount();
        }

        public int GetItemCount(int groupindex)
        {
            return bridge.GetItemCount(groupindex);
        }

        /// <summary>
        /// Shows the list.
        /// </summary>
        public void ShowList()
        {
            mutiGroupGridH.Show();
        }

        public void HideList()
        {
            mutiGroupGridH.Hide();
        }

        //long press in GridH
        private void hanldeOkKey(GridH view, Key.StateType keyStatus)
        {
            MCLogger.E($"keyStatus : {keyStatus}");
            if (keyStatus == Key.StateType.Down && longPressTimer == null)
            {
                bLongPressEvent = false;
                DownStatus = true;
                longPressTimer = new Timer(1000);
                longPressTimer.Tick += longPressTimerTick;
                longPressTimer.Start();
            }
            else if (keyStatus == Key.StateType.Up)
            {
                if (bLongPressEvent)
                {
                    bLongPressEvent = false;
                    MCLogger.E("already send long press event!");
                }
                else
                {
                    removeLongPressTimer();

                    if (DownStatus)
                    {
                        DownStatus = false;
                        MCLogger.E("send Item press event!");
                        EventMediator.Trigger("GridListViewItemPress", view);
                    }
                }
            }

            MCLogger.E("Not transfer the key event to its parent");
        }

        /// <summary>
        /// Returns true when the key was consumed here and false to let the grid or its parent
        /// handle it. It is only called for key-down events of keys other than Return.
        /// </summary>
        private bool handPresskey(GridH view, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            bool ret = true;
            int groupIndex = 0;
            int itemIndex = 0;

            switch (e.Key.KeyPressedName)
            {
                // On an odd item index, or in a group of one item, the footer and guide info are
                // cleared first. For example, index 3 clears them and index 2 does not. Down is
                // never consumed, and errors from the bridge are only logged.
                case "Down":
                    view.GetFocusedItemIndex(out groupIndex, out itemIndex);
                    try
                    {
                        int itemCount = bridge.GetItemCount(groupIndex);
                        MCLogger.E("groupIndex :" + groupIndex.ToString());
                        MCLogger.E("itemIndex :" + itemIndex.ToString());
                        MCLogger.E("isInEdit :" + isInEdit.ToString());
                        if (itemIndex % 2 != 0 || itemCount == 1)
                        {
                            EventMediator.Trigger("ClearInfor", null);
                            EventMediator.Trigger("ClearGuideInfor", null);
                            MCLogger.E("transfer down key event to its parent");
                        }
                    }
                    catch (Exception ex)
                    {
                        MCLogger.E("[OnGridListViewKeyEventHandler] error: " + ex.Message);
                    }

                    ret = false;    //key event return false, so parent can do key move
                    break;
                case "XF863XSpeed":
                case "XF86AudioPlay":
                case "XF86PlayBack":
                    EventMediator.Trigger("GridListViewPlaykey", view);
                    ret = true;
                    break;
                // The name sent with the return event matches the Name given to the grid in
                // CreateList.
                case "XF86Back":
                    MCLogger.E("return key, cancel last predecode");
                    MCPreloadPlayer.GetInstance().stopPredecodeTimer();
                    MCPreloadPlayer.GetInstance().cancelDecodeVideo();
                    MCPreloadPlayer.GetInstance().cancelDecodePhoto();
                    EventMediator.Trigger("GridListViewReturnKey", "ContentGridList");
                    ret = true;
                    break;
                // Info opens the information popup only for a found item that is not a folder or
                // up-folder. In every case the key is consumed.
                case "XF86Info":
                    view.GetFocusedItemIndex(out groupIndex, out itemIndex);
                    MCContentBaseModel item = (MCContentBaseModel)bridge.GetData(itemIndex, groupIndex);
                    if (item == null || item.ItemData == null)
                    {
                        MCLogger.E("Gridlistview UpdateItem  itemBase is null, return");
                        return true;
                    }
                    MCContentModel itemData = item.ItemData;
                    if (itemData.MediaItemType == MCCommonDefine.ContentItemType.eItemUpFolder ||
                        itemData.MediaItemType == MCCommonDefine.ContentItemType.eItemFolder)
                    {
                        MCLogger.E("press info on Folder");
                        return true;
                    }
                    EventMediator.Trigger("ClearInfor", null);
                    EventMediator.Trigger("ClearGuideInfor", null);
                    MCLogger.E("show information");
                    PopupController.ShowPopup(MCCommonDefine.PopupType.InfoPopup, item: item);
                    ret = true;
                    break;
                // These keys reset the pause type and are not consumed, so they still reach the
                // parent.
                case "XF86Home":
                case "XF86Display":
                case "XF86SysMenu":
                    MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.None;
                    MCLogger.E("...... home key or source key, reset pause type");
                    ret = false;
                    break;
                default:
                    ret = false;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// The entry point for every grid key event. A global key block consumes all keys. Return
        /// is handled on both key-down and key-up for long-press timing. Other keys are handled
        /// only on key-down, and their key-up is not consumed.
        /// </summary>
        private bool OnGridListViewKeyEventHandler(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            MCLogger.E($"e.Key.KeyPressedName : [{e.Key.KeyPressedName}], e.Key.State: [{e.Key.State}]");
            if (MCGlobal.GetInstance().KeyBlock == true)
            {
                MCLogger.E("key is blocked & return");

                return true;
            }

            MCLogger.E("key is not blocked, continue process source == null ? : " + (source == null));
            //only one grab in the app
            if (MCGlobal.GetInstance().keyGrabed == false)
            {
                MCLogger.E("grab");
                TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86PlayBack", TVKeyGrabModes.TopMost);
                MCGlobal.GetInstance().keyGrabed = true;
                MCLogger.E("grab end");

            }
            GridH view = source as GridH;
            if (null == view)
            {
                MCLogger.E("view is null, return");
                return true;
            }
            bool ret = false;

            if (e.Key.KeyPressedName == "Return")
            {
                hanldeOkKey(view, e.Key.State);
                ret = true;
            }
            else
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    ret = handPresskey(view, e);
                }
                else
                {
                    ret = false;
                }
            }

            return ret;
        }

        public bool ListHasFocus()
        {
            return gridHasFocus;
        }

        /// <summary>
        /// Removes the timer first and returns false, so the tick does not repeat. In edit mode
        /// bLongPressEvent stays false, so releasing the key still sends a short press.
        /// </summary>
        private bool longPressTimerTick(object source, EventArgs e)
        {
            MCLogger.E("longPressTimerTick");

            removeLongPressTimer();

            if (isInEdit)
            {
                MCLogger.E("EditMode block longPressView");

                return false;
            }

            bLongPressEvent = true;
            ifItemLongPress(mutiGroupGridH);

            return false;
        }

        /// <summary>
        /// The handler is detached before Dispose, and the field is set to null so that the next
        /// key-down can start a new timer.
        /// </summary>
        private void removeLongPressTimer()
        {
            MCLogger.E("removeLongPressTimer longPressTimer is null ?  : " + (longPressTimer == null));
            if (longPressTimer != null)
            {
                longPressTimer.Stop();
                longPressTimer.Tick -= longPressTimerTick;
                longPressTimer.Dispose();
                longPressTimer = null;
            }
        }

        //custom longpress key detect
        private void ifItemLongPress(GridH view)
        {
            MCLogger.E("show ifItemLongPress");
            if (view == null)
            {
                MCLogger.E("ifItemLongPress view = null");

                return;
            }

            int groupIndex, itemIndex;
            int focusIndex = 0;
            view.GetFocusedItemIndex(out groupIndex, out itemIndex);
            MCLogger.E("show ifItemLongPress itemIndex = " + itemIndex.ToString());
            //get focus item index
            focusIndex = itemIndex;

            MCContentBaseModel item = (MCContentBaseModel)bridge.GetData(itemIndex, groupIndex);
            if (item != null)
            {
                MCContentModel itemData = item.ItemData;
                if (itemData.MediaItemType == MCCommonDefine.ContentItemType.eItemUpFolder ||
                    itemData.MediaItemType == MCCommonDefine.ContentItemType.eItemFolder)
                {
                    return;
                }
            }
            else
            {
                MCLogger.E("itemBase = null !");
                return;
            }

            MCLogger.E("To show longPress option popup");
            PopupController.ShowPopup(MCCommonDefine.PopupType.LongPressOptionPopup, item: item);
        }

    }
}
