namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// The layer state a TV Plus supporting external layer reports (StaticHeaders'
    /// DelegateExternalLayerStateChanged names its change kind); no caller in this package raises one.
    /// </summary>
    public static class TVPlusSupportedExternalLayerHandler
    {
        public enum ChangedType
        {
        }
    }
}
