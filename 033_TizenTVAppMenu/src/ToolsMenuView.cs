/*
 * Builds and runs a tools menu panel that is only shown in retail mode. On the first Show it loads
 * the item list, nests a full-width layout, a fixed-width tools layout and a ListV under the
 * caller's layout, and focuses an item; later Show calls just re-show and refocus the existing
 * panel. The ListV gets its items through a bridge over the same list, and its focus and click
 * events drive TTS, debug info, option lists, PIN popups and app launches by item UIStyle. Destroy
 * disposes what Show built and resets the flags; Pause does the same but keeps the last focused
 * item ID so a later forced refocus can return to it.
 */
using System.Collections.Generic;
using System;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;

namespace Tizen.TV.App.Menu
{
    class ToolsMenuView
    {
        /// <summary>
        /// Filled lazily by Instance on first access; being public and static, it is the one shared
        /// view that the flags and focus memory below belong to.
        /// </summary>
        public static ToolsMenuView viewInstance;

        /// <summary>
        /// Parent layout passed to the first Show; toolsfullLayout is added to it, but Destroy does
        /// not dispose it because the caller owns it.
        /// </summary>
        public Tizen.TV.FLUX.Component.Layout fullviewLayout;
        /// <summary>
        /// Outer container of the panel; hiding it hides the whole menu without destroying it,
        /// which is how the picture demo branch works.
        /// </summary>
        public Tizen.TV.FLUX.Component.Layout toolsfullLayout;

        private Tizen.TV.FLUX.Component.Layout toolsLayout;
        private Tizen.TV.FLUX.Component.ListV listV;

        /// <summary>
        /// Items in list order; indexes from ListV events and focus queries are used directly
        /// against this list, and it is reloaded only when the menu is created again.
        /// </summary>
        private List<ToolsItemData> dataList = new List<ToolsItemData>();
        private ToolsMainListVBridge bridgeSingleGroup;

        /// <summary>
        /// Create stays true from the first successful Show until Destroy; Showing also drops to
        /// false when the picture demo popup hides the panel.
        /// </summary>
        public bool bToolsMenuCreate = false;
        public bool bToolsMenuShowing = false;
        /// <summary>
        /// ID of the last focused item; kept across Pause but cleared by Destroy.
        /// </summary>
        private string strPreFocusedItem = "";

        public ToolsMenuView()
        {

        }

        public static ToolsMenuView Instance
        {
            get
            {
                if (viewInstance == null)
                {
                    viewInstance = new ToolsMenuView();
                }
                return viewInstance;
            }
        }

        // Public Method
        public void Show(Tizen.TV.FLUX.Component.Layout layout, string strFocusItemId = "", bool bForceFocusPreItem = false)
        {
            FSLogger.InfoC("ToolsMenuView Show");

            // Without retail mode nothing is created and neither flag changes, so later Pause or
            // Destroy calls just log and return.
            if(!CommonFlag.RetailModeOnFlag)
            {
                FSLogger.ErrorC("Please Turn on the Retail Mode");
                return;
            }

            // Order matters on first creation: the data must be loaded before the bridge is built
            // from it, fullviewLayout must be set before InitialView adds to it, and TTS reads the
            // ListV focus, so it runs only after the list exists and has focus.
            if (bToolsMenuCreate == false)
            {
                this.dataList = ToolsItemDataManager.Instance.InitToolsItemList();
                this.fullviewLayout = layout;
                InitialView();
                AddListVToLayout(strFocusItemId, bForceFocusPreItem);
                PlayTTSTextByMenuIndex();

                this.bToolsMenuShowing = true;
                this.bToolsMenuCreate = true;
                CurrentState.CurrentView = AppView.View_Tools;
                return;
            }

            FSLogger.InfoC("Already Create");

            // When already created the item list is not reloaded, so the existing ListV is reused
            // as is and only the layout visibility and focus change.
            if (this.toolsfullLayout != null)
            {
                this.toolsfullLayout.Show();
                this.bToolsMenuShowing = true;
                FocusToToolsMenu(strFocusItemId, bForceFocusPreItem);

            }
        }

        public void Destroy()
        {
            FSLogger.InfoC("Destroy");

            // The popup close request goes out even when the menu was never created.
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, new object[] { false });

            if (bToolsMenuCreate == false)
            {
                FSLogger.InfoC("toolsmenu not Create");
                return;
            }

            // Handlers are removed before the ListV is disposed so no event reaches this view for
            // a list that no longer exists.
            if (this.listV != null)
            {
                this.listV.ItemClickEvent -= this.OnListVItemClickEvent;
                this.listV.ListEvent -= this.OnListVEvent;
            }

            // The null-conditional call allows Destroy to run when no option list instance has
            // been made.
            ToolsMenuListOption.Instance?.DestroyListOption();
            EraseUtil.DisposeAndEraseComponent<ListV>(ref this.listV);
            EraseUtil.DisposeAndEraseLayout<Tizen.TV.FLUX.Component.Layout>(ref this.toolsfullLayout);
            EraseUtil.DisposeAndEraseLayout<Tizen.TV.FLUX.Component.Layout>(ref this.toolsLayout);

            bToolsMenuCreate = false;
            bToolsMenuShowing = false;
            strPreFocusedItem = "";
        }

        public void Resume()
        {
            FSLogger.InfoC("ToolsMenuView Resume");

            // Only a hidden or destroyed menu triggers the show request; its payload is an empty
            // ID and true.
            if (bToolsMenuShowing)
            {
                FSLogger.InfoC("toolsmenu is Showing");
                return;
            }
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowToolsMenu, new object[] { "", true });
        }

        public void Pause()
        {
            FSLogger.InfoC("ToolsMenuView Pause");

            if (bToolsMenuCreate == false)
            {
                FSLogger.InfoC("toolsmenu not Create");
                return;
            }

            if (bToolsMenuShowing == false)
            {
                FSLogger.InfoC("toolsmenu is not Showing");
                return;
            }
            // Destroy clears strPreFocusedItem, so it is saved and written back; for example, with
            // "tools-e-pop" focused, the ID is still "tools-e-pop" after Pause, ready for a show
            // with bForceFocusPreItem set.
            string strPreFocus = this.strPreFocusedItem;
            Destroy();
            this.strPreFocusedItem = strPreFocus;
        }

        public void InitialView()
        {
            FSLogger.InfoC("ToolsMenuView Create");

            // The outer layout resizes with its content, stretches to the UI area and aligns
            // right-fill inside fullviewLayout.
            this.toolsfullLayout = new Tizen.TV.FLUX.Component.Layout(Tizen.TV.FLUX.Component.LayoutTypes.Vertical)
            {
                Name = "ToolsFullLayout "
            };
            this.toolsfullLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Resizing;
            this.toolsfullLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Resizing;
            this.toolsfullLayout.LayoutParam.ExpandWidthToUIArea = true;
            this.toolsfullLayout.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.RightFill;
            this.fullviewLayout.Add(this.toolsfullLayout);

            this.toolsLayout = new Tizen.TV.FLUX.Component.Layout(Tizen.TV.FLUX.Component.LayoutTypes.Vertical)
            {
                Name = "ToolsLayout",
                BackgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.4f),
                UnitSizeWidth = 82
            };
            // The background is chosen once at creation; a later change to the high contrast flag
            // shows only after the menu is destroyed and built again.
            if (CommonFlag.HighContrastFlag)
            {
                this.toolsLayout.BackgroundImage = DB.PATH_ROOT + "shared/res/acc_list_2depth_bg.webp";
            }
            else
            {
                this.toolsLayout.BackgroundImage = DB.PATH_ROOT + "shared/res/list_2depth_bg.webp";
            }
            this.toolsLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Resizing;
            // Fixed width set by UnitSizeWidth above, while the height follows the list.
            this.toolsLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedSize;
            this.toolsLayout.LayoutParam.ItemGap = 0;
            this.toolsfullLayout.Add(this.toolsLayout);

            this.fullviewLayout.UpdateLayout();
        }

        private void AddListVToLayout(string strFocusItemId = "", bool bForceFocusPreItem = false)
        {
            //Create ListV
            this.listV = new ListV("P_ListV_01")
            {
                Name = "ListV",
                BackgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.4f)
            };
            this.listV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Resizing;
            this.listV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.DependToChild;
            this.listV.BounceBackEnabled = false;
            this.toolsLayout.Add(this.listV);
            // Bridge Setting
            this.bridgeSingleGroup = new ToolsMainListVBridge(dataList);
            this.listV.SetBridge(this.bridgeSingleGroup);
            this.fullviewLayout.UpdateLayout();
            // Set Event
            this.listV.ItemClickEvent += this.OnListVItemClickEvent;
            this.listV.ListEvent += this.OnListVEvent;

            // Focus is placed before the last layout update so the list lays out with the chosen
            // item focused.
            FocusToToolsMenu(strFocusItemId, bForceFocusPreItem);

            // Set Focus
            this.fullviewLayout.UpdateLayout();
        }

        //EventHandler
        private void OnListVEvent(object sender, ListV.ListEventArgs e)
        {
            // ItemSelected fires when focus moves onto an item; ItemUnSelected when it leaves one.
            if (e.EventType == ListV.ListEventType.ItemSelected)
            {
                // Only a focused TextTileSingleLine view, taken from the second entry of the event
                // data array, triggers the spoken text.
                if (((object[])e.data)[1] is TextTileSingleLine)
                {
                    PlayTTSTextByMenuIndex();
                }

                // The index comes from the list's current focus, not from the event, and is
                // checked against dataList before use.
                this.listV.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
                FSLogger.Info($"itemIndex : {itemIndex}");
                if (itemIndex < 0 || itemIndex >= this.dataList.Count)
                {
                    return;
                }

                this.strPreFocusedItem = this.dataList[itemIndex].ID;
                FSLogger.Info("strPreFocusedItem : " + this.strPreFocusedItem);

                // Records the focused item ID with a "NORMAL_ITEM@" prefix for the smoke test
                // utility.
                CommonUtil.UpdateSmokeTest("NORMAL_ITEM@" + this.dataList[itemIndex].ID);

                // Update Debug Message
                if (GUIConfig.DebugMode)
                {
                    // In debug mode a multi-line string with provider info, parent and focus menu
                    // IDs, styles and selected option index is logged and sent to the debug info
                    // view.
                    string str = string.Empty;
                    Singleton<DataProvider>.GetInstance().GetProviderInfo(this.dataList[itemIndex].ID, 0, ref str);
                    string strInfo = str
                                   + "\nPage MenuID: " + this.dataList[itemIndex].Parent
                                    + "\nFocus MenuID: " + dataList[itemIndex].ID + "  Style: " + dataList[itemIndex].Style
                                    + "  selectStyle: " + this.dataList[itemIndex].UIStyle
                                    + "\noptions selected: " + this.dataList[itemIndex].OptionSelectIndex;

                    FSLogger.Error(strInfo);
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowDebugInfo, new object[] { strInfo });
                }
                else if (GUIConfig.GetImageType() == GUIConfig.E_IMAGE_TYPE.IMAGE_TYPE_DEBUG)
                {
                    // With a debug image build only the menu ID plus any non-empty provider info
                    // is shown.
                    string dataInfo = string.Empty;
                    Singleton<DataProvider>.GetInstance().GetProviderInfo(this.dataList[itemIndex].ID, 0, ref dataInfo);
                    string strInfo = "[MenuID]: " + this.dataList[itemIndex].ID;
                    if (!string.IsNullOrEmpty(dataInfo))
                    {
                        strInfo += " " + dataInfo;
                    }
                    FSLogger.Error(strInfo);
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowDebugInfo, new object[] { strInfo });
                }
            }
            else if (e.EventType == ListV.ListEventType.ItemUnSelected)
            {
                // Leaving an item closes any option list opened for it.
                ToolsMenuListOption.Instance.DestroyListOption();
            }
        }

        private void OnListVItemClickEvent(object sender, ListV.ItemClickEventArgs e)
        {
            FSLogger.InfoC("OnListVItemClickEvent");
            // Disabled items skip all style handling and show a toast with the translated "not
            // available" text and the value 3000.
            if (this.dataList[e.ItemIndex].Enable == true)
            {
                if (sender is ListV)
                {
                    FSLogger.InfoC(this.dataList[e.ItemIndex].ID + " UIStyle:" + this.dataList[e.ItemIndex].UIStyle);

                    // The OQC test hook runs for this one ID before the style dispatch, so the
                    // item still gets its normal click handling.
                    if (this.dataList[e.ItemIndex].ID == "tools-e-pop")
                    {
                        OQCTestUtil.OqcAutoTest(this.dataList[e.ItemIndex].ID, OQCTestUtil.OQC_TEST_TYPE.OQC_OPERATION, "", -1);
                    }

                    // Option-list styles react only to "Click" or "Execute" events.
                    if (this.dataList[e.ItemIndex].UIStyle == "ctxpopup" || this.dataList[e.ItemIndex].UIStyle == "popup.optionlist")
                    {
                        if (e.Type == "Click" || e.Type == "Execute")
                        {
                            FSLogger.InfoC("Click");
                            // PIN-protected items show a PIN popup whose ShowItemSublist handler
                            // carries the same group index, item index and view, and return so the
                            // option list is not opened directly here.
                            if (Singleton<DataManager>.GetInstance().GetItemPinFlag(this.dataList[e.ItemIndex].ID))
                            {
                                Dictionary<PopupHandlerType, ButtonSelectHandler> handlerDic = new Dictionary<PopupHandlerType, ButtonSelectHandler>()
                                {
                                    {PopupHandlerType.ShowItemSublist,  PopupGUIUtil.GetCloseAndShowToolsSublistHandler(e.GroupIndex, e.ItemIndex, e.ItemView)},
                                };
                                PopupAttributes attribute = PopupGUIUtil.GetEnterPinPopupAttributes(handlerDic, dataList[e.ItemIndex].ID);
                                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new ViewEventArgs(new object[] { attribute, true }));
                                return;
                            }

                            CreateListOption(e.GroupIndex, e.ItemIndex, e.ItemView);
                        }
                    }
                    else if ((this.dataList[e.ItemIndex].UIStyle == "application"))
                    {
                        if(e.Type == "Click" || e.Type == "Execute")
                        {
                            // The app name and launch arguments both come from DataProvider by
                            // item ID; NUI focus is then cleared.
                            string itemUIName = "";
                            Singleton<DataProvider>.GetInstance().GetItemSettingsUIName(dataList[e.ItemIndex].ID, ref itemUIName);
                            FSLogger.InfoC("itemUIName : " + itemUIName);

                            Dictionary<string, string> launchArgsList = Singleton<DataProvider>.GetInstance().GetItemSettingsUIArgsList(dataList[e.ItemIndex].ID);

                            DeepLinkUtil.LaunchApp(itemUIName, launchArgsList, null, true);
                            Tizen.NUI.FocusManager.Instance.ClearFocus();
                        }
                    }
                    else if (this.dataList[e.ItemIndex].UIStyle == "actionwindow")
                    {
                        if (e.Type == "Click" || e.Type == "Execute")
                        {
                            // Only the picture demo item is handled for this style; it hides the
                            // panel but leaves it created, so the next Show re-shows it and moves
                            // focus.
                            if(this.dataList[e.ItemIndex].ID == "tools-picture-demo")
                            {
                                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new ViewEventArgs(new object[] { PopupGUIUtil.GetPictureDemoPopupAttributes(), true }));
                                this.toolsfullLayout.Hide();
                                this.bToolsMenuShowing = false;
                            }
                        }
                    } 
                }
            }
            else
            {
                //disabled Item 
                FSLogger.InfoC("This Item Is Disabled!!");
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup,
                    new object[] { PopupGUIUtil.GetFullViewCommonToastPopupAttributes(
                            Singleton<DataProvider>.GetInstance().GetTranslationStr("TV_SID_THIS_FUNCTION_ISNT_AVAILABLE"), 3000u), true });
            }
        }

        public void CreateListOption(int groupIndex, int itemIndex, Tizen.TV.FLUX.Component.Component view)
        {
            FSLogger.InfoC("CreateListOption");
            // A null view means there is no tile to anchor the option list to, so nothing happens.
            if (view == null)
            {
                return;
            }
            // Focus moves to the clicked tile first, then the option list is built from that
            // item's data.
            Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(view);
            ToolsMenuListOption.Instance.CreateToolsMenuListOption(dataList[itemIndex], view);
        }

        private void PlayTTSTextByMenuIndex()
        {
            FSLogger.InfoC("PlayTTSTextByMenuIndex");
            // Before any item is focused the index can be outside the list, which is logged and
            // skipped.
            this.listV.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
            FSLogger.InfoC($"groupIndex:{groupIndex} , itemIndex:{itemIndex}");
            if (itemIndex < 0 || itemIndex >= this.dataList.Count)
            {
                FSLogger.Error($"invalid itemIndex : {itemIndex}");
                return;
            }
            string strTTSText = "";
            // The text is the 1-based position, the main text, the selected option name for
            // "title.value" items and a disabled marker; for example item index 2 "Sound" with
            // option "On" selected and disabled gives "3,Sound,On,disabled".
            strTTSText = strTTSText + (itemIndex + 1).ToString() + "," + this.dataList[itemIndex].MainText;
            if (dataList[itemIndex].Style == "title.value")
            {
                strTTSText = strTTSText + "," + this.dataList[itemIndex].Options[this.dataList[itemIndex].OptionSelectIndex].OptionValueName;
            }
            if (this.dataList[itemIndex].Enable == false)
            {
                strTTSText += ",disabled";
            }

            FSLogger.InfoC("TTSString : " + strTTSText);

            TTSWrapper.Instance.Play(strTTSText, 150, null);
        }

        public void FocusToToolsMenu(string strFocusItemId = "", bool bForceFocusPreItem = false)
        {
            FSLogger.InfoC($"strFocusItemId {strFocusItemId}, strPreFocusedItem {this.strPreFocusedItem}, bForceFocusPreItem {bForceFocusPreItem}");
            // The force flag overrides any ID passed in with the remembered one.
            if (bForceFocusPreItem)
            {
                strFocusItemId = this.strPreFocusedItem;
            }

            // Falls back to 0 when no ID matches, including an empty ID; the match uses item.Index
            // rather than the loop position, and group 0 is always used.
            int itemIndex = 0;
            foreach (ToolsItemData item in this.dataList)
            {
                if (item.ID == strFocusItemId)
                {
                    itemIndex = item.Index;
                    break;
                }
            }
            FSLogger.Info($"itemIndex : {itemIndex}");
            this.listV.SetFocusTo(0, itemIndex);

            // Every focus call also marks the tools view as current.
            CurrentState.CurrentView = AppView.View_Tools;
        }

        public void SetToolsMenuViewPreFocusedItem(string strFocusItemId = "")
        {
            FSLogger.Info("strFocusItemId :" + strFocusItemId);
            // Only stores the ID; it takes effect on the next FocusToToolsMenu call with
            // bForceFocusPreItem set.
            this.strPreFocusedItem = strFocusItemId;
        }
    }
}
