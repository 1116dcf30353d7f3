// Stand-in for the toolkit's View (Tizen.NUI.BaseComponents): the basic UI element. Properties hold
// the values set on them; children are kept in order; key, touch, hover, wheel and focus events are
// raised when the host loop delivers input (see NUIApplication and FocusManager). Nothing is drawn. As in the
// toolkit, a view is relaid out (Relayout raised) only when its size changes, so a Relayout handler that sets the
// same size again does not relayout it once more. A view keeps one axis-angle orientation, so turns (RotateBy) about
// the same axis add up.
using System;
using System.Collections.Generic;
using Tizen.NUI.Binding;

namespace Tizen.NUI.BaseComponents
{
    public partial class View : Container
    {
        private static uint nextViewId = 1;
        private Container parent;
        private bool visible = true;
        private float width, height, depth;
        private float x, y, z;
        private string backgroundImage;

        public View()
        {
            ID = global::System.Threading.Interlocked.Increment(ref nextViewId) - 1;
            FrameUpdateCallbackInterface.Track(this);
            AliveCount++;
        }

        public static int AliveCount { get; private set; }

        public uint ID { get; }

        public string Name { get; set; } = "";

        // Events
        public event EventHandlerWithReturnType<object, KeyEventArgs, bool> KeyEvent;
        public event EventHandlerWithReturnType<object, TouchEventArgs, bool> TouchEvent;
        public event EventHandlerWithReturnType<object, HoverEventArgs, bool> HoverEvent;
        public event EventHandlerWithReturnType<object, WheelEventArgs, bool> WheelEvent;
        public event EventHandler FocusGained;
        public event EventHandler FocusLost;
        public event EventHandler<VisibilityChangedEventArgs> VisibilityChanged;
        public event EventHandler<LayoutDirectionChangedEventArgs> LayoutDirectionChanged;
        public event EventHandler AddedToWindow;
        public event EventHandler RemovedFromWindow;
        public event EventHandler Relayout;
        public event EventHandler ResourcesLoaded;

        // Tree
        public View Parent => parent as View;

        public override Container GetParent() => parent;

        internal void SetParent(Container container)
        {
            bool wasOnWindow = IsOnWindow;
            parent = container;
            bool onWindow = IsOnWindow;
            if (!wasOnWindow && onWindow)
            {
                RaiseWindowChange(true);
            }
            else if (wasOnWindow && !onWindow)
            {
                RaiseWindowChange(false);
            }
        }

        private void RaiseWindowChange(bool added)
        {
            if (added)
            {
                AddedToWindow?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                if (FocusManager.Instance.GetCurrentFocusView() == this)
                {
                    FocusManager.Instance.ClearFocus();
                }
                RemovedFromWindow?.Invoke(this, EventArgs.Empty);
            }
            foreach (var child in children.ToArray())
            {
                child.RaiseWindowChange(added);
            }
        }

        internal override Window OwnerWindow => parent?.OwnerWindow;

        public bool IsOnWindow => OwnerWindow != null;

        public void Unparent() => parent?.Remove(this);

        public View FindChildByName(string childName)
        {
            foreach (var child in children)
            {
                if (child.Name == childName)
                {
                    return child;
                }
                var found = child.FindChildByName(childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public int SiblingOrder
        {
            get => parent?.children.IndexOf(this) ?? 0;
            set
            {
                if (parent != null)
                {
                    parent.children.Remove(this);
                    parent.children.Insert(Math.Max(0, Math.Min(value, parent.children.Count)), this);
                }
            }
        }

        public void RaiseToTop() => Restack(int.MaxValue);
        public void LowerToBottom() => Restack(0);

        private void Restack(int index)
        {
            if (parent == null)
            {
                return;
            }
            var list = parent.children;
            int old = list.IndexOf(this);
            list.RemoveAt(old);
            if (index > old)
            {
                index--;
            }
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        // Visibility
        public bool Visibility => visible;

        public void Show() => SetVisible(true);

        public void Hide() => SetVisible(false);

        private void SetVisible(bool value)
        {
            if (visible == value)
            {
                return;
            }
            visible = value;
            if (!value && FocusManager.Instance.GetCurrentFocusView() is View focused && (focused == this || focused.IsDescendantOf(this)))
            {
                FocusManager.Instance.ClearFocus();
            }
            VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs { View = this, Visibility = value, Type = VisibilityChangeType.SELF });
        }

        internal bool IsDescendantOf(View ancestor)
        {
            for (View v = Parent; v != null; v = v.Parent)
            {
                if (v == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        public float Opacity { get; set; } = 1f;

        // Geometry
        public Size Size
        {
            get => new Size(width, height, depth);
            set { if (value != null) { width = value.Width; height = value.Height; depth = value.Depth; OnSizeSet(); } }
        }

        public Size2D Size2D
        {
            get => new Size2D((int)width, (int)height);
            set { if (value != null) { width = value.Width; height = value.Height; OnSizeSet(); } }
        }

        public float SizeWidth { get => width; set { width = value; OnSizeSet(); } }
        public float SizeHeight { get => height; set { height = value; OnSizeSet(); } }

        private void OnSizeSet()
        {
            if (Relayout != null && SizeChangedSinceRelayout())
            {
                Tizen.Applications.HostLoop.Post(() => Relayout?.Invoke(this, EventArgs.Empty));
            }
        }

        private float relayoutWidth = float.NaN, relayoutHeight = float.NaN;

        private bool SizeChangedSinceRelayout()
        {
            if (relayoutWidth == width && relayoutHeight == height)
            {
                return false;
            }
            relayoutWidth = width;
            relayoutHeight = height;
            return true;
        }

        public Vector3 NaturalSize => GetNaturalSize();
        public Size2D NaturalSize2D { get { var n = GetNaturalSize(); return new Size2D((int)n.Width, (int)n.Height); } }

        public virtual Vector3 GetNaturalSize() => new Vector3(width, height, depth);

        public virtual float GetHeightForWidth(float width) => height;

        public Size2D MinimumSize { get; set; } = new Size2D(0, 0);

        public Position Position
        {
            get => new Position(x, y, z);
            set { if (value != null) { x = value.X; y = value.Y; z = value.Z; } }
        }

        public Position2D Position2D
        {
            get => new Position2D((int)x, (int)y);
            set { if (value != null) { x = value.X; y = value.Y; } }
        }

        public float PositionX { get => x; set => x = value; }
        public float PositionY { get => y; set => y = value; }
        public float PositionZ { get => z; set => z = value; }
        public Position CurrentPosition => Position;

        public Position ParentOrigin { get; set; } = Tizen.NUI.ParentOrigin.TopLeft;
        public Position PivotPoint { get; set; } = Tizen.NUI.PivotPoint.TopLeft;
        public bool PositionUsesPivotPoint { get; set; } = true;

        /// <summary>Top-left corner on the window: parent's corner + origin in the parent + position - pivot in this view.</summary>
        public Vector2 ScreenPosition
        {
            get
            {
                float px = 0, py = 0, pw = 0, ph = 0;
                if (parent is View p)
                {
                    var ps = p.ScreenPosition;
                    px = ps.X; py = ps.Y; pw = p.width; ph = p.height;
                }
                else if (OwnerWindow is Window w)
                {
                    pw = w.WindowSize.Width; ph = w.WindowSize.Height;
                }
                float sx = px + ParentOrigin.X * pw + x;
                float sy = py + ParentOrigin.Y * ph + y;
                if (PositionUsesPivotPoint)
                {
                    sx -= PivotPoint.X * width;
                    sy -= PivotPoint.Y * height;
                }
                return new Vector2(sx, sy);
            }
        }

        public Vector3 Scale { get; set; } = new Vector3(1, 1, 1);
        public float ScaleX { get => Scale.X; set => Scale = new Vector3(value, Scale.Y, Scale.Z); }
        public float ScaleY { get => Scale.Y; set => Scale = new Vector3(Scale.X, value, Scale.Z); }
        public float ScaleZ { get => Scale.Z; set => Scale = new Vector3(Scale.X, Scale.Y, value); }
        public Rotation Orientation { get; set; } = new Rotation();
        public bool InheritScale { get; set; } = true;

        /// <summary>The scale of the view in the window: its own scale times its parents'.</summary>
        public Vector3 WorldScale
        {
            get
            {
                float x = Scale.X, y = Scale.Y, z = Scale.Z;
                for (View p = GetParent() as View; p != null; p = p.GetParent() as View)
                {
                    x *= p.Scale.X;
                    y *= p.Scale.Y;
                    z *= p.Scale.Z;
                }
                return new Vector3(x, y, z);
            }
        }

        public void RotateBy(Degree angle, Vector3 axis)
        {
            Orientation = new Rotation(new Radian(Orientation.Angle + new Radian(angle).Value), axis);
        }

        public ResizePolicyType WidthResizePolicy { get; set; } = ResizePolicyType.Fixed;
        public ResizePolicyType HeightResizePolicy { get; set; } = ResizePolicyType.Fixed;

        public Extents Padding { get; set; } = new Extents();

        public LayoutItem Layout { get; set; }
        public bool ExcludeLayouting { get; set; }

        /// <summary>How the view is aligned vertically inside its table cell.</summary>
        public VerticalAlignmentType CellVerticalAlignment { get; set; } = VerticalAlignmentType.Top;

        // Look
        public Color BackgroundColor { get; set; }
        public string BackgroundImage { get => backgroundImage; set => backgroundImage = value; }
        public Color Color { get; set; } = Color.White;
        public ColorMode ColorMode { get; set; }
        public ClippingModeType ClippingMode { get; set; }
        public DrawModeType DrawMode { get; set; }
        public Vector4 CornerRadius { get; set; }
        public VisualTransformPolicyType CornerRadiusPolicy { get; set; }
        public Color BorderlineColor { get; set; }
        public float BorderlineWidth { get; set; }

        // Input
        public bool Sensitive { get; set; } = true;
        public bool LeaveRequired { get; set; }
        public bool DispatchKeyEvents { get; set; } = true;
        public bool DispatchTouchEvents { get; set; } = true;
        public bool GrabTouchAfterLeave { get; set; }

        // Focus
        public bool Focusable { get; set; }
        public View LeftFocusableView { get; set; }
        public View RightFocusableView { get; set; }
        public View UpFocusableView { get; set; }
        public View DownFocusableView { get; set; }
        public View ClockwiseFocusableView { get; set; }
        public View CounterClockwiseFocusableView { get; set; }

        public bool HasFocus() => FocusManager.Instance.GetCurrentFocusView() == this;

        // Overridables raised by the host loop
        public virtual bool OnKey(Key key) => false;
        public virtual void OnFocusGained() { }
        public virtual void OnFocusLost() { }
        public virtual bool OnTouch(Touch touch) => false;
        public virtual bool OnHover(Hover hover) => false;

        internal bool EmitKey(Key key)
        {
            bool consumed = false;
            if (KeyEvent != null && DispatchKeyEvents)
            {
                consumed = KeyEvent(this, new KeyEventArgs { Key = key });
            }
            return consumed || OnKey(key);
        }

        internal void EmitFocusGained()
        {
            OnFocusGained();
            FocusGained?.Invoke(this, EventArgs.Empty);
        }

        internal void EmitFocusLost()
        {
            OnFocusLost();
            FocusLost?.Invoke(this, EventArgs.Empty);
        }

        internal bool EmitTouch(Touch touch)
        {
            bool consumed = TouchEvent != null && TouchEvent(this, new TouchEventArgs { Touch = touch });
            return consumed || OnTouch(touch);
        }

        internal void EmitResourcesLoaded() => ResourcesLoaded?.Invoke(this, EventArgs.Empty);

        /// <summary>What the host prints for this view after the type and name (text, image...).</summary>
        internal virtual string HostDescription => BackgroundImage != null ? $"image=\"{BackgroundImage}\"" : null;

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                if (FocusManager.Instance.GetCurrentFocusView() == this)
                {
                    FocusManager.Instance.ClearFocus();
                }
                Unparent();
            }
            AliveCount--;
            base.Dispose(type);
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
            public Hover Hover { get; set; }
        }

        public class WheelEventArgs : EventArgs
        {
            public Wheel Wheel { get; set; }
        }

        public class VisibilityChangedEventArgs : EventArgs
        {
            public View View { get; set; }
            public bool Visibility { get; set; }
            public VisibilityChangeType Type { get; set; }
        }

        public class LayoutDirectionChangedEventArgs : EventArgs
        {
            public ViewLayoutDirectionType Type { get; set; }
            public ViewLayoutDirectionType LayoutDirection => Type;
        }

        public enum FocusDirection { Left, Right, Up, Down, PageUp, PageDown, Forward, Backward, Clockwise, CounterClockwise }


        public enum States { Normal, Focused, Disabled }
    }

    public enum ViewLayoutDirectionType { LTR, RTL }
}
