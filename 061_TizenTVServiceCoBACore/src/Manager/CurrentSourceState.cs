namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>Whether a source tile shows the current input (013's source elements); UNKNOWN until checked.</summary>
    public enum CurrentSourceState
    {
        UNKNOWN,
        CURRENT,
        NOT_CURRENT,
    }
}
