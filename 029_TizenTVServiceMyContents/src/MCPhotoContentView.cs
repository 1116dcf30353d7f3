/*
 * Photo listing view built on the shared content-view base. The constructor tags it with the image
 * content type and sets the global filter index, and the thumbnail-path and grid hooks pass
 * photo-specific arguments to base helpers. MakeDataSource resets shared UI state, then picks one
 * data request by the launch device type.
 */
using System;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.Service.MyContents.MCCommonDefine;

namespace Tizen.TV.Service.MyContents
{
    internal class MCPhotoContentView : MCContentViewBase
    {
        public MCPhotoContentView() : base()
        {
            MCLogger.E("Create photo content view");
            contentType = "CONTENT-IMAGE";
            MCGlobal.GetInstance().FilterByLastIndex = 2;   // this filter is used for indicator flow when press return key
        }

        protected override string getThumbnailSavePath(CSFSourceType source, string mediaId)
        {
            MCLogger.E("PhotoContentView getThumbnailSavePath");
            return getThumbnailSavePathByType(source, mediaId, "Photo");
        }

        protected override void createGridlist()
        {
            MCLogger.E("PhotoContentView createGridlist");
            // The first-launch thumbnail update is triggered only after the grid has been created,
            // so its handler runs against a grid that exists.
            createGridlistByType(ContentViewType.PHOTO, contentViewModel.GetSortType());
            if(MCGlobal.GetInstance().IsFirstLaunch)
            {
                EventMediator.Trigger("UpdateEachThumbnailInFirstLaunch");
            }
        }

        public override void MakeDataSource(string scanPath, bool partialUpdate = false, bool isRefresh = false)
        {
            string CSFTempThumbPath = "";

            MCLogger.E("PhotoContentView MakeDataSource scanPath: [" + scanPath + "]");
            MCGlobal.GetInstance().NoContentFlag = false;
            EventMediator.Trigger("ClearInfor");
            EventMediator.Trigger("HidePartialLoading");

            // The global key block is raised before any request starts, and nothing in this method
            // clears it.
            MCGlobal.GetInstance().KeyBlock = true;
            currentFolderName = "";

            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // USB thumbnails go under a per-storage folder. The folder name is the text after
                // the last slash: "/media/usb/Trips" gives "Trips", while a path ending in a slash
                // or with no slash leaves it empty.
                CSFTempThumbPath = MCThumbStorageUtil.GetThumbnailBasePath() + storageId + "/";
                int index = scanPath.LastIndexOf("/", StringComparison.Ordinal);
                if (index >= 0 && index < scanPath.Length - 1)
                {
                    currentFolderName = scanPath.Substring(index + 1);
                }
                requestUSBData(scanPath, "CONTENT-IMAGE", CSFTempThumbPath, partialUpdate);
            }
            else if ((MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType)))
            {
                // DLNA and PTP share the Photo subfolder of the non-cache thumbnail folder; the
                // PTP request takes no scan path.
                CSFTempThumbPath = MCThumbStorageUtil.GetThumbnailNoneCachePath() + "Photo/";
                requestDLNAData(scanPath, "CONTENT-IMAGE", CSFTempThumbPath);
            }
            else if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                MCLogger.E("PhotoContentView MakeDataSource request PTP data");
                CSFTempThumbPath = MCThumbStorageUtil.GetThumbnailNoneCachePath() + "Photo/";
                requestPTPData("CONTENT-IMAGE", CSFTempThumbPath);
            }
            else if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // No thumbnail path is built for smart-view, so the initial value is passed on.
                requestSmartViewData(scanPath, "CONTENT-IMAGE", CSFTempThumbPath);
            }

        }
    }
}
