// Stand-in for the TV platform's Tizen.TV.UIFW.UIConfig.ThemeHelper: binds a view's colour property to a
// colour chip of ColorChipTable. Binding a chip sets the property at once to the chip's colour (the property's
// type is built from the red, green, blue and alpha parts as floats) and keeps the binding until it is
// removed; the current theme stays "Dark" (the stand-in has no theme switch, so ThemeChanged is not raised).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Tizen.TV.UIFW.UIConfig
{
    public class ThemeHelper
    {
        private static readonly ThemeHelper instance = new ThemeHelper();
        private readonly ConditionalWeakTable<object, Dictionary<string, string>> mapped = new ConditionalWeakTable<object, Dictionary<string, string>>();

        public static ThemeHelper Instance => instance;

        public string CurrentTheme { get; private set; } = "Dark";

        public event EventHandler<string> ThemeChanged;

        public void ChangeColorchip(object view, string propertyName, string colorChip)
        {
            MapColorChip(view, propertyName, colorChip);
        }

        public void MapColorChip(object view, string propertyName, string colorChip)
        {
            if (view == null || propertyName == null)
            {
                return;
            }
            mapped.GetOrCreateValue(view)[propertyName] = colorChip;
            Apply(view, propertyName, colorChip);
        }

        public void UnMapColorChip(object view, string propertyName)
        {
            if (view != null && propertyName != null && mapped.TryGetValue(view, out Dictionary<string, string> props))
            {
                props.Remove(propertyName);
            }
        }

        private static void Apply(object view, string propertyName, string colorChip)
        {
            string value = ColorChipTable.Instance.GetColorValue(colorChip);
            PropertyInfo property = view.GetType().GetProperty(propertyName);
            if (value == null || property == null || !property.CanWrite || !TryParse(value, out float[] rgba))
            {
                return;
            }
            ConstructorInfo ctor = property.PropertyType.GetConstructor(new[] { typeof(float), typeof(float), typeof(float), typeof(float) });
            if (ctor != null)
            {
                property.SetValue(view, ctor.Invoke(new object[] { rgba[0], rgba[1], rgba[2], rgba[3] }));
            }
        }

        private static bool TryParse(string hex, out float[] rgba)
        {
            rgba = new float[] { 0, 0, 0, 1 };
            hex = hex.TrimStart('#');
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint bits))
            {
                return false;
            }
            if (hex.Length == 6)
            {
                bits = (bits << 8) | 0xFF;
            }
            for (int i = 0; i < 4; i++)
            {
                rgba[i] = ((bits >> (24 - 8 * i)) & 0xFF) / 255f;
            }
            return true;
        }
    }
}
