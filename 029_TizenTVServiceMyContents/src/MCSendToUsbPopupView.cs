/*
 * Shows a popup that lets the user pick a USB drive to send the selected items to, speaks a
 * summary, and reports the chosen mount path through the "SendToUSB" event. RenderView reads the
 * item count and total size from the JSON parameter, then lets the base popup build the content,
 * where RenderContentView adds the summary text and divider and createList fills either a device
 * list or a "no storage devices" message. Device connect and disconnect callbacks restart a
 * 300-tick timer, and its tick rebuilds the list through updateList. The firstIn flag shares state
 * between playVoiceGuide and FocusChange so the first focus change stays silent. DestroyView
 * unregisters the listeners and releases the views and the timer.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using System.Text.Json.Nodes;
using Tizen.TV.FLUX.Component;
using Tizen.Applications;

namespace Tizen.TV.Service.MyContents
{
    internal class MCSendToUsbPopupView : MCBasePopupView
    {
        private MCBasePopupView.BasePopupPara popupParam = null;
        private JsonObject parameter = null;
        private TextBox descripText;
        private ListV deviceListView = null;
        private TextBox noDeviceView = null;
        private Layout customerLayout;
        /// <summary>
        /// Raw list from the device provider, kept between refreshes; checkList builds the shown
        /// list from it.
        /// </summary>
        private List<Object> deviceList;
        private string titleTxt;
        private string descriptionTxt;
        /// <summary>
        /// The devices actually shown: deviceList minus any entry whose mount path equals the
        /// launch mount path. playVoiceGuide reads its first entry.
        /// </summary>
        private List<Object> list = null;
        private string itemCountTxt;
        private string totalSizeTxt;
        /// <summary>
        /// Total size of the selected items, parsed from "selectTotalSize". The bridge receives it,
        /// and checkDevStorgaeFull compares it against each drive's space.
        /// </summary>
        private long totalSize;
        private string ttsStrTotalSize;
        /// <summary>
        /// Delays list rebuilds after connect or disconnect. A new event within the delay replaces
        /// the timer, so a burst of events causes only one rebuild.
        /// </summary>
        private Timer updateListTimer = null;
        /// <summary>
        /// Stays true while the opening voice guide is the last thing spoken, so the list's first
        /// focus change does not talk over it. playVoiceGuide clears it when there are no devices.
        /// </summary>
        private bool firstIn = true;
        /// <summary>
        /// Data source for deviceListView. It is created in createdeviceList and reused by later
        /// refreshes through ResetData.
        /// </summary>
        DeviceListBridge adapter;
        private Layout dividLayout;
        private Divider divider;

        public MCSendToUsbPopupView()
        {
            MCLogger.E("construct");
            titleTxt = TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE;
            descriptionTxt = TextResources.TextResources.Resources.COM_SID_CHOOSE_WHERE_SEND_THIS_FILE;
        }
        private void onShowToast()
        {
            MCLogger.E("");
            MCToastPopupView.Instance.ShowView("P_PopupToast_01", TextResources.TextResources.Resources.TV_SID_INSUFFICIENT_STORAGE_AVAIL);
        }
        private void onHideToast()
        {
            MCLogger.E("");
            MCToastPopupView.Instance.HideView();
        }
        public override void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("render View");
            // Listeners are registered before the null checks, so they stay registered even when
            // RenderView returns early; DestroyView removes them.
            MCDeviceProvider.GetInstance().RegisterListener(onDeviceConnect, onDeviceDisconnect, deviceUpdate);

            if (viewInfo == null)
            {
                MCLogger.E("null view infor in send to usb popup");
                return;
            }
            if (viewInfo.navigateViewInfo.Parameter != null)
            {
                popupParam = viewInfo.navigateViewInfo.Parameter as MCBasePopupView.BasePopupPara;
            }
            if (popupParam != null)
            {
                parameter = popupParam.Param as JsonObject;
            }
            if (parameter == null)
            {
                MCLogger.E("error: null params");
                return;
            }
            // Both values come from the JSON parameter as strings and go through the utility parse
            // helpers. The size string is also formatted separately for speech on the next lines.
            int itemcount = MCUtility.GetInstance().intTryParse(parameter["selectItemcount"].ToString()); ;
            totalSize = MCUtility.GetInstance().longTryParse(parameter["selectTotalSize"].ToString());
            MCLogger.E("count =" + itemcount.ToString() + ", totalSize = " + totalSize.ToString());

            ttsStrTotalSize = MCUtility.GetInstance().FormatSizeForTTS(parameter["selectTotalSize"].ToString());
            MCLogger.E("...... ttsStrTotalSize = [" + ttsStrTotalSize + "]");
            itemCountTxt = itemcount.ToString();
            totalSizeTxt = MCUtility.GetInstance().ConvertSizeToText(totalSize);
            MCLogger.E("itemCountTxt = " + itemCountTxt + ", totalSizeTxt = " + totalSizeTxt);

            // The count and size texts must be ready before base.RenderView, because RenderText
            // reads itemCountTxt and totalSizeTxt when the content is built.
            base.RenderView(viewInfo);
            RenderMsgView(descriptionTxt);
            baseBgLayout.KeyEvent += KeyEventHandler;
            // Runs last because it reads list, which createList fills while the popup content is
            // rendered.
            playVoiceGuide();
        }

        /// <summary>
        /// Rebuilds the shown list from deviceList, dropping the drive mounted at the launch mount
        /// path. With two drives where one matches, list gets one entry. The view is created on
        /// first entry, or whenever it was never created, such as when the popup opened with no
        /// drives. Otherwise the bridge data is reset and the hidden view is shown again.
        /// </summary>
        void checkList(bool firstEnter)
        {
            // Removes any "no devices" message first, so the message and the list are never both
            // attached.
            hideNoDeviceView();
            MCLogger.E("Device count: " + deviceList.Count.ToString());
            list = new List<object>();
            for (int i = 0; i < deviceList.Count; i++)
            {
                MCLogger.E("device: " + i.ToString() + " name: " + ((MCDeviceModel)(deviceList[i])).DisplayName);
                if (((MCDeviceModel)(deviceList[i])).MountPath != MCLaunchParamters.GetInstance().MountPath)
                {
                    list.Add(deviceList[i]);
                }
            }
            if (list != null)
            {
                if (firstEnter || deviceListView == null)
                {
                    createdeviceList(list);
                }
                else
                {
                    MCLogger.E("to reset devicelist data");
                    adapter.ResetData(list);
                    deviceListView.Show();
                }
            }
            else
            {
                MCLogger.E("Usb device list is null");
            }
        }
        /// <summary>
        /// Hides the "no devices" text, detaches it, disposes it and clears the field, so
        /// createNoDevice can safely build a new one.
        /// </summary>
        void hideNoDeviceView()
        {
            if (noDeviceView != null)
            {
                noDeviceView.Hide();
                customerLayout.Remove(noDeviceView);
                noDeviceView.Dispose();
                noDeviceView = null;
            }
        }
        /// <summary>
        /// Replaces the list with a centred message. The list view is only hidden and keeps its
        /// bridge, so checkList can show it again later.
        /// </summary>
        void createNoDevice()
        {
            MCLogger.E("");

            hideNoDeviceView();
            deviceListView?.Hide();
            noDeviceView = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "noDeviceText",
                Text = TextResources.TextResources.Resources.TV_SID_NO_STORAGE_DEVICES_FOUND,
                TextColor = Color.White,
                Focusable = false,
            };

            noDeviceView.UnitSizeWidth = MCOSDDefines.POPUP_RIGHT_LIST_WIDTH;
            noDeviceView.UnitSizeHeight = MCOSDDefines.POPUP_RIGHT_ITEM_HEIGHT;
            noDeviceView.HorizontalAlign = HorizontalAlignment.Center;
            noDeviceView.VerticalAlign = VerticalAlignment.Center;
            noDeviceView.ParentOrigin = ParentOrigin.Center;

            noDeviceView.PivotPoint = PivotPoint.Center;
            noDeviceView.PositionUsesPivotPoint = true;
            noDeviceView.MultiLine = true;

            customerLayout.Add(noDeviceView);
            MCCommonFunction.UpdateLayout(MCLayoutControl.GetPopupParent());
            // Focus moves to the Cancel button only when no list was ever created, since in that
            // case the popup has no other focusable item.
            if (basePopup != null && deviceListView == null)
            {
                MCLogger.E("set focus on popup button");
                basePopup.FocusedButtonIndex = 0;
            }
        }
        /// <summary>
        /// Reports whether the selection does not fit on the drive at mountPath. AvailableSize is
        /// multiplied by 1024 before the comparison. Example: AvailableSize 2048 gives 2,097,152,
        /// so a totalSize of 3,000,000 counts as full. An unknown mount path leaves the space at 0,
        /// so the drive counts as full. Equal sizes also count as full.
        /// </summary>
        bool checkDevStorgaeFull(string mountPath)
        {
            MCLogger.E("mountPath:" + mountPath);
            bool isFull = false;
            long availSize = 0;
            MCDeviceModel uDev = MCDeviceProvider.GetInstance().GetDeviceModel(mountPath);
            if (uDev != null)
            {
                availSize = uDev.AvailableSize * 1024;
            }
            MCLogger.E("availSize = " + availSize.ToString());
            MCLogger.E("selectSize = " + totalSize.ToString());
            if (totalSize >= availSize)
            {
                isFull = true;
            }
            else
            {
                isFull = false;
            }
            return isFull;
        }

        void playVoiceGuide()
        {
            MCLogger.E("");

            // The spoken count comes from the provider's USB count, not from list, and one drive
            // is subtracted to match the entry checkList leaves out. A count of 3 reads "2,
            // items", and a count of 2 reads "1, item".
            int deviceCount = MCDeviceProvider.GetInstance().GetUsbCount();
            string strText = TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE + ", " +
                            TextResources.TextResources.Resources.COM_SID_CHOOSE_WHERE_SEND_THIS_FILE
                            + ", " + TextResources.TextResources.Resources.COM_TV_SID_SELECTED_ITEMS + ", "
                            + itemCountTxt + ", " + TextResources.TextResources.Resources.TV_SID_TOTAL_SIZE
                            + ", " + ttsStrTotalSize + ", ";
            if (deviceCount > 1)
            {
                // Only the first shown drive is described (name, free space, and "disabled" when
                // full), since the list opens with focus on it.
                MCDeviceModel item = list[0] as MCDeviceModel;
                if (deviceCount == 2)
                {
                    strText += (1).ToString() + ", " + TextResources.TextResources.Resources.COM_ITEM + ", ";
                }
                else
                {
                    strText += (deviceCount - 1).ToString() + ", " + TextResources.TextResources.Resources.COM_TV_SID_ITEMS + ", ";
                }
                if (item != null)
                {
                    strText += item.DisplayName + ", " + MCUtility.GetInstance().FormatSizeForTTS((item.AvailableSize * 1024).ToString()) + ", " + TextResources.TextResources.Resources.COM_TV_SID_AVAILABLE_UPPER;
                    bool isFull = checkDevStorgaeFull(item.MountPath);
                    if (isFull)
                    {
                        strText += ", " + TextResources.TextResources.Resources.TV_SID_DISABLED;
                    }
                    MCLogger.E("current device is full, text = [" + strText + "]");
                }
            }
            else
            {
                strText += TextResources.TextResources.Resources.TV_SID_NO_STORAGE_DEVICES_FOUND + ", " + TextResources.TextResources.Resources.COM_SID_CANCEL + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
                MCLogger.E("no device could be selected, device list is null");
                // With no list there is no initial focus change to skip, so the flag is cleared
                // here and the next focus change is spoken.
                firstIn = false;
            }
            MCLogger.E("voice text: " + strText);
            MCTts.Play(strText);
        }

        void deviceUpdate(object o)
        {
            MCLogger.E("");

        }
        void onDeviceConnect(object o)
        {
            MCLogger.E("");

            SetUpdateListTimer();
        }
        /// <summary>
        /// One-shot handler: the timer is stopped and disposed before the refresh runs, so
        /// returning true does not make it fire again.
        /// </summary>
        bool updateListTimerTick(object source, Timer.TickEventArgs e)
        {
            MCLogger.E("");

            if(updateListTimer != null)
            {
                updateListTimer.Stop();
                updateListTimer.Tick -= updateListTimerTick;
                updateListTimer.Dispose();
                updateListTimer = null;
            }
            
            // If the popup opened with no drives, the list view was never created. checkList then
            // creates it on the first refresh that finds a drive.
            if(deviceListView == null)
            {
                MCLogger.E("devicelist is null!");
            }
            updateList();
            return true;
        }
        void onDeviceDisconnect(object o)
        {
            MCLogger.E("");

            SetUpdateListTimer();
        }
        /// <summary>
        /// Any pending timer is torn down before a new one starts, so a burst of connect and
        /// disconnect events runs updateList only once, 300 ticks after the last event.
        /// </summary>
        void SetUpdateListTimer()
        {
            if (updateListTimer != null)
            {
                updateListTimer.Stop();
                updateListTimer.Tick -= updateListTimerTick;
                updateListTimer.Dispose();
            }
            updateListTimer = new Timer(300);
            updateListTimer.Tick += updateListTimerTick;
            updateListTimer.Start();
        }
        /// <summary>
        /// Same decision as createList, with the same threshold of more than one drive. It passes
        /// false so an existing list view is reused rather than recreated.
        /// </summary>
        void updateList()
        {
            MCLogger.E("");

            deviceList = MCDeviceProvider.GetInstance().GetUsbDeviceList();
            if (deviceList != null && deviceList.Count > 1)
            {
                MCLogger.E("to update list");
                checkList(false);
            }
            else
            {
                createNoDevice();
            }
        }
        /// <summary>
        /// Builds the vertical container, fills it with the summary and divider, attaches it, and
        /// sets the custom height. The layout is updated before createList so the list is added to
        /// a container that has already been laid out.
        /// </summary>
        protected override void RenderContentView()
        {
            MCLogger.E("send to USB, RenderContentView");

            customerLayout = new Layout(LayoutTypes.LINEAR_VERTICAL)
            {
                Name = "sendToUsbPopupLayout",
            };
            customerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            customerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            customerLayout.BackgroundColor = Color.Transparent;
            customerLayout.LayoutParam.Align = Aligns.Center;
            customerLayout.LayoutParam.ItemGap = 0;
            RenderText();

            basePopup.AddToCustom(customerLayout);
            basePopup.CustomHeight = MCOSDDefines.POPUP_RIGHT_CUSTOM_H + MCOSDDefines.POPUP_RIGHT_CUSTOM_PADDING;
            MCCommonFunction.UpdateLayout(MCLayoutControl.GetPopupParent());

            createList();
        }
        private void RenderText()
        {
            MCLogger.E(" set text tile");
            descripText = new TextBox("C_TextBoxSingleLine_02")
            {
                Name = "SendDescriptionText",
                Focusable = false,
                MultiLine = true,
                PointSize = 28,
            };
            descripText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            // Shows the summary as "Selected items : N  |  Total size : S", using the texts
            // prepared in RenderView.
            descripText.Text = TextResources.TextResources.Resources.COM_TV_SID_SELECTED_ITEMS + " : " + itemCountTxt + "  |  " + TextResources.TextResources.Resources.TV_SID_TOTAL_SIZE + " : " + totalSizeTxt;
            descripText.UnitSizeHeight = 12;
            descripText.ThemeTextColorPreset = "CP_Info1100";
            descripText.VerticalAlign = VerticalAlignment.Center;
            descripText.UnitPadding = new Extents((ushort)MCOSDDefines.POPUP_RIGHT_CUSTOM_PADDING, (ushort)MCOSDDefines.POPUP_RIGHT_CUSTOM_PADDING, (ushort)0, (ushort)0);
            customerLayout.Add(descripText);
            //divider
            dividLayout = new Layout(LayoutTypes.LINEAR_VERTICAL)
            {
                Name = "sendToUsbDeviderLayout",
            };
            dividLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            dividLayout.UnitSizeHeight = 1;
            dividLayout.BackgroundColor = Color.Transparent;
            dividLayout.LayoutParam.Align = Aligns.HCenter;
            dividLayout.LayoutParam.ItemGap = 0;
            // The divider row uses the same side padding as the summary text, so the line lines up
            // with the text above it.
            dividLayout.LayoutParam.Padding.Left = MCOSDDefines.POPUP_RIGHT_CUSTOM_PADDING;
            dividLayout.LayoutParam.Padding.Right = MCOSDDefines.POPUP_RIGHT_CUSTOM_PADDING;

            divider = new Divider("I_DividerH_Center");
            divider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            divider.UnitSizeHeight = 1;
            dividLayout.Add(divider);

            customerLayout.Add(dividLayout);

        }
        protected override void RenderButtonView()
        {
            MCLogger.E("");

            // Cancel is the only button, so index 0 is the only one OnPopupButtonClicked reacts
            // to.
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_CANCEL);
        }
        private void createList()
        {
            MCLogger.E("");

            deviceList = MCDeviceProvider.GetInstance().GetUsbDeviceList();
            // More than one drive is required, because checkList leaves out the drive at the
            // launch mount path. A single drive therefore shows the "no devices" message.
            if (deviceList != null && deviceList.Count > 1)
            {
                MCLogger.E("Device count = " + deviceList.Count.ToString());
                checkList(true);
            }
            else
            {
                createNoDevice();
            }
        }
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.E("");

            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                if (e.ButtonIndex == 0)      //cancel button
                {
                    MCLogger.E("button 0 is clicked, route back");
                    MCRouter.GetInstance().Back();
                }
            }
        }
        protected override void SetFocusRule()
        {
            // Initial focus goes to the first drive when the list exists; otherwise createNoDevice
            // has already put focus on the Cancel button.
            if (deviceListView != null)
            {
                MCLogger.E("set list focus to 0");
                deviceListView.SetFocusTo(0, 0);
            }
        }
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("destroy view!");
            // Listeners are removed first, so a device event during teardown cannot start a
            // refresh on views that are being disposed.
            MCDeviceProvider.GetInstance().UnregisterListener(onDeviceConnect, onDeviceDisconnect, deviceUpdate);
            MCUtility.GetInstance().ComponentDispose(descripText);
            MCUtility.GetInstance().ComponentDispose(deviceListView);
            MCUtility.GetInstance().ComponentDispose(noDeviceView);
            if (baseBgLayout != null)
            {
                baseBgLayout.KeyEvent -= KeyEventHandler;
            }
            if (updateListTimer != null)
            {
                updateListTimer.Stop();
                updateListTimer.Tick -= updateListTimerTick;
                updateListTimer.Dispose();
                updateListTimer = null;
            }
            // Passes null instead of viewInfo to the base teardown.
            base.DestroyView(null);
        }
        /// <summary>
        /// On key down, Back routes back and is consumed. On key up, any key other than Back calls
        /// StartTimer(60000) and is consumed. Back key-up events are not handled here.
        /// </summary>
        private bool onKeyPressedEvent(object sender, View.KeyEventArgs e)
        {
            MCLogger.E("key name:" + e.Key.KeyPressedName);
            bool handled = false;
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    MCLogger.E("back");
                    MCRouter.GetInstance().Back();
                    handled = true;
                }
            }
            else if (e.Key.State == Key.StateType.Up)
            {
                if (e.Key.KeyPressedName != "XF86Back")
                {
                    StartTimer(60000);
                    handled = true;
                }
            }
            return handled;
        }

        /// <summary>
        /// Creates the list view, attaches it to the container and lays it out, then binds a
        /// DeviceListBridge built from dataList and totalSize. The view is added before the bridge
        /// is set.
        /// </summary>
        public void createdeviceList(List<Object> dataList)
        {
            MCLogger.E("createList");

            deviceListView = new ListV("P_ListV_01")
            {
                Name = "deviceListView",
                AutoFocusEnabled = false,
            };

            deviceListView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            deviceListView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            deviceListView.ItemClickEvent += deviceListViewItemClickEvent;
            deviceListView.ListEvent += listViewListEvent;
            // The left padding and the scrollbar gap are fixed values applied to the list.
            deviceListView.Padding = new Extents(5, 0, 0, 0);
            deviceListView.ScrollbarGap = 4;

            deviceListView.Show();
            customerLayout.Add(deviceListView);
            customerLayout.UpdateLayout();
            MCLogger.E($"customer layout width:  {customerLayout.UnitSizeWidth}, height : {customerLayout.UnitSizeHeight}");
            adapter = new DeviceListBridge(dataList, totalSize);
            // Set bridge to ListView
            deviceListView.SetBridge(adapter);
            MCLogger.E("createList end");
        }

        private void deviceListViewItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            MCLogger.E("");

            int focusedGroupIndex = -1;
            int focusedItemIndex = -1;

            // Uses the focused position rather than event arguments, so a click with no valid
            // focus is ignored.
            deviceListView.GetFocusedItemIndex(out focusedGroupIndex, out focusedItemIndex);
            if (focusedGroupIndex < 0 || focusedItemIndex < 0)
            {
                MCLogger.E("return");
                return;
            }
            MCLogger.E("itemIndex :" + focusedItemIndex.ToString());
            TextTileSingleLine itemView = (deviceListView.GetLoadedItemView(focusedGroupIndex, focusedItemIndex)) as TextTileSingleLine;
            if (null == itemView)
            {
                MCLogger.E("itemView is null, return");
                return;
            }
            MCLogger.E("itemView.Disabled :" + itemView.Disabled.ToString());
            // A disabled tile means the drive lacks space for the selection; that case only shows
            // the insufficient-storage toast, which FocusChange hides on the next focus move.
            if (!itemView.Disabled)
            {
                MCDeviceModel uDev = (adapter.GetData(focusedGroupIndex, focusedItemIndex)) as MCDeviceModel;
                if (uDev != null)
                {
                    MCLogger.E(" deviceListViewItemClickEvent  select device path :" + uDev.MountPath);
                    // Routes back twice, then triggers "SendToUSB" with the chosen mount path, so
                    // the event is raised after both navigations.
                    MCRouter.GetInstance().Back();
                    MCRouter.GetInstance().Back();
                    Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("SendToUSB", uDev.MountPath);

                }
            }
            else
            {
                MCLogger.E(" itemView disabled to show toast!");
                onShowToast();
                return;
            }
        }

        /// <summary>
        /// The event's param array holds the old group and index followed by the new group and
        /// index. Only focus changes are forwarded, using the new position.
        /// </summary>
        private void listViewListEvent(object sender, ListBase.ListEventArgs e)
        {
            MCLogger.E("from: group = " + e.param[0].ToString() + ", index = " + e.param[1].ToString());
            MCLogger.E("to: group = " + e.param[2].ToString() + ", index = " + e.param[3].ToString());
            MCLogger.E("e.EventType = " + e.EventType.ToString());
            if (e.EventType == ListBase.ListEventType.FocusChanged)
            {
                FocusChange(((Object[])e.data)[1], e.param[2], e.param[3]);
            }
        }
        /// <summary>
        /// Builds speech for the newly focused drive from the tile's main text and first sub text,
        /// adding "disabled" when checkDevStorgaeFull reports it full.
        /// </summary>
        public void FocusChange(Object sender, int group, int index)
        {
            MCLogger.E("group = " + group.ToString() + ", index = " + index.ToString());

            string voiceText = "";
            // Hidden on every focus move, including the silent first one, so an
            // insufficient-storage toast does not stay on screen after the user moves away.
            onHideToast();

            // The first focus change after opening is skipped because playVoiceGuide has already
            // described the first drive.
            if (firstIn)
            {
                MCLogger.E(" first in send to USB, not play tts, return");
                firstIn = false;
                return;
            }
     
            Object itemBase = adapter.GetData(group, index);
            MCDeviceModel uDev = (itemBase) as MCDeviceModel;
            if (uDev == null)
            {
                MCLogger.E("itemBase is null, return");
                return;
            }
            if (null == deviceListView)
            {
                MCLogger.E("invalid device listView, return");
                return;
            }
            // The tile is read back from the list view because the spoken text is taken from what
            // the tile shows. A tile that is not loaded, or not a TextTileSingleLine, ends the
            // method silently.
            Component component = deviceListView.GetLoadedItemView(group, index);
            TextTileSingleLine itemView = component as TextTileSingleLine;
            if (null == itemView)
            {
                MCLogger.E("itemView is null, return");
                return;
            }

            MCLogger.E("itemView = [" + itemView.MainText + "]");
            voiceText = itemView.MainText + ", " + itemView.SubText1;
            bool isFull = checkDevStorgaeFull(uDev.MountPath);
            if (isFull)
            {
                voiceText += ", " + TextResources.TextResources.Resources.TV_SID_DISABLED;
            }

            MCLogger.E("voiceText: " + voiceText);
            MCTts.Play(voiceText, false);
        }
    }
}
