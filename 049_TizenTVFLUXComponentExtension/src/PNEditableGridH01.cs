/*
 * Builds a horizontal editable grid preset: a vertical root with side padding of 3, stacking the
 * clipped list above a fixed 4-unit bottom strip. Unlike the horizontal scroll view, the strip
 * holds a pagination bar registered under "1-2-1" rather than a scroll bar. ScrollBar is not
 * overridden, so it stays null. Mouse arrows are switched on only when the pointing mode is
 * Friendly.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Horizontal editable grid preset 01
    /// </summary>
    internal class PNEditableGridH01 : NListPresetBase
    {
        public PNEditableGridH01() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            RootLayout = new Layout(LayoutTypes.VERTICAL);
            RootLayout.LayoutParam.ItemGap = 0;
            RootLayout.LayoutParam.Padding.Left = 3;
            RootLayout.LayoutParam.Padding.Right = 3;
            AddToElementTree("1", RootLayout, nameof(RootLayout));

            MainRoot = new ComponentBase();
            MainRoot.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            MainRoot.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            AddToElementTree("1-1", MainRoot, nameof(MainRoot));

            ClipRoot = new ComponentBase() { ClippingMode = ClippingModeType.ClipToBoundingBox };
            AddToElementTree("1-1-1", ClipRoot, nameof(ClipRoot));

            ListArea = new ComponentBase();
            AddToElementTree("1-1-1-1", ListArea, nameof(ListArea));

            // A fixed 4-unit strip that spans the width and is aligned bottom-center. It holds the
            // 2-unit pagination bar.
            ScrollBarArea = new Layout(LayoutTypes.VERTICAL) { UnitSizeHeight = 4 };
            ScrollBarArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            ScrollBarArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            ScrollBarArea.LayoutParam.Align = Aligns.BOTTOM_CENTER;
            AddToElementTree("1-2", ScrollBarArea, nameof(ScrollBarArea));

            this.Pagination = new Pagination("C_Pagination_01") { UnitSizeHeight = 2, 
                TotalStep = 0, CurrentStep = 0};
            this.Pagination.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            AddToElementTree("1-2-1", this.Pagination, nameof(Pagination));

            // The pointing mode is read once at construction, and later changes to it are not
            // picked up here.
            if (Tizen.TV.UIFW.UIConfig.UIConfig.SupportPointingMode == UIConfig.PointingMode.Friendly)
            {
                MouseArrowEnabled = true;
            }
        }
    }
}
