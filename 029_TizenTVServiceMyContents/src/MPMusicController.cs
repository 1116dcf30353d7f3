/*
 * Starts music playback, either from an incoming launch request (USB or search, or DMR) or from an
 * item picked in the content browser, and can also hand a track to a separate application. The
 * in-app entry points move the status machine and close conflicting views by firing mediator
 * events. They then build a JsonObject of parameters and navigate the router to a player view,
 * with the root layout as parent. Shared state lives in singletons such as MCAppStatus,
 * MCLaunchParamters and MCGlobal: their flags decide which views get closed, and mount paths and
 * existence flags are written back to them. The exit and hide helpers at the end only fire events,
 * and the listening views do the actual closing.
 */
using System;
using Tizen.Applications;
using System.Text.Json.Nodes;
using System.Collections.Generic;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;
using SAF = Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Stateless static class; all state it reads or changes is kept in the singletons it calls, so
    /// flags set by one entry point are seen by the others.
    /// </summary>
    public static class MPMusicController
    {
        /// <summary>
        /// Handles an external request to play a music file. Existing players are closed before
        /// HideMain fires and before parameters are built. The mount path is stored in
        /// MCLaunchParamters before navigating. Returns without navigating when the parameters
        /// cannot be built or when a search-launched player is running in the resumed state.
        /// </summary>
        public static void enterMusicPlayer(AppControl.ExtraDataCollection dataCollection)
        {
            MCLogger.E("IsSearchMusicPlayerExist : " + MCAppStatus.GetInstance().IsSearchMusicPlayerExist);
            String devicePath = "";
            String url = "";
            JsonObject Args = null;
            MCStatusMachine.ChangeStatus(StatusMachine_Action.USB_LAUNCHER_PLAY_MUSIC);
            SAF.EventMediator.Trigger("ExitEdit", null);
            if (MCAppStatus.GetInstance().IsContentBrowserExist == true)
            {
                hideContentView();
            }
            // A player opened from the browser or from the AV control app is closed before the new
            // one is navigated to.
            if (MCAppStatus.GetInstance().IsContentMusicPlayerExist == true ||
                MCAppStatus.GetInstance().IsAVControlAppExist == true)
            {
                exitMusicPlayer();
            }
            else if (MCAppStatus.GetInstance().IsSearchMusicPlayerExist == true)
            {
                MCLogger.E("MCAppControl.currentState : " + MCAppControl.currentState);
                // In the resumed state the request is dropped here. ExitEdit and the content view
                // hide have already fired, but no player is exited and HideMain is not fired, so
                // the search player keeps running. In any other state it is closed like the
                // others.
                if (MCAppControl.currentState == MCAppControl.AppState.Stat_Resume)
                {
                    MCLogger.E("maybe file is pressed more than once in search, return");
                    return;
                }
                else
                    exitMusicPlayer();
            }
            if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist == true)
            {
                exitDmrView();
            }
            SAF.EventMediator.Trigger("HideMain", null);
            // A null result stops the launch after views have already been hidden, with nothing
            // navigated to.
            Args = MCLaunchParamters.GetInstance().SetLaunchMusicPlayerParamters(dataCollection);
            if (Args == null)
            {
                MCLogger.E("null args, return");
                return;
            }
            url = (String)Args["url"];
            devicePath = "";
            // A device_path extra is stored as the mount path as given; otherwise a mount path is
            // derived from the url.
            if (dataCollection.TryGet("device_path", out devicePath))
            {
                MCLaunchParamters.GetInstance().MountPath = devicePath;
                MCLogger.E(" mount path = [" + MCLaunchParamters.GetInstance().MountPath + "]");
            }
            else
            {
                // totalIndex counts the characters consumed by the loop below, including each '/'
                // found.
                int index = 0;
                int totalIndex = 0;
                String tmp = url;
                MCLogger.E(" ...... path = [" + tmp + "]");
                try
                {
                    // Strips four leading segments that end in '/'. Example with url
                    // "/opt/media/USBDriveA1/Music/a.mp3": the indexes found are 0, 3, 5 and 10,
                    // so totalIndex becomes 1, 5, 11 and 22. A pass that finds no '/' gets -1,
                    // adds nothing and leaves tmp unchanged.
                    for(int i = 0; i < 4; i++)
                    {
                        MCLogger.E("enterMusicPlayer ...... path : " + tmp);
                        index = tmp.IndexOf('/');
                        MCLogger.E("enterMusicPlayer ...... index:" + index);
                        tmp = tmp.Substring(index + 1);
                        MCLogger.E("enterMusicPlayer substring path :" + tmp);
                        totalIndex += index + 1;
                        MCLogger.E("enterMusicPlayer ...... totalIndex  :" + totalIndex);
                    }
                }
                catch (Exception ex)
                {
                    // Errors in the loop are only logged, and execution continues with whatever
                    // totalIndex had reached.
                    MCLogger.E("enterMusicPlayer  get mount path error:" + ex.Message);
                }
                // For search launches, content_path is set to the folder of the url, meaning
                // everything before its last '/'. For example, "/opt/media/USBDriveA1/Music/a.mp3"
                // gives "/opt/media/USBDriveA1/Music". The value goes into Args, which becomes the
                // player view's parameter.
                if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_SEARCH)
                {

                    tmp = (String)Args["url"].ToString();
                    MCLogger.E("enterMusicPlayer  ......  path = " + tmp);
                    int lindex = tmp.LastIndexOf('/');
                    MCLogger.E("enterMusicPlayer  ......  id = " + lindex);
                    Args["content_path"] = tmp.Substring(0, lindex);
                    MCLogger.E("enterMusicPlayer  ...... content path = " + Args["content_path"]);
                }
                // totalIndex - 1 drops the trailing '/': with totalIndex 22, the example url gives
                // "/opt/media/USBDriveA1" (21 characters). This branch sets MountPathForMusic,
                // while the device_path branch sets MountPath.
                String mountPath = url.Substring(0, (totalIndex - 1));
                MCLogger.E("enterMusicPlayer mountPath: [" + mountPath + "]");
                MCLaunchParamters.GetInstance().MountPathForMusic = mountPath;

            }
            // All three navigation calls in this class set up the view the same way: root layout
            // as parent, IsDestroyView set and the JSON parameters attached.
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = (Tizen.TV.FLUX.Component.Layout)MCLayoutControl.GetRootParent();
            viewInfo.navigateViewInfo.IsDestroyView = true;
            viewInfo.currentViewInfo.Parameter = Args;
            MCRouter.GetInstance().Navigate("MPMusicPlayerView", viewInfo);
        }
   
        /// <summary>
        /// Handles a DMR play request. Unlike enterMusicPlayer, it closes a player from the music
        /// player app rather than the AV control app, also hides popups, and records "app-source"
        /// as the last system service. It never exits the DMR view: if one exists the new song is
        /// sent to it by event, otherwise the DMR view is navigated to.
        /// </summary>
        public static void enterDmrMusicPlayer(AppControl.ExtraDataCollection dataCollection)
        {
            MCLogger.E("enterDmrMusicPlayer ");
            MCStatusMachine.ChangeStatus(StatusMachine_Action.DMR_REQUEST_LAUNCH);
            if (MCAppStatus.GetInstance().IsContentBrowserExist == true)
            {
                hideContentView();
            }
            if (MCAppStatus.GetInstance().IsContentMusicPlayerExist == true ||
                MCAppStatus.GetInstance().IsMusicPlayerAppExist == true)
            {
                exitMusicPlayer();
            }
            SAF.EventMediator.Trigger("HidePopup", null);
            SAF.EventMediator.Trigger("HideMain", null);
            SAF.EventMediator.Trigger("ExitEdit", null);
            MCUtility.GetInstance().SetSystermLastService("app-source");
            JsonObject Args = null;
            Args = MCLaunchParamters.GetInstance().SetLaunchMusicPlayerParamters(dataCollection);
            if(Args == null)
            {
              MCLogger.E("null args, return");
              return; 
            }

            if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist == true)
            {
                MCLogger.E(" to play new song in DmrMusicPlayer ");
                // The event carries the same Args the view would otherwise receive as its
                // navigation parameter.
                SAF.EventMediator.Trigger("DmrPlayNewSong", Args);
            }
            else
            {
                MCLogger.E("navigate to DmrMusicPlayer ");
                ViewInfo viewInfo = new ViewInfo();
                viewInfo.navigateViewInfo.ParentView = (Tizen.TV.FLUX.Component.Layout)MCLayoutControl.GetRootParent();
                viewInfo.navigateViewInfo.IsDestroyView = true;
                viewInfo.currentViewInfo.Parameter = Args;
                MCRouter.GetInstance().Navigate("MPDmrView", viewInfo);
            }
            // Set on both branches, but only once Args was built; a null Args returns early and
            // leaves the flag as it was.
            MCAppStatus.GetInstance().IsDMRMusicPlayerExist = true;
        }

        /// <summary>
        /// Launches a separate music application instead of an in-app view, passing the item and
        /// browsing context as AppControl extra data. Optional extras are added only when their
        /// string is non-empty. Any exception while building or sending the request is caught and
        /// logged, so the caller sees no failure. Unlike PlayMusicPlayer, no status change or view
        /// hiding happens here.
        /// </summary>
        public static void PlayMusicTv(MCContentViewModel contentViewModel, MCContentModel item, bool selectPlay = false)
        {
            MCLogger.E("Launch MusicTV ####################");
            try
            {
                AppControl service = new AppControl();
                service.ApplicationId = "com.quavilor.tv.tunestationcs-dev2";
                if (service.ExtraData != null)
                {
                    service.ExtraData.Add("launched_by", "mycontents");
                    
                     // The current browser path is sent as both device_path and content_path.
                     if (!string.IsNullOrEmpty(MCGlobal.GetInstance().CurrentPath))
                    {
                        service.ExtraData.Add("device_path", MCGlobal.GetInstance().CurrentPath);
                        service.ExtraData.Add("content_path", MCGlobal.GetInstance().CurrentPath);
                    }
                    if (!string.IsNullOrEmpty(item.DisplayName)) service.ExtraData.Add("selected_file", item.DisplayName);
                    if (!string.IsNullOrEmpty(item.ContentTitle)) service.ExtraData.Add("title", item.ContentTitle);
                    if (!string.IsNullOrEmpty(item.ContentId)) service.ExtraData.Add("media_id", item.ContentId);
                    // selectPlay chooses between "SELECTED", with prepare data from the view model
                    // when there is any, and "ALL". contentViewModel may be null here; the
                    // null-conditional calls then give null and prepare_data is left out.
                    if (selectPlay)
                    {
                        if (!string.IsNullOrEmpty(contentViewModel?.GetPrepareData()))
                            service.ExtraData.Add("prepare_data", contentViewModel?.GetPrepareData());
                        service.ExtraData.Add("select_play", "SELECTED");
                    }
                    else
                    {
                        service.ExtraData.Add("select_play", "ALL");

                    }

                    service.ExtraData.Add("__K_RELOCATE_BELOW", "com.quavilor.tv.mycontents");
                    service.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");

                    if (!string.IsNullOrEmpty(item.FilePath)) service.ExtraData.Add("url", item.FilePath);
                    if (!string.IsNullOrEmpty(item.ContentId)) service.ExtraData.Add("content_id", item.ContentId);
                    if (!string.IsNullOrEmpty(item.Album)) service.ExtraData.Add("album", item.Album);
                    if (!string.IsNullOrEmpty(item.Genre)) service.ExtraData.Add("genre", item.Genre);
                    if (!string.IsNullOrEmpty(item.Duration.ToString())) service.ExtraData.Add("duration", item.Duration.ToString());
                    if (!string.IsNullOrEmpty(item.DisplayName)) service.ExtraData.Add("description", item.DisplayName);
                    if (!string.IsNullOrEmpty(item.FilePath)) service.ExtraData.Add("albumArtPath", item.FilePath);

                    if (!string.IsNullOrEmpty(item.ThumbnailPath)) service.ExtraData.Add("thumbnail_path", item.ThumbnailPath);
                    if (!string.IsNullOrEmpty(item.ContentTitle)) service.ExtraData.Add("title", item.ContentTitle);
                    if (!string.IsNullOrEmpty(item.Date.ToString())) service.ExtraData.Add("lastsaved", item.Date.ToString());
                    if (!string.IsNullOrEmpty(item.Artist)) service.ExtraData.Add("artist", item.Artist);
                    // The source type string is looked up from the device type stored in
                    // MCLaunchParamters, once for the check and again for the value.
                    if (!string.IsNullOrEmpty(MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType)))
                        service.ExtraData.Add("source_type", MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType));
                    if (!string.IsNullOrEmpty(contentViewModel?.GetSortType()))
                        service.ExtraData.Add("category_type", contentViewModel?.GetSortType());

                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceName))
                        service.ExtraData.Add("device_name", MCLaunchParamters.GetInstance().DeviceName);

                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceType.ToString()))
                        service.ExtraData.Add("device_type", MCLaunchParamters.GetInstance().DeviceType.ToString());

                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceTypeString))
                        service.ExtraData.Add("device_type_value", MCLaunchParamters.GetInstance().DeviceTypeString);
       
                }
                // No callback is passed, so this method neither waits for nor checks a reply to
                // the launch request.
                AppControl.SendLaunchRequest(service);
            }
            catch (Exception e)
            {
                MCLogger.E("exceptin:" + e);
            }
            MCLogger.E("end");
        }

        /// <summary>
        /// Opens the in-app music player for an item chosen in the content browser. It hides the
        /// browser and moves the status machine. It then fills a JsonObject with the item's
        /// metadata plus content path, folder id and device type, navigates with ContentGridList as
        /// focus widget ID, and marks the content music player as existing. contentViewModel is
        /// dereferenced directly here and must not be null.
        /// </summary>
        public static void PlayMusicPlayer(MCContentViewModel contentViewModel, MCContentModel item, bool selectPlay = false)
        {
            MCLogger.E("Launch Musicplayer ####################");
            MCLogger.E("hide browser view");
            SAF.EventMediator.Trigger("HideMain", null);

            MCStatusMachine.ChangeStatus(StatusMachine_Action.BROWSER_SELECT_MUSIC);

         
            JsonObject showImgParam = new JsonObject();

            showImgParam["thumbnail_path"] = item.ThumbnailPath;
            showImgParam["url"] = item.FilePath;
            showImgParam["title"] = item.ContentTitle;
            showImgParam["lastsaved"] = item.Date;
            showImgParam["artist"] = item.Artist;

            ViewInfo viewInfo = new ViewInfo();

            // For the HRS mount type, "/Internal Storage" is removed from the browser path, so
            // "/Internal Storage/Music" becomes "/Music". An empty path stays empty, and other
            // mount types pass the path unchanged.
            if ("HRS" == MCLaunchParamters.GetInstance().MountType)
            {
                string tmpPath = MCGlobal.GetInstance().CurrentPath;
                string mapingPath = "";
                if (tmpPath != "")
                {
                    mapingPath = tmpPath.Replace("/Internal Storage", "");
                }
                MCLogger.E("... mapingPath : " + mapingPath);
                showImgParam["content_path"] = mapingPath;
            }
            else
            {

                showImgParam["content_path"] = MCGlobal.GetInstance().CurrentPath;
            }
            showImgParam["content_id"] = item.ContentId;
            showImgParam["category_type"] = contentViewModel.GetSortType();
            // The "ALL" default is overwritten below when selectPlay is true.
            showImgParam["select_play"] = "ALL";
            showImgParam["album"] = item.Album;
            showImgParam["genre"] = item.Genre;
            showImgParam["duration"] = item.Duration;
            showImgParam["description"] = item.DisplayName;
            showImgParam["albumArtPath"] = item.FilePath;
            if (selectPlay)
            {
                showImgParam["prepare_data"] = contentViewModel.GetPrepareData();
                showImgParam["select_play"] = "SELECTED";
            }

            // DLNA uses the top of the media id path stack as folder_id, or "/" when the stack
            // depth is 0. Smart view devices are also reported as SOURCE_DLNA but take their
            // folder id from the view model. Every other device is SOURCE_MSC.
            if (MCLaunchParamters.GetInstance().DeviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_DLNA)
            {
                if (MCGlobal.GetInstance().GetPathStackDepth() > 0)
                {
                    showImgParam["folder_id"] = MCGlobal.GetInstance().PeekMediaIdPath();
                }
                else
                {
                    showImgParam["folder_id"] = "/";
                }
                showImgParam["device_type"] = "SOURCE_DLNA";
            }
            else if(MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                List<String> folderids = contentViewModel.getSmartView2ndFolderId();
                // The second folder id is used when there is one. An empty list sets no folder id.
                if(folderids.Count > 1){
                    showImgParam["folder_id"] = folderids[1];
                }else if(folderids.Count > 0){
                    showImgParam["folder_id"] = folderids[0];
                }
                MCLogger.E("Play smart view music folderId:" + showImgParam["folder_id"]);
                showImgParam["device_type"] = "SOURCE_DLNA";
            }
            else
            {
                showImgParam["device_type"] = "SOURCE_MSC";
                // For these devices the music mount path is reset to the general mount path,
                // replacing any value enterMusicPlayer derived from a url.
                MCLaunchParamters.GetInstance().MountPathForMusic = MCLaunchParamters.GetInstance().MountPath;
            }
            // The caller name is stored in MCLaunchParamters and also sent in the parameters.
            MCLaunchParamters.GetInstance().CalledApp = "MyContents";
            showImgParam["called_app"] = "MyContents";

            MCLogger.E("playItem no need to remove gridlist, to launch musicplayer");

            viewInfo.navigateViewInfo.ParentView = (Tizen.TV.FLUX.Component.Layout)MCLayoutControl.GetRootParent();
            viewInfo.navigateViewInfo.IsDestroyView = true;
            viewInfo.currentViewInfo.focusWidgetID = "ContentGridList";
            viewInfo.currentViewInfo.Parameter = showImgParam;
            MCRouter.GetInstance().Navigate("MPMusicPlayerView", viewInfo);

            // Set after Navigate returns; enterMusicPlayer and enterDmrMusicPlayer read this flag
            // to decide whether to fire ExitMusicplayer.
            MCAppStatus.GetInstance().IsContentMusicPlayerExist = true;
        }


        /// <summary>
        /// Only fires the ExitMusicplayer event; no existence flag in MCAppStatus is cleared here.
        /// </summary>
        public static void exitMusicPlayer()
        {
            MCLogger.E(" hideMusicPlayer");
            SAF.EventMediator.Trigger("ExitMusicplayer", null);
        }

        /// <summary>
        /// Fires DmrPlayerHide only; IsDMRMusicPlayerExist is left unchanged.
        /// </summary>
        public static void exitDmrView()
        {
            MCLogger.E(" hideDmrView");
            SAF.EventMediator.Trigger("DmrPlayerHide", null);
        }

        /// <summary>
        /// Fires the same HideMain event that enterMusicPlayer fires again later; callers use it
        /// when IsContentBrowserExist is set.
        /// </summary>
        public static void hideContentView()
        {
            MCLogger.E(" hideContentView");
            SAF.EventMediator.Trigger("HideMain", null);
        }
    }
}
