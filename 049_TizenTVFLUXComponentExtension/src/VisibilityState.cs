/*
 * Three visibility levels, where Invisible is an alias with the same value as NotVisible.
 */
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal enum VisibilityState
    {
        NotVisible,
        PartiallyVisible,
        FullyVisible,
        Invisible = NotVisible,
    }
}
