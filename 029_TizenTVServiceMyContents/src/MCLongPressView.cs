/*
 * Shows a long-press option popup beside the focused tile of the main browser grid. It builds a
 * dimmed full-area box on the popup layer and puts a small option list inside it. RenderView reads
 * the content model from the navigation parameter and decides whether Delete is offered, then
 * builds the background and the list. Key, focus and click events on the list drive the TTS
 * readout, an inactivity timer and the follow-up info or delete popups. Each way out calls
 * MCRouter Back, while DestroyView undoes the dim, the event subscriptions, the grid select state
 * and the views. The list handlers rely on mainView, viewSave and listItemCount, which RenderView
 * sets.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using TextResources;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.MyContents
{
    public class MCLongPressView : IBaseView
    {
        /// <summary>
        /// Browser view taken from MCGlobal at render time; createList and DestroyView reach the
        /// focused grid through it.
        /// </summary>
        private BrowserView mainView;
        /// <summary>
        /// View of the focused grid tile; its current Scale decides how far the list is shifted to
        /// clear the enlarged tile.
        /// </summary>
        private ImageTileBottom imageItem;
        /// <summary>
        /// Full-area dim box on the popup parent that holds the list. It is null until createBg
        /// runs, and DestroyView detaches and disposes it.
        /// </summary>
        private ImageBox listBgBox = null;
        private ListOption longPressOptList;
        /// <summary>
        /// Kept so the click handler can read the content model again after Back has been called.
        /// </summary>
        private ViewInfo viewSave;
        /// <summary>
        /// True when the Delete option is offered. It selects the list height, the number of rows
        /// and the TTS wording.
        /// </summary>
        public bool deleteFlag;
        /// <summary>
        /// List width in layout units, the same units GetUnitValue returns and UnitSize takes, so
        /// it serves both as the list size and in the screen-edge checks.
        /// </summary>
        private readonly int LISTWIDTH = 50;

        /// <summary>
        /// Inactivity timer started on key release; when it fires, the popup navigates back.
        /// </summary>
        private Timer timer;

        private string fileName = "";
        /// <summary>
        /// Order matters: the click handler treats index 0 as Information and any other index as
        /// Delete, and a one-row list shows only index 0.
        /// </summary>
        private string[] listItemText = { TextResources.TextResources.Resources.COM_TEXT_INFORMATION_P, TextResources.TextResources.Resources.COM_SID_DELETE };
        /// <summary>
        /// Number of shown rows (1 or 2); the focus handler rejects indexes at or above it.
        /// </summary>
        private int listItemCount = 0;
        private string voiceText = "";
        /// <summary>
        /// Makes only the first focus change announce the file name and the item count before the
        /// option text.
        /// </summary>
        private bool firstEnter = true;

        public void RenderView(ViewInfo viewInfo)
        {
            if (viewInfo == null)
            {
                MCLogger.E("viewInfo is null, return");
                return;
            }
            // Subscribed before the content checks below, and removed again in DestroyView.
            EventMediator.On("HidePopup", onHidePopup);
            EventMediator.On("RotationChanged", RotateChanged);

            MCLogger.E("");

            MCContentBaseModel itemBase = null;
            if (viewInfo.navigateViewInfo.Parameter != null)
            {
                itemBase = viewInfo.navigateViewInfo.Parameter as MCContentBaseModel;
            }
            if (itemBase == null)
            {
                MCLogger.E(" RenderView! itemBase is null, return");
                return;
            }
            MCContentModel item = itemBase.ItemData;
            if (item == null)
            {
                MCLogger.E("content model item is null, return");
                return;
            }
            fileName = item.DisplayName;
            MCLogger.E("item.DisplayName: " + item.DisplayName);
            viewSave = viewInfo;
            // Delete is offered only for PVR items that are not recording. For example, a finished
            // recording gets two rows; a recording in progress or any other type gets only
            // Information.
            if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemPvr && !item.IsRecording)
            {
                deleteFlag = true;
                listItemCount = 2;
            }
            else
            {
                deleteFlag = false;
                listItemCount = 1;
            }

            mainView = MCGlobal.GetInstance().MainViewInstance;

            // The dim goes up before the boxes are built, and DestroyView removes it.
            MCDimView.Instance.RenderDim(MCCommonDefine.DimType.eDimLongPressPopup);

            // createBg must run first because createList adds the list to listBgBox.
            createBg();
            createList();

            ShowView(viewInfo);
            // Raising the popup parent keeps the new box above the browser.
            MCLayoutControl.GetPopupParent().RaiseToTop();
        }

        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E("[LongPressView ShowView!]");
            this.listBgBox?.Show();
        }
        /// <summary>
        /// Restarts the countdown. Any existing timer is stopped and disposed first, so at most one
        /// timer ticks. After the default 10 s, LongPressTimer_Tick navigates back.
        /// </summary>
        public void StartTimer(uint millisecond = 10000)
        {

            StopTimer();

            MCLogger.E("Start new timer");
            timer = new Timer(millisecond);
            timer.Tick += LongPressTimer_Tick;
            timer.Start();
        }

        private void StopTimer()
        {
            MCLogger.E("Stop long press view Timer");
            if (timer != null)
            {
                MCLogger.E("StopTimer dispose timer");
                timer.Stop();
                timer.Tick -= LongPressTimer_Tick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Works as a one-shot: it tears the timer down, then goes back. Returning false also stops
        /// the NUI timer from repeating. The null check skips a tick that arrives after StopTimer.
        /// </summary>
        private bool LongPressTimer_Tick(object source, Timer.TickEventArgs e)
        {
            MCLogger.E("timer Callback LongPressViewTimer_Tick");
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= LongPressTimer_Tick;
                timer.Dispose();
                timer = null;

                MCLogger.E(" to return back");
                MCRouter.GetInstance().Back();
            }
            MCLogger.E(" end");
            return false;
        }

        /// <summary>
        /// Hides the box but keeps the list. The timer is stopped so a hidden popup does not
        /// navigate back on its own.
        /// </summary>
        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E("HideView!");
            StopTimer();
            this.listBgBox?.Hide();
        }

        /// <summary>
        /// Turns off the grid select state that createList turned on. Teardown order: detach the
        /// list, dispose it, detach the box from the popup parent, then dispose the box.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            if(mainView != null && mainView.GetContentView() != null && mainView.GetContentView().GetGridList() !=null)
            {
               GridH gridView = mainView.GetContentView().GetGridList()?.GetList();
               if (null != gridView)
                   gridView.StateSelectEnabled = false;
            }

            StopTimer();

            MCLogger.Log(" destroy longpress view dim");
            MCDimView.Instance.DestroyDim();
            EventMediator.Remove("HidePopup", onHidePopup);
            EventMediator.Remove("RotationChanged", RotateChanged);

            // Uses the NUI handle's boolean conversion rather than a null comparison.
            if (listBgBox) {
                listBgBox.Remove(longPressOptList);
            }

            if (null != longPressOptList)
            {
                longPressOptList.Dispose();
                longPressOptList = null;
            }
            if (MCLayoutControl.GetPopupParent() != null)
            {
                MCLayoutControl.GetPopupParent().Remove(listBgBox);
            }
            if (listBgBox)
            {
                listBgBox.Dispose();
                listBgBox = null;
            }
        }

        /// <summary>
        /// The list position was computed for the old layout, so a rotation closes the popup
        /// instead of moving it.
        /// </summary>
        public void RotateChanged(object o)
        {
            MCLogger.E(" RotateChanged destory");
            MCRouter.GetInstance().Back();
        }

        /// <summary>
        /// An existing box is reused. A new box fills its parent with a transparent colour plus the
        /// theme dim chip, and extends its width over the UI area.
        /// </summary>
        private void createBg()
        {
            MCLogger.E("CreateBG");
            if (listBgBox)
            {
                MCLogger.E("exist base bg layout");

            }
            else
            {
                listBgBox = new ImageBox();
                listBgBox.Name = "listBgBox";
                listBgBox.BackgroundColor = Color.Transparent;
                listBgBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                listBgBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                listBgBox.ThemeBackgroundColorChip = "CC_Dim50";
                listBgBox.LayoutParam.ExpandWidthToUIArea = true;
                MCLayoutControl.GetPopupParent().Add(listBgBox);
            }
        }

        private void createList()
        {
            MCLogger.E(" createList ");
            int positionX = 0;
            float positionY = 0;
            int items = 0;
            int columns = 0;
            GridH gridView = null;
            int itemWidth = -1;
            float itemScaleWidth = 0; 
            // With no grid there is nothing to anchor to, so no list is built and ShowView shows
            // only the dim box.
            if (mainView.GetContentView() == null || mainView.GetContentView().GetGridList() == null)
            {
                MCLogger.E("createList gridList is null, return");
                return;
            }

            gridView = mainView.GetContentView().GetGridList().GetList();
            if (null == gridView)
            {
                MCLogger.E(" createList gridView is null, return");
                return;
            }
            gridView.StateSelectEnabled = true;
            // items and columns receive the focused tile's index. It is used both to fetch the
            // tile view and to get its screen position.
            gridView.GetFocusedItemIndex(out items, out columns);

            imageItem = (ImageTileBottom)gridView.GetLoadedItemView(items, columns);
            if (null != imageItem)
            {
                if (imageItem?.UnitSizeWidth != null)
                    itemWidth = imageItem.UnitSizeWidth;
                if (imageItem?.Scale != null)
                    itemScaleWidth = imageItem.Scale.X;
            }
            MCLogger.E($"itemWidth = [{itemWidth}]");

            Vector2 itemCenterPositionOfScreen = gridView.GetItemScreenPosition2D(items, columns);
            // Extra width the focused tile gains from its scale: item width × SCALE_RATIO × (scale
            // − 1); half of it is applied to each side. If no tile view was found, the scale stays
            // 0, so the offset is minus one full scaled item width.
            float offsetX = MCOSDDefines.BROWSER_ITEM_WIDTH * MCOSDDefines.SCALE_RATIO * (itemScaleWidth - 1);
            MCLogger.Log($"offsetX : [{offsetX}]");
            int unitXR = 0;
            if (itemCenterPositionOfScreen != null)
            {
                // The tile's screen X, shifted by half the scale growth to the right (unitXR) or
                // left (unitXL), is converted to layout units for comparison with LISTWIDTH and
                // the screen width.
                unitXR = MCCommonFunction.GetUnitValue((float)itemCenterPositionOfScreen.X + offsetX / 2);
                MCLogger.Log($"unitXR = [{unitXR}]");
            }
            int unitXL = 0;
            if (itemCenterPositionOfScreen != null)
            {
                unitXL = MCCommonFunction.GetUnitValue((float)itemCenterPositionOfScreen.X - offsetX / 2);
                MCLogger.Log($"unitXL = [{unitXL}]");
            }
            // When IsReversed is set, the list goes left of the tile unless that would leave under
            // LISTWIDTH + 1 units. Otherwise it goes right unless it would pass the screen edge.
            // For example, with screen width 200, item width 40 and unitXR 115: 115 > 200 − 50 −
            // 40 − 1 = 109, so positionX = unitXL − 50.
            if (MCGlobal.GetInstance().IsReversed)
            {
                if (unitXR < LISTWIDTH + 1)
                {
                    positionX = unitXR + MCOSDDefines.BROWSER_ITEM_WIDTH;
                }
                else
                {
                    positionX = unitXL - LISTWIDTH;
                }
            }
            else
            {
                MCLogger.E($"MCOSDDefines.Multi_SCREEN_W = [{MCOSDDefines.Multi_SCREEN_W}]");
                if (unitXR > MCOSDDefines.Multi_SCREEN_W - LISTWIDTH - MCOSDDefines.BROWSER_ITEM_WIDTH - 1)
                {
                    positionX = unitXL - LISTWIDTH;
                }
                else
                {
                    positionX = unitXR + MCOSDDefines.BROWSER_ITEM_WIDTH;
                }
            }
            if (itemCenterPositionOfScreen != null && imageItem != null)
            {
                float itemScaleHeight = 0;
                if (imageItem != null && imageItem?.Scale != null)
                    itemScaleHeight = imageItem.Scale.Y;
                // The vertical equivalent: the list top moves up by half the height growth to line
                // up with the scaled tile. Without a tile view or position, Y stays 0.
                float offsetY = MCOSDDefines.BROWSER_ITEM_HEIGHT * MCOSDDefines.SCALE_RATIO * (itemScaleHeight - 1);
                positionY = itemCenterPositionOfScreen.Y - offsetY / 2;
            }
            MCLogger.E($"listPositionX = [{positionX}], listPositionY = [{positionY}]");

            longPressOptList = new ListOption("P_ListOption_01");
            longPressOptList.Name = "LongPressOptionList";
            longPressOptList.ItemHeight = 10;
            // X goes from layout units to pixels through SCALE_RATIO; Y is already a screen
            // coordinate and gets a 15-pixel gap.
            longPressOptList.Position2D = new Position2D((int)(positionX * MCOSDDefines.SCALE_RATIO), Convert.ToInt32(positionY) + 15);
            if (deleteFlag)
            {
                // The height is 29 units for two rows and 20 for one. Rows come from listItemText
                // in order, so Information is always first.
                longPressOptList.UnitSize = new UnitSize(LISTWIDTH, 29);
                List<ListOption.ItemData> longPressListData = new List<ListOption.ItemData>();

                for (int i = 0; i < 2; ++i)
                {
                    ListOption.ItemData longPressListItemData = new ListOption.ItemData
                    {
                        MainText = listItemText[i]
                    };
                    longPressListData.Add(longPressListItemData);
                }
                longPressOptList.AddData(longPressListData);
            }
            else
            {
                longPressOptList.UnitSize = new UnitSize(LISTWIDTH, 20);
                List<ListOption.ItemData> longPressListData = new List<ListOption.ItemData>();
                for (int i = 0; i < 1; ++i)
                {
                    ListOption.ItemData longPressListItemData = new ListOption.ItemData
                    {
                        MainText = listItemText[i]
                    };
                    longPressListData.Add(longPressListItemData);
                }
                longPressOptList.AddData(longPressListData);
            }
            // The list must be inside the box before the layout update and the focus call.
            listBgBox.Add(longPressOptList);
            longPressOptList.Show();

            MCCommonFunction.UpdateLayout(longPressOptList);
            longPressOptList.ListEvent += onOptionListEvent;
            // ListEvent is attached before the first item is focused, so a focus change raised by
            // this call reaches the TTS handler.
            longPressOptList.SetFocusTo(0);
            longPressOptList.ItemClickEvent += onOptionListItemClick;
            longPressOptList.KeyEvent += onKeyPressedEvent;
            longPressOptList.RaiseToTop();
        }

        /// <summary>
        /// Back navigates away on any key state. Any other key release restarts the 10 s timer.
        /// Every key returns true, so none reaches the grid underneath.
        /// </summary>
        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            MCLogger.E("e.KeyPressedName = " + e.Key.KeyPressedName + " e.Key.State = " + e.Key.State.ToString());
            if (e.Key.KeyPressedName.Equals("XF86Back")) 
            {
                MCRouter.GetInstance().Back();
                return true;
            }
            else if (e.Key.State == Key.StateType.Up)
            {
                if (e.Key.KeyPressedName != "XF86Back")
                {
                    StartTimer(10000);
                    return true;
                }
            }

            return true;
        }

        private void onOptionListEvent(object o, ListBase.ListEventArgs e)
        {
            MCLogger.E("OnOptionListEvent e.EventType = " + e.EventType.ToString());

            switch (e.EventType)
            {
                case ListBase.ListEventType.FocusChanged:
                    // param[1] holds the previous index and param[3] the new one.
                    MCLogger.E("focus changed from item " + e.param[1] + " to item " + e.param[3]);
                    var index = e.param[3];
                    // Guards listItemText against indexes past the shown rows or negative ones.
                    if (index >= listItemCount || e.param[3] < 0) {
                        MCLogger.E(" index is out of listItemCount");
                        return;
                    }
                    voiceText = listItemText[index];
                    // First announcement, for example: "name, 2, items, Information". Later
                    // changes read only the option text.
                    if (firstEnter)
                    {
                        firstEnter = false;
                        if (deleteFlag)
                        {
                            voiceText = fileName + ", " + listItemCount + ", " + TextResources.TextResources.Resources.COM_TV_SID_ITEMS + ", " + listItemText[index];
                        }
                        else
                        {
                            voiceText = fileName + ", " + listItemCount + ", " + TextResources.TextResources.Resources.COM_ITEM + ", " + listItemText[index];
                        }
                    }
                    MCTts.Play(voiceText, false);
                    MCLogger.E("voiceText" + voiceText);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Back is called first so this popup closes, then the follow-up popup opens. viewSave
        /// still holds the navigation parameter for the info popup.
        /// </summary>
        private void onOptionListItemClick(object sender, ListBase.ItemClickEventArgs e)
        {
            MCLogger.E("clicked item = " + e.ItemIndex);
            int index = e.ItemIndex;
            MCLogger.E("clicked item = " + index);

            MCRouter.GetInstance().Back();
            if (index == 0)
            {
                //Detail info
                MCKpiLogger.AddEventLog("SELECT_INFO");
                MCContentBaseModel itemBase = viewSave.navigateViewInfo.Parameter as MCContentBaseModel;
                if (itemBase == null)
                {
                    return;
                }
                PopupController.ShowPopup(MCCommonDefine.PopupType.InfoPopup, null, null, itemBase);
            }
            else
            {
                //delete

                MCKpiLogger.AddEventLog("SELECT_DELETE");
                MCLogger.E("show delete confirm popup");
                JsonObject param = new JsonObject();
                param["msgBoxType"] = 4;
                param["delType"] = 0;
                // The delete popup gets only the fixed msgBoxType and delType values, with no
                // content model.
                PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, param);
            }
        }

        /// <summary>
        /// Closes the popup on a HidePopup event, but only while the list exists.
        /// </summary>
        private void onHidePopup(object o)
        {
            MCLogger.E("to hide popup");
            if (longPressOptList != null)
            {
                MCRouter.GetInstance().Back();
            }
        }

        /// <summary>
        /// Resume and pause need no work; the timer is handled in HideView and DestroyView.
        /// </summary>
        public void ResumeView(ViewInfo viewInfo = null) { }

        public void PauseView(ViewInfo viewInfo = null) { }

    }
}
