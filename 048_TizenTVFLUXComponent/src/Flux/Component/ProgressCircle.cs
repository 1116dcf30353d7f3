namespace Tizen.TV.FLUX.Component
{
    /// <summary>A circular progress indicator.</summary>
    public partial class ProgressCircle : Component
    {
        public ProgressCircle(string presetName) : base(presetName, null) { }

        public int CurrentValue { get; set; }

        /// <summary>Shows the current value (nothing is drawn here).</summary>
        public void Update() { }
    }
}
