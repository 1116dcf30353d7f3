using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The theme colours set on a component (ThemeColorProperty), applied to it when added.</summary>
    public class ThemeColor : List<KeyValueOfThemeColor>
    {
        internal ComponentBase Owner { get; set; }

        public new void Add(KeyValueOfThemeColor item)
        {
            base.Add(item);
            if (Owner != null && item != null)
            {
                if (item.ColorType == ThemeColorType.Chip)
                {
                    Owner.ThemeColor[item.PropertyName].ColorChip = item.ColorValue;
                }
                else
                {
                    Owner.ThemeColor[item.PropertyName].ColorPreset = item.ColorValue;
                }
            }
        }
    }
}
