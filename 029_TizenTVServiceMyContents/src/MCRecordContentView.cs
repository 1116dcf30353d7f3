/*
 * Recorded-program listing view on the shared content-view base, tagged with the PVR content type
 * and its own filter index. MakeDataSource resets the no-content flag, the info panel, partial
 * loading and the folder name, and raises the global key block. It requests data only for USB
 * devices; any other device type gets the reset with no request.
 */
using System;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.Service.MyContents.MCCommonDefine;

namespace Tizen.TV.Service.MyContents
{
    internal class MCRecordContentView : MCContentViewBase
    {
        public MCRecordContentView() : base()
        {
            MCLogger.E("Create record content view");
            contentType = "CONTENT-PVR";
            MCGlobal.GetInstance().FilterByLastIndex = 4;   // this filter is used for indicator flow when press return key
        }

        protected override string getThumbnailSavePath(CSFSourceType source, string mediaId)
        {
            MCLogger.E("RecordContentView getThumbnailSavePath");
            return getThumbnailSavePathByType(source, mediaId, "Record");
        }

        protected override void createGridlist()
        {
            MCLogger.E("RecordContentView  createGridlist");
            createGridlistByType(ContentViewType.RECORD, contentViewModel.GetSortType());
        }

        public override void MakeDataSource(string scanPath, bool partialUpdate = false, bool isRefresh = false)
        {
            MCLogger.E("RecordContentView MakeDataSource scanPath: [" + scanPath + "]");
            MCGlobal.GetInstance().NoContentFlag = false;
            EventMediator.Trigger("ClearInfor");

            string CSFTempThumbPath = "";
            MCGlobal.GetInstance().KeyBlock = true;
            EventMediator.Trigger("HidePartialLoading");
            currentFolderName = "";

            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // Thumbnails go under a per-storage folder. The folder name is the last path
                // segment: "/usb/Rec" gives "Rec", and it stays empty for a trailing slash or a
                // path with no slash.
                CSFTempThumbPath = MCThumbStorageUtil.GetThumbnailBasePath() + storageId + "/";
                int index = scanPath.LastIndexOf("/", StringComparison.Ordinal);
                if (index >= 0 && index < scanPath.Length - 1)
                {
                    currentFolderName = scanPath.Substring(index + 1);
                }
                requestUSBData(scanPath, "CONTENT-PVR", CSFTempThumbPath, partialUpdate);
            }
        }
    }
}
