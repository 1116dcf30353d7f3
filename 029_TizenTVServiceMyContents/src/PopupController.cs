/*
 * Opens the service's popups. ShowPopup rejects types outside the declared range, hides the toast
 * view and saves the widget that had focus. It then either passes a message box type to
 * MCMessageBoxEx or builds a BasePopupPara and opens a popup view by class name through
 * MCRouter.Navigate. Navigated popups are sized from MCOSDDefines constants, and info popups add a
 * height chosen per content type by GetCustomAreaHeight. The saved focus widget sits in one static
 * field, so each ShowPopup call replaces the one saved by the call before it.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.Flux.SAF;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// all popup controller
    /// </summary>
    public static class PopupController
    {
        /// <summary>
        /// Focus widget saved by the latest ShowPopup call, either the caller's widget or the
        /// focused one. In this class only ShowMessageBox reads it, passing it on to the message
        /// box.
        /// </summary>
        private static FluxView vLastFocusWgt = null;

        /// <summary>
        /// popup init
        /// </summary>
        public static void Init()
        {
        }

        /// <summary>
        /// show popup
        /// </summary>
        /// <param name="type">popup type</param>
        /// <param name="lastFocusWgt">focused wgt</param>
        /// <param name="param">parameters</param>
        /// <param name="model">popup create information object</param>
        /// <summary>Shows the popup for the item (its model), keeping no focus to return to.</summary>
        public static void ShowPopup(MCCommonDefine.PopupType type, object item) => ShowPopup(type, null, null, item);

        /// <summary>
        /// Entry point for every popup. param carries type-specific JSON values such as msgBoxType
        /// or msgContent, and model carries a content item or view model; which of the two a popup
        /// reads depends on its type.
        /// </summary>
        public static void ShowPopup(MCCommonDefine.PopupType type, FluxView lastFocusWgt = null, JsonObject param = null, object model = null)
        {
            MCLogger.E($"type = [{type}]");
            // The range check relies on enum order: a popup type declared outside None and
            // MaxPopupType is dropped here with only a log line.
            if ((type <= MCCommonDefine.PopupType.None) || (type >= MCCommonDefine.PopupType.MaxPopupType))
            {
                MCLogger.E("Error: type not support! ");
                return;
            }
            // The toast is hidden before any type-specific check, so it is also hidden when a
            // popup later returns without opening, such as an info popup with no model.
            MCToastPopupView.Instance.HideView();

            if (lastFocusWgt != null)
            {
                MCLogger.E("lastFocusWgt is not null");

                vLastFocusWgt = lastFocusWgt;
            }
            else
            {
                MCLogger.E("lastFocusWgt is  null");

                // Focus is read before the popup opens, so this is the widget under the popup.
                vLastFocusWgt = SAFFocusMgr.GetInstance().GetFocus();
            }

            MCLogger.E($"vLastFocusWgt = [{vLastFocusWgt}]");

            // Only MessageBox takes its own path; every other valid type, listed or not, goes to
            // ShowNavigatePopup.
            switch (type)
            {
                case MCCommonDefine.PopupType.MessageBox:
                    {
                        ShowMessageBox(param, model);
                        break;
                    }
                case MCCommonDefine.PopupType.InfoPopup:
                case MCCommonDefine.PopupType.DmrInforPopup:
                case MCCommonDefine.PopupType.SelectContentTypePopup:
                case MCCommonDefine.PopupType.SendToUSBDevicePopup:
                case MCCommonDefine.PopupType.SendProgressPopup:
                case MCCommonDefine.PopupType.SendProgressArtModePopup:
                case MCCommonDefine.PopupType.DeleteProgressPopup:
                case MCCommonDefine.PopupType.LongPressOptionPopup:
                case MCCommonDefine.PopupType.MusicplayerErrorPopup:
                case MCCommonDefine.PopupType.InstallApkPopup:
                case MCCommonDefine.PopupType.InstallProcess:
                default:
                    {
                        ShowNavigatePopup(type, param, model);
                        break;
                    }
            }
        }

        /// <summary>
        /// show message box popup
        /// </summary>
        /// <param name="param">popup parameter</param>
        /// <param name="itemBase"></param>
        private static void ShowMessageBox(JsonObject param, object itemBase)
        {
            MCLogger.E("ShowMessageBox");

            // The msgBoxType node is converted to int and then to MsgBoxType, so it must hold an
            // integer number, as the quick key handler's (int) cast provides.
            if (param == null || (param["msgBoxType"] == null))
            {
                MCLogger.E("Error: msgbox type not support!");
                return;
            }
            MCMessageBoxEx.Instance.CreateMsgBox((MCCommonDefine.MsgBoxType)(int)param["msgBoxType"], vLastFocusWgt, param, itemBase);
        }

        /// <summary>
        /// show other navigate popup
        /// </summary>
        /// <param name="type">popup type</param>
        /// <param name="param">parameters</param>
        private static void ShowNavigatePopup(MCCommonDefine.PopupType type, JsonObject param, object model = null)
        {
            MCLogger.E("type = " + type);
            string strClass = "";
            //The param of the navigate in SAF is BasePopupPara
            MCBasePopupView.BasePopupPara popupPara = new MCBasePopupView.BasePopupPara();

            //ViewInfo
            ViewInfo viewInfo = new ViewInfo();

            // Each case sets the view class name and fills Width, Height, Type and Param. What
            // Param holds differs by case: a content model, the JSON param or a view model.
            switch (type)
            {
                case MCCommonDefine.PopupType.InfoPopup:
                    {
                        MCLogger.E($"...... create infor popup");
                        // InfoPopup needs an MCContentBaseModel as model; any other object, or
                        // null, returns without navigating.
                        MCContentBaseModel itemMedia = model as MCContentBaseModel;
                        if (itemMedia == null)
                        {
                            MCLogger.E($"...... null item, return");
                            return;
                        }

                        popupPara.Width = MCOSDDefines.POPUP_BASIC_BOTTOM_W;

                        int customHeight = GetCustomAreaHeight(itemMedia.MediaItemType);

                        MCLogger.E($"...... create infor popup item = [{itemMedia}], customHeight = [{customHeight}]");

                        // Total height is the title and button height plus the content-specific
                        // area. A photo, for example, adds seven item rows plus 2 pixels.
                        popupPara.Height = MCOSDDefines.POPUP_TITLE_BTN_DEFAULT_HEIGHT + customHeight;
                        popupPara.Type = MCCommonDefine.PopupType.InfoPopup;
                        popupPara.Param = itemMedia;

                        strClass = "MCInfoPopupView";
                        break;
                    }
                case MCCommonDefine.PopupType.DmrInforPopup:
                    {
                        MCLogger.E($"...... create dmr infor popup");

                        popupPara.Width = MCOSDDefines.POPUP_INFOR_W;

                        // A DMR info popup is always given the music layout height, whatever param
                        // contains.
                        int customHeight = GetCustomAreaHeight(MCCommonDefine.ContentItemType.eItemMusic);

                        MCLogger.E($"...... create dmr infor popup customHeight = [{customHeight}]");

                        popupPara.Height = MCOSDDefines.POPUP_TITLE_BTN_DEFAULT_HEIGHT + customHeight;
                        popupPara.Type = MCCommonDefine.PopupType.DmrInforPopup;
                        // Unlike InfoPopup, the same MCInfoPopupView receives the JSON param here,
                        // and the view tells the two cases apart by Type.
                        popupPara.Param = param;
                        strClass = "MCInfoPopupView";
                        break;
                    }

                case MCCommonDefine.PopupType.SelectContentTypePopup:
                    {
                        popupPara.Width = MCOSDDefines.POPUP_BASIC_RIGHT_W;
                        popupPara.Height = MCOSDDefines.POPUP_BASIC_RIGHT_H;
                        popupPara.Type = MCCommonDefine.PopupType.SelectContentTypePopup;
                        popupPara.Param = param;
                        strClass = "MCSelectContentTypePopupView";
                        break;
                    }

                case MCCommonDefine.PopupType.SendToUSBDevicePopup:
                    {
                        popupPara.Width = MCOSDDefines.POPUP_LARGE_RIGHT_W;
                        popupPara.Height = MCOSDDefines.POPUP_LARGE_RIGHT_H;
                        popupPara.Type = MCCommonDefine.PopupType.SendToUSBDevicePopup;
                        popupPara.Param = param;
                        strClass = "MCSendToUsbPopupView";
                        break;
                    }
                case MCCommonDefine.PopupType.SendProgressPopup:
                case MCCommonDefine.PopupType.SendProgressArtModePopup:
                    {
                        // those are the same
                        popupPara.Width = MCOSDDefines.POPUP_SEND_PRO_BG_SIZE_X;
                        // Type is copied from the request so the shared sizing code below serves
                        // both progress variants.
                        popupPara.Type = type;
                        // In this case Param receives the model and Model receives the JSON param.
                        popupPara.Param = model;
                        popupPara.Model = param;

                        if (type == MCCommonDefine.PopupType.SendProgressPopup)
                        {
                            strClass = "MCSendProgressBarView";
                        }
                        else
                        {
                            strClass = "MCSendProgressBarArtModeView";
                        }

                        // This check comes after strClass is set but still returns before
                        // navigating, so no progress view opens without a model.
                        if (model == null)
                        {
                            MCLogger.E("null model in send param, return");
                            return;
                        }

                        // A model that is not an MCContentViewModel counts as zero selected. More
                        // than one selected item uses POPUP_SEND_PRO_BG_SIZE_Y, while zero or one
                        // uses POPUP_SEND_PRO_BG_SIZE_2Y.
                        MCContentViewModel vm = model as MCContentViewModel;

                        int selectCount = 0;
                        if (vm != null)
                        {
                            selectCount = vm.GetSelectCount();
                        }

                        MCLogger.E($"send selectCount = [{selectCount}]");

                        //if current copy items count > 1;
                        if (selectCount > 1)
                        {
                            popupPara.Height = MCOSDDefines.POPUP_SEND_PRO_BG_SIZE_Y;
                        }
                        else
                        {
                            popupPara.Height = MCOSDDefines.POPUP_SEND_PRO_BG_SIZE_2Y;
                        }
                        break;
                    }
                case MCCommonDefine.PopupType.DeleteProgressPopup:
                    {
                        popupPara.Width = MCOSDDefines.POPUP_SEND_PRO_BG_SIZE_X;
                        popupPara.Type = MCCommonDefine.PopupType.DeleteProgressPopup;
                        popupPara.Param = model;

                        strClass = "MCDeleteProgressBarView";

                        if (model == null)
                        {
                            MCLogger.E("null model in delete param");
                            return;
                        }

                        // Same height rule as the send progress popup: a count above 1 gets
                        // SIZE_Y, otherwise SIZE_2Y.
                        MCContentViewModel vm = model as MCContentViewModel;
                        int selectCount = 0;
                        if (vm != null)
                        {
                            selectCount = vm.GetSelectCount();
                        }
                        MCLogger.E($" delete selectCount = [{selectCount}]");
                        if (selectCount > 1)
                        {
                            popupPara.Height = MCOSDDefines.POPUP_SEND_PRO_BG_SIZE_Y;
                        }
                        else
                        {
                            popupPara.Height = MCOSDDefines.POPUP_SEND_PRO_BG_SIZE_2Y;
                        }
                        break;
                    }

                case MCCommonDefine.PopupType.LongPressOptionPopup:
                    {
                        // The long press popup sets no size or Type; the raw model is passed as
                        // the navigation parameter further down instead of popupPara.
                        strClass = "MCLongPressView";

                        MCLogger.E("to show long press popup");
                        break;
                    }
                case MCCommonDefine.PopupType.MusicplayerErrorPopup:
                    {
                        popupPara.Width = MCOSDDefines.POPUP_BASIC_BOTTOM_W;
                        // msgContent is read straight from param, so this type needs a non-null
                        // param that contains that key; otherwise ToString is called on null and
                        // throws.
                        string msg = param["msgContent"].ToString();

                        popupPara.Height = MCOSDDefines.POPUP_BASIC_BOTTOM_H;
                        popupPara.Type = MCCommonDefine.PopupType.MusicplayerErrorPopup;
                        popupPara.Param = param;
                        strClass = "MPErrorPopupView";

                        MCLogger.E("to show musicplayer error popup");
                        break;
                    }

                case MCCommonDefine.PopupType.InstallApkPopup:
                    {
                        MCLogger.E("set apk install parameter");
                        popupPara.Width = MCOSDDefines.POPUP_BASIC_BOTTOM_W;
                        // The APK install popup and the install process popup use the same size,
                        // the default title height plus POPUP_INSTALL_APK_CUSTOM_HEIGHT.
                        popupPara.Height = MCOSDDefines.POPUP_TITLE_BTN_DEFAULT_HEIGHT + MCOSDDefines.POPUP_INSTALL_APK_CUSTOM_HEIGHT;
                        popupPara.Type = MCCommonDefine.PopupType.InstallApkPopup;
                        popupPara.Param = model;

                        strClass = "MCInstallApkView";
                        MCLogger.E(" end ");
                        break;
                    }

                case MCCommonDefine.PopupType.InstallProcess:
                    {
                        MCLogger.E("set install process");
                        popupPara.Width = MCOSDDefines.POPUP_BASIC_BOTTOM_W;
                        popupPara.Height = MCOSDDefines.POPUP_TITLE_BTN_DEFAULT_HEIGHT + MCOSDDefines.POPUP_INSTALL_APK_CUSTOM_HEIGHT;
                        popupPara.Type = MCCommonDefine.PopupType.InstallProcess;
                        popupPara.Param = model;
                        strClass = "MCInstallProcessView";
                        MCLogger.E(" end ");
                        break;
                    }
                // Types with no case here keep the empty class name and an unfilled BasePopupPara,
                // and still reach Navigate below.
                default:
                    break;
            }
            // Every navigated popup is created under the shared popup parent as a Popup view type.
            viewInfo.navigateViewInfo.ParentView = MCLayoutControl.GetPopupParent();
            viewInfo.navigateViewInfo.ViewType = ViewType.Popup;
            // Focus is read again at navigation time and recorded as the current view's focus
            // widget. This is kept apart from vLastFocusWgt, which message boxes use.
            viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();

            // IsDestroyView is set for every navigated popup.
            viewInfo.navigateViewInfo.IsDestroyView = true;
            if (type == MCCommonDefine.PopupType.LongPressOptionPopup)
            {
                viewInfo.navigateViewInfo.Parameter = model;
            }
            else
            {
                viewInfo.navigateViewInfo.Parameter = popupPara;
            }

            // strClass is a short class name. MCRouter.createViewInstance builds views from such
            // names by putting its namespace in front and using the default constructor unless
            // matching parameter types are given.
            MCRouter.GetInstance().Navigate(strClass, viewInfo);
        }


        /// <summary>
        /// GetCustomAreaHeight
        /// </summary>
        /// <param name="type">type</param>
        /// <returns>height</returns>
        public static int GetCustomAreaHeight(MCCommonDefine.ContentItemType type)
        {
            // Returns only the variable content area height; callers add
            // POPUP_TITLE_BTN_DEFAULT_HEIGHT themselves.
            MCLogger.E("type = " + type);

            //2 >pixel offset from buildTime;
            int customHeight = MCOSDDefines.POPUP_INFOR_H;
            // Content types not matched below keep POPUP_INFOR_H. Matched types get a number of
            // item rows plus 2 pixels: with an item height of 60, a photo gives 60 * 7 + 2 = 422.
            if (type == MCCommonDefine.ContentItemType.eItem360Photo || type == MCCommonDefine.ContentItemType.eItemPhoto)
            {
                customHeight = MCOSDDefines.POPUP_ITEM_HEIGHT * 7 + 2;
            }
            else if (type == MCCommonDefine.ContentItemType.eItemMusic)
            {
                customHeight = MCOSDDefines.POPUP_ITEM_HEIGHT * 10 + 2;
            }
            else if (type == MCCommonDefine.ContentItemType.eItemVideo || type == MCCommonDefine.ContentItemType.eItem360Video)
            {
                // Video and 360 video use eight rows; UHD video below uses the same eight rows but
                // has its own branch for logging.
                customHeight = MCOSDDefines.POPUP_ITEM_HEIGHT * 8 + 2;
            }
            else if (type == MCCommonDefine.ContentItemType.eItemUHDVideo)
            {
                MCLogger.E("Set UHD infor window, custom height");
                customHeight = MCOSDDefines.POPUP_ITEM_HEIGHT * 8 + 2;
            }
            else if (type == MCCommonDefine.ContentItemType.eItemPvr)
            {
                // PVR sets the same default height that any unlisted type keeps.
                MCLogger.E("Not Set pvr infor window, custom height");
                customHeight = MCOSDDefines.POPUP_INFOR_H;
            }
            else if (type == MCCommonDefine.ContentItemType.eItemApk)
            {
                customHeight = MCOSDDefines.POPUP_ITEM_HEIGHT * 6 + 2;
            }
            else if (type == MCCommonDefine.ContentItemType.eItemWps)
            {
                customHeight = MCOSDDefines.POPUP_ITEM_HEIGHT * 5 + 2;
            }
            return customHeight;
        }
    }
}
