using System;

namespace Tizen.TV.FLUX
{
    /// <summary>Reads a unit size written "width, height" (as in XAML).</summary>
    public class UnitSizeTypeConverter : Tizen.NUI.Binding.TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var parts = (value ?? string.Empty).Split(',');
            if (parts.Length != 2 || !int.TryParse(parts[0].Trim(), out int width) || !int.TryParse(parts[1].Trim(), out int height))
            {
                throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(UnitSize)}");
            }
            return new UnitSize(width, height);
        }
    }
}
