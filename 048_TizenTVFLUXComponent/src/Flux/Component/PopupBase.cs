using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A popup with a title, a message and buttons; pressing a button raises ButtonEvent.</summary>
    public partial class PopupBase : Component
    {
        public enum EventTypes
        {
            ButtonClicked,
            ButtonPressed = ButtonClicked,
            Timeout,
            OnButtonClicked = ButtonClicked,
            // Names the home parts (004, 006) use: a chosen button, and a cancel (Back) of the popup.
            Pressed = ButtonClicked,
            Button = ButtonClicked,
            Selected = ButtonClicked,
            Canceled = Timeout + 1,
            // Names 029 uses: a button click (by key or pointer), focus moving between buttons, the popup made.
            Clicked = ButtonClicked,
            CLICKED = ButtonClicked,
            Click = ButtonClicked,
            ClickOnHardKey = ButtonClicked,
            FocusChanged = 100,
            PopupCreated = 101,
            // Names the home app (005) uses.
            Focused = FocusChanged,
            ProcessedEvent = 102,
            // Names the settings menu (033) uses: a button chosen, focus moving, no focusable button left, a key grabbed by the popup.
            ButtonSelect = ButtonClicked,
            ButtonSelected = ButtonClicked,
            OnFocus = FocusChanged,
            Unfocusable = 103,
            KeyGrabbed = 104,
        }

        public class ButtonEventArgs : EventArgs
        {
            public int ButtonIndex { get; set; }
            public EventTypes EventType { get; set; } = EventTypes.ButtonClicked;
        }

        private readonly TextBox title = new TextBox("C_TextBox_Title") { Name = "Title" };
        private readonly TextBox message = new TextBox("C_TextBox_Message") { Name = "Message" };
        private readonly List<TextBox> buttons = new List<TextBox>();

        public PopupBase(string presetName = "P_Popup_01") : base(presetName, null)
        {
            Add(title);
            Add(message);
            elements["Title"] = title;
            elements["Message"] = message;
        }

        public event EventHandler<ButtonEventArgs> ButtonEvent;

        public string TitleText
        {
            get => title.Text;
            set => title.Text = value;
        }

        public string MessageText
        {
            get => message.Text;
            set => message.Text = value;
        }

        public int ButtonCount { get => buttons.Count; set { for (int i = buttons.Count; i < value; i++) SetButtonText(i, string.Empty); } }

        /// <summary>Sets the text of button index (the button is made when new).</summary>
        public void SetButtonText(int index, string text)
        {
            while (buttons.Count <= index)
            {
                int buttonIndex = buttons.Count;
                var button = new TextBox("C_ButtonBasicText_01") { Name = "PopupButton" + buttonIndex, Focusable = true };
                button.Execute += (s, e) => ButtonEvent?.Invoke(this, new ButtonEventArgs { ButtonIndex = buttonIndex });
                buttons.Add(button);
                Add(button);
            }
            buttons[index].Text = text;
        }

        public int FocusedButtonIndex
        {
            get => buttons.FindIndex(b => b.Focused);
            set
            {
                if (value >= 0 && value < buttons.Count)
                {
                    FocusManager.Instance.SetCurrentFocusView(buttons[value]);
                }
            }
        }

        /// <summary>Takes the view out of the popup's custom area.</summary>
        public void RemoveFromCustom(View view)
        {
            if (view != null && view.GetParent() == customArea)
            {
                customArea.Remove(view);
            }
        }

        /// <summary>Gives the focus to the popup's first button that takes focus, else to the popup.</summary>
        public void FocusToSelf()
        {
            foreach (TextBox button in buttons)
            {
                if (button.Focusable)
                {
                    FocusManager.Instance.SetCurrentFocusView(button);
                    return;
                }
            }
            FocusManager.Instance.SetCurrentFocusView(this);
        }

        /// <summary>The font properties of the message text.</summary>
        public Dictionary<string, object> MessagePropertyMap { get; set; }

        private readonly Layout customArea = new Layout(LayoutTypes.Frame) { Name = "CustomArea" };

        public float CustomHeight { get; set; }
        public string ThemeCustomAreaColorChip { get; set; }

        /// <summary>The text of button index; null when there is no such button.</summary>
        public string GetButtonText(int index) => index >= 0 && index < buttons.Count ? buttons[index].Text : null;

        /// <summary>Adds the view to the popup's custom area (between the message and the buttons).</summary>
        public void AddToCustom(View view)
        {
            if (customArea.GetParent() == null)
            {
                Add(customArea);
            }
            customArea.Add(view);
        }

        public void DisableButton(int index, bool disable)
        {
            if (index >= 0 && index < buttons.Count)
            {
                buttons[index].Disabled = disable;
                buttons[index].Focusable = !disable;
            }
        }

        /// <summary>The popup's buttons stand in one row, each to the right of the one before, so that
        /// Left/Right move the focus between them.</summary>
        public override void Add(View child)
        {
            base.Add(child);
            int index = child is TextBox button ? buttons.IndexOf(button) : -1;
            if (index > 0)
            {
                View before = buttons[index - 1];
                child.PositionX = before.PositionX + global::System.Math.Max(before.SizeWidth, 1f);
                child.PositionY = before.PositionY;
            }
        }
    }
}
