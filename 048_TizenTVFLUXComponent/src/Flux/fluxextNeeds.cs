using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public static partial class TVWindow
    {
        /// <summary>The display resource ID of a window: the program's one window is resource 1; no window gives 0.</summary>
        public static int GetResourceID(Window window) => window == null ? 0 : 1;
    }

    public partial class FluxView
    {
        private UnitSize unitSize;
        private Vector4 unitCornerRadius;

        /// <summary>The size in layout units; setting it sizes the view in pixels.</summary>
        public UnitSize UnitSize
        {
            get => unitSize;
            set
            {
                unitSize = value;
                if (value != null)
                {
                    Size2D = new Size2D(UnitToPixel(value.Width), UnitToPixel(value.Height));
                }
            }
        }

        /// <summary>The corner radius in layout units; setting it sets the pixel corner radius.</summary>
        public Vector4 UnitCornerRadius
        {
            get => unitCornerRadius;
            set
            {
                unitCornerRadius = value;
                CornerRadius = value == null ? null : new Vector4(UnitToPixel(value.X), UnitToPixel(value.Y), UnitToPixel(value.Z), UnitToPixel(value.W));
            }
        }
    }
}
