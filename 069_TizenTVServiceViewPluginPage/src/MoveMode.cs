namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>The move-mode states a MoveModeUpdated view event carries.</summary>
    public enum MoveMode
    {
        Active,
        Canceled,
        Moved,
    }
}
