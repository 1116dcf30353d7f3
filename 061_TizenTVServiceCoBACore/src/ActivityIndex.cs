namespace Tizen.TV.System.Mbr
{
    /// <summary>
    /// The remote's activity slots under the name the source components (013) use, as Core's source list
    /// keeps them (SourceInfo.MbrActivityIndex): the main application's slot is live TV's.
    /// </summary>
    public static class ActivityIndex
    {
        public const Tizen.TV.Service.CoBA.Core.Manager.SourceMbrActivityIndex MainApplication = Tizen.TV.Service.CoBA.Core.Manager.SourceMbrActivityIndex.LIVE_TV;
    }
}
