namespace Tizen.TV.FLUX.Component
{
    /// <summary>A popup at the right side of the screen.</summary>
    public partial class PopupRight : PopupToastBase
    {
        public PopupRight(string presetName) : base(presetName) { }
    }
}
