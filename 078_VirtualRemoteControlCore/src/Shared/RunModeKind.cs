namespace VirtualRemoteControl.Core.Shared
{
    public enum RunModeKind
    {
        DEFAULT = 0,
        EU_DVBT_EPG,
        FREESTYLE_OR_SM,
        OTHER,
    }
}
