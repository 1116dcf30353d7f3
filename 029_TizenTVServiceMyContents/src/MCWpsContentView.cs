/*
 * Builds the document listing for the content browser, in the same way as the video view. The
 * constructor picks the shared filter index from record support and device type. MakeDataSource
 * resets shared UI flags and then requests data from USB, DLNA or SmartView, each with its own
 * thumbnail base path.
 */
using System;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    internal class MCWpsContentView : MCContentViewBase
    {
        public MCWpsContentView()
        {
            MCLogger.E("Create wps content view");
            contentType = "CONTENT-DOC";
            // Index 5 is chosen only when recording is supported and the device is USB. Every
            // other case, including record support on a non-USB device, gets 4.
            if (MCGlobal.GetInstance().IsRecordSupport && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // To use record filter only for USB
                MCLogger.E("set filter index 5");
                MCGlobal.GetInstance().FilterByLastIndex = 5;
            }
            else
            {
                MCGlobal.GetInstance().FilterByLastIndex = 4;
            }
        }

        protected override string getThumbnailSavePath(MCCommonDefine.CSFSourceType source, string mediaId)
        {
            MCLogger.E("WpsContentView getThumbnailSavePath");
            // The "Document" argument sends document thumbnails to their own folder, apart from
            // the video ones.
            return getThumbnailSavePathByType(source, mediaId, "Document");
        }

        protected override void createGridlist()
        {
            MCLogger.E("WpsContentView createGridlist");
            // Unlike the video grid, no first-launch thumbnail refresh is triggered here.
            createGridlistByType(MCCommonDefine.ContentViewType.DOCUMENT, contentViewModel.GetSortType());
        }

        public override void MakeDataSource(string scanPath, bool partialUpdate = false, bool isRefresh = false)
        {
            string thumbnailSaveBasePath = "";

            MCLogger.E("WpsContentView MakeDataSource scanPath: [" + scanPath + "]");
            MCGlobal.GetInstance().NoContentFlag = false;
            EventMediator.Trigger("ClearInfor");
            EventMediator.Trigger("HidePartialLoading");
            MCGlobal.GetInstance().KeyBlock = true;
            currentFolderName = "";

            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // USB thumbnails are kept per storage, in a subfolder named by storageId under the
                // cache base path.
                thumbnailSaveBasePath = MCThumbStorageUtil.GetThumbnailBasePath() + storageId + "/";

                // For example, "/media/usb/Docs" yields "Docs", while "/media/usb/Docs/" leaves
                // the folder name empty.
                int idx = scanPath.LastIndexOf("/", StringComparison.Ordinal);
                if (idx >= 0 && idx < scanPath.Length - 1)
                {
                    // Treat the last folder as 'current' folder.
                    currentFolderName = scanPath.Substring(idx + 1);
                }

                requestUSBData(scanPath, "CONTENT-DOC", thumbnailSaveBasePath, partialUpdate);
            }
            else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // DLNA thumbnails go to the non-cache path plus "Document/", so they are not kept per
                // storage.
                thumbnailSaveBasePath = MCThumbStorageUtil.GetThumbnailNoneCachePath() + "Document/";
                requestDLNAData(scanPath, "CONTENT-DOC", thumbnailSaveBasePath);
            }
            else if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // There is no PTP branch here, so a PTP device requests no documents. SmartView
                // gets the empty base path.
                requestSmartViewData(scanPath, "CONTENT-DOC", thumbnailSaveBasePath);
            }
        }
    }
}
