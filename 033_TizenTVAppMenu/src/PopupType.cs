namespace Tizen.TV.App.Menu
{
    ///<summary>
    /// Types of popup which is currently being used in menu.
    ///</summary>
    public enum PopupType
    {
        ///<summary>
        /// None
        ///</summary>
        None,
        ///<summary>
        /// MessageBox
        ///</summary>
        MessageBox,
        ///<summary>
        /// SmallBottom
        ///</summary>
        SmallBottom,
        ///<summary>
        /// BasicBottom
        ///</summary>
        BasicBottom,
        ///<summary>
        /// EnterPinPopup
        ///</summary>
        EnterPinPopup,
        ///<summary>
        /// ChangePinPopup
        ///</summary>
        ChangePinPopup,
        ///<summary>
        /// ResetProgress
        ///</summary>
        ResetProgress,
        ///<summary>
        /// Accessibility
        ///</summary>
        Accessibility,
        ///<summary>
        /// FactoryResetComplete
        ///</summary>
        FactoryResetComplete,
        ///<summary>
        /// HotKeyMessageBox
        ///</summary>
        HotKeyMessageBox,
        ///<summary>
        /// PictureDemoPopup
        ///</summary>
        PictureDemoPopup,
        ///<summary>
        /// PixelRefreshPopup
        ///</summary>
        PixelRefreshPopup
    }
}
