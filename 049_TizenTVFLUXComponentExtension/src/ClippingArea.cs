/*
 * Sizes and places a clipping view so a component can show content beyond its own bounds, then
 * moves the content view by the opposite offset so that content stays where it was. Callers set
 * ExpandingType and, where margins are needed, ClippingUnitArea, then call UpdateClippingArea. The
 * type string picks one strategy. Each strategy computes a position and size and passes them to
 * ExpandClippingArea. The ClippingUnitArea setter converts the unit margins to pixels once and
 * keeps them in clippingPixelArea, which every strategy reads. One set of overloads also takes a
 * viewRoot whose local position is cancelled, and a second set uses root as the only reference.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class ClippingArea
    {
        public bool IsScalable { get; set; } = false;
        /// <summary>
        /// Picks the strategy. Null or empty turns clipping off, and the four recognized values are
        /// matched case-sensitively. Any other string returns without touching clipRoot.
        /// </summary>
        public string ExpandingType { get; set; } = null;

        /*
         * ComponentBase root, ComponentBase viewRoot, ComponentBase clipRoot, ComponentBase viewArea 를 파라미터로 받아서 처리을 해주는데 각 파라미터의 역할은 아래와 같다.
         * root: Flux.ListRow와 같이 해당 컴포넌트의 기준이 되는 뷰
         * viewRoot: List.ListRowAreaView와 같이 해당 컴포넌트의 처리를 위한 뷰
         * clipRoot: 클립핑 기준 영역을 처리할 뷰(주의: ClipView은 내부 처리시 본 컴포넌트의 특성에 의해 추가 여백이 생성될 수 있음)
         * viewArea: root 뷰에서 리사이클 처리를 할 목적의 서브 액터를 가지고 있는 뷰
        */

        private Extents clippingUnitArea = null;
        /// <summary>
        /// Pixel copy of the unit margins. It starts at zero so that strategies other than Fixed
        /// can read it even when no unit area was ever set.
        /// </summary>
        private Extents clippingPixelArea = new Extents(0, 0, 0, 0);
        /// <summary>
        /// Passed to DisplayMetrics.UnitToPixel on every conversion in this class.
        /// </summary>
        private readonly bool isScalable = false;

        public ClippingArea()
        {
        }

        public Extents ClippingUnitArea
        {
            get
            {
                return clippingUnitArea;
            }
            // Assigning a value converts all four sides immediately, so any later change to the
            // Extents object itself is not reflected in the pixel copy.
            set
            {
                clippingUnitArea = value;
                if (clippingUnitArea != null)
                {
                    // Each side is written into the existing Extents instance. In the default
                    // unchecked context the ushort cast keeps only the low 16 bits of the pixel
                    // value.
                    clippingPixelArea.Start = (ushort)UnitToPixel(clippingUnitArea.Start);
                    clippingPixelArea.End = (ushort)UnitToPixel(clippingUnitArea.End);
                    clippingPixelArea.Top = (ushort)UnitToPixel(clippingUnitArea.Top);
                    clippingPixelArea.Bottom = (ushort)UnitToPixel(clippingUnitArea.Bottom);
                }
                else
                {
                    // A null unit area resets the pixel margins to a fresh all-zero Extents, so
                    // later strategies add nothing for margins.
                    clippingPixelArea = new Extents(0, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Dispatches on ExpandingType. Every branch that runs writes to clipRoot, so clipRoot must
        /// not be null. The non-disabled branches also write viewArea and read root.
        /// </summary>
        internal void UpdateClippingArea(ComponentBase root, ComponentBase viewRoot, ComponentBase clipRoot, ComponentBase viewArea)
        {
            if (string.IsNullOrEmpty(ExpandingType))
            {
                FluxExLogger.DebugP("ExpandingType is null -> Disabled");
                clipRoot.ClippingMode = ClippingModeType.Disabled;
            }
            else if (ExpandingType.Equals("Fixed"))
            {
                ExpandClippingFixedArea(root, viewRoot, clipRoot, viewArea);
            }
            else if (ExpandingType.Equals("ScreenArea"))
            {
                ExpandClippingScreenArea(root, viewRoot, clipRoot, viewArea);
            }
            else if (ExpandingType.Equals("UIArea"))
            {
                ExpandClippingUIArea(root, viewRoot, clipRoot, viewArea);
            }
            else if (ExpandingType.Equals("ScreenAreaRightOnly"))
            {
                ExpandClippingScreenAreaRightOnly(root, viewRoot, clipRoot, viewArea);
            }
        }

        /// <summary>
        /// Grows the clip rectangle by the margins on every side. Example: root 400x100, Start 20,
        /// End 30, Top 10, Bottom 10, LTR, null viewRoot gives clipRoot (-20,-10) with size
        /// 450x120, and viewArea is moved to (20,10).
        /// </summary>
        private void ExpandClippingFixedArea(ComponentBase root, ComponentBase viewRoot, ComponentBase clipRoot, ComponentBase viewArea)
        {
            // Without margins clipping is turned off and clipRoot only takes root's size. Its
            // position and viewArea are left as they were.
            if (ClippingUnitArea == null)
            {
                FluxExLogger.DebugP("ClippingUnitArea is null");
                clipRoot.ClippingMode = ClippingModeType.Disabled;
                clipRoot.SizeWidth = root.SizeWidth;
                clipRoot.SizeHeight = root.SizeHeight;
                return;
            }

            // In right-to-left layout the End margin lies on the left, so it becomes the
            // horizontal offset instead of Start.
            ushort xPixelArea = root.UIDirection == UIDirection.RTL ? clippingPixelArea.End : clippingPixelArea.Start;
            // When viewRoot is null only the margin is applied. Example: margin 20 and viewRoot
            // x 10 give -30; a null viewRoot gives -20.
            float convertedPositionX = -xPixelArea - (viewRoot?.PositionX ?? 0);
            float convertedPositionY = -clippingPixelArea.Top - (viewRoot?.PositionY ?? 0);
            float DstWidth = root.SizeWidth + clippingPixelArea.Start + clippingPixelArea.End;
            float DstHeight = root.SizeHeight + clippingPixelArea.Top + clippingPixelArea.Bottom;

            ExpandClippingArea(clipRoot, viewArea, convertedPositionX, convertedPositionY, DstWidth, DstHeight);
        }

        private void ExpandClippingScreenArea(ComponentBase root, ComponentBase viewRoot, ComponentBase clipRoot, ComponentBase viewArea)
        {
            // The reference view is viewRoot when present, otherwise root. Its accumulated x is
            // cancelled so the clip rectangle starts where that x sum is zero. Example: absolute x
            // 150 gives clipRoot x -150 and viewArea x 150.
            GetAbsolutePosition(viewRoot != null ? viewRoot : root, out int originX, out int originY);

            float convertedPositionX = -originX;
            float convertedPositionY = -clippingPixelArea.Top - (viewRoot?.PositionY ?? 0);
            // Width is the whole UI area converted to pixels, independent of root's width. Height
            // still uses the margins, which are zero when ClippingUnitArea is null.
            float DstWidth = UnitToPixel(PolicyManager.Instance.UIAreaUnitSize.Width);
            float DstHeight = root.SizeHeight + clippingPixelArea.Top + clippingPixelArea.Bottom;

            ExpandClippingArea(clipRoot, viewArea, convertedPositionX, convertedPositionY, DstWidth, DstHeight);
        }

        private void ExpandClippingUIArea(ComponentBase root, ComponentBase viewRoot, ComponentBase clipRoot, ComponentBase viewArea)
        {
            GetAbsolutePosition(viewRoot != null ? viewRoot : root, out int originX, out int originY);

            // Like ScreenArea, but starts Margin.X inside the left edge and removes Margin.X plus
            // Margin.Y from the width. Example: a UI width of 1920 px, margins 100 and 80, and
            // origin 150 give x -50 and width 1740.
            float convertedPositionX = -originX + PolicyManager.Instance.Margin.X;
            float convertedPositionY = -clippingPixelArea.Top - (viewRoot?.PositionY ?? 0);
            float DstWidth = UnitToPixel(PolicyManager.Instance.UIAreaUnitSize.Width) - (PolicyManager.Instance.Margin.X + PolicyManager.Instance.Margin.Y);
            float DstHeight = root.SizeHeight + clippingPixelArea.Top + clippingPixelArea.Bottom;

            ExpandClippingArea(clipRoot, viewArea, convertedPositionX, convertedPositionY, DstWidth, DstHeight);
        }

        private void ExpandClippingScreenAreaRightOnly(ComponentBase root, ComponentBase viewRoot, ComponentBase clipRoot, ComponentBase viewArea)
        {
            // Uses root's absolute position even when viewRoot is given.
            GetAbsolutePosition(root, out int originX, out int originY);

            // The left edge stays at the reference view, and only viewRoot's local x is cancelled.
            // The width then runs from root's absolute x to the UI area's right edge, e.g. 1920 -
            // 300 = 1620.
            float convertedPositionX = viewRoot != null ? -viewRoot.PositionX : 0;
            float convertedPositionY = -clippingPixelArea.Top - (viewRoot?.PositionY ?? 0);
            float DstWidth = UnitToPixel(PolicyManager.Instance.UIAreaUnitSize.Width) - originX;
            float DstHeight = root.SizeHeight + clippingPixelArea.Top + clippingPixelArea.Bottom;

            ExpandClippingArea(clipRoot, viewArea, convertedPositionX, convertedPositionY, DstWidth, DstHeight);
        }


        /// <summary>
        /// Applies the computed geometry. viewArea is then set to the negated clipRoot position,
        /// read back after assignment, so content keeps its on-screen place while the clip
        /// rectangle moves. Clipping is enabled last, after the size is in place.
        /// </summary>
        private static void ExpandClippingArea(ComponentBase clipRoot, ComponentBase viewArea, float clipRootPositionX, float clipRootPositionY, float clipRootSizeWidth, float clipRootSizeHeight)
        {
            clipRoot.PositionX = clipRootPositionX;
            clipRoot.PositionY = clipRootPositionY;
            clipRoot.SizeWidth = clipRootSizeWidth;
            clipRoot.SizeHeight = clipRootSizeHeight;

            viewArea.PositionX = -clipRoot.PositionX;
            viewArea.PositionY = -clipRoot.PositionY;

            clipRoot.ClippingMode = ClippingModeType.ClipToBoundingBox;
        }

        #region Component V1.5
        /// <summary>
        /// Three-view variant. Offsets are relative to root alone because no intermediate view
        /// position is subtracted.
        /// </summary>
        internal void UpdateClippingArea(ComponentBase root, ComponentBase clipRoot, ComponentBase viewArea)
        {
            if (string.IsNullOrEmpty(ExpandingType))
            {
                FluxExLogger.DebugP("ExpandingType is null -> Disabled");
                clipRoot.ClippingMode = ClippingModeType.Disabled;
            }
            else if (ExpandingType.Equals("Fixed"))
            {
                ExpandClippingFixedArea(root, clipRoot, viewArea);
            }
            else if (ExpandingType.Equals("ScreenArea"))
            {
                ExpandClippingScreenArea(root, clipRoot, viewArea);
            }
            else if (ExpandingType.Equals("UIArea"))
            {
                ExpandClippingUIArea(root, clipRoot, viewArea);
            }
            else if (ExpandingType.Equals("ScreenAreaRightOnly"))
            {
                ExpandClippingScreenAreaRightOnly(root, clipRoot, viewArea);
            }
        }

        private void ExpandClippingFixedArea(ComponentBase root, ComponentBase clipRoot, ComponentBase viewArea)
        {
            if (ClippingUnitArea == null)
            {
                FluxExLogger.DebugP("ClippingUnitArea is null");
                clipRoot.ClippingMode = ClippingModeType.Disabled;
                clipRoot.SizeWidth = root.SizeWidth;
                clipRoot.SizeHeight = root.SizeHeight;
                return;
            }

            ushort xPixelArea = root.UIDirection == UIDirection.RTL ? clippingPixelArea.End : clippingPixelArea.Start;

            float convertedPositionX = -xPixelArea;
            // Negating a ushort yields an int. Passing an int Y is what routes these calls to the
            // int-typed ExpandClippingArea overload below.
            int convertedPositionY = -clippingPixelArea.Top;
            float DstWidth = root.SizeWidth + clippingPixelArea.Start + clippingPixelArea.End;
            float DstHeight = root.SizeHeight + clippingPixelArea.Top + clippingPixelArea.Bottom;

            ExpandClippingArea(clipRoot, viewArea, convertedPositionX, convertedPositionY, DstWidth, DstHeight);
        }

        private void ExpandClippingScreenArea(ComponentBase root, ComponentBase clipRoot, ComponentBase viewArea)
        {
            GetAbsolutePosition(root, out int originX, out int originY);

            float convertedPositionX = -originX;
            int convertedPositionY = -clippingPixelArea.Top;
            float DstWidth = UnitToPixel(PolicyManager.Instance.UIAreaUnitSize.Width);
            float DstHeight = root.SizeHeight + clippingPixelArea.Top + clippingPixelArea.Bottom;

            ExpandClippingArea(clipRoot, viewArea, convertedPositionX, convertedPositionY, DstWidth, DstHeight);
        }

        private void ExpandClippingUIArea(ComponentBase root, ComponentBase clipRoot, ComponentBase viewArea)
        {
            GetAbsolutePosition(root, out int originX, out int originY);

            float convertedPositionX = -originX + PolicyManager.Instance.Margin.X;
            int convertedPositionY = -clippingPixelArea.Top;
            float DstWidth = UnitToPixel(PolicyManager.Instance.UIAreaUnitSize.Width) - (PolicyManager.Instance.Margin.X + PolicyManager.Instance.Margin.Y);
            float DstHeight = root.SizeHeight + clippingPixelArea.Top + clippingPixelArea.Bottom;

            ExpandClippingArea(clipRoot, viewArea, convertedPositionX, convertedPositionY, DstWidth, DstHeight);
        }

        private void ExpandClippingScreenAreaRightOnly(ComponentBase root, ComponentBase clipRoot, ComponentBase viewArea)
        {
            GetAbsolutePosition(root, out int originX, out int originY);

            // Unlike the four-view version, this starts Margin.X inside the UI area's left edge
            // and spans to its right edge. Example: a UI width of 1920 px, margin 100 and origin
            // 150 give x -50 and width 1820.
            float convertedPositionX = -originX + PolicyManager.Instance.Margin.X;
            int convertedPositionY = -clippingPixelArea.Top;
            float DstWidth = UnitToPixel(PolicyManager.Instance.UIAreaUnitSize.Width) - PolicyManager.Instance.Margin.X;
            float DstHeight = root.SizeHeight + clippingPixelArea.Top + clippingPixelArea.Bottom;

            ExpandClippingArea(clipRoot, viewArea, convertedPositionX, convertedPositionY, DstWidth, DstHeight);
        }

        private static void ExpandClippingArea(ComponentBase clipRoot, ComponentBase viewArea, float clipRootPositionX, int clipRootPositionY, float clipRootSizeWidth, float clipRootSizeHeight)
        {
            clipRoot.PositionX = clipRootPositionX;
            clipRoot.PositionY = clipRootPositionY;
            clipRoot.SizeWidth = clipRootSizeWidth;
            clipRoot.SizeHeight = clipRootSizeHeight;

            viewArea.PositionX = -clipRoot.PositionX;
            viewArea.PositionY = -clipRoot.PositionY;

            clipRoot.ClippingMode = ClippingModeType.ClipToBoundingBox;
        }


        #endregion

        #region private_function
        /// <summary>
        /// Sums the local positions of the view and each ancestor until GetParent yields something
        /// that is not a View. Each term is truncated to int before adding (10.7 + 20 gives 30),
        /// and scale or rotation are not applied.
        /// </summary>
        private void GetAbsolutePosition(FluxView view, out int absX, out int absY)
        {
            absX = absY = 0;

            View target = view;
            while (target != null)
            {
                absX += (int)target.PositionX;
                absY += (int)target.PositionY;
                target = target.GetParent() as View;
            }
        }

        private int UnitToPixel(int unit)
        {
            return DisplayMetrics.Instance.UnitToPixel(unit, isScalable);
        }
        #endregion
    }
}
