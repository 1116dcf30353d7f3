/*
 * Builds a vertical list preset: a horizontal root, with REVERSE rearrange and no gap, holding the
 * clipped list and a 3-unit-wide scroll bar column. As in the horizontal preset, the scroll bar is
 * created on the first read of ScrollBar and reused afterwards. HorizontalLayoutEnabled starts
 * false, and the subclass CNScrollViewV02 switches it on.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Vertical List preset 01
    /// </summary>
    internal class CNScrollViewV01 : NListPresetBase
    {
        internal bool HorizontalLayoutEnabled = false;
        public CNScrollViewV01() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            RootLayout = new Layout(LayoutTypes.HORIZONTAL);
            RootLayout.LayoutParam.Rearrange = RearrangeRules.REVERSE;
            RootLayout.LayoutParam.ItemGap = 0;
            AddToElementTree("1", RootLayout, nameof(RootLayout));

            MainRoot = new ComponentBase();
            // Width fits the items while height fills the parent, which mirrors the horizontal
            // preset's sizing.
            MainRoot.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            MainRoot.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            AddToElementTree("1-1", MainRoot, nameof(MainRoot));

            ClipRoot = new ComponentBase() { ClippingMode = ClippingModeType.ClipToBoundingBox };
            AddToElementTree("1-1-1", ClipRoot, nameof(ClipRoot));

            ListArea = new ComponentBase();
            AddToElementTree("1-1-1-1", ListArea, nameof(ListArea));

            // A fixed 3-unit column that spans the full height and is aligned center-end. It holds
            // the 1-unit bar.
            ScrollBarArea = new Layout(LayoutTypes.VERTICAL) { UnitSizeWidth = 3 };
            ScrollBarArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            ScrollBarArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            ScrollBarArea.LayoutParam.Align = Aligns.CENTER_END;
            AddToElementTree("1-2", ScrollBarArea, nameof(ScrollBarArea));
        }

        internal override ScrollBar ScrollBar
        {
            get
            {
                // The null check creates the bar once and keeps repeated reads from adding another
                // bar to ScrollBarArea.
                if (scrollBar == null) 
                {
                    scrollBar = new ScrollBar("C_ScrollBarV_01") { EnablePropagateState= false, UnitSizeWidth = 1 };
                    scrollBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
                    scrollBar.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                    AddToElementTree("1-2-1", scrollBar, nameof(ScrollBar));

                    ScrollBarArea.Add(scrollBar);
                    ScrollBarArea.UpdateLayout();
               }
                return scrollBar;
            }
        }
    }
}
