/*
 * Builds the zoom and position panel: eight image tiles in two groups, where tiles 0–3 form a zoom
 * grid and 4–7 a position cross, plus a reset button. Each tile's action is sent as a data event
 * with a direction value. CreateViews runs InitializeValue first, then builds the tiles, places
 * them in the zoom, position and bottom areas, wires arrow-key navigation and, for the
 * "picture-position-mm" menu only, registers vconf watchers and a message port. Focus handlers
 * swap tile images, track the last focused index in focusButtonFlag and read voice-guide text that
 * depends on which group focus came from. OnDestroy unhooks every handler, unregisters the
 * watchers and disposes the layouts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Logger;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Zoom and Position Panel View
    /// </summary>
    internal class ZoomandPositionView : MenuViewBase
    {
        /// <summary>
        /// Root vertical layout for the panel content. It holds, in this order, the zoom area, the
        /// position area and the reset button area.
        /// </summary>
        private Layout contentLayout;
        private Layout ZoomArea;
        private Layout PositionArea;
        private Layout resetButtonArea;
        private Layout ZoomTitleArea;
        private SettingTextBox ZoomTitleLeft;
        private SettingTextBox ZoomTitleRight;
        private Layout ZoomButtonArea;
        private Layout ZoomButtonTop;
        private Layout ZoomButtonBottom;
        private Layout PositopaTitleArea;
        private SettingTextBox PositionTitleLeft;
        private SettingTextBox PositionTitleRight;
        private Layout PositionButtonArea;
        private Layout PositionButtonLeftArea;
        private Layout PositionButtonMidArea;
        private Layout PositionButtonRightArea;
        private ButtonBasicText resetButton;
        /// <summary>
        /// The eight tiles, created in CreateViews. Each tile's Name is "ZOOM_" followed by its
        /// index. Several handlers parse that suffix back into an index, so it must match the array
        /// slot.
        /// </summary>
        private ImageTileBasic[] buttons;

        /// <summary>
        /// Background images for a tile: the first is applied when the tile gains focus or is
        /// hovered, the second in every other state.
        /// </summary>
        private readonly string focusBackgroundImageUrl = CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_zoom and position_bg_f.svg";
        private readonly string noFocusBackgroundImageUrl = CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_zoom and position_bg_n.svg";
        /// <summary>
        /// Main tile icons in the unfocused state, indexed by tile number 0–7. The order must line
        /// up with buttonNameList and with the direction each tile sends in
        /// setPositionAndZoomValue.
        /// </summary>
        private readonly string[] noFocusMainImageList = new string[8]
        {
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_zoom_icon_02_n.svg",
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_zoom_icon_01_n.svg",
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_zoom_icon_04_n.svg",
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_zoom_icon_03_n.svg",
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_position_icon_03_n.svg",
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_position_icon_04_n.svg",
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_position_icon_01_n.svg",
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_position_icon_02_n.svg"
        };

    /// <summary>
    /// Focused-state counterparts of noFocusMainImageList, using the same index order.
    /// </summary>
    private readonly string[] focusMainImageList = new string[8]
    {
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_zoom_icon_02_f.svg",
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_zoom_icon_01_f.svg",
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_zoom_icon_04_f.svg",
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_zoom_icon_03_f.svg",
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_position_icon_03_f.svg",
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_position_icon_04_f.svg",
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_position_icon_01_f.svg",
            CommonUIData.RES_PATH + "Picture Resource/zoom and position/picture size_position_icon_02_f.svg"
    };

        /// <summary>
        /// Spoken labels, indexed by focus index. Entries 0–7 belong to the tiles and entry 8 to
        /// the reset button, which matches the value 8 stored in focusButtonFlag.
        /// </summary>
        private readonly string[] buttonNameList = new string[9]
        {
            TextResourceHelper.GetText(TextType.ZoomOutHorizontally),
            TextResourceHelper.GetText(TextType.ZoomOutVertically),
            TextResourceHelper.GetText(TextType.ZoomInHorizontally),
            TextResourceHelper.GetText(TextType.ZoomInVertically),
            TextResourceHelper.GetText(TextType.Left),
            TextResourceHelper.GetText(TextType.Right),
            TextResourceHelper.GetText(TextType.Up),
            TextResourceHelper.GetText(TextType.Down),
            TextResourceHelper.GetText(TextType.Reset)
        };

        /// <summary>
        /// Voice-guide strings rebuilt by InitializeValue. The two moveTo strings keep a {0} slot
        /// that sendButtonVoice fills with the label of the newly focused tile.
        /// </summary>
        private string zoomVoiceStr;
        private string moveToZoomVoiceStr;
        private string positionVoiceStr;
        private string moveToPositionVoiceStr;

        /// <summary>
        /// Index of the most recently focused control: 0–7 for a tile, 8 for the reset button.
        /// sendButtonVoice reads it to pick an announcement, and SetFocus reads it to decide where
        /// focus goes back to.
        /// </summary>
        private int focusButtonFlag = 0;

        /// <summary>
        /// Vconf keys that are watched only while isMmView is true. Any change to one of them
        /// raises OnVconfChange.
        /// </summary>
        private readonly string posrtRegisterW = "db/video-player-tv/psize_custom_offset_w";
        private readonly string posrtRegisterH = "db/video-player-tv/psize_custom_offset_h";
        private readonly string posrtRegisterX = "db/video-player-tv/psize_custom_offset_x";
        private readonly string posrtRegisterY = "db/video-player-tv/psize_custom_offset_y";

        private MessagePort messagePortInstance;

        /// <summary>
        /// Stays true until the first focus event. That keeps the focus which arrives when the
        /// panel opens from reading a voice guide.
        /// </summary>
        private bool isFirstView = true;

        /// <summary>
        /// Recomputed by InitializeValue. It is true when the root menu ID is
        /// "picture-position-mm". It decides whether the port and vconf watchers are registered and
        /// which data events are sent.
        /// </summary>
        private bool isMmView = true;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vm">ViewModel SettingListViewModel</param>
        public ZoomandPositionView(SettingListViewModel vm) : base(vm)
        {
        }
        /// <summary>
        /// Builds the whole panel. InitializeValue must run before anything else, because isMmView
        /// and the voice strings it sets are used by portRegisterLocal and by the accessibility
        /// event sent at the end.
        /// </summary>
        public override void CreateViews(object parent)
        {
            FSLogger.InfoC($"ZoomandPositionView CreateViews Start:{viewModel.GetRoot().MenuID}");
            base.CreateViews(parent);
            InitializeValue();
            contentLayout = new Layout(LayoutTypes.LinearVertical)
            {
                UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, CommonUIData.ContentAreaHeight)
            };

            contentLayout.LayoutParam.Align = Aligns.Center;
            // Spacing between the zoom area, the position area and the reset area.
            contentLayout.LayoutParam.ItemGap = 2;

            customArea.Add(contentLayout);

            // All eight tiles are created here, before any area is built. The Create*Area methods
            // only place existing tiles, and setFocusButton links them, so changing this order
            // would leave null slots.
            buttons = new ImageTileBasic[8];

            for(int i = 0; i < 8; i++)
            {
                buttons[i] = new ImageTileBasic("C_ImageTileBasic_02")
                {
                    Name = $"ZOOM_{i}",
                    MainImageResourceURL = GetMainImageUrl(i, false),
                    BackgroundImage = noFocusBackgroundImageUrl,
                    UnitSize = new UnitSize(15,10),
                    UnitCornerRadius = 2.0f,
                    StrokeEnabled=false
                };
                // While a tile is focused it is scaled up by 4% in X and Y.
                buttons[i].UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.04f, 1.04f, 1));
                // Two FocusGained handlers are attached. C# invokes them in subscription order, so
                // the image swap and the reset-target update run before the voice announcement in
                // buttonFocusGained.
                buttons[i].FocusGained += PositionbuttonFocusGained;
                buttons[i].FocusGained += buttonFocusGained;
                buttons[i].FocusLost += PositionbuttonLFocusLost;
                buttons[i].KeyEvent += OnButtonbasicTextKeyEvent;
                buttons[i].HoverEvent += PositionbuttonLHoverEvent;
                buttons[i].TouchEvent += OnButtonbasicTextTouchEvent;
            }

            // Creation order sets the vertical stacking inside contentLayout. CreateBottomArea
            // also reads contentLayout.UnitSizeWidth, so contentLayout must already exist.
            CreateZoomArea();
            CreatePositionArea();
            CreateBottomArea();
            // Navigation links need both the tiles and resetButton, so this runs after
            // CreateBottomArea.
            setFocusButton();

            contentLayout.UpdateLayout();
            customArea.UpdateLayout();
            parentLayout.UpdateLayout();

            //register vconf
            portRegisterLocal();

            // Sends the panel title, the zoom summary and the position summary joined by commas,
            // so the accessibility layer has a reading for the panel once it opens.
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.BNRAccessabilityResult, new object[] { $"{(UIJson as ZoomAndPositionUIJson)?.Title},{this.zoomVoiceStr},{this.positionVoiceStr}" });

        }

        /// <summary>
        /// Used only for the "picture-position-mm" menu. It opens a listening local MessagePort
        /// with the trusted flag set and subscribes OnVconfChange to each of the four offset keys.
        /// portUnRegisterLocal must undo each step.
        /// </summary>
        private void portRegisterLocal()
        {
            if (isMmView)
            {
                messagePortInstance = new MessagePort("VIDEO_PLAYER_MESSAGE_PORT", true);
                messagePortInstance.Listen();
                Vconf.NotifyKeyChanged(posrtRegisterW, OnVconfChange, IntPtr.Zero);
                Vconf.NotifyKeyChanged(posrtRegisterH, OnVconfChange, IntPtr.Zero);
                Vconf.NotifyKeyChanged(posrtRegisterX, OnVconfChange, IntPtr.Zero);
                Vconf.NotifyKeyChanged(posrtRegisterY, OnVconfChange, IntPtr.Zero);
            } else
            {
                return;
            }
        }

        /// <summary>
        /// Undoes portRegisterLocal in OnDestroy. It is guarded by the same isMmView flag, which
        /// InitializeValue recomputes from the root menu ID.
        /// </summary>
        private void portUnRegisterLocal()
        {
            FSLogger.InfoC($"portUnRegisterLocal,menuId:{viewModel.GetRoot().MenuID}");
            if (isMmView)
            {
                messagePortInstance.StopListening();
                messagePortInstance.Dispose();
                Vconf.IgnoreKeyChanged(posrtRegisterW, OnVconfChange);
                Vconf.IgnoreKeyChanged(posrtRegisterH, OnVconfChange);
                Vconf.IgnoreKeyChanged(posrtRegisterX, OnVconfChange);
                Vconf.IgnoreKeyChanged(posrtRegisterY, OnVconfChange);
            } else
            {
                return;
            }
        }

        /// <summary>
        /// Runs when any of the four watched vconf keys changes. It asks the view event handler to
        /// update the stacked page UI JSON for "picture-position-mm". An exception is logged and
        /// does not escape the callback.
        /// </summary>
        private void OnVconfChange(IntPtr node, IntPtr userData)
        {
            try
            {
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdatePageUIJsonInStack, new object[] { "picture-position-mm" });
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }

        /// <summary>
        /// Key handler for the reset button. Only the Return key on key-down opens the confirmation
        /// popup, and the key is then consumed. Every other key returns false so normal navigation
        /// still happens.
        /// </summary>
        private bool ContentLayoutKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.KeyPressedName == "Return" && e.Key.State == Key.StateType.Down)
            {
                CreatePopup();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Touch handler for the reset button. The popup opens when the first touch point is
        /// released.
        /// </summary>
        private bool ContentLayoutTouchEvent(object source, View.TouchEventArgs e)
        {
            if (PointStateType.Up == e.Touch.GetState(0))
            {
                CreatePopup();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens the reset confirmation popup with Yes and No buttons. Yes sends the reset data
        /// event for the current mode, closes this popup and then shows a toast whose completion
        /// text is given a 3000 value. No adds no action.
        /// </summary>
        private void CreatePopup()
        {
            List<Button> buttonList = new List<Button>
            {
                Buttons.YesButton(() =>
                {
                    Singleton<DataEventHandler>.GetInstance().SendDataEvent( isMmView ? DataEvent.PositionAndZoomReset : DataEvent.ZoomandPositionReset);
                    //close popup
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, new object[] { true });

                    //show complete popup
                    PopupAttributes attributes = PopupGUIUtil.GetMenuCommonToastPopupAttributes(TextResourceHelper.GetText(MessageType.ZoomAndPositionResetCompleteContent), 3000);
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new object[] { attributes });
                }),
                Buttons.NoButton()
            };
            PopupAttributes popupAttributes = PopupGUIUtil.GetMenuCommonSmallBottomPopupAttributes(TextResourceHelper.GetText(MessageType.ZoomAndPositionResetContent), buttonList, 1, 60000);
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new object[] { popupAttributes });
        }

        /// <summary>
        /// Returns the focused or unfocused main icon for a tile index. It only accepts 0–7,
        /// because both image arrays hold eight entries.
        /// </summary>
        private string GetMainImageUrl(int index, bool isFocus)
        {
            if (!isFocus)
            {
                return noFocusMainImageList?[index];
            }
            return focusMainImageList?[index];
        }

        /// <summary>
        /// Builds the zoom group: a rounded box 59 by 29 units holding a 6-unit title row and a
        /// 21-unit button block. The block is two 10-unit rows with a 1-unit gap, holding tiles 0–1
        /// on top and 2–3 below.
        /// </summary>
        public void CreateZoomArea()
        {
            ZoomArea = new Layout(LayoutTypes.LinearVertical)
            {
                UnitSize = new UnitSize(59, 29),
                ThemeBackgroundColorChip = "CC_Setting_BG_ListGroup",
                UnitCornerRadius = 2.0f
            };
            ZoomArea.LayoutParam.ItemGap = 0;
            ZoomArea.LayoutParam.Align = Aligns.Center;

            contentLayout.Add(ZoomArea);

            ZoomTitleArea = new Layout(LayoutTypes.LinearHorizontal)
            {
                UnitSize = new UnitSize(55, 6)
            };
            ZoomTitleArea.LayoutParam.ItemGap = 1;
            ZoomArea.Add(ZoomTitleArea);

            ZoomTitleLeft = new SettingTextBox("C_TextBoxSingleLine_01")
            {
                OverflowOption = 3,
                UnitSizeHeight = 6,
                Text = Singleton<DataProvider>.GetInstance().GetTranslationStr("COM_SID_ZOOM") + " :",
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin,
            };
            FontUtil.SetProperty(ZoomTitleLeft, FontUtil.FontType.ZoomTitleTextBox);
            ZoomTitleArea.Add(ZoomTitleLeft);

            ZoomTitleRight = new SettingTextBox("C_TextBoxSingleLine_01")
            {
                OverflowOption = 3,
                UnitSizeHeight = 6,
                Text = (UIJson as ZoomAndPositionUIJson)?.zoomHorizontalValue + "%, " + (UIJson as ZoomAndPositionUIJson)?.zoomVerticalValue + "%",
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin,
            };
            FontUtil.SetProperty(ZoomTitleRight, FontUtil.FontType.PointTextBox);
            ZoomTitleArea.Add(ZoomTitleRight);

            ZoomButtonArea = new Layout(LayoutTypes.LinearVertical)
            {
                UnitSize = new UnitSize(55, 21)
            };
            ZoomButtonArea.LayoutParam.Align = Aligns.Center;
            ZoomButtonArea.LayoutParam.ItemGap = 1;
            ZoomArea.Add(ZoomButtonArea);

            ZoomButtonTop = new Layout(LayoutTypes.LinearHorizontal)
            {
                UnitSize = new UnitSize(55, 10)
            };
            ZoomButtonTop.LayoutParam.Align = Aligns.CenterVertical;
            // Two 15-unit tiles with a 2-unit gap take 32 of the row's 55 units and are centred
            // vertically within the 10-unit row.
            ZoomButtonTop.LayoutParam.ItemGap = 2;
            ZoomButtonArea.Add(ZoomButtonTop);

            ZoomButtonBottom = new Layout(LayoutTypes.LinearHorizontal)
            {
                UnitSize = new UnitSize(55, 10)
            };
            ZoomButtonBottom.LayoutParam.Align = Aligns.CenterVertical;
            ZoomButtonBottom.LayoutParam.ItemGap = 2;
            ZoomButtonArea.Add(ZoomButtonBottom);


            ZoomButtonTop.Add(buttons[0]);
            ZoomButtonTop.Add(buttons[1]);

            ZoomButtonBottom.Add(buttons[2]);
            ZoomButtonBottom.Add(buttons[3]);

            ZoomArea.UpdateLayout();
        }

        /// <summary>
        /// Builds the position group as a cross. Tile 4 sits in the left column and tile 5 in the
        /// right. Tiles 6 and 7 are stacked in the middle column, with 6 above 7. Each column is 15
        /// by 23 units, and three columns with 2-unit gaps use 49 of 55.
        /// </summary>
        public void CreatePositionArea()
        {
            PositionArea = new Layout(LayoutTypes.LinearVertical)
                {
                    UnitSize = new UnitSize(59, 31),
                    UnitCornerRadius = 2.0f,
                    ThemeBackgroundColorChip = "CC_Setting_BG_ListGroup"
            };
            PositionArea.LayoutParam.Align = Aligns.Center;
            PositionArea.LayoutParam.ItemGap = 0;

            contentLayout.Add(PositionArea);

            PositopaTitleArea = new Layout(LayoutTypes.LinearHorizontal)
            {
                UnitSize = new UnitSize(55, 6)
                };
            PositopaTitleArea.LayoutParam.ItemGap = 1;
            PositionArea.Add(PositopaTitleArea);

            PositionTitleLeft = new SettingTextBox("C_TextBoxSingleLine_01")
            {
                OverflowOption = 3,
                UnitSizeHeight = 6,
                Text = Singleton<DataProvider>.GetInstance().GetTranslationStr("COM_SID_POSITION") + " :",
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin,
            };
            FontUtil.SetProperty(PositionTitleLeft, FontUtil.FontType.ZoomTitleTextBox);
            PositopaTitleArea.Add(PositionTitleLeft);

            PositionTitleRight = new SettingTextBox("C_TextBoxSingleLine_01")
            {
                OverflowOption = 3,
                UnitSizeHeight = 6,
                Text = (UIJson as ZoomAndPositionUIJson)?.positionHorizontalValue + "%," + (UIJson as ZoomAndPositionUIJson)?.positionVerticalValue + "%",
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin,
            };
            FontUtil.SetProperty(PositionTitleRight, FontUtil.FontType.PointTextBox);
            PositopaTitleArea.Add(PositionTitleRight);

            PositionButtonArea = new Layout(LayoutTypes.LinearHorizontal)
            {
                UnitSize = new UnitSize(55, 23)
            };
            PositionButtonArea.LayoutParam.ItemGap = 2;
            PositionButtonArea.LayoutParam.Align = Aligns.CenterVertical;
            PositionArea.Add(PositionButtonArea);

            PositionButtonLeftArea = new Layout(LayoutTypes.LinearHorizontal)
            {
                UnitSize = new UnitSize(15, 23)
            };
            PositionButtonLeftArea.LayoutParam.Align = Aligns.CenterVertical;
            PositionButtonArea.Add(PositionButtonLeftArea);

            PositionButtonMidArea = new Layout(LayoutTypes.LinearVertical)
            {
                UnitSize = new UnitSize(15, 23)
            };
            PositionButtonMidArea.LayoutParam.Align = Aligns.Center;
            // Two 10-unit tiles with a 3-unit gap fill the column's 23 units exactly.
            PositionButtonMidArea.LayoutParam.ItemGap = 3;
            PositionButtonArea.Add(PositionButtonMidArea);

            PositionButtonRightArea = new Layout(LayoutTypes.LinearHorizontal)
            {
                UnitSize = new UnitSize(15, 23)
            };
            PositionButtonRightArea.LayoutParam.Align = Aligns.CenterVertical;
            PositionButtonArea.Add(PositionButtonRightArea);

            PositionButtonLeftArea.Add(buttons[4]);

            PositionButtonRightArea.Add(buttons[5]);

            PositionButtonMidArea.Add(buttons[6]);

            PositionButtonMidArea.Add(buttons[7]);

            PositionArea.UpdateLayout();
        }

        /// <summary>
        /// Builds the bottom row, which holds the reset button. Its area is as wide as
        /// contentLayout and 14 units high. The button is fixed at 32 by 7 units because its
        /// maximum size is capped at the same value.
        /// </summary>
        public void CreateBottomArea()
        {
            resetButtonArea = new Layout(LayoutTypes.LinearVertical)
            {
                UnitSize = new UnitSize(contentLayout.UnitSizeWidth, 14)
            };
            resetButtonArea.LayoutParam.Align = Aligns.Center;

            resetButton = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                Name = "resetButton",
                UnitSize = new UnitSize(32, 7),
                Text = Singleton<DataProvider>.GetInstance().GetTranslationStr("SID_RESET"),
            };
            // The reset button shares buttonFocusGained with the tiles, which stores index 8 for
            // it. Its key and touch handlers open the confirmation popup rather than sending a
            // direction.
            resetButton.FocusGained += buttonFocusGained;
            resetButton.KeyEvent += ContentLayoutKeyEvent;
            resetButton.TouchEvent += ContentLayoutTouchEvent;
            resetButton.HoverEvent += ResetbuttonHoverEvent;
            resetButton.MaximumUnitSize = new UnitSize(32, 7);

            // The font is applied only when the button exposes a "ButtonLabel" element of type
            // TextBox.
            if (resetButton.GetElement("ButtonLabel") is TextBox textBox)
            {
                FontUtil.SetProperty(textBox, FontUtil.FontType.BottomButtonTextTile);
            }

            resetButtonArea.Add(resetButton);
            resetButtonArea.UpdateLayout();

            contentLayout.Add(resetButtonArea);
        }

        /// <summary>
        /// Sets explicit arrow-key targets. Left and right wrap within each pair (0↔1, 2↔3, 4↔5).
        /// Up and down from tile 4 or 5 go to tile 6 and tile 7. Up from tile 6 goes to tile 2 in
        /// the zoom grid. Any direction not set here is left to the focus manager's defaults.
        /// </summary>
        private void setFocusButton()
        {
            buttons[0].LeftFocusableView = buttons[1];
            buttons[0].RightFocusableView = buttons[1];
            buttons[1].RightFocusableView = buttons[0];
            buttons[1].LeftFocusableView = buttons[0];

            buttons[2].LeftFocusableView = buttons[3];
            buttons[2].RightFocusableView = buttons[3];
            buttons[3].RightFocusableView = buttons[2];
            buttons[3].LeftFocusableView = buttons[2];

            buttons[4].LeftFocusableView = buttons[5];
            buttons[4].RightFocusableView = buttons[5];
            buttons[4].UpFocusableView = buttons[6];
            buttons[4].DownFocusableView = buttons[7];
            buttons[5].RightFocusableView = buttons[4];
            buttons[5].LeftFocusableView = buttons[4];
            buttons[5].UpFocusableView = buttons[6];
            buttons[5].DownFocusableView = buttons[7];

            buttons[6].UpFocusableView = buttons[2];

            // Starting target for Down from the reset button. PositionbuttonFocusGained later
            // changes it to whichever top-row tile, 0 or 1, was focused last.
            resetButton.DownFocusableView = buttons[0];
        }

        /// <summary>
        /// Touch handler shared by the tiles. The direction for the touched tile is sent when the
        /// first touch point is released.
        /// </summary>
        private bool OnButtonbasicTextTouchEvent(object source, View.TouchEventArgs e)
        {
            if (PointStateType.Up == e.Touch.GetState(0))
            {
                if (source is ImageTileBasic imageTileBasic)
                {
                    setPositionAndZoomValue(imageTileBasic);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Return key-down on a focused tile sends that tile's direction and consumes the key. All
        /// other keys fall through, so arrow navigation keeps working.
        /// </summary>
        private bool OnButtonbasicTextKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.KeyPressedName == "Return" && e.Key.State == Key.StateType.Down)
            {
                if (source is ImageTileBasic imageTileBasic)
                {
                    setPositionAndZoomValue(imageTileBasic);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Puts the unfocused icon and background back on a tile when it loses focus.
        /// </summary>
        private void PositionbuttonLFocusLost(object sender, EventArgs e)
        {
            if (sender is ImageTileBasic imageTileBasic)
            {
                setNoFocusImageTileBasicInfo(imageTileBasic);
            }
        }
        /// <summary>
        /// Applies the focused look. When the tile is 0 or 1, it also becomes the target of Down
        /// from the reset button and this view's TopFocusableView, so wrapping from reset returns
        /// to the top-row tile focused last. For example, focusing tile 1 and then reset makes Down
        /// go back to tile 1.
        /// </summary>
        private void PositionbuttonFocusGained(object sender, EventArgs e)
        {
            if (sender is ImageTileBasic imageTileBasic)
            {
                setFocusImageTileBasicInfo(imageTileBasic);

                // Recovers the index from the "ZOOM_n" name, so "ZOOM_1" gives 1.
                int currentButtonIndex = int.Parse(imageTileBasic.Name.Split("_")[1], CultureInfo.InvariantCulture);

                if (currentButtonIndex == 0)
                {
                    resetButton.DownFocusableView = buttons[0];
                    this.TopFocusableView = buttons[0];
                }
                else if (currentButtonIndex == 1)
                {
                    resetButton.DownFocusableView = buttons[1];
                    this.TopFocusableView = buttons[1];
                }
            }
        }
        /// <summary>
        /// Mouse hover on a tile. Entering gives the tile the focused look and drops focus from
        /// every other tile and from the reset button. Leaving restores the unfocused look. Any
        /// hover event on a tile is consumed.
        /// </summary>
        private bool PositionbuttonLHoverEvent(object sender, View.HoverEventArgs e)
        {
            if (sender is ImageTileBasic imageTileBasic)
            {
                if (e.Hover.GetState(0) == PointStateType.Started)
                {
                    setFocusImageTileBasicInfo(imageTileBasic);
                    killOtherFocus(imageTileBasic.Name, true);
                }

                if (PointStateType.Leave == e.Hover.GetState(0))
                {
                    setNoFocusImageTileBasicInfo(imageTileBasic);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Hover on the reset button drops focus from all eight tiles. The reset button keeps its
        /// own focus, because isImage is false.
        /// </summary>
        private bool ResetbuttonHoverEvent(object sender, View.HoverEventArgs e)
        {
            if (sender is ButtonBasicText buttonBasicText)
            {
                killOtherFocus(buttonBasicText.Name, false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Calls KillFocus on every tile whose Name differs from name. When isImage is true it also
        /// calls it on the reset button. The reset button's name never matches a tile name, so
        /// passing it clears every tile.
        /// </summary>
        private void killOtherFocus(string name, bool isImage)
        {
            foreach (ImageTileBasic buttonBasicText in buttons)
            {
                if (!name.Equals(buttonBasicText.Name))
                {
                    buttonBasicText.KillFocus();
                }
            }

            if (isImage)
            {
                resetButton.KillFocus();
            }
        }

        /// <summary>
        /// Swaps a tile to its focused icon and background. The tile's Name must keep the "ZOOM_n"
        /// form, or the parse throws.
        /// </summary>
        private void setFocusImageTileBasicInfo(ImageTileBasic imageTileBasic)
        {
            int currentButtonIndex = int.Parse(imageTileBasic.Name.Split("_")[1], CultureInfo.InvariantCulture);

            imageTileBasic.MainImageResourceURL = GetMainImageUrl(currentButtonIndex, true);
            imageTileBasic.BackgroundImage = focusBackgroundImageUrl;
            imageTileBasic.UpdateLayout();
        }

        /// <summary>
        /// Swaps a tile back to its unfocused icon and background. It recovers the index the same
        /// way, so it also relies on the "ZOOM_n" Name.
        /// </summary>
        private void setNoFocusImageTileBasicInfo(ImageTileBasic imageTileBasic)
        {
            int currentButtonIndex = int.Parse(imageTileBasic.Name.Split("_")[1], CultureInfo.InvariantCulture);

            imageTileBasic.MainImageResourceURL = GetMainImageUrl(currentButtonIndex, false);
            imageTileBasic.BackgroundImage = noFocusBackgroundImageUrl;
            imageTileBasic.UpdateLayout();
        }

        /// <summary>
        /// Records the newly focused index and reads the matching voice guide. A tile gives its
        /// parsed index and the reset button gives 8. isFirstView is cleared only after
        /// sendButtonVoice returns, so the very first focus of the panel stays silent.
        /// </summary>
        private void buttonFocusGained(object sender, EventArgs e)
        {
            if (sender is ImageTileBasic imageTileBasic)
            {
                int currentButtonIndex = int.Parse(imageTileBasic.Name.Split("_")[1], CultureInfo.InvariantCulture);

                sendButtonVoice(focusButtonFlag, currentButtonIndex);
                focusButtonFlag = currentButtonIndex;
            }
            else if (sender is ButtonBasicText)
            {
                sendButtonVoice(focusButtonFlag, 8);
                focusButtonFlag = 8;
            }

            isFirstView = false;
        }
        /// <summary>
        /// Chooses the spoken text from the previous and new focus index. For example, going from 8
        /// to 2 formats moveToZoomVoiceStr with the label at index 2, and going from 1 to 6 formats
        /// moveToPositionVoiceStr. Going from 0 to 1, or from any tile to 8, falls to the else
        /// branch, which reads just the label plus the word for button.
        /// </summary>
        private void sendButtonVoice(int lastFocusIndex, int newFocusIndex)
        {
            if (isFirstView)
            {
                return;
            }

            // Announcement rules: when focus comes from reset or from the other group, the target
            // group's summary is read with a label inserted. Within the same group, only the label
            // and the word for button are read. Coming from reset (8), the label slot is filled
            // with the label of the newly focused tile.
            if (lastFocusIndex == 8 && newFocusIndex >= 0 && newFocusIndex <= 3)
            {
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, new object[] { string.Format(moveToZoomVoiceStr, buttonNameList[newFocusIndex]) });
            }
            else if (lastFocusIndex == 8 && newFocusIndex >= 4 && newFocusIndex <= 7)
            {
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, new object[] { string.Format(moveToPositionVoiceStr, buttonNameList[newFocusIndex]) });
            }
            else if (lastFocusIndex >= 0 && lastFocusIndex <= 3 && newFocusIndex >= 4 && newFocusIndex <= 7)
            {
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, new object[] { string.Format(moveToPositionVoiceStr, buttonNameList[newFocusIndex]) });
            }
            else if (newFocusIndex >= 0 && newFocusIndex <= 3 && lastFocusIndex >= 4 && lastFocusIndex <= 7)
            {
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, new object[] { string.Format(moveToZoomVoiceStr, buttonNameList[newFocusIndex]) });
            }
            else
            {
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, new object[] { buttonNameList[newFocusIndex]+ ","+ TextResourceHelper.GetText(TextType.Button) });
            }
        }

        /// <summary>
        /// Maps a tile name to its direction. Tiles 0–3 zoom and tiles 4–7 move, in the same order
        /// as buttonNameList. In mm mode PositionAndZoomChanged is sent; otherwise
        /// ZoomandPositionChanged. A name outside ZOOM_0–ZOOM_7 sends nothing.
        /// </summary>
        private void setPositionAndZoomValue(ImageTileBasic imageTileBasic)
        {
            switch (imageTileBasic.Name)
            {
                case "ZOOM_0":
                    Singleton<DataEventHandler>.GetInstance().SendDataEvent( isMmView ? DataEvent.PositionAndZoomChanged :DataEvent.ZoomandPositionChanged, POSTION_AND_ZOOM_HANDLE_DIRECTION.ZOOM_DIRECTION_LEFT_AND_RIGHT_OUTSIDE);
                    break;
                case "ZOOM_1":
                    Singleton<DataEventHandler>.GetInstance().SendDataEvent( isMmView ? DataEvent.PositionAndZoomChanged : DataEvent.ZoomandPositionChanged, POSTION_AND_ZOOM_HANDLE_DIRECTION.ZOOM_DIRECTION_UP_AND_DOWN_OUTSIDE);
                    break;
                case "ZOOM_2":
                    Singleton<DataEventHandler>.GetInstance().SendDataEvent( isMmView ? DataEvent.PositionAndZoomChanged : DataEvent.ZoomandPositionChanged, POSTION_AND_ZOOM_HANDLE_DIRECTION.ZOOM_DIRECTION_LEFT_AND_RIGHT_INSIDE);
                    break;
                case "ZOOM_3":
                    Singleton<DataEventHandler>.GetInstance().SendDataEvent( isMmView ? DataEvent.PositionAndZoomChanged : DataEvent.ZoomandPositionChanged, POSTION_AND_ZOOM_HANDLE_DIRECTION.ZOOM_DIRECTION_UP_AND_DOWN_INSIDE);
                    break;
                case "ZOOM_4":
                    Singleton<DataEventHandler>.GetInstance().SendDataEvent( isMmView ? DataEvent.PositionAndZoomChanged : DataEvent.ZoomandPositionChanged, POSTION_AND_ZOOM_HANDLE_DIRECTION.POSITION_DIRECTION_LEFT);
                    break;
                case "ZOOM_5":
                    Singleton<DataEventHandler>.GetInstance().SendDataEvent( isMmView ? DataEvent.PositionAndZoomChanged : DataEvent.ZoomandPositionChanged, POSTION_AND_ZOOM_HANDLE_DIRECTION.POSITION_DIRECTION_RIGHT);
                    break;
                case "ZOOM_6":
                    Singleton<DataEventHandler>.GetInstance().SendDataEvent( isMmView ? DataEvent.PositionAndZoomChanged : DataEvent.ZoomandPositionChanged, POSTION_AND_ZOOM_HANDLE_DIRECTION.POSITION_DIRECTION_UP);
                    break;
                case "ZOOM_7":
                    Singleton<DataEventHandler>.GetInstance().SendDataEvent( isMmView ? DataEvent.PositionAndZoomChanged : DataEvent.ZoomandPositionChanged, POSTION_AND_ZOOM_HANDLE_DIRECTION.POSITION_DIRECTION_DOWN);
                    break;
            }
        }

        /// <summary>
        /// update UI values
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            // The voice strings include the current values, so they are rebuilt here before both
            // title texts are refreshed. For example, horizontal 100 and vertical 90 produce
            // "100%,90%".
            InitializeValue();
            ZoomTitleRight.Text = (UIJson as ZoomAndPositionUIJson)?.zoomHorizontalValue + "%," + (UIJson as ZoomAndPositionUIJson)?.zoomVerticalValue + "%";
            PositionTitleRight.Text = (UIJson as ZoomAndPositionUIJson)?.positionHorizontalValue + "%," + (UIJson as ZoomAndPositionUIJson)?.positionVerticalValue + "%";
        }

        /// <summary>
        /// Recomputes isMmView from the root menu ID and builds the four voice strings from the
        /// current UIJson values. The doubled braces in the moveTo strings leave a literal {0} for
        /// string.Format in sendButtonVoice to fill later.
        /// </summary>
        private void InitializeValue()
        {
            isMmView = viewModel.GetRoot().MenuID == "picture-position-mm";
            this.zoomVoiceStr = $"{TextResourceHelper.GetText(TextType.Zoom)},{TextResourceHelper.GetText(TextType.Horizontal)},{(UIJson as ZoomAndPositionUIJson)?.zoomHorizontalValue},{TextResourceHelper.GetText(TextType.Vertical)},{(UIJson as ZoomAndPositionUIJson)?.zoomVerticalValue}," +
                $"{TextResourceHelper.GetText(TextType.ZoomOutHorizontally)},{TextResourceHelper.GetText(TextType.ZoomInHorizontally)},{TextResourceHelper.GetText(TextType.ZoomOutVertically)},{TextResourceHelper.GetText(TextType.ZoomInVertically)},{TextResourceHelper.GetText(TextType.Button)}";
            this.moveToZoomVoiceStr = $"{TextResourceHelper.GetText(TextType.Zoom)},{TextResourceHelper.GetText(TextType.Horizontal)},{(UIJson as ZoomAndPositionUIJson)?.zoomHorizontalValue},{TextResourceHelper.GetText(TextType.Vertical)},{(UIJson as ZoomAndPositionUIJson)?.zoomVerticalValue},{{0}},{TextResourceHelper.GetText(TextType.Button)}";
            this.positionVoiceStr = $"{TextResourceHelper.GetText(TextType.Position)},{TextResourceHelper.GetText(TextType.Horizontal)},{(UIJson as ZoomAndPositionUIJson)?.positionHorizontalValue},{TextResourceHelper.GetText(TextType.Vertical)},{(UIJson as ZoomAndPositionUIJson)?.positionVerticalValue},%s,{TextResourceHelper.GetText(TextType.Button)}";
            this.moveToPositionVoiceStr = $"{TextResourceHelper.GetText(TextType.Position)},{TextResourceHelper.GetText(TextType.Horizontal)},{(UIJson as ZoomAndPositionUIJson)?.positionHorizontalValue},{TextResourceHelper.GetText(TextType.Vertical)},{(UIJson as ZoomAndPositionUIJson)?.positionVerticalValue},{{0}},{TextResourceHelper.GetText(TextType.Button)}";
        }

        /// <summary>
        /// Restores focus to the reset button if it was focused last, and to tile 0 otherwise. The
        /// arguments are not used, and the method always returns true.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, NSTile curr, bool selectFocusItem)
        {
            if(focusButtonFlag == 8)
            {
                FocusManager.Instance.SetCurrentFocusView(resetButton);
            }
            else
            {
                FocusManager.Instance.SetCurrentFocusView(buttons[0]);
            }
            return true;
        }

        /// <summary>
        /// Every handler is removed before its control is disposed, and the port and vconf watchers
        /// are released before the layouts. Inner layouts and text boxes are disposed before the
        /// areas that contain them, and contentLayout comes last before the base class cleanup.
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.Info("OnDestroy");
            // Guards against OnDestroy running when CreateViews never built the tiles.
            if(buttons!=null)
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].FocusGained -= PositionbuttonFocusGained;
                    buttons[i].FocusLost -= PositionbuttonLFocusLost;
                    buttons[i].KeyEvent -= OnButtonbasicTextKeyEvent;
                    buttons[i].TouchEvent -= OnButtonbasicTextTouchEvent;
                    buttons[i].HoverEvent -= PositionbuttonLHoverEvent;
                    buttons[i].FocusGained -= buttonFocusGained;
                    EraseUtil.DisposeAndEraseComponent(ref buttons[i]);
                }
            }
            resetButton.KeyEvent -= ContentLayoutKeyEvent;
            resetButton.TouchEvent -= ContentLayoutTouchEvent;
            resetButton.HoverEvent -= ResetbuttonHoverEvent;
            resetButton.FocusGained -= buttonFocusGained;
            portUnRegisterLocal();
            EraseUtil.DisposeAndEraseLayout(ref ZoomButtonTop);
            EraseUtil.DisposeAndEraseLayout(ref ZoomButtonBottom);
            EraseUtil.DisposeAndEraseLayout(ref ZoomButtonArea);

            EraseUtil.DisposeAndEraseLayout(ref PositionButtonMidArea);
            EraseUtil.DisposeAndEraseLayout(ref PositionButtonLeftArea);
            EraseUtil.DisposeAndEraseLayout(ref PositionButtonRightArea);
            EraseUtil.DisposeAndEraseLayout(ref PositionButtonArea);

            EraseUtil.DisposeAndEraseComponent(ref ZoomTitleLeft);
            EraseUtil.DisposeAndEraseComponent(ref ZoomTitleRight);
            EraseUtil.DisposeAndEraseLayout(ref ZoomTitleArea);
            EraseUtil.DisposeAndEraseLayout(ref ZoomArea);

            EraseUtil.DisposeAndEraseComponent(ref PositionTitleLeft);
            EraseUtil.DisposeAndEraseComponent(ref PositionTitleRight);
            EraseUtil.DisposeAndEraseLayout(ref PositopaTitleArea);
            EraseUtil.DisposeAndEraseLayout(ref PositionArea);

            EraseUtil.DisposeAndEraseComponent(ref resetButton);
            EraseUtil.DisposeAndEraseLayout(ref resetButtonArea);

            EraseUtil.DisposeAndEraseLayout(ref contentLayout);
            base.OnDestroy();
        }
    }
}
