/*
 * Defines the shared vocabulary of the channel list and channel manager: event identifiers, view
 * kinds, editable features, the action to take for a feature, the broadcast standard, button modes
 * and a channel's dynamic status. Several enums end with alias members that reuse an earlier
 * member's value, so the two names compare equal. Because aliases share a value, a switch cannot
 * list an alias and its target as separate cases; the compiler rejects the duplicate label. Most
 * members take implicit values, so inserting one in the middle renumbers everything after it.
 */
namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>
    /// The explicit values 0 to 2 tie each status to its number whatever the order of the members.
    /// </summary>
    public enum BixbyResponseStatus
    {
        Failure = 0,
        Success = 1,
        NotExistsFavChList = 2,
    }

    /// <summary>
    /// Starts at NotDefined = 0, and every member up to UpdateServicesActionFinished is numbered
    /// implicitly in declaration order, so AppExit is 1 and AppMinimalize is 2. The grouping
    /// comments below are for reading only and do not affect the values.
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

        // Names the channel list (002) and the channel manager (003) use; an alias where they name an event above.
        ADD_CHANNELS_POPUP_HIDE,
        ADD_CHANNELS_POPUP_SHOW,
        ALL_CHANNELS_DELETED,
        AddToXFinity,
        AppEventExit,
        BUTTON_HANDLER_REQUEST_ACTIVATION,
        BUTTON_HANDLER_REQUEST_BUTTON_FOCUS,
        BUTTON_REMOVE_FAVORITE_LIST_REGISTERED,
        BUTTON_RENAME_CHANNEL_REGISTERED,
        BUTTON_RENAME_FAVORITE_LIST_REGISTERED,
        BackButtonClicked,
        ButtonNumberOrder,
        CANCEL_RESTORE_TV_PLUS_CHANNEL,
        CHANNEL_LIST_UI_UPDATE,
        CONFIRM_RESTORE_TV_PLUS_CHANNEL,
        CategoryChangeRequested,
        CategorySelected,
        ChangeChannelNumberClicked,
        ChangeNumberCancel,
        ChangeOrderClicked,
        ChangeOrderDragMode,
        CloseChannelList,
        ConfirmDelete,
        ConfirmDeleteLocked,
        CopyChannelClicked,
        DebugHide,
        DeleteOrRestoreClicked,
        ExitChannelEwsDialog,
        HintCancel,
        HintChange,
        KEY_HANDLING_TIMEOUT,
        LockClicked,
        MoveConfirmed,
        NoEvent,
        POPUP_REMOVE_FAVORITE_LIST_CANCEL,
        POPUP_REMOVE_FAVORITE_LIST_OK,
        PhysicalResolution,
        PopupShown,
        REFRESH_SIDEBAR_SELECTED_ITEM,
        RESTORE_TV_PLUS_BUTTON_CLICKED,
        RemoveFavorite,
        RenameChannelClicked,
        RenameFavoriteListClicked,
        RequestRestoreTVPlus,
        RestoreDeleteButtonClicked,
        RestoreNetworkChannelsOkClicked,
        SCREEN_ORIENTATION,
        SEARCH_BUTTON_CLICKED,
        SEARCH_EXECUTE_EVENT,
        SearchClicked,
        SettingPIGInfoVariant,
        SettingsSampleSelectedOnAntenna,
        SettingsSampleSelectedOnDigitalSettings,
        ToggleSwitch,
        TvContentInfoUpdate,
        UPDATE_CHANNEL_LIST,
        UPDATE_CURRENT_CHANNEL_VIEW,
        UPDATE_PREVIEW_CATEGORY,
        UPDATE_PROGRAM_INFO,
        UpdateServicesActionFinished,
        // The channel manager's name of the renamed favourite list's event (CategoryViewModel listens to CategoryNameChanged).
        UPDATE_FAVORITES_NAME = CategoryNameChanged,
        // After an input field or popup closes: focus (and speech) back on the named button (ButtonManager).
        RESUME_TTS_FOR_CHANNEL_MANAGER = SetFocusToButton,
        /// <summary>
        /// APP_EXIT, EXIT, ExitChannelList and ExitClicked all equal AppExit (1), so each compares
        /// equal to AppExit and to the others. Converting one of them to a string may yield any of
        /// these names.
        /// </summary>
        APP_EXIT = AppExit,
        // The channel manager leaves through these too (Back, tune, Save and Exit, channel search): the app's exit.
        EXIT = AppExit,
        ExitChannelList = AppExit,
        ExitClicked = AppExit,
        ATSC3_INSECURE_FLAG_CHANGED = ATSC3InsecureFlagChanged,
        /// <summary>
        /// AllChannelsDeleted aliases ALL_CHANNELS_DELETED, which is itself an implicit member of
        /// the block above, so it follows that member's value if the block is reordered.
        /// </summary>
        AllChannelsDeleted = ALL_CHANNELS_DELETED,
        AppEventBixbyResponse = BixbySendResponse,
        AppMinimize = AppMinimalize,
        BIXBY_AFTER_RESPONSE_SENT = BixbyAfterResponseSent,
        BIXBY_APP_RESTART = AppEventBixbyChannellistRestart,
        BixbyAppRestart = AppEventBixbyChannellistRestart,
        BixbySelectedChannellist = AppEventBixbySelectedChannellist,
        CATEGORY_CHANGED = CategoryChanged,
        CHANNEL_ACTIVATED = ChannelActivated,
        CHANNEL_LIST_APP_FOCUS_LOST = ApplicationFocusLost,
        CHANNEL_LIST_LOST_FOCUS = ChannelListLostFocus,
        CHANNEL_LIST_SELECTION_CHANGED = ChannelListSelectionChanged,
        /// <summary>
        /// ClickedButtonCancel and ONCHANNELLISTCREATEEVENT_NOCHANNELCANCEL both stand for
        /// NoChannelsLayoutCancelButtonClicked; the two scan names do the same for
        /// NoChannelsLayoutScanButtonClicked.
        /// </summary>
        ClickedButtonCancel = NoChannelsLayoutCancelButtonClicked,
        ClickedButtonScanNow = NoChannelsLayoutScanButtonClicked,
        FOCUSED_CHANNEL_CHANGED = FocusedChannelChanged,
        FOCUS_CATEGORY = SetFocusOnCategory,
        FOCUS_FROM_BUTTON_TO_CHANNELLIST = SetFocusFromButton,
        FOCUS_TO_FIRST_BUTTON = ChannelManagerFocusToFirstButton,
        HIDE_NO_CHANNELS = HideNoChannels,
        HIGH_CONTRAST = HighContrastChanged,
        NUMBER_ENTERED = NumberEntered,
        ONCHANNELLISTCREATEEVENT_NOCHANNELCANCEL = NoChannelsLayoutCancelButtonClicked,
        ONCHANNELLISTCREATEEVENT_NOCHANNELSCAN = NoChannelsLayoutScanButtonClicked,
        OPTION_LIST_HIDDEN = OptionListHidden,
        OPTION_LIST_VISIBLE = OptionListVisible,
        ORIENTATION_CHANGED = AppOrientationChanged,
        PREVIEW_CATEGORY_CHANGED = PreviewCategoryChanged,
        // A valid PIN for deleting locked channels (RestoreDeleteHandler deletes on it).
        PinLockIsValid = ChannelManagerOnPinIsValid,
        // The PIN popup sends this after a valid PIN, with the kind of PIN it asked (LockUnlockHandler passes a delete's on as PinLockIsValid).
        Hide = OnPinIsValid,
        SET_EDIT_MODE_OFF = SetEditModeOff,
        SET_EDIT_MODE_ON = SetEditModeOn,
        SHOW_NO_CHANNELS = ShowNoChannels,
    }

    /// <summary>
    /// MainLayoutCategory starts at 0 and the next four members follow in order; ChannelList reuses
    /// MainLayoutChannel's value, 1.
    /// </summary>
    public enum CLViewType
    {
        MainLayoutCategory = 0,
        MainLayoutChannel,
        AddChannelsPopupCategory,
        AddChannelsPopupChannel,
        PIGLayout,
        // names the apps use
        ChannelList = MainLayoutChannel,
        DropDownMenuCenterFloating,
        DropDownMenuRightSideFloating,
        TILE_VIEW,
        LCN_EDIT_VIEW,
        FAVORITE_LIST_VIEW,
        ManagableSatellite,
        Widget
    }

    /// <summary>
    /// These are the values ITVS.IsSupport and GetButtonState take as input. The members are
    /// numbered 0 to 8 in order, and the aliases below reuse those values.
    /// </summary>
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
        // names the channel manager uses
        Copy = CopyChannel,
        /// <summary>
        /// DeleteRestore shares Delete's value, 2, so a test for either name matches both.
        /// </summary>
        DeleteRestore = Delete,
        Rename = RenameChannel,
        RestoreTVPlus = RestoreTVPlusChannel,
        // The channel manager asks with this whether channels can be locked (then locked ones need the PIN).
        VariantDVB = Lock,
    }

    /// <summary>
    /// Unknown is -1 and DoNothing is 0, so the implicit members count up from 1: ShowToast is 1,
    /// CallOnRestoreRemoteClicked is 2, and so on through ChangeNumberNotSupport at 12.
    /// ITVS.GetAction returns one of these values.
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
        // names the channel manager's handlers use
        RestoreRemote = CallOnRestoreRemoteClicked,
        UpdateAdd = CallOnAddClicked,
        UpdateDelete = CallOnDeleteClicked,
        DeleteRemote = CallDeleteRemoteChannel,
        Delete = CallOnConfirmDelete,
        /// <summary>
        /// CustomDelete and DeleteToast are renamings only: they equal SpecificationDVB (7) and
        /// ShowToast (1).
        /// </summary>
        CustomDelete = SpecificationDVB,
        DeleteToast = ShowToast,
        MoveDigital = ChangeNumberDigital,
        MoveAnalog = ChangeNumberAnalog,
        Astra = ChangeNumberAstra,
        Swap = ChangeNumberSwap,
    }

    /// <summary>
    /// This is the input to ITVS.GetAction. Each alias below maps one-to-one, in the same order,
    /// onto the member above it (values 0 to 3).
    /// </summary>
    public enum AppActionFeature
    {
        OnRestoreDeleteButtonClicked,
        OnDeleteClicked,
        DeleteChannelsToast,
        OnChangeNumberButtonClicked,
        // names the channel manager's handlers use
        ActionButton = OnRestoreDeleteButtonClicked,
        DeleteButton = OnDeleteClicked,
        ActionDelete = DeleteChannelsToast,
        Move = OnChangeNumberButtonClicked,
    }

    /// <summary>
    /// INVALID is -1, so the real standards take 0, 1 and 2 in declaration order: ATSC, ISDB, DVB.
    /// </summary>
    public enum BroadcastTVStandard
    {
        INVALID = -1,
        ATSC,
        ISDB,
        DVB,
    }

    /// <summary>
    /// Only three distinct values exist. DELETE and LOCKUNLOCK both equal Primary, and RESTORE and
    /// UNLOCK both equal Secondary, so a button's mode alone cannot tell a delete button from a
    /// lock button.
    /// </summary>
    public enum ButtonMode
    {
        Primary,
        Secondary,
        TimeLock,
        // names the channel manager's buttons use
        DELETE = Primary,
        RESTORE = Secondary,
        LOCKUNLOCK = Primary,
        UNLOCK = Secondary,
        LOCKUNLOCKTIME = TimeLock,
    }

    /// <summary>
    /// Normal is 0, which is also the default of any unset DynamicStatus field; SI_New is 1 and
    /// SI_Deleted is 2.
    /// </summary>
    public enum DynamicStatus
    {
        Normal,
        SI_New,
        SI_Deleted
    }
}
