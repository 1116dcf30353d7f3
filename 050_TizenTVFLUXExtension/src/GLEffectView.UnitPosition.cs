namespace Tizen.TV.FLUX.Extension
{
    public partial class GLEffectView
    {
        private float unitPositionX;
        private float unitPositionY;

        /// <summary>The left edge in layout units; setting it places the view in pixels.</summary>
        public float UnitPositionX
        {
            get => unitPositionX;
            set
            {
                unitPositionX = value;
                PositionX = DisplayMetrics.Instance.UnitToPixel(value);
            }
        }

        /// <summary>The top edge in layout units; setting it places the view in pixels.</summary>
        public float UnitPositionY
        {
            get => unitPositionY;
            set
            {
                unitPositionY = value;
                PositionY = DisplayMetrics.Instance.UnitToPixel(value);
            }
        }
    }
}
