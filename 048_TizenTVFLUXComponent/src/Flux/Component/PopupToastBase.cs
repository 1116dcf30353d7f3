namespace Tizen.TV.FLUX.Component
{
    /// <summary>A toast popup: the message only, no buttons.</summary>
    public partial class PopupToastBase : PopupBase
    {
        public PopupToastBase(string presetName) : base(presetName) { }
    }
}
