using Tizen.NUI;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Mouse event arguments of a list: the previously and the currently hovered item and the event type.
    /// </summary>
    internal class ListMouseEventArgs
    {
        public ComponentWrapper beforeHoveredItem;
        public ComponentWrapper currentHoveredItem;
        public ListMouseEventType eventType;
    }
}
