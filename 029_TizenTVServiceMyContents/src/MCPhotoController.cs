/*
 * Starts, feeds and stops the external photo player application for the contents browser.
 * PreloadingPhotoPlayer starts it in the background when a vconf flag asks for it.
 * writeVconfForPhotoPlayer stores a JSON description of the folder being listed in vconf, and
 * PlayPhoto launches the player for one item with extra data gathered from the item, the content
 * view model, MCGlobal's current path and path stack, and MCLaunchParamters.
 * TerminatePhotoPlayerApp asks a running player to exit by sending a command to its message port.
 * The launch and exit methods catch and log exceptions instead of passing them to callers.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.Applications;
using Tizen.TV.System;

namespace Tizen.TV.Service.MyContents
{
    public static class MCPhotoController
    {
        /// <summary>
        /// Launches the player only when the preloading vconf key reads exactly 1, and any other
        /// value skips the launch. The return value is false on every path, so callers cannot tell
        /// from it whether a launch was requested.
        /// </summary>
        public static bool PreloadingPhotoPlayer()
        {
            MCLogger.E("");
            bool needPreload = false;
            int success = -1;
            Vconf.GetInt(MCCommonDefine.DB_PHOTOPLAY_NEED_PRELOADING, out success);
            MCLogger.E($"PreloadingPhotoPlayer preload: [{success}]");
            if (success == 1)
            {
                try
                {
                    Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                    // Only the init key is set for this launch; PlayPhoto's launch of the same
                    // application never sets it and sends file and folder extras instead.
                    appControl?.ExtraData?.Add("init", "background");
                    appControl.ApplicationId = "org.tizen.mycontent-photo-player-tv";
                    Tizen.Applications.AppControl.SendLaunchRequest(appControl);
                }
                catch (Exception ex)
                {
                    MCLogger.E("exceptin:" + ex);
                }
            }
            MCLogger.E("end");
            return needPreload;
        }

        public static void TerminatePhotoPlayerApp()
        {
            try
            {
                MCLogger.E("terminate photo app");
                bool photoplayerExist = Tizen.Applications.ApplicationManager.IsRunning("org.tizen.mycontent-photo-player-tv");
                MCLogger.E($"photoplayerExist = [{photoplayerExist}]");
                // When the player is not running, no message is sent and the method returns
                // without further action.
                if (photoplayerExist)
                {
                    Tizen.Applications.Bundle data = new Tizen.Applications.Bundle();
                    if (data != null)
                    {
                        // The player receives a bundle holding command=Exit on
                        // PHOTO_PLAYER_MESSAGE_PORT, so the exit is carried out by the player
                        // itself; the bundle is disposed once Send returns.
                        data.AddItem("command", "Exit");
                        MCGlobal.GetInstance().PhotoMessagePortInstance.Send(data, "org.tizen.mycontent-photo-player-tv", "PHOTO_PLAYER_MESSAGE_PORT");
                        data.Dispose();
                        MCLogger.E("Dispose photo message");
                    }
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("exceptin:" + ex);
            }
        }

        /// <summary>
        /// Builds a one-line JSON object describing the folder being listed and stores it in vconf
        /// under DB_MEMORY_FOLDER_CHANGED. A partial update returns before anything is written, so
        /// the stored value stays as the last full request left it.
        /// </summary>
        public static void writeVconfForPhotoPlayer(MCRequestOption param)
        {
            MCLogger.E("");
            string strValue = "";
            if (param.partialUpdate == true)
            {
                MCLogger.E("writeVconfForPhotoPlayer second get list, with partial update return");
                return;
            }
            // Each source writes a different set of keys: SOURCE_MSC (USB) and SOURCE_HRS carry
            // is_partial, SOURCE_DLNA adds folder_id, and SOURCE_PTP adds folder_id plus the
            // device bus and address numbers. Field values are concatenated in as they are. Any
            // other source name keeps strValue at its initial value, which is still written below.
            if (param.param_source_name.Equals("SOURCE_MSC"))
            {
                MCLogger.E("set vconf for USB mode");
                // media_extension_image is a string whose text is itself a JSON array of six image
                // extensions, not a nested array. The list is fixed here, unlike the MCMimeType
                // filter that PlayPhoto sends.
                strValue = " {\"source_type\":\"SOURCE_MSC\"," +
                                "\"content_path\":\"" + param.param_scan_path + "\"," +
                                "\"category_type\":\"" + param.param_sort_category + "\"," +
                                "\"is_partial\":\"" + param.param_is_partial.ToString() + "\"," +
                                "\"content_type\":\"" + param.param_content_type + "\"," +
                                "\"media_extension_image\":\"[\\\"jpg\\\",\\\"jpeg\\\",\\\"mpo\\\",\\\"bmp\\\",\\\"png\\\",\\\"heic\\\"]\"}";
            }
            else if (param.param_source_name.Equals("SOURCE_DLNA"))
            {
                MCLogger.E("set vconf for DLNA mode");
                strValue = " {\"source_type\":\"SOURCE_DLNA\"," +
                                "\"content_path\":\"" + param.param_scan_path + "\"," +
                                "\"category_type\":\"" + param.param_sort_category + "\"," +
                                "\"content_type\":\"" + param.param_content_type + "\"," +
                                "\"folder_id\":\"" + param.param_folder_id + "\"," +
                                "\"media_extension_image\":\"[\\\"jpg\\\",\\\"jpeg\\\",\\\"mpo\\\",\\\"bmp\\\",\\\"png\\\",\\\"heic\\\"]\"}";
            }
            else if (param.param_source_name.Equals("SOURCE_PTP"))
            {
                MCLogger.E("set vconf string for PTP mode");
                strValue = " {\"source_type\":\"SOURCE_PTP\"," +
                                "\"device_busnumber\":\"" + param.param_bus_value.ToString() + "\"," +
                                "\"device_addressnumber\":\"" + param.param_device_value.ToString() + "\"," +
                                "\"content_path\":\"" + param.param_scan_path + "\"," +
                                "\"category_type\":\"" + param.param_sort_category + "\"," +
                                "\"content_type\":\"" + param.param_content_type + "\"," +
                                "\"folder_id\":\"" + param.param_folder_id + "\"," +
                                "\"media_extension_image\":\"[\\\"jpg\\\",\\\"jpeg\\\",\\\"mpo\\\",\\\"bmp\\\",\\\"png\\\",\\\"heic\\\"]\"}";
            }
            else if (param.param_source_name.Equals("SOURCE_HRS"))
            {
                strValue = " {\"source_type\":\"SOURCE_HRS\"," +
                                "\"content_path\":\"" + param.param_scan_path + "\"," +
                                "\"category_type\":\"" + param.param_sort_category + "\"," +
                                "\"is_partial\":\"" + param.param_is_partial.ToString() + "\"," +
                                "\"content_type\":\"" + param.param_content_type + "\"," +
                                "\"media_extension_image\":\"[\\\"jpg\\\",\\\"jpeg\\\",\\\"mpo\\\",\\\"bmp\\\",\\\"png\\\",\\\"heic\\\"]\"}";

            }
            Vconf.SetString(MCCommonDefine.DB_MEMORY_FOLDER_CHANGED, strValue);
            MCLogger.E("strValue: " + strValue);
        }

        /// <summary>
        /// Launches the player for item and passes every detail as AppControl extra data, with
        /// selectPlay choosing between the prepared selection and all items. A null item, or a
        /// FilePath without any '/', returns without launching. Any exception while building or
        /// sending is logged and drops the launch.
        /// </summary>
        public static void PlayPhoto(MCContentModel item, MCContentViewModel contentViewModel, string contype, bool selectPlay = false)
        {
            MCLogger.E("start");

            if (item == null)
            {
                MCLogger.E("photo item is null, return");
                return;
            }

            try
            {
                //when launch Player need stop timer
                MCPreloadPlayer.GetInstance().ReleaseTimer();

                AppControl appControl = new AppControl();
                appControl.ApplicationId = "org.tizen.mycontent-photo-player-tv";
                // If ExtraData is null, this whole block is skipped, but the launch below still
                // goes out with only the application id.
                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("app_id", "mycontents");

                    if (!string.IsNullOrEmpty(MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType)))
                    {
                        appControl.ExtraData.Add("source_type",
                            MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType));
                    }

                    // Example: "/media/usb/a.jpg" gives index 10 and file_name "a.jpg". A path
                    // ending in '/' yields an empty name, so file_name is left out but the launch
                    // continues. With no '/' at all, the method returns before the launch and
                    // before the end log.
                    int index = item.FilePath.LastIndexOf('/');
                    MCLogger.E("photo item.FilePath = " + item.FilePath + "  photo index = " + index);
                    if (index == -1)
                    {
                        return;
                    }
                    string fileName = item.FilePath.Substring(index + 1);
                    MCLogger.E("photo fileName = " + fileName);
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        appControl.ExtraData.Add("file_name", fileName);
                    }

                    MCLogger.E("current path : " + MCGlobal.GetInstance().CurrentPath);
                    if (!string.IsNullOrEmpty(MCGlobal.GetInstance().CurrentPath))
                    {
                        // For HRS mounts every "/Internal Storage" segment is removed, e.g.,
                        // "/Internal Storage/Pictures" becomes "/Pictures". Other mount types send
                        // CurrentPath unchanged.
                        if ("HRS" == MCLaunchParamters.GetInstance().MountType)
                        {
                            //Make the physical content path be as same as HRS mapping path
                            string current_hrsPath = MCGlobal.GetInstance().CurrentPath;
                            string current_mappingPath = "";
                            if (current_hrsPath != "")
                            {
                                current_mappingPath = current_hrsPath.Replace("/Internal Storage", "");
                            }
                            MCLogger.E("... add mappingPath: " + current_mappingPath);
                            appControl.ExtraData.Add("content_path", current_mappingPath);
                        }
                        else
                        {
                            appControl.ExtraData.Add("content_path", MCGlobal.GetInstance().CurrentPath);
                        }
                    }

                    if (!string.IsNullOrEmpty(item.ContentId))
                    {
                        appControl.ExtraData.Add("media_id", item.ContentId);
                    }

                    if (!string.IsNullOrEmpty(contentViewModel?.GetSortType()))
                    {
                        appControl.ExtraData.Add("category_type", contentViewModel?.GetSortType());
                    }

                    if (!string.IsNullOrEmpty(contype))
                    {
                        appControl.ExtraData.Add("content_type", contype);
                    }

                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().RootPath))
                    {
                        appControl.ExtraData.Add("root_path", MCLaunchParamters.GetInstance().RootPath);
                    }

                    // With a non-empty path stack, the top media id path is sent, falling back to
                    // "/" when that entry is empty; an empty stack also sends "/". SmartView
                    // devices may add folder_id again below.
                    if (MCGlobal.GetInstance().GetPathStackDepth() > 0)
                    {
                        //look for the fold id and play
                        MCLogger.E("get fold id media id path: " + MCGlobal.GetInstance().PeekMediaIdPath());
                        if (string.IsNullOrEmpty(MCGlobal.GetInstance().PeekMediaIdPath()))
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
                        //do not find the fold ,play with default parameter
                        appControl.ExtraData.Add("folder_id", "/");
                    }


                    //used for arc-roundseek,in the smartView timeline,need to play the second group quickly
                    if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
                    {
                        // Takes the second entry when there are two or more. A null or empty list
                        // leaves the folder id set above.
                        List<string> meidaidPathQueue = contentViewModel?.getSmartView2ndFolderId();
                        string folderKey = (meidaidPathQueue == null || meidaidPathQueue.Count == 0) ? null : ((meidaidPathQueue.Count > 1) ? meidaidPathQueue[1] : meidaidPathQueue[0]);
                        MCLogger.E("Play smart view item folderId: [folderid]");
                        // An empty string taken from the list is treated the same as a missing
                        // list.
                        if (!string.IsNullOrEmpty(folderKey))
                        {
                            appControl.ExtraData.Add("folder_id", folderKey);
                        }
                    }

                    // device_id carries the same RootPath value already sent as root_path.
                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().RootPath))
                    {
                        appControl.ExtraData.Add("device_id", MCLaunchParamters.GetInstance().RootPath);
                    }

                    appControl.ExtraData.Add("group_index", "-1");

                    // SELECTED also sends the view model's prepare_data when it is non-empty; ALL
                    // sends no prepare data.
                    if (selectPlay)
                    {
                        if (!string.IsNullOrEmpty(contentViewModel?.GetPrepareData()))
                        {
                            appControl.ExtraData.Add("prepare_data", contentViewModel?.GetPrepareData());
                        }
                        appControl.ExtraData.Add("select_play", "SELECTED");
                    }
                    else
                    {
                        appControl.ExtraData.Add("select_play", "ALL");
                    }

                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceName))
                    {
                        appControl.ExtraData.Add("device_name", MCLaunchParamters.GetInstance().DeviceName);
                    }

                    if (!string.IsNullOrEmpty(item.FilePath))
                    {
                        appControl.ExtraData.Add("url", item.FilePath);
                    }

                    // Bus and address numbers are added only for PTP devices, matching the PTP
                    // fields written by writeVconfForPhotoPlayer.
                    if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
                    {
                        if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().PtpBus.ToString()))
                        {
                            appControl.ExtraData.Add("device_busnumber",
                                MCLaunchParamters.GetInstance().PtpBus.ToString());
                        }
                        if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().PtpAddress.ToString()))
                        {
                            appControl.ExtraData.Add("device_addressnumber",
                                MCLaunchParamters.GetInstance().PtpAddress.ToString());
                        }
                    }

                    string str360 = "0";
                    // 360_content is "1" only for eItem360Photo items and "0" for every other item
                    // type.
                    if (item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo)
                    {
                        str360 = "1";
                    }

                    appControl.ExtraData.Add("360_content", str360);
                    appControl.ExtraData.Add("is_8k", "0");
                    // Either dimension is enough to mark a photo as 8K: 4000x3000 and 3000x4000
                    // both give "1", while exactly 3840x2160 gives "0".
                    if (item.Width > 3840 || item.Height > 2160)
                    {
                        MCLogger.E("8k photo");
                        appControl.ExtraData.Add("is_8k", "1");
                    }
                    else
                    {
                        appControl.ExtraData.Add("is_8k", "0");
                    }

                    appControl.ExtraData.Add("360_content", str360);
                    appControl.ExtraData.Add("stitch_type", "0");
                    // Only StitchType 1 yields stitch_type "1"; type 2 and every other value keep
                    // "0".
                    if (item.StitchType == 1)
                    {
                        MCLogger.E("360 photo");
                        appControl.ExtraData.Add("stitch_type", "1");
                    }
                    else if (item.StitchType == 2)
                    {
                        MCLogger.E("360 video");
                        appControl.ExtraData.Add("stitch_type", "0");
                    }
                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceTypeString))
                    {
                        appControl.ExtraData.Add("device_type",
                            MCLaunchParamters.GetInstance().DeviceTypeString);
                    }

                    //extension filter values
                    string[] filterArray = MCMimeType.GetInstance().GetPhotoFilter();
                    // The extension list comes from MCMimeType rather than a fixed set, and
                    // JsonArray serializes it so the value is JSON array text.
                    var jsonStrings = new JsonArray();
                    foreach (String filterString in filterArray)
                    {
                        jsonStrings.Add(filterString);
                    }

                    if (!string.IsNullOrEmpty(jsonStrings.ToString()))
                    {
                        appControl.ExtraData.Add("media_extension_image", jsonStrings.ToString());
                    }
                }

                // Reached even when ExtraData was null. A failure here is caught below, so a
                // launch that did not happen shows up only in the log.
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception ex)
            {
                MCLogger.E("exception:" + ex);
            }
            MCLogger.E("end");
        }
    }
}
