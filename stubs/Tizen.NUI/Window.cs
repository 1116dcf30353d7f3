// Stand-in for the toolkit's Window and Layer (Tizen.NUI): one default window holding ordered layers
// of views, its key/touch/focus/resize events, auxiliary hints and other window settings kept as
// values. The host prints the visible view tree of this window (PrintTree). The window gains the focus once the app
// has resumed (the toolkit gives it then), so FocusChanged reports FocusGained on the loop's next turn after OnResume,
// and loses it when it is hidden or lowered (before the app's pause). Each window gets its own non-zero native window
// handle (GetNativeWindowHandler), which key grabbing takes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class Layer : Container
    {
        private bool visible = true;
        internal Window window;

        public Layer() { }

        public string Name { get; set; } = "";

        public bool Visibility
        {
            get => visible;
            set => visible = value;
        }

        public float Opacity { get; set; } = 1f;
        public bool Consumed { get; private set; }
        public bool HoverConsumed { get; private set; }

        public uint Depth => window == null ? 0u : (uint)window.layers.IndexOf(this);

        public override Container GetParent() => null;

        internal override Window OwnerWindow => window;

        public void SetTouchConsumed(bool consume) => Consumed = consume;
        public void SetHoverConsumed(bool consume) => HoverConsumed = consume;

        public void RaiseToTop() => window?.MoveLayer(this, int.MaxValue);
    }



    public class Window : BaseHandle
    {
        private static Window instance;
        internal readonly List<Layer> layers = new List<Layer>();
        private readonly Dictionary<uint, KeyValuePair<string, string>> hints = new Dictionary<uint, KeyValuePair<string, string>>();
        private readonly List<WindowOrientation> availableOrientations = new List<WindowOrientation>();
        private uint nextHint = 1;
        private bool visible = true;
        private bool acceptFocus = true;
        private Size2D size = new Size2D(1920, 1080);

        public Window() : this("", null, false) { }

        public Window(string name, Rectangle windowPosition = null, bool isTranslucent = false)
        {
            Title = name;
            Transparency = isTranslucent;
            if (windowPosition != null)
            {
                WindowPosition = new Position2D(windowPosition.X, windowPosition.Y);
                if (windowPosition.Width > 0 && windowPosition.Height > 0)
                {
                    size = new Size2D(windowPosition.Width, windowPosition.Height);
                }
            }
            var root = new Layer { Name = "RootLayer" };
            AddLayer(root);
            if (instance == null)
            {
                instance = this;
            }
        }

        /// <summary>The default window of the program.</summary>
        public static Window Instance => instance ?? (instance = new Window());

        public static Window Default => Instance;

        public static Window Get(View view) => view?.OwnerWindow ?? Instance;

        public static bool IsInstalled() => true;

        // Events
        public event EventHandler<KeyEventArgs> KeyEvent;
        public event EventHandler<TouchEventArgs> TouchEvent;
        public event ReturnTypeEventHandler<object, TouchEventArgs, bool> InterceptTouchEvent;
        public event EventHandlerWithReturnType<object, KeyEventArgs, bool> InterceptKeyEvent;
        public event EventHandler<HoverEventArgs> HoverEvent;
        public event EventHandler<ResizedEventArgs> Resized;
        public event EventHandler<FocusChangedEventArgs> FocusChanged;
        public event EventHandler<VisibilityChangedEventArgs> VisibilityChanged;
        public event EventHandler<WindowOrientationChangedEventArgs> OrientationChanged;

        // Layers
        public Layer GetDefaultLayer() => layers[0];

        public void AddLayer(Layer layer)
        {
            if (layer == null || layers.Contains(layer))
            {
                return;
            }
            layer.window?.RemoveLayer(layer);
            layers.Add(layer);
            layer.window = this;
        }

        public void RemoveLayer(Layer layer)
        {
            if (layer != null && layers.Remove(layer))
            {
                layer.window = null;
            }
        }

        internal void MoveLayer(Layer layer, int index)
        {
            int old = layers.IndexOf(layer);
            if (old < 0)
            {
                return;
            }
            layers.RemoveAt(old);
            if (index > old)
            {
                index--;
            }
            layers.Insert(Math.Max(0, Math.Min(index, layers.Count)), layer);
        }

        public void Add(View view) => GetDefaultLayer().Add(view);

        public void Remove(View view) => view?.GetParent()?.Remove(view);

        // Geometry
        public Size2D WindowSize
        {
            get => new Size2D(size.Width, size.Height);
            set
            {
                if (value == null || (value.Width == size.Width && value.Height == size.Height))
                {
                    return;
                }
                size = new Size2D(value.Width, value.Height);
                Resized?.Invoke(this, new ResizedEventArgs { WindowSize = WindowSize });
            }
        }

        public Size2D Size { get => WindowSize; set => WindowSize = value; }

        public Position2D WindowPosition { get; set; } = new Position2D(0, 0);

        public Rectangle WindowPositionSize
        {
            get => new Rectangle(WindowPosition.X, WindowPosition.Y, size.Width, size.Height);
            set
            {
                WindowPosition = new Position2D(value.X, value.Y);
                WindowSize = new Size2D(value.Width, value.Height);
            }
        }

        public Size2D GetWindowUnitSize() => WindowSize;

        // State
        public string Title { get; set; }
        public Color BackgroundColor { get; set; } = Color.Black;
        public WindowType Type { get; set; } = WindowType.Normal;
        public RenderingBehaviorType RenderingBehavior { get; set; }
        public bool Transparency { get; private set; }
        public bool IsOpaque { get; private set; }
        public NotificationLevel NotificationLevel { get; private set; } = NotificationLevel.None;
        public Rectangle InputRegion { get; private set; }
        public bool IsMinimized { get; private set; }

        public bool IsVisible() => visible;

        public void Show() => SetVisible(true);
        public void Hide()
        {
            HideCount++;
            SetVisible(false);
        }

        private void SetVisible(bool value)
        {
            if (visible != value)
            {
                bool shown = IsShown;
                visible = value;
                VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs { Visibility = value });
                OnShownChanged(shown);
            }
        }

        /// <summary>Raise brings a lowered window back to the front; Lower puts it below the other apps' windows (not seen).</summary>
        public void Raise() => SetLowered(false);
        public void Lower() => SetLowered(true);
        public void Activate()
        {
            Raise();
            Show();
        }

        private bool lowered;

        /// <summary>Hide calls so far (a launch raise leaves a window hidden while it was handled as it is).</summary>
        internal int HideCount { get; private set; }

        /// <summary>The user sees the window: shown and not lowered.</summary>
        internal bool IsShown => visible && !lowered;

        /// <summary>The default window came to be seen or stopped being seen (the platform resumes or pauses the app).</summary>
        internal static event Action ShownChanged;

        private void SetLowered(bool value)
        {
            bool shown = IsShown;
            lowered = value;
            OnShownChanged(shown);
        }

        private void OnShownChanged(bool before)
        {
            if (before != IsShown && this == instance)
            {
                ShownChanged?.Invoke();
            }
        }

        private bool hasFocus;

        /// <summary>The window gains (or loses) the input focus: FocusChanged is raised when that changes it.</summary>
        internal void SetFocus(bool gained)
        {
            if (hasFocus != gained)
            {
                hasFocus = gained;
                FocusChanged?.Invoke(this, new FocusChangedEventArgs { FocusGained = gained });
            }
        }

        public void Minimize(bool minimize) => IsMinimized = minimize;
        public void RenderOnce() { }
        public void KeepRendering(float durationSeconds) { }

        public void SetAcceptFocus(bool accept) => acceptFocus = accept;
        public bool IsFocusAcceptable() => acceptFocus;

        private static int lastNativeWindow;
        private IntPtr nativeWindowHandler;

        /// <summary>The handle of this window's native window.</summary>
        public IntPtr GetNativeWindowHandler()
        {
            if (nativeWindowHandler == IntPtr.Zero)
            {
                nativeWindowHandler = new IntPtr(Interlocked.Increment(ref lastNativeWindow));
            }
            return nativeWindowHandler;
        }

        public void SetTransparency(bool transparent) => Transparency = transparent;
        public void SetOpaqueState(bool opaque) => IsOpaque = opaque;

        public bool SetNotificationLevel(NotificationLevel level)
        {
            NotificationLevel = level;
            return true;
        }

        public void SetInputRegion(Rectangle inputRegion) => InputRegion = inputRegion;

        // Orientation
        public WindowOrientation PreferredOrientation { get; private set; } = WindowOrientation.Landscape;

        public void AddAvailableOrientation(WindowOrientation orientation)
        {
            if (!availableOrientations.Contains(orientation))
            {
                availableOrientations.Add(orientation);
            }
        }

        public WindowOrientation GetCurrentOrientation() => PreferredOrientation;

        // Auxiliary hints
        public uint AddAuxiliaryHint(string hint, string value)
        {
            foreach (var pair in hints)
            {
                if (pair.Value.Key == hint)
                {
                    hints[pair.Key] = new KeyValuePair<string, string>(hint, value);
                    return pair.Key;
                }
            }
            uint id = nextHint++;
            hints[id] = new KeyValuePair<string, string>(hint, value);
            return id;
        }

        public bool SetAuxiliaryHintValue(uint id, string value)
        {
            if (!hints.TryGetValue(id, out var pair))
            {
                return false;
            }
            hints[id] = new KeyValuePair<string, string>(pair.Key, value);
            return true;
        }

        public string GetAuxiliaryHintValue(uint id) => hints.TryGetValue(id, out var pair) ? pair.Value : "";

        public uint GetAuxiliaryHintId(string hint)
        {
            foreach (var pair in hints)
            {
                if (pair.Value.Key == hint)
                {
                    return pair.Key;
                }
            }
            return 0;
        }

        // Frame callbacks: the interface's OnUpdate runs once per host-loop turn.
        private readonly List<FrameUpdateCallbackInterface> frameCallbacks = new List<FrameUpdateCallbackInterface>();

        public void AddFrameUpdateCallback(FrameUpdateCallbackInterface frameUpdateCallback)
        {
            if (!frameCallbacks.Contains(frameUpdateCallback))
            {
                frameCallbacks.Add(frameUpdateCallback);
            }
            RequestFrame();
        }

        public void AddFrameUpdateCallback(FrameUpdateCallbackInterface frameUpdateCallback, View rootView) => AddFrameUpdateCallback(frameUpdateCallback);

        public void RemoveFrameUpdateCallback(FrameUpdateCallbackInterface frameUpdateCallback) => frameCallbacks.Remove(frameUpdateCallback);

        public delegate void FrameCallbackType(int frameId);

        public void AddFramePresentedCallback(FrameCallbackType callback, int frameId) => Tizen.Applications.HostLoop.Post(() => callback(frameId));

        private int framePending;
        private readonly System.Diagnostics.Stopwatch frameClock = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>As the toolkit renders a frame after an event: the frame callbacks run once on the loop's next turn.</summary>
        internal void RequestFrame()
        {
            if (System.Threading.Interlocked.Exchange(ref framePending, 1) == 0)
            {
                Tizen.Applications.HostLoop.Post(() =>
                {
                    framePending = 0;
                    float elapsed = (float)frameClock.Elapsed.TotalSeconds;
                    frameClock.Restart();
                    RunFrameCallbacks(elapsed);
                });
            }
        }

        private long framesUntil;

        /// <summary>As the toolkit renders while an animation plays: a frame now and one every 16 ms for the given time.</summary>
        internal void RequestFrames(int milliseconds)
        {
            long until = Environment.TickCount64 + milliseconds;
            if (until > framesUntil)
            {
                if (framesUntil <= Environment.TickCount64)
                {
                    Tizen.Applications.HostLoop.AddTimer(16, () => { RequestFrame(); return Environment.TickCount64 < framesUntil; });
                }
                framesUntil = until;
            }
            RequestFrame();
        }

        internal void RunFrameCallbacks(float elapsedSeconds)
        {
            foreach (var callback in frameCallbacks.ToArray())
            {
                callback.RunUpdate(elapsedSeconds);
            }
        }

        // Input
        /// <summary>Feeds a key to the focused view and then to this window, as the device would.</summary>
        public void FeedKey(Key keyEvent)
        {
            DispatchKey(keyEvent);
            RequestFrame();
        }

        /// <summary>
        /// A key goes first to the window's intercept handlers, then to the focused view and its parents
        /// (KeyEvent handlers, then OnKey); when no view consumes it the focus manager moves focus on
        /// arrow keys, then the window's KeyEvent is raised.
        /// </summary>
        internal void DispatchKey(Key key)
        {
            if (InterceptKeyEvent != null && InterceptKeyEvent(this, new KeyEventArgs { Key = key }))
            {
                return;
            }
            View focused = FocusManager.Instance.GetCurrentFocusView();
            for (View v = focused; v != null; v = v.Parent)
            {
                if (v.EmitKey(key))
                {
                    return;
                }
            }
            FocusManager.Instance.HandleKey(key);
            KeyEvent?.Invoke(this, new KeyEventArgs { Key = key });
        }

        internal void DispatchTouch(Touch touch)
        {
            if (InterceptTouchEvent != null && InterceptTouchEvent(this, new TouchEventArgs { Touch = touch }))
            {
                return;
            }
            View hit = touch.GetHitView(0);
            for (View v = hit; v != null; v = v.Parent)
            {
                if (v.EmitTouch(touch))
                {
                    return;
                }
            }
            TouchEvent?.Invoke(this, new TouchEventArgs { Touch = touch });
        }

        /// <summary>The shown views under a screen point, topmost first.</summary>
        internal View HitTest(float x, float y)
        {
            for (int i = layers.Count - 1; i >= 0; i--)
            {
                if (!layers[i].Visibility)
                {
                    continue;
                }
                var found = HitTest(layers[i].Children, x, y);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static View HitTest(List<View> views, float x, float y)
        {
            for (int i = views.Count - 1; i >= 0; i--)
            {
                View v = views[i];
                if (!v.Visibility)
                {
                    continue;
                }
                var inner = HitTest(v.Children, x, y);
                if (inner != null)
                {
                    return inner;
                }
                var p = v.ScreenPosition;
                if (v.Sensitive && x >= p.X && y >= p.Y && x < p.X + v.SizeWidth && y < p.Y + v.SizeHeight)
                {
                    return v;
                }
            }
            return null;
        }

        /// <summary>All shown views of the window in tree order (layers bottom to top).</summary>
        internal IEnumerable<View> ShownViews()
        {
            foreach (var layer in layers.ToArray())
            {
                if (!layer.Visibility)
                {
                    continue;
                }
                foreach (var v in Walk(layer.Children))
                {
                    yield return v;
                }
            }
        }

        private static IEnumerable<View> Walk(List<View> views)
        {
            foreach (var v in views.ToArray())
            {
                if (!v.Visibility)
                {
                    continue;
                }
                yield return v;
                foreach (var c in Walk(v.Children))
                {
                    yield return c;
                }
            }
        }

        /// <summary>Prints the shown layers and views as an indented tree.</summary>
        public void PrintTree(TextWriter output)
        {
            output.WriteLine($"Window \"{Title}\" {size.Width}x{size.Height}{(visible ? "" : " hidden")}{(lowered ? " lowered" : "")}");
            View focused = FocusManager.Instance.GetCurrentFocusView();
            foreach (var layer in layers.ToArray())
            {
                if (!layer.Visibility)
                {
                    continue;
                }
                output.WriteLine($"  Layer \"{layer.Name}\"");
                PrintViews(output, layer.Children, "    ", focused);
            }
            output.Flush();
        }

        private static void PrintViews(TextWriter output, List<View> views, string indent, View focused)
        {
            foreach (var v in views.ToArray())
            {
                if (!v.Visibility)
                {
                    continue;
                }
                string line = indent + v.GetType().Name;
                if (!string.IsNullOrEmpty(v.Name))
                {
                    line += $" \"{v.Name}\"";
                }
                string more = v.HostDescription;
                if (!string.IsNullOrEmpty(more))
                {
                    line += " " + more;
                }
                if (v == focused)
                {
                    line += " [focused]";
                }
                output.WriteLine(line);
                PrintViews(output, v.Children, indent + "  ", focused);
            }
        }

        public class KeyEventArgs : EventArgs
        {
            public Key Key { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public Touch Touch { get; set; }
        }

        public class HoverEventArgs : EventArgs
        {
        }

        public class ResizedEventArgs : EventArgs
        {
            public Size2D WindowSize { get; set; }
        }

        public class FocusChangedEventArgs : EventArgs
        {
            public bool FocusGained { get; set; }
        }

        public class VisibilityChangedEventArgs : EventArgs
        {
            public bool Visibility { get; set; }
        }

        public class WindowOrientationChangedEventArgs : EventArgs
        {
            public WindowOrientation WindowOrientation { get; set; }
        }

        public enum WindowOrientation { Portrait = 0, Landscape = 90, PortraitInverse = 180, LandscapeInverse = 270, NoOrientationPreference = -1 }
    }

    public enum RenderingBehaviorType { IfRequired, Continuously }
}
