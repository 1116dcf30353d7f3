// FLUX extension (own code): members the settings menu (033) uses on the lists.
namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class ScrollableBase
    {
        /// <summary>Whether the items are drawn in the light form while the list scrolls fast.</summary>
        public bool IsItemForFastScroll { get; set; }
    }

    public partial class NBasicBanner
    {
        /// <summary>Whether a card plays the default select motion when executed.</summary>
        public bool DefaultSelectMotionEnabled { get; set; } = true;
    }
}
