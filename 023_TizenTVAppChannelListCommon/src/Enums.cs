namespace Tizen.TV.App.ChannelList.Common
{
    public enum BixbyResponseStatus
    {
        Failure = 0,
        Success = 1,
        NotExistsFavChList = 2,
    }

    /// <summary>
    /// Application-wide event ids; NotDefined is pinned to 0 and the rest number upward in order,
    /// so inserting a member renumbers all after it.
    /// </summary>
    public enum Event
    {
        NotDefined = 0,
        // Main Layout
        AppExit,
        AppMinimalize,
        AppOrientationChanged,
        BeforeAppOrientationChanged,
        AppIsVisible,
        NoChannelsLayoutScanButtonClicked,
        NoChannelsLayoutCancelButtonClicked,
        MainLayoutEditChannelsButtonClicked,
        MainLayoutAntennaButtonClicked,
        MainLayoutSortButtonClicked,
        ChannelListSelectionChanged,        // channel item selected 
        ChannelListReloaded,                // channel item is restored
        SelectAllChanged,
        FocusedChannelChanged,
        PIGInfoVariantChanged,
        AntennaChanged,
        SortModeChanged,
        CategoryChanged,
        PreviewCategoryChanged,
        OptionListVisible,
        OptionListHidden,
        NumberEntered,
        // Popups
        PopupStopRecordingStopClicked,
        PopupStopRecordingCancelClicked,
        PopupStopRecordingOKClicked,
        // Bixby events
        AppEventBixbyChannellistRestart,
        AppEventBixbySelectedChannellist,
        AppEventBixbyFavorite,
        AppEventBixbyOption,
        BixbySendResponse,
        BixbyAfterResponseSent,
        BixbyFavoriteListHasBeenChanged,
        BixbyEventOpenChannelManager,

        OnCustomPopupCancel,

        // Popups
        PopupCopyCancelClicked,
        PopupDeleteChannelCancelClicked,
        PopupDeleteChannelDeleteClicked,
        PopupPinOKClicked,
        PopupRemoveFavoritesCancelClicked,
        PopupRemoveFavoritesRemoveClicked,
        PopupRestoreDeleteCancelClicked,
        PopupRestoreDeleteOnConfirmDeleteLockedOKClicked,
        PopupRestoreDeleteOnConfirmDeleteOKClicked,
        PopupRestoreDeleteOnRestoreNetworkChannelOKPressed,
        PopupRestoreTVPlusCancelClicked,
        PopupRestoreTVPlusOKClicked,
        PopupSearchCancelClicked,
        PopupSearchOKClicked,
        PopupTimeLockConfirmed,
        PopupTimeLockOKClicked,
        PopupNoChannelsConfirmClicked,

        // Channel Manager
        ChannelManagerAddChannelsOnButtonClicked,
        ChannelManagerAddFavoritesButtonClicked,
        ChannelManagerChangeNumberOrderButtonClicked,
        ChannelManagerConfirmedDeleteLockedChannel,
        ChannelManagerCopyButtonClicked,
        ChannelManagerFocusToFirstButton,
        ChannelManagerLockUnlockButtonClicked,
        ChannelManagerOnMove,
        ChannelManagerOnDragChannel,
        ChannelManagerOnMoveCancel,
        ChannelManagerOnMoveConfirmed,
        ChannelManagerOnPinIsValid,
        ChannelManagerOnSearch,
        ChannelManagerRemoveFavoriteButtonClicked,
        ChannelManagerRenameButtonClicked,
        ChannelManagerRenameFavoritesButtonClicked,
        ChannelManagerRestoreDeleteButtonClicked,
        ChannelManagerRestoreTVPlusButtonClicked,
        ChannelManagerSearchButtonClicked,
        ChannelManagerShowTimeLockPopup,
        ChannelManagerUnselectAllItems,
        ChannelManagerChannelsDeletedOrRestored,
        ChannelManagerNoChannels,
        ChannelManagerFocusToAllCategory,
        CategoryNameChanged,

        // Common
        ChannelActivated,
        LockUnlockButtonClicked,
        OnPinIsValid,
        SetFocusToButton,

        ShowTimeLockPopup,
        ShowNoChannels,
        HideNoChannels,

        ChannelListLostFocus,
        // MAIN ONLY
        SetFocusOnCategory,

        ChannelItemIsVisible,
        ChannelItemIsNotVisible,
        ChannelItemReload,

        HighContrastChanged,

        BixbySendExceptionResponse,

        MuteVideoAsync,

        PVRStateChanged,

        SetFocusFromButton,

        UpdatePIGWindow,

        SetFocusOnButtons,
        SetEditModeOn,
        SetEditModeOff,

        ATSC3InsecureFlagChanged,

        SignalPictureSizeChange,

        SignalServiceListChanged,

        ApplicationFocusLost,
        TVPlusChannelRestored,

        CategoriesListLoaded,
    }

    public enum CLViewType
    {
        MainLayoutCategory = 0,
        MainLayoutChannel,
        AddChannelsPopupCategory,
        AddChannelsPopupChannel,
        PIGLayout
    }

    public enum Feature
    {
        ChangeNumber,
        Lock,
        Delete,
        Search,
        RenameChannel,
        CopyChannel,
        RestoreTVPlusChannel,
        RenameFavoriteList,
        InsecureChannel,
    }

    /// <summary>
    /// Unknown is -1 and DoNothing 0; the comments list the context in which each action applies.
    /// </summary>
    public enum AppAction
    {
        Unknown = -1,
        DoNothing = 0,                      // Context: Any
        ShowToast,                          // Context: Any
        CallOnRestoreRemoteClicked,         // Context: Remote, Tunerless
        CallOnAddClicked,                   // Context: Remote, Tunerless
        CallOnDeleteClicked,                // Context: Remote, Tunerless
        CallOnConfirmDelete,                // Context: ChannelList; category: All
        CallDeleteRemoteChannel,            // Context: Remote, Tunerless
        SpecificationDVB,
        ChangeNumberDigital,                // Context: ChannelManager
        ChangeNumberAnalog,                 // Context: ChannelManager
        ChangeNumberAstra,                  // Context: ChannelManager
        ChangeNumberSwap,                   // Context: ChannelManager
        ChangeNumberNotSupport,             // Context: ChannelManager
    }

    public enum AppActionFeature
    {
        OnRestoreDeleteButtonClicked,
        OnDeleteClicked,
        DeleteChannelsToast,
        OnChangeNumberButtonClicked,
    }

    /// <summary>
    /// INVALID is -1, so ATSC starts at 0.
    /// </summary>
    public enum BroadcastTVStandard
    {
        INVALID = -1,
        ATSC,
        ISDB,
        DVB,
    }

    public enum ButtonMode
    {
        Primary,
        Secondary,
        TimeLock,
    }

    /// <summary>
    /// SI_New and SI_Deleted mark channels added or removed by a dynamic service information
    /// update.
    /// </summary>
    public enum DynamicStatus
    {
        Normal,
        SI_New,
        SI_Deleted
    }
}
