/*
 * Picks the corner info icon shown on each thumbnail in the all-content grid, based on the item's
 * media type, its availability and, for recordings and office files, further item fields.
 * UpdateItem lets the base view refresh the cell first, then dispatches on MediaItemType to one
 * helper per kind of content. Each helper writes a resource path into slot 0 of the inherited
 * inforIconURLArray, and UpdateItem then hands that array to InfoTrayResourceURLList. Exceptions
 * raised while choosing or applying the icon are logged and not rethrown.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using EventHandler = System.EventHandler;

using Tizen.Multimedia;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;


namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Thumbnail cell used by the all-content view; it adds only the per-type info icon on top of
    /// MCThumbnailView.
    /// </summary>
    public class MCAllContentThumbnailView : MCThumbnailView
    {
        /// <summary>
        /// The type string is passed to the base view unchanged.
        /// </summary>
        public MCAllContentThumbnailView(string type) : base(type)
        {
            MCLogger.E("MCAllContentThumbnailView construction");
        }

        /// <summary>
        /// A null itemBase returns before base.UpdateItem runs, so the cell keeps whatever it
        /// showed before. A null ItemData returns after the base update, so the base part is
        /// refreshed but the icon is not.
        /// </summary>
        public override void UpdateItem(MCContentBaseModel itemBase, int groupIndex, int itemIndex, MCCommonDefine.EditType editModeType, bool editMode = false)
        {
            MCLogger.E($"UpdateItem editMode: [{editMode}] groupIndex: [{groupIndex}] itemIndex:[{itemIndex}]");
            if (itemBase == null)
            {
                MCLogger.E($"Thumbnail UpdateItem itemBase == null:");
                return;
            }

            base.UpdateItem(itemBase, groupIndex, itemIndex, editModeType, editMode);

            MCContentModel itemData = itemBase.ItemData;
            if (itemData == null)
            {
                MCLogger.E("itemData is null, return");
                return;
            }

            MCCommonDefine.ContentItemType itemType = itemData.MediaItemType;
            MCLogger.E($"UpdateItem itemType = [{itemType}]");
            // Anything thrown by the helpers, the resource controller or the tray setter is caught
            // here, so UpdateItem still returns normally.
            try {
                // Both photo types share one helper and all three video types share another; types
                // with no case leave slot 0 as it already was.
                switch (itemType)
                {
                    case MCCommonDefine.ContentItemType.eItemPhoto:
                    case MCCommonDefine.ContentItemType.eItem360Photo:
                        updatePhotoIcon(itemData);
                        break;
                    case MCCommonDefine.ContentItemType.eItemVideo:
                    case MCCommonDefine.ContentItemType.eItemUHDVideo:
                    case MCCommonDefine.ContentItemType.eItem360Video:
                        updateVideoIcon(itemData);
                        break;
                    case MCCommonDefine.ContentItemType.eItemMusic:
                        updateMusicIcon(itemData);
                        break;
                    case MCCommonDefine.ContentItemType.eItemPvr:
                        updatePVRIcon(itemData);
                        break;
                    case MCCommonDefine.ContentItemType.eItemApk:
                        updateApkIcon(itemData);
                        break;
                    case MCCommonDefine.ContentItemType.eItemWps:
                        updateWpsIcon(itemData);
                        break;
                    default:
                        break;
                }
                // The tray list is replaced only when slot 0 is not the empty string.
                if(inforIconURLArray[0] != "")
                {
                    InfoTrayResourceURLList = inforIconURLArray;
                }
            }catch(Exception ex) {
                MCLogger.E("UpdateItem  error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// Chooses the 360 or the gallery icon by type, then replaces it with the unsupported-photo
        /// icon when the item is not Available, so availability takes priority over type.
        /// </summary>
        private void updatePhotoIcon(MCContentModel itemData)
        {
            if (itemData == null)
            {
                MCLogger.E("null itemData, return");
                return;
            }

            MCCommonDefine.ContentItemType imgType = itemData.MediaItemType;
            if (imgType == MCCommonDefine.ContentItemType.eItem360Photo)
            {
                inforIconURLArray[0] = MCResourceController.GetCommonResourcePath("i_icon_thumbnailinfo_360photo");
            }
            else
            {
                inforIconURLArray[0] = MCResourceController.GetCommonResourcePath("i_icon_thumbnailinfo_gallery");
            }

            if (!(itemData.Available))
            {
                inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath("contnets icon/mycontents_icon_unsupported_photo.svg");
            }
        }


        /// <summary>
        /// The 360 video type gets its own icon, while UHD and plain video both get the play icon.
        /// Unavailability then overrides either choice with the unsupported-video icon.
        /// </summary>
        private void updateVideoIcon(MCContentModel itemData)
        {
            if (itemData == null)
            {
                MCLogger.E("null itemData, return");
                return;
            }

            MCCommonDefine.ContentItemType imgType = itemData.MediaItemType;
            if (imgType == MCCommonDefine.ContentItemType.eItem360Video)
            {
                inforIconURLArray[0] = MCResourceController.GetCommonResourcePath("i_icon_thumbnailinfo_360video");
            }
            else
            {
                inforIconURLArray[0] = MCResourceController.GetCommonResourcePath("i_icon_thumbnailinfo_play");
            }

            if (!(itemData.Available))
            {
                inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath("contnets icon/mycontents_icon_unsupported_video.svg");
            }
        }

        /// <summary>
        /// Only the Available flag matters here: an unavailable item gets the unsupported-music
        /// icon, any other item gets the music icon.
        /// </summary>
        private void updateMusicIcon(MCContentModel itemData)
        {
            if (itemData == null)
            {
                MCLogger.E("null itemData, return");
                return;
            }

            if (!(itemData.Available))
            {
                inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath("contnets icon/mycontents_icon_unsupported_music.svg");
            }
            else
            {
                inforIconURLArray[0] = MCResourceController.GetCommonResourcePath("i_icon_thumbnailinfo_music");
            }
        }

        /// <summary>
        /// Checks run in priority order. Being unavailable, not a local recording, having a Blocked
        /// thumbnail type or being expired gives the unsupported icon. Otherwise, one of three
        /// incomplete reasons gives the incomplete icon, and anything else gets the play icon. For
        /// example, an expired recording with an InsufficientMemory reason shows the unsupported
        /// icon, because the first test wins.
        /// </summary>
        private void updatePVRIcon(MCContentModel itemData)
        {
            if (itemData == null)
            {
                MCLogger.E("null itemData, return");
                return;
            }

            if ((!itemData.Available) || !(itemData.IsLocalRecord) || (itemData.IsCIThumb.Equals(Tizen.TV.Broadcast.Pvr.Types.PsPvrThumbType.Blocked)) || itemData.IsExpiredRecord)
            {
                inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath("contnets icon/mycontents_icon_unsupported_video.svg");
            }
            else if (itemData.IncompleteReason.Equals(MCCommonDefine.IncompleteReasonEnum.InsufficientMemory) ||
                itemData.IncompleteReason.Equals(MCCommonDefine.IncompleteReasonEnum.WeakNoSignal) ||
                itemData.IncompleteReason.Equals(MCCommonDefine.IncompleteReasonEnum.LackOfAvailableScrambleResource))
            {
                MCLogger.E($"itemData.IncompleteReason = [{itemData.IncompleteReason}]");
                inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath("contnets icon/mycontents_icon_thumbnailinfo_incomplete.svg");
            }
            else
            {
                inforIconURLArray[0] = MCResourceController.GetCommonResourcePath("i_icon_thumbnailinfo_play");
            }
        }

        /// <summary>
        /// Every APK item gets the same fixed icon under the music player image path; no item field
        /// is read beyond the null check.
        /// </summary>
        private void updateApkIcon(MCContentModel itemData)
        {
            if (itemData == null)
            {
                MCLogger.E("null itemData, return");
                return;
            }

            MCLogger.E(" set apk icon in topright");
            inforIconURLArray[0] = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/mycontents_apk.svg";
        }

        /// <summary>
        /// Maps the Format string to a file-type icon.
        /// </summary>
        private void updateWpsIcon(MCContentModel itemData)
        {
            if (itemData == null)
            {
                MCLogger.E("null itemData, return");
                return;
            }

            MCLogger.E("office file format : " + itemData.Format);
            // Matching uses exact, case-sensitive string equality. Both "Doc" and "doc" select the
            // document icon, but values such as "DOCX" or "PDF" fall through to the generic file
            // icon.
            if ("Doc" == itemData.Format || "doc" == itemData.Format || "docx" == itemData.Format || "dot" == itemData.Format || "dotx" == itemData.Format)
            {
                inforIconURLArray[0] = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/ic_filetype_doc.svg";
            }
            else if ("ppt" == itemData.Format || "pptx" == itemData.Format)
            {
                inforIconURLArray[0] = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/ic_filetype_ppt.svg";
            }
            else if ("xls" == itemData.Format || "xlt" == itemData.Format || "xlsx" == itemData.Format || "xltx" == itemData.Format)
            {
                inforIconURLArray[0] = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/ic_filetype_xlsx.svg";
            }
            else if ("pdf" == itemData.Format)
            {
                inforIconURLArray[0] = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/ic_filetype_pdf.svg";
            }
            else
            {
                // Fallback for any format not listed above, including a null Format.
                inforIconURLArray[0] = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/mycontents_file.svg";
            }
        }
    }
}
