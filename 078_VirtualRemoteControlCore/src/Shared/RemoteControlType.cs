namespace VirtualRemoteControl.Core.Shared
{
    public enum RemoteControlType
    {
        SAMRT_CONTROL = 0,
        SPS,
    }
}
