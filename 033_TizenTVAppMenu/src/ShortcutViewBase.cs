/*
 * Builds a right-side popup whose custom area holds a vertical list of shortcut tiles, and keeps
 * that list in step with shortcut change notifications. CreateViews sizes the popup's named
 * elements, lets the subclass set its attributes, then builds the list and binds it to a bridge
 * filled from GetDataList, so that delegate must be assigned first. OnNotify applies item edits,
 * inserts and removes to the bridge, while list clicks and key presses lead to the subclass's
 * SelectItem or to the popup's buttons. TTSPlay reads the popup's title, message and item count
 * once per OnShow, and OnDestroy detaches every handler before disposing the components.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Subclasses supply customHeight, SetPopupAttributes and SelectItem; everything else is
    /// shared.
    /// </summary>
    internal abstract class ShortcutViewBase : IShortcutObserver
    {
        /// <summary>
        /// Used here only as a prefix in log lines.
        /// </summary>
        public string PopupTag = string.Empty;
        //Width/Height in Flux's unit size
        private int rootWidth = 159;
        private int rootHeight = 90;
        /// <summary>
        /// Width of the popup's custom area and of customLayout; the list inside it is set to 96.
        /// </summary>
        private int customWidth = 101;
        /// <summary>
        /// Reset to true by each OnShow so the next TTSPlay call also reads the popup's title,
        /// message and item count.
        /// </summary>
        private bool firstTTS = true;
        protected bool Visible { get; private set; }

        public Action<bool> SwitchPopup;
        public Action<string> UpdateItem;
        public Action<ShortcutUpdateType> UpdateAll;
        /// <summary>
        /// Called when the bridge is built, on every tile lookup and for the spoken item count, so
        /// each call should return the list in the same order the bridge holds.
        /// </summary>
        public Func<List<NSTileViewModel>> GetDataList;

        protected Tizen.TV.FLUX.Component.PopupRight popup;
        protected Tizen.TV.FLUX.Component.Layout customLayout;
        protected Tizen.TV.FLUX.Component.Extension.NListV shortcutList;
        protected NlistVBridge shortcutBridge;

        protected uint PrimaryTouchDownTime = 0;

        /// <summary>
        /// Item index focused in group 0 when SetFocus cannot find the requested menu ID.
        /// </summary>
        private int defaultFocusItemIndex = 0;

        /// <summary>
        /// Read while the popup and list are sized inside CreateViews, so it must already be valid
        /// at that point.
        /// </summary>
        protected abstract int customHeight { get; }

        /// <summary>
        /// The order matters: the popup must exist before its attributes are set, CreateCustomArea
        /// adds into the popup's custom slot, and OnUpdate runs last, once the list and bridge
        /// exist.
        /// </summary>
        public virtual void CreateViews(Layout parent)
        {
            CreatePopup(parent);
            SetPopupAttributes();
            CreateCustomArea();
            OnUpdate();
        }

        public virtual void OnShow()
        {
            FSLogger.Info($"[{PopupTag}] OnShow");
            firstTTS = true;
            popup.Show();
            popup.UpdateLayout();
            Visible = true;
        }

        public virtual void OnHide()
        {
            FSLogger.Info($"[{PopupTag}] OnHide");
            popup.Hide();
            Visible = false;
        }

        public virtual void OnDestroy()
        {
            FSLogger.Info($"[{PopupTag}] OnDestroy");
            Visible = false;
            shortcutList.ItemClickEvent -= OnItemClickEvent;
            shortcutList.ListEvent -= OnListEvent;
            shortcutList.KeyEvent -= OnKeyEvent;
            EraseUtil.DisposeAndEraseComponent(ref shortcutList);
            EraseUtil.DisposeAndEraseLayout(ref customLayout);
            popup.KeyEvent -= Popup_KeyEvent;
            popup.ButtonEvent -= Popup_ButtonEvent;
            EraseUtil.DisposeAndEraseComponent(ref popup);
        }

        /// <summary>
        /// Makes the list the current focus view before choosing an item, so focus moves to the
        /// list even when no item is selected; selected is only logged and the result is always
        /// true.
        /// </summary>
        public virtual bool SetFocus(string menuID, bool defaultFocus = true, bool selected = false)
        {
            FSLogger.Info($"[{PopupTag}] SetFocus menuID: {menuID}, selected: {selected.ToString()}");
            FocusManager.Instance.SetCurrentFocusView(shortcutList);
            Position position = FindTilePosition(menuID);
            // FindTilePosition only returns group 0, so the whole list is treated as one group.
            if (position != null)
                shortcutList.SetFocusTo(position.Group, position.Item);
            else if (defaultFocus)
                shortcutList.SetFocusTo(0, defaultFocusItemIndex);

            return true;
        }

        public virtual void OnUpdate()
        {
            //Do nothing
        }

        public void GetFocusTileInfo(out NSTileViewModel tileVM, out int itemIndex)
        {
            // The focused group and item indexes are used directly to fetch the matching view
            // model from the bridge.
            shortcutList.GetFocusedItemIndex(out int groupIndex, out itemIndex);
            tileVM = shortcutBridge.GetItemData(groupIndex, itemIndex);
        }

        public virtual void OnNotify(ShortcutEventArgs args)
        {
            FSLogger.Info($"[{PopupTag}] updateType: {args.updateType.ToString()}, eventType: {args.eventType.ToString()}, MenuID: {args.Tile?.MenuID}, GroupIndex: {args.GroupIndex}, ItemIndex: {args.ItemIndex}");
            switch (args.eventType)
            {
                case ShortcutEventType.UpdateItem:
                    {
                        // EditNotNotify uses the three-argument UpdateItem; every other update
                        // type passes an extra true.
                        if (args.updateType == ShortcutUpdateType.EditNotNotify)
                            shortcutBridge.UpdateItem(args.GroupIndex, args.ItemIndex, args.Tile);
                        else
                            shortcutBridge.UpdateItem(args.GroupIndex, args.ItemIndex, args.Tile, true);
                        break;
                    }
                case ShortcutEventType.InsertItem:
                    {
                        shortcutBridge.InsertItem(args.GroupIndex, args.ItemIndex, args.Tile);
                        break;
                    }
                case ShortcutEventType.RemoveItem:
                    {
                        shortcutBridge.RemoveItem(args.GroupIndex, args.ItemIndex);
                        break;
                    }
                // Runs the subclass's OnUpdate hook; event types other than the four listed are
                // ignored.
                case ShortcutEventType.DiffFinished:
                    {
                        OnUpdate();
                        break;
                    }
            }
        }

        public void InitFocusState()
        {
            shortcutList.SetFocusTo(0, 0);
        }

        private void CreatePopup(Layout parent)
        {
            // Each element is fetched by name and adjusted only if it exists with the expected
            // type; otherwise that block is skipped.
            popup = new PopupRight("P_PopupBasicRight_01");

            if (popup.GetElement("RootLayout") is Layout rootLayout)
            {
                rootLayout.UnitSizeWidth = rootWidth;
                rootLayout.UnitSizeHeight = rootHeight;
                // Setting minimum and maximum to the same unit size pins the element so the layout
                // cannot stretch or shrink it.
                rootLayout.MaximumUnitSize = new UnitSize(rootWidth, rootHeight);
                rootLayout.MinimumUnitSize = new UnitSize(rootWidth, rootHeight);

                rootLayout.LayoutParam.ItemGap = 0;
                rootLayout.UpdateLayout();
            }

            if (popup.GetElement("Title") is TextBox title)
            {
                // Title and message are 149 units wide, 10 narrower than the 159-unit root.
                title.UnitSizeWidth = 149;
                title.UnitSizeHeight = 7;
                title.MaximumUnitSize = new UnitSize(149, 7);
                title.MinimumUnitSize = new UnitSize(149, 7);
                title.LayoutParam.ItemAlign = Aligns.Left;
                title.UpdateLayout();
            }

            if (popup.GetElement("Message") is TextBox message)
            {
                message.UnitSizeWidth = 149;
                message.UnitSizeHeight = 10;
                message.MaximumUnitSize = new UnitSize(149, 10);
                message.MinimumUnitSize = new UnitSize(149, 10);

                message.UpdateLayout();
            }

            if (popup.GetElement("Custom") is Layout custom)
            {
                custom.UnitSizeWidth = customWidth;
                custom.UnitSizeHeight = customHeight;
                custom.MaximumUnitSize = new UnitSize(customWidth, customHeight);
                custom.MinimumUnitSize = new UnitSize(customWidth, customHeight);
                custom.UpdateLayout();
            }

            if (popup.GetElement("Buttons") is Layout buttons)
            {
                // The buttons area gets the same height as the custom area, anchored bottom-left
                // with 28 units of bottom padding.
                buttons.UnitSizeHeight = customHeight;
                buttons.LayoutParam.Align = Aligns.BottomLeft;
                buttons.LayoutParam.Padding.Bottom = 28;
                buttons.UpdateLayout();
            }

            if (popup.GetElement("BackgroundImage") is ImageBox backgroundImg)
            {
                backgroundImg.AutoTransparencyEnabled = false;
            }
            // These handlers are removed again in OnDestroy.
            popup.KeyEvent += Popup_KeyEvent;
            popup.ButtonEvent += Popup_ButtonEvent;

            parent.Add(popup);
            popup.UpdateLayout();
        }

        private void CreateCustomArea()
        {
            // Vertical box that fills the custom slot and holds the list at its top.
            customLayout = new Layout(LayoutTypes.VerticalBox) { UnitSize = new UnitSize(customWidth, customHeight) };
            customLayout.LayoutParam.Align = Aligns.Top;
            popup.AddToCustom(customLayout);

            // The list is 96 units wide inside the 101-unit custom area, and a focused item is
            // scaled to 1.04.
            shortcutList = new NListV("P_NListV_01")
            {
                Focusable = true,
                UnitSize = new UnitSize(96, customHeight),
                ItemFocusScaleValue = 1.04f,
                IsItemForFastScroll = true,
                GroupBackgroundEnabled = false,
                GroupBackgroundUnitPadding = new Extents(0, 0, 0, 0),
                GroupUnitGap = 1,
                UnitPadding = new Extents(4, 0, 1, 5),
                ScrollBarEnabled = true
            };
            // Widens the clipping area by one unit on two opposite sides.
            shortcutList.ExpandingClippingArea = new ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(1, 1, 0, 0)
            };

            shortcutList.ItemClickEvent += OnItemClickEvent;
            shortcutList.ListEvent += OnListEvent;
            shortcutList.KeyEvent += OnKeyEvent;

            customLayout.Add(shortcutList);
            // The bridge is filled from whatever GetDataList returns now, or null if the delegate
            // is unset.
            shortcutBridge = new NlistVBridge(GetDataList?.Invoke());
            shortcutList.SetBridge(shortcutBridge);
        }

        protected virtual bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.Info($"[{PopupTag}] State: {e.Key.State.ToString()}, KeyPressedName: {e.Key.KeyPressedName}");
            // Only key-down is handled: Up and Down return true, and the key toward the buttons
            // (Right in LTR, Left in RTL) moves popup focus to button 1. Key-up events and all
            // other keys return false.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Up" || e.Key.KeyPressedName == "Down")
                    return true;
                else if ((e.Key.KeyPressedName == "Right" && CurrentState.CurrentUIDirection == UIDirection.LTR) ||
                (e.Key.KeyPressedName == "Left" && CurrentState.CurrentUIDirection == UIDirection.RTL))
                {
                    popup.FocusedButtonIndex = 1;
                    return true;
                }
            }
            return false;
        }

        protected virtual void OnListEvent(object sender, NList.ListEventArgs e)
        {
            // Only logs; reads the first four entries of e.param.
            FSLogger.Info($"[{PopupTag}] EventType: {FSLogger.GetEnumName((Enum)e.EventType)}, params: {e.param[0]}, {e.param[1]}, {e.param[2]}, {e.param[3]}");
        }

        protected virtual void OnItemClickEvent(object sender, NList.ItemClickEventArgs e)
        {
            FSLogger.Info($"[{PopupTag}] Type: {e.Type.ToString()}");
            // Click and Execute both select the item; SelectItem's bool result is ignored.
            if (e.Type == "Click" || e.Type == "Execute")
            {
                SelectItem(e.GroupIndex, e.ItemIndex);
            }
        }

        /// <summary>
        /// By default the popup handles no keys.
        /// </summary>
        protected virtual bool Popup_KeyEvent(object source, View.KeyEventArgs e)
        {
            return false;
        }

        protected virtual void Popup_ButtonEvent(object sender, Tizen.TV.FLUX.Component.PopupBase.ButtonEventArgs e)
        {
            FSLogger.Info($"[{PopupTag}] EventType: {e.EventType.ToString()}, ButtonIndex: {e.ButtonIndex}");
        }

        protected abstract void SetPopupAttributes();

        protected abstract bool SelectItem(int groupIndex, int itemIndex);

        /// <summary>
        /// Example: first call after OnShow with title "T", an empty message and five tiles gives
        /// "T,  " + the Items text with &lt;&lt;A&gt;&gt; replaced by "5" + ",  " + itemTTS; later
        /// calls speak itemTTS alone.
        /// </summary>
        public void TTSPlay(string itemTTS)
        {
            string textToRead = "";

            if (firstTTS)
            {
                firstTTS = false;

                textToRead += popup.TitleText;
                textToRead += ",  ";

                // The message and its separator are skipped when the message is null or empty.
                if (!string.IsNullOrEmpty(popup.MessageText))
                {
                    textToRead += popup.MessageText;
                    textToRead += ",  ";
                }

                textToRead += TextResourceHelper.GetText(TextType.Items).Replace("<<A>>", GetDataList?.Invoke().Count.ToString());
                textToRead += ",  ";
            }

            textToRead += itemTTS;

            FSLogger.Info($"[{PopupTag}] {textToRead}");

            TTSWrapper.Instance.DefaultPlay(textToRead, 150);
        }

        /// <summary>
        /// Linear scan of a fresh data list; the first tile with a matching MenuID wins, and null
        /// means no match.
        /// </summary>
        protected Position FindTilePosition(string menuId)
        {
            List<NSTileViewModel> tileViewModels = GetDataList();
            for (int i = 0; i < tileViewModels.Count; i++)
            {
                if (tileViewModels[i].Tile.MenuID == menuId)
                    return new Position(0, i);
            }

            return null;
        }

        /// <summary>
        /// Looks up the index in GetDataList but reads the item from the bridge, so both must hold
        /// the same order.
        /// </summary>
        public NSTileViewModel GetItemData(string menuId)
        {
            Position position = FindTilePosition(menuId);
            return position == null ? null : shortcutBridge.GetItemData(position.Group, position.Item);
        }
    }
}
