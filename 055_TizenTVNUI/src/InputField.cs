using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// A one-line text field: Return activates it (the app then shows the input panel), typed
    /// characters and BackSpace edit the text while it is active, and Return again ends the input
    /// with the panel's Done key (Back with Cancel).
    /// </summary>
    public class InputField : Control
    {
        public enum States
        {
            Normal,
            Focused,
            Activated,
            Disabled,
        }

        public enum InputPanelMetaKey
        {
            Done,
            Cancel,
            LanguageChanged,
        }

        public class StateChangedEventArgs : EventArgs
        {
            public States PreviousState;
            public States CurrentState;
        }

        public class TextChangedEventArgs : EventArgs
        {
            public string Text;
        }

        public class InputPanelInputEventArgs : EventArgs
        {
            public InputPanelMetaKey MetaKey;
        }

        private readonly TextLabel textLabel;
        private States state = States.Normal;

        public event EventHandler<StateChangedEventArgs> StateChangedEvent;
        public event EventHandler<TextChangedEventArgs> TextChangedEvent;
        public event EventHandler<InputPanelInputEventArgs> InputPanelInputEvent;

        public InputField(string style) : base(style, "InputField")
        {
            textLabel = new TextLabel { Text = "" };
            Add(textLabel);
        }

        public string Text
        {
            get => textLabel.Text;
            set
            {
                textLabel.Text = value ?? "";
                TextChangedEvent?.Invoke(this, new TextChangedEventArgs { Text = textLabel.Text });
            }
        }

        public string HintText { get; set; }

        /// <summary>Whether the input panel (on-screen keyboard) is shown.</summary>
        public bool IsInputPanelShown { get; private set; }

        public void ShowInputPanel() => IsInputPanelShown = true;

        public void HideInputPanel()
        {
            IsInputPanelShown = false;
            SetState(HasFocus() ? States.Focused : States.Normal);
        }

        private void SetState(States newState)
        {
            if (newState == state)
            {
                return;
            }
            States previous = state;
            state = newState;
            StateChangedEvent?.Invoke(this, new StateChangedEventArgs { PreviousState = previous, CurrentState = newState });
        }

        public override void OnFocusGained()
        {
            base.OnFocusGained();
            SetState(States.Focused);
        }

        public override void OnFocusLost()
        {
            base.OnFocusLost();
            SetState(States.Normal);
        }

        public override bool OnKey(Key key)
        {
            if (key.State != Key.StateType.Down)
            {
                return false;
            }
            if (state != States.Activated)
            {
                if (key.KeyPressedName == "Return")
                {
                    SetState(States.Activated);
                    return true;
                }
                return false;
            }
            switch (key.KeyPressedName)
            {
                case "Return":
                    InputPanelInputEvent?.Invoke(this, new InputPanelInputEventArgs { MetaKey = InputPanelMetaKey.Done });
                    return true;
                case "XF86Back":
                case "Escape":
                    InputPanelInputEvent?.Invoke(this, new InputPanelInputEventArgs { MetaKey = InputPanelMetaKey.Cancel });
                    return true;
                case "BackSpace":
                    if (Text.Length > 0)
                    {
                        Text = Text.Substring(0, Text.Length - 1);
                    }
                    return true;
            }
            if (!string.IsNullOrEmpty(key.KeyString) && key.KeyString != "\r")
            {
                Text += key.KeyString;
                return true;
            }
            return false;
        }
    }
}
