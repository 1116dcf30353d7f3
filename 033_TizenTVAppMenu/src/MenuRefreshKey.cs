namespace Tizen.TV.App.Menu
{
    ///<summary>
    /// MenuRefreshKey defines Key of menu refresh
    ///</summary>
    public enum MenuRefreshKey
    {
        ///<summary>
        /// Defalut refresh
        ///</summary>
        MenuRefreshDefault = 0,

        ///<summary>
        /// Refresh network key
        ///</summary>
        MenuRefreshNetwork = 100002,

        ///<summary>
        /// Refresh tools demo key
        ///</summary>
        MenuRefreshToolsDemo = 100003,

        ///<summary>
        /// Refresh sound key
        ///</summary>
        MenuRefreshSound = 100004,

        ///<summary>
        /// Refresh accessibility
        ///</summary>
        MenuRefreshAccessibility = 100005,

        ///<summary>
        /// Refresh adaptive sound
        ///</summary>
        MenuRefreshAdaptiveSound = 100006,

        ///<summary>
        /// Refresh game hdr
        ///</summary>
        MenuRefreshGameHdr = 100007,
        ///<summary>
        /// Refresh caption
        ///</summary>
        MenuRefreshCaption = 100008,
    }
}
