// FLUX core (own code, namespace Tizen.TV.FLUX.Component): presets by name. A preset type is registered under
// a name (ComponentEntry registers the toolkit's presets); a component built with that name gets a new preset
// instance, whose elements (by name, placed by tree index) become the component's children.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using System.IO;
using System.Text.Json;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Preset types by name.</summary>
    public static class PresetManager
    {
        private static readonly Dictionary<string, Type> presets = new Dictionary<string, Type>();

        /// <summary>Registers (or replaces) the preset type of a name.</summary>
        public static void RegisterPreset(string name, Type presetType)
        {
            if (name == null || presetType == null)
            {
                return;
            }
            lock (presets)
            {
                presets[name] = presetType;
            }
        }

        public static bool IsRegistered(string name)
        {
            lock (presets)
            {
                return name != null && presets.ContainsKey(name);
            }
        }

        public static Type GetPresetType(string name)
        {
            lock (presets)
            {
                return name != null && presets.TryGetValue(name, out Type type) ? type : null;
            }
        }

        /// <summary>A new instance of the preset registered under the name; null when none is.</summary>
        public static PresetBase GetPreset(string name)
        {
            Type type = GetPresetType(name);
            if (type == null)
            {
                FluxLogger.ErrorP("preset %s1 is not registered", name);
                return null;
            }
            var preset = Activator.CreateInstance(type) as PresetBase;
            if (preset != null)
            {
                preset.Name = name;
            }
            return preset;
        }
    }

    /// <summary>Page templates by name (the same registry shape as the presets).</summary>
    public static class TemplateManager
    {
        private static readonly Dictionary<string, Type> templates = new Dictionary<string, Type>();

        public static void RegisterPreset(string name, Type presetType)
        {
            if (name != null && presetType != null)
            {
                lock (templates)
                {
                    templates[name] = presetType;
                }
            }
        }
    }

    /// <summary>The element tree of a component: elements by name, and the tree index of each name.</summary>
    public class PresetBase
    {
        internal Dictionary<string, ComponentBase> elements = new Dictionary<string, ComponentBase>();

        public PresetBase() { }

        public string Name { get; internal set; }

        /// <summary>Tree index by element name ("1", "1-2", "1-2-1" ...).</summary>
        public Dictionary<string, string> ElementName { get; } = new Dictionary<string, string>();

        /// <summary>The element at tree index "1" when it is a layout.</summary>
        public Layout RootLayout => GetElementByIndex("1") as Layout;

        /// <summary>The background colour preset of the component built from this preset.</summary>
        public string ThemeBackgroundColorPreset { get; set; }

        /// <summary>Registers an element (or a placeholder when null) at a tree index under a name.</summary>
        public void AddToElementTree(string treeIndex, ComponentBase element, string name = null)
        {
            name = name ?? treeIndex;
            ElementName[name] = treeIndex;
            if (element != null || !elements.ContainsKey(name))
            {
                elements[name] = element;
            }
        }

        public ComponentBase GetElement(string name)
        {
            return name != null && elements.TryGetValue(name, out ComponentBase element) ? element : null;
        }

        internal ComponentBase GetElementByIndex(string treeIndex)
        {
            foreach (var pair in ElementName)
            {
                if (pair.Value == treeIndex && elements.TryGetValue(pair.Key, out ComponentBase element) && element != null)
                {
                    return element;
                }
            }
            return null;
        }

        /// <summary>Sizes the preset's elements to the component's size in pixels.</summary>
        internal virtual void UpdateLayout(float width, float height)
        {
            RootLayout?.SetSizeAndUpdateLayout(width, height);
        }

        /// <summary>Releases the preset's references.</summary>
        internal virtual void Destroy()
        {
            elements.Clear();
        }
    }

    /// <summary>Colour chips of a colour preset by state name.</summary>
    public class ColorPresetBase
    {
        public Dictionary<string, string> ColorPresetSet { get; } = new Dictionary<string, string>();

        /// <summary>The chip of a state; a state without an own chip uses "Normal".</summary>
        public string GetColorChip(string state)
        {
            if (state != null && ColorPresetSet.TryGetValue(state, out string chip))
            {
                return chip;
            }
            return ColorPresetSet.TryGetValue(StateUtility.Normal, out string normal) ? normal : null;
        }
    }

    /// <summary>Colour presets by name, and chip names to colours through the colour-chip table.</summary>
    public static partial class ColorPresetManager
    {
        private static readonly Dictionary<string, ColorPresetBase> colorPresets = new Dictionary<string, ColorPresetBase>();

        public static void RegisterColorPreset(string name, ColorPresetBase preset)
        {
            if (name != null && preset != null)
            {
                lock (colorPresets)
                {
                    colorPresets[name] = preset;
                }
            }
        }

        public static ColorPresetBase GetColorPreset(string name)
        {
            lock (colorPresets)
            {
                return name != null && colorPresets.TryGetValue(name, out ColorPresetBase preset) ? preset : null;
            }
        }

        /// <summary>The colour of a chip of the colour-chip table; null for an unknown chip.</summary>
        public static Color ChipToColor(string colorChip)
        {
            if (colorChip == null || !ColorChipTable.Instance.ExistColorChip(colorChip))
            {
                return null;
            }
            var holder = new ChipColor();
            ThemeHelper.Instance.MapColorChip(holder, nameof(ChipColor.Value), colorChip);
            ThemeHelper.Instance.UnMapColorChip(holder, nameof(ChipColor.Value));
            return holder.Value;
        }

        private class ChipColor
        {
            public Color Value { get; set; }
        }

        /// <summary>
        /// Adds the presets of a JSON file: every property names a preset and holds its chips by
        /// state ({"CP_X": {"Normal": "CC_A", "Focused": "CC_B"}}).
        /// </summary>
        public static void UpdateColorPresetTable(string jsonFilePath)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(jsonFilePath)))
            {
                foreach (JsonProperty presetEntry in doc.RootElement.EnumerateObject())
                {
                    if (presetEntry.Value.ValueKind != JsonValueKind.Object)
                    {
                        continue;
                    }
                    var preset = new ColorPresetBase();
                    foreach (JsonProperty state in presetEntry.Value.EnumerateObject())
                    {
                        preset.ColorPresetSet[state.Name] = state.Value.GetString();
                    }
                    RegisterColorPreset(presetEntry.Name, preset);
                }
            }
        }
    }

    /// <summary>State names and the opacities used in states.</summary>
    public static partial class StateUtility
    {
        public const string Normal = "Normal";
        public const string Focused = "Focused";
        public const string Selected = "Selected";
        public const string Disabled = "Disabled";
        public const string Pressed = "Pressed";
        public const string NormalFocused = "NormalFocused";
        public const string NormalChecked = "NormalChecked";
        public const string SelectedChecked = "SelectedChecked";
        public const string DisabledChecked = "DisabledChecked";

        /// <summary>"Disabled", "Selected" or "Normal", then "Focused", then "Pressed" (e.g. "NormalFocusedPressed").</summary>
        internal static string Compose(bool disabled, bool selected, bool focused, bool pressed)
        {
            string state = disabled ? Disabled : (selected ? Selected : Normal);
            if (focused)
            {
                state += Focused;
            }
            if (pressed)
            {
                state += Pressed;
            }
            return state;
        }

        public static void UpdateDisabledOpacityValue(ComponentBase component, float opacity)
        {
            if (component != null)
            {
                component.DisabledOpacity = opacity;
            }
        }

        public static void UpdatePressedOpacityValue(ComponentBase component, float opacity)
        {
            if (component != null)
            {
                component.PressedOpacity = opacity;
            }
        }

        // The state names the home app (005) uses: "Basic" is the state every other falls back to.
        public const string Basic = Normal;
        public const string SelectedFocused = "SelectedFocused";
        public const string DisabledFocused = "DisabledFocused";
        public const string NormalFocusedChecked = "NormalFocusedChecked";
        public const string SelectedFocusedChecked = "SelectedFocusedChecked";
        public const string DisabledFocusedChecked = "DisabledFocusedChecked";
    }

    /// <summary>Corner radius helpers.</summary>
    public static partial class Utility
    {
        /// <summary>The corner radius in units of a radius type ("Default" is 2 units).</summary>
        public static double GetUnitCornerRadiusSize(string type) => type == Constant.CORNER_RADIUS_DEFAULT_TYPE ? 2.0 : 0.0;

        public static void SetUnitCornerRadius(ComponentBase component, Vector4 unitRadius)
        {
            if (component != null)
            {
                component.UnitCornerRadius = unitRadius;
                component.CornerRadius = component.PixelCornerRadius;
            }
        }

        /// <summary>The colour of a 0xRRGGBB value with the given alpha.</summary>
        public static Color Hex2Color(uint hex, float alpha)
        {
            return new Color(((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f, (hex & 0xFF) / 255f, alpha);
        }
    }

    /// <summary>Disposes a view, timer or player and clears the reference.</summary>
    public static class DestroyUtility
    {
        public static void DestroyView<T>(ref T view) where T : View
        {
            if (view != null)
            {
                view.Unparent();
                view.Dispose();
                view = null;
            }
        }

        public static void DestroyViewList<T>(ref List<T> views) where T : View
        {
            if (views != null)
            {
                foreach (T view in views)
                {
                    if (view != null)
                    {
                        view.Unparent();
                        view.Dispose();
                    }
                }
                views.Clear();
                views = null;
            }
        }

        public static void DestroyTimer(ref Timer timer)
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
                timer = null;
            }
        }

        public static void DestroyFluxAnimationPlayer(ref FluxAnimationPlayer player)
        {
            if (player != null)
            {
                player.Dispose();
                player = null;
            }
        }
    }

    /// <summary>Popup state the focus handling asks for.</summary>
    public static class PopupUtility
    {
        /// <summary>Whether key focus may be restored when keys come back (false while a popup owns focus).</summary>
        public static bool NeedRestoreKey { get; set; } = true;

        /// <summary>True while the list option of a dropdown is shown.</summary>
        public static bool ListOptionShowing { get; set; }
    }

    /// <summary>Shared gesture helpers.</summary>
    public class GestureDetector : IDisposable
    {
        public static GestureDetector Instance { get; } = new GestureDetector();

        /// <summary>A wheel step as a vertical key name: "Up" for a negative step, "Down" for a positive one; null for none.</summary>
        public string ConvertWheelEventToVertical(View.WheelEventArgs e)
        {
            int z = e?.Wheel?.Z ?? 0;
            return z < 0 ? "Up" : (z > 0 ? "Down" : null);
        }

        /// <summary>A wheel step as a horizontal key name: "Left" for a negative step, "Right" for a positive one; null for none.</summary>
        public string ConvertWheelEventToHorizontal(View.WheelEventArgs e, bool allowRepeat = true)
        {
            int z = e?.Wheel?.Z ?? 0;
            return z < 0 ? "Left" : (z > 0 ? "Right" : null);
        }

        public bool IsPrimaryMouseButton(Gesture gesture) => gesture == null || gesture.SourceData != GestureSourceDataType.MouseSecondary;

        public void Dispose() { }
    }

    /// <summary>The application windows (the window of this process).</summary>
    internal static class Application
    {
        internal static List<Window> GetWindowList() => new List<Window> { Window.Instance };
    }

    /// <summary>Shared progress-bar resources.</summary>
    public class ProgressBarCommonUtility
    {
        public static ProgressBarCommonUtility Instance { get; } = new ProgressBarCommonUtility();
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A preset whose element tree is one root layout (tree index "1") of the given layout type.</summary>
    public class BasicPreset : PresetBase
    {
        public BasicPreset() : this(LayoutTypes.Frame) { }

        public BasicPreset(LayoutTypes rootLayoutType)
        {
            AddToElementTree("1", new Layout(rootLayoutType) { Name = "RootLayout" }, "RootLayout");
        }
    }

    /// <summary>The one-line PIN preset: a message over a row of PIN boxes, each a plate with a hidden asterisk image.</summary>
    public class CPin1Line : PresetBase
    {
        private readonly Layout pinBoxArea;

        public CPin1Line()
        {
            var root = new Layout(LayoutTypes.FlexV) { Name = "RootLayout" };
            root.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;
            root.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            root.LayoutParam.ItemGap = 2;
            AddToElementTree("1", root, "RootLayout");
            var message = new TextBox { Name = "Message", UnitSizeHeight = 5 };
            AddToElementTree("1-1", message, "Message");
            pinBoxArea = new Layout(LayoutTypes.FlexH) { Name = "PinBoxArea" };
            pinBoxArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;
            pinBoxArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            pinBoxArea.LayoutParam.ItemGap = 1;
            AddToElementTree("1-2", pinBoxArea, "PinBoxArea");
        }

        /// <summary>Adds PIN box number (from 1): "PinBox{n}" with its plate "PinBox{n}UIPlate" and asterisk "PinBox{n}Image".</summary>
        public void CreatePinBox(int number, int pinBoxSize, int pinNumSize)
        {
            string name = "PinBox" + number;
            string index = "1-2-" + number;
            var box = new Layout(LayoutTypes.Box) { Name = name, UnitSizeWidth = pinBoxSize, UnitSizeHeight = pinBoxSize };
            var plate = new UIPlate { Name = name + "UIPlate", UnitSizeWidth = pinBoxSize, UnitSizeHeight = pinBoxSize };
            var image = new FrameImageBox { Name = name + "Image", UnitSizeWidth = pinNumSize, UnitSizeHeight = pinNumSize };
            image.LayoutParam.ItemAlign = Aligns.Center;
            image.Hide();
            AddToElementTree(index, box, name);
            AddToElementTree(index + "-1", plate, plate.Name);
            AddToElementTree(index + "-2", image, image.Name);
        }
    }

    /// <summary>The component-area step indicator preset: a row of steps with checked and disabled looks.</summary>
    public class CStepIndicator01ComponentArea : PaginationPresetBase
    {
    }
}
