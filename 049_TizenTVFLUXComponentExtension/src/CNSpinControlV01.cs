/*
 * Builds a vertical spin control on an absolute, centered root with two children. The first is a
 * plate layout (key 1-1) that later receives the highlight. The second is a main column (key 1-2)
 * holding a previous arrow, the clipped list and a next arrow. One factory builds both arrows, and
 * they differ only in rotation. The sizing fields are read while the tree is built, so changing
 * their initial values reshapes the layout. Changing them after construction affects only
 * CreateHighlight, which reads ItemSize when called.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Spin Control preset 01
    /// </summary>
    internal class CNSpinControlV01 : NListPresetBase
    {
        internal Layout UIPlateLayout = null;
        internal Layout MainLayout = null;

        internal TouchableArrow PrevArrow = null;
        internal TouchableArrow NextArrow = null;

        internal UIPlate Highlight = null;

        internal bool TextOpacityEffectEnabled = true;
        internal int VisibleItemCount = 7;
        internal int ArrowUnitSizeHeight = 6;
        /// <summary>
        /// Together with ArrowUnitSizeHeight, this sets each arrow to 6 x 6 units in CreateArrow.
        /// </summary>
        internal int ArrowUnitSizeWidth = 6;
        /// <summary>
        /// Start and End are added to ItemPadding for the main column's side padding. Top and
        /// Bottom are used directly.
        /// </summary>
        internal Extents UnitPadding = new Extents(1, 1, 1, 1);
        /// <summary>
        /// Only Height is read in the shown code, and it gives the highlight its height.
        /// </summary>
        internal UnitSize ItemSize = new UnitSize(31, 7);
        internal int ItemPadding = 3;

        public CNSpinControlV01() : base()
        {
            Initialize();
        }

        /// <summary>
        /// Clears the layout and arrow references before passing on to the base cleanup.
        /// </summary>
        internal override void Destroy()
        {
            UIPlateLayout = null;
            MainLayout = null;

            PrevArrow = null;
            NextArrow = null;
            
            base.Destroy();
        }

        private void Initialize()
        {
            RootLayout = new Layout(LayoutTypes.ABSOLUTE);
            RootLayout.LayoutParam.Align = Aligns.CENTER;
            AddToElementTree("1", RootLayout, nameof(RootLayout));

            UIPlateLayout = new Layout(LayoutTypes.VERTICAL);

            UIPlateLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            UIPlateLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            UIPlateLayout.LayoutParam.Rearrange = RearrangeRules.REVERSE;
            UIPlateLayout.LayoutParam.Align = Aligns.CENTER;
            UIPlateLayout.LayoutParam.ItemGap = 0;
            UIPlateLayout.LayoutParam.Padding.Left = 1;
            UIPlateLayout.LayoutParam.Padding.Right = 1;
            UIPlateLayout.LayoutParam.Padding.Top = 0;
            UIPlateLayout.LayoutParam.Padding.Bottom = 0;
            AddToElementTree("1-1", UIPlateLayout, nameof(UIPlateLayout));

            MainLayout = new Layout(LayoutTypes.VERTICAL);
            MainLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            MainLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            MainLayout.LayoutParam.Rearrange = RearrangeRules.REVERSE;
            MainLayout.LayoutParam.Align = Aligns.CENTER;
            MainLayout.LayoutParam.ItemGap = 2;
            // With the defaults, left and right padding are 1 + 3 = 4, and top and bottom are 1.
            MainLayout.LayoutParam.Padding.Left = UnitPadding.Start + ItemPadding;
            MainLayout.LayoutParam.Padding.Right = UnitPadding.End + ItemPadding;
            MainLayout.LayoutParam.Padding.Top = (int)UnitPadding.Top;
            MainLayout.LayoutParam.Padding.Bottom = (int)UnitPadding.Bottom;
            AddToElementTree("1-2", MainLayout, nameof(MainLayout));

            // Built in key order: previous arrow 1-2-1, list stack 1-2-2 from CreateArrow's
            // neighbour CreateListArea, then next arrow 1-2-3.
            PrevArrow = CreateArrow(90);
            AddToElementTree("1-2-1", PrevArrow, nameof(PrevArrow));

            CreateListArea();

            NextArrow = CreateArrow(270);
            AddToElementTree("1-2-3", NextArrow, nameof(NextArrow));
        }

        /// <summary>
        /// Both arrows share the same animated icon file, size fields and pressed state. Only the
        /// rotation about Z differs: 90 degrees for the previous arrow and 270 for the next.
        /// Setting CurrentFrameIndex to LastFrameIndex starts the icon on its final frame.
        /// </summary>
        private TouchableArrow CreateArrow(float degree)
        {
            TouchableArrow touchableArrow = new TouchableArrow();

            touchableArrow.UnitSizeWidth = ArrowUnitSizeWidth;
            touchableArrow.UnitSizeHeight = ArrowUnitSizeHeight;
            touchableArrow.JsonFilePath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s/i_icon_arrow_s.json");
            touchableArrow.PressedStateEnabled = true;
            touchableArrow.Orientation = new Rotation(new Radian(new Degree(degree)), PositionAxis.Z);
            touchableArrow.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_PlaneItem_On";
            touchableArrow.CurrentFrameIndex = touchableArrow.LastFrameIndex;
            touchableArrow.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            touchableArrow.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;

            return touchableArrow;
        }

        private void CreateListArea()
        {
            MainRoot = new ComponentBase();
            MainRoot.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            // Fills the column width and fits its height to the items, placed between the two
            // arrows.
            MainRoot.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            AddToElementTree("1-2-2", MainRoot, nameof(MainRoot));

            ClipRoot = new ComponentBase() { ClippingMode = ClippingModeType.ClipToBoundingBox };
            AddToElementTree("1-2-2-1", ClipRoot, nameof(ClipRoot));

            ListArea = new ComponentBase();
            AddToElementTree("1-2-2-1-1", ListArea, nameof(ListArea));
        }

        /// <summary>
        /// Create Highlight
        /// </summary>
        internal void CreateHighlight()
        {
            // The highlight is one item tall (ItemSize.Height, 7 by default) and fills the plate's
            // width. It has no shadow and cannot take focus. Each call adds another plate to
            // UIPlateLayout and overwrites Highlight.
            Highlight = new UIPlate("I_UIPlateRoundRect", false);
            Highlight.UnitSizeHeight = ItemSize.Height;
            Highlight.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            Highlight.ShadowEnable = false;
            Highlight.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG220";
            Highlight.Focusable = false;

            UIPlateLayout.Add(Highlight);
            AddToElementTree("1-1-1", Highlight, nameof(Highlight));
            Highlight.UpdateLayout();
        }
    }
}
