namespace Tizen.TV.FLUX.Component
{
    /// <summary>A wide progress bar of CurrentValue within MinValue..MaxValue, with a total value text.</summary>
    public partial class ProgressBarWide : Component
    {
        private readonly TextBox totalValue;

        public ProgressBarWide(string presetName) : base(presetName, "ProgressBarWide")
        {
            AddElement("Bar", new Component());
            totalValue = AddElement("TotalValue", new TextBox("C_TextBoxSingleLine_01"));
        }

        public int MinValue { get; set; }

        public int MaxValue { get; set; } = 100;

        public int CurrentValue { get; set; }

        public string TotalValueText
        {
            get => totalValue.Text;
            set => totalValue.Text = value;
        }

        /// <summary>The text of the current value (e.g. the used size).</summary>
        public string CurrentValueText { get; set; }
    }
}
