// FLUX core (own code, namespace Tizen.TV.FLUX): the FLUX application and the base view of every FLUX
// component, over the NUI stand-in.
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    /// <summary>Writing direction of a view (right-to-left for Arabic and Hebrew).</summary>
    public enum UIDirection
    {
        LTR,
        RTL,
        // Names callers use for the same two directions.
        Ltr = LTR,
        LeftToRight = LTR,
        REGULAR = LTR,
        Rtl = RTL,
        RightToLeft = RTL,
        RTOL = RTL,
        LayoutRtl = RTL,
        // Names by the side where a line starts.
        Left = LTR,
        Right = RTL,
        Rtol = RTL,
    }

    /// <summary>A NUI application that uses FLUX components.</summary>
    public partial class FluxApplication : NUIApplication
    {
        public FluxApplication() : base() { }

        public FluxApplication(WindowMode windowMode) : base(windowMode) { }

        /// <summary>Whether the app builds views from XAML; bindable properties are set up only then.</summary>
        public static new bool IsUsingXaml { get; set; } = true;

        internal static bool Preinitialized { get; private set; }

        /// <summary>Prepares the application class before the UI starts (done once).</summary>
        public static void Preinitialize() => Preinitialized = true;

        /// <summary>Raised after OnResume.</summary>
        public event EventHandler Resumed;

        /// <summary>Raised after OnPause.</summary>
        public event EventHandler Paused;

        protected override void OnResume()
        {
            base.OnResume();
            Resumed?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnPause()
        {
            base.OnPause();
            Paused?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>The base view of FLUX: a NUI view with a size in layout units and a writing direction.</summary>
    public partial class FluxView : View
    {
        private UIDirection uiDirection = UIDirection.LTR;

        public FluxView() : base() { }

        public event EventHandler<DirectionChangedEventArgs> DirectionChanged;

        public UIDirection UIDirection
        {
            get => uiDirection;
            set
            {
                if (uiDirection == value)
                {
                    return;
                }
                UIDirection old = uiDirection;
                uiDirection = value;
                var args = new DirectionChangedEventArgs { PreviousDirection = old, CurrentDirection = value };
                OnDirectionChanged(args);
                DirectionChanged?.Invoke(this, args);
                foreach (View child in Children)
                {
                    if (child is FluxView flux)
                    {
                        flux.UIDirection = value;
                    }
                }
            }
        }

        internal virtual void OnDirectionChanged(DirectionChangedEventArgs e) { }

        internal UnitSize unitSize = new UnitSize(0, 0);

        /// <summary>The size in layout units; setting it sizes the view in pixels.</summary>
        public UnitSize UnitSize
        {
            get => unitSize;
            set
            {
                unitSize = value ?? new UnitSize(0, 0);
                SyncPixelSize();
            }
        }

        private Vector4 unitCornerRadius;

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

        /// <summary>
        /// The width in layout units. Where the pixel width was set apart from it (a clip area sized in pixels by
        /// its list), it is read from the pixel width; setting it sets the pixel width only.
        /// </summary>
        public int UnitSizeWidth
        {
            get => UnitToPixel(unitSize.Width) == (int)SizeWidth ? unitSize.Width : PixelToUnit(SizeWidth);
            set
            {
                unitSize.Width = value;
                SizeWidth = UnitToPixel(value);
            }
        }

        /// <summary>The height in layout units, read and set as <see cref="UnitSizeWidth"/>.</summary>
        public int UnitSizeHeight
        {
            get => UnitToPixel(unitSize.Height) == (int)SizeHeight ? unitSize.Height : PixelToUnit(SizeHeight);
            set
            {
                unitSize.Height = value;
                SizeHeight = UnitToPixel(value);
            }
        }

        internal void SetUnitSizeInternal(int width, int height)
        {
            unitSize.Width = width;
            unitSize.Height = height;
            SyncPixelSize();
        }

        private void SyncPixelSize()
        {
            SizeWidth = UnitToPixel(unitSize.Width);
            SizeHeight = UnitToPixel(unitSize.Height);
        }


        public int UnitToPixel(float unit) => DisplayMetrics.Instance.UnitToPixel(unit);

        /// <summary>Adds a child view (FLUX name for Add).</summary>
        public void Attach(View child) => Add(child);

        /// <summary>Removes a child view (FLUX name for Remove).</summary>
        public void Detach(View child) => Remove(child);

        public int PixelToUnit(float pixel) => DisplayMetrics.Instance.PixelToUnit(pixel);

        public class DirectionChangedEventArgs : EventArgs
        {
            public UIDirection PreviousDirection { get; set; }
            public UIDirection CurrentDirection { get; set; }
        }
    }
}
