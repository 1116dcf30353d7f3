// FLUX core (own code, namespace Tizen.TV.FLUX): the FLUX application and the base view of every FLUX
// component, over the NUI stand-in.
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;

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

        /// <summary>Runs the action later on the UI (main loop) thread.</summary>
        public void ToUIThreadPost(Action action) => CoreApplication.Post(action);

        /// <summary>Asks for full render speed for a while (milliseconds; 0 = the default time). Nothing to speed up here.</summary>
        public void RenderThreadBoostUp(uint timeout = 0)
        {
            FluxLogger.Debug($"RenderThreadBoostUp {timeout}");
        }

        /// <summary>Loads the fonts before the first view is made; FLUX draws nothing here, so there is nothing to load.</summary>
        protected void FontPreInitialize()
        {
        }

        /// <summary>The kinds of resource loading a completion callback waits for.</summary>
        public enum ResourceTaskType
        {
            AllTask,
        }

        /// <summary>
        /// Calls callback once the resource tasks of the type are done, at the latest after timeout ms. Resources
        /// load synchronously here, so the callback is posted to the main loop at once.
        /// </summary>
        public static void AddResourceTaskCompletedCallback(Action<object> callback, int timeout, ResourceTaskType type)
        {
            if (callback == null)
            {
                return;
            }
            var timer = new Tizen.NUI.Timer(1);
            timer.Tick += (s, e) =>
            {
                callback(type);
                return false;
            };
            timer.Start();
        }

        /// <summary>Set before the application is made: every component scales with the screen.</summary>
        public static bool IsAllScalable { get; set; }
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

        private bool isScalable = true;

        /// <summary>Whether the view follows the UI scale factor (a component keeps its own flag, ComponentBase.IsScalable).</summary>
        public bool IsScalable
        {
            get => this is Component.ComponentBase component ? component.IsScalable : isScalable;
            set
            {
                if (this is Component.ComponentBase component)
                {
                    component.IsScalable = value;
                }
                else
                {
                    isScalable = value;
                }
            }
        }

        /// <summary>Whether the view takes IsScalable from its parent.</summary>
        public bool InheritIsScalable { get; set; }

        public UnitSize MinimumUnitSize { get; set; }

        private UnitSize maximumUnitSize;

        /// <summary>The largest size the view may take; by default the window's size.</summary>
        public UnitSize MaximumUnitSize
        {
            get => maximumUnitSize ??= TVWindow.GetWindowUnitSize(Window.Instance);
            set => maximumUnitSize = value;
        }

        /// <summary>Another name of DirectionChanged.</summary>
        public event EventHandler<DirectionChangedEventArgs> UIDirectionChangedEvent
        {
            add => DirectionChanged += value;
            remove => DirectionChanged -= value;
        }
    }
}
