/*
 * Collects shared layout numbers for the on-screen display, grouped by screen area: header,
 * footer, browser grid, popups, music list, game items, art and DMR players, and ARK, plus art
 * memory and flash thresholds in megabytes. PERCENT is a compile-time const. Most other fields are
 * static readonly values fixed when the class is first used. Multi_SCREEN_W and Multi_SCREEN_H
 * stay writable. Several values are derived from earlier fields, so their declaration order
 * matters.
 */
namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Being static, the class cannot be instantiated, and every reader sees the same values.
    /// </summary>
    public static class MCOSDDefines
    {
        /// <summary>The full scale of a percentage bar.</summary>
        public const int PERCENT = 100;

        /// <summary>
        /// Not readonly: both start at 0 and hold whatever size was last assigned, shared across
        /// the whole process.
        /// </summary>
        public static int Multi_SCREEN_W;
        public static int Multi_SCREEN_H;
        /// <summary>
        /// The divisor for DMR_THUMB_BG_WIDTH. Static readonly initializers run in textual order,
        /// so this must stay above that field; if it moved below, the division would see 0 and the
        /// type initializer would throw.
        /// </summary>
        public static readonly int SCALE_RATIO = 8;

        //Header
        public static readonly int HEADER_HEIGHT = 25;
        public static readonly int HEADER_COMPONENT_AREA_H = 11;

        public static readonly int HEADER_PROGRESSBAR_AREA_W = 45;

        //Footer
        public static readonly int FOOT_HEIGHT = 13;
        public static readonly int FOOT_MAX_WIDTH = 240;
        public static readonly int FOOT_INFOR_AREA_WIDTH = 99;
        public static readonly int FOOT_BUTTON_BG_WIDTH = 115;
        public static readonly int FOOT_VARIABLE_MIN_WIDTH = 39;
        public static readonly int FOOT_VARIABLE_MAX_WIDTH = 78;
        public static readonly int FOOT_TITLE_TEXT_HEIGHT = 6;
        public static readonly int FOOT_INFO_TEXT_HEIGHT = 5;
        public static readonly int FOOT_BUTTON_HEIGHT = 9;
        public static readonly int FOOT_BUTTON_WIDTH = 37;

        //Browser
        public static readonly int BROWSER_THUMB_SIZE = 218;
        /// <summary>
        /// These are independent literals with no relation enforced between them.
        /// BROWSER_THUMBNAIL_POS_Y and BROWSER_FOLDERIMGL_POS_Y are the only negative values in the
        /// class.
        /// </summary>
        public static readonly int BROWSER_ITEM_WIDTH = 29;
        public static readonly int BROWSER_ITEM_HEIGHT = 36;
        public static readonly int BROWSER_THUMBNAIL_WIDTH = 9;
        public static readonly int BROWSER_THUMBNAIL_HEIGHT = 6;
        public static readonly int BROWSER_THUMBNAIL_POS_Y = -3;
        public static readonly int BROWSER_MAINIMG_SIZE = 10;
        public static readonly int BROWSER_FOLDERIMG_SIZE = 11;
        public static readonly int BROWSER_FOLDERIMGL_POS_Y = -4;
        public static readonly int BROWSER_OPT_ITEM_HEIGHT = 10;
        public static readonly int COMPONENT_PADDING = 10;
        public static readonly int DIM_PADDING_X = 12;
        public static readonly int DIM_PADDING_Y = 4;
        public static readonly int GRID_RECORD_LAYOUT_HEIGHT = 8;
        public static readonly int GRID_RECORD_MAINTEXT_HEIGHT = 5;
        public static readonly int GRID_RECORD_MAINIMAGE_WIDTH = 3;
        public static readonly int GRID_RECORD_MAINIMAGE_HEIGHT = 3;

        // Popup
        public static readonly int POPUP_BASIC_RIGHT_W = 121;
        public static readonly int POPUP_BASIC_RIGHT_H = 94;
        public static readonly int POPUP_LARGE_RIGHT_W = 161;
        public static readonly int POPUP_LARGE_RIGHT_H = 97;
        public static readonly int POPUP_BASIC_BOTTOM_W = 121;
        public static readonly int POPUP_BASIC_BOTTOM_H = 101;
        public static readonly int POPUP_BASIC_BOTTOM_COMMON_H = 55;

        public static readonly int POPUP_RIGHT_CUSTOM_H = 49;
        public static readonly int POPUP_RIGHT_CUSTOM_PADDING = 3;

        /// <summary>
        /// Equals POPUP_RIGHT_CUSTOM_H at 49, but the two are separate fields, so changing one
        /// leaves the other unchanged.
        /// </summary>
        public static readonly int POPUP_RIGHT_LIST_WIDTH = 69;
        public static readonly int POPUP_RIGHT_LIST_HEIGHT = 49;
        public static readonly int POPUP_RIGHT_ITEM_HEIGHT = 10;

        public static readonly int POPUP_SEND_PRO_BAR_HEIGHT = 11;
        public static readonly int POPUP_SEND_PRO_BAR_HEIGHT_ART = 10;
        public static readonly int POPUP_SEND_PRO_BG_SIZE_X = 119;
        public static readonly int POPUP_SEND_PRO_BG_SIZE_Y = 66;
        public static readonly int POPUP_SEND_PRO_BG_SIZE_2Y = 56;
        public static readonly int POPUP_DEL_PRO_HEIGHT = 11;

        public static readonly int POPUP_INFOR_W = 119;
        public static readonly int POPUP_INFOR_H = 72;
        public static readonly int POPUP_TITLE_BTN_DEFAULT_HEIGHT = 28;
        public static readonly int POPUP_ITEM_HEIGHT = 7;
        public static readonly int POPUP_TITLE_WIDTH = 35;
        public static readonly int POPUP_COLON_WIDTH = 6;
        public static readonly int POPUP_CONTENT_WIDTH = 68;
        public static readonly int POPUP_SYNOPSIS_HEIGHT = 28;
        public static readonly int POPUP_INSTALL_APK_BG_HEIGHT = 56;
        public static readonly int POPUP_INSTALL_APK_CUSTOM_HEIGHT = 30;

        // Musiclist
        public static readonly int MUSICLIST_BG_WIDTH = 99;
        public static readonly int MUSICLIST_BG_HEIGHT = 135;
        public static readonly int MUSICLIST_BG_PADDING = 5;

        // Game
        public static readonly int ITEMLOADING_WIDTH = 3;
        public static readonly int ITEMLOADING_HEIGHT = 3;
        public static readonly int ITEM_HEIGHT = 10;

        // Art
        public static readonly int IMAGELAYOUT_TOP = 20;
        public static readonly int TOOLTIP_WIDTH = 10;
        public static readonly int TOOLTIP_HEIGHT = 10;
        public static readonly int THUMB_WIDTH = 52;
        public static readonly int THUMB_HEIGHT = 52;
        public static readonly int PLAYBG_HEIGHT = 28;

        public static readonly int THUMB_BG_HEIGHT = 107;
        /// <summary>
        /// Derived as 52 + 20 = 72. THUMB_HEIGHT and IMAGELAYOUT_TOP are initialized earlier in
        /// textual order. Moving either below this line would make it read 0 here, giving 20 or 52
        /// instead.
        /// </summary>
        public static readonly int IMAGELAYOUT_HEIGHT = (THUMB_HEIGHT + IMAGELAYOUT_TOP);
        public static readonly int BTN_WIDTH = 9;
        public static readonly int BTN_HEIGHT = 9;
        public static readonly int PRGAREA_HEIGHT = 11;
        public static readonly int BTNAREA_HEIGHT = 17;
        public static readonly int LEFTBTNAREA_WIDTH = 29;
        public static readonly int SLIDERTEXT_WIDTH = 17;
        public static readonly int SLIDER_LONGTEXT_WIDTH = 18;
        public static readonly int SLIDERICON_WIDTH = 4;
        public static readonly int TEXTLAYOUT_ITEMGAP = 1;
        public static readonly int TEXTLAYOUT_TOP = 4;
        public static readonly int TITLE_WEIGHT = 9;
        public static readonly int ARTIST_WEIGHT = 6;
        public static readonly int BOTTOM_PADDING_WEIGHT = 15;

        public static readonly int TITLE_MULTILINE_WEIGHT = 18;
        public static readonly int BOTTOMPADDING_MULTILINE_WEIGHT = 6;
        public static readonly int TITLE_MAX_HEIGHT = 18;
        /// <summary>
        /// Sums the stack as 4 + 9 + 6 + 15 + 1 = 35. The multiline weights above are not part of
        /// this sum, so changing TITLE_MULTILINE_WEIGHT or BOTTOMPADDING_MULTILINE_WEIGHT leaves it
        /// at 35.
        /// </summary>
        public static readonly int TEXTLAYOUT_HEIGHT = (TEXTLAYOUT_TOP + TITLE_WEIGHT + ARTIST_WEIGHT + BOTTOM_PADDING_WEIGHT + TEXTLAYOUT_ITEMGAP);

        // DMR
        public static readonly int DMR_THUMB_BG_WIDTH = 1920 / SCALE_RATIO;
        public static readonly int DMR_BTN_WIDTH = 9;
        public static readonly int DMR_BTN_HEIGHT = 9;

        // ART
        public static readonly int ART_8_FLASH_SIZE = 8; // MB
        /// <summary>
        /// These limits are ulong while ART_8_FLASH_SIZE is int. C# has no implicit conversion
        /// between an int variable and ulong, so comparing or combining them needs an explicit
        /// cast.
        /// </summary>
        public static readonly ulong ART_MAX_8_STORY_MEM = 500; // MB
        public static readonly ulong ART_MAX_16_STORY_MEM = 6144; // MB
        public static readonly ulong ART_MAX_SYSTEM_AVAIL_MEM = 200; // MB

        // ARK
        public static readonly int ARK_BG_WIDTH = 66;
        public static readonly int ARK_BG_HEIGHT = 29;
        public static readonly int ARK_IMAGE_BG_HEIGHT = 20;
        public static readonly int ARK_IMAGE_HEIGHT = 18;
        public static readonly int ARK_IMAGE_BG_PADING_TOP = 1;
        public static readonly int ARK_IMAGE_BG_PADING_LEFT = 23;
        public static readonly int ARK_TEXT_WIDTH = 60;
        public static readonly int ARK_TEXT_HEIGHT = 5;
        public static readonly int ARK_TEXT_PADING_BOTTOM = 3;
        public static readonly int ART_GALLERY_NUM = 30;
    }
}
