/*
 * Holds the text form of each tile style as an internal const string. Most names match a TileStyle
 * member, but Option, IconTitle and Animicon do not. Several values build on shorter ones with
 * dots, so the longer value always contains the shorter one.
 */
namespace Tizen.TV.App.Menu
{
    static class StrTileStyle
    {
        public const string Account = @"account";
        public const string Search = @"search";
        public const string SearchIcon = @"search.icon";
        public const string Category = @"category";
        /// <summary>
        /// "title" begins title.value, title.value.arrow, title.icon, title.switch and
        /// title.slider.value, so only an exact comparison picks out this style.
        /// </summary>
        public const string Title = @"title";
        public const string SearchTitle = @"search.title";
        public const string TitleValue = @"title.value";
        public const string TitleValueArrow = @"title.value.arrow";
        public const string TitleIcon = @"title.icon";
        public const string TitleSwitch = @"title.switch";
        public const string TitleSliderValue = @"title.slider.value";
        /// <summary>
        /// TileStyle has OptionTitle rather than Option, and this value is the same as
        /// StrSelectStyle.Option.
        /// </summary>
        public const string Option = @"option";
        /// <summary>
        /// TileStyle has no IconTitle member; its nearest names are IconTitleValue and
        /// IconTitleIcon.
        /// </summary>
        public const string IconTitle = @"icon.title";
        public const string IconTitleValue = @"icon.title.value";
        public const string IconTitleIcon = @"icon.title.icon";
        public const string AccessibilityTitle = @"accessibility.title";
        public const string AccessibilityTitleValue = @"accessibility.title.value";
        public const string AccessibilitySwitchValue = @"accessibility.switch.value";
        public const string AccessibilityCheckValue = @"accessibility.check.value";
        public const string AccessibilityTitleValueArrow = @"accessibility.title.value.arrow";
        /// <summary>
        /// The value is just "checkbox" and does not include the name's Offtimer part.
        /// </summary>
        public const string OfftimerCheckBox = @"checkbox";
        public const string RecentItem = @"recent.item";
        public const string RecentDeleteAll = @"recent.deleteall";
        public const string SuggestionItem = @"suggestion.item";
        public const string RecentSubPage = @"recent.subpage";
        public const string SuggestionSubPage = @"suggestion.subpage";
        public const string MenuItemSubPage = @"menuitem.subpage";
        public const string TitleDescription = @"title.description";
        public const string RadioTitle = @"radio.title";
        public const string CheckTitle = @"check.title";
        /// <summary>
        /// TileStyle has no member named Animicon.
        /// </summary>
        public const string Animicon = @"animicon";
    }
}
