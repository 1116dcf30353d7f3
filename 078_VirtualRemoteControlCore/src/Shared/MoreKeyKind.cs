namespace VirtualRemoteControl.Core.Shared
{
    /// <summary>
    /// What the remote's "more" key is on a given remote model.
    /// </summary>
    public enum MoreKeyKind
    {
        MORE_OPTION = 0,
        VOICE_MIC,
        GUIDE,
    }
}
