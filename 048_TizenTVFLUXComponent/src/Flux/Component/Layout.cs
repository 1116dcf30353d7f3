// FLUX core (own code, namespace Tizen.TV.FLUX.Component): layout values. A Layout's children are laid out
// by the policies of this part (PolicyManager with Box/Flex/Frame/Linear/Table): a Spec tree in layout units
// is built from the views and their FluxLayoutParam, the policy computes X/Y/W/H, and the views get them in pixels.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public enum LayoutTypes
    {
        None,
        Linear,
        Frame,
        Box,
        FlexV,
        FlexH,
        Table,
        // Names callers use: an absolute layout places children where they are (Frame); a vertical one stacks them.
        ABSOLUTE = Frame,
        Absolute = Frame,
        VERTICAL = FlexV,
        // 049's linear rows and columns: fixed children keep their size and shared ones take the rest (Flex).
        LinearX = FlexH,
        LinearY = FlexV,
        HORIZONTAL = FlexH,
        BETWEEN = FlexH,
        // Names 031 uses: a relative/overlay/superimposed layout stacks like Frame; LinearVertical is Linear.
        RelativeLayout = Frame,
        OverlayLayout = Frame,
        Superimpose = Frame,
        MatchParent = Frame,
        LinearVertical = Linear,
        // Name the home update view (006) uses.
        NONE = None,
        USE_101UI = Frame,
        // Names 079 uses: a landscape root, a relative layout and a grid (set up without table rows and
        // columns) stack like Frame; a horizontal / flex layout is FlexH.
        LANDSCAPE = Frame,
        Relative = Frame,
        Grid = Frame,
        Horizontal = FlexH,
        Flex = FlexH,
        // Names the wizard (070) uses: a vertical box stacks like FlexV; a layer layout overlays like Frame.
        VBox = FlexV,
        Layer = Frame,
        // Names the view plug-ins (077) use: horizontal/vertical boxes and an overlay of stacked children.
        Hbox = FlexH,
        Vbox = FlexV,
        Overlay = Frame,
        // Names 029 uses: linear and horizontal/vertical boxes (its LAYOUT_TYPE_LINEAR stacks its children downwards);
        // a static/normal layout places children where they are.
        FlexLayout = FlexH,
        HBOX = FlexH,
        HorizontalLayout = FlexH,
        HorizontalLinearLayout = FlexH,
        LAYOUT_HORIZONTAL = FlexH,
        LAYOUT_LINEAR_HORIZON = FlexH,
        LAYOUT_TYPE_HORIZONTAL = FlexH,
        LayoutRelativeHorizontal = FlexH,
        LinearHorizontal = FlexH,
        LAYOUT_LINEAR_VECTICAL = FlexV,
        LAYOUT_VERTICAL = FlexV,
        LINEAR_VERTICAL = FlexV,
        TYPE_LINEAR_VERTICAL = FlexV,
        VERTICAL_BOX = FlexV,
        VerticalBox = FlexV,
        VerticalLayout = FlexV,
        LAYOUT_TYPE_LINEAR = FlexV,
        LinearLayout = Linear,
        TYPE_LINEAR = Linear,
        LAYOUT_TYPE_STATIC = Frame,
        Normal = Frame,
        VerboseLayout = Frame,
        // Names the channel apps (002/003) use: the generated layouts' frame/plain layouts stack like Frame, the
        // flex/linear ones like FlexH/FlexV/Linear; a bottom (popup) and a fixed layout are frames too.
        Layout = Frame,
        LayoutFrame = Frame,
        Fixed = Frame,
        Bottom = Frame,
        FluxLinearLayout = Linear,
        FluxFlexLayout = FlexH,
        HorizontalFlex = FlexH,
        VerticalFlex = FlexV,
        LayoutFlexVertical = FlexV,
        // A free layout places its children where they are, like Frame (023's popup layout).
        Free = Frame,
        // Names the home app (005) uses.
        VLinearLayout = FlexV,
        HRelativeLayout = Frame,
        Default = Frame,
        Anchor = Frame,
        FreeLayout = Frame,
        FULLALIGNED = Frame,
        FLEX_H = FlexH,
        Default2D = Frame,
        // Names the settings menu (033) uses: linear, vertical (top to bottom) and horizontal boxes; an absolute, page, grid or default layout stacks like Frame.
        LayoutLinear = Linear,
        LINEAR_LAYOUT = Linear,
        Vertical = FlexV,
        VBOX = FlexV,
        Column = FlexV,
        LAYOUT_TYPE_HORIZONTAL_TOP_TO_BOTTOM = FlexV,
        LayoutHorizontal = FlexH,
        HORIZONTAL_LAYOUT_LEFT = FlexH,
        Row = FlexH,
        LAYOUT_FLEXIBLE = FlexH,
        LayoutAbsolute = Frame,
        Page = Frame,
        Dynamic = Frame,
        FluxType = Frame,
        GRID = Frame,
        GridLayout = Frame,
    }

    public enum Aligns
    {
        none,
        TopLeft,
        TopCenter,
        TopRight,
        CenterLeft,
        Center,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
        // Names callers use for the same alignments.
        CENTER = Center,
        CENTER_START = CenterLeft,
        CENTER_END = CenterRight,
        BOTTOM_CENTER = BottomCenter,
        BOTTOM_END = BottomRight,
        LEFT = CenterLeft,
        RIGHT = CenterRight,
        Right = CenterRight,
        Bottom = BottomCenter,
        // Name the home parts (004, 006) use.
        LeftCenter = CenterLeft,
        // Names 031 uses.
        Top = TopCenter,
        CenterVertical = CenterLeft,
        VerticalCenter = CenterLeft,
        HorizontalCenter = TopCenter,
        // Names 079 uses together (VCenter | HCenter): each names the centre.
        VCenter = Center,
        HCenter = Center,
        // Names the wizard (070) uses.
        Vertical = CenterLeft,
        RightBottom = BottomRight,
        // Names the view plug-ins (077) use.
        MIDDLE_CENTER = Center,
        MIDDLE_LEFT = CenterLeft,
        // Names 029 uses.
        ALIGNS_BOTTOM = BottomCenter,
        ALIGNS_CENTER = Center,
        ALIGN_CENTER = Center,
        MiddleCenter = Center,
        Baseline = BottomLeft,
        HORIZONTAL_LEFT = CenterLeft,
        Left = CenterLeft,
        MiddleLeft = CenterLeft,
        VERTICAL_CENTER = CenterLeft,
        HORIZONTAL_RIGHT = CenterRight,
        VerticalBegin = TopLeft,
        // Names the channel apps (002/003) use: the start of the line.
        Start = TopLeft,
        Near = TopLeft,
        // Names the home app (005) uses.
        TopBegin = TopLeft,
        TL = TopLeft,
        // Names the settings menu (033) uses.
        Middle = Center,
        HORIZONTAL_CENTER = TopCenter,
        CenterHorizontal = TopCenter,
        CENTER_BEGIN = CenterLeft,
        LineCenter = Center,
        CenterBottom = BottomCenter,
        ALIGN_TOP = TopCenter,
        RightFill = CenterRight,
        All = Center,
    }

    public enum ResizePolicyTypes
    {
        Fixed,
        Wrap,
        MatchParent,
        Shared,
        // Names callers use for the same policies.
        FIXED = Fixed,
        UseUnitSize = Fixed,
        FillToParent = MatchParent,
        FILL_TO_PARENT = MatchParent,
        FitToChildren = Wrap,
        FIT_TO_CHILDREN = Wrap,
        // Name the home update view (006) uses.
        FixToContent = Wrap,
        USE_NATURAL_SIZE = Wrap,
        SameAsSiblingOrParentItem = Shared,
        FitToParent = MatchParent,
        ResizeToFitContent = Wrap,
        FixedInPixel = Fixed,
        // Name 079 uses: the size follows the content.
        InOut = Wrap,
        // Names the wizard (070) uses: Fill fills the parent; AllocatedByParent takes the share the parent gives.
        Fill = MatchParent,
        AllocatedByParent = Shared,
        // Names 029 uses: fill the parent, follow the content, a fixed (unit) size, or a weighted share.
        Expansion = MatchParent,
        FILL_TO_PARENT_WIDTH = MatchParent,
        FillToScreen = MatchParent,
        H_MATCH_PARENT = MatchParent,
        MATCH_PARENT = MatchParent,
        RES_POL_FILL_TO_PARENT = MatchParent,
        W_MATCH_PARENT = MatchParent,
        FIT = Wrap,
        H_FIT_TO_CHILDREN = Wrap,
        UseNaturalSize = Wrap,
        UseNaturalValue = Wrap,
        WRAP_CONTENT = Wrap,
        W_FIT_TO_CHILDREN = Wrap,
        RES_POL_FILL_TO_ASSIGNED_SIZE = Fixed,
        Sizing = Fixed,
        UnitUsing = Fixed,
        UseFixedSize = Fixed,
        Weight = Shared,
        // Names the channel apps (002/003) use: fixed to the parent's size fills it; wrap by parent / fit to
        // content follow the content; weighted takes the share the parent gives.
        FixedToParentSize = MatchParent,
        WrapByParent = Wrap,
        FitToContent = Wrap,
        Weighted = Shared,
        // Names the home app (005) uses.
        SizeMatchToParent = MatchParent,
        KEEP = Fixed,
        FILL = MatchParent,
        INHERITED_FILL = MatchParent,
        FILLTOPARENT = MatchParent,
        FillToWidth = MatchParent,
        FillToBoth = MatchParent,
        // Names the settings menu (033) uses: follow the content, fill the parent, a fixed (unit) size, or the share beside a sibling.
        WrapContent = Wrap,
        Resizing = Wrap,
        DependToChild = Wrap,
        RESIZE_POLICY_USE_CONTENT = Wrap,
        Fit = Wrap,
        HEIGHT_MAXIMUM = Wrap,
        WIDTH_MAXIMUM = Wrap,
        FIT_TO_PARENT = MatchParent,
        FillToParentConsiderMargin = MatchParent,
        RESIZE_POLICY_FILL_TO_PARENT = MatchParent,
        SIZE_RELATIVE_TO_PARENT = MatchParent,
        RESIZE_POLICY_USE_ASSIGNED_SIZE = Fixed,
        FixedSize = Fixed,
        OwnSpaceUnit = Fixed,
        UseSiblingX = Shared,
        UseSiblingY = Shared,
    }

    public enum RearrangeRules
    {
        Off,
        On,
        // Names callers use: None keeps the order; REVERSE is one row too (its children are not wrapped into
        // rows, so a shared child such as a list's viewport takes the rest of the row).
        None = Off,
        REVERSE = Off,
        Rearrange = On,
        // Name 079 uses: the items keep their order (lines are not placed here).
        WrapAround = Off,
        // Names 029 uses: rearranged (mirrored for RTL) or kept in order.
        RA_RULE_NEED_REARRANGE = On,
        RIGHT_TO_LEFT = On,
        TwoWay = On,
        HORIZONTAL_LEFT_TO_LEFT = Off,
        HideEnd = Off,
        Horizontal = Off,
        LEFT_RIGHT = Off,
        NONE = Off,
        // Names the channel apps (002/003) use: the default and horizontal rules keep the order; wrap and the old
        // padding rule keep it too.
        Default = Off,
        Wrap = Off,
        PadSizeSubOld = Off,
        // Names the home app (005) uses.
        Clip = Off,
        FixedRatio = Off,
        TOP_TO_BOTTOM = Off,
    }

    public enum OmissionRules
    {
        Off,
        On,
        // Names the channel apps (002/003) use: nothing is omitted (None, Ignore); Clip cuts what does not fit.
        None = Off,
        Ignore = Off,
        Clip = On,
    }

    /// <summary>Padding in layout units.</summary>
    public class Padding
    {
        public Padding() { }

        public Padding(int left, int right, int top, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }

    /// <summary>Side margins of a root layout, in layout units.</summary>
    public partial class Margin
    {
        public Margin() { }

        public int LeftMargin { get; set; }
        public int RightMargin { get; set; }

        // Top and bottom margins besides the side ones, in layout units.
        public int TopMargin { get; set; }
        public int BottomMargin { get; set; }
    }

    /// <summary>How a view is laid out in its parent Layout and how it lays out its own children.</summary>
    public partial class FluxLayoutParam
    {
        public FluxLayoutParam() { }

        public FluxLayoutParam(LayoutTypes type)
        {
            LayoutType = type;
        }

        public LayoutTypes LayoutType { get; set; } = LayoutTypes.None;
        public Padding Padding { get; set; } = new Padding();
        public int ItemGap { get; set; }
        public Aligns ItemAlign { get; set; } = Aligns.none;
        public Aligns Align { get; set; } = Aligns.none;
        public ResizePolicyTypes WidthResizePolicy { get; set; } = ResizePolicyTypes.Fixed;
        public ResizePolicyTypes HeightResizePolicy { get; set; } = ResizePolicyTypes.Fixed;
        public int Weight { get; set; } = 1;
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        public int MinHeight { get; set; }
        public int MaxHeight { get; set; }
        public bool EnableRTL { get; set; } = true;
        public RearrangeRules Rearrange { get; set; } = RearrangeRules.Off;
        public int RearrangeGap { get; set; }
        public OmissionRules Omission { get; set; } = OmissionRules.Off;
        public int Priority { get; set; } = 1;
        public bool ExpandWidthToUIArea { get; set; }
        public TableLayoutInfo TableLayoutInfo { get; set; }
        public TableLayoutItemInfo TableLayoutItemInfo { get; set; }
        public Func<int, int> MeasureHeightDelegate { get; set; }

        public string MarginAreaPolicy { get; set; }

        /// <summary>The layout type (the name 031 reads).</summary>
        public LayoutTypes type { get => LayoutType; set => LayoutType = value; }

        /// <summary>The outer margins of any layout (a root layout's parameters keep their own).</summary>
        public Margin Margin { get; set; } = new Margin();
    }

    /// <summary>One node of the layout computation, in layout units.</summary>
    public class Spec
    {
        public List<Spec> children = new List<Spec>();

        internal Spec(FluxLayoutParam param, ComponentBase view)
        {
            param = param ?? new FluxLayoutParam();
            View = view;
            LayoutType = param.LayoutType;
            Padding = param.Padding ?? new Padding();
            Margin = (param as RootLayoutParam)?.Margin ?? new Margin();
            ItemGap = param.ItemGap;
            ItemAlign = param.ItemAlign;
            Align = param.Align;
            WidthResizePolicy = param.WidthResizePolicy;
            HeightResizePolicy = param.HeightResizePolicy;
            Weight = param.Weight;
            MinWidth = param.MinWidth;
            MaxWidth = param.MaxWidth;
            MinHeight = param.MinHeight;
            MaxHeight = param.MaxHeight;
            EnableRTL = param.EnableRTL && view != null && view.UIDirection == UIDirection.RTL;
            Rearrange = param.Rearrange;
            RearrangeGap = param.RearrangeGap;
            Omission = param.Omission;
            Priority = param.Priority;
            ExpandWidthToUIArea = param.ExpandWidthToUIArea;
            TableLayoutInfo = param.TableLayoutInfo;
            TableLayoutItemInfo = param.TableLayoutItemInfo;
            MeasureHeightDelegate = param.MeasureHeightDelegate;
        }

        internal ComponentBase View { get; }

        public int X { get; set; }
        public int Y { get; set; }
        public int W { get; set; }
        public int H { get; set; }
        public bool Visibility { get; set; } = true;
        public bool Calculated { get; set; }
        public bool IsRootLayout { get; set; }
        public LayoutTypes LayoutType { get; set; }
        public Padding Padding { get; set; }
        public Margin Margin { get; set; }
        public int ItemGap { get; set; }
        public Aligns ItemAlign { get; set; }
        public Aligns Align { get; set; }
        public ResizePolicyTypes WidthResizePolicy { get; set; }
        public ResizePolicyTypes HeightResizePolicy { get; set; }
        public int Weight { get; set; }
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        public int MinHeight { get; set; }
        public int MaxHeight { get; set; }
        public bool EnableRTL { get; set; }
        public RearrangeRules Rearrange { get; set; }
        public int RearrangeGap { get; set; }
        public OmissionRules Omission { get; set; }
        public int Priority { get; set; }
        public bool ExpandWidthToUIArea { get; set; }
        public TableLayoutInfo TableLayoutInfo { get; set; }
        public TableLayoutItemInfo TableLayoutItemInfo { get; set; }
        public Func<int, int> MeasureHeightDelegate { get; set; }
    }

    /// <summary>A layout policy: measures a spec's size and places its children.</summary>
    internal interface ILayoutPolicy
    {
        void Layout(Spec spec);
        void Measure(Spec spec);
    }

    /// <summary>A container that lays out its children with the policy of its LayoutType.</summary>
    public partial class Layout : Component
    {
        public Layout() : this(LayoutTypes.Frame) { }

        public Layout(LayoutTypes type) : base()
        {
            LayoutParam.LayoutType = type;
        }

        public Layout(FluxLayoutParam layoutParam) : base()
        {
            LayoutParam = layoutParam ?? new FluxLayoutParam(LayoutTypes.Frame);
        }

        public LayoutTypes LayoutType
        {
            get => LayoutParam.LayoutType;
            set => LayoutParam.LayoutType = value;
        }

        internal virtual bool IsRootLayout => false;

        /// <summary>Computes the children's positions and sizes (in layout units, applied in pixels).</summary>
        public override void UpdateLayout()
        {
            Spec spec = BuildSpec(this);
            spec.IsRootLayout = IsRootLayout;
            PolicyManager.Instance.ApplyPolicy(spec);
            LayoutNone(spec);
            Apply(spec, true);
        }

        internal static Spec BuildSpec(ComponentBase view)
        {
            var spec = new Spec(view.LayoutParam, view)
            {
                W = view.UnitSizeWidth,
                H = view.UnitSizeHeight,
                Visibility = view.Visibility,
            };
            if (view is Layout)
            {
                foreach (View child in view.Children)
                {
                    if (child is ComponentBase component && !component.ExcludeLayouting)
                    {
                        spec.children.Add(BuildSpec(component));
                    }
                }
            }
            else if (view.GetType() == typeof(ComponentBase))
            {
                // A plain container fitted to its children whose content the layout does not place (a list's
                // MainRoot: its items are placed by the list in that area) has nothing to fit: it takes the
                // share of its parent layout, as the list's viewport.
                if (spec.WidthResizePolicy == ResizePolicyTypes.Wrap)
                {
                    spec.WidthResizePolicy = ResizePolicyTypes.Shared;
                }
                if (spec.HeightResizePolicy == ResizePolicyTypes.Wrap)
                {
                    spec.HeightResizePolicy = ResizePolicyTypes.Shared;
                }
            }
            else if (view is IGraphicZoomGeometryUpdater && spec.HeightResizePolicy == ResizePolicyTypes.Wrap && spec.MeasureHeightDelegate == null)
            {
                // A list fitted to its items (which the layout does not measure) takes the share of its parent
                // layout as its viewport, so it gets a height to place its items in.
                spec.HeightResizePolicy = ResizePolicyTypes.Shared;
            }
            return spec;
        }

        /// <summary>
        /// A layout of type None keeps its children where they are (no policy places them); a child that fills
        /// or shares gets the layout's size inside its padding, and each child then lays out its own children.
        /// </summary>
        private static void LayoutNone(Spec spec)
        {
            if (spec.LayoutType == LayoutTypes.None && spec.View is Layout)
            {
                foreach (Spec child in spec.children)
                {
                    if (child.WidthResizePolicy == ResizePolicyTypes.MatchParent || child.WidthResizePolicy == ResizePolicyTypes.Shared)
                    {
                        child.X = spec.GetLayoutLeftPadding();
                        child.W = spec.W - spec.GetLayoutLeftPadding() - spec.GetLayoutRightPadding();
                    }
                    if (child.HeightResizePolicy == ResizePolicyTypes.MatchParent || child.HeightResizePolicy == ResizePolicyTypes.Shared)
                    {
                        child.Y = spec.GetLayoutTopPadding();
                        child.H = spec.H - spec.GetLayoutTopPadding() - spec.GetLayoutBottomPadding();
                    }
                    PolicyManager.Instance.ApplyPolicy(child);
                }
            }
            foreach (Spec child in spec.children)
            {
                LayoutNone(child);
            }
        }

        private static void Apply(Spec spec, bool isRoot)
        {
            ComponentBase view = spec.View;
            if (!isRoot)
            {
                view.PositionX = view.UnitToPixel(spec.X);
                view.PositionY = view.UnitToPixel(spec.Y);
            }
            bool resized = view.UnitSizeWidth != spec.W || view.UnitSizeHeight != spec.H;
            view.SetUnitSizeInternal(spec.W, spec.H);
            if (!isRoot && resized && !(view is Layout))
            {
                // A component the layout resized lays out its own element tree to its new size (a list's viewport).
                view.UpdateLayout();
            }
            foreach (Spec child in spec.children)
            {
                Apply(child, false);
            }
        }

        /// <summary>The layout's background turns transparent where no child is drawn (kept; no drawing here).</summary>
        public bool AutoTransparencyEnabled { get; set; }

        /// <summary>False: touch and hover gestures are not handed on to the children.</summary>
        public bool DispatchGestureEvents { get; set; } = true;

        /// <summary>Drops the background colour (the layout shows what is behind it).</summary>
        public void ClearBackground()
        {
            BackgroundColor = Color.Transparent;
        }

        /// <summary>Lays the children out again.</summary>
        public void Update() => UpdateLayout();

        /// <summary>Adds a child at a place among the children (0 is first).</summary>
        public void Insert(int index, View child)
        {
            Add(child);
            if (index <= 0)
            {
                child.LowerToBottom();
            }
        }

        /// <summary>Whether the layout draws its theme stroke around its background.</summary>
        public bool StrokeEnabled { get; set; }
    }

    /// <summary>The outermost layout of a screen: its side margins apply to its children (Frame, Linear).</summary>
    public partial class RootLayout : Layout
    {
        public RootLayout() : base(new RootLayoutParam(LayoutTypes.Frame)) { }

        public RootLayout(LayoutTypes type) : base(new RootLayoutParam(type)) { }

        internal override bool IsRootLayout => true;

        /// <summary>False: touch and hover gestures are not handed on to the children.</summary>
        public bool DispatchGestureEvents { get; set; } = true;

        public enum UpdateLayoutFinishedTypes
        {
            RootLayoutSizeChange,
            ChildLayoutChange,
        }

        public class UpdateLayoutFinishedEventArgs : EventArgs
        {
            public UpdateLayoutFinishedTypes Types { get; set; }
        }

        /// <summary>Raised after the root layout laid out its children.</summary>
        public event EventHandler<UpdateLayoutFinishedEventArgs> UpdateLayoutFinished;

        public override void UpdateLayout()
        {
            base.UpdateLayout();
            UpdateLayoutFinished?.Invoke(this, new UpdateLayoutFinishedEventArgs { Types = UpdateLayoutFinishedTypes.RootLayoutSizeChange });
        }

        public class AngleChangeEventArgs : EventArgs
        {
            public UnitSize RotatedUnitSize { get; set; }
            /// <summary>The screen's new rotation in degrees.</summary>
            public int Angle { get; set; }
        }

        public event EventHandler<AngleChangeEventArgs> AngleChangeEventHandler;

        /// <summary>A root layout shown on a window layer (it is added to the layer and takes the window's size).</summary>
        public RootLayout(Layer parent, LayoutTypes type, bool enableDefaultBackground) : this(type)
        {
            UnitSize = TVWindow.GetWindowUnitSize(Window.Instance);
            parent?.Add(this);
        }

        public RootLayout(Layer parent, LayoutTypes type) : this(parent, type, false)
        {
        }

        public RootLayout(Layer parent) : this(parent, LayoutTypes.Frame, false)
        {
        }

        private EventHandler<Window.ResizedEventArgs> landscapeHandler;
        private EventHandler<Window.ResizedEventArgs> portraitHandler;
        private bool watchingWindow;

        /// <summary>The window was resized to landscape (width not less than height).</summary>
        public event EventHandler<Window.ResizedEventArgs> LandscapeHandler
        {
            add { WatchWindow(); landscapeHandler += value; }
            remove => landscapeHandler -= value;
        }

        /// <summary>The window was resized to portrait.</summary>
        public event EventHandler<Window.ResizedEventArgs> PortraitHandler
        {
            add { WatchWindow(); portraitHandler += value; }
            remove => portraitHandler -= value;
        }

        /// <summary>Puts a page's layout (handed over as an object) in this root layout.</summary>
        public void Add(object child)
        {
            if (child is View view)
            {
                base.Add(view);
            }
        }

        public void Remove(object child)
        {
            if (child is View view && view.GetParent() == this)
            {
                base.Remove(view);
            }
        }

        private void WatchWindow()
        {
            if (!watchingWindow)
            {
                watchingWindow = true;
                Window.Instance.Resized += OnWindowResized;
            }
        }

        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            Size2D size = e.WindowSize;
            if (size == null)
            {
                return;
            }
            (size.Width >= size.Height ? landscapeHandler : portraitHandler)?.Invoke(this, e);
        }

        // The screen background of a root layout.
        /// <summary>Whether the screen background (its theme colour chip) is shown behind the layout.</summary>
        public bool BackgroundEnabled { get; set; } = true;

        /// <summary>The theme colour chip of the background.</summary>
        public string ThemeBackgroundColorChip { get; set; }

        /// <summary>A view drawn as the background instead of the colour.</summary>
        public Tizen.NUI.BaseComponents.View CustomBackgroundView { get; set; }
    }
}
