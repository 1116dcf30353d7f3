namespace VirtualRemoteControl.Core.Shared
{
    /// <summary>
    /// The content pages of the remote front end.
    /// </summary>
    public enum ContentPageKind
    {
        Unknown = 0,
        NumericPadSolo,
        NumericPadFull,
        ColorPadSolo,
        PlaybackPadFull,
    }
}
