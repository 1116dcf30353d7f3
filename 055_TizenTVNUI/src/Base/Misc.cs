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
            return null;
        }
    }

}
