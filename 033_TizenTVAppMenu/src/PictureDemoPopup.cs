/*
 * Shows a bottom popup that lists the visible sub-items of "tools-picture-demo" and lets the user
 * launch an item's settings application. Show builds the data list first and saves the current
 * focus, then builds the popup and list, so the bridge is given an already-filled list. Focus then
 * goes to the first row and an announcement is spoken. Every close path, whether Back, the Cancel
 * button or a launch, goes through ViewEventHandler instead of calling Hide directly. Hide
 * detaches the handlers added during Show, disposes the list and returns focus to the tools menu.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class PictureDemoPopup : SettingBottomPopupBase
    {
        /// <summary>
        /// Backs Instance, which creates it on first access and reuses it afterwards, so the
        /// instance fields below carry over from one Show/Hide cycle to the next.
        /// </summary>
        public static PictureDemoPopup pictureDemoPopup = null;

        /// <summary>
        /// Holds the view that had focus before the popup took it; Hide reshows the tools layout
        /// and restores this focus only when it is non-null.
        /// </summary>
        View savedFocusView;

        private ListV pictureDemoListV;
        private PictureDemoListVBridge bridgeSingleGroup = null;
        /// <summary>
        /// Rebuilt on every Show and handed to the bridge, so list row positions index straight
        /// into it in the event handlers.
        /// </summary>
        List<ToolsItemData> pictureDemoDataList = null;

        public PictureDemoPopup()
        {
        }

        public static PictureDemoPopup Instance
        {
            get
            {
                if (pictureDemoPopup == null)
                {
                    pictureDemoPopup = new PictureDemoPopup();
                }
                return pictureDemoPopup;
            }
        }

        /// <summary>
        /// The counter advances only for visible items, so indices stay contiguous. For example,
        /// sub-items A, B (hidden) and C get 0 for A and 1 for C. A null sub-item list leaves the
        /// data list empty.
        /// </summary>
        private void InitialPictureDemoDataList()
        {
            pictureDemoDataList = new List<ToolsItemData>();
            var list = DataProvider.GetInstance().GetSubItemList("tools-picture-demo");
            if (list != null)
            {
                int i = 0;
                foreach (var item in list)
                {
                    if (!DataProvider.GetInstance().GetItemVisible(item))
                    {
                        FSLogger.InfoC($"invisible item : '{item}'");
                        continue;
                    }
                    else
                    {
                        FSLogger.InfoC($"visible item : '{item}'");
                        var toolsItemData = new ToolsItemData(i++) { ID = item, Parent = "tools-picture-demo" };
                        // The entry is passed by ref to the manager before it is stored.
                        ToolsItemDataManager.Instance.FillToolsItemDataList(ref toolsItemData);
                        pictureDemoDataList.Add(toolsItemData);
                    }
                }
            }

        }

        public override void Show()
        {
            base.Show();

            // Must run before CreatePopup, because AddListVToPopup passes pictureDemoDataList to
            // the bridge.
            InitialPictureDemoDataList();

            // Captured before SetCurrentFocusView below moves focus into the popup.
            savedFocusView = FocusManager.Instance.GetCurrentFocusView();

            CreatePopup();

            FocusManager.Instance.SetCurrentFocusView(popup);
            pictureDemoListV.SetFocusTo(0, 0);

            string tts = "";
            pictureDemoListV.GetFocusedItemIndex(out var x, out var y);
            // Skips the announcement for a negative index. The upper bound keeps y + 1 from
            // overflowing int. Focused row 0 is read as "<title>,1,<MainText>", with a 1-based
            // position.
            if (y >= 0 && y <= 0x7ffffffe)
            {
                tts = tts + DataProvider.GetInstance().GetTranslationStr("TV_SID_PICTURE_DEMO") + "," + (y + 1).ToString() + "," + pictureDemoDataList[y].MainText;
            }

            TTSWrapper.Instance.Play(tts);
        }
        private void CreatePopup()
        {
            popup = new SettingPopupBottom("P_PopupBasicBottom_02")
            {
                Name = "PictureDemoPopupBottom"
            };
            popup.TitleText = DataProvider.GetInstance().GetTranslationStr("TV_SID_PICTURE_DEMO");
            // The single button sits at index 0, and OnPopupButtonEvent reads its text back for
            // speech.
            popup.ButtonCount = 1;
            popup.BackgroundTransparencyEnabled = true;

            popup.SetButtonText(0, DataProvider.GetInstance().GetTranslationStr("COM_SID_CANCEL"));

            AddListVToPopup();

            popup.KeyEvent += OnPopupKeyEvent;
            popup.ButtonEvent += OnPopupButtonEvent;

            // The background is cleared only when the "Custom" element is a Layout.
            if (popup.GetElement("Custom") is Layout layout)
            {
                layout.ClearBackground();
            }
            popupLayout.Add(popup);
            popupLayout.UpdateLayout();
        }
        private void AddListVToPopup()
        {
            FSLogger.InfoC("############   AddListVToPopup  ############");


            pictureDemoListV = new ListV("P_ListV_01")
            {
                Name = "pictureDemoListV"
            };
            pictureDemoListV.Padding = new Extents(6, 4, 1, 1);
            pictureDemoListV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            pictureDemoListV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;

            pictureDemoListV.BounceBackEnabled = false;
            popup.AddToCustom(pictureDemoListV);
            popup.UpdateLayout();

            bridgeSingleGroup = new PictureDemoListVBridge(pictureDemoDataList);
            pictureDemoListV.SetBridge(bridgeSingleGroup);

            pictureDemoListV.ItemClickEvent += OnListVItemClickEvent;
            pictureDemoListV.KeyEvent += OnListVKeyEvent;
            pictureDemoListV.ListEvent += OnListVEvent;
            pictureDemoListV.UpdateLayout();
        }

        private void OnListVEvent(object sender, ListBase.ListEventArgs e)
        {
            FSLogger.InfoC($"sender::{sender} ,OnPopupButtonEvent :: {e.EventType}");

            // Reacts only to focus events from a ListV whose data element at index 1 is a
            // TextTileSingleLine. e.param[3] is the row index. Unlike Show, this announcement
            // omits the title and gives only the 1-based position and the row text.
            if ((sender is ListV) && e.EventType == ListBase.ListEventType.GetFocusEvent && ((object[])e.data)[1] is TextTileSingleLine)
            {
                string tts = "";

                tts = tts + (e.param[3] + 1).ToString() + "," + pictureDemoDataList[e.param[3]].MainText;
                TTSWrapper.Instance.Play(tts);

            }
        }
        private bool OnListVKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.InfoC($"OnListVKeyEvent");

            // Back on key-down closes the popup, and returning true marks the key as handled.
            // Other keys and key-up events are left unhandled.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                FSLogger.InfoC($"DistoryListV!!!");
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ClosePopup, false);
                return true;
            }
            return false;
        }

        private void OnListVItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            FSLogger.InfoC($"OnListVItemClickEvent");

            // Disabled rows only log. For enabled rows, only UIStyle "application" with a Click or
            // Execute event does anything: it looks up the settings UI name and argument list for
            // the item's ID, launches it through DeepLinkUtil, and then requests the popup close.
            if (pictureDemoDataList[e.ItemIndex].Enable)
            {
                if (sender is ListV)
                {
                    FSLogger.InfoC($"sender is ListV listV");

                    if (pictureDemoDataList[e.ItemIndex].UIStyle == "application" && (e.Type == "Click" || e.Type == "Execute"))
                    {
                        FSLogger.InfoC($"Click");


                        string itemUIName = "";
                        DataProvider.GetInstance().GetItemSettingsUIName(pictureDemoDataList[e.ItemIndex].ID, ref itemUIName);
                        FSLogger.InfoC($"itemUIName : {itemUIName}");

                        var args = DataProvider.GetInstance().GetItemSettingsUIArgsList(pictureDemoDataList[e.ItemIndex].ID);
                        DeepLinkUtil.LaunchApp(itemUIName, args, null, true);
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ClosePopup, false);
                    }

                }
            }
            else
            {
                FSLogger.InfoC($"This Item Is Disabled!!!!!!!!!!!!!");
            }
        }

        /// <summary>
        /// Handles Back the same way as the list handler, for key events delivered to the popup
        /// itself.
        /// </summary>
        private bool OnPopupKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.DebugC("e.Key.KeyPressedName: " + e.Key.KeyPressedName);

                if (e.Key.KeyPressedName == "XF86Back")
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ClosePopup, false);
                    return true;
                }
            }

            return false;
        }

        private void OnPopupButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            FSLogger.InfoC($"sender::{sender} ,OnPopupButtonEvent :: {e.EventType}");

            // A click on the button closes the popup, while ButtonSelected only speaks the
            // button's text.
            if (sender is PopupBase && e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ClosePopup, false);
            }

            if (e.EventType == PopupBase.EventTypes.ButtonSelected)
            {
                TTSWrapper.Instance.Play(popup.GetButtonText(0));
            }
        }
        public override void Hide()
        {
            FSLogger.InfoC("Hide");
            // Removes each handler that CreatePopup and AddListVToPopup attached, before the list
            // is disposed.
            popup.KeyEvent -= OnPopupKeyEvent;
            popup.ButtonEvent -= OnPopupButtonEvent;
            pictureDemoListV.ItemClickEvent -= OnListVItemClickEvent;
            pictureDemoListV.KeyEvent -= OnListVKeyEvent;
            pictureDemoListV.ListEvent -= OnListVEvent;

            Service.ViewPlugin.Common.EraseUtil.DisposeAndEraseComponent(ref pictureDemoListV);

            // The view state is set back to the tools view before that menu is reshown.
            CurrentState.CurrentView = AppView.View_Tools;

            if (savedFocusView != null)
            {
                ToolsMenuView.Instance.toolsfullLayout.Show();
                ToolsMenuView.Instance.bToolsMenuShowing = true;
                FocusManager.Instance.SetCurrentFocusView(savedFocusView);
            }
            // Runs last, after focus has been handed back to the saved view.
            base.Hide();
        }
    }

}
