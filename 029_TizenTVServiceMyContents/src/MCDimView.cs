/*
 * A singleton draws a dimming overlay above the window's default layer. Init builds a transparent,
 * focusable root layout once, and RenderDim needs that root to exist. Loading and popup types get
 * a full-screen dim. The foot-press type shades everything except one rectangle, whose position
 * and height come from X, Y and H in the JSON parameters. Each render path first clears any
 * current overlay with DestroyDim, then builds a vertical layout held in dimView and attaches the
 * shared pan gesture detector; DestroyDim lowers the root and disposes what was built, nulling the
 * fields.
 */
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.MyContents
{
    public class MCDimView
    {
        /// <summary>
        /// Created when the class is first used; Instance hands out this one object.
        /// </summary>
        private static readonly MCDimView instance = new MCDimView();
        public static MCDimView Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Created once by RenderDimRoot; DestroyDim only lowers it and never disposes it, and
        /// RenderDim does nothing while it is still null.
        /// </summary>
        private RootLayout dimRoot = null;
        /// <summary>
        /// The overlay currently shown; a non-null value is what makes each render path tear the
        /// old one down first.
        /// </summary>
        private Layout dimView = null;
        private Component dimComp = null;

        /// <summary>
        /// Last values passed to RenderDim; dimParams is replaced even by null, and the foot-press
        /// path reads X, Y and H from it.
        /// </summary>
        private MCCommonDefine.DimType dimType = MCCommonDefine.DimType.eDimTypeNone;
        private JsonObject dimParams = new JsonObject();

        /// <summary>
        /// Foot-press frame: topDim, midDim and bottomDim stack vertically inside dimView, and
        /// midDim holds leftDim, transparentLayout and rightDim side by side; the Comp fields are
        /// the dim fills placed inside them.
        /// </summary>
        private Layout topDim = null;
        private Layout midDim = null;
        private Layout bottomDim = null;
        private Component topComp = null;
        private Component bottomComp = null;
        private Component leftComp = null;
        private Component rightComp = null;

        private Layout leftDim = null;
        private Layout rightDim = null;
        private Layout transparentLayout = null;

        public MCDimView()
        {
        }

        /// <summary>
        /// Must run before RenderDim; later calls keep the existing root.
        /// </summary>
        public void Init()
        {
            RenderDimRoot();
        }

        private void RenderDimRoot()
        {
            if (dimRoot == null)
            {
                // Kept transparent so only the dim components add colour, and raised so it sits
                // above other content on the default layer.
                dimRoot = new RootLayout((Window.Instance).GetDefaultLayer());
                dimRoot.BackgroundColor = Color.Transparent;
                dimRoot.Name = "dimRoot";
                dimRoot.RaiseToTop();
                dimRoot.Focusable = true;
            }
        }

        /// <summary>
        /// Any other dim type builds nothing; an overlay already on screen is then just laid out
        /// again and raised.
        /// </summary>
        public void RenderDim(MCCommonDefine.DimType dimType, View parentView = null, JsonObject param = null)
        {
            if (dimRoot == null)
            {
                MCLogger.Log("dimRoot is null");
                return;
            }
            this.dimType = dimType;
            dimParams = param;
            switch (this.dimType)
            {
                case MCCommonDefine.DimType.eDimLoading:
                case MCCommonDefine.DimType.eDimPopup:
                case MCCommonDefine.DimType.eDimLongPressPopup: //popup dim
                    RenderPopupDimView(MCOSDDefines.Multi_SCREEN_W, MCOSDDefines.Multi_SCREEN_H, null);
                    break;
                case MCCommonDefine.DimType.eDimFootpress:
                    RenderFootPressDimView();
                    break;
            }

            // Null when nothing was built, e.g. foot press with null parameters and no earlier
            // overlay.
            if(dimView != null)
            {
                MCCommonFunction.UpdateLayout(dimRoot);
                dimRoot.RaiseToTop();
            }
        }

        public void DestroyDim()
        {
            MCLogger.Log($"dimView: [{dimView}]");
            // Lowered even when there is no overlay, so the empty root stops covering other
            // content.
            dimRoot?.LowerToBottom();
            if (dimView != null)
            {
                // The detector is kept for reuse: only this view is detached and the handler
                // removed, so the next render's Attach and += leave exactly one handler
                // subscribed.
                if (panGestureDetector != null)
                {
                    panGestureDetector.Detach(dimView);
                    panGestureDetector.Detected -= PanGestureDetector_Detected;
                }
                if (dimComp != null)
                {
                    // Unparented before disposal so the component leaves dimView's tree first.
                    dimComp.Unparent();
                    MCUtility.GetInstance().ComponentDispose(dimComp);
                    dimComp = null;
                }
                // Runs for both overlay kinds; dimView itself is disposed only after its
                // foot-press parts.
                Destroy4DimWgt();
                MCUtility.GetInstance().ComponentDispose(dimView);
                dimView = null;
            }
        }

        /// <summary>
        /// RenderDim passes a null parentView, so the overlay lands in dimRoot.
        /// </summary>
        private void RenderPopupDimView(int x, int y, View parentView = null)
        {
            if (dimView != null)
            {
                DestroyDim();
            }
            dimView = new Layout(LayoutTypes.LAYOUT_LINEAR_VECTICAL);
            dimView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            dimView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            dimView.LayoutParam.ExpandWidthToUIArea = true;

            dimComp = new Component();
            dimComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            dimComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            // Same theme chip as the four foot-press fills, so both overlays dim alike.
            dimComp.ThemeBackgroundColorChip = "CC_Dim50";
            MCLogger.Log("enable dim component touch event");
            dimComp.InputEnabler["Tap"] = true;
            dimComp.InputEnabler["Touch"] = true;
            dimView.Add(dimComp);

            addPanGestureDetector();

            if (parentView != null)
            {
                parentView.Add(dimView);
            }
            else
            {
                dimRoot?.Add(dimView);
            }
            MCLogger.Log("end");
        }
        public PanGestureDetector panGestureDetector = null;

        /// <summary>
        /// The detector is created lazily once and reused; each call binds it to the new dimView
        /// and subscribes the handler again, which DestroyDim undoes.
        /// </summary>
        private void addPanGestureDetector()
        {
            MCLogger.Log("");
            if (null == panGestureDetector)
            {
                panGestureDetector = new PanGestureDetector();
            }
            if (panGestureDetector != null)
            {
                panGestureDetector.Attach(dimView);
                panGestureDetector.AddDirection(PanGestureDetector.DirectionHorizontal);
                panGestureDetector.AddDirection(PanGestureDetector.DirectionVertical);
                panGestureDetector.Detected += PanGestureDetector_Detected;
            }
        }

        private void PanGestureDetector_Detected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            MCLogger.Log("");
        }

        /// <summary>
        /// With null parameters this returns before DestroyDim, leaving any earlier overlay as it
        /// was.
        /// </summary>
        private void RenderFootPressDimView()
        {
            MCLogger.Log("");
            if (dimParams == null)
            {
                return;
            }
            if (dimView != null)
            {
                DestroyDim();
            }
            dimView = new Layout(LayoutTypes.LAYOUT_LINEAR_VECTICAL);
            dimView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            dimView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            dimView.LayoutParam.ExpandWidthToUIArea = true;
            dimView.BackgroundColor = Color.Transparent;
            // Zero gap keeps the three bands flush, so no undimmed strip shows between them.
            dimView.LayoutParam.ItemGap = 0;
            dimRoot.Add(dimView);

            addPanGestureDetector();

            Render4DimWgt();
        }

        /// <summary>
        /// Geometry: the hole is FOOT_BUTTON_WIDTH times SCALE_RATIO minus one wide, e.g. 100 and 2
        /// give 199. X and Y are parsed as invariant-culture floats and shifted by the padding
        /// constants, and H is parsed as an integer and then scaled. A missing X, Y or H key gives
        /// a null node, and ToString on it throws.
        /// </summary>
        private void Render4DimWgt()
        {
            MCLogger.Log("");
            float downloadListW = MCOSDDefines.FOOT_BUTTON_WIDTH * MCOSDDefines.SCALE_RATIO - 1;
            MCLogger.Log("downloadListW = " + downloadListW.ToString());
            float itemPositionX = float.Parse(dimParams["X"].ToString(), global::System.Globalization.CultureInfo.InvariantCulture) + MCOSDDefines.DIM_PADDING_X;
            float itemPositionY = float.Parse(dimParams["Y"].ToString(), global::System.Globalization.CultureInfo.InvariantCulture) - MCOSDDefines.DIM_PADDING_Y;
            int itemH = MCUtility.GetInstance().intTryParse(dimParams["H"].ToString()) * MCOSDDefines.SCALE_RATIO;
            MCLogger.Log("itemPositionX: " + itemPositionX.ToString() + ",itemPositionY : " + itemPositionY.ToString());
            // top dim
            topDim = new Layout(LayoutTypes.LAYOUT_LINEAR_HORIZON);
            topDim.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            topDim.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            // The top band shades everything above the padded item Y.
            topDim.SizeHeight = itemPositionY;

            topComp = new Component();
            topComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            topComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            topComp.ThemeBackgroundColorChip = "CC_Dim50";
            topDim.Add(topComp);
            dimView.Add(topDim);

            // middle dim
            midDim = new Layout(LayoutTypes.LAYOUT_LINEAR_HORIZON);
            midDim.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            midDim.LayoutParam.Rearrange = RearrangeRules.HORIZONTAL_LEFT_TO_LEFT;
            midDim.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            // The middle band is one scaled item tall and carries the left fill, the hole and the
            // right fill.
            midDim.SizeHeight = itemH;
            midDim.BackgroundColor = Color.Transparent;
            midDim.LayoutParam.ItemGap = 0;
            midDim.Name = "midDim";
            dimView.Add(midDim);

            // bottom dim
            bottomDim = new Layout(LayoutTypes.LAYOUT_LINEAR_HORIZON);
            bottomDim.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            bottomDim.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WRAP_CONTENT;
            bottomComp = new Component();
            bottomComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            bottomComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            bottomComp.ThemeBackgroundColorChip = "CC_Dim50";
            bottomDim.Add(bottomComp);
            dimView.Add(bottomDim);

            // adjust sub layout
            MCCommonFunction.UpdateLayout(dimRoot);
            MCLogger.E("midDim.UnitSizeWidth :" + midDim.UnitSizeWidth.ToString() + ",midDim.UnitSizeHeight:" + midDim.UnitSizeHeight.ToString());

            // left dim
            leftDim = new Layout(LayoutTypes.LAYOUT_LINEAR_HORIZON);
            leftDim.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            leftDim.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            // In reversed layout the left fill spans from the screen edge to the mirrored hole:
            // with a scaled screen width of 1920, X of 300 and a 199-wide hole it is 1920 − 300 −
            // 199 = 1421 wide; otherwise it is simply X wide.
            if (MCGlobal.GetInstance().IsReversed)
            {
                leftDim.SizeWidth = MCOSDDefines.Multi_SCREEN_W * MCOSDDefines.SCALE_RATIO - itemPositionX - downloadListW;
            }
            else
            {
                leftDim.SizeWidth = itemPositionX;
            }
            leftDim.SizeHeight = itemH;

            leftComp = new Component();
            leftComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            leftComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            leftComp.ThemeBackgroundColorChip = "CC_Dim50";
            leftDim.Add(leftComp);
            midDim.Add(leftDim);

            // The hole has no dim component, so whatever lies under it stays visible; its width is
            // the hole width truncated to an int.
            transparentLayout = new Layout(LayoutTypes.LAYOUT_LINEAR_HORIZON);
            transparentLayout.Size2D = new Size2D((int)downloadListW, itemH);
            transparentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            transparentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            transparentLayout.BackgroundColor = Color.Transparent;
            midDim.Add(transparentLayout);

            // right dim
            rightDim = new Layout(LayoutTypes.LAYOUT_LINEAR_HORIZON);
            // Only the height is fixed here; the width is left to the layout after the left fill
            // and the hole are placed.
            rightDim.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WRAP_CONTENT;
            rightDim.SizeHeight = itemH;

            rightComp = new Component();
            rightComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            rightComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            rightComp.ThemeBackgroundColorChip = "CC_Dim50";
            rightDim.Add(rightComp);
            midDim.Add(rightDim);

            MCCommonFunction.UpdateLayout(midDim);
        }

        /// <summary>
        /// Disposes the four fills, then the inner pieces, then the midDim and bottomDim
        /// containers, and nulls each field so the next foot-press render rebuilds them all.
        /// </summary>
        private void Destroy4DimWgt()
        {
            MCUtility.GetInstance().ComponentDispose(topComp);
            topComp = null;
            MCUtility.GetInstance().ComponentDispose(bottomComp);
            bottomComp = null;
            MCUtility.GetInstance().ComponentDispose(rightComp);
            rightComp = null;
            MCUtility.GetInstance().ComponentDispose(leftComp);
            leftComp = null;

            MCUtility.GetInstance().ComponentDispose(topDim);
            topDim = null;
            MCUtility.GetInstance().ComponentDispose(transparentLayout);
            transparentLayout = null;
            MCUtility.GetInstance().ComponentDispose(leftDim);
            leftDim = null;
            MCUtility.GetInstance().ComponentDispose(rightDim);
            rightDim = null;
            MCUtility.GetInstance().ComponentDispose(midDim);
            midDim = null;
            MCUtility.GetInstance().ComponentDispose(bottomDim);
            bottomDim = null;
        }
    }
}
