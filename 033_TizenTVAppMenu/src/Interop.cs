/*
 * Declares the P/Invoke bindings through which the menu calls into native code: a device
 * registration library, the settings data framework, and two menu utility libraries. Each binding
 * is a static extern method whose library name comes from the Libraries constants, so moving or
 * renaming a library file means editing only those constants. Data goes in as strings keyed by a
 * menu or settings ID. It comes back through return values, out parameters, caller-allocated
 * StringBuilder buffers, or raw IntPtr results left for the caller to convert. None of the
 * declarations hold state or check arguments; validation, lifetimes and call order rest with the
 * native libraries and their callers.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Static holder whose nested classes group the imports by library; being internal, the
    /// bindings are reachable only inside this assembly.
    /// </summary>
    internal static class Interop
    {
        /// <summary>
        /// Library names handed to DllImport; they must be compile-time constants because attribute
        /// arguments are. Plain file names are resolved through the native loader's search, while
        /// RegisterDeviceLib's absolute path points at one fixed location.
        /// </summary>
        static internal class Libraries
        {
            /// <summary>
            /// The runtime loads a library on the first call to one of its imports, so a missing
            /// file surfaces then as DllNotFoundException, not at startup.
            /// </summary>
            public const string SettingsDatafw = "libsettings-datafw.so";
            /// <summary>
            /// The full versioned file name is given, so the loader looks for this exact name, not
            /// an unversioned link.
            /// </summary>
            public const string MenuUtil = "libmenu-util.so.0.1.0";
            public const string BixByUtil = "libBixby-menu-util.so.0.1.0";
            public const string RegisterDeviceLib = "/usr/lib/libcapi-register-device.so";
        }
        /// <summary>
        /// Imports from the device registration library; the IntPtr results of init and deinit are
        /// returned unread, and what they hold is defined on the native side.
        /// </summary>
        static internal class RdmApi
        {
            [DllImport(Libraries.RegisterDeviceLib, EntryPoint = "rdm_init")]
            internal static extern IntPtr rdm_init();

            [DllImport(Libraries.RegisterDeviceLib, EntryPoint = "rdm_deinit")]
            internal static extern IntPtr rdm_deinit();

            /// <summary>
            /// Both results arrive through out parameters as pointer-sized values, so the size is
            /// read as an IntPtr rather than an int; turning the list pointer into managed data is
            /// left to the caller, since this declaration copies nothing.
            /// </summary>
            [DllImport(Libraries.RegisterDeviceLib, EntryPoint = "rdm_get_list2")]
            internal static extern IntPtr rdm_get_list2(out IntPtr jsonDeviceList, out IntPtr size);
        }
        /// <summary>
        /// Despite the single class, imports bind to three libraries: those up to
        /// CSharpSendPluginKeyEvent use the settings data framework, and those from
        /// CSharpSetSpeakerSelection on use MenuUtil, except CSharpBixbyInit and
        /// CSharpSetMenuVisible, which use BixByUtil. Strings use the DllImport default character
        /// set, and a null string argument reaches native code as a null pointer.
        /// </summary>
        static internal class SettingsCSharpAPI
        {
            /// <summary>
            /// The native pointer is passed back unconverted; like every IntPtr result in this
            /// class, the caller must read it into managed data and follow whatever lifetime rules
            /// the native side sets for it.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetSubItemsListByString")]
            internal static extern IntPtr
                CSharpGetSubItemsListByString(string pSettingsId);

            /// <summary>
            /// StringBuilder parameters act as output buffers: the marshaller hands native code a
            /// buffer sized from the builder's Capacity and copies the text back after the call. No
            /// length travels with it, so callers must allocate enough capacity beforehand. The
            /// bool result uses default marshalling, reading a 4-byte integer where nonzero means
            /// true.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemSettingsUIStyle")]
            internal static extern bool
                CSharpGetItemSettingsUIStyle(string pSettingsId,
                                               StringBuilder pListValue);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemSettingsUIName")]
            internal static extern bool
                CSharpGetItemSettingsUIName(string pSettingsId,
                                               StringBuilder pListValue);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetParentItemID")]
            internal static extern bool
                CSharpGetParentItemID(string pSettingsId,
                                               StringBuilder pParentID);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemSettingsUIArgsList")]
            internal static extern IntPtr
                CSharpGetItemSettingsUIArgsList(string pSettingsId);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetMenuItemPath")]
            internal static extern IntPtr
                CSharpGetMenuItemPath(string pSettingsId);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemStyle")]
            internal static extern bool
                CSharpGetItemStyle(string pSettingsId,
                                      StringBuilder pListValue);

            /// <summary>
            /// Fills two buffers in one call; each StringBuilder needs its own capacity, and both
            /// are copied back when the call returns.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemValueTTS")]
            internal static extern bool
                CSharpGetItemValueTTS(string menuid,
                                          StringBuilder pSelectedItemValueName,
                                          StringBuilder pSelectedItemValue);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemValue")]
            internal static extern bool
                CSharpGetItemValue(string menuid,
                                   StringBuilder pSelectedItemValueName,
                                   StringBuilder pSelectedItemValue);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemKPIValue")]
            internal static extern bool
                CSharpGetItemKPIValue(string menuid,
                                   StringBuilder pSelectedItemValueName);
            /// <summary>
            /// The value is a plain input string, not a buffer, so nothing is written back and the
            /// bool result is the only answer.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetSubListItemVisible")]
            internal static extern bool
                CSharpGetSubListItemVisible(string menuid, string value);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemDataList")]
            internal static extern IntPtr
                CSharpGetItemDataList(string pSettingsId);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemDataListByString")]
            internal static extern IntPtr
                CSharpGetItemDataListByString(string pSettingsId);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemDisplayName")]
            internal static extern bool
                CSharpGetItemDisplayName(string menuid, StringBuilder pDisplayName);

            /// <summary>
            /// Returns a plain int, passed back unchanged with no marshalling conversion.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemIdentLevel")]
            internal static extern int
                CSharpGetItemIdentLevel(string menuid);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemFlagDynamicVisible")]
            internal static extern bool
                CSharpGetItemFlagDynamicVisible(string menuid);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemVisible")]
            internal static extern bool
                CSharpGetItemVisible(string menuid);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemExitFlag")]
            internal static extern bool
                CSharpGetItemExitFlag(string menuid);

            /// <summary>
            /// The bool argument is sent with default marshalling as a 4-byte integer, 1 for true
            /// and 0 for false; CSharpGetItemEnableLocal below takes the same pair of arguments.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemEnable")]
            internal static extern bool
                CSharpGetItemEnable(string menuid, bool bSkipCheckSubitems);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemEnableLocal")]
            internal static extern bool
                CSharpGetItemEnableLocal(string menuid, bool bSkipCheckSubitems);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemPathVisible")]
            internal static extern bool
                CSharpGetItemPathVisible(string menuid);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemPathEnable")]
            internal static extern bool
                CSharpGetItemPathEnable(string menuid);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetSubListItemEnable")]
            internal static extern bool
                CSharpGetSubListItemEnable(string menuid, string value);

            /// <summary>
            /// This lookup and the four icon lookups below share one shape: menu ID and value as
            /// inputs, result text in the trailing buffer; only the entry point differs.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpFindListItemDisplayNameByValue")]
            internal static extern bool
                CSharpFindListItemDisplayNameByValue(string pMenuItemID,
                                                        string pValue,
                                                        StringBuilder pRetListItemDisplayName);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpFindListItemIconNormalByValue")]
            internal static extern bool
                CSharpFindListItemIconNormalByValue(string pMenuItemID,
                                                        string pValue,
                                                        StringBuilder pRetListItemIconNormal);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpFindListItemIconFocusedByValue")]
            internal static extern bool
                CSharpFindListItemIconFocusedByValue(string pMenuItemID,
                                                        string pValue,
                                                        StringBuilder pRetListItemIconFocused);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpFindListItemIconSelectedByValue")]
            internal static extern bool
                CSharpFindListItemIconSelectedByValue(string pMenuItemID,
                                                        string pValue,
                                                        StringBuilder pRetListItemIconSelected);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpFindListItemIconDimmedByValue")]
            internal static extern bool
                CSharpFindListItemIconDimmedByValue(string pMenuItemID,
                                                        string pValue,
                                                        StringBuilder pRetListItemIconDimmed);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemHelpImagePath")]
            internal static extern bool
                CSharpGetItemHelpImagePath(string pSettingsId,
                                               StringBuilder pHelpImagePath);

            /// <summary>
            /// Cdecl is stated here and on CSharpGetItemDescriptionText; the other imports use the
            /// default convention, which on Linux is also Cdecl, so all of them are called the same
            /// way.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemHelpText", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool
                CSharpGetItemHelpText(string pSettingsId,
                                               StringBuilder pHelpTextPath);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemDescriptionImagePath")]
            internal static extern bool
                CSharpGetItemDescriptionImagePath(string pSettingsId,
                                                      StringBuilder pDesImagePath);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemDescriptionText", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool
                CSharpGetItemDescriptionText(string pSettingsId,
                                               StringBuilder pDesTextPath);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemHelpStyle")]
            internal static extern bool
                CSharpGetItemHelpStyle(string pSettingsId,
                                           StringBuilder pHelpStyle);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemHelpUgName")]
            internal static extern bool
                CSharpGetItemHelpUgName(string pSettingsId,
                                           StringBuilder pHelpUgName);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemHelpUgArgs")]
            internal static extern IntPtr
                CSharpGetItemHelpUgArgs(string pSettingsId);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemHelpCustomListData")]
            internal static extern IntPtr
                CSharpGetItemHelpCustomListData(string pSettingsId);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpUpdateDynamicSliderData")]
            internal static extern bool
                CSharpUpdateDynamicSliderData(string menuid);

            /// <summary>
            /// The double is written by native code through the out parameter, and the bool result
            /// is returned alongside it.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemSliderData")]
            internal static extern bool
                CSharpGetItemSliderData(string menuid,
                                           out double pValue);

            /// <summary>
            /// The value goes over as a string together with PreViewFlag; all three arguments are
            /// inputs and nothing is copied back, so the bool result is the only feedback.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpSetItemValue")]
            internal static extern bool
                CSharpSetItemValue(string pSettingsId,
                                    string value, bool PreViewFlag);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetTranslationStr")]
            internal static extern bool
                CSharpGetTranslationStr(string msgid,
                                            StringBuilder pTranslationString);

            /// <summary>
            /// OutLen is a separate value from the buffer, so the caller must keep it in step with
            /// the builder's Capacity. WordB, WordC and WordD default to null; the compiler fills
            /// these in at the call site and the marshaller sends them as null pointers, so a
            /// caller can pass one to four words.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpCombinateStrings")]
            internal static extern bool
                CSharpCombinateStrings(StringBuilder pTranslationString,
                                        int OutLen,
                                        string strIn,
                                        string WordA,
                                        string WordB = null,
                                        string WordC = null,
                                        string WordD = null);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemTitleIconPath")]
            internal static extern bool
                CSharpGetItemTitleIconPath(string menuid,
                                               StringBuilder pIconPath);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemTitleSecondIconPath")]
            internal static extern bool
                CSharpGetItemTitleSecondIconPath(string menuid,
                                               StringBuilder pIconPath);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetResourceFile")]
            internal static extern bool
                CSharpGetResourceFile(string menuid,
                                           StringBuilder pSourceFile);

            /// <summary>
            /// The text comes back in the buffer and a flag through the out bool, which uses the
            /// same 4-byte default marshalling as the return value.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemDisableText")]
            internal static extern bool
                CSharpGetItemDisableText(string menuid,
                                               StringBuilder pDisableText,
                                               out bool bToast);
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemPinFlag")]
            internal static extern bool
                CSharpGetItemPinFlag(string menuid);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetMenuItemPathPinFlag")]
            internal static extern bool
                CSharpGetMenuItemPathPinFlag(string menuid);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemCheckSSOFlag")]
            internal static extern bool
                CSharpGetItemCheckSSOFlag(string menuid);

            /// <summary>
            /// Six output buffers and one out int in a single call; every StringBuilder must be
            /// given enough capacity before the call, and nButtonCount is written by native code.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetDisablePopupInfo")]
            internal static extern bool
                CSharpGetDisablePopupInfo(string pMenuId,
                                           StringBuilder pDisplayText,
                                           StringBuilder pDisplayTitle,
                                           StringBuilder pFirstButtonText,
                                           StringBuilder pSecondButtonText,
                                           out int nButtonCount,
                                           StringBuilder pFirstButtonSetValue,
                                           StringBuilder pSecondButtonSetValue);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetGroupIDListInParent")]
            internal static extern IntPtr
                CSharpGetGroupIDListInParent(string pSettingsId);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetCategoryListData")]
            internal static extern bool
                CSharpGetCategoryListData(string pSettingsId,
                                              StringBuilder pIdValue,
                                              StringBuilder pNameValue);

            /// <summary>
            /// The style comes back as a raw int, not an enum, so any integer the native side
            /// writes arrives unchecked.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpFindListItemIconStyleByValue")]
            internal static extern bool
                CSharpFindListItemIconStyleByValue(string menuid,
                                                   string pValue,
                                                   out int nStyle);

            /// <summary>
            /// The out enum is marshalled as its underlying integer type, so its member values must
            /// match the native numbering one for one.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpFindListItemAfterActionTypeByValue")]
            internal static extern bool
                CSharpFindListItemAfterActionTypeByValue(string menuid,
                                                         string pValue,
                                                         out ITEM_AFTER_ACTION_SETTING_TYPE pRetListItemAferActionType);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetValidId")]
            internal static extern bool
                CSharpGetValidId(string pSettingsId,
                                       StringBuilder pValidId);

            /// <summary>
            /// Takes no arguments and returns nothing, so managed code cannot see whether the
            /// update succeeded.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpUpdateDisabledItemList")]
            internal static extern void
                CSharpUpdateDisabledItemList();

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemPreView")]
            internal static extern bool
                CSharpGetItemPreView(string menuid);

            /// <summary>
            /// Writes month, day and year through out parameters; CSharpSetDate takes the same
            /// three values as inputs in the same order, so values read here can be passed straight
            /// back.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetDate")]
            internal static extern void
                CSharpGetDate(string sMenuId,
                                          out int pMonth,
                                          out int pDay,
                                          out int pYear);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpSetDate")]
            internal static extern void
                CSharpSetDate(string sMenuId,
                                       int nMonth,
                                       int nDay,
                                       int nYear);

            /// <summary>
            /// b24HourFormat is an input placed before the outputs, and pAmPm is written as an int
            /// next to hour and minute; CSharpSetTime takes the same arguments in the same order.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetTime")]
            internal static extern void
                CSharpGetTime(string sMenuID,
                                       bool b24HourFormat,
                                       out int pHour,
                                       out int pMin,
                                       out int pAmPm);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpSetTime")]
            internal static extern void
                CSharpSetTime(string sMenuID,
                                       bool b24HourFormat,
                                       int nHour,
                                       int nMin,
                                       int nAmPm);

            /// <summary>
            /// Returns void, so the timer value reaches managed code only through the out int.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemTimeOutSeconds")]
            internal static extern void
                CSharpGetItemTimeOutSeconds(string sMenuID,
                                       out int pTimer);
            /// <summary>
            /// debugType is a plain int selector passed through unchanged; the text comes back in
            /// strDebugInfo.
            /// </summary>
            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetProviderInfo")]
            internal static extern bool
                CSharpGetProviderInfo(string sMenuID,
                                       int debugType,
                                       StringBuilder strDebugInfo);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetMessageBoxInfoByPlugIn")]
            internal static extern bool
                CSharpGetMessageBoxInfoByPlugIn(   string sMenuID,
                                                   StringBuilder strDisplayText,
                                                   StringBuilder strFirstButtonText,
                                                   StringBuilder strSecondButtonText,
                                                   out int nButtonCount);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetDisableMessage")]
            internal static extern bool
                CSharpGetDisableMessage(   string pMenuId,
                                            StringBuilder pDisablePopupMsg);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpGetItemHotKeyName")]
            internal static extern bool
                CSharpGetItemHotKeyName(   string menuid,
                                            StringBuilder pHotKeyName);

            [DllImport(Libraries.SettingsDatafw, EntryPoint = "CSharpSendPluginKeyEvent")]
            internal static extern void
                CSharpSendPluginKeyEvent(   string menuid,
                                                string pKeyEvent);

            /*
             * Settings UI interface
             */
            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpSetSpeakerSelection")]
            internal static extern bool CSharpSetSpeakerSelection(int value);

            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpGetSpeakerList")]
            internal static extern IntPtr CSharpGetSpeakerList();

            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpUpdateSpeaker")]
            internal static extern bool CSharpUpdateSpeaker(int nType);

            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpQSymButtonDisplayName")]
            internal static extern IntPtr CSharpQSymButtonDisplayName();

            /// <summary>
            /// Boolean is the same type as bool, so this result uses the same 4-byte default
            /// marshalling.
            /// </summary>
            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpQSymButtonVisible")]
            internal static extern Boolean CSharpQSymButtonVisible();

            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpGetQSymphonyDeviceInfo")]
            internal static extern IntPtr CSharpGetQSymphonyDeviceInfo();

            /*
             * Position & Zoom UI interface
             */
            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpGetPositionAndZoomInfo")]
            internal static extern IntPtr CSharpGetPositionAndZoomInfo();

            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpGetPositionAndZoomMMInfo")]
            internal static extern IntPtr CSharpGetPositionAndZoomMMInfo();

            /// <summary>
            /// The direction is a plain int, so any integer, including a cast enum value, passes
            /// without checks; the MM variant below takes the direction alone, without nWinV and
            /// nWinH.
            /// </summary>
            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpAdjustPositionAndZoomHandle")]
            internal static extern bool CSharpAdjustPositionAndZoomHandle(int nHandleDirection,
                                                                         int nWinV,
                                                                         int nWinH);

            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpAdjustPositionAndZoomMMHandle")]
            internal static extern bool CSharpAdjustPositionAndZoomMMHandle(int nHandleDirection);

            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpResetPositionAndZoom")]
            internal static extern bool CSharpResetPositionAndZoom();

            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpResetPositionAndZoomMM")]
            internal static extern bool CSharpResetPositionAndZoomMM();

            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpSetNeedRefreshVideoPlayer")]
            internal static extern void CSharpSetNeedRefreshVideoPlayer(bool bNeedRefresh);

            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpFreshSpeakerType")]
            internal static extern void CSharpFreshSpeakerType();

            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpFreshSpeakerList")]
            internal static extern void CSharpFreshSpeakerList();

            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpGetTimeFormatType")]
            internal static extern int CSharpGetTimeFormatType();

            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpLaunchAirPlay")]
            internal static extern void CSharpLaunchAirPlay();

            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpGetPositionAndZoomType")]
            internal static extern int CSharpGetPositionAndZoomType();

            /*
             * System Interface
             */
            [DllImport(Libraries.BixByUtil, EntryPoint = "CSharpBixbyInit")]
            internal static extern void CSharpBixbyInit();

            /// <summary>
            /// This import and CSharpBixbyInit above bind to BixByUtil, a library separate from the
            /// neighbouring MenuUtil entries, so that file must also be loadable when they are
            /// called.
            /// </summary>
            [DllImport(Libraries.BixByUtil, EntryPoint = "CSharpSetMenuVisible")]
            internal static extern void CSharpSetMenuVisible(bool bVisible);

            /// <summary>
            /// Paired with CSharpGetUpdateSlider below; both bind to MenuUtil and exchange a single
            /// bool.
            /// </summary>
            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpSetUpdateSlider")]
            internal static extern void CSharpSetUpdateSlider(bool bUpdateSlider);

            [DllImport(Libraries.MenuUtil, EntryPoint = "CSharpGetUpdateSlider")]
            internal static extern bool CSharpGetUpdateSlider();
        }

    }
}
