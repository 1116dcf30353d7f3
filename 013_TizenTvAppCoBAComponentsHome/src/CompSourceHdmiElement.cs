using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// The HDMI tile's element: the DVI input's icon refresh (the connected device's own icon, or the port's) and
    /// current-source watch; its own type marks HDMI for the base element's icon choice.
    /// </summary>
    class CompSourceHdmiElement : CompSourceDVIElement
    {
        public CompSourceHdmiElement(Entity entity) : base(entity)
        {
        }
    }
}
