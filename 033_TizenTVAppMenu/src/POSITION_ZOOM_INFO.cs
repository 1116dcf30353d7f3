namespace Tizen.TV.App.Menu
{
    ///<summary>
    /// POSITION_ZOOM_INFO defines infomation of the position and zoom.
    ///</summary>
    public struct POSITION_ZOOM_INFO
    {
        ///<summary>
        /// The vertical position
        ///</summary>
        public int nPosV;

        ///<summary>
        /// The horizontal position
        ///</summary>
        public int nPosH;

        ///<summary>
        /// The vertical zoom
        ///</summary>
        public int nZoomV;

        ///<summary>
        /// The horizontal zoom
        ///</summary>
        public int nZoomH;
    }
}
