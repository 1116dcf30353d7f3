// Own piece of 049 (missing from the first commit): the forms under which this part's files call each other's
// members in another revision (other names, fewer arguments), each handing on to the member that does the work;
// the flick constants; and the `Preset.PresetManager` name under which ComponentExtensionEntry registers.
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>Flick scrolling: distance = velocity (pixels per ms) x weight, played over the duration (ms).</summary>
    internal static class Constants
    {
        internal const float FlickWeight = 200f;
        internal const int FlickDuration = 500;
    }

    /// <summary>The preset registry under the name the entry point uses.</summary>
    internal static class Preset
    {
        internal static class PresetManager
        {
            internal static void RegisterPreset(string name, global::System.Type presetType) => Tizen.TV.FLUX.Component.PresetManager.RegisterPreset(name, presetType);
        }
    }

    public partial class NList
    {
        /// <summary>Runs once (a static initializer): makes the shared rendering manager before the first list.</summary>
        private static int CreateStaticGroup() => RenderingBehaviorManager.Instance == null ? -1 : 0;

        private void FindLinearIndex(out int linearIndex, int groupIndex, int itemIndex) => GetLinearIndex(out linearIndex, groupIndex, itemIndex);

        private void UpdateGraphicZoomGeometryInfo(FluxView focusedView, int groupIndex, int itemIndex) => CalculateGeometry(focusedView, groupIndex, itemIndex);
    }

    public partial class ScrollableBase
    {
        /// <summary>Binds again with the divider the item keeps (its size from the divider view).</summary>
        private void BindComponent(int uid, int width, int height)
        {
            ListItem item = global::System.Linq.Enumerable.ElementAtOrDefault(itemList, IndexFromUID(uid));
            Divider divider = item?.ItemDivider;
            BindComponent(uid, width, height, divider != null, (int)(divider?.SizeWidth ?? 0), (int)(divider?.SizeHeight ?? 0));
        }
    }

    internal partial class ScrollableView
    {
        private void SetLoopingOff() => FinishLooping();
    }
}
