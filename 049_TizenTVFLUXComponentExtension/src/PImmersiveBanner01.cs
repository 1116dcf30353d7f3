/*
 * Builds an immersive banner on an absolute root with two children. The first is the list area
 * itself, with no MainRoot or ClipRoot around it. The second is an overlay holding left, down and
 * right arrows. The overlay starts fully transparent. ItemPresetName returns a fixed preset name
 * and is virtual, so PImmersiveBanner02 can return a different one.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Immersive banner preset
    /// </summary>
    internal class PImmersiveBanner01 : NListPresetBase
    {
        internal Arrow ArrowL = null;
        internal Arrow ArrowR = null;
        internal Arrow ArrowDown = null;
        internal Layout ArrowLayout = null;
        internal Layout ArrowDownLayout = null;

        public PImmersiveBanner01() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            RootLayout = new Layout(LayoutTypes.ABSOLUTE);
            RootLayout.LayoutParam.ItemGap = 1;
            AddToElementTree("1", RootLayout, nameof(RootLayout));

            ListArea = new ComponentBase();
            AddToElementTree("1-1", ListArea, nameof(ListArea));

            // The overlay fills the banner and has a padding of 3 on the left, right and bottom.
            // Each arrow's ItemAlign then sets its own spot: center-start, bottom-center or
            // center-end.
            ArrowLayout = new Layout(LayoutTypes.BETWEEN);
            ArrowLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            ArrowLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            ArrowLayout.LayoutParam.Align = Aligns.CENTER;
            ArrowLayout.LayoutParam.ItemGap = 3;
            ArrowLayout.LayoutParam.Padding.Left = 3;
            ArrowLayout.LayoutParam.Padding.Right = 3;
            ArrowLayout.LayoutParam.Padding.Bottom = 3;

            ArrowLayout.LayoutParam.Rearrange = RearrangeRules.REVERSE;

            // Opacity 0 keeps the overlay in the tree but invisible at construction.
            ArrowLayout.Opacity = 0;
            AddToElementTree("1-2", ArrowLayout, nameof(ArrowLayout));

            // All three arrows use the same icon preset at 6 x 6 units with the pressed state on.
            // They differ only in direction, alignment and key (1-2-1, 1-2-2, 1-2-3).
            ArrowL = new Arrow("I_Icon_Arrow_S") {
                UnitSizeHeight = 6, UnitSizeWidth = 6,
                ArrowDirection = Arrow.ArrowDirections.LEFT,
                PressedStateEnabled = true
            };
            ArrowL.LayoutParam.ItemAlign = Aligns.CENTER_START;
            AddToElementTree("1-2-1", ArrowL, nameof(ArrowL));

            ArrowDown = new Arrow("I_Icon_Arrow_S")
            {
                UnitSizeHeight = 6,
                UnitSizeWidth = 6,
                ArrowDirection = Arrow.ArrowDirections.DOWN,
                PressedStateEnabled = true
            };
            ArrowDown.LayoutParam.ItemAlign = Aligns.BOTTOM_CENTER;
            AddToElementTree("1-2-2", ArrowDown, nameof(ArrowDown));

            ArrowR = new Arrow("I_Icon_Arrow_S") {
                UnitSizeHeight = 6, UnitSizeWidth = 6,
                ArrowDirection = Arrow.ArrowDirections.RIGHT,
                PressedStateEnabled = true
            };
            ArrowR.LayoutParam.ItemAlign = Aligns.CENTER_END;
            AddToElementTree("1-2-3", ArrowR, nameof(ArrowR));
        }
        internal virtual string ItemPresetName { get => "C_ImmersiveBannerItem_01"; }
    }
}
