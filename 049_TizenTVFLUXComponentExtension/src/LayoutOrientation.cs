/*
 * Names the two directions a layout can run in.
 */
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal enum LayoutOrientation
    {
        Horizontal,
        Vertical,
    }
}
