/*
 * Holds the text form of each select style as a string constant. All but UIGadget share a name
 * with a TileSelectStyle member, so the two can be paired by name. The class has no access
 * modifier, so it is internal. Each value is const and is copied into the calling code when that
 * code compiles, so changing a string only takes effect in code that is rebuilt.
 */
namespace Tizen.TV.App.Menu
{
    static class StrSelectStyle
    {
        /// <summary>
        /// Values are lowercase dot-separated words, and a name's parts do not always match its
        /// value's parts, so go by the value when adding or comparing.
        /// </summary>
        public const string PopupOptionlist = @"popup.optionlist"; 
        public const string PopupIconOptionlist = @"popup.icon.optionlist";
        public const string SpinDate = @"spin.date";
        public const string SpinTime = @"spin.time";
        public const string SpinPosition = @"spin.position";
        public const string SpinAerialPosition = @"spin.aerial.position";
        /// <summary>
        /// "spin" is also the leading part of each dotted spin value above, so a prefix test would
        /// match all of them, and only an exact comparison tells this style apart.
        /// </summary>
        public const string Spin = @"spin";
        public const string PageRisOptionlist = @"page.ris.optionlist";
        public const string PageMenuStyle = @"page.menustyle";
        public const string PageBalance = @"page.balance";
        public const string PageRemoteControl = @"page.remotecontrol";
        public const string PageEqualizer = @"page.equalizer";
        public const string PageZoomposition = @"page.zoomposition";
        public const string PageInputSignalPlus = @"page.inputsignalplus";
        public const string PageTopItemRisList = @"page.topitemris.list";
        public const string WindowCalibration = @"window.calibration";
        public const string Application = @"application";
        /// <summary>
        /// No TileSelectStyle member is named UIGadget; the closest name there is Ug.
        /// </summary>
        public const string UIGadget = @"ui-gadget";
        public const string Slider = @"slider";
        public const string Switch = @"switch";
        public const string PopupReset = @"popup.reset";
        public const string PopupChangePin = @"popup.changepin";
        /// <summary>
        /// The name starts with Page, but the value starts with popup, like PopupReset and
        /// PopupChangePin.
        /// </summary>
        public const string PagePixelRefresh = @"popup.pixelrefresh";
        public const string CtxPopup = @"ctxpopup";
        public const string CtxPopupBottom = @"ctxpopup.bottom";
        /// <summary>
        /// Same string as StrTileStyle.Option, so a bare "option" value does not show which of the
        /// two sets it came from.
        /// </summary>
        public const string Option = @"option";
        public const string SetValue = @"setvalue";
        public const string ActionWindow = @"actionwindow";
        public const string ControlPopup = @"controlpopup";
        public const string PopupDate = @"popup.date";
        public const string PopupTime = @"popup.time";
        public const string Provider = @"provider";
        public const string SliderBottom = @"slider.bottom";
        /// <summary>
        /// Written without a dot, unlike StrTileStyle.RecentItem's "recent.item", so the two
        /// strings never compare equal.
        /// </summary>
        public const string RecentItem = @"recentitem";
        public const string SearchRecentItem = @"searchrecentitem";
        /// <summary>
        /// Also undotted, unlike StrTileStyle.SuggestionItem's "suggestion.item".
        /// </summary>
        public const string SuggestionItem = @"suggestionitem";
    }
}
