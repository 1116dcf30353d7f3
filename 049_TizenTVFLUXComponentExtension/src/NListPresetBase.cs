/*
 * Holds the element references that the list-based presets share, which each subclass fills while
 * building its own tree, along with a default title style. ScrollBar is a get-only virtual
 * auto-property that is never assigned here. It stays null unless a subclass overrides it, as the
 * scroll view presets do by creating scrollBar on first read.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// NListPreset base class
    /// </summary>
    internal class NListPresetBase : PresetBase
    {
        internal Layout RootLayout = null;
        internal ComponentBase MainRoot = null;
        internal ComponentBase ClipRoot = null;
        internal ComponentBase ListArea = null;

        internal ScrollShadow ScrollShadow1 = null;
        internal ScrollShadow ScrollShadow2 = null;
        internal Layout ScrollBarArea = null;

        internal Pagination Pagination = null;
        protected ScrollBar scrollBar = null;
        internal bool MouseArrowEnabled = false;

        internal NListPresetBase()
        {
        }

        /// <summary>
        /// ScrollBar
        /// </summary>
        internal virtual ScrollBar ScrollBar
        {
            get;
        }

        /// <summary>
        /// Gives a group title begin-aligned, vertically centered text at a fixed height of 6 units
        /// with a set weight and color chip. The method is virtual, so a preset can restyle its
        /// titles.
        /// </summary>
        internal virtual void InitializeGroupTitle(TextBox title) 
        {
            title.PointSize = Constant.T28;
            title.TextWeight = "QuavilorOneUI_500";
            title.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin;
            title.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
            title.OverflowOption = 1;
            title.UnitSizeHeight = 6;
            title.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
        }
    }
}
