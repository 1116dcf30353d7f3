namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class ScrollableBase
    {
        /// <summary>Whether the items are drawn in the light form while the list scrolls fast.</summary>
        public bool IsItemForFastScroll { get; set; }
    }
}
