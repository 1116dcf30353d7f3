/*
 * Shows a dropdown list of option names for one tools menu item and applies the option that is
 * picked. CreateToolsMenuListOption first adds an overlay component to the parent; the overlay
 * consumes key, wheel and hover input and closes the popup on a short tap. It then attaches a
 * ListOption filled from the item's Options, moves focus to it and registers the popup as the
 * current sub-popup. A click stores the chosen option value through DataProvider, updates the
 * saved focus tile and may rebuild the tools menu. Each closing path ends in DestroyListOption,
 * which unhooks handlers, disposes both views, restores focus and clears the sub-popup.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    public class ToolsMenuListOption : ISubPopup
    {
        /// <summary>
        /// Backing field for Instance. It is created on the first Instance access and stays null
        /// until then.
        /// </summary>
        public static ToolsMenuListOption toolsMenuListOption;

        /// <summary>
        /// The view that had focus when the list opened. DestroyListOption gives focus back to it,
        /// and SelectListItem writes the chosen option name into it when it is a
        /// TextTileSingleLine.
        /// </summary>
        private View savedFocusView;
        private ListOption listOption;
        /// <summary>
        /// The item being shown. Its Options are indexed by list row throughout, so OptionList, the
        /// ListOption rows and Options must stay in the same order.
        /// </summary>
        private ToolsItemData toolsItemData;

        protected List<string> OptionList { get; set; }

        /// <summary>
        /// Time of the last primary touch-down on the overlay. It is compared with the release time
        /// to detect a short tap.
        /// </summary>
        private uint PrimaryTouchDownTime;

        public static ToolsMenuListOption Instance
        {
            get
            {
                if (toolsMenuListOption == null)
                {
                    toolsMenuListOption = new ToolsMenuListOption();
                }
                return toolsMenuListOption;
            }
        }

        protected Component overComponent;

        public void CreateToolsMenuListOption(ToolsItemData data, Component parent)
        {
            FSLogger.InfoC("CreateToolsMenuListOption");

            this.toolsItemData = data;
            // An already open list is torn down first, so a second call does not leave two
            // overlays or stale handlers attached.
            if (this.listOption != null)
            {
                DestroyListOption();
            }
            // The overlay is 10 units wider than the parent and four standard panel heights tall,
            // centred on the parent, so it covers the area around the list.
            this.overComponent = new Component()
            {
                //  should fill popup parent
                UnitSizeWidth = ((FluxView)parent).UnitSizeWidth + 10,
                UnitSizeHeight = CommonUIData.StandardPanelHeight * 4,
            };
            FSLogger.Info($"{overComponent.UnitSizeWidth},{overComponent.UnitSizeHeight}");
            this.overComponent.TouchEvent += OnOverComponentTouchEvent;
            this.overComponent.ParentOrigin = ParentOrigin.Center;

            this.overComponent.WheelEvent += OnOverComponentWheelEvent;
            this.overComponent.PivotPoint = ParentOrigin.Center;
            // Hover, touch and tap input are enabled so that the overlay receives the events its
            // handlers consume.
            this.overComponent.InputEnabler["Hover"] = true;
            this.overComponent.InputEnabler["Touch"] = true;
            this.overComponent.InputEnabler["Tap"] = true;
            this.overComponent.PositionUsesPivotPoint = true;
            this.overComponent.KeyEvent += OnOverComponentKeyEvent;
            this.overComponent.HoverEvent += OnOverComponentHoverEvent;
            this.overComponent.RaiseToTop();
            parent.Add(this.overComponent);
            parent.UpdateLayout();

            // Each row is 10 units high, and up to three rows show before wrapping. The row height
            // is repeated in the optionHeight calculation below.
            this.listOption = new ListOption("P_ListOption_02")
            {
                Name = "SubMenu",
                UnitSizeWidth = 49,
                ItemHeight = 10,
                MaxWrapItemNum = 3,
                ItemDividerEnabled = true,
                InheritScale = true,
                Focusable = true,
                DrawMode = DrawModeType.Overlay2D
            };
            parent.Attach(this.listOption);
            // Must run before the rows are built, because dataItems are created from OptionList.
            InitialOptions(toolsItemData);

            List<ListOption.ItemData> dataItems = new List<ListOption.ItemData>();
            if (OptionList != null)
            {
                for (int i = 0; i < OptionList.Count; i++)
                {
                    ListOption.ItemData itemData;
                    itemData = new ListOption.ItemData()
                    {
                        MainText = OptionList[i]
                    };

                    dataItems.Add(itemData);
                }
            }
            this.listOption.AddData(dataItems);

            // Converts the parent's screen Y into 8-pixel steps, rounded up. For example, Y = 500
            // gives 62, plus 1 for the remainder of 4, so 63. Parent must be non-null, as it
            // already is above.
            int popupPosition = (int)(parent?.ScreenPosition.Y / 8f) + (parent?.ScreenPosition.Y % 8f > 0 ? 1 : 0);
            int panelHeight = 135;
            // Uses 10 per row plus 7. With 3 options this gives 37, and 63 + 37 = 100 is below
            // 135, so the list opens downward.
            int optionHeight = dataItems.Count * 10 + 7;

            // A list that would reach past the panel height is anchored at the parent's bottom and
            // opens upward. In right-to-left layouts the right edge is the anchor instead of the
            // left.
            if (popupPosition + optionHeight < panelHeight)
            {
                FSLogger.InfoC("Down");
                this.listOption.ParentOrigin = CurrentState.CurrentUIDirection == UIDirection.LTR ? ParentOrigin.TopLeft : ParentOrigin.TopRight;
                this.listOption.PivotPoint = CurrentState.CurrentUIDirection == UIDirection.LTR ? ParentOrigin.TopLeft : ParentOrigin.TopRight;
                this.listOption.UnitPositionY = 0;
            }
            else
            {
                FSLogger.InfoC("Up");
                this.listOption.ParentOrigin = CurrentState.CurrentUIDirection == UIDirection.LTR ? ParentOrigin.BottomLeft : ParentOrigin.BottomRight;
                this.listOption.PivotPoint = CurrentState.CurrentUIDirection == UIDirection.LTR ? ParentOrigin.BottomLeft : ParentOrigin.BottomRight;
                this.listOption.UnitPositionY = 0;
            }
            this.listOption.PositionUsesPivotPoint = true;

            this.listOption.KeyEvent += OnListOptionKeyEvent;
            this.listOption.ItemClickEvent += OnListOptionItemClickEvent;
            this.listOption.ListEvent += OnListOptionListEvent;
            this.listOption.HoverEvent += OnListOptionHoverEvent;
            FSLogger.InfoC("Style " + toolsItemData.Style);
            // Only "title.value" items mark the current option as selected, but every item still
            // gets focus on OptionSelectIndex.
            if (toolsItemData.Style == "title.value")
            {
                this.listOption.SelectItemIndex = toolsItemData.OptionSelectIndex;
            }
            // Focus is saved before it moves to the list, so DestroyListOption can return it and
            // SelectListItem can update that tile.
            this.savedFocusView = FocusManager.Instance.GetCurrentFocusView();
            FocusManager.Instance.SetCurrentFocusView(this.listOption);
            this.listOption.SetFocusTo(toolsItemData.OptionSelectIndex);
            CurrentState.CurrentSubPopup = this;
            PlayTTSText(toolsItemData.OptionSelectIndex);
        }
        /// <summary>
        /// Rebuilds OptionList from the item's option display names, one per option, in the same
        /// order.
        /// </summary>
        private void InitialOptions(ToolsItemData data)
        {
            OptionList = new List<string>();
            foreach (var item in data.Options)
            {
                OptionList.Add(item.OptionValueName);
            }
        }
        /// <summary>
        /// Returning true consumes every key event that reaches the overlay. The list handles its
        /// own keys in OnListOptionKeyEvent.
        /// </summary>
        private bool OnOverComponentKeyEvent(object source, View.KeyEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Consumes wheel events so they do not propagate past the overlay.
        /// </summary>
        private bool OnOverComponentWheelEvent(object source, View.WheelEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// A primary-button press records its time. On release, the popup closes and the event is
        /// consumed only if the press lasted less than GUIConfig.longPressedTime. Long presses and
        /// other buttons return false.
        /// </summary>
        protected virtual bool OnOverComponentTouchEvent(object source, View.TouchEventArgs e)
        {
            // destroy popup on a short tap
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if(e.Touch.GetState(0) == PointStateType.Up)
                {
                    if (e.Touch.GetTime() - PrimaryTouchDownTime < GUIConfig.longPressedTime)
                    {
                        DestroyListOption();
                        return true;
                    }
                }
            }
            return false;
        }

        private bool OnOverComponentHoverEvent(object source, View.HoverEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// On key-down, Back closes the list, and Up and Down are consumed. Other keys, and all
        /// key-up events, return false.
        /// </summary>
        private bool OnListOptionKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.Info("OnListOptionKeyEvent");
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    DestroyListOption();
                    return true;
                }
                else if (e.Key.KeyPressedName == "Up" || e.Key.KeyPressedName == "Down")
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Ignores clicks that arrive after the list has been destroyed.
        /// </summary>
        private void OnListOptionItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            if (this.listOption == null)
            {
                return;
            }
            FSLogger.Info("click");

            //Delete contents
            if (toolsItemData.ID == "delete-contents-list")
            {
                DestroyListOption();
                string strDisplayText = TextResourceHelper.GetText("TV_SID_MIX_WANT_TO_DLELTE").Replace("<<A>>", toolsItemData.Options[e.ItemIndex].OptionValueName);
                FSLogger.Info("strDisplayText : " + strDisplayText);
                List<Button> listBtn = new List<Button>()
                {
                    Buttons.OkButton(() => {
                        FSLogger.Info("delete demo : " + toolsItemData.Options[e.ItemIndex].OptionValue);
                        Singleton<DataProvider>.GetInstance().SetItemValue(toolsItemData.ID, toolsItemData.Options[e.ItemIndex].OptionValue, false);
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new object[] { PopupGUIUtil.GetFullViewCommonToastPopupAttributes(Singleton<DataProvider>.GetInstance().GetTranslationStr("TV_SID_DELETED_SUCCESSFULLY_KR_ED"), 3000u), true });

                        ToolsMenuView.Instance.Destroy();
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowToolsMenu, new object[] { toolsItemData.ID });
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, (object[])null);
                    }),
                    Buttons.CancelButton()
                };
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new ViewEventArgs(new object[] { PopupGUIUtil.GetFullViewCommonSmallBottomPopupAttributes(strDisplayText, listBtn, 0, 60000u), true }));
            }
            else
            {
                FSLogger.Info("ID : " + toolsItemData.ID);
                // Demo items apply the click even when it repeats the current choice. The tools
                // menu is rebuilt only when SelectItemIndex reads 1 and row 0 was clicked.
                if (toolsItemData.ID == "tools-demo")
                {
                    SelectListItem(e.ItemIndex);
                    FSLogger.Info($"SelectItemIndex : {listOption.SelectItemIndex},e.ItemIndex : {e.ItemIndex}");
                    if ((listOption.SelectItemIndex == 1) && (e.ItemIndex == 0))
                    {
                        ToolsMenuView.Instance.Destroy();
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowToolsMenu, new object[] { toolsItemData.ID });
                    }
                }
                else
                {
                    // For other items, clicking the row already marked as selected changes
                    // nothing. A changed choice for "tools-e-pop" also rebuilds the whole tools
                    // menu.
                    if (listOption.SelectItemIndex != e.ItemIndex)
                    {
                        SelectListItem(e.ItemIndex);
                        if (toolsItemData.ID == "tools-e-pop")
                        {
                            ToolsMenuView.Instance.Destroy();
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowToolsMenu, new object[] { toolsItemData.ID });
                        }
                    }
                }
                // The list closes after every click that is not a delete.
                DestroyListOption();
            }
        }

        /// <summary>
        /// On a focus change, the fourth entry of param is used as the focused row and read aloud.
        /// Out-of-range values are dropped in PlayTTSText.
        /// </summary>
        private void OnListOptionListEvent(object sender, ListBase.ListEventArgs e)
        {
            if (e.EventType == ListBase.ListEventType.FocusChanged)
            {
                PlayTTSText(e.param[3]);
            }
        }

        private bool OnListOptionHoverEvent(object source, View.HoverEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Applies option idx. The option name is written into the saved tile, and
        /// OptionSelectIndex is updated, only when that tile is a TextTileSingleLine. The item is
        /// then refreshed and its value stored. Any exception, such as an idx outside Options, is
        /// logged and swallowed, and later steps are skipped.
        /// </summary>
        private void SelectListItem(int idx)
        {
            try
            {
                FSLogger.InfoC($"idx:{idx}");
                TextTileSingleLine _selected = savedFocusView as TextTileSingleLine;
                if (_selected != null)
                {
                    _selected.SubText1 = OptionList[idx];
                    toolsItemData.OptionSelectIndex = idx;
                }
                ToolsItemDataManager.Instance.UpdataShowItemList(toolsItemData);
                Singleton<DataProvider>.GetInstance().SetItemValue(toolsItemData.ID, toolsItemData.Options[idx].OptionValue, false);
                FSLogger.InfoC("OptionValue:" + toolsItemData.Options[idx].OptionValue);
                // Choosing any usemode option whose name is not "Retail Mode" calls
                // SetWindowVisible with false.
                if (toolsItemData.ID == "tools-usemode" && OptionList[idx] != "Retail Mode")
                {
                    FSLogger.ErrorC("close view");
                    CurrentState.SetWindowVisible.Invoke(false, true);
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// Width of the open list, or 0 when no list is open.
        /// </summary>
        public float SubMenuWidth => this.listOption?.SizeWidth ?? 0;

        /// <summary>
        /// Each part is checked for null, so calling this with nothing open only clears
        /// CurrentSubPopup. Handlers are detached before each view is disposed.
        /// </summary>
        public void DestroyListOption()
        {
            if (this.listOption != null)
            {
                this.listOption.KeyEvent -= OnListOptionKeyEvent;
                this.listOption.ItemClickEvent -= OnListOptionItemClickEvent;
                this.listOption.ListEvent -= OnListOptionListEvent;
                this.listOption.HoverEvent -= OnListOptionHoverEvent;

                EraseUtil.DisposeAndErase(ref listOption);
                this.listOption = null;
            }
            if (this.overComponent != null)
            {
                overComponent.TouchEvent -= OnOverComponentTouchEvent;
                overComponent.WheelEvent -= OnOverComponentWheelEvent;
                overComponent.KeyEvent -= OnOverComponentKeyEvent;
                overComponent.HoverEvent -= OnOverComponentHoverEvent;

                EraseUtil.DisposeAndErase(ref overComponent);
                this.overComponent = null;
            }
            // Focus is handed back only once, because savedFocusView is cleared afterwards.
            if (this.savedFocusView != null)
            {
                FSLogger.Info("set focus view to savedFocusView");
                FocusManager.Instance.SetCurrentFocusView(this.savedFocusView);
                this.savedFocusView = null;
            }
            CurrentState.CurrentSubPopup = null;
        }

        /// <summary>
        /// Reads out the 1-based position and the option name. For example, index 0 with the name
        /// "Off" gives "1,Off". Indexes outside Options are logged and nothing is spoken.
        /// </summary>
        private void PlayTTSText(int focusIndex)
        {
            FSLogger.InfoC("PlayTTSTextByMenuIndex");
            if (focusIndex < 0 || focusIndex >= toolsItemData.Options.Count)
            {
                FSLogger.Error("invalid index : " + focusIndex);
                return;
            }
            string strTTS = "";
            strTTS += (focusIndex + 1).ToString() + "," + toolsItemData.Options[focusIndex].OptionValueName;

            FSLogger.InfoC("TTSString : " + strTTS);

            TTSWrapper.Instance.Play(strTTS, 150u, null, null);
        }

        /// <summary>
        /// Both sub-popup callbacks, a click outside the popup and the parent list starting a touch
        /// scroll, close the list.
        /// </summary>
        public virtual void MouseClickOutOfRange()
        {
            DestroyListOption();
        }

        public virtual void ParentListTouchScrollStarted()
        {
            DestroyListOption();
        }

        /// <summary>
        /// Reports the class name as this sub-popup's type.
        /// </summary>
        public virtual string GetSubType()
        {
            return nameof(ToolsMenuListOption);
        }
    }
}
