namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>The TV service calls' return code: 1 is success.</summary>
    public enum ResultType
    {
        Success = 1,
    }
}
