namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Which coordinate a position picker edits.
    /// </summary>
    public enum SpinPositionType
    {
        LONGITUDE,
        LATITUDE,
        // Name the position spinner uses.
        Longitude = LONGITUDE,
    }
}
