/*
 * Builds and runs the options drop-down of the footer's option button for the current content
 * screen. RenderView reads contentViewType from the navigation parameter and fills the parallel
 * OptionText and disableItemIndex arrays through createOptionText and its device-specific helpers.
 * It then loads those entries into the button's ListOption, dims the disabled ones and attaches
 * list, key and click handlers. A click matches the chosen entry's text against resource strings,
 * logs a KPI event and routes back to close the options, then opens an edit-mode popup view, shows
 * a message box or triggers a refresh. DestroyView detaches what RenderView and the constructor
 * attached.
 */
using System;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListBase;
using System.Text.Json.Nodes;
using static Tizen.TV.FLUX.FluxView;
using static Tizen.TV.FLUX.IWidget;
using static Tizen.TV.FLUX.MenuList;
using Tizen.TV.Logger;
using static Tizen.TV.FLUX.FluxWindow;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Option view routed like any IBaseView. Handlers that call MCRouter Back themselves first
    /// detach OptList_VisibilityChanged, because that handler also routes back when the list
    /// becomes hidden.
    /// </summary>
    public class MCOptionView : IBaseView
    {
        /// <summary>
        /// Display text of each entry, filled from index 0 up to optionTextLen. Click handling also
        /// uses this text as the key that picks the action.
        /// </summary>
        private string[] OptionText;
        /// <summary>
        /// Runs parallel to OptionText. A true value marks an entry that RenderView dims and whose
        /// focus announcement gets the disabled suffix.
        /// </summary>
        private bool[] disableItemIndex;
        /// <summary>
        /// Number of filled entries, and the next free slot. The five-slot arrays fit the largest
        /// case: the USB path adds up to four entries (play, delete, send to USB, and at most one
        /// art entry, since the two art branches exclude each other) plus Refresh. Each
        /// createOptionText call appends after the existing entries.
        /// </summary>
        private int optionTextLen = 0;
        /// <summary>
        /// Content tab the options were opened for. It stays ALL until RenderView parses the
        /// navigation parameter.
        /// </summary>
        private MCCommonDefine.ContentViewType contentViewType = MCCommonDefine.ContentViewType.ALL;
        private string voiceText = "";
        /// <summary>
        /// Stays true until the first focus change has been announced. That first announcement is
        /// prefixed with the list summary.
        /// </summary>
        private bool firstEnter = true;
        /// <summary>
        /// Subscribes to the mediator here so that a popup hide or a screen rotation closes the
        /// options view. DestroyView removes the same two subscriptions.
        /// </summary>
        public MCOptionView()
        {
            disableItemIndex = new bool[5];
            OptionText = new string[5];
            EventMediator.On("HidePopup", new _EventHandler(onHidePopup));
            EventMediator.On("RotationChanged", new _EventHandler(RotateChanged));
        }

        /// <summary>
        /// Needs a ViewInfo whose navigation Parameter is a JsonObject with a contentViewType
        /// field. If the ViewInfo or the parameter is null, it returns before building anything.
        /// Example: a parameter whose contentViewType parses to ALL leads to
        /// createAllContentOptionText.
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("[RenderView Option view!]");
            JsonObject data = null;

            if (viewInfo == null)
                return;
            // A Parameter of any other type makes this cast throw. A null Parameter gives null and
            // is caught by the check below.
            data = (JsonObject)viewInfo.navigateViewInfo.Parameter;

            if (data == null)
            {
                MCLogger.E("[data is null, return!]");
                return;
            }
            // The field is read as text and parsed to int before the enum cast. A value matching
            // none of createOptionText's cases adds no entries, so the list stays empty.
            contentViewType = (MCCommonDefine.ContentViewType)MCUtility.GetInstance().intTryParse(data["contentViewType"]?.ToString());
            createOptionText();

            // With no footer or option button, the whole list setup is skipped, although the
            // arrays are still filled.
            var buttonDropDown = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetOptionButton();
            if (buttonDropDown != null)
            {
                // Makes the list wrap at exactly the number of entries built, so every option is
                // visible without scrolling.
                buttonDropDown.ListOptionMaxWrapItemNum = optionTextLen;
                MCLogger.E("option text len = " + optionTextLen);
                var items = new global::System.Collections.Generic.List<ListOption.ItemData>();
                for (int i = 0; i < optionTextLen; i++)
                {
                    ListOption.ItemData tempItem = new ListOption.ItemData
                    {
                        MainText = OptionText[i]
                    };
                    items.Add(tempItem);
                }
                // The data is replaced before any item is disabled, because DisableItem addresses
                // items by index in the new list. The indices match those of OptionText and
                // disableItemIndex.
                buttonDropDown.GetListOption()?.ResetData(items);
                for (int i = 0; i < optionTextLen; i++)
                {
                    if (disableItemIndex[i])
                    {
                        MCLogger.E("disableItemIndex[i] i = " + i);
                        buttonDropDown.GetListOption()?.DisableItem(i, true);
                    }
                }
                ListOption opList = buttonDropDown.GetListOption();
                if (opList != null)
                {
                    // These subscriptions are undone in DestroyView. Key, click, hide-popup and
                    // rotation handling also detach VisibilityChanged before they route back.
                    opList.ListEvent += onOptionListEvent;
                    opList.KeyEvent += onKeyPressedEvent;
                    opList.ItemClickEvent += onItemClickEvent;
                    
                    // VisibilityChanged is attached only on touch or pointer devices. The same
                    // test guards its removal in DestroyView.
                    if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                    {
                        opList.VisibilityChanged += OptList_VisibilityChanged;
                    }
                }
                // Focus starts on the first entry, which triggers the first FocusChanged
                // announcement in onOptionListEvent.
                buttonDropDown.ListOptionFocusedItemIndex = 0;
            }

        }

        /// <summary>
        /// Attached only on touch or pointer devices. When the list turns hidden, it routes back so
        /// that the closed list also leaves this view. Paths that route back themselves detach it
        /// first, so the same close cannot route back twice.
        /// </summary>
        private void OptList_VisibilityChanged(object sender, Tizen.NUI.BaseComponents.View.VisibilityChangedEventArgs e)
        {
            MCLogger.E($"option list : {e.Visibility}");
            if (!e.Visibility)
            {
                MCLogger.E("route back");
                MCRouter.GetInstance().Back();
            }
        }

        /// <summary>
        /// Only opens the drop-down of the existing footer option button. RenderView must already
        /// have loaded its items.
        /// </summary>
        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E("ShowView!");
            MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetOptionButton()?.ShowListOption();
        }

        /// <summary>
        /// Closes the drop-down without touching its items or handlers.
        /// </summary>
        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E("HideView!");
            MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetOptionButton()?.HideListOption();
        }

        /// <summary>
        /// Undoes RenderView's subscriptions on whichever ListOption the footer returns now. It
        /// uses the same touch or pointer test, so VisibilityChanged is removed only where it was
        /// added. The mediator subscriptions are then removed with new delegates for the same
        /// methods.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            ListOption opList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetOptionButton()?.GetListOption();
            if (opList != null)
            {
                opList.ListEvent -= onOptionListEvent;
                opList.KeyEvent -= onKeyPressedEvent;
                opList.ItemClickEvent -= onItemClickEvent;
                
                if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    opList.VisibilityChanged -= OptList_VisibilityChanged;
                }
            }
            EventMediator.Remove("HidePopup", new _EventHandler(onHidePopup));
            EventMediator.Remove("RotationChanged", new _EventHandler(RotateChanged));
        }
        /// <summary>
        /// Reports whether the current level has any content to act on. At the root (depth 0 or
        /// less), one item is enough. Below the root, more than one is needed. Example: depth 1
        /// with ContentCount 1 gives false, while depth 0 with ContentCount 1 gives true.
        /// </summary>
        private bool hasContent()
        {
            bool hasContentBoolean = false;
            if ((MCGlobal.GetInstance().GetPathStackDepth() <= 0 && MCGlobal.GetInstance().ContentCount > 0) ||
                    (MCGlobal.GetInstance().GetPathStackDepth() > 0 && MCGlobal.GetInstance().ContentCount > 1))
            {
                hasContentBoolean = true;
            }

            MCLogger.E("hasContent return value:" + hasContentBoolean);
            return hasContentBoolean;
        }
        /// <summary>
        /// Picks the list for the tab. Each single-type tab (RECORD, PHOTO, MUSIC, MOVIE,
        /// DOWNLOADED) uses the per-tab builder, ALL uses its own, and any other value adds
        /// nothing.
        /// </summary>
        private void createOptionText()
        {
            MCLogger.E("createOptionText  contentViewType:" + contentViewType);
            switch (contentViewType)
            {
                case MCCommonDefine.ContentViewType.RECORD:
                case MCCommonDefine.ContentViewType.PHOTO:
                case MCCommonDefine.ContentViewType.MUSIC:
                case MCCommonDefine.ContentViewType.MOVIE:
                case MCCommonDefine.ContentViewType.DOWNLOADED:
                    createContentOptionText();
                    break;
                case MCCommonDefine.ContentViewType.ALL:
                    createAllContentOptionText();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Builds the entries for a single content tab. Device-specific entries come first for USB,
        /// DLNA, SmartView or PTP sources, each helper checking content itself. An unmatched device
        /// type gets Refresh only.
        /// </summary>
        private void createContentOptionText()
        {
            //[1] Play selected
            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                createUsbOptionText();
            }
            else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                createDLNAOptionText();
            }
            else if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                createSmartViewOptionText();
            }
            else if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                createPtpOptionText();
            }
            // Refresh is always last and never dimmed, so the list is never empty for these tabs.
            OptionText[optionTextLen] = TextResources.TextResources.Resources.COM_TV_SID_REFRESH;
            disableItemIndex[optionTextLen] = false;
            optionTextLen++;
        }
        /// <summary>
        /// Works like createContentOptionText, except that the device entries are added only when
        /// hasContent is true. Without content, the ALL tab lists only Refresh instead of a dimmed
        /// play entry.
        /// </summary>
        private void createAllContentOptionText()
        {
            MCLogger.E("createAllContentOptionText");
            //[1] Play selected
            if (hasContent())
            {
                if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    createUsbOptionText();
                }
                else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    createDLNAOptionText();
                }
                else if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    createSmartViewOptionText();
                }
                else if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    createPtpOptionText();
                }
            }
           
            OptionText[optionTextLen] = TextResources.TextResources.Resources.COM_TV_SID_REFRESH;
            disableItemIndex[optionTextLen] = false;
            optionTextLen++;
        }
        /// <summary>
        /// Appends the USB entries in a fixed order: play selected, delete, send to USB drive, send
        /// to art. Each entry after the first depends on a feature flag, and each gets its own
        /// enable rule.
        /// </summary>
        private void createUsbOptionText()
        {
            MCLogger.E("createUsbOptionText");

            //[1] Play selected
            OptionText[optionTextLen] = TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
            // Play selected is always listed, but it is dimmed when hasContent is false.
            disableItemIndex[optionTextLen] = !hasContent();
            optionTextLen++;

            // [2] delete
            if (MCGlobal.GetInstance().IsRecordSupport)
            {
                OptionText[optionTextLen] = TextResources.TextResources.Resources.COM_SID_DELETE;
                // Delete is listed whenever recording is supported. It is enabled only on the
                // RECORD tab with content, so on every other tab it shows dimmed.
                if (contentViewType == MCCommonDefine.ContentViewType.RECORD && hasContent())
                {
                    disableItemIndex[optionTextLen] = false;
                }
                else
                {
                    disableItemIndex[optionTextLen] = true;
                }
                optionTextLen++;
            }

            // [3] send to usb drive
            if (MCUtility.GetInstance().GetCopySupportFlag() == true)
            {
                OptionText[optionTextLen] = TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE;
                // Needs at least two USB devices, content, and a tab other than RECORD. Example:
                // two devices with content on the PHOTO tab gives enabled. A single device, or any
                // device count on the RECORD tab, gives dimmed.
                if (MCGlobal.GetInstance().UsbDeviceCount >= 2 && hasContent() && (contentViewType != MCCommonDefine.ContentViewType.RECORD))
                {
                    disableItemIndex[optionTextLen] = false;
                }
                else
                {
                    disableItemIndex[optionTextLen] = true;
                }
                optionTextLen++;
            }

            // [4] send to art
            if (MCUtility.GetInstance().IsGlobalSendToArt) // not include china
            {
                OptionText[optionTextLen] = TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
                MCLogger.I("art mode CurrentFilter: " + MCGlobal.GetInstance().CurrentFilter);
                // In effect, the entry is enabled only when CurrentFilter equals the photos
                // resource string and thumbnail system storage is available. An empty filter or
                // any other filter dims it.
                if (string.IsNullOrEmpty(MCGlobal.GetInstance().CurrentFilter) || 
                    (!string.IsNullOrEmpty(MCGlobal.GetInstance().CurrentFilter) && MCGlobal.GetInstance().CurrentFilter != TextResources.TextResources.Resources.COM_SID_PHOTOS) ||
                    !MCThumbStorageUtil.IsSystemAvailable())
                {
                    MCLogger.E("current filter is not photo, disable art btn");
                    disableItemIndex[optionTextLen] = true;
                }
                else
                {
                    MCLogger.E(" copy to art app is supported");
                    disableItemIndex[optionTextLen] = false;
                }
                optionTextLen++;
            }
            else if (MCUtility.GetInstance().IsAOTSendToArt)     // only include china currently
            {
                MCLogger.E("aot in china");
                OptionText[optionTextLen] = TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
                // Same rule as the global branch, plus the art gallery must be installed. Without
                // it, the entry is dimmed even on the photos filter.
                if (!MCUtility.GetInstance().IsArtGalleryInstalled || 
                    string.IsNullOrEmpty(MCGlobal.GetInstance().CurrentFilter) || 
                    (!string.IsNullOrEmpty(MCGlobal.GetInstance().CurrentFilter)
                        && MCGlobal.GetInstance().CurrentFilter != TextResources.TextResources.Resources.COM_SID_PHOTOS) ||
                        !MCThumbStorageUtil.IsSystemAvailable())
                {
                    MCLogger.E("sent to art gallery disable");
                    disableItemIndex[optionTextLen] = true;
                }
                else
                {
                    MCLogger.E("send to art gallery is supported");
                    disableItemIndex[optionTextLen] = false;
                }
                optionTextLen++;
            }

        }
        /// <summary>
        /// DLNA sources offer only play selected, dimmed when hasContent is false.
        /// </summary>
        private void createDLNAOptionText()
        {
            OptionText[optionTextLen] = TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
            disableItemIndex[optionTextLen] = !hasContent(); // simple rule ,if no view content ,disable the option ,and show popup
            optionTextLen++;
        }
        /// <summary>
        /// SmartView sources offer only play selected. Its click path additionally tears down
        /// footer, folder path and tab views before entering edit mode.
        /// </summary>
        private void createSmartViewOptionText()
        {
            //[1] Play selected
            OptionText[optionTextLen] = TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
            disableItemIndex[optionTextLen] = !hasContent(); // simple rule ,if no view content ,disable the option ,and show popup
            optionTextLen++;
        }
        /// <summary>
        /// PTP sources offer only play selected, dimmed when hasContent is false.
        /// </summary>
        private void createPtpOptionText()
        {
            OptionText[optionTextLen] = TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
            disableItemIndex[optionTextLen] = !hasContent();
            optionTextLen++;
        }

        /// <summary>
        /// Reacts only to the Back key. It returns true for every key, marking each as handled by
        /// the list.
        /// </summary>
        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            MCLogger.E("option list view e.KeyPressedName = " + e.Key.KeyPressedName);
            if (e.Key.KeyPressedName.Equals("XF86Back"))
            {
                // VisibilityChanged is detached before routing back, so the list being hidden by
                // that Back does not trigger a second Back.
                ListOption opList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetOptionButton()?.GetListOption();
                if (opList != null)
                {
                    if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                    {
                        MCLogger.E("remove optionlist event when response return key");
                        opList.VisibilityChanged -= OptList_VisibilityChanged;
                    }
                    MCRouter.GetInstance().Back();
                }

            }
            return true;
        }
        /// <summary>
        /// Announces the newly focused entry through text-to-speech. Only FocusChanged events are
        /// handled. In them, param[1] is logged as the previous item and param[3] is used as the
        /// new one.
        /// </summary>
        private void onOptionListEvent(object sender, ListBase.ListEventArgs e)
        {
            MCLogger.E("e.EventType = " + e.EventType);
            bool bDim = false;
            switch (e.EventType)
            {
                case ListBase.ListEventType.FocusChanged:
                    MCLogger.E("focus changed from item " + e.param[1] + " to item " + e.param[3]);
                    // Indices outside the filled range are ignored, so no unused slot of the
                    // five-slot arrays is read or spoken.
                    if (e.param[3] < 0 || e.param[3] >= optionTextLen)
                    {
                        return;
                    }
                    bDim = disableItemIndex[e.param[3]];
                    MCLogger.E("bDim = " + bDim);
                    if (bDim)
                    {
                        voiceText = OptionText[e.param[3]] + "," + TextResources.TextResources.Resources.TV_SID_DISABLED;
                    }
                    else
                    {
                        voiceText = OptionText[e.param[3]];
                    }
                    if (firstEnter)
                    {
                        // Only the first announcement gets the summary prefix. Example: with 3
                        // entries and focus on a dimmed first entry, the text is the options
                        // resource, "3", the items resource, the entry text and the disabled
                        // resource, joined by commas.
                        voiceText = TextResources.TextResources.Resources.COM_SID_OPTIONS + "," + optionTextLen + "," + TextResources.TextResources.Resources.COM_TV_SID_ITEMS + "," + voiceText;
                        firstEnter = false;
                    }
                    MCLogger.E("voiceText = " + voiceText);
                    MCTts.Play(voiceText);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Opens a view as a popup under the layout's popup parent. The view keeps the history
        /// entry, is destroyed on leaving, and gets focusid as the widget to refocus. The operation
        /// text is passed as the navigation parameter, so the target view receives the chosen
        /// option's display text.
        /// </summary>
        private void navigateSomeView(string focusid, string opertype, string viewname)
        {
            MCLogger.E("navigateSomeView focusid = " + focusid + ",  opertype = " + opertype);
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = MCLayoutControl.GetPopupParent();
            viewInfo.navigateViewInfo.IsReplaceHistory = false;
            viewInfo.navigateViewInfo.IsDestroyView = true;
            viewInfo.navigateViewInfo.ViewType = ViewType.Popup;
            viewInfo.currentViewInfo.focusWidgetID = focusid;
            viewInfo.navigateViewInfo.Parameter = opertype;

            MCRouter.GetInstance().Navigate(viewname, viewInfo);
        }

        /// <summary>
        /// Shows a THERE_IS_NO_CONTENT message box titled with the chosen option's text.
        /// </summary>
        private void showNoContentPopup(string title)
        {
            JsonObject popuJsonObject = new JsonObject();
            popuJsonObject["msgBoxType"] = (int)MCCommonDefine.msgBoxType.THERE_IS_NO_CONTENT;
            popuJsonObject["title"] = title;
            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popuJsonObject, null);
        }

        /// <summary>
        /// Shows a FILTERED_BY_RECORD message box titled with the chosen option's text.
        /// </summary>
        private void showFiterbyRecordPopup(string title)
        {
            JsonObject popuJsonObject = new JsonObject();
            popuJsonObject["msgBoxType"] = (int)MCCommonDefine.msgBoxType.FILTERED_BY_RECORD;
            popuJsonObject["title"] = title;
            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popuJsonObject, null);
        }

        /// <summary>
        /// Dispatches a chosen entry by comparing its text with the resource strings used to build
        /// the list. An entry whose text matches none of them only gets logged. Each branch repeats
        /// the checks that decided dimming and answers a failed check with a message box or toast
        /// instead of an edit mode.
        /// </summary>
        private void onItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            MCLogger.E("OnItemClickEvent e.ItemIndex = " + e.ItemIndex);
            int index = e.ItemIndex;
            // The index is read straight from the list event. It lines up with OptionText only
            // because RenderView loaded the items in the same order.
            string operationType = OptionText[index];
            // Every branch below routes back. Detaching here keeps the list's hide from causing a
            // second Back.
            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                ListOption opList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetOptionButton()?.GetListOption();
                if (opList != null)
                {
                    MCLogger.I("remove option visbility event");
                    opList.VisibilityChanged -= OptList_VisibilityChanged;
                }
            }
            MCLogger.E("list item click index: " + index);
            //record log
            var eventLog = new JsonObject();
            // KPI event with the chosen option text, the current folder depth as a string, and the
            // device type as text.
            eventLog["so"] = operationType;
            eventLog["depth"] = MCGlobal.GetInstance().GetPathStackDepth().ToString();
            eventLog["dv"] = MCGlobal.GetInstance().getDeviceTypeString(MCLaunchParamters.GetInstance().DeviceType);
            MCKpiLogger.AddEventLog("SELECT_OPTION", eventLog);

            // Play selected goes one of three ways. SmartView clears its footer, folder path and
            // tab views and enters edit mode. The ALL tab asks for a content type through
            // SelectContentTypePopup. Any other tab removes the footer and enters edit mode.
            if (operationType == TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT)
            {
                MCLogger.E("hasContent =  " + hasContent());
                if (!hasContent())
                {
                    MCRouter.GetInstance().Back();
                    showNoContentPopup(operationType);
                }
                else
                {
                    if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
                    {
                        MCLogger.E("smartview enter edit mode");
                        MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView();
                        MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.RemoveView();
                        MCGlobal.GetInstance().MainViewInstance.GetSmartView()?.RemoveTabView();
                        MCRouter.GetInstance().Back();
                        navigateSomeView("Options", operationType, "MCEditModeView");
                    }
                    else if (contentViewType == MCCommonDefine.ContentViewType.ALL)
                    {
                        MCRouter.GetInstance().Back();
                        JsonObject data = new JsonObject();
                        data["opertype"] = operationType;
                        PopupController.ShowPopup(MCCommonDefine.PopupType.SelectContentTypePopup, null, data);

                    }
                    else
                    {
                        MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView();
                        MCRouter.GetInstance().Back();
                        navigateSomeView("Options", operationType, "MCEditModeView");
                    }
                }
            }
            else if (operationType == TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE)
            {
                // Checks run in order: no content, then the RECORD tab, then fewer than two USB
                // devices. Each failure closes the options and shows its own message box. Passing
                // all three removes the footer and enters edit mode.
                if (!hasContent())
                {
                    MCRouter.GetInstance().Back();
                    showNoContentPopup(operationType);
                }
                else if (contentViewType == MCCommonDefine.ContentViewType.RECORD)
                {
                    MCRouter.GetInstance().Back();
                    showFiterbyRecordPopup(operationType);
                }
                else if (MCGlobal.GetInstance().UsbDeviceCount < 2)
                {
                    MCRouter.GetInstance().Back();
                    MCLogger.E("has content but usbDeviceCount < 2");
                    JsonObject popuJsonObject1 = new JsonObject();
                    popuJsonObject1["msgBoxType"] = (int)MCCommonDefine.msgBoxType.NO_EXTERNAL_STORAGE_AVAILABLE;
                    popuJsonObject1["title"] = operationType;
                    PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popuJsonObject1);
                }
                else
                {
                    MCRouter.GetInstance().Back();
                    MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView();
                    navigateSomeView("Options", operationType, "MCEditModeView");
                }
            }
            else if (operationType == TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE)
            {
                MCLogger.E("enter to Send to Art Mode edit status");
                // Without content, the popup depends on CurrentFilter. The photos filter gets the
                // plain no-content box. Any other filter gets an insufficient-memory box when
                // system storage is unavailable, otherwise a no-photo-content box.
                if (!hasContent())
                {
                    MCLogger.E("to destroy option view before enter art mode");
                    MCRouter.GetInstance().Back();
                    if (MCGlobal.GetInstance().CurrentFilter == TextResources.TextResources.Resources.COM_SID_PHOTOS)
                    {
                        MCLogger.E(" no content in photo filter");
                        showNoContentPopup(operationType);
                    }
                    else
                    {
                        MCLogger.E("art, not photo filter, no content");
                        if (!MCThumbStorageUtil.IsSystemAvailable())
                        {
                            MCLogger.E("...... System storage is not more than 200M");
                            JsonObject popuJsonObject2 = new JsonObject();
                            popuJsonObject2["msgBoxType"] = (int)MCCommonDefine.msgBoxType.INSUFFICIENT_MEMORY;
                            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popuJsonObject2);
                        }
                        else 
                        {
                            MCLogger.E("...... System storage is more than 200M, but filter is not photo");
                            JsonObject popuJsonObject1 = new JsonObject();
                            popuJsonObject1["msgBoxType"] = (int)MCCommonDefine.msgBoxType.THERE_IS_NO_CONTENT_PHOTO;
                            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popuJsonObject1);
                        }
                    }
                }
                else if (contentViewType != MCCommonDefine.ContentViewType.PHOTO)
                {
                    MCLogger.E("not photo filter, show popup");
                    MCRouter.GetInstance().Back();
                    MCLogger.E(" destroy option view end");
                    if (!MCThumbStorageUtil.IsSystemAvailable())
                    {
                        MCLogger.E("...... System storage is not more than 200M");
                        JsonObject popuJsonObject2 = new JsonObject();
                        popuJsonObject2["msgBoxType"] = (int)MCCommonDefine.msgBoxType.INSUFFICIENT_MEMORY;
                        PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popuJsonObject2);
                    }
                    else
                    {
                        MCLogger.E("...... system is more than 200M, but filter is not photo");
                        JsonObject popuJsonObject1 = new JsonObject();
                        popuJsonObject1["msgBoxType"] = (int)MCCommonDefine.msgBoxType.THERE_IS_NO_CONTENT_PHOTO;
                        PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popuJsonObject1);
                    }
                }
                else if (contentViewType == MCCommonDefine.ContentViewType.PHOTO)
                {
                    MCRouter.GetInstance().Back();
                    // On the PHOTO tab, storage is checked first. Next, a supported but
                    // uninstalled art gallery gets a toast. Only then does the view remove the
                    // footer and enter edit mode.
                    if (!MCThumbStorageUtil.IsSystemAvailable())
                    {
                        MCLogger.E("...... System storage is not more than 200M");
                        JsonObject popuJsonObject2 = new JsonObject();
                        popuJsonObject2["msgBoxType"] = (int)MCCommonDefine.msgBoxType.INSUFFICIENT_MEMORY;
                        PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popuJsonObject2);
                    }
                    else if (MCUtility.GetInstance().IsArtGallerySupport && !MCUtility.GetInstance().IsArtGalleryInstalled)
                    {
                        MCLogger.E("CNart gallery not installed");
                        // Fills the {0} placeholder of the not-installed message with the art
                        // gallery name resource. If the message resource is null, the toast text
                        // is null.
                        string dispText = TextResources.TextResources.Resources.TV_SID_CHI_HLSMIX__CDDEC_NOT_BEEN_INSTALLED_TRY_AGAIN?.Replace("{0}", TextResources.TextResources.Resources.TV_SID_CHI_HLS_CDDEC_ART_GALLERY); ;
                        MCLogger.E("dispText : " + dispText);
                        MCToastPopupView.Instance.ShowView("P_PopupToast_03", dispText);
                    }
                    else
                    {
                        MCLogger.E("operationType: " + operationType);
                        MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView();
                        MCLogger.E("...... System storage is more than 200M, photo filter, enter edit");
                        navigateSomeView("Options", operationType, "MCEditModeView");
                    }
                }
            }
            else if (operationType == TextResources.TextResources.Resources.COM_SID_DELETE)
            {
                // 1. to exit option view
                if (!hasContent())
                {
                    MCRouter.GetInstance().Back();
                    showNoContentPopup(operationType);
                }
                else
                {
                    MCRouter.GetInstance().Back();
                    if (contentViewType != MCCommonDefine.ContentViewType.RECORD)
                    {
                        MCLogger.E("[OptionView] contentViewType != ContentViewType.RECORD");
                        JsonObject popuJsonObject1 = new JsonObject();
                        popuJsonObject1["msgBoxType"] = (int)MCCommonDefine.msgBoxType.THIS_EXTERNAL_STORAGE_DOES_NOT_RECORD;
                        PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popuJsonObject1);
                    }
                    else
                    {
                        MCLogger.E("[OptionView]contentViewType == ContentViewType.RECORD");
                        MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView();
                        navigateSomeView("Options", operationType, "MCEditModeView");
                    }
                }
            }
            else if (operationType == TextResources.TextResources.Resources.COM_TV_SID_REFRESH)
            {
                // Closes the options first, then raises the mediator Refresh event for whichever
                // listeners reload the content.
                MCRouter.GetInstance().Back();
                MCLogger.E("[optionView]OnOptionListKeyPressed refresh");
                EventMediator.Trigger("Refresh");
            }

        }
        public void ResumeView(ViewInfo viewInfo = null)
        {
        }
        public void PauseView(ViewInfo viewInfo = null)
        {
        }
        /// <summary>
        /// Fired through the mediator when a popup is hidden. It clears SAF's DeactiveFocusedView
        /// so focus is not restored through SAF, detaches VisibilityChanged to avoid a second Back,
        /// and then closes this view.
        /// </summary>
        private void onHidePopup(object o)
        {
            MCLogger.E(" clear the SAF DeactiveFocusedView, not set focus through SAF");
            SAFFocusMgr.GetInstance().DeactiveFocusedView = null;
            ListOption opList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetOptionButton()?.GetListOption();
            if (opList != null)
            {
                opList.VisibilityChanged -= OptList_VisibilityChanged;
            }
            MCRouter.GetInstance().Back();
        }
        /// <summary>
        /// A rotation closes the options instead of relaying the list out. VisibilityChanged is
        /// detached first so the close routes back only once.
        /// </summary>
        public void RotateChanged(object o)
        {
            MCLogger.E("Rotate destroy list!");
            ListOption opList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetOptionButton()?.GetListOption();
            if (opList != null)
            {
                opList.VisibilityChanged -= OptList_VisibilityChanged;
            }
            MCRouter.GetInstance().Back();
		}
    }
}
