/*
 * Builds list-request options for USB, DLNA, SmartView and PTP sources, forwards folder-thumbnail
 * requests and cancellations, and composes spoken voice-guide text for the content view. Every
 * request goes through the shared MCContentViewModel, and all four data builders except GetUSBData
 * finish by assigning the option to its RequestListOption property. The voice-guide methods read
 * the model's data list and group list, the grid list view and global navigation state, then build
 * a text string and pass it to MCTts.Play. The firstEnter, firstEnterFolder and firstEnterEdit
 * flags decide whether device, folder or edit-mode context comes before the item text, and the
 * speaking methods clear them once that context has been spoken. Callers reset them with
 * setFirstEnterFlag or setFirstEnterEdit before the next entry so the context is spoken again.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.Binding;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// This class is contents view  helper class.
    /// Functions follows.
    ///    - Request folder thumbnail, usbdata ,dlna data ,stub data
    ///    - Create datalist
    ///    - Play voice guide.
    /// </summary>
    internal class MCContentViewBaseUtility
    {
        /// <summary>
        /// content view data model
        /// </summary>
        private MCContentViewModel contentViewModel;

        /// <summary>
        /// voice text
        /// </summary>
        private string voiceText = "";

        /// <summary>
        /// first entr folter falg
        /// </summary>
        private bool firstEnterFolder = true;

        /// <summary>
        /// first enter flag, true mean firset enter
        /// </summary>
        private bool firstEnter = true;

        /// <summary>
        /// first enter edit flag, true mean first enter edit
        /// </summary>
        private bool firstEnterEdit = true;

        /// <summary>
        /// MCContentViewBaseUtility.
        /// </summary>
        /// <param name="contentViewModel">content view model instance.</param>
        public MCContentViewBaseUtility(MCContentViewModel contentViewModel)
        {
            // Every method dereferences this model without a null check, so a null model makes the
            // first request or voice-guide call throw NullReferenceException.
            this.contentViewModel = contentViewModel;
        }

        /// <summary>
        /// Get editing mode string.
        /// </summary>
        /// <param name="type">edit type.</param>
        /// <returns>editing mode string.</returns>
        public string getEditType(MCCommonDefine.EditType type)
        {
            // Stays empty when the type matches none of the four branches below, and
            // playVoiceGuideInEdit then speaks an empty mode prefix.
            string editType = "";
            MCLogger.E("ContentViewBaseUtility getEditType type: " + type.ToString());

            // Maps each edit type to its localized label; only the copy-to-TV case is logged
            // separately.
            if (type == MCCommonDefine.EditType.EDIT_TYPE_PLAYSELECTED)
            {
                editType = TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
            }
            else if (type == MCCommonDefine.EditType.EDIT_TYPE_DELETE)
            {
                editType = TextResources.TextResources.Resources.COM_SID_DELETE;
            }
            else if (type == MCCommonDefine.EditType.EDIT_TYPE_COPY)
            {
                editType = TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE;
            }
            else if (type == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
            {
                MCLogger.E(" edit type : Send to Art Mode ");
                editType = TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
            }

            return editType;
        }

        /// <summary>
        /// Request folder thumbnail by folder index.
        /// </summary>
        /// <param name="o">folder index object.</param>
        /// <param name="contentType">content type. </param>
        public void RequestFolderThumbnail(object o, string contentType)
        {
            // Unboxes the folder index; an object that is not a boxed int throws
            // InvalidCastException here, before any check runs.
            int folderIndex = (int)o;

            // Resolved up front but used only by the final branch, which sends the thumbnail
            // request.
            MCCommonDefine.CSFSourceType sourceType = MCUtility.GetInstance().GetCurrentSourceInt(MCLaunchParamters.GetInstance().DeviceType);
            MCLogger.E("folderIndex = " + folderIndex.ToString());
            // Returns before GetItem is called, so nothing is requested while the model has no
            // list.
            if (contentViewModel.GetDataList() == null)
            {
                MCLogger.E("Gridlist is null");
                return;
            }

            // GetItem may yield null, and the null-conditional chain then passes a null display
            // name to IsADBFolder instead of throwing.
            var contentBase = contentViewModel.GetItem(folderIndex);
            MCCommonDefine.ADBFolderType type = MCADBFolderUtility.GetInstance().IsADBFolder(contentBase?.ItemData?.DisplayName, MCLaunchParamters.GetInstance().DeviceType);
            MCLogger.E($"IsADBFolder value : {type}");
            // Any of the three ADB folder results skips the thumbnail request entirely; only a
            // non-ADB result reaches the device checks below.
            if (type == MCCommonDefine.ADBFolderType.NoPassword || type == MCCommonDefine.ADBFolderType.Password || type == MCCommonDefine.ADBFolderType.Default)
            {
                MCLogger.E("ADB folder " + contentBase?.ItemData?.DisplayName);
            }
            else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType) || MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType) || MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                //CSF3.0, source list thumbnail supply folder thumbnail, no need to request folder thumbnail.
                MCLogger.E(" not support folder thumbnail in CSF, no need to request thumbnail");
            }
            else
            {
                // width of the thumbnail image displayed
                // height of the thumbnail image displayed
                contentViewModel.requestFolderThumbnail(folderIndex, 109, 79, sourceType, contentType);
            }
        }

        /// <summary>
        /// Cancel all folder thumbnail request.
        /// </summary>
        public void CancelAllFolderThumbRequest()
        {
            // Cancels the pending folder-thumbnail requests held by the model; pairs with
            // RequestFolderThumbnail.
            contentViewModel.CancelRequestFolderThumb();
        }

        /// <summary>
        /// Cancel all thumbnail request.
        /// </summary>
        public void CancelAllThumbnailRequest()
        {
            // Cancels every outstanding thumbnail request in the model, not only folder
            // thumbnails.
            contentViewModel.CancelAllThumbnailRequest();
        }

        /// <summary>
        /// Request USB Data.
        /// </summary>
        /// <param name="scanPath">SCAN_PATH string.</param>
        /// <param name="contentType">content type.</param>
        /// <param name="thumbnailBase">base dir for thumbnail.</param>
		 /// <param name="sortType">sortType.</param>
        /// <param name="partialUpdate">partial update.</param>
        /// <param name="isFreshData">isFreshData.</param>
        public void RequestUSBData(string scanPath, string contentType, string thumbnailBase,
                                                                string sortType, bool partialUpdate = false, bool isFreshData = false)
        {
            // Option building is split into GetUSBData so callers can get the option without
            // handing it over; the model receives it only through the property assignment below.
            MCRequestOption option = GetUSBData(scanPath, contentType, thumbnailBase,
                                                                        sortType, partialUpdate, isFreshData);

            contentViewModel.RequestListOption = option;
        }

        /// <summary>
        /// Get USB Data.
        /// </summary>
        /// <param name="scanPath">SCAN_PATH string.</param>
        /// <param name="contentType">content type.</param>
        /// <param name="thumbnailBase">base dir for thumbnail.</param>
        /// <param name="sortType">sortType.</param>
        /// <param name="partialUpdate">partial update.</param>
        /// <param name="isFreshData">isFreshData.</param>
		/// <returns> Returns options </returns>
        public MCRequestOption GetUSBData(string scanPath, string contentType, string thumbnailBase,
                                                                string sortType, bool partialUpdate = false, bool isFreshData = false)
        {
            // Starts a Streamline profiling annotation around the USB option building.
            StreamLineLog.Start(203, Interop.Streamline.AnnotateColor.Red, "ContentViewBase.requestUSBData");
            MCRequestOption option = new MCRequestOption();
            option.param_scan_path = scanPath;
            option.param_content_type = contentType;
            // Defaults to a full scan; the folder sort categories below switch this to a paginated
            // scan.
            option.param_is_partial = false; // scan all file
            option.partialUpdate = partialUpdate;
            option.param_is_refresh = isFreshData;
            MCLogger.E($"contentType: {contentType}, isFreshData: {isFreshData}");
            // The caller's sort category is kept unless the UHD branch below overwrites it.
            option.param_sort_category = sortType;

            // Calling Equals on sortType throws NullReferenceException if sortType is null.
            // "CATEGORY-FOLDER-DATE" sets partial to true, and any string other than the two
            // listed leaves it false.
            if (sortType.Equals("CATEGORY-FOLDER-TITLE") ||
                sortType.Equals("CATEGORY-FOLDER-DATE"))
            {    //to avoid opening a larger folder  takes a lot of time during scan
                MCLogger.E("set partial");
                option.param_is_partial = true; // scan few files by pagination
            }

            // When the global UHD flag is set, the sort category is replaced whatever the caller
            // passed, while the partial-scan choice made above is kept.
            if (MCGlobal.GetInstance().UHDFlag)
            {
                MCLogger.E("requestUSBData UHDContentFolder = true, set ro.param_is_uhd = true");
                option.param_is_uhd = true; // for CategoryUHDFolderFilter filter
                option.param_sort_category = "CATEGORY-UHD-FOLDER-WITHUPFOLDER";
                MCLogger.E("requestUSBData set ro.param_is_uhd = true");
            }
            else
            {
                option.param_is_uhd = false;
                MCLogger.E("requestUSBData set ro.param_is_uhd = false");
            }

            option.param_prepare_data = "mycontents";

            MCLogger.E("current mount type : " + MCLaunchParamters.GetInstance().MountType);
            // Only a mount type of exactly "HRS" selects SOURCE_HRS; any other value, including
            // null, falls to SOURCE_MSC.
            if ("HRS" == MCLaunchParamters.GetInstance().MountType)
            {
                option.param_source_name = "SOURCE_HRS";
            }
            else
            {
                option.param_source_name = "SOURCE_MSC";
            }

            option.thumbnailBase = thumbnailBase;

            MCLogger.E("MCGlobal.GetInstance().GetPathStackDepth() = " + MCGlobal.GetInstance().GetPathStackDepth().ToString());
            // Depth 0 is the device root. Any pushed folder path marks the request as being inside
            // a folder.
            if (MCGlobal.GetInstance().GetPathStackDepth() > 0)
            {
                option.in_folder = true;
            }
            else
            {
                option.in_folder = false;
            }

            // All four builders in this class use the same request type string.
            option.param_type = "requestDataForBrowser";

            return option;
        }

        /// <summary>
        /// Request DLNA data.
        /// </summary>
        /// <param name="scanPath">SCAN_PATH string.</param>
		/// <param name="contentType">content type.</param>
        /// <param name="thumbnailBase">base dir for thumbnail.</param>
        public void RequestDLNAData(string scanPath, string contentType, string thumbnailBase)
        {
            // Unlike USB, DLNA uses a fixed folder-title sort with no partial-scan or UHD
            // handling.
            MCRequestOption option = new MCRequestOption();
            option.param_scan_path = scanPath;
            option.param_sort_category = "CATEGORY-FOLDER-TITLE";
            option.param_content_type = contentType;
            option.param_prepare_data = "mycontents";
            option.param_source_name = "SOURCE_DLNA";
            option.thumbnailBase = thumbnailBase;

            // DLNA navigation is tracked on the media-id stack, not the path stack. Inside a
            // folder the id comes from PeekMediaIdPath, and at the root "/" is used.
            if (MCGlobal.GetInstance().GetMediaIdStackDepth() > 0)
            {
                option.in_folder = true;
                option.param_folder_id = MCGlobal.GetInstance().PeekMediaIdPath();
            }
            else
            {
                option.in_folder = false;
                option.param_folder_id = "/";
            }

            option.param_type = "requestDataForBrowser";

            contentViewModel.RequestListOption = option;
        }

        /// <summary>
        /// Request SmartView data.
        /// </summary>
        /// <param name="scanPath">SCAN_PATH string.</param>
        /// <param name="contentType">content type.</param>
        /// <param name="thumbnailBase">base dir for thumbnail.</param>
        public void RequestSmartViewData(string scanPath, string contentType, string thumbnailBase)
        {
            MCLogger.E("requestSmartViewData");
            // SmartView always requests the root folder "/" under the DLNA source name, and leaves
            // in_folder at its default.
            MCRequestOption option = new MCRequestOption();
            option.param_scan_path = scanPath;
            option.param_sort_category = "CATEGORY-FOLDER";
            option.param_content_type = contentType;
            option.param_prepare_data = "mycontents";
            option.param_source_name = "SOURCE_DLNA";
            option.thumbnailBase = thumbnailBase;

            option.param_folder_id = "/";
            option.param_type = "requestDataForBrowser";

            contentViewModel.RequestListOption = option;
        }

        /// <summary>
        /// Request PTP data.
        /// </summary>
        /// <param name="contentType">content type.</param>
        /// <param name="thumbnailBase">base dir for thumbnail.</param>
        public void RequestPTPData(string contentType, string thumbnailBase)
        {
            MCLogger.E("requestPTPData");

            // The PTP address and bus values from the launch parameters are copied into the option
            // so the request names the specific camera node.
            int deviceValue = MCLaunchParamters.GetInstance().PtpAddress;
            int busValue = MCLaunchParamters.GetInstance().PtpBus;

            MCLogger.E("RequestPTPData deviceValue = " + deviceValue.ToString() + ", busValue = " + busValue.ToString());

            MCRequestOption option = new MCRequestOption();

            // The source name, scan path, prepare-data tag and model name are fixed strings for
            // every PTP request, unlike the USB path, which takes them from parameters.
            option.param_source_name = "SOURCE_PTP";
            option.param_content_type = contentType;
            option.param_sort_category = "CATEGORY-FOLDER-TITLE";
            option.param_scan_path = "ptp";
            option.param_prepare_data = "test";
            option.param_model_name = "USB PTP Class Camera";
            option.param_bus_value = busValue; //ptp node property
            option.param_device_value = deviceValue; //ptp node property
            option.param_playlist_name = "";
            option.param_is_only_playlist = false;

            // Same folder rule as DLNA: media-id stack depth above 0 means inside a folder, using
            // PeekMediaIdPath; otherwise the root "/" is used.
            if (MCGlobal.GetInstance().GetMediaIdStackDepth() > 0)
            {
                option.in_folder = true;
                option.param_folder_id = MCGlobal.GetInstance().PeekMediaIdPath();
            }
            else
            {
                option.in_folder = false;
                option.param_folder_id = "/";
            }

            option.param_type = "requestDataForBrowser";

            contentViewModel.RequestListOption = option;
        }

        /// <summary>
        /// Set first enter.
        /// enter browser, refresh, switching device.
        /// </summary>
        /// <param name="flag">is first enter.</param>
        public void setFirstEnterFlag(bool flag)
        {
            // Resets both browse flags together, so the next focus speaks the device or folder
            // context; the edit flag is reset separately.
            firstEnter = flag;

            firstEnterFolder = flag;
        }

        /// <summary>
        /// Set first enter edit.
        /// </summary>
        /// <param name="flag">is first enter.</param>
        public void setFirstEnterEdit(bool flag)
        {
            // Setting this to true makes the next playVoiceGuideInEdit call prefix the mode name
            // and item count.
            firstEnterEdit = flag;
        }

        /// <summary>
        /// Play voice.
        /// </summary>
        /// <param name="itemBase">the item which focus has moved.</param>
        /// <param name="toGroup">focused group index.</param>
        /// <param name="toIndex">focused index in all data.</param>
        /// <param name="fromGroup">the group lost forcus.</param>
        /// <param name="fromIndex">the index lost focus.</param>
        /// <param name="gridListView">grid list view.</param>
        public void playVoiceGuide(MCContentBaseModel itemBase, int toGroup, int toIndex, int fromGroup, int fromIndex, MCGridListView gridListView)
        {
            // Builds the focus text from the group title, item name and item count, then speaks
            // it. On the first focus after entry it also speaks device or folder context and
            // returns early.
            MCLogger.E($"playVoiceGuide toGroup = [{toGroup}] ,fromGroup = [{fromGroup}]");
            // A null item or null item data returns before anything is spoken, leaving voiceText
            // unchanged.
            if (itemBase == null)
            {
                MCLogger.E("playVoiceGuide itemBase is null");
                return;
            }

            MCContentModel item = itemBase.ItemData;
            if (item == null)
            {
                MCLogger.E("playVoiceGuide item is null, return");
                return;
            }

            string itemCountText = "";
            string itemText = "";
            string path = "";
            int groupCount = 0;
            string groupTitle = "";
            string folderName = "";
            string groupTiteText = null;

            // These reads sit outside the try block below, so an exception from them reaches the
            // caller.
            MCCommonDefine.DeviceType deviceType = MCLaunchParamters.GetInstance().DeviceType;
            path = MCGlobal.GetInstance().getDeviceTypeString(deviceType);
            string deviceName = MCLaunchParamters.GetInstance().DeviceName;
            int pathStackCount = MCGlobal.GetInstance().GetPathStackDepth();

            try
            {
                // The group title comes from the grid list bridge only when toGroup is below the
                // group count and both the list and the bridge exist; otherwise groupTitle stays
                // empty.
                List<object> groupList = contentViewModel.GetGropList();
                if (groupList == null)
                {
                    groupCount = 0;
                }
                else
                {
                    groupCount = groupList.Count;
                    MCLogger.E($"playVoiceGuide groupCount: [{groupCount}]");
                    if (toGroup < groupCount)
                    {
                        MCContentGroupModel groupItem = (MCContentGroupModel)groupList[toGroup];
                        if (gridListView.GetList() != null && gridListView.GetList().GetBridge() != null)
                        {
                            groupTiteText = gridListView.GetList().GetBridge().GetTitleText(toGroup);
                        }
                    }
                    else
                    {
                        groupTiteText = null;
                    }

                    MCLogger.E("playVoiceGuide groupTiteText: [" + groupTiteText + "]");
                    if (groupTiteText == null)
                    {
                        groupTitle = "";
                    }
                    else
                    {
                        groupTitle = groupTiteText;
                    }
                }

                MCLogger.E("get group list groupTitle: [" + groupTitle + "]");

                List<object> displayedList1;
                // With no data list the method returns without speaking.
                displayedList1 = contentViewModel.GetDataList();
                if (displayedList1 == null)
                {
                    MCLogger.E("error: datalist is null");
                    return;
                }

                // Any count other than above 1 uses the singular label, so 5 entries gives "5,
                // <items>" and 0 entries gives "0, <item>".
                if (displayedList1.Count > 1)
                {
                    itemCountText = displayedList1.Count.ToString() + ", " + TextResources.TextResources.Resources.COM_TV_SID_ITEMS;
                }
                else
                {
                    itemCountText = displayedList1.Count.ToString() + ", " + TextResources.TextResources.Resources.COM_ITEM;
                }

                // set content text   group count > 0
                if (groupCount > 0)
                {
                    MCLogger.E($"playVoiceGuide fromGroup = [{fromGroup}], toGroup = [{toGroup}]");
                    if (fromGroup != toGroup)
                    {
                        itemText = groupTitle + ", " + item.DisplayName + GetFootContentInformationAreaInfor(itemBase);
                    }
                    else
                    {
                        itemText = item.DisplayName + GetFootContentInformationAreaInfor(itemBase);
                    }

                    MCLogger.E(" groupCount > 0, contentText = [" + itemText + "]");
                }
                else
                {
                    itemText = item.DisplayName + GetFootContentInformationAreaInfor(itemBase);
                    MCLogger.E(" one group, ...... contentText = [" + itemText + "]");
                }

                // Depth 0 is the root, and a PTP device is also treated as root at depth 1. For
                // example, depth 1 on USB counts as in-folder, while depth 1 on PTP counts as
                // root.
                if (pathStackCount == 0 || (pathStackCount == 1 && MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType)))
                {
                    //not in folder
                    if (firstEnter)
                    {
                        string memoryText = "";
                        var mainView = MCGlobal.GetInstance().MainViewInstance;
                        if (mainView != null)
                        {
                            // The head view may be missing, which gives a null memoryText; C#
                            // concatenation treats null as empty, so the phrase just has an empty
                            // slot.
                            memoryText = mainView.GetHeadView()?.memVoiceText;

                            MCLogger.E("... current memoryText = [" + memoryText + "]");
                        }

                        folderName = path + ", " + deviceName + ", " + memoryText;

                        voiceText = folderName + ", " + itemCountText + ", " + itemText;
                        firstEnter = false;
                        // Passes true as the second argument, unlike ordinary focus moves, which
                        // call Play with the text alone.
                        MCTts.Play(voiceText, true);
                        MCLogger.E("first set focus in root, wait for last playing, then voiceText = [" + voiceText + "]");
                        return;
                    }
                    else
                    {
                        voiceText = itemText;
                        MCLogger.E("playVoiceGuide not in folder voiceText = [" + voiceText + "]");
                    }
                }
                else // in folder
                {
                    MCLogger.E($"firstEnterFolder = [{firstEnterFolder}]");

                    MCLogger.E("in folder contentText = [" + itemText + "]");

                    // On the first focus inside a folder, the folder name comes from PeekPath on
                    // the global path stack.
                    if (firstEnterFolder)
                    {
                        MCLogger.E($"in folder firstEnter = [{firstEnterFolder}]");
                        folderName = MCGlobal.GetInstance().PeekPath();
                        MCLogger.E("folderName = [" + folderName + "]");

                        // A list with exactly one entry is announced as no content found plus the
                        // return hint, followed by that entry's text.
                        if (displayedList1.Count == 1)
                        {
                            string noContentFoundText = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND;
                            voiceText = folderName + ", " + noContentFoundText + ", " + TextResources.TextResources.Resources.TV_SID_PRESS_RETURN_PREVIOUS_SCREEN +
                                ", " + itemText;
                        }
                        else //not none data
                        {
                            voiceText = folderName + "," + itemCountText + ", " + itemText;
                        }

                        // Clears both flags, so a later return to the root does not replay the
                        // device introduction until setFirstEnterFlag(true) is called.
                        firstEnterFolder = false;
                        firstEnter = false;
                        MCTts.Play(voiceText, true);
                        MCLogger.E("first enter folder, wait for last playing, then voiceText = [" + voiceText + "]");
                        return;
                    }
                    else
                    {
                        voiceText = itemText;
                    }
                }
            }
            catch (Exception e)
            {
                // The failure is only logged. Execution continues to the Play call below with
                // whatever voiceText holds at this point, which may be the text from an earlier
                // call.
                MCLogger.E("get group list error: [" + e.Message + "]");
            }

            // The normal path for non-first focus moves, in the root or in a folder.
            MCTts.Play(voiceText);
            MCLogger.E("move focus on item, voice text: [" + voiceText + "]");
        }

        /// <summary>
        /// Get footer information area information.
        /// </summary>
        /// <param name="itemBase"> the item which focus has moved</param>
        /// <returns> footer information string</returns>
        public string GetFootContentInformationAreaInfor(MCContentBaseModel itemBase)
        {
            string result = "";

            return result;
        }

        /// <summary>
        /// playVoiceGuideInEdit.
        /// </summary>
        /// <param name="itemBase">the item which focus has moved.</param>
        /// <param name="toGroup">focused group index.</param>
        /// <param name="toIndex">focused index in all data.</param>
        /// <param name="fromGroup">the group lost forcus.</param>
        /// <param name="fromIndex">the index lost focus.</param>
        /// <param name="gridListView">grid list view.</param>
        /// <param name="groupIndex">group index.</param>
        /// <param name="indexInGroup">index in group.</param>
        /// <param name="editType">edit type.</param>
        public void playVoiceGuideInEdit(MCContentBaseModel itemBase, int toGroup, int toIndex, int fromGroup, int fromIndex, MCGridListView gridListView, int groupIndex, int indexInGroup, MCCommonDefine.EditType editType)
        {
            // Edit-mode counterpart of playVoiceGuide: it speaks the checkbox state or the
            // disabled reason of the focused tile, with the mode and count prefixed on the first
            // focus after entering edit.
            MCLogger.E("playVoiceGuideInEdit toGroup = " + toGroup.ToString() + ",fromGroup =" + fromGroup.ToString());
            if (itemBase == null)
            {
                MCLogger.E("playVoiceGuideInEdit error: null object");
                return;
            }

            MCContentModel item = itemBase.ItemData;
            if (item == null)
            {
                MCLogger.E("playVoiceGuideInEdit item is null, return");
                return;
            }

            string checkedStatus = "";
            string disableText = "";
            string modetext = "";
            int groupCount = 0;
            string groupTitle = "";
            string folderName = "";
            int itemCount = 0;
            string itemCountText = "";
            List<object> displayedList = null;
            string path = "";
            string deviceName = "";

            try
            {
                MCCommonDefine.DeviceType deviceType = MCLaunchParamters.GetInstance().DeviceType;
                path = MCGlobal.GetInstance().getDeviceTypeString(deviceType);
                deviceName = MCLaunchParamters.GetInstance().DeviceName;
            }
            catch (Exception e)
            {
                MCLogger.E("playVoiceGuideInEdit error: " + e.Message);
            }

            int pathStackCount = MCGlobal.GetInstance().GetPathStackDepth();

            MCLogger.E("playVoiceGuideInEdit item.DisplayName" + item.DisplayName);

            // With no data list nothing is spoken; the try blocks around it only log failures and
            // keep going.
            displayedList = contentViewModel.GetDataList();
            if (displayedList == null)
            {
                MCLogger.E("playVoiceGuideInEdit datalist is null");
                return;
            }

            // An exception here leaves groupTitle empty, and groupCount keeps whatever value it
            // had reached.
            try
            {
                itemCount = displayedList.Count;

                List<object> groupList = contentViewModel.GetGropList();

                MCLogger.E("playVoiceGuideInEdit grouplist: " + groupList);
                if (groupList == null)
                {
                    groupCount = 0;
                }
                else
                {
                    groupCount = groupList.Count;

                    string groupTiteText = null;

                    if (toGroup < groupCount)
                    {
                        MCContentGroupModel itemModel = (MCContentGroupModel)groupList[toGroup];
                        MCLogger.E("playVoiceGuideInEdit itemModel: " + itemModel);

                        if (gridListView.GetList() != null && gridListView.GetList().GetBridge() != null)
                        {
                            groupTiteText = gridListView.GetList().GetBridge().GetTitleText(toGroup);
                        }
                    }

                    if (groupTiteText != null)
                    {
                        groupTitle = groupTiteText;
                    }
                    else
                    {
                        groupTitle = "";
                    }

                    MCLogger.E("get group list groupTitle: " + groupTitle);
                }
            }
            catch (Exception e)
            {
                MCLogger.E("get group list error: " + e.Message);
            }

            MCLogger.E("playVoiceGuideinEdit item.IsSelected = " + itemBase.IsSelected.ToString());
            MCLogger.E("playVoiceGuideinEdit groupCount: " + groupCount.ToString());

            // An empty list leaves itemCountText as "", whereas browse mode would say "0" followed
            // by the singular label.
            if (displayedList.Count > 1)
            {
                itemCountText = displayedList.Count.ToString() + ", " + TextResources.TextResources.Resources.COM_TV_SID_ITEMS;
            }
            else if (displayedList.Count == 1)
            {
                itemCountText = displayedList.Count.ToString() + ", " + TextResources.TextResources.Resources.COM_ITEM;
            }

            // In edit mode, folderName holds the group title, and only when focus changes group
            // within a grouped list.
            if (groupCount > 0 && fromGroup != toGroup)
            {
                MCLogger.E("playVoiceGuideInEdit fromGroup = " + fromGroup.ToString() + ", toGroup = " + toGroup.ToString());
                folderName = groupTitle;
            }
            else
            {
                folderName = "";

                MCLogger.E("playVoiceGuideInEdit contentText = " + folderName);
            }

            // An unmatched edit type gives an empty mode label here.
            modetext = getEditType(editType);

            // The speech depends on the tile actually loaded at groupIndex and indexInGroup. If it
            // is not loaded or is not an ImageTileBottom, nothing is spoken.
            ImageTileBottom imageItem = null;
            if ((gridListView != null) && (gridListView.GetList() != null))
            {
                Component component = gridListView.GetList().GetLoadedItemView(groupIndex, indexInGroup);
                if (component != null)
                {
                    imageItem = component as ImageTileBottom;
                }
            }

            if (imageItem == null)
            {
                MCLogger.E("playVoiceGuideInEdit imageItem is null");
                return;
            }

            MCLogger.E("imageItem.StateEnabled = " + imageItem.Disabled.ToString());
            // Enabled tiles announce the checkbox state and name. For example, a first focus on 3
            // items within one group gives "<mode>,3, <items>,,<checkbox>,<checked>,<name>", with
            // an empty folder slot.
            if (!imageItem.Disabled)
            {
                if (itemBase.IsSelected)
                {
                    checkedStatus = TextResources.TextResources.Resources.TV_SID_CHECKBOX_ACC + "," + TextResources.TextResources.Resources.TV_SID_CHECKED;
                }
                else
                {
                    checkedStatus = TextResources.TextResources.Resources.TV_SID_CHECKBOX_ACC + "," + TextResources.TextResources.Resources.TV_SID_UNCHECKED;
                }

                MCLogger.E("playVoiceGuideInEdit checkStatus= " + checkedStatus);
                // The first focus after entering edit adds the mode and count, then clears the
                // flag until setFirstEnterEdit(true) is called again.
                if (firstEnterEdit)
                {
                    voiceText = modetext + "," + itemCountText + "," + folderName + "," + checkedStatus + "," + item.DisplayName;

                    firstEnterEdit = false;
                }
                else
                {
                    voiceText = folderName + "," + checkedStatus + "," + item.DisplayName;
                }

                // STATE_DISABLED
            }
            else
            {
                MCLogger.E("playVoiceGuideInEdit State disabled = " + checkedStatus);

                // A disabled folder in copy-to-TV mode gets its own hint; every other disabled
                // tile gets the generic cannot-be-selected text.
                if (editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV && item.MediaItemType == MCCommonDefine.ContentItemType.eItemFolder)
                {
                    disableText = item.DisplayName + "," + TextResources.TextResources.Resources.TV_SID_DISABLED + "," + TextResources.TextResources.Resources.TV_SID_CONTENT_CBNOV_MOVE_ANOTHER_FOLDER_CANCEL_FIRST;
                }
                else
                    disableText = item.DisplayName + "," + TextResources.TextResources.Resources.TV_SID_DISABLED + "," + TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;

                MCLogger.E("disableText: " + disableText);
                // Disabled tiles follow the same first-entry rule as enabled ones: the mode and
                // count come first only once.
                if (firstEnterEdit)
                {
                    MCLogger.E("first enter edit editTypeText: " + modetext);
                    voiceText = modetext + "," + itemCountText + "," + folderName + "," + disableText;

                    firstEnterEdit = false;
                }
                else
                {
                    MCLogger.E("not first enter edit");
                    voiceText = folderName + "," + disableText;
                }

                MCLogger.E("playVoiceGuideInEdit voiceText: " + voiceText);
            }

            // Speaks with the one-argument Play call, as ordinary focus moves do in browse mode.
            MCTts.Play(voiceText);
        }

        /// <summary>
        /// playVoiceNoContentFoundOptionsButton.
        /// </summary>
        public void playVoiceNoContentFoundOptionsButton()
        {
            // This default, without device info, is what gets spoken on every call after the first
            // entry.
            voiceText = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND + "," + TextResources.TextResources.Resources.COM_SID_OPTIONS + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;

            MCLogger.E("createNoContent in root voiceText: [" + voiceText + "]");

            string deviceTypeString = "";

            MCCommonDefine.DeviceType deviceType = MCLaunchParamters.GetInstance().DeviceType;
            deviceTypeString = MCGlobal.GetInstance().getDeviceTypeString(deviceType);
            MCLogger.E("createNoContent deviceType: [" + deviceTypeString + "]");
            string deviceName = MCLaunchParamters.GetInstance().DeviceName;

            // Only the first call after entry prepends the device type, device name and return
            // hint, records a KPI event, and clears firstEnter.
            if (firstEnter)
            {
                string deviceInfo = deviceTypeString + ", " + deviceName;
                MCLogger.E("in root deviceInfo: [" + deviceInfo + "]");

                voiceText = deviceInfo + ", " + TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND + ", " + TextResources.TextResources.Resources.TV_SID_PRESS_RETURN_PREVIOUS_SCREEN +
                    ", " + TextResources.TextResources.Resources.COM_SID_OPTIONS + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;

                MCLogger.E("in root voiceText: [" + voiceText + "]");

                /*set Kpi Logger for send event log no item selection*/
                MCLogger.I("createNoContent set KPILogger event infor for first selected item");
                // Records a FIRST_SELECT_ITEM event whose item field is the options label, since
                // the options button is what receives focus when no content exists.
                MCKpiLogger.Init();
                JsonObject json = new JsonObject();
                json["item"] = TextResources.TextResources.Resources.COM_SID_OPTIONS;
                MCKpiLogger.AddEventLog("FIRST_SELECT_ITEM", json);
                firstEnter = false;
            }

            MCTts.Play(voiceText);
        }

        /// <summary>
        /// playVoiceNoContentFound.
        /// </summary>
        public void playVoiceNoContentFound()
        {
            // Overwrites the shared voiceText and speaks only the no-content message, with no
            // device context and no flag changes.
            voiceText = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND;
            MCLogger.I(" in root, not filter by all, voiceText: [" + voiceText + "]");
            MCTts.Play(voiceText);
        }

        /// <summary>
        /// PlayVoice UnChecked.
        /// </summary>
        public void playVoiceUnChecked()
        {
            // Speaks only the unchecked label, as after a toggle, replacing the shared voiceText.
            voiceText = TextResources.TextResources.Resources.TV_SID_UNCHECKED;
            MCTts.Play(voiceText);
        }

        /// <summary>
        /// PlayVoice Checked.
        /// </summary>
        public void playVoiceChecked()
        {
            // Speaks only the checked label, as after a toggle, replacing the shared voiceText.
            voiceText = TextResources.TextResources.Resources.TV_SID_CHECKED;
            MCTts.Play(voiceText);
        }
    }
}
