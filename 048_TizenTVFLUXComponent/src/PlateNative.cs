/*
 * Maps the abstract plate drawing steps onto native view properties: corner radius for round,
 * rounded and square shapes, a background image or color, and borderline color and width. The
 * borderline is set to sit inside the plate's edge when it is constructed.
 */
using System;

namespace Tizen.TV.FLUX.Component
{
    internal class PlateNative : PlateShape
    {
        private const float relativeRoundCornerValue = 0.5f;
        private const float absoluteRectCornerValue = 0;
        /// <summary>
        /// A BorderlineOffset of -1 draws the border inside the view's edge instead of centered on
        /// it or outside it.
        /// </summary>
        private const float innerBorderlineOffset = -1;

        internal PlateNative(string plateType) : base(plateType)
        {
            BorderlineOffset = innerBorderlineOffset;
        }

        internal override void DrawRound()
        {
            // Uses the larger window dimension as the corner radius, a value large enough to round
            // the corners as far as the plate's size allows.
            UnitCornerRadius = (NUI.Vector4)(NUI.Window.Instance.WindowSize.Width >
                    NUI.Window.Instance.WindowSize.Height
                    ? NUI.Window.Instance.WindowSize.Width
                    : NUI.Window.Instance.WindowSize.Height);
        }

        internal override void DrawRoundRect()
        {
            UnitCornerRadius = (NUI.Vector4)(float)UnitRadius;
        }

        internal override void DrawRect()
        {
            UnitCornerRadius =
                (NUI.Vector4)absoluteRectCornerValue;
        }

        internal override void DrawBackground()
        {
            // A background image takes precedence, and the plain plane color is used only when no
            // image URL is set.
            if (!String.IsNullOrEmpty(BackgroundResourceURL))
            {
                BackgroundImage = BackgroundResourceURL;
            }
            else
            {
                BackgroundColor = PlaneColor;
            }
        }

        internal override void DrawStrokeColor()
        {
            BorderlineColor = StrokeColor;
        }

        internal override void UpdateStrokeWidth()
        {
            BorderlineWidth = (float)StrokeWidth;
        }
    }
}
