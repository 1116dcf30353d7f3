using System.Runtime.CompilerServices;
using Tizen.NUI;

// The home app (005) defines presets of its own (PresetBase.elements).
[assembly: InternalsVisibleTo("Com.Quavilor.TV.CSFS")]


namespace Tizen.TV.FLUX.Component
{
    /// <summary>A colour preset whose state chips a subclass fills in (the home app's presets).</summary>
    public class ColorPreset : ColorPresetBase
    {
    }

    public static partial class StateUtility
    {
        // The state names the home app (005) uses: "Basic" is the state every other falls back to.
        public const string Basic = Normal;
        public const string SelectedFocused = "SelectedFocused";
        public const string DisabledFocused = "DisabledFocused";
        public const string NormalFocusedChecked = "NormalFocusedChecked";
        public const string SelectedFocusedChecked = "SelectedFocusedChecked";
        public const string DisabledFocusedChecked = "DisabledFocusedChecked";
    }

    public static partial class Constant
    {
        // The elastic motion curve the home app (005) uses.
        public static readonly Vector2 CURVE_ELASTIC_V1 = new Vector2(0.35f, 1.6f);
        public static readonly Vector2 CURVE_ELASTIC_V2 = new Vector2(0.5f, 1f);
    }

    public partial class TextBox
    {
        /// <summary>The OverflowOption value names the home app's toasts use.</summary>
        public static class OverflowOptionType
        {
            public const int None = 0;
            public const int Ellipsis = 1;
            public const int Marquee = 2;
            public const int Shrink = 3;
        }
    }
}
