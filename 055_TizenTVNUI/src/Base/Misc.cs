using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>Base of the style tables: gives the attributes of a style name.</summary>
    internal abstract class Style
    {
        internal abstract Control.Attributes GetAttr(string style, Tizen.NUI.Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState);
    }

    /// <summary>Finds the attributes of a style name among the style tables.</summary>
    internal static class StyleSet
    {
        internal static Control.Attributes GetAttribute(string style, Tizen.NUI.Size newSize)
        {
            return GetAttribute(style, newSize, AccessibilityManager.Instance.Enlarge, EnlargeType.All, AccessibilityManager.Instance.HighContrast);
        }

        /// <summary>The attributes of the style from the table its name belongs to; null for a name no table knows.</summary>
        internal static Control.Attributes GetAttribute(string style, Tizen.NUI.Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            Style table = null;
            if (style == null)
            {
                return null;
            }
            if (style.StartsWith("C_ProgressBar_"))
            {
                table = ProgressBarStyle.Instance;
            }
            else if (style.StartsWith("C_ProgressCircle_"))
            {
                table = ProgressCircleStyle.Instance;
            }
            else if (style.StartsWith("C_RadioButton_"))
            {
                table = RadioButtonStyle.Instance;
            }
            return table?.GetAttr(style, newSize, enlargeState, enlargeType, highContrastState);
        }
    }

}
