/*
 * Shared constants: a log prefix, the element names that presets register and EPGTileCard looks
 * up, and card sizes in layout units.
 */
using System;

namespace Tizen.TV.Service.ViewPlugin
{
    public static class Const
    {
        public static readonly String LOG_TAG = "[coba-epg-plugin] ";
        /// <summary>
        /// Presets register elements under these names and EPGTileCard fetches them by the same
        /// names, so renaming on one side only leaves the card field null.
        /// </summary>
        public static readonly String ELEMENT_MAIN_TEXT = "maintext";
        public static readonly String ELEMENT_MAIN_IMAGE = "mainimage";
        public static readonly String ELEMENT_ICON_IMAGE = "iconimage";
        public static readonly int EPG_LAUNCHER_ONLY_CARD_WIDTH = 28;
        public static readonly int EPG_LAUNCHER_ONLY_CARD_HEIGHT = 23;
        public static readonly int EPG_LAUNCHER_CARD_WIDTH = 28;
        public static readonly int EPG_LAUNCHER_CARD_HEIGHT = 14;
        public static readonly int EPG_GENRE_CARD_WIDTH = 38;
        public static readonly int EPG_GENRE_CARD_HEIGHT = 14;
    }
}
