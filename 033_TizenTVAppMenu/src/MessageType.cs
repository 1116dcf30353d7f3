namespace Tizen.TV.App.Menu
{
    ///<summary>
    /// The types of message used in message box.
    ///</summary>
    public enum MessageType
    {
        ///<summary>
        /// CalibrationContent1
        ///</summary>
        CalibrationContent1,
        ///<summary>
        /// CalibrationContent2
        ///</summary>
        CalibrationContent2,
        ///<summary>
        /// EnterYourPin
        ///</summary>
        EnterYourPin,
        ///<summary>
        /// WillRestartAutoAfterReset
        ///</summary>
        WillRestartAutoAfterReset,
        ///<summary>
        /// ResetCompleteTvTurnOffRestart
        ///</summary>
        ResetCompleteTvTurnOffRestart,
        ///<summary>
        /// ResetVolumeBalance
        ///</summary>
        ResetVolumeBalance,
        ///<summary>
        /// WantToResetEqualizerSettings
        ///</summary>
        WantToResetEqualizerSettings,
        ///<summary>
        /// ZoomAndPositionResetContent
        ///</summary>
        ZoomAndPositionResetContent,
        ///<summary>
        /// ZoomAndPositionResetCompleteContent
        ///</summary>
        ZoomAndPositionResetCompleteContent,
        ///<summary>
        /// ResetCompleteContent
        ///</summary>
        ResetCompleteContent,
        ///<summary>
        /// EditAccessibilityContent
        ///</summary>
        EditAccessibilityContent,
        ///<summary>
        /// AccessibilityTitle
        ///</summary>
        AccessibilityTitle,
        ///<summary>
        /// EditAccessibilityTitle
        ///</summary>
        EditAccessibilityTitle,
        ///<summary>
        /// DisableAccessibility
        ///</summary>
        DisableAccessibility,
        ///<summary>
        /// Enter search keyword
        ///</summary>
        EnterSearchKeyWord,
        ///<summary>
        /// SetStyleofMenu
        ///</summary>
        SetStyleofMenu,
        ///<summary>
        /// AdjustValueAndSelectToApply
        ///</summary>
        AdjustValueAndSelectToApply,
        ///<summary>
        /// AdjustValueAndCheckingThePreview
        ///</summary>
        AdjustValueAndCheckingThePreview,
        ///<summary>
        /// FeatureNotWorkWhileUsingThisFeature
        ///</summary>
        FeatureNotWorkWhileUsingThisFeature
    }

}
