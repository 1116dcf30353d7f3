/*
 * Builds the fixed view trees for several list presets. Each preset is a subclass of
 * NListPresetBase whose constructor runs a private Initialize that creates views and registers
 * each one with AddToElementTree under a dash-separated path key and a name. Every preset that
 * builds views sets the base fields RootLayout, ClipRoot and ListArea, and most also set MainRoot,
 * so the base list code can find the clipping root and the area that receives items. The grid
 * presets and the vertical list preset also create a ScrollBarArea and override ScrollBar so the
 * bar itself is built on first access. Two presets turn on mouse arrows when the platform supports
 * a mouse.
 */
namespace Tizen.TV.FLUX.Component.Extension
{
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.UIFW.UIConfig;
    /// <summary>
    /// Full banner preset: a vertical root holding a content image, the clipped list area, a
    /// centered row with the previous arrow, the pagination and the next arrow, and a floating
    /// header.
    /// </summary>
    internal class PNFullBanner01 : NListPresetBase
    {
        /// <summary>
        /// Arrow views that flank the pagination, exposed to other code in the assembly.
        /// </summary>
        internal FrameImageBox ArrowPrev;
        internal FrameImageBox ArrowNext;
        /// <summary>
        /// Header registered at "1-4-1", with its background color and left padding adjusted during
        /// setup.
        /// </summary>
        internal Header FloatingHeader;

        public PNFullBanner01()
        {
            // The base constructor runs before this body, so any base-constructor code sees the
            // layout fields still unset.
            Initialize();
        }

        private void Initialize()
        {
            // RootLayout
            this.RootLayout = new Layout(LayoutTypes.LinearY);
            // Path "1" is the root, and every other key in this method extends it; for example,
            // ListArea "1-2-1-1" extends ClipRoot "1-2-1".
            this.AddToElementTree("1", this.RootLayout, "RootLayout");
            {
                // ContentArea
                var contentArea = new ImageBox();
                // The content image lives only in the element tree; no field keeps a reference to
                // it.
                this.AddToElementTree("1-1", contentArea, "ContentArea");
            }

            {
                // Main
                this.MainRoot = new ComponentBase();
                this.AddToElementTree("1-2", this.MainRoot, "MainRoot");

               // ListArea (ComponentBase)
               this.ClipRoot = new ComponentBase() { ClippingMode = Tizen.NUI.ClippingModeType.ClipToBoundingBox };
               this.AddToElementTree("1-2-1", this.ClipRoot, "ClipRoot");
               this.ListArea = new ComponentBase();
               this.AddToElementTree("1-2-1-1", this.ListArea, "ListArea");
               // Arrow Layout
               {
                   // Centered row with item gap 3, top padding 17 and left and right padding 4;
                   // the previous arrow, the pagination area and the next arrow are registered in
                   // that order.
                   var arrowLayout = new Layout(LayoutTypes.LinearX)
                   {
                       LayoutParam =
                         {
                             Align = Aligns.Center,
                             ItemGap = 3,
                             Padding = { Top = 17, Left = 4, Right = 4 },
                             Rearrange = RearrangeRules.None
                         },
                   };
                   // Registered at "1-3", a sibling of MainRoot at "1-2", even though it is built
                   // inside the MainRoot block.
                   this.AddToElementTree("1-3", arrowLayout, "layout");

                   this.ArrowPrev = new FrameImageBox
                   {
                       UnitSizeHeight = 6,
                       UnitSizeWidth = 6,
                       SynchronousLoading = false,
                       FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s"),
                       PressedStateEnabled = true
                   };
                   // A rotation of 0 degrees leaves the shared arrow icon as drawn.
                   this.ArrowPrev.Orientation = new Tizen.NUI.Rotation(new Tizen.NUI.Radian(new Tizen.NUI.Degree(0.0f)), Tizen.NUI.PositionAxis.Z);
                   // Tints the icon plane with the CP_PlaneItem_On preset; ArrowNext gets the same
                   // preset.
                   this.ArrowPrev.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_PlaneItem_On";
                   this.AddToElementTree("1-3-1", this.ArrowPrev, "ArrowLeft");
                   // PaginationArea
                   {
                       // This area fits its height to its child, takes its width from a sibling or
                       // the parent, and bottom-aligns its content with a padding of 3.
                       var areaLayout = new Layout(LayoutTypes.None)
                       {
                           LayoutParam =
                           {
                               HeightResizePolicy = ResizePolicyTypes.FitToChildren,
                               WidthResizePolicy = ResizePolicyTypes.SameAsSiblingOrParentItem,
                               Align = Aligns.Bottom,
                               Padding = { Bottom = 3 }
                           },
                       };
                       this.AddToElementTree("1-3-2", areaLayout, "paginationArea");

                       // TotalStep and CurrentStep both start at 0, and nothing in this class
                       // updates them.
                       this.Pagination = new Pagination("C_Pagination_01")
                       {
                           UnitSizeHeight = 2,
                           TotalStep = 0,
                           CurrentStep = 0
                       };
                       // The width fits the pagination's own children instead of filling the area.
                       this.Pagination.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                       this.AddToElementTree("1-3-2-1", this.Pagination, "Pagination");
                   }
                   this.ArrowNext = new FrameImageBox
                   {
                       UnitSizeHeight = 6,
                       UnitSizeWidth = 6,
                       SynchronousLoading = false,
                       FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s"),
                       PressedStateEnabled = true
                   };
                   // Uses the same icon as ArrowPrev, turned 180 degrees about Z so it points the
                   // other way.
                   this.ArrowNext.Orientation = new Tizen.NUI.Rotation(new Tizen.NUI.Radian(new Tizen.NUI.Degree(180.0f)), Tizen.NUI.PositionAxis.Z);
                   this.ArrowNext.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_PlaneItem_On";
                   this.AddToElementTree("1-3-3", this.ArrowNext, "ArrowRight");
               }
            }
            {
                // HeaderArea
                var headerArea = new Layout(LayoutTypes.None);
                this.AddToElementTree("1-4", headerArea, "headerArea");

                // Header preset C_Header_01, 14 units high, with its background not stretched to
                // the UI area.
                this.FloatingHeader = new Header("C_Header_01")
                {
                    UnitSizeHeight = 14,
                    ExpandBgWidthToUIArea = false,
                };

                // If GetElement gives nothing of type Component, the as cast yields null and the
                // color override is skipped; the same holds for the Layout lookup below.
                var mainHeaderBg = this.FloatingHeader.GetElement("MainHeaderBg") as Component;
                if (mainHeaderBg != null)
                {
                    mainHeaderBg.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG220";
                }
                var mainHeader = this.FloatingHeader.GetElement("MainHeader") as Layout;
                if (mainHeader != null)
                {
                    // Indents the main header content 10 units from the left.
                    mainHeader.LayoutParam.Padding.Left = 10;
                }

                // Width fits the header's children, so it takes only the space its content needs.
                this.FloatingHeader.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                this.AddToElementTree("1-4-1", this.FloatingHeader, "FloatingHeader");
            }
        }
    }

    /// <summary>
    /// Horizontal grid preset: a root with 3-unit side padding that holds the clipped list area and
    /// a bottom-aligned scroll bar area 4 units high.
    /// </summary>
    internal class PNGridH01 : NListPresetBase
    {
        public PNGridH01()
        {
            Initialize();
        }

        private void Initialize()
        {
            this.RootLayout = new Layout(LayoutTypes.None);
            this.RootLayout.LayoutParam.ItemGap = 0;
            this.RootLayout.LayoutParam.Padding.Left = 3;
            this.RootLayout.LayoutParam.Padding.Right = 3;
            this.AddToElementTree("1", this.RootLayout, "RootLayout");
            {
                this.MainRoot = new ComponentBase();
                // MainRoot grows to the width of its content and takes its height from a sibling
                // or the parent.
                this.MainRoot.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                this.MainRoot.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SameAsSiblingOrParentItem;
                this.AddToElementTree("1-1", this.MainRoot, "MainRoot");

                // ListArea
                this.ClipRoot = new ComponentBase() { ClippingMode = Tizen.NUI.ClippingModeType.ClipToBoundingBox };
                this.AddToElementTree("1-1-1", this.ClipRoot, "ClipRoot");
                {
                    this.ListArea = new ComponentBase();
                    this.AddToElementTree("1-1-1-1", this.ListArea, "ListArea");
                }

                // ScrollBarArea
                this.ScrollBarArea = new Layout(LayoutTypes.None)
                {
                    UnitSizeHeight = 4,
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                        HeightResizePolicy = ResizePolicyTypes.UseUnitSize,
                        Align = Aligns.Bottom
                    }
                };
                // The bar itself is added to this area later, by the ScrollBar getter.
                this.AddToElementTree("1-2", this.ScrollBarArea, "ScrollBarArea");
            }

            // Mouse arrows are turned on only in SupportMouse pointing mode; otherwise
            // MouseArrowEnabled keeps whatever the base set.
            if (UIConfig.SupportPointingMode == UIConfig.PointingMode.SupportMouse)
            {
                this.MouseArrowEnabled = true;
            }
        }

        /// <summary>
        /// Builds the horizontal bar on the first get: it registers the bar at "1-2-1", adds it as
        /// a child of ScrollBarArea and relayouts that area, and later gets return the stored
        /// field. ScrollBarArea is set in the constructor, so the getter relies on construction
        /// having finished.
        /// </summary>
        internal override ScrollBar ScrollBar
        {
            get
            {
                if (this.scrollBar == null)
                {
                    // The bar is 1 unit high inside the 4-unit-high ScrollBarArea.
                    this.scrollBar = new ScrollBar("C_ScrollBarH_01") { EnablePropagateState = false, UnitSizeHeight = 1 };
                    this.scrollBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                    this.scrollBar.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                    this.AddToElementTree("1-2-1", this.scrollBar, "ScrollBar");
                    this.ScrollBarArea.Add(this.scrollBar);
                    // Relayouts the area at once, so the new bar gets a layout pass before it is
                    // returned.
                    this.ScrollBarArea.UpdateLayout();
                }
                return this.scrollBar;
            }
        }
        /// <summary>
        /// Runs the base setup first and then overrides the title text color, so CC_Basic170 wins
        /// over any color the base sets.
        /// </summary>
        internal override void InitializeGroupTitle(TextBox title)
        {
            base.InitializeGroupTitle(title);
            title.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
        }
    }

    /// <summary>
    /// Vertical grid preset: a horizontal root with 3-unit left padding that holds the clipped list
    /// area and a right-aligned scroll bar area 3 units wide.
    /// </summary>
    internal class PNGridV01 : NListPresetBase
    {
        public PNGridV01()
        {
            Initialize();
        }

        private void Initialize()
        {
            this.RootLayout = new Layout(LayoutTypes.LinearX);
            this.RootLayout.LayoutParam.Rearrange = RearrangeRules.None;
            this.RootLayout.LayoutParam.ItemGap = 0;
            this.RootLayout.LayoutParam.Padding.Left = 3;
            this.AddToElementTree("1", this.RootLayout, "RootLayout");
            {
                this.MainRoot = new ComponentBase();
                // Width comes from a sibling or the parent and height fits the content, the
                // vertical counterpart of PNGridH01.
                this.MainRoot.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SameAsSiblingOrParentItem;
                this.MainRoot.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                this.AddToElementTree("1-1", this.MainRoot, "MainRoot");

                // ListArea
                this.ClipRoot = new ComponentBase() { ClippingMode = Tizen.NUI.ClippingModeType.ClipToBoundingBox };
                this.AddToElementTree("1-1-1", this.ClipRoot, "ClipRoot");
                {
                    this.ListArea = new ComponentBase();
                    this.AddToElementTree("1-1-1-1", this.ListArea, "ListArea");
                }

                // ScrollBarArea
                this.ScrollBarArea = new Layout(LayoutTypes.None)
                {
                    UnitSizeWidth = 3,
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.UseUnitSize,
                        HeightResizePolicy = ResizePolicyTypes.FitToChildren,
                        Align = Aligns.Right
                    }
                };
                this.AddToElementTree("1-2", this.ScrollBarArea, "ScrollBarArea");
            }
        }

        /// <summary>
        /// Same pattern as the PNGridH01 getter, using the vertical preset C_ScrollBarV_01 at 1
        /// unit wide: the first get builds and attaches the bar, and later gets reuse it.
        /// </summary>
        internal override ScrollBar ScrollBar
        {
            get
            {
                if (this.scrollBar == null)
                {
                    this.scrollBar = new ScrollBar("C_ScrollBarV_01") { EnablePropagateState = false, UnitSizeWidth = 1 };
                    this.scrollBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                    this.scrollBar.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                    this.AddToElementTree("1-2-1", this.scrollBar, "ScrollBar");
                    this.ScrollBarArea.Add(this.scrollBar);
                    this.ScrollBarArea.UpdateLayout();
                }
                return this.scrollBar;
            }
        }

        /// <summary>
        /// Same title color override as in PNGridH01, applied after the base setup.
        /// </summary>
        internal override void InitializeGroupTitle(TextBox title)
        {
            base.InitializeGroupTitle(title);
            title.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
        }
    }

    /// <summary>
    /// Horizontal list preset whose Initialize is empty: it registers no elements and sets none of
    /// the base layout fields here.
    /// </summary>
    internal class PNListH01 : NListPresetBase
    {
        public PNListH01()
        {
            Initialize();
        }

        private void Initialize()
        {
        }
    }

    /// <summary>
    /// Vertical list preset laid out like PNGridV01, but with 3-unit top and bottom root padding
    /// and no group title override.
    /// </summary>
    internal class PNListV01 : NListPresetBase
    {
        public PNListV01()
        {
            Initialize();
        }

        private void Initialize()
        {
            this.RootLayout = new Layout(LayoutTypes.LinearX);
            this.RootLayout.LayoutParam.Rearrange = RearrangeRules.None;
            this.RootLayout.LayoutParam.ItemGap = 0;
            this.RootLayout.LayoutParam.Padding.Left = 3;
            this.RootLayout.LayoutParam.Padding.Top = 3;
            this.RootLayout.LayoutParam.Padding.Bottom = 3;
            this.AddToElementTree("1", this.RootLayout, "RootLayout");
            {
                this.MainRoot = new ComponentBase();
                this.MainRoot.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SameAsSiblingOrParentItem;
                this.MainRoot.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                this.AddToElementTree("1-1", this.MainRoot, "MainRoot");

                // ListArea
                this.ClipRoot = new ComponentBase() { ClippingMode = Tizen.NUI.ClippingModeType.ClipToBoundingBox };
                this.AddToElementTree("1-1-1", this.ClipRoot, "ClipRoot");
                {
                    this.ListArea = new ComponentBase();
                    this.AddToElementTree("1-1-1-1", this.ListArea, "ListArea");
                }

                // ScrollBarArea
                this.ScrollBarArea = new Layout(LayoutTypes.None)
                {
                    UnitSizeWidth = 3,
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.UseUnitSize,
                        HeightResizePolicy = ResizePolicyTypes.FitToChildren,
                        Align = Aligns.Right
                    }
                };
                this.AddToElementTree("1-2", this.ScrollBarArea, "ScrollBarArea");
            }
        }

        /// <summary>
        /// Builds the vertical bar on the first get and returns the stored one afterwards, as the
        /// PNGridV01 getter does.
        /// </summary>
        internal override ScrollBar ScrollBar
        {
            get
            {
                if (this.scrollBar == null)
                {
                    this.scrollBar = new ScrollBar("C_ScrollBarV_01")
                    {
                        EnablePropagateState = false,
                        UnitSizeWidth = 1
                    };
                    this.scrollBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                    this.scrollBar.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                    this.AddToElementTree("1-2-1", this.scrollBar, "ScrollBar");
                    this.ScrollBarArea.Add(this.scrollBar);
                    this.ScrollBarArea.UpdateLayout();
                }
                return this.scrollBar;
            }
        }
    }

    /// <summary>
    /// Time-table preset. The root row holds a left column with a date label and a clipped channel
    /// list, and a right column 150 units wide with a clipped time strip and a vertical main area.
    /// That main area holds the clipped program list and an additional info area.
    /// </summary>
    internal class PNTimeTable01 : NListPresetBase
    {
        /// <summary>
        /// References to the named sub-views, which Destroy clears after the base teardown.
        /// </summary>
        internal TextBox DateText;
        internal ComponentBase ChannelList;
        internal ComponentBase ProgramList;
        internal ComponentBase ChannelListLayer;
        internal ComponentBase TimeListLayer;
        internal ComponentBase AdditionalInfoArea;
        internal Layout InfoArea11;
        internal Layout InfoArea12;
        internal Layout ChannelListArea;
        internal Layout TimeList;
        internal Layout MainInfoArea;
        internal Layout ProgramListArea;

        public PNTimeTable01()
        {
            Initialize();
        }

        /// <summary>
        /// Calls the base teardown first, then drops this preset's references to its views; this
        /// method does not dispose them.
        /// </summary>
        internal override void Destroy()
        {
            base.Destroy();
            this.RootLayout = null;
            this.InfoArea11 = null;
            this.DateText = null;
            this.ChannelListArea = null;
            this.ChannelList = null;
            this.ChannelListLayer = null;
            this.InfoArea12 = null;
            this.TimeList = null;
            this.TimeListLayer = null;
            this.MainInfoArea = null;
            this.ProgramListArea = null;
            this.ProgramList = null;
            this.AdditionalInfoArea = null;
        }

        private void Initialize()
        {
            this.RootLayout = new Layout(LayoutTypes.LinearX);
            this.RootLayout.LayoutParam.ItemGap = 0;
            this.RootLayout.LayoutParam.Rearrange = RearrangeRules.None;
            this.AddToElementTree("1", this.RootLayout, "RootLayout");
            {
                this.InfoArea11 = new Layout(LayoutTypes.None);
                this.InfoArea11.LayoutParam.ItemGap = 0;
                this.InfoArea11.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SameAsSiblingOrParentItem;
                this.InfoArea11.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                this.AddToElementTree("1-1", this.InfoArea11, "InfoArea11");
                {
                    this.DateText = new TextBox("C_TextBoxSingleLine_01")
                    {
                        UnitSizeHeight = 8,
                        PointSize = Constant.T20,
                        HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center
                    };
                    this.DateText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
                    this.DateText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                    this.AddToElementTree("1-1-1", this.DateText, "DateText");
                }
                // Corner radius (16, 0, 0, 0) rounds one corner only; padding is 3 on the left,
                // right and top, with none at the bottom.
                this.ChannelListArea = new Layout(LayoutTypes.None)
                {
                    CornerRadius = new Tizen.NUI.Vector4(16.0f, 0.0f, 0.0f, 0.0f),
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                        HeightResizePolicy = ResizePolicyTypes.SameAsSiblingOrParentItem,
                        Padding =
                        {
                            Left = 3,
                            Right = 3,
                            Top= 3,
                        }
                    }
                };
                this.AddToElementTree("1-1-2", this.ChannelListArea, "ChannelListArea");
                {
                    // Clipping container for the channel rows, 10 units high and sized to its
                    // children; the ChannelListLayer inside it is also given an explicit Name.
                    this.ChannelList = new ComponentBase()
                    {
                        UnitSizeHeight = 10,
                        ClippingMode = Tizen.NUI.ClippingModeType.ClipToBoundingBox,
                        LayoutParam =
                        {
                            WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                            HeightResizePolicy = ResizePolicyTypes.FitToChildren,
                        }
                    };
                    this.AddToElementTree("1-1-2-1", this.ChannelList, "ChannelList");

                    this.ChannelListLayer = new ComponentBase() { Name = "ChannelListLayer" };
                    this.AddToElementTree("1-1-2-1-1", this.ChannelListLayer, "ChannelListLayer");
                }

                // Right column fixed at 150 units wide, with its height fitting its children.
                this.InfoArea12 = new Layout(LayoutTypes.None)
                {
                    UnitSizeWidth = 150,
                };
                this.InfoArea12.LayoutParam.ItemGap = 0;
                this.InfoArea12.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                this.AddToElementTree("1-2", this.InfoArea12, "InfoArea12");
                {
                    // Clipped strip 8 units high for the time row; the TimeListLayer inside it is
                    // also given an explicit Name.
                    this.TimeList = new Layout(LayoutTypes.None)
                    {
                        UnitSizeHeight = 8,
                        ClippingMode = Tizen.NUI.ClippingModeType.ClipToBoundingBox,
                        LayoutParam =
                        {
                            WidthResizePolicy = ResizePolicyTypes.FitToChildren
                        }
                    };
                    this.AddToElementTree("1-2-1", this.TimeList, "TimeList");

                    this.TimeListLayer = new ComponentBase()
                    {
                        Name = "TimeListLayer"
                    };
                    this.AddToElementTree("1-2-1-1", this.TimeListLayer, "TimeListLayer");
                    // Vertical stack holding the program list area and the additional info area,
                    // as tall as a sibling or the parent.
                    this.MainInfoArea = new Layout(LayoutTypes.LinearY)
                    {
                        LayoutParam =
                        {
                            WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                            HeightResizePolicy = ResizePolicyTypes.SameAsSiblingOrParentItem
                        }
                    };
                    this.AddToElementTree("1-2-2", this.MainInfoArea, "MainInfoArea");
                    // ProgramListArea
                    {
                        this.ProgramListArea = new Layout(LayoutTypes.None);
                        this.ProgramListArea.LayoutParam.Padding.Top = 3;
                        this.ProgramListArea.LayoutParam.Padding.Bottom = 3;
                        this.ProgramListArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                        this.ProgramListArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                        this.AddToElementTree("1-2-2-1", this.ProgramListArea, "ProgramListArea");

                        this.ProgramList = new ComponentBase()
                        {
                            ClippingMode = Tizen.NUI.ClippingModeType.ClipToBoundingBox,
                            LayoutParam =
                            {
                                WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                                HeightResizePolicy = ResizePolicyTypes.FitToChildren
                            }
                        };
                        this.AddToElementTree("1-2-2-1-1", this.ProgramList, "ProgramList");

                        // ClipRoot reuses ProgramList instead of a new view, so the base's
                        // clipping root is the program list and ListArea is registered under it at
                        // "1-2-2-1-1-1".
                        this.ClipRoot = this.ProgramList;
                        this.ListArea = new ComponentBase();
                        this.AddToElementTree("1-2-2-1-1-1", this.ListArea, "ListArea");
                    }
                    this.AdditionalInfoArea = new ComponentBase();
                    this.AddToElementTree("1-2-2-2", this.AdditionalInfoArea, "AdditionalInfoArea");
                }
            }

            // As in PNGridH01, mouse arrows are enabled only in SupportMouse pointing mode.
            if (UIConfig.SupportPointingMode == UIConfig.PointingMode.SupportMouse)
            {
                this.MouseArrowEnabled = true;
            }
        }
    }
}
