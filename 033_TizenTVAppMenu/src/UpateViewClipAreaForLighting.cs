/*
 * An internal callback type that takes a single Boolean, expand, and returns nothing.
 */
using System;

namespace Tizen.TV.App.Menu
{
    internal delegate void UpdateViewClipAreaForLighting(Boolean expand);
}
