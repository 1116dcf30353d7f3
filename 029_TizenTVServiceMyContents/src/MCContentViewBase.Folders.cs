/*
 * Handles folder navigation and per-item state for the content grid. Entering a folder pushes the
 * folder name and media id onto the shared MCGlobal stacks, and going back pops them. Both
 * directions cancel pending thumbnail requests, tear down the grid, clear the view model's list
 * and rebuild data through MakeDataSource for MCGlobal's current path. The ambient and UHD flags
 * in MCGlobal and on this view are recomputed on each move so other readers stay in step.
 * dimUnselectableItem walks the view model's list and disables tiles the current edit type cannot
 * act on, while the thumbnail and HRS callbacks map a flat index or a file path back onto the
 * visible grid or current folder before updating.
 */
namespace Tizen.TV.Service.MyContents
{
    using global::System;
    using global::System.Text.Json.Nodes;
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.FLUX.Component;
    using Tizen.TV.Service.Flux.SAF;


    public partial class MCContentViewBase: IBaseView
    {
        /// <summary>
        /// Disables tiles by item type and editType. SCSA, folder, group and up-folder items are
        /// disabled in every edit mode. PVR items are disabled for copy, and for delete only while
        /// recording. Photos and 360 photos are checked only for EDIT_TYPE_COPY_TO_TV. Each tile is
        /// looked up through GetLoadedItemView, and a result that is null or not an ImageTileBottom
        /// leaves nothing changed for that position.
        /// </summary>
        private void dimUnselectableItem()
        {
            MCLogger.E("");
            ImageTileBottom imageItem = null;

            if (gridListView == null)
            {
                MCLogger.E("gridListView is null, return ");
                return;
            }

            var lstData = contentViewModel.GetDataList();
            // itemCount stays 0 when the list is null, so the loop is skipped and lstData is never
            // indexed.
            int itemCount = 0;
            if (contentViewModel.GetDataList() != null)
            {
                itemCount = contentViewModel.GetDataList().Count;
            }
            MCLogger.E("gridListView is not null, itemCount = " + itemCount);

            for (int index = 0; index < itemCount; index++)
            {
                MCCommonDefine.ContentItemType itemType = MCCommonDefine.ContentItemType.eItemNone;
                int groupIndex = 0;
                int indexInGroup = 0;
                // The as-cast turns an entry that is not an MCContentBaseModel into null, which is
                // handled the same as a null entry.
                MCContentBaseModel item = lstData[index] as MCContentBaseModel;
                if (item == null)
                {
                    MCLogger.E("null item return ");
                    // A null entry ends the whole pass, so every entry after it keeps its current
                    // Disabled state.
                    return;
                }
                if (item != null)
                {
                    itemType = item.MediaItemType;
                }
                // Converts the flat list position into the group and in-group coordinates that
                // GetLoadedItemView expects.
                getGroupAndIndex(out groupIndex, out indexInGroup, index);
                MCLogger.E($"gropIndex: [{groupIndex}], indexInGroup: [{indexInGroup}], itemType:[{itemType}]");

                switch (itemType)
                {
                    // These container-like types are disabled whatever the edit type is.
                    case MCCommonDefine.ContentItemType.eItemSCSA:
                    case MCCommonDefine.ContentItemType.eItemFolder:
                    case MCCommonDefine.ContentItemType.eItemGroup:
                    case MCCommonDefine.ContentItemType.eItemUpFolder:
                        {
                            if (gridListView.GetList() != null)
                            {
                                imageItem = gridListView.GetList().GetLoadedItemView(groupIndex, indexInGroup) as ImageTileBottom;
                            }
                            if (imageItem != null)
                            {
                                imageItem.Disabled = true;
                                MCLogger.E("set imageItem state to false");
                            }
                        }
                        break;

                    case MCCommonDefine.ContentItemType.eItemPvr:
                        {
                            // Copy disables every PVR item, delete disables only items still
                            // recording, and any other edit type leaves PVR tiles untouched.
                            if (editType == MCCommonDefine.EditType.EDIT_TYPE_COPY)
                            {
                                if (gridListView.GetList() != null)
                                {
                                    imageItem = gridListView.GetList().GetLoadedItemView(groupIndex, indexInGroup) as ImageTileBottom;
                                }
                                if (imageItem != null)
                                {
                                    imageItem.Disabled = true;
                                }
                            }
                            else if (editType == MCCommonDefine.EditType.EDIT_TYPE_DELETE
                                && item.IsRecording)
                            {
                                if (gridListView.GetList() != null)
                                {
                                    imageItem = gridListView.GetList().GetLoadedItemView(groupIndex, indexInGroup) as ImageTileBottom;
                                }
                                if (imageItem != null)
                                {
                                    imageItem.Disabled = true;
                                    MCLogger.E("recording index = " + index);
                                }
                            }
                        }
                        break;

                    case MCCommonDefine.ContentItemType.eItemPhoto:
                    case MCCommonDefine.ContentItemType.eItem360Photo:
                        {
                            MCLogger.E("editType = " + editType);
                            // Outside copy-to-TV, photos are left selectable by this method.
                            if (editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
                            {
                                MCContentModel contentModel = item.ItemData;

                                if (contentModel == null)
                                {
                                    MCLogger.E("null photo item data, break ");
                                    // This break leaves the switch, not the for loop, so scanning
                                    // continues with the next item.
                                    break;
                                }

                                // A photo already marked unselectable is disabled directly,
                                // without querying support again.
                                if (!contentModel.PhotoSelectable)
                                {
                                    if (gridListView.GetList() != null)
                                    {
                                        imageItem = gridListView.GetList().GetLoadedItemView(groupIndex, indexInGroup) as ImageTileBottom;
                                    }
                                    if (imageItem != null)
                                    {
                                        MCLogger.E(" disable photo item");
                                        imageItem.Disabled = true;
                                    }
                                }
                                else
                                {
                                    // The support query runs only while PhotoDisbaleString is
                                    // empty. Once a check has stored a non-empty string, later
                                    // passes skip this block and rely on PhotoSelectable alone.
                                    if (string.IsNullOrEmpty(contentModel.PhotoDisbaleString))
                                    {
                                        bool value = true;
                                        var obj = MCUtility.GetInstance().GetItemCopyToTVDisabelStr(item);

                                        if (obj == null)
                                        {
                                            MCLogger.E("null obj, break ");
                                            break;
                                        }

                                        // The reply is read as a JSON object with support,
                                        // disableType and guideInfor members. A reply that is not
                                        // a JsonObject leaves the item unchanged.
                                        JsonObject result = obj as JsonObject;

                                        if (result != null)
                                        {
                                            value = (bool)result["support"];
                                            MCLogger.E("support = " + value);
                                            if (!value)
                                            {
                                                MCLogger.E("checked photo when enter edit");
                                                // Setting PhotoSelectable to false sends later
                                                // passes straight to the direct-disable branch
                                                // above.
                                                contentModel.PhotoSelectable = false;
                                                contentModel.PhotoDisbaleType = result["disableType"].ToString();

                                                if (!string.IsNullOrEmpty(contentModel.PhotoDisbaleType)
                                                    && contentModel.PhotoDisbaleType.Equals("NOT_SUPPORTED_ART_RESOLUTION"))
                                                {
                                                    // The resolution template gets {0} replaced by the
                                                    // width and {1} by the height. For example, a
                                                    // template containing "{0} x {1}" with a 7680 by
                                                    // 4320 photo becomes "7680 x 4320". If the resource
                                                    // is null, the string stays null.
                                                    string stringResolutionLimit = TextResources.TextResources.Resources.TV_SID_MYCONTENT_MIX_CBSEP_MAX_AVAIL_RESOLUTION_CURRENT?.Replace("{0}", contentModel.Width.ToString());
                                                    contentModel.PhotoDisbaleString = stringResolutionLimit?.Replace("{1}", contentModel.Height.ToString());
                                                    MCLogger.E("dimUnselectable item.PhotoDisbaleString  = [" + contentModel.PhotoDisbaleString + "]");
                                                }
                                                else
                                                {
                                                    // Any other disable type shows the guideInfor text
                                                    // from the reply as the reason.
                                                    contentModel.PhotoDisbaleString = result["guideInfor"].ToString();
                                                }

                                                MCLogger.E("make item disable when copy in art app");
                                                if (gridListView.GetList() != null)
                                                {
                                                    imageItem = gridListView.GetList().GetLoadedItemView(groupIndex, indexInGroup) as ImageTileBottom;
                                                }
                                                if (imageItem != null)
                                                {
                                                    MCLogger.E(" disable photo item");
                                                    imageItem.Disabled = true;
                                                }
                                            }
                                            else
                                            {
                                                // The literal "supported" makes the string
                                                // non-empty, so this photo is not queried again on
                                                // later passes.
                                                contentModel.PhotoDisbaleString = "supported";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Order matters here. The method records the start time and pushes the media id first,
        /// then updates path state for the device type. It then cancels thumbnail work, removes the
        /// grid, clears the list and requests data for the current path. For DLNA/PTP, CurrentPath
        /// is not changed here, and other device types only push the media id before reloading.
        /// </summary>
        private void enterFolder(MCContentBaseModel item)
        {
            MCLogger.E("");
            // backFolder reads pageStartTime to compute how long the folder was shown.
            pageStartTime = DateTime.Now.ToLocalTime();
            // The media id is pushed for every device type, and backFolder pops it into
            // lastFolderId, so the two calls must stay paired.
            MCGlobal.GetInstance().PushMediaId(item.ItemData.ContentId);

            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                string folder = item.ItemData.DisplayName;
                MCLogger.E("folder: [" + folder + "]");
                devicePath = MCLaunchParamters.GetInstance().MountPath;
                MCLogger.E("devicePath = [" + devicePath + "]");

                device = MCDeviceProvider.GetInstance().GetDeviceModel(devicePath);

                MCLogger.E("AmbientFolderPrefix: [" + MCLaunchParamters.GetInstance().AmbientFolderPrefix + "]");
                // The ambient flag is true only when a non-empty prefix is set and the folder name
                // starts with it. Otherwise it is reset, so entering a non-ambient child of an
                // ambient folder clears it.
                if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().AmbientFolderPrefix)
                    && folder.StartsWith(MCLaunchParamters.GetInstance().AmbientFolderPrefix))
                {
                    MCLogger.E("It is ambientFolder");
                    MCGlobal.GetInstance().ambientFolder = true;
                }
                else
                {
                    MCGlobal.GetInstance().ambientFolder = false;
                }

                // UHD mode needs a device model to be found, the exact name "UHD Content" and
                // device.Uhd. EnterUhd is raised with the folder name only in this case.
                if (device != null && folder.Equals("UHD Content") && device.Uhd)
                {
                    MCLogger.E("enter UHD Content folder");
                    UHDContentFolder = true;

                    MCGlobal.GetInstance().UHDFlag = true;

                    MCLogger.E("MCGlobal.GetInstance().GetPathStackDepth() = " + MCGlobal.GetInstance().GetPathStackDepth());

                    MCLogger.E("enter UHD Content folder trigger: hide sortBy button");

                    EventMediator.Trigger("EnterUhd", folder);

                }
                else
                {
                    MCLogger.E("UHD Content folder");
                    UHDContentFolder = false;

                    MCGlobal.GetInstance().UHDFlag = false;
                }

                try
                {
                    MCLogger.E("device USB or PVR");
                    // CurrentPath grows by a slash and the folder name, for example "/Movies" with
                    // "Kids" becomes "/Movies/Kids". If a step throws, the remaining assignments
                    // in this block are skipped and only the message is logged.
                    MCGlobal.GetInstance().CurrentPath = MCGlobal.GetInstance().CurrentPath + "/" + folder;
                    MCGlobal.GetInstance().PushPath(folder);
                    MCGlobal.GetInstance().EnterFolderF = true;
                    CurrenFold = folder;
                }
                catch (Exception error)
                {
                    MCLogger.E("exception error: " + error.Message);
                }
            }
            else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType) ||
                        MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                string folder = item.ItemData.DisplayName;
                MCLogger.E("DLNA/PTP  folder = " + folder);
                MCGlobal.GetInstance().PushPath(folder);
                MCLogger.E("DLNA/PTP enterFolder folder: " + folder);
                // DLNA/PTP folders are announced through EventTypeAddFolderPath, and backFolder
                // raises EventTypeDelFolderPath as the counterpart.
                EventMediator.Trigger("EventTypeAddFolderPath", folder);
            }

            // Pending folder and thumbnail requests are cancelled before the grid goes away, since
            // their indices refer to the list about to be cleared.
            if (contentViewBaseUtility != null)
            {
                //cancel all requests
                contentViewBaseUtility.CancelAllFolderThumbRequest();
                contentViewBaseUtility.CancelAllThumbnailRequest();
            }

            try
            {
                // The grid is removed and the list cleared before MakeDataSource, so the new
                // folder's data starts from an empty list.
                removeGridlist();

                StreamLineLog.Start(40, Interop.Streamline.AnnotateColor.Red, "MainView.enterFolderRequestData");
                MCLogger.E("enterFolder  clear informatrion");
                contentViewModel.ClearDataList();
                StreamLineLog.End(40);
                MCLogger.E("... to request curent path data : " + MCGlobal.GetInstance().CurrentPath);

                // For mount type "HRS", the "/Internal Storage" part is removed before requesting,
                // for example "/Internal Storage/Photos" becomes "/Photos". HrsMetaDataCallBack
                // applies the same mapping when it matches results to the current folder.
                if ("HRS" == MCLaunchParamters.GetInstance().MountType)
                {
                    MCLogger.E("HiddenFolder : " + HiddenFolder);
                    var tempCurPath =  MCGlobal.GetInstance().CurrentPath;
                    MCLogger.E("... tempCurPath : " + tempCurPath);
                    var mapingPath = tempCurPath.Replace("/Internal Storage", "");
                    MCLogger.E("... mapingPath : " + mapingPath);
                    MakeDataSource(mapingPath);
                }
                else
                {
                    MakeDataSource(MCGlobal.GetInstance().CurrentPath);
                }
            }
            catch (Exception error)
            {
                MCLogger.E("enterFolder exception error: " + error.Message);
            }
        }

        /// <summary>
        /// Mirrors enterFolder in reverse. It cancels requests, clears the grid, logs how long the
        /// folder was shown, pops the path, updates the ambient and UHD state, pops the media id
        /// and reloads data for MCGlobal's current path.
        /// </summary>
        private void backFolder()
        {
            MCLogger.E("");
            if (contentViewBaseUtility != null)
            {
                //cancel all requests
                contentViewBaseUtility.CancelAllFolderThumbRequest();
                contentViewBaseUtility.CancelAllThumbnailRequest();
            }

            removeGridlist();
            contentViewModel.ClearDataList();

            int pathDepth = MCGlobal.GetInstance().GetPathStackDepth();
            MCLogger.E("pathDepth: " + pathDepth);

            // The dwell-time event is logged only when the stack depth before popping is above 2.
            if (pathDepth > 2)
            {
                DateTime leaveTime = DateTime.Now.ToLocalTime();
                double value = (leaveTime - pageStartTime).TotalSeconds;
                int iSec = (int)value;
                // The duration rounds up to whole seconds, so 12.3 seconds gives iSec 12 and
                // duration 13, while exactly 12.0 gives 12.
                int duration = value > iSec ? iSec+1 : iSec;
                MCLogger.I("B_COTNENT seconds = " + value + ", sec = " + iSec);

                JsonObject logInfo = new JsonObject();
                logInfo["pp"] = MCLaunchParamters.GetInstance().CalledApp;
                logInfo["depth"] = pathDepth.ToString();
                logInfo["st"] = pageStartTime.ToString();
                logInfo["et"] = leaveTime.ToString();
                logInfo["du"] = duration.ToString();
                MCKpiLogger.AddEventLog("B_COTNENT", logInfo);
            }

            // PopPath must run before PeekPath, so the ambient check sees the parent folder the
            // user is returning to, not the one being left.
            string folder = MCGlobal.GetInstance().PopPath();
            MCLogger.E("folder: " + folder);
            MCLogger.E("AmbientFolderPrefix: " + MCLaunchParamters.GetInstance().AmbientFolderPrefix);
            if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().AmbientFolderPrefix)
                 && MCGlobal.GetInstance().PeekPath().StartsWith(MCLaunchParamters.GetInstance().AmbientFolderPrefix))
            {
                MCLogger.E("is ambientFolder");
                MCGlobal.GetInstance().ambientFolder = true;
            }
            else
            {
                MCGlobal.GetInstance().ambientFolder = false;
            }

            // A null or empty popped folder returns here, after the grid was already cleared,
            // without popping the media id or reloading.
            if (folder == null || folder == "")
            {
                MCLogger.E("folder is null return");
                return;
            }

            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                MCLogger.E("RemovePath");
                // Only USB paths are removed here, matching enterFolder, which appends to
                // CurrentPath only for USB.
                MCGlobal.GetInstance().RemovePath(folder);
            }

            // This pop pairs with the PushMediaId in enterFolder.
            lastFolderId = MCGlobal.GetInstance().PopMediaId();
            MCLogger.E("pop media ID lastFolderId： " + lastFolderId);
            devicePath = MCLaunchParamters.GetInstance().MountPath;
            MCLogger.E("devicePath： " + devicePath);

            device = MCDeviceProvider.GetInstance().GetDeviceModel(devicePath);
            if (device != null)
            {
                MCLogger.E("DeviceType.Uhd is " + device.Uhd);
                // Leaving "UHD Content" on a UHD device clears both UHD flags and raises ExitUhd,
                // the counterpart of EnterUhd.
                if (folder.Equals("UHD Content") && device.Uhd)
                {
                    MCLogger.E("before Trigger EXIT_UHD");
                    MCGlobal.GetInstance().UHDFlag = false;
                    UHDContentFolder = false;
                    EventMediator.Trigger("ExitUhd", null);
                    MCLogger.E("end Trigger EXIT_UHD");
                }
            }

            MCLogger.E("delete current folder path");
            // EventTypeDelFolderPath is raised for every device type, while the matching add event
            // is raised only for DLNA/PTP.
            EventMediator.Trigger("EventTypeDelFolderPath", null);
            if ("HRS" == MCLaunchParamters.GetInstance().MountType)
            {
                MCLogger.E("back folder");
                var tempCurPath =  MCGlobal.GetInstance().CurrentPath;
                MCLogger.E("...backfold tempCurPath : " + tempCurPath);
                var mapingPath = tempCurPath.Replace("/Internal Storage", "");
                MCLogger.E("...backfold mapingPath : " + mapingPath);
                MakeDataSource(mapingPath);
            }
            else
            {
                MakeDataSource(MCGlobal.GetInstance().CurrentPath);
            }
            MCLogger.E("end");
        }

        /// <summary>
        /// The argument must be a boxed int holding the flat collection index, because the unboxing
        /// cast throws for anything else. The index is mapped to group coordinates and the bridge
        /// refreshes that loaded view. The method does nothing when the grid or its list is
        /// missing, and skips the refresh when the bridge is null.
        /// </summary>
        private void onThumbnailDone(object o)
        {
            StreamLineLog.Start(66, Interop.Streamline.AnnotateColor.Red, "onThumbnailDone");
            int indexOfCollection = (int)o;
            int groupIndex = 0;
            int index = 0;
            MCLogger.E($"indexOfCollection: [{indexOfCollection}]");

            getGroupAndIndex(out groupIndex, out index, indexOfCollection);
            MCLogger.E($"index: [{index}]");

            if (gridListView != null)
            {
                if (gridListView.GetList() != null)
                {
                    Component item = gridListView.GetList().GetLoadedItemView(groupIndex, index);
                    gridListView.GetBridge()?.UpdateThumbnailAfterRequest(item, groupIndex, index);
                }
            }
            StreamLineLog.End(66);
        }

        public void GetHrsMetaData(int indexOfList, string filePath, string contentId)
        {
            MCLogger.E($"indexOfList : {indexOfList}, contentId : {contentId}, filePath : {filePath},");
            try
            {
                MCLogger.E($"get hrs data {indexOfList}");
                // Results are expected asynchronously through hrsCB with zero user data.
                // Exceptions from the native call are logged and swallowed.
                Interop.Hrs.GetHrsMetaData(indexOfList, filePath, contentId, hrsCB, IntPtr.Zero);
            }
            catch(Exception error)
            {
                MCLogger.E($"get hrs infor error: {error.Message} ");
            }
        }

        /// <summary>
        /// Accepts a result only if it belongs to the folder now shown. The directory part of the
        /// path, everything before the last slash, must equal CurrentPath with "/Internal Storage"
        /// removed. For example, "/Photos/a.jpg" gives "/Photos", which matches a CurrentPath of
        /// "/Internal Storage/Photos". The error code is only logged, not checked.
        /// </summary>
        private void HrsMetaDataCallBack(int error, int index, string path, string contentId, Int64 duration, string album, string artist, string genre, int width, int height, int stitch_type, string date, IntPtr user_data)
        {
            MCLogger.E($"error: {error}, path: {path}, duration: {duration}, album : {album}, artist : {artist}, genre : {genre}, width : {width}, height : {height}, stitch_type: {stitch_type}, date : {date}, user_info : {user_data}");
            MCLogger.E($"index: {index}, contentId: {contentId}");
            if (string.IsNullOrEmpty(path))
            {
                MCLogger.E("null file path, return");
                return;
            }
            var idx = path.LastIndexOf("/");
            MCLogger.E($"idx: {idx}");
            if (idx < 0)
            {
                MCLogger.E("invalid idx, return");
                return;
            }
            var filePathInPath = path.Substring(0, idx);
            MCLogger.E("file in path: " + filePathInPath);
            MCLogger.E("MCGlobal.GetInstance().CurrentPath: " + MCGlobal.GetInstance().CurrentPath);
            string tempCurPath = MCGlobal.GetInstance().CurrentPath;
            string mappingPath = "";
            // An empty CurrentPath leaves mappingPath empty. That matches only a file directly
            // under the root such as "/a.jpg", where idx is 0 and the substring is empty.
            if (tempCurPath != "")
            {
                mappingPath = tempCurPath.Replace("/Internal Storage", "");
            }
            MCLogger.E("mappingPath: " + mappingPath);

            if (!filePathInPath.Equals(mappingPath))
            {
                MCLogger.E("not current path data, return");
                return;
            }
            MCLogger.E("current path data, to update");
            onHrsDataDone(index, path, contentId, duration, album, artist, genre, width, height, stitch_type, date);
        }
    }
}
