/*
 * Builds a dropdown option list beside a parent component, fills it from SubListItemData, fades it
 * in, and turns its key, click and focus events into calls on OnItemClicked and OnKeyProcessed.
 * SubPopup, the base, first adds a large centered overlay that swallows wheel events and turns
 * short primary taps into OnHide. The constructor creates and positions the list, and callers then
 * use TrySetFocus or TrySetSelect, ShowSubList, HideSubList and finally Dispose. currentFocusIndex
 * is written by list focus events and read by the click handler, while beginSelectIndex is set by
 * TrySetFocus and read by the back, home and exit keys.
 */
#define PROFILE_ON
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class SubList : SubPopup
    {
        ListOption buttonList;
        InnerLine innerLine;
        FluxAnimation showAnimation;

        /// <summary>
        /// Row i of the list is always built from dataList[i], so an index from the list is used
        /// directly as an index into this collection.
        /// </summary>
        IReadOnlyList<SubListItemData> dataList;
        List<ListOption.ItemData> itemDataList;
        /// <summary>
        /// Touch time of the last primary press on the overlay, compared with the release time to
        /// tell a tap from a long press.
        /// </summary>
        uint PrimaryTouchDownTime = 0;
        /// <summary>
        /// Set by ShowSubList and cleared by HideSubList, so a hide while already hidden returns
        /// early and does nothing.
        /// </summary>
        bool FlagShow = false;
        /// <summary>
        /// Follows the list's UpdateFocusInfo events and is reset to 0 on hide; the click handler
        /// reports this index, not the clicked row's index.
        /// </summary>
        int currentFocusIndex = 0;
        /// <summary>
        /// The row focused when TrySetFocus was called; back, home and exit keys send it again to
        /// OnItemClicked when that item has preview.
        /// </summary>
        int beginSelectIndex = 0;

        TileSelectStyle strTileSelectStyle = TileSelectStyle.PopupOptionlist;
        /// <summary>
        /// Row height used by CreateButtons; the constructor overwrites it from its itemHeight
        /// argument before the list is built.
        /// </summary>
        int ButtonItemHeight = 9;
        public NSTileViewModel parentTile = null ;
        public Action<int, bool, bool> OnItemClicked { get; set; }
        public Action<string> OnKeyProcessed { get; set; }
        /// <summary>
        /// While true, the next spoken focus text also includes the parent tile title and the item
        /// count; HideSubList sets it back to true.
        /// </summary>
        bool firstTTS = true;

        public SubList(IReadOnlyList<SubListItemData> datas, ComponentWrapper parent, GUIConfig.VerticalDirection direction, int height, int itemHeight = 9, NSTileViewModel parentTile = null) : base(parent)
        {

            CurrentState.CurrentSubPopup = this;
            this.dataList = datas;
            this.ButtonItemHeight = itemHeight;
            this.parentTile = parentTile;
            // buttonList is created inside this call, so it must run before the origin and pivot
            // settings below.
            CreateButtons(height);

            // Down anchors the list's top edge to the parent's top; otherwise bottom meets bottom.
            // Horizontally it uses the right corner, or the left one in RTL.
            if (direction == GUIConfig.VerticalDirection.Down)
            {
                this.buttonList.ParentOrigin = (CurrentState.CurrentUIDirection == UIDirection.RTL) ? Tizen.NUI.ParentOrigin.TopLeft : Tizen.NUI.ParentOrigin.TopRight;
                this.buttonList.PivotPoint = (CurrentState.CurrentUIDirection == UIDirection.RTL) ? Tizen.NUI.ParentOrigin.TopLeft : Tizen.NUI.ParentOrigin.TopRight;
                this.buttonList.UnitPositionY = 0;
            }
            else
            {
                this.buttonList.ParentOrigin = (CurrentState.CurrentUIDirection == UIDirection.RTL) ? Tizen.NUI.ParentOrigin.BottomLeft : Tizen.NUI.ParentOrigin.BottomRight;
                this.buttonList.PivotPoint = (CurrentState.CurrentUIDirection == UIDirection.RTL) ? Tizen.NUI.ParentOrigin.BottomLeft : Tizen.NUI.ParentOrigin.BottomRight;
                this.buttonList.UnitPositionY = 0;
            }

            // With the pivot used for position and set equal to the parent origin, the chosen
            // corner of the list sits exactly on the same corner of the parent.
            this.buttonList.PositionUsesPivotPoint = true;
            this.buttonList.UpdateLayout();
        }

        /// <summary>
        /// Expects dataList to hold at least one item, since the width and the UI style are both
        /// taken from dataList[0].
        /// </summary>
        public void CreateButtons(int height)
        {
            buttonList = new ListOption("P_ListOption_02")
            {
                UnitSizeHeight = height,
                ItemHeight = ButtonItemHeight,
                RowGap = 1,
                DrawMode = DrawModeType.Overlay2D
            };

            // The caption division menu gets a wider list of 60 units; every other menu uses 45.
            if (dataList[0]?.menuID == "acc_caption-division")
            {
                buttonList.UnitSizeWidth = 60;
            }
            else
            {
                buttonList.UnitSizeWidth = 45;
            }
            // Keeps touch, gesture and hover events on the list from being passed on to its parent
            // views.
            buttonList.DispatchTouchEvents = false;
            buttonList.DispatchGestureEvents = false;
            buttonList.DispatchParentHoverEvents = false;


            buttonList.ThemeBackgroundPlaneColorChip = "CC_BG14100";

            // The key handler sits on the inner ListV element when one exists; Dispose looks it up
            // the same way to detach it.
            ListV listV = buttonList.GetElement("ListV") as ListV;
            if (null != listV)
            {
                listV.KeyEvent += OnKeyEvent;
            }
            buttonList.ItemClickEvent += OnItemClickEvent;
            buttonList.ListEvent += OnListEvent;


            parent.Attach(buttonList);

            itemDataList = new List<ListOption.ItemData>();
            string strUiStyle="";
            // The UI style is read once for the first item's menuID and applies to every row; only
            // "popup.icon.optionlist" selects the icon layout.
            Singleton<DataProvider>.GetInstance().GetItemSettingsUIStyle(dataList[0]?.menuID, ref strUiStyle);
            FSLogger.InfoC($"menuID {dataList[0]?.menuID}, strUiStyle {strUiStyle}");
            strTileSelectStyle = strUiStyle=="popup.icon.optionlist" ? TileSelectStyle.PopupIconOptionlist : TileSelectStyle.PopupOptionlist;
            for (int i = 0; i < dataList.Count; i++)
            {
                ListOption.ItemData itemData = new ListOption.ItemData()
                {
                    MainText = dataList[i].displayName,
                };
                // Icons are set only in icon style and only for items with iconNormal; disabled
                // items show iconDimmed. Focused icons are added later by OnListEvent.
                if(strTileSelectStyle == TileSelectStyle.PopupIconOptionlist
                    && !string.IsNullOrEmpty(dataList[i].iconNormal))
                {
                    FSLogger.InfoC($"iconNormal {dataList[i].iconNormal}");
                    if (dataList[i].enable == false)
                    {
                        itemData.MainImageURL = dataList[i].iconDimmed;
                    }
                    else
                    {
                        itemData.MainImageURL = dataList[i].iconNormal;
                    }
                }

                itemDataList.Add(itemData);
            }

            buttonList.AddData(itemDataList);

            // Corner radius is 2 when rounded corners are supported and 0 otherwise; the line is
            // sized to fill the whole list.
            innerLine = new InnerLine()
            {
                UnitCornerRadius = (float)(GUIConfig.ROUND_CORNER_SUPPORT ? 2 : 0)
            };
            innerLine.WidthResizePolicy = ResizePolicyType.FillToParent;
            innerLine.HeightResizePolicy = ResizePolicyType.FillToParent;
            buttonList.Add(innerLine);

            // Built once per instance. Opacity is animated to 1, so the show path's starting value
            // of 0.5 fades up to full.
            if (showAnimation == null)
            {
                showAnimation = new FluxAnimation(500) { Looping = false, EndAction = Animation.EndActions.StopFinal };
                showAnimation.Clear();
                showAnimation.AnimateTo(buttonList, "Opacity", 1, 0, 200, new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f)));
            }
        }

        /// <summary>
        /// Base Dispose runs first and removes the overlay and clears CurrentSubPopup. Each part is
        /// then nulled after release, so a part already released is skipped here.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (showAnimation != null)
            {
                showAnimation.Stop();
                showAnimation.Clear();
                showAnimation.Dispose();
                showAnimation = null;
            }
            if (itemDataList != null)
            {
                itemDataList.Clear();
                itemDataList = null;
            }
            if (buttonList != null)
            {
                // The list is detached and all three handlers removed before disposal, so no event
                // reaches this object through a released list.
                parent.Detach(buttonList);
                buttonList.ItemClickEvent -= OnItemClickEvent;
                buttonList.ListEvent -= OnListEvent;

                ListV listV = buttonList.GetElement("ListV") as ListV;
                if (null != listV)
                {
                    listV.KeyEvent -= OnKeyEvent;
                }
                buttonList.Dispose();
                buttonList = null;
            }
        }

        public void TrySetSelect(int selectIndex)
        {
            buttonList.SelectItemIndex = selectIndex;
        }

        public int TryGetSelectIndex()
        {
            return buttonList.SelectItemIndex;
        }

        /// <summary>
        /// Moves framework focus to the list and then to the row, and stores the row as both the
        /// current and the starting index.
        /// </summary>
        public void TrySetFocus(int focusIndex)
        {
            FocusManager.Instance.SetCurrentFocusView(buttonList);
            buttonList.SetFocusTo(focusIndex);
            currentFocusIndex = focusIndex;
            beginSelectIndex = focusIndex;
        }

        /// <summary>
        /// Enable state is applied again on every show; a null entry counts as enabled.
        /// </summary>
        public void ShowSubList(bool withAni = true)
        {
            FlagShow = true;
            for (int i = 0; i < dataList.Count; i++)
            {
                if (dataList[i]?.enable ?? true)
                {
                    buttonList.DisableItem(i, false);
                }
                else
                {
                    buttonList.DisableItem(i, true);
                }
            }
            // Animated show starts at half opacity; stopping first makes a repeated show restart
            // the fade instead of continuing it.
            if (withAni)
            {
                buttonList.Opacity = 0.5f;
                buttonList.Show();
                showAnimation.Stop();
                showAnimation.Play();
            }
            else
            {
                buttonList.Opacity = 1;
                buttonList.Show();
            }
        }

        /// <summary>
        /// Hides without disposing, so the same instance can be shown again; focus index and the
        /// first-announcement flag are reset for that next show.
        /// </summary>
        public void HideSubList(bool animate)
        {
            FSLogger.InfoC($"{this.GetType()?.Name}.HideSubList animate={(animate ? 'T' : 'F')}, FlagShow = {(FlagShow ? 'T' : 'F')}");
            if (!FlagShow)
            {
                return;
            }
            buttonList?.Hide();
            this.currentFocusIndex = 0;
            FlagShow = false;
            firstTTS  = true;
        }

        /// <summary>
        /// A primary press and release on the overlay that is shorter than
        /// GUIConfig.longPressedTime calls OnHide and is consumed. For example, down at 1000 and up
        /// at 1100 with a larger threshold hides the list. Longer presses and other buttons return
        /// false.
        /// </summary>
        protected override bool OnComponentTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if (e.Touch.GetState(0) == PointStateType.Up)
                {
                    if (e.Touch.GetTime() - PrimaryTouchDownTime < GUIConfig.longPressedTime)
                    {
                        OnHide?.Invoke();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Every key-down is consumed and reported by name through OnKeyProcessed, and key-up
        /// returns false. Back, home and exit first resend beginSelectIndex as (index, false,
        /// false) when that item has preview.
        /// </summary>
        bool OnKeyEvent(object source, View.KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key.State == Key.StateType.Down)
            {
                if (keyEventArgs.Key.KeyPressedName == "XF86Back" || keyEventArgs.Key.KeyPressedName == "XF86Home"
                    || keyEventArgs.Key.KeyPressedName == "XF86Exit")
                {
                    if (Singleton<DataProvider>.GetInstance().GetItemPreView(dataList[beginSelectIndex].menuID))
                    {
                        this.OnItemClicked?.Invoke(beginSelectIndex, false, false);
                    }
                }
                OnKeyProcessed?.Invoke(keyEventArgs.Key.KeyPressedName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// An index past the end of dataList is ignored. Enabled items report currentFocusIndex as
        /// (index, false, true). Disabled or null items open the disable popup instead, and any
        /// exception is logged.
        /// </summary>
        void OnItemClickEvent(object sender, ListOption.ItemClickEventArgs e)
        {
            try
            {
                FSLogger.InfoC($"itemIndex = {e.ItemIndex}, listCount = {dataList.Count}");

                if (dataList.Count > e.ItemIndex)
                {
                    if (dataList[e.ItemIndex]?.enable ?? false)
                    {
                        OnItemClicked?.Invoke(currentFocusIndex, false, true);
                    }
                    else
                    {
                        string messageForDisable = "";
                        bool messageVisibility = false;
                        // The page-level disable text is the default; a non-empty option-specific
                        // text for this item's menuID and value replaces it.
                        Singleton<DataProvider>.GetInstance().GetItemDisableText(CurrentState.CurrentPageMenuID, ref messageForDisable, ref messageVisibility);
                        string messageForDisableOption = CommonUtil.GetItemOptionDisableText(dataList[e.ItemIndex]?.menuID, dataList[e.ItemIndex]?.value);
                        if (messageForDisableOption != "")
                        {
                            messageForDisable = messageForDisableOption;
                        }
                        FSLogger.InfoC("strMessage : " + messageForDisable);
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new object[] {
                        PopupGUIUtil.GetDisablePopupAttributes(true, messageForDisable)});
                    }
                }
            }
            catch (Exception x)
            {
                FSLogger.ErrorC("Error OnItemClickEvent " + x.ToString());
            }
        }

        void OnListEvent(object sender, ListOption.ListEventArgs e)
        {
            // The event carries four indices: previous, current, and their updated values; only
            // the updated current index drives the logic below.
            int prevIndex = e.param[0], currIndex = e.param[1], updatePrevIndex = e.param[2], updateCurrIndex = e.param[3];
            FSLogger.InfoC($"{e.EventType}, Focus ({prevIndex}, {currIndex}) from to : ({updatePrevIndex}, {updateCurrIndex})");
            if (e.EventType == ListBase.ListEventType.UpdateFocusInfo)
            {
                currentFocusIndex = updateCurrIndex;
                // A negative index means no row is focused, so preview, speech and icon updates
                // are all skipped.
                if (currentFocusIndex < 0)
                {
                    return;
                }
                // A preview on focus needs the focus effect turned on, an enabled item and preview
                // support for its menuID; it is reported as (index, true, false).
                if (InputDeviceManager.Instance.FocusEffectEnabled)
                {
                    if (dataList[currentFocusIndex].enable)
                    {
                        if (Singleton<DataProvider>.GetInstance().GetItemPreView(dataList[currentFocusIndex].menuID))
                        {
                            OnItemClicked?.Invoke(currentFocusIndex, true, false);
                        }
                    }
                    else
                    {
                        FSLogger.InfoC($"Disabled Item: {dataList[currentFocusIndex].displayName}");
                    }
                }
                else
                {
                    FSLogger.InfoC("InValid Focus");
                }
                FSLogger.InfoC("PopupIconOptionlist : " +	dataList[currentFocusIndex].menuID + ", " + CurrentState.CurrentPageMenuID);
                // Caption, RIS image and broadcasting UG RIS items also send a preview update with
                // their menuID and index, whether or not the focus effect is on.
                if (
                    CommonUtil.CheckCaptionItem(dataList[currentFocusIndex].menuID) ||
                    CommonUtil.CheckRISImageItem(dataList[currentFocusIndex].menuID) ||
                    CommonUtil.CheckBroadcastingUGRISItem(dataList[currentFocusIndex].menuID))
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdateRISPreview, new object[] { dataList[currentFocusIndex].menuID, currentFocusIndex });
                }

                // To update TTS String
                if (CommonFlag.TTSOn)
                {
                    string strTTSText = string.Empty;
                    // Only on the first focus after a show, the title, a comma and the total count
                    // text are prepended. For index 2 and name "Low", the rest reads "3, Low, ".
                    if (firstTTS)
                    {
                        strTTSText += parentTile?.UIJson?.Title ?? string.Empty;
                        strTTSText += ", ";
                        strTTSText += CommonUtil.GetTotalNumberStr(dataList.Count);
                        firstTTS = false;
                    }
                    strTTSText += currentFocusIndex + 1;
                    strTTSText += ", ";
                    strTTSText +=  dataList[currentFocusIndex].displayName;
                    strTTSText += ", ";
                    FSLogger.Info(strTTSText);
                    TTSWrapper.Instance.Play(strTTSText, 150, null, null);
                }

                // In icon style every row is rebuilt on each focus change, so only the focused row
                // shows iconFocused. If focus moves from row 0 to row 1, row 0 returns to
                // iconNormal.
                if(strTileSelectStyle == TileSelectStyle.PopupIconOptionlist)
                {
                    FSLogger.InfoC("PopupIconOptionlist");

                    itemDataList.Clear();
                    for (int i = 0; i < dataList.Count; i++)
                    {
                        ListOption.ItemData itemData = new ListOption.ItemData()
                        {
                            MainText = dataList[i].displayName,
                        };
                        if (!string.IsNullOrEmpty(dataList[i]?.iconNormal))
                        {
                            if (dataList[i].enable == false)
                            {
                                // An empty dimmed or focused icon falls back to iconNormal; rows
                                // with no iconNormal get an empty image URL.
                                itemData.MainImageURL = (dataList[i].iconDimmed == "") ? dataList[i].iconNormal : dataList[i].iconDimmed;
                            }
                            else
                            {
                                if (currentFocusIndex == i)
                                {
                                    itemData.MainImageURL = (dataList[i].iconFocused == "") ? dataList[i].iconNormal : dataList[i].iconFocused;
                                }
                                else
                                {
                                    itemData.MainImageURL = dataList[i].iconNormal;
                                }
                            }

                        }
                        else
                        {
                            itemData.MainImageURL = "";
                        }

                        FSLogger.InfoC($"{itemData.MainImageURL??""}");
                        itemDataList.Add(itemData);
                        buttonList.UpdateData(i, itemData);
                    }
                    // Layout is refreshed once after all rows have been updated.
                    buttonList.UpdateLayout();
                }

            }
        }

        public override string GetSubType()
        {
            return "SubList";
        }
    }

    /// <summary>
    /// Base for popups shown over a ComponentWrapper; it owns the touch overlay and the OnHide
    /// callback that subclasses and outside events use.
    /// </summary>
    internal class SubPopup : ISubPopup
    {
        protected Component overComponent;
        protected ComponentWrapper parent;

        public Action OnHide { get; set; }

        /// <summary>
        /// Raises the parent to the top, then adds an overlay twice the parent's width and twice
        /// the standard panel height, centered on the parent. Hover, touch and tap are enabled on
        /// it, so presses around the popup reach OnComponentTouchEvent.
        /// </summary>
        public SubPopup(ComponentWrapper parentComponent)
        {
            this.parent = parentComponent;
            parentComponent.RaiseToTop();

            overComponent = new Component()
            {
                Name = "overComponent",
                UnitSizeWidth = parentComponent.UnitSizeWidth * 2,
                UnitSizeHeight = CommonUIData.StandardPanelHeight * 2,
            };
            overComponent.TouchEvent += OnComponentTouchEvent;
            overComponent.ParentOrigin = ParentOrigin.Center;
            overComponent.WheelEvent += OnComponentWheelEvent;
            overComponent.PivotPoint = ParentOrigin.Center;
            overComponent.InputEnabler["Hover"] = true;
            overComponent.InputEnabler["Touch"] = true;
            overComponent.InputEnabler["Tap"] = true;
            overComponent.DispatchParentHoverEvents = false;
            overComponent.PositionUsesPivotPoint = true;

            parentComponent.Add(overComponent);
            parentComponent.UpdateLayout();
        }

        /// <summary>
        /// Consumes every wheel event so scrolling over the overlay does not reach views beneath
        /// it.
        /// </summary>
        private bool OnComponentWheelEvent(object source, View.WheelEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Clears CurrentState.CurrentSubPopup without checking which popup it holds.
        /// </summary>
        public virtual void Dispose()
        {
            overComponent.TouchEvent -= OnComponentTouchEvent;
            overComponent.WheelEvent -= OnComponentWheelEvent;
            EraseUtil.DisposeAndEraseComponent(ref overComponent);
            CurrentState.CurrentSubPopup = null;
        }

        /// <summary>
        /// The base ignores touches; SubList overrides this to hide on a short tap.
        /// </summary>
        protected virtual bool OnComponentTouchEvent(object source, View.TouchEventArgs e)
        {
            return false;
        }

        public virtual string GetSubType()
        {
            return "SubPopup";
        }

        /// <summary>
        /// A click outside the popup only raises OnHide; whoever sets OnHide decides how to close.
        /// </summary>
        public virtual void MouseClickOutOfRange()
        {
            OnHide?.Invoke();
        }

        /// <summary>
        /// Scrolling the parent list by touch closes the popup through the same OnHide callback.
        /// </summary>
        public virtual void ParentListTouchScrollStarted()
        {
            OnHide?.Invoke();
        }
    }
}
