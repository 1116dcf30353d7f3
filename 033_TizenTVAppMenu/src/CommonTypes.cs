/*
 * Shared enums, interfaces, a delegate and a struct used across the menu app. They cover
 * app-control requests, lifecycle status, view ids, database task and parse kinds, data and view
 * events, and region kinds. The interfaces split menu-node access into select (read) and update
 * (write) operations, and define data, view, model and shortcut listeners and observers. Several
 * enums give a second name to an existing value, so the two names are equal and can be used
 * interchangeably.
 */
using System.Collections.Generic;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Values are pinned explicitly, so reordering members keeps their numbers; the same holds for
    /// every enum here.
    /// </summary>
    public enum AppControlEventType
    {
        ShowPage = 0,
        ShowPageAndSelected = 1,
        ShowAccessibilityShortcuts = 2,
        ShowToolsMenu = 3,
        ShowUGView = 4,
        ShowAppView = 5,
        ShowHotKeyView = 6,
    }

    /// <summary>
    /// Because ContextManager_None equals ContextManager_Create (0), a status check against None is
    /// also true right after Create. Enum.ToString on that value may print either name.
    /// </summary>
    internal enum AppStatus
    {
        ContextManager_Create = 0,
        ContextManager_Service = 1,
        ContextManager_Pause = 2,
        ContextManager_Resume = 3,
        ContextManager_Terminate = 4,
        // Name callers use for the mode before the first set (the zero value).
        ContextManager_None = ContextManager_Create,
    }

    /// <summary>
    /// Max (10) sits after the last real view and is not a view itself. The two aliases below reuse
    /// 8 and 9 rather than adding new values.
    /// </summary>
    internal enum AppView
    {
        None = 0,
        View_Menu = 1,
        View_Tools = 2,
        View_Accessibility = 3,
        View_Calibration = 4,
        View_FullScreenAppFromMenu = 5,
        View_FullScreenAppFromTools = 6,
        View_FullScreenAppFromAccessibility = 7,
        View_MenuPopup = 8,
        View_ToolsPopup = 9,
        Max = 10,
        // Names callers use for the menu and tools popups.
        View_Popup = View_MenuPopup,
        /// <summary>
        /// Since an alias and its target are one value, a switch cannot list both as case labels;
        /// the compiler rejects the duplicate.
        /// </summary>
        View_Bubble = View_ToolsPopup,
    }

    /// <summary>
    /// The zero value, which is also what an uninitialized field of this type holds, means no
    /// brightness display.
    /// </summary>
    public enum BrightneesShowFlag
    {
        BrightneesNotShow = 0,
        BrightneesUp = 1,
        BrightneesDown = 2,
    }

    internal delegate void ButtonSelectHandler();

    /// <summary>
    /// Full is the default for IDataSelectOpr.GetMenuDataViaID, so callers that omit parseType get
    /// full parsing.
    /// </summary>
    internal enum DBParseType
    {
        Full = 0,
        Simple = 1,
        OnlyUIString = 2,
    }

    /// <summary>
    /// Each alias below equals an earlier member, e.g. Insert and InitAllData are both 5. A task
    /// queued under one name compares equal to the other.
    /// </summary>
    internal enum DBTaskType
    {
        None = 0,
        ExecuteSQL = 1,
        ExecuteSQLList = 2,
        InsertUpdateNode = 3,
        InsertUpdateNodeList = 4,
        InitAllData = 5,
        UpdateNodeDisplay = 6,
        UpdateDisplayForAll = 7,
        // Names the node writer (DataDBOpr.PrepareCMD) uses for the tasks that reach it.
        Insert = InitAllData,
        Replace = InsertUpdateNode,
        Update = InsertUpdateNodeList,
        UpdateValue = UpdateNodeDisplay,
        UpdateUIString = UpdateDisplayForAll,
    }

    public enum DataCommand
    {
        UpdatePageDataAll = 0,
        UpdatePageDataAuto = 1,
        UpdatePageData = 2,
        UpdatePageDataEnable = 3,
        UpdateSpeakerList = 4,
        UpdateLanguage = 5,
        UpdateLanguageForData = 6,
    }

    public enum DataEvent
    {
        SetOptionValue = 0,
        SetSliderValue = 1,
        SetSwitchValue = 2,
        SetSubListValue = 3,
        SetResetItemValue = 4,
        SetBalanceValue = 5,
        SetSoundEqualizerValue = 6,
        SetPositionAndZoomValue = 7,
        ResetPositionAndZoomValue = 8,
        SetPositionAndZoomMMValue = 9,
        ResetPositionAndZoomMMValue = 10,
        SyncSliderValue = 11,
        // Names the zoom and position view uses (PositionAndZoom* for the MM view).
        ZoomandPositionChanged = SetPositionAndZoomValue,
        ZoomandPositionReset = ResetPositionAndZoomValue,
        PositionAndZoomChanged = SetPositionAndZoomMMValue,
        PositionAndZoomReset = ResetPositionAndZoomMMValue,
    }

    public enum ETimeFormatType
    {
        TYPE_YMD_AP_HM = 0,
        TYPE_MDY_HM_AP = 1,
        TYPE_DMY_HM = 2,
        TYPE_YMD_HM = 3,
        TYPE_DMY_HM_AP = 4,
        TYPE_YMD_HM_AP = 5,
    }

    internal enum EndDepthViewType
    {
        TypeA = 0,
        TypeB = 1,
        TypeC = 2,
    }

    /// <summary>
    /// FAC_REGION_KIND_ALL (46) lies past FAC_REGION_KIND_MAX (45), so a loop or range check
    /// bounded by MAX excludes ALL as well as MAX itself.
    /// </summary>
    public enum FacRegionKind
    {
        FAC_REGION_KIND_UNKNOWN = 0,
        FAC_REGION_KIND_KOR = 1,
        FAC_REGION_KIND_USA = 2,
        FAC_REGION_KIND_BRA = 3,
        FAC_REGION_KIND_PANEURO = 4,
        FAC_REGION_KIND_CHI = 5,
        FAC_REGION_KIND_HKG = 6,
        FAC_REGION_KIND_PANNORDIG = 7,
        FAC_REGION_KIND_ASIA_ATV = 8,
        FAC_REGION_KIND_ASIA_DTV = 9,
        FAC_REGION_KIND_TAIWAN = 10,
        FAC_REGION_KIND_NORTHAFRICA = 11,
        FAC_REGION_KIND_PHI = 12,
        FAC_REGION_KIND_COLOMBIA = 13,
        FAC_REGION_KIND_CHILE = 14,
        FAC_REGION_KIND_PERU = 15,
        FAC_REGION_KIND_JAPAN = 16,
        FAC_REGION_KIND_SA_ATV = 17,
        FAC_REGION_KIND_ARG_DTV = 18,
        FAC_REGION_KIND_ED_DTV = 19,
        FAC_REGION_KIND_URUGUAY = 20,
        FAC_REGION_KIND_PARAGUAY = 21,
        FAC_REGION_KIND_SOUTHAFRICA = 22,
        FAC_REGION_KIND_INDIA_ATV = 23,
        FAC_REGION_KIND_CHI_ATV = 24,
        FAC_REGION_KIND_SELA_ATV = 25,
        FAC_REGION_KIND_SELA_DVB = 26,
        FAC_REGION_KIND_SELA_ISDB = 27,
        FAC_REGION_KIND_PANAMA = 28,
        FAC_REGION_KIND_EQUADOR = 29,
        FAC_REGION_KIND_PHI_DTV = 30,
        FAC_REGION_KIND_AFRICA_ATV = 31,
        FAC_REGION_KIND_AFRICA_DTV = 32,
        FAC_REGION_KIND_INDIA_DTV = 33,
        FAC_REGION_KIND_SW_ASIA_ATV = 34,
        FAC_REGION_KIND_CUBA = 35,
        FAC_REGION_KIND_SELA_ATSC = 36,
        FAC_REGION_KIND_BRA_DVB = 37,
        FAC_REGION_KIND_PERU_DVB = 38,
        FAC_REGION_KIND_PHI_DTV_DVB = 39,
        FAC_REGION_KIND_CHILE_DVB = 40,
        FAC_REGION_KIND_URUGUAY_DVB = 41,
        FAC_REGION_KIND_PARAGUAY_DVB = 42,
        FAC_REGION_KIND_ARG_DTV_DVB = 43,
        FAC_REGION_KIND_EQUADOR_DVB = 44,
        FAC_REGION_KIND_MAX = 45,
        FAC_REGION_KIND_ALL = 46,
    }

    internal enum FirstPageScrollType
    {
        FitToTop = 0,
        ItemListOffset = 1,
    }

    internal enum GrabKeyTypes
    {
        Normal = 0,
        Number = 1,
        Info = 2,
        All = 3,
        Accessibility = 4,
        BrightnessKey = 5,
    }

    /// <summary>
    /// Fields are public and mutable. A default(HELP_CUSTOM_DATA) has all three strings null, not
    /// empty.
    /// </summary>
    public struct HELP_CUSTOM_DATA
    {
        public string strImagePath;
        public string strText;
        public string strValue;
    }

    public interface IDataListener
    {
        bool OnDataEvent(DataEvent e, DataEventArgs param);
    }

    internal interface IDataSelectOpr
    {
        /// <summary>
        /// The select methods return lists or nodes keyed by string menu ids; parent ids and
        /// keywords pick the subset.
        /// </summary>
        List<MenuDataNode> GetMenuListDataViaParentID(string menuID);
        List<string> GetChildIDList(string parentID);
        MenuDataNode GetMenuDataViaID(string menuID, DBParseType parseType = DBParseType.Full);
        List<MenuDataNode> GetMenuNodeListWithKeyword(string keyword);
        List<MenuDataNode> GetNodeList(List<string> idList);
        List<string> GetAllIDList();
        List<MenuDataNode> GetAllSimpleList();
    }

    internal interface IDataUpdateOpr
    {
        bool UpdateItemEnable(string menuID, bool bEnable);
        bool UpdateItemListEnable(List<MenuDataNode> itemlist);
        /// <summary>
        /// updateDisplayValue decides whether itemDisplayValue is applied alongside the stored
        /// value.
        /// </summary>
        bool UpdateItemValue(string menuID, string itemValue, bool updateDisplayValue, string itemDisplayValue = "");
        bool UpdateItemListValue(List<MenuUpdateNode> itemlist);
        void InsertData(MenuDataNode dataNode);
        bool DeleteItemsWithParentID(string parentMenuID);
        bool DeleteItemsWithMenuID(List<string> idList);
        bool UpdateItemDisplayString(MenuDataNode node);
    }

    internal interface IMenuServiceHandler
    {
        void OnCommand(MenuServiceCommand command, Dictionary<string, object> values);
    }

    internal interface IModelObserver
    {
        void OnNotify(PageModelEventArgs args);
    }

    internal interface IShortcutObserver
    {
        void OnNotify(ShortcutEventArgs args);
    }

    internal interface ISubPopup
    {
        /// <summary>
        /// Members are declared internal, so they are callable through this interface only from
        /// within the same assembly.
        /// </summary>
        internal string GetSubType();
        internal void MouseClickOutOfRange();
        internal void ParentListTouchScrollStarted();
    }

    public enum ITEM_AFTER_ACTION_SETTING_TYPE
    {
        ITEM_AFTER_ACTION_NOTHING = 0,
        ITEM_AFTER_ACTION_SETTING_AND_ACTION = 1,
        ITEM_AFTER_ACTION_NOTSETTING_AND_ACTION = 2,
        // Name the switch tile uses: the value is set, then the after action runs.
        ITEM_AFTER_ACTION_ONLY_ACTION = ITEM_AFTER_ACTION_SETTING_AND_ACTION,
    }

    public interface IViewListener
    {
        bool OnViewEvent(ViewEvent e, ViewEventArgs param);
    }

    internal interface IViewModelObserver
    {
        void OnNotify(PageViewModelEventArgs args);
    }

    internal enum InputPanelState
    {
        Show = 0,
        Hide = 1,
        /// <summary>
        /// The Request states are separate values from Show and Hide.
        /// </summary>
        RequestShow = 2,
        RequestHide = 3,
        // Name the search view uses.
        Shown = Show,
    }
}
