namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Refresh scope: only the value, or the whole item.
    /// </summary>
    public enum UpdateItemType
    {
        UpdateValue,
        UpdateAll,
        // Name the data manager uses for the display name and value update.
        ItemDisplayNameAndValue = UpdateValue,
    }
}
