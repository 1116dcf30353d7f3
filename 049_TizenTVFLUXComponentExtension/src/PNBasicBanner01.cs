/*
 * Builds a basic banner preset on a vertical root with a gap of 1. The root stacks the clipped
 * list, an ad-mark strip holding a text box, and a pagination bar. The ad-mark strip is kept only
 * in a local and registered under the literal name "ADMarkArea", so no field refers to it. The
 * pagination starts with zero steps, and its step values are set from outside this class.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal class PNBasicBanner01 : NListPresetBase
    {
        internal TextBox ADText = null;

        public PNBasicBanner01() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            RootLayout = new Layout(LayoutTypes.VERTICAL);
            RootLayout.LayoutParam.ItemGap = 1;
            AddToElementTree("1", RootLayout, nameof(RootLayout));

            MainRoot = new ComponentBase();
            MainRoot.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            MainRoot.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            AddToElementTree("1-1", MainRoot, nameof(MainRoot));

            ClipRoot = new ComponentBase() { ClippingMode = ClippingModeType.ClipToBoundingBox };
            AddToElementTree("1-1-1", ClipRoot, nameof(ClipRoot));

            ListArea = new ComponentBase();
            AddToElementTree("1-1-1-1", ListArea, nameof(ListArea));

            // A 4-unit strip that spans the width, sized to match the 4-unit-high text inside it.
            var adMarkArea = new ComponentBase { UnitSizeHeight = 4 };
            adMarkArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            AddToElementTree("1-2", adMarkArea, "ADMarkArea");

            // Single-line text right-aligned and vertically centered, with a width of 1 unit. The
            // height policy is then set to natural size.
            ADText = new TextBox("C_TextBoxSingleLine_01") { UnitSizeHeight = 4, UnitSizeWidth = 1,
                Text = "ADText", PointSize = Constant.T20, 
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.End,
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 3
            };
            ADText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE; 
            ADText.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
            AddToElementTree("1-2-1", ADText, nameof(ADText));

            // Pagination is 2 units high, fills the width, and starts with TotalStep and
            // CurrentStep at 0.
            this.Pagination = new Pagination("C_Pagination_01") { UnitSizeHeight = 2, 
                TotalStep = 0, CurrentStep = 0};
            this.Pagination.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            AddToElementTree("1-3", this.Pagination, nameof(Pagination));
        }
    }
}
