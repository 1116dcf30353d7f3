using System;
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// XAML text to a layout enum: a member name (any case, '_' ignored), else the member the name
    /// stands for in the layout tools' other vocabulary, else the enum's first member.
    /// </summary>
    public abstract class FluxEnumTypeConverter<T> : Tizen.NUI.Binding.TypeConverter where T : struct, Enum
    {
        protected virtual Dictionary<string, T> OtherNames { get; } = new Dictionary<string, T>();

        public override object ConvertFromInvariantString(string value)
        {
            string name = (value ?? "").Trim();
            if (Enum.TryParse(name.Replace("_", ""), true, out T parsed) && Enum.IsDefined(parsed))
            {
                return parsed;
            }
            return OtherNames.TryGetValue(name, out T other) ? other : default(T);
        }
    }
}
