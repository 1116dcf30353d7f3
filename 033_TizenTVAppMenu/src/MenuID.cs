/*
 * Gathers the string IDs for menu items and pages, the same kind of string the Interop imports
 * take as a menu or settings ID. Being const, each value is compiled into every use site, so
 * changing one needs all users rebuilt. Lookups by these strings are exact and case-sensitive:
 * most values are lower-case and hyphenated, but DailyBoard is mixed-case and RecentDeleteAll and
 * SearchRecentDeleteAll use camel case, and a changed letter would name a different item.
 */
namespace Tizen.TV.App.Menu
{
    static internal class MenuID
    {
        public const string MainMenu = "mainmenu";
        public const string PictureMode = "picturemode";
        public const string SoundOutpput = "soundoutput";
        public const string SoundMode = "sound-mode";
        public const string ExternalSoundMode = "external-sound-mode";
        public const string Balance = "balance";
        public const string Equalizer = "equalizer";
        public const string ZoomAndPosition = "picture-position";
        /// <summary>
        /// Differs from ZoomAndPosition only by the -mm suffix; the two are distinct keys.
        /// </summary>
        public const string ZoomAndPositionMM = "picture-position-mm";
        public const string InputSignalPlus = "hdmi-uhd-color";
        public const string RemoteControl = "remote-control";
        public const string UsageMode = "usemode";
        public const string TipsAndUserGuides = "tips-and-guides";
        public const string SettingsMenuGuide = "settings-menu-guide";
        public const string RecentPage = "recentpage";
        public const string SuggestionPage = "suggestionpage";
        public const string RecentDeleteAll = "recentDeleteAll";
        public const string MainMenuItemPage = "mainmenuitempage";
        public const string SearchPage = "searchpage";
        public const string SearchPageSearch = "searchpagesearch";
        public const string Account = "account";
        public const string Search = "search";
        public const string ZoomMenuAndText = "enlarge";
        public const string HighContrast = "highcontrast";
        public const string ReluminoMode = "relumino-mode";
        public const string ColorInversion = "color-inversion";
        public const string Grayscale = "grayscale";
        public const string SeeColorsMode = "seecolors-mode";
        public const string DailyBoard = "Ambient-Info";
        public const string Accessibility = "accessibility";
        public const string ResetPicture = "resetpicture";
        public const string PictureClaritySettings = "picture-clarity-settings";
        public const string SearchRecentDeleteAll = "searchRecentDeleteAll";
        public const string AccessibilityShortcutMenuID = "accessibility-shortcuts-menu";
        public const string ShortcutAutoMenuSort = "acc_auto-sort-by-frequency";
        public const string ShortcutAccessibilitySettings = "acc_accessibility-setting";
        public const string FakeIDDeviceName = "FakeID-AboutTVUG-EditName";
    }
}
