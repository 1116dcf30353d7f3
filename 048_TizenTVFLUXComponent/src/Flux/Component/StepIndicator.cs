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
