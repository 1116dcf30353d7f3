namespace VirtualRemoteControl.Core.Shared
{
    /// <summary>
    /// What a launch request asks of the remote. The parser's names (kShow, kShowLayout, kHide)
    /// are aliases of the page manager's (Show, Hide): every show request carries its layout.
    /// </summary>
    public enum CommandKind
    {
        Invalid = 0,
        Noop,
        Show,
        Hide,

        // Other names of the values above.
        kShow = Show,
        kShowLayout = Show,
        kHide = Hide,
    }
}
