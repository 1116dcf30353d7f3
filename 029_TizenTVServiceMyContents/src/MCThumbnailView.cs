/*
 * Renders one grid tile of a media browser for a content item (folder, parent folder, photo,
 * video, music, recording, app package or document), choosing between a generated thumbnail and a
 * default centre icon, and adding folder layers, an info-tray icon and an edit-mode check box.
 * UpdateItem is the entry point. It clears earlier state, may post a data or thumbnail request and
 * stop early, then calls requestMainImgFunc, which dispatches on MediaItemType to one update
 * helper and ends with showCheckBox. UpdateItemThumbnailInfor is a lighter follow-up that only
 * swaps in a finished thumbnail. The helpers share three lazily built layer views, a single-slot
 * info-icon list and the last rendered model.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Window;
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.Broadcast.Pvr.Types;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.UIFW.UIConfig;
using View = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Three optional layers sit on the base tile. FolderThumbnailImage (folder preview) and
    /// TopLayerImage (folder icon) are added to the tile itself, while MainImg (default centre
    /// icon) goes into the AdditionalInfo2 container. Each create method builds its view only while
    /// the field is null. After that the view is only detached, re-pointed and re-attached. Every
    /// helper sets Disabled before showCheckBox reads it.
    /// </summary>
    public class MCThumbnailView : ImageTileBottom
    {
        /// <summary>
        /// Folder icon layer. CreateTopLayerImage builds it but does not attach it, so each caller
        /// must Add it. Callers raise it to the top so it covers FolderThumbnailImage.
        /// </summary>
        public ImageView TopLayerImage;
        /// <summary>
        /// Folder preview background. It shows ThumbnailPath for FolderExistThumbnail or a default
        /// image for RequestThumbnailFail, under a focus-dependent overlay colour chip.
        /// </summary>
        public ImageBox FolderThumbnailImage;
        /// <summary>
        /// Centre icon used while no thumbnail is ready, and at all times for UHD videos, apps and
        /// documents. It lives inside the AdditionalInfo2 container rather than on the tile.
        /// </summary>
        public ImageBox MainImg;
        /// <summary>
        /// IndexInList of the folder whose thumbnail was last requested by updateFolder.
        /// </summary>
        private int index = 0;
        private string inforIcon = "";
        /// <summary>
        /// Model last rendered by requestMainImgFunc or UpdateItemThumbnailInfor. updateFolder and
        /// updatefoldericon read its FolderType to pick the focus overlay colour.
        /// </summary>
        private MCContentModel itemDataBase;
        /// <summary>
        /// List handed to InfoTrayResourceURLList. Index 0 holds the tile's one info icon, and an
        /// empty string there means no icon. Because there is a single slot, a later assignment
        /// replaces an earlier one; for example, an unsupported-file icon overwrites a 360 icon set
        /// earlier in the same pass.
        /// </summary>
        protected List<string> inforIconURLArray = new List<string>(1);
        private Timer requestThumbnailTimer = null;

        public MCThumbnailView(string style) : base(style)
        {
            MCLogger.E("MCThumbnailView constructor");
            // Seeds slot 0 so that every later inforIconURLArray[0] read and write in this class
            // stays in range. No code here adds a second element.
            inforIconURLArray.Add(inforIcon);
            // The style may lack an AdditionalInfo2 element, so the element is looked up and
            // null-checked before state propagation is enabled on it.
            if (GetElement("AdditionalInfo2") != null)
            {
                GetElement("AdditionalInfo2").EnablePropagateState = true;
            }
        }

        /// <summary>
        /// Builds the folder icon view once. Later calls return without changes, so an existing
        /// view and its current ResourceUrl are reused.
        /// </summary>
        public void CreateTopLayerImage()
        {
            MCLogger.E("");
            if (TopLayerImage == null)
            {
                MCLogger.E("create top layer image for folder case");
                TopLayerImage = new ImageView();
                TopLayerImage.Name = "FolderTopLayer";
                // Width and height both convert BROWSER_FOLDERIMG_SIZE with UnitToPixel, so the
                // icon is square. It is centred on the tile, then shifted vertically by
                // BROWSER_FOLDERIMGL_POS_Y after the same pixel conversion.
                TopLayerImage.Size2D = new Size2D(DisplayMetrics.Instance.UnitToPixel(
                    MCOSDDefines.BROWSER_FOLDERIMG_SIZE), DisplayMetrics.Instance.UnitToPixel(
                    MCOSDDefines.BROWSER_FOLDERIMG_SIZE));
                TopLayerImage.ParentOrigin = ParentOrigin.Center;
                TopLayerImage.PivotPoint = ParentOrigin.Center;
                // With PositionUsesPivotPoint set, PositionY moves the centre pivot rather than
                // the top-left corner, so the icon stays horizontally centred.
                TopLayerImage.PositionUsesPivotPoint = true;
                TopLayerImage.PositionY = DisplayMetrics.Instance.UnitToPixel(
                    MCOSDDefines.BROWSER_FOLDERIMGL_POS_Y);
            }
        }
        
        /// <summary>
        /// Detaches the centre icon from AdditionalInfo2 and resets its state, overlay colour and
        /// URL. The object itself is kept, so CreateCenterImage will not rebuild it. Later code
        /// relies on the emptied URL: updatePVR clears MainImageResourceURL only while MainImg
        /// still holds a URL. UseOverlayColor is left unchanged.
        /// </summary>
        private void RemoveCenterMainImage()
        {
            if (MainImg != null)
            {
                ((Container) GetElement("AdditionalInfo2"))?.Remove(MainImg);
                MainImg.State.CurrentState = StateUtility.Normal;
                MainImg.OverlayColor = ColorChipTable.Instance.GetColor("CC_Basic190");
                MainImg.ResourceUrl = "";
            }
        }
        
        /// <summary>
        /// Creates MainImg only when it is null. If the view already exists, nothing changes,
        /// including UseOverlayColor, so itemData matters only on the first call. For that reason
        /// updateApkWps applies the same overlay rule again after calling this. The view is not
        /// attached here; callers Add it to AdditionalInfo2.
        /// </summary>
        public void CreateCenterImage(MCContentModel itemData = null)
        {
            MCLogger.E("create center image area for show default thumbnail "
                       + "when thumbnail not exist");
            if (null == MainImg)
            {
                MainImg = new ImageBox();
                MainImg.UnitSize = new UnitSize(MCOSDDefines.BROWSER_MAINIMG_SIZE, 
                    MCOSDDefines.BROWSER_MAINIMG_SIZE);
                MainImg.ParentOrigin = ParentOrigin.Center;
                MainImg.PivotPoint = ParentOrigin.Center;
                MCLogger.E("set color property");
                // The overlay tint comes from the CP_Info190 preset; UseOverlayColor below decides
                // whether it is drawn at all.
                MainImg.ThemeColor["OverlayColor"].ColorPreset = "CP_Info190";
                MainImg.PositionUsesPivotPoint = true;
                if (null != itemData)
                {
                    // Format is compared exactly and case-sensitively against twelve document
                    // extensions, and only 'Doc' has a capitalised variant. A format such as 'PDF'
                    // or 'DOCX' therefore falls to the else branch and keeps the overlay. Without
                    // itemData the overlay is also on.
                    if (("Doc" == itemData.Format) || ("doc" == itemData.Format) ||
                        ("docx" == itemData.Format) || ("dot" == itemData.Format) ||
                        ("dotx" == itemData.Format) || ("ppt" == itemData.Format) ||
                        ("pptx" == itemData.Format) || ("xls" == itemData.Format) ||
                        ("xlt" == itemData.Format) || ("xlsx" == itemData.Format) ||
                        ("xltx" == itemData.Format) || ("pdf" == itemData.Format))
                    {
                        MCLogger.E("office file not show overlay");
                        MainImg.UseOverlayColor = false;
                    }
                    else
                    {
                        MainImg.UseOverlayColor = true;
                    }
                }
                else
                {
                    MainImg.UseOverlayColor = true;
                }
            }
        }
        
        /// <summary>
        /// Builds the folder preview layer once and returns at once if it exists. Attaching it is
        /// left to updateFolder.
        /// </summary>
        public void CreateFolderThumbnailLayer()
        {
            if (FolderThumbnailImage != null)
            {
                return;
            }

            FolderThumbnailImage = new ImageBox();
            FolderThumbnailImage.Name = "FolderThumbnail";
            FolderThumbnailImage.UnitSize = new UnitSize(MCOSDDefines.BROWSER_THUMBNAIL_WIDTH,
                MCOSDDefines.BROWSER_THUMBNAIL_HEIGHT);
            FolderThumbnailImage.ParentOrigin = ParentOrigin.Center;
            FolderThumbnailImage.PivotPoint = ParentOrigin.Center;
            FolderThumbnailImage.PositionUsesPivotPoint = true;
            // UnitPositionY and UnitSize take design units directly, whereas the icon layer
            // converts its size and offset to pixels first.
            FolderThumbnailImage.UnitPositionY = MCOSDDefines.BROWSER_THUMBNAIL_POS_Y;
        }
        
        /// <summary>
        /// Disposes whichever of the three layer views exist, each through MCUtility's
        /// ComponentDispose. Views that were never created are skipped.
        /// </summary>
        public void UnloadItem()
        {
            if (TopLayerImage != null)
            {
                MCUtility.GetInstance().ComponentDispose(TopLayerImage);
            }
            if (FolderThumbnailImage != null)
            {
                MCUtility.GetInstance().ComponentDispose(FolderThumbnailImage);
            }
            if (MainImg != null)
            {
                MCUtility.GetInstance().ComponentDispose(MainImg);
            }
        }
        
        /// <summary>
        /// Rebinds the tile to itemBase. It first clears the info tray, the icon slot and the main
        /// image URL, so no earlier binding survives an early return. An item without loaded data
        /// either gets a folder placeholder and stops, or posts a GetItem request and continues
        /// with whatever ItemData is present. After that it sets the title, hides a recording
        /// marker, removes the centre icon, adjusts the folder layers and calls requestMainImgFunc,
        /// which also updates the check box.
        /// </summary>
        public virtual void UpdateItem(MCContentBaseModel itemBase, int groupIndex, int itemIndex, 
            MCCommonDefine.EditType editModeType, bool editMode = false)
        {
            MCLogger.E("UpdateItem");
            InfoTrayResourceURLList = null;
            // Slot 0 is overwritten rather than removed, so the list keeps its single element for
            // the helpers.
            inforIconURLArray[0] = "";
            MainImageResourceURL = "";
            // A null item leaves the tile cleared; the check box and Disabled are not touched.
            if (itemBase == null)
            {
                MCLogger.E("Thumbnail UpdateItem data == null");
                return;
            }

            if (!itemBase.DataFlag)
            {
                // First-launch placeholder. On a USB device, a folder with DataFlag false is drawn
                // with only the in-contents folder icon and a name cut from its path. Its index is
                // saved through an event instead of data being fetched now.
                if (MCGlobal.GetInstance().IsFirstLaunch && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType) 
                    && itemBase.MediaItemType == MCCommonDefine.ContentItemType.eItemFolder)
                {
                    MCLogger.E($"folder to get item data: {itemIndex}");
                    // Both layers are detached first and only the icon is re-attached, so a
                    // preview image from an earlier binding does not stay visible on the
                    // placeholder.
                    if (FolderThumbnailImage != null)
                    {
                        this.Remove(FolderThumbnailImage);
                    }
                    if (TopLayerImage != null)
                    {
                        MCLogger.E("TopLayerImage exist");
                        this.Remove(TopLayerImage);
                    }
                    MCLogger.E("null TopLayerImage, create it");
                    // CreateTopLayerImage builds only when the field is null, so an existing icon
                    // view is reused here.
                    CreateTopLayerImage();
                    Add(TopLayerImage);
                    string foldernametext = "";
                    string foldpath = itemBase.FilePath;
                    MCLogger.E("foldPath = " + foldpath);
                    // Example: for '/media/USB/Photos' the last '/' is at index 10, so
                    // Substring(11) gives 'Photos'. A path with no '/' leaves idx at -1 and the
                    // name empty, and a path ending in '/' also gives an empty name.
                    if (!string.IsNullOrEmpty(foldpath))
                    {
                        int idx = foldpath.LastIndexOf('/');
                        MCLogger.E($"idx : {idx}");
                        if (idx > -1)
                        {
                            foldernametext = foldpath.Substring(idx + 1);
                            MCLogger.E("foldName : " + foldpath.Substring(idx));
                        }
                    }
                    MCLogger.E("foldName : " + foldernametext);
                    // The name cut from the path becomes the title directly, because no ItemData
                    // is read on this path.
                    MainText = foldernametext;
                    string TopLayerImageResourcePath = MCResourceController
                        .GetMyContentsResourcePath("folder/"
                        + "mycontents_icon_folder_in_contents.svg");
                    TopLayerImage.ResourceUrl = TopLayerImageResourcePath;
                    // Raised after being added so it draws above the tile's other children.
                    TopLayerImage.RaiseToTop();
                    
                    // itemType 0 marks a folder placeholder; the media helpers post the same event
                    // with itemType 1. The index here is the itemIndex parameter, whereas the
                    // media helpers send IndexInList.
                    JsonObject requestTumnailItemJson = new JsonObject();
                    requestTumnailItemJson["itemType"] = 0;
                    requestTumnailItemJson["itemIndex"] = itemIndex;
                    EventMediator.Trigger("SaveIndexForRequestThumbnail", requestTumnailItemJson);
                    // Returns before requestMainImgFunc, so neither Disabled nor the check box is
                    // updated for the placeholder.
                    return;
                }
                else
                {
                    // Any other item with DataFlag false posts a GetItem request for its
                    // IndexInList with needRefresh false, then falls through. If ItemData is still
                    // null, the method returns below and the tile stays cleared.
                    MCLogger.E($"to get item data: {itemIndex} from csf, {itemBase.IndexInList}");
                    JsonObject requestItemData = new JsonObject();
                    requestItemData["itemIndex"] = itemBase.IndexInList;
                    requestItemData["needRefresh"] = false;
                    EventMediator.Trigger("GetItem", requestItemData);
                }
            }

            MCContentModel itemData = itemBase.ItemData;
            if (itemData == null)
            {
                MCLogger.E($"null  itemData  for item : [{itemIndex}]");
                return;
            }

            if (itemData != null)
            {
                MainText = itemData.DisplayName;
            }
            
            // Outside first launch, a visible marker in the TextTile's MainImage element is hidden
            // before rebinding. This stops a marker shown by updatePVR for an earlier item from
            // lingering; updatePVR shows it again when this item is recording.
            if (!MCGlobal.GetInstance().IsFirstLaunch)
            {
                var textTile = GetElement("TextTile") as TextTileBase;
                MCLogger.E("check record icon exist or not, item MainText = " 
                           + "[" + MainText + "]");
                if (textTile != null)
                {
                    if (textTile.GetElement("MainImage") != null)
                    {
                        if (textTile.GetElement("MainImage").Visibility)
                        {
                            MCLogger.E($"hide recording icon first, MainText = [{MainText}], " 
                                       + $"icon id = [{textTile.GetElement("MainImage")?.ID}]");
                            textTile.GetElement("MainImage")?.Hide();
                        }
                    }
                }
            }
            
            // The centre icon is detached up front. The media helpers re-attach it only when they
            // need a default icon.
            RemoveCenterMainImage();
            // The icon layer stays attached when FolderType is 0, FolderInFolder, FolderNoContent
            // or RequestThumbnailFail. Any other value, for example FolderExistThumbnail, detaches
            // it. For folder items updateFolder re-adds the icon in each of its branches, and for
            // parent-folder items requestMainImgFunc adds it.
            if (!(itemData.FolderType != 0
                && itemData.FolderType != MCCommonDefine.FolderType.FolderInFolder
                && itemData.FolderType != MCCommonDefine.FolderType.FolderNoContent)
                ||  itemData.FolderType == MCCommonDefine.FolderType.RequestThumbnailFail)
            {
                MCLogger.E(".. folder case");
                // On the HRS mount type, the entry named 'Internal Storage' has its icon layer
                // detached at this point.
                if ("HRS" == MCLaunchParamters.GetInstance().MountType 
                    && itemData.DisplayName == "Internal Storage")
                {
                    MCLogger.E(".. storage share folder");
                    if (TopLayerImage != null)
                    {
                        MCLogger.E("remove top layer image");
                        this.Remove(TopLayerImage);
                    }
                }
            }
            else
            {
                MCLogger.E("file case");
                if (TopLayerImage != null)
                {
                    this.Remove(TopLayerImage);
                }
            }

            // The preview layer is always detached here. updateFolder re-adds it only for
            // FolderExistThumbnail and RequestThumbnailFail.
            if (FolderThumbnailImage != null)
            {
                this.Remove(FolderThumbnailImage);
            }
            
            // Dispatch comes last, so each helper starts with no folder preview and no centre icon
            // attached.
            requestMainImgFunc(itemBase, groupIndex, itemIndex, editModeType, editMode);
        }
        
        /// <summary>
        /// Refreshes only the main image once thumbnail generation finishes; text, folder layers
        /// and check box are left alone. A null ItemData ends the call with nothing changed.
        /// </summary>
        public virtual void UpdateItemThumbnailInfor(MCContentBaseModel itemBase, 
            int groupIndex, int itemIndex, MCCommonDefine.EditType editModeType, bool editMode = false)
        {
            MCLogger.E("");
            if (itemBase == null)
            {
                MCLogger.E("Thumbnail UpdateItem data == null");
                return;
            }

            // Unlike UpdateItem, an item with DataFlag false posts GetItem and continues here
            // rather than taking the first-launch folder path. The null check below then ends the
            // call if the data has not arrived yet.
            if (!itemBase.DataFlag)
            {
                MCLogger.I("data not exist");
                JsonObject requestItemData = new JsonObject();
                requestItemData["itemIndex"] = itemBase.IndexInList;
                requestItemData["needRefresh"] = false;
                EventMediator.Trigger("GetItem", requestItemData);
            }
            
            MCContentModel itemData = itemBase.ItemData;
            if (itemData == null)
            {
                MCLogger.E($"null  itemData  for item : [{itemIndex}]");
                return;
            }
            // Stored so that updatefoldericon sees the same model on later focus changes.
            itemDataBase = itemData;
            MCCommonDefine.ContentItemType type = itemData.MediaItemType;
            
            // An exception raised while resolving a thumbnail is logged and swallowed, so the
            // caller is not interrupted.
            try
            {
                // Each case swaps in the finished thumbnail only when ThumbDone is set; otherwise
                // the tile keeps the default icon from the earlier UpdateItem. Folder,
                // parent-folder and unknown types fall to default, and nothing changes for them.
                switch (type)
                {
                    case MCCommonDefine.ContentItemType.eItemPhoto:
                    case MCCommonDefine.ContentItemType.eItem360Photo:
                        MCLogger.E("update photo");
                        if (itemData.ThumbDone)
                        {
                            RemoveCenterMainImage();
                            // GetTumbnailFile resolves the stored file for ThumbId. Every call in
                            // this class passes the same 'requestDataForBrowser' argument.
                            MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile(itemData.ThumbId, 
                                "requestDataForBrowser"); 
                        }
                        else
                        {
                            MCLogger.E("update photo false, MainText:[" + MainText + "]");
                        }
                        break;
                    case MCCommonDefine.ContentItemType.eItemVideo:
                    case MCCommonDefine.ContentItemType.eItemUHDVideo:
                    case MCCommonDefine.ContentItemType.eItem360Video:
                        MCLogger.E("update video");
                        if (itemData.ThumbDone)
                        {
                            // UHD videos keep the default video icon even once their thumbnail is
                            // done, matching updateVideo, so the generated thumbnail is never
                            // applied to them.
                            if (type == MCCommonDefine.ContentItemType.eItemUHDVideo)
                            {
                                // CreateCenterImage is called without itemData, so a newly built
                                // view has its overlay turned on.
                                CreateCenterImage();
                                if (MainImg != null)
                                {
                                    MCLogger.E("Update eItemUHDVideo thumbnail picture with default picture");
                                    MainImg.ResourceUrl = MCResourceController.GetMyContentsResourcePath("default icon/mycontents_icon_default_video.svg");
                                    ((Container)GetElement("AdditionalInfo2")).Add(MainImg);
                                }
                            }
                            else
                            {
                                RemoveCenterMainImage();
                                MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile(itemData.ThumbId, 
                                    "requestDataForBrowser");
                            }
                        }
                        break;
                    case MCCommonDefine.ContentItemType.eItemMusic:
                        if (itemData.ThumbDone)
                        {
                            MCLogger.E("update music");
                            RemoveCenterMainImage();
                            MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile(itemData.ThumbId, 
                                "requestDataForBrowser");
                        }
                        break;
                    case MCCommonDefine.ContentItemType.eItemPvr:
                        if (itemData.ThumbDone)
                        {
                            RemoveCenterMainImage();
                            MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile(itemData.ThumbId, 
                                "requestDataForBrowser");
                        }
                        break;
                    case MCCommonDefine.ContentItemType.eItemApk:
                        MCLogger.E(" to update apk");
                        if (itemData.ThumbDone)
                        {
                            RemoveCenterMainImage();
                            MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile(itemData.ThumbId, 
                                "requestDataForBrowser");
                        }
                        else
                        {
                            MCLogger.E("update photo false, MainText:[" + MainText + "]");
                        }
                        break;
                    case MCCommonDefine.ContentItemType.eItemWps:
                        MCLogger.E(" to update wps");
                        if (itemData.ThumbDone)
                        {
                            RemoveCenterMainImage();
                            MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile(itemData.ThumbId, 
                                "requestDataForBrowser");
                        }
                        else
                        {
                            MCLogger.E("update photo false, MainText:[" + MainText + "]");
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("UpdateItemThumbnailInfor  error: [" + e.Message + "]");
            }
        }
        
        /// <summary>
        /// Fills in the folder layers for an eItemFolder item. Precondition: FolderThumbnailImage
        /// and TopLayerImage both exist; requestMainImgFunc creates them just before calling.
        /// FolderType selects one of five cases: existing preview, folder of folders, empty folder,
        /// failed thumbnail request, or unclassified. An unclassified folder is checked against the
        /// ADB folder list and may post a folder thumbnail request. The method ends by publishing
        /// the info list and setting Disabled to editMode.
        /// </summary>
        private void updateFolder(MCContentBaseModel itemBase, bool editMode, int groupIndex, int itemIndex)
        {
            MCContentModel itemData = itemBase.ItemData;
            MCCommonDefine.ContentItemType type = itemData.MediaItemType;
            MCLogger.E($"UpdateItem  itemData.FolderType = [{itemData.FolderType}]");

            string TopLayerImageResourcePath = MCResourceController
                .GetMyContentsResourcePath("folder/mycontents_icon_folder_in_contents.svg");
            // The preview URL is cleared first, so a branch that does not set it leaves no stale
            // image behind.
            FolderThumbnailImage.ResourceUrl = "";
            // CC_Basic290 is used only when all of these hold: the content view exists, the cell
            // (groupIndex, itemIndex) has focus, the model is a RequestThumbnailFail folder, and
            // the grid list's view type is nonzero. Otherwise CC_Basic1100 is used. itemDataBase
            // already equals itemData here, because requestMainImgFunc assigns it before the call.
            BrowserView mainView = MCGlobal.GetInstance().MainViewInstance;
            if (mainView.GetContentView() != null 
                && mainView.GetContentView().isFocusItem(groupIndex, itemIndex) 
                && itemDataBase?.FolderType == MCCommonDefine.FolderType.RequestThumbnailFail
                && mainView.GetContentView().GetGridList() != null 
                && mainView.GetContentView().GetGridList().getViewType() != 0)
            {
                FolderThumbnailImage.ThemeOverlayColorChip = "CC_Basic290";
            }
            else
            {
                FolderThumbnailImage.ThemeOverlayColorChip = "CC_Basic1100";
            }
          
            // Preview case. ThumbnailPath fills the background and the preview icon goes over it.
            // Adding the background first and then raising the icon keeps the icon on top.
            if (itemData.FolderType == MCCommonDefine.FolderType.FolderExistThumbnail)
            {
                string TFResourcePath = MCResourceController
                    .GetMyContentsResourcePath("folder/mycontents_icon_folder_preview.svg");
                
                FolderThumbnailImage.ResourceUrl = itemData.ThumbnailPath;
                TopLayerImage.ResourceUrl = TFResourcePath;
                Add(FolderThumbnailImage);
                Add(TopLayerImage);
                TopLayerImage.RaiseToTop();
            }
            else if (itemData.FolderType == MCCommonDefine.FolderType.FolderInFolder)
            {
                // Folders holding only folders, or holding nothing, show just an icon. The preview
                // layer stays detached with an empty URL.
                string TLResourcePath = MCResourceController
                    .GetMyContentsResourcePath("folder/mycontents_icon_folder_in_folder.svg");
                TopLayerImage.ResourceUrl = TLResourcePath;
                Add(TopLayerImage);
                TopLayerImage.RaiseToTop();
            }
            else if (itemData.FolderType == MCCommonDefine.FolderType.FolderNoContent)
            {
                string TFResourcePath = MCResourceController
                    .GetMyContentsResourcePath("folder/mycontents_icon_folder_no_folder.svg");
                TopLayerImage.ResourceUrl = TFResourcePath;
                Add(TopLayerImage);
                TopLayerImage.RaiseToTop();
            }
            else if (itemData.FolderType == MCCommonDefine.FolderType.RequestThumbnailFail)
            {
                // A failed thumbnail request falls back to a default folder image taken from the
                // music player image path, drawn under the preview icon.
                TopLayerImageResourcePath = MCResourceController
                    .GetMyContentsResourcePath("folder/mycontents_icon_folder_preview.svg");
                TopLayerImage.ResourceUrl = TopLayerImageResourcePath;
                FolderThumbnailImage.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() 
                                                   + "default_thumb/mc_folder_thumb_default.png";
                Add(FolderThumbnailImage);
                Add(TopLayerImage);
                TopLayerImage.RaiseToTop();
            }
            else
            {
                // Unclassified folder. The display name is checked against the ADB folder list for
                // the current device type. Each of the three ADB kinds gets its own icon, and only
                // the password kind also sets the lock info icon.
                MCLogger.E("first create folder ");
                MCCommonDefine.ADBFolderType isADBFolder = MCADBFolderUtility.GetInstance()
                    .IsADBFolder(itemData.DisplayName, MCLaunchParamters.GetInstance().DeviceType);
                if (isADBFolder == MCCommonDefine.ADBFolderType.NoPassword) 
                {
                    TopLayerImageResourcePath = MCResourceController
                        .GetMyContentsResourcePath("folder/ADBFolder/" +
                        "mycontents_icon_adb_mc_folder.svg");
                    TopLayerImage.ResourceUrl = TopLayerImageResourcePath;
                }
                else if (isADBFolder == MCCommonDefine.ADBFolderType.Password)
                {
                    TopLayerImageResourcePath = MCResourceController
                        .GetMyContentsResourcePath("folder/ADBFolder/" +
                        "mycontents_icon_adb_mc_folder.svg");
                    // The lock icon goes into slot 0 and is published with the rest of the info
                    // list at the end of this method.
                    inforIconURLArray[0] = MCResourceController
                        .GetCommonResourcePath("i_icon_thumbnailinfo_lock");
                    TopLayerImage.ResourceUrl = TopLayerImageResourcePath;
                }
                else if (isADBFolder == MCCommonDefine.ADBFolderType.Default)
                {
                    TopLayerImageResourcePath = MCResourceController
                        .GetMyContentsResourcePath("folder/ADBFolder/" +
                        "mycontents_icon_adb_mc_folder_showcase.svg");
                    TopLayerImage.ResourceUrl = TopLayerImageResourcePath;
                }
                else
                {
                    // Ordinary folder. It gets the generic in-contents icon and a folder thumbnail
                    // request with its IndexInList. On first launch with a USB device, no request
                    // is posted here and only a log line is written.
                    TopLayerImage.ResourceUrl = TopLayerImageResourcePath;
                    index = itemBase.IndexInList;
                    MCLogger.E($" MCGlobal.GetInstance().IsFirstLaunch =  [{MCGlobal.GetInstance().IsFirstLaunch}]");
                    if (MCGlobal.GetInstance().IsFirstLaunch && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                    {
                        MCLogger.E("folder update.");
                    }
                    else
                    {
                        MCLogger.E("to request folder thumbnail ...");
                        // This event carries the bare index integer rather than a JsonObject.
                        EventMediator.Trigger("RequstFolderThumbnail", index);
                    }
                }

                this.Add(TopLayerImage);
                TopLayerImage.RaiseToTop();
            }

            // Assigned even when slot 0 is empty, unlike the media helpers, which publish the list
            // only when the slot is non-empty.
            InfoTrayResourceURLList = inforIconURLArray;
            // Disabled follows editMode, so showCheckBox, which runs after this method returns,
            // hides the check box for folders in edit mode.
            Disabled = editMode;
        }

        /// <summary>
        /// Dispatches on MediaItemType to the matching update helper, then updates the check box.
        /// Precondition: itemBase.ItemData is non-null, which UpdateItem checks before calling.
        /// itemDataBase is assigned before the switch because updateFolder reads it.
        /// </summary>
        private void requestMainImgFunc(MCContentBaseModel itemBase, int groupIndex, int itemIndex, 
            MCCommonDefine.EditType editModeType, bool editMode = false)
        {
            MCLogger.E($"groupIndex: [{groupIndex}], itemIndex: [{itemIndex}]");
            MCContentModel itemData = itemBase.ItemData;
            itemDataBase = itemData;
            MCCommonDefine.ContentItemType type = itemData.MediaItemType;
            switch (type)
            {
                // Folder: ensure the icon and preview views exist and the centre icon is gone
                // before updateFolder fills them in.
                case MCCommonDefine.ContentItemType.eItemFolder:
                    /* folder icon */
                    if (TopLayerImage == null)
                    {
                        MCLogger.E(" null TopLayerImage, create it");
                        CreateTopLayerImage();
                    }
                  
                    RemoveCenterMainImage();
                    /* add folder background for folder has thumbnail or folder has no content */
                    CreateFolderThumbnailLayer();
                    updateFolder(itemBase, editMode, groupIndex, itemIndex);
                    break;
                // Parent folder: the icon view is built if needed, attached and pointed at the
                // upper-folder image.
                case MCCommonDefine.ContentItemType.eItemUpFolder:
                    /* folder icon */
                    CreateTopLayerImage();
                    this.Add(TopLayerImage);
                    updateUpperFolder(editMode);
                    break;
                case MCCommonDefine.ContentItemType.eItemPhoto:
                case MCCommonDefine.ContentItemType.eItem360Photo:
                    updatePhoto(itemBase, editMode);
                    break;
                case MCCommonDefine.ContentItemType.eItemVideo:
                case MCCommonDefine.ContentItemType.eItemUHDVideo:
                case MCCommonDefine.ContentItemType.eItem360Video:
                    updateVideo(itemBase);
                    break;
                case MCCommonDefine.ContentItemType.eItemMusic:
                    updateMusic(itemBase);
                    break;
                case MCCommonDefine.ContentItemType.eItemPvr:
                    updatePVR(itemBase, editModeType);
                    break;
                // Apps and documents share one helper, which picks the icon from the type and, for
                // documents, from Format.
                case MCCommonDefine.ContentItemType.eItemApk:
                    updateApkWps(itemBase, editMode);
                    break;
                case MCCommonDefine.ContentItemType.eItemWps:
                    updateApkWps(itemBase, editMode);
                    break;
                // Other types get no image work, but the check box below is still updated.
                default:
                    break;
            }
            
            // Runs after the helper so it reads the Disabled value the helper has just set.
            showCheckBox(editMode, itemBase.IsSelected);
        }
        
        /// <summary>
        /// Points the already attached icon view at the upper-folder image. Disabled follows
        /// editMode, so no check box appears in edit mode.
        /// </summary>
        private void updateUpperFolder(bool editMode)
        {
            string resourcePath = MCResourceController.GetMyContentsResourcePath("folder/"
                                  + "mycontents_icon_upper_folder.svg");
            TopLayerImage.ResourceUrl = resourcePath;
            Disabled = editMode;
        }
        
        /// <summary>
        /// Sets a photo tile's image, copy-to-TV eligibility and info icon. Disabled starts false
        /// and becomes true only in edit mode with the COPY_TO_TV edit type, when the photo cannot
        /// be copied. The generated thumbnail is used once ThumbDone is set; otherwise the default
        /// icon is shown in the centre and a thumbnail is requested. Availability is checked last,
        /// so the unsupported icon overrides the 360 icon.
        /// </summary>
        private void updatePhoto(MCContentBaseModel itemBase, bool editMode)
        {
            MCContentModel itemData = itemBase.ItemData;
            MCCommonDefine.ContentItemType type = itemData.MediaItemType;
            Disabled = false;

            string image = "";
            
            if (editMode)
            {
                MCLogger.E("check art app status");
                if (MCGlobal.GetInstance().MainViewInstance?.GetContentView() != null)
                {
                    if (MCGlobal.GetInstance().MainViewInstance.GetContentView().editType ==
                        MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
                    {
                        // PhotoSelectable is written back to the model below. Once a photo is
                        // found unsupported, later passes take this branch and skip the lookup.
                        if (!itemData.PhotoSelectable)
                        {
                            Disabled = true;
                        }
                        else
                        {
                            // The lookup result is used only when it is a JsonObject. A null
                            // result or any other type leaves Disabled false and the model
                            // untouched.
                            JsonObject result = MCUtility.GetInstance()
                                .GetItemCopyToTVDisabelStr(itemBase) as JsonObject;
                            if (result != null)
                            {
                                MCLogger.E("disable the photo item");
                                // When support is false, the model records the reason: the
                                // disableType string, plus a message either built from width and
                                // height or copied from guideInfor.
                                if ((bool) result["support"] == false)
                                {
                                    itemData.PhotoSelectable = false;
                                    itemData.PhotoDisbaleType = result["disableType"].ToString();
                                    MCLogger.E("disable the photo item itemData.PhotoDisbaleType = " +
                                               "[" + itemData.PhotoDisbaleType + "]");
                                    if (!string.IsNullOrEmpty(itemData.PhotoDisbaleType) && 
                                        itemData.PhotoDisbaleType.Equals("NOT_SUPPORTED_ART_RESOLUTION"))
                                    {
                                        // Example: for a 7680 by 4320 photo, '{0}' in the
                                        // localized template becomes '7680' and then '{1}' becomes
                                        // '4320'. A missing template leaves PhotoDisbaleString
                                        // null through the null-conditional calls.
                                        string MAX_AVAIL_RESOLUTION_CURRENT = TextResources
                                            .TextResources.Resources
                                            .TV_SID_MYCONTENT_MIX_CBSEP_MAX_AVAIL_RESOLUTION_CURRENT
                                            ?.Replace("{0}", itemData.Width.ToString());
                                        itemData.PhotoDisbaleString =  MAX_AVAIL_RESOLUTION_CURRENT
                                            ?.Replace("{1}", itemData.Height.ToString());
                                        MCLogger.E("thumbnail view items itemData.PhotoDisbaleString  = " +
                                                   "[" + itemData.PhotoDisbaleString + "]");
                                    }
                                    else
                                    {
                                        itemData.PhotoDisbaleString = result["guideInfor"].ToString();
                                    }
                                    Disabled = true;
                                }
                                else
                                {
                                    // Copyable photos get the literal 'supported' marker in
                                    // PhotoDisbaleString.
                                    itemData.PhotoDisbaleString = "supported";
                                }
                            }
                        }
                    }
                }
            }

            // 360 photos get both a 360 info icon and a 360 default image; other photos get only
            // the plain default image.
            if (type == MCCommonDefine.ContentItemType.eItem360Photo)
            {
                inforIconURLArray[0] = MCResourceController
                    .GetCommonResourcePath("i_icon_thumbnailinfo_360photo");
                image = MCResourceController
                    .GetMyContentsResourcePath("default icon/mycontents_icon_default_photo_360.svg");
            }
            else
            {
                image = MCResourceController
                    .GetMyContentsResourcePath("default icon/mycontents_icon_default_photo.svg");
            }

            // ThumbDone chooses between the generated thumbnail and the default centre icon.
            // RemoveCenterMainImage detaches the icon first, so only one of the two is shown.
            if (itemData.ThumbDone)
            {
                MCLogger.E(" photo, remove center image");
                RemoveCenterMainImage();
                MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile(itemData.ThumbId, 
                    "requestDataForBrowser");
            }
            else
            {
                // The centre icon is built if missing, given the default image and attached.
                // CreateCenterImage gets no itemData, so a newly built view has its overlay on.
                if (null == MainImg)
                {
                    MCLogger.E("Create MainImg when update photo");
                    CreateCenterImage();
                }

                MainImg.ResourceUrl = image;
                ((Container)GetElement("AdditionalInfo2")).Add(MainImg);
                // On first launch with a USB device, the index is saved through
                // SaveIndexForRequestThumbnail with itemType 1. Otherwise RequstThumbnail is
                // posted directly with IndexInList.
                if (MCGlobal.GetInstance().IsFirstLaunch && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    MCLogger.E("after timer to request photo thumbnail ...");
                    JsonObject requestTumnailItemJson = new JsonObject();
                    requestTumnailItemJson["itemType"] = 1;
                    requestTumnailItemJson["itemIndex"] = itemBase.IndexInList;
                    EventMediator.Trigger("SaveIndexForRequestThumbnail", requestTumnailItemJson);
                }
                else
                    EventMediator.Trigger("RequstThumbnail", itemBase.IndexInList);
            }

            // An unavailable photo, or an available photo of size 0, shows the unsupported photo
            // icon. The size-0 case also sets Available to false on the model, so the next pass
            // takes the first branch directly.
            if (!itemData.Available)
            {
                inforIconURLArray[0] = MCResourceController
                    .GetMyContentsResourcePath("contnets icon/mycontents_icon_unsupported_photo.svg");
            }
            else if (itemData.Available && itemData.Size == 0)
            {
                MCLogger.E("0 size photo");
                itemData.Available = false;
                inforIconURLArray[0] = MCResourceController
                    .GetMyContentsResourcePath("contnets icon/mycontents_icon_unsupported_photo.svg");
            }

            // Only a non-empty slot is published; otherwise InfoTrayResourceURLList keeps the null
            // set by UpdateItem.
            if (inforIconURLArray[0] != "")
            {
                InfoTrayResourceURLList = inforIconURLArray;
            }
        }

        /// <summary>
        /// Mirrors updatePhoto for videos, without the edit-mode checks; Disabled is reset to
        /// false. Plain and UHD videos use the default video image, while 360 videos get a 360
        /// image plus a 360 info icon. A UHD video keeps the default icon in the centre even when
        /// its thumbnail is done.
        /// </summary>
        private void updateVideo(MCContentBaseModel itemBase)
        {
            MCContentModel itemData = itemBase.ItemData;
            MCCommonDefine.ContentItemType type = itemData.MediaItemType;
            
            string image = "";
            Disabled = false;
            image = MCResourceController
                .GetMyContentsResourcePath("default icon/mycontents_icon_default_video.svg");
            if (type == MCCommonDefine.ContentItemType.eItem360Video)
            {
                inforIconURLArray[0] = MCResourceController
                    .GetCommonResourcePath("i_icon_thumbnailinfo_360video");
                image = MCResourceController
                    .GetMyContentsResourcePath("default icon/mycontents_icon_default_video_360.svg");
            }

            if (itemData.ThumbDone)
            {
                if (type == MCCommonDefine.ContentItemType.eItemUHDVideo)
                {
                    if (null == MainImg)
                    {
                        CreateCenterImage();
                    }
                    MainImg.ResourceUrl = MCResourceController
                        .GetMyContentsResourcePath("default icon/mycontents_icon_default_video.svg");
                    ((Container)GetElement("AdditionalInfo2")).Add(MainImg);
                }
                else
                {
                    MCLogger.E("video case remove center image  ...");
                    RemoveCenterMainImage();
                    MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile(itemData.ThumbId, 
                        "requestDataForBrowser");
                }
            }
            else
            {
                // Same request rule as the other media helpers: on first launch with a USB device
                // the index is saved with itemType 1, otherwise RequstThumbnail is posted.
                if (MCGlobal.GetInstance().IsFirstLaunch && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    MCLogger.E("after timer to request video thumbnail ...");
                    JsonObject requestTumnailItemJson = new JsonObject();
                    requestTumnailItemJson["itemType"] = 1;
                    requestTumnailItemJson["itemIndex"] = itemBase.IndexInList;
                    EventMediator.Trigger("SaveIndexForRequestThumbnail", requestTumnailItemJson);
                }
                else
                    EventMediator.Trigger("RequstThumbnail", itemBase.IndexInList);

                if (null == MainImg)
                {
                    CreateCenterImage();
                }
                MainImg.ResourceUrl = image;
                ((Container)GetElement("AdditionalInfo2")).Add(MainImg);
            }
            
            // Availability handling matches updatePhoto but uses the unsupported video icon, which
            // replaces the 360 icon in the single slot.
            if (!itemData.Available)
            {
                inforIconURLArray[0] = MCResourceController
                    .GetMyContentsResourcePath("contnets icon/mycontents_icon_unsupported_video.svg");
            }
            else if (itemData.Available && itemData.Size == 0)
            {
                itemData.Available = false;
                inforIconURLArray[0] = MCResourceController
                    .GetMyContentsResourcePath("contnets icon/mycontents_icon_unsupported_video.svg");
            }

            if (inforIconURLArray[0] != "")
            {
                InfoTrayResourceURLList = inforIconURLArray;
            }
        }

        /// <summary>
        /// Music tiles use the generated thumbnail once it is done. Otherwise they show the default
        /// music icon and request a thumbnail under the same first-launch rule. Disabled is reset
        /// to false, so music stays selectable in every edit mode.
        /// </summary>
        private void updateMusic(MCContentBaseModel itemBase)
        {
            MCContentModel itemData = itemBase.ItemData;
            
            Disabled = false;

            if (itemData.ThumbDone)
            {
                MCLogger.E("music case remove MainImg");
                RemoveCenterMainImage();
                MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile(itemData.ThumbId, 
                    "requestDataForBrowser");
            }
            else
            {
                if (null == MainImg)
                {
                    CreateCenterImage();
                }

                MainImg.ResourceUrl = MCResourceController
                    .GetMyContentsResourcePath("default icon/mycontents_icon_default_music.svg");
                ((Container)GetElement("AdditionalInfo2")).Add(MainImg);
                if (MCGlobal.GetInstance().IsFirstLaunch && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    MCLogger.E("after timer to request music thumbnail ...");
                    JsonObject requestTumnailItemJson = new JsonObject();
                    requestTumnailItemJson["itemType"] = 1;
                    requestTumnailItemJson["itemIndex"] = itemBase.IndexInList;
                    EventMediator.Trigger("SaveIndexForRequestThumbnail", requestTumnailItemJson);
                }
                else
                    EventMediator.Trigger("RequstThumbnail", itemBase.IndexInList);
            }
                  
            // A size-0 file marks the model unavailable, as for photos and videos.
            if (!itemData.Available)
            {
                inforIconURLArray[0] = MCResourceController
                    .GetMyContentsResourcePath("contnets icon/mycontents_icon_unsupported_music.svg");
            }
            else if (itemData.Available && itemData.Size == 0)
            {
                MCLogger.E("......  0 size music");
                itemData.Available = false;
                inforIconURLArray[0] = MCResourceController
                    .GetMyContentsResourcePath("contnets icon/mycontents_icon_unsupported_music.svg");
            }

            if (inforIconURLArray[0] != "")
            {
                InfoTrayResourceURLList = inforIconURLArray;
            }
        }
        
        /// <summary>
        /// Renders a recording. It picks an info icon from the recording's status, sets Disabled
        /// from the edit type and the recording state, and chooses the generated thumbnail or a
        /// status-specific default icon. It then shows or hides the recording marker in the
        /// TextTile.
        /// </summary>
        private void updatePVR(MCContentBaseModel itemBase, 
            MCCommonDefine.EditType editModeType)
        {
            MCContentModel itemData = itemBase.ItemData;
            // A usable local recording (available, local, IsCIThumb not Unknown, not expired) gets
            // the incomplete icon only for InsufficientMemory, WeakNoSignal or
            // LackOfAvailableScrambleResource; any other reason leaves the slot empty. Every other
            // recording gets the unsupported video icon.
            if (itemData.Available && itemData.IsLocalRecord &&
                itemData.IsCIThumb != PsPvrThumbType.Unknown && !itemData.IsExpiredRecord)
            {
                if (itemData.IncompleteReason.Equals(
                        MCCommonDefine
                            .IncompleteReasonEnum.InsufficientMemory) ||
                    itemData.IncompleteReason.Equals(
                            MCCommonDefine
                                .IncompleteReasonEnum.WeakNoSignal) ||
                    itemData.IncompleteReason.Equals(
                            MCCommonDefine
                                .IncompleteReasonEnum.LackOfAvailableScrambleResource)){
                    MCLogger.I("[RecordContentThumbnailView@UpdateItem]" +
                               "itemData.IncompleteReason = "
                               + itemData.IncompleteReason
                    );
                    inforIconURLArray[0] = 
                        MCResourceController.GetMyContentsResourcePath(
                            "contnets icon/mycontents_icon_thumbnailinfo_incomplete.svg");
                }
            }
            else
            {
                inforIconURLArray[0] = 
                    MCResourceController.GetMyContentsResourcePath(
                        "contnets icon/mycontents_icon_unsupported_video.svg");
            }

            // Only the COPY edit type disables the tile here. Every other type re-enables it, and
            // the recording check below may disable it again for DELETE.
            if (editModeType == MCCommonDefine.EditType.EDIT_TYPE_COPY)
            {
                Disabled = true;
            }
            else
            {
                Disabled = false;
            }
           
            // Once ThumbDone is set, the generated thumbnail replaces the centre icon, whose URL
            // RemoveCenterMainImage empties.
            if (itemData.ThumbDone)
            {
                MCLogger.E("remove MainImg record");
                RemoveCenterMainImage();
                MainImageResourceURL =
                    MCThumbStorageUtil.GetTumbnailFile(itemData.ThumbId, 
                    "requestDataForBrowser");
            }
            else
            {
                if (null == MainImg)
                {
                    MCLogger.E("Create MainImg when update record file");
                    CreateCenterImage();
                }

                // Default icon when no thumbnail exists. An unusable recording, or one whose
                // IsCIThumb has a numeric value other than 0, gets the default video icon with no
                // request. A locked recording gets the blocked icon and an audio-only one the
                // audio icon. Only the remaining case posts a thumbnail request.
                if (!itemData.Available || !itemData.IsLocalRecord ||
                    (int) itemData.IsCIThumb != 0 || itemData.IsExpiredRecord)
                {
                    MainImg.ResourceUrl = MCResourceController
                        .GetMyContentsResourcePath(
                            "default icon/mycontents_icon_default_video.svg");
                    MCLogger.E(
                        "[RecordContentThumbnailView] UpdateItem use default thumb image");
                }
                else if (itemData.IsLocked)
                {
                    MainImg.ResourceUrl =
                        MCResourceController.GetMyContentsResourcePath(
                            "default icon/mycontents_icon_blocked_contnet.svg");
                }
                else if (itemData.IsAudioOnly)
                {
                    MainImg.ResourceUrl =
                        MCResourceController.GetMyContentsResourcePath(
                            "default icon/mycontents_icon_audio_record.svg");
                }
                else
                {
                    MainImg.ResourceUrl =
                        MCResourceController.GetMyContentsResourcePath(
                            "default icon/mycontents_icon_default_video.svg");
                    if (MCGlobal.GetInstance().IsFirstLaunch && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                    {
                        MCLogger.E("after timer to request pvr thumbnail ...");
                        JsonObject requestTumnailItemJson = new JsonObject();
                        requestTumnailItemJson["itemType"] = 1;
                        requestTumnailItemJson["itemIndex"] = itemBase.IndexInList;
                        EventMediator.Trigger("SaveIndexForRequestThumbnail", requestTumnailItemJson);
                    }
                    else
                        EventMediator.Trigger("RequstThumbnail", itemBase.IndexInList);
                }
            }

            // MainImg is re-attached whenever it exists. If it holds a URL, MainImageResourceURL
            // is cleared so only the centre icon shows. On the ThumbDone path its URL was emptied
            // by RemoveCenterMainImage, so the thumbnail stays.
            if (MainImg != null)
            {
                if (!string.IsNullOrEmpty(MainImg.ResourceUrl))
                {
                    MainImageResourceURL = "";
                }

                ((Container)GetElement("AdditionalInfo2")).Add(MainImg);
            }
            MCLogger.E(
                "[RecordContentThumbnailView] UpdateItem itemData.IsRecording = " +
                itemData.IsRecording);
            TextTileBase textTile = GetElement("TextTile") as TextTileBase;
            // A recording in progress shows i_icon_info_recording in the TextTile's MainImage
            // element and the layout is refreshed. A finished recording gets the URL cleared and
            // the element hidden, which undoes any earlier marker on this tile, and the layout is
            // refreshed again.
            if (itemData.IsRecording)
            {
                MCLogger.E($"... [{itemData.Index}] is recording");
                // Recordings in progress are disabled for the DELETE edit type, so showCheckBox
                // hides their check box.
                if (editModeType == MCCommonDefine.EditType.EDIT_TYPE_DELETE)
                {
                    Disabled = true;
                }

                if (textTile != null)
                {
                    if (textTile.GetElement("MainImage") != null)
                    {
                        textTile.GetElement("MainImage").Show();
                    }
                    MCLogger.E("set recording url");
                    textTile.MainImageResourceURL = MCResourceController
                        .GetCommonResourcePath("i_icon_info_recording");
                    MCCommonFunction.UpdateLayout(textTile);
                    MCLogger.E($"update recording item end, icon id +++ = [{textTile.ID}]");
                    
                }
            }
            else
            {
                if (textTile != null)
                {
                    MCLogger.E("set recording null url");
                    textTile.MainImageResourceURL = null;
                    if (textTile.GetElement("MainImage") != null)
                    {
                        textTile.GetElement("MainImage").Hide();
                    }
                    MCCommonFunction.UpdateLayout(textTile);
                    MCLogger.E("update recorded item layout");
                }
            }
            if (inforIconURLArray[0] != "")
            {
                InfoTrayResourceURLList = inforIconURLArray;
            }
        }

        /// <summary>
        /// This helper draws no generated thumbnail: the centre icon always shows a type icon. APK
        /// files get the apk icon, and documents are mapped by Format to the doc, ppt, xlsx or pdf
        /// icon, or else a generic file icon. Format matching is exact and case-sensitive, so an
        /// upper-case extension other than 'Doc' gets the generic icon.
        /// </summary>
        private void updateApkWps(MCContentBaseModel itemBase, bool editMode)
        {
            MCLogger.E("");
            if (itemBase == null)
            {
                MCLogger.E("null itemBase, return");
                return;
            }

            MCContentModel itemData = itemBase.ItemData;
            if (itemData == null)
            {
                MCLogger.E("null item data");
                return;
            }

            MCCommonDefine.ContentItemType type = itemData.MediaItemType;
            // Disabled is reset to false, so apps and documents stay selectable in every edit
            // mode.
            Disabled = false;

            string image = "";
            
            // Example: Format 'pptx' selects ic_filetype_ppt.svg, 'xltx' selects
            // ic_filetype_xlsx.svg and 'txt' selects i_icon_file.svg.
            if (type == MCCommonDefine.ContentItemType.eItemApk)
            {
                image = MCResourceController.GetMusicPlayerImagePath()
                        + "default_thumb/i_icon_apk.svg";
            }
            else if (type == MCCommonDefine.ContentItemType.eItemWps)
            {
                MCLogger.E("itemData.Format : " + itemData.Format);
                if (("Doc" == itemData.Format) || ("doc" == itemData.Format) ||
                    ("docx" == itemData.Format) || ("dot" == itemData.Format) ||
                    ("dotx" == itemData.Format))
                { 
                    image = MCResourceController.GetMusicPlayerImagePath()
                            + "default_thumb/ic_filetype_doc.svg";
                }
                else if (("ppt" == itemData.Format) || ("pptx" == itemData.Format))
                {
                    image = MCResourceController.GetMusicPlayerImagePath()
                            + "default_thumb/ic_filetype_ppt.svg";

                }
                else if (("xls" == itemData.Format) || ("xlt" == itemData.Format) ||
                         ("xlsx" == itemData.Format) || ("xltx" == itemData.Format))
                {
                    image = MCResourceController.GetMusicPlayerImagePath()
                            + "default_thumb/ic_filetype_xlsx.svg";
                }
                else if ("pdf" == itemData.Format)
                {
                    image = MCResourceController.GetMusicPlayerImagePath()
                            + "default_thumb/ic_filetype_pdf.svg";
                }
                else
                {
                    image = MCResourceController.GetMusicPlayerImagePath()
                            + "default_thumb/i_icon_file.svg";
                }
            }
            
            // CreateCenterImage applies the overlay rule only when it builds the view, so the rule
            // is applied again below for a view kept from an earlier item.
            if (null == MainImg)
            {
                MCLogger.E("Create MainImg when update apk/wps");
                CreateCenterImage(itemData);
            }

            if (null != itemData)
            {
                // Same twelve-extension check as in CreateCenterImage. Document icons are drawn
                // without the overlay colour; APK and other files are drawn with it.
                if (("Doc" == itemData.Format) || ("doc" == itemData.Format) ||
                    ("docx" == itemData.Format) || ("dot" == itemData.Format) ||
                    ("dotx" == itemData.Format) || ("ppt" == itemData.Format) ||
                    ("pptx" == itemData.Format) || ("xls" == itemData.Format) ||
                    ("xlt" == itemData.Format) || ("xlsx" == itemData.Format) ||
                    ("xltx" == itemData.Format) || ("pdf" == itemData.Format))
                {
                    MCLogger.E("office file not show overlay");
                    MainImg.UseOverlayColor = false;
                }
                else
                {
                    MainImg.UseOverlayColor = true;
                }
            }
            else
            {
                MainImg.UseOverlayColor = true;
            }

            MainImg.ResourceUrl = image;

            ((Container)GetElement("AdditionalInfo2")).Add(MainImg);

            // An unavailable or size-0 file shows the unsupported photo icon, and size 0 also
            // marks the model unavailable.
            if (!itemData.Available)
            {
                inforIconURLArray[0] = MCResourceController
                    .GetMyContentsResourcePath("contnets icon/mycontents_icon_unsupported_photo.svg");
            }
            else if (itemData.Available && itemData.Size == 0)
            {
                MCLogger.E("0 size apk");
                itemData.Available = false;
                inforIconURLArray[0] = MCResourceController
                    .GetMyContentsResourcePath("contnets icon/mycontents_icon_unsupported_photo.svg");
            }

            if (inforIconURLArray[0] != "")
            {
                InfoTrayResourceURLList = inforIconURLArray;
            }
        }
        
        /// <summary>
        /// Outside edit mode the check box is hidden and unchecked. In edit mode it is shown with
        /// the item's selection only when the tile is not Disabled. A disabled tile hides the box
        /// and clears the check, so a selected but disabled item is never shown checked.
        /// </summary>
        protected void showCheckBox(bool editMode, bool select)
        {
            MCLogger.E("Thumbnail View showCheckBox "
                                 + "editMode:" + editMode + " select : " + select);
            if (!editMode)
            {
                CheckBoxVisibility = false;
                Checked = false;
            }
            else if (!Disabled)
            {
                MCLogger.E("Thumbnail View showCheckBox "
                                     + "Disabled:! "
                                     + Disabled);
                CheckBoxVisibility = true;
                Checked = select;
            }
            else
            {
                CheckBoxVisibility = false;
                Checked = false;
            }
        }

        /// <summary>
        /// Recolours the folder preview on a focus change, only for a folder whose last model is
        /// RequestThumbnailFail: CC_Basic290 when focused, CC_Basic1100 otherwise. Unlike
        /// updateFolder, it does not check the grid view type. The preview layer is created if
        /// missing but is not attached here.
        /// </summary>
        public void updatefoldericon(bool focuson)
        {
            if (itemDataBase?.MediaItemType == MCCommonDefine.ContentItemType.eItemFolder &&
                itemDataBase?.FolderType == MCCommonDefine.FolderType.RequestThumbnailFail)
            {
                if (null == FolderThumbnailImage)
                {
                    CreateFolderThumbnailLayer();
                }
                FolderThumbnailImage.ThemeOverlayColorChip = focuson ? "CC_Basic290" : "CC_Basic1100"; 
            }
        }
    }
}
