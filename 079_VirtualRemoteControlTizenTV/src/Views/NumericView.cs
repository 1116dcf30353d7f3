/*
 * Builds a hidden Tizen TV number-pad view: a Done button, then a bordered horizontal row that
 * holds a NumericNListView of digit and edit keys. The constructor creates the button, then the
 * row, then the list inside that row, so the list depends on the row already existing. Key
 * handlers on the button and the list split their work by key state. Key-down mostly consumes the
 * key and plays a navigation sound; key-up moves focus between button and list, reads the focused
 * item aloud through TTS and, for most keys, restarts the exit timer. Button presses and list item
 * clicks are both reported through ButtonClickedHandler as a MenuItemId.
 */
using System;
using System.Collections.Generic;
using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.TextResources;
using VirtualRemoteControl.TizenTV.Shared;
using VirtualRemoteControl.TizenTV.Utils;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using static Tizen.TV.FLUX.Component.Extension.NList;
using Tizen.TV.UIFW.UIConfig;
using NListItem = Tizen.TV.FLUX.Component.Extension.NList.Item;

namespace VirtualRemoteControl.TizenTV.Views
{
    /// <summary>
    /// Flex layout that owns the Done button, the center row and the list, and releases them on
    /// explicit disposal.
    /// </summary>
    internal class NumericView : Layout
    {
        /// <summary>
        /// The logger, TTS and audio feedback members are taken from the service manager in the
        /// constructor, not injected one by one.
        /// </summary>
        private readonly ISystemInfoManager _sysMgr;
        private readonly IServiceManager _svcMgr;
        private readonly ITtsService _tts;
        private readonly ILogger _logger;
        private readonly IAudioFeedbackManager _audioMgr;

        private Layout? _layoutDone;
        private Layout? _layoutCenter;

        private ButtonBasicText? _doneBtn;

        private NumericNListView? _nlist;

        /// <summary>
        /// Timer supplied by the caller; each arrow or confirm key-up that the view handles
        /// restarts it with ExitAppTimeInMS.
        /// </summary>
        private readonly ITimer? _exitTimer;
        /// <summary>
        /// 60 * 1000 = 60000 ms, so the timer is pushed back one full minute on each restart.
        /// </summary>
        private const uint ExitAppTimeInMS = 60 * 1000;

        /// <summary>
        /// Receives MenuItemId.Done from the button and the clicked item's id from the list.
        /// </summary>
        public Action <MenuItemId>? ButtonClickedHandler;
        /// <summary>
        /// Invoked at most once: OnNListEvent clears it right after the first call on first launch.
        /// </summary>
        public Action? NumViewShowHandler;

        /// <summary>
        /// Write-only; ShowDoneButton later overwrites the text with COM_SID_DONE.
        /// </summary>
        public string? DoneText
        {
            set => _doneBtn!.Text = value;
        }

        public NumericView(ISystemInfoManager sysMgr, IServiceManager svcMgr, ITimer exitTimer) : base(LayoutTypes.Flex)
        {
            _sysMgr = sysMgr;
            _svcMgr = svcMgr;
            _logger = _svcMgr.Logger;
            _tts = _svcMgr.TtsService;
            _audioMgr = _svcMgr.AudioFeedbackManager;

            // The layout's sizing follows: fixed pad height, children aligned to the top, and the
            // height filling the parent.
            Name = "_1L_FlexV";

            UnitSizeHeight = Defined.PadHeight;
            LayoutParam.Align = Aligns.Top;
            LayoutParam.ItemGap = Defined.NumPadGap;
            LayoutParam.Padding.Bottom = Defined.NumPadBottomPadding;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.InOut;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            _exitTimer = exitTimer;

            // Order matters: the button is added first, so it comes before the center row among
            // this layout's children, and CreateNList adds the list into _layoutCenter, which
            // CreateLayouts must already have created.
            CreateDoneButton();
            CreateLayouts();
            CreateNList();

            // The view starts hidden; OnListKeyEvent refuses keys while Visibility is false.
            Hide();
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Release your own managed resources here.
            // You should release all of your own disposable objects here.
            if (Disposed)
            {
                return;
            }

            // Only explicit disposal tears down the children. The list is destroyed before the
            // layouts because it sits inside _layoutCenter.
            if (type == DisposeTypes.Explicit)
            {
                DestroyNList();
                DestroyDoneButton();
                DestroyLayouts();
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Replaces the list groups and returns the list's result unchanged. Bridge data is reset
        /// after the new items are in place, and focus is set last so it lands on an item that
        /// exists.
        /// </summary>
        public int UpdateItems(List<List<MenuItemId>> groups, MenuItemId focusedItem)
        {
            int res = _nlist!.UpdateItems(groups);
            _nlist.ResetBridgeData();
            _nlist.SetFocusedItem(focusedItem);
            return res;
        }

        /// <summary>
        /// Hands framework focus to the list without changing which list item is marked focused.
        /// </summary>
        public void SetFakeFocus()
        {
            FocusManager.Instance.SetCurrentFocusView(_nlist);
        }

        /// <summary>
        /// Bridge data is reset after the list reacts to the new orientation, as in UpdateItems.
        /// </summary>
        public void SetOrientation(ContentPageOrientation orientation)
        {
            _nlist!.OnOrientationChanged(orientation);
            _nlist.ResetBridgeData();
        }

        /// <summary>
        /// Sizes the button to fit its content. The label's natural pixel width is converted to
        /// units, the icon's unit width is added, and then 8 + 1 more units. For example, a 12-unit
        /// label with the 3-unit icon set in CreateDoneButton gives 12 + 3 + 8 + 1 = 24. If either
        /// element is not found, its width counts as 0.
        /// </summary>
        public void ShowDoneButton()
        {
            int txtWidth = 0;
            int iconWidth = 0;

            if (_doneBtn!.GetElement("ButtonLabel") is TextBox lbl)
            {
                txtWidth = DisplayMetrics.Instance.PixelToUnit((int)lbl.NaturalSize.Width, _doneBtn.IsScalable);
                _logger.Info($"{lbl.NaturalSize.Width}");
            }

            if (_doneBtn!.GetElement("Icon") is ImageBox icon)
            {
                iconWidth = icon.UnitSizeWidth;
            }

            _logger.Info($"{txtWidth} / {iconWidth}");

            _doneBtn.UnitSizeWidth = txtWidth + iconWidth + 8 +
                                     1;
            _logger.Info($"{_doneBtn.UnitSizeWidth}");
            // Layout is updated with the measured width before the text is reset, so the
            // measurement uses whatever text the label held at that moment.
            _doneBtn.UpdateLayout();
            _doneBtn.Text = Resources.COM_SID_DONE;

            _doneBtn.Show();
        }

        /// <summary>
        /// Hiding the button makes OnListKeyEvent skip its Up handling and stop consuming Down
        /// key-down.
        /// </summary>
        public void HideDoneButton()
        {
            _doneBtn!.Hide();
        }

        public void ResetNlistData()
        {
            _nlist!.ResetBridgeData();
        }

        /// <summary>
        /// Both branches use the same border color. Only the width changes: 4 in high contrast,
        /// otherwise 2, which matches the width set in CreateLayouts.
        /// </summary>
        public void UpdateLayoutStroke()
        {
            if (_sysMgr.IsHighContrast())
            {
                _layoutCenter!.BorderlineColor = ColorChipTable.Instance.GetColor("CC_Basic115");
                _layoutCenter!.BorderlineWidth = 4f;
            }
            else
            {
                _layoutCenter!.BorderlineColor = ColorChipTable.Instance.GetColor("CC_Basic115");
                _layoutCenter!.BorderlineWidth = 2f;
            }

            _layoutCenter?.UpdateLayout();
        }

        private void CreateLayouts()
        {
            // The row is a horizontal layout with list padding on both sides, no item gap, a
            // 3-unit rounded border and WrapAround rearrangement for its child list.
            _layoutCenter = new Layout(LayoutTypes.Horizontal)
            {
                Name = "_12LayoutCenter",
                UnitSizeHeight = Defined.NumPadHeight,
                BorderlineColor = ColorChipTable.Instance.GetColor("CC_Basic115"),
                BorderlineWidth = 2f,
                UnitCornerRadius = 3f,
                LayoutParam =
                {
                    Align = Aligns.CenterVertical,
                    Padding =
                    {
                        Left = Defined.ListPadding,
                        Right = Defined.ListPadding
                    },
                    ItemGap = 0,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    WidthResizePolicy = ResizePolicyTypes.InOut,
                    Rearrange = RearrangeRules.WrapAround
                },
                ThemeBackgroundColorChip = "CC_CONTROLUI_BG",
                StrokeEnabled = true,
            };
            // The handler returns true, so touches on the row are consumed here.
            _layoutCenter.TouchEvent += OnLayoutCenterTouchEvent;

            Add(_layoutCenter);
        }

        private bool OnLayoutCenterTouchEvent(object source, View.TouchEventArgs e)
        {
            _logger.Info("");
            return true;
        }

        /// <summary>
        /// Detaches the touch handler before destroying the row, so the view no longer references a
        /// destroyed row's event.
        /// </summary>
        private void DestroyLayouts()
        {
            _layoutCenter!.TouchEvent -= OnLayoutCenterTouchEvent;

            FluxDestroyUtility.DestroyView(ref _layoutDone);
            FluxDestroyUtility.DestroyView(ref _layoutCenter);
        }

        private bool OnInputFieldTouchEvent(object source, View.TouchEventArgs e)
        {
            _logger.Info("");
            return true;
        }

        private void CreateDoneButton()
        {
            // The button starts at the default width; ShowDoneButton recomputes the width from the
            // label and icon.
            _doneBtn = new ButtonBasicText("C_ButtonBasicText_02")
            {
                Name = "Done_button",
                Text = Resources.COM_SID_DONE,
                UnitSizeWidth = Defined.DoneButtonDefaultWidth,
                UnitSizeHeight = Defined.DoneButtonHeight,
                IconResourceURL = ImagePathUtility.GetFilePath("number_buttons/control_icon_done.svg"),
                UIDirection = UIDirection.Ltr
            };

            _doneBtn.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Control_BTN_FS";
            // The icon is fixed at 3x3 units, and ShowDoneButton adds this 3 to the width.
            if (_doneBtn.GetElement("Icon") is ImageBox icon)
            {
                icon.UnitSizeWidth = 3;
                icon.UnitSizeHeight = 3;
                icon.ThemeColor["OverlayColor"].ColorPreset = "CP_Info1100";
            }

            if (_doneBtn.GetElement("ButtonLabel") is TextBox lbl)
            {
                lbl.PointSize = Constant.T24;
                lbl.TextWeight = "QuavilorOneUI_600";
                lbl.VerticalAlign = VerticalAlignment.Center;
                lbl.HorizontalAlign = HorizontalAlignment.Center;
            }

            // Two paths report Done: the Execute event and the Return key-up in
            // OnDoneButtonKeyEvent.
            _doneBtn!.KeyEvent += OnDoneButtonKeyEvent;
            _doneBtn!.Execute += OnDoneButtonClicked;
            Add(_doneBtn!);
        }

        private void DestroyDoneButton()
        {
            _doneBtn!.KeyEvent -= OnDoneButtonKeyEvent;
            _doneBtn!.Execute -= OnDoneButtonClicked;

            FluxDestroyUtility.DestroyView(ref _doneBtn);
        }

        /// <summary>
        /// While the button has focus, key-down consumes Return and the four arrows, and only the
        /// arrows play a navigation sound. On key-up, Return reports Done, and Down moves focus
        /// into the list and announces the focused item. Up, Left and Right only restart the exit
        /// timer, so focus stays on the button. Other keys return false and are not consumed.
        /// </summary>
        private bool OnDoneButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            _logger.TraceBegin();
            string key = e.Key.KeyPressedName;
            bool ret = false;

            if (e.Key.State == Key.StateType.Down)
            {
                switch (key)
                {
                    case "Return":
                        ret = true;
                        break;
                    case "Down":
                        ret = true;
                        _audioMgr.PlaySoundForNavigation();
                        break;
                    case "Up":
                        ret = true;
                        _audioMgr.PlaySoundForNavigation();
                        break;
                    case "Left":
                        ret = true;
                        _audioMgr.PlaySoundForNavigation();
                        break;
                    case "Right":
                        ret = true;
                        _audioMgr.PlaySoundForNavigation();
                        break;
                    default:
                        break;
                }
            }
            else
            {
                if (e.Key.State == Key.StateType.Up) //up
                {
                    switch (key)
                    {
                        case "Return":
                            ButtonClickedHandler?.Invoke(MenuItemId.Done);
                            ret = true;
                            break;

                        case "Down":
                            {
                                FocusManager.Instance.SetCurrentFocusView(_nlist);
                                // Announces the item the list already marks as focused, so
                                // returning from the button reads the last selected key.
                                _nlist!.GetFocusedItemIndex(out var lastSelectedGrId, out var lastSelectedItemId);
                                var mText = string.Format(Resources.COM_SID_CONTROLUI_MIX_CCOCT_BUTTON,
                                    GetItemText(lastSelectedGrId, lastSelectedItemId));
                                _tts.Read(mText);
                                _exitTimer?.ReStart(ExitAppTimeInMS);
                                ret = true;
                            }
                            break;

                        case "Up":
                        case "Left":
                        case "Right":
                            {
                                _exitTimer?.ReStart(ExitAppTimeInMS);
                                ret = true;
                            }
                            break;
                    }
                }
            }

            return ret;
        }


        /// <summary>
        /// Execute path of the button, reported the same way as the Return key-up.
        /// </summary>
        private void OnDoneButtonClicked(object sender, Component.ExecuteEventArgs e)
        {
            ButtonClickedHandler?.Invoke(MenuItemId.Done);
        }

        private void CreateNList()
        {
            // The list gets one item-click delegate, assigned rather than added, plus key and list
            // events. The list is placed inside the center row, not in this layout directly.
            _nlist = new NumericNListView(_logger, _sysMgr);

            _nlist!.ItemClickedHandler = OnItemClicked;
            _nlist!.KeyEvent += OnListKeyEvent;
            _nlist!.ListEvent += OnNListEvent;
            _layoutCenter!.Add(_nlist);
        }

        /// <summary>
        /// param holds four indices in order: source group, source item, target group, target item.
        /// They are logged for every list event.
        /// </summary>
        private void OnNListEvent(object? sender, ListEventArgs e)
        {
            int fromGroup = e.param[0];
            int fromItem = e.param[1];
            int toGroup = e.param[2];
            int toItem = e.param[3];

            _logger.Info($" {e.EventType} from [{fromGroup},{fromItem}] to [{toGroup},{toItem}]");

            if (e.EventType == ListEventType.FocusMoveIn)
            {
                _logger.Info("[SDH_TEST]  FocusMoveIn");

                // Runs only when the system reports a first launch. The handler is called, dropped
                // and the first-launch flag cleared, so later focus entries do nothing.
                if (_sysMgr.IsFirstLaunch())
                {
                    NumViewShowHandler?.Invoke();
                    NumViewShowHandler = null;
                    _sysMgr.InitializeFirstLaunchStatus(false);
                }
            }
        }
        /// <summary>
        /// Detaches every handler CreateNList attached before the list view is destroyed.
        /// </summary>
        private void DestroyNList()
        {
            _nlist!.KeyEvent -= OnListKeyEvent;
            _nlist.ItemClickedHandler = null;
            _nlist.ListEvent -= OnNListEvent;

            FluxDestroyUtility.DestroyView(ref _nlist);
        }

        /// <summary>
        /// Keys are ignored (return false) while this view is hidden. The focused group and item
        /// are read once at the start. The defaults 1 and 0 are overwritten by the out call, so
        /// every branch below uses the list's own focus.
        /// </summary>
        private bool OnListKeyEvent(object source, View.KeyEventArgs e)
        {
            _logger.Info($"{e.Key.KeyPressedName}, {e.Key.State}, {Visibility}");
            if (Visibility == false)
            {
                _logger.Error("window has hidden, return.");
                return false;
            }

            var keyType = e.Key.State;
            var key = e.Key.KeyPressedName;

            bool ret = false;

            var mText = "";

            var groupId = 1;
            var itemId = 0;

            _nlist!.GetFocusedItemIndex(out groupId, out itemId);

            if (keyType == Key.StateType.Down)
            {
                switch (key)
                {
                    // Up is consumed on key-down only if the button is visible to receive focus;
                    // otherwise it passes through.
                    case "Up":
                        //Nothing to do if done button is hidden
                        if (_doneBtn!.Visibility == false)
                            break;

                        ret = true;
                        break;
                    // The sound plays on every Down press, but the key is consumed only when the
                    // Done button is visible.
                    case "Down":
                        //We should play sound when moving focus to done button
                        if (_doneBtn!.Visibility == true)
                            ret = true;

                        _audioMgr.PlaySoundForNavigation();
                        break;
                    case "Return":
                        ret = true;
                        break;
                    case "Left":
                    case "Right":
                        _audioMgr.PlaySoundForNavigation();
                        ret = true;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                if (keyType == Key.StateType.Up) //up
                {
                    switch (key)
                    {
                        // Release of Up moves focus to the Done button and announces it, only while
                        // the button is visible.
                        case "Up":
                            if (_doneBtn!.Visibility == false)
                                break;

                            FocusManager.Instance.SetCurrentFocusView(_doneBtn);
                            ret = true;
                            mText = string.Format(Resources.COM_SID_CONTROLUI_MIX_CCOCT_BUTTON,Resources.COM_SID_DONE);
                            _tts!.Read(mText);
                            _exitTimer?.ReStart(ExitAppTimeInMS);
                            break;
                        // Down key-up re-announces the focused item and restarts the timer; focus
                        // is not moved here.
                        case "Down":
                            ret = true;
                            _exitTimer?.ReStart(ExitAppTimeInMS);

                            mText = string.Format(Resources.COM_SID_CONTROLUI_MIX_CCOCT_BUTTON,GetItemText(groupId, itemId));
                            _tts!.Read(mText);
                            break;
                        case "Return":
                            // Return acts on the item whose indices were read at the top of this
                            // handler.
                            _nlist.ExecuteItem(groupId, itemId);
                            ret = true;
                            break;
                        // Left and Right announce the item at the indices read at the start of
                        // this handler and restart the timer.
                        case "Left":
                        case "Right":
                            _exitTimer?.ReStart(ExitAppTimeInMS);
                            mText = string.Format(Resources.COM_SID_CONTROLUI_MIX_CCOCT_BUTTON,GetItemText(groupId, itemId));
                            _tts!.Read(mText);
                            ret = true;
                            break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Plays the select sound before forwarding the id, so feedback comes first even if the
        /// handler is null.
        /// </summary>
        private void OnItemClicked(MenuItemId item)
        {
            _audioMgr.PlaySoundForSelect();
            ButtonClickedHandler?.Invoke(item);
        }

        /// <summary>
        /// Maps the item at a group and item position to its localized spoken name for TTS. An id
        /// not listed below is logged as an error and yields an empty string, so the announcement
        /// carries no item name.
        /// </summary>
        private string GetItemText(int groupIndex, int itemIndex)
        {
            MenuItemId item = _nlist!.GetItem(groupIndex, itemIndex);
            switch (item)
            {
                case MenuItemId.SecureInput:
                    return Resources.TV_SID_SECURE_INPUT;
                case MenuItemId.Zero:
                    return Resources.TV_SID_TTS_ZERO;
                case MenuItemId.One:
                    return Resources.TV_SID_POPUP_INDEX_ONE;
                case MenuItemId.Two:
                    return Resources.TV_SID_POPUP_INDEX_TWO;
                case MenuItemId.Three:
                    return Resources.TV_SID_POPUP_INDEX_THREE;
                case MenuItemId.Four:
                    return Resources.TV_SID_POPUP_INDEX_FOUR;
                case MenuItemId.Five:
                    return Resources.TV_SID_POPUP_INDEX_FIVE;
                case MenuItemId.Six:
                    return Resources.COM_MAPP_SID_REMOTE_SIX;
                case MenuItemId.Seven:
                    return Resources.COM_MAPP_SID_REMOTE_SEVEN;
                case MenuItemId.Eight:
                    return Resources.COM_MAPP_SID_REMOTE_EIGHT;
                case MenuItemId.Nine:
                    return Resources.COM_MAPP_SID_REMOTE_NINE;
                case MenuItemId.Dash:
                    return Resources.TV_SID_DASH;
                case MenuItemId.Delete:
                    return Resources.COM_SID_DELETE;
                case MenuItemId.LeftArrow:
                    return Resources.TV_SID_MOVE_FOCUS_LEFT;
                case MenuItemId.RightArrow:
                    return Resources.TV_SID_MOVE_FOCUS_RIGHT;
                case MenuItemId.Done:
                    return Resources.COM_SID_DONE;
                default:
                    _logger.Error(item.ToString());
                    return string.Empty;
            }
        }
    }
}
