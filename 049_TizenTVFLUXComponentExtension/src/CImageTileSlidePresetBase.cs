/*
 * Builds the shared element tree for the image tile slide presets. The tree has an absolute root
 * with three layers: a full-size video layer, the clipped list stack whose fields come from
 * NListPresetBase, and a centered icon layer. The constructor builds nothing, so each subclass
 * calls Initialize from its own constructor. Until then every layout field, including MainRoot,
 * ClipRoot and ListArea, is null. Each key passed to AddToElementTree extends the key of the layer
 * above it, as "1-2-1-1" extends "1-2-1".
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Image tile slide preset base
    /// </summary>
    internal class CImageTileSlidePresetBase : NListPresetBase
    {
        internal Layout RootLayout = null;
        internal Layout VideoLayout = null;
        internal Layout IconLayout = null;
        internal ImageBox Icon = null;

        internal int defaultSizeWidth = 49;
        internal int defaultSizeHegiht = 28;

        public CImageTileSlidePresetBase()
        {
        }

        internal override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// The steps run top-down so that each field is set before a later step reads it. The video
        /// layer, the list stack and the icon layer take keys 1-1, 1-2 and 1-3 under the root.
        /// </summary>
        internal void Initialize()
        {
            RootLayout = new Layout(LayoutTypes.ABSOLUTE);
            AddToElementTree("1", RootLayout, nameof(RootLayout));

            VideoLayout = new Layout(LayoutTypes.ABSOLUTE);
            VideoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            VideoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            AddToElementTree("1-1", VideoLayout, nameof(VideoLayout));

            // Width fits the list's children while height fills the parent, so the list's width
            // follows its content.
            MainRoot = new ComponentBase();
            MainRoot.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            MainRoot.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            AddToElementTree("1-2", MainRoot, nameof(MainRoot));

            // ClipToBoundingBox on ClipRoot hides the parts of list items that move outside its
            // bounds.
            ClipRoot = new ComponentBase() { ClippingMode = ClippingModeType.ClipToBoundingBox };
            AddToElementTree("1-2-1", ClipRoot, nameof(ClipRoot));

            ListArea = new ComponentBase();
            AddToElementTree("1-2-1-1", ListArea, nameof(ListArea));

            IconLayout = new Layout(LayoutTypes.HORIZONTAL);
            IconLayout.LayoutParam.Align = Aligns.CENTER;

            IconLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            IconLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            AddToElementTree("1-3", IconLayout, nameof(IconLayout));

            // The icon is a fixed 10 x 10 unit box with rounded corners, centered by IconLayout's
            // CENTER alignment.
            this.Icon = new ImageBox();
            this.Icon.RoundCornerEnabled = true;
            this.Icon.UnitSizeWidth = 10;
            this.Icon.UnitSizeHeight = 10;
            this.Icon.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            this.Icon.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            AddToElementTree("1-3-1", this.Icon, nameof(Icon));
        }
    }
}
