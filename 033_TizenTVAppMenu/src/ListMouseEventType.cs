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
        PrimaryClick
    }
}
