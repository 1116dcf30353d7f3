/*
 * Tile styles valued from 0 upward in declaration order. Max, at 34, equals the number of styles
 * before it. NONE and MAX share the values of None and Max, so a switch cannot list both spellings
 * as separate cases.
 */
namespace Tizen.TV.App.Menu
{
    public enum TileStyle
    {
        None,
        PreviousIcon,
        Account,      
        Search,
        Recent,
        SearchIcon,
        RecentItem,
        RecentDeleteAll,
        SuggestionItem,
        Category,
        Title,
        SearchTitle,
        TitleValue,
        TitleIcon,
        OfftimerCheckBox,
        TitleValueArrow,
        TitleSliderValue,
        TitleSwitch,
        OptionTitle,
        IconTitleAniOption,
        IconTitleValue,
        IconTitleValueAniOption,
        IconTitleIcon,
        AccessibilityTitle,
        AccessibilityTitleValue,
        AccessibilitySwitchValue,
        AccessibilityCheckValue,
        AccessibilityTitleValueArrow,
        RecentSubPage,
        SuggestionSubPage,
        MenuItemSubPage,
        TitleDescription,
        RadioTitle,
        CheckTitle,

        Max,
        // Names the tile manager uses.
        NONE = None,
        /// <summary>
        /// Because the values are shared, turning 0 or 34 into text may give either spelling.
        /// </summary>
        MAX = Max,
    }
}
