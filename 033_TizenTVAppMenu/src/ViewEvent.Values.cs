/*
 * View events valued from 0 (ShowLoading) to 63 (BNRAccessabilityResult) in declaration order.
 * Blank lines group related names but do not affect numbering. There is no count member, so the
 * number of events, 64, is the last value plus one.
 */
namespace Tizen.TV.App.Menu
{
    public enum ViewEvent
    {
        ShowLoading,
        HideLoading,

        ShowFullView,
        HideFullView,

        ShowPage,
        /// <summary>
        /// This sits between ShowPage and HidePage, making it 5 and HidePage 6.
        /// </summary>
        ShowPageAndSelected,
        HidePage,

        SwitchPage,
        SwitchToParentPage,

        ShowCurrentPage,
        InitHomePageFocus,
        FocusToPage,
        FocusToCurrentShowPage,
        PreloadMenuHome,
        FocusToToolsMenu,

        /// <summary>
        /// Item, UG and window events come next, valued 15 to 18.
        /// </summary>
        ItemSelected,
        ShowUG,
        UpdateUGWidth,
        WindowResized,

        CreateRIS,
        UpdateRIS,
        UpdateRISPreview,
        SwitchRIS,
        ShowMovingPositioner,

        ShowRis,
        HideRis,
        ShowDebugInfo,

        ShowAccountPopup,

        UpdatePageUIJsonInStack,
        SetDimView,
        CancelDimView,

        PrepareSearchResultPage,
        ShowSearchResult,
        ShowEmptySearchResult,
        ClearSearchResult,
        UpdateSearchResultPage,
        UpdateEnableForSearchResultPage,
        UpdatePageInStack,
        UpdateItemInStackPage,
        UpdateAllItem,
        UpdateChildrenPage,
        UpdateSuggestions,

        /// <summary>
        /// The popup and tools events run from ShowPopup at 42 to ShowToolsMenu at 47.
        /// </summary>
        ShowPopup,
        ClosePopup,
        CloseMessageBox,
        CloseAllPopup,
        ShowToolsSublist,
        ShowToolsMenu,

        UpdateAllPagesInStack,

        ReadVoiceGuide,
        ShowErpPop,

        SetFocusForFirstPageFirstRender,
        SetFocusForFirstPageLaunch,

        SetFocusZoom,

        ShowAccessibilityPopup,

        CompleteLogicForFirstPageFirstRender,
        SetFocusForFirstPageFirstShow,

        UpdateFirstPageHeight,

        SetMenuDimEnable,
        
        AvatarSay,
        ActiveAvatar,
        DisActiveAvatar,

        // Names SearchManager and ZoomandPositionView send.
        UpdateSearchNoResultPage,
        /// <summary>
        /// Valued 63, one more than UpdateSearchNoResultPage. It has no trailing comma, so one must
        /// be added before a new member is declared after it.
        /// </summary>
        BNRAccessabilityResult

    }
}
