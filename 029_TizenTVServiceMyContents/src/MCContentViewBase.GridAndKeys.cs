/*
 * Drives the content grid and the remote-key handling of the content view. A refresh goes through
 * changeToMainUIThread, which cancels pending thumbnail requests, hides the grid, clears the view
 * model and rebuilds the data source on the UI scheduler. createGridlistByType then either resets
 * the existing MCGridListView or builds a new one, and restores focus. The key handlers find the
 * focused item and branch on isInEdit and the item type. In edit mode a press selects the item;
 * otherwise it plays media, enters or leaves a folder, launches an external viewer, or checks
 * install or launch conditions first.
 */
using Tizen.TV.Service.Flux.SAF;
using Tizen.Applications;
using System.Threading.Tasks;
using System.Text.Json.Nodes;

using Tizen.TV.FLUX.Component;
using System;
using Tizen.TV.Service.MyContents;
using TextResources;


using MyContents.src.Controllers;
using System.Text.Json;
using static Tizen.TV.Service.MyContents.MCCommonDefine;

namespace Tizen.TV.Service.MyContents
{
    public partial class MCContentViewBase : IBaseView
    {
        /// <summary>
        /// Starts an empty background task only so that the continuation is scheduled on the UI
        /// task scheduler, where all the refresh work runs. fileUpdating guards against overlapping
        /// refreshes: a call made while it is true logs and returns. This method does not set it
        /// back to false, so a later refresh only runs after it has been cleared.
        /// </summary>
        private void changeToMainUIThread()
        {
            MCLogger.E("");
            if (fileUpdating)
            {
                MCLogger.E("last updating is not completed, can not refresh again");
                return;
            }
            // Set before the task starts, so a second call arriving while the continuation is
            // still queued is rejected.
            fileUpdating = true;
            Task task1 = Task.Factory.StartNew(() =>
            {
                MCLogger.E("return to main thread.");
            });

            // Runs on the UI thread. Pending thumbnail requests are cancelled first, then the grid
            // is hidden, then the model is cleared, so the data source is rebuilt from an empty
            // list.
            task1.ContinueWith((Task task) =>
            {
                // remove all grid list item
                MCLogger.E("cancel last request");
                // The utility can be null; in that case cancellation is skipped and the refresh
                // still goes ahead.
                if (contentViewBaseUtility != null)
                {
                    contentViewBaseUtility.CancelAllFolderThumbRequest();
                    contentViewBaseUtility.CancelAllThumbnailRequest();
                }
                // RemoveAll gridview item and clear ThumbnailTask
                removeGridlist();
                MCLogger.E("to clear data");
                // Empties the model's data list so that MakeDataSource does not start from the
                // items of the previous path.
                contentViewModel.ClearDataList();
                MCLogger.E($"device type : {MCLaunchParamters.GetInstance().DeviceType}");
                // Smart-view devices keep extra model data, which is cleared separately here.
                if(MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                     contentViewModel.clearSmartViewData();
                }

                    MCLogger.E("onRefresh & CurrentPath = " + MCGlobal.GetInstance().CurrentPath);
                    fileUpdating = true;
                    // Rebuilds the data for the current global path, the same path that is logged
                    // on the line above.
                    MakeDataSource(MCGlobal.GetInstance().CurrentPath, false, true);

                   

                MCLogger.E("change to main UI end");

            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// Empty in the base class; subclasses supply the actual grid creation.
        /// </summary>
        protected virtual void createGridlist()
        {
        }

        /// <summary>
        /// Reuses the grid when gridListView already exists: it resets the data and view settings
        /// and shows it again, since removeGridlist only hides it. Otherwise it constructs the grid
        /// on the content background view. Both paths hide the loading indicator and restore focus
        /// according to isInEdit.
        /// </summary>
        protected virtual void createGridlistByType(MCCommonDefine.ContentViewType viewType, String sortType)
        {
            MCLogger.E("isInEdit:  " + isInEdit);
            if (gridListView != null)
            {
                mainView.hideLoading();
                MCLogger.E("gridListView reset start");
                MCLogger.E("to reset data");
                // Hands the current data list, group list, view type, edit type, edit flag and
                // sort type to the existing grid in one call.
                gridListView.ResetData(contentViewModel.GetDataList(), contentViewModel.GetGropList(), viewType, editType, isInEdit, sortType);
                // Reverses the Hide done by removeGridlist during a refresh.
                gridListView.ShowList();
                // recover focus
                setGridListFocus(isInEdit);
                MCLogger.E("gridListView reset end");
            }
            else
            {
                MCLogger.E("hide loading, null gridlist, create");
                mainView.hideLoading();
                // First creation: the grid is attached to the main view's content background view
                // with the current edit settings.
                gridListView = new MCGridListView(mainView.GetContentBgView(), viewType, editType, isInEdit, sortType);
                // The focus-change handler is registered before CreateList populates the items.
                gridListView.SetFocusChangeEvent(gridViewFocusChange);
                MCLogger.E("create list");
                gridListView.CreateList(contentViewModel.GetDataList(), contentViewModel.GetGropList());
                setGridListFocus(isInEdit);
                //pinch zoom when first enter
                contentViewBaseUtility.setFirstEnterFlag(true);
            }
            // In edit mode the edit buttons are synced with the new data. If no item can be
            // selected, both Select All and Operation are disabled. Otherwise only Select All is
            // enabled and the Operation button is left as it was.
            if (isInEdit)
            {
                MCLogger.E("isInEdit = " + isInEdit);
                if (checkAllItemIsUnableToselect())
                {
                    MCLogger.E("enterEditMode item type is folder or no item!");
                    EventMediator.Trigger("EditSetButtonDisable", "EditModeView_SelectAll");
                    EventMediator.Trigger("EditSetButtonDisable", "EditModeView_Operation");
                    MCLogger.E("disable selectAll and operation!");
                }
                else
                {
                    MCLogger.E("item exist!");
                    EventMediator.Trigger("EditSetButtonEnable", "EditModeView_SelectAll");
                }
            }
        }

        /// <summary>
        /// Hides the grid rather than discarding it, so gridListView stays non-null and the next
        /// createGridlistByType takes the reset path.
        /// </summary>
        protected void removeGridlist()
        {
            gridListView?.Hide();
            GC.Collect();
        }

        /// <summary>
        /// Base version returns null; subclasses override it with their own path rule.
        /// </summary>
        protected virtual string getThumbnailSavePath(MCCommonDefine.CSFSourceType source, string mediaId)
        {
            return null;
        }

        /// <summary>
        /// Builds the cache path for a thumbnail and creates its folder first. USB source with
        /// storageId "S1" and mediaId "42": base + "S1/42.jpg". USB source whose storageId is still
        /// empty after the check: base + "42.jpg". Any other source with folder name "f": base +
        /// "nonecache/f/42.jpg".
        /// </summary>
        protected virtual string getThumbnailSavePathByType(MCCommonDefine.CSFSourceType source, string mediaId, string noneCacheFolderName)
        {
            string savePath = "";
            MCLogger.E($"getThumbnailSavePathbyType source = [{source}]");
            if (source == MCCommonDefine.CSFSourceType.CSF_EX_USB_ID)
            {
                // storageId is resolved lazily, on the first USB thumbnail that finds it null or
                // empty.
                if (string.IsNullOrEmpty(storageId))
                {
                    checkStorageId();
                }
                // The folder is created before the path is returned, so callers can write to the
                // path directly.
                MCThumbStorageUtil.CreateThumbCacheFolder(storageId);
                savePath = MCThumbStorageUtil.GetThumbnailBasePath() + storageId + "/" + mediaId + ".jpg";

                // Falls back to the base folder when no storage id could be found, instead of
                // using a path with an empty folder segment.
                if (storageId == "")
                {
                    savePath = MCThumbStorageUtil.GetThumbnailBasePath() + mediaId + ".jpg";
                }
            }
            else
            {
                // create folder for save file
                MCThumbStorageUtil.CreateThumbNoneCacheFolder("nonecache/" + noneCacheFolderName + "/");
                // Non-USB thumbnails go under nonecache/<noneCacheFolderName>/, separate from the
                // per-storage USB caches.
                savePath = MCThumbStorageUtil.GetThumbnailBasePath() + "nonecache/" + noneCacheFolderName + "/" + mediaId + ".jpg";
            }
            MCLogger.E("getThumbnailSavePath savePath = [" + savePath + "]");
            return savePath;
        }

        /// <summary>
        /// Handles the play key on a GridH. It reads the focused group and object indices and
        /// fetches the item through the grid's MCGridHBridge. Folders and up-folders are ignored,
        /// edit mode only logs, and any other item is played.
        /// </summary>
        private void onPlayKey(object o)
        {
            int iGroupIndex = 0;
            int iObjIndex = 0;
            MCContentBaseModel item = null;
            MCLogger.E("onPlayKey");
            if (o == null)
            {
                MCLogger.E("onPlayKey o = null, return");
                return;
            }

            GridH gridH = o as GridH;
            MCLogger.E("onPlayKey o: is exist");
            if (gridH == null)
            {
                MCLogger.E("onPlayKey view is null");
                return;
            }

            // Failures during the lookup are logged and leave item null; the second try block then
            // returns at the null check.
            try
            {
                // get the selected item id 
                gridH.GetFocusedItemIndex(out iGroupIndex, out iObjIndex);
                MCLogger.E("onPlayKey groupIndex: " + iGroupIndex + "itemIndex: " + iObjIndex);
                // If the bridge is not an MCGridHBridge, the as-cast yields null and item stays
                // null.
                MCGridHBridge bridge = gridH?.GetBridge() as MCGridHBridge;
                item = bridge?.GetData(iObjIndex, iGroupIndex);
            }
            catch (Exception e)
            {
                MCLogger.E("onPlayKey error: " + e.Message);
            }

            // call to the API for playing the item
            try
            {
                if (item == null)
                {
                    MCLogger.E("item is null");
                    return;
                }
                MCContentModel itemdata = item.ItemData;
                if (itemdata == null)
                {
                    MCLogger.E("[ContentViewBase]onPlayKey item is null, return");
                    return;
                }
                // folder do nothing
                if (itemdata.MediaItemType != MCCommonDefine.ContentItemType.eItemFolder && itemdata.MediaItemType != MCCommonDefine.ContentItemType.eItemUpFolder)
                {
                    // In edit mode the play key neither plays nor selects; selection happens in
                    // onItemPress.
                    if (isInEdit)
                    {
                        MCLogger.E("ContentViewBase onPlayKey is in edit set selected flag");
                    }
                    else
                    {
                        playItem(item, false);
                    }
                }
            }
            catch (Exception e)
            {
                MCLogger.E("onPlayKey exception error: " + e.Message);
            }
        }

        /// <summary>
        /// Back key. In edit mode it leaves edit mode, shows the footer again plus the smart view
        /// or the folder path view depending on device type, and steps the router back. Outside
        /// edit mode it goes up one folder while the path stack is not empty, and at the root it
        /// shows the exit popup.
        /// </summary>
        private void onReturn(object o)
        {
            MCLogger.E("ContentViewBase onReturn");
            if (isInEdit)
            {
                exitEdit(null);
                MCGlobal.GetInstance().MainViewInstance.GetFootView()?.ShowView();
                if(MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    MCGlobal.GetInstance().MainViewInstance.GetSmartView()?.ShowView();
                }
                else
                {
                    MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.ShowView(); 
                }
                MCRouter.GetInstance().Back();
            }
            else
            {
                // A depth above zero means a parent folder exists; at depth 0 the view is at its
                // root, so back turns into the exit prompt.
                if (MCGlobal.GetInstance().GetPathStackDepth() > 0)
                {
                    backFolder();
                }
                else
                {
                    // o is cast to string: null passes through, but any other type would throw
                    // InvalidCastException.
                    onShowExitPopup((string)o);
                }
            }
        }

        /// <summary>
        /// Builds a JSON message carrying msgBoxType and shows it as a MessageBox popup; focusName
        /// is only written to the log.
        /// </summary>
        private void onShowExitPopup(string focusName)
        {
            MCLogger.E("ContentViewBase onShowExitPopup " + focusName);

            var messageObj = new JsonObject();
            messageObj["msgBoxType"] = 1;

            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, messageObj);
        }

        /// <summary>
        /// Launches an external viewer app for a special folder through AppControl, with extras
        /// that describe the device and folder. Example: CurrentPath "/x/usb3" and displayname "D"
        /// give device_path "/x/usb3/D" and usbSerial CurrentUSBId + "3". A path whose last
        /// character is not a digit gives the suffix "0". Any exception, including one from
        /// indexing an empty CurrentPath, is caught and logged.
        /// </summary>
        private void LaunchAdbViewApp(string displayname)
        {
            MCLogger.E("adb view app launch");
            try
            {
                string app_id = "com.quavilor.tv.adbviewer";
                AppControl appControl = new AppControl();
                appControl.ApplicationId = app_id;

                // Extras are only added when ExtraData exists; the launch request is sent either
                // way.
                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("launched_by", "mycontents");
                    // device_name and usb_path are only sent when the launch parameters carry
                    // non-empty values.
                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceName))
                        appControl.ExtraData.Add("device_name", MCLaunchParamters.GetInstance().DeviceName);
                    appControl.ExtraData.Add("device_path", MCGlobal.GetInstance().CurrentPath + "/" + displayname);
                    appControl.ExtraData.Add("device_type", "USB");
                    // Takes the last character of the current path as the USB slot digit that is
                    // appended to the USB id.
                    char lastchar = MCGlobal.GetInstance().CurrentPath.ToCharArray()[MCGlobal.GetInstance().CurrentPath.Length - 1];
                    if (!Char.IsDigit(lastchar))
                    {
                        lastchar = '0';
                    }
                    if (!string.IsNullOrEmpty(MCGlobal.GetInstance().CurrentUSBId + lastchar))
                    {
                        appControl.ExtraData.Add("usbSerial", MCGlobal.GetInstance().CurrentUSBId + lastchar);
                    }
                    if(!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().RootPath))
                    {
                        appControl.ExtraData.Add("usb_path", MCLaunchParamters.GetInstance().RootPath);
                    }
                }

                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                MCLogger.E("exceptin:" + e);
            }
        }

        /// <summary>
        /// Handles OK or press on a grid item. o must be a Component, otherwise nothing happens.
        /// The item comes from focusedItem or, when that is null, from the grid's focused object
        /// index, and that looked-up item is stored back into focusedItem. The handler then
        /// dispatches on MediaItemType: folder, up-folder, photo, apk, office document, or any
        /// other type.
        /// </summary>
        private void onItemPress(object o)
        {
            int iGroupIndex = 0;
            int iObjIndex = 0;

            MCContentBaseModel item = null;

            MCLogger.E("");

            if (o == null)
            {
                MCLogger.E("onItemPress o = null, return");
                return;
            }

            Tizen.TV.FLUX.Component.Component v = o as Tizen.TV.FLUX.Component.Component;
            MCLogger.E("onItemPress o: is exist");
            if (v != null)
            {
                // Fallback when no focused item is cached. If the grid or its list is null, both
                // indices stay 0, so the model's item at index 0 is used.
                if (focusedItem == null)
                {
                    MCLogger.E("null focused item");
                    if (gridListView != null && gridListView.GetList() != null)
                    {
                        gridListView.GetList().GetFocusedItemIndex(out iGroupIndex, out iObjIndex);
                        MCLogger.E($"groupIndex {iGroupIndex}, itemIndex : {iObjIndex}");
                    }
                    // Only the object index is passed to the model; the group index is read but
                    // not used here.
                    focusedItem = contentViewModel.GetItem(iObjIndex);
                }

                item = focusedItem;
                if (item == null)
                {
                    MCLogger.E("onItemPress item is null");
                    return;
                }

                MCContentModel itemdata = item.ItemData;
                MCLogger.E($"item.MediaItemType : [{itemdata.MediaItemType}]");
                // Folders are ignored in edit mode. Outside it, the folder's display name and the
                // device type decide whether an external viewer is launched or the folder is
                // entered normally.
                if (itemdata.MediaItemType == ContentItemType.eItemFolder)
                {
                    if (isInEdit)
                    {
                        MCLogger.E("ContentViewBase is in edit");
                        return;
                    }

                    MCCommonDefine.ADBFolderType type = MCADBFolderUtility.GetInstance().IsADBFolder(item.ItemData.DisplayName, MCLaunchParamters.GetInstance().DeviceType);
                    MCLogger.E($"IsADBFolder value = [{type}]");
                    switch (type)
                    {
                        case MCCommonDefine.ADBFolderType.NoPassword:
                        case MCCommonDefine.ADBFolderType.Password:
                        case MCCommonDefine.ADBFolderType.Default:
                            {
                                // The current focus is published through SetLastFocus before it is
                                // cleared for the external launch.
                                EventMediator.Trigger("SetLastFocus", SAFFocusMgr.GetInstance().GetFocus());
                                SAFFocusMgr.GetInstance().ClearFocus();

                                LaunchAdbViewApp(item.ItemData.DisplayName);
                            }
                            break;
                        default:
                            {
                                // Every folder type not listed above is opened inside this view.
                                enterFolder(item);
                            }
                            break;
                    }
                }
                // back up folder
                else if (itemdata.MediaItemType == ContentItemType.eItemUpFolder)
                {
                    // Do nothing
                    if (isInEdit)
                    {
                        MCLogger.E("ContentViewBase is in edit");
                        return;
                    }

                    // The up-folder entry behaves like the back key when the path stack is not
                    // empty.
                    backFolder();
                }
                else if (itemdata.MediaItemType == ContentItemType.eItemPhoto || itemdata.MediaItemType == ContentItemType.eItem360Photo)
                {
                    // In edit mode a photo is selected, except during copy-to-TV when the photo is
                    // not PhotoSelectable. Outside edit mode the photo is played.
                    if (isInEdit)
                    {
                        if(editType == EditType.EDIT_TYPE_COPY_TO_TV && !itemdata.PhotoSelectable)
                        {
                            MCLogger.E("....................not support photo");
                            return;
                        }
                        MCLogger.E("...... set photo selected flag");
                        if (mainView.GetContentView() != null)
                        {
                            if (mainView.GetContentView().GetGridList() != null)
                            {
                                if (mainView.GetContentView().GetGridList().GetList() != null)
                                {
                                    // Indices are re-read from the main view's current content
                                    // grid. If any link in that chain is null, they keep their
                                    // earlier values, which are 0 or the ones read in the fallback
                                    // above.
                                    mainView.GetContentView().GetGridList().GetList().GetFocusedItemIndex(out iGroupIndex, out iObjIndex);
                                }
                            }
                        }
                        selectItems(item, iObjIndex, iGroupIndex);

                    }
                    else
                    {
                        MCLogger.E("...... onItemPress play photo");
                        playItem(item, false);
                    }

                }
                else if (itemdata.MediaItemType == ContentItemType.eItemApk)
                {
                    // In edit mode an apk is selected like other items. Outside it, installation
                    // is refused while another install runs or when authentication fails; only
                    // after both checks does checkApkInstallCondition run.
                    MCLogger.E("apk item is clicked");
                    if (isInEdit)
                    {
                        MCLogger.E("...... set apk selected flag");
                        if (mainView.GetContentView() != null)
                        {
                            if (mainView.GetContentView().GetGridList() != null)
                            {
                                if (mainView.GetContentView().GetGridList().GetList() != null)
                                {
                                    mainView.GetContentView().GetGridList().GetList().GetFocusedItemIndex(out iGroupIndex, out iObjIndex);
                                }
                            }

                        }
                        selectItems(item, iObjIndex, iGroupIndex);

                    }
                    else
                    {
                        MCLogger.E("check if install apk file path : [" + itemdata.FilePath + "]");
                        // Only one apk install at a time: while ApkInstalling is set, the user
                        // gets a toast and nothing else happens.
                        if (MCGlobal.GetInstance().ApkInstalling)
                        {
                            MCLogger.E("apk is installing, user can not install other apks");
                            MCToastPopupView.Instance.ShowView("P_PopupToast_03", TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_INSTALLING_APP_PLZ_WAIT);
                        }
                        else
                        {
                            MCLogger.E($"... to check apk install condition, authenticated : {MCUtility.GetInstance().IsAuthenticated()}");
                            if(!MCUtility.GetInstance().IsAuthenticated())
                            {
                                MCLogger.E("mango_register fail");
                                MCToastPopupView.Instance.ShowView("P_PopupToast_03", TextResources.TextResources.Resources.TV_SID_CHI_SEARCH_CDMAY_AUTHENTICATION_FAILED_FUNCTION_UNAVAIL);
                            }
                            else
                            {
                                checkApkInstallCondition(item);                            
                            }

                        }
                    }
                }
                else if (itemdata.MediaItemType == ContentItemType.eItemWps)
                {
                    // In edit mode an office document is selected. Outside it, the device mode
                    // decides how the file is opened, and a CONTENT_CLICK event is logged
                    // afterwards.
                    MCLogger.E("wps file is clicked");
                    if (isInEdit)
                    {
                        MCLogger.E("... set wps selected flag");
                        if (mainView.GetContentView() != null)
                        {
                            if (mainView.GetContentView().GetGridList() != null)
                            {
                                if (mainView.GetContentView().GetGridList().GetList() != null)
                                {
                                    mainView.GetContentView().GetGridList().GetList().GetFocusedItemIndex(out iGroupIndex, out iObjIndex);
                                }
                            }

                        }
                        selectItems(item, iObjIndex, iGroupIndex);

                    }
                    else
                    {
                        // In AOT mode the checks run in order: setup not completed shows one
                        // message box, viewer not installed shows another, and only when both pass
                        // is the file opened.
                        if (MCGlobal.GetInstance().IsAotChina)
                        {
                            MCLogger.E("aot mode");
                            /// 1. first to check oobe
                            if (!MCUtility.GetInstance().IsOOBECompleted())
                            {
                                MCLogger.E("notice to set oobe");
                                var messageObj = new JsonObject();
                                messageObj["msgBoxType"] = 16;

                                // The item is passed to the popup together with the message.
                                PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, messageObj, item);
                            }
                            else
                            {
                                /// 2. check wps installed
                                if (!MCUtility.GetInstance().IsTouYingBaoWpsInstalled())
                                {
                                    MCLogger.E("notice to install wps");
                                    var messageObj = new JsonObject();
                                    messageObj["msgBoxType"] = 17;
                                    PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, messageObj, item);
                                }
                                else
                                {
                                    MCLogger.E("... open wps file");                            
                                    MCUtility.GetInstance().LaunchWpsWithWAS(itemdata);                            
                                }
                            }
                        }
                        else if (!MCGlobal.GetInstance().IsAotChina && MCGlobal.GetInstance().IsSharingSupported && MCGlobal.GetInstance().IsSmartMonitor)
                        {
                            MCLogger.E("... storage sharing, open office files in smart monitor");
                            // On smart monitors with sharing support, a fixed application id is
                            // installed if needed and launched with the item data.
                            AppControl appControl = new AppControl();
                                                    appControl.ApplicationId = "3202408036463";
            
                            global::MyContents.src.Controllers.Installer.Instance.InstallAndLaunchApp(appControl, itemdata);
        
                        }
                        // Logged after either branch, and also when neither branch applies, with
                        // item type, device type and entry point.
                        var kpiObject = new JsonObject();
                        kpiObject["type"] = MCGlobal.GetInstance().getItemTypeString(itemdata.MediaItemType);
                        kpiObject["device"] = MCGlobal.GetInstance().getDeviceTypeString(MCLaunchParamters.GetInstance().DeviceType);
                        kpiObject["ent"] = MCLaunchParamters.GetInstance().EntryPoint;
                        MCKpiLogger.AddEventLog("CONTENT_CLICK", kpiObject);
                    }
                }
                else
                {
                    // All remaining item types follow the same rule: select in edit mode,
                    // otherwise play.
                    if (isInEdit)
                    {
                        MCLogger.E("ContentViewBase is in edit set selected flag");
                        if (mainView.GetContentView() != null)
                        {
                            if (mainView.GetContentView().GetGridList() != null)
                            {
                                if (mainView.GetContentView().GetGridList().GetList() != null)
                                {
                                    // Reads the indices from the main view's grid, as in the photo
                                    // branch, before selectItems records the selection.
                                    mainView.GetContentView().GetGridList().GetList().GetFocusedItemIndex(out iGroupIndex, out iObjIndex);
                                }
                            }

                        }
                        selectItems(item, iObjIndex, iGroupIndex);

                    }
                    else
                    {
                        MCLogger.E("onItemPress call playItem");
                        playItem(item, false);
                    }
                }
            }


        }
    }
}
