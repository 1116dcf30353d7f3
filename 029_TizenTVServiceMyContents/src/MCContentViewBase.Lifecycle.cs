/*
 * Manages the life of a content grid view and starts its data loads. DestroyView stops timers,
 * cancels thumbnail work, unsubscribes event handlers and disposes the grid list, while PauseView
 * only stops timers and ResumeView restores focus from saved view info. The request methods show a
 * loading indicator and pass the scan path, content type and thumbnail base to the shared utility
 * object, one method per source kind. For the HRS mount type, the USB request rewrites the path,
 * snapshots the folder state on a background task and overrides the sort key depending on the
 * current folder. A new-recording event refreshes the list at once or marks the refresh as
 * pending.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.DownloadableApplications;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using TextResources;
using System.Collections.Generic;
using Tizen.Applications.EventManager;

using Tizen.TV.Multimedia.ContentService;


namespace Tizen.TV.Service.MyContents
{
    public partial class MCContentViewBase : IBaseView
    {
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("cur contentType: [" + contentType);

            // Timers and the preload player timer are stopped before the data list and event
            // subscriptions are torn down.
            destroyDelayTimer();
            destroyAwaitTimer();
            MCPreloadPlayer.GetInstance().ReleaseTimer();
            destroyRefreshTimer();
            // Thumbnail requests are cancelled and the utility reference dropped only when
            // DeviceRemoveFlag is false, so after a device removal the utility stays set.
            if (null != contentViewBaseUtility && !MCGlobal.GetInstance().DeviceRemoveFlag)
            {
                contentViewBaseUtility.CancelAllFolderThumbRequest();
                contentViewBaseUtility.CancelAllThumbnailRequest();
                contentViewBaseUtility = null;
            }
            // The data list is cleared in every case, even when the utility is kept.
            contentViewModel.ClearDataList();

            // Handlers are removed by event name and delegate; onReturn is attached to both
            // "GridListViewReturnKey" and "FootviewReturn", so it is removed from each.
            EventMediator.Remove("ContentDataReady", onContentDataReady);
            EventMediator.Remove("EnterPtpFolder", onEnterPtPFolder);
            EventMediator.Remove("RequstThumbnail", onRequestThumbnail);
            EventMediator.Remove("RequstFolderThumbnail", OnRequestFolderThumbnail);
            EventMediator.Remove("ThumbnailDone", onThumbnailDone);
            EventMediator.Remove("GridListViewItemPress", onItemPress);
            EventMediator.Remove("GridListViewPlaykey", onPlayKey);
            EventMediator.Remove("GridListViewReturnKey", onReturn);
            EventMediator.Remove("FootviewReturn", onReturn);
            EventMediator.Remove("SortChange", onSortIndex);
            EventMediator.Remove("EnterMultiSelection", enterEdit);
            EventMediator.Remove("ExitMultiSelection", exitEdit);
            EventMediator.Remove("PlaySelected", onPlaySelected);
            EventMediator.Remove("SelectAll", onSelectAll);
            EventMediator.Remove("DeleteSelected", onDeleteSelected);
            EventMediator.Remove("DeleteUpdate", onDeleteUpdate);
            EventMediator.Remove("Refresh", onRefresh);
            EventMediator.Remove("LongPressDelete", onLongViewDeletePress);
            EventMediator.Remove("ResumeFromPlayer", onResumeFromPlayer);
            EventMediator.Remove("SendToUSB", onSend);
            EventMediator.Remove("GetItem", onGetItem);
            EventMediator.Remove("AddNewRecording", onAddNewRecording);
            EventMediator.Remove("SaveIndexForRequestThumbnail", onUpdateIndex);
            EventMediator.Remove("UpdateEachThumbnailInFirstLaunch", onUpdateEachFolder);
            EventMediator.Remove("PlayViceAfterSomeTime", playVoiceAfterLongPress);
            EventMediator.Remove("GetHrsMetaData", getHrsItemInfor);
            EventMediator.Remove("UpdateHrsThumbnail", updateHrsThumbnail);
            // The HRS handler is detached only if a receiver exists; with no receiver there is
            // nothing to unsubscribe.
            if (null != receiver)
            {
                MCLogger.E("unregister event");
                receiver.Received -= hrsEventReceived;
            }

            // Setting gridListView to null makes the null checks in ResumeView skip the grid after
            // destruction.
            if (null != gridListView)
            {
                gridListView.Destroy();
                gridListView = null;
            }
            MCLogger.E("end");
        }

        // for HRS
        protected void ResetLastPath(string scanPath)
        {
            MCLogger.E("scanPath: " + scanPath);
            try
            {
                // The work runs on a thread-pool task that is not awaited, so the caller goes on,
                // and may issue its data request, before the snapshot fields are updated.
                _ = Task.Run(() =>
                {
                    // A new baseline is taken only when the path changes; for the same path the
                    // old lastWriteTime and lastCount stay. lastCount is the number of files and
                    // directories directly inside the folder.
                    if (lastPath != scanPath)
                    {
                        MCLogger.E("destroy timer before request data");
                        destroyRefreshTimer();
                        lastPath = scanPath;
                        lastDirInfo = new global::System.IO.DirectoryInfo(lastPath);
                        lastSystemInfos = lastDirInfo.GetFileSystemInfos();
                        lastWriteTime = lastDirInfo.LastWriteTime;
                        lastCount = lastSystemInfos.Length;
                        MCLogger.E($"lastWriteTime: {lastWriteTime}, lastCount: {lastCount}");
                    }
                });
            }
            catch(Exception e)
            {
                MCLogger.E("reset last path error : " + e.Message);
            }
        }

        protected void requestUSBData(string scanPath, string contentType, string thumbnailBase, bool partialUpdate = false, bool isFreshData = false)
        {
            // Stays empty only if the sort lookup throws; in that case the request below is never
            // made.
            string sortBy = "";
            MCLogger.E("contentType: " + contentType + ", scanPath: " + scanPath);
            string newScanPath = scanPath;

            // Applies only to the HRS mount type; other USB mounts use scanPath unchanged.
            if ("HRS" == MCLaunchParamters.GetInstance().MountType)
            {
                if (HiddenFolder == MCGlobal.GetInstance().CurrentPath)
                {
                    MCLogger.E("clear hiden folder data");
                    contentViewModel.ClearDataList();
                }
                if (!string.IsNullOrEmpty(scanPath))
                {
                    // Replace removes every occurrence, e.g. "/Internal Storage/Movies" becomes
                    // "/Movies".
                    newScanPath = scanPath.Replace("/Internal Storage", "");
                }

                MCLogger.E("... hrs mapingPath : " + newScanPath);
                // HrsDataReady is reset before the new request, so readers of the flag see the old
                // data as not ready.
                MCGlobal.GetInstance().HrsDataReady = false;
                MCLogger.E("lastPath: " + lastPath);
                ResetLastPath(newScanPath);
            }

            // Set before the try block, so it stays true even when the request fails below.
            fileUpdating = true;
            MCLogger.E($"... SortByLastIndex = [{MCGlobal.GetInstance().SortByLastIndex}]");
            try
            {
                // The sort key is chosen by comparing the localized label at SortByLastIndex: the
                // date label gives "CATEGORY-FOLDER-DATE", the channel label gives the
                // channel-number key, and any other label gives the title key. An index outside
                // the label list throws and is caught below.
                if (MCGlobal.GetInstance().getSortText()[MCGlobal.GetInstance().SortByLastIndex] == TextResources.TextResources.Resources.COM_SID_DATE)
                {
                    sortBy = "CATEGORY-FOLDER-DATE";
                }
                else if (MCGlobal.GetInstance().getSortText()[MCGlobal.GetInstance().SortByLastIndex] == TextResources.TextResources.Resources.COM_SID_CHANNEL_KR_SPACE)
                {
                    sortBy = "CATEGORY-FOLDER-CHANNEL_NUM";
                }
                else
                {
                    sortBy = "CATEGORY-FOLDER-TITLE";
                }

                // When sortChange is set, the user's key is kept once and the flag is cleared.
                // Otherwise the hidden folder and the mount root are forced to title (index 0) and
                // any other folder to date (index 1). Channel sort is not adjusted. E.g. title
                // chosen inside a subfolder becomes date, index 1, and the foot view buttons are
                // refreshed; they are refreshed only when the forced key differs from the chosen
                // one.
                if ("HRS" == MCLaunchParamters.GetInstance().MountType)
                {
                    if(sortChange)
                    {
                        sortChange = false;
                    }
                    else if (sortBy == "CATEGORY-FOLDER-TITLE")
                    {
                        if (HiddenFolder == MCGlobal.GetInstance().CurrentPath ||
                         MCLaunchParamters.GetInstance().MountPath == MCGlobal.GetInstance().CurrentPath)
                        {
                            sortBy = "CATEGORY-FOLDER-TITLE";
                            MCGlobal.GetInstance().SortByLastIndex = 0;
                        }
                        else
                        {
                            sortBy = "CATEGORY-FOLDER-DATE";
                            MCGlobal.GetInstance().SortByLastIndex = 1;
                            MCLogger.Log("update footview!");
                            MCAppControl.mainView.GetFootView().UpdateButton(MCLaunchParamters.GetInstance().DeviceType, true);
                        }
                    }
                    else if (sortBy == "CATEGORY-FOLDER-DATE")
                    {
                        if (HiddenFolder == MCGlobal.GetInstance().CurrentPath ||
                         MCLaunchParamters.GetInstance().MountPath == MCGlobal.GetInstance().CurrentPath)
                        {
                            sortBy = "CATEGORY-FOLDER-TITLE";
                            MCGlobal.GetInstance().SortByLastIndex = 0;
                            MCLogger.Log("update footview!");
                            MCAppControl.mainView.GetFootView().UpdateButton(MCLaunchParamters.GetInstance().DeviceType, true);
                        }
                        else
                        {
                            sortBy = "CATEGORY-FOLDER-DATE";
                            MCGlobal.GetInstance().SortByLastIndex = 1;
                        }
                    }
                    
                }
                // The loading indicator is shown unless the music player UI is active. It is shown
                // even if the utility is null and no request goes out.
                mainView.showLoading(!isMusicPlayerUI());
                MCLogger.E("mapingPath : " + newScanPath);
                contentViewBaseUtility?.RequestUSBData(newScanPath, contentType, thumbnailBase, sortBy, partialUpdate, isFreshData);
            }
            catch (Exception e)
            {
                MCLogger.E("request usb error : [" + e.Message + "]");
            }
        }

        protected void requestDLNAData(string scanPath, string contentType, string thumbnailBase)
        {
            MCLogger.E("");
            mainView.showLoading(!isMusicPlayerUI());
            // Same pattern as the USB request, without HRS path mapping or a sort key.
            contentViewBaseUtility?.RequestDLNAData(scanPath, contentType, thumbnailBase);
        }

        protected void requestSmartViewData(string scanPath, string contentType, string thumbnailBase)
        {
            MCLogger.E("");
            mainView.showLoading(!isMusicPlayerUI());
            contentViewBaseUtility?.RequestSmartViewData(scanPath, contentType, thumbnailBase);
        }

        protected void requestPTPData(string contentType, string thumbnailBase)
        {
            MCLogger.E("");
            mainView.showLoading(!isMusicPlayerUI());
            // PTP requests take no scan path; the utility is given only the content type and
            // thumbnail base.
            contentViewBaseUtility?.RequestPTPData(contentType, thumbnailBase);
        }

        public void ResumeView(ViewInfo viewInfo = null)
        {
            MCLogger.E("contentType:" + contentType);

            // Nothing happens when viewInfo or its currentViewInfo is null.
            if (null != viewInfo)
            {
                if (null != viewInfo.currentViewInfo)
                {
                    // A saved focus widget takes priority over the saved focus ID.
                    FluxView focusView = viewInfo.currentViewInfo.FocusWidget;
                    MCLogger.E("focusview:" + focusView);
                    if (focusView != null)
                    {
                        SAFFocusMgr.GetInstance().SetFocus(focusView);
                    }
                    else
                    {
                        // If the grid list already holds focus, focus is set again on the grid
                        // with (-1, -1) and the saved ID is ignored.
                        if(gridListView!=null && gridListView.GetList() != null && gridListView.ListHasFocus())
                        {
                            gridListView.setFocusToGrid(-1, -1);
                            MCLogger.E("if current focus is on Gridlist, do not set any focus");
                        }
                        else
                        {
                            String focusId = viewInfo.currentViewInfo.focusWidgetID;
                            MCLogger.E("focusId: [" + focusId + "]");

                            // Toolbar IDs are forwarded through the "SetFocus" event. IDs that
                            // match no branch leave focus unchanged.
                            if (focusId.Equals("FilterBy") ||
                                focusId.Equals("SortBy") ||
                                focusId.Equals("Options"))
                            {
                                EventMediator.Trigger("SetFocus", focusId);
                            }
                            else if (focusId.Equals("ContentGridList"))
                            {
                                MCLogger.E("ResumeView");
                                // Without a grid list, focus is requested by event instead.
                                if (gridListView != null)
                                    gridListView.setFocusToGrid(-1, -1);
                                else
                                    EventMediator.Trigger("SetFocus", "ContentGridList");
                            }
                            else if (focusId.Equals("musicplayerDmr"))
                            {
                                MCLogger.E("focusid = musicplayerDmr");
                                EventMediator.Trigger("DmrSetfocus", null);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Only the three view timers are stopped; subscriptions, data, the grid list and the
        /// preload player timer are left as they are, so ResumeView can reuse them.
        /// </summary>
        public void PauseView(ViewInfo viewInfo = null)
        {
            MCLogger.E("");
            destroyDelayTimer();
            destroyAwaitTimer();
            destroyRefreshTimer();
        }

        private void onAddNewRecording(object o)
        {
            MCLogger.E("currentFolderName:" + currentFolderName);

            // Only USB devices react to a new recording.
            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                int path = MCGlobal.GetInstance().GetPathStackDepth();
                MCLogger.E("path = " + path);
                // A refresh is considered only at the root (path stack depth 0) or inside a folder
                // named "CONTENTS"; other folders ignore the event.
                if (path == 0 || currentFolderName.Equals("CONTENTS"))
                {
                    // With HidePopupFlag set the list is refreshed now; otherwise WaitRefresh
                    // records that a refresh is pending.
                    if (MCGlobal.GetInstance().HidePopupFlag)
                    {
                        MCLogger.E("to refresh items");
                        onRefresh(o);
                    }
                    else
                    {
                        MCGlobal.GetInstance().WaitRefresh = true;
                    }
                }
                MCLogger.E("end");
            }
        }
    }
}
