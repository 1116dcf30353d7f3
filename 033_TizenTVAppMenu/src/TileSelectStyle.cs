/*
 * Select styles valued from 0 upward in declaration order, so inserting a member changes the value
 * of every member after it. Max is last and equals the number of styles before it, 40.
 */
namespace Tizen.TV.App.Menu
{
    public enum TileSelectStyle
    {
        /// <summary>
        /// None is 0, which is also the default value of any unset field of this type.
        /// </summary>
        None,
        Previous,
        AccountPopup,
        Search,
        Application,
        Ug,
        Switch,
        Slider,
        PageMenuStyle,
        PageBalance,
        PageRemoteControl,
        PageEqualizer,
        PageZoomposition,
        PageInputSignalPlus,
        WindowCalibration,
        PageRisOptionlist,
        PageTopItemRisList,
        Option,
        CtxPopup,
        CtxPopupBottom,
        SpinDate,
        SpinTime,
        SpinPosition,
        SpinAerialPosition,
        Spin,
        PopupOptionlist,
        PopupIconOptionlist,
        PopupReset,
        PopupChangePin,
        PagePixelRefresh,
        SetValue,
        RecentItem,
        SearchRecentItem,
        SuggestionItem,
        ActionWindow,
        ControlPopup,
        PopupDate,
        PopupTime,
        Provider,
        SliderBottom,
        Max,
    }
}
