// FLUX core (own code, namespace Tizen.TV.FLUX.Component): ComponentBase (a FLUX view with a size in layout
// units, layout parameters, focus and a state name) and Component (a ComponentBase built from a named preset:
// the preset's elements become the component's children by their tree index).
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>How a pointer acts on a component.</summary>
    public enum PointingBehaviorMode
    {
        Default,
        ExecuteIsFocus,
        FocusOnly,
        // A pointer event is handed on to the view below; a mouse acts like a second touch.
        Pass,
        DuplicatedMouse,
        DEFAULT = Default,
        // Names 029 uses.
        Directed = Default,
        PointingAndChildren = Default,
        PointingOnlyView = FocusOnly,
        Indirected = Pass,
    }

    /// <summary>A theme colour slot of a component: a colour chip name or a colour preset name.</summary>
    public class ThemeColorItem
    {
        private readonly ComponentBase owner;
        private readonly string property;
        private string colorChip;
        private string colorPreset;

        internal ThemeColorItem(ComponentBase owner, string property)
        {
            this.owner = owner;
            this.property = property;
        }

        public string ColorChip
        {
            get => colorChip;
            set
            {
                colorChip = value;
                if (value != null)
                {
                    owner.ApplyColorChip(property, value);
                }
            }
        }

        public string ColorPreset
        {
            get => colorPreset;
            set
            {
                colorPreset = value;
                string chip = value == null ? null : ColorPresetManager.GetColorPreset(value)?.GetColorChip(owner.State.CurrentState);
                if (chip != null)
                {
                    owner.ApplyColorChip(property, chip);
                }
            }
        }
    }

    /// <summary>Theme colour slots by property name.</summary>
    public class ThemeColorCollection
    {
        private readonly ComponentBase owner;
        private readonly Dictionary<string, ThemeColorItem> items = new Dictionary<string, ThemeColorItem>();

        internal ThemeColorCollection(ComponentBase owner)
        {
            this.owner = owner;
        }

        public ThemeColorItem this[string property]
        {
            get
            {
                if (!items.TryGetValue(property, out ThemeColorItem item))
                {
                    item = new ThemeColorItem(owner, property);
                    items[property] = item;
                }
                return item;
            }
        }
    }

    /// <summary>The current state name of a component ("Normal", "NormalFocused", "Disabled", ...).</summary>
    public class ComponentState
    {
        public string CurrentState { get; internal set; } = StateUtility.Normal;
    }

    /// <summary>Insets of the touch area in pixels (left, right, top, bottom).</summary>
    public class Offset
    {
        public Offset() { }

        public Offset(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public float Left { get; set; }
        public float Right { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }
    }

    /// <summary>The base of every FLUX component: a view with a size in layout units, layout parameters, focus and state.</summary>
    public partial class ComponentBase : FluxView
    {
        private bool focused;
        private bool disabled;
        private bool selected;
        private bool pressed;
        private bool hovered;

        public ComponentBase() : base()
        {
            ThemeColor = new ThemeColorCollection(this);
            VisibilityChanged += RelayoutParent;
        }

        /// <summary>A component shown or hidden takes or leaves its place: its layout places its children again.</summary>
        private void RelayoutParent(object sender, VisibilityChangedEventArgs e) => (Parent as Layout)?.UpdateLayout();

        /// <summary>Raised when the component is executed (Return key, tap).</summary>
        public event EventHandler<ExecuteEventArgs> Execute;

        /// <summary>Raised when the state name changes.</summary>
        public event EventHandler<StateChangedEventArgs> StateChanged;

        public FluxLayoutParam LayoutParam { get; set; } = new FluxLayoutParam();

        public ThemeColorCollection ThemeColor { get; }

        public Dictionary<string, bool> InputEnabler { get; } = new Dictionary<string, bool>
        {
            ["Key"] = true, ["Touch"] = true, ["Tap"] = true, ["Hover"] = true, ["TouchLongPress"] = true,
        };

        public ComponentState State { get; } = new ComponentState();

        public Offset TouchAreaOffset { get; set; } = new Offset();

        public PointingBehaviorMode PointingBehavior { get; set; }

        public bool PressedStateEnabled { get; set; }

        /// <summary>Opacity while disabled / pressed (1 keeps the normal opacity).</summary>
        public float DisabledOpacity { get; set; } = 1f;
        public float PressedOpacity { get; set; } = 1f;

        public bool AudioFeedbackEnabled { get; set; } = true;

        public bool DefaultFocusMotionEnabled { get; set; }

        /// <summary>Whether a state change is handed on to the child components.</summary>
        public bool EnablePropagateState { get; set; } = true;

        public Vector4 PixelCornerRadius => UnitCornerRadius == null ? null : new Vector4(UnitToPixel(UnitCornerRadius.X), UnitToPixel(UnitCornerRadius.Y), UnitToPixel(UnitCornerRadius.Z), UnitToPixel(UnitCornerRadius.W));

        public UnitPosition UnitPosition
        {
            get => new UnitPosition(PixelToUnit(PositionX), PixelToUnit(PositionY));
            set
            {
                if (value != null)
                {
                    PositionX = UnitToPixel(value.X);
                    PositionY = UnitToPixel(value.Y);
                }
            }
        }

        /// <summary>Sets the size in pixels and lays out again.</summary>
        public void SetSizeAndUpdateLayout(float width, float height)
        {
            unitSize.Width = PixelToUnit(width);
            unitSize.Height = PixelToUnit(height);
            SizeWidth = width;
            SizeHeight = height;
            UpdateLayout();
        }

        public bool IsFocused => focused || HasFocus();

        /// <summary>The focused look of the component (also set by the focus manager).</summary>
        public bool Focused
        {
            get => focused;
            set
            {
                if (focused != value)
                {
                    focused = value;
                    UpdateState();
                }
            }
        }

        public bool Disabled
        {
            get => disabled;
            set
            {
                if (disabled != value)
                {
                    disabled = value;
                    UpdateState();
                }
            }
        }

        public bool Selected
        {
            get => selected;
            set
            {
                if (selected != value)
                {
                    selected = value;
                    UpdateState();
                }
            }
        }

        public bool Touched
        {
            get => pressed;
            set
            {
                if (pressed != value)
                {
                    pressed = value;
                    UpdateState();
                }
            }
        }

        public bool Hovered
        {
            get => hovered;
            set => hovered = value;
        }

        /// <summary>
        /// Gives key focus to this component; inside a view that holds key focus (a list and its items) the
        /// focus stays with that view and this component only takes the focused state.
        /// </summary>
        public bool SetFocus()
        {
            View current = FocusManager.Instance.GetCurrentFocusView();
            for (View parent = GetParent() as View; current != null && parent != null; parent = parent.GetParent() as View)
            {
                if (parent == current)
                {
                    Focused = true;
                    return true;
                }
            }
            Focusable = true;
            return current == this || FocusManager.Instance.SetCurrentFocusView(this);
        }

        /// <summary>Takes key focus away from this component.</summary>
        public void KillFocus()
        {
            if (FocusManager.Instance.GetCurrentFocusView() == this)
            {
                FocusManager.Instance.ClearFocus();
            }
            Focused = false;
        }

        public override void OnFocusGained()
        {
            Focused = true;
        }

        public override void OnFocusLost()
        {
            Focused = false;
        }

        /// <summary>Return executes the focused component.</summary>
        public override bool OnKey(Key key)
        {
            if (key.State == Key.StateType.Down && (key.KeyPressedName == "Return" || key.KeyPressedName == "KP_Enter")
                && Execute != null && !disabled && InputEnabler["Key"])
            {
                RaiseExecute(new ExecuteEventArgs { EventType = EventTypes.Key });
                return true;
            }
            return base.OnKey(key);
        }

        public override bool OnTouch(Touch touch)
        {
            if (touch.GetState(0) == PointStateType.Up && Execute != null && !disabled && InputEnabler["Touch"])
            {
                RaiseExecute(new ExecuteEventArgs { EventType = EventTypes.Touch });
                return true;
            }
            return base.OnTouch(touch);
        }

        internal void RaiseExecute(ExecuteEventArgs args) => Execute?.Invoke(this, args);

        /// <summary>False while a list option of a dropdown is shown.</summary>
        internal bool NeedHover() => !PopupUtility.ListOptionShowing;

        private void UpdateState()
        {
            string state = StateUtility.Compose(disabled, selected, focused, pressed);
            if (state == State.CurrentState)
            {
                return;
            }
            string old = State.CurrentState;
            State.CurrentState = state;
            ApplyComponentStateSpec(state);
            StateChanged?.Invoke(this, new StateChangedEventArgs { PreviousState = old, CurrentState = state });
            if (EnablePropagateState)
            {
                foreach (View child in Children)
                {
                    if (child is ComponentBase component && !component.Focusable)
                    {
                        component.disabled = disabled;
                        component.selected = selected;
                        component.focused = focused;
                        component.pressed = pressed;
                        component.UpdateState();
                    }
                }
            }
        }

        /// <summary>Whether the component follows the UI scale factor.</summary>
        public virtual bool IsScalable { get; set; } = true;

        /// <summary>The UI scale factor changed.</summary>
        internal virtual void OnScaleFactorChanged(float scaleFactor) { }

        /// <summary>A pointer hovers over the component.</summary>
        internal virtual bool OnHovered(object sender, HoverEventArgs e)
        {
            Hovered = e?.Hover?.GetState(0) != PointStateType.Leave;
            return false;
        }

        /// <summary>Turns the focus stroke of the component on or off.</summary>
        internal virtual void UpdateStrokeEnabledState(bool enabled) { }

        /// <summary>Lays out the component's children (a Layout runs its policy).</summary>
        public virtual void UpdateLayout() { }

        /// <summary>Applies the look of a state; a theme colour set by a colour preset follows the state.</summary>
        internal virtual void ApplyComponentStateSpec(string currentState, FluxAnimationPlayer animator = null) { }

        /// <summary>Sets a colour by its property name; true when the property is known.</summary>
        public virtual bool SetColorByPropertyInternal(string property, Color color)
        {
            switch (property)
            {
                case "BackgroundColor":
                case "PlaneColorInternal":
                    BackgroundColor = color;
                    return true;
                default:
                    return false;
            }
        }

        internal void ApplyColorChip(string property, string colorChip)
        {
            Color color = ColorPresetManager.ChipToColor(colorChip);
            if (color != null)
            {
                SetColorByPropertyInternal(property, color);
            }
        }

        internal virtual void UIDirectionChanged(object sender, DirectionChangedEventArgs e) { }

        internal override void OnDirectionChanged(DirectionChangedEventArgs e) => UIDirectionChanged(this, e);

        /// <summary>How the component was executed (callers name it Component.ExecuteEventArgs).</summary>
        public class ExecuteEventArgs : EventArgs
        {
            public EventTypes EventType { get; set; }
        }

        public class StateChangedEventArgs : EventArgs
        {
            public string PreviousState { get; set; }
            public string CurrentState { get; set; }
        }
    }

    /// <summary>A component built from a named preset: the preset's elements (by tree index) become its children.</summary>
    public partial class Component : ComponentBase
    {
        /// <summary>True while a partial (embedded) component is on screen: key focus is not restored then.</summary>
        internal static bool isPartialComponent = false;

        /// <summary>The theme colour slot of the plane (background) of a component.</summary>
        public const string PlaneThemeColor = "PlaneColorInternal";

        internal string presetName;
        internal PresetBase preset;
        internal Dictionary<string, ComponentBase> elements = new Dictionary<string, ComponentBase>();
        internal Dictionary<string, string> elementName = new Dictionary<string, string>();

        public Component() : base() { }

        public Component(string presetName) : this(presetName, null) { }

        public Component(string presetName, string componentType) : base()
        {
            this.presetName = presetName;
            ComponentType = componentType;
            if (presetName != null)
            {
                preset = PresetManager.GetPreset(presetName);
                if (preset != null)
                {
                    InitializeComponent(preset);
                    elements = preset.elements;
                    elementName = preset.ElementName;
                    CreateTree();
                }
            }
        }

        public string ComponentType { get; }

        /// <summary>Lets the component read its preset before the element tree is built.</summary>
        internal virtual void InitializeComponent(PresetBase preset) { }

        /// <summary>The element registered under the name, or null.</summary>
        public ComponentBase GetElement(string name)
        {
            return name != null && elements.TryGetValue(name, out ComponentBase element) ? element : null;
        }

        /// <summary>Adds every element to its parent by tree index ("1" under this component, "1-2" under "1" ...).</summary>
        internal void CreateTree()
        {
            var byIndex = new SortedDictionary<string, ComponentBase>(new TreeIndexComparer());
            foreach (var pair in elementName)
            {
                if (elements.TryGetValue(pair.Key, out ComponentBase element) && element != null && !byIndex.ContainsKey(pair.Value))
                {
                    byIndex[pair.Value] = element;
                }
            }
            foreach (var pair in byIndex)
            {
                ComponentBase element = pair.Value;
                View parent = this;
                string index = pair.Key;
                for (int cut = index.LastIndexOf('-'); cut > 0; cut = index.LastIndexOf('-'))
                {
                    index = index.Substring(0, cut);
                    if (byIndex.TryGetValue(index, out ComponentBase found))
                    {
                        parent = found;
                        break;
                    }
                }
                if (element.GetParent() != parent && element != parent)
                {
                    element.Unparent();
                    parent.Add(element);
                }
            }
        }

        /// <summary>Disposes the element tree.</summary>
        internal void DestroyTree()
        {
            foreach (ComponentBase element in elements.Values.Distinct().ToList())
            {
                if (element != null && element.HasBody())
                {
                    element.Dispose();
                }
            }
            elements.Clear();
            preset?.Destroy();
        }

        /// <summary>Lays out the root layout of the element tree to the component's size.</summary>
        public override void UpdateLayout()
        {
            foreach (View child in Children)
            {
                if (child is Layout layout)
                {
                    if (layout.UnitSizeWidth == 0 && layout.UnitSizeHeight == 0)
                    {
                        layout.SetUnitSizeInternal(UnitSizeWidth, UnitSizeHeight);
                    }
                    layout.UpdateLayout();
                }
            }
        }

        private class TreeIndexComparer : IComparer<string>
        {
            public int Compare(string a, string b)
            {
                int[] x = Parse(a), y = Parse(b);
                for (int i = 0; i < Math.Min(x.Length, y.Length); i++)
                {
                    if (x[i] != y[i])
                    {
                        return x[i].CompareTo(y[i]);
                    }
                }
                return x.Length.CompareTo(y.Length);
            }

            private static int[] Parse(string index) => index.Split('-').Select(p => int.TryParse(p, out int n) ? n : 0).ToArray();
        }
    }
}
