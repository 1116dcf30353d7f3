/*
 * Builds a focusable, stroked card that holds a row layout containing one multi-line text box for
 * the card's message. The constructor creates InfoArea and MainTextBox and nests the text box
 * inside the row, and the card's properties forward to these two children. MainText reads and
 * writes the box text, CardUnitSize sizes the card and the row together, and InfoAreaPadding edits
 * the row's padding. UpdateLayout lays out the card before the row, and an explicit dispose
 * releases the text box before its parent layout.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class SettingSuggestionCard : Card
    {
        private Layout InfoArea;
        private TextBox MainTextBox;
        public string MainText
        {
            get
            {
                return MainTextBox?.Text;
            }
            set
            {
                MainTextBox.Text = value;
            }
        }

        /// <summary>
        /// Hides the base UnitSize so that one assignment sizes both the card and its InfoArea.
        /// Assigning through a Card reference reaches only the base property and leaves the row at
        /// its old size.
        /// </summary>
        public new FLUX.UnitSize CardUnitSize
        {
            get
            {
                return  (this as Card)?.UnitSize;
            }
            set
            {
                base.UnitSize = value;
                InfoArea.UnitSize = value;
            }
        }
        public Padding InfoAreaPadding
        {
            get
            {
                return InfoArea?.LayoutParam?.Padding;
            }
            set
            {
                InfoArea.LayoutParam.Padding = value;
            }
        }

        public SettingSuggestionCard(string preset = "C_Card_01") : base(preset)
        {
            this.Focusable = true;
            this.StrokeEnabled = true;

            ///InfoArea
            InfoArea = new Layout(LayoutTypes.Row)
            {
                Name = "InfoArea"
            };
            InfoArea.LayoutParam.Align = Aligns.Left;
            this.Add(InfoArea);

            ///MainText
            MainTextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                LineGap = 0,
                Name = "MainText",
                TextEnlargeEnabled = false,
                UnitPadding = new global::Tizen.NUI.Extents(0, 0, 0, 0),
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Begin
            };
            // Fill in both directions makes the text box take the whole InfoArea, so its size
            // follows CardUnitSize and InfoAreaPadding.
            MainTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            MainTextBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            FontUtil.SetProperty(MainTextBox, FontUtil.FontType.MainTextBox, "SettingBannerCard");
            InfoArea.Add(MainTextBox);
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();

            InfoArea.UpdateLayout();
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                EraseUtil.DisposeAndEraseComponent(ref MainTextBox);
                EraseUtil.DisposeAndEraseLayout(ref InfoArea);
            }
            base.Dispose(type);
        }
    }
}
