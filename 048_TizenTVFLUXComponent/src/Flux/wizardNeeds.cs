// FLUX core additions for the setup wizard (070): the step indicator component ("C_StepIndicator_01"): a
// previous arrow and text, the row of steps (the part's StepIndicatorComponentArea01) and a next text and arrow.
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A step indicator with side texts: elements "ArrowL", "TextL", "ComponentArea" (the steps), "TextR", "ArrowR".
    /// CurrentStep and TotalStep are those of the step row (0-based current step).
    /// </summary>
    public class StepIndicator : Component
    {
        private readonly StepIndicatorComponentArea01 componentArea = new StepIndicatorComponentArea01() { Name = "ComponentArea" };
        private readonly TextBox textL = new TextBox() { Name = "TextL" };
        private readonly TextBox textR = new TextBox() { Name = "TextR" };

        public StepIndicator(string presetName) : base(presetName)
        {
            var row = new Layout(LayoutTypes.FlexH) { Name = "StepIndicatorRow" };
            Add(row);
            AddElement(row, new ImageBox() { Name = "ArrowL" });
            AddElement(row, textL);
            AddElement(row, componentArea);
            AddElement(row, textR);
            AddElement(row, new ImageBox() { Name = "ArrowR" });
        }

        private void AddElement(Layout row, ComponentBase element)
        {
            row.Add(element);
            elements[element.Name] = element;
        }

        public string PreviousText
        {
            get => textL.Text;
            set => textL.Text = value;
        }

        public string NextText
        {
            get => textR.Text;
            set => textR.Text = value;
        }

        public int TotalStep
        {
            get => componentArea.TotalStep;
            set => componentArea.TotalStep = value;
        }

        public int CurrentStep
        {
            get => componentArea.CurrentStep;
            set => componentArea.CurrentStep = value;
        }

        /// <summary>Whether the indicator moves its step by itself on its arrows (the wizard sets steps itself).</summary>
        public bool AutoStepEnabled { get; set; }

        /// <summary>Marks range steps from startIndex (0-based) as skipped: they show as disabled once passed.</summary>
        public void SkipSteps(int startIndex, int range)
        {
            componentArea.SetSkipSteps(startIndex, range);
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The screen background of a root layout (its orientation events are in remoteNeeds.cs).</summary>
    public partial class RootLayout
    {
        /// <summary>Whether the screen background (its theme colour chip) is shown behind the layout.</summary>
        public bool BackgroundEnabled { get; set; } = true;

        /// <summary>The theme colour chip of the background.</summary>
        public string ThemeBackgroundColorChip { get; set; }

        /// <summary>A view drawn as the background instead of the colour.</summary>
        public Tizen.NUI.BaseComponents.View CustomBackgroundView { get; set; }

    }

    /// <summary>Top and bottom margins besides the side ones, in layout units.</summary>
    public partial class Margin
    {
        public int TopMargin { get; set; }
        public int BottomMargin { get; set; }
    }

    public partial class FluxLayoutParam
    {
        /// <summary>The outer margins of any layout (a root layout's parameters keep their own).</summary>
        public Margin Margin { get; set; } = new Margin();
    }
}
