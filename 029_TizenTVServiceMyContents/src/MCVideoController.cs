/*
 * Starts, feeds and stops a separate video player application and a PVR player application by
 * sending Tizen app control launch requests whose extra data describes the item to play. Playback
 * settings come from the content model, the view model and shared singletons (MCLaunchParamters,
 * MCGlobal, MCUtility, MCMimeType). PlayVideo and PlayPvr build the extra data, send one launch
 * request and catch and log any exception raised inside their try block. PreloadingVideoPlayer can
 * start the video player in the background ahead of time. TerminateVideoPlayerApp later asks a
 * running video player to exit through a message port.
 */
using System;
using System.Text.Json.Nodes;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.System;
using static Tizen.TV.Service.MyContents.MCCommonDefine;

namespace Tizen.TV.Service.MyContents
{
    public static class MCVideoController
    {
        /// <summary>
        /// Reads an integer flag from vconf and launches the video player only when the flag equals
        /// 1. The launch carries the extra data "init" = "background". If the key is missing or
        /// holds any other value, preloading stays 0 and nothing is launched.
        /// </summary>
        public static bool PreloadingVideoPlayer()
        {
            MCLogger.E("");
            bool ret = false;

            int preloading = 0;
            Vconf.GetInt(DB_VIDEOPLAY_NEED_PRELOADING, out preloading);
            MCLogger.E("PreloadingVideoPlayer background init : preload = [" + preloading + "]");

            // The launch is inside try so that an app control failure is only logged and does not
            // reach the caller.
            if (preloading == 1)
            {
                try
                {
                    AppControl appControl = new AppControl();
                    appControl?.ExtraData?.Add("init", "background");
                    appControl.ApplicationId = "org.tizen.mycontent-video-player-tv";
                    AppControl.SendLaunchRequest(appControl);
                }
                catch (Exception ex)
                {
                    MCLogger.E("exceptin:" + ex);
                }
            }

            MCLogger.E("end");
            return ret;
        }

        /// <summary>
        /// Does not kill the process. If the player is running, it sends a bundle with "command" =
        /// "exit" to the player's "VIDEO_PLAYER_MESSAGE_PORT" through the shared message port held
        /// by MCGlobal.
        /// </summary>
        public static void TerminateVideoPlayerApp()
        {
            try
            {
                MCLogger.E("terminate video app");
                bool videoplayerExist = Tizen.Applications.ApplicationManager.IsRunning("org.tizen.mycontent-video-player-tv");
                MCLogger.E("videoplayerExist = [" + videoplayerExist + "]");
                // When the player is not running, nothing is sent and the method only logs.
                if (videoplayerExist == true)
                {
                    Bundle dataToSend = new Bundle();
                    if (dataToSend != null)
                    {
                        dataToSend.AddItem("command", "exit");
                        MCGlobal.GetInstance().MessagePortInstance.Send(dataToSend, "org.tizen.mycontent-video-player-tv", "VIDEO_PLAYER_MESSAGE_PORT");
                        // The bundle is disposed right after Send, so Send must finish using it
                        // before this line.
                        dataToSend.Dispose();
                        MCLogger.E("to dispose videoplayer ");
                    }
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("exceptin:" + ex);
            }
        }

        /// <summary>
        /// Starts no player. It shows a message box popup whose custom data sets msgBoxType to 5,
        /// and PopupController picks the popup from that value.
        /// </summary>
        public static void PlayUHDVideo()
        {
            MCLogger.E("playUHDVideo, only filter button existed");
            JsonObject customData = new JsonObject();
            customData["msgBoxType"] = 5;
            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, customData);
        }
        /// <summary>
        /// Builds the video player's launch data from the item, the view model and global state,
        /// then sends one launch request. selectPlay chooses whether "select_play" is "SELECTED",
        /// with optional prepare data, or "ALL". A null item returns before any side effect.
        /// contentViewModel may be null, and its keys are then skipped.
        /// </summary>
        public static void PlayVideo(MCContentModel item, MCContentViewModel contentViewModel, string contype, bool selectPlay=false)
        {
            MCLogger.E("start");
            if (item == null)
            {
                MCLogger.E("playVideo item is null, return");
                return;
            }

            // These two steps run before the try block, so an exception here reaches the caller.
            // The preload player's timer is released first, then a window auxiliary hint is added.
            // The hint id is stored in MCAppControl.AuxiliaryHintId, where other code can reach
            // it.
            MCPreloadPlayer.GetInstance().ReleaseTimer();
            MCAppControl.AuxiliaryHintId = Window.Instance.AddAuxiliaryHint("wm.policy.win.iconify.buffer.flush", "0");

            MCLogger.Log($"MCAppControl.AuxiliaryHintId : {MCAppControl.AuxiliaryHintId}");

            try
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = "org.tizen.mycontent-video-player-tv";

                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("app_id", "mycontents");
                    if (!String.IsNullOrEmpty(MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType)))
                    {
                        appControl.ExtraData.Add("source_type", MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType));
                    }
                    if (!String.IsNullOrEmpty(contentViewModel?.GetSortType()))
                    {
                        appControl.ExtraData.Add("category_type", contentViewModel?.GetSortType());
                    }
                    if (!String.IsNullOrEmpty(MCLaunchParamters.GetInstance().RootPath))
                    {
                        appControl.ExtraData.Add("root_path", MCLaunchParamters.GetInstance().RootPath);
                    }

                    // The file name is the text after the last '/'. For example,
                    // "/media/USB/clip.mp4" gives index 11 and "clip.mp4". A null FilePath throws
                    // here and ends up in the catch below, so nothing is launched.
                    int index = item.FilePath.LastIndexOf('/');
                    MCLogger.E("video item.FilePath = " + item.FilePath + "  video index = " + index.ToString());

                    // Returning here leaves the method without sending the launch request and
                    // without the final log line.
                    if (index == -1)
                    {
                        // never be arrived in this line
                        return;
                    }
                    
                    string fileName = item.FilePath.Substring(index + 1);
                    MCLogger.E("video fileName = " + fileName);
                   
                    if (!String.IsNullOrEmpty(fileName))
                    {
                        appControl.ExtraData.Add("file_name", fileName);
                    }

                    if (!String.IsNullOrEmpty(MCGlobal.GetInstance().CurrentPath))
                    {
                        // For the "HRS" mount type, every "/Internal Storage" occurrence is
                        // removed from the current path, so "/Internal Storage/Movies" is sent as
                        // "/Movies". Other mount types send the path unchanged.
                        if ("HRS" == MCLaunchParamters.GetInstance().MountType)
                        {
                            string curpath = MCGlobal.GetInstance().CurrentPath;
                            string videoPath = "";
                            if (curpath != "")
                            {
                                videoPath = curpath.Replace("/Internal Storage", "");
                            }
                            MCLogger.E("videoplay mappingPath: " + videoPath);
                            appControl.ExtraData.Add("content_path", videoPath);
                        }
                        else
                        {
                            appControl.ExtraData.Add("content_path", MCGlobal.GetInstance().CurrentPath);
                        }
                    }

                    // "folder_id" is the top of MCGlobal's media id path stack. It falls back to
                    // "/" when the stack is empty or its top entry is null or empty.
                    if (MCGlobal.GetInstance().GetPathStackDepth() > 0)
                    {
                        MCLogger.E("video: media id path: " + MCGlobal.GetInstance().PeekMediaIdPath());
                        if (String.IsNullOrEmpty(MCGlobal.GetInstance().PeekMediaIdPath()))
                        {
                            appControl.ExtraData.Add("folder_id", "/");
                        }
                        else
                        {
                            appControl.ExtraData.Add("folder_id", MCGlobal.GetInstance().PeekMediaIdPath());
                        }
                    }
                    else
                    {
                        appControl.ExtraData.Add("folder_id", "/");
                    }
                    // Smart view devices may add a second "folder_id" taken from the view model's
                    // list. With [a, b, c] it picks b, with [a] it picks a, and a null or empty
                    // list adds nothing.
                    if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
                    {
                        var folderIdList = contentViewModel?.getSmartView2ndFolderId();
                        string FolderId = (folderIdList == null || folderIdList.Count == 0) ? null : (folderIdList.Count > 1 ? folderIdList[1] : folderIdList[0]);
                        MCLogger.E("Play smart view item folderId: [folderid]");
                        if (!String.IsNullOrEmpty(FolderId))
                        {
                            appControl.ExtraData.Add("folder_id", FolderId);
                        }
                    }

                    if (!String.IsNullOrEmpty(MCLaunchParamters.GetInstance().DLNAId))
                    {
                        appControl.ExtraData.Add("device_id", MCLaunchParamters.GetInstance().DLNAId);
                    }
                    if (!String.IsNullOrEmpty(item.ContentId))
                    {
                        appControl.ExtraData.Add("media_id", item.ContentId);
                    }
                    // "group_index" is always sent as "-1".
                    appControl.ExtraData.Add("group_index", "-1");
                    if (selectPlay)
                    {
                        if (!String.IsNullOrEmpty(contentViewModel?.GetPrepareData()))
                        {
                            appControl.ExtraData.Add("prepare_data", contentViewModel?.GetPrepareData());
                        }
                        appControl.ExtraData.Add("select_play", "SELECTED");
                    }
                    else
                    {
                        appControl.ExtraData.Add("select_play", "ALL");
                    }
                    if (!String.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceName))
                    {
                        appControl.ExtraData.Add("device_name", MCLaunchParamters.GetInstance().DeviceName);
                    }
                    if (!String.IsNullOrEmpty(item.ThumbnailPath))
                    {
                        appControl.ExtraData.Add("thumbnail_path", item.ThumbnailPath);
                    }
                    if (!String.IsNullOrEmpty(item.FilePath))
                    {
                        appControl.ExtraData.Add("url", item.FilePath);
                    }

                    // For PTP devices, the bus and address numbers are passed as their ToString()
                    // text.
                    if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
                    {
                        if (!String.IsNullOrEmpty(MCLaunchParamters.GetInstance().PtpBus.ToString()))
                        {
                            appControl.ExtraData.Add("device_busnumber", MCLaunchParamters.GetInstance().PtpBus.ToString());
                        }
                        if (!String.IsNullOrEmpty(MCLaunchParamters.GetInstance().PtpAddress.ToString()))
                        {
                            appControl.ExtraData.Add("device_addressnumber", MCLaunchParamters.GetInstance().PtpAddress.ToString());
                        }
                    }

                    // "360_content" is "1" only for items typed eItem360Video whose size stays
                    // within 4096x2160. For example, 3840x1920 keeps "1", while 5760x2880 exceeds
                    // both limits and is sent as "0".
                    string video360ContentType = "0";
                    if (item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video)
                    {
                        video360ContentType = "1";
                    }

                    MCLogger.E("playItem video item.Width: " + item.Width.ToString());
                    MCLogger.E("playItem video item.Height: " + item.Height.ToString());
                    if (item.Width > 4096 || item.Height > 2160)
                    {
                        MCLogger.E("not 360 content");
                        video360ContentType = "0";
                    }
                    appControl.ExtraData.Add("360_content", video360ContentType);
                    // StitchType 1 maps to "1" and 2 maps to "0". Any other value leaves
                    // "stitch_type" out of the launch data.
                    if (item.StitchType == 1)
                    {
                        appControl.ExtraData.Add("stitch_type", "1");
                    }
                    else if (item.StitchType == 2)
                    {
                        appControl.ExtraData.Add("stitch_type", "0");
                    }

                    if (!String.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceTypeString))
                    {
                        appControl.ExtraData.Add("device_type", MCLaunchParamters.GetInstance().DeviceTypeString);
                    }
                    if (!String.IsNullOrEmpty(contype))
                    {
                        appControl.ExtraData.Add("content_type", contype);
                    }
                    // When MCGlobal marks the current folder as ambient, "PlayedfromSMB" is sent
                    // with the value "NoRepeatNoShowUI".
                    if (MCGlobal.GetInstance().ambientFolder)
                    {
                        MCLogger.E("is ambientFolder");
                        appControl.ExtraData.Add("PlayedfromSMB", "NoRepeatNoShowUI");
                    }
                    // The video extension filters are serialized as JSON array text, so filters a
                    // and b become ["a","b"]. That text is sent as "media_extension_video".
                    var filters = MCMimeType.GetInstance().GetVideoFilter();
                    JsonArray jsonArray = new JsonArray();
                    foreach (string filter in filters)
                    {
                        jsonArray.Add(filter);
                    }
                    if (!String.IsNullOrEmpty(jsonArray.ToString()))
                    {
                        appControl.ExtraData.Add("media_extension_video", jsonArray.ToString());
                    }

                }
                // The launch request is sent even when ExtraData was null, in which case it
                // carries only the application id.
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception ex)
            {
                MCLogger.E("exceptin:" + ex);
            }

            MCLogger.E("end");
        }

        /// <summary>
        /// Launches the PVR player with a smaller key set than PlayVideo. It does not release the
        /// preload timer, does not add a window hint, and does not remap "content_path" for HRS
        /// mounts. The null item check and the '/' lookup behave as in PlayVideo.
        /// </summary>
        public static void PlayPvr(MCContentModel item, MCContentViewModel contentViewModel, string contype, bool selectPlay = false)
        {
            MCLogger.E("start");
            if (item == null)
            {
                MCLogger.E("playVideo item is null, return");
                return;
            }

            try
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = "org.tizen.pvrplayer";

                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("app_id", "mycontents");
                    if (!String.IsNullOrEmpty(MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType)))
                    {
                        appControl.ExtraData.Add("source_type", MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType));
                    }
                    if (!String.IsNullOrEmpty(contentViewModel?.GetSortType()))
                    {
                        appControl.ExtraData.Add("category_type", contentViewModel?.GetSortType());
                    }
                    if (!String.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceName))
                    {
                        appControl.ExtraData.Add("device_name", MCLaunchParamters.GetInstance().DeviceName);
                    }
                    if (!String.IsNullOrEmpty(MCLaunchParamters.GetInstance().RootPath))
                    {
                        appControl.ExtraData.Add("root_path", MCLaunchParamters.GetInstance().RootPath);
                    }
                    if (!String.IsNullOrEmpty(contype))
                    {
                        appControl.ExtraData.Add("content_type", contype);
                    }
                    if (!String.IsNullOrEmpty(MCGlobal.GetInstance().CurrentPath))
                    {
                        appControl.ExtraData.Add("content_path", MCGlobal.GetInstance().CurrentPath);
                    }

                    // As in PlayVideo, a path without '/' returns before the launch request, and a
                    // null FilePath throws into the catch below.
                    int index = item.FilePath.LastIndexOf('/');
                    MCLogger.E("item.FilePath = " + item.FilePath + "  index = " + index.ToString());

                    if (index == -1)
                    {
                        // never be arrived in this line
                        return;
                    }

                    string fileName = item.FilePath.Substring(index + 1);
                    MCLogger.E("fileName = " + fileName);

                    if (!String.IsNullOrEmpty(fileName))
                    {
                        appControl.ExtraData.Add("file_name", fileName);
                    }

                    if (!String.IsNullOrEmpty(item.ContentId))
                    {
                        appControl.ExtraData.Add("media_id", item.ContentId);
                    }

                    // "select_play" is set on every path. "prepare_data" is added only when
                    // selectPlay is true and the view model returns a non-empty value.
                    if (selectPlay)
                    {
                        if (!String.IsNullOrEmpty(contentViewModel?.GetPrepareData()))
                        {
                            appControl.ExtraData.Add("prepare_data", contentViewModel?.GetPrepareData());
                        }
                        appControl.ExtraData.Add("select_play", "SELECTED");
                    }
                    else
                    {
                        appControl.ExtraData.Add("select_play", "ALL");
                    }
                }
                // Sent after the extra data is filled. Failures are caught and logged, so the
                // caller is not told whether the PVR player started.
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception ex)
            {
                MCLogger.E("exceptin:" + ex);
            }

            MCLogger.E("end");
        }
    }

}
