namespace VirtualRemoteControl.Core.Shared
{
    /// <summary>
    /// Why a pad is shown. kRemoconKey (a remote key such as the colour key launched it) and
    /// InputPanelKey are one reason under two names.
    /// </summary>
    public enum ShowReason
    {
        kUnknown = 0,
        kRemoconKey,
        kPlaybackKey,
        LAYOUT_CHANGED,
        SECURE_LAYOUT_ENABLED,

        // Other names of the values above.
        InputPanelKey = kRemoconKey,
    }
}
