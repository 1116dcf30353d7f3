/*
 * Drives the all-content folder view. It builds its grid with the ALL view type and the current
 * sort order, and loads data from whichever device type the launch parameters name. MakeDataSource
 * first resets global flags and clears the info and partial-loading UI through events. It then
 * chooses a USB, DLNA, PTP or Smart View request with a matching thumbnail directory. Timing spans
 * bracket grid creation and data building.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;

using Tizen.Multimedia;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    internal class MCAllContentView : MCContentViewBase
    {
        public MCAllContentView()
        {
            MCLogger.E("Create All content view");
            // Sets the base class content type to the folder listing; the USB, DLNA and PTP
            // requests below pass the same literal.
            contentType = "CONTENT-FOLDER";
        }

        /// <summary>
        /// Delegates to the shared base helper with the fixed category folder name "All".
        /// </summary>
        protected override string getThumbnailSavePath(MCCommonDefine.CSFSourceType source, string mediaId)
        {
            MCLogger.E("AllContentView getThumbnailSavePath");
            return getThumbnailSavePathByType(source, mediaId, "All");
        }

        /// <summary>
        /// Builds the grid first; only on first launch does it then raise
        /// UpdateEachThumbnailInFirstLaunch so listeners refresh thumbnails. The Start/End pair
        /// with id 26 brackets the whole step.
        /// </summary>
        protected override void createGridlist()
        {
            StreamLineLog.Start(26u, Interop.Streamline.AnnotateColor.Red, "AllContentView.createGridlist");
            createGridlistByType(MCCommonDefine.ContentViewType.ALL, contentViewModel.GetSortType());
            ///update thumbnail for first launch
            if(MCGlobal.GetInstance().IsFirstLaunch)
            {
                MCLogger.E("to update thumbnail");
                EventMediator.Trigger("UpdateEachThumbnailInFirstLaunch", null);
            }
            StreamLineLog.End(26u);
        }
        public override void MakeDataSource(string scanPath, bool partialUpdate = false, bool isRefresh = false)
        {
            StreamLineLog.Start(25u, Interop.Streamline.AnnotateColor.Red, "AllContentView.MakeDataSource");
            MCLogger.E("AllContentView MakeDataSource scanPath: [" + scanPath + "]");
            MCGlobal.GetInstance().NoContentFlag = false;

            EventMediator.Trigger("ClearInfor", null);
            EventMediator.Trigger("HidePartialLoading", null);
            // KeyBlock is set to true here and is not cleared anywhere in this method.
            MCGlobal.GetInstance().KeyBlock = true;

            string thumbnailPath = "";
            currentFolderName = "";
            // For USB and USB PVR devices, currentFolderName is the text after the last slash. For
            // example, "/media/USB1/Photos" gives index 11 and the name "Photos". A path ending in
            // "/" or containing no slash leaves the name empty.
            if (MCLaunchParamters.GetInstance().DeviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_USB ||
                MCLaunchParamters.GetInstance().DeviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_USB_PVR)
            {
                int index = scanPath.LastIndexOf("/", StringComparison.Ordinal);
                MCLogger.E($"index: [{index}]");
                MCLogger.E($"scanpath length: [{scanPath.Length}]");
                if (index >= 0 && (index < scanPath.Length - 1))
                {
                    currentFolderName = scanPath.Substring(index + 1);
                }
                MCLogger.E("currentFolderName: [" + currentFolderName + "]");
                // USB thumbnails go into a per-storage folder named by storageId, not into the
                // shared "All" folder.
                thumbnailPath = MCThumbStorageUtil.GetThumbnailBasePath() + storageId + "/";
                MCLogger.E("thumbnailPath: [" + thumbnailPath + "]");

                requestUSBData(scanPath, "CONTENT-FOLDER", thumbnailPath, partialUpdate, isRefresh);
            }
            else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                thumbnailPath = MCThumbStorageUtil.GetThumbnailNoneCachePath() + "All/";
                requestDLNAData(scanPath, "CONTENT-FOLDER", thumbnailPath);
            }
            else if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                MCLogger.E("MakeDataSource request PTP data");
                thumbnailPath = MCThumbStorageUtil.GetThumbnailNoneCachePath() + "All/";
                requestPTPData("CONTENT-FOLDER", thumbnailPath);
            }
            else if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                thumbnailPath = MCThumbStorageUtil.GetThumbnailNoneCachePath() + "All/";
                // Smart View requests by category title with the Photos category rather than by
                // folder.
                requestSmartViewData(scanPath, "CATEGORY-TITLE", "Photos");
            }

            // Other device types match no branch and request nothing, but the flags and events
            // above have already been applied.
            MCLogger.E("MakeDataSource end");
            StreamLineLog.End(25u);
        }
    }
}
