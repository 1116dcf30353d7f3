/*
 * PolicyManager is a single shared object that chooses an ILayoutPolicy for each Spec from its
 * LayoutType. ApplyPolicy runs that policy's Measure step and then its Layout step. The
 * MeasureLayoutWidth and MeasureLayoutHeight family works out sizes for Wrap-sized Specs by
 * recursion: Wrap children are measured first, so the parent's sum or maximum uses their new
 * sizes, and hidden children are skipped. FlexH adds up child widths and takes the largest height,
 * FlexV does the reverse, and Frame takes the largest child on both axes. The object also keeps
 * settings shared across layouts, such as the cached screen size and column count, and ApplyRTL
 * mirrors child X values, which BoxLayoutPolicy calls after placing children.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Interop;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// PolicyManager decide layout method of Child Spec according to LayoutType of Parent Spec.
    /// According to the LayoutType, specific coordinates and size to Child Spec are allocated.
    /// </summary>
    /// <remarks>
    /// To create single instance, we use singleton pattern for the PolicyManager class.
    /// </remarks>
    internal class PolicyManager
    {
        /// <summary>
        /// Single instance object
        /// </summary>
        private static PolicyManager instance;
        private UnitSize uiAreaUnitsize = new UnitSize(0,0);
        private Vector2 margin = new Vector2(0, 0);
        private int columnCount = 0;
        /// <summary>
        /// Stays null until ScreenSize is first read, and from then on holds the size read at that
        /// moment.
        /// </summary>
        private Size2D screenSize = null;

        /// <summary>
        /// Method that singleton object of this class is created and returned
        /// </summary>
        internal static PolicyManager Instance
        {
            get
            {
                // Created on the first read of Instance, and every later read returns that same
                // object.
                if (instance == null)
                {
                    instance = new PolicyManager();
                }
                return instance;
            }
        }

        internal UnitSize UIAreaUnitSize
        {
            get
            {
                return uiAreaUnitsize;
            }
            set
            {
                uiAreaUnitsize = value;
            }
        }

        internal Size2D ScreenSize
        {
            get
            {
                // WindowUtil is asked only once, so later reads return the same Size2D even if the
                // screen size changes afterwards.
                if(screenSize == null)
                {
                    WindowUtil.GetScreenSize(out int width, out int hight);
                    screenSize = new Size2D(width, hight);
                }
                return screenSize;
            }
        }

        internal Vector2 Margin
        {
            get
            {
                // The setter may store null, and this check turns it back into a zero vector, so
                // readers of Margin always get a Vector2.
                if(margin == null)
                {
                    margin = new Vector2(0, 0);
                }
                return margin;
            }
            set
            {
                margin = value;
            }
        }

        internal int ColumnCount
        {
            get
            {
                Tizen.NUI.Size2D windowSize = Tizen.NUI.Window.Instance.Size;
                // The value is computed only while columnCount is 0 and the window has a size, and
                // after that it is kept. Setting ColumnCount to 0 makes the next read compute it
                // again.
                if (columnCount == 0 && null != windowSize)
                {
                    int margin = 1;
                    int itemWidth = 4;
                    int sideMargin = 60;
                    // The float product is cut down to an int. For example, with FloatPPU 2 the
                    // result is (4 + 1) * 2 * 2 = 20.
                    int averageColumnWidth = (int)((itemWidth + margin)
                            * DisplayMetrics.Instance.FloatPPU * 2);

                    // Width left after both side margins, plus one margin unit. For example, with
                    // window width 1920, ScaleFactor 1 and FloatPPU 2, this is 1920 - 120 + 2 =
                    // 1802.
                    int remainWindowSizeforColumn = (int)(
                            windowSize.Width
                            - sideMargin * 2 * DisplayMetrics.Instance.ScaleFactor
                            + margin * DisplayMetrics.Instance.FloatPPU
                            );
                    // Integer division drops the remainder and the result is doubled, so the count
                    // is always even. With the numbers above, 1802 / 20 = 90, which gives 180
                    // columns.
                    columnCount = 2 * (remainWindowSizeforColumn / averageColumnWidth);
                }
                return columnCount;
            }
            set
            {
                columnCount = value;
            }
        }

        /// <summary>
        /// The constant value representing a null or undefined in the running logic
        /// </summary>
        internal readonly int INVALID_VALUE = -999999;
        internal readonly int MAXIMUM_VALUE = 99999;
        internal readonly int MINIMUM_VALUE = 0;
        internal readonly int BASE_OFFSET = 80;
        /// <summary>
        /// Maximum value of view size 
        /// </summary>
        internal readonly int MAX_SIZE = 999999;
        /// <summary>
        /// Minimum value of view size 
        /// </summary>
        internal readonly int MIN_SIZE = 0;
        internal readonly int PRIORITY_MIN_VALUE = 1;
        internal readonly int PRIORITY_MAX_VALUE = 10;

        /// <summary>
        /// A lazy-initialized instance for LinearLayoutPolicy class
        /// </summary>
        private readonly global::System.Lazy<LinearLayoutPolicy> _linearLayout = new global::System.Lazy<LinearLayoutPolicy>();
        /// <summary>
        /// A lazy-initialized instance for FrameLayoutPolicy class
        /// </summary>
        private readonly global::System.Lazy<FrameLayoutPolicy> _frameLayout = new global::System.Lazy<FrameLayoutPolicy>();
        /// <summary>
        /// A lazy-initialized instance for BoxLayoutPolicy class
        /// </summary>
        private readonly global::System.Lazy<BoxLayoutPolicy> _boxLayout = new global::System.Lazy<BoxLayoutPolicy>();
        /// <summary>
        /// A lazy-initialized instance for FlexLayoutPolicy class
        /// </summary>
        private readonly global::System.Lazy<FlexLayoutPolicy> _flexLayout = new global::System.Lazy<FlexLayoutPolicy>();
        /// <summary>
        /// A lazy-initialized instance for TableLayoutPolicy class
        /// </summary>
        private readonly global::System.Lazy<TableLayoutPolicy> _tableLayout = new global::System.Lazy<TableLayoutPolicy>();

        internal float Version { get; set; } = 1.0f;

        internal bool IsChangingSize { get; set; } = false;

        internal bool IsChangingScaleFactor { get; set; } = false;

        private PolicyManager()
        {

        }

        /// <summary>
        /// Measure runs before Layout so that the placement step sees the sizes just worked out.
        /// Both steps use GetPolicy, so a LayoutType with no policy makes both do nothing.
        /// </summary>
        internal void ApplyPolicy(Spec spec)
        {
            UpdateItemMeasure(spec);
            UpdateItemLayout(spec);
        }

        /// <summary>
        /// Using the setLayoutPolicy, the layout policy of the Spec of the argument is determined according to LayoutType,
        /// By confirming the layout policy, update the final layout of Spec
        /// </summary>
        /// <param name="spec">Specification Object</param>
        internal void UpdateItemLayout(Spec spec)
        {
            ILayoutPolicy g = GetPolicy(spec);
            // A null policy, returned for a LayoutType with no mapping, means the Spec is left as
            // it is. BoxLayoutPolicy calls this for each child, so layout goes down the tree one
            // level at a time.
            g?.Layout(spec);
        }

        /// <summary>
        /// Using the setLayoutPolicy, the layout policy of the Spec of the argument is determined according to LayoutType,
        /// By confirming the layout policy, size calculation process is performed.
        /// </summary>
        /// <param name="spec">Specification Object</param>
        internal void UpdateItemMeasure(Spec spec)
        {
            ILayoutPolicy g = GetPolicy(spec);
            g?.Measure(spec);
        }

        /// <summary>
        /// A Spec with no children, set to Wrap, gets its minimum width clamped at zero, so a leaf
        /// with no MinWidth becomes 0 wide. A Spec with children is measured only for FlexH, FlexV
        /// and Frame; other layout types keep their current W.
        /// </summary>
        internal void MeasureLayoutWidth(Spec spec)
        {
            if(spec.children.Count <= 0)
            {
                if(spec.WidthResizePolicy == ResizePolicyTypes.Wrap)
                {
                    spec.W = spec.GetMinWidth();
                }
            }
            else
            {
                LayoutTypes type = spec.LayoutType;
                if (type == LayoutTypes.FlexH)
                {
                    MeasureLayoutWidthForFlexH(spec);
                }
                else if (type == LayoutTypes.FlexV)
                {
                    MeasureLayoutWidthForFlexV(spec);
                }
                else if (type == LayoutTypes.Frame)
                {
                    MeasureLayoutWidthForFrame(spec);
                }
            }
        }

        /// <summary>
        /// Same cases as MeasureLayoutWidth, applied to the vertical axis and H.
        /// </summary>
        internal void MeasureLayoutHeight(Spec spec)
        {
            if (spec.children.Count <= 0)
            {
                if (spec.HeightResizePolicy == ResizePolicyTypes.Wrap)
                {
                    spec.H = spec.GetMinHeight();
                }
            }
            else
            {
                LayoutTypes type = spec.LayoutType;
                if (type == LayoutTypes.FlexH)
                {
                    MeasureLayoutHeightForFlexH(spec);
                }
                else if (type == LayoutTypes.FlexV)
                {
                    MeasureLayoutHeightForFlexV(spec);
                }
                else if (type == LayoutTypes.Frame)
                {
                    MeasureLayoutHeightForFrame(spec);
                }
            }
        }

        /// <summary>
        /// Children are measured and added up even when this Spec is not Wrap, so its Wrap children
        /// still get their sizes. Only the final assignment to spec.W depends on this Spec being
        /// Wrap.
        /// </summary>
        internal void MeasureLayoutWidthForFlexH(Spec spec)
        {
            int sumWidth = 0;
            int itemCount = 0;

            foreach (Spec child in spec.children)
            {
                if (!child.Visibility) continue;
                itemCount++;

                if (child.WidthResizePolicy == ResizePolicyTypes.Wrap)
                {
                    MeasureLayoutWidth(child);
                }

                sumWidth += child.W;
            }

            if (spec.WidthResizePolicy != ResizePolicyTypes.Wrap)
                return;


            int layoutLeftPadding = spec.GetLayoutLeftPadding();
            int layoutRightPadding = spec.GetLayoutRightPadding();
            int itemGap = spec.ItemGap;

            //Gap between item
            sumWidth += layoutLeftPadding + layoutRightPadding + (itemCount - 1) * itemGap;
            // For example, visible children 100, 50 and 30 wide, padding 10 and 20, and gap 5 give
            // 180 + 30 + 2 * 5 = 220. If every child is hidden, itemCount is 0 and one gap is
            // taken off: 30 - 5 = 25.
            spec.W = sumWidth;
        }

        /// <summary>
        /// Children are stacked, so the width is the widest visible child plus the left and right
        /// padding, with no gaps.
        /// </summary>
        private void MeasureLayoutWidthForFlexV(Spec spec)
        {
            int maxWidth = 0;

            foreach (Spec child in spec.children)
            {

                if (!child.Visibility) continue;

                if (child.WidthResizePolicy == ResizePolicyTypes.Wrap)
                {
                    MeasureLayoutWidth(child);
                }

                maxWidth = global::System.Math.Max(maxWidth, child.W);
            }


            if (spec.WidthResizePolicy != ResizePolicyTypes.Wrap)
                return;


            //Become same with parent.
            int layoutLeftPadding = spec.GetLayoutLeftPadding();
            int layoutRightPadding = spec.GetLayoutRightPadding();

            spec.W = maxWidth + layoutLeftPadding + layoutRightPadding;
        }

        /// <summary>
        /// Unlike the Flex cases, padding is not added: the frame's width is exactly the widest
        /// visible child.
        /// </summary>
        private void MeasureLayoutWidthForFrame(Spec spec)
        {
            int maxWidth = 0;
            foreach (Spec child in spec.children)
            {
                if (!child.Visibility)
                    continue;

                if (child.WidthResizePolicy == ResizePolicyTypes.Wrap)
                {
                    MeasureLayoutWidth(child);
                }

                maxWidth = global::System.Math.Max(maxWidth, child.W);
            }

            if (spec.WidthResizePolicy != ResizePolicyTypes.Wrap)
                return;

            spec.W = maxWidth;
        }

        private void MeasureLayoutHeightForFlexH(Spec spec)
        {
            int maxHeight = 0;

            // When Calculated is set, the height is kept and none of the children are measured
            // either.
            if (spec.Calculated == true) return;

            foreach (Spec child in spec.children)
            {
                if (!child.Visibility)
                    continue;

                if (child.HeightResizePolicy == ResizePolicyTypes.Wrap)
                {
                    MeasureLayoutHeight(child);
                }

                maxHeight = global::System.Math.Max(maxHeight, child.H);
            }


            if (spec.HeightResizePolicy != ResizePolicyTypes.Wrap)
                return;

            //Become same with parent.
            int layoutTopPadding = spec.GetLayoutTopPadding();
            int layoutBottomPadding = spec.GetLayoutBottomPadding();

            spec.H = maxHeight + layoutTopPadding + layoutBottomPadding;
        }

        private void MeasureLayoutHeightForFlexV(Spec spec)
        {
            int sumHeight = 0;
            int itemCount = 0;

            foreach (Spec child in spec.children)
            {

                if (!child.Visibility)
                    continue;

                itemCount++;

                if (child.HeightResizePolicy == ResizePolicyTypes.Wrap)
                {
                    MeasureLayoutHeight(child);
                }

                // A child with a height delegate whose width follows the parent (MatchParent or
                // Shared) gets its height from the delegate. This replaces any Wrap height
                // computed just above.
                if (child.MeasureHeightDelegate != null)
                {
                    bool isSharedWidth = child.WidthResizePolicy == ResizePolicyTypes.MatchParent
                                         || child.WidthResizePolicy == ResizePolicyTypes.Shared;

                    if (isSharedWidth)
                    {
                        // The width passed is the parent's inner width, clamped to the child's
                        // limits. It uses the raw Padding values, not the zero-clamped ones. For
                        // example, W 500, padding 20 and 20, and child MaxWidth 400 give 460,
                        // which is clamped to 400.
                        int measuredHeight
                            = child.MeasureHeightDelegate(
                                GetItemValidWidth(child, spec.W - spec.Padding.Left - spec.Padding.Right)
                            );
                        child.H = measuredHeight;
                    }

                }

                sumHeight += child.H;
            }

            if (spec.HeightResizePolicy != ResizePolicyTypes.Wrap)
                return;


            int layoutTopPadding = spec.GetLayoutTopPadding();
            int layoutBottomPadding = spec.GetLayoutBottomPadding();
            int itemGap = spec.ItemGap;

            //Gap between item
            sumHeight += layoutTopPadding + layoutBottomPadding + (itemCount - 1) * itemGap;
            // Unlike the FlexH width, the summed height is also clamped to the Spec's own
            // MinHeight and MaxHeight.
            spec.H = GetItemValidHeight(spec, sumHeight);
        }

        /// <summary>
        /// Limits that are 0 or less are ignored. MaxWidth is checked only when MinWidth did not
        /// apply. For example, 500 with MaxWidth 400 gives 400, and 100 with MinWidth 150 gives
        /// 150.
        /// </summary>
        private int GetItemValidWidth(Spec spec, int possibleWidth)
        {
            int itemValidWidth = possibleWidth;
            if (spec.MinWidth > 0 && spec.MinWidth > itemValidWidth)
            {
                itemValidWidth = spec.MinWidth;
            }
            else if (spec.MaxWidth > 0 && spec.MaxWidth < itemValidWidth)
            {
                itemValidWidth = spec.MaxWidth;
            }

            return itemValidWidth;
        }

        /// <summary>
        /// Same rule as GetItemValidWidth: a positive MinHeight raises the value first, and
        /// otherwise a positive MaxHeight lowers it.
        /// </summary>
        private int GetItemValidHeight(Spec spec, int possibleHeight)
        {
            int itemValidHeight = possibleHeight;
            if (spec.MinHeight > 0 && spec.MinHeight > itemValidHeight)
            {
                itemValidHeight = spec.MinHeight;
            }
            else if (spec.MaxHeight > 0 && spec.MaxHeight < itemValidHeight)
            {
                itemValidHeight = spec.MaxHeight;
            }

            return itemValidHeight;
        }

        /// <summary>
        /// As with the frame width, padding is not added: the height is exactly the tallest visible
        /// child.
        /// </summary>
        private void MeasureLayoutHeightForFrame(Spec spec)
        {
            int maxHeight = 0;

            foreach (Spec child in spec.children)
            {
                if (!child.Visibility)
                    continue;

                if (child.HeightResizePolicy == ResizePolicyTypes.Wrap)
                {
                    MeasureLayoutHeight(child);
                }

                maxHeight = global::System.Math.Max(maxHeight, child.H);
            }


            if (spec.HeightResizePolicy != ResizePolicyTypes.Wrap)
                return;

            spec.H = maxHeight;
        }

        /// <summary>
        /// Right-To-Left apply to Spec including X value.
        /// </summary>
        /// <param name="spec">Spec object</param>
        internal static void ApplyRTL(Spec spec)
        {
            // Only direct children are moved, and only along X. For example, a child at X 10, 100
            // wide, in a 500-wide parent goes to 500 - 100 - 10 = 390. The mapping undoes itself,
            // so applying it twice restores the first X values.
            if (!spec.EnableRTL) return;

            int specWidth = spec.W;
            foreach (Spec child in spec.children)
            {
                child.X = specWidth - child.W - child.X;
            }
        }

        /// <summary>
        /// Match the ILayoutPolicy object with respect to LayoutType of Spec 
        /// Implementation of various layout policies along with LayoutType.
        /// </summary>
        /// <param name="spec">specification object of Target Spec that can be got LayoutType</param>
        /// <returns>ILayoutPolicy object</returns>
        private ILayoutPolicy GetPolicy(Spec spec)
        {
            // Each policy object is made on first use by Lazy and then reused for every Spec of
            // that type. FlexV and FlexH share one FlexLayoutPolicy instance.
            ILayoutPolicy item;
            switch (spec.LayoutType)
            {
                case LayoutTypes.Linear:
                    item = _linearLayout.Value;
                    break;
                case LayoutTypes.Frame:
                    item = _frameLayout.Value;
                    break;
                case LayoutTypes.Box:
                    item = _boxLayout.Value;
                    break;
                case LayoutTypes.FlexV:
                    item = _flexLayout.Value;
                    break;
                case LayoutTypes.FlexH:
                    item = _flexLayout.Value;
                    break;
                case LayoutTypes.Table:
                    item = _tableLayout.Value;
                    break;
                default:
                    item = null;
                    break;
            }
            return item;
        }
    }
}
