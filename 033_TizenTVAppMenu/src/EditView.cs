/*
 * Shows a two-button edit popup on top of ShortcutViewBase, with labels taken from text resources.
 * Back, Close and Save all end in SwitchPopup: Back and Close pass false, Save passes true. Where
 * TTS is supported, focusing a popup button, focusing a list tile or selecting a tile speaks a
 * comma-joined string. The string is built from text resources and the tile data that
 * shortcutBridge returns for a group and item index.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using NList = Tizen.TV.FLUX.Component.Extension.NList;

using System;
using NUIView = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.App.Menu
{
    internal class EditView :ShortcutViewBase
    {
        protected override int customHeight
        {
            get
            {
                return 65;
            }
        }
        private Component overSubListComponent = null;

        public override void CreateViews(Layout parent)
        {
            base.CreateViews(parent);
        }

        /// <summary>
        /// Two buttons, indexed 0 and 1; OnUpdate labels them and Popup_ButtonEvent checks the same
        /// two indexes.
        /// </summary>
        protected override void SetPopupAttributes()
        {
            popup.Name = "EditPopup";
            popup.ButtonCount = 2;
        }

        /// <summary>
        /// Title, message and both button labels are fetched again from TextResourceHelper on every
        /// update.
        /// </summary>
        public override void OnUpdate()
        {
            popup.TitleText = TextResourceHelper.GetText(MessageType.EditAccessibilityTitle);
            popup.MessageText = TextResourceHelper.GetText(MessageType.EditAccessibilityContent);
            popup.SetButtonText(0, TextResourceHelper.GetText(TextType.Save));
            popup.SetButtonText(1, TextResourceHelper.GetText(TextType.Close));
        }

        protected override bool Popup_KeyEvent(object source, NUIView.KeyEventArgs e)
        {
            FSLogger.InfoC("State: %s1, KeyPressedName: %s2",
                        e.Key.State.ToString(),
                        e.Key.KeyPressedName);

            // Only the key-down of Back is consumed here, so the key-up of that press and every
            // other key go to the base handler.
            if (e.Key.State == Tizen.NUI.Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                SwitchPopup(false);
                return true;
            }

            return base.Popup_KeyEvent(source, e);
        }
        protected override void Popup_ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            // The base handler runs first for every event; the reaction below only adds to it, for
            // focus and click events.
            base.Popup_ButtonEvent(sender, e);
            if (e.EventType == PopupBase.EventTypes.OnFocus)
            {
                if (CommonFlag.TTSSupportFlag)
                {
                    if (e.ButtonIndex == 0)
                    {
                        // The spoken string is the Save text and the Button text joined by a
                        // comma, so the user hears the label followed by its role.
                        String str = TextResourceHelper.GetText(TextType.Save) + "," + TextResourceHelper.GetText(TextType.Button);
                        this.TTSPlay(str);
                    }
                    else if (e.ButtonIndex == 1)
                    {
                        String str = TextResourceHelper.GetText(TextType.Close) + "," + TextResourceHelper.GetText(TextType.Button);
                        this.TTSPlay(str);
                    }
                }
            }
            else if (e.EventType == PopupBase.EventTypes.OnButtonClicked)
            {
                if (e.ButtonIndex == 0)
                {
                    SwitchPopup(true);
                }
                else if (e.ButtonIndex == 1)
                {
                    SwitchPopup(false);
                }
            }
        }

        protected override void OnListEvent(object sender, NList.ListEventArgs e)
        {
            base.OnListEvent(sender, e);
            // The base handling has already run for every list event, but only
            // FocusOverShortcutTab events are spoken.
            if (NList.ListEventType.FocusOverShortcutTab == e.EventType)
            {
                if (CommonFlag.TTSSupportFlag)
                {
                    // param[0] and param[1] are passed as group and item index, in the same order
                    // SelectItem passes them; nothing is spoken when no tile data is found.
                    NSTileViewModel info = this.shortcutBridge.GetItemData(e.param[0], e.param[1]);
                    String str = "";
                    if (info != null)
                    {
                        // Spoken order is the checkbox label, then the checked or unchecked state
                        // for accessibility check tiles only, then the tile's display name, each
                        // followed by ", ".
                        str += TextResourceHelper.GetText(TextType.Checkbox);
                        str += ", ";
                        if (info.UIJson is AccessibilityCheckTileUIJson)
                        {
                            str += (info.UIJson as AccessibilityCheckTileUIJson).Visible ? TextResourceHelper.GetText(TextType.Checked) : TextResourceHelper.GetText(TextType.Unchecked);
                            str += ", ";
                        }
                        str += info.Tile.UIData.strDisplayName;
                        this.TTSPlay(str);
                    }
                }
            }
            FSLogger.InfoC("accessibility_EditListEvent End!");
        }

        /// <summary>
        /// Calls Onselected(false) on the loaded item view; the null-conditional skips items that
        /// are not loaded or are not a ComponentWrapper. Always returns true.
        /// </summary>
        protected override bool SelectItem(int groupIndex, int itemIndex)
        {
            (shortcutList.GetLoadedItemView(groupIndex, itemIndex) as ComponentWrapper)
                ?.Onselected(false);

            if (CommonFlag.TTSSupportFlag)
            {
                NSTileViewModel tile = shortcutBridge.GetItemData(groupIndex, itemIndex);
                if (tile != null)
                {
                    String str = "";
                    // Only accessibility check tiles speak their Visible state; any other UIJson
                    // type is logged by type name and nothing is spoken.
                    if (tile.UIJson is AccessibilityCheckTileUIJson)
                    {
                        str += (tile.UIJson as AccessibilityCheckTileUIJson).Visible ? TextResourceHelper.GetText(TextType.Checked) : TextResourceHelper.GetText(TextType.Unchecked);
                        this.TTSPlay(str);
                    }
                    else
                    {
                        FSLogger.ErrorC($"UIJson type: {tile?.UIJson?.GetType()}");
                    }
                }
            }
            return true;
        }
    }
}
