/*
 * Carries the settings for one popup, with auto-hide on and a width of 65 by default; the hot-key
 * variant adds a menu id.
 */
using System.Collections.Generic;

namespace Tizen.TV.App.Menu
{
    internal class PopupAttributes
    {
        public string Title { get; set; }
        public string Contents { get; set; }
        public PopupType type { get; set; }
        public uint autoHideTime { get; set; }
        public bool fullScreenPopup { get; set; }
        public bool enableAutoHide { get; set; } = true;
        /// <summary>
        /// Toast popups cap their width at Width minus 2, so 65 gives 63.
        /// </summary>
        public int Width { get; set; } = 65;
        public List<Button> ListButtons { get; set; }
        public Dictionary<PopupHandlerType, ButtonSelectHandler> ListHandlers { get; set; }

        public int FocusButtonIndex { get; set; }
    }

    internal class HotKeyPopupAttributes : PopupAttributes
    {
        public string menuID { get; set; }
    }
}
