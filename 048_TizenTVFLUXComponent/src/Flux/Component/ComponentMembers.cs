// FLUX core (own code, namespace Tizen.TV.FLUX.Component): the members of ComponentBase / Component that the
// FLUX lists, grids and banners (049) and the apps use: positions in units, theme background chip, touch and
// long-press state, pressed-state bookkeeping, the common focus stroke and corner radius sizes.
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Collections.Generic;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>How big the corner radius of a component is, relative to its size class.</summary>
    public enum UnitCornerRadiusSizeTypes
    {
        NONE,
        SMALL,
        MEDIUM,
        LARGE,
        // Names the FLUX extension uses.
        Default = MEDIUM,
        Smaller = SMALL,
        Larger = LARGE,
        // Name the settings menu (033) uses.
        Short = SMALL,
    }

    /// <summary>Bezier curves of the FLUX motions (x1, y1, x2, y2).</summary>
    public static class CurveValues
    {
        public static readonly Vector4 BasicCurve = new Vector4(Constant.CURVE_BASIC_V1.X, Constant.CURVE_BASIC_V1.Y, Constant.CURVE_BASIC_V2.X, Constant.CURVE_BASIC_V2.Y);
    }

    public partial class ComponentBase
    {
        /// <summary>The component currently pressed by touch (released when a gesture scroll starts).</summary>
        internal static ComponentBase PressedComponent { get; set; }

        /// <summary>True while a pressed component goes back to normal with an animation.</summary>
        internal static bool EnablePressedToNormalAnimation { get; set; }

        /// <summary>Raised when a long press executes the component.</summary>
        public event EventHandler<LongPressExecuteEventArgs> LongPressExecute;

        /// <summary>Whether a tap gives the component key focus.</summary>
        public bool FocusableInTapEnabled { get; set; } = true;

        /// <summary>Whether the component takes its parent's UI direction.</summary>
        public bool InheritUIDirection { get; set; } = true;

        /// <summary>True from a long press start until it ends.</summary>
        public bool TouchLongPressed { get; set; }

        public string ThemeBackgroundColorChip
        {
            get => ThemeColor["BackgroundColor"].ColorChip;
            set => ThemeColor["BackgroundColor"].ColorChip = value;
        }

        public int UnitPositionX
        {
            get => PixelToUnit(PositionX);
            set => PositionX = UnitToPixel(value);
        }

        public int UnitPositionY
        {
            get => PixelToUnit(PositionY);
            set => PositionY = UnitToPixel(value);
        }

        public bool RoundCornerEnabled { get; set; }

        public UnitCornerRadiusSizeTypes UnitCornerRadiusSizeType
        {
            get => unitCornerRadiusSizeType;
            set => unitCornerRadiusSizeType = value;
        }

        internal UnitCornerRadiusSizeTypes unitCornerRadiusSizeType;

        /// <summary>Whether the component draws the common focus stroke (a child view shown while focused).</summary>
        internal bool enableCommonStrokeView;

        internal ComponentBase commonStrokeView;

        /// <summary>The type name (for logs).</summary>
        public string GetTypeName() => GetType().Name;

        /// <summary>Whether a screen position lies inside the component's screen rectangle.</summary>
        public bool IsInsidePosition(Vector2 screenPosition)
        {
            if (screenPosition == null)
            {
                return false;
            }
            Vector2 origin = ScreenPosition;
            return screenPosition.X >= origin.X && screenPosition.X < origin.X + SizeWidth
                && screenPosition.Y >= origin.Y && screenPosition.Y < origin.Y + SizeHeight;
        }

        /// <summary>True when the stroke is to be turned on and is not on yet.</summary>
        internal bool CheckStrokeEnabled(bool isStrokeEnabled) => isStrokeEnabled && commonStrokeView == null;

        /// <summary>Adds the stroke view (hidden until the focused state).</summary>
        internal void CreateCommonStrokeView()
        {
            if (commonStrokeView != null)
            {
                return;
            }
            commonStrokeView = new ComponentBase { Name = "CommonStroke", WidthResizePolicy = ResizePolicyType.FillToParent, HeightResizePolicy = ResizePolicyType.FillToParent };
            commonStrokeView.Hide();
            Add(commonStrokeView);
        }

        /// <summary>Shows the stroke in a focused state and hides it otherwise.</summary>
        internal void ApplyCommonStrokeViewStateSpec(string currentState)
        {
            if (commonStrokeView == null || !enableCommonStrokeView)
            {
                return;
            }
            if (currentState != null && currentState.Contains("Focused"))
            {
                commonStrokeView.Show();
            }
            else
            {
                commonStrokeView.Hide();
            }
        }

        private readonly Dictionary<string, Dictionary<string, object>> stateProperties = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>Sets the value a property takes in a state (e.g. the scale when focused).</summary>
        public void UpdateStateProperty(string state, string property, object value)
        {
            if (!stateProperties.TryGetValue(state, out var properties))
            {
                stateProperties[state] = properties = new Dictionary<string, object>();
            }
            properties[property] = value;
        }
    }

    public partial class Component
    {
        /// <summary>The log channel of the FLUX component library.</summary>
        public const string FLUX_COMPONENT_LIB = "FLUX_COMPONENT";

        public static readonly BindableProperty ThemeColorProperty =
            BindableProperty.Create("ThemeColorList", typeof(ThemeColor), typeof(Component), null,
                defaultValueCreator: b => new ThemeColor { Owner = (Component)b });

        /// <summary>The stroke's distance from the edge (negative: inside).</summary>
        public float BorderlineOffset { get; set; }

        /// <summary>Whether hover events reach the parent too.</summary>
        public bool DispatchParentHoverEvents { get; set; } = true;

        /// <summary>Whether gesture events reach the parent too.</summary>
        public bool DispatchGestureEvents { get; set; } = true;

        /// <summary>Whether the component turns see-through by the menu transparency setting.</summary>
        public bool AutoTransparencyEnabled { get; set; }

        /// <summary>Registers an element under its name (found by GetElement) and adds it to the parent (the component itself by default).</summary>
        internal T AddElement<T>(string name, T element, View parent = null) where T : ComponentBase
        {
            element.Name = name;
            elements[name] = element;
            (parent ?? this).Add(element);
            return element;
        }

        /// <summary>Called when the high-contrast setting changes; components re-read their contrast-dependent looks.</summary>
        protected virtual void OnHighContrastChanged(object sender, EventArgs e) { }
    }

    /// <summary>A pagination that shows the time of the current step as progress.</summary>
    public class TimelinePagination : PaginationBase
    {
        public TimelinePagination(string presetName) : base(presetName) { }

        /// <summary>The progress (0..1) of the current step; playing ends at once at 1.</summary>
        public float CurrentProgress { get; private set; }

        public void PlayCurrentProgressMotion() => CurrentProgress = 1f;

        internal override void UpdateStep() => CurrentProgress = 0f;
    }
}
