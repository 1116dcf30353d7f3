/*
 * Specializes the content view base for music: it sets the music content type, the music thumbnail
 * folder and the music grid, and builds the data source by routing the scan path to the USB, DLNA
 * or Smart View request according to the launched device type.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    internal class MCMusicContentView : MCContentViewBase
    {
        public MCMusicContentView()
        {
            MCLogger.E("Create music content view");
            contentType = "CONTENT-MUSIC";

            MCGlobal.GetInstance().FilterByLastIndex = 3;
        }

        protected override string getThumbnailSavePath(MCCommonDefine.CSFSourceType source, string mediaId)
        {
            MCLogger.E("MusicContentView getThumbnailSavePath");
            return getThumbnailSavePathByType(source, mediaId, "Music");
        }

        protected override void createGridlist()
        {
            MCLogger.E("MusicContentView createGridlist");
            createGridlistByType(MCCommonDefine.ContentViewType.MUSIC, contentViewModel.GetSortType());
        }
        public override void MakeDataSource(string scanPath, bool partialUpdate = false, bool isRefresh = false)
        {
            string strThumbStorePath = "";
            MCLogger.E("MusicContentView MakeDataSource scanPath: [" + scanPath + "]");
            // Before any request, the no-content flag is cleared, info and the header's partial
            // loading spinner are cleared through the mediator, and KeyBlock is set.
            MCGlobal.GetInstance().NoContentFlag = false;
            EventMediator.Trigger("ClearInfor");
            EventMediator.Trigger("HidePartialLoading");
            MCGlobal.GetInstance().KeyBlock = true;

            currentFolderName = "";
            // Check whether have USB device
            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // USB thumbnails are stored under a folder named by storageId.
                strThumbStorePath = MCThumbStorageUtil.GetThumbnailBasePath() + storageId + "/";
                // Set up folder name for breadcrumb
                int index = scanPath.LastIndexOf("/", StringComparison.Ordinal);
                MCLogger.E($"index: [{index}]");
                if (index >= 0 && index < scanPath.Length - 1)
                {
                    currentFolderName = scanPath.Substring(index + 1);
                }
                requestUSBData(scanPath, "CONTENT-MUSIC", strThumbStorePath, partialUpdate);
            }
            else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                strThumbStorePath = MCThumbStorageUtil.GetThumbnailNoneCachePath() + "Music/";
                requestDLNAData(scanPath, "CONTENT-MUSIC", strThumbStorePath);
            }
            else if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // Smart View passes an empty thumbnail path, and any other device type requests
                // nothing.
                requestSmartViewData(scanPath, "CONTENT-MUSIC", strThumbStorePath);
            }
        }
    }
}
