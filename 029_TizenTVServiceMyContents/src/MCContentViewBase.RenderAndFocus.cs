/*
 * Runs the content view's delayed first-launch setup, queues thumbnail requests, maps grid
 * positions to data, binds the view to the main view and reacts to focus changes and long presses.
 * The delay callback refreshes devices on every call, but its launch setup runs only once. For USB
 * launches that setup ends in requestDelayThumbnail, which fires thumbnail events and calls
 * gridViewFocusChange to refresh the first slot. gridViewFocusChange cancels predecode for the
 * item losing focus and preloads the one gaining it. The methods share gridListView,
 * contentViewModel, focusedItem, storageId, path and the lastGroup/lastIndex pair, which the
 * long-press voice handler writes and isFocusItem reads.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.System.DeviceTracker;
using Tizen.TV.Service.Flux.SAF;
using System;
using Tizen.NUI;
using System.Linq;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.MyContents
{
    public partial class MCContentViewBase : IBaseView
    {
        /// <summary>
        /// The device list is refreshed on every call, but the launch setup inside runs once,
        /// because IsFirstLaunch is cleared first in that block; a later call goes straight to
        /// return true. USB launches get photo-player settings, thumbnail cleanup, delayed
        /// thumbnails, memory info and an idle callback; other launches get the foot and folder
        /// path views and run the idle callback directly.
        /// </summary>
        private bool delayEvent(Object source, EventArgs e)
        {
            MCLogger.E("");
            destroyDelayTimer();

            MCLogger.E("to get usb list");
            MCDeviceProvider.GetInstance().GetAllDevice();
            if (MCGlobal.GetInstance().IsFirstLaunch)
            {
                MCGlobal.GetInstance().IsFirstLaunch = false;
                // keyGrabed keeps the playback key from being grabbed twice; it is set right after
                // the grab so any other grab path sees it already taken.
                if (!MCGlobal.GetInstance().keyGrabed) //if not grab, grab key;
                {
                    MCLogger.Log("grabkey Start in delay");
                    TVWindow.GrabKey(Window.Instance, "XF86PlayBack", TVKeyGrabModes.TV_KEY_GRAB_MODE_EXCLUSIVE);
                    MCGlobal.GetInstance().keyGrabed = true;
                    MCLogger.Log("grabkey end in delay");
                }
                // InitCSF runs before SetDimNotApplied and before requestDelayThumbnail, which
                // calls it again; per the note in requestDelayThumbnail, thumbnails need the
                // values obtained after this init.
                MCAppControl.InitCSF();// *** init csf first service here
                MCKpiLogger.Init(); // init kpi client sdk
                // The KPI client is initialised on the line above, so this first event is logged
                // only after Init.
                var jo = new JsonObject();
                jo["item"] = "Content";
                MCKpiLogger.AddEventLog("FIRST_SELECT_ITEM", jo);

                MCAppControl.SetDimNotApplied();
                //launch usb and photoAll case
                if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    MCLogger.E("first launch USB case");
                    // Skipped when the view model does not exist yet, since requestOption is read
                    // from it.
                    if (contentViewModel != null)
                    {
                        MCLogger.E("write for usb");
                        MCPhotoController.writeVconfForPhotoPlayer(contentViewModel.requestOption);
                    }

                    // remove all thumbnail file when photo is allow to access
                    MCThumbStorageUtil.RemoveFolderThumbnailDir();
                    if (MCAppControl.mainView.GetFootView() == null)
                    {
                        MCLogger.Log("create footview!");
                        // Art-type launches leave the foot view uncreated here; only the non-art
                        // path calls CreateFootView.
                        if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_ART)
                        {
                            MCLogger.Log("...... edit mode when launch from art, no need to create footbutton");
                        }
                        else
                        {
                            MCAppControl.mainView.CreateFootView();
                        }
                    }
                    else
                    {
                        MCLogger.Log("update footview!");
                        // An existing foot view is refreshed for the current device type instead
                        // of being recreated.
                        MCAppControl.mainView.GetFootView().UpdateButton((MCLaunchParamters.GetInstance().DeviceType), true);
                    }

                    // Runs after the foot view step and before the folder path view is created.
                    requestDelayThumbnail();

                    if (mainView != null)
                    {
                        if (null == mainView.GetFolderPathView())
                        {
                            MCLogger.Log("to create folder path view!");
                            mainView.CreateFolderPathView();
                            // ResetAllPath is null-conditional in case CreateFolderPathView did
                            // not produce a view.
                            mainView.GetFolderPathView()?.ResetAllPath();
                        }
                    }

                    // IsFirstShowMemory is cleared after the attempt even when no head view
                    // exists, so memory info is tried only on this first pass.
                    if (MCGlobal.GetInstance().IsFirstShowMemory)
                    {
                        MCLogger.Log("show memory info");
                        if (mainView != null)
                        {
                            if (mainView.GetHeadView() != null)
                            {
                                mainView.GetHeadView().UpdateDeviceMemoryInfor();
                            }
                        }

                        MCGlobal.GetInstance().IsFirstShowMemory = false;
                    }

                    MCLogger.Log("new delegate idle");
                    // The delegate is stored in MCAppControl.idleEventDelegate, and that same
                    // object is registered with AddIdle below.
                    MCAppControl.idleEventDelegate = new MCAppControl.idleCallbackFunctionDelegate(MCAppControl.IdleCallbackFunction);
                    MCLogger.Log("new delegate idle end");
                    // If the idle handler cannot be registered, the callback runs synchronously so
                    // its work still happens.
                    if (!MCAppControl.AppInstant.AddIdle(MCAppControl.idleEventDelegate))
                    {
                        MCLogger.Log("add idle false");
                        MCAppControl.IdleCallbackFunction();

                    }
                }
                else
                {
                    // Non-USB path: here the foot view is created even for art launches, unlike
                    // the USB branch.
                    if (MCAppControl.mainView.GetFootView() == null)
                    {
                        MCLogger.Log("create footview!");
                        MCAppControl.mainView.CreateFootView();
                    }
                    else
                    {
                        MCLogger.Log("update footview!");
                        MCAppControl.mainView.GetFootView().UpdateButton((MCLaunchParamters.GetInstance().DeviceType), true);
                    }

                    if (mainView != null)
                    {
                        if (null == mainView.GetFolderPathView())
                        {
                            MCLogger.Log("not usb, to create folder path view!");
                            mainView.CreateFolderPathView();
                            mainView.GetFolderPathView()?.ResetAllPath();
                        }
                    }

                    MCLogger.Log(" DeviceType = [" + MCLaunchParamters.GetInstance().DeviceType + "]");

                    //some issue, onGetItem is not call to request data, first to enter not usb app, need to call idle
                    if (!MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                    {
                        // Called directly because, per the note above, onGetItem may not request
                        // data on first entry to a non-USB view.
                        MCAppControl.IdleCallbackFunction();
                    }
                }
                // Player init and the ST call share one try block; an exception from either is
                // logged and swallowed, so the method still returns true.
                try
                {
                    // Initialize is called only while FirstInit reports the player as not yet
                    // initialised.
                    if (!MPMmplayerApi.instance.FirstInit)
                    {
                        MCLogger.E(". player not init, to init");
                        MPMmplayerApi.instance.Initialize();
                    }
                    MCLogger.E("st api: ENTER_MYCONTENT_PAEG");
                    STApi.StartCall("ENTER_MYCONTENT_PAEG");
                    MCLogger.E("st ENTER_MYCONTENT_PAEG end");
                }
                catch (Exception ee)
                {
                    MCLogger.E("st api error : [" + ee.ToString() + "]");
                }
            }

            return true;
        }

        /// <summary>
        /// Walks fileList. For each JsonObject entry with itemType 0 or 1 and a non-negative
        /// itemIndex, it fires RequstFolderThumbnail for type 0 or RequstThumbnail for type 1, with
        /// that index. Focus handling for slot (0,0) then runs through
        /// gridViewFocusChange(-1,-1,0,0): inline for each entry with index 0, or once at the end
        /// when no such entry was met.
        /// </summary>
        private void requestDelayThumbnail()
        {
            /* 
             *  the current status is not DIM REMOVALED status, thumbnail value shoud not applied,
             *  In this case,requestOption parameter(MCContentViewBase.cs)  which used to get file thubmnail from PLATFORM is emptp
             *  To workaround this issue ,request thumbnail after got CSF property
             */
            MCLogger.E("");
            // Called again before any request because, as the note above says, thumbnails need the
            // CSF property first.
            MCAppControl.InitCSF();
            int len = 0;
            bool pureFiles = true;
            if (fileList != null)
            {
                len = fileList.Count;
                MCLogger.E(len + " files need to request thumbnail");

                if (gridListView != null)
                {
                    // Declared outside the loop, so an entry missing itemType or itemIndex reuses
                    // the value from the previous entry; a first entry missing both is treated as
                    // type 0, index 0.
                    int itemType = 0;
                    int itemIndex = 0;
                    if (gridListView.GetBridge() != null)
                    {
                        for (var i = 0; i < len; i++)
                        {
                            var fileitem = fileList[i];
                            if (fileitem != null)
                            {
                                JsonObject obj = fileitem as JsonObject;
                                if (obj != null)
                                {                                   
                                    if (obj["itemType"] != null)
                                    {
                                        itemType = (int)obj["itemType"];
                                    }
                                    if (obj["itemIndex"] != null)
                                    {
                                        itemIndex = (int)obj["itemIndex"];
                                    }
                                    MCLogger.E(" type : " + itemType + ", index : " + itemIndex + "， " + new Func<int, int>(gridListView.GetItemCount));

                                    // && binds tighter than ||, so an entry is skipped if its type
                                    // is neither 0 nor 1, or if its index is negative. Example:
                                    // type 2 with index 5 is skipped, type 1 with index -1 is
                                    // skipped, and type 0 with index 3 goes on.
                                    if (itemType != 0 && itemType != 1 || itemIndex < 0)
                                    {
                                        MCLogger.E("invalid type and invalid index");
                                        continue;
                                    }

                                    if (itemType == 0)
                                    {
                                        MCLogger.E("to request folder " + itemIndex + " thumb");
                                        EventMediator.Trigger("RequstFolderThumbnail", itemIndex);
                                    }
                                    else
                                    {
                                        MCLogger.E("to request file " + itemIndex + " thumb");
                                        EventMediator.Trigger("RequstThumbnail", itemIndex);
                                    }
                                    
                                    // An index-0 entry refreshes focus right after its thumbnail
                                    // request; clearing pureFiles stops the fallback call after
                                    // the loop.
                                    if (itemIndex == 0)
                                    {
                                        MCLogger.E("set focus change again");
                                        gridListView.gridViewFocusChange(-1, -1, 0, 0);
                                        pureFiles = false;
                                    }
                                } 
                            }
                        }
                    }
                }
            }

            MCLogger.E("pureFiles : " + pureFiles);

            // have file in grid
            if (pureFiles)
            {
                // Fallback when no index-0 entry was met, which includes a null or empty fileList
                // or a missing bridge: focus is still refreshed once.
                MCLogger.E("no file in root, set focus again");
                if (gridListView != null)
                {
                    gridListView.gridViewFocusChange(-1, -1, 0, 0);
                }

                pureFiles = false;
            }
        }

        /// <summary>
        /// Handles an event whose argument is a JsonObject carrying itemIndex and needRefresh; a
        /// null argument or any other type is ignored. Both keys are read with casts and must be
        /// present, and contentViewModel must already exist.
        /// </summary>
        private void onGetItem(Object o)
        {
            MCLogger.E("ContentviewBase onGetItem");
            if (o == null)
            {
                MCLogger.E("o is null,return, error......");
                return;
            }

            var obj = o as JsonObject;
            if (obj == null)
            {
                MCLogger.E("obj is null ");
                return;
            }
            var index = (int)obj["itemIndex"];
            var needRefresh = (bool)obj["needRefresh"];
            MCLogger.E("onGetItem index : " + index);
            contentViewModel.GetItem(index, needRefresh);
            MCLogger.E("onGetItem index End: " + index);
        }

        /// <summary>
        /// Maps a flat index to a group and item pair through getGroupAndIndex, then reads the
        /// model from the grid's bridge. Returns null when the grid or bridge is missing or when
        /// either mapped value is negative.
        /// </summary>
        public MCContentBaseModel GetDataInfor(int index)
        {
            MCLogger.E(" index : " + index);

            MCContentBaseModel data = null;

            int groupIndex = 0;
            int itemIndex = 0;

            if (gridListView == null)
            {
                MCLogger.E("null gridlistview, return");
                return null;
            }

            getGroupAndIndex(out groupIndex, out itemIndex, index);

            MCLogger.I("groupIndex: " + groupIndex + ", itemIndex: " + itemIndex);
            if (groupIndex < 0 || itemIndex < 0)
            {
                MCLogger.I("invalid index, return");
                return null;
            }

            if (gridListView.GetBridge() != null)
            {
                // The bridge's GetData takes the item index first and the group index second.
                data = gridListView.GetBridge().GetData(itemIndex, groupIndex);
            }

            return data;
        }

        /// <summary>
        /// Binds this view to the global main view, takes the smart view and edit-mode view from
        /// it, then builds the data source for path. viewInfo is only logged, and the global main
        /// view must be non-null because it is used without a check. An empty path is logged but
        /// still passed on, since the log notes ptp data can be loaded without one.
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("RenderView viewInfo:" + viewInfo);
            mainView = MCGlobal.GetInstance().MainViewInstance;
            SmartView = mainView.GetSmartView();
            mainView.SetContentView(this);
            editModeView = mainView.EditModeView;

            MCLogger.E("...path = " + path);
            if (string.IsNullOrEmpty(path))
            {
                MCLogger.E(" error, null path: " + path + ", can not get data except ptp");
            }
            MakeDataSource(path);
        }


        public MCGridListView GetGridList()
        {
            return gridListView;
        }

        /// <summary>
        /// Compares against lastGroup/lastIndex, which playVoiceAfterLongPress updates;
        /// gridViewFocusChange leaves them unchanged.
        /// </summary>
        public bool isFocusItem(int groupIndex, int itemIndex)
        {
            if (groupIndex == lastGroup && itemIndex == lastIndex)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stops the predecode timer first. If the previous position is valid, it cancels the video
        /// or photo predecode matching that item's type, then preloads the newly focused item. A
        /// negative target group or index means focus left the grid, and nothing more happens.
        /// Example: the call (-1,-1,0,0) from requestDelayThumbnail skips the cancel step and
        /// preloads the item at group 0, index 0.
        /// </summary>
        protected void gridViewFocusChange(int fromGroup, int fromIndex, int toGroup, int toIndex)
        {
            MCLogger.E(" from [" + fromGroup + "," + fromIndex + "], toGroup: [" + toGroup + "] toIndex:[" + toIndex + "]");
            MCPreloadPlayer.GetInstance().stopPredecodeTimer();

            if (toIndex < 0 || toGroup < 0)
            {
                MCLogger.E("focus out,return");
                return;
            }

            if (fromGroup >= 0 && fromIndex >= 0)
            {
                // Grid positions are converted to a collection index before the view model is
                // asked for the item.
                int fromViewIndex = getIndexInCollection(fromGroup, fromIndex);
                MCContentBaseModel fromItem = contentViewModel.GetItem(fromViewIndex);
                if (fromItem != null)
                {
                    MCLogger.E("last focus item");

                    MCContentModel fromItemData = fromItem.ItemData;
                    if (fromItemData != null)
                    {
                        // Only video and photo types, including their 360 variants, have a
                        // predecode to cancel; other types fall through. Cancel errors are caught
                        // and logged so the new preload still runs.
                        if (fromItemData.MediaItemType == MCCommonDefine.ContentItemType.eItemVideo || fromItemData.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video)
                        {
                            try
                            {
                                MCLogger.E("cancel last video predecode: " + fromItemData.DisplayName);
                                MCPreloadPlayer.GetInstance().cancelDecodeVideo();
                            }
                            catch (Exception ee)
                            {
                                MCLogger.E("cancel video decode error: " + ee.Message);
                            }

                        }
                        else if (fromItemData.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto || fromItemData.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo)
                        {
                            try
                            {
                                MCLogger.E("cancel last photo predecode " + fromItemData.DisplayName);
                                MCPreloadPlayer.GetInstance().cancelDecodePhoto();
                            }
                            catch (Exception e)
                            {
                                MCLogger.E("cancel photo decode error: " + e.Message);
                            }
                        }
                    }
                }
            }

            int toViewIndex = getIndexInCollection(toGroup, toIndex);
            // focusedItem is a field shared with playVoiceAfterLongPress; both overwrite it with
            // the item at the focused position.
            focusedItem = contentViewModel.GetItem(toViewIndex);

            if (focusedItem == null)
            {
                MCLogger.E("focusedItem is null");
                return;
            }
            MCContentModel itemData = focusedItem.ItemData;
            // Focusing the upper-folder entry fires ClearInfor with no payload.
            if (itemData.DisplayName.Equals(TextResources.TextResources.Resources.SID_UPPER_FOLDER))
            {
                EventMediator.Trigger("ClearInfor", null);
            }

            // Focusing music outside edit mode moves the music player state machine to its
            // predecode-on-focus-change action.
            if (itemData.MediaItemType == MCCommonDefine.ContentItemType.eItemMusic && !isInEdit)
            {
                MCLogger.E(" music change to predecode state");
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.Predecode_focus_change);
            }

            MCLogger.E(" isInEdit: " + isInEdit);
            // storageId is looked up lazily and cached; once it is non-empty it is not recomputed
            // on later focus changes.
            if (string.IsNullOrEmpty(storageId))
            {
                checkStorageId();
            }
            // Preload receives edit mode, content type and sort type along with storageId, which
            // stays empty for non-USB device types unless it was set elsewhere.
            MCPreloadPlayer.GetInstance().Preload(focusedItem, isInEdit, contentType, contentViewModel.GetSortType(),storageId);
        }

        /// <summary>
        /// Resolves storageId from path only for USB device types; otherwise storageId keeps its
        /// current value. Lookup errors are logged and leave it unchanged.
        /// </summary>
        private void checkStorageId()
        {
            MCLogger.E("");
            try
            {
                if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    storageId = MCDeviceProvider.GetInstance().GetStorageId(path);
                }
            }
            catch (Exception ee)
            {
                MCLogger.E("new  error: " + ee.Message);
            }
            MCLogger.E("storage id: " + storageId);
        }

        /// <summary>
        /// Reads the focused position from the multi-group grid, resolves its item and plays the
        /// voice guide. The edit-mode variant also gets editType and the group/item pair derived
        /// from the item's own Index. lastGroup/lastIndex are passed as the previous position and
        /// then replaced, so the next call compares against this one.
        /// </summary>
        private void playVoiceAfterLongPress(Object o)
        {
            MCLogger.E("");

            int toGroup = 0;
            int toIndex = 0;
            if (gridListView != null && gridListView.mutiGroupGridH != null)
            {
                gridListView.mutiGroupGridH.GetFocusedItemIndex(out toGroup, out toIndex);
                MCLogger.E("long press end toGroup= [" + toGroup + "], toIndex = [" + toIndex + "]");
                // Negative values mean nothing is focused; lastGroup/lastIndex keep their old
                // values.
                if (toGroup < 0 || toIndex < 0)
                {
                    return;
                }

                int toViewIndex = getIndexInCollection(toGroup, toIndex);

                focusedItem = contentViewModel.GetItem(toViewIndex);

                if (focusedItem == null)
                {
                    MCLogger.E("focusedItem is null");
                    return;
                }
                MCContentModel itemData = focusedItem.ItemData;

                MCLogger.E("gridViewFocusChange isInEdit: [" + isInEdit + "]");

                MCLogger.E("tts is on, check voice");

                // In edit mode focus change, need to check if the item is hiden by checkbox
                if (isInEdit)
                {
                    MCLogger.E("gridViewFocusChange In Edit ");

                    int groupIndex = 0;
                    int itemIndex = 0;
                    // Maps the item's Index back to group and item positions for the edit-mode
                    // voice guide, separately from the grid focus position.
                    getGroupAndIndex(out groupIndex, out itemIndex, itemData.Index);

                    contentViewBaseUtility.playVoiceGuideInEdit(focusedItem, toGroup, toIndex, lastGroup, lastIndex, gridListView, groupIndex, itemIndex, editType);
                }
                else
                {
                    MCLogger.E(" not edit status, play voice text");
                    contentViewBaseUtility.playVoiceGuide(focusedItem, toGroup, toIndex, lastGroup, lastIndex, gridListView);
                }

                lastGroup = toGroup;
                lastIndex = toIndex;
            }
        }

        /// <summary>
        /// Returns true for each of the six listed states, in which a music player or DMR music is
        /// active with or without the browser; every other state returns false.
        /// </summary>
        protected bool isMusicPlayerUI()
        {
            StatusMachine_Status cSt = MCStatusMachine.GetCurrentStatus();
            MCLogger.E("currentStatus: [" + cSt + "]");
            switch (cSt)
            {
                case StatusMachine_Status.CONTENT_MUSICPLAYER_ACITVE:
                case StatusMachine_Status.DMR_MUSIC_ACTIVE_WITHOUT_BROWSER:
                case StatusMachine_Status.DMR_MUSIC_ACTIVE_WITH_ACTIVE_BROWSER:
                case StatusMachine_Status.MUSICPLAYER_WITHOUT_BROWSER_ACTIVE:
                case StatusMachine_Status.MUSICPLAYER_WITH_ACTIVE_BROWSER_ACTIVE:
                case StatusMachine_Status.MUSICPLAYER_WITH_DEACTIVE_BROWSER_ACTIVE:
                    return true;
                default:
                    return false;
            }
        }
    }
}
