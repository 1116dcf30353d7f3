/*
 * Builds a horizontal list preset: a vertical root stacking the clipped list above a 2-unit scroll
 * bar strip. The scroll bar is not built at construction. The first read of ScrollBar creates it,
 * adds it to ScrollBarArea and relays the strip out. Later reads return the same instance, which
 * is held in the inherited scrollBar field. Mouse arrows are switched on only when the pointing
 * mode is Friendly.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Horizontal List preset 01
    /// </summary>
    internal class CNScrollViewH01 : NListPresetBase
    {
        public CNScrollViewH01() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            RootLayout = new Layout(LayoutTypes.VERTICAL);
            RootLayout.LayoutParam.ItemGap = 0;
            AddToElementTree("1", RootLayout, nameof(RootLayout));

            MainRoot = new ComponentBase();
            MainRoot.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            // Full parent width, with height fitted to the items, so the list's height follows its
            // content.
            MainRoot.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            AddToElementTree("1-1", MainRoot, nameof(MainRoot));

            ClipRoot = new ComponentBase() { ClippingMode = ClippingModeType.ClipToBoundingBox };
            AddToElementTree("1-1-1", ClipRoot, nameof(ClipRoot));

            ListArea = new ComponentBase();
            AddToElementTree("1-1-1-1", ListArea, nameof(ListArea));

            // A fixed 2-unit strip that spans the width and is aligned bottom-center. It holds the
            // 1-unit scroll bar once created.
            ScrollBarArea = new Layout(LayoutTypes.VERTICAL) { UnitSizeHeight = 2 };
            ScrollBarArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            ScrollBarArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            ScrollBarArea.LayoutParam.Align = Aligns.BOTTOM_CENTER;
            AddToElementTree("1-2", ScrollBarArea, nameof(ScrollBarArea));

            // The pointing mode is read once here. A later change to it does not update
            // MouseArrowEnabled.
            if (Tizen.TV.UIFW.UIConfig.UIConfig.SupportPointingMode == UIConfig.PointingMode.Friendly)
            {
                MouseArrowEnabled = true;
            }
        }

        internal override ScrollBar ScrollBar
        {
            get
            {
                // The null check creates the bar only on first access and keeps repeated reads
                // from adding a second bar to the strip.
                if (scrollBar == null) 
                {
                    scrollBar = new ScrollBar("C_ScrollBarH_01")
                    { 
                        EnablePropagateState = false, UnitSizeHeight = 1 
                    };
                    scrollBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                    scrollBar.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
                    AddToElementTree("1-2-1", scrollBar, nameof(ScrollBar));

                    ScrollBarArea.Add(scrollBar);
                    // Relays out the strip now that it has gained its child.
                    ScrollBarArea.UpdateLayout();
               }
                return scrollBar;
            }
        }
    }
}
