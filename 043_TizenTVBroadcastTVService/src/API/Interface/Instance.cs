namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>Short forms of the TV service factory for the main screen.</summary>
    public static class Instance
    {
    }
}
