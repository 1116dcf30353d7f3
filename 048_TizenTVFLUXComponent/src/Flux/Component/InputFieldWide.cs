using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A one-line text input field with a hint text and an icon.</summary>
    public partial class InputFieldWide : Component
    {
        private readonly TextBox text;
        private readonly TextBox hint;
        private readonly ImageBox icon;

        public InputFieldWide(string presetName) : base(presetName, "InputFieldWide")
        {
            Focusable = true;
            icon = AddElement("Icon", new ImageBox());
            hint = AddElement("HintText", new TextBox("C_TextBoxSingleLine_01"));
            text = AddElement("Text", new TextBox("C_TextBoxSingleLine_01"));
        }

        // The new text goes with the event (the home source widget, 004, reads it).
        public event EventHandler<string> TextChanged;

        public string Text
        {
            get => text.Text;
            set
            {
                if (text.Text != value)
                {
                    text.Text = value;
                    if (string.IsNullOrEmpty(value))
                    {
                        hint.Show();
                    }
                    else
                    {
                        hint.Hide();
                    }
                    TextChanged?.Invoke(this, value);
                }
            }
        }

        public string HintText
        {
            get => hint.Text;
            set => hint.Text = value;
        }

        public string IconResourceURL
        {
            get => icon.ResourceUrl;
            set => icon.ResourceUrl = value;
        }

        private EventHandler<int> maxLengthReached;

        /// <summary>Raised with the text length when the text reaches MaximumInputtedTextLength.</summary>
        public event EventHandler<int> MaxLengthReached
        {
            add
            {
                TextChanged -= CheckTextLength;
                TextChanged += CheckTextLength;
                maxLengthReached += value;
            }
            remove
            {
                maxLengthReached -= value;
            }
        }

        /// <summary>Raised with the input panel's area when the panel is shown.</summary>
        public event EventHandler<Rectangle> InputPanelAreaInfoChanged;

        /// <summary>Raised when the input panel is shown (true) or hidden (false).</summary>
        public event EventHandler<bool> InputPanelVisibilityChanged;

        /// <summary>Raised with a command the input panel sends (its own data, e.g. "entrylimit=30").</summary>
        public event EventHandler<string> InputPanelSpecificCommandReceived;

        /// <summary>Whether the field shows its state label.</summary>
        public bool StateLabelEnabled { get; set; } = true;

        public InputBox.InputMethodTypes InputMethodType { get; set; }

        /// <summary>Shows the input panel at the bottom centre of the screen.</summary>
        public void ShowInputPanel()
        {
            ShowInputPanel(0, 0, InputMethodContext.InputPanelAlign.BottomCenter);
            InputPanelAreaInfoChanged?.Invoke(this, new Rectangle(0, 0, 0, 0));
            InputPanelVisibilityChanged?.Invoke(this, true);
        }

        private void CheckTextLength(object sender, string text)
        {
            int length = text?.Length ?? 0;
            if (MaximumInputtedTextLength > 0 && length >= MaximumInputtedTextLength)
            {
                maxLengthReached?.Invoke(this, length);
            }
        }

        // The input panel side of the one-line input field: its options, the data sent to the panel, showing and
        // hiding it, its keys, and the focus events.
        private readonly InputMethodContext inputMethodContext = new InputMethodContext();

        /// <summary>Raised by a key of the input panel, with the key name.</summary>
        public event EventHandler<string> InputPanelKey;

        /// <summary>Raised when the field gains or loses focus.</summary>
        public event EventHandler<bool> FocusChanged;

        public bool EnableChangeStateFromFocusedToSelectedAutomatically { get; set; } = true;

        /// <summary>The most characters the panel lets the user enter (0: no limit).</summary>
        public int MaximumInputtedTextLength { get; set; }

        public AutoCapitalTypes AutoCapitalType { get; set; }

        /// <summary>The last data sent to the input panel.</summary>
        public string InputPanelData { get; private set; }

        public void SendSpecificDataToInputPanel(string data)
        {
            InputPanelData = data;
            inputMethodContext.SetInputPanelUserData(data);
        }

        public void ShowInputPanel(int x, int y, InputMethodContext.InputPanelAlign align)
        {
            inputMethodContext.SetInputPanelPositionAlign(x, y, align);
            inputMethodContext.ShowInputPanel();
        }

        public void HideInputPanel()
        {
            inputMethodContext.HideInputPanel();
        }

        public override void OnFocusGained()
        {
            base.OnFocusGained();
            FocusChanged?.Invoke(this, true);
        }

        public override void OnFocusLost()
        {
            base.OnFocusLost();
            FocusChanged?.Invoke(this, false);
        }
    }
}
