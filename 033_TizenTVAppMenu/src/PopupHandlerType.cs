namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Actions a plugin can ask the popup handler to perform. Order sets the underlying values.
    /// </summary>
    public enum PopupHandlerType
    {
        /// <summary>
        /// Display ShowChangePinCompleteToast
        /// </summary>
        ShowChangePinCompleteToast,

        /// <summary>
        /// Display ShowTurnOffRestartPopup
        /// </summary>
        ShowTurnOffRestartPopup,

        /// <summary>
        /// Display ShowItemSublistPopup
        /// </summary>
        ShowItemSublist,

        /// <summary>
        /// Display FocusToToolsMenu
        /// </summary>
        FocusToToolsMenu,

        FactoryResetFailed,

        DoSelectAction
    };
}
