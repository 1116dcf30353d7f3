namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Whether a tile renders as an item or as a sub page.
    /// </summary>
    public enum TileUIType
    {
        Item,
        SubPage,
        // Name the item wrapper uses for a plain list item.
        DefaultList = Item,
    }
}
