namespace Tizen.TV.FLUX.Component
{
    /// <summary>A horizontal slider: Right raises, Left lowers the value (before the caller's own key handlers see the key).</summary>
    public partial class BasicSliderH : SliderBase
    {
        public BasicSliderH(string presetName) : base(presetName, "BasicSliderH", "Right", "Left")
        {
            KeyEvent += (s, e) => StepByKey(e.Key);
        }

        public string TitleLeft
        {
            get => (GetElement("TitleMinus") as TextBox).Text;
            set => (GetElement("TitleMinus") as TextBox).Text = value;
        }

        public string TitleRight
        {
            get => (GetElement("TitlePlus") as TextBox).Text;
            set => (GetElement("TitlePlus") as TextBox).Text = value;
        }

        public bool TitleFrontVisibility { get; set; }

        public bool TitleBackVisibility { get; set; }

        public string TrackPreset { get; set; }
    }
}
