namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Mouse events reported by a list.
    /// </summary>
    internal enum ListMouseEventType
    {
        HoverIn,
        HoverChanged,
        HoverOut,
        PrimaryClick,
        // Name the item views use for the pointer leaving an item.
        StopFocus = HoverOut,
    }
}
