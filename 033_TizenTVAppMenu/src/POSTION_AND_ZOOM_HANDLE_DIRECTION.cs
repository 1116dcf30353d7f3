namespace Tizen.TV.App.Menu
{
    ///<summary>
    /// The tpye of position and zoom handle direction
    ///</summary>
    public enum POSTION_AND_ZOOM_HANDLE_DIRECTION
    {
        ///<summary>
        /// Theposition Down
        ///</summary>
        POSITION_DIRECTION_DOWN = 0,

        ///<summary>
        /// The position Up
        ///</summary>
        POSITION_DIRECTION_UP,

        ///<summary>
        /// The position Left
        ///</summary>
        POSITION_DIRECTION_LEFT,

        ///<summary>
        /// The position Right
        ///</summary>
        POSITION_DIRECTION_RIGHT,

        ///<summary>
        /// The zoom Up and Down, the text area will get larger.
        ///</summary>
        ZOOM_DIRECTION_UP_AND_DOWN_OUTSIDE,
        ///<summary>
        /// The zoom Up and Down, the text area will get smaller.
        ///</summary>
        ZOOM_DIRECTION_UP_AND_DOWN_INSIDE,

        ///<summary>
        /// The zoom Left and Right, the text area will get larger.
        ///</summary>
        ZOOM_DIRECTION_LEFT_AND_RIGHT_OUTSIDE,
        ///<summary>
        /// The zoom Left and Right, the text area will get smaller.
        ///</summary>
        ZOOM_DIRECTION_LEFT_AND_RIGHT_INSIDE,

        ///<summary>
        /// The zoom all, the text area will get larger.
        ///</summary>
        ZOOM_DIRECTION_ALL_OUTSIDE,
        ///<summary>
        /// The zoom all, the text area will get smaller.
        ///</summary>
        ZOOM_DIRECTION_ALL_INSIDE,

        ///<summary>
        /// Menu POSTION_AND_ZOOM_ACTION_HANDLE_MAX
        ///</summary>
        POSTION_AND_ZOOM_ACTION_HANDLE_MAX,
    }
}
