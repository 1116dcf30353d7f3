using System;
using System.Runtime.CompilerServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

// The home app (005) defines presets of its own (PresetBase.elements).
[assembly: InternalsVisibleTo("Com.Quavilor.TV.CSFS")]


namespace Tizen.TV.FLUX.Component
{
    /// <summary>A colour preset whose state chips a subclass fills in (the home app's presets).</summary>
    public class ColorPreset : ColorPresetBase
    {
    }

    public static partial class StateUtility
    {
        // The state names the home app (005) uses: "Basic" is the state every other falls back to.
        public const string Basic = Normal;
        public const string SelectedFocused = "SelectedFocused";
        public const string DisabledFocused = "DisabledFocused";
        public const string NormalFocusedChecked = "NormalFocusedChecked";
        public const string SelectedFocusedChecked = "SelectedFocusedChecked";
        public const string DisabledFocusedChecked = "DisabledFocusedChecked";
    }

    public static partial class Constant
    {
        // The elastic motion curve the home app (005) uses.
        public static readonly Vector2 CURVE_ELASTIC_V1 = new Vector2(0.35f, 1.6f);
        public static readonly Vector2 CURVE_ELASTIC_V2 = new Vector2(0.5f, 1f);
    }

    public partial class TextBox
    {
        /// <summary>The OverflowOption value names the home app's toasts use.</summary>
        public static class OverflowOptionType
        {
            public const int Shrink = 3;
        }
    }

    /// <summary>The input-box settings of an input field (InputFieldWide).</summary>
    public static class InputBox
    {
        /// <summary>The kind of keyboard the input panel shows.</summary>
        public enum InputMethodTypes
        {
            Normal,
            Number,
            Password,
            Email,
            Url,
        }

        /// <summary>The letter-case values under the names the home app uses.</summary>
        public static class AutoCapitalTypes
        {
            public const Tizen.TV.FLUX.Component.AutoCapitalTypes None = Tizen.TV.FLUX.Component.AutoCapitalTypes.NONE;
        }
    }

    public partial class InputFieldWide
    {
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
    }

    public partial class PopupBase
    {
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
    }

    public partial class PopupBottom
    {
        /// <summary>The image drawn behind the popup (the account guide's nudge image).</summary>
        public string BackgroundImageURL
        {
            get => BackgroundImage;
            set => BackgroundImage = value;
        }
    }

    public partial class ListBase
    {
        /// <summary>An item the list made from its bridge is executed (OK) or clicked (touch): ItemClickEvent.</summary>
        protected void RaiseItemClick(Component itemView, int groupIndex, int itemIndex, ExecuteEventArgs e)
        {
            ItemClickEvent?.Invoke(this, new ItemClickEventArgs
            {
                GroupIndex = groupIndex,
                ItemIndex = itemIndex,
                ItemView = itemView,
                Type = e.EventType == EventTypes.Touch ? "Click" : "Execute",
            });
        }
    }
}
