/*
 * Abstract base for one tile in the settings menu. It holds the tile's FluxView and
 * NSTileViewModel and runs the tile's lifecycle: Create and Update store the model, then build or
 * refresh the view through the subclass, then choose Enable or Disable from the model. Focus sends
 * smoke-test, avatar and debug-info events. Selection passes through a chain of checks: disabled
 * items get a popup, search, suggestion and recent tiles navigate straight away, and some ids go
 * to OQC hooks or special actions. The item's pin flag may then hold the action behind a PIN popup
 * before DoSelectActionAfterPinCheck dispatches on the select style. All outward effects go
 * through singletons (ViewEventHandler, DataEventHandler, DataProvider, DataManager, KPILogger),
 * so a tile keeps no state beyond its flags, view and model.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using Tizen.Applications;
using Tizen.NUI.Components;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.App.Menu;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Regex = System.Text.RegularExpressions.Regex;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// This is the SettingViewPluginTileBase.
    /// </summary>
    internal abstract class SettingViewPluginTileBase
    {
        /// <summary>
        /// This is the property of Bool value for the focus.
        /// </summary>
        /// <value></value>
        public bool Focused { get; protected set; }

        /// <summary>
        /// This is the property of Bool value for the selected.
        /// </summary>
        /// <value></value>
        public bool Selected { get; protected set; }

        /// <summary>
        /// This is the property of Bool value for the focusable.
        /// </summary>
        /// <value></value>
        public bool Focusable { get; protected set; }

        /// <summary>
        /// This is the property of Bool value for enabling hover.
        /// </summary>
        /// <value></value>
        public abstract bool EnableHover { set; }

        /// <summary>
        /// This is the property of FluxView
        /// </summary>
        /// <value></value>
        public FluxView MyFluxView { get; protected set; }

        /// <summary>
        /// This is the property of TileViewModel.
        /// </summary>
        /// <value></value>
        public NSTileViewModel TileViewModel { get; protected set; }        

        /// <summary>
        /// The constructor of TileView.
        /// </summary>
        protected SettingViewPluginTileBase() 
        {
            // Every tile starts focusable; subclasses can change this through the protected
            // setter.
            Focusable = true;
        }

        /// <summary>
        /// The common function for all Tile Style to create and update a ViewModel.
        /// </summary>
        /// <param name="myFluxView">The FluxView for the ViewModel created.</param>
        /// <param name="tileViewModel">NSTileViewModel</param>
        public virtual void Create(FluxView myFluxView, NSTileViewModel tileViewModel)
        {
            // MyFluxView and TileViewModel are assigned before CreateView so the subclass can read
            // both while building its view. UpdateEnable runs last so Enable or Disable acts on
            // the view that was just built. UpdateEnable reads TileViewModel.UIJson.Enable, so the
            // model passed here needs a UIJson.
            FSLogger.InfoC("Create start");
            MyFluxView = myFluxView;
            TileViewModel = tileViewModel;
            FSLogger.InfoC("CreateView start");
            CreateView();
            FSLogger.InfoC("UpdateEnable start");
            UpdateEnable();
            FSLogger.InfoC("Create end");
        }

        /// <summary>
        /// This function updates the view.
        /// </summary>
        /// <param name="tileViewModel">tileViewModel is the TileViewModel</param>
        public virtual void Update(NSTileViewModel tileViewModel)
        {
            // The new model is stored before UpdateView and UpdateEnable so both read the new
            // data, in the same order as Create.
            TileViewModel = tileViewModel;
            UpdateView();
            UpdateEnable();
        }

        /// <summary>
        /// This function destroys the view.
        /// </summary>
        public virtual void Destroy()
        {
            // DestroyView runs while MyFluxView is still set, so the subclass can still reach the
            // view; once the reference is cleared, Show and Hide do nothing.
            DestroyView();
            MyFluxView = null;      // FluxView dispose by NUI, dont call FluxView.Dispose by ourself.
        }

        /// <summary>
        /// This function shows the view.
        /// </summary>
        public virtual void Show()
        {
            // The null-conditional makes this a no-op before Create and after Destroy.
            MyFluxView?.Show();
        }

        /// <summary>
        /// This function hides the view.
        /// </summary>
        public virtual void Hide()
        {
            MyFluxView?.Hide();
        }

        /// <summary>
        /// This function changes the view setting when it has the focus.
        /// </summary>
        public virtual void OnFocused(bool notifyEvent = true)
        {
            // Focused is set before any check, so it is true even when there is no model.
            Focused = true;
            // Tiles on the picturemode, soundoutput and sound-mode pages, and tiles without a
            // UIJson, get no smoke-test tag and no AvatarSay event. The debug-info part below
            // still runs for them.
            if (TileViewModel != null && TileViewModel.UIJson != null
                && TileViewModel.ParentMenuID != "picturemode" && TileViewModel.ParentMenuID != "soundoutput" && TileViewModel.ParentMenuID != "sound-mode")
            {
                FSLogger.InfoC($"Focus item : {TileViewModel.MenuID} , style : {TileViewModel.UIJson.Style}");
                // The tag prefix depends on the tile style and is followed by the MenuID. For
                // example, a RecentItem tile with MenuID "x" sends "RECENT_ITEM@x", and any style
                // not listed falls back to "NORMAL_ITEM@x".
                switch (TileViewModel.UIJson.Style)
                {
                    case TileStyle.Account:
                        CommonUtil.UpdateSmokeTest("SSO_ACCOUNT@" + TileViewModel.MenuID);
                        break;
                    case TileStyle.RecentItem:
                        CommonUtil.UpdateSmokeTest("RECENT_ITEM@" + TileViewModel.MenuID);
                        break;
                    case TileStyle.SearchTitle:
                        CommonUtil.UpdateSmokeTest("SEARCH_ITEM@" + TileViewModel.MenuID);
                        break;
                    case TileStyle.Search:
                    case TileStyle.SearchIcon:
                    case TileStyle.RecentDeleteAll:
                        CommonUtil.UpdateSmokeTest("SPECIAL_BTN@" + TileViewModel.MenuID);
                        break;
                    default:
                        CommonUtil.UpdateSmokeTest("NORMAL_ITEM@" + TileViewModel.MenuID);
                        break;
                }
                // The avatar event carries only the MenuID and is sent after the smoke-test tag.
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.AvatarSay, TileViewModel.MenuID);
            }
            // DebugMode takes precedence: when it is on, the image-type branch is not checked, so
            // at most one ShowDebugInfo event is sent per focus.
            if (GUIConfig.DebugMode)
            {
                string outString = string.Empty;
                // GetProviderInfo fills outString by ref. Because of the null-conditional, the
                // MenuID passed may be null when there is no model.
                Singleton<DataProvider>.GetInstance().GetProviderInfo(TileViewModel?.MenuID, 0, ref outString);
                // Missing model or UIJson parts become empty text in the concatenation, so the
                // message is still built and sent.
                string debugInfo = outString + "\nPage MenuID: " + TileViewModel?.ParentMenuID +
                   "\nFocus MenuID: " + TileViewModel?.MenuID +
                   "  Style: " + TileViewModel?.UIJson?.Style +
                   "  selectStyle: " + TileViewModel?.UIJson?.SelectStyle +
                   "\ngroupid: " + TileViewModel?.UIJson?.GroupID +
                   "  Focus Tile Value: " + TileViewModel?.UIJson?.Value;

                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowDebugInfo, debugInfo);
            }
            else if(GUIConfig.GetImageType() == GUIConfig.E_IMAGE_TYPE.IMAGE_TYPE_DEBUG)
            {
                string debugDescription = string.Empty;
                Singleton<DataProvider>.GetInstance().GetProviderInfo(TileViewModel?.MenuID, 0, ref debugDescription);
                // In the debug-image case nothing is shown when the provider gives no description.
                // This is the last step, so the early return only skips this event.
                if(string.IsNullOrEmpty(debugDescription)){
                    return;
                }
                string debugInfo = "[MenuID]: " + TileViewModel?.MenuID + " " + debugDescription;
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowDebugInfo, debugInfo);
            }
        }

        /// <summary>
        /// This function changes the view setting when it does not have the focus.
        /// </summary>
        public virtual void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            // The caller decides whether the tile stays marked Selected after it loses focus;
            // nothing else is changed here.
            Focused = false;
            Selected = selected;
        }

        /// <summary>
        /// Decides whether a selected tile goes into the recent-data list. Search titles,
        /// categories, ids containing "acc_", custom pages and the select styles None, Option and
        /// SetValue are left out; every other tile is added. The checks are tried in order and the
        /// first match ends them, though each match gives the same result.
        /// </summary>
        private void UpdateRcentDataListForSelected()
        {            
            // The flag starts true, so a tile that matches none of the exclusions below is
            // recorded.
            bool needToAddRecentDataList = true;

            if (TileViewModel.UIJson?.Style == TileStyle.SearchTitle 
                || TileViewModel.UIJson?.Style == TileStyle.Category)
            {
                FSLogger.InfoC("[%s1] not need to add to recentdata", TileViewModel.MenuID);
                needToAddRecentDataList = false;
            }
            else if (TileViewModel.MenuID?.Contains("acc_") ?? false)
            {
                FSLogger.InfoC("[%s1] not need to add to recentdata", TileViewModel.MenuID);
                needToAddRecentDataList = false;
            }
            else if(Singleton<DataManager>.GetInstance().IsCustomPage(TileViewModel.MenuID))
            {
                FSLogger.InfoC("[%s1] not need to add to recentdata", TileViewModel.MenuID);
                needToAddRecentDataList = false;
            }
            else if (TileViewModel.UIJson?.SelectStyle == TileSelectStyle.None 
                || TileViewModel.UIJson?.SelectStyle == TileSelectStyle.Option)
            {
                FSLogger.InfoC("[%s1] not need to add to recentdata", TileViewModel.MenuID);
                needToAddRecentDataList = false;
            }
            else if (TileViewModel.UIJson?.SelectStyle == TileSelectStyle.SetValue)
            {
                FSLogger.InfoC("not need to add to recentdata for selectstyle SetValue");
                needToAddRecentDataList = false;
            }

            if (needToAddRecentDataList)
            {
                // OnSelected calls this before it checks Enable, so a disabled tile that passes
                // these tests is still recorded.
                Singleton<RecentDataManager>.GetInstance().UpdateRecentDataList(TileViewModel.MenuID);
            }            
        }

        /// <summary>
        /// This function executes the view switching, ready to enter the next page, when it is selected by user.
        /// </summary>
        public virtual void OnSelected()
        {
            // The order of checks matters: recent-data update, then the disabled check, then
            // style- and id-specific routes, then the PIN gate, then dispatch. Each earlier route
            // that handles the tile returns, so later steps never run for it. MenuID is read
            // without a null check here, so a model is expected.
            FSLogger.InfoC("Tile [%s1] OnSelected!", TileViewModel.MenuID);    
            UpdateRcentDataListForSelected();
            // Selectable Check
            if (TileViewModel.UIJson != null)
            {
                // For a disabled item, the normal action is replaced by an explanatory popup, or
                // by the sign-language case below.
                if (!TileViewModel.UIJson.Enable)
                {
                    FSLogger.ErrorC("Error! [%s1] is disabled!", TileViewModel.MenuID);
                    // Even when disabled, signlanguage is not blocked. It sends ItemSelected with
                    // its select style and MenuID, which the log ties to launching the
                    // SignLanguageDisabledInfo gadget, and returns without any popup.
                    if(TileViewModel.MenuID == "signlanguage"){
                        FSLogger.Info("launch org.tizen.appfw.gadget.SignLanguageDisabledInfo");
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
                            ViewEvent.ItemSelected, 
                            new ViewEventArgs(new object[] 
                                {TileViewModel.UIJson.SelectStyle, 
                                TileViewModel.MenuID}));
                        return;
                    }                    
                    string popupText = "";
                    bool useAsAvatarGuideLine = false;
                    // The provider supplies the disable text and whether it serves as an avatar
                    // guideline. A non-empty option-specific text from CommonUtil then replaces
                    // it; an empty string means there is no override.
                    Singleton<DataProvider>.GetInstance().GetItemDisableText(TileViewModel.MenuID, ref popupText, ref useAsAvatarGuideLine);

                    string optionPopupText = CommonUtil.GetItemOptionDisableText(TileViewModel.MenuID, "");
                    if (optionPopupText != "")
                    {
                        popupText = optionPopupText;
                    }

                    FSLogger.InfoC("strMessage[%s1] ", popupText);

                    // Accessibility ids get a 3000 ms toast. Other ids get the standard disable
                    // popup built with the avatar-guideline flag.
                    if (TileViewModel.MenuID?.Contains("acc_") ?? false)
                    {
                        PopupAttributes accDisablePopupAttributes = PopupGUIUtil.GetMenuCommonToastPopupAttributes(popupText, 3000u);
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, accDisablePopupAttributes, true);
                    }
                    else
                    {
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, PopupGUIUtil.GetDisablePopupAttributes(useAsAvatarGuideLine, popupText));
                    }
                    return;
                }
                else if (TileViewModel.UIJson.Style == TileStyle.RecentItem || TileViewModel.UIJson.Style == TileStyle.SuggestionItem)
                {
                    bool enable = true;
                    if (Singleton<DataProvider>.GetInstance().GetItemPathVisible(TileViewModel.MenuID))
                    {
                        if (!Singleton<DataProvider>.GetInstance().GetItemPathEnable(TileViewModel.MenuID))
                        {
                            FSLogger.Error(TileViewModel.MenuID + " PathEnable false");
                            enable = false;
                        }
                    }
                    else
                    {
                        FSLogger.Error(TileViewModel.MenuID + " PathVisible false");
                        enable = false;
                    }

                    if (!enable)
                    {
                        string popupText = "";
                        bool useAsAvatarGuideLine = false;
                        Singleton<DataProvider>.GetInstance().GetItemDisableText(TileViewModel.MenuID, ref popupText, ref useAsAvatarGuideLine);
                        // CurrentPageMenuID is set to this item before the disable popup is shown.
                        CurrentState.CurrentPageMenuID = TileViewModel.MenuID;
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, PopupGUIUtil.GetDisablePopupAttributes(useAsAvatarGuideLine, popupText));
                        return;
                    }
                }
            }

            // Search-title, suggestion and recent tiles always end here with navigation, possibly
            // behind a PIN popup. They never reach the select-style dispatch below.
            if (TileViewModel.UIJson?.Style == TileStyle.SearchTitle || TileViewModel.UIJson?.Style == TileStyle.SuggestionItem || TileViewModel.UIJson?.Style == TileStyle.RecentItem)
            {
                FSLogger.InfoC($"->>>>>For Style {TileViewModel.UIJson?.Style} MenuID {TileViewModel.MenuID} SelectStyle {TileViewModel.UIJson?.SelectStyle.ToString()}");

                // Check Page exist
                if (TileViewModel.UIJson != null && GUIUtil.HasPageUI(TileViewModel.UIJson.SelectStyle))
                {
                    bool itemSelfPinFlag = Singleton<DataManager>.GetInstance().GetItemPinFlag(TileViewModel.MenuID); // led by item self pin
                    FSLogger.InfoC("itemSelfPinFlag: %s1", itemSelfPinFlag? "True" : "False");
                    if (itemSelfPinFlag == true)
                    {
                        // The lambda runs only when the PIN popup invokes its DoSelectAction
                        // handler. It closes that popup with focus set to true and then switches
                        // to the item's page.
                        ButtonSelectHandler doSelectActionOnSelfAction =
                        () =>
                        {
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, true);
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SwitchPage, TileViewModel.MenuID);
                        };
                        PopupAttributes popupAttributes = PopupGUIUtil.GetEnterPinPopupAttributes(new Dictionary<PopupHandlerType, ButtonSelectHandler>()
                        {{ PopupHandlerType.DoSelectAction, doSelectActionOnSelfAction}}, TileViewModel.MenuID);
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new ViewEventArgs(new object[]{popupAttributes, false}));
                    }
                    else
                    {
                        // With no PIN needed, the page switch is sent directly.
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SwitchPage, TileViewModel.MenuID);
                    }
                }
                else
                {
                    bool itemPathPinFlag = Singleton<DataManager>.GetInstance().GetItemPathPinFlag(TileViewModel.MenuID);
                    FSLogger.InfoC("itemPathPinFlag: %s1", itemPathPinFlag? "True" : "False");
                    if (itemPathPinFlag != false)
                    {
                        ButtonSelectHandler doSelectActionOnSelfAction =
                        () =>
                        {
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, true);
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SwitchPage, TileViewModel.MenuID);
                        };
                        PopupAttributes popupAttributes = PopupGUIUtil.GetEnterPinPopupAttributes(new Dictionary<PopupHandlerType, ButtonSelectHandler>()
                        {{ PopupHandlerType.DoSelectAction, doSelectActionOnSelfAction}}, TileViewModel.MenuID);
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new ViewEventArgs(new object[]{popupAttributes, false})); // no need pop focus, since we set value to do action
                    }
                    else
                    {
                        FSLogger.Info("switch page " + TileViewModel.ParentMenuID + " " + TileViewModel.MenuID);
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SwitchPage, TileViewModel.MenuID);
                    }
                }

                // CardSelected runs right after the switch or PIN popup is sent, so it is reported
                // even while a PIN entry is still pending.
                if (TileViewModel.UIJson?.Style == TileStyle.SuggestionItem)
                {
                    //Resolve SuggestionManager here instead of in the constructor.
                    //This resolution must succeed. Otherwise, it's a bug that should be fixed.
                    var suggestionManager = Singleton.Resolve<SuggestionManager>();
                    suggestionManager.CardSelected(TileViewModel.MenuID);
                }
                return;
            }
            else if (TileViewModel.MenuID == "soundoutput_1000")
            {
                // soundoutput_1000 skips both the PIN gate and the dispatch. It sends ItemSelected
                // with its select style, which is null when UIJson is missing.
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
                            ViewEvent.ItemSelected,
                            new ViewEventArgs(new object[] {
                                TileViewModel.UIJson?.SelectStyle,
                                TileViewModel.MenuID}));
                return;
            }
            else if (TileViewModel.MenuID == "usermode-go-to-stored-position")
            {
                // The stored-position item writes "1" to its own value and opens the moving
                // positioner instead of the normal action.
                Singleton<DataProvider>.GetInstance().SetItemValue("usermode-go-to-stored-position", "1");
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowMovingPositioner, null);
                return;
            }
            else if(TileViewModel.MenuID == "brightness" || TileViewModel.MenuID == "ep-brightness" || TileViewModel.MenuID == "power-energy-saving" ||
            TileViewModel.MenuID == "sound-mode" || TileViewModel.MenuID == "soundoutput" || TileViewModel.MenuID == "networksettings" ||
            TileViewModel.MenuID == "equalizer" || TileViewModel.MenuID == "add-bluetooth-keyboard" || TileViewModel.MenuID == "voiceguide" ||
            TileViewModel.MenuID == "sm-eyecare" || TileViewModel.MenuID == "display-orientation" || TileViewModel.MenuID == "reset-onscreen-display" ||
            TileViewModel.MenuID == "picturemode"){
                // These OQC hooks do not return, so selection goes on to the PIN gate and dispatch
                // afterwards. Because add-bluetooth-keyboard matches this list first, it only ever
                // gets OQC_START.
                OQCTestUtil.OqcAutoTest(TileViewModel.MenuID, OQCTestUtil.OQC_TEST_TYPE.OQC_START, "", -1);
            }
            else if(TileViewModel.MenuID == "brightness-optimization" || TileViewModel.MenuID == "ep-energy-saving" || TileViewModel.MenuID == "add-bluetooth-keyboard" || (TileViewModel.MenuID == "voiceguide_on" && TileViewModel.UIJson?.Value == "0")){
                // voiceguide_on counts as an OQC operation only when its current value is "0".
                OQCTestUtil.OqcAutoTest(TileViewModel.MenuID, OQCTestUtil.OQC_TEST_TYPE.OQC_OPERATION, "", -1);
            }

            // A tile without a UIJson is treated as style None, which the dispatch turns into a
            // page switch.
            TileSelectStyle tileSelectStyle = TileViewModel.UIJson == null ? TileSelectStyle.None : TileViewModel.UIJson.SelectStyle;
            FSLogger.InfoC("->>>>>>>>>>> OnSelected Type: %s1", FSLogger.GetEnumName(tileSelectStyle));

            // The PIN gate uses the item's own pin flag, not the path flag used earlier for
            // search-type tiles.
            bool needShowPinPopup = Singleton<DataManager>.GetInstance().GetItemPinFlag(TileViewModel.MenuID);
            FSLogger.InfoC("needShowPinPopup: %s1", needShowPinPopup? "True" : "False");
            if (needShowPinPopup == true)
            {
                // Sliders go straight to dispatch even when a PIN is set for the item.
                if (tileSelectStyle == TileSelectStyle.Slider)
                {
                    DoSelectActionAfterPinCheck(tileSelectStyle);
                    return;
                }
                else
                {
                    bool focusToPage = true;
                    
                    // Reset and change-PIN open another popup right after. The PIN popup is closed
                    // with focusToPage false for them, so focus does not return to the page in
                    // between.
                    if (tileSelectStyle == TileSelectStyle.PopupReset
                    || tileSelectStyle == TileSelectStyle.PopupChangePin)
                    {
                        focusToPage = false;
                    }

                    // The lambda captures tileSelectStyle and focusToPage, so the dispatch after
                    // PIN entry uses the style read at selection time.
                    ButtonSelectHandler doSelectAction =
                    () =>
                    {

                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, focusToPage);
                        DoSelectActionAfterPinCheck(tileSelectStyle);
                    };
                    PopupAttributes popupAttributes = PopupGUIUtil.GetEnterPinPopupAttributes(new Dictionary<PopupHandlerType, ButtonSelectHandler>()
                    {{ PopupHandlerType.DoSelectAction, doSelectAction}}, TileViewModel.MenuID);
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new ViewEventArgs(new object[]{popupAttributes, false}));
                    return;
                }
            }

            // With no PIN flag set, the action runs at once.
            DoSelectActionAfterPinCheck(tileSelectStyle);
        }

        /// <summary>
        /// This function changes the view setting when it is hovered.
        /// </summary>
        /// <param name="type">PointStateType</param>
        public virtual void OnHovered(PointStateType type)
        {

        }

        /// <summary>
        /// This function changes the Layout setting when AppEvent-LanguageChanged.
        /// </summary>
        public virtual void UpdateLayout()
        {

        }

        /// <summary>
        /// Runs the tile's action for a select style once any PIN check is done. Page and list
        /// styles switch page, Option and Switch change values, Reset and ChangePin open popups,
        /// SetValue writes directly, and anything else goes out as an ItemSelected event.
        /// </summary>
        private void DoSelectActionAfterPinCheck(TileSelectStyle selectStyle)
        {
            switch (selectStyle)
            {
                // All of these styles open a page or list for the item, then log a KPI event. The
                // KPI type depends on whether the MenuID contains "acc_".
                case TileSelectStyle.None:
                case TileSelectStyle.PageMenuStyle:
                case TileSelectStyle.PageBalance:
                case TileSelectStyle.PageRemoteControl:
                case TileSelectStyle.PageEqualizer:
                case TileSelectStyle.PageZoomposition:
                case TileSelectStyle.PageInputSignalPlus:
                case TileSelectStyle.WindowCalibration:
                case TileSelectStyle.PageRisOptionlist:
                case TileSelectStyle.PageTopItemRisList:
                case TileSelectStyle.CtxPopup:
                case TileSelectStyle.CtxPopupBottom:
                case TileSelectStyle.PopupOptionlist:
                case TileSelectStyle.PopupIconOptionlist:
                case TileSelectStyle.PagePixelRefresh:
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SwitchPage, TileViewModel.MenuID); 
                    if (TileViewModel.MenuID?.Contains("acc_") ?? false)
                     {
                          Singleton<KPILogger>.GetInstance().SendKpiLog(KPILogType.ACCESSIBILITY_SHORTCUT_ITEM_SELECTED, TileViewModel.MenuID);
                     }
                     else
                     {
                          Singleton<KPILogger>.GetInstance().SendKpiLog(KPILogType.MENU_MAIN_MENU_ITEM_SELECTED, TileViewModel.MenuID);  
                     }
                break;

                // Option first asks the energy-regulation check using the tile's current value. If
                // a popup is required, ClickOptionItem runs only from the popup's confirm handler,
                // after CurrentPageMenuID is set and the popup is closed with focus.
                case TileSelectStyle.Option:
                {
                    // show erp popup (temporarily)
                    if (EnergyRegulationPopupManager.CheckShowEnergyRegulationPopUp(TileViewModel.MenuID, TileViewModel.UIJson.Value, "", true))
                    {
                        ButtonSelectHandler ExecuteBehindErp = () =>
                        {
                            FSLogger.InfoC("page id : " + CommonData.CurrentFocusPageID + ", menu id : " + TileViewModel.MenuID);
                            CurrentState.CurrentPageMenuID = TileViewModel.MenuID;
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, true);
                            ClickOptionItem();
                        };
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowErpPop, TileViewModel.MenuID, ExecuteBehindErp, PopupGUIUtil.GetClosePopupHandler());
                    }
                    else
                    {
                        ClickOptionItem();
                    }
                }
                break;
                // The Switch style toggles the value between 0 and 1 through ClickSwitchItem.
                case TileSelectStyle.Switch:
                {
                    ClickSwitchItem();
                }
                break;

                case TileSelectStyle.PopupReset:
                {
                    ShowResetPopup();
                    break;
                }
                case TileSelectStyle.PopupChangePin:
                {
                    ShowChangePinPopup();
                    break;
                }
                // SetValue writes UIJson.Value, or "1" when that value is null or empty.
                case TileSelectStyle.SetValue:
                {
                    string value = string.IsNullOrEmpty(TileViewModel.UIJson.Value) ? "1" : TileViewModel.UIJson.Value;
                    Singleton<DataProvider>.GetInstance().SetItemValue(TileViewModel.MenuID, value);
                    break;
                }
                // Styles with no case here, Slider among them, are passed on as ItemSelected with
                // the style and MenuID for the event handler to act on.
                default:
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
                    ViewEvent.ItemSelected,
                    new ViewEventArgs(new object[] {
                         TileViewModel.UIJson.SelectStyle, TileViewModel.MenuID
                    }));
                    break;
                }
            }
        }

        /// <summary>
        /// This function update items which option type is option.
        /// </summary>
        public void ClickOptionItem()
        {
            FSLogger.InfoC("TileViewModel.MenuID : " + TileViewModel.MenuID);
            // For the two AI Customization picture modes, the vconf key is read first. Unless it
            // equals 1, ItemSelected is sent to launch the customization UI gadget instead of
            // setting the option.
            if(TileViewModel.MenuID == "picturemode_589828" || TileViewModel.MenuID == "picturemode_589829"){ //AI Customization mode
                int nAICustomizationSetDone;
                Tizen.TV.System.Vconf.GetInt("db/menu/ai/custom_picture", out nAICustomizationSetDone);
                FSLogger.InfoC($"nAICustomizationSetDone : {nAICustomizationSetDone}");

                if(nAICustomizationSetDone !=1){
                    FSLogger.InfoC("set picture mode to AI Customization and AI Customization didn't set done , need launch AI Customization ug");
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
                        ViewEvent.ItemSelected,
                        new ViewEventArgs(new object[] {
                            TileViewModel.UIJson.SelectStyle,
                            TileViewModel.MenuID}));
                }
                else{
                    Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetOptionValue, TileViewModel.MenuID, TileViewModel.UIJson.Value, false);
                }
            }else{
                // Every other option id sets its value by sending SetOptionValue with
                // UIJson.Value.
                Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetOptionValue, TileViewModel.MenuID, TileViewModel.UIJson.Value, false);
            }
            
            // KPI logging works on the id prefix before the first underscore: "picturemode_589828"
            // logs "picturemode" twice, once as an other-view item and once as an intelligent-mode
            // selection.
            if (TileViewModel.MenuID?.Contains("picturemode_") ?? false)
            {
                string menuID = TileViewModel.MenuID.Split('_')[0];
                Singleton<KPILogger>.GetInstance().SendKpiLog(KPILogType.MENU_OTHER_VIEW_ITEM_SELECTED, menuID);
                Singleton<KPILogger>.GetInstance().SendKpiLog(KPILogType.MENU_PICTURE_MODE_INTELLIGENT_MODE_SELECTED, menuID);
            }
            else if(TileViewModel.MenuID?.Contains("soundoutput_") ?? false)
            {
                string menuID = TileViewModel.MenuID.Split('_')[0];
                string value = TileViewModel.MenuID.Split('_')[1];
                if(value == "0" || value == "1")
                {
                    Singleton<KPILogger>.GetInstance().SendKpiLog(KPILogType.MENU_SPEAKER_TYPE_SELECTED, value);
                }
            }
            else
            {
                // All remaining ids log an other-view selection, split by the "acc_" marker.
                // Portrait-screen display mode also gets its own KPI event.
                if(TileViewModel.MenuID?.Contains("acc_") ?? false)
                {
                    Singleton<KPILogger>.GetInstance().SendKpiLog(KPILogType.ACCESSIBILITY_SHORTCUT_OTHER_VIEW_ITEM_SELECTED, TileViewModel.MenuID); 
                } else {
                    Singleton<KPILogger>.GetInstance().SendKpiLog(KPILogType.MENU_OTHER_VIEW_ITEM_SELECTED, TileViewModel.MenuID); 
                    if (TileViewModel.MenuID == "display-mode-portrait-screen")
                    {
                        Singleton<KPILogger>.GetInstance().SendKpiLog(KPILogType.MENU_DISPLAY_MODE_PORTRAIT_SCREEN_SELECTED, TileViewModel.MenuID);
                    }     
                }
            }
        }

        /// <summary>
        /// This function changes the view setting when it receives event from ViewEventHandler.
        /// </summary>
        /// <param name="args">TileEventArgs is the arguments</param>
        public virtual void OnEvent(TileEventArgs args)
        {

        }

        /// <summary>
        /// This function changes the view setting when it receives event from KeyHandler.
        /// </summary>
        /// <param name="key">Key</param>
        public virtual bool OnKey(Key key)
        {
            // The base implementation always returns false; subclasses override this to handle
            // keys.
            return false;
        }

        /// <summary>
        /// Builds the reset confirmation popup, which has a Reset and a Cancel button and a 60000
        /// ms timeout. Its text comes from the "content" entry in the item's settings args; a
        /// missing key leaves the text empty.
        /// </summary>
        private void ShowResetPopup()
        {
            string contentText = string.Empty;
            string confirmationContentText = string.Empty;
            // The returned dictionary is used at once with ContainsKey, so the provider is
            // expected to return one even when there are no args.
            Dictionary<string, string> itemSettingsUIArgsList = Singleton<DataProvider>.GetInstance().GetItemSettingsUIArgsList(TileViewModel.MenuID);
            if (itemSettingsUIArgsList.ContainsKey("content"))
            {
                contentText = TextResourceHelper.GetText(itemSettingsUIArgsList["content"]);
            }

            if(TileViewModel.MenuID == "self-diagnosis-reset")
            {
                List<Button> ButtonList = new List<Button>(){
                    Buttons.ResetButton(PopupGUIUtil.GetFactoryDataPopupResetHandler()),
                    Buttons.CancelButton()
                };
                // self-diagnosis-reset wires Reset to the factory-data reset handler instead of
                // the per-item reset used below.
                PopupAttributes popupAttrs = PopupGUIUtil.GetMenuCommonSmallBottomPopupAttributes(contentText, ButtonList, 0, 60000u);

                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new ViewEventArgs(new object[]{popupAttrs, false}));
            }
            else{
                if (itemSettingsUIArgsList.ContainsKey("confirmation-content"))
                {
                    confirmationContentText = TextResourceHelper.GetText(itemSettingsUIArgsList["confirmation-content"]);
                }
                // The completion toast is built now but shown only after Reset is pressed; its
                // text is empty when there is no "confirmation-content" entry.
                PopupAttributes completeResetAttributes = PopupGUIUtil.GetMenuCommonToastPopupAttributes(confirmationContentText, 3000u);

                // On Reset, the item reset is sent with the parent menu id, then the reset popup
                // is closed and the 3000 ms toast is shown in its place.
                ButtonSelectHandler doSelectAction = () =>
                {
                    Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetResetItemValue, TileViewModel.MenuID, TileViewModel.ParentMenuID);
                    ButtonSelectHandler showStoredToast = PopupGUIUtil.GetCloseAndShowNewPopupHandler(completeResetAttributes, true, false);
                    showStoredToast.Invoke();
                };

                List<Button> ButtonList = new List<Button>(){
                    Buttons.ResetButton(doSelectAction),
                    Buttons.CancelButton()
                };
                PopupAttributes popupAttrs = PopupGUIUtil.GetMenuCommonSmallBottomPopupAttributes(contentText, ButtonList, 0, 60000u);

                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new ViewEventArgs(new object[]{popupAttrs, false}));
            }

        }
        /// <summary>
        /// Opens the change-PIN popup. When the popup invokes ShowChangePinCompleteToast, the
        /// handler closes it and shows a 3000 ms toast whose text comes from
        /// "confirmation-content", or is empty if that entry is missing.
        /// </summary>
        private void ShowChangePinPopup(){ 
            FSLogger.InfoC("");
            string confirmationContentText = string.Empty;
            string messageText = string.Empty;
            Dictionary<string, string> itemSettingsUIArgsList = Singleton<DataProvider>.GetInstance().GetItemSettingsUIArgsList(TileViewModel.MenuID);
            if (itemSettingsUIArgsList.ContainsKey("confirmation-content"))
            {
                confirmationContentText = TextResourceHelper.GetText(itemSettingsUIArgsList["confirmation-content"]);
            }

            PopupAttributes completeResetAttributes = PopupGUIUtil.GetMenuCommonToastPopupAttributes(confirmationContentText, 3000u);
            PopupAttributes ChangePinCompleteAttributes = PopupGUIUtil.GetChangePinPopupAttributes(new Dictionary<PopupHandlerType, ButtonSelectHandler>()
            {{ PopupHandlerType.ShowChangePinCompleteToast, PopupGUIUtil.GetCloseAndShowNewPopupHandler(completeResetAttributes, true) }}); // Pass check, remove timer set pin to focus to page
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new ViewEventArgs(new object[]{ChangePinCompleteAttributes, false}));


        }

        /// <summary>
        /// Toggles a 0/1 switch. The target is 1 minus the current value, so "0" becomes 1 and "1"
        /// becomes 0; the value must parse as an integer. When the energy-regulation popup applies,
        /// its confirm handler writes the toggled value directly and skips the after-action
        /// handling in DoAfterClickSwitchItem.
        /// </summary>
        private void ClickSwitchItem()
        {
            FSLogger.Info(TileViewModel.MenuID + "," + TileViewModel.UIJson.Value + ",");
            /* ERP START */
            if (EnergyRegulationPopupManager.CheckShowEnergyRegulationPopUp(TileViewModel.MenuID, (1 - int.Parse(TileViewModel.UIJson.Value, CultureInfo.InvariantCulture)).ToString(), "", false))
            {
                // The lambda parses UIJson.Value when it runs, so the toggled value it writes
                // reflects the model at confirm time.
                ButtonSelectHandler ExecuteBehindErp = () =>
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, true);
                    Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetSwitchValue, TileViewModel.MenuID, 1 - int.Parse(TileViewModel.UIJson.Value, CultureInfo.InvariantCulture), false, TileViewModel.ParentMenuID);
                };
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowErpPop, TileViewModel.MenuID, ExecuteBehindErp, PopupGUIUtil.GetClosePopupHandler());
            }
            else
            {
                DoAfterClickSwitchItem();
            }
            /* ERP END */
            if (TileViewModel.MenuID?.Contains("acc_") ?? false)
            {
                Singleton<KPILogger>.GetInstance().SendKpiLog(KPILogType.ACCESSIBILITY_SHORTCUT_SWITCH_ITEM_SELECTED, TileViewModel.MenuID);
            } else {
                Singleton<KPILogger>.GetInstance().SendKpiLog(KPILogType.MENU_MAIN_MENU_SWITCH_ITEM_SELECTED, TileViewModel.MenuID);                 
            }         
        }

        /// <summary>
        /// Applies a toggle that does not need an energy-regulation popup. An after-action type is
        /// looked up for the target value; when none is found, the value is written here and
        /// afterActionType stays NOTHING, so the NOTHING branch below still runs.
        /// </summary>
        private void DoAfterClickSwitchItem()
        {
            int SwitchToVal = 1 -  int.Parse(TileViewModel.UIJson.Value, CultureInfo.InvariantCulture);
            FSLogger.Info($"switch menuid:[{TileViewModel.MenuID}] set value to [{SwitchToVal}] ");

            ITEM_AFTER_ACTION_SETTING_TYPE afterActionType = ITEM_AFTER_ACTION_SETTING_TYPE.ITEM_AFTER_ACTION_NOTHING;
            // SwitchToVal is passed as a string, for example "1" when the switch is turning on
            // from "0".
            bool bFindAfterActionType = Singleton<DataProvider>.GetInstance().FindListItemAfterActionTypeByValue(TileViewModel.MenuID, SwitchToVal.ToString(), ref afterActionType);
            FSLogger.Info($"bFindAfterActionType result:[{bFindAfterActionType}]");
            if(!bFindAfterActionType) // no after action config setting or not find
            {
                FSLogger.Info($"no after action");
                Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetSwitchValue, TileViewModel.MenuID, SwitchToVal, false, TileViewModel.ParentMenuID);
            }

            Dictionary<string, string> itemSettingsUIArgsList = Singleton<DataProvider>.GetInstance().GetItemSettingsUIArgsList(TileViewModel.MenuID);
            FSLogger.Info($"after action type is [{afterActionType}]");
            switch(afterActionType)
            {
                case ITEM_AFTER_ACTION_SETTING_TYPE.ITEM_AFTER_ACTION_NOTHING:
                case ITEM_AFTER_ACTION_SETTING_TYPE.ITEM_AFTER_ACTION_ONLY_ACTION:
                {
                    string confirmationContentText;
                    // Turning acc_auto-sort-by-frequency on from "0" also shows a 3000 ms toast.
                    // Its text is the translated "confirmation-content" entry, shown only when
                    // that entry exists.
                    if(TileViewModel.MenuID == "acc_auto-sort-by-frequency" && TileViewModel.UIJson.Value == "0" && itemSettingsUIArgsList.TryGetValue("confirmation-content", out confirmationContentText) && confirmationContentText != null)
                    {
                        FSLogger.Info($"confirmationContent : [{confirmationContentText}]");
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, PopupGUIUtil.GetFullViewCommonToastPopupAttributes(Singleton<DataProvider>.GetInstance().GetTranslationStr(confirmationContentText), 3000u), true);
                    }

                    // Every id except these three writes the toggled value and stops. For the
                    // three, this branch writes nothing and instead launches a UI gadget when the
                    // args give "after-uistyle" as "ui-gadget" together with an "after-typename".
                    if(TileViewModel.MenuID != "MobileDeviceTV_US" && TileViewModel.MenuID != "auracast" && TileViewModel.MenuID != "set-encryptionkey"){
                        FSLogger.Info("no MobileDeviceTV_US & auracast");
                        Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetSwitchValue, TileViewModel.MenuID, 1 - int.Parse(TileViewModel.UIJson.Value, CultureInfo.InvariantCulture), false, TileViewModel.ParentMenuID);
                        break;
                    }
                    string strUIJsonType;
                    string strUIJsonGadgetName;
                    if(itemSettingsUIArgsList.TryGetValue("after-uistyle", out strUIJsonType) && strUIJsonType == "ui-gadget"
                    && itemSettingsUIArgsList.TryGetValue("after-typename", out strUIJsonGadgetName))
                    {
                        // start ug
                        FSLogger.Info("launch ug [" + strUIJsonGadgetName + "]");

                        // The gadget is started by sending ItemSelected with the Ug style instead
                        // of the tile's own style.
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ItemSelected, new ViewEventArgs(new object[] {TileSelectStyle.Ug, TileViewModel.MenuID}));
                        break;
                    }

                    break;
                }
                // In this case the value is not written up front. Depending on the args, a UI
                // gadget is launched, a message popup asks first, or the value is written
                // directly.
                case ITEM_AFTER_ACTION_SETTING_TYPE.ITEM_AFTER_ACTION_NOTSETTING_AND_ACTION:
                {
                    // do the action setting here
                    // should wait for item check action done , then call 'ON_EVENT_ITEM_AFTER_ACTION_DONE' to do next step
                    string strAfterActionUIStyle;
                    string strAfterActionTypeName;
                    if(itemSettingsUIArgsList.TryGetValue("after-uistyle", out strAfterActionUIStyle) && strAfterActionUIStyle == "ui-gadget"
                    && itemSettingsUIArgsList.TryGetValue("after-typename", out strAfterActionTypeName))
                    {   // start ug
                        FSLogger.Info("launch ug [" + strAfterActionTypeName + "]");
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ItemSelected, new ViewEventArgs(new object[] {TileSelectStyle.Ug, TileViewModel.MenuID}));

                    }
                    else if(strAfterActionUIStyle == "popup.message")
                    {
                        // For popup.message, the text, button labels and button count come from
                        // the plugin. The first button writes the toggled value and closes the
                        // popup; a second button, added only when the count is 2, just closes it.
                        FSLogger.Info("popup case");
                        // demo using normal toast popup no button
                        string strDisplayText = "";
                        string strFirstButtonText = "";
                        string strSecondButtonText = "";
                        int nButtonCount = 0;
                        Singleton<DataProvider>.GetInstance().GetMessageBoxInfoByPlugIn(TileViewModel.MenuID, ref strDisplayText, ref strFirstButtonText, ref strSecondButtonText, ref nButtonCount);
                        FSLogger.Error($"menuID:{TileViewModel.MenuID} ,strDisplayText:{strDisplayText},strFirstButtonText:{strFirstButtonText} ,strSecondButtonText:{strSecondButtonText} ,nButtonCount:{nButtonCount}" );
                        List<Button> ButtonList = new List<Button> ()
                        {
                            new Button(strFirstButtonText, () => {
                                // The toggled value is computed when the button is pressed, from
                                // the model the tile holds at that moment.
                                Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetSwitchValue, TileViewModel.MenuID, 1 - int.Parse(TileViewModel.UIJson.Value, CultureInfo.InvariantCulture), false, TileViewModel.ParentMenuID);
                                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, null);
                            }
                         )
                        };
                        if(nButtonCount == 2)
                        {
                           ButtonList.Add(new Button (strSecondButtonText, PopupGUIUtil.GetClosePopupHandler()));
                        }
                        // The message popup uses a 60000 ms timeout.
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, PopupGUIUtil.GetMenuCommonSmallBottomPopupAttributes(strDisplayText, ButtonList, 0, 60000u));
                    }
                    else
                    {
                        FSLogger.Info("other case");
                        Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetSwitchValue, TileViewModel.MenuID, 1 - int.Parse(TileViewModel.UIJson.Value, CultureInfo.InvariantCulture), false, TileViewModel.ParentMenuID);
                    }
                    break;
                }

                default:
                {
                    // Any other after-action type only logs; the switch value is not changed.
                    FSLogger.ErrorC("default");
                    break;
                }
            }

        }

        /// <summary>
        /// This function get internal preset args using in delay load case
        /// </summary>
        /// <param name="preset">preset string from Addview preset args </param>
        /// <param name="presetType">Type from Addview preset args </param>
        public virtual void GetPresetInfo(out string preset, out Type presetType)
        {
            // The base returns no preset, with a null string and typeof(void); subclasses override
            // this to supply their own.
            preset = null;
            presetType = typeof(void);
        }

        private void UpdateEnable()
        {
            // Called at the end of both Create and Update, so the view's enabled state always
            // follows the latest model. Enable or Disable is chosen from UIJson.Enable.
            if (TileViewModel.UIJson.Enable)
            {
            	Enable();
            }
            else
            {
                Disable();
            }
        }

        /// <summary>
        /// This function creates the NUI View.
        /// </summary>
        protected abstract void CreateView();

        /// <summary>
        /// This function updates the NUI View.
        /// </summary>
        protected abstract void UpdateView();

        /// <summary>
        /// This function destroys the NUI View.
        /// </summary>
        protected abstract void DestroyView();

        /// <summary>
        /// This function enables the setting button.
        /// </summary>
        protected abstract void Enable();

        /// <summary>
        /// This function disables the setting button.
        /// </summary>
        protected abstract void Disable();
    }
}
