using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A progress bar of stacked values: the current value between MinValue and MaxValue, with texts beside it.</summary>
    public partial class ProgressBarStack : Component
    {
        public ProgressBarStack(string presetName) : base(presetName, null) { }

        public int MinValue { get; set; }
        public int MaxValue { get; set; } = 100;
        public int CurrentValue { get; set; }
        public string CurrentValue1Text { get; set; }
        public string TotalValue1Text { get; set; }
        public string CurrentValue2Text { get; set; }
        public string TotalValue2Text { get; set; }
        public HorizontalAlignmentType CellHorizontalAlignment { get; set; }
        public VerticalAlignmentType CellVerticalAlignment { get; set; }
    }
}
