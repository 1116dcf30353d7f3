/*
 * Tracks window orientation and turns NUI window resize notifications into a ScreenRotate event
 * carrying both a RotationType and the local Orientation value. Init subscribes the shared Current
 * instance to Window.Instance.Resized. On each resize, WindowRotated reads the window orientation,
 * ignores NoOrientationPreference and unchanged values, stores the new one and raises the event.
 * DeInit unsubscribes, disposes and clears Current, so Current is null afterwards.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Com.Quavilor.TV.NotificationApp
{
    public class RotateManager
    {
        /// <summary>
        /// Local orientation values. Invalid is never produced by ConvertOrientationType.
        /// </summary>
        public enum Orientation
        {
            Invalid = -1,
            Portrait = 0,
            Landscape = 1,
            PortraitReveresed = 2,
            LandscapeRevered = 3
        }

        /// <summary>
        /// Payload of ScreenRotate; both fields are derived from the same window orientation.
        /// </summary>
        public class RotationChangedEventArgs : EventArgs
        {
            public readonly RotationType type;
            public readonly Orientation orientation;
            public RotationChangedEventArgs(RotationType type, Orientation orientation)
            {
                this.type = type;
                this.orientation = orientation;
            }
        }

        /// <summary>
        /// Starts as Landscape, so a first resize that reports Landscape raises no event.
        /// </summary>
        private Tizen.NUI.Window.WindowOrientation currentOrientation = Tizen.NUI.Window.WindowOrientation.Landscape;

        /// <summary>
        /// Shared instance that Init and DeInit act on. It is publicly settable and becomes null
        /// after DeInit.
        /// </summary>
        public static RotateManager Current { get; set; } = new RotateManager();
        public RotateManager() { }

        /// <summary>Raised when Screen rotate.</summary>
        public event System.EventHandler<RotationChangedEventArgs> ScreenRotate;

        /// <summary>
        /// run this func on app init state
        /// </summary>
        public static void Init()
        {
            NotiLogger.Error("Init RotateManager");
            // Binds whichever instance Current holds at this moment, so Current must be non-null
            // here.
            Tizen.NUI.Window.Instance.Resized += Current.WindowRotated;
        }

        /// <summary>
        /// run this func on app terminate state
        /// </summary>
        public static void DeInit()
        {
            // The null check makes repeated DeInit calls do nothing.
            if (Current != null)
            {
                Tizen.NUI.Window.Instance.Resized -= Current.WindowRotated;
                Current.Dispose();
                Current = null;
            }
        }

        protected virtual void Dispose()
        {
            return;
        }

        /// <summary>
        /// Raises ScreenRotate with a null sender. With no subscribers it logs an error and
        /// returns.
        /// </summary>
        protected void NotifyScreenRotated(Tizen.NUI.Window.WindowOrientation orientation)
        {
            if (ScreenRotate == null)
            {
                NotiLogger.Error("no EventHandlers to be propagated !!");
                return;
            }
            ScreenRotate(null, new RotationChangedEventArgs(ConvertRotationType(orientation), ConvertOrientationType(orientation)));
        }

        /// <summary>
        /// Resized also fires for plain size changes, so the orientation is re-read and compared.
        /// Example: stored Landscape, next PortraitInverse. The new value is stored and the event
        /// carries VerticalReversed and PortraitReveresed.
        /// </summary>
        private void WindowRotated(object sender, Tizen.NUI.Window.ResizedEventArgs e)
        {
            var nextOrientation = Tizen.NUI.Window.Instance.GetCurrentOrientation();
            if (nextOrientation == Tizen.NUI.Window.WindowOrientation.NoOrientationPreference)
            {
                NotiLogger.Info("Window is not rotated");
                return;
            }

            NotiLogger.Info($"WindowRotated {currentOrientation} -> {nextOrientation}");

            if (nextOrientation == currentOrientation) return;
            currentOrientation = nextOrientation;
            NotifyScreenRotated(currentOrientation);
        }

        /// <summary>
        /// Get the Current Screen Rotation Type.
        /// </summary>
        public RotationType CurrentRotationType
        {
            // Derived from the last orientation stored by WindowRotated.
            get
            {
                return ConvertRotationType(currentOrientation);
            }
            // The assigned value is ignored; the setter only logs.
            set
            {
                NotiLogger.Debug("can't be set");
            }
        }

        /// <summary>
        /// Portrait maps to Horizontal. Landscape and any orientation not listed map to Vertical.
        /// </summary>
        private RotationType ConvertRotationType(Tizen.NUI.Window.WindowOrientation orientation)
        {
            switch(orientation)
            {
                case Tizen.NUI.Window.WindowOrientation.Portrait: return RotationType.Horizontal;
                case Tizen.NUI.Window.WindowOrientation.LandscapeInverse: return RotationType.HorizontalReversed;
                case Tizen.NUI.Window.WindowOrientation.PortraitInverse: return RotationType.VerticalReversed;
                case Tizen.NUI.Window.WindowOrientation.Landscape: default: return RotationType.Vertical;
            }
        }

        /// <summary>
        /// Each listed orientation maps to its same-named value, and anything unlisted becomes
        /// Landscape.
        /// </summary>
        private Orientation ConvertOrientationType(Tizen.NUI.Window.WindowOrientation orientation)
        {
            switch(orientation)
            {
                case Tizen.NUI.Window.WindowOrientation.Portrait: return Orientation.Portrait;
                case Tizen.NUI.Window.WindowOrientation.PortraitInverse: return Orientation.PortraitReveresed;
                case Tizen.NUI.Window.WindowOrientation.LandscapeInverse: return Orientation.LandscapeRevered;
                case Tizen.NUI.Window.WindowOrientation.Landscape: default: return Orientation.Landscape;
            }
        }
    }
}
