namespace Tizen.TV.App.Menu
{
    ///<summary>
    /// Panel resolution type
    ///</summary>
    public enum PanelResolution
    {
        ///<summary>
        /// None
        ///</summary>
        None,
        ///<summary>
        /// 720P
        ///</summary>
        _720P,
        ///<summary>
        /// 1080P
        ///</summary>
        _1080P,
        ///<summary>
        /// 2K
        ///</summary>
        _2K,
        ///<summary>
        /// 4K
        ///</summary>
        _4K,
    }
}
