namespace VirtualRemoteControl.Core.Shared
{
    /// <summary>
    /// Who asked for a pad.
    /// </summary>
    public enum CallerKind
    {
        kUnknown = 0,
    }
}
