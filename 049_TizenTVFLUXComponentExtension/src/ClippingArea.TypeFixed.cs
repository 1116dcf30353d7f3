namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class ClippingArea
    {
        /// <summary>The ExpandingType that widens the clip by ClippingUnitArea on each side.</summary>
        public const string TYPE_FIXED = "Fixed";
    }
}
