/*
 * Holds the JSON-shaped description of menu pages and their tiles as plain settable properties,
 * plus ResourceCommon, which turns style strings into TileStyle and TileSelectStyle values and
 * gives unit sizes for each tile style. Page classes descend from PageUIJsonBase through
 * MenuPageUIJsonBase, and tile classes descend from TileUIJsonBase. Each Equals override first
 * requires the other object to be of its own class or a subclass. The derived overrides then call
 * their base Equals before comparing their own properties, so two objects match only when every
 * property checked along the whole chain matches. Sizes are fixed numbers per style, except the
 * menu-item sub-page height, which during the first render of the first page shrinks by the
 * heights of the tiles shown above it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Base for MenuPageUIJson
    /// </summary>
    internal class MenuPageUIJsonBase : PageUIJsonBase
    {
        /// <summary>
        /// Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// TopArea support
        /// </summary>
        public bool supportTopArea { get; set; } = true;

        /// <summary>
        /// UpButton show/hide
        /// </summary>
        public bool PreviousIconEnable { get; set; }

        /// <summary>
        /// UpButton in TopArea UIJson
        /// </summary>
        public TileUIJsonBase PreviousIconUIJson { get; set; }


        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // Requires PreviousIconUIJson to be equal on both objects; two null values count as
            // equal. supportTopArea is not
            // compared.
            if (obj is MenuPageUIJsonBase param)
            {
                // Width and Height are compared by PageUIJsonBase.Equals; this is a non-virtual
                // base call, so it does not loop back into this override or into a subclass
                // override.
                if(base.Equals(obj))
                {
                    // Titles use ordinal string equality: two null titles match, but a null title
                    // and an empty title do not.
                    if (this?.Title == param?.Title)
                    {
                        if (this?.PreviousIconEnable == param?.PreviousIconEnable)
                        {
                            // object.Equals calls the Equals override of this page's own tile, so
                            // the comparison runs at that tile's runtime class; for example, a
                            // SearchTileUIJson here also has its hint text and icon path checked.
                            if (object.Equals(this.PreviousIconUIJson, param?.PreviousIconUIJson))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            // Reached on any failed check, and also for null or an unrelated type, since a null
            // obj fails the pattern match.
            return false;
        }

        /// <summary>
        /// Get Hash Code
        /// </summary>
        public override int GetHashCode()
        {
            // Defers to PageUIJsonBase.GetHashCode, which itself returns the hash from object.
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// FirstDepthPageUIJson
    /// </summary>
    internal class FirstDepthPageUIJson : MenuPageUIJsonBase
    {
        /// <summary>
        /// Recent is enable or not
        /// </summary>
        public bool RecentEnable { get; set; }

        /// <summary>
        /// Suggestion is enable or not
        /// </summary>
        public bool SuggestionEnable { get; set; }

        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // Only a FirstDepthPageUIJson or a subclass can match here; a plain MenuPageUIJsonBase
            // with identical fields is rejected.
            if (obj is FirstDepthPageUIJson param)
            {
                // The title, previous-icon and page-size checks from MenuPageUIJsonBase run first;
                // the two feature flags are compared only after they pass.
                if(base.Equals(obj))
                {
                    // Both the recent flag and the suggestion flag must match, so two first-depth
                    // pages that differ only in which lists they show count as different.
                    if (this?.RecentEnable == param?.RecentEnable)
                    {
                        if (this?.SuggestionEnable == param?.SuggestionEnable)
                        {
                            return true;
                        }
                    }
                }
            }

            // Returned for null, for another page type, or for any mismatched field along the
            // chain.
            return false;
        }

        /// <summary>
        /// Get Hash Code
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// SearchPageUIJson
    /// </summary>
    internal class SearchPageUIJson : MenuPageUIJsonBase
    {
        /// <summary>
        /// Search Window PreviousIcon, Tile
        /// </summary>
        public TileUIJsonBase SearchInputFieldUIJson { get; set; }

        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // The search input tile is compared on top of the title, previous-icon and size checks
            // from the base classes.
            if (obj is SearchPageUIJson param)
            {
                // Compares SearchInputFieldUIJson so that a null value on either side does not
                // throw; two null values count as equal.
                if (base.Equals(obj) && object.Equals(this.SearchInputFieldUIJson, param.SearchInputFieldUIJson))
                {
                    return true;
                }
            }

            // A SearchPageUIJson never equals a plain MenuPageUIJsonBase, even when every shared
            // field matches.
            return false;
        }

        /// <summary>
        /// Get Hash Code
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// CalibrationUIJson
    /// </summary>
    internal class CalibrationUIJson : MenuPageUIJsonBase
    {
        /// <summary>
        /// Calibration window page data; all four strings start with fixed defaults, so a newly
        /// built instance already has a background, message text, image path and device label
        /// before anything is assigned.
        /// </summary>
        public string BackgroundImagePath { get; set; } = "/usr/apps/com.quavilor.tv.theme-resource/shared/res/PRINCIPLE/FLUX/i_img_2020bg.webp";

        /// <summary>
        /// The default message contains a CR LF pair, so it renders on two lines wherever line
        /// breaks are honored.
        /// </summary>
        public string ContentText { get; set; } =
"To use Smart Calibration, connect this device with your moible SmartThings app.\r\nScan the QR code using the camera app on your phone to connect.";

        public string ImagePath { get; set; } = "/tmp/qrcode.png";

        /// <summary>
        /// Stored with the &lt;&lt;A&gt;&gt; marker in place; nothing in this class replaces it.
        /// </summary>
        public string DeviceNameText { get; set; } = "Device Name: <<A>>";

        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // After the base page checks, the four strings are compared with ordinal equality.
            // GetHashCode is inherited from MenuPageUIJsonBase.
            if (obj is CalibrationUIJson param)
            {
                if(base.Equals(obj))
                {
                    if (this?.BackgroundImagePath == param?.BackgroundImagePath)
                    {
                        if (this?.ContentText == param?.ContentText)
                        {
                            if (this?.ImagePath == param?.ImagePath)
                            {
                                if (this?.DeviceNameText == param?.DeviceNameText)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// BalanceUIJson
    /// </summary>
    internal class BalanceUIJson : MenuPageUIJsonBase
    {
        /// <summary>
        /// SliderValue
        /// </summary>
        public int sliderValue { get; set; }

        /// <summary>
        /// Reset Popup Content
        /// </summary>
        public string resetCompletePopupContent { get; set; }

        /// <summary>
        /// Resource URL
        /// </summary>
        public string ResourceUrl { get; set; }

        /// <summary>
        /// descriptionText
        /// </summary>
        public string descriptionText { get; set; }

        /// <summary>
        /// remote control left Text
        /// </summary>
        public string leftText { get; set; }

        /// <summary>
        /// remote control right Text
        /// </summary>
        public string rightText { get; set; }

        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // Matches only when the slider value and all five strings equal those of the other
            // object, after the title, previous-icon and size checks.
            if (obj is BalanceUIJson param)
            {
                if(base.Equals(obj))
                {
                    // sliderValue is an int, so no null case arises; the strings compared below
                    // treat two nulls as equal and null versus empty as different.
                    if (this?.sliderValue == param.sliderValue)
                    {
                        if (this?.resetCompletePopupContent == param.resetCompletePopupContent)
                        {
                            if (this?.ResourceUrl == param?.ResourceUrl)
                            {
                                if (this?.descriptionText == param?.descriptionText)
                                {
                                    if (this?.leftText == param?.leftText)
                                    {
                                        if (this?.rightText == param?.rightText)
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// RemoteControlUIJson
    /// </summary>
    internal class RemoteControlUIJson : MenuPageUIJsonBase
    {
        /// <summary>
        /// Reset Popup Content
        /// </summary>
        public string resetCompletePopupContent { get; set; }

        /// <summary>
        /// Resource URL
        /// </summary>
        public string ResourceUrl { get; set; }

        /// <summary>
        /// descriptionText
        /// </summary>
        public string descriptionText { get; set; }

        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // Same pattern as BalanceUIJson without the slider and the left and right texts: only
            // the reset popup content, resource URL and description are added to the base checks.
            if (obj is RemoteControlUIJson param)
            {
                if(base.Equals(obj))
                {
                    if (this?.resetCompletePopupContent == param.resetCompletePopupContent)
                    {
                        if (this?.ResourceUrl == param?.ResourceUrl)
                        {
                            if (this?.descriptionText == param?.descriptionText)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// EqualizerUIJson
    /// </summary>
    internal class EqualizerUIJson : MenuPageUIJsonBase
    {
        /// <summary>
        /// SliderValue
        /// </summary>
        public Dictionary<int, int> sliderValue { get; set; }

        /// <summary>
        /// Reset Value
        /// </summary>
        public int resetValue { get; set; }

        /// <summary>
        /// Reset Rest Content
        /// </summary>
        public string resetRestContent { get; set; }

        /// <summary>
        /// Slider Count
        /// </summary>
        public int sliderCount { get; set; }

        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // Equality for the equalizer page covers the per-slider values, the reset value, the
            // reset text and the slider count, after the base page checks.
            if (obj is EqualizerUIJson param)
            {
                if(base.Equals(obj))
                {
                    // The dictionary is passed to ExternalClass.Compare; == on a Dictionary would
                    // only test whether both sides refer to the same instance.
                    if (ExternalClass.Compare(sliderValue, param.sliderValue))
                    {
                        // resetValue and sliderCount are ints compared numerically;
                        // resetRestContent uses ordinal string equality.
                        if (resetValue == param.resetValue)
                        {
                            if (resetRestContent == param.resetRestContent)
                            {
                                if (sliderCount == param.sliderCount)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// ZoomAndPositionUIJson
    /// </summary>
    internal class ZoomAndPositionUIJson : MenuPageUIJsonBase
    {
        /// <summary>
        /// zoomHorizontalValue
        /// </summary>
        public string zoomHorizontalValue { get; set; }

        /// <summary>
        /// zoomVerticalValue
        /// </summary>
        public string zoomVerticalValue { get; set; }

        /// <summary>
        /// positionHorizontalValue
        /// </summary>
        public string positionHorizontalValue { get; set; }

        /// <summary>
        /// positionVerticalValue
        /// </summary>
        public string positionVerticalValue { get; set; }


        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // The four zoom and position values are held as strings, so they compare as text: "5"
            // and "05" are not equal, even though they name the same number.
            if (obj is ZoomAndPositionUIJson param)
            {
                if (base.Equals(obj))
                {
                    if (zoomHorizontalValue == param.zoomHorizontalValue)
                    {
                        if (zoomVerticalValue == param.zoomVerticalValue)
                        {
                            if (positionHorizontalValue == param.positionHorizontalValue)
                            {
                                if (positionVerticalValue == param.positionVerticalValue)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
    }



    /// <summary>
    /// ResourceCommon
    /// </summary>
    internal class ResourceCommon
    {
        #region Static Function

        /// <summary>
        /// Keys are matched case-sensitively by the default string comparer, so "search" is found
        /// and "Search" is not. Two keys share a value: "animicon" yields Category, just as
        /// "category" does. The String.Empty entry is never reached through GetTileType, which
        /// returns None for empty input before looking here.
        /// </summary>
        public static Dictionary<string, TileStyle> TileStyleMap = new Dictionary<string, TileStyle>()
        {
            { String.Empty,                     TileStyle.None},
            { "account",                        TileStyle.Account },
            { "search",                         TileStyle.Search },
            { "search.icon",                    TileStyle.SearchIcon },
            { "category",                       TileStyle.Category },
            { "title",                          TileStyle.Title },
            { "title.description",              TileStyle.TitleDescription },
            { "title.value",                    TileStyle.TitleValue },
            { "title.icon",                     TileStyle.TitleIcon },
            { "checkbox",                       TileStyle.OfftimerCheckBox },
            { "title.value.arrow",              TileStyle.TitleValueArrow },
            { "title.slider.value",             TileStyle.TitleSliderValue },
            { "title.switch",                   TileStyle.TitleSwitch },
            { "radio.title",                    TileStyle.RadioTitle },
            { "check.title",                    TileStyle.CheckTitle },
            { "icon.title",                     TileStyle.IconTitleAniOption },
            { "icon.title.value",               TileStyle.IconTitleValueAniOption },
            { "icon.title.icon",                TileStyle.IconTitleIcon },
            { "option",                         TileStyle.OptionTitle },
            { "search.title",                   TileStyle.SearchTitle },
            { "accessibility.title",            TileStyle.AccessibilityTitle },
            { "accessibility.title.value",      TileStyle.AccessibilityTitleValue},
            { "accessibility.switch.value",     TileStyle.AccessibilitySwitchValue},
            { "accessibility.check.value",      TileStyle.AccessibilityCheckValue},
            { "accessibility.title.value.arrow", TileStyle.AccessibilityTitleValueArrow},
            { "recent.item",                    TileStyle.RecentItem },
            { "recent.deleteall",               TileStyle.RecentDeleteAll },
            { "suggestion.item",                TileStyle.SuggestionItem },
            { "recent.subpage",                 TileStyle.RecentSubPage },
            { "suggestion.subpage",             TileStyle.SuggestionSubPage },
            { "menuitem.subpage",               TileStyle.MenuItemSubPage },

            { "animicon"                       , TileStyle.Category}
        };

        /// <summary>
        /// Maps a style string from the page data to a TileStyle, with three possible outcomes, so
        /// callers can tell a missing style from an unknown one.
        /// </summary>
        public static TileStyle GetTileType(string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                // Null and empty both give None.
                return TileStyle.None;
            }

            if (TileStyleMap.ContainsKey(type))
            {
                // For example, "title.switch" returns TitleSwitch.
                return TileStyleMap[type];
            }

            // Unknown strings give Max, for example "title.Switch" or "title.toggle".
            return TileStyle.Max;
        }

        /// <summary>
        /// Keys match whole strings only, with no prefix matching: "spin.date" gives SpinDate,
        /// never Spin. "popup.pixelrefresh" yields PagePixelRefresh, so search for that value when
        /// tracing the pixel refresh entry.
        /// </summary>
        public static Dictionary<string, TileSelectStyle> TileSelectStyleMap = new Dictionary<string, TileSelectStyle>()
        {
            { String.Empty,                 TileSelectStyle.None},
            { "popup.optionlist",           TileSelectStyle.PopupOptionlist },
            { "popup.icon.optionlist",      TileSelectStyle.PopupIconOptionlist },
            { "spin.date",                  TileSelectStyle.SpinDate },
            { "spin.time",                  TileSelectStyle.SpinTime },
            { "spin.position",              TileSelectStyle.SpinPosition },
            { "spin.aerial.position",       TileSelectStyle.SpinAerialPosition },
            { "spin",                       TileSelectStyle.Spin },
            { "page.ris.optionlist",        TileSelectStyle.PageRisOptionlist },
            { "page.topitemris.list",       TileSelectStyle.PageTopItemRisList },
            { "page.menustyle",             TileSelectStyle.PageMenuStyle },
            { "page.balance",               TileSelectStyle.PageBalance },
            { "page.remotecontrol",         TileSelectStyle.PageRemoteControl },
            { "page.equalizer",             TileSelectStyle.PageEqualizer },
            { "page.zoomposition",          TileSelectStyle.PageZoomposition },
            { "page.inputsignalplus",       TileSelectStyle.PageInputSignalPlus },
            { "window.calibration",         TileSelectStyle.WindowCalibration },
            { "application",                TileSelectStyle.Application },
            { "ui-gadget",                  TileSelectStyle.Ug },
            { "slider",                     TileSelectStyle.Slider },
            { "switch",                     TileSelectStyle.Switch },
            { "popup.reset",                TileSelectStyle.PopupReset },
            { "popup.changepin",            TileSelectStyle.PopupChangePin },
            { "popup.pixelrefresh",         TileSelectStyle.PagePixelRefresh },
            { "option",                     TileSelectStyle.Option },
            { "ctxpopup",                   TileSelectStyle.CtxPopup },
            { "ctxpopup.bottom",            TileSelectStyle.CtxPopupBottom },
            { "setvalue",                   TileSelectStyle.SetValue },
            { "actionwindow",               TileSelectStyle.ActionWindow },
            { "controlpopup",               TileSelectStyle.ControlPopup },
            { "popup.date",                 TileSelectStyle.PopupDate },
            { "popup.time",                 TileSelectStyle.PopupTime },
            { "provider",                   TileSelectStyle.Provider },
            { "slider.bottom",              TileSelectStyle.SliderBottom },
            { "recentitem",                 TileSelectStyle.RecentItem },
            { "searchrecentitem",           TileSelectStyle.SearchRecentItem },
            { "suggestionitem",             TileSelectStyle.SuggestionItem },
        };

        /// <summary>
        /// Same three-way result as GetTileType: None for null or empty, the mapped value for a
        /// known key, and Max for anything else.
        /// </summary>
        public static TileSelectStyle GetTileSelectType(string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                return TileSelectStyle.None;
            }

            if (TileSelectStyleMap.ContainsKey(type))
            {
                return TileSelectStyleMap[type];
            }

            return TileSelectStyle.Max;
        }

        /// <summary>
        /// Returns a tile's height in units for each style. The wrapper heights derived from it
        /// feed back into the MenuItemSubPage case, so changing one number here can shift that
        /// sub-page's height as well.
        /// </summary>
        public static int GetTileHeight(TileStyle tileType)
        {
            switch (tileType)
            {
                case TileStyle.PreviousIcon:
                    // PreviousIcon has no key in TileStyleMap, so GetTileType never returns it; it
                    // reaches this method only as a value set some other way.
                    return 6;

                case TileStyle.SearchIcon:
                case TileStyle.RecentItem:
                case TileStyle.RecentDeleteAll:
                case TileStyle.RecentSubPage:
                    // The 7 here also feeds GetTileWrapperHeight, which adds 5 for RecentSubPage
                    // to give 12.
                    return 7;

                case TileStyle.Search:
                    // With the wrapper margin of 4 added, the Search wrapper height is 8 + 4 = 12.
                    return 8;

                case TileStyle.AccessibilityTitle:
                case TileStyle.AccessibilitySwitchValue:
                case TileStyle.AccessibilityCheckValue:
                    return 9;

                case TileStyle.Title:
                case TileStyle.SearchTitle:
                case TileStyle.TitleIcon:
                case TileStyle.OfftimerCheckBox:
                case TileStyle.TitleSwitch:
                case TileStyle.IconTitleIcon:
                case TileStyle.AccessibilityTitleValueArrow:
                case TileStyle.RadioTitle:
                case TileStyle.CheckTitle:
                    // This matches the default case, but listing these styles keeps them at 10
                    // even if the default is changed.
                    return 10;

                case TileStyle.Category:
                    return 13;

                case TileStyle.Account:
                case TileStyle.TitleValue:
                case TileStyle.TitleValueArrow:
                case TileStyle.TitleSliderValue:
                case TileStyle.IconTitleValueAniOption:
                case TileStyle.AccessibilityTitleValue:
                case TileStyle.TitleDescription:
                    // Account's 14 is subtracted from the menu-item sub-page height below.
                    return 14;

                case TileStyle.SuggestionItem:
                    return 30;

                case TileStyle.SuggestionSubPage:
                    // SuggestionSubPage gets no wrapper margin, so its wrapper height is also 32.
                    return 32;

                // The menu-item sub-page fills what is left of 83 units. Only while
                // StateMachine.UIStatus.FirstRenderForFirstPageLaunch is set are the account tile
                // and the wrappers shown above it subtracted; otherwise the height stays 83.
                case TileStyle.MenuItemSubPage:
                {
                    int height = 83;

                    if(StateMachine.UIStatus.FirstRenderForFirstPageLaunch)
                    {
                        // Removing Account's 14 leaves 69.
                        height -= GetTileHeight(TileStyle.Account);

                        // Either branch removes 12 with the present numbers: the recent sub-page
                        // wrapper is 7 + 5 and the search wrapper is 8 + 4, so 69 becomes 57.
                        if (Singleton<RecentDataManager>.GetInstance().IfRecentListShow())
                        {
                            height -= GetTileWrapperHeight(TileStyle.RecentSubPage);
                        }
                        else
                        {
                            height -= GetTileWrapperHeight(TileStyle.Search);
                        }

                        // When suggestions are shown, the 32-unit suggestion wrapper is removed
                        // too, giving 57 - 32 = 25.
                        if (SuggestionManager.IfShow())
                        {
                            height -= GetTileWrapperHeight(TileStyle.SuggestionSubPage);
                        }

                        // Clamps at 0, so larger heights above cannot produce a negative size.
                        height = height > 0 ? height : 0;
                    }
                    return height;
                }

                default:
                    // Any style without a case gets 10, including None, Max, Recent, OptionTitle
                    // and IconTitleAniOption.
                    return 10;
            }
        }


        /// <summary>
        /// Width in the same units: most styles are 57, the suggestion and menu-item sub-pages are
        /// 59, and the accessibility styles are 87.
        /// </summary>
        public static int GetTileWidth(TileStyle tileType)
        {
            switch (tileType)
            {
                case TileStyle.PreviousIcon:
                    return 6;

                case TileStyle.SearchIcon:
                case TileStyle.RecentDeleteAll:
                    // SearchIcon and RecentDeleteAll are 7 wide, and GetTileHeight also makes them
                    // 7 high.
                    return 7;

                case TileStyle.Account:
                case TileStyle.Search:
                case TileStyle.Recent:
                case TileStyle.SuggestionItem:
                case TileStyle.Category:
                case TileStyle.Title:
                case TileStyle.SearchTitle:
                case TileStyle.TitleValue:
                case TileStyle.TitleIcon:
                case TileStyle.OfftimerCheckBox:
                case TileStyle.TitleValueArrow:
                case TileStyle.TitleSliderValue:
                case TileStyle.TitleSwitch:
                case TileStyle.IconTitleIcon:
                case TileStyle.RecentSubPage:
                case TileStyle.TitleDescription:
                case TileStyle.RadioTitle:
                case TileStyle.CheckTitle:
                    return 57;

                case TileStyle.SuggestionSubPage:
                case TileStyle.MenuItemSubPage:
                    // 59 also equals the RecentSubPage wrapper width of 57 + 2, so all three
                    // sub-page wrappers are 59 wide.
                    return 59;

                case TileStyle.AccessibilityTitle:
                case TileStyle.AccessibilityTitleValue:
                case TileStyle.AccessibilitySwitchValue:
                case TileStyle.AccessibilityCheckValue:
                case TileStyle.AccessibilityTitleValueArrow:
                    // The accessibility tiles are the widest, at 87 units.
                    return 87;

                default:
                    // Unlisted styles, such as None, Max and OptionTitle, fall back to 57.
                    return 57;
            }
        }

        /// <summary>
        /// The wrapper height is the tile height plus a margin only for Search (+4) and
        /// RecentSubPage (+5); every other style uses the bare tile height. GetTileHeight calls
        /// this method for the MenuItemSubPage case, but never with MenuItemSubPage as the
        /// argument, so the recursion ends.
        /// </summary>
        public static int GetTileWrapperHeight(TileStyle tileType)
        {
            switch (tileType)
            {
                case TileStyle.Search:
                    return GetTileHeight(tileType) + 4;

                case TileStyle.RecentSubPage:
                    return GetTileHeight(tileType) + 5;

                default:
                    return GetTileHeight(tileType);
            }
        }

        /// <summary>
        /// Only RecentSubPage adds width, 2 units, which turns 57 into 59; the sub-page cases and
        /// the default return the plain tile width.
        /// </summary>
        public static int GetTileWrapperWidth(TileStyle tileType)
        {
            switch (tileType)
            {
                case TileStyle.RecentSubPage:
                    return GetTileWidth(tileType) + 2;

                case TileStyle.SuggestionSubPage:
                case TileStyle.MenuItemSubPage:
                    return GetTileWidth(tileType);

                default:
                    return GetTileWidth(tileType);
            }
        }
        #endregion
    }

    /// <summary>
    /// TileUIJsonBase
    /// </summary>
    internal class TileUIJsonBase
    {
        /// <summary>
        /// Enable
        /// </summary>
        public bool Enable { get; set; } = true;

        /// <summary>
        /// Focusable
        /// </summary>
        public bool Focusable { get; set; } = true;

        /// <summary>
        /// Scale when focused
        /// </summary>
        public float focusScale { get; set; } = 1.0f;


        /// <summary>
        /// Element's Width
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Element's Height
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// WrapperBase's Width
        /// </summary>
        public int WrapperWidth { get; set; }

        /// <summary>
        /// WrapperBase's Height
        /// </summary>
        public int WrapperHeight { get; set; }

        /// <summary>
        /// Tile grouping
        /// </summary>
        public int GroupID { get; set; }


        /// <summary>
        /// Tile's Value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Tile's Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Tile's subTitle
        /// </summary>
        public string SubTitle { get; set; }

        /// <summary>
        /// Tile's ImageResourcePath
        /// </summary>
        public string ImageResourcePath { get; set; }

        /// <summary>
        /// TileViewStyle
        /// </summary>
        public TileStyle Style { get; set; }

        /// <summary>
        /// TileSelectStyle
        /// </summary>
        public TileSelectStyle SelectStyle { get; set; }


        /// <summary>
        /// To String
        /// </summary>
        public override string ToString()
        {
            // System.Text.Json takes the type from the generic argument, which is inferred here as
            // TileUIJsonBase. As a result, only the properties declared on this class are written,
            // even when the instance is a subclass.
            return JsonSerializer.Serialize(this);
        }


        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // Compares every property of the tile, sizes and texts alike; a mismatch in any one of
            // them ends the chain with false. A null obj fails the pattern match.
            if (obj is TileUIJsonBase param)
            {
                if (Enable == param.Enable)
                {
                    if (Focusable == param.Focusable)
                    {
                        if (Width == param.Width)
                        {
                            if (Height == param.Height)
                            {
                                if (WrapperWidth == param.WrapperWidth)
                                {
                                    if (WrapperHeight == param.WrapperHeight)
                                    {
                                        if (GroupID == param.GroupID)
                                        {
                                            // focusScale is a float compared exactly, so 1.0f and
                                            // a computed 0.99999994f are not equal.
                                            if (focusScale == param.focusScale)
                                            {
                                                // The string properties compare ordinally: two nulls
                                                // match, but null versus empty does not.
                                                if (Value == param.Value)
                                                {
                                                    if (Title == param.Title)
                                                    {
                                                        if (SubTitle == param.SubTitle)
                                                        {
                                                            if (ImageResourcePath == param.ImageResourcePath)
                                                            {
                                                                // Style and SelectStyle are enums compared by value,
                                                                // so two tiles whose style strings were both
                                                                // unknown, and so both mapped to Max, compare equal
                                                                // on this field.
                                                                if (Style == param.Style)
                                                                {
                                                                    if (SelectStyle == param.SelectStyle)
                                                                    {
                                                                        return true;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get Hash Code
        /// </summary>
        public override int GetHashCode()
        {
            // Returns the hash from object, not one built from the fields compared above.
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// SearchTileUIJson
    /// </summary>
    internal class SearchTileUIJson : TileUIJsonBase
    {
        /// <summary>
        /// Search Tile Hint
        /// </summary>
        public string SearchHintText { get; set; }

        /// <summary>
        /// Search Tile Icon Image
        /// </summary>
        public string SearchIconResourcePath { get; set; } = DB.PATH_ROOT + "shared/res/i_icon_function_search.svg";


        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // Adds the hint text and the icon path to the base tile checks. The icon path starts
            // with a default built on DB.PATH_ROOT, so two new instances match on it.
            if (obj is SearchTileUIJson param)
            {
                if(base.Equals(obj))
                {
                    if (SearchHintText == param.SearchHintText)
                    {
                        if (SearchIconResourcePath == param.SearchIconResourcePath)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get Hash Code
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// OptionTileUIJson
    /// </summary>
    internal class OptionTileUIJson : TileUIJsonBase
    {
        /// <summary>
        /// Selected
        /// </summary>
        public bool? Selected { get; set; }


        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is OptionTileUIJson param)
            {
                if(base.Equals(obj))
                {
                    // Selected is a nullable bool, so null matches only null; null versus false is
                    // a mismatch.
                    if (Selected == param.Selected)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get Hash Code
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// ImageTileUIJson
    /// </summary>
    internal class ImageTileUIJson : TileUIJsonBase
    {
        /// <summary>
        /// Plane Image Color Preset
        /// </summary>
        public string PlaneThemeColorPreset { get; set; }

        /// <summary>
        /// Overlay Image Color Preset
        /// </summary>
        public string OverlayThemeColorPreset { get; set; }


        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // Adds both color preset names to the base comparison, compared as plain strings.
            if (obj is ImageTileUIJson param)
            {
                if(base.Equals(obj))
                {
                    if (PlaneThemeColorPreset == param.PlaneThemeColorPreset)
                    {
                        if (OverlayThemeColorPreset == param.OverlayThemeColorPreset)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get Hash Code
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// TitleSliderTileUIJson
    /// </summary>
    internal class TitleSliderTileUIJson : TileUIJsonBase
    {
        /// <summary>
        /// Min value
        /// </summary>
        public double MinValue { get; set; }

        /// <summary>
        /// Max value
        /// </summary>
        public double MaxValue { get; set; }

        /// <summary>
        /// Udpate step value
        /// </summary>
        public double StepValue { get; set; }


        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TitleSliderTileUIJson param)
            {
                if(base.Equals(obj))
                {
                    // Min, max and step are doubles compared exactly; NaN never equals itself, so
                    // a tile holding NaN in any of them does not equal even itself.
                    if (MinValue == param.MinValue)
                    {
                        if (MaxValue == param.MaxValue)
                        {
                            if (StepValue == param.StepValue)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get Hash Code
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// IconTitleIconTileUIJson
    /// </summary>
    internal class IconTitleIconTileUIJson : TileUIJsonBase
    {
        /// <summary>
        /// Second Icon Resource Path
        /// </summary>
        public string SecondIconResourcePath { get; set; }


        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // Adds the second icon path to the base tile comparison.
            if (obj is IconTitleIconTileUIJson param)
            {
                if(base.Equals(obj))
                {
                    if (SecondIconResourcePath == param.SecondIconResourcePath)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get Hash Code
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// TitleIconTileUIJson
    /// </summary>
    internal class TitleIconTileUIJson : TileUIJsonBase
    {
        /// <summary>
        /// strListItemIconNormal
        /// </summary>
        public string strListItemIconNormal { get; set; }

        /// <summary>
        /// strListItemIconFocused
        /// </summary>
        public string strListItemIconFocused { get; set; }

        /// <summary>
        /// strListItemIconDimmed
        /// </summary>
        public string strListItemIconDimmed { get; set; }

        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // Adds the three icon paths, for the normal, focused and dimmed states, to the base
            // comparison.
            if (obj is TitleIconTileUIJson param)
            {
                if(base.Equals(obj))
                {
                    if (this?.strListItemIconNormal == param?.strListItemIconNormal)
                    {
                        if (this?.strListItemIconFocused == param?.strListItemIconFocused)
                        {
                            if (this?.strListItemIconDimmed == param?.strListItemIconDimmed)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get Hash Code
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// AccessibilityCheckTileUIJson
    /// </summary>
    internal class AccessibilityCheckTileUIJson : TileUIJsonBase
    {
        /// <summary>
        /// Visible is separate from the base Enable and Focusable flags and is also compared in
        /// Equals.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is AccessibilityCheckTileUIJson param)
            {
                if(base.Equals(obj))
                {
                    if (this?.Visible == param?.Visible)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get Hash Code
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
