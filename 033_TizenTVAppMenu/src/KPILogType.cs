/*
 * Names the usage events the menu logs: main-menu launch, termination and item selection,
 * accessibility shortcut events, and a few specific selections. Members are numbered implicitly
 * from zero in declaration order, so inserting one in the middle shifts every later value. The
 * trailing comment beside each member gives its mixed-case text form.
 */
namespace Tizen.TV.App.Menu
{
    public enum KPILogType
    {
        MENU_MAIN_MENU_ITEM_SELECTED,        // "MENU_Main_Menu_Item_Selected",
        MENU_MAIN_MENU_SWITCH_ITEM_SELECTED, // "MENU_Main_Menu_Switch_Item_Selected",
        MENU_MAIN_MENU_LAUNCHED,             // "MENU_Main_Menu_Launched",
        MENU_MAIN_MENU_TERMINATED,           // "MENU_Main_Menu_Terminated",
        MENU_OTHER_VIEW_ITEM_SELECTED,       // "MENU_Other_View_Item_Selected",
        SQA_HDMI_LEVEL_ITEM_SELECTED,        // "SQA_HDMI_Level_Item_Selected";
        ACCESSIBILITY_SHORTCUT_ITEM_SELECTED,        //"Accessibility_Shortcut_Item_Selected"
        ACCESSIBILITY_SHORTCUT_LAUNCHED,             //"Accessibility_Shortcut_Launched"
        ACCESSIBILITY_SHORTCUT_TERMINATED,           //"Accessibility_Shortcut_Terminated"
        ACCESSIBILITY_SHORTCUT_SWITCH_ITEM_SELECTED, //"Accessibility_Shortcut_Switch_Item_Selected"
        ACCESSIBILITY_SHORTCUT_OTHER_VIEW_ITEM_SELECTED, //"Accessibility_Shortcut_Other_View_Item_Selected"
        MENU_DISPLAY_MODE_PORTRAIT_SCREEN_SELECTED,     //"MENU_Display_Mode_Portrait_Screen_Selected"
        MENU_PICTURE_MODE_INTELLIGENT_MODE_SELECTED,     //"MENU_Picture_Mode_Intelligent_Mode_Selected"
        MENU_SPEAKER_TYPE_SELECTED,     //"MENU_Speaker_Type_Selected"
    }
}
