/*
 * Drives the footer of a content browser while it is in multi-select edit mode (play selected,
 * delete, send to USB, or send to art mode). RenderView reads the current filter and the edit type
 * passed in the navigation parameter. It then builds a footer with a guide line, a selected-count
 * line and three buttons (select all, operation, cancel), broadcasts EnterMultiSelection and moves
 * focus to the first list item. After that, the list talks to this view only through EventMediator
 * messages: selection counts relabel the buttons, data-ready moves focus and speaks when nothing
 * can be selected, and guide messages fill the guide line. Button presses from keys or touch all
 * go through OnButtonClicked, which branches on the button's Name. The constructor subscribes
 * before RenderView runs, and the handlers use editType, filter and the buttons that RenderView
 * sets up. DestroyView undoes the subscriptions, disposes the widgets and restores the normal
 * footer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using Tizen.TV.Application;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using Tizen.Applications;
using static Tizen.NUI.BaseComponents.View;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Color = Tizen.NUI.Color;
using Window = Tizen.NUI.Window;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Edit Mode View
    /// </summary>
    public class MCEditModeView : IBaseView
    {
        /// <summary>
        /// The main view's foot layout, fetched in RenderView; the whole edit footer is added to it
        /// as one child, and it is re-laid out at the end of RenderView.
        /// </summary>
        private Tizen.TV.FLUX.Component.Layout footParentLayout;
        private Layout buttonLayout;
        private Layout InfoAndButtonLayout;
        private BrowserView mainView;

        /// <summary>
        /// The navigation parameter string. It is compared against localized resource strings to
        /// pick the mode, so every mode check in this class depends on it matching one of those
        /// strings exactly.
        /// </summary>
        private string editType;
        private ButtonBasicText selectButton;
        private ButtonBasicText oprationBtn;
        private ButtonBasicText cancelBtn;
        /// <summary>
        /// Localized name of the current mode, used as the first part of the spoken announcements
        /// when nothing can be selected.
        /// </summary>
        string typeText;
        /// <summary>
        /// True means the next select-all press selects everything; false means it deselects. The
        /// button label is kept in step with it.
        /// </summary>
        private bool selectAllFlag = true;

        /// <summary>
        /// Selection figures from the latest EditUpdateSelectedNum or EditDataReady payload;
        /// selectCount and size (bytes) are passed on to the send popups.
        /// </summary>
        private int selectCount = 0;
        private long size = 0;
        private int itemCount = 0;
        private int upperFolderCount = 0;

        private TextBox selectedCountTxtLbl;
        private Layout inforLayout;
        private TextBox guideTxtLabel;
        private int filterIndex;
        private string[] filterByText;
        private string filter;
        /// <summary>
        /// Localized "selected items" template containing a {0} placeholder that is replaced with
        /// the current selection count.
        /// </summary>
        private string initSelectCountText;
        /// <summary>
        /// Byte multiples: MB is 1,048,576 and GB is 1,073,741,824.
        /// </summary>
        private const long KB = 1024;
        private const long MB = 1024 * KB;
        private const long GB = 1024 * MB;
        /// <summary>
        /// Counts from EditDataReady; together with itemCount and upperFolderCount they decide
        /// whether the list has nothing selectable.
        /// </summary>
        private int totalCount = 0;
        private int folderCount = 0;
        private int recordingCount = 0;
        private int disableImageCount = 0;
        /// <summary>
        /// The last string passed to text-to-speech, rebuilt on each button focus and on the
        /// empty-list cases.
        /// </summary>
        string voiceText = "";
        /// <summary>
        /// Stays true until EditDataReady arrives or the cancel button gets focus once. While true,
        /// a cancel focus speaks the mode and the no-content message, not just the button label.
        /// </summary>
        bool firstEnter = true;
        private string noContent = "";
        private string editInfor = "";
        /// <summary>
        /// Subscribes nine EventMediator handlers; DestroyView removes the same nine, so every
        /// subscription here needs a matching removal there.
        /// </summary>
        public MCEditModeView()
        {
            EventMediator.On("EditUpdateSelectedNum", onUpdateSelectedNum);
            EventMediator.On("EditSetButtonEnable", onSetButtonEnable);
            EventMediator.On("EditSetButtonDisable", onSetButtonDisable);
            EventMediator.On("EditUpdateGuideMsg", onUpdatGuideMsg);
            EventMediator.On("EditUpdateArtModePhotoGuideMsg", onUpdatArtModeGuideMsg);
            EventMediator.On("EditUpdateToDeselectAllStatus", onReturnToDeselectStaus);
            EventMediator.On("ClearGuideInfor", onClearGuideInfro);
            EventMediator.On("ExitEdit", onExit);
            EventMediator.On("EditDataReady", onEditDataReady);
            
            // The count template is read once, here; createButton and onUpdateSelectedNum both
            // fill it from this field.
            initSelectCountText = TextResources.TextResources.Resources.COM_SID_MIX_SELECTED_ITEMS_KR_ACTIVNESS;
        }
        /// <summary>
        /// Blanks the guide line. EditButton_Execute also calls it directly with null, so it must
        /// not use its argument.
        /// </summary>
        private void onClearGuideInfro(Object o)
        {
            MCLogger.E("OnClearGuideInfro");
            if ((TextBox)null != guideTxtLabel)
            {
                MCLogger.E($"guide Text = {guideTxtLabel.Text}");
                guideTxtLabel.Text = "";
            }
        }
        /// <summary>
        /// Handles a selection-count update from the list. The payload is a JsonObject whose values
        /// are read as strings and parsed with the project's int and long helpers. It then
        /// refreshes the operation button state, the count text and the select-all label.
        /// </summary>
        private void onUpdateSelectedNum(object o)
        {
            JsonObject list = (JsonObject)o;
            MCLogger.E("data:" + list);
            selectCount = MCUtility.GetInstance().intTryParse(list["selectItemCount"].ToString());
            size = MCUtility.GetInstance().longTryParse(list["selectTotalSize"].ToString());
            itemCount = MCUtility.GetInstance().intTryParse(list["totalItemCount"].ToString());
            upperFolderCount = MCUtility.GetInstance().intTryParse(list["upfolderCount"].ToString());

            recordingCount = MCUtility.GetInstance().intTryParse(list["recordingCount"].ToString());
            disableImageCount = MCUtility.GetInstance().intTryParse(list["disableImageCount"].ToString());
            

            // The value is written straight to Disabled, so a count of 0 disables the operation
            // button and any positive count enables it.
            setOprationEnable(selectCount > 0 ? false : true);

            if ((TextBox)null != selectedCountTxtLbl)
            {
                if (!String.IsNullOrEmpty(initSelectCountText))
                {
                    // Fills the template with the count; for example, 3 selected turns the {0}
                    // into 3.
                    selectedCountTxtLbl.Text = initSelectCountText.Replace("{0}", selectCount.ToString());
                }
                MCLogger.E($"selectedCountTxtLbl.Text = {selectedCountTxtLbl.Text}");
            }

            MCLogger.E($"selectCount = {selectCount}, itemCount = {itemCount}, upperFolderCount = {upperFolderCount}, recordingCount = {recordingCount}, disableImageCount = {disableImageCount}");
            // Any count update re-enables select all, undoing an earlier EditSetButtonDisable for
            // it.
            if (selectButton.Disabled)
            {
                MCLogger.E("SelectAll button is disabled, set it enable");
                selectButton.Disabled = false;
            }

            // In delete mode, recordings cannot be selected, so they are left out of the total.
            // For example, itemCount 10 with recordingCount 2 gives 8, and selecting those 8
            // counts as everything selected.
            int checkTotalCount = 0;
            if (editType.Equals(TextResources.TextResources.Resources.COM_SID_DELETE))
            {
                checkTotalCount = itemCount - recordingCount;
            }
            else
            {
                checkTotalCount = itemCount;
            }
            MCLogger.E($"checkTotalCount = {checkTotalCount}");
            // The selectCount != 0 test stops an empty list from showing Deselect All, since 0
            // selected would otherwise equal a total of 0.
            if (selectCount == checkTotalCount && selectCount != 0)
            {
                MCLogger.E($"selected itemCount = total itemCount");
                selectButton.Text = TextResources.TextResources.Resources.COM_SID_DESELECT_ALL;
                // Keeps the flag in step with the label, so the next press on the button
                // deselects.
                selectAllFlag = false;
                MCLogger.E($"selectButton.Text:{selectButton.Text}");
            }
            else
            {
                MCLogger.E($"selected itemCount != total itemCount");
                selectButton.Text = TextResources.TextResources.Resources.COM_SID_SELECT_ALL;
                selectAllFlag = true;
                MCLogger.E($"selectButton.Text:{selectButton.Text}");
            }

            MCLogger.E($"select total size  = {size}");
        }

        /// <summary>
        /// Handles the list's first data load. A null payload is ignored. Otherwise it stores the
        /// counts, picks the no-content wording from the filter, and in three empty-looking cases
        /// moves focus to cancel and speaks an announcement.
        /// </summary>
        private void onEditDataReady(object o)
        {
            JsonObject list = (JsonObject)o;
            MCLogger.E("data:" + list);
            if(list == null)
            {
                MCLogger.E("data is null, return");
                return;
            }
            // Cleared before the counts are parsed, so a later cancel focus speaks only the button
            // label and does not repeat the no-content announcement.
            firstEnter = false;
            // If any value fails, the fields read before it keep their new values and the rest
            // keep their old ones; the error is only logged.
            try
            {
                selectCount = MCUtility.GetInstance().intTryParse(list["selectItemCount"].ToString());
                size = MCUtility.GetInstance().longTryParse(list["selectTotalSize"].ToString());
                itemCount = MCUtility.GetInstance().intTryParse(list["totalItemCount"].ToString());
                upperFolderCount = MCUtility.GetInstance().intTryParse(list["upfolderCount"].ToString());
                totalCount = MCUtility.GetInstance().intTryParse(list["totalCount"].ToString());
                folderCount = MCUtility.GetInstance().intTryParse(list["folderCount"].ToString());
            }
            catch(Exception exce)
            {
                MCLogger.E("get data error: "+ exce.Message);
            }
            MCLogger.E($"onEditDataReady selectCount = {selectCount}, itemCount = {itemCount}, upperFolderCount = {upperFolderCount}, totalCount = {totalCount}, folderCount = {folderCount}");
            
            MCLogger.I($"filter : {filter}");
            // The "All" filter gets the plain no-content message; any other filter gets the
            // message that suggests picking a different filter.
            if (filter.Equals(TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION))
            {
                noContent = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND;
            }
            else
            {
                noContent = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_SELECT_DIFFERENT_FILTER;
            }
                
            // The first case is the root holding exactly one entry. The announcement says the
            // mode, the count 1 and the item word, then the cancel button, giving "<type>, 1,
            // <item>,<cancel>,<button>".
            if (totalCount == 1 && upperFolderCount == 0)
            {
                MCLogger.E("set focus on cancel button in root");
                FocusManager.Instance.SetCurrentFocusView(cancelBtn);
                // Goes through EventMediator to this class's own onUpdatGuideMsg. Only
                // play-selected mode maps NOCONTENT to text there; delete and USB modes clear the
                // guide line.
                EventMediator.Trigger("EditUpdateGuideMsg", "NOCONTENT");
                editInfor = typeText + ", " + totalCount.ToString() + ", " + TextResources.TextResources.Resources.COM_ITEM;
                MCLogger.I($"in root only one item, editInfor: {editInfor}");
                voiceText = editInfor + "," + cancelBtn.Text + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
                MCLogger.I($"in root only one item, voiceText: {voiceText}");
                MCTts.Play(voiceText);
            }
            else if(totalCount == 1 && itemCount == 0 && upperFolderCount == 1)
            {
                MCLogger.E("set focus on cancel button in subfolder");
                FocusManager.Instance.SetCurrentFocusView(cancelBtn);
                EventMediator.Trigger("EditUpdateGuideMsg", "NOCONTENT");
                editInfor = typeText + ", " + noContent + ", ";
                MCLogger.I($"in subfolder editInfor: {editInfor}");
                voiceText = editInfor + "," + cancelBtn.Text + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
                MCLogger.I($"in subfolder voiceText: {voiceText}");
                MCTts.Play(voiceText);
            }
            else if (totalCount == 0 && itemCount == 0 && upperFolderCount == 0)
            {
                FocusManager.Instance.SetCurrentFocusView(cancelBtn);
                EventMediator.Trigger("EditUpdateGuideMsg", "NOCONTENT");
                editInfor = typeText + ", " + noContent + ", ";
                MCLogger.I($"in root editInfor: {editInfor}");
                voiceText = editInfor + "," + cancelBtn.Text + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
                MCLogger.I($"onEditDataReady in root voiceText: {voiceText}");
                MCTts.Play(voiceText);
            }
            
           

        }
        /// <summary>
        /// Maps a button Name to its setter and passes false, which clears Disabled and so enables
        /// that button. Unknown names are only logged.
        /// </summary>
        private void onSetButtonEnable(object o)
        {
            string buttonName = o as string;
            if (buttonName == "EditModeView_SelectAll")
            {
                setSelectAllEnable(false);
            }
            else if (buttonName == "EditModeView_Operation")
            {
                setOprationEnable(false);
            }
            else if (buttonName == "EditModeView_Cancel")
            {
                setCancelEnable(false);
            }
            MCLogger.E($"buttonName = {buttonName}");
        }
        /// <summary>
        /// Mirror of onSetButtonEnable: it passes true, which sets Disabled on the named button.
        /// </summary>
        private void onSetButtonDisable(object o)
        {
            string buttonName = o as string;
            MCLogger.E($"buttonName = {buttonName}");
            
            if (buttonName == "EditModeView_SelectAll")
            {
                setSelectAllEnable(true);
            }
            else if (buttonName == "EditModeView_Operation")
            {
                setOprationEnable(true);
            }
            else if (buttonName == "EditModeView_Cancel")
            {
                setCancelEnable(true);
            }
        }
        /// <summary>
        /// Builds edit mode when the view is entered. It needs a non-null viewInfo and a main view;
        /// without a viewInfo nothing is built and only the foot layout update at the end runs.
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("RenderView");
            MCCommonDefine.EditType sendType = MCCommonDefine.EditType.EDIT_TYPE_NONE;
            if (null != viewInfo)
            {
                // A PTP device is only logged here; it changes nothing else.
                if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    MCLogger.I("PTP modes");
                }

                mainView = MCGlobal.GetInstance().MainViewInstance;
                if (null == mainView)
                {
                    MCLogger.E("mainView is null, return");
                    return;
                }

                //filter
                if(null != mainView.GetFootView())
                {
                    // The filter index is refreshed only when a foot view exists; otherwise the
                    // previous value, initially 0, is kept.
                    filterIndex = MCGlobal.GetInstance().FilterByLastIndex;
                }

                MCLogger.I("filterIndex: " + filterIndex.ToString());
                filterByText = MCGlobal.GetInstance().getFilterByText();
                MCLogger.I("filterByText: " + filterByText);
                // filter holds the localized text of the active filter, later compared against the
                // "All" text to choose the no-content message.
                filter = filterByText[filterIndex];

                //create button
                editType = viewInfo.navigateViewInfo.Parameter as string;
                MCLogger.I("current editType = " + editType);

                // Maps the mode string to the spoken type text and the EditType sent with
                // EnterMultiSelection. Any unrecognised string falls back to play-selected for
                // both.
                if (editType == TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT)
                {
                    typeText = TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
                    sendType = MCCommonDefine.EditType.EDIT_TYPE_PLAYSELECTED;
                }
                else if(editType == (TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE))
                {
                    typeText = TextResources.TextResources.Resources.COM_SID_SEND;
                    sendType = MCCommonDefine.EditType.EDIT_TYPE_COPY;
                }
                else if (editType == (TextResources.TextResources.Resources.COM_SID_DELETE))
                {
                    typeText = TextResources.TextResources.Resources.COM_SID_DELETE;
                    sendType = MCCommonDefine.EditType.EDIT_TYPE_DELETE;
                }
                else if(editType == TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE)
                {
                    typeText = TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
                    sendType = MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV;
                }
                else
                {
                    typeText = TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
                    sendType = MCCommonDefine.EditType.EDIT_TYPE_PLAYSELECTED;
                }

                // Registers this instance on the main view as its edit mode view.
                mainView.EditModeView = this;

                footParentLayout = mainView.GetFootLayout();

                // A failure while building the footer is logged and swallowed, so multi-selection
                // is still entered and list focus still set.
                try
                {
                    createButton();
                }
                catch (Exception exce)
                {
                   MCLogger.E("createButton error: " + exce.Message);
                }

                // Tells the list to enter multi-selection for the chosen EditType; the list's
                // later count and guide messages arrive through the handlers subscribed in the
                // constructor.
                EventMediator.Trigger("EnterMultiSelection", sendType);

                if (null != mainView.GetContentView())
                {
                    if (null != mainView.GetContentView().GetGridList())
                    {
                        if (null != mainView.GetContentView().GetGridList().GetList())
                        {
                            int groupIdex = 0;
                            int itemIdex = 0;
                            // The current focused position is read only for the log line; focus is
                            // then forced to group 0, item 0.
                            mainView.GetContentView().GetGridList().GetList().GetFocusedItemIndex(out groupIdex, out itemIdex);
                            MCLogger.E("set focus on list, groupIdex: " + groupIdex.ToString() + ", itemIdex: " + itemIdex.ToString());
                            mainView.GetContentView().GetGridList().GetList().SetFocusTo(0, 0);
                            // Gives keyboard focus to the list itself, so the first item, not a
                            // footer button, is focused when edit mode opens.
                            FocusManager.Instance.SetCurrentFocusView(mainView.GetContentView().GetGridList().GetList());
                            MCLogger.E("Set focus on list");
                        }
                    }
                }
                
            }
            // Runs even when viewInfo is null, re-laying out whatever the foot layout currently
            // holds.
            MCCommonFunction.UpdateLayout(footParentLayout);
        }

        /// <summary>
        /// Builds the footer tree: a horizontal row in the foot layout holding a vertical info
        /// column (guide line above count line) and a horizontal button row (select all, operation,
        /// cancel). It depends on RenderView having already set footParentLayout and editType.
        /// </summary>
        private void createButton()
        {
            MCLogger.E("Edit mode view createButton");
            //bottom
            InfoAndButtonLayout = new Layout(LayoutTypes.HorizontalLayout);
            InfoAndButtonLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseFixedSize;
            InfoAndButtonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseFixedSize;
            InfoAndButtonLayout.LayoutParam.Rearrange = RearrangeRules.None;
            // Lets the row stretch to the width of the UI area, while the info column and button
            // row inside it use fixed unit sizes.
            InfoAndButtonLayout.LayoutParam.ExpandWidthToUIArea = true;
            InfoAndButtonLayout.LayoutParam.ItemGap = 5;
            //Add footerContainer to footer parentLayout
            footParentLayout.Add(InfoAndButtonLayout);

            // Info
            inforLayout = new Layout(LayoutTypes.VerticalLayout);
            inforLayout.UnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforLayout.LayoutParam.Padding.Top = 2;
            inforLayout.LayoutParam.ItemGap = 0;
            InfoAndButtonLayout.Add(inforLayout);

            // Guide message TextBox
            MCLogger.E("informationText start!");
            guideTxtLabel = new TextBox("C_TextBoxSingleLine_01");
            guideTxtLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseFixedSize;
            guideTxtLabel.UnitSizeHeight = MCOSDDefines.FOOT_TITLE_TEXT_HEIGHT;
            guideTxtLabel.PointSize = Constant.T28;
            guideTxtLabel.ThemeTextColorPreset = "CP_Info1100";
            guideTxtLabel.HorizontalAlign = HorizontalAlignment.Begin;
            guideTxtLabel.VerticalAlign = VerticalAlignment.Top;
            guideTxtLabel.OverflowOption = 5;
            inforLayout.Add(guideTxtLabel);

            // select content TextBox
            MCLogger.E("select content text!");
            selectedCountTxtLbl = new TextBox("C_TextBoxSingleLine_01");
            
            selectedCountTxtLbl.EnableMarkup = true;  // for  multiple colors of text can be displayed in a TextBox
            selectedCountTxtLbl.HorizontalAlign = HorizontalAlignment.Begin;
            selectedCountTxtLbl.VerticalAlign = VerticalAlignment.Top;
            selectedCountTxtLbl.Text = "";
            if (!String.IsNullOrEmpty(initSelectCountText))
            {
                // Shows the template with 0 until the first count update arrives.
                selectedCountTxtLbl.Text = initSelectCountText.Replace("{0}", "0");
            }

            selectedCountTxtLbl.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseFixedSize;
            selectedCountTxtLbl.UnitSizeHeight = MCOSDDefines.FOOT_INFO_TEXT_HEIGHT;
            selectedCountTxtLbl.PointSize = Constant.T24;
            selectedCountTxtLbl.Opacity = 0.9f;
            inforLayout.Add(selectedCountTxtLbl);

            // button
            buttonLayout = new Layout(LayoutTypes.HorizontalLayout);
            // The button row starts at the button background width, cannot shrink below it, and
            // can widen up to the maximum footer width.
            buttonLayout.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonLayout.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonLayout.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseFixedSize;
            buttonLayout.LayoutParam.ItemGap = 2;
            buttonLayout.LayoutParam.Padding.Top = 4;
            InfoAndButtonLayout.Add(buttonLayout);

            // Button: Select All
            selectButton = new ButtonBasicText("C_ButtonBasicText_01");
            selectButton.UnitSizeWidth = MCOSDDefines.FOOT_BUTTON_WIDTH;
            selectButton.UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT;
            selectButton.Text = TextResources.TextResources.Resources.COM_SID_SELECT_ALL;
            selectButton.Name = "EditModeView_SelectAll";
            selectButton.Focusable = true;
            // All three buttons share the same key, execute and focus handlers and are told apart
            // by Name, so these Name strings must match the ones checked in the handlers and in
            // the enable and disable events.
            selectButton.KeyEvent += onKeyEvent;
            // Execute is hooked only when touch or pointer input is supported; DestroyView checks
            // the same condition so that detaching matches attaching.
            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                selectButton.Execute += EditButton_Execute;
            }
            selectButton.FocusGained += button_FocusGained;
            buttonLayout.Add(selectButton);

            //Button : Relay
            String oprationButtonText = TextResources.TextResources.Resources.COM_SID_PLAY;
            if (editType == TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT)
            {
                oprationButtonText = TextResources.TextResources.Resources.COM_SID_PLAY;
            }
            else if (editType == TextResources.TextResources.Resources.COM_SID_DELETE)
            {
                oprationButtonText = TextResources.TextResources.Resources.COM_SID_DELETE;
            }
            else if (editType == TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE ||
                 editType == TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE ||
                 editType == TextResources.TextResources.Resources.TV_SID_CHI_HLS_SEND_TO_ART_GALLERY)
            {
                MCLogger.E(". edit mode, send to usb, or artapp send");
                oprationButtonText = TextResources.TextResources.Resources.COM_SID_SEND;
            }

            oprationBtn = new ButtonBasicText("C_ButtonBasicText_01");
            oprationBtn.Text = oprationButtonText;
            oprationBtn.UnitSizeWidth = MCOSDDefines.FOOT_BUTTON_WIDTH;
            oprationBtn.UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT;
            oprationBtn.Name = "EditModeView_Operation";
            oprationBtn.Focusable = true;
            oprationBtn.KeyEvent += onKeyEvent;
            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                oprationBtn.Execute += EditButton_Execute;
            }
            oprationBtn.FocusGained += button_FocusGained;
            buttonLayout.Add(oprationBtn);
            // The operation button starts disabled until a count update with at least one selected
            // item enables it.
            oprationBtn.Disabled = true;

            cancelBtn = new ButtonBasicText("C_ButtonBasicText_01");
            cancelBtn.Text = TextResources.TextResources.Resources.COM_SID_CANCEL;
            cancelBtn.UnitSizeWidth = MCOSDDefines.FOOT_BUTTON_WIDTH;
            cancelBtn.UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT;
            cancelBtn.Name = "EditModeView_Cancel";
            cancelBtn.Focusable = true;
            cancelBtn.KeyEvent += onKeyEvent;
            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                cancelBtn.Execute += EditButton_Execute;
            }
            cancelBtn.FocusGained += button_FocusGained;
            buttonLayout.Add(cancelBtn);
            
           MCLogger.E("Edit mode view to Set focus");
        }
        /// <summary>
        /// Touch and pointer path for all three buttons. It clears the guide line first and then
        /// ignores the press while KeyBlock is set (data being requested). The Return-key path in
        /// onKeyEvent calls OnButtonClicked without this check.
        /// </summary>
        private void EditButton_Execute(object sender,Component.ExecuteEventArgs e)
        {
            MCLogger.E("Edit button excute");
            onClearGuideInfro(null);

            if (MCGlobal.GetInstance().KeyBlock)
            {
                MCLogger.E("keyBlock status, being requesting data, return");
                return;
            }
              OnButtonClicked(sender, null);
        }
        /// <summary>
        /// Turns a guide token from the list (DIM, DIM_F, NOCONTENT, RECORDING, REC) into guide
        /// text for the current mode. Any token or mode without a match, including send to art
        /// mode, blanks the line. For example, REC in delete mode gives empty text, since only
        /// RECORDING is matched there.
        /// </summary>
        public void onUpdatGuideMsg(Object o)
        {
            string type = o.ToString();
            string guideText = "";
            MCLogger.E($".... type = {type}");
            if (editType == TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT)
            {
                MCLogger.E($"editType = {editType}");
                if (type.Equals("DIM") || type.Equals("DIM_F"))
                {
                    guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;
                }
                else if (type.Equals("NOCONTENT"))
                {
                    guideText = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND;
                }                
                else
                {
                    guideText = "";
                }
            }
            else if (editType.Equals(TextResources.TextResources.Resources.COM_SID_DELETE))
            {
                MCLogger.E($"editType = {editType}");
                if (type.Equals("DIM") || type.Equals("DIM_F"))
                {
                    guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;
                }else if(type.Equals("RECORDING"))
                {
                    guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;
                }
                else
                {
                    guideText = "";
                }
            }
            else if(editType.Equals(TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE))
            {
                MCLogger.E($"editType = {editType}");
                if (type.Equals("DIM") || type.Equals("DIM_F"))
                {
                    guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;
                }
                else if (type.Equals("RECORDING") || type.Equals("REC"))
                {
                    guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;
                }
                else
                {
                    guideText = "";
                }
            }

            if ((TextBox)null != guideTxtLabel)
            {
                guideTxtLabel.Text = guideText;
            }
        }
        /// <summary>
        /// Guide handler for send to art mode. The payload is a JsonObject with "type" and an
        /// optional caller-written "guideInfor" text. Outside that mode the guide line is left
        /// untouched, and any exception is logged and dropped.
        /// </summary>
        public void onUpdatArtModeGuideMsg(Object obj)
        {
            if(obj == null)
            {
                MCLogger.E($".... null obj, return");
                return;
            }
            string type = "";
            string photoDisableStr = "";
            try
            {
                // A payload that is not a JsonObject leaves type empty, which clears the guide
                // line in art mode.
                if (obj is JsonObject jsonObject)
                {
                    if (jsonObject["type"] != null)
                    {
                        type = jsonObject["type"].ToString();
                    }

                    if (jsonObject["guideInfor"] != null)
                    {
                        photoDisableStr = jsonObject["guideInfor"].ToString();
                    }
                }
                string guideText = "";

                MCLogger.E($".... type = [{type}], photoDisableStr = [{photoDisableStr}]");
                
                if (editType.Equals(TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE))
                {
                    MCLogger.E($"editType = {editType}");
                    if (String.IsNullOrEmpty(type))
                    {
                        guideText = "";
                    }
                    else
                    {
                        if (type.Equals("DIM"))
                        {
                            guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;
                        }
                        else if (type.Equals("DIM_F"))
                        {
                            // DIM_F gets its own message in art mode, while the general guide
                            // handler treats it the same as DIM.
                            guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CBNOV_MOVE_ANOTHER_FOLDER_CANCEL_FIRST;
                        }
                        else if (type.Equals("RECORDING") || type.Equals("REC"))
                        {
                            guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;
                        }
                        else if (type.Equals("NOT_SUPPORTED_ART_RESOLUTION")
                                || (type.Equals("NOT_SUPPORTED_ART_SMALL_RESOLUTION")))
                        {
                            // For resolution and format rejections, the sender supplies the text
                            // itself, so it is shown as given.
                            guideText = photoDisableStr;
                        }
                        else if (type.Equals("NOT_SUPPORTED_ART_FORMAT"))
                        {
                            guideText = photoDisableStr;
                        }
                        else
                        {
                            guideText = "";
                        }
                    }

                    MCLogger.E("Send to Art Mode guideText = " + guideText);
                    if ((TextBox)null != guideTxtLabel)
                    {
                        // Writing a space first means the label's text changes twice, even when
                        // guideText equals the text already shown.
                        guideTxtLabel.Text = " ";
                        guideTxtLabel.Text = guideText;
                    }
                }
            }
            catch (Exception exc)
            {
                MCLogger.E(".... get infor exception : [" + exc.Message + "]");
            }
        }

        /// <summary>
        /// Key handler shared by the three buttons. Back on key-down leaves edit mode through the
        /// router, and Return on key-down acts as a press. Both return true to consume the key;
        /// every other key, and any key-up, returns false so normal focus movement still works.
        /// </summary>
        private bool onKeyEvent(object sender, View.KeyEventArgs e)
        {
            MCLogger.E("key name " + e.Key.KeyPressedName);
            MCLogger.E("Key.State " + e.Key.State);

            if ((e.Key.State == Key.StateType.Down) && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                MCRouter.GetInstance().Back();
                return true;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName.Equals("Return"))
                {
                      OnButtonClicked(sender, null);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ExitEdit from elsewhere leaves edit mode the same way as the Back key, through the
        /// router.
        /// </summary>
        private void onExit(Object o)
        {
            MCLogger.E(" to exit edit status");
            MCRouter.GetInstance().Back();
        }

        /// <summary>
        /// Raises the focused button and speaks its label followed by the localized "button" word.
        /// The cancel button alone may add the mode and no-content message, and only on its first
        /// focus before any data-ready event.
        /// </summary>
        private void button_FocusGained(object sender, EventArgs e)
        {
            ButtonBasicText btn = sender as ButtonBasicText;
            if (null == btn)
            {
                MCLogger.E("button is null, return");
                return;
            }

            MCLogger.E("button = " + btn.Text);
            if (btn.Name.Equals("EditModeView_SelectAll"))
            {
                selectButton.RaiseToTop();
                voiceText = btn.Text + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
            } 
            else if (btn.Name.Equals("EditModeView_Operation"))
            {
                oprationBtn.RaiseToTop();
                voiceText = btn.Text + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
            }
            else if (btn.Name.Equals("EditModeView_Cancel"))
            {
                cancelBtn.RaiseToTop();
                if (firstEnter)
                {
                    firstEnter = false;
                    MCLogger.E("button_FocusGained filterIndex " + filterIndex.ToString());
                    MCLogger.E("button_FocusGained filter " + filter);
                    // Same filter rule as onEditDataReady: the "All" filter gets the plain
                    // no-content message, any other filter the filter hint.
                    if (filter.Equals(TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION))
                    {
                        noContent = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND;
                    }
                    else
                    {
                        noContent = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_SELECT_DIFFERENT_FILTER;
                    }
                    editInfor = typeText + ", " + noContent + ", ";
                    voiceText = editInfor + "," + btn.Text + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
                    MCLogger.I($"button_FocusGained voiceText: {voiceText}");
                }
                else
                {
                    voiceText = btn.Text + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
                    MCLogger.I($"not first focus in button, voiceText: {voiceText}");
                }
            }
            
            MCLogger.I($"button_FocusGained voiceText: {voiceText}");
            // Speaks on every focus change, so moving across the three buttons announces each one
            // in turn.
            MCTts.Play(voiceText);
        }
        
        /// <summary>
        /// Broadcasts the select or deselect request; the list does the selecting and reports back
        /// through EditUpdateSelectedNum, which may relabel the button again.
        /// </summary>
        private void selectAllItem(bool flag)
        {
            MCLogger.E("trigger select all:" + flag);
            EventMediator.Trigger("SelectAll", flag);
        }

        /// <summary>
        /// Resets select all to its initial state and broadcasts a deselect. Nothing happens if the
        /// button was never built or is currently disabled.
        /// </summary>
        private void onReturnToDeselectStaus(object obj)
        {
            MCLogger.E("...... selectAllFlag = " + selectAllFlag);
            if ((ButtonBasicText)null == selectButton)
            {
                return;
            }

            if (selectButton.Disabled)
            {
                MCLogger.E("SelectAll button is disabled, return");
                return;
            }

            //to avoid select all button's text is change to select all wrongly when select status is in turning,
            //e.g. when select all operating(from selection a page to b page), click back button in top bar before the selectItemCount dlg is udpated.
            selectAllFlag = true;
            selectButton.Text = TextResources.TextResources.Resources.COM_SID_SELECT_ALL;

            selectAllItem(false);
        }

        /// <summary>
        /// Single action path for all three buttons, reached from Return in onKeyEvent and from
        /// Execute. It branches on Name, returns early when the pressed button is disabled, and
        /// never reads its event-args argument.
        /// </summary>
        private void OnButtonClicked(object sender, CommandEventArgs e)
        {
            ButtonBase btn = sender as ButtonBase;
            if (null == btn)
            {
                MCLogger.E("button is null, return");
                return;
            }

            MCLogger.E("button.Name =" + btn.Name);
            MCLogger.E($"editType = {editType}");
            if (btn.Name == "EditModeView_SelectAll")
            {
                if (selectButton.Disabled)
                {
                    MCLogger.E("SelectAll button is disabled, return");
                    return;
                }
                // The label flips immediately on press. When the list's count update arrives,
                // onUpdateSelectedNum sets label and flag again from the real counts.
                if (selectAllFlag)
                {
                    selectAllFlag = false;
                    selectButton.Text = TextResources.TextResources.Resources.COM_SID_DESELECT_ALL;
                    selectAllItem(true);
                }
                else
                {
                    selectAllFlag = true;
                    selectButton.Text = TextResources.TextResources.Resources.COM_SID_SELECT_ALL;
                    selectAllItem(false);
                }
            }
            else if (btn.Name == "EditModeView_Operation")
            {
                if (oprationBtn.Disabled)
                {
                    MCLogger.E("Opration button is disabled, return");
                    return;
                }

                // Play-selected leaves edit mode first and then asks for the selected items to be
                // played.
                if (editType == TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT)
                {
                    MCLogger.E("to exit edit mode view");
                    MCRouter.GetInstance().Back();

                    MCLogger.E("to play selected items");
                    EventMediator.Trigger("PlaySelected", null);
                }
                else if (editType == TextResources.TextResources.Resources.COM_SID_DELETE)
                {
                    MCRouter.GetInstance().Back();
                    var popupData = new JsonObject();
                    popupData["msgBoxType"] = (int)MCCommonDefine.PopupType.MessageBox_DeleteEdit;
                    popupData["delType"] = (int)MCCommonDefine.DeleteType.DELETE_TYPE_MULTIPLE;
                    PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popupData, null);
                }
                else if (editType == TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE)
                {
                    JsonObject popupData = new JsonObject();
                    popupData["selectItemcount"] = selectCount; 
                    popupData["selectTotalSize"] = size;
                    PopupController.ShowPopup(MCCommonDefine.PopupType.SendToUSBDevicePopup, null, popupData, null);
                }
                else if(editType == TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE)
                {

                    // Megabytes are used only for the log; integer division truncates, so
                    // 5,242,880 bytes gives 5 and 1,572,864 gives 1.
                    UInt64 fileSize = (UInt64)size / (1024 * 1024);
                    MCLogger.E($"...... select file size = [{size} B]. fileSize = [{fileSize}] MB]");
                    // The memory check takes the full byte size. If it fails, a message box is
                    // shown and edit mode stays open.
                    bool systemAvailable = MCThumbStorageUtil.IsAvailableMemory((UInt64)size);
                    MCLogger.E($"...... systemAvailable = [{systemAvailable}].");
                    if (!systemAvailable)
                    {
                        MCLogger.E(" can not copy, because the system size is not enough");
                        JsonObject popupData = new JsonObject();
                        popupData["msgBoxType"] = (int)MCCommonDefine.PopupType.MessageBox_NoSystemSize;
                        PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popupData, null);
                        return;
                    }
                    MCLogger.E($"select count : [{selectCount}].");
                    if (MCUtility.GetInstance().IsAOTSendToArt)
                    {
                        // The limit applies only when the AOT art send flag is set; selecting
                        // exactly ART_GALLERY_NUM items is still allowed, since the test is
                        // strictly greater.
                        if(selectCount > MCOSDDefines.ART_GALLERY_NUM)
                        {
                            MCLogger.E("select count > 30");
                            JsonObject popupData = new JsonObject();
                            popupData["msgBoxType"] = (int)MCCommonDefine.PopupType.MessageBox_ArtNotSelectMore;
                            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popupData, null);
                            return;
                        }
                    }

                    MCLogger.E("enter art app send progress  popup");
                    // The art send is started through the same SendToUSB event as a USB send, with
                    // editType as the payload.
                    EventMediator.Trigger("SendToUSB", editType);
                }
            }
            else if (btn.Name == "EditModeView_Cancel")
            {
                if (cancelBtn.Disabled)
                {
                    MCLogger.E("cancelBtn button is disabled, return");
                    return;
                }
                MCRouter.GetInstance().Back();
            }

        }

        /// <summary>
        /// Shows the footer row built by createButton, so RenderView must have run before this.
        /// </summary>
        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E("ShowView!");
            
            InfoAndButtonLayout.Show();
        }

        /// <summary>
        /// The component's conversion to bool serves as the presence check. The argument goes
        /// straight into Disabled, so true disables; onSetButtonEnable passes false to enable.
        /// </summary>
        private void setSelectAllEnable(Boolean enble)
        {
            if (selectButton)
            {
                selectButton.Disabled = enble;
            }
        }

        private void setOprationEnable(Boolean enble)
        {
            if (oprationBtn)
            {
                oprationBtn.Disabled = enble;
            }
            
        }
        private void setCancelEnable(Boolean enble)
        {
            if(cancelBtn)
            {
                cancelBtn.Disabled = enble;
            }
        }

        /// <summary>
        /// Hides only the button row; the guide and count lines stay as they are.
        /// </summary>
        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E("HideView!");
            buttonLayout.Hide();
        }

        /// <summary>
        /// Tears edit mode down. Unsubscribing comes first, so list events stop reaching this view
        /// before its widgets are disposed. Each button's handlers are detached before the button
        /// is disposed, and the inner info column before the outer row. It then restores the normal
        /// footer, the smart view tab or folder path view, and finally broadcasts
        /// ExitMultiSelection.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            

            EventMediator.Remove("EditUpdateSelectedNum", onUpdateSelectedNum);
            EventMediator.Remove("EditSetButtonEnable", onSetButtonEnable);
            EventMediator.Remove("EditSetButtonDisable", onSetButtonDisable);
            EventMediator.Remove("EditUpdateGuideMsg", onUpdatGuideMsg);
            EventMediator.Remove("ClearGuideInfor", onClearGuideInfro);
            EventMediator.Remove("ExitEdit", onExit);
            EventMediator.Remove("EditDataReady", onEditDataReady);
            EventMediator.Remove("EditUpdateArtModePhotoGuideMsg", onUpdatArtModeGuideMsg);

            EventMediator.Remove("EditUpdateToDeselectAllStatus", onReturnToDeselectStaus);

            //destory text view
            MCUtility.GetInstance().ComponentDispose(guideTxtLabel);
            MCUtility.GetInstance().ComponentDispose(selectedCountTxtLbl);
            

            // destory button
            if (selectButton != null)
            {
                selectButton.KeyEvent -= onKeyEvent;
                if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    selectButton.Execute -= EditButton_Execute;
                }
                selectButton.FocusGained -= button_FocusGained;
                MCUtility.GetInstance().ComponentDispose(selectButton);
            }

            if (oprationBtn != null)
            {
                oprationBtn.KeyEvent -= onKeyEvent;
                if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    oprationBtn.Execute -= EditButton_Execute;
                }
                oprationBtn.FocusGained -= button_FocusGained;
                MCUtility.GetInstance().ComponentDispose(oprationBtn);
            }

            if (cancelBtn != null)
            {
                cancelBtn.KeyEvent -= onKeyEvent;
                if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    cancelBtn.Execute -= EditButton_Execute;
                }
                cancelBtn.FocusGained -= button_FocusGained;
                MCUtility.GetInstance().ComponentDispose(cancelBtn);
                
            }
            MCUtility.GetInstance().ComponentDispose(inforLayout);
            MCUtility.GetInstance().ComponentDispose(InfoAndButtonLayout);

            // Creates a foot view if the main view has none; otherwise re-adds the existing one.
            if(MCGlobal.GetInstance().MainViewInstance.GetFootView() == null)
            {
                MCGlobal.GetInstance().MainViewInstance.CreateFootView();
            }
            else
            {
                MCGlobal.GetInstance().MainViewInstance.GetFootView()?.AddView();
            }
            // Smart view devices get their tab view back; all other devices get the folder path
            // view.
            if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                MCGlobal.GetInstance().MainViewInstance.GetSmartView()?.AddTabView();
            }
            else
            {
                MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.AddView();
            }
            EventMediator.Trigger("ExitMultiSelection", null);

            MCLogger.E(" edit destroy end");
        }

        /// <summary>
        /// Only logs the name of the changed property.
        /// </summary>
        private void Update(object sender, PropertyChangedEventArgs e)
        {
           MCLogger.E("Update, e.PropertyName = " + e.PropertyName);
        }

        /// <summary>
        /// Returns focus to the widget stored in the current view info through the SAF focus
        /// manager; if either is null, focus is left as it is.
        /// </summary>
        public void ResumeView(ViewInfo viewInfo = null)
        {
            MCLogger.E("ResumeView");


            if (viewInfo != null && viewInfo.currentViewInfo != null)
            {
                MCLogger.E("focusid:" + viewInfo.currentViewInfo.focusWidgetID);

                FluxView element = viewInfo.currentViewInfo.FocusWidget;

                if (element != null)
                {
                    SAFFocusMgr.GetInstance().SetFocus(element);
                }
            }

        }
        /// <summary>
        /// Pausing and hiding have no work to do here; the footer stays as built.
        /// </summary>
        public void PauseView(ViewInfo viewInfo = null) { }

        public void Hide(ViewInfo viewInfo = null) { }
    }
}
