using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A vertical slider: Up raises, Down lowers the value.</summary>
    public class BasicSliderV : SliderBase
    {
        public BasicSliderV(string presetName) : base(presetName, "BasicSliderV", "Up", "Down") { }

        public string TitleTop
        {
            get => (GetElement("TitlePlus") as TextBox).Text;
            set => (GetElement("TitlePlus") as TextBox).Text = value;
        }

        public string TitleBottom
        {
            get => (GetElement("TitleMinus") as TextBox).Text;
            set => (GetElement("TitleMinus") as TextBox).Text = value;
        }

        public override bool OnKey(Key key) => StepByKey(key) || base.OnKey(key);
    }
}
