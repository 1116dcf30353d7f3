/*
 * Builds the video listing for the content browser. The constructor marks the view as video and
 * writes the shared filter index. Thumbnail paths and the grid come from base-class helpers called
 * with video arguments. MakeDataSource resets shared UI flags and then asks the base class for
 * data from the source that matches the launch device type.
 */
using System;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    internal class MCVideoContentView : MCContentViewBase
    {
        public MCVideoContentView()
        {
            MCLogger.E("Create video content view");
            contentType = "CONTENT-VIDEO";
            // This overwrites the process-wide filter index each time the view is built; the
            // document view writes 4 or 5 here instead.
            MCGlobal.GetInstance().FilterByLastIndex = 1;
        }

        protected override string getThumbnailSavePath(MCCommonDefine.CSFSourceType source, string mediaId)
        {
            MCLogger.E("VideoContentView getThumbnailSavePath");
            // This is the same helper the document view uses; only the "Video" folder argument
            // differs.
            return getThumbnailSavePathByType(source, mediaId, "Video");
        }

        protected override void createGridlist()
        {
            MCLogger.E("VideoContentView createGridlist");
            // The sort type is read from the view model, so a rebuilt grid keeps the current
            // ordering.
            createGridlistByType(MCCommonDefine.ContentViewType.VIDEO, contentViewModel.GetSortType());
            // Only on first launch does the video grid ask, through a mediated event, for every
            // thumbnail to be updated; the document grid has no such step.
            if (MCGlobal.GetInstance().IsFirstLaunch)
            {
                MCLogger.E(" to update thumbnail for video case");
                EventMediator.Trigger("UpdateEachThumbnailInFirstLaunch");
            }
        }

        public override void MakeDataSource(string scanPath, bool partialUpdate = false, bool isRefresh = false)
        {
            string thumbnailSaveBasePath = "";

            MCLogger.E("VideoContentView MakeDataSource scanPath: [" + scanPath + "]");
            // These steps reset per-scan state before any request: the no-content flag, the info
            // panel, key input (now blocked) and the partial-loading indicator. Clearing the
            // folder name means sources other than USB never keep a stale one.
            MCGlobal.GetInstance().NoContentFlag = false;

            EventMediator.Trigger("ClearInfor");
            MCGlobal.GetInstance().KeyBlock = true;
            EventMediator.Trigger("HidePartialLoading");
            currentFolderName = "";

            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                thumbnailSaveBasePath = MCThumbStorageUtil.GetThumbnailBasePath() + storageId + "/";

                // For example, "/media/usb/Movies" gives idx at the last slash and the name
                // "Movies". A path ending in "/" fails the second test and leaves the name empty.
                int idx = scanPath.LastIndexOf("/", StringComparison.Ordinal);
                if (idx >= 0 && idx < scanPath.Length - 1)
                {
                    // Treat the last folder as 'current' folder.
                    currentFolderName = scanPath.Substring(idx + 1);
                }

                requestUSBData(scanPath, "CONTENT-VIDEO", thumbnailSaveBasePath, partialUpdate);
            }
            else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                thumbnailSaveBasePath = MCThumbStorageUtil.GetThumbnailNoneCachePath();
                requestDLNAData(scanPath, "CONTENT-VIDEO", thumbnailSaveBasePath);
            }
            else if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                MCLogger.E("VideoContentView MakeDataSource request PTP data");
                // PTP ignores scanPath and keeps thumbnails in an "All/" subfolder of the
                // non-cache path.
                thumbnailSaveBasePath = MCThumbStorageUtil.GetThumbnailNoneCachePath() + "All/";
                requestPTPData("CONTENT-VIDEO", thumbnailSaveBasePath);
            }
            else if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // SmartView gets the empty base path, because none is computed for it.
                requestSmartViewData(scanPath, "CONTENT-VIDEO", thumbnailSaveBasePath);
            }
        }
    }
}
