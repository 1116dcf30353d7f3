using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A one-line text entry with the input panel (on-screen keyboard) events.</summary>
    public partial class InputFieldStack : Component
    {
        private readonly TextLabel label = new TextLabel { Name = "Text" };
        private string text = string.Empty;

        public InputFieldStack(string presetName = "C_InputField_01") : base(presetName, "InputFieldStack")
        {
            Add(label);
        }

        /// <summary>A key name typed on the input panel.</summary>
        public event EventHandler<string> InputPanelKey;
        /// <summary>The input panel's area on the screen (empty when hidden).</summary>
        public event EventHandler<Rectangle> InputPanelAreaInfoChanged;
        public event EventHandler<string> TextChanged;

        public string Text
        {
            get => text;
            set
            {
                text = value ?? string.Empty;
                if (MaximumInputtedTextLength > 0 && text.Length > MaximumInputtedTextLength)
                {
                    text = text.Substring(0, MaximumInputtedTextLength);
                }
                label.Text = text;
                TextChanged?.Invoke(this, text);
            }
        }

        public int MaximumInputtedTextLength { get; set; }
        public string HintText { get; set; }
        public bool TextPredictionEnabled { get; set; }
        public bool IsInputPanelShown { get; private set; }
        public string InputPanelData { get; private set; }

        public void SendSpecificDataToInputPanel(string data) => InputPanelData = data;

        public void ShowInputPanel()
        {
            IsInputPanelShown = true;
            InputPanelAreaInfoChanged?.Invoke(this, new Rectangle(0, 700, 1920, 380));
        }

        public void HideInputPanel()
        {
            IsInputPanelShown = false;
            InputPanelAreaInfoChanged?.Invoke(this, new Rectangle(0, 0, 0, 0));
        }

        /// <summary>A key typed on the input panel (e.g. "Select" accepts, "Cancel" cancels).</summary>
        public void OnInputPanelKey(string keyName) => InputPanelKey?.Invoke(this, keyName);

        /// <summary>
        /// While the input panel is shown it takes the keys, as the on-screen keyboard does: a typed character is
        /// added to the text, BackSpace removes the last one, "space" adds a space; Return, Select, Cancel and
        /// XF86Back are the panel's own keys (InputPanelKey).
        /// </summary>
        public override bool OnKey(Tizen.NUI.Key key)
        {
            if (!IsInputPanelShown)
            {
                return base.OnKey(key);
            }
            string name = key.KeyPressedName;
            if (key.State == Tizen.NUI.Key.StateType.Down)
            {
                if (name == "Return" || name == "Select" || name == "Cancel" || name == "XF86Back")
                {
                    OnInputPanelKey(name);
                }
                else if (name == "BackSpace")
                {
                    Text = Text.Length > 0 ? Text.Substring(0, Text.Length - 1) : Text;
                }
                else if (name == "space" || name.Length == 1)
                {
                    Text += name == "space" ? " " : name;
                }
            }
            return true;
        }
    }
}
