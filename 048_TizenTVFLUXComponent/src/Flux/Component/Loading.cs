namespace Tizen.TV.FLUX.Component
{
    /// <summary>A loading indicator (a turning circle); shown while something loads.</summary>
    public partial class Loading : Component
    {
        public enum IndicatorSizeType { Small, Medium, Large }

        public Loading(string presetName) : base(presetName, "Loading") { }

        public IndicatorSizeType IndicatorSize { get; set; }

        public void HideWithDisappearAnimation() => Hide();
    }
}
