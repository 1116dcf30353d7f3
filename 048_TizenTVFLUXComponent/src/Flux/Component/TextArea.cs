using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A multi-line text area; long text scrolls.</summary>
    public partial class TextArea : Component
    {
        // The text area's "More" button (its key and execute events are the area's button events) and scroll bar.
        private readonly Component more = new Component { Name = "More", Focusable = true };
        private readonly ScrollBar scrollBar = new ScrollBar("C_ScrollBarV_01") { Name = "ScrollBar" };
        private int scrollLine;

        /// <summary>Registers the text, the more button and the scroll bar as the elements "Text", "More", "ScrollBar".</summary>
        internal override void InitializeComponent(PresetBase preset)
        {
            base.InitializeComponent(preset);
            preset.elements["Text"] = text;
            preset.elements["More"] = more;
            preset.elements["ScrollBar"] = scrollBar;
            Add(more);
            Add(scrollBar);
            more.KeyEvent += (s, e) =>
            {
                ButtonKeyEvent?.Invoke(this, e);
                return false;
            };
            more.Execute += (s, e) => ButtonExecute?.Invoke(this, e);
        }

        public event EventHandler<View.KeyEventArgs> ButtonKeyEvent;

        public event EventHandler<ExecuteEventArgs> ButtonExecute;

        public string ButtonIconResourceUrl { get; set; }

        public Dictionary<string, object> TextPropertyMap
        {
            set => text.SetProperty(value);
        }

        /// <summary>Scrolls the text one line "Up" or "Down"; false when it cannot move further.</summary>
        public bool ScrollText(string direction)
        {
            int next = scrollLine + (direction == "Down" ? 1 : direction == "Up" ? -1 : 0);
            if (next < 0 || next >= Math.Max(1, text.LineCount))
            {
                return false;
            }
            scrollLine = next;
            return true;
        }

        private readonly TextBox text = new TextBox("C_TextBox_TextArea") { Name = "Text" };

        public TextArea(string presetName) : base(presetName, null)
        {
            Add(text);
        }

        public enum ScrollTypes
        {
            None,
            Scroll,
            Ticker,
        }

        public ScrollTypes ScrollType { get; set; }

        public string Text
        {
            get => text.Text;
            set => text.Text = value;
        }

        public TextBox GetTextElement() => text;
    }
}
