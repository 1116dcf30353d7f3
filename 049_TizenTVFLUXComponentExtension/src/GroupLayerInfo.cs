/*
 * Holds per-group layer data: a layer ID and position, a loading-view ID, and an int field
 * IsItemsInBinding.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.FLUX.Component.Extension.NListBridge;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal struct GroupLayerInfo
    {
        internal uint LayerID;
        internal SPosition LayerPosition;
        internal uint LoadingViewID;
        internal int IsItemsInBinding;
    }
}
