/*
 * Shows one modal message box at a time for the content browser and turns its button presses into
 * app actions. CreateMsgBox dims the screen, stores the box type, the widget to refocus, the JSON
 * parameter and the item object, then fills a MessageBoxParam for that type and shows it. Clicks,
 * focus changes and the Back key arrive through handlers attached to the shown box, and a
 * 60-second inactivity timer closes it. Every way out goes through HideView, which restores focus,
 * removes the dim, stops the timer and detaches the handlers. The box type stored at creation is
 * what later picks the action for a click.
 */
using System;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using static Tizen.TV.Service.MyContents.MCCommonDefine;
using static TextResources.TextResources;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.MyContents;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Used through the static Instance, which holds the one box state that all handlers read and
    /// reset.
    /// </summary>
    public class MCMessageBoxEx
    {
        /// <summary>
        /// Built when the class is first used, so the "HidePopup" subscription made by the
        /// constructor exists from then on.
        /// </summary>
        private static MCMessageBoxEx MsgBoxinstance = new MCMessageBoxEx();

        /// <summary>
        /// Auto-close timer; StartTimer replaces it and StopTimer disposes it and sets it back to
        /// null.
        /// </summary>
        private Timer timer = null!;
        /// <summary>
        /// Type of the box now shown, or eMsgBoxTypeNone once HideView has run; HideView uses None
        /// to skip the focus restore on a repeated call.
        /// </summary>
        private MCCommonDefine.MsgBoxType msgBoxType = MsgBoxType.eMsgBoxTypeNone;

        /// <summary>
        /// The live box widget; it stays null while no box is shown, and HideView detaches the
        /// handlers from it before dropping it.
        /// </summary>
        private MCMessageBox safMsgBox = null;

        /// <summary>
        /// Widget that gets focus back when the box closes, as passed by the caller of
        /// CreateMsgBox.
        /// </summary>
        private FluxView lastFocusWgt = null;

        /// <summary>
        /// Caller's JSON options; the delete case reads "delType" from it after a click.
        /// </summary>
        private JsonObject? param = null;

        /// <summary>
        /// Caller's item object, passed on to install popups or read as an app id string after a
        /// click.
        /// </summary>
        private object? dataBase = null;

        /// <summary>
        /// Snapshot of the box state taken at click time, so the action can run after HideView has
        /// reset msgBoxType.
        /// </summary>
        public struct MsgBoxEvent
        {
            public MsgBoxType msgBoxType;
            public int buttonIndex;
            public JsonObject? param;
            public object? itemBase;

        }


        /// <summary>
        /// Every construction subscribes onHideMessageBox to "HidePopup", so each extra instance
        /// would add another subscription.
        /// </summary>
        public MCMessageBoxEx()
        {
            MCLogger.E(" constructor");
            EventMediator.On("HidePopup", onHideMessageBox);
        }

        /// <summary>
        /// Returns the single static instance; each call gives the same object.
        /// </summary>
        public static MCMessageBoxEx Instance
        {
            get
            {
                return MsgBoxinstance;
            }
        }

        //create message box
        public void CreateMsgBox(MsgBoxType msgBoxType, FluxView? lastFocusWidget, JsonObject? jsonParam = null, object? itemBase = null)
        {
            // The dim layer is drawn before the box is built, and HideView's DestroyDim removes
            // it; the fields set next are the state that click and close handling later read.
            MCLogger.Log("msgBoxType " + msgBoxType.ToString());
            MCDimView.Instance.RenderDim(DimType.eDimPopup);

            this.msgBoxType = msgBoxType;

            lastFocusWgt = lastFocusWidget;

            param = jsonParam;
            dataBase = itemBase;

            // Each case sets the style, the text and defaultfocus, the zero-based index of the
            // button that first gets focus; button1Text is index 0 and button2Text is index 1.
            MCMessageBox.MessageBoxParam paras = new MCMessageBox.MessageBoxParam();
            switch (msgBoxType)
            {
                case MsgBoxType.eMsgBoxTypeExitMycontent:
                    paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                    paras.contentText = Resources.COM_TV_SID_DO_YOU_WANT_TO_EXIT;
                    paras.button1Text = Resources.COM_SID_EXIT;
                    paras.button2Text = Resources.COM_SID_CANCEL;
                    // Focus starts on Cancel (index 1), so pressing OK at once does not exit.
                    paras.defaultfocus = 1;
                    break;
                case MsgBoxType.eMsgBoxTypeSortbyWithChannel:
                    paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                    paras.contentText = Resources.TV_SID_SORT_BY_CH_NAME_FILTER_CAHNGE_FILTER_;
                    paras.button1Text = Resources.COM_SID_OK;
                    paras.defaultfocus = 0;
                    break;

                case MsgBoxType.eMsgBoxTypeFilterbyNotRecord:
                    paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                    paras.contentText = Resources.TV_SID_ONLY_DELETE_RECORED_CONTINUE_DELETE;
                    paras.button1Text = Resources.COM_MIS_BUTTON_CONTINUE_P;
                    paras.button2Text = Resources.COM_SID_CANCEL;
                    paras.defaultfocus = 1;
                    break;

                case MsgBoxType.eMsgBoxTypeFilterbyRecord:
                    paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                    paras.contentText = Resources.TV_SID_MY_CONTENT_NOT_SENT_CONTETN_TV_USB_FILTER_BY_OPTION;
                    paras.button1Text = Resources.COM_SID_OK;
                    paras.defaultfocus = 0;
                    break;

                case MsgBoxType.eMsgBoxTypeFilterbyNotPhoto:
                    paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                    paras.contentText = Resources.TV_SID_MYCONTENT_CBSEP_ONLY_PHOTO_CAN_SENT_ART_MODE_FILTER;
                    paras.button1Text = Resources.COM_SID_OK;
                    paras.defaultfocus = 0;
                    break;

                case MsgBoxType.eMsgBoxTypeDelSelectedItems:
                    paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                    paras.contentText = Resources.TV_SID_DELETE_SELECTED_ITEMS_QUES;
                    paras.button1Text = Resources.COM_SID_DELETE;
                    paras.button2Text = Resources.COM_SID_CANCEL;
                    paras.defaultfocus = 1;
                    break;

                case MsgBoxType.eMsgBoxTypeSendArtGalleryExceedCnt:
                    paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                    paras.contentText = Resources.TV_SID_CHI_HLS_CEFEB_UPLOAD_A_MAXIMUM_OF_30_IMAGES_AT_A_TIME;
                    paras.button1Text = Resources.COM_SID_OK;
                    paras.defaultfocus = 0;
                    MCLogger.E("paras.contentText  = [" + paras.contentText + "]");
                    break;

                case MsgBoxType.eMsgBoxTypeCannotCopyToArt:
                    paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                    paras.title = Resources.TV_SID_FRAME_INSUFFICIENT_SPACE;
                    // The "{0}" placeholder is replaced with three resource strings joined by ">";
                    // if the template resource is null, the ?. leaves contentText null.
                    paras.contentText = Resources.TV_SID_MYCONTENT_CBSEP_INSUFFICIENT_STORAGE_SPACE_AVAIL_PATH?.Replace("{0}", Resources.COM_MAPP_SID_FRAMETV_ART_MODE + ">" + Resources.TV_SID_AMBIENT_MY_ALBUM + ">" + Resources.COM_MAPP_SID_MY_PHOTOS);
                    paras.button1Text = Resources.TV_SID_MYCONTENT_CBSEP_GO_TO_MY_PHOTOS;
                    paras.button2Text = Resources.COM_SID_CANCEL;
                    paras.defaultfocus = 1;
                    MCLogger.E("paras.contentText  = [" + paras.contentText + "]");
                    break;

                case MsgBoxType.eMsgBoxTypeStorageIsNotEnough:
                    paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                    paras.title = Resources.TV_SID_FRAME_INSUFFICIENT_SPACE;
                    paras.contentText = Resources.TV_SID_MYCONTENT_CBNOV_ARTEMODE_STORAGE_REACHED_NOT_SELECT_FILES;
                    paras.button1Text = Resources.COM_SID_OK;
                    paras.defaultfocus = 0;
                    MCLogger.E("storage is not enough contentText  = [" + paras.contentText + "]");
                    break;

                case MsgBoxType.eMsgBoxTypePlayUhdItem:
                    paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                    paras.contentText = Resources.TV_SID_FILE_NOT_SUPPORTE_UHD_2014_2016;
                    paras.button1Text = Resources.COM_SID_OK;
                    paras.defaultfocus = 0;
                    break;

                case MsgBoxType.eMsgBoxTypeNoContent:
                    {
                        // The title check reads paras.title before any line in this case sets it,
                        // so the text depends on what the new MessageBoxParam already holds;
                        // otherwise the "not available without content" text is used.
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                        //if title is set, consider this to be a send to art mode scenario
                        if (!String.IsNullOrEmpty(paras.title) && paras.title.Equals(Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE))
                        {
                            paras.contentText = Resources.TV_SID_MYCONTENT_CBSEP_NO_FILE_SUPPROTED_ART_MODE;
                            MCLogger.E("... message box, content text = [" + paras.contentText + "]");
                        }
                        else
                            paras.contentText = Resources.TV_SID_FEATURE_NOT_AVAILABLE_WITHOUT_CONTENT;
                        paras.button1Text = Resources.COM_SID_OK;
                        paras.defaultfocus = 0;
                        break;
                    }

                case MsgBoxType.eMsgBoxTypeUSBCountLess:
                    paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                    paras.contentText = Resources.TV_SID_TWO_USB_STORAGE_FEATURE_CONNECT_DIRVE;
                    paras.button1Text = Resources.COM_SID_OK;
                    paras.defaultfocus = 0;
                    break;

                case MsgBoxType.eMsgBoxTypeMycontentVersion:
                    paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                    paras.contentText = "5.24.11291";
                    paras.button1Text = Resources.COM_SID_OK;
                    paras.defaultfocus = 0;
                    break;

                case MsgBoxType.eMsgBoxTypeRemotePC:
                    paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                    paras.contentText = Resources.COM_SID_REMOTE_MOUSE_NOT_SUPPORTED_REMOTE_CONTORL_KEYBOARD;
                    paras.button1Text = Resources.COM_SID_OK;
                    paras.defaultfocus = 0;
                    break;

                case MsgBoxType.eMsgBoxTypeInstallApkItem:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                        paras.contentText = Resources.TV_SID_CHI_HOME_CCMAY_PROMIT_POPUP_QUAVILOR_NOT_GUARANTEE_ALLOW;
                        paras.button1Text = Resources.COM_SID_ALLOW;
                        paras.button2Text = Resources.TV_SID_CHI_HOME_CCJUL_DISALBE;
                        // itemObj hands the item to the box itself, while dataBase keeps it for
                        // the click action.
                        paras.itemObj = itemBase;
                        paras.defaultfocus = 1;
                        break;
                    }

                case MsgBoxType.eMsgBoxTypeOobeSettingNotificatin:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                        paras.contentText = Resources.TV_SID_CHI_HOME_CCJUL_CANT_OPEN_TYPE_FILE_OOBE_SETTING;
                        paras.button1Text = Resources.TV_SID_CHI_HOME_CCJUL_GO_TO_OOBE;
                        paras.button2Text = Resources.COM_SID_CANCEL;
                        paras.itemObj = itemBase;
                        paras.defaultfocus = 1;
                        break;
                    }

                case MsgBoxType.eMsgBoxTypeWpsInstallNotification:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                        // Same placeholder replacement as above; a null template gives null
                        // content, which PlayVoiceGuide then skips.
                        string contentStr = Resources.TV_SID_CHI_HOME_CCJUL_CANT_OPEN_TYPE_FILE_INSTALL_APP_STORE?.Replace("{0}", "WPS TV版");
                        MCLogger.Log("content ... : " + contentStr);
                        paras.contentText = contentStr;
                        paras.button1Text = Resources.TV_SID_CHI_HOME_CCJUL_GO_TO_INSTALL;
                        paras.button2Text = Resources.COM_SID_CANCEL;
                        paras.itemObj = itemBase;
                        paras.defaultfocus = 1;
                        break;
                    }

                case MsgBoxType.eMsgBoxTypeNetworkException:
                    {
                        MCLogger.Log("network exception, showing popup");
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                        string contentStr = Resources.TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION;
                        MCLogger.Log("content ... : " + contentStr);
                        paras.contentText = contentStr;
                        paras.button1Text = Resources.COM_TV_SID_TROUBLESHOOT;
                        paras.button2Text = Resources.COM_SID_CANCEL;
                        paras.defaultfocus = 0;
                        break;
                    }

                case MsgBoxType.eMsgBoxTypeAppExistInDangbei:
                    {
                        MCLogger.Log("app exist in dangbei, go to install it?");
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                        string contentStr = Resources.TV_SID_CHI_HOME_CCSEP_EXISTS_APP_STORE_INSTALL_IT;
                        MCLogger.Log("content ... : " + contentStr);
                        paras.contentText = contentStr;
                        paras.button1Text = Resources.TV_SID_CHI_HOME_CCJUL_GO_TO_INSTALL;
                        paras.button2Text = Resources.COM_SID_CANCEL;
                        paras.itemObj = itemBase;
                        paras.defaultfocus = 0;
                        break;
                    }

                case MsgBoxType.eMsgBoxTypeInstallConfirm:
                    {
                        MCLogger.Log("eMsgBoxTypeInstallConfirm");
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                        // This case sets no defaultfocus, so the focused button is whatever the
                        // new MessageBoxParam starts with.
                        paras.contentText = Resources.COM_SID_MIX_NOT_INSTALLED_INSTALL_NOW?.Replace("{0}", Resources.COM_SID_APP_CEAUG_OFFICE_VIEWER);
                        paras.button1Text = Resources.COM_SID_INSTALL;
                        paras.button2Text = Resources.COM_SID_CANCEL;
                        break;
                    }

                // Unknown types still show a one-button box with placeholder text, so the caller
                // always gets a box that can be closed.
                default:
                    {
                        MCLogger.Log("There is no such MsgBoxType: " + msgBoxType.ToString());
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                        paras.title = "Default";
                        paras.contentText = "Default";
                        paras.button1Text = Resources.COM_SID_OK;
                        paras.defaultfocus = 0;
                        break;
                    }
            }
            // boxType is set after the switch so every case, including default, carries it to the
            // box and to PlayVoiceGuide.
            paras.boxType = msgBoxType;

            //hide toast, before render of message box
            MCLogger.Log("hide toast before show popup");
            // Any toast is hidden first so it does not appear over the new box.
            MCToastPopupView.Instance.HideView();

            // The box is shown only after every field of paras is filled.
            CreateSAFMsgBox(paras);
        }

        private void CreateSAFMsgBox(MCMessageBox.MessageBoxParam paras)
        {
            MCLogger.Log("");
            if (paras == null)
            {
                MCLogger.Log("null params");
                return;
            }
            // safMsgBox is replaced without hiding an earlier one; HideView only detaches the box
            // held at the time it runs.
            safMsgBox = new MCMessageBox(paras);
            safMsgBox.ShowView();

            // Key events come from the background layout and button events from the popup;
            // HideView removes both handlers.
            safMsgBox.bgLayout.KeyEvent += OnKeyPressed;
            safMsgBox.msgBoxPopup.ButtonEvent += OnStateChangeEvent;
            // Sets the focused button from defaultfocus; PlayVoiceGuide then reads the text of
            // this same index.
            safMsgBox.msgBoxPopup.FocusedButtonIndex = paras.defaultfocus;

            PlayVoiceGuide(paras);
            // Starts the 60-second auto-close; focus changes later restart it.
            StartTimer();
        }


        /// <summary>
        /// Sends button events from the popup: a focus change speaks the button and resets the
        /// timer, and a click runs the action; events from a sender that is not a PopupBase are
        /// logged and dropped.
        /// </summary>
        private void OnStateChangeEvent(object? sender, PopupBase.ButtonEventArgs e)
        {
            PopupBase s = sender as PopupBase;
            if (null == s)
            {
                MCLogger.Log("source is null");
                return;
            }

            if (e.EventType == PopupBase.EventTypes.FocusChanged)
            {
                OnMessageBoxFocusChangeCmd(sender, e.ButtonIndex);
            }
            else if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                MCLogger.Log("focus index : " + s.FocusedButtonIndex.ToString());
                MCLogger.Log("ButtonClicked index : " + e.ButtonIndex.ToString());
                // The clicked index from the event is used, not the focused index logged above.
                ExeMsgBoxCmd(sender, e.ButtonIndex);
            }
        }


        /// <summary>
        /// Copies the state into a MsgBoxEvent before HideView, because HideView sets msgBoxType to
        /// None; without this order every action switch would see None and do nothing.
        /// </summary>
        private void ExeMsgBoxCmd(object? sender, int buttonIndex)
        {
            MCLogger.Log("ExeMsgBoxCmd clickedBtnIndex = " + buttonIndex.ToString());
            // All four fields are assigned before use, as a struct local needs for definite
            // assignment.
            MsgBoxEvent e;
            e.buttonIndex = buttonIndex;
            e.msgBoxType = msgBoxType;
            e.param = param;
            e.itemBase = dataBase;

            // The box is closed and focus restored before the action runs, so a popup or page
            // opened by the action is not dimmed or hidden by this close.
            HideView();
            OnMsgBoxButtonClicked(e);
        }

        /// <summary>
        /// Index 0 is the first button (OK, Exit, Delete, Allow, Install and so on); index 1 is the
        /// second, mostly Cancel. Types with no case for the pressed index do nothing beyond the
        /// close that has already happened.
        /// </summary>
        private void OnMsgBoxButtonClicked(MsgBoxEvent msgBoxEvent)
        {
            MCLogger.E($"msgBoxType = [{msgBoxEvent.msgBoxType}], msgBoxEvent.buttonIndex = [{msgBoxEvent.buttonIndex}]");
            if (msgBoxEvent.buttonIndex == 0)
            {
                switch (msgBoxEvent.msgBoxType)
                {
                    case MsgBoxType.eMsgBoxTypeExitMycontent:
                        {
                            EventMediator.Trigger("ExitMycontentsProcess", null);
                            break;
                        }

                    case MsgBoxType.eMsgBoxTypeFilterbyNotRecord:
                        {
                            // The footer and folder path views are removed before the filter
                            // change and page switch; the ?. skips a view that is not there.
                            MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView();
                            MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.RemoveView();

                            // The number 4 is passed as the event argument to "FilterChange"
                            // listeners.
                            EventMediator.Trigger("FilterChange", 4);

                            // The first navigation replaces the history entry and destroys the
                            // current view, showing the record content page.
                            ViewInfo viewInfo = new ViewInfo();
                            viewInfo.navigateViewInfo.ParentView = (Tizen.TV.FLUX.Component.Layout)MCLayoutControl.GetRootParent();
                            viewInfo.navigateViewInfo.IsReplaceHistory = true;
                            viewInfo.navigateViewInfo.IsDestroyView = true; // Call DestroyView() of the current view before navigation
                            MCRouter.GetInstance().Navigate(nameof(MCRecordContentView), viewInfo);

                            //select delete mode
                            MCLogger.E("btnClickedEventForDeleteFilterByNotRecord enter to edit mode");
                            // The same viewInfo is reused, so ParentView and IsDestroyView carry
                            // over; only history, focus target, parameter and view type change,
                            // opening edit mode as a dialog on top with the delete text as its
                            // parameter.
                            viewInfo.navigateViewInfo.IsReplaceHistory = false;	// Create a new history
                            viewInfo.currentViewInfo.focusWidgetID = "Options";
                            viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();
                            viewInfo.navigateViewInfo.Parameter = Resources.COM_SID_DELETE;
                            viewInfo.navigateViewInfo.ViewType = Tizen.TV.Service.Flux.SAF.ViewType.eDialogView;
                            MCRouter.GetInstance().Navigate(nameof(MCEditModeView), viewInfo);

                            break;
                        }

                    case MsgBoxType.eMsgBoxTypeCannotCopyToArt:
                        {
                            // Picks between a deeplink and launching the art app, based on the
                            // IsArtGallerySupport flag.
                            if (MCUtility.GetInstance().IsArtGallerySupport)
                            {
                                MCLogger.E(". to launch art gallery 24");
                                MCUtility.GetInstance().DeeplinkArtGallery();
                            }
                            else
                            {
                                MCLogger.E(". to launch art app");
                                MCUtility.GetInstance().LaunchArtApp("");
                            }
                            break;
                        }

                    case MsgBoxType.eMsgBoxTypeDelSelectedItems:
                        {
                            MCLogger.E("Trigger DELETE_SELECTED");

                            // delType 0 sends "LongPressDelete" before "DeleteSelected"; a missing
                            // key reads as null and skips it, while a value that cannot convert to
                            // int throws.
                            if (msgBoxEvent.param != null && msgBoxEvent.param["delType"] != null && (int)msgBoxEvent.param["delType"] == 0)
                            {
                                EventMediator.Trigger("LongPressDelete", null);
                            }

                            // "DeleteSelected" fires whatever delType is, including when param is
                            // null.
                            EventMediator.Trigger("DeleteSelected", null);

                            //for multi-select case
                            if (msgBoxEvent.param != null && msgBoxEvent.param["delType"] != null && (int)msgBoxEvent.param["delType"] == 1)
                            {
                                MCLogger.E("trigger EXIT_MULTI_SELECTTION");
                                //exit multi-select mode
                                EventMediator.Trigger("ExitMultiSelection", null);
                            }

                            break;
                        }

                    // Allow hands the stored item object to the install popup.
                    case MsgBoxType.eMsgBoxTypeInstallApkItem:
                        {
                            MCLogger.E("install, allow is pressed");
                            PopupController.ShowPopup(PopupType.InstallApkPopup, null, null, msgBoxEvent.itemBase);
                            break;
                        }

                    case MsgBoxType.eMsgBoxTypeOobeSettingNotificatin:
                        {
                            MCLogger.E("to launch oobe");
                            MCUtility.GetInstance().LaunchOobe();
                            break;
                        }

                    case MsgBoxType.eMsgBoxTypeWpsInstallNotification:
                        {
                            MCLogger.E("deeplink to touyingbao wps");
                            MCUtility.GetInstance().LaunchWps();
                            break;
                        }

                    case MsgBoxType.eMsgBoxTypeNetworkException:
                        {
                            MCLogger.E("deep link to smart hub connection test");
                            MCUtility.GetInstance().SendLaunchRequst("org.tizen.smarthub-connection-test");
                            break;
                        }

                    case MsgBoxType.eMsgBoxTypeAppExistInDangbei:
                        {
                            MCLogger.E("deep link to app detain view in dangbei");
                            // An empty or null id leads to no deeplink; a non-string itemBase
                            // makes the direct cast throw.
                            string appID = "";
                            if (msgBoxEvent.itemBase != null)
                            {
                                appID = (string)msgBoxEvent.itemBase;
                                MCLogger.E("appID : [" + appID + "]");
                                if (!String.IsNullOrEmpty(appID))
                                {
                                    MCLogger.E("deeplink to dangbei detail infor");
                                    MCUtility.GetInstance().DeeplinkToDangbeiApkDetail(appID);
                                }
                            }
                            break;
                        }
                    // Install opens the install-process popup with the stored item object.
                    case MsgBoxType.eMsgBoxTypeInstallConfirm:
                        {
                            MCLogger.E("install, allow is pressed");
                            PopupController.ShowPopup(PopupType.InstallProcess, null, null, msgBoxEvent.itemBase);
                            break;
                        }
                }
            }
            else if (msgBoxEvent.buttonIndex == 1)
            {
                // Second-button actions; for most types this is Cancel and needs no work.
                switch (msgBoxEvent.msgBoxType)
                {
                    // Cancel on delete leaves multi-select mode whatever delType is; closing with
                    // Back or the timer does not reach this.
                    case MsgBoxType.eMsgBoxTypeDelSelectedItems:
                        {
                            //for multi-select case
                            //exit multi-select, cause click "cancel" in msg box
                            MCLogger.E("trigger EXIT_MULTI_SELECTTION");
                            //exit multi-select mode
                            EventMediator.Trigger("ExitMultiSelection", null);
                            break;
                        }

                    case MsgBoxType.eMsgBoxTypeInstallApkItem:
                        {
                            MCLogger.E("confirm install popup, disbale is pressed");
                            break;
                        }
                    // Covers second-button presses on all other types, such as Cancel on exit.
                    default:
                        break;
                }
            }
        }

        //public for destroy msgbox
        public void HideView()
        {
            MCLogger.Log("");
            // Focus goes back only while a box is marked active, so a second HideView call does
            // not move focus again; the order with the None reset below matters.
            if (lastFocusWgt != null && msgBoxType != MsgBoxType.eMsgBoxTypeNone)
            {
                SAFFocusMgr.GetInstance().SetFocus(lastFocusWgt);
            }

            // param and dataBase are not cleared here; CreateMsgBox overwrites them next time.
            msgBoxType = MsgBoxType.eMsgBoxTypeNone;
            MCDimView.Instance.DestroyDim();
            StopTimer();

            // Handlers are detached before hiding, so a key or button event during teardown does
            // not reenter HideView or run an action.
            if (safMsgBox != null)
            {
                safMsgBox.bgLayout.KeyEvent -= OnKeyPressed;
                safMsgBox.msgBoxPopup.ButtonEvent -= OnStateChangeEvent;
                safMsgBox.HideView();
                safMsgBox = null;
            }
        }

        /// <summary>
        /// Handler for the "HidePopup" event; it closes the box only while the global HidePopupFlag
        /// is true and ignores the event argument.
        /// </summary>
        private void onHideMessageBox(object o)
        {
            MCLogger.E("hide popup flag = " + MCGlobal.GetInstance().HidePopupFlag.ToString());
            // When the flag is false the event is only logged and the box stays open.
            if (MCGlobal.GetInstance().HidePopupFlag == true)
            {
                MCLogger.Log("to hide message box when focus out");
                MCMessageBoxEx.Instance.HideView();
            }
        }


#region KeyHandle
        /// <summary>
        /// Returning true consumes the key; false lets other keys go on to other handlers.
        /// </summary>
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            // Only the press-down of the Back key closes the box; the key release and all other
            // keys are ignored here.
            if (Key.StateType.Down == e.Key.State && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                MCLogger.Log("Receive return key msgBoxType = [" + msgBoxType + "]!");

                HideView();
                // Back closes without calling OnMsgBoxButtonClicked, so no button action runs, not
                // even the multi-select exit on Cancel.
                return true;
            }
            return false;
        }
#endregion

#region EventHandle
        /// <summary>
        /// Speaks the newly focused button and keeps the auto-close timer tied to user activity.
        /// </summary>
        private void OnMessageBoxFocusChangeCmd(object? sender, int buttonIndex)
        {
            MCLogger.Log("buttonIndex = " + buttonIndex.ToString());
            string voiceGuideStr = "";
            // If the box or popup is gone, the ?. gives null text and only " " plus the button
            // word is spoken.
            voiceGuideStr = safMsgBox?.msgBoxPopup?.GetButtonText(buttonIndex) + " " + Resources.TV_SID_BUTTON;
            MCTts.Play(voiceGuideStr, false);

            // A valid index restarts the full 60 seconds; a negative index stops the timer,
            // leaving the box open until a click, Back or HideView.
            if (buttonIndex >= 0)
            {
                StartTimer();
            }
            else
            {
                StopTimer();
            }
        }

#endregion

        /// <summary>
        /// Builds one spoken string: the title (for the two storage types), the content with line
        /// breaks made spaces, and the name of the default button.
        /// </summary>
        private void PlayVoiceGuide(MCMessageBox.MessageBoxParam? paras)
        {
            if (paras == null)
            {
                MCLogger.Log("null params");
                return;
            }

            MCLogger.Log("paras.defaultfocus : " + paras.defaultfocus.ToString());
            MCLogger.Log("paras.box type : " + paras.boxType.ToString());

            if (safMsgBox != null)
            {
                StringBuilder voiceGuideStr = new StringBuilder();
                // Only these two types set a title, so only they speak it; if either title or
                // content is null, an empty string is spoken.
                if (paras.boxType == MsgBoxType.eMsgBoxTypeStorageIsNotEnough || paras.boxType == MsgBoxType.eMsgBoxTypeCannotCopyToArt)
                {
                    if (paras.title != null && paras.contentText != null)
                    {
                        // Example: title "T", content "A\nB", default button "OK" gives "T,A B,OK
                        // " followed by the button word.
                        voiceGuideStr.Append(paras.title).Append(",").Append(paras.contentText.Replace("\n", " ")).Append(",").Append(safMsgBox.msgBoxPopup.GetButtonText(paras.defaultfocus)).Append(" ").Append(Resources.TV_SID_BUTTON);
                    }
                }
                else
                {
                    if (paras.contentText != null)
                    {
                        voiceGuideStr.Append(paras.contentText.Replace("\n", " ")).Append(",").Append(safMsgBox.msgBoxPopup.GetButtonText(paras.defaultfocus)).Append(" ").Append(Resources.TV_SID_BUTTON);
                    }
                }
                // Played even when the builder is empty, such as when the content is null.
                MCTts.Play(voiceGuideStr.ToString(), false);
                MCLogger.Log("VoiceGuide ~~~ : " + voiceGuideStr.ToString());
            }
        }

        /// <summary>
        /// The default 60000 ms is 60 seconds; it is measured from the last call, since each call
        /// replaces the timer.
        /// </summary>
        private void StartTimer(uint millisecond = 60000)
        {
            // Stopping first keeps at most one timer, so a restart never leaves an older timer to
            // fire.
            StopTimer();
            MCLogger.Log("CreateTimer! ");
            timer = new Tizen.NUI.Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }

        /// <summary>
        /// Can be called when no timer exists; HideView calls it on every close.
        /// </summary>
        private void StopTimer()
        {
            MCLogger.Log("");
            // The Tick handler is removed before Dispose so a disposed timer cannot call
            // TimerTick.
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null!;
            }
        }

        /// <summary>
        /// Fires once after the timeout and closes the box as Back does, with no button action.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            HideView();
            // Returning false tells the NUI timer not to repeat; HideView has already disposed it
            // anyway.
            return false;
        }

    }
}
